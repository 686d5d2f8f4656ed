namespace RadiationDoseTracker.Forms.Device
{
    partial class HistoryViewer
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HistoryViewer));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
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
            this.myProgressBar1 = new RadiationDoseTracker.Forms.Components.MyProgressBar(this.components);
            this.historyReader = new System.ComponentModel.BackgroundWorker();
            this.historyTableAdapter = new RadiationDoseTracker.Database.RDTDataSetTableAdapters.HistoryTableAdapter();
            this.label1 = new System.Windows.Forms.Label();
            this.periodLabel = new System.Windows.Forms.Label();
            this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
            this.dateTimePicker2 = new System.Windows.Forms.DateTimePicker();
            this.dayTools = new System.Windows.Forms.ToolStrip();
            this.printHistoryDay = new System.Windows.Forms.ToolStripButton();
            this.setPeriod = new System.Windows.Forms.ToolStripButton();
            this.exportHistory = new System.Windows.Forms.ToolStripButton();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.historyBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rDTDataSet)).BeginInit();
            this.dayTools.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer2
            // 
            resources.ApplyResources(this.splitContainer2, "splitContainer2");
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.dataGridView);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.graphDoseDay);
            this.splitContainer2.Panel2.Controls.Add(this.myProgressBar1);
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
            this.dataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellContentClick);
            this.dataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridView_CellFormatting);
            this.dataGridView.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView_ColumnHeaderMouseClick);
            // 
            // nId
            // 
            this.nId.DataPropertyName = "nId";
            this.nId.FillWeight = 30F;
            resources.ApplyResources(this.nId, "nId");
            this.nId.Name = "nId";
            this.nId.ReadOnly = true;
            // 
            // dateTimeDataGridViewTextBoxColumn
            // 
            this.dateTimeDataGridViewTextBoxColumn.DataPropertyName = "dateTime";
            dataGridViewCellStyle6.Format = "G";
            dataGridViewCellStyle6.NullValue = null;
            this.dateTimeDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle6;
            this.dateTimeDataGridViewTextBoxColumn.FillWeight = 89.54314F;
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
            this.typeDataGridViewTextBoxColumn.FillWeight = 89.54314F;
            resources.ApplyResources(this.typeDataGridViewTextBoxColumn, "typeDataGridViewTextBoxColumn");
            this.typeDataGridViewTextBoxColumn.Name = "typeDataGridViewTextBoxColumn";
            this.typeDataGridViewTextBoxColumn.ReadOnly = true;
            this.typeDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // valueDataGridViewTextBoxColumn
            // 
            this.valueDataGridViewTextBoxColumn.DataPropertyName = "value";
            this.valueDataGridViewTextBoxColumn.FillWeight = 89.54314F;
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
            // 
            // channelDataGridViewTextBoxColumn
            // 
            this.channelDataGridViewTextBoxColumn.DataPropertyName = "channel";
            this.channelDataGridViewTextBoxColumn.FillWeight = 89.54314F;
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
            // 
            // myProgressBar1
            // 
            resources.ApplyResources(this.myProgressBar1, "myProgressBar1");
            this.myProgressBar1.isRun = false;
            this.myProgressBar1.Name = "myProgressBar1";
            this.myProgressBar1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // historyReader
            // 
            this.historyReader.WorkerReportsProgress = true;
            this.historyReader.WorkerSupportsCancellation = true;
            this.historyReader.DoWork += new System.ComponentModel.DoWorkEventHandler(this.historyReader_DoWork);
            this.historyReader.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.historyReader_ProgressChanged);
            this.historyReader.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.historyReader_RunWorkerCompleted);
            // 
            // historyTableAdapter
            // 
            this.historyTableAdapter.ClearBeforeFill = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // periodLabel
            // 
            resources.ApplyResources(this.periodLabel, "periodLabel");
            this.periodLabel.Name = "periodLabel";
            // 
            // dateTimePicker1
            // 
            resources.ApplyResources(this.dateTimePicker1, "dateTimePicker1");
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.ValueChanged += new System.EventHandler(this.dateTimePicker1_ValueChanged);
            // 
            // dateTimePicker2
            // 
            resources.ApplyResources(this.dateTimePicker2, "dateTimePicker2");
            this.dateTimePicker2.Name = "dateTimePicker2";
            this.dateTimePicker2.ValueChanged += new System.EventHandler(this.dateTimePicker1_ValueChanged);
            // 
            // dayTools
            // 
            this.dayTools.BackColor = System.Drawing.Color.Transparent;
            this.dayTools.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.dayTools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.printHistoryDay,
            this.setPeriod,
            this.exportHistory});
            resources.ApplyResources(this.dayTools, "dayTools");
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
            // setPeriod
            // 
            this.setPeriod.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.setPeriod.Name = "setPeriod";
            resources.ApplyResources(this.setPeriod, "setPeriod");
            // 
            // exportHistory
            // 
            this.exportHistory.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.exportHistory.Image = global::RadiationDoseTracker.Properties.Resources.Export;
            resources.ApplyResources(this.exportHistory, "exportHistory");
            this.exportHistory.Name = "exportHistory";
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.dayTools, 5, 0);
            this.tableLayoutPanel4.Controls.Add(this.dateTimePicker2, 4, 0);
            this.tableLayoutPanel4.Controls.Add(this.periodLabel, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.dateTimePicker1, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.label1, 2, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // HistoryViewer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer2);
            this.Controls.Add(this.tableLayoutPanel4);
            this.MinimizeBox = false;
            this.Name = "HistoryViewer";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HistoryViewer_FormClosing);
            this.Load += new System.EventHandler(this.HistoryViewer_Load);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.historyBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rDTDataSet)).EndInit();
            this.dayTools.ResumeLayout(false);
            this.dayTools.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.ComponentModel.BackgroundWorker historyReader;
        private RadiationDoseTracker.Database.RDTDataSet rDTDataSet;
        private System.Windows.Forms.BindingSource historyBindingSource;
        private RadiationDoseTracker.Database.RDTDataSetTableAdapters.HistoryTableAdapter historyTableAdapter;
        private RadiationDoseTracker.Forms.Components.MyProgressBar myProgressBar1;
        private System.Windows.Forms.DataGridViewTextBoxColumn idDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridView dataGridView;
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
        private ZedGraph.ZedGraphControl graphDoseDay;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label periodLabel;
        private System.Windows.Forms.DateTimePicker dateTimePicker1;
        private System.Windows.Forms.DateTimePicker dateTimePicker2;
        private System.Windows.Forms.ToolStrip dayTools;
        private System.Windows.Forms.ToolStripButton printHistoryDay;
        private System.Windows.Forms.ToolStripButton setPeriod;
        private System.Windows.Forms.ToolStripButton exportHistory;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
    }
}
