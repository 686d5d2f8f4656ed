using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.IO.Ports;

namespace PM1610wrap
{
    /// <summary>
    /// Static wrappers over the native driver. Most wrappers treat a positive return as success.
    /// GetLastError and GetDeviceID treat any nonzero return as success.
    /// </summary>
    public class DeviceDrv
    {
        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_GetLastError(StringBuilder LastError);

        /// <summary>
        /// Gets the last error
        /// </summary>
        /// <returns>Текст ошибки</returns>
        public static string GetLastError()
        {
            // The capacity of 256 is the buffer the driver writes into. When the driver reports no
            // error, an empty string is returned.
            StringBuilder ss = new StringBuilder(256);
            if (PM1610Drv_GetLastError(ss) != 0)
                return ss.ToString();
            else
                return "";
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_SetLogFileName(string wLogFileName);

        /// <summary>
        /// Sets the log file name
        /// </summary>
        /// <param name="wLogFileName">Log file name</param>
        /// <returns>True if success, False if error</returns>
        public static bool SetLogFileName(string wLogFileName)
        {
            if (PM1610Drv_SetLogFileName(wLogFileName) > 0)
                return true;
            else
                return false;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_InitPort(string wportName, uint br);

        /// <summary>
        ///  Инициализация порта
        /// </summary>
        /// <param name="wportName"></param>
        /// <returns></returns>
        public static bool InitPort(string wportName, uint br)
        {
            if (PM1610Drv_InitPort(wportName, br) > 0)
                return true;
            else
                return false;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_GetDeviceID(StringBuilder device_number);

        /// <summary>
        /// Gets device serial number
        /// </summary>
        /// <param name="device_name">Serial number</param>
        /// <returns>True if success, False if error</returns>
        public static bool GetDeviceID(out string device_name)
        {
            StringBuilder ss = new StringBuilder(256);
            device_name = "";
            if (PM1610Drv_GetDeviceID(ss) == 0)
                return false;
            int n;
            // A numeric serial is padded to eight digits, so "1234" becomes "00001234". A
            // non-numeric serial is returned unchanged.
            device_name = int.TryParse(ss.ToString(), out n) ? n.ToString("00000000") : ss.ToString();
            return true;
        }

        /// <summary>
        /// Получить серийный номер устройства
        /// </summary>
        /// <param name="device_name">Серийный номер</param>
        /// <returns></returns>
        public static bool GetDeviceID(out int device_name)
        {
            StringBuilder ss = new StringBuilder(256);
            device_name = 0;
            // Returns false when the serial is not a valid int, even if the driver call succeeded.
            return PM1610Drv_GetDeviceID(ss) != 0 
                && int.TryParse(ss.ToString(), out device_name);
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern void PM1610Drv_ClosePort();

        /// <summary>
        /// Закрыть порт
        /// </summary>
        /// <returns></returns>
        public static void ClosePort()
        {
            PM1610Drv_ClosePort();
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_GetDeviceVersion(StringBuilder str_ver);

        /// <summary>
        /// Получить номер версии прошивки устройства
        /// </summary>
        /// <param name="str_ver"> Номер версии</param>
        /// <returns></returns>
        public static bool GetDeviceVersion(out string str_ver)
        {
            StringBuilder ss = new StringBuilder(256);
            bool res = PM1610Drv_GetDeviceVersion(ss) > 0 ? true : false;
            str_ver = ss.ToString();
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_GetDeviceCrc(StringBuilder str_crc);

        /// <summary>
        /// Получить CRC прошивки устройства
        /// </summary>
        /// <param name="str_crc">CRC прошивки</param>
        /// <returns></returns>
        public static bool GetDeviceCrc(out string str_crc)
        {
            StringBuilder ss = new StringBuilder(256);
            bool res = PM1610Drv_GetDeviceCrc(ss) > 0 ? true : false;
            // The CRC is always returned in upper case, whatever case the driver writes.
            str_crc = ss.ToString().ToUpper();
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_SetDeviceID(string device_number);

        /// <summary>
        /// Установить серийный номер устройства
        /// </summary>
        /// <param name="device_number">Установленный номер</param>
        /// <returns></returns>
        public static bool SetDeviceID(string device_number)
        {
            bool res = PM1610Drv_SetDeviceID(device_number) > 0 ? true : false;
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_SetPCBID(string pcbid);

        /// <summary>
        /// Установить PCBID устройства
        /// </summary>
        /// <param name="pcbid">Номер PCBID</param>
        /// <returns></returns>
        public static bool SetPCBID(string pcbid)
        {
            bool res = PM1610Drv_SetPCBID(pcbid) > 0 ? true : false;
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_GetPCBID(StringBuilder pcbid);

        /// <summary>
        /// Получить PCBID устройства
        /// </summary>
        /// <param name="pcbid">PCBID</param>
        /// <returns></returns>
        public static bool GetPCBID(out string pcbid)
        {
            StringBuilder ss = new StringBuilder(256);
            bool res = PM1610Drv_GetPCBID(ss) > 0 ? true : false;
            pcbid = ss.ToString();
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_GetManufactureDate(out long man_date);

        /// <summary>
        /// Получить дату выпуска устройства
        /// </summary>
        /// <param name="man_date"> Дата выпуска</param>
        /// <returns></returns>
        public static bool GetManufactureDate(out DateTime man_date)
        {
            long tt;
            bool res = PM1610Drv_GetManufactureDate(out tt) > 0 ? true : false;
            // Device dates are UTC FILETIME values. The conversion runs even when the call failed,
            // and a negative value makes FromFileTimeUtc throw.
            man_date = DateTime.FromFileTimeUtc(tt);
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_SetManufactureDate(long man_date);

        /// <summary>
        /// Установить дату выпуска устройства
        /// </summary>
        /// <param name="man_date"> Дата выпуска</param>
        /// <returns></returns>
        public static bool SetManufactureDate(DateTime man_date)
        {
            // ToFileTimeUtc converts a Local date to UTC first. A date before 1601 throws.
            long tt = man_date.ToFileTimeUtc();
            bool res = PM1610Drv_SetManufactureDate(tt) > 0 ? true : false;
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_GetCalibrationDate(out long Calibr_date);

        /// <summary>
        /// Получить дату калибровки устройства
        /// </summary>
        /// <param name="Calibr_date">Дата калибровки</param>
        /// <returns>True if success, False if error</returns>
        public static bool GetCalibrationDate(out DateTime Calibr_date)
        {
            long tt;
            bool res = PM1610Drv_GetCalibrationDate(out tt) > 0 ? true : false;
            Calibr_date = DateTime.FromFileTimeUtc(tt);
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_SetCalibrationDate(long Calibr_date);

        /// <summary>
        /// Установить дату калибровки
        /// </summary>
        /// <param name="Calibr_date"> Дата калибровки</param>
        /// <returns></returns>
        public static bool SetCalibrationDate(DateTime Calibr_date)
        {
            bool res = PM1610Drv_SetCalibrationDate(Calibr_date.ToFileTimeUtc()) > 0 ? true : false;
            return res;
        }


        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_SetDeviceTime(int UtcHour, int UtcMin, int DstHour, int DstMin);

        /// <summary>
        /// Установить время в устройстве
        /// </summary>
        /// <param name="UtcHour">UtcHour</param>
        /// <param name="UtcMin">UtcMin</param>
        /// <param name="DstHour">DstHour</param>
        /// <param name="DstMin">DstMin</param>
        /// <returns></returns>
        public static bool SetDeviceTime(int UtcHour, int UtcMin, int DstHour, int DstMin)
        {
            bool res = PM1610Drv_SetDeviceTime(UtcHour, UtcMin, DstHour, DstMin) > 0 ? true : false;
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_GetDeviceTime(out long dev_time,out int UtcHour, out int UtcMin, out int DstHour, out int DstMin);

        /// <summary>
        /// Получить время в устройстве
        /// </summary>
        /// <param name="dev_time">Текущее время в устройстве</param>
        /// <param name="UtcHour">UtcHour</param>
        /// <param name="UtcMin">UtcMin</param>
        /// <param name="DstHour">DstHour</param>
        /// <param name="DstMin">DstMin</param>
        /// <returns></returns>
        public static bool GetDeviceTime(out DateTime dev_time, out int UtcHour, out int UtcMin, out int DstHour, out int DstMin)
        {
            long tt;
            bool res = PM1610Drv_GetDeviceTime(out tt, out UtcHour, out UtcMin, out DstHour, out DstMin) > 0 ? true : false;
            // The offsets are returned separately, and dev_time is built as UTC. The offsets are
            // not applied to dev_time here.
            dev_time = DateTime.FromFileTimeUtc(tt);
            return res;
        }


        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_SetDERThresh(int num, double g_thr);

        /// <summary>
        /// Установить порог МКД1/МКД2
        /// </summary>
        /// <param name="num">Номер МКД 1-первый порог, 2-второй порог</param>
        /// <param name="g_thr">Значение порога, Sv/h</param>
        /// <returns></returns>
        public static bool SetDERThreshValue(int num, double g_thr)
        {
            bool res = PM1610Drv_SetDERThresh(num, g_thr) > 0 ? true : false;
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_GetDERThresh(int num, out double g_thr);

        /// <summary>
        /// Получить порог МКД1/МКД2
        /// </summary>
        /// <param name="num">Номер МКД 1-первый порог, 2-второй порог</param>
        /// <param name="g_thr">Значение порога, Sv/h</param>
        /// <returns></returns>
        public static bool GetDERThreshValue(int num, out double g_thr)
        {
            bool res = PM1610Drv_GetDERThresh(num, out g_thr) > 0 ? true : false;
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_GetDEThresh(int num, out double g_thr);

        /// <summary>
        /// Получить порог дозы 
        /// </summary>
        /// <param name="num">Номер порога 1-первый порог, 2-второй порог</param>
        /// <param name="g_thr">Значение порога, Sv</param>
        /// <returns></returns>
        public static bool GetDEThreshValue(int num, out double g_thr)
        {
            bool res = PM1610Drv_GetDEThresh(num, out g_thr) > 0 ? true : false;
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_SetDEThresh(int num, double g_thr);

        /// <summary>
        /// Установить порог дозы
        /// </summary>
        /// <param name="num">Номер порога 1-первый порог, 2-второй порог</param>
        /// <param name="g_thr">Значение порога, Sv</param>
        /// <returns></returns>
        public static bool SetDEThreshValue(int num, double g_thr)
        {
            bool res = PM1610Drv_SetDEThresh(num, g_thr) > 0 ? true : false;
            return res;
        }


        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_GetDose(out double curr_dose, out long dose_time);

        /// <summary>
        /// Получить дозу и время накопления
        /// </summary>
        /// <param name="curr_dose">Доза в Sv</param>
        /// <param name="dose_time">Время для получения дозы в минутах</param>
        /// <returns></returns>
        public static bool GetDose(out double curr_dose, out TimeSpan dose_time)
        {
            long lt;
            bool res = PM1610Drv_GetDose(out curr_dose, out lt) > 0 ? true : false;
            // The driver gives whole minutes, so 90 becomes 1.5 hours.
            dose_time = TimeSpan.FromMinutes(lt);
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_SetDisplay(int b_display);

        /// <summary>
        /// Установить отображение на дисплее
        /// </summary>
        /// <param name="b_display"> 0 - капли, 1 - уровень</param>
        /// <returns></returns>
        public static bool SetDisplay(int b_display)
        {
            bool res = PM1610Drv_SetDisplay(b_display) > 0 ? true : false;
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_GetDisplay(out int b_display);

        /// <summary>
        /// Получить отображение на дисплее
        /// </summary>
        /// <param name="b_display">0 - капли, 1 - уровень</param>
        /// <returns></returns>
        public static bool GetDisplay(out int b_display)
        {
            bool res = PM1610Drv_GetDisplay(out b_display) > 0 ? true : false;
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_GetMeasUnits(out int b_roentg);

        /// <summary>
        /// Получить единицы измерения в устройстве
        /// </summary>
        /// <param name="b_roentg">False = mkRh, True = mkR</param>
        /// <returns></returns>
        public static bool GetMeasUnits(out bool b_roentg)
        {
            int n;
            bool res = PM1610Drv_GetMeasUnits(out n) > 0 ? true : false;
            // Any positive driver value means true. Zero and negative values mean false.
            b_roentg = n > 0 ? true : false;
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_SetMeasUnits(int b_roentg);

        /// <summary>
        /// Установить единицы измерения в устройстве
        /// </summary>
        /// <param name="b_roentg">False = mkRh, True = mkR</param>
        /// <returns></returns>
        public static bool SetMeasUnits(bool b_roentg)
        {
            bool res = PM1610Drv_SetMeasUnits(b_roentg ? 1 : 0) > 0;
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_SetDeviceMode(int dev_mode);

        /// <summary>
        /// Установить режим работы устройства для записи истории
        /// </summary>
        /// <param name="dev_mode">0 - авто, 1 - накопления дозы, 2 - мгновенная мощность</param>
        /// <returns></returns>
        public static bool SetDeviceMode(int dev_mode)
        {
            bool res = PM1610Drv_SetDeviceMode(dev_mode) > 0 ? true : false;
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_GetDeviceMode(out int dev_mode);

        /// <summary>
        /// Получить режим работы устройства для записи истории
        /// </summary>
        /// <param name="dev_mode">0 - авто, 1 - накопления дозы, 2 - мгновенная мощность</param>
        /// <returns></returns>
        public static bool GetDeviceMode(out int dev_mode)
        {
            bool res = PM1610Drv_GetDeviceMode(out dev_mode) > 0 ? true : false;
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_SetFactor(int coef_no, double coeff);

        /// <summary>
        /// Установить калибровочный коэффициент
        /// </summary>
        /// <param name="coef_no">0 - для низких энергий, 1 - для средних, 2 - для высоких энергий, 3 общий</param>
        /// <param name="coeff">Значение коэффициента</param>
        /// <returns></returns>
        public static bool SetFactor(int coef_no, double coeff)
        {
            bool res = PM1610Drv_SetFactor(coef_no, coeff) > 0 ? true : false;
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_GetFactor(int coef_no, out double coeff);

        /// <summary>
        /// Получить калибровочный коэффициент
        /// </summary>
        /// <param name="coef_no">0 - для низких энергий, 1 - для средних, 2 - для высоких энергий, 3 общий</param>
        /// <param name="coeff">Значение коэффициента</param>
        /// <returns></returns>
        public static bool GetFactor(int coef_no, out double coeff)
        {
            bool res = PM1610Drv_GetFactor(coef_no, out coeff) > 0 ? true : false;
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_SetHistoryMode(int hmode);

        /// <summary>
        /// Установить режим записи истории
        /// </summary>
        /// <param name="hmode">0 - авто, 1 - непрерывно</param>
        /// <returns></returns>
        public static bool SetHistoryMode(int hmode)
        {
            bool res = PM1610Drv_SetHistoryMode(hmode) > 0 ? true : false;
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_GetHistoryMode(out int hmode);

        /// <summary>
        /// Получить режим записи истории
        /// </summary>
        /// <param name="hmode">0 - авто, 1 - непрерывно</param>
        /// <returns></returns>
        public static bool GetHistoryMode(out int hmode)
        {
            bool res = PM1610Drv_GetHistoryMode(out hmode) > 0 ? true : false;
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_SetHistoryStep(int hstep);

        /// <summary>
        /// Установить интервал записи для непрерывного режима
        /// </summary>
        /// <param name="hstep">Интервал в сек</param>
        /// <returns></returns>
        public static bool SetHistoryStep(TimeSpan hstep)
        {
            // The fractional seconds are cut off, so 1.9 s is sent as 1 and anything under one
            // second is sent as 0.
            bool res = PM1610Drv_SetHistoryStep((int)hstep.TotalSeconds) > 0 ? true : false;
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_GetHistoryStep(out int hstep);

        /// <summary>
        /// Получить интервал записи для непрерывного режима
        /// </summary>
        /// <param name="hstep">Интервал в сек</param>
        /// <returns></returns>
        public static bool GetHistoryStep(out TimeSpan hstep)
        {
            int n;
            bool res = PM1610Drv_GetHistoryStep(out n) > 0 ? true : false;
            // The driver's integer is read as seconds, so 300 becomes 5 minutes.
            hstep = TimeSpan.FromSeconds(n);
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_GetHistoryCount(out int hcount);

        /// <summary>
        /// Получить количество записей в истории
        /// </summary>
        /// <param name="hcount">количество записей не более 10000</param>
        /// <returns></returns>
        public static bool GetHistoryCount(out int hcount)
        {
            bool res = PM1610Drv_GetHistoryCount(out hcount) > 0 ? true : false;
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_ResetDose();

        /// <summary>
        /// Сбросить дозу и время накопления
        /// </summary>
        /// <returns></returns>
        public static bool ResetDose()
        {
            bool res = PM1610Drv_ResetDose() > 0 ? true : false;
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_StartBootLoader();

        /// <summary>
        /// Запустить загрузчик
        /// </summary>
        /// <returns></returns>
        public static bool StartBootLoader()
        {
            bool res = PM1610Drv_StartBootLoader() > 0 ? true : false;
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_LoadDefaultSettings();

        /// <summary>
        /// Загрузить настройки по умолчанию
        /// </summary>
        /// <returns></returns>
        public static bool LoadDefaultSettings()
        {
            bool res = PM1610Drv_LoadDefaultSettings() > 0 ? true : false;
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_GetReadHistoryProgress();

        /// <summary>
        /// Получить количество записей во время чтения истории
        /// </summary>
        /// <returns>Количество записей</returns>
        public static int GetReadHistoryProgress()
        {
            // The driver value is returned as it is, with no success flag.
            return PM1610Drv_GetReadHistoryProgress();
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_SetLocks(byte locks, byte mask);

        /// <summary>
        ///  Установить блокировки 
        /// </summary>
        /// <param name="locks">Блокировки</param>
        /// <param name="mask">Маска блокировки</param>
        /// <returns></returns>
        public static bool SetLocks(byte locks, byte mask)
        {
            if (PM1610Drv_SetLocks(locks, mask) > 0)
                return true;
            else
                return false;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_GetLocks(out byte locks, byte mask);

        /// <summary>
        /// Получить блокировки
        /// </summary>
        /// <param name="locks">Блокировки</param>
        /// <param name="mask">Маска</param>
        /// <returns></returns>
        public static bool GetLocks(out byte locks, byte mask)
        {
            if (PM1610Drv_GetLocks(out locks, mask) > 0)
                return true;
            else
                return false;
        }

        public struct CEventData : IComparable
        {
            /// <summary>
            /// Номер события
            /// </summary>
            public int ev_num;

            /// <summary>
            /// Код события
            /// </summary>
            public EVENTTYPE ev_Code;

            /// <summary>
            /// Дата и время события
            /// </summary>
            public DateTime ev_DateTime;

            /// <summary>
            /// Мощность дозы мкЗв/ч
            /// </summary>
            public double ev_Rate;

            /// <summary>
            /// Средняя мощность мкЗв/ч
            /// </summary>
            public double ev_Variation;

            /// <summary>
            /// Доза мкЗв
            /// </summary>
            public double ev_Dose;

            /// <summary>
            /// Время для получения дозы мкЗв
            /// </summary>
            public TimeSpan ev_DoseTime;

            /// <summary>
            /// Широта ddmmmm(m) *10 000 000 = 51566663 => (51*60+56.6663) * 100000
            /// </summary>
            public double ev_Lattitude;

            /// <summary>
            /// Долгота  dddmmmm(m) *10 000 000
            /// </summary>
            public double ev_Longitude;

            /// <summary>
            /// Видимых спутников
            /// </summary>
            public int ev_Satelite;

            /// <summary>
            /// Напряжение питания в мВ
            /// </summary>
            public int ev_Voltage;

            /// <summary>
            /// Температура
            /// </summary>
            public double ev_Temperature;
            public int ev_HistoryType;


            public sbyte ev_Utc;
            public byte ev_Dst;

            /// <summary>
            /// Orders by time and then by ev_num, the same order as CompareByDate. Casting obj
            /// throws if it is null or not a CEventData.
            /// </summary>
            public int CompareTo(object obj)
            {
                CEventData op = (CEventData)obj;
                if (this.ev_DateTime == op.ev_DateTime)
                {
                    if (this.ev_num == op.ev_num)
                        return 0;
                    else if (this.ev_num <= op.ev_num)
                        return -1;
                    else
                        return 1;
                }
                else if (this.ev_DateTime > op.ev_DateTime)
                    return 1;
                else
                    return -1;
            }


        }

        /// <summary>
        /// Native record layout read by PtrToStructure. The field order and types must match the
        /// driver's record. Moving, adding or retyping a field shifts every field after it and
        /// corrupts decoding.
        /// </summary>
        private struct CCEventData
        {
            /// <summary>
            /// Номер события
            /// </summary>
            public int ev_num;

            /// <summary>
            /// Код события
            /// </summary>
            public char ev_Code;


            /// <summary>
            /// In the native record this field sits right after the code and before the time,
            /// unlike in CEventData. Keep this position.
            /// </summary>
            public int ev_HistoryType;
            /// <summary>
            /// Дата и время события
            /// </summary>
            public Int64 ev_DateTime;

            /// <summary>
            /// Мощность дозы мкЗв/ч
            /// </summary>
            public double ev_Rate;

            /// <summary>
            /// Средняя мощность мкЗв/ч
            /// </summary>
            public double ev_Variation;

            /// <summary>
            /// Доза мкЗв
            /// </summary>
            public double ev_Dose;

            /// <summary>
            /// Время для получения дозы мкЗв
            /// </summary>
            public int ev_DoseTime;

            /// <summary>
            /// Широта ddmmmm(m) *10 000 000 = 51566663 => (51*60+56.6663) * 100000
            /// </summary>
            public double ev_Lattitude;

            /// <summary>
            /// Долгота  dddmmmm(m) *10 000 000
            /// </summary>
            public double ev_Longitude;

            /// <summary>
            /// Видимых спутников
            /// </summary>
            public int ev_Satelite;

            /// <summary>
            /// Напряжение питания в мВ
            /// </summary>
            public int ev_Voltage;

            /// <summary>
            /// Температура
            /// </summary>
            public int ev_Temperature;

            public SByte ev_Utc;
            public byte ev_Dst;
        }


        /// <summary>
        /// Типы событий 
        /// </summary>
        public enum EVENTTYPE
        {
            /// <summary>
            /// Включение
            /// </summary>
            DeviceReset,

            /// <summary>
            /// Фоновая запись
            /// </summary>
            Background,

            /// <summary>
            /// Превышен порог 1 мощности дозы
            /// </summary>
            RateAlarm1_Excess,

            /// <summary>
            /// Снижен порог 1 мощности дозы
            /// </summary>
            RateAlarm1_Descent,

            /// <summary>
            /// Превышен порог 2 мощности дозы
            /// </summary>
            RateAlarm2_Excess,

            /// <summary>
            /// Снижен порог 2 мощности дозы
            /// </summary>
            RateAlarm2_Descent,

            /// <summary>
            /// Превышен порог 1 дозы
            /// </summary>
            DoseAlarm1_Excess,

            /// <summary>
            /// Превышен порог 2 дозы
            /// </summary>
            DoseAlarm2_Excess,

            /// <summary>
            /// Установлен порог 1 мощности дозы
            /// </summary>
            SetRateAlarm1,

            /// <summary>
            /// Установлен порог 2 мощносоти дозы
            /// </summary>
            SetRateAlarm2,

            /// <summary>
            /// Установлен порог 1 дозы
            /// </summary>
            SetDoseAlarm1,

            /// <summary>
            /// Установлен порог 2 дозы
            /// </summary>
            SetDoseAlarm2,

            /// <summary>
            /// Установлено время устройства
            /// </summary>
            SetTime,

            /// <summary>
            /// Сброшена доза
            /// </summary>
            ResetDose,

            /// <summary>
            /// Низкое напряжение
            /// </summary>
            LowVoltage,

            /// <summary>
            /// Начало записи по USB
            /// </summary>
            USBStart,

            /// <summary>
            /// Останов записи по USB
            /// </summary>
            USBStop,

            /// <summary>
            /// Historyu стерта
            /// </summary>
            HistoryWipe,

            /// <summary>
            /// Overload rate
            /// </summary>
            OverloadRate,
        };

        /// <summary>
        /// Shifts the time of every record before idx by newTimeDelta. The record at idx and the
        /// ones after it are untouched. An idx of 0 changes nothing.
        /// </summary>
        private static void UpdateHistoryTime(ref List<CEventData> evData, int idx, TimeSpan newTimeDelta)
        {
            for (int i = idx - 1; i >= 0; i--)
            {
                var rec = evData[i];
                rec.ev_DateTime = rec.ev_DateTime + newTimeDelta;
                // CEventData is a struct, so the changed copy must be stored back into the list.
                evData[i] = rec;
            }
        }
        public static void NormalizeHistoryTime(ref List<CEventData> evData)
        {
        }

        /// <summary>
        /// Reads raw history, sorts it by time and then by read order, and merges the records that
        /// share a time through SelectRecords. The return value is only the success of the raw
        /// read. hist_count keeps the raw count, so evData.Count can be smaller than hist_count
        /// afterwards.
        /// </summary>
        public static bool GetHistory(int hist_from, ref int hist_count, out List<CEventData> evData)
        {
            var r = GetHistoryDirect(hist_from, ref hist_count, out evData);
            NormalizeHistoryTime(ref evData);
            // Records with the same time must be next to each other for the grouping loop below to
            // work. Without this sort, one timestamp could produce several groups.
            evData.Sort(CompareByDate);
            // The current time only serves as a starting value for "previous timestamp". If the
            // first record happens to equal it, the record still goes into the empty group, so the
            // result is the same.
            var dt = DateTime.Now;
            var lst = new List<CEventData>();
            var flst = new List<CEventData>();
            for (int i = 0; i < evData.Count; i++)
            {
                var item = evData[i];
                // A change of timestamp closes the current group. The group is flushed before the
                // new record starts the next one.
                if (item.ev_DateTime != dt)
                {
                    if (lst.Count > 0)
                    {
                        flst.AddRange(SelectRecords(lst));
                        lst.Clear();
                    }
                    dt = item.ev_DateTime;
                    lst.Add(item);
                }
                else
                {
                    lst.Add(item);
                }
            }
            // The last group has no following timestamp to close it, so it is flushed here.
            if (lst.Count > 0)
            {
                flst.AddRange(SelectRecords(lst));
            }

            evData = flst;
            return r;
        }
        /// <summary>
        /// Reads up to hist_count records starting at hist_from, without sorting or merging. On
        /// input, hist_count sizes the unmanaged buffer. The driver then sets it to the count
        /// actually returned, and the loop uses that updated value. On failure, an empty list is
        /// returned together with false.
        /// </summary>
        public static bool GetHistoryDirect(int hist_from, ref int hist_count, out List<CEventData> evData)
        {
            evData = new List<CEventData>();
            bool res = false;

            // The buffer holds hist_count native records of CCEventData size. A negative
            // hist_count gives a negative size and throws before the driver is called.
            IntPtr data = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CCEventData)) * hist_count);
            try
            {
                if (PM1610Drv_GetHistory(hist_from, ref hist_count, ref data) > 0)
                {
                    res = true;
                    Type dtType = typeof(CCEventData);
                    int offset = Marshal.SizeOf(dtType);
                    for (int i = 0; i < hist_count; i++)
                    {
                        // Records are packed one after another at the struct size. Address
                        // arithmetic is done in 64 bits so the same code works in 32-bit and
                        // 64-bit processes.
                        IntPtr currentData = new IntPtr(data.ToInt64() + (i * offset));
                        CCEventData ev = (CCEventData)Marshal.PtrToStructure(currentData, typeof(CCEventData));
                        DateTime tt = DateTime.FromFileTimeUtc(ev.ev_DateTime);
                        // ev_num is the index within this read, not a device-side number, so later
                        // tie-breaks follow read order. Rate is divided by 10 and temperature by
                        // 10.0, so raw 12 becomes 1.2 and raw 235 becomes 23.5. Dose time is in
                        // minutes, so 90 becomes 1 h 30 min.
                        var e = new CEventData { ev_num = i, ev_Code = (EVENTTYPE)ev.ev_Code, ev_DateTime = tt, ev_Rate = ev.ev_Rate / 10, ev_Variation = ev.ev_Variation, ev_Dose = ev.ev_Dose, ev_DoseTime = TimeSpan.FromMinutes((double)ev.ev_DoseTime), ev_Voltage = ev.ev_Voltage, ev_Temperature = ev.ev_Temperature / 10.0, ev_HistoryType = ev.ev_HistoryType, ev_Lattitude = ev.ev_Lattitude, ev_Longitude = ev.ev_Longitude, ev_Satelite = ev.ev_Satelite, ev_Utc = ev.ev_Utc, ev_Dst = ev.ev_Dst };
                        evData.Add(e);
                    }
                }
            }
            finally
            {
                // Freed in finally, so the buffer is released even when the driver call or a
                // conversion throws.
                Marshal.FreeHGlobal(data);
            }
            return res;
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_GetHistory(int hist_from, ref int hist_count,
            ref IntPtr evData);

        /// <summary>
        /// Collapses records that share one timestamp into one set. A set of fewer than two records
        /// is returned as it is. Background records are dropped whenever the set holds any other
        /// event. Every record kept gets the highest dose seen in the set. For example, [Background
        /// dose 5, RateAlarm1_Excess dose 3] gives one RateAlarm1_Excess record with dose 5.
        /// </summary>
        private static List<CEventData> SelectRecords(List<CEventData> inRecs)
        {
            var outRecs =  new List<CEventData>();
            if (inRecs.Count < 2) return inRecs;
            // The running maximum starts at 0, so negative doses never raise it.
            double dose=0;
            CEventData bgRec;
            bgRec = new CEventData();
            foreach(var rec in inRecs)
            {
                // The maximum is updated before the Background check, so a Background record that
                // raises the maximum also qualifies as the candidate below.
                if (dose < rec.ev_Dose) dose = rec.ev_Dose;
                if (rec.ev_Code == EVENTTYPE.Background)
                {
                   // A Background record is kept as the candidate only if its dose equals the
                   // maximum so far. A later record with the same maximum replaces an earlier one.
                   // With doses 2 then 4, the record with dose 4 wins.
                   if(dose == rec.ev_Dose) bgRec = rec;
                }
                else
                    outRecs.Add(rec);
            }

            // If the set held only Background records, one survives, but only when its dose is
            // above zero. A set of Background records with all doses 0 yields nothing, so the
            // timestamp vanishes from the result.
            if (outRecs.Count == 0 && bgRec.ev_Dose > 0)
                outRecs.Add(bgRec);

            // The records are structs, so each one is copied out, changed and written back.
            // Changing the copy alone would leave the list unchanged.
            for (int i = 0; i < outRecs.Count; i++)
            {
                var rec = outRecs[i];
                rec.ev_Dose = dose;
                outRecs[i]=rec;
            }

            return outRecs;
        }
        /// <summary>
        /// Tie-breaking on ev_num keeps records with equal time in read order, because List.Sort
        /// itself is not stable.
        /// </summary>
        private static int CompareByDate(CEventData x, CEventData y)
        {
            var r = (x.ev_DateTime.CompareTo(y.ev_DateTime));
            if( r != 0) return r ;
            return x.ev_num.CompareTo(y.ev_num);
        }



        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_ClearHistory();

        /// <summary>
        /// Стереть историю в устройстве
        /// </summary>
        /// <returns></returns>
        public static bool ClearHistory()
        {
            bool res = PM1610Drv_ClearHistory() > 0 ? true : false;
            return res;
        }


        /// <summary>
        /// Определить номер порта первого устройства PM1211
        /// </summary>
        /// <returns></returns>
        public static string GetFirstPort()
        {
            PortDetect pp = new PortDetect("f1ef", "04d8");
            return pp.detectPort();
        }

        [DllImport("PM1211drv.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int PM1610Drv_TurnOff();

        public static bool TurnOff()
        {
            bool res = PM1610Drv_TurnOff() > 0 ? true : false;
            return res;
        }
    }
}
