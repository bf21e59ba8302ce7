/*
 * Serves irrigation programs over HTTP under api/programs. Two read actions turn stored programs
 * into response rows, three write actions apply batches of requested values, and two actions send
 * one command to one program. Every action first checks the system license, then logs the user in,
 * then checks the client permission, and returns 403 or 401 before any data is loaded. The write
 * actions load programs through IrrigationProgram_SAL, wrap them for change tracking, set fields
 * entry by entry, collect per-program problems as Errors and return them with status 200.
 * GetAccessType turns the current user's authority over a program into an AccessType, which the
 * write and command actions compare against. Lookup lists that the SAL exposes after each load
 * supply meters, main lines, fert pumps and valve ground areas to the conversions and range
 * checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Interfaces;
using SYTAREX.Application;
using ElreLio.AppLogic;
using SYTAREX.Common;
using static SYTAREX.Domain.Role;
using TrackableEntities.Client;
using static SYTAREX.Domain.IrrigationGroup;

namespace ElreLio.api
{
    /// <summary>
    /// The framework's Authorize attribute turns away requests without an authenticated principal
    /// before any action runs. The license, login and permission checks inside each action are a
    /// further layer on top of it.
    /// </summary>
    [Authorize]
    [RoutePrefix("api/programs")]
    public class ProgramsController : BaseApiController
    {
        /// <summary>
        /// Minimal row returned by Get. It carries only id, group id, name and description, copied
        /// from the lookup data, so the list response holds just these four values per program.
        /// </summary>
        public class program
        {
            public int Id { get; set; }
            public int GroupId { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
        }

        /// <summary>
        /// Returns every program in short form. A license message gives 403 with that text, and a
        /// failed login or missing GetPrograms permission gives 401. A SAL error gives 500;
        /// otherwise the result is 200 with the list, which is empty when no programs exist.
        /// </summary>
        [HttpGet]
        [Route("")]
        public async System.Threading.Tasks.Task<IHttpActionResult> Get()
        {
            // CheckSystemLicense reports a problem as text. Null or empty means the call may go
            // on, so only a non-empty string stops the request.
            string licenseError = await CheckSystemLicense();
            if (!String.IsNullOrEmpty(licenseError))
                return Content(HttpStatusCode.Forbidden, licenseError);

            if (!await LoginUser())
                return Unauthorized();
            if (!await IsClientAuthorized(ApiPermissions.GetPrograms))
                return Unauthorized();

            // Each request creates its own SAL object. The code learns of failures by reading
            // ErrorCode and ErrorMessage after the call rather than by catching exceptions, which
            // is why every SAL call in this controller is followed by an ErrorCode test.
            IrrigationProgram_SAL programsSal = new IrrigationProgram_SAL();
            // Lists programs in a short form through the lookup call with field unit 0.
            List<IrrProgLookupData> ips = await programsSal.GetLookupByFieldUnit(0);
            // Any code other than NoError becomes a 500 whose exception carries the SAL's message,
            // and ips is not read in that case.
            if (programsSal.ErrorCode != SytarexServerErrorCodes.NoError)
                return InternalServerError(new ApplicationException(programsSal.ErrorMessage));

            // Each lookup row is copied into a program object in the order the lookup returned it.
            List<program> Programs = new List<program>();
            foreach (IrrProgLookupData ildt in ips)
            {
                Programs.Add(new program() { Id = ildt.Id, GroupId = ildt.GroupId, Name = ildt.Name, Description = ildt.Description });
            }

            return Ok(Programs);
        }

        /// <summary>
        /// All three query values are optional. A bare call returns every program, keeps local
        /// times and nests ferts inside each program. groupId narrows the result to one group,
        /// requestUTC switches times to UTC, and flatResult changes the shape of the response.
        /// </summary>
        [HttpGet]
        [Route("GetPrograms/")]
        public async System.Threading.Tasks.Task<IHttpActionResult> GetPrograms([FromUri] string requestUTC = "0", [FromUri] int groupId = 0, [FromUri] string flatResult = "0" )
        {
            string licenseError = await CheckSystemLicense();
            if (!String.IsNullOrEmpty(licenseError))
                return Content(HttpStatusCode.Forbidden, licenseError);

            if (!await LoginUser())
                return Unauthorized();
            if (!await IsClientAuthorized(ApiPermissions.GetPrograms))
                return Unauthorized();

            // requestUTC is read with Helper.IsTrue. In UTC mode, times of day and timestamps in
            // the response are converted to UTC.
            bool requestUTCFlag = Helper.IsTrue(requestUTC);

            // Cache preparation is awaited before the programs are loaded, in the same order the
            // update actions use.
            await ElreLioUtils.PrepareCacheData();
            IrrigationProgram_SAL programsSal = new IrrigationProgram_SAL();
            // The lookup lists read just below are taken from the SAL after this call returns, so
            // the dictionaries must be built after it and not before.
            List<IrrigationProgram> irrPrograms = await programsSal.GetByFieldUnit(0, false, true);

            if (programsSal.ErrorCode != SytarexServerErrorCodes.NoError)
                return InternalServerError(new ApplicationException(programsSal.ErrorMessage));

            // The lookups become id-keyed dictionaries, so each program's field unit, main line,
            // meter and fert pump is found in one step inside the loop. Every access below is
            // guarded by ContainsKey, so an id absent from a lookup leaves the related flag false
            // or the name null instead of throwing.
            Dictionary<int, FldUnitViewLookupData> mapFieldUnits = Utilities.List2Dic(programsSal.FieldUnits_Lookup);
            Dictionary<int, MainLineLookupData> mapMainLine = Utilities.List2Dic(programsSal.MainLine_Lookup);
            Dictionary<int, MeterLookupData> mapMeters = Utilities.List2Dic(programsSal.Meter_Lookup);
            Dictionary<int, MeterLookupData> mapVMeters = Utilities.List2Dic(programsSal.VirtualMeter_Lookup);
            Dictionary<int, FertPumpLookupData> mapFertPumps = Utilities.List2Dic(programsSal.FertPump_Lookup);

            // Programs collects the response rows. AllFerts is filled only when flatResult is not
            // "0", and it then becomes the second list of the flat response.
            List<Program> Programs = new List<Program>();            
            List<ProgramFert> AllFerts = new List<ProgramFert>();

            foreach (IrrigationProgram ip in irrPrograms)
            {
                // A groupId of 0 or less returns all programs; a positive value filters to that
                // group.
                if (groupId > 0)                
                    if (ip.IrrigationGroupId != groupId)
                        continue;

                // Both flags start false and stay false whenever the needed lookup entry is
                // missing, so missing data reads as no failure rather than as a failure.
                bool hasCommFailureWithFieldUnit = false;                
                bool hasCommFailureWithMeter = false;

                // A field unit with suspended communication never reports a comm failure. A
                // CommFailureSince year of 2010 or earlier counts as no failure, and null becomes
                // MinValue, which also counts as no failure.
                if (mapFieldUnits.ContainsKey(ip.FieldUnitId) && !mapFieldUnits[ip.FieldUnitId].SuspendCommunication)
                {
                    DateTime commFailureSince = mapFieldUnits[ip.FieldUnitId].CommFailureSince ?? DateTime.MinValue;
                    if (commFailureSince.Year > 2010)
                        hasCommFailureWithFieldUnit = true;                    
                }

                // A program whose main line is not in the lookup gets no meter check at all.
                if (mapMainLine.ContainsKey(ip.MainLineId))
                {
                    MainLineLookupData mainLine = mapMainLine[ip.MainLineId];
                    // A MeterID of zero or below means the main line has no meter, so no meter
                    // failure can be reported for it.
                    if (mainLine.MeterID > 0)
                    {                        
                        // Meter type 7 looks up virtual meters and tests status bit 4. Meter type
                        // 5 looks up regular meters and uses MeterBL.HasCommFail.
                        if (mainLine.MeterType == (int)IccEntityType.VirtualMeter && mapVMeters.ContainsKey(mainLine.MeterID) && (mapVMeters[mainLine.MeterID].Status & 4) != 0)
                            hasCommFailureWithMeter = true;
                        else if (mainLine.MeterType == (int)IccEntityType.MeterDI && mapMeters.ContainsKey(mainLine.MeterID) && MeterBL.HasCommFail(mapMeters[mainLine.MeterID].Status))
                            hasCommFailureWithMeter = true;
                    }
                }

                // Stored codes are mapped to response enums here. IrrigationBasis becomes Volume
                // only for the Quantity basis and Time for any other byte, and IntervalType 1
                // gives StartToStart while anything else gives EndToEnd. IrrigationDays goes into
                // IrrigationDow when DayInterval is 0 and into IrrigationDaysInterval when it is
                // 1; for any other value both are 0 and the type reads DaysOfWeeks. StartTime may
                // use .Value because the group's StartTime is a plain int, and the nullable
                // overload returns null only for null input.
                Program p = new Program()
                {
                    Id = ip.Id,
                    GroupId = ip.IrrigationGroupId,
                    Name = ip.Name,
                    Description = ip.Description,
                    HasCommFailureWithFieldUnit = hasCommFailureWithFieldUnit,
                    HasCommFailureWithMeter = hasCommFailureWithMeter,
                    IsActive = ip.Active,
                    ActualFlow = ip.ActualFlow,
                    ActualWaterQuantity = ip.ActualWaterQuantity,
                    ExpectedEndOfIrrigation = WD.Model.Common.GetDateTime(ip.ExpectedEndOfIrrigation, requestUTCFlag, false),
                    ExpectedFlow = ip.ExpectedFlow,
                    IndexInGroup = ip.IndexInGroup,
                    IrrigationBasis = ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Quantity ? IrrigationBasis.Volume : IrrigationBasis.Time,                    
                    IsSuspend = ip.IrrigationGroup.GroupSuspend,
                    GroupStatus = (IrrigationGroup.GroupStatuses)ip.IrrigationGroup.Group_Status,
                    IntervalBetweenCycles = ip.IrrigationGroup.IntervalBetweenCycles,
                    IntervalBetweenCyclesType = ip.IrrigationGroup.IntervalType == 1 ? IntervalBetweenCyclesTypes.StartToStart : IntervalBetweenCyclesTypes.EndToEnd,
                    IrrigationDow = ip.IrrigationGroup.DayInterval == 0 ? ip.IrrigationGroup.IrrigationDays : 0,
                    IrrigationDaysInterval = ip.IrrigationGroup.DayInterval == 1 ? ip.IrrigationGroup.IrrigationDays : 0,
                    IrrigationDaysType = ip.IrrigationGroup.DayInterval == 1 ? IrrigationDaysTypes.DaysInterval : IrrigationDaysTypes.DaysOfWeeks,
                    GroupName = ip.IrrigationGroup.Name,
                    NumberOfCycles = ip.IrrigationGroup.NumberOfCycles,
                    RemainingCycles = ip.IrrigationGroup.RemainingCycles,
                    RemainingDays = ip.IrrigationGroup.RemainingDays,
                    StartTime = requestUTCFlag ? GetUTC(ip.IrrigationGroup.StartTime).Value : ip.IrrigationGroup.StartTime,
                    GroupStopTime = requestUTCFlag ? GetUTC(ip.IrrigationGroup.StopTime) : ip.IrrigationGroup.StopTime,                    
                    LastFinishTime = WD.Model.Common.GetDateTime(ip.LastFinishTime, requestUTCFlag, false),
                    LastStartTime = WD.Model.Common.GetDateTime(ip.LastStartTime, requestUTCFlag, false),
                    LastWaterQuantity = ip.LastWaterQuantity,
                    MinimumWaterQuantity = ip.MinWaterQuantity,
                    MaximumWaterQuantity = ip.MaxWaterQuantity,                    
                    PostFertQuantity = ip.PostFert,
                    ProgramStopTime = requestUTCFlag ? GetUTC(ip.ProgramStopTime) : ip.ProgramStopTime,
                    ProgramStatus = (IrrigationProgram.ProgramStatuses)ip.Program_Status,
                    ProgramRemainingCycles = ip.RemainingCycles,
                    RemainingWater = ip.RemainingWater,
                    UserFactor = ip.UserFactor,
                    WaterDebt = ip.WaterDebt,
                    WaterQuantity = ip.WaterQuantity,
                    LastSample = WD.Model.Common.GetDateTime(ip.LastSample, requestUTCFlag, false)
                };

                // Programs without ferts get no fert rows. In nested mode their Ferts property
                // stays null rather than becoming an empty list.
                if (ip.IrrigationProgramFerts != null && ip.IrrigationProgramFerts.Count > 0)
                {
                    List<ProgramFert> fertilizers = new List<ProgramFert>();
                    foreach (IrrigationProgramFert fert in ip.IrrigationProgramFerts)
                    {
                        // Name and description stay null when the pump is missing from the lookup,
                        // and the meter flag then stays false.
                        ProgramFert f = new ProgramFert();
                        f.HasCommFailureWithMeter = false;
                        if (mapFertPumps.ContainsKey(fert.FertPumpId))
                        {
                            FertPumpLookupData fertPump = mapFertPumps[fert.FertPumpId];
                            f.FertPumpName = fertPump.Name;
                            f.FertPumpDescription = fertPump.Description;
                            // Fert pump meters are looked up only among the regular meters and
                            // tested with MeterBL.HasCommFail. The virtual meter lookup is never
                            // consulted for pumps, unlike the main-line check above.
                            if (fertPump.MeterID > 0 && mapMeters.ContainsKey(fertPump.MeterID) && MeterBL.HasCommFail(mapMeters[fertPump.MeterID].Status))
                                f.HasCommFailureWithMeter = true;
                        }

                        // The Liter basis maps to Volume, and every other stored basis value maps
                        // to Time.
                        f.FertBasis = fert.FertBasis == (byte)IrrigationProgramFertBL.FertilizationBases.Liter ? IrrigationBasis.Volume : IrrigationBasis.Time;
                        f.FertDebt = fert.FertDebt;
                        f.FertPumpId = fert.FertPumpId;
                        f.FertQuantity = fert.FertQuantity;                        
                        // A stored FertType of 1 maps to Absolute, and any other value, including
                        // 0, maps to Proportional.
                        f.FertType = fert.FertType == 1 ? FertTypes.Absolute : FertTypes.Proportional;
                        f.WaterBeforeFertQuantity = fert.PreFertWater;                        
                        f.RemainingFertQuantity = fert.RemainingFert;
                        f.RemainingWaterBeforeFertQuantity = fert.RemainingPreFert;
                        // ProgramId ties a fert back to its program once ferts are returned in a
                        // separate flat list.
                        f.ProgramId = p.Id;

                        fertilizers.Add(f);
                    }

                    // Only a flatResult of exactly "0" nests the ferts in each program. Any other
                    // value returns programs and ferts as separate lists linked by ProgramId.
                    if(flatResult == "0")                    
                        p.Ferts = fertilizers;                    
                    else
                        AllFerts.AddRange(fertilizers);
                }

                // Every program that passes the group filter is added, whether or not it has
                // ferts.
                Programs.Add(p);
            }

            // The same "0" test decides both where the ferts were put above and which shape is
            // returned here. For example, flatResult "1" or "false" yields a ProgramsAndFerts
            // object.
            if (flatResult == "0")
                return Ok(Programs);

            ProgramsAndFerts ret = new ProgramsAndFerts();
            ret.Programs = Programs;
            ret.Ferts = AllFerts;

            return Ok(ret);            
        }

        /// <summary>
        /// Fert row of the GetPrograms response. Its quantity fields are copied from the stored
        /// values with no unit conversion, so they are in litres or seconds according to FertBasis.
        /// </summary>
        public class ProgramFert
        {
            public int FertPumpId { get; set; }
            public int ProgramId { get; set; }
            public string FertPumpName { get; set; }
            public double FertQuantity { get; set; }
            public double FertDebt { get; set; }
            public double WaterBeforeFertQuantity { get; set; }
            public double RemainingFertQuantity { get; set; }
            public double RemainingWaterBeforeFertQuantity { get; set; }
            public IrrigationBasis FertBasis { get; set; }
            public FertTypes FertType { get; set; }
            /// <summary>
            /// The internal setters let only code in this assembly assign these two values, and
            /// this controller sets them while building the row.
            /// </summary>
            public bool HasCommFailureWithMeter { get; internal set; }
            public string FertPumpDescription { get; internal set; }
        }

        /// <summary>
        /// Detailed program row of GetPrograms. It mixes the program's own values with values of
        /// its irrigation group, such as cycles, days and start time, so programs of one group
        /// repeat the same group values.
        /// </summary>
        public class Program
        {
            public int Id { get; set; }
            public int GroupId { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }        
            public bool IsActive { get; set; }
            public double ActualFlow { get; set; }
            public double? ActualWaterQuantity { get; set; }
            /// <summary>
            /// This and the other date-time string fields are built by WD.Model.Common.GetDateTime,
            /// with the request's UTC flag passed in.
            /// </summary>
            public string ExpectedEndOfIrrigation { get; set; }
            public double ExpectedFlow { get; set; }
            public int IndexInGroup { get; set; }
            public IrrigationBasis IrrigationBasis { get; set; }
            public bool IsSuspend { get; set; }
            public GroupStatuses GroupStatus { get; set; }
            public int IntervalBetweenCycles { get; set; }
            public IntervalBetweenCyclesTypes IntervalBetweenCyclesType { get; set; }
            /// <summary>
            /// IrrigationDow and IrrigationDaysInterval are filled exclusively. At most one of them
            /// is non-zero, and IrrigationDaysType tells which one applies.
            /// </summary>
            public int IrrigationDow { get; set; }
            public int IrrigationDaysInterval { get; set; }
            public IrrigationDaysTypes IrrigationDaysType { get; set; }
            public string GroupName { get; set; }
            public int NumberOfCycles { get; set; }
            public int RemainingCycles { get; set; }
            public int RemainingDays { get; set; }
            /// <summary>
            /// Seconds since midnight. They are local by default and UTC seconds of day when
            /// requestUTC is true.
            /// </summary>
            public int StartTime { get; set; }
            /// <summary>
            /// GroupStopTime and ProgramStopTime are nullable seconds of day, and a null value
            /// passes through the UTC conversion as null.
            /// </summary>
            public int? GroupStopTime { get; set; }
            public string LastFinishTime { get; set; }
            public string LastStartTime { get; set; }
            public double? LastWaterQuantity { get; set; }
            public double? MinimumWaterQuantity { get; set; }
            public double? MaximumWaterQuantity { get; set; }
            public double PostFertQuantity { get; set; }
            public int? ProgramStopTime { get; set; }
            public IrrigationProgram.ProgramStatuses ProgramStatus { get; set; }
            public int ProgramRemainingCycles { get; set; }
            public double RemainingWater { get; set; }
            public double UserFactor { get; set; }
            public double WaterDebt { get; set; }
            public double WaterQuantity { get; set; }
            /// <summary>
            /// Null in flat mode and for programs without ferts.
            /// </summary>
            public List<ProgramFert> Ferts { get; set; }
            public bool HasCommFailureWithFieldUnit { get; internal set; }
            public bool HasCommFailureWithMeter { get; internal set; }
            public string LastSample { get; set; }
        }

        /// <summary>
        /// Flat response body. It holds every program with Ferts left null, plus all ferts in one
        /// list, each carrying its ProgramId.
        /// </summary>
        public class ProgramsAndFerts
        {
            public List<Program> Programs { get; set; }
            public List<ProgramFert> Ferts { get; set; }
        }

        /// <summary>
        /// One remaining-amount change for one fert pump of a program, where a null field leaves
        /// the stored value unchanged. It is used both inside ProgramCommand.FertCommands and in
        /// the top-level FertsCommand list.
        /// </summary>
        public class ProgramFertCommand
        {
            public int FertPumpId { get; set; }
            public int ProgramId { get; set; }
            public double? RemainingFert { get; set; }
            public double? RemainingWaterBeforeFert { get; set; }
        }

        /// <summary>
        /// Body of UpdateProgramsStatus. The UTC flag affects NextIrrigationTime only, since the
        /// other command values are amounts and counts.
        /// </summary>
        public class ProgramSetStatus
        {
            public bool UTC { get; set; }
            public List<ProgramCommand> ProgramsCommand { get; set; }
            public List<ProgramFertCommand> FertsCommand { get; set; }
        }

        /// <summary>
        /// Errors.code carries these numbers in the response, so renumbering a member changes what
        /// clients receive.
        /// </summary>
        private enum ErrorCodes
        {
            NotAuthorized = 1,
            IrrigationProgramNotFound = 2,
            InvalidFertPumpId = 3,
            FertPumpNotInProgram = 4,
            InvalidWaterMeter = 5,
            InvalidWaterMeterPulseUnits = 6,
            InvalidFertMeter = 7,
            InvalidFertMeterPulseUnit = 8,
            InvalidRemainingWater = 11,
            CannotSetWaterByTime = 12,
            CannotSetWaterByVolume =13,
            CannotSetPostFertWaterByTime = 14,
            CannotSetPostFertWaterByVolume =15,
            CannotSetFertByTime =16,
            CannotSetFertByVolume=17,            
            InvalidProgramCycles = 21,
            InvalidDaysIntervalType = 22,
            InvalidDaysInterval = 23,
            ProgramUsesDaysInterval = 24,
            InvalidIrrigationDays = 25,
            ProgramUsesDaysOfWeek = 26,
            InvalidIntervalTypeBetweenCycles =27,
            InvalidStartTime = 28,
            InvalidIntervalBetweenCycles = 29,     
            InvalidNextIrrigationTime = 30,
            InvalidRemainingWaterBeforeFert = 31,            
            InvalidPreFertQuantity = 32,
            CannotSetWaterBeforeFertByTime =33,
            CannotSetWaterBeforeFertByVolume =34,
            InvalidActualWaterQuantity =35,
            InvalidPostFertWaterQuantity =36,
            InvalidRemainingFertQuantity =37,
            GroundAreaZero = 41,
            ExpectedFlowZero = 42,
        }

        /// <summary>
        /// One problem found while processing a request. id is the program id, except in
        /// UpdateProgramsByDepth, where it is the valve id when the entry gave one. code holds an
        /// ErrorCodes value and error a readable message.
        /// </summary>
        public class Errors
        {
            public int id { get; set; }
            public int code { get; set; }
            public string error { get; set; }
        }

        /// <summary>
        /// Sets each program's actual water quantity from an irrigation depth, optionally with
        /// start time, cycle count and interval. It needs SetProgramPreset permission. It returns
        /// 400 for a null body, no positive ids or nothing found, 500 if the save fails, and
        /// otherwise 200 with the error list.
        /// </summary>
        [HttpPost]
        [Route("UpdateProgramsByDepth")]
        public async System.Threading.Tasks.Task<IHttpActionResult> UpdateProgramsByDepth(List<ProgramDataDepth> data)
        {
            string licenseError = await CheckSystemLicense();
            if (!String.IsNullOrEmpty(licenseError))
                return Content(HttpStatusCode.Forbidden, licenseError);

            if (!await LoginUser())
                return Unauthorized();
            if (!await IsClientAuthorized(ApiPermissions.SetProgramPreset))
                return Unauthorized();

            // The body is checked only after license, login and permission, so a caller without
            // rights gets 403 or 401 even with an empty body.
            if (data == null)
                return BadRequest("Invalid Data");

            // FillUserAuthorizations is awaited before the loop because GetAccessType reads
            // this.userRolesDic and this.userDomainsDic. The other actions that call GetAccessType
            // await it first as well.
            await ElreLioUtils.PrepareCacheData();
            await FillUserAuthorizations();

            // Both lists are kept free of duplicates by a Contains test while collecting.
            List<int> valveIds = new List<int>(), programIds = new List<int>();

            // Requests are addressed by valve id, by program id, or by both. Valve ids are
            // resolved to the programs that contain those valves.
            foreach(var dt in data)
            {
                // An id of zero or below counts as absent, so an entry may carry only a valve id,
                // only a program id, or both.
                if (dt.id > 0 && !valveIds.Contains(dt.id))
                    valveIds.Add(dt.id);
                if (dt.programId > 0 && !programIds.Contains(dt.programId))
                    programIds.Add(dt.programId);
            }

            // A list in which no entry has a positive id is rejected before anything is loaded.
            if (valveIds.Count == 0 && programIds.Count == 0)
                return BadRequest("No valve or program requested");

            if (valveIds.Count > 0)
            {
                // The valves are loaded only to find the programs that use them. Those program ids
                // are read from the valve SAL's IrrigationPrograms list once Get has returned.
                DOValveSAL valvesSal = new DOValveSAL();
                await valvesSal.Get(valveIds, true);
                valveIds = new List<int>();
                // From here on, valveIds holds program ids, not valve ids. The programs behind the
                // requested valves are merged with the directly requested program ids.
                foreach (var dt in valvesSal.IrrigationPrograms)
                    if (!valveIds.Contains(dt.Id))
                        valveIds.Add(dt.Id);
            }

            // Directly requested program ids are appended, skipping any already found through a
            // valve.
            if (programIds.Count > 0)
            {
                foreach (var pid in programIds)
                    if (!valveIds.Contains(pid))
                        valveIds.Add(pid);
            }

            // Reached only when valves were requested, none of them belongs to a program, and no
            // program id was given.
            if (valveIds.Count == 0)
                return BadRequest("No program requested");

            IrrigationProgram_SAL progSal = new IrrigationProgram_SAL();
            // Loads the programs by id. The SAL's DOsLookup, read below for ground areas, comes
            // from this same call.
            List<IrrigationProgram> list = await progSal.GetByProgramIds(valveIds, true, true);
            if (list == null || list.Count == 0)
                return BadRequest("No program found");
            // Building the change-tracking collection switches on tracking for the loaded
            // entities, so the assignments made below are recorded as modifications on them.
            ChangeTrackingCollection<IrrigationProgram> modifiedIrrigationPrograms = new ChangeTrackingCollection<IrrigationProgram>(list);

            // mapProgramByValveId resolves an entry's valve id, mapProgramById resolves its
            // program id, and mapValveById gives each valve's GroundArea.
            Dictionary<int, IrrigationProgram> mapProgramByValveId = new Dictionary<int, IrrigationProgram>();
            Dictionary<int, DigitalOutputLookupData> mapValveById = new Dictionary<int, DigitalOutputLookupData>();
            Dictionary<int, IrrigationProgram> mapProgramById = new Dictionary<int, IrrigationProgram>();
            foreach (IrrigationProgram ip in list)
            {
                // The ContainsKey guard keeps a repeated program id from throwing on Add.
                if (!mapProgramById.ContainsKey(ip.Id))
                    mapProgramById.Add(ip.Id, ip);
                foreach (IrrigationProgramValve prv in ip.IrrigationProgramValves)
                {
                    // Only digital-output valves map to programs. The first program loaded for a
                    // valve wins when the valve appears in several programs.
                    if (prv.OutputType == (int)IccEntityType.DigitalOutput && !mapProgramByValveId.ContainsKey(prv.OutputId))
                        mapProgramByValveId.Add(prv.OutputId, ip);
                }
            }

            // When DOsLookup holds repeated ids, the first row is kept.
            foreach (var ldt in progSal.DOsLookup)
                if (!mapValveById.ContainsKey(ldt.Id))
                    mapValveById.Add(ldt.Id, ldt);
            
            // Errors are collected per entry and the loop goes on, so one bad entry never stops
            // the others.
            List<Errors> errors = new List<Errors>();

            // Entries are handled in request order, and the new values are written to the program
            // only at the end of each iteration. When two entries resolve to the same program, the
            // later one overwrites the earlier one's values. Its defaults for start time and
            // cycles come from the group as already changed by the earlier entry.
            foreach (var sp in data)
            {               
                IrrigationProgram ip = null;
                // If a valve id is given but maps to no program, the entry fails at once, even
                // when its programId would have been found.
                if (sp.id > 0)
                {
                    if (!mapProgramByValveId.ContainsKey(sp.id))
                    {
                        Errors err = new Errors();
                        err.id = sp.id > 0 ? sp.id : sp.programId;
                        err.code = (int)ErrorCodes.IrrigationProgramNotFound;
                        err.error = "Program not found for valve id.";
                        errors.Add(err);
                        continue;
                    }
                    ip = mapProgramByValveId[sp.id];
                }

                // When both ids are given, programId overrides the program found through the valve
                // id.
                if (sp.programId > 0)
                {
                    if (!mapProgramById.ContainsKey(sp.programId))
                    {
                        Errors err = new Errors();
                        err.id = sp.id > 0 ? sp.id : sp.programId;
                        err.code = (int)ErrorCodes.IrrigationProgramNotFound;
                        err.error = "Program not found for program id.";
                        errors.Add(err);
                        continue;

                    }
                    ip = mapProgramById[sp.programId];
                }

                // ip can still be null here only when both ids are zero or below, for example an
                // entry with id 0 and programId 0 sent alongside valid entries.
                if (ip == null)
                {
                    Errors err = new Errors();
                    err.id = sp.id > 0 ? sp.id : sp.programId;
                    err.code = (int)ErrorCodes.IrrigationProgramNotFound;
                    err.error = "Program not found.";
                    errors.Add(err);
                    continue;
                }

                // Depth updates require Admin access on the program.
                if (GetAccessType(ip) != AccessType.EditAll)
                {
                    Errors err = new Errors();
                    err.id = sp.id > 0 ? sp.id : sp.programId;
                    err.code = (int)ErrorCodes.NotAuthorized;
                    err.error = "Not Authorised";
                    errors.Add(err);
                    continue;
                }

                // The area is the sum over the program's digital-output valves that appear in the
                // lookup; other output types and unknown valves add nothing. For example, valves
                // of 200 and 300 give 500.
                double groundArea = 0;
                foreach (IrrigationProgramValve prv in ip.IrrigationProgramValves)
                {
                    if (prv.OutputType == (int)IccEntityType.DigitalOutput && mapValveById.ContainsKey(prv.OutputId))
                        groundArea += mapValveById[prv.OutputId].GroundArea;
                }

                // A zero or negative total rejects the entry before any quantity is computed or
                // any group value is touched.
                if (groundArea <= 0)
                {
                    Errors err = new Errors();
                    err.id = sp.id > 0 ? sp.id : sp.programId;
                    err.code = (int)ErrorCodes.GroundAreaZero;
                    err.error = "Program's ground area is zero";
                    errors.Add(err);
                    continue;
                }
                
                // Water quantity is depth times ground area. For a time basis it is converted to
                // seconds at ExpectedFlow per hour, then split across the cycles. For example,
                // depth 2 and area 500 give 1000; at flow 2000 that is 1800 s, and over 3 cycles
                // it becomes 600 s per cycle.
                double wq = sp.depth * groundArea;

                // Under the Quantity basis, depth times area is kept as a volume. Every other
                // basis goes through the flow conversion below.
                if (ip.IrrigationBasis != (byte)IrrigationProgram.IrrigationBasisTypes.Quantity)
                {
                    // ExpectedFlow must be positive before it is used as a divisor; otherwise the
                    // entry is rejected.
                    if (ip.ExpectedFlow <= 0)
                    {
                        Errors err = new Errors();
                        err.id = sp.id > 0 ? sp.id : sp.programId;
                        err.code = (int)ErrorCodes.ExpectedFlowZero;
                        err.error = "Program's expected flow is zero.";
                        errors.Add(err);
                        continue;
                    }                   
                    wq = wq * 3600 / ip.ExpectedFlow;
                }


                // Start time, cycles and interval default to the group's current values, so
                // request fields left at 0 keep them.
                int irrigationTime = ip.IrrigationGroup.StartTime;
                int numberOfCycles = ip.IrrigationGroup.NumberOfCycles;
                int intervalBetweenCycles = ip.IrrigationGroup.IntervalBetweenCycles;

                // A start time outside 1 to 86399 is ignored silently, and the group's current
                // start time is kept.
                if (sp.startTime > 0 && sp.startTime < 86400)
                    irrigationTime = sp.startTime;

                // Cycles are taken only in the range 1 to 98, and the interval is taken together
                // with them. If cycles is out of range, the interval in the request is ignored.
                if (sp.cycles > 0 && sp.cycles < 99)
                {
                    // The interval is copied from the request exactly as given whenever the cycle
                    // count is accepted. It has no range test of its own.
                    numberOfCycles = sp.cycles;
                    intervalBetweenCycles = sp.interval;
                }

                // The quantity is stored per cycle. If numberOfCycles is 0, the whole quantity is
                // stored undivided.
                if (numberOfCycles > 0)
                    wq = wq / numberOfCycles;

                // Only ActualWaterQuantity is written, and WaterQuantity, the preset amount, is
                // left untouched. The cycle count, interval and start time go to the program's
                // irrigation group.
                ip.ActualWaterQuantity = wq;
                // Request counts that reach this cast lie between 1 and 98. Otherwise the group's
                // own value read above is written back.
                ip.IrrigationGroup.NumberOfCycles = (byte)numberOfCycles;
                ip.IrrigationGroup.IntervalBetweenCycles = intervalBetweenCycles;
                ip.IrrigationGroup.StartTime = irrigationTime;
            }

            // One Save covers the whole list, so the valid entries are saved even when other
            // entries produced errors.
            await progSal.Save(list);
            // A failed save returns 500, and the collected errors are not sent.
            if (progSal.ErrorCode != SytarexServerErrorCodes.NoError)
                return InternalServerError(new ApplicationException(progSal.ErrorMessage));

            // An empty list means every entry was applied. Entries that produced an error changed
            // nothing, because values are written only after all checks of that entry pass.
            return Ok(errors);
        }


        /// <summary>
        /// Changes the running values of programs: next start time, remaining cycles, remaining
        /// days, remaining water and per-fert remaining amounts. It needs SetProgramCurrent
        /// permission. Each program is checked and saved on its own, and the response is 200 with
        /// the collected errors unless a save fails.
        /// </summary>
        [HttpPost]
        [Route("UpdateProgramsStatus")]
        public async System.Threading.Tasks.Task<IHttpActionResult> UpdateProgramsStatus(ProgramSetStatus data)
        {
            string licenseError = await CheckSystemLicense();
            if (!String.IsNullOrEmpty(licenseError))
                return Content(HttpStatusCode.Forbidden, licenseError);

            if (!await LoginUser())
                return Unauthorized();
            if (!await IsClientAuthorized(ApiPermissions.SetProgramCurrent))
                return Unauthorized();

            if (data == null)
                return BadRequest("Invalid Data");
                   
            // ProgramsCommand must hold at least one entry even when the request only means to
            // send fert commands; otherwise the request ends here with 400.
            if (data.ProgramsCommand == null || data.ProgramsCommand.Count == 0)
                return BadRequest("No command specified");

            await ElreLioUtils.PrepareCacheData();
            await FillUserAuthorizations();

            // programIds keeps the order of first appearance, and mapData holds one command per
            // program. mapFertData groups the top-level fert commands by program id.
            List<int> programIds = new List<int>();
            Dictionary<int, ProgramCommand> mapData = new Dictionary<int, ProgramCommand>();
            Dictionary<int, List<ProgramFertCommand>> mapFertData = new Dictionary<int, List<ProgramFertCommand>>();

            foreach (var cmd in data.ProgramsCommand)
            {
                // Commands with a ProgramId of zero or below are ignored without an error.
                if (cmd.ProgramId > 0 && !programIds.Contains(cmd.ProgramId))
                {
                    programIds.Add(cmd.ProgramId);
                    // The first command for a program id wins. Later duplicates are dropped
                    // silently.
                    mapData.Add(cmd.ProgramId, cmd);
                }
            }

            if (data.FertsCommand != null)
            {
                foreach (var cmd in data.FertsCommand)
                {
                    // Fert commands without a positive ProgramId are dropped without an error.
                    if (cmd.ProgramId > 0)
                    {
                        if (!programIds.Contains(cmd.ProgramId))
                        {
                            programIds.Add(cmd.ProgramId);
                            // A null entry marks a program addressed only by fert commands. It is
                            // replaced with an empty ProgramCommand further down.
                            mapData.Add(cmd.ProgramId, null);
                        }
                        // Several fert commands for one program are kept in request order and
                        // applied one after another, so a later one can overwrite an earlier one
                        // for the same pump.
                        if (!mapFertData.ContainsKey(cmd.ProgramId))
                            mapFertData.Add(cmd.ProgramId, new List<ProgramFertCommand>());
                        mapFertData[cmd.ProgramId].Add(cmd);
                    }
                }
            }

            // Reached when every command and fert command had a non-positive program id.
            if (programIds.Count == 0)
                return BadRequest("No program specified");

            List<Errors> errors = new List<Errors>();

            IrrigationProgram_SAL progSal = new IrrigationProgram_SAL();
            // The lookup lists used for the meter checks are read from the SAL after this call.
            List<IrrigationProgram> irrPrograms = await progSal.GetByProgramIds(programIds, true, true);
            if (irrPrograms == null || irrPrograms.Count == 0)
                return BadRequest("No program found");

            Dictionary<int, MainLineLookupData> mapMainLines = Utilities.List2Dic(progSal.MainLine_Lookup);
            Dictionary<int, MeterLookupData> mapMeters = Utilities.List2Dic(progSal.Meter_Lookup);
            Dictionary<int, MeterLookupData> mapVMeters = Utilities.List2Dic(progSal.VirtualMeter_Lookup);
            Dictionary<int, FertPumpLookupData> mapFertPumps = Utilities.List2Dic(progSal.FertPump_Lookup);

            // Wrapping the loaded programs starts change tracking. This is what fills
            // ModifiedProperties and TrackingState for the range checks and the save decision
            // below.
            ChangeTrackingCollection<IrrigationProgram> modifiedIrrigationPrograms = new ChangeTrackingCollection<IrrigationProgram>(irrPrograms);
            Dictionary<int, IrrigationProgram> mapIrrigationPrograms = new Dictionary<int, IrrigationProgram>(); 

            // This map serves only the not-found check that follows.
            foreach (IrrigationProgram ip in irrPrograms)
            {
                    mapIrrigationPrograms.Add(ip.Id, ip);               
            }

           // Requested ids that did not load each produce one error here. Nothing else happens for
           // them, because the main loop walks only the loaded programs.
           foreach (int programId in mapData.Keys)
           {
                if (!mapIrrigationPrograms.ContainsKey(programId))
                {
                    Errors err = new Errors();
                    err.id = programId;
                    err.code = (int)ErrorCodes.IrrigationProgramNotFound;
                    err.error = "Irrigation Program not found";
                    errors.Add(err);
                }
           }
           
            // Programs are checked and saved one by one. Most errors skip the rest of that
            // program, including its save, and the loop moves on to the next program.
            foreach (IrrigationProgram ip in irrPrograms)
            {
                bool updateIrrigationProgram = false;

                AccessType access = GetAccessType(ip);
                // Only Read and None are rejected, so User access is enough to change current
                // values.
                if (access == AccessType.ViewOnly || access == AccessType.None)
                {
                    Errors err = new Errors();
                    err.id = ip.Id;
                    err.code = (int)ErrorCodes.NotAuthorized;
                    err.error = "Not Authorized";
                    errors.Add(err);
                    continue;
                }

                 // With an empty command every program-level field is null, so only fert commands
                 // from the top-level list can change this program.
                 ProgramCommand pc = mapData[ip.Id] ?? new ProgramCommand();
                 
                 int? nextIrrigationTime = pc.NextIrrigationTime;
                 if (nextIrrigationTime != null)
                 {        
                    // In UTC mode the time is converted to local seconds of day before the range
                    // check.
                    if (data.UTC)
                    {
                        nextIrrigationTime = FromUTC(nextIrrigationTime.Value);
                    }

                    // Example: in UTC mode at UTC+2, a value of 82800 converts to 3600 local and
                    // passes. A time out of range skips every other change requested for this
                    // program.
                    if (nextIrrigationTime < 60 || nextIrrigationTime > 86340)
                    {
                        Errors err = new Errors();
                        err.id = ip.Id;
                        err.code = (int)ErrorCodes.InvalidNextIrrigationTime;
                        err.error = "Invalid next irrigation time. Must be 60 (00:01:00) to 86340 (23:59:00)";
                        errors.Add(err);
                        continue;
                    }
                    
                     // The start is set for today in local server time at the given second of day.
                     ip.IrrigationGroup.NextStartTime = DateTime.Today.AddSeconds(nextIrrigationTime.Value);
                }

                 //Handle fert commands
                 List<ProgramFertCommand> fertData = null;

                 // Fert commands nested in the program command take priority over the top-level
                 // FertsCommand list.
                 if (pc.FertCommands != null)
                     fertData = pc.FertCommands;               
                 else if (mapFertData.ContainsKey(ip.Id))
                     fertData = mapFertData[ip.Id];                

                 // Each fert command is handled on its own. A bad pump id, a pump not in the
                 // program or a negative remaining fert skips only that fert command, not the
                 // program.
                 if (fertData != null)
                 {
                    foreach (var fert in fertData)
                    {
                        if (fert.FertPumpId <= 0)                    
                        {
                            Errors err = new Errors();
                            err.id = ip.Id;
                            err.code = (int)ErrorCodes.InvalidFertPumpId;
                            err.error = "Invalid Fert Pump Id";
                            errors.Add(err);
                            continue;
                        }

                        // Ferts are matched by FertPumpId. If the program lists the same pump more
                        // than once, only the first match is changed.
                        IrrigationProgramFert prevIpf = ip.IrrigationProgramFerts.Where(fp => fp.FertPumpId == fert.FertPumpId).FirstOrDefault();
                        if (prevIpf == null)
                        {
                            Errors err = new Errors();
                            err.id = ip.Id;
                            err.code = (int)ErrorCodes.FertPumpNotInProgram;
                            err.error = "Fert Pump not Found in program";
                            errors.Add(err);
                            continue;
                        }

                        // A null RemainingFert leaves the stored value as it is.
                        if (fert.RemainingFert != null)
                        {
                            if (fert.RemainingFert.Value < 0)
                            {
                                Errors err = new Errors();
                                err.id = ip.Id;
                                err.code = (int)ErrorCodes.InvalidRemainingFertQuantity;
                                err.error = "Invalid Remaining Fert Quantity";
                                errors.Add(err);
                                continue;
                            }
                            prevIpf.RemainingFert = fert.RemainingFert.Value;
                        }

                        // A negative remaining water before fert records an error but does not
                        // skip this fert. The RemainingFert change already made is kept.
                        if (fert.RemainingWaterBeforeFert != null)
                        {
                            if (fert.RemainingWaterBeforeFert.Value < 0)
                            {
                                Errors err = new Errors();
                                err.id = ip.Id;
                                err.code = (int)ErrorCodes.InvalidRemainingWaterBeforeFert;
                                err.error = "Invalid Remaining Water Before Fert Quantity";
                                errors.Add(err);
                            }
                            else
                                prevIpf.RemainingPreFert = fert.RemainingWaterBeforeFert.Value;
                        }
                    }
                 }

                // Remaining group cycles accept 0 through 99, stored as a byte on the group. An
                // invalid value skips the program, so fert changes applied above in this iteration
                // are not saved.
                if(pc.RemainingCycles != null)
                {
                    if(pc.RemainingCycles >= 0 && pc.RemainingCycles <= 99)
                        ip.IrrigationGroup.RemainingCycles = (byte)pc.RemainingCycles;
                    else
                    {
                        Errors err = new Errors();
                        err.id = ip.Id;
                        // This reuses the InvalidRemainingWater code for invalid remaining cycles,
                        // and it is used again below for remaining days.
                        err.code = (int)ErrorCodes.InvalidRemainingWater;
                        err.error = "Invalid Remaining Cycles";
                        errors.Add(err);
                        continue; 
                    }
                }

                // Remaining days accept 0 through 60 and are stored on the group.
                if (pc.RemainingDays != null)
                {
                    if (pc.RemainingDays >= 0 && pc.RemainingDays <= 60)
                        ip.IrrigationGroup.RemainingDays = (int)pc.RemainingDays;
                    else
                    {
                        Errors err = new Errors();
                        err.id = ip.Id;
                        err.code = (int)ErrorCodes.InvalidRemainingWater;
                        err.error = "Invalid Remaining Days";
                        errors.Add(err);
                        continue;
                    }
                }

                // Remaining program cycles accept 0 through 99 and are stored on the program,
                // apart from the group's remaining cycles.
                if (pc.RemainingProgramCycles != null)
                {
                    if (pc.RemainingProgramCycles >= 0 && pc.RemainingProgramCycles <= 99)
                        ip.RemainingCycles = (byte)pc.RemainingProgramCycles;
                    else
                    {
                        Errors err = new Errors();
                        err.id = ip.Id;
                        err.code = (int)ErrorCodes.InvalidProgramCycles;
                        err.error = "Invalid Remaining Program Cycles";
                        errors.Add(err);
                        continue;
                    }
                }
                                
                // Any non-negative value is accepted here. The upper limit depends on the
                // irrigation basis and is checked further down.
                if (pc.RemainingWater != null)
                {
                    if (pc.RemainingWater >= 0)
                        ip.RemainingWater = pc.RemainingWater.Value;
                    else
                    {
                        Errors err = new Errors();
                        err.id = ip.Id;
                        err.code = (int)ErrorCodes.InvalidRemainingWater;
                        err.error = "Invalid Remaining Water";
                        errors.Add(err);
                        continue;
                    }
                }

                //lets verify if the cmd is valid
                //get cache unit
                Unit uLitre = SYTAREX.Application.CacheData.Cache.GetUnit((int)Unit.Units.Liter);
                //get meter
                MeterLookupData meterLookupData = null;
                // The main line's meter is resolved once per program, as a virtual meter or a
                // digital-input meter according to MeterType. It stays null when the main line,
                // its meter or the lookup entry is missing.
                if (ip.MainLineId > 0 && mapMainLines.ContainsKey(ip.MainLineId))
                {
                    MainLineLookupData ml = mapMainLines[ip.MainLineId];
                    if (ml.MeterID > 0)
                    {
                        if (ml.MeterType == (int)IccEntityType.VirtualMeter && mapVMeters.ContainsKey(ml.MeterID))
                            meterLookupData = mapVMeters[ml.MeterID];
                        if (ml.MeterType == (int)IccEntityType.MeterDI && mapMeters.ContainsKey(ml.MeterID))
                            meterLookupData = mapMeters[ml.MeterID];
                    }
                }

                // Range checks run only on values this request actually modified, detected through
                // ModifiedProperties.
                if (((ModelBase)ip).ModifiedProperties.Contains(nameof(IrrigationProgram.RemainingWater)))
                {
                    // Under the Quantity basis, RemainingWater is in litres and must be
                    // expressible in pulses of the main-line meter, so a missing meter or pulse
                    // unit rejects the change.
                    if (ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Quantity)
                    {
                        if (meterLookupData == null)
                        {
                            Errors err = new Errors();
                            err.id = ip.Id;
                            err.code = (int)ErrorCodes.InvalidWaterMeter;
                            err.error = "Water meter is invalid";
                            errors.Add(err);
                            continue;
                        }

                        // A null unit means the meter's pulse unit id is not in the cache. That is
                        // reported instead of converting.
                        Unit uMeter = SYTAREX.Application.CacheData.Cache.GetUnit(meterLookupData.PulseUnit);
                        if (uMeter == null)
                        {
                            Errors err = new Errors();
                            err.id = ip.Id;
                            err.code = (int)ErrorCodes.InvalidWaterMeterPulseUnits;
                            err.error = "Water meter pulse unit is invalid";
                            errors.Add(err);
                            continue;
                        }

                        // Remaining water for a volume basis must fit 0 to 65535 meter pulses. The
                        // error message gives that limit converted back into litres.
                        double d = UnitBL.Convert(uLitre, uMeter, ip.RemainingWater);
                        if (d < 0 || d > 65535)
                        {                            
                            // Converting the pulse limit back gives the bound shown in the
                            // message. For example, if one pulse equals 10 litres, the bound reads
                            // 655350 liters.
                            double upperBound = UnitBL.Convert(uMeter, uLitre, 65535);

                            Errors err = new Errors();
                            err.id = ip.Id;
                            err.code = (int)ErrorCodes.InvalidRemainingWater;
                            err.error = String.Format("Cannot set remaining water quantity. Allowed range is 0 ... {0} liters", upperBound);
                            errors.Add(err);
                            continue;
                        }
                    }
                    else if(ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Time)
                    { 
                        if (((ModelBase)ip).ModifiedProperties.Contains(nameof(IrrigationProgram.RemainingWater)))
                        {
                            // A time-based remaining water above 65535 s is allowed only when
                            // ActualWaterQuantity is at least 14400. The hard cap is 3932100 s.
                            if (ip.ActualWaterQuantity < 14400 && ip.RemainingWater > 65535)
                            {
                                Errors err = new Errors();
                                err.id = ip.Id;
                                err.code = (int)ErrorCodes.InvalidRemainingWater;
                                err.error = String.Format("Cannot set water duration. Allowed range is 0 ... {0} seconds", 65535);
                                errors.Add(err);
                                continue;
                            }

                            // Above this cap a time-based remaining water is rejected whatever
                            // ActualWaterQuantity holds.
                            if (ip.RemainingWater > 3932100)
                            {
                                Errors err = new Errors();
                                err.id = ip.Id;
                                err.code = (int)ErrorCodes.InvalidRemainingWater;
                                err.error = String.Format("Cannot set water duration. Allowed range is 0 ... {0} seconds", 3932100);
                                errors.Add(err);
                                continue;
                            }
                        }
                    }
                }
                

                // Inside this loop continue moves to the next fert, so a pre-fert error is
                // recorded while the program can still be saved with the new value.
                foreach (IrrigationProgramFert ipf in ip.IrrigationProgramFerts)
                {
                    if (((ModelBase)ipf).ModifiedProperties.Contains(nameof(IrrigationProgramFert.RemainingPreFert)))
                    {
                        if (ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Quantity)
                        {
                            if (meterLookupData == null)
                            {
                                Errors err = new Errors();
                                err.id = ip.Id;
                                err.code = (int)ErrorCodes.InvalidWaterMeter;
                                err.error = "Water meter is invalid";
                                errors.Add(err);
                                continue;
                            }

                            Unit uMeter = SYTAREX.Application.CacheData.Cache.GetUnit(meterLookupData.PulseUnit);
                            if (uMeter == null)
                            {
                                Errors err = new Errors();
                                err.id = ip.Id;
                                err.code = (int)ErrorCodes.InvalidWaterMeterPulseUnits;
                                err.error = "Water meter pulse unit is invalid";
                                errors.Add(err);
                            }
                            else
                            {
                                // The remaining pre-fert water is in litres here and is converted
                                // to main-line meter pulses, so it shares the 0 to 65535 pulse
                                // range of the remaining water.
                                double d = UnitBL.Convert(uLitre, uMeter, ipf.RemainingPreFert);
                                if (d < 0 || d > 65535)
                                {
                                    double upperBound = UnitBL.Convert(uMeter, uLitre, 65535);

                                    Errors err = new Errors();
                                    err.id = ip.Id;
                                    err.code = (int)ErrorCodes.InvalidRemainingWaterBeforeFert;
                                    err.error = String.Format("Cannot set remaining pre fert water quantity. Allowed range is 0 ... {0} liters", upperBound);
                                    errors.Add(err);
                                }
                            }
                        }
                        else if (ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Time)
                        {
                            if (((ModelBase)ipf).ModifiedProperties.Contains(nameof(IrrigationProgramFert.RemainingPreFert)))
                            {
                                if (ip.ActualWaterQuantity < 14400 && ipf.RemainingPreFert > 65535)
                                {
                                    Errors err = new Errors();
                                    err.id = ip.Id;
                                    err.code = (int)ErrorCodes.InvalidRemainingWaterBeforeFert;
                                    err.error = String.Format("Cannot set remaining pre fert water duration. Allowed range is 0 ... {0} seconds", 65535);
                                    errors.Add(err);
                                }
                                else if (ipf.RemainingPreFert > 3932100)
                                {
                                    Errors err = new Errors();
                                    err.id = ip.Id;
                                    err.code = (int)ErrorCodes.InvalidRemainingWaterBeforeFert;
                                    err.error = String.Format("Cannot set pre fert water duration. Allowed range is 0 ... {0} seconds", 3932100);
                                    errors.Add(err);
                                }
                            }
                        }
                    }
                }

                // This loop reuses meterLookupData for each changed fert's own pump meter,
                // overwriting the main-line meter found above. Nothing after this loop reads the
                // main-line meter.
                foreach (IrrigationProgramFert ipf in ip.IrrigationProgramFerts)
                {
                    if (((ModelBase)ipf).ModifiedProperties.Contains(nameof(IrrigationProgramFert.RemainingFert)))
                    {
                        meterLookupData = null;
                        if (mapFertPumps.ContainsKey(ipf.FertPumpId))
                        {
                            FertPumpLookupData fertLookupData = mapFertPumps[ipf.FertPumpId];
                            if (fertLookupData.MeterID > 0 && mapMeters.ContainsKey(fertLookupData.MeterID))
                                meterLookupData = mapMeters[fertLookupData.MeterID];
                        }

                        // Under the Liter basis, remaining fert must fit the pump meter's pulse
                        // range. Errors here are recorded without skipping the program or its
                        // save.
                        if (ipf.FertBasis == (byte)IrrigationProgramFertBL.FertilizationBases.Liter)
                        {
                            if (meterLookupData == null)
                            {                                
                                Errors err = new Errors();
                                err.id = ip.Id;
                                err.code = (int)ErrorCodes.InvalidFertMeter;
                                err.error = "Cannot set remaining fert quantity. Fert's meter is invalid";
                                errors.Add(err);
                            }
                            else
                            {
                                Unit uMeter = SYTAREX.Application.CacheData.Cache.GetUnit(meterLookupData.PulseUnit);
                                if (uMeter == null)
                                {                                    
                                    Errors err = new Errors();
                                    err.id = ip.Id;
                                    err.code = (int)ErrorCodes.InvalidFertMeterPulseUnit;
                                    err.error = "Cannot set remaining fert quantity. Fert's meter pulse unit is invalid";
                                    errors.Add(err);
                                }
                                else
                                {
                                    double d = UnitBL.Convert(uLitre, uMeter, ipf.RemainingFert);
                                    if (d < 0 || d > 65535)
                                    {
                                        double upperBound = UnitBL.Convert(uMeter, uLitre, 65535);

                                        Errors err = new Errors();
                                        err.id = ip.Id;
                                        err.code = (int)ErrorCodes.InvalidRemainingFertQuantity;
                                        err.error = String.Format("Cannot set remaining fert quantity. Allowed range is 0 ... {0} liters", upperBound);
                                        errors.Add(err);
                                    }
                                }
                            }
                        }
                        else if (ipf.FertBasis == (byte)IrrigationProgramFertBL.FertilizationBases.Time)
                        {
                            // Under the time basis, the 65535-second limit applies only while the
                            // fert's FertQuantity is under 14400; from 14400 up, only the upper
                            // cap applies. For example, FertQuantity 20000 with RemainingFert
                            // 70000 passes.
                            if (ipf.FertQuantity < 14400 && ipf.RemainingFert > 65535)
                            {
                                Errors err = new Errors();
                                err.id = ip.Id;
                                err.code = (int)ErrorCodes.InvalidRemainingFertQuantity;
                                err.error = String.Format("Cannot set remaining fert duration. Allowed range is 0 ... {0} seconds", 65535);
                                errors.Add(err);
                            }
                            else if (ipf.RemainingFert > 3932100)
                            {
                                Errors err = new Errors();
                                err.id = ip.Id;
                                err.code = (int)ErrorCodes.InvalidRemainingFertQuantity;
                                err.error = String.Format("Cannot set remaining fert duration. Allowed range is 0 ... {0} seconds", 3932100);
                                errors.Add(err);
                            }
                        }
                    }
                }

                // The program is saved only if the program, its group or one of its ferts changed.
                // A command that sets nothing leads to no save and no error.
                if (((ModelBase)ip).TrackingState != TrackableEntities.TrackingState.Unchanged
                    || ((ModelBase)ip.IrrigationGroup).TrackingState != TrackableEntities.TrackingState.Unchanged)
                    updateIrrigationProgram = true;
                else if(ip.IrrigationProgramFerts != null)
                {
                    foreach (IrrigationProgramFert ipf in ip.IrrigationProgramFerts)
                    {
                        if (((ModelBase)ipf).TrackingState != TrackableEntities.TrackingState.Unchanged)
                        {
                            updateIrrigationProgram = true;
                            break;
                        }
                    }
                }

                if(updateIrrigationProgram)
                {
                    // Each program is saved on its own. A save failure returns 500 at once:
                    // programs saved earlier in the loop stay saved, later ones are not processed,
                    // and the collected errors are not returned.
                    await progSal.Save(ip);
                    if (progSal.ErrorCode != SytarexServerErrorCodes.NoError)
                        return InternalServerError(new ApplicationException(progSal.ErrorMessage));
                }
            }

            // Returns every collected error with status 200; an empty list means no problem was
            // found.
            return Ok(errors);
        }

        /// <summary>
        /// Starts irrigation of one program at once. It answers 403 for a license problem, 401 for
        /// login, permission or too little access, 500 on a SAL error, 404 when the program does
        /// not exist, and 200 when the command was sent.
        /// </summary>
        [HttpPost]
        [Route("IrrigateNow")]
        public async System.Threading.Tasks.Task<IHttpActionResult> IrrigateNow([FromUri] int programid)
        {
            string licenseError = await CheckSystemLicense();
            if (!String.IsNullOrEmpty(licenseError))
                return Content(HttpStatusCode.Forbidden, licenseError);

            if (!await LoginUser())
                return Unauthorized();
            if (!await IsClientAuthorized(ApiPermissions.SetProgramCurrent))
                return Unauthorized();

            await FillUserAuthorizations();            

            IrrigationProgram_SAL progSal = new IrrigationProgram_SAL();

            // The program is loaded only for the existence and access checks; the command itself
            // is sent by id.
            IrrigationProgram ip = await progSal.Get(programid, true, false);

            if (progSal.ErrorCode != SytarexServerErrorCodes.NoError)
                return InternalServerError(new ApplicationException(progSal.ErrorMessage));

            if (ip == null)
                return NotFound();

            AccessType access = GetAccessType(ip);
            if (access == AccessType.Operate || access == AccessType.EditAll)
            {
                // Starting irrigation needs User or Admin access on the program.
                await progSal.Irrigate(programid, IrrigationGroup.IrrigationCommandType.IrrigateNow);
                if (progSal.ErrorCode != SytarexServerErrorCodes.NoError)
                    return InternalServerError(new ApplicationException(progSal.ErrorMessage));
                return Ok();
            }

            // ViewOnly and None access end here with 401, after the program was found to exist.
            return Unauthorized();
        }

        /// <summary>
        /// Resets the alarm of one program. irrigateDebts is false when absent from the query
        /// string, and the status codes follow the same pattern as IrrigateNow.
        /// </summary>
        [HttpPost]
        [Route("ClearAlarm")]
        public async System.Threading.Tasks.Task<IHttpActionResult> ClearAlarm([FromUri] int programid, [FromUri] bool irrigateDebts = false)
        {
            string licenseError = await CheckSystemLicense();
            if (!String.IsNullOrEmpty(licenseError))
                return Content(HttpStatusCode.Forbidden, licenseError);

            if (!await LoginUser())
                return Unauthorized();
            if (!await IsClientAuthorized(ApiPermissions.SetProgramCurrent))
                return Unauthorized();

            await FillUserAuthorizations();

            IrrigationProgram_SAL progSal = new IrrigationProgram_SAL();
           
            IrrigationProgram ip = await progSal.Get(programid, true, false);

            if (progSal.ErrorCode != SytarexServerErrorCodes.NoError)
                return InternalServerError(new ApplicationException(progSal.ErrorMessage));

            if (ip == null)
                return NotFound();

            AccessType access = GetAccessType(ip);
            if (access == AccessType.Operate || access == AccessType.EditAll)
            {
                // Clearing the alarm needs User or Admin access. irrigateDebts is passed through
                // to ResetAlarm unchanged.
                await progSal.ResetAlarm(programid, irrigateDebts);
                if (progSal.ErrorCode != SytarexServerErrorCodes.NoError)
                    return InternalServerError(new ApplicationException(progSal.ErrorMessage));
                return Ok();
            }

            return Unauthorized();
        }

        /// <summary>
        /// Maps the numeric authority to the highest AccessType it reaches. The authority is looked
        /// up using the program's first valve; with no valve, output id 0 and type 0 are used.
        /// </summary>
        private AccessType GetAccessType(IrrigationProgram ip)
        {
            int outputId = 0;
            IccEntityType outputType = 0;
            IrrigationProgramValve valve = IrrigationProgramBL.GetFirstValve(ip);
            if(valve != null)
            {
                outputId = valve.OutputId;
                outputType = (IccEntityType)valve.OutputType;
            }
            // GetUserAuthority receives the user's roles and domains together with the program's
            // field unit, main line and first valve. It returns a number that is compared against
            // the AccessType values below.
            int authority = UserBL.GetUserAuthority(CurrentUser.User, this.userRolesDic, this.userDomainsDic, Authorities.IrrProgramDefAccess, ip.FieldUnitId, ip.MainLineId, IccEntityType.IrrigationProgram, outputType, outputId);

            // The thresholds are tested from the highest down, and the first one reached wins. An
            // authority at or above Operate's value but below EditAll's gives Operate, and one
            // below ViewOnly's value gives None.
            if (authority >= (int)AccessType.EditAll)
                return AccessType.EditAll;
            else if (authority >= (int)AccessType.Operate)
                return AccessType.Operate;
            else if (authority >= (int)AccessType.ViewOnly)
                return AccessType.ViewOnly;

            return AccessType.None;
        }


        /// <summary>
        /// Running values to change on one program, where a null field leaves the stored value
        /// alone. FertCommands, when not null, replaces any top-level fert commands for the same
        /// program.
        /// </summary>
        public class ProgramCommand
        {
            public int ProgramId { get; set; }            
            public double? RemainingWater { get; set; }
            public int? RemainingCycles { get; set; }
            public int? RemainingProgramCycles { get; set; }            
            public int? RemainingDays { get; set; }
            public int? NextIrrigationTime { get; set; }
            public List<ProgramFertCommand> FertCommands { get; set; }            
        }

        /// <summary>
        /// Changes the preset values of programs: cycles, irrigation days, interval, start time,
        /// water and post-fert amounts given by time, volume or depth, and fert amounts. It needs
        /// SetProgramPreset permission and EditAll access on each program. Each program passes its
        /// fields in a fixed order, then a final range check, then its own save.
        /// </summary>
        [HttpPost]
        [Route("UpdateProgramsPresetData")]
        public async System.Threading.Tasks.Task<IHttpActionResult> UpdateProgramsPresetData(ProgramsSetPreset data)
        {
            string licenseError = await CheckSystemLicense();
            if (!String.IsNullOrEmpty(licenseError))
                return Content(HttpStatusCode.Forbidden, licenseError);

            if (!await LoginUser())
                return Unauthorized();
            if (!await IsClientAuthorized(ApiPermissions.SetProgramPreset))
                return Unauthorized();

            if (data == null)
                return BadRequest("Invalid Data");

            // ProgramsPreset must be non-empty even when only FertsPreset is meant; otherwise the
            // request ends with 400.
            if (data.ProgramsPreset == null || data.ProgramsPreset.Count == 0)
                return BadRequest("No preset data specified");

            await ElreLioUtils.PrepareCacheData();
            await FillUserAuthorizations();

            // The collection follows the same scheme as UpdateProgramsStatus. The first preset per
            // program wins, a program named only in fert presets gets a null entry, and top-level
            // fert presets are grouped per program.
            List<int> programIds = new List<int>();
            Dictionary<int, ProgramPreset> mapData = new Dictionary<int, ProgramPreset>();
            Dictionary<int, List<ProgramFertSetPreset>> mapFertData = new Dictionary<int, List<ProgramFertSetPreset>>();

            foreach(var cmd in data.ProgramsPreset)
            {
                if (cmd.ProgramId > 0 && !programIds.Contains(cmd.ProgramId))
                {
                    programIds.Add(cmd.ProgramId);
                    mapData.Add(cmd.ProgramId, cmd);
                }
            }

            if (data.FertsPreset != null)
            {
                foreach (var cmd in data.FertsPreset)
                {
                    if (cmd.ProgramId > 0)
                    {
                        if (!programIds.Contains(cmd.ProgramId))
                        {
                            programIds.Add(cmd.ProgramId);
                            mapData.Add(cmd.ProgramId, null);
                        }
                        if (!mapFertData.ContainsKey(cmd.ProgramId))
                            mapFertData.Add(cmd.ProgramId, new List<ProgramFertSetPreset>());
                        mapFertData[cmd.ProgramId].Add(cmd);
                    }
                }
            }

            if (programIds.Count == 0)
                return BadRequest("No program specified");

            List<Errors> errors = new List<Errors>();

            IrrigationProgram_SAL progSal = new IrrigationProgram_SAL();
            List<IrrigationProgram> irrPrograms = await progSal.GetByProgramIds(programIds, true, true);
            if (irrPrograms == null || irrPrograms.Count == 0)
                return BadRequest("No program found");

            Dictionary<int, MainLineLookupData> mapMainLine = Utilities.List2Dic(progSal.MainLine_Lookup);
            Dictionary<int, MeterLookupData> mapMeters = Utilities.List2Dic(progSal.Meter_Lookup);
            Dictionary<int, MeterLookupData> mapVMeters = Utilities.List2Dic(progSal.VirtualMeter_Lookup);
            Dictionary<int, FertPumpLookupData> mapFertPumps = Utilities.List2Dic(progSal.FertPump_Lookup);
            // mapValvess gives the GroundArea of each valve for the two depth conversions below.
            Dictionary<int, DigitalOutputLookupData> mapValvess = Utilities.List2Dic(progSal.DOsLookup);

            // Building the change-tracking collection starts tracking, which later fills
            // ModifiedProperties and TrackingState for the final checks and the save decision.
            ChangeTrackingCollection<IrrigationProgram> modifiedIrrigationPrograms = new ChangeTrackingCollection<IrrigationProgram>(irrPrograms);
            Dictionary<int, IrrigationProgram> mapIrrigationPrograms = new Dictionary<int, IrrigationProgram>();

            foreach (IrrigationProgram ip in irrPrograms)
            {
                mapIrrigationPrograms.Add(ip.Id, ip);
            }

            foreach (int programId in mapData.Keys)
            {
                if (!mapIrrigationPrograms.ContainsKey(programId))
                {
                    Errors err = new Errors();
                    err.id = programId;
                    err.code = (int)ErrorCodes.IrrigationProgramNotFound;
                    err.error = "Irrigation Program not found";
                    errors.Add(err);
                }
            }

            foreach (IrrigationProgram ip in irrPrograms)
            {
                bool updateIrrigationProgram = false;

                //verify authorization
                if (GetAccessType(ip) != AccessType.EditAll)
                {
                    Errors err = new Errors();
                    err.id = ip.Id;
                    err.code = (int)ErrorCodes.NotAuthorized;
                    err.error = "Not Authorised";
                    errors.Add(err);
                    continue;
                }

                // The main-line meter is resolved once here and used by the final Quantity-basis
                // range check.
                MeterLookupData meterLookupData = null;
                MainLineLookupData mainLine;
                if (ip.MainLineId > 0 && mapMainLine.ContainsKey(ip.MainLineId))
                {
                    mainLine = mapMainLine[ip.MainLineId];
                    if (mainLine.MeterID > 0)
                    {
                        if (mainLine.MeterType == (int)IccEntityType.VirtualMeter && mapVMeters.ContainsKey(mainLine.MeterID))
                            meterLookupData = mapVMeters[mainLine.MeterID];
                        if (mainLine.MeterType == (int)IccEntityType.MeterDI && mapMeters.ContainsKey(mainLine.MeterID))
                            meterLookupData = mapMeters[mainLine.MeterID];
                    }
                }

                // A program that appears only through FertsPreset has a null entry in mapData. An
                // empty preset is used instead, so only the fert part is applied.
                ProgramPreset sip = mapData[ip.Id] ?? new ProgramPreset();

                // Each invalid field records one error and skips the rest of the program,
                // including the save. Fields applied earlier in the same iteration stay on the
                // in-memory entity but are never persisted.
                if (sip.Cycles != null)
                {
                    // The preset cycle count must be 1 through 99, so 0 is rejected here although
                    // the status action accepts 0 remaining cycles.
                    if (sip.Cycles > 0 && sip.Cycles <= 99)
                        ip.IrrigationGroup.NumberOfCycles = (byte)sip.Cycles;
                    else
                    {
                        Errors err = new Errors();
                        err.id = ip.Id;
                        err.code = (int)ErrorCodes.InvalidProgramCycles;
                        err.error = "Invalid number of Cycles";
                        errors.Add(err);
                        continue;
                    }
                }

                if (sip.DaysIntervalType != null)
                {
                    // DaysIntervalType can hold any integer sent in the body, and values other
                    // than the two members are rejected.
                    if (sip.DaysIntervalType == IrrigationDaysTypes.DaysInterval)
                        ip.IrrigationGroup.DayInterval = (byte)IrrigationProgramBL.IrrigationDaysType.Interval;
                    else if (sip.DaysIntervalType == IrrigationDaysTypes.DaysOfWeeks)
                        ip.IrrigationGroup.DayInterval = (byte)IrrigationProgramBL.IrrigationDaysType.WeekDays;
                    else
                    {
                        Errors err = new Errors();
                        err.id = ip.Id;
                        err.code = (int)ErrorCodes.InvalidDaysIntervalType;
                        err.error = "Invalid Days interval type. Must be DaysInterval or DaysOfWeek";
                        errors.Add(err);
                        continue;
                    }
                }

                // The days interval is checked against DayInterval after any DaysIntervalType
                // change in this request. Switching the type and setting the interval in one
                // request therefore works.
                if (sip.DaysInterval != null)
                {
                    // DaysInterval and IrrigationDaysOfWeek both write IrrigationDays, and the
                    // group's day type decides which of the two is allowed.
                    if (ip.IrrigationGroup.DayInterval == (byte)IrrigationProgramBL.IrrigationDaysType.Interval)
                    {
                        if (sip.DaysInterval >= 0 && sip.DaysInterval <= 60)
                            ip.IrrigationGroup.IrrigationDays = sip.DaysInterval.Value;
                        else
                        {
                            Errors err = new Errors();
                            err.id = ip.Id;
                            err.code = (int)ErrorCodes.InvalidDaysInterval;
                            err.error = "Invalid Days interval. Must be between 0 and 60";
                            errors.Add(err);
                            continue;
                        }
                    }
                    else
                    {
                        Errors err = new Errors();
                        err.id = ip.Id;
                        err.code = (int)ErrorCodes.ProgramUsesDaysOfWeek;
                        err.error = "Irrigation program uses days of week. Cannot set days interval";
                        errors.Add(err);
                        continue;
                    }
                }

                // Days of week are accepted only when the group uses week days; a days-interval
                // group rejects them and skips the program.
                if (sip.IrrigationDaysOfWeek != null)
                {
                    if (ip.IrrigationGroup.DayInterval == (byte)IrrigationProgramBL.IrrigationDaysType.WeekDays)
                    {
                        // The days-of-week value is a bit mask with an upper limit of 0x3FFF,
                        // which is 14 bits.
                        if (sip.IrrigationDaysOfWeek >= 0 && sip.IrrigationDaysOfWeek <= 16383)
                            ip.IrrigationGroup.IrrigationDays = sip.IrrigationDaysOfWeek.Value;
                        else
                        {
                            Errors err = new Errors();
                            err.id = ip.Id;
                            err.code = (int)ErrorCodes.InvalidIrrigationDays;
                            err.error = "Invalid Irrigation Days (Days of week). Must be between 0 and 0x3FFF";
                            errors.Add(err);
                            continue;
                        }
                    }
                    else
                    {
                        Errors err = new Errors();
                        err.id = ip.Id;
                        err.code = (int)ErrorCodes.ProgramUsesDaysInterval;
                        err.error = "Irrigation program uses days interval. Cannot set days of week";
                        errors.Add(err);
                        continue;
                    }
                }

                if (sip.IntervalBetweenCycles != null)
                {
                    // The interval must be 0 through 86400 seconds before it is rounded down to
                    // whole minutes.
                    if (sip.IntervalBetweenCycles < 0 || sip.IntervalBetweenCycles > 86400)
                    {
                        Errors err = new Errors();
                        err.id = ip.Id;
                        err.code = (int)ErrorCodes.InvalidIntervalBetweenCycles;
                        err.error = "Invalid interval between cycle's. Should be 0 to 86400";
                        errors.Add(err);
                        continue;
                    }
                    // Rounds the interval down to whole minutes by integer division; for example
                    // 150 becomes 120 and 59 becomes 0. Values from 0 to 86400 pass the range
                    // check first, so the result is never negative.
                    int set = 60 * (sip.IntervalBetweenCycles.Value / 60);
                    ip.IrrigationGroup.IntervalBetweenCycles = set;
                }

                // StartTime is seconds of day, read as UTC when the body's UTC flag is set.
                if (sip.StartTime != null)
                {
                    int startTimeSeconds = sip.StartTime.Value;
                    // In UTC mode the start time is converted to local seconds of day before the
                    // range check, so the check applies to local time.
                    if (data.UTC)
                    {
                        startTimeSeconds = FromUTC(startTimeSeconds).Value;
                    }
                    // The accepted range is 60 to 86340 seconds, that is 00:01 to 23:59. The
                    // message text says 0, but 0 is rejected.
                    if (startTimeSeconds < 60 || startTimeSeconds > 86340)
                    {
                        Errors err = new Errors();
                        err.id = ip.Id;
                        err.code = (int)ErrorCodes.InvalidStartTime;
                        err.error = "Invalid start time. Should be between 0 (00:00:00) and 86340 (23:59:00)";
                        errors.Add(err);
                        continue;
                    }

                    ip.IrrigationGroup.StartTime = startTimeSeconds;
                }

                // Depth becomes the preset WaterQuantity through the summed valve area. It also
                // supplies the default actual depth when ActualWaterQuantityByDepth is not given.
                if (sip.WaterQuantityByDepth != null)
                {                    
                    double depth = sip.WaterQuantityByDepth.Value;                    
                    double groundArea = 0;
                    foreach (IrrigationProgramValve prv in ip.IrrigationProgramValves)
                    {
                        if (prv.OutputType == (int)IccEntityType.DigitalOutput && mapValvess.ContainsKey(prv.OutputId))
                            groundArea += mapValvess[prv.OutputId].GroundArea;                        
                    }

                    if (groundArea <= 0)
                    {
                        Errors err = new Errors();
                        err.id = ip.Id;
                        err.code = (int)ErrorCodes.GroundAreaZero;
                        err.error = "Program's ground area is zero";
                        errors.Add(err);
                        continue;
                    }

                    // Water quantity is depth times the summed ground area of the digital-output
                    // valves. Under time basis it is then turned into seconds using ExpectedFlow
                    // per hour. For example, depth 2 over area 500 gives 1000, and at flow 2000
                    // per hour that is 1800 s.
                    double wq = depth * groundArea;

                    // IrrigationBasis 3 is volume and 1 is time. Any basis other than 3 is treated
                    // as time here and converted to seconds.
                    if (ip.IrrigationBasis != (byte)IrrigationProgram.IrrigationBasisTypes.Quantity)
                    {
                        if (ip.ExpectedFlow <= 0)
                        {
                            Errors err = new Errors();
                            err.id = ip.Id;
                            err.code = (int)ErrorCodes.ExpectedFlowZero;
                            err.error = "Program's expected flow is zero.";
                            errors.Add(err);
                            continue;
                        }
                        // This converts a volume into seconds at ExpectedFlow per hour: seconds =
                        // volume * 3600 / flow. Flow was already checked to be positive, so the
                        // division cannot be by zero.
                        wq = wq * 3600 / ip.ExpectedFlow;
                    }

                    // WaterQuantity holds litres under the Quantity basis and seconds under any
                    // other basis.
                    ip.WaterQuantity = wq;

                    // This scales the depth by UserFactor as a percentage before it is used as the
                    // default actual depth. For example, depth 10 with UserFactor 80 gives 8. The
                    // scaled depth does not affect WaterQuantity, which is set on the line above
                    // from the unscaled depth.
                    depth *= ip.UserFactor / 100.0;

                    // An explicit ActualWaterQuantityByDepth in the request takes precedence. Only
                    // a missing one is derived from the preset depth. Because the actual-by-depth
                    // block runs later, this derived value then sets ActualWaterQuantity.
                    if (sip.ActualWaterQuantityByDepth == null)
                        sip.ActualWaterQuantityByDepth = depth;
                }                

                if (sip.WaterQuantityByTime != null)                
                {
                    // The requested seconds are stored as seconds under the Time basis and as
                    // litres under the Quantity basis.
                    int wqSeconds = sip.WaterQuantityByTime.Value;

                    if (ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Quantity && ip.ExpectedFlow <= 0)
                    {
                        Errors err = new Errors();
                        err.id = ip.Id;
                        err.code = (int)ErrorCodes.CannotSetWaterByTime;
                        err.error = "Cannot set water by time. Program irrigate by volume and expected flow not specified";
                        errors.Add(err);
                        continue;
                    }

                    if (ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Quantity)
                    {
                        // Seconds are converted to litres at ExpectedFlow per hour. For example,
                        // 1800 s at 2000 L/h gives 1000 L.
                        double wqLiters = ((double)wqSeconds / 3600.0) * ip.ExpectedFlow;
                        ip.WaterQuantity = wqLiters;
                    }
                    // Under a basis that is neither Quantity nor Time, WaterQuantity is left
                    // unchanged, but the actual-time default is still derived below.
                    if(ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Time)
                    {
                        ip.WaterQuantity = wqSeconds;
                    }
                    // The actual quantity defaults to the preset scaled by UserFactor percent and
                    // truncated to whole seconds. For example, 1000 s with UserFactor 75 gives 750
                    // s. The later ActualWaterQuantityByTime block consumes this default, so that
                    // block must stay after this one.
                    if (sip.ActualWaterQuantityByTime == null)
                        sip.ActualWaterQuantityByTime = (int)(wqSeconds * ip.UserFactor / 100.0);
                }

                // When both WaterQuantityByTime and WaterQuantityByVolume are given, the volume
                // block runs later, so its value is the one kept.
                if (sip.WaterQuantityByVolume != null)
                { 
                    double wqLiters = sip.WaterQuantityByVolume.Value;

                    if (ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Time && ip.ExpectedFlow <= 0)
                    {
                        Errors err = new Errors();
                        err.id = ip.Id;
                        err.code = (int)ErrorCodes.CannotSetWaterByVolume;
                        err.error = "Cannot set water by volume. Program irrigate by time and expected flow not specified";
                        errors.Add(err);
                        continue;
                    }

                    if (ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Time)
                    {
                        // Litres are converted to seconds at ExpectedFlow per hour. For example,
                        // 500 L at 1000 L/h gives 1800 s.
                        double wqSeconds = wqLiters * 3600 / ip.ExpectedFlow;
                        ip.WaterQuantity = wqSeconds;
                    }
                    if (ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Quantity)
                    {
                        ip.WaterQuantity = wqLiters;
                    }

                    // The default actual volume is the preset volume scaled by UserFactor percent.
                    // For example, 2000 L with UserFactor 50 gives 1000 L.
                    if (sip.ActualWaterQuantityByVolume == null)
                        sip.ActualWaterQuantityByVolume = wqLiters * ip.UserFactor / 100.0;
                }


                // The actual-quantity blocks run in the order volume, time, depth, and each
                // overwrites ActualWaterQuantity. When several are present, the last one wins, so
                // depth takes priority over time, and time over volume.
                if (sip.ActualWaterQuantityByVolume != null)
                {
                    // This value may be the default derived from WaterQuantityByVolume above.
                    // Under the Time basis it is converted to seconds with ExpectedFlow, for
                    // example 500 L at 1000 L/h gives 1800 s.
                    double wqLiters = sip.ActualWaterQuantityByVolume.Value;

                    if (ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Time && ip.ExpectedFlow <= 0)
                    {
                        Errors err = new Errors();
                        err.id = ip.Id;
                        err.code = (int)ErrorCodes.CannotSetWaterByVolume;
                        err.error = "Cannot set actual water by volume. Program irrigate by time and expected flow not specified";
                        errors.Add(err);
                        continue;
                    }

                    if (ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Time)
                    {
                        double wqSeconds = wqLiters * 3600 / ip.ExpectedFlow;
                        ip.ActualWaterQuantity = wqSeconds;
                    }
                    if (ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Quantity)
                    {
                        ip.ActualWaterQuantity = wqLiters;
                    }
                }

                // This value may be the default derived from WaterQuantityByTime. Under the
                // Quantity basis it is converted to litres, for example 1800 s at 2000 L/h gives
                // 1000 L.
                if (sip.ActualWaterQuantityByTime != null)
                {
                    int wqSeconds = sip.ActualWaterQuantityByTime.Value;

                    if (ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Quantity && ip.ExpectedFlow <= 0)
                    {
                        Errors err = new Errors();
                        err.id = ip.Id;
                        err.code = (int)ErrorCodes.CannotSetWaterByTime;
                        err.error = "Cannot set actual water by time. Program irrigate by volume and expected flow not specified";
                        errors.Add(err);
                        continue;
                    }

                    if (ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Quantity)
                    {
                        double wqLiters = ((double)wqSeconds / 3600.0) * ip.ExpectedFlow;
                        ip.ActualWaterQuantity = wqLiters;
                    }
                    if (ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Time)
                    {
                        ip.ActualWaterQuantity = wqSeconds;
                    }
                }

                // No UserFactor is applied here; when the value was derived from
                // WaterQuantityByDepth, the depth was already scaled there. For example, depth 10,
                // UserFactor 80 and area 500 under the Quantity basis give WaterQuantity 5000 and
                // ActualWaterQuantity 4000.
                if (sip.ActualWaterQuantityByDepth != null)
                {
                    double depth = sip.ActualWaterQuantityByDepth.Value;
                    double groundArea = 0;
                    foreach (IrrigationProgramValve prv in ip.IrrigationProgramValves)
                    {
                        if (prv.OutputType == (int)IccEntityType.DigitalOutput && mapValvess.ContainsKey(prv.OutputId))
                            groundArea += mapValvess[prv.OutputId].GroundArea;
                    }

                    if (groundArea <= 0)
                    {
                        Errors err = new Errors();
                        err.id = ip.Id;
                        err.code = (int)ErrorCodes.GroundAreaZero;
                        err.error = "Program's ground area is zero";
                        errors.Add(err);
                        continue;
                    }

                    double wq = depth * groundArea;

                    if (ip.IrrigationBasis != (byte)IrrigationProgram.IrrigationBasisTypes.Quantity)
                    {
                        if (ip.ExpectedFlow <= 0)
                        {
                            Errors err = new Errors();
                            err.id = ip.Id;
                            err.code = (int)ErrorCodes.ExpectedFlowZero;
                            err.error = "Program's expected flow is zero.";
                            errors.Add(err);
                            continue;
                        }
                        wq = wq * 3600 / ip.ExpectedFlow;
                    }

                    ip.ActualWaterQuantity = wq;
                }

                // Post-fert water follows the program's basis. When both the time and volume
                // variants are given, the volume block runs later and its value is kept.
                if (sip.WaterQuantityPostFertByTime != null)
                {
                    int wqSeconds = sip.WaterQuantityPostFertByTime.Value;

                    if (ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Quantity && ip.ExpectedFlow <= 0)
                    {
                        Errors err = new Errors();
                        err.id = ip.Id;
                        err.code = (int)ErrorCodes.CannotSetPostFertWaterByTime;
                        err.error = "Cannot set water post fert by time. Program irrigate by volume and expected flow not specified";
                        errors.Add(err);
                        continue;
                    }

                    if (ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Quantity)
                    {
                        double wqLiters = ((double)wqSeconds / 3600.0) * ip.ExpectedFlow;
                        ip.PostFert = wqLiters;
                    }
                    if (ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Time)
                    {
                        ip.PostFert = wqSeconds;
                    }
                }

                // Litres are kept as they are under the Quantity basis and converted to seconds
                // with ExpectedFlow under the Time basis.
                if (sip.WaterQuantityPostFertByVolume != null)
                {
                    double wqLiters = sip.WaterQuantityPostFertByVolume.Value;

                    if (ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Time && ip.ExpectedFlow <= 0)
                    {
                        Errors err = new Errors();
                        err.id = ip.Id;
                        err.code = (int)ErrorCodes.CannotSetPostFertWaterByVolume;
                        err.error = "Cannot set water post fert by volume. Program irrigate by time and expected flow not specified";
                        errors.Add(err);
                        continue;
                    }

                    if (ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Time)
                    {
                        double wqSeconds = wqLiters * 3600 / ip.ExpectedFlow;
                        ip.PostFert = wqSeconds;
                    }
                    if (ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Quantity)
                    {
                        ip.PostFert = wqLiters;
                    }
                }

                //Handle fert preset
                List<ProgramFertSetPreset> fertData = null;

                // Ferts nested in the program preset take priority. FertsPreset entries for the
                // same program are used only when the nested list is null.
                if (sip.Ferts != null)
                    fertData = sip.Ferts;
                else if (mapFertData.ContainsKey(ip.Id))
                    fertData = mapFertData[ip.Id];

                // Each fert preset error skips only that fert entry, and the program's remaining
                // steps and save still run.
                if (fertData != null)
                {
                    foreach (var fert in fertData)
                    {
                        if (fert.FertPumpId <= 0)
                        {
                            Errors err = new Errors();
                            err.id = ip.Id;
                            err.code = (int)ErrorCodes.InvalidFertPumpId;
                            err.error = "Invalid Fert Pump Id";
                            errors.Add(err);
                            continue;
                        }

                        // Ferts are matched by FertPumpId, and only the first match is changed
                        // when a pump appears more than once.
                        IrrigationProgramFert prevIpf = ip.IrrigationProgramFerts.Where(fp => fp.FertPumpId == fert.FertPumpId).FirstOrDefault();
                        if (prevIpf == null)
                        {
                            Errors err = new Errors();
                            err.id = ip.Id;
                            err.code = (int)ErrorCodes.FertPumpNotInProgram;
                            err.error = "Fert Pump not Found in program";
                            errors.Add(err);
                            continue;
                        }


                        // FertQuantity is only set in the pump's own basis: by time needs
                        // FertBasis 1, and by volume needs FertBasis 3. A mismatch records an
                        // error and skips this fert entry only.
                        if (fert.FertQuantityByTime != null)
                        {
                            if (prevIpf.FertBasis != (byte)IrrigationProgramFertBL.FertilizationBases.Time)
                            {
                                Errors err = new Errors();
                                err.id = ip.Id;
                                err.code = (int)ErrorCodes.CannotSetFertByTime;
                                err.error = "Cannot set fert quantity by time. Fertilize by volume";
                                errors.Add(err);
                                continue;
                            }

                            // Under the time basis FertQuantity is stored as seconds.
                            prevIpf.FertQuantity = (double)fert.FertQuantityByTime.Value;                            
                        }

                        if (fert.FertQuantityByVolume != null)
                        {
                            if (prevIpf.FertBasis != (byte)IrrigationProgramFertBL.FertilizationBases.Liter)
                            {
                                Errors err = new Errors();
                                err.id = ip.Id;
                                err.code = (int)ErrorCodes.CannotSetFertByVolume;
                                err.error = "Cannot set fert quantity by volume. Fertilize by time";
                                errors.Add(err);
                                continue;
                            }

                            prevIpf.FertQuantity = fert.FertQuantityByVolume.Value;
                        }

                        // Pre-fert water follows the program's irrigation basis, not the fert's,
                        // and ExpectedFlow converts between them when needed. For example, 1800 s
                        // at 2000 L/h under the Quantity basis gives 1000 L.
                        if (fert.WaterBeforeFertQuantityByTime != null)
                        {
                            int wqSeconds = fert.WaterBeforeFertQuantityByTime.Value;

                            if (ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Quantity && ip.ExpectedFlow <= 0)
                            {
                                Errors err = new Errors();
                                err.id = ip.Id;
                                err.code = (int)ErrorCodes.CannotSetWaterBeforeFertByTime;
                                err.error = "Cannot set water before fert by time. Program irrigate by volume and expected flow not specified";
                                errors.Add(err);
                                continue;
                            }

                            if (ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Quantity)
                            {
                                double wqLiters = ((double)wqSeconds / 3600.0) * ip.ExpectedFlow;
                                prevIpf.PreFertWater = wqLiters;
                            }
                            if (ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Time)
                            {
                                prevIpf.PreFertWater = wqSeconds;
                            }
                        }

                        // When both pre-fert variants are given, this volume block runs later and
                        // its value is kept.
                        if (fert.WaterBeforeFertQuantityByVolume != null)
                        {
                            double wqLiters = fert.WaterBeforeFertQuantityByVolume.Value;

                            if (ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Time && ip.ExpectedFlow <= 0)
                            {
                                Errors err = new Errors();
                                err.id = ip.Id;
                                err.code = (int)ErrorCodes.CannotSetWaterBeforeFertByVolume;
                                err.error = "Cannot set water before fert by volume. Program irrigate by time and expected flow not specified";
                                errors.Add(err);
                                continue;
                            }

                            if (ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Time)
                            {
                                double wqSeconds = wqLiters * 3600 / ip.ExpectedFlow;
                                prevIpf.PreFertWater = wqSeconds;
                            }
                            if (ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Quantity)
                            {
                                prevIpf.PreFertWater = wqLiters;
                            }
                        }
                    }
                }

                // The litre unit from the cache is the source unit for every pulse conversion in
                // the final checks.
                Unit uLitre = SYTAREX.Application.CacheData.Cache.GetUnit((int)Unit.Units.Liter);

                // This is the final range check after all assignments. Each quantity is checked
                // only if it was actually modified in this request, so values already stored that
                // are out of range do not block other edits.
                if(ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Quantity)
                {
                    //verify if the water duration can be converted to pulses
                    //if meter is invalid
                    if (meterLookupData == null)
                    {
                        // Every Quantity-basis program without a usable main-line meter stops
                        // here, even when the request changed only days, cycles or start time, so
                        // none of its changes are saved.
                        Errors err = new Errors();
                        err.id = ip.Id;
                        err.code = (int)ErrorCodes.InvalidWaterMeter;
                        err.error = "Water meter is invalid";
                        errors.Add(err);
                        continue;
                    }

                    Unit uMeter = SYTAREX.Application.CacheData.Cache.GetUnit(meterLookupData.PulseUnit);
                    if (uMeter == null)
                    {
                        Errors err = new Errors();
                        err.id = ip.Id;
                        err.code = (int)ErrorCodes.InvalidWaterMeterPulseUnits;
                        err.error = "Water meter pulse unit is invalid";
                        errors.Add(err);
                        continue;
                    }

                    // The value is converted to meter pulses, which must fit 0 to 65535. The error
                    // reports that limit converted back into litres.
                    double wqPulses = UnitBL.Convert(uLitre, uMeter, ip.ActualWaterQuantity.GetValueOrDefault());
                    // When ActualWaterQuantity is null, GetValueOrDefault supplies 0, which is
                    // always in range. The check is applied only when the property was changed in
                    // this request.
                    if (((ModelBase)ip).ModifiedProperties.Contains(nameof(IrrigationProgram.ActualWaterQuantity)))
                    {
                        // The pulse range is tested only when ActualWaterQuantity was modified in
                        // this request.
                        if (wqPulses < 0 || wqPulses > 65535)
                        {
                            double upperBound = UnitBL.Convert(uMeter, uLitre, 65535);

                            Errors err = new Errors();
                            err.id = ip.Id;
                            err.code = (int)ErrorCodes.InvalidActualWaterQuantity;
                            err.error = String.Format("Cannot set water quantity. Allowed range is 0 ... {0} liters", upperBound);
                            errors.Add(err);
                            continue;
                        }
                    }

                    // PostFert is converted to pulses before the modified test, but the result
                    // only matters when PostFert was changed in this request.
                    wqPulses = UnitBL.Convert(uLitre, uMeter, ip.PostFert);
                    if (((ModelBase)ip).ModifiedProperties.Contains(nameof(IrrigationProgram.PostFert)))
                    {
                        if (wqPulses < 0 || wqPulses > 65535)
                        {
                            double upperBound = UnitBL.Convert(uMeter, uLitre, 65535);

                            Errors err = new Errors();
                            err.id = ip.Id;
                            err.code = (int)ErrorCodes.InvalidPostFertWaterQuantity;
                            err.error = String.Format("Cannot set post fert water quantity. Allowed range is 0 ... {0} liters", upperBound);
                            errors.Add(err);
                            continue;
                        }
                    }

                    // This loop records an error and keeps checking the other ferts without
                    // skipping the program. A program whose only problem is pre-fert water is
                    // therefore still saved.
                    foreach (var ipf in ip.IrrigationProgramFerts)
                    {
                        // Each fert's pre-fert water is converted with the main-line meter's pulse
                        // unit, since it is water and not fertiliser.
                        wqPulses = UnitBL.Convert(uLitre, uMeter, ipf.PreFertWater);
                        if (((ModelBase)ipf).ModifiedProperties.Contains(nameof(IrrigationProgramFert.PreFertWater)))
                        {
                            if (wqPulses < 0 || wqPulses > 65535)
                            {
                                double upperBound = UnitBL.Convert(uMeter, uLitre, 65535);

                                Errors err = new Errors();
                                err.id = ip.Id;
                                err.code = (int)ErrorCodes.InvalidPreFertQuantity;
                                err.error = String.Format("Cannot set water before fert quantity. Allowed range is 0 ... {0} liters", upperBound);
                                errors.Add(err);
                            }
                        }
                    }
                }
                else if(ip.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Time)
                { 
                    // Under the Time basis no meter is needed; only the duration caps are
                    // enforced.
                    if (((ModelBase)ip).ModifiedProperties.Contains(nameof(IrrigationProgram.ActualWaterQuantity)))
                    {
                        // Durations are capped at 3932100 seconds.
                        if (ip.ActualWaterQuantity > 3932100)
                        {
                            Errors err = new Errors();
                            err.id = ip.Id;
                            err.code = (int)ErrorCodes.InvalidActualWaterQuantity;
                            err.error = String.Format("Cannot set water duration. Allowed range is 0 ... {0} seconds", 3932100);
                            errors.Add(err);
                            continue;
                        }
                    }

                    if (((ModelBase)ip).ModifiedProperties.Contains(nameof(IrrigationProgram.PostFert)))
                    {
                        // A modified PostFert above the cap skips the program and its save.
                        if (ip.PostFert > 3932100)
                        {
                            Errors err = new Errors();
                            err.id = ip.Id;
                            err.code = (int)ErrorCodes.InvalidPostFertWaterQuantity;
                            err.error = String.Format("Cannot set post water duration. Allowed range is 0 ... {0} seconds", 3932100);
                            errors.Add(err);
                            continue;
                        }
                    }

                    foreach (var ipf in ip.IrrigationProgramFerts)
                    {
                        if (((ModelBase)ipf).ModifiedProperties.Contains(nameof(IrrigationProgramFert.PreFertWater)))
                        { 
                            // Pre-fert duration is limited to 65535 s only while the program's
                            // actual water quantity is under 14400. Otherwise only a negative
                            // value is rejected here.
                            if (ipf.PreFertWater < 0 || ( ip.ActualWaterQuantity < 14400 && ipf.PreFertWater > 65535))
                            {
                                Errors err = new Errors();
                                err.id = ip.Id;
                                err.code = (int)ErrorCodes.InvalidPreFertQuantity;
                                err.error = "Cannot set water before fert duration. Allowed range is 0 ... 65535 seconds";
                                errors.Add(err);
                            }
                        }
                    }
                }

                // Fert quantity is checked against the fert pump's own meter, not the main line
                // meter. That is why meterLookupData is reset and looked up again for each fert.
                // Errors found here do not prevent the save.
                foreach (var ipf in ip.IrrigationProgramFerts)
                {
                    // Only ferts whose FertQuantity changed in this request are checked.
                    if (((ModelBase)ipf).ModifiedProperties.Contains(nameof(IrrigationProgramFert.FertQuantity)))
                    {
                        meterLookupData = null;
                        if (mapFertPumps.ContainsKey(ipf.FertPumpId))
                        {
                            FertPumpLookupData flookup = mapFertPumps[ipf.FertPumpId];
                            if (flookup.MeterID > 0 && mapMeters.ContainsKey(flookup.MeterID))
                                meterLookupData = mapMeters[flookup.MeterID];
                        }

                        if (ipf.FertBasis == (byte)IrrigationProgramFertBL.FertilizationBases.Liter)
                        {
                            if (meterLookupData == null)
                            {
                                Errors err = new Errors();
                                err.id = ip.Id;
                                err.code = (int)ErrorCodes.InvalidFertMeter;
                                err.error = "Cannot set fert quantity. Fert's meter pulse unit is invalid";
                                errors.Add(err);
                            }
                            else
                            {
                                Unit uMeter = SYTAREX.Application.CacheData.Cache.GetUnit(meterLookupData.PulseUnit);
                                if (uMeter == null)
                                {
                                    Errors err = new Errors();
                                    err.id = ip.Id;
                                    err.code = (int)ErrorCodes.InvalidFertMeterPulseUnit;
                                    err.error = "Cannot set fert quantity. Fert's meter pulse unit is invalid";
                                    errors.Add(err);
                                }
                                else
                                {
                                    double wqPulses = UnitBL.Convert(uLitre, uMeter, ipf.FertQuantity);
                                    if (wqPulses < 0 || wqPulses > 65535)
                                    {
                                        double upperBound = UnitBL.Convert(uMeter, uLitre, 65535);

                                        Errors err = new Errors();
                                        err.id = ip.Id;
                                        // Fert quantity errors carry the InvalidPreFertQuantity
                                        // code, and the message text tells them apart from
                                        // pre-fert errors.
                                        err.code = (int)ErrorCodes.InvalidPreFertQuantity;
                                        err.error = String.Format("Cannot set fert quantity. Allowed range is 0 ... {0} liters", upperBound);
                                        errors.Add(err);
                                    }
                                }
                            }
                        }
                        else if (ipf.FertBasis == (byte)IrrigationProgramFertBL.FertilizationBases.Time)
                        {
                            if (ipf.FertQuantity > 3932100)
                            {
                                Errors err = new Errors();
                                err.id = ip.Id;
                                err.code = (int)ErrorCodes.InvalidPreFertQuantity;
                                err.error = String.Format("Cannot set fert duration. Allowed range is 0 ... {0} seconds", 3932100);
                                errors.Add(err);
                            }
                        }
                    }
                }

                // The program is saved only if the program, its group, or one of its ferts has a
                // tracking state other than Unchanged. Any earlier continue skips this, so those
                // changes are not saved.
                if (((ModelBase)ip).TrackingState != TrackableEntities.TrackingState.Unchanged
                    || ((ModelBase)ip.IrrigationGroup).TrackingState != TrackableEntities.TrackingState.Unchanged)
                    updateIrrigationProgram = true;
                else if (ip.IrrigationProgramFerts != null)
                {
                    foreach (IrrigationProgramFert ipf in ip.IrrigationProgramFerts)
                    {
                        if (((ModelBase)ipf).TrackingState != TrackableEntities.TrackingState.Unchanged)
                        {
                            updateIrrigationProgram = true;
                            break;
                        }
                    }
                }

                if (updateIrrigationProgram)
                {
                    // Each program is saved on its own. A failure returns 500 at once: earlier
                    // programs stay saved, and the collected errors are not returned.
                    await progSal.Save(ip);
                    if (progSal.ErrorCode != SytarexServerErrorCodes.NoError)
                        return InternalServerError(new ApplicationException(progSal.ErrorMessage));
                }
            }
                       
            // Returns every collected error with status 200, including errors for changes that
            // were still saved.
            return Ok(errors);
        }

        /// <summary>
        /// Returns null only for a null input. DateTime.Today has Kind Local, so ToUniversalTime
        /// applies the offset in effect at today's local midnight.
        /// </summary>
        private int? GetUTC(int? time)
        {
            if (time == null)
                return null;

            // Converts local seconds of day to UTC seconds of day using today's offset. The result
            // wraps within the day: for example, 3600 local at UTC+2 gives 82800.
            DateTime dateTime = DateTime.Today.ToUniversalTime();

            dateTime = dateTime.AddSeconds(time.Value);

            return (dateTime.Hour * 3600) + (dateTime.Minute * 60) + dateTime.Second;

        }

        /// <summary>
        /// A value of Kind Utc comes back unchanged, and Local or Unspecified values are treated as
        /// local time and shifted to UTC.
        /// </summary>
        private DateTime? GetUTC(DateTime? dateTime)
        {
            if (dateTime == null)
                return null;

            return dateTime.Value.ToUniversalTime();
        }

        /// <summary>
        /// Example at UTC+2: 3600 UTC gives 10800 local, and 82800 UTC gives 3600, because the
        /// local clock has passed midnight.
        /// </summary>
        private int? FromUTC(int? time)
        {
            if (time == null)
                return null;

            // Seconds of day are read as UTC for today's UTC date, then shifted to local time and
            // reduced to seconds of day.
            DateTime dateTime = DateTime.UtcNow.Date;

            dateTime = dateTime.AddSeconds(time.Value);

            dateTime = dateTime.ToLocalTime();

            return (dateTime.Hour * 3600) + (dateTime.Minute * 60) + dateTime.Second;
        }

        private DateTime FromUTC(DateTime dateTime)
        {            
            // The wall-clock fields are reinterpreted as UTC, whatever the original Kind was.
            // Milliseconds are dropped.
            dateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, DateTimeKind.Utc);
            // The result has Kind Local.
            dateTime = dateTime.ToLocalTime();
            return dateTime;
        }

        /// <summary>
        /// Response values for the interval type. GetPrograms maps the stored IntervalType 1 to
        /// StartToStart and every other stored value to EndToEnd.
        /// </summary>
        public enum IntervalBetweenCyclesTypes
        { 
            StartToStart = 1,
            EndToEnd = 2
        }

        /// <summary>
        /// Response values for the fert type. A stored FertType of 1 becomes Absolute and anything
        /// else Proportional.
        /// </summary>
        public enum FertTypes
        { 
            Absolute = 1,
            Proportional = 2
        }

        /// <summary>
        /// API-facing basis, numbered apart from the stored IrrigationBasisTypes, so GetPrograms
        /// translates the stored value instead of casting it.
        /// </summary>
        public enum IrrigationBasis
        {
            Volume = 1,            
            Time = 2
        }

        /// <summary>
        /// Used both in the GetPrograms response and as DaysIntervalType in preset requests. Preset
        /// requests reject integers other than these two.
        /// </summary>
        public enum IrrigationDaysTypes
        {
            DaysInterval = 1,
            DaysOfWeeks = 2
        }
        
        /// <summary>
        /// Body of UpdateProgramsPresetData. The UTC flag affects StartTime only.
        /// </summary>
        public class ProgramsSetPreset
        {
            public bool UTC { get; set; }
            public List<ProgramPreset> ProgramsPreset { get; set; }
            public List<ProgramFertSetPreset> FertsPreset { get; set; }
        }


        /// <summary>
        /// Every field is nullable, and null leaves the stored value unchanged. The ByTime,
        /// ByVolume and ByDepth variants are alternative ways to give one stored quantity,
        /// converted to the program's basis with ExpectedFlow or ground area.
        /// </summary>
        public class ProgramPreset
        {
            public int ProgramId { get; set; }

            /// <summary>
            /// When left null, each actual quantity defaults from the matching preset quantity in
            /// the same request, scaled by the program's UserFactor.
            /// </summary>
            public Nullable<int> ActualWaterQuantityByTime { get; set; }
            public Nullable<double> ActualWaterQuantityByVolume { get; set; }
            public Nullable<double> ActualWaterQuantityByDepth { get; set; }

            public Nullable<int> WaterQuantityByTime { get; set; }
            public Nullable<double> WaterQuantityByVolume { get; set; }
            public Nullable<double> WaterQuantityByDepth { get; set; }
            
            public Nullable<int> WaterQuantityPostFertByTime { get; set; }
            public Nullable<double> WaterQuantityPostFertByVolume { get; set; }

            public Nullable<IrrigationDaysTypes> DaysIntervalType { get; set; }
            public Nullable<int> DaysInterval { get; set; }
            public Nullable<int> IrrigationDaysOfWeek { get; set; }
            
            /// <summary>
            /// Seconds of day; only 60 through 86340 are accepted after any UTC conversion.
            /// </summary>
            public Nullable<int> StartTime { get; set; }
            public Nullable<int> Cycles { get; set; }
            /// <summary>
            /// Seconds from 0 through 86400, stored rounded down to whole minutes.
            /// </summary>
            public Nullable<int> IntervalBetweenCycles { get; set; }
            
            /// <summary>
            /// Nested fert presets; when not null, they replace any top-level FertsPreset entries
            /// for this program.
            /// </summary>
            public List<ProgramFertSetPreset> Ferts { get; set; }
        }

        //ProgramsPreset
        public class ProgramFertSetPreset
        {
            /// <summary>
            /// FertPumpId picks the fert entry inside the program. ProgramId is read only for
            /// top-level FertsPreset entries, and nested entries are applied to their parent
            /// program whatever it holds.
            /// </summary>
            public int FertPumpId { get; set; }
            public int ProgramId { get; set; }
            /// <summary>
            /// Only the variant matching the fert's own basis is accepted, and the other one
            /// records an error for that fert.
            /// </summary>
            public Nullable<int> FertQuantityByTime { get; set; }
            public Nullable<double> FertQuantityByVolume { get; set; }
            /// <summary>
            /// Pre-fert water is given by time or volume and converted to the program's irrigation
            /// basis.
            /// </summary>
            public Nullable<int> WaterBeforeFertQuantityByTime { get; set; }
            public Nullable<double> WaterBeforeFertQuantityByVolume { get; set; }
        }

        public class ProgramDataDepth
        {
            /// <summary>
            /// id is a valve id, not a program id, and zero means absent.
            /// </summary>
            public int id { get; set; }
            public int programId { get; set; }
            /// <summary>
            /// The depth is multiplied by the program's total digital-output valve ground area to
            /// get a volume.
            /// </summary>
            public double depth { get; set; }
            /// <summary>
            /// Local seconds of day with no UTC option; 0 or any value outside 1 to 86399 keeps the
            /// group's start time.
            /// </summary>
            public int startTime { get; set; }
            /// <summary>
            /// Accepted only from 1 to 98; otherwise the group's cycle count stays, and interval is
            /// ignored along with it.
            /// </summary>
            public int cycles { get; set; }
            public int interval { get; set; }            
        }
    }    
}
