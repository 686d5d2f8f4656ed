using System;

namespace RDTShared
{
    /// <summary>
    /// Device info.
    /// </summary>
    public class DeviceInfo
    {
        /// <summary>
        /// Device Serial Number constant. 
        /// That value should be used in the case if connection module do not provides serial number via communication.
        /// </summary>
        public const int NOSERIALNUMBER = -1;
        
        /// <summary>
        /// Device firmware version. (required)
        /// </summary>
        public string FirmwareVersion;

        /// <summary>
        /// Device serial number.
        /// </summary>
        public int SerialNumber = NOSERIALNUMBER;

        /// <summary>
        /// Device manudacturing date.
        /// </summary>
        public DateTime? ManufacturedDate = null;
    }
}
