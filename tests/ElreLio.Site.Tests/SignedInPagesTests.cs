using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using ElreLio.Controllers;
using SYTAREX.Application.Reports.Tests;
using SYTAREX.Service.Helper;
using Xunit;

namespace ElreLio.Site.Tests
{
    /// <summary>
    /// The pages of a signed-in user, from behind the sign-in page's licence check: the site's
    /// controllers as MVC calls them for the user "anna", against the server stand-in with two field
    /// units, each with a digital input, an analog input, a main line and an irrigation program.
    /// </summary>
    public sealed class SignedInPagesTests : IDisposable
    {
        private readonly string project = Path.GetTempFileName();
        private readonly StandIn server;
        private readonly ElreLio.Tests.Site site;

        public SignedInPagesTests()
        {
            File.WriteAllText(project, @"{
  ""Project"": { ""Id"": 1, ""Name"": ""Farm"", ""WeekNumberDate"": ""2024-01-07T00:00:00"" },
  ""User"": { ""Id"": 1, ""Login"": ""anna"", ""Password"": ""secret"", ""FirstName"": ""Anna"", ""Supervisor"": true },
  ""FieldUnit"": [ { ""Id"": 1, ""Name"": ""Pump house"" }, { ""Id"": 2, ""Name"": ""Orchard house"" } ],
  ""DI"": [ { ""Id"": 1, ""Name"": ""Door"", ""FieldUnitId"": 1, ""PhysicalConnectionType"": 1 }, { ""Id"": 2, ""Name"": ""Tank full"", ""FieldUnitId"": 2, ""PhysicalConnectionType"": 2 } ],
  ""AI"": [ { ""Id"": 1, ""Name"": ""Pressure"", ""FieldUnitId"": 1, ""PhysicalConnectionType"": 1 }, { ""Id"": 2, ""Name"": ""Level"", ""FieldUnitId"": 2, ""PhysicalConnectionType"": 2 } ],
  ""MainLine"": [ { ""Id"": 1, ""Name"": ""North"", ""FieldUnitId"": 1, ""Latitude"": 32.1, ""Longitude"": 34.8, ""Zoom"": 15 }, { ""Id"": 2, ""Name"": ""South"", ""FieldUnitId"": 2, ""Latitude"": 32.2, ""Longitude"": 34.9, ""Zoom"": 15 } ],
  ""IrrigationProgram"": [ { ""Id"": 1, ""Name"": ""Morning"", ""FieldUnitId"": 1 }, { ""Id"": 2, ""Name"": ""Evening"", ""FieldUnitId"": 2 } ]
}");
            server = new StandIn(project);
            site = new ElreLio.Tests.Site("{ \"IccServerAddrsess\": \"localhost\", \"IccServerPort\": " + new Uri(ServiceHelper.ServiceURI).Port + " }");
        }

        public void Dispose()
        {
            server.Dispose();
            File.Delete(project);
            Directory.Delete(site.Root, true);
        }

        private static object Get(object data, string name) => data.GetType().GetProperty(name).GetValue(data);

        private static string[] Names(object rows) => ((IEnumerable)rows).Cast<object>().Select(o => (string)Get(o, "Name")).ToArray();

        private T Page<T>(T controller, string url) where T : Controller => site.Open(controller, "http://localhost" + url, "anna");

        [Fact]
        public async Task ListsDetailsAndMap_ShowTheStoredItems()
        {
            await Page(new DigitalInputController(), "/DigitalInput/Fetch").Fetch();
            var digitalInputs = await Page(new DigitalInputController(), "/DigitalInput/GetDigitalInputs").GetDigitalInputs(0, 10);
            await Page(new AnalogInputController(), "/AnalogInput/Fetch").Fetch();
            var analogInputs = await Page(new AnalogInputController(), "/AnalogInput/GetAnalogInputs").GetAnalogInputs(0, 10);
            var details = await Page(new FieldUnitController(), "/FieldUnit/Details/1?X-Requested-With=XMLHttpRequest").Details(1);
            await Page(new IrrigationProgramController(), "/IrrigationProgram/Fetch").Fetch();
            var programs = await Page(new IrrigationProgramController(), "/IrrigationProgram/GetPrograms").GetPrograms(0, 10);
            var mainLines = await Page(new GISController(), "/GIS/GetUserMainLines").GetUserMainLines();

            Assert.Equal(new[] { "Door", "Tank full" }, Names(((JsonResult)digitalInputs).Data));
            Assert.Equal(new[] { "Pressure", "Level" }, Names(((JsonResult)analogInputs).Data));
            Assert.Equal("Pump house", Get(Assert.IsType<PartialViewResult>(details).Model, "Name"));
            Assert.Equal(new[] { "Morning [0.0]", "Evening [0.0]" }, Names(((JsonResult)programs).Data));
            Assert.Equal(new[] { "North", "South" }, Names(Get(((JsonResult)mainLines).Data, "rows")));
        }
    }
}
