/*
 * Checks a driver for a station API that signs each request with an HMAC header, reads hourly raw
 * data plus a model's ETo, and reports daily records. The first test follows one sample: a signed
 * GET for the last 300 raw entries, then a signed POST whose body mentions Evapotranspiration,
 * then one IAIService.Update. The second shows that a reply which is not station data stops the
 * sample after the first request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using SYTAREX.External.WS.Metos;
using SYTAREX.Service.Interfaces;
using SYTAREX.External.WeatherStation.Tests;
using Xunit;

namespace SYTAREX.External.WeatherStation2.Tests
{
    public class MetosTests
    {
        /// <summary>
        /// Rain 6 selects the 6_sum readings, and 1_avg plays no part in the records. A reading may
        /// come as a number or a numeric string.
        /// </summary>
        private const string History = @"{
  ""data"": [
    { ""date"": ""2024-05-01 0:00:00"", ""6_sum"": 0.2, ""1_avg"": 14.5 },
    { ""date"": ""2024-05-01 1:00:00"", ""6_sum"": ""1.0"" },
    { ""date"": ""2024-05-02 0:00:00"", ""6_sum"": 0.5 }
  ],
  ""extra"": { ""model"": [
    { ""date"": ""2024-05-02 0:00:00"", ""ETo[mm]"": 4.1 },
    { ""date"": ""2024-05-03 0:00:00"", ""ETo[mm]"": 3.7 }
  ] }
}";

        /// <summary>
        /// UseNewAPI selects the signed API, and both keys feed the signature that
        /// ExpectedAuthorization rebuilds.
        /// </summary>
        private static Driver NewApiDriver(VendorSite vendor) => new Driver
        {
            DriverPars = new DriverParameters
            {
                UseNewAPI = true,
                PublicKey = "PUB-1",
                PrivateKey = "secret-key",
                StationID = "00ST0001",
                Rain = 6,
                ServerAddress = vendor.BaseAddress
            }
        };

        /// <summary>
        /// "hmac {public}:{signature}", the signature the lowercase hex HMAC-SHA256 (private key) of
        /// method + path below /v1 + the Date header + the public key.
        /// </summary>
        private static string ExpectedAuthorization(string method, string path, string date)
        {
            // The Date header is part of the signed text, so callers pass the header the driver
            // actually sent instead of a computed time.
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes("secret-key")))
                return "hmac PUB-1:" + string.Concat(hmac.ComputeHash(Encoding.UTF8.GetBytes(method + path + date + "PUB-1")).Select(b => b.ToString("x2")));
        }

        [Fact]
        public async Task NewApi_SignsItsRequests_AndTurnsTheEtModelAndRainIntoDailyRecords()
        {
            var calls = new ServiceCalls();
            using (var vendor = new VendorSite())
            using (new ServerFake().Serve<IAIService>(calls.Recording<IAIService>((op, r) => Task.FromResult(new AIResponse()))))
            {
                // The GET goes to a /v1 path while its signature covers the path below /v1; the
                // POST is served without /v1.
                vendor.Serve("/v1/data/00ST0001/raw/last/300", History);
                vendor.Serve("/data/00ST0001/raw/last/100", "{}");

                // Rain on 1 May is 0.2 + 1.0 = 1.2 and on 2 May is 0.5. ETo 4.1 stamped 2 May
                // 00:00 goes to 1 May, and 3.7 stamped 3 May 00:00 goes to 2 May.
                List<WSDataRecordView> records = (await new DriverActions().SampleActual(NewApiDriver(vendor), new DateTime(2024, 5, 1), new DateTime(2024, 5, 3)))
                    .Select(r => new WSDataRecordView(r)).ToList();

                // The model's ETo at midnight belongs to the day before; rain is the day's sum.
                Assert.Equal(new[] { new WSDataRecordView(new DateTime(2024, 5, 1), 4.1, 1.2), new WSDataRecordView(new DateTime(2024, 5, 2), 3.7, 0.5) }, records);
                var sent = vendor.Requests;
                // Exactly two requests are sent, the GET and then the POST, in that order.
                Assert.Equal(new[] { "GET /v1/data/00ST0001/raw/last/300", "POST /data/00ST0001/raw/last/100" }, sent.Select(r => r.Method + " " + r.Path));
                Assert.NotNull(sent[0].Headers["Date"]);
                Assert.Equal(ExpectedAuthorization("GET", "/data/00ST0001/raw/last/300", sent[0].Headers["Date"]), sent[0].Headers["Authorization"]);
                Assert.Equal(ExpectedAuthorization("POST", "/data/00ST0001/raw/last/100", sent[1].Headers["Date"]), sent[1].Headers["Authorization"]);
                Assert.Contains("Evapotranspiration", sent[1].Body);
                Assert.Equal("IAIService.Update", Assert.Single(calls).Key);
            }
        }

        [Fact]
        public async Task NewApi_RefusesAReplyThatIsNoStationData()
        {
            using (var vendor = new VendorSite())
            using (new ServerFake().Serve<IAIService>((op, r) => Task.FromResult(new AIResponse())))
            {
                vendor.Serve("/v1/data/00ST0001/raw/last/300", "<html>maintenance</html>");

                // Any exception type is accepted; only the failure of the sample is checked.
                await Assert.ThrowsAnyAsync<Exception>(() => new DriverActions().SampleActual(NewApiDriver(vendor), new DateTime(2024, 5, 1), new DateTime(2024, 5, 3)));
                // Nothing is requested after the bad reply, so the POST is never sent.
                Assert.Single(vendor.Requests);
            }
        }
    }
}
