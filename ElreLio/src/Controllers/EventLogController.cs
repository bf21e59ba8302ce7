/*
 * Lists, shows and acts on event log entries for the signed-in user. Fetch parses the filter,
 * starts LoadEventLogs and stores its task in Session under "EventLogsTask"; GetEventLogs later
 * awaits that same task and returns one page of rows, so Fetch has to run first in the session.
 * LoadEventLogs turns comma-separated status codes into nullable flags, queries entries through
 * EventLogSAL and wraps each in an EventLogModel via GetModel. Acknowledge and clear actions take
 * one id or a comma-separated list from the first form field, and clearing resets the alarm on the
 * entry's element according to its entity type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using ElreLio.Models;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Common;
using System.Globalization;
using System.Net;

namespace ElreLio.Controllers
{
    /// <summary>
    /// Besides this attribute, each action except Details' and Filter's early redirect calls
    /// LoginUser before doing any work.
    /// </summary>
    [Authorize()]
    public class EventLogController : AppLogic.BaseController
    {
        // GET: /EventLog/
        public virtual async Task<ActionResult> Index()
        {
            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            // Ajax requests get only the partial, without the layout.
            if (Request.IsAjaxRequest())
            {
                return PartialView();
            }

            return View();
        }
        /// <summary>
        /// Prepares the result set only and answers 200; the rows themselves are fetched page by
        /// page through GetEventLogs.
        /// </summary>
        public virtual async Task<ActionResult> Fetch(int fieldUnitId = 0, int domainId = 0, string status = "", string fromTime = null, string toTime = null)
        {
            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            await AppLogic.ElreLioUtils.PrepareCacheData();

            // The default empty status splits into one empty string, which matches no code, so
            // every status flag stays null.
            string[] statusIds = status.Split(',');
            CultureInfo cul = new CultureInfo(@"en-US");

            // Without parameters the window runs from midnight seven days ago to midnight
            // tomorrow.
            DateTime firstTime = DateTime.Today.AddDays(-7);
            DateTime lastTime = DateTime.Today.AddDays(1);
            if (!string.IsNullOrEmpty(fromTime))
            {
                // On a parse failure TryParseExact sets firstTime to DateTime.MinValue, replacing
                // the default; toTime behaves the same for lastTime.
                DateTime.TryParseExact(fromTime, "yyyyMMdd HH:mm:ss", cul, DateTimeStyles.None, out firstTime);
            }

            if (!string.IsNullOrEmpty(toTime))
            {
                DateTime.TryParseExact(toTime, "yyyyMMdd HH:mm:ss", cul, DateTimeStyles.None, out lastTime);
            }
            Task<List<Models.EventLogModel>> eventLogsTask = LoadEventLogs(this.UserId, fieldUnitId, domainId, statusIds, firstTime, lastTime);
            // The task is stored before being awaited, so GetEventLogs awaits this same task and
            // reuses its result without querying again.
            Session["EventLogsTask"] = eventLogsTask;
            await eventLogsTask;
            return new HttpStatusCodeResult(HttpStatusCode.OK);
        }

        private async Task<List<EventLogModel>> LoadEventLogs(int userId, int fieldUnitId, int domainId, string[] statusIds, DateTime firstTime, DateTime lastTime)
        {
            EventLogSAL eventLogSAL = new EventLogSAL() { SpecialUserId = this.UserId};

            #region Get filter parameters from the client
            // A null flag applies no filter on that status.
            bool? newSt = default(bool?), cleared = default(bool?), ackSt = default(bool?), deleted = default(bool?);
            if (statusIds != null)
            {
                foreach (string s in statusIds)
                {
                    // A "0" anywhere resets every flag and stops the loop, e.g. "1,0,4" sets
                    // cleared, then clears it, and all flags end null.
                    if (s == "0")
                    {
                        newSt = default(bool?);
                        cleared = default(bool?);
                        ackSt = default(bool?);
                        deleted = default(bool?);
                        break;
                    }

                    // Codes combine, e.g. "1,4" sets cleared and ackSt to true and leaves newSt
                    // and deleted null.
                    if (s == "1")
                    {
                        cleared = true;
                    }

                    if (s == "2")
                    {
                        newSt = true;
                    }

                    if (s == "4")
                    {
                        ackSt = true;
                    }

                    if (s == "8")
                    {
                        deleted = true;
                    }
                }
            }
            #endregion

            // The local window bounds are converted with Utilities.GetUTC before the query.
            Task<List<EventLog>> eventLogsTask = eventLogSAL.GetEventLogs(Utilities.GetUTC(firstTime), Utilities.GetUTC(lastTime), domainId, fieldUnitId, 0, 0, 0, 0, newSt, cleared, ackSt, deleted, true, false, 1000, null);
            await eventLogsTask;

            Project project = ProjectBL.GetProject();
            ProjectBL projectBL = new ProjectBL(project);
            List<EventLog> ls = eventLogsTask.Result;

            List<EventLogModel> el = new List<EventLogModel>();
            foreach (EventLog e in ls)
            {
                // Models are built in preview mode and share the ElementsInfo held by the same
                // EventLogSAL instance that ran the query.
                EventLogModel model = await GetModel(e, true, eventLogSAL.ElementsInfo);

                el.Add(model);
            }

            // Newest entries come first, and the list is capped at 1000.
            el = el.OrderByDescending(e => e.EventLog.LogTime).Take(1000).ToList();
            return el;
        }

        [HttpPost()]
        [ValidateAntiForgeryToken()]
        public virtual async Task<ActionResult> GetEventLogs(int first, int count)
        {
            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            // Without an earlier Fetch in this session there is no task, and the action returns
            // null.
            Task<List<EventLogModel>> eventLogsTask = Session["EventLogsTask"] as Task<List<EventLogModel>>;
            if (eventLogsTask == null)
            {
                return null;
            }

            List<EventLogModel> els = await eventLogsTask;

            if(els == null)
            {
                return null;
            }

            // Pages by position, e.g. first=20 and count=10 return the 21st to 30th entries; text2
            // is always empty.
            var data = els.Skip(first).Take(count).Select(el => new
            {
                id = el.Id,
                name = el.Name,
                text0 = el.EventLogTimeText,
                text1 = el.StatusImage,
                text2 = "",
                text3 = el.ItemClass,
                text4 = el.ItemTextColor
            });

            return Json(data);
        }

        public virtual async Task<ActionResult> Filter()
        {
            // Non-ajax requests are redirected before the login check.
            if (!Request.IsAjaxRequest())
            {
                return RedirectToAction("Index");
            }

            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            return PartialView();
        }

        /// <summary>
        /// Loads one entry by id and builds a full model rather than a preview, with no shared
        /// ElementsInfo; returns null when the id is not found.
        /// </summary>
        private async Task<EventLogModel> GetModel(int id)
        {
            EventLogSAL eventLogSAL = new EventLogSAL() { SpecialUserId = this.UserId};
            EventLog e = await eventLogSAL.Get(id);
            if (e == null)
            {
                return null;
            }
            return await GetModel(e, default(bool), default(Dictionary<IccEntityType, Dictionary<int, ElementInfo>>));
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

            EventLogSAL eventLogSAL = new EventLogSAL() { SpecialUserId = this.UserId};
            EventLog e = await eventLogSAL.Get(id);
            if (e == null)
            {
                return null;
            }

            // Builds the full model, since preview mode defaults to false here.
            EventLogModel model = await GetModel(e);
            model.User = this.CurrentUser;
            ViewBag.noclps = noclps;
            return PartialView(model);
        }

        private async Task<EventLogModel> GetModel(EventLog e, bool onlyPreviewData = false, Dictionary<IccEntityType, Dictionary<int, ElementInfo>> ElementsInfo = default(Dictionary<IccEntityType, Dictionary<int, ElementInfo>>))
        {
            if (e == null)
            {
                return null;
            }

            // The controller's UtcOffset goes into the model along with the entry.
            EventLogModel model = new EventLogModel(e, this.UtcOffset);
            await model.PrepareAllData(onlyPreviewData, ElementsInfo);

            return model;
        }

        [HttpPost()]
        [ValidateAntiForgeryToken()]
        public virtual async Task<ActionResult> AckEvent(int id)
        {
            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            EventLogSAL eventLogSAL = new EventLogSAL() { SpecialUserId = this.UserId};
            // The entry is read again after acknowledging, so the returned partial shows its new
            // state.
            await eventLogSAL.AckEventLog(id);

            EventLogModel model = await GetModel(id);

            return PartialView("EventLogView", model);
        }
        [HttpPost()]
        [ValidateAntiForgeryToken()]
        public virtual async Task<ActionResult> AckEvents()
        {
            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }


            if (Request.Form.Count < 1)
            {
                return Json(new object());
            }

            // Ids come from the first posted form field; int.Parse throws on any empty or
            // non-numeric piece, e.g. "3,,5".
            string[] sids = Request.Form[0].Split(',');
            List<int> ids = new List<int>();
            foreach (string s in sids)
            {
                ids.Add(int.Parse(s));
            }

            EventLogSAL eventLogSAL = new EventLogSAL() { SpecialUserId = this.UserId};
            await eventLogSAL.AckEventLog(ids);

            return Json(new object());
        }

        [HttpPost()]
        [ValidateAntiForgeryToken()]
        public virtual async Task<ActionResult> ClearEventLogAlarm(int id)
        {
            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            // An unknown id gives a null model; ClearAlarm then does nothing and the partial is
            // rendered with a null model.
            EventLogModel model = await GetModel(id);

            await ClearAlarm(model);

            // Rebuilt after clearing so the partial reflects the reset.
            model = await GetModel(id);
            return PartialView("EventLogView", model);
        }
        [HttpPost()]
        [ValidateAntiForgeryToken()]
        public virtual async Task<ActionResult> ClearAlarms()
        {
            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            if (Request.Form.Count < 1)
            {
                return Json(new object());
            }

            string[] sids = Request.Form[0].Split(',');
            List<int> ids = new List<int>();
            foreach (string s in sids)
            {
                ids.Add(int.Parse(s));
            }

            EventLogSAL eventLogSAL = new EventLogSAL() { SpecialUserId = this.UserId};
            // All listed entries are loaded in one call, and their alarms are then cleared one by
            // one.
            List<EventLog> eventLogs = await eventLogSAL.Get(ids);

            foreach (EventLog e in eventLogs)
            {
                EventLogModel model = await GetModel(e);
                await ClearAlarm(model);
            }

            return Json(new object());
        }

        /// <summary>
        /// Method that clear event log alarm
        /// </summary>
        private async Task ClearAlarm(EventLogModel model)
        {
            // Returns without action for a missing model, an entry that is not an alarm, or a
            // missing or non-positive element id.
            if (model == null || model.EventLog == null)
            {
                return;
            }

            if (!(await model.GetIsAlarm()))
            {
                return;
            }
            
            int objectId = model.EventLog.Element ?? 0;
            if (objectId <= 0)
            {
                return;
            }

            // A null element type becomes 0; only main line, fertilizer pump and irrigation
            // program elements are reset, and other types fall through the switch unchanged.
            IccEntityType objectType = (IccEntityType)(model.EventLog.ElementType ?? 0);
            switch (objectType)
            {
                case IccEntityType.MainLine:
                    MainLineSAL mainLineSAL = new MainLineSAL() {SpecialUserId = this.UserId};
                    await mainLineSAL.ResetAlarmMainLine(objectId, true);
                    break;
                case IccEntityType.FertPump:
                    FertPumpSAL fertPumpSAL = new FertPumpSAL() { SpecialUserId = this.UserId };
                    await fertPumpSAL.ResetAlarmFertPump(objectId);
                    break;
                case IccEntityType.IrrigationProgram:
                    IrrigationProgram_SAL irrProgSAL = new IrrigationProgram_SAL() { SpecialUserId = this.UserId };
                    await irrProgSAL.ResetAlarm(objectId, false);
                    break;
            }
        }
    }
}
