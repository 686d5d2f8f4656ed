/*
 * Finds serial ports of USB devices by scanning the registry's USB enumeration for key names
 * carrying a given VID and PID, then reading each instance's PortName. GET_ALL_DEVICE_PORTS
 * rebuilds the static list _ALL_USB, which DetectPort and GetAllCOMPorts then read. The list is
 * therefore shared by all PortDetect instances and reflects the last scan. Each found port becomes
 * a COMPort, whose CheckPort confirms that the name is currently listed under SERIALCOMM.
 */
using System;
using System.Collections;
using Microsoft.Win32;

namespace PM1605wrap
{
    public class PortDetect
    {
        /// <summary>
        /// Parameter order is pid then vid, and both are matched only as text inside registry key
        /// names.
        /// </summary>
        public PortDetect(string pid, string vid)
        {
            _DEV_PID = pid;
            _DEV_VID = vid;
        }

        public string DetectPort()
        {
            GET_ALL_DEVICE_PORTS();
            foreach (COMPort v in _ALL_USB)
            {
                // A port is returned only if it also appears in SERIALCOMM at this moment; the
                // first such port in scan order wins.
                if (v.CheckPort()) return v.portName;
            }
            return "";
        }

        /// <summary>
        /// Fills the shared static _ALL_USB with the ports that match this instance's PID and VID.
        /// </summary>
        public void GET_ALL_DEVICE_PORTS()
        {
            _ALL_USB.Clear();
            RegistryKey bk = COMPort.GetSubKey(
                Registry.LocalMachine,
                @"SYSTEM/CurrentControlSet/Enum/USB");
            if ((bk != null) && (bk.SubKeyCount > 0))
            {
                String[] bns = bk.GetSubKeyNames();
                foreach (string s in bns)
                {
                    // This is a case-insensitive substring test, so vid 1234 matches any key name
                    // containing Vid_1234, VID_1234 or vid_1234.
                    if ((s.IndexOf("Vid_" + _DEV_VID, StringComparison.OrdinalIgnoreCase) >= 0)
                        && (s.IndexOf("Pid_" + _DEV_PID, StringComparison.OrdinalIgnoreCase) >= 0)
                        )
                    {
                        RegistryKey sb = bk.OpenSubKey(s);
                        // A key that fails to open ends the scan of all remaining device keys, not
                        // just this one.
                        if (sb == null) break;
                        foreach (string sbk in sb.GetSubKeyNames())
                        {
                            RegistryKey obj = sb.OpenSubKey(sbk).OpenSubKey("Device Parameters");
                            if ((obj != null) && (obj.ValueCount > 0))
                            {
                                var name = (string)obj.GetValue("PortName");
                                // Instances whose Device Parameters lack a PortName value are
                                // skipped.
                                if (name != null)
                                {
                                    var port = new COMPort(name, _DEV_PID, _DEV_VID, sbk);
                                    _ALL_USB.Add(port);
                                } //собираем
                            }
                        }
                    }

                }
            }

            
        }

        public string[] GetAllCOMPorts()
        {
            GET_ALL_DEVICE_PORTS();
            // The array is sized from the fresh scan, so it holds exactly one name per collected
            // port, in scan order.
            var comPorts = new string[_ALL_USB.Count];
            var i = 0;
            foreach (COMPort v in _ALL_USB)
            {
                comPorts[i] = v.portName;
                i++;
            }
            return comPorts;
        }

        #region Private data members

        /// <summary>
        /// Because this list is static, every PortDetect shares it, and each scan clears what
        /// another instance found.
        /// </summary>
        private static readonly ArrayList _ALL_USB = new ArrayList();
        private string _DEV_PID;
        private string _DEV_VID;

        #endregion
    }

    public class COMPort
    {
        #region Public data members

        public string description;
        public string pid;
        public RegistryKey portKey;
        public string portName;
        public string serial;
        public string vid;

        #endregion

        #region Public methods

        public COMPort(string name, string pid, string vid, string serial)
        {
            portName = name;
            this.pid = pid;
            this.vid = vid;
            this.serial = serial;
            // The description is looked up in the registry once, when the port object is built.
            description = getDescription(name);
        }

        public static string getDescription(string name)
        {
            RegistryKey bk = GetSubKey(
                Registry.LocalMachine,
                @"SYSTEM/CurrentControlSet/Services");
            if (bk != null)
            {
                // For example, \Device\USBSER000 loses its trailing digits to become
                // \Device\USBSER, then everything up to the last backslash to become USBSER. That
                // name is then looked up under Services for a DisplayName, with an empty string
                // when absent.
                string rootName = name.TrimEnd("0123456789".ToCharArray()); //имя без последних цифр
                rootName = rootName.Substring(rootName.LastIndexOf('\\') + 1);
                RegistryKey bns = GetSubKey(bk, rootName);
                String s = bns != null ? (string) bns.GetValue("DisplayName") : "";
                return s;
            }
            return "";
        }

        public static RegistryKey GetSubKey(RegistryKey bk, string st)
        {
            char[] charSeparators = {'/', '\\'};
            // Both / and \ split the path, so callers may use either style. One level is opened
            // per segment, and null is returned at the first missing level.
            String[] a = st.Split(charSeparators);
            RegistryKey rk = bk;
            foreach (string s in a)
            {
                rk = rk.OpenSubKey(s);
                if (rk == null)
                    return null;
            }
            return rk;
        }

        public bool CheckPort()
        {
            RegistryKey bk = GetSubKey(
                Registry.LocalMachine,
                @"HARDWARE/DEVICEMAP/SERIALCOMM");
            if ((bk != null) && (bk.ValueCount > 0))
            {
                String[] bns = bk.GetValueNames();
                foreach (string s in bns)
                {
                    String nam = (string) bk.GetValue(s); //сравниваем имена
                    // Comparison is exact and case-sensitive, unlike the case-insensitive match in
                    // DeviceDrv.InitPort.
                    if (nam == portName)
                        return true;
                }
            }
            return false;
        }

        #endregion
    }
}
