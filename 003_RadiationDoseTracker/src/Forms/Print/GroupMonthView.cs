/*
 * Holds a group's graph image bytes together with its month and group name texts.
 */
namespace RadiationDoseTracker.Forms.Print
{
    public class GroupMonthView
    {
        public byte[] Graph { get; set; }
        public string Month { get; set; }
        public string GroupName { get; set; }
    }
}
