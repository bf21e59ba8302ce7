/*
 * Client-side access to fert farm data. Each public call builds a FertFarmRequest with selection
 * flags and sends it through ExecuteAsync on the service from ServiceHelper. Uncompress then fills
 * any list the service packed into ZipData, and only after that is the result checked for null.
 * Several fetch methods also copy side lists (main lines, pumps, field units in upload/download,
 * group headers) into instance properties, so those properties hold whatever the last call that
 * set them received. Read them only after awaiting the call that fills them. LoadFromResponse does
 * the same copying for a response obtained elsewhere.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using SYTAREX.Service.Helper;
using SYTAREX.Domain.DataClass;
using SYTAREX.Common;

namespace SYTAREX.Application
{
    /// <summary>
    /// Instance state is not merged across calls: each method that sets a property replaces its
    /// previous value, and methods that don't set it leave the old value in place.
    /// </summary>
    public class FertFarm_SAL : CommonSAL<IFertFarmService>
    {
        /// <summary>
        /// Set by Get(), Get(id), the full GetByFieldUnit and GetBydomain overloads, and
        /// LoadFromResponse; other calls leave it unchanged.
        /// </summary>
        public List<IntBoolData> FieldUnitsInUploadDownload { get; set; }
        /// <summary>
        /// The setter is private, so only the full GetByFieldUnit and GetBydomain overloads and
        /// LoadFromResponse can replace the group headers.
        /// </summary>
        public List<GroupHeader> SubSystemGroups { get; private set; }
        /// <summary>
        /// Sends a request with no selection field set, returns every fert farm the service gives
        /// back, and updates only FieldUnitsInUploadDownload.
        /// </summary>
        public async Task<List<Domain.FertFarm>> Get()
        {
            var service = ServiceHelper.GetService<IFertFarmService>();
            FertFarmRequest request = new FertFarmRequest();

            FertFarmResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            // Uncompress must run before the null check, because FertFarms may arrive only inside
            // ZipData; checking first would return null for a response that does carry data.
            Uncompress(response);

            if (response == null || response.FertFarms == null) return null;

            // Reached only when FertFarms is present; on a null return the property keeps the
            // value from an earlier call.
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;

            return response.FertFarms;
        }

        /// <summary>
        /// Selects by the given ids and touches none of the instance properties.
        /// </summary>
        public async Task<List<Domain.FertFarm>> GetByIds(List<int> ids)
        {
            var service = ServiceHelper.GetService<IFertFarmService>();
            FertFarmRequest request = new FertFarmRequest();
            request.SelectByIds = ids;

            FertFarmResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.FertFarms == null) return null;

            return response.FertFarms;
        }

        /// <summary>
        /// Shorthand for the full overload with elements excluded, no grouping, and null filters
        /// and sort fields.
        /// </summary>
        public async Task<List<Domain.FertFarm>> GetByFieldUnit(int fieldUnitID)
        {
            return await GetByFieldUnit(
                fieldUnitID, 
                includeElements: false,
                groupBy:    IccEntityType.None);
        }
        
        /// <summary>
        /// For example, calling with fieldUnitID 5, includeElements true and groupBy None sends
        /// SelectFieldUnitId 5 and IncludeElements true. On success it replaces all four side
        /// properties.
        /// </summary>
        public async Task<List<Domain.FertFarm>> GetByFieldUnit(
            int fieldUnitID,
            bool includeElements,
            IccEntityType groupBy = IccEntityType.None,
            List<int> filters = null,
            List<int> sortFields = null)
        {
            var service = ServiceHelper.GetService<IFertFarmService>();
            FertFarmRequest request = new FertFarmRequest();
            request.IncludeElements = includeElements;
            request.SelectFieldUnitId = fieldUnitID;
            request.GroupBy = groupBy;
            request.Filters = filters;
            request.SortFields = sortFields;

            FertFarmResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.FertFarms == null) return null;

            // All four side lists are replaced together, so any list the response lacks becomes
            // null here, not the old value.
            MainLines = response.MainLines;
            FertPumps = response.FertPumps;
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            SubSystemGroups = response.GroupsHeaders;

            return response.FertFarms;
        }

        public async Task<List<Domain.FertFarm>> GetBydomain(int domainId)
        {
            return await GetBydomain(
                domainId,
                includeElements: false,
                groupBy: IccEntityType.None);
        }

        /// <summary>
        /// Same flow as the full GetByFieldUnit, but the request selects by SelectDomainId instead
        /// of a field unit.
        /// </summary>
        public async Task<List<Domain.FertFarm>> GetBydomain(
            int domainId, 
            bool includeElements,
            IccEntityType groupBy = IccEntityType.None,
            List<int> filters = null,
            List<int> sortFields = null)
        {
            var service = ServiceHelper.GetService<IFertFarmService>();
            FertFarmRequest request = new FertFarmRequest();
            request.SelectDomainId = domainId;
            request.IncludeElements = includeElements;
            request.GroupBy = groupBy;
            request.Filters = filters;
            request.SortFields = sortFields;

            FertFarmResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.FertFarms == null) return null;

            MainLines = response.MainLines;
            FertPumps = response.FertPumps;
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            SubSystemGroups = response.GroupsHeaders;

            return response.FertFarms;
        }

        /// <summary>
        /// JustLookup makes the service answer in LookupDataList instead of FertFarms, so the null
        /// check is on that list. No instance property is updated.
        /// </summary>
        public async Task<List<FertFarmLookupData>> GetLookupByFieldUnit(int fieldUnitID)
        {
            var service = ServiceHelper.GetService<IFertFarmService>();
            FertFarmRequest request = new FertFarmRequest();
            request.SelectFieldUnitId = fieldUnitID;
            request.JustLookup = true;

            FertFarmResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.LookupDataList == null) return null;
            return response.LookupDataList;
        }

        /// <summary>
        /// Sets both the field unit and the domain id, so the lookup is narrowed by both at once.
        /// </summary>
        public async Task<List<FertFarmLookupData>> GetLookup(int fieldUnitID, int domainId)
        {
            var service = ServiceHelper.GetService<IFertFarmService>();
            FertFarmRequest request = new FertFarmRequest();
            request.SelectFieldUnitId = fieldUnitID;
            request.SelectDomainId = domainId;
            request.JustLookup = true;

            FertFarmResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.LookupDataList == null) return null;
            return response.LookupDataList;
        }

        /// <summary>
        /// includeLookupData is sent as IncludeElements. The result must contain exactly one farm:
        /// a response with 0 or 2 farms returns null and leaves the properties untouched.
        /// SubSystemGroups is not updated here.
        /// </summary>
        public async Task<Domain.FertFarm> Get(int id, bool includeLookupData = false)
        {
            var service = ServiceHelper.GetService<IFertFarmService>();
            FertFarmRequest request = new FertFarmRequest();
            request.Id = id;
            request.IncludeElements = includeLookupData;

            FertFarmResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);

            if (response == null
                || response.FertFarms == null
                || response.FertFarms.Count != 1) return null;

            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            FertPumps = response.FertPumps;
            MainLines = response.MainLines;

            return response.FertFarms[0];
        }

        /// <summary>
        /// JustValidationList asks only for the validation list, which is returned as received.
        /// </summary>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            var service = ServiceHelper.GetService<IFertFarmService>();
            FertFarmRequest request = new FertFarmRequest();
            request.JustValidationList = true;

            FertFarmResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.ValidationList == null) return null;
            return response.ValidationList;
        }

        /// <summary>
        /// The null argument check throws before any service call is made. The single farm is
        /// wrapped in a one-element DataList and sent through Update. The first returned farm is
        /// the result, and an empty or missing list gives null.
        /// </summary>
        public async Task<Domain.FertFarm> Save(Domain.FertFarm fertFarm)
        {
            if (fertFarm == null) throw new ArgumentNullException("fertFarm");

            var service = ServiceHelper.GetService<IFertFarmService>();
            FertFarmRequest request = new FertFarmRequest();
            request.DataList = new List<Domain.FertFarm>() { fertFarm };

            FertFarmResponse response = null;
            response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.FertFarms == null || response.FertFarms.Count == 0)
                return null;

            return response.FertFarms[0];
        }

        /// <summary>
        /// Unlike the single-item Save, this overload returns response.FertFarms as it is, so the
        /// result can be null or empty even when the response itself exists.
        /// </summary>
        public async Task<List<Domain.FertFarm>> Save(List<Domain.FertFarm> fertFarms)
        {
            if (fertFarms == null) throw new ArgumentNullException("fertFarms");

            var service = ServiceHelper.GetService<IFertFarmService>();
            FertFarmRequest request = new FertFarmRequest();
            request.DataList = fertFarms;

            FertFarmResponse response = null;
            response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            if (response == null)
                return null;

            return response.FertFarms;
        }

        /// <summary>
        /// JustInternalNumber makes the service return its data in FieldList for the given field
        /// unit; no instance property changes.
        /// </summary>
        public async Task<List<IntValidationList>> GetInternalNumbers(int fieldUnitId)
        {
            var service = ServiceHelper.GetService<IFertFarmService>();
            FertFarmRequest request = new FertFarmRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.JustInternalNumber = true;

            FertFarmResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.FieldList == null) return null;
            return response.FieldList;
        }

        /// <summary>
        /// Main lines extracted from the last response of this sal
        /// </summary>
        public List<Domain.MainLine> MainLines { get; set; }

        /// <summary>
        /// Fert pumps extracted from the last response of this sal
        /// </summary>
        public List<Domain.FertPump> FertPumps { get; set; }

        /// <summary>
        /// Uses the service's separate GetSearchStrings operation with SelectByIds. It returns the
        /// dictionary of search strings keyed by int, which can be null even when the response
        /// exists.
        /// </summary>
        public async Task<Dictionary<int, string>> GetSearchStrings(List<int> ids)
        {
            var service = ServiceHelper.GetService<IFertFarmService>();
            FertFarmRequest request = new FertFarmRequest();
            request.SelectByIds = ids;

            FertFarmResponse response = await ExecuteAsync(service, s => s.GetSearchStrings(request));
            Uncompress(response);

            if (response == null) return null;
            return response.SearchStrings;
        }

        /// <summary>
        /// Each ZipData entry is keyed by an int cast to ResponseUncompresed. Its value is
        /// deserialized with Utilities.Deserialize into the matching response property, overwriting
        /// whatever that property held. Keys that match no case are ignored, and each case
        /// deserializes to a different list or dictionary type. Being internal static, it can be
        /// called on any FertFarmResponse in the assembly.
        /// </summary>
        internal static void Uncompress(FertFarmResponse response)
        {
            // With no ZipData, the response is left exactly as received, with its plain fields
            // unchanged.
            if (response == null || response.ZipData == null) return;
            // The keys are copied into a list first, so the loop walks a fixed snapshot of them.
            List<int> keys = new List<int>(response.ZipData.Keys);
            foreach (int key in keys)
            {
                switch ((ResponseUncompresed)key)
                {
                    case ResponseUncompresed.FertFarms:
                        response.FertFarms = Utilities.Deserialize<List<Domain.FertFarm>>(response.ZipData[key]);
                        break;
                    case ResponseUncompresed.FertPumps:
                        response.FertPumps = Utilities.Deserialize<List<Domain.FertPump>>(response.ZipData[key]);
                        break;
                    case ResponseUncompresed.Field_List:
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[key]);
                        break;
                    case ResponseUncompresed.FieldUnits_InUploadDownload:
                        response.FieldUnits_InUploadDownload = Utilities.Deserialize<List<Domain.DataClass.IntBoolData>>(response.ZipData[key]);
                        break;
                    case ResponseUncompresed.GroupsHeaders:
                        response.GroupsHeaders = Utilities.Deserialize<List<GroupHeader>>(response.ZipData[key]);
                        break;
                    case ResponseUncompresed.LookupDataList:
                        response.LookupDataList = Utilities.Deserialize<List<FertFarmLookupData>>(response.ZipData[key]);
                        break;
                    case ResponseUncompresed.MainLines:
                        response.MainLines = Utilities.Deserialize<List<Domain.MainLine>>(response.ZipData[key]);
                        break;
                    case ResponseUncompresed.SearchStrings:
                        response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[key]);
                        break;
                    case ResponseUncompresed.ValidationList:
                        response.ValidationList = Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[key]);
                        break;
                }
            }
        }

        /// <summary>
        /// Does not call Uncompress and reads response without a null check. The caller must pass a
        /// non-null response whose lists are already filled, for example by running Uncompress
        /// first. All four side properties are replaced, even with null values.
        /// </summary>
        public List<Domain.FertFarm> LoadFromResponse(FertFarmResponse response)
        {
            SubSystemGroups = response.GroupsHeaders;
            FertPumps = response.FertPumps;
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            MainLines = response.MainLines;

            return response.FertFarms;
        }

    }
}
