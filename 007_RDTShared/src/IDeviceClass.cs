using System;
using System.Collections.Generic;

namespace RDTShared
{
    /// <summary>
    /// Device class methods interface
    /// </summary>
    public interface IDeviceClass
    {
        /// <summary>
        /// Device class name
        /// </summary>
        String DeviceClassName { get; }

        /// <summary>
        /// Device description
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Device class version
        /// </summary>
        System.Version Version { get; }

        /// <summary>
        /// Device class guid
        /// </summary>
        Guid Guid { get; }

        /// <summary>
        /// Device dose accuracy
        /// </summary>
        byte DoseAccuracy { get; }

        /// <summary>
        /// Device dose rate accuracy
        /// </summary>
        byte DoseRateAccuracy { get; }

        /// <summary>
        /// Device connection component
        /// </summary>
        IDeviceConnection DeviceConnection { set; get; }

        /// <summary>
        /// Device configuration component
        /// </summary>
        IConfigureDevice ConfigurationComponent { get; }

        /// <summary>
        /// Supported types of dose history records
        /// </summary>
        Dictionary<byte, string> HistoryRecordTypes { get; }
    }
}
