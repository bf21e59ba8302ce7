/*
 * Serves the adapter list and detail screens for logged-in users. Fetch starts loading adapters
 * for a domain or field unit and keeps the pending task in session state. GetAdapters later pages
 * through that same result, so Fetch has to run first in the same session. GetModel turns each
 * adapter entity into a SrcDecAdapterModel with its field unit, the UTC offset and the current
 * user, and for the detail view only it adds a lookup row per decoder. Sample and SetLocation act
 * on one adapter looked up by id and answer with a JSON error flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using ElreLio.AppLogic;
using SYTAREX.Domain;
using System.Threading.Tasks;
using SYTAREX.Application;
using ElreLio.Models;
using System.Web.UI;
using System.Net;
using System.Data;
using System.Dynamic;
using SYTAREX.Common;
using SYTAREX.Resources;
using TrackableEntities;
using TrackableEntities.Client;
using SYTAREX.Service.Interfaces.DataEntities;

namespace ElreLio.Controllers
{
    /// <summary>
    /// Besides the Authorize attribute, every action calls LoginUser itself and returns
    /// UserNotAuthenticate when it fails.
    /// </summary>
    [Authorize]
    public class SrcDecAdapterController : BaseController
    {
        #region Actions

        // GET: SrcDecAdapter
        public virtual async Task<ActionResult> Index()
        {
            if (!await LoginUser())
                return UserNotAuthenticate();
            // AJAX requests get the view without a layout so it can be loaded into an existing
            // page, while a plain request gets the full view.
            if (Request.IsAjaxRequest())
                return PartialView();
            return View();
        }

        /// <summary>
        /// The status argument is a comma-separated list of codes. An entry that parses to 1 adds
        /// filter 2 and one that parses to 2 adds filter 3. Zero, negatives, other numbers and
        /// non-numeric parts are skipped, so "1,2,x,5" gives filters [2, 3] and the default empty
        /// string gives no filters.
        /// </summary>
        public virtual async Task<ActionResult> Fetch(int fieldUnitId = 0, int domainId = 0, string status = "")
        {
            if (!await LoginUser())
                return UserNotAuthenticate();
            var filters = new List<int>();
            var values = status.Split(',');
            foreach (var value in values)
            {
                int val = 0;
                if (int.TryParse(value, out val) && (val > 0))
                {
                    switch (val)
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

            // The task goes into session before it is awaited, so GetAdapters can await the same
            // task and reuse its list instead of loading again. A later Fetch replaces it. Only a
            // status code is returned here, and the data itself is read through GetAdapters.
            Task<List<SrcDecAdapterModel>> task = LoadAdapters(UserId, fieldUnitId, domainId, filters);
            Session["AdaptersTask"] = task;
            await task;

            return new HttpStatusCodeResult(HttpStatusCode.OK);
        }

        /// <summary>
        /// A positive domainId selects the domain query and fieldUnitId is then ignored. With
        /// domainId 0 the field unit query runs, even when fieldUnitId is also 0. Both ask for all
        /// entity types, the given filters and sort code 1.
        /// </summary>
        private async Task<List<SrcDecAdapterModel>> LoadAdapters(int userId, int fieldUnitId, int domainId, List<int> filters)
        {
            var service = new SrcDecAdapterSAL()
            {
                SpecialUserId = UserId
            };
            List<SrcDecAdapter> adapters = null;

            var sorts = new List<int>() { 1 };
            Task<List<SrcDecAdapter>> task = null;
            if (domainId > 0)
                task = service.GetByDomainId(domainId, true, true, true,
                    IccEntityType.All, filters, sorts);
            else
                task = service.GetByFieldUnitId(fieldUnitId, true, true, true,
                    IccEntityType.All, filters, sorts);

            adapters = await task;
            var models = new List<SrcDecAdapterModel>();
            // Models are built one after another, each awaiting its own field unit lookup in
            // GetModel, so the list keeps the order returned by the service.
            foreach (var adapter in adapters)
            {
                var model = await GetModel(adapter, service);
                model.User = CurrentUser;
                models.Add(model);
            }
            return models;
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetAdapters(int first, int count)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();
            // Relies on the task stored by Fetch in this session. Without a prior Fetch, or when
            // the list is null, the action returns null instead of JSON.
            var task = Session["AdaptersTask"] as Task<List<SrcDecAdapterModel>>;
            if (task == null)
                return null;
            var adapters = await task;
            if (adapters == null)
                return null;
            // Pages the cached list: first=20 and count=10 yield items 20 through 29, and a first
            // beyond the end gives an empty array. Each item is reduced to id, name, description,
            // status image (sent as history) and status text (sent as end).
            var assets = adapters.Skip(first).Take(count).
                Select(fp => new { id = fp.Id, name = fp.Name, desc = fp.Desc, history = fp.StatusImage, end = fp.StatusText });

            return Json(assets);
        }

        public virtual async Task<ActionResult> Filter()
        {
            // The filter view is served only to AJAX requests; other requests are redirected to
            // Index before the login check.
            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index");
            if (!await LoginUser())
                return UserNotAuthenticate();
            return View();
        }

        #endregion

        #region Aux

        /// <summary>
        /// Looks up a single adapter through GetByIds and returns null when none comes back. The
        /// model is built without decoder details.
        /// </summary>
        internal async Task<SrcDecAdapterModel> GetModel(int id)
        {
            var service = new SrcDecAdapterSAL()
            {
                SpecialUserId = UserId
            };
            var adapter = (await service.GetByIds(new List<int> { id }, true, true, true)).FirstOrDefault();
            if (adapter == null)
                return null;
            return await GetModel(adapter, service);
        }

        /// <summary>
        /// Returns null for a null adapter, which Details turns into a 404. PrepareAllData fills
        /// the summary fields. When details is true, each decoder in adapter.SrcDecs is copied into
        /// an IOModuleLookupData with its Address as SlotIndex, its AdapterId as OwnerId, a null
        /// Status as 0 and HWStatus always 0, and the list goes to BuildDecoders.
        /// </summary>
        internal async Task<SrcDecAdapterModel> GetModel(SrcDecAdapter adapter, SrcDecAdapterSAL service, bool details = false)
        {
            if (adapter == null)
                return null;
            var fieldUnit = await ElreLioUtils.GetFieldUnit(adapter.FieldUnitId);
            var model = new SrcDecAdapterModel(adapter, fieldUnit, UtcOffset)
            {
                User = CurrentUser
            };
            model.PrepareAllData(adapter);

            if (details)
            {
                var dataIOs = new List<IOModuleLookupData>();
                foreach (var dec in adapter.SrcDecs)
                {
                    var modData = new IOModuleLookupData
                    {
                        Id = dec.Id,
                        Name = dec.Name,
                        Description = dec.Description,
                        FieldUnitId = dec.FieldUnitId,
                        InternalNumber = dec.InternalNumber,
                        SlotIndex = dec.Address,
                        ModuleTypeId = dec.IOModuleTypeId,
                        OwnerId = dec.AdapterId,
                        Status = dec.Status ?? 0,
                        HWStatus = 0,
                        LastSample = dec.LastSample,
                        LastUpdate = dec.LastUpdate,
                        PendingRequest = dec.PendingRequest,
                        Latitude = dec.Latitude,
                        Longitude = dec.Longitude,
                        Zoom = dec.Zoom
                    };
                    dataIOs.Add(modData);
                }
                model.BuildDecoders(adapter, dataIOs);
            }

            return model;
        }

        public virtual async Task<ActionResult> Details(int id, int noclps = -1)
        {
            // Only AJAX requests get the partial view, and others are redirected to the home page.
            // noclps reaches the view unchanged through ViewBag and is -1 when not given.
            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index", "Home");
            if (!await LoginUser())
                return UserNotAuthenticate();

            var service = new SrcDecAdapterSAL();
            // The adapter is read with true as the second argument, unlike in Sample and
            // SetLocation, and its model is built with decoder details.
            var adapter = await service.Get(id, true);
            var model = await GetModel(adapter, service, details: true);
            if (model == null)
                return HttpNotFound(string.Format("No data for id={0}", id));
            ViewBag.noclps = noclps;
            return PartialView(model);
        }

        public virtual async Task<ActionResult> Sample(int id)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var sal = new SrcDecAdapterSAL()
            {
                SpecialUserId = UserId
            };
            // The adapter is read only to learn its field unit, which Sample needs together with
            // the adapter id. A missing adapter and a failed sample both answer error true.
            var adapter = await sal.Get(id, false);
            if (adapter == null)
                return Json(new { error = true });

            var result = await sal.Sample(adapter.FieldUnitId, id);
            if (!result)
                return Json(new { error = true });

            return Json(new { error = false });
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SetLocation(int id, double latitude, double longitude, double accuracy)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var service = new SrcDecAdapterSAL()
            {
                SpecialUserId = UserId
            };
            var adapter = await service.Get(id, false);
            if (adapter == null)
                return Json(new { error = true });

            // Building a ChangeTrackingCollection around the adapter turns on change tracking for
            // it. The coordinate assignments after it therefore mark the entity as modified for
            // Save, and they must come after this line to be recorded.
            new ChangeTrackingCollection<SrcDecAdapter>(new List<SrcDecAdapter> { adapter }, false);
            adapter.Latitude = latitude;
            adapter.Longitude = longitude;
            await service.Save(adapter);

            return Json(new { error = false });
        }

        #endregion

    }
}
