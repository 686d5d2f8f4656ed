/*
 * XML wrapper whose webupdater_info element carries the info list read by WebCheckerInfo.
 */
using System.Xml.Serialization;

namespace SoftwareUpdateNetLibrary
{
    [XmlType(TypeName = "radflash_command")]
    public class InfoWebRequest
    {
        [XmlElement("webupdater_info")]
        public InfoWeb Info { get; set; }
    }
}
