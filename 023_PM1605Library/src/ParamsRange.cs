/*
 * Asks a device for the allowed ranges of several parameters in one command. The parsed low and
 * high text goes to DataConverter.FillParamsRange together with the caller's dictionary.
 */
using System.Collections.Generic;
using CmdDevice;
using System.Text.RegularExpressions;

namespace PM1605Library
{
    internal class ParamsRange : DataRequest
    {
        public ParamsRange(IDeviceExchange exchange, string serial)
            : base(exchange, serial)
        {}

        public void Send(ref Dictionary<DeviceParamName, DeviceParamRange> prms)
        {
            string ssend = "";
            foreach (var p in prms)
            {
                if (ssend != string.Empty)
                    ssend += " ";
                // Each name is followed by <>, and the names are joined with spaces.
                ssend += (DataConverter.ParamTxtName(p.Key) + "<>");
            }

            var cmd = new DeviceCmd(Serial, ssend);

            byte[] outData;
            Exchange.ExchangeData(Serial, cmd.BinaryData, out outData);
            var devCmd = new DeviceCmd(Serial, outData);
            if (!devCmd.IsParsed)
                throw new DeviceExceptions.DeviceResponseException();
            devCmd.MakeParameters();
            CheckOnError(devCmd);

            var ret = new Dictionary<string, DataConverter.DeviceParamStrRange>();
            // Each reply value is read as <low ~ high>, with spaces allowed around the tilde, so
            // <0 ~ 100> gives Lo 0 and Hi 100. The keys of ret are the reply's own parameter
            // names.
            var reg = new Regex("<(?<vallo>[^\\0]+?)\\s*~\\s*(?<valhi>[^\\0]+?)>\\s*", RegexOptions.IgnoreCase);
            foreach (var s in devCmd.Parameters)
            {
                var match = reg.Match(s.Value);
                ret[s.Key] = new DataConverter.DeviceParamStrRange
                                    {
                                        Lo = match.Result("${vallo}"),
                                        Hi = match.Result("${valhi}")
                                    };
            }
            DataConverter.FillParamsRange(ret, ref prms);
        }

    }
}
