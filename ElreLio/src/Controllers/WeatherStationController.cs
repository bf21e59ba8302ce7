/*
 * MVC controller for weather stations that follows the same two-request listing pattern as the
 * digital-input controller. Fetch stores the loading task under "WeatherStationsTask", and
 * GetWeatherStations awaits it to return one page of rows. Detail views build a
 * WeatherStationModel with the project and with ET lists requested from WeatherStationSAL. The
 * project is read from ProjectBL, and when it is missing it is loaded through ProjectSAL and
 * stored back. Every action checks LoginUser first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using ElreLio.AppLogic;
using ElreLio.Models;
using SYTAREX.Domain;
using SYTAREX.Application;
using System.Net;
using TrackableEntities.Client;

namespace ElreLio.Controllers
{
    [Authorize]
    public class WeatherStationController : BaseController
    {
        #region WeatherStation Data actions

        public virtual async Task<ActionResult> Index()
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            if (Request.IsAjaxRequest())
                return PartialView();
            else
                return View();
        }

        public virtual async Task<ActionResult> Fetch(string status = "")
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            new WeatherStationSAL() { SpecialUserId = UserId };
            var filters = new List<int>();
            // The filter list passed on is always empty here.
            var task = LoadWeatherStations(UserId, filters);
            Session["WeatherStationsTask"] = task;
            await task;

            return new HttpStatusCodeResult(HttpStatusCode.OK);
        }

        /// <summary>
        /// Each station is turned into a preview model. The project is taken from ProjectBL after
        /// GetModel, which fills ProjectBL when it was empty.
        /// </summary>
        private async Task<List<WeatherStationModel>> LoadWeatherStations(int userId, List<int> filters)
        {
            //get all weather stations for project in a list
            var sal = new WeatherStationSAL() { SpecialUserId = UserId };
            List<WeatherStation> weatherStations = null;

            var statusFilter = new List<int>() { 1 };

            weatherStations = await sal.GetWeatherStations(true, filters, statusFilter);

            var models = new List<WeatherStationModel>();
            foreach (var ws in weatherStations)
            {
                var m = await GetModel(ws, true);
                m.Project = ProjectBL.GetProject();
                m.User = CurrentUser;
                models.Add(m);
            }

            return models;
        }

        public virtual async Task<ActionResult> GetAllWeatherStations()
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var sal = new WeatherStationSAL() { SpecialUserId = UserId };
            // Returns every station, sorted by name and cut down to Id and Name.
            var q = (await sal.GetWeatherStations(false)).OrderBy(ct => ct.Name).Select(ct => new { ct.Id, ct.Name });
            return Json(q);
        }

        [HttpPost()]
        [ValidateAntiForgeryToken()]
        public virtual async Task<ActionResult> GetWeatherStations(int first, int count)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            // The result is null when Fetch has not stored a task in this session or when no
            // project is cached.
            var pmTask = Session["WeatherStationsTask"] as Task<List<WeatherStationModel>>;
            var pmList = pmTask != null ? await pmTask : null;
            Project project = ProjectBL.GetProject();

            if (pmList == null || project == null)
                return null;

            var data = pmList.Skip(first).Take(count).Select((ws) => new { ws.Id, ws.Name, ws.Desc, ws.StatusImage, ws.StatusText });
            return Json(data);
        }

        public virtual async Task<ActionResult> Filter()
        {
            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index");

            if (!await LoginUser())
                return UserNotAuthenticate();

            return View();
        }

        #endregion

        #region Details actions

        /// <summary>
        /// Loads the station and builds the full model with its ET lists attached.
        /// </summary>
        private async Task<WeatherStationModel> GetModel(int id)
        {
            var ws = await GetWeatherStation(id);
            return await GetModel(ws);
        }

        private async Task<WeatherStation> GetWeatherStation(int id)
        {
            var sal = new WeatherStationSAL() { SpecialUserId = UserId };
            return await sal.Get(id);
        }

        /// <summary>
        /// The project is cached in ProjectBL on first use, so later calls skip ProjectSAL. Actual
        /// and used ET lists cover the seven days up to today. The forced ET list runs from seven
        /// days back to seven days ahead. DateTime.Today is the server's local date.
        /// </summary>
        private async Task<WeatherStationModel> GetModel(WeatherStation ws, bool onlyPreviewData = false)
        {
            Project project = ProjectBL.GetProject();
            if (project == null)
            {
                project = await new ProjectSAL().Get();
                ProjectBL.SetProject(project);
            }

            var model = GetModel(ws, project);
            // Returning early for a null station means ws.Id is only read for an existing station.
            if (model == null) return null;
            var service = new WeatherStationSAL() { SpecialUserId = UserId };
            var actualETs = await service.GetActualETList(ws.Id, DateTime.Today.AddDays(-7), DateTime.Today);
            var forceETs = await service.GetForceETList(ws.Id, DateTime.Today.AddDays(-7), DateTime.Today.AddDays(7));
            var usedETs = await service.GetUsedETList(ws.Id, DateTime.Today.AddDays(-7), DateTime.Today);
            // Preview models used in the list still trigger the three ET requests, but the lists
            // are not attached to the model.
            if (!onlyPreviewData)
            {
                model.ActualETs = actualETs;
                model.ForcedETs = forceETs;
                model.UsedETs = usedETs;
            }

            return model;
        }

        private WeatherStationModel GetModel(WeatherStation ws, Project project)
        {
            // A null station gives a null model, which CurrentData and Details turn into 404.
            if (ws == null) return null;
            return new WeatherStationModel(ws, UtcOffset) { Project = project };
        }

        public virtual async Task<ActionResult> CurrentData(int id)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            // Cache data is prepared before the model is built. A missing station gives a 404 with
            // the id in the message.
            await ElreLioUtils.PrepareCacheData();
            var model = await GetModel(id);
            if (model == null)
            {
                return HttpNotFound(string.Format("No data for id={0}", id));
            }
            model.User = CurrentUser;

            ViewBag.PageName = "weatherstation-details";
            ViewBag.CurrentURL = Request.RawUrl;

            // Both branches render the Details view, and the non-ajax request uses
            // detailsFullLayout as its master layout.
            if (Request.IsAjaxRequest())
                return View("Details", model);
            else
                return View("Details", "detailsFullLayout", model);
        }


        public virtual async Task<ActionResult> Details(int id, int noclps = -1)
        {
            // Unlike CurrentData, this action only serves ajax requests and redirects other
            // requests to Index.
            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index");

            if (!await LoginUser())
                return UserNotAuthenticate();

            await ElreLioUtils.PrepareCacheData();

            new WeatherStationSAL() { SpecialUserId = UserId };
            var model = await GetModel(id);
            if (model == null)
                return HttpNotFound(string.Format("No data for id={0}", id));
            model.User = CurrentUser;
            ViewBag.noclps = noclps;

            return PartialView(model);
        }
        #endregion

        #region Actions
        [HttpPost()]
        [ValidateAntiForgeryToken()]
        public virtual async Task<ActionResult> SetLocation(int id, double latitude, double longitude, double accuracy)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var service = new WeatherStationSAL() { SpecialUserId = UserId };
            var ws = await service.Get(id);
            if (ws == null)
                return Json(new { Error = true });

            // Change tracking is switched on before the coordinates are set so that Save sees the
            // station as modified, as in the digital-input SetLocation.
            new ChangeTrackingCollection<WeatherStation>(new List<WeatherStation>() { ws });
            ws.Latitude = latitude;
            ws.Longitude = longitude;
            await service.Save(ws);

            return Json(new { Error = false });
        }

        #endregion
    }
}
