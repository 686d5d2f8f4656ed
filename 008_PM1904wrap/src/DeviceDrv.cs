/*
 * Wraps a PM1904 dosimeter library behind static methods that find the device, read and set its
 * parameters, time, dose and history, and locate its serial port through the Windows registry.
 * GetDeviceID must run first, because it stores the serial number of the first connected device in
 * the shared static field serial, which every later command passes to the library. Each command
 * builds a fresh PM1904Cmd over the shared DeviceExchange instance. PortDetect scans the USB
 * enumeration keys for subkeys that match a vendor and product id, makes a COMPort for each
 * PortName it finds, and keeps the ones also listed under SERIALCOMM.
 */
using System;
using System.Collections.Generic;
using PM1904Library;
using Polimaster.DimUnits;
using System.Linq;
using Microsoft.Win32;



namespace PM1904wrap
{
    public class DeviceDrv
    {

        const UInt32 devVID = 0x10C4;
        /// <summary>
        /// Product id passed to the USB search in InitPort(); GetFirstPort passes the same ids as
        /// hex strings without the 0x prefix.
        /// </summary>
        const UInt32 devPID = 0x8737;
      
        /// <summary>
        /// Members take implicit values from 0 in declared order, so DeviceReset is 0 and
        /// OnInstrument, the 33rd member, is 32.
        /// </summary>
        public enum EVENTTYPE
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
        }


        /// <summary>
        /// Assigned only by InitPort(string, uint) when the requested port is found.
        /// </summary>
        private static PM1904Library.IDeviceExchange _exchange = null;
        /// <summary>
        /// Replaced with a new command object by each device method before use, so no call depends
        /// on an earlier one's instance.
        /// </summary>
        private static PM1904Library.IPM1904Cmd cmd = null;
        /// <summary>
        /// Set by GetDeviceID and sent with every device command and with ClosePort; it stays empty
        /// until GetDeviceID finds a device.
        /// </summary>
        public static string serial;


        /// <summary>
        /// Returns true only if wportName matches, ignoring case, a SERIALCOMM value whose value
        /// name contains usbser or USBSER. For example, "com3" matches a value "COM3".
        /// </summary>
        public static bool InitPort(string wportName, uint br)
        {
            bool retval=false;

            RegistryKey comKey = null;
          
            try
            {
                comKey = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DEVICEMAP\SERIALCOMM");
                // The query is lazy, so GetValue runs during the Any below while comKey is still
                // open.
                IEnumerable<string> strValues = comKey.GetValueNames().Where(line => line.Contains("usbser") || line.Contains("USBSER"))
                    .Select(line => (string)comKey.GetValue(line));

                if (strValues.Any(strValue => string.Compare(wportName, strValue, StringComparison.OrdinalIgnoreCase) == 0))
                {
                    _exchange = PM1904Library.DeviceExchange.GetInstance();

                    retval = true;
                    // Both outcomes throw so that control always ends in the catch block, which
                    // closes the keys; retval has already been set, so the match result survives.
                    throw new Exception();
                }
                throw new Exception();
            }
            catch
            {
                Registry.LocalMachine.Close();
                if (comKey!=null) comKey.Close();
            }
            return retval;


            
        }


        /// <summary>
        /// Asks the USB layer for connected devices whose id is in the list, which holds only the
        /// product id, and treats a count of 0 as no device.
        /// </summary>
        public static bool InitPort()
        {
            List<UInt32> vids_pid = new List<UInt32>();
            vids_pid.Add(devPID);
            UInt32 res = DeviceExchange._exchangeUSBExpress.FindConnected(vids_pid);
            if (res == 0) return false;
            return true;
        }


        /// <summary>
        /// Picks the first serial the library reports and also returns it as an integer;
        /// Convert.ToInt32 throws FormatException if the serial is not all digits.
        /// </summary>
        public static bool GetDeviceID(out int id)
        {
            serial = "";
            List<string> list_serials = DeviceExchange.GetInstance().FindConnected();
            if (list_serials.Count == 0)
            {
                id = 0;
                return false;
            }

            // set device serial
            serial = list_serials[0];
            id = Convert.ToInt32(serial);
            return true;
            
        }

        public static void ClosePort()
        {
            DeviceExchange.GetInstance().Close(serial);
        }


        /// <summary>
        /// Returns the first space-separated token of the version string. Split always yields at
        /// least one element, so the result is true whenever the device call returns.
        /// </summary>
        public static bool GetDeviceVersion(out string str_ver)
        {
            cmd = new PM1904Library.PM1904Cmd(PM1904Library.DeviceExchange.GetInstance());
            string dev_ver = cmd.GetDeviceVersion(serial);
            var ver = dev_ver.Split(' ');
            str_ver = ver[0];

            return str_ver != null;
        }

        /// <summary>
        /// Looks for the token "date:" in the version string and parses the next three tokens,
        /// joined with spaces, under en-US rules.
        /// </summary>
        public static bool GetManufactureDate(out DateTime? man_date)
        {
            cmd = new PM1904Library.PM1904Cmd(PM1904Library.DeviceExchange.GetInstance());
            string dev_ver = cmd.GetDeviceVersion(serial);
            var ver = dev_ver.Split(' ');

            for (int i = 0; i < ver.Count(); i++)
            {
                if (ver[i] == "date:")
                {
                    var usCulture = new System.Globalization.CultureInfo("en-US");
                    try
                    {
                        // If fewer than three tokens follow "date:", the index access throws
                        // inside this try, so man_date becomes null just as for an unparsable
                        // date.
                        var mandate = Convert.ToDateTime(ver[i + 1] + " " + ver[i + 2] + " " + ver[i + 3], usCulture);
                        man_date = mandate;
                    }
                    catch (Exception)
                    {
                        man_date = null;
                    }
                    return true;
                }
            }
            man_date = null;
            // True is returned even when no date token exists; callers must check man_date for
            // null.
            return true;
        }


        /// <summary>
        /// Each byte is cast straight to DeviceParamName, so the bytes must be the enum's numeric
        /// values. Duplicate keys make ToDictionary throw ArgumentException before the device is
        /// queried.
        /// </summary>
        public static Dictionary<byte,object> GetDeviceParameters(IEnumerable<byte> keys)
        {
         
            cmd = new PM1904Library.PM1904Cmd(PM1904Library.DeviceExchange.GetInstance());
            // The parameters asked for by their byte keys are requested. The device fills in the
            // values through the ref dictionary.
            var full_params = keys.ToDictionary(key => (DeviceParamName)key, key => (object)null);

            cmd.GetDeviceParams(serial, ref full_params);
            var retDictionary = new Dictionary<byte, object>();
            foreach (var param in full_params)
            {
                // Converts the enum keys back to bytes so that callers see the same keys they
                // passed in.
                retDictionary.Add((byte)param.Key, param.Value);
                
            }
            return retDictionary;
         }


        /// <summary>
        /// Keys are cast to DeviceParamName without checking them, and all entries are sent to the
        /// device in one call.
        /// </summary>
        public static void SetDeviceParameters(Dictionary<byte,object> parameters)
       {
            cmd = new PM1904Library.PM1904Cmd(PM1904Library.DeviceExchange.GetInstance());
            var params_set = new Dictionary<DeviceParamName, object>();

            foreach (var param in parameters)
            {
                params_set.Add((DeviceParamName)param.Key, param.Value);
            }
        cmd.SetDeviceParams(serial, params_set);
        }
        /// <summary>
        /// Asks only for the two dose-rate and two dose thresholds. If the device is in its loader,
        /// the default ranges are returned unfilled; any exception prints its message and yields
        /// null.
        /// </summary>
        public static Dictionary<DeviceParamName, DeviceParamRange> ReadParamsRanges()
        {
            cmd = new PM1904Library.PM1904Cmd(PM1904Library.DeviceExchange.GetInstance());
           var params_range = new Dictionary<DeviceParamName, DeviceParamRange>(){
                {DeviceParamName.DoseRateThr1, new DeviceParamRange()},
                {DeviceParamName.DoseRateThr2, new DeviceParamRange()},
                {DeviceParamName.DoseThr1, new DeviceParamRange()},
                {DeviceParamName.DoseThr2, new DeviceParamRange()}};
            try
            {
                if (!cmd.IsDeviceInLoader(serial))
                {
                    cmd.GetDeviceParamsRange(serial, ref params_range);
                   }
                return params_range;
            }
            catch (Exception ex)
            {

                Console.WriteLine(ex.Message);
                return null;
            }
        }

        #region Device Functions

        #region Time

        public static bool SetDeviceTime(DateTime dev_time)
        {
            cmd = new PM1904Library.PM1904Cmd(PM1904Library.DeviceExchange.GetInstance());
            cmd.SetDeviceTime(serial, (DateTime)dev_time);
          
            return true;
        }



        public static bool GetDeviceTime(out DateTime dev_time)
        {
            cmd = new PM1904Library.PM1904Cmd(PM1904Library.DeviceExchange.GetInstance());
            dev_time = cmd.GetDeviceTime(serial);
            return true;
        }

        #endregion // Time

        #region Doses

        public static bool GetDose(out double curr_dose, out TimeSpan dose_time)
        {
            cmd = new PM1904Library.PM1904Cmd(PM1904Library.DeviceExchange.GetInstance());
            // One online query supplies both the dose value and its accumulation time.
            OnLineInfo dose_info = cmd.GetOnLineInfo(serial);

            // getting dose and convert to needed unit
            if (dose_info.DoseValue != null)
            {
                // Converts from the unit code koef_urem_in_uzv to micro_zivert and keeps only the
                // numeric value.
                curr_dose = Polimaster.DimUnits.Converter.CONVERT(
                    new UnitValue(dose_info.DoseValue.Value.Value, UnitCode.koef_urem_in_uzv), UnitCode.micro_zivert).Value;
                // The Additional field is taken as a tick count, so 10,000,000 becomes a
                // one-second TimeSpan.
                dose_time = TimeSpan.FromTicks((long)dose_info.DoseValue.Value.Additional);
            }
            else
            {
                curr_dose = 0;
                dose_time = new TimeSpan(0);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Any exception from the library is turned into false rather than passed on.
        /// </summary>
        public static bool ResetDose()
        {
            try
            {
                cmd = new PM1904Library.PM1904Cmd(PM1904Library.DeviceExchange.GetInstance());
                cmd.ClearAccumulatedDose(serial);
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }


        #endregion // Doses

        #region History

        /// <summary>
        /// Returns whatever sequence the library gives for the stored serial, so enumerating it may
        /// still run library code.
        /// </summary>
        public static bool GetHistory(out IEnumerable<HistoryEvent> evData)
        {
            cmd = new PM1904Library.PM1904Cmd(PM1904Library.DeviceExchange.GetInstance());
            evData = cmd.GetHistory(serial);
            return true;
        }


        public static bool ClearHistory()
        {
            cmd = new PM1904Library.PM1904Cmd(PM1904Library.DeviceExchange.GetInstance());
            cmd.DeleteHistory(serial);
            return true;
        }

        #endregion // History

        #endregion // Device Functions

        /// <summary>
        /// Looks up the port by the same ids as devPID and devVID, given as hex text, and returns
        /// "" when none is found.
        /// </summary>
        public static string GetFirstPort()
        {
            var device = new PortDetect("8737", "10c4");
            var port_device = device.DetectPort();
            return port_device;

        }
      
        public static bool TurnOff()
        {
            return true;
        }
    }
 
    /// <summary>
    /// The id fields and the port list are static, so creating a PortDetect changes the ids that
    /// every instance and the static GET_ALL_DEVICE_PORTS use.
    /// </summary>
    public class PortDetect
    {

        static string _DEV_PID;
        static string _DEV_VID;
        static readonly System.Collections.ArrayList _ALL_USB = new System.Collections.ArrayList();
        public PortDetect(string pid, string vid)
        {
            _DEV_PID = pid;
            _DEV_VID = vid;
        }

        /// <summary>
        /// Rebuilds the port list and then returns the first port in registry enumeration order
        /// whose name also appears in SERIALCOMM.
        /// </summary>
        public string DetectPort()
        {
            GET_ALL_DEVICE_PORTS();
      
            foreach (COMPort usb in _ALL_USB)
            {
                if (usb.CheckPort())
                {
                    return usb.portName;


                }
            }
            return "";
           
        }


        /// <summary>
        /// Enum key names look like VID_xxxx&amp;PID_yyyy. Each instance subkey of a matching key
        /// that has a Device Parameters\PortName value adds one COMPort, with the instance key name
        /// stored as its serial.
        /// </summary>
        public static void GET_ALL_DEVICE_PORTS()
        {


            // The list is cleared on every call, so ports that have since disappeared from the
            // registry drop out.
            _ALL_USB.Clear();
            RegistryKey _USB = COMPort.GetSubKey(Registry.LocalMachine, @"SYSTEM/CurrentControlSet/Enum/USB");



            if (_USB != null && _USB.SubKeyCount > 0)
            {
                string[] keys = _USB.GetSubKeyNames();
                foreach (string item in keys)
                {
                    if (item.IndexOf("Vid_" + _DEV_VID, StringComparison.OrdinalIgnoreCase) >= 0 &&
                        item.IndexOf("Pid_" + _DEV_PID, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        var deviceKey = _USB.OpenSubKey(item);
                        // A matching key that cannot be opened ends the whole scan, and later
                        // matching keys are skipped.
                        if (deviceKey == null) break;
                        foreach (string itm in deviceKey.GetSubKeyNames())
                        {
                            var parametersKey = deviceKey.OpenSubKey(itm).OpenSubKey(@"Device Parameters");
                            if (parametersKey != null && parametersKey.ValueCount > 0)
                            {
                                string pname = (string)parametersKey.GetValue("PortName");
                                if (pname != null)
                                {
                                    COMPort port = new COMPort(pname, _DEV_PID, _DEV_VID, itm);
                                    _ALL_USB.Add(port);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the port names of every matching USB instance, whether or not SERIALCOMM lists
        /// them.
        /// </summary>
        public string[] GetAllCOMPorts()
        {
            GET_ALL_DEVICE_PORTS();
            string[] names = new string[_ALL_USB.Count];
            int i = 0;

            foreach (COMPort usb in _ALL_USB)
            {
                names[i++] = usb.portName;
            }
            return names;
        }
    }
    

    public class COMPort
    {
        public COMPort(string name, string pid, string vid, string serial)
        {
            this.portName = name;
            this.pid = pid;
            this.vid = vid;
            this.serial = serial;
            description = COMPort.getDescription(name);

        }

        /// <summary>
        /// Removes trailing digits and anything up to the last backslash to get a service name,
        /// then returns that service's DisplayName. For example, "COM3" becomes "COM", which is
        /// looked up under Services. It returns "" if the Services key is missing.
        /// </summary>
        public static string getDescription(string name)
        {
            var _root = COMPort.GetSubKey(Registry.LocalMachine, @"SYSTEM/CurrentControlSet/Services");
            if (_root != null)
            {
                string _name = name.TrimEnd("0123456789".ToCharArray());
                _name = _name.Substring(_name.LastIndexOf('\\') + 1);
                var _key = COMPort.GetSubKey(_root, _name);
                var _val = _key != null ? (string)_key.GetValue("DisplayName") : "";
                return _val;
            }
            return "";

        }


        /// <summary>
        /// Splits the path on either slash and opens each part in turn from bk, returning null as
        /// soon as one part is missing, so paths may use / in place of \.
        /// </summary>
        public static RegistryKey GetSubKey(RegistryKey bk, string st)
        {
            char[] delim = { '/', '\\' };
            string[] sections = st.Split(delim);
            RegistryKey _bk = bk;
            foreach (string _item in sections)
            {
                _bk = _bk.OpenSubKey(_item);
                if (_bk == null) return null;
            }
            return _bk;
        }

        /// <summary>
        /// Compares each SERIALCOMM value with portName by exact, case-sensitive string equality.
        /// </summary>
        public bool CheckPort()
        {
            var regkey = COMPort.GetSubKey(Registry.LocalMachine,
                @"HARDWARE/DEVICEMAP/SERIALCOMM");
            if (regkey != null && regkey.ValueCount > 0)
            {
                var kvpNames = regkey.GetValueNames();
                foreach (string kvpName in kvpNames)
                {
                    string val = (string)regkey.GetValue(kvpName);
                    if (val == portName)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public string description;
        public string pid;
        public string serial;
        public string portName;
        public RegistryKey portKey;
        public string vid;
       
     
    }

}
