/*
 * Ties the PM1300 device into the shared device framework from RDTShared. The constructor sets the
 * connection settings and the resource culture, then fills the inherited HistoryRecordTypes map,
 * which links each byte code in HistoryRecordType to a localized text. The override properties
 * return fixed identity values: the name, a GUID derived from that name, the assembly version and
 * a description. They also return fixed precision values and create a new configuration component
 * bound to this instance on each get.
 */
using System;
using System.Reflection;
using RDTShared;
using PM1300.Properties;

namespace PM1300
{
    /// <summary>
    /// Class represents "PM1300" device
    /// </summary>
    public class PM1300 : ADeviceClass
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PM1300()
        {

            // The culture is captured from the current thread once, at construction, so later
            // changes to the thread culture do not reach this connection. The timeout of 30 and
            // the rate of 115200 are fixed here.
            this.DeviceConnection = new DeviceConnection { ConnectionInfo = new ConnectionInfo() { Timeout = 30, BoundRate = 115200 }, Culture = System.Threading.Thread.CurrentThread.CurrentCulture };
            // This must run before the Add calls below, because each resource text is read when it
            // is added. The map then keeps the texts in this culture, and a later culture change
            // does not update them.
            Resources.Culture = System.Threading.Thread.CurrentThread.CurrentCulture;

            // Every constant declared in HistoryRecordType gets exactly one text, 35 in all,
            // though not in code order. Codes below 0x05 and codes 0x24 to 0x29 get no entry, so a
            // record with such a code finds nothing in this map.
            HistoryRecordTypes.Add(HistoryRecordType.SET_VIBRO_ALARM, Resources.SetVibroAlarm);
            HistoryRecordTypes.Add(HistoryRecordType.BACKGROUND, Resources.Background);
            HistoryRecordTypes.Add(HistoryRecordType.CHARGE_START, Resources.ChargeStart);
            HistoryRecordTypes.Add(HistoryRecordType.CHARGE_STOP, Resources.ChargeStop);
            HistoryRecordTypes.Add(HistoryRecordType.DETECTOR_MALFUNCTION, Resources.DetectorMalfunction);
            HistoryRecordTypes.Add(HistoryRecordType.DEVICE_RESET, Resources.DeviceReset);
            HistoryRecordTypes.Add(HistoryRecordType.DOSEALARM1_EXCESS, Resources.DoseAlarm1_Excess);
            HistoryRecordTypes.Add(HistoryRecordType.DOSEALARM2_EXCESS, Resources.DoseAlarm2_Excess);
            HistoryRecordTypes.Add(HistoryRecordType.HIGH_TEMPERATURE, Resources.HighTemperature);
            HistoryRecordTypes.Add(HistoryRecordType.SET_SOUND_ALARM, Resources.SetSoundAlarm);
            HistoryRecordTypes.Add(HistoryRecordType.HV_MALFUNCTION, Resources.HVMalfunction);
            HistoryRecordTypes.Add(HistoryRecordType.LOW_TEMPERATURE, Resources.LowTemperature);
            HistoryRecordTypes.Add(HistoryRecordType.LOW_VOLTAGE, Resources.LowVoltage);
            HistoryRecordTypes.Add(HistoryRecordType.MANUAL_STATISTICS_RESET, Resources.ManualStatisticsReset);
            HistoryRecordTypes.Add(HistoryRecordType.OVERLOAD_DOSE, Resources.OverloadDose);
            HistoryRecordTypes.Add(HistoryRecordType.OVERLOAD_RATE, Resources.OverloadRate);
            HistoryRecordTypes.Add(HistoryRecordType.RATEALARM1_DESCENT, Resources.RateAlarm1_Descent);
            HistoryRecordTypes.Add(HistoryRecordType.RATEALARM1_EXCESS, Resources.RateAlarm1_Excess);
            HistoryRecordTypes.Add(HistoryRecordType.RATEALARM2_DESCENT, Resources.RateAlarm2_Descent);
            HistoryRecordTypes.Add(HistoryRecordType.RATEALARM2_EXCESS, Resources.RateAlarm2_Excess);
            HistoryRecordTypes.Add(HistoryRecordType.RESET_DOSE, Resources.ResetDose);
            HistoryRecordTypes.Add(HistoryRecordType.RESET_TOTAL_DOSE, Resources.ResetTotalDose);
            HistoryRecordTypes.Add(HistoryRecordType.SET_DOSE_ALARM1, Resources.SetDoseAlarm1);
            HistoryRecordTypes.Add(HistoryRecordType.SET_DOSE_ALARM2, Resources.SetDoseAlarm2);
            HistoryRecordTypes.Add(HistoryRecordType.SET_HISTORY_MODE, Resources.SetHistoryMode);
            HistoryRecordTypes.Add(HistoryRecordType.SET_RATE_ALARM1, Resources.SetRateAlarm1);
            HistoryRecordTypes.Add(HistoryRecordType.SET_RATE_ALARM2, Resources.SetRateAlarm2);
            HistoryRecordTypes.Add(HistoryRecordType.SET_TIME, Resources.SetTime);
            HistoryRecordTypes.Add(HistoryRecordType.USB_START, Resources.USBStart);
            HistoryRecordTypes.Add(HistoryRecordType.USB_STOP, Resources.USBStop);
            HistoryRecordTypes.Add(HistoryRecordType.USER_REQUEST, Resources.UserRequest);
            HistoryRecordTypes.Add(HistoryRecordType.DE_ALARM_ACKNOWLEDMENT, Resources.DE_alarm_acknowledgment);
            HistoryRecordTypes.Add(HistoryRecordType.DER_ALARM_ACKNOWLEDMENT, Resources.DER_alarm_acknowledgment);
            HistoryRecordTypes.Add(HistoryRecordType.SWITCH_MODES_MEASUREMENT, Resources.Switching_modes_measurement);
            HistoryRecordTypes.Add(HistoryRecordType.SWITCH_MODES_SERVICE, Resources.Switching_modes_service);
        }

        #region ADeviceClass Members

        /// <summary>
        /// The name is used both as the class name and as the input to the GUID, so renaming it
        /// also changes the GUID.
        /// </summary>
        private const string _NAME = "PM1300";

        /// <summary>
        /// The GUID is computed once per process from the name and shared by all instances, so
        /// every PM1300 object reports the same value.
        /// </summary>
        private static readonly Guid _GUID = ADeviceClass.GET_GUID(_NAME);

        /// <summary>
        /// Device Class Name
        /// </summary>
        public override string DeviceClassName
        {
            get { return _NAME; }
        }

        /// <summary>
        /// Description
        /// </summary>
        public override string Description
        {
            // The text is read on each get using the current Resources.Culture, which the
            // constructor set.
            get { return Resources.ModuleDescription; }
        }

        /// <summary>
        /// Device Version
        /// </summary>
        public override Version Version
        {
            // The version is read on each get from the assembly that contains this class, so it
            // follows the built assembly and not a value in code.
            get { return Assembly.GetAssembly(typeof(PM1300)).GetName().Version; }
        }

        /// <summary>
        /// Guid of Device Class
        /// </summary>
        public override Guid Guid { get { return _GUID; } }

        /// <summary>
        /// Dose accurancy.<br/>
        /// <i>4value before point</i>
        /// </summary>
        public override byte DoseAccuracy { get { return 4; } }

        /// <summary>
        /// Dose rate accurancy.<br/>
        /// <i>2 value before point</i>
        /// </summary>
        public override byte DoseRateAccuracy { get { return 2; } }

        /// <summary>
        /// Configuration component
        /// </summary>
        public override IConfigureDevice ConfigurationComponent { get { return new ConfigureDevice { DeviceClass = this }; } }
        #endregion
    }
}
