/*
 * Runs the NetSens DriverActions against a VendorSite that answers with prepared XML export
 * replies, while ServerFake answers the SAL's AI and data logger calls and ServiceCalls records
 * them. The first test checks which export elements become daily ET and rain records, the query
 * each request carries, and how raw readings reach the mapped AI. The second test checks how an
 * error reply surfaces. NewDriver gives both tests the same parameters, pointed at the
 * VendorSite's export path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYTAREX.Domain;
using System.Threading.Tasks;
using SYTAREX.External.WS.NetSens;
using SYTAREX.Service.Interfaces;
using SYTAREX.External.WeatherStation.Tests;
using Xunit;

namespace SYTAREX.External.WeatherStation2.Tests
{
    public class NetSensTests
    {
        /// <summary>
        /// Gateway 2417 must match the stazione id and is sent as station_id. UnitId 3 selects the
        /// unita whose days count. Rain 21 names the sensore whose cumulato becomes the day's rain.
        /// </summary>
        private static Driver NewDriver(VendorSite vendor) => new Driver
        {
            DriverPars = new DriverParameters
            {
                ServerAddress = vendor.BaseAddress + "/export/xml_export.php",
                Gateway = 2417,
                UnitId = 3,
                UserName = "farm",
                Password = "pw",
                Rain = 21
            }
        };

        [Fact]
        public async Task DailyExport_ForTheRange_BecomesEtAndRainRecordsOfTheConfiguredUnit_AndRawReadingsFeedTheMappedInput()
        {
            // Unit 1 has an ET of 9.9 for 2024-05-01 that must not appear, because only unit 3 is
            // configured. In unit 3, 2024-05-02 has no sensore 21, so its rain is 0, and
            // 2024-05-03 has rain but no sensore 30.
            const string export = @"<netsens errore=""0"" codice=""0"" messaggio="""">
  <stazione id=""2417"" stato=""1"">
    <unita id=""1"" nome=""other"">
      <giorno data=""2024-05-01""><sensore id=""30"" nome=""ET"" cumulato=""9.9"" /></giorno>
    </unita>
    <unita id=""3"" nome=""field"">
      <sensore id=""5"" nome=""Temperatura"" unita=""C"">
        <misura data=""2024-05-02"" ora=""10:00:00"" valore=""17.5"" />
        <misura data=""2024-05-02"" ora=""11:00:00"" valore=""18.25"" />
      </sensore>
      <giorno data=""2024-05-01"">
        <sensore id=""21"" nome=""Pioggia"" cumulato=""1.5"" />
        <sensore id=""30"" nome=""ET"" cumulato=""4.2"" />
      </giorno>
      <giorno data=""2024-05-02"">
        <sensore id=""30"" nome=""ET"" cumulato=""3.8"" />
      </giorno>
      <giorno data=""2024-05-03"">
        <sensore id=""21"" nome=""Pioggia"" cumulato=""6.0"" />
      </giorno>
    </unita>
  </stazione>
</netsens>";
            // The driver gets this AI back from IAIService GetData. Its Id matches AI_CH1 below,
            // and the test reads its Value at the end.
            var ai = new AI { Id = 11, IOSample = new IOSample() };
            var calls = new ServiceCalls();
            // Any IAIService operation other than GetData gets a response whose AIs is null. Data
            // logger calls get an empty DataLoggerResponse and are recorded so the test can
            // inspect them.
            using (var vendor = new VendorSite())
            using (new ServerFake()
                .Serve<IAIService>(calls.Recording<IAIService>((op, r) => Task.FromResult(new AIResponse { AIs = op == "GetData" ? new List<AI> { ai } : null })))
                .Serve<IDataLoggerService>(calls.Recording<IDataLoggerService>((op, r) => Task.FromResult(new DataLoggerResponse()))))
            {
                vendor.Serve("/export/xml_export.php", export);
                Driver driver = NewDriver(vendor);
                // Maps sensore 5 of the reply to AI 11 through channel 1.
                driver.DriverPars.CH1 = 5;
                driver.DriverPars.AI_CH1 = 11;

                // The start is at 13:00, but the query below carries only its date. DateTime.Now
                // as the end appears as today's date, so the expected values are computed from
                // DateTime.Today.
                var records = await new DriverActions().SampleActual(driver, new DateTime(2024, 5, 1, 13, 0, 0), DateTime.Now);

                // Days without ET give no record; rain is the configured sensor's daily total.
                Assert.Equal(new[] { new WSDataRecordView(new DateTime(2024, 5, 1), 4.2, 1.5), new WSDataRecordView(new DateTime(2024, 5, 2), 3.8, 0) },
                    records.Select(r => new WSDataRecordView(r)));
                // Requests are kept in arrival order: index 0 is the daily export and index 1 the
                // raw readings.
                var query = VendorSite.Query(vendor.Requests[0]);
                Assert.Equal(new[] { "farm", "pw", "2024-05-01", DateTime.Today.ToString("yyyy-MM-dd"), "2417", "1" },
                    new[] { query["username"], query["password"], query["start_date"], query["end_date"], query["station_id"], query["day_average"] });

                // With a channel mapped, the raw readings (UTC date and time) are asked for too and
                // go to the channel's input; the newest becomes its value.
                Assert.Equal("0", VendorSite.Query(vendor.Requests[1])["day_average"]);
                // Single fails if the readings are sent in more than one UpdateReportMeterRecords
                // call, or in none.
                var history = ((DataLoggerRequest)calls.Single(c => c.Key == "IDataLoggerService.UpdateReportMeterRecords").Value).DataLoggerRecords;
                Assert.Equal(new[] { new DateTime(2024, 5, 2, 10, 0, 0), new DateTime(2024, 5, 2, 11, 0, 0) }, history.Select(h => h.Time));
                Assert.Equal(new[] { 17.5, 18.25 }, history.Select(h => h.Data));
                Assert.Equal(18.25, ai.Value);
            }
        }

        [Fact]
        public async Task ARefusedLogin_IsReportedAsAnAuthenticationFailure()
        {
            // Only IAIService is answered in this test; no data logger service is served.
            using (var vendor = new VendorSite())
            using (new ServerFake().Serve<IAIService>((op, r) => Task.FromResult(new AIResponse())))
            {
                // The driver turns a reply with errore 1 and codice 3 into the message checked
                // below.
                vendor.Serve("/export/xml_export.php", @"<netsens errore=""1"" codice=""3"" messaggio=""autenticazione fallita"" />");

                // ThrowsAsync requires exactly ApplicationException, not a subtype.
                var error = await Assert.ThrowsAsync<ApplicationException>(() => new DriverActions().SampleActual(NewDriver(vendor), new DateTime(2024, 5, 1), DateTime.Now));

                Assert.Equal("Authentication Failure", error.Message);
            }
        }
    }
}
