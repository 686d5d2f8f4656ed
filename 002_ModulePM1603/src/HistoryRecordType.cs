using System;

namespace Module_PM1603
{
    #region HistoryRecord.Type
      /// <summary>
      /// Класс с кодами типов записей истории доз устройств группы PM1603.
      /// </summary>
    public class HistoryRecordType
    {
        #region Константы

        /// <summary>
        /// Type codes are not contiguous and are not sorted by value; each code must stay unique
        /// within this class. Device reset record.
        /// </summary>
        public const byte DEVICE_RESET = 9;
        
        /// <summary>
        /// Превышение дозы 1-го порога
        /// </summary>
        public const byte DOSEALARM1_EXCESS = 11;
      
        /// <summary>
        /// Превышение дозы 2-го порога
        /// </summary>
        public const byte DOSEALARM2_EXCESS = 12;

        /// <summary>
        /// Низкое напряжение
        /// </summary>
        public const byte LOW_VOLTAGE = 17;

        /// <summary>
        /// Перегрузка по мощности дозы
        /// </summary>
        public const byte OVERLOAD_RATE = 19;
        /// <summary>
        /// Ends an overload episode that was opened by OVERLOAD_RATE (19). Its value sits after
        /// DOSEVALUE (37), not next to 19.
        /// </summary>
        public const byte END_OVERLOAD_RATE = 38;

        /// <summary>
        /// Превышение мощности дозы 1-го порога
        /// </summary>
        public const byte RATEALARM1_EXCESS = 21;

        /// <summary>
        /// Опускание мощности дозы ниже 1-го порога
        /// </summary>
        public const byte RATEALARM1_DESCENT = 22;

        /// <summary>
        /// Превышение мощности дозы 2-го порога
        /// </summary>
        public const byte RATEALARM2_EXCESS = 23;

        /// <summary>
        /// Опускание мощности дозы ниже 2-го порога
        /// </summary>
        public const byte RATEALARM2_DESCENT = 24;

        /// <summary>
        /// Record written when the accumulated dose readings are reset.
        /// </summary>
        public const byte RESET_DOSE = 25;

        /// <summary>
        /// Измерение мощности поглощенной дозы гамма-излучения
        /// </summary>
        public const byte RATEVALUE = 36;

        /// <summary>
        /// Измерение поглощенной дозы гамма-излучения
        /// </summary>
        public const byte DOSEVALUE = 37;

        /// <summary>
        /// Device error record; this is the highest code defined here.
        /// </summary>
        public const byte ERROR = 39;
        #endregion
  }
    #endregion HistoryRecordType
}
