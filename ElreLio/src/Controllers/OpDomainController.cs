/*
 * Lists operational domains and runs operations on them over MVC actions. Fetch turns a
 * comma-separated status list into filter codes, starts LoadOpDomains, and puts the running task
 * in Session under "OpDomainsTask" before awaiting it. GetOpDomains later reads that same session
 * task and returns one page of its results, so Fetch has to run first in the session or
 * GetOpDomains returns null. LoadOpDomains builds a preview model per domain and shares
 * weather-station ET data between domains on the same station. Details and the
 * Run/Stop/Stop-domain/Resume actions rebuild a model by id through GetModel, check CanOperate
 * where they act, call the service and pass its error state through ServiceError.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using ElreLio.AppLogic;
using ElreLio.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace ElreLio.Controllers
{
    /// <summary>
    /// The attribute requires an authenticated request, and each action also calls LoginUser itself
    /// before doing any work.
    /// </summary>
    [Authorize]
    public class OpDomainController : BaseController
    {
        public virtual async Task<ActionResult> Index()
        {
            if (!await LoginUser()) return UserNotAuthenticate();

            // Ajax requests get the view as a partial without the layout; full page loads get the
            // normal view.
            if (Request.IsAjaxRequest())
                return PartialView();
            else // do the normal thing
                return View();
        }

        public virtual async Task<ActionResult> Fetch(int fieldUnitId = 0, int domainId = 0, string status = "")
        {
            if (!await LoginUser()) return UserNotAuthenticate();

            List<int> filters = new List<int>();
            // Each comma-separated token is parsed, and tokens that are not numbers, or are zero
            // or negative, are skipped; an empty status gives one empty token, so filters stays
            // empty.
            foreach (string sstatusId in status.Split(','))
            {
                int statusId = 0;

                if (int.TryParse(sstatusId, out statusId) && statusId > 0)
                {
                    // Input values 1, 2, 4, 8 and 16 map to codes 1 to 5, while 3 and any other
                    // value are dropped; for example "1,4,16,3" yields filters [1, 3, 5].
                    switch (statusId)
                    {
                        case 3:
                            {
                                continue;
                            }
                        case 1:
                            {
                                filters.Add(1);
                                continue;
                            }
                        case 2:
                            {
                                filters.Add(2);
                                continue;
                            }
                        case 4:
                            {
                                filters.Add(3);
                                continue;
                            }
                        case 8:
                            {
                                filters.Add(4);
                                continue;
                            }
                        case 16:
                            {
                                filters.Add(5);
                                continue;
                            }
                        default:
                            continue;
                    }
                }
            }
            var t = LoadOpDomains(UserId, filters);

            // The task is stored before it is awaited, so a GetOpDomains request arriving while
            // the load is still running can await the same task instead of finding nothing.
            Session["OpDomainsTask"] = t;
            await t;
            // Only a status code is sent back; the loaded list is read afterwards through
            // GetOpDomains.
            return new HttpStatusCodeResult(HttpStatusCode.OK);
        }

        /// <summary>
        /// Builds a preview model for every domain returned by GetOperationalDomains(false) and
        /// attaches the current user; domains with a nonzero station id also get status text from
        /// that station's ET data.
        /// </summary>
        private async Task<List<OpDomainModel>> LoadOpDomains( int userId, List<int> filters)
        {
            OperationalDomainSAL sal = new OperationalDomainSAL { SpecialUserId = UserId };
            List<OperationalDomain> ods = null;
            List<int> states = new List<int>();
            states.Add(1);

            ods = await sal.GetOperationalDomains(false);

            List<OpDomainModel> models = new List<OpDomainModel>();
            Project project = ProjectBL.GetProject();
            // Keyed by station id, so each station is queried at most once per load; a station
            // whose lookup returned null is not stored and is queried again for the next domain
            // that uses it.
            Dictionary<int, OpDomainModel.WSInfo> mapWeatherStations = new Dictionary<int, OpDomainModel.WSInfo>();

            foreach (OperationalDomain od in ods)
            {
                OpDomainModel model = await GetModel(od, project, true);
                model.User = CurrentUser;

                // For each distinct weather station load today's ET objects
                if (od.WS != 0) // Do we have a weather station?
                {
                    if (!mapWeatherStations.ContainsKey(od.WS))
                    {
                        WeatherStationSAL wsSAL = new WeatherStationSAL();
                        WeatherStation ws = await wsSAL.GetTodayETs(od.WS);
                        if (ws != null)
                        {
                            // ActualET and CompelledET are read from the same service instance
                            // that just ran GetTodayETs for this station, while the backup value
                            // comes from the station's weekly proposal list.
                            mapWeatherStations.Add(od.WS, new OpDomainModel.WSInfo
                            {
                                WS = ws,
                                ActualET = wsSAL.ActualET,
                                BackupET = GetBackupET(ws),
                                CompelledET = wsSAL.CompelledET
                            });
                        }
                    }
                    // Checked again because a station whose lookup returned null was never added;
                    // in that case the model keeps its status text as built.
                    if (mapWeatherStations.ContainsKey(od.WS))
                    {
                        model.UpdateStatusText(od, mapWeatherStations[od.WS]);
                    }
                }

                models.Add(model);
            }

            return models;
        }

        /// <summary>
        /// Returns the proposal ET for the current week and month, or null when there is no
        /// station, no proposal list, or no matching entry.
        /// </summary>
        private double? GetBackupET(WeatherStation ws)
        {
            if (ws == null || ws.WeatherStationProposalETs == null)
                return null;

            // The week number comes from the day of the week's start date: for a start on the 15th
            // of March, month is 3 and week is 15 / 7 + 1 = 3; days 1 to 6 give week 1 and days 28
            // to 31 give week 5.
            var d = Utilities.GetStartWeekDate(DateTime.Today);
            int month = d.Month;
            int week = d.Day / 7 + 1;

            foreach (WeatherStationProposalET ppet in ws.WeatherStationProposalETs)
            {
                // The first matching entry wins if several share the same week and month.
                if (ppet.Week == week && ppet.Month == month)
                    return ppet.Value;
            }

            return null;
        }

        /// <summary>
        /// Returns one page of the list that Fetch loaded in this session.
        /// </summary>
        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetOpDomains(int first, int count)
        {
            if (!await LoginUser()) return UserNotAuthenticate();

            var task = Session["OpDomainsTask"] as Task<List<OpDomainModel>>;
            // Awaiting the session task waits for Fetch's load if it is still running; a finished
            // task yields its list at once.
            var items = task == null ? null : await task;
            if (items == null) // no task ar items and we are done
            {
                return null;
            }
            // Only five fields are sent per domain; for example first = 20 and count = 10 returns
            // the items at zero-based positions 20 to 29, fewer near the end, or an empty array
            // past it.
            var result = items.Skip(first).Take(count).Select(od => new { od.Id, od.Name, od.Desc, od.StatusImage, od.StatusText }); // make smaller the response

            return Json(result);
        }

        public virtual async Task<ActionResult> Filter()
        {
            // Non-ajax requests are redirected to Index before the login check runs.
            if (!Request.IsAjaxRequest()) // We accept the view only by any ajax request
                return RedirectToAction("Index");

            if (!await LoginUser()) return UserNotAuthenticate();

            return View();
        }

        /// <summary>
        /// noclps is handed to the view unchanged through ViewBag, with -1 when the query omits it.
        /// </summary>
        public virtual async Task<ActionResult> Details(int id, int noclps = -1)
        {
            if (!Request.IsAjaxRequest()) // We accept the view only by any ajax request
                return RedirectToAction("Index");

            if (!await LoginUser()) return UserNotAuthenticate();
            var model = await GetModel(id);
            if (model == null)
            {
                return HttpNotFound(string.Format("No data for id={0}", id));
            }
            model.User = CurrentUser;
            ViewBag.PageName = "opdomain-details";
            ViewBag.CurrentURL = Request.RawUrl;

            ViewBag.noclps = noclps;
            return PartialView(model);
        }

        /// <summary>
        /// Loads every domain visible to the user and picks the one with the given id by a linear
        /// scan; null when the id is not among them, which callers turn into not-found or an error
        /// result.
        /// </summary>
        private async Task<OpDomainModel> GetModel(int id)
        {
            OperationalDomainSAL sal = new OperationalDomainSAL { SpecialUserId = UserId };
            List<OperationalDomain> ods = await sal.GetOperationalDomains(false);
            Dictionary<int, OperationalDomain> odDict = new Dictionary<int, OperationalDomain>();
            OperationalDomain od = null;
            Project project = null;

            foreach (OperationalDomain lod in ods)
            {
                if (lod.Id == id)
                {
                    od = lod;
                    break;
                }
            }

            if (od == null)
            {
                return null;
            }

            project = ProjectBL.GetProject();

            return await GetModel(od, project);
        }

        /// <summary>
        /// Builds the model with the controller's UtcOffset, the project and the current user; with
        /// onlyPreviewData set it returns after the first PrepareAllData call, otherwise
        /// PrepareAllData runs a second time before returning.
        /// </summary>
        private async Task<OpDomainModel> GetModel(OperationalDomain od, Project project, bool onlyPreviewData = false)
        {
            if (od == null)
            {
                return null;
            }

            OpDomainModel model = new OpDomainModel(od, UtcOffset);
            model.Project = project;
            model.User = CurrentUser;

            await model.PrepareAllData(od);

            if (onlyPreviewData)
                return model;

            await model.PrepareAllData(od);

            return model;
        }

        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> UpdateQuantities(int id)
        {
            if (!await LoginUser()) return UserNotAuthenticate();

            OperationalDomainSAL odSal = new OperationalDomainSAL { SpecialUserId = UserId };
            List<int> ids = new List<int>();

            // An id of 0 means every domain in the user's lookup list; any other id updates just
            // that domain.
            if (id == 0)
            {
                foreach (LookupData ld in await odSal.GetLookup())
                {
                    ids.Add(ld.Id);
                }
            }
            else
            {
                ids.Add(id);
            }

            await odSal.UpdatePrograms(ids, null, false, false);
            return new HttpStatusCodeResult(HttpStatusCode.OK);
        }

        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SetFactor(int id, int factor)
        {
            if (!await LoginUser()) return UserNotAuthenticate();

            // Checks run in order: id, factor range, user authority, then factor type, and the
            // first that fails decides the error returned.
            if (id <= 0)
            {
                return GetErrorResult(SytarexDictionary.Messages_ItemNotFound);
            }

            OperationalDomainSAL odSal = new OperationalDomainSAL { SpecialUserId = UserId };
            OperationalDomain domain = await odSal.Get(id, false);

            // The range is inclusive at both ends: with FactorMin 50 and FactorMax 150, a factor
            // of 150 passes and 151 is rejected.
            if (factor < domain.FactorMin || factor > domain.FactorMax)
            {
                return GetErrorResult(SytarexDictionary.InvalidValue);
            }

            // Supervisors skip this check; any other user needs a domain-user entry with their
            // UserId and an Authority above zero.
            if (!CurrentUser.User.Supervisor && domain.OperationalDomainUsers.Where(ctu => ctu.UserId == UserId && ctu.Authority > 0).Count() == 0) // For a normal user we check if is a owner user
            {
                return GetErrorResult(SytarexDictionary.NoAuthorityForTheOperation);
            }

            // Only domains whose factor type is Local accept a manually set factor.
            if (domain.FactorType != (int)OperationalDomainBL.FactorType.Local)
            {
                return GetErrorResult(SytarexDictionary.InvalidValue);
            }

            // The domain is put under change tracking before Factor is assigned, so the assignment
            // is recorded as a modification when Save runs.
            TrackableEntities.Client.ChangeTrackingCollection<OperationalDomain> ctuc_OperationalDomain = new TrackableEntities.Client.ChangeTrackingCollection<OperationalDomain>(domain);
            domain.Factor = factor;

            await odSal.Save(domain);

            return new HttpStatusCodeResult(HttpStatusCode.OK);
        }

        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> RunMainLines(int id)
        {
            if (!await LoginUser()) return UserNotAuthenticate();

            // The full model is built first so a missing domain or a user without CanOperate is
            // refused before the service is called.
            OpDomainModel model = await GetModel(id);
            if (model == null)
            {
                return GetErrorResult(SytarexDictionary.Messages_ItemNotFound);
            }
            model.User = CurrentUser;
            if (!model.CanOperate)
            {
                return GetErrorResult(SytarexDictionary.NoAuthorityForTheOperation);
            }

            OperationalDomainSAL service = new OperationalDomainSAL { SpecialUserId = UserId };
            await service.RunMainLines(id);

            // ServiceError returns a result when the service reported a failure; otherwise the
            // fixed JSON object below is sent.
            ActionResult result = ServiceError(service);
            if (result != null)
                return result;


            object _jsonResult = new { Success = false, Message = "" };
            return Json(_jsonResult);
        }

        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> StopMainLines(int id)
        {
            if (!await LoginUser()) return UserNotAuthenticate();

            // Same existence and CanOperate checks as RunMainLines, before the main lines are
            // stopped.
            OpDomainModel model = await GetModel(id);
            if (model == null)
            {
                return GetErrorResult(SytarexDictionary.Messages_ItemNotFound);
            }
            model.User = CurrentUser;
            if (!model.CanOperate)
            {
                return GetErrorResult(SytarexDictionary.NoAuthorityForTheOperation);
            }

            OperationalDomainSAL service = new OperationalDomainSAL { SpecialUserId = UserId };
            await service.StopMainLines(id);

            ActionResult result = ServiceError(service);
            if (result != null)
                return result;

            object _jsonResult = new { Success = false, Message = "" };
            return Json(_jsonResult);
        }

        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> StopDomain(int id)
        {
            if (!await LoginUser()) return UserNotAuthenticate();

            OpDomainModel model = await GetModel(id);
            if (model == null)
            {
                return GetErrorResult(SytarexDictionary.Messages_ItemNotFound);
            }
            model.User = CurrentUser;
            if (!model.CanOperate)
            {
                return GetErrorResult(SytarexDictionary.NoAuthorityForTheOperation);
            }

            OperationalDomainSAL service = new OperationalDomainSAL { SpecialUserId = UserId };
            // DateTime.MaxValue, the latest date the type can hold, is passed as the pause end.
            await service.Pause(id, DateTime.MaxValue);

            ActionResult result = ServiceError(service);
            if (result != null)
                return result;

            object _jsonResult = new { Success = false, Message = "" };
            return Json(_jsonResult);
        }

        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> ResumeDomain(int id)
        {
            if (!await LoginUser()) return UserNotAuthenticate();

            OpDomainModel model = await GetModel(id);
            if (model == null)
            {
                return GetErrorResult(SytarexDictionary.Messages_ItemNotFound);
            }
            model.User = CurrentUser;
            if (!model.CanOperate)
            {
                return GetErrorResult(SytarexDictionary.NoAuthorityForTheOperation);
            }

            OperationalDomainSAL service = new OperationalDomainSAL { SpecialUserId = UserId };
            // Resume goes through the same existence, permission and service-error steps as the
            // other domain actions.
            await service.Resume(id);

            ActionResult result = ServiceError(service);
            if (result != null)
                return result;

            object _jsonResult = new { Success = false, Message = "" };
            return Json(_jsonResult);
        }
    }
}
