using System.Drawing;
namespace RadiationDoseTracker.Forms.Components
{
    partial class ThresholdIndicator
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private PercentageBar percentageBar;
        private System.Windows.Forms.Label label;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ThresholdIndicator));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.percentageBar = new RadiationDoseTracker.Forms.PercentageBar();
            this.label = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.percentageBar, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.label, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // percentageBar
            // 
            this.percentageBar.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.percentageBar.LabelColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.percentageBar, "percentageBar");
            this.percentageBar.Maximum = 100;
            this.percentageBar.Minimum = 0;
            this.percentageBar.Name = "percentageBar";
            this.percentageBar.ProgressBarColor = System.Drawing.SystemColors.HotTrack;
            this.percentageBar.Value = 0;
            // 
            // label
            // 
            resources.ApplyResources(this.label, "label");
            this.label.Name = "label";
            // 
            // ThresholdIndicator
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ThresholdIndicator";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
