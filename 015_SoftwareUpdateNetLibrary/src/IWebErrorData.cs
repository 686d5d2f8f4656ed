/*
 * Read-only error code and message reported by a failed check.
 */
namespace SoftwareUpdateNetLibrary
{
    public interface IWebErrorData
    {
        int Code { get; }
        string Message { get; }
    }
}
