/*
 * Base for the update checkers. A subclass builds a relative path, and Proceed fetches that path
 * over plain HTTP on port 80. Proceed first reads the body as an error reply, and only when no
 * error is found does it hand the same body to the subclass's Parse. Results go into the
 * UpdateEventArgs the caller passes by ref, so several checkers can fill one instance in turn.
 */
using System;
using System.IO;
using System.Net;
using System.Xml.Serialization;

namespace SoftwareUpdateNetLibrary
{
    internal abstract class AWebSender
    {
        protected readonly WebRequestData RequestData;
        private const string WEB_ADDRESS = "updates.example";
        private const int WEB_PORT = 80;
        /// <summary>
        /// Set anew by each CheckOnError call, so it reflects only the most recent response; null
        /// means no error element or a 404 code.
        /// </summary>
        public WebErrorData Error { get; protected set; }

        protected AWebSender(WebRequestData requestData)
        {
            RequestData = requestData;
        }

        /// <summary>
        /// Creating and sending of http request to server.
        /// </summary>
        /// <param name="address">Address with prepared http message.</param>
        /// <returns>String have a response from server.</returns>
        private string GetRequest(string address)
        {
            UriBuilder altDeviceUrl = new UriBuilder("http", WEB_ADDRESS, WEB_PORT, address);
            var request = WebRequest.Create(altDeviceUrl.Uri);
            request.Credentials = CredentialCache.DefaultCredentials;
            // GetResponse throws WebException for most error statuses, so the OK test below only
            // catches other non-200 replies that arrive normally.
            var httpResponse = (HttpWebResponse)request.GetResponse();
            if (httpResponse.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception("Bad Http request!");
            }
            var responseStream = httpResponse.GetResponseStream();
            if (responseStream == null)
            {
                throw new Exception("No server response!");
            }
            var streamReader = new StreamReader(responseStream);
            var response = streamReader.ReadToEnd();
            streamReader.Close();
            responseStream.Close();
            httpResponse.Close();
            return response;
        }

        /// <summary>
        /// Check web response on error.
        /// </summary>
        /// <param name="request">Request with response body from update server</param>
        private void CheckOnError(string request)
        {
            var serializer = new XmlSerializer(typeof (WebErrorResponse));
            using (TextReader errorReader = new StringReader(request))
            {
                // A reply with no error element leaves Error null, so IsInstanced is false and the
                // body counts as a normal payload.
                var error = (WebErrorResponse) serializer.Deserialize(errorReader);
                // Code 404 is treated like no error, so Proceed goes on to Parse; every other
                // code, including 0, is kept.
                if (error.IsInstanced && error.Error.Code != 404)
                {
                    Error = error.Error;
                }
                else
                {
                    Error = null;
                }
            }
        }

        protected void Proceed(string path, ref UpdateEventArgs e)
        {
            var request = GetRequest(path);
            // Error must be refreshed from this response before it is tested, or a value left from
            // an earlier call would decide the branch.
            CheckOnError(request);
            if (Error != null)
            {
                // A found error is copied to the shared result and Parse is skipped, so this
                // checker adds no data.
                e.Error = Error;
                return;
            }
            Parse(request, ref e);
        }

        /// <summary>
        /// Overrides deserialize their own payload from the body and set only their own fields on
        /// e.
        /// </summary>
        protected abstract void Parse(string request, ref UpdateEventArgs e);

        /// <summary>
        /// Check updates on web server.
        /// </summary>
        /// <param name="e">Output updater event's argument.</param> 
        public abstract void Check(ref UpdateEventArgs e);
    }
}
