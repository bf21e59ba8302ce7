/*
 * Serves consumer-point, main-line, sensor and main-line-status requests for the signed-in user.
 * Each action first runs the same gate in order: a license check, user login and the GetIO client
 * permission. It then calls service-layer objects whose ErrorCode is checked after each call. Get
 * loads the user's consumer points, reads the related lookup lists from the same service object,
 * turns each record into an info object through WDBuildInfo and returns them keyed by Id in one
 * FullInfo. SetMainLineStatus starts or stops one main line from query parameters.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using ElreLio.AppLogic;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web.Http;
using WD.Model;

namespace ElreLio
{
    /// <summary>
    /// Every action repeats the gate in the same order, and CurrentUser is used only after all
    /// three checks pass.
    /// </summary>
    [Authorize]
    [RoutePrefix("api/consumerpoints")]
    public class ConsumerPointsController : BaseApiController
    {
        /// <summary>
        /// Wraps BadRequest so a caller can return a 400 response carrying the given message text.
        /// </summary>
        private IHttpActionResult returnBadParametersResult(string errorMessage)
        {
            return BadRequest(errorMessage);
        }

        /// <summary>
        /// GET: api/consumerpoints
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("")]
        public async Task<IHttpActionResult> Get([FromUri] string requestUTC = "0")
        {
            // check db license
            string message = await this.CheckSystemLicense();
            // A non-empty license message goes back to the caller as 403 Forbidden with that text;
            // a null or empty message means the check passed.
            if (!string.IsNullOrEmpty(message))
            {
                return Content(System.Net.HttpStatusCode.Forbidden, message);
            }

            if (!await LoginUser())
            {
                return Unauthorized();
            }

            if (!await IsClientAuthorized(ApiPermissions.GetIO))
            {
                return Unauthorized();
            }

            // Runs before any lookup; the unit section further down reads units from
            // CacheData.Cache.
            await ElreLioUtils.PrepareCacheData();

            // Zero means no valve filter. It stays 0 when DOValveId is absent or not an integer,
            // because TryParse writes 0 when parsing fails.
            var doid = 0;

            var query = Request.GetQueryNameValuePairs();
            if (query != null)
            {
                // Keys are lowered and also compared case-insensitively, so DOValveId, dovalveid
                // and DOVALVEID all match. ToDictionary throws if the query repeats a name in any
                // casing, e.g. ?doValveId=1&DOVALVEID=2.
                var kvQueryParams = query.ToDictionary(kv => kv.Key.ToLower(), kv => kv.Value, StringComparer.OrdinalIgnoreCase);

                if (kvQueryParams.ContainsKey("DOValveId"))
                {
                    int.TryParse(kvQueryParams["DOValveId"], out doid);
                }
            }

            var waterTypeSal = new WDWaterTypeSAL();
            var consumerPointsSal = new WDConsumerPointSAL();

            // The last argument is true only when a valve id was given (doid != 0). The lookup
            // lists read just below come from this same SAL instance after this call, so those
            // reads must stay after it.
            var cps = await consumerPointsSal.GetLookupByUser(CurrentUser.User.Id, doid, true, doid != 0);
            // The SAL reports failure through ErrorCode instead of throwing, so its message is
            // wrapped in an ApplicationException to produce a 500 response.
            if (consumerPointsSal.ErrorCode != SytarexServerErrorCodes.NoError)
            {
                return InternalServerError(new ApplicationException(consumerPointsSal.ErrorMessage));
            }
            cps = cps.OrderBy(s => s.Id).ToList();
            List<WDWaterAssocLookupData> waterAssocs = consumerPointsSal.WaterAssoc_Lookup;
            List<WDLookupData> distNodes = consumerPointsSal.DistNode_Lookup;
            List<WDLookupData> waterSources = consumerPointsSal.WaterSource_Lookup;
            List<DigitalOutputLookupData> valves = consumerPointsSal.DO_Lookup;
            List<MainLineLookupData> mainLines = consumerPointsSal.MainLine_Lookup;
            List<global::SYTAREX.Domain.WDRequest> requests = consumerPointsSal.Request_Lookup;

            // Helper.IsTrue turns the requestUTC text (default "0") into the flag passed to each
            // builder below.
            var utc = Helper.IsTrue(requestUTC);
            await waterTypeSal.GetLookup(true);

            var waterTypes = await waterTypeSal.GetLookup(true);
            // Water types keyed by Id feed the water source builder; ToDictionary throws if two
            // water types share an Id.
            var wtDic = waterTypes.ToDictionary(wt => wt.Id, wt => wt);
            var coins = WDWaterTypeBL.CoinsDic;

            // Null main lines are dropped before building. mlDic then lets each consumer point
            // builder find its main line info by id.
            var mainLinesInfo = mainLines.Where(ml => ml != null).Select(ml => WDBuildInfo.GetMainLineInfo(ml, this)).ToList();
            var mlDic = mainLinesInfo.ToDictionary(ml => ml.Id, ml => ml);

            var consumerPointsInfo = cps.Select(cp => WDBuildInfo.GetConsumerPointInfo(utc, cp, mlDic, this)).ToList();
            consumerPointsInfo = new List<ConsumerPointInfo>(consumerPointsInfo.OrderBy(cp => cp.Id));

            var mlcpDic = consumerPointsInfo.Where(cp => cp.MainLine != null).GroupBy(cp => cp.MainLine.Id).ToDictionary(g => g.Key, g => g.First());

            // Each remaining lookup list is null-filtered and built the same way; the utc flag is
            // passed to the builders that take it.
            var distNodesInfo = distNodes.Where(dn => dn != null).Select(dn => WDBuildInfo.GetDistNodeInfo(utc, dn, this)).ToList();
            var waterSourcesInfo = waterSources.Where(ws => ws != null).Select(ws => WDBuildInfo.GetWaterSourceInfo(utc, ws, wtDic, coins, this)).ToList();
            var waterAssocsInfo = waterAssocs.Where(wa => wa != null).Select(wa => WDBuildInfo.GetWaterAssocInfo(wa, this)).ToList();
            var valevesInfo = valves.Where(v => v != null).Select(v => WDBuildInfo.GetValveInfo(v, utc, mlcpDic, this)).ToList();
            var requestsInfo = requests.Where(r => r != null).Select(r => WDBuildInfo.GetRequestInfo(r, utc, this)).ToList();

            var valveInf = valevesInfo.OrderBy(d => d.Id).ToDictionary(d => d.Id, d => d);



            // units records the unit ids already added, so each unit appears once in unitsInfo.
            // For each association, the flow, area and water volume units are added in that order
            // when first seen. Example: flow unit 5 and area unit 5 add unit 5 once.
            var unitsInfo = new List<UnitInfo>();
            var units = new List<int>();
            foreach (var wa in waterAssocs)
            {
                if (!units.Contains(wa.FlowUnit))
                {
                    units.Add(wa.FlowUnit);
                    unitsInfo.Add(GetUnitInfo(CacheData.Cache.GetUnit(wa.FlowUnit)));
                }
                if (!units.Contains(wa.AreaUnit))
                {
                    units.Add(wa.AreaUnit);
                    unitsInfo.Add(GetUnitInfo(CacheData.Cache.GetUnit(wa.AreaUnit)));
                }
                if (!units.Contains(wa.WaterVolumeUnit))
                {
                    units.Add(wa.WaterVolumeUnit);
                    unitsInfo.Add(GetUnitInfo(CacheData.Cache.GetUnit(wa.WaterVolumeUnit)));
                }
            }

            // Five fixed unit ids are appended when no association used them, so the response
            // always includes them.
            if (!units.Contains(51))
            {
                unitsInfo.Add(GetUnitInfo(CacheData.Cache.GetUnit(51)));
            }
            if (!units.Contains(50))
            {
                unitsInfo.Add(GetUnitInfo(CacheData.Cache.GetUnit(50)));
            }
            if (!units.Contains(150))
            {
                unitsInfo.Add(GetUnitInfo(CacheData.Cache.GetUnit(150)));
            }
            if (!units.Contains(41))
            {
                unitsInfo.Add(GetUnitInfo(CacheData.Cache.GetUnit(41)));
            }
            if (!units.Contains(202))
            {
                unitsInfo.Add(GetUnitInfo(CacheData.Cache.GetUnit(202)));
            }

            // Every collection is keyed by Id; each ToDictionary throws if two entries share an
            // Id.
            var full = new FullInfo
            {
                DistNodes = distNodesInfo.ToDictionary(cp => cp.Id, cp => cp),
                WaterSources = waterSourcesInfo.ToDictionary(cp => cp.Id, cp => cp),
                WaterAssocs = waterAssocsInfo.ToDictionary(cp => cp.Id, cp => cp),
                ConsumerPoints = consumerPointsInfo.ToDictionary(cp => cp.Id, cp => cp),
                Units = unitsInfo.ToDictionary(cp => cp.Id, cp => cp),
                Valves = valevesInfo.ToDictionary(cp => cp.Id, cp => cp),
                MainLines = mainLinesInfo.ToDictionary(cp => cp.Id, cp => cp),
                Requests = requestsInfo.ToDictionary(r => r.Id, r => r)
            };

            return Ok(full);
        }

        /// <summary>
        /// Copies a cached Unit into the response shape, sending A to span and B to zero. A null
        /// unit throws NullReferenceException on the first property read.
        /// </summary>
        public UnitInfo GetUnitInfo(Unit unit)
        {
            return new UnitInfo
            {
                Abbraviation = unit.Abbreviation,
                Id = unit.Id,
                Name = unit.Name,
                span = unit.A,
                zero = unit.B
            };
        }

        /// <summary>
        /// GET: api/consumerpoints/mainlineinfo
        /// </summary>
        [HttpGet]
        [Route("mainlineinfo")]
        public async Task<IHttpActionResult> GetMainLineInfo()
        {
            // check db license
            string message = await this.CheckSystemLicense();
            if (!string.IsNullOrEmpty(message))
            {
                return Content(System.Net.HttpStatusCode.Forbidden, message);
            }

            if (!await LoginUser())
            {
                return Unauthorized();
            }

            if (!await IsClientAuthorized(ApiPermissions.GetIO))
            {
                return Unauthorized();
            }

            await ElreLioUtils.PrepareCacheData();

            var consumerPointsSal = new WDConsumerPointSAL();

            // Called with valve id 0 and the filter flag false, which matches Get when no
            // DOValveId is given.
            var cps = await consumerPointsSal.GetLookupByUser(CurrentUser.User.Id, 0, true, false);
            if (consumerPointsSal.ErrorCode != SytarexServerErrorCodes.NoError)
            {
                return InternalServerError(new ApplicationException(consumerPointsSal.ErrorMessage));
            }

            var mlIds = cps.Select(cp => cp.MainLineId).Distinct().ToList();

            var doMainLine = new MainLineSAL();
            var mainLines = await doMainLine.GetLookup(mlIds);

            // Null main lines are skipped; the result is keyed by main line Id.
            var mlResults = mainLines.Where(ml => ml != null).Select(ml => WDBuildInfo.GetMainLineInfo(ml, this)).ToList();
            var results = mlResults.ToDictionary(ml => ml.Id, ml => ml);

            return Ok(results);
        }

        /// <summary>
        /// POST: api/consumerpoints/current
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Route("Current/")]
        public async Task<IHttpActionResult> Post([FromUri(Name = "utc")] string requestUTC = "0", [FromUri(Name = "id")] int[] requestSensorIds = null)
        {
            // check db license
            string message = await this.CheckSystemLicense();
            if (!string.IsNullOrEmpty(message))
            {
                return Content(System.Net.HttpStatusCode.Forbidden, message);
            }

            if (!await LoginUser())
            {
                return Unauthorized();
            }

            if (!await IsClientAuthorized(ApiPermissions.GetIO))
            {
                return Unauthorized();
            }

            // GetAccessType reads userRolesDic and userDomainsDic, and this call runs before any
            // sensor is filtered.
            await FillUserAuthorizations();

            var utc = Helper.IsTrue(requestUTC);

            await ElreLioUtils.PrepareCacheData();

            var sensorIds = new List<int>();
            // A missing id list and an empty one both lead to the all-sensors branch below.
            if (requestSensorIds != null)
            {
                sensorIds = requestSensorIds.ToList();
            }

            var sensorsSal = new SensorDI_SAL();

            List<SensorDI> sensors = new List<SensorDI>();
            var sensorsData = new List<FldUnitViewLookupData>();

            var mapFieldUnits = new Dictionary<int, FldUnitViewLookupData>();


            if (sensorIds.Count > 0)
            {
                // Removals are collected first and applied after the loop, because removing from a
                // List while a foreach enumerates it throws InvalidOperationException.
                var sensorsToRemove = new List<SensorDI>();
                sensors = await sensorsSal.Get(sensorIds);
                if (sensorsSal.ErrorCode != SytarexServerErrorCodes.NoError)
                {
                    return InternalServerError(new ApplicationException(sensorsSal.ErrorMessage));
                }
                else
                {
                    if (sensors == null)
                    {
                        return InternalServerError(new ApplicationException("Cannot get sensors data"));
                    }
                }

                foreach (var sensor in sensors)
                {
                    // Only sensors whose access level works out to None are dropped; view, operate
                    // and edit levels are kept.
                    if (GetAccessType(sensor) == Role.AccessType.None)
                    {
                        sensorsToRemove.Add(sensor);
                    }
                }
                foreach (var sensor in sensorsToRemove)
                {
                    sensors.Remove(sensor);
                }
            }
            else
            {
                // Without ids, the field-unit sensor query is used, and no per-sensor access
                // filter is applied.
                sensors = await sensorsSal.GetSensorDIsInFieldUnit(0, true, false, false);
                if (sensorsSal.ErrorCode != SytarexServerErrorCodes.NoError)
                {
                    return InternalServerError(new ApplicationException(sensorsSal.ErrorMessage));
                }
                else
                {
                    if (sensors == null)
                    {
                        return InternalServerError(new ApplicationException("Cannot get sensors data"));
                    }
                }
            }

            // Each distinct FieldUnitId becomes a key with a null placeholder, so all field units
            // can be fetched in one call.
            foreach (var sensor in sensors)
            {
                if (!mapFieldUnits.ContainsKey(sensor.FieldUnitId))
                {
                    mapFieldUnits.Add(sensor.FieldUnitId, null);
                }
            }

            var fieldUnitsSal = new FieldUnitSAL();

            var fieldUnits = await fieldUnitsSal.GetByIds(mapFieldUnits.Keys.ToList(), false, false);

            // Each returned field unit replaces its placeholder with its id, access id,
            // communication failure time and suspend flag. Ids that are not returned keep null.
            foreach (var fu in fieldUnits)
            {
                mapFieldUnits[fu.Id] = new FldUnitViewLookupData
                {
                    Id = fu.Id,
                    AccessId = fu.AccessId,
                    CommFailureSince = fu.CommFailureSince,
                    SuspendCommunication = fu.SuspendCommunication
                };
            }

            return Ok();
        }

        [HttpPost]
        [Route("setmainlinestatus/")]
        public async Task<IHttpActionResult> SetMainLineStatus()
        {
            // check db license
            string message = await this.CheckSystemLicense();
            if (!string.IsNullOrEmpty(message))
            {
                return Content(System.Net.HttpStatusCode.Forbidden, message);
            }

            if (!await LoginUser())
            {
                return Unauthorized();
            }

            if (!await IsClientAuthorized(ApiPermissions.GetIO))
            {
                return Unauthorized();
            }

            // Both values start at 0 and stay 0 if absent or non-numeric. Either one being 0 gives
            // a 400 response.
            int mainLineId = 0;
            int newStatus = 0;

            var query = Request.GetQueryNameValuePairs();
            if (query != null)
            {
                var kvQueryParams = query.ToDictionary(kv => kv.Key.ToLower(), kv => kv.Value, StringComparer.OrdinalIgnoreCase);

                if (kvQueryParams.ContainsKey("MainLineId"))
                {
                    int.TryParse(kvQueryParams["MainLineId"], out mainLineId);
                }
                if (kvQueryParams.ContainsKey("NewStatus"))
                {
                    int.TryParse(kvQueryParams["NewStatus"], out newStatus);
                }
            }

            if (mainLineId == 0
                || newStatus == 0
                )
            {
                return BadRequest("Invalid Parameter");
            }

            var doMainLine = new MainLineSAL();

            // Status 2 stops the line and status 1 runs it with the arguments false and 0. Any
            // other non-zero status calls neither.
            if (newStatus == 2)
            {
                await doMainLine.StopMainLine(mainLineId);
            }

            if (newStatus == 1)
            {
                await doMainLine.RunMainLine(mainLineId, false, 0);
            }

            // Checked once, after whichever call ran; with no call it reflects the fresh SAL's
            // initial state.
            if (doMainLine.ErrorCode != SytarexServerErrorCodes.NoError)
            {
                return InternalServerError(new ApplicationException(doMainLine.ErrorMessage));
            }

            return Ok();
        }

        /// <summary>
        /// Asks UserBL for the IODefAccess authority over this sensor's field unit and the sensor
        /// itself. It then tests the numeric result against EditAll, Operate and ViewOnly in that
        /// order and returns the first level the value meets or exceeds. A value below all three
        /// gives None.
        /// </summary>
        private Role.AccessType GetAccessType(SensorDI s)
        {
            var ua = UserBL.GetUserAuthority(CurrentUser.User, userRolesDic, userDomainsDic,
                Role.Authorities.IODefAccess, s.FieldUnitId, 0, IccEntityType.None,
                IccEntityType.SensorDI, s.Id);

            if (ua >= (int)Role.AccessType.EditAll) return Role.AccessType.EditAll;
            if (ua >= (int)Role.AccessType.Operate) return Role.AccessType.Operate;
            if (ua >= (int)Role.AccessType.ViewOnly) return Role.AccessType.ViewOnly;
            return Role.AccessType.None;
        }
    }
}
