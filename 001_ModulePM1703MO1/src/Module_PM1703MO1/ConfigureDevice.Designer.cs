using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Module_PM1703MO1
{
    partial class ConfigureDevice
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        /// 
        private System.ComponentModel.IContainer components;
        private BackgroundWorker reader;
        private BackgroundWorker writer;

        private System.Windows.Forms.GroupBox HistoryPanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.NumericUpDown historyStep;
        private System.Windows.Forms.GroupBox ThresholdsPanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.NumericUpDown doseRTh1;
        private System.Windows.Forms.Label mu_thDR1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.NumericUpDown doseRTh2;
        private System.Windows.Forms.Label mu_thDR2;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.NumericUpDown doseTh1;
        private System.Windows.Forms.Label mu_thD1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.RadioButton mu_Sv;
        private System.Windows.Forms.RadioButton mu_Rh;
        private System.Windows.Forms.CheckBox AudioEnabled;
        private System.Windows.Forms.CheckBox VibroEnabled;
        private bool _synchronizeDateTime = false;
        private System.Windows.Forms.CheckBox Synchronize;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Module_PM1703MO1.ConfigureDevice));
            this.reader = new System.ComponentModel.BackgroundWorker();
            this.writer = new System.ComponentModel.BackgroundWorker();
            this.HistoryPanel = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.panel8 = new System.Windows.Forms.Panel();
            this.label15 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.historyStep = new System.Windows.Forms.NumericUpDown();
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
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.label16 = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.mu_Sv = new System.Windows.Forms.RadioButton();
            this.mu_Rh = new System.Windows.Forms.RadioButton();
            this.AudioEnabled = new System.Windows.Forms.CheckBox();
            this.VibroEnabled = new System.Windows.Forms.CheckBox();
            this.Synchronize = new System.Windows.Forms.CheckBox();
            this.HistoryPanel.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.panel8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.historyStep)).BeginInit();
            this.ThresholdsPanel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.doseRTh1)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.doseRTh2)).BeginInit();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.doseTh1)).BeginInit();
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
            this.tableLayoutPanel5.Controls.Add(this.panel8, 0, 0);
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
            this.Controls.Add(this.HistoryPanel);
            this.Controls.Add(this.ThresholdsPanel);
            this.Controls.Add(this.groupBox2);
            this.Name = "ConfigureDevice";
            this.HistoryPanel.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            this.panel8.ResumeLayout(false);
            this.panel8.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.historyStep)).EndInit();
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
            this.groupBox2.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }
}
