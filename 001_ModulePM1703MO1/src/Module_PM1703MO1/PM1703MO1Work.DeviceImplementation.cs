/*
 * Implements the device side of the program on top of the static Device wrapper: identity, clock,
 * settings, history and resets. Several calls start one of Device's background workers and then
 * block, sleeping 100 ms at a time, until IsBusy turns false, so they return only after the device
 * exchange has finished. Settings travel between the device's DeviceParameter list and a
 * dictionary keyed by ConfigureParams, with thresholds converted between _C_THRESHOLD_UNITS and
 * Sv. History entries become dose-rate records and dose increments, both scaled by _C_VALUE_SCALE.
 * In several methods an exception with an empty message is replaced by a localized one, and other
 * exceptions pass through.
 */
using System;
using RDTShared;
using System.Collections.Generic;
using Module_PM1703MO1;
using Galraro.DimUnits;
using PM1703MO1_wrap;
using System.Threading;
using HistoryRecord = RDTShared.HistoryRecord;

namespace Module_PM1703MO1
{
	public partial class PM1703MO1Work
	{
		#region IDeviceImplementation implementation
		//reading device parameters
		public RDTShared.DeviceInfo DevInfo
		{
			get
			{
				// Searches for the device, then throws a localized exception when the serial
				// number is empty, when the IrDA device name lacks the expected marker, or when
				// the parsed serial is -1. The firmware field takes the wrapper's HardwareVersion,
				// and the manufacture date is left null.
				RDTShared.DeviceInfo result = new RDTShared.DeviceInfo();

				Device.FIND_DEVICE();

				string SN = (Device.DEVICE_INFO.SerialNumber);
				if (string.IsNullOrEmpty(SN))
					throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("CantGetDeviceNumber", _culture));

				string name = (Device._IRDA.DeviceName);
				if(!name.Contains("GM_Pager"))
					throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("CantGetDeviceNumber", _culture));

				int.TryParse(SN, out result.SerialNumber);
				if (result.SerialNumber == -1)
					throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("CantGetDeviceNumber", _culture));
				
				result.FirmwareVersion = Device.DEVICE_INFO.HardwareVersion;

				//hardware date
				result.ManufacturedDate = new DateTime?();

				return result;
			}
		}

		//reading/writing device time
		//getting device time
		private DateTime? ReadDateTime()
		{
			// Connect throws a localized exception when the link cannot be opened, so the time is
			// only read over a working link. The value is converted to local time before it is
			// returned.
			Connect();
			return Device.DEVICE_INFO._GetTime ().ToLocalTime();
		}
		//setting device time
		private void WriteDateTime(DateTime value)
		{
			Connect();
			// Any failure of the device call is replaced by a localized exception, and the
			// original message is dropped.
			try {
				Device.DEVICE_INFO.SetTime ();
			} catch {
				throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableToSetDeviceDatetime", _culture));
			}
		}

		public void GetDeviceParams(ref Dictionary<byte, object> parameters)
		{
			// The reader worker calls the getter of each parameter that has one and stores the
			// result in Value. The loop below then copies the values it recognises into parameters
			// under ConfigureParams keys, adding or replacing entries, and ignores the rest.
			try {
				Device.PARAM_READER.RunWorkerAsync ();
				while (Device.PARAM_READER.IsBusy) {
					Thread.Sleep (100);
				}

				List<DeviceParameter> communicated_parameters = Device.PARAMETERS;

				List<byte> part = new List<byte>();
				foreach (var p in parameters) {
					part.Add (p.Key);
				}
				
				// Each matching branch ends in continue, so a parameter is mapped at most once. A
				// SOUND or THRESHOLDS parameter whose address matches no case goes on to the next
				// iteration.
				foreach (DeviceParameter dp in communicated_parameters) {
					//find history step parameter
					if (dp.Type == DParamType.HISTORY && dp.Param == 4)		//HistoryRecordingInterval
					{
						parameters [(byte)ConfigureParams.HistoryStep] =  dp.Value;
						continue;
					}
					//find display units
					if (dp.Type == DParamType.INDICATION && dp.Param == 32) {			//Roentgen scale
						dp.Get.Invoke ();

						parameters [(byte)ConfigureParams.DoseRateUnits] = dp.Value;
						continue;
					}

					if (dp.Type == DParamType.SOUND) {
						switch (dp.Param) {
						case DMEM_ADDR.ALLOW_SOUND:
							parameters [(byte)ConfigureParams.AudioEnabled] = dp.Value;
							continue;
						case DMEM_ADDR.ALLOW_VIBRATOR:
							parameters [(byte)ConfigureParams.VibroEnabled] = dp.Value;
							continue;
						}
					}

					if (dp.Type == DParamType.THRESHOLDS) {
						switch (dp.Param) {
						case DMEM_ADDR.DOSE_RATE_THRESHOLD2:
						{
							// Rounding to 9 digits removes binary noise before the value is
							// converted from threshold units to the Sv that the screen keeps.
							double val = Math.Round((double)(dp.Value),_C_ROUND_DIGITS,MidpointRounding.ToEven);
							UnitValue ux = new UnitValue (val, _C_THRESHOLD_UNITS);
							parameters [(byte)ConfigureParams.DoseRateTh2] = ux.Convert(UnitCode.Sv).Value;
						}
							continue;
						case DMEM_ADDR.DOSE_RATE_THRESHOLD1:
						{
							double val = Math.Round((double)(dp.Value),_C_ROUND_DIGITS,MidpointRounding.ToEven);
							UnitValue ux = new UnitValue (val, _C_THRESHOLD_UNITS);
							parameters [(byte)ConfigureParams.DoseRateTh1] = ux.Convert(UnitCode.Sv).Value;
						}
						continue;
						case DMEM_ADDR.DOSE_THRESHOLD:
						{
							double val = Math.Round((double)(dp.Value),_C_ROUND_DIGITS,MidpointRounding.ToEven);
							UnitValue ux = new UnitValue (val, _C_THRESHOLD_UNITS);
							parameters [(byte)ConfigureParams.DoseTh1] = ux.Convert(UnitCode.Sv).Value;
						}
							continue;
					}
				}

			}
			}
			catch (Exception e)
			{
				// Only an exception with an empty message is replaced by the localized one. All
				// others are rethrown by throw; with their stack trace intact.
				if(e.Message== "")
					throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableToGetDeviceConfigurationParameter", _culture));
				else
					throw;
			}

		}

		/// <summary>
		/// Copies values from parameters into the device parameters and then runs the writer worker
		/// to completion. Every threshold, history step, unit and sound key that the device exposes
		/// must be present, or the indexer throws KeyNotFoundException.
		/// </summary>
		public void SetDeviceParams (Dictionary<byte, object> parameters)
		{
			try
			{
				// Mirrors the mapping in GetDeviceParams, so a dictionary filled by that method
				// holds every key this loop reads.
				List<DeviceParameter> communicated_parameters = Device.PARAMETERS;

				foreach(DeviceParameter dp in communicated_parameters)
				{
					if (dp.Type == DParamType.THRESHOLDS) {
						switch (dp.Param) {
						case DMEM_ADDR.DOSE_RATE_THRESHOLD2:
							{
								// Thresholds go the opposite way from GetDeviceParams: from Sv
								// into _C_THRESHOLD_UNITS, with no rounding. The cast throws
								// InvalidCastException unless the stored object is a boxed double.
								UnitValue obj = new UnitValue ((Double)(parameters [(byte)ConfigureParams.DoseRateTh2]), UnitCode.Sv).Convert(_C_THRESHOLD_UNITS);
								dp.Value = obj.Value;
							}
							continue;
						case DMEM_ADDR.DOSE_RATE_THRESHOLD1:
							{
								UnitValue obj = new UnitValue ((Double)(parameters [(byte)ConfigureParams.DoseRateTh1]), UnitCode.Sv).Convert(_C_THRESHOLD_UNITS);
								dp.Value = obj.Value;
							}
							continue;
						case DMEM_ADDR.DOSE_THRESHOLD:
							{
								UnitValue obj = new UnitValue ((Double)(parameters [(byte)ConfigureParams.DoseTh1]), UnitCode.Sv).Convert(_C_THRESHOLD_UNITS);
								dp.Value = obj.Value;
							}
							continue;
					}
					}
					if (dp.Type == DParamType.HISTORY && dp.Param == 4)		//HistoryRecordingInterval
					{
						dp.Value = parameters[(byte)ConfigureParams.HistoryStep];
						continue;
					}

					//find display units
					if (dp.Type == DParamType.INDICATION && dp.Param == 32)		//Roentgen scale
					{
						dp.Value = parameters[(byte)ConfigureParams.DoseRateUnits];
						continue;
					}

					if (dp.Type == DParamType.SOUND) {
						switch (dp.Param) {
						case DMEM_ADDR.ALLOW_SOUND:
							dp.Value = parameters [(byte)ConfigureParams.AudioEnabled];
							continue;
						case DMEM_ADDR.ALLOW_VIBRATOR:
							dp.Value = parameters [(byte)ConfigureParams.VibroEnabled];
							continue;
						}
					}
	            	
				}

				// Nothing is sent until the loop has set every value. The writer worker then calls
				// each parameter's setter, and this method returns once it has finished.
				Device.PARAM_WRITER.RunWorkerAsync();
				while (Device.PARAM_WRITER.IsBusy)
					Thread.Sleep(100);
			}
			catch (Exception e)
			{
				if(e.Message== "")
					throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableToSetDeviceConfigurationParameter", _culture));
				else
					throw;
			}
		}

		public object GetDeviceParam (ConfigureParams param)
		{
			try
			{
				// Reads the whole parameter set to get one value. TryGetValue leaves result null
				// when no device parameter maps to param.
				object result = null;
				var parameters = new Dictionary<byte, object>();
				GetDeviceParams(ref parameters);
				parameters.TryGetValue((byte)param, out result);
				return result;
			}
			catch (Exception e)
			{
				if(e.Message== "")
					throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableToGetDeviceConfigurationParameter", _culture));
				else
					throw;
			}
		}

		public void SetDeviceParam (ConfigureParams param, object value)
		{
			try
			{
				switch (param)
				{
					case ConfigureParams.DoseRateTh1:
														break;
					case ConfigureParams.DoseRateTh2:
														break;
				}
				// The device takes its settings all together: read them, change the one, write them.
				var parameters = new Dictionary<byte, object>();
				// GetDeviceParams fills the same keys that SetDeviceParams reads, so the write
				// below finds all of them. A key that no device parameter maps to is stored but
				// never sent.
				GetDeviceParams(ref parameters);
				parameters[(byte)param] = value;
				SetDeviceParams(parameters);
			}
			catch (Exception e)
			{
				if(e.Message== "")
					throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableToSetDeviceConfigurationParameter", _culture));
				else
					throw;
			}
		}


		public DateTime DeviceTime
		{
			get
			{
				DateTime? date = ReadDateTime();
				// A null time from ReadDateTime falls back to the computer's current local time.
				return date ?? DateTime.Now;
			}
			set
			{
				// WriteDateTime receives the value converted to UTC.
				WriteDateTime(value.ToUniversalTime());
			}
		}

		static HistoryRecord GenRate (double rate, DateTime dt)
		{
			// Builds a dose-rate history record on channel 2 in _C_RATE_UNITS. The caller passes a
			// rate that is already scaled.
			HistoryRecord result = new HistoryRecord
			{
				Value = rate,
				Type = HistoryRecordType_Base.DOSE_RATE,
				ValueUnits = _C_RATE_UNITS,
				Channel = 2,
				DateTime = dt
			};
			return result;
		}

		static HistoryRecord GenDoseDelta(double dose, ref double previousDose, DateTime dt)
		{
			// Returns the rise since previousDose and always stores dose into previousDose. With
			// previousDose -1 and dose 10, it returns 0 and previousDose becomes 10. A next dose
			// of 30 returns 20, and then a dose of 10 returns 0, because a fall is never reported
			// as negative. DeviceDose keeps the scaled dose itself.
			double dif = 0;
			if (previousDose < 0 || (dose - previousDose) < 0)
				dif = 0;
			else
				dif = dose - previousDose;
			
			HistoryRecord result = new HistoryRecord
			{
				Value = dif,
				Type = HistoryRecordType_Base.ACCUMULATED_DOSE_DELTA,
				ValueUnits = _C_DOSE_UNITS,
				Channel = 2,
				DateTime = dt,
				DeviceDose = dose
			};
			previousDose = dose;

			return result;
		}

		//get recordings from device history
		public List<HistoryRecord> GetHistory()
		{
			List<HistoryRecord> recs = new List<HistoryRecord>();
			// Needs a working link before the worker starts. It then walks the wrapper's whole
			// history list in order, adding one dose-rate record for each entry and at most one
			// dose-increment record.
			Connect();
			try {
				Device.HISTORY_READER.RunWorkerAsync ();
				while (Device.HISTORY_READER.IsBusy) {
					Thread.Sleep (100);
				}
				List<PM1703MO1_wrap.HistoryRecord> hlist = Device.HISTORY;
				// -1 marks that no dose has been seen yet. GenDoseDelta treats any negative
				// previous dose as a start and reports 0.
				double last_total_dose = -1;
				foreach (PM1703MO1_wrap.HistoryRecord hr in hlist) {
					HistoryRecord nr = new HistoryRecord() { Channel = 2 };
					HistoryRecord rt = new HistoryRecord() { Channel = 2 };
					DateTime dt = hr.DateTime;
					switch (hr.Type) {
						case HistoryTypeBt.DEV_OFF:
						case HistoryTypeBt.DEV_ON:
						case HistoryTypeBt.CALIBRATION:
						case 'D':
						case 'E':
						case HistoryTypeBt.BACKGROUND:
						case 'e':
							// Both branches add a dose-rate record built from DER times
							// _C_VALUE_SCALE; a DER value of 0.5 becomes 50000.
							rt.Value = (hr.DER.Value * _C_VALUE_SCALE);
							nr = GenRate(rt.Value, dt);
							recs.Add(nr);							
							break;
						default:
							rt.Value = (hr.DER.Value * _C_VALUE_SCALE);
							rt.ValueUnits = _C_RATE_UNITS;
							recs.Add(GenRate(rt.Value,dt));
							break;
					}
					double x = (hr.DE.Value * _C_VALUE_SCALE);
					// Evaluated before GenDoseDelta updates last_total_dose. For scaled doses 10,
					// 10, 30, 10 the increments are 0, 0, 20, 0. The first is kept as the start,
					// the second is dropped, the third is kept, and the fourth is kept as a fall.
					bool firstOrFall = last_total_dose < 0 || x < last_total_dose;
					rt = GenDoseDelta (x, ref last_total_dose, dt);
					// Zero increments are dropped, except the first record, which starts the count,
					// and where the dose falls (a reset): the detach counts from their device doses.
					if (rt.Value != 0 || firstOrFall) {
						recs.Add (rt);
					}
				}
				
			} catch (Exception e) {
				if (e.Message == "") {
					// Here the message is fixed text, not a localized resource.
					throw new Exception ("ErrorWhileReadingHistoryFromDevice");
				} else {
					throw;	
				}
			}


			return recs;
		}

		//convert bytes to date time
		private static DateTime GetHistoryDate(byte[] buff, int off,byte dt)
		{
			// Builds a four-byte little-endian count from the three bytes of buff starting at off,
			// used as the low bytes, and dt, used as the top byte, then decodes it with GetDate.
			// buff must hold at least off + 3 bytes.
			byte[] tmp = new byte[4];
			for (int i = 0; i < 3; i++)
				tmp[i] = buff[i+off];
			tmp[3] = dt;

			return GetDate(tmp,0);
		}

		private static DateTime GetDate(byte[] buff,int off)
		{
			// Reads the four bytes at off as a little-endian count of seconds and adds it to the
			// fixed UTC start time below. For example, bytes 0x3C, 0, 0, 0 give 60 seconds, which
			// is one minute after that start.
			long timet = ((buff[off+3] * 256 + buff[off+2])*256+buff[off+1]) * 256 + buff[off];
			return new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(timet);
		}

		public List<string> DeviceList
		{
			get
			{
				// Any exception while fetching the wrapper's list becomes the localized
				// CantFindDeviceOnAvailablePorts message.
				try {
					List<string> devs = Device._DEVICE_LIST;

					return devs;
				}
				catch {
					throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("CantFindDeviceOnAvailablePorts", _culture));
				}
			}
		}

		//IrDA specific methods		
		public bool Connect(int idx)
		{
			// Opens the IrDA link for the device at index idx and reports whether it succeeded.
			// The private Connect() uses the overload that takes false.
			return Device._IRDA.Connect(idx);
		}

		public void Disconnect()
		{
			// Closes the link, then closes and reinitializes the IrDA library, so a later Connect
			// starts from a freshly initialized library.
			Device._IRDA.Close();
			Device._IRDA.CloseLibrary();
			Device._IRDA.InitLibraty();
		}

		private bool CheckResult(byte[] buff, string command)
		{
			// Compares the start of buff with the bytes stored under command in _devComm. buff
			// must be at least that long, and an unknown command throws KeyNotFoundException.
			byte[] bytes = _devComm[command];
			for (int i = 0; i < bytes.Length; i++)
				if (buff[i] != bytes[i])
					return false;

			return true;
		}

		//checks history result: returns 1 if its regular history page, 0 if last, -1 otherwise also, returns length
		private int CheckHistoryResult(byte[] buff,out int len)
		{
			len = -1;
			byte[] bytes = _devComm["OkHistory"];
			if (buff.Length < bytes.Length)
				return -1;

			// Byte 0 holds the page kind, checked below, and byte 2 holds the length, so neither
			// is compared. A buff starting 0x90 with 0x40 at index 2 returns 1 with len 64, and
			// 0xA0 returns 0. Any other first byte, or a buff shorter than the pattern, returns -1
			// with len -1.
			for (int i = 1; i < bytes.Length; i++)
			{
				if (i == 2)
					continue;		//skip length: determine later
				if (buff[i] != bytes[i])
					return -1;
			}
			//check if history segment\empty and get length for history segment
			if (buff[0] == 0x90 || buff[0] == 0xA0)
			{
				len = buff[2];		//length in bytes
				return buff[0] == 0x90 ? 1 : 0;
			}

			return -1;
		}

		public void ClearHistory()
		{
			// Waits for the worker, as the other device calls do, so that the next call finds the
			// device free and the history cleared.
			Device.CLEAR_HISTORY_PROCESSOR.RunWorkerAsync ();
			while (Device.CLEAR_HISTORY_PROCESSOR.IsBusy)
				Thread.Sleep(100);
		}
		//clear device dose
		public void ClearDose()
		{
			// Blocks until the reset worker finishes, which includes its pause of about two
			// seconds between its two device commands.
			Device.RESET_DOSE_PROCESSOR.RunWorkerAsync();
			while (Device.RESET_DOSE_PROCESSOR.IsBusy)
				Thread.Sleep(100);
		}

		/// <summary>
		/// The device tells its accumulated dose in its history records only: the dose of the newest
		/// record, 0 without one.
		/// </summary>
		public double GetDose()
		{
			// GetHistory is called to refresh Device.HISTORY, and its returned records are
			// discarded. The newest entry's DE is scaled like the history doses, so 0.5 gives
			// 50000.
			GetHistory();
			List<PM1703MO1_wrap.HistoryRecord> hlist = Device.HISTORY;
			return hlist.Count == 0 ? 0 : hlist[hlist.Count - 1].DE.Value * _C_VALUE_SCALE;
		}
		#endregion
	}
}
