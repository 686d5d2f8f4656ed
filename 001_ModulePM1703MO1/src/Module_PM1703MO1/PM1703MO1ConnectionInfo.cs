using RDTShared;

namespace Module_PM1703MO1
{
    /// <summary>
    /// PM1703MO1 device connection information
    /// </summary>
    public class PM1703MO1ConnectionInfo : AConnectionInfo
    {
        /// <summary>
        /// Identifies one device; IsConnected tracks whether a link is open to it.
        /// </summary>
        public byte[] DeviceID;
        public string ServiceName;
        public bool IsConnected;
    }
}
