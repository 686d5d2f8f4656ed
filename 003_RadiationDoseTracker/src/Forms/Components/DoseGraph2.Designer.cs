namespace RadiationDoseTracker.Forms.Components
{
    partial class DoseGraph2
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DoseGraph2));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.periodLabel = new System.Windows.Forms.Label();
            this.button2 = new System.Windows.Forms.Button();
            this.dayTools = new System.Windows.Forms.ToolStrip();
            this.printHistoryDay = new System.Windows.Forms.ToolStripButton();
            this.exportHistoryDay = new System.Windows.Forms.ToolStripButton();
            this.button1 = new System.Windows.Forms.Button();
            this.dayPicker = new System.Windows.Forms.DateTimePicker();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.dataGridView = new System.Windows.Forms.DataGridView();
            this.nId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dateTimeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.linkedDeviceSNDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.linkedDeviceClassDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.typeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.valueDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.valueUnitsDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.channelDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.noteDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.manualDataDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.userDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.historyBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.rDTDataSet = new RadiationDoseTracker.Database.RDTDataSet();
            this.graphDoseDay = new ZedGraph.ZedGraphControl();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.graphDoseMonth = new ZedGraph.ZedGraphControl();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.monthTools = new System.Windows.Forms.ToolStrip();
            this.printHistoryMonth = new System.Windows.Forms.ToolStripButton();
            this.exportHistoryMonth = new System.Windows.Forms.ToolStripButton();
            this.monthLabel = new System.Windows.Forms.Label();
            this.monthPicker = new System.Windows.Forms.DateTimePicker();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.graphDoseYear = new ZedGraph.ZedGraphControl();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.yearTools = new System.Windows.Forms.ToolStrip();
            this.printHistoryYear = new System.Windows.Forms.ToolStripButton();
            this.yearLabel = new System.Windows.Forms.Label();
            this.yearPicker = new System.Windows.Forms.DateTimePicker();
            this.dayHistoryReader = new System.ComponentModel.BackgroundWorker();
            this.historyTableAdapter = new RadiationDoseTracker.Database.RDTDataSetTableAdapters.HistoryTableAdapter();
            this.monthHistoryReader = new System.ComponentModel.BackgroundWorker();
            this.yearHistoryReader = new System.ComponentModel.BackgroundWorker();
            this.exportFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.dayTools.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.historyBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rDTDataSet)).BeginInit();
            this.tabPage2.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.monthTools.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.yearTools.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel4, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.splitContainer1, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.periodLabel, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.button2, 3, 0);
            this.tableLayoutPanel4.Controls.Add(this.dayTools, 4, 0);
            this.tableLayoutPanel4.Controls.Add(this.button1, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.dayPicker, 2, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // periodLabel
            // 
            resources.ApplyResources(this.periodLabel, "periodLabel");
            this.periodLabel.Name = "periodLabel";
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            this.button2.FlatAppearance.BorderSize = 0;
            this.button2.Image = global::RadiationDoseTracker.Properties.Resources.control_play;
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // dayTools
            // 
            this.dayTools.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.dayTools, "dayTools");
            this.dayTools.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.dayTools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.printHistoryDay,
            this.exportHistoryDay});
            this.dayTools.Name = "dayTools";
            this.dayTools.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.dayTools.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.dayTools_ItemClicked);
            // 
            // printHistoryDay
            // 
            this.printHistoryDay.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.printHistoryDay.Image = global::RadiationDoseTracker.Properties.Resources.printer;
            resources.ApplyResources(this.printHistoryDay, "printHistoryDay");
            this.printHistoryDay.Name = "printHistoryDay";
            // 
            // exportHistoryDay
            // 
            this.exportHistoryDay.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.exportHistoryDay.Image = global::RadiationDoseTracker.Properties.Resources.Export;
            resources.ApplyResources(this.exportHistoryDay, "exportHistoryDay");
            this.exportHistoryDay.Name = "exportHistoryDay";
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.FlatAppearance.BorderSize = 0;
            this.button1.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Window;
            this.button1.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Window;
            this.button1.Image = global::RadiationDoseTracker.Properties.Resources.control_play_rev;
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // dayPicker
            // 
            resources.ApplyResources(this.dayPicker, "dayPicker");
            this.dayPicker.Name = "dayPicker";
            // 
            // splitContainer1
            // 
            this.splitContainer1.DataBindings.Add(new System.Windows.Forms.Binding("SplitterDistance", global::RadiationDoseTracker.Properties.Settings.Default, "UserComponentImageHeightSplitter", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.dataGridView);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.graphDoseDay);
            this.splitContainer1.SplitterDistance = global::RadiationDoseTracker.Properties.Settings.Default.UserComponentImageHeightSplitter;
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.ActiveCaption;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView.AutoGenerateColumns = false;
            this.dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
            this.dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleVertical;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.ActiveCaption;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nId,
            this.dateTimeDataGridViewTextBoxColumn,
            this.linkedDeviceSNDataGridViewTextBoxColumn,
            this.linkedDeviceClassDataGridViewTextBoxColumn,
            this.typeDataGridViewTextBoxColumn,
            this.valueDataGridViewTextBoxColumn,
            this.valueUnitsDataGridViewTextBoxColumn,
            this.channelDataGridViewTextBoxColumn,
            this.noteDataGridViewTextBoxColumn,
            this.manualDataDataGridViewCheckBoxColumn,
            this.userDataGridViewTextBoxColumn});
            this.dataGridView.DataSource = this.historyBindingSource;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.ActiveCaption;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.DefaultCellStyle = dataGridViewCellStyle3;
            resources.ApplyResources(this.dataGridView, "dataGridView");
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.ReadOnly = true;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.ActiveCaption;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridView.RowHeadersVisible = false;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.ActiveCaption;
            this.dataGridView.RowsDefaultCellStyle = dataGridViewCellStyle5;
            this.dataGridView.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.ActiveCaption;
            this.dataGridView.RowTemplate.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellClick);
            this.dataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridView_CellFormatting);
            this.dataGridView.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView_ColumnHeaderMouseClick);
            this.dataGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridView_DataError);
            this.dataGridView.Scroll += new System.Windows.Forms.ScrollEventHandler(this.dataGridView_Scroll);
            this.dataGridView.Resize += new System.EventHandler(this.dataGridView_Resize);
            // 
            // nId
            // 
            this.nId.DataPropertyName = "nId";
            resources.ApplyResources(this.nId, "nId");
            this.nId.Name = "nId";
            this.nId.ReadOnly = true;
            // 
            // dateTimeDataGridViewTextBoxColumn
            // 
            this.dateTimeDataGridViewTextBoxColumn.DataPropertyName = "dateTime";
            resources.ApplyResources(this.dateTimeDataGridViewTextBoxColumn, "dateTimeDataGridViewTextBoxColumn");
            this.dateTimeDataGridViewTextBoxColumn.Name = "dateTimeDataGridViewTextBoxColumn";
            this.dateTimeDataGridViewTextBoxColumn.ReadOnly = true;
            this.dateTimeDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            // 
            // linkedDeviceSNDataGridViewTextBoxColumn
            // 
            this.linkedDeviceSNDataGridViewTextBoxColumn.DataPropertyName = "linkedDeviceSN";
            resources.ApplyResources(this.linkedDeviceSNDataGridViewTextBoxColumn, "linkedDeviceSNDataGridViewTextBoxColumn");
            this.linkedDeviceSNDataGridViewTextBoxColumn.Name = "linkedDeviceSNDataGridViewTextBoxColumn";
            this.linkedDeviceSNDataGridViewTextBoxColumn.ReadOnly = true;
            this.linkedDeviceSNDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // linkedDeviceClassDataGridViewTextBoxColumn
            // 
            this.linkedDeviceClassDataGridViewTextBoxColumn.DataPropertyName = "linkedDeviceClass";
            resources.ApplyResources(this.linkedDeviceClassDataGridViewTextBoxColumn, "linkedDeviceClassDataGridViewTextBoxColumn");
            this.linkedDeviceClassDataGridViewTextBoxColumn.Name = "linkedDeviceClassDataGridViewTextBoxColumn";
            this.linkedDeviceClassDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // typeDataGridViewTextBoxColumn
            // 
            this.typeDataGridViewTextBoxColumn.DataPropertyName = "type";
            resources.ApplyResources(this.typeDataGridViewTextBoxColumn, "typeDataGridViewTextBoxColumn");
            this.typeDataGridViewTextBoxColumn.Name = "typeDataGridViewTextBoxColumn";
            this.typeDataGridViewTextBoxColumn.ReadOnly = true;
            this.typeDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // valueDataGridViewTextBoxColumn
            // 
            this.valueDataGridViewTextBoxColumn.DataPropertyName = "value";
            resources.ApplyResources(this.valueDataGridViewTextBoxColumn, "valueDataGridViewTextBoxColumn");
            this.valueDataGridViewTextBoxColumn.Name = "valueDataGridViewTextBoxColumn";
            this.valueDataGridViewTextBoxColumn.ReadOnly = true;
            this.valueDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // valueUnitsDataGridViewTextBoxColumn
            // 
            this.valueUnitsDataGridViewTextBoxColumn.DataPropertyName = "valueUnits";
            resources.ApplyResources(this.valueUnitsDataGridViewTextBoxColumn, "valueUnitsDataGridViewTextBoxColumn");
            this.valueUnitsDataGridViewTextBoxColumn.Name = "valueUnitsDataGridViewTextBoxColumn";
            this.valueUnitsDataGridViewTextBoxColumn.ReadOnly = true;
            this.valueUnitsDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // channelDataGridViewTextBoxColumn
            // 
            this.channelDataGridViewTextBoxColumn.DataPropertyName = "channel";
            resources.ApplyResources(this.channelDataGridViewTextBoxColumn, "channelDataGridViewTextBoxColumn");
            this.channelDataGridViewTextBoxColumn.Name = "channelDataGridViewTextBoxColumn";
            this.channelDataGridViewTextBoxColumn.ReadOnly = true;
            this.channelDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // noteDataGridViewTextBoxColumn
            // 
            this.noteDataGridViewTextBoxColumn.DataPropertyName = "note";
            resources.ApplyResources(this.noteDataGridViewTextBoxColumn, "noteDataGridViewTextBoxColumn");
            this.noteDataGridViewTextBoxColumn.Name = "noteDataGridViewTextBoxColumn";
            this.noteDataGridViewTextBoxColumn.ReadOnly = true;
            this.noteDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // manualDataDataGridViewCheckBoxColumn
            // 
            this.manualDataDataGridViewCheckBoxColumn.DataPropertyName = "manualData";
            resources.ApplyResources(this.manualDataDataGridViewCheckBoxColumn, "manualDataDataGridViewCheckBoxColumn");
            this.manualDataDataGridViewCheckBoxColumn.Name = "manualDataDataGridViewCheckBoxColumn";
            this.manualDataDataGridViewCheckBoxColumn.ReadOnly = true;
            // 
            // userDataGridViewTextBoxColumn
            // 
            this.userDataGridViewTextBoxColumn.DataPropertyName = "user";
            resources.ApplyResources(this.userDataGridViewTextBoxColumn, "userDataGridViewTextBoxColumn");
            this.userDataGridViewTextBoxColumn.Name = "userDataGridViewTextBoxColumn";
            this.userDataGridViewTextBoxColumn.ReadOnly = true;
            this.userDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // historyBindingSource
            // 
            this.historyBindingSource.DataMember = "History";
            this.historyBindingSource.DataSource = this.rDTDataSet;
            // 
            // rDTDataSet
            // 
            this.rDTDataSet.DataSetName = "RDTDataSet";
            this.rDTDataSet.Locale = new System.Globalization.CultureInfo("");
            this.rDTDataSet.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // graphDoseDay
            // 
            resources.ApplyResources(this.graphDoseDay, "graphDoseDay");
            this.graphDoseDay.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.graphDoseDay.IsShowPointValues = true;
            this.graphDoseDay.IsSynchronizeXAxes = true;
            this.graphDoseDay.IsSynchronizeYAxes = true;
            this.graphDoseDay.Name = "graphDoseDay";
            this.graphDoseDay.ScrollGrace = 0D;
            this.graphDoseDay.ScrollMaxX = 0D;
            this.graphDoseDay.ScrollMaxY = 0D;
            this.graphDoseDay.ScrollMaxY2 = 0D;
            this.graphDoseDay.ScrollMinX = 0D;
            this.graphDoseDay.ScrollMinY = 0D;
            this.graphDoseDay.ScrollMinY2 = 0D;
            this.graphDoseDay.ZoomEvent += new ZedGraph.ZedGraphControl.ZoomEventHandler(this.graphDoseDay_ZoomEvent);
            this.graphDoseDay.PointValueEvent += new ZedGraph.ZedGraphControl.PointValueHandler(this.graphDoseDay_PointValueEvent);
            this.graphDoseDay.MouseClick += new System.Windows.Forms.MouseEventHandler(this.graphDoseDay_MouseClick);
            this.graphDoseDay.MouseMove += new System.Windows.Forms.MouseEventHandler(this.graphDoseDay_MouseMove);
            this.graphDoseDay.Resize += new System.EventHandler(this.graphDose_SizeChanged);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.tableLayoutPanel2);
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.graphDoseMonth, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel3, 0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // graphDoseMonth
            // 
            resources.ApplyResources(this.graphDoseMonth, "graphDoseMonth");
            this.graphDoseMonth.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.graphDoseMonth.IsEnableHPan = false;
            this.graphDoseMonth.IsEnableHZoom = false;
            this.graphDoseMonth.IsEnableVPan = false;
            this.graphDoseMonth.IsEnableVZoom = false;
            this.graphDoseMonth.IsEnableWheelZoom = false;
            this.graphDoseMonth.IsShowContextMenu = false;
            this.graphDoseMonth.IsShowPointValues = true;
            this.graphDoseMonth.IsSynchronizeXAxes = true;
            this.graphDoseMonth.IsSynchronizeYAxes = true;
            this.graphDoseMonth.Name = "graphDoseMonth";
            this.graphDoseMonth.ScrollGrace = 0D;
            this.graphDoseMonth.ScrollMaxX = 0D;
            this.graphDoseMonth.ScrollMaxY = 0D;
            this.graphDoseMonth.ScrollMaxY2 = 0D;
            this.graphDoseMonth.ScrollMinX = 0D;
            this.graphDoseMonth.ScrollMinY = 0D;
            this.graphDoseMonth.ScrollMinY2 = 0D;
            this.graphDoseMonth.SizeChanged += new System.EventHandler(this.graphDoseMonth_SizeChanged);
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.monthTools, 2, 0);
            this.tableLayoutPanel3.Controls.Add(this.monthLabel, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.monthPicker, 1, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // monthTools
            // 
            this.monthTools.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.monthTools, "monthTools");
            this.monthTools.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.monthTools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.printHistoryMonth,
            this.exportHistoryMonth});
            this.monthTools.Name = "monthTools";
            this.monthTools.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.monthTools.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.monthTools_ItemClicked);
            // 
            // printHistoryMonth
            // 
            this.printHistoryMonth.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.printHistoryMonth.Image = global::RadiationDoseTracker.Properties.Resources.printer;
            resources.ApplyResources(this.printHistoryMonth, "printHistoryMonth");
            this.printHistoryMonth.Name = "printHistoryMonth";
            // 
            // exportHistoryMonth
            // 
            this.exportHistoryMonth.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.exportHistoryMonth.Image = global::RadiationDoseTracker.Properties.Resources.Export;
            resources.ApplyResources(this.exportHistoryMonth, "exportHistoryMonth");
            this.exportHistoryMonth.Name = "exportHistoryMonth";
            // 
            // monthLabel
            // 
            resources.ApplyResources(this.monthLabel, "monthLabel");
            this.monthLabel.Name = "monthLabel";
            // 
            // monthPicker
            // 
            resources.ApplyResources(this.monthPicker, "monthPicker");
            this.monthPicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.monthPicker.Name = "monthPicker";
            this.monthPicker.ShowUpDown = true;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.tableLayoutPanel5);
            resources.ApplyResources(this.tabPage3, "tabPage3");
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this.graphDoseYear, 0, 1);
            this.tableLayoutPanel5.Controls.Add(this.tableLayoutPanel6, 0, 0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // graphDoseYear
            // 
            resources.ApplyResources(this.graphDoseYear, "graphDoseYear");
            this.graphDoseYear.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.graphDoseYear.IsEnableHPan = false;
            this.graphDoseYear.IsEnableHZoom = false;
            this.graphDoseYear.IsEnableVPan = false;
            this.graphDoseYear.IsEnableVZoom = false;
            this.graphDoseYear.IsEnableWheelZoom = false;
            this.graphDoseYear.IsShowContextMenu = false;
            this.graphDoseYear.IsShowPointValues = true;
            this.graphDoseYear.IsSynchronizeXAxes = true;
            this.graphDoseYear.IsSynchronizeYAxes = true;
            this.graphDoseYear.Name = "graphDoseYear";
            this.graphDoseYear.ScrollGrace = 0D;
            this.graphDoseYear.ScrollMaxX = 0D;
            this.graphDoseYear.ScrollMaxY = 0D;
            this.graphDoseYear.ScrollMaxY2 = 0D;
            this.graphDoseYear.ScrollMinX = 0D;
            this.graphDoseYear.ScrollMinY = 0D;
            this.graphDoseYear.ScrollMinY2 = 0D;
            this.graphDoseYear.SizeChanged += new System.EventHandler(this.graphDoseYear_SizeChanged);
            // 
            // tableLayoutPanel6
            // 
            resources.ApplyResources(this.tableLayoutPanel6, "tableLayoutPanel6");
            this.tableLayoutPanel6.Controls.Add(this.yearTools, 2, 0);
            this.tableLayoutPanel6.Controls.Add(this.yearLabel, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this.yearPicker, 1, 0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            // 
            // yearTools
            // 
            this.yearTools.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.yearTools, "yearTools");
            this.yearTools.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.yearTools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.printHistoryYear});
            this.yearTools.Name = "yearTools";
            this.yearTools.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.yearTools.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.yearTools_ItemClicked);
            // 
            // printHistoryYear
            // 
            this.printHistoryYear.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.printHistoryYear.Image = global::RadiationDoseTracker.Properties.Resources.printer;
            resources.ApplyResources(this.printHistoryYear, "printHistoryYear");
            this.printHistoryYear.Name = "printHistoryYear";
            // 
            // yearLabel
            // 
            resources.ApplyResources(this.yearLabel, "yearLabel");
            this.yearLabel.Name = "yearLabel";
            // 
            // yearPicker
            // 
            resources.ApplyResources(this.yearPicker, "yearPicker");
            this.yearPicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.yearPicker.Name = "yearPicker";
            this.yearPicker.ShowUpDown = true;
            // 
            // dayHistoryReader
            // 
            this.dayHistoryReader.DoWork += new System.ComponentModel.DoWorkEventHandler(this.historyReader_DoWork);
            this.dayHistoryReader.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.historyReader_RunWorkerCompleted);
            // 
            // historyTableAdapter
            // 
            this.historyTableAdapter.ClearBeforeFill = true;
            // 
            // monthHistoryReader
            // 
            this.monthHistoryReader.DoWork += new System.ComponentModel.DoWorkEventHandler(this.monthHistoryReader_DoWork);
            this.monthHistoryReader.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.monthHistoryReader_RunWorkerCompleted);
            // 
            // yearHistoryReader
            // 
            this.yearHistoryReader.DoWork += new System.ComponentModel.DoWorkEventHandler(this.yearHistoryReader_DoWork);
            this.yearHistoryReader.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.yearHistoryReader_RunWorkerCompleted);
            // 
            // exportFileDialog
            // 
            this.exportFileDialog.DefaultExt = "cvs";
            this.exportFileDialog.FileName = "Export.csv";
            resources.ApplyResources(this.exportFileDialog, "exportFileDialog");
            // 
            // DoseGraph2
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl1);
            this.Name = "DoseGraph2";
            this.Load += new System.EventHandler(this.DoseGraph2_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.dayTools.ResumeLayout(false);
            this.dayTools.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.historyBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rDTDataSet)).EndInit();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.monthTools.ResumeLayout(false);
            this.monthTools.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel6.PerformLayout();
            this.yearTools.ResumeLayout(false);
            this.yearTools.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.ToolStrip dayTools;
        private System.Windows.Forms.ToolStripButton printHistoryDay;
        private System.Windows.Forms.Label periodLabel;
        private System.Windows.Forms.DateTimePicker dayPicker;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private ZedGraph.ZedGraphControl graphDoseDay;
        private RadiationDoseTracker.Database.RDTDataSet rDTDataSet;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private ZedGraph.ZedGraphControl graphDoseMonth;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.ToolStrip monthTools;
        private System.Windows.Forms.ToolStripButton printHistoryMonth;
        private System.Windows.Forms.Label monthLabel;
        private System.Windows.Forms.DateTimePicker monthPicker;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private ZedGraph.ZedGraphControl graphDoseYear;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private System.Windows.Forms.ToolStrip yearTools;
        private System.Windows.Forms.ToolStripButton printHistoryYear;
        private System.Windows.Forms.Label yearLabel;
        private System.Windows.Forms.DateTimePicker yearPicker;
        private System.ComponentModel.BackgroundWorker dayHistoryReader;
        private RadiationDoseTracker.Database.RDTDataSetTableAdapters.HistoryTableAdapter historyTableAdapter;
        private System.Windows.Forms.DataGridView dataGridView;
        private System.Windows.Forms.BindingSource historyBindingSource;
        private System.ComponentModel.BackgroundWorker monthHistoryReader;
        private System.ComponentModel.BackgroundWorker yearHistoryReader;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.DataGridViewTextBoxColumn idDataGridViewTextBoxColumn;
        private System.Windows.Forms.ToolStripButton exportHistoryDay;
        private System.Windows.Forms.ToolStripButton exportHistoryMonth;
        private System.Windows.Forms.SaveFileDialog exportFileDialog;
        private System.Windows.Forms.DataGridViewTextBoxColumn nId;
        private System.Windows.Forms.DataGridViewTextBoxColumn dateTimeDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn linkedDeviceSNDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn linkedDeviceClassDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn typeDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn valueDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn valueUnitsDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn channelDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn noteDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn manualDataDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn userDataGridViewTextBoxColumn;
    }
}
