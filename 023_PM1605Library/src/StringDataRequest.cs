/*
 * Sends a bare command and returns the parsed reply so the caller can read its StringData. Unlike
 * DataRequest.Send, it neither builds parameters, nor checks for ERR, nor records the device
 * identity.
 */
using CmdDevice;
namespace PM1605Library
{
    internal class StringDataRequest : DataRequest
    {
        public StringDataRequest(IDeviceExchange exchange, string serial)
            : base(exchange, serial)
        {}

        public DeviceCmd Send(string name)
        {
            var cmd = new DeviceCmd(Serial, name);
            byte[] outData;
            Exchange.ExchangeData(Serial, cmd.BinaryData, out outData);
            var devCmd = new DeviceCmd(Serial, outData);
            if (!devCmd.IsParsed)
                throw new DeviceExceptions.DeviceResponseException();
            return devCmd;
        }
    }
}
