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
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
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
        /// <summary>
        /// Each test gets a fresh fake server and site folder, and Dispose deletes the folder.
        /// </summary>
        private readonly FakeServer server = new FakeServer();
        private readonly Site site = new Site("{ \"IccServerAddrsess\": \"127.0.0.1\", \"IccServerPort\": 8090 }");

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(site.Root, true);
        }

        [Fact]
        public async Task Valves_ForAClientOfALicensedSystem_IsRefusedWithoutTheLicenceServersGrant()
        {
            // The project is licensed for the web site and the user exists, so the 401 below does
            // not come from either lookup.
            server.Answer<IProjectService>((op, request) => Task.FromResult(new ProjectResponse { Project = new Project { Name = "Farm" }, LicenseHasWebSite = true, SystemId = 12 }));
            server.Answer<IUserService>((op, request) => Task.FromResult(new UserResponse { Users = new List<User> { new User { Id = 9, Login = "ana" } } }));
            // No ASP.NET host runs here, so HttpContext.Current is set by hand to the same URL as
            // the request.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/api/accumulation/Valves/", ""), new HttpResponse(new StringWriter()));
            var config = new HttpConfiguration();
            MvcApplication.RegisterWebApi(config);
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
                var response = await invoker.SendAsync(request, CancellationToken.None);

                // The principal is authenticated, yet the answer is 401. Only the project and user
                // lookups reach the server. The accumulation and valve services are never called.
                Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
            }
            Assert.Contains(server.Calls, c => c.Key.StartsWith("IProjectService."));
            Assert.Contains(server.Calls, c => c.Key.StartsWith("IUserService."));
            Assert.DoesNotContain(server.Calls, c => c.Key.StartsWith("ILogAccumulationHistroryService.") || c.Key.StartsWith("IDOValveService."));
        }
    }
}
