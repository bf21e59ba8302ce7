using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web.Mvc;
using ElreLio.AppLogic;
using ElreLio.Models;
using TrackableEntities.Client;

namespace ElreLio.Controllers
{
    using SYTAREX.Application;
    using SYTAREX.Domain;

    /// <summary>
    /// Works the same way as ExternalFlagController, but for Scorpio records of type 1, shown as
    /// Velvetro modules.
    /// </summary>
    [Authorize]
    public class VelvetroController : BaseController
    {
        public virtual async Task<ActionResult> Index()
        {
            // Redirect if user is not authenticated
            if (!await LoginUser()) return UserNotAuthenticate();

            // Return view
            if (Request.IsAjaxRequest()) return PartialView();
            return View();
        }

        public virtual async Task<ActionResult> Fetch(int fieldUnitId = 0, int domainId = 0, string status = "")
        {
            // Redirect if user is not authenticated
            if (!await LoginUser()) return UserNotAuthenticate();

            // Convert filters from status
            var filters = new List<int>();
            // An empty status string gives one empty entry, which is ignored.
            foreach (var s in status.Split(','))
            {
                int n = 0;
                if (int.TryParse(s, out n) && n > 0)
                {
                    // The status codes are shifted for Scorpio filters: On (1) becomes 2 and Off
                    // (2) becomes 3. Other values are dropped.
                    switch (n)
                    {
                        case 1:
                            // On
                            filters.Add(2);
                            break;
                        case 2:
                            // Off
                            filters.Add(3);
                            break;
                        default:
                            // Do nothing
                            break;
                    }
                }
            }

            // Fetch data
            var task = LoadIntracs(UserId, fieldUnitId, domainId, filters);

            // Keep reference
            Session["IntracsTask"] = task;

            // Wait while the task is running
            await task;

            // Return
            return new HttpStatusCodeResult(HttpStatusCode.OK);
        }

        /// <summary>
        /// A positive domainId takes priority over fieldUnitId. The field unit query is recursive
        /// and returns only enabled, visible modules.
        /// </summary>
        private async Task<List<VelvetroModel>> LoadIntracs(int userId, int fieldUnitId, int domainId, List<int> filters)
        {
            var scorpioSAL = new ScorpioSAL { SpecialUserId = UserId };

            // Fetch data
            List<Scorpio> scorpios = null;
            Task<List<Scorpio>> task = null;
            var filter1 = new List<int>() { 1 };
            if (domainId > 0)
            {
                task = scorpioSAL.GetByDomainId(domainId, true, true, IccEntityType.None, filters);
            }
            else
            {
                task = scorpioSAL.GetByFieldUnitId(fieldUnitId, true, true, false, IccEntityType.None, filters);
            }
            scorpios = await task;

            // Build models
            var models = new List<VelvetroModel>();
            // Builds the models one after another, awaiting each before the next. Each one fetches
            // its field unit and shared data, so the cost grows with the list.
            foreach (var s in scorpios)
            {
                var model = await GetModel(s, scorpioSAL);

                model.User = this.CurrentUser;
                models.Add(model);
            }

            return models;
        }

        /// <summary>
        /// Pages through the task stored by Fetch. For example, first=0 and count=25 returns the
        /// first 25 models.
        /// </summary>
        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetIntracs(int first, int count)
        {
            // Redirect if user is not authenticated
            if (!await LoginUser()) return UserNotAuthenticate();

            // Get session data
            var intracsTask = Session["IntracsTask"] as Task<List<VelvetroModel>>;
            // A missing session entry makes the cast give null, so nothing is awaited.
            if (intracsTask == null) return null;
            var results = await intracsTask;
            if (results == null) return null;

            // Project into a new structure with client required values (image and text)
            var spraysAddeds = results.Skip(first).Take(count).Select(ml => new
            {
                Id = ml.Id,
                Name = ml.Name,
                Desc = ml.Desc,
                StatusImage = ml.StatusImage,
                StatusText = ml.StatusText
            });

            // Return Json result
            return Json(spraysAddeds);
        }

        public virtual async Task<ActionResult> Filter()
        {
            // Redirect if not ajax request
            if (!Request.IsAjaxRequest()) return RedirectToAction("Index");

            // Redirect if user is not authenticated
            if (!await LoginUser()) return UserNotAuthenticate();

            // Show view
            return View();
        }

        /// <summary>
        /// Build model for scorpio of type Velvetro.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        internal async Task<VelvetroModel> GetModel(int id)
        {
            // Fetch data
            var service = new ScorpioSAL { SpecialUserId = UserId };
            // Returns null when the id is not found, or when the record is disabled or hidden.
            var scorpio = (await service.GetByIds(new List<int> { id }, true, true, false)).FirstOrDefault();
            if (scorpio == null) return null;

            // Build model
            return await GetModel(scorpio, service, null, null, null, null, null, null);
        }

        /// <summary>
        /// Build a model from scorpio of type Velvetro. Only build model for non null object passed as parameter so to speed up.
        /// </summary>
        /// <param name="scorpio">Scorpio (or EF) data required only.</param>
        /// <param name="service">Required service to fetch data, if data is null</param>
        /// <param name="dis">Digital Input (IOs) for type Alarm, Switch and Pulse (integrator).</param>
        /// <param name="meters">Flow Rate digital input (IOs).</param>
        /// <param name="sensors">Sensor digital input (IOs).</param>
        /// <param name="valves">Control Valve digital output (IOs).</param>
        /// <param name="ais">Analog Input <see cref="AI"/> (IOs) used for differential pressure.</param>
        /// <param name="aos">Analog Output IOs (AO) for control module. May be null.</param>
        internal async Task<VelvetroModel> GetModel(Scorpio scorpio, ScorpioSAL service, List<DI> dis = null, List<MeterDI> meters = null, List<SensorDI> sensors = null, List<DOValve> valves = null, List<AI> ais = null, List<AO> aos = null)
        {
            // Null lists for the I/O types are passed to BuildIO unchanged.
            if (scorpio == null) return null;

            FieldUnit fieldUnit = await ElreLioUtils.GetFieldUnit(scorpio.FieldUnitId);
            var model = new VelvetroModel(scorpio, fieldUnit, UtcOffset);

            model.User = this.CurrentUser;

            // The shared cache data is prepared before PrepareAllData and BuildIO, which run after
            // it.
            await ElreLioUtils.PrepareCacheData();

            // Fetch common data
            await model.PrepareAllData(scorpio);

            model.BuildIO(scorpio, ais, aos, dis, meters, sensors, valves);


            return model;
        }

        public virtual async Task<ActionResult> Details(int id, int noclps = -1)
        {
            // Redirect if not ajax request
            if (!Request.IsAjaxRequest()) return RedirectToAction("Index", "Home");

            // Redirect if user is not authenticated
            if (!await LoginUser()) return UserNotAuthenticate();

            // Fetch data
            var service = new ScorpioSAL { SpecialUserId = UserId };
            // Details reads the module without the enabled or visible filters that GetModel(int)
            // applies.
            var scorpio = await service.Get(id);
            if (scorpio == null) return HttpNotFound(string.Format("No data for id={0}", id));

            // Fetch IO
            var dis = await new DigitalInputSAL().GetByModuleId(scorpio.Id, IOPhysicalConnectionType.Inside);
            var meters = await new MeterDI_SAL().GetByModuleId(scorpio.Id, IOPhysicalConnectionType.Inside);
            var sensors = await new SensorDI_SAL().GetByModuleId(scorpio.Id, IOPhysicalConnectionType.Inside);
            var dos = await new DOValveSAL().GetByModuleId(scorpio.Id, IOPhysicalConnectionType.Inside);
            var ais = await new AnalogInputSAL().GetByModuleId(scorpio.Id, IOPhysicalConnectionType.Inside);
            var aos = await new AnalogOutputSAL().GetByModuleId(scorpio.Id, IOPhysicalConnectionType.Inside);

            // Build model
            var model = await GetModel(scorpio, service, dis, meters, sensors, dos, ais, aos);
            if (model == null) return HttpNotFound(string.Format("No data for id={0}", id));

            // Send action params
            ViewBag.noclps = noclps;

            // Return view
            return PartialView(model);
        }

        /// <summary>
        /// This action is not marked HttpPost or ValidateAntiForgeryToken. It samples the module's
        /// whole field unit and reports an error when Sample returns false.
        /// </summary>
        public virtual async Task<ActionResult> Sample(int id)
        {
            // Redirect if user is not authenticated
            if (!await LoginUser()) return UserNotAuthenticate();

            // Fetch data
            var service = new ScorpioSAL { SpecialUserId = UserId };
            var scorpio = await service.Get(id, false);
            if (scorpio == null) return Json(new { Error = true });

            // Sample
            if (!await service.Sample(scorpio.FieldUnitId)) return Json(new { Error = true });

            // Return Json result
            return Json(new { Error = false });
        }

        /// <summary>
        /// accuracy is not stored. The collection is created before the edits so they are tracked.
        /// </summary>
        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SetLocation(int id, double latitude, double longitude, double accuracy)
        {
            // Redirect if user is not authenticated
            if (!await LoginUser()) return UserNotAuthenticate();

            // Fetch data
            var service = new ScorpioSAL { SpecialUserId = UserId };
            var scorpio = await service.Get(id, false);
            if (scorpio == null) return Json(new { Error = true });

            // Save data
            var scorpios = new ChangeTrackingCollection<Scorpio>(new List<Scorpio> { scorpio }, false);
            scorpio.Latitude = latitude;
            scorpio.Longitude = longitude;
            await service.Save(scorpio);

            return Json(new { Error = false });
        }
    }
}
