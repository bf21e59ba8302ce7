/*
 * Exposes authenticated HTTP endpoints that report digital-output valves in three forms: a plain
 * list, map (GIS) data with coordinates and irrigation schedule, and status flags decoded from a
 * status bit field. The GIS data comes from one private helper shared by several actions; it
 * merges valve rows, a main-line lookup used for fallback coordinates, and irrigation programs. A
 * client can keep a server-side snapshot of the GIS data under a generated Guid.
 * CreateGISDataSnapshot stores the snapshot, GetGISData with that clientid returns the differences
 * from the stored copy, and UpdateGISDataSnapshot overwrites the copy with current data.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using ElreLio.AppLogic;
using System.Globalization;
using TrackableEntities.Client;

namespace ElreLio
{
    /// <summary>
    /// Every action starts with the same gate, in this order: a non-empty license message gives 403
    /// with that text, a failed LoginUser gives 401, and a client without the GetIO permission
    /// gives 401, even for the POST actions.
    /// </summary>
    [Authorize]
    [System.Web.Http.RoutePrefix("api/valves")]
    public class ValvesController : ElreLio.AppLogic.BaseApiController
    {
        /// <summary>
        /// Row returned by Get; OwnerType holds the small code that Get maps from the owner's
        /// entity type, not the entity type itself.
        /// </summary>
        public class valve
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public int OwnerId { get; set; }
            /// <summary>
            /// 1 for MainLine, 2 for FilterProgram, 3 for FertPump, and 0 for any other owner type.
            /// </summary>
            public int OwnerType { get; set; }
        }

        /// <summary>
        /// Map record built by GetValvesGISData; it is also the element type serialized into
        /// snapshots and compared field by field in GetGISData.
        /// </summary>
        public class valveGISData
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            /// <summary>
            /// Zero when neither the valve nor its owning main line has a coordinate.
            /// </summary>
            public double Latitude { get; set; }
            public double Longitude { get; set; }
            /// <summary>
            /// Copied from the DayInterval of the irrigation group; stays 0 when no program with a
            /// group drives the valve.
            /// </summary>
            public byte IrrigationDaysType { get; set; }
            public int IrrigationDays { get; set; }
        }

        /// <summary>
        /// Per-valve status from GetGISStatus; the four booleans come from StatusBits, and
        /// IrrigationAlarm comes from the irrigation programs.
        /// </summary>
        public class valveStatus
        {
            public int Id { get; set; }
            public bool manualopen { get; set; }
            public bool programopen { get; set; }
            /// <summary>
            /// The program status when it counts as an alarm, otherwise 0.
            /// </summary>
            public int IrrigationAlarm { get; set; }
            public bool commfail { get; set; }
            public bool hwfail { get; set; }
        }

        /// <summary>
        /// One entry of a snapshot diff; a deletion is sent with no matching valveGISData record.
        /// </summary>
        public class valveChangeInfo
        {
            public int Id { get; set; }
            public int change { get; set; } //0 -> modified; -1 -> deleted; 1-> inserted
        }

        /// <summary>
        /// Response for snapshot creation and diffing: clientId names the stored snapshot,
        /// valvesData carries full records, and valveChange lists per-Id changes.
        /// CreateGISDataSnapshot leaves valveChange null and fills valvesData only when asked.
        /// </summary>
        public class valveGISDataChanges
        {
            public Guid clientId { get; set; }
            public List<valveGISData> valvesData { get; set; }
            public List<valveChangeInfo> valveChange { get; set; }

        }

        /// <summary>
        /// Response of GetGISStatus; status holds only the valves changed since the requested time.
        /// </summary>
        public class valvesStatus
        {
            public List<valveStatus> status { get; set; }
            public string LastUpdate { get; set; }
        }

        [HttpGet]
        [Route("")]
        public async System.Threading.Tasks.Task<IHttpActionResult> Get()
        {
            string license_result = await CheckSystemLicense();
            if (!string.IsNullOrEmpty(license_result))
            {
                return Content(HttpStatusCode.Forbidden, license_result);
            }

            if (!(await LoginUser()))
            {
                return Unauthorized();
            }

            if (!(await IsClientAuthorized(ApiPermissions.GetIO)))
            {
                return Unauthorized();
            }


            DOValveSAL valvesSal = new DOValveSAL();
            // Each lookup entry becomes one valve in the result, in lookup order.
            List<DigitalOutputLookupData> lookupList = await valvesSal.GetLookupByFieldUnit(0, false);

            // A non-NoError code on the data-access object is reported as 500 with its message.
            if (valvesSal.ErrorCode != SytarexServerErrorCodes.NoError)
            {
                return InternalServerError(new System.ApplicationException(valvesSal.ErrorMessage));
            }

            Dictionary<int,DigitalOutputLookupData> currentMap = new Dictionary<int,DigitalOutputLookupData>(lookupList.Count);
            List<int> currentList = new List<int>();
            List<valve> result = new List<valve>();

            foreach (DigitalOutputLookupData l in lookupList)
            {
                // Dictionary.Add throws if the lookup ever contains the same Id twice.
                currentMap.Add(l.Id, l);
                currentList.Add(l.Id);

                int entityType = 0;
                // Example: an owner of type FilterProgram gives OwnerType 2, and an owner type not
                // listed keeps 0.
                switch (l.OwnerType)
                {
                    case IccEntityType.MainLine:
                        entityType = 1;
                        break;
                    case IccEntityType.FilterProgram:
                        entityType = 2;
                        break;
                    case IccEntityType.FertPump:
                        entityType = 3;
                        break;
                }
                result.Add(new valve() {
                    Id = l.Id,
                    Name = l.Name,
                    Description = l.Description,
                    OwnerId = l.OwnerId,
                    OwnerType = entityType
                });
            }

            return Ok(result);
        }

        /// <summary>
        /// Builds the GIS records shared by CreateGISDataSnapshot, UpdateGISDataSnapshot and
        /// GetGISData. It returns null when the valve query reports an error, and each caller turns
        /// that into 500.
        /// </summary>
        private async System.Threading.Tasks.Task<List<valveGISData>> GetValvesGISData()
        {
            DOValveSAL valvesSal = new DOValveSAL();
            List<DOValve> valves = await valvesSal.GetByFieldUnitId(0, false, true, true);
            if (valvesSal.ErrorCode != SytarexServerErrorCodes.NoError)
            {
                return null;
            }

            Dictionary < int ,DOValve> valvesMap = new Dictionary<int, DOValve>(valves.Count);
            Dictionary<int, MainLineLookupData> mapMainLines = new Dictionary<int, MainLineLookupData>(valves.Count);
            List<int> valvesInReport = new List<int>();
            Dictionary<int, valveGISData> valvesInfo = new Dictionary<int, valveGISData>();

            // pour eviter le probleme N + 1
            List<MainLineLookupData> lstMainLines = await new MainLineSAL().GetLookupFromFieldUnit(0);
            // Main lines are read once into a map keyed by Id rather than once per valve. A null
            // list just leaves the map empty, and a repeated Id keeps the first entry.
            if (lstMainLines != null)
            {
                foreach (MainLineLookupData ml in lstMainLines)
                {
                    if (!mapMainLines.ContainsKey(ml.Id))
                    {
                        mapMainLines.Add(ml.Id, ml);
                    }
                }
            }

            foreach (DOValve v in valves)
            {
                // Add throws on a repeated valve Id, so the query must return each valve once.
                valvesMap.Add(v.Id, v);
                valvesInReport.Add(v.Id);

                valveGISData gisInfo = new valveGISData()
                {
                    Id = v.Id,
                    Name = v.Name,
                    Description = v.Description,
                    Latitude = v.Latitude.GetValueOrDefault(),
                    Longitude = v.Longitude.GetValueOrDefault()
                };

                if (gisInfo.Latitude == 0 && gisInfo.Longitude == 0 && v.OwnerID > 0 && v.OwnerType == (int)IccEntityType.MainLine
                    && mapMainLines.ContainsKey(v.OwnerID))
                {
                    MainLineLookupData mainLine = mapMainLines[v.OwnerID];
                    if (mainLine != null)
                    {
                        gisInfo.Latitude = mainLine.Latitude.GetValueOrDefault();
                        gisInfo.Longitude = mainLine.Longitude.GetValueOrDefault();
                    }
                }

                valvesInfo.Add(v.Id, gisInfo);
            }

            // Programs are read from the same DOValveSAL instance after GetByFieldUnitId. Only
            // programs with a group set schedule fields, and only for DigitalOutput entries that
            // match a valve already collected. A valve in several programs ends up with the last
            // program's values.
            foreach (var irrigation in valvesSal.IrrigationPrograms)
            {
                if (irrigation.IrrigationGroup != null)
                {
                    foreach (var irrigationValve in irrigation.IrrigationProgramValves)
                    {
                        if ((IccEntityType)irrigationValve.OutputType == IccEntityType.DigitalOutput && valvesInfo.ContainsKey(irrigationValve.OutputId))
                        {
                            valveGISData v = valvesInfo[irrigationValve.OutputId];
                            v.IrrigationDaysType = irrigation.IrrigationGroup.DayInterval;
                            v.IrrigationDays = irrigation.IrrigationGroup.IrrigationDays;
                        }
                    }
                }
            }

            // Valves not driven by any grouped program keep IrrigationDays and IrrigationDaysType
            // at 0.
            return valvesInfo.Values.ToList<valveGISData>();
        }
        
        /// <summary>
        /// Registers a new snapshot: it stores the current GIS list as JSON under a fresh Guid and
        /// returns that Guid. The client passes it as clientid to GetGISData and
        /// UpdateGISDataSnapshot.
        /// </summary>
        [HttpPost]
        [Route("CreateGISDataSnapshot/")]
        public async System.Threading.Tasks.Task<IHttpActionResult> CreateGISDataSnapshot()
        {
            string license_result = await CheckSystemLicense();
            if (!string.IsNullOrEmpty(license_result))
            {
                return Content(HttpStatusCode.Forbidden, license_result);
            }

            if (!(await LoginUser()))
            {
                return Unauthorized();
            }

            if (!(await IsClientAuthorized(ApiPermissions.GetIO)))
            {
                return Unauthorized();
            }

            List<valveGISData> valves = await GetValvesGISData();
            if (valves == null)
            {
                return InternalServerError(new System.ApplicationException("Failure"));
            }

            bool includeData = false;

            // includeData query parameter
            var queryParams = Request.GetQueryNameValuePairs();
            if (queryParams != null)
            {
                // Keys are lowercased and compared ignoring case; a query that repeats a key makes
                // ToDictionary throw.
                var paramMap = queryParams.ToDictionary(kv => kv.Key.ToLower(), kv => kv.Value, StringComparer.OrdinalIgnoreCase);
                // Only the presence of the key matters, so includedata=false still turns the data
                // on.
                if (paramMap.ContainsKey("includedata"))
                {
                    includeData = true;
                }
            }

            Guid clientId = Guid.NewGuid();
            valveGISDataChanges clientInfo = new valveGISDataChanges();
            clientInfo.clientId = clientId;
            if (includeData)
            {
                clientInfo.valvesData = valves;
            }

            // The full list is stored whether or not it is returned to the client.
            string data = JsonConvert.SerializeObject(valves);

            ApiSnapshot newSnapshot = new ApiSnapshot();
            // Marked Added so that Save treats it as a new row; DataId 1 is the slot that the
            // other snapshot actions read back.
            newSnapshot.TrackingState = TrackableEntities.TrackingState.Added;
            newSnapshot.ClientId = clientId;
            newSnapshot.Data = data;
            newSnapshot.DataId = (byte)1;
            await new ApiSnapshotSAL().Save(newSnapshot);

            return Ok(clientInfo);
        }


        /// <summary>
        /// Triggers a sample of one valve. When the valve's OwnerId names a main line, it also
        /// triggers a remote sample of that main line's meter. It answers 200 without reporting the
        /// outcome of either sample.
        /// </summary>
        [HttpPost]
        [Route("SampleValve/")]
        public async System.Threading.Tasks.Task<IHttpActionResult> SampleValve()
        {
            string license_result = await CheckSystemLicense();
            if (!string.IsNullOrEmpty(license_result))
            {
                return Content(HttpStatusCode.Forbidden, license_result);
            }

            if (!(await LoginUser()))
            {
                return Unauthorized();
            }

            if (!(await IsClientAuthorized(ApiPermissions.GetIO)))
            {
                return Unauthorized();
            }

            int valveId = 0;

            // valveId query parameter
            var queryParams = Request.GetQueryNameValuePairs();
            if (queryParams != null)
            {
                var paramMap = queryParams.ToDictionary(kv => kv.Key.ToLower(), kv => kv.Value, StringComparer.OrdinalIgnoreCase);
                // The comparer ignores case, so this mixed-case key matches the lowercased key
                // stored above.
                if (paramMap.ContainsKey("ValveId"))
                {
                    // A missing, non-numeric or zero value leaves valveId at 0, which gets
                    // BadRequest below.
                    Int32.TryParse(paramMap["ValveId"], out valveId);
                }
            }

            if (valveId == 0)
            {
                return BadRequest("Invalid Valve Id");
            }

            DOValveSAL doSal = new DOValveSAL();
            await doSal.SampleById(valveId);
            // The lookup of the same Id supplies OwnerId; only the first entry is used.
            List<DigitalOutputLookupData> tmp = await doSal.GetLookup(new List<int>() { valveId });

            if(tmp != null && tmp.Count > 0)
            {
                MainLine mainLine = await new MainLineSAL().Get(tmp[0].OwnerId);
                if(mainLine != null)
                {
                    await new MeterDI_SAL().SampleFromRemote(new List<int>() { mainLine.MeterID }, new List<int>());
                }
            }

            return Ok();
        }

        /// <summary>
        /// Replaces the stored snapshot data with the current GIS list. This resets the baseline
        /// that GetGISData compares against; no diff is returned.
        /// </summary>
        [HttpPost]
        [Route("UpdateGISDataSnapshot/")]
        public async System.Threading.Tasks.Task<IHttpActionResult> UpdateGISDataSnapshot()
        {
            string license_result = await CheckSystemLicense();
            if (!string.IsNullOrEmpty(license_result))
            {
                return Content(HttpStatusCode.Forbidden, license_result);
            }

            if (!(await LoginUser()))
            {
                return Unauthorized();
            }

            if (!(await IsClientAuthorized(ApiPermissions.GetIO)))
            {
                return Unauthorized();
            }

            Guid clientId = Guid.Empty;

            // clientId query parameter
            var queryParams = Request.GetQueryNameValuePairs();
            if (queryParams != null)
            {
                var paramMap = queryParams.ToDictionary(kv => kv.Key.ToLower(), kv => kv.Value, StringComparer.OrdinalIgnoreCase);
                if (paramMap.ContainsKey("clientid"))
                {
                    // An unparsable value leaves clientId empty and is answered with BadRequest,
                    // like a missing one.
                    Guid.TryParse(paramMap["clientid"], out clientId);
                }
            }

            if (clientId == Guid.Empty)
            {
                return BadRequest("Invalid Client Id");
            }

            List<valveGISData> valves = await GetValvesGISData();
            if(valves == null)
            {
                return InternalServerError(new System.ApplicationException("Failure"));
            }
            string data = JsonConvert.SerializeObject(valves);

            ApiSnapshotSAL sal = new ApiSnapshotSAL();
            // A Guid with no snapshot in slot 1 is treated as an invalid client.
            ApiSnapshot snapshot = await sal.GetApiSnapshot(clientId, (byte)1);
            if(snapshot == null)
            {
                return BadRequest("Invalid Client Id");
            }
            // Wrapping the snapshot in a ChangeTrackingCollection before Data is set lets the
            // tracking library record the change, so Save sees the entity as modified.
            ChangeTrackingCollection<ApiSnapshot> ctc = new ChangeTrackingCollection<ApiSnapshot>(snapshot);
            snapshot.Data = data;
            await sal.Save(snapshot);

            return Ok();
        }

        /// <summary>
        /// Returns GIS data in one of three forms: a diff against the client's snapshot when
        /// clientid is given, a page when page and pagesize are both positive, and otherwise the
        /// full list.
        /// </summary>
        [HttpGet]
        [Route("GetGISData/")]
        public async System.Threading.Tasks.Task<IHttpActionResult> GetGISData()
        {
            string license_result = await CheckSystemLicense();
            if (!string.IsNullOrEmpty(license_result))
            {
                return Content(HttpStatusCode.Forbidden, license_result);
            }

            if (!(await LoginUser()))
            {
                return Unauthorized();
            }

            if (!(await IsClientAuthorized(ApiPermissions.GetIO)))
            {
                return Unauthorized();
            }

            int page = 0;
            int pageSize = 0;
            Guid clientId = Guid.Empty;

            // page and pagesize query parameters
            var queryParams = Request.GetQueryNameValuePairs();
            if (queryParams != null)
            {
                var paramMap = queryParams.ToDictionary(kv => kv.Key.ToLower(), kv => kv.Value, StringComparer.OrdinalIgnoreCase);
                // Paging applies only when both keys are present, and either one alone is ignored.
                // A key that is present but not numeric gets BadRequest.
                if (paramMap.ContainsKey("page") && paramMap.ContainsKey("pagesize"))
                {
                    if (!Int32.TryParse(paramMap["page"], out page))
                    {
                        return BadRequest("Invalid page number");
                    }
                    if (!Int32.TryParse(paramMap["pagesize"], out pageSize))
                    {
                        return BadRequest("Invalid Page Size");
                    }
                }

                if (paramMap.ContainsKey("clientid"))
                {
                    if (!Guid.TryParse(paramMap["clientid"], out clientId))
                    {
                        return BadRequest("Invalid Client Id");
                    }
                }
            }

            List<valveGISData> valves = await GetValvesGISData();
            if (valves == null)
            {
                return InternalServerError(new System.ApplicationException("Failure"));
            }
            // Add throws if GetValvesGISData ever yields two records with the same Id.
            Dictionary<int, valveGISData> currentDataMap = new Dictionary<int, valveGISData>();
            foreach (valveGISData v in valves)
            {
                currentDataMap.Add(v.Id, v);
            }


            // The diff path returns before paging, so page and pagesize are ignored when clientid
            // is set. The stored snapshot is not updated here, so repeated calls return the same
            // changes until UpdateGISDataSnapshot is called.
            if (clientId != Guid.Empty)
            {
                valveGISDataChanges clientInfo = new valveGISDataChanges();
                clientInfo.clientId = clientId;
                clientInfo.valvesData = new List<valveGISData>();
                clientInfo.valveChange = new List<valveChangeInfo>();

                ApiSnapshot snapshot = await new SYTAREX.Application.ApiSnapshotSAL().GetApiSnapshot(clientId, (byte)1);
                if (snapshot == null)
                {
                    return BadRequest("Invalid Client Id");
                }
                ChangeTrackingCollection<ApiSnapshot> ctc = new ChangeTrackingCollection<ApiSnapshot>(snapshot);

                // If deserializing yields null, the old map stays empty and every current valve is
                // reported as added.
                List<valveGISData> oldValves = JsonConvert.DeserializeObject<List<valveGISData>>(snapshot.Data);
                Dictionary<int, valveGISData> oldValvesMap = new Dictionary<int, valveGISData>();
                if (oldValves != null)
                {
                    foreach (valveGISData v in oldValves)
                    {
                        oldValvesMap.Add(v.Id, v);
                    }
                }


                // First pass over the old snapshot: an Id gone from the current data is reported
                // as -1 with no record. An Id still present is reported as 0 with its current
                // record, but only when a compared field differs.
                foreach (int k in oldValvesMap.Keys)
                {
                    if (!currentDataMap.ContainsKey(k))
                    {
                        //deleted record
                        clientInfo.valveChange.Add(new valveChangeInfo() { change = -1, Id = k });
                    }
                    else
                    {
                        //check for modifications
                        valveGISData c = currentDataMap[k];
                        valveGISData o = oldValvesMap[k];

                        // Id is matched through the dictionary key, and coordinates are compared
                        // as exact doubles.
                        if (c.Description != o.Description || c.IrrigationDays != o.IrrigationDays
                            || c.IrrigationDaysType != o.IrrigationDaysType
                            || c.Latitude != o.Latitude || c.Longitude != o.Longitude || c.Name != o.Name)
                        {
                            clientInfo.valveChange.Add(new valveChangeInfo() { change = 0, Id = k });
                            clientInfo.valvesData.Add(c);
                        }
                    }
                }

                // The second pass reports Ids that are new since the snapshot as 1, with their
                // record. Example: snapshot {1,2} and current {2,3}, with valve 2 renamed, give
                // changes -1 for 1, 0 for 2 and 1 for 3, with data for 2 and 3.
                foreach (int k in currentDataMap.Keys)
                {
                    if(!oldValvesMap.ContainsKey(k))
                    {
                        //added record
                        clientInfo.valveChange.Add(new valveChangeInfo() { change = 1, Id = k });
                        clientInfo.valvesData.Add(currentDataMap[k]);
                    }
                }

                return Ok(clientInfo);
            }

            // Pages start at 1. Example with 25 valves and pagesize 10: page 3 gives start 20 and
            // a size trimmed to 5, so items 21 to 25; page 4 gives start 30 and an empty list;
            // page 0 or a negative size returns all 25.
            if (page > 0 && pageSize > 0)
            {
                int start = (page - 1) * pageSize;
                if (start > valves.Count)
                {
                    valves = new List<valveGISData>();
                }
                else
                {
                    if (start + pageSize > valves.Count)
                    {
                        pageSize = valves.Count - start;
                    }
                    valves = valves.Skip(start).Take(pageSize).ToList();
                }
            }

            return Ok(valves);
        }
        
        /// <summary>
        /// Returns decoded status for valves whose latest activity is after updatesince, or for all
        /// valves when it is absent. The response also carries a LastUpdate stamp for the next
        /// call.
        /// </summary>
        [HttpGet]
        [Route("GetGISStatus/")]
        public async System.Threading.Tasks.Task<IHttpActionResult> GetGISStatus()
        {
            string license_result = await CheckSystemLicense();
            if (!string.IsNullOrEmpty(license_result))
            {
                return Content(HttpStatusCode.Forbidden, license_result);
            }

            if (!(await LoginUser()))
            {
                return Unauthorized();
            }

            if (!(await IsClientAuthorized(ApiPermissions.GetIO)))
            {
                return Unauthorized();
            }

            // Taken before the valves are read, so a change stamped during the read is still later
            // than the LastUpdate returned.
            DateTime currentTime = DateTime.Now;

            DateTime minimumLastUpdate = DateTime.MinValue;

            // updateSince query parameter
            var queryParams = Request.GetQueryNameValuePairs();
            if (queryParams != null)
            {
                var paramMap = queryParams.ToDictionary(kv => kv.Key.ToLower(), kv => kv.Value, StringComparer.OrdinalIgnoreCase);

                // The value must match the format exactly. An absent key leaves the filter at
                // DateTime.MinValue, which lets every valve through.
                if (paramMap.ContainsKey("updatesince") && 
                    DateTime.TryParseExact(paramMap["updatesince"], "yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"), DateTimeStyles.None, out minimumLastUpdate) == false)
                {
                    return BadRequest("Invalid date and time value for updateSince.\nPlease use yyyy-MM-dd HH:mm:ss format");
                }
            }

            DOValveSAL valvesSal = new DOValveSAL();
            List<DOValve> valves = await valvesSal.GetByFieldUnitId(0, false, true, true);
            if (valvesSal.ErrorCode != SytarexServerErrorCodes.NoError)
            {
                return InternalServerError(new System.ApplicationException(valvesSal.ErrorMessage));
            }

            Dictionary<int, bool> modifiedValves = new Dictionary<int, bool>();

            Dictionary<int, DOValve> valvesMap = new Dictionary<int, DOValve>(valves.Count);
            List<int> valvesInReport = new List<int>();

            Dictionary<int, valveStatus> valvesStatusMap = new Dictionary<int, valveStatus>();
            foreach (DOValve v in valves)
            {
                // Takes the later of LastSample and LastUpdate, floored at the fixed starting
                // value, so a valve with neither timestamp still passes a filter set earlier than
                // that floor.
                DateTime supremeTime = new DateTime(2010,1,1);
                if((v.LastSample ?? DateTime.MinValue) > supremeTime)
                {
                    supremeTime = v.LastSample ?? DateTime.MinValue;
                }

                if ((v.LastUpdate ?? DateTime.MinValue) > supremeTime)
                {
                    supremeTime = v.LastUpdate ?? DateTime.MinValue;
                }

                if (supremeTime > minimumLastUpdate)
                {
                    modifiedValves.Add(v.Id, true);
                }

                valvesMap.Add(v.Id, v);
                valvesInReport.Add(v.Id);

                bool bCommFail = false;
                bool bHwFail = false;

                // Missing StatusBits count as 0, which leaves all four flags false. Mask 0x10 or
                // 0x8 sets commfail; 0x20, 0x10000, 0x20000, 0x40000 or 0x80000 sets hwfail; 0x1
                // sets programopen; 0x2 sets manualopen. Example: 0x12 gives commfail and
                // manualopen.
                int intStatus = v.StatusBits ?? 0;
                //CommFail

                if ((intStatus & 0x10) != 0 || ((intStatus & 0x8)) != 0)
                {
                    bCommFail = true;
                }

                // HW Fail
                if ((intStatus & 0x80000) != 0 || (intStatus & 0x20) != 0 || ((intStatus & 0x10000)) != 0 || ((intStatus & 0x40000)) != 0 || ((intStatus & 0x20000)) != 0)
                {
                    bHwFail = true;
                }

                bool bManualOpen = false;
                bool bProgramOpen = false;
                
                //Valve Open
                if ((intStatus & 0x1) != 0)
                {
                    bProgramOpen = true;
                }

                //Manual Open
                if ((intStatus & 0x2) != 0)
                {
                    bManualOpen = true;
                }

                valveStatus vInfo = new valveStatus()
                {
                    Id = v.Id,
                    commfail = bCommFail,
                    hwfail = bHwFail,
                    programopen = bProgramOpen,
                    manualopen = bManualOpen
                };

                valvesStatusMap.Add(v.Id, vInfo);
            }

            // Second pass over irrigation programs: a program's own latest timestamp, with the
            // same floor, can pull its DigitalOutput valves into the result even when the valves'
            // own times are older.
            foreach (var irrigation in valvesSal.IrrigationPrograms)
            {
                if (irrigation.IrrigationGroup != null)
                {
                    DateTime supremeTime = new DateTime(2010, 1, 1);
                    if ((irrigation.LastSample ?? DateTime.MinValue) > supremeTime)
                    {
                        supremeTime = irrigation.LastSample ?? DateTime.MinValue;
                    }

                    if ((irrigation.LastUpdate ?? DateTime.MinValue) > supremeTime)
                    {
                        supremeTime = irrigation.LastUpdate ?? DateTime.MinValue;
                    }

                    foreach (var irrigationValve in irrigation.IrrigationProgramValves)
                    {
                        
                        if ((IccEntityType)irrigationValve.OutputType == IccEntityType.DigitalOutput && valvesStatusMap.ContainsKey(irrigationValve.OutputId))
                        {
                            valveStatus v = valvesStatusMap[irrigationValve.OutputId];
                            // The alarm is assigned on every visit, so for a valve in several
                            // programs a later non-alarm program resets it to 0.
                            if (IrrigationProgramBL.IsAlarmStatus(irrigation.Program_Status))
                            {
                                v.IrrigationAlarm = irrigation.Program_Status;
                            }
                            else
                            {
                                v.IrrigationAlarm = 0;
                            }

                            // The ContainsKey check keeps a valve that is already marked from
                            // being added twice, which would throw.
                            if(supremeTime > minimumLastUpdate && !modifiedValves.ContainsKey(v.Id))
                            {
                                modifiedValves.Add(v.Id, true);
                            }
                        }
                    }
                }
            }

            List<valveStatus> status = new List<valveStatus>();
            // Status is computed for every valve, but only Ids marked in modifiedValves are
            // returned.
            foreach (var v in valvesStatusMap.Values)
            {
                if(modifiedValves.ContainsKey(v.Id))
                {
                    status.Add(v);
                }
            }

            valvesStatus result = new valvesStatus();
            // Uses the same format as the updatesince parser, so the client can pass this value
            // straight back as the next filter.
            result.LastUpdate = currentTime.ToString("yyyy-MM-dd HH:mm:ss");
            result.status = status;
            return Ok(result);
        }
    }
}
