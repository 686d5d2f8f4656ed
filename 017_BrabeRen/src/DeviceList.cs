/*
 * A list of DeviceInfo with lookups by serial number that ignore case; FindBySerial returns the
 * first match, or null when none exists.
 */
using System.Collections.Generic;
using System.Linq;
using BrabeRen.DetectorClasses;

namespace BrabeRen
{
    class DeviceList : List<DeviceInfo>
    {
        public bool ContainsKey(string strKey)
        {
            return this.Any(i => string.Compare(i.SerialNumber, strKey, System.StringComparison.OrdinalIgnoreCase) == 0);
        }

        public DeviceInfo FindBySerial(string strKey)
        {
            return this.FirstOrDefault(i => string.Compare(i.SerialNumber, strKey, System.StringComparison.OrdinalIgnoreCase) == 0);
        }
    }
}
