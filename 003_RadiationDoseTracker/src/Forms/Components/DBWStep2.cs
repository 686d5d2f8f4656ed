/*
 * Shows a panel with a database name box, a read-only result box and five buttons. The name box is
 * bound to Settings.Default.MySQLDatabase and stays read-only unless the check box is ticked. Only
 * bFinish and btCancel2 carry dialog results. The other public buttons have no Click handlers in
 * this class.
 */
using RadiationDoseTracker.Database;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RadiationDoseTracker.Forms.Components
{
    public class DBWStep2 : UserControl
    {
        private System.ComponentModel.IContainer components;
        private Panel panel1;
        private Panel panel2;
        private Label label10;
        public TextBox lbTestResult;
        public Button btCancel2;
        public Button bFinish;
        public Button btCreate;
        private Panel panel3;
        private Label label1;
        private CheckBox checkBox1;
        public Button btTestDataBase;
        public TextBox tb_DataBaseName;
        public Button bBack;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DBWStep2));
            this.panel1 = new System.Windows.Forms.Panel();
            this.lbTestResult = new System.Windows.Forms.TextBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tb_DataBaseName = new System.Windows.Forms.TextBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.bBack = new System.Windows.Forms.Button();
            this.btTestDataBase = new System.Windows.Forms.Button();
            this.btCancel2 = new System.Windows.Forms.Button();
            this.bFinish = new System.Windows.Forms.Button();
            this.btCreate = new System.Windows.Forms.Button();
            this.label10 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lbTestResult);
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.label10);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // lbTestResult
            // 
            this.lbTestResult.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.lbTestResult, "lbTestResult");
            this.lbTestResult.Name = "lbTestResult";
            this.lbTestResult.ReadOnly = true;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.checkBox1);
            this.panel3.Controls.Add(this.label1);
            this.panel3.Controls.Add(this.tb_DataBaseName);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // checkBox1
            // 
            resources.ApplyResources(this.checkBox1, "checkBox1");
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // tb_DataBaseName
            // 
            this.tb_DataBaseName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tb_DataBaseName.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::RadiationDoseTracker.Properties.Settings.Default, "MySQLDatabase", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this.tb_DataBaseName, "tb_DataBaseName");
            this.tb_DataBaseName.Name = "tb_DataBaseName";
            this.tb_DataBaseName.ReadOnly = true;
            this.tb_DataBaseName.Text = global::RadiationDoseTracker.Properties.Settings.Default.MySQLDatabase;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.bBack);
            this.panel2.Controls.Add(this.btTestDataBase);
            this.panel2.Controls.Add(this.btCancel2);
            this.panel2.Controls.Add(this.bFinish);
            this.panel2.Controls.Add(this.btCreate);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // bBack
            // 
            resources.ApplyResources(this.bBack, "bBack");
            this.bBack.Name = "bBack";
            this.bBack.UseVisualStyleBackColor = true;
            // 
            // btTestDataBase
            // 
            resources.ApplyResources(this.btTestDataBase, "btTestDataBase");
            this.btTestDataBase.Name = "btTestDataBase";
            this.btTestDataBase.UseVisualStyleBackColor = true;
            // 
            // btCancel2
            // 
            resources.ApplyResources(this.btCancel2, "btCancel2");
            this.btCancel2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel2.Name = "btCancel2";
            this.btCancel2.UseVisualStyleBackColor = true;
            // 
            // bFinish
            // 
            resources.ApplyResources(this.bFinish, "bFinish");
            this.bFinish.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bFinish.Name = "bFinish";
            this.bFinish.UseVisualStyleBackColor = true;
            // 
            // btCreate
            // 
            resources.ApplyResources(this.btCreate, "btCreate");
            this.btCreate.Name = "btCreate";
            this.btCreate.UseVisualStyleBackColor = true;
            // 
            // label10
            // 
            this.label10.BackColor = System.Drawing.SystemColors.ControlLightLight;
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // DBWStep2
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "DBWStep2";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        public DBWStep2()
        {
            // Must run before InitializeComponent, because ApplyResources picks localized texts
            // and layout by the thread's UI culture. The change lasts for the whole thread.
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            InitializeComponent();
            // Keeps the name box locked at start. If resources had ticked the box, this raises
            // CheckedChanged, which sets ReadOnly back to true.
            checkBox1.Checked = false;
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            // While the box is editable, the OnPropertyChanged binding writes each keystroke
            // straight into the in-memory setting.
            tb_DataBaseName.ReadOnly = !(checkBox1.Checked);
        }
    }
}
