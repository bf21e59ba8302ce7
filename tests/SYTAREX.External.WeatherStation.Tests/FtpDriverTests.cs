using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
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
    /// analog inputs on the SYTAREX server (faked here, keeping the history the driver uploads), and
    /// each completed day's ET and rain are totalled from that history.
    /// </summary>
    public sealed class FtpDriverTests : IDisposable
    {
        private readonly TempFolder folder = new TempFolder();
        private readonly VendorFtpServer vendor;
        private readonly string ftpUrl;
        private readonly List<DataLoggerData> history = new List<DataLoggerData>();
        private readonly List<AI> saved = new List<AI>();
        private readonly List<ChartRequest> chartRequests = new List<ChartRequest>();

        public FtpDriverTests()
        {
            vendor = new VendorFtpServer(folder.Path, "logger", "s3cret");
            ftpUrl = vendor.Start();
        }

        public void Dispose()
        {
            vendor.Dispose();
            folder.Dispose();
        }

        private FTP.Driver Station(string password = "s3cret")
        {
            var driver = (FTP.Driver)WeatherStationBL.GetDriver(new Guid("{190FFD98-8858-44FE-8E2D-54332326F874}"));
            var p = driver.DriverPars;
            p.ServerAddress = ftpUrl;
            p.Folder = "station7";
            p.FileName = "hourly.csv";
            p.UserName = "logger";
            p.Password = password;
            p.FirstDataRow = 3;
            p.DateField = 1;
            p.CH1 = 2;      // ET column
            p.AI_CH1 = 41;
            p.CH2 = 3;      // rain column
            p.AI_CH2 = 42;
            driver.DriverParametersText = driver.DriverParametersText;
            return driver;
        }

        private ServerFake Server() => new ServerFake()
            .Serve<IAIService>((op, request) =>
            {
                var r = (AIRequest)request;
                if (op == "Update")
                {
                    saved.AddRange(r.DataList);
                    return Task.FromResult(new AIResponse { AIs = r.DataList });
                }
                return Task.FromResult(new AIResponse { AIs = r.SelectByIds.Select(id => new AI { Id = id }).ToList() });
            })
            .Serve<IDataLoggerService>((op, request) =>
            {
                history.AddRange(((DataLoggerRequest)request).DataLoggerRecords);
                return Task.FromResult(new DataLoggerResponse());
            })
            .Serve<IChartService>((op, request) =>
            {
                // Each requested channel's stored points in the range, keyed by its place in the request.
                var r = (ChartRequest)request;
                chartRequests.Add(r);
                DateTime from = r.FromTime.Value.ToUniversalTime(), to = r.LastTime.Value.ToUniversalTime();
                return Task.FromResult(new ChartResponse
                {
                    HistoryData = r.Channels.Select((c, i) => new { i, points = history
                            .Where(h => h.Id == c.ElementId && h.Time >= from && h.Time <= to)
                            .Select(h => new ChartPointData(h.Time, h.Data)).ToList() })
                        .ToDictionary(x => x.i, x => x.points),
                });
            });

        [Fact]
        public async Task Sample_UploadsTheFile_AndTotalsEachCompletedDay()
        {
            folder.Write("station7/hourly.csv",
                "\"Station\",\"7\"\r\n" +
                "\"TIMESTAMP\",\"ET\",\"Rain\"\r\n" +
                "\"2024-06-01 22:00:00\",0.25,0.0\r\n" +
                "\"2024-06-01 22:30:00\",0.125,0.25\r\n" +
                "\"2024-06-01 23:00:00\",0.5,1.5\r\n" +
                "\"bad time\",9,9\r\n" +
                "\"2024-06-02 00:00:00\",0.00,0.5\r\n");
            var driver = Station();

            List<WSDataRecord> records;
            using (Server())
            {
                // Behind the driver's licence check (Sample), which a test cannot pass.
                records = await new FTP.DriverActions().SampleActual(driver, DateTime.Today.AddDays(-1), DateTime.Now);
            }

            // Every readable row reached the server, per channel's input.
            Assert.Equal(new[] { 0.25, 0.125, 0.5, 0.0 }, history.Where(h => h.Id == 41).Select(h => h.Data));
            Assert.Equal(new[] { 0.0, 0.25, 1.5, 0.5 }, history.Where(h => h.Id == 42).Select(h => h.Data));
            Assert.Equal(new[] { 41, 42 }, saved.Select(a => a.Id).OrderBy(i => i));
            Assert.Equal(0.5, saved.Single(a => a.Id == 42).Value);
            // 1 June ended (its 23:00 row came): one reading an hour is summed; 2 June is still open.
            var day = Assert.Single(records);
            Assert.Equal(new DateTime(2024, 6, 1), day.Date);
            Assert.Equal(0.75, day.ET);
            Assert.Equal(1.5, day.PP);
            Assert.Equal(new DateTime(2024, 6, 1, 23, 59, 59), chartRequests.Last().LastTime);
        }

        [Fact]
        public async Task Sample_RefusedLogin_FailsTheSample()
        {
            folder.Write("station7/hourly.csv", "h\r\nh\r\n\"2024-06-01 22:00:00\",0.20,0.0\r\n");
            var driver = Station("wrong");

            using (Server())
            {
                await Assert.ThrowsAsync<WebException>(() => new FTP.DriverActions().SampleActual(driver, DateTime.Today.AddDays(-1), DateTime.Now));
            }
            Assert.Empty(history);
        }

        [Fact]
        public async Task Sample_WithoutLicence_Refuses()
        {
            var driver = Station();
            using (new ServerFake().Serve<IProjectService>((op, request) =>
                Task.FromResult(op == "GetLicenseCode" ? new ProjectResponse { FileContent = "1234-ABCD" } : new ProjectResponse { SystemId = 4711 })))
            {
                var refused = await Assert.ThrowsAsync<ApplicationException>(() => WeatherStationBL.GetDriverAction(((IDriverData)driver).DriverInfo.Guid).Sample(driver, 1));
                Assert.Equal("No License", refused.Message);
            }
        }
    }
}
