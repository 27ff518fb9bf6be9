/*
 * Gives the test class one running host. The constructor blocks until a GET of Address succeeds,
 * the tests reuse its Client, and xUnit calls Dispose once after the class's tests.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;

namespace ManageAlerts.Tests
{
    // Runs stubs/host/start until the page answers, and stops the whole process tree it started at the end.
    public class HostFixture : IDisposable
    {
        public const string Address = "http://127.0.0.1:8080/_layouts/ManageAlerts/MGAlerts.aspx";

        /// <summary>
        /// Five levels up from the build output folder,
        /// tests/ManageAlerts.Tests/bin/&lt;configuration&gt;/&lt;framework&gt;/, which reaches the
        /// folder that holds stubs/.
        /// </summary>
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../.."));

        public readonly HttpClient Client = new HttpClient();

        private readonly Process host;

        public HostFixture()
        {
            host = Process.Start("bash", Path.Combine(Root, "stubs/host/start"));
            // Polls every 2 seconds, and waited counts failed polls, so it gives up on the 302nd
            // failure (about ten minutes) or as soon as the script has exited.
            for (int waited = 0; !Answers(); waited++)
            {
                if (host.HasExited || waited > 300)
                {
                    throw new Exception("stubs/host/start did not serve the page");
                }
                Thread.Sleep(2000);
            }
        }

        private bool Answers()
        {
            try
            {
                // A refused connection comes out of .Result as AggregateException and counts as
                // not answering yet; an error status also gives false.
                return Client.GetAsync(Address).Result.IsSuccessStatusCode;
            }
            catch (AggregateException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            // Kill(true) also ends every process started under bash, not just the script.
            host.Kill(true);
        }
    }
}
