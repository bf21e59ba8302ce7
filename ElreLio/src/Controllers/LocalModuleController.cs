/*
 * Serves the local-module pages. Fetch decodes a status filter, builds LocalModuleModel objects
 * for a domain or field unit, and stores that Task in session state; GetLocalModules then pages
 * through the same result as JSON. Details loads one module with its directly connected digital,
 * meter, sensor, valve, analog input and analog output points, and renders a partial view. Sample
 * asks the service to sample the module's field unit. The list, single-id and detail paths all
 * build their models through the GetModel overload that takes an IOModuleLookupData.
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
    public class LocalModuleController : BaseController
    {
        // GET: LocalModule
        public virtual async Task<ActionResult> Index()
        {
            // On top of the [Authorize] attribute, each action runs LoginUser from the base
            // controller and returns UserNotAuthenticate when it fails.
            if (!await LoginUser())
                return UserNotAuthenticate();

            // Ajax requests get only the partial view so it can be placed into an existing page;
            // other requests get the full view.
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
            // An empty status splits into one empty string, which fails TryParse, so no filter is
            // added. For example "1,2,7" gives [2, 3], because 7 and any non-numeric or
            // non-positive entries add nothing.
            var filterStrs = status.Split(',');
            foreach (var f in filterStrs)
            {
                int val = 0;
                if (int.TryParse(f, out val) && val > 0)
                {
                    // Maps client status codes to service values: 1 becomes 2 and 2 becomes 3.
                    // Repeats are kept, so "1,1" gives [2, 2].
                    switch (val)
                    {
                        // Any other positive value lands here, and continue moves on to the next
                        // entry of the foreach.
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

            // The load is started without awaiting so that the same Task object can be put in
            // session before it finishes.
            var t = LoadLocalModules(UserId, fieldUnitId, domainId, filters);

            // GetLocalModules reads this key and awaits the stored task, so Fetch must run earlier
            // in the same session. A later Fetch replaces the earlier result.
            Session["LocalModulesTask"] = t;
            await t;

            // Only a status code goes back; the loaded rows are read afterwards through
            // GetLocalModules.
            return new HttpStatusCodeResult(System.Net.HttpStatusCode.OK);
        }

        private async Task<List<LocalModuleModel>> LoadLocalModules(int userId, int fieldUnitId, int domainId, List<int> filters)
        {
            
            var service = new LocalModuleSAL {SpecialUserId = UserId};

            List<IOModuleLocal> modules = null;
            Task<List<IOModuleLocal>> task = null;
            var externalModuleTypes = new List<int>{5}; // SCPUCOMM
            // A positive domainId takes precedence. fieldUnitId is used only when domainId is zero
            // or negative, so with both at their default of 0 the field-unit query runs with id 0.
            if (domainId > 0)
                task = service.GetLocalModulesInDomain(domainId, true, true, IccEntityType.None, filters);
            else
                task = service.GetLocalModulesInFieldUnit(fieldUnitId, true, true, IccEntityType.None, filters);
            
            modules = await task;

            var list = new List<LocalModuleModel>();
            foreach (var m in modules)
            {
                // The lookup record leaves Name empty, uses the field unit as owner, casts
                // RackIndex to int, and uses the default status value when the module has none.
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

                // Modules are converted one after another, each awaiting its field unit and cache
                // work inside GetModel, so the list keeps the order the service returned.
                var model2 = await GetModel(mlookup, service);

                // reusing user object
                model2.User = CurrentUser;
                list.Add(model2);
            }

            return list;
        }

        /// <summary>
        /// Pages the result stored by Fetch. Returns null when no task is in session or the task's
        /// result is null.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetLocalModules(int first, int count)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var modulesTask = Session["LocalModulesTask"] as Task<List<LocalModuleModel>>;
            if (modulesTask == null)
                return null;

            var modules = await modulesTask;
            if(modules == null)
                return null;

            // Skip/Take picks the page: first 10 and count 5 return items 10 through 14, and a
            // first past the end gives an empty array. Only these five fields are serialized.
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

        // GET: LocalModule
        public virtual async Task<ActionResult> Filter()
        {
            // Non-Ajax requests are redirected to Index before the login check runs.
            if (!Request.IsAjaxRequest())
            {
                return RedirectToAction("Index");
            }

            if (!await LoginUser())
                return UserNotAuthenticate();

            return View();
        }


        /// <summary>
        /// Looks up a single module through GetByIds and returns null when none matches. No IO
        /// lists are passed, so BuildIO receives null for every kind.
        /// </summary>
        internal async Task<LocalModuleModel> GetModel(int id)
        {
            var service = new LocalModuleSAL {SpecialUserId = UserId};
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
        /// The optional IO lists default to null and go straight to BuildIO; only a null module
        /// makes this return null.
        /// </summary>
        internal async Task<LocalModuleModel> GetModel(IOModuleLookupData module, LocalModuleSAL service, List<DI> dis = null, List<MeterDI> meters = null,
            List<SensorDI> sensors = null, List<DOValve> valves = null, List<AI> ais = null, List<AO> aos = null)
        {
            if (module == null)
                return null;

            // The field unit is resolved from the module's FieldUnitId and passed, with UtcOffset,
            // to the model constructor.
            var fu = await ElreLioUtils.GetFieldUnit(module.FieldUnitId);


            var model = new LocalModuleModel(module, fu, UtcOffset);

            // reusing user object
            model.User = CurrentUser;

            // Cache preparation is awaited first, so PrepareAllData starts only after it
            // completes, and BuildIO then runs on the prepared model.
            await ElreLioUtils.PrepareCacheData();
            model.PrepareAllData(module);

            // convert IO with data
            // note: data always is sampled form local module (fetched in service.sample method)
            model.BuildIO(module, ais, aos, dis, meters, sensors, valves);

            return model;
        }
        

        // GET: LocalModule/Details/5
        public virtual async Task<ActionResult> Details(int id, int noclps = -1)
        {
            // Details is served only as an Ajax partial; plain requests are sent to the home page.
            if (!Request.IsAjaxRequest())
            {
                return RedirectToAction("Index", "Home");
            }

            if (!await LoginUser())
                return UserNotAuthenticate();

            var service = new LocalModuleSAL {SpecialUserId = UserId};
            var lm = await service.Get(id);
            // A missing module gives a 404 whose message carries the requested id.
            if (lm == null)
                return HttpNotFound(string.Format("No data for id={0}", id));

            // get ios
            var dis = await new DigitalInputSAL().GetByModuleId(lm.Id, IOPhysicalConnectionType.Direct);
            // Like the digital inputs, meters, sensors, valves and analog IO are fetched one after
            // another, each limited to Direct physical connections.
            var meters = await new MeterDI_SAL().GetByModuleId(lm.Id, IOPhysicalConnectionType.Direct);
            var sensors = await new SensorDI_SAL().GetByModuleId(lm.Id, IOPhysicalConnectionType.Direct);
            var valves = await new DOValveSAL().GetByModuleId(lm.Id, IOPhysicalConnectionType.Direct);
            var ais = await new AnalogInputSAL().GetByModuleId(lm.Id, IOPhysicalConnectionType.Direct);
            var aos = await new AnalogOutputSAL().GetByModuleId(lm.Id, IOPhysicalConnectionType.Direct);

            // Unlike the list and single-id paths, this lookup also carries LastSample and
            // LastUpdate into the model.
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

            // noclps defaults to -1 and is handed to the view through ViewBag.
            ViewBag.noclps = noclps;
            

            return PartialView(model);
        }

        public virtual async Task<ActionResult> Sample(int id)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            // Sampling goes through ScorpioSAL: it finds the module with a false second argument,
            // then samples the whole field unit that owns it.
            var service = new ScorpioSAL() {SpecialUserId = UserId};
            var lmodule = await service.Get(id, false);
            // A missing module and a failed sample both answer {error: true}; success answers
            // {error: false}.
            if (lmodule == null)
                return Json(new { error = true });

            var ok = await service.Sample(lmodule.FieldUnitId);
            if (!ok)
                return Json(new { error = true });

            return Json(new { error = false});
        }
    }
}
