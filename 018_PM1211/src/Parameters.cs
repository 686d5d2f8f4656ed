/*
 * Defines two sets of byte-sized identifiers: named constants for kinds of history records, and an
 * enumeration of configuration parameters. Neither holds state or logic, so changing any number
 * changes which byte value each name stands for wherever it is used.
 */
#region Using directives


#endregion

namespace PM1211
{
    /// <summary>
    /// Plain byte constants rather than an enum, so they compare against raw byte values without a
    /// cast.
    /// </summary>
    public static class HistoryRecordType
    {
        /// <summary>
        /// Codes run without gaps from 0x05 to 0x23, 31 values in all; two names sharing a byte
        /// could not be told apart.
        /// </summary>
        public const byte AUTOMATIC_STATISTICS_RESET = 0x05;
        public const byte BACKGROUND = 0x06;
        public const byte CHARGE_START = 0x07;
        public const byte CHARGE_STOP = 0x08;
        public const byte DEVICE_RESET = 0x09;
        public const byte DETECTOR_MALFUNCTION = 0x0A;
        public const byte DOSEALARM1_EXCESS = 0x0B;
        public const byte DOSEALARM2_EXCESS = 0x0C;
        public const byte HIGH_TEMPERATURE = 0x0D;
        public const byte HISTORY_WIPE = 0x0E;
        public const byte HV_MALFUNCTION = 0x0F;
        public const byte LOW_TEMPERATURE = 0x10;
        public const byte LOW_VOLTAGE = 0x11;
        public const byte MANUAL_STATISTICS_RESET = 0x12;
        public const byte OVERLOAD_RATE = 0x13;
        public const byte OVERLOAD_DOSE = 0x14;
        public const byte RATEALARM1_EXCESS = 0x15;
        public const byte RATEALARM1_DESCENT = 0x16;
        public const byte RATEALARM2_EXCESS = 0x17;
        public const byte RATEALARM2_DESCENT = 0x18;
        public const byte RESET_DOSE = 0x19;
        public const byte RESET_TOTAL_DOSE = 0x1A;
        public const byte SET_TIME = 0x1B;
        public const byte SET_HISTORY_MODE = 0x1C;
        public const byte SET_RATE_ALARM1 = 0x1D;
        public const byte SET_RATE_ALARM2 = 0x1E;
        public const byte SET_DOSE_ALARM1 = 0x1F;
        public const byte SET_DOSE_ALARM2 = 0x20;
        public const byte USB_START = 0x21;
        public const byte USB_STOP = 0x22;
        public const byte USER_REQUEST = 0x23;

    }

    /// <summary>
    /// No member has an explicit value, so they number by position from MU_SV = 0 to BLOCK_CLEAR =
    /// 15; inserting or reordering one renumbers every member after it.
    /// </summary>
    enum ConfigureParams : byte
    {
        MU_SV,
        OVERLAY_STEP,
        DOSE_RATE_TH1_ENABLED,
        DOSE_RATE_TH2_ENABLED,
        DOSE_TH1_ENABLED,
        DOSE_TH2_ENABLED,
        DOSE_RATE_TH1,
        DOSE_RATE_TH2,
        DOSE_TH1,
        DOSE_TH2,
        NEXT_CALIBRATION_DATE,
        OVERLAY_MODE,
        BLOCK_DOSETH_CHANGE,
        BLOCK_DOSERATE_CHANGE,
        BLOCK_OVERLAY,
        BLOCK_CLEAR,
    };
}
