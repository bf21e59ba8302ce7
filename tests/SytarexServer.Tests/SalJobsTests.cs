using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using Xunit;

namespace SytarexServer.Tests
{
    /// <summary>
    /// The SYTAREX server stand-in started under Mono, as the README starts it, with the README's
    /// example project file, on a free port that ServiceHelper.ServiceURI is pointed at.
    /// </summary>
    public sealed class StandInServer : IDisposable
    {
        private readonly Process process;
        public string Uri { get; }

        public StandInServer()
        {
            string dir = AppContext.BaseDirectory;
            string configuration = new DirectoryInfo(dir).Parent.Name;
            while (!File.Exists(Path.Combine(dir, "SYTAREX.sln")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            string stub = Path.Combine(dir, "stubs", "SytarexServer");
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var start = new ProcessStartInfo("mono")
            {
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            start.ArgumentList.Add(Path.Combine(stub, "bin", configuration, "net48", "SytarexServer.exe"));
            start.ArgumentList.Add(Path.Combine(stub, "example-project.json"));
            start.ArgumentList.Add(port.ToString());
            process = Process.Start(start);
            var ready = new TaskCompletionSource<bool>();
            Task.Run(() =>
            {
                string line;
                while ((line = process.StandardOutput.ReadLine()) != null)
                    if (line.Contains("listening"))
                        ready.TrySetResult(true);
                ready.TrySetResult(false);
            });
            if (!ready.Task.Wait(TimeSpan.FromSeconds(60)) || !ready.Task.Result)
                throw new InvalidOperationException("the stand-in did not start");
            Uri = $"net.tcp://localhost:{port}/NewSytarex/";
            ServiceHelper.ServiceURI = Uri;
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }

    public class SalJobsTests : IClassFixture<StandInServer>
    {
        private readonly StandInServer server;

        public SalJobsTests(StandInServer server)
        {
            this.server = server;
        }

        [Fact]
        public async Task MainLineSAL_GetAll_returns_the_stored_main_lines()
        {
            var sal = new MainLineSAL();

            List<MainLine> lines = await sal.GetAll();

            Assert.Equal(SytarexServerErrorCodes.NoError, sal.ErrorCode);
            Assert.Contains(lines, l => l.Name == "North line" && l.FieldUnitId == 1);
            Assert.Contains(lines, l => l.Name == "South line");
        }

        [Fact]
        public async Task MainLineSAL_Save_then_Get_returns_the_saved_line()
        {
            var sal = new MainLineSAL();

            MainLine saved = await sal.Save(new MainLine { Name = "East line", FieldUnitId = 2, InternalNumber = 7 });
            MainLine read = await new MainLineSAL().Get(saved.Id);

            Assert.NotEqual(0, saved.Id);
            Assert.Equal("East line", read.Name);
            Assert.Equal(7, read.InternalNumber);
        }

        [Fact]
        public async Task DOValveSAL_Save_then_Get_returns_the_changed_valve()
        {
            var sal = new DOValveSAL();
            DOValve valve = await sal.Get(1);
            valve.Name = "Orchard valve";

            DOValve saved = await sal.Save(valve);
            DOValve read = await new DOValveSAL().Get(1);

            Assert.Equal(1, saved.Id);
            Assert.Equal("Orchard valve", read.Name);
        }

        [Fact]
        public async Task MainLineSAL_Get_of_an_unknown_id_returns_null_without_error()
        {
            var sal = new MainLineSAL();

            MainLine line = await sal.Get(999);

            Assert.Null(line);
            Assert.Equal(SytarexServerErrorCodes.NoError, sal.ErrorCode);
        }

        [Fact]
        public async Task MainLineSAL_GetAll_without_a_server_reports_a_communication_problem()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var sal = new MainLineSAL();
            ServiceHelper.ServiceURI = $"net.tcp://localhost:{closedPort}/NewSytarex/";
            try
            {
                List<MainLine> lines = await sal.GetAll();

                Assert.Null(lines);
                Assert.Equal(SytarexServerErrorCodes.CommunicationProblem, sal.ErrorCode);
            }
            finally
            {
                ServiceHelper.ServiceURI = server.Uri;
            }
        }
    }
}
