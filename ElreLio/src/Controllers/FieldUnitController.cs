/*
 * Serves the field unit pages: actions that pass the login check load field units through
 * FieldUnitSAL, turn them into FieldUnitModel objects and return views, partial views or JSON. A
 * list takes two requests: Fetch decodes the status filters, starts the load and keeps the running
 * task in the session, then GetFieldUnits awaits that same task and returns one page of it.
 * Details builds a detailed model after refreshing link lookup data held in static fields shared
 * by all requests, which GetModel hands to each model. The remaining POST actions each forward one
 * command for a unit id to the service and report its boolean outcome as JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using ElreLio.AppLogic;
using SYTAREX.Service.Interfaces;
using SYTAREX.Application.Helper;
using SYTAREX.Service.Helper;
using SYTAREX.Application;
using SYTAREX.Domain;
using TrackableEntities.Client;
using ElreLio.Models;
using WD.Model;

namespace ElreLio.Controllers
{
    [Authorize]
    public class FieldUnitController : BaseController
    {
        /// <summary>
        /// Link name to id map from the service; updateLinks reloads it when it is null or
        /// cachedLinkTime is more than 30 seconds old.
        /// </summary>
        static Dictionary<string, int> cachedLinks = null;
        /// <summary>
        /// Per-id lookup entries rebuilt from cachedLinks on each successful updateLinks call; null
        /// until the first one succeeds, and GetModel passes it to models as it stands.
        /// </summary>
        static Dictionary<int, LookupData> cachedLinksData = null;
        /// <summary>
        /// Subset of the link entries whose names start with rslink, ignoring case.
        /// </summary>
        static Dictionary<int, LookupData> cachedPiuLinksData = null;
        static DateTime cachedLinkTime = DateTime.MinValue;

        // GET: FieldUnit
        public virtual async Task<ActionResult> Index()
        {
            // The login check comes before UserId or CurrentUser is read.
            if (!await LoginUser()) return UserNotAuthenticate();

            // Ajax requests get the page as a partial view without its layout.
            if (Request.IsAjaxRequest())
                return PartialView();

            return View();
        }

        public virtual async Task<ActionResult> Fetch(int fieldUnitId = 0, int domainId = 0, string status = "")
        {
            if (!await LoginUser()) return UserNotAuthenticate();

            List<int> list = new List<int>();
            // The status argument is a comma-separated list of single flag values, bit n standing
            // for field unit filter n + 1, e.g. "1,8" selects the OK and comm-paused units. Entries that are not numbers,
            // are zero or less, or match no listed flag are ignored, so an empty string means no
            // status filter.
            foreach (string statusString in status.Split(','))
            {
                int fltr = 0;
                if (Int32.TryParse(statusString, out fltr))
                {
                    if (fltr > 0)
                    {
                        switch (fltr)
                        {
                            case 0x00000001: list.Add((int)FieldUnitBL.FilterId.OK); break;
                            case 0x00000002: list.Add((int)FieldUnitBL.FilterId.CommFail); break;
                            case 0x00000004: list.Add((int)FieldUnitBL.FilterId.HardwareFail); break;
                            case 0x00000008: list.Add((int)FieldUnitBL.FilterId.CommPaused); break;
                            case 0x00000010: list.Add((int)FieldUnitBL.FilterId.IrrigationPaused); break;
                            case 0x00000020: list.Add((int)FieldUnitBL.FilterId.FU_Type_Ace); break;
                            case 0x00000040: list.Add((int)FieldUnitBL.FilterId.FU_Type_M); break;
                            case 0x00000080: list.Add((int)FieldUnitBL.FilterId.FU_Type_XL); break;
                            case 0x00000100: list.Add((int)FieldUnitBL.FilterId.FU_Type_XM); break;
                            case 0x00000200: list.Add((int)FieldUnitBL.FilterId.UploadDownloadNeeded); break;
                        };
                    }
                }
            };

            // The task is stored before it is awaited so that GetFieldUnits, a later request in
            // the same session, can await it and read its list; each new Fetch replaces the stored
            // task.
            var dataTask = LoadFieldUnits(UserId, fieldUnitId, domainId, list);
            Session["FieldUnitsTask"] = dataTask;

            // HTTP 200 is sent only after loading finishes; an exception from loading propagates
            // out of this await instead.
            await dataTask;

            return new HttpStatusCodeResult(System.Net.HttpStatusCode.OK);
        }


        async Task<List<FieldUnitModel>> LoadFieldUnits(int userId, int fieldUnitId, int domainId, List<int> filters)
        {
            var service = new FieldUnitSAL { SpecialUserId = UserId };
            List<FieldUnit> mylist = null;

            List<int> streamtypes = new List<int> { (int)IccEntityType.None };

			// A positive domainId takes precedence over fieldUnitId, and when both are zero or
			// less all units are loaded; e.g. domainId=3 with fieldUnitId=7 loads domain 3. The
			// decoded filters go to every branch.
			if (domainId > 0)
            {
                mylist = await service.GetByDomain(domainId, true, true, IccEntityType.None, filters, streamtypes);
			}
			else if (fieldUnitId > 0)
			{
				// A missing unit yields a one-item list holding null, which GetModel turns into
				// null and the loop below skips.
				var fu = await service.GetById(fieldUnitId, true, true, IccEntityType.None, filters, streamtypes);
				mylist = new List<FieldUnit>() { fu };
			}
            else
            {
				mylist = await service.GetAll(true, true, true, IccEntityType.None, filters, streamtypes);
			}

			var fieldUnits = new List<FieldUnitModel>();
            foreach (var fu in mylist)
            {
                // Builds summary models only; null models are dropped, so the result can be
                // shorter than mylist.
                var fum = await GetModel(fu, service);
                if (fum == null) continue;
                fum.User = CurrentUser;
                fieldUnits.Add(fum);
            }

            return fieldUnits;
        }


        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> GetFieldUnits(int first, int count)
        {
            if (!await LoginUser()) return UserNotAuthenticate();

            // Null when Fetch has not run in this session, and an action returning null sends an
            // empty response.
            var task = Session["FieldUnitsTask"] as Task<List<FieldUnitModel>>;
            if (task == null) return null;

            var fieldUnits = await task;
            if (fieldUnits == null) return null;

			// Zero-based paging over the loaded list: first=20, count=10 returns items 20 to 29,
			// fewer near the end, and an empty array once first is past the end.
			var data = from fp in fieldUnits.Skip(first).Take(count)
					   select new
					   {
						   fp.Id,
						   fp.Name,
						   fp.Desc,
						   fp.StatusImage,
						   fp.StatusText
					   };
            return Json(data);
        }


        // GET: FieldUnit/Details/5
        public virtual async Task<ActionResult> Details(int id, int noclps = -1)
        {
            // Non-Ajax requests are redirected home before the login check.
            if (!Request.IsAjaxRequest()) return RedirectToAction("Index", "Home");
            if (!await LoginUser()) return UserNotAuthenticate();

            // The result is ignored, so after a failed refresh GetModel uses whatever link data
            // was cached before, which may be null.
            await updateLinks();

            var service = new FieldUnitSAL();
            var fu = await service.GetById(id, true, true, IccEntityType.None, null, null);

            // A null unit from GetById becomes a null model and a 404 below.
            var fum = await GetModel(fu, service, true);
            if (fum == null)
                return HttpNotFound(string.Format("No data for id={0}", id));

            // noclps reaches the view through ViewBag, -1 when the caller omits it.
            ViewBag.noclps = noclps;

            return PartialView(fum);
        }


        internal async Task<FieldUnitModel> GetModel(int id)
        {
            var service = new FieldUnitSAL { SpecialUserId = UserId };
            var fu = await service.GetById(id, true, true, IccEntityType.None, null, null);
            if (fu == null) return null;

            return await GetModel(fu, service);
        }

        internal async Task<FieldUnitModel> GetModel(FieldUnit fu, FieldUnitSAL service, bool detailed = false)
        {
            if (fu == null) return null;

            // Each model gets the shared link lookup data and the UtcOffset; User is set here and
            // again by LoadFieldUnits.
            var fum = new FieldUnitModel(fu, cachedLinksData, UtcOffset) { User = CurrentUser };
			fum.PrepareAllData(fu);

			// Each hardware category is filled only when the passed service instance holds a
			// lookup table for it; a null table skips that category.
			if (detailed)
            {
                if (service.HWLocalModulesLookup != null)
					fum.FillLocalModules(fu, service.HWLocalModulesLookup);

                if (service.HWScorpiosLookup != null)
					fum.FillIntracs(fu, service.HWScorpiosLookup);

                if (service.HWImpactsLookup != null)
					fum.FillImpacts(fu, service.HWImpactsLookup);

                if (service.HWPiccolosLookup != null)
					fum.FillPiccoloXRs(fu, service.HWPiccolosLookup);

                if (service.HWPIUsLookup != null)
					fum.FillPIUs(fu, service.HWPIUsLookup);

                if (service.HWSlavesLookup != null)
					fum.FillIRRInetMSlaves(fu, service.HWSlavesLookup);

				if (service.HWSCCommsLookup != null)
					fum.FillSCComms(fu, service.HWSCCommsLookup);
			}

            return fum;
        }

        // GET: FieldUnit/Filter
        public virtual async Task<ActionResult> Filter()
        {

            if (!Request.IsAjaxRequest())
                return RedirectToAction("Index");

            if (!await LoginUser()) return UserNotAuthenticate();

            return View();
        }


        // POST: FieldUnit/Sample
        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> Sample(int id)
        {
            if (!await LoginUser()) return UserNotAuthenticate();

            var service = new FieldUnitSAL { SpecialUserId = UserId };
            // The service's boolean becomes the error flag, so false from Sample gives error true.
            bool result = await service.Sample(id);

            if (!result)
                return Json(new { error = true });
            else
                return Json(new { error = false });
        }


        // POST: FieldUnit/SyncClock
        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SyncClock(int id)
        {
            if (!await LoginUser()) return UserNotAuthenticate();

            var service = new FieldUnitSAL { SpecialUserId = UserId };
            bool result = await service.SendClock(id);

            if (!result)
                return Json(new { error = true });
            else
                return Json(new { error = false });
        }


        // POST: FieldUnit/Download
        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> Download(int id)
        {
            if (!await LoginUser()) return UserNotAuthenticate();

            var service = new FieldUnitSAL { SpecialUserId = UserId };
            bool result = await service.FullDownload(id, true);

            if (!result)
                return Json(new { error = true });
            else
                return Json(new { error = false });
        }


        // POST: FieldUnit/Upload
        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> Upload(int id)
        {
            if (!await LoginUser()) return UserNotAuthenticate();

            var service = new FieldUnitSAL { SpecialUserId = UserId };
            bool result = await service.FullUpload(id);

            if (!result)
                return Json(new { error = true });
            else
                return Json(new { error = false });
        }


        // POST: FieldUnit/HoldComm
        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> HoldComm(int id)
        {
            if (!await LoginUser()) return UserNotAuthenticate();

            var service = new FieldUnitSAL { SpecialUserId = UserId };
            bool result = await service.HoldCommunication(id);

            if (!result)
                return Json(new { error = true });
            else
                return Json(new { error = false });
        }


        // POST: FieldUnit/UnPause
        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> UnPause(int id)
        {
            if (!await LoginUser()) return UserNotAuthenticate();

            var service = new FieldUnitSAL { SpecialUserId = UserId };
            bool result = await service.ResumeIrrigation(id);

            if (!result)
                return Json(new { error = true });
            else
                return Json(new { error = false });
        }


		/// <summary>
		/// Re-queries the service when no link map is cached or the cached one is over 30 seconds
		/// old, otherwise reuses it, then rebuilds both lookup dictionaries from the map. Returns
		/// false, leaving all caches as they were, when the service reports an error code or
		/// returns null.
		/// </summary>
		async Task<bool> updateLinks()
		{
			var links = new Dictionary<string, int>();
			if (cachedLinks == null || (DateTime.Now - cachedLinkTime).TotalSeconds > 30)
			{
				var service = new FieldUnitSAL();
				links = await service.GetAvailableLinks();
				if (service.ErrorCode != SytarexServerErrorCodes.Ok || links == null) return false;
				cachedLinks = links;
				cachedLinkTime = DateTime.Now;
			}
			else
			{
				links = cachedLinks;
			}

			var data = new Dictionary<int, LookupData>();
			var piuData = new Dictionary<int, LookupData>();
			// Dictionary.Add throws if two names share one id, which leaves the caches unchanged.
			foreach (string name in links.Keys)
			{
				var id = links[name];
				data.Add(id, new LookupData(null, id, name, ""));
				// Lower-casing first makes the prefix match ignore case; e.g. {"RSLink1":4,
				// "Radio":5} gives data keys 4 and 5 and piuData only key 4.
				if (name.ToLower().StartsWith("rslink"))
				{
					piuData.Add(id, new LookupData(null, id, name, ""));
				}
			}

			// Both dictionaries are fully built before being assigned, so other requests see
			// either the old or the new complete set.
			cachedLinksData = data;
			cachedPiuLinksData = piuData;
			return true;
		}


        // POST: FieldUnit/SetLocation
        [HttpPost, ValidateAntiForgeryToken]
        public virtual async Task<ActionResult> SetLocation(int id, double latitude, double longitude, double accuracy)
        {
            if (!await LoginUser()) return UserNotAuthenticate();

			var service = new FieldUnitSAL { SpecialUserId = UserId };
			// Loaded with both flags false, unlike the other loads in this controller.
			var fu = await service.GetById(id, false, false, IccEntityType.None, null, null);
			if (fu == null)
                return Json(new { error = true });

            // Wrapping fu in a ChangeTrackingCollection with tracking on before the coordinates
            // change lets the tracker mark it as modified, so Save sends the new values; changing
            // them before this line would not be tracked.
            var list = new ChangeTrackingCollection<FieldUnit>(new List<FieldUnit>() { fu }, false);
			fu.Latitude = latitude;
			fu.Longitude = longitude;
            await service.Save(fu);

			return Json(new { error = false });
        }
    }
}
