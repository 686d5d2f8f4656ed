/*
 * Maps one "info" element of an update feed onto properties for XmlSerializer. Created keeps the
 * element's raw text, while Datetime is ignored by the serializer and stays default unless other
 * code sets it.
 */
using System;
using System.Xml.Serialization;

namespace SoftwareUpdateNetLibrary
{
    [XmlType(TypeName = "info")]
    public class InfoItem : IInfoItem
    {
        [XmlElement("created")]
        public string Created { get; set; }
        [XmlIgnore]
        public DateTime Datetime { get; set; }
        [XmlElement("title")]
        public string Title { get; set; }
        [XmlElement("description")]
        public string Description { get; set; }
        [XmlElement("link")]
        public string Link { get; set; }
    }
}
