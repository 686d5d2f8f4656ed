namespace PM1610
{
    /// <summary>
    /// Тип записи истории.
    /// </summary>
    public static class HistoryRecordType
    {
        /// <summary>
        /// Автоматический сброс статистики.
        /// </summary>
        public const byte AUTOMATIC_STATISTICS_RESET = 5;

        /// <summary>
        /// Фон.
        /// </summary>
        public const byte BACKGROUND = 6;

        /// <summary>
        /// Начало зарядки источника питания.
        /// </summary>
        public const byte CHARGE_START = 7;

        /// <summary>
        /// Окончание зарядки источника питания.
        /// </summary>
        public const byte CHARGE_STOP = 8;

        /// <summary>
        /// Сброс прибора.
        /// </summary>
        public const byte DEVICE_RESET = 9;

        /// <summary>
        /// Неисправность детектора.
        /// </summary>
        public const byte DETECTOR_MALFUNCTION = 10;

        /// <summary>
        /// Превышение порога ЭН первого типа.
        /// </summary>
        public const byte DOSEALARM1_EXCESS = 11;

        /// <summary>
        /// Превышение порога ЭН второго типа.
        /// </summary>
        public const byte DOSEALARM2_EXCESS = 12;

        /// <summary>
        /// Высокая температура.
        /// </summary>
        public const byte HIGH_TEMPERATURE = 13;

        /// <summary>
        /// Очистка истории.
        /// </summary>
        public const byte HISTORY_WIPE = 14;

        /// <summary>
        /// Неисправность ВВ.
        /// </summary>
        public const byte HV_MALFUNCTION = 15;

        /// <summary>
        /// Низкая температура.
        /// </summary>
        public const byte LOW_TEMPERATURE = 16;

        /// <summary>
        /// Низкое напряжение.
        /// </summary>
        public const byte LOW_VOLTAGE = 17;

        /// <summary>
        /// Ручной сброс статистики.
        /// </summary>
        public const byte MANUAL_STATISTICS_RESET = 18;

        /// <summary>
        /// Выход за верхний предел ЭД.
        /// </summary>
        public const byte OVERLOAD_RATE = 19;

        /// <summary>
        /// Выход за верхний предел ЭН.
        /// </summary>
        public const byte OVERLOAD_DOSE = 20;

        /// <summary>
        /// Превышение порога тревоги ЭД первого типа.
        /// </summary>
        public const byte RATEALARM1_EXCESS = 21;

        /// <summary>
        /// Возврат ЭД к нормальному уровню после тревоги первого типа.
        /// </summary>
        public const byte RATEALARM1_DESCENT = 22;

        /// <summary>
        /// Превышение порога тревоги ЭД второго типа.
        /// </summary>
        public const byte RATEALARM2_EXCESS = 23;

        /// <summary>
        /// Возврат ЭД к нормальному уровню после тревоги второго типа.
        /// </summary>
        public const byte RATEALARM2_DESCENT = 24;

        /// <summary>
        /// Сброс значения ЭН.
        /// </summary>
        public const byte RESET_DOSE = 25;

        /// <summary>
        /// Сброс общего ЭН.
        /// </summary>
        public const byte RESET_TOTAL_DOSE = 26;

        /// <summary>
        /// Установка времени.
        /// </summary>
        public const byte SET_TIME = 27;

        /// <summary>
        /// Смена режима данных в истории.
        /// </summary>
        public const byte SET_HISTORY_MODE = 28;

        /// <summary>
        /// Установка порога первого типа для ЭД.
        /// </summary>
        public const byte SET_RATE_ALARM1 = 29;

        /// <summary>
        /// Установка порога второго типа для ЭД.
        /// </summary>
        public const byte SET_RATE_ALARM2 = 30;

        /// <summary>
        /// Установка порога первого типа для ЭН.
        /// </summary>
        public const byte SET_DOSE_ALARM1 = 31;

        /// <summary>
        /// Установка порога второго типа для ЭН.
        /// </summary>
        public const byte SET_DOSE_ALARM2 = 32;

        /// <summary>
        /// Включение USB.
        /// </summary>
        public const byte USB_START = 33;

        /// <summary>
        /// Выключение USB.
        /// </summary>
        public const byte USB_STOP = 34;

        /// <summary>
        /// Запрос пользователя.
        /// </summary>
        public const byte USER_REQUEST = 35;
    }
}
