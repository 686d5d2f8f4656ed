// Stand-in for ExchangeLibrary.Exchange, the maker's USB exchange driver (not served), with only the
// members that 005_PM1904Library and 008_PM1904wrap call. Behind it sit the simulated PM1904 dosimeters
// of RDT_DEVICES (model PM1904, product id 0x8737), answering 021's text protocol through
// SimulatedDevices/TextProtocolDevice.cs. A PM1904 reports its dose in µSv and its dose rate in µSv/h.
using System.Collections.Generic;
using System.Linq;
using SimulatedDevices;

namespace ExchangeLibrary
{
    public class Exchange
    {
        private const uint PM1904_PID = 0x8737;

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
                             ? DeviceState.Load("PM1904").Select(d => new TextProtocolDevice(d.Model, d.Serial, 1, 1)).ToList()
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
