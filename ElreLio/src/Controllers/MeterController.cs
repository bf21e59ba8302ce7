/*
 * Serves the meter pages and their AJAX endpoints for the signed-in user. Each action checks
 * LoginUser first, but Filter and Details reject non-AJAX requests before that check. Fetch maps
 * status codes to MeterBL filters, builds MeterModel objects through LoadMeters and keeps that
 * task in session. GetMeters pages through the result, so Fetch must run first. Details and
 * GetCurrentStatus build fully prepared models through GetModel, which loads the meter's field
 * unit, its physical connection text and its owning main line or fert pump. The sampling actions
 * and SetLocation work through a MeterDI_SAL made with the current UserId.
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
    public class MeterController : BaseController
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

        public virtual async Task<ActionResult> Fetch(int fieldUnitId = 0, int domainId = 0, string status="")
        {
            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            var filters = new List<int>();
            // Each positive code becomes a MeterBL filter, and several codes share one filter. For
            // example, "1,3,8" gives [HardwareFail, HardwareFail, LowDayAcc], with the duplicate
            // kept. Code 2, codes above 16 and text that does not parse add nothing, and an empty
            // status gives no filters.
            foreach (var idString in status.Split(','))
            {
                var id = 0;
                if (int.TryParse(idString, out id) && id > 0)
                {
                    switch (id)
                    {
                        case 1: filters.Add((int)MeterBL.FilterId.HardwareFail); break;
                        case 3: filters.Add((int)MeterBL.FilterId.HardwareFail); break;
                        case 4: filters.Add((int)MeterBL.FilterId.CommFail); break;
                        case 5: filters.Add((int)MeterBL.FilterId.CommFail); break;
                        case 6: filters.Add((int)MeterBL.FilterId.HardwareFail); break;
                        case 7: filters.Add((int)MeterBL.FilterId.HardwareFail); break;
                        case 8: filters.Add((int)MeterBL.FilterId.LowDayAcc); break;
                        case 9: filters.Add((int)MeterBL.FilterId.HighDayAcc); break;
                        case 10: filters.Add((int)MeterBL.FilterId.HighDayAcc); break;
                        case 11: filters.Add((int)MeterBL.FilterId.HighWeekAcc); break;
                        case 12: filters.Add((int)MeterBL.FilterId.LowDayAcc); break;
                        case 13: filters.Add((int)MeterBL.FilterId.HardwareFail); break;
                        case 14: filters.Add((int)MeterBL.FilterId.HighDayAcc); break;
                        case 15: filters.Add((int)MeterBL.FilterId.FreeMeter); break;
                        case 16: filters.Add((int)MeterBL.FilterId.OK); break;
                    }
                }
            }

            var task = LoadMeters(UserId, fieldUnitId, domainId, filters);
            // The task is stored under MetersTask and replaces any earlier one. It is awaited
            // before OK is returned, so GetMeters later reads a finished list.
            Session["MetersTask"] = task;
            
            await task;
            
            return new HttpStatusCodeResult(HttpStatusCode.OK);
        }

        private async Task<List<MeterModel>> LoadMeters(int userId, int fieldUnitId, int domainId, List<int> filters)
        {
            var sal = new MeterDI_SAL() { SpecialUserId = UserId };

            Task<List<MeterLookupData>> task = null;
            var statuses = new List<int>() { 1 };
            // A positive domainId wins over fieldUnitId. Both lookups get the same filters and a
            // status list holding only 1.
            if (domainId > 0)
            {
                task = sal.GetMeterLookupInDomain(domainId, filters, statuses);
            }
            else
            {
                task = sal.GetMeterLookupInFieldUnit(fieldUnitId, filters, statuses);
            }

            var meters = await task;
            // The field unit map is built from the FieldUnitId of the returned meters, and each
            // model below takes its unit from that map.
            var mapFieldUnits = await ElreLioUtils.GetFieldUnits(meters.Distinct().Select(m => m.FieldUnitId).ToList());

            // PrepareCacheData runs once, before any model's PrepareAllData, rather than once per
            // meter.
            await ElreLioUtils.PrepareCacheData();

            var list = new List<MeterModel>();
            foreach (var m in meters)
            {
                var model = new MeterModel(m, mapFieldUnits[m.FieldUnitId], UtcOffset);
                // Models are prepared one after another with PrepareAllData(false), and the list
                // keeps query order.
                await model.PrepareAllData(false);
                list.Add(model);
            }

            return list;
        }

        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetMeters(int first, int count)
        {
            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            // Reads the list stored by the latest Fetch in this session. Without one the action
            // returns null, which MVC sends as an empty response.
            var task = Session["MetersTask"] as Task<List<MeterModel>>;
            if (task == null)
            {
                return null;
            }

            // first=20 and count=10 give the 21st through 30th meters, and tag carries the model's
            // FormattedFlow.
            var data = (from m in (await task).Skip(first).Take(count)
                        select new { id = m.Id, name = m.Name, desc = m.Desc, image=m.StatusImage, tag=m.FormattedFlow });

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

        /// <summary>
        /// With onlyPreviewData the model only runs PrepareAllData(true) and gets no physical
        /// connection text. Otherwise the text is built from the meter's field unit, connection
        /// type, IO module and channel. OwnerType then picks what goes to PrepareAllData: the
        /// owning MainLine or FertPump loaded by OwnerID, or false for any other owner type.
        /// </summary>
        async Task<MeterModel> GetModel(MeterDI meter, bool onlyPreviewData = false)
        {
            var fu = await ElreLioUtils.GetFieldUnit(meter.FieldUnitId);
            var model = new MeterModel(meter, fu, UtcOffset);
            model.User = CurrentUser;

            if (onlyPreviewData)
            {
                await model.PrepareAllData(true);
                return model;
            }
            else
            {
                model.PhysicalConnection 
                    = await ElreLioUtils.FillPhysicalConnectionStr(meter.FieldUnitId, meter.PhysicalConnectionType,
                                  meter.IOModuleId, meter.IOModuleChannel);

                MainLine ml = null;
                FertPump fertPump = null;
                if (meter.OwnerType == (int)IccEntityType.MainLine)
                {
                    var sal = new MainLineSAL();
                    ml = await sal.Get(meter.OwnerID);
                    await model.PrepareAllData(ml);
                }
                else if(meter.OwnerType == (int)IccEntityType.FertPump)
                {
                    var sal = new FertPumpSAL();
                    fertPump = await sal.Get(meter.OwnerID);
                    await model.PrepareAllData(fertPump);
                }
                else
                {
                    await model.PrepareAllData(false);
                }

                return model;
            }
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

            var sal = new MeterDI_SAL() { SpecialUserId = UserId };
            var meter = await sal.Get(id, false, true);
            if (meter == null) { return null; }

            // Details takes the full GetModel path, with connection text and owner data.
            var model = await GetModel(meter);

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

            var sal = new MeterDI_SAL() { SpecialUserId = UserId };
            var meters = await sal.Get(ids);

            var statusData = new List<object>();
            foreach (var m in meters)
            {
                // Each meter goes through the full GetModel path, one at a time. So every id costs
                // a field unit lookup, a connection text lookup and possibly an owner lookup
                // before its alarm state and flow are reported.
                var model = await GetModel(m);
                statusData.Add(new { id = model.Id, isAlarm = model.IsAlarm, flow = model.FormattedFlow });
            }

            return Json(statusData.ToArray());
        }

        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> Sample(int id)
        {
            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            var sal = new MeterDI_SAL() { SpecialUserId = UserId };

            var m = await sal.Get(id);
            if (m == null)
            {
                return Json(new { error = true });
            }

            // Passes both the meter's field unit and the meter id to Sample, whereas SampleMeters
            // passes 0 as the second argument.
            await sal.Sample(m.FieldUnitId, id, true);
            return Json(new { error = false });
        }

        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SampleRemoteMeter(int id)
        {
            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            var sal = new MeterDI_SAL() { SpecialUserId = UserId };
            // The meter is not loaded first here. Its id goes in the first list, the second list
            // is empty, and the reply is an empty JSON object.
            await sal.SampleFromRemote(new List<int>() { id }, new List<int>());

            return Json(new { });
        }

        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SampleMeters(int fieldUnitId = 0, int domainId = 0)
        {
            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            var sal = new MeterDI_SAL() { SpecialUserId = UserId };

            List<MeterDI> meters = null;
            if (domainId > 0)
            {
                meters = await sal.GetMeterDIsInDomain(domainId, false, false, false, 0, null, null);
            }
            else
            {
                meters = await sal.GetMeterDIsInFieldUnit(fieldUnitId, false, false, false, false, 0, null, null);
            }

            // Collects each field unit once, so meters on units 5, 5 and 7 give [5, 7], and one
            // Sample call covers both units.
            var fuids = new List<int>();
            foreach (var m in meters)
            {
                if (!fuids.Contains(m.FieldUnitId)) { fuids.Add(m.FieldUnitId); }
            }

            await sal.Sample(fuids, 0, true);
            return Json(new { });
        }

        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SetLocation(int id, double latitude, double longitude, double accuracy)
        {
            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            var sal = new MeterDI_SAL() { SpecialUserId = UserId };

            var model = await sal.Get(id);
            if (model == null)
            {
                return Json(new { error = true });
            }

            // Wrapping the loaded meter in a ChangeTrackingCollection turns on change tracking for
            // it, so the coordinate assignments below mark it modified before Save. For that
            // reason it has to come before them.
            var changedFlags = new ChangeTrackingCollection<MeterDI>(new List<MeterDI> { model });

            model.Latitude = latitude;
            model.Longitude = longitude;

            await sal.Save(model);

            return Json(new { error = false });
        }
    }
}
