namespace RDTShared
{
    /// <summary>
    /// Codes for HistoryRecord.Type. Codes 0 to 4 are record types from the device; codes from 100
    /// up are shared internal types, so device-specific types should keep out of that range.
    /// </summary>
    static public class HistoryRecordType_Base
    {
        /// <summary>
        /// Event passed. Event code is 1st byte of " Data" field. String code of event uses for operation with history record
        /// </summary>
        public const byte EVENT_PASSED = 0;
        /// <summary>
        /// User assign device
        /// </summary>
        public const byte USER_ASSIGN_DEVICE = 1;
        /// <summary>
        /// User detach device
        /// </summary>
        public const byte USER_DETACH_DEVICE = 2;
        /// <summary>
        /// Accumulated dose delta (value = deltaDose)
        /// </summary>
        public const byte ACCUMULATED_DOSE_DELTA = 3;
        /// <summary>
        /// dose rate (value = doseRate)
        /// </summary>
        public const byte DOSE_RATE = 4;

        // Internal common history record types

        /// <summary>
        /// History recording stopped
        /// </summary>
        public const byte DETECTION_STOP = 100;
        /// <summary>
        /// History recording started
        /// </summary>
        public const byte DETECTION_START = 101;
        /// <summary>
        /// Device turned off
        /// </summary>
        public const byte DEVICE_OFF = 102;
        /// <summary>
        /// Device turned on
        /// </summary>
        public const byte DEVICE_ON = 103;
        /// <summary>
        /// Device time was set
        /// </summary>
        public const byte SET_TIME = 104;
    }
}
