/*
 * Serves the analog calculated-value list and detail views to signed-in users. Fetch turns a
 * comma-separated status list into service filter codes and starts loading and preparing the
 * matching models. It parks that loading task in session state. GetcalcValueAnalogs later awaits
 * the same task and returns one page of rows, so Fetch must run first in the session or paging
 * returns null. Details, GetCurrentStatus and SetLocation each load entities directly through a
 * new CalcValueSAL scoped to the current user. Every action that calls LoginUser returns
 * UserNotAuthenticate when it fails.
 */
using SYTAREX.Application;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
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
	public class CalcValueAnalogController : BaseController
	{
		// GET: CalcValue
		public virtual async System.Threading.Tasks.Task<ActionResult> Index()
		{
			if (!await LoginUser())
				return UserNotAuthenticate();

			// Ajax requests get the view without its layout, so it can be dropped into a page that
			// is already loaded.
			if ( Request.IsAjaxRequest() )
				return PartialView();
			return View();
		}

		public virtual async System.Threading.Tasks.Task<ActionResult> Fetch(string status = "")
		{
			if (!await LoginUser())
				return UserNotAuthenticate();

			var filter = new List<int>();
			// An empty status splits into one empty element that fails TryParse, so the filter
			// list stays empty.
			var filterStr = status.Split( ',' );
			foreach ( var element in filterStr )
			{
				int val = 0;
				if ( int.TryParse( element, out val ) && val > 0 )
				{
					// Input values become service codes: 1 and 2 pass through, 4 becomes 3 and 8
					// becomes 4, while 3 and any other positive value add nothing. For example
					// "1,4,8" gives filter [1, 3, 4].
					switch ( val )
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
							filter.Add( 3 );
							break;
						case 8:
							filter.Add( 4 );
							break;
						default:
							break;
					}
				}
			}

			var task = LoadCalcValues(UserId, filter);
			var projSal = new ProjectSAL();
			// The project lookup starts before the calc values are awaited, so both requests run
			// at once; its result is applied only after loading finishes.
			System.Threading.Tasks.Task<SYTAREX.Domain.Project> projTask = projSal.Get();
			// The task itself is stored, not its result, so a paging request can await the same
			// load even if it arrives while loading is still running.
			Session["CalcValueAnalogsTask"] = task;
			await task;

			ProjectBL.SetProject( await projTask );
			return new HttpStatusCodeResult( System.Net.HttpStatusCode.OK );
		}

		private async System.Threading.Tasks.Task<List<CalcValueAnalogModel>> LoadCalcValues(int userId, List<int> filters)
		{
			var service = new CalcValueSAL();
			service.SpecialUserId = UserId;
			List<SensorLookupData> calcvAis = null;
			var sensorTypes = new List<int>() { 1 };
			// Only sensor type 1 is requested, together with the translated status filters.
			calcvAis = await service.GetCalcValuesLookup(IccEntityType.CalcValueAnalog, filters, sensorTypes);

			var calcvs = new List<CalcValueAnalogModel>();
			foreach (var calcv in calcvAis)
			{
				var model = new CalcValueAnalogModel(calcv, UtcOffset);
				model.User = CurrentUser;

				// Each model's extra data is prepared one item at a time, in lookup order, before
				// the model joins the list.
				await model.PrepareAllData(calcv);

				calcvs.Add(model);
			}

			return calcvs;
		}

		[HttpPost]
		[ValidateAntiForgeryToken]
		public virtual async System.Threading.Tasks.Task<ActionResult> GetcalcValueAnalogs(int first, int count)
		{
			if (!await LoginUser())
				return UserNotAuthenticate();

			var task = Session["CalcValueAnalogsTask"] as System.Threading.Tasks.Task<List<CalcValueAnalogModel>>;
			if (task == null)
				return null;

			var calcvAns = await task;
			if (calcvAns == null)
				return null;

			// Skip and Take past the end just yield fewer rows: first=20, count=10 over 25 models
			// returns items 20 to 24.
			var partialAis = from ai in calcvAns.Skip(first).Take(count)
							 select new
							 {
								 id = ai.Id,
								 name = ai.Name,
								 desc = ai.Desc,
								 statusimage = ai.StatusImage,
								 value = ai.FormattedValue
							 };

			return Json(partialAis);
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

			var model = new CalcValueAnalogModel(calcv, UtcOffset);
			model.User = CurrentUser;
			await model.PrepareAllData(calcv);

			ViewBag.CurrentURL = Request.RawUrl;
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
				// Entries that do not parse are dropped without notice, so the reply can hold
				// fewer items than were asked for.
				if (int.TryParse(element, out id))
					ids.Add( id );
			}
			var service = new CalcValueSAL();
			service.SpecialUserId = UserId;
			var cvs = await service.Get(ids);
			var statusData = new List<object>();
			foreach (var cv in cvs)
			{
				var m = new CalcValueAnalogModel(cv, UtcOffset);
				// The model must be prepared before GetFormattedValue is asked for the value sent
				// back.
				await m.PrepareAllData(cv);
				statusData.Add(new
				{
					id = m.Id,
					val = await m.GetFormattedValue(cv)
				});
			}
			return Json(statusData.ToArray());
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
				// A missing entity is reported as needing a resync rather than as an error.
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
