/*
 * Parameterless exception with no extra data; callers distinguish it only by its type.
 */
namespace DeviceExceptions
{
    public class DeviceCrcException : System.Exception
    {
        public DeviceCrcException()
        { }
    }
}
