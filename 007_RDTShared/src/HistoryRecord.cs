using System;

namespace RDTShared
{
    /// <summary>
    /// Dose history record
    /// </summary>
    public class HistoryRecord
    {
        /// <summary>
        /// Record date and time
        /// </summary>
        public DateTime DateTime;
        /// <summary>
        /// Channel
        /// </summary>
        public byte Channel;
        /// <summary>
        /// Measured value
        /// </summary>
        public double Value;
        /// <summary>
        /// Accumulated dose calculated in device
        /// </summary>
        public double DeviceDose;
        /// <summary>
        /// Units of measured values accepted. For Value and DeviceDose. Values HistoryValueUnits_Base.XXX 
        /// </summary>
        public byte ValueUnits;
        /// <summary>
        /// Record type. Value HistoryRecordTypes_Base.XXX
        /// </summary>
        public byte Type;

        /// <summary>
        /// Record types by the value they carry
        /// </summary>
        public static class ValueType
        {
            /// <summary>
            /// DeviceDose holds the device's accumulated dose; the program stores its increase
            /// </summary>
            public const byte DeviceDose = HistoryRecordType_Base.ACCUMULATED_DOSE_DELTA;
        }
    }
}
