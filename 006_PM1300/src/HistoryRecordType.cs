namespace PM1300
{
    /// <summary>
    /// Description of entry types in History
    /// Описание видов записей в History
    /// </summary>
    public static class HistoryRecordType
    {
        /// <summary>
        /// Changing the status of «Vibro alarm enabled» attribute
        /// </summary>
        public const byte SET_VIBRO_ALARM = 0x05;
        /// <summary>
        /// Background measuring started
        /// </summary>
        public const byte BACKGROUND = 0x06;
        /// <summary>
        /// The moment, when charging is on
        /// </summary>
        public const byte CHARGE_START = 0x07;
        /// <summary>
        /// The moment, when charging is off
        /// </summary>
        public const byte CHARGE_STOP = 0x08;
        /// <summary>
        /// Device reset
        /// </summary>
        public const byte DEVICE_RESET = 0x09;
        /// <summary>
        /// Detector malfunction
        /// </summary>
        public const byte DETECTOR_MALFUNCTION = 0x0a;
        /// <summary>
        /// Alarm of excess of the first dose threshold
        /// </summary>
        public const byte DOSEALARM1_EXCESS = 0x0b;
        /// <summary>
        /// Alarm of excess of the second dose threshold
        /// </summary>
        public const byte DOSEALARM2_EXCESS = 0x0c;
        /// <summary>
        /// Higher temperature
        /// </summary>
        public const byte HIGH_TEMPERATURE = 0x0d;
        /// <summary>
        /// Changing the status of «Sound alarm enabled» attribute
        /// </summary>
        public const byte SET_SOUND_ALARM = 0x0e;
        /// <summary>
        /// High voltage error
        /// </summary>
        public const byte HV_MALFUNCTION = 0x0f;
        /// <summary>
        /// Low temperature
        /// </summary>
        public const byte LOW_TEMPERATURE = 0x10;
        /// <summary>
        /// Low supply voltage
        /// </summary>
        public const byte LOW_VOLTAGE = 0x11;
        /// <summary>
        /// Statistics reset
        /// </summary>
        public const byte MANUAL_STATISTICS_RESET = 0x12;
        /// <summary>
        /// Dose rate overload
        /// </summary>
        public const byte OVERLOAD_RATE = 0x13;
        /// <summary>
        /// Dose overload
        /// </summary>
        public const byte OVERLOAD_DOSE = 0x14;
        /// <summary>
        /// Alarm of excess dose rate threshold 1
        /// </summary>
        public const byte RATEALARM1_EXCESS = 0x15;
        /// <summary>
        /// Alarm of decrease in dose rate for threshold 1
        /// </summary>
        public const byte RATEALARM1_DESCENT = 0x16;
        /// <summary>
        /// Alarm of excess dose rate threshold 2
        /// </summary>
        public const byte RATEALARM2_EXCESS = 0x17;
        /// <summary>
        /// Alarm of decrease in dose rate for threshold 2
        /// </summary>
        public const byte RATEALARM2_DESCENT = 0x18;
        /// <summary>
        /// Dose reset
        /// </summary>
        public const byte RESET_DOSE = 0x19;
        /// <summary>
        /// Resetting the total dose
        /// </summary>
        public const byte RESET_TOTAL_DOSE = 0x1a;
        /// <summary>
        /// Time new value
        /// </summary>
        public const byte SET_TIME = 0x1b;
        /// <summary>
        /// New value of history interval
        /// </summary>
        public const byte SET_HISTORY_MODE = 0x1c;
        /// <summary>
        /// New value of dose rate threshold 1
        /// </summary>
        public const byte SET_RATE_ALARM1 = 0x1d;
        /// <summary>
        /// New value of dose rate threshold 2
        /// </summary>
        public const byte SET_RATE_ALARM2 = 0x1e;
        /// <summary>
        /// New value of dose threshold 1
        /// </summary>
        public const byte SET_DOSE_ALARM1 = 0x1f;
        /// <summary>
        /// New value of dose threshold 2
        /// </summary>
        public const byte SET_DOSE_ALARM2 = 0x20;
        /// <summary>
        /// Connection to USB
        /// </summary>
        public const byte USB_START = 0x21;
        /// <summary>
        /// Disconnection from USB
        /// </summary>
        public const byte USB_STOP = 0x22;
        /// <summary>
        /// User's request
        /// </summary>
        public const byte USER_REQUEST = 0x23;

        /// <summary>
        /// Record about DE alarm acknowledgment
        /// </summary>
        public const byte DE_ALARM_ACKNOWLEDMENT = 0x2A;

        /// <summary>
        /// Record about DER alarm acknowledgment
        /// </summary>
        public const byte DER_ALARM_ACKNOWLEDMENT = 0x2B;

        /// <summary>
        /// Switching modes measurement
        /// </summary>
        public const byte SWITCH_MODES_MEASUREMENT = 0x2C;

        /// <summary>
        /// Switching modes service
        /// </summary>
        public const byte SWITCH_MODES_SERVICE = 0x2D;
    }
}
