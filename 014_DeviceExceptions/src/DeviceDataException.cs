/*
 * Exception that keeps a device error code in upper case and maps it to a readable English
 * description through a fixed lookup table. Codes missing from the table give an empty
 * description.
 */
using System.Collections.Generic;

namespace DeviceExceptions
{
    public class DeviceDataException : System.Exception
    {
        public string Code { get; private set; }
        /// <summary>
        /// Keys are matched case-sensitively, so they must stay upper case to match Code.
        /// </summary>
        private static readonly Dictionary<string, string> Messages = new Dictionary<string, string>()
        {
            { "SYNTAX ERR", "Message syntax is incorrect" },
            { "NO_EXP ERR", "Needed expression is not found" },
            { "NOT_VAR ERR", "Not a variable" },
            { "FORMAT ERR", "Data format is incorrect" },
            { "CRC ERR", "CRC is incorrect" },
            { "BLOCK ERR", "Firmware data block is incorrect" },
            { "PACK FCS ERR", "CRC for the firmware packet is incorrect" },
            { "PACK LEN ERR", "The firmware packet's length is incorrect" }
        };
        public string TxtMessage
        {
            get
            {
                try
                {
                    return Messages[Code];
                }
                catch (KeyNotFoundException)
                {
                    return "";
                }
            }
        }
        public DeviceDataException(string message)
        {
            // Upper-casing lets a reply such as "crc err" find the "CRC ERR" entry.
            Code = message.ToUpper();
        }
    }
}
