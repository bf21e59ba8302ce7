/*
 * Checks that the driver asks a JSON web service for one station's daily reference ET and
 * precipitation over a date range, and turns the returned records into daily WSDataRecords.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SYTAREX.External.WS.CIMIS;
using Xunit;

namespace SYTAREX.External.WeatherStation2.Tests
{
    public class CimisTests
    {
        [Fact]
        public async Task Request_AsksForTheStationsDailyEtoAndPrecipitation_AndReadsTheRecords()
        {
            // Values arrive as strings. The second day's ETo is null with a QC flag, and the third
            // day's precipitation is an empty string.
            const string reply = @"{ ""Data"": { ""Providers"": [ { ""Name"": ""cimis"", ""Type"": ""station"", ""Records"": [
  { ""Date"": ""2024-05-01"", ""Station"": ""75"", ""DayAsceEto"": { ""Value"": ""4.61"", ""Qc"": "" "", ""Unit"": ""(mm)"" }, ""DayPrecip"": { ""Value"": ""0.2"", ""Qc"": "" "", ""Unit"": ""(mm)"" } },
  { ""Date"": ""2024-05-02"", ""Station"": ""75"", ""DayAsceEto"": { ""Value"": null, ""Qc"": ""M"" }, ""DayPrecip"": { ""Value"": ""1.0"" } },
  { ""Date"": ""2024-05-03"", ""Station"": ""75"", ""DayAsceEto"": { ""Value"": ""5.02"" }, ""DayPrecip"": { ""Value"": """" } }
] } ] } }";
            using (var vendor = new VendorSite())
            {
                vendor.Serve("/api/data", reply);
                var driver = new Driver { DriverPars = new DriverParameters { StationID = 75, AppKey = "app-key", ServerAddress = vendor.BaseAddress + "/api/data" } };

                // The end is 15:00 on 3 May, but endDate is sent as the plain date.
                var records = await new DriverActions().SampleActual(driver, new DateTime(2024, 5, 1), new DateTime(2024, 5, 3, 15, 0, 0));

                // The whole range is fetched in exactly one request, whose query is read as
                // name/value pairs.
                var query = VendorSite.Query(Assert.Single(vendor.Requests));
                // targets carries the station id, and dataItems lists both measures
                // comma-separated. The empty precipitation of 3 May becomes 0 in its record.
                Assert.Equal(new[] { "app-key", "75", "2024-05-01", "2024-05-03", "day-asce-eto,day-precip", "M" },
                    new[] { query["appKey"], query["targets"], query["startDate"], query["endDate"], query["dataItems"], query["unitOfMeasure"] });
                // A day whose ETo is missing gives no record.
                Assert.Equal(new[] { new WSDataRecordView(new DateTime(2024, 5, 1), 4.61, 0.2), new WSDataRecordView(new DateTime(2024, 5, 3), 5.02, 0) },
                    records.Select(r => new WSDataRecordView(r)));
            }
        }
    }
}
