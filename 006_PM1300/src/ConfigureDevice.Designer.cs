namespace PM1300
{
    partial class ConfigureDevice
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigureDevice));
            this.reader = new System.ComponentModel.BackgroundWorker();
            this.writer = new System.ComponentModel.BackgroundWorker();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.label12 = new System.Windows.Forms.Label();
            this.Vibro = new System.Windows.Forms.Label();
            this.vibroSignal = new System.Windows.Forms.CheckBox();
            this.lightSignal = new System.Windows.Forms.CheckBox();
            this.Light = new System.Windows.Forms.Label();
            this.soundLevel = new System.Windows.Forms.TrackBar();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.cbSync = new System.Windows.Forms.CheckBox();
            this.panel5 = new System.Windows.Forms.Panel();
            this.doseInc = new System.Windows.Forms.RadioButton();
            this.timeInc = new System.Windows.Forms.RadioButton();
            this.panelLC = new System.Windows.Forms.Panel();
            this.historyTypeCyclic = new System.Windows.Forms.RadioButton();
            this.historyTypeLinear = new System.Windows.Forms.RadioButton();
            this.panelDoseIncrement = new System.Windows.Forms.Panel();
            this.nUDinc = new System.Windows.Forms.NumericUpDown();
            this.lbIncUnit = new System.Windows.Forms.Label();
            this.lbInc = new System.Windows.Forms.Label();
            this.lpRI = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.panelRecInt = new System.Windows.Forms.Panel();
            this.historyStep = new System.Windows.Forms.NumericUpDown();
            this.lbInt = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.doseRTh1 = new System.Windows.Forms.NumericUpDown();
            this.drth1l = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.doseRTh2 = new System.Windows.Forms.NumericUpDown();
            this.drth2l = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.doseTh1 = new System.Windows.Forms.NumericUpDown();
            this.dth1 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.panel7 = new System.Windows.Forms.Panel();
            this.doseTh2 = new System.Windows.Forms.NumericUpDown();
            this.dth2 = new System.Windows.Forms.Label();
            this.groupBox2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.soundLevel)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panelLC.SuspendLayout();
            this.panelDoseIncrement.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nUDinc)).BeginInit();
            this.panelRecInt.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.historyStep)).BeginInit();
            this.groupBox4.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.doseRTh1)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.doseRTh2)).BeginInit();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.doseTh1)).BeginInit();
            this.panel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.doseTh2)).BeginInit();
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
            this.tableLayoutPanel3.Controls.Add(this.label12, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.Vibro, 0, 3);
            this.tableLayoutPanel3.Controls.Add(this.vibroSignal, 1, 3);
            this.tableLayoutPanel3.Controls.Add(this.lightSignal, 1, 2);
            this.tableLayoutPanel3.Controls.Add(this.Light, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this.soundLevel, 1, 1);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // Vibro
            // 
            resources.ApplyResources(this.Vibro, "Vibro");
            this.Vibro.Name = "Vibro";
            // 
            // vibroSignal
            // 
            resources.ApplyResources(this.vibroSignal, "vibroSignal");
            this.vibroSignal.Name = "vibroSignal";
            this.vibroSignal.UseVisualStyleBackColor = true;
            // 
            // lightSignal
            // 
            resources.ApplyResources(this.lightSignal, "lightSignal");
            this.lightSignal.Name = "lightSignal";
            this.lightSignal.UseVisualStyleBackColor = true;
            // 
            // Light
            // 
            resources.ApplyResources(this.Light, "Light");
            this.Light.Name = "Light";
            // 
            // soundLevel
            // 
            resources.ApplyResources(this.soundLevel, "soundLevel");
            this.soundLevel.Maximum = 5;
            this.soundLevel.Name = "soundLevel";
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
            this.tableLayoutPanel4.Controls.Add(this.cbSync, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.panel5, 1, 1);
            this.tableLayoutPanel4.Controls.Add(this.panelLC, 1, 3);
            this.tableLayoutPanel4.Controls.Add(this.panelDoseIncrement, 1, 4);
            this.tableLayoutPanel4.Controls.Add(this.lbInc, 0, 4);
            this.tableLayoutPanel4.Controls.Add(this.lpRI, 0, 2);
            this.tableLayoutPanel4.Controls.Add(this.label3, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.panelRecInt, 1, 2);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // cbSync
            // 
            resources.ApplyResources(this.cbSync, "cbSync");
            this.cbSync.Name = "cbSync";
            this.cbSync.UseVisualStyleBackColor = true;
            this.cbSync.CheckedChanged += new System.EventHandler(this.cbSync_CheckedChanged);
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.doseInc);
            this.panel5.Controls.Add(this.timeInc);
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // doseInc
            // 
            resources.ApplyResources(this.doseInc, "doseInc");
            this.doseInc.Name = "doseInc";
            this.doseInc.UseVisualStyleBackColor = true;
            this.doseInc.CheckedChanged += new System.EventHandler(this.IncType_CheckedChanged);
            // 
            // timeInc
            // 
            resources.ApplyResources(this.timeInc, "timeInc");
            this.timeInc.Name = "timeInc";
            this.timeInc.TabStop = true;
            this.timeInc.UseVisualStyleBackColor = true;
            this.timeInc.CheckedChanged += new System.EventHandler(this.IncType_CheckedChanged);
            // 
            // panelLC
            // 
            this.panelLC.Controls.Add(this.historyTypeCyclic);
            this.panelLC.Controls.Add(this.historyTypeLinear);
            resources.ApplyResources(this.panelLC, "panelLC");
            this.panelLC.Name = "panelLC";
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
            // panelDoseIncrement
            // 
            resources.ApplyResources(this.panelDoseIncrement, "panelDoseIncrement");
            this.panelDoseIncrement.Controls.Add(this.nUDinc);
            this.panelDoseIncrement.Controls.Add(this.lbIncUnit);
            this.panelDoseIncrement.Name = "panelDoseIncrement";
            // 
            // nUDinc
            // 
            this.nUDinc.DecimalPlaces = 5;
            this.nUDinc.Increment = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            resources.ApplyResources(this.nUDinc, "nUDinc");
            this.nUDinc.Maximum = new decimal(new int[] {
            1569325055,
            23283064,
            0,
            0});
            this.nUDinc.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            this.nUDinc.Name = "nUDinc";
            this.nUDinc.Value = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            // 
            // lbIncUnit
            // 
            resources.ApplyResources(this.lbIncUnit, "lbIncUnit");
            this.lbIncUnit.Name = "lbIncUnit";
            // 
            // lbInc
            // 
            resources.ApplyResources(this.lbInc, "lbInc");
            this.lbInc.Name = "lbInc";
            // 
            // lpRI
            // 
            resources.ApplyResources(this.lpRI, "lpRI");
            this.lpRI.Name = "lpRI";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // panelRecInt
            // 
            this.panelRecInt.Controls.Add(this.historyStep);
            this.panelRecInt.Controls.Add(this.lbInt);
            resources.ApplyResources(this.panelRecInt, "panelRecInt");
            this.panelRecInt.Name = "panelRecInt";
            // 
            // historyStep
            // 
            resources.ApplyResources(this.historyStep, "historyStep");
            this.historyStep.Maximum = new decimal(new int[] {
            99999999,
            0,
            0,
            0});
            this.historyStep.Minimum = new decimal(new int[] {
            1,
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
            // lbInt
            // 
            resources.ApplyResources(this.lbInt, "lbInt");
            this.lbInt.Name = "lbInt";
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
            this.panel1.Controls.Add(this.doseRTh1);
            this.panel1.Controls.Add(this.drth1l);
            this.panel1.Name = "panel1";
            // 
            // doseRTh1
            // 
            this.doseRTh1.DecimalPlaces = 5;
            this.doseRTh1.Increment = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            resources.ApplyResources(this.doseRTh1, "doseRTh1");
            this.doseRTh1.Maximum = new decimal(new int[] {
            1569325055,
            23283064,
            0,
            0});
            this.doseRTh1.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            this.doseRTh1.Name = "doseRTh1";
            this.doseRTh1.Value = new decimal(new int[] {
            1,
            0,
            0,
            327680});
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
            this.panel2.Controls.Add(this.doseRTh2);
            this.panel2.Controls.Add(this.drth2l);
            this.panel2.Name = "panel2";
            // 
            // doseRTh2
            // 
            this.doseRTh2.DecimalPlaces = 5;
            this.doseRTh2.Increment = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            resources.ApplyResources(this.doseRTh2, "doseRTh2");
            this.doseRTh2.Maximum = new decimal(new int[] {
            1569325055,
            23283064,
            0,
            0});
            this.doseRTh2.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            this.doseRTh2.Name = "doseRTh2";
            this.doseRTh2.Value = new decimal(new int[] {
            1,
            0,
            0,
            327680});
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
            this.panel3.Controls.Add(this.doseTh1);
            this.panel3.Controls.Add(this.dth1);
            this.panel3.Name = "panel3";
            // 
            // doseTh1
            // 
            this.doseTh1.DecimalPlaces = 5;
            this.doseTh1.Increment = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            resources.ApplyResources(this.doseTh1, "doseTh1");
            this.doseTh1.Maximum = new decimal(new int[] {
            1569325055,
            23283064,
            0,
            0});
            this.doseTh1.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            this.doseTh1.Name = "doseTh1";
            this.doseTh1.Value = new decimal(new int[] {
            1,
            0,
            0,
            327680});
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
            this.panel7.Controls.Add(this.doseTh2);
            this.panel7.Controls.Add(this.dth2);
            this.panel7.Name = "panel7";
            // 
            // doseTh2
            // 
            this.doseTh2.DecimalPlaces = 5;
            this.doseTh2.Increment = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            resources.ApplyResources(this.doseTh2, "doseTh2");
            this.doseTh2.Maximum = new decimal(new int[] {
            1569325055,
            23283064,
            0,
            0});
            this.doseTh2.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            this.doseTh2.Name = "doseTh2";
            this.doseTh2.Value = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            // 
            // dth2
            // 
            resources.ApplyResources(this.dth2, "dth2");
            this.dth2.Name = "dth2";
            // 
            // ConfigureDevice
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox2);
            this.Name = "ConfigureDevice";
            this.Load += new System.EventHandler(this.ConfigureDevice_Load);
            this.groupBox2.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.soundLevel)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.panelLC.ResumeLayout(false);
            this.panelLC.PerformLayout();
            this.panelDoseIncrement.ResumeLayout(false);
            this.panelDoseIncrement.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nUDinc)).EndInit();
            this.panelRecInt.ResumeLayout(false);
            this.panelRecInt.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.historyStep)).EndInit();
            this.groupBox4.ResumeLayout(false);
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
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.BackgroundWorker reader;
        private System.ComponentModel.BackgroundWorker writer;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label Light;
        private System.Windows.Forms.CheckBox lightSignal;
        private System.Windows.Forms.Label Vibro;
        private System.Windows.Forms.CheckBox vibroSignal;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.Label lpRI;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.NumericUpDown historyStep;
        private System.Windows.Forms.Label lbInt;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.NumericUpDown doseRTh1;
        private System.Windows.Forms.Label drth1l;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.NumericUpDown doseRTh2;
        private System.Windows.Forms.Label drth2l;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.NumericUpDown doseTh1;
        private System.Windows.Forms.Label dth1;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.NumericUpDown doseTh2;
        private System.Windows.Forms.Label dth2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panelLC;
        private System.Windows.Forms.RadioButton historyTypeCyclic;
        private System.Windows.Forms.RadioButton historyTypeLinear;
        private System.Windows.Forms.RadioButton doseInc;
        private System.Windows.Forms.RadioButton timeInc;
        private System.Windows.Forms.Panel panelDoseIncrement;
        private System.Windows.Forms.NumericUpDown nUDinc;
        private System.Windows.Forms.Label lbIncUnit;
        private System.Windows.Forms.Label lbInc;
        private System.Windows.Forms.Panel panelRecInt;
        private System.Windows.Forms.TrackBar soundLevel;
        private System.Windows.Forms.CheckBox cbSync;
    }
}
