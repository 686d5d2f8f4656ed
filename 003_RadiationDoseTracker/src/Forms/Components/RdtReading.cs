namespace RadiationDoseTracker.Forms.Components
{
    /// <summary>
    /// A dose reading of the program: one value per measuring channel.
    /// </summary>
    public static class RdtReading
    {
        /// <summary>
        /// Column of each measuring channel in a reading; the numbers are the channel codes that
        /// thresholds and history rows store (2 is gamma, the channel of the dose charts).
        /// </summary>
        public enum ColumnIndex
        {
            Channel1 = 1,
            Channel2 = 2,
            Channel3 = 3
        }
    }
}
