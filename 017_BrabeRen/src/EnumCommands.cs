namespace BrabeRen
{
    /// <summary>
    /// Error identifier
    /// </summary>    
    public enum ErrorId
    {
        None = 0,
        Unknown = 1,
        ExcahgeCannel = 2,
        TimeOut = 3,
        DeviceResponseError = 4,
        IncorrectFormat = 5,
        OutOfRange = 6,
        SerialNumber = 7,
        Crc = 8,
        DeviceNotFound = 9,
        VersionError = 10
    };

    /// <summary>
    /// Starts at zero, with the rest numbered in order; HistoryEvent maps the device's code
    /// characters onto these.
    /// </summary>
    public enum HistoryEventCode : byte
    {
        Unknown = 0,
        /// <summary>
        /// Д?   (On - ВКЛючение устройства пользователем)
        /// </summary>
        On,
        /// <summary>
        /// В?   (Off - ВЫКЛючение устройства пользователем)
        /// </summary>
        Off,
        /// <summary>
        /// С?   (Calibration - КАЛИБРОВКА  => поиск по величине Info)
        /// </summary>
        Calibration,
        /// <summary>
        /// Ф?   (Фон – измерение фона => поиск по величине Info)
        /// </summary>
        Backround,
        /// <summary>
        /// A?   (Alert Off Threshold 1)
        /// </summary>
        AlertStopDe,
        /// <summary>
        /// a? Alert Off Threshold 1
        /// </summary>
        AlertStopDer,
        /// <summary>
        /// Г?   (Порог 1 по дозовой скорости)
        /// </summary>
        DoseRateThreshold1,
        /// <summary>
        /// г?   (Порог 2 по дозовой скорости)
        /// </summary>
        DoseRateThreshold2,
        /// <summary>
        /// O?   (тревога по дозовой скорости)
        /// </summary>
        DoseRateOvl,
        /// <summary>
        /// Д?   (Порог 1 по дозе)
        /// </summary>
        DoseThreshold1,
        /// <summary>
        /// д?   (Порог 2 по дозе)
        /// </summary>
        DoseThreshold2,
        /// <summary>
        /// о?   (тревога по дозе)
        /// </summary>
        DoseOvl,
        /// <summary>
        /// R?   (Сброс дозы)
        /// </summary>
        DoseReset,
        /// <summary>
        /// S?  (Изменение точности измерения с 1 до 3 %)
        /// </summary>
        Sigma,
        /// <summary>
        /// s?  (включение/отключение звука)
        /// </summary>
        Sound,
        /// <summary>
        /// v?  (включение/отключение вибрации)
        /// </summary>
        Vibro,
        /// <summary>
        /// r?  (включение/отключение радио - для двухканальных приборов)
        /// </summary>
        Radio,
        /// <summary>
        /// h?  (изменение режима измерения)
        /// </summary>
        Mode,
        /// <summary>
        /// b?  (разряд батарей)
        /// </summary>
        Battery,
        /// <summary>
        /// E? (изменение режима индикации – для двухканальных приборов)
        /// </summary>
        ScreenMode,
        /// <summary>
        /// М?   (сброс MaxDer)
        /// </summary>
        MaxDer,
        /// <summary>
        /// е? (ошибка детектора)
        /// </summary>
        Error
    };
}
