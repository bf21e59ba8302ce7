/*
 * Serves the SC communication module pages with the same flow as the local-module controller, but
 * reads IO over Ethernet. Fetch decodes status codes, builds SCCommModel objects for a domain or
 * field unit, and keeps that Task in session under its own key; GetSCComm then pages the finished
 * list as JSON. The field-unit query is specific to these modules, and entries whose InUse is
 * false are dropped. Details loads one module with its Ethernet-connected IO points and renders a
 * partial view through the shared GetModel overload. Sample triggers sampling of the owning field
 * unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using ElreLio.AppLogic;
using ElreLio.Models;

namespace ElreLio.Controllers
{
    [Authorize]
    public class SCCommController : BaseController
    {
        // GET: SCComm
        public virtual async Task<ActionResult> Index()
        {
            // Besides [Authorize], every action calls LoginUser and returns UserNotAuthenticate if
            // it fails.
            if (!await LoginUser())
                return UserNotAuthenticate();

            // Ajax callers get the partial view; direct navigation gets the full page.
            if(Request.IsAjaxRequest())
                return PartialView();

            return View();
        }

        public virtual async Task<ActionResult> Fetch(int fieldUnitId = 0, int domainId = 0, string status = "")
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            // decode filters
            var filters = new List<int>();
            // An empty status yields a single empty entry that fails TryParse, leaving filters
            // empty. For example "2,x,0" gives [3].
            var filterStrs = status.Split(',');
            foreach (var f in filterStrs)
            {
                int val = 0;
                if (int.TryParse(f, out val) && val > 0)
                {
                    // Status code 1 becomes service value 2 and code 2 becomes 3; duplicates are
                    // kept.
                    switch (val)
                    {
                        // Other positive codes are skipped, and continue advances the foreach.
                        default:
                            continue;
                        case 1:
                            filters.Add(2);
                            break;
                        case 2:
                            filters.Add(3);
                            break;
                    }
                }
            }

            // The task is captured before awaiting so the Task object itself can be saved in
            // session.
            var t = LoadSCComms(UserId, fieldUnitId, domainId, filters);

            // GetSCComm awaits the task stored under this key, so it depends on a prior Fetch in
            // the same session; each Fetch overwrites it.
            Session["SCCommsTask"] = t;
            await t;

            // Returns only 200; the rows are retrieved afterwards via GetSCComm.
            return new HttpStatusCodeResult(System.Net.HttpStatusCode.OK);
        }

        private async Task<List<SCCommModel>> LoadSCComms(int userId, int fieldUnitId, int domainId, List<int> filters)
        {
            var service = new SCCommSAL {SpecialUserId = UserId};

            List<IOModuleLocal> modules = null;
            Task<List<IOModuleLocal>> task = null;
            var externalModuleTypes = new List<int>{5}; // SCPUCOMM
            // A positive domainId takes precedence and uses the domain query; otherwise the SC
            // comm field-unit query runs, even when fieldUnitId is 0.
            if (domainId > 0)
                task = service.GetLocalModulesInDomain(domainId, true, true, IccEntityType.None, filters);
            else
                task = service.GetSCCommModulesInFieldUnit(fieldUnitId, true, true, IccEntityType.None, filters);

            modules = await task;

            var list = new List<SCCommModel>();
            foreach (var m in modules)
            {
                // Modules whose InUse is false are left out of the list, so the paged count can be
                // smaller than the service result.
                if(m.InUse == false)
                    continue;

                // Builds the lookup with an empty Name, the field unit as owner, RackIndex cast to
                // int, and the default status value when Status is null.
                var mlookup = new IOModuleLookupData
                {
                    Id = m.Id,
                    Name = string.Empty,
                    FieldUnitId = m.FieldUnitId,
                    ModuleTypeId = m.IOModuleTypeId,
                    RackIndex = (int)m.RackIndex,
                    SlotIndex = m.SlotIndex,
                    OwnerId = m.FieldUnitId,
                    Status = m.Status.GetValueOrDefault()
                };

                // Each module is awaited in turn through GetModel, so the list keeps the service's
                // order.
                var model2 = await GetModel(mlookup, service);

                // reusing user object
                model2.User = CurrentUser;
                list.Add(model2);
            }

            return list;
        }

        /// <summary>
        /// Returns null when Fetch has not stored a task in this session or when its result is
        /// null.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetSCComm(int first, int count)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var modulesTask = Session["SCCommsTask"] as Task<List<SCCommModel>>;
            if (modulesTask == null)
                return null;

            var modules = await modulesTask;
            if(modules == null)
                return null;

            // Pages with Skip/Take: first 0 and count 20 return the first twenty entries, and an
            // offset beyond the list returns an empty array.
            var record = modules.Skip(first).Take(count).Select(fp => new
            {
                Id = fp.Id,
                Name = fp.Name,
                Desc = fp.Desc,
                StatusImage = fp.StatusImage,
                StatusText = fp.StatusText
            });

           return Json(record);
        }

        // GET: SCComm
        public virtual async Task<ActionResult> Filter()
        {
            // Plain requests are redirected to Index before login is checked.
            if (!Request.IsAjaxRequest())
            {
                return RedirectToAction("Index");
            }

            if (!await LoginUser())
                return UserNotAuthenticate();

            return View();
        }


        /// <summary>
        /// Resolves a single module through GetByIds and returns null if it is not found. The IO
        /// lists are left null for BuildIO.
        /// </summary>
        internal async Task<SCCommModel> GetModel(int id)
        {
            var service = new SCCommSAL {SpecialUserId = UserId};
            var lm = (await service.GetByIds(new List<int>{id}, true, true)).FirstOrDefault();
            if (lm == null)
                return null;

            var module = new IOModuleLookupData
            {
                Id = lm.Id,
                Name = string.Empty,
                FieldUnitId = lm.FieldUnitId,
                ModuleTypeId = lm.IOModuleTypeId,
                RackIndex = (int)lm.RackIndex,
                SlotIndex = lm.SlotIndex,
                OwnerId = lm.FieldUnitId,
                Status = lm.Status.GetValueOrDefault()
            };

            return await GetModel(module, service);
        }

        /// <summary>
        /// Every path that builds an SCCommModel goes through here; a null module returns null.
        /// </summary>
        internal async Task<SCCommModel> GetModel(IOModuleLookupData module, SCCommSAL service, List<DI> dis = null, List<MeterDI> meters = null,
            List<SensorDI> sensors = null, List<DOValve> valves = null, List<AI> ais = null, List<AO> aos = null)
        {
            if (module == null)
                return null;

            // Fetches the field unit by the module's FieldUnitId for the model constructor,
            // together with UtcOffset.
            var fu = await ElreLioUtils.GetFieldUnit(module.FieldUnitId);


            var model = new SCCommModel(module, fu, UtcOffset);

            // reusing user object
            model.User = CurrentUser;

            // PrepareAllData and BuildIO run only after the awaited cache preparation has
            // finished.
            await ElreLioUtils.PrepareCacheData();
            model.PrepareAllData(module);

            // convert IO with data
            // note: data always is sampled form local module (fetched in service.sample method)
            model.BuildIO(module, ais, aos, dis, meters, sensors, valves);

            return model;
        }
        

        // GET: SCComm/Details/5
        public virtual async Task<ActionResult> Details(int id, int noclps = -1)
        {
            // Without Ajax, the request is sent to the home page instead of rendering the partial.
            if (!Request.IsAjaxRequest())
            {
                return RedirectToAction("Index", "Home");
            }

            if (!await LoginUser())
                return UserNotAuthenticate();

            var service = new SCCommSAL {SpecialUserId = UserId};
            var lm = await service.Get(id);
            // An unknown id results in a 404 with the id in the message.
            if (lm == null)
                return HttpNotFound(string.Format("No data for id={0}", id));

            // get ios
            var dis = await new DigitalInputSAL().GetByModuleId(lm.Id, IOPhysicalConnectionType.Ethernet);
            // Meters, sensors, valves and analog IO are loaded one after another like the digital
            // inputs, each limited to Ethernet connections.
            var meters = await new MeterDI_SAL().GetByModuleId(lm.Id, IOPhysicalConnectionType.Ethernet);
            var sensors = await new SensorDI_SAL().GetByModuleId(lm.Id, IOPhysicalConnectionType.Ethernet);
            var valves = await new DOValveSAL().GetByModuleId(lm.Id, IOPhysicalConnectionType.Ethernet);
            var ais = await new AnalogInputSAL().GetByModuleId(lm.Id, IOPhysicalConnectionType.Ethernet);
            var aos = await new AnalogOutputSAL().GetByModuleId(lm.Id, IOPhysicalConnectionType.Ethernet);

            // This lookup adds LastSample and LastUpdate, which the list and single-id paths leave
            // unset.
            var module = new IOModuleLookupData
            {
                Id = lm.Id,
                Name = string.Empty,
                FieldUnitId = lm.FieldUnitId,
                ModuleTypeId = lm.IOModuleTypeId,
                RackIndex = (int)lm.RackIndex,
                SlotIndex = lm.SlotIndex,
                OwnerId = lm.FieldUnitId,
                Status = lm.Status.GetValueOrDefault(),
                LastSample = lm.LastSample,
                LastUpdate = lm.LastUpdate,
            };

            var model = await GetModel(module, service, dis, meters, sensors, valves, ais, aos);

            if (model == null)
                return HttpNotFound(string.Format("No data for id={0}", id));

            // noclps, -1 when omitted, reaches the view through ViewBag.
            ViewBag.noclps = noclps;
            

            return PartialView(model);
        }

        public virtual async Task<ActionResult> Sample(int id)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            // ScorpioSAL looks the module up with a false second argument and then samples its
            // field unit as a whole.
            var service = new ScorpioSAL() {SpecialUserId = UserId};
            var lmodule = await service.Get(id, false);
            // Both a lookup miss and a failed sample return {error: true}; otherwise {error:
            // false}.
            if (lmodule == null)
                return Json(new { error = true });

            var ok = await service.Sample(lmodule.FieldUnitId);
            if (!ok)
                return Json(new { error = true });

            return Json(new { error = false});
        }
    }
}
