/*
 * Wraps a single PM1605Library exchange in static methods that find a connected dosimeter, read
 * and write its parameters, clock, dose and history, and close it. GetDeviceID must run first. It
 * stores the first connected serial in the shared field serial, which every later device call
 * passes to the library. The command object cmd is rebuilt by GetDeviceVersion,
 * GetDeviceParameters, SetDeviceParameters and ReadParamsRanges. The time, dose and history
 * methods reuse whatever cmd was last built, so one of those four has to be called before them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.IO.Ports;
using PM1605Library;
using Microsoft.Win32;
using PM1605wrap;
using Polimaster.DimUnits;

namespace PM1605wrap
{
    public class DeviceDrv
    {
        #region RawExchange

        // The one exchange of the library; InitPort checks a port and sets the same instance.
        private static PM1605Library.IDeviceExchange _exchange = PM1605Library.DeviceExchange.GetInstance();
        /// <summary>
        /// Shared command object; it stays null until one of the four methods that build it has
        /// run.
        /// </summary>
        private static IPM1605Cmd cmd;
        /// <summary>
        /// Serial of the device in use, set by GetDeviceID and passed by every command method; it
        /// is empty when no device was found.
        /// </summary>
        public static string serial;
        
        #endregion
        /// <summary>
        /// Returns true only if wportName matches, ignoring case, a value under the SERIALCOMM
        /// registry key whose value name contains usbser. Both outcomes are raised as exceptions,
        /// so the catch block alone closes the keys and returns rc.
        /// </summary>
        public static bool InitPort(string wportName, uint br)
        {
            bool rc = false;
            RegistryKey comKey = null;
            try
            {
                 comKey = Registry.LocalMachine.OpenSubKey("HARDWARE\\DEVICEMAP\\SERIALCOMM");
                 // Only value names mentioning usbser in either of the two spellings are kept, and
                 // the port names compared below are read from their values.
                 var regValNames = from line in comKey.GetValueNames() where line.Contains("usbser") || line.Contains("USBSER") select line;
                 var valNames = from line in regValNames            select (string) comKey.GetValue(line);
                 var exist = from strValue in valNames where String.Compare(wportName, strValue, StringComparison.OrdinalIgnoreCase)==0 select strValue;
                 if (exist.Any())
                 {
                     _exchange = PM1605Library.DeviceExchange.GetInstance();
                     rc = true;
                     throw new Exception();
                 }
                 throw new Exception();
            }
            catch
            {
                Registry.LocalMachine.Close();
                if (comKey != null) comKey.Close();
                return rc;
            }
        }

        /// <summary>
        /// Takes the first serial reported by FindConnected, so with several devices connected the
        /// others are ignored. id is that serial parsed as an int, and Convert.ToInt32 throws if
        /// the serial is not numeric.
        /// </summary>
        public static bool GetDeviceID(out int id)
        {
            serial = "";
                List<string> devices = _exchange.FindConnected();
                if (devices.Count == 0)
                {
                    id = 0;
                    return false;
                }

                serial = devices[0];
                id = Convert.ToInt32(serial);
                return true;    
        }

        public static void ClosePort()
        {
            _exchange.Close(serial);
        }

        public static bool GetDeviceVersion(out string str_ver)
        {
            cmd = new PM1605Cmd(_exchange);
            string ver = cmd.GetDeviceVersion(serial);
            // Only the text before the first space is kept; a version string without spaces is
            // returned whole.
            string[] vers = ver.Split(' ');
            str_ver = vers[0];
            return (str_ver != null);
        }

        public static bool GetManufactureDate(out Nullable<DateTime> man_date)
        { man_date = null; return true;}

        public static Dictionary<byte,object>GetDeviceParameters(IEnumerable<byte> keys)
        {
            cmd = new PM1605Cmd(_exchange);
            // Byte keys are cast to DeviceParamName, and the library fills the null values through
            // the ref parameter. A repeated key in keys makes ToDictionary throw before the device
            // is asked.
            var reqParams = keys.ToDictionary(key => (PM1605Library.DeviceParamName)key, key => (object)null);
            cmd.GetDeviceParams(serial, ref reqParams);
            Dictionary<byte, object> paramsCorrect = new Dictionary<byte, object>();
            foreach (var v in reqParams)
            {
                paramsCorrect.Add((byte)v.Key, v.Value); 
            }
            return paramsCorrect;
        }

        public static void SetDeviceParameters (Dictionary<byte, object> parameters) 
        {
            cmd = new PM1605Cmd(_exchange);
            var reqParams = new Dictionary<PM1605Library.DeviceParamName, object>();
            foreach (var v in parameters)
            {
               // Enum casts do not validate, so each byte must already match a DeviceParamName
               // value the library accepts.
               reqParams.Add((DeviceParamName)v.Key, v.Value);
            }
            cmd.SetDeviceParams(serial, reqParams);
        }
        
        public static Dictionary<DeviceParamName, DeviceParamRange>  ReadParamsRanges()
        {
            cmd = new PM1605Cmd(_exchange);
            // Only these four thresholds are requested, and each range starts as a default
            // DeviceParamRange.
            Dictionary<DeviceParamName, DeviceParamRange> dict = new Dictionary<DeviceParamName, DeviceParamRange>()
            {
                {DeviceParamName.DoseRateThr1, new DeviceParamRange()},
                {DeviceParamName.DoseRateThr2, new DeviceParamRange()},
                {DeviceParamName.DoseThr1, new DeviceParamRange()},
                {DeviceParamName.DoseThr2, new DeviceParamRange()}
            };
            try
            {
                // A device in its loader is not asked, so the default ranges above come back
                // unchanged. Any exception is written to the console and turned into a null
                // result.
                if(!cmd.IsDeviceInLoader(serial))      
                    cmd.GetDeviceParamsRange(serial, ref dict);
                return dict;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                return null;
            }
        }

        public static bool SetDeviceTime(DateTime dev_time)
        {
            cmd.SetDeviceTime(serial, dev_time);
            return true;
        }

        public static bool GetDeviceTime(out DateTime dev_time)
        {
            dev_time = cmd.GetDeviceTime(serial);
            return true;
        }

        public static bool GetDose(out double curr_dose, out TimeSpan dose_time)
        {
            // A null DoseValue means no dose was reported; both outputs are then zero and the
            // method returns false.
            var onLineInfo = cmd.GetOnLineInfo(serial);
            if (onLineInfo.DoseValue != null)
            {
                // The reading is taken as dose_uS and converted to dose_uR, and its Additional
                // field is read as a tick count for dose_time.
                UnitValue Dose = Converter.CONVERT(new UnitValue(onLineInfo.DoseValue.Value.Value,UnitCode.dose_uS),UnitCode.dose_uR);
                curr_dose = Dose.Value;
                dose_time = TimeSpan.FromTicks((long)onLineInfo.DoseValue.Value.Additional);
            }
            else
            {
                curr_dose = 0.0;
                dose_time = new TimeSpan(0);
                return false;
            }
            return true;
        }

        public static bool ResetDose()
        {
            try
            {
                // A failure is reported as false instead of being thrown, unlike the time and
                // history calls.
                cmd.ClearAccumulatedDose(serial);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
      
        public static bool GetHistory(out IEnumerable<HistoryEvent> evData)
        {
            evData = cmd.GetHistory(serial);
            return true;
        }

        public static bool ClearHistory()
        {
            cmd.DeleteHistory(serial);
            return true;
        }

        public static string GetFirstPort()
        {
            // Inside PortDetect the first argument becomes the PID and the second the VID; the
            // result is the first matching live port, or an empty string.
            var detect = new PortDetect("08b9", "2047");
            return detect.DetectPort();
        }
        
        public static bool TurnOff()
        {
            return true;// Не поддерживается
        }


        /// <summary>
        /// Members take implicit values from 0, so DeviceReset is 0, Background 1 and OnInstrument,
        /// the thirty-third member, 32; inserting or reordering members shifts every later number.
        /// </summary>
        public enum EVENTTYPE : int
        {
            DeviceReset,
            Background,
            RateAlarm1_Excess,
            RateAlarm1_Descent,
            RateAlarm2_Excess,
            RateAlarm2_Descent,
            DoseAlarm1_Excess,
            DoseAlarm2_Excess,
            ManualStatisticsReset,
            AutomaticStatisticsReset,
            SetTime,
            SetHistoryMode,
            SetRateAlarm1,
            SetRateAlarm2,
            SetDoseAlarm1,
            SetDoseAlarm2,
            ResetDose,
            ResetTotalDose,
            LowVoltage,
            USBStart,
            USBStop,
            ChargeStart,
            ChargeStop,
            LowTemperature,
            HighTemperature,
            HVMalfunction,
            DetectorMalfunction,
            HistoryWipe,
            OverloadRate,
            OverloadDose,
            UserRequest,
            OffInstrument,
            OnInstrument
        };

    }
}
