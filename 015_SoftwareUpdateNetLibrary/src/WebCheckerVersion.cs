/*
 * Fetches the latest published version for this id and locale and reports it only when it is newer
 * than the running version.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;

namespace SoftwareUpdateNetLibrary
{
    internal class WebCheckerVersion : AWebSender
    {
        public WebCheckerVersion(WebRequestData requestData) : base(requestData) { }

        protected override void Parse(string request, ref UpdateEventArgs e)
        {
            var serializer = new XmlSerializer(typeof(VersionWebRequest));
            using (TextReader reader = new StringReader(request))
            {
                var version = (VersionWebRequest) serializer.Deserialize(reader);
                if (version.Version == null)
                {
                    e.Version = null;
                    return;
                }
                // A malformed version string makes Version.Parse throw, and CheckingProcess turns
                // that into error code 0.
                var currentVers = Version.Parse(version.Version.Version);
                // System.Version compares component by component, and a missing component ranks
                // below zero. So server 1.2.0 against local 1.2 is newer, while 1.2.0 against
                // 1.2.0 is not and leaves e.Version unset.
                if (currentVers > RequestData.Vers)
                {
                    version.Version.Datetime = DateTime.ParseExact(version.Version.Created, "yyyy-MM-ddTHH:mm:ss",
                                CultureInfo.InvariantCulture);
                    e.Version = version.Version;
                }
            }
        }

        public override void Check(ref UpdateEventArgs e)
        {
            var path = string.Format("webupdater/version/{0}/{1}", RequestData.Id, RequestData.Locale);
            Proceed(path, ref e);
        }
    }
}
