/*
 * Finds the solution root, takes a free loopback port and launches the built server with the
 * project file and port as arguments. The constructor blocks until a background reader sees
 * "listening" in the server's output or 60 seconds pass, and only then sets ServiceURI. Dispose
 * kills the process and waits for it to exit.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using SYTAREX.Service.Helper;

namespace SYTAREX.Application.Reports.Tests
{
    /// <summary>
    /// The SYTAREX server stand-in (stubs/SytarexServer) under Mono on a free port, loaded with the
    /// given project file; the SAL is pointed at it.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        private readonly Process process;

        public StandIn(string projectFile)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // The base directory's parent names the build configuration, for example Debug for a
            // base ending in bin/Debug/net48, and the server is looked up under that same
            // configuration.
            string configuration = new DirectoryInfo(dir).Parent.Name;
            // Walks up from the base directory until it reaches one that holds SYTAREX.sln.
            while (!File.Exists(Path.Combine(dir, "SYTAREX.sln")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            // Port 0 lets the OS choose a free port, and the listener is stopped at once so the
            // server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string exe = Path.Combine(dir, "stubs", "SytarexServer", "bin", configuration, "net48", "SytarexServer.exe");
            process = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" \"{projectFile}\" {port}") { RedirectStandardOutput = true, UseShellExecute = false });
            var ready = new TaskCompletionSource<bool>();
            Task.Run(() =>
            {
                string line;
                // The reader keeps draining output after the ready line; if output ends before
                // that line, the result is set to false.
                while ((line = process.StandardOutput.ReadLine()) != null)
                    if (line.Contains("listening"))
                        ready.TrySetResult(true);
                ready.TrySetResult(false);
            });
            // Throws when 60 seconds pass, or when output ends without a "listening" line.
            if (!ready.Task.Wait(TimeSpan.FromSeconds(60)) || !ready.Task.Result)
                throw new InvalidOperationException("the stand-in did not start");
            ServiceHelper.ServiceURI = $"net.tcp://localhost:{port}/NewSytarex/";
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }
}
