/*
 * Builds IrrigationProgramRequest objects, sends them to an IIrrigationProgramService obtained
 * from ServiceHelper, and unpacks the responses. Most read methods first call Uncompress to turn
 * zipped payloads into plain lists. Many then call FillLookups, which copies the response's lookup
 * tables, project and group headers onto this instance, so those properties reflect whichever call
 * last filled them. Full program lists go through GetPrograms, which fetches results in pages by
 * Offset until RecordCount is reached. Command methods send a request and return nothing, and each
 * ...Sync method blocks its caller on the matching async method through Task.Run(...).Wait().
 */
using System;
using System.Collections.Generic;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Helper;
using SYTAREX.Common;
using System.Threading.Tasks;
using System.ServiceModel;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Domain.DataClass;
using SYTAREX.Resources;

namespace SYTAREX.Application
{
	/// <summary>
	/// Per-instance client for irrigation programs; the base class supplies ExecuteAsync,
	/// ExecuteMethodAsync, PrepareChannel, Close, ErrorCode, Source and Timeout. Because
	/// FillLookups and GetPrograms write to instance properties, overlapping calls on one instance
	/// overwrite each other's lookups and IrrigationPrograms.
	/// </summary>
	public class IrrigationProgram_SAL : CommonSAL<IIrrigationProgramService>
	{
		/// <summary>
		/// Set from the response's GroupsHeaders, both by FillLookups and by the first page in
		/// GetPrograms; it stays at its last value until another call replaces it, possibly with
		/// null.
		/// </summary>
		public List<GroupHeader> SubSystemGroups { get; private set; }
        /// <summary>
        /// Requests every program without selecting by domain, field unit or main line, with no
        /// grouping, filters or sorting. Paging, lookups and the IrrigationPrograms property are
        /// then handled by GetPrograms.
        /// </summary>
        public async Task<List<IrrigationProgram>> Get(bool includeLookupData, bool notLoadLookup = false)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                IncludeElementsLookups = includeLookupData,
                IncludeProjectData = false,
                GroupBy = IccEntityType.None,
                Filters = null,
                SortFields = null,
                FilterCropTypes = null,
                FilterActiveOnly = false,
                NotLoadLookup = notLoadLookup
            };
            return await GetPrograms(service, request);
        }

        /// <summary>
        /// Decompresses the response in place. For each payload the zipped form is deserialized
        /// only when the plain property is still null and the zipped bytes are present. A list the
        /// server already sent in plain form is therefore kept, and calling this twice on one
        /// response does no extra work. A null response is ignored, which lets callers run this
        /// before their own null check.
        /// </summary>
        public static void Uncompress(IrrigationProgramResponse response)
        {
            // Returning early keeps the property reads below from throwing on a missing response.
            if(response == null)
                return;
            if (response.IrrigationPrograms == null && response.IrrigationProgramsZip != null)
                response.IrrigationPrograms = Utilities.Deserialize<List<IrrigationProgram>>(response.IrrigationProgramsZip);
            if (response.DI_Lookup == null && response.DI_Lookup_Zip != null)
                response.DI_Lookup = Utilities.Deserialize<List<DigitalInputLookupData>>(response.DI_Lookup_Zip);
            if (response.DO_Lookup == null && response.DO_Lookup_Zip != null)
                response.DO_Lookup = Utilities.Deserialize<List<DigitalOutputLookupData>>(response.DO_Lookup_Zip);
            if (response.Dummy_Lookup == null && response.Dummy_Lookup_Zip != null)
                response.Dummy_Lookup = Utilities.Deserialize<List<LookupData>>(response.Dummy_Lookup_Zip);
            if (response.External_Lookup == null && response.External_Lookup_Zip != null)
                response.External_Lookup = Utilities.Deserialize<List<LookupData>>(response.External_Lookup_Zip);
            if (response.FertPump_Lookup == null && response.FertPump_Lookup_Zip != null)
                response.FertPump_Lookup = Utilities.Deserialize<List<FertPumpLookupData>>(response.FertPump_Lookup_Zip);
            if (response.FertTank_Lookup == null && response.FertTank_Lookup_Zip != null)
                response.FertTank_Lookup = Utilities.Deserialize<List<FertTankLookupData>>(response.FertTank_Lookup_Zip);
            if (response.FieldUnits_Lookup == null && response.FieldUnits_Lookup_Zip != null)
                response.FieldUnits_Lookup = Utilities.Deserialize<List<FldUnitViewLookupData>>(response.FieldUnits_Lookup_Zip);
            if (response.Logical_Lookup == null && response.Logical_Lookup_Zip != null)
                response.Logical_Lookup = Utilities.Deserialize<List<LookupData>>(response.Logical_Lookup_Zip);
            if (response.MainLine_Lookup == null && response.MainLine_Lookup_Zip != null)
                response.MainLine_Lookup = Utilities.Deserialize<List<MainLineLookupData>>(response.MainLine_Lookup_Zip);
            if (response.Meter_Lookup == null && response.Meter_Lookup_Zip != null)
                response.Meter_Lookup = Utilities.Deserialize<List<MeterLookupData>>(response.Meter_Lookup_Zip);
            // SearchStrings is a Dictionary keyed by int rather than a list; GetSearchStrings
            // returns it after this step.
            if (response.SearchStrings == null && response.SearchStrings_Zip != null)
                response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.SearchStrings_Zip);
            if (response.ValidationList == null && response.ValidationList_Zip != null)
                response.ValidationList = Utilities.Deserialize<List<NameAccessValidationList>>(response.ValidationList_Zip);
            if (response.VirtualMeter_Lookup == null && response.VirtualMeter_Lookup_Zip != null)
                response.VirtualMeter_Lookup = Utilities.Deserialize<List<MeterLookupData>>(response.VirtualMeter_Lookup_Zip);
            if (response.ViewLookupDataList == null && response.ViewLookupDataList_Zip != null)
                response.ViewLookupDataList = Utilities.Deserialize<List<IrrProgViewLookupData>>(response.ViewLookupDataList_Zip);
            // FlowSourtceInfo is the payload GetExpectedFlowAnalysis returns; it is spelled this
            // way on the response type.
            if (response.FlowSourtceInfo == null && response.FlowSourtceInfo_Zip != null)
                response.FlowSourtceInfo = Utilities.Deserialize<List<IrrProgFlowSourceLookupData>>(response.FlowSourtceInfo_Zip);
            if (response.LookupDataList == null && response.LookupDataList_Zip != null)
                response.LookupDataList = Utilities.Deserialize<List<IrrProgLookupData>>(response.LookupDataList_Zip);

        }

        /// <summary>
        /// Reads the programs of one main line in a single request, without the paging loop in
        /// GetPrograms. The lookups and project are copied onto this instance only when a program
        /// list comes back.
        /// </summary>
        public async Task<List<IrrigationProgram>> GetByMainLine(int mainLineId, bool includeLookupData = false, bool includeProjectData = false,
            List<int> sortFields = null)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                SelectByMainLine = mainLineId,
                IncludeElementsLookups = includeLookupData,
                IncludeProjectData = includeProjectData,
                SortFields = sortFields
            };
            var ret = await this.ExecuteAsync(service, s => s.GetData(request));
            // Uncompress runs before the null check, so IrrigationPrograms can come from
            // IrrigationProgramsZip when the plain list was not sent.
            Uncompress(ret);
            // A null response and a response without a program list both give null, not an empty
            // list.
            if (ret == null || ret.IrrigationPrograms == null) return null;
            FillLookups(ret);
            return ret.IrrigationPrograms;
        }
        
        /// <summary>
        /// JustLookup with WithGroup asks for view lookup rows, grouped, rather than full programs.
        /// Only Project and MainLine_Lookup are copied onto this instance; the other lookup
        /// properties keep their earlier values.
        /// </summary>
        public async Task<List<IrrProgViewLookupData>> GetLookupWithGroupByMainLine(int mainLineId, bool includeProject, bool includeLookups)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                SelectByMainLine = mainLineId,
                IncludeProjectData = includeProject,
                IncludeElementsLookups = includeLookups,
                JustLookup = true,
                WithGroup = true
            };
            var ret = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(ret);
            if (ret == null || ret.ViewLookupDataList == null) return null;
            Project = ret.Project;
            MainLine_Lookup = ret.MainLine_Lookup;
            return ret.ViewLookupDataList;
        }

        /// <summary>
        /// Returns the light lookup rows for one main line and, unlike the field-unit and domain
        /// lookup reads, also refreshes every lookup property through FillLookups.
        /// </summary>
        public async Task<List<IrrProgLookupData>> GetLookupByMainLine(int mainLineId)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                SelectByMainLine = mainLineId,
                JustLookup = true
            };
            var ret = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(ret);
            if (ret == null || ret.LookupDataList == null) return null;
            FillLookups(ret);
            return ret.LookupDataList;
        }

        /// <summary>
        /// Always asks for element lookups and project data, because FillLookups then copies them
        /// onto this instance for the caller to use.
        /// </summary>
        public async Task<List<IrrigationProgram>> GetByFertPump(int fertPumpId)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                SelectByFertPump = fertPumpId,
                IncludeElementsLookups = true,
                IncludeProjectData = true
            };
            var ret = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(ret);
            if (ret == null || ret.IrrigationPrograms == null) return null;
            FillLookups(ret);
            return ret.IrrigationPrograms;
        }

        /// <summary>
        /// Overwrites every shared lookup property from the response, including with null when the
        /// response lacks a list. Each caller runs Uncompress first, because only the plain
        /// properties are read here. SubSystemGroups is set here as well as in GetPrograms.
        /// </summary>
        void FillLookups(IrrigationProgramResponse response)
	    {
            DIsLookup = response.DI_Lookup;
            DOsLookup = response.DO_Lookup;
            Dummy_Lookup = response.Dummy_Lookup;
            External_Lookup = response.External_Lookup;
            FertPump_Lookup = response.FertPump_Lookup;
            FertTank_Lookup = response.FertTank_Lookup;
            Logical_Lookup = response.Logical_Lookup;
            MainLine_Lookup = response.MainLine_Lookup;
            Meter_Lookup = response.Meter_Lookup;
            VirtualMeter_Lookup = response.VirtualMeter_Lookup;
            Project = response.Project;
            FieldUnits_Lookup = response.FieldUnits_Lookup;
            // The response's FieldUnits_InUploadDownload is stored under a different property
            // name, FieldUnitsInUploadDownload.
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            SubSystemGroups = response.GroupsHeaders;
        }
        /// <summary>
        /// Domain-scoped version of the paged read; grouping, filters, crop-type filter and sort
        /// fields go to the server unchanged, and a null list means no restriction of that kind.
        /// </summary>
        public async Task<List<IrrigationProgram>> GetByDomain(int domainID, bool includeLookupData, bool includeProject,
            IccEntityType groupBy = IccEntityType.None, List<int> filters = null, bool filterOnlyActive = false,
            List<int> filterCropTypes = null, List<int> sortFields = null)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                SelectDomainId = domainID,
                IncludeElementsLookups = includeLookupData,
                IncludeProjectData = includeProject,
                GroupBy = groupBy,
                Filters = filters,
                FilterCropTypes = filterCropTypes,
                FilterActiveOnly = filterOnlyActive,
                SortFields = sortFields
            };
            return await GetPrograms(service, request);
        }

        /// <summary>
        /// Calls the service's GetActiveAlarms operation rather than GetData, scoped by both domain
        /// and field unit, and refreshes the shared lookups from the answer.
        /// </summary>
        public async Task<List<IrrProgLookupData>> GetActiveAlarms(int domainId, int fieldUnitId)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest
            {
                SelectDomainId = domainId,
                SelectFieldUnitId = fieldUnitId
            };
            var ret = await this.ExecuteAsync(service, s => s.GetActiveAlarms(request));
            Uncompress(ret);
            if (ret == null || ret.LookupDataList == null) return null;
            FillLookups(ret);
            return ret.LookupDataList;
        }
        /// <summary>
        /// Runs the async read on the thread pool and blocks until it finishes. Any exception
        /// reaches the caller wrapped in an AggregateException by Task.Wait, and a null from the
        /// async method is returned unchanged.
        /// </summary>
        public List<IrrProgLookupData> GetLookupByFieldUnitSync(int fieldUnitID)
        {
            List<IrrProgLookupData> data = null;
            Task.Run(async () => { data = await GetLookupByFieldUnit(fieldUnitID); }).Wait();
            return data;
        }

        /// <summary>
        /// Lookup-only read for one field unit. It leaves the lookup properties on this instance
        /// untouched, since FillLookups is not called.
        /// </summary>
        public async Task<List<IrrProgLookupData>> GetLookupByFieldUnit(int fieldUnitID)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                SelectFieldUnitId = fieldUnitID,
                JustLookup = true
            };
            var ret = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(ret);
            if (ret == null || ret.LookupDataList == null) return null;
            return ret.LookupDataList;
        }

        /// <summary>
        /// Same as GetLookupByFieldUnit but scoped by domain id; it also leaves the shared lookup
        /// properties unchanged.
        /// </summary>
        public async Task<List<IrrProgLookupData>> GetLookupByDomain(int domainID)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                SelectDomainId = domainID,
                JustLookup = true
            };
            var ret = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(ret);
            if (ret == null || ret.LookupDataList == null) return null;
            return ret.LookupDataList;
        }

        /// <summary>
        /// GroupsOnly together with JustLookup asks for group view rows only, so the answer is read
        /// from ViewLookupDataList rather than LookupDataList.
        /// </summary>
        public async Task<List<IrrProgViewLookupData>> GetLookupGroupsByFieldUnit(int fieldUnitID)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                SelectFieldUnitId = fieldUnitID,
                JustLookup = true,
                GroupsOnly = true
            };
            var ret = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(ret);
            if (ret == null || ret.ViewLookupDataList == null) return null;
            return ret.ViewLookupDataList;
        }

        public async Task<List<IrrProgViewLookupData>> GetLookupGroupsByDomain(int domainID)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                SelectDomainId = domainID,
                JustLookup = true,
                GroupsOnly = true
            };
            var ret = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(ret);
            if (ret == null || ret.ViewLookupDataList == null) return null;
            return ret.ViewLookupDataList;
        }

        /// <summary>
        /// Unlike the domain version below, this sets ForChangeTracking on the request. As with the
        /// other grouped reads, only Project and MainLine_Lookup are copied onto this instance.
        /// </summary>
        public async Task<List<IrrProgViewLookupData>> GetLookupWithGroupsByFieldUnit(int fieldUnitID, bool includeProject,
            bool includeLookups, List<int> filters = null, bool filterOnlyActive = false, List<int> filterCropTypes = null,
            List<int> sortFields = null)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                IncludeProjectData = includeProject,
                IncludeElementsLookups = includeLookups,
                Filters = filters,
                FilterCropTypes = filterCropTypes,
                FilterActiveOnly = filterOnlyActive,
                SortFields = sortFields,
                ForChangeTracking = true,
                SelectFieldUnitId = fieldUnitID,
                JustLookup = true,
                WithGroup = true
            };
            var ret = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(ret);
            if (ret == null || ret.ViewLookupDataList == null) return null;
            Project = ret.Project;
            MainLine_Lookup = ret.MainLine_Lookup;
            return ret.ViewLookupDataList;
        }

        public async Task<List<IrrProgViewLookupData>> GetLookupWithGroupsByDomain(int domainID, bool includeProject,
            bool includeLookups, List<int> filters = null, bool filterOnlyActive = false, List<int> filterCropTypes = null,
            List<int> sortFields = null)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                IncludeProjectData = includeProject,
                IncludeElementsLookups = includeLookups,
                Filters = filters,
                FilterCropTypes = filterCropTypes,
                FilterActiveOnly = filterOnlyActive,
                SortFields = sortFields,
                SelectDomainId = domainID,
                JustLookup = true,
                WithGroup = true
            };
            var ret = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(ret);
            if (ret == null || ret.ViewLookupDataList == null) return null;
            Project = ret.Project;
            MainLine_Lookup = ret.MainLine_Lookup;
            return ret.ViewLookupDataList;
        }

        /// <summary>
        /// Reads one program by id. Anything other than exactly one program in the answer, whether
        /// none or several, yields null, and the lookups are then left as they were. With
        /// lookupFromCache the request's LookupFromCache flag is set for the server to act on.
        /// </summary>
        public async Task<IrrigationProgram> Get(int id, bool includeLookup = true, bool lookupFromCache = false)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                Id = id,
                IncludeElementsLookups = includeLookup,
                LookupFromCache = lookupFromCache
            };
            var ret = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(ret);
            // Count != 1 is checked before indexing, so IrrigationPrograms[0] below cannot be out
            // of range.
            if (ret == null || ret.IrrigationPrograms == null || ret.IrrigationPrograms.Count != 1) return null;
            FillLookups(ret);
            return ret.IrrigationPrograms[0];
        }

        /// <summary>
        /// The id sent is the program-fert id, carried in the request's Id field. A null response
        /// gives 0, so callers cannot tell that case apart from a server answer of 0.
        /// </summary>
        public async Task<int> GetProgramIdByIrrigationProgramFertId(int id)
        {
            var service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                Id = id
            };
            var ret = await ExecuteAsync(service, s => s.GetProgramIdByIrrigationProgramFertId(request));
            Uncompress(ret);
            if (ret != null)
                return ret.IrrigationProgramId;
            return 0;
        }

        /// <summary>
        /// The output ids travel in SelectByIds and the period in Days. The flow list is returned
        /// whether or not it is null, while a null response gives null.
        /// </summary>
        public async Task<List<IrrProgFlowSourceLookupData>> GetExpectedFlowAnalysis(int days, List<int> outputIds)
        {
            var service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest
            {
                SelectByIds = outputIds,
                Days = days
            };
            var ret = await ExecuteAsync(service, s => s.GetIrrigationProgramsFlows(request));
            Uncompress(ret);
            if (ret != null)
                return ret.FlowSourtceInfo;
            return null;
        }

        /// <summary>
        /// Full programs for the listed ids, always with element lookups, which FillLookups then
        /// stores on this instance.
        /// </summary>
        public async Task<List<IrrigationProgram>> Get(List<int> ids)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                SelectByIds = ids,
                IncludeElementsLookups = true
            };
            var ret = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(ret);
            if (ret == null || ret.IrrigationPrograms == null) return null;
            FillLookups(ret);
            return ret.IrrigationPrograms;
        }

        /// <summary>
        /// Selects by any mix of program, group and program-fert ids. Element lookups are turned
        /// off, so FillLookups will mostly copy nulls into the lookup properties apart from the
        /// project when includeProject is set.
        /// </summary>
        public async Task<List<IrrigationProgram>> Get(List<int> programIds, List<int> groupIds, List<int> programFertIds, bool includeProject = false)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                SelectByIds = programIds,
                SelectByGroupIds = groupIds,
                SelectByProgramFertIds = programFertIds,
                IncludeElementsLookups = false,
                IncludeProjectData = includeProject
            };
            var ret = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(ret);
            if (ret == null || ret.IrrigationPrograms == null) return null;
            FillLookups(ret);
            return ret.IrrigationPrograms;
        }

        /// <summary>
        /// JustValidationList asks only for the name and access validation list; the shared lookups
        /// are not touched.
        /// </summary>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest() { JustValidationList = true };
            var ret = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(ret);
            if (ret == null || ret.ValidationList == null) return null;
            return ret.ValidationList;
        }

        /// <summary>
        /// The entity type goes in JustUsingByEntityType, so the answer lists the programs that use
        /// entities of that type, as lookup rows.
        /// </summary>
        public async Task<List<IrrProgLookupData>> GetUsedBy(IccEntityType entityType)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest() { JustUsingByEntityType = entityType };
            var ret = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(ret);
            if (ret == null || ret.LookupDataList == null) return null;
            return ret.LookupDataList;
        }

        /// <summary>
        /// Blocking wrapper around the single-program Save, always with the timestamp check on,
        /// since dontCheckTimeStamp keeps its default of false.
        /// </summary>
        public IrrigationProgram SaveSync(IrrigationProgram irrigationProgram)
        {
            IrrigationProgram result = null;
            Task.Run(async () => { result = await Save(irrigationProgram); }).Wait();
            return result;
        }

        /// <summary>
        /// Sends the program as a one-item DataList to Update and returns the first program the
        /// server sends back, or null when none comes back. A null argument throws before any
        /// service call.
        /// </summary>
        public async Task<IrrigationProgram> Save(IrrigationProgram irrigationProgram, bool dontCheckTimeStamp = false)
        {
            if (irrigationProgram == null)
                throw new ArgumentNullException("irrigationProgram");
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                DontCheckTimeStamp = dontCheckTimeStamp,
                DataList = new List<IrrigationProgram>() { irrigationProgram }
            };
            var ret = await this.ExecuteAsync(service, s => s.Update(request));
            // The null check comes before Uncompress here, and an empty returned list is treated
            // the same as a missing one.
            if (ret == null) return null;
            Uncompress(ret);
            if (ret.IrrigationPrograms == null || ret.IrrigationPrograms.Count == 0) return null;
            return ret.IrrigationPrograms[0];
        }

        /// <summary>
        /// Passes fromField as false. A call written as Save(list, true) binds to this overload,
        /// because C# prefers the candidate that needs no default arguments, so the true becomes
        /// dontCheckTimeStamp and not fromField.
        /// </summary>
        public async Task<List<IrrigationProgram>> Save(List<IrrigationProgram> irrigationPrograms, bool dontCheckTimeStamp = false)
        {
            return await Save(irrigationPrograms, false, dontCheckTimeStamp);
        }


        /// <summary>
        /// Core list save; the three-argument form is needed to set fromField. The server's program
        /// list is returned as it is, which may be null even when the response exists.
        /// </summary>
        public async Task<List<IrrigationProgram>> Save(List<IrrigationProgram> irrigationPrograms, bool fromField, bool dontCheckTimeStamp = false)
        {
            if (irrigationPrograms == null)
                throw new ArgumentNullException("irrigationPrograms");
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                DataList = irrigationPrograms,
                UpdateFromField = fromField,
                DontCheckTimeStamp = dontCheckTimeStamp
            };
            var ret = await this.ExecuteAsync(service, s => s.Update(request));
            if (ret == null) return null;
            Uncompress(ret);
            return ret.IrrigationPrograms;
        }

        /// <summary>
        /// JustInternalNumber asks only for internal numbers of the field unit's programs, returned
        /// as IntValidationList entries in FieldList.
        /// </summary>
        public async Task<List<IntValidationList>> GetInternalNumbers(int fieldUnitId)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest() { SelectFieldUnitId = fieldUnitId, JustInternalNumber = true };
            var ret = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(ret);
            if (ret == null || ret.FieldList == null) return null;
            return ret.FieldList;
        }

        /// <summary>
        /// Same shape as GetInternalNumbers, but the JustValvesInternalNumber flag selects the
        /// valve numbers.
        /// </summary>
        public async Task<List<IntValidationList>> GetValvesInternalNumbers(int fieldUnitId)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest() { SelectFieldUnitId = fieldUnitId, JustValvesInternalNumber = true };
            var ret = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(ret);
            if (ret == null || ret.FieldList == null) return null;
            return ret.FieldList;
        }

        /// <summary>
        /// Same shape again, with JustFertsInternalNumber selecting the fertilizer numbers; all
        /// three read FieldList.
        /// </summary>
        public async Task<List<IntValidationList>> GetFertsInternalNumbers(int fieldUnitId)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest() { SelectFieldUnitId = fieldUnitId, JustFertsInternalNumber = true };
            var ret = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(ret);
            if (ret == null || ret.FieldList == null) return null;
            return ret.FieldList;
        }

        /// <summary>
        /// Blocks on Sample(fieldUnitId, cosOnly); cosOnly defaults to true here as in the async
        /// overloads.
        /// </summary>
        public void SampleSync(int fieldUnitId, bool cosOnly = true)
        {
            Task.Run(async () => { await Sample(fieldUnitId, cosOnly); }).Wait();
        }
        /// <summary>
        /// Besides the field unit and SampleWithCOS, this overload also sets
        /// JustValvesInternalNumber, which the list and domain overloads below do not.
        /// </summary>
        public async Task Sample(int fieldUnitId, bool cosOnly = true)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                SelectFieldUnitId = fieldUnitId,
                JustValvesInternalNumber = true,
                SampleWithCOS = cosOnly
            };
            await this.ExecuteAsync(service, s => s.Sample(request));
        }

        /// <summary>
        /// Samples several field units in one request through SelectFieldUnitIds instead of the
        /// single SelectFieldUnitId.
        /// </summary>
        public async Task Sample(List<int> fieldUnitIds, bool cosOnly = true)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                SelectFieldUnitIds = fieldUnitIds,
                SampleWithCOS = cosOnly
            };
            await this.ExecuteAsync(service, s => s.Sample(request));
        }

        /// <summary>
        /// Sends both a field-unit id and a domain id on one request.
        /// </summary>
        public async Task Sample(int fieldUnitId, int domainId, bool cosOnly = true)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                SelectFieldUnitId = fieldUnitId,
                SelectDomainId = domainId,
                SampleWithCOS = cosOnly
            };
            await this.ExecuteAsync(service, s => s.Sample(request));
        }

        /// <summary>
        /// Blocks the caller until the irrigate command for the program has been sent.
        /// </summary>
        public void IrrigateSync(int programId, IrrigationGroup.IrrigationCommandType commandType)
        {
            Task.Run(async () => { await Irrigate(programId, commandType); }).Wait();
        }
        /// <summary>
        /// The program id goes in Id and the command type in IrrigateCommandType; nothing is read
        /// back from the service.
        /// </summary>
        public async Task Irrigate(int programId, IrrigationGroup.IrrigationCommandType commandType)
        {
            var service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest() { Id = programId, IrrigateCommandType = commandType };
            await this.ExecuteAsync(service, s => s.Irrigate(request));
        }

        /// <summary>
        /// Same command for a set of groups, whose ids travel in SelectByIds rather than Id.
        /// </summary>
        public async Task Irrigate(List<int> groupIds, IrrigationGroup.IrrigationCommandType commandType)
        {
            var service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest() { SelectByIds = groupIds, IrrigateCommandType = commandType };
            await this.ExecuteAsync(service, s => s.Irrigate(request));
        }

        /// <summary>
        /// Stop request for groups, with their ids carried in SelectByIds and no command type set.
        /// </summary>
        public async Task StopIrrigation(List<int> groupIds)
        {
            var service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest() {SelectByIds = groupIds};
            await this.ExecuteAsync(service, s => s.StopIrrigation(request));
        }

        public List<DigitalInputLookupData> DIsLookup { get; set; }

        public List<DigitalOutputLookupData> DOsLookup { get; set; }

        public List<LookupData> Dummy_Lookup { get; set; }

        public List<LookupData> External_Lookup { get; set; }

        public List<FertPumpLookupData> FertPump_Lookup { get; set; }

        public List<FertTankLookupData> FertTank_Lookup { get; set; }

        public List<LookupData> Logical_Lookup { get; set; }

        public List<MainLineLookupData> MainLine_Lookup { get; set; }

        public List<MeterLookupData> Meter_Lookup { get; set; }

        public List<MeterLookupData> VirtualMeter_Lookup { get; set; }

        /// <summary>
        /// Filled from the response's FieldUnits_InUploadDownload by FillLookups.
        /// </summary>
        public List<IntBoolData> FieldUnitsInUploadDownload { get; set; }

        /// <summary>
        /// Set by FillLookups and by the grouped lookup reads; null when the last such call did not
        /// include project data.
        /// </summary>
        public Project Project { get; set; }

        /// <summary>
        /// Saves with fromField set and the timestamp check skipped, by calling the three-argument
        /// overload directly.
        /// </summary>
        public async Task<List<IrrigationProgram>> SaveFromField(List<IrrigationProgram> programsList)
        {
            return await Save(programsList, true, true);
        }

        /// <summary>
        /// A single program saved from the field keeps the timestamp check, because
        /// dontCheckTimeStamp is passed as false. This differs from the list overload
        /// above.
        /// </summary>
        public async Task<IrrigationProgram> SaveFromField(IrrigationProgram program)
        {
            // The single program is wrapped in a list so it can reuse the list save path, and the
            // first result is unwrapped again.
            var list = new List<IrrigationProgram> {program};
            list = await Save(list, true, false);
            if (list != null && list.Count > 0)
                return list[0];
            return null;
        }

        /// <summary>
        /// Forwards a program event with its optional status, remaining counts, water, flow and
        /// time in an IrrigationProgramEventRequest, and returns whatever EntityDomainData the
        /// service's HandleEvent produces. Null arguments stay null on the request.
        /// </summary>
        public async Task<EntityDomainData> HandleEvent(IrrigationProgram.IrrigationProgramEvents programEvent, int programId, int? programStatus, int? groupStatus, byte? remainDays, byte? groupRemainCycles, double? remainWater, double? flow, byte? programRemainingCycles, DateTime time)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramEventRequest()
            {
                Id = programId,
                EventType = programEvent,
                Flow = flow,
                GroupStatus = groupStatus,
                RemainDays = remainDays,
                GroupRemainCycles = groupRemainCycles,
                ProgramRemainCycles = programRemainingCycles,
                ProgramStatus = programStatus,
                RemainWater = remainWater,
                Time = time
            };
            return await this.ExecuteAsync(service, s => s.HandleEvent(request));
        }

        /// <summary>
        /// Sends only the field-unit id to the service's SetDefaultStatus operation.
        /// </summary>
        public async Task SetDefaultStatus(int fieldUnitId)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                SelectFieldUnitId = fieldUnitId
            };
            await this.ExecuteAsync(service, s => s.SetDefaultStatus(request));
        }

        /// <summary>
        /// Blocks on ResetAlarm with irrigateDebtsNow left false, so no debt command type is sent.
        /// </summary>
        public void ResetAlarmSync(int programId)
        {
            Task.Run(async () => { await ResetAlarm(programId); }).Wait();
        }

        /// <summary>
        /// Unlike most methods here, the service is obtained with the inherited Source passed to
        /// ServiceHelper. When irrigateDebtsNow is true the request also carries ResetAlarmDebts as
        /// its command type; otherwise IrrigateCommandType is left at its default.
        /// </summary>
        public async Task ResetAlarm(int programId, bool irrigateDebtsNow = false)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(Source, false);
            var request = new IrrigationProgramRequest()
            {
                Id = programId
            };
            if (irrigateDebtsNow)
                request.IrrigateCommandType = IrrigationGroup.IrrigationCommandType.ResetAlarmDebts;
            await this.ExecuteAsync(service, s => s.ResetAlarm(request));
        }

        /// <summary>
        /// Passes a controller's answer to a program command, together with group id, program id,
        /// activate and suspend flags, in an IrrigationProgramCommandAnswerRequest, and returns the
        /// service's EntityDomainData.
        /// </summary>
        public async Task<EntityDomainData> HandleCommandAnswer(IrrigationProgram.IrrigationProgramCommands irrigationProgramCommand,
            int groupId, int programId, byte answer, bool activate, bool suspend)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramCommandAnswerRequest()
            {
                ProgramId = programId,
                GroupId = groupId,
                CommandType = irrigationProgramCommand,
                Answer = answer,
                IsActivate = activate,
                IsSuspend = suspend
            };
            return await this.ExecuteAsync(service, s => s.HandleCommandAnswer(request));
        }

        /// <summary>
        /// Blocking wrapper for Activate; exceptions surface as AggregateException from Task.Wait.
        /// </summary>
        public void ActivateSync(int programId)
        {
            Task.Run(async () => { await Activate(programId); }).Wait();
        }

        public async Task Activate(int programId)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                Id = programId
            };
            await this.ExecuteAsync(service, s => s.Activate(request));
        }

        /// <summary>
        /// Blocking wrapper for DeActivate, built the same way as ActivateSync.
        /// </summary>
        public void DeActivateSync(int programId)
        {
            Task.Run(async () => { await DeActivate(programId); }).Wait();
        }

        public async Task DeActivate(int programId)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                Id = programId
            };
            await this.ExecuteAsync(service, s => s.DeActivate(request));
        }

        /// <summary>
        /// Blocking wrapper for the suspend overload that has no end time.
        /// </summary>
        public void SuspendSync(int groupId)
        {
            Task.Run(async () => { await Suspend(groupId); }).Wait();
        }

        /// <summary>
        /// The group id is sent in the request's Id field, the same field the program commands use
        /// for a program id.
        /// </summary>
        public async Task Suspend(int groupId)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                Id = groupId
            };
            await this.ExecuteAsync(service, s => s.Suspend(request));
        }

        /// <summary>
        /// Adds UntilDateTime to the request; the overload above leaves it unset.
        /// </summary>
        public async Task Suspend(int groupId, DateTime until)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                Id = groupId,
                UntilDateTime = until
            };
            await this.ExecuteAsync(service, s => s.Suspend(request));
        }

        /// <summary>
        /// Blocking wrapper for Resume of one group.
        /// </summary>
        public void ResumeSync(int groupId)
        {
            Task.Run(async () => { await Resume(groupId); }).Wait();
        }

        public async Task Resume(int groupId)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                Id = groupId
            };
            await this.ExecuteAsync(service, s => s.Resume(request));
        }

        /// <summary>
        /// Blocking wrapper that returns the async result, null included.
        /// </summary>
        public List<IrrigationProgram> GetByProgramIdsSync(List<int> ids, bool includeLookupData, bool includeProject)
        {
            List<IrrigationProgram> data = null;
            Task.Run(async () => { data = await GetByProgramIds(ids, includeLookupData, includeProject); }).Wait();
            return data;
        }

        /// <summary>
        /// Id-list read whose lookup and project flags are chosen by the caller. Unlike
        /// Get(List&lt;int&gt;), it does not force element lookups on.
        /// </summary>
        public async Task<List<IrrigationProgram>> GetByProgramIds(List<int> ids, bool includeLookupData, bool includeProject)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                SelectByIds = ids,
                IncludeElementsLookups = includeLookupData,
                IncludeProjectData = includeProject
            };
            var ret = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(ret);
            if (ret == null || ret.IrrigationPrograms == null) return null;
            FillLookups(ret);
            return ret.IrrigationPrograms;
        }

        /// <summary>
        /// For a response obtained elsewhere. Only the plain IrrigationPrograms and lookup
        /// properties are read, so a response that carries only zipped payloads gives null unless
        /// Uncompress is called on it first.
        /// </summary>
        public List<IrrigationProgram> LoadFromResponse(IrrigationProgramResponse response)
        {
            if (response == null || response.IrrigationPrograms == null) return null;
            FillLookups(response);
            return response.IrrigationPrograms;
        }

        public List<FldUnitViewLookupData> FieldUnits_Lookup { get; set; }

        /// <summary>
        /// Collects the pages read by GetPrograms. It is replaced with a new list at the start of
        /// each paged read and keeps the last result until the next one.
        /// </summary>
        public List<IrrigationProgram> IrrigationPrograms { get; private set; }

        /// <summary>
        /// SelectByOutputIds holds the entity type while SelectByIds holds the single id, wrapped
        /// in a one-item list, so the server selects programs that use that output.
        /// </summary>
        public async Task<List<IrrigationProgram>> GetByOutputId(IccEntityType entityType, int id)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                SelectByIds = new List<int>() { id },
                SelectByOutputIds = entityType,
                IncludeProjectData = true,
                IncludeElementsLookups = true
            };
            var ret = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(ret);
            if (ret == null || ret.IrrigationPrograms == null) return null;
            FillLookups(ret);
            return ret.IrrigationPrograms;
        }

        /// <summary>
        /// List form of GetByOutputId with the same pairing of entity type and ids.
        /// </summary>
        public async Task<List<IrrigationProgram>> GetByOutputIds(IccEntityType entityType, List<int> ids)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                SelectByIds = ids,
                SelectByOutputIds = entityType,
                IncludeProjectData = true,
                IncludeElementsLookups = true
            };
            var ret = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(ret);
            if (ret == null || ret.IrrigationPrograms == null) return null;
            FillLookups(ret);
            return ret.IrrigationPrograms;
        }

        /// <summary>
        /// Lookup-only form of GetByOutputIds. Project and element lookups are requested, but this
        /// method does not copy them onto the instance.
        /// </summary>
        public async Task<List<IrrProgLookupData>> GetLookupByOutputIds(IccEntityType entityType, List<int> ids)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                JustLookup = true,
                SelectByIds = ids,
                SelectByOutputIds = entityType,
                IncludeProjectData = true,
                IncludeElementsLookups = true
            };
            var ret = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(ret);
            if (ret == null || ret.LookupDataList == null) return null;
            return ret.LookupDataList;
        }


        /// <summary>
        /// Calls GetWaitForReleaseReason for one program. No Uncompress step runs, since the
        /// reasons are read straight from WaitForReleaseReasons.
        /// </summary>
        public async Task<List<WaitForReleaseReasonInfo>> GetWaitForReleaseReasons(int programId)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest { Id = programId };
            var ret = await this.ExecuteAsync(service, s => s.GetWaitForReleaseReason(request));
            if (ret == null)
                return null;
            return ret.WaitForReleaseReasons;
        }

        public async Task WriteDailyProgramsPreset()
        {
            var service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest();
            // The inherited Timeout is raised to eight minutes before the call; nothing here sets
            // it back, so later calls on this instance run with the same value.
            Timeout = TimeSpan.FromMinutes(8);
            await ExecuteAsync(service, s => s.WriteDailyProgramsPreset(request));
        }

        public async Task WriteDailyProgramsActual()
        {
            var service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest();
            // Same eight-minute Timeout as the preset write, applied before the actual-values
            // write.
            Timeout = TimeSpan.FromMinutes(8);
            await ExecuteAsync(service, s => s.WriteDailyProgramsActual(request));
        }

        /// <summary>
        /// Reads programs for an access id with element lookups. Here the null check precedes
        /// Uncompress, and FillLookups runs even when the program list is null, so the lookups are
        /// refreshed whenever any response arrives.
        /// </summary>
        public async Task<List<IrrigationProgram>> GetByAccessId(int accessId)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                AccessId = accessId,
                IncludeElementsLookups = true
            };
            var ret = await this.ExecuteAsync(service, s => s.GetData(request));
            if (ret == null)
                return null;
            Uncompress(ret);
            FillLookups(ret);
            return ret.IrrigationPrograms;
        }

        /// <summary>
        /// Resets alarms for a single group, passed as a one-item SelectByGroupIds list, through
        /// the same ResetAlarm operation used for programs.
        /// </summary>
        public async Task ResetAlarmInGroup(int groupId)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(Source, false);
            var request = new IrrigationProgramRequest()
            {
                SelectByGroupIds = new List<int> { groupId }
            };
            await ExecuteAsync(service, s => s.ResetAlarm(request));
        }

        /// <summary>
        /// Resets alarms by field unit only, with no program or group ids set on the request.
        /// </summary>
        public async Task ResetAlarmAllPrograms(int fuId)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(Source, false);
            var request = new IrrigationProgramRequest()
            {
                SelectFieldUnitId = fuId
            };
            await ExecuteAsync(service, s => s.ResetAlarm(request));
        }

        /// <summary>
        /// Sends the ids in SelectByIds to the service's UpdateLastSample operation and reads
        /// nothing back.
        /// </summary>
        public async Task UpdateLastSample(List<int> idsToUpdate)
        {
            var service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                SelectByIds = idsToUpdate
            };
            await this.ExecuteAsync(service, s => s.UpdateLastSample(request));
        }

        /// <summary>
        /// List form of the alarm reset, using SelectByIds and the Source-based service lookup.
        /// </summary>
        public async Task ResetAlarm(List<int> progIds)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(Source, false);
            var request = new IrrigationProgramRequest
            {
                SelectByIds = progIds
            };
            await this.ExecuteAsync(service, s => s.ResetAlarm(request));
        }

        /// <summary>
        /// Sends an empty request; the result is always true once the awaited call returns, so it
        /// carries no information from the server.
        /// </summary>
        public async Task<bool> UpdateProgDescFromMainLine()
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest
            {
            };
            await this.ExecuteAsync(service, s => s.UpdateProgDescFromMainLine(request));
            return true;
        }
        /// <summary>
        /// Field-unit version of the paged read, with the same optional grouping, filter and sort
        /// parameters as GetByDomain.
        /// </summary>
        public async Task<List<IrrigationProgram>> GetByFieldUnit(int fieldUnitID, bool includeLookupData, bool includeProject,
            IccEntityType groupBy = IccEntityType.None, List<int> filters = null, bool filterOnlyActive = false,
            List<int> filterCropTypes = null, List<int> sortFields = null)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest()
            {
                SelectFieldUnitId = fieldUnitID,
                IncludeElementsLookups = includeLookupData,
                IncludeProjectData = includeProject,
                GroupBy = groupBy,
                Filters = filters,
                SortFields = sortFields,
                FilterCropTypes = filterCropTypes,
                FilterActiveOnly = filterOnlyActive
            };
            return await GetPrograms(service, request);

        }

        /// <summary>
        /// Reads programs in pages. Offset starts at 0 and grows by the size of each page until it
        /// reaches RecordCount. For example, with RecordCount 250 and pages of 100, 100 and 50,
        /// Offset runs 0, 100, 200, 250 and the loop stops after three calls. Lookups and
        /// SubSystemGroups are taken from the first page only. A non-Nothing ErrorCode, a null
        /// response or a page without a list stops the loop, and the pages already gathered are
        /// returned.
        /// </summary>
        async Task<List<IrrigationProgram>> GetPrograms(IIrrigationProgramService service, IrrigationProgramRequest request)
        {
            IrrigationProgramResponse progSchedExceptionResponse = null;
            // PrepareChannel and the Close call after the loop come from the base class and
            // bracket the page calls, which use ExecuteMethodAsync on the same service object
            // rather than ExecuteAsync.
            PrepareChannel(service);
            request.Offset = 0;
            // Chuck is set on the request together with Offset, so the server answers in pages;
            // the loop relies on RecordCount and the page size that come back.
            request.Chuck = true;
            IrrigationPrograms = new List<IrrigationProgram>();
            do
            {
                progSchedExceptionResponse = await this.ExecuteMethodAsync(service, ss => ss.GetData(request));
                // ErrorCode is checked before the response is used, so a failed page ends the loop
                // without touching the programs gathered so far.
                if (ErrorCode != SytarexServerErrorCodes.Nothing)
                    break;
                Uncompress(progSchedExceptionResponse);
                if (progSchedExceptionResponse == null || progSchedExceptionResponse.IrrigationPrograms == null)
                    break;
                // Offset is still 0 only on the first page, which is why the lookups and group
                // headers are stored once per paged read.
                if (request.Offset == 0)
                {
                    SubSystemGroups = progSchedExceptionResponse.GroupsHeaders;
                    FillLookups(progSchedExceptionResponse);
                }
                IrrigationPrograms.AddRange(progSchedExceptionResponse.IrrigationPrograms);
                // The next request asks for records after those already received; the caller's
                // request object is changed in place.
                request.Offset += progSchedExceptionResponse.IrrigationPrograms.Count;
            } while (request.Offset < progSchedExceptionResponse.RecordCount);
            // Close runs after the loop, whether it ended normally or by one of the breaks.
            Close(service);
            return IrrigationPrograms;
        }

        /// <summary>
        /// Calls the service's GetSearchStrings operation for the given ids. After the null check,
        /// Uncompress may fill SearchStrings from SearchStrings_Zip before it is returned.
        /// </summary>
        public async Task<Dictionary<int, string>> GetSearchStrings(List<int> ids)
        {
            IIrrigationProgramService service = ServiceHelper.GetService<IIrrigationProgramService>(false);
            var request = new IrrigationProgramRequest() { SelectByIds = ids };
            var ret = await this.ExecuteAsync(service, s => s.GetSearchStrings(request));
            if (ret == null)
                return null;
            Uncompress(ret);
            return ret.SearchStrings;
        }
    }
}
