/*
 * Translates between ParameterId values and the text commands a device understands. A static table
 * maps each id to its keyword. The Make methods append the suffix for a plain command, a query
 * ("?"), an assignment ("="), a braced assignment ("={...}") or a range query ("<>").
 * ParameterValueToString and ParameterValueToObject convert values in each direction according to
 * the id's group. Static helpers convert device time counted in seconds from the start of 1970 in
 * local time. An instance is built from the keyword list a device reports and records which
 * parameters, and which parameter ranges, it supports.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BrabeRen
{
    public class DeviceParameters
    {
        /// <summary>
        /// Boolean parameters travel as "1" for true and "0" for false.
        /// </summary>
        private const string StrOn = "1";
        private const string StrOff = "0";

        /// <summary>
        /// Filled once by the constructor with ids whose keyword appeared in the device list
        /// without a range marker.
        /// </summary>
        public List<ParameterId> ActiveParametersList { get; private set; }
        /// <summary>
        /// Ids whose keyword appeared before a "&lt;" in the device list.
        /// </summary>
        public List<ParameterId> ActiveRangesList { get; private set; }

        /// <summary>
        /// Built once by the static constructor; an id that is not a key here makes the methods
        /// below throw IncorrectFormat or a lookup exception.
        /// </summary>
        private static readonly Dictionary<ParameterId, string> _parametersList;
        public static Dictionary<ParameterId, string> ParametersList
        {
            get { return _parametersList; }
        }

        /// <summary>
        /// Each keyword is distinct even when case is ignored, which GetParameterId and the
        /// instance constructor rely on, since they take the first case-insensitive match.
        /// </summary>
        static DeviceParameters()
        {
            _parametersList = new Dictionary<ParameterId, string>();
            ParametersList[ParameterId.DeleteHistory] = "delete_history";
            ParametersList[ParameterId.StartReadHistory] = "read_history0";
            ParametersList[ParameterId.ContinueReadHistory] = "read_history";
            ParametersList[ParameterId.ResetDose] = "reset_de";
            ParametersList[ParameterId.Id] = "id";
            ParametersList[ParameterId.ActiveParameters] = "tool_kit";
            ParametersList[ParameterId.Version] = "version";
            ParametersList[ParameterId.ModesInfo] = "modes_info";
            ParametersList[ParameterId.ModeMeasurementSettings] = "set_measur";
            ParametersList[ParameterId.ModeMeasurementData] = "data_measur";
            ParametersList[ParameterId.ModeServiceData] = "data_service";
            ParametersList[ParameterId.ModeServiceSettings] = "set_service";
            ParametersList[ParameterId.DoseRateThr1] = "der1";
            ParametersList[ParameterId.DoseRateThr2] = "der2";
            ParametersList[ParameterId.DoseRateOvl] = "ovl";
            ParametersList[ParameterId.DoseThr1] = "de1";
            ParametersList[ParameterId.DoseThr2] = "de2";
            ParametersList[ParameterId.DoseOvl] = "de_ovl";
            ParametersList[ParameterId.Time] = "LongTime";
            ParametersList[ParameterId.HistoryInterval] = "h_int";
            ParametersList[ParameterId.Volume] = "vol";
            ParametersList[ParameterId.SerialNumber] = "sn";
            ParametersList[ParameterId.Vibro] = "vibro";
            ParametersList[ParameterId.LED] = "leds";
            ParametersList[ParameterId.BackInterval] = "back_int";
            ParametersList[ParameterId.HistoryIsLinear] = "h_linear";
            ParametersList[ParameterId.HistoryLength] = "h_quant";
            ParametersList[ParameterId.HistoryDEDelta] = "h_de_int";
            ParametersList[ParameterId.HistoryType] = "h_tag";
            ParametersList[ParameterId.UserName] = "user_name";
            ParametersList[ParameterId.LCD] = "lcd_tag";
            ParametersList[ParameterId.CalibrationDate] = "cal_date";
            ParametersList[ParameterId.MaxDer] = "maxder";
            ParametersList[ParameterId.DeAlert] = "de_alert";
            ParametersList[ParameterId.TimerAlert] = "timer_alert";
            ParametersList[ParameterId.TimeResumptDe] = "time_resumpt_de";
            ParametersList[ParameterId.TimeResumptDer] = "time_resumpt_der";
            ParametersList[ParameterId.TimeSavemem] = "time_savemem";
            ParametersList[ParameterId.DeviceMap] = "device_map";
            ParametersList[ParameterId.Rtf] = "rf";
            ParametersList[ParameterId.Screen] = "screen";
            ParametersList[ParameterId.Lint] = "l_int";
            ParametersList[ParameterId.UserId] = "user_id";
            ParametersList[ParameterId.UserTld] = "user_tld";
            ParametersList[ParameterId.UserOrder] = "user_order";
            ParametersList[ParameterId.UserAccsess] = "user_accsess";
            ParametersList[ParameterId.EnableService] = "en_service";
            ParametersList[ParameterId.DerVal] = "der_val";
            ParametersList[ParameterId.DerPrc] = "der_prc";
            ParametersList[ParameterId.DesVal] = "des_val";
            ParametersList[ParameterId.DesTime] = "des_time";
            ParametersList[ParameterId.MaxDerTime] = "maxtime";
            ParametersList[ParameterId.DefVal] = "def_val";
            ParametersList[ParameterId.Charge] = "charge";
            ParametersList[ParameterId.Error] = "error";
            ParametersList[ParameterId.FirmwareDevice] = "blk";
            ParametersList[ParameterId.StartBootloader] = "start_bootloader";
            ParametersList[ParameterId.StartDevice] = "start_device";
            ParametersList[ParameterId.DetectorCommand] = "det_cmd";
            ParametersList[ParameterId.FactoryStore] = "factory_store";
            ParametersList[ParameterId.FactoryReset] = "factory_reset";
            ParametersList[ParameterId.BatteryType] = "bat_type";
        }

        /// <summary>
        /// Returns a new list on each call with the keywords "id", "blk", "start_bootloader" and
        /// "start_device".
        /// </summary>
        public static IList<string> GetAvalibleBootLoaderCommad()
        {
            return new List<string>
                {
                    ParametersList[ParameterId.Id],
                    ParametersList[ParameterId.FirmwareDevice],
                    ParametersList[ParameterId.StartBootloader],
                    ParametersList[ParameterId.StartDevice]
                };
        }

        /// <summary>
        /// Bare keyword, e.g. ResetDose gives "reset_de".
        /// </summary>
        public static string MakeCommand(ParameterId id)
        {
            if (!ParametersList.ContainsKey(id))
                throw new DeviceExchangeException(ErrorId.IncorrectFormat);

            return ParametersList[id];
        }

        /// <summary>
        /// Query form, e.g. Volume gives "vol?".
        /// </summary>
        public static string MakeParameterRequest(ParameterId id)
        {
            if (!ParametersList.ContainsKey(id))
                throw new DeviceExchangeException(ErrorId.IncorrectFormat);

            return ParametersList[id] + "?";
        }

        /// <summary>
        /// Assignment form, e.g. Volume with a boxed int 5 gives "vol=5"; the boxed type must suit
        /// the id's group or ParameterValueToString throws.
        /// </summary>
        public static string MakeParameterSet(ParameterId id, object value)
        {
            if (!ParametersList.ContainsKey(id))
                throw new DeviceExchangeException(ErrorId.IncorrectFormat);

            return ParametersList[id] + "=" + ParameterValueToString(id, value);
        }

        /// <summary>
        /// Wraps the converted value in braces, e.g. ModeMeasurementSettings with "abc" gives
        /// "set_measur={abc}".
        /// </summary>
        public static string MakeMultiParameterSet(ParameterId id, string value)
        {
            if (!ParametersList.ContainsKey(id))
                throw new DeviceExchangeException(ErrorId.IncorrectFormat);

            return ParametersList[id] + "={" + ParameterValueToString(id, value) + "}";
        }

        /// <summary>
        /// Range query form, e.g. Volume gives "vol&lt;&gt;".
        /// </summary>
        public static string MakeParametersRangesRequest(ParameterId id)
        {
            if (!ParametersList.ContainsKey(id))
                throw new DeviceExchangeException(ErrorId.IncorrectFormat);

            return ParametersList[id] + "<>";
        }

        /// <summary>
        /// For DetectorCommand the value is a CmdDetector; its hex text keeps a trailing space just
        /// before the closing brace.
        /// </summary>
        public static string MakeDetectorCommand(ParameterId id, object value)
        {
            if (!ParametersList.ContainsKey(id))
                throw new DeviceExchangeException(ErrorId.IncorrectFormat);

            return ParametersList[id] + "={" + ParameterValueToString(id, value) + "}";
        }

        /// <summary>
        /// Turns device text into a boxed value whose type depends on the id's group: string,
        /// double, int, uint, ulong or bool. Ids outside these groups, such as command-only
        /// keywords, throw IncorrectFormat. Malformed numbers in the double, int and uint groups
        /// throw the framework's parse exceptions instead.
        /// </summary>
        public static object ParameterValueToObject(ParameterId id, string value)
        {
            if (!ParametersList.ContainsKey(id))
                throw new DeviceExchangeException(ErrorId.IncorrectFormat);

            ulong ul;
            switch (id)
            {
                case ParameterId.UserName:
                case ParameterId.ModeMeasurementSettings:
                case ParameterId.ModeMeasurementData:
                case ParameterId.ModeServiceSettings:
                case ParameterId.ModeServiceData:
                case ParameterId.Version:
                case ParameterId.SerialNumber:
                    // Removes every double-quote character, e.g. the text "abc" including its
                    // quotes becomes abc, undoing the quotes ParameterValueToString adds for
                    // UserName.
                    return value.Replace("\"", "");
                case ParameterId.DoseRateThr1:
                case ParameterId.DoseRateThr2:
                case ParameterId.DoseThr1:
                case ParameterId.DoseThr2:
                case ParameterId.DoseRateOvl:
                case ParameterId.DoseOvl:
                case ParameterId.HistoryDEDelta:
                case ParameterId.MaxDer:
                case ParameterId.DeAlert:
                case ParameterId.DerVal:
                case ParameterId.DesVal:
                case ParameterId.DefVal:
                    // Both separators are mapped to the current culture's decimal separator before
                    // parsing, so "0.5" and "0,5" each give 0.5.
                    return
                        double.Parse(
                            // нужно правильно конвертировать в зависимости от культуры. может приходить и "." и ","
                            value.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator).Replace(",",
                                                                                                                        CultureInfo.
                                                                                                                            CurrentCulture
                                                                                                                            .
                                                                                                                            NumberFormat
                                                                                                                            .
                                                                                                                            NumberDecimalSeparator));
                case ParameterId.Volume:
                case ParameterId.HistoryInterval:
                case ParameterId.BackInterval:
                case ParameterId.HistoryLength:
                case ParameterId.HistoryType:
                case ParameterId.LCD:
                case ParameterId.DeviceMap:
                case ParameterId.Screen:
                case ParameterId.Lint:
                case ParameterId.BatteryType:
                    // Parsed with the current culture; empty or non-numeric text throws
                    // FormatException.
                    return int.Parse(value);
                case ParameterId.Time:
                case ParameterId.CalibrationDate:
                case ParameterId.TimerAlert:
                case ParameterId.TimeResumptDe:
                case ParameterId.TimeResumptDer:
                case ParameterId.TimeSavemem:
                case ParameterId.DerPrc:
                case ParameterId.DesTime:
                case ParameterId.MaxDerTime:
                case ParameterId.Charge:
                case ParameterId.Error:
                    return uint.Parse(value);
                case ParameterId.UserId:
                case ParameterId.UserTld:
                case ParameterId.UserOrder:
                    // A failed parse is not reported: TryParse leaves 0, so bad text yields 0.
                    ulong.TryParse(value, out ul);
                    return ul;
                case ParameterId.Vibro:
                case ParameterId.LED:
                case ParameterId.Rtf:
                case ParameterId.UserAccsess:
                case ParameterId.EnableService:
                    // True only for text equal to "1"; "0", empty or any other text gives false.
                    return String.Compare(value, StrOn, StringComparison.OrdinalIgnoreCase) == 0;
                case ParameterId.HistoryIsLinear:
                    return String.Compare(value, StrOn, StringComparison.OrdinalIgnoreCase) == 0;
                default:
                    throw new DeviceExchangeException(ErrorId.IncorrectFormat);
            }
        }

        /// <summary>
        /// Inverse of ParameterValueToObject for the same groups, plus FirmwareDevice and
        /// DetectorCommand. Each group casts value to its expected boxed type, so passing, say, a
        /// long for an int-group id throws InvalidCastException.
        /// </summary>
        public static string ParameterValueToString(ParameterId id, object value)
        {
            if (!ParametersList.ContainsKey(id)) 
                throw new DeviceExchangeException(ErrorId.IncorrectFormat);

            ulong ul;
            switch (id)
            {
                case ParameterId.ModeMeasurementSettings:
                case ParameterId.ModeMeasurementData:
                case ParameterId.ModeServiceSettings:
                case ParameterId.ModeServiceData:
                case ParameterId.Version:
                case ParameterId.SerialNumber:
                    // Sent without quotes; only UserName is quoted below.
                    return (string) value;
                case ParameterId.UserName:
                    return "\"" + (string)value + "\"";
                case ParameterId.DoseRateThr1:
                case ParameterId.DoseRateThr2:
                case ParameterId.DoseThr1:
                case ParameterId.DoseThr2:
                case ParameterId.DoseRateOvl:
                case ParameterId.DoseOvl:
                case ParameterId.HistoryDEDelta:
                case ParameterId.MaxDer:
                case ParameterId.DeAlert:
                case ParameterId.DerVal:
                case ParameterId.DesVal:
                case ParameterId.DefVal:
                    // нужно правильно конвертировать в зависимости от культуры.
                    // устройство не понимает формата с разделителем тысяч и дробных чисел вида "2e-6"
                    return ((double) value).ToString("F8").Replace(",", ".");
                case ParameterId.Volume:
                case ParameterId.HistoryInterval:
                case ParameterId.BackInterval:
                case ParameterId.HistoryLength:
                case ParameterId.HistoryType:
                case ParameterId.LCD:
                case ParameterId.DeviceMap:
                case ParameterId.Screen:
                case ParameterId.Lint:
                case ParameterId.BatteryType:
                    // Unboxing needs an exact boxed int; e.g. 7 gives "7".
                    return ((int) value).ToString("D");
                case ParameterId.Time:
                case ParameterId.CalibrationDate:
                case ParameterId.TimerAlert:
                case ParameterId.TimeResumptDe:
                case ParameterId.TimeResumptDer:
                case ParameterId.TimeSavemem:
                case ParameterId.DerPrc:
                case ParameterId.DesTime:
                case ParameterId.MaxDerTime:
                case ParameterId.Charge:
                case ParameterId.Error:
                    // Goes through the value's text, so a boxed int 60, a uint 60 or the string
                    // "60" all give "60"; negative or fractional values throw.
                    return (uint.Parse(value.ToString())).ToString("D");
                case ParameterId.UserId:
                case ParameterId.UserTld:
                case ParameterId.UserOrder:
                    // Unparsable text is sent as "0" rather than raising an error.
                    ulong.TryParse(value.ToString(), out ul);
                    return ul.ToString("D");
                case ParameterId.Vibro:
                case ParameterId.LED:
                case ParameterId.Rtf:
                case ParameterId.UserAccsess:
                case ParameterId.EnableService:
                    return (bool)value ? StrOn : StrOff;
                case ParameterId.HistoryIsLinear:
                    return (bool)value ? StrOn : StrOff;
                case ParameterId.FirmwareDevice:
                    // Bytes become upper-case hex pairs separated by spaces inside braces. For
                    // example, 0x01 and 0xAB give "{01 AB}", so MakeParameterSet yields "blk={01
                    // AB}". A value that is not an IList<byte> gives an empty string.
                    var valueList = value as IList<byte>;
                    var response = string.Empty;
                    if (valueList != null)
                    {
                        response = string.Format("{{{0}}}", valueList.Aggregate(string.Empty,
                            (current, data) => String.Format("{0}{1} ", current, data.ToString("X2"))).Trim());
                    }
                    return response;
                case ParameterId.DetectorCommand:
                    // A value that is not a CmdDetector gives an empty string instead of throwing.
                    var valueDetectorCommand = value as BrabeRen.DetectorClasses.CmdDetector;
                    var cmd = string.Empty;
                    if (valueDetectorCommand != null)
                        cmd = valueDetectorCommand.ToString();

                    return cmd;
                default:
                    throw new DeviceExchangeException(ErrorId.IncorrectFormat);
            }
        }

        /// <summary>
        /// Counts seconds from the start of 1970 in local time; one second is 10,000,000 ticks and
        /// the uint is widened to long first, so 86400 gives midnight one day later.
        /// </summary>
        public static DateTime DeviceTimeToDateTime(uint time)
        {
            var start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local);
            var span = new TimeSpan(time*10000000L);
            return start + span;
        }

        /// <summary>
        /// Same start, but each unit is 10 seconds, so 6 gives one minute past the start.
        /// </summary>
        public static DateTime DeviceHistoryTimeToDateTime(uint time)
        {
            var start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local);
            var span = new TimeSpan(time*10*10000000L);
            return start + span;
        }

        /// <summary>
        /// Inverse of DeviceTimeToDateTime in whole seconds; the cast drops the fraction, so a time
        /// 90.7 s after the start gives 90.
        /// </summary>
        public static uint DateTimeToDeviceTime(DateTime current)
        {
            var start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local);
            return (uint)(current - start).TotalSeconds;
        }

        /// <summary>
        /// Case-insensitive reverse lookup, e.g. "VOL" gives Volume; an unknown keyword makes First
        /// throw InvalidOperationException.
        /// </summary>
        public static ParameterId GetParameterId(string text)
        {
            return ParametersList.First(i => string.Equals(i.Value, text, StringComparison.OrdinalIgnoreCase)).Key;
        }

        public static string GetParameterAsText(ParameterId id)
        {
            // Upper-cased keyword, e.g. DerVal gives "DER_VAL", the form OnLineInfo uses as its
            // keys; an id missing from the table throws KeyNotFoundException.
            return ParametersList[id].ToUpper();
        }

        /// <summary>
        /// Sorts each keyword the device reports. An entry with a name before "&lt;", such as one
        /// starting "vol&lt;", adds Volume to ActiveRangesList. A plain entry such as "vol" adds
        /// Volume to ActiveParametersList. Matching ignores case, duplicates are added again, and a
        /// null list throws from the foreach.
        /// </summary>
        public DeviceParameters(IEnumerable<string> list)
        {
            ActiveParametersList = new List<ParameterId>();
            ActiveRangesList = new List<ParameterId>();
            foreach (var item in list)
            {
                try
                {
                    int nPos = item.IndexOf("<", StringComparison.OrdinalIgnoreCase);
                    // nPos > 0 requires a name before the marker; an entry starting with "<" falls
                    // to the else branch and is looked up whole, and since no keyword starts with
                    // "<", it is skipped.
                    if (nPos > 0)
                    {
                        string name = item.Substring(0, nPos);
                        ParameterId currentParam = ParametersList.First(i => string.Compare(i.Value, name, StringComparison.OrdinalIgnoreCase) == 0).Key;
                        ActiveRangesList.Add(currentParam);
                    }
                    else
                    {
                        ParameterId currentParam = ParametersList.First(i => string.Compare(i.Value, item, StringComparison.OrdinalIgnoreCase) == 0).Key;
                        ActiveParametersList.Add(currentParam);
                    }
                }
                catch(Exception)
                {
                    // Unknown keywords make First throw InvalidOperationException and null entries
                    // throw NullReferenceException; both are skipped so one bad entry does not
                    // stop the rest.
                    continue;
                }
            }
        }

        /// <summary>
        /// Linear search of the list, so duplicate entries do not change the answer.
        /// </summary>
        public bool IsActive(ParameterId id)
        {
            return ActiveParametersList.Contains(id);
        }

        public bool IsRangeActive(ParameterId id)
        {
            return ActiveRangesList.Contains(id);
        }

        /// <summary>
        /// Exact case-insensitive match against five type names; any other text, including null,
        /// gives DeviceType.Unknown.
        /// </summary>
        public static DeviceType MakeDeviceType(string strType)
        {
            if (String.Compare(strType, "Gamma", StringComparison.OrdinalIgnoreCase) == 0)
                return DeviceType.Gamma;
            if (String.Compare(strType, "GM-BT", StringComparison.OrdinalIgnoreCase) == 0)
                return DeviceType.GmBt;
            if (String.Compare(strType, "GM-SC", StringComparison.OrdinalIgnoreCase) == 0)
                return DeviceType.GmSc;
            if (String.Compare(strType, "GM-SC-BT", StringComparison.OrdinalIgnoreCase) == 0)
                return DeviceType.GmScBt;
            if (String.Compare(strType, "LOADER", StringComparison.OrdinalIgnoreCase) == 0)
                return DeviceType.LOADER;
            return DeviceType.Unknown;
        }
    }
}
