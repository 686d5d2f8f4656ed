/*
 * Names the single-character type codes of history records. Codes that differ only in case stand
 * for different types, such as 'C' and 'c'. Owned tells whether a string is exactly one of fifteen
 * of these codes, compared case-sensitively: "C" and "c" return true, while "a", "u", "CC", an
 * empty string or null return false.
 */
using System;

namespace PM1703MO1_wrap
{
	public struct HistoryTypeBt
	{
		public const Char CALIBRATION = 'C';
		public const Char CALIBRATION_DER = 'c';
		public const Char BACKGROUND = 'F';
		public const Char BACKGROUND_DER = 'f';
		public const Char ALARM_GAMMA = 'A';
		public const Char alarm_gamma = 'a'; 
		public const Char ALARM_NEUTRON = 'N';
		public const Char alarm_neutron = 'n'; 
		public const Char DEV_OFF = '0';
		public const Char DEV_ON = '1';
		public const Char ALARM_CHANGE = 's';
		public const Char SIGMA_CHANGE = 'S';
		public const Char SIGMA_NEUTRON_CHANGE = 'I';
		public const Char vibro_change = 'V';
		public const Char VIBRO_CHANGE = 'v';
		public const Char SOUND_CHANGE = 'u';
		public const Char sound_change = 'U';

		public static Boolean Owned(String val)
		{
			if (val == CALIBRATION.ToString()
                || val == CALIBRATION_DER.ToString()
                || val == BACKGROUND.ToString()
                || val == ALARM_GAMMA.ToString()
				|| val == ALARM_NEUTRON.ToString()
				|| val == DEV_OFF.ToString()
				|| val == DEV_ON.ToString()
				|| val == ALARM_CHANGE.ToString()
				|| val == SIGMA_CHANGE.ToString()
				|| val == VIBRO_CHANGE.ToString()
				|| val == SIGMA_NEUTRON_CHANGE.ToString()
                || val == alarm_neutron.ToString()
                || val == BACKGROUND_DER.ToString()
                || val == vibro_change.ToString()
                || val == sound_change.ToString()
                )
				return true;

			return false;
		}
	}
}
