/*
 * XML-mapped error reply with a numeric code and message; CheckingProcess also builds one directly
 * for local failures.
 */
using System.Xml.Serialization;

namespace SoftwareUpdateNetLibrary
{
    [XmlType(TypeName = "error")]
    public class WebErrorData : IWebErrorData
    {
        [XmlElement("code")]
        public int Code { get; set; }
        [XmlElement("message")]
        public string Message { get; set; }
    }
}
