// Stand-in, not the project's code: a simulated PM1703MO1 dosimeter behind the IrDA driver stand-in. It answers
// the register protocol that 001_ModulePM1703MO1 speaks from the device's RDT_DEVICES state (model PM1703MO1),
// and writes back what the program changes (settings, clock, dose reset, history cleared).
// Parameters (param lines; absent ones read 0): the register words StatDsp (display flags, bit 5 roentgen
// units), StatAlarm (bit 0 sound, bit 1 vibration), HistoryStep, FirstRecordDelay, Battery, BatteryThreshold,
// GammaCoefficient (tenths); the EEPROM thresholds DoseRateTh1, DoseRateTh2, DoseTh1, DoseRateTh (μR/h, as the
// module reads them), the other EEPROM words as EEPROMnn (nn its hex address); Version, the words after the
// model in the version reply (at least two, the second of 8 characters; default "1.00 20000101").
// Record types: rate (μSv/h), dose (the accumulated dose at that time, μSv) and eventX, a record of the
// device's own type character X (0 1 A C D e E F s S) with the dose rate (μSv/h) as its value. Every record
// carries the latest rate and dose; the module takes the device's dose from its newest record, so a dose
// reset adds a dose record of 0.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Galraro.Communications.DataCommunication;
using SimulatedDevices;

namespace IrDA
{
    public class PM1703 : ISimulatedDevice
    {
        /// <summary>
        /// Registers that hold a word, by the parameter that keeps it.
        /// </summary>
        private static readonly Dictionary<byte, string> WORDS = new Dictionary<byte, string>
            {
                { 0xD1, "HistoryStep" }, { 0xD2, "BatteryThreshold" }, { 0xD3, "StatDsp" }, { 0xD4, "StatAlarm" },
                { 0xD6, "FirstRecordDelay" }, { 0xCF, "Battery" }, { 0x90, "GammaCoefficient" },
            };

        /// <summary>
        /// EEPROM floats, by the address of their low word; the high word follows.
        /// </summary>
        private static readonly Dictionary<ushort, string> FLOATS = new Dictionary<ushort, string>
            {
                { 0x66, "DoseRateTh" }, { 0x6C, "DoseTh1" }, { 0x70, "DoseRateTh1" }, { 0x74, "DoseRateTh2" },
            };

        private const byte WORD = 0x72, FLOAT = 0xF2;
        private const byte ID = 0x01, VERSION = 0xFB, CLOCK = 0xD5, HISTORY = 0x40, CLEAR_HISTORY = 0x42;
        private const byte EEPROM_ADDRESS = 0x00, EEPROM_DATA = 0x9C;
        private const ushort HISTORY_COUNT = 0x100, DOSE_RESET = 0x80, DOSE_RESET_WORD = 0x7777;
        /// <summary>
        /// Records on one history page.
        /// </summary>
        private const int PAGE_RECORDS = 3;
        /// <summary>
        /// Doses and rates are floats 100000 times smaller than the module's values.
        /// </summary>
        private const double SCALE = 100000;
        private static readonly DateTime EPOCH = new DateTime(1999, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly string Serial;
        private readonly Queue<byte[]> _historyPages = new Queue<byte[]>();
        /// <summary>
        /// The EEPROM address that the next data word reads or writes.
        /// </summary>
        private ushort _address;
        /// <summary>
        /// Low words of EEPROM floats written, until their high word comes.
        /// </summary>
        private readonly Dictionary<ushort, ushort> _lowWords = new Dictionary<ushort, ushort>();

        public PM1703(SimulatedDevice state)
        {
            Serial = state.Serial;
        }

        public string Name
        {
            get { return "GM_Pager " + Serial; }
        }

        public IList<byte[]> Answer(byte[] request)
        {
            var state = DeviceState.Load("PM1703MO1").FirstOrDefault(d => d.Serial == Serial);
            byte[] reply = null;
            if (state != null && request.Length >= 5 && request[3] == 0xB1)
            {
                if (request[0] == 0x83)
                    reply = Read(state, request[4], request[2] == 3);
                else if (request[0] == 0x82)
                    reply = Write(state, request);
            }
            return reply == null ? new List<byte[]>() : new List<byte[]> { reply };
        }

        private byte[] Read(SimulatedDevice state, byte register, bool nextPage)
        {
            switch (register)
            {
                case ID:
                    return Text(Serial);
                case VERSION:
                    return Text("PM1703 GM_Pager " + state.Param("Version", "1.00 20000101"));
                case CLOCK:
                    return new byte[] { 0xA0, 0, 8, FLOAT }.Concat(BitConverter.GetBytes((uint)(state.Now - EPOCH).TotalSeconds)).ToArray();
                case EEPROM_DATA:
                    return Word(ReadEeprom(state, _address));
                case HISTORY:
                    if (!nextPage) History(state);
                    return _historyPages.Count > 0 ? _historyPages.Dequeue() : Page(new List<byte[]>(), false);
            }
            string name;
            return WORDS.TryGetValue(register, out name) ? Word(ushort.Parse(state.Param(name, "0"))) : null;
        }

        /// <summary>
        /// A register write or a command; the acknowledgement, or null for what the device does not know.
        /// </summary>
        private byte[] Write(SimulatedDevice state, byte[] request)
        {
            var register = request[4];
            Action<SimulatedDevice> change = null;
            string name;
            if (request.Length == 5 && register == CLEAR_HISTORY)
                change = d => d.Records.Clear();
            else if (request.Length != 10)
                return null;
            else if (register == CLOCK && request[5] == FLOAT)
                change = d => d.Clock = Math.Round((EPOCH.AddSeconds(BitConverter.ToUInt32(request, 6)) - DateTime.UtcNow).TotalSeconds);
            else if (request[5] != WORD)
                return null;
            else if (register == EEPROM_ADDRESS)
                _address = BitConverter.ToUInt16(request, 8);
            else if (register == EEPROM_DATA)
                change = WriteEeprom(state, _address, BitConverter.ToUInt16(request, 8));
            else if (WORDS.TryGetValue(register, out name))
                change = d => d.Params[name] = BitConverter.ToUInt16(request, 8).ToString();
            else
                return null;
            if (change != null) DeviceState.Change("PM1703MO1", Serial, change);
            return new byte[] { 0xA0, 0, 3 };
        }

        private ushort ReadEeprom(SimulatedDevice state, ushort address)
        {
            if (address == HISTORY_COUNT)
                return (ushort)(272 + 8 * Math.Min(state.Records.Count, 990));
            string name;
            if (FLOATS.TryGetValue(address, out name) || FLOATS.TryGetValue((ushort)(address - 2), out name))
                return BitConverter.ToUInt16(Float(state.Param(name, "0")), FLOATS.ContainsKey(address) ? 0 : 2);
            return ushort.Parse(state.Param("EEPROM" + address.ToString("X2"), "0"));
        }

        private Action<SimulatedDevice> WriteEeprom(SimulatedDevice state, ushort address, ushort word)
        {
            string name;
            if (FLOATS.ContainsKey(address))
            {
                _lowWords[address] = word;
                return null;
            }
            var low = (ushort)(address - 2);
            if (FLOATS.TryGetValue(low, out name))
            {
                ushort lowWord;
                if (!_lowWords.TryGetValue(low, out lowWord)) lowWord = BitConverter.ToUInt16(Float(state.Param(name, "0")), 0);
                var value = TexasConverter.BYTE_TO_DOUBLE(BitConverter.GetBytes(lowWord).Concat(BitConverter.GetBytes(word)).ToArray());
                return d => d.Params[name] = value.ToString("R", CultureInfo.InvariantCulture);
            }
            if (address == DOSE_RESET && word == DOSE_RESET_WORD)
                return d =>
                    {
                        d.Dose = 0;
                        d.Records.Add(new DeviceRecord { Time = d.Now, Type = "dose", Value = 0 });
                    };
            return d => d.Params["EEPROM" + address.ToString("X2")] = word.ToString();
        }

        /// <summary>
        /// The history in pages of 16-byte records [time, counts, 0, type, rate, dose]; the first page is
        /// returned, the others wait for the next-page requests.
        /// </summary>
        private void History(SimulatedDevice state)
        {
            var records = MEASUREMENTS(state).Select(m =>
                BitConverter.GetBytes((uint)(m.Time - EPOCH).TotalSeconds).Concat(new byte[] { 0, 0, 0, (byte)(m.Type == "" ? 'F' : m.Type[0]) })
                    .Concat(Float(m.Rate / SCALE)).Concat(Float(m.Dose / SCALE)).ToArray()).ToList();
            _historyPages.Clear();
            for (int i = 0; i < records.Count || i == 0; i += PAGE_RECORDS)
                _historyPages.Enqueue(Page(records.Skip(i).Take(PAGE_RECORDS), i + PAGE_RECORDS < records.Count));
        }

        /// <summary>
        /// What the device records: for each record of the state, oldest first, its time, its type (N
        /// for eventN, empty for a rate or a dose), and the latest dose rate and dose at that time.
        /// </summary>
        internal static IEnumerable<Measurement> MEASUREMENTS(SimulatedDevice state)
        {
            double rate = 0, dose = 0;
            foreach (var r in state.Records.OrderBy(r => r.Time))
            {
                if (r.Type == "dose") dose = r.Value;
                else if (r.Type == "rate" || r.Type.StartsWith("event")) rate = r.Value;
                else continue;
                yield return new Measurement { Time = r.Time, Type = r.Type.StartsWith("event") ? r.Type.Substring(5) : "", Rate = rate, Dose = dose };
            }
        }

        private static byte[] Page(IEnumerable<byte[]> records, bool more)
        {
            var data = records.SelectMany(r => r).ToArray();
            return new byte[] { more ? (byte)0x90 : (byte)0xA0, 0, (byte)(6 + data.Length), WORD, 0, (byte)(3 + data.Length) }.Concat(data).ToArray();
        }

        private static byte[] Word(ushort value)
        {
            return new byte[] { 0xA0, 0, 8, WORD, 0, 5 }.Concat(BitConverter.GetBytes(value)).ToArray();
        }

        /// <summary>
        /// An array reply: its total length twice (the second time less 3), high byte first, then ASCII.
        /// </summary>
        private static byte[] Text(string text)
        {
            var length = 6 + text.Length;
            return new byte[] { 0xA0, (byte)(length >> 8), (byte)length, WORD, (byte)((length - 3) >> 8), (byte)(length - 3) }
                .Concat(Encoding.ASCII.GetBytes(text)).ToArray();
        }

        private static byte[] Float(string value)
        {
            return Float(double.Parse(value, CultureInfo.InvariantCulture));
        }

        private static byte[] Float(double value)
        {
            var bytes = new byte[4];
            TexasConverter.DOUBLE_TO_BYTE(value, bytes);
            return bytes;
        }
    }

    /// <summary>
    /// One history record of a simulated device: its type as the device writes it, the dose rate and
    /// the accumulated dose then.
    /// </summary>
    internal class Measurement
    {
        public DateTime Time;
        public string Type;
        public double Rate;
        public double Dose;
    }
}
