// Stand-in for the serial transport of 023_PM1605Library (its DeviceExchange over SerialPort: Mono
// cannot open a pseudo-terminal as a SerialPort here). It implements PM1605Library.IDeviceExchange and
// behind it sit the simulated PM1605 dosimeters of RDT_DEVICES (model PM1605), answering 021's text
// protocol through SimulatedDevices/TextProtocolDevice.cs. The start selects it with
// RDT_PM1605_EXCHANGE="SimulatedPM1605.DeviceExchange, SimulatedPM1605". In the units that 022 and the
// module convert from (stubs/DimUnits), a PM1605 gives its dose in µSv and its history in µSv and µSv/h;
// its thresholds are in µR/h and µR, their ranges in Sv/h and Sv (as 011's screen reads them).
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DeviceExceptions;
using PM1605Library;
using SimulatedDevices;

namespace SimulatedPM1605
{
    public class DeviceExchange : IDeviceExchange
    {
        private static readonly Dictionary<string, string[]> PARAMETERS = new Dictionary<string, string[]>
        {
            { "h_int", new[] { "60", "60", "64800" } },
            { "h_linear", new[] { "\"off\"" } },
            { "der1", new[] { "30.000000000", "0.0000001", "1" } },
            { "der2", new[] { "100.000000000", "0.0000001", "1" } },
            { "de1", new[] { "100.000000000", "0.0000001", "10" } },
            { "de2", new[] { "1000.000000000", "0.0000001", "10" } },
            { "units", new[] { "\"Sv\"" } },
            { "sound", new[] { "\"on\"" } },
            { "vibro", new[] { "\"on\"" } },
            { "leds", new[] { "\"on\"" } },
            { "vol", new[] { "2", "0", "4" } }
        };

        private Dictionary<string, TextProtocolDevice> _devices = new Dictionary<string, TextProtocolDevice>();

        public List<string> DeviceSerials { get; private set; }

        public DeviceExchange()
        {
            DeviceSerials = new List<string>();
        }

        public List<string> FindConnected()
        {
            _devices = DeviceState.Load("PM1605").ToDictionary(d => d.Serial, d => new TextProtocolDevice(d.Model, d.Serial, 1, PARAMETERS));
            return DeviceSerials = _devices.Keys.ToList();
        }

        public void ChangeSerial(string oldSerial, string newSerial)
        {
            if (!_devices.ContainsKey(oldSerial)) return;
            _devices[newSerial] = _devices[oldSerial];
            _devices.Remove(oldSerial);
            DeviceSerials = _devices.Keys.ToList();
        }

        /// <summary>A null serial means the first device; the reply comes without its CR LF, as a port read gives it.</summary>
        public void ExchangeData(string serial, byte[] send, out byte[] recv, int timeout = 1000)
        {
            if ((serial != null && !_devices.ContainsKey(serial)) || _devices.Count == 0)
                throw new DeviceNotFoundException();
            var reply = Encoding.ASCII.GetString(_devices[serial ?? DeviceSerials[0]].Answer(send));
            recv = Encoding.ASCII.GetBytes(reply.TrimEnd('\r', '\n'));
        }

        public void Close(string serial = null)
        {
        }
    }
}
