/*
 * Common send-and-check path for device requests. DataRequest wraps one serial and the shared
 * exchange, turns a text body into a DeviceCmd and runs one exchange. It then parses the reply,
 * raising DeviceResponseException for an unparsable or incomplete reply and DeviceDataException
 * when the reply carries ERR. ParamsSet reuses the path to write name=value pairs.
 */
using System.Collections.Generic;
using System.Linq;
using CmdDevice;
using DeviceExceptions;
using ExchangeLibrary;
using PM1904Library;

namespace PM1904Library
{
    /// <summary>
    /// Базовый класс с разбором типовых ответов прибора
    /// </summary>
    internal class DataRequest
    {
        protected readonly IDeviceExchange Exchange;

        /// <summary>
        /// Серийный номер с которым работает данный запрос 
        /// </summary>
        protected readonly string Serial;

        /// <summary>
        /// Тип прибора, заполняется после получения ответа
        /// </summary>
        public string DeviceTypeStr { get; protected set; }

        /// <summary>
        /// Номер прибора, заполняется после получения ответа
        /// </summary>
        public string DeviceNumberStr { get; protected set; }

        /// <summary>
        /// Type and number stay empty until a reply is parsed.
        /// </summary>
        public DataRequest(IDeviceExchange exchange, string serial)
        {
            Exchange = exchange;
            Serial = serial;
            DeviceTypeStr = string.Empty;
            DeviceNumberStr = string.Empty;
        }

        /// <summary>
        /// Отсылка запроса и разбор ответа 
        /// </summary>
        public DeviceCmd Send(string name, uint timeOut)
        {
            var cmd = new DeviceCmd(Serial, name);
            byte[] recv;
            // ExchangeData opens the device for this one call and closes it afterwards.
            Exchange.ExchangeData(Serial, cmd.BinaryData, out recv, timeOut);
            var rcmd = new DeviceCmd(Serial, recv);
            if (!rcmd.IsParsed)
            {
                throw new DeviceResponseException();
            }
            DeviceTypeStr = rcmd.DeviceType;
            DeviceNumberStr = rcmd.Serial;
            rcmd.MakeParameters();
            CheckOnError(rcmd);
            return rcmd;
        }

        /// <summary>
        /// The ERR parameter's value becomes the exception message.
        /// </summary>
        protected static void CheckOnError(DeviceCmd recv)
        {
            if (recv.IsParamContain(ExpectedName.Err))
            {
                throw new DeviceDataException(recv.GetParams(ExpectedName.Err));
            }
        }

        /// <summary>
        /// Each requested name must be present in the parsed reply.
        /// </summary>
        protected void CheckOnMode(DeviceCmd recv, IEnumerable<string> prms)
        {
            if (prms.Any(prm => !recv.IsParamContain(prm)))
            {
                throw new DeviceResponseException();
            }
        }

        /// <summary>
        /// Only the keys are checked, each tested with IsParamContainValue, and the dictionary's
        /// values are not compared. protected internal lets PM1904Cmd.SendCmd use it.
        /// </summary>
        protected internal static void CheckOnValue(DeviceCmd recv, Dictionary<string, string> prms)
        {
            if (prms.Any(par => !recv.IsParamContainValue(par.Key)))
            {
                throw new DeviceResponseException();
            }
        }
    }

    internal class ParamsSet : DataRequest
    {
        public ParamsSet(IDeviceExchange exchange, string serial) : base(exchange, serial)
        { }

        /// <summary>
        /// Example: {mode_map: 5} becomes mode_map=5, with pairs separated by spaces. With bCheck,
        /// every written name must come back in the reply.
        /// </summary>
        public DeviceCmd Send(Dictionary<string, string> prms, bool bCheck)
        {
            var strBody = "";
            foreach (var prm in prms)
            {
                if (strBody.Length > 0)
                {
                    strBody += " ";
                }
                strBody += prm.Key + "=" + prm.Value;
            }
            var cmd = new DeviceCmd(Serial, strBody);
            byte[] recv;
            Exchange.ExchangeData(Serial, cmd.BinaryData, out recv, 1000);
            var rcmd = new DeviceCmd(Serial, recv);
            if (!rcmd.IsParsed)
            {
                throw new DeviceResponseException();
            }
            rcmd.MakeParameters();
            CheckOnError(rcmd);
            if (bCheck)
            {
                CheckOnValue(rcmd, prms);
            }
            return rcmd;
        }
    }
}
