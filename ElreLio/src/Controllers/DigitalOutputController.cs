/*
 * MVC controller for digital output valves. It lists valves, shows their details, polls their live
 * status, triggers sampling, opens and closes valves by hand within per-user time limits, and
 * stores a valve's map position. Every public action first awaits LoginUser and stops with
 * UserNotAuthenticate when that fails. The list is built in two steps: Fetch stores the loading
 * task in session under "DigitalOutputsTask", and GetDigitalOutputs later awaits that same task
 * and returns one page of it. ManualOpen saves the last explicit open duration in session, and
 * ManualOpenClose reads it back as the suggested value. GetModel fills lazily built lookup maps
 * held in instance fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using ElreLio.AppLogic;
using ElreLio.Models;
using TrackableEntities.Client;

namespace ElreLio.Controllers
{
    [Authorize]
    public class DigitalOutputController : BaseController
    {
        // GET: DigitalOutput
        public virtual async Task<ActionResult> Index()
        {
            // Returns early, before any view is chosen, so an unauthenticated caller gets no page
            // at all.
            if (!await this.LoginUser())
                return this.UserNotAuthenticate();

            // Ajax callers get the view without its layout so it can be loaded into an existing
            // page.
            if (this.Request.IsAjaxRequest())
                return this.PartialView();

            return this.View();
        }

        /// <summary>
        /// Must run before GetDigitalOutputs, which only pages through the task this action leaves
        /// in session.
        /// </summary>
        public virtual async Task<ActionResult> Fetch(int fieldUnitId = 0, int domainId = 0, string status = "")
        {
            if (!await this.LoginUser())
                return this.UserNotAuthenticate();

            // Each comma-separated token of status is a single flag value that is turned into a
            // business-layer filter id. For example, "1,8,abc,-2" yields AutoOpen and
            // MainLineValve, because non-numeric and non-positive tokens are skipped. An empty
            // status splits into one empty token, which fails to parse and so gives no filters.
            var filters = new List<int>();
            foreach (var s in status.Split(new char[] { ',' }))
            {
                var i = 0;
                if (!int.TryParse(s, out i) || i <= 0)
                    continue;

                // Only the listed powers of two are recognised; any other positive value (3, 1024,
                // and so on) adds nothing. Pairs 4 and 16 both add FreeValve, and 256 and 512 both
                // add HardwareFail, so the list can contain the same id twice.
                switch (i)
                {
                    case 1:
                        filters.Add((int)DigitalOutputBL.FilterId.AutoOpen);
                        break;
                    case 2:
                        filters.Add((int)DigitalOutputBL.FilterId.Close);
                        break;
                    case 4:
                        filters.Add((int)DigitalOutputBL.FilterId.FreeValve);
                        break;
                    case 8:
                        filters.Add((int)DigitalOutputBL.FilterId.MainLineValve);
                        break;
                    case 16:
                        filters.Add((int)DigitalOutputBL.FilterId.FreeValve);
                        break;
                    case 32:
                        filters.Add((int)DigitalOutputBL.FilterId.ManualOpen);
                        break;
                    case 64:
                        filters.Add((int)DigitalOutputBL.FilterId.CommFail);
                        break;
                    case 128:
                        filters.Add((int)DigitalOutputBL.FilterId.MainValve);
                        break;
                    case 256:
                        filters.Add((int)DigitalOutputBL.FilterId.HardwareFail);
                        break;
                    case 512:
                        filters.Add((int)DigitalOutputBL.FilterId.HardwareFail);
                        break;
                }
            }

            // The task is started before it goes into session so that a GetDigitalOutputs request
            // can await the same running work instead of starting a second load.
            var task = LoadDigitalOutputs(UserId, fieldUnitId, domainId, filters);

            this.Session["DigitalOutputsTask"] = task;
            // Awaiting here means the OK status is only sent once loading has finished; if loading
            // throws, the exception propagates from this action.
            await task;

            return new HttpStatusCodeResult(HttpStatusCode.OK);
        }

        /// <summary>
        /// Builds list models from lookup records rather than full valve entities, using the
        /// one-argument-style GetModel overload that only needs a field unit.
        /// </summary>
        private async Task<List<DigitalOutputModel>> LoadDigitalOutputs(int userId, int fieldUnitId, int domainId, List<int> filters)
        {
            var service = new DOValveSAL();
            service.SpecialUserId = UserId;
            var digitalOutputView = new List<int> { (int)IccEntityType.DigitalOutput };

            Task<List<SYTAREX.Service.Interfaces.DataEntities.DigitalOutputLookupData>> task;

            // A positive domainId takes precedence; fieldUnitId is used only when domainId is zero
            // or negative.
            if (domainId > 0)
            {
                task = service.GetLookupInDomain(domainId, filters, digitalOutputView);
            }
            else
            {
                task = service.GetLookupByFieldUnitId(fieldUnitId, filters, digitalOutputView);
            }

            await task;
            var doValves = task.Result;
            //Load all field units with digital outputs
            var mapFieldUnits = await ElreLioUtils.GetFieldUnits(doValves.Distinct().Select(v => v.FieldUnitId).ToList());

            var allModels = new List<DigitalOutputModel>();
            foreach (var v in doValves)
            {
                var m = await this.GetModel(v, mapFieldUnits);
                // Each list model carries the current user.
                m.User = this.CurrentUser;
                allModels.Add(m);
            }

            return allModels;
        }

        /// <summary>
        /// Pages through the list left in session by Fetch; first is a zero-based offset. For
        /// example, first=20 and count=10 returns items 21 to 30, or fewer near the end.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetDigitalOutputs(int first, int count)
        {
            if (!await this.LoginUser())
                return this.UserNotAuthenticate();

            var task = this.Session["DigitalOutputsTask"] as Task<List<DigitalOutputModel>>;
            // Without a prior Fetch in this session there is nothing to page, and a null result is
            // returned.
            if (task == null)
            {
                return null;
            }

            var data = await task;
            if (data == null)
            {
                return null;
            }

            // Only the fields the list needs are projected into the JSON, not the whole model.
            var subData = data.Skip(first).Take(count).Select(v => new { v.Id, v.Name, v.Desc, v.StatusImage, v.StatusText });

            return this.Json(subData);
        }

        public virtual async Task<ActionResult> Filter()
        {
            // Non-Ajax requests are sent back to Index before authentication is checked.
            if (!this.Request.IsAjaxRequest())
                return this.RedirectToAction("Index");
            if (!await this.LoginUser())
                return this.UserNotAuthenticate();

            return this.View();
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SampleDigitalOutputs(int fieldUnitId = 0, int domainId = 0)
        {
            if (!await this.LoginUser())
                return this.UserNotAuthenticate();

            var service = new SYTAREX.Application.DOValveSAL();
            service.SpecialUserId = UserId;
            List<DOValve> doValves = null;

            if (domainId > 0)
            {
                doValves = await service.GetInDomain(domainId, false, true, false);
            }
            else
            {
                doValves = await service.GetByFieldUnitId(fieldUnitId, false, true, false);
            }
            // Field unit ids are made unique here, so each field unit is passed to Sample once
            // even when it hosts many valves.
            List<int> fieldUnitIds = new List<int>();
            foreach (var v in doValves)
            {
                if (!fieldUnitIds.Contains(v.FieldUnitId))
                {
                    fieldUnitIds.Add(v.FieldUnitId);
                }
            }
            await service.Sample(fieldUnitIds, true);

            return this.Json(new { });
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> Sample(int id)
        {
            if (!await this.LoginUser())
                return this.UserNotAuthenticate();

            var service = new SYTAREX.Application.DOValveSAL();
            service.SpecialUserId = UserId;
            var doValve = await service.Get(id);
            // An unknown id is reported as JSON error=true rather than as an HTTP error.
            if (doValve == null)
            {
                return this.Json(new { error = true });
            }
            await service.Sample(doValve.FieldUnitId, true);

            return this.Json(new { error = false });
        }

        /// <summary>
        /// Builds a full model for one valve. The field unit comes from mapFieldUnits when present,
        /// otherwise it is queried. When onlyPreviewData is set, the method returns before the
        /// server time offset, the owner lookups and PrepareAllData are applied.
        /// </summary>
        private async Task<DigitalOutputModel> GetModel(DOValve v, DOValveSAL service, bool onlyPreviewData = false, Dictionary<int, FieldUnit> mapFieldUnits = null)
        {
            FieldUnit fu = null;
            // Optiomizing to avoid numerous field unit query.
            if (mapFieldUnits != null && mapFieldUnits.ContainsKey(v.FieldUnitId))
                fu = mapFieldUnits[v.FieldUnitId];
            else
                fu = await ElreLioUtils.GetFieldUnit(v.FieldUnitId);
            var model = new DigitalOutputModel(v, fu, this.UtcOffset);

            if (onlyPreviewData)
                return model;

            var serverOffset = await ElreLioUtils.GetServerTimeOffset(Session);

            // The four lookup maps are built only while mapMainLines is null. Later calls on the
            // same controller instance reuse them, even if a different service is passed. When the
            // service lists the same id twice, the first entry is kept.
            if (mapMainLines == null)
            {
                mapMainLines = new Dictionary<int, SYTAREX.Service.Interfaces.DataEntities.MainLineLookupData>();
                mapFertPumps = new Dictionary<int, SYTAREX.Service.Interfaces.DataEntities.FertPumpLookupData>();
                mapMeters = new Dictionary<int, SYTAREX.Service.Interfaces.DataEntities.MeterLookupData>();
                mapVMeters = new Dictionary<int, SYTAREX.Service.Interfaces.DataEntities.MeterLookupData>();

                if (service.MainLinesLookup != null)
                {
                    foreach (var mainLine in service.MainLinesLookup)
                    {
                        if (!mapMainLines.ContainsKey(mainLine.Id))
                        {
                            mapMainLines.Add(mainLine.Id, mainLine);
                        }
                    }
                }
                if (service.FertPumpsLookup != null)
                {
                    foreach (var fertPump in service.FertPumpsLookup)
                    {
                        if (!mapFertPumps.ContainsKey(fertPump.Id))
                        {
                            mapFertPumps.Add(fertPump.Id, fertPump);
                        }
                    }
                }
                if (service.MetersLookup != null)
                {
                    foreach (var m in service.MetersLookup)
                    {
                        if (!mapMeters.ContainsKey(m.Id))
                        {
                            mapMeters.Add(m.Id, m);
                        }
                    }
                }
                if (service.VirtualMetersLookup != null)
                {
                    foreach (var m in service.VirtualMetersLookup)
                    {
                        if (!mapVMeters.ContainsKey(m.Id))
                        {
                            mapVMeters.Add(m.Id, m);
                        }
                    }
                }
            }
            SYTAREX.Service.Interfaces.DataEntities.MeterLookupData meter = null;
            SYTAREX.Service.Interfaces.DataEntities.MainLineLookupData ml = null;
            SYTAREX.Service.Interfaces.DataEntities.FertPumpLookupData fp = null;
            // An owner is resolved only for main lines and fertiliser pumps; other owner types
            // leave ml, fp and meter null. A meter is found only through a main line. For example,
            // OwnerID 7 of type MainLine whose main line has MeterID 3 of type VirtualMeter gives
            // meter = mapVMeters[3], while any other meter type is looked up in mapMeters.
            if (v.OwnerID > 0)
            {
                if (v.OwnerType == (int)IccEntityType.MainLine)
                {
                    if (mapMainLines.ContainsKey(v.OwnerID))
                    {
                        ml = mapMainLines[v.OwnerID];
                    }
                }
                else if (v.OwnerType == (int)IccEntityType.FertPump)
                {
                    if (mapFertPumps.ContainsKey(v.OwnerID))
                    {
                        fp = mapFertPumps[v.OwnerID];
                    }
                }

                if (ml != null && ml.MeterID > 0)
                {
                    if (ml.MeterType == (int)IccEntityType.VirtualMeter)
                    {
                        if (mapVMeters.ContainsKey(ml.MeterID))
                        {
                            meter = mapVMeters[ml.MeterID];
                        }
                    }
                    else
                    {
                        if (mapMeters.ContainsKey(ml.MeterID))
                        {
                            meter = mapMeters[ml.MeterID];
                        }
                    }
                }
            }
            model.PhysicalConnection = await ElreLioUtils.FillPhysicalConnectionStr(v.FieldUnitId, v.PhysicalConnectionType, v.IOModuleId, v.IOModuleChannel);

            // PrepareAllData receives the resolved owner, pump, meter and server offset, and any
            // of the first three may be null when no match was found.
            await model.PrepareAllData(v, ml, fp, meter, serverOffset);

            return model;
        }

        private async Task<DigitalOutputModel> GetModel(SYTAREX.Service.Interfaces.DataEntities.DigitalOutputLookupData v, Dictionary<int, FieldUnit> mapFieldUnits = null)
        {
            FieldUnit fu = null;
            // Optiomizing to avoid numerous field unit query.
            if (mapFieldUnits != null && mapFieldUnits.ContainsKey(v.FieldUnitId))
                fu = mapFieldUnits[v.FieldUnitId];
            else
                fu = await ElreLioUtils.GetFieldUnit(v.FieldUnitId);
            return new DigitalOutputModel(v, fu, this.UtcOffset);
        }

        /// <summary>
        /// Loads one full valve entity and builds its model with the same service, so the lookup
        /// lists that service holds feed GetModel's maps. Returns null when the valve does not
        /// exist.
        /// </summary>
        private async Task<DigitalOutputModel> GetModel(int id)
        {
            var doService = new SYTAREX.Application.DOValveSAL();
            doService.SpecialUserId = UserId;

            var v = await doService.Get(id, true, true);
            if (v == null) return null;

            return await this.GetModel(v, doService);
        }

        /// <summary>
        /// Non-Ajax requests are redirected to Index. A missing valve gives a 404 with the
        /// requested id in the message.
        /// </summary>
        public virtual async Task<ActionResult> Details(int id, int noclps = -1)
        {
            if (!this.Request.IsAjaxRequest())
                return this.RedirectToAction("Index");
            if (!await this.LoginUser())
                return this.UserNotAuthenticate();

            var model = await this.GetModel(id);
            if (model == null)
                return this.HttpNotFound(string.Format("No data for id={0}", id));

            this.ViewBag.PageName = "io-digitaloutput-details";
            this.ViewBag.CurrentURL = this.Request.RawUrl;
            model.User = this.CurrentUser;
            var project = ProjectBL.GetProject();

            // The suggested manual-open duration starts at the project default, formatted as
            // hours, minutes and seconds.
            var openForDefaultTimeSpan = TimeSpan.FromSeconds(project.DefaultTimeForManualOpen);
            model.ManualOpenDefaultDuration = openForDefaultTimeSpan.ToString(@"hh\:mm\:ss");

            // For users without unlimited opening, the limit is their own maximum or, if that is
            // unset, the project default. The suggested duration is lowered to that limit when the
            // limit is smaller. For example, a default of 600 s and a user maximum of 300 s gives
            // a suggestion of "00:05:00".
            if (!this.CurrentUser.User.CanOpenValveForever)
            {
                var max = this.CurrentUser.User.MaximumTimeForManualOpen ?? project.DefaultTimeForManualOpen;

                this.ViewBag.MaxOpenTime = max;

                if (max < project.DefaultTimeForManualOpen)
                {
                    openForDefaultTimeSpan = TimeSpan.FromSeconds(max);
                    model.ManualOpenDefaultDuration = openForDefaultTimeSpan.ToString(@"hh\:mm\:ss");
                }
            }
            else
            {
                // Users allowed to open forever get an upper bound of 360000 s for the view.
                ViewBag.MaxOpenTime = 360000;
            }

            ViewBag.noclps = noclps;


            return this.PartialView(model);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetCurrentStatus(string[] elements)
        {
            if (!await this.LoginUser())
                return this.UserNotAuthenticate();

            // A null or empty list gives a null result instead of an empty array.
            if (elements == null || elements.Length == 0)
                return null;

            var ids = new List<int>();
            foreach (var element in elements)
            {
                // Ids that do not parse as integers are dropped silently, so the reply can hold
                // fewer entries than were requested.
                int id;
                if (int.TryParse(element, out id))
                    ids.Add(id);
            }

            var service = new SYTAREX.Application.DOValveSAL();
            service.SpecialUserId = UserId;
            var dos = await service.Get(ids);

            var statusData = new List<object>();
            var mapFieldUnits = await ElreLioUtils.GetFieldUnits(IccEntityType.DigitalOutput, dos);

            foreach (var v in dos)
            {
                // The field unit for each valve is read from the batch map by its FieldUnitId.
                var model = new DigitalOutputModel(v, mapFieldUnits[v.FieldUnitId], this.UtcOffset);
                await model.PrepareAllData(v);
                statusData.Add(new { id = model.Id, statusImage = model.StatusImage, isProgramOpen = model.IsProgramOpen, isAlarm = model.IsAlarm, isManualOpen = model.IsManualOpen });
            }

            return this.Json(statusData.ToArray());
        }

        /// <summary>
        /// Renders the ManualOpen view for one valve, after checking that the current user may
        /// operate it.
        /// </summary>
        public virtual async Task<ActionResult> ManualOpenClose(int id, bool open)
        {
            if (!await this.LoginUser())
                return this.UserNotAuthenticate();

            var project = ProjectBL.GetProject();
            var service = new SYTAREX.Application.DOValveSAL();
            service.SpecialUserId = UserId;

            var doValve = await service.Get(id);

            var fieldUnitSAL = new SYTAREX.Application.FieldUnitSAL();
            var fu = await fieldUnitSAL.GetById(doValve.FieldUnitId, false, false);
            // The model needs its field unit, physical connection and user set before
            // PrepareAllData so that CanOperate can be evaluated.
            var model = new DigitalOutputModel(doValve, fu, this.UtcOffset);

            model.PhysicalConnection = await ElreLioUtils.FillPhysicalConnectionStr(doValve.FieldUnitId, doValve.PhysicalConnectionType, doValve.IOModuleId, doValve.IOModuleChannel);
            model.User = this.CurrentUser;
            await model.PrepareAllData(doValve);

            // Ajax callers get a JSON error with the "no authority" message; other callers get a
            // 404 with the same text.
            if (!model.CanOperate)
            {
                if (this.Request.IsAjaxRequest())
                {
                    return this.Json(new
                    {
                        error = true,
                        message = IccDictionary.NoAuthorityForTheOperation
                    }, JsonRequestBehavior.DenyGet);
                }

                return this.HttpNotFound(IccDictionary.NoAuthorityForTheOperation);
            }

            this.ViewBag.Mode = open;

            var timeSecond = project.DefaultTimeForManualOpen;
            this.ViewBag.OpenDefaultDurationStr = SYTAREX.Common.Utilities.GetFormattedTimeDuration(timeSecond);
            var lastOpenDuration = timeSecond;
            // The session value exists only after ManualOpen has handled an explicit duration;
            // until then the project default is shown.
            if (this.Session["lastOpenDuration"] is int)
            {
                lastOpenDuration = (int)this.Session["lastOpenDuration"];
            }
            this.ViewBag.OpenDurationStr = SYTAREX.Common.Utilities.GetFormattedTimeDuration(lastOpenDuration);

            // This uses the same limit rule as Details: the user's maximum, else the project
            // default, and 360000 s for users who may open forever.
            if (!this.CurrentUser.User.CanOpenValveForever)
            {
                this.ViewBag.MaxOpenTime = this.CurrentUser.User.MaximumTimeForManualOpen;

                if (!this.CurrentUser.User.MaximumTimeForManualOpen.HasValue)
                    this.ViewBag.MaxOpenTime = project.DefaultTimeForManualOpen;
            }
            else
            {
                this.ViewBag.MaxOpenTime = 360000;
            }

            return this.View("ManualOpen", model);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> DetectSolParam(int id)
        {
            if (!await this.LoginUser())
                return this.UserNotAuthenticate();

            var project = ProjectBL.GetProject();
            var doService = new SYTAREX.Application.DOValveSAL();
            doService.SpecialUserId = UserId;
            var result = await doService.SrcDecFindSolenoidParameters(id);
            // When the call fails and ServiceError produces a result, that result is returned.
            // When ServiceError returns null, execution continues and the valve is still sampled.
            if (!result)
            {
                var error = this.ServiceError(doService);
                if (error != null)
                    return error;
            }
            await doService.SampleById(id);

            var doValve = await doService.Get(id);
            var model = new DigitalOutputModel(doValve, null, this.UtcOffset);
            await model.PrepareAllData(doValve);

            return this.Json(new { });
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> ManualOpen(int id, string length)
        {
            if (!await this.LoginUser())
                return this.UserNotAuthenticate();

            var project = ProjectBL.GetProject();

            // The limit starts at the project default and is replaced by the user's own maximum
            // when one is set.
            var defaultTimeSec = project.DefaultTimeForManualOpen;
            var maxForcOpenTimeSec = defaultTimeSec;
            if (this.CurrentUser != null && this.CurrentUser.User != null)
            {
                if (this.CurrentUser.User.MaximumTimeForManualOpen != null)
                {
                    maxForcOpenTimeSec = this.CurrentUser.User.MaximumTimeForManualOpen ?? defaultTimeSec;
                }
            }

            // Supervisors and users allowed to open forever get 360000 s, which overrides any
            // personal maximum.
            if (this.CurrentUser != null && this.CurrentUser.User != null)
            {
                if (this.CurrentUser.User.Supervisor || this.CurrentUser.User.CanOpenValveForever)
                {
                    maxForcOpenTimeSec = 360000;
                }
            }

            var doService = new SYTAREX.Application.DOValveSAL();
            doService.SpecialUserId = UserId;
            int openFor = -1;
            // The end time encodes a duration as seconds added to 1 January 2000, and
            // DateTime.MaxValue means no end.
            var timeEnd = DateTime.MaxValue;
            bool durationChanged = false;
            if (String.IsNullOrEmpty(length))
            {
                // With an empty length, limits below 180000 s open the valve for the full limit.
                // Larger limits, including the 360000 s for supervisors, open it with no end. For
                // example, a limit of 300 gives an end of 2000-01-01 00:05:00.
                if (maxForcOpenTimeSec < 180000)
                {
                    timeEnd = new DateTime(2000, 1, 1).AddSeconds(maxForcOpenTimeSec);
                    openFor = maxForcOpenTimeSec;
                }
                else
                    timeEnd = DateTime.MaxValue;
            }
            else if (length == "default")
            {
                // The default duration is capped by the limit. For example, a default of 600 s
                // with a limit of 300 s gives an end of 00:05:00 past the base date.
                timeEnd = new DateTime(2000, 1, 1).AddSeconds(Math.Min(defaultTimeSec, maxForcOpenTimeSec));
                openFor = defaultTimeSec;
            }
            else
            {
                var s = 0;
                // Non-numeric or negative values are rejected with 400 Bad Request. Values above
                // the limit are clamped instead of rejected, so "500" with a limit of 300 opens
                // for 300 s.
                if (!int.TryParse(length, out s))
                    return new HttpStatusCodeResult(HttpStatusCode.BadRequest, IccDictionary.DigitalOutputStatus_InvalidOpenTime);

                if (s < 0)
                    return new HttpStatusCodeResult(HttpStatusCode.BadRequest, IccDictionary.DigitalOutputStatus_InvalidOpenTime);

                if (s > maxForcOpenTimeSec)
                    s = maxForcOpenTimeSec;

                timeEnd = new DateTime(2000, 1, 1).AddSeconds(s);
                openFor = s;
                durationChanged = true;
                // Only an explicit numeric duration is remembered in session, for ManualOpenClose
                // to suggest next time.
                Session["lastOpenDuration"] = openFor;
            }

            var result = await doService.OpenManually(id, timeEnd);
            // As in DetectSolParam, a failure without a ServiceError result falls through and the
            // reply is still built.
            if (!result)
            {
                var error = this.ServiceError(doService);
                if (error != null)
                    return error;
            }

            var doValve = await doService.Get(id);
            var model = new DigitalOutputModel(doValve, null, this.UtcOffset);
            await model.PrepareAllData(doValve);

            // Only an explicit duration produces a message naming the time actually used after
            // clamping, plus the manual-open status text.
            if (durationChanged)
                return this.Json(new { message = IccDictionary.OpenFor + " " + SYTAREX.Common.Utilities.GetFormattedTimeDuration(openFor), status = IccDictionary.DigitalOutputStatus_ManualOpen });

            return this.Json(new { });
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> ManualClose(int id)
        {
            if (!await this.LoginUser())
                return this.UserNotAuthenticate();

            var doService = new SYTAREX.Application.DOValveSAL();
            doService.SpecialUserId = UserId;
            // Closing passes DateTime.MaxValue as the time argument, the same value ManualOpen
            // uses for an open with no end.
            var result = await doService.CloseManually(id, DateTime.MaxValue);
            if (!result)
            {
                var error = this.ServiceError(doService);
                if (error != null)
                    return error;
            }

            var doValve = await doService.Get(id);
            var model = new DigitalOutputModel(doValve, null, this.UtcOffset);
            await model.PrepareAllData(doValve);

            return this.Json(new { });
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SetLocation(int id, double latitude, double longitude, double accuracy)
        {
            if (!await this.LoginUser())
                return this.UserNotAuthenticate();

            var service = new SYTAREX.Application.DOValveSAL();
            service.SpecialUserId = UserId;
            var v = await service.Get(id);
            if (v == null)
                return this.Json(new { error = true });

            var fu = await new SYTAREX.Application.FieldUnitSAL().GetById(v.FieldUnitId, false, false);
            var model = new DigitalOutputModel(v, fu, this.UtcOffset);
            model.PhysicalConnection = await ElreLioUtils.FillPhysicalConnectionStr(v.FieldUnitId, v.PhysicalConnectionType, v.IOModuleId, v.IOModuleChannel);
            model.User = this.CurrentUser;
            await model.PrepareAllData(v);
            // The same CanOperate check as ManualOpenClose applies, but a refusal here is reported
            // only as error=true.
            if (!model.CanOperate)
                return this.Json(new { error = true });

            // Wrapping the entity in a ChangeTrackingCollection with tracking enabled starts
            // change tracking before the coordinates are set. That lets the following assignments
            // be recorded as modifications for Save.
            new ChangeTrackingCollection<DOValve>(new List<DOValve> { v }, false);
            v.Latitude = latitude;
            v.Longitude = longitude;
            await service.Save(v);

            return this.Json(new { error = false });
        }

        /// <summary>
        /// Per-instance lookup caches keyed by entity id. They are null until the first full
        /// GetModel call fills them from a service's lookup lists, and they are not cleared
        /// afterwards.
        /// </summary>
        Dictionary<int, SYTAREX.Service.Interfaces.DataEntities.MainLineLookupData> mapMainLines = null;
        Dictionary<int, SYTAREX.Service.Interfaces.DataEntities.FertPumpLookupData> mapFertPumps = null;
        Dictionary<int, SYTAREX.Service.Interfaces.DataEntities.MeterLookupData> mapMeters = null;
        Dictionary<int, SYTAREX.Service.Interfaces.DataEntities.MeterLookupData> mapVMeters = null;
    }
}
