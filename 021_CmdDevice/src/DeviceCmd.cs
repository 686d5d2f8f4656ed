/*
 * Builds and parses ASCII command frames for one fixed device type. The byte constructor checks an
 * incoming frame with a regex and a CRC, then takes out the serial, counter and payload. The
 * string constructor builds an outgoing frame with a counter and a trailing CRC. A static map
 * shared by every instance holds the last counter parsed for each serial, so a frame from a device
 * should be parsed before commands to it can continue its count. MakeParameters must run before
 * the parameter lookups, which compare upper-cased text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DeviceExceptions;

namespace CmdDevice
{
    public class DeviceCmd
    {
        #region Constants

        private const string DEVICE_TYPE = "PM1605";

        private const string SERIAL_CHAR = "#";
        private const string COUNT_CHAR = "$";
        private const string CRC_TXT = "CRC=";
        private const string STR_END = "\r\n";

        #endregion
        /// <summary>
        /// Keyed by the serial text exactly as received; the default comparer makes lookups
        /// case-sensitive.
        /// </summary>
        private static readonly Dictionary<string, UInt32> CmdNumber = new Dictionary<string, UInt32>();

        public byte[] BinaryData { get; private set; }

        public Dictionary<string, string> Parameters { get; private set; }

        public bool IsParsed { get; private set; }

        public string Serial { get; private set; }

        public string DeviceType
        {
            get { return DEVICE_TYPE; }
        }

        public UInt16 Number { get; private set; }

        public string StringData { get; private set; }


        public DeviceCmd(string devSerial, byte[] data)
        {
            var str = Encoding.ASCII.GetString(data);
            // The pattern expects the type tag, '#' then serial digits, '$' then counter digits, a
            // payload, then "CRC=" and digits; '$' is escaped because it is a regex anchor.
            var pattern = @"\b(?<dtype>{0}\w*)\s*{1}(?<number>\d*)\s*\{2}(?<count>\d*)\s*(?<data>[^\0]+?)\s*{3}(?<crc>\d*)";
            var ptrn = new Regex(String.Format(pattern, DEVICE_TYPE, SERIAL_CHAR, COUNT_CHAR, CRC_TXT), RegexOptions.IgnoreCase);
            Match m = ptrn.Match(str);
            // A frame that does not match at all is reported as a CRC failure too.
            if (!m.Success) throw new DeviceCrcException();
            // The checked span runs from the type tag up to the CRC digits, so it includes the
            // "CRC=" text.
            UInt16 crc = GetCRC(str.Substring(m.Groups["dtype"].Index, m.Groups["crc"].Index - m.Groups["dtype"].Index));
            if (crc != UInt16.Parse(m.Result("${crc}"))) throw new DeviceCrcException();
            StringData = m.Result("${data}").Trim();
            Console.WriteLine("Data: " + StringData);
            Serial = m.Result("${number}");
            // An all-zero serial is accepted whatever devSerial is, and a null devSerial skips the
            // check.
            if ((devSerial != null) &&
                (UInt64.Parse(Serial) != 0) &&
                (String.Compare(Serial, devSerial, StringComparison.OrdinalIgnoreCase) != 0)) throw new DeviceNumberException();
            Number = UInt16.Parse(m.Result("${count}"));
            // Stores the counter so MakeCmdNumber can continue from it.
            CmdNumber[Serial] = Number;
            IsParsed = true;
        }

        public DeviceCmd(string number, string cmd)
        {
            Serial = number;
            // If "123" last sent counter 7, this command uses 8. An unknown serial gives 0, and a
            // null serial with exactly one known device uses that device's counter.
            Number = MakeCmdNumber(number);
            const string pattern = "{0} {1}{2} {3} {4}";
            // The outgoing frame carries no serial, e.g. "PM1605 $8 cmd CRC=" followed by the CRC
            // digits and CRLF.
            string str = String.Format(pattern, DeviceType, COUNT_CHAR, Number.ToString("D"), cmd, CRC_TXT);
            UInt16 crc = GetCRC(str);
            str += crc.ToString("D");
            str += STR_END;
            Console.WriteLine(str);
            BinaryData = Encoding.ASCII.GetBytes(str);
            IsParsed = true;
        }

        private UInt16 MakeCmdNumber(string number)
        {
            if (number == null &&
                CmdNumber.Count == 1)
                return (UInt16)(CmdNumber.ElementAt(0).Value + 1);
            if (number == null ||
                !CmdNumber.ContainsKey(number))
                return 0;
            UInt32 num = CmdNumber[number];
            // The map is not updated, so repeated commands without a new parsed frame reuse the
            // same number. A stored 65535 wraps to 0.
            return (UInt16)(++num);
        }
        
        /// <summary>
        /// Moves a counter to a new serial key, replacing any entry already under it; it does
        /// nothing if the old key is absent or equals the new one ignoring case.
        /// </summary>
        public static void ChangeDeviceNumber(string oldNumber, string newNumber)
        {
            if (CmdNumber == null ||
                !CmdNumber.ContainsKey(oldNumber))
                return;
            if (String.Compare(oldNumber, newNumber, StringComparison.OrdinalIgnoreCase) == 0)
                return;
            if (CmdNumber.ContainsKey(newNumber))
                CmdNumber.Remove(newNumber);
            CmdNumber.Add(newNumber, CmdNumber[oldNumber]);
            CmdNumber.Remove(oldNumber);
        }

        /// <summary>
        /// Reflected CRC-16 over the ASCII bytes, least significant bit first, starting at 0xFFFF
        /// with a final complement.
        /// </summary>
        private UInt16 GetCRC(string data)
        {
            const int POLIN = 0x8408;
            UInt16 crc = 0xFFFF;
            byte[] buf = Encoding.ASCII.GetBytes(data);
            foreach (byte t in buf)
            {
                crc ^= t;
                for (int j = 0; j < 8; j++)
                {
                    if ((crc & 0x0001) == 0)
                    {
                        crc >>= 1;
                    }
                    else
                    {
                        crc >>= 1;
                        crc ^= POLIN;
                    }
                }
            }
            return (UInt16)(~crc);
        }

        public void MakeParameters()
        {
            // Rebuilt on every call from whitespace-separated name=value pairs, with both sides
            // upper-cased.
            Parameters = new Dictionary<string, string>();
            var ptrn = new Regex(@"\b(?<paramname>\w*)=(?<paramval>\S*)", RegexOptions.IgnoreCase);
            var matches = ptrn.Matches(StringData);
            for (int i = 0; i < matches.Count; i++)
            {
                var str = matches[i].Result("${paramname}").Trim().ToUpper();
                // A repeated name gets its match index appended, so a second "A" found as match 2
                // is stored as "A2".
                if (Parameters.ContainsKey(str))
                    str += i.ToString("D");
                Parameters[str] = matches[i].Result("${paramval}").Trim().ToUpper();
            }
        }

        public string GetParams(string id)
        {
            var pid = id.ToUpper();
            if (Parameters.ContainsKey(pid))
                return Parameters[pid];
            throw new KeyNotFoundException();
        }

        public bool IsParamContain(string id)
        {
            var pid = id.ToUpper();
            return Parameters.ContainsKey(pid);
        }

        public bool IsParamContainValue(string val)
        {
            var pid = val.ToUpper();
            return Parameters.ContainsValue(pid);
        }
    }
}
