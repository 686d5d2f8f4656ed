/*
 * XML wrapper whose webupdater_version element carries the version payload read by
 * WebCheckerVersion.
 */
using System.Xml.Serialization;

namespace SoftwareUpdateNetLibrary
{
    [XmlType(TypeName = "radflash_command")]
    public class VersionWebRequest
    {
        [XmlElement("webupdater_version")]
        public VersionWeb Version { get; set; }
    }
}
