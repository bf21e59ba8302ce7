/*
 * Serves the sensor pages and their AJAX endpoints: listing, paging, on-demand sampling, details,
 * live status and map location. Listing takes two requests. Fetch starts building the filtered
 * model list and stores the pending task in Session["SensorsTask"], and GetSensors later awaits
 * that same task and returns one page of it, so Fetch must run first in the same session. Each
 * action first calls LoginUser and returns UserNotAuthenticate when it fails. Every data call goes
 * through a SensorDI_SAL created per request with SpecialUserId set to the current user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using System.Net;
using TrackableEntities.Client;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using ElreLio.AppLogic;
using ElreLio.Models;

namespace ElreLio.Controllers
{
    [Authorize]
    public class SensorController : BaseController
    {
        #region Ac
        /// <summary>
        /// AJAX requests get a partial view so it can be inserted into an existing page; other
        /// requests get the full view.
        /// </summary>
        public virtual async Task<ActionResult> Index()
        {
            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            if (Request.IsAjaxRequest()) return PartialView();

            return View();
        }


        /// <summary>
        /// Loads the sensor list for a domain or a field unit and leaves the result in session for
        /// GetSensors; the response is only status 200 with no data.
        /// </summary>
        public virtual async Task<ActionResult> Fetch(int fieldUnitId = 0, int domainId = 0, string status = "")
        {
            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            // Convert filters
            var filters = new List<int>();
            // The status is a comma-separated list of codes. Entries that are not integers are
            // skipped, including the single empty entry produced by the default "", and so are
            // zero and negative values.
            var sts = status.Split(',');
            foreach (var sta in sts)
            {
                int value = 0;
                if (int.TryParse(sta, out value))
                {
                    if (value > 0)
                    {
                        // Code 1 maps to HardwareFail, 2 to CommFail and 4 to OK, and any other
                        // code adds nothing. For example "1,4,9" yields [HardwareFail, OK]. A
                        // repeated code adds the same filter twice.
                        switch (value)
                        {
                            case 1: // Alarms
                                filters.Add((int)SensorBL.FilterId.HardwareFail);
                                break;
                            case 2: // DOwngraded
                                filters.Add((int)SensorBL.FilterId.CommFail);
                                break;
                            case 4: // Disabled
                                filters.Add((int)SensorBL.FilterId.OK);
                                break;
                        }
                    }
                }
            }
            // Load sensors
            var loadTask = LoadSensors(UserId, fieldUnitId, domainId, filters);
            // The task goes into session before it is awaited, so a GetSensors call that arrives
            // while loading is still running awaits the same work instead of finding nothing or
            // the previous list. Each Fetch replaces the earlier task.
            Session["SensorsTask"] = loadTask;
            await loadTask;

            return new HttpStatusCodeResult(HttpStatusCode.OK);
        }

        /// <summary>
        /// Queries the lookup data, resolves the field unit of every sensor in one batch, and
        /// builds a fully prepared SensorModel per sensor in the order the service returned them.
        /// </summary>
        private async Task<List<SensorModel>> LoadSensors(int userId, int fieldUnitId, int domainId, List<int> filters)
        {
            var service = new SensorDI_SAL() { SpecialUserId = this.UserId };
            Task<List<SensorLookupData>> getSensors = null;
            var entities = new List<int>() { (int)IccEntityType.FieldUnit };
            // A positive domainId takes precedence; fieldUnitId is used only when domainId is zero
            // or negative.
            if (domainId > 0)
            {
                getSensors = service.GetSensorLookupInDomain(domainId, filters, entities);
            }
            else
            {
                getSensors = service.GetSensorLookupInFieldUnit(fieldUnitId, filters, entities);
            }
            var sensors = await getSensors;
            // Field units are fetched once for all sensors and then looked up by FieldUnitId
            // inside the loop, instead of one query per sensor.
            var mapFieldUnits = await ElreLioUtils.GetFieldUnits(sensors.Distinct().Select(m => m.FieldUnitId).ToList());
            var models = new List<SensorModel>();
            foreach (var sensor in sensors)
            {
                var model = new SensorModel(sensor, mapFieldUnits[sensor.FieldUnitId], this.UtcOffset);
                // Models are prepared one after another, each awaited before the next is built.
                await model.PrepeareAllData(sensor);
                models.Add(model);
            }

            return models;
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetSensors(int first, int count)
        {
            var isLoggedin = await LoginUser();
            if (!isLoggedin)
            {
                return UserNotAuthenticate();
            }

            // This relies on the task stored by Fetch; without an earlier Fetch in this session
            // the action returns null. If the task has already completed, awaiting it returns its
            // list at once.
            var sensorTask = Session["SensorsTask"] as Task<List<SensorModel>>;
            if (sensorTask == null) return null;
            var sensors = await sensorTask;
            // Returns one page as a slice of the loaded list. For example, first=20 and count=10
            // give items 21 to 30, and a range past the end yields fewer items or none. Only the
            // fields the list view needs are serialized.
            var sensorsLoad = sensors.Skip(first).Take(count).Select(s => new { s.Id, s.Name, s.Desc, s.StatusImage, s.FormattedValue });

            return Json(sensorsLoad);
        }

        public virtual async Task<ActionResult> Filter()
        {
            // Filter is served only as an AJAX partial; a direct browser request is redirected to
            // Index.
            if (!Request.IsAjaxRequest())
            {
                return RedirectToAction("Index");
            }

            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            return View();
        }

        [HttpPost]
        [ValidateAntiForgeryTokenAttribute]
        public virtual async Task<ActionResult> Sample(int id)
        {
            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }
            
            var service = new SensorDI_SAL() { SpecialUserId = this.UserId };
            // The sensor is loaded first only to find its field unit, which the sampling call
            // needs together with the sensor id.
            var entity = await service.Get(id);
            if (entity == null)
            {
                return Json(new { error = true });
            }
            await service.Sample(entity.FieldUnitId, id, true);

            return Json(new { error = false });
        }

        [HttpPost]
        [ValidateAntiForgeryTokenAttribute]
        public virtual async Task<ActionResult> SampleRemoteSensor(int id)
        {
            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            var service = new SensorDI_SAL() { SpecialUserId = this.UserId };

            // No lookup happens here; the id goes straight to the service as a one-element list,
            // and the reply is always an empty JSON object.
            await service.SampleFromRemote(new List<int>() { id });

            return Json(new { });
        }

        [HttpPost]
        [ValidateAntiForgeryTokenAttribute]
        public virtual async Task<ActionResult> SampleSensors(int fieldUnitId = 0, int domainId = 0)
        {
            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }
            
            var service = new SensorDI_SAL() { SpecialUserId = this.UserId };
            List<SensorDI> sensors = null;
            // Same domain-over-field-unit precedence as in LoadSensors.
            if (domainId > 0)
            {
                sensors = await service.GetSensorDIsInDomain(domainId, true, false);
            }
            else
            {
                sensors = await service.GetSensorDIsInFieldUnit(fieldUnitId, true, false, false);
            }
            var requestSampleIds = new List<int>();
            // Reduces the sensors to the distinct field units they belong to, in first-seen order.
            // Sensors on field units 5, 5 and 7 give [5, 7], so each unit is asked to sample once.
            foreach (var sensor in sensors)
            {
                if (!requestSampleIds.Contains(sensor.FieldUnitId))
                {
                    requestSampleIds.Add(sensor.FieldUnitId);
                }
            }

            // One request covers all collected field units, and 0 is passed in the position where
            // the single-sensor action passes a sensor id.
            await service.Sample(requestSampleIds, 0, true);

            return Json(new { });
        }
        #endregion

        #region Rd
        public virtual async Task<ActionResult> Details(int id, int noclps = -1)
        {
            // Details is served only as an AJAX partial; other requests are redirected to Index.
            if (!Request.IsAjaxRequest())
            {
                return RedirectToAction("Index");
            }

            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            var service = new SensorDI_SAL() { SpecialUserId = this.UserId };
            var entity = await service.Get(id, false, true);
            // An unknown id produces null rather than a view.
            if (entity == null) return null;

            var fieldUnit = await ElreLioUtils.GetFieldUnit(entity.FieldUnitId);
            // PhysicalConnection is built from the entity's connection type, IO module and channel
            // on its field unit, and it is assigned before PrepeareAllData runs.
            var model = new SensorModel(entity, fieldUnit, UtcOffset) { PhysicalConnection = await ElreLioUtils.FillPhysicalConnectionStr(entity.FieldUnitId, entity.PhysicalConnectionType, entity.IOModuleId, entity.IOModuleChannel) };
            model.User = CurrentUser;
            await model.PrepeareAllData(entity);
            // noclps is passed to the view unchanged and is -1 when omitted.
            ViewBag.noclps = noclps;

            return PartialView(model);
        }

        #endregion

        #region Upe
        [HttpPost]
        [ValidateAntiForgeryTokenAttribute]
        public virtual async Task<ActionResult> GetCurrentStatus(string[] elements)
        {
            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            // A missing or empty id list returns null, not an empty array.
            if (elements == null || elements.Length == 0) return null;
            var ids = new List<int>();
            // Entries that do not parse as integers are dropped; for example ["3", "x", "9"] gives
            // [3, 9].
            foreach (var element in elements)
            {
                int id;
                if (int.TryParse(element, out id))
                {
                    ids.Add(id);
                }
            }

            var sensorService = new SensorDI_SAL() { SpecialUserId = this.UserId };
            var sensors = await sensorService.Get(ids);
            var statusData = new List<object>();
            var mapFieldUnits = await ElreLioUtils.GetFieldUnits(IccEntityType.SensorDI, sensors);
            foreach (var sensor in sensors)
            {
                var sensorModel = new SensorModel(sensor, mapFieldUnits[sensor.FieldUnitId], this.UtcOffset);
                await sensorModel.PrepeareAllData(sensor);
                // Each result carries the sensor id, its alarm flag and its formatted value, so
                // the client can refresh those items in place.
                statusData.Add(new { sensorModel.Id, sensorModel.IsAlarm, Value = await sensorModel.GetFormattedValue(sensor) });
            }
            return Json(statusData.ToArray());
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SetLocation(int id, double latitude, double longitude, double accuracy)
        {

            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            var service = new SensorDI_SAL() { SpecialUserId = this.UserId };
            var entity = await service.Get(id);
            if (entity == null)
            {
                return Json(new { error = true });
            }
            // Wrapping the entity in a ChangeTrackingCollection starts change tracking before the
            // coordinates are set, so both assignments are recorded as modifications when the
            // entity is handed to Save. If this line were moved below the assignments, they would
            // not be tracked.
            var changes = new ChangeTrackingCollection<SensorDI>(new List<SensorDI>{entity});
            entity.Latitude = latitude;
            entity.Longitude = longitude;
            await service.Save(entity);
            return Json(new { error = false });
        }
        #endregion
    }
}
