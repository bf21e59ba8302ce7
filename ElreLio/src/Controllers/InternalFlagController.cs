/*
 * Serves the internal-flag screens, and every public action first awaits LoginUser and returns
 * UserNotAuthenticate when it fails. Fetch turns a comma-separated status string into filter ids,
 * starts LoadInternalFlags and stores the running task in session under "InternalFlagsTask".
 * GetInternalFlags later pages through that same task's result, so Fetch must run before any
 * paging call. The other actions use a DummyFlagSAL given the current UserId to show one flag,
 * report on/off state for a set of ids, request sampling of the field units behind flags, and save
 * a flag's coordinates.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using ElreLio.AppLogic;
using ElreLio.Models;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Application.Helper;
using SYTAREX.Resources;
using TrackableEntities.Client;

namespace ElreLio.Controllers
{
    /// <summary>
    /// Authorize turns away anonymous requests before any action runs; the LoginUser check inside
    /// each action is a second gate.
    /// </summary>
    [Authorize]
    public class InternalFlagController : BaseController
    {
        public virtual async Task<ActionResult> Index()
        {
            if (!(await LoginUser()))
            {
                return UserNotAuthenticate();
            }
            else
            {
                // Ajax requests get the view without its layout so it can be inserted into a page
                // already shown; other requests get the full view.
                if (Request.IsAjaxRequest())
                {
                    return PartialView();
                }
                else
                {
                    return View();
                }
            }
        } //Index

        public virtual async Task<ActionResult> Fetch(int fieldUnitId = 0, int domainId = 0, string status = "")
        {
            if (!(await LoginUser()))
            {
                return UserNotAuthenticate();
            }

            //Process filter (get the list of status)
            List<int> filters = new List<int>();
            // Only tokens 1 and 2 add filters. For status "1,2,x,0" the list becomes [On, Off],
            // because "x" fails to parse and 0 fails the value > 0 test. An empty status splits
            // into one empty token, so the list stays empty. Repeated tokens such as "1,1" add On
            // twice.
            foreach (var strValue in status.Split(new char[] { ',' }))
            {
                int value = 0;
                if (int.TryParse(strValue, out value) && (value > 0))
                {
                    if (value == 1)
                    {
                        filters.Add((int)DummyFlagBL.FilterId.On);
                    }
                    else if (value == 2)
                    {
                        filters.Add((int)DummyFlagBL.FilterId.Off);
                    }
                }
            }

            var task = LoadInternalFlags(UserId, fieldUnitId, domainId, filters);
            // The task goes into session before it is awaited, so GetInternalFlags awaits this
            // same task and reuses its list instead of querying again.
            Session["InternalFlagsTask"] = task;
            await task;
            return new HttpStatusCodeResult(HttpStatusCode.OK);
        } //Fetch

        async Task<List<InternalFlagModel>> LoadInternalFlags(int userId, int fieldUnitId, int domainId, List<int> filters)
        {
            DummyFlagSAL serviceDummy = new DummyFlagSAL() { SpecialUserId = UserId };

            var iccStatusNormal = new List<int>() { 1 };
            Task<List<DummyFlag>> task;
            // A positive domainId wins and the query runs by domain. Otherwise it runs by
            // fieldUnitId, which is 0 when the caller omits it. Both calls pass the status filters
            // and a one-element list holding 1.
            if (domainId > 0)
            {
                task = serviceDummy.GetByDomain(domainId, true, true, IccEntityType.None, filters, iccStatusNormal);
            }
            else
            {
                task = serviceDummy.GetByFieldUnitId(fieldUnitId, true, true, IccEntityType.None, filters, iccStatusNormal);
            }
            await task;
            var internalFlags = task.Result;

            // Field units for all flags are fetched in one call, then looked up per flag by
            // FieldUnitId, so the loop below needs no further awaits.
            var fieldUnits = await ElreLioUtils.GetFieldUnits<DummyFlag>(IccEntityType.DummyFlag, internalFlags);

            List<InternalFlagModel> models = new List<InternalFlagModel>();
            foreach (var internalFlag in internalFlags)
            {
                InternalFlagModel model = new InternalFlagModel(internalFlag, fieldUnits[internalFlag.FieldUnitId], UtcOffset);
                models.Add(model);
            }
            return models;
        } //LoadInternalFlags

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetInternalFlags(int first, int count)
        {
            if (!(await LoginUser()))
            {
                return UserNotAuthenticate();
            }

            var internalFlagsTask = Session["InternalFlagsTask"] as Task<List<InternalFlagModel>>;
            if (internalFlagsTask == null)
            {
                return null;
            }

            // Awaiting a finished task returns its stored list at once. Skip and Take cut one
            // page: first = 20 and count = 10 give the 21st to 30th models, and a page past the
            // end is empty.
            var internalFlags = (await internalFlagsTask).Skip(first).Take(count);

            // StatusText is always an empty string in this list.
            var data = internalFlags.Select(f => new { f.Id, f.Name, f.Desc, f.StatusImage, StatusText = "" });

            return Json(data);
        } //GetInternalFlags

        public virtual async Task<ActionResult> Filter()
        {
            // The login check only runs for Ajax requests; others are redirected to Index first.
            if (!Request.IsAjaxRequest())
            {
                return RedirectToAction("Index");
            }
            else if (!(await LoginUser()))
            {
                return UserNotAuthenticate();
            }
            else
            {
                return View();
            }
        } //Filter

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> Sample(int id)
        {
            if (!(await LoginUser())) return UserNotAuthenticate();

            DummyFlagSAL serviceFlag = new DummyFlagSAL() { SpecialUserId = UserId };

            var flag = await serviceFlag.Get(id);
            if (flag == null) return Json(new { error = true });

            // Sampling is requested for the flag's whole field unit, not the flag alone. An
            // unknown id returns error true before this call.
            await serviceFlag.Sample(flag.FieldUnitId, true);

            return Json(new { error = false });
        } //Sample

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SampleInternalFlags(int fieldUnitId = 0, int domainId = 0)
        {
            if (!(await LoginUser())) return UserNotAuthenticate();

            DummyFlagSAL serviceFlag = new DummyFlagSAL() { SpecialUserId = UserId };

            List<DummyFlag> dummyFlags = null;
            // This uses the same domain-or-field-unit choice as LoadInternalFlags, but with both
            // flags false and no status filters.
            if (domainId > 0)
            {
                dummyFlags = await serviceFlag.GetByDomain(domainId, false, false); //No ancestors with geography, no children
            }
            else
            {
                dummyFlags = await serviceFlag.GetByFieldUnitId(fieldUnitId, false, false); //No ancestors with geography, no children
            }

            //Field units to sample (unique)
            var fieldUnitIds = new List<int>();
            // Each field unit is collected once, in first-seen order: flags on units 5, 5 and 7
            // yield [5, 7].
            foreach (var flag in dummyFlags)
            {
                if (!fieldUnitIds.Contains(flag.FieldUnitId))
                {
                    fieldUnitIds.Add(flag.FieldUnitId);
                }
            }

            await serviceFlag.Sample(fieldUnitIds, true);

            return Json(new { });
        } //SampleInternalFlags

        public virtual async Task<ActionResult> Details(int id, int noclps = -1)
        {
            if (!Request.IsAjaxRequest())
            {
                return RedirectToAction("Index");
            }
            else if (!(await LoginUser()))
            {
                return UserNotAuthenticate();
            }
            else
            {
                DummyFlagSAL service = new DummyFlagSAL() { SpecialUserId = UserId };
                var uf = await service.Get(id);
                if (uf == null) return null;
                FieldUnit fieldUnitFlag = await ElreLioUtils.GetFieldUnit(uf.FieldUnitId);
                var internalFlag = new InternalFlagModel(uf, fieldUnitFlag, UtcOffset);
                internalFlag.User = CurrentUser;
                
                // noclps reaches the view unchanged, and it is -1 when the request omits it.
                ViewBag.noclps = noclps;
                
                return PartialView(internalFlag);
            }
        } //Details

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetCurrentStatus(string[] elements)
        {
            if (!(await LoginUser()))
            {
                return UserNotAuthenticate();
            }

            var ids = elements;
            // A null or empty array ends the request with a null result before any service call.
            if ((ids == null) || (ids.Length == 0)) return null;

            var idsInt = new List<int>();
            // Ids that are not integers are dropped: ["3", "a", "9"] yields [3, 9].
            foreach (var id in ids)
            {
                int idInt;
                if (int.TryParse(id, out idInt)) idsInt.Add(idInt);
            }

            DummyFlagSAL serviceFlag = new DummyFlagSAL() { SpecialUserId = UserId };
            var flags = await serviceFlag.Get(idsInt);

            var statusData = new List<object>();

            var fieldUnits = await ElreLioUtils.GetFieldUnits<DummyFlag>(IccEntityType.DummyFlag, flags);

            foreach (var flag in flags)
            {
                InternalFlagModel flagModel = new InternalFlagModel(flag, fieldUnits[flag.FieldUnitId], UtcOffset);
                // HasSampleError is always false here, and IsOn comes from the model built over
                // the flag and its field unit.
                statusData.Add(new { Id = flagModel.Id, HasSampleError = false, flagModel.IsOn });
            }

            return Json(statusData.ToArray());
        } //GetCurrentStatus

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SetLocation(int id, double latitude, double longitude, double accuracy)
        {
            if (!(await LoginUser())) return UserNotAuthenticate();

            DummyFlagSAL service = new DummyFlagSAL() { SpecialUserId = UserId };
            var flag = await service.Get(id);
            if (flag == null) return Json(new { error = true });

            var flagsToSave = new ChangeTrackingCollection<DummyFlag>(new List<DummyFlag>() { flag });
            // Only Latitude and Longitude change on the loaded flag before Save writes it through
            // the service.
            flag.Latitude = latitude;
            flag.Longitude = longitude;
            await service.Save(flag);
            return Json(new { error = false });
        } //SetLocation
    }
}
