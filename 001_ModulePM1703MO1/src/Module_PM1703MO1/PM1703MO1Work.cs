/*
 * Holds the state that both parts of PM1703MO1Work share: scaling and unit constants, the culture
 * for localized error text, and a log file. The constructor hooks AddLog to the IrDA log event,
 * ignoring any failure, and starts a new log in the application folder. The finalizer closes the
 * IrDA library.
 */
using RDTShared;
using System;
using System.Globalization;
using System.Collections.Generic;
using Galraro.DimUnits;
using System.IO;
using System.Windows.Forms;
using PM1703MO1_wrap;

namespace Module_PM1703MO1
{
	public partial class PM1703MO1Work : System.Object
	{
		public bool IsIrComm {
			set { Device._IRDA.irComm = value; }
		}

		private const int _C_TIME_OUT = 5000;

		private const int _C_ROUND_DIGITS = 9;
		private const double _C_VALUE_SCALE = 100000.0D;
		private const UnitCode _C_THRESHOLD_UNITS = (UnitCode)10;
		private const UnitCode _C_NEUTRON_THRESHOLD_UNITS = (UnitCode)4;
		private const byte _C_RATE_UNITS = 8;
		private const byte _C_DOSE_UNITS = 2;

		/// <summary>
		/// Passed to every resource lookup; with null, ResourceManager uses the current UI culture.
		/// </summary>
		private readonly CultureInfo _culture = null;

		private readonly Dictionary<string, byte[]> _devComm = new Dictionary<string, byte[]>();

		private string _logFileName = "";

		#region constructor & destructor
		public PM1703MO1Work(CultureInfo culture)
		{
			_culture = culture;
			try {
				List<DeviceParameter> p = Device.PARAMETERS;
				Device._IRDA.OnWriteLogFile += AddLog;
			} catch (Exception) { 
			}

			// Any log from an earlier run is deleted, so the file holds only lines written from
			// this run on.
			string filename = Application.StartupPath + "\\log.txt";
			if (File.Exists (filename)) {
				File.Delete (filename);
			}
			SetLogFileName (filename);
		}

		~PM1703MO1Work()
		{
			if (Device._IRDA != null)
				Device._IRDA.CloseLibrary();
		}

		#endregion

		private void Connect()
		{
			// A missing IrDA object and a failed Connect(false) both give the same localized
			// error.
			if (Device._IRDA == null || !Device._IRDA.Connect(false))
				throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("ConnectionIsNotInitialized", _culture));
		}

		private void SetLogFileName(String name)
		{
			_logFileName = name;
		}

		private void AddLog(string text)
		{
			// An empty name turns logging off. Write errors are swallowed, so a failed write does
			// not reach the caller.
			if (_logFileName == "")
				return;
			string line = DateTime.Now.ToString("[dd-MM-yyyy HH:mm:ss] > ") + text + "\r\n";
			try {
				File.AppendAllText (_logFileName, line);
			} catch (Exception) {		
			}
		}
	}
}
