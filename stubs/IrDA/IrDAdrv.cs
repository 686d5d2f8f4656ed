// Stand-in for the infrared driver IrDA.IrDAdrv (outside code, not served), with the members that the
// infrared modules 001, 002, 009 and 012 call. In place of an infrared port it talks to the simulated
// dosimeters of the RDT_DEVICES file (stubs/SimulatedDevices): a device of a model listed in MODELS is
// in range while the file holds it. A new model plugs in with one ISimulatedDevice class and one line
// in MODELS.
using System;
using System.Collections.Generic;
using System.Linq;
using SimulatedDevices;

namespace IrDA
{
    /// <summary>
    /// A simulated device in infrared range.
    /// </summary>
    public interface ISimulatedDevice
    {
        /// <summary>
        /// Its name as discovery lists it; the modules pick their devices by a part of it.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The frames the device sends back for one request frame; none when it does not answer. The
        /// first goes back with transfer, the others wait for receive.
        /// </summary>
        IList<byte[]> Answer(byte[] request);
    }

    public class IrDAdrv
    {
        /// <summary>
        /// The simulated models, by the model name that the RDT_DEVICES file gives them.
        /// </summary>
        private static readonly Dictionary<string, Func<SimulatedDevice, ISimulatedDevice>> MODELS =
            new Dictionary<string, Func<SimulatedDevice, ISimulatedDevice>>
                {
                    { "PM1603", d => new PM1603(d) },
                    { "PM1621", d => new PM1621(d) },
                    { "PM1703MO1", d => new PM1703(d) },
                    { "PM1208", d => new PM1208(d) },
                };

        private static readonly object Sync = new object();
        private static IrDAdrv _instance;

        private List<ISimulatedDevice> _found = new List<ISimulatedDevice>();
        private ISimulatedDevice _current;
        private readonly Queue<byte[]> _received = new Queue<byte[]>();
        private bool _irComm;

        /// <summary>
        /// Every frame sent and received, as hex text.
        /// </summary>
        public event Action<string> OnWriteLogFile;

        /// <summary>
        /// The one driver that all modules share.
        /// </summary>
        public static IrDAdrv GetIrDAdrv()
        {
            lock (Sync)
            {
                return _instance ?? (_instance = new IrDAdrv());
            }
        }

        /// <summary>
        /// Kept as the modules set it; the simulated link is the same either way.
        /// </summary>
        public bool irComm
        {
            set { _irComm = value; }
        }

        /// <summary>
        /// Name of the device that Connect(int) chose.
        /// </summary>
        public string DeviceName
        {
            get { return _current == null ? "" : _current.Name; }
        }

        public string GetCurrentDeviceName()
        {
            return DeviceName;
        }

        /// <summary>
        /// Discovers the devices in range whose names contain filter (the list may be empty). Without
        /// RDT_DEVICES there is no infrared port, and discovery fails.
        /// </summary>
        public bool GetDevicesList(out List<string> devices, string filter)
        {
            lock (Sync)
            {
                _found = DeviceState.Load(MODELS.Keys.ToArray()).Select(d => MODELS[d.Model](d))
                    .Where(d => d.Name.Contains(filter)).ToList();
                devices = _found.Select(d => d.Name).ToList();
                return !string.IsNullOrEmpty(DeviceState.FilePath);
            }
        }

        /// <summary>
        /// Chooses the device at that index of the last discovery.
        /// </summary>
        public bool Connect(int index)
        {
            lock (Sync)
            {
                Close();
                _current = index >= 0 && index < _found.Count ? _found[index] : null;
                return _current != null;
            }
        }

        /// <summary>
        /// Opens the link to the chosen device before an exchange. 009 passes true, the others false; the
        /// simulated link is the same either way.
        /// </summary>
        public bool Connect(bool mode)
        {
            return _current != null;
        }

        public bool transfer(byte[] request, out byte[] reply)
        {
            int length;
            return transfer(request, request.Length, out reply, out length);
        }

        /// <summary>
        /// Sends the first length bytes of request and returns the device's first reply frame.
        /// </summary>
        public bool transfer(byte[] request, int length, out byte[] reply, out int replyLength)
        {
            lock (Sync)
            {
                reply = new byte[0];
                replyLength = 0;
                _received.Clear();
                var device = _current;
                if (device == null) return false;
                var frame = request.Take(length).ToArray();
                Log("> ", frame);
                var frames = device.Answer(frame);
                if (frames.Count == 0) return false;
                foreach (var f in frames.Skip(1)) _received.Enqueue(f);
                reply = frames[0];
                replyLength = reply.Length;
                Log("< ", reply);
                return true;
            }
        }

        /// <summary>
        /// The next frame of a reply that came in several frames.
        /// </summary>
        public bool receive(out byte[] reply, out int length)
        {
            lock (Sync)
            {
                reply = _received.Count > 0 ? _received.Dequeue() : new byte[0];
                length = reply.Length;
                if (length > 0) Log("< ", reply);
                return length > 0;
            }
        }

        /// <summary>
        /// Closes the link; the device stays chosen, and Connect(bool) opens the link to it again.
        /// </summary>
        public void Close()
        {
            lock (Sync)
            {
                _received.Clear();
            }
        }

        /// <summary>
        /// Closes the link. The real driver unloads and finds its devices again once loaded; the
        /// simulation keeps its last discovery, so Connect(int) finds the same devices after InitLibraty.
        /// </summary>
        public void CloseLibrary()
        {
            Close();
        }

        /// <summary>
        /// Nothing to load: the simulated devices are read from RDT_DEVICES at each discovery.
        /// </summary>
        public void InitLibraty()
        {
        }

        /// <summary>
        /// The real driver's polling timer; the simulation discovers only when asked.
        /// </summary>
        public void TimerStop()
        {
        }

        public void TimerStart()
        {
        }

        private void Log(string direction, byte[] frame)
        {
            var log = OnWriteLogFile;
            if (log != null) log(direction + BitConverter.ToString(frame));
        }
    }
}
