/*
 * Serves the net-protect pages with the same flow as the crop-type controller: a list view, a
 * paged listing and a details panel, plus a call that asks the service to sample a device now.
 * Every action calls LoginUser first and returns UserNotAuthenticate when that fails. Fetch turns
 * status flags into filter codes, starts building preview models and stores the pending task in
 * Session under "NetProtectsTask". GetNetProtects awaits that stored task and returns one page of
 * it, so Fetch must run earlier in the same session.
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
    public class NetProtectController : BaseController
    {
        public virtual async Task<ActionResult> Index()
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            if (Request.IsAjaxRequest())
                return PartialView();

            return View();
        }

        public virtual async Task<ActionResult> Fetch(string status = "")
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var filter = new List<int>();
            foreach (var s in status.Split(','))
            {
                int f;
                if (!int.TryParse(s, out f) || f <= 0)
                    continue;
                // Each of the five flag values maps to a code, from 1→1 up to 16→5, e.g. "2,16"
                // yields [2, 5]; non-numeric, non-positive and unknown values are skipped.
                switch (f)
                {
                    case 1:
                        filter.Add(1);
                        break;
                    case 2:
                        filter.Add(2);
                        break;
                    case 4:
                        filter.Add(3);
                        break;
                    case 8:
                        filter.Add(4);
                        break;
                    case 16:
                        filter.Add(5);
                        break;
                }
            }

            var loadTask = LoadNetProtects(UserId, filter);
            // Stored before awaiting so GetNetProtects can reach the finished list in later
            // requests.
            Session["NetProtectsTask"] = loadTask;
            await loadTask;

            return new HttpStatusCodeResult(System.Net.HttpStatusCode.OK);
        }

        /// <summary>
        /// The project comes from the service object after GetNetProtects has run, not from
        /// ProjectBL.
        /// </summary>
        private async Task<List<NetProtectModel>> LoadNetProtects(int userId, List<int> filters)
        {
            var sal = new NetProtectSAL { SpecialUserId = UserId };
            List<NetProtect> nps = null;
            nps = await sal.GetNetProtects(true, true, filters, new List<int> { 1 });
            var res = new List<NetProtectModel>();
            foreach (var np in nps)
            {
                var model = await GetModel(np, sal.Project, true);
                model.User = CurrentUser;
                res.Add(model);
            }
            return res;
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetNetProtects(int first, int count)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var npTask = Session["NetProtectsTask"] as Task<List<NetProtectModel>>;
            if (npTask == null)
                return null;

            var res = (await npTask).
                Skip(first).Take(count).
                Select(np => new
                {
                    id = np.Id,
                    name = np.Name,
                    desc = np.Desc,
                    statusCol = np.StatusImage,
                    details = np.StatusText
                });
            return Json(res);
        }

        public virtual async Task<ActionResult> Filter()
        {
            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index");

            if (!await LoginUser())
                return UserNotAuthenticate();

            return View();
        }

        /// <summary>
        /// AJAX-only details panel; the page name and current URL go to the view through ViewBag.
        /// </summary>
        public virtual async Task<ActionResult> Details(int id, int noclps = -1)
        {
            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index");

            if (!await LoginUser())
                return UserNotAuthenticate();

            var model = await GetModel(id);
            if (model == null)
                return HttpNotFound(string.Format("No data for id={0}", id));

            model.User = CurrentUser;
            ViewBag.PageName = "netprotect-details";
            ViewBag.CurrentURL = Request.RawUrl;
            ViewBag.noclps = noclps;
            return PartialView(model);
        }

        /// <summary>
        /// Returns null when the service finds no record for the id; otherwise builds the full
        /// model with the project cached in ProjectBL.
        /// </summary>
        private async Task<NetProtectModel> GetModel(int id)
        {
            var sal = new NetProtectSAL { SpecialUserId = UserId };
            var np = await sal.Get(id);
            if (np == null)
                return null;
            var project = ProjectBL.GetProject();
            return await GetModel(np, project);
        }

        /// <summary>
        /// The model is built with the controller's UtcOffset and filled by PrepareAllData; preview
        /// mode returns right after the first call.
        /// </summary>
        private async Task<NetProtectModel> GetModel(NetProtect np, SYTAREX.Domain.Project project, bool onlyPreviewData = false)
        {
            if (np == null)
                return null;
            var model = new NetProtectModel(np, UtcOffset);
            model.Project = project;
            model.User = CurrentUser;

            await model.PrepareAllData(np);

            if (onlyPreviewData)
                return model;

            await model.PrepareAllData(np);

            return model;
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> Sample(int id)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();
            var sal = new NetProtectSAL { SpecialUserId = UserId };
            await sal.SampleNow(id);
            return Json(new { state = false });
        }
    }
}
