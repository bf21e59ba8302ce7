/*
 * Runs the uManage DriverActions against the uManageService executable. StandInService starts it
 * under mono with a site file of locations, groups and units written by the test, and follows it
 * through its console output. The tests check how ET readings become daily records, which series
 * request goes out, and what a unit without values gives. A last test checks that the next sample
 * time follows the configured delay.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using SYTAREX.External.WS.uManage;
using Xunit;

namespace SYTAREX.External.uManage.Tests
{
    /// <summary>
    /// The uManage stand-in (stubs/uManageService) started under Mono on a free port, with a site
    /// file the test writes.
    /// </summary>
    public sealed class StandInService : IDisposable
    {
        private readonly Process process;
        private readonly string siteFile = Path.GetTempFileName();

        public StandInService(string site)
        {
            File.WriteAllText(siteFile, site);
            string dir = AppContext.BaseDirectory;
            // The name of the output folder's parent is taken as the build configuration and
            // reused for the executable's bin folder.
            string configuration = new DirectoryInfo(dir).Parent.Name;
            // Walks up from the output folder to the folder holding SYTAREX.sln, which is the base
            // of the stubs path.
            while (!File.Exists(Path.Combine(dir, "SYTAREX.sln")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            // Binding to port 0 lets the system pick a free port. The listener is then stopped so
            // the service can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // Standard output is redirected, which requires UseShellExecute false, so the reader
            // below sees the readiness line and later the request lines.
            var start = new ProcessStartInfo("mono") { RedirectStandardOutput = true, UseShellExecute = false };
            start.ArgumentList.Add(Path.Combine(dir, "stubs", "uManageService", "bin", configuration, "net48", "uManageService.exe"));
            start.ArgumentList.Add(siteFile);
            start.ArgumentList.Add(port.ToString());
            process = Process.Start(start);
            var ready = new TaskCompletionSource<bool>();
            // Reads the console until the process closes it and keeps every line for Wrote. The
            // first line containing listening marks the service as ready.
            Task.Run(() =>
            {
                string line;
                while ((line = process.StandardOutput.ReadLine()) != null)
                {
                    lock (Output)
                        Output.Add(line);
                    if (line.Contains("listening"))
                        ready.TrySetResult(true);
                }
                // Reached when output ends. If ready was already set to true, this call changes
                // nothing.
                ready.TrySetResult(false);
            });
            // Waits up to 60 seconds. Both a timeout and a process that ended before printing
            // listening lead to the exception.
            if (!ready.Task.Wait(TimeSpan.FromSeconds(60)) || !ready.Task.Result)
                throw new InvalidOperationException("the stand-in did not start");
            Address = $"http://127.0.0.1:{port}/uManageServices/publicServices/";
        }

        public string Address { get; }

        /// <summary>The stand-in's console lines: one per series request.</summary>
        public List<string> Output { get; } = new List<string>();

        /// <summary>Whether the stand-in wrote such a line (within a few seconds).</summary>
        public bool Wrote(Func<string, bool> line)
        {
            // Checks 50 times, 100 ms apart, so for about five seconds, because the lines arrive
            // on the reader task.
            for (int i = 0; i < 50; i++)
            {
                // Locked because the reader task may be adding to the list at the same moment.
                lock (Output)
                    if (Output.Any(line))
                        return true;
                System.Threading.Thread.Sleep(100);
            }
            return false;
        }

        public void Dispose()
        {
            // Killing the process closes its output, which also ends the reader loop.
            process.Kill();
            process.WaitForExit();
            File.Delete(siteFile);
        }
    }

    public class uManageTests
    {
        /// <summary>
        /// Traced in the first test: 2024-05-01 gives 14.5 - 10.0 = 4.5, and its 12:00 zero adds
        /// nothing. The 2024-05-03 05:00 reading gives 3.2 to 2024-05-02, and the 2024-05-09
        /// reading lies after the range. U-VALVE has no values list.
        /// </summary>
        private const string Site = @"{ ""locations"": [ { ""key"": ""L-1"", ""text"": ""Farm"", ""groups"": [
  { ""key"": ""G-1"", ""text"": ""Weather"", ""units"": [
    { ""key"": ""U-ET"", ""text"": ""ET"", ""values"": [
      { ""date"": ""2024-05-01T12:00:00"", ""value"": 0 },
      { ""date"": ""2024-05-01T23:59:58"", ""value"": 10.0 },
      { ""date"": ""2024-05-01T23:59:59"", ""value"": 14.5 },
      { ""date"": ""2024-05-03T05:00:00"", ""value"": 3.2 },
      { ""date"": ""2024-05-09T05:00:00"", ""value"": 9.9 } ] },
    { ""key"": ""U-VALVE"", ""text"": ""Valve"" } ] } ] } ] }";

        /// <summary>
        /// The parameters pass through DriverParametersText into a new Driver, so they are used
        /// after a round trip through their text form. ETSeries joins location, group and unit
        /// texts with "..".
        /// </summary>
        private static Driver NewDriver(StandInService service, string series) => new Driver(new Driver
        {
            DriverPars = new DriverParameters { ServerAddress = service.Address, UserName = "farm", Password = "pw", DriverId = Guid.NewGuid(), ETSeries = series }
        }.DriverParametersText);

        [Fact]
        public async Task EtSeries_ForTheRange_BecomesDailyEtRecords()
        {
            using (var service = new StandInService(Site))
            {
                // Farm..Weather..ET resolves to the unit key U-ET, as the logged request shows.
                var records = await new DriverActions().SampleActual(NewDriver(service, "Farm..Weather..ET"), new DateTime(2024, 5, 1), new DateTime(2024, 5, 4));

                // A day's ET is its 23:59:59 total less the 23:59:58 reading; a positive reading
                // before 23:00 is the day before's ET. Readings after the range are not asked for.
                Assert.Equal(new[] { "2024-05-01 4.5 0", "2024-05-02 3.2 0" },
                    records.OrderBy(r => r.Date).Select(r => $"{r.Date:yyyy-MM-dd} {Math.Round(r.ET, 3)} {r.PP}"));
                // The service prints one line per series request, with the key, start and end. The
                // end is the range end, 2024-05-04.
                Assert.True(service.Wrote(line => line == "GetTimeSeriesData U-ET 2024-05-01T00:00:00 2024-05-04T00:00:00"));
            }
        }

        [Fact]
        public async Task AFailedSeriesReply_GivesNoRecords()
        {
            using (var service = new StandInService(Site))
            {
                // Farm..Weather..Valve resolves to U-VALVE, which has no values.
                var records = await new DriverActions().SampleActual(NewDriver(service, "Farm..Weather..Valve"), new DateTime(2024, 5, 1), new DateTime(2024, 5, 4));

                Assert.Empty(records);
                // The series request is still sent; only its reply yields nothing.
                Assert.True(service.Wrote(line => line.StartsWith("GetTimeSeriesData U-VALVE ")));
            }
        }

        [Fact]
        public void NextSample_OfAStationWithoutSensorsOrFlags_FollowsTheDelay()
        {
            // DelayBetweenSamples counts seconds: 600 after 08:00 gives 08:10.
            var driver = new Driver { DriverPars = new DriverParameters { DelayBetweenSamples = 600, LastSample = new DateTime(2024, 5, 1, 8, 0, 0) } };

            Assert.Equal(new DateTime(2024, 5, 1, 8, 10, 0), new DriverActions().GetNextSample(driver, true));
        }
    }
}
