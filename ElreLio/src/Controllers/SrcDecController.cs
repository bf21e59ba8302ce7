/*
 * Serves the decoder list and detail screens for logged-in users. Fetch loads decoders for a
 * domain or field unit and stores the pending task in session state, and GetDecoders pages through
 * that stored result, so the two must be called in that order within one session. GetModel turns a
 * decoder entity into a SrcDecModel with its field unit, UTC offset and current user, and builds
 * its I/O sections from whatever input and output lists it receives. Only Details gathers those
 * lists and the parent adapter; the list path passes none. Sample and SetLocation act on one
 * decoder and reply with a JSON error flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using ElreLio.AppLogic;
using SYTAREX.Domain;
using System.Threading.Tasks;
using SYTAREX.Application;
using ElreLio.Models;
using System.Net;
using SYTAREX.Common;
using SYTAREX.Resources;
using TrackableEntities.Client;
using SYTAREX.Service.Interfaces.DataEntities;

namespace ElreLio.Controllers
{
    /// <summary>
    /// Besides the Authorize attribute, every action calls LoginUser itself and returns
    /// UserNotAuthenticate when it fails.
    /// </summary>
    [Authorize]
    public class SrcDecController : BaseController
    {
        #region Actions

        // GET: SrcDec
        public virtual async Task<ActionResult> Index()
        {
            if (!await LoginUser())
                return UserNotAuthenticate();
            // AJAX requests get the view without a layout so it can be inserted into an existing
            // page, while other requests get the full view.
            if (Request.IsAjaxRequest())
                return PartialView();
            return View();
        }

        /// <summary>
        /// The status argument is a comma-separated list. An entry of 1 adds filter 2 and an entry
        /// of 2 adds filter 3, while anything else, including blanks, zero and text, is ignored.
        /// For example, "2,1,1" gives [3, 2, 2] and "" gives an empty list.
        /// </summary>
        public virtual async Task<ActionResult> Fetch(int fieldUnitId = 0, int domainId = 0, string status = "")
        {
            if (!await LoginUser())
                return UserNotAuthenticate();
            var filters = new List<int>();
            var values = status.Split(',');
            foreach (var value in values)
            {
                int val = 0;
                if (int.TryParse(value, out val) && (val > 0))
                {
                    switch (val)
                    {
                        case 1:
                            filters.Add(2);
                            break;
                        case 2:
                            filters.Add(3);
                            break;
                    }
                }
            }

            // The pending task is stored in session before awaiting, so GetDecoders can await the
            // same task later instead of reloading. A later Fetch overwrites it. The response
            // carries only status 200, not the data.
            Task<List<SrcDecModel>> task = LoadDecoders(UserId, fieldUnitId, domainId, filters);
            Session["DecodersTask"] = task;
            await task;

            return new HttpStatusCodeResult(HttpStatusCode.OK);
        }

        /// <summary>
        /// A domainId above zero wins over fieldUnitId. The domain query takes one flag fewer than
        /// the field unit query, which passes false as its third flag. Both use all entity types,
        /// the parsed filters and sort code 1.
        /// </summary>
        private async Task<List<SrcDecModel>> LoadDecoders(int userId, int fieldUnitId, int domainId, List<int> filters)
        {
            var service = new SrcDecSAL()
            {
                SpecialUserId = UserId
            };
            List<SrcDec> decs = null;

            var sorts = new List<int>() { 1 };
            Task<List<SrcDec>> task = null;
            if (domainId > 0)
                task = service.GetByDomainId(domainId, true, true, IccEntityType.All, filters, sorts);
            else
                task = service.GetByFieldUnitId(fieldUnitId, true, true, false,
                    IccEntityType.All, filters, sorts);

            decs = await task;
            var models = new List<SrcDecModel>();
            // No adapter or I/O lists are passed here, so each list model is built with null I/O
            // lists and no adapter link.
            foreach (var dec in decs)
            {
                var model = await GetModel(dec, service);
                model.User = CurrentUser;
                models.Add(model);
            }
            return models;
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetDecoders(int first, int count)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();
            // Depends on the task left by Fetch in this session. With no stored task, or a null
            // list, the action returns null rather than JSON.
            var task = Session["DecodersTask"] as Task<List<SrcDecModel>>;
            if (task == null)
                return null;
            var decoders = await task;
            if (decoders == null)
                return null;
            // Returns one page of the cached list: first=0 and count=25 gives the first 25
            // decoders, and a first past the end gives an empty array. The fields are renamed, so
            // the status image is sent as history and the status text as end.
            var assets = decoders.Skip(first).Take(count).
                Select(fp => new { id = fp.Id, name = fp.Name, desc = fp.Desc, history = fp.StatusImage, end = fp.StatusText });

            return Json(assets);
        }

        public virtual async Task<ActionResult> Filter()
        {
            // Non-AJAX requests are redirected to Index before the login check, so the filter view
            // is only ever returned as part of a page.
            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index");
            if (!await LoginUser())
                return UserNotAuthenticate();
            return View();
        }

        #endregion

        #region Aux

        /// <summary>
        /// Reads one decoder through GetByIds and returns null when the id has no match. The
        /// resulting model carries no I/O lists or adapter.
        /// </summary>
        internal async Task<SrcDecModel> GetModel(int id)
        {
            var service = new SrcDecSAL()
            {
                SpecialUserId = UserId
            };
            var dec = (await service.GetByIds(new List<int> { id }, true, true, false)).FirstOrDefault();
            if (dec == null)
                return null;
            return await GetModel(dec, service);
        }

        /// <summary>
        /// The optional adapter and I/O lists default to null and are passed straight to BuildIO;
        /// Details is the only caller here that fills them. The shared cache data is awaited before
        /// PrepareAllData and BuildIO run, and LinkAdapter is called only when an adapter was
        /// supplied.
        /// </summary>
        internal async Task<SrcDecModel> GetModel(SrcDec dec, SrcDecSAL service,
                                                    SrcDecAdapter adapter = null,
                                                    List<DI> dis = null,
                                                    List<MeterDI> meters = null,
                                                    List<SensorDI> sensors = null,
                                                    List<DOValve> valves = null,
                                                    List<AI> ais = null,
                                                    List<AO> aos = null)
        {
            if (dec == null)
                return null;
            var fieldUnit = await ElreLioUtils.GetFieldUnit(dec.FieldUnitId);
            var model = new SrcDecModel(dec, fieldUnit, UtcOffset)
            {
                User = CurrentUser
            };
            await ElreLioUtils.PrepareCacheData();
            model.PrepareAllData(dec);
            model.BuildIO(dec, ais, aos, dis, meters, sensors, valves);
            if (adapter != null)
                model.LinkAdapter(dec, adapter);
            return model;
        }

        public virtual async Task<ActionResult> Details(int id, int noclps = -1)
        {
            // Non-AJAX requests are sent to the home page before the login check. A missing
            // decoder gives a 404 with its id in the message.
            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index", "Home");
            if (!await LoginUser())
                return UserNotAuthenticate();

            var service = new SrcDecSAL();
            var dec = await service.Get(id, false);
            if (dec == null)
                return HttpNotFound(string.Format("No data for id={0}", id));
            var psService = new SrcDecAdapterSAL();
            // The parent adapter is read by the decoder's AdapterId. If none is found, adapter is
            // null and GetModel skips LinkAdapter.
            var adapter = await psService.Get(dec.AdapterId, false);
            // Each I/O kind (digital inputs, meters, sensors, valves, analog inputs and analog
            // outputs) is fetched for this decoder with the Srcdec connection type, one query
            // after another, and all six lists go to GetModel.
            var dinSAL = new DigitalInputSAL();
            var dis = await dinSAL.GetByModuleId(dec.Id, IOPhysicalConnectionType.Srcdec);
            var meterDISAL = new MeterDI_SAL();
            var meters = await meterDISAL.GetByModuleId(dec.Id, IOPhysicalConnectionType.Srcdec);
            var sDSAL = new SensorDI_SAL();
            var sensors = await sDSAL.GetByModuleId(dec.Id, IOPhysicalConnectionType.Srcdec);
            var dosSAL = new DOValveSAL();
            var valves = await dosSAL.GetByModuleId(dec.Id, IOPhysicalConnectionType.Srcdec);
            var aiSAL = new AnalogInputSAL();
            var ais = await aiSAL.GetByModuleId(dec.Id, IOPhysicalConnectionType.Srcdec);
            var aoSAL = new AnalogOutputSAL();
            var aos = await aoSAL.GetByModuleId(dec.Id, IOPhysicalConnectionType.Srcdec);
            var model = await GetModel(dec, service, adapter, dis, meters, sensors, valves, ais, aos);
            if (model == null)
                return HttpNotFound(string.Format("No data for id={0}", id));
            // noclps reaches the partial view unchanged through ViewBag and is -1 when the request
            // omits it.
            ViewBag.noclps = noclps;
            return PartialView(model);
        }

        public virtual async Task<ActionResult> Sample(int id)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var service = new SrcDecSAL()
            {
                SpecialUserId = UserId
            };
            // The decoder is loaded to get its FieldUnitId, which Sample takes along with the
            // decoder id. A missing decoder or a false result both reply error true.
            var dec = await service.Get(id, false);
            if (dec == null)
                return Json(new { error = true });

            var result = await service.Sample(dec.FieldUnitId, id);
            if (!result)
                return Json(new { error = true });

            return Json(new { error = false });
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SetLocation(int id, double latitude, double longitude, double accuracy)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();

            var service = new SrcDecSAL()
            {
                SpecialUserId = UserId
            };
            var dec = await service.Get(id, false);
            if (dec == null)
                return Json(new { error = true });

            // Wrapping the decoder in a ChangeTrackingCollection starts change tracking on it. The
            // latitude and longitude set afterwards are then recorded as modifications for Save,
            // so this line has to come before those assignments.
            new ChangeTrackingCollection<SrcDec>(new List<SrcDec> { dec }, false);
            dec.Latitude = latitude;
            dec.Longitude = longitude;
            await service.Save(dec);

            return Json(new { error = false });
        }

        #endregion

    }
}
