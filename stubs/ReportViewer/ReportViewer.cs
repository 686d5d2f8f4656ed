// Stand-in for Microsoft.Reporting.WinForms.ReportViewer (Microsoft ReportViewer, not served by a
// registry): a control that shows its local report (laid out by ReportPages) on a white page that
// scrolls, and prints the same layout through a PrintDialog and a PrintDocument.

using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Microsoft.Reporting.WinForms
{
    public class ReportViewer : UserControl
    {
        private const int _MARGIN = 12;

        private readonly LocalReport _localReport = new LocalReport();
        private readonly PagePanel _page = new PagePanel();
        private ReportPages _pages;

        /// <summary>
        /// The page the report is drawn on; it is as tall as the report and its parent scrolls it.
        /// </summary>
        private class PagePanel : Panel
        {
            public PagePanel()
            {
                DoubleBuffered = true;
                ResizeRedraw = true;
                BackColor = Color.White;
            }
        }

        public ReportViewer()
        {
            AutoScroll = true;
            BackColor = SystemColors.AppWorkspace;
            _page.Location = new Point(_MARGIN, _MARGIN);
            _page.Paint += PagePaint;
            Controls.Add(_page);
        }

        public LocalReport LocalReport
        {
            get { return _localReport; }
        }

        // Toolbar switches of the real viewer; the stand-in has no toolbar, so they are only kept.
        public bool ShowDocumentMapButton { get; set; }

        public bool ShowExportButton { get; set; }

        public bool ShowFindControls { get; set; }

        /// <summary>
        /// Lays the report out again from its current parameters and data and redraws it.
        /// </summary>
        public void RefreshReport()
        {
            _pages = new ReportPages(_localReport);
            LayoutPage();
            _page.Invalidate();
        }

        /// <summary>
        /// Asks for a printer and prints the report on as many pages as it needs.
        /// </summary>
        public DialogResult PrintDialog()
        {
            ReportPages pages = _pages ?? new ReportPages(_localReport);
            using (var document = new PrintDocument())
            using (var dialog = new System.Windows.Forms.PrintDialog { Document = document, UseEXDialog = true })
            {
                document.DocumentName = pages.Title;
                int next = 0;
                document.BeginPrint += (sender, e) => next = 0;
                document.PrintPage += (sender, e) =>
                                          {
                                              next = pages.Draw(e.Graphics, e.MarginBounds, next);
                                              e.HasMorePages = next < pages.Count;
                                          };
                DialogResult result = dialog.ShowDialog(this);
                if (result == DialogResult.OK)
                    document.Print();
                return result;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutPage();
        }

        private void LayoutPage()
        {
            if (_pages == null)
                return;
            int width = Math.Max(ClientSize.Width - 2 * _MARGIN - SystemInformation.VerticalScrollBarWidth, 4 * _MARGIN);
            using (var bitmap = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                int height = (int) Math.Ceiling(_pages.Height(g, width - 2 * _MARGIN)) + 2 * _MARGIN;
                _page.Size = new Size(width, height);
            }
        }

        private void PagePaint(object sender, PaintEventArgs e)
        {
            if (_pages != null)
                _pages.Draw(e.Graphics, new RectangleF(_MARGIN, _MARGIN, _page.Width - 2 * _MARGIN, float.MaxValue), 0);
        }
    }
}
