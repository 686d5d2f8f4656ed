// Stand-in for the update server that 015_SoftwareUpdateNetLibrary asks (an outside server): it
// answers the version, info and error requests of the library from a plain-text file. The program
// reaches it as its HTTP proxy (http_proxy=http://127.0.0.1:<port>), so the host that AWebSender
// names is never called. File, one entry a line, for each program id the program sends:
//   program 00043.00.00
//   version 2.0.0.0 2026-12-01T10:00:00      (version and its date)
//   name RadiationDoseTracker
//   description What is new
//   download http://127.0.0.1/download
//   infolink http://127.0.0.1/info
//   info 2026-12-01T09:00:00 Title | Description | http://127.0.0.1/news   (news since the program's last look)
//   error 503 Message                        (answers every request of that program with this error)
// Usage: UpdateServer.exe <port> <file>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;

namespace UpdateServer
{
    /// <summary>
    /// Answers HTTP requests on the given port with XML built from the plain-text file, which is
    /// read again for each request. Answer splits the path, and Read collects the lines under the
    /// matching program line. An error line in that section overrides the version and info replies.
    /// OnRequest starts waiting for the next request before it answers the current one, so requests
    /// keep being accepted until Stop closes the listener; the ObjectDisposedException that follows
    /// ends that loop. Info items are kept only when their date text sorts after the date in the
    /// path, using an ordinal string comparison.
    /// </summary>
    public class UpdateServer
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _file;

        public UpdateServer(int port, string file)
        {
            _file = file;
            _listener.Prefixes.Add(string.Format("http://*:{0}/", port));
        }

        public static void Main(string[] args)
        {
            var server = new UpdateServer(int.Parse(args[0]), args[1]);
            server.Start();
            Console.WriteLine("Update server on port {0}, answers from {1}", args[0], args[1]);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        public void Start()
        {
            _listener.Start();
            _listener.BeginGetContext(OnRequest, null);
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void OnRequest(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.EndGetContext(result);
                _listener.BeginGetContext(OnRequest, null);
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            var body = Encoding.UTF8.GetBytes(Answer(context.Request.Url.AbsolutePath));
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        /// <summary>webupdater/version/{id}/{locale} or webupdater/info/{id}/{locale}/{last info date}.</summary>
        private string Answer(string path)
        {
            var parts = path.Trim('/').Split('/');
            if (parts.Length < 4 || parts[0] != "webupdater") return Error(400, "Bad request");
            var entries = Read(parts[2]);
            if (entries.Count == 0) return Error(404, "Unknown program");
            var error = entries.FirstOrDefault(e => e.Key == "error").Value;
            if (error != null)
            {
                var e = error.Split(new[] { ' ' }, 2);
                return Error(int.Parse(e[0]), e.Length > 1 ? e[1] : "");
            }
            if (parts[1] == "version")
            {
                var v = entries.Where(e => e.Key != "info").ToDictionary(e => e.Key, e => e.Value);
                if (!v.ContainsKey("version")) return Wrap("");
                var version = v["version"].Split(' ');
                return Wrap("<webupdater_version>" + Element("id", parts[2]) + Element("name", Get(v, "name")) +
                            Element("version", version[0]) + Element("created", version[1]) +
                            Element("description", Get(v, "description")) + Element("download_link", Get(v, "download")) +
                            Element("info_link", Get(v, "infolink")) + "</webupdater_version>");
            }
            if (parts[1] == "info" && parts.Length > 4)
            {
                var items = new StringBuilder();
                foreach (var info in entries.Where(e => e.Key == "info").Select(e => e.Value))
                {
                    var created = info.Substring(0, info.IndexOf(' '));
                    if (string.CompareOrdinal(created, parts[4]) <= 0) continue;
                    var f = info.Substring(created.Length + 1).Split('|').Select(x => x.Trim()).ToArray();
                    items.Append("<info>" + Element("created", created) + Element("title", f[0]) +
                                 Element("description", f.Length > 1 ? f[1] : "") + Element("link", f.Length > 2 ? f[2] : "") + "</info>");
                }
                return Wrap(items.Length == 0 ? "" : "<webupdater_info>" + items + "</webupdater_info>");
            }
            return Error(400, "Bad request");
        }

        /// <summary>The lines of one program's section, as (keyword, rest) pairs.</summary>
        private List<KeyValuePair<string, string>> Read(string program)
        {
            var list = new List<KeyValuePair<string, string>>();
            string current = null;
            foreach (var raw in File.ReadAllLines(_file))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                var kv = line.Split(new[] { ' ' }, 2);
                var value = kv.Length > 1 ? kv[1].Trim() : "";
                if (kv[0] == "program") current = value;
                else if (current == program) list.Add(new KeyValuePair<string, string>(kv[0], value));
            }
            return list;
        }

        private static string Get(Dictionary<string, string> values, string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : "";
        }

        private static string Element(string name, string value)
        {
            return "<" + name + ">" + SecurityElement.Escape(value) + "</" + name + ">";
        }

        private static string Error(int code, string message)
        {
            return Wrap("<error>" + Element("code", code.ToString()) + Element("message", message) + "</error>");
        }

        private static string Wrap(string content)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><radflash_command>" + content + "</radflash_command>";
        }
    }
}
