// Stand-in for ExchangeLibrary.Exchange, the maker's USB exchange driver (not served), with only the
// members that 005_PM1904Library and 008_PM1904wrap call. Behind it sit the simulated PM1904 dosimeters
// of RDT_DEVICES (model PM1904, product id 0x8737), answering 021's text protocol through
// SimulatedDevices/TextProtocolDevice.cs. In the units that 008 and 004 convert from (stubs/DimUnits),
// a PM1904 gives its current dose in µrem and its history in µSv and µSv/h; its thresholds are in R/h
// and R, their ranges in Sv/h and Sv (as 004's screen reads them, times 1000 for mSv/h).
using System.Collections.Generic;
using System.Linq;
using SimulatedDevices;

namespace ExchangeLibrary
{
    public class Exchange
    {
        private const uint PM1904_PID = 0x8737;
        private const double MICROREM_PER_MICROSIEVERT = 100;

        private static readonly Dictionary<string, string[]> PARAMETERS = new Dictionary<string, string[]>
        {
            { "h_int", new[] { "60", "60", "64800" } },
            { "h_linear", new[] { "\"off\"" } },
            { "der1", new[] { "0.000300000", "0.000001", "1" } },
            { "der2", new[] { "0.001000000", "0.000001", "1" } },
            { "de1", new[] { "0.001000000", "0.000001", "10" } },
            { "de2", new[] { "0.010000000", "0.000001", "10" } }
        };

        private TextProtocolDevice _open;
        private byte[] _reply;

        /// <summary>The devices found by the last FindConnected, in index order.</summary>
        public List<TextProtocolDevice> DeviceList { get; private set; }

        public Exchange()
        {
            DeviceList = new List<TextProtocolDevice>();
        }

        /// <summary>Looks for the devices with one of the product ids; returns how many there are.</summary>
        public uint FindConnected(IEnumerable<uint> pids)
        {
            CloseDevice();
            DeviceList = pids.Contains(PM1904_PID)
                             ? DeviceState.Load("PM1904").Select(d => new TextProtocolDevice(d.Model, d.Serial, MICROREM_PER_MICROSIEVERT, PARAMETERS)).ToList()
                             : new List<TextProtocolDevice>();
            return (uint)DeviceList.Count;
        }

        /// <summary>Opens the device at this index of DeviceList; uint.MaxValue when there is none.</summary>
        public uint OpenDevice(uint index)
        {
            CloseDevice();
            if (index >= DeviceList.Count) return uint.MaxValue;
            _open = DeviceList[(int)index];
            return index;
        }

        public void CloseDevice()
        {
            _open = null;
            _reply = null;
        }

        public bool WriteData(byte[] data)
        {
            if (_open == null) return false;
            _reply = _open.Answer(data);
            return true;
        }

        /// <summary>0 when a reply was read into data, 1 when none came (the device is not open).</summary>
        public int ReadData(ref byte[] data, uint timeoutMs)
        {
            if (_reply == null) return 1;
            data = _reply;
            _reply = null;
            return 0;
        }
    }
}
