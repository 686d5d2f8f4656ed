/*
 * Keeps one process-wide exchange that maps device serial numbers to serial ports and moves raw
 * command bytes over them. FindConnected rebuilds the map from the Windows registry. It takes the
 * ports of USB devices with one vendor and product ID, keeps those the usbser driver lists as
 * present, and asks each for its serial with an id? command. ExchangeData looks up a port by
 * serial, or takes the first one when the serial is null, and does one write-then-read-line round
 * trip. A single static lock guards the map and each round trip, so exchanges from different
 * threads run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using System.IO.Ports;
using DeviceExceptions;
using CmdDevice;

namespace PM1605Library
{
    public class DeviceExchange : IDeviceExchange
    {
        private static IDeviceExchange _exchange;
        private readonly Dictionary<string, SerialPort> _devices;
        private static readonly object Locked = new object();

        /// <summary>
        /// If the RDT_PM1605_EXCHANGE environment variable is set, its value is resolved as a type
        /// name and that type is created instead. Type.GetType is called with throwOnError true, so
        /// an unknown name throws. The first result is cached, so later changes to the variable
        /// have no effect.
        /// </summary>
        public static IDeviceExchange GetInstance()
        {
            // RDT_PM1605_EXCHANGE may name a stand-in exchange ("Type, Assembly") to use instead of
            // the serial ports.
            var standIn = Environment.GetEnvironmentVariable("RDT_PM1605_EXCHANGE");
            lock (Locked) return _exchange ?? (_exchange = string.IsNullOrEmpty(standIn) ? new DeviceExchange() : (IDeviceExchange)Activator.CreateInstance(Type.GetType(standIn, true)));
        }

        /// <summary>
        /// Starts with an empty map and an empty DeviceSerials list, so ExchangeData throws
        /// DeviceNotFoundException until FindConnected finds a device.
        /// </summary>
        private DeviceExchange()
        {
            _devices = new Dictionary<string, SerialPort>();
            MakeSerialsList();
        }

        public List<string> FindConnected()
        {
            lock (Locked)
            {
                // All ports are closed and the map is cleared first, so a rescan drops devices
                // that no longer answer.
                Close();
                _devices.Clear();
                RegistryKey pmKey = null;
                try
                {
                    pmKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\USB\VID_2047&PID_08B9");
                    // If the vendor and product key is absent, OpenSubKey returns null and the
                    // resulting exception lands in the outer catch, which leaves the list empty.
                    foreach (string strSubKeyName in pmKey.GetSubKeyNames())
                    {
                        RegistryKey pmKeyName = null;
                        try
                        {
                            pmKeyName =
                                Registry.LocalMachine.OpenSubKey(
                                    @"SYSTEM\CurrentControlSet\Enum\USB\VID_2047&PID_08B9\" + strSubKeyName +
                                    @"\Device Parameters");
                            var strPort = (string)pmKeyName.GetValue("PortName");

                            if (IsActive(strPort))
                            {
                                var cmdId = new DeviceCmd(null, "id?");
                                byte[] recv;
                                var devPort = new SerialPort(strPort, 11200, Parity.None, 8, StopBits.One);

                                // A port that fails or times out throws into the inner catch and
                                // is skipped. Only a parsed reply adds an entry, keyed by the
                                // serial it reports, so when two ports report the same serial only
                                // the later one is kept.
                                ExchangeData(ref devPort, cmdId.BinaryData, out recv);
                                if (devPort.IsOpen)
                                    devPort.Close();

                                var devCmd = new DeviceCmd(null, recv);
                                if (devCmd.IsParsed)
                                {
                                    _devices[devCmd.Serial] = new SerialPort(strPort, 115200, Parity.None, 8, StopBits.One);
                                }
                            }
                            pmKeyName.Close();
                            pmKeyName = null;
                        }
                        catch
                        {
                            if (pmKeyName!=null)
                                pmKeyName.Close();
                        }
                    }
                    pmKey.Close();
                }
                catch
                {
                    Registry.LocalMachine.Close();
                    if (pmKey != null)
                        pmKey.Close();
                }
                return MakeSerialsList();
            }
        }

        public List<string> DeviceSerials { get; private set; }

        /// <summary>
        /// Does nothing when there is no list, when oldSerial is not listed, or when the two
        /// serials differ only in letter case. Otherwise the port entry moves to the new key;
        /// Dictionary.Add throws ArgumentException if newSerial is already a key.
        /// </summary>
        public void ChangeSerial(string oldSerial, string newSerial)
        {
            lock (Locked)
            {
                if (DeviceSerials == null || !DeviceSerials.Contains(oldSerial))
                    return;

                if (String.Compare(oldSerial, newSerial, StringComparison.OrdinalIgnoreCase)==0)
                    return;

                DeviceSerials.Remove(oldSerial);
                DeviceSerials.Add(newSerial);

                _devices.Add(newSerial, _devices[oldSerial]);
                _devices.Remove(oldSerial);
                DeviceCmd.ChangeDeviceNumber(oldSerial, newSerial);
            }
        }

        /// <summary>
        /// A null serial picks the first listed device. An unknown serial or an empty list throws
        /// DeviceNotFoundException. The port is chosen under the lock, which is then released and
        /// taken again for the round trip.
        /// </summary>
        public void ExchangeData(string serial, byte[] send, out byte[] recv, int timeout = 1000)
        {
            SerialPort devPort;
            lock (Locked)
            {
                if ((serial!=null && !DeviceSerials.Contains(serial)) || !DeviceSerials.Any())
                    throw new DeviceNotFoundException();

                if (serial == null)
                    devPort = _devices[DeviceSerials[0]];
                else
                    devPort = _devices[serial];
            }
            ExchangeData(ref devPort, send, out recv, timeout);
            if (recv != null)
                Console.WriteLine(Encoding.ASCII.GetString(recv));
        }

        /// <summary>
        /// Opens the port on first use and leaves it open for later calls. Both buffers are emptied
        /// before writing, so a stale reply cannot be read as the answer. ReadTo returns the text
        /// before the first CRLF. Any failure, including a timeout, is printed to the console and
        /// rethrown as a plain Exception.
        /// </summary>
        private static void ExchangeData(ref SerialPort port, byte[] send, out byte[] recv, int timeout = 1000)
        {
            string strRet;
            lock (Locked)
            {
                try
                {
                    if (!port.IsOpen)
                        port.Open();

                    port.WriteTimeout = timeout;
                    port.ReadTimeout = timeout;
                    port.DiscardOutBuffer();
                    port.DiscardInBuffer();
                    port.Write(send, 0, send.Length);
                    Thread.Sleep(1);
                    strRet = port.ReadTo("\r\n");
                    recv = Encoding.ASCII.GetBytes(strRet);
                }
                catch(Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    
                    if (port.IsOpen)
                    {
                        try
                        {
                            port.Close();
                        }
                        catch {}
                        port = new SerialPort(port.PortName, port.BaudRate, port.Parity, port.DataBits, port.StopBits);
                    }
                    throw new Exception();
                }
            }
        }

        /// <summary>
        /// Both branches throw, so the catch block always closes the key and returns ret. A port
        /// counts as active when a value whose name contains usbser or USBSER maps to it, compared
        /// ignoring case; a missing SERIALCOMM key also gives false.
        /// </summary>
        private static bool IsActive(string port)
        {
            var ret = false;
            RegistryKey comKey = null;
            try
            {
                comKey = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DEVICEMAP\SERIALCOMM");
                if (comKey.GetValueNames().Where(line => line.Contains("usbser") || line.Contains("USBSER")).Select(line => (string)comKey.GetValue(line)).Any(strValue => String.Compare(port, strValue, StringComparison.OrdinalIgnoreCase) == 0))
                {
                    ret = true;
                    throw new Exception();
                }
                throw new Exception();
            }
            catch
            {
                Registry.LocalMachine.Close();
                if (comKey != null)
                    comKey.Close();
                return ret;
            }
        }

        /// <summary>
        /// A null serial closes every port. Close errors and an unknown serial are swallowed, and
        /// entries stay in the map, so the next exchange reopens the port.
        /// </summary>
        public void Close(string serial = null)
        {
            lock (Locked)
            {
                if (serial == null)
                {
                    foreach (var p in _devices)
                        try
                        {
                            if (p.Value.IsOpen)
                                p.Value.Close();
                        }
                        catch { }
                }
                else
                    try
                    {
                        if (_devices[serial].IsOpen)
                            _devices[serial].Close();
                    }
                    catch { }
            }
        }

        private List<string> MakeSerialsList()
        {
            DeviceSerials = new List<string>();
            foreach (var key in _devices)
                DeviceSerials.Add(key.Key);
            return DeviceSerials;
        }    
    }
}
