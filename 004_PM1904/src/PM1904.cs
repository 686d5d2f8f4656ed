/*
 * Provides the PM1904 device module: the PM1904 class describes the device class, and
 * DeviceConnection carries out the operations on it. The constructor of PM1904 creates the
 * DeviceConnection and fills HistoryRecordTypes, which maps numeric record types to localized
 * names. Nearly every device operation in DeviceConnection runs CheckDevice, Connect, one
 * DeviceDrv call and then Disconnect. When the call fails, it raises an error event, disconnects
 * and throws. History reading pulls the raw event list once and turns each event into
 * HistoryRecord entries, with dose increments worked out by _GET_DELTA from state that carries
 * from one event to the next.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Threading;
using System.Timers;
using RDTShared;
using PM1904Library;
using PM1904.Properties;
using PM1904wrap;
using Galraro.DimUnits;


namespace PM1904
{
    /// <summary>
    /// Describes the PM1904 device class to the host: its name, Guid, version, description and
    /// accuracy values, and a configuration component bound to this instance.
    /// </summary>
    public class PM1904 : ADeviceClass
    {
        public PM1904()
        {
            // The culture is captured from the creating thread, and every error message
            // DeviceConnection builds later is looked up in that culture through
            // ResourceManager.GetString(…, Culture).
            DeviceConnection = new DeviceConnection
                                   {
                                       ConnectionInfo = new ConnectionInfo
                                                          {
                                                              Timeout = 30,
                                                              BoundRate = 921600
                                                          },
                                       Culture = Thread.CurrentThread.CurrentCulture
                                   };
            // Resources.Culture is set before the Resources properties below are read, so the
            // record type names come out in the current thread's culture.
            Resources.Culture = Thread.CurrentThread.CurrentCulture;
            // The keys match the Type values that GetHistory assigns to event records. For
            // example, HistoryEventCode.Battery becomes Type 17, which is shown with the
            // LowVoltage name. Keys are listed out of numeric order (10 before 9, 20 before 19),
            // so look each one up by key, not by position.
            HistoryRecordTypes.Add(5, Resources.SetVibroAlarm);
            HistoryRecordTypes.Add(6, Resources.Background);
            HistoryRecordTypes.Add(7, Resources.ChargeStart);
            HistoryRecordTypes.Add(8, Resources.ChargeStop);
            HistoryRecordTypes.Add(10, Resources.DetectorMalfunction);
            HistoryRecordTypes.Add(9, Resources.DeviceReset);
            HistoryRecordTypes.Add(11, Resources.DoseAlarm1_Excess);
            HistoryRecordTypes.Add(12, Resources.DoseAlarm2_Excess);
            HistoryRecordTypes.Add(13, Resources.HighTemperature);
            HistoryRecordTypes.Add(14, Resources.SetSoundAlarm);
            HistoryRecordTypes.Add(15, Resources.HVMalfunction);
            HistoryRecordTypes.Add(16, Resources.LowTemperature);
            HistoryRecordTypes.Add(17, Resources.LowVoltage);
            HistoryRecordTypes.Add(18, Resources.ManualStatisticsReset);
            HistoryRecordTypes.Add(20, Resources.OverloadDose);
            HistoryRecordTypes.Add(19, Resources.OverloadRate);
            HistoryRecordTypes.Add(22, Resources.RateAlarm1_Descent);
            HistoryRecordTypes.Add(21, Resources.RateAlarm1_Excess);
            HistoryRecordTypes.Add(24, Resources.RateAlarm2_Descent);
            HistoryRecordTypes.Add(23, Resources.RateAlarm2_Excess);
            HistoryRecordTypes.Add(25, Resources.ResetDose);
            HistoryRecordTypes.Add(26, Resources.ResetTotalDose);
            HistoryRecordTypes.Add(31, Resources.SetDoseAlarm1);
            HistoryRecordTypes.Add(32, Resources.SetDoseAlarm2);
            HistoryRecordTypes.Add(28, Resources.SetHistoryMode);
            HistoryRecordTypes.Add(29, Resources.SetRateAlarm1);
            HistoryRecordTypes.Add(30, Resources.SetRateAlarm2);
            HistoryRecordTypes.Add(27, Resources.SetTime);
            HistoryRecordTypes.Add(33, Resources.USBStart);
            HistoryRecordTypes.Add(34, Resources.USBStop);
            HistoryRecordTypes.Add(35, Resources.UserRequest);
        }

        /// <summary>
        /// The same name is returned as DeviceClassName and passed to GET_GUID for _GUID, so
        /// changing it affects both.
        /// </summary>
        private const string _NAME = "PM1904";

        public override string DeviceClassName  {
            get
            {
                return _NAME;
            }
        }

        public override string Description  {
            get
            {
                return Resources.ModuleDescription;
            }
        }

        public override System.Version Version {
            get
            {
                // Reads the version of the assembly that contains PM1904, so it follows this
                // module's assembly version.
                return Assembly.GetAssembly(typeof(PM1904)).GetName().Version;
            }
        }

        /// <summary>
        /// Computed once, when the type is initialized, and returned unchanged by every Guid read.
        /// </summary>
        private static readonly Guid _GUID = ADeviceClass.GET_GUID(_NAME);

        public override Guid Guid {
            get
            {
                return _GUID;
            }
        }

        public override byte DoseAccuracy {
            get
            {
                return 4;
            }
        }

        public override byte DoseRateAccuracy {
            get
            {
                return 2;
            }
        }

        public override IConfigureDevice ConfigurationComponent {
            get
            {
                // Each read of the property creates a new ConfigureDevice bound to this class, so
                // separate reads do not share a component.
                return new ConfigureDevice {DeviceClass = this};
            }
        }
    }

    /// <summary>
    /// Adds a ComPort and a BoundRate to the base connection info. The PM1904 constructor sets only
    /// BoundRate and Timeout, so ComPort stays null there.
    /// </summary>
    internal class ConnectionInfo : AConnectionInfo
    {
        public uint BoundRate;
        public string ComPort;
    }

    /// <summary>
    /// Carries out device operations for PM1904. Each operation that talks to the device connects
    /// first and disconnects on every exit path, so no operation leaves _isPortInit set after it
    /// returns.
    /// </summary>
    internal class DeviceConnection : ADeviceConnection
    {
        /// <summary>
        /// Reports to callers that switching the device off is not offered, whatever TurnOff below
        /// does.
        /// </summary>
        public override bool IsTurnOffAvailable
        {
            get
            {
                return false;
            }
        }

        private System.Collections.IList FindedDevices;
        /// <summary>
        /// Set by Connect and FindDevice and cleared by Disconnect. SetDeviceParameter and
        /// GetDeviceParameter check it before doing anything.
        /// </summary>
        private bool _isPortInit;
        /// <summary>
        /// The first identifier returned by FindConnected. name holds it converted to an int and
        /// used as the serial number.
        /// </summary>
        private string deviceID;
        private int name;
        private readonly object _lock = new object();

        /// <summary>
        /// Returns at once while _isPortInit is set, so a second call neither changes state nor
        /// raises Connected again. Otherwise it sets the flag and raises the Connected event with
        /// no argument.
        /// </summary>
        public void Connect(string comPort, uint boundRate) {
            if (_isPortInit)
            {
                return;
            }

            _isPortInit = true;
            InvokeConnected(null);
        }
        
        public override void Connect()
        {
           // Passes null and 0, so every operation below connects through the same flag-and-event
           // path.
           Connect(null, 0);
        }

        /// <summary>
        /// Clears the flag and raises the disconnected event on every call, even when not
        /// connected. Because of this, error paths that call Disconnect always report a disconnect.
        /// </summary>
        public override void Disconnect()
        {
            if (_isPortInit)
            {
                _isPortInit = false;
            }
            InvokeDisonnected(null);
        }

        /// <summary>
        /// Finds the first connected device and reads its number, firmware version and manufacture
        /// date. It then disconnects, so the device is left disconnected after a successful lookup.
        /// </summary>
        public override DeviceInfo FindDevice()
        {
            var list = PM1904Library.DeviceExchange.GetInstance().FindConnected();

            // A null list, an empty list or a null first entry all count as "no device". The error
            // is both raised as a ConnectionError event and thrown to the caller.
            if ((list == null) || (list.Count == 0) || (list[0] == null))
            {
                _isPortInit = false;
                var ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("CantFindDeviceOnAvailablePorts", Culture));
                InvokeConnectionError(ex);
                throw ex;
            }

            // Only the first device found is used. Convert.ToInt32 throws FormatException for a
            // non-numeric identifier or OverflowException for one out of int range; neither is
            // caught here.
            deviceID = list[0];
            name = Convert.ToInt32(deviceID);
            _isPortInit = true;

            DateTime? manufacturedDate;
            string firmwareVersion;
            if (!_isPortInit)
            {
                var ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("CantGetDeviceNumber", Culture));
                InvokeDataReadingError(ex);
                Disconnect();
                throw ex;
            }

            // On each failed read the order is: raise DataReadingError, disconnect, then throw.
            // Listeners see the error before the disconnect event.
            if (!DeviceDrv.GetDeviceVersion(out firmwareVersion))
            {
                var ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("CantGetFirmwareVersion", Culture));
                InvokeDataReadingError(ex);
                Disconnect();
                throw ex;
            }

            if (!DeviceDrv.GetManufactureDate(out manufacturedDate))
            {
                var ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("CantGetDeviceManufactureDate", Culture));
                InvokeDataReadingError(ex);
                Disconnect();
                throw ex;
            }

            var deviceInfo = new DeviceInfo
                                 {
                                     SerialNumber = name,
                                     FirmwareVersion = firmwareVersion,
                                     ManufacturedDate = manufacturedDate
                                 };

            Disconnect();
            return deviceInfo;
        }

        /// <summary>
        /// Turns a running dose reading into an increment. The dose is converted from C_bq_h to
        /// C_uSv_h. The first call only stores the dose and returns 0; each later call returns the
        /// growth since the stored value, and after each call accumulated equals the current dose.
        /// When the dose falls below the stored value, the whole new dose counts as the increment.
        /// Example with doses 5, 7, 7, 2, 4 and accumulated starting at 0: the returned values are
        /// 0, 2, 0, 2, 2.
        /// </summary>
        private static double _GET_DELTA(ref bool isFirst, ref double accumulated, PM1904Library.HistoryEvent record)
        {
            double retVal = 0.0D;

            double dose = Galraro.DimUnits.Converter.CONVERT(new UnitValue(record.Dose, UnitCode.C_bq_h), UnitCode.C_uSv_h).Value;
            if (isFirst)
            {
                isFirst = false;
                accumulated += dose;
            }
            else
            {
                if (accumulated <= dose)
                {
                    retVal = dose - accumulated;
                }
                else
                {
                    retVal = dose;
                    accumulated = 0;
                }
                accumulated += retVal;
            }

            return retVal;
        }

        /// <summary>
        /// Handles one event for GetDoseHistory. It can add a switch-on or switch-off marker, then
        /// a type 3 dose record and a type 4 dose-rate record. The caller keeps isFirst,
        /// accumulated, startCollecting and previousItemDate across calls, so events must be passed
        /// in the order they came from the device.
        /// </summary>
        private static void _DETECT_DOSE_ITEM(ref bool isFirst, ref double accumulated, ref bool startCollecting, ref DateTime? previousItemDate, ICollection<HistoryRecord> hlist, PM1904Library.HistoryEvent record, DateTime endDate, DateTime startDate)
        {
            // The delta is computed before the date check, so events outside the window still move
            // accumulated forward. Later in-window increments therefore stay relative to the true
            // previous reading.
            double delta = _GET_DELTA(ref isFirst, ref accumulated, record);

            // Both window ends are inclusive.
            if (record.Time <= endDate && record.Time >= startDate)
            {
                byte recordType;
                var recordTime = record.Time;

                // 0xFF serves as "no marker" for every event code other than On and Off.
                switch (record.Code)
                {
                    case PM1904Library.HistoryEventCode.Off:
                        recordType = HistoryRecordType_Base.DEVICE_OFF;
                        // The switch-off marker is placed one second before the event, so it sorts
                        // ahead of the dose records written at the event time.
                        recordTime = record.Time.Add(new TimeSpan(0, 0, 0, -1));
                        break;
                    case PM1904Library.HistoryEventCode.On:
                        recordType = HistoryRecordType_Base.DEVICE_ON;
                        recordTime = record.Time;
                        // This writes the shifted time back into the record itself. The dose
                        // records below, and previousItemDate, then use a time one second after
                        // the switch-on marker.
                        record.Time = record.Time.Add(new TimeSpan(0, 0, 0, 1));
                        break;
                    default:
                        recordType = 0xFF;
                        break;
                }

                if (recordType != 0xFF)
                {
                    // The marker goes on channel 0. Its Value is the dose rate converted from
                    // C_bq_m2__s to C_imp_cm2__s.
                    var switchRecord = new HistoryRecord
                    {
                        Channel = 0,
                        DateTime = recordTime,
                        Type = recordType,
                        ValueUnits = 0,
                        DeviceDose = Galraro.DimUnits.Converter.CONVERT(new UnitValue(record.Dose, UnitCode.C_bq_h), UnitCode.C_uSv_h).Value,
                        Value = Galraro.DimUnits.Converter.CONVERT(new UnitValue(record.DoseRate, UnitCode.C_bq_m2__s), UnitCode.C_imp_cm2__s).Value,
                    };
                    hlist.Add(switchRecord);
                }

                // A switch-off event carries no dose sample of its own. Only the other events
                // produce the type 3 dose record and the type 4 dose rate record.
                if (record.Code != PM1904Library.HistoryEventCode.Off)
                {
                    var history = new HistoryRecord
                                      {
                                          Channel = 2,
                                          DateTime = record.Time,
                                          Type = 3,
                                          ValueUnits = 2,
                                          DeviceDose = Galraro.DimUnits.Converter.CONVERT(new UnitValue(record.Dose, UnitCode.C_bq_h), UnitCode.C_uSv_h).Value
                                      };

                    // startCollecting is true only until the first in-window non-Off event has
                    // been handled, so only that one record is scaled.
                    if (startCollecting)
                    {
                        // With no earlier record, or one at the same instant, no rate can be
                        // derived, so the first value is 0. This also avoids dividing by a zero
                        // time span.
                        if (previousItemDate != null && record.Time != previousItemDate)
                        {
                            // Example: previous record at 10:00:00, this one at 10:00:20,
                            // startDate 10:00:05, delta 4. The span is 20 s and the rate 0.2 per
                            // second. 15 s of that span lie after startDate, so Value = min(15,
                            // 20) × 0.2 = 3. If startDate is before the previous record, the
                            // minimum is the full span and Value is the whole delta.
                            double doseTimeSpan = record.Time.Subtract((DateTime) previousItemDate).TotalSeconds;
                            double doseTimeN = delta/doseTimeSpan;
                            TimeSpan secondTimeSpan = record.Time.Subtract(startDate);
                            history.Value = Math.Min(secondTimeSpan.TotalSeconds, doseTimeSpan)*doseTimeN;
                        }
                        else
                        {
                            history.Value = 0.0D;
                        }
                        startCollecting = false;
                    }
                    else
                    {
                        // Every later in-window record carries its full increment from _GET_DELTA.
                        history.Value = delta; // Dose
                    }

                    hlist.Add(history);

                    // The dose-rate record reuses the record's time, which for On events has
                    // already been moved one second later.
                    hlist.Add(new HistoryRecord
                                  {
                                      Channel = 2,
                                      DateTime = record.Time,
                                      Type = 4,
                                      Value =
                                          Galraro.DimUnits.Converter.CONVERT(
                                              new UnitValue(record.DoseRate, UnitCode.C_bq_m2__s),
                                              UnitCode.C_imp_cm2__s).Value,
                                      ValueUnits = 8,
                                      DeviceDose =
                                          Galraro.DimUnits.Converter.CONVERT(new UnitValue(record.Dose, UnitCode.C_bq_h),
                                                                     UnitCode.C_uSv_h).Value
                                  });
                }
            }
            // This is updated for every record, so the first-record scaling above uses the time of
            // the record just before it.
            previousItemDate = record.Time;
        }


        /// <summary>
        /// Reads all events with one connect and disconnect, then passes them in order through
        /// _DETECT_DOSE_ITEM. A null endDate becomes DateTime.MaxValue, so there is no upper bound.
        /// </summary>
        public override List<HistoryRecord> GetDoseHistory(DeviceInfo deviceInfo, DateTime startDate, DateTime? endDate)
        {
            var hevents = GetEventsData(deviceInfo);
            var endDateValue = endDate ?? DateTime.MaxValue;
            var hlist = new List<HistoryRecord>();
            double accumulated = 0.0D;
            bool isFirst = true;
            // Both start from "no previous record", so the first in-window dose value is either 0
            // or scaled from the record before it.
            DateTime? previousItemDate = null;
            bool startCollecting = true;
            
            foreach (PM1904Library.HistoryEvent item in hevents)
            {
                _DETECT_DOSE_ITEM(ref isFirst, ref accumulated, ref startCollecting, ref previousItemDate, hlist, item, endDateValue, startDate);
            }

            return hlist;
        }

        /// <summary>
        /// Builds the full history with no date filter. Each non-Off event gives a type 3 dose
        /// increment and a type 4 dose rate, followed by an event record. No first-record scaling
        /// is done, so the first dose value is the 0 that _GET_DELTA returns for the first event.
        /// </summary>
        public override List<HistoryRecord> GetHistory(DeviceInfo deviceInfo)
        {
            var hevents = GetEventsData(deviceInfo);

            var hlist = new List<HistoryRecord>();

            double accumulated = 0.0D;
            bool isFirst = true;

            // This is one millisecond. It nudges the switch-on and switch-off markers just off the
            // time of the dose records at the same instant, so their order is kept.
            var delayToSwitchOn = new TimeSpan(0, 0, 0, 0, 01);

            foreach (PM1904Library.HistoryEvent record in hevents)
            {
                // Runs for every event, Off included, so the running dose state stays in step with
                // the device's readings.
                double delta = _GET_DELTA(ref isFirst, ref accumulated, record);

                if (record.Code != PM1904Library.HistoryEventCode.Off)
                {
                    hlist.Add(new HistoryRecord
                                  {
                                      Channel = 2,
                                      DateTime = record.Time,
                                      Type = 3,
                                      ValueUnits = 2,
                                      Value = delta,
                                      DeviceDose = Galraro.DimUnits.Converter.CONVERT(
                                          new UnitValue(record.Dose, UnitCode.C_bq_h), UnitCode.C_uSv_h).Value
                                  });

                    hlist.Add(new HistoryRecord
                                  {
                                      Channel = 2,
                                      DateTime = record.Time,
                                      Type = 4,
                                      Value =
                                          Galraro.DimUnits.Converter.CONVERT(
                                              new UnitValue(record.DoseRate, UnitCode.C_bq_m2__s),
                                              UnitCode.C_imp_cm2__s).Value,
                                      ValueUnits = 8,
                                      DeviceDose =
                                          Galraro.DimUnits.Converter.CONVERT(new UnitValue(record.Dose, UnitCode.C_bq_h),
                                                                     UnitCode.C_uSv_h).Value
                                  });
                }

                // The event record starts on channel 0 with the event's own time. The switch below
                // moves it to channel 2 for dose and rate events and shifts the time for On and
                // Off.
                var event_ = new HistoryRecord
                                 {
                                     Channel = 0,
                                     DateTime = record.Time,
                                     DeviceDose =
                                         Galraro.DimUnits.Converter.CONVERT(new UnitValue(record.Dose, UnitCode.C_bq_h),
                                                                    UnitCode.C_uSv_h).Value
                                 };

                // The types are the module's HistoryRecordTypes (and 102/103 for on/off); the other
                // events stay general events (type 0).
                switch (record.Code)
                {
                    case PM1904Library.HistoryEventCode.Vibro:
                        event_.Type = 5;
                        break;
                    case PM1904Library.HistoryEventCode.Backround:
                        event_.Type = 6;
                        event_.Channel = 2;
                        break;
                    case PM1904Library.HistoryEventCode.DoseThreshold1:
                        event_.Type = 11;
                        event_.Channel = 2;
                        break;
                    case PM1904Library.HistoryEventCode.DoseThreshold2:
                        event_.Type = 12;
                        event_.Channel = 2;
                        break;
                    case PM1904Library.HistoryEventCode.Sound:
                        event_.Type = 14;
                        break;
                    case PM1904Library.HistoryEventCode.Battery:
                        event_.Type = 17;
                        break;
                    case PM1904Library.HistoryEventCode.DoseRateOvl:
                        event_.Type = 19;
                        event_.Channel = 2;
                        break;
                    case PM1904Library.HistoryEventCode.DoseOvl:
                        event_.Type = 20;
                        event_.Channel = 2;
                        break;
                    case PM1904Library.HistoryEventCode.DoseRateThreshold1:
                        event_.Type = 21;
                        event_.Channel = 2;
                        break;
                    case PM1904Library.HistoryEventCode.DoseRateThreshold2:
                        event_.Type = 23;
                        event_.Channel = 2;
                        break;
                    case PM1904Library.HistoryEventCode.DoseReset:
                        event_.Type = 25;
                        break;
                    case PM1904Library.HistoryEventCode.Off:
                        event_.Type = HistoryRecordType_Base.DEVICE_OFF;
                        // Switch-off is placed 1 ms before the event, and switch-on 1 ms after it.
                        event_.DateTime = event_.DateTime.Subtract(delayToSwitchOn);
                        break;
                    case PM1904Library.HistoryEventCode.On:
                        event_.Type = HistoryRecordType_Base.DEVICE_ON;
                        event_.DateTime = event_.DateTime.Add(delayToSwitchOn);
                        break;
                }
                // Background measurements are mapped but left out of the returned list; their dose
                // records stay.
                if (event_.Type != 6) hlist.Add(event_);
            }

            return hlist;
        }

        /// <summary>
        /// Validates the device and connects, then reads the raw event list and disconnects before
        /// returning it. A failed read raises DataReadingError, disconnects and throws.
        /// </summary>
        private IEnumerable<PM1904Library.HistoryEvent> GetEventsData(DeviceInfo deviceInfo)
        {
            CheckDevice(deviceInfo);
            Connect();

            IEnumerable<PM1904Library.HistoryEvent> hevents;

            if (!DeviceDrv.GetHistory(out hevents))
            {
                var ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("ErrorWhileReadingHistoryFromDevice", Culture));
                InvokeDataReadingError(ex);
                Disconnect();
                throw ex;
            }

            Disconnect();
            return hevents;
        }

        /// <summary>
        /// Clears the history stored on the device. A failure is reported through DataWritingError
        /// before the disconnect and throw.
        /// </summary>
        public override void ClearHistory(DeviceInfo deviceInfo)
        {
            CheckDevice(deviceInfo);

            Connect();
            if (!DeviceDrv.ClearHistory())
            {
                var ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("ErrorWhileClearingHistoryFromDevice", Culture));
                InvokeDataWritingError(ex);
                Disconnect();
                throw ex;
            }

            Disconnect();
        }

        /// <summary>
        /// Throws while the connection flag is clear. Since every other operation disconnects
        /// before returning, the flag is set only between a Connect call and the next Disconnect.
        /// </summary>
        public override void SetDeviceParameter(byte parameter, object parameterValue)
        {
            if (!_isPortInit)
            {
                throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("ConnectionIsNotInitialized", Culture));
            }
        }

        /// <summary>
        /// Applies the same flag check as SetDeviceParameter. When connected, the result is null.
        /// </summary>
        public override object GetDeviceParameter(byte parameter)
        {
            if (!_isPortInit)
            {
                throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("ConnectionIsNotInitialized", Culture));
            }

            object val = null;

            return val;
        }

        /// <summary>
        /// Exceptions from the driver pass through unchanged; no error event is raised for them.
        /// The bare throw keeps their original stack trace after Disconnect runs.
        /// </summary>
        public override void SetDeviceParameters(DeviceInfo deviceInfo, Dictionary<byte, object> parameters)
        {
            CheckDevice(deviceInfo);

            Connect();
            try
            {
                DeviceDrv.SetDeviceParameters(parameters);
            }
            catch (Exception)
            {
                Disconnect();
                throw;
            }
            Disconnect();
        }

        /// <summary>
        /// The keys of the caller's dictionary choose which parameters are read, and the reference
        /// is replaced with the returned dictionary. A null dictionary fails with
        /// NullReferenceException, and a result of another type fails with InvalidCastException.
        /// Both happen inside the try, so Disconnect still runs.
        /// </summary>
        public override void GetDeviceParameters(DeviceInfo deviceInfo, ref Dictionary<byte, object> parameters)
        {
            CheckDevice(deviceInfo);
            
            Connect();
            try
            {
                parameters = (Dictionary<byte, object>)DeviceDrv.GetDeviceParameters(parameters.Keys);
            }
            catch (Exception)
            {
                Disconnect();
                throw;
            }
            Disconnect();
        }

        /// <summary>
        /// Writes the given time to the device. A false result raises DataWritingError, disconnects
        /// and throws.
        /// </summary>
        public override void SetDateTime(DeviceInfo deviceInfo, DateTime dTime)
        {
            CheckDevice(deviceInfo);

            Connect();
            if (!DeviceDrv.SetDeviceTime(dTime))
            {
                var ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableToSetDeviceDatetime", Culture));
                InvokeDataWritingError(ex);
                Disconnect();
                throw ex;
            }

            Disconnect();
        }

        /// <summary>
        /// Reads the device clock. The result is wrapped as a nullable, but it is never null here,
        /// because a failed read throws instead of returning.
        /// </summary>
        public override DateTime? GetDateTime(DeviceInfo deviceInfo)
        {
            CheckDevice(deviceInfo);

            Connect();
            DateTime dTime;
            if (!DeviceDrv.GetDeviceTime(out dTime))
            {
                var ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableToSetDeviceDatetime", Culture));
                InvokeDataWritingError(ex);
                Disconnect();
                throw ex;
            }

            var retval = (DateTime?) dTime;

            Disconnect();
            return retval;
        }

        /// <summary>
        /// Returns the dose exactly as the driver reports it, with no unit conversion. The
        /// accompanying time span is read but not returned.
        /// </summary>
        public override double GetDose(DeviceInfo deviceInfo)
        {
            CheckDevice(deviceInfo);

            Connect();
            double dose;
            TimeSpan time;
            if (!DeviceDrv.GetDose(out dose, out time))
            {
                var ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableGetDoseFromDevice", Culture));
                InvokeDataReadingError(ex);
                Disconnect();
                throw ex;
            }

            Disconnect();
            return dose;
        }

        public override double GetAttachDeviceDose(DeviceInfo deviceInfo)
        {
            double doze = GetDose(deviceInfo);
            // Truncates toward zero at five decimal places. For example, 0.1234567 becomes
            // 12345.67 after scaling, then 12345, then 0.12345. A negative value such as
            // -0.1234567 becomes -0.12345.
            return Math.Truncate(doze * 100000) / 100000;
        }

        /// <summary>
        /// Resets the dose on the device. A false result raises DataWritingError, disconnects and
        /// throws.
        /// </summary>
        public override void ResetDose(DeviceInfo deviceInfo)
        {
            CheckDevice(deviceInfo);

            Connect();
            if (!DeviceDrv.ResetDose())
            {
                var ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableResetDoseInDevice", Culture));
                InvokeDataWritingError(ex);
                Disconnect();
                throw ex;
            }

            Disconnect();
        }

        /// <summary>
        /// Raises DataReadingError and then throws, so it never returns normally.
        /// </summary>
        private void ConfigReadingError()
        {
            var ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableToGetDeviceConfigurationParameter", Culture));
            InvokeDataReadingError(ex);
            throw ex;
        }

        /// <summary>
        /// Sends the switch-off command. A false result raises DataWritingError, disconnects and
        /// throws, like the other write operations.
        /// </summary>
        public override void TurnOff(DeviceInfo deviceInfo)
        {
            CheckDevice(deviceInfo);

            Connect();

            if (!DeviceDrv.TurnOff())
            {
                var ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableResetDoseInDevice", Culture));
                InvokeDataWritingError(ex);
                Disconnect();
                throw ex;
            }

            Disconnect();
        }

    }

    /// <summary>
    /// The members take byte values from 0 in declaration order: SN is 0, DoseRateThr1 is 3,
    /// HistoryLinear is 27. Inserting or reordering a member shifts every value after it.
    /// </summary>
    internal enum ConfigureParams : byte
    {
        SN,
        HistoryInterval,
        HistoryLength,
        DoseRateThr1,
        DoseRateThr2,
        DoseThr1,
        DoseThr2,
        HiVoltage,
        ArgA,
        ArgC,
        OvlThr,
        CoeffDoseRate,
        OwnBkg,
        ObjBkg,
        Sound,
        Volume,
        Vibro,
        Leds,
        DisplayLightLength,
        Units,
        Sigma,
        SearchMode,
        CalibrationTime,
        AutoCalibrationBkg,
        AutoCalibrationState,
        AutoCalibrationDelay,
        OvlDoseThr,
        HistoryLinear
    }
}
