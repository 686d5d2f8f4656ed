namespace Module_PM1703MO1
{
    /// <summary>
    /// Values are explicit and run 0..16, so adding or reordering members cannot shift the existing
    /// numbers.
    /// </summary>
    public enum ConfigureParams : byte
    {
        DoseRateTh1 = 0,
        DoseRateTh2 = 1,
        DoseTh1 = 2,
        DateTime = 3,
        Rate = 4,
        Dose = 5,
        Units = 6,
        HistoryType = 7,
        HistoryStep = 8,
        AudioEnabled = 9,
        VibroEnabled = 10,
        DERIndicationValue = 11,
        DEIndicationValue = 12,
        DoseRateUnits = 13,
        Start = 14,
        ShtoreqStatus = 15,
        RSD_CS137 = 16,
    }
}
