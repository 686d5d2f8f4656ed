/*
 * Extends the shared connection description with a device identifier, service name and connected
 * flag.
 */
using RDTShared;

namespace Module_PM1603
{
    public class PM1603ConnectionInfo: AConnectionInfo
    {        
        public byte[] DeviceID;
        public string ServiceName;
        public bool isConnected; 
    }
}
