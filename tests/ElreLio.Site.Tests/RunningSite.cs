/*
 * Starts the site and two project servers as separate mono processes for tests against a live
 * address. The constructor finds the repository from the test's own folder, starts each server on
 * a free loopback port with its project file, and writes a temporary site folder whose settings
 * point at the first server. It then starts the web host on that folder. Start blocks until a
 * process prints its ready text, so Address is set only once everything listens, and Dispose kills
 * every started process and removes the folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace ElreLio.Site.Tests
{
    /// <summary>
    /// The site as the README starts it: a copy of ElreLio (its own App_Data/settings.txt) under
    /// the xsp4 stand-in, with two SYTAREX server stand-ins: the README's example project (the site's
    /// server) and this test's own project, whose "Server" section names a web site licence. Neither
    /// answers licensed.
    /// </summary>
    public sealed class RunningSite : IDisposable
    {
        private readonly List<Process> processes = new List<Process>();
        private readonly string root;

        public string Address { get; }
        public int UnlicensedServerPort { get; }
        public int SecondServerPort { get; }
        public const string AdminLogin = "admin";
        public const string AdminPassword = "site-admin";

        public RunningSite()
        {
            // The name of the output folder's parent is taken as the build configuration, so the
            // helper programs run from the same configuration's build.
            string repo = AppContext.BaseDirectory;
            string configuration = new DirectoryInfo(repo).Parent.Name;
            // Walks up one folder at a time until the solution file appears; TrimEnd drops a
            // trailing separator, which would otherwise make GetDirectoryName return the same
            // folder.
            while (!File.Exists(Path.Combine(repo, "SYTAREX.sln")))
                repo = Path.GetDirectoryName(repo.TrimEnd(Path.DirectorySeparatorChar));
            string server = Path.Combine(repo, "stubs", "SytarexServer", "bin", configuration, "net48", "SytarexServer.exe");

            UnlicensedServerPort = FreePort();
            Start(server, "listening", Path.Combine(repo, "stubs", "SytarexServer", "example-project.json"), UnlicensedServerPort.ToString());
            root = Path.Combine(Path.GetTempPath(), "elrelio-site-" + Guid.NewGuid().ToString("N"));
            string second = Path.Combine(Directory.CreateDirectory(Path.Combine(root, "App_Data")).FullName, "second-project.json");
            // The second project's Server section sets SystemId 7 and both web site licence flags;
            // the site's settings below never name this server's port.
            File.WriteAllText(second, "{ \"Server\": { \"SystemId\": 7, \"LicenseHasWebSite\": true, \"LicenseInTrial\": true }, " +
                "\"Project\": { \"Id\": 1, \"Name\": \"Second farm\" } }");
            SecondServerPort = FreePort();
            Start(server, "listening", second, SecondServerPort.ToString());

            string site = Path.Combine(repo, "ElreLio");
            foreach (string folder in new[] { "bin", "Views", "Scripts" })
                Copy(Path.Combine(site, folder), Path.Combine(root, folder));
            File.Copy(Path.Combine(site, "Global.asax"), Path.Combine(root, "Global.asax"));
            File.Copy(Path.Combine(site, "Web.config"), Path.Combine(root, "Web.config"));
            // The settings point the site at the first server and give it the admin login; the
            // licence server address uses a further free port on which this class starts nothing.
            File.WriteAllText(Path.Combine(root, "App_Data", "settings.txt"),
                "{ \"IccServerAddrsess\": \"localhost\", \"IccServerPort\": " + UnlicensedServerPort + ", \"Language\": \"en-US\", " +
                "\"Login\": \"" + AdminLogin + "\", \"Password\": \"" + AdminPassword + "\", " +
                "\"LicenseServerAddress\": \"http://127.0.0.1:" + FreePort() + "/IccProLicenseAdmin/api/license/\" }");

            int port = FreePort();
            // Started last, so both servers already listen when the site first runs; the host
            // serves the temporary root on the chosen port.
            Start(Path.Combine(repo, "stubs", "XspHost", "bin", configuration, "net48", "XspHost.exe"), "Listening on port",
                "--address", "127.0.0.1", "--port", port.ToString(), "--root", root);
            Address = "http://127.0.0.1:" + port;
        }

        /// <summary>A client with its own cookies that does not follow redirects.</summary>
        public HttpClient Client()
        {
            // A CookieContainer per client keeps each client's sign-in separate, and with
            // redirects off a test sees the redirect response itself rather than its target.
            var handler = new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false };
            return new HttpClient(handler) { BaseAddress = new Uri(Address), Timeout = TimeSpan.FromMinutes(3) };
        }

        private void Start(string exe, string ready, params string[] args)
        {
            string arguments = string.Join(" ", new[] { exe }.Concat(args).Select(a => "\"" + a + "\""));
            Process process = Process.Start(new ProcessStartInfo("mono", arguments) { RedirectStandardOutput = true, UseShellExecute = false });
            processes.Add(process);
            var started = new TaskCompletionSource<bool>();
            // Reading continues after the ready line, so the child's output keeps draining; when
            // output ends without the ready text the result is false.
            Task.Run(() =>
            {
                string line;
                while ((line = process.StandardOutput.ReadLine()) != null)
                    if (line.Contains(ready))
                        started.TrySetResult(true);
                started.TrySetResult(false);
            });
            // Waits at most 60 seconds; a timeout or output that ended early both throw, and the
            // process stays in the list for Dispose.
            if (!started.Task.Wait(TimeSpan.FromSeconds(60)) || !started.Task.Result)
                throw new InvalidOperationException(Path.GetFileName(exe) + " did not start");
        }

        private static int FreePort()
        {
            // Binding to port 0 lets the system pick an unused loopback port, which is read back
            // and released at once.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string folder in Directory.GetDirectories(from))
                Copy(folder, Path.Combine(to, Path.GetFileName(folder)));
        }

        public void Dispose()
        {
            foreach (Process process in processes)
            {
                process.Kill();
                process.WaitForExit();
            }
            try
            {
                // An IOException while deleting is ignored, so a folder left behind does not fail
                // the run.
                Directory.Delete(root, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
