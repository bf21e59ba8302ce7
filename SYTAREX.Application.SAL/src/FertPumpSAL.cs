/*
 * Wraps the remote fertilizer-pump service in async client methods that each obtain an
 * IFertPumpService from ServiceHelper, fill a FertPumpRequest (or an event, command-answer or
 * reject request), and pass one service call to the inherited ExecuteAsync. Most read paths then
 * run Uncompress, which turns the response's ZipData entries into typed properties, before reading
 * a single result property and returning null when that property or the response is missing. Full
 * pump queries with lookup data also go through LoadFromResponse, which copies the response's side
 * lookups into this instance's properties for later use. The Sync variants block on the async ones
 * through Task.Run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Domain.DataClass;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using LookupData = SYTAREX.Application.LookupData;

namespace SYTAREX.Application
{

    /// <summary>
    /// Client-side access layer for fertilizer pumps. Apart from the lookup properties that
    /// LoadFromResponse fills, each method builds a fresh request and keeps no state between calls.
    /// </summary>
    public class FertPumpSAL: CommonSAL<IFertPumpService>
    {
        /// <summary>
        /// Holds the group headers from the last response passed to LoadFromResponse. Only that
        /// method sets it, so it stays null until a full query such as GetFromFieldUnit has
        /// completed.
        /// </summary>
        public List<GroupHeader> SubSystemGroups { get; private set; }

        #region find section
        /// <summary>
        /// Sends an empty request, with no id, field unit, domain or filter set, and returns the
        /// FertPumps list unchanged. Unlike GetFromFieldUnit, it leaves the lookup properties of
        /// this instance untouched.
        /// </summary>
        public async Task<List<FertPump>> GetAll()
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>();

            FertPumpRequest request = new FertPumpRequest();

            FertPumpResponse response = null;
                        // Uncompress has to run before FertPumps is read, because fields sent
                        // compressed in ZipData only reach their typed properties in that step.
                        response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);

            // A missing response or a missing FertPumps list both become null. An empty list is
            // returned as it is, so callers must tell "no pumps" apart from "no answer".
            if (response == null || response.FertPumps == null)
                return null;

            return response.FertPumps;
        }

        /// <summary>
        /// These lookup lists, Project and FieldUnitsInUploadDownload are shared state overwritten
        /// by every LoadFromResponse call. The result of the last full query to finish wins, and a
        /// response that lacks a list sets the property to null.
        /// </summary>
        public List<DigitalOutputLookupData> DOsLookup { get; set; }
        public List<FertFarmLookupData> FertFarmsLookup { get; set; }
        public List<MeterLookupData> Meter_Lookup { get; set; }
        public List<SensorLookupData> AO_Lookup { get; set; }
        public List<FertTankLookupData> FertTanks { get; set; }
        public Project Project { get; set; }
        public List<IntBoolData> FieldUnitsInUploadDownload { get; set; }
        /// <summary>
        /// Fetches every pump of one field unit, with optional grouping, filter and sort ids passed
        /// through unchanged. The two include flags decide whether the response carries lookup and
        /// project data, which LoadFromResponse then stores on this instance.
        /// </summary>
        public async Task<List<FertPump>> GetFromFieldUnit(int fieldUnitID, bool includeLookupElements,
            bool includeProject, IccEntityType groupBy = IccEntityType.None, List<int> filters = null,
            List<int> sortFields = null)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>();

            // The braces after the constructor form an ordinary block, not an object initializer,
            // so the assignments simply run right after construction.
            FertPumpRequest request = new FertPumpRequest();
            {
                request.SelectFieldUnitId = fieldUnitID;
                request.IncludeProjectData = includeProject;
                request.IncludeLooupElements = includeLookupElements;
                request.GroupBy = groupBy;
                request.Filters = filters;
                request.SortFields = sortFields;
            }

            FertPumpResponse response = null;
                        response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.FertPumps == null)
                return null;

            // Returns the same FertPumps list as the other queries, but also refreshes DOsLookup,
            // Meter_Lookup, AO_Lookup, FertFarmsLookup, FertTanks, FertType_Lookup, Project,
            // FieldUnitsInUploadDownload and SubSystemGroups as a side effect.
            return LoadFromResponse(response);
        }

        /// <summary>
        /// Blocking form of Get for callers that cannot await. It returns null in the same cases as
        /// Get, and a failure surfaces from Wait wrapped in an AggregateException.
        /// </summary>
        public FertPump GetSync(int id)
        {
            FertPump fertPump = null;
            // Task.Run runs the async method on a thread-pool thread, so its continuations do not
            // need the caller's synchronization context while the caller is blocked in Wait.
            Task.Run(
                    async () =>
                    {
                        fertPump = await Get(id);
                    }
                )
                .Wait();

            return fertPump;
        }

        /// <summary>
        /// Asks only for lookup entries of pumps tied to the given tank id, and reads
        /// LookupDataList rather than FertPumps.
        /// </summary>
        public async Task<List<FertPumpLookupData>> GetLookupByTankId(int id)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>();

            FertPumpRequest request = new FertPumpRequest();
            {
                request.JustLookup = true;
                request.SelectByTankId = id;
            }

            FertPumpResponse response = null;
                        response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.LookupDataList == null)
                return null;

            return response.LookupDataList;
        }

        /// <summary>
        /// Loads one pump by its id, with no lookup or project data and without touching the
        /// instance lookup properties.
        /// </summary>
        public async Task<FertPump> Get(int id)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>();

            FertPumpRequest request = new FertPumpRequest();
            request.Id = id;

            FertPumpResponse response = null;
                        response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            // The result counts only when exactly one pump comes back. A list of zero or of two
            // pumps both yield null, the same as a failed call.
            if (response == null || response.FertPumps == null || response.FertPumps.Count != 1)
                return null;

            return response.FertPumps[0];
        }

        /// <summary>
        /// Blocking wrapper that calls GetLookup with the field unit alone, so the domain id sent
        /// is the default 0.
        /// </summary>
        public List<FertPumpLookupData> GetLookupSync(int fieldUnitId)
        {
            List<FertPumpLookupData> data = null;
            Task.Run(
                async () =>
                {
                    data =await GetLookup(fieldUnitId);
                }
            ).Wait();
            return data;
        }
        /// <summary>
        /// Lookup list for a field unit. The domain id is always written to the request, so leaving
        /// it out sends 0 rather than leaving SelectDomainId unset.
        /// </summary>
        public async Task<List<FertPumpLookupData>> GetLookup(int fieldUnitId, int domainId = 0)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>();

            FertPumpRequest request = new FertPumpRequest();
            request.JustLookup = true;
            request.SelectFieldUnitId = fieldUnitId;
            request.SelectDomainId = domainId;
            FertPumpResponse response = null;
                        response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;

            return response.LookupDataList;
        }

        /// <summary>
        /// Lookup entries for an explicit list of pump ids. The list is passed to the request as
        /// given, with no check for null, empty input or duplicates.
        /// </summary>
        public async Task<List<FertPumpLookupData>> GetLookup(List<int> fertPumpIds)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>();

            FertPumpRequest request = new FertPumpRequest();
            request.JustLookup = true;
            request.SelectByIds = fertPumpIds;

            FertPumpResponse response = null;
                        response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;

            return response.LookupDataList;
        }

        /// <summary>
        /// Asks which pumps are used by entities of the given type. JustLookup is not set here, yet
        /// the answer is still read from LookupDataList.
        /// </summary>
        public async Task<List<FertPumpLookupData>> GetUsedBy(IccEntityType entityType)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>();

            FertPumpRequest request = new FertPumpRequest();
            {
                request.JustUsingByEntityType = entityType;
            }

            FertPumpResponse response = null;
                        response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;

            return response.LookupDataList;
        }

        /// <summary>
        /// Builds the same lookup request as GetLookup, except that SelectDomainId keeps whatever
        /// value a new FertPumpRequest starts with.
        /// </summary>
        public async Task<List<FertPumpLookupData>> GetLookupByFieldUnit(int fieldUnitID)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>();

            FertPumpRequest request = new FertPumpRequest();
            request.JustLookup = true;
            request.SelectFieldUnitId = fieldUnitID;

            FertPumpResponse response = null;
                        response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;

            return response.LookupDataList;
        }

        /// <summary>
        /// Lookup entries for pumps that use the given fertilizer farm, selected through
        /// UsingFertFarmID.
        /// </summary>
        public async Task<List<FertPumpLookupData>> GetUsingFertFarm(int fertFarmID)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>();

            FertPumpRequest request = new FertPumpRequest();

            {
                request.JustLookup = true;
                request.UsingFertFarmID = fertFarmID;
            }

            FertPumpResponse response = null;
                        response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;

            return response.LookupDataList;
        }

        /// <summary>
        /// Requests only the name and access validation list, for example to check new pump names,
        /// and returns null when that list is absent.
        /// </summary>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>();

            FertPumpRequest request = new FertPumpRequest();
            request.JustValidationList = true;

            FertPumpResponse response = null;
                        response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.ValidationList == null)
                return null;

            return response.ValidationList;
        }

        /// <summary>
        /// Blocking wrapper over ResetAlarmFertPump. It returns nothing, and errors reach the
        /// caller through Wait.
        /// </summary>
        public void ResetAlarmFertPumpSync(int fertPumpId)
        {
            Task.Run(
                    async () =>
                    {
                        await ResetAlarmFertPump(fertPumpId);
                    }
                )
                .Wait();
        }

        /// <summary>
        /// Clears the alarm of one pump through ClearAlarm with only Id set. ResetAlarm and
        /// ResetAlarmAllFertPump send the same call, keyed by an id list or by a field unit.
        /// </summary>
        public async Task ResetAlarmFertPump(int fertPumpId)
        {
            // Unlike the query methods, the alarm, stop, pause and resume commands pass the
            // inherited Source to GetService.
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>(Source);

            FertPumpRequest request = new FertPumpRequest();
            request.Id = fertPumpId;

            await ExecuteAsync(service, s => s.ClearAlarm(request));
        }

        #endregion

        #region save section

        /// <summary>
        /// Ordinary save, meaning not an update that comes from the field. It is the same as
        /// calling Save(fertPump, false).
        /// </summary>
        public async Task<FertPump> Save(FertPump fertPump)
        {
            return await Save(fertPump, false);
        }

        public async Task<FertPump> Save(FertPump fertPump, bool saveFromField)
        {
            // A null pump throws before any service is resolved or contacted.
            if (fertPump == null)
                throw new ArgumentNullException("fertPump");

            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>();

            FertPumpRequest request = new FertPumpRequest();
            request.UpdateFromField = saveFromField;
            // A single pump is sent as a one-element DataList, so the service has one update path
            // for both the single and the list overloads.
            request.DataList = new List<FertPump> {fertPump};

            FertPumpResponse response = null;
                        response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            // Success means the service echoed back exactly one pump. That stored copy is returned
            // instead of the argument, so any values the server sets come back to the caller.
            if (response == null || response.FertPumps == null || response.FertPumps.Count != 1)
                return null;

            return response.FertPumps[0];
        }

        public async Task<List<FertPump>> Save(List<FertPump> fertPumps)
        {
            return await Save(fertPumps, false);
        }

        /// <summary>
        /// Saves a batch in one Update call. Null throws, while an empty list is sent to the
        /// service as it is.
        /// </summary>
        public async Task<List<FertPump>> Save(List<FertPump> fertPumps, bool saveFromField)
        {
            if (fertPumps == null)
                throw new ArgumentNullException("fertPumps");

            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>();

            FertPumpRequest request = new FertPumpRequest();
            request.UpdateFromField = saveFromField;
            request.DataList = fertPumps;

            FertPumpResponse response = null;
                        response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            // The returned list comes from the server. Nothing here checks that its length or
            // order matches the input list.
            if (response == null || response.FertPumps == null)
                return null;

            return response.FertPumps;
        }

        /// <summary>
        /// Marks the update as coming from the field by setting UpdateFromField to true.
        /// </summary>
        public async Task<FertPump> SaveFromField(FertPump fertPump)
        {
            return await Save(fertPump, true);
        }

        #endregion

        #region Sample section

        /// <summary>
        /// Blocking wrapper over Sample for a single field unit. It returns false when the
        /// inherited ErrorCode shows a failure, and the result stays false if the task never
        /// assigns it.
        /// </summary>
        public bool SampleSync(int fieldUnitId, bool cosOnly = true)
        {

            var result = false;
            Task.Run(
                    async () =>
                    {
                        result = await Sample(fieldUnitId, cosOnly);

                    }
                )
                .Wait();
            return result;

        }

        /// <summary>
        /// Asks the service to sample a field unit. cosOnly goes into SampleWithCOS and defaults to
        /// true.
        /// </summary>
        public async Task<bool> Sample(int fieldUnitId, bool cosOnly = true)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>();

            FertPumpRequest request = new FertPumpRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.SampleWithCOS = cosOnly;

            // The Sample response is uncompressed but then thrown away, so only the outcome of the
            // call matters here.
            Uncompress(await ExecuteAsync(service, s => s.Sample(request)));
            // Success is read from the inherited ErrorCode after the call, not from the response.
            // This depends on ExecuteAsync updating ErrorCode for this call.
            return ErrorCode == SytarexServerErrorCodes.NoError;
        }

        /// <summary>
        /// Same sample request narrowed to a domain as well. Despite its plural name, fieldUnitIds
        /// holds one field unit id, and the call reports no result.
        /// </summary>
        public async Task Sample(int fieldUnitIds, int domainId, bool cosOnly = true)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>();

            FertPumpRequest request = new FertPumpRequest();
            request.SelectFieldUnitId = fieldUnitIds;
            request.SelectDomainId = domainId;
            request.SampleWithCOS = cosOnly;
            await ExecuteAsync(service, s => s.Sample(request));
        }

        /// <summary>
        /// Samples several field units in one request through SelectFieldUnitIds, and reports no
        /// result.
        /// </summary>
        public async Task Sample(List<int> fieldUnitIds, bool cosOnly = true)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>();

            FertPumpRequest request = new FertPumpRequest();
            request.SelectFieldUnitIds = fieldUnitIds;
            request.SampleWithCOS = cosOnly;
            await ExecuteAsync(service, s => s.Sample(request));
        }
        #endregion

        /// <summary>
        /// Requests only the internal numbers in use on a field unit, which come back in FieldList.
        /// </summary>
        public async Task<List<IntValidationList>> GetInternalNumbers(int fieldUnitId)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>();

            FertPumpRequest request = new FertPumpRequest();
            {
                request.SelectFieldUnitId = fieldUnitId;
                request.JustInternalNumber = true;
            }

            FertPumpResponse response = null;
                        response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.FieldList == null)
                return null;

            return response.FieldList;
        }

        /// <summary>
        /// Reports an in-use change event for a pump at the given time, and returns whatever domain
        /// data the service's HandleEvent yields.
        /// </summary>
        public async Task<EntityDomainData> HandleEvent(FertPump.FertPumpEvent fertPumpEvent, int id, bool isInUse, DateTime eventTime)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>();

            FertPumpEventRequest request = new FertPumpEventRequest();
            request.Id = id;
            request.IsInUse = isInUse;
            request.EventType = fertPumpEvent;
            request.Time = eventTime;

            return await ExecuteAsync(service, s => s.HandleEvent(request));
        }

        /// <summary>
        /// Same event call as the overload above, but it carries a program id instead of the in-use
        /// flag. Which property is set depends on the overload chosen.
        /// </summary>
        public async Task<EntityDomainData> HandleEvent(FertPump.FertPumpEvent fertPumpEvent, int id, int programId, DateTime eventTime)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>();

            FertPumpEventRequest request = new FertPumpEventRequest();
            request.Id = id;
            request.ProgramId = programId;
            request.EventType = fertPumpEvent;
            request.Time = eventTime;

            return await ExecuteAsync(service, s => s.HandleEvent(request));
        }

        #region extra methods
        /// <summary>
        /// Domain-wide form of GetFromFieldUnit. The same grouping, filter, sort and include
        /// options apply, and its results also replace the instance lookup properties.
        /// </summary>
        public async Task<List<FertPump>> GetFromDomain(int domainID, bool includeLookupData, bool includeProject,
            IccEntityType groupBy = IccEntityType.None, List<int> filters = null, List<int> sortFields = null)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>();

            FertPumpRequest request = new FertPumpRequest();
            {
                request.SelectDomainId = domainID;
                request.IncludeLooupElements = includeLookupData;
                request.IncludeProjectData = includeProject;
                request.GroupBy = groupBy;
                request.Filters = filters;
                request.SortFields = sortFields;
            }

            FertPumpResponse response = null;
                        response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.FertPumps == null)
                return null;

            return LoadFromResponse(response);
        }

        /// <summary>
        /// Loads full pumps for the given ids. The include flags decide which side data
        /// LoadFromResponse can store.
        /// </summary>
        public async Task<List<FertPump>> GetByIds(List<int> ids, bool includeLookupData, bool includeProject)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>();

            FertPumpRequest request = new FertPumpRequest();
            {
                request.SelectByIds = ids;
                request.IncludeLooupElements = includeLookupData;
                request.IncludeProjectData = includeProject;
            }

            FertPumpResponse response = null;
                        response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.FertPumps == null)
                return null;

            return LoadFromResponse(response);
        }

        /// <summary>
        /// Batch field save. The saved list returned by Save is discarded, so callers cannot see
        /// what the server stored.
        /// </summary>
        public async Task SaveFromField(List<FertPump> fertPumpsList)
        {
            await Save(fertPumpsList, true);
        }

        /// <summary>
        /// Public, so any caller holding a response can load its lookups into this instance. It
        /// expects a non-null response, because the first line dereferences it.
        /// </summary>
        public List<FertPump> LoadFromResponse(FertPumpResponse response)
        {
            // Each property is assigned even when the response field is null, which clears data
            // left over from an earlier query.
            DOsLookup = response.DO_Lookup;
            Meter_Lookup = response.Meter_Lookup;
            AO_Lookup = response.AO_Lookup;
            FertFarmsLookup = response.FertFarmsLookup;
            Project = response.Project;
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            SubSystemGroups = response.GroupsHeaders;
            FertTanks = response.FertTanks_Lookup;
            FertType_Lookup = response.FertTypes_Lookup;
            return response.FertPumps;
        }

        /// <summary>
        /// Forwards a field unit's answer byte to a pump command, and returns the list of domain
        /// data from the service.
        /// </summary>
        public async Task<List<EntityDomainData>> HandleCommandAnswer(FertPump.FertPumpCommand command, byte answer, int fieldUnitId, int fertPumpId)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>();

            FertPumpCommandAnswerRequest request = new FertPumpCommandAnswerRequest();
            request.Id = fertPumpId;
            request.FieldUnitId = fieldUnitId;
            // The command enum is sent as its int value, so the service receives the numeric
            // member and not its name.
            request.CommandType = (int)command;
            request.Answer = answer;

            return await ExecuteAsync(service, s => s.HandleCommandAnswer(request));
        }

        /// <summary>
        /// Reports that a pump rejected something. The type of rejection is given by
        /// fertPumpReject, and data is its raw payload.
        /// </summary>
        public async Task HandleReject(FertPump.FertPumpReject fertPumpReject, int id, uint data)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>();

            FertPumpRejectRequest request = new FertPumpRejectRequest();
            request.Id = id;
            // The uint is reinterpreted as int. In the default unchecked context, values above
            // int.MaxValue wrap to negative numbers, so 0xFFFFFFFF arrives as -1.
            request.Data = (int)data;
            request.RejectType = fertPumpReject;

            await ExecuteAsync(service, s => s.HandleReject(request));
        }

        /// <summary>
        /// Stopping is sent as a pause through PauseFertPump with no real end time.
        /// </summary>
        public async Task<FertPump> StopFertPump(int fertPumpId)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>(Source);

            FertPumpRequest request = new FertPumpRequest();
            request.Id = fertPumpId;
            // DateTime.MaxValue as the end time makes the pause open-ended. It lasts until
            // ResumeFertPump or a later pause changes it.
            request.OperationEndTime = DateTime.MaxValue;

            FertPumpResponse response = null;
                        response = await ExecuteAsync(service, s => s.PauseFertPump(request));
            // FertPumps is read straight from the response. The first pump is returned, or null
            // when the response or list is missing or the list is empty.
            return response == null || response.FertPumps == null ? null : response.FertPumps.FirstOrDefault();
        }

        /// <summary>
        /// Pauses one pump until the given time. Apart from the end time, this builds the same
        /// request as StopFertPump.
        /// </summary>
        public async Task<FertPump> PauseFertPump(int fertPumpId, DateTime until)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>(Source);

            FertPumpRequest request = new FertPumpRequest();
            request.Id = fertPumpId;
            request.OperationEndTime = until;

            FertPumpResponse response = null;
                        response = await ExecuteAsync(service, s => s.PauseFertPump(request));

            return response == null || response.FertPumps == null ? null : response.FertPumps.FirstOrDefault();
        }

        /// <summary>
        /// Resumes a paused or stopped pump with only Id set, and returns the boolean that the
        /// service's ResumeFertPump yields.
        /// </summary>
        public async Task<bool> ResumeFertPump(int fertPumpId)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>(Source);

            FertPumpRequest request = new FertPumpRequest();
            request.Id = fertPumpId;

            return await ExecuteAsync(service, s => s.ResumeFertPump(request));
        }

        /// <summary>
        /// Here Id holds the main-line id, not a pump id. Lookup elements are always requested, so
        /// the result also refreshes the instance lookups through LoadFromResponse.
        /// </summary>
        public async Task<List<FertPump>> GetByMainLine(int mainLineId)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>();

            FertPumpRequest request = new FertPumpRequest();
            request.Id = mainLineId;
            request.IncludeLooupElements = true;

            FertPumpResponse response = null;
                        response = await ExecuteAsync(service, s => s.GetFertPumpsForMainLine(request));
            Uncompress(response);
            if (response == null || response.FertPumps == null)
                return null;

            return LoadFromResponse(response);
        }

        /// <summary>
        /// Id holds the fertilizer farm id. Unlike GetByMainLine, no lookups are requested and the
        /// instance properties stay unchanged.
        /// </summary>
        public async Task<List<FertPump>> GetByFertFarm(int fertFarmId)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>();

            FertPumpRequest request = new FertPumpRequest();
            request.Id = fertFarmId;

            FertPumpResponse response = null;
                        response = await ExecuteAsync(service, s => s.GetFertPumpsForFertFarm(request));
            Uncompress(response);
            if (response == null || response.FertPumps == null)
                return null;

            return response.FertPumps;
        }

        /// <summary>
        /// Clears the alarms of several pumps in one ClearAlarm call, keyed by SelectByIds.
        /// </summary>
        public async Task ResetAlarm(List<int> fertPumpIds)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>(Source);

            FertPumpRequest request = new FertPumpRequest();
            request.SelectByIds = fertPumpIds;

            await ExecuteAsync(service, s => s.ClearAlarm(request));
        }
        /// <summary>
        /// Looks a pump up by access id. Like Get, it returns null unless exactly one pump matches.
        /// </summary>
        public async Task<FertPump> GetByAccessId(int accessId)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>();

            FertPumpRequest request = new FertPumpRequest();
            request.AccessId = accessId;

            FertPumpResponse response = null;
                        response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.FertPumps == null || response.FertPumps.Count != 1)
                return null;

            return response.FertPumps[0];
        }
        #endregion

        /// <summary>
        /// Clears the alarms of every pump on one field unit, selected only through
        /// SelectFieldUnitId.
        /// </summary>
        public async Task ResetAlarmAllFertPump(int fuId)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>(Source);

            FertPumpRequest request = new FertPumpRequest();
            request.SelectFieldUnitId = fuId;

            await ExecuteAsync(service, s => s.ClearAlarm(request));
        }

        /// <summary>
        /// Sends the pump ids whose last sample should be updated, and reads no response.
        /// </summary>
        public async Task UpdateLastSample(List<int> idsToUpdate)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>();

            FertPumpRequest request = new FertPumpRequest();
            request.SelectByIds = idsToUpdate;

            await ExecuteAsync(service, s => s.UpdateLastSample(request));
        }

        /// <summary>
        /// Returns a map from pump id to search text. It is null when there is no response, and may
        /// also be null if SearchStrings was not sent.
        /// </summary>
        public async Task<Dictionary<int, string>> GetSearchStrings(List<int> ids)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>();

            FertPumpRequest request = new FertPumpRequest();
            request.SelectByIds = ids;

            FertPumpResponse response = await ExecuteAsync(service, s => s.GetSearchStrings(request));
            Uncompress(response);
            return response == null ? null : response.SearchStrings;
        }

        /// <summary>
        /// Expands a response's ZipData dictionary into its typed properties, one entry per field.
        /// A null response or a null ZipData returns at once, so any caller may run it
        /// unconditionally. It is internal and static, so other code in the assembly can use it
        /// without an instance.
        /// </summary>
        internal static void Uncompress(FertPumpResponse response)
        {
            if (response == null || response.ZipData == null)
                return;

            // Each key is converted to the FertPumpResponseFields enum. Inside the loop, the same
            // enum value is cast back to int to index ZipData, so keys and enum values must line
            // up one to one.
            foreach (FertPumpResponseFields field in response.ZipData.Keys)
            {
                // There is no default branch, so a key that matches none of these members is
                // skipped silently and its data is dropped.
                switch (field)
                {
                    case FertPumpResponseFields.DO_Lookup:
                        {
                            // The deserialized value replaces any value the property already held,
                            // so compressed data wins over a field that was also sent
                            // uncompressed.
                            response.DO_Lookup = response.ZipData[(int)FertPumpResponseFields.DO_Lookup].Deserialize<List<DigitalOutputLookupData>>();
                            break;
                        }
                    case FertPumpResponseFields.FertFarmsLookup:
                        {
                            response.FertFarmsLookup = response.ZipData[(int)FertPumpResponseFields.FertFarmsLookup].Deserialize<List<FertFarmLookupData>>();
                            break;
                        }
                    case FertPumpResponseFields.FertPumps:
                        {
                            response.FertPumps = response.ZipData[(int)FertPumpResponseFields.FertPumps].Deserialize<List<FertPump>>();
                            break;
                        }
                    case FertPumpResponseFields.FieldList:
                        {
                            response.FieldList = response.ZipData[(int)FertPumpResponseFields.FieldList].Deserialize<List<IntValidationList>>();
                            break;
                        }
                    case FertPumpResponseFields.FieldUnits_InUploadDownload:
                        {
                            response.FieldUnits_InUploadDownload = response.ZipData[(int)FertPumpResponseFields.FieldUnits_InUploadDownload].Deserialize<List<IntBoolData>>();
                            break;
                        }
                    case FertPumpResponseFields.GroupsHeaders:
                        {
                            response.GroupsHeaders = response.ZipData[(int)FertPumpResponseFields.GroupsHeaders].Deserialize<List<GroupHeader>>();
                            break;
                        }
                    case FertPumpResponseFields.LookupDataList:
                        {
                            response.LookupDataList = response.ZipData[(int)FertPumpResponseFields.LookupDataList].Deserialize<List<FertPumpLookupData>>();
                            break;
                        }
                    case FertPumpResponseFields.Meter_Lookup:
                        {
                            response.Meter_Lookup = response.ZipData[(int)FertPumpResponseFields.Meter_Lookup].Deserialize<List<MeterLookupData>>();
                            break;
                        }
                    case FertPumpResponseFields.SearchStrings:
                        {
                            response.SearchStrings = response.ZipData[(int)FertPumpResponseFields.SearchStrings].Deserialize<Dictionary<int, string>>();
                            break;
                        }
                    case FertPumpResponseFields.ValidationList:
                        {
                            response.ValidationList = response.ZipData[(int)FertPumpResponseFields.ValidationList].Deserialize<List<NameAccessValidationList>>();
                            break;
                        }
                    case FertPumpResponseFields.AO_Lookup:
                        {
                            response.AO_Lookup = response.ZipData[(int)FertPumpResponseFields.AO_Lookup].Deserialize<List<SensorLookupData>>();
                            break;
                        }
                    case FertPumpResponseFields.FertTanks_Lookup:
                        {
                            response.FertTanks_Lookup = response.ZipData[(int)FertPumpResponseFields.FertTanks_Lookup].Deserialize<List<FertTankLookupData>>();
                            break;
                        }
                    case FertPumpResponseFields.FertTypes_Lookup:
                        {
                            response.FertTypes_Lookup = response.ZipData[(int)FertPumpResponseFields.FertTypes_Lookup].Deserialize<List<SYTAREX.Application.LookupData>>();
                            break;
                        }
                }
            }

        }

        /// <summary>
        /// Fertilizer type lookup stored by LoadFromResponse. Its element type comes from the
        /// LookupData alias at the top of the file.
        /// </summary>
        public List<LookupData> FertType_Lookup { get; set; }

        /// <summary>
        /// Lookup-only query for a field unit with optional filter and sort ids. It skips grouping
        /// and leaves the instance lookups unchanged.
        /// </summary>
        public async Task<List<FertPumpLookupData>> GetLookupFromFieldUnit(int fieldUnitID,  List<int> filters = null, List<int> sortFields = null)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>();

            FertPumpRequest request = new FertPumpRequest();
            {
                request.SelectFieldUnitId = fieldUnitID;
                request.JustLookup = true;
                request.Filters = filters;
                request.SortFields = sortFields;
            }

            FertPumpResponse response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            // The null-conditional returns null for a missing response and otherwise returns
            // LookupDataList, which may itself be null.
            return response?.LookupDataList;
        }

        /// <summary>
        /// Domain-level twin of GetLookupFromFieldUnit. It differs only in selecting by
        /// SelectDomainId.
        /// </summary>
        public async Task<List<FertPumpLookupData>> GetLookupFromDomain(int domainID, List<int> filters = null, List<int> sortFields = null)
        {
            IFertPumpService service = ServiceHelper.GetService<IFertPumpService>();

            FertPumpRequest request = new FertPumpRequest();
            {
                request.SelectDomainId = domainID;
                request.JustLookup = true;
                request.Filters = filters;
                request.SortFields = sortFields;
            }

            FertPumpResponse response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            return response?.LookupDataList;
        }
    }

}
