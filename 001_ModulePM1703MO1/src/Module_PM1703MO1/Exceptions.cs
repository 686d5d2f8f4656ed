/*
 * Defines the module's exception types. Each one overrides Message to return a fixed, localized
 * string from the module's Resources, so the text never depends on anything supplied at the throw
 * site. None declares a constructor, so each is created without arguments and carries no inner
 * exception. The reading and writing exceptions have no access modifier and so are internal to the
 * assembly; the rest are public.
 */
using System;
using Module_PM1703MO1.Properties;

namespace Module_PM1703MO1
{
    /// <summary>
    /// Internal to the assembly; callers outside it see only the public types below.
    /// </summary>
    class ErrorReadingFromDeviceException : Exception
    {
        public override string Message
        {
            get
            {
                return Resources.Error_while_reading_from_device;
            }
        }
    }
    class ErrorWritintToDeviceException : Exception
    {
        public override string Message
        {
            get
            {
                return Resources.Error_while_writing_to_device;
            }
        }
    }
    /// <summary>
    /// Device connection exception
    /// </summary>
    public class DeviceConnectionException : Exception
    {
        public override string Message
        {
            get
            {
                return Resources.Cant_connect_to_device;
            }
        }
    }
    /// <summary>
    /// No device is found in device list exception
    /// </summary>
    public class NoDeviceException : Exception
    {
        public override string Message
        {
            get
            {
                return Resources.There_is_no_device_to_operate;
            }
        }
    }
    /// <summary>
    /// IrDA adapter not Found Exeption
    /// </summary>
    public class NoIrDaDeviceException : Exception
    {
        public override string Message
        {
            get
            {
                return Resources.IR_adapter_is_not_found;
            }
        }
    }
    /// <summary>
    /// Inconsistent data received exception
    /// </summary>
    public class InconsistentDataException : Exception
    {
        public override string Message
        {
            get
            {
                return Resources.Inconsistent_data_received;
            }
        }
    }
    /// <summary>
    /// Device replied error
    /// </summary>
    public class BadReplyException : Exception
    {
        public override string Message
        {
            get
            {
                return Resources.Bad_reply;
            }
        }
    }
    /// <summary>
    /// Another type of device exception
    /// </summary>
    public class OtherDeviceException : Exception
    {
        /// <summary>
        /// Returns its fixed resource string whatever the cause, like every other Message override
        /// here.
        /// </summary>
        public override string Message
        {
            get
            {
                return Resources.YouVeTriedToReadTheHistoryFromTheInstrumen;
            }
        }
    }
}
