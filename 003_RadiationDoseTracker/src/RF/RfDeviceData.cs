/*
 * Laid out sequentially for native interop; the device number is an inline, fixed 255-character
 * string followed by two doubles.
 */
#region

using System;
using System.Runtime.InteropServices;

#endregion

namespace RadiationDoseTracker.RF
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct RfDeviceData
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)] //Длина 255 (это определено в dll)
        public String wstrDeviceNumber;

        public Double dDoseRateValue;
        public Double dDoseValue;
    }
}
