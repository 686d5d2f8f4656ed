/*
 * Runs the program's update check against a local update server reached as the HTTP proxy. Before
 * each check the server's answers are written into a file, and each result goes to a new Update
 * form. A newer version yields its version, download link and only the news dated after the last
 * look. An older version yields nothing, and an error answer yields its message.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using RadiationDoseTracker.Forms;
using SoftwareUpdateNetLibrary;
using Xunit;

namespace RadiationDoseTracker.Tests
{
    /// <summary>
    /// The update check as the main window runs it (SoftwareUpdateLibrary with the program's id, its
    /// result handed to the Update form's OnCheckerEvent), against the update server stand-in reached
    /// as the HTTP proxy, as the start command sets it.
    /// </summary>
    public class UpdateTests
    {
        [Fact]
        public void TheCheckReportsANewerVersionAndNewsAndNothingForAnOlderOne()
        {
            // Binding to port 0 lets the system pick a free port, which is read back and released
            // for the update server to take.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string file = Path.GetTempFileName();
            var server = new UpdateServer.UpdateServer(port, file);
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            // The previous proxy is saved and restored in finally, since DefaultWebProxy is
            // process-wide.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
            server.Start();
            try
            {
                Version current = typeof(Program).Assembly.GetName().Version;
                // News dated before this last look must not be reported.
                var lastLook = new DateTime(2026, 12, 1);
                Func<string, Update> check = answers =>
                {
                    // Each check rewrites the whole answer file, starting with the program id the
                    // check is made with.
                    File.WriteAllText(file, "program 00043.00.00\n" + answers);
                    var update = new Update();
                    update.OnCheckerEvent(null, (EventArgs)new SoftwareUpdateLibrary("00043.00.00", "en", current, lastLook, null).StartSync());
                    return update;
                };

                Update newer = check("version 9.1.0.0 2026-12-10T10:00:00\nname RDT\ndownload http://127.0.0.1/get\n" +
                                     "info 2026-11-20T08:00:00 Seen before | old\ninfo 2026-12-05T08:00:00 Moved | The server moved. | http://127.0.0.1/n\n");
                Assert.Null(newer.Error);
                Assert.Equal("9.1.0.0", newer.Vers.Version);
                Assert.Equal("http://127.0.0.1/get", newer.Vers.DownloadLink);
                Assert.Equal(new[] { "Moved" }, newer.Info.Select(i => i.Title));

                // An older version reports no version, no news and no error.
                Update older = check("version 0.9.0.0 2026-12-10T10:00:00\nname RDT\n");
                Assert.Null(older.Vers);
                Assert.Null(older.Info);
                Assert.Null(older.Error);

                // An error answer gives an Error whose message is the text after the code.
                Assert.Equal("Closed for upkeep", check("error 503 Closed for upkeep\n").Error.Message);
            }
            finally
            {
                server.Stop();
                WebRequest.DefaultWebProxy = proxy;
                File.Delete(file);
            }
        }
    }
}
