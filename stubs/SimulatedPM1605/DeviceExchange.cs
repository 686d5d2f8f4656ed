// Stand-in for the serial transport of 023_PM1605Library (its DeviceExchange over SerialPort: Mono
// cannot open a pseudo-terminal as a SerialPort here). It implements PM1605Library.IDeviceExchange and
// behind it sit the simulated PM1605 dosimeters of RDT_DEVICES (model PM1605), answering 021's text
// protocol through SimulatedDevices/TextProtocolDevice.cs. The start selects it with
// RDT_PM1605_EXCHANGE="SimulatedPM1605.DeviceExchange, SimulatedPM1605". A PM1605 reports its dose in
// µSv and its dose rate in µSv/h.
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
        private Dictionary<string, TextProtocolDevice> _devices = new Dictionary<string, TextProtocolDevice>();

        public List<string> DeviceSerials { get; private set; }

        public DeviceExchange()
        {
            DeviceSerials = new List<string>();
        }

        public List<string> FindConnected()
        {
            _devices = DeviceState.Load("PM1605").ToDictionary(d => d.Serial, d => new TextProtocolDevice(d.Model, d.Serial, 1, 1));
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
