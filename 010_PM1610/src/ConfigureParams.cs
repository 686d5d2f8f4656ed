namespace PM1610
{
    /// <summary>
    /// Параметры конфигурации.
    /// </summary>
    enum ConfigureParams : byte
    {
        /// <summary>
        /// Язык (0 - английский, 3 - русский).
        /// </summary>
        SELECTED_LANG,

        /// <summary>
        /// Уровень громкости (0 - выкл, 113 - {146 dB}).
        /// </summary>
        SOUND_LEVEL,

        /// <summary>
        /// Яркость светодиода.
        /// </summary>
        LIGHT_SIGNAL_ENABLED,

        /// <summary>
        /// Уровень вибросигнала.
        /// </summary>
        VIBRO_SIGNAL_ENABLED,

        /// <summary>
        /// Единицы измерения.
        /// </summary>
        DOSE_RATE_UNITS,

        /// <summary>
        /// Шаг.
        /// </summary>
        HISTORY_STEP,

        /// <summary>
        /// Задержка.
        /// </summary>
        HISTORY_DELAY,

        /// <summary>
        /// Порог ЭД первого типа (true - Вкл.).
        /// </summary>
        DOSE_RATE_TH1_ENABLED,

        /// <summary>
        /// Порог ЭД второго типа (true - Вкл.).
        /// </summary>
        DOSE_RATE_TH2_ENABLED,

        /// <summary>
        /// Порог ЭН первого типа (true - Вкл.).
        /// </summary>
        DOSE_TH1_ENABLED,

        /// <summary>
        /// Порог ЭН второго типа (true - Вкл.).
        /// </summary>
        DOSE_TH2_ENABLED,

        /// <summary>
        /// Порог ЭД первого типа (мкЗв/ч или мкР/ч).
        /// </summary>
        DOSE_RATE_TH1,

        /// <summary>
        /// Порог ЭД второго типа (мкЗв/ч или мкР/ч).
        /// </summary>
        DOSE_RATE_TH2,

        /// <summary>
        /// Порог ЭН первого типа (мкЗв или мкР).
        /// </summary>
        DOSE_TH1,

        /// <summary>
        /// Порог ЭН второго типа (мкЗв или мкР).
        /// </summary>
        DOSE_TH2,

        /// <summary>
        /// Дата следующей калибровки.
        /// </summary>
        NEXT_CALIBRATION_DATE,

        /// <summary>
        /// Режим данных в истории.
        /// </summary>
        HISTORY_TYPE,

        /// <summary>
        /// Блокировка порога ЭН.
        /// </summary>
        BLOCK_CHANGE_DE_THRESHOLDS,

        /// <summary>
        /// Блокировка порога ЭД.
        /// </summary>
        BLOCK_CHANGE_DERATE_THRESHOLDS,

        /// <summary>
        /// Блокировка параметров истории.
        /// </summary>
        BLOCK_HISTORY,

        /// <summary>
        /// Блокировка сброса ЭН.
        /// </summary>
        BLOCK_RESET_DE,

        /// <summary>
        /// Блокировка отключения прибора.
        /// </summary>
        BLOCK_DEVICE_OFF
    }
}
