/*
 * Exception with no fields or message, identified purely by its type.
 */
namespace DeviceExceptions
{
    public class DeviceResponseException: System.Exception 
    {
        public DeviceResponseException()
        { }
    }
}
