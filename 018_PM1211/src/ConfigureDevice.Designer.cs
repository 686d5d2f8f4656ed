namespace PM1211
{
    partial class ConfigureDevice
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigureDevice));
            this.reader = new System.ComponentModel.BackgroundWorker();
            this.writer = new System.ComponentModel.BackgroundWorker();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.label16 = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.mu_Sv = new System.Windows.Forms.RadioButton();
            this.mu_Rh = new System.Windows.Forms.RadioButton();
            this.label17 = new System.Windows.Forms.Label();
            this.panel5 = new System.Windows.Forms.Panel();
            this.historyStep = new System.Windows.Forms.NumericUpDown();
            this.label18 = new System.Windows.Forms.Label();
            this.panel6 = new System.Windows.Forms.Panel();
            this.panel8 = new System.Windows.Forms.Panel();
            this.historyTypeCyclic = new System.Windows.Forms.RadioButton();
            this.historyTypeLinear = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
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
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.blockChangeDETresholds = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.blockChangeDERTresholds = new System.Windows.Forms.CheckBox();
            this.blockResetDE = new System.Windows.Forms.CheckBox();
            this.label15 = new System.Windows.Forms.Label();
            this.blockChangeHistory = new System.Windows.Forms.CheckBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.groupBox3.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.historyStep)).BeginInit();
            this.panel8.SuspendLayout();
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
            this.tableLayoutPanel5.SuspendLayout();
            this.groupBox5.SuspendLayout();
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
            this.historyStep.Maximum = new decimal(new int[] {
            1440,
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
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            // 
            // panel6
            // 
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.Name = "panel6";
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
            // tableLayoutPanel5
            // 
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this.label2, 2, 1);
            this.tableLayoutPanel5.Controls.Add(this.label4, 0, 1);
            this.tableLayoutPanel5.Controls.Add(this.blockChangeDETresholds, 1, 1);
            this.tableLayoutPanel5.Controls.Add(this.label6, 0, 2);
            this.tableLayoutPanel5.Controls.Add(this.blockChangeDERTresholds, 1, 2);
            this.tableLayoutPanel5.Controls.Add(this.blockResetDE, 3, 1);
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
            // groupBox5
            // 
            resources.ApplyResources(this.groupBox5, "groupBox5");
            this.groupBox5.Controls.Add(this.tableLayoutPanel5);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.TabStop = false;
            // 
            // ConfigureDevice
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox4);
            this.Name = "ConfigureDevice";
            this.Load += new System.EventHandler(this.ConfigureDevice_Load);
            this.groupBox3.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.historyStep)).EndInit();
            this.panel8.ResumeLayout(false);
            this.panel8.PerformLayout();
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
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.BackgroundWorker reader;
        private System.ComponentModel.BackgroundWorker writer;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.RadioButton mu_Sv;
        private System.Windows.Forms.RadioButton mu_Rh;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.NumericUpDown historyStep;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Panel panel6;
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
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.RadioButton historyTypeCyclic;
        private System.Windows.Forms.RadioButton historyTypeLinear;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox blockChangeDETresholds;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox blockChangeDERTresholds;
        private System.Windows.Forms.CheckBox blockResetDE;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.CheckBox blockChangeHistory;
        private System.Windows.Forms.GroupBox groupBox5;
    }
}
