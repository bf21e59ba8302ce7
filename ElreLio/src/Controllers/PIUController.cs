/*
 * Serves the PIU screens, and every public action first awaits LoginUser. Fetch turns a
 * comma-separated status string into numeric filters, starts LoadPius and stores the running task
 * in session under "PiusTask". GetPius then pages through that task's result. Both list loading
 * and Details build their PIUModel through GetModel, which loads the unit's FieldUnit, sets the
 * current user and prepares model data. Only when details is requested does GetModel also build
 * the list of Piccolo I/O modules. Sample and SetLocation act on one PIU fetched by id.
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
    /// Authorize rejects anonymous requests before the in-action LoginUser checks run.
    /// </summary>
    [Authorize]
    public class PIUController : BaseController
    {
        public virtual async Task<ActionResult> Index()
        {
            if (!(await LoginUser()))
            {
                return UserNotAuthenticate();
            }
            else
            {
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
            // Token 1 adds filter 2 and token 2 adds filter 3. For "2,1,5" the list is [3, 2],
            // since 5 matches neither branch. Unparsable, zero and negative tokens are skipped,
            // and an empty status leaves the list empty.
            foreach (var strValue in status.Split(new char[] { ',' }))
            {
                int value = 0;
                if (int.TryParse(strValue, out value) && (value > 0))
                {
                    if (value == 1)
                    {
                        filters.Add(2); //2
                    }
                    else if (value == 2)
                    {
                        filters.Add(3); //3
                    }
                }
            }

            var task = LoadPius(UserId, fieldUnitId, domainId, filters);
            // The task is stored before being awaited, so GetPius awaits this same object and
            // reuses its result.
            Session["PiusTask"] = task;

            await task;
            return new HttpStatusCodeResult(HttpStatusCode.OK);
        } //Fetch

        async Task<List<PIUModel>> LoadPius(int userId, int fieldUnitId, int domainId, List<int> filters)
        {
            PiuSAL service = new PiuSAL() { SpecialUserId = UserId };

            List<PIU> pius = null;
            Task<List<PIU>> piuTask = null;

            var iccStatusNormal = new List<int>() { 1 };
            // A positive domainId selects the domain query; otherwise fieldUnitId is used,
            // defaulting to 0.
            if (domainId > 0)
            {
                piuTask = service.GetByDomainId(domainId, true, true, true, IccEntityType.None, filters, iccStatusNormal);
            }
            else
            {
                piuTask = service.GetByFieldUnitId(fieldUnitId, true, true, true, IccEntityType.None, filters, iccStatusNormal);
            }

            pius = await piuTask; //Await the task

            List<PIUModel> userPIUs = new List<PIUModel>();
            // Models are built one after another, each awaiting GetModel and its field-unit
            // lookup. The list keeps the service's order.
            foreach (var piu in pius)
            {
                PIUModel model = await GetModel(piu, service);
                model.User = CurrentUser; //Default user in service...
                userPIUs.Add(model);
            }
            return userPIUs;
        } //LoadPius

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetPius(int first, int count)
        {
            if (!(await LoginUser()))
            {
                return UserNotAuthenticate();
            }

            var userPiusTask = Session["PiusTask"] as Task<List<PIUModel>>;
            if (userPiusTask == null)
            {
                return null;
            }

            // Skip and Take cut one page: first = 0 and count = 25 give the first 25 models.
            // Without a prior Fetch, the session entry is missing and the action returned null
            // earlier.
            var userPIUs = (await userPiusTask).Skip(first).Take(count);

            var data = userPIUs.Select(fp => new { fp.Id, fp.Name, fp.Desc, fp.StatusImage, fp.StatusText });

            return Json(data);
        } //GetPius

        public virtual async Task<ActionResult> Filter()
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
                return View();
            }
        } //Filter

        internal async Task<PIUModel> GetModel(int id)
        {
            PiuSAL service = new PiuSAL() { SpecialUserId = UserId };
            // The PIU is looked up through a one-element id list and the first match is taken; no
            // match returns null.
            var pius = await service.GetByIds(new List<int>() { id }, true, true, true);
            var piu = pius.FirstOrDefault();
            if (piu == null) return null;

            return await GetModel(piu, service);
        } //GetModel

        internal async Task<PIUModel> GetModel(PIU piu, PiuSAL service, bool details = false)
        {
            // A null PIU yields a null model, which Details answers with a 404.
            if (piu == null) return null;

            FieldUnit fieldUnit = await ElreLioUtils.GetFieldUnit(piu.FieldUnitId);
            var piuModel = new PIUModel(piu, fieldUnit, UtcOffset);
            piuModel.User = CurrentUser;
            // The Piccolo list is built only when details is true, which Details passes.
            piuModel.PrepareAllData(piu);
            if (details == true)
            {
                //complete piccoloes in the DTO
                List<IOModuleLookupData> iodata = new List<IOModuleLookupData>();
                foreach (var pic in piu.Piccoloes)
                {
                    // Address becomes SlotIndex, PIUId becomes OwnerId, and a null Status becomes
                    // 0. HWStatus takes SecondaryStatus only when SecondaryInternalNumber is above
                    // 0; with 0 it stays 0.
                    var dataIO = new IOModuleLookupData()
                    {
                        Id = pic.Id,
                        Name = pic.Name,
                        Description = pic.Description,
                        FieldUnitId = pic.FieldUnitId,
                        InternalNumber = pic.InternalNumber,
                        SlotIndex = pic.Address,
                        ModuleTypeId = pic.IOModuleTypeId,
                        OwnerId = pic.PIUId,
                        Status = pic.Status.GetValueOrDefault(),
                        HWStatus = (pic.SecondaryInternalNumber > 0) ? pic.SecondaryStatus.GetValueOrDefault() : 0,
                        LastSample = pic.LastSample,
                        LastUpdate = pic.LastUpdate,
                        PendingRequest = pic.PendingRequest,
                        Latitude = pic.Latitude,
                        Longitude = pic.Longitude,
                        Zoom = pic.Zoom
                    };
                    iodata.Add(dataIO);
                } //for
                piuModel.BuildPiccoloes(piu, iodata);
            }
            return piuModel;
        } //GetModel

        public virtual async Task<ActionResult> Details(int id, int noclps = -1)
        {
            if (!Request.IsAjaxRequest())
            {
                // Non-Ajax requests go to Home's Index rather than this controller's.
                return RedirectToAction("Index", "Home");
            }
            else if (!(await LoginUser()))
            {
                return UserNotAuthenticate();
            }
            else
            {
                PiuSAL service = new PiuSAL();

                var piu = await service.Get(id, true);

                var piuModel = await GetModel(piu, service, true);

                // GetModel returns null when no PIU has the id, so the response is 404 with a
                // message naming that id.
                if (piuModel == null)
                {
                    return HttpNotFound("No data for id=" + id);
                }

                ViewBag.noclps = noclps;

                return PartialView(piuModel);
            }
        } //Details

        public virtual async Task<ActionResult> Sample(int id)
        {
            if (!(await LoginUser())) return UserNotAuthenticate();

            PiuSAL service = new PiuSAL() { SpecialUserId = UserId };
            var piu = await service.Get(id, false);
            if (piu == null) return Json(new { error = true });

            // Sampling covers the PIU's field unit. Error true is returned when the PIU is missing
            // or Sample returns false.
            bool wasSampled = await service.Sample(piu.FieldUnitId);
            if (!wasSampled) return Json(new { error = true });

            return Json(new { error = false });
        } //Sample

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SetLocation(int id, double latitude, double longitude, double accuracy)
        {
            if (!(await LoginUser())) return UserNotAuthenticate();

            PiuSAL service = new PiuSAL() { SpecialUserId = UserId };
            var piu = await service.Get(id, false);
            if (piu == null) return Json(new { error = true });

            var piusToSave = new ChangeTrackingCollection<PIU>(new List<PIU>() { piu });
            // Only the coordinates change on the loaded PIU before Save; an unknown id returns
            // error true earlier.
            piu.Latitude = latitude;
            piu.Longitude = longitude;
            await service.Save(piu);
            return Json(new { error = false });
        } //SetLocation
    }
}
