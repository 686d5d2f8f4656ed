/*
 * Adds a ComPort name and a BoundRate to the shared connection settings.
 */
using System;

namespace PM1211
{
  internal class ConnectionInfo : RDTShared.AConnectionInfo
  {
    public string ComPort;
    public UInt32 BoundRate;
  }
}
