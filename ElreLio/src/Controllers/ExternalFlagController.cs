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
    /// Every action still calls LoginUser itself, because the Authorize attribute alone does not
    /// load UserId, CurrentUser or UtcOffset.
    /// </summary>
    [Authorize]
    public class ExternalFlagController : BaseController
    {
        public virtual async Task<ActionResult> Index()
        {
            // Redirect if user is not authenticated
            if (!await LoginUser()) return UserNotAuthenticate();

            // Return view
            if (Request.IsAjaxRequest()) return PartialView();
            return View();
        }

        /// <summary>
        /// Starts the load, stores its task in session so GetExternalFlags can page through it, and
        /// waits for it to finish before answering. The status value is a comma list such as "1,2",
        /// and "2,x,0" yields only filter 2.
        /// </summary>
        public virtual async Task<ActionResult> Fetch(int fieldUnitId = 0, int domainId = 0, string status = "")
        {
            // Redirect if user is not authenticated
            if (!await LoginUser()) return UserNotAuthenticate();

            // Convert filters from status
            var filters = new List<int>();
            // An empty status string splits into one empty entry, which fails to parse, so no
            // filter is added.
            foreach (var s in status.Split(','))
            {
                int n = 0;
                if (int.TryParse(s, out n) && n > 0)
                {
                    // Status codes 1 (On) and 2 (Off) pass through with the same values. Any other
                    // positive number is dropped.
                    switch (n)
                    {
                        case 1:
                            // On
                            filters.Add(1);
                            break;
                        case 2:
                            // Off
                            filters.Add(2);
                            break;
                        default:
                            // Do nothing
                            break;
                    }
                }
            }

            // Fetch data
            var task = LoadExternalFlags(UserId, fieldUnitId, domainId, filters);

            // Keep reference
            Session["ExternalFlagsTask"] = task;

            // Wait while the task is running
            await task;

            // Return
            return new HttpStatusCodeResult(HttpStatusCode.OK);
        }

        /// <summary>
        /// A positive domainId takes priority, and only otherwise is fieldUnitId used. The sample
        /// filter is always 1.
        /// </summary>
        private async Task<List<ExternalFlagModel>> LoadExternalFlags(int userId, int fieldUnitId, int domainId, List<int> filters)
        {
            var externalFlagSAL = new ExternalFlagSAL { SpecialUserId = UserId };

            // Fetch data
            var filter1 = new List<int>() { 1 };
            var data = domainId > 0 ? await externalFlagSAL.GetByDomain(domainId, true, IccEntityType.None, filters)
                                 : await externalFlagSAL.GetByFieldUnitId(fieldUnitId, true, IccEntityType.None, filters);

            // Cache misc data
            var fieldUnits = await ElreLioUtils.GetFieldUnits(IccEntityType.ExternalFlag, data);

            // Build models
            var models = new List<ExternalFlagModel>();
            // GetFieldUnits is built from this same data, so every FieldUnitId looked up here is
            // expected to be a key in the dictionary.
            foreach (var ef in data)
            {
                var model = new ExternalFlagModel(ef, fieldUnits[ef.FieldUnitId], UtcOffset);

                model.User = this.CurrentUser;
                models.Add(model);
            }

            return models;
        }

        /// <summary>
        /// Returns the page of the cached list that starts at index first and holds count items.
        /// For example, first=20 and count=10 returns items 20 to 29, or fewer near the end of the
        /// list.
        /// </summary>
        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetExternalFlags(int first, int count)
        {
            // Redirect if user is not authenticated
            if (!await LoginUser()) return UserNotAuthenticate();

            // Get session data
            var resultsTask = Session["ExternalFlagsTask"] as Task<List<ExternalFlagModel>>;
            // No stored task, or a task of another type, makes the "as" cast produce null.
            // That null is checked here before anything is awaited.
            if (resultsTask == null) return null;
            var results = await resultsTask;
            if (results == null) return null;

            // Project into a new structure with client required values (image and text)
            var externalFlags = results.Skip(first).Take(count).Select(ml => new
            {
                ExternalFlagId = ml.Id,
                Name = ml.Name,
                Desc = ml.Desc,
                StatusImage = ml.StatusImage,
                StatusText = string.Empty
            });

            // Return Json result
            return Json(externalFlags);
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
        /// The reading is triggered for the flag's whole field unit, not only for this flag.
        /// </summary>
        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> Sample(int id)
        {
            // Redirect if user is not authenticated
            if (!await LoginUser()) return UserNotAuthenticate();

            // Fetch data
            var service = new ExternalFlagSAL { SpecialUserId = UserId };
            var ef = await service.Get(id);
            if (ef == null) return Json(new { Error = true });

            // Sample
            await service.Sample(ef.FieldUnitId);

            // Return Json result
            return Json(new { Error = false });
        }

        /// <summary>
        /// Collects the distinct field units of the flags that match, so that each unit is sampled
        /// once even when it owns many flags.
        /// </summary>
        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SampleExternalFlags(int fieldUnitId = 0, int domainId = 0)
        {
            // Redirect if user is not authenticated
            if (!await LoginUser()) return UserNotAuthenticate();

            // Fetch data
            var service = new ExternalFlagSAL { SpecialUserId = UserId };
            List<ExternalFlag> data = null;
            if (domainId > 0)
            {
                data = await service.GetByDomain(domainId, true, IccEntityType.None);
            }
            else
            {
                data = await service.GetByFieldUnitId(fieldUnitId, true, IccEntityType.None);
            }

            // Get field unit ids
            var ids = new List<int>();
            foreach (var ef in data)
            {
                // List.Contains makes this loop quadratic in the number of flags. The order in
                // which units are first seen is kept.
                if (!ids.Contains(ef.FieldUnitId)) ids.Add(ef.FieldUnitId);
            }

            // Sample
            await service.Sample(ids);

            // Return Json result
            return Json(new {});
        }

        /// <summary>
        /// noclps is passed through to the view without change. A value of -1 means it was not
        /// supplied.
        /// </summary>
        public virtual async Task<ActionResult> Details(int id, int noclps = -1)
        {
            // Redirect if not ajax request
            if (!Request.IsAjaxRequest()) return RedirectToAction("Index");

            // Redirect if user is not authenticated
            if (!await LoginUser()) return UserNotAuthenticate();

            // Fetch data
            var service = new ExternalFlagSAL { SpecialUserId = UserId };
            var ef = await service.Get(id);
            if (ef == null) return null;
            FieldUnit fieldUnit = await ElreLioUtils.GetFieldUnit(ef.FieldUnitId);
            var model = new ExternalFlagModel(ef, fieldUnit, UtcOffset);

            model.User = this.CurrentUser;

            // Send action params
            ViewBag.noclps = noclps;

            // Return view
            return PartialView(model);
        }

        /// <summary>
        /// Element ids that are not numbers are skipped without an error. hasChanges is always
        /// reported as false.
        /// </summary>
        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetCurrentStatus(string[] elements)
        {
            // Redirect if user is not authenticated
            if (!await LoginUser()) return UserNotAuthenticate();

            // With no elements the action returns null, which MVC sends as an empty response.
            if (elements == null || elements.Length == 0) return null;

            // Build elements
            var ids = new List<int>();
            foreach (var e in elements)
            {
                int id = 0;
                if (int.TryParse(e, out id))
                {
                    ids.Add(id);
                }
            }

            // Fetch flags
            var service = new ExternalFlagSAL { SpecialUserId = UserId };
            var flags = await service.Get(ids);

            // Build status data
            var statusData = new List<object>();

            // Cache misc data
            var fieldUnits = await ElreLioUtils.GetFieldUnits(IccEntityType.ExternalFlag, flags);

            foreach (var f in flags)
            {
                var model = new ExternalFlagModel(f, fieldUnits[f.FieldUnitId], UtcOffset);
                statusData.Add(
                    new
                    {
                        id = model.Id,
                        hasChanges = false,
                        isOn = model.IsOn
                    });
            }

            return Json(statusData.ToArray());
        }

        /// <summary>
        /// Open EF.
        /// </summary>
        /// <param name="id">EF Id.</param>
        /// <returns></returns>
        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> OpenFlag(int id)
        {
            // Redirect if user is not authenticated
            if (!await LoginUser()) return UserNotAuthenticate();

            // Get flag
            var flagService = new ExternalFlagSAL { SpecialUserId = UserId };
            var ef = await flagService.Get(id);
            if (ef == null) return null;
            var flagModel = new ExternalFlagModel(ef, null, UtcOffset);

            flagModel.User = this.CurrentUser;

            // Validate user is Admin
            if (!flagModel.CanOperate) return UserNotAuthorized();

            // Open
            await flagService.Open(id);

            // Check error
            var result = ServiceError(flagService);
            if (result != null) return result;

            // Rebuild model
            ef = await flagService.Get(id);
            flagModel = new ExternalFlagModel(ef, null, UtcOffset);

            flagModel.User = this.CurrentUser;

            // Return other partial views
            RenderPartialView("ExternalFlagView", flagModel);

            // Return Json result
            return Json(new {});
        }

        /// <summary>
        /// Close EF.
        /// </summary>
        /// <param name="id">EF Id.</param>
        /// <returns></returns>
        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> CloseFlag(int id)
        {
            // Redirect if user is not authenticated
            if (!await LoginUser()) return UserNotAuthenticate();

            // Get flag
            var flagService = new ExternalFlagSAL { SpecialUserId = UserId };
            var ef = await flagService.Get(id);
            if (ef == null) return null;
            var flagModel = new ExternalFlagModel(ef, null, UtcOffset);

            flagModel.User = this.CurrentUser;

            // Validate user is Admin
            if (!flagModel.CanOperate) return UserNotAuthorized();

            // Close
            await flagService.Close(id);

            // Check error
            var result = ServiceError(flagService);
            if (result != null) return result;

            // Rebuild model
            ef = await flagService.Get(id);
            flagModel = new ExternalFlagModel(ef, null, UtcOffset);

            flagModel.User = this.CurrentUser;

            // Return other partial views
            RenderPartialView("ExternalFlagView", flagModel);

            // Return Json result
            return Json(new {});
        }

        /// <summary>
        /// Only latitude and longitude are saved. accuracy is accepted but not used.
        /// </summary>
        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SetLocation(int id, double latitude, double longitude, double accuracy)
        {
            // Redirect if user is not authenticated
            if (!await LoginUser()) return UserNotAuthenticate();

            // Fetch data
            var service = new ExternalFlagSAL { SpecialUserId = UserId };
            var ef = await service.Get(id);
            if (ef == null) return Json(new { Error = true });
            var flagModel = new ExternalFlagModel(ef, null, UtcOffset);
            flagModel.User = this.CurrentUser;
            if (!flagModel.CanOperate) return UserNotAuthorized();

            // Save data
            var flags = new ChangeTrackingCollection<ExternalFlag>(new List<ExternalFlag> { ef }, false);
            ef.Latitude = latitude;
            ef.Longitude = longitude;
            await service.Save(ef);

            return Json(new { Error = false });
        }
    }
}
