/*
 * Serves virtual meter data over a Web API in two forms: a lookup list with unit abbreviations
 * resolved from the cache, and current flow, accumulator and last sample time for each meter. Both
 * endpoints pass the same gates in order: a license check that answers 403 with the license
 * message, then login, then the GetIO permission, each failure answering Unauthorized. Current
 * also calls FillUserAuthorizations before any GetAccessType call. GetAccessType reads
 * userRolesDic and userDomainsDic and drops meters the user may not see. Field unit data is then
 * fetched in one batch to flag communication failures.
 */
using SYTAREX.Application;
using static SYTAREX.Application.CacheData;
using SYTAREX.Domain;
using static SYTAREX.Domain.Role;
using SYTAREX.Service.Interfaces.DataEntities;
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
	[RoutePrefix("api/virtualmeters")]
	public class VirtualMetersController : BaseApiController
	{
		[HttpGet]
		[Route("")]
		public async Task<IHttpActionResult> Get()
		{
			// A non-empty message means the license check failed, so no login is tried and the
			// message becomes the 403 body.
			var licenseMessage = await CheckSystemLicense();
			if (!String.IsNullOrEmpty(licenseMessage))
			{
				return Content(HttpStatusCode.Forbidden, licenseMessage);
			}

			if (!await LoginUser())
				return Unauthorized();

			if (!await IsClientAuthorized(ApiPermissions.GetIO))
				return Unauthorized();

			VirtualMeterSAL metersSal = new VirtualMeterSAL();
			List<MeterLookupData> meters = await metersSal.GetLookup(0);
			// The SAL reports failure through ErrorCode and ErrorMessage, so the code checks them
			// before it uses the result.
			if (metersSal.ErrorCode != SytarexServerErrorCodes.Success)
				return InternalServerError(new System.ApplicationException(metersSal.ErrorMessage));

			// The cache must be prepared before the GetUnit calls in the loop below.
			await ElreLioUtils.PrepareCacheData();
			Dictionary<int, MeterLookupData> mapDicMeters = new Dictionary<int, MeterLookupData>(meters.Count);
			List<int> meterIds = new List<int>();
			List<Meter> returnMeters = new List<Meter>();
			foreach (var m in meters)
			{
				mapDicMeters.Add(m.Id, m);
				meterIds.Add(m.Id);

				var flowUnit = CacheData.Cache.GetUnit(m.FlowUnit);
				// An unknown unit code falls back to an empty Unit, so the reply carries that
				// Unit's default Abbreviation instead of throwing.
				if (flowUnit == null)
					flowUnit = new Unit();

				var volumeUnit = CacheData.Cache.GetUnit(m.VolumeUnit);
				if (volumeUnit == null)
					volumeUnit = new Unit();

				// OwnerId and OwnerType are not set here and go out as 0.
				returnMeters.Add(new Meter
				{
					Id = m.Id,
					Name = m.Name,
					Description = m.Description,
					FlowUnit = flowUnit.Abbreviation,
					FlowUnitCode = m.FlowUnit,
					VolumeUnit = volumeUnit.Abbreviation,
					VolumeUnitCode = m.VolumeUnit
				});
			}

			return Ok(returnMeters);
		}

		[HttpGet]
		[HttpPost]
		[Route("Current/")]
		public async Task<IHttpActionResult> Current(
			[FromUri(Name = "utc")] string requestUTC = "0",
			[FromUri(Name = "id")] int[] requestMeterIds = null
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

			await FillUserAuthorizations();

			// The utc flag controls how LastSampleTime is formatted; it defaults to "0".
			bool utc = Helper.IsTrue(requestUTC);

			await ElreLioUtils.PrepareCacheData();
			VirtualMeterSAL metersSal = new VirtualMeterSAL();

			List<VirtualMeter> meters = new List<VirtualMeter>();
			List<FldUnitViewLookupData> fieldUnitLookups = new List<FldUnitViewLookupData>();
			Dictionary<int, FldUnitViewLookupData> mapFieldUnits = new Dictionary<int, FldUnitViewLookupData>();


			List<int> lMeterIds = new List<int>();
			// With no id values in the request, the else branch returns all meters the user can
			// access.
			if (requestMeterIds != null)
				lMeterIds = requestMeterIds.ToList();

			if (lMeterIds.Count > 0)
			{
				List<VirtualMeter> metersToRemove = new List<VirtualMeter>();
				meters = await metersSal.Get(lMeterIds);
				if (metersSal.ErrorCode != SytarexServerErrorCodes.Success)
					return InternalServerError(new System.ApplicationException(metersSal.ErrorMessage));
				if (meters == null)
					return InternalServerError(new System.ApplicationException("Cannot get meters data"));

				foreach (VirtualMeter m in meters)
				{
					if (GetAccessType(m) == AccessType.None)
					{
						metersToRemove.Add(m);
					}
				}
				// Removal happens in a second loop because removing from meters while a foreach
				// runs over it would throw.
				foreach (VirtualMeter m in metersToRemove)
				{
					meters.Remove(m);
				}
			}
			else
			{
				meters = await metersSal.GetVirtualMetersInFieldUnit(0, false, true, false, false);
				if (metersSal.ErrorCode != SytarexServerErrorCodes.Success)
					return InternalServerError(new System.ApplicationException(metersSal.ErrorMessage));
				if (meters == null)
					return InternalServerError(new System.ApplicationException("Cannot get meters data"));

				meters.RemoveAll(m => GetAccessType(m) == AccessType.None);
			}

			// Gathers the distinct field unit ids, with null values until the batch fetch fills
			// them; ContainsKey avoids a duplicate-key exception.
			foreach (VirtualMeter m in meters)
			{
				if (!mapFieldUnits.ContainsKey(m.FieldUnitId))
				{
					mapFieldUnits.Add(m.FieldUnitId, null);
				}
			}

			// Field units that this call does not return keep a null entry, and the result loop
			// treats a null entry as no communication failure.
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

			var result = new MetersCurrentResult();
			result.Data = new List<MeterCurrent>();
			foreach (var m in meters)
			{
				// HasCommFailureWithFieldUnit is true only when CommFailureSince has a year after
				// 2010; a null value becomes DateTime.MinValue with year 1, giving false.
				result.Data.Add(new MeterCurrent
				{
					Id = m.Id,
					LastSampleTime = Common.GetDateTime(m.LastSample, utc, false), /** Current timestamp if utc = true, or server's localtime if utc = false. **/
					Accumulator = m.Accumulator,
					Flow = m.Flow,
					HasCommFailureWithFieldUnit = mapFieldUnits[m.FieldUnitId] != null && mapFieldUnits[m.FieldUnitId].CommFailureSince.GetValueOrDefault(DateTime.MinValue).Year > 2010,
				});
			}

			return Ok(result);
		}

		private AccessType GetAccessType(VirtualMeter m)
		{
			int authority = UserBL.GetUserAuthority(CurrentUser.User, userRolesDic, userDomainsDic,
				Authorities.IODefAccess, m.FieldUnitId, 0, IccEntityType.None, IccEntityType.VirtualMeter, m.Id);

			// Thresholds are checked from the highest down: for example, authority 7 fails the 10
			// test and passes the 5 test, giving ReadWriteRemote, while 0 or less gives None.
			if (authority >= 10)
				return AccessType.EditAll;
			if (authority >= 5)
				return AccessType.ReadWriteRemote;
			if (authority >= 1)
				return AccessType.ViewOnly;
			return AccessType.None;
		}



		/// <summary>
		/// Item shape returned by Get, with unit abbreviation and unit code side by side.
		/// </summary>
		public class Meter
		{
			public int Id { get; set; }
			public string Name { get; set; }
			public string Description { get; set; }
			public string FlowUnit { get; set; }
			public int FlowUnitCode { get; set; }
			public string VolumeUnit { get; set; }
			public int VolumeUnitCode { get; set; }
			public int OwnerId { get; set; }
			public int OwnerType { get; set; } 
		}

		public class MeterCurrent
		{
			public int Id { get; set; }
			public double Flow { get; set; }
			public double Accumulator { get; set; }
			public string LastSampleTime { get; set; }
			/// <summary>
			/// The internal setter still lets serialization read the value for the response.
			/// </summary>
			public bool HasCommFailureWithFieldUnit { get; internal set;	}
		}

		/// <summary>
		/// Current wraps its list in a Data property instead of returning a bare array.
		/// </summary>
		public class MetersCurrentResult
		{
			public List<MeterCurrent> Data { get; set; }
		}
	}
}
