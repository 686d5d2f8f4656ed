namespace RadiationDoseTracker.Forms.User {
    partial class EditUser {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditUser));
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.generalTab = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.birthDateLabel = new System.Windows.Forms.Label();
            this.birthDate = new System.Windows.Forms.DateTimePicker();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.sexm = new System.Windows.Forms.RadioButton();
            this.sexf = new System.Windows.Forms.RadioButton();
            this.surnameLabel = new System.Windows.Forms.Label();
            this.nameLabel = new System.Windows.Forms.Label();
            this.surname = new System.Windows.Forms.TextBox();
            this.name = new System.Windows.Forms.TextBox();
            this.groupsTab = new System.Windows.Forms.TabPage();
            this.groupsList = new System.Windows.Forms.CheckedListBox();
            this.privilegesTab = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.isOperatorCheckBox = new System.Windows.Forms.CheckBox();
            this.loginLabel = new System.Windows.Forms.Label();
            this.login = new System.Windows.Forms.TextBox();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.password = new System.Windows.Forms.TextBox();
            this.allowDeviceUsingCheckBox = new System.Windows.Forms.CheckBox();
            this.allowDevicesUsingNote = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.noteTab = new System.Windows.Forms.TabPage();
            this.note = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.selectPhotoBtn = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.imgSize = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.tabControl.SuspendLayout();
            this.generalTab.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.groupsTab.SuspendLayout();
            this.privilegesTab.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.noteTab.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox
            // 
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.BackColor = System.Drawing.SystemColors.Control;
            this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pictureBox.Image = global::RadiationDoseTracker.Properties.Resources.UserPhoto;
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // tabControl
            // 
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Controls.Add(this.generalTab);
            this.tabControl.Controls.Add(this.groupsTab);
            this.tabControl.Controls.Add(this.privilegesTab);
            this.tabControl.Controls.Add(this.noteTab);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            // 
            // generalTab
            // 
            resources.ApplyResources(this.generalTab, "generalTab");
            this.generalTab.Controls.Add(this.tableLayoutPanel1);
            this.generalTab.Name = "generalTab";
            this.generalTab.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.birthDateLabel, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.birthDate, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.groupBox1, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.surnameLabel, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.nameLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.surname, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.name, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // birthDateLabel
            // 
            resources.ApplyResources(this.birthDateLabel, "birthDateLabel");
            this.birthDateLabel.Name = "birthDateLabel";
            // 
            // birthDate
            // 
            resources.ApplyResources(this.birthDate, "birthDate");
            this.birthDate.Name = "birthDate";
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
            this.tableLayoutPanel2.Controls.Add(this.sexm, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.sexf, 1, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // sexm
            // 
            resources.ApplyResources(this.sexm, "sexm");
            this.sexm.Name = "sexm";
            this.sexm.UseVisualStyleBackColor = true;
            // 
            // sexf
            // 
            resources.ApplyResources(this.sexf, "sexf");
            this.sexf.Checked = true;
            this.sexf.Name = "sexf";
            this.sexf.TabStop = true;
            this.sexf.UseVisualStyleBackColor = true;
            // 
            // surnameLabel
            // 
            resources.ApplyResources(this.surnameLabel, "surnameLabel");
            this.surnameLabel.Name = "surnameLabel";
            // 
            // nameLabel
            // 
            resources.ApplyResources(this.nameLabel, "nameLabel");
            this.nameLabel.Name = "nameLabel";
            // 
            // surname
            // 
            resources.ApplyResources(this.surname, "surname");
            this.surname.Name = "surname";
            // 
            // name
            // 
            resources.ApplyResources(this.name, "name");
            this.name.Name = "name";
            // 
            // groupsTab
            // 
            resources.ApplyResources(this.groupsTab, "groupsTab");
            this.groupsTab.Controls.Add(this.groupsList);
            this.groupsTab.Name = "groupsTab";
            this.groupsTab.UseVisualStyleBackColor = true;
            // 
            // groupsList
            // 
            resources.ApplyResources(this.groupsList, "groupsList");
            this.groupsList.CheckOnClick = true;
            this.groupsList.FormattingEnabled = true;
            this.groupsList.Name = "groupsList";
            this.groupsList.ThreeDCheckBoxes = true;
            // 
            // privilegesTab
            // 
            resources.ApplyResources(this.privilegesTab, "privilegesTab");
            this.privilegesTab.Controls.Add(this.tableLayoutPanel3);
            this.privilegesTab.Name = "privilegesTab";
            this.privilegesTab.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.isOperatorCheckBox, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.loginLabel, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.login, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this.passwordLabel, 1, 1);
            this.tableLayoutPanel3.Controls.Add(this.password, 1, 2);
            this.tableLayoutPanel3.Controls.Add(this.allowDeviceUsingCheckBox, 0, 3);
            this.tableLayoutPanel3.Controls.Add(this.allowDevicesUsingNote, 0, 5);
            this.tableLayoutPanel3.Controls.Add(this.label1, 0, 4);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // isOperatorCheckBox
            // 
            resources.ApplyResources(this.isOperatorCheckBox, "isOperatorCheckBox");
            this.tableLayoutPanel3.SetColumnSpan(this.isOperatorCheckBox, 2);
            this.isOperatorCheckBox.Name = "isOperatorCheckBox";
            this.isOperatorCheckBox.UseVisualStyleBackColor = true;
            this.isOperatorCheckBox.CheckStateChanged += new System.EventHandler(this.isOperatorCheckBox_CheckStateChanged);
            // 
            // loginLabel
            // 
            resources.ApplyResources(this.loginLabel, "loginLabel");
            this.loginLabel.Name = "loginLabel";
            // 
            // login
            // 
            resources.ApplyResources(this.login, "login");
            this.login.Name = "login";
            // 
            // passwordLabel
            // 
            resources.ApplyResources(this.passwordLabel, "passwordLabel");
            this.passwordLabel.Name = "passwordLabel";
            // 
            // password
            // 
            resources.ApplyResources(this.password, "password");
            this.password.Name = "password";
            this.password.UseSystemPasswordChar = true;
            // 
            // allowDeviceUsingCheckBox
            // 
            resources.ApplyResources(this.allowDeviceUsingCheckBox, "allowDeviceUsingCheckBox");
            this.allowDeviceUsingCheckBox.Checked = true;
            this.allowDeviceUsingCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tableLayoutPanel3.SetColumnSpan(this.allowDeviceUsingCheckBox, 2);
            this.allowDeviceUsingCheckBox.Name = "allowDeviceUsingCheckBox";
            this.allowDeviceUsingCheckBox.UseVisualStyleBackColor = true;
            this.allowDeviceUsingCheckBox.CheckStateChanged += new System.EventHandler(this.allowDeviceUsingCheckBox_CheckStateChanged);
            // 
            // allowDevicesUsingNote
            // 
            resources.ApplyResources(this.allowDevicesUsingNote, "allowDevicesUsingNote");
            this.tableLayoutPanel3.SetColumnSpan(this.allowDevicesUsingNote, 2);
            this.allowDevicesUsingNote.Name = "allowDevicesUsingNote";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // noteTab
            // 
            resources.ApplyResources(this.noteTab, "noteTab");
            this.noteTab.Controls.Add(this.note);
            this.noteTab.Name = "noteTab";
            this.noteTab.UseVisualStyleBackColor = true;
            // 
            // note
            // 
            resources.ApplyResources(this.note, "note");
            this.note.Name = "note";
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.CausesValidation = false;
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            this.button2.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // selectPhotoBtn
            // 
            resources.ApplyResources(this.selectPhotoBtn, "selectPhotoBtn");
            this.selectPhotoBtn.CausesValidation = false;
            this.selectPhotoBtn.Name = "selectPhotoBtn";
            this.selectPhotoBtn.UseVisualStyleBackColor = true;
            this.selectPhotoBtn.Click += new System.EventHandler(this.changePhotoBtn_Click);
            // 
            // openFileDialog
            // 
            resources.ApplyResources(this.openFileDialog, "openFileDialog");
            // 
            // imgSize
            // 
            resources.ApplyResources(this.imgSize, "imgSize");
            this.imgSize.BackColor = System.Drawing.SystemColors.Info;
            this.imgSize.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.imgSize.Name = "imgSize";
            // 
            // EditUser
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.imgSize);
            this.Controls.Add(this.selectPhotoBtn);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.pictureBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditUser";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Edit_FormClosing);
            this.Load += new System.EventHandler(this.Edit_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.generalTab.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.groupsTab.ResumeLayout(false);
            this.privilegesTab.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.noteTab.ResumeLayout(false);
            this.noteTab.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBox;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage generalTab;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button selectPhotoBtn;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.TextBox name;
        private System.Windows.Forms.Label surnameLabel;
        private System.Windows.Forms.TextBox surname;
        private System.Windows.Forms.Label birthDateLabel;
        private System.Windows.Forms.DateTimePicker birthDate;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.RadioButton sexm;
        private System.Windows.Forms.RadioButton sexf;
        private System.Windows.Forms.TabPage privilegesTab;
        private System.Windows.Forms.CheckBox isOperatorCheckBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Label loginLabel;
        private System.Windows.Forms.TextBox login;
        private System.Windows.Forms.Label passwordLabel;
        private System.Windows.Forms.TextBox password;
        private System.Windows.Forms.Label imgSize;
        private System.Windows.Forms.TabPage noteTab;
        private System.Windows.Forms.CheckBox allowDeviceUsingCheckBox;
        private System.Windows.Forms.TextBox allowDevicesUsingNote;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox note;
        private System.Windows.Forms.TabPage groupsTab;
        private System.Windows.Forms.CheckedListBox groupsList;
    }
}
