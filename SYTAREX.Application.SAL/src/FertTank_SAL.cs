/*
 * Client-side access to fertilizer tank data. Each method gets the IFertTankService, fills a
 * FertTankRequest with selection ids and flags, and runs the call through the inherited
 * ExecuteAsync. It then passes the reply to Uncompress, which unpacks the ZipData payloads into
 * the reply's typed fields before anything reads them. Most reads return null when the reply or
 * the field they need is missing. Several reads also copy the project, pump, fertilizer type and
 * group header lists onto this instance's properties, so those properties hold whatever the latest
 * such call left. Writes and sampling go through the same path, and the bool-returning ones judge
 * success by the inherited ErrorCode.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SYTAREX.Common;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Helper;

using SYTAREX.Domain;

namespace SYTAREX.Application
{
    /// <summary>
    /// ExecuteAsync, ErrorCode and Source come from CommonSAL. The cached lists are instance state,
    /// so anything that shares one instance sees the data left by whichever loading call ran last.
    /// </summary>
    public class FertTank_SAL : CommonSAL<IFertTankService> 
    {
        #region Properties

        /// <summary>
        /// Filled from response.GroupsHeaders by GetByFieldUnit, GetBydomain and LoadFromResponse,
        /// and only this class can set it.
        /// </summary>
        public List<GroupHeader> SubSystemGroups { get; private set; }
        /// <summary>
        /// Assigned by GetByFieldUnit(int, bool, ...) and Get(int, bool) with whatever the reply
        /// carries, null included.
        /// </summary>
        public Project Project { get; set; }
        public List<FertPumpLookupData> FertPumpsLookup { get; set; }
        public List<LookupData> FertTypesLookup { get; set; }

        #endregion Properties

        #region Functions

        /// <summary>
        /// Sends a request with no selection set and returns the tanks as they come, without
        /// touching any cached property.
        /// </summary>
        public async Task<List<FertTank>> Get()
        {
            var service = ServiceHelper.GetService<IFertTankService>();
            var request = new FertTankRequest();
            FertTankResponse response = null;

            response = await ExecuteAsync(service, s => s.GetData(request));

            // Uncompress must run before the null check, because the tank list may arrive only
            // inside ZipData and is read from FertTanks afterwards.
            Uncompress(response);

            if (response == null || response.FertTanks == null) return null;

            return response.FertTanks;
        }

        /// <summary>
        /// includeLookupData maps to IncludeElements and includeProject to IncludeProjectData, each
        /// on its own. The result goes through LoadFromResponse, so groups, pumps and types are
        /// cached but Project is not.
        /// </summary>
        public async Task<List<FertTank>> GetFromDomain(int domainID, bool includeLookupData, bool includeProject, IccEntityType groupBy = IccEntityType.None, List<int> filters = null, List<int> sortFields = null, List<int> filterCropTypes = null)
        {
            var service = ServiceHelper.GetService<IFertTankService>();
            FertTankRequest request = new FertTankRequest();
            request.SelectDomainId = domainID;
            request.IncludeProjectData = includeProject;
            request.IncludeElements = includeLookupData;
            request.GroupBy = groupBy;
            request.Filters = filters;
            request.SortFields = sortFields;
            request.SelectCropTypeIds = filterCropTypes;
            FertTankResponse response = null;

            response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.FertTanks == null) return null;

            return LoadFromResponse(response);
        }

        /// <summary>
        /// Selects tanks by an id list and returns them without caching anything.
        /// </summary>
        public async Task<List<FertTank>> GetByIds(List<int> ids)
        {
            var service = ServiceHelper.GetService<IFertTankService>();
            FertTankRequest request = new FertTankRequest();
            request.SelectByIds = ids;
            FertTankResponse response = null;

            response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.FertTanks == null) return null;

            return response.FertTanks;
        }

        public async Task<List<FertTank>> GetByFieldUnit(int fieldUnitID)
        {
            // important: grouping param is empty, because this functions is used only to get the fertilizer tanks
            // only for the configuration when this data should be exposed due to the large size
            return await GetByFieldUnit(fieldUnitID, false, IccEntityType.None, null, null, null);
        }

        /// <summary>
        /// includeElements drives both IncludeElements and IncludeProjectData. On success, Project,
        /// FertTypes, FertPumps and SubSystemGroups are set here, and LoadFromResponse then
        /// reassigns the same three lists from the same reply, so the end state is the same. If the
        /// reply or its tank list is null, nothing is cached.
        /// </summary>
        public async Task<List<FertTank>> GetByFieldUnit(int fieldUnitID, bool includeElements, IccEntityType groupBy = IccEntityType.None, List<int> filters = null, List<int> sortFields = null, List<int> filterByCropTypes = null)
        {
            var service = ServiceHelper.GetService<IFertTankService>();
            FertTankRequest request = new FertTankRequest();
            request.IncludeElements = includeElements;
            request.IncludeProjectData = includeElements;
            request.SelectFieldUnitId = fieldUnitID;
            request.SelectCropTypeIds = filterByCropTypes;
            request.GroupBy = groupBy;
            request.Filters = filters;
            request.SortFields = sortFields;
            FertTankResponse response = null;

            response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.FertTanks == null)
                return null;
            else
            {
                Project = response.Project;
                FertTypes = response.FertTypes;
                FertPumps = response.FertPumps;
                SubSystemGroups = response.GroupsHeaders;
            }

            return LoadFromResponse(response);
        }

        public async Task<List<FertTank>> GetBydomain(int domainId)
        {
            // important: grouping param is empty, because this functions is used only to get the fertilizer tanks
            // only for the configuration when this data should be exposed due to the large size
            return await GetBydomain(domainId, false, IccEntityType.None, null, null, null);
        }

        /// <summary>
        /// Unlike GetFromDomain, IncludeProjectData keeps its default and Project is not cached.
        /// FertTypes, FertPumps and SubSystemGroups are set directly here instead of through
        /// LoadFromResponse.
        /// </summary>
        public async Task<List<FertTank>> GetBydomain(int domainId, bool includeElements, IccEntityType groupBy = IccEntityType.None, List<int> filters = null, List<int> sortFields = null, List<int> filterByCropTypeIds = null)
        {
            var service = ServiceHelper.GetService<IFertTankService>();
            FertTankRequest request = new FertTankRequest();
            request.SelectDomainId = domainId;
            request.IncludeElements = includeElements;
            request.GroupBy = groupBy;
            request.Filters = filters;
            request.SortFields = sortFields;
            request.SelectCropTypeIds = filterByCropTypeIds;
            FertTankResponse response = null;

            response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.FertTanks == null) return null;
            else
            {
                FertTypes = response.FertTypes;
                FertPumps = response.FertPumps;
                SubSystemGroups = response.GroupsHeaders;
            }

            return response.FertTanks;
        }

        /// <summary>
        /// JustLookup asks for the lighter FertTankLookupData rows, which are read from
        /// LookupDataList rather than FertTanks. A one-argument call binds to this overload and not
        /// to the one with optional filters further down, because C# prefers the candidate that
        /// needs no default values.
        /// </summary>
        public async Task<List<FertTankLookupData>> GetLookupByFieldUnit(int fieldUnitID)
        {
            var service = ServiceHelper.GetService<IFertTankService>();
            var request = new FertTankRequest();
            request.SelectFieldUnitId = fieldUnitID;
            request.JustLookup = true;
            FertTankResponse response = null;

            response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.LookupDataList == null) return null;

            return response.LookupDataList;
        }

        /// <summary>
        /// Sends both the field unit and the domain in one lookup request.
        /// </summary>
        public async Task<List<FertTankLookupData>> GetLookup(int fieldUnitID, int domainId)
        {
            var service = ServiceHelper.GetService<IFertTankService>();
            var request = new FertTankRequest();
            request.SelectFieldUnitId = fieldUnitID;
            request.SelectDomainId = domainId;
            request.JustLookup = true;
            FertTankResponse response = null;

            response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.LookupDataList == null) return null;

            return response.LookupDataList;
        }

        /// <summary>
        /// Gives null unless exactly one tank comes back. For example, with two tanks Count is 2,
        /// so the method returns null and leaves FertPumps, FertTypes and Project unchanged.
        /// includeLookupData sets both IncludeElements and IncludeProjectData.
        /// </summary>
        public async Task<FertTank> Get(int id, bool includeLookupData = false)
        {
            var service = ServiceHelper.GetService<IFertTankService>();
            FertTankRequest request = new FertTankRequest();
            request.Id = id;
            request.IncludeElements = includeLookupData;
            request.IncludeProjectData = includeLookupData;
            FertTankResponse response = null;

            response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.FertTanks == null || response.FertTanks.Count != 1) return null;
            else
            {
                FertPumps = response.FertPumps;
                FertTypes = response.FertTypes;
                Project = response.Project;
            }

            return response.FertTanks[0];
        }

        /// <summary>
        /// JustValidationList makes the reply carry ValidationList, and no selection id is sent.
        /// </summary>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            var service = ServiceHelper.GetService<IFertTankService>();
            FertTankRequest request = new FertTankRequest();
            request.JustValidationList = true;
            FertTankResponse response = null;

            response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.ValidationList == null) return null;

            return response.ValidationList;
        }

        /// <summary>
        /// Sends the single tank as a one-item update and returns the first tank of the reply. A
        /// reply without tanks gives null.
        /// </summary>
        public async Task<FertTank> Save(FertTank fertTank)
        {
            if (fertTank == null) throw new ArgumentNullException("fertTank");

            var service = ServiceHelper.GetService<IFertTankService>();
            FertTankRequest request = new FertTankRequest();
            request.DataList = new List<FertTank> { fertTank };
            FertTankResponse response = null;

            response = await ExecuteAsync(service, s => s.Update(request));

            Uncompress(response);

            if (response == null || response.FertTanks == null || response.FertTanks.Count == 0) return null;

            return response.FertTanks[0];
        }

        /// <summary>
        /// Unlike the single-tank Save, the reply's tank list is returned even when it is null or
        /// empty; only a null reply becomes null.
        /// </summary>
        public async Task<List<FertTank>> Save(List<FertTank> fertTanks)
        {
            // A null list is rejected before any service call, while an empty list is sent as it
            // is.
            if (fertTanks == null) throw new ArgumentNullException("fertTanks");

            var service = ServiceHelper.GetService<IFertTankService>();
            FertTankRequest request = new FertTankRequest();
            request.DataList = fertTanks;
            FertTankResponse response = null;

            response = await ExecuteAsync(service, s => s.Update(request));

            Uncompress(response);

            if (response == null) return null;

            return response.FertTanks;
        }

        /// <summary>
        /// JustInternalNumber asks for the list that Uncompress places in FieldList, read here for
        /// the given field unit.
        /// </summary>
        public async Task<List<IntValidationList>> GetInternalNumbers(int fieldUnitId)
        {
            var service = ServiceHelper.GetService<IFertTankService>();
            FertTankRequest request = new FertTankRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.JustInternalNumber = true;
            FertTankResponse response = null;

            response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.FieldList == null) return null;

            return response.FieldList;
        }

        #endregion Functions

        #region Properties

        /// <summary>
        /// Each assignment by the loading calls replaces the list with the reply's value, null
        /// included. Calls that fail their null check assign nothing, so these still show the data
        /// of the previous successful call.
        /// </summary>
        public List<FertType> FertTypes { get; set; }
        public List<FertPumpLookupData> FertPumps { get; set; }

        #endregion Properties

        #region Functions

        /// <summary>
        /// Uses the separate GetSearchStrings operation. The map from id to search text comes back
        /// through ZipData and is null when the reply carries none.
        /// </summary>
        public async Task<Dictionary<int, string>> GetSearchStrings(List<int> ids)
        {
            var service = ServiceHelper.GetService<IFertTankService>();
            FertTankRequest request = new FertTankRequest();
            request.SelectByIds = ids;
            FertTankResponse response = await ExecuteAsync(service, s => s.GetSearchStrings(request));

            Uncompress(response);

            if (response == null) return null;

            return response.SearchStrings;
        }

        /// <summary>
        /// Deserializes each ZipData entry into the field its key selects, replacing any value the
        /// service set on that field directly. Keys without a case are ignored, and a reply without
        /// ZipData is left unchanged. Being static and internal, it lets other classes in the
        /// assembly unpack a FertTankResponse the same way.
        /// </summary>
        internal static void Uncompress(FertTankResponse response)
        {
            if (response == null || response.ZipData == null) return;

            // Entries are decoded in the dictionary's key order, but each key writes a different
            // field, so the order does not change the result.
            foreach (int key in response.ZipData.Keys)
            {
                switch (key)
                {
                    case 0:
                        response.FertTanks = Utilities.Deserialize<List<FertTank>>(response.ZipData[key]);
                        break;
                    case 1:
                        response.FertPumps = Utilities.Deserialize<List<FertPumpLookupData>>(response.ZipData[key]);
                        break;
                    case 2:
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[key]);
                        break;
                    case 4:
                        response.GroupsHeaders = Utilities.Deserialize<List<GroupHeader>>(response.ZipData[key]);
                        break;
                    case 5:
                        response.LookupDataList = Utilities.Deserialize<List<FertTankLookupData>>(response.ZipData[key]);
                        break;
                    case 6:
                        response.FertTypes = Utilities.Deserialize<List<FertType>>(response.ZipData[key]);
                        break;
                    case 7:
                        response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[key]);
                        break;
                    case 8:
                        response.ValidationList = Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[key]);
                        break;
                }
            }
        }

        /// <summary>
        /// Copies groups, pumps and types onto the instance and hands back the tanks. response is
        /// dereferenced without a check, so callers test it for null first, as GetFromDomain and
        /// GetByFieldUnit do.
        /// </summary>
        public List<FertTank> LoadFromResponse(FertTankResponse response)
        {
            
            SubSystemGroups = response.GroupsHeaders;
            FertPumps = response.FertPumps;
            FertTypes = response.FertTypes;

            return response.FertTanks;
        }

        /// <summary>
        /// Records a fill of filledQuantity on tank ftId. The id must be positive. Returns false
        /// when ExecuteAsync leaves a server error in ErrorCode. The service is taken with Source,
        /// unlike the read calls.
        /// </summary>
        public async Task<bool> FillTank(int ftId, float filledQuantity)
        {
            // An id of zero or less is rejected before the service is fetched, so no request is
            // sent.
            if (ftId <= 0) throw new ArgumentOutOfRangeException("ftId");

            var service = ServiceHelper.GetService<IFertTankService>(Source);
            FertTankRequest request = new FertTankRequest();
            request.Id = ftId;
            request.Value = filledQuantity;
            await ExecuteAsync(service, s => s.FillTank(request));

            if (ErrorCode != SytarexServerErrorCodes.NoError) return false;

            return true;
        }

        /// <summary>
        /// Builds the same request as FillTank, with Value holding the new quantity, but sends it
        /// to ChangeCurrentVolume. The reply is not read, and success is judged only by ErrorCode,
        /// rejecting non-positive ids first.
        /// </summary>
        public async Task<bool> SetCurrentQuantity(int ftId, float currentQuantity)
        {
            if (ftId <= 0) throw new ArgumentOutOfRangeException("ftId");

            var service = ServiceHelper.GetService<IFertTankService>(Source);
            FertTankRequest request = new FertTankRequest();
            request.Id = ftId;
            request.Value = currentQuantity;
            await ExecuteAsync(service, s => s.ChangeCurrentVolume(request));

            if (ErrorCode != SytarexServerErrorCodes.NoError) return false;

            return true;
        }

        /// <summary>
        /// Returns lookup rows for an explicit id list, read from LookupDataList.
        /// </summary>
        public async Task<List<FertTankLookupData>> GetLookup(List<int> ids)
        {
            var service = ServiceHelper.GetService<IFertTankService>();
            var request = new FertTankRequest();
            request.SelectByIds = ids;
            request.JustLookup = true;
            FertTankResponse response = null;

            response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.LookupDataList == null) return null;

            return response.LookupDataList;
        }

        /// <summary>
        /// Blocks the calling thread until Sample finishes. Task.Run runs the async work on the
        /// thread pool, so its continuations do not need the caller's synchronization context. Wait
        /// rethrows any failure wrapped in an AggregateException, and result is read only after
        /// Wait returns.
        /// </summary>
        public bool SampleSync(int fieldUnitId, bool cosOnly = true) {
            var result = false;
            Task.Run(async () =>
            {
                result = await Sample(fieldUnitId, cosOnly);
            }).Wait();
            return result;
        }

        /// <summary>
        /// Uncompress runs on the reply, but its contents are dropped and the bool comes from
        /// ErrorCode. A call such as Sample(7) binds to Sample(int fertTankId), the overload that
        /// needs no default, so sampling a field unit with the default cosOnly requires passing
        /// cosOnly explicitly.
        /// </summary>
        public async Task<bool> Sample(int fieldUnitId, bool cosOnly = true)
        {
            var service = ServiceHelper.GetService<IFertTankService>();
            var request = new FertTankRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.SampleWithCOS = cosOnly;

            Uncompress(
                      await ExecuteAsync(service, s => s.Sample(request))
                      );
            if (ErrorCode != SytarexServerErrorCodes.NoError) return false;

            return true;
        }

        /// <summary>
        /// Adds a domain to the field unit selection. Nothing is returned, so the outcome is
        /// visible only through ErrorCode.
        /// </summary>
        public async Task Sample(int fieldUnitIds, int domainId, bool cosOnly = true)
        {
            var service = ServiceHelper.GetService<IFertTankService>();
            var request = new FertTankRequest();
            request.SelectFieldUnitId = fieldUnitIds;
            request.SelectDomainId = domainId;
            request.SampleWithCOS = cosOnly;
            await ExecuteAsync(service, s => s.Sample(request)
            );
        }

        /// <summary>
        /// Sends many field unit ids together in SelectFieldUnitIds as one request.
        /// </summary>
        public async Task Sample(List<int> fieldUnitIds, bool cosOnly = true)
        {
            var service = ServiceHelper.GetService<IFertTankService>();
            var request = new FertTankRequest();
            request.SelectFieldUnitIds = fieldUnitIds;
            request.SampleWithCOS = cosOnly;
            await ExecuteAsync(service, s => s.Sample(request)
            );
        }

        /// <summary>
        /// Selects a single tank by Id, without setting a field unit, a domain or SampleWithCOS.
        /// </summary>
        public async Task Sample(int fertTankId)
        {
            var service = ServiceHelper.GetService<IFertTankService>();
            var request = new FertTankRequest();
            request.Id = fertTankId;
            await ExecuteAsync(service, s => s.Sample(request)
            );
        }

        /// <summary>
        /// The same lookup as the one-argument overload plus filters and sort fields. A null reply
        /// returns null through the null-conditional read instead of an explicit check.
        /// </summary>
        public async Task<List<FertTankLookupData>> GetLookupByFieldUnit(int fieldUnitID, List<int> filters = null, List<int> sortFields = null)
        {
            var service = ServiceHelper.GetService<IFertTankService>();
            var request = new FertTankRequest();
            request.JustLookup = true;
            request.SelectFieldUnitId = fieldUnitID;
            request.Filters = filters;
            request.SortFields = sortFields;
            FertTankResponse response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            return response?.LookupDataList;
        }

        /// <summary>
        /// A domain-wide lookup with the same filter, sort field and crop type selection that
        /// GetFromDomain sends, returning lookup rows instead of full tanks.
        /// </summary>
        public async Task<List<FertTankLookupData>> GetLookupFromDomain(int domainID, List<int> filters = null, List<int> sortFields = null, List<int> filterCropTypes = null)
        {
            var service = ServiceHelper.GetService<IFertTankService>();
            var request = new FertTankRequest();
            request.SelectDomainId = domainID;
            request.JustLookup = true;
            request.Filters = filters;
            request.SortFields = sortFields;
            request.SelectCropTypeIds = filterCropTypes;
            FertTankResponse response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            return response?.LookupDataList;
        }
        #endregion Functions
    }
}
