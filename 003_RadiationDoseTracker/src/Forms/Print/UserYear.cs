using System;
using System.Drawing;
using RadiationDoseTracker.Properties;

namespace RadiationDoseTracker.Forms.Print
{
    /// <summary>
    /// Printable dose of a user for one year: the year chart.
    /// </summary>
    public class UserYear : ReportForm
    {
        public UserYear(Image graph, DateTime year, string user)
            : base(Resources.LC_YearDose + ", " + user, "UserYear")
        {
            AddParameter("LC_YearDose", Resources.LC_YearDose);
            AddParameter("LC_User", Resources.LC_User);
            AddParameter("User", user);
            AddParameter("Year", year.Year.ToString());
            AddGraph(graph);
        }
    }
}
