using System;
using System.Drawing;
using RadiationDoseTracker.Database;
using RadiationDoseTracker.Properties;

namespace RadiationDoseTracker.Forms.Print
{
    /// <summary>
    /// Printable dose of a user for one day: the day chart and the day's history records.
    /// </summary>
    public class UserDay : ReportForm
    {
        public UserDay(Image graph, DateTime day, string user, RDTDataSet.HistoryDataTable history)
            : base(Resources.LC_DayDose + ", " + user, "UserDay")
        {
            AddParameter("LC_DayDose", Resources.LC_DayDose);
            AddParameter("LC_User", Resources.LC_User);
            AddParameter("User", user);
            AddParameter("LC_DateTime", Resources.LC_DateTime);
            AddParameter("Date", day.ToLongDateString());
            AddGraph(graph);
            AddData("History", HistoryReportItem.LIST(history));
        }
    }
}
