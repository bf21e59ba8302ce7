using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using ICCPRO_AccReport;
using SYTAREX.Service.Helper;
using Xunit;

namespace ICCPRO.AccReport.Tests
{
    /// <summary>
    /// The server stand-in, started under Mono on a free port with a project file of one day's
    /// accumulations: two main lines, the first with a valve and a fertilizer pump.
    /// </summary>
    public sealed class StandInServer : IDisposable
    {
        private readonly Process process;
        public readonly string ExportDirectory = Path.Combine(Path.GetTempPath(), "accreport-" + Guid.NewGuid().ToString("N"));

        public StandInServer()
        {
            Directory.CreateDirectory(ExportDirectory);
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string configuration = new DirectoryInfo(dir).Parent.Name;
            while (!File.Exists(Path.Combine(dir, "SYTAREX.sln")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            string project = Path.Combine(ExportDirectory, "project.json");
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            File.WriteAllText(project, @"{
  ""Project"": { ""Id"": 1, ""Name"": ""Test farm"" },
  ""Unit"": [ { ""Id"": 41, ""Name"": ""Liter"", ""A"": 1 }, { ""Id"": 42, ""Name"": ""Cubic meter"", ""A"": 0.001 } ],
  ""MainLine"": [
    { ""Id"": 1, ""Name"": ""North"", ""MeterID"": 11, ""FertPump1"": 3, ""MainLineValves"": [ { ""Id"": 1, ""MainLineID"": 1, ""DOValveID"": 5 } ] },
    { ""Id"": 2, ""Name"": ""South"", ""MeterID"": 12 } ],
  ""FertPump"": [ { ""Id"": 3, ""Name"": ""Pump A"", ""MeterID"": 13 } ],
  ""ReportDefinition"": { ""Id"": 101, ""ReportType"": 101, ""Name"": ""Daily"", ""ExportPath"": " + Json(ExportDirectory) + @", ""ExportFileName"": ""acc"",
    ""ParentDataSource"": { ""Name"": ""System"", ""ChildrenDataSource"": [
      { ""Name"": ""North"", ""Items"": [ { ""NameItemData"": ""WaterQuantity"" }, { ""NameItemData"": ""WaterTime"" }, { ""NameItemData"": ""FertQuantity1"" }, { ""NameItemData"": ""FertTime1"" } ] },
      { ""Name"": ""South"", ""Items"": [ { ""NameItemData"": ""WaterQuantity"" }, { ""NameItemData"": ""FertTime1"" } ] } ] } },
  ""HistoryValveAccumulation"": [
    { ""Id"": 1, ""ValveId"": 5, ""Time"": """ + today + @"T00:01:00"", ""DeltaTime"": 3600, ""DeltaQuantity"": 12000, ""DeltaFert1Time"": 900 },
    { ""Id"": 2, ""ValveId"": 5, ""Time"": """ + today + @"T00:02:00"", ""DeltaTime"": 1800, ""DeltaQuantity"": 6000 } ],
  ""HistoryMeterAccumulation"": [
    { ""Id"": 1, ""EntityId"": 11, ""EntityType"": 5, ""Time"": """ + today + @"T00:01:00"", ""Delta"": 12000, ""Accumulator"": 512000 },
    { ""Id"": 2, ""EntityId"": 11, ""EntityType"": 5, ""Time"": """ + today + @"T00:02:00"", ""Delta"": 6000, ""Accumulator"": 518000 },
    { ""Id"": 3, ""EntityId"": 13, ""EntityType"": 5, ""Time"": """ + today + @"T00:01:00"", ""Delta"": 40, ""Accumulator"": 940 },
    { ""Id"": 4, ""EntityId"": 12, ""EntityType"": 5, ""Time"": """ + today + @"T00:01:00"", ""Delta"": 2500, ""Accumulator"": 72500 } ]
}");
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string exe = Path.Combine(dir, "stubs", "SytarexServer", "bin", configuration, "net48", "SytarexServer.exe");
            process = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" \"{project}\" {port}") { RedirectStandardOutput = true, UseShellExecute = false });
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
            ServiceHelper.ServiceURI = $"net.tcp://localhost:{port}/NewSytarex/";
        }

        private static string Json(string text) => "\"" + text.Replace("\\", "\\\\") + "\"";

        /// <summary>
        /// The file the report writes: its export path and file name joined with a backslash.
        /// </summary>
        public string ReportFile => ExportDirectory + "\\acc.csv";

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
            File.Delete(ReportFile);
            Directory.Delete(ExportDirectory, true);
        }
    }

    public class AccReportTests : IClassFixture<StandInServer>
    {
        private readonly StandInServer server;

        public AccReportTests(StandInServer server)
        {
            this.server = server;
        }

        private static string Cells(params string[] cells) => "\"" + string.Join("\",\"", cells) + "\"";

        [Fact]
        public async Task Daily_WritesWaterAndFertiliserPerMainLine()
        {
            File.Delete(server.ReportFile);

            await ICCPRO_AccReport.AccReport.Main(new[] { "daily", "night run" });

            string[] lines = File.ReadAllLines(server.ReportFile, Encoding.UTF8);
            Assert.Equal(3, lines.Length);
            Assert.StartsWith("\"" + DateTime.Today.ToString("ddMMyyyy") + "\"", lines[0]);
            string data = lines[2];
            Assert.Contains(Cells("          18.000", "M³", "         518.000", "M³", "night run", "כמות", "North"), data);
            Assert.Contains(Cells("           01:30") + ",," + Cells("           00:00") + ",," + Cells("night run", "זמן", "North"), data);
            Assert.Contains(Cells("          40.000", "ליטר", "         940.000", "ליטר", "night run", "דשן1 נפח", "North"), data);
            Assert.Contains(Cells("           00:15") + ",," + Cells("           00:00") + ",," + Cells("night run", "דשן1 זמן", "North"), data);
            Assert.Contains(Cells("           2.500", "M³", "          72.500", "M³", "night run", "כמות", "South"), data);
            // South has no fertilizer pump, so its FertTime1 item writes nothing.
            Assert.DoesNotContain("\"South\"", data.Substring(data.IndexOf("\"South\"") + 1));
        }

        [Fact]
        public async Task AReportKindTheServerHasNoDefinitionFor_WritesNoFile()
        {
            File.Delete(server.ReportFile);

            await ICCPRO_AccReport.AccReport.Main(new[] { "WEEKLY" });

            Assert.False(File.Exists(server.ReportFile));
        }
    }
}
