// Stand-in support, not the project's code: a simulated dosimeter that answers the text protocol of
// 021_CmdDevice, which the PM1904 (005_PM1904Library, over USB) and the PM1605 (023_PM1605Library,
// over a serial port) speak alike. It answers from the RDT_DEVICES state (DeviceState.cs) and writes
// back what a request changes. Used by stubs/ExchangeLibrary and stubs/SimulatedPM1605.
//
// Request  "<name> $<n> <body> CRC=<crc>\r\n";  reply  "PM1605#<serial> $<n> <data> CRC=<crc>\r\n"
// (021 reads the reply's device name as "PM1605..." for both models). The CRC is CRC-16/X.25 over the
// text up to and including "CRC=", written in decimal. Body words:
//   <p>?        reads a parameter: id (device type, GM), LongTime (clock, unix seconds), h_quant (number
//               of history records), or a parameter of the state or of the model's table
//   <p><>       the range of a parameter of the model's table: <p>=<lo~hi>
//   <p>=<v>     writes a parameter (LongTime sets the clock); answered ok=<p>
//   reset_de, delete_history   reset the dose, clear the history; answered ok=<command>
//   info        DE=<dose>~<seconds since the first history record>; the dose in the model's unit
//   version     <version> date: <Mon d yyyy>   (params "version" and "made", yyyy-MM-dd)
//   read_history0, read_history   the history from its start / the next block:
//               mode=read_history BLK=<k> <8 hex words a record> ..., the last block ends with END
// History records (32 bytes): number, unix time, code char, info, state, 4 model bytes (not simulated:
// 0), dose rate (float), dose (double), seconds since the first record. Record types of RDT_DEVICES:
//   on ('1'), off ('0'), alarm ('A'), reset ('R'), dose ('F', a measurement), rate ('F')
// "dose" and "reset" set the accumulated dose to the record's value (µSv), "rate" sets the dose rate
// (µSv/h); every record carries the dose (µSv) and rate (µSv/h) last set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SimulatedDevices
{
    public class TextProtocolDevice
    {
        private const int RECORDS_PER_BLOCK = 4;

        private static readonly Dictionary<string, char> CODES = new Dictionary<string, char>
        {
            { "on", '1' }, { "off", '0' }, { "alarm", 'A' }, { "reset", 'R' }, { "dose", 'F' }, { "rate", 'F' }
        };

        public readonly string Model;
        public readonly string Serial;
        private readonly double _doseFactor;
        private readonly Dictionary<string, string[]> _known;
        private int _historyBlock;

        /// <param name="doseFactor">the model's dose unit in `info`, per µSv</param>
        /// <param name="known">the model's parameters before anything is written: default value, then
        /// the range, if it has one</param>
        public TextProtocolDevice(string model, string serial, double doseFactor, Dictionary<string, string[]> known)
        {
            Model = model;
            Serial = serial;
            _doseFactor = doseFactor;
            _known = known;
        }

        /// <summary>The reply to one request frame, CR LF included.</summary>
        public byte[] Answer(byte[] request)
        {
            var text = Encoding.ASCII.GetString(request);
            var m = Regex.Match(text, @"^(?<name>\S+) \$(?<count>\d+) (?<body>.*?) ?CRC=(?<crc>\d+)\r\n$", RegexOptions.Singleline);
            string data;
            if (!m.Success)
                data = "ERR=frame";
            else if (CRC(text.Substring(0, m.Groups["crc"].Index)) != ushort.Parse(m.Groups["crc"].Value))
                data = "ERR=crc";
            else
                data = Execute(m.Groups["body"].Value.Trim());
            var reply = string.Format("PM1605#{0} ${1} {2} CRC=", Serial, m.Success ? m.Groups["count"].Value : "0", data);
            return Encoding.ASCII.GetBytes(reply + CRC(reply).ToString("D") + "\r\n");
        }

        private string Execute(string body)
        {
            var device = DeviceState.Load(Model).FirstOrDefault(d => d.Serial == Serial);
            if (device == null) return "ERR=gone";
            switch (body)
            {
                case "version":
                    var made = DateTime.ParseExact(device.Param("made", "2015-01-01"), "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    return device.Param("version", "1.00") + " date: " + made.ToString("MMM d yyyy", CultureInfo.InvariantCulture);
                case "read_history0":
                    _historyBlock = 0;
                    return HistoryBlock(device);
                case "read_history":
                    return HistoryBlock(device);
            }
            var answers = new List<string>();
            foreach (var word in body.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var answer = Answer(device, word);
                if (answer.StartsWith("ERR=")) return answer;
                answers.Add(answer);
            }
            return string.Join(" ", answers);
        }

        private string Answer(SimulatedDevice device, string word)
        {
            string[] known;
            if (word.EndsWith("<>"))
            {
                var name = word.Substring(0, word.Length - 2);
                return _known.TryGetValue(name, out known) && known.Length == 3
                           ? string.Format("{0}=<{1}~{2}>", name, known[1], known[2])
                           : "ERR=" + name;
            }
            if (word.EndsWith("?"))
            {
                var name = word.Substring(0, word.Length - 1);
                if (name == "LongTime") return name + "=" + UnixSeconds(device.Now);
                if (name == "h_quant") return name + "=" + device.Records.Count;
                if (name == "id") return name + "=" + device.Param(name, "GM");
                if (device.Params.ContainsKey(name)) return name + "=" + device.Params[name];
                return _known.TryGetValue(name, out known) ? name + "=" + known[0] : "ERR=" + name;
            }
            var pair = word.Split(new[] { '=' }, 2);
            if (pair.Length == 2)
            {
                if (pair[0] == "LongTime")
                    Change(d => d.Clock = long.Parse(pair[1]) - UnixSeconds(DateTime.UtcNow));
                else
                    Change(d => d.Params[pair[0]] = pair[1]);
                return "ok=" + pair[0];
            }
            switch (word)
            {
                case "reset_de":
                    Change(d => d.Dose = 0);
                    return "ok=" + word;
                case "delete_history":
                    Change(d => d.Records.Clear());
                    return "ok=" + word;
                case "info":
                    var first = device.Records.Select(r => r.Time).DefaultIfEmpty(device.Now).Min();
                    return string.Format(CultureInfo.InvariantCulture, "DE={0:R}~{1}", device.Dose * _doseFactor, (uint)(device.Now - first).TotalSeconds);
            }
            return "ERR=" + word;
        }

        private string HistoryBlock(SimulatedDevice device)
        {
            var block = _historyBlock++;
            var words = new List<string> { "mode=read_history", "BLK=" + block };
            double dose = 0, rate = 0;
            for (var i = 0; i < device.Records.Count; i++)
            {
                var record = device.Records[i];
                if (record.Type == "rate") rate = record.Value;
                else if (record.Type == "dose" || record.Type == "reset") dose = record.Value;
                if (i / RECORDS_PER_BLOCK != block) continue;
                var bytes = new List<byte>();
                bytes.AddRange(BitConverter.GetBytes((uint)(i + 1)));
                bytes.AddRange(BitConverter.GetBytes((uint)UnixSeconds(record.Time)));
                bytes.Add(CODES.ContainsKey(record.Type) ? (byte)CODES[record.Type] : (byte)'?');
                bytes.AddRange(new byte[7]);
                bytes.AddRange(BitConverter.GetBytes((float)rate));
                bytes.AddRange(BitConverter.GetBytes(dose));
                bytes.AddRange(BitConverter.GetBytes((uint)(record.Time - device.Records[0].Time).TotalSeconds));
                for (var w = 0; w < 32; w += 4)
                    words.Add("0x" + BitConverter.ToUInt32(bytes.ToArray(), w).ToString("X8"));
            }
            words.Add((block + 1) * RECORDS_PER_BLOCK >= device.Records.Count ? "END" : "");
            if (words.Count == 3) words[2] = "0xffffffff";
            return string.Join(" ", words).Trim();
        }

        private void Change(Action<SimulatedDevice> change)
        {
            DeviceState.Change(Model, Serial, change);
        }

        private static long UnixSeconds(DateTime utc)
        {
            return (long)(utc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary>CRC-16/X.25: reflected polynomial 0x8408, start 0xFFFF, inverted at the end.</summary>
        private static ushort CRC(string text)
        {
            var crc = 0xFFFF;
            foreach (var b in Encoding.ASCII.GetBytes(text))
            {
                crc ^= b;
                for (var bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0x8408 : crc >> 1;
            }
            return (ushort)~crc;
        }
    }
}
