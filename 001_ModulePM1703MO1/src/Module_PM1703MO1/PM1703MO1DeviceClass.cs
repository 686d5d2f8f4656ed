/*
 * Describes the PM1703MO1 device type to the host framework through ADeviceClass. The constructor
 * creates the connection and sets the resource culture from the current thread. It then fills
 * HistoryRecordTypes with a localized label for each history record kind. The overrides return the
 * name, a GUID derived once from that name, the assembly version, fixed accuracies and a new
 * configuration component.
 */
using System;
using RDTShared;
using Module_PM1703MO1.Properties;
using System.Threading;

namespace Module_PM1703MO1
{
    internal class PM1703MO1DeviceClass : ADeviceClass
    {
        #region Fields and Properties

        /// <summary>
        /// Serves both as DeviceClassName and as the sole input to GET_GUID, so renaming it also
        /// changes what the GUID is computed from.
        /// </summary>
        private const string _name = "PM1703MO1";

        /// <summary>
        /// Static readonly, so GET_GUID runs once, when the type is initialized, and every instance
        /// returns that same value.
        /// </summary>
        private static readonly Guid _guid = ADeviceClass.GET_GUID(_name);

        #endregion

        public PM1703MO1DeviceClass()
            : base()
        {
            // The connection is given the constructing thread's culture; the object initializer
            // sets ConnectionInfo after the connection's own constructor has run.
            DeviceConnection = new PM1703MO1ConnectionMulti(Thread.CurrentThread.CurrentCulture) { ConnectionInfo = new PM1703MO1ConnectionInfo() };
            // Resources.Culture is static, so this affects every Resources lookup, other instances
            // included; it comes before the Add calls so their labels, read once as strings, come
            // out in this culture.
            Resources.Culture = Thread.CurrentThread.CurrentCulture;

            HistoryRecordTypes.Add(HistoryRecordType.DEVICE_RESET, Resources.DeviceReset);
            HistoryRecordTypes.Add(HistoryRecordType.DOSEALARM1_EXCESS, Resources.DoseAlarm1_Excess);
            HistoryRecordTypes.Add(HistoryRecordType.DOSEALARM2_EXCESS, Resources.DoseAlarm2_Excess);
            HistoryRecordTypes.Add(HistoryRecordType.LOW_VOLTAGE, Resources.LowVoltage);
            HistoryRecordTypes.Add(HistoryRecordType.OVERLOAD_RATE, Resources.OverloadRate);
            HistoryRecordTypes.Add(HistoryRecordType.END_OVERLOAD_RATE, Resources.OverloadRateEnd);
            HistoryRecordTypes.Add(HistoryRecordType.RATEALARM1_EXCESS, Resources.RateAlarm1_Excess);
            HistoryRecordTypes.Add(HistoryRecordType.RATEALARM1_DESCENT, Resources.RateAlarm1_Descent);
            HistoryRecordTypes.Add(HistoryRecordType.RATEALARM2_EXCESS, Resources.RateAlarm2_Excess);
            HistoryRecordTypes.Add(HistoryRecordType.RATEALARM2_DESCENT, Resources.RateAlarm2_Descent);
            HistoryRecordTypes.Add(HistoryRecordType.RESET_DOSE, Resources.ResetDose);
            HistoryRecordTypes.Add(HistoryRecordType.RATEVALUE, Resources.DoseRateValue);
            HistoryRecordTypes.Add(HistoryRecordType.DOSEVALUE, Resources.DoseValue);
            HistoryRecordTypes.Add(HistoryRecordType.ERROR, Resources.Error);
        }

        #region ADeviceClass implementation

        /// <summary>
        /// Device class name
        /// </summary>
        public override string DeviceClassName
        {
            get { return _name; }
        }

        /// <summary>
        /// Device class description
        /// </summary>
        public override string Description
        {
            get { return Resources.ModuleDescription; }
        }

        /// <summary>
        /// Device class version
        /// </summary>
        public override Version Version
        {
            get { return System.Reflection.Assembly.GetAssembly(typeof(PM1703MO1DeviceClass)).GetName().Version; }
        }

        /// <summary>
        /// Device class GUID
        /// </summary>
        public override Guid Guid
        {
            get { return _guid; }
        }
        /// <summary>
        /// Dose accuracy
        /// </summary>
        public override byte DoseAccuracy
        {
            get { return 6; }
        }
        /// <summary>
        /// Dose Rate accuracy
        /// </summary>
        public override byte DoseRateAccuracy
        {
            get { return 3; }
        }

        public override IConfigureDevice ConfigurationComponent
        {
            // Each read builds a new ConfigureDevice bound to this instance, so callers that need
            // to keep one component must hold on to the reference.
            get { return new ConfigureDevice() { DeviceClass = this }; }
        }

        #endregion
    }
}
