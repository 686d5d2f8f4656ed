/*
 * Defines the PM1621 device class. Its constructor builds a PM1621ConnectionMulti with the current
 * thread's culture, attaches new PM1621ConnectionInfo, and fills HistoryRecordTypes with a
 * localized name for each history record code: the device event codes from HistoryRecordType and
 * the EType values. The properties report fixed identity and accuracy data. ConfigureParams
 * numbers the parameters that the connection casts its byte parameter keys to.
 */
using System;
using RDTShared;
using System.Reflection;
using System.Threading;
using Module_PM1621.Properties;

namespace Module_PM1621
{
	class PM1621DeviceClass : ADeviceClass
	{
		private const string _name = "PM1621";

		#region Constructors

		public PM1621DeviceClass()
		{
			var conn = new PM1621ConnectionMulti(Thread.CurrentThread.CurrentCulture);
			conn.ConnectionInfo = new PM1621ConnectionInfo();
			this.DeviceConnection = conn;
			// Set before the lookups below, so both the typed Resources properties and the
			// GetString calls return text in the thread's culture.
			Properties.Resources.Culture = Thread.CurrentThread.CurrentCulture;
			// HistoryRecordTypes is keyed by the record code byte, and Add throws on a repeated
			// key, so every code added here, including the EType casts, must differ from all the
			// others.
			HistoryRecordTypes.Add(HistoryRecordType.DEVICE_RESET, Resources.DeviceReset);
			HistoryRecordTypes.Add(HistoryRecordType.DOSEALARM1_EXCESS, Resources.DoseAlarm1_Excess);
			HistoryRecordTypes.Add(HistoryRecordType.DOSEALARM2_EXCESS, Resources.DoseAlarm2_Excess);
			HistoryRecordTypes.Add(HistoryRecordType.LOW_VOLTAGE, Resources.LowVoltage);
			HistoryRecordTypes.Add(HistoryRecordType.OVERLOAD_RATE, Resources.OverloadRate);
			HistoryRecordTypes.Add(HistoryRecordType.END_OVERLOAD_RATE, Resources.OverloadRateEnd);
			HistoryRecordTypes.Add(HistoryRecordType.RATEALARM1_EXCESS, Resources.RateAlarm1_Excess);
			HistoryRecordTypes.Add(HistoryRecordType.RATEALARM1_DESCENT, Resources.RateAlarm1_Descent);
			HistoryRecordTypes.Add(HistoryRecordType.RATEALARM2_EXCESS, Resources.RateAlarm2_Excess);
			HistoryRecordTypes.Add(HistoryRecordType.RATEALARM2_DESCENT, Resources.RateAlarm2_Descent);
			HistoryRecordTypes.Add(HistoryRecordType.RESET_DOSE, Resources.ResetDose);
			HistoryRecordTypes.Add(HistoryRecordType.RATEVALUE, Resources.DoseRateValue);
			HistoryRecordTypes.Add(HistoryRecordType.DOSEVALUE, Resources.DoseValue);
			HistoryRecordTypes.Add(HistoryRecordType.ERROR, Resources.Error);
			// The record types of GetHistory that have no event code above.
			HistoryRecordTypes.Add((byte)EType.OverBorderRStop, Resources.ResourceManager.GetString("OverBorderRStop", Resources.Culture));
			// ResourceManager.GetString returns null for a missing key instead of throwing, so a
			// missing entry leaves a null name under that code.
			HistoryRecordTypes.Add((byte)EType.OverDoseRateStop, Resources.ResourceManager.GetString("OverDoseRateStop", Resources.Culture));
			HistoryRecordTypes.Add((byte)EType.AccelerationStart, Resources.ResourceManager.GetString("AccelerationStart", Resources.Culture));
			HistoryRecordTypes.Add((byte)EType.OverDoseRateStart, Resources.ResourceManager.GetString("OverDoseRateStart", Resources.Culture));
			HistoryRecordTypes.Add((byte)EType.OverBorderRStart, Resources.ResourceManager.GetString("OverBorderRStart", Resources.Culture));
			HistoryRecordTypes.Add((byte)EType.OffScaleStart, Resources.ResourceManager.GetString("OffScaleStart", Resources.Culture));
			HistoryRecordTypes.Add((byte)EType.Manual, Resources.ResourceManager.GetString("Manual", Resources.Culture));
			HistoryRecordTypes.Add((byte)EType.UserRecord, Resources.ResourceManager.GetString("UserRecord", Resources.Culture));
			HistoryRecordTypes.Add((byte)EType.StartOfSaving, Resources.ResourceManager.GetString("StartOfSaving", Resources.Culture));
			HistoryRecordTypes.Add((byte)EType.EndOfSaving, Resources.ResourceManager.GetString("EndOfSaving", Resources.Culture));
		}

		#endregion

		#region Public properties

		public override string DeviceClassName
		{
			get { return _name; }
		}

		public override string Description
		{
			get { return Resources.ModuleDescription; }
		}

		public override Version Version
		{
			// The version comes from this module's assembly metadata rather than from a constant.
			get { return Assembly.GetAssembly(typeof(PM1621DeviceClass)).GetName().Version; }
		}

		public override Guid Guid				// UID
		{
			// The value is computed once per process from _name by the static initializer below.
			get { return _guid; }
		}

		public override byte DoseAccuracy		// точность доз
		{
			get
			{
				// These accuracies are fixed and do not depend on the connected device.
				return 6;
			}
		}

		public override byte DoseRateAccuracy	// точность мощности доз
		{
			get
			{
				return 3;
			}
		}

		public override IConfigureDevice ConfigurationComponent
		{
			get
			{
				// Each get returns a new ConfigureDevice bound to this class, so callers never
				// share one configuration instance.
				return new ConfigureDevice() { DeviceClass = this };
			}
		}
		#endregion

		/// <summary>
		/// Static and readonly, so GET_GUID runs once when the type initializes, using the constant
		/// device name.
		/// </summary>
		static readonly Guid _guid = GET_GUID(_name);
	}

	/// <summary>
	/// The byte keys of the connection's parameter dictionaries are these numbers; for example, key
	/// 4 is read back as the device date and time.
	/// </summary>
	public enum ConfigureParams : byte
	{
		DoseRateTh1					= 0,
		DoseRateTh2					= 1,
		DoseTh1						= 2,
		DoseTh2						= 3,
		DateTime					= 4,
		Voltage						= 5,
		/// <summary>
		/// The connection treats this value (6) differently from all others: single reads and
		/// writes of it swallow failures, and a failed read yields 0d.
		/// </summary>
		Rate						= 6,
		Dose						= 7,
		Units						= 8,
		HistoryType					= 9,
		HistoryWriteDose			= 10,
		HistoryWriteRate			= 11,
		HistoryStep					= 12,
		SoundRateAlarm				= 13,
		SoundDoseAlarm				= 14,
		AudioEnabled				= 15,
		VibroEnabled				= 16,
		SearchEnabled				= 17,
		SoundLevel					= 18,
		EnableResetDose				= 19,
		IndicationDER				= 20,
		IndicationDE				= 21, 
		IndicationSN				= 22,
		IndicationSearchMode		= 23,
		IndicationAudioMode			= 24,
		IndicationVibroMode			= 25,
		DERIndicationValue			= 26,
		DERIndicationTh1			= 27,
		DERIndicationTh2			= 28,
		DERIndicationStat			= 29,
		DERIndicationOff			= 30,
		DEIndicationValue			= 31,
		DEIndicationTh1				= 32,
		DEIndicationTh2				= 33,
		DEIndicationReset			= 34,
		DEIndicationAccTime			= 35,
		DEIndicationOff				= 36,
	}
}
