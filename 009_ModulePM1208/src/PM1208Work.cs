/*
 * Talks to a dosimeter through an IrDA driver. It builds each command from a fixed prefix, the
 * argument bytes and a command byte, then turns the mostly BCD-packed answers into parameters,
 * dose values and history records. Reads use a parameter cache (_par) that is filled once and
 * refreshed by some writes from the device's answer. Edits go into a pending copy (_newPar)
 * between BeginParamEditting and EndParamEditting, and EndParamEditting sends them. GetHistory
 * reads record packets, checks each record's checksum, sorts the records by date and expands each
 * one into rate, dose-delta and event records.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using RDTShared;
using IrDA;
using System.IO;
using RDTShared.Properties;

namespace Module_PM1208
{
    /// <summary>
    /// Every exchange goes through the private Connect first, so each public call can open the link
    /// on demand. Driver failures and device status bytes surface as exceptions carrying short
    /// message keys or localized resource strings.
    /// </summary>
    public class PM1208Work
    {
        #region приватные переменные

        /// <summary>
        /// Timeout value in milliseconds.
        /// </summary>
        private const int CTimeOut = 5000;
        /// <summary>
        /// Stays null when the driver cannot be obtained in the constructor; the private Connect
        /// then throws on every exchange.
        /// </summary>
        private readonly IrDAdrv _Irda;
        /// <summary>
        /// While this is empty, AddLog writes nothing, so logging stays off until SetLogFileName
        /// succeeds.
        /// </summary>
        private string _LogFileName = "";

        /// <summary>
        /// Command bytes sent after the prefix; GetCommand puts any argument bytes between the
        /// prefix and these bytes.
        /// </summary>
        private struct commands
        {
            /// <summary>
            /// Prepended to every outgoing command by GetCommand.
            /// </summary>
            public static byte[] Prefix = { (byte)0x50, (byte)0x4D, (byte)0x31, (byte)0x32, (byte)0x30, (byte)0x38, (byte)0x4D };

            public static byte[] GetParametrs = { (byte)0x70 };
            public static byte[] GetHistory = { (byte)0x48 };
            public static byte[] SetDateTime = { (byte)0x74 };
            public static byte[] SetHistoryParam = { (byte)0x68 };
            public static byte[] SetAlarmTime = { (byte)0x62 };
            public static byte[] SetThreshfolds = { (byte)0x72 };
            public static byte[] SetDeviceID = { (byte)0x4E };
            public static byte[] SetModeCoeff = { (byte)0x6B };
            public static byte[] ResetDE = { (byte)0x64 };
            /// <summary>
            /// Unlike the other commands this is a multi-byte sequence, used only by
            /// GetDeviceIDTech.
            /// </summary>
            public static byte[] GetTechParams = { (byte)0x01, (byte)0xF5, (byte)0x01, (byte)0x48 };
        }

        /// <summary>
        /// Decoded form of the parameter block parsed by RestoreParams; the same type holds both
        /// the cached device values and the pending edits.
        /// </summary>
        private class Pm1208Parametrs
        {
            public DateTime DevDateTime { get; set; }
            public TimeSpan DevAlarm { get; set; }
            public bool IsAlarm { get; set; }
            public decimal ClockCorrect { get; set; }
            public byte UPorog { get; set; }
            public Int16 HistoryEventsNo { get; set; }
            public TimeSpan HistoryDelay { get; set; }
            public TimeSpan HistoryStep { get; set; }
            public byte HistoryMode { get; set; } //1 - по таймеру, 0 - по порогу
            public int DeviceId { get; set; }
            public decimal ThrDER { get; set; }
            public decimal ThrDE { get; set; }
            public bool IsOnAdd { get; set; }
            public bool ClearEDButton { get; set; }
            public decimal CurrentED { get; set; }
            public Int16 TimeCollectiongED { get; set; }
            public byte KR1L { get; set; }
            public byte KFD { get; set; }
            public byte TAU { get; set; }
            public byte KD1 { get; set; }
            public byte KR2L { get; set; }
            public byte STIMK2 { get; set; }
            public byte IMPVV1 { get; set; }
            public decimal KD1_D { get; set; }
            public byte SoftVersion { get; set; }
            /// <summary>
            /// Raw bytes kept so that writeHistoryParam can send the device's counters back
            /// unchanged.
            /// </summary>
            public Pm1208HistValues HistoryParams { get; set; }
        }

        /// <summary>
        /// Undecoded bytes 12 to 19 and 26 of the parameter block, copied as received.
        /// </summary>
        private class Pm1208HistValues
        {
            public byte NOMSOBH { get; set; }
            public byte NOMSOBL { get; set; }
            public byte NOMSOBHt { get; set; }
            public byte NOMSOBLt { get; set; }
            public byte HIADRH { get; set; }
            public byte HIADRL { get; set; }
            public byte HIADRHt { get; set; }
            public byte HIADRLt { get; set; }
            public byte Sob_Hist { get; set; }
        }


        /// <summary>
        /// Used only to pick the language of resource strings in thrown exceptions.
        /// </summary>
        private readonly System.Globalization.CultureInfo culture;

        /// <summary>
        /// Cached device parameters. ReadParams fills it only while it is null, and DevInfo,
        /// writeHistoryParam and ClearDose overwrite it with freshly parsed answers.
        /// </summary>
        private Pm1208Parametrs _par;
        /// <summary>
        /// Pending values that SetDeviceParam fills and WriteParams sends. BeginParamEditting
        /// replaces it with a fresh device read, so edits start from the current device state.
        /// </summary>
        private Pm1208Parametrs _newPar = new Pm1208Parametrs();

        /// <summary>
        /// Indexes (packet × 3 + slot) of the history records that failed in the last GetHistory
        /// call; the list is cleared at the start of each call.
        /// </summary>
        public List<int> HistoryReadingErrors = new List<int>();

        #endregion

        #region Конструктор и внутренние методы

        /// <summary>
        /// Any exception while getting the driver is swallowed, leaving _Irda null, so a missing
        /// driver only shows up at the first exchange.
        /// </summary>
        public PM1208Work(CultureInfo Culture)
        {
            culture = Culture;
            try
            {
                _Irda = IrDAdrv.GetIrDAdrv();
                // Routes the driver's own log messages into the same log file.
                _Irda.OnWriteLogFile += AddLog;
            }
            catch (Exception)
            {
                _Irda = null;
            }
        }

        /// <summary>
        /// Creates the log folder if needed and deletes any existing file of that name, so each
        /// session starts a fresh log. On any failure _LogFileName keeps its old value.
        /// </summary>
        private void SetLogFileName(string name)
        {
            var path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                @"\Polimaster\PersonalDoseTracker\Logs\";
            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                var fullname = path + name;
                if (File.Exists(fullname))
                {
                    File.Delete(fullname);
                }
                _LogFileName = fullname;
            }
            catch
            {
                //Hide the exception because logging is not mandatory
            }
        }

        /// <summary>
        /// Prefixes each line with a timestamp and appends it; write errors are ignored so logging
        /// can never stop an exchange.
        /// </summary>
        private void AddLog(string text)
        {
            if (_LogFileName == "") return;
            var msg = DateTime.Now.ToString("[dd-MM-yyyy HH:mm:ss] > ") + text + "\r\n";
            try
            {
                File.AppendAllText(_LogFileName, msg);
            }
            catch (Exception)
            {
                //Нет необходимости останавливать работу приложения
            }
        }

        /// <summary>
        /// Write-only pass-through to the driver's irComm flag; it needs a non-null driver.
        /// </summary>
        public bool isIrComm
        {
            set
            {
                _Irda.irComm = value;
            }
        }

        /// <summary>
        /// Must run before SetDeviceParam calls. Otherwise _newPar keeps default values, and
        /// WriteParams would send zero times and thresholds.
        /// </summary>
        public void BeginParamEditting()
        {
            _newPar = GetParams();
        }

        /// <summary>
        /// Sends the history, alarm and threshold fields of _newPar. Device time is set separately
        /// through DeviceTime.
        /// </summary>
        public void EndParamEditting()
        {
            WriteParams();
        }

        /// <summary>
        /// Converts one packed BCD byte to its value, e.g. 0x59 → 5 × 10 + 9 = 59.
        /// </summary>
        static int Bin2Dec(byte b)
        {
            return (((b & 0xf0) >> 4) * 10) + (b & 0x0f);
        }

        /// <summary>
        /// Frame order is prefix, then arguments, then the command byte. For example, SetDateTime
        /// with six time bytes gives 7 + 6 + 1 = 14 bytes.
        /// </summary>
        private byte[] GetCommand(byte[] comm, byte[] arg)
        {
            var commandList = new List<byte>(commands.Prefix);
            if (arg != null)
            {
                commandList.AddRange(arg);
            }
            commandList.AddRange(comm);
            return commandList.ToArray();
        }

        #endregion

        /// <summary>
        /// Each get performs a full parameter read and replaces the cache _par as a side effect.
        /// </summary>
        public DeviceInfo DevInfo
        {
            get
            {
                try
                {
                    var devinfo = new DeviceInfo();
                    var command = GetCommand(commands.GetParametrs, null);
                    Connect();
                    byte[] answer;
                    // Calls the driver directly rather than SendCommand, so the device's error
                    // status bytes are not checked here; a short or malformed answer is caught by
                    // RestoreParams instead.
                    if (!_Irda.transfer(command, out answer))
                        throw new Exception(Resources.ResourceManager.GetString("CantGetDeviceNumber", culture));
                    if (!RestoreParams(answer, out _par))
                        throw new Exception(Resources.ResourceManager.GetString("CantGetDeviceNumber", culture));

                    devinfo.SerialNumber = _par.DeviceId;
                    if (devinfo.SerialNumber == -1)
                        throw new Exception(Resources.ResourceManager.GetString("CantGetDeviceNumber", culture));

                    devinfo.ManufacturedDate = null;
                    // The firmware field is filled from the driver's device name, not from the
                    // parsed SoftVersion byte.
                    devinfo.FirmwareVersion = _Irda.DeviceName;
                    AddLog(string.Format("Get DeviceID [ID:{0}]", _par.DeviceId));
                    return devinfo;
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        #region Обработчики команд

        /// <summary>
        /// Reads the next answer without sending anything. GetHistory uses it to fetch the second
        /// and later history packets after one request.
        /// </summary>
        private byte[] Receive()
        {
            Connect();
            byte[] buff;
            int length;
            if (!_Irda.receive(out buff, out length))
            {
                throw new Exception(@"TransferError");
            }
            if (buff.Length == 0)
            {
                throw new Exception(@"ZerroAnswer");
            }
            // The first byte of an answer doubles as a status code, so any answer starting with
            // one of these four values is treated as an error.
            switch (buff[0])
            {
                case 0xAA:
                    throw new Exception(@"WrongDevice");
                case 0xEE:
                    throw new Exception(@"WrongCommandSize");
                case 0xDD:
                    throw new Exception(@"WrongParametr");
                case 0xCC:
                    throw new Exception(@"WrongCommand");
                default:
                    return buff;
            }
        }

        /// <summary>
        /// Convenience overload that frames the command before sending it.
        /// </summary>
        private byte[] SendCommand(byte[] commandType, byte[] arg)
        {
            return SendCommand(GetCommand(commandType, arg));
        }

        /// <summary>
        /// Sends one framed command and returns the raw answer after the same empty-answer and
        /// status-byte checks as Receive.
        /// </summary>
        private byte[] SendCommand(byte[] command)
        {
            Connect();
            byte[] buff;

            if (!_Irda.transfer(command, out buff))
            {
                throw new Exception(@"TransferError");
            }
            if (buff.Length == 0)
            {
                throw new Exception(@"ZerroAnswer");
            }
            switch (buff[0])
            {
                case 0xAA:
                    throw new Exception(@"WrongDevice");
                case 0xEE:
                    throw new Exception(@"WrongCommandSize");
                case 0xDD:
                    throw new Exception(@"WrongParametr");
                case 0xCC:
                    throw new Exception(@"WrongCommand");
                default:
                    return buff;
            }
        }

        /// <summary>
        /// Reads the device at most once; later calls reuse _par until another method replaces it.
        /// </summary>
        private void ReadParams()
        {
            if (_par != null) return;
            _par = GetParams();
        }



        /// <summary>
        /// Always queries the device, unlike ReadParams, and throws if the answer is shorter than
        /// RestoreParams needs.
        /// </summary>
        private Pm1208Parametrs GetParams()
        {
            AddLog(string.Format("Reading Device Parameters"));
            var result = new Pm1208Parametrs();
            var command = GetCommand(commands.GetParametrs, null);
            var buf = SendCommand(command);
            if (!RestoreParams(buf, out result))
                throw new Exception();
            return result;
        }


        /// <summary>
        /// Each of the three writes has its own try block, so a failure in one does not skip the
        /// others. The failures are collected and reported as one exception at the end.
        /// </summary>
        private void WriteParams()
        {
            var errors = new List<string>();
            try
            {
                // Passing reset = false keeps the device's history counters and changes only
                // delay, step and mode.
                writeHistoryParam(_newPar.HistoryDelay, _newPar.HistoryStep, _newPar.HistoryMode, false); //save history
            }
            catch { errors.Add("Writing history params"); }
            try
            {
                AddLog(string.Format("Setting AlarmTime"));
                // Argument order is BCD minutes, BCD hours, then 1 or 0 for the alarm switch.
                SendCommand(commands.SetAlarmTime, new[]
                {
                    toHexDec(_newPar.DevAlarm.Minutes, 1)[0],
                    toHexDec(_newPar.DevAlarm.Hours, 1)[0],
                    (byte) (_newPar.IsAlarm ? 1 : 0),
                });
            }
            catch { AddLog("Error while setting AlarmTime"); errors.Add("Writing alarm params"); }
            try
            {
                AddLog(string.Format("Setting Thresholds"));
                // The rate threshold is sent in hundredths as six BCD digits. For example, 1.50 →
                // 150 → toHexDec gives [0x50, 0x01, 0x00].
                var thrder = toHexDec((int)(_newPar.ThrDER * 100), 3);
                // Shifts the fractional part one decimal place down so that the integer part and
                // the fraction each get four digits. For example, 2.5 → 2 + 0.05 = 2.05 → × 10000
                // = 20500 → BCD bytes sent as 00 02 05 00, which RestoreParams reads back as 2 +
                // 500 / 1000.
                var rest = Math.Truncate(_newPar.ThrDE) + ((_newPar.ThrDE - Math.Truncate(_newPar.ThrDE)) / 10M);
                var edintg = toHexDec((int)(rest * 10000), 4);
                // toHexDec returns the least significant pair first, so the arrays are reversed
                // here to send the most significant byte first.
                SendCommand(commands.SetThreshfolds, new[] { thrder[2], thrder[1], thrder[0], edintg[3], edintg[2], edintg[1], edintg[0] });
            }
            catch { AddLog("Error while setting Thresholds"); errors.Add("Writing treshfolds params"); }

            // The message only counts the failures; the per-write names collected in errors go
            // nowhere but this count.
            if (errors.Count > 0)
            {
                AddLog(string.Format("Error while writing device parameters! Number of errors = {0}", errors.Count));
                throw new Exception(Resources.UnableToSetDeviceConfigurationParameter);
            }
        }
        #endregion

        #region Публичные методы доступа

        /// <summary>
        /// чтение параметров
        /// </summary>
        public object GetDeviceParam(ConfigureParams param)
        {
            // Values come from the cache, so they reflect the device at the last read, not pending
            // edits in _newPar. Parameters not listed in the switch return null.
            try
            {
                object result = null;
                ReadParams();
                switch (param)
                {
                    case ConfigureParams.DoseRateTh1:
                        result = _par.ThrDER;
                        break;
                    case ConfigureParams.DoseTh1:
                        result = _par.ThrDE;
                        break;
                    case ConfigureParams.DateTime:
                        result = _par.DevDateTime;
                        break;
                    case ConfigureParams.Voltage:
                        result = _par.UPorog;
                        break;
                    case ConfigureParams.Dose:
                        result = _par.CurrentED;
                        break;
                    case ConfigureParams.HistoryType:
                        result = _par.HistoryMode;
                        break;
                    case ConfigureParams.HistoryDelay:
                        result = _par.HistoryDelay;
                        break;
                    case ConfigureParams.AlarmTime:
                        result = _par.DevAlarm;
                        break;
                    case ConfigureParams.HistoryStep:
                        result = _par.HistoryStep;
                        break;
                    case ConfigureParams.IsAlarmOn:
                        result = _par.IsAlarm;
                        break;
                }
                AddLog(string.Format("Readed device parameter {0} = {1}", param, result));
                return result;
            }
            catch (Exception ex)
            {
                AddLog(string.Format("Error while reading device parameter {0}", param));
                // An exception with an empty message is replaced by a localized one; every other
                // exception is rethrown unchanged.
                if (ex.Message == "")
                    throw new Exception(Resources.ResourceManager.GetString("UnableToGetDeviceConfigurationParameter", culture));
                throw;
            }
        }

        /// <summary>
        /// запись параметров
        /// </summary>
        public void SetDeviceParam(
            ConfigureParams param, object value)
        {
            AddLog(string.Format("Setting device parameter {0} = {1}", param, value));
            try
            {
                // Only the pending copy changes; nothing reaches the device until
                // EndParamEditting. Parameters not listed here are ignored.
                switch (param)
                {
                    case ConfigureParams.DoseRateTh1:
                        // Unboxing requires the boxed type to match exactly, so a boxed double or
                        // int here throws InvalidCastException, which is logged and rethrown.
                        _newPar.ThrDER = (decimal)value;
                        break;
                    case ConfigureParams.DoseTh1:
                        _newPar.ThrDE = (decimal)value;
                        break;
                    case ConfigureParams.DateTime:
                        _newPar.DevDateTime = (DateTime)value;
                        break;
                    case ConfigureParams.Voltage:
                        _newPar.UPorog = (byte)value;
                        break;
                    case ConfigureParams.Dose:
                        _newPar.CurrentED = (decimal)value;
                        break;
                    case ConfigureParams.HistoryType:
                        // Convert.ToByte accepts any convertible number or a bool, unlike the
                        // direct casts in the other cases.
                        _newPar.HistoryMode = Convert.ToByte(value);
                        break;
                    case ConfigureParams.HistoryDelay:
                        _newPar.HistoryDelay = (TimeSpan)value;
                        break;
                    case ConfigureParams.AlarmTime:
                        _newPar.DevAlarm = (TimeSpan)value;
                        break;
                    case ConfigureParams.HistoryStep:
                        _newPar.HistoryStep = (TimeSpan)value;
                        break;
                    case ConfigureParams.IsAlarmOn:
                        _newPar.IsAlarm = (bool)value;
                        break;
                    case ConfigureParams.IsBlockResetDE:
                        _newPar.ClearEDButton = (bool)value;
                        break;
                }
            }
            catch (Exception ex)
            {
                AddLog(string.Format("Error while setting device parameter {0} = {1}", param, value));
                if (ex.Message == "")
                    throw new Exception(Resources.ResourceManager.GetString("UnableToSetDeviceConfigurationParameter", culture));
                throw;
            }
        }

        public DateTime DeviceTime
        {
            get
            {
                // Returns the clock value cached at the last parameter read, which does not
                // advance with real time.
                ReadParams();
                var result = _par.DevDateTime;
                return result;
            }
            set
            {
                // Six BCD bytes, seconds first, with the year as its last two digits. For example,
                // 2024 → 24 → 0x24. The setter sends immediately and does not update _par.
                byte[] timeval = { toHexDec(value.Second, 1)[0],toHexDec(value.Minute, 1)[0],toHexDec(value.Hour, 1)[0],
                                   toHexDec(value.Day, 1)[0],toHexDec(value.Month, 1)[0],toHexDec(value.Year-2000, 1)[0]  };
                var dmpcommand = GetCommand(commands.SetDateTime, timeval);
                AddLog(string.Format(@"Setting DateTime = {0}", value));
                SendCommand(dmpcommand);
            }
        }

        #region Обработка истории

        /// <summary>
        /// генерирует запись истории для мощности дозы
        /// </summary>
        /// <param name="rate"></param>
        /// <param name="dt"> </param>
        /// <returns></returns>
        static HistoryRecord GenRate(decimal rate, DateTime dt)
        {
            // Channel 2 marks the measured values; event records built in GetHistory use channel
            // 0.
            return new HistoryRecord
            {
                Value = (double)rate,
                Type = (byte)HistoryRecordTypes.Rate,
                ValueUnits = (byte)RateUnits.R,
                Channel = 2,
                DateTime = dt
            };
        }

        /// <summary>
        /// Static, so every instance shares the dose-delta state; GetHistory resets both fields
        /// before it converts records.
        /// </summary>
        private static bool _isFirst = true;
        private static double _accumulated = 0;

        /// <summary>
        /// Turns successive cumulative doses into increments. The first call returns 0, and a drop
        /// in dose is treated as a reset, also returning 0. For example, the doses 5, 7, 3, 4 give
        /// 0, 2, 0, 1.
        /// </summary>
        private static double _GET_DELTA(ref bool isFirst, ref double accumulated, double dose)
        {
            double delta = 0;
            if (isFirst)
            {
                isFirst = false;
                accumulated = dose;
            }
            else
            {
                if (accumulated > dose)
                {
                    //Обнуление на лету
                    accumulated = dose;
                    return 0;
                }
                delta = dose - accumulated;
                accumulated += delta;
            }
            return delta;
        }
        /// <summary>
        /// генерирует дельту дозы
        /// </summary>
        /// <param name="dose"></param>
        /// <param name="dt"> </param>
        /// <returns></returns>
        static HistoryRecord GenDoseDelta(decimal dose, DateTime dt)
        {
            // Depends on the records arriving in date order, which GetHistory ensures by sorting
            // before this call.
            var value = _GET_DELTA(ref _isFirst, ref _accumulated, (double)dose);
            var result = new HistoryRecord
            {
                Value = value,
                Type = (byte)HistoryRecordTypes.Dose,
                ValueUnits = (byte)EquivDoseUnits.R,
                Channel = 2,
                DateTime = dt,
                DeviceDose = (double)dose
            };
            return result;
        }

        /// <summary>
        /// Adds a Shutdown marker when a record is dated earlier than the previous accepted one.
        /// Otherwise it remembers the record's date when that date lies within the given range.
        /// </summary>
        static void _DETECT_DOSE_ITEM(
            ref bool isFirst,
            ref double accumulated,
            ref bool startCollecting,
            ref DateTime? previousItemDate,
            ICollection<HistoryRecord> hlist,
            HistoryRecord record,
            DateTime endDate, DateTime startDate)
        {
            //обнуление дозы при изменении устройства
            if (previousItemDate != null && previousItemDate > record.DateTime)
            {
                //сброс всегда происходит
                var zero = new HistoryRecord
                {
                    Channel = 0,
                    DateTime = record.DateTime,
                    Type = (byte)HistoryRecordTypes.Shutdown,
                    ValueUnits = (byte)EquivDoseUnits.None,
                    DeviceDose = record.DeviceDose,
                };
                // The marker carries the record's device dose and leaves previousItemDate
                // unchanged.
                hlist.Add(zero);
                return;
            }

            if (record.DateTime <= endDate && record.DateTime >= startDate)
            {
                var date = record.DateTime;
                var typr = record.Type;
                byte type = 0xff;

                if (type != 0xff)
                {
                    var recordEvent = new HistoryRecord
                    {
                        Channel = 0,
                        DateTime = date,
                        Type = type,
                        ValueUnits = (byte)EquivDoseUnits.None,
                        DeviceDose = record.DeviceDose
                    };
                    hlist.Add(recordEvent);
                }

                previousItemDate = record.DateTime;
            }
        }
        /// <summary>
        /// чтение истории PM1208
        /// </summary>
        public List<HistoryRecord> GetHistory()
        {
            // Stops the driver timer for the multi-packet read. Both the normal exit and the
            // rethrow path restart it.
            _Irda.TimerStop();
            // Uses cached parameters, so the record count comes from the last read.
            ReadParams();

            var r = new List<HistoryRecord>();

            //Отправляем команду
            const int CNumRec = 500; // максимальное число записей

            // Mode 0 reads the device's event count; any other mode requests the fixed maximum of
            // 500.
            int NumRec = (_par.HistoryMode == 0) ? _par.HistoryEventsNo : CNumRec;
            // чтение записей истории
            var cmdp = new byte[3] { 0x00, 0x00, 0x00 };
            // Three records per packet, rounded up. For example, 500 → 166 + 1 = 167 packets. A
            // count of −1 (device counter 0000) gives 0 packets, and no read happens.
            int NumPacket = (NumRec / 3) + (((NumRec % 3) > 0) ? 1 : 0);
            cmdp[0] = 0;
            cmdp[1] = 0;
            // Only the low byte of the packet count fits in the request.
            cmdp[2] = (byte)NumPacket;

            var command = GetCommand(commands.GetHistory, cmdp);

            AddLog(string.Format("Reading History [Packets:{0}; Events:{1}]", NumPacket, _par.HistoryEventsNo));

            // Cleared before reading, so after the call it holds only this read's failures.
            HistoryReadingErrors.Clear();
            var brokenRecords = new List<byte[]>();
            List<CHistoryRec> recList = new List<CHistoryRec>();
            if (NumPacket != 0)
                try
                {
                    //запрос на порцию записей
                    var bufin = SendCommand(command);

                    // The first packet comes with the answer to the request; each further packet
                    // is pulled with Receive.
                    for (int j = 0; j < NumPacket; j++)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            try
                            {
                                var offset = i * 16;
                                // A slot is skipped when the packet is shorter than the slot, when
                                // the slot starts with 0xff, or when the running index passes
                                // NumRec. The rest of the packet is skipped too.
                                if (offset >= bufin.Length || bufin[offset] == 0xff || (j * 3 + i) >= NumRec)
                                    break;
                                var record = new byte[16];
                                Array.Copy(bufin, offset, record, 0, 16);
                                // Byte 15 must equal the one's-complement sum of bytes 0 to 14. A
                                // mismatch, or a record that fails to parse, goes to the catch
                                // below.
                                if (CheckSum(record, 0, 14) != record[15]) throw new Exception();
                                var h = new CHistoryRec(record);
                                recList.Add(h);
                            }
                            catch (Exception)
                            {
                                // Records the failing record's index and keeps its raw bytes so
                                // they can be logged together afterwards.
                                HistoryReadingErrors.Add(j * 3 + i);
                                var buff = new byte[16];
                                Array.Copy(bufin, i * 16, buff, 0, 16);
                                brokenRecords.Add(buff);
                            }
                        }
                        // Stops asking for packets after the last one.
                        if (j < NumPacket - 1)
                        {
                            bufin = Receive();
                        }
                    }

                    // Each error index is logged next to the raw record bytes kept in the same
                    // position in brokenRecords.
                    if (HistoryReadingErrors.Count > 0)
                    {
                        AddLog(string.Format("Errors while receiving history. Number of errors = {0}", HistoryReadingErrors.Count));
                        for (var i = 0; i < HistoryReadingErrors.Count; i++)
                        {
                            AddLog(String.Format("Error record {0}: {1}",
                                                    HistoryReadingErrors[i],
                                                    BitConverter.ToString(brokenRecords[i])));
                        }
                    }

                    // сортируем записи по дате
                    recList.Sort();

                    var doseStarted = false;
                    // Resets the static delta state so the first record of this read yields a zero
                    // delta.
                    _isFirst = true;
                    _accumulated = 0;
                    foreach (var record in recList)
                    {
                        // The device counts in mR/h and mR; the program's history in μSv/h and μSv (1 mR = 10 μSv).
                        r.Add(GenRate(record.Rate * 10, record.Date));
                        r.Add(GenDoseDelta(record.Dose * 10, record.Date));
                        //send events && alarms
                        var typeList = new List<byte>();
                        // Each set bit below adds one event record at the record's time, after the
                        // rate and dose records.
                        if ((record.Type & 0b01000000) > 0)
                        { typeList.Add((byte)HistoryRecordTypes.AlarmEquasionDoseRate); }
                        if ((record.Type & 0b00100000) > 0)
                        { typeList.Add((byte)HistoryRecordTypes.EventDailyClear); }
                        if ((record.Type & 0b00001000) > 0)
                        { typeList.Add((byte)HistoryRecordTypes.EventCorrectionNegch); }
                        if ((record.Type & 0b00000100) > 0)
                        { typeList.Add((byte)HistoryRecordTypes.EventCorrectionPoschas); }
                        if ((record.Type & 0b00000010) > 0)
                        { typeList.Add((byte)HistoryRecordTypes.EventDataChange); }
                        if ((record.Type & 0b00000001) > 0)
                        { typeList.Add((byte)HistoryRecordTypes.EventChargePower); }

                        // Bit 0x10 reflects whether dose is being collected. Only changes in it
                        // produce StartDose or StopDose, so a run of records with the bit set
                        // yields one StartDose.
                        if ((record.Type & 0b00010000) > 0)
                        { if (!doseStarted)
                        { typeList.Add((byte)HistoryRecordTypes.StartDose); doseStarted = true; } }
                        else
                        { if (doseStarted)
                        { typeList.Add((byte)HistoryRecordTypes.StopDose); doseStarted = false; } }

                        foreach (var checktype in typeList)
                        {
                            var recordEvent = new HistoryRecord
                            {
                                Channel = 0,
                                DateTime = record.Date,
                                Type = checktype,
                                ValueUnits = (byte) EquivDoseUnits.None,
                                DeviceDose = (double) record.Dose * 10
                            };
                            r.Add(recordEvent);
                        }

                        // Dose is logged in mSv as Dose / 100, since Dose × 10 μSv ÷ 1000 = Dose /
                        // 100 mSv.
                        AddLog(string.Format(@"[{1:yy/MM/dd HH:mm:ss}] {0,03:d} {2,02:d} {3,20:f2}µSv/h {4,20:f3}mSv",
                            record.Number, record.Date, record.Type, (record.Rate * 10), (record.Dose / 100)));
                    }
                }
                catch (Exception e)
                {
                    // An empty message is replaced by a localized exception.
                    if (e.Message == "")
                        throw new Exception(Resources.ResourceManager.GetString("ErrorWhileReadingHistoryFromDevice", culture));
                    // Restarts the timer stopped at the start before the exception propagates.
                    _Irda.TimerStart();
                    throw;
                }
            _Irda.TimerStart();
            return r;
        }

        #endregion


        /// <summary>
        /// Polls the driver in a tight loop for up to 5 seconds and returns the first list the
        /// driver reports. If none arrives in time, it throws a localized error.
        /// </summary>
        public List<String> DeviceList
        {
            get
            {
                List<string> list;
                var timeout = DateTime.Now;
                timeout = timeout.AddMilliseconds(5000);
                while (timeout >= DateTime.Now)
                {
                    if (_Irda.GetDevicesList(out list, "PM1208"))
                        return list;
                }
                throw new Exception(Resources.ResourceManager.GetString("CantFindDeviceOnAvailablePorts", culture));
            }
        }

        /// <summary>
        /// Called before every exchange, so each command can open the link itself.
        /// </summary>
        private void Connect()
        {
            if (_Irda == null || !_Irda.Connect(true))
                throw new Exception(Resources.ResourceManager.GetString("ConnectionIsNotInitialized", culture));
        }

        /// <summary>
        /// Connects to the device at the given index; returns false instead of throwing when the
        /// connection fails.
        /// </summary>
        public bool Connect(int idx)
        {
            if (!_Irda.Connect(idx))
                return false;
            return true;
        }

        /// <summary>
        /// Closes the driver link; a later exchange reconnects through Connect.
        /// </summary>
        public void Disconnect()
        {
            _Irda.Close();
        }

        /// <summary>
        /// One's complement of the byte sum from offset to last inclusive (last defaults to the
        /// final byte). A buffer too short for last yields 0.
        /// </summary>
        static byte CheckSum(byte[] buff, int offset, int last = -1)
        {

            byte byteSum = 0;
            if (last < 0) last = buff.Length - 1;
            if (buff == null || buff.Length <= last) return 0;
            for (int i = offset; i <= last; i++)
            {
                byteSum += buff[i];
            }
            // For example, bytes 0x10 and 0x20 sum to 0x30, and 0x30 ^ 0xFF = 0xCF.
            return (byte)(byteSum ^ 0xFF);
        }

        /// <summary>
        /// Packs val into num BCD bytes, least significant pair first. Digits beyond 2 × num are
        /// dropped.
        /// </summary>
        private byte[] toHexDec(int val, int num)
        {
            var buff = new List<byte>();
            for (int i = 0; i < num; i++)
            {
                byte b = (byte)(val % 10);
                val /= 10;
                // For example, toHexDec(1234, 2): the first pass gives 0x34 and the second 0x12,
                // returning [0x34, 0x12].
                b = (byte)(b + ((val % 10) << 4));
                val /= 10;
                buff.Add((byte)b);
            }
            return buff.ToArray();
        }

        /// <summary>
        /// Returns [seconds, minutes, hours] as BCD. Callers send it reversed, so 1:30:00 goes out
        /// as 01 30 00.
        /// </summary>
        private byte[] time2DHex(TimeSpan tm)
        {
            byte[] result = new byte[3];
            result[0] = (byte)toHexDec(tm.Seconds, 1)[0];
            result[1] = (byte)toHexDec(tm.Minutes, 1)[0];
            result[2] = (byte)toHexDec(tm.Hours, 1)[0];
            return result;
        }

        /// <summary>
        /// Null arguments fall back to the values from a fresh device read. The device's answer
        /// replaces the cache _par.
        /// </summary>
        void writeHistoryParam(TimeSpan? delay, TimeSpan? step, byte? mode, bool reset)
        {
            AddLog(string.Format("Setting device history parameter: delay = {0}; step = {1}; mode = {2}, reset = {3}", delay, step, mode, reset));
            try
            {
                var param = GetParams();
                var d = time2DHex(delay ?? param.HistoryDelay);
                var s = time2DHex(step ?? param.HistoryStep);
                // A mode of null, 0 or non-zero decides only between the two branches below; the
                // byte actually sent is rebuilt there.
                var m = mode ?? param.HistoryMode;
                if (m > 0)
                {
                    // Keeps the device's other bits of byte 26 and sets the top bit, which
                    // RestoreParams reads back as HistoryMode 1.
                    m = (byte)(param.HistoryParams.Sob_Hist | 0x80);
                    // A step shorter than one minute is raised to one minute in timer mode. This
                    // applies only when a step was passed in, not to the device's own value.
                    if (step != null && (TimeSpan)step < TimeSpan.FromMinutes(1))
                        s = time2DHex(TimeSpan.FromMinutes(1));
                }
                else
                {
                    m = 0;
                }

                byte[] datab;
                // reset replaces the eight counter bytes with fixed values; otherwise the device's
                // counters are echoed back unchanged.
                if (reset)
                {
                    // Bytes 8 to 13 are overwritten below with hours, minutes and seconds of delay
                    // and then step, and byte 14 with the mode byte.
                    datab = new byte[]
                    {
                        0x00,0x01,0x00,0xC0,0x00,0x01,0x00,0xC0, 0x00,0x00,0x00, 0x00,0x00,0x00,  0x00
                    };
                    datab[8] = d[2]; datab[9] = d[1]; datab[10] = d[0];
                    datab[11] = s[2]; datab[12] = s[1];
                    datab[13] = s[0];
                    datab[14] = m;
                }
                else
                {
                    datab = new byte[]
                    {
                        param.HistoryParams.NOMSOBH,
                        param.HistoryParams.NOMSOBL,
                        param.HistoryParams.HIADRH,
                        param.HistoryParams.HIADRL,
                        param.HistoryParams.NOMSOBHt,
                        param.HistoryParams.NOMSOBLt,
                        param.HistoryParams.HIADRHt,
                        param.HistoryParams.HIADRLt,
                        d[2],d[1],d[0],
                        s[2],s[1],s[0],
                        m
                    };
                }

                var setcommand = GetCommand(commands.SetHistoryParam, datab);

                var ans = SendCommand(setcommand);
                // The answer is parsed as a parameter block; its boolean result is not checked.
                RestoreParams(ans, out _par);
            }
            catch
            {
                AddLog(string.Format("Error while setting device history parameters"));
                throw new Exception(Resources.UnableToSetDeviceConfigurationParameter);
            }
        }

        /// <summary>
        /// Sends the fixed counter values while keeping the device's current delay, step and mode.
        /// </summary>
        public void ClearHistory()
        {
            writeHistoryParam(null, null, null, true);
        }

        /// <summary>
        /// The answer to the reset is parsed as a parameter block and replaces the cache, so a
        /// later GetDose reads the value after the reset.
        /// </summary>
        public void ClearDose()
        {
            AddLog(string.Format("Reseting dose"));
            var reseetResult = SendCommand(commands.ResetDE, null);
            RestoreParams(reseetResult, out _par);
        }

        /// <summary>
        /// Returns the cached dose; call ClearDose or another refreshing method to see a newer
        /// value.
        /// </summary>
        public Double GetDose()
        {
            ReadParams();
            return (double)_par.CurrentED;
        }

        #endregion

        #region внутренние функции
        /// <summary>
        /// Reads num BCD digits starting at the high nibble of buf[offset]. For example, bytes 0x12
        /// 0x34 with num = 3 give 123, and an odd num ends on a high nibble.
        /// </summary>
        private static int RestoreDigit(byte[] buf, int offset, int num)
        {
            int n1 = 10;
            int res = 0;
            for (int i = 0; i < num; i++)
            {
                // Digit i lives in byte offset + i/2: even i in the high nibble, odd i in the low
                // nibble.
                int offby2 = offset + (i / 2);
                if ((i % 2) == 0)
                {

                    res = (res * n1) + ((buf[offby2] & 0xF0) >> 4);
                }
                else
                {
                    res = (res * n1) + (buf[offby2] & 0xF);
                }
            }
            return res;
        }

        /// <summary>
        /// Reads three BCD bytes at ind, ind + 1 and ind + 2 and replaces values outside the tested
        /// limits with zero before building the TimeSpan.
        /// </summary>
        private static TimeSpan RestoreTime(byte[] buf, int ind)
        {
            var s = RestoreDigit(buf, ind++, 2);
            var m = RestoreDigit(buf, ind++, 2);
            var h = RestoreDigit(buf, ind, 2);
            if (s < 0 || s > 99) s = 0;
            if (m < 0 || m > 59) m = 0;
            if (h < 0 || h > 59) h = 0;
            return new TimeSpan(s, m, h);
        }

        /// <summary>
        /// Returns false only when the buffer has fewer than 56 bytes. An impossible date or time
        /// still throws from the DateTime constructor.
        /// </summary>
        private static bool RestoreParams(byte[] buf, out Pm1208Parametrs par)
        {
            par = new Pm1208Parametrs();

            byte[] b = buf;
            // Bytes 0 to 5 hold seconds, minutes, hours, day, month and year as BCD.
            if (b.Length < 56) return false;
            int s = RestoreDigit(b, 0, 2);
            int mi = RestoreDigit(b, 1, 2);
            int h = RestoreDigit(b, 2, 2);
            int d = RestoreDigit(b, 3, 2);
            int mo = RestoreDigit(b, 4, 2);
            int y = RestoreDigit(b, 5, 2) + 2000;
            par.DevDateTime = new DateTime(y, mo, d, h, mi, s);
            //par.AlarmTime
            mi = RestoreDigit(b, 6, 2);
            h = RestoreDigit(b, 7, 2);
            par.DevAlarm = new TimeSpan(h, mi, 0);
            // Bit 0 of byte 8 is the alarm switch that WriteParams sends as 1 or 0.
            par.IsAlarm = (b[8] & 0x1) > 0;
            //HistoryEventsNo - количество записей в истории всех типов
            par.HistoryEventsNo = (Int16)(RestoreDigit(b, 12, 4) - 1);
            // Eight BCD digits in bytes 28 to 31. For example, 12 34 56 78 → 12345678.
            par.DeviceId = RestoreDigit(b, 28, 8);
            // Byte 9 is the magnitude in tenths and byte 10 the sign. For example, 3 and 1 → −0.3.
            par.ClockCorrect = b[9] * (b[10] > 0 ? -0.1M : 0.1M);
            par.UPorog = b[11];
            par.HistoryDelay = RestoreTime(b, 20);
            par.HistoryStep = RestoreTime(b, 23);
            // Only the top bit of byte 26 sets the mode; the whole byte is kept in Sob_Hist.
            par.HistoryMode = ((b[26] & 128) > 0) ? (byte)1 : (byte)0;

            // Six digits in hundredths, e.g. 00 01 50 → 150 × 0.01 = 1.50.
            par.ThrDER = (decimal)RestoreDigit(b, 40, 6) * 0.01M;
            // Four integer digits followed by four digits in thousandths, e.g. 00 02 05 00 → 2 +
            // 500 / 1000 = 2.5. This matches the encoding in WriteParams.
            par.ThrDE = RestoreDigit(b, 43, 4) + ((decimal)RestoreDigit(b, 45, 4) / 1000M);
            // Both flags in byte 38 are inverted: a cleared bit means true.
            par.IsOnAdd = ((b[38] & 0x01) == 0);
            par.ClearEDButton = ((b[38] & 0x02) == 0);
            par.CurrentED = (decimal)((((b[48] * 256 + b[49]) * 256 + b[50]) * 256 + b[51])) / 100000M;
            // Big-endian 32-bit value in hundred-thousandths. For example, 00 01 86 A0 → 100000 →
            // 1.0.
            par.CurrentED = (decimal)(((b[48] << 24) & 0xFF000000) | ((b[49] << 16) & 0x00FF0000) | ((b[50] << 8) & 0x0000FF00) | (b[51] & 0x000000FF)) / 100000M;
            // Little-endian: for example, byte 53 = 0x10 and byte 54 = 0x02 → 0x0210 = 528.
            par.TimeCollectiongED = (Int16)((b[54] << 8) | b[53]);

            par.KR1L = b[32];
            par.KD1 = b[33];
            // Byte 34 holds two 4-bit values: the low nibble goes to KFD and the high nibble to
            // TAU.
            par.KFD = (byte)(b[34] & 0x0F);
            par.TAU = (byte)((b[34] >> 4) & 0x0F);
            par.KR2L = b[35];
            par.STIMK2 = b[36];
            par.IMPVV1 = b[37];
            par.KD1_D = par.KR1L * 0.872M;
            par.SoftVersion = b[47];

            // Raw bytes echoed back by writeHistoryParam when history is not reset.
            par.HistoryParams = new Pm1208HistValues();
            par.HistoryParams.NOMSOBH = b[12];
            par.HistoryParams.NOMSOBL = b[13];
            par.HistoryParams.HIADRH = b[14];
            par.HistoryParams.HIADRL = b[15];
            par.HistoryParams.HIADRHt = b[18];
            par.HistoryParams.HIADRLt = b[19];
            par.HistoryParams.NOMSOBHt = b[16];
            par.HistoryParams.NOMSOBLt = b[17];
            par.HistoryParams.Sob_Hist = b[26];

            return true;
        }

        /// <summary>
        /// Returns false, with devId −1, on a short answer or any exception instead of throwing.
        /// </summary>
        private bool GetDeviceIDTech(out int devId, out DateTime devManufacturedDate)
        {
            var command = GetCommand(commands.GetTechParams, null);
            devId = -1;
            devManufacturedDate = DateTime.MinValue;
            try
            {

                var buf = SendCommand(command);
                if (buf.Length < 48)
                    return false;
                // The ID is the first eight BCD digits of the technical answer.
                devId = RestoreDigit(buf, 0, 8);
                RestoreDigit(buf, 4, 8); //timestamp
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Sends the ID as eight BCD digits, least significant pair first. Unlike the thresholds,
        /// the bytes are not reversed. Any failure returns false.
        /// </summary>
        private bool SetDeviceID(int id)
        {
            try
            {
                var dataout = toHexDec(id, 4);
                var command = GetCommand(commands.SetDeviceID, dataout);
                SendCommand(command);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Support class
        //Класс преобразования записи истории
        private class CHistoryRec : IComparable<CHistoryRec>
        {
            /// <summary>
            /// Orders records by date so that GetHistory can sort them and feed dose values in time
            /// order.
            /// </summary>
            public int CompareTo(CHistoryRec other)
            {
                return Date.CompareTo(other.Date);
            }

            public CHistoryRec(byte[] b)
            {
                // Reads digits from byte 0 and the high nibble of byte 1, e.g. 0x12 0x3A → 123.
                Number = PM1208Work.RestoreDigit(b, 0, 3);
                // The type straddles bytes 1 and 2. For example, 0x2A and 0x51 → 0xA0 | 0x5 =
                // 0xA5.
                Type = (byte)(((b[1] << 4) & 0xf0) | ((b[2] >> 4) & 0x0f));
                // Takes eight digits from bytes 2 to 5 and removes the first, which belongs to the
                // type. For example, 51 23 45 67 → 51234567 − 5 × 10000000 = 1234567 → 123456.7.
                Dose = ((decimal)PM1208Work.RestoreDigit(b, 2, 8) - ((decimal)PM1208Work.RestoreDigit(b, 2, 1) * 10000000M)) / 10M;
                // Six digits in thousandths from bytes 6 to 8, e.g. 00 12 34 → 1.234.
                Rate = PM1208Work.RestoreDigit(b, 6, 6) * 0.001M;
                // Bytes 9 to 14 hold year, month, day, hour, minute and second; byte 15 is the
                // checksum tested in GetHistory.
                int s = PM1208Work.RestoreDigit(b, 14, 2);
                int mi = PM1208Work.RestoreDigit(b, 13, 2);
                int h = PM1208Work.RestoreDigit(b, 12, 2);
                int d = PM1208Work.RestoreDigit(b, 11, 2);
                int mo = PM1208Work.RestoreDigit(b, 10, 2);
                int y = PM1208Work.RestoreDigit(b, 9, 2) + 2000;
                try
                {
                    Date = new DateTime(y, mo, d, h, mi, s);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            // Номер записи
            public int Number { get; set; }
            // Дата и время
            public DateTime Date { get; set; }
            // Накопленная доза
            public decimal Dose { get; set; }
            public decimal DoseDelta { get; set; }
            // Текущая МЭД
            public decimal Rate { get; set; }
            // Тип записи
            public int Type { get; set; }
        }
        #endregion

    }
}
