/*
 * Client-side gateway for filter programs. Each public method builds a request, gets the service
 * from ServiceHelper, runs the call through ExecuteAsync, and usually passes the response to
 * Uncompress so that fields sent inside ZipData are deserialized before they are read. Read
 * methods return null when the response or the list they need is missing, and single-item reads
 * also return null unless exactly one item came back. Several reads also store side data on the
 * instance (SubSystemGroups and the lookup lists), so those properties hold whatever the last call
 * that set them received. The Sync wrappers block the caller until the async version finishes, and
 * Sample and ResetFlushCounter report success by checking ErrorCode after the call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using Microsoft.VisualStudio.Threading;
using IntValidationList = SYTAREX.Application.IntValidationList;
using SYTAREX.Service.Helper;
using SYTAREX.Domain.DataClass;
using static SYTAREX.Domain.FilterProgram;

namespace SYTAREX.Application
{
    /// <summary>
    /// Holds no per-request state except the properties below, which are overwritten by later
    /// calls, so one instance shared between concurrent callers can mix their side data.
    /// </summary>
    public class FilterProgramSAL : CommonSAL<IFilterProgramService>
    {
        /// <summary>
        /// Set only by GetAll, GetFromFieldUnit and GetFromDomain, and only when the response has a
        /// FilterPrograms list; GetByIds and the other reads leave it unchanged.
        /// </summary>
        public List<GroupHeader> SubSystemGroups { get; private set; }

        /// <summary>
        /// Sends a request with no selector set, so the result depends on what the service returns
        /// for an empty filter.
        /// </summary>
        public async Task<List<FilterProgram>> GetAll()
        {
            IFilterProgramService svc = ServiceHelper.GetService<IFilterProgramService>();
            FilterProgramRequest req = new FilterProgramRequest();
            FilterProgramResponse resp = null;

            resp = await ExecuteAsync(svc, s => s.GetData(req));

            // Must run before the null check because FilterPrograms and GroupsHeaders may arrive
            // only as entries in ZipData and are null until deserialized here.
            Uncompress(resp);

            // A null response or list returns early, so SubSystemGroups keeps its previous value
            // instead of being cleared.
            if (resp == null || resp.FilterPrograms == null)
                return null;

            SubSystemGroups = resp.GroupsHeaders;
            return resp.FilterPrograms;
        }

        /// <summary>
        /// DOsLookup, DIsLookup and FieldUnitsInUploadDownload are filled by LoadFromResponse, so
        /// they change only after GetByIds, GetFromFieldUnit or GetFromDomain succeed.
        /// </summary>
        public List<DigitalOutputLookupData> DOsLookup { get; set; }
        public List<DigitalInputLookupData> DIsLookup { get; set; }
        public List<IntBoolData> FieldUnitsInUploadDownload { get; set; }

        /// <summary>
        /// Unlike Get(List&lt;int&gt;), this overload passes the include flags and refreshes the
        /// lookup properties, but it does not touch SubSystemGroups.
        /// </summary>
        public async Task<List<FilterProgram>> GetByIds(List<int> ids, bool includeLookupElements, bool includeProject)
        {
            IFilterProgramService svc = ServiceHelper.GetService<IFilterProgramService>();
            FilterProgramRequest req = new FilterProgramRequest();
            req.SelectByIds = ids;
            req.IncludeProjectData = includeProject;
            req.IncludeLookupElements = includeLookupElements;

            FilterProgramResponse resp = null;

            resp = await ExecuteAsync(svc, s => s.GetData(req));

            Uncompress(resp);

            if (resp == null || resp.FilterPrograms == null)
                return null;


            // The return value of LoadFromResponse is ignored here; it is the same list returned
            // on the next line.
            LoadFromResponse(resp);

            return resp.FilterPrograms;
        }


        /// <summary>
        /// Selects by field unit; grouping, filter and sort ids go to the service unchanged, and
        /// null lists are sent as null.
        /// </summary>
        public async Task<List<FilterProgram>> GetFromFieldUnit(int fieldUnitID, bool includeLookupElements,
            bool includeProject, IccEntityType groupBy = IccEntityType.None, List<int> filters = null, List<int> sortFields = null)
        {
            IFilterProgramService svc = ServiceHelper.GetService<IFilterProgramService>();
            FilterProgramRequest req = new FilterProgramRequest();
            req.SelectFieldUnitId = fieldUnitID;
            req.IncludeProjectData = includeProject;
            req.IncludeLookupElements = includeLookupElements;
            req.GroupBy = groupBy;
            req.Filters = filters;
            req.SortFields = sortFields;

            FilterProgramResponse resp = null;

            resp = await ExecuteAsync(svc, s => s.GetData(req));
            Uncompress(resp);

            if (resp == null || resp.FilterPrograms == null)
                return null;

            SubSystemGroups = resp.GroupsHeaders;

            // LoadFromResponse returns resp.FilterPrograms after copying the three lookup lists
            // onto this instance.
            return LoadFromResponse(resp);
        }

        /// <summary>
        /// Same flow as GetFromFieldUnit, but it selects by SelectDomainId and leaves the
        /// field-unit selector unset.
        /// </summary>
        public async Task<List<FilterProgram>> GetFromDomain(int domainID, bool includeLookupElements, bool includeProject,
           IccEntityType groupBy = IccEntityType.None, List<int> filters = null, List<int> sortFields = null)
        {
            IFilterProgramService svc = ServiceHelper.GetService<IFilterProgramService>();
            FilterProgramRequest req = new FilterProgramRequest();
            req.SelectDomainId = domainID;
            req.IncludeProjectData = includeProject;
            req.IncludeLookupElements = includeLookupElements;
            req.GroupBy = groupBy;
            req.Filters = filters;
            req.SortFields = sortFields;

            FilterProgramResponse resp = null;

            resp = await ExecuteAsync(svc, s => s.GetData(req));
            Uncompress(resp);

            if (resp == null || resp.FilterPrograms == null)
                return null;

            SubSystemGroups = resp.GroupsHeaders;

            return LoadFromResponse(resp);
        }

        /// <summary>
        /// Blocks the calling thread until Get finishes. Because the work runs on a thread-pool
        /// thread, the awaits inside do not need the blocked caller's context. A failure surfaces
        /// from Wait as an AggregateException.
        /// </summary>
        public FilterProgram GetSync(int id)
        {
            FilterProgram fp = null;
            Task.Run(async () => { fp = await Get(id); }).Wait();
            return fp;
        }

        /// <summary>
        /// Returns null both when nothing matches and when the service returns more than one
        /// program for the id.
        /// </summary>
        public async Task<FilterProgram> Get(int id)
        {
            IFilterProgramService svc = ServiceHelper.GetService<IFilterProgramService>();
            FilterProgramRequest req = new FilterProgramRequest();
            req.Id = id;
            FilterProgramResponse resp = null;

            resp = await ExecuteAsync(svc, s => s.GetData(req));
            Uncompress(resp);
            if (resp == null || resp.FilterPrograms == null || resp.FilterPrograms.Count != 1)
                return null;

            return resp.FilterPrograms[0];
        }

        /// <summary>
        /// Sets no include flags and calls neither LoadFromResponse nor anything that sets
        /// SubSystemGroups, so instance properties stay as they were.
        /// </summary>
        public async Task<List<FilterProgram>> Get(List<int> ids)
        {
            IFilterProgramService svc = ServiceHelper.GetService<IFilterProgramService>();
            FilterProgramRequest req = new FilterProgramRequest();
            req.SelectByIds = ids;
            FilterProgramResponse resp = null;

            resp = await ExecuteAsync(svc, s => s.GetData(req));
            Uncompress(resp);
            if (resp == null || resp.FilterPrograms == null)
                return null;

            return resp.FilterPrograms;
        }

        /// <summary>
        /// Always uses the default domainId of 0 from GetLookup.
        /// </summary>
        public List<FilterProgramLookupData> GetLookupSync(int fieldUnitId)
        {
            List<FilterProgramLookupData> data = null;
            Task.Run(async () => { data = await GetLookup(fieldUnitId); }).Wait();
            return data;
        }

        /// <summary>
        /// JustLookup asks for LookupDataList instead of full programs; both field unit and domain
        /// are sent, with domainId defaulting to 0.
        /// </summary>
        public async Task<List<FilterProgramLookupData>> GetLookup(int fieldUnitId, int domainId = 0)
        {
            IFilterProgramService svc = ServiceHelper.GetService<IFilterProgramService>();
            FilterProgramRequest req = new FilterProgramRequest();
            req.JustLookup = true;
            req.SelectFieldUnitId = fieldUnitId;
            req.SelectDomainId = domainId;

            FilterProgramResponse resp = null;

            resp = await ExecuteAsync(svc, s => s.GetData(req));
            Uncompress(resp);
            if (resp == null || resp.LookupDataList == null)
                return null;

            return resp.LookupDataList;
        }

        /// <summary>
        /// Selects by JustUsedBy only, without field unit or domain, and reads the result from
        /// LookupDataList.
        /// </summary>
        public async Task<List<FilterProgramLookupData>> GetUsedBy(IccEntityType entityType)
        {
            IFilterProgramService svc = ServiceHelper.GetService<IFilterProgramService>();
            FilterProgramRequest req = new FilterProgramRequest();
            req.JustUsedBy = entityType;

            FilterProgramResponse resp = null;

            resp = await ExecuteAsync(svc, s => s.GetData(req));
            Uncompress(resp);

            if (resp == null || resp.LookupDataList == null)
                return null;

            return resp.LookupDataList;
        }

        /// <summary>
        /// Same as GetLookup except that SelectDomainId keeps the request's default value instead
        /// of being set explicitly.
        /// </summary>
        public async Task<List<FilterProgramLookupData>> GetLookupByFieldUnit(int fieldUnitID)
        {
            IFilterProgramService svc = ServiceHelper.GetService<IFilterProgramService>();
            FilterProgramRequest req = new FilterProgramRequest();
            req.JustLookup = true;
            req.SelectFieldUnitId = fieldUnitID;

            FilterProgramResponse resp = null;

            resp = await ExecuteAsync(svc, s => s.GetData(req));
            Uncompress(resp);

            if (resp == null || resp.LookupDataList == null)
                return null;

            return resp.LookupDataList;
        }

        /// <summary>
        /// JustValidationList makes ValidationList the only field read; null response or list gives
        /// null.
        /// </summary>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            IFilterProgramService svc = ServiceHelper.GetService<IFilterProgramService>();
            FilterProgramRequest req = new FilterProgramRequest();
            req.JustValidationList = true;

            FilterProgramResponse resp = null;

            resp = await ExecuteAsync(svc, s => s.GetData(req));
            Uncompress(resp);

            if (resp == null || resp.ValidationList == null)
                return null;

            return resp.ValidationList;
        }

        /// <summary>
        /// Blocking wrapper over Save(FilterProgram) with saveFromField false; see GetSync for how
        /// the wait works.
        /// </summary>
        public FilterProgram SaveSync(FilterProgram filterProgram)
        {
            FilterProgram res = null;
            Task.Run(async () => { res = await Save(filterProgram); }).Wait();
            return res;
        }

        /// <summary>
        /// Defaults saveFromField to false; SaveFromField(FilterProgram) is the variant that sends
        /// true.
        /// </summary>
        public Task<FilterProgram> Save(FilterProgram filterProgram)
        {
            return Save(filterProgram, false);
        }

        /// <summary>
        /// Wraps the single program in a one-element DataList and calls Update. The saved program
        /// is read back from the response, so callers should use the returned object. Null means
        /// the response did not contain exactly one program.
        /// </summary>
        public async Task<FilterProgram> Save(FilterProgram filterProgram, bool saveFromField)
        {
            // A null argument throws before any service call is made.
            if (filterProgram == null)
                throw new ArgumentNullException(nameof(filterProgram));
            IFilterProgramService svc = ServiceHelper.GetService<IFilterProgramService>();

            FilterProgramRequest req = new FilterProgramRequest();
            req.UpdateFromField = saveFromField;
            req.DataList = new List<FilterProgram>() { filterProgram };

            FilterProgramResponse resp = null;

            resp = await ExecuteAsync(svc, s => s.Update(req));
            Uncompress(resp);

            if (resp == null || resp.FilterPrograms == null || resp.FilterPrograms.Count != 1)
                return null;

            return resp.FilterPrograms[0];
        }

        public Task<List<FilterProgram>> Save(List<FilterProgram> filterPrograms)
        {
            return Save(filterPrograms, false);
        }

        /// <summary>
        /// The caller's list is put into the request as is, with no check of its contents or count;
        /// the returned list comes from the response, not from the input.
        /// </summary>
        public async Task<List<FilterProgram>> Save(List<FilterProgram> filterPrograms, bool saveFromField)
        {
            if (filterPrograms == null)
                throw new ArgumentNullException(nameof(filterPrograms));
            IFilterProgramService svc = ServiceHelper.GetService<IFilterProgramService>();

            FilterProgramRequest req = new FilterProgramRequest();
            req.DataList = filterPrograms;
            req.UpdateFromField = saveFromField;
            FilterProgramResponse resp = null;

            resp = await ExecuteAsync(svc, s => s.Update(req));
            Uncompress(resp);

            if (resp == null || resp.FilterPrograms == null)
                return null;

            return resp.FilterPrograms;
        }

        /// <summary>
        /// Same as Save(program, true); the parameter holds a single program despite its plural
        /// name.
        /// </summary>
        public Task<FilterProgram> SaveFromField(FilterProgram filterPrograms)
        {
            return Save(filterPrograms, true);
        }

        /// <summary>
        /// Blocking wrapper over Sample(int, bool); see GetSync for how the wait works.
        /// </summary>
        public bool SampleSync(int fieldUnitId, bool cosOnly = true)
        {
            bool res = false;
            Task.Run(async () => { res = await Sample(fieldUnitId, cosOnly); }).Wait();
            return res;
        }

        /// <summary>
        /// Only the ErrorCode after the call decides the result; the response is deserialized but
        /// its contents are not returned. cosOnly defaults to true and is sent as SampleWithCOS.
        /// </summary>
        public async Task<bool> Sample(int fieldUnitId, bool cosOnly = true)
        {
            IFilterProgramService svc = ServiceHelper.GetService<IFilterProgramService>();
            FilterProgramRequest req = new FilterProgramRequest();
            req.SelectFieldUnitId = fieldUnitId;
            req.SampleWithCOS = cosOnly;

            // The value returned by ExecuteAsync goes straight into Uncompress and is not kept.
            Uncompress(await ExecuteAsync(svc, s => s.Sample(req)));

            if (ErrorCode != SytarexServerErrorCodes.NO_ERROR)
                return false;

            return true;
        }

        /// <summary>
        /// Sends several field units at once through SelectFieldUnitIds; the response is discarded
        /// without Uncompress, and only ErrorCode sets the result.
        /// </summary>
        public async Task<bool> Sample(List<int> fieldUnitIds, bool cosOnly = true)
        {
            IFilterProgramService svc = ServiceHelper.GetService<IFilterProgramService>();
            FilterProgramRequest req = new FilterProgramRequest();
            req.SelectFieldUnitIds = fieldUnitIds;
            req.SampleWithCOS = cosOnly;

            await ExecuteAsync(svc, s => s.Sample(req));

            if (ErrorCode != SytarexServerErrorCodes.NO_ERROR)
                return false;

            return true;
        }

        /// <summary>
        /// Narrows sampling to one field unit within a domain; success again depends only on
        /// ErrorCode.
        /// </summary>
        public async Task<bool> Sample(int fieldUnitId, int domainId, bool cosOnly = true)
        {
            IFilterProgramService svc = ServiceHelper.GetService<IFilterProgramService>();
            FilterProgramRequest req = new FilterProgramRequest();
            req.SelectFieldUnitId = fieldUnitId;
            req.SelectDomainId = domainId;
            req.SampleWithCOS = cosOnly;


            await ExecuteAsync(svc, s => s.Sample(req));

            if (ErrorCode != SytarexServerErrorCodes.NO_ERROR)
                return false;

            return true;
        }

        /// <summary>
        /// Sends only Id; true means ErrorCode was NO_ERROR after the call, and no response data is
        /// read.
        /// </summary>
        public async Task<bool> ResetFlushCounter(int id)
        {
            IFilterProgramService svc = ServiceHelper.GetService<IFilterProgramService>();
            FilterProgramRequest req = new FilterProgramRequest();
            req.Id = id;

            await ExecuteAsync(svc, s => s.ResetFlushCounter(req));

            if (ErrorCode != SytarexServerErrorCodes.NO_ERROR)
                return false;

            return true;
        }

        /// <summary>
        /// JustInternalNumber selects FieldList for the field unit. GetValvesInternalNumbers reads
        /// the same field but sets JustInOutInternalNumbers instead.
        /// </summary>
        public async Task<List<IntValidationList>> GetInternalNumbers(int fieldUnitId)
        {
            IFilterProgramService svc = ServiceHelper.GetService<IFilterProgramService>();
            FilterProgramRequest req = new FilterProgramRequest();
            req.SelectFieldUnitId = fieldUnitId;
            req.JustInternalNumber = true;

            FilterProgramResponse resp = null;

            resp = await ExecuteAsync(svc, s => s.GetData(req));
            Uncompress(resp);

            if (resp == null || resp.FieldList == null)
                return null;

            return resp.FieldList;
        }

        /// <summary>
        /// Differs from GetInternalNumbers only in the request flag; both return resp.FieldList or
        /// null.
        /// </summary>
        public async Task<List<IntValidationList>> GetValvesInternalNumbers(int fieldUnitId)
        {
            IFilterProgramService svc = ServiceHelper.GetService<IFilterProgramService>();
            FilterProgramRequest req = new FilterProgramRequest();
            req.SelectFieldUnitId = fieldUnitId;
            req.JustInOutInternalNumbers = true;

            FilterProgramResponse resp = null;

            resp = await ExecuteAsync(svc, s => s.GetData(req));
            Uncompress(resp);

            if (resp == null || resp.FieldList == null)
                return null;

            return resp.FieldList;
        }

        /// <summary>
        /// Uses a separate event request type and returns the ExecuteAsync result directly, with no
        /// Uncompress step or null check.
        /// </summary>
        public async Task<EntityDomainData> HandleEvent(FilterProgramEvent filterProgramEvent, int id, DateTime eventTime)
        {
            IFilterProgramService svc = ServiceHelper.GetService<IFilterProgramService>();
            FilterProgramEventRequest req = new FilterProgramEventRequest();
            req.Id = id;
            req.EventType = filterProgramEvent;
            req.Time = eventTime;
            return await ExecuteAsync(svc, s => s.HandleEvent(req));
        }

        /// <summary>
        /// Result of the list save is discarded, so callers cannot tell a null response from
        /// success here.
        /// </summary>
        public async Task SaveFromField(List<FilterProgram> filterProgramsList)
        {
            await Save(filterProgramsList, true);
        }

        /// <summary>
        /// Public and callable with any response, but it dereferences response without a null
        /// check. It overwrites all three lookup properties even when the response fields are null.
        /// </summary>
        public List<FilterProgram> LoadFromResponse(FilterProgramResponse response)
        {
            DOsLookup = response.DO_Lookup;
            DIsLookup = response.DI_Lookup;
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            return response.FilterPrograms;
        }

        /// <summary>
        /// Reject data arrives as uint and is sent as int.
        /// </summary>
        public async Task HandleReject(FilterProgramReject filterProgramReject, int id, uint data)
        {
            IFilterProgramService svc = ServiceHelper.GetService<IFilterProgramService>();
            FilterProgramRejectRequest req = new FilterProgramRejectRequest();
            req.Id = id;
            // In an unchecked context values above int.MaxValue wrap to negative, for example
            // 4294967295 becomes -1.
            req.Data = (int)data;
            req.RejectType = filterProgramReject;

            await ExecuteAsync(svc, s => s.HandleReject(req));
        }

        /// <summary>
        /// Fire-and-forget in effect: no response is read and no ErrorCode check is made.
        /// </summary>
        public async Task UpdateLastSample(List<int> idsToUpdate)
        {
            IFilterProgramService svc = ServiceHelper.GetService<IFilterProgramService>();
            FilterProgramRequest req = new FilterProgramRequest();
            req.SelectByIds = idsToUpdate;

            await ExecuteAsync(svc, s => s.UpdateLastSample(req));
        }

        /// <summary>
        /// Like Get(int) but selects by AccessId, with the same exactly-one rule: zero or several
        /// matches give null.
        /// </summary>
        public async Task<FilterProgram> GetByAccessId(int accessId)
        {
            IFilterProgramService svc = ServiceHelper.GetService<IFilterProgramService>();
            FilterProgramRequest req = new FilterProgramRequest();
            req.AccessId = accessId;

            FilterProgramResponse resp = null;

            resp = await ExecuteAsync(svc, s => s.GetData(req));
            Uncompress(resp);

            if (resp == null || resp.FilterPrograms == null || resp.FilterPrograms.Count != 1)
                return null;

            return resp.FilterPrograms[0];
        }

        /// <summary>
        /// Only the response is null-checked, so a response without SearchStrings returns null
        /// through the property rather than through this check.
        /// </summary>
        public async Task<Dictionary<int, string>> GetSearchStrings(List<int> ids)
        {
            IFilterProgramService svc = ServiceHelper.GetService<IFilterProgramService>();
            FilterProgramRequest req = new FilterProgramRequest();
            req.SelectByIds = ids;

            var resp = await ExecuteAsync(svc, s => s.GetSearchStrings(req));
            Uncompress(resp);

            if (resp == null)
                return null;

            return resp.SearchStrings;
        }

        /// <summary>
        /// Static and mutates the response in place. Each ZipData key is an int form of a BitValues
        /// member and selects which response field its payload is deserialized into, replacing
        /// whatever that field held. Keys not listed are ignored, and a null response or ZipData
        /// does nothing.
        /// </summary>
        internal static void Uncompress(FilterProgramResponse response)
        {
            if (response == null || response.ZipData == null)
                return;

            // Only keys present in ZipData are handled, so fields sent uncompressed keep their
            // existing values.
            foreach (var key in response.ZipData.Keys)
            {
                switch (key)
                {
                    // The payload type for each case must match the property's type, because
                    // Deserialize is called with an explicit generic argument per key.
                    case (int)FilterProgramResponse.BitValues.DI_Lookup:
                        response.DI_Lookup = SYTAREX.Common.Utilities.Deserialize<List<DigitalInputLookupData>>(response.ZipData[key]);
                        break;
                    case (int)FilterProgramResponse.BitValues.DO_Lookup:
                        response.DO_Lookup = SYTAREX.Common.Utilities.Deserialize<List<DigitalOutputLookupData>>(response.ZipData[key]);
                        break;
                    case (int)FilterProgramResponse.BitValues.FieldList:
                        response.FieldList = SYTAREX.Common.Utilities.Deserialize<List<IntValidationList>>(response.ZipData[key]);
                        break;
                    case (int)FilterProgramResponse.BitValues.FieldUnits_InUploadDownload:
                        response.FieldUnits_InUploadDownload = SYTAREX.Common.Utilities.Deserialize<List<IntBoolData>>(response.ZipData[key]);
                        break;
                    case (int)FilterProgramResponse.BitValues.FilterPrograms:
                        response.FilterPrograms = SYTAREX.Common.Utilities.Deserialize<List<FilterProgram>>(response.ZipData[key]);
                        break;
                    case (int)FilterProgramResponse.BitValues.GroupsHeaders:
                        response.GroupsHeaders = SYTAREX.Common.Utilities.Deserialize<List<GroupHeader>>(response.ZipData[key]);
                        break;
                    case (int)FilterProgramResponse.BitValues.LookupDataList:
                        response.LookupDataList = SYTAREX.Common.Utilities.Deserialize<List<FilterProgramLookupData>>(response.ZipData[key]);
                        break;
                    // SearchStrings is a dictionary keyed by int, unlike the other payloads, which
                    // are all lists.
                    case (int)FilterProgramResponse.BitValues.SearchStrings:
                        response.SearchStrings = SYTAREX.Common.Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[key]);
                        break;
                    case (int)FilterProgramResponse.BitValues.ValidationList:
                        response.ValidationList = SYTAREX.Common.Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[key]);
                        break;
                }
            }
        }
    }
}
