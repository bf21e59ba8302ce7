/*
 * Serves the filter program pages and commands: listing, details, sampling field units, resetting
 * the flush counter, and editing remaining intervals and map location. Each action first awaits
 * LoginUser and returns UserNotAuthenticate when it fails. Listing takes two requests: Fetch
 * starts loading preview models and stores the running task in Session under "FilterProgramsTask",
 * then GetFilterPrograms awaits that stored task and returns one page of rows. Details and the
 * write actions build a full model through GetModel(int), which loads the entity and hands it to
 * the GetModel overload to resolve the field unit, valves, DP input and owning main line. Write
 * actions check CanOperate or CanEdit on that model before calling the service.
 */
using SYTAREX.Application;
using SYTAREX.Common;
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
using System.Web.Mvc;

namespace ElreLio.Controllers
{
    /// <summary>
    /// Each action also calls LoginUser itself on top of the Authorize attribute, so a request must
    /// pass both checks.
    /// </summary>
    [Authorize]
    public class FilterProgramController : BaseController
    {
        // GET: FilterProgram
        public virtual async Task<ActionResult> Index()
        {
            if (!await LoginUser()) return UserNotAuthenticate();
            // Ajax requests get the view without its layout, so the page can be loaded into an
            // existing page; other requests get the full view.
            if (Request.IsAjaxRequest()) return PartialView();

            return View();
        }
        /// <summary>
        /// status is a comma-separated list of bit values from the client; domainId and fieldUnitId
        /// choose the scope, with the domain taking priority when it is positive.
        /// </summary>
        public virtual async Task<ActionResult> Fetch(int fieldUnitId = 0, int domainId = 0, string status = "")
        {
            if (!await LoginUser()) return UserNotAuthenticate();

            var intStatus = new List<int>();
            // An empty status splits into one empty item that fails TryParse, so no status filters
            // are added.
            string[] strStatusArr = status.Split(',');
            foreach (string s in strStatusArr)
            {
                int sInt = 0;
                if (int.TryParse(s, out sInt) && sInt > 0)
                {
                    // Bit values map to FilterId values: 2 to Flushing, 4 to ProgramOpen, 8 to
                    // ManualOpen and 16 to Close, while 1 and any other number are skipped. For
                    // example "2,16" yields Flushing and Close.
                    if (sInt == 1)
                    {
                        //Do nothing. Fault status is not available in FilterProgram.
                    }
                    else if (sInt == 2)
                    {
                        intStatus.Add((int)FilterProgramBL.FilterId.Flushing);
                    }
                    else if (sInt == 4)
                    {
                        intStatus.Add((int)FilterProgramBL.FilterId.ProgramOpen);
                    }
                    else if (sInt == 8)
                    {
                        intStatus.Add((int)FilterProgramBL.FilterId.ManualOpen);
                    }
                    else if (sInt == 16)
                    {
                        intStatus.Add((int)FilterProgramBL.FilterId.Close);
                    }
                }
            }
            var fetchTask = LoadFilterPrograms(UserId, fieldUnitId, domainId, intStatus);
            // The task is stored before it is awaited, so GetFilterPrograms can later find it in
            // Session and await the same result instead of loading again.
            Session["FilterProgramsTask"] = fetchTask;
            await fetchTask;

            // Only a status code is returned; the rows themselves are read page by page through
            // GetFilterPrograms.
            return new HttpStatusCodeResult((int)HttpStatusCode.OK);
        }
        async Task<List<FilterProgramModel>> LoadFilterPrograms(int userId, int fieldUnitId, int domainId, List<int> filters)
        {
            // The service is bound to the UserId property of the controller.
            var serv = new FilterProgramSAL { SpecialUserId = UserId };
            var sqlFields = new List<int> { 1 };
            Task<List<FilterProgram>> fptask;
            // A positive domainId loads the whole domain; otherwise the field unit is used,
            // including when it is 0.
            if (domainId > 0)
                fptask = serv.GetFromDomain(domainId, true, true, IccEntityType.None, filters, sqlFields);
            else
                fptask = serv.GetFromFieldUnit(fieldUnitId, true, true, IccEntityType.None, filters, sqlFields);
            await fptask;

            var filterPrograms = fptask.Result;
            // Field units for all programs are fetched together into a map keyed by field unit id,
            // so GetModel can look each one up instead of querying per program.
            var mapFieldUnits = await ElreLioUtils.GetFieldUnits(IccEntityType.FilterProgram, filterPrograms);

            var result = new List<FilterProgramModel>();
            foreach (var filterProgram in filterPrograms)
            {
                // Preview mode returns each model before authorities, valves and main line data
                // are loaded, which keeps the list light.
                var model = await GetModel(filterProgram, serv, true, mapFieldUnits);
                model.User = CurrentUser;

                result.Add(model);
            }

            return result;
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetFilterPrograms(int first, int count)
        {
            if (!await LoginUser()) return UserNotAuthenticate();

            // With no earlier Fetch in this session, or a task of another type, the cast gives
            // null and the action returns no result.
            var fetchTask = Session["FilterProgramsTask"] as Task<List<FilterProgramModel>>;
            if (fetchTask == null)
                return null;
            var filterPrograms = await fetchTask;
            if (filterPrograms == null)
                return null;

            // Skip and Take page the cached list: first=20, count=10 returns items 20 to 29, and a
            // page past the end returns fewer rows or none.
            var rows = filterPrograms.Skip(first).Take(count).
                Select(fp => new { id = fp.Id, name = fp.Name, desc = fp.Desc, statusImage = fp.StatusImage, statusText = fp.StatusText });
            return Json(rows);
        }

        public virtual async Task<ActionResult> Filter()
        {
            // Non-Ajax requests are redirected to Index before any login check.
            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index");
            if (!await LoginUser()) return UserNotAuthenticate();
            return View();
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> Sample(int id)
        {
            if (!await LoginUser()) return UserNotAuthenticate();

            var serv = new FilterProgramSAL { SpecialUserId = UserId };
            FilterProgram filterProgram = await serv.Get(id);
            if (filterProgram == null)
                return Json(new { noData = true });

            // Sampling is done for the field unit that holds the program, not for the program
            // alone; noData tells the client whether the program was found.
            await serv.Sample(filterProgram.FieldUnitID, true);
            return Json(new { noData = false });
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SampleFilterPrograms(int fieldUnitId = 0, int domainId = 0)
        {
            if (!await LoginUser()) return UserNotAuthenticate();

            var serv = new FilterProgramSAL { SpecialUserId = UserId };
            List<FilterProgram> filterPrograms = null;            
            if (domainId > 0)
                filterPrograms = await serv.GetFromDomain(domainId, false, true);
            else
                filterPrograms = await serv.GetFromFieldUnit(fieldUnitId, false, true);

            // Ids are collected without duplicates so each field unit is sampled once: programs on
            // units 5, 5 and 7 give the list 5, 7.
            var fieldUnitIds = new List<int>();
            foreach (var fp in filterPrograms)
            {
                if (!fieldUnitIds.Contains(fp.FieldUnitID))
                    fieldUnitIds.Add(fp.FieldUnitID);
            }

            // All collected field units are sent in a single Sample call.
            await serv.Sample(fieldUnitIds, true);
            return Json(new { });
        }
        public virtual async Task<ActionResult> Details(int id, int noclps = -1)
        {
            // Like Filter, this view is only served to Ajax requests.
            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index");
            if (!await LoginUser()) return UserNotAuthenticate();

            var model = await GetModel(id);
            if (model == null)
                return HttpNotFound($"No data for id={id}");

            ViewBag.PageName = "filterprogram-details";
            ViewBag.CurrentURL = Request.RawUrl;
            // noclps is passed through to the view unchanged, with -1 when the client omits it.
            ViewBag.noclps = noclps;
            return PartialView(model);
        }
        private async Task<FilterProgramModel> GetModel(int id)
        {
            // Cache data is prepared before any entity lookup so the model below can rely on it.
            await ElreLioUtils.PrepareCacheData();

            var serv = new FilterProgramSAL { SpecialUserId = UserId };
            // GetByIds is called with a single id, and FirstOrDefault gives null when nothing
            // comes back.
            FilterProgram filterProgram = (await serv.GetByIds(new List<int> { id}, true, true)).FirstOrDefault();
            if (filterProgram == null)
                return null;
            var trackableFP = new TrackableEntities.Client.ChangeTrackingCollection<FilterProgram>(new List<FilterProgram> { filterProgram });
            return await GetModel(filterProgram, serv);
        }
        /// <summary>
        /// Returns null for a null entity. A supplied map is used for the field unit when it has
        /// the key; otherwise the field unit is fetched on its own.
        /// </summary>
        private async Task<FilterProgramModel> GetModel(FilterProgram fp, FilterProgramSAL service, bool onlyPreviewData = false, Dictionary<int, FieldUnit> mapFieldUnits = null)
        {            
            if (fp == null) return null;

            await ElreLioUtils.PrepareCacheData();

            FieldUnit fu = null;
            if (mapFieldUnits != null && mapFieldUnits.ContainsKey(fp.FieldUnitID))
                fu = mapFieldUnits[fp.FieldUnitID];
            else
                fu = await ElreLioUtils.GetFieldUnit(fp.FieldUnitID);

            var model = new FilterProgramModel(fp, fu, UtcOffset);
            model.User = CurrentUser;

            if (onlyPreviewData)
                return model;

            // Authorities are only set on full models; preview models return before this point.
            model.SetAuthorities(fp);

            var doService = new DOValveSAL();
            // DO valves are fetched for every valve id in FilterProgramValves, together with the
            // flushing valve to close and the DP digital input.
            var DOValves = await doService.Get(fp.FilterProgramValves.Select(v => v.DOValveID).ToList());
            var valvesList = new List<DOValve>(DOValves);
            var valveToClose = await doService.Get(fp.FlushingValveToClose);

            var diService = new DigitalInputSAL();
            var DPInput = await diService.Get(fp.DPInput);

            // A positive OwnerId means the program belongs to a main line, which supplies the
            // meter and DO lookups passed to PrepareAllData.
            if (fp.OwnerId > 0)
            {
                var mlService = new MainLineSAL { SpecialUserId = UserId };
                var mainlines = await mlService.GetByIds(new List<int> {fp.OwnerId}, true, true);
                var mainline = mainlines.FirstOrDefault();
                if (mainline != null)
                {
                    // Only DO lookups owned by this main line as a MainLine entity are kept.
                    var doLkpList = mlService.DOsLookup.Where(v => v.OwnerId == mainline.Id && v.OwnerType == IccEntityType.MainLine).ToList();

                    // The loaded main line is attached to the entity as well as passed to the
                    // model.
                    fp.MainLine = mainline;

                    if (mainline.MeterID > 0)
                    {
                        // The meter is looked up in Meter_Lookup for a DI meter or in
                        // VirtualMeter_Lookup for a virtual meter. With a meter of any other type,
                        // PrepareAllData is not called and the model is returned as built so far.
                        if (mainline.MeterType == (short)IccEntityType.MeterDI)
                        {
                            MeterLookupData meter = mlService.Meter_Lookup.Where(m => m.Id == mainline.MeterID).FirstOrDefault();
                            await model.PrepareAllData(meter, DPInput, valvesList, valveToClose, mainline, doLkpList);
                        }
                        else if (mainline.MeterType == (short)IccEntityType.VirtualMeter)
                        {
                            MeterLookupData meter = mlService.VirtualMeter_Lookup.Where(m => m.Id == mainline.MeterID).FirstOrDefault();
                            await model.PrepareAllData(meter, DPInput, valvesList, valveToClose, mainline, doLkpList);
                        }
                    }
                    else
                        await model.PrepareAllData(null, DPInput, valvesList, valveToClose, mainline, doLkpList);
                }
                else
                    await model.PrepareAllData(null, DPInput, valvesList, valveToClose, null, null);
            }
            else            
                await model.PrepareAllData(null, DPInput, valvesList, valveToClose, null, null);

            return model;
        }
        #region Commands
        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> ResetFlushCounter(int id)
        {
            if (!await LoginUser()) return UserNotAuthenticate();

            FilterProgramModel fpModel = await GetModel(id);
            if (fpModel == null)
                return HttpNotFound();
            fpModel.User = CurrentUser;
            // Resetting the counter needs CanOperate rather than CanEdit; without it the client
            // gets an error flag and a text instead of an HTTP error.
            if (fpModel.CanOperate == false)
                return Json(new { error = true, errorText = IccDictionary.NoAuthorityForTheOperation });

            var serv = new FilterProgramSAL { SpecialUserId = UserId };
            await serv.ResetFlushCounter(id);

            // ServiceError gives a result when the service reported a problem; otherwise an empty
            // JSON object signals success.
            var check = ServiceError(serv);
            if (check != null)
                return check;

            return Json(new { });
        }
        #endregion
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> SetValue(int id, string fieldName, string fieldVal)
        {            
            if (!await LoginUser()) return UserNotAuthenticate();

            // The entity is loaded before SpecialUserId is set, and the permission check uses a
            // model loaded separately by GetModel.
            var serv = new FilterProgramSAL();
            var fp = await serv.Get(id);
            if (fp == null)
                return HttpNotFound();

            serv.SpecialUserId = UserId;
            FilterProgramModel fpModel = await GetModel(id);
            fpModel.User = CurrentUser;
            if (!fpModel.CanEdit)
                return UserNotAuthorized();

            // With change tracking left on, the property set in the chosen case is recorded as a
            // change on fp before Save.
            var fpTrackable = new TrackableEntities.Client.ChangeTrackingCollection<FilterProgram>(new List<FilterProgram> { fp }, false);

            // fieldName picks one remaining counter. An unknown name gives 404, while a parse
            // failure, an out-of-range value or a null from Save falls through to the InvalidValue
            // error.
            switch (fieldName)
            {
                // The volume is converted by the model into RemainingIntervalBetweenFlushes, which
                // is accepted only in 0 to 65535 (0xFFFF).
                case "remaining-quanity-between-flushes":
                    double remVolume;
                    if (double.TryParse(fieldVal, out remVolume))
                    {
                        await fpModel.SetRemainingVolumeIntervalBetweenFlushing(remVolume);
                        int RemainingIntervalBetweenFlushes = fpModel.RemainingIntervalBetweenFlushes;
                        if (RemainingIntervalBetweenFlushes >= 0 && RemainingIntervalBetweenFlushes <= 0xFFFF)
                        {
                            fp.RemainingIntervalBetweenFlushes = RemainingIntervalBetweenFlushes;
                            fp = await serv.Save(fp);
                            if (fp != null)
                                return Json(new { });
                        }
                    }
                    break;
                case "remaining-time-between-flushes":
                    int? RemainingIntervalBetweenFlushesMin = Utilities.ParseDuration(fieldVal);
                    // The parsed duration must be 0 to 655350 (0xFFFF * 10) and is divided by 60
                    // before it is stored, so 7200 is saved as 120 and the largest value saved is
                    // 10922.
                    if (RemainingIntervalBetweenFlushesMin != null &&
                        RemainingIntervalBetweenFlushesMin >= 0 &&
                        RemainingIntervalBetweenFlushesMin <= 0xFFFF * 10)
                    {
                        fp.RemainingIntervalBetweenFlushes = RemainingIntervalBetweenFlushesMin.Value / 60;
                        fp = await serv.Save(fp);
                        if (fp != null)
                            return Json(new { });
                    }
                    break;
                case "remaining-delay-before-start-flush":
                    int? remDelay = Utilities.ParseDuration(fieldVal);
                    // Unlike the interval between flushes, this duration and the two below are
                    // stored as parsed, without dividing by 60, within the same 0 to 655350 range.
                    if (remDelay != null && remDelay >= 0 && remDelay <= 0xFFFF * 10)
                    {
                        fp.RemainingDelayBeforeStartFlushing = remDelay.Value;
                        fp = await serv.Save(fp);
                        if (fp != null)
                            return Json(new { });
                    }
                    break;
                case "remaining-flushing-time":
                    int? remFlushTime = Utilities.ParseDuration(fieldVal);
                    if (remFlushTime != null && remFlushTime >= 0 && remFlushTime <= 0xFFFF * 10)
                    {
                        fp.RemainingFlushingTime = remFlushTime.Value;
                        fp = await serv.Save(fp);
                        if (fp != null)
                            return Json(new { });
                    }
                    break;
                case "remaining-delay-between-filter-valves":
                    int? remValvesDelay = Utilities.ParseDuration(fieldVal);
                    if (remValvesDelay != null && remValvesDelay >= 0 && remValvesDelay <= 0xFFFF * 10)
                    {
                        fp.RemainingDelayBetweenFilterValves = remValvesDelay.Value;
                        fp = await serv.Save(fp);
                        if (fp != null)
                            return Json(new { });
                    }
                    break;
                default:
                    return HttpNotFound();
            }

            return GetErrorResult(IccDictionary.InvalidValue);
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SetLocation(int id, double latitude, double longitude, double accuracy)
        {
            // Needs CanEdit; a missing entity or model is reported as noData rather than 404.
            if (!await LoginUser()) return UserNotAuthenticate();

            var serv = new FilterProgramSAL { SpecialUserId = UserId };
            var fp = await serv.Get(id);
            if (fp == null)
                return Json(new { noData = true });

            FilterProgramModel fpModel = await GetModel(id);
            if (fpModel == null)
                return Json(new { noData = true });
            fpModel.User = CurrentUser;
            if (!fpModel.CanEdit)
                return UserNotAuthorized();

            var trackableFP = new TrackableEntities.Client.ChangeTrackingCollection<FilterProgram>(new List<FilterProgram> { fp }, false);
            fp.Latitude = latitude;
            fp.Longitude = longitude;

            // The response reports noData false once Save has completed.
            await serv.Save(fp);
            return Json(new { noData = false });
        }
    }
}
