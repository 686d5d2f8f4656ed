/*
 * Adds a COM port name and a BoundRate value to the shared connection info.
 */
using RDTShared;

namespace PM1300
{
    class ConnectionInfo : AConnectionInfo
    {
        public uint BoundRate;
        public string ComPort;
    }
}
