/*
 * Shows a device's stored settings as a Windows Forms panel. Read fetches a parameter dictionary
 * on a background worker and spreads it over check boxes, radio buttons and four threshold
 * spinners. Write gathers the controls back into the same dictionary and sends it on a second
 * worker. That dictionary, keyed by the byte value of each ConfigureParams member, is the state
 * shared by the constructor, both workers and the UI handlers. Thresholds are kept in it in
 * MROENTGEN_PER_HOUR whichever unit is shown: _Convertvalue converts each edit into that unit, and
 * _ConvertValues with _SetRanges redisplay the values and reset the spinner limits after a read or
 * a unit switch.
 */
namespace Module_PM1621 {
    using Galraro.DimUnits;
    using RDTShared;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class ConfigureDevice : UserControl, IConfigureDevice {
        /// <summary>
        /// Holds one entry per ConfigureParams value, all null until a read or an edit fills them.
        /// HistoryStep is held here in seconds. reader_DoWork may replace the whole dictionary
        /// through its ref argument, and writer_DoWork sends a copy of it.
        /// </summary>
        private Dictionary<byte, object> ConfigParameters = new Dictionary<byte, object>();
        private IContainer components;

        /// <summary>
        /// Read and Write do nothing until both DeviceClass and DeviceInfo are set. _ConvertValues
        /// also takes the label culture from DeviceClass's connection, so it needs DeviceClass as
        /// well.
        /// </summary>
        public IDeviceClass DeviceClass { get; set; }

        public DeviceInfo DeviceInfo { get; set; }

        /// <summary>
        /// EndReading is not raised after a failed device read; ReadError is raised in its place.
        /// </summary>
        public event EventHandler EndReading;

        public event EventHandler EndWriting;

        public event ConfigurationError ReadError;

        public event EventHandler StartReading;

        public event EventHandler StartWriting;

        public event ConfigurationError WriteError;

        public ConfigureDevice() {
            this.InitializeComponent();
            // Enum.GetNames lists every name, aliases included, and each is parsed back to its
            // value. A second name for a value already added makes Add throw, so the members need
            // distinct values. The byte cast unboxes the parsed enum, which works only when
            // ConfigureParams has byte as its underlying type.
            foreach (var strParamName in Enum.GetNames(typeof(ConfigureParams))) {
                byte pIndex = (byte)Enum.Parse(typeof(ConfigureParams), strParamName);
                this.ConfigParameters.Add(pIndex, null);
            }
            // Each threshold is stored as it is edited, so a unit switch shows what was typed.
            this.mu_Sv.CheckedChanged += this.mu_Sv_CheckedChanged;
            // These handlers are attached after InitializeComponent, so the designer's initial
            // Value assignments never reach the dictionary. From here on every Value change,
            // whether typed, spun or set in code, rewrites the entry through _Convertvalue.
            this.doseRTh1.ValueChanged += (sender, e) => this._Convertvalue(this.doseRTh1, ConfigureParams.DoseRateTh1);
            this.doseRTh2.ValueChanged += (sender, e) => this._Convertvalue(this.doseRTh2, ConfigureParams.DoseRateTh2);
            this.doseTh1.ValueChanged += (sender, e) => this._Convertvalue(this.doseTh1, ConfigureParams.DoseTh1);
            this.doseTh2.ValueChanged += (sender, e) => this._Convertvalue(this.doseTh2, ConfigureParams.DoseTh2);
        }

        private void _Convertvalue(NumericUpDown sender, ConfigureParams cp) {
            // The unit is read from mu_Rh at the moment of the change. With mu_Rh checked, a typed
            // 2.5 is converted between the same unit and stored as 2.5; with mu_Sv checked, the
            // same 2.5 is converted from MSIEVERT_PER_HOUR. Dose spinners use the same per-hour
            // codes as the rate spinners.
            UnitCode rez = this.mu_Rh.Checked ? UnitCode.MROENTGEN_PER_HOUR : UnitCode.MSIEVERT_PER_HOUR;
            this.ConfigParameters[(byte)cp] = Convert.ToDecimal(Converter.CONVERT(new UnitValue((double)sender.Value, rez), UnitCode.MROENTGEN_PER_HOUR).Value);
        }

        private void _ConvertValues() {
            // The limits of an earlier read in the other unit may not hold these values, so the
            // designer's limits are restored; _SetRanges narrows them afterwards.
            this.doseRTh1.Minimum = this.doseRTh2.Minimum = this.doseTh1.Minimum = this.doseTh2.Minimum = 0M;
            this.doseRTh1.Maximum = this.doseRTh2.Maximum = this.doseTh1.Maximum = this.doseTh2.Maximum = 99999999999999999M;
            UnitCode code = this.mu_Rh.Checked ? UnitCode.MROENTGEN_PER_HOUR : UnitCode.MSIEVERT_PER_HOUR;
            this.doseRTh1.Value = Convert.ToDecimal(Converter.CONVERT(new UnitValue(Convert.ToDouble(this.ConfigParameters[(byte)ConfigureParams.DoseRateTh1]),
                UnitCode.MROENTGEN_PER_HOUR), code).Value);
            this.doseRTh1.Text = this.doseRTh1.Value.ToString();
            this.doseRTh2.Value = Convert.ToDecimal(Converter.CONVERT(new UnitValue(Convert.ToDouble(this.ConfigParameters[(byte)ConfigureParams.DoseRateTh2]),
                UnitCode.MROENTGEN_PER_HOUR), code).Value);
            this.doseRTh2.Text = this.doseRTh2.Value.ToString();
            this.doseTh1.Value = Convert.ToDecimal(Converter.CONVERT(new UnitValue(Convert.ToDouble(this.ConfigParameters[(byte)ConfigureParams.DoseTh1]),
                UnitCode.MROENTGEN_PER_HOUR), code).Value);
            this.doseTh1.Text = this.doseTh1.Value.ToString();
            this.doseTh2.Value = Convert.ToDecimal(Converter.CONVERT(new UnitValue(Convert.ToDouble(this.ConfigParameters[(byte)ConfigureParams.DoseTh2]), 
                UnitCode.MROENTGEN_PER_HOUR), code).Value);
            this.doseTh2.Text = this.doseTh2.Value.ToString();
            // Rate labels are looked up by the per-hour unit code name and dose labels by the
            // plain MROENTGEN or MSIEVERT key. ResourceManager.GetString gives null for a key it
            // lacks.
            if (code == UnitCode.MROENTGEN_PER_HOUR) {
                this.mu_thDR1.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString(UnitCode.MROENTGEN_PER_HOUR.ToString(), this.DeviceClass.DeviceConnection.Culture);
                this.mu_thDR2.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString(UnitCode.MROENTGEN_PER_HOUR.ToString(), this.DeviceClass.DeviceConnection.Culture);
                this.mu_thD1.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString("MROENTGEN", this.DeviceClass.DeviceConnection.Culture);
                this.mu_thD2.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString("MROENTGEN", this.DeviceClass.DeviceConnection.Culture);
            } else {
                this.mu_thDR1.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString(UnitCode.MSIEVERT_PER_HOUR.ToString(), this.DeviceClass.DeviceConnection.Culture);
                this.mu_thDR2.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString(UnitCode.MSIEVERT_PER_HOUR.ToString(), this.DeviceClass.DeviceConnection.Culture);
                this.mu_thD1.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString("MSIEVERT", this.DeviceClass.DeviceConnection.Culture);
                this.mu_thD2.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString("MSIEVERT", this.DeviceClass.DeviceConnection.Culture);
            }
        }

        /// <summary>
        /// The limits stay a factor of 100 apart between units. In MROENTGEN_PER_HOUR they run from
        /// 0.001 up to 100000 for rates and 1000000 for doses; in MSIEVERT_PER_HOUR they run from
        /// 0.00001 up to 1000 and 10000. NumericUpDown moves a Value outside new limits onto the
        /// nearest limit, which fires ValueChanged and stores it, so a stored 0 becomes 0.001, or
        /// 0.00001 with mu_Sv checked.
        /// </summary>
        private void _SetRanges() {
            UnitCode code = this.mu_Rh.Checked ? UnitCode.MROENTGEN_PER_HOUR : UnitCode.MSIEVERT_PER_HOUR;
            if (code == UnitCode.MROENTGEN_PER_HOUR) {
                this.doseRTh1.Maximum = this.doseRTh2.Maximum = 100000M;
                this.doseTh1.Maximum = this.doseTh2.Maximum = 1000000M;
                this.doseRTh1.Minimum = this.doseRTh2.Minimum = this.doseTh1.Minimum = this.doseTh2.Minimum = 0.001M;
                this.doseRTh1.Increment = this.doseRTh2.Increment = this.doseTh1.Increment = this.doseTh2.Increment = 0.001M;
            } else {
                this.doseRTh1.Maximum = this.doseRTh2.Maximum = 1000M;
                this.doseTh1.Maximum = this.doseTh2.Maximum = 10000M;
                this.doseRTh1.Minimum = this.doseRTh2.Minimum = this.doseTh1.Minimum = this.doseTh2.Minimum = 0.00001M;
                this.doseRTh1.Increment = this.doseRTh2.Increment = this.doseTh1.Increment = this.doseTh2.Increment = 0.00001M;
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Texts, sizes and positions come from the control's resource file through ApplyResources.
        /// The only events hooked here are DoWork and RunWorkerCompleted of both workers and
        /// Synchronize.CheckedChanged. historyStep keeps the default minimum of 0 with a maximum of
        /// 1092, and each threshold spinner shows five decimal places.
        /// </summary>
        private void InitializeComponent(){
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigureDevice));
            this.reader = new System.ComponentModel.BackgroundWorker();
            this.writer = new System.ComponentModel.BackgroundWorker();
            this.DE_Modes_Gr = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel9 = new System.Windows.Forms.TableLayoutPanel();
            this.DE_AccTime_Indication = new System.Windows.Forms.RadioButton();
            this.DE_NoIndication = new System.Windows.Forms.RadioButton();
            this.DE_Th1_Indication = new System.Windows.Forms.CheckBox();
            this.DE_Th2_Indication = new System.Windows.Forms.CheckBox();
            this.DE_ResetIndication = new System.Windows.Forms.CheckBox();
            this.ResetDEEnable = new System.Windows.Forms.CheckBox();
            this.DER_Modes_Gr = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            this.DER_Stat_Indication = new System.Windows.Forms.RadioButton();
            this.DER_NoIndication = new System.Windows.Forms.RadioButton();
            this.DER_Th1_Indication = new System.Windows.Forms.CheckBox();
            this.DER_Th2_Indication = new System.Windows.Forms.CheckBox();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.SN_Indication = new System.Windows.Forms.CheckBox();
            this.SearchMode_Indication = new System.Windows.Forms.CheckBox();
            this.VibroSettings_Indication = new System.Windows.Forms.CheckBox();
            this.AudioSettings_Indication = new System.Windows.Forms.CheckBox();
            this.DE_Indication = new System.Windows.Forms.CheckBox();
            this.DER_Indication = new System.Windows.Forms.CheckBox();
            this.HistoryPanel = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.panel8 = new System.Windows.Forms.Panel();
            this.label15 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.historyStep = new System.Windows.Forms.NumericUpDown();
            this.writeDose = new System.Windows.Forms.CheckBox();
            this.writeDoseRate = new System.Windows.Forms.CheckBox();
            this.panel6 = new System.Windows.Forms.Panel();
            this.historyTypeCyclic = new System.Windows.Forms.RadioButton();
            this.label8 = new System.Windows.Forms.Label();
            this.historyTypeLinear = new System.Windows.Forms.RadioButton();
            this.ThresholdsPanel = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.doseRTh1 = new System.Windows.Forms.NumericUpDown();
            this.mu_thDR1 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.doseRTh2 = new System.Windows.Forms.NumericUpDown();
            this.mu_thDR2 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.doseTh1 = new System.Windows.Forms.NumericUpDown();
            this.mu_thD1 = new System.Windows.Forms.Label();
            this.panel7 = new System.Windows.Forms.Panel();
            this.doseTh2 = new System.Windows.Forms.NumericUpDown();
            this.mu_thD2 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.alarmSoundRate = new System.Windows.Forms.CheckBox();
            this.alarmSoundDose = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.label16 = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.mu_Sv = new System.Windows.Forms.RadioButton();
            this.mu_Rh = new System.Windows.Forms.RadioButton();
            this.SearchMode = new System.Windows.Forms.CheckBox();
            this.AudioEnabled = new System.Windows.Forms.CheckBox();
            this.VibroEnabled = new System.Windows.Forms.CheckBox();
            this.Synchronize = new System.Windows.Forms.CheckBox();
            this.DE_Modes_Gr.SuspendLayout();
            this.tableLayoutPanel9.SuspendLayout();
            this.DER_Modes_Gr.SuspendLayout();
            this.tableLayoutPanel8.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.HistoryPanel.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.panel8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.historyStep)).BeginInit();
            this.panel6.SuspendLayout();
            this.ThresholdsPanel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.doseRTh1)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.doseRTh2)).BeginInit();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.doseTh1)).BeginInit();
            this.panel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.doseTh2)).BeginInit();
            this.groupBox5.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.panel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // reader
            // 
            this.reader.DoWork += new System.ComponentModel.DoWorkEventHandler(this.reader_DoWork);
            this.reader.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.reader_RunWorkerCompleted);
            // 
            // writer
            // 
            this.writer.DoWork += new System.ComponentModel.DoWorkEventHandler(this.writer_DoWork);
            this.writer.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.writer_RunWorkerCompleted);
            // 
            // DE_Modes_Gr
            // 
            resources.ApplyResources(this.DE_Modes_Gr, "DE_Modes_Gr");
            this.DE_Modes_Gr.Controls.Add(this.tableLayoutPanel9);
            this.DE_Modes_Gr.Name = "DE_Modes_Gr";
            this.DE_Modes_Gr.TabStop = false;
            // 
            // tableLayoutPanel9
            // 
            resources.ApplyResources(this.tableLayoutPanel9, "tableLayoutPanel9");
            this.tableLayoutPanel9.Controls.Add(this.DE_AccTime_Indication, 1, 0);
            this.tableLayoutPanel9.Controls.Add(this.DE_NoIndication, 1, 1);
            this.tableLayoutPanel9.Controls.Add(this.DE_Th1_Indication, 0, 0);
            this.tableLayoutPanel9.Controls.Add(this.DE_Th2_Indication, 0, 1);
            this.tableLayoutPanel9.Controls.Add(this.DE_ResetIndication, 0, 2);
            this.tableLayoutPanel9.Controls.Add(this.ResetDEEnable, 1, 3);
            this.tableLayoutPanel9.Name = "tableLayoutPanel9";
            // 
            // DE_AccTime_Indication
            // 
            resources.ApplyResources(this.DE_AccTime_Indication, "DE_AccTime_Indication");
            this.DE_AccTime_Indication.Name = "DE_AccTime_Indication";
            this.DE_AccTime_Indication.TabStop = true;
            this.DE_AccTime_Indication.UseVisualStyleBackColor = true;
            // 
            // DE_NoIndication
            // 
            resources.ApplyResources(this.DE_NoIndication, "DE_NoIndication");
            this.DE_NoIndication.Name = "DE_NoIndication";
            this.DE_NoIndication.TabStop = true;
            this.DE_NoIndication.UseVisualStyleBackColor = true;
            // 
            // DE_Th1_Indication
            // 
            resources.ApplyResources(this.DE_Th1_Indication, "DE_Th1_Indication");
            this.DE_Th1_Indication.Name = "DE_Th1_Indication";
            this.DE_Th1_Indication.UseVisualStyleBackColor = true;
            // 
            // DE_Th2_Indication
            // 
            resources.ApplyResources(this.DE_Th2_Indication, "DE_Th2_Indication");
            this.DE_Th2_Indication.Name = "DE_Th2_Indication";
            this.DE_Th2_Indication.UseVisualStyleBackColor = true;
            // 
            // DE_ResetIndication
            // 
            resources.ApplyResources(this.DE_ResetIndication, "DE_ResetIndication");
            this.DE_ResetIndication.Name = "DE_ResetIndication";
            this.DE_ResetIndication.UseVisualStyleBackColor = true;
            // 
            // ResetDEEnable
            // 
            resources.ApplyResources(this.ResetDEEnable, "ResetDEEnable");
            this.ResetDEEnable.Name = "ResetDEEnable";
            this.ResetDEEnable.UseVisualStyleBackColor = true;
            // 
            // DER_Modes_Gr
            // 
            resources.ApplyResources(this.DER_Modes_Gr, "DER_Modes_Gr");
            this.DER_Modes_Gr.Controls.Add(this.tableLayoutPanel8);
            this.DER_Modes_Gr.Name = "DER_Modes_Gr";
            this.DER_Modes_Gr.TabStop = false;
            // 
            // tableLayoutPanel8
            // 
            resources.ApplyResources(this.tableLayoutPanel8, "tableLayoutPanel8");
            this.tableLayoutPanel8.Controls.Add(this.DER_Stat_Indication, 1, 0);
            this.tableLayoutPanel8.Controls.Add(this.DER_NoIndication, 1, 1);
            this.tableLayoutPanel8.Controls.Add(this.DER_Th1_Indication, 0, 0);
            this.tableLayoutPanel8.Controls.Add(this.DER_Th2_Indication, 0, 1);
            this.tableLayoutPanel8.Name = "tableLayoutPanel8";
            // 
            // DER_Stat_Indication
            // 
            resources.ApplyResources(this.DER_Stat_Indication, "DER_Stat_Indication");
            this.DER_Stat_Indication.Name = "DER_Stat_Indication";
            this.DER_Stat_Indication.TabStop = true;
            this.DER_Stat_Indication.UseVisualStyleBackColor = true;
            // 
            // DER_NoIndication
            // 
            resources.ApplyResources(this.DER_NoIndication, "DER_NoIndication");
            this.DER_NoIndication.Name = "DER_NoIndication";
            this.DER_NoIndication.TabStop = true;
            this.DER_NoIndication.UseVisualStyleBackColor = true;
            // 
            // DER_Th1_Indication
            // 
            resources.ApplyResources(this.DER_Th1_Indication, "DER_Th1_Indication");
            this.DER_Th1_Indication.Name = "DER_Th1_Indication";
            this.DER_Th1_Indication.UseVisualStyleBackColor = true;
            // 
            // DER_Th2_Indication
            // 
            resources.ApplyResources(this.DER_Th2_Indication, "DER_Th2_Indication");
            this.DER_Th2_Indication.Name = "DER_Th2_Indication";
            this.DER_Th2_Indication.UseVisualStyleBackColor = true;
            // 
            // groupBox6
            // 
            resources.ApplyResources(this.groupBox6, "groupBox6");
            this.groupBox6.Controls.Add(this.tableLayoutPanel6);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.TabStop = false;
            // 
            // tableLayoutPanel6
            // 
            resources.ApplyResources(this.tableLayoutPanel6, "tableLayoutPanel6");
            this.tableLayoutPanel6.Controls.Add(this.SN_Indication, 0, 2);
            this.tableLayoutPanel6.Controls.Add(this.SearchMode_Indication, 1, 0);
            this.tableLayoutPanel6.Controls.Add(this.VibroSettings_Indication, 1, 2);
            this.tableLayoutPanel6.Controls.Add(this.AudioSettings_Indication, 1, 1);
            this.tableLayoutPanel6.Controls.Add(this.DE_Indication, 0, 1);
            this.tableLayoutPanel6.Controls.Add(this.DER_Indication, 0, 0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            // 
            // SN_Indication
            // 
            resources.ApplyResources(this.SN_Indication, "SN_Indication");
            this.SN_Indication.Name = "SN_Indication";
            this.SN_Indication.UseVisualStyleBackColor = true;
            // 
            // SearchMode_Indication
            // 
            resources.ApplyResources(this.SearchMode_Indication, "SearchMode_Indication");
            this.SearchMode_Indication.Name = "SearchMode_Indication";
            this.SearchMode_Indication.UseVisualStyleBackColor = true;
            // 
            // VibroSettings_Indication
            // 
            resources.ApplyResources(this.VibroSettings_Indication, "VibroSettings_Indication");
            this.VibroSettings_Indication.Name = "VibroSettings_Indication";
            this.VibroSettings_Indication.UseVisualStyleBackColor = true;
            // 
            // AudioSettings_Indication
            // 
            resources.ApplyResources(this.AudioSettings_Indication, "AudioSettings_Indication");
            this.AudioSettings_Indication.Name = "AudioSettings_Indication";
            this.AudioSettings_Indication.UseVisualStyleBackColor = true;
            // 
            // DE_Indication
            // 
            resources.ApplyResources(this.DE_Indication, "DE_Indication");
            this.DE_Indication.Name = "DE_Indication";
            this.DE_Indication.UseVisualStyleBackColor = true;
            // 
            // DER_Indication
            // 
            resources.ApplyResources(this.DER_Indication, "DER_Indication");
            this.DER_Indication.Name = "DER_Indication";
            this.DER_Indication.UseVisualStyleBackColor = true;
            // 
            // HistoryPanel
            // 
            resources.ApplyResources(this.HistoryPanel, "HistoryPanel");
            this.HistoryPanel.Controls.Add(this.tableLayoutPanel5);
            this.HistoryPanel.Name = "HistoryPanel";
            this.HistoryPanel.TabStop = false;
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this.panel8, 1, 1);
            this.tableLayoutPanel5.Controls.Add(this.writeDose, 0, 0);
            this.tableLayoutPanel5.Controls.Add(this.writeDoseRate, 1, 0);
            this.tableLayoutPanel5.Controls.Add(this.panel6, 0, 1);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // panel8
            // 
            resources.ApplyResources(this.panel8, "panel8");
            this.panel8.Controls.Add(this.label15);
            this.panel8.Controls.Add(this.label10);
            this.panel8.Controls.Add(this.historyStep);
            this.panel8.Name = "panel8";
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // historyStep
            // 
            resources.ApplyResources(this.historyStep, "historyStep");
            this.historyStep.Maximum = new decimal(new int[] {
            1092,
            0,
            0,
            0});
            this.historyStep.Name = "historyStep";
            this.historyStep.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // writeDose
            // 
            resources.ApplyResources(this.writeDose, "writeDose");
            this.writeDose.Name = "writeDose";
            this.writeDose.UseVisualStyleBackColor = true;
            // 
            // writeDoseRate
            // 
            resources.ApplyResources(this.writeDoseRate, "writeDoseRate");
            this.writeDoseRate.Name = "writeDoseRate";
            this.writeDoseRate.UseVisualStyleBackColor = true;
            // 
            // panel6
            // 
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.Controls.Add(this.historyTypeCyclic);
            this.panel6.Controls.Add(this.label8);
            this.panel6.Controls.Add(this.historyTypeLinear);
            this.panel6.Name = "panel6";
            // 
            // historyTypeCyclic
            // 
            resources.ApplyResources(this.historyTypeCyclic, "historyTypeCyclic");
            this.historyTypeCyclic.Name = "historyTypeCyclic";
            this.historyTypeCyclic.UseVisualStyleBackColor = true;
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // historyTypeLinear
            // 
            resources.ApplyResources(this.historyTypeLinear, "historyTypeLinear");
            this.historyTypeLinear.Name = "historyTypeLinear";
            this.historyTypeLinear.TabStop = true;
            this.historyTypeLinear.UseVisualStyleBackColor = true;
            // 
            // ThresholdsPanel
            // 
            resources.ApplyResources(this.ThresholdsPanel, "ThresholdsPanel");
            this.ThresholdsPanel.Controls.Add(this.tableLayoutPanel1);
            this.ThresholdsPanel.Name = "ThresholdsPanel";
            this.ThresholdsPanel.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.label5, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.label7, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.panel3, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.panel7, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.label9, 0, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.doseRTh1);
            this.panel1.Controls.Add(this.mu_thDR1);
            this.panel1.Name = "panel1";
            // 
            // doseRTh1
            // 
            resources.ApplyResources(this.doseRTh1, "doseRTh1");
            this.doseRTh1.DecimalPlaces = 5;
            this.doseRTh1.Increment = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            this.doseRTh1.Maximum = new decimal(new int[] {
            1569325055,
            23283064,
            0,
            0});
            this.doseRTh1.Name = "doseRTh1";
            this.doseRTh1.Value = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            // 
            // mu_thDR1
            // 
            resources.ApplyResources(this.mu_thDR1, "mu_thDR1");
            this.mu_thDR1.Name = "mu_thDR1";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.doseRTh2);
            this.panel2.Controls.Add(this.mu_thDR2);
            this.panel2.Name = "panel2";
            // 
            // doseRTh2
            // 
            resources.ApplyResources(this.doseRTh2, "doseRTh2");
            this.doseRTh2.DecimalPlaces = 5;
            this.doseRTh2.Increment = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            this.doseRTh2.Maximum = new decimal(new int[] {
            1569325055,
            23283064,
            0,
            0});
            this.doseRTh2.Name = "doseRTh2";
            this.doseRTh2.Value = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            // 
            // mu_thDR2
            // 
            resources.ApplyResources(this.mu_thDR2, "mu_thDR2");
            this.mu_thDR2.Name = "mu_thDR2";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // panel3
            // 
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Controls.Add(this.doseTh1);
            this.panel3.Controls.Add(this.mu_thD1);
            this.panel3.Name = "panel3";
            // 
            // doseTh1
            // 
            resources.ApplyResources(this.doseTh1, "doseTh1");
            this.doseTh1.DecimalPlaces = 5;
            this.doseTh1.Increment = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            this.doseTh1.Maximum = new decimal(new int[] {
            1569325055,
            23283064,
            0,
            0});
            this.doseTh1.Name = "doseTh1";
            this.doseTh1.Value = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            // 
            // mu_thD1
            // 
            resources.ApplyResources(this.mu_thD1, "mu_thD1");
            this.mu_thD1.Name = "mu_thD1";
            // 
            // panel7
            // 
            resources.ApplyResources(this.panel7, "panel7");
            this.panel7.Controls.Add(this.doseTh2);
            this.panel7.Controls.Add(this.mu_thD2);
            this.panel7.Name = "panel7";
            // 
            // doseTh2
            // 
            resources.ApplyResources(this.doseTh2, "doseTh2");
            this.doseTh2.DecimalPlaces = 5;
            this.doseTh2.Increment = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            this.doseTh2.Maximum = new decimal(new int[] {
            1569325055,
            23283064,
            0,
            0});
            this.doseTh2.Name = "doseTh2";
            this.doseTh2.Value = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            // 
            // mu_thD2
            // 
            resources.ApplyResources(this.mu_thD2, "mu_thD2");
            this.mu_thD2.Name = "mu_thD2";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // groupBox5
            // 
            resources.ApplyResources(this.groupBox5, "groupBox5");
            this.groupBox5.Controls.Add(this.tableLayoutPanel3);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.TabStop = false;
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.alarmSoundRate, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.alarmSoundDose, 1, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // alarmSoundRate
            // 
            resources.ApplyResources(this.alarmSoundRate, "alarmSoundRate");
            this.alarmSoundRate.Name = "alarmSoundRate";
            this.alarmSoundRate.UseVisualStyleBackColor = true;
            // 
            // alarmSoundDose
            // 
            resources.ApplyResources(this.alarmSoundDose, "alarmSoundDose");
            this.alarmSoundDose.Name = "alarmSoundDose";
            this.alarmSoundDose.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.tableLayoutPanel4);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.label16, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.panel4, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.SearchMode, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.AudioEnabled, 1, 1);
            this.tableLayoutPanel4.Controls.Add(this.VibroEnabled, 1, 2);
            this.tableLayoutPanel4.Controls.Add(this.Synchronize, 0, 2);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // panel4
            // 
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Controls.Add(this.mu_Sv);
            this.panel4.Controls.Add(this.mu_Rh);
            this.panel4.Name = "panel4";
            // 
            // mu_Sv
            // 
            resources.ApplyResources(this.mu_Sv, "mu_Sv");
            this.mu_Sv.Name = "mu_Sv";
            this.mu_Sv.UseVisualStyleBackColor = true;
            // 
            // mu_Rh
            // 
            resources.ApplyResources(this.mu_Rh, "mu_Rh");
            this.mu_Rh.Name = "mu_Rh";
            this.mu_Rh.TabStop = true;
            this.mu_Rh.UseVisualStyleBackColor = true;
            // 
            // SearchMode
            // 
            resources.ApplyResources(this.SearchMode, "SearchMode");
            this.SearchMode.Name = "SearchMode";
            this.SearchMode.UseVisualStyleBackColor = true;
            // 
            // AudioEnabled
            // 
            resources.ApplyResources(this.AudioEnabled, "AudioEnabled");
            this.AudioEnabled.Name = "AudioEnabled";
            this.AudioEnabled.UseVisualStyleBackColor = true;
            // 
            // VibroEnabled
            // 
            resources.ApplyResources(this.VibroEnabled, "VibroEnabled");
            this.VibroEnabled.Name = "VibroEnabled";
            this.VibroEnabled.UseVisualStyleBackColor = true;
            // 
            // Synchronize
            // 
            resources.ApplyResources(this.Synchronize, "Synchronize");
            this.Synchronize.Name = "Synchronize";
            this.Synchronize.UseVisualStyleBackColor = true;
            this.Synchronize.CheckedChanged += new System.EventHandler(this.Synchronize_CheckedChanged);
            // 
            // ConfigureDevice
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.DE_Modes_Gr);
            this.Controls.Add(this.DER_Modes_Gr);
            this.Controls.Add(this.groupBox6);
            this.Controls.Add(this.HistoryPanel);
            this.Controls.Add(this.ThresholdsPanel);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.groupBox2);
            this.Name = "ConfigureDevice";
            this.DE_Modes_Gr.ResumeLayout(false);
            this.tableLayoutPanel9.ResumeLayout(false);
            this.tableLayoutPanel9.PerformLayout();
            this.DER_Modes_Gr.ResumeLayout(false);
            this.tableLayoutPanel8.ResumeLayout(false);
            this.tableLayoutPanel8.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel6.PerformLayout();
            this.HistoryPanel.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            this.panel8.ResumeLayout(false);
            this.panel8.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.historyStep)).EndInit();
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            this.ThresholdsPanel.ResumeLayout(false);
            this.ThresholdsPanel.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.doseRTh1)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.doseRTh2)).EndInit();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.doseTh1)).EndInit();
            this.panel7.ResumeLayout(false);
            this.panel7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.doseTh2)).EndInit();
            this.groupBox5.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        //читать из хранилища
        public void Read(ProgressBar pb) {
            // Returning here comes before StartReading, so no event at all is raised.
            if ((this.DeviceClass == null) || (this.DeviceInfo == null)) {
                return;
            }
            if (this.StartReading != null) {
                this.StartReading(this, null);
            }
            // Calling Read again while the worker is still busy makes RunWorkerAsync throw
            // InvalidOperationException, after StartReading has already been raised.
            this.reader.RunWorkerAsync();
        }

        private void reader_DoWork(object sender, DoWorkEventArgs e) {
            // GetDeviceParameters receives the field by reference, so it may fill the existing
            // dictionary or put a new one in its place. Any exception it throws reaches
            // reader_RunWorkerCompleted in e.Error.
            this.DeviceClass.DeviceConnection.GetDeviceParameters(this.DeviceInfo, ref this.ConfigParameters);
        }

        private void reader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            // After an error the values of the failed read are not shown.
            if (e.Error != null) {
                if (this.ReadError != null)
                    this.ReadError(e.Error);
            }
            else {
                // Entries are applied one at a time, so an exception, such as a Value outside a
                // control's limits, leaves the controls after it unchanged.
                try {
                    // The unit radio buttons are set from the device flag first, because the
                    // conversion target of _ConvertValues is read from mu_Rh.
                    this.mu_Rh.Checked = Convert.ToBoolean(this.ConfigParameters[(byte)ConfigureParams.Units]);
                    // A null entry reads as false through Convert.ToBoolean, so a missing Units
                    // flag selects mu_Sv and a missing switch leaves its box unchecked.
                    this.mu_Sv.Checked = !this.mu_Rh.Checked;
                    // When the unit changes, the assignments above uncheck or check mu_Sv, whose
                    // handler already converts and sets ranges. This explicit call covers a read
                    // whose unit matches the current choice, where that handler never fires.
                    this._ConvertValues();
                    this.historyTypeCyclic.Checked = Convert.ToBoolean(this.ConfigParameters[(byte)ConfigureParams.HistoryType]);
                    this.historyTypeLinear.Checked = !this.historyTypeCyclic.Checked;
                    this.writeDose.Checked = Convert.ToBoolean(this.ConfigParameters[(byte)ConfigureParams.HistoryWriteDose]);
                    this.writeDoseRate.Checked = Convert.ToBoolean(this.ConfigParameters[(byte)ConfigureParams.HistoryWriteRate]);
                    this.alarmSoundRate.Checked = Convert.ToBoolean(this.ConfigParameters[(byte)ConfigureParams.SoundRateAlarm]);
                    this.alarmSoundDose.Checked = Convert.ToBoolean(this.ConfigParameters[(byte)ConfigureParams.SoundDoseAlarm]);
                    // HistoryStep is held in seconds and the control shows whole minutes; 150
                    // seconds becomes 2.5, truncated to 2, and anything under 60 seconds becomes 0
                    // and is raised to 1 so it stays inside the control's range.
                    decimal rez = Math.Truncate(Convert.ToDecimal(this.ConfigParameters[(byte)ConfigureParams.HistoryStep]) / 60M);
                    // historyStep's maximum is 1092, so a stored step of 65580 seconds or more
                    // makes this assignment throw and ends applying through the catch below.
                    this.historyStep.Value = rez < 1M ? 1M : rez;
                    this.historyStep.Text = this.historyStep.Value.ToString();
                    this.DER_Indication.Checked = Convert.ToBoolean(this.ConfigParameters[(byte)ConfigureParams.IndicationDER]);
                    this.DE_Indication.Checked = Convert.ToBoolean(this.ConfigParameters[(byte)ConfigureParams.IndicationDE]);
                    this.SN_Indication.Checked = Convert.ToBoolean(this.ConfigParameters[(byte)ConfigureParams.IndicationSN]);
                    this.SearchMode_Indication.Checked = Convert.ToBoolean(this.ConfigParameters[(byte)ConfigureParams.IndicationSearchMode]);
                    this.AudioSettings_Indication.Checked = Convert.ToBoolean(this.ConfigParameters[(byte)ConfigureParams.IndicationAudioMode]);
                    this.VibroSettings_Indication.Checked = Convert.ToBoolean(this.ConfigParameters[(byte)ConfigureParams.IndicationVibroMode]);
                    this.DER_Th1_Indication.Checked = Convert.ToBoolean(this.ConfigParameters[(byte)ConfigureParams.DERIndicationTh1]);
                    this.DER_Th2_Indication.Checked = Convert.ToBoolean(this.ConfigParameters[(byte)ConfigureParams.DERIndicationTh2]);
                    // DER_Stat_Indication and DER_NoIndication are radio buttons in one table, so
                    // checking one unchecks the other. When both flags are true the later
                    // assignment wins and DER_NoIndication stays checked; when both are false
                    // neither is checked.
                    this.DER_Stat_Indication.Checked = Convert.ToBoolean(this.ConfigParameters[(byte)ConfigureParams.DERIndicationStat]);
                    this.DER_NoIndication.Checked = Convert.ToBoolean(this.ConfigParameters[(byte)ConfigureParams.DERIndicationOff]);
                    this.DE_Th1_Indication.Checked = Convert.ToBoolean(this.ConfigParameters[(byte)ConfigureParams.DEIndicationTh1]);
                    this.DE_Th2_Indication.Checked = Convert.ToBoolean(this.ConfigParameters[(byte)ConfigureParams.DEIndicationTh2]);
                    this.DE_ResetIndication.Checked = Convert.ToBoolean(this.ConfigParameters[(byte)ConfigureParams.DEIndicationReset]);
                    // The same ordering holds for DE_AccTime_Indication and DE_NoIndication, where
                    // DE_NoIndication wins when both flags are true.
                    this.DE_AccTime_Indication.Checked = Convert.ToBoolean(this.ConfigParameters[(byte)ConfigureParams.DEIndicationAccTime]);
                    this.DE_NoIndication.Checked = Convert.ToBoolean(this.ConfigParameters[(byte)ConfigureParams.DEIndicationOff]);
                    this.ResetDEEnable.Checked = Convert.ToBoolean(this.ConfigParameters[(byte)ConfigureParams.EnableResetDose]);
                    this.SearchMode.Checked = Convert.ToBoolean(this.ConfigParameters[(byte)ConfigureParams.SearchEnabled]);
                    this.AudioEnabled.Checked = Convert.ToBoolean(this.ConfigParameters[(byte)ConfigureParams.AudioEnabled]);
                    this.VibroEnabled.Checked = Convert.ToBoolean(this.ConfigParameters[(byte)ConfigureParams.VibroEnabled]);
                    // Ranges are narrowed last, after _ConvertValues widened them, and any
                    // threshold outside the new limits is moved onto them and stored again.
                    this._SetRanges();

                } catch (Exception ex) {
                    // A failure while applying is shown in this dialog rather than through
                    // ReadError, and EndReading is still raised afterwards.
                    SysErrorMessage erf = new SysErrorMessage(ex);
                    erf.ShowDialog();
                }
                if (this.EndReading != null) {
                    this.EndReading(this, null);
                }
            }
        }
        //записать в устройство
        public void Write(ProgressBar pb) {
            // As with Read, a missing device class or info returns before any event.
            if ((this.DeviceClass == null) || (this.DeviceInfo == null)) {
                return;
            }
            if (this.StartWriting != null) {
                this.StartWriting(this, null);
            }
            // The first threshold is never sent above the second: 5 and 3 become 3 and 3. Setting
            // Value also updates the dictionary through _Convertvalue, which the conversions below
            // overwrite.
            if (this.doseRTh1.Value > this.doseRTh2.Value) {
                this.doseRTh1.Value = this.doseRTh2.Value;
            }
            if (this.doseTh1.Value > this.doseTh2.Value) {
                this.doseTh1.Value = this.doseTh2.Value;
            }
            // The four thresholds are taken again from the spinners and converted from the shown
            // unit into MROENTGEN_PER_HOUR, so the dictionary holds that unit for them whichever
            // radio button is checked.
            UnitCode dd = this.mu_Rh.Checked ? UnitCode.MROENTGEN_PER_HOUR : UnitCode.MSIEVERT_PER_HOUR;
            this.ConfigParameters[(byte)ConfigureParams.DoseRateTh1] = Converter.CONVERT(new UnitValue(Convert.ToDouble(this.doseRTh1.Value), dd), UnitCode.MROENTGEN_PER_HOUR).Value;
            this.ConfigParameters[(byte)ConfigureParams.DoseRateTh2] = Converter.CONVERT(new UnitValue(Convert.ToDouble(this.doseRTh2.Value), dd), UnitCode.MROENTGEN_PER_HOUR).Value;
            this.ConfigParameters[(byte)ConfigureParams.DoseTh1] = Converter.CONVERT(new UnitValue(Convert.ToDouble(this.doseTh1.Value), dd), UnitCode.MROENTGEN_PER_HOUR).Value;
            this.ConfigParameters[(byte)ConfigureParams.DoseTh2] = Converter.CONVERT(new UnitValue(Convert.ToDouble(this.doseTh2.Value), dd), UnitCode.MROENTGEN_PER_HOUR).Value;

            // True stands for MROENTGEN_PER_HOUR, matching the way reader_RunWorkerCompleted reads
            // it back into mu_Rh.
            this.ConfigParameters[(byte)ConfigureParams.Units] = this.mu_Rh.Checked;
            this.ConfigParameters[(byte)ConfigureParams.HistoryType] = this.historyTypeCyclic.Checked;
            this.ConfigParameters[(byte)ConfigureParams.HistoryWriteDose] = this.writeDose.Checked;
            this.ConfigParameters[(byte)ConfigureParams.HistoryWriteRate] = this.writeDoseRate.Checked;
            this.ConfigParameters[(byte)ConfigureParams.SoundRateAlarm] = this.alarmSoundRate.Checked;
            this.ConfigParameters[(byte)ConfigureParams.SoundDoseAlarm] = this.alarmSoundDose.Checked;
            // Minutes go back to seconds, so 2 becomes 120, the reverse of the division on
            // reading.
            this.ConfigParameters[(byte)ConfigureParams.HistoryStep] = this.historyStep.Value * 60M;
            this.ConfigParameters[(byte)ConfigureParams.IndicationDER] = this.DER_Indication.Checked;
            this.ConfigParameters[(byte)ConfigureParams.IndicationDE] = this.DE_Indication.Checked;
            this.ConfigParameters[(byte)ConfigureParams.IndicationSN] = this.SN_Indication.Checked;
            this.ConfigParameters[(byte)ConfigureParams.IndicationSearchMode] = this.SearchMode_Indication.Checked;
            this.ConfigParameters[(byte)ConfigureParams.IndicationAudioMode] = this.AudioSettings_Indication.Checked;
            this.ConfigParameters[(byte)ConfigureParams.IndicationVibroMode] = this.VibroSettings_Indication.Checked;
            // DERIndicationValue and DEIndicationValue have no control and are sent as true on
            // every write.
            this.ConfigParameters[(byte)ConfigureParams.DERIndicationValue] = true;
            this.ConfigParameters[(byte)ConfigureParams.DERIndicationTh1] = this.DER_Th1_Indication.Checked;
            this.ConfigParameters[(byte)ConfigureParams.DERIndicationTh2] = this.DER_Th2_Indication.Checked;
            this.ConfigParameters[(byte)ConfigureParams.DERIndicationStat] = this.DER_Stat_Indication.Checked;
            this.ConfigParameters[(byte)ConfigureParams.DERIndicationOff] = this.DER_NoIndication.Checked;
            this.ConfigParameters[(byte)ConfigureParams.DEIndicationValue] = true;
            this.ConfigParameters[(byte)ConfigureParams.DEIndicationTh1] = this.DE_Th1_Indication.Checked;
            this.ConfigParameters[(byte)ConfigureParams.DEIndicationTh2] = this.DE_Th2_Indication.Checked;
            this.ConfigParameters[(byte)ConfigureParams.DEIndicationReset] = this.DE_ResetIndication.Checked;
            this.ConfigParameters[(byte)ConfigureParams.DEIndicationAccTime] = this.DE_AccTime_Indication.Checked;
            this.ConfigParameters[(byte)ConfigureParams.EnableResetDose] = this.ResetDEEnable.Checked;
            this.ConfigParameters[(byte)ConfigureParams.DEIndicationOff] = this.DE_NoIndication.Checked;
            this.ConfigParameters[(byte)ConfigureParams.SearchEnabled] = this.SearchMode.Checked;
            this.ConfigParameters[(byte)ConfigureParams.AudioEnabled] = this.AudioEnabled.Checked;
            this.ConfigParameters[(byte)ConfigureParams.VibroEnabled] = this.VibroEnabled.Checked;


            // Any ConfigureParams entry not assigned above goes out with the value the last read
            // left, or null if nothing was read yet. RunWorkerAsync throws if the previous write
            // is still running.
            this.writer.RunWorkerAsync();

        }

        private void writer_DoWork(object sender, DoWorkEventArgs e) {
            // The clock read with the other parameters is not written back: it would put the device's
            // clock back by the time the panel was open.
            var parameters = new Dictionary<byte, object>(this.ConfigParameters);
            parameters.Remove((byte)ConfigureParams.DateTime);
            // Parameters are written before the optional clock update. An exception from either
            // call ends DoWork and reaches writer_RunWorkerCompleted as e.Error, so a failed
            // parameter write also skips the clock.
            this.DeviceClass.DeviceConnection.SetDeviceParameters(this.DeviceInfo, parameters);
            // The flag mirrors the Synchronize box, and the time sent is the local DateTime.Now
            // taken on the worker thread.
            if (this._synchronizeDateTime) {
                this.DeviceClass.DeviceConnection.SetDateTime(this.DeviceInfo, DateTime.Now);
            }
        }

        private void writer_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            // No dialog is shown for write failures; they reach the host through WriteError.
            if ((e.Error != null) && (this.WriteError != null)) {
                this.WriteError(e.Error);
            }
            else if (this.EndWriting != null) {
                this.EndWriting(this, null);
            }
        }

        /// <summary>
        /// A unit switch shows the stored thresholds in the other unit; it changes nothing that Write stores.
        /// </summary>
        private void mu_Sv_CheckedChanged(object sender, EventArgs e) {
            // _ConvertValues must run first: it resets the limits to the wide designer range
            // before setting values, and _SetRanges then narrows them for the new unit. In the
            // other order the wide limits would remain. mu_Sv changes state on every switch, so
            // this runs once per switch.
            this._ConvertValues();
            this._SetRanges();
        }

        private CheckBox alarmSoundDose;
        private CheckBox alarmSoundRate;
        private CheckBox AudioEnabled;
        private CheckBox AudioSettings_Indication;
        private RadioButton DE_AccTime_Indication;
        private CheckBox DE_Indication;
        private Label label1;
        private Label label10;
        private Label label15;
        private Label label16;
        private Label label5;
        private Label label7;
        private Label label8;
        private Label label9;

        private GroupBox DE_Modes_Gr;
        private RadioButton DE_NoIndication;
        private CheckBox DE_ResetIndication;
        private CheckBox DE_Th1_Indication;
        private CheckBox DE_Th2_Indication;
        private CheckBox DER_Indication;
        private GroupBox DER_Modes_Gr;
        private RadioButton DER_NoIndication;
        private RadioButton DER_Stat_Indication;
        private CheckBox DER_Th1_Indication;
        private CheckBox DER_Th2_Indication;
        private NumericUpDown doseRTh1;
        private NumericUpDown doseRTh2;
        private NumericUpDown doseTh1;
        private NumericUpDown doseTh2;
        private GroupBox groupBox2;
        private GroupBox groupBox5;
        private GroupBox groupBox6;
        private NumericUpDown historyStep;
        private GroupBox HistoryPanel;
        private RadioButton historyTypeCyclic;
        private RadioButton historyTypeLinear;
        private Label mu_thD1;
        private Label mu_thD2;
        private Label mu_thDR1;
        private Label mu_thDR2;
        private RadioButton mu_Rh;
        private RadioButton mu_Sv;
        private Panel panel1;
        private Panel panel2;
        private Panel panel3;
        private Panel panel4;
        private Panel panel6;
        private Panel panel7;
        private Panel panel8;
        private CheckBox ResetDEEnable;
        private CheckBox SearchMode;
        private CheckBox SearchMode_Indication;
        private CheckBox Synchronize;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel3;
        private TableLayoutPanel tableLayoutPanel4;
        private TableLayoutPanel tableLayoutPanel5;
        private TableLayoutPanel tableLayoutPanel6;
        private TableLayoutPanel tableLayoutPanel8;
        private TableLayoutPanel tableLayoutPanel9;
        private GroupBox ThresholdsPanel;
        private CheckBox VibroEnabled;
        private CheckBox VibroSettings_Indication;
        private CheckBox writeDose;
        private CheckBox writeDoseRate;
        /// <summary>
        /// Each worker runs one operation at a time. DoWork runs off the UI thread, while
        /// RunWorkerCompleted runs back on the UI thread that called Read or Write.
        /// </summary>
        private BackgroundWorker reader;
        private BackgroundWorker writer;
        private CheckBox SN_Indication;

        /// <summary>
        /// Starts false and changes only in Synchronize_CheckedChanged; writer_DoWork reads it to
        /// decide whether to set the device clock.
        /// </summary>
        private bool _synchronizeDateTime;

        private void Synchronize_CheckedChanged(object sender, EventArgs e) {
            // This handler is attached only to Synchronize, so the cast yields that box.
            this._synchronizeDateTime = (sender as CheckBox).Checked;
        }

    }
}
