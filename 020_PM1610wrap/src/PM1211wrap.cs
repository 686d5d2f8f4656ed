/*
 * Finds the serial ports of USB devices with a given vendor and product ID by reading the Windows
 * registry. PortDetect scans the USB enumeration key, reads PortName under each matching
 * instance's Device Parameters, and adds a COMPort to a shared list. detectPort returns the first
 * of these that CheckPort finds among the SERIALCOMM device map values, or an empty string.
 * GetSubKey opens paths one level at a time.
 */
using System;
using Microsoft.Win32;
namespace PM1610wrap
{
	public class PortDetect
	{
		public PortDetect(string pid, string vid)
		{
			devPID = pid;
			devVID = vid;

		}
		/// <summary>
		/// Every call rescans the registry, so the result reflects the ports present at that
		/// moment.
		/// </summary>
		public string detectPort()
		{
			getAllDevicePorts();
			foreach (COMPort com in AllUSB)
			{
				if (com.CheckPort())
				{
					return com.portName;
				}
			}
			return "";
		}
		public void getAllDevicePorts()
		{
			AllUSB.Clear();

			RegistryKey _ParentKey = COMPort.GetSubKey(Registry.LocalMachine
					, "SYSTEM/CurrentControlSet/Enum/USB");
			if (_ParentKey != null
				 && _ParentKey.SubKeyCount > 0)
			{
				string[] keys = _ParentKey.GetSubKeyNames();
				foreach (string key in keys)
				{
					// This is a case-insensitive substring test, so a VID of "12" also matches a
					// key containing "Vid_1234".
					if (key.IndexOf("Vid_" + devVID, StringComparison.OrdinalIgnoreCase) >= 0
						&& key.IndexOf("Pid_" + devPID, StringComparison.OrdinalIgnoreCase) >= 0)
					{
						RegistryKey csaRootKey = _ParentKey.OpenSubKey(key);
						if (csaRootKey == null) break;
						foreach (string snKey in csaRootKey.GetSubKeyNames())
						{
							RegistryKey paramkKey = csaRootKey.OpenSubKey(snKey).OpenSubKey("Device Parameters");
							if (paramkKey != null && paramkKey.ValueCount > 0)
							{
								String comName = (string)paramkKey.GetValue("PortName");
								if (comName != null)
								{
									COMPort com = new COMPort(comName, devPID, devVID, snKey);
									AllUSB.Add(com);
								}
							}
						}
					}
				}
			}
		}
		public string[] getAllCOMPorts()
		{
			getAllDevicePorts();
			// The array is sized from the list that the previous call just refilled, so it holds
			// one entry per collected port.
			String[] s = new String[AllUSB.Count];
			int i = 0;
			foreach (COMPort com in AllUSB)
			{
				s[i++] = com.portName;
			}
			return s;
		}

		private string devPID;
		private string devVID;
		/// <summary>
		/// Static, so every instance shares one list; each scan clears it first.
		/// </summary>
		private static readonly System.Collections.ArrayList AllUSB = new System.Collections.ArrayList();
	}
	public class COMPort
	{
		public string portName;
		public string description;
		public string pid;
		public string vid;
		public string serial;
		public RegistryKey portKey;

		public COMPort(string name, string pid, string vid, string serial)
		{
			portName = name;
			this.pid=pid;
			this.vid=vid;
			this.serial=serial;

			description = getDescription(name);
		}

		public static string getDescription(string name)
		{
			RegistryKey root = GetSubKey(Registry.LocalMachine
					, "SYSTEM/CurrentControlSet/Services");
			if (root != null)
			{
				// For example, "COM12" loses its trailing digits to become "COM", and then
				// anything up to the last backslash is dropped.
				string name1 = name.TrimEnd("0123456789".ToCharArray());
				name1 = name1.Substring(name1.LastIndexOf('\\') + 1);
				RegistryKey nameKey = GetSubKey(root, name1);
				String desc = nameKey != null ? (string)nameKey.GetValue("DisplayName"):""; 
				return desc;
			}
			return "";
		}
		public static RegistryKey GetSubKey(RegistryKey bk, string st)
		{
			char[] aChar = { '/', '\\' };
			string[] strNames = st.Split(aChar);
			RegistryKey _Key = bk;
			foreach (string s in strNames)
			{
				// Each segment opens relative to the key before it, and the first missing segment
				// makes the whole lookup return null.
				_Key = _Key.OpenSubKey(s);
				if (_Key==null)
				{
					return null;
				}
			}
			return _Key;
		}
		public bool CheckPort()
		{
			RegistryKey Ports = GetSubKey(Registry.LocalMachine
					, "HARDWARE/DEVICEMAP/SERIALCOMM");
			if (Ports != null && Ports.ValueCount > 0)
			{
				String[] valueNames = Ports.GetValueNames();
				foreach (string key in valueNames)
				{
					string s = (string)Ports.GetValue(key);
					// For example, a device map value "com3" matches a portName of "COM3".
					if (s != null && s.Equals(portName, StringComparison.OrdinalIgnoreCase)) return true;
				}
			}
			return false;
		}
	}
}
