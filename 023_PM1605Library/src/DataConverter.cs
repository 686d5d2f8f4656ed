/*
 * Converts between the device's text and binary forms and the library's types: device type names,
 * Unix-second timestamps, menu bit masks, parameter names and values, 32-byte history records and
 * live readings. Parameter text goes through ParamName to the string overload of
 * MakeParamValueByName, which picks int, bool, unit code, double or raw string for each parameter.
 * The object overload formats values back with the same grouping, so the two must change together.
 * Decimal values travel with '.' and are adapted to the current culture in both directions. The
 * only shared state is two static read-only lookup tables.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using DeviceExceptions;
// ReSharper disable UnusedMember.Local

namespace PM1605Library
{
	internal static class DataConverter
	{
		/// <summary>
		/// Matches the three known names ignoring case; any other string, including null, yields
		/// DeviceType.Unknown.
		/// </summary>
		public static DeviceType MakeDeviceType( string strType )
		{
			if( string.Compare( strType, "GM", StringComparison.OrdinalIgnoreCase ) == 0 )
				return DeviceType.GM;
			if( string.Compare( strType, "GM-SC", StringComparison.OrdinalIgnoreCase ) == 0 )
				return DeviceType.GM_Sc;
			return string.Compare( strType, "LOADER", StringComparison.OrdinalIgnoreCase ) == 0 ? DeviceType.LOADER : DeviceType.Unknown;
		}

		/// <summary>
		/// Reads the text as whole seconds after the Unix epoch in UTC and returns local time, so
		/// "86400" is one day after the epoch shifted by the local offset. Non-numeric or empty
		/// text makes long.Parse throw.
		/// </summary>
		public static DateTime MakeTimeFromDeviceTime( string strTime )
		{
			var h = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );
			var n = new TimeSpan( long.Parse( strTime ) * TimeSpan.TicksPerSecond );
			return ( h + n ).ToLocalTime();
		}

		private static DateTime MakeTimeFromDeviceTime( long uTime )
		{
			var h = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );
			var n = new TimeSpan( uTime * TimeSpan.TicksPerSecond );
			return ( h + n ).ToLocalTime();
		}

		/// <summary>
		/// Inverse of MakeTimeFromDeviceTime: the cast drops fractional seconds, so 10.9 seconds
		/// after the epoch becomes 10. ToUniversalTime treats an Unspecified-kind value as local.
		/// </summary>
		public static long MakeDeviceTime( DateTime current )
		{
			var h = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );
			return (long)( current.ToUniversalTime() - h ).TotalSeconds;
		}
		/// <summary>
		/// Each menu item is one bit of a ushort mask, and the bits do not follow the enum
		/// numbering: DoseThresholds (3) is 0x0002 and DoseRateMeasurement (1) is 0x0004.
		/// </summary>
		private static readonly Dictionary<MenuMode, ushort> DeviceMenu =
			new Dictionary<MenuMode, ushort>
			{
				{ MenuMode.DoseMeasurement, 0x0001 },
				{ MenuMode.DoseThresholds, 0x0002 },
				{ MenuMode.DoseRateMeasurement, 0x0004 },
				{ MenuMode.DoseRateThresholds, 0x0008 },
				{ MenuMode.Search, 0x0010 },
				{ MenuMode.DoseClear, 0x0020 },
				{ MenuMode.SigmaChange, 0x0040 },
				{ MenuMode.NoDoseRateStat, 0x0080 }
			};

		public static ushort CodeMenu( MenuMode menu )
		{
			return DeviceMenu[menu];
		}

		/// <summary>
		/// Accepts only an exact single-bit value, so a combined mask such as 0x0003, or zero,
		/// matches nothing and throws KeyNotFoundException.
		/// </summary>
		public static MenuMode DecodeMenu( ushort val )
		{
			foreach( var pair in DeviceMenu.Where( mnu => mnu.Value == val ) )
				return pair.Key;
			throw new KeyNotFoundException();
		}
		/// <summary>
		/// Gives each parameter the key used in the device's text exchanges; ParamTxtName reads
		/// this table forward and ParamName reads it in reverse.
		/// </summary>
		private static readonly Dictionary<DeviceParamName, string> DeviceParameters =
			new Dictionary<DeviceParamName, string>
			{
				{ DeviceParamName.SN, "sn" },
				{ DeviceParamName.HistoryInterval, "h_int" },
				{ DeviceParamName.HistoryLength, "h_quant" },
				{ DeviceParamName.DoseRateThr1, "der1" },
				{ DeviceParamName.DoseRateThr2, "der2" },
				{ DeviceParamName.DoseThr1, "de1" },
				{ DeviceParamName.DoseThr2, "de2" },
				{ DeviceParamName.HiVoltage, "khv" },
				{ DeviceParamName.ArgA, "arga" },
				{ DeviceParamName.ArgC, "argc" },
				{ DeviceParamName.OvlThr, "ovl" },
				{ DeviceParamName.OvlDoseThr, "de_ovl" },
				{ DeviceParamName.CoeffDoseRate, "kder" },
				{ DeviceParamName.OwnBkg, "ownbgr" },
				{ DeviceParamName.ObjBkg, "objbgr" },
				{ DeviceParamName.Sound, "sound" },
				{ DeviceParamName.Volume, "vol" },
				{ DeviceParamName.Vibro, "vibro" },
				{ DeviceParamName.HistoryLinear, "h_linear" },
				{ DeviceParamName.Leds, "leds" },
				{ DeviceParamName.DisplayLightLength, "l_int" },
				{ DeviceParamName.Units, "units" },
				{ DeviceParamName.Sigma, "sigma" },
				{ DeviceParamName.SearchMode, "dersrch" },
				{ DeviceParamName.CalibrationTime, "caltime" },
				{ DeviceParamName.AutoCalibrationBkg, "autocalbgr" },
				{ DeviceParamName.AutoCalibrationState, "autocal" },
				{ DeviceParamName.AutoCalibrationDelay, "autocaldelay" }
			};
		public static string ParamTxtName( DeviceParamName name )
		{
			return DeviceParameters[name];
		}

		/// <summary>
		/// Searches the values one by one, ignoring case, so "SN" and "sn" both give
		/// DeviceParamName.SN; an unknown key throws KeyNotFoundException.
		/// </summary>
		private static DeviceParamName ParamName( string txt )
		{
			foreach( var pair in DeviceParameters.Where( val => string.Compare( val.Value, txt, StringComparison.OrdinalIgnoreCase ) == 0 ) )
				return pair.Key;
			throw new KeyNotFoundException();
		}


		/// <summary>
		/// Stores each typed value under its enum name and overwrites any existing entry. An
		/// unknown key or unparsable value throws partway through, and pairs already handled stay
		/// in prms.
		/// </summary>
		public static void FillParams( Dictionary<string, string> stringParams, ref Dictionary<DeviceParamName, object> prms )
		{
			foreach( var pair in stringParams )
			{
				var name = ParamName( pair.Key );
				prms[name] = MakeParamValueByName( name, pair.Value );
			}
		}
		public struct DeviceParamStrRange
		{
			public string Lo;
			public string Hi;
		}
		/// <summary>
		/// Parses both bounds with the same type rule, so Lo and Hi get the same runtime type; a
		/// failure in either throws and leaves earlier entries in place.
		/// </summary>
		public static void FillParamsRange( Dictionary<string, DeviceParamStrRange> stringParamsRange, ref Dictionary<DeviceParamName, DeviceParamRange> prms )
		{
			foreach( var pair in stringParamsRange )
			{
				var name = ParamName( pair.Key );
				prms[name] = new DeviceParamRange { Lo = MakeParamValueByName( name, pair.Value.Lo ), Hi = MakeParamValueByName( name, pair.Value.Hi ) };
			}
		}

		/// <summary>
		/// The type is chosen by parameter: SN stays a string, counts and levels become int,
		/// switches become bool, Units becomes 0 or 1, and thresholds and coefficients become
		/// double.
		/// </summary>
		private static object MakeParamValueByName( DeviceParamName name, string value )
		{
			switch( name )
			{
				case DeviceParamName.SN:
					return value;
				case DeviceParamName.HistoryInterval:
				case DeviceParamName.HistoryLength:
				case DeviceParamName.HiVoltage:
				case DeviceParamName.Volume:
				case DeviceParamName.DisplayLightLength:
				case DeviceParamName.Sigma:
				case DeviceParamName.CalibrationTime:
				case DeviceParamName.AutoCalibrationState:
				case DeviceParamName.AutoCalibrationDelay:
					return int.Parse( value );
				case DeviceParamName.Sound:
				case DeviceParamName.Vibro:
				case DeviceParamName.Leds:
				case DeviceParamName.SearchMode:
				case DeviceParamName.HistoryLinear:
					return MakeBoolValue( value );
				case DeviceParamName.Units:
					return MakeUnitValue( value );
				case DeviceParamName.DoseRateThr1:
				case DeviceParamName.DoseRateThr2:
				case DeviceParamName.DoseThr1:
				case DeviceParamName.DoseThr2:
				case DeviceParamName.ArgA:
				case DeviceParamName.ArgC:
				case DeviceParamName.OvlThr:
				case DeviceParamName.CoeffDoseRate:
				case DeviceParamName.OwnBkg:
				case DeviceParamName.ObjBkg:
				case DeviceParamName.AutoCalibrationBkg:
				case DeviceParamName.OvlDoseThr:
					return MakeDoubleValue( value );
				default:
					return value;
			}
		}

		/// <summary>
		/// The match includes the double-quote characters, so bare on without quotes throws
		/// DeviceResponseException; case is ignored.
		/// </summary>
		private static bool MakeBoolValue( string strValue )
		{
			if( string.Compare( strValue, "\"on\"", StringComparison.OrdinalIgnoreCase ) == 0 )
				return true;
			if( string.Compare( strValue, "\"off\"", StringComparison.OrdinalIgnoreCase ) == 0 )
				return false;
			throw new DeviceResponseException();
		}

		/// <summary>
		/// Quoted Sv gives 0 and quoted R gives 1, ignoring case; anything else throws
		/// DeviceResponseException.
		/// </summary>
		private static int MakeUnitValue( string strValue )
		{
			if( string.Compare( strValue, "\"Sv\"", StringComparison.OrdinalIgnoreCase ) == 0 )
				return 0;
			if( string.Compare( strValue, "\"R\"", StringComparison.OrdinalIgnoreCase ) == 0 )
				return 1;
			throw new DeviceResponseException();
		}

		/// <summary>
		/// The incoming '.' is swapped for the current culture's separator before parsing, so "1.5"
		/// becomes "1,5" under a comma culture and still parses to 1.5.
		/// </summary>
		private static double MakeDoubleValue( string strValue )
		{
			var sVal = strValue;
			var sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			if( string.Compare( sep, ".", StringComparison.OrdinalIgnoreCase ) != 0 )
				sVal = sVal.Replace( ".", sep );
			return double.Parse( sVal );
		}

		private static string MakeValueFromBool( bool value )
		{
			return value ? "\"on\"" : "\"off\"";
		}

		private static string MakeValueFromUnit( int value )
		{
			// Any non-zero value is written as R, so 2 formats the same as 1.
			return value == 0 ? "\"Sv\"" : "\"R\"";
		}

		private static string MakeValueFromDouble( double value )
		{
			// F9 gives nine decimals, e.g. 0.25 becomes "0.250000000"; the culture separator is
			// then turned back into '.', mirroring MakeDoubleValue.
			var sVal = value.ToString( "F9" );
			var sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			if( string.Compare( sep, ".", StringComparison.OrdinalIgnoreCase ) != 0 )
				sVal = sVal.Replace( sep, "." );
			return sVal;
		}

		/// <summary>
		/// The casts unbox, so the boxed type must match exactly: a boxed long for an int
		/// parameter, or a float for a double parameter, throws InvalidCastException.
		/// </summary>
		public static string MakeParamValueByName( DeviceParamName name, object value )
		{
			switch( name )
			{
				case DeviceParamName.SN:
					return value.ToString();
				case DeviceParamName.HistoryInterval:
				case DeviceParamName.HistoryLength:
				case DeviceParamName.HiVoltage:
				case DeviceParamName.Volume:
				case DeviceParamName.DisplayLightLength:
				case DeviceParamName.Sigma:
				case DeviceParamName.CalibrationTime:
				case DeviceParamName.AutoCalibrationState:
				case DeviceParamName.AutoCalibrationDelay:
					return ( (int)value ).ToString( "D" );
				case DeviceParamName.Sound:
				case DeviceParamName.Vibro:
				case DeviceParamName.Leds:
				case DeviceParamName.SearchMode:
				case DeviceParamName.HistoryLinear:
					return MakeValueFromBool( (bool)value );
				case DeviceParamName.Units:
					return MakeValueFromUnit( (int)value );
				case DeviceParamName.DoseRateThr1:
				case DeviceParamName.DoseRateThr2:
				case DeviceParamName.DoseThr1:
				case DeviceParamName.DoseThr2:
				case DeviceParamName.ArgA:
				case DeviceParamName.ArgC:
				case DeviceParamName.OvlThr:
				case DeviceParamName.CoeffDoseRate:
				case DeviceParamName.OwnBkg:
				case DeviceParamName.ObjBkg:
				case DeviceParamName.AutoCalibrationBkg:
				case DeviceParamName.OvlDoseThr:
					return MakeValueFromDouble( (double)value );
				default:
					return value.ToString();
			}
		}

		/// <summary>
		/// Splits the buffer into 32-byte records and reads the offsets below in the machine's byte
		/// order. Fewer than 32 bytes returns null, not an empty list. A trailing partial record is
		/// ignored, so 70 bytes give records at 0 and 32 and drop the last 6.
		/// </summary>
		public static IEnumerable<HistoryEvent> MakeHistoryEvents( IEnumerable<byte> buffer )
		{
			var buf = buffer.ToArray();
			if( buf.Length < 32 )
				return null;

			var events = new List<HistoryEvent>();
			for( var i = 0; i <= buf.Length - 32; i += 32 )
			{
				HistoryEvent currentEvent;
				currentEvent.Number = BitConverter.ToUInt32( buf, i );
				currentEvent.Time = MakeTimeFromDeviceTime( BitConverter.ToUInt32( buf, i + 4 ) );
				// A record whose code byte is not a known event letter is skipped without error.
				try
				{
					currentEvent.Code = MakeHistoryEventCode( (char)buf[i + 8] );
				}
				catch( KeyNotFoundException )
				{
					continue;
				}
				currentEvent.Info = buf[i + 9];
				currentEvent.State = BitConverter.ToUInt16( buf, i + 10 );
				currentEvent.CountRate = BitConverter.ToSingle( buf, i + 12 );
				currentEvent.DoseRate = BitConverter.ToSingle( buf, i + 16 );
				currentEvent.Dose = BitConverter.ToDouble( buf, i + 20 );
				currentEvent.DoseTime = BitConverter.ToUInt32( buf, i + 28 );
				events.Add( currentEvent );
			}
			return events;
		}

		/// <summary>
		/// Letters are case-sensitive, so 'G' and 'g' are different thresholds; any other character
		/// throws KeyNotFoundException, which MakeHistoryEvents catches to skip the record.
		/// </summary>
		private static HistoryEventCode MakeHistoryEventCode( char code )
		{
			switch( code )
			{
				case '0':
					return HistoryEventCode.Off;
				case '1':
					return HistoryEventCode.On;
				case 'C':
					return HistoryEventCode.Calibration;
				case 'F':
					return HistoryEventCode.Backround;
				case 'A':
					return HistoryEventCode.Alarm;
				case 'G':
					return HistoryEventCode.DoseRateThreshold1;
				case 'g':
					return HistoryEventCode.DoseRateThreshold2;
				case 'O':
					return HistoryEventCode.DoseRateOvl;
				case 'D':
					return HistoryEventCode.DoseThreshold1;
				case 'd':
					return HistoryEventCode.DoseThreshold2;
				case 'o':
					return HistoryEventCode.DoseOvl;
				case 'R':
					return HistoryEventCode.DoseReset;
				case 'S':
					return HistoryEventCode.Sigma;
				case 's':
					return HistoryEventCode.Sound;
				case 'v':
					return HistoryEventCode.Vibro;
				case 'h':
					return HistoryEventCode.Mode;
				case 'b':
					return HistoryEventCode.Battery;
				default:
					throw new KeyNotFoundException();
			}
		}

		/// <summary>
		/// Each reading is optional: a missing key, or any failure while parsing, leaves its field
		/// null instead of throwing. Measured values have the form value~extra, so "0.12~3" gives
		/// Value 0.12 and Additional 3.
		/// </summary>
		public static OnLineInfo MakeOnLineInfo( Dictionary<string, string> parameters )
		{
			var onlineInfo = new OnLineInfo();
			if( parameters.ContainsKey( "BDG" ) )
			{
				try
				{
					// If the pattern does not match, Result throws and the catch sets null; an
					// empty part after the tilde also fails in uint.Parse.
					var re = new Regex( @"^(?<val>\S*)~(?<add>\w*)\s*", RegexOptions.IgnoreCase );
					var m = re.Match( parameters["BDG"] );
					onlineInfo.SearchValue = new MeasuredValue
					{
						Value = MakeDoubleValue( m.Result( "${val}" ) ),
						Additional = uint.Parse( m.Result( "${add}" ) )
					};
				}
				catch
				{
					onlineInfo.SearchValue = null;
				}
			}
			if( parameters.ContainsKey( "DER" ) )
			{
				try
				{
					var re = new Regex( @"^(?<val>\S*)~(?<add>\w*)\s*", RegexOptions.IgnoreCase );
					var m = re.Match( parameters["DER"] );
					onlineInfo.DoseRateValue = new MeasuredValue
					{
						Value = MakeDoubleValue( m.Result( "${val}" ) ),
						Additional = uint.Parse( m.Result( "${add}" ) )
					};
				}
				catch
				{
					onlineInfo.DoseRateValue = null;
				}
			}
			if( parameters.ContainsKey( "DE" ) )
			{
				try
				{
					var re = new Regex( @"(?<val>\S*)~(?<add>\w*)\s*", RegexOptions.IgnoreCase );
					var m = re.Match( parameters["DE"] );
					onlineInfo.DoseValue = new MeasuredValue
					{
						Value = MakeDoubleValue( m.Result( "${val}" ) ),
						Additional = uint.Parse( m.Result( "${add}" ) )
					};
				}
				catch
				{
					onlineInfo.DoseValue = null;
				}
			}
			if( parameters.ContainsKey( "CHARGE" ) )
			{
				try
				{
					// Only a plain integer is accepted; any other text leaves the battery level
					// null.
					onlineInfo.nBattery = int.Parse( parameters["CHARGE"] );
				}
				catch
				{
					onlineInfo.nBattery = null;
				}
			}
			return onlineInfo;
		}
	}
}
