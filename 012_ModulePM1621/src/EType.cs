using RDTShared;

namespace Module_PM1621
{
    /// <summary>
    /// HistoryRecord.Type of the records that GetHistory makes from the device's history codes. Dose and
    /// InstantPower are the shared dose and dose rate types; the dose thresholds take the event codes of
    /// HistoryRecordType; the others have codes of their own (70-79), each with its label in
    /// PM1621DeviceClass.
    /// </summary>
    public enum EType : byte
    {
        Dose = HistoryRecordType_Base.ACCUMULATED_DOSE_DELTA,
        InstantPower = HistoryRecordType_Base.DOSE_RATE,
        FirstThershold = HistoryRecordType.DOSEALARM1_EXCESS,
        SecondThreshold = HistoryRecordType.DOSEALARM2_EXCESS,
        OverBorderRStop = 70,
        OverDoseRateStop = 71,
        AccelerationStart = 72,
        OverDoseRateStart = 73,
        OverBorderRStart = 74,
        OffScaleStart = 75,
        Manual = 76,
        UserRecord = 77,
        StartOfSaving = 78,
        EndOfSaving = 79
    }

    /// <summary>
    /// HistoryRecord.ValueUnits: the unit codes of the unit library (Galraro.DimUnits.UnitCode) that every
    /// module writes for no unit, a dose and a dose rate. The module gives every dose rate it reads the
    /// unit EChannelCount_s.
    /// </summary>
    public enum EValueUnits : byte
    {
        ENone = 0,
        EMicroSievert = 2,
        EChannelCount_s = 8
    }
}
