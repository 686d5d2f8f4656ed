using System;
using System.Collections.Generic;


namespace BrabeRen
{
    public interface IDeviceExchange : IDisposable
    {
        /// <summary>
        /// Find all opened devices with current application
        /// </summary>
        /// <returns>Enum with serial numbers</returns>
        IEnumerable<string> FindConnected();
        /// <summary>
        /// Change serial number of device
        /// </summary>
        /// <param name="oldSerial">Current serial number for operation</param>
        /// <param name="newSerial">New serial number</param>
        void ChangeSerial(string oldSerial, string newSerial);
        /// <summary>
        /// Communication with device, send/recv data
        /// </summary>
        /// <param name="serial">Serial number</param>
        /// <param name="send">Sending data</param>
        /// <param name="recv">Receiving data</param>
        /// <param name="timeout">WaitingTimeout for receiving data</param> 
        void ExchangeData(string serial, byte[] send, out byte[] recv, int timeout = 1000);
        /// <summary>
        /// Close cnnection with devie by serial number, if serial number is null, close all devices 
        /// </summary>
        /// <param name="serial">Serial number</param>
        void Close(string serial = null);
        /// <summary>
        /// Get parameters helper
        /// </summary>
        DeviceParameters GetParameters(string serial);
    }
}
