/*
 * Carries PM1621 connection data: device ID bytes, service name, connection flag.
 */
using RDTShared;

namespace Module_PM1621
{
    public class PM1621ConnectionInfo : AConnectionInfo
    {
        public byte[] DeviceID;
        public string ServiceName;
        public bool IsConnected;
    }
}
