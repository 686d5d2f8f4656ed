/*
 * Sends one text command to a device through the shared exchange and turns the reply into a
 * DeviceCmd. It throws when the reply does not parse or carries an ERR parameter. The subclasses
 * reuse its exchange, serial and check helpers for their own request formats.
 */
using System.Collections.Generic;
using System.Linq;
using DeviceExceptions;
using CmdDevice;

namespace PM1605Library
{
    internal class DataRequest
    {
        protected readonly IDeviceExchange Exchange;
        protected readonly string Serial;
        public string DeviceTypeStr { get; protected set; }
        public string DeviceNumberStr { get; protected set; }

        /// <summary>
        /// DeviceTypeStr and DeviceNumberStr stay empty until a Send gets a parsed reply.
        /// </summary>
        public DataRequest(IDeviceExchange exchange, string serial)
        {
            Exchange = exchange;
            Serial = serial;
            DeviceTypeStr = string.Empty;
            DeviceNumberStr = string.Empty;
        }

        /// <summary>
        /// Order matters here: MakeParameters runs before CheckOnError looks for ERR. The device
        /// type and number are recorded even when the reply then fails that check.
        /// </summary>
        public DeviceCmd Send(string name, int timeOut)
        {
            var cmd = new DeviceCmd(Serial, name);
            byte[] outData;

            Exchange.ExchangeData(Serial, cmd.BinaryData, out outData, timeOut);

            var devCmd = new DeviceCmd(Serial, outData);
            if (!devCmd.IsParsed)
                throw new DeviceResponseException();
            
            DeviceTypeStr = devCmd.DeviceType;
            DeviceNumberStr = devCmd.Serial;
            devCmd.MakeParameters();
            CheckOnError(devCmd);
            return devCmd;
        }

        protected static void CheckOnError(DeviceCmd recv)
        {
            if (recv.IsParamContain("ERR"))
                throw new DeviceDataException(recv.GetParams("ERR"));
        }

        /// <summary>
        /// Throws DeviceResponseException if any requested name is missing from the reply; an empty
        /// prms always passes.
        /// </summary>
        protected void CheckOnMode(DeviceCmd recv, IEnumerable<string> prms)
        {
            if (prms.Any(prm => !recv.IsParamContain(prm)))
                throw new DeviceResponseException();
        }

        protected internal static void CheckOnValue(DeviceCmd recv, Dictionary<string, string> prms)
        {
            if (prms.Any(par => !recv.IsParamContainValue(par.Key)))
                throw new DeviceResponseException();
        }
    }
}
