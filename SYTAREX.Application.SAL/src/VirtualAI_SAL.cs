/*
 * Client-side access layer for virtual AI records, each operation a request and response round
 * trip through IVirtualAIService. Every method builds a VirtualAIRequest whose selector fields
 * choose the query (by id, ids, name, field unit, domain, internal number, or a "Just…" flag),
 * runs it through the inherited ExecuteAsync, then calls Uncompress. Uncompress moves lists that
 * arrive packed in ZipData into the typed response fields, and only after that are those fields
 * null-checked. Some reads also cache related data on the instance for later callers: lookups,
 * field units in upload/download, project, group headers and data logger count. Sample calls
 * return a bool taken from the inherited ErrorCode after the call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Domain.DataClass;

namespace SYTAREX.Application
{
    /// <summary>
    /// Not thread-safe as a shared object: the cached properties below are overwritten by whichever
    /// read finished last, so one instance should serve one caller flow.
    /// </summary>
    public class VirtualAI_SAL : CommonSAL<IVirtualAIService>
    {
        /// <summary>
        /// Set by the field-unit, domain, single-id and access-id reads from the response's
        /// upload/download list; stays at its previous value when a read returns null early.
        /// </summary>
        public List<IntBoolData> FieldUnitsInUploadDownload { get; set; }
        /// <summary>
        /// Public field rather than property; filled from ZipData key 0 by the same reads that set
        /// FieldUnitsInUploadDownload.
        /// </summary>
        public List<SensorLookupData> AIsLookup;
        /// <summary>
        /// Group headers (ZipData key 3) from the last field-unit or domain read, matching the
        /// groupBy passed there.
        /// </summary>
        public List<GroupHeader> SubSystemGroups { get; private set; }
        /// <summary>
        /// Main list query for one field unit. The optional groupBy, filters and sortFields go to
        /// the server unchanged. It is the only read that sets TotalDataLoggers, and the only
        /// field-unit read that sets Project and SubSystemGroups. Returns null, with no cache
        /// update, when the call yields no response or no VirtualAIs list.
        /// </summary>
        public async Task<List<VirtualAI>> GetVirtualAIsInFieldUnit(int fieldUnitId, bool includeProjectData, bool includeLookupData, bool includeElementsCount = false, IccEntityType groupBy = IccEntityType.None, List<int> filters = null, List<int> sortFields = null)
        {

            IVirtualAIService s = ServiceHelper.GetService<IVirtualAIService>();
            VirtualAIRequest request = new VirtualAIRequest()
            {
                SelectFieldUnitId = fieldUnitId,
                IncludeProjectData = includeProjectData,
                IncludeElementsLookups = includeLookupData,
                GetElementsCount = includeElementsCount,
                GroupBy = groupBy,
                Filters = filters,
                SortFields = sortFields
            };
            
            VirtualAIResponse response = null;

            // Uncompress must run before the null test: VirtualAIs can come only as ZipData key 8,
            // so testing first would wrongly return null.
            response = await ExecuteAsync<VirtualAIResponse>(s, service => service.GetData(request));
            Uncompress(response);

            if (response == null || response.VirtualAIs == null)
                return null;

            // These assignments happen only on success, so a failed call keeps the values cached
            // by the previous successful read.
            TotalDataLoggers = response.TotalDataLoggers;
            AIsLookup = response.AIs;
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            Project = response.Project;
            SubSystemGroups = response.GroupsHeaders;
            return response.VirtualAIs;
        }

        /// <summary>
        /// Same as the field-unit query but selected by domain, and it cannot ask for an element
        /// count. TotalDataLoggers is not touched here, so it keeps whatever an earlier field-unit
        /// read stored.
        /// </summary>
        public async Task<List<VirtualAI>> GetVirtualAIsInDomain(int domainId, bool includeProjectData, bool includeLookupData, IccEntityType groupBy = IccEntityType.None, List<int> filters = null, List<int> sortFields = null)
        {
            IVirtualAIService s = ServiceHelper.GetService<IVirtualAIService>();
            VirtualAIRequest request = new VirtualAIRequest()
            {
                SelectDomainId = domainId,
                IncludeProjectData = includeProjectData,
                IncludeElementsLookups = includeLookupData,
                GroupBy = groupBy,
                Filters = filters,
                SortFields = sortFields
            };

            VirtualAIResponse response = null;

            response = await ExecuteAsync<VirtualAIResponse>(s, service => service.GetData(request));
            Uncompress(response);

            if (response == null || response.VirtualAIs == null)
                return null;

            AIsLookup = response.AIs;
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            Project = response.Project;
            SubSystemGroups = response.GroupsHeaders;
            return response.VirtualAIs;
        }

        /// <summary>
        /// Blocking wrapper for callers that cannot await. Running the async Get on the thread pool
        /// through Task.Run keeps its continuations off the caller's synchronization context.
        /// Failures reach the caller wrapped in an AggregateException thrown by Wait.
        /// </summary>
        public VirtualAI GetSync(int virtualAIId)
        {
            VirtualAI data = null;
            Task.Run(async () => { data = await Get(virtualAIId); }).Wait();
            return data;
        }
        /// <summary>
        /// Shortcut for Get(id, false), which asks for no element lookups.
        /// </summary>
        public async Task<VirtualAI> Get(int virtualAIId)
        {
            return await Get(virtualAIId, false);
        }
        /// <summary>
        /// The single-item read that also refreshes AIsLookup and FieldUnitsInUploadDownload;
        /// Project and SubSystemGroups are left as they were.
        /// </summary>
        public async Task<VirtualAI> Get(int virtualAIId, bool includeLookupData)
        {
            IVirtualAIService s = ServiceHelper.GetService<IVirtualAIService>();
            VirtualAIRequest request = new VirtualAIRequest()
            {
                SelectById = virtualAIId,
                IncludeElementsLookups = includeLookupData
            };

            VirtualAIResponse response = null;

            response = await ExecuteAsync<VirtualAIResponse>(s, service => service.GetData(request));
            Uncompress(response);

            // Exactly one match is required. Zero or several records both give null, so a caller
            // cannot tell "not found" from "ambiguous".
            if (response == null || response.VirtualAIs == null || response.VirtualAIs.Count != 1)
                return null;

            AIsLookup = response.AIs;
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            return response.VirtualAIs[0];
        }

        /// <summary>
        /// Batch read by ids. It caches nothing and returns the server list as is, so its order and
        /// count depend on the server, not on the ids list.
        /// </summary>
        public async Task<List<VirtualAI>> Get(List<int> ids)
        {
            IVirtualAIService s = ServiceHelper.GetService<IVirtualAIService>();
            VirtualAIRequest request = new VirtualAIRequest()
            {
                SelectByIds = ids
            };

            VirtualAIResponse response = null;

            response = await ExecuteAsync<VirtualAIResponse>(s, service => service.GetData(request));
            Uncompress(response);

            if (response == null || response.VirtualAIs == null)
                return null;

            return response.VirtualAIs;
        }

        /// <summary>
        /// Name lookup that returns a record only when exactly one record carries that name.
        /// </summary>
        public async Task<VirtualAI> Get(string name)
        {
            IVirtualAIService s = ServiceHelper.GetService<IVirtualAIService>();
            VirtualAIRequest request = new VirtualAIRequest()
            {
                SelectName = name
            };

            VirtualAIResponse response = null;

            response = await ExecuteAsync<VirtualAIResponse>(s, service => service.GetData(request));
            Uncompress(response);

            if (response == null || response.VirtualAIs == null || response.VirtualAIs.Count != 1)
                return null;

            return response.VirtualAIs[0];
        }
        /// <summary>
        /// Finds a record by its internal number within one field unit. Both selectors are sent
        /// together, and null is returned unless a single record matches.
        /// </summary>
        public async Task<VirtualAI> Get(int fieldUnitId, int internalNum)
        {
            IVirtualAIService s = ServiceHelper.GetService<IVirtualAIService>();
            VirtualAIRequest request = new VirtualAIRequest()
            {
                SelectInternalNum = internalNum,
                SelectFieldUnitId = fieldUnitId
            };

            VirtualAIResponse response = null;

            response = await ExecuteAsync<VirtualAIResponse>(s, service => service.GetData(request));
            Uncompress(response);

            if (response == null || response.VirtualAIs == null || response.VirtualAIs.Count != 1)
                return null;

            return response.VirtualAIs[0];
        }
        /// <summary>
        /// Asks only for the validation list (ZipData key 7) through the JustValidationList flag;
        /// no records are returned or cached.
        /// </summary>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            IVirtualAIService s = ServiceHelper.GetService<IVirtualAIService>();
            VirtualAIRequest request = new VirtualAIRequest()
            {
                JustValidationList = true
            };

            VirtualAIResponse response = null;

            response = await ExecuteAsync<VirtualAIResponse>(s, service => service.GetData(request));
            Uncompress(response);

            if (response == null || response.ValidationList == null)
                return null;

            return response.ValidationList;
        }

        /// <summary>
        /// JustUsingBy query whose result arrives as LookupDataList, ZipData key 4.
        /// </summary>
        public async Task<List<LookupData>> GetUsedBy()
        {
            IVirtualAIService s = ServiceHelper.GetService<IVirtualAIService>();
            VirtualAIRequest request = new VirtualAIRequest()
            {
                JustUsingBy = true
            };

            VirtualAIResponse response = null;

            response = await ExecuteAsync<VirtualAIResponse>(s, service => service.GetData(request));
            Uncompress(response);

            if (response == null || response.LookupDataList == null)
                return null;

            return response.LookupDataList;
        }

        /// <summary>
        /// Saves one record by wrapping it in a one-item DataList for Update. The server's reply
        /// must hold exactly one record, otherwise null is returned.
        /// </summary>
        public async Task<VirtualAI> Save(VirtualAI ai)
        {
            // A null argument throws before any service is resolved or any request is sent.
            if (ai == null)
                throw new ArgumentNullException("ai");

            IVirtualAIService s = ServiceHelper.GetService<IVirtualAIService>();
            VirtualAIRequest request = new VirtualAIRequest()
            {
                DataList = new List<VirtualAI>() { ai }
            };

            VirtualAIResponse response = null;

            response = await ExecuteAsync<VirtualAIResponse>(s, service => service.Update(request));
            Uncompress(response);

            if (response == null || response.VirtualAIs == null || response.VirtualAIs.Count != 1)
                return null;

            return response.VirtualAIs[0];
        }

        /// <summary>
        /// Public batch save. UpdateFromField is false here; SaveFromField below sends the same
        /// list with the flag set to true.
        /// </summary>
        public async Task<List<VirtualAI>> Save(List<VirtualAI> ais)
        {
            return await Save(ais, false);
        }
        public async Task<List<VirtualAI>> SaveFromField(List<VirtualAI> ais)
        {
            return await Save(ais, true);
        }

        /// <summary>
        /// Shared batch save. The list is sent as DataList, and the records returned after
        /// Uncompress come back without any count check. An empty list is still sent, since only
        /// null is rejected.
        /// </summary>
        private async Task<List<VirtualAI>> Save(List<VirtualAI> ais, bool fromField)
        {
            if (ais == null)
                throw new ArgumentNullException("ais");

            IVirtualAIService s = ServiceHelper.GetService<IVirtualAIService>();
            VirtualAIRequest request = new VirtualAIRequest()
            {
                DataList = ais,
                UpdateFromField = fromField
            };

            VirtualAIResponse response = null;

            response = await ExecuteAsync<VirtualAIResponse>(s, service => service.Update(request));
            Uncompress(response);

            if (response == null || response.VirtualAIs == null)
                return null;

            return response.VirtualAIs;
        }

        /// <summary>
        /// Returns the internal-number list for a field unit through the JustInternalNumber flag,
        /// read from FieldList (ZipData key 1).
        /// </summary>
        public async Task<List<IntValidationList>> GetInternalNumbers(int fieldUnitId)
        {
            IVirtualAIService s = ServiceHelper.GetService<IVirtualAIService>();
            VirtualAIRequest request = new VirtualAIRequest()
            {
                SelectFieldUnitId = fieldUnitId,
                JustInternalNumber = true
            };

            VirtualAIResponse response = null;

            response = await ExecuteAsync<VirtualAIResponse>(s, service => service.GetData(request));
            Uncompress(response);

            if (response == null || response.FieldList == null)
                return null;

            return response.FieldList;
        }

        /// <summary>
        /// Same FieldList response slot as GetInternalNumbers, but chosen by the
        /// JustInOutInternalNumbers flag.
        /// </summary>
        public async Task<List<IntValidationList>> GetInOutListInternalNumbers(int fieldUnitId)
        {
            IVirtualAIService s = ServiceHelper.GetService<IVirtualAIService>();
            VirtualAIRequest request = new VirtualAIRequest()
            {
                SelectFieldUnitId = fieldUnitId,
                JustInOutInternalNumbers = true
            };

            VirtualAIResponse response = null;

            response = await ExecuteAsync<VirtualAIResponse>(s, service => service.GetData(request));
            Uncompress(response);

            if (response == null || response.FieldList == null)
                return null;

            return response.FieldList;
        }

        /// <summary>
        /// Blocking wrapper built like GetSync, using GetLookup's default domainId of 0.
        /// </summary>
        public List<SensorLookupData> GetLookupSync(int fieldUnitId)
        {
            List<SensorLookupData> data = null;
            
            Task.Run(async () => { data = await GetLookup(fieldUnitId); }).Wait();
            return data;
        }

        /// <summary>
        /// Lookup-only query (JustLookup). domainId defaults to 0 and is always sent next to
        /// fieldUnitId; the result is read from SensorLookupDataList (ZipData key 6) and is not
        /// cached in AIsLookup.
        /// </summary>
        public async Task<List<SensorLookupData>> GetLookup(int fieldUnitId, int domainId = 0)
        {
            IVirtualAIService s = ServiceHelper.GetService<IVirtualAIService>();
            VirtualAIRequest request = new VirtualAIRequest()
            {
                JustLookup = true,
                SelectFieldUnitId = fieldUnitId,
                SelectDomainId = domainId
            };

            VirtualAIResponse response = null;

            response = await ExecuteAsync<VirtualAIResponse>(s, service => service.GetData(request));
            Uncompress(response);

            if (response == null || response.SensorLookupDataList == null)
                return null;

            return response.SensorLookupDataList;
        }

        /// <summary>
        /// Blocking wrapper around Sample for a single field unit. It starts false and keeps that
        /// value if the task fails before assigning, though Wait would then throw anyway.
        /// </summary>
        public bool SampleSync(int fieldUnitId, bool cosOnly = true)
        {
            bool result = false;
            Task.Run(async () => { result = await Sample(fieldUnitId, cosOnly); }).Wait();
            return result;
        }

        /// <summary>
        /// Sends a sampling request for one field unit. cosOnly maps to SampleWithCOS and defaults
        /// to true. The result comes from the inherited ErrorCode, not from the response body.
        /// </summary>
        public async Task<bool> Sample(int fieldUnitId, bool cosOnly = true)
        {
            IVirtualAIService s = ServiceHelper.GetService<IVirtualAIService>();
            VirtualAIRequest request = new VirtualAIRequest()
            {
                SelectFieldUnitId = fieldUnitId,
                SampleWithCOS = cosOnly
            };

            // The response is discarded, so no Uncompress is needed; the outcome depends only on
            // ErrorCode.
            await ExecuteAsync<VirtualAIResponse>(s, service => service.Sample(request));

            // Any value other than NoError, for example a server error code, gives false.
            if (ErrorCode != SytarexServerErrorCodes.NoError)
                return false;

            return true;
        }

        /// <summary>
        /// Same as the single-unit Sample, but all units are sent in one request through
        /// SelectFieldUnitIds.
        /// </summary>
        public async Task<bool> Sample(List<int> fieldUnitIds, bool cosOnly = true)
        {
            IVirtualAIService s = ServiceHelper.GetService<IVirtualAIService>();
            VirtualAIRequest request = new VirtualAIRequest()
            {
                SelectFieldUnitIds = fieldUnitIds,
                SampleWithCOS = cosOnly
            };

            await ExecuteAsync<VirtualAIResponse>(s, service => service.Sample(request));

            if (ErrorCode != SytarexServerErrorCodes.NoError)
                return false;

            return true;
        }


        /// <summary>
        /// Sampling narrowed by both field unit and domain within one request.
        /// </summary>
        public async Task<bool> Sample(int fieldUnitId, int domainId, bool cosOnly = true)
        {
            IVirtualAIService s = ServiceHelper.GetService<IVirtualAIService>();
            VirtualAIRequest request = new VirtualAIRequest()
            {
                SelectFieldUnitId = fieldUnitId,
                SelectDomainId = domainId,
                SampleWithCOS = cosOnly
            };

            await ExecuteAsync<VirtualAIResponse>(s, service => service.Sample(request));

            if (ErrorCode != SytarexServerErrorCodes.NoError)
                return false;

            return true;
        }

        /// <summary>
        /// Updated only by GetVirtualAIsInFieldUnit and GetVirtualAIsInDomain, and only after a
        /// successful read.
        /// </summary>
        public Project Project { get; set; }

        /// <summary>
        /// Samples one record by id. SampleWithCOS is left at the request's default.
        /// </summary>
        public async Task<bool> SampleById(int id)
        {
            IVirtualAIService s = ServiceHelper.GetService<IVirtualAIService>();
            VirtualAIRequest request = new VirtualAIRequest()
            {
                SelectById = id
            };

            await ExecuteAsync<VirtualAIResponse>(s, service => service.Sample(request));

            if (ErrorCode != SytarexServerErrorCodes.NoError)
                return false;

            return true;
        }

        /// <summary>
        /// Lookup data for specific ids. It shares the SensorLookupDataList slot with GetLookup and
        /// does not touch the cached AIsLookup.
        /// </summary>
        public async Task<List<SensorLookupData>> GetLookupByIds(List<int> list)
        {
            IVirtualAIService s = ServiceHelper.GetService<IVirtualAIService>();
            VirtualAIRequest request = new VirtualAIRequest()
            {
                JustLookup = true,
                SelectByIds = list
            };

            VirtualAIResponse response = null;

            response = await ExecuteAsync<VirtualAIResponse>(s, service => service.GetData(request));
            Uncompress(response);

            if (response == null || response.SensorLookupDataList == null)
                return null;

            return response.SensorLookupDataList;
        }

        /// <summary>
        /// Finds the single record tied to an access id, always asking for element lookups, and
        /// refreshes the same two caches as Get(id, includeLookupData).
        /// </summary>
        public async Task<VirtualAI> GetByAccessId(int accessId)
        {
            IVirtualAIService s = ServiceHelper.GetService<IVirtualAIService>();
            VirtualAIRequest request = new VirtualAIRequest()
            {
                AccessId = accessId,
                IncludeElementsLookups = true
            };

            VirtualAIResponse response = null;

            response = await ExecuteAsync<VirtualAIResponse>(s, service => service.GetData(request));
            Uncompress(response);

            if (response == null || response.VirtualAIs == null || response.VirtualAIs.Count != 1)
                return null;

            AIsLookup = response.AIs;
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            return response.VirtualAIs[0];
        }

        /// <summary>
        /// Data logger count from the last successful GetVirtualAIsInFieldUnit; zero until one
        /// completes.
        /// </summary>
        public int TotalDataLoggers { get; set; }

        /// <summary>
        /// Update call with no result. Success or failure can only be seen afterwards through the
        /// inherited error state.
        /// </summary>
        public async Task UpdateLastSample(List<int> idsToUpdate)
        {
            IVirtualAIService s = ServiceHelper.GetService<IVirtualAIService>();
            VirtualAIRequest request = new VirtualAIRequest()
            {
                SelectByIds = idsToUpdate
            };

            await ExecuteAsync<VirtualAIResponse>(s, service => service.UpdateLastSample(request));
        }

        /// <summary>
        /// Maps ids to their search strings, which come in SearchStrings (ZipData key 5).
        /// </summary>
        public async Task<Dictionary<int, string>> GetSearchStrings(List<int> ids)
        {

            IVirtualAIService s = ServiceHelper.GetService<IVirtualAIService>();
            VirtualAIRequest request = new VirtualAIRequest()
            {
                SelectByIds = ids
            };

            VirtualAIResponse response = await ExecuteAsync<VirtualAIResponse>(s, service => service.GetSearchStrings(request));
            Uncompress(response);
            // Unlike the other reads, a response without a dictionary is not caught here. The
            // method then returns the null SearchStrings value itself.
            if (response == null)
                return null;

            return response.SearchStrings;
        }

        /// <summary>
        /// Fills the typed response fields from ZipData, keyed by slot number. A missing response
        /// or missing ZipData leaves the response untouched. Keys outside 0 to 8 are ignored, and a
        /// present key overwrites whatever its field already held. For example, a response whose
        /// ZipData holds only keys 0 and 8 ends with AIs and VirtualAIs set, and every other list
        /// field keeps its original value.
        /// </summary>
        internal static void Uncompress(VirtualAIResponse response)
        {
            if (response == null || response.ZipData == null)
                return;

            // Enumerating the keys rather than indexing 0 to 8 means only the slots the server
            // actually filled get deserialized.
            foreach (int i in response.ZipData.Keys)
            {
                // Each slot has one target type. Keys 0 and 6 both hold SensorLookupData lists but
                // go to different fields, AIs and SensorLookupDataList, so the slot number, not
                // the type, decides where the data lands.
                switch (i)
                {
                    case 0:
                        response.AIs = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[i]);
                        break;
                    case 1:
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[i]);
                        break;
                    case 2:
                        response.FieldUnits_InUploadDownload = Utilities.Deserialize<List<IntBoolData>>(response.ZipData[i]);
                        break;
                    case 3:
                        response.GroupsHeaders = Utilities.Deserialize<List<GroupHeader>>(response.ZipData[i]);
                        break;
                    case 4:
                        response.LookupDataList = Utilities.Deserialize<List<LookupData>>(response.ZipData[i]);
                        break;
                    case 5:
                        response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[i]);
                        break;
                    case 6:
                        response.SensorLookupDataList = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[i]);
                        break;
                    case 7:
                        response.ValidationList = Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[i]);
                        break;
                    case 8:
                        response.VirtualAIs = Utilities.Deserialize<List<VirtualAI>>(response.ZipData[i]);
                        break;
                }
            }
        }
    }
}
