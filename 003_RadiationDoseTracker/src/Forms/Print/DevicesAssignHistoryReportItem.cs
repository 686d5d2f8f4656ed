/*
 * Holds one row of the device assignment history report; Direction carries the PNG image bytes
 * shown for that row.
 */
using System;

namespace RadiationDoseTracker.Forms.Print
{
    public class DevicesAssignHistoryReportItem
    {
        public DateTime DateTime { get; set; }
        
        public string User { get; set; }

        public string Device { get; set; }

        public string Note { get; set; }

        public byte[] Direction { get; set; }
    }
}
