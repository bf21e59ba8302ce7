/*
 * Serves the fertilizer pump pages: a paged list, filters, details, sampling, alarm clearing,
 * location updates, and stop and resume commands. Every action except Filter first awaits
 * LoginUser. Filter and Details redirect non-Ajax requests before that check. Fetch starts loading
 * the list and stores the running task in Session under "FertPumpsTask". GetFertPumps later awaits
 * that same task and returns one page of it, so Fetch must run earlier in the same session. Detail
 * views and operations build a FertPumpModel through GetModel(id), which reads the pump record and
 * can add its meter, valve and fert farm.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using ElreLio.AppLogic;
using ElreLio.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using TrackableEntities.Client;

namespace ElreLio.Controllers
{
    [Authorize]
    public class FertPumpController : BaseController
    {
        /// <summary>
        /// Ajax calls get only the partial view to insert into an existing page; other requests get
        /// the full view.
        /// </summary>
        public virtual async Task<ActionResult> Index()
        {//First load by ajax
            if (!await LoginUser())
                return UserNotAuthenticate();
            if (Request.IsAjaxRequest())
            {
                return PartialView();
            }
            return View();
        }

        /// <summary>
        /// Starts loading the list that GetFertPumps pages through; the response carries no data,
        /// only status 200 once loading ends.
        /// </summary>
        public virtual async Task<ActionResult> Fetch(int fieldUnitId = 0, int domainId = 0, string status = "")
        {//First load by ajax
            if (!await LoginUser())
                return UserNotAuthenticate();
            var filters = new List<int>();
            // Status is a comma-separated list of codes mapped to filter ids. For example "1,16"
            // gives [1, 5]. Code 3 and unknown codes add nothing. Codes that are non-numeric or
            // not above zero are skipped. Null or empty status gives an empty filter list.
            var arrStatus = (status ?? "").Split(',');
            foreach (var strStatus in arrStatus)
            {
                var st = 0;
                if (int.TryParse(strStatus, out st) && st > 0)
                {
                    switch (st)
                    {//Byte alarm
                        case 3:
                            break;
                        case 1://EC Alarm
                            filters.Add(1);
                            break;
                        case 2://Out of place
                            filters.Add(3);
                            break;
                        case 4://ORP Alarm
                            filters.Add(2);
                            break;
                        case 8://Flow Alarm
                            filters.Add(4);
                            break;
                        case 16://Probe Alarm
                            filters.Add(5);
                            break;
                    }
                }
            }
            // The task is stored before it is awaited, so the session holds the exact task whose
            // result GetFertPumps reads. Each later Fetch replaces it.
            var task = LoadFertPumps(UserId, fieldUnitId, domainId, filters);
            Session["FertPumpsTask"] = task;
            await task;
            return new HttpStatusCodeResult(System.Net.HttpStatusCode.OK);
        }

        /// <summary>
        /// A positive domainId takes priority over fieldUnitId. The result holds preview models
        /// only, without meter, valve or fert farm data.
        /// </summary>
        private async Task<List<FertPumpModel>> LoadFertPumps(int userId, int fieldUnitId, int domainId, List<int> filters)
        {
            var service = new FertPumpSAL();
            service.SpecialUserId = UserId;
            // Only origin system id 1 is requested.
            var originSystemIDs = new List<int>() { 1 };
            Task<List<FertPumpLookupData>> task;
            if (domainId > 0)
                task = service.GetLookupFromDomain(domainId, filters, originSystemIDs);
            else
                task = service.GetLookupFromFieldUnit(fieldUnitId, filters, originSystemIDs);
            await task;
            var fertPumps = task.Result;
            // Field units for all pumps are read in one call. The map lets GetModel skip a
            // separate lookup per pump, and it falls back to a single lookup for any id missing
            // from the map.
            var mapFieldUnits = await ElreLioUtils.GetFieldUnits(fertPumps.Distinct().Select(f => f.FieldUnitId).ToList());
            var returnlist = new List<FertPumpModel>();
            foreach (var fp in fertPumps)
            {
                var fertmodel = await GetModel(fp, service, mapFieldUnits);
                fertmodel.User = CurrentUser;
                returnlist.Add(fertmodel);
            }
            return returnlist;
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetFertPumps(int first, int count)
        {//Requests Management Data list from web client
            if (!await LoginUser())
                return UserNotAuthenticate();
            // A null result is returned when no Fetch has run in this session, or when the stored
            // list is null.
            var task = Session["FertPumpsTask"] as Task<List<FertPumpModel>>;
            if (task == null)
                return null;
            var fertPumps = await task;
            if (fertPumps == null)
                return null;
            // Paging by offset. With first=20 and count=10, items 20 to 29 are returned; near the
            // end of the list fewer come back, and past the end the page is empty.
            var filteredpumps = fertPumps.Skip(first).Take(count);
            // Short property names are the shape the web client reads for each row.
            var result = filteredpumps.Select(fp => new { ID = fp.Id, Name = fp.Name, desc = fp.Desc, statImg = fp.StatusImage, statTxt = fp.StatusText });
            return Json(result);
        }

        /// <summary>
        /// The Ajax check comes before the login check, so a non-Ajax request is redirected without
        /// logging in.
        /// </summary>
        public virtual async Task<ActionResult> Filter()
        {//Page to select filters
            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index");
            if (!await LoginUser())
                return UserNotAuthenticate();
            return View();
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> Sample(int id)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();
            var service = new FertPumpSAL();
            service.SpecialUserId = UserId;
            // A missing pump is reported as notexist=true rather than as an error status.
            var fertPump = await service.Get(id);
            if (fertPump == null)
                return Json(new { notexist = true });
            //CR 180 Request Reading Meter associated with pump when requesting sample data
            if (fertPump.MeterID != 0)
            {
                var meterService = new MeterDI_SAL();
                await meterService.Sample(0, fertPump.MeterID);
            }
            // Sampling is requested for the pump's whole field unit, not for the pump alone.
            await service.Sample(fertPump.FieldUnitID);
            return Json(new { notexist = false });
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SampleFertPumps(int fieldUnitId = 0, int domainId = 0)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();
            var service = new FertPumpSAL();
            service.SpecialUserId = UserId;
            // A positive domainId takes priority over fieldUnitId, as in Fetch.
            List<FertPump> stations = null;
            if (domainId > 0)
                stations = await service.GetFromDomain(domainId, false, true);
            else
                stations = await service.GetFromFieldUnit(fieldUnitId, false, true);
            // Unit ids are collected without repeats, so each field unit is sampled once. For
            // example, pumps on units 5, 5 and 7 give [5, 7].
            var fieldunitids = new List<int>();
            foreach (var fert in stations)
            {
                if (!fieldunitids.Contains(fert.FieldUnitID))
                    fieldunitids.Add(fert.FieldUnitID);
            }
            await service.Sample(fieldunitids);
            return Json(new { });
        }

        /// <summary>
        /// The noclps value is handed to the view through ViewBag, with -1 when the caller gives
        /// none.
        /// </summary>
        public virtual async Task<ActionResult> Details(int id, int noclps = -1)
        {//only partial view
            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index");

            if (!await LoginUser())
                return UserNotAuthenticate();

            var model = await GetModel(id);
            if (model == null)
                return HttpNotFound(string.Format("No data for id={0}", id));
            ViewBag.PageName = "fertpump-details";
            ViewBag.CurrentURL = this.Request.RawUrl;
            ViewBag.noclps = noclps;
            return PartialView(model);
        }
        /// <summary>
        /// The same Details view is rendered inside one of two layouts, chosen by whether the
        /// request is Ajax.
        /// </summary>
        public virtual async Task<ActionResult> CurrentData(int id)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();
            var model = await GetModel(id);
            if (model == null)
                return HttpNotFound(string.Format("No data for id={0}", id));
            model.User = CurrentUser;
            ViewBag.PageName = "fertpump-details";
            ViewBag.CurrentURL = this.Request.RawUrl;
            if (Request.IsAjaxRequest())
            {
                return View("Details", "detailsLayout", model);
            }
            return View("Details", "detailsFullLayout", model);
        }

        /// <summary>
        /// Gets the record by id and builds its model with GetModel; null when no record matches,
        /// which callers turn into not-found or notexist replies.
        /// </summary>
        private async Task<FertPumpModel> GetModel(int id)
        {
            var service = new FertPumpSAL();
            service.SpecialUserId = UserId;
            var fertPumps = await service.GetByIds(new List<int>() { id }, true, true);
            var fertPump = fertPumps.FirstOrDefault();
            if (fertPump == null)
                return null;
            return await GetModel(fertPump, service);
        }

        /// <summary>
        /// Builds a full model unless onlyPreviewData is true. Then it returns right after the base
        /// model, without loading related objects. Cache data is prepared before the field unit
        /// lookup.
        /// </summary>
        private async Task<FertPumpModel> GetModel(FertPump fp, FertPumpSAL service, bool onlyPreviewData = false, Dictionary<int, FieldUnit> mapFieldUnits = null)
        {
            if (fp == null)
                return null;
            await ElreLioUtils.PrepareCacheData();
            FieldUnit fieldUnit = null;
            if (mapFieldUnits != null && mapFieldUnits.ContainsKey(fp.FieldUnitID))
            {
                fieldUnit = mapFieldUnits[fp.FieldUnitID];
            }
            else
            {
                fieldUnit = await ElreLioUtils.GetFieldUnit(fp.FieldUnitID);
            }
            var model = new FertPumpModel(fp, fieldUnit, this.UtcOffset);
            model.User = CurrentUser;
            if (onlyPreviewData) return model;

            DOValve valve = null;
            MeterDI meter = null;
            FertFarm fertFarm = null;
            // An id of zero or less means there is no link, so that fetch is skipped and null goes
            // to PrepeareAllData.
            if (fp.MeterID > 0)
                meter = await new MeterDI_SAL().Get(fp.MeterID);
            if (fp.OutputID > 0)
                valve = await new DOValveSAL().Get(fp.OutputID);
            if (fp.FertFarmID > 0)
                fertFarm = await new FertFarm_SAL().Get(fp.FertFarmID, false);
            await model.PrepeareAllData(fp, meter, valve, fertFarm);
            return model;
        }

        /// <summary>
        /// Builds a list-row model from lookup data. No related meter, valve or fert farm is
        /// loaded.
        /// </summary>
        private async Task<FertPumpModel> GetModel(FertPumpLookupData fp, FertPumpSAL service, Dictionary<int, FieldUnit> mapFieldUnits = null)
        {
            if (fp == null)
                return null;
            await ElreLioUtils.PrepareCacheData();
            FieldUnit fieldUnit = null;
            if (mapFieldUnits != null && mapFieldUnits.ContainsKey(fp.FieldUnitId))
            {
                fieldUnit = mapFieldUnits[fp.FieldUnitId];
            }
            else
            {
                fieldUnit = await ElreLioUtils.GetFieldUnit(fp.FieldUnitId);
            }
            var model = new FertPumpModel(fp, fieldUnit, this.UtcOffset);
            model.User = CurrentUser;
            return model;
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> ClearFertPumpAlarm(int id)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();
            var service = new FertPumpSAL();
            service.SpecialUserId = UserId;
            // Permission comes from CanOperate on a model built for the current user; a refusal
            // returns a JSON message instead of calling the service.
            var fertPump = await GetModel(id);
            fertPump.User = CurrentUser;
            if (!fertPump.CanOperate)
            {//If the user don´t have right show this message
                return Json(new { error = true, msg = SYTAREX.Resources.IccDictionary.NoAuthorityForTheOperation });
            }
            await service.ResetAlarmFertPump(id);
            // After the reset, ServiceError checks the service; a non-null result is returned in
            // place of the empty success object.
            var error = ServiceError(service);
            if (error != null)
                return error;
            return Json(new { });
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SetLocation(int id, double latitude, double longitude, double accuracy)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();
            var service = new FertPumpSAL();
            service.SpecialUserId = UserId;
            // Existence is checked on the raw record first, so a missing pump gives notexist=true
            // before any model is built for the permission check.
            var fertPump = await service.Get(id);
            if (fertPump == null)
                return Json(new { notexist = true });
            var fertPumpModel = await GetModel(id);
            fertPumpModel.User = CurrentUser;
            if (!fertPumpModel.CanOperate)
                return Json(new { error = true, msg = SYTAREX.Resources.IccDictionary.NoAuthorityForTheOperation });
            // The record goes into a ChangeTrackingCollection before its coordinates change, so
            // the edits are tracked as modifications when Save runs.
            var fertPumps = new ChangeTrackingCollection<FertPump>(new List<FertPump>() { fertPump });
            // Only latitude and longitude are stored on the record.
            fertPump.Latitude = latitude;
            fertPump.Longitude = longitude;
            await service.Save(fertPump);
            return Json(new { notexist = false });
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> StopFertPump(int id)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();
            var fertPump = await GetModel(id);
            fertPump.User = CurrentUser;
            if (!fertPump.CanOperate)
            {//If the user don´t have right show this message
                // A refusal here uses GetErrorResult, unlike the inline JSON message in
                // ClearFertPumpAlarm.
                return GetErrorResult(SYTAREX.Resources.IccDictionary.NoAuthorityForTheOperation);
            }
            var service = new FertPumpSAL();
            service.SpecialUserId = UserId;
            // DateTime.MaxValue is passed as the pause end, the latest date the type can hold,
            // rather than a timed pause.
            await service.PauseFertPump(id, DateTime.MaxValue);
            var error = ServiceError(service);
            if (error != null)
                return error;
            return Json(new { error = false, msg = "" });
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> ResumeFertPump(int id)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();
            var fertPump = await GetModel(id);
            fertPump.User = CurrentUser;
            if (!fertPump.CanOperate)
            {//If the user don´t have right show this message
                return GetErrorResult(SYTAREX.Resources.IccDictionary.NoAuthorityForTheOperation);
            }
            var service = new FertPumpSAL();
            service.SpecialUserId = UserId;
            // Same permission and ServiceError steps as StopFertPump, with a resume call in place
            // of the pause.
            await service.ResumeFertPump(id);
            var error = ServiceError(service);
            if (error != null)
                return error;
            return Json(new { error = false, msg = "" });
        }
    }
}
