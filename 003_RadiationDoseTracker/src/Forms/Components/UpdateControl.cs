/*
 * Shows one update entry as a header, a version line, a download link and multi-line news text.
 * The link's target is kept in its AccessibleDescription, and a click hands that target to the
 * shell to open.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RadiationDoseTracker.Forms.Components
{
    public class UpdateControl : UserControl
    {
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private LinkLabel dlink;
        private TextBox news;
        private Label nlabel;
        private Label vlabel;

        public UpdateControl()
        {
            InitializeComponent();
        }

        public UpdateControl(
            string _header,
            string _vlabel,
            string _dlink,
            string _description, bool isMain)
        {
            InitializeComponent();
            Show(_header, _vlabel, _dlink, _description, isMain);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(UpdateControl));
            this.news = new TextBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.dlink = new LinkLabel();
            this.nlabel = new Label();
            this.vlabel = new Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // news
            // 
            resources.ApplyResources(this.news, "news");
            this.news.Name = "news";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.BackColor = Color.Transparent;
            this.tableLayoutPanel1.Controls.Add(this.dlink, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.nlabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.vlabel, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // dlink
            // 
            resources.ApplyResources(this.dlink, "dlink");
            this.dlink.BackColor = Color.Transparent;
            this.dlink.Name = "dlink";
            this.dlink.TabStop = true;
            this.dlink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.dlink_LinkClicked);
            // 
            // nlabel
            // 
            resources.ApplyResources(this.nlabel, "nlabel");
            this.nlabel.Name = "nlabel";
            // 
            // vlabel
            // 
            resources.ApplyResources(this.vlabel, "vlabel");
            this.vlabel.Name = "vlabel";
            // 
            // UpdateControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.news);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "UpdateControl";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public void Show(
            string _header,
            string _vlabel,
            string _dlink,
            string _description, bool isMain)
        {
            nlabel.Text = _header;
            vlabel.Text = _vlabel;
            dlink.AccessibleDescription = _dlink;
            // When isMain is true, the link keeps its resource text and only its target changes.
            if (!isMain) dlink.Text = _dlink;

            // Splits only on '\n', so with "\r\n" input each line keeps its trailing '\r'.
            string[] d = _description.Split(new char[] { '\n' });
            news.Lines = d;            
        }

        private void dlink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Any exception from launching the target is discarded, so a bad target does nothing
            // visible.
            try { System.Diagnostics.Process.Start((sender as LinkLabel).AccessibleDescription); }
            catch { }
        }
    }
}
