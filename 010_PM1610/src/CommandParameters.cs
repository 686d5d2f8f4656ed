/*
 * Maps the PM1610 device's parameter names to the ConfigureParams numbers. A byte key from the
 * configuration screen and the connection's parameter constant are therefore always the same
 * value.
 */
namespace PM1610
{
    /// <summary>
    /// Parameter numbers of DeviceConnection.Set/GetDeviceParameter: the ConfigureParams bytes that
    /// ConfigureDevice passes in.
    /// </summary>
    internal static class CommandParameters
    {
        /// <summary>
        /// Because each value is const, it can serve as a case label in a switch over the parameter
        /// byte.
        /// </summary>
        public const byte LANGUAGE = (byte)ConfigureParams.SELECTED_LANG;
        public const byte SOUND = (byte)ConfigureParams.SOUND_LEVEL;
        public const byte LIGHT = (byte)ConfigureParams.LIGHT_SIGNAL_ENABLED;
        public const byte VIBRATION_ENABLE = (byte)ConfigureParams.VIBRO_SIGNAL_ENABLED;
        /// <summary>
        /// MEASUREMENT_UNITS is the DOSE_RATE_UNITS parameter; no separate dose units parameter is
        /// mapped.
        /// </summary>
        public const byte MEASUREMENT_UNITS = (byte)ConfigureParams.DOSE_RATE_UNITS;
        public const byte HISTORY_STEP = (byte)ConfigureParams.HISTORY_STEP;
        public const byte HISTORY_DELAY = (byte)ConfigureParams.HISTORY_DELAY;
        public const byte RADIATION_RATE_THRESHOLD_ENABLE_CH1 = (byte)ConfigureParams.DOSE_RATE_TH1_ENABLED;
        public const byte RADIATION_RATE_THRESHOLD_ENABLE_CH2 = (byte)ConfigureParams.DOSE_RATE_TH2_ENABLED;
        public const byte RADIATION_DOSE_THRESHOLD_ENABLE_CH1 = (byte)ConfigureParams.DOSE_TH1_ENABLED;
        public const byte RADIATION_DOSE_THRESHOLD_ENABLE_CH2 = (byte)ConfigureParams.DOSE_TH2_ENABLED;
        public const byte RADIATION_RATE_THRESHOLD_CH1 = (byte)ConfigureParams.DOSE_RATE_TH1;
        public const byte RADIATION_RATE_THRESHOLD_CH2 = (byte)ConfigureParams.DOSE_RATE_TH2;
        public const byte RADIATION_DOSE_THRESHOLD_CH1 = (byte)ConfigureParams.DOSE_TH1;
        public const byte RADIATION_DOSE_THRESHOLD_CH2 = (byte)ConfigureParams.DOSE_TH2;
        /// <summary>
        /// The calibration date is the next one, as ConfigureParams names it.
        /// </summary>
        public const byte CALIBRATION_DATE = (byte)ConfigureParams.NEXT_CALIBRATION_DATE;
        /// <summary>
        /// HISTORY_MODE carries the values of wrap.HistoryType: 0 cyclic, 1 linear.
        /// </summary>
        public const byte HISTORY_MODE = (byte)ConfigureParams.HISTORY_TYPE;
        // The four lock bits of the device, in the order of the screen's lock parameters.
        public const byte LOCK_INGIBITOR_SENSIVITY = (byte)ConfigureParams.BLOCK_CHANGE_DE_THRESHOLDS;
        public const byte LOCK_INGIBITOR_VOLTAGE = (byte)ConfigureParams.BLOCK_CHANGE_DERATE_THRESHOLDS;
        public const byte LOCK_CALIBRATION = (byte)ConfigureParams.BLOCK_HISTORY;
        public const byte LOCK_RESET = (byte)ConfigureParams.BLOCK_RESET_DE;
        /// <summary>
        /// TURN_OFF_LOCK is outside the four lock bits above; it maps to the block on switching the
        /// device off.
        /// </summary>
        public const byte TURN_OFF_LOCK = (byte)ConfigureParams.BLOCK_DEVICE_OFF;
    }
}
