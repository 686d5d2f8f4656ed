namespace PM1610.wrap
{
    /// <summary>
    /// The device's history mode (ConfigureParams.HISTORY_TYPE; ConfigureDevice reads 0 as cyclic).
    /// </summary>
    public enum HistoryType
    {
        Cyclic = 0,
        Linear = 1
    }
}
