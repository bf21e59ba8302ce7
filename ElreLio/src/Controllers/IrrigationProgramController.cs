/*
 * An MVC controller for irrigation programs: it lists programs, shows program and fertilizer-line
 * details, edits single fields, and sends commands such as irrigate, suspend, resume, activate,
 * alarm reset and sampling through IrrigationProgram_SAL and related service classes. Listing
 * takes two requests: Fetch starts LoadPrograms, keeps its task in the session under
 * "IrrigationProgramsTask" and awaits it, and GetPrograms later pages through that same task's
 * result. Both detail views and both field editors build their view models through the GetModel
 * and GetFertModel overloads, which read lookup lists kept on the service instance that loaded the
 * program. SetValue and SetFertValue check the model's CanEdit, and the irrigate, suspend, resume,
 * activate, deactivate and alarm-reset actions check operate rights, before they save or send
 * anything.
 */
using SYTAREX.Application;
using SYTAREX.Application.Validation;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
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
    /// Requests must pass the Authorize filter; the actions then also call LoginUser and answer
    /// with UserNotAuthenticate when it fails, in some actions only after an AJAX check.
    /// </summary>
    [Authorize]
    public class IrrigationProgramController : BaseController
    {
        #region Actions
        /// <summary>
        /// Irrigation Programs index
        /// </summary>
        public virtual async Task<ActionResult> Index()
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            // The same view serves a full page load and an AJAX load; AJAX requests get it as a
            // partial view, without the layout.
            if (Request.IsAjaxRequest())
                return PartialView();

            return View();
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> Fetch(int fieldUnitId = 0, int domainId = 0, int mainline = 0, string status = "", bool activeOnly = false, string cropTypes = "") {
            if (!await LoginUser())
                return UserNotAuthenticate();

            List<int> filters = new List<int>();            
            // status is a comma-separated list of single-bit codes; each part that parses to one
            // of the ten listed powers of two adds its filter id. Example: "1,4" gives Waiting and
            // Finished. A combined value such as 3 matches no case and is dropped, as are zero,
            // negatives and text. An empty string splits into one empty part, so filters stays
            // empty, never null.
            foreach(string val in status.Split(',')) {
                Int32 v = 0;
                if (Int32.TryParse(val, out v) && v > 0) {
                    switch (v) {
                        case 0x01: filters.Add((int)IrrigationProgramBL.FilterId.Waiting); break;
                        case 0x02: filters.Add((int)IrrigationProgramBL.FilterId.InProgram); break;
                        case 0x04: filters.Add((int)IrrigationProgramBL.FilterId.Finished); break;
                        case 0x08: filters.Add((int)IrrigationProgramBL.FilterId.Alarms); break;
                        case 0x10: filters.Add((int)IrrigationProgramBL.FilterId.Stop); break;
                        case 0x20: filters.Add((int)IrrigationProgramBL.FilterId.WaitForRelease); break;
                        case 0x40: filters.Add((int)IrrigationProgramBL.FilterId.NotActive); break;
                        case 0x80: filters.Add((int)IrrigationProgramBL.FilterId.FieldUnitDisabled); break;
                        case 0x100: filters.Add((int)IrrigationProgramBL.FilterId.HasRemaining); break;
                        case 0x200: filters.Add((int)IrrigationProgramBL.FilterId.Watering); break;
                    }
                }
            }

            // Crop types are positive integer ids in a comma-separated list; for example "3,x,0,7"
            // yields [3, 7].
            List<int> cTypes = new List<int>();
            if (!String.IsNullOrEmpty(cropTypes))
            {
                foreach (string val in cropTypes.Split(','))
                {
                    Int32 v = 0;
                    if (Int32.TryParse(val, out v) && v > 0)
                    {
                        cTypes.Add(v);
                    }
                }
            }
            // When no valid crop type is given, null is passed on rather than an empty list.
            if (cTypes.Count == 0) cTypes = null;

            var loadTask = LoadPrograms(UserId, fieldUnitId, domainId, mainline, filters, activeOnly, cTypes);
            // The task is stored before it is awaited, so the session holds it even while loading;
            // a later Fetch in the same session replaces it, and GetPrograms reads whichever task
            // was stored last.
            Session["IrrigationProgramsTask"] = loadTask;
            await loadTask;
            return new HttpStatusCodeResult(HttpStatusCode.OK);
        }

        /// <summary>
        /// Loads the program rows for one main line, domain or field unit and turns each into a
        /// preview model. The sort order comes from the user's saved "IrrPrograms" grid layout and
        /// falls back to GroupProgramIndex.
        /// </summary>
        private async Task<List<IrrigationProgramModel>> LoadPrograms(int userId, int fieldUnitId, int domainId, int mainLineId, List<int> filters, bool activeOnly, List<int> cropTypes) {
            var service = new IrrigationProgram_SAL();
            service.SpecialUserId = UserId;
            // Default sort column, used when the user has no saved layout or the saved one yields
            // no property name.
            string sortField = (IrrigationProgramBL.Columns.GroupProgramIndex).ToString();
            var style = await new UserCustomizationSAL().GetUserCustomizations(UserId, "IrrPrograms");
            if (style != null && style.Count > 0) {
                string s = style[0].Grid;
                if (!string.IsNullOrWhiteSpace(s))
                {
                    // The grid layout is read as plain text: the first <PropertyName> after
                    // <SortDescription> is cut out. Example:
                    // "...<SortDescription><PropertyName>Entity.Name</PropertyName>..." yields
                    // "Entity.Name". A missing tag, or a closing tag that does not come after the
                    // opening one, keeps the default.
                    int i = s.IndexOf("<SortDescription>");
                    int pos1 = i >= 0 ? s.IndexOf("<PropertyName>", i) : -1;
                    int pos2 = pos1 >= 0 ? s.IndexOf("</PropertyName>", pos1) : -1;
                    if (pos1 > 0 && pos2 > pos1)
                    {
                        i = pos1 + "<PropertyName>".Length;
                        sortField = s.Substring(i, (pos2 - i));
                    }
                }
            }
            // A leading "Entity." (seven characters) is stripped, so "Entity.Name" becomes "Name"
            // before the enum lookup.
            if (sortField != null && sortField.StartsWith("Entity.")) {
                sortField = sortField.Substring(7);
            }
            var sOrders = new List<int>();
            IrrigationProgramBL.Columns c;
            // Only a name that parses as an IrrigationProgramBL.Columns value becomes a sort
            // order; otherwise sOrders stays empty.
            if (Enum.TryParse(sortField, out c)) {
                sOrders.Add((int)c);
            }
            Task<List<SYTAREX.Service.Interfaces.DataEntities.IrrProgViewLookupData>> loadTask;
            // Precedence is main line, then domain, then field unit. The main-line lookup receives
            // neither the status filters, activeOnly, crop types nor the sort order.
            if (mainLineId > 0)
            {
                loadTask = service.GetLookupWithGroupByMainLine(mainLineId, true, true);
            }
            else if (domainId > 0)
            {
                loadTask = service.GetLookupWithGroupsByDomain(domainId, true, true, filters, activeOnly, cropTypes, sOrders);
            }
            else
            {
                loadTask = service.GetLookupWithGroupsByFieldUnit(fieldUnitId, true, true, filters, activeOnly, cropTypes, sOrders);
            }
            await loadTask;
            List<SYTAREX.Service.Interfaces.DataEntities.IrrProgViewLookupData> programs = loadTask.Result;
            // The project is set from the service after the lookup has completed; the GetProject
            // calls below, including the one inside GetModel, read it back.
            ProjectBL.SetProject(service.Project);
            // Field units for all distinct ids are fetched in one call and passed to GetModel,
            // which fetches a field unit on its own only when its id is missing from this map.
            var mapFieldUnits = await ElreLioUtils.GetFieldUnits(programs.Select(p => p.FieldUnitId).Distinct().ToList());
            var list = new List<IrrigationProgramModel>();
            Project proj = ProjectBL.GetProject();
            foreach (SYTAREX.Service.Interfaces.DataEntities.IrrProgViewLookupData p in programs)
            {
                // Models are built one after another, so the list keeps the order in which the
                // service returned the rows.
                var m = await GetModel(p, service, CurrentUser, UtcOffset, mapFieldUnits);
                m.User = CurrentUser;
                await m.SetFormattedPreview(p, proj, " ");
                list.Add(m);
            }

            return list;
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetPrograms(int first, int count) {
            if (!await LoginUser())
                return UserNotAuthenticate();
            var loadTask = Session["IrrigationProgramsTask"] as Task<List<IrrigationProgramModel>>;
            if (loadTask == null)
                return null;
            var programs = await loadTask;
            if (programs == null)
                return null;
            // first is a zero-based offset and count a page size: first 20 with count 10 returns
            // rows 21 to 30, fewer at the end of the list. The name carries the group index in
            // brackets, for example "North [3]".
            var models = (from p in programs.Skip(first).Take(count)
                         select new {
                             p.Id,
                             Name = p.Name + " [" + p.GroupProgramIndex + "]",
                             p.Desc,
                             p.StatusCode,
                             p.StatusText
                         });
            return Json(models);
        }

        public virtual async Task<ActionResult> Filter() {
            // Only AJAX requests get the filter view; a direct browser request is redirected to
            // Index before any login check.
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
            
            var service = new IrrigationProgram_SAL();
            service.SpecialUserId = UserId;
            IrrigationProgram ip = await service.Get(id, true, false);
            if (ip == null)
            {
                return Json(new { NotFound = true });
            }
            List<Task> taskList = null;
            // Main-line sampling runs only when the program has a main line and that main line is
            // found.
            if (ip.MainLineId > 0) {
                var mlService = new MainLineSAL();
                var mainLine = await mlService.Get(ip.MainLineId);
                if (mainLine != null)
                {
                    taskList = new List<Task>();
                    if (mainLine.MeterID > 0)
                    {
                        // A digital-input meter is passed in the first list of SampleFromRemote
                        // and is also sampled by id. Any other meter type goes in the second list,
                        // and the field unit's virtual meters are sampled as well.
                        if (mainLine.MeterType == (int)IccEntityType.MeterDI)
                        {
                            MeterDI_SAL miService = new MeterDI_SAL();
                            taskList.Add(miService.SampleFromRemote(new List<int>() { mainLine.MeterID }, new List<int>()));
                            taskList.Add(miService.Sample(0, mainLine.MeterID, false));
                        }
                        else
                        {
                            taskList.Add(new MeterDI_SAL().SampleFromRemote(new List<int>(), new List<int>() { mainLine.MeterID }));
                            taskList.Add(new VirtualMeterSAL().Sample(mainLine.FieldUnitId, 0, true));
                        }
                    }

                    // The pumps to sample are the main line's four pump slots that hold a positive
                    // id, plus every pump used by the program's fertilizer lines, without repeats.
                    // Example: slots 4, 0, 9, 0 and lines on pumps 9 and 11 give [4, 9, 11].
                    var fpIdList = new List<int>();
                    if (mainLine.FertPump1 > 0) fpIdList.Add(mainLine.FertPump1);
                    if (mainLine.FertPump2 > 0) fpIdList.Add(mainLine.FertPump2);
                    if (mainLine.FertPump3 > 0) fpIdList.Add(mainLine.FertPump3);
                    if (mainLine.FertPump4 > 0) fpIdList.Add(mainLine.FertPump4);
                    if (ip.IrrigationProgramFerts != null && ip.IrrigationProgramFerts.Count > 0)
                    {
                        foreach (IrrigationProgramFert ipf in ip.IrrigationProgramFerts)
                        {
                            if (!fpIdList.Contains(ipf.FertPumpId)) fpIdList.Add(ipf.FertPumpId);
                        }
                    }
                    if (fpIdList.Count > 0)
                    {
                        var fpService = new FertPumpSAL();
                        // The meter sampling calls above are already started while the pumps load;
                        // only pumps with a positive MeterID add a meter sample.
                        var fpList = await fpService.GetByIds(fpIdList, false, false);
                        if (fpList != null)
                        {
                            var meterService = new MeterDI_SAL();
                            foreach (FertPump fp in fpList)
                            {
                                if (fp.MeterID > 0)
                                {
                                    taskList.Add(meterService.Sample(0, fp.MeterID, false));
                                }
                            }
                        }
                    }

                    Task t = service.Sample(ip.FieldUnitId, true);
                    taskList.Add(t);

                    // All collected calls are awaited together; Task.WhenAll completes when every
                    // one has finished and rethrows a failure from any of them.
                    await Task.WhenAll(taskList.ToArray());
                }
            }
            // Runs for every found program, whether or not the main-line block above ran.
            await service.Sample(ip.FieldUnitId, true);

            return Json(new { NotFound = false });
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SamplePrograms(int fieldUnitId = 0, int domainId = 0)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var service = new IrrigationProgram_SAL();
            service.SpecialUserId = UserId;
            List<SYTAREX.Service.Interfaces.DataEntities.IrrProgLookupData> programs = null;
            if (domainId > 0)
            {
                programs = await service.GetLookupByDomain(domainId);
            }
            else
            {
                programs = await service.GetLookupByFieldUnit(fieldUnitId);
            }
            // Field unit ids are collected without repeats, so ten programs on two units give a
            // list of two ids.
            List<int> fieldUnitIds = new List<int>();
            foreach (SYTAREX.Service.Interfaces.DataEntities.IrrProgLookupData ip in programs)
            {
                if (!fieldUnitIds.Contains(ip.FieldUnitId)) fieldUnitIds.Add(ip.FieldUnitId);
            }
            await service.Sample(fieldUnitIds, true);

            return Json(new { });
        }

        /// <summary>
        /// Returns the details partial for one program. Non-AJAX requests are redirected to Index,
        /// and an unknown id yields 404 with the id in the message. noclps is passed through to the
        /// view unchanged and is -1 when omitted.
        /// </summary>
        public virtual async Task<ActionResult> Details(int id, int noclps = -1)
        {
            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index");

            if (!await LoginUser())
                return UserNotAuthenticate();

            IrrigationProgramModel model = await GetModel(id);
            if (model == null)
            {
                return HttpNotFound(String.Format("No data for id={0}", id));
            }

            ViewBag.PageName = "irrigationprogram-details";
            ViewBag.CurrentURL = Request.RawUrl;
            ViewBag.noclps = noclps;
            return PartialView(model);
        }

        /// <summary>
        /// Same pattern as Details, but id is the id of a program's fertilizer line, not of the
        /// program.
        /// </summary>
        public virtual async Task<ActionResult> FertDetails(int id, int noclps = -1)
        {
            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index");

            if (!await LoginUser())
                return UserNotAuthenticate();

            IrrigationProgramFertModel model = await GetFertModel(id);
            if (model == null)
            {
                return HttpNotFound(String.Format("No data for program fert id={0}", id));
            }

            ViewBag.PageName = "irrigationprogram-fert-details";
            ViewBag.CurrentURL = Request.RawUrl;
            ViewBag.noclps = noclps;
            return PartialView(model);
        }

        /// <summary>
        /// Loads one program with GetByProgramIds and builds its full details model with the same
        /// service instance, so the lookups that service filled are available to GetModel. Returns
        /// null when no program has this id.
        /// </summary>
        private async Task<IrrigationProgramModel> GetModel(int id)
        {
            var service = new IrrigationProgram_SAL();
            service.SpecialUserId = UserId;
            IrrigationProgram ip = (await service.GetByProgramIds(new List<int>() { id }, true, true)).FirstOrDefault();
            if (ip == null)
                return null;

            var icc = new TrackableEntities.Client.ChangeTrackingCollection<IrrigationProgram>(ip);

            return await GetModel(ip, service, CurrentUser, UtcOffset);
        }

        /// <summary>
        /// Builds a program's view model from the full entity. It reads the main line, fertilizer
        /// pump, digital output and dummy lookups kept on the passed service rather than querying
        /// them, so it sees only what that service loaded. With onlyPreviewData, valves, main line
        /// and pumps are skipped and PrepareAllData gets empty lists and nulls. A null program
        /// gives null.
        /// </summary>
        internal static async Task<IrrigationProgramModel> GetModel(IrrigationProgram p, IrrigationProgram_SAL service, UserModel user, int utcOffset, bool onlyPreviewData = false, Dictionary<int, FieldUnit> mapFieldUnits = null)
        {
            if (p == null)
                return null;

            await ElreLioUtils.PrepareCacheData();
            FieldUnit fieldUnit = null;
            // A field unit from the caller's map saves one fetch per program; ids missing from the
            // map, or a null map, fall back to GetFieldUnit.
            if (mapFieldUnits != null && mapFieldUnits.ContainsKey(p.FieldUnitId)) {
                fieldUnit = mapFieldUnits[p.FieldUnitId];
            }
            else
            {
                fieldUnit = await ElreLioUtils.GetFieldUnit(p.FieldUnitId);
            }
            
            IrrigationProgramModel model = new IrrigationProgramModel(p, ProjectBL.GetProject(), fieldUnit, utcOffset);
            model.User = user;

            // IsMainLineStop is set only when the main line appears in the service's lookup;
            // otherwise it keeps the value the model constructor gave it.
            if (p.MainLineId > 0 && service.MainLine_Lookup != null)
            {
                var mainline = service.MainLine_Lookup.Where(m => m.Id == p.MainLineId).FirstOrDefault();
                if (mainline != null)
                {
                    model.IsMainLineStop = (mainline.Status == (short)MainLine.MainLineStatuses.Stop);
                }
            }

            if (!onlyPreviewData)
            {
                var lookupFert = service.FertPump_Lookup;
                List<SYTAREX.Service.Interfaces.DataEntities.FertPumpLookupData> fertPumpList = new List<SYTAREX.Service.Interfaces.DataEntities.FertPumpLookupData>();
                // Each fertilizer line with a positive pump id found in FertPump_Lookup adds that
                // pump, in line order. Two lines on the same pump add it twice, and lines whose
                // pump is not found are skipped.
                if (p.IrrigationProgramFerts != null && p.IrrigationProgramFerts.Count > 0)
                {
                    foreach (IrrigationProgramFert pf in p.IrrigationProgramFerts)
                    {
                        SYTAREX.Service.Interfaces.DataEntities.FertPumpLookupData fertPump = null;
                        if (pf.FertPumpId > 0)
                        {
                            fertPump = service.FertPump_Lookup.Where(f => f.Id == pf.FertPumpId).FirstOrDefault();
                        }
                        if (fertPump == null)
                            continue;
                        fertPumpList.Add(fertPump);
                    }
                }

                List<SYTAREX.Service.Interfaces.DataEntities.DigitalOutputLookupData> ipValves = new List<SYTAREX.Service.Interfaces.DataEntities.DigitalOutputLookupData>();
                List<LookupData> ipDummies = new List<LookupData>();
                if (p.IrrigationProgramValves != null)
                {
                    // Program valves are split by OutputType into digital outputs and dummy flags
                    // and resolved against the matching service lookup. The results follow the
                    // lookup's order, and ids absent from the lookup are dropped.
                    var ids = p.IrrigationProgramValves.Where(v => v.OutputType == (int)IccEntityType.DigitalOutput).Select(v => v.OutputId).ToList();
                    ipValves = service.DOsLookup.Where(v => ids.Contains(v.Id)).ToList();
                    ids = p.IrrigationProgramValves.Where(v => v.OutputType == (int)IccEntityType.DummyFlag).Select(v => v.OutputId).ToList();
                    ipDummies = service.Dummy_Lookup.Where(v => ids.Contains(v.Id)).ToList();
                }

                if (p.MainLineId > 0)
                {
                    MainLineSAL mlService = new MainLineSAL();
                    // The main line is loaded through its own service, and its valves and meter
                    // are then read from that service's lookups; its valves are the digital
                    // outputs owned by this main line.
                    var mainLine = await mlService.Get(p.MainLineId);
                    if (mainLine != null)
                    {
                        List<SYTAREX.Service.Interfaces.DataEntities.DigitalOutputLookupData> mlValves = mlService.DOsLookup.Where(d => d.OwnerId == mainLine.Id && d.OwnerType == IccEntityType.MainLine).ToList();
                        var meters = mlService.Meter_Lookup;
                        // A virtual-meter main line takes its meter from VirtualMeter_Lookup
                        // instead of Meter_Lookup; GetMainLineMeter then picks one from that list.
                        if (mainLine.MeterType == (int)IccEntityType.VirtualMeter) {
                            meters = mlService.VirtualMeter_Lookup;
                        }
                        SYTAREX.Service.Interfaces.DataEntities.MeterLookupData meter = GetMainLineMeter(mainLine.Id, mainLine.MeterID, meters);
                        await model.PrepareAllData(p, ipValves, ipDummies, mainLine, mlValves, meter, fertPumpList);
                    }
                    else
                    {
                        // A main-line id that does not resolve is prepared like a program with no
                        // main line.
                        await model.PrepareAllData(p, ipValves, ipDummies, null, null, null, fertPumpList);
                    }
                }
                else
                {
                    await model.PrepareAllData(p, ipValves, ipDummies, null, null, null, fertPumpList);
                }
            }
            else
            {
                await model.PrepareAllData(p, new List<SYTAREX.Service.Interfaces.DataEntities.DigitalOutputLookupData>(), new List<LookupData>(), null, null, null,
                    new List<SYTAREX.Service.Interfaces.DataEntities.FertPumpLookupData>());
            }

            return model;
        }

        /// <summary>
        /// Lighter overload for list rows: it fills the field unit, user and main-line stop state
        /// the same way, then prepares the model from the row alone, with no valves, pumps or
        /// main-line meter.
        /// </summary>
        internal static async Task<IrrigationProgramModel> GetModel(SYTAREX.Service.Interfaces.DataEntities.IrrProgViewLookupData p, IrrigationProgram_SAL service, UserModel user, int utcOffset, Dictionary<int, FieldUnit> mapFieldUnits = null)
        {
            if (p == null)
                return null;

            await ElreLioUtils.PrepareCacheData();
            FieldUnit fieldUnit = null;
            if (mapFieldUnits != null && mapFieldUnits.ContainsKey(p.FieldUnitId))
            {
                fieldUnit = mapFieldUnits[p.FieldUnitId];
            }
            else
            {
                fieldUnit = await ElreLioUtils.GetFieldUnit(p.FieldUnitId);
            }

            IrrigationProgramModel model = new IrrigationProgramModel(p, ProjectBL.GetProject(), fieldUnit, utcOffset);
            model.User = user;

            if (p.MainLineId > 0 && service.MainLine_Lookup != null)
            {
                var mainline = service.MainLine_Lookup.Where(m => m.Id == p.MainLineId).FirstOrDefault();
                if (mainline != null)
                {
                    model.IsMainLineStop = (mainline.Status == (short)MainLine.MainLineStatuses.Stop);
                }
            }

            await model.PrepareAllData(p);

            return model;
        }

        /// <summary>
        /// id is a fertilizer line id. The owning program is resolved first, and a 0 from the
        /// service means there is no such line, which gives null. The program is then loaded with
        /// GetByProgramIds, as in GetModel(int).
        /// </summary>
        private async Task<IrrigationProgramFertModel> GetFertModel(int id)
        {
            var service = new IrrigationProgram_SAL();
            service.SpecialUserId = UserId;
            var programId = await service.GetProgramIdByIrrigationProgramFertId(id);
            if (programId == 0)
            {
                return null;
            }
            IrrigationProgram ip = (await service.GetByProgramIds(new List<int>() { programId }, true, true)).FirstOrDefault();
            if (ip == null)
                return null;

            var icc = new TrackableEntities.Client.ChangeTrackingCollection<IrrigationProgram>(ip);

            return await GetFertModel(ip, id, service, CurrentUser, UtcOffset);
        }

        /// <summary>
        /// Builds the full program model, then the model for the single fertilizer line whose Id
        /// matches irrigationProgramFertId. Returns null when no usable line matches.
        /// </summary>
        private static async Task<IrrigationProgramFertModel> GetFertModel(IrrigationProgram p, int irrigationProgramFertId, IrrigationProgram_SAL service, UserModel user, int utcOffset)
        {
            var programModel = await GetModel(p, service, user, utcOffset);

            if (p.IrrigationProgramFerts != null && p.IrrigationProgramFerts.Count > 0)
            {
                foreach (IrrigationProgramFert pf in p.IrrigationProgramFerts)
                {
                    if (pf.Id == irrigationProgramFertId)
                    {
                        SYTAREX.Service.Interfaces.DataEntities.FertPumpLookupData fertPump = null;
                        if (pf.FertPumpId > 0)
                        {
                            fertPump = service.FertPump_Lookup.Where(f => f.Id == pf.FertPumpId).FirstOrDefault();
                        }
                        // A fert line without a pump, or with one missing from the lookup, has no model.
                        if (fertPump == null)
                            continue;

                        var fertPumpModel = new FertPumpModel(fertPump, programModel.FieldUnit, utcOffset);

                        // The fertilizer type is found through the pump's tank. The pump is loaded
                        // to read FertTankID, then the tank is loaded with FertTank_SAL, and its
                        // FertTypeId is matched in that service's FertTypes list. fertType stays
                        // null when there is no tank or no match.
                        FertType fertType = null;
                        var fertPumpSAL = new FertPumpSAL();
                        FertPump fp = await fertPumpSAL.Get(fertPump.Id);
                        if (fp.FertTankID > 0)
                        {
                            var fertTankSAL = new FertTank_SAL();
                            var tank = await fertTankSAL.Get(fp.FertTankID, true);
                            if ((fertTankSAL.FertTypes != null))
                            {
                                foreach (FertType ft in fertTankSAL.FertTypes)
                                {
                                    if (ft.Id == tank.FertTypeId)
                                    {
                                        fertType = ft;
                                        break;
                                    }
                                }
                            }
                        }

                        // The fertilizer meter is the pump's MeterID looked up in the program
                        // service's Meter_Lookup, and is null when it is absent.
                        var fertMeter = service.Meter_Lookup.Where(m => m.Id == fertPump.MeterID).FirstOrDefault();
                        var model = new IrrigationProgramFertModel(programModel, pf, fertPumpModel, utcOffset);
                        await model.PrepareAllData(programModel, pf, fertMeter, fertType);
                        return model;
                    }
                }
            }

            return null;
        }

        private static SYTAREX.Service.Interfaces.DataEntities.MeterLookupData GetMainLineMeter(int mainLineId, int meterID, List<SYTAREX.Service.Interfaces.DataEntities.MeterLookupData> meters)
        {
            SYTAREX.Service.Interfaces.DataEntities.MeterLookupData mainLineMeter = null;
            if (meterID > 0)
            {
                mainLineMeter = meters.Where(m => m.OwnerId == mainLineId && m.OwnerType == IccEntityType.MainLine && m.Id == meterID).FirstOrDefault();
                if (mainLineMeter == null)
                {
                    mainLineMeter = meters.Where(m => m.OwnerId == mainLineId && m.OwnerType == IccEntityType.MainLine).FirstOrDefault();
                }
            }
            return mainLineMeter;
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> SetValue(int id, string fieldName, string fieldVal)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var service = new IrrigationProgram_SAL();
            var ip = await service.Get(id, true, false);
            if (ip == null)
                return HttpNotFound();
            Project project = ProjectBL.GetProject();

            service.SpecialUserId = UserId;
            // The model is a second, separate load of the same program: it decides CanEdit and
            // does the unit conversions, while the edits go to ip.
            var model = await GetModel(id);
            model.User = CurrentUser;
            if (!model.CanEdit)
            {
                return UserNotAuthorized();
            }
            // Wrapping ip in a change-tracking collection starts change tracking, so the property
            // changes below are recorded as modifications for Save.
            var icc = new TrackableEntities.Client.ChangeTrackingCollection<IrrigationProgram>(new List<IrrigationProgram>() { ip });

            switch (fieldName) {
                // Day interval type 0 is the weekday mode used by irrigation-days, and 1 is the
                // interval mode used by days-interval; any other value is invalid. Changing the
                // type saves twice: first IrrigationDays is cleared, then the new type is set. An
                // unchanged type answers success without saving.
                case "irrigation-days-type": // IrrigationGroup
                    byte daysIntervalType;
                    if (Byte.TryParse(fieldVal, out daysIntervalType) && daysIntervalType < 2)
                    {
                        if (ip.IrrigationGroup.DayInterval != daysIntervalType)
                        {
                            ip.IrrigationGroup.IrrigationDays = 0;
                            ip = await service.Save(ip);
                            // ip now holds what the first Save returned, so it is wrapped again
                            // before the second change.
                            var icc1 = new TrackableEntities.Client.ChangeTrackingCollection<IrrigationProgram>(new List<IrrigationProgram>() { ip });
                            ip.IrrigationGroup.DayInterval = daysIntervalType;
                            ip = await service.Save(ip);
                            if (ip != null)
                            {
                                var grp = ip.IrrigationGroup;
                                return Json(new { });
                            }
                        }
                        return Json(new { });
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);

                // Allowed only while the group is in interval mode (DayInterval 1); the value, 0
                // to 60, is stored in IrrigationDays.
                case "days-interval": // IrrigationGroup
                    int daysInterval;
                    if (Int32.TryParse(fieldVal, out daysInterval) && ip.IrrigationGroup.DayInterval == 1 && daysInterval >= 0 && daysInterval <= 60)
                    {
                        ip.IrrigationGroup.IrrigationDays = daysInterval;
                        ip = await service.Save(ip);
                        if (ip != null && ip.IrrigationGroup != null) {
                            return Json(new { });
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);

                case "irrigation-days": // IrrigationGroup
                    int weekDays;
                    // Weekday mode only (DayInterval 0). fieldVal is a bit mask in display order:
                    // bits 0 to 6 are the first week's columns, starting at the culture's first
                    // day of the week, and bits 7 to 13 are the second week's. The mask is
                    // converted to day-of-week order, where a day's bit is its DayOfWeek value
                    // (Sunday is 0).
                    if (Int32.TryParse(fieldVal, out weekDays) && ip.IrrigationGroup.DayInterval == 0)
                    {
                        var firstDow = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
                        int days = 0;
                        // First week. With a Sunday-first culture the bits map one to one. With a
                        // Monday-first culture, the seventh column, Sunday, moves to bit 7 instead
                        // of 0. Example: Monday-first with Monday and Sunday ticked, weekDays 65:
                        // i 0 gives bit 1 and i 6 gives bit 7, so days is 130.
                        for (int i = 0; i < 7; i++) {
                            int p = 0;
                            if (firstDow == DayOfWeek.Monday && i == 6) p = 7;
                            int v = p + (i + (int)firstDow) % 7;
                            if ((weekDays & (1 << i)) > 0)
                            {
                                days |= (1 << v);
                            }
                        }
                        // Second week: with two-week irrigation extH is 7. For a Sunday-first
                        // culture, input bits 7 to 13 keep their positions; for a Monday-first
                        // culture, Monday to Saturday go to bits 8 to 13 and Sunday goes to bit 0.
                        // With one-week irrigation extH is 0 and the loop reads bits 0 to 6 again.
                        int extH = 0;
                        if (!project.OneWeekIrrigation) extH = 7;
                        for (int i = 0; i < 7; i++)
                        {
                            int p = 0;
                            if (firstDow == DayOfWeek.Monday && i == 6) p = -7;
                            int v = extH + p + (i + (int)firstDow) % 7;
                            if ((weekDays & (1 << (i + extH))) > 0)
                            {
                                days |= (1 << v);
                            }
                        }
                        ip.IrrigationGroup.IrrigationDays = days;
                        ip = await service.Save(ip);
                        if (ip != null && ip.IrrigationGroup != null)
                        {
                            return Json(new { });
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);

                // Remaining days, 0 to 60, can be set in either day mode.
                case "remaining-days": // IrrigationGroup
                    int remainDays;
                    if (Int32.TryParse(fieldVal, out remainDays) && remainDays >= 0 && remainDays <= 60)
                    {
                        ip.IrrigationGroup.RemainingDays = remainDays;
                        ip = await service.Save(ip);
                        if (ip != null && ip.IrrigationGroup != null)
                        {
                            return Json(new { });
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);

                // Cycles per run, 1 to 99; zero is rejected here, unlike in remaining-cycles.
                case "number-of-cycles": // IrrigationGroup
                    byte groupCyclesCount;
                    if (Byte.TryParse(fieldVal, out groupCyclesCount) && groupCyclesCount > 0 && groupCyclesCount <= 99)
                    {
                        ip.IrrigationGroup.NumberOfCycles = groupCyclesCount;
                        ip = await service.Save(ip);
                        if (ip != null && ip.IrrigationGroup != null)
                        {
                            return Json(new { });
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);

                // The byte parse already excludes negatives and values above 255, so the limit
                // that matters is 99.
                case "remaining-cycles": // IrrigationGroup
                    byte groupRemainCyclesCount;
                    if (Byte.TryParse(fieldVal, out groupRemainCyclesCount) && groupRemainCyclesCount >= 0 && groupRemainCyclesCount <= 99)
                    {
                        ip.IrrigationGroup.RemainingCycles = groupRemainCyclesCount;
                        ip = await service.Save(ip);
                        if (ip != null && ip.IrrigationGroup != null)
                        {
                            return Json(new { });
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);

                // The start time is accepted only from 60 to 86340, so zero is refused; the value
                // is stored unchanged.
                case "start-time": // IrrigationGroup
                    int st;
                    if (Int32.TryParse(fieldVal, out st) && st >= 60 && st <= 86340)
                    {
                        ip.IrrigationGroup.StartTime = st;
                        ip = await service.Save(ip);
                        if (ip != null && ip.IrrigationGroup != null)
                        {
                            return Json(new { });
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);

                // Group stop time, 0 to 86399, is stored on the group; stop-time below sets the
                // program's own ProgramStopTime with the same range.
                case "group-stop-time":
                    int groupStopTime;
                    if (Int32.TryParse(fieldVal, out groupStopTime) && groupStopTime >= 0 && groupStopTime <= 86399)
                    {
                        ip.IrrigationGroup.StopTime = groupStopTime;
                        ip = await service.Save(ip);
                        if (ip != null && ip.IrrigationGroup != null)
                        {
                            return Json(new { });
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);

                case "stop-time":
                    int stopTime;
                    if (Int32.TryParse(fieldVal, out stopTime) && stopTime >= 0 && stopTime <= 86399)
                    {
                        ip.ProgramStopTime = stopTime;
                        ip = await service.Save(ip);
                        if (ip != null && ip.IrrigationGroup != null)
                        {
                            return Json(new { });
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);

                // The value counts seconds from midnight and is added to today's date on the
                // server's clock, so 3600 becomes today at 01:00.
                case "next-start-time": // IrrigationGroup
                    int nextStartSeconds;
                    if (Int32.TryParse(fieldVal, out nextStartSeconds) && nextStartSeconds >= 0 && nextStartSeconds <= 86399)
                    {
                        ip.IrrigationGroup.NextStartTime = DateTime.Today.AddSeconds(nextStartSeconds);
                        ip = await service.Save(ip);
                        if (ip != null && ip.IrrigationGroup != null)
                        {
                            return Json(new { });
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);

                // The interval type may only be 0 or 1.
                case "irrigation-interval-type":
                    byte intervalType;
                    if (Byte.TryParse(fieldVal, out intervalType) && intervalType <= 1)
                    {
                        ip.IrrigationGroup.IntervalType = intervalType;
                        ip = await service.Save(ip);
                        if (ip != null && ip.IrrigationGroup != null)
                        {
                            return Json(new { });
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);

                case "interval-between-cycles": // IrrigationGroup
                    // ParseDuration returns null for text it cannot read, which is rejected; the
                    // parsed duration must lie within 0 to 86399.
                    int? intervalBetweenCycles = SYTAREX.Common.Utilities.ParseDuration(fieldVal);
                    if (intervalBetweenCycles.HasValue && intervalBetweenCycles >= 0 && intervalBetweenCycles <= 86399)
                    {
                        ip.IrrigationGroup.IntervalBetweenCycles = intervalBetweenCycles.Value;
                        ip = await service.Save(ip);
                        if (ip != null && ip.IrrigationGroup != null)
                        {
                            return Json(new { });
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);

                // Sets the program's own remaining cycles, unlike remaining-cycles, which changes
                // the group's.
                case "program-remaining-cycles":
                    byte remainCycles;
                    if (Byte.TryParse(fieldVal, out remainCycles) && remainCycles >= 0 && remainCycles <= 99)
                    {
                        ip.RemainingCycles = remainCycles;
                        ip = await service.Save(ip);
                        if (ip != null && ip.IrrigationGroup != null)
                        {
                            return Json(new { });
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);

                // Flow limits are percentages from 0 to 100; success here only needs Save to
                // return a program.
                case "high-flow-percent":
                    byte hp;
                    if (Byte.TryParse(fieldVal, out hp) && hp >= 0 && hp <= 100)
                    {
                        ip.HighFlowPercent = hp;
                        ip = await service.Save(ip);
                        if (ip != null)
                        {
                            return Json(new { });
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);

                case "low-flow-percent":
                    byte lp;
                    if (Byte.TryParse(fieldVal, out lp) && lp >= 0 && lp <= 100)
                    {
                        ip.LowFlowPercent = lp;
                        ip = await service.Save(ip);
                        if (ip != null)
                        {
                            return Json(new { });
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);

                // The expected flow is converted into the stored value with the main line's meter,
                // chosen the same way as in GetModel. A program whose main line cannot be loaded
                // gets the invalid-value error.
                case "expected-flow":
                    double expectedFlow;
                    if (Double.TryParse(fieldVal, out expectedFlow) && expectedFlow >= 0)
                    {
                        MainLineSAL mlService = new MainLineSAL();
                        var mainLine = await mlService.Get(ip.MainLineId);
                        if (mainLine != null)
                        {
                            var meters = mlService.Meter_Lookup;
                            if (mainLine.MeterType == (int)IccEntityType.VirtualMeter)
                            {
                                meters = mlService.VirtualMeter_Lookup;
                            }
                            SYTAREX.Service.Interfaces.DataEntities.MeterLookupData meter = GetMainLineMeter(ip.MainLineId, mainLine.MeterID, meters);
                            ip.ExpectedFlow = await model.GetDbExpectedFlow(ip, meter, expectedFlow);
                            ip = await service.Save(ip);
                            if (ip != null)
                            {
                                return Json(new { });
                            }
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);

                // The typed amount goes through model.WaterQuantity so that GetIPWaterQuantity
                // converts it to the stored quantity. The save happens only when that quantity,
                // expressed in meter pulses, lies within 0 to 65535.
                case "water-quantity":
                    double watervalue, pulses;
                    if (Double.TryParse(fieldVal, out watervalue)) {
                        model.WaterQuantity = watervalue;
                        double waterQuantity = await model.GetIPWaterQuantity();
                        pulses = model.GetPulses(waterQuantity);
                        if (pulses >= 0 && pulses <= 65535) {
                            ip.WaterQuantity = waterQuantity;
                            // The actual quantity is the water quantity scaled by UserFactor as a
                            // percentage: 200 with a factor of 150 gives 300.
                            ip.ActualWaterQuantity = ip.WaterQuantity * ip.UserFactor / 100;
                            ip = await service.Save(ip);
                            if (ip != null) {
                                // The model is refreshed from the saved program, but the response
                                // stays an empty object.
                                model.WaterQuantity = await model.GetWaterQuantity(ip);
                                return Json(new { });
                            }
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);

                case "user-factor":
                    double uf;
                    // The factor must be at least 0 and below 1000, and the actual quantity is
                    // recomputed with it.
                    if (Double.TryParse(fieldVal, out uf) && uf >= 0 && uf < 1000)
                    {
                        ip.UserFactor = uf;
                        ip.ActualWaterQuantity = ip.WaterQuantity * ip.UserFactor / 100;
                        ip = await service.Save(ip);
                        if (ip != null)
                        {
                            model.ActualWaterQuantity = await model.GetActualWaterQuantity(ip);
                            return Json(new { });
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);

                // Time-based amount: the parsed duration, 0 to 655350, is stored in WaterQuantity
                // itself, and the actual quantity is recomputed.
                case "water-time":
                    int? intValue = SYTAREX.Common.Utilities.ParseDuration(fieldVal);
                    if (intValue != null && intValue >= 0 && intValue <= 655350)
                    {
                        ip.WaterQuantity = intValue.Value;
                        ip.ActualWaterQuantity = ip.WaterQuantity * ip.UserFactor / 100;
                        ip = await service.Save(ip);
                        if (ip != null)
                        {
                            return Json(new { });
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);

                // The base quantity uses its own conversion and the same 0 to 65535 pulse check.
                case "base-water-quantity":
                    double basewatervalue;
                    if (Double.TryParse(fieldVal, out basewatervalue)) {
                        model.BaseWaterQuantity = basewatervalue;
                        double baseWaterQuantity = await model.GetIPBaseWaterQuantity();
                        pulses = model.GetPulses(baseWaterQuantity);
                        if (pulses >= 0 && pulses <= 65535) {
                            ip.BaseQuantity = baseWaterQuantity;
                            ip = await service.Save(ip);
                            if (ip != null) {
                                model.BaseWaterQuantity = await model.GetBaseWaterQuantity(ip);
                                return Json(new { });
                            }
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);
                    
                // Time-based base amount, with the same range as water-time.
                case "base-water-time":
                    intValue = SYTAREX.Common.Utilities.ParseDuration(fieldVal);
                    if (intValue != null && intValue >= 0 && intValue <= 655350)
                    {
                        ip.BaseQuantity = intValue.Value;
                        ip = await service.Save(ip);
                        if (ip != null)
                        {
                            return Json(new { });
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);

                // Post-fertilization water is converted and checked the same way as the other
                // quantities.
                case "post-fert-quantity":
                    double postfwatervalue;
                    if (Double.TryParse(fieldVal, out postfwatervalue)) {
                        model.PostFertWaterQuantity = postfwatervalue;
                        double postFertWaterQuantity = await model.GetIPPostFertWaterQuantity();
                        pulses = model.GetPulses(postFertWaterQuantity);
                        if (pulses >= 0 && pulses <= 65535) {
                            ip.PostFert = postFertWaterQuantity;
                            ip = await service.Save(ip);
                            if (ip != null) {
                                model.PostFertWaterQuantity = await model.GetPostFertWaterQuantity(ip);
                                return Json(new { });
                            }
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);

                case "post-fert-time":
                    intValue = SYTAREX.Common.Utilities.ParseDuration(fieldVal);
                    if (intValue != null && intValue >= 0 && intValue <= 655350)
                    {
                        ip.PostFert = intValue.Value;
                        ip = await service.Save(ip);
                        if (ip != null)
                        {
                            return Json(new { });
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);

                // Remaining water reuses the water-quantity conversion through
                // model.WaterQuantity, and its sample time is set to the current UTC time.
                case "remaining-water-quantity":
                    double remainwatervalue;
                    if (Double.TryParse(fieldVal, out remainwatervalue)) {
                        model.WaterQuantity = remainwatervalue;
                        double remainingWaterQuantity = await model.GetIPWaterQuantity();
                        pulses = model.GetPulses(remainingWaterQuantity);
                        if (pulses >= 0 && pulses <= 65535) {
                            ip.RemainingWater = remainingWaterQuantity;
                            ip.LastRemainWaterSampleTime = DateTime.UtcNow;
                            ip = await service.Save(ip);
                            if (ip != null) {
                                model.RemainingWaterQuantity = await model.GetRemainingWaterQuantity(ip);
                                return Json(new { });
                            }
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);
                    
                case "remaining-water-time":
                    intValue = SYTAREX.Common.Utilities.ParseDuration(fieldVal);
                    if (intValue != null && intValue >= 0 && intValue <= 655350)
                    {
                        ip.RemainingWater = intValue.Value;
                        ip.LastRemainWaterSampleTime = DateTime.UtcNow;
                        ip = await service.Save(ip);
                        if (ip != null)
                        {
                            return Json(new { });
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);

                // Water debt is converted the same way, through model.WaterQuantity.
                case "debt-water-quantity":
                    double watervalue2;
                    if (Double.TryParse(fieldVal, out watervalue2)) {
                        model.WaterQuantity = watervalue2;
                        double debtWaterQuantity = await model.GetIPWaterQuantity();
                        pulses = model.GetPulses(debtWaterQuantity);
                        if (pulses >= 0 && pulses <= 65535) {
                            ip.WaterDebt = debtWaterQuantity;
                            ip = await service.Save(ip);
                            if (ip != null) {
                                model.WaterDebtQuantity = await model.GetDebtWaterQuantity(ip);
                                return Json(new { });
                            }
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);

                case "debt-water-time":
                    intValue = SYTAREX.Common.Utilities.ParseDuration(fieldVal);
                    if (intValue != null && intValue >= 0 && intValue <= 655350)
                    {
                        ip.WaterDebt = intValue.Value;
                        ip = await service.Save(ip);
                        if (ip != null)
                        {
                            return Json(new { });
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);

                // The control type may be 0 to 3.
                case "control-type":
                    byte controlType;
                    if (Byte.TryParse(fieldVal, out controlType) && controlType >= 0 && controlType <= 3) {
                        ip.ControlType = controlType;
                        ip = await service.Save(ip);
                        if (ip != null)
                        {
                            return Json(new { });
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);

                // Only indexes 0 and 1 are handled; any other number, or text that is not a byte,
                // gives the invalid-value error. When a change is made, all water amounts and each
                // fertilizer line's pre-fertilization water are set to zero.
                case "irrigation-base":
                    byte ibIndex;
                    if (Byte.TryParse(fieldVal, out ibIndex))
                    {
                        if (ibIndex == 0)
                        {
                            if (ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Quantity)
                            {
                                ip.IrrigationBasis = (byte)IrrigationProgram.IrrigationBasisTypes.Quantity;
                                ip.ActualWaterQuantity = 0;
                                ip.BaseQuantity = 0;
                                ip.WaterQuantity = 0;
                                ip.RemainingWater = 0;
                                ip.WaterDebt = 0;
                                if (ip.IrrigationProgramFerts != null)
                                {
                                    foreach (IrrigationProgramFert pf in ip.IrrigationProgramFerts)
                                    {
                                        pf.PreFertWater = 0;
                                        pf.RemainingPreFert = 0;
                                    }
                                }
                                ip = await service.Save(ip);
                                return Json(new { });
                            }
                            else
                            {
                                return Json(new { });
                            }
                        }
                        else if (ibIndex == 1)
                        {
                            if (ip.IrrigationBasis != (byte)IrrigationProgram.IrrigationBasisTypes.Quantity)
                            {
                                // Switching to Quantity is refused when the model has no water
                                // unit.
                                if (model.waterUnit == null) return GetErrorResult(IccDictionary.InvalidValue);
                                ip.IrrigationBasis = (byte)IrrigationProgram.IrrigationBasisTypes.Quantity;
                                ip.ActualWaterQuantity = 0;
                                ip.BaseQuantity = 0;
                                ip.WaterQuantity = 0;
                                ip.RemainingWater = 0;
                                ip.WaterDebt = 0;
                                if (ip.IrrigationProgramFerts != null)
                                {
                                    foreach (IrrigationProgramFert pf in ip.IrrigationProgramFerts)
                                    {
                                        pf.PreFertWater = 0;
                                        pf.RemainingPreFert = 0;
                                    }
                                }
                                ip = await service.Save(ip);
                                return Json(new { });
                            }
                            else
                            {
                                return Json(new { });
                            }
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);
            }

            return HttpNotFound();
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> SetFertValue(int id, string fieldName, string fieldVal)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();
            var service = new IrrigationProgram_SAL();
            var programId = await service.GetProgramIdByIrrigationProgramFertId(id);
            // An unknown line answers with a JSON message rather than an error result.
            if (programId == 0)
            {
                return Json(new { message = IccDictionary.Messages_ItemNotFound });
            }
            var ip = await service.Get(programId, true, false);
            if (ip == null)
                return GetErrorResult(IccDictionary.Messages_ItemNotFound);
            service.SpecialUserId = UserId;
            var model = await GetModel(programId);
            model.User = CurrentUser;
            if (!model.CanEdit)
            {
                return UserNotAuthorized();
            }
            // Collects field name to display value pairs for the answers that send updated text
            // back.
            Dictionary<string, string> updateList = new Dictionary<string, string>();
            var icc = new TrackableEntities.Client.ChangeTrackingCollection<IrrigationProgram>(new List<IrrigationProgram>() { ip });

            switch (fieldName) {
                case "remain-water-before-fert-quantity":
                    double newValue;
                    if (Double.TryParse(fieldVal, out newValue)) {
                        // The quantity is converted from the program's water unit to liters, then
                        // to pulse units. The pulse count must be 0 to 65535, while the liters are
                        // what gets stored. This is allowed only for quantity-based programs.
                        Unit uf = model.waterUnit;
                        var u2 = await ElreLioUtils.GetUnit(Unit.Units.Liter);
                        double volume = UnitBL.Convert(uf, u2, newValue);
                        double value = UnitBL.Convert(Unit.Units.Liter, model.WaterPulseUnit, volume);
                        if (value >= 0 && value <= 65535) {
                            foreach (IrrigationProgramFert ipf in ip.IrrigationProgramFerts)
                            {
                                if (ipf.Id == id)
                                {
                                    if (model.IrrigationBase != (byte)IrrigationProgram.IrrigationBasisTypes.Quantity)
                                    {
                                        return GetErrorResult(IccDictionary.InvalidValue);
                                    }
                                    // An unchanged value skips the save and, after the loop, ends
                                    // in the invalid-value error.
                                    if (ipf.RemainingPreFert != volume)
                                    {
                                        ipf.RemainingPreFert = volume;
                                        ip = await service.Save(ip);
                                        if (ip != null)
                                        {
                                            IrrigationProgramFertModel ipfModel = await GetFertModel(ip, id, service, CurrentUser, UtcOffset);
                                            if (ipfModel != null)
                                            {
                                                // Sends back the line model's formatted remaining
                                                // quantity.
                                                updateList.Add(fieldName, ipfModel.RemainWaterBeforeFertQuantity);
                                                return Json(updateList);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;

                case "remain-water-before-fert-time":
                    int? intValue = SYTAREX.Common.Utilities.ParseDuration(fieldVal);
                    // Time variant: allowed only when the program is not quantity-based, with
                    // values up to 6553500.
                    if (intValue != null && intValue >= 0 && intValue <= 6553500)
                    {
                        foreach (IrrigationProgramFert ipf in ip.IrrigationProgramFerts)
                        {
                            if (ipf.Id == id)
                            {
                                if (model.IrrigationBase == (byte)IrrigationProgram.IrrigationBasisTypes.Quantity)
                                {
                                    return GetErrorResult(IccDictionary.InvalidValue);
                                }
                                ipf.RemainingPreFert = intValue.Value;
                                ip = await service.Save(ip);
                                if (ip != null)
                                {
                                    IrrigationProgramFertModel ipfModel = await GetFertModel(ip, id, service, CurrentUser, UtcOffset);
                                    if (ipfModel != null)
                                    {
                                        updateList.Add(fieldName, ipfModel.RemainWaterBeforeFertTimeStr);
                                        return Json(updateList);
                                    }
                                }
                            }
                        }
                    }
                    break;

                case "water-before-fert-quantity":
                    // Pre-fertilization water uses the same conversion and checks as the remaining
                    // value above, but answers with an empty object.
                    if (Double.TryParse(fieldVal, out newValue)) {
                        Unit uf = model.waterUnit;
                        var u3 = await ElreLioUtils.GetUnit(Unit.Units.Liter);
                        double volume = UnitBL.Convert(uf, u3, newValue);                        
                        double value = UnitBL.Convert(Unit.Units.Liter, model.WaterPulseUnit, volume);
                        if (value >= 0 && value <= 65535) {
                            foreach (IrrigationProgramFert ipf in ip.IrrigationProgramFerts)
                            {
                                if (ipf.Id == id)
                                {
                                    if (model.IrrigationBase != (byte)IrrigationProgram.IrrigationBasisTypes.Quantity)
                                    {
                                        return GetErrorResult(IccDictionary.InvalidValue);
                                    }
                                    if (ipf.PreFertWater != volume)
                                    {
                                        ipf.PreFertWater = volume;
                                        ip = await service.Save(ip);
                                        if (ip != null)
                                        {
                                            IrrigationProgramFertModel ipfModel = await GetFertModel(ip, id, service, CurrentUser, UtcOffset);
                                            if (ipfModel != null)
                                            {
                                                return Json(new { });
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;

                case "water-before-fert-time":
                    intValue = SYTAREX.Common.Utilities.ParseDuration(fieldVal);
                    // Time variant of pre-fertilization water, refused for quantity-based
                    // programs.
                    if (intValue != null && intValue >= 0 && intValue <= 6553500)
                    {
                        foreach (IrrigationProgramFert ipf in ip.IrrigationProgramFerts)
                        {
                            if (ipf.Id == id)
                            {
                                if (model.IrrigationBase == (byte)IrrigationProgram.IrrigationBasisTypes.Quantity)
                                {
                                    return GetErrorResult(IccDictionary.InvalidValue);
                                }
                                ipf.PreFertWater = intValue.Value;
                                ip = await service.Save(ip);
                                if (ip != null)
                                {
                                    IrrigationProgramFertModel ipfModel = await GetFertModel(ip, id, service, CurrentUser, UtcOffset);
                                    if (ipfModel != null)
                                    {
                                        return Json(new { });
                                    }
                                }
                            }
                        }
                    }
                    break;

                case "remain-fert-quantity":
                    if (Double.TryParse(fieldVal, out newValue)) {
                        // The line model is built first because the fertilizer's own unit and
                        // pulse unit come from it; the line must use the Liter basis.
                        IrrigationProgramFertModel ipfModel = await GetFertModel(ip, id, service, CurrentUser, UtcOffset);
                        if (ipfModel == null)
                            return GetErrorResult(IccDictionary.Messages_InvalidElements);
                        Unit uf = ipfModel.FertUnit;
                        var u4 = await ElreLioUtils.GetUnit(Unit.Units.Liter);
                        double volume = UnitBL.Convert(uf, u4, newValue);
                        double value = UnitBL.Convert(Unit.Units.Liter, ipfModel.FertPulseUnit, volume);
                        
                        if (value >= 0 && value <= 65535) {
                            foreach (IrrigationProgramFert ipf in ip.IrrigationProgramFerts)
                            {
                                if (ipf.Id == id)
                                {
                                    if (ipf.FertBasis != (byte)IrrigationProgramFertBL.FertilizationBases.Liter)
                                    {
                                        return GetErrorResult(IccDictionary.InvalidValue);
                                    }
                                    if (ipf.RemainingFert != volume)
                                    {
                                        ipf.RemainingFert = volume;
                                        ip = await service.Save(ip);
                                        if (ip != null)
                                        {
                                            ipfModel = await GetFertModel(ip, id, service, CurrentUser, UtcOffset);
                                            if (ipfModel != null)
                                            {
                                                return Json(new { });
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;

                case "remain-fert-time":
                    intValue = SYTAREX.Common.Utilities.ParseDuration(fieldVal);
                    // Time-based remaining fertilizer, only for lines on the Time basis; the
                    // answer carries the formatted time.
                    if (intValue != null && intValue >= 0 && intValue <= 655350)
                    {
                        foreach (IrrigationProgramFert ipf in ip.IrrigationProgramFerts)
                        {
                            if (ipf.Id == id)
                            {
                                if (ipf.FertBasis != (byte)IrrigationProgramFertBL.FertilizationBases.Time)
                                {
                                    return GetErrorResult(IccDictionary.InvalidValue);
                                }
                                ipf.RemainingFert = intValue.Value;
                                ip = await service.Save(ip);
                                if (ip != null)
                                {
                                    IrrigationProgramFertModel ipfModel = await GetFertModel(ip, id, service, CurrentUser, UtcOffset);
                                    if (ipfModel != null)
                                    {
                                        updateList.Add(fieldName, ipfModel.RemainFertTimeStr);
                                        return Json(updateList);
                                    }
                                }
                            }
                        }
                    }
                    break;

                case "fert-quantity":
                case "fert-unit-quantity":
                    double fNewValue;
                    if (Double.TryParse(fieldVal, out fNewValue)) {
                        IrrigationProgramFertModel ipfModel = await GetFertModel(ip, id, service, CurrentUser, UtcOffset);
                        if (ipfModel == null)
                            return GetErrorResult(IccDictionary.Messages_InvalidElements);
                        // Fertilizer amounts cannot be changed while the line's pump is not in the
                        // Run pause state.
                        if (ipfModel.FertPump != null && ipfModel.FertPump.PauseStatus != FertPumpBL.PauseStates.Run)
                        {
                            return GetErrorResult(IccDictionary.FertPump_StopFertilizing);
                        }

                        double value;
                        // fert-unit-quantity counts fertilizer-type units, converted with
                        // LitersInFertTypeUnit: 3 units of 20 liters give 60. fert-quantity is
                        // converted from the fertilizer unit to liters. Here the 0 to 65535 check
                        // applies to liters, not pulses.
                        if (fieldName == "fert-unit-quantity")
                        {
                            value = fNewValue * ipfModel.LitersInFertTypeUnit;
                        }
                        else
                        {
                            Unit uf = ipfModel.FertUnit;
                            var u5 = await ElreLioUtils.GetUnit(Unit.Units.Liter);
                            value = UnitBL.Convert(uf, u5, fNewValue);
                        }

                        if (value >= 0 && value <= 65535) {
                            foreach (IrrigationProgramFert ipf in ip.IrrigationProgramFerts)
                            {
                                if (ipf.Id == id)
                                {
                                    if (ipf.FertBasis != (byte)IrrigationProgramFertBL.FertilizationBases.Liter)
                                    {
                                        // A wrong basis here answers with a JSON message instead
                                        // of an error result.
                                        return Json(new { message = IccDictionary.InvalidValue });
                                    }
                                    if (ipf.FertQuantity != value)
                                    {
                                        ipf.FertQuantity = value;
                                        // The new amount is validated before saving against the
                                        // program's meter, the pump's meter, the pump and a map of
                                        // digital outputs by id. The map is built with
                                        // Dictionary.Add, so a repeated output id would throw.
                                        ValidationIrrigationFert valid = new ValidationIrrigationFert();
                                        await valid.SetModel(ipf, true);
                                        Dictionary<int, SYTAREX.Service.Interfaces.DataEntities.DigitalOutputLookupData> valvesMap = new Dictionary<int, SYTAREX.Service.Interfaces.DataEntities.DigitalOutputLookupData>();
                                        foreach (var v in service.DOsLookup)
                                        {
                                            valvesMap.Add(v.Id, v);
                                        }
                                        var meter = service.Meter_Lookup.Where(m => m.Id == model.MeterElement.Id).FirstOrDefault();
                                        var fertPumpL = service.FertPump_Lookup.Where(fp => fp.Id == ipf.FertPumpId).FirstOrDefault();
                                        if (fertPumpL == null)
                                        {
                                            return GetErrorResult(IccDictionary.Messages_ItemNotFound);
                                        }
                                        var fertMeter = service.Meter_Lookup.Where(m => m.Id == fertPumpL.MeterID).FirstOrDefault();
                                        valid.CheckValidity(ipf, meter, fertMeter, fertPumpL, valvesMap);
                                        if (!valid.IsValid)
                                        {
                                            return GetErrorResult(IccDictionary.InvalidValue);
                                        }
                                        
                                        ip = await service.Save(ip);
                                        if (ip != null)
                                        {
                                            ipfModel = await GetFertModel(ip, id, service, CurrentUser, UtcOffset);
                                            if (ipfModel != null)
                                            {
                                                // Both values are returned so the page can refresh
                                                // the liter field and the unit field together.
                                                updateList.Add("fert-quantity", ipfModel.FertQuantity);
                                                updateList.Add("fert-unit-quantity", ipfModel.FertUnitQuantity);
                                                return Json(updateList);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;

                case "fert-time":
                    intValue = SYTAREX.Common.Utilities.ParseDuration(fieldVal);
                    // Time-based fertilizer amount, only on the Time basis, stored in
                    // FertQuantity.
                    if (intValue != null && intValue >= 0 && intValue <= 655350)
                    {
                        foreach (IrrigationProgramFert ipf in ip.IrrigationProgramFerts)
                        {
                            if (ipf.Id == id)
                            {
                                if (ipf.FertBasis != (byte)IrrigationProgramFertBL.FertilizationBases.Time)
                                {
                                    return GetErrorResult(IccDictionary.InvalidValue);
                                }
                                ipf.FertQuantity = intValue.Value;
                                ip = await service.Save(ip);
                                if (ip != null)
                                {
                                    IrrigationProgramFertModel ipfModel = await GetFertModel(ip, id, service, CurrentUser, UtcOffset);
                                    if (ipfModel != null)
                                    {
                                        return Json(new { });
                                    }
                                }
                            }
                        }
                    }
                    break;
                // 0 switches the line to the Time basis and 1 to Liter. A real switch clears the
                // quantity, debt and remaining amount, while asking for the current basis just
                // answers success.
                case "fert-base":
                    int fertBaseIndex = 0;
                    if (int.TryParse(fieldVal, out fertBaseIndex))
                    {
                        foreach (IrrigationProgramFert ipf in ip.IrrigationProgramFerts)
                        {
                            if (ipf.Id == id)
                            {
                                if (fertBaseIndex == 0)
                                {
                                    if (ipf.FertBasis == (byte)IrrigationProgramFertBL.FertilizationBases.Liter)
                                    {
                                        ipf.FertBasis = (byte)IrrigationProgramFertBL.FertilizationBases.Time;
                                        ipf.FertQuantity = 0;
                                        ipf.FertDebt = 0;
                                        ipf.RemainingFert = 0;
                                        ip = await service.Save(ip);
                                        if (ip != null)
                                        {
                                            await GetFertModel(ip, id, service, CurrentUser, UtcOffset);
                                            return Json(new { });
                                        }
                                    }
                                    return Json(new { });
                                }
                                else if (fertBaseIndex == 1)
                                {
                                    if (ipf.FertBasis != (byte)IrrigationProgramFertBL.FertilizationBases.Liter)
                                    {
                                        ipf.FertBasis = (byte)IrrigationProgramFertBL.FertilizationBases.Liter;
                                        ipf.FertQuantity = 0;
                                        ipf.FertDebt = 0;
                                        ipf.RemainingFert = 0;
                                        ip = await service.Save(ip);
                                        if (ip != null)
                                        {
                                            await GetFertModel(ip, id, service, CurrentUser, UtcOffset);
                                            return Json(new { });
                                        }
                                    }
                                    return Json(new { });
                                }
                            }
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);

                // 1 sets Absolute and saves even when the line is already Absolute; 2 sets
                // Proportional only when it differs. Other numbers give the invalid-value error.
                case "fert-type":
                    int fertTypeIndex = 1;
                    if (int.TryParse(fieldVal, out fertTypeIndex))
                    {
                        foreach (IrrigationProgramFert ipf in ip.IrrigationProgramFerts)
                        {
                            if (ipf.Id == id)
                            {
                                if (fertTypeIndex == 1)
                                {
                                    ipf.FertType = (byte)IrrigationProgram.FertTypes.Absolute;
                                    ip = await service.Save(ip);
                                    if (ip != null)
                                    {
                                        await GetFertModel(ip, id, service, CurrentUser, UtcOffset);
                                        return Json(new { });
                                    }
                                    else return Json(new { });
                                }
                                else if (fertTypeIndex == 2)
                                {
                                    if (ipf.FertType != (byte)IrrigationProgram.FertTypes.Proportional)
                                    {
                                        ipf.FertType = (byte)IrrigationProgram.FertTypes.Proportional;
                                        ip = await service.Save(ip);
                                        if (ip != null)
                                        {
                                            await GetFertModel(ip, id, service, CurrentUser, UtcOffset);
                                            return Json(new { });
                                        }
                                    }
                                    return Json(new { });
                                }
                            }
                        }
                    }
                    return GetErrorResult(IccDictionary.InvalidValue);            
            }

            return GetErrorResult(IccDictionary.InvalidValue);
        }
        
        /// <summary>
        /// Start irrigation Now
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> IrrigateNow(int id)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            // Authorization is checked on a model built from the program itself, before any
            // command is sent.
            if (!await CheckOperateAuthorization(CurrentUser, id))
                return UserNotAuthorized();

            var service = new IrrigationProgram_SAL();
            service.SpecialUserId = UserId;
            await service.Irrigate(id, IrrigationGroup.IrrigationCommandType.IrrigateNow);
            // Errors are read from the service after the call; when there are none, the response
            // body is empty.
            var result = ServiceError(service);
            if (result != null)
                return result;
            else return new EmptyResult();
        }

        /// <summary>
        /// Start irrigation Today
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> IrrigateToday(int programId)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            if (!await CheckOperateAuthorization(CurrentUser, programId))
                return UserNotAuthorized();

            var service = new IrrigationProgram_SAL();
            service.SpecialUserId = UserId;
            await service.Irrigate(programId, IrrigationGroup.IrrigationCommandType.IrrigateToday);
            var result = ServiceError(service);
            if (result != null)
                return result;
            else return new EmptyResult();
        }
        
        /// <summary>
        /// Start Debts irrigation Now
        /// </summary>
        public virtual async Task<ActionResult> IrrigateNowDebts(int id)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var service = new IrrigationProgram_SAL();
            service.SpecialUserId = UserId;

            // Shows the debt-irrigation view for the whole group of the given program, listing its
            // programs by IndexInGroup with full models; a program without a group gets null.
            var model = await GetModel(id);
            if (model.GroupId == 0)
            {
                return null;
            }
            model.User = CurrentUser;
            if (!model.CanOperate)
            {
                return GetErrorResult(IccDictionary.NoAuthorityForTheOperation);
            }

            var programs = await service.Get(null, new List<int>() { model.GroupId }, null, false);
            var models = new List<IrrigationProgramModel>();
            foreach (IrrigationProgram p in programs.OrderBy(prg => prg.IndexInGroup))
            {
                var m = await GetModel(p, service, CurrentUser, UtcOffset);
                m.User = CurrentUser;
                models.Add(m);
            }

            ViewBag.PageName = "irrigationprogram-irrigatenowdebts";
            ViewBag.PageTitle = "Irrigate Now Debts";
            ViewBag.IrrigateType = IrrigationGroup.IrrigationCommandType.IrrigateNowDebts.ToString();
            ViewBag.CurrentURL = Request.RawUrl;
            // The same view is rendered with a lighter layout for AJAX requests and a full layout
            // otherwise.
            if (Request.IsAjaxRequest())
                return View("IrrigateDebts", "detailsLayout", models);
            else return View("IrrigateDebts", "detailsFullLayout", models);
        }
        
        /// <summary>
        /// Start Debts irrigation
        /// </summary>
        public virtual async Task<ActionResult> IrrigateTodayDebts(int id)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var service = new IrrigationProgram_SAL();
            service.SpecialUserId = UserId;

            // Builds the same group list as IrrigateNowDebts; the view receives the today-debts
            // command name.
            var model = await GetModel(id);
            if (model.GroupId == 0)
            {
                return null;
            }
            var programs = await service.Get(null, new List<int>() { model.GroupId }, null, false);
            var models = new List<IrrigationProgramModel>();
            foreach (IrrigationProgram p in programs.OrderBy(prg => prg.IndexInGroup))
            {
                var m = await GetModel(p, service, CurrentUser, UtcOffset);
                m.User = CurrentUser;
                models.Add(m);
            }

            ViewBag.PageName = "irrigationprogram-irrigatetodaydebts";
            ViewBag.PageTitle = "Irrigate Today Debts";
            ViewBag.IrrigateType = IrrigationGroup.IrrigationCommandType.IrrigateTodayDebts.ToString();
            ViewBag.CurrentURL = Request.RawUrl;
            if (Request.IsAjaxRequest())
                return View("IrrigateDebts", "detailsLayout", models);
            else return View("IrrigateDebts", "detailsFullLayout", models);
        }

        /// <summary>
        /// Select programs Now
        /// </summary>
        public virtual async Task<ActionResult> SelectPrograms()
        {
            // This partial is served only to AJAX requests; other requests get 404.
            if (!Request.IsAjaxRequest())
                return new HttpNotFoundResult();

            if (!await LoginUser())
                return UserNotAuthenticate();

            return PartialView();
        }

        public async Task<ActionResult> GetProgramsInGroup(int programId)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();
            SYTAREX.Application.IrrigationProgram_SAL service = new SYTAREX.Application.IrrigationProgram_SAL();
            service.SpecialUserId = UserId;
            // Lists every program in the given program's group, the given one included, with its
            // Selected flag as "T" or "F"; a program without a group gives 404.
            var prg = await service.Get(programId, true, false);
            if (prg == null || prg.IrrigationGroupId == 0)
            {
                return HttpNotFound();
            }
            var programs = await service.Get(null, new List<int>() { prg.IrrigationGroupId }, null, false);
            var models = new List<ElreLio.Models.ElementLinkModel>();
            foreach (IrrigationProgram p in programs)
            {
                models.Add(new ElementLinkModel(p.Id, p.Name, String.Empty, String.Empty, String.Empty, IccEntityType.IrrigationProgram, (p.Selected ? "T" : "F"), null, null, null));
            }
            return Json(models);
        }

        /// <summary>
        /// Start majored irrigation Now
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> IrrigateNowSelected(List<int> selectedProgramIdList)
        {
            return await irrigatePrograms(selectedProgramIdList, IrrigationGroup.IrrigationCommandType.IrrigateNowSelected);
        }

        /// <summary>
        /// Start majored irrigation Now debts
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> IrrigateNowDebt(List<int> selectedProgramIdList)
        {
            return await irrigatePrograms(selectedProgramIdList, IrrigationGroup.IrrigationCommandType.IrrigateNowDebts);
        }
        
        /// <summary>
        /// Start majored irrigation Today
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> IrrigateTodaySelected(List<int> selectedProgramIdList)
        {
            return await irrigatePrograms(selectedProgramIdList, IrrigationGroup.IrrigationCommandType.IrrigateTodaySelected);
        }
        
        /// <summary>
        /// Start majored irrigation today debts
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> IrrigateTodayDebt(List<int> selectedProgramIdList)
        {
            return await irrigatePrograms(selectedProgramIdList, IrrigationGroup.IrrigationCommandType.IrrigateTodayDebts);
        }
        
        /// <summary>
        /// Shared by the four selected and debt commands. The first id decides authorization and
        /// the group. Every program in that group is marked selected exactly when its id is in the
        /// list, all of them are saved, and then the command is sent through the first id. Ids
        /// outside the group are not marked.
        /// </summary>
        private async Task<ActionResult> irrigatePrograms(List<int> selectedProgramIdList, IrrigationGroup.IrrigationCommandType command)
        {
            // An empty or missing list answers 404 before any login check.
            if (selectedProgramIdList == null || selectedProgramIdList.Count == 0)
            {
                return HttpNotFound();
            }
            
            if (!await LoginUser())
                return UserNotAuthenticate();

            if (!await CheckOperateAuthorization(CurrentUser, selectedProgramIdList[0]))
                return UserNotAuthorized();

            var service = new IrrigationProgram_SAL();
            service.SpecialUserId = UserId;
            var prg = await service.Get(selectedProgramIdList[0], true, false);
            if (prg == null)
            {
                return HttpNotFound();
            }
            var programs = await service.Get(null, new List<int>() { prg.IrrigationGroupId }, null, false);

            // Tracking is started on the group's programs before their Selected flags change, and
            // each flag is written only when it differs.
            var icc = new TrackableEntities.Client.ChangeTrackingCollection<IrrigationProgram>(programs);
            foreach (IrrigationProgram p in programs)
            {
                if (selectedProgramIdList.Contains(p.Id))
                {
                    if (!p.Selected)
                        p.Selected = true;
                }
                else
                {
                    if (p.Selected)
                        p.Selected = false;
                }
            }
            await service.Save(programs);

            await service.Irrigate(selectedProgramIdList[0], command);
            var result = ServiceError(service);
            if (result != null)
                return result;
            return Json(new { });
        }
        
        /// <summary>
        /// Clear Program Alarm
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> ClearProgramAlarm(int programId, bool irrigateDebtsNow = false)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            if (!await CheckOperateAuthorization(CurrentUser, programId))
                return UserNotAuthorized();

            // Clears up to three alarms, in this order: the program's, when its status is an alarm
            // status; then its main line's, when the lookup shows an alarm; then those of its
            // fertilizer pumps that are in alarm. irrigateDebtsNow is passed only to the program
            // reset.
            var service = new IrrigationProgram_SAL();
            service.SpecialUserId = UserId;
            var irrigPrg = await service.GetByProgramIds(new List<int>() { programId }, true, true);
            var result = ServiceError(service);
            if (result != null)
                return result;
            // When no program has this id, AJAX callers get an error JSON and other callers get
            // 404.
            if (irrigPrg == null || irrigPrg.Count == 0)
            {
                if (Request.IsAjaxRequest())
                    return Json(new { error = true, message = "ERROR" }, JsonRequestBehavior.AllowGet);
                else return HttpNotFound("ERROR");
            }
           
            var prg = irrigPrg[0];
            if (IrrigationProgramBL.IsAlarmStatus(prg.Program_Status))
            {
                await service.ResetAlarm(programId, irrigateDebtsNow);
                result = ServiceError(service);
                if (result != null)
                    return result;
            }

            if (prg.MainLineId > 0 && (service.MainLine_Lookup != null))
            {
                var mlL = (from ml in service.MainLine_Lookup where ml != null && ml.Id == prg.MainLineId select (SYTAREX.Service.Interfaces.DataEntities.MainLineLookupData)ml).FirstOrDefault();
                if (mlL != null && mlL.Alarm > 0)
                {
                    var mlSAL = new MainLineSAL();
                    mlSAL.SpecialUserId = UserId;
                    await mlSAL.ResetAlarmMainLine(mlL.Id, null);
                    result = ServiceError(service);
                    if (result != null)
                        return result;
                }
            }

            if ((prg.IrrigationProgramFerts != null) && (prg.IrrigationProgramFerts.Count > 0) && (service.FertPump_Lookup != null))
            {
                var fertPumpIdList = new List<int>();
                // Each pump in the lookup that is in alarm and feeds one of the program's
                // fertilizer lines is added once.
                foreach (SYTAREX.Service.Interfaces.DataEntities.FertPumpLookupData fpL in service.FertPump_Lookup)
                {
                    if (fpL != null && FertPumpBL.IsAlarm(fpL.Status))
                    {
                        foreach (IrrigationProgramFert ipf in prg.IrrigationProgramFerts)
                        {
                            if (ipf.FertPumpId == fpL.Id)
                            {
                                fertPumpIdList.Add(ipf.FertPumpId);
                                break;
                            }
                        }
                    }
                }
                if (fertPumpIdList.Count > 0)
                {
                    var fpSAL = new FertPumpSAL();
                    fpSAL.SpecialUserId = UserId;
                    await fpSAL.ResetAlarm(fertPumpIdList);
                    if (result != null)
                        return result;
                }
            }
            return new EmptyResult();
        }

        /// <summary>
        /// Suspend group irrigation Now
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SuspendGroup(int programId)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            if (!await CheckOperateAuthorization(CurrentUser, programId))
                return UserNotAuthorized();

            var service = new IrrigationProgram_SAL();
            service.SpecialUserId = UserId;
            IrrigationProgram ip = await service.Get(programId, true, false);
            if (ip == null)
            {
                return HttpNotFound();
            }
            // Suspend acts on the whole irrigation group of the program, not on the program alone.
            await service.Suspend(ip.IrrigationGroupId);
            var result = ServiceError(service);
            if (result != null)
                return result;
            else return new EmptyResult();
        }

        /// <summary>
        /// Resume group irrigation Now
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> ResumeGroup(int programId)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            if (!await CheckOperateAuthorization(CurrentUser, programId))
                return UserNotAuthorized();

            var service = new IrrigationProgram_SAL();
            service.SpecialUserId = UserId;
            IrrigationProgram ip = await service.Get(programId, true, false);
            if (ip == null)
            {
                return HttpNotFound();
            }
            // Resume likewise acts on the whole group of the given program.
            await service.Resume(ip.IrrigationGroupId);
            var result = ServiceError(service);
            if (result != null)
                return result;
            else return new EmptyResult();
        }

        /// <summary>
        /// Activate program irrigation
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> ActivateProgram(int id)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            if (!await CheckOperateAuthorization(CurrentUser, id))
                return UserNotAuthorized();

            var service = new IrrigationProgram_SAL();
            service.SpecialUserId = UserId;
            await service.Activate(id);
            var result = ServiceError(service);
            if (result != null)
                return result;
            else return new EmptyResult();
        }

        /// <summary>
        /// Check authorization to operate a program
        /// </summary>
        private async Task<bool> CheckOperateAuthorization(UserModel currentUser, int id) {
            // Builds a bare model from the program and its field unit and lets IsCanOperate
            // decide; a missing program still reaches IsCanOperate, with a null program and a null
            // field unit.
            var service = new IrrigationProgram_SAL();
            IrrigationProgram ip = await service.Get(id, true, false);
            FieldUnit fu = null;
            if (ip != null) {
                var fuService = new FieldUnitSAL();
                fu = await fuService.GetById(ip.FieldUnitId, false, false);
            }
            IrrigationProgramModel model = new IrrigationProgramModel(ip, ProjectBL.GetProject(), fu, UtcOffset);
            model.User = currentUser;
            return model.IsCanOperate(ip);
        }

        /// <summary>
        /// Deactivate program irrigation
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> DeactivateProgram(int id)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            if (!await CheckOperateAuthorization(CurrentUser, id))
                return UserNotAuthorized();

            var service = new IrrigationProgram_SAL();
            service.SpecialUserId = UserId;
            await service.DeActivate(id);
            var result = ServiceError(service);
            if (result != null)
                return result;
            else return new EmptyResult();
        }

        #endregion Actions
    }
}
