/*
 * Edits a device's settings in a form and moves them to and from the device in the background.
 * Read starts a worker that fills a shared dictionary through the device connection. Its completed
 * handler then unboxes each entry into the controls. Write copies the controls into the same
 * dictionary and starts a second worker that sends it. The four dose thresholds are stored in
 * MICRO_ROENTGEN_PER_HOUR, while the spinners show milli-roentgen or millisievert units, as the
 * radio buttons choose; _ConvertValues and _Convertvalue translate between the two. Progress and
 * failures are reported through the IConfigureDevice events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PM1610.Properties;
using PM1610.wrap;
using Galraro.DimUnits;
using RDTShared;

namespace PM1610
{
	public class ConfigureDevice : UserControl, IConfigureDevice
	{
		private IContainer components;
		/// <summary>
		/// Calls GetDeviceParameters off the UI thread; its completed handler, wired in
		/// InitializeComponent, moves the results into the controls.
		/// </summary>
		private BackgroundWorker reader;
		/// <summary>
		/// Sends the dictionary that Write filled; the worker reads the same instance the UI thread
		/// writes to.
		/// </summary>
		private BackgroundWorker writer;
		private GroupBox groupBox1;
		private TableLayoutPanel tableLayoutPanel2;
		private Label label11;
		private ComboBox language;
		private GroupBox groupBox2;
		private TableLayoutPanel tableLayoutPanel3;
		private Label label12;
		private NumericUpDown soundLevel;
		private Label label13;
		private CheckBox lightSignal;
		private Label label14;
		private CheckBox vibroSignal;
		private GroupBox groupBox3;
		private TableLayoutPanel tableLayoutPanel4;
		private Label label16;
		private Panel panel4;
		private RadioButton mu_Sv;
		private RadioButton mu_Rh;
		private Label label17;
		private Panel panel5;
		private NumericUpDown historyStep;
		private Label label18;
		private Label label19;
		private Panel panel6;
		private NumericUpDown historyDelay;
		private Label label20;
		private GroupBox groupBox4;
		private TableLayoutPanel tableLayoutPanel1;
		private Label label1;
		private Panel panel1;
		private CheckBox doseRTh1Enabled;
		private NumericUpDown doseRTh1;
		private Label drth1l;
		private Label label5;
		private Panel panel2;
		private CheckBox doseRTh2Enabled;
		private NumericUpDown doseRTh2;
		private Label drth2l;
		private Label label7;
		private Panel panel3;
		private CheckBox doseTh1Enabled;
		private NumericUpDown doseTh1;
		private Label dth1;
		private Label label9;
		private Panel panel7;
		private CheckBox doseTh2Enabled;
		private NumericUpDown doseTh2;
		private Label dth2;
		private Panel panel8;
		private RadioButton historyTypeCyclic;
		private RadioButton historyTypeLinear;
		private Label label3;
		private GroupBox groupBox5;
		private TableLayoutPanel tableLayoutPanel5;
		private Label label4;
		private CheckBox blockChangeDETresholds;
		private Label label6;
		private CheckBox blockResetDE;
		private CheckBox blockChangeDERTresholds;
		private Label label2;
		private CheckBox blockChangeHistory;
		private Label label10;
		private CheckBox blockTurningOff;
		private Label label15;

		/// <summary>
		/// Shared by the UI thread and both workers, with one entry per ConfigureParams value,
		/// created null in the constructor. Entries are boxed values of mixed types (bool, int,
		/// decimal), and the read handler's unboxing casts need the exact stored type. Thresholds
		/// are kept in MICRO_ROENTGEN_PER_HOUR whatever unit is displayed.
		/// </summary>
		private Dictionary<byte, object> _configParameters = new Dictionary<byte, object>();

		/// <summary>
		/// Bound to the combo on Load; the read handler selects one of these same instances, so the
		/// selection matches by reference.
		/// </summary>
		private readonly List<Language> _langs = new List<Language>
			{                                                                                                  
				new Language{Label = Resources.LangEnglish, Value = (int) LanguageCode.English}, 
				new Language{Label = Resources.LangRussian, Value = (int) LanguageCode.Russian}, 
				new Language{Label = Resources.LangGerman, Value = (int) LanguageCode.German}, 
				new Language{Label = Resources.LangJapan, Value = (int) LanguageCode.Japan},
				new Language{Label = Resources.LangTurkish, Value = (int) LanguageCode.Turkish}, 
			};

		public ConfigureDevice()
		{
			InitializeComponent();

			string[] names = Enum.GetNames(typeof(ConfigureParams));
			foreach (string name in names)
			{
				// Unboxing the parsed enum to byte works only when ConfigureParams has byte as its
				// underlying type; two names sharing one value would make Add throw on the
				// duplicate key.
				byte value = (byte)Enum.Parse(typeof(ConfigureParams), name);
				_configParameters.Add(value, null);
			}

			// Each handler acts only for the button that becomes checked, so one unit switch runs
			// _ConvertValues once, not once per button.
			mu_Rh.CheckedChanged += (sender, args) => { if (mu_Rh.Checked) _ConvertValues(); };
			mu_Sv.CheckedChanged += (sender, args) => { if (mu_Sv.Checked) _ConvertValues(); };
            // Every spinner change, whether typed or set by code, rewrites that threshold in the
            // dictionary in the stored unit.
            doseRTh1.ValueChanged += (object sender, EventArgs e) => _Convertvalue(sender as NumericUpDown, ConfigureParams.DOSE_RATE_TH1);
            doseRTh2.ValueChanged += (object sender, EventArgs e) => _Convertvalue(sender as NumericUpDown, ConfigureParams.DOSE_RATE_TH2);
            doseTh1.ValueChanged += (object sender, EventArgs e) => _Convertvalue(sender as NumericUpDown, ConfigureParams.DOSE_TH1);
            doseTh2.ValueChanged += (object sender, EventArgs e) => _Convertvalue(sender as NumericUpDown, ConfigureParams.DOSE_TH2);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Text and positions come from the resource file. Sound level spans 0–6; history step
		/// spans 0–1440 and delay 1–1440. The dose spinners get start-up limits that _SetRanges
		/// replaces when a unit is shown.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ConfigureDevice));
			this.reader = new BackgroundWorker();
			this.writer = new BackgroundWorker();
			this.groupBox1 = new GroupBox();
			this.tableLayoutPanel2 = new TableLayoutPanel();
			this.label11 = new Label();
			this.language = new ComboBox();
			this.groupBox2 = new GroupBox();
			this.tableLayoutPanel3 = new TableLayoutPanel();
			this.label12 = new Label();
			this.soundLevel = new NumericUpDown();
			this.label13 = new Label();
			this.lightSignal = new CheckBox();
			this.label14 = new Label();
			this.vibroSignal = new CheckBox();
			this.groupBox3 = new GroupBox();
			this.tableLayoutPanel4 = new TableLayoutPanel();
			this.label16 = new Label();
			this.panel4 = new Panel();
			this.mu_Sv = new RadioButton();
			this.mu_Rh = new RadioButton();
			this.label17 = new Label();
			this.panel5 = new Panel();
			this.historyStep = new NumericUpDown();
			this.label18 = new Label();
			this.label19 = new Label();
			this.panel6 = new Panel();
			this.historyDelay = new NumericUpDown();
			this.label20 = new Label();
			this.panel8 = new Panel();
			this.historyTypeCyclic = new RadioButton();
			this.historyTypeLinear = new RadioButton();
			this.label3 = new Label();
			this.groupBox4 = new GroupBox();
			this.tableLayoutPanel1 = new TableLayoutPanel();
			this.label1 = new Label();
			this.panel1 = new Panel();
			this.doseRTh1Enabled = new CheckBox();
			this.doseRTh1 = new NumericUpDown();
			this.drth1l = new Label();
			this.label5 = new Label();
			this.panel2 = new Panel();
			this.doseRTh2Enabled = new CheckBox();
			this.doseRTh2 = new NumericUpDown();
			this.drth2l = new Label();
			this.label7 = new Label();
			this.panel3 = new Panel();
			this.doseTh1Enabled = new CheckBox();
			this.doseTh1 = new NumericUpDown();
			this.dth1 = new Label();
			this.label9 = new Label();
			this.panel7 = new Panel();
			this.doseTh2Enabled = new CheckBox();
			this.doseTh2 = new NumericUpDown();
			this.dth2 = new Label();
			this.groupBox5 = new GroupBox();
			this.tableLayoutPanel5 = new TableLayoutPanel();
			this.label2 = new Label();
			this.label4 = new Label();
			this.blockChangeDETresholds = new CheckBox();
			this.label6 = new Label();
			this.blockChangeDERTresholds = new CheckBox();
			this.blockResetDE = new CheckBox();
			this.label10 = new Label();
			this.blockTurningOff = new CheckBox();
			this.label15 = new Label();
			this.blockChangeHistory = new CheckBox();
			this.groupBox1.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.tableLayoutPanel3.SuspendLayout();
			((ISupportInitialize)(this.soundLevel)).BeginInit();
			this.groupBox3.SuspendLayout();
			this.tableLayoutPanel4.SuspendLayout();
			this.panel4.SuspendLayout();
			this.panel5.SuspendLayout();
			((ISupportInitialize)(this.historyStep)).BeginInit();
			this.panel6.SuspendLayout();
			((ISupportInitialize)(this.historyDelay)).BeginInit();
			this.panel8.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.panel1.SuspendLayout();
			((ISupportInitialize)(this.doseRTh1)).BeginInit();
			this.panel2.SuspendLayout();
			((ISupportInitialize)(this.doseRTh2)).BeginInit();
			this.panel3.SuspendLayout();
			((ISupportInitialize)(this.doseTh1)).BeginInit();
			this.panel7.SuspendLayout();
			((ISupportInitialize)(this.doseTh2)).BeginInit();
			this.groupBox5.SuspendLayout();
			this.tableLayoutPanel5.SuspendLayout();
			this.SuspendLayout();
			// 
			// reader
			// 
			this.reader.DoWork += new DoWorkEventHandler(this.reader_DoWork);
			this.reader.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.reader_RunWorkerCompleted);
			// 
			// writer
			// 
			this.writer.DoWork += new DoWorkEventHandler(this.writer_DoWork);
			this.writer.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.writer_RunWorkerCompleted);
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.tableLayoutPanel2);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// tableLayoutPanel2
			// 
			resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
			this.tableLayoutPanel2.Controls.Add(this.label11, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.language, 1, 0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.Name = "label11";
			// 
			// language
			// 
			this.language.DropDownStyle = ComboBoxStyle.DropDownList;
			this.language.FormattingEnabled = true;
			resources.ApplyResources(this.language, "language");
			this.language.Name = "language";
			// 
			// groupBox2
			// 
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Controls.Add(this.tableLayoutPanel3);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// tableLayoutPanel3
			// 
			resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
			this.tableLayoutPanel3.Controls.Add(this.label12, 0, 0);
			this.tableLayoutPanel3.Controls.Add(this.soundLevel, 1, 0);
			this.tableLayoutPanel3.Controls.Add(this.label13, 0, 1);
			this.tableLayoutPanel3.Controls.Add(this.lightSignal, 1, 1);
			this.tableLayoutPanel3.Controls.Add(this.label14, 0, 2);
			this.tableLayoutPanel3.Controls.Add(this.vibroSignal, 1, 2);
			this.tableLayoutPanel3.Name = "tableLayoutPanel3";
			// 
			// label12
			// 
			resources.ApplyResources(this.label12, "label12");
			this.label12.Name = "label12";
			// 
			// soundLevel
			// 
			resources.ApplyResources(this.soundLevel, "soundLevel");
			this.soundLevel.Maximum = new decimal(new int[] { 6, 0, 0, 0 });
			this.soundLevel.Name = "soundLevel";
			// 
			// label13
			// 
			resources.ApplyResources(this.label13, "label13");
			this.label13.Name = "label13";
			// 
			// lightSignal
			// 
			resources.ApplyResources(this.lightSignal, "lightSignal");
			this.lightSignal.Name = "lightSignal";
			this.lightSignal.UseVisualStyleBackColor = true;
			// 
			// label14
			// 
			resources.ApplyResources(this.label14, "label14");
			this.label14.Name = "label14";
			// 
			// vibroSignal
			// 
			resources.ApplyResources(this.vibroSignal, "vibroSignal");
			this.vibroSignal.Name = "vibroSignal";
			this.vibroSignal.UseVisualStyleBackColor = true;
			// 
			// groupBox3
			// 
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.Controls.Add(this.tableLayoutPanel4);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			// 
			// tableLayoutPanel4
			// 
			resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
			this.tableLayoutPanel4.Controls.Add(this.label16, 0, 0);
			this.tableLayoutPanel4.Controls.Add(this.panel4, 1, 0);
			this.tableLayoutPanel4.Controls.Add(this.label17, 0, 1);
			this.tableLayoutPanel4.Controls.Add(this.panel5, 1, 1);
			this.tableLayoutPanel4.Controls.Add(this.label19, 0, 2);
			this.tableLayoutPanel4.Controls.Add(this.panel6, 1, 2);
			this.tableLayoutPanel4.Controls.Add(this.panel8, 1, 3);
			this.tableLayoutPanel4.Controls.Add(this.label3, 0, 3);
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
			// label17
			// 
			resources.ApplyResources(this.label17, "label17");
			this.label17.Name = "label17";
			// 
			// panel5
			// 
			resources.ApplyResources(this.panel5, "panel5");
			this.panel5.Controls.Add(this.historyStep);
			this.panel5.Controls.Add(this.label18);
			this.panel5.Name = "panel5";
			// 
			// historyStep
			// 
			resources.ApplyResources(this.historyStep, "historyStep");
			this.historyStep.Maximum = new decimal(new int[] { 1440, 0, 0, 0 });
			this.historyStep.Name = "historyStep";
			this.historyStep.Value = new decimal(new int[] { 1, 0, 0, 0 });
			// 
			// label18
			// 
			resources.ApplyResources(this.label18, "label18");
			this.label18.Name = "label18";
			// 
			// label19
			// 
			resources.ApplyResources(this.label19, "label19");
			this.label19.Name = "label19";
			// 
			// panel6
			// 
			resources.ApplyResources(this.panel6, "panel6");
			this.panel6.Controls.Add(this.historyDelay);
			this.panel6.Controls.Add(this.label20);
			this.panel6.Name = "panel6";
			// 
			// historyDelay
			// 
			resources.ApplyResources(this.historyDelay, "historyDelay");
			this.historyDelay.Maximum = new decimal(new int[] { 1440, 0, 0, 0 });
			this.historyDelay.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.historyDelay.Name = "historyDelay";
			this.historyDelay.Value = new decimal(new int[] { 1, 0, 0, 0 });
			// 
			// label20
			// 
			resources.ApplyResources(this.label20, "label20");
			this.label20.Name = "label20";
			// 
			// panel8
			// 
			this.panel8.Controls.Add(this.historyTypeCyclic);
			this.panel8.Controls.Add(this.historyTypeLinear);
			resources.ApplyResources(this.panel8, "panel8");
			this.panel8.Name = "panel8";
			// 
			// historyTypeCyclic
			// 
			resources.ApplyResources(this.historyTypeCyclic, "historyTypeCyclic");
			this.historyTypeCyclic.Name = "historyTypeCyclic";
			this.historyTypeCyclic.UseVisualStyleBackColor = true;
			// 
			// historyTypeLinear
			// 
			resources.ApplyResources(this.historyTypeLinear, "historyTypeLinear");
			this.historyTypeLinear.Name = "historyTypeLinear";
			this.historyTypeLinear.TabStop = true;
			this.historyTypeLinear.UseVisualStyleBackColor = true;
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// groupBox4
			// 
			resources.ApplyResources(this.groupBox4, "groupBox4");
			this.groupBox4.Controls.Add(this.tableLayoutPanel1);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.TabStop = false;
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
			this.tableLayoutPanel1.Controls.Add(this.label9, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this.panel7, 1, 3);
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
			this.panel1.Controls.Add(this.doseRTh1Enabled);
			this.panel1.Controls.Add(this.doseRTh1);
			this.panel1.Controls.Add(this.drth1l);
			this.panel1.Name = "panel1";
			// 
			// doseRTh1Enabled
			// 
			resources.ApplyResources(this.doseRTh1Enabled, "doseRTh1Enabled");
			this.doseRTh1Enabled.Name = "doseRTh1Enabled";
			this.doseRTh1Enabled.UseVisualStyleBackColor = true;
			// 
			// doseRTh1
			// 
			this.doseRTh1.DecimalPlaces = 5;
			this.doseRTh1.Increment = new decimal(new int[] { 1, 0, 0, 327680 });
			resources.ApplyResources(this.doseRTh1, "doseRTh1");
			this.doseRTh1.Maximum = new decimal(new int[] { 1569325055, 23283064, 0, 0 });
			this.doseRTh1.Name = "doseRTh1";
			this.doseRTh1.Value = new decimal(new int[] { 1, 0, 0, 327680 });
			// 
			// drth1l
			// 
			resources.ApplyResources(this.drth1l, "drth1l");
			this.drth1l.Name = "drth1l";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// panel2
			// 
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Controls.Add(this.doseRTh2Enabled);
			this.panel2.Controls.Add(this.doseRTh2);
			this.panel2.Controls.Add(this.drth2l);
			this.panel2.Name = "panel2";
			// 
			// doseRTh2Enabled
			// 
			resources.ApplyResources(this.doseRTh2Enabled, "doseRTh2Enabled");
			this.doseRTh2Enabled.Name = "doseRTh2Enabled";
			this.doseRTh2Enabled.UseVisualStyleBackColor = true;
			// 
			// doseRTh2
			// 
			this.doseRTh2.DecimalPlaces = 5;
			this.doseRTh2.Increment = new decimal(new int[] { 1, 0, 0, 327680 });
			resources.ApplyResources(this.doseRTh2, "doseRTh2");
			this.doseRTh2.Maximum = new decimal(new int[] { 1569325055, 23283064, 0, 0 });
			this.doseRTh2.Name = "doseRTh2";
			this.doseRTh2.Value = new decimal(new int[] { 1, 0, 0, 327680 });
			// 
			// drth2l
			// 
			resources.ApplyResources(this.drth2l, "drth2l");
			this.drth2l.Name = "drth2l";
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// panel3
			// 
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.Controls.Add(this.doseTh1Enabled);
			this.panel3.Controls.Add(this.doseTh1);
			this.panel3.Controls.Add(this.dth1);
			this.panel3.Name = "panel3";
			// 
			// doseTh1Enabled
			// 
			resources.ApplyResources(this.doseTh1Enabled, "doseTh1Enabled");
			this.doseTh1Enabled.Name = "doseTh1Enabled";
			this.doseTh1Enabled.UseVisualStyleBackColor = true;
			// 
			// doseTh1
			// 
			this.doseTh1.DecimalPlaces = 5;
			this.doseTh1.Increment = new decimal(new int[] { 1, 0, 0, 327680 });
			resources.ApplyResources(this.doseTh1, "doseTh1");
			this.doseTh1.Maximum = new decimal(new int[] { 1569325055, 23283064, 0, 0 });
			this.doseTh1.Name = "doseTh1";
			this.doseTh1.Value = new decimal(new int[] { 1, 0, 0, 327680 });
			// 
			// dth1
			// 
			resources.ApplyResources(this.dth1, "dth1");
			this.dth1.Name = "dth1";
			// 
			// label9
			// 
			resources.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";
			// 
			// panel7
			// 
			resources.ApplyResources(this.panel7, "panel7");
			this.panel7.Controls.Add(this.doseTh2Enabled);
			this.panel7.Controls.Add(this.doseTh2);
			this.panel7.Controls.Add(this.dth2);
			this.panel7.Name = "panel7";
			// 
			// doseTh2Enabled
			// 
			resources.ApplyResources(this.doseTh2Enabled, "doseTh2Enabled");
			this.doseTh2Enabled.Name = "doseTh2Enabled";
			this.doseTh2Enabled.UseVisualStyleBackColor = true;
			// 
			// doseTh2
			// 
			this.doseTh2.DecimalPlaces = 5;
			this.doseTh2.Increment = new decimal(new int[] { 1, 0, 0, 327680 });
			resources.ApplyResources(this.doseTh2, "doseTh2");
			this.doseTh2.Maximum = new decimal(new int[] { 1569325055, 23283064, 0, 0 });
			this.doseTh2.Name = "doseTh2";
			this.doseTh2.Value = new decimal(new int[] { 1, 0, 0, 327680 });
			// 
			// dth2
			// 
			resources.ApplyResources(this.dth2, "dth2");
			this.dth2.Name = "dth2";
			// 
			// groupBox5
			// 
			resources.ApplyResources(this.groupBox5, "groupBox5");
			this.groupBox5.Controls.Add(this.tableLayoutPanel5);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.TabStop = false;
			// 
			// tableLayoutPanel5
			// 
			resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
			this.tableLayoutPanel5.Controls.Add(this.label2, 2, 1);
			this.tableLayoutPanel5.Controls.Add(this.label4, 0, 1);
			this.tableLayoutPanel5.Controls.Add(this.blockChangeDETresholds, 1, 1);
			this.tableLayoutPanel5.Controls.Add(this.label6, 0, 2);
			this.tableLayoutPanel5.Controls.Add(this.blockChangeDERTresholds, 1, 2);
			this.tableLayoutPanel5.Controls.Add(this.blockResetDE, 3, 1);
			this.tableLayoutPanel5.Controls.Add(this.label10, 2, 2);
			this.tableLayoutPanel5.Controls.Add(this.blockTurningOff, 3, 2);
			this.tableLayoutPanel5.Controls.Add(this.label15, 0, 3);
			this.tableLayoutPanel5.Controls.Add(this.blockChangeHistory, 1, 3);
			this.tableLayoutPanel5.Name = "tableLayoutPanel5";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// blockChangeDETresholds
			// 
			resources.ApplyResources(this.blockChangeDETresholds, "blockChangeDETresholds");
			this.blockChangeDETresholds.Name = "blockChangeDETresholds";
			this.blockChangeDETresholds.UseVisualStyleBackColor = true;
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// blockChangeDERTresholds
			// 
			resources.ApplyResources(this.blockChangeDERTresholds, "blockChangeDERTresholds");
			this.blockChangeDERTresholds.Name = "blockChangeDERTresholds";
			this.blockChangeDERTresholds.UseVisualStyleBackColor = true;
			// 
			// blockResetDE
			// 
			resources.ApplyResources(this.blockResetDE, "blockResetDE");
			this.blockResetDE.Name = "blockResetDE";
			this.blockResetDE.UseVisualStyleBackColor = true;
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
			// 
			// blockTurningOff
			// 
			resources.ApplyResources(this.blockTurningOff, "blockTurningOff");
			this.blockTurningOff.Name = "blockTurningOff";
			this.blockTurningOff.UseVisualStyleBackColor = true;
			// 
			// label15
			// 
			resources.ApplyResources(this.label15, "label15");
			this.label15.Name = "label15";
			// 
			// blockChangeHistory
			// 
			resources.ApplyResources(this.blockChangeHistory, "blockChangeHistory");
			this.blockChangeHistory.Name = "blockChangeHistory";
			this.blockChangeHistory.UseVisualStyleBackColor = true;
			// 
			// ConfigureDevice
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.groupBox5);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.groupBox1);
			this.Name = "ConfigureDevice";
			this.Load += new EventHandler(this.ConfigureDevice_Load);
			this.groupBox1.ResumeLayout(false);
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.tableLayoutPanel3.ResumeLayout(false);
			this.tableLayoutPanel3.PerformLayout();
			((ISupportInitialize)(this.soundLevel)).EndInit();
			this.groupBox3.ResumeLayout(false);
			this.tableLayoutPanel4.ResumeLayout(false);
			this.tableLayoutPanel4.PerformLayout();
			this.panel4.ResumeLayout(false);
			this.panel4.PerformLayout();
			this.panel5.ResumeLayout(false);
			this.panel5.PerformLayout();
			((ISupportInitialize)(this.historyStep)).EndInit();
			this.panel6.ResumeLayout(false);
			this.panel6.PerformLayout();
			((ISupportInitialize)(this.historyDelay)).EndInit();
			this.panel8.ResumeLayout(false);
			this.panel8.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((ISupportInitialize)(this.doseRTh1)).EndInit();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			((ISupportInitialize)(this.doseRTh2)).EndInit();
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			((ISupportInitialize)(this.doseTh1)).EndInit();
			this.panel7.ResumeLayout(false);
			this.panel7.PerformLayout();
			((ISupportInitialize)(this.doseTh2)).EndInit();
			this.groupBox5.ResumeLayout(false);
			this.tableLayoutPanel5.ResumeLayout(false);
			this.tableLayoutPanel5.PerformLayout();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Read and Write return without doing anything until both properties are set;
		/// DeviceClass.DeviceConnection also supplies the culture for the unit labels.
		/// </summary>
		public IDeviceClass DeviceClass { get; set; }

		public DeviceInfo DeviceInfo { get; set; }

		private void ConfigureDevice_Load(object sender, EventArgs e)
		{
			// With ValueMember set to Value, SelectedValue is the chosen Language's int, which
			// Write stores as SELECTED_LANG.
			language.DataSource = _langs;
			language.DisplayMember = "Label";
			language.ValueMember = "Value";
		}

		/// <summary>
		/// The unit is taken from mu_Rh when the event fires, so values that _ConvertValues assigns
		/// after a unit switch are converted back with the new unit.
		/// </summary>
		private void _Convertvalue(NumericUpDown sender, ConfigureParams cp)
		{
			var uc = mu_Rh.Checked ? UnitCode.MROENTGEN_PER_HOUR : UnitCode.MSIEVERT_PER_HOUR;
			_configParameters[(byte)cp] = Convert.ToDecimal(Converter.CONVERT(new UnitValue((double)sender.Value, uc),
																UnitCode.MICRO_ROENTGEN_PER_HOUR).Value);
		}

		/// <summary>
		/// StartReading fires before the worker starts; EndReading or ReadError follows in the
		/// completed handler. RunWorkerAsync throws InvalidOperationException if a previous read is
		/// still running.
		/// </summary>
		public void Read(ProgressBar pb)
		{
			if (DeviceClass == null || DeviceInfo == null)
				return;
			if (StartReading != null)
				StartReading(this, null);
			reader.RunWorkerAsync();
			ShowProgress(reader, pb);
		}

        private void ShowProgress(BackgroundWorker bgw, ProgressBar pb)
        {
        }

		public void Write(ProgressBar pb)
		{
			if (DeviceClass == null || DeviceInfo == null)
				return;
			if (StartWriting != null)
				StartWriting(this, null);

			var uc = mu_Rh.Checked ? UnitCode.MROENTGEN_PER_HOUR : UnitCode.MSIEVERT_PER_HOUR;
            // Keeps each first threshold at or below its second, e.g. 2.5 against 1.0 sets both to
            // 1.0; the assignment also fires ValueChanged.
            if (doseRTh1.Value > doseRTh2.Value)
                doseRTh1.Value = doseRTh2.Value;
            if (doseTh1.Value > doseTh2.Value)
                doseTh1.Value = doseTh2.Value;
			// Null when nothing is selected in the combo.
			_configParameters[(byte)ConfigureParams.SELECTED_LANG] = language.SelectedValue;
			_configParameters[(byte)ConfigureParams.SOUND_LEVEL] = soundLevel.Value;
			_configParameters[(byte)ConfigureParams.LIGHT_SIGNAL_ENABLED] = lightSignal.Checked;
			_configParameters[(byte)ConfigureParams.VIBRO_SIGNAL_ENABLED] = vibroSignal.Checked;
			// True means roentgen units; the read handler sets mu_Rh from the same key.
			_configParameters[(byte)ConfigureParams.DOSE_RATE_UNITS] = mu_Rh.Checked;
			_configParameters[(byte)ConfigureParams.HISTORY_STEP] = historyStep.Value;
			_configParameters[(byte)ConfigureParams.HISTORY_DELAY] = historyDelay.Value;
			// The four thresholds are converted again from the spinners with the unit chosen
			// above, replacing what _Convertvalue stored.
			_configParameters[(byte)ConfigureParams.DOSE_RATE_TH1] = Convert.ToDecimal(Converter.CONVERT(new UnitValue((double)doseRTh1.Value, uc),
																		UnitCode.MICRO_ROENTGEN_PER_HOUR).Value);
			_configParameters[(byte)ConfigureParams.DOSE_RATE_TH2] = Convert.ToDecimal(Converter.CONVERT(new UnitValue((double)doseRTh2.Value, uc),
																		UnitCode.MICRO_ROENTGEN_PER_HOUR).Value);
			_configParameters[(byte)ConfigureParams.DOSE_TH1] = Convert.ToDecimal(Converter.CONVERT(new UnitValue((double)doseTh1.Value, uc),
																	   UnitCode.MICRO_ROENTGEN_PER_HOUR).Value);
			_configParameters[(byte)ConfigureParams.DOSE_TH2] = Convert.ToDecimal(Converter.CONVERT(new UnitValue((double)doseTh2.Value, uc),
																		UnitCode.MICRO_ROENTGEN_PER_HOUR).Value);
			_configParameters[(byte)ConfigureParams.DOSE_RATE_TH1_ENABLED] = doseRTh1Enabled.Checked;
			_configParameters[(byte)ConfigureParams.DOSE_RATE_TH2_ENABLED] = doseRTh2Enabled.Checked;
			_configParameters[(byte)ConfigureParams.DOSE_TH1_ENABLED] = doseTh1Enabled.Checked;
			_configParameters[(byte)ConfigureParams.DOSE_TH2_ENABLED] = doseTh2Enabled.Checked;
			// The read handler treats a stored 0 as cyclic and any other number as linear.
			_configParameters[(byte)ConfigureParams.HISTORY_TYPE] = historyTypeCyclic.Checked ? 
																		(int)HistoryType.Cyclic : (int)HistoryType.Linear;
			_configParameters[(byte)ConfigureParams.BLOCK_CHANGE_DE_THRESHOLDS] = blockChangeDETresholds.Checked;
			_configParameters[(byte)ConfigureParams.BLOCK_CHANGE_DERATE_THRESHOLDS] = blockChangeDERTresholds.Checked;
			_configParameters[(byte)ConfigureParams.BLOCK_RESET_DE] = blockResetDE.Checked;
			_configParameters[(byte)ConfigureParams.BLOCK_HISTORY] = blockChangeHistory.Checked;
			_configParameters[(byte)ConfigureParams.BLOCK_DEVICE_OFF] = blockTurningOff.Checked;

			writer.RunWorkerAsync();
			ShowProgress(writer, pb);
		}

		/// <summary>
		/// Runs on a worker thread, so it touches no controls; any exception it throws lands in
		/// e.Error for the completed handler.
		/// </summary>
		private void reader_DoWork(object sender, DoWorkEventArgs e)
		{
			DeviceClass.DeviceConnection.GetDeviceParameters(DeviceInfo, ref _configParameters);
		}

		private void reader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// An error is reported when a ReadError handler is attached; in either case the
			// unboxing casts below do not run on what a failed read left in the dictionary.
			if (e.Error != null)
			{
				if (ReadError != null)
					ReadError(e.Error);
				return;
			}

            // If no language matches, l stays null and the combo's selection is cleared; a null or
            // non-int SELECTED_LANG throws at the cast.
            Language l = null;
            foreach (Language lang in _langs)
                if ((int)_configParameters[(byte)ConfigureParams.SELECTED_LANG] == lang.Value)
                    l = lang;

			language.SelectedItem = l;
			// The entry must be a boxed int, and a number above 6 makes the Value assignment throw
			// ArgumentOutOfRangeException out of this handler.
			soundLevel.Value = (int)_configParameters[(byte)ConfigureParams.SOUND_LEVEL];
			soundLevel.Text = soundLevel.Value.ToString();
			lightSignal.Checked = (bool)_configParameters[(byte)ConfigureParams.LIGHT_SIGNAL_ENABLED];
			vibroSignal.Checked = (bool)_configParameters[(byte)ConfigureParams.VIBRO_SIGNAL_ENABLED];
			{
				int tmp = (int) _configParameters[(byte) ConfigureParams.HISTORY_STEP];
				// Numbers below 1 are raised to 1, so 0 becomes 1 and meets historyDelay's
				// minimum; numbers above 1440 are not capped and throw on assignment.
				if(tmp < 1) tmp = 1;
				historyStep.Value = tmp;
				historyStep.Text = historyStep.Value.ToString();
				tmp = (int) _configParameters[(byte) ConfigureParams.HISTORY_DELAY];		
				if(tmp < 1) tmp = 1;
				historyDelay.Value = tmp;
				historyDelay.Text = historyDelay.Value.ToString();
				// Both buttons are set explicitly so the pair always matches the stored type.
				historyTypeCyclic.Checked = (int) _configParameters[(byte) ConfigureParams.HISTORY_TYPE] == 0;
				historyTypeLinear.Checked = !historyTypeCyclic.Checked;
				doseRTh1Enabled.Checked = (bool)_configParameters[(byte)ConfigureParams.DOSE_RATE_TH1_ENABLED];
				doseRTh2Enabled.Checked = (bool)_configParameters[(byte)ConfigureParams.DOSE_RATE_TH2_ENABLED];
				doseTh1Enabled.Checked = (bool)_configParameters[(byte)ConfigureParams.DOSE_TH1_ENABLED];
				doseTh2Enabled.Checked = (bool)_configParameters[(byte)ConfigureParams.DOSE_TH2_ENABLED];
				// Fires a CheckedChanged handler, and so _ConvertValues, only for a button that
				// becomes checked.
				mu_Rh.Checked = (bool)_configParameters[(byte)ConfigureParams.DOSE_RATE_UNITS];
				mu_Sv.Checked = !mu_Rh.Checked;
				// Converts even when the unit did not change, so the freshly read thresholds reach
				// the spinners; after a switch it simply runs twice with the same input.
				_ConvertValues();
				blockChangeDETresholds.Checked = (bool)_configParameters[(byte)ConfigureParams.BLOCK_CHANGE_DE_THRESHOLDS]; 
				blockChangeDERTresholds.Checked = (bool)_configParameters[(byte)ConfigureParams.BLOCK_CHANGE_DERATE_THRESHOLDS]; 
				blockResetDE.Checked = (bool)_configParameters[(byte)ConfigureParams.BLOCK_RESET_DE]; 
				blockChangeHistory.Checked = (bool)_configParameters[(byte)ConfigureParams.BLOCK_HISTORY]; 
				blockTurningOff.Checked = (bool)_configParameters[(byte)ConfigureParams.BLOCK_DEVICE_OFF]; 

				// Reached only after every field has been assigned; the error return and any
				// failed cast skip it.
				if (EndReading != null)
				EndReading(this, null);
			}
		}

		/// <summary>
		/// The micro unit codes only pick the branch. Roentgen gives 0.001 to 2,000,000 in steps of
		/// 0.001, and sievert gives 0.00001 to 20,000 in steps of 0.00001. A new Minimum or Maximum
		/// clamps the current Value and fires ValueChanged.
		/// </summary>
		private void _SetRanges()
		{
			var uc = mu_Rh.Checked ? UnitCode.MICRO_ROENTGEN_PER_HOUR : UnitCode.MICRO_SIEVERT_PER_HOUR;
			if (uc == UnitCode.MICRO_ROENTGEN_PER_HOUR)
			{
				doseRTh1.Maximum = doseRTh2.Maximum = 2000000;
				doseTh1.Maximum = doseTh2.Maximum = 2000000;
				doseRTh1.Minimum = doseRTh2.Minimum = doseRTh1.Increment = doseRTh2.Increment = (decimal.One / 1000);
				doseTh1.Minimum = doseTh2.Minimum = doseTh1.Increment = doseTh2.Increment = (decimal.One / 1000);
			}
			else
			{
				doseRTh1.Maximum = doseRTh2.Maximum = 20000;
				doseTh1.Maximum = doseTh2.Maximum = 20000;
				doseRTh1.Minimum = doseRTh2.Minimum = doseRTh1.Increment = doseRTh2.Increment = (decimal.One / 100000);
				doseTh1.Minimum = doseTh2.Minimum = doseTh1.Increment = doseTh2.Increment = (decimal.One / 100000);
			}
		}

		/// <summary>
		/// Called after a read and on each unit switch. It turns the stored thresholds into the
		/// displayed unit, sets the ranges, fills the spinners, labels them in the connection's
		/// culture, then applies the same pair ordering as Write.
		/// </summary>
		private void _ConvertValues()
		{
			// Any failure here, such as a value outside the unit's range, is reported through
			// ReadError. The spinners and labels then keep whatever state they had reached when
			// it failed.
			try
			{
				var uc = mu_Rh.Checked ? UnitCode.MROENTGEN_PER_HOUR : UnitCode.MSIEVERT_PER_HOUR;
				decimal rTh1 = Convert.ToDecimal(Converter.CONVERT(new UnitValue(Convert.ToDouble(_configParameters[(byte)ConfigureParams.DOSE_RATE_TH1]),
														UnitCode.MICRO_ROENTGEN_PER_HOUR), uc).Value);
				decimal rTh2 = Convert.ToDecimal(Converter.CONVERT(new UnitValue(Convert.ToDouble(_configParameters[(byte)ConfigureParams.DOSE_RATE_TH2]),
														UnitCode.MICRO_ROENTGEN_PER_HOUR), uc).Value);
				decimal th1 = Convert.ToDecimal(Converter.CONVERT(new UnitValue(Convert.ToDouble(_configParameters[(byte)ConfigureParams.DOSE_TH1]),
														UnitCode.MICRO_ROENTGEN_PER_HOUR), uc).Value);
				decimal th2 = Convert.ToDecimal(Converter.CONVERT(new UnitValue(Convert.ToDouble(_configParameters[(byte)ConfigureParams.DOSE_TH2]),
														UnitCode.MICRO_ROENTGEN_PER_HOUR), uc).Value);
				// The new unit's ranges are set once the stored values are converted and before
				// they are shown. A spinner that the new range clamps stores that value, and the
				// converted value shown next stores the right one again.
				_SetRanges();
				doseRTh1.Value = rTh1;
				doseRTh1.Text = doseRTh1.Value.ToString();
				doseRTh2.Value = rTh2;
				doseRTh2.Text = doseRTh2.Value.ToString();
				doseTh1.Value = th1;
				doseTh1.Text = doseTh1.Value.ToString();
				doseTh2.Value = th2;
				doseTh2.Text = doseTh2.Value.ToString();
				if (uc == UnitCode.MROENTGEN_PER_HOUR)
				{
					// An unset DeviceClass throws here and ends in the catch below.
					drth1l.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString("MROENTGEN_PER_HOUR", DeviceClass.DeviceConnection.Culture);
					drth2l.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString("MROENTGEN_PER_HOUR", DeviceClass.DeviceConnection.Culture);
					dth1.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString("MROENTGEN", DeviceClass.DeviceConnection.Culture);
					dth2.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString("MROENTGEN", DeviceClass.DeviceConnection.Culture);
				}
				else
				{
					drth1l.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString("MSIEVERT_PER_HOUR", DeviceClass.DeviceConnection.Culture);
					drth2l.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString("MSIEVERT_PER_HOUR", DeviceClass.DeviceConnection.Culture);
					dth1.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString("MSIEVERT", DeviceClass.DeviceConnection.Culture);
					dth2.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString("MSIEVERT", DeviceClass.DeviceConnection.Culture);
				}
                // Lowering the first threshold fires ValueChanged, so the dictionary takes the
                // lowered value too.
                if (doseRTh1.Value > doseRTh2.Value)
                    doseRTh1.Value = doseRTh2.Value;
                if (doseTh1.Value > doseTh2.Value)
                    doseTh1.Value = doseTh2.Value;
			}
			catch (Exception ex)
			{
				if (ReadError != null)
					ReadError(ex);
			}
		}

		private void writer_DoWork(object sender, DoWorkEventArgs e)
		{
			// Runs on a worker thread; a failure is passed on through e.Error.
			DeviceClass.DeviceConnection.SetDeviceParameters(DeviceInfo, _configParameters);
		}

		private void writer_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// With an error but no WriteError handler attached, control falls through and
			// EndWriting is raised as on success.
			if (e.Error != null && WriteError != null)
			{
				WriteError(e.Error);
				return;
			}
			if (EndWriting != null)
				EndWriting(this, null);
		}

		#region IConfigureDevice implementation

		public event EventHandler StartReading;

		public event EventHandler EndReading;

		public event EventHandler StartWriting;

		public event EventHandler EndWriting;

		/// <summary>
		/// Raised for read-worker failures and for conversion failures in _ConvertValues, so it can
		/// fire on a unit switch with no read running.
		/// </summary>
		public event ConfigurationError ReadError;

		public event ConfigurationError WriteError;

		#endregion

		#region Nested type: Language

		/// <summary>
		/// Value holds a LanguageCode as int and is compared with the device's SELECTED_LANG; Label
		/// is the text shown in the combo.
		/// </summary>
		private class Language
		{
			public int Value { get; set; }

			public string Label { get; set; }
		}

		#endregion
	}
}
