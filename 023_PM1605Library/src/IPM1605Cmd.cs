/*
 * Declares the command set for a device addressed by serial number. It covers type and loader
 * detection, the clock, menu items, parameters and their ranges, dose and statistics resets,
 * calibration, version, sound, live readings, history and firmware update. Parameter reads fill a
 * dictionary that the caller passes by ref, keyed by DeviceParamName, and ProcessProgress exposes
 * an int progress value.
 */
using System;
using System.Collections.Generic;

namespace PM1605Library
{
	public interface IPM1605Cmd
	{
		string DeviceTypeStr { get; }
		string DeviceNumberStr { get; }

		bool FindByNumber( string serial );

		DeviceType GetDeviceType( string serial );

		bool IsDeviceInLoader( string serial );


		int ProcessProgress { get; }
		DateTime GetDeviceTime( string serial );

		void SetDeviceTime( string serial, DateTime time );
		IEnumerable<MenuMode> GetMenu( string serial );

		void SetMenu( string serial, IEnumerable<MenuMode> menu );

		void GetDeviceParams( string serial, ref Dictionary<DeviceParamName, object> prms );

		void SetDeviceParams( string serial, Dictionary<DeviceParamName, object> prms );


		void GetDeviceParamsRange( string serial, ref Dictionary<DeviceParamName, DeviceParamRange> prms );


		void ClearAccumulatedDose( string serial );
		void ResetStatistics( string serial );

		void StartCalibration( string serial );

		string GetDeviceVersion( string serial );

		void SetDeviceSound( string serial, bool soundOn );

		OnLineInfo GetOnLineInfo( string serial );

		void DeleteHistory( string serial );
		IEnumerable<HistoryEvent> GetHistory( string serial );

		void UpdateFirmware( string serial, string fileName );

	}
}
