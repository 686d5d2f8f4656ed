namespace Module_PM1621
{
    /// <summary>
    /// Record type codes found in the device history; each one is mapped to a display label in
    /// PM1621DeviceClass.
    /// </summary>
    public class HistoryRecordType
    {
        public const byte DEVICE_RESET = 0x09;        // перезапуск
        public const byte DOSEALARM1_EXCESS = 0x0b; // 1 порог ПС
        public const byte DOSEALARM2_EXCESS = 0x0c; // 2 порог ПС
        public const byte LOW_VOLTAGE = 0x11;         // низкое напряжение
        public const byte OVERLOAD_RATE = 0x13;       // 3 порог МД
        /// <summary>
        /// Its code comes after the value records and is not next to OVERLOAD_RATE; keep the value
        /// as the device uses it.
        /// </summary>
        public const byte END_OVERLOAD_RATE = 0x26;       // 3 порог МД end
        public const byte RATEALARM1_EXCESS = 0x15; // 1 порог МД превышение
        public const byte RATEALARM1_DESCENT = 0x16; // 1 порог МД понижение
        public const byte RATEALARM2_EXCESS = 0x17; // 2 порог МД превышение
        public const byte RATEALARM2_DESCENT = 0x18; // 2 порог МД понижение
        public const byte RESET_DOSE = 0x19;          // сброс ПС
        public const byte RATEVALUE = 0x24;        //запись мощности доз
        public const byte DOSEVALUE = 0x25;        //запись пса
        /// <summary>
        /// The only type here with no description of its own.
        /// </summary>
        public const byte ERROR = 0x27;
    }
}
