/*
 * Exercises the site's MVC controllers by opening each through Site.Open, with a request URL and,
 * for most tests, the signed-in user, then calling an action directly. Results are checked on the
 * returned ActionResult, on the response cookies or the session, and on the requests the fake
 * server recorded in Calls. The constructor installs default answers: a project licensed for the
 * web site and a user service that handles Login and user lookups. A test that needs different
 * data calls Answer again for the same interface, which replaces that default. Dispose stops the
 * fake server and deletes the site folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using System.Web.Security;
using ElreLio.Controllers;
using ElreLio.Models;
using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using Xunit;

namespace ElreLio.Tests
{
    /// <summary>
    /// The site's controllers as MVC calls them, over a fake SYTAREX server. One class: the
    /// server hook, HttpContext.Current and the site's caches are process-wide.
    /// </summary>
    public class ControllerTests : IDisposable
    {
        /// <summary>
        /// The admin login and password that LoginAsAdmin compares against come from these
        /// settings.
        /// </summary>
        private const string Settings = "{ \"IccServerAddrsess\": \"127.0.0.1\", \"IccServerPort\": 8090, \"Login\": \"siteadmin\", \"Password\": \"s3cret\" }";
        private readonly FakeServer server = new FakeServer();
        private readonly Site site = new Site(Settings);

        /// <summary>
        /// The user's limit of 3600 seconds for a manual open is larger than the project default of
        /// 600; the manual-open test relies on the user's own limit.
        /// </summary>
        private readonly User ana = new User { Id = 9, Login = "ana", FirstName = "Ana", MaximumTimeForManualOpen = 3600 };

        public ControllerTests()
        {
            // A project licensed for the web site, and the user "ana".
            server.Answer<IProjectService>((op, request) => Task.FromResult(new ProjectResponse
            {
                Project = new Project { Name = "Farm", DefaultTimeForManualOpen = 600 },
                LicenseHasWebSite = true
            }));
            // Login succeeds only when the request's NewPassword is "right"; any other operation
            // returns the user only when SelectLogin is "ana", and an empty list otherwise.
            server.Answer<IUserService>((op, request) => Task.FromResult(op == "Login"
                ? (((UserRequest)request).NewPassword == "right"
                    ? new UserResponse { LoginStatus = (int)LoginStatus.OK, Users = new List<User> { ana } }
                    : new UserResponse { LoginStatus = (int)LoginStatus.WrongPassword })
                : new UserResponse { Users = ((UserRequest)request).SelectLogin == "ana" ? new List<User> { ana } : new List<User>() }));
        }

        public void Dispose()
        {
            server.Dispose();
            System.IO.Directory.Delete(site.Root, true);
        }

        /// <summary>
        /// Reads a property by reflection, which is how the anonymous objects inside
        /// JsonResult.Data are inspected; a missing name fails with a null reference.
        /// </summary>
        private static object Get(object data, string name) => data.GetType().GetProperty(name).GetValue(data);

        [Fact]
        public async Task SignIn_WithAWrongPassword_IsRefusedAndLeavesNoSignInCookie()
        {
            var account = site.Open(new AccountController(), "http://localhost/Account/Login");

            var result = await account.Login(new LoginModel { UserName = "ana", Password = "wrong" }, "/Home");

            var view = Assert.IsType<ViewResult>(result);
            Assert.Equal("ana", ((LoginModel)view.Model).UserName);
            // The failure is added to the model-wide error key "", once, with the formatted
            // login-failed text.
            Assert.Equal(Utilities.GetFormattedText(IccDictionary.UserLogin_LoginFailed), Assert.Single(account.ModelState[""].Errors).ErrorMessage);
            Assert.DoesNotContain(FormsAuthentication.FormsCookieName, site.Context.Response.Cookies.AllKeys);
            // The password the user typed reaches the server in the NewPassword field of the Login
            // request.
            var login = (UserRequest)server.Calls.Single(c => c.Key == "IUserService.Login").Value;
            Assert.Equal("wrong", login.NewPassword);
        }

        [Fact]
        public async Task SignIn_WithTheRightPassword_SetsTheCookieAndGoesHome()
        {
            var account = site.Open(new AccountController(), "http://localhost/Account/Login");

            // The return URL points off the site, and the result still redirects to the Home
            // route.
            var result = await account.Login(new LoginModel { UserName = "ana", Password = "right" }, "http://elsewhere.example/");

            var redirect = Assert.IsType<RedirectToRouteResult>(result);
            Assert.Equal("Home", redirect.RouteValues["controller"]);
            // The forms cookie is decrypted to show that the ticket names the signed-in user.
            var ticket = FormsAuthentication.Decrypt(site.Context.Response.Cookies[FormsAuthentication.FormsCookieName].Value);
            Assert.Equal("ana", ticket.Name);
        }

        [Fact]
        public async Task SignIn_WithTheRightPasswordAndAWrongSecondCode_LeavesNoSignInCookie()
        {
            // This replaces the default user answer: Login reports a wrong second code even though
            // the password is right.
            server.Answer<IUserService>((op, request) => Task.FromResult(op == "Login"
                ? new UserResponse { LoginStatus = (int)LoginStatus.InvalidSecondCodeEntered }
                : new UserResponse { Users = new List<User> { ana } }));
            var account = site.Open(new AccountController(), "http://localhost/Account/Login");

            await account.Login(new LoginModel { UserName = "ana", Password = "right", SecondCode = "000000" }, "/Home");

            Assert.DoesNotContain(FormsAuthentication.FormsCookieName, site.Context.Response.Cookies.AllKeys);
        }

        [Fact]
        public void AdminSignIn_TakesTheLoginFromTheSettings_AndItsTicketOpensTheAdminPages()
        {
            var account = site.Open(new AccountController(), "http://localhost/Account/LoginAsAdmin");
            // A wrong password is refused, while the same login in other letter case with a
            // trailing space and the right password is accepted.
            var refused = ((JsonResult)account.LoginAsAdmin("siteadmin", "wrong", null)).Data;
            var accepted = ((JsonResult)account.LoginAsAdmin("SiteAdmin ", "s3cret", null)).Data;

            Assert.Equal(true, Get(refused, "quit"));
            Assert.Equal(false, Get(accepted, "quit"));
            // The accepted answer's message is a ticket string, which the admin page takes as its
            // argument.
            var ticket = (string)Get(accepted, "message");

            var admin = site.Open(new AdminController(), "http://localhost/Admin");
            Assert.IsType<ViewResult>(admin.Index(ticket));
            // Any string that is not a valid ticket sends the caller back to the Login action.
            var bounced = Assert.IsType<RedirectToRouteResult>(admin.Index("not-a-ticket"));
            Assert.Equal("Login", bounced.RouteValues["action"]);
        }

        [Fact]
        public async Task ValveList_IsTheJsonOfTheServersValves()
        {
            // Two valves on field unit 1; only V5 has the program-open status bit.
            server.Answer<IDOValveService>((op, request) => Task.FromResult(new DOValveResponse
            {
                LookupDataList = new List<DigitalOutputLookupData>
                {
                    new DigitalOutputLookupData { Id = 5, Name = "V5", Description = "North gate", FieldUnitId = 1, Status = (int)DOValve.StatusBit.ProgramOpen },
                    new DigitalOutputLookupData { Id = 6, Name = "V6", Description = "South gate", FieldUnitId = 1 },
                }
            }));
            server.Answer<IFieldUnitService>((op, request) => Task.FromResult(new FieldUnitResponse { FieldUnits = new List<FieldUnit> { new FieldUnit { Id = 1, Name = "FU1" } } }));

            var fetch = await site.Open(new DigitalOutputController(), "http://localhost/DigitalOutput/Fetch", "ana").Fetch(fieldUnitId: 1);
            // Page 1 with 10 rows per page of the valve list as JSON.
            var page = await site.Open(new DigitalOutputController(), "http://localhost/DigitalOutput/GetDigitalOutputs", "ana").GetDigitalOutputs(1, 10);

            Assert.Equal(200, ((HttpStatusCodeResult)fetch).StatusCode);
            var asked = (DOValveRequest)server.Calls.First(c => c.Key == "IDOValveService.GetData").Value;
            Assert.Equal(1, asked.SelectFieldUnitId);
            // The page holds just valve 6, with its description under Desc and "do_c" as its
            // status image.
            var valve = Assert.Single(((IEnumerable)((JsonResult)page).Data).Cast<object>());
            Assert.Equal(6, Get(valve, "Id"));
            Assert.Equal("South gate", Get(valve, "Desc"));
            Assert.Equal("do_c", Get(valve, "StatusImage"));
        }

        [Fact]
        public async Task VirtualMeterList_AsksTheServerForTheStatusesChosen()
        {
            server.Answer<IVirtualMeterService>((op, request) => Task.FromResult(new VirtualMeterResponse { VirtualMeters = new List<VirtualMeter>() }));

            // The status argument is a comma-separated list of filter values.
            await site.Open(new VirtualMeterController(), "http://localhost/VirtualMeter/Fetch", "ana").Fetch(fieldUnitId: 1, status: "13,14,15");

            var asked = (VirtualMeterRequest)server.Calls.Single(c => c.Key == "IVirtualMeterService.GetData").Value;
            // The three values reach the server as the FreeMeter, WaterMeter and FertMeter
            // filters, in that order.
            Assert.Equal(new[] { (int)VirtualMeterBL.FilterId.FreeMeter, (int)VirtualMeterBL.FilterId.WaterMeter, (int)VirtualMeterBL.FilterId.FertMeter }, asked.Filters);
        }

        [Fact]
        public async Task ManualOpen_AsksTheServerToOpenForTheUsersLimitAtMost()
        {
            // GetData finds valve 5; other operations answer with no valves.
            server.Answer<IDOValveService>((op, request) => Task.FromResult(new DOValveResponse
            {
                DOValves = op == "GetData" ? new List<DOValve> { new DOValve { Id = 5, Name = "V5" } } : null
            }));
            var valves = site.Open(new DigitalOutputController(), "http://localhost/DigitalOutput/ManualOpen", "ana");

            // 5000 seconds are asked for, more than the user's 3600-second limit.
            var result = await valves.ManualOpen(5, "5000");

            var open = (DOValveRequest)server.Calls.Single(c => c.Key == "IDOValveService.OpenManually").Value;
            Assert.Equal(5, open.SelectById);
            // The duration is capped to 3600 seconds, one hour, and is sent as a time of day on 1
            // January 2000, so one hour becomes 01:00.
            Assert.Equal(new DateTime(2000, 1, 1, 1, 0, 0), open.OperationEndTime);
            Assert.Equal(IccDictionary.OpenFor + " 01:00", Get(((JsonResult)result).Data, "message"));
            // The session keeps the capped duration in seconds, not the 5000 asked for.
            Assert.Equal(3600, site.Context.Session["lastOpenDuration"]);
        }

        [Fact]
        public async Task AnalogOutputValue_OfAUserWhoCannotOperateIt_IsRefusedAndNotWritten()
        {
            // Output 4 has a scaled maximum of 100, so the value 50 is in range and the refusal
            // below comes only from the user's authority.
            server.Answer<IAOService>((op, request) => Task.FromResult(new AOResponse
            {
                AOs = op == "GetData" ? new List<AO> { new AO { Id = 4, Name = "Dosing", FieldUnitId = 1, IOSample = new IOSample { ScaledMaximumRange = 100 } } } : null
            }));
            var outputs = site.Open(new AnalogOutputController(), "http://localhost/AnalogOutput/SetValue/4", "ana");

            var result = await outputs.SetValue(4, 50f);

            // The refusal is a not-found result whose description is the no-authority text, and
            // the server is never asked to set the value.
            Assert.Equal(IccDictionary.NoAuthorityForTheOperation, Assert.IsType<HttpNotFoundResult>(result).StatusDescription);
            Assert.DoesNotContain(server.Calls, c => c.Key == "IAOService.SetValue");
        }

        [Fact]
        public async Task FertPumpAlarm_OfAUserWhoCannotOperateThePump_IsRefusedAndNotCleared()
        {
            // Pump 3 on field unit 1 drives output 8, which the valve service knows as a valve.
            server.Answer<IFertPumpService>((op, request) => Task.FromResult(new FertPumpResponse
            {
                FertPumps = op == "GetData" ? new List<FertPump> { new FertPump { Id = 3, Name = "Acid", FieldUnitID = 1, OutputID = 8 } } : null
            }));
            server.Answer<IDOValveService>((op, request) => Task.FromResult(new DOValveResponse { DOValves = new List<DOValve> { new DOValve { Id = 8, Name = "Acid valve" } } }));
            var pumps = site.Open(new FertPumpController(), "http://localhost/FertPump/ClearFertPumpAlarm/3", "ana");

            var result = await pumps.ClearFertPumpAlarm(3);

            // The JSON result flags an error, and ClearAlarm is never sent to the server.
            Assert.Equal(true, Get(((JsonResult)result).Data, "error"));
            Assert.DoesNotContain(server.Calls, c => c.Key == "IFertPumpService.ClearAlarm");
        }

        [Fact]
        public async Task MapMainLines_WithoutAZoomOfTheirOwnOrOfTheProject_TakeTheBuiltInZoom()
        {
            // The main line has a position but no zoom, and the project answer from the
            // constructor sets no zoom either.
            server.Answer<IMainLineService>((op, request) => Task.FromResult(new MainLineResponse
            {
                MainLines = new List<MainLine> { new MainLine { Id = 2, Name = "South", FieldUnitId = 1, Latitude = 32.2, Longitude = 34.9 } },
                Meter_Lookup = new List<MeterLookupData>(),
                VirtualMeter_Lookup = new List<MeterLookupData>()
            }));
            server.Answer<IFieldUnitService>((op, request) => Task.FromResult(new FieldUnitResponse
            {
                FieldUnits = new List<FieldUnit> { new FieldUnit { Id = 1, Name = "FU1" } },
                LookupDataList = new List<LookupData>()
            }));
            var map = site.Open(new GISController(), "http://localhost/GIS/GetUserMainLines", "ana");

            var rows = (IEnumerable)Get(((JsonResult)await map.GetUserMainLines()).Data, "rows");

            // The single map row gets the built-in default zoom for a main line.
            Assert.Equal(GIS_BL.GetDefaultZoom(IccEntityType.MainLine), ((GISController.GISElement)Assert.Single(rows.Cast<object>())).Zoom);
        }

        [Fact]
        public async Task MapPIUs_OfAFieldUnit_AreAskedForByTheFieldUnit()
        {
            server.Answer<IPIUService>((op, request) => Task.FromResult(new PIUResponse { PIUs = new List<PIU>() }));
            var map = site.Open(new GISController(), "http://localhost/GIS/GetUserPIUs", "ana");

            await map.GetUserPIUs(fieldUnitId: 3);

            // The PIU request is filtered by field unit 3, with domain 0.
            var asked = (PIURequest)server.Calls.Single(c => c.Key == "IPIUService.GetData").Value;
            Assert.Equal(3, asked.SelectFieldUnitId);
            Assert.Equal(0, asked.SelectDomainId);
        }

        [Fact]
        public async Task WeatherStationDetails_OfAMissingStation_IsNotFound()
        {
            server.Answer<IWeatherStationService>((op, request) => Task.FromResult(new WeatherStationResponse { WeatherStations = new List<WeatherStation>() }));
            // The X-Requested-With query value marks the request as an AJAX call.
            var stations = site.Open(new WeatherStationController(), "http://localhost/WeatherStation/Details/9?X-Requested-With=XMLHttpRequest", "ana");

            var result = await stations.Details(9);

            Assert.Equal(404, Assert.IsType<HttpNotFoundResult>(result).StatusCode);
        }

        [Fact]
        public async Task SiteLicence_WithoutAWebSiteLicence_TheSiteReportsItInvalid()
        {
            // This replaces the constructor's licensed project with one whose answer lacks the
            // web-site licence flag.
            server.Answer<IProjectService>((op, request) => Task.FromResult(new ProjectResponse { Project = new Project { Name = "Farm" } }));
            var account = site.Open(new AccountController(), "http://localhost/Account/SystemInfo");

            var info = ((JsonResult)await account.SystemInfo()).Data;

            // The project name is still returned as data, while valid is false.
            Assert.Equal("Farm", Get(info, "data"));
            Assert.Equal(false, Get(info, "valid"));
        }
    }
}
