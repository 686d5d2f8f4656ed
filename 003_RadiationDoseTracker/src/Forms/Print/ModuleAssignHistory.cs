/*
 * Builds a printable report of device assignment history for one device class. The constructor
 * turns each history row into a report item: it looks up the user in the shared data set and picks
 * a link or broken-link icon. On load, the items are bound to the embedded report, the title and
 * parameters are set, and the report is rendered. The menu either closes the form or opens the
 * print dialog.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Windows.Forms;
using ImgLib;
using Microsoft.Reporting.WinForms;
using RadiationDoseTracker.Database;
using RadiationDoseTracker.Properties;
using RDTShared;

#endregion

namespace RadiationDoseTracker.Forms.Print
{
    public partial class ModuleAssignHistory : Form
    {
        #region Public properties

        /// <summary>
        /// Filled by the constructor and read only in Form_Load, so items changed before the form
        /// is shown appear in the report.
        /// </summary>
        public List< DevicesAssignHistoryReportItem > DevicesAssignHistoryReportListItems { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public IDeviceClass DeviceClass { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// The date range and device class are only stored for the title and report parameters;
        /// rows are not filtered by them here.
        /// </summary>
        public ModuleAssignHistory(RDTDataSet.HistoryDataTable historyDataTable, DateTime startDate, DateTime endDate,
                                   IDeviceClass deviceClass)
        {
            InitializeComponent();
            DevicesAssignHistoryReportListItems = new List< DevicesAssignHistoryReportItem >();
            EndDate = endDate;
            StartDate = startDate;
            DeviceClass = deviceClass;

            foreach (RDTDataSet.HistoryRow row in historyDataTable)
            {
                RDTDataSet.UsersRow userRow = Program.DATA_SOURCE.rDTDataSet.Users.FindByid(row.user);

                // Reading note on a null column of a typed row throws, so the null check must come
                // first.
                string note = row.IsnoteNull() ? string.Empty : row.note;
                // Only USER_ASSIGN_DEVICE rows get the link icon; every other record type gets the
                // broken-link icon, stored as PNG bytes for the report image.
                byte[] linkBytes = row.type == HistoryRecordType_Base.USER_ASSIGN_DEVICE
                                       ? Image.IMAGE_TO_BYTE_ARRAY(Resources.link, ImageFormat.Png)
                                       : Image.IMAGE_TO_BYTE_ARRAY(Resources.link_break, ImageFormat.Png);

                DevicesAssignHistoryReportListItems.Add(new DevicesAssignHistoryReportItem
                                                            {
                                                                DateTime = row.dateTime,
                                                                Device = SharedDataSource.GET_FULL_DEVICE_STRING(row),
                                                                User = SharedDataSource.GET_FULL_USER_STRING(userRow),
                                                                Note = note,
                                                                Direction = linkBytes
                                                            });
            }
        }

        #endregion

        #region Private methods

        private void Form_Load(object sender, EventArgs e)
        {
            // DeviceClass must be set by now; a null class throws here.
            Text += ", " + DeviceClass.DeviceClassName;

            // The name must match the data set the report definition expects. The designer
            // registered this name with a null value, which is cleared and replaced by the real
            // list.
            var dataSource = new ReportDataSource(
                "RadiationDoseTracker_Forms_Print_DevicesAssignHistoryReportListItems", DevicesAssignHistoryReportListItems);
            reportViewer1.LocalReport.DataSources.Clear();
            reportViewer1.LocalReport.DataSources.Add(dataSource);

            // Dates are passed as text in the current culture's default format, and ModuleName
            // gets a trailing line break. The LC_ entries carry localized captions from resources.
            var parameters = new List< ReportParameter >
                                 {
                                     new ReportParameter("StartDate", StartDate.ToString()),
                                     new ReportParameter("EndDate", EndDate.ToString()),
                                     new ReportParameter("ModuleName", DeviceClass.DeviceClassName + Environment.NewLine),
                                     new ReportParameter("LC_DateTime", Resources.LC_DateTime),
                                     new ReportParameter("LC_User", Resources.LC_User),
                                     new ReportParameter("LC_Device", Resources.LC_Device),
                                     new ReportParameter("LC_DevicesAssigmentHistory", Resources.LC_DevicesAssigmentHistory),
                                     new ReportParameter("LC_Printed", Resources.LC_Printed)
                                 };

            reportViewer1.LocalReport.SetParameters(parameters);
            reportViewer1.RefreshReport();
        }

        #endregion

        #region Event handling

        private void reportToolStripMenuItem_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == exitToolStripMenuItem)
            {
                Close();
                return;
            }

            if (e.ClickedItem == printToolStripMenuItem)
            {
                // The dropdown is closed before the modal print dialog opens; any exception from
                // printing is discarded and the form stays open.
                reportToolStripMenuItem.HideDropDown();
                try
                {
                    reportViewer1.PrintDialog();
                }
                catch (Exception)
                {
                }

                return;
            }
        }

        #endregion
    }
}
