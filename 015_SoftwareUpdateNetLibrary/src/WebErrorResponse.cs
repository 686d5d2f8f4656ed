/*
 * Error-shaped reading of any response; IsInstanced tells whether an error element was present.
 */
using System.Xml.Serialization;

namespace SoftwareUpdateNetLibrary
{
    [XmlType(TypeName = "radflash_command")]
    public class WebErrorResponse
    {
        [XmlElement("error")]
        public WebErrorData Error { get; set; }

        public bool IsInstanced => Error != null;
    }
}
