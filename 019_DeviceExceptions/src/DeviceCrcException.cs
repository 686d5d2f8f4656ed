/*
 * Exception with no message or extra data, built only through its parameterless constructor.
 */
using System;

namespace DeviceExceptions
{
    public class DeviceCrcException : Exception
    {
        public DeviceCrcException()
        {
        }        
    }
}
