/*
 * Fixed dialog that lists devices from a byte-keyed dictionary, shows each one as "[key] name",
 * and keeps the chosen key in SelectedIndex. Cancel and OK set the matching DialogResult, and the
 * caller reads SelectedIndex after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace RDTShared
{
    public class SelectDeviceByIndex : Form
    {
        private class DevID
        {
            public byte Index { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// Holds the dictionary key of the chosen device, not its row position in the list.
        /// </summary>
        public byte SelectedIndex = 0;

        private IContainer components;
        private Label label1;
        private Button button1;
        private Button button2;
        private ListBox listBox1;

        public SelectDeviceByIndex(Dictionary<byte,string> devNames)
        {
            InitializeComponent();
            DevID devId;
            foreach (var devName in devNames)
            {
                devId = new DevID
                            {
                                Index = devName.Key,
                                Name = "[" + devName.Key + "] " + devName.Value
                            };
                listBox1.Items.Add(devId);    
            }
            listBox1.DisplayMember = "Name";
            listBox1.ValueMember = "Index";
            // Selecting the first row raises SelectedIndexChanged, so SelectedIndex starts as the
            // first entry's key: for keys {3, 7} it becomes 3. An empty dictionary makes this
            // assignment throw ArgumentOutOfRangeException.
            listBox1.SelectedIndex = 0;
        }

        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // When the selection is cleared, the last chosen key is kept.
            if (listBox1.SelectedItem == null) return;
             SelectedIndex = ((DevID ) listBox1.SelectedItem).Index;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(SelectDeviceByIndex));
            this.label1 = new Label();
            this.button1 = new Button();
            this.button2 = new Button();
            this.listBox1 = new ListBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // button1
            // 
            this.button1.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            this.button2.DialogResult = DialogResult.OK;
            resources.ApplyResources(this.button2, "button2");
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            resources.ApplyResources(this.listBox1, "listBox1");
            this.listBox1.Name = "listBox1";
            this.listBox1.SelectedIndexChanged += new EventHandler(this.listBox1_SelectedIndexChanged);
            // 
            // SelectDeviceByIndex
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "SelectDeviceByIndex";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
