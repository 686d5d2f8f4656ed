/*
 * Converts between the device's text protocol and typed values. Parameter names from the device
 * are matched to DeviceParamName without regard to case, and a switch on the name parses each
 * value string into a string, int, bool, unit code or double; a second switch with the same
 * grouping turns typed values back into device strings. Menu modes map to single-bit codes, device
 * type strings map to DeviceType, and device times are whole seconds counted from the Unix epoch
 * in UTC. History bytes are cut into fixed 32-byte records, and online readings are parsed from
 * key/value pairs into nullable fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Globalization;

namespace PM1904Library {
    /// <summary>
    /// Each member must have an entry in DeviceParameters and a case in both MakeParamValueByName
    /// switches, or it can be neither looked up nor converted.
    /// </summary>
    public enum DeviceParamName { 
        SN,
        HistoryInterval,
        HistoryLength,
        DoseRateThr1,
        DoseRateThr2,
        DoseThr1,
        DoseThr2,
        HiVoltage,
        ArgA,
        ArgC,
        OvlThr,
        CoeffDoseRate,
        OwnBkg,
        ObjBkg,
        Sound,
        Volume,
        Vibro,
        Leds,
        DisplayLightLength,
        Units,
        Sigma,
        SearchMode,
        CalibrationTime,
        AutoCalibrationBkg,
        AutoCalibrationState,
        AutoCalibrationDelay,
        OvlDoseThr,
        HistoryLinear
    };

    internal static class DataConverter {
        /// <summary>
        /// The codes are single bits (1, 2, 4 … 0x80) and are unrelated to the MenuMode numeric
        /// values: DoseRateMeasurement is 1 as an enum member but 4 as a device code, so a mode
        /// must be translated here and never cast.
        /// </summary>
        static readonly Dictionary<MenuMode, ushort> DeviceMenu = new Dictionary<MenuMode, ushort> {
            {MenuMode.DoseMeasurement, 1},
            {MenuMode.DoseThresholds, 2},
            {MenuMode.DoseRateMeasurement, 4},
            {MenuMode.DoseRateThresholds, 8},
            {MenuMode.Search, 0x10},
            {MenuMode.DoseClear, 0x20},
            {MenuMode.SigmaChange, 0x40},
            {MenuMode.NoDoseRateStat, 0x80}
        };

        #region параметры
        /// <summary>
        /// конвертация в имя параметра
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string ParamTxtName(DeviceParamName name) {
            // Throws KeyNotFoundException for a value outside the enum, since the indexer is used
            // rather than TryGetValue.
            return DeviceParameters[name];
        }

        /// <summary>
        /// The reverse lookup in ParamName scans these values, so each text name must stay unique,
        /// even when case is ignored.
        /// </summary>
        static readonly Dictionary<DeviceParamName, string> DeviceParameters = new Dictionary<DeviceParamName, string> { 
            {DeviceParamName.SN, "sn"},
            {DeviceParamName.HistoryInterval, "h_int"},
            {DeviceParamName.HistoryLength, "h_quant"},
            {DeviceParamName.DoseRateThr1, "der1"},
            {DeviceParamName.DoseRateThr2, "der2"},
            {DeviceParamName.DoseThr1, "de1"},
            {DeviceParamName.DoseThr2, "de2"},
            {DeviceParamName.HiVoltage, "khv"},
            {DeviceParamName.ArgA, "arga"},
            {DeviceParamName.ArgC, "argc"},
            {DeviceParamName.OvlThr, "ovl"},
            {DeviceParamName.OvlDoseThr, "de_ovl"},
            {DeviceParamName.CoeffDoseRate, "kder"},
            {DeviceParamName.OwnBkg, "ownbgr"},
            {DeviceParamName.ObjBkg, "objbgr"},
            {DeviceParamName.Sound, "sound"},
            {DeviceParamName.Volume, "vol"},
            {DeviceParamName.Vibro, "vibro"},
            {DeviceParamName.HistoryLinear, "h_linear"},
            {DeviceParamName.Leds, "leds"},
            {DeviceParamName.DisplayLightLength, "l_int"},
            {DeviceParamName.Units, "units"},
            {DeviceParamName.Sigma, "sigma"},
            {DeviceParamName.SearchMode, "dersrch"},
            {DeviceParamName.CalibrationTime, "caltime"},
            {DeviceParamName.AutoCalibrationBkg, "autocalbgr"},
            {DeviceParamName.AutoCalibrationState, "autocal"},
            {DeviceParamName.AutoCalibrationDelay, "autocaldelay"}
        };

        /// <summary>
        /// конвертация из текстового имени параметра
        /// </summary>
        /// <param name="txt">имя параметра от устройства</param>
        /// <returns></returns>
        private static DeviceParamName ParamName(string txt) {
            // A linear, case-insensitive scan that returns the first match, so "SN" and "sn" both
            // give DeviceParamName.SN.
            foreach (var prm in DeviceParameters.Where(prm => string.Compare(prm.Value, txt, StringComparison.OrdinalIgnoreCase) == 0)) {
                return prm.Key;
            }
            // An unknown name aborts FillParams or FillParamsRange partway, and entries already
            // written to prms stay there.
            throw new KeyNotFoundException();
        }

        /// <summary>
        /// заполнить параметры из строковых значений
        /// </summary>
        /// <param name="stringParams">параметры от устройства</param>
        /// <param name="prms">возвращаемые параметры</param>
        public static void FillParams(Dictionary<string, string> stringParams, ref Dictionary<DeviceParamName, object> prms) {
            // prms is only changed in place and must already exist; a later duplicate name
            // overwrites the earlier value through the indexer.
            foreach (var param in stringParams) {
                var name = ParamName(param.Key);
                // param.Value is a string, so overload resolution picks the private
                // string-to-object MakeParamValueByName, not the public object-to-string one.
                prms[name] = MakeParamValueByName(name, param.Value);
            }
        }

        /// <summary>
        /// Raw text bounds from the device, before they are parsed into DeviceParamRange.
        /// </summary>
        public struct DeviceParamStrRange {
            public string Lo;
            public string Hi;
        }

        /// <summary>
        /// заполнить параметры с диапознатом значений из строковых значений
        /// </summary>
        /// <param name="stringParamsRange">параметры от устройства с диапазонами</param>
        /// <param name="prms">возвращаемые параметры</param>
        public static void FillParamsRange(Dictionary<string, DeviceParamStrRange> stringParamsRange, ref Dictionary<DeviceParamName, DeviceParamRange> prms) {
            foreach (var param in stringParamsRange) {
                var name = ParamName(param.Key);
                // Both bounds go through the same per-name parser, so Lo and Hi always share the
                // parameter's type, e.g. two doubles for DoseThr1.
                prms[name] = new DeviceParamRange {Lo = MakeParamValueByName(name, param.Value.Lo), Hi = MakeParamValueByName(name, param.Value.Hi)};
            }
        }

        /// <summary>
        /// создать значение из полученной строки
        /// </summary>
        /// <param name="name">имя параметра</param>
        /// <param name="value">строковая переменная</param>
        /// <returns></returns>
        private static object MakeParamValueByName(DeviceParamName name, string value) {
            switch (name) {
                case DeviceParamName.SN:
                    return value;

                case DeviceParamName.HistoryInterval:
                case DeviceParamName.HistoryLength:
                case DeviceParamName.HiVoltage:
                case DeviceParamName.Volume:
                case DeviceParamName.DisplayLightLength:
                case DeviceParamName.Sigma:
                case DeviceParamName.CalibrationTime:
                case DeviceParamName.AutoCalibrationState:
                case DeviceParamName.AutoCalibrationDelay:
                    // int.Parse uses the current culture and throws FormatException or
                    // OverflowException on bad text, and nothing here catches it.
                    return int.Parse(value);

                case DeviceParamName.Sound:
                case DeviceParamName.Vibro:
                case DeviceParamName.Leds:
                case DeviceParamName.SearchMode:
                case DeviceParamName.HistoryLinear:
                    // The device text keeps its double quotes, so the expected strings are
                    // "\"on\"" and "\"off\"".
                    return MakeBoolValue(value);

                case DeviceParamName.Units:
                    return MakeUnitValue(value);

                case DeviceParamName.DoseRateThr1:
                case DeviceParamName.DoseRateThr2:
                case DeviceParamName.DoseThr1:
                case DeviceParamName.DoseThr2:
                case DeviceParamName.ArgA:
                case DeviceParamName.ArgC:
                case DeviceParamName.OvlThr:
                case DeviceParamName.CoeffDoseRate:
                case DeviceParamName.OwnBkg:
                case DeviceParamName.ObjBkg:
                case DeviceParamName.AutoCalibrationBkg:
                case DeviceParamName.OvlDoseThr:
                    return MakeDoubleValue(value);
            }
            // Each of the 28 enum members has a case above, so only a value cast from outside the
            // enum reaches this line and comes back as the raw string.
            return value;
        }

        private static bool MakeBoolValue(string strValue) {
            if (string.Compare(strValue, "\"on\"", StringComparison.OrdinalIgnoreCase) == 0) {
                return true;
            }
            if (string.Compare(strValue, "\"off\"", StringComparison.OrdinalIgnoreCase) == 0) {
                return false;
            }
            // Any other text, including an unquoted on or off, is treated as a malformed device
            // reply.
            throw new DeviceExceptions.DeviceResponseException();
        }

        /// <summary>
        /// Maps the quoted unit name to the integer code that MakeValueFromUnit expects back:
        /// "\"Sv\"" gives 0 and "\"R\"" gives 1.
        /// </summary>
        private static int MakeUnitValue(string strValue) {
            if (string.Compare(strValue, "\"Sv\"", StringComparison.OrdinalIgnoreCase) == 0) {
                return 0; // Зв
            }
            if (string.Compare(strValue, "\"R\"", StringComparison.OrdinalIgnoreCase) == 0) {
                return 1; // Р
            }
            throw new DeviceExceptions.DeviceResponseException();
        }

        private static double MakeDoubleValue(string strValue) {
            // учесть, что "." и "," - есть понятие культуры и зарег.настроек
            string strVal = strValue;
            // The device always sends "." as its decimal point, but double.Parse reads the current
            // culture, so the point is swapped for the local separator first.
            string localDecSep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            if (string.Compare(localDecSep, ".", StringComparison.OrdinalIgnoreCase) != 0) { // если числовая локаль компов другая
                // With a culture whose separator is ",", "0.25" becomes "0,25" and parses to 0.25.
                strVal = strVal.Replace(@".", @localDecSep); // избежать выброса исключения разделителей
            }
            // Throws FormatException when the text is not a number after the swap.
            return double.Parse(strVal);
        }

        /// <summary>
        /// Produces the quoted form that MakeBoolValue accepts, so the two round-trip.
        /// </summary>
        private static string MakeValueFromBool(bool value) {
            if (value == false) {
                return "\"off\"";
            }
            return "\"on\"";
        }

        /// <summary>
        /// Any non-zero code is written as roentgen, so 1 and 5 both give "\"R\"" while only 0
        /// gives sieverts.
        /// </summary>
        private static string MakeValueFromUnit(int value) {
            if (value != 0) {
                return "\"R\"";
            }
            return "\"Sv\"";
        }

        private static string MakeValueFromDouble(double value) {
            // Fixed nine decimals, e.g. 0.25 gives "0.250000000"; smaller fractions are rounded to
            // 1e-9.
            string strVal = value.ToString("F9");
            string localDecSep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            if (string.Compare(localDecSep, ".", StringComparison.OrdinalIgnoreCase) != 0) { // если числовая локаль компов другая
                // Undoes the culture's separator so the device always receives "." (for example
                // "0,250000000" becomes "0.250000000").
                strVal = strVal.Replace(localDecSep, @"."); // избежать выброса исключения разделителей
            }
            return strVal;
        }

        /// <summary>
        /// создание строки из значения переменной (по имени параметра)
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string MakeParamValueByName(DeviceParamName name, object value) {
            // The value's boxed type must match the group exactly: (int) or (double) unboxing of,
            // for example, a boxed long or int throws InvalidCastException.
            switch (name) {
                case DeviceParamName.SN:
                    return value.ToString();

                case DeviceParamName.HistoryInterval:
                case DeviceParamName.HistoryLength:
                case DeviceParamName.HiVoltage:
                case DeviceParamName.Volume:
                case DeviceParamName.DisplayLightLength:
                case DeviceParamName.Sigma:
                case DeviceParamName.CalibrationTime:
                case DeviceParamName.AutoCalibrationState:
                case DeviceParamName.AutoCalibrationDelay:
                    // "D" writes a plain integer with no group separators, e.g. 1200 gives "1200".
                    return ((int)value).ToString("D");

                case DeviceParamName.Sound:
                case DeviceParamName.Vibro:
                case DeviceParamName.Leds:
                case DeviceParamName.SearchMode:
                case DeviceParamName.HistoryLinear:
                    return MakeValueFromBool((bool)value);

                case DeviceParamName.Units:
                    return MakeValueFromUnit((int)value);

                case DeviceParamName.DoseRateThr1:
                case DeviceParamName.DoseRateThr2:
                case DeviceParamName.DoseThr1:
                case DeviceParamName.DoseThr2:
                case DeviceParamName.ArgA:
                case DeviceParamName.ArgC:
                case DeviceParamName.OvlThr:
                case DeviceParamName.CoeffDoseRate:
                case DeviceParamName.OwnBkg:
                case DeviceParamName.ObjBkg:
                case DeviceParamName.AutoCalibrationBkg:
                case DeviceParamName.OvlDoseThr:
                    return MakeValueFromDouble((double)value);
            }
            // Reached only for names outside the enum, like the fallback in the parsing overload.
            return value.ToString();
        }
        #endregion
        #region menu
        /// <summary>
        /// Throws KeyNotFoundException for a mode missing from DeviceMenu.
        /// </summary>
        public static ushort CodeMenu(MenuMode menu) {
            return DeviceMenu[menu];
        }

        /// <summary>
        /// Only an exact single-code value matches, so a combined value such as 3 (1 | 2) throws
        /// KeyNotFoundException rather than picking a mode.
        /// </summary>
        public static MenuMode DecodeMenu(ushort val) {
            foreach (var mnu in DeviceMenu.Where(mnu => mnu.Value == val)) {
                return mnu.Key;
            }
            throw new KeyNotFoundException();
        }
        #endregion
        #region device type

        /// <summary>
        /// Exact, case-insensitive comparisons; "gm-sc" gives GM_Sc, and any other text, null
        /// included, gives Unknown rather than throwing.
        /// </summary>
        public static DeviceType MakeDeviceType(string strType) {
            if (string.Compare(strType, "GM", StringComparison.OrdinalIgnoreCase) == 0) {
                return DeviceType.GM;
            }
            if (string.Compare(strType, "GM-SC", StringComparison.OrdinalIgnoreCase) == 0) {
                return DeviceType.GM_Sc;
            }
            if (string.Compare(strType, "LOADER", StringComparison.OrdinalIgnoreCase) == 0) {
                return DeviceType.LOADER;
            }
            return DeviceType.Unknown;
        }
        #endregion

        /// <summary>
        /// перевратить прибор времни в обычное
        /// </summary>
        /// <param name="strTime">время прибора</param>
        /// <returns></returns>
        public static DateTime MakeTimeFromDeviceTime(string strTime) {
            // Device time is whole seconds since the Unix epoch in UTC; the result is shifted to
            // the computer's local zone.
            var gtime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // One second is 10,000,000 ticks, so "3600" becomes a TimeSpan of one hour after the
            // epoch; long.Parse throws on non-numeric text.
            var delta = new TimeSpan(long.Parse(strTime)*10000000L);
            return (gtime + delta).ToLocalTime(); // часовой пояс считается в прибор времени
        }
        /// <summary>
        /// перевратить прибор времни в обычное
        /// </summary>
        /// <param name="uTime">время прибора</param>
        /// <returns></returns>
        private static DateTime MakeTimeFromDeviceTime(long uTime) {
            // Same conversion as the string overload, used for the raw UInt32 time field of
            // history records.
            var gtime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var delta = new TimeSpan(uTime*10000000L);
            return (gtime + delta).ToLocalTime(); // часовой пояс считается в прибор времени
        }

        /// <summary>
        /// сделать время для устройства
        /// </summary>
        /// <param name="current"></param>
        /// <returns></returns>
        public static long MakeDeviceTime(DateTime current) {
            var gtime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // ToUniversalTime treats a value of kind Unspecified as local, and the cast drops
            // fractional seconds, e.g. 1.9 s after the epoch gives 1.
            return (long)(current.ToUniversalTime() - gtime).TotalSeconds;
        }

        /// <summary>
        /// Each 32-byte record holds: number (UInt32, offset 0), time in epoch seconds (UInt32, 4),
        /// event code character (8), info byte (9), state (UInt16, 10), battery (UInt16, 12), zone
        /// offset (Int16, 14), dose rate (Single, 16), dose (Double, 20) and dose time (UInt32,
        /// 28); BitConverter reads in the machine's byte order.
        /// </summary>
        public static IEnumerable<HistoryEvent> MakeHistoryEvents(IEnumerable<byte> buffer) {
            var bytes = buffer.ToArray();
            const int stLen = 32; // размер 1 записи
            // Less than one full record gives null rather than an empty list, so callers must
            // check for null.
            if (bytes.Length < stLen) {
                return null;
            }
            var events = new List<HistoryEvent>();
            // Trailing bytes that do not fill a record are ignored: 70 bytes give records at 0 and
            // 32, and the loop stops since 64 exceeds 38.
            for (int ix = 0; ix <= bytes.Length - stLen; ix += stLen) {
                var evt = new HistoryEvent {
                    Number = BitConverter.ToUInt32(bytes, ix),
                    Info = bytes[ix + 9],
                    Time = MakeTimeFromDeviceTime(BitConverter.ToUInt32(bytes, ix + 4)),
                    State = BitConverter.ToUInt16(bytes, ix + 10),
                    bat = BitConverter.ToUInt16(bytes, ix + 12),
                    t_zone = BitConverter.ToInt16(bytes, ix + 14),
                    DoseRate = BitConverter.ToSingle(bytes, ix + 16),
                    Dose = BitConverter.ToDouble(bytes, ix + 20),
                    DoseTime = BitConverter.ToUInt32(bytes, ix + 28)
                };
                try {
                    // The code byte is read as a character, such as 'A' for Alarm.
                    evt.Code = MakeHistoryEventCode((char) bytes[ix + 8]);
                }
                catch (KeyNotFoundException) {
                    // A record with an unknown code is skipped entirely, so the result can be
                    // shorter than the number of records and event numbers may have gaps.
                    continue;
                }
                events.Add(evt);
            }
            return events;
        }

        /// <summary>
        /// Case matters: 'G' and 'g', 'D' and 'd', 'O' and 'o' give different events.
        /// </summary>
        private static HistoryEventCode MakeHistoryEventCode(char code) {
            switch (code) {
                case '0':
                    return HistoryEventCode.Off;
                case '1':
                    return HistoryEventCode.On;
                case 'C':
                    return HistoryEventCode.Calibration;
                case 'F':
                    return HistoryEventCode.Backround;
                case 'A':
                    return HistoryEventCode.Alarm;
                case 'G':
                    return HistoryEventCode.DoseRateThreshold1;
                case 'g':
                    return HistoryEventCode.DoseRateThreshold2;
                case 'O':
                    return HistoryEventCode.DoseRateOvl;
                case 'D':
                    return HistoryEventCode.DoseThreshold1;
                case 'd':
                    return HistoryEventCode.DoseThreshold2;
                case 'o':
                    return HistoryEventCode.DoseOvl;
                case 'R':
                    return HistoryEventCode.DoseReset;
                case 'S':
                    return HistoryEventCode.Sigma;
                case 's':
                    return HistoryEventCode.Sound;
                case 'v':
                    return HistoryEventCode.Vibro;
                case 'h':
                    return HistoryEventCode.Mode;
                case 'b':
                    return HistoryEventCode.Battery;
            }
            // Signals MakeHistoryEvents to drop the record.
            throw new KeyNotFoundException();
        }

        /// <summary>
        /// разбор online параметров, полученных из коммандной строки
        /// </summary>
        /// <param name="parameters">разбираемые параметры</param>
        public static OnLineInfo MakeOnLineInfo(Dictionary<string, string> parameters) {
            // A key that is absent leaves its nullable field null, the same as a value that fails
            // to parse.
            var info = new OnLineInfo();
            if (parameters.ContainsKey("BDG")) {
                try {
                    // Expects "value~number", e.g. "0.15~12" gives Value 0.15 and Additional 12.
                    var rex = new Regex(@"^(?<val>\S*)~(?<add>\w*)\s*", RegexOptions.IgnoreCase);
                    Match resultMatch = rex.Match(parameters["BDG"]);
                    info.SearchValue = new MeasuredValue {
                        Value = MakeDoubleValue(resultMatch.Result(@"${val}")),
                        Additional = uint.Parse(resultMatch.Result(@"${add}"))
                    };
                }
                catch {
                    // Any failure while matching or parsing, not only a bad number, ends here and
                    // leaves no reading.
                    info.SearchValue = null;
                }
            }
            if (parameters.ContainsKey("DER")) {
                try {
                    var rex = new Regex(@"^(?<val>\S*)~(?<add>\w*)\s*", RegexOptions.IgnoreCase);
                    Match resultMatch = rex.Match(parameters["DER"]);
                    info.DoseRateValue = new MeasuredValue {
                        Value = MakeDoubleValue(resultMatch.Result(@"${val}")),
                        Additional = uint.Parse(resultMatch.Result(@"${add}"))
                    };
                }
                catch {
                    info.DoseRateValue = null;
                }
            }
            if (parameters.ContainsKey("DE")) {
                try {
                    // Unlike the BDG and DER patterns, this one has no "^" anchor, so a match may
                    // start anywhere in the string.
                    var rex = new Regex(@"(?<val>\S*)~(?<add>\w*)\s*", RegexOptions.IgnoreCase);
                    Match resultMatch = rex.Match(parameters["DE"]);
                    info.DoseValue = new MeasuredValue {
                        Value = MakeDoubleValue(resultMatch.Result(@"${val}")),
                        Additional = uint.Parse(resultMatch.Result(@"${add}"))
                    };
                }
                catch {
                    info.DoseValue = null;
                }
            }
            if (parameters.ContainsKey("CHARGE")) {
                try {
                    // Battery charge is a plain integer; text that does not parse leaves nBattery
                    // null.
                    info.nBattery = int.Parse(parameters["CHARGE"]);
                }
                catch {
                    info.nBattery = null;
                }
            }
            return info;
        }
    }
}
