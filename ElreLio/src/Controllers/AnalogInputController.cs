/*
 * Serves the analog-input list, detail, status, sampling and location endpoints to authenticated
 * users, and every action first calls LoginUser and returns UserNotAuthenticate when it fails.
 * Fetch turns a status string into filter codes, starts the load and stores the running task in
 * the session under "AnalogInputsTask". GetAnalogInputs later awaits that same task to return
 * pages of rows, so Fetch must run first in the session. Other actions load inputs through
 * AnalogInputSAL with SpecialUserId set, wrap them in AnalogInputModel with their field unit and
 * UtcOffset, and call PrepareAllData before reading derived values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Application;
using ElreLio.AppLogic;
using ElreLio.Models;
using TrackableEntities.Client;
using System.Threading.Tasks;
using System.Net;

namespace ElreLio.Controllers
{
    [Authorize]
    public class AnalogInputController : BaseController
    {
        #region Entradas Analógicas

        /// <summary>
        /// Ajax requests get only the partial view so it can be inserted into an existing page, and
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

        public virtual async Task<ActionResult> Fetch(int fieldUnitId = 0, int domainId = 0, string status = "")
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var filters = new List<int>();

            // Each comma-separated code is mapped to a filter value, so status "1,2,4" yields
            // filters [1,3,4]. Tokens that are non-numeric, zero, negative or unlisted (such as 3)
            // are dropped. The default empty string yields one empty token that fails parsing,
            // which leaves the filter list empty.
            foreach (var cad in status.Split(','))
            {
                var stat = 0;

                if (int.TryParse(cad, out stat) && stat > 0)
                    switch (stat)
                    {
                        case 1: // Normal
                            filters.Add(1);
                            break;

                        case 2: // Atención
                            filters.Add(3);
                            break;

                        case 4: // Alarma
                            filters.Add(4);
                            break;
                    }
            }

            // The task is stored before it is awaited, so GetAnalogInputs in the same session
            // awaits this load rather than starting another. A later Fetch replaces the stored
            // task.
            var loadTask = LoadAnalogInputs(UserId, fieldUnitId, domainId, filters);
            Session["AnalogInputsTask"] = loadTask;

            await loadTask;
            return new HttpStatusCodeResult(HttpStatusCode.OK);
        }

        /// <summary>
        /// Carga de entradas ánalógicas
        /// </summary>
        /// <param name="userId">Id del usuario actual</param>
        /// <param name="fieldUnitId">Id de la unidad de campo. Si es 0, usa domainId</param>
        /// <param name="domainId">Id del dominio. Si es 0, usa fieldUnitId</param>
        /// <returns></returns>
        private async Task<List<AnalogInputModel>> LoadAnalogInputs(int userId, int fieldUnitId, int domainId, List<int> filters)
        {
            AnalogInputSAL service = new AnalogInputSAL { SpecialUserId = UserId };
            List<SensorLookupData> analogInputs;
            // The same fixed alarm-state list {1} is passed to both lookups.
            List<int> alarmStates = new List<int>() { 1 };

            // Si domainId > 0, se hace la búsqueda de entradas analógicas por dominio
            var searchInDomain = (domainId > 0);

            // domainId wins when both ids are positive, and fieldUnitId is used only when domainId
            // is zero or negative.
            if (searchInDomain)
                analogInputs = await service.GetAIsLookupInDomain(domainId, filters, alarmStates);
            else
                analogInputs = await service.GetAIsLookupInFieldUnit(fieldUnitId, filters, alarmStates);

            // Obtener las unidades de campo 
            var ufIdList = analogInputs.Distinct().Select(a => a.FieldUnitId).ToList();
            // Field units are fetched in one call for all collected ids, and each input then looks
            // up its own unit by FieldUnitId.
            var mapFieldUnits = await ElreLioUtils.GetFieldUnits(ufIdList);

            // Transforma las entradas analógicas de dominio a modelo
            var amodel = new List<AnalogInputModel>();
            foreach (SensorLookupData a in analogInputs)
            {
                // User is set before PrepareAllData runs, so the prepared model already carries
                // the current user.
                var model = new AnalogInputModel(a, mapFieldUnits[a.FieldUnitId], UtcOffset);
                model.User = CurrentUser;
                await model.PrepareAllData(a);
                amodel.Add(model);
            }

            return amodel;
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetAnalogInputs(int first, int count)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            // This returns null when no Fetch has stored a load task in this session.
            var loadTask = Session["AnalogInputsTask"] as Task<List<AnalogInputModel>>;

            if (loadTask == null)
                return null;

            // Skip and Take page the loaded list, so first=20 and count=10 return items 21 to 30,
            // and fewer items come back when the list is shorter.
            var analogInputs = (await loadTask).Skip(first).Take(count);
            var data = analogInputs.Select(ai => new
            {
                Id = ai.Id,
                Name = ai.Name,
                Desc = ai.Desc,
                Image = ai.StatusImage,
                Value = ai.FormattedValue
            });

            return Json(data);
        }

        // GET: /AnalogInput/Filter
        public virtual async Task<ActionResult> Filter()
        {
            // Non-ajax requests are redirected before authentication is checked, because this view
            // is meant only to be loaded into the index page.
            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index");

            if (!await LoginUser())
                return UserNotAuthenticate();

            return View();
        }

        // GET: /AnalogInput/Details/{id}
        public virtual async Task<ActionResult> Details(int id, int noclps = -1)
        {
            // As in Filter, direct navigation is sent back to Index.
            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index");

            if (!await LoginUser())
                return UserNotAuthenticate();

            var service = new AnalogInputSAL { SpecialUserId = UserId };
            AI analogInput = await service.Get(id, false, true);

            // An id that matches no input gives a null result instead of a view.
            if (analogInput == null)
                return null;

            FieldUnit unit = await ElreLioUtils.GetFieldUnit(analogInput.FieldUnitId);
            var model = new AnalogInputModel(analogInput, unit, UtcOffset);
            model.User = CurrentUser;
            // The physical-connection text is built from the input's field unit, connection type,
            // IO module and channel.
            model.PhysicalConnection = await ElreLioUtils.FillPhysicalConnectionStr(analogInput.FieldUnitId, analogInput.PhysicalConnectionType, analogInput.IOModuleId, analogInput.IOModuleChannel);

            await model.PrepareAllData(analogInput);

            // Indicar si la vista parcial no tiene clps
            ViewBag.CurrentURL = Request.RawUrl;
            // noclps defaults to -1 when the caller does not pass it.
            ViewBag.noclps = noclps;
            return PartialView(model);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetCurrentStatus(string[] elements)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            // A missing or empty id array returns null without calling the service.
            if (elements == null || elements.Length == 0)
                return null;

            var ids = new List<int>();

            foreach (var elem in elements)
            {
                var id = 0;
                // Ids that fail to parse are skipped without an error, so ["5","x","7"] queries
                // inputs 5 and 7.
                if (Int32.TryParse(elem, out id))
                    ids.Add(id);
            }

            var service = new AnalogInputSAL { SpecialUserId = UserId };
            
            var ais = await service.Get(ids);
            var statusData = new List<object>();
            // Field units for all loaded inputs are resolved in one call and then indexed by each
            // input's FieldUnitId.
            var mapFieldUnits = await ElreLioUtils.GetFieldUnits<AI>(IccEntityType.AnalogInput, ais);
            foreach (var ai in ais)
            {
                var amodel = new AnalogInputModel(ai, mapFieldUnits[ai.FieldUnitId], UtcOffset);
                await amodel.PrepareAllData(ai);
                statusData.Add(new
                {
                    Id = amodel.Id,
                    IsAlarm = amodel.IsAlarm,
                    Value = await amodel.GetFormattedValue(ai.IOSample.DecimalPlaces, ai.Value, ai.Unit.GetValueOrDefault())
                });
            }

            return Json(statusData.ToArray());
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> Sample(int id)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var service = new AnalogInputSAL { SpecialUserId = UserId };
            
            // The input is loaded only to find its field unit, and an unknown id returns error =
            // true.
            AI m = await service.Get(id);
            if (m == null)
                return Json(new { error = true });

            // Sampling is requested for the input's whole field unit, not just this one input.
            await service.Sample(m.FieldUnitId, true);

            return Json(new { error = false });
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SampleAnalogInputs(int fieldUnitId = 0, int domainId = 0)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var service = new AnalogInputSAL { SpecialUserId = UserId };
            List<AI> analogInputs = null;

            // As in LoadAnalogInputs, domainId is used when positive and fieldUnitId otherwise.
            if (domainId > 0)
                analogInputs = await service.GetAIsInDomain(domainId, false, true, false);
            else
                analogInputs = await service.GetAIsInFieldUnit(fieldUnitId, false, true, false);

            // Obtiene las unidades de campo de todas las entradas analógicas
            var ufIds = new List<int>();

            // Units are deduplicated so each is sampled once, and inputs on units 3, 3 and 8 give
            // [3, 8].
            foreach (var ai in analogInputs)
            {
                if (!ufIds.Contains(ai.FieldUnitId))
                    ufIds.Add(ai.FieldUnitId);
            }

            // Solicita el muestreo de las unidades de campo
            await service.Sample(ufIds, true);

            return Json(new { });
        }


        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SetLocation(int id, double latitude, double longitude, double accuracy)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var service = new AnalogInputSAL { SpecialUserId = UserId };
            
            // An unknown id returns error = true without saving anything.
            AI ain = await service.Get(id);
            if (ain == null)
                return Json(new { error = true });

            var list = new ChangeTrackingCollection<AI>(new List<AI>() { ain }, false);
            // Only latitude and longitude are written to the loaded entity before it is saved
            // through the same service.
            ain.Latitude = latitude;
            ain.Longitude = longitude;
            await service.Save(ain);

            return Json(new { error = false });
        }

        #endregion Entradas Analógicas
    }
}
