/*
 * Wraps the static PM1610wrap.DeviceDrv driver so a PM1211 device can be used through the
 * ADeviceConnection contract. Each public operation that takes a DeviceInfo follows the same
 * pattern: it calls CheckDevice and Connect, runs one or more driver calls, and then calls
 * Disconnect. On a driver failure it raises the matching base-class error event, closes the port,
 * and throws. The _isPortInit flag is the state these methods share: Connect does nothing while it
 * is set, Disconnect clears it, and the single-parameter get and set methods refuse to run without
 * it. History reads turn the device's cumulative dose counter into per-record increments and
 * HistoryRecord lists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RDTShared;

namespace PM1211
{
    class DeviceConnection : ADeviceConnection
    {
       
        /// <summary>
        /// True from a successful InitPort in Connect until the next Disconnect. Connect checks it
        /// to skip a second open, and SetDeviceParameter and GetDeviceParameter need it set.
        /// </summary>
        private bool _isPortInit = false;

        /// <summary>
        /// The connection info as this module's type (set by the device class).
        /// </summary>
        private new ConnectionInfo ConnectionInfo
        {
            // Hides the base property so this class can reach ComPort and BoundRate. The cast
            // throws InvalidCastException if the base object is of another type.
            get { return (ConnectionInfo)base.ConnectionInfo; }
        }

        /// <summary>
        /// Инициализация устройства.
        /// </summary>
        /// <param name="comPort">Имя порта устройства.</param>
        /// <param name="boundRate">Скорость порта устройства.</param>
        public void Connect(string comPort, uint boundRate) 
        {
            // An already open port makes this a silent no-op, and no second Connected event is
            // raised. Because of this, when an operation runs while the port is already open, its
            // closing Disconnect still shuts the port.
            if (_isPortInit) return;

            PM1610wrap.DeviceDrv.SetLogFileName("PM1211_drv.log");

            // A null name asks the driver for the first port it finds. The parameterless Connect
            // always passes null, so every operation in this class re-detects the port and
            // overwrites the stored ComPort.
            ConnectionInfo.ComPort = comPort != null ? comPort : PM1610wrap.DeviceDrv.GetFirstPort();

            // An empty string from the driver means no device was found. The error event is raised
            // and the exception thrown before any port is opened, so _isPortInit stays false.
            if (ConnectionInfo.ComPort == String.Empty)
            {
                Exception ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("CantFindDeviceOnAvailablePorts", Culture));
                InvokeConnectionError(ex);
                throw ex;
            }

            // Zero keeps the baud rate already stored in ConnectionInfo. The parameterless
            // overload always passes zero.
            if (boundRate > 0)
                ConnectionInfo.BoundRate = boundRate;

            // The flag takes the driver's result directly. A failed init leaves it false, so a
            // later Connect tries the whole sequence again.
            _isPortInit = PM1610wrap.DeviceDrv.InitPort(ConnectionInfo.ComPort, ConnectionInfo.BoundRate);

            if (!_isPortInit)
            {
                Exception ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("CantIntializePort", Culture) + " <" + ConnectionInfo.ComPort + ">");
                InvokeConnectionError(ex);
                throw ex;
            }

            // Connected is raised only after the port is open.
            InvokeConnected(null);
        }

        public override void Connect()
        {
            // Auto-detects the port and keeps the stored baud rate; every operation below connects
            // through this overload.
            Connect(null, 0);
        }

        /// <summary>
        /// Отключиться от устройства.
        /// </summary>
        public override void Disconnect()
        {
            // ClosePort runs only for an open port. The Disconnected event is raised on every
            // call, even when nothing was open.
            if (_isPortInit)
            {
                PM1610wrap.DeviceDrv.ClosePort();
                _isPortInit = false;
            }
            
            InvokeDisonnected(null);
        }

        /// <summary>
        /// Поиск устройства.
        /// </summary>
        /// <returns>Подключенное устройство.</returns>
        public override DeviceInfo FindDevice()
        {
            // Opens the port itself, so FindDevice needs no prior Connect. If Connect fails, it
            // throws before any device read.
            Connect();
            
            if (!_isPortInit)
                throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("PortIsNotConnected", Culture));

            int serialNumber;

            // Each of the three identity reads follows the same rule on failure: raise
            // DataReadingError, close the port, throw. The first failing read stops the sequence.
            if (!PM1610wrap.DeviceDrv.GetDeviceID(out serialNumber))
            {
                Exception ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("CantGetDeviceNumber", Culture));
                InvokeDataReadingError(ex);
                Disconnect();
                throw ex;
            }

            string firmwareVersion;

            DateTime mdate;
            // The || short-circuits, so the CRC is read only after the version read succeeds, and
            // a failure of either gives the same firmware-version error. On success the string
            // becomes the version, a space, "crc=" and the CRC; for example, version V and CRC C
            // give "V crc=C".
            if (!PM1610wrap.DeviceDrv.GetDeviceVersion(out firmwareVersion) || !PM1610wrap.DeviceDrv.GetDeviceCrc(out string crc))
            {
                Exception ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("CantGetFirmwareVersion", Culture));
                InvokeDataReadingError(ex);
                Disconnect();
                throw ex;
            }
            else firmwareVersion += $" crc={crc}";
            if (!PM1610wrap.DeviceDrv.GetManufactureDate(out mdate))
            {
                Exception ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("CantGetDeviceManufactureDate", Culture));
                InvokeDataReadingError(ex);
                Disconnect();
                throw ex;
            }

            // Built only after all three reads succeeded.
            DeviceInfo info = new DeviceInfo{
                SerialNumber = serialNumber,
                FirmwareVersion = firmwareVersion,
                ManufacturedDate = mdate,
            };

            // The port is closed before returning, so FindDevice leaves no open connection behind.
            Disconnect();

            return info;
        }

        /// <summary>
        /// Turns the device's cumulative dose reading into the increment since the previous record.
        /// After every call, accumulated equals the record's ev_Dose, provided it started at 0. The
        /// first record returns 0. When the reading falls below accumulated, the counter is taken
        /// as restarted and the whole new reading is the increment. Example: readings 100, 150, 30
        /// give 0, 50, 30. Values stay in driver units; callers divide by 1000.
        /// </summary>
        private static double _GET_DELTA(ref bool isFirst, ref double accumulated, PM1610wrap.DeviceDrv.CEventData record) {
            double dif = 0;
            if (isFirst) {
                isFirst = false;
                accumulated += record.ev_Dose;
            } else {
                if (accumulated > record.ev_Dose) {
                    dif = record.ev_Dose;
                    accumulated = 0;
                } else {
                    dif = record.ev_Dose - accumulated;
                }
                accumulated += dif;
            }

            return dif;
        }

        /// <summary>
        /// Handles one driver record for GetDoseHistory. The increment is computed for every
        /// record, even those outside the range, so the cumulative counter is tracked across the
        /// whole history. Only records with startDate &lt;= time &lt;= endDate (both ends
        /// inclusive) produce output. The four ref values carry state from one record to the next,
        /// so records must be passed in the driver's order.
        /// </summary>
        private static void _DETECT_DOSE_ITEM(ref bool isFirst, ref double accumulated, ref bool startCollecting, ref DateTime? previousItemDate, ICollection<HistoryRecord> hlist, PM1610wrap.DeviceDrv.CEventData record, DateTime endDate, DateTime startDate) {
            double dif = _GET_DELTA(ref isFirst, ref accumulated, record);

            if (record.ev_DateTime <= endDate && record.ev_DateTime >= startDate) {
                byte type;
                DateTime mapTime = record.ev_DateTime;

                switch (record.ev_Code) {
                case PM1610wrap.DeviceDrv.EVENTTYPE.LowVoltage: 
                    // LowVoltage, USBStop and USBStart map to types 102, 100 and 101. The
                    // shifted mapTime puts a USBStart one second before the dose records at the
                    // same timestamp. The ev_DoseTime changes only touch this local copy and are
                    // not read again here.
                    type = 102;
                    mapTime = record.ev_DateTime;
                    record.ev_DoseTime += new TimeSpan(0,0,0,1);
                    break;
                case PM1610wrap.DeviceDrv.EVENTTYPE.USBStop: 
                    type = 100;
                    mapTime = record.ev_DateTime;
                    record.ev_DoseTime += new TimeSpan(0,0,0,1);
                    break;
                case PM1610wrap.DeviceDrv.EVENTTYPE.USBStart: 
                    type = 101;
                    mapTime = record.ev_DateTime - new TimeSpan(0,0,0,1);
                    break;
                default:
                    // 255 marks a code that gets no event item; such records can still add dose
                    // and rate records below.
                    type = 255;
                    break;
                }

                // Event items go on channel 0 with ValueUnits 0. They carry the device's dose
                // reading but set no Value.
                if (type != 255) {
                    hlist.Add(new HistoryRecord() {
                        Channel = 0,
                        DateTime = mapTime,
                        Type = type,
                        ValueUnits = 0,
                        DeviceDose = record.ev_Dose / 1000.0,
                    });
                }

                // USBStop and HistoryWipe records carry no dose or rate entry; every other code,
                // including unmapped ones, adds one dose and one rate record on channel 2.
                if (record.ev_Code != PM1610wrap.DeviceDrv.EVENTTYPE.USBStop && record.ev_Code != PM1610wrap.DeviceDrv.EVENTTYPE.HistoryWipe) {
                    HistoryRecord dose = new HistoryRecord() {
                        Channel = 2,
                        DateTime = record.ev_DateTime,
                        Type = 3,
                        ValueUnits = 2,
                        DeviceDose = record.ev_Dose / 1000.0,
                    };
                    // The first dose record in the range is scaled to cover only the part after
                    // startDate. The increment is spread evenly over the gap since the previous
                    // record, then multiplied by the seconds from startDate. Example: an increment
                    // of 600 over 600 s, with the record 120 s after startDate, gives 120. With no
                    // earlier record, or the same timestamp, the value is 0.
                    if (startCollecting) {
                        if (previousItemDate == null || record.ev_DateTime == previousItemDate) {
                            dose.Value = 0.0;
                        } else {
                            TimeSpan delta = record.ev_DateTime - previousItemDate.Value;
                            double velocity = dif / delta.TotalSeconds;
                            TimeSpan startDelta = record.ev_DateTime - startDate;
                            // If startDate lies before the previous record, Min picks the full gap
                            // and the whole increment is kept.
                            dose.Value = Math.Min(startDelta.TotalSeconds, delta.TotalSeconds) * velocity;
                        }
                        // Cleared after the first dose record in the range, so every later dose
                        // record uses the plain increment.
                        startCollecting = false;
                    } else {
                        dose.Value = dif;
                    }
                    // Applied on both branches, so Value ends in the same units as DeviceDose.
                    dose.Value /= 1000.0;
                    hlist.Add(dose);

                    // The rate record shares the dose record's timestamp: type 4, units 8, rate
                    // scaled by 1000 like the dose.
                    hlist.Add(new HistoryRecord() {
                        Channel = 2,
                        DateTime = record.ev_DateTime,
                        Type = 4,
                        Value = record.ev_Rate / 1000.0,
                        ValueUnits = 8,
                        DeviceDose = record.ev_Dose / 1000.0,
                    });
                }
            }
            // Every record updates previousItemDate, so the first in-range record is scaled from
            // the record just before it.
            previousItemDate = record.ev_DateTime;
        }

        /// <summary>
        /// Reads the full history through GetEventsData, which opens and closes the port. It then
        /// filters and converts the records offline. A null endDate becomes DateTime.MaxValue, so
        /// there is no upper bound.
        /// </summary>
        public override List<HistoryRecord> GetDoseHistory(DeviceInfo deviceInfo, DateTime startDate, DateTime? endDate) {
            List<PM1610wrap.DeviceDrv.CEventData> events = GetEventsData(deviceInfo);
            DateTime endDateValue = endDate ?? DateTime.MaxValue;

            List<HistoryRecord> hlist = new List<HistoryRecord>();

            // Starts at 0 so that _GET_DELTA leaves it equal to the first record's reading.
            double accumulated = 0;

            bool isFirst = true;
            DateTime? previousItemDate = null;
            // True until the first in-range dose record has been scaled from startDate.
            bool startCollecting = true;

            foreach (PM1610wrap.DeviceDrv.CEventData record in events) {
                _DETECT_DOSE_ITEM(ref isFirst, ref accumulated, ref startCollecting, ref previousItemDate, hlist, record, endDateValue, startDate);
            }
            return hlist;
        }
        /// <summary>
        /// Получить записи истории.
        /// </summary>
        /// <returns>Записи истории устройства.</returns>
        public override List<HistoryRecord> GetHistory(DeviceInfo deviceInfo)
        {
            // Converts every record with no date filter. Each one gives a dose record and a rate
            // record on channel 2, then an event item on channel 0 or 2 whose type follows the
            // driver code.
            List<PM1610wrap.DeviceDrv.CEventData> events = GetEventsData(deviceInfo);

            List<HistoryRecord> hlist = new List<HistoryRecord>();

            double accumulated = 0;

            bool isFirst = true;
            // A one millisecond shift orders event items around the dose records that share their
            // timestamp: USB stop and low voltage items come just after, and a USB start item comes just
            // before.
            TimeSpan timeOneMsec = new TimeSpan(0,0,0,0,1);

            foreach (PM1610wrap.DeviceDrv.CEventData record in events)
            { 

                // The same increment rule as GetDoseHistory, so the first record's dose Value is
                // 0.
                double dif = _GET_DELTA(ref isFirst, ref accumulated, record);

                hlist.Add(new HistoryRecord()
                {
                    Channel = 2,
                    DateTime = record.ev_DateTime,
                    Type = 3,
                    ValueUnits = 2,
                    Value = dif / 1000,// mrem
                    DeviceDose = record.ev_Dose / 1000, //mrem
                });

                hlist.Add(new HistoryRecord()
                {
                    Channel = 2,
                    DateTime = record.ev_DateTime,
                    Type = 4,
                    Value = record.ev_Rate / 1000.0, // mr/h
                    ValueUnits = 8,
                    DeviceDose = record.ev_Dose / 1000, //mrem
                });


                // Starts on channel 0. The background, alarm and overload codes below move it to
                // channel 2.
                HistoryRecord item = new HistoryRecord()
                {
                    Channel = 0,
                    DateTime = record.ev_DateTime,
                    DeviceDose = record.ev_Dose / 1000, //mrem
                };

                switch (record.ev_Code)
                {
                    case PM1610wrap.DeviceDrv.EVENTTYPE.Background:
                        item.Type = HistoryRecordType.BACKGROUND;
                        item.Channel = 2;
                        break;
                    case PM1610wrap.DeviceDrv.EVENTTYPE.DeviceReset:
                        item.Type = HistoryRecordType.DEVICE_RESET;
                        break;
                    case PM1610wrap.DeviceDrv.EVENTTYPE.DoseAlarm1_Excess:
                        item.Type = HistoryRecordType.DOSEALARM1_EXCESS;
                        item.Channel = 2;
                        break;
                    case PM1610wrap.DeviceDrv.EVENTTYPE.DoseAlarm2_Excess:
                        item.Type = HistoryRecordType.DOSEALARM2_EXCESS;
                        item.Channel = 2;
                        break;
                    case PM1610wrap.DeviceDrv.EVENTTYPE.HistoryWipe:
                        item.Type = HistoryRecordType.HISTORY_WIPE;
                        break;
                    case PM1610wrap.DeviceDrv.EVENTTYPE.LowVoltage:
                        item.Type = HistoryRecordType.LOW_VOLTAGE;
                        item.DateTime += timeOneMsec;
                        break;
                    case PM1610wrap.DeviceDrv.EVENTTYPE.OverloadRate:
                        item.Type = HistoryRecordType.OVERLOAD_RATE;
                        item.Channel = 2;
                        break;
                    case PM1610wrap.DeviceDrv.EVENTTYPE.RateAlarm1_Descent:
                        item.Type = HistoryRecordType.RATEALARM1_DESCENT;
                        item.Channel = 2;
                        break;
                    case PM1610wrap.DeviceDrv.EVENTTYPE.RateAlarm1_Excess:
                        item.Type = HistoryRecordType.RATEALARM1_EXCESS;
                        item.Channel = 2;
                        break;
                    case PM1610wrap.DeviceDrv.EVENTTYPE.RateAlarm2_Descent:
                        item.Type = HistoryRecordType.RATEALARM2_DESCENT;
                        item.Channel = 2;
                        break;
                    case PM1610wrap.DeviceDrv.EVENTTYPE.RateAlarm2_Excess:
                        item.Type = HistoryRecordType.RATEALARM2_EXCESS;
                        item.Channel = 2;
                        break;
                    case PM1610wrap.DeviceDrv.EVENTTYPE.ResetDose:
                        item.Type = HistoryRecordType.RESET_DOSE;
                        break;
                    case PM1610wrap.DeviceDrv.EVENTTYPE.SetDoseAlarm1:
                        item.Type = HistoryRecordType.SET_DOSE_ALARM1;
                        break;
                    case PM1610wrap.DeviceDrv.EVENTTYPE.SetDoseAlarm2:
                        item.Type = HistoryRecordType.SET_DOSE_ALARM2;
                        break;
                    case PM1610wrap.DeviceDrv.EVENTTYPE.SetTime:
                        item.Type = HistoryRecordType.SET_TIME;
                        break;
                    case PM1610wrap.DeviceDrv.EVENTTYPE.USBStop:
                        item.Type = 100;
                        item.DateTime += timeOneMsec;
                        break;
                    case PM1610wrap.DeviceDrv.EVENTTYPE.USBStart:
                        item.Type = 101;
                        item.DateTime -= timeOneMsec;
                        break;
                }

                // Background records are already covered by the dose and rate entries, so the type
                // 6 item is dropped.
                if (item.Type != 6) // filter event interval item
                    hlist.Add(item);
            }

            return hlist;
        }

        /// <summary>
        /// Returns the raw driver records and leaves the port closed. CheckDevice runs before any
        /// port is opened.
        /// </summary>
        private List<PM1610wrap.DeviceDrv.CEventData> GetEventsData(DeviceInfo deviceInfo) {
            CheckDevice(deviceInfo);
            Connect();

            int cnt;

            // A failed count read raises DataReadingError, closes the port and throws before any
            // records are fetched.
            if (!PM1610wrap.DeviceDrv.GetHistoryCount(out cnt))
            {
                Exception ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("ErrorWhileGettingHistoryCount", Culture));
                InvokeDataReadingError(ex);
                Disconnect();
                throw ex;
            }
            List<PM1610wrap.DeviceDrv.CEventData> records;

            // Requests records from index 0 up to cnt; cnt is passed by ref, so the driver can
            // change it.
            PM1610wrap.DeviceDrv.GetHistory(0, ref cnt, out records);

            // The port closes before any conversion, so callers process the records after the
            // device is released.
            Disconnect();

            return records;
        }
        /// <summary>
        /// Очистить историю в устройстве.
        /// </summary>
        public override void ClearHistory(DeviceInfo deviceInfo)
        {
            // Same open, act, close pattern. A failed clear is reported as a writing error, and
            // the port is closed before the throw.
            CheckDevice(deviceInfo);
            Connect();

            if (!PM1610wrap.DeviceDrv.ClearHistory())
            {
                Exception ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("ErrorWhileClearingHistoryFromDevice", Culture));
                InvokeDataWritingError(ex);
                Disconnect();
                throw ex;
            }

            Disconnect();
        }
        /// <summary>
        /// Установить параметры устроства.
        /// </summary>
        public override void SetDeviceParameter(byte parameter, object parameterValue)
        {
            // Does not open the port itself. It must run between Connect and Disconnect, as
            // SetDeviceParameters arranges.
            if (!_isPortInit)
                throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("ConnectionIsNotInitialized", Culture));

            // A parameter code not listed here is ignored without error. The casts throw
            // InvalidCastException when the boxed value has another type. For example, HistoryMode
            // needs a boxed int exactly, and the lock settings need a boxed bool.
            switch (parameter)
            {
                case (byte)DeviceParameter.DERThreshFirst:
                    PM1610wrap.DeviceDrv.SetDERThreshValue(1, Convert.ToDouble(parameterValue));
                    break;
                case (byte)DeviceParameter.DERThreshSecond:
                    PM1610wrap.DeviceDrv.SetDERThreshValue(2, Convert.ToDouble(parameterValue));
                    break;
                case (byte)DeviceParameter.DEThreshFirst:
                    PM1610wrap.DeviceDrv.SetDEThreshValue(1, Convert.ToDouble(parameterValue));
                    break;
                case (byte)DeviceParameter.DEThreshSecond:
                    PM1610wrap.DeviceDrv.SetDEThreshValue(2, Convert.ToDouble(parameterValue));
                    break;
                case (byte)DeviceParameter.HistoryStep:
                    // The value is a number of minutes; for example, 5 becomes a five-minute step.
                    PM1610wrap.DeviceDrv.SetHistoryStep(TimeSpan.FromMinutes(Convert.ToDouble(parameterValue)));
                    break;
                case (byte)DeviceParameter.MeasUnits:
                    PM1610wrap.DeviceDrv.SetMeasUnits((bool)parameterValue);
                    break;
                case (byte)DeviceParameter.HistoryMode:
                    PM1610wrap.DeviceDrv.SetHistoryMode((int)parameterValue);
                    break;
                case (byte)DeviceParameter.LockReset:
                    // Each lock uses its own bit, 1, 2, 4 or 8, which is also passed as the second
                    // argument. True sends that bit and false sends 0; for example, LockMemView
                    // true calls SetLocks(4, 4).
                    PM1610wrap.DeviceDrv.SetLocks((byte)((bool)parameterValue ? 1 : 0), 1);
                    break;
                case (byte)DeviceParameter.LockOffOn:
                    PM1610wrap.DeviceDrv.SetLocks((byte)((bool)parameterValue ? 2 : 0), 2);
                    break;
                case (byte)DeviceParameter.LockMemView:
                    PM1610wrap.DeviceDrv.SetLocks((byte)((bool)parameterValue ? 4 : 0), 4);
                    break;
                case (byte)DeviceParameter.LockMemEvent:
                    PM1610wrap.DeviceDrv.SetLocks((byte)((bool)parameterValue ? 8 : 0), 8);
                    break;
            }
        }

        /// <summary>
        /// Получить параметры устроства.
        /// </summary>
        /// <returns>Параметры.</returns>
        public override object GetDeviceParameter(byte parameter)
        {
            // Like SetDeviceParameter, it needs the port already open.
            if (!_isPortInit)
                throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("ConnectionIsNotInitialized", Culture));

            object result = null;
            double dretval;
            bool bretval;
            byte ucretval;
            TimeSpan tretval = default(TimeSpan);
            bool rretval;
            int iretval;

            // A failed read calls ConfigReadingError, which always throws, so the result line
            // after it is reached only on success. An unlisted parameter code returns null.
            switch (parameter)
            {
                case (byte)DeviceParameter.DERThreshFirst:
                    if (!PM1610wrap.DeviceDrv.GetDERThreshValue(1, out dretval))
                        ConfigReadingError();
                    result = dretval;
                    break;
                case (byte)DeviceParameter.DERThreshOffOn:
                    // The OffOn parameters always report true and never ask the device.
                    bretval = true;
                    result = bretval;
                    break;
                case (byte)DeviceParameter.DERThreshSecond:
                    if (!PM1610wrap.DeviceDrv.GetDERThreshValue(2, out dretval))
                        ConfigReadingError();
                    result = dretval;
                    break;
                case (byte)DeviceParameter.DERThreshSecondOffOn:
                    bretval = true;
                    result = bretval;
                    break;
                case (byte)DeviceParameter.DEThreshFirst:
                    if (!PM1610wrap.DeviceDrv.GetDEThreshValue(1, out dretval))
                        ConfigReadingError();
                    result = dretval;
                    break;
                case (byte)DeviceParameter.DEThreshOffOn:
                    bretval = true;
                    result = bretval;
                    break;
                case (byte)DeviceParameter.DEThreshSecond:
                    if (!PM1610wrap.DeviceDrv.GetDEThreshValue(2, out dretval))
                        ConfigReadingError();
                    result = dretval;
                    break;
                case (byte)DeviceParameter.DEThreshSecondOffOn:
                    bretval = true;
                    result = bretval;
                    break;
                case (byte)DeviceParameter.HistoryStep:
                    if (!PM1610wrap.DeviceDrv.GetHistoryStep(out tretval))
                        ConfigReadingError();
                    // Truncated to whole minutes; for example, a 90-second step returns 1.
                    result = (Int32)tretval.TotalMinutes;
                    break;
                case (byte)DeviceParameter.MeasUnits:
                    if (!PM1610wrap.DeviceDrv.GetMeasUnits(out rretval))
                        ConfigReadingError();
                    result = rretval;
                    break;
                case (byte)DeviceParameter.HistoryMode:
                    if (!PM1610wrap.DeviceDrv.GetHistoryMode(out iretval))
                        ConfigReadingError();
                    result = iretval;
                    break;
                case (byte)DeviceParameter.LockReset:
                    // Any nonzero byte for the given lock bit reads as true.
                    PM1610wrap.DeviceDrv.GetLocks(out ucretval, 1);
                    result = (ucretval > 0);
                    break;
                case (byte)DeviceParameter.LockOffOn:
                    PM1610wrap.DeviceDrv.GetLocks(out ucretval, 2);
                    result = (ucretval > 0);
                    break;
                case (byte)DeviceParameter.LockMemView:
                    PM1610wrap.DeviceDrv.GetLocks(out ucretval, 4);
                    result = (ucretval > 0);
                    break;
                case (byte)DeviceParameter.LockMemEvent:
                    PM1610wrap.DeviceDrv.GetLocks(out ucretval, 8);
                    result = (ucretval > 0);
                    break;
            }

            return result;
        }

        public override void SetDeviceParameters(DeviceInfo deviceInfo, Dictionary<byte, object> parameters)
        {
            // Opens the port once for the whole batch. Parameters are written in dictionary order.
            CheckDevice(deviceInfo);
            Connect();

            foreach (KeyValuePair<byte, object> parameter in parameters)
            {
                try
                {
                    SetDeviceParameter(parameter.Key, parameter.Value);
                }
                catch (Exception)
                {
                    // Closes the port before rethrowing the original exception. Settings written
                    // before the failing one stay on the device.
                    Disconnect();
                    throw;
                }
            }

            Disconnect();
        }

        public override void GetDeviceParameters(DeviceInfo deviceInfo, ref Dictionary<byte, object> parameters)
        {
            CheckDevice(deviceInfo);
            Connect();

            // The keys are copied first so the loop never enumerates Keys while it writes to the
            // dictionary. Only the values of the passed dictionary change; its keys stay the same.
            byte[] keys = new byte[parameters.Keys.Count];
            parameters.Keys.CopyTo(keys, 0);

            for (int i = 0; i < keys.Length; i++)
            {
                try
                {
                    parameters[keys[i]] = GetDeviceParameter(keys[i]);
                }
                catch (Exception)
                {
                    // Closes the port, then rethrows. ConfigReadingError does not disconnect, so
                    // this catch is where the port gets closed after a read failure.
                    Disconnect();
                    throw;
                }
            }

            Disconnect();
        }

        public override void SetDateTime(DeviceInfo deviceInfo, DateTime dateTime)
        {
            CheckDevice(deviceInfo);
            Connect();
            // Sends only time-zone data to the device. The first pair is the zone's standard
            // offset; the second is the extra daylight-saving shift now in effect. Example: a zone
            // with a +2:00 base that is now at +3:00 sends 2, 0, 1, 0. For negative offsets, both
            // hours and minutes come out negative.
            TimeZoneInfo localZone = TimeZoneInfo.Local;
            TimeSpan baseOffSet = localZone.BaseUtcOffset;
            TimeSpan dstOfSet = localZone.GetUtcOffset(DateTime.UtcNow) - baseOffSet;
            
            if (!PM1610wrap.DeviceDrv.SetDeviceTime(baseOffSet.Hours, baseOffSet.Minutes, dstOfSet.Hours, dstOfSet.Minutes))
            {
                Exception ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableToSetDeviceDatetime", Culture));
                InvokeDataWritingError(ex);
                Disconnect();
                throw ex;
            }

            Disconnect();
        }

        public override DateTime? GetDateTime(DeviceInfo deviceInfo)
        {
            CheckDevice(deviceInfo);
            Connect();
            
            DateTime d;
            Int32 tzh;
            Int32 tzm;
            Int32 dzh;
            Int32 dzm;

            // Only the date and time are returned; the four time-zone values read back are
            // dropped.
            if (!PM1610wrap.DeviceDrv.GetDeviceTime(out d, out tzh, out tzm, out dzh, out dzm))
            {
                Exception ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableToSetDeviceDatetime", Culture));
                InvokeDataWritingError(ex);
                Disconnect();
                throw ex;
            }

            Disconnect();
            return d;
        }

        public override double GetDose(DeviceInfo deviceInfo)
        {
            CheckDevice(deviceInfo);
            Connect();

            double dose;
            TimeSpan tspan;

            // Only the dose is returned; the TimeSpan read with it is dropped.
            if (!PM1610wrap.DeviceDrv.GetDose(out dose, out tspan))
            {
                Exception ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableGetDoseFromDevice", Culture));
                InvokeDataReadingError(ex);
                Disconnect();
                throw ex;
            }

            Disconnect();
            return dose;
        }

        public override double GetAttachDeviceDose(DeviceInfo deviceInfo)
        {
            double deviceDose = GetDose(deviceInfo);
            // Truncates toward zero to five decimal places; for example, 0.1234567 becomes
            // 0.12345. This goes through GetDose, so it opens and closes the port too.
            return Math.Truncate(deviceDose * 100000) / 100000D;
        }

        public override void ResetDose(DeviceInfo deviceInfo)
        {
            CheckDevice(deviceInfo);
            Connect();

            if (!PM1610wrap.DeviceDrv.ResetDose())
            {
                Exception ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableResetDoseInDevice", Culture));
                InvokeDataWritingError(ex);
                Disconnect();
                throw ex;
            }

            Disconnect();
        }

        public override bool IsTurnOffAvailable {
            // Always true, since TurnOff below is supported for this device.
            get { return true; }
        }

        /// <summary>
        /// Raises DataReadingError and throws but does not close the port; the calling batch method
        /// handles that.
        /// </summary>
        private void ConfigReadingError() {
            Exception ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableToGetDeviceConfigurationParameter", Culture));
            InvokeDataReadingError(ex);
            throw ex;
        }

        public override void TurnOff(DeviceInfo deviceInfo) {
            CheckDevice(deviceInfo);
            Connect();

            // Same pattern as ResetDose: a failed power-off raises a writing error, closes the
            // port and throws.
            if (!PM1610wrap.DeviceDrv.TurnOff()) {
                Exception ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableResetDoseInDevice", Culture));
                InvokeDataWritingError(ex);
                Disconnect();
                throw ex;
            }

            Disconnect();
        }

    }
}
