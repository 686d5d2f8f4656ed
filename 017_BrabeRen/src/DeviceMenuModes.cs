/*
 * Translates between menu mode identifiers and the numbers a particular device uses for them. A
 * static table fixes the text name of each MenuModeId. The constructor uses that table to turn the
 * device's name-to-number pairs into MenuModeTable. Raw text per ParameterId can be set aside with
 * AddUnknown, and MakeSet appends it when it builds the space-separated number list.
 */
using System.Collections.Generic;
using System.Linq;


namespace BrabeRen
{
    public class DeviceMenuModes
    {
        /// <summary>
        /// Shared by all instances; it is filled once in the static constructor and searched by
        /// name without regard to case.
        /// </summary>
        private static readonly Dictionary<MenuModeId, string> _menuModesList = new Dictionary<MenuModeId, string>();
        public static Dictionary<MenuModeId, string> MenuModesList { get { return _menuModesList; } }
        private readonly Dictionary<MenuModeId, int> MenuModeTable;
        private readonly Dictionary<ParameterId, string> UnknownMenuModeTable;

        static DeviceMenuModes()
        {
            MenuModesList[MenuModeId.Access] = "delete_history";
            MenuModesList[MenuModeId.Dose] = "DE";
            MenuModesList[MenuModeId.FullDose] = "FullDE";
            MenuModesList[MenuModeId.DoseReset] = "DEreset";
            MenuModesList[MenuModeId.DoseFirstThreshold] = "DEthr1";
            MenuModesList[MenuModeId.DoseSecondThreshold] = "DEthr2";
            MenuModesList[MenuModeId.DoseRate] = "DER";
            MenuModesList[MenuModeId.MaxDoseRate] = "MaxDER";
            MenuModesList[MenuModeId.DoseRateFirstThreshold] = "DERthr1";
            MenuModesList[MenuModeId.DoseRateSecondThreshold] = "DERthr2";
            MenuModesList[MenuModeId.Timer] = "timer";
            MenuModesList[MenuModeId.MeasTime] = "meastime";
            MenuModesList[MenuModeId.IdNumber] = "IDnumb";
            MenuModesList[MenuModeId.FullName] = "FullName";
            MenuModesList[MenuModeId.TLD] = "TLD";
            MenuModesList[MenuModeId.SerialNumber] = "SerNumb";
            MenuModesList[MenuModeId.CalibrationDate] = "CALdate";
            MenuModesList[MenuModeId.Version] = "version";
            MenuModesList[MenuModeId.OrderNumber] = "OrderNumb";
            MenuModesList[MenuModeId.Access] = "accsess";
            MenuModesList[MenuModeId.HistoryInterval] = "hist_int";
            MenuModesList[MenuModeId.DoseAlert] = "DEalert";
            MenuModesList[MenuModeId.SoundLevel] = "sond_lvl";
            MenuModesList[MenuModeId.Vibro] = "vibro";
            MenuModesList[MenuModeId.Light] = "light";
            MenuModesList[MenuModeId.Time] = "time";
            MenuModesList[MenuModeId.Date] = "date";
            MenuModesList[MenuModeId.Radio] = "radio";
        }

        /// <summary>
        /// A pair is skipped if its name isn't in the static table, its value isn't an integer, or
        /// its identifier is already present, since each of these throws. The table therefore holds
        /// only the entries that converted.
        /// </summary>
        public DeviceMenuModes(Dictionary<string, string> modes)
        {
            UnknownMenuModeTable = new Dictionary<ParameterId, string>();
            MenuModeTable = new Dictionary<MenuModeId, int>();
            foreach (var item in modes)
            {
                try
                {
                    MenuModeTable.Add(GetParameterId(item.Key), int.Parse(item.Value));
                }
                catch (System.Exception)
                {
                }
            }
        }

        /// <summary>
        /// Matching ignores case, so upper-cased names such as those from
        /// DeviceResponse.ToMenuModes still match. An unknown name makes First throw
        /// InvalidOperationException.
        /// </summary>
        public static MenuModeId GetParameterId(string text)
        {
            return MenuModesList.First(i => string.Equals(i.Value, text, System.StringComparison.OrdinalIgnoreCase)).Key;
        }

        /// <summary>
        /// Reverse lookup by device number. If several identifiers share a number, the first in
        /// enumeration order wins, and no match is reported as KeyNotFoundException.
        /// </summary>
        public MenuModeId GetParameterId(int value)
        {
            MenuModeId menuModeId;
            try
            {
                menuModeId = MenuModeTable.First(i => i.Value == value).Key;
            }
            catch (System.Exception)
            {
                throw new KeyNotFoundException();
            }
            return menuModeId;
        }

        public bool IsParameterIdExists(int value)
        {
            return MenuModeTable.ContainsValue(value);
        }

        /// <summary>
        /// Repeated calls for one parameter append with a space, e.g. "7" then "9" gives "7 9".
        /// </summary>
        public void AddUnknown(ParameterId param, string value)
        {
            if (!UnknownMenuModeTable.ContainsKey(param))
                UnknownMenuModeTable.Add(param, value);
            else
                UnknownMenuModeTable[param] += " " + value;
        }

        /// <summary>
        /// Joins each listed mode's device number, then any unknown text for param; e.g. Dose→3,
        /// DoseRate→5 and unknown "7" give "3 5 7". A mode missing from MenuModeTable throws
        /// KeyNotFoundException.
        /// </summary>
        public string MakeSet(ParameterId param, IEnumerable<MenuModeId> list)
        {
            var str = list.Aggregate("", (current, item) => current + (MenuModeTable[item].ToString("D") + " "));
            if (UnknownMenuModeTable.ContainsKey(param))
                str += UnknownMenuModeTable[param];
            return str.Trim();
        }

        public void ClearUnknown(ParameterId id)
        {
            if (UnknownMenuModeTable.ContainsKey(id))
                UnknownMenuModeTable.Remove(id);
        }
    }
}
