using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

namespace RDTShared
{
    #region DeviceType ConDeviceConnTypeClass

    /// <summary>
    /// Connection errors
    /// </summary>
    public delegate void ConnectionError(object sender, Exception args);

    /// <summary>
    /// Data reading errors
    /// </summary>
    public delegate void DataReadingError(object sender, Exception args);

    /// <summary>
    /// Data writing errors
    /// </summary>
    public delegate void DataWritingError(object sender, Exception args);

    /// <summary>
    /// Contract for talking to one kind of dosimeter. Methods that take a DeviceInfo act on the
    /// device given by FindDevice.
    /// </summary>
    public interface IDeviceConnection
    {
        /// <summary>
        /// Parameter numbers that the program itself passes to SetDeviceParameter
        /// </summary>
        enum DevicePArameterTypes : byte
        {
            /// <summary>
            /// Switches a PM1300 to its measurement mode (BrabeRen ParameterId.ModeMeasurementSettings)
            /// </summary>
            PM1300_measurementMode = 7
        }

        /// <summary>
        /// Form. Parent for function FindDevice dialogs
        /// </summary>
        Form OwnerForm { set; get; }
        /// <summary>
        /// Culture. Localization for connection
        /// </summary>
        CultureInfo Culture { set; get; }
        /// <summary>
        /// Connection info
        /// </summary>
        IConnectionInfo ConnectionInfo { set; get; }

        /// <summary>
        /// Connected successfully event
        /// </summary>
        event EventHandler Connected;
        /// <summary>
        /// Disconnected successfully event
        /// </summary>
        event EventHandler Disonnected;
        /// <summary>
        /// Connection timeout event
        /// </summary>
        event EventHandler ConnectionTimeout;
        /// <summary>
        /// Connection error event
        /// </summary>
        event ConnectionError ConnectionError;
        /// <summary>
        /// Find device timeout
        /// </summary>
        event EventHandler FindTimeout;
        /// <summary>
        /// Raised on errors while reading data from the device.
        /// </summary>
        event DataReadingError DataReadingError;
        /// <summary>
        /// Raised on errors while writing data to the device.
        /// </summary>
        event DataWritingError DataWritingError;

        /// <summary>
        /// Connect to device with corresponding device connection class. Uses DefaultConnectionInfo field of Device class
        /// </summary>
        void Connect();

        /// <summary>
        /// Connect to device with corresponding device connection class.
        /// </summary>
        /// <param name="connectionInfo">Connection information (port number, baud rate etc.)</param>
        void Connect(IConnectionInfo connectionInfo);

        /// <summary>
        /// Disconnect from device with corresponding device connection class. Uses DefaultConnectionInfo field of Device class
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Disconnect from device with corresponding device connection class.
        /// </summary>
        /// <param name="connectionInfo">Connection information (port number, baud rate etc.)</param>
        void Disconnect(IConnectionInfo connectionInfo);

        /// <summary>
        /// Find device connected to the computer to which this class can connect with corresponding device connection class. Uses DefaultConnectionInfo field of Device class
        /// </summary>
        /// <returns>Device information or null if devices not found</returns>
        DeviceInfo FindDevice();

        /// <summary>
        /// Find device connected to the computer to which this class can connect with corresponding device connection class.
        /// </summary>
        /// <param name="connectionInfo">Connection information</param>
        /// <returns>Device information or null if devices not found</returns>
        DeviceInfo FindDevice(IConnectionInfo connectionInfo);

        /// <summary>
        /// Forgets the device chosen earlier and the owner form, so the next FindDevice starts the
        /// selection again.
        /// </summary>
        void ResetConnectionContext();

        /// <summary>
        /// Reads dose history
        /// </summary>
        /// <param name="startDate">Start history reading date</param>
        /// <param name="endDate">End history reading date. If null DateTime.Now uses</param>
        List<HistoryRecord> GetDoseHistory(DeviceInfo deviceInfo, DateTime startDate, DateTime? endDate);
        /// <summary>
        /// Read all history records
        /// </summary>
        /// <returns>History list</returns>
        List<HistoryRecord> GetHistory(DeviceInfo deviceInfo);

        /// <summary>
        /// Clear dose history of device
        /// </summary>
        void ClearHistory(DeviceInfo deviceInfo);

        /// <summary>
        /// Set device parameter
        /// </summary>
        /// <param name="parameter">Parameter number</param>
        /// <param name="parameterValue">Parameter value</param>
        void SetDeviceParameter(byte parameter, Object parameterValue);

        /// <summary>
        /// Write many device parameters
        /// </summary>
        /// <param name="deviceInfo">device info</param>
        /// <param name="parameters">Dictionary of parameters where key is parameter number and value is parameter value</param>
        void SetDeviceParameters(DeviceInfo deviceInfo, Dictionary<byte, Object> parameters);

        /// <summary>
        /// Get device parameter
        /// </summary>
        /// <param name="parameter">Parameter number</param>
        /// <returns>Value of specified parameter</returns>
        Object GetDeviceParameter(byte parameter);

        /// <summary>
        /// Get some device parameters
        /// </summary>
        /// <param name="deviceInfo">Device information</param>
        /// <param name="parameters">Preinitialised dictionary of parameters in which keys are parameter numbers. All values will be filled by correspondent parameter value</param>
        void GetDeviceParameters(DeviceInfo deviceInfo, ref Dictionary<byte, Object> parameters);

        /// <summary>
        /// Set device date and time
        /// </summary>
        /// <param name="deviceInfo">device info</param>
        /// <param name="dateTime">Date and time (GMT preferrable)</param>
        void SetDateTime(DeviceInfo deviceInfo, DateTime dateTime);

        /// <summary>
        /// Get device date and time
        /// </summary>
        /// <param name="deviceInfo">device info</param>
        /// <returns>Device date and time in GMT</returns>
        DateTime? GetDateTime(DeviceInfo deviceInfo);

        /// <summary>
        /// Get device dose
        /// </summary>
        /// <param name="deviceInfo">device info</param>
        /// <returns>Current accumulated dose</returns>
        double GetDose(DeviceInfo deviceInfo);

        /// <summary>
        /// Reset device dose
        /// </summary>
        /// <param name="deviceInfo">device info</param>
        void ResetDose(DeviceInfo deviceInfo);

        /// <summary>
        /// Значение True, если функция TurnOff(DeviceInfo deviceInfo) доступна для использоания
        /// </summary>
        bool IsTurnOffAvailable { get; }
        /// <summary>
        /// Turn off device
        /// </summary>
        /// <param name="deviceInfo">device info</param>
        void TurnOff(DeviceInfo deviceInfo);

        /// <summary>
        /// Get attached device dose
        /// </summary>
        /// <param name="deviceInfo">device info</param>
        /// <returns>Dose</returns>
        double GetAttachDeviceDose(DeviceInfo deviceInfo);

        /// <summary>
        /// Get history reading errors
        /// </summary>
        int HistoryReadingErrors { get; }

        /// <summary>
        /// Check device be able to reset internal storage
        /// </summary>
        /// <returns>True if can reset internal storage</returns>
        bool CanResetHistory(DeviceInfo deviceInfo);
    }
    #endregion
}
