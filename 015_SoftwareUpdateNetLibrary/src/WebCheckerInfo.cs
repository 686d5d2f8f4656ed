/*
 * Asks the server for info items newer than LastInfo and stores them on the shared result after
 * turning each item's text timestamp into a DateTime.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace SoftwareUpdateNetLibrary
{
    internal class WebCheckerInfo : AWebSender
    {
        public WebCheckerInfo(WebRequestData requestData) : base(requestData) {}

        protected override void Parse(string request, ref UpdateEventArgs e)
        {
            var serializer = new XmlSerializer(typeof (InfoWebRequest));
            using (TextReader reader = new StringReader(request))
            {
                var info = (InfoWebRequest)serializer.Deserialize(reader);
                if (info.Info == null || info.Info.InfoList == null)
                {
                    e.Info = null;
                    return;
                }
                foreach (var i in info.Info.InfoList)
                {
                    // The timestamp must match the pattern exactly, with seconds and no zone;
                    // otherwise ParseExact throws and CheckingProcess records error code 0.
                    i.Datetime = DateTime.ParseExact(i.Created, "yyyy-MM-ddTHH:mm:ss",
                                                     CultureInfo.InvariantCulture);
                }
                // An empty list leaves e.Info as it was instead of setting an empty sequence.
                if (info.Info.InfoList.Any())
                {
                    e.Info = info.Info.InfoList;
                }
            }
        }

        public override void Check(ref UpdateEventArgs e)
        {
            // Uses the invariant culture and the same pattern Parse reads, so the path gets a
            // literal T separator and no fractional seconds.
            var lastInfoStringDateTime = RequestData.LastInfo.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
            var path = string.Format("webupdater/info/{0}/{1}/{2}", RequestData.Id, RequestData.Locale, lastInfoStringDateTime);
            Proceed(path, ref e);
        }
    }
}
