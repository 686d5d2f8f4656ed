/*
 * Contract for running an update check synchronously or in the background, and for stopping it.
 */
namespace SoftwareUpdateNetLibrary
{
    public interface ISoftwareUpdateLibrary
    {
        void StartAsync();
        IUpdateEventArgs StartSync();
        void Stop();
    }
}
