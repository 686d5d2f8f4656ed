/*
 * Drives a dosimeter through a BrabeRen Pm13XX exchange for the shared ADeviceConnection contract.
 * FindDevice creates devExchange and stores the first connected device ID in serial, so the calls
 * that reach the device must run after it. Each call brackets its exchange work with Connect and
 * Disconnect. Most turn a failure into a new exception with a localized message, raise the
 * matching reading or writing error event, disconnect and throw. GetHistory and GetDoseHistory
 * read the event log through GetEventsData and turn the device's running dose total into per-event
 * increments with _GET_DELTA.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RDTShared;
using BrabeRen;
using Galraro.DimUnits;

namespace PM1300
{
    class DeviceConnection : ADeviceConnection
    {
        /// <summary>
        /// Set by Connect and cleared only when Disconnect finds both serial and devExchange set;
        /// GetDeviceParameter checks it.
        /// </summary>
        private bool _isPortInit;

        /// <summary>
        /// ID of the device chosen by FindDevice, null until then. It is kept after FindDevice's
        /// final Disconnect so later calls reuse it.
        /// </summary>
        private string serial = null;

        /// <summary>
        /// Created anew by each FindDevice call; the other exchange calls expect it to be set
        /// already.
        /// </summary>
        public BrabeRen.IPm13XXExchange devExchange;

        /// <summary>
        /// Opens no port itself: it only sets the flag and raises the Connected event, and device
        /// traffic goes through the devExchange calls made afterwards.
        /// </summary>
        public override void Connect()
        {
            _isPortInit = true;
            InvokeConnected(null);
        }

        /// <summary>
        /// Tells the exchange to disconnect only once a device serial is known. Before that it just
        /// raises the Disconnected event, and _isPortInit keeps its value.
        /// </summary>
        public override void Disconnect()
        {
            if (serial != null && devExchange != null)
            {
                devExchange.Disconnect(serial);
                _isPortInit = false;

            }
            InvokeDisonnected(null);
        }
        /// <summary>
        /// Replaces any earlier exchange and serial, takes the first ID from FindConnected and
        /// reads its firmware version. The ID must parse as an Int32 for SerialNumber; otherwise
        /// the catch below reports CantGetDeviceNumber.
        /// </summary>
        public override DeviceInfo FindDevice()
        {
            serial = null;

            devExchange = new BrabeRen.Pm13XXExchange();

            this.Connect();
            string firmWareVersion;
            DeviceInfo info;
            try
            {
                var deviceIDs = devExchange.FindConnected();

                // Both throws inside this try land in the catch below, which raises the reading
                // error, disconnects again and throws a new exception with the CantGetDeviceNumber
                // message, so callers see that message even when reading the firmware version
                // fails.
                if (!deviceIDs.Any())
                {
                    var ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("CantGetDeviceNumber", Culture));
                    InvokeDataReadingError(ex);

                    Disconnect();

                    throw ex;
                }

                // When several devices are connected, only the first ID returned is used.
                serial = deviceIDs.First();

                firmWareVersion = devExchange.GetDeviceVersion(serial);

                if (string.IsNullOrEmpty(firmWareVersion))
                {
                    var ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("CantGetFirmwareVersion", Culture));
                    InvokeDataReadingError(ex);
                    Disconnect();

                    throw ex;
                }

                info = new DeviceInfo
                {
                    SerialNumber = Convert.ToInt32(serial),
                    FirmwareVersion = firmWareVersion,
                    ManufacturedDate = null
                };
            }
            catch (Exception)
            {
                var ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("CantGetDeviceNumber", Culture));
                InvokeDataReadingError(ex);
                Disconnect();
                throw ex;
            }

            // serial is set by now, so this also disconnects the exchange from the device.
            Disconnect();

            return info;
        }

        /// <summary>
        /// Returns the rise in the device's running dose since the previous event, converted from
        /// UnitCode.i_Sv to UnitCode.u_Sv. The first call only seeds accumulated and returns 0, and
        /// callers start accumulated at 0, so it then ends equal to this event's dose. Example:
        /// accumulated 5 and dose 7 give 2, and accumulated becomes 7. A later dose of 3 is below
        /// 7, is taken as a restarted total, returns 3 and sets accumulated to 3.
        /// </summary>
        private static double _GET_DELTA(ref bool isFirst, ref double accumulated, BrabeRen.HistoryEvent record)
        {
            double result = 0.0;
            double deviceDose = Converter.CONVERT(new UnitValue(record.Dose, UnitCode.i_Sv), UnitCode.u_Sv).Value;

            // check bugged dose
            if (double.IsPositiveInfinity(deviceDose) || double.IsNaN(deviceDose))
                deviceDose = 0.0;

            if (isFirst)
            {
                isFirst = false;
                accumulated += deviceDose;
            }
            else
            {
                if (accumulated > deviceDose)
                {
                    result = deviceDose;
                    accumulated = 0;
                }
                else
                {
                    result = deviceDose - accumulated;
                }
                accumulated += result;
            }

            return result;
        }

        /// <summary>
        /// Handles one event for GetDoseHistory. The delta is computed before the date test so that
        /// accumulated follows every event, even those outside the inclusive startDate to endDate
        /// window. In-range switch-off and switch-on events add a channel 0 service record. Codes
        /// not excluded below add a Type 3 dose record and a Type 4 dose-rate record at the event
        /// time. The ref arguments carry state between calls and belong to the caller's loop.
        /// </summary>
        private static void _DETECT_DOSE_ITEM(ref bool isFirst, ref double accumulated, ref bool startCollecting, ref DateTime? previousItemDate, System.Collections.Generic.ICollection<HistoryRecord> hlist, BrabeRen.HistoryEvent record, DateTime endDate, DateTime startDate)
        {
            double delta = _GET_DELTA(ref isFirst, ref accumulated, record);

            if (record.Time <= endDate && record.Time >= startDate)
            {
                byte type;
                DateTime date = record.Time;

                switch (record.Code)
                {
                    // The switch-off mark is placed one second before the event and the switch-on
                    // mark one second after. This keeps the service records apart from
                    // the dose records that share the event time.
                    case HistoryEventCode.Off: type = HistoryRecordType_Base.DEVICE_OFF; date = record.Time + new TimeSpan(0, 0, 0, -1); break;
                    // The DEVICE_ON record keeps the unshifted time. The one-second shift is
                    // passed to record.ChangeTime, and previousItemDate is read from record.Time
                    // after that call.
                    case HistoryEventCode.On: type = HistoryRecordType_Base.DEVICE_ON; date = record.Time; record.ChangeTime(record.Time + new TimeSpan(0, 0, 0, 1)); break;

                    // 255 marks an event that gets no service record here.
                    default: type = 255; break;
                }

                // service events
                if (type != 255)
                {

                    // Value holds the converted dose rate, and DeviceDose holds the converted
                    // running dose.
                    HistoryRecord srecord = new HistoryRecord
                                    {
                                        Channel = 0,
                                        DateTime = date,
                                        Type = type,
                                        ValueUnits = 0,
                                        DeviceDose = Converter.CONVERT(new UnitValue(record.Dose, UnitCode.i_Sv), UnitCode.u_Sv).Value,
                                        Value = Converter.CONVERT(new UnitValue(record.DoseRate, UnitCode.i_SvPerSecond), UnitCode.u_SvPerSecond).Value
                                    };

                    hlist.Add(srecord);
                }

                // Service, alarm, mode and acknowledgement codes are excluded, unlike in
                // GetHistory; codes such as Backround, Battery and DoseReset still produce dose
                // records.
                if (record.Code != HistoryEventCode.Unknown &&
                    record.Code != HistoryEventCode.AlertStopDe && record.Code != HistoryEventCode.AlertStopDer &&
                    record.Code != HistoryEventCode.Mode && record.Code != HistoryEventCode.DoseOvl && record.Code != HistoryEventCode.DoseRateOvl && record.Code != HistoryEventCode.DoseRateThreshold1 && record.Code != HistoryEventCode.DoseRateThreshold2 && record.Code != HistoryEventCode.DoseThreshold1 && record.Code != HistoryEventCode.DoseThreshold2 && record.Code != HistoryEventCode.Sound && record.Code != HistoryEventCode.Vibro && record.Code != HistoryEventCode.MaxDer && record.Code != HistoryEventCode.Error && record.Code != HistoryEventCode.Off && record.Code != HistoryEventCode.On)
                {
                    // DeviceDose is the running total; Value, set below, is the increment.
                    HistoryRecord drecord = new HistoryRecord { Channel = 2, DateTime = record.Time, Type = 3, ValueUnits = 2, DeviceDose = Converter.CONVERT(new UnitValue(record.Dose, UnitCode.i_Sv), UnitCode.u_Sv).Value };

                    // time for 0.01uSv is very close
                    // we need to set fake start date 
                    if (startCollecting)
                    {
                        // The first dose record in the window gets only the share of its delta
                        // that falls after startDate, spread evenly over the time since the
                        // previous event. With no previous event, or the same time, there is no
                        // span and the value is 0. Example: previous event 10:00:00, this one
                        // 10:10:00 and delta 6 give 0.01 per second; a startDate of 10:05:00 gives
                        // 300 s and a value of 3. A startDate before the previous event keeps the
                        // whole 6.
                        if (!previousItemDate.HasValue || (record.Time == previousItemDate.GetValueOrDefault()))
                        {
                            drecord.Value = 0.0;
                        }
                        else
                        {
                            var period = record.Time.Subtract(previousItemDate.Value);
                            double onesecondDose = (double)(delta / period.TotalSeconds);
                            // count from the start
                            var part = record.Time.Subtract(startDate);
                            // The share after startDate is at most the whole span.
                            drecord.Value = (Math.Min(part.TotalSeconds, period.TotalSeconds) * onesecondDose);
                        }
                        // Cleared only once a dose record is produced; in-range service events
                        // before it leave the proration pending.
                        startCollecting = false;
                    }
                    else
                    {
                        // Later records take the full rise since the previous event.
                        drecord.Value = delta;
                    }

                    hlist.Add(drecord);

                    hlist.Add(new HistoryRecord { Channel = 2, DateTime = record.Time, Type = 4, Value = Converter.CONVERT(new UnitValue(record.DoseRate, UnitCode.i_SvPerSecond), UnitCode.u_SvPerSecond).Value, ValueUnits = 8, DeviceDose = Converter.CONVERT(new UnitValue(record.Dose, UnitCode.i_Sv), UnitCode.u_Sv).Value });
                }
            }

            // Updated for every event, so the first in-range record measures its span
            // from the event before it.
            previousItemDate = record.Time;
        }

        /// <summary>
        /// A null endDate leaves the window open-ended through DateTime.MaxValue. Events are fed in
        /// the order GetEventsData returns them, and the deltas and the first record's proration
        /// depend on that order.
        /// </summary>
        public override List<HistoryRecord> GetDoseHistory(DeviceInfo deviceInfo, DateTime startDate, DateTime? endDate)
        {
            var events = GetEventsData(deviceInfo);
            var edt = (endDate != null) ? endDate.GetValueOrDefault() : DateTime.MaxValue;
            var list = new List<HistoryRecord>();
            double accumulated = 0;
            bool isFirst = true;
            bool startCollecting = true;
            DateTime? previousTime = null;

            foreach (var ev in events)
            {
                _DETECT_DOSE_ITEM(ref isFirst, ref accumulated, ref startCollecting, ref previousTime, list, ev, edt, startDate);
            }

            return list;
        }

        /// <summary>
        /// Builds the whole log with no date filter. For each event it may add a dose record and a
        /// dose-rate record, then an event record. The 1 ms fakeTimeSpan moves battery, switch-on
        /// and switch-off records off the event time. Dose values are raw deltas with no proration.
        /// </summary>
        public override List<HistoryRecord> GetHistory(DeviceInfo deviceInfo)
        {
            var events = GetEventsData(deviceInfo);
            var list = new List<HistoryRecord>();
            double accumulated = 0;
            bool isFirst = true;

            var fakeTimeSpan = new TimeSpan(0, 0, 0, 0, 1);

            foreach (var ev in events)
            {
                var delta = _GET_DELTA(ref isFirst, ref accumulated, ev);

                // Fewer codes are excluded than in _DETECT_DOSE_ITEM, so threshold, alert-stop and
                // Mode events also give dose and rate records here.
                if (
                    ev.Code != HistoryEventCode.Unknown &&
                    ev.Code != HistoryEventCode.DoseOvl && ev.Code != HistoryEventCode.DoseRateOvl && ev.Code != HistoryEventCode.Sound && ev.Code != HistoryEventCode.Vibro && ev.Code != HistoryEventCode.MaxDer && ev.Code != HistoryEventCode.Error && ev.Code != HistoryEventCode.Off && ev.Code != HistoryEventCode.On)
                {

                    var drecord = new HistoryRecord { Channel = 2, DateTime = ev.Time, Type = 3, ValueUnits = 2, Value = delta, DeviceDose = Converter.CONVERT(new UnitValue(ev.Dose, UnitCode.i_Sv), UnitCode.u_Sv).Value };

                    list.Add(drecord);

                    list.Add(new HistoryRecord { Channel = 2, DateTime = ev.Time, Type = 4, Value = Converter.CONVERT(new UnitValue(ev.DoseRate, UnitCode.i_SvPerSecond), UnitCode.u_SvPerSecond).Value, ValueUnits = 8, DeviceDose = Converter.CONVERT(new UnitValue(ev.Dose, UnitCode.i_Sv), UnitCode.u_Sv).Value });
                }

                // event
                HistoryRecord record = new HistoryRecord { Channel = 0, DateTime = ev.Time, DeviceDose = Converter.CONVERT(new UnitValue(ev.Dose, UnitCode.i_Sv), UnitCode.u_Sv).Value };

                // sometimes event have the same time as dose (event, dose, event)
                switch (ev.Code)
                {
                    case HistoryEventCode.Vibro: record.Type = HistoryRecordType.SET_VIBRO_ALARM; break;
                    // Background, threshold and overload records go on channel 2; the others stay
                    // on channel 0.
                    case HistoryEventCode.Backround: record.Type = HistoryRecordType.BACKGROUND; record.Channel = 2; break;
                    case HistoryEventCode.DoseThreshold1: record.Type = HistoryRecordType.DOSEALARM1_EXCESS; record.Channel = 2; break;
                    case HistoryEventCode.DoseThreshold2: record.Type = HistoryRecordType.DOSEALARM2_EXCESS; record.Channel = 2; break;
                    case HistoryEventCode.Sound: record.Type = HistoryRecordType.SET_SOUND_ALARM; break;
                    case HistoryEventCode.Error: record.Type = HistoryRecordType.DETECTOR_MALFUNCTION; break;
                    case HistoryEventCode.Battery: record.Type = HistoryRecordType.LOW_VOLTAGE; record.DateTime += fakeTimeSpan; break;
                    case HistoryEventCode.MaxDer: record.Type = HistoryRecordType.MANUAL_STATISTICS_RESET; break;
                    case HistoryEventCode.DoseOvl: record.Type = HistoryRecordType.OVERLOAD_DOSE; record.Channel = 2; break;
                    case HistoryEventCode.DoseRateOvl: record.Type = HistoryRecordType.OVERLOAD_RATE; record.Channel = 2; break;
                    case HistoryEventCode.DoseRateThreshold1: record.Type = HistoryRecordType.RATEALARM1_EXCESS; record.Channel = 2; break;
                    case HistoryEventCode.DoseRateThreshold2: record.Type = HistoryRecordType.RATEALARM2_EXCESS; record.Channel = 2; break;
                    case HistoryEventCode.DoseReset: record.Type = HistoryRecordType.RESET_DOSE; break;
                    case HistoryEventCode.AlertStopDe: record.Type = HistoryRecordType.DE_ALARM_ACKNOWLEDMENT; break;
                    case HistoryEventCode.AlertStopDer: record.Type = HistoryRecordType.DER_ALARM_ACKNOWLEDMENT; break;
                    // An ev.Info of 0 is recorded as measurement mode, and any other value as
                    // service mode.
                    case HistoryEventCode.Mode: record.Type = (ev.Info == 0) ? HistoryRecordType.SWITCH_MODES_MEASUREMENT : HistoryRecordType.SWITCH_MODES_SERVICE; break;
                    case HistoryEventCode.Off: record.Type = HistoryRecordType_Base.DEVICE_OFF; record.DateTime -= fakeTimeSpan; break;
                    case HistoryEventCode.On: record.Type = HistoryRecordType_Base.DEVICE_ON; record.DateTime += fakeTimeSpan; break;
                    // Unknown events get Type 0 and are still added. Only an event record whose
                    // Type is 6 after this switch is left out.
                    case HistoryEventCode.Unknown: record.Type = 0; break;
                }

                // dose typed records
                if (record.Type != 6)
                    list.Add(record);
            }

            return list;
        }

        /// <summary>
        /// Checks the device, reads the whole history and disconnects. The first GetDeviceHistory
        /// call passes true. While the result is null, the call is repeated with false until a list
        /// comes back. Any exception is reported as a history reading error.
        /// </summary>
        private IEnumerable<BrabeRen.HistoryEvent> GetEventsData(DeviceInfo deviceInfo)
        {
            this.CheckDevice(deviceInfo);

            Connect();

            IEnumerable<BrabeRen.HistoryEvent> res = new List<BrabeRen.HistoryEvent>();

            try
            {
                int eventsNumber;

                res = devExchange.GetDeviceHistory(serial, out eventsNumber, true);

                while (res == null)
                {
                    res = devExchange.GetDeviceHistory(serial, out eventsNumber, false);
                }
            }
            catch (Exception)
            {
                var ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("ErrorWhileReadingHistoryFromDevice", Culture));
                InvokeDataReadingError(ex);
                Disconnect();
                throw ex;
            }

            Disconnect();

            return res;
        }

        /// <summary>
        /// Sends the DeleteHistory command; a failure raises a writing error with the
        /// ErrorWhileClearingHistoryFromDevice message.
        /// </summary>
        public override void ClearHistory(DeviceInfo deviceInfo)
        {
            base.CheckDevice(deviceInfo);
            Connect();
            try
            {
                devExchange.SendDeviceCommand(serial, ParameterId.DeleteHistory);
            }
            catch (Exception)
            {
                var ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("ErrorWhileClearingHistoryFromDevice", Culture));
                InvokeDataWritingError(ex);
                Disconnect();
                throw ex;
            }
            Disconnect();
        }

        /// <summary>
        /// Skips CheckDevice and casts the byte straight to ParameterId; the value is sent as its
        /// ToString() text. Any failure, including a null parameterValue, is reported with the
        /// ConnectionIsNotInitialized message.
        /// </summary>
        public override void SetDeviceParameter(byte parameter, object parameterValue)
        {
            Connect();
            try
            {
                devExchange.SetDeviceParams(serial,
                                                new Dictionary<ParameterId, object>
                                                    {
                                                        {
                                                            (ParameterId)parameter, parameterValue.ToString()
                                                        }
                                                    });
            }
            catch (Exception)
            {
                var ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("ConnectionIsNotInitialized", Culture));
                InvokeDataWritingError(ex);

                Disconnect();

                throw ex;
            }
            Disconnect();
        }

        /// <summary>
        /// Throws only when _isPortInit is false; otherwise it returns null without contacting the
        /// device.
        /// </summary>
        public override object GetDeviceParameter(byte parameter)
        {
            if (!_isPortInit)
            {
                throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("ConnectionIsNotInitialized", Culture));
            }

            var res = (object)null;

            return res;
        }

        /// <summary>
        /// Exchange errors are rethrown unchanged after Disconnect, with no error event raised.
        /// </summary>
        public override void SetDeviceParameters(DeviceInfo deviceInfo, Dictionary<byte, object> parameters)
        {
            base.CheckDevice(deviceInfo);

            Connect();

            var dc = new Dictionary<ParameterId, object>();

            foreach (var pair in parameters)
            {
                // Each byte key is mapped by name: the ConfigureParams member with that value
                // names the ParameterId to use, and a key with no such member makes Enum.Parse
                // throw. Values are passed as they are, unlike in SetDeviceParameter.
                dc.Add((ParameterId)Enum.Parse(typeof(ParameterId), Enum.GetName(typeof(ConfigureParams), pair.Key)), pair.Value);
            }

            try
            {
                devExchange.SetDeviceParams(serial, dc);
            }
            catch (Exception)
            {
                Disconnect();
                throw;
            }

            Disconnect();
        }

        /// <summary>
        /// Always requests the eleven IDs in bg, whatever keys the caller passes.
        /// </summary>
        public override void GetDeviceParameters(DeviceInfo deviceInfo, ref Dictionary<byte, object> parameters)
        {
            base.CheckDevice(deviceInfo);
            Connect();

            // The keys are copied first because the loop writes back into the same dictionary.
            var bytestoget = new byte[parameters.Keys.Count];
            parameters.Keys.CopyTo(bytestoget, 0);

            var bg = new List<ParameterId> { ParameterId.DoseRateThr1, ParameterId.DoseRateThr2, ParameterId.DoseThr1,
                    ParameterId.DoseThr2, ParameterId.Volume, ParameterId.HistoryInterval,
                    ParameterId.Vibro, ParameterId.LED, ParameterId.HistoryIsLinear, ParameterId.HistoryType, ParameterId.HistoryDEDelta };

            try
            {
                var tmp = devExchange.GetDeviceParams(serial, bg);
                // Keys are matched to bg by position, not by value: the i-th key in the
                // dictionary's order receives tmp[bg[i]]. The caller's keys must therefore follow
                // bg's order and number at most eleven.
                for (int i = 0; i < bytestoget.Length; i++)
                {
                    parameters[bytestoget[i]] = tmp[bg[i]];
                }
            }
            catch (Exception)
            {
                Disconnect();
                throw;
            }

            Disconnect();
        }

        public override void SetDateTime(DeviceInfo deviceInfo, DateTime dTime)
        {
            base.CheckDevice(deviceInfo);
            Connect();
            try
            {
                devExchange.SetDeviceTime(serial, dTime);
            }
            catch (Exception)
            {
                var ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableToSetDeviceDatetime", Culture));
                InvokeDataWritingError(ex);
                Disconnect();
                throw ex;
            }
            Disconnect();
        }

        /// <summary>
        /// Failures are reported with the same UnableToSetDeviceDatetime message and writing-error
        /// event as SetDateTime.
        /// </summary>
        public override DateTime? GetDateTime(DeviceInfo deviceInfo)
        {
            base.CheckDevice(deviceInfo);
            Connect();
            DateTime? dt = null;
            try
            {
                dt = devExchange.GetDeviceTime(serial);
            }
            catch (Exception)
            {
                var ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableToSetDeviceDatetime", Culture));
                InvokeDataWritingError(ex);
                Disconnect();
                throw ex;
            }
            Disconnect();
            return dt;
        }
        /// <summary>
        /// Reads the DesVal parameter, which must unbox as a double, and converts it from
        /// UnitCode.i_Sv to UnitCode.u_Sv.
        /// </summary>
        public override double GetDose(DeviceInfo deviceInfo)
        {
            base.CheckDevice(deviceInfo);
            Connect();
            double res = 0;
            try
            {
                var result = devExchange.GetDeviceParams(serial, new List<ParameterId>
                {
                               ParameterId.DesVal
                });

                res = Converter.CONVERT(new UnitValue((double)result[ParameterId.DesVal], UnitCode.i_Sv), UnitCode.u_Sv).Value;
            }
            catch (Exception)
            {
                var ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableGetDoseFromDevice", Culture));
                InvokeDataReadingError(ex);
                Disconnect();
                throw ex;
            }
            Disconnect();
            return res;
        }

        /// <summary>
        /// Truncates toward zero at five decimals: 1.234567 becomes 123456.7, then 123456, then
        /// 1.23456.
        /// </summary>
        public override double GetAttachDeviceDose(DeviceInfo deviceInfo)
        {
            double val = this.GetDose(deviceInfo);
            return Math.Truncate(val*100000)/100000;
        }

        /// <summary>
        /// Sends the ResetDose command; a failure reuses the ErrorWhileClearingHistoryFromDevice
        /// message.
        /// </summary>
        public override void ResetDose(DeviceInfo deviceInfo)
        {
            base.CheckDevice(deviceInfo);
            Connect();
            try
            {
                devExchange.SendDeviceCommand(serial, ParameterId.ResetDose);
            }
            catch (Exception)
            {
                var ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("ErrorWhileClearingHistoryFromDevice", Culture));
                InvokeDataWritingError(ex);
                Disconnect();
                throw ex;
            }
            Disconnect();
        }

        public override bool IsTurnOffAvailable
        {
            get { return false; }
        }

        /// <summary>
        /// Raises a configuration reading error with the UnableToGetDeviceConfigurationParameter
        /// message, then throws it.
        /// </summary>
        private void ConfigReadingError()
        {
            var exnc = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableToGetDeviceConfigurationParameter", Culture));

            this.InvokeDataReadingError(exnc);

            throw exnc;
        }

        /// <summary>
        /// Sends no command to the device: it only checks it, connects and disconnects, matching
        /// IsTurnOffAvailable being false.
        /// </summary>
        public override void TurnOff(DeviceInfo deviceInfo)
        {
            base.CheckDevice(deviceInfo);
            Connect();
            Disconnect();
        }

        /// <summary>
        /// Requests the allowed ranges for the four thresholds, HistoryInterval and HistoryDEDelta.
        /// It does not check the device or wrap the call in Connect and Disconnect, and exceptions
        /// propagate unchanged.
        /// </summary>
        public Dictionary<BrabeRen.ParameterId, BrabeRen.DeviceParamRange> GetRanges()
        {
            var bv = new List<ParameterId> { ParameterId.DoseRateThr1, ParameterId.DoseRateThr2, ParameterId.DoseThr1,
                    ParameterId.DoseThr2, ParameterId.HistoryInterval,
                    ParameterId.HistoryDEDelta };

            try
            {
                return devExchange.GetDeviceParamsRange(serial, bv);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
