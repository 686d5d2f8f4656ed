namespace PM1300
{
    /// <summary>
    /// Emum which is usings for defining the currently opened tab in configuration dialog
    /// Перечисление, используется для определения открытой закладки окна конфигурации
    /// </summary>
    internal enum ConfigureParams : byte
    {
        /// <summary>
        /// Dose rate threshold of the first alarm       
        /// </summary>
        DoseRateThr1 = 0,
        /// <summary>
        /// Dose rate threshold of the second alarm
        /// </summary>
        DoseRateThr2,
        /// <summary>
        /// Dose threshold of the first alarm
        /// </summary>
        DoseThr1,
        /// <summary>
        /// Dose threshold of the second alarm
        /// </summary>
        DoseThr2,
        /// <summary>
        /// Volume of sound alarm
        /// </summary>
        Volume,
        /// <summary>
        /// History interval
        /// </summary>
        HistoryInterval,
        /// <summary>
        /// Signal of vibroalarm
        /// </summary>
        Vibro,
        /// <summary>
        /// State of LED indicator
        /// </summary>
        LED,
    
        /// <summary>
        /// Recording of values in History in accordance with the interval or degressively
        /// </summary>
        HistoryIsLinear,

        /// <summary>
        /// Writing type in History
        /// </summary>
        HistoryType,

        /// <summary>
        /// Delta of dose rate values changing 
        /// for writing value in History in accordance with administratively set interval 
        /// </summary>
        HistoryDEDelta
    }
}
