/*
 * Provides the PM1211 device class. Its constructor builds the DeviceConnection with a
 * ConnectionInfo (Timeout 30, BoundRate 115200) and the current thread's culture. It then sets
 * Resources.Culture to that same culture and fills HistoryRecordTypes with a label for each
 * history record type the device logs. The properties report the class name and a Guid that both
 * come from _NAME, the module description from resources, the assembly version and fixed
 * accuracies. ConfigurationComponent returns a fresh ConfigureDevice bound to this instance.
 */
#region Using directives

using System;
using System.Reflection;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using RDTShared;

using System.Runtime.CompilerServices;
using PM1211.Properties;
#endregion

namespace PM1211
{
    #region Class PM1211
    public class PM1211 : ADeviceClass
    {
        #region Variables

        private const string _NAME = "PM1211";
        /// <summary>
        /// Computed once, when the type is first used, by passing _NAME to the base class's
        /// GET_GUID, so every PM1211 instance reports the same value.
        /// </summary>
        private static readonly Guid _GUID = GET_GUID(_NAME);

        #endregion

        #region Constructor

        /// <summary>
        /// The connection and its culture are set before any history labels are read, and the
        /// DeviceConnection's culture and Resources.Culture are both taken from the thread at
        /// construction time.
        /// </summary>
        public PM1211()
            : base()
        {
            // Connection settings
            this.DeviceConnection = new DeviceConnection()
            {
                ConnectionInfo = new ConnectionInfo()
                {
                    Timeout = 30,
                    BoundRate = 115200
                },
                Culture = System.Threading.Thread.CurrentThread.CurrentCulture
            };

            // History records of the PM1211
            Resources.Culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Resources.Culture is assigned just above, so these labels come out in the thread's
            // culture. Each label is read once here, and changing Resources.Culture later does not
            // relabel entries that are already added.
            HistoryRecordTypes.Add(HistoryRecordType.AUTOMATIC_STATISTICS_RESET, Resources.AutomaticStatisticsReset);
            HistoryRecordTypes.Add(HistoryRecordType.BACKGROUND, Resources.Background);
            HistoryRecordTypes.Add(HistoryRecordType.CHARGE_START, Resources.ChargeStart);
            HistoryRecordTypes.Add(HistoryRecordType.CHARGE_STOP, Resources.ChargeStop);
            HistoryRecordTypes.Add(HistoryRecordType.DETECTOR_MALFUNCTION, Resources.DetectorMalfunction);
            HistoryRecordTypes.Add(HistoryRecordType.DEVICE_RESET, Resources.DeviceReset);
            HistoryRecordTypes.Add(HistoryRecordType.DOSEALARM1_EXCESS, Resources.DoseAlarm1_Excess);
            HistoryRecordTypes.Add(HistoryRecordType.DOSEALARM2_EXCESS, Resources.DoseAlarm2_Excess);
            HistoryRecordTypes.Add(HistoryRecordType.HIGH_TEMPERATURE, Resources.HighTemperature);
            HistoryRecordTypes.Add(HistoryRecordType.HISTORY_WIPE, Resources.HistoryWipe);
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
        }

        #endregion

        #region Properties

        public override string DeviceClassName
        {
            // Returns the same constant that _GUID is derived from, so the name and the Guid stay
            // paired.
            get { return _NAME; }
        }

        public override string Description
        {
            get { return Resources.ModuleDescription; }
        }

        public override System.Version Version
        {
            // Reads the assembly's version on every call, so the value follows the built PM1211
            // assembly.
            get { return Assembly.GetAssembly(typeof(PM1211)).GetName().Version; }
        }

        public override Guid Guid
        {
            get { return _GUID; }
        }

        /// <summary>
        /// Constant values for every instance: 4 for dose and 2 for dose rate.
        /// </summary>
        public override byte DoseAccuracy
        {
            get { return 4; }
        }

        public override byte DoseRateAccuracy
        {
            get { return 2; }
        }

        public override IConfigureDevice ConfigurationComponent
        {
            // Builds a new ConfigureDevice on each read with DeviceClass set to this instance, so
            // separate reads do not share any configuration state.
            get { return new ConfigureDevice() { DeviceClass = this }; }
        }

        #endregion
    }
    #endregion
}
