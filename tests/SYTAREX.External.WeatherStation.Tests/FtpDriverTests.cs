using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using SYTAREX.Application.Reports.Tests;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.ReportDef.ChartReport;
using WeatherVendorFtp;
using Xunit;
using FTP = SYTAREX.External.WS.FTP;

namespace SYTAREX.External.WeatherStation.Tests
{
    /// <summary>
    /// The FTP driver: a logger's CSV file on the station's FTP server (the stand-in) goes into
    /// analog inputs on the SYTAREX server (its stand-in, or faked here), and each completed day's
    /// ET and rain are totalled from the server's history.
    /// </summary>
    public sealed class FtpDriverTests : IDisposable
    {
        private readonly TempFolder folder = new TempFolder();
        private readonly VendorFtpServer vendor;
        private readonly string ftpUrl;
        /// <summary>
        /// Data logger records that the ServerFake receives are collected here, so a test can see
        /// what was uploaded.
        /// </summary>
        private readonly List<DataLoggerData> history = new List<DataLoggerData>();

        public FtpDriverTests()
        {
            vendor = new VendorFtpServer(folder.Path, "logger", "s3cret");
            // Start returns the URL the driver is pointed at.
            ftpUrl = vendor.Start();
        }

        public void Dispose()
        {
            vendor.Dispose();
            folder.Dispose();
        }

        private FTP.Driver Station(string password = "s3cret")
        {
            // Fetches the driver registered under this fixed Guid and casts it to the FTP driver
            // type.
            var driver = (FTP.Driver)WeatherStationBL.GetDriver(new Guid("{190FFD98-8858-44FE-8E2D-54332326F874}"));
            var p = driver.DriverPars;
            p.ServerAddress = ftpUrl;
            p.Folder = "station7";
            p.FileName = "hourly.csv";
            p.UserName = "logger";
            p.Password = password;
            // Rows 1 and 2 of the test files are headers, so data starts at row 3; the date is in
            // column 1.
            p.FirstDataRow = 3;
            p.DateField = 1;
            p.CH1 = 2;      // ET column
            p.AI_CH1 = 41;
            p.CH2 = 3;      // rain column
            p.AI_CH2 = 42;
            driver.DriverParametersText = driver.DriverParametersText;
            return driver;
        }

        /// <summary>
        /// AI lookups answer with one AI per requested id, uploads are appended to history, and
        /// chart queries return no history.
        /// </summary>
        private ServerFake Server() => new ServerFake()
            .Serve<IAIService>((op, request) => Task.FromResult(new AIResponse { AIs = ((AIRequest)request).SelectByIds.Select(id => new AI { Id = id }).ToList() }))
            .Serve<IDataLoggerService>((op, request) =>
            {
                history.AddRange(((DataLoggerRequest)request).DataLoggerRecords);
                return Task.FromResult(new DataLoggerResponse());
            })
            .Serve<IChartService>((op, request) => Task.FromResult(new ChartResponse { HistoryData = new Dictionary<int, List<ChartPointData>>() }));

        [Fact]
        public async Task Sample_UploadsTheFile_AndTotalsEachCompletedDayFromTheServersHistory()
        {
            // For the first day, ET rows 0.25 + 0.5 plus the server's stored 0.25 give 1.0, and
            // rain 0 + 1.5 gives 1.5. For the second day, ET 0.125 + 0.375 gives 0.5, and rain
            // 0.25 + 0 gives 0.25. The bad-time row's 9s appear nowhere. No record is expected for
            // the earlier day's stored 9 or for input 43. The midnight row starts a third day that
            // is not reported.
            folder.Write("station7/hourly.csv",
                "\"Station\",\"7\"\r\n" +
                "\"TIMESTAMP\",\"ET\",\"Rain\"\r\n" +
                "\"2024-06-01 22:00:00\",0.25,0.0\r\n" +
                "\"2024-06-01 23:00:00\",0.5,1.5\r\n" +
                "\"bad time\",9,9\r\n" +
                "\"2024-06-02 10:00:00\",0.125,0.25\r\n" +
                "\"2024-06-02 23:00:00\",0.375,0.0\r\n" +
                "\"2024-06-03 00:00:00\",0.00,0.5\r\n");
            // The server's history already holds an ET reading of 1 June, one of 31 May and one of another input.
            folder.Write("project.json", @"{
  ""AI"": [ { ""Id"": 41, ""Name"": ""ET"" }, { ""Id"": 42, ""Name"": ""Rain"" }, { ""Id"": 43, ""Name"": ""Wind"" } ],
  ""DataLoggerData"": [
    { ""Id"": 41, ""Type"": 3, ""Time"": ""2024-06-01T05:00:00Z"", ""Data"": 0.25 },
    { ""Id"": 41, ""Type"": 3, ""Time"": ""2024-05-31T05:00:00Z"", ""Data"": 9 },
    { ""Id"": 43, ""Type"": 3, ""Time"": ""2024-06-01T06:00:00Z"", ""Data"": 7 } ]
}");
            var driver = Station();

            List<WSDataRecord> records;
            using (new StandIn(System.IO.Path.Combine(folder.Path, "project.json")))
            {
                // Behind the driver's licence check (Sample), which a test cannot pass.
                records = await new FTP.DriverActions().SampleActual(driver, DateTime.Today.AddDays(-1), DateTime.Now);
            }

            // 1 and 2 June ended (their 23:00 rows came), 3 June is still open; one reading an hour is summed.
            Assert.Equal(new[] { (new DateTime(2024, 6, 1), 1.0, 1.5), (new DateTime(2024, 6, 2), 0.5, 0.25) },
                records.Select(r => (r.Date, r.ET, r.PP)));
        }

        [Fact]
        public async Task Sample_RefusedLogin_FailsTheSample()
        {
            folder.Write("station7/hourly.csv", "h\r\nh\r\n\"2024-06-01 22:00:00\",0.20,0.0\r\n");
            // The wrong password makes the FTP server refuse the login.
            var driver = Station("wrong");

            using (Server())
            {
                await Assert.ThrowsAsync<WebException>(() => new FTP.DriverActions().SampleActual(driver, DateTime.Today.AddDays(-1), DateTime.Now));
            }
            // Nothing was uploaded before the failure.
            Assert.Empty(history);
        }

        [Fact]
        public async Task Sample_WithoutLicence_Refuses()
        {
            var driver = Station();
            // The project service answers the licence code and system id queries with values that
            // do not pass the check.
            using (new ServerFake().Serve<IProjectService>((op, request) =>
                Task.FromResult(op == "GetLicenseCode" ? new ProjectResponse { FileContent = "1234-ABCD" } : new ProjectResponse { SystemId = 4711 })))
            {
                var refused = await Assert.ThrowsAsync<ApplicationException>(() => WeatherStationBL.GetDriverAction(((IDriverData)driver).DriverInfo.Guid).Sample(driver, 1));
                Assert.Equal("No License", refused.Message);
            }
        }
    }
}
