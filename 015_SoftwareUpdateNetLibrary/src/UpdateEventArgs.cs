/*
 * Result container that both checkers fill through a shared reference and that ToDebugString
 * renders as indented text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SoftwareUpdateNetLibrary
{
    internal class UpdateEventArgs : EventArgs, IUpdateEventArgs
    {
        public UpdateEventArgs(IEnumerable<IInfoItem> info, IVersionWeb version, IWebErrorData error)
        {
            Info = info;
            Version = version;
            Error = error;
        }

        public UpdateEventArgs()
        {}
        public IEnumerable<IInfoItem> Info { get; set; }
        public IVersionWeb Version { get; set; }
        public IWebErrorData Error { get; set; }

        /// <summary>
        /// True only when no field is set; a non-null but empty Info still counts as set.
        /// </summary>
        public bool IsEmpty => Info == null && Version == null && Error == null;

        /// <summary>
        /// Sections appear in the fixed order error, version, info, with each field on a
        /// tab-indented line and each block followed by a blank line. For example, Error code 0
        /// with message x alone gives "Error:", a tab and "Code: 0", a tab and "Message: x", then
        /// an empty line, all separated by CRLF.
        /// </summary>
        public string ToDebugString()
        {
            StringBuilder strBd = new StringBuilder();
            if (Error != null)
            {
                strBd.Append(string.Format("Error:\r\n\tCode: {0}\r\n\tMessage: {1}\r\n\r\n", Error.Code, Error.Message));
            }
            if (Version != null)
            {
                strBd.Append(string.Format("New version info:\r\n\tSoftware name: {0}\r\n\tVersion: {1}\r\n\tDate: {2}\r\n\tDescription: {3}\r\n\tDownload link: {4}\r\n\tInfo link: {5}\r\n\r\n", Version.Name, Version.Version, Version.Datetime, Version.Description, Version.DownloadLink, Version.InfoLink));
            }
            if (Info != null)
            {
                strBd.Append("Software info:\r\n");
                // Aggregate threads the same builder through every item, appending one block per
                // item.
                strBd = Info.Aggregate(strBd,
                    (current, info) => current.Append(string.Format("\tTitle: {0}\r\n\tDate: {1}\r\n\tDescription: {2}\r\n\tLink: {3}\r\n\r\n"
                                                        , info.Title, info.Datetime, info.Description, info.Link)));
            }
            return strBd.ToString();
        }
    }
}
