/*
 * Sends a GET for each I/O endpoint through a Web API HttpServer configured by
 * MvcApplication.RegisterWebApi and expects 401 Unauthorized. The request carries a principal with
 * only a name claim and a client id claim. Only the project and user contracts are answered, so a
 * call to any other contract would come back as a communication error. Beyond the status code, the
 * test checks that the user service was asked and that the endpoint's own I/O contract never was.
 */
using System;
using System.Collections.Generic;
using System.IO;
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

namespace ElreLio.Tests
{
    /// <summary>
    /// The I/O endpoints of the Web API as Web API serves them to a signed-in API client of a
    /// licensed system, over a fake SYTAREX server; the licence server grants the client nothing.
    /// </summary>
    public class IOApiTests : IDisposable
    {
        private readonly FakeServer server = new FakeServer();
        private readonly Site site = new Site("{ \"IccServerAddrsess\": \"127.0.0.1\", \"IccServerPort\": 8090 }");

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(site.Root, true);
        }

        [Theory]
        [InlineData("api/analoginputs/Current/?utc=0&id=5", "IAIService.")]
        [InlineData("api/analoginputs/Current/", "IAIService.")]
        [InlineData("api/virtualmeters", "IVirtualMeterService.")]
        public async Task Endpoint_ForAClientWithoutTheIOPermission_IsRefusedBeforeAnyIORead(string path, string contract)
        {
            // The answers are wrapped in Task.FromResult because whatever the answer lambda
            // returns becomes the operation's return value.
            server.Answer<IProjectService>((op, request) => Task.FromResult(new ProjectResponse { Project = new Project { Name = "Farm" }, LicenseHasWebSite = true, SystemId = 12 }));
            server.Answer<IUserService>((op, request) => Task.FromResult(new UserResponse { Users = new List<User> { new User { Id = 9, Login = "ana" } } }));
            // Gives code that reads HttpContext.Current a request for the same path; its query
            // string is left empty even when the path carries one.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/" + path, ""), new HttpResponse(new StringWriter()));
            var config = new HttpConfiguration();
            MvcApplication.RegisterWebApi(config);
            var request = new HttpRequestMessage(HttpMethod.Get, "http://localhost/" + path);
            // The principal goes straight onto the request context, so no authentication handler
            // runs before the controller.
            request.SetRequestContext(new HttpRequestContext
            {
                Configuration = config,
                Principal = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, "ana"), new Claim(ElreLioUtils.ClientIdClaim, "farm-app") }, "Bearer")),
            });

            using (var invoker = new HttpMessageInvoker(new HttpServer(config)))
            {
                var response = await invoker.SendAsync(request, CancellationToken.None);

                Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
            }
            // The contract strings end with a dot, so the prefix match hits only that contract's
            // operations, never a longer name that starts the same way.
            Assert.Contains(server.Calls, c => c.Key.StartsWith("IUserService."));
            Assert.DoesNotContain(server.Calls, c => c.Key.StartsWith(contract));
        }
    }
}
