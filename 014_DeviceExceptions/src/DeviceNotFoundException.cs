/*
 * Carries no data beyond its type, which callers catch to tell it apart.
 */
namespace DeviceExceptions
{
    public class DeviceNotFoundException : System.Exception
    {
        public DeviceNotFoundException()
        { }
    }
}
