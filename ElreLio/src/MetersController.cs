/*
 * Serves two read-only meter endpoints under api/meters, and both run the same gate first: a
 * system licence check, then user login, then the GetIO client permission. Get returns every meter
 * from the lookup as a flat Meter list, with unit abbreviations resolved from the shared cache and
 * the owner entity type turned into a small numeric code. Current returns live flow, accumulator
 * and last sample time, either for the ids the caller passes or for the broader field-unit query.
 * It drops meters the user cannot access, using GetAccessType, then loads the field units of the
 * remaining meters to flag communication failures.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using ElreLio.AppLogic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Results;
using WD.Model;

namespace ElreLio
{
    [Authorize]
    [RoutePrefix("api/meters")]
    public class MetersController : BaseApiController
    {
        /// <summary>
        /// Response shape for the list endpoint; each unit is given both as its cached abbreviation
        /// and as its numeric code.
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
            public int OwnerType { get; set; } // Properties.MeterGroup= 1, Properties.VirtualMeter=2, Properties.Meter=3; from Common.IccControlType
        }

        [HttpGet]
        [Route("")]
        public async Task<IHttpActionResult> Get()
        {
            //Check that the ICC License is valid and accepted by the user
            string msgError = await this.CheckSystemLicense();
            // A non-empty message means the licence check failed; the caller gets 403 with that
            // text, before any login is attempted.
            if (!string.IsNullOrEmpty(msgError))
            {
                return Content(HttpStatusCode.Forbidden, msgError);
            }

            if (!await LoginUser())
            {
                return Unauthorized();
            }

            if (!await IsClientAuthorized(ApiPermissions.GetIO))
            {
                return Unauthorized();
            }

            MeterDI_SAL sal = new MeterDI_SAL();
            // The service-access object reports failures through ErrorCode and ErrorMessage rather
            // than by throwing, so the code checks them right after the call.
            List<MeterLookupData> meters = await sal.GetLookup(0, 0);
            if (sal.ErrorCode != SYTAREX.Service.Interfaces.SytarexServerErrorCodes.NoError)
            {
                return InternalServerError(new ApplicationException(sal.ErrorMessage));
            }

            // Must complete before CacheData.Cache.GetUnit is used in the loop below.
            await ElreLioUtils.PrepareCacheData();

            Dictionary<int, MeterLookupData> dicMeters = new Dictionary<int, MeterLookupData>(meters.Count);
            List<int> listMeterIds = new List<int>();
            List<Meter> listMeters = new List<Meter>();
            foreach (var m in meters)
            {
                dicMeters.Add(m.Id, m);
                listMeterIds.Add(m.Id);
                int ownerType = 0;
                // Owner entity types become codes: VirtualMeterInOut gives 1, VirtualMeter gives
                // 2, MeterDI gives 3; any other type leaves 0.
                switch (m.OwnerType)
                {
                    case IccEntityType.VirtualMeterInOut:
                        ownerType = 1;
                        break;
                    case IccEntityType.VirtualMeter:
                        ownerType = 2;
                        break;
                    case IccEntityType.MeterDI:
                        ownerType = 3;
                        break;
                    default:
                        break;
                }

                // An unknown unit code falls back to a default-constructed Unit, so the meter is
                // still listed and keeps its numeric unit code.
                Unit flowUnit = CacheData.Cache.GetUnit(m.FlowUnit) ?? new Unit();
                Unit volumeUnit = CacheData.Cache.GetUnit(m.VolumeUnit) ?? new Unit();

                listMeters.Add(new Meter
                {
                    Id = m.Id,
                    Name = m.Name,
                    Description = m.Description,
                    FlowUnit = flowUnit.Abbreviation,
                    FlowUnitCode = m.FlowUnit,
                    VolumeUnit = volumeUnit.Abbreviation,
                    VolumeUnitCode = m.VolumeUnit,
                    OwnerId = m.OwnerId,
                    OwnerType = ownerType
                });
            }
            return Ok(listMeters);
        }

        /// <summary>
        /// One row of the Current response per meter that survives the permission filter.
        /// </summary>
        public class MeterCurrent
        {
            public int Id { get; set; }
            public double Flow { get; set; }
            public double Accumulator { get; set; }
            public string LastSampleTime { get; set; }  //in utc 'yyyy-MM-dd HH:mm:ss'; allow to return it if utc==false
            /// <summary>
            /// Internal setters: only code in this assembly fills the two failure flags, here from
            /// the field unit and the meter status bits.
            /// </summary>
            public bool HasCommFailureWithFieldUnit { get; internal set; }  //from database FieldUnit.CommFailureSince
            public bool HasCommFailureWithMeter { get; internal set; } //from database Meter.statusBits
        }
        public class MetersCurrentResult
        {
            public List<MeterCurrent> Data { get; set; }
        }
        /// <summary>
        /// Both verbs bind their inputs from the query string, e.g. ?utc=1&amp;id=3&amp;id=7; with
        /// no id, every meter the user may see is returned.
        /// </summary>
        [HttpGet]
        [HttpPost]
        [Route("Current/")]
        public async Task<IHttpActionResult> Current(
                [FromUri(Name = "utc")] string requestUTC = "0",
                [FromUri(Name = "id")] int[] requestMeterIds = null)
        {
            //Check that the ICC License is valid and accepted by the user
            string msgError = await this.CheckSystemLicense();
            if (!string.IsNullOrEmpty(msgError))
            {
                return Content(HttpStatusCode.Forbidden, msgError);
            }

            if (!await LoginUser())
            {
                return Unauthorized();
            }

            if (!await IsClientAuthorized(ApiPermissions.GetIO))
            {
                return Unauthorized();
            }

            // Loads the user's roles and domains, which GetAccessType reads; it has to run before
            // either filtering branch below.
            await FillUserAuthorizations();

            // The raw "utc" string is read through Helper.IsTrue; the default "0" selects the
            // non-UTC time form.
            bool utc = Helper.IsTrue(requestUTC);

            await ElreLioUtils.PrepareCacheData();

            List<int> meterIds = new List<int>();
            if (requestMeterIds != null)
            {
                meterIds = requestMeterIds.ToList();
            }

            MeterDI_SAL sal = new MeterDI_SAL();

            List<MeterDI> meters = new List<MeterDI>();
            Dictionary<int, FldUnitViewLookupData> mapFieldUnits = new Dictionary<int, FldUnitViewLookupData>();

            // Explicit ids are fetched directly; otherwise the field-unit query is called with id
            // 0 and fixed flags.
            if (meterIds.Count > 0)
            {
                // Denied meters are collected first and removed after the loop, because removing
                // from a List while enumerating it with foreach throws InvalidOperationException.
                List<MeterDI> metersToRemove = new List<MeterDI>();

                //Get MeterDI using Domain classes
                meters = await sal.Get(meterIds);
                if (sal.ErrorCode != SYTAREX.Service.Interfaces.SytarexServerErrorCodes.NoError)
                {
                    return InternalServerError(new ApplicationException(sal.ErrorMessage));
                }
                // A null result is treated as a failure on its own, separately from the service
                // error code.
                if (meters == null)
                {
                    return InternalServerError(new ApplicationException("Cannot get meters data"));
                }

                //Remove any meter the user has no permission
                foreach (var m in meters)
                {
                    SYTAREX.Domain.Role.AccessType iccAccessType = GetAccessType(m);
                    if (iccAccessType == SYTAREX.Domain.Role.AccessType.None)
                    {
                        metersToRemove.Add(m);
                    }
                };
                foreach (var m in metersToRemove)
                {
                    meters.Remove(m);
                }
            }
            else
            {
                //Get MeterDI using Domain classes
                meters = await sal.GetMeterDIsInFieldUnit(0, false, true, false, false);
                if (sal.ErrorCode != SYTAREX.Service.Interfaces.SytarexServerErrorCodes.NoError)
                {
                    return InternalServerError(new ApplicationException(sal.ErrorMessage));
                }
                if (meters == null)
                {
                    return InternalServerError(new ApplicationException("Cannot get meters data"));
                }

                //Remove any meter the user has no permission
                meters.RemoveAll(m => GetAccessType(m) == SYTAREX.Domain.Role.AccessType.None);
            }

            //Get related field units
            foreach (var meter in meters)
            {
                // The dictionary acts as a set of distinct field unit ids, so each field unit is
                // requested once however many meters share it.
                if (!mapFieldUnits.ContainsKey(meter.FieldUnitId))
                {
                    mapFieldUnits.Add(meter.FieldUnitId, null);
                }
            }
            FieldUnitSAL fusal = new FieldUnitSAL();
            // Any requested id that is not returned keeps a null entry, which the row building
            // below treats as having no field unit failure.
            List<FieldUnit> lfu = await fusal.GetByIds(mapFieldUnits.Keys.ToList(), false, false);

            foreach (var fu in lfu)
            {
                // Only the fields needed to build the response are copied into the lookup entry.
                mapFieldUnits[fu.Id] = new FldUnitViewLookupData
                {
                    Id = fu.Id,
                    AccessId = fu.AccessId,
                    CommFailureSince = fu.CommFailureSince,
                    SuspendCommunication = fu.SuspendCommunication
                };
            }

            MetersCurrentResult txr = new MetersCurrentResult();
            txr.Data = new List<MeterCurrent>();

            foreach (MeterDI m in meters)
            {
                // The field unit flag is true only when the field unit was loaded and its
                // CommFailureSince year is after 2010; a null CommFailureSince becomes
                // DateTime.MinValue (year 1), which gives false.
                MeterCurrent rowdata = new MeterCurrent {
                    Id = m.Id,
                    LastSampleTime = Common.GetDateTime(m.LastSample, utc),
                    Accumulator = m.Accumulator,
                    Flow = m.Flow,
                    HasCommFailureWithMeter = MeterBL.HasCommFail(m.StatusBits),
                    HasCommFailureWithFieldUnit = mapFieldUnits[m.FieldUnitId] != null && (mapFieldUnits[m.FieldUnitId].CommFailureSince ?? DateTime.MinValue).Year > 2010
                    };
                txr.Data.Add(rowdata);
            }

            return Ok(txr);
        }
               
        /// <summary>
        /// Turns the numeric authority into an access level: 10 or more is EditAll, 5 to 9 is
        /// Operate, 1 to 4 is ViewOnly, and 0 or less is None. For example, 7 gives Operate.
        /// </summary>
        private SYTAREX.Domain.Role.AccessType GetAccessType(MeterDI m)
        {
            // Asks for the IODefAccess authority on this specific MeterDI, scoped by its field
            // unit id and using the cached role and domain dictionaries.
            int authMeter = UserBL.GetUserAuthority(
                CurrentUser.User, userRolesDic,
                userDomainsDic,
                SYTAREX.Domain.Role.Authorities.IODefAccess,
                m.FieldUnitId,
                0,
                IccEntityType.None, IccEntityType.MeterDI, m.Id);
            if (authMeter >= 10) { return SYTAREX.Domain.Role.AccessType.EditAll; }
            if (authMeter >= 5) { return SYTAREX.Domain.Role.AccessType.Operate; }
            if (authMeter >= 1) { return SYTAREX.Domain.Role.AccessType.ViewOnly; }
            return SYTAREX.Domain.Role.AccessType.None;
        }
    }
}
