/*
 * Serves the main-line pages: a list, detail and valve-test views, and POST actions that sample,
 * run, stop, clear alarms on and relocate a main line. Fetch builds list models from lookup data
 * and puts the pending task in the session under "MainLinesTask", and GetMainLines later awaits
 * that task and returns one page of it. Single-line views and operations go through GetModel(int),
 * which loads the full entity, refills the controller's lookup maps from the same service, and
 * then builds the full model from those maps. Each action first calls LoginUser. The session also
 * holds "lastStopDuration", which StopMainLine writes and Details reads.
 */
using ElreLio.Models;
using SYTAREX.Domain;
using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using TrackableEntities.Client;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces;
using ElreLio.AppLogic;

namespace ElreLio.Controllers
{
	[Authorize]
	public class MainLineController : ElreLio.AppLogic.BaseController
	{
		/// <summary>
		/// Lookup maps keyed by Id, which FillMapsFromService replaces and the full GetModel
		/// overload reads. They start empty, so that overload sees no valves, meters or filter
		/// programs unless FillMapsFromService ran first.
		/// </summary>
		Dictionary<int, DigitalInputLookupData> mapDIs = new Dictionary<int, DigitalInputLookupData>();
		Dictionary<int, DigitalOutputLookupData> mapValves = new Dictionary<int, DigitalOutputLookupData>();
		Dictionary<int, FertFarmLookupData> mapFertFarms = new Dictionary<int, FertFarmLookupData>();
		Dictionary<int, FertPumpLookupData> mapFertPumps = new Dictionary<int, FertPumpLookupData>();
		Dictionary<int, FilterProgramLookupData> mapFilterPrograms = new Dictionary<int, FilterProgramLookupData>();
		Dictionary<int, MeterLookupData> mapMeters = new Dictionary<int, MeterLookupData>();
		Dictionary<int, MeterLookupData> mapVMeters = new Dictionary<int, MeterLookupData>();

		public virtual async Task<ActionResult> Index()
		{
			if (!await LoginUser()) return UserNotAuthenticate();

			if (Request.IsAjaxRequest())
				return PartialView();
			return View();
		}

		/// <summary>
		/// status is a comma-separated list of single values. Each value is matched exactly against
		/// the listed powers of two, not split into bits, so "3" or "abc" adds nothing. An empty
		/// string splits to one empty item, which fails TryParse and leaves filters empty.
		/// </summary>
		public virtual async Task<ActionResult> Fetch(int fieldUnitId = 0, int domainId = 0, string status = "")
		{
			if (!await LoginUser()) return UserNotAuthenticate();

			var filters = new List<int>();
			// For example, "1,8,64" yields filters [1, 4, 8], and "2,2" yields [6, 6] because
			// duplicates are kept.
			foreach (string sv in status.Split(new char[] { ',' }))
			{
				int v = 0;
				if (int.TryParse(sv, out v) && v > 0)
				{
					switch (v)
					{
						case 1: filters.Add(1); break;
						case 2: filters.Add(6); break;
						case 4: filters.Add(5); break;
						case 8: filters.Add(4); break;
						case 16: filters.Add(2); break;
						case 32: filters.Add(3); break;
						case 64: filters.Add(8); break;
						case 128: filters.Add(7); break;
					}
				}
			}

			// The task goes into the session before it is awaited, so GetMainLines, which awaits
			// whatever task it finds there, can pick it up.
			var mlTask = LoadMainLines(this.UserId, fieldUnitId, domainId, filters);
			this.Session["MainLinesTask"] = mlTask;
			await mlTask;

			return new HttpStatusCodeResult(System.Net.HttpStatusCode.OK);
		}

		/// <summary>
		/// Builds list models from lookup rows. When domainId is positive it selects by domain and
		/// ignores fieldUnitId. Field units are fetched once for the distinct ids, and meter flows
		/// are fetched in one batch per meter type instead of per line.
		/// </summary>
		async Task<List<MainLineModel>> LoadMainLines(int userId, int fieldUnitId, int domainId, List<int> filters)
		{
			await ElreLioUtils.PrepareCacheData();

			var service = new MainLineSAL();
			service.SpecialUserId = this.UserId;

			Task<List<MainLineLookupData>> tMainLines = null;
			var statusColumnValues = new List<int> { 1 };

			if (domainId > 0)
				tMainLines = service.GetLookupFromDomain(domainId, filters, statusColumnValues);
			else
				tMainLines = service.GetLookupFromFieldUnit(fieldUnitId, filters, statusColumnValues);

			var mainLines = await tMainLines;

			var mapFieldUnits = await ElreLioUtils.GetFieldUnits(
				mainLines.Select(ml => ml.FieldUnitId)
				.Distinct()
				.ToList());

			var metersMap = new Dictionary<int, MeterLookupData>();
			var vmetersMap = new Dictionary<int, MeterLookupData>();

			// Only positive meter ids are kept, and they are split by MeterType. Distinct means
			// each meter is requested once even when several lines share it. ToDictionary would
			// still throw if the service returned the same Id twice.
			var meterIds = mainLines.Where(ml => ml.MeterID > 0 && ml.MeterType == (int)IccEntityType.MeterDI).Select(ml => ml.MeterID).Distinct().ToList();
			var vmeterIds = mainLines.Where(ml => ml.MeterID > 0 && ml.MeterType == (int)IccEntityType.VirtualMeter).Select(ml => ml.MeterID).Distinct().ToList();

			if (meterIds.Count > 0)
			{
				var meteres = await new MeterDI_SAL().GetLookupByIds(meterIds);
				metersMap = meteres.ToDictionary(m => m.Id, m => m);
			}

			if (vmeterIds.Count > 0)
			{
				var meteres = await new VirtualMeterSAL().GetLookupByIds(vmeterIds);
				vmetersMap = meteres.ToDictionary(m => m.Id, m => m);
			}

			var modelsLst = new List<MainLineModel>();

			foreach (var ml in mainLines)
			{
				// flow stays null when the meter type is neither kind or the meter was not
				// returned, and PrepareAllData then gets no flow value.
				double? flow = null;
				if (ml.MeterType == (int)IccEntityType.MeterDI && metersMap.ContainsKey(ml.MeterID))
					flow = metersMap[ml.MeterID].Flow;
				else if (ml.MeterType == (int)IccEntityType.VirtualMeter && vmetersMap.ContainsKey(ml.MeterID))
					flow = vmetersMap[ml.MeterID].Flow;

				var model = await this.GetModel(ml, service, mapFieldUnits, flow);
				model.User = CurrentUser;

				await model.PrepareAllData(ml, flow);
				modelsLst.Add(model);
			}

			return modelsLst;
		}

		/// <summary>
		/// Replaces all seven maps with new dictionaries, then copies each non-null lookup
		/// collection from the service into its map. A null collection leaves that map empty. A
		/// repeated Id makes Dictionary.Add throw. The maps hold whatever the service's last load
		/// left behind, so this must run after the service has loaded the line.
		/// </summary>
		void FillMapsFromService(MainLineSAL service)
		{
			mapDIs = new Dictionary<int, DigitalInputLookupData>();
			mapValves = new Dictionary<int, DigitalOutputLookupData>();
			mapFertFarms = new Dictionary<int, FertFarmLookupData>();
			mapFertPumps = new Dictionary<int, FertPumpLookupData>();
			mapFilterPrograms = new Dictionary<int, FilterProgramLookupData>();
			mapMeters = new Dictionary<int, MeterLookupData>();
			mapVMeters = new Dictionary<int, MeterLookupData>();

			if (service.DIsLookup != null)
			{
				foreach (var di in service.DIsLookup)
				{
					mapDIs.Add(di.Id, di);
				}
			}
			if (service.DOsLookup != null)
			{
				foreach (var valve in service.DOsLookup)
				{
					mapValves.Add(valve.Id, valve);
				}
			}
			if (service.FertFarm_Lookup != null)
			{
				foreach (var fertFarm in service.FertFarm_Lookup)
				{
					mapFertFarms.Add(fertFarm.Id, fertFarm);
				}
			}
			if (service.FertPump_Lookup != null)
			{
				foreach (var fertPump in service.FertPump_Lookup)
				{
					mapFertPumps.Add(fertPump.Id, fertPump);
				}
			}
			if (service.FilterProgram_Lookup != null)
			{
				foreach (var fp in service.FilterProgram_Lookup)
				{
					mapFilterPrograms.Add(fp.Id, fp);
				}
			}

			if (service.Meter_Lookup != null)
			{
				foreach (var meter in service.Meter_Lookup)
				{
					mapMeters.Add(meter.Id, meter);
				}
			}

			if (service.VirtualMeter_Lookup != null)
			{
				foreach (var meter in service.VirtualMeter_Lookup)
				{
					mapVMeters.Add(meter.Id, meter);
				}
			}
		}

		/// <summary>
		/// Pages through the models that Fetch stored. For example, first=20 and count=10 returns
		/// items 21 to 30, and a first past the end returns an empty array. If there is no task in
		/// the session, for instance because Fetch was never called, the action returns null.
		/// </summary>
		[HttpPost, ValidateAntiForgeryToken]
		public virtual async Task<ActionResult> GetMainLines(int first, int count)
		{
			if (!await LoginUser()) return UserNotAuthenticate();
			var mainLinesTask = this.Session["MainLinesTask"] as Task<List<MainLineModel>>;
			var mainLines = mainLinesTask != null ? await mainLinesTask : null;
			if (mainLines == null) return null;
			return Json(
				mainLines.Skip(first).Take(count).Select(ml => new
				{
					id = ml.Id,
					name = ml.Name,
					desc = ml.Desc,
					statusImage = ml.StatusImage,
					statusText = ml.StatusText
				}));
		}

		/// <summary>
		/// A non-Ajax request is redirected before any login check.
		/// </summary>
		public virtual async Task<ActionResult> Filter()
		{
			if (!Request.IsAjaxRequest()) return RedirectToAction("Index");
			if (!await LoginUser()) return UserNotAuthenticate();

			return View();
		}

		[HttpPost, ValidateAntiForgeryToken]
		public virtual async Task<ActionResult> Sample(int id)
		{
			if (!await LoginUser()) return UserNotAuthenticate();

			var service = new MainLineSAL();
			service.SpecialUserId = this.UserId;

			var mainLine = await service.Get(id);
			if (mainLine == null) return Json(new { error = true });

			var tasks = new List<Task>();

			if (mainLine.MeterID > 0)
			{
				// A MeterDI meter is sampled remotely with its id in the first list and also
				// sampled directly. Any other positive meter type goes into the second remote
				// list, and a virtual-meter sample is run for the whole field unit.
				if (mainLine.MeterType == (int)IccEntityType.MeterDI)
				{
					var meterSal = new MeterDI_SAL();
					var tMeter = meterSal.SampleFromRemote(new List<int> { mainLine.MeterID }, new List<int> { });
					tasks.Add(tMeter);

					tMeter = meterSal.Sample(0, mainLine.MeterID);
					tasks.Add(tMeter);

				}
				else
				{
					var tMeter = new MeterDI_SAL().SampleFromRemote(new List<int> { }, new List<int> { mainLine.MeterID });
					tasks.Add(tMeter);

					tMeter = new VirtualMeterSAL().Sample(mainLine.FieldUnitId, 0, true);
					tasks.Add(tMeter);
				}
			}

			// Four fixed pump slots, where zero or a negative value means the slot is empty.
			var fertPumpIds = new List<int>();
			if (mainLine.FertPump1 > 0)
				fertPumpIds.Add(mainLine.FertPump1);
			if (mainLine.FertPump2 > 0)
				fertPumpIds.Add(mainLine.FertPump2);
			if (mainLine.FertPump3 > 0)
				fertPumpIds.Add(mainLine.FertPump3);
			if (mainLine.FertPump4 > 0)
				fertPumpIds.Add(mainLine.FertPump4);

			if (fertPumpIds.Count > 0)
			{
				// Pumps without a meter are skipped, and a null pump list skips this step
				// entirely.
				var fertPumps = await new FertPumpSAL().GetByIds(fertPumpIds, false, false);
				if (fertPumps != null)
				{
					var diSal = new MeterDI_SAL();
					foreach (var fp in fertPumps)
					{
						if (fp.MeterID > 0)
						{
							var tDI = diSal.Sample(0, fp.MeterID);
							tasks.Add(tDI);
						}
					}
				}
			}


			var tLine = service.Sample(mainLine.FieldUnitId, true);
			tasks.Add(tLine);

			await Task.WhenAll(tasks.ToArray());

			return Json(new { error = false });
		}

		[HttpPost, ValidateAntiForgeryToken]
		public virtual async Task<ActionResult> SampleMainLines(int fieldUnitId = 0, int domainId = 0)
		{
			if (!await LoginUser()) return UserNotAuthenticate();

			var service = new MainLineSAL();
			service.SpecialUserId = this.UserId;

			List<MainLine> mainLines = null;
			if (domainId > 0)
				mainLines = await service.GetFromDomain(domainId, false, false);
			else
				mainLines = await service.GetFromFieldUnit(fieldUnitId, false, false);

			List<int> fieldUnitIds = new List<int>();
			foreach (var ml in mainLines)
			{
				if (!fieldUnitIds.Contains(ml.FieldUnitId))
				{
					fieldUnitIds.Add(ml.FieldUnitId);
				}
			}

			await service.Sample(fieldUnitIds, true);
			return Json(new { });
		}

		/// <summary>
		/// Loads one line by id and returns null if it is not found. The same service instance is
		/// passed to FillMapsFromService and to GetModel, so the maps and
		/// service.IrrigationPrograms come from this one load. With no field-unit map, the field
		/// unit is fetched on its own.
		/// </summary>
		public async Task<MainLineModel> GetModel(int id)
		{
			var service = new MainLineSAL();
			service.SpecialUserId = this.UserId;

			var mainLine = (await service.GetByIds(new List<int> { id }, true, true)).FirstOrDefault();
			if (mainLine == null)
				return null;

			FillMapsFromService(service);
			return await GetModel(mainLine, service, false);
		}

		/// <summary>
		/// Uses the field unit from the map when it is there and fetches it otherwise. With
		/// onlyPreviewData true, the model holds only what its constructor sets. Otherwise it adds
		/// the fertilizer farm (when FertFarmId is positive), the controller's lookup maps and the
		/// line's irrigation programs.
		/// </summary>
		public async Task<MainLineModel> GetModel(MainLine ml, MainLineSAL service, bool onlyPreviewData = false, Dictionary<int, FieldUnit> mapFieldUnits = null)
		{
			if (ml == null) return null;
			await ElreLioUtils.PrepareCacheData();

			FieldUnit fu = null;
			if (mapFieldUnits != null && mapFieldUnits.ContainsKey(ml.FieldUnitId))
			{
				fu = mapFieldUnits[ml.FieldUnitId];
			}
			else
			{
				fu = await ElreLioUtils.GetFieldUnit(ml.FieldUnitId);
			}

			var model = new MainLineModel(ml, fu, UtcOffset);
			model.User = CurrentUser;

			if (!onlyPreviewData)
			{
				ProjectBL.SetProject(service.Project);
				FertFarm fertFarm = null;
				if (ml.FertFarmId > 0)
					fertFarm = await new FertFarm_SAL().Get(ml.FertFarmId, false);

				await model.PrepareAllData(ml, service.IrrigationPrograms, mapValves, mapMeters, mapVMeters, mapFilterPrograms, fertFarm);

				var progSal = new IrrigationProgram_SAL();
				var programs = await progSal.GetByMainLine(ml.Id, false, true, null);
				// Sorts by group, then by index within the group, before the user filter runs. For
				// example, (2,1), (1,3), (1,1) becomes (1,1), (1,3), (2,1).
				programs = programs.OrderBy(p => p.IrrigationGroupId).ThenBy(p => p.IndexInGroup).ToList();
				programs = CurrentUser.GetProgramsForUser(programs);
				await model.SetPrograms(ml, programs, progSal.Project);
			}

			return model;
		}

		/// <summary>
		/// The list-view overload. It does not call PrepareCacheData itself, because LoadMainLines
		/// calls it first.
		/// </summary>
		public async Task<MainLineModel> GetModel(MainLineLookupData ml, MainLineSAL service, Dictionary<int, FieldUnit> mapFieldUnits = null, double? flow = null)
		{
			if (ml == null) return null;

			FieldUnit fu = null;
			if (mapFieldUnits != null && mapFieldUnits.ContainsKey(ml.FieldUnitId))
			{
				fu = mapFieldUnits[ml.FieldUnitId];
			}
			else
			{
				fu = await ElreLioUtils.GetFieldUnit(ml.FieldUnitId);
			}

			var model = new MainLineModel(ml, fu, UtcOffset);
			model.User = CurrentUser;

			await model.PrepareAllData(ml, flow);

			return model;
		}

		/// <summary>
		/// Shows the last stop duration taken from the session, or 900 s ("00:15:00") if none is
		/// stored. The "hh" format shows only the hours component, so 360000 s, which is 4 days and
		/// 4 hours, displays as "04:00:00".
		/// </summary>
		public virtual async Task<ActionResult> Details(int id, int noclps = -1)
		{
			if (!Request.IsAjaxRequest()) return RedirectToAction("Index");
			if (!await LoginUser()) return UserNotAuthenticate();

			var model = await GetModel(id);
			if (model == null)
				return HttpNotFound(string.Format("No data for id={0}", id));

			int openFor = 900;
			object objOpenFor = this.Session["lastStopDuration"];
			if (objOpenFor != null && objOpenFor is int)
				openFor = (int)objOpenFor;

			TimeSpan ts = TimeSpan.FromSeconds(openFor);
			model.LastStopDuration = ts.ToString(@"hh\:mm\:ss");

			ViewBag.PageName = "io-mainline-details";
			ViewBag.CurrentURL = Request.RawUrl;
			ViewBag.noclps = noclps;
			return PartialView(model);
		}

		public virtual async Task<ActionResult> TestValves(int id)
		{
			if (!Request.IsAjaxRequest()) return RedirectToAction("Index");
			if (!await LoginUser()) return UserNotAuthenticate();

			var model = await GetModel(id);
			if (model == null)
				return HttpNotFound(string.Format("No data for id={0}", id));

			// LastTestOpenDuration is set only when the session holds an int, and is otherwise
			// left as the model set it.
			object objOpenFor = this.Session["lastTestValveDuration"];
			if (objOpenFor != null && objOpenFor is int)
			{
				var ts = TimeSpan.FromSeconds((int)objOpenFor);
				model.LastTestOpenDuration = ts.ToString(@"hh\:mm\:ss");
			}

			ViewBag.PageName = "io-mainline-testvalves";
			ViewBag.CurrentURL = Request.RawUrl;
			return PartialView(model);
		}


		[HttpPost, ValidateAntiForgeryToken]
		public virtual async Task<ActionResult> ClearMainLineAlarm(int id, bool run)
		{
			if (!await LoginUser()) return UserNotAuthenticate();

			var model = await GetModel(id);
			if (model == null)
				return HttpNotFound(string.Format("No data for id={0}", id));
			model.User = CurrentUser;
			if (!model.CanOperate) return GetErrorResult(IccDictionary.NoAuthorityForTheOperation);

			var service = new MainLineSAL();
			service.SpecialUserId = this.UserId;

			await service.ResetAlarmMainLine(id, run);

			var _result = ServiceError(service);
			if (_result != null) return _result;

			return Json(new { error = false, errorData = "" });
		}

		[HttpPost, ValidateAntiForgeryToken]
		public virtual async Task<ActionResult> RunMainLine(int id)
		{
			if (!await LoginUser()) return UserNotAuthenticate();

			var model = await GetModel(id);
			if (model == null)
				return HttpNotFound(string.Format("No data for id={0}", id));
			model.User = CurrentUser;
			if (!model.CanOperate) return GetErrorResult(IccDictionary.NoAuthorityForTheOperation);

			var service = new MainLineSAL();
			service.SpecialUserId = this.UserId;
			await service.RunMainLine(id, false, 0);

			var _result = ServiceError(service);
			if (_result != null) return _result;

			return Json(new { error = false, errorData = "" });
		}

		[HttpPost, ValidateAntiForgeryToken]
		public virtual async Task<ActionResult> StopMainLine(int id, string length)
		{
			if (!await LoginUser()) return UserNotAuthenticate();
			var model = await GetModel(id);
			if (model == null)
				return HttpNotFound(string.Format("No data for id={0}", id));
			model.User = CurrentUser;
			if (!model.CanOperate) return GetErrorResult(IccDictionary.NoAuthorityForTheOperation);

			var service = new MainLineSAL();
			service.SpecialUserId = this.UserId;

			DateTime untilDate = DateTime.MaxValue;
			int openFor = -1;

			if (string.IsNullOrEmpty(length))
			{
				untilDate = DateTime.MaxValue;
			}
			else
			{
				int totalSeconds = 0;
				if (!int.TryParse(length, out totalSeconds))
					return GetErrorResult(IccDictionary.MainLineStatus_InvalidStopTime);

				if (totalSeconds < 0)
					return GetErrorResult(IccDictionary.MainLineStatus_InvalidStopTime);
				if (totalSeconds > 360000)
					return GetErrorResult(IccDictionary.MainLineStatus_InvalidStopTime);
				if (totalSeconds > (model.User.User.MaximumTimeForClosingLine ?? int.MaxValue))
					return GetErrorResult(IccDictionary.MainLineStatus_InvalidStopTime);

				untilDate = DateTime.UtcNow.AddSeconds(totalSeconds);
				openFor = totalSeconds;

				this.Session["lastStopDuration"] = openFor;
			}

			await service.StopMainLine(id, untilDate);
			var _result = ServiceError(service);
			if (_result != null) return _result;
			// A timed stop is at most 100 hours ahead, so its year is below 2200, while
			// DateTime.MaxValue is in year 9999. This check therefore tells a timed stop from an
			// indefinite one.
			if (untilDate.Year < 2200)
				return Json(new { error = false, errorData = "", message = IccDictionary.MainLineStatus_StopRunAfterTime + " " + Utilities.GetFormattedTimeDuration(openFor), header = IccDictionary.MainLineStatus_StopMainLine });
			return Json(new { error = false, errorData = "" });
		}

		[HttpPost, ValidateAntiForgeryToken]
		public virtual async Task<ActionResult> SetLocation(int id, double latitude, double longitude, double accuracy)
		{
			if (!await LoginUser()) return UserNotAuthenticate();

			var service = new MainLineSAL();
			service.SpecialUserId = this.UserId;

			var mainLine = await service.Get(id);
			if (mainLine == null) return Json(new { error = true });

			var model = await GetModel(id);
			model.User = CurrentUser;
			if (!model.CanOperate) return GetErrorResult(IccDictionary.NoAuthorityForTheOperation);

			// In TrackableEntities, passing false leaves change tracking on. Setting the
			// coordinates after the entity is wrapped lets the collection mark it as modified
			// before Save.
			var modelsLst = new ChangeTrackingCollection<MainLine>(new List<MainLine> { mainLine }, false);
			mainLine.Latitude = latitude;
			mainLine.Longitude = longitude;

			await service.Save(mainLine);
			return Json(new { error = false });
		}
	}
}
