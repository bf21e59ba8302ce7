/*
 * Checks a driver that reads timestamped channel readings from a JSON API, sums them into daily ET
 * and rain records, and feeds chosen channels into analog inputs through IAIService and
 * IDataLoggerService. One reply serves three tests: sampling, listing channels from the header,
 * and refusing an error reply. That reply has rows out of time order, one row without ET and one
 * with an unreadable time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.External.WS.LogStar;
using SYTAREX.Service.Interfaces;
using SYTAREX.External.WeatherStation.Tests;
using Xunit;

namespace SYTAREX.External.WeatherStation2.Tests
{
    public class LogStarTests
    {
        /// <summary>
        /// Header key kN describes channel N, and each row gives its readings under those keys; a
        /// reading may be a number or a numeric string.
        /// </summary>
        private const string Reply = @"{
  ""header"": { ""k1"": { ""name"": ""Air temperature"", ""unit"": ""°C"" }, ""k3"": { ""name"": ""Rain"", ""unit"": ""mm"" }, ""k5"": { ""name"": ""ET0"" } },
  ""data"": [
    { ""dateTime"": ""2024-05-02 06:00:00"", ""k1"": 12.5, ""k3"": 0.4, ""k5"": 1.5 },
    { ""dateTime"": ""2024-05-01 18:00:00"", ""k1"": 20.0, ""k3"": 1.0, ""k5"": ""2.5"" },
    { ""dateTime"": ""2024-05-01 06:00:00"", ""k1"": 10.0, ""k3"": 2.0, ""k5"": 1.0 },
    { ""dateTime"": ""2024-05-03 06:00:00"", ""k1"": 11.0, ""k3"": 3.0 },
    { ""dateTime"": ""not a time"", ""k5"": 50 }
  ]
}";

        /// <summary>
        /// ET 5 and Rain 3 pick the k5 and k3 readings. CH1 1 sends k1 to AI 11, and AI_Rain sends
        /// the rain to AI 12.
        /// </summary>
        private static Driver NewDriver(VendorSite vendor) => new Driver
        {
            DriverPars = new DriverParameters
            {
                ServerAddress = vendor.BaseAddress + "/api/",
                ApiKey = "KEY 1",
                StationName = "North",
                ET = 5,
                Rain = 3,
                AI_Rain = 12,
                CH1 = 1,
                AI_CH1 = 11
            }
        };

        [Fact]
        public async Task Fetch_GivesDailyEtAndRain_AndFeedsTheMappedInputs()
        {
            // AI 11 maps field 0..1000 onto scaled 0..100, a factor of 10; AI 12 keeps a default
            // IOSample.
            var ais = new List<AI>
            {
                new AI { Id = 11, IOSample = new IOSample { ScaledMinimumRange = 0, ScaledMaximumRange = 100, FieldUnitMinimumRange = 0, FieldUnitMaximumRange = 1000 } },
                new AI { Id = 12, IOSample = new IOSample() },
            };
            var calls = new ServiceCalls();
            using (var vendor = new VendorSite())
            using (new ServerFake()
                .Serve<IAIService>(calls.Recording<IAIService>((op, r) => Task.FromResult(new AIResponse { AIs = op == "GetData" ? ais : null })))
                .Serve<IDataLoggerService>(calls.Recording<IDataLoggerService>((op, r) => Task.FromResult(new DataLoggerResponse()))))
            {
                vendor.Serve("/api/data", Reply);

                // On 1 May the 06:00 and 18:00 rows give ET 1.0 + 2.5 = 3.5 and rain 2.0 + 1.0 =
                // 3.0. 2 May gives 1.5 and 0.4, and 3 May has no k5, so it gives no record.
                var records = await new DriverActions().SampleActual(NewDriver(vendor), new DateTime(2024, 5, 1), new DateTime(2024, 5, 3, 12, 0, 0));

                // Records are summed per day in time order; a day without ET gives no record.
                Assert.Equal(new[] { new WSDataRecordView(new DateTime(2024, 5, 1), 3.5, 3.0), new WSDataRecordView(new DateTime(2024, 5, 2), 1.5, 0.4) },
                    records.Select(r => new WSDataRecordView(r)));
                var query = VendorSite.Query(Assert.Single(vendor.Requests));
                // from and to are sent as yyyy-MM-dd HH:mm:ss, and the end keeps its 12:00.
                Assert.Equal(new[] { "KEY 1", "North", "2024-05-01 00:00:00", "2024-05-03 12:00:00" }, new[] { query["apikey"], query["station"], query["from"], query["to"] });

                // The temperature channel goes to AI 11 in field units (0..100 over 0..1000), the
                // rain input gets the day's running total; each input takes its newest reading.
                var history = ((DataLoggerRequest)calls.Single(c => c.Key == "IDataLoggerService.UpdateReportMeterRecords").Value).DataLoggerRecords;
                // In time order, the k1 readings 10, 20, 12.5 and 11 times 10 give 100, 200, 125
                // and 110.
                Assert.Equal(new double[] { 100, 200, 125, 110 }, history.Where(h => h.Id == 11).Select(h => Math.Round(h.Data, 3)));
                // Rain runs 2, then 2 + 1 = 3 on 1 May, restarts at 0.4 on 2 May, and is 3 on 3
                // May.
                Assert.Equal(new double[] { 2, 3, 0.4, 3 }, history.Where(h => h.Id == 12).Select(h => Math.Round(h.Data, 3)));
                // The stored Value is the newest reading in scaled units: 11, not the field value
                // 110.
                Assert.Equal(11.0, ais[0].Value);
                Assert.Equal(3.0, ais[1].Value);
                var saved = (AIRequest)calls.Single(c => c.Key == "IAIService.Update").Value;
                // The update is marked as coming from the field and carries both inputs, in id
                // order.
                Assert.True(saved.UpdateFromField);
                Assert.Equal(new[] { 11, 12 }, saved.DataList.Select(a => a.Id));
            }
        }

        [Fact]
        public async Task AvailableChannels_AreTheHeaderSlotsWithNameAndUnit()
        {
            using (var vendor = new VendorSite())
            {
                vendor.Serve("/api/data", Reply);

                // The address here has no trailing slash, yet the request still reaches /api/data.
                var channels = await new DriverActions().GetAvailableChannels(vendor.BaseAddress + "/api", "KEY 1", "North");

                // Each header slot gives its number as Id and its name as Name, with the unit in
                // brackets only when one is given.
                Assert.Equal(new[] { "1 Air temperature [°C]", "3 Rain [mm]", "5 ET0" }, channels.Select(c => c.Id + " " + c.Name));
            }
        }

        [Fact]
        public async Task AnErrorReply_IsRefused()
        {
            using (var vendor = new VendorSite())
            {
                vendor.Serve("/api/data", @"{ ""error"": ""invalid api key"" }");

                // A reply with an error object in place of data ends the sample with this
                // ApplicationException.
                var error = await Assert.ThrowsAsync<ApplicationException>(() => new DriverActions().SampleActual(NewDriver(vendor), new DateTime(2024, 5, 1), new DateTime(2024, 5, 3)));

                Assert.Equal("Sample Failure", error.Message);
            }
        }
    }
}
