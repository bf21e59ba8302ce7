/*
 * Serves the virtual meter pages and their AJAX calls. Every public action first calls LoginUser
 * and returns UserNotAuthenticate if it fails. Listing takes two calls in order: Fetch starts
 * loading the view models and keeps the running task in Session under "VirtualMetersTask".
 * GetVirtualMeters then awaits that same task and returns one page of rows, so it only has data
 * after Fetch has run in the same session. The other actions use VirtualMeterSAL, with
 * SpecialUserId set to the current user, to read, sample or relocate meters one at a time or by
 * field unit or domain.
 */
namespace ElreLio.Controllers
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Threading.Tasks;
    using System.Web.Mvc;

    using SYTAREX.Domain;
    using SYTAREX.Application;

    using ElreLio.AppLogic;
    using ElreLio.Models;

    [Authorize]
    public class VirtualMeterController : BaseController
    {
        /// <summary>
        /// AJAX requests get the partial view so the page can be inserted into an existing layout;
        /// other requests get the full view.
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
        /// Loads the list but returns only a 200 status; the rows are read later through
        /// GetVirtualMeters.
        /// </summary>
        public virtual async Task<ActionResult> Fetch(int fieldUnitId = 0, int domainId = 0, string status = "")
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var filters = new List<int>();
            // The default empty status splits into one empty token that fails to parse, so the
            // filter list stays empty.
            foreach (var chr in status.Split(','))
            {
                var val = 0;
                // Tokens that are not numbers, and zero or negative values, are skipped.
                if (!int.TryParse(chr, out val) || val <= 0)
                    continue;

                // Only 1 and 5 through 16 are kept; for example "1,3,5,20" gives [1, 5].
                // Duplicates are kept, so "5,5" gives [5, 5].
                switch (val)
                {
                    case 1:
                        filters.Add(1); break;
                    case 5:
                        filters.Add(5); break;
                    case 6:
                        filters.Add(6); break;
                    case 7:
                        filters.Add(7); break;
                    case 8:
                        filters.Add(8); break;
                    case 9:
                        filters.Add(9); break;
                    case 10:
                        filters.Add(10); break;
                    case 11:
                        filters.Add(11); break;
                    case 12:
                        filters.Add(12); break;
                    case 13:
                        filters.Add(13); break;
                    case 14:
                        filters.Add(14); break;
                    case 15:
                        filters.Add(15); break;
                    case 16:
                        filters.Add(16); break;
                }
            }

            var task = this.LoadVirtualMeters(this.UserId, fieldUnitId, domainId, filters);
            // The task is stored before it is awaited, so a GetVirtualMeters request that arrives
            // while loading is still running can await the same task.
            Session["VirtualMetersTask"] = task;
            await task;
            return new HttpStatusCodeResult(HttpStatusCode.OK);
        }

        /// <summary>
        /// Builds view models for every matching meter; the service calls and the data lookup use
        /// this.UserId.
        /// </summary>
        private async Task<List<VirtualMeterModel>> LoadVirtualMeters(int userId,
            int fieldUnitId, int domainId, List<int> filters)
        {
            var service = new VirtualMeterSAL();
            service.SpecialUserId = this.UserId;

            var taskVm = (Task<List<VirtualMeter>>)null;
            // Only audit status 1 is requested, whatever the caller passes.
            var auditStatuses = new List<int>() { 1 };
            // A positive domainId takes precedence. Otherwise the field unit query runs, even when
            // fieldUnitId is 0.
            if (domainId > 0)
            {
                taskVm = service.GetVirtualMetersInDomain(domainId, false, true, true, default(IccEntityType), filters, auditStatuses);
            }
            else
            {
                taskVm = service.GetVirtualMetersInFieldUnit(fieldUnitId, false, true, true, true, default(IccEntityType), filters, auditStatuses);
            }

            var virtualMeters = await taskVm;
            // Field units are looked up once for the whole list and then read by each meter's
            // FieldUnitId.
            var mapFieldUnits = await ElreLioUtils.GetFieldUnits<VirtualMeter>(IccEntityType.VirtualMeter, virtualMeters);
            var vmModels = new List<VirtualMeterModel>();
            foreach (var vm in virtualMeters)
            {
                var vmModel = new VirtualMeterModel(vm, mapFieldUnits[vm.FieldUnitId], this.UtcOffset);
                // Models are prepared one after another, so loading time grows with the number of
                // meters.
                await vmModel.PrepareAllData(false);
                vmModels.Add(vmModel);
            }
            return vmModels;
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetVirtualMeters(int first, int count)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            // If Fetch has not run in this session there is no task, and the action returns null
            // instead of JSON.
            var taskVms = Session["VirtualMetersTask"] as Task<List<VirtualMeterModel>>;
            if (taskVms == null)
                return null;

            // Awaiting a task that has finished gives the same stored list again. With first=20
            // and count=10 the rows are items 20 to 29. A first value past the end gives an empty
            // array.
            var vmModels = (await taskVms).Skip(first).Take(count);
            var data = vmModels.Select(vm => new {
                id = vm.Id,
                name = vm.Name,
                location = vm.Desc,
                icon = vm.StatusImage,
                total = vm.FormattedFlow,
            });
            return Json(data);
        }

        public virtual async Task<ActionResult> Filter()
        {
            // Non-AJAX requests are redirected to Index before the login check.
            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index");

            if (!await LoginUser())
                return UserNotAuthenticate();

            return View();
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> Sample(int id)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var service = new VirtualMeterSAL();
            service.SpecialUserId = this.UserId;
            // The meter is read first so that an unknown id returns error true without a sampling
            // call.
            var vm = await service.Get(id);
            if (vm == null)
                return Json(new { error = true });

            await service.SampleById(id, true);
            return Json(new { error = false });
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SampleVirtualMeters(int fieldUnitId = 0, int domainId = 0)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();
            
            var service = new VirtualMeterSAL();
            service.SpecialUserId = this.UserId;

            var virtualMeters = (List<VirtualMeter>)null;
            if (domainId > 0)
            {
                // The same domain-first rule as LoadVirtualMeters applies, but without status or
                // audit filters.
                virtualMeters = await service.GetVirtualMetersInDomain(domainId, false, false, false);
            }
            else
            {
                virtualMeters = await service.GetVirtualMetersInFieldUnit(fieldUnitId, false, false, false, false);
            }

            var fieldUnits = new List<int>();
            // Collects each distinct field unit id; meters in units 3, 3 and 7 give [3, 7]. If no
            // meters are found, an empty list is passed to Sample.
            foreach (var vm in virtualMeters)
            {
                if (!fieldUnits.Contains(vm.FieldUnitId))
                    fieldUnits.Add(vm.FieldUnitId);
            }

            var serviceFU = new MeterDI_SAL();
            serviceFU.SpecialUserId = this.UserId;
            await serviceFU.Sample(fieldUnits, 0, true);
            return Json(new { });
        }

        /// <summary>
        /// noclps is passed to the view unchanged through ViewBag; -1 is the value used when the
        /// caller omits it.
        /// </summary>
        public virtual async Task<ActionResult> Details(int id, int noclps = -1)
        {
            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index");
            if (!await LoginUser())
                return UserNotAuthenticate();

            var service = new VirtualMeterSAL();
            service.SpecialUserId = this.UserId;

            var virtualMeter = await service.Get(id, true);
            if (virtualMeter == null)
                return null;

            var fieldUnit = await ElreLioUtils.GetFieldUnit(virtualMeter.FieldUnitId);
            var virtualMeterModel = new VirtualMeterModel(virtualMeter, fieldUnit, this.UtcOffset);
            virtualMeterModel.User = this.CurrentUser;
            // A main line owner is attached only when the owner type is MainLine and OwnerID is
            // set, and before PrepareAllData runs.
            if (virtualMeter.OwnerType == (int)IccEntityType.MainLine && virtualMeter.OwnerID != 0)
            {
                var mainline = await new MainLineSAL().Get(virtualMeter.OwnerID);
                if (mainline != null) await virtualMeterModel.SetOwner(mainline);
            }
            await virtualMeterModel.PrepareAllData(false);

            ViewBag.noclps = noclps;
            return PartialView(virtualMeterModel);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetCurrentStatus(string[] elements)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            // A null or empty array returns null instead of an empty JSON array.
            if (elements == null || elements.Length == 0)
                return null;

            var ids = new List<int>();
            foreach (var element in elements)
            {
                var intId = 0;
                // Elements that are not integers are dropped silently, so the reply can have fewer
                // entries than the request.
                if (int.TryParse(element, out intId))
                {
                    ids.Add(intId);
                }
            }

            var service = new VirtualMeterSAL();
            service.SpecialUserId = this.UserId;

            var meters = await service.Get(ids);
            var statusData = new List<object>();

            var mlService = new MainLineSAL();
            var mapFieldUnits = await ElreLioUtils.GetFieldUnits<VirtualMeter>(IccEntityType.VirtualMeter, meters);

            // The owner lookup and preparation run one meter after another. The result follows the
            // order of the meters that the service returns.
            foreach (var meter in meters)
            {
                var mModel = new VirtualMeterModel(meter, mapFieldUnits[meter.FieldUnitId], this.UtcOffset);
                if (meter.OwnerType == (int)IccEntityType.MainLine && meter.OwnerID != 0)
                {
                    var mainline = await mlService.Get(meter.OwnerID);
                    if (mainline != null) await mModel.SetOwner(mainline);
                }

                await mModel.PrepareAllData(false);
                statusData.Add(new
                {
                    MeterId = mModel.Id,
                    IsAlarm = mModel.IsAlarm,
                    Flow = await mModel.GetFormattedFlow()
                });
            }

            return Json(statusData.ToArray());
        }

        /// <summary>
        /// Attaches the main line owner when OwnerType is MainLine and OwnerID is nonzero. If no
        /// main line is found, the model is left as it was.
        /// </summary>
        private async Task SetModelOwner(VirtualMeter meter, VirtualMeterModel mModel)
        {
            if (meter.OwnerType == (int)IccEntityType.MainLine && meter.OwnerID != 0)
            {
                var mainline = await new MainLineSAL().Get(meter.OwnerID);
                if (mainline != null) await mModel.SetOwner(mainline);
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SetLocation(int id,
            double latitude, double longitude, double accuracy)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var service = new VirtualMeterSAL();
            service.SpecialUserId = this.UserId;

            var meter = await service.Get(id);
            if (meter == null)
                return Json(new { error = true });

            // The collection is built with change tracking on, so the meter is tracked before its
            // coordinates change. This way the edits below are recorded as modifications for Save.
            // The collection itself is not kept.
            new TrackableEntities.Client.ChangeTrackingCollection<VirtualMeter>(
                new List<VirtualMeter>() { meter }, false);
            meter.Latitude = latitude;
            meter.Longitude = longitude;

            await service.Save(meter);
            return Json(new { error = false });
        }
    }
}
