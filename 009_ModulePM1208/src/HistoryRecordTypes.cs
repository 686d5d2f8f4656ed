using Galraro.DimUnits;
using RDTShared;

namespace Module_PM1208
{
    /// <summary>
    /// HistoryRecord.Type of the records that PM1208Work makes from the device's history. The events take
    /// the codes of the same events in the other modules; each code has its label in PM1208DeviceClass,
    /// or in the program itself (the HistoryRecordType_Base codes from 100).
    /// </summary>
    public enum HistoryRecordTypes : byte
    {
        Dose = HistoryRecordType_Base.ACCUMULATED_DOSE_DELTA,
        Rate = HistoryRecordType_Base.DOSE_RATE,
        /// <summary>Power applied: the device restarts.</summary>
        EventChargePower = 9,
        /// <summary>The dose rate alarm went off.</summary>
        AlarmEquasionDoseRate = 21,
        /// <summary>The daily reset of the accumulated dose.</summary>
        EventDailyClear = 25,
        /// <summary>The date or the time was set.</summary>
        EventDataChange = 27,
        /// <summary>The clock was put back or forward by an hour.</summary>
        EventCorrectionNegch = 40,
        EventCorrectionPoschas = 40,
        StopDose = HistoryRecordType_Base.DETECTION_STOP,
        StartDose = HistoryRecordType_Base.DETECTION_START,
        Shutdown = HistoryRecordType_Base.DEVICE_OFF
    }

    /// <summary>
    /// HistoryRecord.ValueUnits of a dose rate record: the program's μSv/h (the device counts in mR/h).
    /// </summary>
    public enum RateUnits : byte
    {
        R = UnitCode.MICROSIEVERT_PER_HOUR
    }

    /// <summary>
    /// HistoryRecord.ValueUnits of a dose record (μSv; the device counts in mR), and of an event, which has no value.
    /// </summary>
    public enum EquivDoseUnits : byte
    {
        None = 0,
        R = UnitCode.MICROSIEVERT
    }
}
