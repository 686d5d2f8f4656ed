using RDTShared;

namespace RadiationDoseTracker.Database
{
    /// <summary>
    /// The History.type codes that the program itself names; the same codes as
    /// RDTShared.HistoryRecordType_Base, which the device modules use.
    /// </summary>
    public enum HistoryRecordTypesEnum : byte
    {
        EventPassed = HistoryRecordType_Base.EVENT_PASSED,
        AssignDevice = HistoryRecordType_Base.USER_ASSIGN_DEVICE,
        DetachDevice = HistoryRecordType_Base.USER_DETACH_DEVICE,
        CumulativeDoseDelta = HistoryRecordType_Base.ACCUMULATED_DOSE_DELTA,
        DoseRate = HistoryRecordType_Base.DOSE_RATE,
        DetectionStop = HistoryRecordType_Base.DETECTION_STOP,
        DetectionStart = HistoryRecordType_Base.DETECTION_START,
        DeviceOff = HistoryRecordType_Base.DEVICE_OFF,
        DeviceOn = HistoryRecordType_Base.DEVICE_ON
    }
}
