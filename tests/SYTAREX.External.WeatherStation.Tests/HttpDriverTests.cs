/*
 * Runs the drivers that download weather data over HTTP against VendorHttpServer, which answers
 * each request with the file at that path in a TempFolder. The tests check both the requests the
 * drivers send and the daily records they parse. Each test writes its reply files, builds a driver
 * through Configured, samples through the driver's actions, then reads vendor.Requests. xUnit
 * creates a new instance per test, so each test has its own folder, server and request log, all
 * closed in Dispose. Static state such as CacheData.Cache and ServiceHelper.ServiceFactory is
 * shared across tests, and the assembly runs its tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using WeatherVendorHttp;
using Xunit;
using AgrarMeteorologie = SYTAREX.External.WS.AgrarMeteorologie;
using AGRIMET = SYTAREX.External.WS.AGRIMET;
using MeteoTech = SYTAREX.External.WS.MeteoTech;

namespace SYTAREX.External.WeatherStation.Tests
{
    /// <summary>
    /// The drivers that download from a vendor's web server, here the stand-in serving a folder.
    /// </summary>
    public sealed class HttpDriverTests : IDisposable
    {
        private readonly TempFolder folder = new TempFolder();
        private readonly VendorHttpServer vendor;
        private readonly string baseUrl;

        public HttpDriverTests()
        {
            vendor = new VendorHttpServer(folder.Path);
            // Start gives the base URL that each ServerAddress below is built on; it ends in a
            // slash, since paths such as pn-bin/daily.pl are appended to it directly.
            baseUrl = vendor.Start();
        }

        public void Dispose()
        {
            vendor.Dispose();
            folder.Dispose();
        }

        private static T Configured<T>(string guid, Action<T> configure) where T : class, IDriverData
        {
            // The cast assumes the GUID belongs to a driver of type T, so a wrong pairing fails
            // here with InvalidCastException. An unknown GUID gives null, which then fails inside
            // configure.
            var driver = (T)WeatherStationBL.GetDriver(new Guid(guid));
            configure(driver);
            // Saved and read back as the program keeps a station's settings.
            driver.DriverParametersText = driver.DriverParametersText;
            return driver;
        }

        /// <summary>
        /// The actions are found by the same GUID, read from the driver's own DriverInfo.
        /// </summary>
        private static IDriverActions Actions(IDriverData driver) => WeatherStationBL.GetDriverAction(driver.DriverInfo.Guid);

        #region AGRIMET
        private const string AgrimetGuid = "{518268A3-E4FD-480B-95FD-503AAB0533E1}";

        private AGRIMET.Driver Agrimet()
        {
            // The units as the program's catalogue has them: length, with the millimetre as base.
            CacheData.Cache = new CacheData();
            // CacheData.Cache is static, so it is replaced on every call to keep units from
            // leaking between tests. With A as 0.039372 for the inch, 0.25 inch over 0.039372
            // gives the 6.35 mm the tests expect.
            CacheData.Cache.BuildData(new List<Unit>
            {
                new Unit { Id = (int)Unit.Units.Inch, Name = "Inch", A = 0.039372 },
                new Unit { Id = (int)Unit.Units.Milimeter, Name = "Milimeter", A = 1 },
            });
            return Configured<AGRIMET.Driver>(AgrimetGuid, d =>
            {
                d.DriverPars.StationID = "BOII";
                // The trailing '?' belongs to the address: the driver's query follows it directly,
                // as the path and query checked below show.
                d.DriverPars.ServerAddress = baseUrl + "pn-bin/daily.pl?";
            });
        }

        [Fact]
        public async Task Agrimet_SamplesTheDateRange_InMillimetres()
        {
            // Three days in inches: the first is complete, the second has PP MISSING, and the
            // third has ET MISSING.
            folder.Write("pn-bin/daily.pl",
                "<html><pre>\nBEGIN DATA\n" +
                "   DATE   ,  BOII ET   ,  BOII PP   ,  BOII PE\n" +
                "06/01/2024,    0.25,    1.00,    0.00\n" +
                "06/02/2024,    0.20,  MISSING,    0.04\n" +
                "06/03/2024, MISSING,    0.10,    0.10\n" +
                "END DATA\n</pre></html>\n");
            var driver = Agrimet();

            // Sample with 3 asks for the range from three days before today up to today. The
            // served file ignores the dates, so the 2024 rows come back anyway.
            List<WSDataRecord> records = await Actions(driver).Sample(driver, 3);

            DateTime start = DateTime.Today.AddDays(-3), end = DateTime.Today;
            var request = Assert.Single(vendor.Requests);
            Assert.Equal("/pn-bin/daily.pl", request.Path);
            // The range goes as two year/month/day triples, start then end, followed by one pcode
            // per column wanted.
            Assert.Equal($"station=BOII&year={start.Year}&month={start.Month}&day={start.Day}&year={end.Year}&month={end.Month}&day={end.Day}&pcode=ET&pcode=PP&pcode=PE", request.Query);
            // Inches to millimetres; a missing first precipitation column falls back to the second;
            // a day without ET is left out.
            Assert.Equal(new[] { new DateTime(2024, 6, 1), new DateTime(2024, 6, 2) }, records.Select(r => r.Date));
            // 0.25 in of ET gives 6.35 mm and 1.00 in of rain gives 25.40 mm.
            Assert.Equal(6.35, records[0].ET, 2);
            Assert.Equal(25.40, records[0].PP, 2);
            // 0.20 in gives 5.08 mm of ET. The PP of 1.02 comes from 0.04 in the next column,
            // because PP is MISSING.
            Assert.Equal(5.08, records[1].ET, 2);
            Assert.Equal(1.02, records[1].PP, 2);
        }

        [Fact]
        public async Task Agrimet_MalformedReplies()
        {
            var driver = Agrimet();

            // A reply with no BEGIN DATA block makes Sample give null, not an empty list or an
            // exception.
            folder.Write("pn-bin/daily.pl", "Error: station BOII not found\n");
            Assert.Null(await Actions(driver).Sample(driver, 1));

            // An error mark in place of END DATA ends the block; the rows before it are kept.
            folder.Write("pn-bin/daily.pl", "BEGIN DATA\nDATE,ET,PP,PE\n06/01/2024,0.10,0.00,0.00\nError: server timeout\n");
            // 0.10 in gives 2.54 mm, and the server timeout line is not read as a row.
            Assert.Equal(2.54, Assert.Single(await Actions(driver).Sample(driver, 1)).ET, 2);
        }

        [Fact]
        public async Task Agrimet_ReadsTheDecimalPoint_WhateverTheMachinesCulture()
        {
            folder.Write("pn-bin/daily.pl", "BEGIN DATA\nDATE,ET,PP,PE\n06/01/2024,0.25,1.00,0.00\nEND DATA\n");
            var driver = Agrimet();
            // The culture is saved here and restored in finally, so the comma-decimal culture
            // cannot reach later tests even when an assert fails.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE treats '.' as a group separator, so a culture-bound parse of 0.25 would read
            // 25. The expected 6.35 requires parsing that is independent of the culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                WSDataRecord record = Assert.Single(await Actions(driver).Sample(driver, 1));
                Assert.Equal(6.35, record.ET, 2);
                Assert.Equal(25.40, record.PP, 2);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
        #endregion

        #region MeteoTech
        /// <summary>
        /// ETField 2 and RainField 3 count each row's columns from zero: date 0, temperature 1, ET
        /// 2, rain 3.
        /// </summary>
        private MeteoTech.Driver MeteoTechStation() => Configured<MeteoTech.Driver>("{3BC1FDE8-728A-4136-9503-33BBE06D0B05}", d =>
        {
            d.DriverPars.StationID = "28";
            d.DriverPars.ETField = 2;
            d.DriverPars.RainField = 3;
            d.DriverPars.ServerAddress = baseUrl + "negev/";
        });

        [Fact]
        public async Task MeteoTech_FollowsThePagesLink_AndReadsTheWeeklyReport()
        {
            // The report's name comes from the FileDownload argument on the page, 28_0301. It is
            // fetched as client/weekly_28_0301.asc under the server address.
            folder.Write("negev/negev_weekly.asp", "<html><body><input type=\"button\" value=\"Download\" onClick=\"FileDownload(28_0301)\"></body></html>");
            // Rows carry day/month with no year. The lines above the dashes, the n/a row and the
            // weekly total do not become records.
            folder.Write("negev/client/weekly_28_0301.asc",
                "Station 28 weekly report\n" +
                "Data table\n" +
                "Date   Temp   ET    Rain\n" +
                "       C      mm    mm\n" +
                "--------------------------\n" +
                "01/03  21.5   4.20  0.00\n" +
                "02/03  20.1   3.90  12.50\n" +
                "03/03  19.0   n/a   0.00\n" +
                "Weekly total  8.10  12.50\n");
            var driver = MeteoTechStation();

            List<WSDataRecord> records = await Actions(driver).Sample(driver, 1);

            // The page is asked for the week ending today, whatever the range.
            DateTime start = DateTime.Today.AddDays(-7);
            // Requests[0] is the page and Requests[1] is the report, so exactly that order of two
            // downloads is expected.
            Assert.Equal($"day={start.Day}&month={start.Month}&year={start.Year}&station=28", vendor.Requests[0].Query);
            Assert.Equal("/negev/client/weekly_28_0301.asc", vendor.Requests[1].Path);
            Assert.Equal(2, records.Count);
            // The year is taken from today's date, so 01/03 becomes 1 March of the current year.
            Assert.Equal(new DateTime(DateTime.Today.Year, 3, 1), records[0].Date);
            Assert.Equal(4.20, records[0].ET);
            Assert.Equal(0.0, records[0].PP);
            Assert.Equal(new DateTime(DateTime.Today.Year, 3, 2), records[1].Date);
            Assert.Equal(12.50, records[1].PP);
        }

        [Fact]
        public async Task MeteoTech_PageWithoutReportLink_GivesNull()
        {
            folder.Write("negev/negev_weekly.asp", "<html><body>No data for this week</body></html>");
            var driver = MeteoTechStation();

            // Without a FileDownload link the result is null, and the single logged request shows
            // the report was never asked for.
            Assert.Null(await Actions(driver).Sample(driver, 1));
            Assert.Single(vendor.Requests);
        }

        [Fact]
        public async Task MeteoTech_RowWithAnImpossibleDate_IsSkipped()
        {
            folder.Write("negev/negev_weekly.asp", "<html><body><input type=\"button\" onClick=\"FileDownload(28_0301)\"></body></html>");
            // 31/02 is not a real date, and 02/13 read day first would be month 13. Both rows are
            // dropped while 01/03 is kept.
            folder.Write("negev/client/weekly_28_0301.asc",
                "Station 28 weekly report\nData table\nDate   Temp   ET    Rain\n       C      mm    mm\n--------------------------\n" +
                "01/03  21.5   4.20  0.00\n" +
                "31/02  20.1   3.90  12.50\n" +
                "02/13  19.0   3.10  0.00\n");
            var driver = MeteoTechStation();

            WSDataRecord record = Assert.Single(await Actions(driver).Sample(driver, 1));
            Assert.Equal(new DateTime(DateTime.Today.Year, 3, 1), record.Date);
        }
        #endregion

        #region AgrarMeteorologie
        /// <summary>
        /// Rain 31 is the analog input that receives the rain figure; Server below answers reads
        /// for any id.
        /// </summary>
        private AgrarMeteorologie.Driver Agrar() => Configured<AgrarMeteorologie.Driver>("{1882DDF0-0D4B-4DBB-84FB-EEABC3C0ECA5}", d =>
        {
            d.DriverPars.ServerAddress = baseUrl + "cgi-bin/gethydrobalance.pl";
            d.DriverPars.UserId = "farm7";
            d.DriverPars.Password = "pw";
            d.DriverPars.Latitude = 49.5;
            d.DriverPars.Longitude = 7.25;
            d.DriverPars.Rain = 31;
        });

        /// <summary>The server holds analog input 31 and keeps what the driver saves.</summary>
        private static ServerFake Server(List<AI> saved) => new ServerFake()
            .Serve<IAIService>((op, request) =>
            {
                // Both operations receive an AIRequest: Update carries DataList, and the read
                // carries SelectByIds, each of which comes back as an empty AI with that id.
                var r = (AIRequest)request;
                if (op == "Update")
                {
                    // Everything the driver writes is collected in saved so the test can inspect
                    // it.
                    saved.AddRange(r.DataList);
                    return Task.FromResult(new AIResponse { AIs = r.DataList });
                }
                return Task.FromResult(new AIResponse { AIs = r.SelectByIds.Select(id => new AI { Id = id }).ToList() });
            })
            .Serve<IDataLoggerService>((op, request) => Task.FromResult(new DataLoggerResponse()));

        [Fact]
        public async Task AgrarMeteorologie_ReadsTheCsv_AndSetsTheRainInput()
        {
            // The first two lines are a title and the column names. The third data line has no ET
            // and gives no record.
            folder.Write("cgi-bin/gethydrobalance.pl",
                "Hydro balance 49.5/7.25\n" +
                "date;rain;et\n" +
                "2024-06-01;0.0;4.1\n" +
                "2024-06-02;12.5;2.3\n" +
                "2024-06-03;no data\n");
            var driver = Agrar();
            var saved = new List<AI>();

            List<WSDataRecord> records;
            // Server replaces ServiceHelper.ServiceFactory until the using block ends, so only
            // calls made inside the block reach it.
            using (Server(saved))
            {
                // Behind the driver's licence check (Sample), which a test cannot pass.
                records = await new AgrarMeteorologie.DriverActions().SampleActual(driver, DateTime.Today.AddDays(-3), DateTime.Now);
            }

            string query = Assert.Single(vendor.Requests).Query;
            // p1 to p7 are user, password, latitude, longitude, start day, end day and format. The
            // end is sent as today's date although DateTime.Now was passed.
            Assert.Equal($"p1=farm7&p2=pw&p3=49.5&p4=7.25&p5={DateTime.Today.AddDays(-3):yyyy-MM-dd}&p6={DateTime.Today:yyyy-MM-dd}&p7=csv", query);
            Assert.Equal(new[] { new DateTime(2024, 6, 1), new DateTime(2024, 6, 2) }, records.Select(r => r.Date));
            Assert.Equal(new[] { 4.1, 2.3 }, records.Select(r => r.ET));
            Assert.Equal(new[] { 0.0, 12.5 }, records.Select(r => r.PP));
            // Only the newest day's rain is written to input 31: 12.5 mm on 2 June, with
            // LastSample set to that day's local midnight in UTC.
            AI rain = Assert.Single(saved);
            Assert.Equal(31, rain.Id);
            Assert.Equal(12.5, rain.Value);
            Assert.Equal(new DateTime(2024, 6, 2).ToUniversalTime(), rain.LastSample);
        }

        [Fact]
        public async Task AgrarMeteorologie_MalformedDate_FailsTheSample()
        {
            // The date is day.month.year, where the CSV otherwise uses year-month-day.
            folder.Write("cgi-bin/gethydrobalance.pl", "Hydro balance\ndate;rain;et\n01.06.2024;0.0;4.1\n");
            var driver = Agrar();

            using (Server(new List<AI>()))
            {
                // The FormatException comes out of SampleActual instead of the row being skipped.
                await Assert.ThrowsAsync<FormatException>(() => new AgrarMeteorologie.DriverActions().SampleActual(driver, DateTime.Today.AddDays(-1), DateTime.Now));
            }
        }

        [Fact]
        public async Task AgrarMeteorologie_WithoutLicence_RefusesToSample()
        {
            var driver = Agrar();
            // The project service answers GetLicenseCode with a code and every other operation
            // with a SystemId; Sample does not accept this pair.
            using (new ServerFake().Serve<IProjectService>((op, request) =>
                Task.FromResult(op == "GetLicenseCode" ? new ProjectResponse { FileContent = "1234-ABCD" } : new ProjectResponse { SystemId = 4711 })))
            {
                var refused = await Assert.ThrowsAsync<ApplicationException>(() => Actions(driver).Sample(driver, 1));
                Assert.Equal("No License", refused.Message);
            }
            // The licence is checked before any download, so the vendor server sees no request.
            Assert.Empty(vendor.Requests);
        }
        #endregion
    }
}
