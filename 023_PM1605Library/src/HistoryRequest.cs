/*
 * Reads the device history one block per call and turns each block's hex words into history
 * events. The first call sends read_history0 and later calls send read_history. The _end flag is
 * set by an END marker or a 0xffffffff word, and it makes the next call return null, which ends
 * the caller's loop.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using DeviceExceptions;
using CmdDevice;

namespace PM1605Library
{
    internal class HistoryRequest : DataRequest
    {
        private bool _end;

        public HistoryRequest(IDeviceExchange exchange, string serial)
            : base(exchange, serial)
        {
            _end = false;
        }

        /// <summary>
        /// Once _end is set, this returns null without any exchange, unless bFirst restarts the
        /// read.
        /// </summary>
        public IEnumerable<HistoryEvent> Send(bool bFirst, out int nBlk)
        {
            if (bFirst)
                _end = false;
            nBlk = 0;
            if (_end)
                return null;
            var cmd = new DeviceCmd(Serial, bFirst?"read_history0":"read_history");
            byte[] outData;
            Exchange.ExchangeData(Serial, cmd.BinaryData, out outData);
            var devCmd = new DeviceCmd(Serial, outData);
            if (!devCmd.IsParsed)
                throw new DeviceResponseException();

            DeviceTypeStr = devCmd.DeviceType;
            DeviceNumberStr = devCmd.Serial;

            // The block that carries END is still decoded and returned; only the following call
            // returns null.
            if (devCmd.StringData.Contains(" END"))
                _end = true;
            try
            {
                // The reply must look like mode=read_history blk=N followed by data, with both
                // names compared ignoring case. For example, blk=3 0x0000001A gives nBlk 3 and the
                // data text 0x0000001A.
                var reg = new Regex("^(?<mmode>\\w*)=(?<modename>\\w*)\\s*(?<mblk>\\w*)=(?<blknumb>\\d*)\\s*(?<data>[^\\0]+?)\\z", RegexOptions.IgnoreCase);
                var m = reg.Match(devCmd.StringData);
                if (!m.Success || (string.Compare("read_history", m.Result("${modename}"), StringComparison.OrdinalIgnoreCase) != 0) ||
                    (string.Compare("BLK", m.Result("${mblk}"), StringComparison.OrdinalIgnoreCase) != 0))
                throw new DeviceResponseException();

                nBlk = Int32.Parse(m.Result("${blknumb}"));

                var total = m.Result("${data}").Trim();

                // This pattern can also match an empty string at the end. That token, like any
                // token that is not hex, fails to parse, and its FormatException is skipped.
                reg = new Regex("(?<value>\\w*)\\s*", RegexOptions.IgnoreCase);
                var collection = reg.Matches(total);
                if (collection.Count == 0)
                    return null;

                var byteLst = new List<byte>();
                int i;

                for (i = 0; i < collection.Count; i++)
                {
                    try
                    {
                        string strVal = collection[i].Result("${value}");
                        if (string.Compare(strVal, "0xffffffff", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            _end = true;
                            break;
                        }
                        // Each word adds four bytes in host byte order, so 0x0000001A adds 1A 00
                        // 00 00 on a little-endian machine.
                        byteLst.AddRange(BitConverter.GetBytes(UInt32.Parse(strVal.Replace("0x", ""), NumberStyles.HexNumber)));
                    }
                    catch(FormatException){}
                }
                return DataConverter.MakeHistoryEvents(byteLst);
            }
            catch (ArgumentNullException) {return null;}
        }
    }
}
