/*
 * Serves the virtual analog input pages and their AJAX endpoints, following the same two-step
 * listing as the sensor controller. Fetch builds the filtered list and stores the pending task in
 * Session["VirtualAIsTask"], and GetVirtualAIs pages through that task. The other actions sample,
 * show details, report live values and set map coordinates. Every action first checks LoginUser,
 * and all data access goes through a VirtualAI_SAL created per request with SpecialUserId set to
 * the current user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Threading.Tasks;
using System.Net;
using TrackableEntities.Client;
using SYTAREX.Application;
using SYTAREX.Domain;
using ElreLio.AppLogic;
using ElreLio.Models;

namespace ElreLio.Controllers
{
    [Authorize]
    public class VirtualAnalogInputController : BaseController
    {

        #region AC
        /// <summary>
        /// AJAX requests get a partial view and other requests get the full view.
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
        /// Returns only status 200; the loaded list is kept in session for GetVirtualAIs.
        /// </summary>
        public virtual async Task<ActionResult> Fetch(int fieldUnitId = 0, int domainId = 0, string status = "")
        {
            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            // Convert filters
            var filters = new List<int>();
            // The status is a comma-separated list of codes. Non-integer entries, including the
            // empty default, and values of zero or below are ignored.
            var sts = status.Split(',');
            foreach (var sta in sts)
            {
                int value = 0;
                if (int.TryParse(sta, out value))
                {
                    if (value > 0)
                    {
                        // Only code 1 is recognised, and it maps to the OK filter. For example
                        // "1,2" gives [OK], while "2" gives an empty filter list.
                        switch (value)
                        {
                            case 1: // Alarms
                                filters.Add((int)VirtualAnalogInputBL.FilterId.OK);
                                break;
                        }
                    }
                }
            }
            // Load virtual analog inputs
            var loadTask = LoadVirtualAIs(UserId, fieldUnitId, domainId, filters);
            // The task is stored before it is awaited, so a paging request made during loading
            // awaits the same task. A later Fetch replaces it.
            Session["VirtualAIsTask"] = loadTask;
            await loadTask;

            return new HttpStatusCodeResult(HttpStatusCode.OK);
        }

        /// <summary>
        /// Loads the virtual inputs, resolves all their field units in one batch keyed by
        /// FieldUnitId, and builds a prepared VirtualAnalogInputModel for each one in the service's
        /// order.
        /// </summary>
        private async Task<List<VirtualAnalogInputModel>> LoadVirtualAIs(int userId, int fieldUnitId, int domainId, List<int> filters)
        {
            var service = new VirtualAI_SAL() { SpecialUserId = this.UserId };
            Task<List<VirtualAI>> getAIs = null;
            var entities = new List<int>() { (int)IccEntityType.FieldUnit };
            // A positive domainId wins over fieldUnitId. The entity type argument is left at its
            // default value.
            if (domainId > 0)
            {
                getAIs = service.GetVirtualAIsInDomain(domainId, true, true, default(IccEntityType), filters, entities);
            }
            else
            {
                getAIs = service.GetVirtualAIsInFieldUnit(fieldUnitId, true, true, false, default(IccEntityType), filters, entities);
            }
            var virtualAIs = await getAIs;
            var mapFieldUnits = await ElreLioUtils.GetFieldUnits(IccEntityType.VirtualAI, virtualAIs);
            var models = new List<VirtualAnalogInputModel>();
            foreach (var virtualAI in virtualAIs)
            {
                var model = new VirtualAnalogInputModel(virtualAI, mapFieldUnits[virtualAI.FieldUnitId], this.UtcOffset);
                // Each model is prepared and awaited before the next one is created.
                await model.PrepareAllData();
                models.Add(model);
            }

            return models;
        }
        #endregion

        #region Cd
        [HttpPost]
        [ValidateAntiForgeryTokenAttribute]
        public virtual async Task<ActionResult> GetVirtualAIs(int first, int count)
        {
            var isLoggedin = await LoginUser();
            if (!isLoggedin)
            {
                return UserNotAuthenticate();
            }

            // Without an earlier Fetch in this session the task is missing and the action returns
            // null.
            var sensorTask = Session["VirtualAIsTask"] as Task<List<VirtualAnalogInputModel>>;
            if (sensorTask == null) return null;
            var sensors = await sensorTask;
            // Returns a page slice. For example, first=0 and count=25 return the first 25 items,
            // or fewer if the list is shorter. Only the fields the list view needs are serialized.
            var sensorsLoad = sensors.Skip(first).Take(count).Select(s => new { s.Id, s.Name, s.Desc, s.StatusImage, s.FormattedValue });

            return Json(sensorsLoad);
        }

        public virtual async Task<ActionResult> Filter()
        {
            // Served only as an AJAX partial; a direct request is redirected to Index.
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

            var service = new VirtualAI_SAL() { SpecialUserId = this.UserId };
            // The input is loaded only to obtain its field unit. The sample request targets that
            // field unit and does not pass the input's own id.
            var entity = await service.Get(id);
            if (entity == null)
            {
                return Json(new { error = true });
            }
            // The reply reports error false once the sample call has been awaited; only a missing
            // entity reports error true.
            await service.Sample(entity.FieldUnitId, true);

            return Json(new { error = false });
        }

        [HttpPost]
        [ValidateAntiForgeryTokenAttribute]
        public virtual async Task<ActionResult> SampleVirtualAIs(int fieldUnitId = 0, int domainId = 0)
        {
            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            var service = new VirtualAI_SAL() { SpecialUserId = this.UserId };
            List<VirtualAI> ais = null;
            if (domainId > 0)
            {
                // As in LoadVirtualAIs, a positive domainId takes precedence over fieldUnitId.
                ais = await service.GetVirtualAIsInDomain(domainId, true, false);
            }
            else
            {
                ais = await service.GetVirtualAIsInFieldUnit(fieldUnitId, true, false);
            }
            var requestSampleIds = new List<int>();
            // Collects the distinct field units in first-seen order. Inputs on units 4, 8 and 4
            // give [4, 8], so each unit is sampled once through a single service call.
            foreach (var ai in ais)
            {
                if (!requestSampleIds.Contains(ai.FieldUnitId))
                {
                    requestSampleIds.Add(ai.FieldUnitId);
                }
            }

            await service.Sample(requestSampleIds, true);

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
            
            var service = new VirtualAI_SAL() { SpecialUserId = this.UserId };
            var entity = await service.Get(id, true);
            // An unknown id returns null instead of a view.
            if (entity == null) return null;

            var fieldUnit = await ElreLioUtils.GetFieldUnit(entity.FieldUnitId);
            var model = new VirtualAnalogInputModel(entity, fieldUnit, UtcOffset);
            model.User = CurrentUser;
            await model.PrepareAllData();
            // noclps passes through to the view unchanged and is -1 by default.
            ViewBag.noclps = noclps;

            return PartialView(model);
        }
        #endregion

        #region UPE
        [HttpPost]
        [ValidateAntiForgeryTokenAttribute]
        public virtual async Task<ActionResult> GetCurrentStatus(string[] elements)
        {
            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            // A missing or empty id list returns null rather than an empty array.
            if (elements == null || elements.Length == 0) return null;
            var ids = new List<int>();
            foreach (var element in elements)
            {
                // Entries that do not parse as integers are skipped; for example ["12", "", "40"]
                // gives [12, 40].
                int id;
                if (int.TryParse(element, out id))
                {
                    ids.Add(id);
                }
            }

            var ai = new VirtualAI_SAL() { SpecialUserId = this.UserId };
            var ais = await ai.Get(ids);
            var statusData = new List<object>();
            // Field units for all requested inputs are resolved in one call and then looked up by
            // FieldUnitId inside the loop.
            var mapFieldUnits = await ElreLioUtils.GetFieldUnits(IccEntityType.VirtualAI, ais);
            foreach (var vai in ais)
            {
                var vaiModel = new VirtualAnalogInputModel(vai, mapFieldUnits[vai.FieldUnitId], this.UtcOffset);
                await vaiModel.PrepareAllData();
                // IsAlarm is always false here, so clients receive the same shape as the sensor
                // status, but no alarm is ever reported for these inputs.
                statusData.Add(new { vaiModel.Id, IsAlarm = false, Value = await vaiModel.GetFormattedValue() });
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

            var service = new VirtualAI_SAL() { SpecialUserId = this.UserId };
            var entity = await service.Get(id);
            if (entity == null)
            {
                return Json(new { error = true });
            }
            // Change tracking starts before the coordinates change, so the two assignments are
            // recorded as modifications when the entity is passed to Save.
            var changes = new ChangeTrackingCollection<VirtualAI>(new List<VirtualAI> { entity });
            entity.Latitude = latitude;
            entity.Longitude = longitude;
            await service.Save(entity);
            return Json(new { error = false });
        }
        #endregion
    }
}
