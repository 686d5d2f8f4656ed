// Stand-in, not the project's code: a simulated PM1603 dosimeter behind the IrDA driver stand-in. It answers
// the register protocol that 002_ModulePM1603 speaks from the device's RDT_DEVICES state, and writes back
// what the program changes (registers, clock, dose reset, history cleared).
// Parameters (param lines, values as the module reads them; absent ones read 0): DoseRateTh1, DoseRateTh2,
// DoseTh1, DoseTh2, Rate (floats), Voltage, Status, HistoryStep (seconds) (words),
// Indication, DERIndication, DEIndication, DERMode, DEMode (bytes), Manufactured (yyyy-MM).
// Record types: dose (the accumulated dose at that time, µSv), rate (µSv/h), and eventN: the device's
// own record code N (4 to 15) with its value.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SimulatedDevices;

namespace IrDA
{
    public class PM1603 : ISimulatedDevice
    {
        /// <summary>
        /// Register address -> parameter name and the type mark of its frames.
        /// </summary>
        private static readonly Dictionary<byte, KeyValuePair<string, byte>> REGISTERS = new Dictionary<byte, KeyValuePair<string, byte>>
            {
                { 0x02, Register("Voltage", WORD) }, { 0x05, Register("Status", WORD) }, { 0x98, Register("HistoryStep", WORD) },
                { 0x21, Register("DoseRateTh1", FLOAT) }, { 0x22, Register("DoseRateTh2", FLOAT) },
                { 0x32, Register("DoseTh1", FLOAT) }, { 0x33, Register("DoseTh2", FLOAT) }, { 0xA3, Register("Rate", FLOAT) },
                { 0x97, Register("Indication", BYTE) }, { 0x99, Register("DERIndication", BYTE) },
                { 0xA7, Register("DEIndication", BYTE) }, { 0xA8, Register("DERMode", BYTE) }, { 0xA9, Register("DEMode", BYTE) },
            };

        // Type marks in the frames, and the registers and commands with a meaning of their own.
        private const byte WORD = 0x72, FLOAT = 0xF2, BYTE = 0xB2;
        private const byte ID = 0x01, CLOCK = 0x11, DOSE = 0x37, HISTORY = 0x40, RESET_DOSE = 0x39, CLEAR_HISTORY = 0x42;
        /// <summary>
        /// Records on one history page, as many as the module's page template (0x36 bytes) holds.
        /// </summary>
        private const int PAGE_RECORDS = 6;
        /// <summary>
        /// The device keeps doses and rates as floats 100000 times smaller than the module's values.
        /// </summary>
        private const double SCALE = 100000;
        private static readonly DateTime EPOCH = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        protected readonly string Model;
        protected readonly string Serial;
        private readonly Queue<byte[]> _historyPages = new Queue<byte[]>();

        public PM1603(SimulatedDevice state)
        {
            Model = state.Model;
            Serial = state.Serial;
        }

        public virtual string Name
        {
            get { return Model + " " + Serial; }
        }

        public IList<byte[]> Answer(byte[] request)
        {
            // A device no longer in the file is out of range.
            var state = DeviceState.Load(Model).FirstOrDefault(d => d.Serial == Serial);
            if (state == null) return new List<byte[]>();
            byte[] reply = null;
            if (request.Length == 3 && request[0] == 0x83)
                reply = _historyPages.Count > 0 ? _historyPages.Dequeue() : HistoryPage(new List<byte[]>(), false);
            else if (request.Length >= 5 && request[3] == 0xB1 && request[0] == 0x83)
                reply = Read(state, request[4]);
            else if (request.Length >= 5 && request[3] == 0xB1 && request[0] == 0x82)
                reply = Write(request);
            return reply == null ? new List<byte[]>() : new List<byte[]> { reply };
        }

        private byte[] Read(SimulatedDevice state, byte address)
        {
            switch (address)
            {
                case ID:
                    // Without Manufactured, year 0 and month 0: a date the module does not take.
                    var made = state.Param("Manufactured", "0-0").Split('-').Select(int.Parse).ToArray();
                    return Frame(0xA0, WORD, Id(int.Parse(Serial), made[0], made[1]));
                case CLOCK:
                    return Frame(0xA0, FLOAT, BitConverter.GetBytes((uint)(state.Now - EPOCH).TotalSeconds));
                case DOSE:
                    return Frame(0xA0, FLOAT, TO_FLOAT(state.Dose / SCALE));
                case HISTORY:
                    return History(state);
            }
            KeyValuePair<string, byte> register;
            if (!REGISTERS.TryGetValue(address, out register)) return null;
            var value = double.Parse(state.Param(register.Key, "0"), CultureInfo.InvariantCulture);
            switch (register.Value)
            {
                case WORD:
                    return Frame(0xA0, WORD, BitConverter.GetBytes((ushort)value));
                case BYTE:
                    return Frame(0xA0, BYTE, new[] { (byte)value });
                default:
                    return Frame(0xA0, FLOAT, TO_FLOAT(value / SCALE));
            }
        }

        /// <summary>
        /// A command (5 bytes) or a register write; the acknowledgement, or null for what the device
        /// does not know.
        /// </summary>
        private byte[] Write(byte[] request)
        {
            var address = request[4];
            Action<SimulatedDevice> change = null;
            KeyValuePair<string, byte> register;
            if (request.Length == 5 && address == RESET_DOSE)
                change = d => d.Dose = 0;
            else if (request.Length == 5 && address == CLEAR_HISTORY)
                change = d => d.Records.Clear();
            else if (request.Length == 10 && address == CLOCK && request[5] == FLOAT)
                change = d => d.Clock = Math.Round((EPOCH.AddSeconds(BitConverter.ToUInt32(request, 6)) - DateTime.UtcNow).TotalSeconds);
            else if (request.Length >= 7 && REGISTERS.TryGetValue(address, out register) && register.Value == request[5])
            {
                var value = register.Value == BYTE ? request[6].ToString()
                          : register.Value == WORD ? BitConverter.ToUInt16(request, 8).ToString()
                          : (FROM_FLOAT(request, 6) * SCALE).ToString("G6", CultureInfo.InvariantCulture);
                change = d => d.Params[register.Key] = value;
            }
            if (change == null) return null;
            DeviceState.Change(Model, Serial, change);
            return new byte[] { 0xA0, 0x00, 0x03 };
        }

        /// <summary>
        /// Serial number and manufacture date, packed BCD: bytes 0, 1 the middle and the last two digits of
        /// the serial, 2 the year after 2000, 3 the first two digits, 4 the month.
        /// </summary>
        protected virtual byte[] Id(int serial, int year, int month)
        {
            return new[] { BCD(serial / 100), BCD(serial), BCD(year), BCD(serial / 10000), BCD(month), (byte)0 };
        }

        /// <summary>
        /// Two decimal digits of value, packed BCD.
        /// </summary>
        protected static byte BCD(int value)
        {
            return (byte)((value / 10 % 10) << 4 | value % 10);
        }

        /// <summary>
        /// The history in pages: 8-byte records [type, low three bytes of the time, value], each run of
        /// records led by a type 3 record whose last byte is the high byte of their time. The first page is
        /// returned, the others wait for the next-page requests.
        /// </summary>
        private byte[] History(SimulatedDevice state)
        {
            var records = new List<byte[]>();
            int high = -1;
            foreach (var r in state.Records.OrderBy(r => r.Time))
            {
                var type = r.Type == "rate" ? 1 : r.Type == "dose" ? 2 : r.Type.StartsWith("event") ? int.Parse(r.Type.Substring(5)) : 0;
                if (type == 0) continue;
                var time = BitConverter.GetBytes((uint)(r.Time - EPOCH).TotalSeconds);
                if (time[3] != high) records.Add(new byte[] { 3, 0, 0, 0, 0, 0, 0, time[3] });
                high = time[3];
                // Codes up to 12 carry a float, 13 and 14 a byte or a word.
                var value = type <= 12 ? TO_FLOAT(r.Value / SCALE) : BitConverter.GetBytes((uint)r.Value);
                records.Add(new[] { (byte)type, time[0], time[1], time[2] }.Concat(value).ToArray());
            }
            _historyPages.Clear();
            for (int i = 0; i < records.Count || i == 0; i += PAGE_RECORDS)
                _historyPages.Enqueue(HistoryPage(records.Skip(i).Take(PAGE_RECORDS), i + PAGE_RECORDS < records.Count));
            return _historyPages.Dequeue();
        }

        private static byte[] HistoryPage(IEnumerable<byte[]> records, bool more)
        {
            return Frame(more ? (byte)0x90 : (byte)0xA0, WORD, records.SelectMany(r => r).ToArray());
        }

        /// <summary>
        /// A reply: head, 00, total length, then the type mark with the data; a word block carries 00 and
        /// its own length after the mark.
        /// </summary>
        private static byte[] Frame(byte head, byte type, byte[] data)
        {
            var block = type == WORD ? new byte[] { type, 0, (byte)(data.Length + 3) } : new[] { type };
            return new byte[] { head, 0, (byte)(3 + block.Length + data.Length) }.Concat(block).Concat(data).ToArray();
        }

        /// <summary>
        /// The device's float: byte 1 the exponent (bias 128), bit 7 of byte 0 the sign, then the 23-bit
        /// mantissa without its leading 1 in bytes 0 (high 7 bits), 3 and 2; four zero bytes are 0.
        /// </summary>
        private static byte[] TO_FLOAT(double value)
        {
            if (value == 0) return new byte[4];
            var sign = value < 0 ? 0x80 : 0;
            value = Math.Abs(value);
            var exponent = 128;
            for (; value >= 2; value /= 2) exponent++;
            for (; value < 1; value *= 2) exponent--;
            var mantissa = (int)Math.Round((value - 1) * (1 << 23));
            if (mantissa == 1 << 23)
            {
                mantissa = 0;
                exponent++;
            }
            return new[] { (byte)(sign | mantissa >> 16), (byte)exponent, (byte)mantissa, (byte)(mantissa >> 8) };
        }

        private static double FROM_FLOAT(byte[] b, int at)
        {
            if (b[at] == 0 && b[at + 1] == 0 && b[at + 2] == 0 && b[at + 3] == 0) return 0;
            var mantissa = (b[at] & 0x7F) << 16 | b[at + 3] << 8 | b[at + 2];
            var value = (1 + mantissa / (double)(1 << 23)) * Math.Pow(2, b[at + 1] - 128);
            return (b[at] & 0x80) != 0 ? -value : value;
        }

        private static KeyValuePair<string, byte> Register(string name, byte kind)
        {
            return new KeyValuePair<string, byte>(name, kind);
        }
    }
}
