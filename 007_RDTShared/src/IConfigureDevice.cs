using System;
using System.Windows.Forms;

namespace RDTShared
{
    /// <summary>
    /// Raised with the exception that stopped a configuration read or write.
    /// </summary>
    public delegate void ConfigurationError(Exception exception);

    /// <summary>
    /// Configure device methods interface
    /// </summary>
    public interface IConfigureDevice
    {
        /// <summary>
        /// Correspondent device class
        /// </summary>
        IDeviceClass DeviceClass { get; set; }

        /// <summary>
        /// Device information
        /// </summary>
        DeviceInfo DeviceInfo { get; set; }

        /// <summary>
        /// Read device configuration
        /// </summary>
        void Read(ProgressBar pb);

        /// <summary>
        /// Write device configuration
        /// </summary>
        void Write(ProgressBar pb);

        /// <summary>
        /// Start configuration reading
        /// </summary>
        event EventHandler StartReading;
        /// <summary>
        /// End configuration reading
        /// </summary>
        event EventHandler EndReading;
        /// <summary>
        /// Start configuration writing
        /// </summary>
        event EventHandler StartWriting;
        /// <summary>
        /// End configuration writing
        /// </summary>
        event EventHandler EndWriting;
        /// <summary>
        /// Error during configuration reading
        /// </summary>
        event ConfigurationError ReadError;
        /// <summary>
        /// Error during configuration writing
        /// </summary>
        event ConfigurationError WriteError;
    }

    /// <summary>
    /// Connection information
    /// </summary>
    public interface IConnectionInfo
    {
        /// <summary>
        /// Reply timeout
        /// </summary>
        int Timeout { set; get; }
    }
}
