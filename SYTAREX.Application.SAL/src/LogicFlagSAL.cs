/*
 * Fetches, saves and samples logic flags by building a LogicFlagRequest, sending it through the
 * inherited ExecuteAsync to one method of the logic flag service, and reading one part of the
 * reply. Before a reply is read, Uncompress unpacks its packed ZipData entries into the matching
 * typed properties. Several single-flag and list reads then copy the reply's lookup lists into
 * this object's public properties through UpdateLookups. Those properties therefore hold whatever
 * the most recent such read returned, and callers must run one of those reads before using them.
 * The Sync wrappers block the calling thread on the async versions.
 */
namespace SYTAREX.Application
{
    // add references
    using SYTAREX.Domain;
    using SYTAREX.Domain.DataClass;
    using SYTAREX.Common;
    using SYTAREX.Service.Interfaces;
    using SYTAREX.Service.Interfaces.DataEntities;
    using SYTAREX.Service.Helper;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using TrackableEntities;
    using SYTAREX.Application.IODef;

    // end add references

    public class LogicFlagSAL : CommonSAL<ILogicFlagService>
    {
        /// <summary>
        /// Set only by UpdateLookups, from the reply's GroupsHeaders. It stays null until a read
        /// that calls UpdateLookups has succeeded.
        /// </summary>
        public List<GroupHeader> SubSystemGroups { get; private set; }

        #region Add/Remove/Update
        /// <summary>
        /// Blocking wrapper over Get(flagId) that returns null under the same conditions as the
        /// async version.
        /// </summary>
        public LogicFlag GetSync(int flagId)
        {
            LogicFlag data = null;
            // The lambda runs on the thread pool, so the awaits inside it do not need the blocked
            // caller's context to resume. Wait rethrows any failure wrapped in an
            // AggregateException.
            Task.Run(async () => { data = await Get(flagId); }).Wait();
            return data;
        }
        public async Task<LogicFlag> Get(int flagId)
        {
            // Defaults includeLookupData to false, so the service is not asked for lookup data.
            return await Get(flagId, false);
        }
        /// <summary>
        /// Looks up one flag by its id, optionally asking the service to return lookup lists with
        /// it.
        /// </summary>
        public async Task<LogicFlag> Get(int flagId, bool includeLookupData)
        {
            ILogicFlagService logicFlagService = ServiceHelper.GetService<ILogicFlagService>();
            LogicFlagRequest request = new LogicFlagRequest();
            request.SelectById = flagId;
            request.IncludeLookupData = includeLookupData;
        
            LogicFlagResponse response = null;
            response = await ExecuteAsync(logicFlagService, s => s.GetData(request));
            // Unpacking must come before the DataList check, because the list may arrive only
            // inside ZipData and would otherwise still be null here.
            Uncompress(response);
            if (response != null && response.DataList != null)
            {
                // Exactly one match is required. A count of 0 or 2 returns null, and in that case
                // the lookup properties are left as they were.
                if (response.DataList.Count > 1 || response.DataList.Count < 1)
                {
                    return null;
                }
                // Runs only on a single hit. Every lookup property is replaced by whatever the
                // reply carries, including null, so lists that the service did not fill wipe out
                // earlier values.
                UpdateLookups(response);
                return response.DataList[0];
            }
            return null;
        }

        /// <summary>
        /// Copies each lookup list from the reply into this object. It replaces the lists rather
        /// than merging them. Three names differ between the two sides: LookupDataList feeds
        /// LogicFlags, FieldUnits_InUploadDownload feeds FieldUnitsInUploadDownload, and
        /// GroupsHeaders feeds SubSystemGroups.
        /// </summary>
        private void UpdateLookups(LogicFlagResponse response)
        {
            this.DOs = response.DOs;
            this.DIs = response.DIs;
            this.AIs = response.AIs;
            this.AOs = response.AOs;
            this.VAIs = response.VAIs;
            this.ExternalFlags = response.ExternalFlags;
            this.InternalFlags = response.InternalFlags;
            this.LogicFlags = response.LookupDataList;
            this.Meters = response.Meters;
            this.VirtualMeters = response.VirtualMeters;
            this.Sensors = response.Sensors;
            this.FertFarms = response.FertFarms;
            this.FertPumps = response.FertPumps;
            this.FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            this.SubSystemGroups = response.GroupsHeaders;
        }

        /// <summary>
        /// Unlike the single-id read, this returns the whole DataList with no count check, possibly
        /// empty. It does not touch the lookup properties.
        /// </summary>
        public async Task<List<LogicFlag>> Get(List<int> ids)
        {
            ILogicFlagService logicFlagService = ServiceHelper.GetService<ILogicFlagService>();
            LogicFlagRequest request = new LogicFlagRequest();
            request.SelectByIds = ids;
            LogicFlagResponse response = null;
            response = await ExecuteAsync(logicFlagService, s => s.GetData(request));
            Uncompress(response);
            if (response != null && response.DataList != null)
            {
                return response.DataList;
            }
            return null;
        }
        /// <summary>
        /// The answer is read from LookupDataList, not DataList, and the lookup properties are not
        /// updated. The service selects by element type within the given field unit.
        /// </summary>
        public async Task<List<LookupData>> GetUsedItems(int fieldUnitId, LogicFlagElementType elementType)
        {
            ILogicFlagService logicFlagService = ServiceHelper.GetService<ILogicFlagService>();
            LogicFlagRequest request = new LogicFlagRequest();
            request.JustUsingByEntityType = elementType;
            request.SelectFieldUnitId = fieldUnitId;
            LogicFlagResponse response = null;
            response = await ExecuteAsync(logicFlagService, s => s.GetData(request));
            Uncompress(response);
            if (response != null && response.LookupDataList != null)
            {
                return response.LookupDataList;
            }
            return null;
        }

        /// <summary>
        /// Asks the service only for the lookup lists of one field unit. It returns true only when
        /// all eleven lists checked below are non-null.
        /// </summary>
        public async Task<bool> GetLookupElementsLists(int fieldUnitId)
        {
            ILogicFlagService logicFlagService = ServiceHelper.GetService<ILogicFlagService>();
            LogicFlagRequest request = new LogicFlagRequest();
            request.JustLookupAllLists = true;
            request.SelectFieldUnitId = fieldUnitId;
            LogicFlagResponse response = null;
            response = await ExecuteAsync(logicFlagService, s => s.GetData(request));
            Uncompress(response);
            // FertFarms, FertPumps, FieldUnits_InUploadDownload and GroupsHeaders are not checked.
            // They can therefore be null after a true result.
            if (response != null && response.AIs != null &&
                response.DIs != null &&
                response.AOs != null &&
                response.VAIs != null &&
                response.DOs != null &&
                response.ExternalFlags != null &&
                response.InternalFlags != null && 
                response.LookupDataList != null && 
                response.Meters != null &&
                response.Sensors != null &&
                response.VirtualMeters != null )
            {
                // Lookups are replaced only on success. On false, the properties keep the values
                // from the previous successful read.
                UpdateLookups(response);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Looks a flag up by its name, with the same one-result rule as the id lookup: zero or
        /// several matches give null.
        /// </summary>
        public async Task<LogicFlag> Get(string name)
        {
            ILogicFlagService logicFlagService = ServiceHelper.GetService<ILogicFlagService>();
            LogicFlagRequest request = new LogicFlagRequest();
            request.SelectName = name;

            LogicFlagResponse response = null;
            response = await ExecuteAsync(logicFlagService, s => s.GetData(request));
            Uncompress(response);
            if (response != null && response.DataList != null)
            {
                if (response.DataList.Count > 1 || response.DataList.Count < 1)
                {
                    return null;
                }
                UpdateLookups(response);
                return response.DataList[0];
            }
            return null;
        }

        /// <summary>
        /// Selects by the pair of field unit and internal number. The result must be unique, as in
        /// the other single-flag reads.
        /// </summary>
        public async Task<LogicFlag> Get(int fieldUnitId, int internalNum)
        {
            ILogicFlagService logicFlagService = ServiceHelper.GetService<ILogicFlagService>();
            LogicFlagRequest request = new LogicFlagRequest();
            request.SelectInternalNum = internalNum;
            request.SelectFieldUnitId = fieldUnitId;

            LogicFlagResponse response = null;
            response = await ExecuteAsync(logicFlagService, s => s.GetData(request));
            Uncompress(response);

            if (response != null && response.DataList != null)
            {
                if (response.DataList.Count > 1 || response.DataList.Count < 1)
                {
                    return null;
                }
                UpdateLookups(response);
                return response.DataList[0];
            }
            return null;
        }

        /// <summary>
        /// Passes includeLookupData as false, with the default grouping, and no filters or sort
        /// fields.
        /// </summary>
        public async Task<List<LogicFlag>> GetByFieldUnitId(int fieldUnitId, bool includeProjectData)
        {
            return await GetByFieldUnitId(fieldUnitId, includeProjectData, false);
        }

        /// <summary>
        /// groupBy defaults to LogicFlag. filters and sortFields are forwarded unchanged, including
        /// null, so any default handling is left to the service.
        /// </summary>
        public async Task<List<LogicFlag>> GetByFieldUnitId(int fieldUnitId, bool includeProjectData, bool includeLookupData, IccEntityType groupBy = IccEntityType.LogicFlag, List<int> filters = null, List<int> sortFields = null)
        {
            ILogicFlagService logicFlagService = ServiceHelper.GetService<ILogicFlagService>();
            LogicFlagRequest request = new LogicFlagRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.IncludeProjectData = includeProjectData;
            request.IncludeLookupData = includeLookupData;
            request.GroupBy = groupBy;
            request.Filters = filters;
            request.SortFields = sortFields;

            LogicFlagResponse response = null;
            response = await ExecuteAsync(logicFlagService, s => s.GetData(request));
            Uncompress(response);
            // Unlike the single-flag reads, an empty DataList still counts as success here and
            // still overwrites the lookup properties.
            if (response != null && response.DataList != null)
            {
                UpdateLookups(response);
                return response.DataList;
            }
            return null;
        }
        /// <summary>
        /// IncludeLookupData is never set here, so the request keeps its default. UpdateLookups
        /// still runs, so lookup properties become whatever this reply holds, possibly null.
        /// </summary>
        public async Task<List<LogicFlag>> GetByDomain(int domainId, bool includeProjectData, IccEntityType groupBy = IccEntityType.LogicFlag, List<int> filters = null, List<int> sortFields = null)
        {
            ILogicFlagService logicFlagService = ServiceHelper.GetService<ILogicFlagService>();
            LogicFlagRequest request = new LogicFlagRequest();
            request.SelectDomainId = domainId;
            request.IncludeProjectData = includeProjectData;
            request.GroupBy = groupBy;
            request.Filters = filters;
            request.SortFields = sortFields;

            LogicFlagResponse response = null;
            response = await ExecuteAsync(logicFlagService, s => s.GetData(request));
            Uncompress(response);
            if (response != null && response.DataList != null)
            {
                UpdateLookups(response);
                return response.DataList;
            }
            return null;
        }

        /// <summary>
        /// Takes no selector. The service is asked only for the validation list, and the result is
        /// read from ValidationList.
        /// </summary>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            ILogicFlagService logicFlagService = ServiceHelper.GetService<ILogicFlagService>();
            LogicFlagRequest request = new LogicFlagRequest();
            request.JustValidationList = true;

            LogicFlagResponse response = null;
            response = await ExecuteAsync(logicFlagService, s => s.GetData(request));
            Uncompress(response);
            if (response != null && response.ValidationList != null)
            {
                return response.ValidationList;
            }
            return null;
        }

        /// <summary>
        /// Sends the flag for update as a one-element list. Unlike SaveFromField, it calls the
        /// service whatever the flag's TrackingState is. The lookup properties are not touched.
        /// </summary>
        public async Task<LogicFlag> Save(LogicFlag flag)
        {
            // A null flag throws before any service call is made.
            if (flag == null)
            {
                throw new ArgumentNullException("flag");
            }
            ILogicFlagService logicFlagService = ServiceHelper.GetService<ILogicFlagService>();
            LogicFlagRequest request = new LogicFlagRequest();
            request.DataList = new List<LogicFlag>() { flag };
            LogicFlagResponse response = null;
            response = await ExecuteAsync(logicFlagService, s => s.Update(request));
            Uncompress(response);
            if (response != null && response.DataList != null)
            {
                // The update must return exactly one flag. Anything else yields null even when the
                // service call went through.
                if (response.DataList.Count > 1 || response.DataList.Count < 1)
                {
                    return null;
                }

                return response.DataList[0];
            }
            return null;
        }
        /// <summary>
        /// Saves through the shared private method with UpdateFromField left false.
        /// </summary>
        public async Task<List<LogicFlag>> Save(List<LogicFlag> flags)
        {
            return await Save(flags, fromField: false);
        }
        /// <summary>
        /// Same path as Save(List), but the request is marked UpdateFromField.
        /// </summary>
        public async Task<List<LogicFlag>> SaveFromField(List<LogicFlag> flags)
        {
            return await Save(flags, fromField: true);
        }

        /// <summary>
        /// Shared save for both list entry points. Only the UpdateFromField value differs between
        /// them. The returned list is passed back without a count check.
        /// </summary>
        private async Task<List<LogicFlag>> Save(List<LogicFlag> flags, bool fromField)
        {
            // Null throws. An empty list is not rejected and is sent to the service as is.
            if (flags == null)
            {
                throw new ArgumentNullException("flags");
            }
            ILogicFlagService logicFlagService = ServiceHelper.GetService<ILogicFlagService>();
            LogicFlagRequest request = new LogicFlagRequest();
            request.DataList = flags;
            request.UpdateFromField = fromField;
            LogicFlagResponse response = null;
            response = await ExecuteAsync(logicFlagService, s => s.Update(request));
            Uncompress(response);
            if (response != null && response.DataList != null)
            {
                return response.DataList;
            }
            return null;
        }

        /// <summary>
        /// Single-flag variant of the field-side save, following the same one-result rule as
        /// Save(LogicFlag).
        /// </summary>
        public async Task<LogicFlag> SaveFromField(LogicFlag flag)
        {
            if (flag == null)
            {
                throw new ArgumentNullException("flag");
            }
            // An unchanged flag short-circuits. The caller gets back the same instance, no service
            // call is made, and no error state is touched.
            if (flag.TrackingState == TrackingState.Unchanged) return flag;

            ILogicFlagService logicFlagService = ServiceHelper.GetService<ILogicFlagService>();
            LogicFlagRequest request = new LogicFlagRequest();
            request.DataList = new List<LogicFlag>() { flag };
            LogicFlagResponse response = null;
            // This is set after the request is built but before ExecuteAsync, so the flag is still
            // part of what is sent.
            request.UpdateFromField = true;
            response = await ExecuteAsync(logicFlagService, s => s.Update(request));
            Uncompress(response);
            if (response != null && response.DataList != null)
            {
                if (response.DataList.Count > 1 || response.DataList.Count < 1)
                {
                    return null;
                }
                return response.DataList[0];
            }
            return null;
        }

        /// <summary>
        /// The lookup lists below are written only through UpdateLookups, since their setters are
        /// private. Each is null until the first successful lookup-updating read.
        /// </summary>
        public List<DigitalOutputLookupData> DOs { get; private set; }
        public List<DigitalInputLookupData> DIs { get; private set; }
        public List<SensorLookupData> AIs { get; private set; }
        public List<SensorLookupData> AOs { get;  private set; }
        public List<SensorLookupData> VAIs { get; private set; }
        public List<LookupData> ExternalFlags { get; private set; }
        public List<LookupData> InternalFlags { get; private set; }
        public List<LookupData> LogicFlags { get; private set; }
        public List<MeterLookupData> VirtualMeters { get; private set; }
        public List<SensorLookupData> Sensors { get; private set; }
        public List<MeterLookupData> Meters { get; private set; }

        public List<FertFarmLookupData> FertFarms { get; private set; }
        public List<FertPumpLookupData> FertPumps { get; private set; }

        /// <summary>
        /// Unlike the other lookup lists, this one has a public setter, so outside code can replace
        /// it between reads.
        /// </summary>
        public List<IntBoolData> FieldUnitsInUploadDownload { get; set; }

        #endregion

        #region Other

        /// <summary>
        /// Asks the service only for internal numbers of the field unit. The result arrives in
        /// FieldList.
        /// </summary>
        public async Task<List<IntValidationList>> GetInternalNumbers(int fieldUnitId)
        {
            ILogicFlagService logicFlagService = ServiceHelper.GetService<ILogicFlagService>();
            LogicFlagRequest request = new LogicFlagRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.JustInternalNumber = true;
            LogicFlagResponse response = null;
            response = await ExecuteAsync(logicFlagService, s => s.GetData(request));
            Uncompress(response);
            if (response != null && response.FieldList != null)
            {
                return response.FieldList;
            }
            return null;
        }
        /// <summary>
        /// Same request shape and FieldList result as GetInternalNumbers. Only the flag that
        /// selects the expression variant differs.
        /// </summary>
        public async Task<List<IntValidationList>> GetInternalNumbersForExpression(int fieldUnitId)
        {
            ILogicFlagService logicFlagService = ServiceHelper.GetService<ILogicFlagService>();
            LogicFlagRequest request = new LogicFlagRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.JustInternalNumberForExpression = true;
            LogicFlagResponse response = null;
            response = await ExecuteAsync(logicFlagService, s => s.GetData(request));
            Uncompress(response);
            if (response != null && response.FieldList != null)
            {
                return response.FieldList;
            }
            return null;
        }
        /// <summary>
        /// Same shape again, with the variable variant selected. All three internal-number reads
        /// share FieldList in the reply.
        /// </summary>
        public async Task<List<IntValidationList>> GetInternalNumbersForVariable(int fieldUnitId)
        {
            ILogicFlagService logicFlagService = ServiceHelper.GetService<ILogicFlagService>();
            LogicFlagRequest request = new LogicFlagRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.JustInternalNumberForVariable = true;
            LogicFlagResponse response = null;
            response = await ExecuteAsync(logicFlagService, s => s.GetData(request));
            Uncompress(response);
            if (response != null && response.FieldList != null)
            {
                return response.FieldList;
            }
            return null;
        }

        /// <summary>
        /// Blocking wrapper that calls GetLookup with domainId left at its default of 0.
        /// </summary>
        public List<LookupData> GetLookupSync(int fieldUnitId)
        {
            List<LookupData> data = null;
            Task.Run(async () => { data = await GetLookup(fieldUnitId); }).Wait();
            return data;
        }

        /// <summary>
        /// domainId is always sent as SelectDomainId, so the default of 0 is passed to the service
        /// as an actual value. The result is read from LookupDataList, and the lookup properties
        /// are not updated.
        /// </summary>
        public async Task<List<LookupData>> GetLookup(int fieldUnitId, int domainId = 0)
        {
            ILogicFlagService logicFlagService = ServiceHelper.GetService<ILogicFlagService>();
            LogicFlagRequest request = new LogicFlagRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.SelectDomainId = domainId;
            request.JustLookup = true;
            LogicFlagResponse response = null;
            response = await ExecuteAsync(logicFlagService, s => s.GetData(request));
            Uncompress(response);
            if (response != null && response.LookupDataList != null)
            {
                return response.LookupDataList;
            }
            return null;
        }

        /// <summary>
        /// Blocking wrapper over Sample(fieldUnitId, cosOnly). It returns false when the inherited
        /// ErrorCode is not None.
        /// </summary>
        public bool SampleSync(int fieldUnitId, bool cosOnly = true)
        {
            bool result = false; 
            Task.Run(async () => { result = await Sample(fieldUnitId, cosOnly); }).Wait();
            return result;
        }
        /// <summary>
        /// Asks the service to sample one field unit. The reply is neither unpacked nor read.
        /// </summary>
        public async Task<bool> Sample(int fieldUnitId, bool cosOnly = true)
        {
            ILogicFlagService logicFlagService = ServiceHelper.GetService<ILogicFlagService>();
            LogicFlagRequest request = new LogicFlagRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.SampleWithCOS = cosOnly;
            LogicFlagResponse response = null;
            response = await ExecuteAsync(logicFlagService, s => s.Sample(request));
            // Success is judged only from the inherited ErrorCode after the call. Any value other
            // than None gives false.
            if (ErrorCode != SytarexServerErrorCodes.None)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sample a list of field units
        /// </summary>
        /// <param name="fieldUnitIds">Field unit</param>
        /// <param name="cosOnly">When true, only get measurement detail for COS elements</param>
        /// <returns>true if successful otherwise false</returns>
        public async Task<bool> Sample(List<int> fieldUnitIds, bool cosOnly = true)
        {
            ILogicFlagService logicFlagService = ServiceHelper.GetService<ILogicFlagService>();
            LogicFlagRequest request = new LogicFlagRequest();
            // Unlike the single-unit overload, this sends a list of ids in SelectFieldUnitIds.
            // Success is judged the same way, through ErrorCode.
            request.SelectFieldUnitIds = fieldUnitIds;
            request.SampleWithCOS = cosOnly;
            LogicFlagResponse response = null;
            response = await ExecuteAsync(logicFlagService, s => s.Sample(request));
            if (ErrorCode != SytarexServerErrorCodes.None)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Sample all flags by field unit and domain
        /// </summary>
        /// <param name="fieldUnitId">Field unit</param>
        /// <param name="domainId">Domain id</param>
        /// <param name="cosOnly">When true, get COS data only</param>
        /// <returns>True when successful otherwise false</returns>
        public async Task<bool> Sample(int fieldUnitId, int  domainId, bool cosOnly = true)
        {
            // The field unit and the domain are sent together, so the service receives both
            // selectors in one request.
            ILogicFlagService logicFlagService = ServiceHelper.GetService<ILogicFlagService>();
            LogicFlagRequest request = new LogicFlagRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.SelectDomainId = domainId;
            request.SampleWithCOS = cosOnly;
            LogicFlagResponse response = null;
            response = await ExecuteAsync(logicFlagService, s => s.Sample(request));
            if (ErrorCode != SytarexServerErrorCodes.None)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends a single event to the service and returns nothing. The caller must check the
        /// inherited error state if it needs to know the outcome.
        /// </summary>
        public async Task HandleEvent(LogicFlag.LogicFlagEvent logicFlagEvent, int id, bool isOn, DateTime eventTime)
        {
            ILogicFlagService logicFlagService = ServiceHelper.GetService<ILogicFlagService>();
            LogicFlagEventRequest request = new LogicFlagEventRequest();
            request.EventType = logicFlagEvent;
            request.Id = id;
            request.IsOn = isOn;
            request.Time = eventTime;
            await ExecuteAsync(logicFlagService, s => s.HandleEvent(request));
        }

        /// <summary>
        /// Overload that selects by a list of ids instead of a field unit and reads LookupDataList.
        /// The lookup properties are left unchanged.
        /// </summary>
        public async Task<List<LookupData>> GetLookup(List<int> list)
        {
            ILogicFlagService logicFlagService = ServiceHelper.GetService<ILogicFlagService>();
            LogicFlagRequest request = new LogicFlagRequest();
            request.SelectByIds = list;
            request.JustLookup = true;

            LogicFlagResponse response = null;
            response = await ExecuteAsync(logicFlagService, s => s.GetData(request));
            Uncompress(response);
            if (response != null && response.LookupDataList != null)
            {
                return response.LookupDataList;
            }
            return null;
        }
        /// <summary>
        /// IncludeLookupData is always requested here. A unique match therefore refreshes the
        /// lookup properties together with returning the flag.
        /// </summary>
        public async Task<LogicFlag> GetByAccessId(int accessId)
        {
            ILogicFlagService logicFlagService = ServiceHelper.GetService<ILogicFlagService>();
            LogicFlagRequest request = new LogicFlagRequest();
            request.AccessId = accessId;
            request.IncludeLookupData = true;
            LogicFlagResponse response = null;
            response = await ExecuteAsync(logicFlagService, s => s.GetData(request));
            Uncompress(response);
            if (response != null && response.DataList != null)
            {
                if (response.DataList.Count > 1 || response.DataList.Count < 1)
                {
                    return null;
                }
                UpdateLookups(response);
                return response.DataList[0];
            }
            return null;
        }

        /// <summary>
        /// Sends the ids to the service's UpdateLastSample and discards the reply.
        /// IncludeLookupData is set, but nothing from the reply is kept.
        /// </summary>
        public async Task UpdateLastSample(List<int> idsToUpdate)
        {
            ILogicFlagService logicFlagService = ServiceHelper.GetService<ILogicFlagService>();
            LogicFlagRequest request = new LogicFlagRequest();
            request.SelectByIds = idsToUpdate;
            request.IncludeLookupData = true;
            await ExecuteAsync(logicFlagService, s => s.UpdateLastSample(request));
        }

        /// <summary>
        /// Returns the id-to-string map from the reply. This can be null even when the reply itself
        /// is present, if neither SearchStrings nor a packed entry for it arrived.
        /// </summary>
        public async Task<Dictionary<int, string>> GetSearchStrings(List<int> ids)
        {
            ILogicFlagService logicFlagService = ServiceHelper.GetService<ILogicFlagService>();
            LogicFlagRequest request = new LogicFlagRequest();
            request.SelectByIds = ids;

            LogicFlagResponse response = await ExecuteAsync(logicFlagService, s => s.GetSearchStrings(request));
            Uncompress(response);
            if (response != null)
            {
                return response.SearchStrings;
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Expands the reply in place. For each key in ZipData, the entry's value is deserialized
        /// into the property that key names, overwriting whatever that property held. Each key
        /// writes a different property, so the order of the keys does not matter.
        /// </summary>
        internal static void Uncompress(LogicFlagResponse response)
        {
            // With no reply or no packed data there is nothing to expand. The reply's plain
            // properties are used as the service sent them.
            if (response == null || response.ZipData == null)
                return;

            // The loop only assigns properties of the reply and never changes the dictionary, so
            // enumerating its Keys stays valid.
            foreach (var i in response.ZipData.Keys)
            {
                switch (i)
                {
                    // AIs, AOs, VAIs and Sensors all deserialize to List<SensorLookupData>, but
                    // each has its own key and its own target property.
                    case (int)LogicFlagResponse.ZipDateType.AIs:
                        response.AIs = SYTAREX.Common.Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[i]);
                        break;
                    case (int)LogicFlagResponse.ZipDateType.DataList:
                        response.DataList = SYTAREX.Common.Utilities.Deserialize<List<LogicFlag>>(response.ZipData[i]);
                        break;
                    case (int)LogicFlagResponse.ZipDateType.DIs:
                        response.DIs = SYTAREX.Common.Utilities.Deserialize<List<DigitalInputLookupData>>(response.ZipData[i]);
                        break;
                    case (int)LogicFlagResponse.ZipDateType.DOs:
                        response.DOs = SYTAREX.Common.Utilities.Deserialize<List<DigitalOutputLookupData>>(response.ZipData[i]);
                        break;
                    case (int)LogicFlagResponse.ZipDateType.ExternalFlags:
                        response.ExternalFlags = SYTAREX.Common.Utilities.Deserialize<List<LookupData>>(response.ZipData[i]);
                        break;
                    case (int)LogicFlagResponse.ZipDateType.FertFarms:
                        response.FertFarms = SYTAREX.Common.Utilities.Deserialize<List<FertFarmLookupData>>(response.ZipData[i]);
                        break;
                    case (int)LogicFlagResponse.ZipDateType.FertPumps:
                        response.FertPumps = SYTAREX.Common.Utilities.Deserialize<List<FertPumpLookupData>>(response.ZipData[i]);
                        break;
                    case (int)LogicFlagResponse.ZipDateType.FieldList:
                        response.FieldList = SYTAREX.Common.Utilities.Deserialize<List<IntValidationList>>(response.ZipData[i]);
                        break;
                    case (int)LogicFlagResponse.ZipDateType.FieldUnits_InUploadDownload:
                        response.FieldUnits_InUploadDownload = SYTAREX.Common.Utilities.Deserialize<List<IntBoolData>>(response.ZipData[i]);
                        break;
                    case (int)LogicFlagResponse.ZipDateType.GroupsHeaders:
                        response.GroupsHeaders = SYTAREX.Common.Utilities.Deserialize<List<GroupHeader>>(response.ZipData[i]);
                        break;
                    case (int)LogicFlagResponse.ZipDateType.InternalFlags:
                        response.InternalFlags = SYTAREX.Common.Utilities.Deserialize<List<LookupData>>(response.ZipData[i]);
                        break;
                    case (int)LogicFlagResponse.ZipDateType.LookupDataList:
                        response.LookupDataList = SYTAREX.Common.Utilities.Deserialize<List<LookupData>>(response.ZipData[i]);
                        break;
                    case (int)LogicFlagResponse.ZipDateType.Meters:
                        response.Meters = SYTAREX.Common.Utilities.Deserialize<List<MeterLookupData>>(response.ZipData[i]);
                        break;
                    case (int)LogicFlagResponse.ZipDateType.SearchStrings:
                        response.SearchStrings = SYTAREX.Common.Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[i]);
                        break;
                    case (int)LogicFlagResponse.ZipDateType.Sensors:
                        response.Sensors = SYTAREX.Common.Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[i]);
                        break;
                    case (int)LogicFlagResponse.ZipDateType.ValidationList:
                        response.ValidationList = SYTAREX.Common.Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[i]);
                        break;
                    case (int)LogicFlagResponse.ZipDateType.VirtualMeters:
                        response.VirtualMeters = SYTAREX.Common.Utilities.Deserialize<List<MeterLookupData>>(response.ZipData[i]);
                        break;
                    case (int)LogicFlagResponse.ZipDateType.AOs:
                        response.AOs = SYTAREX.Common.Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[i]);
                        break;
                    case (int)LogicFlagResponse.ZipDateType.VAIs:
                        response.VAIs = SYTAREX.Common.Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[i]);
                        break;
                    // Unknown keys are skipped silently, so any property without a matching case
                    // keeps the value it arrived with.
                    default:
                        break;
                }
            }
        }
    }
}
