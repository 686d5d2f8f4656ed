namespace RadiationDoseTracker.Forms.Device
{
    partial class DetachDevice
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DetachDevice));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.deviceClassValue = new System.Windows.Forms.Label();
            this.serialNumberValue = new System.Windows.Forms.Label();
            this.deviceClassLabel = new System.Windows.Forms.Label();
            this.serialNumberLabel = new System.Windows.Forms.Label();
            this.attachedDateValue = new System.Windows.Forms.Label();
            this.attachedDateLabel = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.worker = new System.ComponentModel.BackgroundWorker();
            this.button2 = new System.Windows.Forms.Button();
            this.note = new System.Windows.Forms.TextBox();
            this.photo = new System.Windows.Forms.PictureBox();
            this.name = new System.Windows.Forms.Label();
            this.detachInstrument = new System.Windows.Forms.CheckBox();
            this.turnOffInstrument = new System.Windows.Forms.CheckBox();
            this.deleteHistoryFromDevice = new System.Windows.Forms.CheckBox();
            this.synchronizeTime = new System.Windows.Forms.CheckBox();
            this.progressBar1 = new RadiationDoseTracker.Forms.Components.MyProgressBar(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.photo)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.deviceClassValue, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.serialNumberValue, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.deviceClassLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.serialNumberLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.attachedDateValue, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.attachedDateLabel, 0, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // deviceClassValue
            // 
            resources.ApplyResources(this.deviceClassValue, "deviceClassValue");
            this.deviceClassValue.Name = "deviceClassValue";
            // 
            // serialNumberValue
            // 
            resources.ApplyResources(this.serialNumberValue, "serialNumberValue");
            this.serialNumberValue.Name = "serialNumberValue";
            // 
            // deviceClassLabel
            // 
            resources.ApplyResources(this.deviceClassLabel, "deviceClassLabel");
            this.deviceClassLabel.Name = "deviceClassLabel";
            // 
            // serialNumberLabel
            // 
            resources.ApplyResources(this.serialNumberLabel, "serialNumberLabel");
            this.serialNumberLabel.Name = "serialNumberLabel";
            // 
            // attachedDateValue
            // 
            resources.ApplyResources(this.attachedDateValue, "attachedDateValue");
            this.attachedDateValue.Name = "attachedDateValue";
            // 
            // attachedDateLabel
            // 
            resources.ApplyResources(this.attachedDateLabel, "attachedDateLabel");
            this.attachedDateLabel.Name = "attachedDateLabel";
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // worker
            // 
            this.worker.WorkerReportsProgress = true;
            this.worker.WorkerSupportsCancellation = true;
            this.worker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.worker_DoWork);
            this.worker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.worker_ProgressChanged);
            this.worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.worker_RunWorkerCompleted);
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.button2, "button2");
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // note
            // 
            resources.ApplyResources(this.note, "note");
            this.note.Name = "note";
            this.note.ReadOnly = true;
            // 
            // photo
            // 
            this.photo.BackColor = System.Drawing.SystemColors.Control;
            this.photo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.photo.Image = global::RadiationDoseTracker.Properties.Resources.UserPhoto;
            resources.ApplyResources(this.photo, "photo");
            this.photo.Name = "photo";
            this.photo.TabStop = false;
            // 
            // name
            // 
            resources.ApplyResources(this.name, "name");
            this.name.Name = "name";
            // 
            // detachInstrument
            // 
            resources.ApplyResources(this.detachInstrument, "detachInstrument");
            this.detachInstrument.Checked = global::RadiationDoseTracker.Properties.Settings.Default.DetachInstrument;
            this.detachInstrument.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::RadiationDoseTracker.Properties.Settings.Default, "DetachInstrument", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.detachInstrument.Name = "detachInstrument";
            this.detachInstrument.UseVisualStyleBackColor = true;
            // 
            // turnOffInstrument
            // 
            resources.ApplyResources(this.turnOffInstrument, "turnOffInstrument");
            this.turnOffInstrument.Checked = global::RadiationDoseTracker.Properties.Settings.Default.TurnOffDevice;
            this.turnOffInstrument.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::RadiationDoseTracker.Properties.Settings.Default, "TurnOffDevice", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.turnOffInstrument.Name = "turnOffInstrument";
            this.turnOffInstrument.UseVisualStyleBackColor = true;
            // 
            // deleteHistoryFromDevice
            // 
            resources.ApplyResources(this.deleteHistoryFromDevice, "deleteHistoryFromDevice");
            this.deleteHistoryFromDevice.Checked = global::RadiationDoseTracker.Properties.Settings.Default.DeleteHistoryFromDevice;
            this.deleteHistoryFromDevice.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::RadiationDoseTracker.Properties.Settings.Default, "DeleteHistoryFromDevice", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.deleteHistoryFromDevice.Name = "deleteHistoryFromDevice";
            this.deleteHistoryFromDevice.UseVisualStyleBackColor = true;
            // 
            // synchronizeTime
            // 
            resources.ApplyResources(this.synchronizeTime, "synchronizeTime");
            this.synchronizeTime.Checked = global::RadiationDoseTracker.Properties.Settings.Default.SynchronizeDeviceDateTime;
            this.synchronizeTime.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::RadiationDoseTracker.Properties.Settings.Default, "SynchronizeDeviceDateTime", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.synchronizeTime.Name = "synchronizeTime";
            this.synchronizeTime.UseVisualStyleBackColor = true;
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.isRun = false;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Step = 1;
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // DetachDevice
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.synchronizeTime);
            this.Controls.Add(this.detachInstrument);
            this.Controls.Add(this.turnOffInstrument);
            this.Controls.Add(this.name);
            this.Controls.Add(this.photo);
            this.Controls.Add(this.deleteHistoryFromDevice);
            this.Controls.Add(this.note);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "DetachDevice";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.DetachDevice_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.photo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label deviceClassValue;
        private System.Windows.Forms.Label serialNumberValue;
        private System.Windows.Forms.Label deviceClassLabel;
        private System.Windows.Forms.Label serialNumberLabel;
        private System.Windows.Forms.Button button1;
        private Components.MyProgressBar progressBar1;
        private System.ComponentModel.BackgroundWorker worker;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label attachedDateLabel;
        private System.Windows.Forms.Label attachedDateValue;
        private System.Windows.Forms.TextBox note;
        private System.Windows.Forms.CheckBox deleteHistoryFromDevice;
        private System.Windows.Forms.PictureBox photo;
        private System.Windows.Forms.Label name;
        private System.Windows.Forms.CheckBox turnOffInstrument;
        private System.Windows.Forms.CheckBox detachInstrument;
        private System.Windows.Forms.CheckBox synchronizeTime;
    }
}
