/*
 * Defines static BackgroundWorkers whose DoWork handlers talk to the device through the shared
 * _IRDA object; callers start a worker and poll IsBusy. The info handler fills DEVICE_INFO with
 * the name, serial number and version when the name matches MatchAString. The reader and writer
 * walk PARAMETERS, calling each getter or setter. The dose reset sends a command and, after an OK
 * result and a pause, sends another.
 */
using System;
using IrDA.IrDAdrv;
using System.Text.RegularExpressions;
using System.Threading;
using System.ComponentModel;
using Galraro.DimUnits;

namespace PM1703MO1_wrap
{
	public partial class Device
	{

		//simple workers
		static readonly public BackgroundWorker GET_DEVICE_INFO_W = new BackgroundWorker() {
			WorkerReportsProgress = true,
			WorkerSupportsCancellation = true
		};
		static void GET_DEVICE_INFO_DoWork(object sender, DoWorkEventArgs e)
		{
			if (_IRDA == null)
				return;
			string name = (_IRDA.DeviceName);

			DEVICE_INFO.Name = name;
			if (Regex.IsMatch (name, MatchAString)) {
				string tmp =  Regex.Match (name, MatchAString).Groups [0].ToString().Split(' ')[1];

				byte[] buffer = _IRDA.ReadSerialNumber ();
				string hexStr = String.Empty;
				if (buffer != null) {
					foreach (byte b in buffer) {
						// A leading high nibble of zero is left out of the hex string, so a first
						// byte 0x05 adds "5" and 0x15 adds "15".
						if (b / 16 != 0 || hexStr.Length > 0)
							hexStr += String.Format ("{0:X}", b / 16);
						hexStr += String.Format ("{0:X}", b % 16);
					}
				}
				// The hex digits are parsed as base 16 and stored as decimal text: bytes 0x01,
				// 0x2A give "12A", which is stored as "298".
				DEVICE_INFO.SerialNumber = Convert.ToInt32 (hexStr,16).ToString();

				buffer = _IRDA.ReadVersion ();
				DEVICE_INFO.HardwareVersion = String.Empty;
				if (buffer != null) {
					// Each of the first two bytes is split into its two nibbles, and the four are
					// joined with colons: 0x12, 0x34 give "1:2:3:4".
					DEVICE_INFO.HardwareVersion = (buffer [0] >> 4) + ":" + (buffer [0] & 0xF).ToString () + ":" + (buffer [1] >> 4) + ":" + (buffer [1] & 0xF).ToString ();
				}

				e.Result = name;
			}
		}

		static readonly public BackgroundWorker PARAM_READER = new BackgroundWorker() {
			WorkerReportsProgress = true,
			WorkerSupportsCancellation = true
		};

		static void PARAM_READER_DoWork(object sender, DoWorkEventArgs e)
		{
			// A parameter without a getter keeps its previous Value.
			foreach (var p in PARAMETERS)
				if(p.Get != null) p.Value = p.Get.Invoke();
		}

		static readonly public BackgroundWorker PARAM_WRITER = new BackgroundWorker() {
			WorkerReportsProgress = true,
			WorkerSupportsCancellation = true
		};

		static void PARAM_WRITER_DoWork(object sender, DoWorkEventArgs e)
		{
			// Setters take no arguments, and a parameter without one is skipped.
			foreach (var p in PARAMETERS)
				if(p.Set != null) p.Set.Invoke();
		}

		static readonly public BackgroundWorker RESET_DOSE_PROCESSOR = new BackgroundWorker() {
			WorkerReportsProgress = true,
			WorkerSupportsCancellation = true
		};
		//reset dose value
		static void RESET_DOSE_PROCESSOR_DoWork (object sender, DoWorkEventArgs e)
		{
			if (_IRDA.WriteData (new byte[] { 0xA5, 0x5A }, 0xC3, false))
				if (_IRDA.ReadResult () == (byte)ResultCode.ER_OK) {
					// Twenty steps of 100 ms give a pause of about two seconds before the second
					// command. That command is sent only after an OK result.
					int c = 20;
					while (c > 0) {
						Thread.Sleep (100);
						c--;
					}

					if (_IRDA.WriteData (new byte[] {  }, 0xC5, false))
						if (_IRDA.ReadResult () == (byte)ResultCode.ER_OK) {
						}
						else {
						}
					else
					{
					}
				} else {

				}
			else
			{
			}

		}

	}
}
