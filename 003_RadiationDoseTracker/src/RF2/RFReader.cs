using System.Runtime.InteropServices;
using System.Text;

namespace RadiationDoseTracker.RF2
{
	/// <summary>
	/// The radio reader of PM1610 dosimeters, through the same native library as RF.RfDetector
	/// (RFReader.dll). Native side, C calling convention of the platform:
	/// int OpenDevice(void): above 0 when the reader is open;
	/// void CloseDevice(void);
	/// int GetDeviceData(char *serial, char *rfid, double *rate, double *dose): above 0 when a
	/// dosimeter was read; serial and rfid are written as zero-terminated strings of at most 15
	/// characters, since RFWorker passes buffers of the default StringBuilder capacity (16).
	/// </summary>
	internal static class RFReader
	{
		const string _RFREADER_DLL = "RFReader.dll";

		[DllImport( _RFREADER_DLL, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Auto )]
		public static extern int OpenDevice();

		[DllImport( _RFREADER_DLL, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Auto )]
		public static extern void CloseDevice();

		[DllImport( _RFREADER_DLL, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Auto )]
		public static extern int GetDeviceData( StringBuilder serial, StringBuilder rfid, out double rate, out double dose );
	}
}
