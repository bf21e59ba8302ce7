/*
 * Drives the site's controllers directly for the signed-in user anna, against a project server
 * loaded from a project file written here. The Farm fixture writes that file, starts the server on
 * it and creates one site whose settings name the server's port; both tests share it. Page opens a
 * controller for a URL as anna, and each test calls actions on it and reads the results by
 * reflection through Get and Names.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using ElreLio.Controllers;
using ElreLio.Models;
using SYTAREX.Application.Reports.Tests;
using SYTAREX.Service.Helper;
using Xunit;

namespace ElreLio.Site.Tests
{
    /// <summary>
    /// The pages of a signed-in user, from behind the sign-in page's licence check: the site's
    /// controllers as MVC calls them for the user "anna", against the server stand-in with two field
    /// units, each with a digital input, a valve, an analog input, a main line and an irrigation program,
    /// and a user view.
    /// </summary>
    public sealed class SignedInPagesTests : IClassFixture<SignedInPagesTests.Farm>
    {
        private readonly ElreLio.Tests.Site site;

        public SignedInPagesTests(Farm farm)
        {
            site = farm.Site;
        }

        /// <summary>One stand-in and one site for the class: the site reads its settings once.</summary>
        public sealed class Farm : IDisposable
        {
            private readonly string project = Path.GetTempFileName();
            private readonly StandIn server;
            public readonly ElreLio.Tests.Site Site;

            public Farm()
            {
                // Each kind of item has one row on field unit 1 and one on field unit 2.
                // UserViewLookupData holds two rows with Id 1: the first gives the view's name and
                // description, the second carries ViewItems as its Name, quote-escaped so it stays
                // a JSON string, and ViewImage as its Description.
                File.WriteAllText(project, @"{
  ""Project"": { ""Id"": 1, ""Name"": ""Farm"", ""WeekNumberDate"": ""2024-01-07T00:00:00"" },
  ""User"": { ""Id"": 1, ""Login"": ""anna"", ""Password"": ""secret"", ""FirstName"": ""Anna"", ""Supervisor"": true },
  ""FieldUnit"": [ { ""Id"": 1, ""Name"": ""Pump house"" }, { ""Id"": 2, ""Name"": ""Orchard house"" } ],
  ""DI"": [ { ""Id"": 1, ""Name"": ""Door"", ""FieldUnitId"": 1, ""PhysicalConnectionType"": 1 }, { ""Id"": 2, ""Name"": ""Tank full"", ""FieldUnitId"": 2, ""PhysicalConnectionType"": 2 } ],
  ""AI"": [ { ""Id"": 1, ""Name"": ""Pressure"", ""FieldUnitId"": 1, ""PhysicalConnectionType"": 1 }, { ""Id"": 2, ""Name"": ""Level"", ""FieldUnitId"": 2, ""PhysicalConnectionType"": 2 } ],
  ""MainLine"": [ { ""Id"": 1, ""Name"": ""North"", ""FieldUnitId"": 1, ""Latitude"": 32.1, ""Longitude"": 34.8, ""Zoom"": 15 }, { ""Id"": 2, ""Name"": ""South"", ""FieldUnitId"": 2, ""Latitude"": 32.2, ""Longitude"": 34.9, ""Zoom"": 15 } ],
  ""IrrigationProgram"": [ { ""Id"": 1, ""Name"": ""Morning"", ""FieldUnitId"": 1 }, { ""Id"": 2, ""Name"": ""Evening"", ""FieldUnitId"": 2 } ],
  ""DOValve"": [ { ""Id"": 1, ""Name"": ""Valve 1"", ""FieldUnitId"": 1 }, { ""Id"": 2, ""Name"": ""Valve 2"", ""FieldUnitId"": 2 } ],
  ""UserViewLookupData"": [ { ""Id"": 1, ""Name"": ""Pump station"", ""Description"": ""Pumps and tanks"" },
    { ""Id"": 1, ""Name"": """ + ViewItems.Replace("\"", "\\\"") + @""", ""Description"": """ + ViewImage + @""" } ]
}");
                server = new StandIn(project);
                // The site's settings take their server port from ServiceHelper.ServiceURI, read
                // once the server exists.
                Site = new ElreLio.Tests.Site("{ \"IccServerAddrsess\": \"localhost\", \"IccServerPort\": " + new Uri(ServiceHelper.ServiceURI).Port + " }");
            }

            public void Dispose()
            {
                server.Dispose();
                File.Delete(project);
                Directory.Delete(Site.Root, true);
            }
        }

        private const string ViewImage = "iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAAD0lEQVR4nGNgaGAAIQgFAA4OAgFhGn2EAAAAAElFTkSuQmCC";
        /// <summary>
        /// A 2 by 2 view with two 1 by 1 items, ItemId 1 at the top-left and ItemId 2 at the
        /// bottom-right; GetViewImage is expected to return this text unchanged.
        /// </summary>
        private const string ViewItems = "{\"ViewWidth\":2,\"ViewHeight\":2,\"Items\":[{\"Left\":0,\"Top\":0,\"Width\":1,\"Height\":1,\"ItemType\":6,\"ItemId\":1},"
            + "{\"Left\":1,\"Top\":1,\"Width\":1,\"Height\":1,\"ItemType\":7,\"ItemId\":2}]}";

        /// <summary>
        /// Reads a public property by name through reflection, since result data and models are
        /// typed as object here; a missing property makes the call throw.
        /// </summary>
        private static object Get(object data, string name) => data.GetType().GetProperty(name).GetValue(data);

        private static string[] Names(object rows) => ((IEnumerable)rows).Cast<object>().Select(o => (string)Get(o, "Name")).ToArray();

        private T Page<T>(T controller, string url) where T : Controller => site.Open(controller, "http://localhost" + url, "anna");

        [Fact]
        public async Task ListsDetailsAndMap_ShowTheStoredItems()
        {
            // Each Fetch runs on its own controller before the list of the same kind is read from
            // another new controller, each opened with the URL of its action.
            await Page(new DigitalInputController(), "/DigitalInput/Fetch").Fetch();
            var digitalInputs = await Page(new DigitalInputController(), "/DigitalInput/GetDigitalInputs").GetDigitalInputs(0, 10);
            await Page(new AnalogInputController(), "/AnalogInput/Fetch").Fetch();
            var analogInputs = await Page(new AnalogInputController(), "/AnalogInput/GetAnalogInputs").GetAnalogInputs(0, 10);
            // The X-Requested-With query value marks the request as an XMLHttpRequest, and Details
            // is expected to answer with a partial view.
            var details = await Page(new FieldUnitController(), "/FieldUnit/Details/1?X-Requested-With=XMLHttpRequest").Details(1);
            await Page(new IrrigationProgramController(), "/IrrigationProgram/Fetch").Fetch();
            var programs = await Page(new IrrigationProgramController(), "/IrrigationProgram/GetPrograms").GetPrograms(0, 10);
            var mainLines = await Page(new GISController(), "/GIS/GetUserMainLines").GetUserMainLines();

            Assert.Equal(new[] { "Door", "Tank full" }, Names(((JsonResult)digitalInputs).Data));
            Assert.Equal(new[] { "Pressure", "Level" }, Names(((JsonResult)analogInputs).Data));
            Assert.Equal("Pump house", Get(Assert.IsType<PartialViewResult>(details).Model, "Name"));
            // The program list shows each stored name followed by [0.0].
            Assert.Equal(new[] { "Morning [0.0]", "Evening [0.0]" }, Names(((JsonResult)programs).Data));
            Assert.Equal(new[] { "North", "South" }, Names(Get(((JsonResult)mainLines).Data, "rows")));
        }

        [Fact]
        public async Task UserView_ShowsTheStoredView_WithItsImageItemsInputsAndOutputs()
        {
            var shown = await Page(new UserViewController(), "/UserView/ShowView/1?X-Requested-With=XMLHttpRequest").ShowView(1);
            var image = await Page(new UserViewController(), "/UserView/GetViewImage/1").GetViewImage(1);
            // Id 2 has no view in the project, so ShowView answers not found with a description
            // naming the id.
            var missing = await Page(new UserViewController(), "/UserView/ShowView/2?X-Requested-With=XMLHttpRequest").ShowView(2);

            var view = Assert.IsType<UserViewModel>(Assert.IsType<ViewResult>(shown).Model);
            Assert.Equal("Pump station", view.Name);
            Assert.Equal(new[] { "Door", "Tank full" }, view.SideView.Select(v => v.Name));
            Assert.Equal(new[] { "Valve 1", "Valve 2" }, view.ChildView.Select(v => v.Name));
            // Only the ending is compared, so the prefix before base64, is not checked.
            Assert.EndsWith("base64," + ViewImage, (string)Get(((JsonResult)image).Data, "ImageSrc"));
            Assert.Equal(ViewItems, Get(((JsonResult)image).Data, "UserViewImageItems"));
            Assert.Equal("No data for id=2", Assert.IsType<HttpNotFoundResult>(missing).StatusDescription);
        }
    }
}
