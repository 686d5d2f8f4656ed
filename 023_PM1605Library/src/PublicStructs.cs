using System;
// ReSharper disable InconsistentNaming

namespace PM1605Library
{
	/// <summary>
	/// These values are enum indexes only; the device bit for each mode comes from the map in
	/// DataConverter.
	/// </summary>
	public enum MenuMode
	{
		DoseMeasurement = 0,
		DoseRateMeasurement = 1,
		Search = 2,
		DoseThresholds = 3,
		DoseRateThresholds = 4,
		DoseClear = 5,
		SigmaChange = 6,
		NoDoseRateStat = 7
	}

	/// <summary>
	/// Every name needs an entry in the DataConverter text-name map, or lookups throw
	/// KeyNotFoundException.
	/// </summary>
	public enum DeviceParamName
	{
		SN = 0,
		HistoryInterval = 1,
		HistoryLength = 2,
		DoseRateThr1 = 3,
		DoseRateThr2 = 4,
		DoseThr1 = 5,
		DoseThr2 = 6,
		HiVoltage = 7,
		ArgA = 8,
		ArgC = 9,
		OvlThr = 10,
		CoeffDoseRate = 11,
		OwnBkg = 12,
		ObjBkg = 13,
		Sound = 14,
		Volume = 15,
		Vibro = 16,
		Leds = 17,
		DisplayLightLength = 18,
		Units = 19,
		Sigma = 20,
		SearchMode = 21,
		CalibrationTime = 22,
		AutoCalibrationBkg = 23,
		AutoCalibrationState = 24,
		AutoCalibrationDelay = 25,
		OvlDoseThr = 26,
		HistoryLinear = 27
	}

	/// <summary>
	/// Lo and Hi have the same runtime type as the value parsed for that parameter.
	/// </summary>
	public struct DeviceParamRange
	{
		public object Lo;
		public object Hi;
	}

	public enum DeviceType
	{
		GM = 0,
		GM_Sc = 1,
		LOADER = 2,
		Unknown = 3,
	}

	public enum DeviceCommand
	{
		DeleteHistory = 0,
		ClearAccumulatedDose = 1,
		ResetStatistics = 2,
		SetDeviceSoundOff = 3,
		StartCalibration = 4,
		SetDeviceTime = 5
	}

	/// <summary>
	/// A null field means the reading was either absent or failed to parse.
	/// </summary>
	public struct OnLineInfo
	{
		public MeasuredValue? SearchValue;
		public MeasuredValue? DoseRateValue;
		public MeasuredValue? DoseValue;
		public int? nBattery;
	}

	public struct MeasuredValue
	{
		public double Value;
		public UInt32 Additional;
	}

	/// <summary>
	/// The enum numbers differ from the device code chars; for example On is 0 but is stored as
	/// '1'.
	/// </summary>
	public enum HistoryEventCode : byte
	{
		On = 0, //	1	Включение прибора
		Off = 1, //	0	Выключение прибора
		Calibration = 2, //	C	Старт калибровки
		Backround = 3, //	F	Измерение фона
		Alarm = 4, //	A	Сработал сигнализатор порогов
		DoseRateThreshold1 = 5, //	G	Превышен первый порог мощности дозы
		DoseRateThreshold2 = 6, //	g	Превышен второй порог мощности дозы
		DoseRateOvl = 7, //	O	Превышен порог мощности дозы в режиме «Перегрузка»
		DoseThreshold1 = 8, //	D	Превышен первый порог дозы
		DoseThreshold2 = 9, //	d	Превышен второй порог дозы
		DoseOvl = 10, //	o	Превышен порог дозы в режиме «Перегрузка»
		DoseReset = 11, //	R	Сброс дозы
		Sigma = 12, //	S	Изменение уровня информативности
		Sound = 13, //	s	Включен/выключен звук
		Vibro = 14, //	v	Включен/выключен вибросигнализатор
		Mode = 15, //	h	Сменился режим прибора
		Battery = 16,//	b	Разряжена батарея питания
	}

	public struct HistoryEvent
	{
		public UInt32 Number;
		public DateTime Time;
		public HistoryEventCode Code;
		public byte Info;
		public UInt16 State;
		public double CountRate;
		public double DoseRate;
		public double Dose;
		public UInt32 DoseTime;
	}
}
