/*
 * Client-side wrapper for the digital output valve service: each public method fills a
 * DOValveRequest, sends it through the inherited ExecuteAsync, and returns one part of the reply.
 * Queries call Uncompress first, because payloads can arrive packed in ZipData. Several queries
 * then copy the reply's lookup lists onto this instance through FillLookup. Updates, manual
 * commands, sampling and field events follow the same path with other service methods. Instance
 * state (lookup properties, SubSystemGroups, UserTableIOLicense, IOValidationList, and the
 * inherited ErrorCode and Timeout) is overwritten by each call that sets it, so readers see the
 * most recent call's values. The Sync wrappers block on the async versions.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Domain.DataClass;
using SYTAREX.Resources;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using TrackableEntities;
using TrackableEntities.Client;

namespace SYTAREX.Application
{
    /// <summary>
    /// Builds on CommonSAL, whose ExecuteAsync, ErrorCode, Source and Timeout are used below.
    /// Methods are grouped as queries, updates, commands, events and extras. Each query creates its
    /// own request and service proxy. The only state carried between calls is the set of public
    /// properties that certain methods overwrite.
    /// </summary>
    public class DOValveSAL : CommonSAL<IDOValveService>
    {
        /// <summary>
        /// Set only by GetValidationList, from the reply's IOChannelValidationList (ZipData key 7).
        /// No other method here touches it.
        /// </summary>
        public List<IOChannelValidationList> IOValidationList { get; set; }

        /// <summary>
        /// The six module lookups are written only by FillLookup. They stay null until a filling
        /// query succeeds. A later filling query whose reply leaves a list out sets that list back
        /// to null.
        /// </summary>
        public List<IOModuleLookupData> ScorpiosLookup { get; set; }
        /// <summary>
        /// Filled from the reply's Piccolos_Lookup (key 15). The property name and the response
        /// name differ.
        /// </summary>
        public List<IOModuleLookupData> PiccoloXRsLookup { get; set; }
        public List<IOModuleLookupData> IRRInetMSlavesLookup { get; set; }
        /// <summary>
        /// Filled from LocalModules_Lookup (key 10). The property name is used exactly as spelled.
        /// </summary>
        public List<IOModuleLookupData> LoaclModulesLookup { get; set; }
        public List<IOModuleLookupData> ImpactsLookup { get; set; }
        /// <summary>
        /// Filled from SrcDecs_Lookup, ZipData key 22.
        /// </summary>
        public List<IOModuleLookupData> SrcDecsLookup { get; set; }

        /// <summary>
        /// Meter lookups come from Meters_Lookup (key 13) and VirtualMeters_Lookup (key 19). The
        /// request flag IncludeMetersLookup is tied to includeLookupData in most queries here, but
        /// the seven-argument GetByFieldUnitId sets it on its own.
        /// </summary>
        public List<MeterLookupData> MetersLookup { get; set; }
        public List<MeterLookupData> VirtualMetersLookup { get; set; }
        public List<MainLineLookupData> MainLinesLookup { get; set; }
        /// <summary>
        /// Fertilizer pump, tank and type lookups come from keys 2, 20 and 21.
        /// </summary>
        public List<FertPumpLookupData> FertPumpsLookup { get; set; }
        public List<FertTankLookupData> FertTanksLookup { get; set; }
        public List<LookupData> FertTypesLookup { get; set; }

        /// <summary>
        /// Filled by FillLookup from ZipData key 8.
        /// </summary>
        public List<IrrigationProgram> IrrigationPrograms { get; set; }
        /// <summary>
        /// Holds key 0 of the last filling reply. GetUsedItems reads the same response slot but
        /// does not store it here.
        /// </summary>
        public List<LookupData> CropTypesLookup { get; set; }
        public List<LookupData> OperationalDomainsLookup { get; set; }

        /// <summary>
        /// Key 4, copied onto this property by FillLookup.
        /// </summary>
        public List<IntBoolData> FieldUnitsInUploadDownload { get; set; }

        /// <summary>
        /// Written only by the seven-argument GetByFieldUnitId, which the four-argument overload
        /// also reaches. GetUserTableUsage returns the same field from its reply without storing it
        /// here.
        /// </summary>
        public int UserTableIOLicense { get; set; }

        /// <summary>
        /// FillLookup copies this string straight from the reply, since Uncompress has no key for
        /// it. Get with includeIOPreview true and GetByAccessId are the queries that ask for it.
        /// </summary>
        public string PhysicalConnectionPreview { get; set; }

        /// <summary>
        /// Only GetInDomain and GetByFieldUnitId assign it, from GroupsHeaders (key 5). FillLookup,
        /// Get and LoadFromResponse leave it alone.
        /// </summary>
        public List<GroupHeader> SubSystemGroups { get; private set; }

        #region Gets

        /// <summary>
        /// Blocks the calling thread until the async Get finishes. Task.Run runs the await on the
        /// thread pool, so no captured context is needed to resume. Exceptions come out wrapped in
        /// an AggregateException from Wait.
        /// </summary>
        public DOValve GetSync(int valveId)
        {
            // Stays null when Get returns null. If Get throws, Wait throws before the return, so
            // the null is never handed back in that case.
            DOValve res = null;
            Task.Run(async () =>
            {
                res = await Get(valveId);
            }).Wait();
            return res;
        }
        /// <summary>
        /// Shorthand with no lookup data and no IO preview. On a one-valve reply it still calls
        /// FillLookup, so lookup properties loaded earlier can be replaced by whatever this lighter
        /// reply carries, possibly null.
        /// </summary>
        public async Task<DOValve> Get(int valveId)
        {
            return await Get(valveId, false, false);
        }
        /// <summary>
        /// Returns 0 both when the service gives no response and when the count really is 0.
        /// Callers cannot tell the two apart.
        /// </summary>
        public async Task<int> GetUserTableUsage()
        {
            var service = ServiceHelper.GetService<IDOValveService>();
            // The JustUserTableCount flag asks for the count only. GetInternalNumbers sets the
            // same flag and reads a different field.
            var request = new DOValveRequest();
            request.JustUserTableCount = true;
            var response = await ExecuteAsync(service, s => s.GetData(request));
            // Uncompress returns at once on null, which is why it can come before the null check.
            Uncompress(response);
            if (response == null) return 0;
            // The count is a plain response field, not one of the ZipData keys.
            return response.UserTableIOLicense;
        }

        /// <summary>
        /// Returns null unless exactly one valve comes back, so a missing id and a duplicate match
        /// look the same. Lookup properties are refreshed only on that success path.
        /// </summary>
        public async Task<DOValve> Get(int valveId, bool includeLookupData, bool includeIOPreview)
        {
            var service = ServiceHelper.GetService<IDOValveService>();
            var request = new DOValveRequest();
            // The same flag controls both the lookup elements and the meters lookup.
            request.IncludeLooupElements = includeLookupData;
            request.IncludeMetersLookup = includeLookupData;
            request.IncludeIOPreview = includeIOPreview;
            // SelectById picks one valve. The include flags above decide how much extra data the
            // reply carries.
            request.SelectById = valveId;


            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            // Example: if the id matches nothing, DOValves is empty (Count 0) and null is
            // returned. If two entries came back (Count 2), null is returned too. Only Count 1
            // reaches FillLookup.
            if (response == null || response.DOValves == null || response.DOValves.Count != 1) return null;

            // Runs after the count check, so a failed lookup leaves the previous lookup properties
            // intact.
            FillLookup(response);
            return response.DOValves[0];
        }

        /// <summary>
        /// Shorthand that passes includeLookupData false. FillLookup still runs on success.
        /// </summary>
        public async Task<List<DOValve>> Get(List<int> ids)
        {
            return await Get(ids, false);
        }
        /// <summary>
        /// An empty list is returned as is. Null means the response or its valve list was missing.
        /// </summary>
        public async Task<List<DOValve>> Get(List<int> ids, bool includeLookupData)
        {
            var service = ServiceHelper.GetService<IDOValveService>();
            var request = new DOValveRequest();
            // The list is forwarded as given. A null or empty list is not checked here, so what
            // comes back depends on the service.
            request.SelectByIds = ids;
            request.IncludeLooupElements = includeLookupData;
            request.IncludeMetersLookup = includeLookupData;

            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.DOValves == null) return null;

            // Runs whenever DOValves is present, even when lookup data was not requested. Lists
            // missing from the reply overwrite the stored ones with null.
            FillLookup(response);
            return response.DOValves;
        }

        /// <summary>
        /// Unlike the id overload, this does not refresh the lookup properties.
        /// </summary>
        public async Task<DOValve> Get(string name)
        {
            var service = ServiceHelper.GetService<IDOValveService>();
            var request = new DOValveRequest();
            // SelectName is the only filter set, and the name is sent unchanged.
            request.SelectName = name;

            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.DOValves == null || response.DOValves.Count != 1) return null;

            return response.DOValves[0];
        }

        /// <summary>
        /// Two int arguments resolve here, not to Get(int). For example Get(5, 3) selects internal
        /// number 3 on field unit 5, not valve id 5.
        /// </summary>
        public async Task<DOValve> Get(int fieldUnitId, int internalNum)
        {
            var service = ServiceHelper.GetService<IDOValveService>();
            var request = new DOValveRequest();
            request.SelectInternalNum = internalNum;
            // Both selectors are set together. The one-match rule below applies to the pair.
            request.SelectFieldUnitId = fieldUnitId;

            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.DOValves == null || response.DOValves.Count != 1) return null;

            return response.DOValves[0];
        }

        #region LookupData

        /// <summary>
        /// Blocks like GetSync. A null from the async call comes through as null.
        /// </summary>
        public List<DigitalOutputLookupData> GetLookupByFieldUnitSync(int fieldUnitId, bool notUseInPrograms)
        {
            List<DigitalOutputLookupData> data = null;
            Task.Run(async () =>
            {
                data = await GetLookupByFieldUnit(fieldUnitId, notUseInPrograms);
            }).Wait();
            return data;
        }
        /// <summary>
        /// byte.MaxValue as the owner type is the sentinel every "all owners" lookup query here
        /// uses. The typed overloads pass a real IccEntityType instead.
        /// </summary>
        public async Task<List<DigitalOutputLookupData>> GetLookupByFieldUnit(int fieldUnitId, bool notUseInPrograms)
        {
            var service = ServiceHelper.GetService<IDOValveService>();
            var request = new DOValveRequest();
            // JustLookup asks for DigitalOutputLookupData entries (key 11) instead of full DOValve
            // objects.
            request.JustLookup = true;
            request.SelectFieldUnitId = fieldUnitId;
            request.SelectOwnerType = byte.MaxValue;
            // Passed through as given. This is the only lookup query here that sets
            // NotUsedInProgram.
            request.NotUsedInProgram = notUseInPrograms;

            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            // Reads LookupDataList, not DOValves, because the request was lookup-only.
            if (response == null || response.LookupDataList == null) return null;

            return response.LookupDataList;
        }

        /// <summary>
        /// The parameter is a list despite its singular name, and it is handed straight to the
        /// async version.
        /// </summary>
        public List<DigitalOutputLookupData> GetLookupByFlowSourceSync(List<int> flowSourceId)
        {
            List<DigitalOutputLookupData> data = null;
            Task.Run(async () =>
            {
                data = await GetLookupByFlowSource(flowSourceId);
            }).Wait();
            return data;
        }
        public async Task<List<DigitalOutputLookupData>> GetLookupByFlowSource(List<int> flowSourceIds)
        {
            var service = ServiceHelper.GetService<IDOValveService>();
            var request = new DOValveRequest();
            request.JustLookup = true;
            // Selects by several flow sources at once. The list is passed without a null or empty
            // check.
            request.SelectFlowSourceIds = flowSourceIds;
            request.SelectOwnerType = byte.MaxValue;

            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null) return null;

            return response.LookupDataList;
        }

        public async Task<List<DigitalOutputLookupData>> GetLookupByDomain(int domainId)
        {
            // Same request shape as the field unit lookup, but selected by domain id. Explicit
            // types here behave the same as var elsewhere.
            IDOValveService service = ServiceHelper.GetService<IDOValveService>();
            DOValveRequest request = new DOValveRequest();
            request.JustLookup = true;
            request.SelectDomainId = domainId;
            request.SelectOwnerType = byte.MaxValue;

            DOValveResponse response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null) return null;

            return response.LookupDataList;
        }

        public async Task<List<DigitalOutputLookupData>> GetLookupByCropType(int cropTypeId)
        {
            var service = ServiceHelper.GetService<IDOValveService>();
            var request = new DOValveRequest();
            request.JustLookup = true;
            // The crop type id goes in SelectedCropType, the one selector here named this way.
            request.SelectedCropType = cropTypeId;
            request.SelectOwnerType = byte.MaxValue;

            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null) return null;

            return response.LookupDataList;
        }

        public async Task<List<DigitalOutputLookupData>> GetLookupByOperationalDomain(int operationalDomain)
        {
            var service = ServiceHelper.GetService<IDOValveService>();
            var request = new DOValveRequest();
            request.JustLookup = true;
            // The operational domain id is the only selector, so the result covers every field
            // unit and domain the service matches for it.
            request.SelectOperationalDomain = operationalDomain;
            request.SelectOwnerType = byte.MaxValue;

            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null) return null;

            return response.LookupDataList;
        }

        /// <summary>
        /// The used items come back in the CropTypes_Lookup slot, so this reuses that property for
        /// any element type.
        /// </summary>
        public async Task<List<LookupData>> GetUsedItems(IccEntityType elementType)
        {
            var service = ServiceHelper.GetService<IDOValveService>();
            DOValveRequest request = new DOValveRequest();
            // JustUsingByEntityType is the only field set, so the element type alone drives the
            // query.
            request.JustUsingByEntityType = elementType;

            DOValveResponse response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);

            // Unlike the other lookup queries, FillLookup is not called, so CropTypesLookup on
            // this instance stays as it was.
            if (response == null || response.CropTypes_Lookup == null) return null;
            return response.CropTypes_Lookup;
        }

        #endregion

        /// <summary>
        /// Also replaces SubSystemGroups with the response's group headers, which may be null. Call
        /// this before reading SubSystemGroups for this domain.
        /// </summary>
        public async Task<List<DOValve>> GetInDomain(int domainId, bool onlyFree, bool includeProjectData,
            bool includeLookupData, IccEntityType groupBy = IccEntityType.None,
            List<int> filters = null, List<int> sortFields = null)
        {
            IDOValveService service = ServiceHelper.GetService<IDOValveService>();
            DOValveRequest request = new DOValveRequest();
            // With includeLookupData true, both the lookup elements and meters lookup are
            // requested. Crop type and operational domain lookups are not requested here.
            request.SelectDomainId = domainId;
            request.IncludeProjectData = includeProjectData;
            request.IncludeLooupElements = includeLookupData;
            request.IncludeMetersLookup = includeLookupData;
            // onlyFree maps to SelectJustFreeValves. With false, owned valves are included as
            // well.
            request.SelectJustFreeValves = onlyFree;
            // Grouping, filter ids and sort field ids are forwarded unchanged. The defaults are
            // None and null lists.
            request.GroupBy = groupBy;
            request.Filters = filters;
            request.SortFields = sortFields;
           
            DOValveResponse response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.DOValves == null) return null;

            // FillLookup comes before the group assignment. Both run only when DOValves is
            // present.
            FillLookup(response);
            SubSystemGroups = response.GroupsHeaders;
            return response.DOValves;
        }

        /// <summary>
        /// Asks for crop types and operational domains but not meters lookup. This differs from the
        /// domain query, which ties meters to includeLookupData.
        /// </summary>
        public async Task<List<DOValve>> GetByFieldUnitId(int fieldUnitId, bool onlyFree, bool includeProjectData, bool includeLookupData)
        {
            // Positional mapping of the last three arguments: meters lookup false, crop types
            // true, operational domains true.
            return await GetByFieldUnitId(fieldUnitId, onlyFree, includeProjectData, includeLookupData, false, true, true);
        }

        /// <summary>
        /// The only query that sets each lookup flag separately. Every other query ties meters
        /// lookup to includeLookupData or leaves it off.
        /// </summary>
        public async Task<List<DOValve>> GetByFieldUnitId(int fieldUnitId, bool onlyFree, bool includeProjectData,
            bool includeLookupData, bool includeMetersLookupData, bool includeCropTypesLookup, bool includeOperationalDomainsLookup,
            IccEntityType groupBy = IccEntityType.None, List<int> filters = null,
            List<int> sortFields = null)
        {
            var service = ServiceHelper.GetService<IDOValveService>();
            var request = new DOValveRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.IncludeProjectData = includeProjectData;
            request.IncludeLooupElements = includeLookupData;
            request.SelectJustFreeValves = onlyFree;
            request.IncludeMetersLookup = includeMetersLookupData;
            // The request property names are used exactly as spelled.
            request.IncludeCropTypesLoopup = includeCropTypesLookup;
            request.IncludeOperationalDomainsLoopup = includeOperationalDomainsLookup;
            request.GroupBy = groupBy;
            request.Filters = filters;
            request.SortFields = sortFields;

            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.DOValves == null) return null;

            // As in the other list queries, this runs even when no lookup flags were set.
            FillLookup(response);

            // Only this query refreshes UserTableIOLicense on the instance.
            this.UserTableIOLicense = response.UserTableIOLicense;
            SubSystemGroups = response.GroupsHeaders;
            return response.DOValves;
        }

        /// <summary>
        /// Passes the filter owner type with free valves allowed, so the result can hold both
        /// filter valves and unowned ones. The main line and fert pump variants below follow the
        /// same pattern.
        /// </summary>
        public async Task<List<DOValve>> GetByFieldUnitIdFilterOrFree(int fieldUnitId)
        {
            DOValveRequest request = new DOValveRequest();
            request.SelectFieldUnitId = fieldUnitId;
            // The enum is narrowed to byte because SelectOwnerType is a byte. byte.MaxValue is
            // kept as the all-owners value.
            request.SelectOwnerType = (byte)IccEntityType.FilterProgram;
            request.SelectJustFreeValves = false;
            
            // Unlike most queries, this goes through GetDOValves and never calls FillLookup, so
            // the lookup properties are left untouched.
            var response = await GetDOValves(request);
            if (response == null || response.DOValves == null) return null;
            return response.DOValves;
        }

        /// <summary>
        /// Same as the filter variant, with MainLine as the owner type.
        /// </summary>
        public async Task<List<DOValve>> GetByFieldUnitIdMainLineOrFree(int fieldUnitId)
        {
            DOValveRequest request = new DOValveRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.SelectOwnerType = (byte)IccEntityType.MainLine;
            request.SelectJustFreeValves = false;

            var response = await GetDOValves(request);
            if (response == null || response.DOValves == null) return null;
            return response.DOValves;
        }

        /// <summary>
        /// Same as the filter variant, with FertPump as the owner type.
        /// </summary>
        public async Task<List<DOValve>> GetByFieldUnitIdFertPumpOrFree(int fieldUnitId)
        {
            DOValveRequest request = new DOValveRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.SelectOwnerType = (byte)IccEntityType.FertPump;
            request.SelectJustFreeValves = false;

            var response = await GetDOValves(request);
            if (response == null || response.DOValves == null) return null;
            return response.DOValves;
        }

        /// <summary>
        /// Shared fetch and unpack step. Callers still do their own null checks on the list they
        /// need.
        /// </summary>
        private async Task<DOValveResponse> GetDOValves(DOValveRequest request)
        {
            // Uses GetService without Source, like the other queries.
            var service = ServiceHelper.GetService<IDOValveService>();
            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            return response;
        }

        /// <summary>
        /// Typed counterpart of GetLookupByFieldUnit. The caller's owner type replaces the
        /// all-owners sentinel, and NotUsedInProgram is left unset.
        /// </summary>
        public async Task<List<DigitalOutputLookupData>> GetLookup(int fieldUnitId, IccEntityType ownerType)
        {
            DOValveRequest request = new DOValveRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.JustLookup = true;
            // An explicit enum-to-byte cast keeps only the low eight bits in an unchecked context.
            // Owner types above 255 would therefore arrive as a different number.
            request.SelectOwnerType = (byte)ownerType;
            request.SelectJustFreeValves = false;

            var response = await GetDOValves(request);
            if (response == null || response.LookupDataList == null) return null;
            return response.LookupDataList;
        }

        public async Task<List<DigitalOutputLookupData>> GetLookup(List<int> selectedIds)
        {
            // The object initializer sets the same fields as the statement form used elsewhere.
            // The all-owners sentinel is included so every owner type is matched.
            DOValveRequest request = new DOValveRequest()
            {
                SelectByIds = selectedIds,
                JustLookup = true,
                SelectOwnerType = byte.MaxValue,
                SelectJustFreeValves = false
            };

            var response = await GetDOValves(request);
            if (response == null || response.LookupDataList == null) return null;
            return response.LookupDataList;
        }

        /// <summary>
        /// The default IccPCTUnknown is sent as its byte value. Any filtering on it happens in the
        /// service.
        /// </summary>
        public async Task<List<DOValve>> GetByModuleId(int moduleId, IOPhysicalConnectionType pct = IOPhysicalConnectionType.IccPCTUnknown)
        {
            var service = ServiceHelper.GetService<IDOValveService>();
            var request = new DOValveRequest();
            request.SelectModuleId = moduleId;
            // Same byte narrowing as the owner type casts above.
            request.SelectPhysicalConnectionType = (byte) pct;

            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            // No FillLookup here, so the module lookups on this instance stay as they were.
            if (response == null || response.DOValves == null) return null;
            return response.DOValves;
        }
        /// <summary>
        /// Also refreshes IOValidationList, but only when ValidationList is present. Otherwise the
        /// old IOValidationList is kept.
        /// </summary>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            var service = ServiceHelper.GetService<IDOValveService>();
            DOValveRequest request = new DOValveRequest();
            // JustValidationList asks only for the name/access list (key 18) and the IO channel
            // list (key 7).
            request.JustValidationList = true;
            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.ValidationList == null) return null;
            // May be null even when ValidationList is present, since the two come from separate
            // keys.
            IOValidationList = response.IOChannelValidationList;
            return response.ValidationList;
        }
        #endregion

        #region Updates

        /// <summary>
        /// Null input throws before any service call. A null return means the service did not echo
        /// exactly one valve back.
        /// </summary>
        public async Task<DOValve> Save(DOValve valve)
        {
            if (valve == null) throw new ArgumentNullException("valve");
            var service = ServiceHelper.GetService<IDOValveService>();
            var request = new DOValveRequest();
            // A single valve is wrapped in a one-item list because the request carries DataList.
            request.DataList = new List<DOValve> { valve };

            // Update is the service call here, not GetData. The reply is unpacked the same way as
            // a query reply.
            var response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            // Same one-match rule as Get. A successful save still returns null if the reply holds
            // anything other than one valve.
            if (response == null || response.DOValves == null || response.DOValves.Count != 1) return null;

            return response.DOValves[0];
        }
        /// <summary>
        /// Shorthand for a user save, with UpdateFromField false.
        /// </summary>
        public async Task<List<DOValve>> Save(List<DOValve> valves)
        {
            return await Save(valves, false);
        }
        public async Task<List<DOValve>> Save(List<DOValve> valves, bool fromField)
        {
            // Only null throws. An empty list is still sent.
            if (valves == null) throw new ArgumentNullException("valves");
            var service = ServiceHelper.GetService<IDOValveService>();
            var request = new DOValveRequest();
            request.DataList = valves;
            // fromField picks between a user edit and a field unit update. SaveFromField(list)
            // reaches this with true.
            request.UpdateFromField = fromField;

            var response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            // Returns the reply's list, which may hold a different number of items than were sent.
            if (response == null || response.DOValves == null) return null;

            return response.DOValves;
        }
        
        /// <summary>
        /// An unchanged entity is returned as is, with no round trip. The list overload has no such
        /// short cut.
        /// </summary>
        public async Task<DOValve> SaveFromField(DOValve valve)
        {
            if (valve == null) throw new ArgumentNullException("valve");
            if (valve.TrackingState == TrackableEntities.TrackingState.Unchanged) return valve; //Verifica que hayan cambios

            var service = ServiceHelper.GetService<IDOValveService>();
            var request = new DOValveRequest();
            request.DataList = new List<DOValve> { valve };

            // Declared before the flag is set, then assigned once from the update call.
            DOValveResponse response = null;
            // Marks the update as coming from the field unit, not from a user edit.
            request.UpdateFromField = true;
            response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.DOValves == null || response.DOValves.Count != 1) return null;
            return response.DOValves[0];
        }

        /// <summary>
        /// Delegates to Save with fromField true, so a list of unchanged valves is still sent.
        /// </summary>
        public async Task<List<DOValve>> SaveFromField(List<DOValve> valves)
        {
            return await Save(valves, true);
        }

        #endregion

        #region Commands

        /// <summary>
        /// Same blocking pattern as the other Sync wrappers. Exceptions surface from Wait and are
        /// not turned into false.
        /// </summary>
        public bool OpenManuallySync(int valveId, DateTime dateTime)
        {
            bool result = false;
            Task.Run(async () =>
            {
                result = await OpenManually(valveId, dateTime);
            }).Wait();
            return result;
        }
        /// <summary>
        /// Shorthand for a user-side open with userId 0.
        /// </summary>
        public async Task<bool> OpenManually(int valveId, DateTime dateTime)
        {
            return await OpenManually(valveId, dateTime, false, 0);
        }
        /// <summary>
        /// Success is read from the ErrorCode that ExecuteAsync leaves on this instance, not from a
        /// return value. Concurrent commands on one instance can therefore see each other's code.
        /// userId travels in SelectDomainId.
        /// </summary>
        public async Task<bool> OpenManually(int valveId, DateTime dateTime, bool fromField, int userId)
        {
            // Unlike the queries, commands pass Source to GetService.
            var service = ServiceHelper.GetService<IDOValveService>(Source);
            var request = new DOValveRequest();
            request.SelectById = valveId;
            // dateTime is sent as OperationEndTime, the time the manual operation should end.
            request.OperationEndTime = dateTime;
            request.UpdateFromField = fromField;
            // As the summary notes, userId travels in SelectDomainId. The 0 passed by the short
            // overloads goes out the same way.
            request.SelectDomainId = userId;

            // The reply returned by ExecuteAsync is discarded, so ErrorCode is the only outcome
            // signal.
            await ExecuteAsync(service, s => s.OpenManually(request));
            return (ErrorCode == SytarexServerErrorCodes.Ok ? true : false);
        }

        /// <summary>
        /// Takes Source like the manual open and close commands. It returns true only when
        /// ErrorCode is Ok after the call.
        /// </summary>
        public async Task<bool> SrcDecFindSolenoidParameters(int valveId)
        {
            var service = ServiceHelper.GetService<IDOValveService>(Source);
            DOValveRequest request = new DOValveRequest();
            request.SelectById = valveId;

            await ExecuteAsync(service, s => s.SrcDecFindSolenoidParameters(request));
            return (ErrorCode == SytarexServerErrorCodes.Ok ? true : false);
        }

        /// <summary>
        /// Blocking form of the two-argument CloseManually.
        /// </summary>
        public bool CloseManuallySync(int valveId, DateTime dateTime)
        {
            bool result = false;
            Task.Run(async () =>
            {
                result = await CloseManually(valveId, dateTime);
            }).Wait();
            return result;
        }
        public async Task<bool> CloseManually(int valveId, DateTime dateTime)
        {
            return await CloseManually(valveId, dateTime, false, 0);
        }
        /// <summary>
        /// Mirror of OpenManually. Same request fields, same use of Source, and success is read the
        /// same way from ErrorCode.
        /// </summary>
        public async Task<bool> CloseManually(int valveId, DateTime dateTime, bool fromField, int userId)
        {
            var service = ServiceHelper.GetService<IDOValveService>(Source);
            var request = new DOValveRequest();
            request.SelectById = valveId;
            request.OperationEndTime = dateTime;
            request.UpdateFromField = fromField;
            request.SelectDomainId = userId;

            await ExecuteAsync(service, s => s.CloseManually(request));
            return (ErrorCode == SytarexServerErrorCodes.Ok ? true : false);
        }

        /// <summary>
        /// Blocking form of Sample. cosOnly defaults to true, as in the async version.
        /// </summary>
        public bool SampleSync(int fieldUnitId, bool cosOnly = true)
        {
            bool result = false;
            Task.Run(async () =>
            {
                result = await Sample(fieldUnitId, cosOnly);
            }).Wait();
            return result;
        }
        /// <summary>
        /// By default only changes of state are sampled (cosOnly true).
        /// </summary>
        public async Task<bool> Sample(int fieldUnitId, bool cosOnly = true)
        {
            // The sampling and diagnostic commands call GetService without Source, unlike the open
            // and close commands.
            var service = ServiceHelper.GetService<IDOValveService>();
            DOValveRequest request = new DOValveRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.SampleWithCOS = cosOnly;

            await ExecuteAsync(service, s => s.Sample(request));
            return (ErrorCode == SytarexServerErrorCodes.Ok ? true : false);
        }

        /// <summary>
        /// The diagnostic data object is passed as is in DiagData, with the valve id as selector.
        /// </summary>
        public async Task<bool> InformDiagData(int id, SrcDecOutputDiag outDiagData)
        {
            var service = ServiceHelper.GetService<IDOValveService>();
            DOValveRequest request = new DOValveRequest();
            request.SelectById = id;
            request.DiagData = outDiagData;

            await ExecuteAsync(service, s => s.InformDiagData(request));
            return (ErrorCode == SytarexServerErrorCodes.Ok ? true : false);
        }

		/// <summary>
		/// Samples several field units in one request. The list is forwarded unchecked.
		/// </summary>
		public async Task<bool> Sample(List<int> fieldUnitIds, bool cosOnly = true)
        {
            var service = ServiceHelper.GetService<IDOValveService>();
            DOValveRequest request = new DOValveRequest();
            request.SelectFieldUnitIds = fieldUnitIds;
            request.SampleWithCOS = cosOnly;

            await ExecuteAsync(service, s => s.Sample(request));
            return (ErrorCode == SytarexServerErrorCodes.Ok ? true : false);
        }

        /// <summary>
        /// Overload resolution: Sample(5, true) reaches the single field unit version, while
        /// Sample(5, 7) reaches this one, because an int does not convert to bool.
        /// </summary>
        public async Task<bool> Sample(int fieldUnitId, int domainId, bool cosOnly = true)
        {
            var service = ServiceHelper.GetService<IDOValveService>();
            DOValveRequest request = new DOValveRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.SelectDomainId = domainId;
            request.SampleWithCOS = cosOnly;

            await ExecuteAsync(service, s => s.Sample(request));
            return (ErrorCode == SytarexServerErrorCodes.Ok ? true : false);
        }

        /// <summary>
        /// SampleWithCOS is not set, so the request carries its default value, not the true default
        /// used by the other Sample methods.
        /// </summary>
        public async Task<bool> SampleById(int id)
        {
            var service = ServiceHelper.GetService<IDOValveService>();
            var request = new DOValveRequest();
            request.SelectById = id;

            await ExecuteAsync(service, s => s.Sample(request));
            return (ErrorCode == SytarexServerErrorCodes.Ok ? true : false);
        }

        /// <summary>
        /// Selects by valve ids rather than field units, with the same cosOnly default.
        /// </summary>
        public async Task<bool> SampleByIds(List<int> ids, bool cosOnly = true)
        {
            var service = ServiceHelper.GetService<IDOValveService>();
            DOValveRequest request = new DOValveRequest();
            request.SelectByIds = ids;
            request.SampleWithCOS = cosOnly;

            await ExecuteAsync(service, s => s.Sample(request));
            return (ErrorCode == SytarexServerErrorCodes.Ok ? true : false);
        }

        #endregion

        /// <summary>
        /// Sets JustUserTableCount like GetUserTableUsage, but reads FieldList from the reply
        /// instead of the count.
        /// </summary>
        public async Task<List<IntValidationList>> GetInternalNumbers(int fieldUnitId)
        {
            // Selects by field unit as well, so the reply's FieldList (key 3) is scoped to that
            // unit.
            var service = ServiceHelper.GetService<IDOValveService>();
            var request = new DOValveRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.JustUserTableCount = true;

            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.FieldList == null) return null;

            return response.FieldList;
        }

        #region Events

        /// <summary>
        /// Each flag is copied into one event request, and EventType marks it as a status event.
        /// The reply is returned without Uncompress because it is an EntityDomainData, not a
        /// DOValveResponse.
        /// </summary>
        public async Task<EntityDomainData> HandleStatusEvent(int id, bool isOpen, bool isManualOpen, bool isProgramOpen, bool isDefective, bool isACFailure, bool isMechanicalProblem, bool isOverCurrent, bool isSolenoidNotConnected, DateTime eventTime)
        {
            var service = ServiceHelper.GetService<IDOValveService>();

            var request = new DigitalOutputEventRequest();
            request.Id = id;
            request.IsOpen = isOpen;
            request.IsManualOpen = isManualOpen;
            request.IsProgramOpen = isProgramOpen;
            request.IsDefective = isDefective;
            request.IsACFailure = isACFailure;
            request.IsMechanicalProblem = isMechanicalProblem;
            request.IsOverCurrent = isOverCurrent;
            request.IsSolenoidNotConnected = isSolenoidNotConnected;
            request.EventType = DOValve.DigitalOutputEvent.StatusEvent;
            // eventTime is sent as the event time. Nothing here substitutes the current time.
            request.Time = eventTime;

            return await ExecuteAsync(service, s => s.HandleEvent(request));
        }
        /// <summary>
        /// Note the argument order: isModuleOverflow comes before isOverflow in the signature,
        /// though the request sets them the other way round.
        /// </summary>
        public async Task<EntityDomainData> HandleOverflowEvent(int id, bool isModuleOverflow, bool isOverflow, DateTime eventTime)
        {
            var service = ServiceHelper.GetService<IDOValveService>();

            var request = new DigitalOutputEventRequest();
            request.Id = id;
            request.IsOverflow = isOverflow;
            request.IsModuleOverflow = isModuleOverflow;
            request.EventType = DOValve.DigitalOutputEvent.OverflowEvent;
            request.Time = eventTime;

            return await ExecuteAsync(service, s => s.HandleEvent(request));
        }
        /// <summary>
        /// The digitalOutputReject argument is not used. The request always goes out as
        /// ConnectMainLine.
        /// </summary>
        public async Task HandleReject(DOValve.DigitalOutputReject digitalOutputReject, int id, bool isInMainLine, bool isInFertPump)
        {
            // Reject handlers return nothing. Any failure is visible only through the inherited
            // ErrorCode.
            var service = ServiceHelper.GetService<IDOValveService>();

            var request = new DigitalOutputRejectRequest();
            request.Id = id;
            request.IsInMainLine = isInMainLine;
            request.IsInFertPump = isInFertPump;
            request.RejectType = DOValve.DigitalOutputReject.ConnectMainLine;

            await ExecuteAsync(service, s => s.HandleReject(request));
        }
        /// <summary>
        /// The value is cast from uint to int. In the default unchecked context, anything above
        /// int.MaxValue wraps to a negative number.
        /// </summary>
        public async Task HandleReject(DOValve.DigitalOutputReject digitalOutputReject, int id, uint value)
        {
            var service = ServiceHelper.GetService<IDOValveService>();

            var request = new DigitalOutputRejectRequest();
            request.Id = id;
            request.Value = (int)value;
            // This overload passes the caller's reject type through, unlike the boolean overload
            // above.
            request.RejectType = digitalOutputReject;

            await ExecuteAsync(service, s => s.HandleReject(request));
        }
        /// <summary>
        /// The digitalOutputCommand argument is not used. The command type is always Response.
        /// </summary>
        public async Task<EntityDomainData> HandleCommandDoneOk(DOValve.DigitalOutputCommand digitalOutputCommand, int fieldUnitId, int id, 
            bool isOpenCommand)
        {
            // The field unit id travels with the valve id so the service can match the answer to
            // its command.
            var service = ServiceHelper.GetService<IDOValveService>();

            var request = new DigitalOutputCommandRequest();
            request.Id = id;
            request.FieldUnitId = fieldUnitId; 
            request.IsOpenCommand = isOpenCommand;
            request.CommandType = DOValve.DigitalOutputCommand.Response;

            return await ExecuteAsync(service, s => s.HandleCommandDoneOK(request));
        }
        /// <summary>
        /// Same request as HandleCommandDoneOk plus CommandAnswer, but sent to
        /// HandleCommandAnswerError. As there, the first argument does not reach the request.
        /// </summary>
        public async Task<EntityDomainData> HandleCommandAnswerError(DOValve.DigitalOutputCommand digitalOutputCommand, int fieldUnitId, int id, 
            bool isOpenCommand, int answer)
        {
            var service = ServiceHelper.GetService<IDOValveService>();

            var request = new DigitalOutputCommandRequest();
            request.Id = id;
            request.FieldUnitId = fieldUnitId;
            request.IsOpenCommand = isOpenCommand;
            request.CommandType = DOValve.DigitalOutputCommand.Response;
            request.CommandAnswer = answer;

            return await ExecuteAsync(service, s => s.HandleCommandAnswerError(request));
        }


        #endregion

        #region Extra

        /// <summary>
        /// Copies every lookup list from the response onto this instance, replacing what was there,
        /// including with null when the response omitted a list. Call it only after Uncompress, or
        /// lists that came zipped will still be null.
        /// </summary>
        private void FillLookup(DOValveResponse response)
        {
            // Response names map onto the instance properties one to one. Keep both sides in step
            // when adding a lookup.
            ScorpiosLookup = response.Scorpios_Lookup;
            PiccoloXRsLookup = response.Piccolos_Lookup;
            IRRInetMSlavesLookup = response.IRRInetMSlaves_Lookup;
            SrcDecsLookup = response.SrcDecs_Lookup;
            LoaclModulesLookup = response.LocalModules_Lookup;
            ImpactsLookup = response.ImpactModules_Lookup;

            // These lists may be null when the request did not ask for them. They are copied
            // regardless.
            MetersLookup = response.Meters_Lookup;
            VirtualMetersLookup = response.VirtualMeters_Lookup;
            MainLinesLookup = response.MainLines_Lookup;
            FertPumpsLookup = response.FertPumps_Lookup;
            FertTanksLookup = response.FertTanks_Lookup;
            FertTypesLookup = response.FertTypes_Lookup;

            // The program and domain lists are copied as references. Changes made through them are
            // visible through the response too.
            IrrigationPrograms = response.IrrigationPrograms;
            CropTypesLookup = response.CropTypes_Lookup;
            OperationalDomainsLookup = response.OperationalDomains_Lookup;

            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;

            // The only non-list value FillLookup copies.
            PhysicalConnectionPreview = response.PhysicalConnectionPreview;
        }

        /// <summary>
        /// For responses obtained elsewhere. The caller must already have run Uncompress. A null
        /// response throws here, because nothing guards it.
        /// </summary>
        public List<DOValve> LoadFromResponse(DOValveResponse response)
        {
            // Also leaves SubSystemGroups and UserTableIOLicense untouched, unlike GetInDomain and
            // GetByFieldUnitId.
            FillLookup(response);
            return response.DOValves;
        }

        /// <summary>
        /// This call sets the shared Timeout to six minutes and does not reset it. Later calls on
        /// the same instance keep the longer timeout.
        /// </summary>
        public async Task WriteDailyValvesStatus()
        {
            var service = ServiceHelper.GetService<IDOValveService>();
            var request = new DOValveRequest();

            // Set before the call so it applies to this request.
            this.Timeout = TimeSpan.FromMinutes(6);
            await ExecuteAsync(service, s => s.WriteDailyValvesStatus(request));
        }

        /// <summary>
        /// Fetches with every include flag on. Lookup properties refresh only when exactly one
        /// valve matches.
        /// </summary>
        public async Task<DOValve> GetByAccessId(int accessId)
        {
            var service = ServiceHelper.GetService<IDOValveService>();
            var request = new DOValveRequest();
            // All three include flags are on, which makes this the heaviest single-valve query
            // here.
            request.IncludeLooupElements = true;
            request.IncludeMetersLookup = true;
            request.IncludeIOPreview = true;
            request.AccessId = accessId;

            DOValveResponse response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.DOValves == null || response.DOValves.Count != 1) return null;

            FillLookup(response);
            return response.DOValves[0];
        }
        #endregion

        #region Analysis
        /// <summary>
        /// Sends only the ids, and the service's reply is not read.
        /// </summary>
        public async Task UpdateLastSample(List<int> idsToUpdate)
        {
            var service = ServiceHelper.GetService<IDOValveService>();
            var request = new DOValveRequest();
            request.SelectByIds = idsToUpdate;

            await ExecuteAsync(service, s => s.UpdateLastSample(request));
        }
        /// <summary>
        /// Returns null only when there is no response. Otherwise SearchStrings is returned even if
        /// it is null.
        /// </summary>
        public async Task<Dictionary<int, string>> GetSearchStrings(List<int> ids)
        {
            // GetSearchStrings is a separate service method, but its reply is the same
            // DOValveResponse, so Uncompress applies.
            var service = ServiceHelper.GetService<IDOValveService>();
            var request = new DOValveRequest();
            request.SelectByIds = ids;

            DOValveResponse response = await ExecuteAsync(service, s => s.GetSearchStrings(request));
            Uncompress(response);
            if (response == null) return null;

            return response.SearchStrings;
        }

        #endregion

        /// <summary>
        /// Copies each compressed block in ZipData onto its matching response property, keyed by
        /// number. It must run before any caller reads DOValves, LookupDataList or the lookup
        /// lists, because those can arrive only inside ZipData. A key with no case is skipped
        /// without error. A key that is present overwrites whatever the property already held.
        /// </summary>
        internal static void Uncompress(DOValveResponse response)
        {
            // A null response, or one that came back uncompressed, is left as it is. Every caller
            // calls this before its own null check, so the method must tolerate null.
            if (response == null || response.ZipData == null) return;

            // The key numbers must match the service's packing side exactly. Changing one number
            // here and not there puts data in the wrong property, or fails to deserialize it.
            foreach (var key in response.ZipData.Keys)
            {
                // Example: a ZipData holding keys 1 and 11 sets DOValves and LookupDataList and
                // leaves every other property as it arrived. Keys are visited in the dictionary's
                // enumeration order, and each key writes its own property, so order does not
                // matter.
                switch (key)
                {
                    // Key 0 fills CropTypes_Lookup, which GetUsedItems also reads as its result.
                    case 0:
                        response.CropTypes_Lookup = Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                        break;
                    case 1:
                        // Key 1 carries the valve list read by every Get, Save and domain or field
                        // unit query.
                        response.DOValves = Utilities.Deserialize<List<DOValve>>(response.ZipData[key]);
                        break;
                    case 2:
                        response.FertPumps_Lookup = Utilities.Deserialize<List<FertPumpLookupData>>(response.ZipData[key]);
                        break;
                    case 3:
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[key]);
                        break;
                    case 4:
                        response.FieldUnits_InUploadDownload = Utilities.Deserialize<List<IntBoolData>>(response.ZipData[key]);
                        break;
                    case 5:
                        // Key 5 feeds SubSystemGroups through GetInDomain and GetByFieldUnitId.
                        response.GroupsHeaders = Utilities.Deserialize<List<GroupHeader>>(response.ZipData[key]);
                        break;
                    case 6:
                        response.ImpactModules_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    case 7:
                        response.IOChannelValidationList =
                            Utilities.Deserialize<List<IOChannelValidationList>>(response.ZipData[key]);
                        break;
                    case 8:
                        response.IrrigationPrograms = Utilities.Deserialize<List<IrrigationProgram>>(response.ZipData[key]);
                        break;
                    case 9:
                        response.IRRInetMSlaves_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    case 10:
                        response.LocalModules_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    case 11:
                        // Key 11 carries the lookup-only payload used by every JustLookup request.
                        response.LookupDataList = Utilities.Deserialize<List<DigitalOutputLookupData>>(response.ZipData[key]);
                        break;
                    case 12:
                        response.MainLines_Lookup = Utilities.Deserialize<List<MainLineLookupData>>(response.ZipData[key]);
                        break;
                    case 13:
                        response.Meters_Lookup = Utilities.Deserialize<List<MeterLookupData>>(response.ZipData[key]);
                        break;
                    case 14:
                        response.OperationalDomains_Lookup = Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                        break;
                    case 15:
                        response.Piccolos_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    case 16:
                        response.Scorpios_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    // Key 17 is the only dictionary payload. GetSearchStrings returns it directly.
                    case 17:
                        response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[key]);
                        break;
                    case 18:
                        response.ValidationList =
                            Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[key]);
                        break;
                    case 19:
                        response.VirtualMeters_Lookup = Utilities.Deserialize<List<MeterLookupData>>(response.ZipData[key]);
                        break;
                    case 20:
                        response.FertTanks_Lookup = Utilities.Deserialize<List<FertTankLookupData>>(response.ZipData[key]);
                        break;
                    case 21:
                        response.FertTypes_Lookup = Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                        break;
                    case 22:
                        response.SrcDecs_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;

                }
            }
        }

        /// <summary>
        /// Unlike the other lookups, no owner type is set, so the request carries the default
        /// value.
        /// </summary>
        public async Task<List<DigitalOutputLookupData>> GetLookupInDomain(int domainId, List<int> filters = null, List<int> sortFields = null)
        {
            // Takes filters and sort fields like GetInDomain, but asks for lookup entries only.
            var service = ServiceHelper.GetService<IDOValveService>();
            var request = new DOValveRequest();
            request.SelectDomainId = domainId;
            request.JustLookup = true;
            request.Filters = filters;
            request.SortFields = sortFields;

            DOValveResponse response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            // The null-conditional gives null when the reply is missing and the list itself
            // otherwise, matching the explicit checks elsewhere.
            return response?.LookupDataList;
        }
        /// <summary>
        /// Field unit counterpart of GetLookupInDomain. It also sets no owner type.
        /// </summary>
        public async Task<List<DigitalOutputLookupData>> GetLookupByFieldUnitId(int fieldUnitId, List<int> filters = null, List<int> sortFields = null)
        {
            var service = ServiceHelper.GetService<IDOValveService>();
            var request = new DOValveRequest();
            request.JustLookup = true;
            request.Filters = filters;
            request.SelectFieldUnitId = fieldUnitId;
            request.SortFields = sortFields;

            DOValveResponse response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            return response?.LookupDataList;
        }

        public async Task CloseAccDay(DateTime lastCloseDailyAccDate)
        {
            var service = ServiceHelper.GetService<IDOValveService>();
            var request = new DOValveRequest();
            
            // The date goes in UpdateDate, the only field set on this request. The reply is not
            // read.
            request.UpdateDate = lastCloseDailyAccDate; 
            await ExecuteAsync(service, s => s.CloseAccDay(request));
        }
    }
}
