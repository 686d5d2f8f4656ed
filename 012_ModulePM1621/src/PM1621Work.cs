/*
 * Drives a PM1621 device through an IrDA driver. It finds and connects devices, reads and writes
 * configuration values, the clock, the status word and flag bytes, and downloads and decodes the
 * event history. Each device exchange sends a request built from a byte template in _devComm, and
 * the reply is accepted only when it starts with the expected reply prefix from the same table.
 * Private helpers signal failure with empty-message exceptions, which the public methods replace
 * with localized resource messages while letting other exceptions through. Two caching modes batch
 * many bit changes into one device write: StatusQueryMode for the status word, and paired
 * StartBitQuery/EndBitQuery calls for single flag bytes.
 */
using System;
using System.Windows.Forms;
using RDTShared;
using IrDA;
using System.Collections.Generic;
using System.Globalization;

namespace Module_PM1621
{
    /// <summary>
    /// All device I/O goes through _irda. When the driver could not be created it stays null, and
    /// every method that calls the private Connect() then fails with the ConnectionIsNotInitialized
    /// message.
    /// </summary>
    public class PM1621Work
    {
        #region definitions

        #region fields
        /// <summary>
        /// Null when IrDAdrv.GetIrDAdrv threw in the constructor; the private Connect() checks for
        /// that before each transfer.
        /// </summary>
        private IrDAdrv _irda;
        /// <summary>
        /// While _statusQueryMode is true, StatusWord reads and writes _statusWord instead of the
        /// device, and _statusWordChanged records whether that cache must be written back when the
        /// mode is switched off.
        /// </summary>
        private bool _statusQueryMode;
        private int _statusWord;
        private bool _statusWordChanged;
        /// <summary>
        /// Milliseconds that DeviceList keeps polling the driver for devices before it gives up.
        /// </summary>
        private const int _C_TIME_OUT = 5000;
        /// <summary>
        /// Maps a name to a request template or an expected reply prefix. Templates are patched in
        /// place, so patched bytes persist between calls and each sender rewrites every variable
        /// byte it depends on.
        /// </summary>
        private readonly Dictionary<string, byte[]> _devComm = new Dictionary<string, byte[]>();
        /// <summary>
        /// Culture used for every resource message lookup.
        /// </summary>
        private readonly CultureInfo _culture;
        /// <summary>
        /// An empty name disables AddLog.
        /// </summary>
        private string _logFileName = "";
        /// <summary>
        /// Open bit queries keyed by byte address: the cached byte value, and whether any bit in it
        /// changed since StartBitQuery.
        /// </summary>
        private readonly Dictionary<int, byte> _queryStatus = new Dictionary<int, byte>();
        private readonly Dictionary<int, bool> _queryChanged = new Dictionary<int, bool>();
        #endregion

        #region properties
        /// <summary>
        /// Forwards to the driver's irComm flag, so it needs the driver to have been created.
        /// </summary>
        public bool IsIrComm { set { _irda.irComm = value; } }
        #endregion
 
        #endregion

        #region public methods
        /// <summary>
        /// Creating the driver is allowed to fail: the instance is still built with _irda null, and
        /// the error surfaces later at the first device call.
        /// </summary>
        public PM1621Work(CultureInfo culture)
        {
            _culture = culture;
            try {
				_irda = IrDAdrv.GetIrDAdrv();
				// Driver log messages are routed into AddLog.
				_irda.OnWriteLogFile += AddLog;
			}
            catch (Exception)
            { _irda = null; }

            // The log goes to log.txt in the application folder; an existing file is deleted, so
            // each new instance starts an empty log.
            string logFile = Application.StartupPath + "\\log.txt";
            if (System.IO.File.Exists(logFile))
            {
                System.IO.File.Delete(logFile);
            }
            SetLogFileName(logFile);

            // The templates must exist before any property or method talks to the device.
            SetCommands();
        }

        /// <summary>
        /// Releases the driver library when the object is finalized, if the driver was created.
        /// </summary>
        ~PM1621Work()
        {
            if (null != _irda) _irda.CloseLibrary();
        }
        #endregion

        #region private methods
        /// <summary>
        /// Entries named Ok to Ok4 are reply prefixes matched by CheckResult; the rest are
        /// requests. The Get and Set templates used by the helpers have the register address at
        /// index 4, which the read and write helpers overwrite, and the Set templates carry the
        /// written value in their trailing bytes.
        /// </summary>
        private void SetCommands()
        {
            _devComm["Ok"] = new byte[] { 0xa0, 0x00, 0x05, 0xb2 };
            _devComm["Ok1"] = new byte[] { 0xa0, 0x00, 0x0c, 0x72, 0x00, 0x09 };
            _devComm["Ok2"] = new byte[] { 0xa0, 0x00, 0x08, 0xf2 };
            _devComm["Ok3"] = new byte[] { 0xa0, 0x00, 0x03 };
            _devComm["Ok4"] = new byte[] { 0xa0, 0x00, 0x08, 0x72, 0x00, 0x05 };

            //Commands
            _devComm["GetDeviceID"] = new byte[] { 0x83, 0x00, 0x05, 0xb1, 0x01 };
            _devComm["GetModeJob"] = new byte[] { 0x83, 0x00, 0x05, 0xb1, 0x05 };
            _devComm["SetModeJob"] = new byte[] { 0x82, 0x00, 0x0a, 0xb1, 0x05, 0x72, 0x00, 0x05, 0x00, 0x00 };
            _devComm["GetFloat"] = new byte[] { 0x83, 0x00, 0x05, 0xb1, 0x00 };
            _devComm["SetFloat"] = new byte[] { 0x82, 0x00, 0x0a, 0xb1, 0x00, 0xf2, 0x00, 0x00, 0x00, 0x00 };
            _devComm["GetByte"] = new byte[] { 0x83, 0x00, 0x05, 0xb1, 0x00 };
            _devComm["SetByte"] = new byte[] { 0x82, 0x00, 0x07, 0xb1, 0x00, 0xb2, 0x00 };
            _devComm["GetWord"] = new byte[] { 0x83, 0x00, 0x05, 0xb1, 0x00 };
            _devComm["SetWord"] = new byte[] { 0x82, 0x00, 0x0a, 0xb1, 0x00, 0x72, 0x00, 0x05, 0x00, 0x00 };
            _devComm["GetTime"] = new byte[] { 0x83, 0x00, 0x05, 0xb1, 0x11 };
            _devComm["SetTime"] = new byte[] { 0x82, 0x00, 0x0a, 0xb1, 0x11, 0xf2, 0x00, 0x00, 0x00, 0x00 };
            _devComm["GetDataM"] = new byte[] { 0x83, 0x00, 0x05, 0xb1, 0x01 };
            _devComm["GetHistory"] = new byte[] { 0x83, 0x00, 0x05, 0xb1, 0x40 };
            _devComm["DelHistory"] = new byte[] { 0x82, 0x00, 0x05, 0xb1, 0x42 };
            // Compared by CheckHistoryResult, which skips index 0 and the length byte at index 2.
            _devComm["OkHistory"] = new byte[] { 0x90, 0x00, 0x36, 0x72, 0x00 };
            // Requests the next history block after a reply that signalled more data.
            _devComm["GetHistoryNext"] = new byte[] { 0x83, 0x00, 0x03 };
            _devComm["SendCommand"] = new byte[] { 0x82, 0x00, 0x05, 0xb1, 0x00 };
            _devComm["GetFirmware"] = new byte[] { 0x83, 0x00, 0x07, 0xb1, 0xC8, 0xb2, 0x00 };
        }

        /// <summary>
        /// Every transfer helper calls this first. It throws the localized
        /// ConnectionIsNotInitialized message when the driver is missing or refuses to connect, and
        /// that non-empty message passes unchanged through the public catch blocks.
        /// </summary>
        private void Connect()
        {
            if (null == _irda || !_irda.Connect(false))
            {
                throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("ConnectionIsNotInitialized", _culture));
            }
        }

        /// <summary>
        /// Builds the serial from packed-decimal bytes of the device ID reply. b[7] gives the last
        /// two digits and b[6] the two before them; the newer layout adds b[9] as the top digits.
        /// For b[6]=0x12, b[7]=0x34 and b[9]=0x05, the old layout gives 1234 and the new one 51234.
        /// </summary>
        private static int GetSerial(byte[] b, bool isNew)
        {
            int result;
            if(isNew)
                result = Bin2Dec(b[7]) + (Bin2Dec(b[6]) * 100) + (Bin2Dec(b[9]) * 10000);
            else
                result = Bin2Dec(b[7]) + (Bin2Dec(b[6]) * 100);
            return result;
        }

        private void SetLogFileName(string name) { _logFileName = name; }

  		/// <summary>
  		/// Appends a timestamped line to the log file; file errors are swallowed, so a logging
  		/// failure never interrupts a device exchange.
  		/// </summary>
  		private void AddLog(string text)
        {
            if (_logFileName == "")
                return;

            string t = DateTime.Now.ToString("[dd-MM-yyyy HH:mm:ss] > ") + text + "\r\n";
            try { System.IO.File.AppendAllText(_logFileName, t); }
            catch (Exception) { }
        }

        /// <summary>
        /// Builds the manufacture date from packed-decimal bytes, always on day 1 of the month. The
        /// newer layout keeps two year digits in b[8] (0x19 gives 2019); the older keeps four
        /// digits in b[8] and b[9] (0x20, 0x19 gives 2019).
        /// </summary>
        private static DateTime GetDate(byte[] b, bool isNew)
        {
            int year;
            if(isNew)
                year = Bin2Dec(b[8]) + 2000;
            else
                year = (Bin2Dec(b[8]) * 100 + Bin2Dec(b[9]));
            int month = Bin2Dec(b[10]);
            // A month byte outside 1..12 returns the current time instead of throwing.
            if (month < 1 || month > 12) return DateTime.Now;
            return new DateTime(year, month, 1);
        }

        /// <summary>
        /// Decodes one packed-decimal byte: the high nibble is tens and the low nibble units, so
        /// 0x47 gives 47. Nibbles above 9 are not rejected; 0x1A gives 20.
        /// </summary>
        private static int Bin2Dec(byte b)
        {
            return 10 * ((0xF0 & b) >> 4) + (0x0F & b);
        }

        /// <summary>
        /// Each get performs a fresh device exchange, and the reply must start with the Ok1 prefix.
        /// The serial and date layout is chosen from the connected device's name. FirmwareVersion
        /// is filled from the driver's DeviceName.
        /// </summary>
        public DeviceInfo DevInfo
        {
            get
            {
                DeviceInfo info = new DeviceInfo();

                byte[] comm = _devComm["GetDeviceID"];

                Connect();
                                
                byte[] rbuf;

                if (!_irda.transfer(comm, out rbuf))
                    throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("CantGetDeviceNumber", _culture));
                
                if (!CheckResult(rbuf, "Ok1"))
                    throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("CantGetDeviceNumber", _culture));

                string name = _irda.GetCurrentDeviceName();
                // A name containing 1621M selects the newer serial and date layout.
                bool isNew = name.Contains("1621M");

                info.SerialNumber = GetSerial(rbuf, isNew);

                if (info.SerialNumber == -1)
                    throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("CantGetDeviceNumber", _culture));

                info.ManufacturedDate = GetDate(rbuf, isNew);

                info.FirmwareVersion = _irda.DeviceName;
                return info;
            }
        }

        /// <summary>
        /// Decodes the device's 4-byte float. The bytes are first swapped in pairs, giving the
        /// exponent, then a byte holding the sign and the top 7 mantissa bits, then two more
        /// mantissa bytes. The value is (1 + mantissa) * 2^(exponent - 128); exponent 0 leaves it
        /// unscaled. All-zero bytes mean 0. Example: 00 81 00 00 swaps to 81 00 00 00, so exponent
        /// 129, mantissa 0, result 2.
        /// </summary>
        private static double ByteToDouble(byte[] buff, int beg)
        {
            byte[] b = new byte[] {buff[beg + 1], buff[beg], buff[beg + 3], buff[beg + 2]};
            if (b[0] == 0 && b[1] == 0 && b[2] == 0 && b[3] == 0)
            {
                return 0;
            }
            byte sign = (b[1] > 128) ? (byte)1 : (byte)0; // признак знака
            int exponent = b[0]; // экспонента
            // The three terms weight the mantissa bits from 1/2 down to 1/2^23.
            double mantis= ((double)(b[1]&0x7F))/128 + ((double)b[2])/128/256 + ((double)b[3])/128/65536;
            double result= mantis+1;
            if (exponent != 0)
            {
                result *= Math.Pow(2, exponent - 128);
            }           
            if (sign == 1)
            {
                result = 0 - result;
            }
            return (Math.Round(result, 14));
        }

        /// <summary>
        /// Inverse of ByteToDouble, writing four bytes at buff[beg]. The magnitude is normalized
        /// into [1, 2) while the shifts are counted, and the leading 1 is dropped. Then 23 fraction
        /// bits are taken into mas[1..3] by comparing against halving powers of two, stopping early
        /// when the remainder matches exactly. Always returns true.
        /// </summary>
        private static bool DoubleToByte(double d, byte[] buff, int beg)
        {
            for (int i = 0; i < 4; i++)
            {
                buff[beg + i] = 0;
            }
            double val = d;
            if (0 == val)
                return true;
            // The scratch array is sized from beg, but only indices 0 to 3 are used; WriteFloat
            // passes 6.
            byte[] mas = new byte[beg];
            byte negativeFlag;
            if (val < 0)
            {
                val *= -1;
                negativeFlag = 0x80;
            }
            else
            {
                negativeFlag = 0x00;
            }
            byte beforeDecimalSeparatorFlag;
            // A magnitude above 1 stores the exponent as 128 | shift, otherwise as 128 - shift.
            // Exactly 1 takes the second branch with shift 0 and yields 128.
            if (val > 1)
            {
                beforeDecimalSeparatorFlag = 0x00;
            }
            else
            {
                beforeDecimalSeparatorFlag = 0x01;
            }
            byte maskBit = 0x80;
            double compareVal = 0x1;
            byte shift = 0;
            byte byteNum = 0x02;
            byte bitNum = 1;
            while (val >= (2))
            {
                shift++;
                val /= 2;
            }
            while (val < 1)
            {
                shift++;
                val *= 2;
            }
            val--;
            // compareVal starts at 1, which the fraction in [0, 1) never reaches, so the top bit
            // of mas[1] stays clear for the sign. The first real bit is 0x40, worth 1/2.
            for (byte i = 1; i <= 24; ++i)
            {
                if (val > compareVal)
                {
                    mas[byteNum - 1] = (byte)(mas[byteNum - 1] + maskBit);
                    val -= compareVal;
                }
                else if (val == compareVal)
                {
                    mas[byteNum - 1] = (byte)(mas[byteNum - 1] + maskBit);
                    break;
                }
                maskBit /= 2;
                compareVal /= 2;
                bitNum++;
                if (bitNum == 9)
                {
                    bitNum = 1;
                    byteNum++;
                    maskBit = 0x80;
                }
            }
            // Example: 2.0 normalizes with shift 1 to 1.0, giving fraction 0 and exponent 129. 0.5
            // normalizes upward with shift 1, giving exponent 127. Both decode back to the same
            // value in ByteToDouble.
            if (beforeDecimalSeparatorFlag == 0x01)
            {
                mas[0] = (byte)(128 - shift);
            }
            else
            {
                mas[0] = (byte)(128 | shift);
            }
            mas[1] = (byte)(mas[1] | negativeFlag);
            // Swapping pairs on output mirrors the swap in ByteToDouble, so 2.0 is written as 00
            // 81 00 00.
            buff[beg] = mas[1];
            buff[beg + 1] = mas[0];
            buff[beg + 2] = mas[3];
            buff[beg + 3] = mas[2];
            return true;
        }

        /// <summary>
        /// Little-endian 16-bit read: bytes 34 12 give 0x1234, which is 4660.
        /// </summary>
        private static int GetWord(byte[] b, int beg)
        {
            return b[beg] + b[beg + 1] * 256;
        }

        /// <summary>
        /// Little-endian write of a value in 0..65535 as low byte then high byte; always returns
        /// true.
        /// </summary>
        private static bool SetWord(int val, ref byte[] b, int beg)
        {
            b[beg] = (byte)(val % 256);
            b[beg + 1] = (byte)(val / 256);
            return true;
        }

        /// <summary>
        /// Requests the float register at addr, expects the Ok2 prefix and decodes the value from
        /// rbuf[4..7]. Failures throw empty-message exceptions, which GetDeviceParam and GetDose
        /// replace with localized text.
        /// </summary>
        private double ReadFloat(byte addr)
        {
            byte[] comm = _devComm["GetFloat"];
            comm[4] = addr;
            
            Connect();
            
            byte[] rbuf;
            
            if (!_irda.transfer(comm, out rbuf))
                throw new Exception();
            
            if (!CheckResult(rbuf, "Ok2"))
                throw new Exception();
            
            return ByteToDouble(rbuf, 4);
        }

        /// <summary>
        /// Encodes value into bytes 6..9 of the SetFloat template and expects the Ok3 prefix in the
        /// reply.
        /// </summary>
        private void WriteFloat(byte addr, double value)
        {
            byte[] comm = _devComm["SetFloat"];
            comm[4] = addr;
            
            if (!DoubleToByte(value, comm, 6))
                throw new Exception();
            
            Connect();
            
            byte[] rbuf;
            
            if (!_irda.transfer(comm, out rbuf))
                throw new Exception();
            
            if (!CheckResult(rbuf, "Ok3"))
                throw new Exception();
        }

        /// <summary>
        /// Any transfer or check failure inside the try becomes a localized resource message, but a
        /// Connect failure keeps its own message. The result is returned in local time.
        /// </summary>
        private DateTime? ReadDateTime()
        {
            byte[] comm = _devComm["GetTime"];
            
            Connect();
            
            DateTime dt;

            try
            {
                byte[] rbuf;
                
                if (!_irda.transfer(comm, out rbuf))
                    throw new Exception();
                
                if (!CheckResult(rbuf, "Ok2"))
                    throw new Exception();

                // The clock is a little-endian count of seconds since 2000-01-01 00:00 UTC in
                // rbuf[4..7]; bytes 80 51 01 00 are 86400 seconds, i.e. 2000-01-02 00:00 UTC.
                long sec = (((rbuf[7] * 256 + rbuf[6]) * 256) + rbuf[5]) * 256 + rbuf[4];
                dt = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(sec);
            }
            catch
            {
                throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableToSetDeviceConfigurationParameter", _culture));
            }

            return dt.ToLocalTime();
        }

        /// <summary>
        /// Expects a UTC value, as both callers convert with ToUniversalTime first. DateTime
        /// subtraction ignores Kind, so a local value would offset the device clock by the UTC
        /// offset. The seconds since 2000-01-01 are written little-endian into bytes 6..9; for
        /// example, 86400 becomes 80 51 01 00.
        /// </summary>
        private void WriteDateTime(DateTime value)
        {
            byte[] comm = _devComm["SetTime"];
            Connect();
            try
            {
                long sec = (long)(value - new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                for (int j = 0; j < 4; j++)
                {
                    comm[6 + j] = (byte)(sec % 256);
                    sec /= 256;
                }
                byte[] rbuf;
                int rcount;
                if (!_irda.transfer(comm, comm.Length, out rbuf, out rcount))
                    throw new Exception();

                if (!CheckResult(rbuf, "Ok3"))
                    throw new Exception();
            }
            catch
            {
                throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableToSetDeviceDatetime", _culture));
            }
        }

        /// <summary>
        /// Sends a one-byte command with no payload. Unlike the register helpers it reports failure
        /// with false instead of throwing, and the public callers turn false into their own
        /// messages.
        /// </summary>
        private bool SendCommand(byte command)
        {
            byte[] comm = _devComm["SendCommand"];
            comm[4] = command;

            Connect();

            byte[] rbuf;
            int rcount;
            if (!_irda.transfer(comm, comm.Length, out rbuf, out rcount))
                return false;

            if (!CheckResult(rbuf, "Ok3"))
                return false;

            return true;
        }

        /// <summary>
        /// Outside query mode every get is a device read of the word at address 5 and every set a
        /// device write; inside it, both use the cache.
        /// </summary>
        private int StatusWord
        {
            get
            {
                return _statusQueryMode ? _statusWord : ReadStatus();
            }
            set
            {
                if (_statusQueryMode)
                {
                    _statusWord = value;
                    _statusWordChanged = true;
                }
                else
                {
                    WriteStatus(value);
                }
            }
        }

        /// <summary>
        /// Switching on reads the status word once into the cache; switching off writes the cache
        /// back only if a setter changed it. _statusQueryMode is updated last, so the StatusWord
        /// getter used in the write-back still returns the cached value rather than rereading the
        /// device. Setting the current value again does nothing.
        /// </summary>
        public bool StatusQueryMode
        {
            get
            {
                return _statusQueryMode;
            }
            set
            {
                if (value == _statusQueryMode)
                    return;
                if (value)
                {
                    _statusWord = ReadStatus();
                    _statusWordChanged = false;
                }
                else
                {
                    if(_statusWordChanged)
                        WriteStatus(StatusWord);
                    _statusWordChanged = false;
                }
                _statusQueryMode = value;
            }
        }

        private int ReadStatus()
        {
            return ReadWord(5);
        }

        private void WriteStatus(int val)
        {
            WriteWord(5, val);
        }

        /// <summary>
        /// Tests one bit of the status word; the parameter switches use bits between 0 and 13.
        /// </summary>
        private bool ReadStatusBit(int bit)
        {
            int bitMask = 1 << bit;
            int status = StatusWord;
            return (status & bitMask) != 0;
        }

        /// <summary>
        /// Read-modify-write of one status bit. Clearing XORs the mask with 0xFFFF, so bit 3 gives
        /// 0xFFF7, and the AND keeps the other 16 bits. Outside query mode this costs one read and
        /// one write per call.
        /// </summary>
        private void WriteStatusBit(bool val, int bit)
        {
            int bitMask = 1 << bit;
            int status = StatusWord;
            
            if (!val)
            {
                bitMask ^= 65535;
                status &= bitMask;
            }
            else
                status |= bitMask;

            StatusWord = status;
        }

        /// <summary>
        /// Reads the 16-bit register at addr, expects the Ok4 prefix and takes the value
        /// little-endian from rbuf[6..7].
        /// </summary>
        private int ReadWord(byte addr)
        {
            Connect();
            
            byte[] comm = _devComm["GetWord"];
            comm[4] = addr;
            
            byte[] rbuf;
            
            if (!_irda.transfer(comm, out rbuf))
                throw new Exception();
            
            if (!CheckResult(rbuf, "Ok4"))
                throw new Exception();

           return GetWord(rbuf, 6);
        }
        
        /// <summary>
        /// Writes val little-endian into bytes 8..9 of the SetWord template and expects the Ok3
        /// prefix.
        /// </summary>
        private void WriteWord(byte addr, int val)
        {
            Connect();
            
            byte[] comm = _devComm["SetWord"];
            comm[4] = addr;
            
            if (!SetWord(val, ref comm, 8))
                throw new Exception();

            byte[] rbuf;
            
            if (!_irda.transfer(comm, out rbuf))
                throw new Exception();
            
            if (!CheckResult(rbuf, "Ok3"))
                throw new Exception();
        }

        /// <summary>
        /// Reads one byte register; the reply must start with the Ok prefix, and the value follows
        /// it at rbuf[4].
        /// </summary>
        private byte ReadByte(byte addr)
        {
            Connect();

            byte[] comm = _devComm["GetByte"];
            comm[4] = addr;

            byte val = 0;
            byte[] rbuf;

            if (!_irda.transfer(comm, out rbuf))
                throw new Exception();

            if (!CheckResult(rbuf, "Ok"))
                throw new Exception();

            val = rbuf[4];
            return val;
        }

        /// <summary>
        /// Puts addr at index 4 and val at index 6 of the SetByte template and expects the Ok3
        /// prefix.
        /// </summary>
        private void WriteByte(byte addr, byte val)
        {
            Connect();

            byte[] comm = _devComm["SetByte"];
            comm[4] = addr;
            comm[6] = val;

            byte[] rbuf;

            if (!_irda.transfer(comm, out rbuf))
                throw new Exception();

            if (!CheckResult(rbuf, "Ok3"))
                throw new Exception();
        }

        /// <summary>
        /// Uses the cached byte while a bit query is open for addr; otherwise it reads the device
        /// on each call.
        /// </summary>
        private bool ReadBit(byte addr, int bit)
        {
            byte val = _queryStatus.ContainsKey(addr) ?
                _queryStatus[addr] : ReadByte(addr);
            return (val & (1 << bit)) > 0;
        }

        /// <summary>
        /// With an open bit query the change only updates the cache. Otherwise the byte is read,
        /// one bit is set or cleared (bit 2 is cleared with the mask 0xFB), and the byte is written
        /// straight back.
        /// </summary>
        private void WriteBit(byte addr, int bit, bool value)
        {
            if (_queryStatus.ContainsKey(addr))
            {
                WriteBitQuery(addr, bit, value);
                return;
            }
            byte b = ReadByte(addr);
            if (value)
                b |= (byte)(1 << bit);
            else
                b &= (byte)((1 << bit) ^ 0xff);
            if (!_queryStatus.ContainsKey(addr))
                WriteByte(addr, b);
        }

        /// <summary>
        /// Opens a bit query by caching the byte at address and marking it unchanged. Calling it
        /// again for an open address rereads the device and drops any pending changes. The changes
        /// reach the device only through the matching EndBitQuery.
        /// </summary>
        public void StartBitQuery(byte address)
        {
            _queryStatus[address] = ReadByte(address);
            _queryChanged[address] = false;
        }

        /// <summary>
        /// Throws when no query is open for address.
        /// </summary>
        private bool ReadBitQuery(byte address, int bit)
        {
            if (_queryStatus.ContainsKey(address))
                return (_queryStatus[address] & (1 << bit)) > 0;
            throw new Exception("Wrong query read operation order!");
        }

        /// <summary>
        /// Changes one bit in the cached byte and marks the address dirty only when the byte
        /// actually changed, so rewriting a bit to its current value costs no device write later.
        /// </summary>
        private void WriteBitQuery(byte address, int bit, bool value)
        {
            if (!_queryStatus.ContainsKey(address))
                throw new Exception("Wrong query write operation order!");
            byte b = _queryStatus[address];
            byte t = b;
            if (value)
                t |= (byte)(1 << bit);
            else
                t &= (byte)((1 << bit) ^ 0xff);
            _queryStatus[address] = t;
            if (t != b)
                _queryChanged[address] = true;
        }

        /// <summary>
        /// Writes the cached byte once if any bit changed, then forgets the address. If that write
        /// throws, the query stays open with its cache. Throws when no query is open.
        /// </summary>
        public void EndBitQuery(byte address)
        {
            if (!_queryStatus.ContainsKey(address))
                throw new Exception("Wrong query end operation order!");
            if (_queryChanged[address])
                WriteByte(address, _queryStatus[address]);
            _queryStatus.Remove(address);
            _queryChanged.Remove(address);
        }

        #endregion

        #region public methods
        /// <summary>
        /// Returns the parameter boxed: floats scaled by 100000, the clock as a nullable DateTime,
        /// registers as int and flags as bool. Unknown parameters return null. Exceptions with an
        /// empty message, as thrown by the private helpers, become a localized message; all others
        /// are rethrown unchanged.
        /// </summary>
        public object GetDeviceParam(ConfigureParams param)
        {
            object pobject;
            try
            {
                switch (param)
                {
                    case ConfigureParams.DoseRateTh1:
                        // A stored 0.5 is returned as 50000.
                        pobject = ReadFloat(0x21) * (100000); break;
                    case ConfigureParams.DoseRateTh2:
                        pobject = ReadFloat(0x22) * (100000); break;
                    case ConfigureParams.DoseTh1:
                        pobject = ReadFloat(0x32) * (100000); break;
                    case ConfigureParams.DoseTh2:
                        pobject = ReadFloat(0x33) * (100000); break;
                    case ConfigureParams.DateTime:
                        pobject = ReadDateTime(); break;
                    case ConfigureParams.Voltage:
                        pobject = ReadWord(0x02); break;
                    case ConfigureParams.Rate:
                        pobject = ReadFloat(0xA3) * (100000); break;
                    case ConfigureParams.Dose:
                        pobject = ReadFloat(0x37) * (100000); break;
                    case ConfigureParams.Units:
                        pobject = ReadStatusBit(7); break;
                    case ConfigureParams.HistoryType:
                        // HistoryType is reported as the inverse of status bit 10, matching the
                        // inverted write in SetDeviceParam.
                        pobject = !ReadStatusBit(10); break;
                    case ConfigureParams.HistoryWriteDose:
                        pobject = ReadStatusBit(9); break;
                    case ConfigureParams.HistoryWriteRate:
                        pobject = ReadStatusBit(8); break;
                    case ConfigureParams.SoundRateAlarm:
                        pobject = ReadStatusBit(0); break;
                    case ConfigureParams.SoundDoseAlarm:
                        pobject = ReadStatusBit(1); break;
                    case ConfigureParams.HistoryStep:
                        pobject = ReadWord(0x98); break;
                    case ConfigureParams.IndicationDE:
                        pobject = ReadBit(0x97, 1); break;
                    case ConfigureParams.IndicationDER:
                        pobject = ReadBit(0x97, 0); break;
                    case ConfigureParams.IndicationSN:
                        pobject = ReadBit(0x97, 2); break;
                    case ConfigureParams.IndicationSearchMode:
                        pobject = ReadBit(0x97, 4); break;
                    case ConfigureParams.IndicationAudioMode:
                        pobject = ReadBit(0x97, 5); break;
                    case ConfigureParams.IndicationVibroMode:
                        pobject = ReadBit(0x97, 6); break;
                    case ConfigureParams.DERIndicationValue:
                        pobject = ReadBit(0x99, 0); break;
                    case ConfigureParams.DERIndicationTh1:
                        pobject = ReadBit(0x99, 1); break;
                    case ConfigureParams.DERIndicationTh2:
                        pobject = ReadBit(0x99, 2); break;
                    case ConfigureParams.DERIndicationStat:
                        pobject = ReadBit(0xA8, 0); break;
                    case ConfigureParams.DERIndicationOff:
                        pobject = ReadBit(0xA8, 1); break;
                    case ConfigureParams.DEIndicationValue:
                        pobject = ReadBit(0xA7, 0); break;
                    case ConfigureParams.DEIndicationTh1:
                        pobject = ReadBit(0xA7, 1); break;
                    case ConfigureParams.DEIndicationTh2:
                        pobject = ReadBit(0xA7, 2); break;
                    case ConfigureParams.DEIndicationReset:
                        pobject = ReadBit(0xA7, 3); break;
                    case ConfigureParams.DEIndicationAccTime:
                        pobject = ReadBit(0xA9, 0); break;
                    case ConfigureParams.DEIndicationOff:
                        pobject = ReadBit(0xA9, 2); break;
                    case ConfigureParams.EnableResetDose:
                        pobject = ReadStatusBit(3); break;
                    case ConfigureParams.SearchEnabled:
                        pobject = ReadStatusBit(6); break;
                    case ConfigureParams.AudioEnabled:
                        pobject = ReadStatusBit(12); break;
                    case ConfigureParams.VibroEnabled:
                        pobject = ReadStatusBit(13); break;
                    default:
                        pobject = null;
                        break;
                }
            }
            catch(Exception ex)
            {
                if(ex.Message == "")
                    throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableToGetDeviceConfigurationParameter", _culture));
                throw;
            }
            return pobject;
        }

        /// <summary>
        /// Values are unboxed with casts, so flags must be boxed bools; a wrong type throws
        /// InvalidCastException, whose non-empty message passes through the catch. Floats are
        /// divided by 100000 before encoding, the inverse of GetDeviceParam. Read-only parameters
        /// such as Voltage, Rate and Dose fall to the default branch and are ignored.
        /// </summary>
        public void SetDeviceParam(ConfigureParams param, object value)
        {
            try
            {
                switch (param)
                {
                    case ConfigureParams.DoseRateTh1:
                        WriteFloat(0x21, Convert.ToDouble(value) / (100000)); break;
                    case ConfigureParams.DoseRateTh2:
                        WriteFloat(0x22, Convert.ToDouble(value) / (100000)); break;
                    case ConfigureParams.DoseTh1:
                        WriteFloat(0x32, Convert.ToDouble(value) / (100000)); break;
                    case ConfigureParams.DoseTh2:
                        WriteFloat(0x33, Convert.ToDouble(value) / (100000)); break;
                    case ConfigureParams.DateTime:
                        // The device clock is kept in UTC, and WriteDateTime needs the converted
                        // value.
                        WriteDateTime(((DateTime)value).ToUniversalTime()); break;
                    case ConfigureParams.Units:
                        WriteStatusBit((bool)value, 7); break;
                    case ConfigureParams.HistoryType:
                        WriteStatusBit(!((bool)value), 10); break;
                    case ConfigureParams.HistoryWriteDose:
                        WriteStatusBit((bool)value, 9); break;
                    case ConfigureParams.HistoryWriteRate:
                        WriteStatusBit((bool)value, 8); break;
                    case ConfigureParams.SoundRateAlarm:
                        WriteStatusBit((bool)value, 0); break;
                    case ConfigureParams.SoundDoseAlarm:
                        WriteStatusBit((bool)value, 1); break;
                    // An out-of-range step makes Convert.ToUInt16 throw OverflowException before
                    // any transfer, and its message is rethrown unchanged.
                    case ConfigureParams.HistoryStep:
                        // The step is an unsigned 16-bit word of seconds, 0..65535.
                        WriteWord(0x98, Convert.ToUInt16(value)); break;
                    case ConfigureParams.IndicationDE:
                        WriteBit(0x97, 1,(bool)value); break;
                    case ConfigureParams.IndicationDER:
                        WriteBit(0x97, 0, (bool)value); break;
                    case ConfigureParams.IndicationSN:
                        WriteBit(0x97, 2, (bool)value); break;
                    case ConfigureParams.IndicationSearchMode:
                        WriteBit(0x97, 4, (bool)value); break;
                    case ConfigureParams.IndicationAudioMode:
                        WriteBit(0x97, 5, (bool)value); break;
                    case ConfigureParams.IndicationVibroMode:
                        WriteBit(0x97, 6, (bool)value); break;
                    case ConfigureParams.DERIndicationValue:
                        WriteBit(0x99, 0, true); break;
                    case ConfigureParams.DERIndicationTh1:
                        WriteBit(0x99, 1, (bool)value); break;
                    case ConfigureParams.DERIndicationTh2:
                        WriteBit(0x99, 2, (bool)value); break;
                    case ConfigureParams.DERIndicationStat:
                        WriteBit(0xA8, 0, (bool)value); break;
                    case ConfigureParams.DERIndicationOff:
                        WriteBit(0xA8, 1, (bool)value); break;
                    case ConfigureParams.DEIndicationValue:
                        WriteBit(0xA7, 0, true); break;
                    case ConfigureParams.DEIndicationTh1:
                        WriteBit(0xA7, 1, (bool)value); break;
                    case ConfigureParams.DEIndicationTh2:
                        WriteBit(0xA7, 2, (bool)value); break;
                    case ConfigureParams.DEIndicationReset:
                        WriteBit(0xA7, 3, (bool)value); break;
                    case ConfigureParams.DEIndicationAccTime:
                        WriteBit(0xA9, 0, (bool)value); break;
                    case ConfigureParams.DEIndicationOff:
                        WriteBit(0xA9, 2, (bool)value); break;
                    case ConfigureParams.EnableResetDose:
                        WriteStatusBit((bool)value, 3); break;
                    case ConfigureParams.SearchEnabled:
                        WriteStatusBit((bool)value, 6); break;
                    case ConfigureParams.AudioEnabled:
                        WriteStatusBit((bool)value, 12); break;
                    case ConfigureParams.VibroEnabled:
                        WriteStatusBit((bool)value, 13); break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                if (ex.Message == "")
                    throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableToSetDeviceConfigurationParameter", _culture));
                throw;
            }
        }

        /// <summary>
        /// The getter returns the device clock in local time; the setter converts the given time to
        /// UTC before writing. Both throw localized messages on device failures.
        /// </summary>
        public DateTime DeviceTime
        {
            get
            {
                DateTime? dt = ReadDateTime();
                return dt.HasValue ? dt.GetValueOrDefault() : DateTime.Now;
            }
            set
            {
                WriteDateTime(value.ToUniversalTime());
            }
        }

        /// <summary>
        /// Wraps a rate value as a channel 2 history record with the InstantPower type and the
        /// EChannelCount_s unit.
        /// </summary>
        private static HistoryRecord GenRate(double rate, DateTime dt)
        {
            HistoryRecord record = new HistoryRecord
            {
                Value = rate,
                Type = (byte)EType.InstantPower,
                ValueUnits = (byte)EValueUnits.EChannelCount_s,
                Channel = 2,
                DateTime = dt
            };
            return record;
        }

        /// <summary>
        /// Turns a cumulative dose reading into a delta record. The first reading (previousDose
        /// negative) yields 0 and later ones the increase since the previous reading, which is then
        /// updated through ref. Readings 5, 8 and 12 give 0, 3 and 4. DeviceDose keeps the raw
        /// reading.
        /// </summary>
        private static HistoryRecord GenDoseDelta(double dose, ref double previousDose, DateTime dt)
        {
            HistoryRecord record = new HistoryRecord
            {
                Value = previousDose < 0 ? 0 : dose - previousDose,
                Type = (byte)EType.Dose,
                ValueUnits = (byte)EValueUnits.EMicroSievert,
                Channel = 2,
                DateTime = dt,
                DeviceDose = dose
            };
            previousDose = dose;
            return record;
        }

        /// <summary>
        /// Downloads the history block by block: the first reply answers GetHistory, and while
        /// CheckHistoryResult reports more data, GetHistoryNext fetches the next block. Each block
        /// holds 8-byte slots from offset 6 up to its length byte. In a slot, byte 0 is the record
        /// type, bytes 1..3 the low three timestamp bytes and bytes 4..7 the value. Empty-message
        /// failures become ErrorWhileReadingHistoryFromDevice.
        /// </summary>
        public List<HistoryRecord> GetHistory()
        {
            List<HistoryRecord> records = new List<HistoryRecord>();
            byte[] comm = _devComm["GetHistory"];
            Connect();
            try
            {
                byte[] histbuf;
                int hisrcount;
                if (!_irda.transfer(comm, comm.Length, out histbuf, out hisrcount))
                    throw new Exception();

                int len;
                int es = CheckHistoryResult(histbuf, out len);
                if (es < 0 || len < 0)
                    throw new Exception();

                // Holds the top timestamp byte from the last type 0x03 slot. Slots before the
                // first such slot are skipped, and the value carries over into later blocks.
                byte historyType = 0;
                // -1 marks that no dose has been seen yet, so the first dose delta is 0; the
                // baseline also carries over between blocks.
                double prevousDose = -1;
                do
                {
                    for (int i = 6; i < len; i += 8)
                    {
                        if ((histbuf[i]) == 0x03)
                        {
                            historyType = histbuf[i + 7];
                        }
                        else if (historyType != 0)
                        {
                            // A type byte not handled below still yields a record with only
                            // Channel and DateTime set.
                            HistoryRecord record = new HistoryRecord {  Channel = 2};
                            DateTime dt = GetHistoryDate(histbuf, i + 1, historyType);
                            // Stored timestamps are UTC; records carry local time.
                            dt = dt.ToLocalTime();
                            switch (histbuf[i])
                            {
                                // Rate and dose slots replace the record with a generated one,
                                // which is then added once below.
                                case 0x01:
                                    record = GenRate(ByteToDouble(histbuf, i + 4) * 100000, dt);
                                    break;
                                case 0x02:
                                    double dose = ByteToDouble(histbuf, i + 4) * 100000;
                                    record = GenDoseDelta(dose, ref prevousDose, dt);
                                    break;
                                // Slots 0x04 to 0x09 add a rate record with the same value in
                                // addition to the event record added below.
                                case 0x04:
                                    record.Value = ByteToDouble(histbuf, i + 4) * 100000;
                                    record.Type = (byte)EType.OverBorderRStop;
                                    record.ValueUnits = (byte)EValueUnits.EChannelCount_s;
                                    records.Add(GenRate(record.Value, dt));
                                    break;
                                case 0x05:
                                    record.Value = ByteToDouble(histbuf, i + 4) * 100000;
                                    record.Type = (byte)EType.OverDoseRateStop;
                                    record.ValueUnits = (byte)EValueUnits.EChannelCount_s;
                                    records.Add(GenRate(record.Value, dt));
                                    break;
                                case 0x06:
                                    record.Value = ByteToDouble(histbuf, i + 4) * 100000;
                                    record.Type = (byte)EType.AccelerationStart;
                                    record.ValueUnits = (byte)EValueUnits.EChannelCount_s;
                                    records.Add(GenRate(record.Value, dt));
                                    break;
                                case 0x07:
                                    record.Value = ByteToDouble(histbuf, i + 4) * 100000;
                                    record.Type = (byte)EType.OverDoseRateStart;
                                    record.ValueUnits = (byte)EValueUnits.EChannelCount_s;
                                    records.Add(GenRate(record.Value, dt));
                                    break;
                                case 0x08:
                                    record.Value = ByteToDouble(histbuf, i + 4) * 100000;
                                    record.Type = (byte)EType.OverBorderRStart;
                                    record.ValueUnits = (byte)EValueUnits.EChannelCount_s;
                                    records.Add(GenRate(record.Value, dt));
                                    break;
                                case 0x09:
                                    record.Value = ByteToDouble(histbuf, i + 4) * 100000;
                                    record.Type = (byte)EType.OffScaleStart;
                                    record.ValueUnits = (byte)EValueUnits.EChannelCount_s;
                                    records.Add(GenRate(record.Value, dt));
                                    break;
                                // Slots 0x0A to 0x0C also add a dose delta record from the same
                                // reading, while the event record keeps the raw value.
                                case 0x0A:
                                    record.Value = ByteToDouble(histbuf, i + 4) * 100000;
                                    record.Type = (byte)EType.FirstThershold;
                                    record.ValueUnits = (byte)EValueUnits.EMicroSievert;
                                    records.Add(GenDoseDelta(record.Value, ref prevousDose, dt));
                                    break;
                                case 0x0B:
                                    record.Value = ByteToDouble(histbuf, i + 4) * 100000;
                                    record.Type = (byte)EType.SecondThreshold;
                                    record.ValueUnits = (byte)EValueUnits.EMicroSievert;
                                    records.Add(GenDoseDelta(record.Value, ref prevousDose, dt));
                                    break;
                                case 0x0C:
                                    record.Value = ByteToDouble(histbuf, i + 4) * 100000;
                                    record.Type = (byte)EType.Manual;
                                    record.ValueUnits = (byte)EValueUnits.EMicroSievert;
                                    records.Add(GenDoseDelta(record.Value, ref prevousDose, dt));
                                    // After a 0x0C slot the dose baseline is 0, so the next delta
                                    // is measured from zero instead of being treated as a first
                                    // reading.
                                    prevousDose = 0;
                                    break;
                                case 0x0D:
                                    record.Value = histbuf[i + 4];
                                    record.Type = (byte)EType.UserRecord;
                                    record.ValueUnits = (byte)EValueUnits.ENone;
                                    record.Channel = 0;
                                    break;
                                case 0x0E:
                                    // The value is the little-endian word at i + 4.
                                    record.Value = GetWord(histbuf, i + 4);
                                    record.Type = (byte)EType.StartOfSaving;
                                    record.ValueUnits = (byte)EValueUnits.ENone;
                                    record.Channel = 0;
                                    break;
                                case 0x0F:
                                    record.Value = 0;
                                    record.Type = (byte)EType.EndOfSaving;
                                    record.ValueUnits = (byte)EValueUnits.ENone;
                                    record.Channel = 0;
                                    break;
                            }
                            record.DateTime = dt;
                            records.Add(record);
                            // Only the event record is logged, not the extra rate or dose records
                            // added alongside it.
                            AddLog(String.Format("History record: Date:{1} Type:{0} Value:{2}", record.Type, record.DateTime, record.Value));
                        }
                    }
                    //Считывание следующих записей, если они еще есть
                    if (es < 1)
                        break;
                    // es of 1 means the block began with 0x90 and more follows. A follow-up reply
                    // whose length byte is below 6 is rejected.
                    comm = _devComm["GetHistoryNext"];
                    Connect();
                    if (!_irda.transfer(comm, comm.Length, out histbuf, out hisrcount))
                        throw new Exception();
                    es = CheckHistoryResult(histbuf, out len);
                    if (es < 0 || len < 6)
                        throw new Exception();
                } while (true); //считываем все записи
            }
            catch(Exception ex)
            {
                if (ex.Message == "")
                    throw new Exception("ErrorWhileReadingHistoryFromDevice");
                throw;
            }
            return records;
        }

        /// <summary>
        /// Assembles a 4-byte little-endian seconds count from the three bytes at off and the high
        /// byte dt. It then decodes the count with the int overload of GetDate, since the literal 0
        /// is an int and cannot bind to bool.
        /// </summary>
        private static DateTime GetHistoryDate(byte[] buff, int off, byte dt)
        {
            byte[] b = new byte[4];
            for (int i = 0; i < 3; i++)
            {
                b[i] = buff[i + off];
            }
            b[3] = dt;
            return GetDate(b, 0);
        }
        
        /// <summary>
        /// Reads four little-endian bytes at off as seconds since 2000-01-01 00:00 UTC and returns
        /// a UTC time; bytes 80 51 01 00 give 2000-01-02.
        /// </summary>
        private static DateTime GetDate(byte[] buff, int off)
        {

            long val = (((buff[off + 3] * 256 + buff[off + 2]) * 256) + buff[off + 1]) * 256 + buff[off];
            DateTime dt = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(val);
            return dt;
        }

        /// <summary>
        /// Polls the driver for devices matching PM1621 in a loop for up to _C_TIME_OUT ms and
        /// returns the first successful list. When none is found, each get blocks for the full 5
        /// seconds and then throws the localized CantFindDeviceOnAvailablePorts message.
        /// </summary>
        public List<string> DeviceList
        {
            get {
                List<string> handles = new List<string>();
                DateTime t = DateTime.Now;
                t = t.AddMilliseconds(_C_TIME_OUT);
                while (t >= DateTime.Now)
                {
                    if (_irda.GetDevicesList(out handles, "PM1621"))
                        return handles;
                }
                throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("CantFindDeviceOnAvailablePorts", _culture));}
        }

        /// <summary>
        /// Forwards the index to the driver's Connect and returns its result without throwing.
        /// </summary>
        public bool Connect(int idx)
        {
            return _irda.Connect(idx);
        }

        /// <summary>
        /// Closes the connection, unloads the driver library and initializes it again with
        /// InitLibraty.
        /// </summary>
        public void Disconnect()
        {
            _irda.Close();
            _irda.CloseLibrary();
            _irda.InitLibraty();
        }

        /// <summary>
        /// Compares only as many leading bytes as the named prefix has, so reply data after the
        /// prefix is ignored.
        /// </summary>
        private bool CheckResult(byte[] buff, string command)
        {
            byte[] b = _devComm[command];
            for (int i = 0; i < b.Length; ++i)
            {
                if (buff[i] != b[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Validates a history reply header. Bytes 1, 3 and 4 must match the OkHistory template,
        /// and byte 2 is the content length returned in len. Byte 0 decides the result: 1 for 0x90
        /// (GetHistory requests another block), 0 for 0xa0 (last block), and -1 for anything else
        /// or a reply shorter than the template, with len left at -1.
        /// </summary>
        private int CheckHistoryResult(byte[] buff, out int len)
        {
            len = -1;
            byte[] b = _devComm["OkHistory"];
            if (buff.Length < b.Length)
                return -1;
            for (int i = 1; i < b.Length; ++i)
            {
                if (i == 2)
                    continue;
                if (buff[i] != b[i])
                    return -1;
            }
            if (buff[0] == 0xa0 || buff[0] == 0x90)
            {
                len = buff[2];
                if (buff[0] == 0x90)
                    return 1;
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// Sends command byte 0x42 and maps a false result to the localized
        /// ErrorWhileClearingHistoryFromDevice message; a Connect failure keeps its own message.
        /// </summary>
        public void ClearHistory()
        {
            if (!SendCommand(0x42))
                throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("ErrorWhileClearingHistoryFromDevice", _culture));
        }

        /// <summary>
        /// Sends command byte 0x39 and maps a false result to the localized ErrorWhileResetingDose
        /// message; a Connect failure keeps its own message.
        /// </summary>
        public void ClearDose()
        {
            if (!SendCommand(0x39))
                throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("ErrorWhileResetingDose", _culture));
        }

        /// <summary>
        /// Reads the same register as the Dose parameter, scaled by 100000. Every failure,
        /// including a Connect failure, becomes the localized
        /// UnableToGetDeviceConfigurationParameter message.
        /// </summary>
        public double GetDose()
        {
            try
            {
                return ReadFloat(0x37) * (100000);
            }
            catch
            {
                throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableToGetDeviceConfigurationParameter", _culture));
            }
            
        }
        #endregion
    }
}
