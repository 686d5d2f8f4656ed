namespace BrabeRen
{
    /// <summary>
    /// Numeric values are fixed; do not reorder them.
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// Устройство PM130X с одним счетчиком Гейгера для регистрации потока гамма-квантов
        /// </summary>
        Gamma = 0,
        GmSc = 1,
        /// <summary>
        /// Устройство PM130X с одним счетчиком Гейгера для регистрации потока гамма-квантов и блоком Bluetooth
        /// </summary>
        GmBt = 2,
        /// <summary>
        /// Устройство PM130X с двумя счетчиками Гейгера для регистрации потоков гамма и бета-излучений
        /// </summary>
        GmScBt = 3,
        /// <summary>
        /// Выносной блок для сопряжения счётчиков Гейгера-Мюллера с компьютером
        /// </summary>
        LOADER = 4,
        /// <summary>
        /// тип устройства не определен
        /// </summary>       
        Unknown = 5
    };
}
