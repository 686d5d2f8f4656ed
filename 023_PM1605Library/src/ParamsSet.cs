/*
 * Writes parameters with one command of name=value pairs joined by spaces, for example
 * LongTime=123 mode_map=5.
 */
using System.Collections.Generic;
using CmdDevice;

namespace PM1605Library
{
    internal class ParamsSet : DataRequest
    {
        public ParamsSet(IDeviceExchange exchange, string serial)
            : base(exchange, serial)
        {}

        public DeviceCmd Send(Dictionary<string, string> prms, bool bCheck)
        {
            string textPrms = "";
            foreach (var prm in prms)
            {
                if (textPrms.Length > 0)
                    textPrms += " ";
                textPrms += prm.Key + "=" + prm.Value;
            }

            var cmd = new DeviceCmd(Serial, textPrms);
            byte[] outData;

            Exchange.ExchangeData(Serial, cmd.BinaryData, out outData);

            var devCmd = new DeviceCmd(Serial, outData);
            if (!devCmd.IsParsed)
                throw new DeviceExceptions.DeviceResponseException();
            
            devCmd.MakeParameters();
            CheckOnError(devCmd);
            
            // With bCheck, each key sent must come back as a parameter with a value. An ERR reply
            // throws before this step whatever bCheck is.
            if (bCheck)
                CheckOnValue(devCmd, prms);
            
            return devCmd;
        }
    }
}
