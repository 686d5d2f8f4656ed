/*
 * Lists six device command identifiers as an enum with default values.
 */
using CmdDevice;
using DeviceExceptions;

namespace PM1904Library {
    public enum DeviceCommand {
        DeleteHistory,
        ClearAccumulatedDose,
        ResetStatistics,
        SetDeviceSoundOff,
        StartCalibration,
        SetDeviceTime        
    }
}
