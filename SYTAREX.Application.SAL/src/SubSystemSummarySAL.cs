/*
 * Gives callers access to subsystem summaries through ISubSystemSummaryService. Each method builds
 * a SubSystemSummaryRequest with selectors and flags, runs it through the inherited ExecuteAsync,
 * and expands ZipData with Uncompress before checking DataList. Besides returning data, several
 * methods keep state on the instance: UpdateLookups stores FieldUnits and Domains, and the grouped
 * queries store SubSystemGroups and SubSystemSummaries. After awaiting those calls, callers read
 * the results from these properties, and each call overwrites what the previous one left.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SYTAREX.Application
{
    public class SubSystemSummarySAL : CommonSAL<ISubSystemSummaryService>
    {
        /// <summary>
        /// Set by GetByFieldUnitIdAsync and GetByDomainAsync; both are left untouched when those
        /// calls get no DataList back.
        /// </summary>
        public List<GroupHeader> SubSystemGroups { get; set; }
        public List<SubSystemSummary> SubSystemSummaries { get; set; }

        public async Task<SubSystemSummary> Get(int subSystemId)
        {
            return await Get(subSystemId, false);
        }

        /// <summary>
        /// Lookups are refreshed only when exactly one summary comes back; otherwise null is
        /// returned and the cached FieldUnits and Domains keep their earlier values.
        /// </summary>
        public async Task<SubSystemSummary> Get(int subSystemId, bool includeLookupData)
        {
            var service = ServiceHelper.GetService<ISubSystemSummaryService>();

            var request = new SubSystemSummaryRequest();
            request.SelectById = subSystemId;
            request.IncludeLookupData = includeLookupData;

            var value = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(value);

            if (value == null || value.DataList == null || value.DataList.Count != 1) return null;
            UpdateLookups(value);
            return value.DataList[0];
        }

        /// <summary>
        /// Overwrites both lookup lists unconditionally, so a response that lacks them sets the
        /// properties to null.
        /// </summary>
        private void UpdateLookups(SubSystemSummaryResponse response)
        {
            FieldUnits = response.FieldUnits;
            Domains = response.Domains;
        }

        /// <summary>
        /// Unlike the other getters, this one does not call UpdateLookups, so cached lookups stay
        /// as they were.
        /// </summary>
        public async Task<List<SubSystemSummary>> Get(List<int> ids)
        {
            var service = ServiceHelper.GetService<ISubSystemSummaryService>();

            var request = new SubSystemSummaryRequest();
            request.SelectByIds = ids;

            var value = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(value);

            if (value == null || value.DataList == null) return null;
            return value.DataList;
        }

        /// <summary>
        /// Runs the async query on a thread-pool task and blocks on Wait. The result is the first
        /// summary, or null for an empty or missing list. A failure inside the task surfaces from
        /// Wait as an AggregateException. Project and lookup data are not requested.
        /// </summary>
        public SubSystemSummary GetByFieldUnitIdSync(int id)
        {
            SubSystemSummary data = null;
            Task.Run(async () =>
            {
                var list = await GetByFieldUnitId(id, false);
                if (list != null)
                    data = list.FirstOrDefault();
            }).Wait();
            return data;
        }

        public async Task<List<SubSystemSummary>> GetByFieldUnitId(int fieldUnitId, bool includeProjectData)
        {
            return await GetByFieldUnitId(fieldUnitId, includeProjectData, false);
        }

        public async Task<List<SubSystemSummary>> GetByFieldUnitId(int fieldUnitId, bool includeProjectData, bool includeLookupData)
        {
            var service = ServiceHelper.GetService<ISubSystemSummaryService>();

            var request = new SubSystemSummaryRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.IncludeProjectData = includeProjectData;
            request.IncludeLookupData = includeLookupData;

            var value = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(value);

            if (value == null || value.DataList == null) return null;

            UpdateLookups(value);
            return value.DataList;
        }

        /// <summary>
        /// Returns nothing. Results land in SubSystemGroups and SubSystemSummaries, and lookups are
        /// refreshed; a response without DataList leaves all of them unchanged.
        /// </summary>
        public async Task GetByFieldUnitIdAsync(int fieldUnitId, IccEntityType groupBy)
        {
            var service = ServiceHelper.GetService<ISubSystemSummaryService>();

            var request = new SubSystemSummaryRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.GroupBy = groupBy;

            var value = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(value);

            if (value == null || value.DataList == null) return;
            SubSystemGroups = value.GroupsHeaders;
            // A missing group list becomes an empty one, so readers can enumerate SubSystemGroups
            // without a null check after this call.
            if (SubSystemGroups == null)
                SubSystemGroups = new List<GroupHeader>();
            SubSystemSummaries = value.DataList;

            UpdateLookups(value);
        }

        /// <summary>
        /// The selector depends on entityType. For SubSystemSummary, subSystemType is reinterpreted
        /// as the entity type and subSystemId becomes SelectById. Otherwise subSystemId goes to the
        /// domain or field-unit selector according to subSystemType, or is dropped. For example,
        /// entityType Domain with subSystemType equal to (int)IccEntityType.FieldUnit and id 7
        /// sends SelectByEntityType Domain with SelectFieldUnitId 7. The service response is
        /// discarded.
        /// </summary>
        public async Task ClearAccWarnings(int subSystemType, int subSystemId, IccEntityType entityType, int accType)
        {
            var service = ServiceHelper.GetService<ISubSystemSummaryService>();

            var request = new SubSystemSummaryRequest();
            request.SelectByEntityType = entityType;
            if ((int)entityType == (int)IccEntityType.SubSystemSummary)
            {
                request.SelectByEntityType = (IccEntityType)subSystemType;
                request.SelectById = subSystemId;
            }
            else if (subSystemType == (int)IccEntityType.Domain)
                request.SelectDomainId = subSystemId;
            else if (subSystemType == (int)IccEntityType.FieldUnit)
                request.SelectFieldUnitId = subSystemId;
            request.SelectedGroup = accType;

            await ExecuteAsync(service, s => s.ClearAccWarnings(request));
        }

        /// <summary>
        /// Always groups by domain and also caches summaries and groups. SubSystemGroups takes
        /// GroupsHeaders as is, so here it can be null.
        /// </summary>
        public async Task<List<SubSystemSummary>> GetByDomainAsync(int domainId, bool includeProjectData, bool includeLookupData)
        {
            var service = ServiceHelper.GetService<ISubSystemSummaryService>();

            var request = new SubSystemSummaryRequest();
            request.SelectDomainId = domainId;
            request.IncludeProjectData = includeProjectData;
            request.GroupBy = IccEntityType.Domain;
            request.IncludeLookupData = includeLookupData;

            var value = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(value);

            if (value == null || value.DataList == null) return null;
            UpdateLookups(value);
            SubSystemSummaries = value.DataList;
            SubSystemGroups = value.GroupsHeaders;

            return value.DataList;
        }

        /// <summary>
        /// A null argument throws before the service is reached. Only a response with exactly one
        /// record is returned.
        /// </summary>
        public async Task<SubSystemSummary> Save(SubSystemSummary subSystemSummary)
        {
            if (subSystemSummary == null)
                throw new ArgumentNullException("subSystemSummary");

            var service = ServiceHelper.GetService<ISubSystemSummaryService>();

            var request = new SubSystemSummaryRequest();
            request.DataList = new List<SubSystemSummary>() { subSystemSummary };

            var value = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(value);

            if (value == null || value.DataList == null || value.DataList.Count != 1) return null;
            return value.DataList[0];
        }

        /// <summary>
        /// The list is sent unchanged; an empty list still goes to Update.
        /// </summary>
        public async Task<List<SubSystemSummary>> Save(List<SubSystemSummary> subSystemsSummary)
        {
            if (subSystemsSummary == null)
                throw new ArgumentNullException("subSystemsSummary");

            var service = ServiceHelper.GetService<ISubSystemSummaryService>();

            var request = new SubSystemSummaryRequest();
            request.DataList = subSystemsSummary;

            var value = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(value);

            if (value == null || value.DataList == null) return null;
            return value.DataList;
        }

        /// <summary>
        /// Private setters mean these change only through UpdateLookups.
        /// </summary>
        public List<FldUnitViewLookupData> FieldUnits { get; private set; }
        public List<LookupData> Domains { get; private set; }

        /// <summary>
        /// Sends an empty request; the response is neither uncompressed nor read.
        /// </summary>
        public async Task UpdateElementsStatuses()
        {
            var service = ServiceHelper.GetService<ISubSystemSummaryService>();

            var request = new SubSystemSummaryRequest();

            var value = await ExecuteAsync(service, s => s.UpdateAllElementsStatuses(request));
        }

        /// <summary>
        /// Each ZipData key from 0 to 13 fills one response list, replacing any value already
        /// there; unknown keys are skipped. Key 1 supplies DataList, which every getter checks, so
        /// this must run before those checks. Several keys share a type, such as 0 and 12 for
        /// sensor lookups, so the key alone decides which property is filled.
        /// </summary>
        internal static void Uncompress(SubSystemSummaryResponse response)
        {
            if (response == null || response.ZipData == null) return;
            foreach (var key in response.ZipData.Keys)
            {
                switch (key)
                {
                    case 0:
                        response.AIs = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[key]);
                        break;
                    case 1:
                        response.DataList = Utilities.Deserialize<List<SubSystemSummary>>(response.ZipData[key]);
                        break;
                    case 2:
                        response.DIs = Utilities.Deserialize<List<DigitalInputLookupData>>(response.ZipData[key]);
                        break;
                    case 3:
                        response.Domains = Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                        break;
                    case 4:
                        response.DOs = Utilities.Deserialize<List<DigitalOutputLookupData>>(response.ZipData[key]);
                        break;
                    case 5:
                        response.ExternalFlags = Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                        break;
                    case 6:
                        response.FertFarms = Utilities.Deserialize<List<FertFarmLookupData>>(response.ZipData[key]);
                        break;
                    case 7:
                        response.FertPumps = Utilities.Deserialize<List<FertPumpLookupData>>(response.ZipData[key]);
                        break;
                    case 8:
                        response.FieldUnits = Utilities.Deserialize<List<FldUnitViewLookupData>>(response.ZipData[key]);
                        break;
                    case 9:
                        response.GroupsHeaders = Utilities.Deserialize<List<GroupHeader>>(response.ZipData[key]);
                        break;
                    case 10:
                        response.InternalFlags = Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                        break;
                    case 11:
                        response.Meters = Utilities.Deserialize<List<MeterLookupData>>(response.ZipData[key]);
                        break;
                    case 12:
                        response.Sensors = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[key]);
                        break;
                    case 13:
                        response.VirtualMeters = Utilities.Deserialize<List<MeterLookupData>>(response.ZipData[key]);
                        break;
                }
            }
        }
    }
}
