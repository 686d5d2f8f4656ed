/*
 * Builds a printable report from a chart image and history rows. The title and the Device
 * parameter join the module name with the device serial. The rows go through
 * HistoryReportItem.LIST, which sorts them by time and yields none for a null table.
 */
using System;
using System.Drawing;
using RadiationDoseTracker.Database;
using RadiationDoseTracker.Forms.Print;
using RadiationDoseTracker.Properties;
using RDTShared;

namespace RadiationDoseTracker.Forms.Device
{
    /// <summary>
    /// Printable history read from a device for a period: the chart and the records.
    /// </summary>
    public class LiveHistory : ReportForm
    {
        public LiveHistory(Image graph, RDTDataSet.HistoryDataTable history, DateTime startDate, DateTime endDate,
                           IDeviceClass deviceClass, DeviceInfo deviceInfo)
            : base(Resources.LC_LiveHistory + ", " + deviceClass.DeviceClassName + " #" + deviceInfo.SerialNumber, "LiveHistory")
        {
            AddParameter("LC_LiveHistory", Resources.LC_LiveHistory);
            AddParameter("LC_Device", Resources.LC_Device);
            AddParameter("Device", deviceClass.DeviceClassName + " #" + deviceInfo.SerialNumber);
            // ToString with no format uses the current culture's general date and time pattern.
            AddParameter("StartDate", startDate.ToString());
            AddParameter("EndDate", endDate.ToString());
            AddGraph(graph);
            AddData("History", HistoryReportItem.LIST(history));
        }
    }
}
