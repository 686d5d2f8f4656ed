/*
 * Read-only description of an available newer version, with its release time, description and
 * links.
 */
using System;

namespace SoftwareUpdateNetLibrary
{
    public interface IVersionWeb
    {
        string Id { get; }
        string Name { get; }
        string Version { get; }
        DateTime Datetime { get; }
        string Description { get; }
        string DownloadLink { get; }
        string InfoLink { get; }
    }
}
