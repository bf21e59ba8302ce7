/*
 * Wraps calls to an impact service for the client side. Each public method gets the service, fills
 * an ImpactRequest (or an ImpactRejectRequest) whose select fields and flags choose what comes
 * back, awaits it through the inherited ExecuteAsync, and then runs Uncompress on the response
 * before reading it. Uncompress moves any serialized payloads in ZipData, keyed by small integers,
 * into the response's typed properties. The two list queries by field unit and by domain also keep
 * lookups, project data, the timestamp and group headers on the instance, so those properties hold
 * data only after such a call. Absent or mismatched results come back as null.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Collections.Generic;
using System.Threading.Tasks;
using TrackableEntities.Client;

namespace SYTAREX.Application
{
    /// <summary>
    /// ExecuteAsync and TimeStamp come from CommonSAL. The public properties here act as a cache
    /// that GetByFieldUnitId and GetByDomainId fill for callers to read afterwards.
    /// </summary>
    public class ImpactSAL : CommonSAL<IImpactService>
    {
        /// <summary>
        /// This and the next three lookup lists are assigned only when a list query runs with
        /// includeLookupData true. Otherwise they keep whatever an earlier call left, or stay null.
        /// </summary>
        public List<DigitalOutputLookupData> DOsLookup { get; set; }

        public List<LookupData> FieldUnitsLookup { get; set; }

        public List<IOModuleLookupData> RoutersLookup { get; set; }

        public List<SYTAREX.Domain.DataClass.IntBoolData> FieldUnitsInUploadDownload { get; set; }

        /// <summary>
        /// Assigned only when a list query passes includeProjectData true.
        /// </summary>
        public SYTAREX.Domain.Project Project { get; set; }

        /// <summary>
        /// Replaced on every list query that gets a response with Impacts, whatever the flags are.
        /// It can become null if the response carries no group headers.
        /// </summary>
        public List<GroupHeader> SubSystemGroups { get; private set; }

        public async Task<Impact> Get(int id)
        {
            var service = ServiceHelper.GetService<IImpactService>(false);

            // A single SelectById asks GetData for one impact. The Impacts list is read only after
            // Uncompress, because it may arrive packed in ZipData under key 4.
            var request = new ImpactRequest { SelectById = id };
            var response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            // Exactly one result is required. Zero matches, or two impacts sharing the id, both
            // give null instead of an exception.
            if (response == null || response.Impacts == null || response.Impacts.Count != 1)
            {
                return null;
            }

            return response.Impacts[0];
        }

        public async Task<List<Impact>> Get(List<int> ids)
        {
            var service = ServiceHelper.GetService<IImpactService>(false);

            // The id list is passed through unchanged, so its handling when null or empty is up to
            // the service.
            var request = new ImpactRequest { SelectByIds = ids };
            var response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            // Unlike the single-id overload, the count is not checked. An empty list is returned
            // as an empty list, not null.
            if (response == null || response.Impacts == null)
            {
                return null;
            }

            return response.Impacts;
        }

        public async Task<Impact> Get(int fieldUnitId, int internalNum)
        {
            var service = ServiceHelper.GetService<IImpactService>(false);

            // Both selectors are sent together, so the impact is looked up by its internal number
            // within one field unit.
            var request = new ImpactRequest { SelectInternalNum = internalNum, SelectFieldUnitId = fieldUnitId };
            var response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.Impacts == null || response.Impacts.Count != 1)
            {
                return null;
            }

            return response.Impacts[0];
        }

        public async Task<List<Impact>> GetByFieldUnitId(int fieldUnitId, bool includeLookupData, bool includeProjectData, IccEntityType groupBy = default(IccEntityType), List<int> filters = null, List<int> sortFields = null)
        {
            var service = ServiceHelper.GetService<IImpactService>(false);

            // When grouping is not given it is sent as the enum's zero value, and null filters or
            // sort fields are sent as null.
            var request = new ImpactRequest { SelectFieldUnitId = fieldUnitId, IncludeProjectData = includeProjectData, IncludeElementsLookups = includeLookupData, GroupBy = groupBy, Filters = filters, SortFields = sortFields };
            var response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.Impacts == null)
            {
                return null;
            }

            if (includeProjectData)
            {
                // Stored only on request, so a call without project data leaves the Project from
                // an earlier call in place.
                Project = response.Project;
            }

            if (includeLookupData)
            {
                DOsLookup = response.DO_Lookup;
                FieldUnitsLookup = response.FieldUnits_Lookup;
                RoutersLookup = response.Routers_Lookup;
                FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            }

            // Both values are overwritten on each successful call. The instance therefore reflects
            // only the most recent list query.
            this.TimeStamp = response.TimeStamp;
            this.SubSystemGroups = response.GroupsHeaders;

            return response.Impacts;
        }

        /// <summary>
        /// fieldUnitId defaults to 0 and is sent with the domain id, so callers can narrow a domain
        /// query to one field unit.
        /// </summary>
        public async Task<List<Impact>> GetByDomainId(int domainId, bool includeLookupData, bool includeProjectData, IccEntityType groupBy = default(IccEntityType), List<int> filters = null, List<int> sortFields = null, int fieldUnitId = 0)
        {
            var service = ServiceHelper.GetService<IImpactService>(false);

            var request = new ImpactRequest { SelectFieldUnitId = fieldUnitId, SelectDomainId = domainId, IncludeProjectData = includeProjectData, IncludeElementsLookups = includeLookupData, GroupBy = groupBy, Filters = filters, SortFields = sortFields };
            var response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.Impacts == null)
            {
                return null;
            }

            // Same caching rules as GetByFieldUnitId: project and lookups only when asked for,
            // while the timestamp and groups are always replaced.
            if (includeProjectData)
            {
                Project = response.Project;
            }

            if (includeLookupData)
            {
                DOsLookup = response.DO_Lookup;
                FieldUnitsLookup = response.FieldUnits_Lookup;
                RoutersLookup = response.Routers_Lookup;
                FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            }

            this.TimeStamp = response.TimeStamp;
            this.SubSystemGroups = response.GroupsHeaders;

            return response.Impacts;
        }

        public async Task<List<LookupData>> GetIOByModuleId(int moduleId)
        {
            var service = ServiceHelper.GetService<IImpactService>(false);

            // The module id travels in SelectById, but the request goes to GetUsedIO rather than
            // GetData. The answer is read from IOLookupDataList.
            var request = new ImpactRequest { SelectById = moduleId };
            var response = await ExecuteAsync(service, s => s.GetUsedIO(request));

            Uncompress(response);

            if (response == null || response.IOLookupDataList == null)
            {
                return null;
            }

            return response.IOLookupDataList;
        }

        public async Task<List<IntValidationList>> GetInternalNumbers(int fieldUnitId)
        {
            var service = ServiceHelper.GetService<IImpactService>(false);

            // The JustInternalNumber flag makes the response carry InternalNumbers for the field
            // unit instead of impacts.
            var request = new ImpactRequest { SelectFieldUnitId = fieldUnitId, JustInternalNumber = true };
            var response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.InternalNumbers == null)
            {
                return null;
            }

            return response.InternalNumbers;
        }

        public async Task<List<NameAddrValidationList>> GetValidationList()
        {
            var service = ServiceHelper.GetService<IImpactService>(false);

            // No selector is set, so the result depends only on the JustValidationList flag.
            var request = new ImpactRequest { JustValidationList = true };
            var response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.ValidationList == null)
            {
                return null;
            }

            return response.ValidationList;
        }

        public async Task<Impact> Save(Impact impact)
        {
            // The argument is checked before the service is resolved, so a null argument never
            // reaches the service.
            if (impact == null)
                throw new System.ArgumentNullException("impact");

            var service = ServiceHelper.GetService<IImpactService>(false);

            // UpdateFromField keeps its default here; SaveFromField is the variant that sets it.
            var request = new ImpactRequest { DataList = new List<Impact> { impact } };
            var response = await ExecuteAsync(service, s => s.Update(request));

            Uncompress(response);

            if (response == null || response.Impacts == null || response.Impacts.Count != 1)
            {
                return null;
            }

            return response.Impacts[0];
        }

        /// <summary>
        /// Forwards to the private overload with fromField false; SaveFromField below passes true.
        /// </summary>
        public async Task<List<Impact>> Save(List<Impact> impacts)
        {
            return await Save(impacts, false);
        }

        public async Task<List<Impact>> SaveFromField(List<Impact> impacts)
        {
            return await Save(impacts, true);
        }

        /// <summary>
        /// Both list save paths send the whole list in one Update call and return the impacts
        /// echoed back by the service.
        /// </summary>
        private async Task<List<Impact>> Save(List<Impact> impacts, bool fromField)
        {
            if (impacts == null)
                throw new System.ArgumentNullException("impacts");

            var service = ServiceHelper.GetService<IImpactService>(false);

            var request = new ImpactRequest { UpdateFromField = fromField, DataList = impacts };
            var response = await ExecuteAsync(service, s => s.Update(request));

            Uncompress(response);

            if (response == null || response.Impacts == null)
            {
                return null;
            }

            return response.Impacts;
        }

        public async Task<Impact> SaveFromField(Impact impact)
        {
            if (impact == null)
                throw new System.ArgumentNullException("impact");
            // An entity whose tracking state is Unchanged is returned as the same instance without
            // any service call. The list overload applies no such filter.
            if (impact.TrackingState == TrackableEntities.TrackingState.Unchanged)
                return impact;

            var service = ServiceHelper.GetService<IImpactService>(false);

            var request = new ImpactRequest { DataList = new List<Impact> { impact } };
            // Setting the flag after the initializer has the same effect as setting it inside it,
            // since the request has not been sent yet.
            request.UpdateFromField = true;
            var response = await ExecuteAsync(service, s => s.Update(request));

            Uncompress(response);

            if (response == null || response.Impacts == null || response.Impacts.Count != 1)
            {
                return null;
            }

            return response.Impacts[0];
        }

        public async Task<List<IOModuleLookupData>> GetLookup(int fieldUnitId)
        {
            var service = ServiceHelper.GetService<IImpactService>(false);

            // JustLookup selects lookup data for one field unit; the result is read from
            // LookupDataList, not Impacts.
            var request = new ImpactRequest { JustLookup = true, SelectFieldUnitId = fieldUnitId };
            var response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.LookupDataList == null)
            {
                return null;
            }

            return response.LookupDataList;
        }

        public async Task<List<IOModuleLookupData>> GetLookupByDomain(int domainId)
        {
            var service = ServiceHelper.GetService<IImpactService>(false);

            // Same request as GetLookup, but it selects by domain and leaves the field unit
            // selector at its default.
            var request = new ImpactRequest { JustLookup = true, SelectDomainId = domainId };
            var response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.LookupDataList == null)
            {
                return null;
            }

            return response.LookupDataList;
        }

        public async Task<List<LookupData>> GetUsedBy(int fieldUnitId)
        {
            var service = ServiceHelper.GetService<IImpactService>(false);

            // JustUsingBy shares the IOLookupDataList result field with GetIOByModuleId.
            var request = new ImpactRequest { JustUsingBy = true, SelectFieldUnitId = fieldUnitId };
            var response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.IOLookupDataList == null)
            {
                return null;
            }

            return response.IOLookupDataList;
        }

        public async Task HandleReject(SYTAREX.Domain.Impact.ImpactReject impactReject, int id, uint data)
        {
            var service = ServiceHelper.GetService<IImpactService>(false);

            // The uint is cast to int. In the default unchecked context, values above int.MaxValue
            // wrap to negative: 4294967295 becomes -1.
            var request = new ImpactRejectRequest { Id = id, Data = (int)data, RejectType = impactReject };
            // No response is read or decompressed, so the caller learns of failure only through
            // whatever ExecuteAsync raises.
            await ExecuteAsync(service, s => s.HandleReject(request));
        }

        public async Task<Dictionary<int, string>> GetSearchStrings(List<int> ids)
        {
            var service = ServiceHelper.GetService<IImpactService>(false);

            var request = new ImpactRequest { SelectByIds = ids };
            var response = await ExecuteAsync(service, s => s.GetSearchStrings(request));

            Uncompress(response);

            // Only the response itself is checked, so SearchStrings can still come back null if
            // the service sent none.
            if (response == null)
            {
                return null;
            }

            return response.SearchStrings;
        }

        /// <summary>
        /// Internal and static, so other classes in the assembly can decode an ImpactResponse
        /// without an instance.
        /// </summary>
        internal static void Uncompress(ImpactResponse response)
        {
            // Without ZipData the response is left exactly as it was received, and its plain
            // properties are used directly.
            if (response == null || response.ZipData == null) return;
            // Each key fills one typed property, overwriting whatever it held. For example, key 4
            // replaces Impacts. Keys outside 0 to 10 are skipped silently.
            foreach (int key in response.ZipData.Keys)
            {
                switch (key)
                {
                    case 0:
                        // Each case deserializes the payload stored under its key into the exact
                        // type its target property declares.
                        response.DO_Lookup = Utilities.Deserialize<List<DigitalOutputLookupData>>(response.ZipData[key]);
                        break;
                    case 1:
                        response.FieldUnits_InUploadDownload = Utilities.Deserialize<List<SYTAREX.Domain.DataClass.IntBoolData>>(response.ZipData[key]);
                        break;
                    case 2:
                        response.FieldUnits_Lookup = Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                        break;
                    case 3:
                        response.GroupsHeaders = Utilities.Deserialize<List<GroupHeader>>(response.ZipData[key]);
                        break;
                    case 4:
                        response.Impacts = Utilities.Deserialize<List<Impact>>(response.ZipData[key]);
                        break;
                    case 5:
                        response.InternalNumbers = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[key]);
                        break;
                    case 6:
                        response.IOLookupDataList = Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                        break;
                    case 7:
                        response.LookupDataList = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    case 8:
                        response.Routers_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    case 9:
                        // Key 9 is the only case that decodes to a dictionary, and
                        // GetSearchStrings returns it.
                        response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[key]);
                        break;
                    case 10:
                        response.ValidationList = Utilities.Deserialize<List<NameAddrValidationList>>(response.ZipData[key]);
                        break;
                }
            }
        }
    }
}
