/*
 * Exception for a missing device, with the standard constructor set. The constructors that take a
 * message also print it, and the inner exception's message, to the console when they run.
 */
using System;
using System.Runtime.Serialization;

namespace DeviceExceptions
{
    public class DeviceNotFoundException : Exception
    {
        public DeviceNotFoundException()
        {
            
        }
        public DeviceNotFoundException(string message)
            : base(message)
        {
            Console.WriteLine(message);
        }

        public DeviceNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
            Console.WriteLine(message);
            // With a null innerException, this line throws NullReferenceException instead of
            // finishing construction.
            Console.WriteLine(innerException.Message);
        }

        protected DeviceNotFoundException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

    }
}
