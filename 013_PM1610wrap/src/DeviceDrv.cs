using System.Text;
using System.Runtime.InteropServices;
using System;
using System.Collections.Generic;
using PM1605wrap;

namespace PM1610wrap
{
/// <summary>
/// Класс для работы с прибором СРП94-01
/// </summary>
public class DeviceDrv
{
    /// <summary>
    /// типы событий регистратора
    /// </summary>
    public enum EVENTTYPE
    {
        DeviceReset = 0,                    //Device Reset                                      Was reset the device
        Background = 1,                     //Background radiation                              Was detected the background radiation
        RateAlarm1_Excess = 2,              //Excess of Count Rate 1st Alarm Threshold          Was detected the exceeding of 1st count rate alarm thrshold
        RateAlarm1_Descent = 3,             //Descent of Count Rate 1st Alarm Threshold         Was detected the descent of 1st count rate alarm threshold
        RateAlarm2_Excess = 4,              //Excess of Count Rate 2nd Alarm Threshold          Was detected the exceeding of 2nd count rate alarm thrshold
        RateAlarm2_Descent = 5,             //Descent of Count Rate 2nd Alarm Threshold         Was detected the descent of 2nd count rate alarm threshold
        DoseAlarm1_Excess = 6,              //Excess of dose rate 1st alarm threshold           Was detected the exceeding of 1st dose rate alarm thrshold
        DoseAlarm2_Excess = 7,              //Excess of dose rate 2nd alarm threshold           Was detected the exceeding of 2nd dose rate alarm thrshold
        ManualStatisticsReset = 8,          //Manual Reset Statistics                           Was executed the manual reset of statistics (from keypad or by command from the network)
        AutomaticStatisticsReset = 9,       //Automatic Reset Statistics                        Was executed the automatic reset of statistics by end of integration time
        SetTime = 10,                       //Time set from controller or network               Time was set by controller or by command from the network
        SetHistoryMode = 11,                //Setting event history mode                        Was set the type of log by the command from the network
        SetRateAlarm1 = 12,                 //Setting 1st Count Rate Alarm Threshold            1st count rate alarm threshold was set by command from the network or via keypad
        SetRateAlarm2 = 13,                 //Setting 2nd Count Rate Alarm Threshold            2nd count rate alarm threshold was set by command from the network or via keypad
        SetDoseAlarm1 = 14,                 //Setting 1st absorbed dose alarm thershold         1st dose rate alarm threshold was set by command from the network or via keypad
        SetDoseAlarm2 = 15,                 //Setting 2nd absorbed dose alarm thershold         2nd dose rate alarm threshold was set by command from the network or via keypad
        ResetDose = 16,                     //Dose reset                                        Dose was reset by by command from the network or via keypad
        ResetTotalDose = 17,                //Total dose reset                                  Total dose rate alarm was reset by by command from the network or via keypad
        LowVoltage = 18,                    //Low voltage                                       Battery charge becomes low during operation
        USBStart = 19,                      //USB Cable is connected                            Device is connect to PC via USB
        USBStop = 20,                       //USB Cable is disconnected                         Device is disconnect to PC via USB
        ChargeStart = 21,                   //Charging Start                                    Device is connect to block power
        ChargeStop = 22,                    //Charging Stop                                     Device is disconnect to block power
        LowTemperature = 23,                //Operation temperature falls below minimum         The device temperature becomes lower when operation temperature range is below minimim operating temperature
        HighTemperature = 24,               //Operation temperature exceeds maximum             The device temperature becomes higher when operation temperature range is above minimim operating temperature
        HVMalfunction = 25,                 //HV malfunction                                    HV calibration wasn't finished.
        DetectorMalfunction = 26,           //Detector failed                                   Detector diagnosing failed.
        HistoryWipe = 27,                     //Event log was cleared                             Event log was cleared by the network.
        OverloadRate = 28,                  //Detector overload rate                            The detector was overloaded by high rate of ionizing radiation.
        OverloadDose = 29,                  //Detector overload dose                            The detector was overloaded by total dose of ionizing radiation.
        UserRequest = 30,                   //User request                                      The device time end last start.
        OffInstrument = 31,                 //Instrument off                                    The device comleted it's work by user request.
        OnInstrument = 32,                  //Instrument on                                     The device begin it's work. By power on.
    }

    /// <summary>
    /// Данные записи истории событий прибора БДКС-03
    /// </summary>
    public struct CEventData : IComparable
    {
        public int ev_num;									//!< номер записи
        public EVENTTYPE ev_Code;                           //!< Код события
        public DateTime ev_DateTime;						//!< Текущее время и дата
        public double ev_Rate;                              //!< Средняя мощность дозы
        public double ev_Variation;                         //!< Вариация в мкЗв
        public double ev_Dose;								//!< Набранная доза в мкЗв
        public double ev_TotalDose;							//!< Общая доза в мкЗв
        public TimeSpan ev_DoseTime;                        //!< Время набора дозы в минутах
        public TimeSpan ev_TotalDoseTime;					//!< Общее время накопления дозы в минутах
        public double ev_Thresh;                            //!< Уровень порога мкЗв/час
        public int ev_Voltage;								//!< Батарея в милливольтах
        public int ev_Temperature;                          //!< Температура в градусах Цельсия
        /// <summary>
        /// Тип записи 0-обычная 1-DL1 2-DL2 3-Доза 4-сброс накоплений
        /// </summary>
        public int ev_HistoryType;                      //!< Код: 0 - регистр., 1 - Alarm 1, 2 - Alarm 2, 3 - Доза, 4 - Сброс накоплений
        
        /// <summary>
        /// Orders records by time and then by ev_num, so records with the same timestamp keep their
        /// read order. Casting a non-CEventData argument throws InvalidCastException, and a null
        /// argument throws as well.
        /// </summary>
        public int CompareTo(object obj)
        {
            CEventData cnt = (CEventData)obj;
			
			if (this.ev_DateTime == cnt.ev_DateTime)
            {
                if (ev_num == cnt.ev_num)
                    return 0;
                
                // Equal numbers already returned 0 above, so the <= acts as <.
                if (ev_num <= cnt.ev_num)
                    return -1;
                
                return 1;
            }

            // DateTime comparison uses ticks only and ignores Kind.
            if (this.ev_DateTime > cnt.ev_DateTime)
                return 1;

            return -1;
        }
    }

    // Должна быть синхронной с _EvData 
    struct CCEventData
    {
        public int ev_num;									//!< номер записи
        public char ev_Code;                                //!< Код события
        public Int64 ev_DateTime;							//!< Текущее время и дата
        public double ev_Rate;                              //!< Средняя мощность дозы
        public double ev_Variation;                         //!< Вариация в мкЗв/час
        public double ev_Dose;								//!< Набранная доза в мкЗв
        /// <summary>
        /// Both doses are divided by 100 when converted to CEventData.
        /// </summary>
        public double ev_TotalDose;							//!< Общая доза в мкЗв *100
        public int ev_DoseTime;                             //!< Время набора дозы в минутах
        public int ev_TotalDoseTime;						//!< Общее время накопления дозы в минутах
        public double ev_Thresh;                            //!< Уровень порога в мкЗв/час
        public int ev_Voltage;								//!< Батарея в милливольтах
        public int ev_Temperature;                          //!< Температура в градусах Цельсия
        public int ev_HistoryType;                          //!< Код: 0 - регистр., 1 - Alarm 1, 2 - Alarm 2, 3 - Доза, 4 - Сброс накоплений
    }

    #region DLL function signature
    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetLastError", SetLastError = false,
         CharSet = CharSet.Auto, ExactSpelling = false,
         CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetLastError(StringBuilder LastError);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_SetLogFileName", SetLastError = false,
    CharSet = CharSet.Auto, ExactSpelling = false,
    CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_SetLogFileName([MarshalAs(UnmanagedType.LPWStr)] string wLogFileName);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_InitPort", SetLastError = false,
    CharSet = CharSet.Auto, ExactSpelling = false,
    CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_InitPort
        ([MarshalAs(UnmanagedType.LPWStr)] string wportName,
        uint br);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetDeviceID", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetDeviceID(StringBuilder device_number);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_ClosePort", SetLastError = false,
    CharSet = CharSet.Auto, ExactSpelling = false,
    CallingConvention = CallingConvention.StdCall)]
    static extern void PM1610Drv_ClosePort();

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetDeviceVersion", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetDeviceVersion(StringBuilder str_ver);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_SetDeviceID", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_SetDeviceID([MarshalAs(UnmanagedType.LPWStr)] string device_number);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_SetPCBID", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_SetPCBID([MarshalAs(UnmanagedType.LPWStr)] string pcbid);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetPCBID", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetPCBID(StringBuilder pcbid);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetManufactureDate", SetLastError = false,
       CharSet = CharSet.Auto, ExactSpelling = false,
       CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetManufactureDate(out Int64 man_date);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_SetManufactureDate", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_SetManufactureDate(Int64 man_date);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetCalibrationDate", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetCalibrationDate(out Int64 Calibr_date);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_SetCalibrationDate", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_SetCalibrationDate(Int64 Calibr_date);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetNextCalibrationDate", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetNextCalibrationDate(out Int64 Calibr_date);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_SetNextCalibrationDate", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_SetNextCalibrationDate(Int64 Calibr_date);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_SetLang", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_SetLang(int langid);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetLang", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetLang(out int langid);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_SetDeviceTime", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_SetDeviceTime();

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetDeviceTime", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetDeviceTime(out Int64 dev_time);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_SetDERThresh", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_SetDERThresh(int num, double g_thr, int state);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetDERThresh", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetDERThresh(int num, out double g_thr, out int state);

   [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetDEThresh", SetLastError = false,
       CharSet = CharSet.Auto, ExactSpelling = false,
       CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetDEThresh(int num, out double g_thr, out int state);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_SetDEThresh", SetLastError = false,
      CharSet = CharSet.Auto, ExactSpelling = false,
      CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_SetDEThresh(int num, double g_thr, int state);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetDose", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetDose(out double curr_dose, out Int64 dose_time);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetTotalDose", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetTotalDose(out double all_dose, out Int64 dose_time);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetSound", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetSound(out int b_sound);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_SetSound", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_SetSound(int b_sound);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetContrast", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetContrast(out int b_Contrast);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_SetContrast", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_SetContrast(int b_Contrast);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetLight", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetLight(out int b_light);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_SetLight", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_SetLight(int b_light);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetVibro", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetVibro(out int b_vibro);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_SetVibro", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_SetVibro(int b_vibro);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_SetDisplay", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_SetDisplay(int b_display);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetDisplay", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetDisplay(out int b_display);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_SetBacklight", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_SetBacklight(int b_backlight);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetBacklight", SetLastError = false,
      CharSet = CharSet.Auto, ExactSpelling = false,
      CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetBacklight(out int b_backlight);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetMeasUnits", SetLastError = false,
       CharSet = CharSet.Auto, ExactSpelling = false,
       CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetMeasUnits(out int b_roentg);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_SetMeasUnits", SetLastError = false,
      CharSet = CharSet.Auto, ExactSpelling = false,
      CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_SetMeasUnits(int b_roentg);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_SetDeviceMode", SetLastError = false,
      CharSet = CharSet.Auto, ExactSpelling = false,
      CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_SetDeviceMode(int dev_mode);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetDeviceMode", SetLastError = false,
      CharSet = CharSet.Auto, ExactSpelling = false,
      CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetDeviceMode(out int dev_mode);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_SetFactor", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_SetFactor(int coef_no, double coeff);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetFactor", SetLastError = false,
      CharSet = CharSet.Auto, ExactSpelling = false,
      CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetFactor(int coef_no, out double coeff);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_SetHistoryMode", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_SetHistoryMode(int hmode);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetHistoryMode", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetHistoryMode(out int hmode);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_SetHistoryStep", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_SetHistoryStep(int hstep);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetHistoryStep", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetHistoryStep(out int hstep);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_SetHistoryDelay", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_SetHistoryDelay(int hdelay);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetHistoryDelay", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetHistoryDelay(out int hdelay);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetHistoryCount", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetHistoryCount(out int hcount);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_ResetDose", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_ResetDose();

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_ResetTotalDose", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_ResetTotalDose();

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_StartBootLoader", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_StartBootLoader();

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_LoadDefaultSettings", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_LoadDefaultSettings();

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetReadHistoryProgress", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetReadHistoryProgress();

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_SetLocks", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_SetLocks(byte locks, byte mask);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetLocks", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetLocks(out byte locks, byte mask);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetTurnOffLock", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetTurnOffLock(out int b_turnlock);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_SetTurnOffLock", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_SetTurnOffLock(int b_turnlock);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_GetHistory", SetLastError = false,
    CharSet = CharSet.Auto, ExactSpelling = false,
    CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_GetHistory(int hist_from, ref int hist_count, ref IntPtr evData);

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_ClearHistory", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_ClearHistory();

    [DllImport("PM1610drv.dll", EntryPoint = "PM1610Drv_TurnOff", SetLastError = false,
        CharSet = CharSet.Auto, ExactSpelling = false,
        CallingConvention = CallingConvention.StdCall)]
    static extern int PM1610Drv_TurnOff();
    #endregion

    #region API
    /// <summary>
    /// Получить текст ошибки последней операции
    /// </summary>
    /// <returns></returns>
    public static string GetLastError()
    {
        // 256 characters is the most text the driver can place in this buffer.
        StringBuilder err = new StringBuilder(256);
        // A result of zero means no error text is available, and an empty string is returned.
        if (PM1610Drv_GetLastError(err) != 0)
            return err.ToString();

        return "";
    }
    /// <summary>
    /// Устанавливает имя файла для записи лога работы контроллера.
    /// </summary>
    /// <param name="wLogFileName">Имя файла</param>
    /// <returns>true если операция успешна</returns>
    public static bool SetLogFileName(string wLogFileName)
    {
        // The driver reports success with a positive result, and zero or below means failure. The
        // same rule holds for every wrapper that compares with > 0.
        if (PM1610Drv_SetLogFileName(wLogFileName) <= 0)
            return false;

        return true;
    }
    /// <summary>
    /// Открывает порт для связи с устройством.
    /// </summary>
    /// <param name="wportName">Имя порта</param>
    /// <param name="br">Скорость обмена</param>
    /// <returns>true если операция успешна</returns>
    public static bool InitPort(string wportName,uint br)
    {
        if (PM1610Drv_InitPort(wportName,br) <= 0)
            return false;

        return true;
    }
    /// <summary>
    /// Получить идентификатор устройства в виде строки
    /// </summary>
    /// <param name="device_name">Имя (номер) устройства (СРП)</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetDeviceID(out string device_name)
    {
        StringBuilder dev_id = new StringBuilder(256);
        device_name = "";
        // Only a zero result counts as failure here. Other getters also treat negative results as
        // failure, but this one does not.
        if (PM1610Drv_GetDeviceID(dev_id) == 0)
            return false;
        int nnn;
        // A purely numeric ID is padded to eight digits, for example "123" becomes "00000123". Any
        // other text is returned as received. A value with more than eight digits keeps all of
        // them.
        device_name = (Int32.TryParse(dev_id.ToString(),out nnn))?nnn.ToString("00000000"):dev_id.ToString();
        return true;
    }

    /// <summary>
    /// Получить идентификатор устройства в виде числа
    /// </summary>
    /// <param name="device_name">Имя (номер) устройства (СРП)</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetDeviceID(out int device_name)
    {
        var dev_id = new StringBuilder(256);
        device_name = 0;
        if (PM1610Drv_GetDeviceID(dev_id) == 0)
            return false;
        // Returns false both when the driver call fails and when the ID text is not a valid Int32.
        // In the second case device_name is 0.
        return Int32.TryParse(dev_id.ToString(),out device_name);
    }


    /// <summary>
    /// Закрывает COM-порт
    /// </summary>
    public static void ClosePort()
    {
        PM1610Drv_ClosePort();
    }

    /// <summary>
    /// Получить версию контроллера.
    /// </summary>
    /// <param name="str_ver">Версия контроллера</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetDeviceVersion(out string str_ver)
    {
        var ver = new StringBuilder(256);
        // The version text is returned even on failure. It may then be empty or partial.
        var bres = PM1610Drv_GetDeviceVersion(ver)>0;
        str_ver = ver.ToString();
        return bres;
    }

    /// <summary>
    /// Установить номер устройства
    /// </summary>
    /// <param name="device_number">Номер устройства</param>
    /// <returns>true если операция успешна</returns>
    public static bool SetDeviceID(string device_number)
    {
        var res = (PM1610Drv_SetDeviceID(device_number) > 0);
        return res;
    }

    /// <summary>
    /// Записать имя датчика.
    /// </summary>
    /// <param name="pcbid">Имя датчика</param>
    /// <returns>true если операция успешна</returns>
    public static bool SetPCBID(string pcbid)
    {
        var res = (PM1610Drv_SetPCBID(pcbid) > 0);
        return res;
    }
    /// <summary>
    /// Получить имя датчика в строку.
    /// </summary>
    /// <param name="pcbid">Имя датчика</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetPCBID(out string pcbid)
    {
        var pcb_id = new StringBuilder(256);
        var bres = (PM1610Drv_GetPCBID(pcb_id) > 0);
        pcbid = pcb_id.ToString();
        return bres;
    }

    /// <summary>
    /// Считать дату производства.
    /// </summary>
    /// <param name="man_date">Дата производства</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetManufactureDate(out DateTime man_date)
    {
        Int64 nid_number;
        var res = (PM1610Drv_GetManufactureDate(out nid_number) > 0);
        // The output is converted even when the call failed, so a failed read can still yield a
        // date built from whatever the driver left. The value is in UTC.
        man_date = DateTime.FromFileTimeUtc(nid_number);
        return res;
    }

    /// <summary>
    /// Записать дату производства.
    /// </summary>
    /// <param name="man_date">Дата производства</param>
    /// <returns>true если операция успешна</returns>
    public static bool SetManufactureDate(DateTime man_date)
    {
        // A DateTime with Kind Local or Unspecified is converted to UTC first by ToFileTimeUtc.
        // Dates before 1601 throw.
        var nid_number = man_date.ToFileTimeUtc();

        var res = (PM1610Drv_SetManufactureDate(nid_number) > 0);
        return res;
    }

    /// <summary>
    /// Считать дату последней калибровки.
    /// </summary>
    /// <param name="Calibr_date">Дата поверки</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetCalibrationDate(out DateTime Calibr_date)
    {
        Int64 nid;
        var res = (PM1610Drv_GetCalibrationDate(out nid) > 0);
        // Same FILETIME conversion as the manufacture date, and it is also applied when the read
        // fails.
        Calibr_date = DateTime.FromFileTimeUtc(nid);
        return res;
    }

    /// <summary>
    /// Записать дату последней калибровки.
    /// </summary>
    /// <param name="Calibr_date">Дата поверки</param>
    /// <returns>true если операция успешна</returns>
    public static bool SetCalibrationDate(DateTime Calibr_date)
    {
        var res = (PM1610Drv_SetCalibrationDate(Calibr_date.ToFileTimeUtc()) > 0);
        return res;
    }

    /// <summary>
    /// Считать дату следующей калибровки.
    /// </summary>
    /// <param name="Calibr_date">Дата следующей поверки</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetNextCalibrationDate(out DateTime Calibr_date)
    {
        Int64 ii;
        var res = (PM1610Drv_GetNextCalibrationDate(out ii) > 0);
        // Same FILETIME conversion as the manufacture date, and it is also applied when the read
        // fails.
        Calibr_date = DateTime.FromFileTimeUtc(ii);
        return res;
    }

    /// <summary>
    /// Записать дату следующей калибровки.
    /// </summary>
    /// <param name="Calibr_date">Дата следующий поверки</param>
    /// <returns>true если операция успешна</returns>
    public static bool SetNextCalibrationDate(DateTime Calibr_date)
    {
        var res = (PM1610Drv_SetNextCalibrationDate(Calibr_date.ToFileTimeUtc()) > 0);
        return res;
    }

    /// <summary>
    /// Установить язык
    /// </summary>
    /// <param name="langid">Идентификатор языка</param>
    /// <returns>true если операция успешна</returns>
    public static bool SetLang(int langid)
    {
        var res = (PM1610Drv_SetLang(langid) > 0);
        return res;
    }

    /// <summary>
    /// Считать идентификатор языка.
    /// </summary>
    /// <param name="langid">Идентификатор языка</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetLang(out int langid)
    {
        var res = (PM1610Drv_GetLang(out langid) > 0);
        return res;
    }

    /// <summary>
    /// Синхронизировать внутренние часы монитора от часов контроллера.
    /// </summary>
    /// <returns>true если операция успешна</returns>
    public static bool SetDeviceTime()
    {
        // Takes no value from the caller. The time source is whatever the driver itself uses.
        var res = (PM1610Drv_SetDeviceTime() > 0);
        return res;
    }

    /// <summary>
    /// Считать текущее время монитора.
    /// </summary>
    /// <param name="dev_time">дата</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetDeviceTime(out DateTime dev_time)
    {
        Int64 ii;
        var res = (PM1610Drv_GetDeviceTime(out ii) > 0);
        // The clock is returned in UTC. Callers need ToLocalTime for display.
        dev_time = DateTime.FromFileTimeUtc(ii);
        return res;
    }

    /// <summary>
    /// Установить пороговые значения мощности дозы.
    /// </summary>
    /// <param name="num">Номер датчика (1 или 2)</param>
    /// <param name="g_thr">уровень порога</param>
    /// <param name="state">Вкл/выкл</param>
    /// <returns>true если операция успешна</returns>
    public static bool SetDERThresh(int num, double g_thr, bool state)
    {
        // The enable flag is sent as 1 or 0.
        var res = PM1610Drv_SetDERThresh(num, g_thr, state ? 1 : 0) > 0;
        return res;
    }
    /// <summary>
    /// Установить пороговые значения мощности дозы.
    /// </summary>
    /// <param name="num">Номер датчика (1 или 2)</param>
    /// <param name="g_thr">уровень порога</param>
    /// <returns>true если операция успешна</returns>
    public static bool SetDERThreshValue(int num, double g_thr)
    {
        // Read-modify-write: the current enable state is read first so that only the level
        // changes. If the read fails, nothing is written. The two driver calls are not atomic.
        bool state;
        if(!GetDERThreshState(num, out state))
            return false;

        var res = PM1610Drv_SetDERThresh(num, g_thr, state ? 1 : 0) > 0;
        return res;
    }

    /// <summary>
    /// Установить пороговые значения мощности дозы.
    /// </summary>
    /// <param name="num">Номер датчика (1 или 2)</param>
    /// <param name="state">Вкл/выкл</param>
    /// <returns>true если операция успешна</returns>
    public static bool SetDERThreshState(int num, bool state)
    {
        // Read-modify-write: the current level is read first so that only the enable state
        // changes. If the read fails, nothing is written.
        double g_thr;
        if (!GetDERThreshValue(num, out g_thr))
            return false;

        var res = PM1610Drv_SetDERThresh(num, g_thr, state?1:0) > 0;
        return res;
    }

    /// <summary>
    /// Запросить пороговые значения мощности дозы.
    /// </summary>
    /// <param name="num">Номер датчика (1 или 2)</param>
    /// <param name="g_thr">Порог в мкЗв/час</param>
    /// <param name="state">состояние</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetDERThresh(int num, out double g_thr, out bool state)
    {
        int istate;
        var res = PM1610Drv_GetDERThresh(num, out g_thr,out istate) > 0;
        // Any positive state counts as enabled. Zero and negative values count as disabled.
        state = istate>0;
        return res;
    }

    /// <summary>
    /// Запросить уровень пороговых значений мощности дозы.
    /// </summary>
    /// <param name="num">Номер датчика (1 или 2)</param>
    /// <param name="g_thr">Порог в мкЗв/час</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetDERThreshValue(int num, out double g_thr)
    {
        int istate;
        // The state output is discarded, since this returns only the level.
        var res = PM1610Drv_GetDERThresh(num, out g_thr, out istate) > 0;
        return res;
    }

    /// <summary>
    /// Запросить состояние пороговых значений мощности дозы.
    /// </summary>
    /// <param name="num">Номер датчика (1 или 2)</param>
    /// <param name="state">состояние</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetDERThreshState(int num, out bool state)
    {
        double g_thr;
        int istate;
        var res = PM1610Drv_GetDERThresh(num, out g_thr,out istate) > 0;
        state = istate>0;
        return res;
    }



    /// <summary>
    /// Запросить пороговые значения накопленной дозы (в мкЗв).
    /// </summary>
    /// <param name="num">Номер датчика (1 или 2)</param>
    /// <param name="g_thr">В мкЗв</param>
    /// <param name="state">состояние</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetDEThresh(int num, out double g_thr, out bool state)
    {
        int istate;
        var res = PM1610Drv_GetDEThresh(num, out g_thr,out istate) > 0;
        state = istate>0;
        return res;
    }


    /// <summary>
    /// Запросить пороговые значения накопленной дозы (в мкЗв).
    /// </summary>
    /// <param name="num">Номер датчика (1 или 2)</param>
    /// <param name="g_thr">В мкЗв</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetDEThreshValue(int num, out double g_thr)
    {
        int istate;
        var res = PM1610Drv_GetDEThresh(num, out g_thr,out istate) > 0;
        return res;
    }

    /// <summary>
    /// Запросить состояние пороговых значений накопленной дозы (в мкЗв).
    /// </summary>
    /// <param name="num">Номер датчика (1 или 2)</param>
    /// <param name="state">состояние</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetDEThreshState(int num, out bool state)
    {
        int istate;
        double g_thr;
        var res = PM1610Drv_GetDEThresh(num, out g_thr,out istate) > 0;
        state = istate>0;
        return res;
    }

    /// <summary>
    /// Установить пороговые значения накопленной дозы (в мкЗв).
    /// </summary>
    /// <param name="num">Номер датчика (1 или 2)</param>
    /// <param name="g_thr">Величина порога в мкЗв</param>
    /// <param name="state">состояние</param>
    /// <returns>true если операция успешна</returns>
    public static bool SetDEThresh(int num, double g_thr,bool state)
    {
        var res = (PM1610Drv_SetDEThresh(num, g_thr, state?1:0) > 0);
        return res;
    }

    /// <summary>
    /// Установить пороговые значения накопленной дозы (в мкЗв).
    /// </summary>
    /// <param name="num">Номер датчика (1 или 2)</param>
    /// <param name="g_thr">Величина порога в мкЗв</param>
    /// <returns>true если операция успешна</returns>
    public static bool SetDEThreshValue(int num, double g_thr)
    {
        // Same read-modify-write as SetDERThreshValue, applied to the accumulated-dose threshold.
        bool state;
        if(!GetDEThreshState(num,out state))
            return false;

        var res = (PM1610Drv_SetDEThresh(num, g_thr, state?1:0) > 0);
        return res;
    }

    /// <summary>
    /// Установить пороговые значения накопленной дозы (в мкЗв).
    /// </summary>
    /// <param name="num">Номер датчика (1 или 2)</param>
    /// <param name="state">состояние</param>
    /// <returns>true если операция успешна</returns>
    public static bool SetDEThreshState(int num, bool state)
    {
        // Same read-modify-write as SetDERThreshState, applied to the accumulated-dose threshold.
        double g_thr;
        if (!GetDEThreshValue(num, out g_thr))
            return false;

        var res = (PM1610Drv_SetDEThresh(num, g_thr,state?1:0) > 0);
        return res;
    }

    /// <summary>
    /// Считать текущее значение дозы 
    /// </summary>
    /// <param name="curr_dose">Текущая накопленная доза в мкЗв</param>
    /// <param name="dose_time">Израсходованное время накопления в минутах</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetDose(out double curr_dose, out TimeSpan dose_time)
    {
        Int64 t;
        var res = PM1610Drv_GetDose(out curr_dose, out t) > 0;
        // The driver reports whole minutes, for example 125 becomes 2 h 5 min. A failed read still
        // converts whatever value t holds.
        dose_time = TimeSpan.FromMinutes(t);
        return res;
    }

    /// <summary>
    /// Считать общее значение дозы 
    /// </summary>
    /// <param name="all_dose">Общая накопленная доза в мкЗв</param>
    /// <param name="dose_time">Израсходованное время накопления в минутах</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetTotalDose(out double all_dose ,out TimeSpan dose_time)
    {
        Int64 nmin;
        // The result is stored first and compared only after the time is converted, so dose_time
        // is set in every case.
        var res = PM1610Drv_GetTotalDose(out all_dose ,out nmin);
        dose_time = TimeSpan.FromMinutes(nmin);
        return res>0;
    }



    /// <summary>
    /// Считать состояние включения звука.
    /// </summary>
    /// <param name="b_sound">Включен/выключен</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetSound(out int b_sound)
    {
        var res = PM1610Drv_GetSound(out b_sound) > 0;
        return res;
    }
    /// <summary>
    /// Включить/выключить звук.
    /// </summary>
    /// <param name="b_sound">Включить/выключить звук</param>
    /// <returns>true если операция успешна</returns>
    public static bool SetSound(int b_sound)
    {
        var res = (PM1610Drv_SetSound(b_sound) > 0);
        return res;
    }

    /// <summary>
    /// Считать контрастность дисплея.
    /// </summary>
    /// <param name="b_Contrast">Значение контрастности</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetContrast(out int b_Contrast)
    {
        var res = (PM1610Drv_GetContrast(out b_Contrast) > 0);
        return res;
    }

    /// <summary>
    /// Установить контрастность дисплея.
    /// </summary>
    /// <param name="b_Contrast">Значение контрастности</param>
    /// <returns>true если операция успешна</returns>
    public static bool SetContrast(int b_Contrast)
    {
        var res = (PM1610Drv_SetContrast(b_Contrast) > 0);
        return res;
    }
    /// <summary>
    /// Считать состояние индикации.
    /// </summary>
    /// <param name="b_light">Включен/выключен дисплей</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetLight(out bool b_light)
    {
        int blight;
        var res = (PM1610Drv_GetLight(out blight) > 0);
        // Any positive value counts as on.
        b_light = blight>0;
        return res;
    }
    /// <summary>
    /// Установить состояние индикации.
    /// </summary>
    /// <param name="b_light">Включен/выключен</param>
    /// <returns>true если операция успешна</returns>
    public static bool SetLight(bool b_light)
    {
        var res = (PM1610Drv_SetLight(b_light?1:0) > 0);
        return res;
    }

    /// <summary>
    /// Считать состояние вибрации
    /// </summary>
    /// <param name="b_vibro">Вкл или Выкл</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetVibro(out bool b_vibro)
    {
        int bb;
        var res = PM1610Drv_GetVibro(out bb) > 0;
        b_vibro = bb>0;
        return res;
    }

    /// <summary>
    ///  Включить/выключить вибрацию
    /// </summary>
    /// <param name="b_vibro">Включить/выключить вибрацию</param>
    /// <returns>true если операция успешна</returns>
    public static bool SetVibro(bool b_vibro)
    {
        var res = (PM1610Drv_SetVibro(b_vibro?1:0) > 0);
        return res;
    }
    /// <summary>
    ///  Установить состояние вкл/выкл дисплея
    /// </summary>
    /// <param name="b_display">Дисплей</param>
    /// <returns>true если операция успешна</returns>
    public static bool SetDisplay(int b_display)
    {
        var res = PM1610Drv_SetDisplay(b_display) > 0;
        return res;
    }
    /// <summary>
    /// Считать состояние вкл/выкл дисплея
    /// </summary>
    /// <param name="b_display">Выключен дисплей</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetDisplay(out int b_display)
    {
        var res = (PM1610Drv_GetDisplay(out b_display) > 0);
        return res;
    }

    /// <summary>
    /// Установить подсветку индикатора.
    /// </summary>
    /// <param name="b_backlight">Включить/выключить подсветку индикатора</param>
    /// <returns>true если операция успешна</returns>
    public static bool SetBacklight(int b_backlight)
    {
        var res = PM1610Drv_SetBacklight(b_backlight) > 0;
        return res;
    }

    /// <summary>
    /// Считать состояние подсветки индикатора.
    /// </summary>
    /// <param name="b_backlight">Включен/выключен</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetBacklight(out int b_backlight)
    {
        var res = (PM1610Drv_GetBacklight(out b_backlight) > 0);
        return res;
    }

    /// <summary>
    /// Считать текущие единицы измерения.
    /// </summary>
    /// <param name="b_roentg">true-'Р',false-'Зв'</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetMeasUnits(out bool b_roentg)
    {
        int nn;
        var res = PM1610Drv_GetMeasUnits(out nn) > 0;
        // Any positive value means roentgen units, and zero or below means sievert units.
        b_roentg = nn>0;
        return res;
    }

    /// <summary>
    /// Установить текущие единицы измерения.
    /// </summary>
    /// <param name="b_roentg">true-'Р',false-'Зв'</param>
    /// <returns>true если операция успешна</returns>
    public static bool SetMeasUnits(bool b_roentg)
    {
        var res = (PM1610Drv_SetMeasUnits(b_roentg?1:0) > 0);
        return res;
    }

    /// <summary>
    /// Установить режим
    /// </summary>
    /// <param name="dev_mode">0- накопление 1- сброс 2- пауза</param>
    /// <returns>true если операция успешна</returns>
    public static bool SetDeviceMode(int dev_mode)
    {
        var res = (PM1610Drv_SetDeviceMode(dev_mode) > 0);
        return res;
    }

    /// <summary>
    /// Считать режим монитора.
    /// </summary>
    /// <param name="dev_mode">0- накопление 1- сброс 2- пауза</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetDeviceMode(out int dev_mode)
    {
        var res = PM1610Drv_GetDeviceMode(out dev_mode) > 0;
        return res;
    }

    /// <summary>
    /// Установить коэффициент калибровки по цезию.
    /// </summary>
    /// <param name="coef_no">порядковый номер</param>
    /// <param name="coeff">величина коэффициента калибровки</param>
    /// <returns>true если операция успешна</returns>
    public static bool SetFactor(int coef_no, double coeff)
    {
        var res = PM1610Drv_SetFactor(coef_no, coeff) > 0;
        return res;
    }

    /// <summary>
    /// Считать коэффициент калибровки по цезию.
    /// </summary>
    /// <param name="coef_no">порядковый номер</param>
    /// <param name="coeff">величина коэффициента калибровки</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetFactor(int coef_no, out double coeff)
    {
        var res = PM1610Drv_GetFactor(coef_no, out coeff) > 0;
        return res;
    }

    /// <summary>
    /// Установить режим регистрации событий.
    /// </summary>
    /// <param name="hmode">1.Все события 2.все события кроме фоновых 3.только тревоги</param>
    /// <returns>true если операция успешна</returns>
    public static bool SetHistoryMode(int hmode)
    {
        var res = PM1610Drv_SetHistoryMode(hmode) > 0;
        return res;
    }

    /// <summary>
    /// Считать режим регистрации событий
    /// </summary>
    /// <param name="hmode">1.Все события 2.все события кроме фоновых 3.только тревоги</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetHistoryMode(out int hmode)
    {
        var res = PM1610Drv_GetHistoryMode(out hmode) > 0;
        return res;
    }

    /// <summary>
    /// Установить интервал регистрации событий
    /// </summary>
    /// <param name="hstep">Интервал регистрации событий Кратное 10 в секундах.</param>
    /// <returns>true если операция успешна</returns>
    public static bool SetHistoryStep(TimeSpan hstep)
    {
        // Fractions of a second are cut off, for example 95.9 s becomes 95. A span longer than
        // Int32.MaxValue seconds overflows the cast.
        var res = PM1610Drv_SetHistoryStep((int)hstep.TotalSeconds) > 0;
        return res;
    }

    /// <summary>
    /// Считать интервал регистрации событий
    /// </summary>
    /// <param name="hstep">Интервал регистрации событий Кратное 10 в секундах.</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetHistoryStep(out TimeSpan hstep)
    {
        int hh;
        var res = PM1610Drv_GetHistoryStep(out hh) > 0;
        // The driver value is taken as whole seconds.
        hstep = TimeSpan.FromSeconds(hh);
        return res;
    }

    /// <summary>
    /// Установить задержку регистрации событий.
    /// </summary>
    /// <param name="hdelay">Задержка регистрации событий в секундах</param>
    /// <returns>true если операция успешна</returns>
    public static bool SetHistoryDelay(TimeSpan hdelay)
    {
        // Truncated to whole seconds in the same way as the history step.
        var sec = (int)hdelay.TotalSeconds;
        var res = PM1610Drv_SetHistoryDelay(sec) > 0;
        return res;
    }

    /// <summary>
    /// Считать задержку регистрации событий.
    /// </summary>
    /// <param name="hdelay">Задержка регистрации событий в секундах</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetHistoryDelay(out TimeSpan hdelay)
    {
        int delay;
        var res = (PM1610Drv_GetHistoryDelay(out delay) > 0);
        hdelay = TimeSpan.FromSeconds(delay);
        return res;
    }

    /// <summary>
    /// Считать количество записей в регистраторы событий.
    /// </summary>
    /// <param name="hcount">Количество событий</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetHistoryCount(out int hcount)
    {
        var res = PM1610Drv_GetHistoryCount(out hcount) > 0;
        return res;
    }

    /// <summary>
    /// Сбросить текущую накопленную дозу
    /// </summary>
    /// <returns>true если операция успешна</returns>
    public static bool ResetDose()
    {
        var res = PM1610Drv_ResetDose() > 0;
        return res;
    }

    /// <summary>
    /// Сбросить текущую накопленную общую дозу (в мкЗв).
    /// </summary>
    /// <returns>true если операция успешна</returns>
    public static bool ResetTotalDose()
    {
        var res = (PM1610Drv_ResetTotalDose() > 0);
        return res;
    }

    /// <summary>
    /// Запустить загрузчик контроллера
    /// </summary>
    /// <returns>true если операция успешна</returns>
    public static bool StartBootLoader()
    {
        var res = (PM1610Drv_StartBootLoader() > 0);
        return res;
    }

    /// <summary>
    /// Сбросить к заводским установкам контроллер.
    /// </summary>
    /// <returns>true если операция успешна</returns>
    public static bool LoadDefaultSettings()
    {
        var res = (PM1610Drv_LoadDefaultSettings() > 0);
        return res;
    }

    /// <summary>
    /// Проверка состояния получения истории коллером.
    /// </summary>
    /// <returns>Не закончено-1 Закончено-0 FALSE-1</returns>
    public static int GetReadHistoryProgress()
    {
        // The raw driver code is returned unchanged. It is not mapped to bool, so callers must
        // tell the states apart themselves.
        var res = PM1610Drv_GetReadHistoryProgress();
        return res;
    }

    /// <summary>
    /// Установить блокировку (контроллер)
    /// </summary>
    /// <param name="locks">Состояние блокировок</param>
    /// <param name="mask">Маска для записи</param>
    /// <returns>true если операция успешна</returns>
    public static bool SetLocks(byte locks, byte mask)
    {
        // Which bits are written is selected by mask, as passed to the driver.
        if (PM1610Drv_SetLocks(locks, mask) <= 0)
            return false;

        return true;
    }

    /// <summary>
    /// Считать блокировку контроллера.
    /// </summary>
    /// <param name="locks">Состояние блокировок</param>
    /// <param name="mask">Маска для записи</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetLocks(out byte locks, byte mask)
    {
        // The mask is passed in and is not returned.
        if (PM1610Drv_GetLocks(out locks, mask) <= 0)
            return false;

        return true;
    }

    /// <summary>
    /// Считать блокировку выключения монитора.
    /// </summary>
    /// <param name="b_turnlock">Включена/выключена</param>
    /// <returns>true если операция успешна</returns>
    public static bool GetTurnOffLock(out bool b_turnlock)
    {
        int nn;
        // Any positive value means the turn-off lock is active.
        var res = PM1610Drv_GetTurnOffLock(out nn) > 0;
        b_turnlock = nn>0;
        return res;
    }

    /// <summary>
    /// Установить блокировку выключения монитора.
    /// </summary>
    /// <param name="b_turnlock">true чтоб заблокировать выключение</param>
    /// <returns>true если операция успешна</returns>
    public static bool SetTurnOffLock(bool b_turnlock)
    {
        var res = (PM1610Drv_SetTurnOffLock(b_turnlock?1:0) > 0);
        return res;
    }

    /// <summary>
    /// Reads the log through GetHistoryDirect and then merges runs of adjacent records with the
    /// same ev_DateTime through SelectRecords. Records with equal times that are not adjacent stay
    /// in separate groups. The result reports the read status even when the list comes back empty.
    /// </summary>
    public static bool GetHistory(int hist_from, ref int hist_count, out List<CEventData> evData)
    {
        var res = GetHistoryDirect(hist_from, ref hist_count, out evData);

        // This is only a seed that differs from the first record's time, so the first record opens
        // a new group. Records are converted with FromFileTimeUtc, so a record would have to equal
        // this local time exactly to join an empty group.
        var dtt = DateTime.Now;
        var tmprecs = new List<CEventData>();
        var prerecs = new List<CEventData>();
        for (int i = 0; i < evData.Count; i++)
        {
            var r = evData[i];
            // A time change closes the current group before the record opens the next one. Order
            // matters here: flushing after adding would put the record in the wrong group.
            if (r.ev_DateTime != dtt)
            {
                if (tmprecs.Count > 0)
                {
                    // SelectRecords can return tmprecs itself for a one-record group. AddRange
                    // copies the elements before Clear runs, so prerecs keeps them.
                    prerecs.AddRange(SelectRecords(tmprecs));
                    tmprecs.Clear();
                }
                dtt = r.ev_DateTime;
                tmprecs.Add(r);
            }
            else
            {
                tmprecs.Add(r);
            }

        }
        // The last group is never followed by a time change inside the loop, so it is flushed
        // here.
        if (tmprecs.Count>0)		//остаток вывести
            prerecs.AddRange(SelectRecords(tmprecs));

        // Replaces the raw list with the merged one. hist_count still holds the raw count returned
        // by the driver, so it can be larger than evData.Count.
        evData = prerecs;

        return res;
    }

    /// <summary>
    /// Получить историю событий.
    /// </summary>
    /// <param name="hist_from">С какого номера записи (0-первая запись)</param>
    /// <param name="hist_count">Количество записей</param>
    /// <param name="evData">Массив событий</param>
    /// <returns>true - успешно</returns>
    public static bool GetHistoryDirect(int hist_from, ref int hist_count, out List<CEventData> evData)
    {
        evData = new List<CEventData>();

        // A count of zero or less, or a start above the count, returns true with an empty list and
        // makes no driver call. Example: hist_from 5 and hist_count 3 return true and no records.
        if (hist_count <= 0 ||
            hist_from > hist_count)
            return true;

        var res = false;

        // The buffer is sized for the requested count at the managed record size. This size must
        // match the driver's record size, or the driver writes past the buffer.
        var HistData = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CCEventData)) * hist_count);
        try
        {
            // HistData is passed by ref, so the driver can replace the pointer. The finally block
            // frees whatever value HistData holds when it runs.
            if (PM1610Drv_GetHistory(hist_from, ref hist_count, ref HistData) > 0)
            {
                res = true;
                var aType = typeof(CCEventData);

                // Get the size of record
                var iSize = Marshal.SizeOf(aType);
                // Uses the count as updated by the driver, not the count first requested.
                for (int i = 0; i < hist_count; i++)
                {
                    // Increment the pointer
                    IntPtr iRec = (IntPtr)((long)HistData + (i * iSize));
                    // Call Unmanaged code
                    var recCEventData = (CCEventData)Marshal.PtrToStructure(iRec, typeof(CCEventData));
                    // FromFileTimeUtc reads 100 ns ticks since 1601 UTC and throws on a negative
                    // value. An exception here leaves the loop, and finally still frees the
                    // buffer.
                    var dtt = DateTime.FromFileTimeUtc(recCEventData.ev_DateTime);
                    // Увеличить после получения данных 
                    var cEventData = new CEventData
                                         {
                                             ev_num = i,
                                             ev_Code = (EVENTTYPE) recCEventData.ev_Code,
                                             ev_DateTime = dtt,
                                             ev_Rate = recCEventData.ev_Rate,
                                             ev_Variation = recCEventData.ev_Variation,
                                             ev_Dose = recCEventData.ev_Dose / 100.0,
                                             ev_TotalDose = recCEventData.ev_TotalDose / 100.0,
                                             ev_DoseTime = TimeSpan.FromMinutes(recCEventData.ev_DoseTime),
                                             ev_TotalDoseTime = TimeSpan.FromMinutes(recCEventData.ev_TotalDoseTime),
                                             ev_Thresh = recCEventData.ev_Thresh,
                                             ev_Voltage = recCEventData.ev_Voltage,
                                             ev_Temperature = recCEventData.ev_Temperature,
                                             ev_HistoryType = recCEventData.ev_HistoryType
                                         };

                    evData.Add(cEventData);
                }
            }

        }
        finally
        {
            // Release unwanted memory
            Marshal.FreeHGlobal(HistData);
        }

        return res;
    }

    /// <summary>
    /// Merges records that share one timestamp. Background records are dropped, and every kept
    /// record gets the largest dose found in the group. A group of zero or one record is returned
    /// unchanged, as the same list instance.
    /// </summary>
    static List<CEventData> SelectRecords(List<CEventData> inRecs)
    {
        var res = new List<CEventData>();

        // A single record needs no merging. The input list itself is returned, so the caller must
        // not reuse it after it is cleared.
        if (inRecs.Count < 2)
            return inRecs;

        // Starts at zero, so a group whose doses are all zero or negative gives mxdose 0. Any
        // Background record with a dose above zero then no longer matches it.
        var mxdose = 0.0;
        var bkgndrec=new CEventData();
        foreach (var inrec in inRecs)
        {
            // The running maximum is updated before the Background check. A Background record is
            // therefore compared with the maximum that includes its own dose.
            if (mxdose < inrec.ev_Dose)
                mxdose = inrec.ev_Dose;
            if (inrec.ev_Code == EVENTTYPE.Background)
            {
                // A Background record is kept only while its dose equals the maximum seen so far.
                // A later Background record at the same maximum replaces an earlier one. Example:
                // doses 1.0, 2.0, 2.0 keep the third record.
                if (inrec.ev_Dose == mxdose)	// последняя запись с накопл. дозой
                    bkgndrec = inrec;			// ее и возвращаем в качестве фоновой дозы
            }
            else
                res.Add(inrec);

        }
        // The chosen Background record is returned only when the group holds nothing else and it
        // carries a dose above zero. Otherwise a group made only of zero-dose Background records
        // yields an empty result.
        if (res.Count == 0 &&
            bkgndrec.ev_Dose > 0)		// если не найден тип Background и есть набранная доза, вернется эта запись (если весь лог один дл и не бакгрунд)
            res.Add(bkgndrec);

        // присвоить все записям реальную накопленную дозу
        for(int i=0;i<res.Count;i++)
        {
            // CEventData is a struct, so the element is copied out, changed and written back.
            // Setting ev_Dose through res[i] directly would not compile.
            var rec = res[i];
            rec.ev_Dose = mxdose;
            res[i] = rec;
        }

        return res;
    }
    /// <summary>
    /// Gives the same order as CompareTo, time then ev_num, for use as a Comparison delegate.
    /// </summary>
    static int CompareByDate(CEventData x, CEventData y)
    {
        var dif = x.ev_DateTime.CompareTo(y.ev_DateTime);
        if (dif != 0)
            return dif;

        return x.ev_num.CompareTo(y.ev_num);
    }

    /// <summary>
    /// Очистить всю текущую историю сообщений. 
    /// </summary>
    /// <returns>true если операция успешна</returns>
    public static bool ClearHistory()
    {
        var res = (PM1610Drv_ClearHistory() > 0);
        return res;
    }

    /// <summary>
    ///  Детектирует перый подходящий порт
    /// </summary>
    /// <returns>имя порта или пустая строка</returns>
    public static string GetFirstPort()
    {
        // The two hex strings are passed to PortDetect as they are. An empty string means no
        // matching port was found.
        var pd = new PortDetect("ff46", "04d8");
        var nn = pd.DetectPort();
        return nn;
    }

    /// <summary>
    /// Выключить питание монитора.
    /// </summary>
    /// <returns>true если операция успешна</returns>
    public static bool TurnOff()
    {
        var res = (PM1610Drv_TurnOff() > 0);
        return res;
    }
    #endregion
}
}
