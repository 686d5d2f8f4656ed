/*
 * Parses a device's text reply into upper-cased NAME=VALUE parameters on construction, and throws
 * at once if the reply carries an ERR parameter. The To... methods then read the same Text in
 * other shapes: brace-enclosed bodies, hex word lists, ranges, menu mode numbers, or a binary
 * command response through DetectorExchange.ParseFromAnswer. Any other failure in the constructor
 * leaves the parameter table null, and the methods that check it report IncorrectFormat.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using BrabeRen.DetectorClasses;

namespace BrabeRen
{
    public class DeviceResponse
    {
        public readonly string ErrorMessage;
        public string Text { get; private set; }
        private readonly Dictionary<string, string> _parameters;

        public DeviceResponse(string text)
        {
            ErrorMessage = string.Empty;
            Text = text;
            try
            {
                // Errors reported by the device surface as DeviceExchangeException and are
                // rethrown below. Any other failure, such as null text, leaves _parameters null
                // instead.
                _parameters = MakeParameters(Text);                         
                if (!_parameters.ContainsKey("ERR"))
                    return;

                ErrorMessage = _parameters["ERR"];
                // An error text containing VERS is reported as a version mismatch, and any other
                // ERR value as a response error.
                if (ErrorMessage.ToUpper().Contains("VERS"))
                    throw new DeviceExchangeException(ErrorId.VersionError);
                throw new DeviceExchangeException(ErrorId.DeviceResponseError);
            }
            catch (DeviceExchangeException)
            {
                throw;
            }
            catch (Exception)
            {
                _parameters = null;
            }
        }

        /// <summary>
        /// Names and values are trimmed and upper-cased. A repeated name gets the match index
        /// appended, e.g. "A=1 B=2 A=3" gives A, B and A2.
        /// </summary>
        private static Dictionary<string, string> MakeParameters(string text)
        {
            var result = new Dictionary<string, string>();
            var regex = new Regex(@"\b(?<paramname>\w*)=(?<paramval>\S*)", RegexOptions.IgnoreCase);                
            var matches = regex.Matches(text);
            for (var i = 0; i < matches.Count; i++)
            {
                var key = matches[i].Result("${paramname}").Trim().ToUpper();
                if (result.ContainsKey(key))
                    key += i.ToString("D");
                result[key] = matches[i].Result("${paramval}").Trim().ToUpper();
            }
            return result;
        }

        public Dictionary<string, string> ToParameters()
        {
            if (_parameters == null)
                throw new DeviceExchangeException(ErrorId.IncorrectFormat);
            return _parameters;
        }

        public Dictionary<string, string> ToBlkParameters()
        {
            if (_parameters == null)
                throw new DeviceExchangeException(ErrorId.IncorrectFormat);
            // Parses only the pairs between the first '{' and the first '}' of the text.
            var body = GetMultidataBody(Text);
            return MakeParameters(body);
        }

        public CmdResponse ToCmdResponse()
        {
            var cmdResponse = DetectorExchange.ParseFromAnswer(Text);
            if (cmdResponse == null || !cmdResponse.IsParsed)
                throw new DeviceExchangeException(ErrorId.DeviceResponseError);
            return cmdResponse;
        }

        public IEnumerable<string> ToActiveParametersList()
        {
            try
            {
                // Only a reply that holds the active-parameters name and nothing else is accepted.
                // A null table also ends up as IncorrectFormat through the catch.
                if (_parameters.Count != 1 || !_parameters.ContainsKey(DeviceParameters.GetParameterAsText(ParameterId.ActiveParameters)))
                    throw new Exception();
                var body = GetMultidataBody(Text);
                var regex = new Regex(@"\b\S+", RegexOptions.IgnoreCase);
                var matches = regex.Matches(body);
                var list = new List<string>();
                for (var i = 0; i < matches.Count; i++)
                    list.Add(matches[i].Value);
                return list;
            }
            catch (Exception)
            {
                throw new DeviceExchangeException(ErrorId.IncorrectFormat);
            }
        }

        public Dictionary<string, DeviceParamRange> ToRanges()
        {
            try
            {
                var list = new Dictionary<string, DeviceParamRange>();
                foreach (var p in _parameters)
                {
                    // Each value must be a lo~hi pair wrapped in one character on each side, e.g.
                    // "[0~100]" gives Lo "0" and Hi "100". Anything shorter or without '~' is
                    // reported as IncorrectFormat.
                    var nums = p.Value.Substring(1, p.Value.Length - 2).Split('~');
                    list.Add(p.Key, new DeviceParamRange() { Lo = nums[0], Hi = nums[1] });
                }
                return list;
            }
            catch (Exception)
            {
                throw new DeviceExchangeException(ErrorId.IncorrectFormat);
            }
        }

        public IEnumerable<byte> ToHistoryList()
        {
            try
            {
                var history = ToBlkParameters();
                if (history.Count != 1 || !history.ContainsKey("BLK"))
                    throw new Exception();
                // The top-level pairs are cut out first. Each space-separated hex word then
                // becomes four bytes in BitConverter order, e.g. "0x0000002A" gives 2A 00 00 00 on
                // a little-endian machine.
                var data = RemoveParameters(Text);
                var list = new List<byte>();
                var listData = data.Split(' ');
                foreach (var item in listData)
                {
                    try
                    {
                        // 0xFFFFFFFF or END ends the list. Tokens that fail to parse, such as
                        // empty strings from double spaces, are skipped.
                        if (string.Compare(item, "0xffffffff", StringComparison.OrdinalIgnoreCase) == 0 ||
                            string.Compare(item, "end", StringComparison.OrdinalIgnoreCase) == 0)
                            break;
                        list.AddRange(BitConverter.GetBytes(uint.Parse(item.ToLower().Replace("0x", ""), NumberStyles.HexNumber)));
                    }
                    catch (Exception)
                    {
                    }
                }
                return list;
            }
            catch (Exception)
            {
                throw new DeviceExchangeException(ErrorId.IncorrectFormat);
            }
        }

        public Dictionary<string, string> ToMenuModes()
        {
            string body;
            try
            {
                if (_parameters.Count != 1 || !_parameters.ContainsKey(DeviceParameters.GetParameterAsText(ParameterId.ModesInfo)))
                    throw new Exception();
                body = GetMultidataBody(Text);
            }
            catch (Exception)
            {
                throw new DeviceExchangeException(ErrorId.IncorrectFormat);
            }
            // Entries look like "DE"=3, with the name in double quotes. Names are upper-cased, and
            // a repeated name makes Add throw outside the try.
            var regex = new Regex("\"(?<paramname>\\S+)\"=(?<paramval>\\d+)", RegexOptions.IgnoreCase);
            var matches = regex.Matches(body);
            var menuModeTable = new Dictionary<string, string>();
            for (var i = 0; i < matches.Count; i++)
                menuModeTable.Add(matches[i].Result("${paramname}").Trim().ToUpper(),
                                                     matches[i].Result("${paramval}").Trim().ToUpper());
            return menuModeTable;
        }

        public IEnumerable<string> ToMultidataList()
        {
            // Splits on single spaces, so consecutive spaces give empty strings.
            var body = GetMultidataBody(Text);
            return body.Split(' ');
        }

        public OnLineInfo ToOnLineInfo()
        {
            return new OnLineInfo(_parameters);
        }

        private string RemoveParameters(string text)
        {
            // Works on the upper-cased text because the stored keys and values are upper-cased
            // too, so the Replace patterns match.
            return _parameters.Aggregate(text.ToUpper(), (current, p) => current.Replace(p.Key + "=" + p.Value, " ")).Trim();
        }

        private static string GetMultidataBody(string text)
        {
            // Uses the first '{' and the first '}', so a nested block ends at its first closing
            // brace. Missing braces, or a '}' before the '{', raise IncorrectFormat.
            var ind1 = text.IndexOf('{');
            var ind2 = text.IndexOf('}');
            if (ind1 < 0 || ind2 <= ind1)
                throw new DeviceExchangeException(ErrorId.IncorrectFormat);
            return text.Substring(ind1 + 1, ind2 - ind1 - 1).Trim();
        }
    }
}
