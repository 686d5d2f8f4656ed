/*
 * Exception for device response problems. Its constructors pass the message and inner exception
 * straight to Exception, with no extra state or side effects.
 */
using System;
using System.Runtime.Serialization;

namespace DeviceExceptions
{
    public class DeviceResponseException:Exception
    {
        public DeviceResponseException()
        {
        }
        public DeviceResponseException(string message) : base(message)
        {
        }

        public DeviceResponseException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Lets the runtime rebuild the exception from serialized data.
        /// </summary>
        protected DeviceResponseException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}
