/*
 * Holds what is known about one connected device: its serial number, serial port, parameter set
 * and id. The id is fixed by the constructor. The serial number, port and parameters can each be
 * replaced later through the Change methods, which assign the new value as given.
 */
using System.IO.Ports;

namespace BrabeRen
{
    internal class DeviceInfo
    {
        public DeviceInfo(string serialNumber, SerialPort port, DeviceParameters parameters, string id)
        {
            SerialNumber = serialNumber;
            Port = port;
            Parameters = parameters;
            Id = id;
        }

        public void ChangeParameters(DeviceParameters parameters)
        {
            Parameters = parameters;
        }

        public void ChangeSerialNumber(string serial)
        {
            SerialNumber = serial;
        }

        public string SerialNumber { get; private set; }
        public SerialPort Port { get; private set; }
        public DeviceParameters Parameters { get; private set; }

        public string Id { get; private set; }

        public void ChangePort(SerialPort serialPort)
        {
            Port = serialPort;
        }
    }
}
