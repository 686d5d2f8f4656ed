/*
 * Exception carrying a device error code, stored upper-cased. Its TxtMessage property maps known
 * codes to readable text through a shared static table, and returns an empty string for any code
 * the table lacks.
 */
using System;
using System.Collections.Generic;

namespace DeviceExceptions
{

    public class DeviceDataException:
        // It is a bad idea to throw ApplicationException
        // http://msdn.microsoft.com/en-us/library/system.applicationexception.aspx
            Exception
    {
        public string Code { get; private set; }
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
                try {
                    // The dictionary uses case-sensitive keys, so the constructor's ToUpper is
                    // what lets "crc err" match the "CRC ERR" entry.
                    return Messages[this.Code];
                } catch (KeyNotFoundException) {
                    return "";
                }
            }
        }

        public DeviceDataException(string message)
        {
            // The code is not passed to the base class, so Exception.Message keeps its default
            // text. A null argument throws NullReferenceException here.
            this.Code = message.ToUpper();
        }

    }
}
