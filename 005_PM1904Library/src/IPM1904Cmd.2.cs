using CmdDevice;
using DeviceExceptions;

namespace PM1904Library {
}
