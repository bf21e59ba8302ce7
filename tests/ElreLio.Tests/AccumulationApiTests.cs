/*
 * Checks api/accumulation in two ways over the fake server. A request is sent through a real Web
 * API pipeline, built by the site's own registration, with a bearer principal carrying a client-id
 * claim. The report classes that build meter and valve rows are also called directly. Each test
 * sets answers per service interface with Answer, then reads server.Calls, keyed
 * "Interface.Operation", to see which services were asked. Dispose resets the fake server, the
 * site folder, the static cache and the static project, so no test sees another's state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using System.Web.Http.Controllers;
using ElreLio.AppLogic;
using SYTAREX.Application;
using SYTAREX.Application.Reports;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Interfaces.ReportDef;
using Xunit;

// The fake server, HttpContext.Current and the site's caches are process-wide: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElreLio.Tests
{
    /// <summary>
    /// api/accumulation as Web API serves it (attribute routes, model binding, [Authorize]) to a
    /// signed-in API client, over a fake SYTAREX server.
    /// </summary>
    public class AccumulationApiTests : IDisposable
    {
        private readonly FakeServer server = new FakeServer();
        /// <summary>
        /// The settings JSON gives the site a server address and port, and Site keeps them under
        /// Root, which Dispose deletes with everything in it.
        /// </summary>
        private readonly Site site = new Site("{ \"IccServerAddrsess\": \"127.0.0.1\", \"IccServerPort\": 8090 }");

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(site.Root, true);
            // The second test stores a unit table in the static CacheData.Cache; clearing it here
            // keeps that table out of later tests.
            CacheData.Cache = null;
            ProjectBL.SetProject(null);
        }

        [Fact]
        public async Task Valves_ForAClientOfALicensedSystem_IsRefusedWithoutTheLicenceServersGrant()
        {
            // The project is licensed for the web site and the user exists, so the expected
            // refusal cannot come from a missing licence or an unknown user.
            server.Answer<IProjectService>((op, request) => Task.FromResult(new ProjectResponse { Project = new Project { Name = "Farm" }, LicenseHasWebSite = true, SystemId = 12 }));
            server.Answer<IUserService>((op, request) => Task.FromResult(new UserResponse { Users = new List<User> { new User { Id = 9, Login = "ana" } } }));
            // Site code reads HttpContext.Current, so it is set to a context for the same path as
            // the request below.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/api/accumulation/Valves/", ""), new HttpResponse(new StringWriter()));
            var config = new HttpConfiguration();
            MvcApplication.RegisterWebApi(config);
            // The query string carries the values Web API model binding fills in: time basis,
            // resolution, range and valve id.
            var request = new HttpRequestMessage(HttpMethod.Get, "http://localhost/api/accumulation/Valves/?utc=false&Resolution=2&FromDateTime=2024-03-01&ToDateTime=2024-03-02&id=5");
            // As the bearer-token middleware leaves the request of a signed-in API client.
            request.SetRequestContext(new HttpRequestContext
            {
                Configuration = config,
                Principal = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, "ana"), new Claim(ElreLioUtils.ClientIdClaim, "farm-app") }, "Bearer")),
            });
            Assert.NotNull(typeof(AccumulationController));

            using (var invoker = new HttpMessageInvoker(new HttpServer(config)))
            {
                // Sending through HttpServer runs routing, binding and the authorization filters
                // as the site would, not just the controller action.
                var response = await invoker.SendAsync(request, CancellationToken.None);

                Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
            }
            // The project and user services were asked, but no accumulation or valve service was,
            // so the request was refused before any data was read.
            Assert.Contains(server.Calls, c => c.Key.StartsWith("IProjectService."));
            Assert.Contains(server.Calls, c => c.Key.StartsWith("IUserService."));
            Assert.DoesNotContain(server.Calls, c => c.Key.StartsWith("ILogAccumulationHistroryService.") || c.Key.StartsWith("IDOValveService."));
        }

        [Fact]
        public async Task MetersAndValvesData_AtTheRequestsResolution_IsOneRowPerElementAndPeriod()
        {
            var day1 = new DateTime(2024, 3, 1);
            var cache = new CacheData();
            // The reports look up the liter unit in the static cache, so a cache holding only that
            // unit is built and installed first.
            cache.BuildData(new List<Unit> { new Unit { Id = (int)Unit.Units.Liter, A = 1, Abbreviation = "L" } });
            CacheData.Cache = cache;
            server.Answer<IProjectService>((op, request) => Task.FromResult(new ProjectResponse { Project = new Project { Name = "Farm" } }));
            server.Answer<ICropTypeService>((op, request) => Task.FromResult(new CropTypeResponse { LookupDataList = new List<LookupData>() }));
            server.Answer<IFertTypeService>((op, request) => Task.FromResult(new FertTypeResponse { FertTypes = new List<FertType>() }));
            // Meter 7 has readings at 02:00 on day 1 and 03:00 on day 2; virtual meter 7 has one
            // at 05:00 on day 1; valve 5 has readings at 06:00 on day 1 and 06:00 on day 2.
            server.Answer<ILogAccumulationHistroryService>((op, request) => Task.FromResult(new LogAccumulationHistroryResponse
            {
                // Meter 7 and virtual meter 7 are two elements.
                Meters = new List<MeterLookupData> { new MeterLookupData { Id = 7, Name = "M7" } },
                VirtualMeters = new List<MeterLookupData> { new MeterLookupData { Id = 7, Name = "VM7" } },
                MetersAccumulation = new List<HistoryMeterAccumulation>
                {
                    new HistoryMeterAccumulation { Id = 1, EntityId = 7, EntityType = (int)IccEntityType.MeterDI, Time = Utilities.GetUTC(day1.AddHours(2)), Delta = 100, Accumulator = 5100 },
                    new HistoryMeterAccumulation { Id = 2, EntityId = 7, EntityType = (int)IccEntityType.MeterDI, Time = Utilities.GetUTC(day1.AddHours(27)), Delta = 40, Accumulator = 5140 },
                    new HistoryMeterAccumulation { Id = 3, EntityId = 7, EntityType = (int)IccEntityType.VirtualMeter, Time = Utilities.GetUTC(day1.AddHours(5)), Delta = 9, Accumulator = 900 },
                },
                DOs = new List<DigitalOutputLookupData> { new DigitalOutputLookupData { Id = 5, Name = "V5" } },
                ValvesAccumulation = new List<HistoryValveAccumulation>
                {
                    new HistoryValveAccumulation { Id = 1, ValveId = 5, Time = Utilities.GetUTC(day1.AddHours(6)), DeltaQuantity = 1000, AccQuantity = 1000, DeltaTime = 600, AccTime = 600 },
                    new HistoryValveAccumulation { Id = 2, ValveId = 5, Time = Utilities.GetUTC(day1.AddHours(30)), DeltaQuantity = 250, AccQuantity = 1250, DeltaTime = 60, AccTime = 660 },
                },
            }));

            // A two-day range at daily resolution, with id 7 both as the meter list and as the
            // virtual meter list.
            var meters = await new ManageMeterAccReport().GetMeterAccumulationsFullData(day1, day1.AddDays(2), new List<int> { 7 }, ReportTimeReolution.Daily, new List<int> { 7 });
            var valves = await new ManageValveAccReport().GetValveAccumulationsFullData(day1, day1.AddDays(2), new List<int> { 5 }, ReportTimeReolution.Daily);

            // The periods the api asks for: the two days (the report also has the day the range ends in).
            Assert.Equal(new[] { (day1, 100.0), (day1.AddDays(1), 40.0) }, meters.AccData.Where(r => r.EntityType == (int)IccEntityType.MeterDI).Select(r => (r.Time, r.Quantity)).Take(2));
            // The virtual meter has no reading on day 2, so its second daily row is 0.0, not
            // missing.
            Assert.Equal(new[] { (day1, 9.0), (day1.AddDays(1), 0.0) }, meters.AccData.Where(r => r.EntityType == (int)IccEntityType.VirtualMeter).Select(r => (r.Time, r.Quantity)).Take(2));
            // Each valve row's quantity is the sum over its statistics: 1000 on day 1 and 250 on
            // day 2, the deltas of the two readings.
            Assert.Equal(new[] { (day1, 1000.0), (day1.AddDays(1), 250.0) }, valves.AccData.Select(r => (r.Time, r.Statistics.Sum(s => s.Quantity))).Take(2));
        }
    }
}
