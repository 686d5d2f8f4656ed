/*
 * Read-only view of one item returned by the info check.
 */
using System;

namespace SoftwareUpdateNetLibrary
{
    public interface IInfoItem
    {
        DateTime Datetime { get; }
        string Title { get; }
        string Description { get; }
        string Link { get; }
    }
}
