/*
 * Lists, pages and shows details for slave-unit records read through IRRInetMSlaveSAL, and starts
 * a sample or saves a new position for one of them. Fetch turns a status string into filter codes,
 * starts LoadSlaves, stores that task in the session under "SlavesTask" and waits for it.
 * GetIRRInetMSlaves later takes the same task from the session and returns one page of it, so
 * Fetch must run first in that session. Both list loading and Details build each view model
 * through the same GetModel overload, and only Details also passes the unit's I/O lists. Every
 * public action calls LoginUser before doing any work.
 */
using SYTAREX.Domain;
using SYTAREX.Application;
using SYTAREX.Service.Interfaces;
using SYTAREX.Application.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Newtonsoft.Json;
using ElreLio.Models;
using SYTAREX.Common;
using System.Threading.Tasks;
using System.Data;
using SYTAREX.Resources;
using System.Net;
using TrackableEntities.Client;
using ElreLio.AppLogic;

namespace ElreLio.Controllers
{
    [Authorize]
    public class IRRInetMSlaveController : BaseController
    {
        #region Pages

        /// <summary>
        /// For an Ajax request the view is returned as a partial, so it can be placed into a page
        /// that is already loaded.
        /// </summary>
        public virtual async Task<ActionResult> Index()
        {
            if (!await LoginUser())
                return UserNotAuthenticate();
            if (Request.IsAjaxRequest()) return PartialView();
            else return View();
        }

        /// <summary>
        /// Returns only a 200 status and no data; the loaded rows are read later through
        /// GetIRRInetMSlaves.
        /// </summary>
        public virtual async Task<ActionResult> Fetch(int fieldUnitId = 0, int domainId = 0, string status = "")
        {
            if (!await LoginUser())
                return UserNotAuthenticate();
            var filters = new List<int>();
            // An empty status gives one empty part, which fails TryParse, so no filter is added;
            // parts that are not numbers, or are zero or less, are skipped as well.
            foreach (string part in status.Split(','))
            {
                int i = 0;
                if (int.TryParse(part, out i) && i > 0)
                {
                    // Maps request status codes to service filter codes: "1,2" gives [2, 3], and
                    // any other positive number adds nothing.
                    switch (i)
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
            var task = LoadSlaves(UserId, fieldUnitId, domainId, filters);
            // The task itself is stored, not its result, so a later page request can await the
            // same load instead of starting another one.
            Session["SlavesTask"] = task;
            var piccolos = await task;
            return new HttpStatusCodeResult(HttpStatusCode.OK);
        }

        private async Task<List<IRRInetMSlaveModel>> LoadSlaves(int userId, int fieldUnitId, int domainId, List<int> filters)
        {
            var service = new IRRInetMSlaveSAL();
            service.SpecialUserId = UserId;
            List<IRRInetMSlave> slaves = null;
            Task<List<IRRInetMSlave>> task = null;
            // The type filter passed to both queries holds the single value 1.
            List<int> types = new List<int> { 1 };

            // A positive domainId takes precedence, and fieldUnitId is ignored in that case;
            // otherwise the query runs by field unit, which is 0 by default.
            if (domainId > 0)
                task = service.GetByDomainId(domainId, true, true, IccEntityType.None, filters, types);
            else
                task = service.GetByFieldUnitId(fieldUnitId, true, true, true, IccEntityType.None, filters, types);
            slaves = await task;
            
            var models = new List<IRRInetMSlaveModel>();
            // Models are built one at a time, and each one awaits its own field-unit lookup and
            // data preparation.
            foreach (var item in slaves)
            {
                var model = await GetModel(item, service);
                model.User = CurrentUser;
                models.Add(model);
            }
            return models;
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetIRRInetMSlaves(int first, int count)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();
            // Returns null when Fetch has not stored a task in this session, or when the load
            // produced no list.
            var task = Session["SlavesTask"] as Task<List<IRRInetMSlaveModel>>;
            if (task == null)
                return null;
            var fps = await task;
            if (fps == null)
                return null;
            // Pages with Skip and Take: first = 10 and count = 5 gives items 10 to 14, and a start
            // past the end gives an empty array.
            var fps2 = fps.Skip(first).Take(count).Select(fp => new
            {
                id = fp.Id,
                name = fp.Name,
                desc = fp.Desc,
                imageclass = fp.StatusImage,
                alarmstatus = fp.StatusText,
            });
            return Json(fps2);
        }

        public virtual async Task<ActionResult> Filter()
        {
            // Non-Ajax requests are redirected before the login check is made.
            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index");
            if (!await LoginUser())
                return UserNotAuthenticate();
            return View();
        }

        /// <summary>
        /// Loads a single record by id through GetByIds and returns null when nothing matches.
        /// </summary>
        internal async Task<IRRInetMSlaveModel> GetModel(int id)
        {
            var service = new IRRInetMSlaveSAL();
            service.SpecialUserId = UserId;
            var slave = (await service.GetByIds(new List<int> { id }, true, true, false)).FirstOrDefault();
            if (slave == null) return null;
            return await GetModel(slave, service);
        }

        /// <summary>
        /// The I/O lists are optional; list loading passes none of them, and all of them are handed
        /// on to BuildIO as they are.
        /// </summary>
        internal async Task<IRRInetMSlaveModel> GetModel(IRRInetMSlave slave, IRRInetMSlaveSAL service, List<DI> dis = null, List<MeterDI> meters = null, List<SensorDI> sensors = null, List<DOValve> valves = null, List<AI> ais = null, List<AO> aos = null)
        {
            if (slave == null) return null;
            var fu = await ElreLioUtils.GetFieldUnit(slave.FieldUnitId);
            var model = new IRRInetMSlaveModel(slave, fu, UtcOffset);
            model.User = CurrentUser;

            // Cache preparation is awaited before the model prepares its data and builds its I/O.
            await ElreLioUtils.PrepareCacheData();
            await model.PrepareAllData(slave);
            model.BuildIO(slave, ais, aos, dis, meters, sensors, valves);
            return model;
        }

        /// <summary>
        /// noclps defaults to -1 and is passed to the view unchanged through ViewBag.
        /// </summary>
        public virtual async Task<ActionResult> Details(int id, int noclps = -1)
        {
            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index", "Home");
            if (!await LoginUser())
                return UserNotAuthenticate();
            var service = new IRRInetMSlaveSAL();
            var slave = await service.Get(id);
            if (slave == null)
                return HttpNotFound(string.Format("No data for id={0}", id));
            // Each I/O kind is loaded by the record id with the IRRInetMSlave connection type, one
            // after another.
            var dis = await new DigitalInputSAL().GetByModuleId(slave.Id, IOPhysicalConnectionType.IRRInetMSlave);
            var meters = await new MeterDI_SAL().GetByModuleId(slave.Id, IOPhysicalConnectionType.IRRInetMSlave);
            var sensors = await new SensorDI_SAL().GetByModuleId(slave.Id, IOPhysicalConnectionType.IRRInetMSlave);
            var valves = await new DOValveSAL().GetByModuleId(slave.Id, IOPhysicalConnectionType.IRRInetMSlave);
            var ais = await new AnalogInputSAL().GetByModuleId(slave.Id, IOPhysicalConnectionType.IRRInetMSlave);
            var aos = await new AnalogOutputSAL().GetByModuleId(slave.Id, IOPhysicalConnectionType.IRRInetMSlave);
            var model = await GetModel(slave, service, dis, meters, sensors, valves, ais, aos);
            if (model == null)
                return HttpNotFound(string.Format("No data for id={0}", id));
            model.User = CurrentUser;

            ViewBag.noclps = noclps;
            return PartialView(model);
        }

        #endregion

        #region Actions
        public virtual async Task<ActionResult> Sample(int id)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();
            var service = new IRRInetMSlaveSAL();
            service.SpecialUserId = UserId;
            var fp = await service.Get(id);
            if (fp == null) return Json(new { error = true });
            // The sample is requested for the record's field unit, not for the slave id.
            var r = await new ScorpioSAL().Sample(fp.FieldUnitId);

            if (!r) return Json(new { error = true });
            return Json(new { error = false });
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SetLocation(int id, double latitude, double longitude, double accuracy)
        {
            if (!await LoginUser())
                return UserNotAuthenticate();
            var service = new IRRInetMSlaveSAL();
            service.SpecialUserId = UserId;
            var args = await service.Get(id);
            if (args == null) return Json(new { error = true });
            // With change tracking enabled, the collection records the property changes that
            // follow, so it has to be created before latitude and longitude are assigned.
            var items = new ChangeTrackingCollection<IRRInetMSlave>(new List<IRRInetMSlave> { args }, false);
            args.Latitude = latitude;
            args.Longitude = longitude;
            await service.Save(args);
            return Json(new { error = false });
        }

        #endregion
    }
}
