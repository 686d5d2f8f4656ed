namespace RadiationDoseTracker.Forms.Thresholds
{
    partial class ThresholdUser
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ThresholdUser));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.nameLabel = new System.Windows.Forms.Label();
            this.name = new System.Windows.Forms.TextBox();
            this.channelLabel = new System.Windows.Forms.Label();
            this.channel = new System.Windows.Forms.ComboBox();
            this.thresholdLabel = new System.Windows.Forms.Label();
            this.threshold = new System.Windows.Forms.NumericUpDown();
            this.periodLabel = new System.Windows.Forms.Label();
            this.period = new System.Windows.Forms.NumericUpDown();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.threshold)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.period)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.nameLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.name, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.channelLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.channel, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.thresholdLabel, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.threshold, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.periodLabel, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.period, 1, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // nameLabel
            // 
            resources.ApplyResources(this.nameLabel, "nameLabel");
            this.nameLabel.Name = "nameLabel";
            // 
            // name
            // 
            resources.ApplyResources(this.name, "name");
            this.name.Name = "name";
            // 
            // channelLabel
            // 
            resources.ApplyResources(this.channelLabel, "channelLabel");
            this.channelLabel.Name = "channelLabel";
            // 
            // channel
            // 
            this.channel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.channel.FormattingEnabled = true;
            resources.ApplyResources(this.channel, "channel");
            this.channel.Name = "channel";
            // 
            // thresholdLabel
            // 
            resources.ApplyResources(this.thresholdLabel, "thresholdLabel");
            this.thresholdLabel.Name = "thresholdLabel";
            // 
            // threshold
            // 
            this.threshold.DecimalPlaces = 4;
            resources.ApplyResources(this.threshold, "threshold");
            this.threshold.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.threshold.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            262144});
            this.threshold.Name = "threshold";
            this.threshold.Value = new decimal(new int[] {
            1,
            0,
            0,
            262144});
            // 
            // periodLabel
            // 
            resources.ApplyResources(this.periodLabel, "periodLabel");
            this.periodLabel.Name = "periodLabel";
            // 
            // period
            // 
            resources.ApplyResources(this.period, "period");
            this.period.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.period.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.period.Name = "period";
            this.period.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.button2, "button2");
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // ThresholdUser
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ThresholdUser";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.ThresholdUser_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ThresholdUser_FormClosing);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.threshold)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.period)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.TextBox name;
        private System.Windows.Forms.Label channelLabel;
        private System.Windows.Forms.ComboBox channel;
        private System.Windows.Forms.Label thresholdLabel;
        private System.Windows.Forms.NumericUpDown threshold;
        private System.Windows.Forms.Label periodLabel;
        private System.Windows.Forms.NumericUpDown period;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
    }
}
