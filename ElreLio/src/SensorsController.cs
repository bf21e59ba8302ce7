/*
 * Serves two authorized Web API actions under api/sensors: one lists every sensor with its unit
 * abbreviation, and the other returns current readings with communication-failure flags. Both
 * actions pass the same gates in order: a license check that returns 403 with its message, then
 * user login, then the GetIO permission. After those gates they call PrepareCacheData and read
 * sensors through SensorDI_SAL. Current also loads the user's authorizations so GetAccessType can
 * drop hidden sensors, then fetches the needed field units in one batch. The nested classes define
 * the payload shapes.
 */
using SYTAREX.Application;
using static SYTAREX.Application.CacheData;
using SYTAREX.Domain;
using static SYTAREX.Domain.Role;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Interfaces.ReportDef;
using ElreLio.AppLogic;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using System;
using SYTAREX.Service.Interfaces;
using WD.Model;

namespace ElreLio
{
	[Authorize]
	[RoutePrefix("api/sensors")]
	public class SensorsController : BaseApiController
	{
		private IHttpActionResult returnBadParametersResult(string errorMessage)
		{
			return BadRequest(errorMessage);
		}

		[HttpGet]
		[Route("")]
		public async Task<IHttpActionResult> Get()
		{
			var licenseMessage = await CheckSystemLicense();
			if (!String.IsNullOrEmpty(licenseMessage))
			{
				return Content(HttpStatusCode.Forbidden, licenseMessage);
			}

			if (!await LoginUser())
				return Unauthorized();

			if (!await IsClientAuthorized(ApiPermissions.GetIO))
				return Unauthorized();

			await ElreLioUtils.PrepareCacheData();

			SensorDI_SAL sensorsSal = new SensorDI_SAL();
			List<SensorLookupData> sensors = await sensorsSal.GetLookup(0, 0);
			// SensorDI_SAL reports failure through ErrorCode and ErrorMessage, so each call is
			// followed by this check and a 500 response.
			if (sensorsSal.ErrorCode != SytarexServerErrorCodes.Success)
				return InternalServerError(new System.ApplicationException(sensorsSal.ErrorMessage));

			List<SensorInfo> answer = new List<SensorInfo>();
			// Sorting by Id makes the response order independent of the order the lookup returns.
			sensors = sensors.OrderBy(s => s.Id).ToList();
			foreach (SensorLookupData s in sensors)
			{
				var unit = CacheData.Cache.GetUnit(s.Unit);
				// An empty Unit stands in for an unknown unit code, so reading Abbreviation below
				// cannot hit a null reference.
				if (unit == null)
					unit = new Unit();
				answer.Add(new SensorInfo
				{
					Id = s.Id,
					Name = s.Name,
					Description = s.Description,
					UnitCode = s.Unit,
					Unit = unit.Abbreviation,
					SensorType = (int)s.SensorType
				});
			}

			return Ok(answer);
		}

		[HttpGet]
		[HttpPost]
		[Route("Current/")]
		public async Task<IHttpActionResult> Current(
			[FromUri(Name = "utc")] string requestUTC = "0",
			[FromUri(Name = "id")] int[] requestSensorIds = null
		)
		{
			var licenseMessage = await CheckSystemLicense();
			if (!String.IsNullOrEmpty(licenseMessage))
			{
				return Content(HttpStatusCode.Forbidden, licenseMessage);
			}

			if (!await LoginUser())
				return Unauthorized();

			if (!await IsClientAuthorized(ApiPermissions.GetIO))
				return Unauthorized();

			// Must run before any GetAccessType call, because that method passes userRolesDic and
			// userDomainsDic to the authority check.
			await FillUserAuthorizations();

			bool utc = Helper.IsTrue(requestUTC);

			await ElreLioUtils.PrepareCacheData();
			SensorDI_SAL sensorsSal = new SensorDI_SAL();

			List<SensorDI> sensors = new List<SensorDI>();
			List<FldUnitViewLookupData> fldLookups = new List<FldUnitViewLookupData>();
			Dictionary<int, FldUnitViewLookupData> mapFieldUnits = new Dictionary<int, FldUnitViewLookupData>();

			List<int> lSensorIds = new List<int>();
			// A missing or empty id list falls through to the branch that loads sensors without an
			// id filter.
			if (requestSensorIds != null)
				lSensorIds = requestSensorIds.ToList();

			if (lSensorIds.Count > 0)
			{
				// Removals are collected first because removing from sensors inside its own
				// foreach would throw InvalidOperationException.
				List<SensorDI> sensorsToRemove = new List<SensorDI>();
				sensors = await sensorsSal.Get(lSensorIds);
				if (sensorsSal.ErrorCode != SytarexServerErrorCodes.Success)
					return InternalServerError(new System.ApplicationException(sensorsSal.ErrorMessage));
				if (sensors == null)
					return InternalServerError(new System.ApplicationException("Cannot get sensors data"));

				foreach (SensorDI s in sensors)
				{
					if (GetAccessType(s) == AccessType.None)
					{
						sensorsToRemove.Add(s);
					}
				}
				foreach (SensorDI s in sensorsToRemove)
				{
					sensors.Remove(s);
				}
			}
			else
			{
				sensors = await sensorsSal.GetSensorDIsInFieldUnit(0, true, false, false);
				if (sensorsSal.ErrorCode != SytarexServerErrorCodes.Success)
					return InternalServerError(new System.ApplicationException(sensorsSal.ErrorMessage));
				if (sensors == null)
					return InternalServerError(new System.ApplicationException("Cannot get sensors data"));

				sensors.RemoveAll(s => GetAccessType(s) == AccessType.None);
			}

			// The dictionary removes duplicate field unit ids, so GetByIds gets each id once. Its
			// null values are replaced by the units that call returns.
			foreach (SensorDI s in sensors)
			{
				if (!mapFieldUnits.ContainsKey(s.FieldUnitId))
				{
					mapFieldUnits.Add(s.FieldUnitId, null);
				}
			}

			List<FieldUnit> fus = await new FieldUnitSAL().GetByIds(mapFieldUnits.Keys.ToList(), false, false);
			foreach (FieldUnit fu in fus)
			{
				mapFieldUnits[fu.Id] = new FldUnitViewLookupData
				{
					Id = fu.Id,
					AccessId = fu.AccessId,
					CommFailureSince = fu.CommFailureSince,
					SuspendCommunication = fu.SuspendCommunication
				};
			}

			var result = new SensorsCurrentResult();
			result.Data = new List<SensorCurrent>();
			foreach (var s in sensors)
			{
				// The field unit flag is true only when CommFailureSince is set to a year after
				// 2010. A null value becomes DateTime.MinValue (year 1), giving false, while a
				// 2015 timestamp gives true.
				result.Data.Add(new SensorCurrent
				{
					Id = s.Id,
					LastSampleTime = Common.GetDateTime(s.LastSample, utc, false), /** Current timestamp if utc = true, or server's localtime if utc = false. **/
					Value = s.Value,
					HasCommFailureWithSensor = SensorBL.HasCommFail(s.StatusBits),
					HasCommFailureWithFieldUnit = mapFieldUnits[s.FieldUnitId].CommFailureSince.GetValueOrDefault(DateTime.MinValue).Year > 2010
				});
			}
			return Ok(result);
		}

		/// <summary>
		/// Maps the numeric authority for the sensor's field unit and id to an access level: 10 or
		/// more is EditAll, 5 to 9 is ReadWriteRemote, 1 to 4 is ViewOnly, and anything lower is
		/// None. For example, 7 gives ReadWriteRemote. Current removes only the sensors that map to
		/// None.
		/// </summary>
		private AccessType GetAccessType(SensorDI s)
		{
			int authority = UserBL.GetUserAuthority(CurrentUser.User, userRolesDic, userDomainsDic,
				Authorities.IODefAccess, s.FieldUnitId, 0, IccEntityType.None, IccEntityType.SensorDI, s.Id);

			if (authority >= 10)
				return AccessType.EditAll;
			if (authority >= 5)
				return AccessType.ReadWriteRemote;
			if (authority >= 1)
				return AccessType.ViewOnly;
			return AccessType.None;
		}



		public class SensorInfo
		{
			public int Id { get; set; }
			public string Name { get; set; }
			public string Description { get; set; }
			public string Unit { get; set; }
			public int UnitCode { get; set; }
			public int SensorType { get; set; }
		}

		public class SensorCurrent
		{
			public int Id { get; set; }
			public double Value { get; set; }
			public string LastSampleTime { get; set; }
			/// <summary>
			/// Internal setters let only this assembly assign the failure flags, while the public
			/// getters keep them in the serialized response.
			/// </summary>
			public bool HasCommFailureWithFieldUnit { get; internal set; }
			public bool HasCommFailureWithSensor { get; internal set; }
		}

		public class SensorHistoryData
		{
			/// <summary>
			/// Requires the sensor id at construction, while the statistics are set afterwards.
			/// </summary>
			public SensorHistoryData(int sensorId)
			{
				Id = sensorId;
			}
			public int Id { get; set; }
			public double Average { get; set; }
			public double Maximum { get; set; }
			public double Minimum { get; set; }
		}

		public class SensorsCurrentResult
		{
			public List<SensorCurrent> Data { get; set; }
		}

		public class SensorsHistoryResult
		{
			public List<SensorPeriodData> Data { get; set; }
		}

		public class SensorPeriodData
		{
			public string Time { get; set; }
			public List<SensorHistoryData> Data { get; set; }
		}

		/// <summary>
		/// Query-shaped request holding a resolution, string time bounds, a custom duration and a
		/// sensor id array.
		/// </summary>
		public class RequestSensorsHistory
		{
			public int Resolution { get; set; }
			public string FromDateTime { get; set; }
			public string ToDateTime { get; set; }
			public int CustomResolutionDuration { get; set; }
			public int[] id { get; set; }
		}
	}
}
