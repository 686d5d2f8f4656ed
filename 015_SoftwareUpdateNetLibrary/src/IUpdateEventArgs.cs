/*
 * Read-only outcome of one check: info items, a newer version, an error, and a text dump.
 */
using System.Collections.Generic;

namespace SoftwareUpdateNetLibrary
{
    public interface IUpdateEventArgs
    {
        IEnumerable<IInfoItem> Info { get; }
        IVersionWeb Version { get; }
        IWebErrorData Error { get; }

        string ToDebugString();
    }
}
