/*
 * Tests that build each Manage*Report against a FakeServer, whose Answer registrations return
 * canned service responses, then check the results. Most tests call RunReport and then GetExcel,
 * and read the CSV back through Rows and Cell. Others read server.Calls to check the requests a
 * report sent, or call the full-data and signal-loss methods directly. Every test starts from the
 * constructor's state: a static unit cache holding liters and cubic meters, and a project named
 * Demo. Dispose frees the fake server and deletes the export file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OxyPlot.Series;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Interfaces.ReportDef;
using SYTAREX.Service.Interfaces.ReportDef.ChartReport;
using Xunit;

namespace SYTAREX.Application.Reports.Tests
{
    /// <summary>
    /// Reports built through their own Manage*Report classes from data the fake server holds, and
    /// written to a file. One class, so the shared ServiceHelper.ServiceFactory and caches are never
    /// set by two tests at once.
    /// </summary>
    public class ReportTests : IDisposable
    {
        /// <summary>
        /// All time scopes and sample times are built from this local midnight. Samples go to the
        /// fake server through Utilities.GetUTC, and the expected cells are written in local time
        /// again.
        /// </summary>
        private static readonly DateTime Day1 = new DateTime(2024, 3, 1);
        /// <summary>
        /// xUnit builds a new instance for every test, so Answer registrations and recorded Calls
        /// never carry over from one test to the next.
        /// </summary>
        private readonly FakeServer server = new FakeServer();
        /// <summary>
        /// GetTempFileName creates the file at once. Every test that exports writes into it, and
        /// Dispose removes it.
        /// </summary>
        private readonly string file = Path.GetTempFileName();

        public ReportTests()
        {
            // Unit factors: liters have A = 1 and cubic meters have A = 0.001. The expected cells
            // follow from them; for example 1250 liters is written as "1.25".
            var cache = new CacheData();
            cache.BuildData(new List<Unit>
            {
                new Unit { Id = (int)Unit.Units.Liter, A = 1, Abbreviation = "L" },
                new Unit { Id = (int)Unit.Units.CubicMeter, A = 0.001, Abbreviation = "m3" },
            });
            // This is a static, which is why every report test lives in this one class.
            CacheData.Cache = cache;
            // Built only for its side effect. The valve test expects a "ProjectName,Demo" line in
            // the export.
            new ProjectBL(new Project { Name = "Demo" });
        }

        /// <summary>
        /// Runs after every test, including failed ones, so the temp file does not pile up.
        /// </summary>
        public void Dispose()
        {
            server.Dispose();
            File.Delete(file);
        }

        /// <summary>
        /// Runs from Day1 00:00 to one millisecond before Day1 + 2 days. At daily resolution this
        /// gives exactly two periods, which is why the expected arrays have two entries.
        /// </summary>
        private static ReportTimeScopeDef TwoDays() => new ReportTimeScopeDef
        {
            DateRange = ReportTimeScopeDef.DateRanges.Custom,
            FirstTime = Day1,
            LastTime = Day1.AddDays(2).AddMilliseconds(-1),
        };

        /// <summary>
        /// The rows of one data source in the CSV that the report's Excel export writes.
        /// </summary>
        private List<string[]> Rows(string dataSource)
        {
            // Splits on plain commas. A data-source heading is a line with a single cell, and a
            // data or header line has more than one.
            var lines = File.ReadAllLines(file).Select(l => l.Split(',')).ToList();
            // Finds the first line that is exactly the data-source name. Assert.True then fails
            // with a message if the export has no such block.
            int start = lines.FindIndex(l => l.Length == 1 && l[0] == dataSource);
            Assert.True(start >= 0, dataSource + " missing from the export");
            // Takes the lines after the heading until the first line of one cell, such as a blank
            // line or the next heading. rows[0] is the column header, which is why callers Skip(1)
            // before reading values.
            return lines.Skip(start + 1).TakeWhile(l => l.Length > 1).ToList();
        }

        /// <summary>
        /// Looks up the column's position by name in the header row. An unknown name gives index
        /// -1, and indexing the row then throws.
        /// </summary>
        private static string Cell(List<string[]> rows, string[] row, string column) => row[Array.IndexOf(rows[0], column)];

        // The "User login" event type (IccId 10) and an event of the given type at each given hour of Day1.
        private void AnswerEvents(bool userAction, params (int Type, int Hour)[] events)
        {
            // The single event type has Id 3 and IccId 10. The events below refer to it through
            // Type = 10, and the export is expected to show EventTypeId 3.
            server.Answer<IEventTypeService>("GetData", request => new EventTypeResponse
            {
                EventTypes = new List<EventType> { new EventType { Id = 3, IccId = 10, Name = "User login", UserAction = userAction } },
            });
            // Ids are numbered from 1 in the order given. LogTime and StartTime are both the
            // event's hour on Day1.
            server.Answer<IEventLogService>("GetData", request => new EventLogResponse
            {
                EventLogs = events.Select((e, i) => new EventLog { Id = i + 1, EventType = e.Type, LogTime = Utilities.GetUTC(Day1.AddHours(e.Hour)), StartTime = Utilities.GetUTC(Day1.AddHours(e.Hour)) }).ToList(),
            });
        }

        [Fact]
        public async Task ValveAccumulation_SumsEachDaysDeltas_AndCarriesTheAccumulatorIntoCubicMeters()
        {
            // The crop and fertilizer lookups return empty lists, so no crop or fertilizer names
            // reach the valve rows.
            server.Answer<ICropTypeService>("GetData", request => new CropTypeResponse { LookupDataList = new List<LookupData>() });
            server.Answer<IFertTypeService>("GetData", request => new FertTypeResponse { FertTypes = new List<FertType>() });
            // Valve 5 has two records on day 1: 1000 L over 600 s at 06:00, and 250 L over 60 s at
            // 08:00. Day 2 has none.
            server.Answer<ILogAccumulationHistroryService>("GetData", request => new LogAccumulationHistroryResponse
            {
                DOs = new List<DigitalOutputLookupData> { new DigitalOutputLookupData { Id = 5, Name = "V5" } },
                ValvesAccumulation = new List<HistoryValveAccumulation>
                {
                    new HistoryValveAccumulation { Id = 1, ValveId = 5, Time = Utilities.GetUTC(Day1.AddHours(6)), DeltaQuantity = 1000, AccQuantity = 1000, DeltaTime = 600, AccTime = 600 },
                    new HistoryValveAccumulation { Id = 2, ValveId = 5, Time = Utilities.GetUTC(Day1.AddHours(8)), DeltaQuantity = 250, AccQuantity = 1250, DeltaTime = 60, AccTime = 660 },
                },
            });
            // One digital-output section listing valve 5. ShowItemWithoutData keeps the valve's
            // row for day 2, when it has no records.
            var def = new ValveAccReportDef
            {
                TimeScope = TwoDays(),
                TimeResolution = (int)ReportTimeReolution.Daily,
                Sections = new List<ValveAccReportDef.ValveReportSection> { new ValveAccReportDef.ValveReportSection { Id = 1, ContentType = (int)IccEntityType.DigitalOutput, ShowElements = true, ShowItemWithoutData = true } },
                SectionItems = new List<ValveAccReportDef.SectionItem> { new ValveAccReportDef.SectionItem { SectionId = 1, Id = 5, ItemType = (int)IccEntityType.DigitalOutput } },
            };

            using (var report = new ManageValveAccReport(def))
            {
                await report.RunReport(CancellationToken.None);
                report.GetExcel(file);
            }

            var rows = Rows("ValveAcc");
            // Three rows: the header and one row per day.
            Assert.Equal(3, rows.Count);
            // Day 1 is (1000 + 250) × 0.001 = 1.25 m3, and day 2 is 0. The accumulator stays at
            // 1.25 on day 2, and the duration is 600 + 60 = 660 s on day 1 and 0 on day 2.
            Assert.Equal(new[] { "1.25", "0" }, rows.Skip(1).Select(r => Cell(rows, r, "Quantity")));
            Assert.Equal(new[] { "1.25", "1.25" }, rows.Skip(1).Select(r => Cell(rows, r, "QuantityAccumulator")));
            Assert.Equal(new[] { "660", "0" }, rows.Skip(1).Select(r => Cell(rows, r, "Duration")));
            // The project set up in the constructor is written into the export as a key-value
            // line.
            Assert.Contains(File.ReadAllLines(file), l => l.StartsWith("ProjectName,Demo"));
        }

        [Fact]
        public async Task MeterAccumulation_GivesAPeriodWithoutReadingsThePreviousAccumulator()
        {
            // Meter 7 has a single reading, at 05:00 on day 1: a delta of 2000 and an accumulator
            // of 52000.
            server.Answer<ILogAccumulationHistroryService>("GetData", request => new LogAccumulationHistroryResponse
            {
                Meters = new List<MeterLookupData> { new MeterLookupData { Id = 7, Name = "M7" } },
                MetersAccumulation = new List<HistoryMeterAccumulation>
                {
                    new HistoryMeterAccumulation { Id = 1, EntityId = 7, EntityType = (int)IccEntityType.MeterDI, Time = Utilities.GetUTC(Day1.AddHours(5)), Delta = 2000, Accumulator = 52000 },
                },
            });
            var def = new MeterAccReportDef
            {
                TimeScope = TwoDays(),
                TimeResolution = (int)ReportTimeReolution.Daily,
                Sections = new List<MeterAccReportDef.MeterReportSection> { new MeterAccReportDef.MeterReportSection { Id = 1, ContentType = (int)IccEntityType.MeterDI, ShowElements = true } },
                SectionItems = new List<MeterAccReportDef.SectionItem> { new MeterAccReportDef.SectionItem { SectionId = 1, Id = 7, ItemType = (int)IccEntityType.MeterDI } },
            };

            using (var report = new ManageMeterAccReport(def))
            {
                await report.RunReport(CancellationToken.None);
                report.GetExcel(file);
            }

            var rows = Rows("MeterAcc");
            // 2000 L is 2 m3 on day 1, and day 2 has no reading, so its quantity is 0. The
            // accumulator column gives day 2 the last known value, 52000 × 0.001 = 52.
            Assert.Equal(new[] { "2", "0" }, rows.Skip(1).Select(r => Cell(rows, r, "Quantity")));
            Assert.Equal(new[] { "52", "52" }, rows.Skip(1).Select(r => Cell(rows, r, "QuantityAccumulator")));
            // The Entity block maps the meter's id to its lookup name.
            var entity = Rows("Entity");
            Assert.Equal("M7", Cell(entity, entity[1], "Name"));
        }

        [Fact]
        public async Task MeterAccumulation_RunsForAFieldUnitSectionWhoseUnitTheLookupNoLongerHolds()
        {
            // The field-unit lookup is empty, so it no longer holds unit 9, the section's
            // ContentId. The meter-DI lookup still lists M7.
            server.Answer<IFieldUnitService>("GetData", request => new FieldUnitResponse { LookupDataList = new List<LookupData>() });
            server.Answer<IMeterDIService>("GetData", request => new MeterDIResponse { LookupDataList = new List<MeterLookupData> { new MeterLookupData { Id = 7, Name = "M7" } } });
            server.Answer<ILogAccumulationHistroryService>("GetData", request => new LogAccumulationHistroryResponse
            {
                Meters = new List<MeterLookupData> { new MeterLookupData { Id = 7, Name = "M7" } },
                MetersAccumulation = new List<HistoryMeterAccumulation>
                {
                    new HistoryMeterAccumulation { Id = 1, EntityId = 7, EntityType = (int)IccEntityType.MeterDI, Time = Utilities.GetUTC(Day1.AddHours(5)), Delta = 2000, Accumulator = 52000 },
                },
            });
            // The section is scoped to field unit 9 and has no section items. The run must still
            // finish and export meter 7's data.
            var def = new MeterAccReportDef
            {
                TimeScope = TwoDays(),
                TimeResolution = (int)ReportTimeReolution.Daily,
                Sections = new List<MeterAccReportDef.MeterReportSection> { new MeterAccReportDef.MeterReportSection { Id = 1, ContentType = (int)IccEntityType.FieldUnit, ContentId = 9, ShowElements = true } },
                SectionItems = new List<MeterAccReportDef.SectionItem>(),
            };

            using (var report = new ManageMeterAccReport(def))
            {
                await report.RunReport(CancellationToken.None);
                report.GetExcel(file);
            }

            var rows = Rows("MeterAcc");
            // Same numbers as the previous meter test: 2 m3 on day 1 and 0 on day 2.
            Assert.Equal(new[] { "2", "0" }, rows.Skip(1).Select(r => Cell(rows, r, "Quantity")));
        }

        [Fact]
        public async Task CombinedAccumulation_RunsWithAProjectDepthUnitOutsideTheUnitCache_AndAsksMetersAndValvesForOneUtcWindow()
        {
            // Only crop types and one history response are answered. The history response has M7
            // and empty meter and valve lists.
            server.Answer<ICropTypeService>("GetData", request => new CropTypeResponse { LookupDataList = new List<LookupData>() });
            server.Answer<ILogAccumulationHistroryService>("GetData", request => new LogAccumulationHistroryResponse
            {
                Meters = new List<MeterLookupData> { new MeterLookupData { Id = 7, Name = "M7" } },
                ValvesAccumulation = new List<HistoryValveAccumulation>(),
                MetersAccumulation = new List<HistoryMeterAccumulation>(),
            });
            // No TimeResolution is set. The section is for digital outputs, but its one item is
            // meter 7, marked with ITEMTYPE_METER.
            var def = new CombinedAccReportDef
            {
                TimeScope = TwoDays(),
                Sections = new List<CombinedAccReportDef.CombinedReportSection> { new CombinedAccReportDef.CombinedReportSection { Id = 1, ContentType = (int)IccEntityType.DigitalOutput, ShowElements = true } },
                SectionItems = new List<CombinedAccReportDef.SectionItem> { new CombinedAccReportDef.SectionItem { SectionId = 1, Id = 7, ItemType = CombinedAccReportDef.ITEMTYPE_METER } },
            };
            // The previous TZ value is kept so the finally block can restore it. A null value
            // there removes the variable again.
            string zone = Environment.GetEnvironmentVariable("TZ");
            // Jerusalem's offset from UTC is non-zero, so a local-to-UTC conversion that is done
            // twice or not at all shows up in the request times.
            Environment.SetEnvironmentVariable("TZ", "Asia/Jerusalem");
            // Clears the cached local time zone so TimeZoneInfo picks up the changed TZ. The
            // finally block clears it again after restoring.
            TimeZoneInfo.ClearCachedData();
            try
            {
                using (var report = new ManageCombinedAccReport(def))
                    await report.RunReport(CancellationToken.None);

                // Calls records each request under "Interface.Method". The matching values are
                // cast back to the history request type.
                var requests = server.Calls.Where(c => c.Key == "ILogAccumulationHistroryService.GetData").Select(c => (LogAccumulationHistroryRequest)c.Value).ToList();
                // Two history requests are expected, one for meters and one for valves.
                Assert.Equal(2, requests.Count);
                // Both requests must carry the same window: the UTC forms of the scope's local
                // start and end.
                Assert.All(requests, r => Assert.Equal((Utilities.GetUTC(Day1), Utilities.GetUTC(Day1.AddDays(2).AddMilliseconds(-1))), (r.FromTime, r.ToTime)));
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public async Task EventReport_WritesEachEventWithItsTypeAndTimes()
        {
            // The type allows user actions, and two events of IccId 10 fall at 09:00 and 10:00 on
            // day 1.
            AnswerEvents(true, (10, 9), (10, 10));
            var def = new EventReportDef { TimeScope = TwoDays() };

            using (var report = new ManageEventReport(def))
            {
                await report.RunReport(CancellationToken.None);
                report.GetExcel(file);
            }

            // Single fails if the event log was asked for more or less than once. The request's
            // start must be the UTC form of Day1.
            var request = (EventLogRequest)server.Calls.Single(c => c.Key == "IEventLogService.GetData").Value;
            Assert.Equal(Utilities.GetUTC(Day1), request.FromTime);
            var rows = Rows("Events");
            // The start times come back in local time. They are compared with DateTime.ToString in
            // the current culture, in event order.
            Assert.Equal(new[] { Day1.AddHours(9).ToString(), Day1.AddHours(10).ToString() }, rows.Skip(1).Select(r => Cell(rows, r, "StartTime")));
            // Every row carries event type Id 3, not the IccId 10 that the events used.
            Assert.All(rows.Skip(1), r => Assert.Equal("3", Cell(rows, r, "EventTypeId")));
            Assert.All(rows.Skip(1), r => Assert.Equal("True", Cell(rows, r, "UserAction")));
        }

        [Fact]
        public async Task EventReport_LeavesOutAnEventOfUnknownType_AndShowsTheRest()
        {
            // The 08:00 event has type 99, which the event-type answer does not contain. Only the
            // 09:00 event is expected in the export.
            AnswerEvents(false, (99, 8), (10, 9));

            using (var report = new ManageEventReport(new EventReportDef { TimeScope = TwoDays() }))
            {
                await report.RunReport(CancellationToken.None);
                report.GetExcel(file);
            }

            var rows = Rows("Events");
            Assert.Equal(new[] { Day1.AddHours(9).ToString() }, rows.Skip(1).Select(r => Cell(rows, r, "StartTime")));
        }

        [Fact]
        public async Task EventReport_RepeatsOnly_ShowsNoEvent_WhenThereAreFewerEventsThanOneRepeat()
        {
            AnswerEvents(false, (10, 9), (10, 10));
            // This asks for events that repeat 3 times within 1 day. Only 2 events exist, so with
            // RepeatsOnly nothing qualifies.
            var def = new EventReportDef
            {
                TimeScope = TwoDays(),
                OnlyRepeat = true,
                RepeatCount = 3,
                RepeatTimesIn = 1,
                RepeatPeriodType = (int)EventReportDef.RepeatPeriodTypes.Days,
                RepeatEventsDisplayOption = (int)EventReportDef.RepeatShowTypes.RepeatsOnly,
            };

            using (var report = new ManageEventReport(def))
            {
                await report.RunReport(CancellationToken.None);
                report.GetExcel(file);
            }

            // The Events block must hold the header row and nothing else.
            Assert.Empty(Rows("Events").Skip(1));
        }

        [Fact]
        public async Task Chart_DrawsEachSampleOfAChannel_HeldFlatUntilTheNext()
        {
            // Three hours before today's midnight, so both samples fall before DateTime.Now, the
            // end of the chart's range.
            var start = DateTime.Today.AddHours(-3);
            // Two samples, one hour apart: 2 and then 12. The sensor's own range is 0 to 10.
            server.Answer<IChartService>("GetChartData", request => new ChartResponse
            {
                ChartElements = new List<ChartElement> { new ChartElement { ElementId = 4, ElementType = IccEntityType.AnalogInput } },
                AnalogInputs = new List<SensorLookupData> { new SensorLookupData { Id = 4, Name = "Pressure", Minimum = 0, Maximum = 10 } },
                HistoryData = new Dictionary<int, List<ChartPointData>>
                {
                    [0] = new List<ChartPointData>
                    {
                        new ChartPointData { Time = Utilities.GetUTC(start), Value = 2 },
                        new ChartPointData { Time = Utilities.GetUTC(start.AddHours(1)), Value = 12 },
                    },
                },
            });
            var chart = new ManageChart();
            // The model is built first, and LoadChartData then fills its Series.
            chart.CreateModel();

            await chart.LoadChartData(start, DateTime.Now, new List<ChartElement> { new ChartElement { ElementId = 4, ElementType = IccEntityType.AnalogInput } }, CancellationToken.None);

            var series = Assert.IsAssignableFrom<LineSeries>(Assert.Single(chart.Model.Series));
            Assert.Equal("Pressure", series.Title);
            // Each sample is drawn at its own time and held flat until the next one. The last
            // sample is held to the end of the range, giving the points 2, 2, 12, 12.
            Assert.Equal(new double[] { 2, 2, 12, 12 }, series.Points.Select(p => p.Y));
            // The value axis ends at 12, above the sensor's Maximum of 10, so the axis follows the
            // data.
            Assert.Equal(12, chart.Model.Axes[1].Maximum);
        }

        [Fact]
        public async Task AnalogInput_AveragesEachDayOverTime_AndCarriesTheLastValueIntoADayWithoutReadings()
        {
            // The samples are supplied out of order, 18:00 before 06:00, so the report must order
            // them by time before it averages.
            server.Answer<IChartService>("GetChartData", request => new ChartResponse
            {
                ChartElements = new List<ChartElement> { new ChartElement { ElementId = 4, ElementType = IccEntityType.AnalogInput } },
                AnalogInputs = new List<SensorLookupData> { new SensorLookupData { Id = 4, Name = "Pressure", Unit = (int)Unit.Units.Liter } },
                HistoryData = new Dictionary<int, List<ChartPointData>>
                {
                    [0] = new List<ChartPointData>
                    {
                        new ChartPointData(Utilities.GetUTC(Day1.AddHours(18)), 20),
                        new ChartPointData(Utilities.GetUTC(Day1.AddHours(6)), 10),
                    },
                },
            });
            // The report covers only element 4. Its unit is liters, with factor 1, so values are
            // not scaled.
            var def = new AnalogInputReportDef { TimeScope = TwoDays(), TimeResolution = (int)ReportTimeReolution.Daily, Elements = new List<int> { 4 } };

            using (var report = new ManageAnalogInputReport(def))
            {
                await report.RunReport(CancellationToken.None);
                report.GetExcel(file);
            }

            var request = (ChartRequest)server.Calls.Single(c => c.Key == "IChartService.GetChartData").Value;
            // The report asks the chart service for exactly one channel, and that channel is an
            // analog input.
            Assert.Equal(IccEntityType.AnalogInput, Assert.Single(request.Channels).ElementType);
            // Day 1: 0 until 06:00, 10 until 18:00, 20 until midnight (average 10); day 2 keeps 20.
            var rows = Rows("AnalogInputData");
            // Time-weighted average for day 1: (0×6 + 10×12 + 20×6) / 24 = 240 / 24 = 10. Day 2
            // holds 20 all day.
            Assert.Equal(new[] { "10", "20" }, rows.Skip(1).Select(r => Cell(rows, r, "Average")));
            // The minimum on day 1 is 10, not 0. The span before the first reading lowers the
            // average but not the minimum.
            Assert.Equal(new[] { "10", "20" }, rows.Skip(1).Select(r => Cell(rows, r, "Minimum")));
            Assert.Equal(new[] { "20", "20" }, rows.Skip(1).Select(r => Cell(rows, r, "Maximum")));
        }

        [Fact]
        public async Task Sensor_CountsTheReadingsOfTheFirstHour_WhenTheReportStartsWithinIt()
        {
            // The report starts at 00:30, inside the first hourly period.
            var start = Day1.AddMinutes(30);
            server.Answer<IChartService>("GetChartData", request => new ChartResponse
            {
                ChartElements = new List<ChartElement> { new ChartElement { ElementId = 6, ElementType = IccEntityType.SensorDI } },
                SensorDIs = new List<SensorLookupData> { new SensorLookupData { Id = 6, Name = "Level", Unit = (int)Unit.Units.Liter } },
                HistoryData = new Dictionary<int, List<ChartPointData>>
                {
                    [0] = new List<ChartPointData> { new ChartPointData(Utilities.GetUTC(Day1.AddMinutes(40)), 9) },
                },
            });
            // The range is 00:30 to just before 02:00 at hourly resolution, so it gives two rows.
            var def = new SensorReportDef
            {
                TimeScope = new ReportTimeScopeDef { DateRange = ReportTimeScopeDef.DateRanges.Custom, FirstTime = start, LastTime = Day1.AddHours(2).AddMilliseconds(-1) },
                TimeResolution = (int)ReportTimeReolution.Hourly,
                Elements = new List<int> { 6 },
            };

            using (var report = new ManageSensorReport(def))
            {
                await report.RunReport(CancellationToken.None);
                report.GetExcel(file);
            }

            // 00:00-01:00: unknown until 00:40, then 9 for 20 minutes (average 3); 01:00-02:00 keeps 9.
            var rows = Rows("SensorData");
            // The first hour's average is 9 × 20 / 60 = 3. The 00:40 reading is counted even
            // though the report starts at 00:30.
            Assert.Equal(new[] { "3", "9" }, rows.Skip(1).Select(r => Cell(rows, r, "Average")));
            Assert.Equal(new[] { "9", "9" }, rows.Skip(1).Select(r => Cell(rows, r, "Minimum")));
        }

        [Fact]
        public async Task DigitalInput_CountsOnTimeAndSwitchOnsPerDay_AndADayThatStartsOnAddsNoSwitchOn()
        {
            // The input switches on at 08:00, off at 10:00, and on again at 22:00, and then stays
            // on.
            server.Answer<IChartService>("GetChartData", request => new ChartResponse
            {
                ChartElements = new List<ChartElement> { new ChartElement { ElementId = 2, ElementType = IccEntityType.DigitalInput } },
                DigitalInputs = new List<DigitalInputLookupData> { new DigitalInputLookupData { Id = 2, Name = "Door" } },
                HistoryData = new Dictionary<int, List<ChartPointData>>
                {
                    [0] = new List<ChartPointData>
                    {
                        new ChartPointData(Utilities.GetUTC(Day1.AddHours(8)), 1),
                        new ChartPointData(Utilities.GetUTC(Day1.AddHours(10)), 0),
                        new ChartPointData(Utilities.GetUTC(Day1.AddHours(22)), 1),
                    },
                },
            });
            var def = new DigitalInputReportDef { TimeScope = TwoDays(), TimeResolution = (int)ReportTimeReolution.Daily, Elements = new List<int> { 2 } };

            using (var report = new ManageDigitalInputReport(def))
            {
                await report.RunReport(CancellationToken.None);
                report.GetExcel(file);
            }

            // Day 1: on 08:00-10:00 and 22:00-24:00; day 2 on all day, from the day before.
            var rows = Rows("DigitalInputData");
            // Day 1 is on for 2 h + 2 h = 14400 s. Day 2 is on for the whole day, 86400 s.
            Assert.Equal(new[] { "14400", "86400" }, rows.Skip(1).Select(r => Cell(rows, r, "TotalOnTime")));
            // Day 1 has two switch-ons. Day 2 has none, because it starts already on.
            Assert.Equal(new[] { "2", "0" }, rows.Skip(1).Select(r => Cell(rows, r, "NumberOfOns")));
        }

        [Fact]
        public async Task ValveFullData_IsOneRowPerValve_AndTheSignalLossFixGivesBackWhatTheAccumulatorsCounted()
        {
            var from = Day1;
            var to = Day1.AddDays(1);
            server.Answer<ICropTypeService>("GetData", request => new CropTypeResponse { LookupDataList = new List<LookupData>() });
            // Fertilizer type 3 exists, so Fert1Type = 3 on the 01:00 record can be resolved.
            server.Answer<IFertTypeService>("GetData", request => new FertTypeResponse { FertTypes = new List<FertType> { new FertType { Id = 3, AccessId = 30 } } });
            // The records sit at −1 h, 01:00 and 05:00. Only the last two fall inside the range.
            server.Answer<ILogAccumulationHistroryService>("GetData", request => new LogAccumulationHistroryResponse
            {
                DOs = new List<DigitalOutputLookupData> { new DigitalOutputLookupData { Id = 5, Name = "V5" } },
                ValvesAccumulation = new List<HistoryValveAccumulation>
                {
                    // Before the range: only where the accumulators stood.
                    new HistoryValveAccumulation { Id = 1, ValveId = 5, Time = Utilities.GetUTC(from.AddHours(-1)), DeltaQuantity = 70, AccQuantity = 1000, DeltaTime = 9, AccTime = 600 },
                    new HistoryValveAccumulation { Id = 2, ValveId = 5, Time = Utilities.GetUTC(from.AddHours(1)), DeltaQuantity = 100, AccQuantity = 1100, DeltaTime = 60, AccTime = 660, Fert1Type = 3, DeltaFert1Quantity = 4, AccFert1Quantity = 4 },
                    // The records of a signal loss are missing: 250 l and 60 s that only the accumulators show.
                    new HistoryValveAccumulation { Id = 3, ValveId = 5, Time = Utilities.GetUTC(from.AddHours(5)), DeltaQuantity = 50, AccQuantity = 1400, DeltaTime = 30, AccTime = 750 },
                },
            });
            // Built without a definition, because this test calls the full-data and fix methods
            // directly.
            var report = new ManageValveAccReport();

            var data = await report.GetValveAccumulationsFullData(from, to, new List<int> { 5 });
            var row = Assert.Single(data.AccData);
            // Before the fix, only the in-range deltas count: 100 + 50 = 150. The earlier record's
            // delta of 70 is left out.
            Assert.Equal(150, row.Statistics.Sum(s => s.Quantity));
            // The fix changes the row in place. `row` was taken before the fix and still shows its
            // results.
            report.FixValveSignalLossInAcc(data.AccData, from, to);

            Assert.Equal(5, row.ValveId);
            // The accumulator went from 1100 to 1400, but the delta was only 50, so 250 L is added
            // back: 150 + 250 = 400. From 1000 to 1100 matches its delta, so nothing is added
            // there.
            Assert.Equal(400, row.Statistics.Sum(s => s.Quantity));
            // Time works the same way. The accumulator went from 660 to 750, which is 90 s, but
            // the delta was 30 s, so 60 s is added: 60 + 30 + 60 = 150.
            Assert.Equal(150, row.Statistics.Sum(s => s.Time));
            Assert.Equal(400, row.Quantity);
            // Fertilizer 1 reports type 3 with a total of 4, and an unused second fertilizer slot
            // reports type id −1.
            Assert.Equal(3, row.Fert1TypeId);
            Assert.Equal(4, row.Fert1TypeQuantity.Total);
            Assert.Equal(-1, row.Fert2TypeId);
        }

        [Fact]
        public async Task ValveFullData_PricesAValveOnAConsumerPointsMainLine_AtItsWaterSourcesWaterType()
        {
            var from = Day1;
            var to = Day1.AddDays(1);
            // Water type 3 is priced at 0.002 from ten days before the range, so that price is in
            // force on day 1.
            var waterType = new WDWaterType { Id = 3 };
            waterType.WDWaterTypePrices.Add(new WDWaterTypePrice { StartDateTime = from.AddDays(-10), Price = 0.002 });
            server.Answer<IWDWaterTypeService>("GetData", request => new WDWaterTypeResponse { WDWaterTypes = new List<WDWaterType> { waterType } });
            server.Answer<ICropTypeService>("GetData", request => new CropTypeResponse { LookupDataList = new List<LookupData>() });
            server.Answer<IFertTypeService>("GetData", request => new FertTypeResponse { FertTypes = new List<FertType>() });
            server.Answer<IMainLineService>("GetData", request => new MainLineResponse { LookupDataList = new List<MainLineLookupData> { new MainLineLookupData { Id = 20, Name = "North" } } });
            // Valve 5 is on main line 20, whose consumer point is fed, through node 30, by water source 40 of
            // water type 3; the source's own main line is 8.
            server.Answer<IWDConsumerPointService>("GetData", request => new WDConsumerPointResponse
            {
                WDConsumerPoints = new List<WDConsumerPoint> { new WDConsumerPoint { Id = 1, MainLineId = 20, WDDistNodeId = 30 } },
                WDDistNodeLookupData = new List<WDLookupData> { new WDLookupData { Id = 30, OwnerId = 40 } },
                WDWaterSourceLookupData = new List<WDLookupData> { new WDLookupData { Id = 40, OwnerId = 50, MainLineId = 8, ItemType = 3 } },
                WDWaterAssocLookupData = new List<WDWaterAssocLookupData>(),
            });
            server.Answer<ILogAccumulationHistroryService>("GetData", request => new LogAccumulationHistroryResponse
            {
                DOs = new List<DigitalOutputLookupData> { new DigitalOutputLookupData { Id = 5, Name = "V5", OwnerType = IccEntityType.MainLine, OwnerId = 20 } },
                ValvesAccumulation = new List<HistoryValveAccumulation>
                {
                    new HistoryValveAccumulation { Id = 1, ValveId = 5, Time = Utilities.GetUTC(from.AddHours(6)), DeltaQuantity = 1000, AccQuantity = 1000 },
                },
            });

            var data = await new ManageValveAccReport().GetValveAccumulationsFullData(from, to, new List<int> { 5 });

            // 1000 × 0.002 = 2, compared to 6 decimal places.
            Assert.Equal(2, Assert.Single(data.AccData).QuantityPrice, 6);
        }

        [Fact]
        public async Task MeterFullData_SignalLossFix_GivesBackTheLostQuantity_ButNotAcrossAReset()
        {
            var from = Day1;
            var to = Day1.AddDays(1);
            // The records sit at −2 h (5000), 02:00 (delta 100, 5100), 04:00 (delta 40, 5300) and
            // 06:00 (delta 30, 30).
            server.Answer<ILogAccumulationHistroryService>("GetData", request => new LogAccumulationHistroryResponse
            {
                Meters = new List<MeterLookupData> { new MeterLookupData { Id = 7, Name = "M7" } },
                MetersAccumulation = new List<HistoryMeterAccumulation>
                {
                    new HistoryMeterAccumulation { Id = 1, EntityId = 7, EntityType = (int)IccEntityType.MeterDI, Time = Utilities.GetUTC(from.AddHours(-2)), Delta = 10, Accumulator = 5000 },
                    new HistoryMeterAccumulation { Id = 2, EntityId = 7, EntityType = (int)IccEntityType.MeterDI, Time = Utilities.GetUTC(from.AddHours(2)), Delta = 100, Accumulator = 5100 },
                    new HistoryMeterAccumulation { Id = 3, EntityId = 7, EntityType = (int)IccEntityType.MeterDI, Time = Utilities.GetUTC(from.AddHours(4)), Delta = 40, Accumulator = 5300 },
                    // The meter's counter was reset.
                    new HistoryMeterAccumulation { Id = 4, EntityId = 7, EntityType = (int)IccEntityType.MeterDI, Time = Utilities.GetUTC(from.AddHours(6)), Delta = 30, Accumulator = 30 },
                },
            });
            var report = new ManageMeterAccReport();

            var data = await report.GetMeterAccumulationsFullData(from, to, new List<int> { 7 });
            var row = Assert.Single(data.AccData);
            // Before the fix, the in-range deltas give 100 + 40 + 30 = 170, in the records' own
            // units.
            Assert.Equal(170, row.Quantity);
            report.FixMeterSignalLossInAcc(data.AccData, from, to);

            Assert.Equal(7, row.EntityId);
            // From 5100 to 5300 is 200 against a delta of 40, so 160 is added: 170 + 160 = 330.
            // The drop from 5300 to 30 is treated as a reset and adds nothing.
            Assert.Equal(330, row.Quantity);
            // The accumulator is the last reading's value, 30, taken after the reset.
            Assert.Equal(30, row.QuantityAccumulator);
        }

        [Fact]
        public void AReportWhoseTemplateIsMissing_FailsWhenCreated()
        {
            // The constructor itself throws ArgumentException when the named report template does
            // not exist.
            Assert.Throws<ArgumentException>(() => new ManageReport("Saved", "NoSuchReport.NoSuchReport"));
        }
    }
}
