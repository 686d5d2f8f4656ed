using System;
using System.Drawing;
using RadiationDoseTracker.Properties;

namespace RadiationDoseTracker.Forms.Print
{
    /// <summary>
    /// Printable dose of a user for one month: the month chart.
    /// </summary>
    public class UserMonth : ReportForm
    {
        public UserMonth(Image graph, DateTime month, string user)
            : base(Resources.LC_MonthDose + ", " + user, "UserMonth")
        {
            AddParameter("LC_MonthDose", Resources.LC_MonthDose);
            AddParameter("LC_User", Resources.LC_User);
            AddParameter("User", user);
            AddParameter("Month", month.ToString("MMMM yyyy"));
            AddGraph(graph);
        }
    }
}
