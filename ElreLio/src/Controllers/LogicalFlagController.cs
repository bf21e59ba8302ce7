/*
 * Serves the logical flag pages and their AJAX endpoints for the signed-in user. Each action first
 * calls LoginUser and returns UserNotAuthenticate when it fails, but Filter and Details reject
 * non-AJAX requests even before that check. Fetch turns the status codes into filters, builds the
 * model list through LoadLogicFlags and keeps the pending task in session. GetLogicFlags later
 * pages through that stored list, so Fetch must run first. The other POST actions work through a
 * LogicFlagSAL made with the current UserId to report status, request sampling or save a location.
 */
using ElreLio.AppLogic;
using ElreLio.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web.Mvc;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using TrackableEntities.Client;


namespace ElreLio.Controllers
{
    [Authorize]
    public class LogicalFlagController : BaseController
    {
        /// <summary>
        /// AJAX requests get a partial view without the layout, and other requests get the full
        /// view.
        /// </summary>
        public virtual async Task<ActionResult> Index()
        {
            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            if (Request.IsAjaxRequest())
            {
                return PartialView();
            }

            return View();
        }

        public virtual async Task<ActionResult> Fetch(int fieldUnitId = 0, int domainId = 0, string status = "")
        {
            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            // status is a comma-separated list of codes: 1 adds the On filter and 2 adds the Off
            // filter. Text that does not parse, zero, negative values and other codes are dropped,
            // so "2,x,0,1" gives [Off, On]. An empty or null status gives no filters.
            var filters = new List<int>();
            foreach (var idString in (status ?? "").Split(','))
            {
                var id = 0;
                if (int.TryParse(idString, out id) && id > 0)
                {
                    switch (id)
                    {
                        case 1: filters.Add((int)LogicFlagBL.FilterId.On); break;
                        case 2: filters.Add((int)LogicFlagBL.FilterId.Off); break;
                    }
                }
            }

            var task = LoadLogicFlags(UserId, fieldUnitId, domainId, filters);
            // The task, not its list, is stored under LogicFlagsTask and replaces any earlier one.
            // It is awaited before OK is returned, so GetLogicFlags later reads a finished result.
            Session["LogicFlagsTask"] = task;

            await task;

            return new HttpStatusCodeResult(HttpStatusCode.OK);
        }

        private async Task<List<LogicalFlagModel>> LoadLogicFlags(int userId, int fieldUnitId, int domainId, List<int> filters)
        {
            var sal = new LogicFlagSAL() {
                SpecialUserId = UserId,
            };

            Task<List<LogicFlag>> task = null;
            var statuses = new List<int>() { 1 };
            // A positive domainId wins over fieldUnitId, and with domainId 0 the flags of
            // fieldUnitId are loaded. Both queries get the same filters and a status list holding
            // only 1.
            if (domainId > 0)
            {
                task = sal.GetByDomain(domainId, true, 0, filters, statuses);
            }
            else
            {
                task = sal.GetByFieldUnitId(fieldUnitId, true, true, 0, filters, statuses);
            }

            var logicFlags = await task;
            var mapFieldUnits = await ElreLioUtils.GetFieldUnits(IccEntityType.LogicFlag, logicFlags);

            var list = new List<LogicalFlagModel>();
            // Each flag is paired with the field unit found in the map under its FieldUnitId, and
            // the list keeps the order the query returned.
            foreach (var f in logicFlags)
            {
                var model = new LogicalFlagModel(f, mapFieldUnits[f.FieldUnitId], UtcOffset);
                list.Add(model);
            }

            return list;
        }

        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetLogicFlags(int first, int count)
        {
            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            // Reads the list stored by the latest Fetch in this session. Without one the action
            // returns null, which MVC sends as an empty response.
            var task = Session["LogicFlagsTask"] as Task<List<LogicalFlagModel>>;
            if (task == null)
            {
                return null;
            }

            // Pages by position: first=20 and count=10 give the 21st through 30th flags, or fewer
            // near the end. tag is always empty for flags.
            var data = (from f in (await task).Skip(first).Take(count)
                        select new { id = f.Id, name = f.Name, desc = f.Desc, image=f.StatusImage, tag="" });

            return Json(data);
        }

        public virtual async Task<ActionResult> Filter()
        {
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

        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> Sample(int id)
        {
            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            var sal = new LogicFlagSAL() {
                SpecialUserId = UserId,
            };

            var f = await sal.Get(id);
            if (f == null)
            {
                return Json(new { error = true });
            }

            // Sampling is requested for the whole field unit that owns the flag.
            await sal.Sample(f.FieldUnitId, true);
            return Json(new { error = false });
        }

        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SampleLogicFlags(int fieldUnitId = 0, int domainId = 0)
        {
            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            var sal = new LogicFlagSAL() {
                SpecialUserId = UserId,
            };

            List<LogicFlag> flags = null;
            if (domainId > 0)
            {
                flags = await sal.GetByDomain(domainId, false, 0, null, null);
            }
            else
            {
                flags = await sal.GetByFieldUnitId(fieldUnitId, false);
            }

            // Collects each field unit once, so flags on units 5, 5 and 7 give [5, 7], and one
            // Sample call covers both units.
            var fuids = new List<int>();
            foreach (var f in flags)
            {
                if (!fuids.Contains(f.FieldUnitId)) { fuids.Add(f.FieldUnitId); }
            }

            await sal.Sample(fuids, true);
            return Json(new { });
        }

        public virtual async Task<ActionResult> Details(int id, int noclps = -1)
        {
            if (!Request.IsAjaxRequest())
            {
                return RedirectToAction("Index");
            }

            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            var sal = new LogicFlagSAL() { SpecialUserId = UserId };
            var logicFlag = await sal.Get(id);
            if(logicFlag == null) { return null; }

            var fu = await ElreLioUtils.GetFieldUnit(logicFlag.FieldUnitId);

            var model = new LogicalFlagModel(logicFlag, fu, UtcOffset);
            model.User = CurrentUser;

            // noclps reaches the view unchanged through ViewBag and is -1 when not given.
            ViewBag.noclps = noclps;
            return PartialView(model);
        }

        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetCurrentStatus(string[] elements)
        {
            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            if (elements == null || elements.Length == 0)
            {
                return null;
            }

            var ids = new List<int>();
            foreach (var idstr in elements)
            {
                var id = 0;
                // Entries that do not parse are skipped, so ["3","a","7"] queries ids 3 and 7.
                if (int.TryParse(idstr, out id))
                {
                    ids.Add(id);
                }
            }

            var sal = new LogicFlagSAL() { SpecialUserId = UserId };
            var flags = await sal.Get(ids);

            var statusData = new List<object>();
            var mapFieldUnits = await ElreLioUtils.GetFieldUnits(IccEntityType.LogicFlag, flags);

            foreach (var f in flags)
            {
                var model = new LogicalFlagModel(f, mapFieldUnits[f.FieldUnitId], UtcOffset);
                // isError is always false for flags, and isAlarm mirrors the model's IsOn.
                statusData.Add(new { id = model.Id, isError = false, isAlarm = model.IsOn });
            }

            return Json(statusData.ToArray());
        }

        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SetLocation(int id, double latitude, double longitude, double accuracy)
        {
            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            var sal = new LogicFlagSAL() { SpecialUserId = UserId };

            var model = await sal.Get(id);
            if (model == null)
            {
                return Json(new { error = true });
            }

            // Wrapping the loaded flag in a ChangeTrackingCollection turns on change tracking for
            // it, so the coordinate assignments below mark it modified before Save. For that
            // reason it has to come before them.
            var changedFlags = new ChangeTrackingCollection<LogicFlag>(new List<LogicFlag> { model });

            model.Latitude = latitude;
            model.Longitude = longitude;

            await sal.Save(model);

            return Json(new { error = false });
        }
    }
}
