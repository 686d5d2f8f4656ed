/*
 * Maps each repeated info element to one InfoItem in the array.
 */
using System.Xml.Serialization;

namespace SoftwareUpdateNetLibrary
{
    [XmlType(TypeName = "webupdater_info")]
    public class InfoWeb
    {
        [XmlElement("info")]
        public InfoItem[] InfoList { get; set; }
    }
}
