using System;

namespace PM1904Library {
    /// <summary>
    /// Тип прибора
    /// </summary>
    public enum DeviceType {
        GM = 0,
        GM_Sc,
        LOADER,
        Unknown
    }

    /// <summary>
    /// Параметры
    /// </summary>
    public struct DeviceParamRange {
        /// <summary>
        /// Boxed in the same type that MakeParamValueByName returns for the parameter.
        /// </summary>
        public object Lo;
        public object Hi;
    }

    public struct MeasuredValue {
        public double Value;
        /// <summary>
        /// Filled from the text after '~' in the device reply.
        /// </summary>
        public uint Additional; // сигма или числа
    }

    /// <summary>
    /// Запись об online параметрах
    /// </summary>
    public struct OnLineInfo {
        /// <summary>
        /// Null when the key was absent from the reply or failed to parse.
        /// </summary>
        public MeasuredValue? SearchValue;
        public MeasuredValue? DoseRateValue;
        public MeasuredValue? DoseValue;
        public int? nBattery;
    }

    public enum MenuMode {
        DoseMeasurement = 0,
        DoseRateMeasurement,
        Search,
        DoseThresholds,
        DoseRateThresholds,
        DoseClear,
        SigmaChange,
        NoDoseRateStat
    }

    /// <summary>
    /// Запись в истории событий
    /// </summary>
    public struct HistoryEvent {
        /// <summary>
        /// DataConverter reads this from the first word of each 32-byte record.
        /// </summary>
        public uint Number;                 // номер в архиве
        public DateTime Time;               // время события
        public HistoryEventCode Code;       // код события
        public byte Info;                   // доп. информация
        public ushort State;                // состояние устройства
        public short t_zone;                // часовой пояс смещение
        /// <summary>
        /// Filled from a 16-bit field, so values never exceed 65535.
        /// </summary>
        public uint bat;                    // напряжение на батарее
        /// <summary>
        /// Filled from a 4-byte float in the record, then widened to double.
        /// </summary>
        public double DoseRate;             // мощность дозы
        public double Dose;                 // накопленная доза
        public uint DoseTime;               // время накопления дозы
    };

    /// <summary>
    /// Values here are the library's own order, not the device's code characters; DataConverter
    /// maps between the two.
    /// </summary>
    public enum HistoryEventCode : byte {
        On = 0,                             // прибор включен
        Off,                                // прибор выключен
        Calibration,                        // калибровка начата
        Backround,                          // фоновое измерение
        Alarm,                              // тревога
        DoseRateThreshold1,                 // порог мощности дозы, 1 уровень
        DoseRateThreshold2,                 // порог мощности дозы, 2 уровень
        DoseRateOvl,                        // показ.мощности дозы зашкалило
        DoseThreshold1,                     // порог накопленной дозы, 1 уровень
        DoseThreshold2,                     // порог накопленной дозы, 2 уровень
        DoseOvl,                            // показ.дозы перепллнен
        DoseReset,                          // сброс накопленной дозы
        Sigma,                              // изменение сигма из кнопок
        Sound,                              // включение звука
        Vibro,                              // включение вибро
        Mode,                               // смена быстро/медленно/эконом
        Battery                             // заряд батареи
    }
};
