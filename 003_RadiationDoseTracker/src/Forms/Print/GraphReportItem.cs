namespace RadiationDoseTracker.Forms.Print
{
    /// <summary>
    /// One report row holding a chart image as PNG bytes for the report viewer.
    /// </summary>
    public class GraphReportItem
    {
        public byte[] Graph { get; set; }
    }
}
