/*
 * Lists, pages and shows details for Piccolo unit records read through PiccoloSAL, and starts a
 * sample or saves a new position, address or secondary address. Fetch turns a status string into
 * filter codes, starts LoadPiccolos, stores that task in the session under "PiccolosTask" and
 * waits for it. GetPiccolos later takes the same task from the session and returns one page of it,
 * so Fetch must run first in that session. List loading and Details both build each view model
 * through one GetModel overload; only Details also passes the linked PIU and the I/O lists. The
 * edit actions all follow the same steps: load the record, start change tracking, set the value,
 * then save.
 */
using SYTAREX.Domain;
using SYTAREX.Application;
using SYTAREX.Service.Interfaces;
using SYTAREX.Application.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Newtonsoft.Json;
using ElreLio.Models;
using SYTAREX.Common;
using System.Threading.Tasks;
using System.Data;
using SYTAREX.Resources;
using System.Net;
using TrackableEntities.Client;
using ElreLio.AppLogic;

namespace ElreLio.Controllers
{
    [Authorize]
    public class PiccoloXRController : BaseController
    {
        #region Pages

        public virtual async Task<ActionResult> Index()
        {
            if (!await LoginUser())
                return UserNotAuthenticate();
            // For an Ajax request the view is returned as a partial, so it can be placed into a
            // page that is already loaded.
            if (Request.IsAjaxRequest()) return PartialView();
            else return View();
        }

        /// <summary>
        /// Returns only a 200 status; the loaded rows are read later through GetPiccolos.
        /// </summary>
        public virtual async Task<ActionResult> Fetch(int fieldUnitId = 0, int domainId = 0, string status = "")
        {
            if (!await LoginUser())
                return UserNotAuthenticate();
            var filters = new List<int>();
            // An empty status gives one empty part, which fails TryParse, so no filter is added;
            // parts that are not numbers, or are zero or less, are skipped.
            foreach (string part in status.Split(','))
            {
                int i = 0;
                if (int.TryParse(part, out i) && i > 0)
                {
                    // Maps request status codes to service filter codes: "2" gives [3], "1,2"
                    // gives [2, 3], and any other positive number adds nothing.
                    switch (i)
                    {
                        case 1:
                            filters.Add(2);
                            break;
                        case 2:
                            filters.Add(3);
                            break;
                    }
                }
            }
            var task = LoadPiccolos(UserId, fieldUnitId, domainId, filters);
            // The task itself is stored, so a later page request awaits this same load instead of
            // querying again.
            Session["PiccolosTask"] = task;
            var piccolos = await task;
            return new HttpStatusCodeResult(HttpStatusCode.OK);
        }

        private async Task<List<PiccoloXRModel>> LoadPiccolos(int userId, int fieldUnitId, int domainId, List<int> filters)
        {
            var service = new PiccoloSAL();
            service.SpecialUserId = UserId;
            List<Piccolo> piccolos = null;
            Task<List<Piccolo>> task = null;
            List<int> types = new List<int> { 1 };

            // A positive domainId takes precedence over fieldUnitId; otherwise the query runs by
            // field unit, which is 0 by default. Both queries use the type filter [1].
            if (domainId > 0)
                task = service.GetByDomainId(domainId, true, true, IccEntityType.None, filters, types);
            else
                task = service.GetByFieldUnitId(fieldUnitId, true, true, true, IccEntityType.None, filters, types);
            piccolos = await task;
            
            var models = new List<PiccoloXRModel>();
            // Models are built one at a time, and each one awaits its own field-unit lookup and
            // data preparation.
            foreach (var item in piccolos)
            {
                var model = await GetModel(item, service);
                model.User = CurrentUser;
                models.Add(model);
            }
            return models;
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetPiccolos(int first, int count)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();
            // Returns null when no task was stored for this session, or when the load produced no
            // list.
            var task = Session["PiccolosTask"] as Task<List<PiccoloXRModel>>;
            if (task == null)
                return null;
            var fps = await task;
            if (fps == null)
                return null;
            // Pages with Skip and Take: first = 0 and count = 20 gives the first 20 items, and
            // fewer when the list is shorter.
            var fps2 = fps.Skip(first).Take(count).Select(fp => new
            {
                id = fp.Id,
                name = fp.Name,
                desc = fp.Desc,
                imageclass = fp.StatusImage,
                alarmstatus = fp.StatusText,
            });
            return Json(fps2);
        }

        public virtual async Task<ActionResult> Filter()
        {
            // Non-Ajax requests are redirected before the login check is made.
            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index");
            if (!await LoginUser())
                return UserNotAuthenticate();
            return View();
        }

        /// <summary>
        /// Loads a single record by id through GetByIds and returns null when nothing matches.
        /// </summary>
        internal async Task<PiccoloXRModel> GetModel(int id)
        {
            var service = new PiccoloSAL();
            service.SpecialUserId = UserId;
            var piccolo = (await service.GetByIds(new List<int> { id }, true, true, false)).FirstOrDefault();
            if (piccolo == null) return null;
            return await GetModel(piccolo, service);
        }

        /// <summary>
        /// The PIU and the I/O lists are optional; list loading passes none of them, so those
        /// models get no PIU link.
        /// </summary>
        internal async Task<PiccoloXRModel> GetModel(Piccolo piccolo, PiccoloSAL service, PIU piu = null, List<DI> dis = null, List<MeterDI> meters = null, List<SensorDI> sensors = null, List<DOValve> valves = null, List<AI> ais = null, List<AO> aos = null)
        {
            if (piccolo == null) return null;
            var fu = await ElreLioUtils.GetFieldUnit(piccolo.FieldUnitId);
            var model = new PiccoloXRModel(piccolo, fu, UtcOffset);
            model.User = CurrentUser;

            // Cache preparation is awaited before the model prepares its data, builds its I/O and
            // links the PIU.
            await ElreLioUtils.PrepareCacheData();
            await model.PrepareAllData(piccolo);
            model.BuildIO(piccolo, ais, aos, dis, meters, sensors, valves);
            // The PIU is linked only after BuildIO, and only when Details supplied one.
            if (piu != null)
                model.LinkPIU(piccolo, piu);
            return model;
        }

        public virtual async Task<ActionResult> Details(int id, int noclps = -1)
        {
            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index", "Home");
            if (!await LoginUser())
                return UserNotAuthenticate();
            var service = new PiccoloSAL();
            var piccolo = await service.Get(id);
            if (piccolo == null)
                return HttpNotFound(string.Format("No data for id={0}", id));
            // The PIU is looked up by the record's PIUId, and whatever Get returns is passed on,
            // so a missing PIU only skips LinkPIU.
            var piu = await new PiuSAL().Get(piccolo.PIUId);
            // Each I/O kind is loaded by the record id with the Piccolo connection type, one after
            // another.
            var dis = await new DigitalInputSAL().GetByModuleId(piccolo.Id, IOPhysicalConnectionType.Piccolo);
            var meters = await new MeterDI_SAL().GetByModuleId(piccolo.Id, IOPhysicalConnectionType.Piccolo);
            var sensors = await new SensorDI_SAL().GetByModuleId(piccolo.Id, IOPhysicalConnectionType.Piccolo);
            var valves = await new DOValveSAL().GetByModuleId(piccolo.Id, IOPhysicalConnectionType.Piccolo);
            var ais = await new AnalogInputSAL().GetByModuleId(piccolo.Id, IOPhysicalConnectionType.Piccolo);
            var aos = await new AnalogOutputSAL().GetByModuleId(piccolo.Id, IOPhysicalConnectionType.Piccolo);
            var model = await GetModel(piccolo, service, piu, dis, meters, sensors, valves, ais, aos);
            if (model == null)
                return HttpNotFound(string.Format("No data for id={0}", id));

            // noclps defaults to -1 and is passed to the view unchanged through ViewBag.
            ViewBag.noclps = noclps;
            return PartialView(model);
        }

        #endregion

        #region Actions
        public virtual async Task<ActionResult> Sample(int id)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();
            var service = new PiccoloSAL();
            service.SpecialUserId = UserId;
            var fp = await service.Get(id);
            if (fp == null) return Json(new { error = true });
            // The sample is requested through the same service, for the record's field unit.
            var r = await service.Sample(fp.FieldUnitId);

            if (!r) return Json(new { error = true });
            return Json(new { error = false });
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SetLocation(int id, double latitude, double longitude, double accuracy)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();
            var service = new PiccoloSAL();
            service.SpecialUserId = UserId;
            var args = await service.Get(id);
            if (args == null) return Json(new { error = true });
            // With change tracking enabled, the collection records the assignments that follow, so
            // it has to be created before the coordinates are set.
            var items = new ChangeTrackingCollection<Piccolo>(new List<Piccolo> { args }, false);
            args.Latitude = latitude;
            args.Longitude = longitude;
            await service.Save(args);
            return Json(new { error = false });
        }

        /// <summary>
        /// Saves a new primary address, then reads the service error code to decide which result to
        /// return.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SetAddress(int id, int address)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();
            var service = new PiccoloSAL();
            service.SpecialUserId = UserId;
            var item = await service.Get(id);
            if (item == null) return Json(new { error = true });
            // Created before the address is assigned, so that the change is tracked.
            var items = new ChangeTrackingCollection<Piccolo>(new List<Piccolo> { item }, false);
            item.Address = address;
            await service.Save(item);
            // Success returns { error = false }, while a failed save returns a different shape, {
            // error_result, error_message }, and only for Ajax requests.
            if (service.ErrorCode != SytarexServerErrorCodes.NoError)
            {
                if (Request.IsAjaxRequest())
                    return Json(new { error_result = true, error_message = IccDictionary.Messages_InvalidElementCannotSaveChangesWarning }, JsonRequestBehavior.AllowGet);
                else
                    return HttpNotFound(IccDictionary.Messages_InvalidElementCannotSaveChangesWarning);
            }
            return Json(new { error = false });
        }

        /// <summary>
        /// Works like SetAddress, but writes SecondaryAddress.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SetSecondaryAddress(int id, int address)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();
            var service = new PiccoloSAL();
            service.SpecialUserId = UserId;
            var item = await service.Get(id);
            if (item == null) return Json(new { error = true });
            // Created before SecondaryAddress is assigned, so that the change is tracked.
            var items = new ChangeTrackingCollection<Piccolo>(new List<Piccolo> { item }, false);
            item.SecondaryAddress = address;
            await service.Save(item);
            // Uses the same error handling as SetAddress: JSON with error_result for Ajax
            // requests, otherwise a 404 with the warning text.
            if (service.ErrorCode != SytarexServerErrorCodes.NoError)
            {
                if (Request.IsAjaxRequest())
                    return Json(new { error_result = true, error_message = IccDictionary.Messages_InvalidElementCannotSaveChangesWarning }, JsonRequestBehavior.AllowGet);
                else
                    return HttpNotFound(IccDictionary.Messages_InvalidElementCannotSaveChangesWarning);
            }
            return Json(new { error = false });
        }
        #endregion
    }
}
