/*
 * Plugs the PM1605 dosimeter into the program. PM1605 names the module, sets up its
 * DeviceConnection and registers the labels of the event codes its history gives. DeviceConnection
 * wraps the static DeviceDrv calls: each public operation checks the device, runs one driver call
 * through Run or a try/finally, and disconnects, which closes the port. GetEventsData reads the
 * whole event list, _GET_DELTA turns the device's running dose into rises, and GetDoseHistory and
 * GetHistory turn the events into HistoryRecord lists.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Galraro.DimUnits;
using PM1605.Properties;
using PM1605Library;
using PM1605wrap;
using RDTShared;

namespace PM1605
{
    /// <summary>
    /// The PM1605 module: a dosimeter on a USB serial port, reached through 022 DeviceDrv and the
    /// 023 library.
    /// </summary>
    public class PM1605 : ADeviceClass
    {
        private const string _NAME = "PM1605";

        /// <summary>
        /// Computed once from the module name when the class is first used.
        /// </summary>
        private static readonly Guid _GUID = ADeviceClass.GET_GUID(_NAME);

        public PM1605()
        {
            // Each module instance gets its own connection object, set to 115200 baud and a
            // timeout of 30, with the culture used for its error messages.
            DeviceConnection = new DeviceConnection
                                   {
                                       ConnectionInfo = new ConnectionInfo {Timeout = 30, BoundRate = 115200},
                                       Culture = Thread.CurrentThread.CurrentCulture
                                   };
            // The labels below are read from the resources in the current culture.
            Resources.Culture = Thread.CurrentThread.CurrentCulture;
            // The event types that DeviceConnection.GetHistory gives.
            HistoryRecordTypes.Add(5, Resources.SetVibroAlarm);
            HistoryRecordTypes.Add(6, Resources.Background);
            HistoryRecordTypes.Add(11, Resources.DoseAlarm1_Excess);
            HistoryRecordTypes.Add(12, Resources.DoseAlarm2_Excess);
            HistoryRecordTypes.Add(14, Resources.SetSoundAlarm);
            HistoryRecordTypes.Add(17, Resources.LowVoltage);
            HistoryRecordTypes.Add(19, Resources.OverloadRate);
            HistoryRecordTypes.Add(20, Resources.OverloadDose);
            HistoryRecordTypes.Add(21, Resources.RateAlarm1_Excess);
            HistoryRecordTypes.Add(23, Resources.RateAlarm2_Excess);
            // The codes match the Type numbers set in GetHistory's switch. Code 6 has a label
            // although GetHistory never adds a type-6 event record.
            HistoryRecordTypes.Add(25, Resources.ResetDose);
        }

        public override string DeviceClassName
        {
            get { return _NAME; }
        }

        public override string Description
        {
            get { return Resources.ModuleDescription; }
        }

        public override Version Version
        {
            // The version of the assembly that holds this class.
            get { return Assembly.GetAssembly(typeof(PM1605)).GetName().Version; }
        }

        public override Guid Guid
        {
            get { return _GUID; }
        }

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
            // Each read creates a new panel bound to this module.
            get { return new ConfigureDevice {DeviceClass = this}; }
        }
    }

    internal class ConnectionInfo : AConnectionInfo
    {
        public uint BoundRate;
    }

    /// <summary>
    /// Each public operation checks the device, works and ends disconnected, which closes its port.
    /// </summary>
    internal class DeviceConnection : ADeviceConnection
    {
        /// <summary>
        /// Marks a logical connection only. Connect sets it without calling DeviceDrv; Disconnect
        /// and a failed FindDevice clear it.
        /// </summary>
        private bool _isPortInit;

        public override void Connect()
        {
            // Repeated Connect calls raise the Connected event only once until Disconnect.
            if (_isPortInit) return;
            _isPortInit = true;
            InvokeConnected(null);
        }

        public override void Disconnect()
        {
            // Disconnect always closes the port and raises the disconnected event, even when no
            // connection was open.
            _isPortInit = false;
            DeviceDrv.ClosePort();
            InvokeDisonnected(null);
        }

        public override DeviceInfo FindDevice()
        {
            int serialNumber;
            // Finding the device does not go through Connect. A failure clears the flag, raises a
            // connection error and throws.
            if (!DeviceDrv.GetDeviceID(out serialNumber))
            {
                _isPortInit = false;
                var ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("CantFindDeviceOnAvailablePorts", Culture));
                InvokeConnectionError(ex);
                throw ex;
            }
            var deviceInfo = new DeviceInfo {SerialNumber = serialNumber};
            // These two reads are not writes, so a failure raises a reading error. Run then
            // disconnects and throws, and no partial DeviceInfo is returned.
            Run(() => DeviceDrv.GetDeviceVersion(out deviceInfo.FirmwareVersion), "CantGetFirmwareVersion", false);
            Run(() => DeviceDrv.GetManufactureDate(out deviceInfo.ManufacturedDate), "CantGetDeviceManufactureDate", false);
            // The connection that Run opened is closed before the result is returned.
            Disconnect();
            return deviceInfo;
        }

        /// <summary>
        /// Runs one driver call inside a connection; a false result raises the reading or writing
        /// error named by the RDTShared resource key, disconnects and throws.
        /// </summary>
        private void Run(Func<bool> call, string errorKey, bool writing)
        {
            // Connect does nothing when already connected, so several Run calls inside one
            // operation share the connection until its closing Disconnect.
            Connect();
            if (call()) return;
            var ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString(errorKey, Culture));
            if (writing) InvokeDataWritingError(ex);
            else InvokeDataReadingError(ex);
            Disconnect();
            throw ex;
        }

        /// <summary>
        /// The dose rise since the previous record; a drop means the dose was reset and the whole
        /// new reading counts. The first record only sets the baseline.
        /// </summary>
        private static double _GET_DELTA(ref bool isFirst, ref double accumulated, HistoryEvent record)
        {
            // Trace with running doses 10, 15, 4. The first returns 0 and sets accumulated to 10
            // (callers start it at 0). The second returns 5, and accumulated becomes 15. The third
            // is a drop, so it returns 4 and accumulated restarts at 4.
            double retVal = 0.0D;
            if (isFirst)
            {
                isFirst = false;
                accumulated += record.Dose;
            }
            else
            {
                if (accumulated <= record.Dose)
                {
                    retVal = record.Dose - accumulated;
                }
                else
                {
                    retVal = record.Dose;
                    accumulated = 0;
                }
                accumulated += retVal;
            }
            return retVal;
        }

        private IEnumerable<HistoryEvent> GetEventsData(DeviceInfo deviceInfo)
        {
            // CheckDevice runs before any connection is opened.
            CheckDevice(deviceInfo);
            IEnumerable<HistoryEvent> hevents = null;
            // A false result makes Run throw, so a failed read returns nothing.
            Run(() => DeviceDrv.GetHistory(out hevents), "ErrorWhileReadingHistoryFromDevice", false);
            Disconnect();
            return hevents;
        }

        /// <summary>
        /// Dose records (type 3, the share of the first one after startDate) and dose rate records
        /// (type 4) on channel 2, with on (103) and off (102) markers, between the two dates.
        /// </summary>
        public override List<HistoryRecord> GetDoseHistory(DeviceInfo deviceInfo, DateTime startDate, DateTime? endDate)
        {
            // No end date means no upper bound.
            var endDateValue = endDate ?? DateTime.MaxValue;
            var hlist = new List<HistoryRecord>();
            double accumulated = 0.0D;
            bool isFirst = true;
            DateTime? previousItemDate = null;
            // Stays true until the first record inside the dates that is not an off marker.
            bool startCollecting = true;

            foreach (var item in GetEventsData(deviceInfo))
            {
                var record = item;
                // The delta is taken for every record, even outside the dates, so the baseline
                // follows skipped records too.
                double delta = _GET_DELTA(ref isFirst, ref accumulated, record);
                // Records outside the dates give nothing, but they still become the previous
                // record for the share below.
                if (record.Time > endDateValue || record.Time < startDate)
                {
                    previousItemDate = record.Time;
                    continue;
                }

                if (record.Code == HistoryEventCode.Off || record.Code == HistoryEventCode.On)
                {
                    // The off marker sorts before the dose records of its time, the on marker
                    // after them.
                    hlist.Add(new HistoryRecord
                                  {
                                      Channel = 0,
                                      DateTime = record.Code == HistoryEventCode.Off ? record.Time.AddSeconds(-1) : record.Time,
                                      Type = record.Code == HistoryEventCode.Off ? HistoryRecordType_Base.DEVICE_OFF : HistoryRecordType_Base.DEVICE_ON,
                                      DeviceDose = record.Dose,
                                      Value = record.DoseRate
                                  });
                    // The on marker keeps the event's time. The dose and rate records after it,
                    // and the next previousItemDate, take the time one second later.
                    if (record.Code == HistoryEventCode.On) record.Time = record.Time.AddSeconds(1);
                }

                if (record.Code != HistoryEventCode.Off)
                {
                    var history = new HistoryRecord {Channel = 2, DateTime = record.Time, Type = HistoryRecordType_Base.ACCUMULATED_DOSE_DELTA, ValueUnits = 2, DeviceDose = record.Dose, Value = delta};
                    // Example: a previous record at 10:00, this one at 10:10, startDate 10:05 and
                    // delta 6 give 6 × 300/600 = 3. A startDate before the previous record gives a
                    // ratio over 1, which is capped at the whole delta. With no previous record,
                    // or the same time, the share is 0.
                    if (startCollecting)
                    {
                        // The first delta is spread over the time since the previous record and
                        // only its part after startDate counts.
                        history.Value = previousItemDate != null && record.Time != previousItemDate
                                            ? delta * Math.Min(1, record.Time.Subtract(startDate).TotalSeconds / record.Time.Subtract((DateTime)previousItemDate).TotalSeconds)
                                            : 0.0D;
                        startCollecting = false;
                    }
                    hlist.Add(history);
                    hlist.Add(new HistoryRecord {Channel = 2, DateTime = record.Time, Type = HistoryRecordType_Base.DOSE_RATE, ValueUnits = 8, DeviceDose = record.Dose, Value = record.DoseRate});
                }
                previousItemDate = record.Time;
            }
            return hlist;
        }

        /// <summary>
        /// The whole history: dose (type 3) and dose rate (type 4) records on channel 2 and an event
        /// record for each event, typed as PM1605.HistoryRecordTypes (102/103 for on/off).
        /// </summary>
        public override List<HistoryRecord> GetHistory(DeviceInfo deviceInfo)
        {
            var hlist = new List<HistoryRecord>();
            double accumulated = 0.0D;
            bool isFirst = true;
            // Off and on events move by one millisecond here, against one second in
            // GetDoseHistory.
            var delayToSwitchOn = new TimeSpan(0, 0, 0, 0, 1);

            foreach (var record in GetEventsData(deviceInfo))
            {
                double delta = _GET_DELTA(ref isFirst, ref accumulated, record);
                // An off event gives no dose or rate records, only its event record.
                if (record.Code != HistoryEventCode.Off)
                {
                    hlist.Add(new HistoryRecord {Channel = 2, DateTime = record.Time, Type = HistoryRecordType_Base.ACCUMULATED_DOSE_DELTA, ValueUnits = 2, Value = delta, DeviceDose = record.Dose});
                    hlist.Add(new HistoryRecord {Channel = 2, DateTime = record.Time, Type = HistoryRecordType_Base.DOSE_RATE, ValueUnits = 8, Value = record.DoseRate, DeviceDose = record.Dose});
                }

                // Event codes not in the switch keep the Type that HistoryRecord gives by default
                // and are still added.
                var event_ = new HistoryRecord {Channel = 0, DateTime = record.Time, DeviceDose = record.Dose};
                switch (record.Code)
                {
                    case HistoryEventCode.Vibro: event_.Type = 5; break;
                    // Events about measurements go to channel 2; the others stay on channel 0.
                    case HistoryEventCode.Backround: event_.Type = 6; event_.Channel = 2; break;
                    case HistoryEventCode.DoseThreshold1: event_.Type = 11; event_.Channel = 2; break;
                    case HistoryEventCode.DoseThreshold2: event_.Type = 12; event_.Channel = 2; break;
                    case HistoryEventCode.Sound: event_.Type = 14; break;
                    case HistoryEventCode.Battery: event_.Type = 17; break;
                    case HistoryEventCode.DoseRateOvl: event_.Type = 19; event_.Channel = 2; break;
                    case HistoryEventCode.DoseOvl: event_.Type = 20; event_.Channel = 2; break;
                    case HistoryEventCode.DoseRateThreshold1: event_.Type = 21; event_.Channel = 2; break;
                    case HistoryEventCode.DoseRateThreshold2: event_.Type = 23; event_.Channel = 2; break;
                    case HistoryEventCode.DoseReset: event_.Type = 25; break;
                    case HistoryEventCode.Off: event_.Type = HistoryRecordType_Base.DEVICE_OFF; event_.DateTime -= delayToSwitchOn; break;
                    case HistoryEventCode.On: event_.Type = HistoryRecordType_Base.DEVICE_ON; event_.DateTime += delayToSwitchOn; break;
                }
                // Background measurements give their dose records only.
                if (event_.Type != 6) hlist.Add(event_);
            }
            return hlist;
        }

        public override void ClearHistory(DeviceInfo deviceInfo)
        {
            CheckDevice(deviceInfo);
            // The driver call is passed as a method group. Clearing is a write, so a failure
            // raises a writing error.
            Run(DeviceDrv.ClearHistory, "ErrorWhileClearingHistoryFromDevice", true);
            Disconnect();
        }

        public override void SetDeviceParameter(byte parameter, object parameterValue)
        {
            if (!_isPortInit)
                throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("ConnectionIsNotInitialized", Culture));
        }

        public override object GetDeviceParameter(byte parameter)
        {
            if (!_isPortInit)
                throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("ConnectionIsNotInitialized", Culture));
            return null;
        }

        /// <summary>
        /// Unlike Run, a failure here raises no error event: the driver's exception passes to the
        /// caller, and finally still disconnects.
        /// </summary>
        public override void SetDeviceParameters(DeviceInfo deviceInfo, Dictionary<byte, object> parameters)
        {
            CheckDevice(deviceInfo);
            Connect();
            try
            {
                DeviceDrv.SetDeviceParameters(parameters);
            }
            finally
            {
                Disconnect();
            }
        }

        public override void GetDeviceParameters(DeviceInfo deviceInfo, ref Dictionary<byte, object> parameters)
        {
            CheckDevice(deviceInfo);
            Connect();
            try
            {
                // The caller's dictionary is replaced by the driver's result for the same keys,
                // which is why the parameter is ref.
                parameters = DeviceDrv.GetDeviceParameters(parameters.Keys);
            }
            finally
            {
                Disconnect();
            }
        }

        public override void SetDateTime(DeviceInfo deviceInfo, DateTime dateTime)
        {
            CheckDevice(deviceInfo);
            Run(() => DeviceDrv.SetDeviceTime(dateTime), "UnableToSetDeviceDatetime", true);
            Disconnect();
        }

        public override DateTime? GetDateTime(DeviceInfo deviceInfo)
        {
            CheckDevice(deviceInfo);
            DateTime dateTime = DateTime.MinValue;
            Run(() => DeviceDrv.GetDeviceTime(out dateTime), "UnableToSetDeviceDatetime", false);
            Disconnect();
            // Run throws on a false result, so the value returned is the one the driver gave.
            return dateTime;
        }

        /// <summary>
        /// DeviceDrv gives the dose in μR; the program keeps μSv.
        /// </summary>
        public override double GetDose(DeviceInfo deviceInfo)
        {
            CheckDevice(deviceInfo);
            double dose = 0;
            // The time the driver gives with the dose is not used.
            TimeSpan time;
            Run(() => DeviceDrv.GetDose(out dose, out time), "UnableGetDoseFromDevice", false);
            Disconnect();
            return Converter.CONVERT(new UnitValue(dose, UnitCode.MICROROENTGEN), UnitCode.MICROSIEVERT).Value;
        }

        public override void ResetDose(DeviceInfo deviceInfo)
        {
            CheckDevice(deviceInfo);
            // Resetting the dose is a write, so a failure raises a writing error.
            Run(DeviceDrv.ResetDose, "UnableResetDoseInDevice", true);
            Disconnect();
        }
    }

    /// <summary>
    /// The parameters that the configuration screen converts, numbered as the library's
    /// DeviceParamName.
    /// </summary>
    internal enum ConfigureParams : byte
    {
        /// <summary>
        /// The cast through byte keeps each value equal to the library's, so a byte key from either
        /// enum names the same parameter.
        /// </summary>
        DoseRateThr1 = (byte)DeviceParamName.DoseRateThr1,
        DoseRateThr2 = (byte)DeviceParamName.DoseRateThr2,
        DoseThr1 = (byte)DeviceParamName.DoseThr1,
        DoseThr2 = (byte)DeviceParamName.DoseThr2
    }
}
