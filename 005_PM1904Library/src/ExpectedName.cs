/*
 * Command and reply parameter names of the device's text protocol, used to build requests and to
 * check replies.
 */
namespace PM1904Library
{
    internal class ExpectedName
    {
        /// <summary>
        /// A reply containing this parameter makes CheckOnError throw DeviceDataException.
        /// </summary>
        internal const string Err = @"ERR";
        internal const string HistoryDelete = @"delete_history";
        internal const string StartBootloader = @"start_bootloader";
        internal const string StartDevice = @"start_device";
        internal const string AccumulatedDoseReset = @"reset_de";
        internal const string DeviceOff = @"device_off";
        internal const string Reset = @"reset_stat";
        internal const string Calibration = @"calibration";
        internal const string DeviceVersion = @"version";
        internal const string Sound = @"yell";
        internal const string Info = @"info";
    }
}
