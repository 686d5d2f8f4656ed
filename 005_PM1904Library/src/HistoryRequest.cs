/*
 * Reads the device event history one block per call, keeping the exchange open between calls. Each
 * Send issues read_history0 on the first call or read_history otherwise, checks the reply header,
 * turns the hex words into bytes and passes them to DataConverter.MakeHistoryEvents. The _end
 * flag, set by " END" in the reply or a 0xffffffff word, makes later calls return null until a
 * call with bFirst clears it.
 */
namespace PM1904Library {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Collections;
    using DeviceExceptions;
    using CmdDevice;

    /// <summary>
    /// Получение записей истории
    /// </summary>
    class HistoryRequest : DataRequest {
        /// <summary>
        /// Shared across calls to Send.
        /// </summary>
        private bool _end;

        public HistoryRequest(IDeviceExchange exchange, string serial) : base(exchange, serial) {
            _end = false;
        }

        /// <summary>
        /// nBlk stays 0 whenever null is returned before the block number is parsed.
        /// </summary>
        public IEnumerable<HistoryEvent> Send(bool bFirst, ref int nNeededBlk, out int nBlk) {
            if (bFirst) {
                _end = false;
            }
            nBlk = 0;
            if (_end) {
                return null;
            }
            /********* обмен и получение результата************/
            DeviceCmd response;
            try {
                DeviceCmd request = new DeviceCmd(Serial, bFirst ? "read_history0" : "read_history");
                byte[] recv;
                Exchange.ExchangeWithoutDisconnectionData(Serial, request.BinaryData, out recv);
                response = new DeviceCmd(Serial, recv);
                if (!response.IsParsed)
                    throw new DeviceResponseException();
            }
            catch (Exception ex) {
                // On any exchange or parse failure the connection for this serial is closed before
                // the exception goes to the caller.
                Exchange.Close(Serial);   // оборвать работу с данным serial
                throw ex;
            }
            /**************************************************/
            // обработать данные о приборе 
            DeviceTypeStr = response.DeviceType;
            DeviceNumberStr = response.Serial;

            // обработать завершение чтения истории
            if (response.StringData.Contains(" END")) {
                _end = true;
                Exchange.Close(Serial);
            }

            try {
                // The reply looks like "MODE=read_history BLK=n" followed by the data words; the
                // data group excludes the trailing zero byte.
                var rex = new Regex(@"^(?<mmode>\w*)=(?<modename>\w*)\s*(?<mblk>\w*)=(?<blknumb>\d*)\s*(?<data>[^\0]+?)\z", RegexOptions.IgnoreCase); // последний символ \0
                Match resultMatch = rex.Match(response.StringData);
                // A reply that does not match at all is a bad response.
                if (!resultMatch.Success)
                    throw new DeviceResponseException();
                // A reply for another mode, or without BLK, gives null without setting _end.
                if ((string.Compare("read_history", resultMatch.Result("${modename}"), StringComparison.OrdinalIgnoreCase) != 0) ||
                    (string.Compare("BLK", resultMatch.Result("${mblk}"), StringComparison.OrdinalIgnoreCase) != 0)) {
                    return null;
                }
                nBlk = int.Parse(resultMatch.Result("${blknumb}")); // номер полученного блока

                string strData = resultMatch.Result("${data}").Trim(); // выделить данные (история)
                rex = new Regex(@"(?<value>\w+)\s*", RegexOptions.IgnoreCase);
                MatchCollection matches = rex.Matches(strData); // разделить строковый массив записей
                if (matches.Count == 0) {
                    return null;
                }
                List<byte> recs = new List<byte>();
                for (int i = 0; i < matches.Count; i++) {
                    try {
                        string strVal = matches[i].Result("${value}");
                        // This word marks the end of the history; it and any words after it are
                        // not converted.
                        if (string.Compare(strVal, "0xffffffff", StringComparison.OrdinalIgnoreCase) == 0) {
                            _end = true;
                            break;
                        }

                        // Each hex word adds four bytes, so eight words form one 32-byte record;
                        // e.g. "0x0000002A" becomes 42. Tokens that throw FormatException are
                        // skipped.
                        recs.AddRange(BitConverter.GetBytes(uint.Parse(strVal.Replace("0x", ""), NumberStyles.HexNumber))); // номер записи
                    }
                    catch (FormatException) {
                        //продолжить конвертирование
                    }
                }
                return DataConverter.MakeHistoryEvents(recs); // сделать из записей
            }
            catch (ArgumentNullException) {
                // A missing regex group leads to a null result rather than an error.
                return null;
            }
        }
    }
}
