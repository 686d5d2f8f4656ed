// Stand-in, not the project's code: a simulated PM1300 dosimeter behind BrabeRen's IDeviceExchange,
// in place of the USB serial ports that BrabeRen.DeviceExchange opens (Mono cannot open them here).
// It answers the PM1300 text protocol (frames "PM1300 $n <body> CRC=c", replies "PM1300#serial $n
// <data> CRC=c") from the RDT_DEVICES state (devices of model PM1300) and writes back what the
// program changes. The start selects it with RDT_PM1300_EXCHANGE=SimulatedPM1300.SimulatedExchange, SimulatedPM1300.
// Device units: dose and dose thresholds in Sv, dose rate and its thresholds in Sv/h, times in seconds
// since 1970 local time. The params are named by their protocol keywords (der1, de1, vol, h_int, ...).
// History record types: dose (the accumulated dose shown at that time, µSv) and rate (µSv/h) are
// measurement records, on and off the device switched on or off, reset a dose reset.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using BrabeRen;
using SimulatedDevices;

namespace SimulatedPM1300
{
    public class SimulatedExchange : IDeviceExchange
    {
        private const string MODEL = "PM1300";
        private const int BLOCK_WORDS = 16;
        private static readonly Encoding Text1251 = Encoding.GetEncoding(1251);
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1);

        /// <summary>Settings the program may write, with the values the device has until then.</summary>
        private static readonly Dictionary<string, string> Settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                {"der1", "0.00001"}, {"der2", "0.0001"}, {"de1", "0.001"}, {"de2", "0.01"}, {"vol", "3"}, {"h_int", "600"},
                {"vibro", "1"}, {"leds", "1"}, {"h_linear", "1"}, {"h_tag", "0"}, {"h_de_int", "0.00001"}, {"set_measur", ""}
            };

        private static readonly Dictionary<string, string> Ranges = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                {"der1", "[0.0000001~1]"}, {"der2", "[0.0000001~1]"}, {"de1", "[0.000001~10]"}, {"de2", "[0.000001~10]"},
                {"h_int", "[60~86400]"}, {"h_de_int", "[0.000001~0.001]"}
            };

        private static readonly string[] ReadOnly = { "id", "version", "sn", "des_val", "LongTime", "h_quant" };
        private static readonly string[] Commands = { "reset_de", "delete_history", "read_history0", "read_history" };

        private readonly Dictionary<string, DeviceParameters> _parameters = new Dictionary<string, DeviceParameters>();
        private readonly Dictionary<string, int> _historyBlock = new Dictionary<string, int>();

        /// <summary>Asks every simulated PM1300 for its parameter list, as the real search does.</summary>
        public IEnumerable<string> FindConnected()
        {
            _parameters.Clear();
            foreach (var device in DeviceState.Load(MODEL))
            {
                byte[] recv;
                ExchangeData(device.Serial, new DeviceCmd(null, DeviceParameters.MakeParameterRequest(ParameterId.ActiveParameters)).BinaryData, out recv);
                _parameters[device.Serial] = new DeviceParameters(new DeviceResponse(new DeviceCmd(null, recv).StringData).ToActiveParametersList());
            }
            if (_parameters.Count == 0)
                throw new DeviceExchangeException(ErrorId.DeviceNotFound);
            return _parameters.Keys.ToList();
        }

        public void ChangeSerial(string oldSerial, string newSerial)
        {
            throw new NotSupportedException();
        }

        public void ExchangeData(string serial, byte[] send, out byte[] recv, int timeout = 1000)
        {
            var frame = Regex.Match(Text1251.GetString(send), @"^(PM1300 \$(\d+) (.*) CRC=)(\d+)\r\n$", RegexOptions.Singleline);
            // The device ignores a frame with a wrong checksum: the exchange times out.
            if (!frame.Success || Crc(frame.Groups[1].Value) != ushort.Parse(frame.Groups[4].Value))
                throw new DeviceExchangeException(ErrorId.TimeOut);
            string data = null;
            DeviceState.Change(MODEL, serial, device => data = Answer(device, frame.Groups[3].Value));
            if (data == null)
                throw new DeviceExchangeException(ErrorId.TimeOut);
            var reply = string.Format("PM1300#{0} ${1} {2} CRC=", serial, frame.Groups[2].Value, data);
            recv = Text1251.GetBytes(reply + Crc(reply));
        }

        public void Close(string serial = null)
        {
        }

        public DeviceParameters GetParameters(string serial)
        {
            DeviceParameters parameters;
            return _parameters.TryGetValue(serial, out parameters) ? parameters : null;
        }

        public void Dispose()
        {
        }

        /// <summary>Reads (kw?), ranges (kw&lt;&gt;), writes (kw=value) and commands, one reply pair each.</summary>
        private string Answer(SimulatedDevice device, string body)
        {
            var pairs = new List<string>();
            foreach (var word in body.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string key = word.TrimEnd('?', '<', '>').Split('=')[0], value;
                if (word.EndsWith("?"))
                    value = Read(device, key);
                else if (word.EndsWith("<>"))
                    Ranges.TryGetValue(key, out value);
                else if (word.Contains("="))
                    value = Write(device, key, word.Substring(key.Length + 1));
                else
                {
                    value = Command(device, word);
                    key = "mode";
                }
                if (value == null)
                    return "ERR=" + word;
                pairs.Add(key + "=" + value);
            }
            return string.Join(" ", pairs);
        }

        private string Read(SimulatedDevice device, string key)
        {
            switch (key.ToLowerInvariant())
            {
                case "tool_kit":
                    return "{" + string.Join(" ", Settings.Keys.Concat(ReadOnly).Concat(Commands).Concat(Ranges.Keys.Select(k => k + "<>"))) + "}";
                case "id": return device.Param("id", "Gamma");
                case "version": return device.Param("version", "1.0");
                case "sn": return device.Serial;
                case "des_val": return (device.Dose * 1e-6).ToString("0.############", CultureInfo.InvariantCulture);
                case "longtime": return Seconds(device.Now.ToLocalTime()).ToString(CultureInfo.InvariantCulture);
                case "h_quant": return (Words(device).Count / 4).ToString(CultureInfo.InvariantCulture);
            }
            return Settings.ContainsKey(key) ? device.Param(key.ToLowerInvariant(), Settings[key]) : null;
        }

        private static string Write(SimulatedDevice device, string key, string value)
        {
            if (string.Equals(key, "LongTime", StringComparison.OrdinalIgnoreCase))
                device.Clock = (Epoch.AddSeconds(uint.Parse(value)) - DateTime.Now).TotalSeconds;
            else if (Settings.ContainsKey(key))
                device.Params[key.ToLowerInvariant()] = value;
            else
                return null;
            return value;
        }

        /// <summary>The reply of a command names it: mode=&lt;command&gt; ...</summary>
        private string Command(SimulatedDevice device, string command)
        {
            switch (command.ToLowerInvariant())
            {
                case "reset_de":
                    device.Dose = 0;
                    return command;
                case "delete_history":
                    device.Records.Clear();
                    return command;
                case "read_history0":
                case "read_history":
                    // History goes out in blocks of hex words, BLK counting from 0; the last block ends with END.
                    int block = command == "read_history0" || !_historyBlock.ContainsKey(device.Serial) ? 0 : _historyBlock[device.Serial] + 1;
                    _historyBlock[device.Serial] = block;
                    var words = Words(device);
                    var part = words.Skip(block * BLOCK_WORDS).Take(BLOCK_WORDS).Select(w => "0x" + w.ToString("X8"));
                    return string.Format("{0} {{BLK={1}}} {2}{3}", command, block, string.Join(" ", part),
                                         (block + 1) * BLOCK_WORDS >= words.Count ? " END" : "");
            }
            return null;
        }

        /// <summary>The history as the device stores it: 16-byte events (time, dose, code, info, rate, dose time) in 32-bit words.</summary>
        private static List<uint> Words(SimulatedDevice device)
        {
            double dose = 0, rate = 0;
            var bytes = new List<byte>();
            foreach (var record in device.Records)
            {
                char code;
                switch (record.Type)
                {
                    case "dose": dose = record.Value; code = 'F'; break;
                    case "rate": rate = record.Value; code = 'F'; break;
                    case "reset": dose = 0; code = 'R'; break;
                    case "on": code = '1'; break;
                    case "off": code = '0'; break;
                    default: continue;
                }
                bytes.AddRange(BitConverter.GetBytes(Seconds(record.Time.ToLocalTime())));
                bytes.AddRange(BitConverter.GetBytes((float)(dose * 1e-6)));
                bytes.Add((byte)code);
                bytes.Add(0);
                // The rate is kept as the upper three bytes of a float; the dose time is not simulated.
                bytes.AddRange(BitConverter.GetBytes((float)(rate * 1e-6)).Skip(1));
                bytes.AddRange(new byte[3]);
            }
            var all = bytes.ToArray();
            return Enumerable.Range(0, all.Length / 4).Select(i => BitConverter.ToUInt32(all, i * 4)).ToList();
        }

        private static uint Seconds(DateTime localTime)
        {
            return (uint)(localTime - Epoch).TotalSeconds;
        }

        /// <summary>CRC-16 (reflected polynomial 0x8408, start 0xFFFF, inverted) over the 1251 bytes.</summary>
        private static ushort Crc(string text)
        {
            ushort crc = 0xFFFF;
            foreach (var b in Text1251.GetBytes(text))
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                    crc = (ushort)((crc & 1) != 0 ? (crc >> 1) ^ 0x8408 : crc >> 1);
            }
            return (ushort)~crc;
        }
    }
}
