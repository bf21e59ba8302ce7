/*
 * Serves the analog-output screens: listing and paging, sampling, setting a value, details, live
 * status and location. Fetch starts loading the list for a field unit or a domain and keeps the
 * pending task in session state under one key. GetAnalogOutputs later awaits that same task and
 * returns one page of it, so Fetch must run first in the session. Every action except Filter's
 * redirect path first confirms the login, then creates an AnalogOutputSAL scoped to the current
 * user through SpecialUserId. The writing actions, SetValue and SetLocation, build an
 * AnalogOutputModel and require CanOperate before they change anything.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;
using ElreLio.AppLogic;
using ElreLio.Models;
using TrackableEntities.Client;

namespace ElreLio.Controllers
{
    [Authorize]
    public class AnalogOutputController : BaseController
    {
        //
        // GET: /AnalogOutput/
        public async virtual Task<ActionResult> Index()
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            if (Request.IsAjaxRequest())
                return PartialView();
            else
                return View();
        }

        /// <summary>
        /// The status argument is a comma-separated list of codes. Only 1, 3 and 4 become filters,
        /// and empty, non-numeric or other values are dropped, so "1,2,4,x" gives filters [1, 4].
        /// The loaded list is kept in session so that GetAnalogOutputs can page through it without
        /// reloading.
        /// </summary>
        public async virtual Task<ActionResult> Fetch(int fieldUnitId = 0, int domainId = 0, string status = "")
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var filters = new List<int>();
            var types = status.Split(',');
            int tempValue;
            foreach (var type in types)
                if (int.TryParse(type, out tempValue) && tempValue > 0)
                    switch (tempValue)
                    {
                        case 0:
                            break;
                        case 1:
                            filters.Add(1);
                            break;
                        case 3:
                            filters.Add(3);
                            break;
                        case 4:
                            filters.Add(4);
                            break;
                    }

            // The task is stored before it is awaited, so a GetAnalogOutputs call in the same
            // session awaits this same load instead of starting another one. Each Fetch replaces
            // the task left by the previous one.
            Session["AnalogOutputsTask"] = LoadAnalogOutputs(UserId, fieldUnitId, domainId, filters);


            // OK is returned only after loading completes, and if the load fails, awaiting the
            // task rethrows that failure from this action.
            await (Task<List<AnalogOutputModel>>)Session["AnalogOutputsTask"];

            return new HttpStatusCodeResult(HttpStatusCode.OK);
        }

        /// <summary>
        /// Loads lookups for a domain when domainId is positive and otherwise for the field unit.
        /// Each lookup is then turned into a fully prepared AnalogOutputModel with its field unit
        /// and the user's UTC offset.
        /// </summary>
        private async Task<List<AnalogOutputModel>> LoadAnalogOutputs(int userId, int fieldUnitId, int domainId, List<int> filters)
        {
            var sensorService = new AnalogOutputSAL();
            sensorService.SpecialUserId = UserId;

            var sortFields = new List<int> {1};

            Task<List<SensorLookupData>> aosTask;
            if (domainId > 0)
                aosTask = sensorService.GetAOsLookupInDomain(domainId, filters, sortFields);
            else
                aosTask = sensorService.GetAOsLookupInFieldUnit(fieldUnitId, filters, sortFields);

            await aosTask;

            var analogOutputs = aosTask.Result;
            // Field units are loaded once for all the outputs and then picked per output by
            // FieldUnitId, instead of one query for each output.
            var mapFieldUnits = await ElreLioUtils.GetFieldUnits(analogOutputs.Distinct().Select(a => a.FieldUnitId).ToList());

            var models = new List<AnalogOutputModel>();

            foreach (var analogOutputLookup in analogOutputs)
            {
                var model = new AnalogOutputModel(analogOutputLookup, mapFieldUnits[analogOutputLookup.FieldUnitId], UtcOffset);
                model.User = CurrentUser;
                // Each model is awaited before the next is prepared, so the list keeps the order
                // the lookups came in.
                await model.PrepareAlldata(analogOutputLookup);
                models.Add(model);
            }
            return models;
        }

        /// <summary>
        /// Returns one page of the list loaded by Fetch as JSON holding only display fields. Skip
        /// and Take are zero-based, so first = 20 and count = 10 gives items 20 through 29, or
        /// fewer when the list is shorter. Without a prior Fetch in this session the result is
        /// null.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async virtual Task<ActionResult> GetAnalogOutputs(int first, int count)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var modelsTask = Session["AnalogOutputsTask"] as Task<List<AnalogOutputModel>>;
            if (modelsTask == null)
                return null;

            // If Fetch's load is still running this waits for it, and if the load failed the
            // failure is rethrown here.
            var models = await modelsTask;

            if (models == null)
                return null;

            var result = models.Skip(first).Take(count).Select(ao => new
            {
                Id = ao.Id,
                Name = ao.Name,
                Desc = ao.Desc,
                StatusImage = ao.StatusImage,
                FormattedValue = ao.FormattedValue
            });

            return Json(result);
        }

        public async virtual Task<ActionResult> Filter()
        {
            // Only Ajax requests get the view; direct navigation is redirected to Index before any
            // login check.
            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index");

            if (!await LoginUser())
                return UserNotAuthenticate();

            return View();
        }

        /// <summary>
        /// Triggers sampling of the whole field unit that owns the given output, not just the one
        /// output. isExcepted is true when the output is not found.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async virtual Task<ActionResult> Sample(int id)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var service = new AnalogOutputSAL();
            service.SpecialUserId = UserId;

            var ao = await service.Get(id);
            if (ao == null)
                return Json(new { isExcepted = true });
            
            await service.Sample(ao.FieldUnitId);

            return Json(new { isExcepted = false });
        }

        /// <summary>
        /// When domainId is positive the domain's outputs are used and fieldUnitId is ignored;
        /// otherwise the field unit's outputs are used.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async virtual Task<ActionResult> SampleAnalogOutputs(int fieldUnitId = 0, int domainId = 0)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var service = new AnalogOutputSAL();
            service.SpecialUserId = UserId;

            List<AO> aos = null;
            if (domainId > 0)
                aos = await service.GetAOsInDomain(domainId, true, false);
            else
                aos = await service.GetAOsInFieldUnit(fieldUnitId, true, false);

            // Distinct field unit ids are collected in first-seen order so that each unit is
            // sampled once. For example, outputs on units 5, 5 and 7 give [5, 7].
            var fieldUnits = new List<int>();
            foreach (var ao in aos)
                if (!fieldUnits.Contains(ao.FieldUnitId))
                    fieldUnits.Add(ao.FieldUnitId);

            await service.Sample(fieldUnits);

            return Json(new {});
        }

        /// <summary>
        /// Shows the set-value form only when the prepared model grants CanOperate; a missing
        /// output returns null.
        /// </summary>
        public async virtual Task<ActionResult> SetValue(int id)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var service = new AnalogOutputSAL();
            service.SpecialUserId = UserId;

            var ao = await service.Get(id, false, true);
            if (ao == null)
                return null;

            var model = new AnalogOutputModel(ao, null, UtcOffset);
            model.User = CurrentUser;
            await model.PrepareAlldata(ao);

            if (!model.CanOperate)
                return UserNotAuthorized();

            return View(model);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async virtual Task<ActionResult> SetValue(int id, float value)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var aoService = new AnalogOutputSAL();
            aoService.SpecialUserId = UserId;

            var ao = await aoService.Get(id, false, true);
            if (ao == null)
                return null;

            // The check is inclusive against the scaled range of the output's sample: with a range
            // of 0 to 100, a value of 100 is accepted and 100.5 is rejected. Ajax callers get a
            // JSON flag and a message, while other callers get a 404 result.
            if (value < ao.IOSample.ScaledMinimumRange || value > ao.IOSample.ScaledMaximumRange)
            {
                if (Request.IsAjaxRequest())
                    return Json(new { isInvalidValue = true, message = "Invalid Value" }, JsonRequestBehavior.DenyGet);
                else
                    return HttpNotFound("Invalid Value");
            }

            // The model is prepared so operate rights are checked before the value is written.
            var model = new AnalogOutputModel(ao, null, UtcOffset);
            model.User = CurrentUser;
            model.PhysicalConnection = await ElreLioUtils.FillPhysicalConnectionStr(ao.FieldUnitId, ao.PhysicalConnectionType, ao.IOModuleId, ao.IOModuleChannel);
            await model.PrepareAlldata(ao);

            if (!model.CanOperate)
                return UserNotAuthorized();

            // The value is written only after both the range check and the CanOperate check have
            // passed.
            await aoService.SetValue(id, value);

            // ServiceError turns any error the service recorded during SetValue into a response.
            // When it returns null, an empty JSON object reports success.
            var result = ServiceError(aoService);
            if (result != null)
                return result;

            return Json(new { });
        }

        /// <summary>
        /// Returns an Ajax-only partial view. Unlike SetValue, the model here gets the field unit
        /// loaded through ElreLioUtils. The raw request URL and the noclps value, which defaults to
        /// -1, are passed to the view through ViewBag.
        /// </summary>
        public async virtual Task<ActionResult> Details(int id, int noclps = -1)
        {
            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index");

            if (!await LoginUser())
                return UserNotAuthenticate();

            var aoService = new AnalogOutputSAL();
            aoService.SpecialUserId = UserId;

            var ao = await aoService.Get(id, false, true);
            if (ao == null)
                return null;

            var fieldUnit = await ElreLioUtils.GetFieldUnit(ao.FieldUnitId);

            var model = new AnalogOutputModel(ao, fieldUnit, UtcOffset);
            model.User = CurrentUser;
            model.PhysicalConnection = await ElreLioUtils.FillPhysicalConnectionStr(ao.FieldUnitId, ao.PhysicalConnectionType, ao.IOModuleId, ao.IOModuleChannel);
            await model.PrepareAlldata(ao);

            ViewBag.CurrentURL = Request.RawUrl; 

            ViewBag.noclps = noclps;

            return PartialView(model);
        }

        /// <summary>
        /// Returns the id, alarm flag and formatted value of each requested output. Entries that
        /// don't parse as integers are skipped, so ["4", "x", "9"] queries ids 4 and 9. A null or
        /// empty array returns null.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async virtual Task<ActionResult> GetCurrentStatus(string[] elements)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            if (elements == null || elements.Length == 0)
                return null;

            var aoIds = new List<int>();

            foreach (var element in elements)
            {
                int id;
                if (int.TryParse(element, out id))
                    aoIds.Add(id);
            }

            var aoService = new AnalogOutputSAL();
            aoService.SpecialUserId = UserId;

            var aos = await aoService.Get(aoIds);

            var statusData = new List<object>();

            // Field units for all the loaded outputs are fetched in one call and then looked up
            // for each output by FieldUnitId.
            var mapFieldUnits = await ElreLioUtils.GetFieldUnits<AO>(IccEntityType.AnalogOutput, aos);

            foreach (var ao in aos)
            {
                var model = new AnalogOutputModel(ao, mapFieldUnits[ao.FieldUnitId], UtcOffset);
                await model.PrepareAlldata(ao);

                statusData.Add(new {id = model.Id, isAlarm = model.IsAlarm, formattedValue = await model.GetFormattedValue(ao)});
            }

            return Json(statusData.ToArray());
        }

        /// <summary>
        /// Stores latitude and longitude on the output, but only after the CanOperate check.
        /// isExcepted is true when the output is not found.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async virtual Task<ActionResult> SetLocation(int id, double latitude, double longitude, double accuracy)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var service = new AnalogOutputSAL();
            service.SpecialUserId = UserId;

            var ao = await service.Get(id);
            if (ao == null)
                return Json(new { isExcepted = true });

            var model = new AnalogOutputModel(ao, null, UtcOffset);
            model.User = CurrentUser;
            model.PhysicalConnection = await ElreLioUtils.FillPhysicalConnectionStr(ao.FieldUnitId, ao.PhysicalConnectionType, ao.IOModuleId, ao.IOModuleChannel);
            await model.PrepareAlldata(ao);
            if (!model.CanOperate)
                return UserNotAuthorized();

            // Passing false keeps TrackableEntities change tracking on. The collection is created
            // before the coordinates are assigned, so those assignments mark the entity as
            // modified before Save.
            var aos = new ChangeTrackingCollection<AO>(new List<AO> { ao }, false);

            ao.Latitude = latitude;
            ao.Longitude = longitude;
            await service.Save(ao);

            return Json(new { isExcepted = false });
        }
    }
}
