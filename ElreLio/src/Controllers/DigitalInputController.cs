/*
 * MVC controller that serves digital-input lists, details, live status and commands, and every
 * action first calls LoginUser and returns UserNotAuthenticate when it fails. Listing is split
 * over two requests that share session state: Fetch turns a status string into filter ids, starts
 * LoadDigitalInputs and stores its task under "DigitalInputsTask", and GetDigitalInputs later
 * awaits that task and returns one page of rows. GetDigitalInputs only has data after Fetch has
 * run in the same session. Other actions load one input through DigitalInputSAL, ask field units
 * to sample, reset counters or save a location.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using ElreLio.AppLogic;
using ElreLio.Models;
using SYTAREX.Domain;
using SYTAREX.Application;
using SYTAREX.Service.Interfaces.DataEntities;
using Newtonsoft.Json;
using System.Net;
using TrackableEntities.Client;

namespace ElreLio.Controllers
{
    [Authorize]
    public class DigitalInputController : BaseController
    {
        #region DigitalInput Data actions

        /// <summary>
        /// Ajax requests get only the partial view, so the page can be loaded into an existing
        /// layout, while a direct request gets the full view.
        /// </summary>
        public virtual async Task<ActionResult> Index()
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            if (Request.IsAjaxRequest())
                return PartialView();
            else
                return View();
        }

        public virtual async Task<ActionResult> Fetch(int fieldUnitId = 0, int domainId = 0, string status = "")
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            #region filters
            var filters = new List<int>();
            // Each comma-separated token must be exactly 1, 2, 4 or 8. Combined values such as 3,
            // other numbers and non-numeric tokens match no case and are skipped. An empty status
            // gives one empty token that fails TryParse, so no filters are added. For example,
            // "1,4" yields HardwareFail and On, and "1,1" adds HardwareFail twice.
            foreach (var s in status.Split(','))
            {
                int sint = 0;
                if (int.TryParse(s, out sint) && sint > 0)
                {
                    switch (sint)
                    {
                        case 1:
                            filters.Add((int)DigitalInputBL.FilterId.HardwareFail);
                            break;
                        case 2:
                            filters.Add((int)DigitalInputBL.FilterId.CommFail);
                            break;
                        case 4:
                            filters.Add((int)DigitalInputBL.FilterId.On);
                            break;
                        case 8:
                            filters.Add((int)DigitalInputBL.FilterId.Off);
                            break;
                    }
                }
            }
            #endregion

            // The task itself is stored in session, not its result, so GetDigitalInputs can await
            // it even if loading has not finished yet.
            var task = LoadDigitalInputs(UserId, fieldUnitId, domainId, filters);
            Session["DigitalInputsTask"] = task;
            await task;

            return new HttpStatusCodeResult(HttpStatusCode.OK);
        }

        /// <summary>
        /// A domainId above zero takes precedence over fieldUnitId. Both queries pass the same
        /// status filter list { 1 }. Each input's model is built with the field unit found under
        /// its FieldUnitId in the collection loaded at the next step.
        /// </summary>
        private async Task<List<DigitalInputModel>> LoadDigitalInputs(int userId, int fieldUnitId, int domainId, List<int> filters)
        {
            //get all digital inputs for project in a list
            var sal = new DigitalInputSAL() { SpecialUserId = UserId };
            List<DigitalInputLookupData> digitalInputs = null;
            var statusFilter = new List<int>() { 1 };

            if (domainId > 0)
            {
                digitalInputs = await sal.GetDIsLookupInDomainAsync(domainId, filters, statusFilter);
            }
            else
            {
                digitalInputs = await sal.GetDIsLookupInFieldUnitAsync(fieldUnitId, filters, statusFilter);
            }

            // Field units are fetched once for all inputs rather than once per input, and the loop
            // below indexes the result by FieldUnitId.
            var fieldUnits = await ElreLioUtils.GetFieldUnits(digitalInputs.Distinct().Select(i => i.FieldUnitId).ToList());

            var lim = new List<DigitalInputModel>();
            foreach (var di in digitalInputs)
            {
                var m = new DigitalInputModel(di, fieldUnits[di.FieldUnitId], UtcOffset);
                m.User = CurrentUser;
                lim.Add(m);
            }

            return lim;
        }

        [HttpPost()]
        [ValidateAntiForgeryToken()]
        public virtual async Task<ActionResult> GetDigitalInputs(int first, int count)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            // If Fetch never ran in this session, the task is missing and the action returns null
            // instead of JSON.
            var pmTask = Session["DigitalInputsTask"] as Task<List<DigitalInputModel>>;
            var pmList = pmTask != null ? await pmTask : null;

            if (pmList == null)
                return null;

            // Paging is a plain Skip/Take over the cached list. For example, first=20 and count=10
            // returns the 21st to 30th inputs, and a range past the end returns fewer rows or
            // none.
            var data = pmList.Skip(first).Take(count).Select((di) => new { di.Id, di.Name, di.Desc, di.StatusImage, di.StableStatusStr });
            return Json(data);
        }

        public virtual async Task<ActionResult> Filter()
        {
            // Non-ajax requests are redirected to Index before the login check runs.
            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index");

            if (!await LoginUser())
                return UserNotAuthenticate();

            return View();
        }

        [HttpPost()]
        [ValidateAntiForgeryToken()]
        public virtual async Task<ActionResult> Sample(int id)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var service = new DigitalInputSAL() { SpecialUserId = UserId };
            DI currentData = await service.Get(id);

            if (currentData == null)
                return Json(new { Error = true });


            await service.Sample(currentData.FieldUnitId, true);
            return Json(new { Error = false });
        }

        [HttpPost()]
        [ValidateAntiForgeryToken()]
        public virtual async Task<ActionResult> SampleDigitalInputs(int fieldUnitId = 0, int domainId = 0)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var service = new DigitalInputSAL() { SpecialUserId = UserId };
            List<DI> digitalInputs = null;
            if (domainId > 0)
                digitalInputs = await service.GetDIsInDomainAsync(domainId, IccEntityType.None, null, null);
            else
                digitalInputs = await service.GetDIsInFieldUnitAsync(fieldUnitId, IccEntityType.None, null, null);

            // Duplicate field unit ids are removed so each unit gets one sample request. For
            // example, inputs on units 5, 5 and 7 give [5, 7]. As in LoadDigitalInputs, domainId
            // above zero wins over fieldUnitId.
            List<int> fids = new List<int>();
            foreach (DI di in digitalInputs)
            {
                if (!fids.Contains(di.FieldUnitId))
                    fids.Add(di.FieldUnitId);
            }

            await service.Sample(fids, true);
            return Json(new { });
        }

        #endregion

        /// <summary>
        /// noclps reaches the partial view through ViewBag and defaults to -1. An id with no data
        /// returns null instead of a view.
        /// </summary>
        public virtual async Task<ActionResult> Details(int id, int noclps = -1)
        {
            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index");

            if (!await LoginUser())
                return UserNotAuthenticate();

            var service = new DigitalInputSAL() { SpecialUserId = UserId };
            var currentData = await service.Get(id, false, true);
            if (currentData == null) return null;

            var fieldUnit = await ElreLioUtils.GetFieldUnit(currentData.FieldUnitId);

            DigitalInputModel model = new DigitalInputModel(currentData, fieldUnit, UtcOffset);
            model.User = CurrentUser;
            // The physical connection text comes from the input's field unit, connection type, I/O
            // module and channel.
            model.PhysicalConnection = await ElreLioUtils.FillPhysicalConnectionStr(currentData.FieldUnitId, currentData.PhysicalConnectionType,
                                                                                   currentData.IOModuleId, currentData.IOModuleChannel);
            ViewBag.noclps = noclps;

            return PartialView(model);
        }

        #region Actions

        [HttpPost()]
        [ValidateAntiForgeryToken()]
        public virtual async Task<ActionResult> GetCurrentStatus(string[] elements)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var elems = elements;
            // A null or empty array returns null. Elements that are not integers are dropped
            // silently below, so the JSON may hold fewer entries than were requested.
            if (elems == null || elems.Length == 0)
                return null;

            List<int> elemsed = new List<int>();
            foreach (var elem in elems)
            {
                int iElem;
                if (int.TryParse(elem, out iElem))
                    elemsed.Add(iElem);
            }

            var service = new DigitalInputSAL() { SpecialUserId = UserId };
            var dis = await service.Get(elemsed);
            var statusData = new List<object>();
            var fieldUnits = await ElreLioUtils.GetFieldUnits<SYTAREX.Domain.DI>(IccEntityType.DigitalInput, dis);
            foreach (var di in dis)
            {
                var m = new DigitalInputModel(di, fieldUnits[di.FieldUnitId], UtcOffset);
                // Only the live fields are sent, keyed by Id, so the client can update rows it
                // already shows.
                statusData.Add(new { m.Id, m.IsOn, m.IsAlarm, m.Type, m.NumberOns, m.OnTime });
            }

            return Json(statusData.ToArray());
        }

        [HttpPost()]
        [ValidateAntiForgeryToken()]
        public virtual async Task<ActionResult> ResetCounter(int id)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var diService = new DigitalInputSAL() { SpecialUserId = UserId };

            // A failed reset returns ErrorResponse("InvalidData") and does not re-read the input.
            bool res = await diService.ResetTotalizers(id);
            if (!res) return ErrorResponse("InvalidData");

            // The input is read again after the reset so the returned counter and on-time strings
            // show the values after the reset. No field unit is needed for these values, so null
            // is passed.
            var model = new DigitalInputModel(await diService.Get(id), null, UtcOffset);
            return Json(new { NumberOnsStr = model.CounterSinceStr, NumberOns = model.NumberOns, OnTime = model.OnTimeStr, ElapsedOnTime = model.LastOnStartedAtStr });
        }

        [HttpPost()]
        [ValidateAntiForgeryToken()]
        public virtual async Task<ActionResult> SetLocation(int id, double latitude, double longitude, double accuracy)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var service = new DigitalInputSAL() { SpecialUserId = UserId };
            var currentData = await service.Get(id);
            if (currentData == null)
                return Json(new { Error = true });

            // Wrapping the entity in a TrackableEntities ChangeTrackingCollection switches on its
            // change tracking. The latitude and longitude assignments after it are then recorded
            // as modifications for Save. This step has to come before those assignments.
            new ChangeTrackingCollection<DI>(new List<DI>() { currentData });
            currentData.Latitude = latitude;
            currentData.Longitude = longitude;
            await service.Save(currentData);

            return Json(new { Error = false });
        }

        #endregion

    }
}
