/*
 * Names the byte codes that identify history record types. The values are neither contiguous nor
 * listed in numeric order: END_OVERLOAD_RATE is 38 yet sits beside OVERLOAD_RATE, 19, and codes
 * such as 20 have no name here.
 */
namespace Module_PM1703MO1
{
    /// <summary>
    /// History record types
    /// </summary>
    public class HistoryRecordType
    {
        public const byte BACKGROUND = 6;
        public const byte DEVICE_RESET = 9;
        public const byte DOSEALARM1_EXCESS = 11;
        public const byte DOSEALARM2_EXCESS = 12;
        public const byte LOW_VOLTAGE = 17;
        public const byte OVERLOAD_RATE = 19;
        public const byte END_OVERLOAD_RATE = 38;
        public const byte RATEALARM1_EXCESS = 21;
        public const byte RATEALARM1_DESCENT = 22;
        public const byte RATEALARM2_EXCESS = 23;
        public const byte RATEALARM2_DESCENT = 24;
        public const byte RESET_DOSE = 25;
        public const byte RATEVALUE = 36;
        public const byte DOSEVALUE = 37;
        public const byte ERROR = 39;
    }
}
