/*
 * Sets up the PM1208 device class: the constructor builds a PM1208ConnectionMulti with the current
 * thread culture, gives it a new PM1208ConnectionInfo, and maps history record type codes to
 * localized names. The properties return fixed identity values: the name, a GUID made once from
 * the same "PM1208" literal, the module description, the assembly version and an accuracy of 3.
 * Reading ConfigurationComponent builds a new configuration component each time.
 */
using System;
using System.Text;
using RDTShared;
using System.Resources;
using System.Reflection;

namespace Module_PM1208
{
    /// <summary>Класс устройства радиометра-дозиметра</summary>
    class PM1208DeviceClass : ADeviceClass
    {
        /// <summary>
        /// Static and read-only, so GET_GUID runs once for the type and every instance returns the
        /// same GUID.
        /// </summary>
        private static readonly Guid _guid = GET_GUID("PM1208");
        private const string _name = "PM1208";

        ///<summary>Создаёт класс устройства и заполняет типы записей истории</summary>
        public PM1208DeviceClass()
        {
            // The connection gets the culture once, here; it uses that culture for its own error
            // messages.
            var connection = new PM1208ConnectionMulti(System.Threading.Thread.CurrentThread.CurrentCulture);
            // The connection info is created fresh for each device class instance, so instances
            // share no connection state.
            connection.ConnectionInfo = new PM1208ConnectionInfo();
            DeviceConnection = connection;
            // Resources.Culture is static, so this sets the culture for every later lookup through
            // the Resources properties, including Description, not just for this instance.
            Properties.Resources.Culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Each key is a history record type code and each value is its display text; the
            // lookups below pass the culture explicitly, so they don't depend on the line above.
            HistoryRecordTypes.Add(9, Properties.Resources.ResourceManager.GetString("DeviceReset", System.Threading.Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add(11, Properties.Resources.ResourceManager.GetString("DoseAlarm1_Excess", System.Threading.Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add(17, Properties.Resources.ResourceManager.GetString("LowVoltage", System.Threading.Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add(21, Properties.Resources.ResourceManager.GetString("RateAlarm1_Excess", System.Threading.Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add(22, Properties.Resources.ResourceManager.GetString("RateAlarm1_Descent", System.Threading.Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add(25, Properties.Resources.ResourceManager.GetString("ResetDose", System.Threading.Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add(36, Properties.Resources.ResourceManager.GetString("DoseRateValue", System.Threading.Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add(37, Properties.Resources.ResourceManager.GetString("DoseValue", System.Threading.Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add(39, Properties.Resources.ResourceManager.GetString("Error", System.Threading.Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add(10, Properties.Resources.ResourceManager.GetString("DetectorMalfunction", System.Threading.Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add(15, Properties.Resources.ResourceManager.GetString("HVMalfunction", System.Threading.Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add(40, Properties.Resources.ResourceManager.GetString("TIME_ZONE_CHANGE", System.Threading.Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add(27, Properties.Resources.ResourceManager.GetString("SetTime", System.Threading.Thread.CurrentThread.CurrentCulture));
        }

        /// <summary>Возвращает имя класса устройства.</summary>
        /// <value>Имя класса устройства.</value>
        public override string DeviceClassName
        {
            get { return _name; }
        }

        /// <summary>Возвращает текст описания класса устройства.</summary>
        /// <value>Текст описания класса устройства.</value>
        public override string Description
        {
            get { return Properties.Resources.ModuleDescription; }
        }

        /// <summary>Возвращает версию класса устройства.</summary>
        /// <value>Версия класса устройства.</value>
        public override Version Version
        {
            // The version comes from the assembly that holds this class, so changing the assembly
            // version changes what is reported here.
            get { return Assembly.GetAssembly(typeof(PM1208DeviceClass)).GetName().Version; }
        }

        /// <summary>Возвращает GUID класса устройства.</summary>
        /// <value>GUID класса устройства.</value>
        public override Guid Guid
        {
            get { return _guid; }
        }

        /// <summary>Точность измерений дозы</summary>
        public override byte DoseAccuracy { get { return 3; } }
        /// <summary>Точность измерений мощности дозы</summary>
        public override byte DoseRateAccuracy { get { return 3; } }

        /// <summary>Компонент конфигурирования устройства.</summary>
        /// <value>Возвращает исполняемый компонент конфигурирования устройства.</value>
        public override IConfigureDevice ConfigurationComponent
        {
            get
            {
                // A new component is built on every read and tied back to this device class
                // through DeviceClass.
                return new ConfigureDevice { DeviceClass = this };
            }
        }
    }
}
