/*
 * The fixture writes a project file into a fresh temp folder, with report definitions that export
 * back into that same folder, and then starts StandIn on it. Each test deletes the report file,
 * runs AccReport.Main with a report kind and reads the CSV it leaves. The daily run passes a
 * second argument, which reappears in every row. Readings are dated from DateTime.Today, so the
 * daily window holds the same ones on any day. The personal definition's fixed range picks only
 * the readings dated in March 2024.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ICCPRO_AccReport;
using SYTAREX.Application.Reports.Tests;
using Xunit;

namespace ICCPRO.AccReport.Tests
{
    /// <summary>
    /// The server stand-in, started under Mono on a free port with a project file of accumulations:
    /// two main lines, the first with a valve and a fertilizer pump, each with readings of today,
    /// of yesterday and of a past personal period (1 March 2024), and readings outside it.
    /// </summary>
    public sealed class StandInServer : IDisposable
    {
        /// <summary>
        /// Started last in the constructor, once the project file exists, and disposed first.
        /// </summary>
        private readonly StandIn server;
        public readonly string ExportDirectory = Path.Combine(Path.GetTempPath(), "accreport-" + Guid.NewGuid().ToString("N"));

        public StandInServer()
        {
            Directory.CreateDirectory(ExportDirectory);
            string project = Path.Combine(ExportDirectory, "project.json");
            string today = DateTime.Today.ToString("yyyy-MM-dd"), yesterday = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
            // The report body shared by definitions 101 and 105: the export folder and name, and a
            // data source tree with four items under North and two under South.
            string definition = @"""ExportPath"": " + Json(ExportDirectory) + @", ""ExportFileName"": ""acc"",
    ""ParentDataSource"": { ""Name"": ""System"", ""ChildrenDataSource"": [
      { ""Name"": ""North"", ""Items"": [ { ""NameItemData"": ""WaterQuantity"" }, { ""NameItemData"": ""WaterTime"" }, { ""NameItemData"": ""FertQuantity1"" }, { ""NameItemData"": ""FertTime1"" } ] },
      { ""Name"": ""South"", ""Items"": [ { ""NameItemData"": ""WaterQuantity"" }, { ""NameItemData"": ""FertTime1"" } ] } ] } }";
            // Unit A acts as a factor. For example, 12000 + 6000 liters on meter 11 today become
            // 18000 × 0.001 = 18.000 cubic meters, and the latest accumulator 518000 becomes
            // 518.000. Definition 105 carries XML whose Custom range covers only 1 March 2024.
            File.WriteAllText(project, @"{
  ""Project"": { ""Id"": 1, ""Name"": ""Test farm"" },
  ""Unit"": [ { ""Id"": 41, ""Name"": ""Liter"", ""A"": 1 }, { ""Id"": 42, ""Name"": ""Cubic meter"", ""A"": 0.001 } ],
  ""MainLine"": [
    { ""Id"": 1, ""Name"": ""North"", ""MeterID"": 11, ""FertPump1"": 3, ""MainLineValves"": [ { ""Id"": 1, ""MainLineID"": 1, ""DOValveID"": 5 } ] },
    { ""Id"": 2, ""Name"": ""South"", ""MeterID"": 12, ""MainLineValves"": [ { ""Id"": 2, ""MainLineID"": 2, ""DOValveID"": 6 } ] } ],
  ""FertPump"": [ { ""Id"": 3, ""Name"": ""Pump A"", ""MeterID"": 13 } ],
  ""ReportDefinition"": [ { ""Id"": 101, ""ReportType"": 101, ""Name"": ""Daily"", " + definition + @",
    { ""Id"": 105, ""ReportType"": 105, ""Name"": ""March"", ""Definition"": " + Json(@"<ReportTimeScopeDef xmlns='http://schemas.datacontract.org/2004/07/SYTAREX.Service.Interfaces.ReportDef'><DateRange>Custom</DateRange><FirstTime>2024-03-01T00:00:00</FirstTime><LastTime>2024-03-01T23:59:59</LastTime></ReportTimeScopeDef>") + @", " + definition + @" ],
  ""HistoryValveAccumulation"": [
    { ""Id"": 1, ""ValveId"": 5, ""Time"": """ + today + @"T00:01:00"", ""DeltaTime"": 3600, ""DeltaQuantity"": 12000, ""DeltaFert1Time"": 900 },
    { ""Id"": 2, ""ValveId"": 5, ""Time"": """ + today + @"T00:02:00"", ""DeltaTime"": 1800, ""DeltaQuantity"": 6000 },
    { ""Id"": 3, ""ValveId"": 5, ""Time"": """ + yesterday + @"T23:00:00"", ""DeltaTime"": 7200, ""DeltaFert1Time"": 600 },
    { ""Id"": 4, ""ValveId"": 6, ""Time"": """ + today + @"T00:03:00"", ""DeltaTime"": 600 },
    { ""Id"": 5, ""ValveId"": 5, ""Time"": ""2024-03-01T06:00:00"", ""DeltaTime"": 2400, ""DeltaFert1Time"": 300 },
    { ""Id"": 6, ""ValveId"": 5, ""Time"": ""2024-03-02T06:00:00"", ""DeltaTime"": 9000 } ],
  ""HistoryMeterAccumulation"": [
    { ""Id"": 1, ""EntityId"": 11, ""EntityType"": 5, ""Time"": """ + today + @"T00:01:00"", ""Delta"": 12000, ""Accumulator"": 512000 },
    { ""Id"": 2, ""EntityId"": 11, ""EntityType"": 5, ""Time"": """ + today + @"T00:02:00"", ""Delta"": 6000, ""Accumulator"": 518000 },
    { ""Id"": 3, ""EntityId"": 11, ""EntityType"": 5, ""Time"": """ + yesterday + @"T23:00:00"", ""Delta"": 50000, ""Accumulator"": 500000 },
    { ""Id"": 4, ""EntityId"": 13, ""EntityType"": 5, ""Time"": """ + today + @"T00:01:00"", ""Delta"": 40, ""Accumulator"": 940 },
    { ""Id"": 5, ""EntityId"": 12, ""EntityType"": 5, ""Time"": """ + today + @"T00:01:00"", ""Delta"": 2500, ""Accumulator"": 72500 },
    { ""Id"": 6, ""EntityId"": 11, ""EntityType"": 5, ""Time"": ""2024-03-01T06:00:00"", ""Delta"": 4000, ""Accumulator"": 104000 },
    { ""Id"": 7, ""EntityId"": 11, ""EntityType"": 5, ""Time"": ""2024-02-29T06:00:00"", ""Delta"": 7000, ""Accumulator"": 100000 } ]
}");
            server = new StandIn(project);
        }

        /// <summary>
        /// Doubles backslashes so a path stays one JSON string. The definition XML uses
        /// single-quoted attributes, so it passes through with no further escaping.
        /// </summary>
        private static string Json(string text) => "\"" + text.Replace("\\", "\\\\") + "\"";

        /// <summary>
        /// The file the report writes: its export path and file name joined with a backslash.
        /// </summary>
        public string ReportFile => ExportDirectory + "\\acc.csv";

        /// <summary>
        /// Where the path separator is '/', ExportDirectory + "\\acc.csv" names a file beside the
        /// folder rather than in it. That is why the file is deleted on its own before the folder
        /// goes.
        /// </summary>
        public void Dispose()
        {
            server.Dispose();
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

        /// <summary>
        /// Quotes each cell and joins the cells with commas, so Cells("a", "b") gives "a","b". Rows
        /// with empty cells are built by joining such groups with ",,".
        /// </summary>
        private static string Cells(params string[] cells) => "\"" + string.Join("\",\"", cells) + "\"";

        [Fact]
        public async Task Daily_WritesTodaysWaterAndFertiliserPerMainLine_OneRowALine()
        {
            // Every test writes the same file, so removing it first keeps an earlier run's output
            // from being read.
            File.Delete(server.ReportFile);

            // North traced: water is 18.000 of 518.000, and valve 5 time is 3600 + 1800 s = 01:30.
            // Fertilizer time is 900 s = 00:15, and pump meter 13 gives 40 liters of 940 with
            // factor 1. South's meter 12 gives 2500 × 0.001 = 2.500 of 72.500.
            await ICCPRO_AccReport.AccReport.Main(new[] { "daily", "night run" });

            string[] lines = File.ReadAllLines(server.ReportFile, Encoding.UTF8);
            // A header line opening with today's date in ddMMyyyy form, then one empty line before
            // the data rows.
            Assert.StartsWith("\"" + DateTime.Today.ToString("ddMMyyyy") + "\"", lines[0]);
            Assert.Equal("", lines[1]);
            // Yesterday's readings are not counted; South has no fertilizer pump, so its FertTime1 item writes nothing.
            Assert.Collection(lines.Skip(2),
                l => Assert.Contains(Cells("          18.000", "M³", "         518.000", "M³", "night run", "כמות", "North"), l),
                l => Assert.Contains(Cells("           01:30") + ",," + Cells("           00:00") + ",," + Cells("night run", "זמן", "North"), l),
                l => Assert.Contains(Cells("          40.000", "ליטר", "         940.000", "ליטר", "night run", "דשן1 נפח", "North"), l),
                l => Assert.Contains(Cells("           00:15") + ",," + Cells("           00:00") + ",," + Cells("night run", "דשן1 זמן", "North"), l),
                l => Assert.Contains(Cells("           2.500", "M³", "          72.500", "M³", "night run", "כמות", "South"), l));
        }

        [Fact]
        public async Task Personal_TotalsOnlyThePeriodOfItsDefinition()
        {
            File.Delete(server.ReportFile);

            // Only the readings of 1 March 2024 count. Meter 11's 4000 liters give 4.000 of
            // 104.000, valve 5's 2400 s give 00:40, and its 300 s of fertilizer give 00:05. The 29
            // February and 2 March readings fall outside the range.
            await ICCPRO_AccReport.AccReport.Main(new[] { "PERSONAL" });

            string[] lines = File.ReadAllLines(server.ReportFile, Encoding.UTF8);
            // Two header lines and three rows: no row is expected for the pump or for South,
            // neither of which has a reading in the period.
            Assert.Equal(5, lines.Length);
            Assert.Contains(Cells("           4.000", "M³", "         104.000", "M³"), lines[2]);
            Assert.Contains(Cells("           00:40"), lines[3]);
            Assert.Contains(Cells("           00:05"), lines[4]);
        }

        [Fact]
        public async Task AReportKindTheServerHasNoDefinitionFor_WritesNoFile()
        {
            File.Delete(server.ReportFile);

            // The project defines only report types 101 and 105, so this kind finds no definition.
            // Deleting the file first makes its absence a result of this run.
            await ICCPRO_AccReport.AccReport.Main(new[] { "WEEKLY" });

            Assert.False(File.Exists(server.ReportFile));
        }
    }
}
