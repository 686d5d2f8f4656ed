/*
 * Per-run copy of the caller's id, locale, current version and last-seen info time.
 */
using System;

namespace SoftwareUpdateNetLibrary
{
    internal class WebRequestData
    {
        public string Id { get; set; }
        public string Locale { get; set; }
        public Version Vers { get; set; }
        public DateTime LastInfo { get; set; }
    }
}
