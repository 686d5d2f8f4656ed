// Stand-in support, not the project's code: the state of the simulated dosimeters that the driver
// stand-ins in stubs/ answer from. It lives in the plain-text file named by RDT_DEVICES (format in
// README.md); every change is written straight back, so a second read shows it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace SimulatedDevices
{
    public class DeviceRecord
    {
        public DateTime Time;
        public string Type;
        public double Value;
    }

    public class SimulatedDevice
    {
        public string Model;
        public string Serial;
        /// <summary>Accumulated dose, µSv.</summary>
        public double Dose;
        /// <summary>Seconds the device's clock is ahead of the machine's.</summary>
        public double Clock;
        public Dictionary<string, string> Params = new Dictionary<string, string>();
        public List<DeviceRecord> Records = new List<DeviceRecord>();

        public DateTime Now
        {
            get { return DateTime.UtcNow.AddSeconds(Clock); }
        }

        public string Param(string name, string byDefault)
        {
            string value;
            return Params.TryGetValue(name, out value) ? value : byDefault;
        }
    }

    public static class DeviceState
    {
        private static readonly object Sync = new object();
        private const string TIME_FORMAT = "yyyy-MM-ddTHH:mm:ss";

        public static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("RDT_DEVICES"); }
        }

        /// <summary>The devices of one or more models, in file order; none when RDT_DEVICES is unset.</summary>
        public static List<SimulatedDevice> Load(params string[] models)
        {
            lock (Sync)
            {
                return Read().Where(d => models.Length == 0 || models.Contains(d.Model)).ToList();
            }
        }

        /// <summary>Reads the file again, lets change act on the device with that model and serial, writes it back.</summary>
        public static void Change(string model, string serial, Action<SimulatedDevice> change)
        {
            lock (Sync)
            {
                var all = Read();
                var device = all.FirstOrDefault(d => d.Model == model && d.Serial == serial);
                if (device == null) return;
                change(device);
                Write(all);
            }
        }

        private static List<SimulatedDevice> Read()
        {
            var list = new List<SimulatedDevice>();
            if (string.IsNullOrEmpty(FilePath) || !File.Exists(FilePath)) return list;
            SimulatedDevice device = null;
            foreach (var raw in File.ReadAllLines(FilePath))
            {
                var line = raw.Split('#')[0].Trim();
                if (line.Length == 0) continue;
                var f = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                switch (f[0])
                {
                    case "device":
                        device = new SimulatedDevice { Model = f[1], Serial = f[2] };
                        list.Add(device);
                        break;
                    case "dose":
                        device.Dose = double.Parse(f[1], CultureInfo.InvariantCulture);
                        break;
                    case "clock":
                        device.Clock = double.Parse(f[1], CultureInfo.InvariantCulture);
                        break;
                    case "param":
                        device.Params[f[1]] = string.Join(" ", f.Skip(2));
                        break;
                    case "record":
                        device.Records.Add(new DeviceRecord
                                               {
                                                   Time = DateTime.SpecifyKind(DateTime.ParseExact(f[1], TIME_FORMAT, CultureInfo.InvariantCulture), DateTimeKind.Utc),
                                                   Type = f[2],
                                                   Value = f.Length > 3 ? double.Parse(f[3], CultureInfo.InvariantCulture) : 0
                                               });
                        break;
                }
            }
            return list;
        }

        private static void Write(IEnumerable<SimulatedDevice> devices)
        {
            var lines = new List<string>();
            foreach (var d in devices)
            {
                lines.Add(string.Format("device {0} {1}", d.Model, d.Serial));
                lines.Add("dose " + d.Dose.ToString("R", CultureInfo.InvariantCulture));
                lines.Add("clock " + d.Clock.ToString("R", CultureInfo.InvariantCulture));
                lines.AddRange(d.Params.Select(p => string.Format("param {0} {1}", p.Key, p.Value)));
                lines.AddRange(d.Records.Select(r => string.Format(CultureInfo.InvariantCulture, "record {0} {1} {2}",
                    r.Time.ToString(TIME_FORMAT, CultureInfo.InvariantCulture), r.Type, r.Value)));
                lines.Add("");
            }
            File.WriteAllLines(FilePath, lines);
        }
    }
}
