using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using RDTShared.Properties;

namespace RDTShared
{
    /// <summary>
    /// Parent for all DeviceConnection classes. 
    /// </summary>
    public abstract class ADeviceConnection : IDeviceConnection
    {
        /// <summary>
        /// This event produced when device successfully established connection.
        /// </summary>
        public event EventHandler Connected;

        /// <summary>
        /// Helper method to invoke connected events.
        /// </summary>
        /// <param name="e"></param>
        protected void InvokeConnected(EventArgs e)
        {
            // Handlers run synchronously on the calling thread; with no subscribers nothing
            // happens.
            if (Connected != null)
                Connected(this, e);
        }

        /// <summary>
        /// This event produced when device successfully closed connection.
        /// </summary>
        public event EventHandler Disonnected;

        /// <summary>
        /// Helper method to invoke disconnected events.
        /// </summary>
        /// <param name="e"></param>
        protected void InvokeDisonnected(EventArgs e)
        {
            if (Disonnected != null)
                Disonnected(this, e);
        }

        /// <summary>
        /// Event occured when socket connection established, but device doesnt answer in some timeout.
        /// </summary>
        public event EventHandler ConnectionTimeout;

        /// <summary>
        /// Helper method to invoke connection timeout events.
        /// </summary>
        /// <param name="e"></param>
        protected void InvokeConnectionTimeout(EventArgs e)
        {
            if (ConnectionTimeout != null)
                ConnectionTimeout(this, e);
        }

        /// <summary>
        /// Event occured when socket connential established, but device return error code or incorrect data format.
        /// </summary>
        public event ConnectionError ConnectionError;

        /// <summary>
        /// Helper method to invoke connection error events.
        /// </summary>
        /// <param name="e"></param>
        protected void InvokeConnectionError(Exception e)
        {
            // This only notifies subscribers and never throws itself, so the caller decides
            // separately whether to raise the exception as well.
            if (ConnectionError != null)
                ConnectionError(this, e);
        }

        /// <summary>
        /// Event occurred when device could not read some data to parse logical operation like device configuration, the particular history record etc.
        /// </summary>
        public event DataReadingError DataReadingError;

        /// <summary>
        /// Helper method to invoke data reading error events.
        /// </summary>
        /// <param name="e"></param>
        protected void InvokeDataReadingError(Exception e)
        {
            if (DataReadingError != null)
                DataReadingError(this, e);
        }

        /// <summary>
        /// Event occurred when system could not corectly send some data logical operation like device configuration change, date&time change etc.
        /// </summary>
        public event DataWritingError DataWritingError;

        /// <summary>
        /// Helper method to invoke data writing error events.
        /// </summary>
        /// <param name="e"></param>
        protected void InvokeDataWritingError(Exception e)
        {
            if (DataWritingError != null)
                DataWritingError(this, e);
        }

        /// <summary>
        /// Event occurred when device requested during device discovering process is not exists on the selected port.
        /// </summary>
        public event EventHandler FindTimeout;

        /// <summary>
        /// Helper method to invoke find device timeout error events.
        /// </summary>
        /// <param name="e"></param>
        protected void InvokeFindTimeout(EventArgs e)
        {
            if (FindTimeout != null)
                FindTimeout(this, e);
        }

        /// <summary>
        /// Culture that is used for all message display and operations carried on with device.
        /// </summary>
        public CultureInfo Culture
        {
            // Null until assigned; nothing in this class picks a culture on its own.
            get ; set ;
        }

        /// <summary>
        /// Parent form of the connection module. Used for displaying modal forms and messages.
        /// </summary>
        public Form OwnerForm {get;set;}

        /// <summary>
        /// Connection information object that hold this connection configuration.
        /// </summary>
        public IConnectionInfo ConnectionInfo
        {
            // Set by Connect, Disconnect and FindDevice overloads that take info, and kept between
            // calls.
            get; set;
        }

        /// <summary>
        /// Establish device connection.
        /// </summary>
        /// <param name="connectionInfo"></param>
        public void Connect(IConnectionInfo connectionInfo)
        {
            // ConnectionInfo is stored before the abstract Connect runs, because implementations
            // read their settings from the property, not from a parameter. The new value stays
            // stored even if Connect throws.
            ConnectionInfo = connectionInfo;
            Connect();
        }

        /// <summary>
        /// Establish device connection.
        /// </summary>
        public abstract void Connect();

        /// <summary>
        /// Close device connection.
        /// </summary>
        /// <param name="connectionInfo"></param>
        public void Disconnect(IConnectionInfo connectionInfo)
        {
            // Same order as in Connect: the passed info replaces the stored one before Disconnect
            // runs, so later parameterless calls reuse it.
            ConnectionInfo = connectionInfo;
            Disconnect();
        }

        /// <summary>
        /// Close device connection.
        /// </summary>
        public abstract void Disconnect();
        
        /// <summary>
        /// Find device on selected port by connection info ConnectionInfo.
        /// </summary>
        /// <param name="connectionInfo"></param>
        public DeviceInfo FindDevice(IConnectionInfo connectionInfo)
        {
            // The passed info replaces ConnectionInfo for every later call on this connection, not
            // only for this search.
            ConnectionInfo = connectionInfo;
            return FindDevice();
        }
    
        /// <summary>
        /// Find device on selected port by connection info ConnectionInfo.
        /// </summary>
        public abstract DeviceInfo FindDevice();

        /// <summary>
        /// Check that the device found on the port is the requested one.
        /// </summary>
        /// <param name="deviceInfo"></param>
        protected void CheckDevice(DeviceInfo deviceInfo)
        {
            // This rescans the port through the abstract FindDevice, so ConnectionInfo must
            // already be set before CheckDevice is called.
            DeviceInfo foundDevice = FindDevice();
            // A null result means no device answered, and that passes without error; only a found
            // device with a different serial number throws. Two devices both left at
            // NOSERIALNUMBER (-1) compare equal, so this check never rejects them. deviceInfo must
            // not be null.
            if (foundDevice != null && deviceInfo.SerialNumber != foundDevice.SerialNumber)
                throw new FoundDeviceIsNotDesired();
        }

        /// <summary>
        /// Get all history records accumulated by device between Start and End dates. Only history records thet called event records will be parsed.
        /// </summary>
        /// <param name="deviceInfo"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns>Parsed history records list.</returns>
        public abstract List<HistoryRecord> GetDoseHistory(DeviceInfo deviceInfo, DateTime startDate, DateTime? endDate);

        /// <summary>
        /// Get all history records accumulated by device.
        /// </summary>
        /// <param name="deviceInfo"></param>
        /// <returns>Returns list of parsed history records</returns>
        public abstract List<HistoryRecord> GetHistory(DeviceInfo deviceInfo);

        /// <summary>
        /// Clear device history.
        /// </summary>
        /// <param name="deviceInfo"></param>
        public abstract void ClearHistory(DeviceInfo deviceInfo);

        /// <summary>
        /// Write the device configuration parameter in device.
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="parameterValue"></param>
        public abstract void SetDeviceParameter(byte parameter, object parameterValue);

        /// <summary>
        /// Set multiple device configuration parameters.
        /// </summary>
        /// <param name="deviceInfo"></param>
        /// <param name="parameters"></param>
        public abstract void SetDeviceParameters(DeviceInfo deviceInfo, Dictionary<byte, object> parameters);
       
        /// <summary>
        /// Read device configuration parameter.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public abstract object GetDeviceParameter(byte parameter);

        /// <summary>
        /// Read multiple device configuration parameters.
        /// </summary>
        /// <param name="deviceInfo"></param>
        /// <param name="parameters"></param>
        public abstract void GetDeviceParameters(DeviceInfo deviceInfo, ref Dictionary<byte, object> parameters);
        
        /// <summary>
        /// Set device current datetime
        /// </summary>
        /// <param name="deviceInfo"></param>
        /// <param name="dateTime"></param>
        public abstract void SetDateTime(DeviceInfo deviceInfo, DateTime dateTime);

        /// <summary>
        /// Retrieve accumulated dose from device.
        /// </summary>
        /// <param name="deviceInfo"></param>
        /// <returns></returns>
        public abstract double GetDose(DeviceInfo deviceInfo);

        /// <summary>
        /// Attached device can return dose that is some accumulated from the initial device state of the dose.
        /// So, dose in can have some offset from the real accumulated value. This method returns dose of the device without any offsets.
        /// </summary>
        /// <param name="deviceInfo"></param>
        /// <returns></returns>
        public virtual double GetAttachDeviceDose(DeviceInfo deviceInfo)
        {
            // The default assumes no offset, so the attached dose equals GetDose. Modules whose
            // devices report a dose relative to a starting state override this.
            return GetDose(deviceInfo);
        }

        /// <summary>
        /// Get device0 current datetime.
        /// </summary>
        /// <param name="deviceInfo"></param>
        /// <returns></returns>
        public abstract DateTime? GetDateTime(DeviceInfo deviceInfo);

        /// <summary>
        /// Reset accumulated dose in device.
        /// </summary>
        /// <param name="deviceInfo"></param>
        public abstract void ResetDose(DeviceInfo deviceInfo);

        /// <summary>
        /// This methods clears DeviceConnection context and must be invoked BEFORE Disconnect.
        /// Default DeviceConnection implementations dont have any connection context to reset.
        /// If we want to save context on application exit we must call implementation.
        /// Specific implementations modify this methods accordingly their internal design.
        /// </summary>
        public virtual void ResetConnectionContext()
        {
            // The base only drops the OwnerForm reference so later dialogs are not parented to it.
            // Overrides should call it to keep that, and it must run before Disconnect.
            OwnerForm = null;
        }
        
        /// <summary>
        /// Device connection module default implementations always not support turning off.
        /// Specific inplementations can override this property and methods below to implement turn off support.
        /// </summary>
        public virtual bool IsTurnOffAvailable
        {
            get
            {
                // Callers should check this before calling TurnOff, because the default TurnOff
                // does nothing.
                return false;
            }
        }

        /// <summary>
        /// Try to turn off device by all means possible.
        /// </summary>
        /// <param name="deviceInfo"></param>
        public virtual void TurnOff(DeviceInfo deviceInfo)
        {
            
        }

        /// <summary>
        /// Return number of pagination errors occured while reading the device history.
        /// Device connection module default implementations always return 0.
        /// Specific inplementations can override this property and methods below to implement puanation info support.
        /// </summary>
        public virtual int HistoryReadingErrors
        {
            get
            {
                // Here 0 means nothing is counted, not that history was read without errors.
                return 0;
            }
        }

        /// <summary>
        /// Check what device sn clearing history is allowed throw time, dose etc.
        /// </summary>
        /// <param name="deviceInfo"></param>
        /// <returns></returns>
        public virtual bool CanResetHistory(DeviceInfo deviceInfo)
        {
            // By default clearing is allowed for every device; modules override this to restrict
            // it.
            return true;
        }
    }
}
