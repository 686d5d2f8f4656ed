/*
 * Reads parameter values by sending each requested name followed by a question mark, for example
 * id? LongTime?, and checks that every name is answered.
 */
using System.Collections.Generic;
using CmdDevice;

namespace PM1605Library
{
    internal class ParamsRequest : DataRequest
    {
        public ParamsRequest(IDeviceExchange exchange, string serial) : base(exchange, serial)
        {}
        public DeviceCmd Send(IEnumerable<string> prms)
        {
            string ssend = "";
            foreach (var p in prms)
            {
                if (ssend.Length > 0)
                    ssend += " ";
                ssend += (p + "?");
            }

            var cmd = new DeviceCmd(Serial, ssend);

            byte[] outData;
            Exchange.ExchangeData(Serial, cmd.BinaryData, out outData);
            var devCmd = new DeviceCmd(Serial, outData);
            if (!devCmd.IsParsed)
                throw new DeviceExceptions.DeviceResponseException();
            DeviceTypeStr = devCmd.DeviceType;
            DeviceNumberStr = devCmd.Serial;
            devCmd.MakeParameters();
            CheckOnError(devCmd);
            // Every requested name must appear in the reply, or DeviceResponseException is thrown;
            // prms is enumerated a second time here.
            CheckOnMode(devCmd, prms);
            return devCmd;
        }
    }
}
