/*
 * Serves the crop-type pages: a list view, a two-step paged listing, a details view and an action
 * that saves today's user factor. Every action calls LoginUser first and returns
 * UserNotAuthenticate when that fails. Fetch starts building preview models for the crop types
 * that match a status filter and keeps the pending task in Session under "CropTypesTask".
 * GetCropTypes later awaits that same task and returns one page of it, so Fetch must run earlier
 * in the same session. Detail models come from GetModel, which adds the latest user factor and,
 * unless only preview data is wanted, the Kc and daily depth.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using SYTAREX.Application;
using SYTAREX.Domain;
using ElreLio.AppLogic;
using ElreLio.Models;

namespace ElreLio.Controllers
{
    [Authorize]
    public class CropTypeController : BaseController
    {
        /// <summary>
        /// Returns only the partial view for AJAX requests, so the page can be loaded into an
        /// existing layout, and the full view otherwise.
        /// </summary>
        public virtual async Task<ActionResult> Index()
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            if (Request.IsAjaxRequest())
                return PartialView();

            return View();
        }

        /// <summary>
        /// The status parameter is a comma-separated list of flag values; an empty string splits to
        /// one empty item, which fails to parse and leaves the filter empty.
        /// </summary>
        public virtual async Task<ActionResult> Fetch(string status = "")
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var sal = new CropTypeSAL { SpecialUserId = UserId };
            var filter = new List<int>();
            foreach (var s in status.Split(','))
            {
                int f;
                if (!int.TryParse(s, out f) || f <= 0)
                    continue;
                // Flags map to filter codes as 1→3, 2→2 and 4→1; any other positive number is
                // ignored, so "1,4,8" yields the filter [3, 1].
                switch (f)
                {
                    case 1:
                        filter.Add(3);
                        break;
                    case 2:
                        filter.Add(2);
                        break;
                    case 4:
                        filter.Add(1);
                        break;
                }
            }
            await sal.GetCropTypes(true, filter, null);
            var loadTask = LoadCropTypes(UserId, filter);
            var completeProj = new ProjectSAL();
            var projTask = completeProj.Get();

            // The task is put in Session before it is awaited, so the result list stays reachable
            // for GetCropTypes after this request returns.
            Session["CropTypesTask"] = loadTask;
            await loadTask;

            // The project loaded in parallel is cached through ProjectBL; GetCropTypes returns
            // null while no project is set.
            ProjectBL.SetProject(await projTask);
            return new HttpStatusCodeResult(System.Net.HttpStatusCode.OK);
        }

        /// <summary>
        /// Builds preview-only models (no Kc or depth), each given the cached project and the
        /// current user.
        /// </summary>
        private async Task<List<CropTypeModel>> LoadCropTypes(int userId, List<int> filters)
        {
            var sal = new CropTypeSAL { SpecialUserId = UserId };

            List<CropType> cts = null;
            cts = await sal.GetCropTypes(true, filters, new List<int> { 1 });
            var res = new List<CropTypeModel>();
            foreach (var ct in cts)
            {
                var model = await GetModel(ct, true);
                model.Project = ProjectBL.GetProject();
                model.User = CurrentUser;
                res.Add(model);
            }
            return res;
        }

        /// <summary>
        /// Returns every crop type as value/text pairs sorted by name, with no status filter.
        /// </summary>
        public virtual async Task<ActionResult> GetAllCropTypes()
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var sal = new CropTypeSAL { SpecialUserId = UserId };
            var list = (await sal.GetCropTypes(false, null, null)).
                OrderBy(ct => ct.Name).
                Select(ct => new { value = ct.Id, text = ct.Name });

            return Json(list);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetCropTypes(int first, int count)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var cropTypeTask = Session["CropTypesTask"] as Task<List<CropTypeModel>>;
            var proj = ProjectBL.GetProject();
            // Returns null if Fetch has not run in this session or no project is cached.
            if (cropTypeTask == null || proj == null)
                return null;

            // The factor is shown as a percentage with at most two decimals, e.g. 7.5 becomes
            // "7.5%" and 100 becomes "100%".
            var res = (await cropTypeTask).
                Skip(first).Take(count).
                Select(ct =>
                    new
                    {
                        id = ct.Id,
                        name = ct.Name,
                        desc = ct.Desc,
                        statusCol = string.Empty,
                        details = string.Format("{0:####0.##}%", ct.Factor)
                    }
                );
            return Json(res);
        }

        /// <summary>
        /// Only AJAX requests get the filter view; direct navigation is redirected to Index.
        /// </summary>
        public virtual async Task<ActionResult> Filter()
        {
            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index");

            if (!await LoginUser())
                return UserNotAuthenticate();

            return View();
        }

        /// <summary>
        /// Loads one crop type by id and builds its full model, with Kc and depth; yields null when
        /// the id is not found.
        /// </summary>
        private async Task<CropTypeModel> GetModel(int id)
        {
            var ct = await GetCropType(id);
            return await GetModel(ct, false);
        }

        private async Task<CropType> GetCropType(int id)
        {
            var sal = new CropTypeSAL { SpecialUserId = UserId };
            return await sal.Get(id);
        }

        /// <summary>
        /// Returns null for a null crop type. With onlyPreviewData set, only the factor is filled
        /// in beyond the base model.
        /// </summary>
        private async Task<CropTypeModel> GetModel(CropType ct, bool onlyPreviewData = false)
        {
            if (ct == null)
                return null;

            // Falls back to loading the project from the service and caching it when ProjectBL has
            // none yet.
            var project = ProjectBL.GetProject();
            if (project == null)
            {
                project = await new ProjectSAL().Get();
                ProjectBL.SetProject(project);
            }

            var service = new CropTypeSAL { SpecialUserId = UserId };
            var allUserFactors = await service.GetUserFactorList(ct.Id, DateTime.Now.Date, DateTime.Now.Date);

            // The factor defaults to 100 when today has no user factor; otherwise the entry with
            // the latest date wins, and among entries with the same date the first one in the list
            // is kept.
            var date = DateTime.MinValue;
            double factor = 100;
            foreach (var uf in allUserFactors)
            {
                if (uf.Date.Date > date.Date)
                {
                    factor = uf.Value;
                    date = uf.Date.Date;
                }
            }

            var kcText = string.Empty;
            double kc = 1;
            double depth = 0;
            var depthText = string.Empty;
            if (!onlyPreviewData)
            {
                // A fixed Kc comes straight from the crop type; otherwise the last entry of
                // today's Kc list is used, and 1 stays when that list is null or empty.
                if (ct.UseFixKc)
                {
                    kc = ct.Kc;
                }
                else
                {
                    var listKc = await service.GetKcList(ct.Id, DateTime.Today, DateTime.Now);
                    if (listKc != null && listKc.Count > 0)
                    {
                        var tmpKc = listKc[listKc.Count - 1];
                        kc = tmpKc.Value;
                    }
                }
                // The Kc text has two decimals, formatted by the shared utility.
                kcText = SYTAREX.Common.Utilities.GetFormattedValue(kc, 2, null);

                // Depth is the last entry of today's daily-depth list, 0 if there is none, and its
                // text carries the abbreviation of the project's depth unit from the cache.
                var listDailyDepth = await service.GetDailyDepthList(ct.Id, DateTime.Today, DateTime.Now);
                if (listDailyDepth != null && listDailyDepth.Count > 0)
                {
                    var tmpDailyDepth = listDailyDepth[listDailyDepth.Count - 1];
                    depth = tmpDailyDepth.Depth;
                }
                var depthUnit = CacheData.Cache.GetUnit(project.DepthUnit);
                depthText = SYTAREX.Common.Utilities.GetFormattedValue(depth, 2, null) + " " + depthUnit.Abbreviation;
            }

            // The synchronous overload sets the base fields and the user's authority; the values
            // found above are then copied onto it.
            var model = GetModel(ct, project);
            model.Factor = factor;
            if (!onlyPreviewData)
            {
                model.KC = kc;
                model.KCText = kcText;
                model.Depth = depth;
                model.DepthText = depthText;
            }

            return model;
        }

        /// <summary>
        /// Wraps the crop type in a model, sets the authority the current user has on it, and
        /// attaches the given project.
        /// </summary>
        private CropTypeModel GetModel(CropType ct, SYTAREX.Domain.Project project)
        {
            if (ct == null)
                return null;

            var model = new CropTypeModel(ct);
            model.SetAuthority(ct, this.CurrentUser);
            model.Project = project;
            return model;
        }

        /// <summary>
        /// Full details page: AJAX requests get the Details view alone, other requests get it
        /// inside the "detailsFullLayout" layout.
        /// </summary>
        public virtual async Task<ActionResult> CurrentData(int id)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            // The cache is prepared before the model is built, because GetModel reads the depth
            // unit from CacheData.
            await ElreLioUtils.PrepareCacheData();
            var model = await GetModel(id);
            if (model == null)
                return HttpNotFound(string.Format("No data for id={0}", id));

            model.User = CurrentUser;
            ViewBag.PageName = "cropType-details";
            ViewBag.CurrentURL = Request.RawUrl;
            if (Request.IsAjaxRequest())
                return View("Details", model);
            else
                return View("Details", "detailsFullLayout", model);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SetFactor(int id, double factor)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            if (id <= 0)
                return ErrorResponse("InvalidData");

            var cropType = await GetCropType(id);
            if (cropType == null)
                return ErrorResponse("InvalidData");

            if (factor < cropType.MinimumFactor || factor > cropType.MaximumFactor)
                return ErrorResponse("RangeError");

            var service = new CropTypeSAL { SpecialUserId = UserId };
            var userFactorList = await service.GetUserFactorList(id, DateTime.Now.Date, DateTime.Now.Date);
            cropType.CropTypeUserFactors = new TrackableEntities.Client.ChangeTrackingCollection<CropTypeUserFactor>(userFactorList, false);
            // Supervisors may always set the factor; other users need a CropTypeUsers entry with
            // their id and an Authority above zero.
            if (!CurrentUser.User.Supervisor && cropType.CropTypeUsers.Where(ctu => ctu.UserId == UserId && ctu.Authority > 0).Count() == 0)
                return ErrorResponse("NotAuthorized");

            // The crop type is wrapped in a change-tracking collection so that Save sends the
            // Added and Deleted states set on its factors below.
            var ctList = new TrackableEntities.Client.ChangeTrackingCollection<CropType>(new CropType[] { cropType });
            if (userFactorList != null)
            {
                // Tracking is switched off while today's existing factors are attached to the crop
                // type, so that attaching them does not mark them as new.
                ctList.SetTracking(false);
                foreach (var uf in userFactorList)
                {
                    uf.CropType = cropType;
                    if (!cropType.CropTypeUserFactors.Contains(uf))
                        cropType.CropTypeUserFactors.Add(uf);
                }
                ctList.SetTracking(true);

                // Every factor dated today is marked Deleted, so after the save the new entry is
                // the only one left for today.
                for (var i = 0; i < cropType.CropTypeUserFactors.Count; i++)
                {
                    if (cropType.CropTypeUserFactors[i].Date.Date == DateTime.Today)
                    {
                        cropType.CropTypeUserFactors[i].TrackingState = TrackableEntities.TrackingState.Deleted;
                    }
                }
            }

            // The new factor for today is marked Added, and the crop type's own Factor is updated
            // to the same value before the save.
            var objFactor = new CropTypeUserFactor();
            objFactor.TrackingState = TrackableEntities.TrackingState.Added;
            objFactor.Date = DateTime.Today;
            objFactor.Value = factor;
            objFactor.CropType = cropType;
            objFactor.CropTypeId = cropType.Id;
            cropType.CropTypeUserFactors.Add(objFactor);
            cropType.Factor = factor;
            await service.Save(cropType);

            return new HttpStatusCodeResult(System.Net.HttpStatusCode.OK);
        }

        /// <summary>
        /// AJAX-only details panel; noclps goes to the view through ViewBag and defaults to -1.
        /// </summary>
        public virtual async Task<ActionResult> Details(int id, int noclps = -1)
        {
            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index");

            if (!await LoginUser())
                return UserNotAuthenticate();

            await ElreLioUtils.PrepareCacheData();
            var sal = new CropTypeSAL { SpecialUserId = UserId };
            var model = await GetModel(id);
            if (model == null)
                return HttpNotFound(string.Format("No data for id={0}", id));

            model.User = CurrentUser;
            ViewBag.noclps = noclps;
            return PartialView(model);
        }
    }
}
