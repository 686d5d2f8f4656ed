/*
 * Keeps one process-wide gateway to the USB devices found through the Pid list. GetInstance hands
 * out a single lazily built DeviceExchange. FindConnected probes every library device index with
 * an "id?" command and maps the parsed serial to that index. The exchange methods then look a
 * serial up in that map, open the device, write a request and read the reply. Port state
 * (isPortInit, _openID) and the static library handle are shared. The exchange, scan, close and
 * rename paths run under the static Locked monitor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using CmdDevice;
using ExchangeLibrary;

namespace PM1904Library
{
    public class DeviceExchange : IDeviceExchange
    {
        #region IDeviceExchange
        /// <summary>
        /// Serials known from the last scan or rename, rebuilt from the _devices keys by
        /// MakeSerialsList; its first entry is the device used when a caller passes a null serial.
        /// </summary>
        public List<string> DeviceSerials { get; private set; }
        #endregion

        private static IDeviceExchange _exchange;
        /// <summary>
        /// Library handle shared by all code in the process; Connect closes any open device before
        /// opening another, so the code works with one open device at a time.
        /// </summary>
        public static Exchange _exchangeUSBExpress = new ExchangeLibrary.Exchange();
        /// <summary>
        /// Static monitor for the singleton and all port state; C# locks are reentrant, so
        /// FindConnected can call Close and ExchangeData, which take it again.
        /// </summary>
        private static readonly Object Locked = new Object();

        /// <summary>
        /// Maps each parsed serial to the library device index that answered with it.
        /// </summary>
        private readonly Dictionary<string, uint> _devices;

        /// <summary>
        /// Private so instances come only from GetInstance; the first DeviceSerials is empty
        /// because no scan has run yet.
        /// </summary>
        private DeviceExchange()
        {
            _devices = new Dictionary<string, uint>();
            MakeSerialsList();
        }

        #region IDeviceExchange

        /// <summary>
        /// The serial argument is ignored: whichever device is open is closed and the port is
        /// marked as not initialised.
        /// </summary>
        public void Close(string serial = null)
        {
            lock (Locked)
            {
                isPortInit = false;
                _exchangeUSBExpress.CloseDevice();
            }
        }

        /// <summary>
        /// Uses the first known serial when serial is null, runs one request/reply on a freshly
        /// opened port and then closes it. Throws DeviceNotFoundException when the serial is
        /// unknown or no devices are known.
        /// </summary>
        public void ExchangeData(string serial, byte[] send, out byte[] recv, uint timeout = 1000)
        {
            if ((serial != null && !DeviceSerials.Contains(serial)) || !DeviceSerials.Any())
            {
                throw new DeviceExceptions.DeviceNotFoundException(@"Wrong serial");
            }
            var id = serial == null ? _devices[DeviceSerials[0]] : _devices[serial];
            ExchangeData(id, send, out recv, timeout);
            Close(null);
        }

        /// <summary>
        /// Same lookup as ExchangeData, but the port is left open, so consecutive calls to the same
        /// index reuse it; the firmware block transfer goes through here.
        /// </summary>
        public void ExchangeWithoutDisconnectionData(string serial, byte[] send, out byte[] recv, uint timeout = 1000)
        {
            if ((serial != null && !DeviceSerials.Contains(serial)) || !DeviceSerials.Any())
            {
                throw new DeviceExceptions.DeviceNotFoundException(@"Wrong serial");
            }
            var id = serial == null ? _devices[DeviceSerials[0]] : _devices[serial];
            ExchangeWithoutDisconnectionData(id, send, out recv, timeout);
        }

        /// <summary>
        /// Parameterless overload used by PM1904Cmd.FindByNumber; rescans with a null serial in the
        /// id? request.
        /// </summary>
        public List<string> FindConnected()
        {
            return FindConnected(null);
        }

        /// <summary>
        /// Renames a known serial in both DeviceSerials and _devices, keeping its device index, and
        /// passes the rename to DeviceCmd.ChangeDeviceNumber. An unknown oldSerial, or a newSerial
        /// equal to it ignoring case, leaves everything unchanged.
        /// </summary>
        public void ChangeSerial(string oldSerial, string newSerial)
        {
            lock (Locked)
            {
                if ((DeviceSerials == null) || (!DeviceSerials.Contains(oldSerial)))
                {
                    return;
                }
                if (string.Compare(oldSerial, newSerial, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return;
                }
                DeviceSerials.Remove(oldSerial);
                DeviceSerials.Add(newSerial);
                // Dictionary.Add throws ArgumentException if newSerial is already a key.
                _devices.Add(newSerial, _devices[oldSerial]);
                _devices.Remove(oldSerial);
                DeviceCmd.ChangeDeviceNumber(oldSerial, newSerial);
            }
        }
        #endregion

        /// <summary>
        /// Lazily builds the singleton under Locked so concurrent first calls get the same
        /// instance.
        /// </summary>
        public static IDeviceExchange GetInstance()
        {
            lock (Locked)
            {
                return _exchange ?? (_exchange = new DeviceExchange());
            }
        }
        /// <summary>
        /// Passed to the library's FindConnected scan in FindDevices.
        /// </summary>
        private static readonly uint[] Pid = { 0x8737 };

        private uint DeviceCount = 0;
        /// <summary>
        /// Stores and returns the library's count of connected devices; FindConnected treats zero
        /// as nothing found.
        /// </summary>
        private uint FindDevices()
        {
            DeviceCount = _exchangeUSBExpress.FindConnected(Pid);
            return DeviceCount;
        }

        private bool isPortInit = false;
        private uint _openID;
        /// <summary>
        /// Opens device ID afresh, then tries the write/read pair up to 3 times. A failed write
        /// throws at once, while a read counts as good only if ReadData returns 0 and recv is
        /// filled. Example: two bad reads and a good third read succeed; three bad reads throw Read
        /// exception. The port stays open on return.
        /// </summary>
        private void ExchangeData(uint ID, byte[] send, out byte[] recv, uint timeout = 1000)
        {
            lock (Locked)
            {
                Connect(ID);
                if (!isPortInit)
                {
                    throw new Exception("Port not init");
                }
                recv = null;
                var count = 3;
                do
                {
                    if (!_exchangeUSBExpress.WriteData(send))
                    {
                        throw new DeviceExceptions.DeviceNotFoundException(@"Write exception");
                    }
                    if ((_exchangeUSBExpress.ReadData(ref recv, timeout) == 0x00) && (recv != null))
                    {
                        break;
                    }
                } while (--count > 0);
                if (recv == null)
                {
                    throw new DeviceExceptions.DeviceNotFoundException(@"Read exception");
                }
            }
        }

        private void ExchangeWithoutDisconnectionData(uint ID, byte[] send, out byte[] recv, uint timeout = 1000)
        {
            lock (Locked)
            {
                // Reopens only when the port is closed or another index is open; otherwise the
                // handle left open by the previous call is reused.
                if (!isPortInit || _openID != ID)
                {
                    HistoryConnect(ID);
                }                
                recv = null;
                var count = 3;
                do
                {
                    if (!_exchangeUSBExpress.WriteData(send))
                    {
                        throw new DeviceExceptions.DeviceNotFoundException(@"Write exception");
                    }
                    if ((_exchangeUSBExpress.ReadData(ref recv, timeout) == 0x00) && (recv != null))
                    {
                        break;
                    }
                } while (--count > 0);
                if (recv == null)
                {
                    // A read failure here closes the port before throwing, so the next call
                    // reopens it.
                    isPortInit = false;
                    _exchangeUSBExpress.CloseDevice();
                    throw new DeviceExceptions.DeviceNotFoundException(@"Read exception");
                }
            }
        }

        [Conditional("DEBUG")]
        private void WriteConsole(byte[] recv)
        {
            if (recv != null)
            {
                System.Console.WriteLine(Encoding.ASCII.GetString(recv));
            }
        }

        /// <summary>
        /// Поиск определенного прибора и заполнение списка используемым приборами
        /// </summary>
        /// <param name="serial">
        /// Серийный номер выделенного прибора. Если задан, проверяется наличие прибора с таким
        /// номеров и если находится, то он ставится первым в списке приборов </param>
        public List<string> FindConnected(string serial)
        {
            // Full rescan: closes any open port, forgets the old index map, then probes each
            // library index. Indexes that fail to open, fail the exchange or return an unparsable
            // reply are skipped, and a serial seen on two indexes keeps the later one. When the
            // library finds no device it returns null and leaves DeviceSerials as it was, though
            // _devices is already cleared.
            lock (Locked)
            {
                Close(null);
                _devices.Clear();
                if (FindDevices() > 0)
                {
                    for (var i = 0; i < _exchangeUSBExpress.DeviceList.Count; i++)
                    {
                        try
                        {
                            Connect((uint)i);
                            if (!isPortInit)
                            {
                                continue;
                            }
                            var request = new DeviceCmd(serial, @"id?");
                            byte[] recv;
                            // ExchangeData reopens index i itself; the Connect just above only
                            // lets unopenable indexes be skipped early.
                            ExchangeData((uint)i, request.BinaryData, out recv, 1000);
                            if (isPortInit)
                            {
                                Close();
                            }
                            var cmd = new DeviceCmd(serial, recv);
                            if (cmd.IsParsed)
                            {
                                _devices[cmd.Serial] = (uint)i;
                            }
                        }
                        catch (Exception)
                        {
                            // A failure on one index is swallowed after closing, so the scan goes
                            // on with the next index.
                            Close();
                        }
                    }

                    return MakeSerialsList();
                }

                return null;
            }
        }

        /// <summary>
        /// Records the requested index, closes any open device, then tries OpenDevice up to 3
        /// times, where uint.MaxValue counts as failure. Failure is not thrown, so callers check
        /// isPortInit afterwards.
        /// </summary>
        public void Connect(uint deviceID)
        {
            _openID = deviceID;
            if (isPortInit == true)
                Close();
            for (var i = 0; i < 3; i++)
            {
                if (_exchangeUSBExpress.OpenDevice(deviceID) == uint.MaxValue)
                {
                    isPortInit = false;
                }
                else isPortInit = true;
                if (isPortInit == true) break;
            }
        }
        /// <summary>
        /// Same open sequence as Connect, used by the keep-open exchange path.
        /// </summary>
        public void HistoryConnect(uint deviceID)
        {
            _openID = deviceID;
            if (isPortInit == true)
                Close();
            for (var i = 0; i < 3; i++)
            {
                if (_exchangeUSBExpress.OpenDevice(deviceID) == uint.MaxValue)
                {
                    isPortInit = false;
                }
                else isPortInit = true;
                if (isPortInit == true) return;
            }
        }

        /// <summary>
        /// Builds a new list from the _devices keys, so a list a caller obtained before a rescan is
        /// not updated by it.
        /// </summary>
        private List<string> MakeSerialsList()
        {
            DeviceSerials = new List<string>();
            foreach (var device in _devices)
            {
                DeviceSerials.Add(device.Key);
            }
            return DeviceSerials;
        }
    }
}
