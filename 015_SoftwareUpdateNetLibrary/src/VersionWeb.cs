/*
 * Maps one "webupdater_version" element onto properties for XmlSerializer, with each string
 * property taken from the child element named in its attribute.
 */
using System;
using System.Xml.Serialization;

namespace SoftwareUpdateNetLibrary
{
    [XmlType(TypeName = "webupdater_version")]
    public class VersionWeb : IVersionWeb
    {
        [XmlElement("id")]
        public string Id { get; set; }
        [XmlElement("name")]
        public string Name { get; set; }
        [XmlElement("version")]
        public string Version { get; set; }
        [XmlElement("created")]
        public string Created { get; set; }
        /// <summary>
        /// XmlIgnore keeps Datetime out of serialization, so after a read it holds DateTime's
        /// default until code parses Created into it.
        /// </summary>
        [XmlIgnore]
        public DateTime Datetime { get; set; }
        [XmlElement("description")]
        public string Description { get; set; }
        [XmlElement("download_link")]
        public string DownloadLink { get; set; }
        [XmlElement("info_link")]
        public string InfoLink { get; set; }
    }
}
