/*
 * Declares byte-sized identifiers numbered 0 to 35 with no gaps, so each name maps to exactly one
 * byte value.
 */
namespace Module_PM1603
{
    /// <summary>
    /// Casting a byte outside 0 to 35, such as 36, gives an unnamed value rather than an error.
    /// </summary>
    public enum ConfigureParams : byte
    {
        DoseRateTh1 = 0,
        DoseRateTh2 = 1,
        DoseTh1 = 2,
        DoseTh2 = 3,
        DateTime = 4,
        Voltage = 5,
        Rate = 6,
        Dose = 7,
        Units = 8,
        HistoryType = 9,
        HistoryStep = 10,
        HistoryWriteDose = 11,
        HistoryWriteRate = 12,
        SoundRateAlarm = 13,
        SoundDoseAlarm = 14,
        EnableResetDose = 15,
        IndicationDER = 16,
        /// <summary>
        /// Members from here to the end form two groups of related names, 23 to 28 and 29 to 35.
        /// </summary>
        IndicationDE = 17,
        IndicationSN = 18,
        IndicationAlarmClock = 19,
        IndicationTimer = 20,
        IndicationStopWatch = 21,
        IndicationCalendar = 22,
        DERIndicationValue = 23,
        DERIndicationTh1 = 24,
        DERIndicationTh2 = 25,
        DERIndicationStat = 26,
        DERIndicationTime = 27,
        DERIndicationOff = 28,
        DEIndicationValue = 29,
        DEIndicationTh1 = 30,
        DEIndicationTh2 = 31,
        DEIndicationReset = 32,
        DEIndicationAccTime = 33,
        DEIndicationTime = 34,
        /// <summary>
        /// Existing members keep their numbers only if new members are appended after this one.
        /// </summary>
        DEIndicationOff = 35
    }

}
