using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SYTAREX.Domain;
using Xunit;

// ServiceHelper's server (FakeServer or StandIn) is one static: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SYTAREX.Application.Reports.Tests
{
    /// <summary>
    /// The accumulation API's data (AccumulationController.Valves and Meters, from behind its licence
    /// check) from the server stand-in: three valves and two meters, with readings on 1 March 2024
    /// and around it.
    /// </summary>
    public sealed class StandInAccumulationTests : IDisposable
    {
        private static readonly DateTime Day1 = new DateTime(2024, 3, 1);
        /// <summary>
        /// GetTempFileName creates an empty file with a unique name, which the constructor then
        /// overwrites with the project JSON.
        /// </summary>
        private readonly string project = Path.GetTempFileName();
        private readonly StandIn server;

        public StandInAccumulationTests()
        {
            // Rows on Day1 and rows days away on either side test the period bounds: valve 5 has
            // two Day1 rows and one two days later, and meter 11 has one Day1 row and one before
            // it. Valve 7's Day1 row must stay out because the test does not ask for that valve.
            File.WriteAllText(project, @"{
  ""Project"": { ""Id"": 1, ""Name"": ""Farm"" },
  ""FieldUnit"": { ""Id"": 1, ""Name"": ""Pump house"" },
  ""DOValve"": [ { ""Id"": 5, ""Name"": ""V5"", ""FieldUnitId"": 1 }, { ""Id"": 6, ""Name"": ""V6"", ""FieldUnitId"": 1 }, { ""Id"": 7, ""Name"": ""V7"", ""FieldUnitId"": 1 } ],
  ""MeterDI"": [ { ""Id"": 11, ""Name"": ""M11"", ""FieldUnitId"": 1 }, { ""Id"": 12, ""Name"": ""M12"", ""FieldUnitId"": 1 } ],
  ""HistoryValveAccumulation"": [
    { ""Id"": 1, ""ValveId"": 5, ""Time"": ""2024-03-01T06:00:00"", ""DeltaQuantity"": 1000, ""AccQuantity"": 1000, ""DeltaTime"": 600, ""AccTime"": 600 },
    { ""Id"": 2, ""ValveId"": 5, ""Time"": ""2024-03-01T08:00:00"", ""DeltaQuantity"": 250, ""AccQuantity"": 1250, ""DeltaTime"": 60, ""AccTime"": 660 },
    { ""Id"": 3, ""ValveId"": 5, ""Time"": ""2024-03-03T08:00:00"", ""DeltaQuantity"": 5000, ""AccQuantity"": 6250, ""DeltaTime"": 900, ""AccTime"": 1560 },
    { ""Id"": 4, ""ValveId"": 6, ""Time"": ""2024-03-01T09:00:00"", ""DeltaQuantity"": 400, ""AccQuantity"": 400, ""DeltaTime"": 120, ""AccTime"": 120 },
    { ""Id"": 5, ""ValveId"": 7, ""Time"": ""2024-03-01T09:00:00"", ""DeltaQuantity"": 999, ""AccQuantity"": 999, ""DeltaTime"": 99, ""AccTime"": 99 } ],
  ""HistoryMeterAccumulation"": [
    { ""Id"": 1, ""EntityId"": 11, ""EntityType"": 5, ""Time"": ""2024-02-27T05:00:00"", ""Delta"": 9000, ""Accumulator"": 50000 },
    { ""Id"": 2, ""EntityId"": 11, ""EntityType"": 5, ""Time"": ""2024-03-01T05:00:00"", ""Delta"": 2000, ""Accumulator"": 52000 },
    { ""Id"": 3, ""EntityId"": 12, ""EntityType"": 5, ""Time"": ""2024-03-01T05:00:00"", ""Delta"": 300, ""Accumulator"": 7300 } ]
}");
            server = new StandIn(project);
            var cache = new CacheData();
            // Litre has factor 1 and cubic metre 0.001; the assertions expect the stored
            // quantities back unscaled.
            cache.BuildData(new List<Unit> { new Unit { Id = (int)Unit.Units.Liter, A = 1 }, new Unit { Id = (int)Unit.Units.CubicMeter, A = 0.001 } });
            CacheData.Cache = cache;
        }

        public void Dispose()
        {
            server.Dispose();
            File.Delete(project);
        }

        [Fact]
        public async Task ValveAndMeterAccumulations_HoldTheAskedItemsRowsOfThePeriod()
        {
            // Dropping id 7 leaves valves 5 and 6, so V7 and its 999 row must not show in the
            // report.
            List<int> valves = (await new DOValveSAL().GetLookupByFieldUnit(0, false)).Select(v => v.Id).Where(id => id != 7).ToList();
            var valveData = await new ManageValveAccReport().GetValveAccumulationsFullData(Day1, Day1.AddDays(1), valves);
            List<int> meters = (await new MeterDI_SAL().GetLookup(0)).Select(m => m.Id).ToList();
            var meterData = await new ManageMeterAccReport().GetMeterAccumulationsFullData(Day1, Day1.AddDays(1), meters);

            Assert.Equal(new[] { "V5", "V6" }, valveData.Valve.Select(v => v.Name).OrderBy(n => n));
            // For valve 5, its two Day1 rows give 1000 + 250 = 1250 and 600 + 60 = 660, and the
            // 5000 row two days later falls outside the period. Valve 6 contributes its single
            // row.
            Assert.Equal(new[] { (5, 1250.0, 660), (6, 400.0, 120) }, valveData.AccData.OrderBy(r => r.ValveId)
                .Select(r => (r.ValveId, r.Statistics.Sum(s => s.Quantity), r.Statistics.Sum(s => s.Time))));
            // Meter 11 gives its Day1 delta 2000 with accumulator 52000, not the earlier 9000 row;
            // meter 12 gives 300 and 7300.
            Assert.Equal(new[] { (11, 2000.0, 52000.0), (12, 300.0, 7300.0) }, meterData.AccData.OrderBy(r => r.EntityId)
                .Select(r => (r.EntityId, r.Quantity, r.QuantityAccumulator)));
        }
    }
}
