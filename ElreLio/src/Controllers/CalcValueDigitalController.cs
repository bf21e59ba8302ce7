/*
 * Serves the digital calculated-value list, detail and status views to signed-in users, following
 * the same pattern as the analog controller. Fetch maps the status list to service codes and
 * stores the loading task under its own session key. GetCalcValueDigitals awaits that task and
 * pages it, so it returns null until Fetch has run in the session. GetCurrentStatus and
 * ResetCounter read fresh entities and return on/off state and counter values. ResetCounter also
 * rereads the entity after the reset so it can report the new counts. SetLocation updates the
 * stored coordinates.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using ElreLio.AppLogic;
using ElreLio.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace ElreLio.Controllers
{
	[Authorize]
	public class CalcValueDigitalController : BaseController
	{
		// GET: CalcValueDigital
		public virtual async System.Threading.Tasks.Task<ActionResult> Index()
		{
			if (!await LoginUser())
				return UserNotAuthenticate();

			if (Request.IsAjaxRequest())
				return PartialView();
			return View();
		}

		public virtual async System.Threading.Tasks.Task<ActionResult> Fetch(string status = "")
		{
			if (!await LoginUser())
				return UserNotAuthenticate();

			var filter = new List<int>();
			var filterStr = status.Split(',');
			foreach (var element in filterStr)
			{
				int val = 0;
				// Positive values are mapped as follows: 1 and 2 pass through, 4 becomes 6 and 8
				// becomes 7, while 3 and anything else are ignored. For example "1,2,8" gives
				// filter [1, 2, 7]. These digital codes differ from the analog ones for the same
				// input.
				if (int.TryParse(element, out val) && val > 0)
				{
					switch (val)
					{
						case 3:
							continue;
						case 1:
							filter.Add( 1 );
							break;
						case 2:
							filter.Add( 2 );
							break;
						case 4:
							filter.Add( 6 );
							break;
						case 8:
							filter.Add( 7 );
							break;
						default:
							break;
					}
				}
			}

			var task = LoadCalcValues(UserId, filter);
			// The session key is separate from the analog one, so both lists can be loaded in one
			// session without overwriting each other.
			Session["CalcValueDigitalsTask"] = task;
			await task;
			return new HttpStatusCodeResult(System.Net.HttpStatusCode.OK);
		}

		private async System.Threading.Tasks.Task<List<CalcValueDigitalModel>> LoadCalcValues(int userId, List<int> filters)
		{
			var service = new CalcValueSAL();
			service.SpecialUserId = UserId;
			var sensorTypes = new List<int>() { 1 };
			var calcvDis = await service.GetCalcValuesLookup(IccEntityType.CalcValueDigital, filters, sensorTypes);

			List<CalcValueDigitalModel> calcvs = new List<CalcValueDigitalModel>();
			// No PrepareAllData call is made here. Each list model comes straight from its
			// constructor, with only the current user attached.
			foreach (var calcv in calcvDis)
			{
				var model = new CalcValueDigitalModel(calcv, UtcOffset);
				model.User = CurrentUser;
				calcvs.Add(model);
			}

			return calcvs;
		}

		[HttpPost]
		[ValidateAntiForgeryToken]
		public virtual async System.Threading.Tasks.Task<ActionResult> GetCalcValueDigitals(int first, int count)
		{
			if (!await LoginUser())
				return UserNotAuthenticate();

			var task = Session["CalcValueDigitalsTask"] as System.Threading.Tasks.Task<List<CalcValueDigitalModel>>;
			if (task == null)
				return null;

			var calcvDos = await task;
			if (calcvDos == null)
				return null;

			// The value column for digital rows is StableStatusStr, in place of a formatted
			// numeric value.
			var partialDis = from di in calcvDos.Skip(first).Take(count)
							 select new
							 {
								 id = di.Id,
								 name = di.Name,
								 desc = di.Desc,
								 statusimage = di.StatusImage,
								 value = di.StableStatusStr
							 };

			return Json(partialDis);
		}

		public virtual async System.Threading.Tasks.Task<ActionResult> Filter()
		{
			if (!Request.IsAjaxRequest())
				return RedirectToAction("Index");

			if (!await LoginUser())
				return UserNotAuthenticate();

			return View();
		}

		public virtual async System.Threading.Tasks.Task<ActionResult> Details(int id, int noclps = -1)
		{
			if (!Request.IsAjaxRequest())
				return RedirectToAction("Index");

			if (!await LoginUser())
				return UserNotAuthenticate();

			var service = new CalcValueSAL();
			service.SpecialUserId = UserId;
			var calcv = await service.Get(id);
			if (calcv == null)
				return null;

			var model = new CalcValueDigitalModel(calcv, UtcOffset);
			model.User = CurrentUser;
			model.PrepareAllData(calcv);
			// The noclps value, -1 when absent, is handed to the partial view unchanged.
			ViewBag.noclps = noclps;
			return PartialView(model);
		}

		[HttpPost]
		[ValidateAntiForgeryToken]
		public virtual async System.Threading.Tasks.Task<ActionResult> GetCurrentStatus(string[] elements)
		{
			if (!await LoginUser())
				return UserNotAuthenticate();

			if (elements == null || elements.Length == 0)
				return null;

			var ids = new List<int>();
			foreach (var element in elements)
			{
				int id = 0;
				if (int.TryParse(element, out id))
					ids.Add(id);
			}
			var service = new CalcValueSAL();
			service.SpecialUserId = UserId;
			var cvds = await service.Get(ids);
			var statusData = new List<object>();
			foreach (var cv in cvds)
			{
				// Status rows are read straight from the constructed model, with no preparation
				// step, and carry on/off state, type and counter values.
				var m = new CalcValueDigitalModel(cv, UtcOffset);
				statusData.Add(new
				{
					id = m.Id,
					on = m.IsOn,
					type = m.Type,
					numOns = m.NumberOns,
					onTime = m.OnTime
				});
			}
			return Json(statusData.ToArray());
		}

		[HttpPost]
		[ValidateAntiForgeryToken]
		public virtual async System.Threading.Tasks.Task<ActionResult> ResetCounter(int id)
		{
			if (!await LoginUser())
				return UserNotAuthenticate();

			var cvService = new CalcValueSAL();
			cvService.SpecialUserId = UserId;
			// If the service reports that the reset failed, the action returns null and does not
			// reload the entity.
			var success = await cvService.ResetTotalizers(id);
			if (!success)
				return null;

			// The entity is fetched again after the reset so the returned counter strings reflect
			// the new totals.
			var calcv = await cvService.Get(id);
			var m = new CalcValueDigitalModel(calcv, UtcOffset);
			return Json(new
				{
					ons = m.CounterSinceStr,
					numOns = m.NumberOns,
					onTime = m.OnTimeStr
				});
		}

		[HttpPost]
		[ValidateAntiForgeryToken]
		public virtual async System.Threading.Tasks.Task<ActionResult> SetLocation(int id, double latitude, double longitude, double accuracy)
		{
			if (!await LoginUser())
				return UserNotAuthenticate();

			var service = new CalcValueSAL();
			service.SpecialUserId = UserId;
			var calcv = await service.Get(id);
			if (calcv == null)
			{
				// A missing entity tells the caller to resync instead of raising an error.
				return Json(new { needToSync = true });
			}

			var calcvs = new TrackableEntities.Client.ChangeTrackingCollection<SYTAREX.Domain.CalcValue>(new List<SYTAREX.Domain.CalcValue>() { calcv }, false);
			calcv.Latitude = latitude;
			calcv.Longitude = longitude;
			await service.Save(calcv, false);
			return Json(new { needToSync = false });
		}
	}
}
