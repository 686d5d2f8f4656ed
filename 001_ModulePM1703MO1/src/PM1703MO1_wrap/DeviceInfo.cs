/*
 * Talks to a measuring device over an IrDA link held in _irda. Each operation takes a command
 * template from DMEM_ADDR.DEV_COMM, puts its parameter bytes in (mostly low byte first at offsets
 * 8–9, or 6–9 for time), and checks the reply with Device.CHECK_RESULT against an expected OK
 * pattern. Connect opens the link, clears the cached status words and reads the serial number,
 * battery values and hardware version. Settings kept in device EEPROM go through a
 * set-address-then-word exchange with retries. History is read page by page, in a 16-byte or an
 * 8-byte (GN) record layout, until HistoryEnd is set or a call returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galraro.Communications.DataCommunication;
using Galraro.DimUnits;
using Module_PM1703MO1;
using Module_PM1703MO1.Properties;

namespace PM1703MO1_wrap
{
    /// <summary>
    /// Being a struct, each copy holds its own cached status words, GN flag, history counters and
    /// Connect values while sharing the same _irda driver reference. Only the constructor sets
    /// _irda, so it must be used.
    /// </summary>
    public struct DeviceInfo
    {
        #region Fields

        /// <summary>
        /// Set by ReadHistoryRecordCount, then raised or lowered by GetHistoryRecordBt as it splits
        /// or drops 's' records.
        /// </summary>
        public ushort HistoryCount { get; private set; }
        /// <summary>
        /// Set by _CheckHistoryResult from the first reply byte. It is forced true when a page has
        /// too few bytes for one record, and callers stop paging once it is true.
        /// </summary>
        public bool HistoryEnd { get; private set; }
        /// <summary>
        /// флаг GN
        /// </summary>
        public bool GN { get; private set; }

        /// <summary>
        /// EEPROM word address of the raw history counter that ReadHistoryRecordCount decodes.
        /// </summary>
        const ushort _ADDRESS_HISTORY_REC_COUNT = 0x100;
        public string SerialNumber { get; private set; }
        public double BatteryStatusVolts { get; private set; }
        public string HardwareVersion { get; private set; }

        /// <summary>
        /// Linear scale from the battery threshold read at Connect (0 %) to 1.5 V (100 %). With a
        /// threshold of 1.1 V and 1.3 V measured, (1.3 − 1.1) / (0.4 / 100) gives 50. Voltages
        /// outside that span give results below 0 or above 100.
        /// </summary>
        public double BatteryStatusPercents { get { return (BatteryStatusVolts - _battThreshold) / ((1.5 - _battThreshold) / 100.0); } }
        readonly IrDA.IrDAdrv _irda;
        /// <summary>
        /// Battery cut-off voltage, scaled like BatteryStatusVolts and filled in by Connect.
        /// </summary>
        double _battThreshold;

        private ushort? _statDsp;
        public ushort StatDsp
        {
            get
            {
                byte[] ret;
                // Read once after each Connect; a failed read returns 0 and is tried again on the
                // next access.
                if ( _statDsp == null && 
                    _irda.transfer(DMEM_ADDR.DEV_COMM[DevCommands.GET_STAT_DSP], out ret) &&
                    Device.CHECK_RESULT(ret, DevCommands.OK4))
                {
                    // The status word sits in reply bytes 6 and 7, low byte first.
                    _statDsp = (ushort)(ret[6] | ret[7] << 8);
                }
                return _statDsp ?? 0;
            }
            // The setter only changes the cached value; CommitStatDsp sends it to the device.
            set { _statDsp = value; }
        }
        public void CommitStatDsp()
        {
            // Reading StatDsp here fetches the word from the device if nothing is cached yet.
            // Committing without a prior set therefore writes back what the device already holds,
            // or 0 if that read fails.
            _CommitStat(DevCommands.SET_STAT_DSP, StatDsp);
        }


        private ushort? _statAlarm;
        public ushort StatAlarm
        {
            get
            {
                byte[] ret;
                // Same lazy caching as StatDsp: the device is queried only while the cache is
                // null, and a failed read returns 0 and is retried on the next access.
                if (_statAlarm == null)
                    if (_irda.transfer(DMEM_ADDR.DEV_COMM[DevCommands.GET_STAT_ALARM], out ret))
                        if (Device.CHECK_RESULT(ret, DevCommands.OK4))
                        {
                            _statAlarm = (ushort)(ret[6] | ret[7] << 8);
                        }
                return _statAlarm ?? 0;
            }
            set { _statAlarm = value; }
        }

        private ushort _mode09;

        public ushort Mode09
        {
            get
            {
                // Zero means "not read yet", so a stored zero makes every access go to EEPROM
                // address 0x34 again. A failed read leaves the value at 0.
                if (_mode09 == 0 )
                {
                    // The read goes through Device.DEVICE_INFO rather than this value, so it uses
                    // that instance's driver.
                    Device.DEVICE_INFO._ReadWordEEPROM(0x34, ref _mode09);
                }
                return _mode09;
            }
            set
            {
                _mode09 = value;
                // The cache is updated before the EEPROM write. WriteWordEEPROM throws if the
                // address or the word is still rejected after ten tries.
                Device.DEVICE_INFO.WriteWordEEPROM(0x34, _mode09);
            }
        }

        public void CommitStatAlarm()
        {
            _CommitStat(DevCommands.SET_STAT_ALARM, StatAlarm);
        }

        /// <summary>
        /// Shared by both Commit methods. The status goes into command bytes 8 and 9, low byte
        /// first. A failed transfer or a reply that doesn't match OK3 throws
        /// ErrorWritintToDeviceException.
        /// </summary>
        private void _CommitStat(DevCommands comm, ushort stat)
        {
            var cmd = DMEM_ADDR.DEV_COMM[comm];
            cmd[8] = (byte) stat;
            cmd[9] = (byte) (stat >> 8);
            byte[] ret;
            if (!_irda.transfer(cmd, out ret))
            {
                throw new ErrorWritintToDeviceException();
            }
            if (!Device.CHECK_RESULT(ret, DevCommands.OK3))
            {
                throw new ErrorWritintToDeviceException();
            }
        }


        #endregion

        /// <summary>
        /// Chains to this() so every field and auto-property starts at its default before _irda is
        /// set, as a struct constructor must assign them all.
        /// </summary>
        public DeviceInfo(IrDA.IrDAdrv irda) : this()
        {
            _irda = irda;
        }

        public ushort SearchThreshold
        {
            // Raw 16-bit EEPROM word at 0x36, with no scaling.
            get { return _ReadSearchThreshold(0x36); }
            set { _WriteSearchThreshold(value, 0x36); }
        }

        public double SearchNeutronThreshold
        {
            get
            {
                // Stored in tenths, so a word of 25 reads as 2.5.
                ushort ch = _ReadSearchThreshold(0x38);
                return ch/10.0;
            }
            set
            {
                // The cast truncates, so 2.57 is stored as 25 and reads back as 2.5.
                var s = (ushort) (value*10);
                _WriteSearchThreshold(s, 0x38);
            }
        }

        /// <summary>
        /// Each threshold is a 4-byte float spanning two EEPROM words. Each of the addresses 0x66,
        /// 0x6C, 0x70 and 0x74 is followed by its second word at +2.
        /// </summary>
        public double ThresholdDER1
        {
            get { return _ReadThreshold(0x70); }
            set { _WriteThreshold(value, 0x70); }
        }

        public double ThresholdDER2
        {
            get { return _ReadThreshold(0x74); }
            set { _WriteThreshold(value, 0x74); }
        }

        public double ThresholdDE
        {
            get { return _ReadThreshold(0x6C); }
            set { _WriteThreshold(value, 0x6C); }
        }

        public double ThresholdDER
        {
            get { return _ReadThreshold(0x66); }
            set { _WriteThreshold(value, 0x66); }
        }



        public double CoefficientNGamma
        {
            get
            {
                byte[] ret;
                if (!_irda.transfer(DMEM_ADDR.DEV_COMM[DevCommands.GET_COEFFICIENT_N_GAMMA], out ret))
                {
                    throw new ErrorReadingFromDeviceException();
                }
                if (!Device.CHECK_RESULT(ret, DevCommands.OK5))
                {
                    throw new ErrorReadingFromDeviceException();
                }
                // The coefficient comes in tenths in reply bytes 6 and 7, so a raw 15 gives 1.5.
                return (ret[6] | ret[7] << 8)/10.0;
            }
            set
            {
                byte[] buff = DMEM_ADDR.DEV_COMM[DevCommands.SET_COEFFICIENT_N_GAMMA];
                // Truncated to tenths, so 1.57 is sent as 15. Only values up to 6553.5 fit the
                // ushort.
                var data = (ushort) (value*10);
                buff[8] = (byte) data;
                buff[9] = (byte) (data >> 8);
                byte[] ret;
                if (!_irda.transfer(buff, out ret))
                {
                    throw new ErrorWritintToDeviceException();
                }
                if (!Device.CHECK_RESULT(ret, DevCommands.OK3))
                {
                    throw new ErrorReadingFromDeviceException();
                }
            }
        }

        public double CoefficientNNeutron
        {
            get { 
                // EEPROM word 0x20 packs two bytes, and the high byte holds this coefficient in
                // tenths. A word of 0x1E05 gives 0x1E = 30, read as 3.0.
                ushort g = _ReadSearchThreshold(0x20);
                return (g>>8)/10.0;
         }
            set
            {
                ushort g = 0;
                // The low byte must be kept, so the current word is read first. A failed read
                // throws before anything is written.
                if (!_ReadWordEEPROM(0x20, ref g))
                    throw new BadReplyException();
                // Keeps the low byte and replaces the high byte: 4.2 with a current word of 0x1E05
                // becomes 0x2A05. Only values from 0 to 25.5 fit the byte.
                g = (ushort) ((g & 0xFF) | (byte) (value*10)<<8);
                _WriteSearchThreshold(g, 0x20);
            }
        }

        public ushort HistoryRecordingInterval
        {
            get
            {
                byte[] ret;
                if (!_irda.transfer(DMEM_ADDR.DEV_COMM[DevCommands.GET_HISTORY_INTERVAL], out ret))
                {
                    throw new ErrorReadingFromDeviceException();
                }
                if (!Device.CHECK_RESULT(ret, DevCommands.OK4))
                {
                    throw new ErrorReadingFromDeviceException();
                }
                // The interval is returned raw from reply bytes 6 and 7, low byte first.
                return (ushort) ((ret[6] | ret[7] << 8));
            }
            set
            {
                byte[] buff = DMEM_ADDR.DEV_COMM[DevCommands.SET_HISTORY_INTERVAL];
                // Low byte at 8 and high byte at 9, the same layout the EEPROM and status setters
                // use.
                buff[8] = (byte) value;
                buff[9] = (byte) (value >> 8);
                byte[] ret;
                if (!_irda.transfer(buff, out ret))
                {
                    throw new ErrorWritintToDeviceException();
                }
                if (!Device.CHECK_RESULT(ret, DevCommands.OK3))
                {
                    throw new ErrorReadingFromDeviceException();
                }
            }
        }

        public ushort TimeBeforeFirstRecord
        {
            // The getter does not query the device.
            get { return 1 ; }
            set
            {
                byte[] buff = DMEM_ADDR.DEV_COMM[DevCommands.SET_TIME_BEFORE_FIRST_RECORD];
                buff[8] = (byte) value;
                buff[9] = (byte) (value >> 8);
                byte[] ret;
                if (!_irda.transfer(buff, out ret))
                {
                    throw new ErrorWritintToDeviceException();
                }
                if (!Device.CHECK_RESULT(ret, DevCommands.OK3))
                {
                    throw new ErrorReadingFromDeviceException();
                }
            }
        }

        /// <summary>
        /// Setting current time to device
        /// </summary>
        public void SetTime()
        {
            byte[] buff = DMEM_ADDR.DEV_COMM[DevCommands.SET_TIME];
            DateTime dateTime = DateTime.Now;
            // Seconds since the start of 1999, counted from the local clock reading. Only the low
            // 32 bits are sent, low byte first in bytes 6 to 9. One day after the epoch (86400 =
            // 0x00015180) goes out as 0x80, 0x51, 0x01, 0x00.
            var seconds = (long)(dateTime - new DateTime(1999, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            buff[6] = (byte)seconds;
            buff[7] = (byte)(seconds >> 8);
            buff[8] = (byte)(seconds >> 16);
            buff[9] = (byte)(seconds >> 24);
            byte[] ret;
            if (!_irda.transfer(buff, out ret))
            {
                throw new ErrorWritintToDeviceException();
            }
            if (!Device.CHECK_RESULT(ret, DevCommands.OK3))
            {
                throw new ErrorReadingFromDeviceException();
            }
        }

        /// <summary>
        /// Setting time to device
        /// </summary>
        /// <param name="dt">DateTime</param>
        public void SetTime(DateTime dt)
        {
            byte[] buff = DMEM_ADDR.DEV_COMM[DevCommands.SET_TIME];
            byte[] ret;
            // Same encoding as SetTime(). DateTime subtraction ignores Kind, so local and UTC
            // values with the same clock reading give the same seconds.
            var seconds = (long)(dt - new DateTime(1999, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            buff[6] = (byte)seconds;
            buff[7] = (byte)(seconds >> 8);
            buff[8] = (byte)(seconds >> 16);
            buff[9] = (byte)(seconds >> 24);
            if (!_irda.transfer(buff, out ret))
            {
                throw new ErrorWritintToDeviceException();
            }
            if (!Device.CHECK_RESULT(ret, DevCommands.OK3))
            {
                throw new ErrorReadingFromDeviceException();
            }
        }

        internal DateTime _GetTime()
        {
            byte[] result;
            if (!_irda.transfer(DMEM_ADDR.DEV_COMM[DevCommands.GET_TIME], out result))
            {
                throw new ErrorWritintToDeviceException();
            }
            if (!Device.CHECK_RESULT(result, DevCommands.OK2))
            {
                throw new ErrorReadingFromDeviceException();
            }
            // The time reply carries its four bytes at offsets 4 to 7, unlike the word replies,
            // which start at 6.
            var time = _BYTE_TO_TIME(result[4], result[5], result[6], result[7]);
            return time;
        }

        /// <summary>
        /// Converting seconds since 01.01.1999 (low byte first) to DateTime
        /// </summary>
        /// <param name="x1">byte</param>
        /// <param name="x2">byte</param>
        /// <param name="x3">byte</param>
        /// <param name="x4">byte</param>
        /// <returns></returns>
        private static DateTime _BYTE_TO_TIME(byte x1, byte x2, byte x3, byte x4)
        {
            // x1 is the least significant byte. 0x80, 0x51, 0x01, 0x00 gives 86400 seconds, one
            // day after the epoch.
            long a = (((x4) * 256 + x3) * 256 + x2) * 256 + x1;
            return new DateTime(1999, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(a);
        }

        // method to open IrDA connection with sensor

        public void Connect()
        {
            // Connect(0) opens the link. A failure throws before any cached value is touched.
            if (!_irda.Connect(0))
            {
                throw new DeviceConnectionException();
            }
            // The status words are read again from the device now on the link.
            _statDsp = _statAlarm = null;
            byte[] result;
            // The four reads below are independent. A failed transfer or an unexpected reply
            // leaves that property's previous value in place and moves on to the next read.
            if (_irda.transfer(DMEM_ADDR.DEV_COMM[DevCommands.GET_DEVICE_ID], out result))
                if (Device.CHECK_RESULT(result, DevCommands.OK_ARR))
                {
                    SerialNumber = Device.GET_STRING_VALUE(result);
                }
            if (_irda.transfer(DMEM_ADDR.DEV_COMM[DevCommands.GET_BATTERY_STATUS_VOLTS], out result))
                if (Device.CHECK_RESULT(result, DevCommands.OK5))
                {
                    // Raw ADC count from bytes 6 and 7, scaled by 2.5/4096 volts per count, so
                    // 2458 gives about 1.50 V.
                    BatteryStatusVolts = ((result[6] + 256*result[7])*2.5)/4096;
                }

            if (_irda.transfer(DMEM_ADDR.DEV_COMM[DevCommands.GET_BATTERY_THRESHOLD], out result))
                if (Device.CHECK_RESULT(result, DevCommands.OK4))
                {
                    _battThreshold = ((result[6] + 256*result[7])*2.5)/4096;
                }

            if (_irda.transfer(DMEM_ADDR.DEV_COMM[DevCommands.GET_DEVICE_VERSION], out result))
                if (Device.CHECK_RESULT(result, DevCommands.OK_ARR))
                {
                    string str = Device.GET_STRING_VALUE(result);
                    var lstr = new List<char>();
                    // The first six characters of the returned string are dropped before splitting
                    // on spaces.
                    for (int i = 6; i < str.Length; i++)
                    {
                        lstr.Add(str[i]);
                    }
                    var b = new System.Text.StringBuilder().Append(lstr.ToArray()).ToString().Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
                    // Needs at least three space-separated tokens, and a third token of eight or
                    // more characters. Otherwise an exception leaves Connect after SerialNumber
                    // and the battery values were already set.
                    HardwareVersion = b[1] + " " + b[2].Substring(0, 8);
                }
        }

        // method to close connection with sensor

        public void Disconnect()
        {
            // After the link is closed, the driver library is closed and initialised again before
            // any later Connect.
            _irda.Close();
            _irda.CloseLibrary();
            _irda.InitLibraty();
        }

        private double _ReadThreshold(byte th)
        {
            ushort u = 0;
            var b = new byte[4];
            // The low word is at th and the high word at th + 2. Each word is split low byte
            // first, giving the four bytes b[0..3] that TexasConverter decodes.
            if (!_ReadWordEEPROM(th, ref u))
                throw new BadReplyException();
            b[0] = (byte) (u & 0xFF);
            b[1] = (byte) (u >> 8);
            if (!_ReadWordEEPROM((ushort) (th + 2), ref u))
                throw new BadReplyException();
            b[2] = (byte) (u & 0xFF);
            b[3] = (byte) (u >> 8);
            return TexasConverter.BYTE_TO_DOUBLE(b);
        }

        private void _WriteThreshold(double value, byte threshold)
        {
            var bytes = new byte[4];
            // Reverses _ReadThreshold: bytes 0–1 become the word at threshold and bytes 2–3 the
            // word at threshold + 2. BitConverter reads in host byte order, which matches the
            // low-byte-first layout on a little-endian machine.
            TexasConverter.DOUBLE_TO_BYTE(value, bytes);
                ushort u = BitConverter.ToUInt16(bytes, 0);
                WriteWordEEPROM(threshold, u);
                u = BitConverter.ToUInt16(bytes, 2);
                WriteWordEEPROM((ushort) (threshold + 2), u);
        }

        

        /// <summary>
        /// Reads a single EEPROM word. Any failure after the retries becomes BadReplyException.
        /// </summary>
        private ushort _ReadSearchThreshold(byte th)
        {
            ushort u = 0;
                if (!_ReadWordEEPROM(th, ref u))
                    throw new BadReplyException();
            return u;
        }

        private void _WriteSearchThreshold(ushort value, byte threshold)
        {

                WriteWordEEPROM(threshold, value);
        }

        /// <summary>
        /// Writing takes two commands: SET_ADDRESS selects the EEPROM address, then SET_WORD stores
        /// the value there. Each step is tried up to ten times and throws
        /// ErrorWritintToDeviceException if all ten fail, so a failed word write may leave the
        /// address already set.
        /// </summary>
        public void WriteWordEEPROM(ushort addr, ushort word)
        {
            bool res = false;
            for (int i=0;i<10; i++)
            {
                res = _SetAddress(addr);
                if (res) break;
            }
            if (!res)
                throw new ErrorWritintToDeviceException();
            for (int i=0; i<10; i++)
            {
                 res = _SetWord(word);
                if (res) break;
            }
            if (!res)
                throw new ErrorWritintToDeviceException();
        }

        /// <summary>
        /// Same address-then-word sequence as WriteWordEEPROM, with ten tries per step. Failures
        /// return false instead of throwing, and then word is left unchanged.
        /// </summary>
        private bool _ReadWordEEPROM(ushort addr, ref ushort word)
        {
            bool res = false;
            for (int i=0;i<10; i++)
            { 
            res = _SetAddress(addr);
                if (res) break;
            }
            if (!res)
                return false;
            for (int i=0;i<10; i++)
            { 
            res = _GetWord(ref word);
                if (res) break;
            }
            if (!res)
                return false;
            return true;
        }

        private bool _SetWord(ushort word)
        {
            byte[] temp = DMEM_ADDR.DEV_COMM[DevCommands.SET_WORD];
            temp[8] = (byte)word;
            temp[9] = (byte)(word >> 8);
            byte[] buff;
            if (!_irda.transfer(temp, out buff))
            {
                return false;
            }
            if (!Device.CHECK_RESULT(buff, DevCommands.OK3))
            {
                return false;
            }
            return true;
        }

        private bool _SetAddress(ushort addr)
        {
            byte[] temp = DMEM_ADDR.DEV_COMM[DevCommands.SET_ADDRESS];
            temp[8] = (byte)addr;
            // The address goes into bytes 8 and 9, low byte first. Success needs both a completed
            // transfer and an OK3 reply.
            temp[9] = (byte)(addr >> 8);
            byte[] buff;
            return _irda.transfer(temp, out buff) && Device.CHECK_RESULT(buff, DevCommands.OK3);
        }


        private bool _GetWord(ref ushort word)
        {
            byte[] temp = DMEM_ADDR.DEV_COMM[DevCommands.GET_WORD];
            byte[] buff;
            if (!_irda.transfer(temp, out buff))
            {
                return false;
            }
            if (!Device.CHECK_RESULT(buff, DevCommands.OK4))
            {
                return false;
            }
            try
            {
                // The word sits in reply bytes 6 and 7, low byte first.
                word = (ushort)((buff[6]) | (buff[7]) << 8);
            }
            catch
            {
            }
            return true;
        }

        public bool ReadHistoryRecordCount()
        {
            ushort count = 0;
            if (!_ReadWordEEPROM(_ADDRESS_HISTORY_REC_COUNT, ref count))
            {
                return false;
            }
            // A raw counter of 32768 or more is reported as 990 records. Otherwise it is an offset
            // from 272 in steps of 8, so 352 gives (352 − 272) / 8 = 10.
            HistoryCount = count >=32768 ? (ushort)990 : (ushort)((count-272)/8);
            return true;
        }

        public IEnumerable<HistoryRecord> GetHistoryRecord(bool first = false)
        {
            // first=true starts from the beginning with GET_HISTORY; later calls use
            // GET_HISTORY_NEXT to get the following page.
            byte[] cmndData = first ? DMEM_ADDR.DEV_COMM[DevCommands.GET_HISTORY] : DMEM_ADDR.DEV_COMM[DevCommands.GET_HISTORY_NEXT];
            byte[] buff;
            int count;
            if (!_irda.transfer(cmndData, cmndData.Length, out buff, out count))
            {
                throw new Exception();
            }
            int i;
            // i is the payload length. Fewer than 16 bytes, including -1 for a rejected reply,
            // means no full record, so paging ends and null, not an empty list, is returned.
            if ((i = _CheckHistoryResult(buff)) < 16)
            {
                HistoryEnd = true;
                return null;
            }
            var list = new List<HistoryRecord>();
            var temp = new byte[16];
            // Records are 16 bytes each, starting at reply offset 6. A length field of 51 gives i
            // = 48 and three records, at offsets 6, 22 and 38.
            for (int j = 0; j < i; j = j + 16)
            {
                Array.Copy(buff, 6 + j, temp, 0, 16);
                HistoryRecord history;
                // Records with an unrecognised type byte are dropped, so the list can be shorter
                // than i / 16.
                if ((history = _ParseHistoryRecord(temp))!=null)
                    list.Add(history);
            }
            return list;
        }

        private HistoryRecord _ParseHistoryRecord(IList<byte> buff)
        {
            // Layout: bytes 0–3 time, 4–5 gamma count rate as a signed 16-bit value, 7 type, and
            // 8–11 and 12–15 as 4-byte floats decoded by TexasConverter. Byte 6 is not read.
            var  hr = new HistoryRecord
            {
                Type = (char) buff[7],
                DateTime = _BYTE_TO_TIME(buff[0], buff[1], buff[2], buff[3]),
                CpsGamma = BitConverter.ToInt16(buff.ToArray(), 4),
                DER = new UnitValue(TexasConverter.BYTE_TO_DOUBLE(new List<byte> {buff[8], buff[9], buff[10], buff[11]}), UnitCode.uR_h),

                DE = new UnitValue(TexasConverter.BYTE_TO_DOUBLE(new List<byte> {buff[12], buff[13], buff[14], buff[15]}), UnitCode.mkR)
            };
            // Only these ten type codes are accepted. Any other type byte makes this return null,
            // and the caller skips the record.
            if (hr.Type != '1' &&
                hr.Type != '0' &&
                hr.Type != 'A' &&
                hr.Type != 'F' &&
                hr.Type != 'C' &&
                hr.Type != 'S' &&
                hr.Type != 's' &&
                hr.Type != 'e' &&
                hr.Type != 'E' &&
                hr.Type != 'D')
                return null;
            return hr;
        }

        private int _CheckHistoryResult(IList<byte> buff)
        {
            byte[] check = DMEM_ADDR.DEV_COMM[DevCommands.OK_HISTORY];

            // Replies shorter than the OK_HISTORY template are rejected with -1.
            if (buff.Count < check.Length)
            {
                return -1;
            }
            // Byte 0 (page status) and byte 2 are not compared; every other template byte must
            // match.
            for (int i = 1; i < check.Length; i++)
            {
                if (i != 2 && buff[i] != check[i])
                {
                    return -1;
                }
            }
            // Only 0x90 means more pages follow. Any other status sets HistoryEnd, including one
            // that returns -1 below.
            HistoryEnd = (buff[0] != 0x90);
            if ((buff[0] == 0x90) || (buff[0] == 0xA0))
            {
                // Bytes 4 and 5 hold a big-endian length that counts three bytes besides the
                // records, so 0x00 0x33 gives 51 − 3 = 48.
                return 256*buff[4] + buff[5] - 3;
            }
            return -1;
        }

        ////////////////////////////////////////
        // For BT (GN)

        public IEnumerable<HistoryRecord1703_GN> GetHistoryRecordBt(bool first = false)
        {
            byte[] cmndData = first ? DMEM_ADDR.DEV_COMM[DevCommands.GET_HISTORY] : DMEM_ADDR.DEV_COMM[DevCommands.GET_HISTORY_NEXT];
            // ReadPagerType must succeed on the first page because it sets GN, which decides how
            // ParseHistoryRecord decodes bytes 6 and 7 of every record.
            if (first && ReadPagerType() == string.Empty)
            {
                throw new Exception("NotPagerTypeRead");
            }
            byte[] buff;
            int count;
            if (!_irda.transfer(cmndData, cmndData.Length, out buff, out count))
            {
                throw new Exception();
            }
            int i;
            // Same paging rule as GetHistoryRecord but with 8-byte records, so fewer than 8
            // payload bytes end the history.
            if ((i = _CheckHistoryResult(buff)) < 8)
            {
                HistoryEnd = true;
                return null;
            }
            var list = new List<HistoryRecord1703_GN>();
            var temp = new byte[8];
            for (int j = 0; j < i; j = j + 8)
            {
                Array.Copy(buff, 6 + j, temp, 0, 8);
                HistoryRecord1703_GN history;
                if ((history = ParseHistoryRecord(temp)) != null)
                {
                    // An 's' record is not returned itself. It yields a 'u' record when bit 0 of
                    // the high byte differs from bit 0 of the low byte, and a 'v' record when bit
                    // 1 differs; each keeps only its own bit of the low byte. Value 0x0100 thus
                    // yields one 'u' record with Value 0 and no 'v'.
                    if (history.Type == 's')
                    {
                        //Проверка нейтронной уставки 
                        if ( ((history.Value >> 8) & 0x01) != (history.Value & 0x01) )
                        {
                            char type = 'u';
                            var r = new HistoryRecord1703_GN()
                            {
                                Type = type,
                                DateTime = history.DateTime,
                                Value = (ushort)(history.Value & 1),
                                ValueGFloat = history.ValueGFloat,
                                ValueN = history.ValueN,
                                ValueNFloat = history.ValueNFloat
                            };
                            list.Add(r);
                        }
                        if (((history.Value >> 8) & 0x02) != (history.Value & 0x02))
                        {
                            char type = 'v';
                            var r = new HistoryRecord1703_GN()
                            {
                                Type = type,
                                DateTime = history.DateTime,
                                Value = (ushort)(history.Value & 2),
                                ValueGFloat = history.ValueGFloat,
                                ValueN = history.ValueN,
                                ValueNFloat = history.ValueNFloat
                            };
                            list.Add(r);
                            // Добавляется один лишний пэкет
                            if (((history.Value >> 8) & 0x01) != (history.Value & 0x01))
                                HistoryCount++;
                        }
                        // When neither bit differs, the record yields nothing, so HistoryCount is
                        // lowered by one.
                        if (((history.Value >> 8) & 0x01) == (history.Value & 0x01) && ((history.Value >> 8) & 0x02) == (history.Value & 0x02))
                            HistoryCount--;
                    }
                    else
                        list.Add(history);
                }
            }
            return list;
        }

        public HistoryRecord1703_GN ParseHistoryRecord(byte[] buff)
        {
            // Records are 8 bytes: 0–2 time, 3 type, and 4–7 values whose meaning depends on the
            // type and on GN.
            if (buff.Length < 8)
                return null;
            var hr = new HistoryRecord1703_GN
            {
                Type = (char)buff[3],
                DateTime = TexasConverter.BYTE_TO_TIME(buff[0], buff[1], buff[2], 0),
            };
            // For 'S' and 's', the word at bytes 4–5 is the value and ValueN stays 0. If that word
            // is zero, the word at 6–7 is used instead and ValueN becomes 1.
            if (hr.Type == 'S' || hr.Type == 's')
            {
                hr.ValueN = 0;
                hr.Value = (ushort)((buff[5] << 8) | buff[4]);
                if (hr.Value == 0)
                {
                    hr.ValueN = 1;
                    hr.Value = (ushort)((buff[7] << 8) | buff[6]);
                }
            }
            else
                hr.ValueGFloat = TexasConverter.BYTE_TO_DOUBLE(new List<byte> { buff[4], buff[5], 0, 0 });
            // Bytes 6–7 are decoded as a float only for GN devices, for every type including 'S'
            // and 's', and the sign is dropped. Otherwise ValueNFloat is 0.
            if (GN)
            {
                hr.ValueNFloat = TexasConverter.BYTE_TO_DOUBLE(new List<byte> { buff[6], buff[7], 0, 0 });
                if (hr.ValueNFloat < 0)
                    hr.ValueNFloat = hr.ValueNFloat * -1;
            }
            else
                hr.ValueNFloat = 0.0;
            return hr;
        }

        public string ReadPagerType()
        {
            byte[] cmndData = DMEM_ADDR.DEV_COMM[DevCommands.GET_PAGER_TYPE];
            byte[] buff;
            // Any failure returns an empty string without changing GN; GetHistoryRecordBt treats
            // that as an error on the first page.
            if (!_irda.transfer(cmndData, out buff))
            {
                return "";
            }
            if (!Device.CHECK_RESULT(buff, DevCommands.OK_ARR))
            {
                return "";
            }
            string ret = GetStringValue(buff);
            // The match ignores case: any reply containing "GN" in upper or lower case switches on
            // GN decoding.
            GN = ret.ToUpper().Contains("GN");
            return ret;
        }

        private string GetStringValue(byte[] b)
        {
            string s = "";
            try
            {
                // The text starts at reply byte 6. A reply shorter than six bytes throws inside
                // the try and yields an empty string.
                s = System.Text.Encoding.ASCII.GetString(b, 6, b.Length - 6);
            }
            catch
            {
            }
            return s;
        }
    }

    /// <summary>
    /// One 8-byte history entry from GetHistoryRecordBt. Value is set for 'S', 's', 'u' and 'v'
    /// entries, and ValueGFloat for the other types.
    /// </summary>
    public class HistoryRecord1703_GN
    {
        public DateTime DateTime { get; set; }
        public char Type { get; set; }
        public ushort Value { get; set; }
        public byte ValueN { get; set; }
        public double ValueNFloat { get; set; }
        public double ValueGFloat { get; set; }
        /// <summary>
        /// получить мощность дозы
        /// </summary>
        /// <param name="targetUnit"></param>
        /// <returns></returns>
        public UnitValue GetValueDER(UnitCode targetUnit)
        {
            // ValueGFloat is taken as a count rate in cps and converted by Converter.CONVERT to
            // the requested unit.
            return Converter.CONVERT(new UnitValue(ValueGFloat, UnitCode.cps), targetUnit);
        }

        public string StrType
        {
            get
            {
                // Maps type codes to resource text. Upper and lower case are accepted for C, A, F
                // and N. The code 's' has no case of its own and falls to default, which returns
                // the code character itself.
                switch (Type)
                {
                    case '0':
                        return Resources.DEV_OFF;
                    case '1':
                        return Resources.DEV_ON;
                    case 'C':
                    case 'c':
                        return Resources.CALIBRATION;
                    case 'A':
                    case 'a':
                        return Resources.ALARM_GAMMA;
                    case 'F':
                    case 'f':
                        return Resources.BACKGROUND;
                    case 'N':
                    case 'n':
                        return Resources.ALARM_NEUTRON;
                    case 'S':
                        // The 'S' text depends on ValueN from ParseHistoryRecord: 0 when the word
                        // at bytes 4–5 was non-zero, 1 when bytes 6–7 were used.
                        if (ValueN == 0)
                            return Resources.CHANGE_N_COEFF;
                        return Resources.CoeffNNeutronIsChanged;
                    case 'u':
                        if ((Value & 0x01) == 0)
                            return String.Format("{0}", Resources.CHANGE_SIGNALIZATION);
                        return String.Format("{0}", Resources.CHANGE_SIGNALIZATION);
                    case 'v':
                        if ((Value & 0x02) == 0)
                            return String.Format("{0}", Resources.CHANGE_SIGNALIZATION);
                        else
                            return String.Format("{0}", Resources.CHANGE_SIGNALIZATION);
                    default:
                        return Type.ToString();
                }
            }
        }
    }
}
