/*
 * Runs the Pridara DriverActions against a VendorSite holding a prepared JSON reply under the
 * station's historic path. The tests check how readings from every sensor are summed into daily ET
 * and rain, and which headers and timestamps the request carries. They also check that an error
 * reply becomes an exception, and that Sample asks IProjectService for a licence before any HTTP
 * request is made.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using SYTAREX.External.WS.Pridara;
using SYTAREX.Service.Interfaces;
using SYTAREX.External.WeatherStation.Tests;
using Xunit;

namespace SYTAREX.External.WeatherStation2.Tests
{
    public class PridaraTests
    {
        /// <summary>
        /// DateTimeOffset reads a DateTime of unspecified kind as local time, so the timestamps and
        /// the expected day boundaries both follow the machine's time zone.
        /// </summary>
        private static long Unix(DateTime local) => new DateTimeOffset(local).ToUnixTimeSeconds();

        /// <summary>
        /// Requests go to ServerAddress plus /historic/ and StationName, which is why the reply is
        /// served at /v5/historic/ST-9.
        /// </summary>
        private static Driver NewDriver(VendorSite vendor) => new Driver
        {
            DriverPars = new DriverParameters
            {
                ServerAddress = vendor.BaseAddress + "/v5",
                ApiKey = "key-1",
                ApiSecret = "secret-1",
                UserName = "farm",
                UserPassword = "pw",
                StationName = "ST-9"
            }
        };

        [Fact]
        public async Task Historic_ForTheRange_BecomesDailyEtAndRain()
        {
            DateTime day1 = new DateTime(2024, 5, 1), day2 = new DateTime(2024, 5, 2);
            // Day 1 sums ET 1.25 + 2.0 = 3.25 and rain 0.5 + 1.0 = 1.5 across both sensors. Day 2
            // takes ET 3.5 from sensor 2 and rain 4.0 from sensor 1. A missing field adds nothing,
            // and fields such as temp_avg and bar_sea_level do not show in the result.
            string reply = $@"{{ ""station_id"": 9, ""generated_at"": 0, ""sensors"": [
  {{ ""lsid"": 1, ""sensor_type"": 43, ""data"": [
    {{ ""ts"": {Unix(day1.AddHours(6))}, ""et"": 1.25, ""rainfall_mm"": 0.5, ""temp_avg"": 12.1 }},
    {{ ""ts"": {Unix(day1.AddHours(18))}, ""et"": 2.0 }},
    {{ ""ts"": {Unix(day2.AddHours(6))}, ""rainfall_mm"": 4.0 }} ] }},
  {{ ""lsid"": 2, ""sensor_type"": 242, ""data"": [
    {{ ""ts"": {Unix(day1.AddHours(12))}, ""rainfall_mm"": 1.0, ""bar_sea_level"": 1013.2 }},
    {{ ""ts"": {Unix(day2.AddHours(7))}, ""et"": 3.5 }} ] }} ] }}";
            using (var vendor = new VendorSite())
            {
                vendor.Serve("/v5/historic/ST-9", reply);

                // The end, day 2 at 12:00, is passed on as it is rather than rounded to a day, as
                // end-timestamp shows.
                var records = await new DriverActions().SampleActual(NewDriver(vendor), day1, day2.AddHours(12));

                Assert.Equal(new[] { new WSDataRecordView(day1, 3.25, 1.5), new WSDataRecordView(day2, 3.5, 4.0) }, records.Select(r => new WSDataRecordView(r)));
                // The whole range is fetched in a single request.
                var request = Assert.Single(vendor.Requests);
                // Key and secret go in their own headers, and the user name and password go as
                // HTTP Basic authorization.
                Assert.Equal(new[] { "key-1", "secret-1", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("farm:pw")) },
                    new[] { request.Headers["X-Api-Key"], request.Headers["X-Api-Secret"], request.Headers["Authorization"] });
                var query = VendorSite.Query(request);
                Assert.Equal(Unix(day1).ToString(), query["start-timestamp"]);
                Assert.Equal(Unix(day2.AddHours(12)).ToString(), query["end-timestamp"]);
            }
        }

        [Fact]
        public async Task AnErrorReply_IsRefused()
        {
            using (var vendor = new VendorSite())
            {
                // A JSON object with code and message in place of station data.
                vendor.Serve("/v5/historic/ST-9", @"{ ""code"": 12, ""message"": ""station not found"" }");

                var error = await Assert.ThrowsAsync<ApplicationException>(() => new DriverActions().SampleActual(NewDriver(vendor), new DateTime(2024, 5, 1), new DateTime(2024, 5, 2)));

                Assert.Equal("Sample Failure", error.Message);
            }
        }

        [Fact]
        public async Task Sample_WithoutALicence_IsRefusedBeforeAnyRequest()
        {
            var calls = new ServiceCalls();
            using (var vendor = new VendorSite())
            using (new ServerFake().Serve<IProjectService>(calls.Recording<IProjectService>((op, r) => Task.FromResult(new ProjectResponse()))))
            {
                // An empty ProjectResponse from IProjectService is enough to produce No License.
                var error = await Assert.ThrowsAsync<ApplicationException>(() => new DriverActions().Sample(NewDriver(vendor), 2));

                Assert.Equal("No License", error.Message);
                Assert.Equal("WS_Pridara", ((ProjectRequest)Assert.Single(calls).Value).LicenseType);
                // No HTTP request reached the VendorSite, so the licence check comes before any
                // fetch.
                Assert.Empty(vendor.Requests);
            }
        }
    }
}
