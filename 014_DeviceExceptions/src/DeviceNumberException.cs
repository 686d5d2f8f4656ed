/*
 * Empty exception type whose meaning comes only from which handler catches it.
 */
namespace DeviceExceptions
{
    public class DeviceNumberException : System.Exception
    {
        public DeviceNumberException()
        { }
    }
}
