using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;
using RadiationDoseTracker.Properties;

namespace RadiationDoseTracker.Forms.Print
{
    /// <summary>
    /// Print preview window of a report, as ModuleAssignHistory shows one: the report viewer under
    /// a Report menu with Print and Exit. The print forms hand it their parameters and data.
    /// </summary>
    public class ReportForm : Form
    {
        private readonly ReportViewer _reportViewer = new ReportViewer();
        private readonly ToolStripMenuItem _reportItem = new ToolStripMenuItem("Report");
        private readonly ToolStripMenuItem _printItem = new ToolStripMenuItem("Print", Resources.printer);
        private readonly ToolStripMenuItem _exitItem = new ToolStripMenuItem("Exit");
        private readonly List<ReportParameter> _parameters = new List<ReportParameter>();

        /// <param name="title">Window title.</param>
        /// <param name="report">Name of the report definition under Forms.Print, e.g. "UserDay".</param>
        protected ReportForm(string title, string report)
        {
            _reportViewer.Dock = DockStyle.Fill;
            // The report must be embedded under this name. Example: "LiveHistory" becomes
            // "RadiationDoseTracker.Forms.Print.LiveHistory.rdlc".
            _reportViewer.LocalReport.ReportEmbeddedResource = "RadiationDoseTracker.Forms.Print." + report + ".rdlc";
            _reportViewer.ShowDocumentMapButton = false;
            _reportViewer.ShowExportButton = false;
            _reportViewer.ShowFindControls = false;

            _reportItem.DropDownItems.AddRange(new ToolStripItem[] { _printItem, new ToolStripSeparator(), _exitItem });
            _reportItem.DropDownItemClicked += ReportItemDropDownItemClicked;
            var menu = new MenuStrip();
            menu.Items.Add(_reportItem);

            Text = title;
            ClientSize = new Size(800, 600);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            Controls.Add(_reportViewer);
            // The menu is added after the filling viewer, so it is docked first and the viewer
            // fills the space below it.
            Controls.Add(menu);
            MainMenuStrip = menu;
        }

        protected void AddParameter(string name, string value)
        {
            // Parameters are handed to the report only in OnLoad, so any added later have no
            // effect.
            _parameters.Add(new ReportParameter(name, value));
        }

        protected void AddData(string name, object value)
        {
            _reportViewer.LocalReport.DataSources.Add(new ReportDataSource(name, value));
        }

        /// <summary>
        /// A chart as the report takes an image: one data row holding its PNG bytes.
        /// </summary>
        protected void AddGraph(Image graph)
        {
            // The report reads the image from a data set named "Graph" with exactly one row.
            AddData("Graph", new List<GraphReportItem> { new GraphReportItem { Graph = ImgLib.Image.IMAGE_TO_BYTE_ARRAY(graph, ImageFormat.Png) } });
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The print time is taken when the window loads. All parameters, including those the
            // subclass constructor added, are set in one call.
            AddParameter("LC_Printed", Resources.LC_Printed);
            AddParameter("Printed", DateTime.Now.ToString());
            _reportViewer.LocalReport.SetParameters(_parameters);
            _reportViewer.RefreshReport();
        }

        private void ReportItemDropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == _exitItem)
            {
                Close();
                return;
            }

            if (e.ClickedItem == _printItem)
            {
                // The menu is closed first so it does not stay open over the modal print dialog.
                _reportItem.HideDropDown();
                try
                {
                    _reportViewer.PrintDialog();
                }
                catch (Exception ex)
                {
                    // A print failure is only reported, and the preview stays open.
                    MessageBox.Show(ex.Message, Resources._Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
    }
}
