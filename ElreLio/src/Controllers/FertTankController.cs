/*
 * Serves fertilizer-tank pages and AJAX actions: listing, paging, details, filling, setting volume
 * or location, and requesting samples. Almost every action first calls LoginUser and returns
 * UserNotAuthenticate on failure. Listing is two requests: Fetch starts the load and stores the
 * task in Session, then GetFertTanks awaits that same task and returns one page. Each request
 * builds its own FertTank_SAL for the current UserId. The GetModel overloads turn service records
 * into FertTankModel, reusing a field-unit map when one is given and otherwise fetching the unit.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;
using ElreLio.AppLogic;
using ElreLio.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace ElreLio.Controllers
{
    [Authorize]
    public class FertTankController : BaseController
    {
        // GET: FertTank
        public virtual async Task<ActionResult> Index()
        {
            var success = await LoginUser();
            if (!success) return UserNotAuthenticate();
            if (Request.IsAjaxRequest()) return PartialView();
            return View();
        }

        /// <summary>
        /// Parses status as a comma list and keeps only code 1; anything else, including the
        /// default empty string (which splits to a single unparsable entry), gives an empty filter.
        /// The load task goes into Session before it is awaited, so GetFertTanks can read and await
        /// it. The response is only an OK status; the list itself is fetched through GetFertTanks.
        /// </summary>
        public virtual async Task<ActionResult> Fetch(int fieldUnitId = 0, int domainId = 0, string status = "")
        {
            var success = await LoginUser();
            if (!success) return UserNotAuthenticate();
            var filter = new List<int>();
            string[] statsStr = status.Split(',');
            foreach (var statusEntry in statsStr)
            {
                int statusCode;
                if (int.TryParse(statusEntry, out statusCode) && statusCode > 0)
                    if (statusCode == 1)
                        filter.Add(statusCode);
            }

            Task<List<FertTankModel>> taskLoadFertTanks = LoadFertTanks(UserId, fieldUnitId, domainId, filter);
            Session["FertTanksTask"] = taskLoadFertTanks;

            await taskLoadFertTanks;

            return new HttpStatusCodeResult(HttpStatusCode.OK);
        }

        /// <summary>
        /// A positive domainId loads tanks by domain; otherwise they are loaded by fieldUnitId.
        /// Status 1 is always in the ignore list. Field units for all tanks are fetched in one call
        /// and passed to the lookup GetModel overload, so tanks whose unit is in the map need no
        /// separate fetch. The result holds preview models only, because that overload never calls
        /// PrepeareAllData.
        /// </summary>
        private async Task<List<FertTankModel>> LoadFertTanks(int userId, int fieldUnitId, int domainId, List<int> filters)
        {
            FertTank_SAL fertTankService = new FertTank_SAL { SpecialUserId = UserId };
            List<int> listIgnoreStatus = new List<int> { 1 };

            Task<List<FertTankLookupData>> loadFertTanksTask;
            if (domainId > 0)
                loadFertTanksTask = fertTankService.GetLookupFromDomain(domainId, filters, listIgnoreStatus, null);
            else
                loadFertTanksTask = fertTankService.GetLookupByFieldUnit(fieldUnitId, filters, listIgnoreStatus);
            await loadFertTanksTask;

            var project = ProjectBL.GetProject();

            var fertTanks = loadFertTanksTask.Result;
            Dictionary<int, FieldUnit> mapFieldUnits = await ElreLioUtils.GetFieldUnits(fertTanks.Distinct().Select(f => f.FieldUnitId).ToList());
            var ret = new List<FertTankModel>();
            foreach (var fp in fertTanks)
            {
                var pm = await GetModel(fp, fertTankService, mapFieldUnits);
                pm.User = CurrentUser;
                ret.Add(pm);
            }

            return ret;
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetFertTanks(int first, int count)
        {
            var success = await LoginUser();
            if (!success) return UserNotAuthenticate();

            // No stored task means Fetch has not run in this session, and the action returns null.
            var fertTanksTask = Session["FertTanksTask"] as Task<List<FertTankModel>>;
            if (fertTanksTask == null) return null;

            var ret = await fertTanksTask;
            if (ret == null) return null;

            // Pages by position: first=20, count=10 returns items 21 to 30 of the loaded list, or
            // fewer if the list is shorter.
            var vms = ret.Skip(first).Take(count).Select(fp => new
            {
                id = fp.Id,
                name = fp.Name,
                desc = fp.Desc,
                statusImage = fp.StatusImage,
                statusText = fp.StatusText,
            });

            return Json(vms);
        }

        /// <summary>
        /// Non-AJAX requests are redirected before the login check.
        /// </summary>
        public virtual async Task<ActionResult> Filter()
        {
            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index");

            var success = await LoginUser();
            if (!success) return UserNotAuthenticate();

            return View();
        }

        /// <summary>
        /// noclps is passed to the view through ViewBag unchanged, defaulting to -1.
        /// </summary>
        public virtual async Task<ActionResult> Details(int id, int noclps = -1)
        {
            if (!Request.IsAjaxRequest()) return RedirectToAction("Index");

            var success = await LoginUser();
            if (!success) return UserNotAuthenticate();

            // Builds the full model with PrepeareAllData; a missing tank becomes a 404.
            var model = await GetModel(id);
            if (model == null) return HttpNotFound($"No data for id={id}");

            ViewBag.PageName = "ferttank-details";
            ViewBag.CurrentURL = Request.RawUrl;
            ViewBag.noclps = noclps;

            return PartialView(model);
        }

        public virtual async Task<ActionResult> CurrentData(int id)
        {
            var success = await LoginUser();
            if (!success) return UserNotAuthenticate();

            var model = await GetModel(id);
            if (model == null) return HttpNotFound($"No data for id={id}");
            model.User = CurrentUser;

            ViewBag.PageName = "ferttank-details";
            ViewBag.CurrentURL = Request.RawUrl;

            // AJAX requests get the Details view in detailsLayout, other requests get it in
            // detailsFullLayout.
            if (Request.IsAjaxRequest()) return View("Details", "detailsLayout", model);
            else return View("Details", "detailsFullLayout", model);
        }

        /// <summary>
        /// Loads one tank by id and builds the full model; returns null when the service has no
        /// record, which the callers turn into a 404 or an error.
        /// </summary>
        private async Task<FertTankModel> GetModel(int id)
        {
            FertTank_SAL service = new FertTank_SAL { SpecialUserId = UserId };
            var ft = await service.Get(id, true);
            if (ft == null) return null;

            return await GetModel(ft, service);
        }

        /// <summary>
        /// Uses mapFieldUnits when it holds the tank's field unit, otherwise fetches that unit.
        /// With onlyPreviewData the model is returned before PrepeareAllData, so it has only the
        /// data built in the constructor.
        /// </summary>
        private async Task<FertTankModel> GetModel(SYTAREX.Domain.FertTank ft, FertTank_SAL service, bool onlyPreviewData = false, Dictionary<int, FieldUnit> mapFieldUnits = null)
        {
            if (ft == null) return null;

            await ElreLioUtils.PrepareCacheData();

            FieldUnit fieldUnit = null;
            if (mapFieldUnits != null && mapFieldUnits.ContainsKey(ft.FieldUnitID))
                fieldUnit = mapFieldUnits[ft.FieldUnitID];
            else
                fieldUnit = await ElreLioUtils.GetFieldUnit(ft.FieldUnitID);

            var ret = new FertTankModel(ft, fieldUnit, ProjectBL.GetProject(), UtcOffset) { User = CurrentUser };

            if (onlyPreviewData) return ret; // Only data necessary for the preview of the list

            await ret.PrepeareAllData(ft);

            return ret;
        }

        /// <summary>
        /// Builds a preview model from lookup data with the same field-unit lookup as the overload
        /// above, and never loads the extra detail data.
        /// </summary>
        private async Task<FertTankModel> GetModel(FertTankLookupData ft, FertTank_SAL service, Dictionary<int, FieldUnit> mapFieldUnits = null)
        {
            if (ft == null) return null;

            await ElreLioUtils.PrepareCacheData();

            FieldUnit fieldUnit = null;
            if (mapFieldUnits != null && mapFieldUnits.ContainsKey(ft.FieldUnitId))
                fieldUnit = mapFieldUnits[ft.FieldUnitId];
            else
                fieldUnit = await ElreLioUtils.GetFieldUnit(ft.FieldUnitId);

            return new FertTankModel(ft, fieldUnit, ProjectBL.GetProject(), UtcOffset) { User = CurrentUser };
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> FillFertTank(int id, double fillQuantity)
        {
            var success = await LoginUser();
            if (!success) return UserNotAuthenticate();

            // The entered amount is converted from the project's fertilizer quantity unit to
            // liters before it is checked and sent to the service.
            const int fertQttUnit = (int)Unit.Units.Liter;

            FertTank_SAL service = new FertTank_SAL { SpecialUserId = UserId };

            var ft = await service.Get(id, true);
            // Each failure is reported as JSON with isError and a message instead of an HTTP
            // error, so the AJAX caller can show it.
            if (ft == null) return Json(new { isError = true, errorMessage = IccDictionary.EnergySource_Unknown });

            var ftm = await GetModel(ft, service);
            ftm.User = CurrentUser;
            // CanOperate is read from a full model built for the current user; without it the tank
            // is left unchanged.
            if (!ftm.CanOperate)
                return Json(new { isError = true, errorMessage = IccDictionary.NoAuthorityForTheOperation });

            var fillQtt = UnitBL.Convert((Unit.Units)service.Project.FertQuantityUnit, (Unit.Units)fertQttUnit, fillQuantity);

            if (fillQtt < 0) return Json(new { isError = true, errorMessage = IccDictionary.InvalidValue });

            // Caps the fill at the free space: tank 1000, current 800, fill 300 gives 1000 - 800 =
            // 200.
            if (fillQtt + ft.CurrQuantity > ft.TankSize) fillQtt = ft.TankSize - ft.CurrQuantity;  // Avoid extrapol

            await service.FillTank(id, (float)fillQtt);

            // ServiceError returns a response when the service reports a problem after FillTank;
            // null means success.
            var rdAjax = ServiceError(service);
            if (rdAjax != null) return rdAjax;

            return Json(new { isError = false });
        }

        /// <summary>
        /// Sets the tank's current quantity to an absolute value rather than adding to it, with the
        /// same unit conversion and permission check as FillFertTank.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SetVolume(int id, double volume)
        {
            var success = await LoginUser();
            if (!success) return UserNotAuthenticate();

            const int fertQttUnit = (int)Unit.Units.Liter;

            FertTank_SAL service = new FertTank_SAL { SpecialUserId = UserId };

            var ft = await service.Get(id, true);
            if (ft == null) return Json(new { isError = true, errorMessage = IccDictionary.EnergySource_Unknown });

            var ftm = await GetModel(ft, service);
            ftm.User = CurrentUser;
            if (!ftm.CanOperate)
                return Json(new { isError = true, errorMessage = IccDictionary.NoAuthorityForTheOperation });

            var fillQtt = UnitBL.Convert((Unit.Units)service.Project.FertQuantityUnit, (Unit.Units)fertQttUnit, volume);

            if (fillQtt < 0) return Json(new { isError = true, errorMessage = IccDictionary.InvalidValue });

            // Avoid overflow
            if (fillQtt > ft.TankSize) fillQtt = ft.TankSize;  // Avoid extrapol

            await service.SetCurrentQuantity(id, (float)fillQtt);

            var rdAjax = ServiceError(service);
            if (rdAjax != null) return rdAjax;

            return Json(new { isError = false });
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SetLocation(int id, double latitude, double longitude, double accuracy)
        {
            // Stores new coordinates for the tank after the same permission check as the fill
            // actions.
            var success = await LoginUser();
            if (!success) return UserNotAuthenticate();

            FertTank_SAL service = new FertTank_SAL { SpecialUserId = UserId };

            var ft = await service.Get(id, false);
            if (ft == null) return Json(new { isError = true });

            var ftm = await GetModel(ft, service);
            ftm.User = CurrentUser;
            if (!ftm.CanOperate)
                return Json(new { isError = true, errorMessage = IccDictionary.NoAuthorityForTheOperation });

            //Update data
            var fts = new TrackableEntities.Client.ChangeTrackingCollection<SYTAREX.Domain.FertTank>(new List<SYTAREX.Domain.FertTank>() { ft }, false);
            ft.Latitude = latitude;
            ft.Longitude = longitude;

            await service.Save(ft);

            return Json(new { isError = false });
        }


        // Get a sample from the specified fert tank
        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> Sample(int id)
        {
            var success = await LoginUser();
            if (!success) return UserNotAuthenticate();

            FertTank_SAL service = new FertTank_SAL { SpecialUserId = UserId };

            // Only checks that the tank exists, then requests a sample for its Id.
            var ft = await service.Get(id, false);
            if (ft == null) return Json(new { isError = true });
            await service.Sample(ft.Id);

            return Json(new { isError = false });
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SampleFertTanks(int fieldUnitId = 0, int domainId = 0)
        {
            var success = await LoginUser();
            if (!success) return UserNotAuthenticate();

            FertTank_SAL service = new FertTank_SAL { SpecialUserId = UserId };

            // Asks the service to sample tanks for the given field unit or domain, passing both
            // ids and true; the result is always reported as success.
            await service.Sample(fieldUnitId, domainId, true);

            return Json(new { isError = false });
        }
    }
}
