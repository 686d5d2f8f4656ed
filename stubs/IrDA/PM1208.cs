// Stand-in, not the project's code: a simulated PM1208 dosimeter behind the IrDA driver stand-in. It answers
// the command protocol that 009_ModulePM1208 speaks ("PM1208M", the arguments, the command byte) from the
// device's RDT_DEVICES state, and writes back what the program changes (thresholds, alarm clock, history
// settings, clock, dose reset, history cleared). Every command answers with the 56-byte parameter block,
// the history command with its packets of three 16-byte records.
// Parameters (param lines): DoseRateTh1 (hundredths) and DoseTh1 (thousandths), as the module reads them;
// AlarmTime (HH:mm) and Alarm (1 on); HistoryMode (0 on thresholds, 1 on the timer), HistoryStep and
// HistoryDelay (HH:mm:ss); Voltage (a byte). Absent ones read 0.
// Record types: rate (μSv/h), dose (the accumulated dose at that time, μSv), and eventN, a record whose
// event byte (the device's flags: bit 0 power, 1 date set, 2 and 3 clock put forward and back, 4 dose
// counting, 5 daily reset, 6 rate alarm) is N, with the dose rate (μSv/h) as its value. Every record carries
// the latest rate and dose; the device counts in mR/h and mR (1 mR = 10 μSv).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using SimulatedDevices;

namespace IrDA
{
    public class PM1208 : ISimulatedDevice
    {
        private static readonly byte[] PREFIX = Encoding.ASCII.GetBytes("PM1208M");
        private const byte PARAMETERS = (byte)'p', RESET_DOSE = (byte)'d', SET_TIME = (byte)'t', SET_HISTORY = (byte)'h',
            SET_ALARM = (byte)'b', SET_THRESHOLDS = (byte)'r', HISTORY = (byte)'H';
        /// <summary>
        /// Error replies: not this device, wrong argument count, unknown command.
        /// </summary>
        private const byte WRONG_DEVICE = 0xAA, WRONG_SIZE = 0xEE, WRONG_COMMAND = 0xCC;
        /// <summary>
        /// Argument counts of the commands.
        /// </summary>
        private static readonly Dictionary<byte, int> ARGUMENTS = new Dictionary<byte, int>
            {
                { PARAMETERS, 0 }, { RESET_DOSE, 0 }, { SET_TIME, 6 }, { SET_HISTORY, 15 }, { SET_ALARM, 3 },
                { SET_THRESHOLDS, 7 }, { HISTORY, 3 },
            };

        private readonly string Serial;

        public PM1208(SimulatedDevice state)
        {
            Serial = state.Serial;
        }

        public string Name
        {
            get { return "PM1208M " + Serial; }
        }

        public IList<byte[]> Answer(byte[] request)
        {
            var state = DeviceState.Load("PM1208").FirstOrDefault(d => d.Serial == Serial);
            if (state == null) return new List<byte[]>();
            int count;
            if (request.Length < PREFIX.Length + 1 || !request.Take(PREFIX.Length).SequenceEqual(PREFIX))
                return new List<byte[]> { new[] { WRONG_DEVICE } };
            var command = request[request.Length - 1];
            var args = request.Skip(PREFIX.Length).Take(request.Length - PREFIX.Length - 1).ToArray();
            if (!ARGUMENTS.TryGetValue(command, out count))
                return new List<byte[]> { new[] { WRONG_COMMAND } };
            if (args.Length != count)
                return new List<byte[]> { new[] { WRONG_SIZE } };
            if (command == HISTORY)
                return History(state, args[2]);
            Action<SimulatedDevice> change = null;
            switch (command)
            {
                case RESET_DOSE:
                    change = d => d.Dose = 0;
                    break;
                case SET_TIME:
                    var time = new DateTime(2000 + DEC(args[5]), DEC(args[4]), DEC(args[3]), DEC(args[2]), DEC(args[1]), DEC(args[0]), DateTimeKind.Utc);
                    change = d => d.Clock = Math.Round((time - DateTime.UtcNow).TotalSeconds);
                    break;
                case SET_HISTORY:
                    change = d =>
                        {
                            // The layout that clears the history sets the number of events to 0 (stored plus 1).
                            if (DEC(args[0]) * 100 + DEC(args[1]) <= 1) d.Records.Clear();
                            d.Params["HistoryDelay"] = TIME(args, 8);
                            d.Params["HistoryStep"] = TIME(args, 11);
                            d.Params["HistoryMode"] = (args[14] & 0x80) != 0 ? "1" : "0";
                        };
                    break;
                case SET_ALARM:
                    change = d =>
                        {
                            d.Params["AlarmTime"] = string.Format("{0:00}:{1:00}", DEC(args[1]), DEC(args[0]));
                            d.Params["Alarm"] = (args[2] & 1).ToString();
                        };
                    break;
                case SET_THRESHOLDS:
                    change = d =>
                        {
                            d.Params["DoseRateTh1"] = ((DEC(args[0]) * 10000 + DEC(args[1]) * 100 + DEC(args[2])) / 100M).ToString(CultureInfo.InvariantCulture);
                            d.Params["DoseTh1"] = (DEC(args[3]) * 100 + DEC(args[4]) + (DEC(args[5]) * 100 + DEC(args[6])) / 1000M).ToString(CultureInfo.InvariantCulture);
                        };
                    break;
            }
            if (change != null)
            {
                DeviceState.Change("PM1208", Serial, change);
                state = DeviceState.Load("PM1208").First(d => d.Serial == Serial);
            }
            return new List<byte[]> { Block(state) };
        }

        /// <summary>
        /// The parameter block: clock (s, min, h, day, month, year), alarm clock, events stored plus 1,
        /// history delay and step (h, min, s) and mode, serial number, thresholds, dose (big-endian, 1/100000
        /// of the module's unit, which it multiplies by 100 into μSv).
        /// </summary>
        private byte[] Block(SimulatedDevice state)
        {
            var b = new byte[56];
            var now = state.Now;
            PUT(b, 0, now.Second, now.Minute, now.Hour, now.Day, now.Month, now.Year - 2000);
            var alarm = TimeSpan.Parse(state.Param("AlarmTime", "00:00"), CultureInfo.InvariantCulture);
            PUT(b, 6, alarm.Minutes, alarm.Hours);
            b[8] = (byte)(state.Param("Alarm", "0") == "1" ? 1 : 0);
            b[11] = byte.Parse(state.Param("Voltage", "0"));
            var events = PM1703.MEASUREMENTS(state).Count() + 1;
            PUT(b, 12, events / 100, events);
            foreach (var time in new[] { Tuple.Create(20, "HistoryDelay"), Tuple.Create(23, "HistoryStep") })
            {
                var span = TimeSpan.Parse(state.Param(time.Item2, "00:00:00"), CultureInfo.InvariantCulture);
                PUT(b, time.Item1, span.Hours, span.Minutes, span.Seconds);
            }
            b[26] = (byte)(state.Param("HistoryMode", "0") == "1" ? 0x80 : 0);
            var serial = int.Parse(Serial);
            PUT(b, 28, serial / 1000000, serial / 10000, serial / 100, serial);
            var rateThreshold = (int)Math.Round(decimal.Parse(state.Param("DoseRateTh1", "0"), CultureInfo.InvariantCulture) * 100);
            PUT(b, 40, rateThreshold / 10000, rateThreshold / 100, rateThreshold);
            var doseThreshold = decimal.Parse(state.Param("DoseTh1", "0"), CultureInfo.InvariantCulture);
            int whole = (int)Math.Truncate(doseThreshold), thousandths = (int)Math.Round((doseThreshold - whole) * 1000);
            PUT(b, 43, whole / 100, whole, thousandths / 100, thousandths);
            var dose = BitConverter.GetBytes((uint)Math.Round(state.Dose * 1000));
            Array.Reverse(dose);
            dose.CopyTo(b, 48);
            return b;
        }

        /// <summary>
        /// The packets asked for, each of three records [number and event byte, dose (0.1 mR), rate (0.001
        /// mR/h), time (year, month, day, h, min, s), check byte], empty slots FF.
        /// </summary>
        private static IList<byte[]> History(SimulatedDevice state, int packets)
        {
            var records = PM1703.MEASUREMENTS(state).Take(packets * 3).Select((m, i) =>
                {
                    var r = new byte[16];
                    int number = i + 1, type = m.Type == "" ? 0 : int.Parse(m.Type);
                    long dose = (long)Math.Round(m.Dose), rate = (long)Math.Round(m.Rate * 100);
                    r[0] = BCD(number / 10);
                    r[1] = (byte)(number % 10 << 4 | type >> 4);
                    r[2] = (byte)((type & 0xF) << 4 | (int)(dose / 1000000 % 10));
                    PUT(r, 3, (int)(dose / 10000), (int)(dose / 100), (int)dose);
                    PUT(r, 6, (int)(rate / 10000), (int)(rate / 100), (int)rate);
                    PUT(r, 9, m.Time.Year - 2000, m.Time.Month, m.Time.Day, m.Time.Hour, m.Time.Minute, m.Time.Second);
                    r[15] = (byte)~r.Take(15).Sum(x => x);
                    return r;
                }).ToList();
            return Enumerable.Range(0, packets).Select(p => Enumerable.Range(0, 3)
                .SelectMany(i => p * 3 + i < records.Count ? records[p * 3 + i] : Enumerable.Repeat((byte)0xFF, 16)).ToArray()).ToList();
        }

        /// <summary>
        /// Two decimal digits of each value, packed BCD, from index on.
        /// </summary>
        private static void PUT(byte[] b, int index, params int[] values)
        {
            foreach (var value in values) b[index++] = BCD(value);
        }

        private static byte BCD(int value)
        {
            return (byte)((value / 10 % 10) << 4 | value % 10);
        }

        private static int DEC(byte bcd)
        {
            return (bcd >> 4) * 10 + (bcd & 0xF);
        }

        private static string TIME(byte[] args, int index)
        {
            return string.Format("{0:00}:{1:00}:{2:00}", DEC(args[index]), DEC(args[index + 1]), DEC(args[index + 2]));
        }
    }
}
