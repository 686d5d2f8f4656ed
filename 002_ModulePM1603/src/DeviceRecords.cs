using RDTShared;

namespace Module_PM1603
{
    /// <summary>
    /// HistoryRecord.Type of the records that GetHistory makes from the device's history codes. Dose and
    /// DoseRate are the shared types; the threshold records take the event codes of HistoryRecordType;
    /// the others have codes of their own (60-67), each with its label in PM1603DeviceClass.
    /// </summary>
    public enum DeviceRecords : byte
    {
        Dose = HistoryRecordType_Base.ACCUMULATED_DOSE_DELTA,
        DoseRate = HistoryRecordType_Base.DOSE_RATE,
        DoseRateOverThreshold1 = HistoryRecordType.RATEALARM1_EXCESS,
        DoseRateOverThreshold2 = HistoryRecordType.RATEALARM2_EXCESS,
        DoseOverThreshold1 = HistoryRecordType.DOSEALARM1_EXCESS,
        DoseOverThreshold2 = HistoryRecordType.DOSEALARM2_EXCESS,
        DoseRateMaximum = 60,
        DoseRateNormalOperaionCondition = 61,
        DoseRateEmergency = 62,
        DoseRateExtreme = 63,
        OperationTimeMax = 64,
        ReferenceCurrent = 65,
        RateMeterAlive = 66,
        OperationTimeReset = 67
    }

    /// <summary>
    /// HistoryRecord.ValueUnits: the unit codes of the unit library (Galraro.DimUnits.UnitCode) that
    /// every module writes for a dose, a dose rate and a count rate.
    /// </summary>
    public enum DeviceUnits : byte
    {
        Microsievert = 2,
        SievertPerHour = 8,
        CountPerSecond = 4
    }

    /// <summary>
    /// HistoryRecord.Channel: the device measures on one channel, the one the other modules call 2.
    /// </summary>
    public enum DeviceChannels : byte
    {
        Standard = 2
    }
}
