/*
 * Serves the fertilizer farm screens: a list that is loaded in one request and paged in later
 * ones, an Ajax details panel, and an update of a farm's coordinates. Fetch turns the status codes
 * into filters, starts LoadFertFarms, stores that task in the session and waits for it to finish.
 * GetFertFarms later awaits the same stored task and returns slices of its result, so Fetch must
 * run first in the same session. The list and details paths both build their models through the
 * GetModel overload that takes a FertFarm.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Resources;
using Newtonsoft.Json;
using ElreLio.AppLogic;
using ElreLio.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;

namespace ElreLio.Controllers
{
    [Authorize]
    public class FertFarmController : BaseController
    {
        public virtual async Task<ActionResult> Index()
        {
            // Ajax callers get a partial view that can be inserted into a page already shown, and
            // other callers get the full page.
            if ( !await LoginUser() ) return UserNotAuthenticate();
            if ( Request.IsAjaxRequest() ) return PartialView();
            else return View();
        }

        public virtual async Task<ActionResult> Fetch(int fieldUnitId = 0, int domainId = 0, string status = "")
        {
            if (!await LoginUser()) return UserNotAuthenticate();

            var filters = new List<int>();

            // Status is a comma-separated list of codes, so "1,2,x" gives the InUse and Free
            // filters. Zero, negative or non-numeric tokens and codes other than 1 or 2 are
            // skipped, and an empty string gives no filters.
            var tokens = status.Split(',');
            foreach (var token in tokens)
            {
                var n = 0;
                if (Int32.TryParse(token, out n) && n > 0)
                {
                    switch (n)
                    {
                        case 1:
                            filters.Add((int)FertFarmBL.FilterId.InUse);
                            break;
                        case 2:
                            filters.Add((int)FertFarmBL.FilterId.Free);
                            break;
                    }
                }
            }

            // The task goes into the session before it is awaited so that GetFertFarms can reuse
            // its result. Awaiting it here means OK is returned only after loading is done, and a
            // loading exception reaches this request.
            Session["FertFarmsTask"] = LoadFertFarms(UserId, fieldUnitId, domainId, filters);
            await (Session["FertFarmsTask"] as Task<List<FertFarmModel>>);

            return new HttpStatusCodeResult(System.Net.HttpStatusCode.OK);
        }

        private async Task<List<FertFarmModel>> LoadFertFarms(int userId, int fieldUnitId, int domainId, List<int> filters)
        {
            var service = new FertFarm_SAL { SpecialUserId = UserId };

            var visibilityFilters = new List<int> { 1 };

            Task<List<FertFarm>> fertFarmsTask;
            // A positive domainId takes precedence, and otherwise the query runs by field unit,
            // including the default of 0.
            if (domainId > 0)
            {
                fertFarmsTask = service.GetBydomain(domainId, true, IccEntityType.None, filters, visibilityFilters); 
            }
            else
            {
                fertFarmsTask = service.GetByFieldUnit(fieldUnitId, true, IccEntityType.None, filters, visibilityFilters);
            }
            await fertFarmsTask;
            var fertFarms = fertFarmsTask.Result;

            // Field units are loaded once for the whole list and passed to GetModel, so each model
            // takes its unit from this map instead of fetching it on its own.
            var mapFieldUnits = await ElreLioUtils.GetFieldUnits<FertFarm>(IccEntityType.FertFarm, fertFarms);

            var models = new List<FertFarmModel>();

            foreach (var fertfarms in fertFarms)
            {
                var model = await GetModel(fertfarms, service, mapFieldUnits);
                models.Add(model);

            }
            return models;
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetFertFarms(int first, int count)
        {
            if (!await LoginUser()) return UserNotAuthenticate();

            // Without an earlier Fetch in this session there is no stored task, and the method
            // returns null.
            var fertFarmsTask = Session["FertFarmsTask"] as Task<List<FertFarmModel>>;
            if (fertFarmsTask == null) return null;

            List<FertFarmModel> fertFarms = await fertFarmsTask;
             
            if (fertFarms == null) return null;

            // first is a zero-based offset and count is the page size, so first=20 and count=10
            // returns items 21 to 30, or fewer when the list is shorter.
            var data = from ff in fertFarms.Skip(first).Take(count)
                       select new
                       {
                           id = ff.Id,
                           name = ff.Name,
                           desc = ff.Desc,
                           imageclass = ff.StatusImage,
                           text = ff.StatusText,
                       };

            return Json(data);
        }

        public virtual async Task<ActionResult> Filter()
        {
            // Unlike Index, the Ajax check comes before login, so non-Ajax requests are redirected
            // without any login check.
            if ( !Request.IsAjaxRequest() ) return RedirectToAction("Index");
            if ( !await LoginUser() ) return UserNotAuthenticate();
            return View();
        }

        public virtual async Task<ActionResult> Details(int id, int noclps = -1)
        {
            if ( !Request.IsAjaxRequest() ) return RedirectToAction("Index");
            if ( !await LoginUser() ) return UserNotAuthenticate();

            FertFarmModel model = await GetModel(id);
            if (model == null) return HttpNotFound(string.Format("No data for id={0}", id));

            ViewBag.PageName = "fertfarm-details";
            ViewBag.CurrentURL = Request.RawUrl;
            ViewBag.noclps = noclps;

            return PartialView(model);
        }

        private async Task<FertFarmModel> GetModel(int id)
        {
            var service = new FertFarm_SAL { SpecialUserId = UserId };
            var ff = await service.Get(id, true);
            if (null == ff) return null;
            // Passing the same service lets GetModel read FertPumps and MainLines from the
            // instance that loaded this farm.
            return await GetModel(ff, service);
        }

        private async Task<FertFarmModel> GetModel(FertFarm ff, FertFarm_SAL service, Dictionary<int, FieldUnit> mapFieldUnits = null)
        {
            if (null == ff) return null;

            var model = new FertFarmModel(ff, UtcOffset);

            // If the map holds this farm's field unit (the list path), only the unit is set.
            // Otherwise the unit is fetched on its own, and the pumps and main lines whose farm id
            // matches are attached.
            if (mapFieldUnits != null && mapFieldUnits.ContainsKey(ff.FieldUnitID))
            {
                model.FieldUnit = mapFieldUnits[ff.FieldUnitID];
            }
            else
            {
                model.FieldUnit = await ElreLioUtils.GetFieldUnit(ff.FieldUnitID);

                var fertPumps = new List<FertPump>();
                var mianLines = new List<MainLine>();

                foreach (var fp in service.FertPumps)
                {
                    if (fp.FertFarmID == ff.Id)
                    {
                        fertPumps.Add(fp);
                    }
                }
                foreach (var ml in service.MainLines)
                {
                    if (ml.FertFarmId == ff.Id)
                    {
                        mianLines.Add(ml);
                    }
                }
                model.SetFertPumps(fertPumps);
                model.SetMainLines(mianLines);
            }

            // This runs on both paths: the model is marked in use when any pump of this farm has
            // the InUse bit set, even alongside other status bits.
            foreach (var fp in service.FertPumps)
            {
                if (fp.FertFarmID == ff.Id && (fp.Status & (int)FertPump.FertPumpStatuses.InUse) != 0)
                {
                    model.InUse = true;
                }
            }

            return model;
        }

        [ValidateAntiForgeryToken]
        [HttpPost]
        public virtual async Task<ActionResult> SetLocation(int id, double latitude, double longitude, double accuracy)
        {
            if ( !await LoginUser() ) return UserNotAuthenticate();

            var service = new FertFarm_SAL { SpecialUserId = UserId };
            var ff = await service.Get(id, false);
            // A missing farm is reported as a JSON error flag rather than an HTTP status code.
            if (null == ff) { return Json(new { error = true }); }

            var track = new TrackableEntities.Client.ChangeTrackingCollection<FertFarm>(new List<FertFarm> { ff }, false);

            ff.Latitude = latitude;
            ff.Longitude = longitude;

            await service.Save(ff);

            return Json(new { error = false });
        }

    }
}
