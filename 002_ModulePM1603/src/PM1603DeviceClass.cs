/*
 * Defines the PM1603 device class for the RDTShared device framework, giving the host the device's
 * name, description, version, identifier, accuracies and a configuration component. The
 * constructor creates a multi-connection object, attaches its connection info and installs it as
 * the device connection. It then fills HistoryRecordTypes with localized display names for the
 * device's history record codes, all read in the constructing thread's culture.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Reflection;
using System.Threading;
using System.ComponentModel;
using RDTShared;

namespace Module_PM1603
{
    internal class PM1603DeviceClass : ADeviceClass
    {
        /// <summary>
        /// The connection is set up before the history names are filled. Each name is looked up by
        /// resource key, and ResourceManager.GetString gives null for a key it cannot find, so the
        /// entry is then added with a null name.
        /// </summary>
        public PM1603DeviceClass()
        {
            // The connection is given the culture of the thread that constructs the device class.
            PM1603ConnectionMulti conn = new PM1603ConnectionMulti(Thread.CurrentThread.CurrentCulture);
            // The connection receives its info object before it is installed as DeviceConnection.
            conn.ConnectionInfo = new PM1603ConnectionInfo();
            this.DeviceConnection = conn;
            // Setting the resource culture makes culture-less reads such as
            // Resources.ModuleDescription in Description use the same culture as the explicit
            // GetString calls below.
            Properties.Resources.Culture = Thread.CurrentThread.CurrentCulture;
            HistoryRecordTypes.Add(HistoryRecordType.DEVICE_RESET, Properties.Resources.ResourceManager.GetString("DeviceReset", Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add(HistoryRecordType.DOSEALARM1_EXCESS, Properties.Resources.ResourceManager.GetString("DoseAlarm1_Excess", Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add(HistoryRecordType.DOSEALARM2_EXCESS, Properties.Resources.ResourceManager.GetString("DoseAlarm2_Excess", Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add(HistoryRecordType.LOW_VOLTAGE, Properties.Resources.ResourceManager.GetString("LowVoltage", Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add(HistoryRecordType.OVERLOAD_RATE, Properties.Resources.ResourceManager.GetString("OverloadRate", Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add(HistoryRecordType.END_OVERLOAD_RATE, Properties.Resources.ResourceManager.GetString("OverloadRateEnd", Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add(HistoryRecordType.RATEALARM1_EXCESS, Properties.Resources.ResourceManager.GetString("RateAlarm1_Excess", Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add(HistoryRecordType.RATEALARM1_DESCENT, Properties.Resources.ResourceManager.GetString("RateAlarm1_Descent", Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add(HistoryRecordType.RATEALARM2_EXCESS, Properties.Resources.ResourceManager.GetString("RateAlarm2_Excess", Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add(HistoryRecordType.RATEALARM2_DESCENT, Properties.Resources.ResourceManager.GetString("RateAlarm2_Descent", Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add(HistoryRecordType.RESET_DOSE, Properties.Resources.ResourceManager.GetString("ResetDose", Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add(HistoryRecordType.RATEVALUE, Properties.Resources.ResourceManager.GetString("DoseRateValue", Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add(HistoryRecordType.DOSEVALUE, Properties.Resources.ResourceManager.GetString("DoseValue", Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add(HistoryRecordType.ERROR, Properties.Resources.ResourceManager.GetString("Error", Thread.CurrentThread.CurrentCulture));
            // The record types of GetHistory that have no event code above.
            HistoryRecordTypes.Add((byte)DeviceRecords.DoseRateMaximum, Properties.Resources.ResourceManager.GetString("DoseRateMaximum", Thread.CurrentThread.CurrentCulture));
            // These codes come from DeviceRecords and are cast to byte before being added next to
            // the HistoryRecordType codes.
            HistoryRecordTypes.Add((byte)DeviceRecords.DoseRateNormalOperaionCondition, Properties.Resources.ResourceManager.GetString("DoseRateNormalOperaionCondition", Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add((byte)DeviceRecords.DoseRateEmergency, Properties.Resources.ResourceManager.GetString("DoseRateEmergency", Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add((byte)DeviceRecords.DoseRateExtreme, Properties.Resources.ResourceManager.GetString("DoseRateExtreme", Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add((byte)DeviceRecords.OperationTimeMax, Properties.Resources.ResourceManager.GetString("OperationTimeMax", Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add((byte)DeviceRecords.ReferenceCurrent, Properties.Resources.ResourceManager.GetString("ReferenceCurrent", Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add((byte)DeviceRecords.RateMeterAlive, Properties.Resources.ResourceManager.GetString("RateMeterAlive", Thread.CurrentThread.CurrentCulture));
            HistoryRecordTypes.Add((byte)DeviceRecords.OperationTimeReset, Properties.Resources.ResourceManager.GetString("OperationTimeReset", Thread.CurrentThread.CurrentCulture));
        }

        /// <summary>
        /// The same constant is the display name and the input for the identifier below.
        /// </summary>
        const string _name = "PM1603";
        
       public override string DeviceClassName
        {
	        get { return _name; }
        }

        public override string Description
        {
            get { return Properties.Resources.ModuleDescription; }
        }

        public override Version Version
        {
            // The version comes from the assembly that contains this class, so it follows the
            // module's build and not the host program's.
            get { return System.Reflection.Assembly.GetAssembly(typeof(PM1603DeviceClass)).GetName().Version; }
        }

        /// <summary>
        /// The identifier is computed once, when the type is initialized, from the "PM1603" string,
        /// and every instance returns that same value.
        /// </summary>
        static readonly Guid _guid = GET_GUID("PM1603");
        public override Guid Guid
        {
            get { return _guid; }
        }

        /// <summary>
        /// Both dose and dose rate accuracy are fixed at 3 for this device class.
        /// </summary>
        public override byte DoseAccuracy { get { return 3; } }

        public override byte DoseRateAccuracy { get { return 3; } }

        /// <summary>
        /// Each read of this property creates a new ConfigureDevice, so callers do not share one
        /// configuration object.
        /// </summary>
        public override IConfigureDevice ConfigurationComponent
        {
            get
            {
                ConfigureDevice cfg = new ConfigureDevice();
                // The configuration component is bound to this device class instance before it is
                // returned.
                cfg.DeviceClass = this;
                return cfg;
            }
        }
    }
}
