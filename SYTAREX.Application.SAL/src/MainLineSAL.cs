/*
 * Client-side access layer for main lines: most public methods fill a request, get an
 * IMainLineService from ServiceHelper, run one service operation through the inherited
 * ExecuteAsync and return its result. Reads go through GetData, where request flags pick the
 * payload (main lines, lookup rows, validation list or internal numbers); Uncompress then turns
 * zipped payloads into lists before nulls are checked. The fuller reads also copy the project,
 * lookups, irrigation programs and group headers into public properties, so callers read those
 * only after such a call, which overwrites the previous values. Methods ending in Sync block on
 * their async version.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Application
{
    /// <summary>
    /// ExecuteAsync, ErrorCode, Timeout and Source are not declared here and come from
    /// CommonSAL&lt;IMainLineService&gt;. One instance holds the data of its last fuller read, so
    /// two callers sharing an instance see each other's results in the properties.
    /// </summary>
    public class MainLineSAL : CommonSAL<IMainLineService>
    {
        /// <summary>
        /// Written only by GetFromFieldUnit and GetFromDomain, from the response's GroupsHeaders,
        /// on every call that returns main lines, whatever groupBy was; the private setter keeps
        /// callers from replacing it.
        /// </summary>
        public List<GroupHeader> SubSystemGroups { get; private set; }

        /// <summary>
        /// Sends an empty request, so no selection or include flag is set, and only the main lines
        /// are read back; Project and the lookup properties are left untouched. Returns null when
        /// there is no response.
        /// </summary>
        public async Task<List<MainLine>> GetAll()
        {
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineRequest();
            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            return response?.MainLines;
        }

        /// <summary>
        /// Shorter form: no irrigation programs, no operational domains, no grouping, filters or
        /// sort order.
        /// </summary>
        public async Task<List<MainLine>> GetFromFieldUnit(int fieldUnitID, bool includeLookupData, bool includeProject)
        {
            return await GetFromFieldUnit(fieldUnitID, includeLookupData, includeProject, false, false, IccEntityType.None, null, null);
        }

        /// <summary>
        /// Selects by field unit and forwards every option to GetData. A null response or null
        /// main-line list returns null and leaves all properties untouched. Otherwise Project, the
        /// lookups and OperationalDomain_Lookup are replaced only when their flag is set, while
        /// IrrigationPrograms and SubSystemGroups are always replaced, so with
        /// includeIrrigationPrograms false they take whatever the response holds.
        /// </summary>
        public async Task<List<MainLine>> GetFromFieldUnit(int fieldUnitID, bool includeLookupData, bool includeProject, bool includeIrrigationPrograms, bool includeOperationalDomains, IccEntityType groupBy = IccEntityType.None, List<int> filters = null, List<int> sortFields = null)
        {
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineRequest();
            request.SelectFieldUnitId = fieldUnitID;
            request.IncludeElementsLookups = includeLookupData;
            request.IncludeProjectData = includeProject;
            request.IncludeIrrigationPrograms = includeIrrigationPrograms;
            request.IncludeOperationalDomains = includeOperationalDomains;
            request.GroupBy = groupBy;
            request.Filters = filters;
            request.SortFields = sortFields;
            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.MainLines == null)
                return null;
            if (includeProject)
                this.Project = response.Project;
            if (includeLookupData)
                FillLookup(response);
            if(includeOperationalDomains)
                OperationalDomain_Lookup = response.OperationalDomain_Lookup;
            // Runs after FillLookup, which also writes IrrigationPrograms, so this assignment is
            // the one that stands.
            IrrigationPrograms = response.IrrigationPrograms;
            SubSystemGroups = response.GroupsHeaders;
            return response.MainLines;
        }

        /// <summary>
        /// Selects by a list of ids; unlike the field-unit and domain reads it never sets
        /// SubSystemGroups or OperationalDomain_Lookup, and IrrigationPrograms changes only through
        /// FillLookup.
        /// </summary>
        public async Task<List<MainLine>> GetByIds(List<int> ids, bool includeLookupData, bool includeProject)
        {
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineRequest();
            request.SelectedIds = ids;
            request.IncludeElementsLookups = includeLookupData;
            request.IncludeProjectData = includeProject;
            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.MainLines == null)
                return null;
            if (includeProject)
                this.Project = response.Project;
            if (includeLookupData)
                FillLookup(response);
            return response.MainLines;
        }

        /// <summary>
        /// Copies the response's lookup lists, irrigation programs and upload/download field-unit
        /// flags into the matching properties, nulls included, so each call replaces every one of
        /// them. It reads only the plain fields, so callers run Uncompress first;
        /// FieldUnits_InUploadDownload has no zipped form handled in Uncompress.
        /// </summary>
        private void FillLookup(MainLineResponse response)
        {
            DOsLookup = response.DO_Lookup;
            DIsLookup = response.DI_Lookup;
            FertPump_Lookup = response.FertPump_Lookup;
            FertFarm_Lookup = response.FertFarm_Lookup;
            Meter_Lookup = response.Meter_Lookup;
            VirtualMeter_Lookup = response.VirtualMeter_Lookup;
            FilterProgram_Lookup = response.FilterProgram_Lookup;
            IrrProg_Lookup = response.IrrProg_Lookup;
            FieldUnit_Lookup = response.FieldUnit_Lookup;
            IrrigationPrograms = response.IrrigationPrograms;
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
        }

        /// <summary>
        /// Domain counterpart of the short GetFromFieldUnit overload, with the same defaults.
        /// </summary>
        public async Task<List<MainLine>> GetFromDomain(int domainID, bool includeLookupData, bool includeProject)
        {
            return await GetFromDomain(domainID, includeLookupData, includeProject, false, false, IccEntityType.None, null, null);
        }

        /// <summary>
        /// Same flow as the long GetFromFieldUnit, with SelectDomainId instead of
        /// SelectFieldUnitId; the same properties are replaced under the same rules.
        /// </summary>
        public async Task<List<MainLine>> GetFromDomain(int domainID, bool includeLookupData, bool includeProject, bool includeIrrigationPrograms, bool includeOperationalDomains, IccEntityType groupBy = IccEntityType.None, List<int> filters = null, List<int> sortFields = null)
        {
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineRequest();
            request.SelectDomainId = domainID;
            request.IncludeElementsLookups = includeLookupData;
            request.IncludeProjectData = includeProject;
            request.IncludeIrrigationPrograms = includeIrrigationPrograms;
            request.IncludeOperationalDomains = includeOperationalDomains;
            request.GroupBy = groupBy;
            request.Filters = filters;
            request.SortFields = sortFields;
            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.MainLines == null)
                return null;
            if (includeProject)
                this.Project = response.Project;
            if (includeLookupData)
                FillLookup(response);
            if(includeOperationalDomains)
                OperationalDomain_Lookup = response.OperationalDomain_Lookup;
            IrrigationPrograms = response.IrrigationPrograms;
            SubSystemGroups = response.GroupsHeaders;
            return response.MainLines;
        }

        /// <summary>
        /// Blocks the caller until Get finishes; Task.Run moves the await onto the thread pool, and
        /// a failure surfaces from Wait as an AggregateException rather than the original
        /// exception. Returns null in the same cases as Get.
        /// </summary>
        public MainLine GetSync(int id)
        {
            MainLine data = null;
            Task.Run(async () => data = await Get(id)).Wait();
            return data;
        }

        /// <summary>
        /// Asks for a single main line with every include flag set. Anything other than exactly one
        /// main line, such as zero or two, gives null with no property changed; otherwise Project,
        /// all lookups and OperationalDomain_Lookup are replaced before the line is returned.
        /// </summary>
        public async Task<MainLine> Get(int id)
        {
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineRequest();
            request.Id = id;
            request.IncludeElementsLookups = true;
            request.IncludeIrrigationPrograms = true;
            request.IncludeOperationalDomains = true;
            request.IncludeProjectData = true;
            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.MainLines == null || response.MainLines.Count != 1)
                return null;
            this.Project = response.Project;
            FillLookup(response);
            OperationalDomain_Lookup = response.OperationalDomain_Lookup;
            return response.MainLines[0];
        }

        /// <summary>
        /// Blocking wrapper over GetLookup with domainId left at its default of 0.
        /// </summary>
        public List<MainLineLookupData> GetLookupSync(int fieldUnitId)
        {
            List<MainLineLookupData> data = null;
            Task.Run(async () => data = await GetLookup(fieldUnitId)).Wait();
            return data;
        }

        /// <summary>
        /// JustLookup makes GetData answer with LookupDataList instead of full main lines. Both
        /// selectors are always sent; domainId is sent as 0 when the caller omits it.
        /// </summary>
        public async Task<List<MainLineLookupData>> GetLookup(int fieldUnitId, int domainId = 0)
        {
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineRequest();
            request.JustLookup = true;
            request.SelectFieldUnitId = fieldUnitId;
            request.SelectDomainId = domainId;
            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;
            return response.LookupDataList;
        }

        /// <summary>
        /// Lookup rows for one field unit; the filter and sort lists are passed as given, null
        /// included.
        /// </summary>
        public async Task<List<MainLineLookupData>> GetLookupFromFieldUnit(int fieldUnitID, List<int> filters = null, List<int> sortFields = null)
        {
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineRequest();
            request.JustLookup = true;
            request.SelectFieldUnitId = fieldUnitID;
            request.Filters = filters;
            request.SortFields = sortFields;
            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;
            return response.LookupDataList;
        }

        /// <summary>
        /// Domain counterpart of GetLookupFromFieldUnit.
        /// </summary>
        public async Task<List<MainLineLookupData>> GetLookupFromDomain(int domainID, List<int> filters = null, List<int> sortFields = null)
        {
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineRequest();
            request.JustLookup = true;
            request.SelectDomainId = domainID;
            request.Filters = filters;
            request.SortFields = sortFields;
            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;
            return response.LookupDataList;
        }

        /// <summary>
        /// Lookup rows for the given main-line ids.
        /// </summary>
        public async Task<List<MainLineLookupData>> GetLookup(List<int> mainLineIds)
        {
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineRequest();
            request.JustLookup = true;
            request.SelectedIds = mainLineIds;
            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;
            return response.LookupDataList;
        }

        /// <summary>
        /// Lookup rows selected through SelectOperationalDomain.
        /// </summary>
        public async Task<List<MainLineLookupData>> GetLookupByOperationalDomain(int operationalDomain)
        {
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineRequest();
            request.JustLookup = true;
            request.SelectOperationalDomain = operationalDomain;
            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;
            return response.LookupDataList;
        }

        /// <summary>
        /// Sends JustUsingByEntityType alone, without JustLookup, and reads the answer from
        /// LookupDataList like the lookup methods.
        /// </summary>
        public async Task<List<MainLineLookupData>> GetUsedBy(IccEntityType entityType)
        {
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineRequest();
            request.JustUsingByEntityType = entityType;
            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;
            return response.LookupDataList;
        }

        /// <summary>
        /// Lookup rows selected through UsingFertFarmID.
        /// </summary>
        public async Task<List<MainLineLookupData>> GetUsingFertFarm(int fertFarmID)
        {
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineRequest();
            request.JustLookup = true;
            request.UsingFertFarmID = fertFarmID;
            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;
            return response.LookupDataList;
        }

        /// <summary>
        /// JustValidationList makes the response carry ValidationList, plain or zipped; null when
        /// neither form arrives.
        /// </summary>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineRequest();
            request.JustValidationList = true;
            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.ValidationList == null)
                return null;
            return response.ValidationList;
        }

        /// <summary>
        /// Sends one main line to Update wrapped in a one-item DataList. Throws
        /// ArgumentNullException on null before any service call; returns null unless exactly one
        /// main line comes back, so a reply with two lines is treated like no reply.
        /// </summary>
        public async Task<MainLine> Save(MainLine mainline)
        {
            if (mainline == null) throw new ArgumentNullException(nameof(mainline));
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineRequest();
            request.DataList = new List<MainLine>() { mainline };
            var response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.MainLines == null || response.MainLines.Count != 1)
                return null;
            return response.MainLines[0];
        }

        /// <summary>
        /// Batch save: an empty list is sent as is, and the returned list is whatever the service
        /// gives back, with no check that its count matches the input.
        /// </summary>
        public async Task<List<MainLine>> Save(List<MainLine> mainLines)
        {
            if (mainLines == null) throw new ArgumentNullException(nameof(mainLines));
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineRequest();
            request.DataList = mainLines;
            var response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.MainLines == null)
                return null;
            return response.MainLines;
        }

        /// <summary>
        /// Same as Save(List) but with UpdateFromField set on the request, which selects the
        /// service's from-field update.
        /// </summary>
        public async Task<List<MainLine>> SaveFromField(List<MainLine> mainLines)
        {
            if (mainLines == null) throw new ArgumentNullException(nameof(mainLines));
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineRequest();
            request.DataList = mainLines;
            MainLineResponse response;
            request.UpdateFromField = true;
            response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.MainLines == null)
                return null;
            return response.MainLines;
        }

        /// <summary>
        /// Single-item form of SaveFromField, with the same exactly-one rule as Save(MainLine).
        /// </summary>
        public async Task<MainLine> SaveFromField(MainLine mainLine)
        {
            if (mainLine == null) throw new ArgumentNullException(nameof(mainLine));
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineRequest();
            request.DataList = new List<MainLine>() { mainLine };
            MainLineResponse response;
            request.UpdateFromField = true;
            response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.MainLines == null || response.MainLines.Count != 1)
                return null;
            return response.MainLines[0];
        }

        /// <summary>
        /// These properties are filled by the read methods, through FillLookup and direct
        /// assignments, and by LoadFromResponse; each is null until the first such call and then
        /// keeps its value until a later call overwrites it.
        /// </summary>
        public List<IrrigationProgram> IrrigationPrograms { get; set; }
        public List<DigitalOutputLookupData> DOsLookup { get; set; }
        public List<DigitalInputLookupData> DIsLookup { get; set; }
        public List<FertPumpLookupData> FertPump_Lookup { get; set; }
        public List<FertFarmLookupData> FertFarm_Lookup { get; set; }
        public List<FilterProgramLookupData> FilterProgram_Lookup { get; set; }
        public List<MeterLookupData> Meter_Lookup { get; set; }
        public List<MeterLookupData> VirtualMeter_Lookup { get; set; }
        public List<IrrProgViewLookupData> IrrProg_Lookup { get; set; }
        public List<FldUnitViewLookupData> FieldUnit_Lookup { get; set; }
        /// <summary>
        /// Set by Get, and by the field-unit and domain reads only when includeOperationalDomains
        /// is true.
        /// </summary>
        public List<LookupData> OperationalDomain_Lookup { get; set; }
        public Project Project { get; set; }
        /// <summary>
        /// Fed from the response's FieldUnits_InUploadDownload inside FillLookup.
        /// </summary>
        public List<Domain.DataClass.IntBoolData> FieldUnitsInUploadDownload { get; set; }

        /// <summary>
        /// Blocking wrapper that returns Sample's success flag.
        /// </summary>
        public bool SampleSync(int fieldUnitId, bool cosOnly = true)
        {
            bool ok = false;
            Task.Run(async () => ok = await Sample(fieldUnitId, cosOnly)).Wait();
            return ok;
        }

        /// <summary>
        /// Asks the service to sample one field unit, with SampleWithCOS carrying cosOnly, true by
        /// default. The response goes through Uncompress and is then dropped; success is judged
        /// only by the inherited ErrorCode after the call, true exactly when it equals
        /// SytarexServerErrorCodes.Ok.
        /// </summary>
        public async Task<bool> Sample(int fieldUnitId, bool cosOnly = true)
        {
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.SampleWithCOS = cosOnly;
            Uncompress(await ExecuteAsync(service, s => s.Sample(request)));
            if (this.ErrorCode != SytarexServerErrorCodes.Ok)
                return false;
            return true;
        }

        /// <summary>
        /// Multi-unit form that sends SelectFieldUnitIds; the response is ignored and no result
        /// reaches the caller.
        /// </summary>
        public async Task Sample(List<int> fieldUnitIds, bool cosOnly = true)
        {
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineRequest();
            request.SelectFieldUnitIds = fieldUnitIds;
            request.SampleWithCOS = cosOnly;
            await ExecuteAsync(service, s => s.Sample(request));
        }

        /// <summary>
        /// Sends both the field unit and the domain id; the response is ignored.
        /// </summary>
        public async Task Sample(int fieldUnitId, int domainId, bool cosOnly = true)
        {
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.SelectDomainId = domainId;
            request.SampleWithCOS = cosOnly;
            await ExecuteAsync(service, s => s.Sample(request));
        }

        /// <summary>
        /// Blocks until StopMainLine finishes, which passes DateTime.MaxValue as the end time.
        /// </summary>
        public void StopMainLineSync(int mainLineId)
        {
            Task.Run(async () => await StopMainLine(mainLineId)).Wait();
        }

        public async Task StopMainLine(int mainLineId)
        {
            await this.StopMainLine(mainLineId, DateTime.MaxValue);
        }

        /// <summary>
        /// Stop, Run and the alarm resets pass the inherited Source to ServiceHelper.GetService,
        /// while the read methods do not; the end time travels in OperationEndTime.
        /// </summary>
        public async Task StopMainLine(int mainLineId, DateTime endTime)
        {
            var service = ServiceHelper.GetService<IMainLineService>(Source);
            var request = new MainLineRequest();
            request.Id = mainLineId;
            request.OperationEndTime = endTime;
            await ExecuteAsync(service, s => s.Stop(request));
        }

        /// <summary>
        /// Blocking wrapper that runs the line with fromField false and userId 0.
        /// </summary>
        public void RunMainLineSync( int mainLineId)
        {
            Task.Run(async () => await RunMainLine(mainLineId,false,0)).Wait();
        }

        /// <summary>
        /// Sends Run for one main line; fromField sets UpdateFromField on the request.
        /// </summary>
        public async Task RunMainLine(int mainLineId, bool fromField = false, int userId = 0)
        {
            var service = ServiceHelper.GetService<IMainLineService>(Source);
            var request = new MainLineRequest();
            request.UpdateFromField = fromField;
            request.SelectDomainId = userId;
            request.Id = mainLineId;
            await ExecuteAsync(service, s => s.Run(request));
        }

        /// <summary>
        /// Blocking wrapper over ResetAlarmMainLine.
        /// </summary>
        public void ResetAlarmMainLineSync(int mainLineId, bool? runAfterReset)
        {
            Task.Run(async () => await ResetAlarmMainLine(mainLineId, runAfterReset)).Wait();
        }

        /// <summary>
        /// runAfterReset is sent as RunLine unchanged, so null, true and false reach the service as
        /// three distinct values.
        /// </summary>
        public async Task ResetAlarmMainLine(int mainLineId, bool? runAfterReset)
        {
            var service = ServiceHelper.GetService<IMainLineService>(Source);
            var request = new MainLineRequest();
            request.Id = mainLineId;
            request.RunLine = runAfterReset;
            await ExecuteAsync(service, s => s.ResetAlarm(request));
        }

        /// <summary>
        /// Resets the alarms of all main lines of one field unit through its own service operation.
        /// </summary>
        public async Task ResetAlarmAllMainLines(int fieldUnitID)
        {
            var service = ServiceHelper.GetService<IMainLineService>(Source);
            var request = new MainLineRequest();
            request.SelectFieldUnitId = fieldUnitID;
            await ExecuteAsync(service, s => s.ResetAlarmAllMainLines(request));
        }

        /// <summary>
        /// Builds a MainLineMoveRequest with the target field unit, the line id and the entities,
        /// keyed by entity type, that go with it; returns ResultOk from the response.
        /// </summary>
        public async Task<int> MoveMainLine(int id, Dictionary<IccEntityType, List<int>> entities, int fuid)
        {
            var service = ServiceHelper.GetService<IMainLineService>(Source);
            MainLineMoveRequest request = new MainLineMoveRequest();
            request.FieldUnitId = fuid;
            request.Id = id;
            request.Entities = entities;
            // A failed call gives no response; it is then reported as -10, the common error of
            // MainLineBL.MoveMainLineErrors.
            return (await ExecuteAsync(service, s => s.MoveMainLine(request)))?.ResultOk ?? -10;
        }

        /// <summary>
        /// JustInternalNumber makes GetData answer with FieldList, which Uncompress does not
        /// handle, so it is used as it arrives; null when absent.
        /// </summary>
        public async Task<List<IntValidationList>> GetInternalNumbers(int fieldUnitId)
        {
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.JustInternalNumber = true;
            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.FieldList == null)
                return null;
            return response.FieldList;
        }

        /// <summary>
        /// Forwards a main-line event with its time and returns the service's EntityDomainData as
        /// received, without Uncompress.
        /// </summary>
        public async Task<SYTAREX.Service.Interfaces.DataEntities.EntityDomainData> HandleEvent(MainLine.MainLineEvent mainLineEvent, int id, System.DateTime time)
        {
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineEventRequest();
            request.Id = id;
            request.EventType = mainLineEvent;
            request.Time = time;
            return await ExecuteAsync(service, s => s.HandleEvent(request));
        }

        /// <summary>
        /// Adds the meter entity type to the event request.
        /// </summary>
        public async Task<SYTAREX.Service.Interfaces.DataEntities.EntityDomainData> HandleEvent(MainLine.MainLineEvent mainLineEvent, int id, IccEntityType type, int flow, DateTime time)
        {
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineEventRequest();
            request.Id = id;
            request.MeterType = type;
            request.EventType = mainLineEvent;
            request.Time = time;
            return await ExecuteAsync(service, s => s.HandleEvent(request));
        }

        /// <summary>
        /// Sends the answer byte for a main-line command together with the field unit, the main
        /// line and the isRun flag; returns the service's list of EntityDomainData as received.
        /// </summary>
        public async Task<List<EntityDomainData>> HandleCommandAnswer(MainLine.MainLineCommand mainLineCommand, byte answer, int fieldUnitId, int mainLineId, bool isRun)
        {
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineCommandAnswerRequest();
            request.Id = mainLineId;
            request.FieldUnitId = fieldUnitId;
            request.CommandType = mainLineCommand;
            request.Answer = answer;
            request.IsRun = isRun;
            return await ExecuteAsync(service, s => s.HandleCommandAnswer(request));
        }

        /// <summary>
        /// Fills Project and the lookups from a response the caller already holds, then returns its
        /// main lines. The response must not be null, and it is not uncompressed here, so a caller
        /// whose response has zipped payloads runs Uncompress first.
        /// </summary>
        public List<MainLine> LoadFromResponse(MainLineResponse response)
        {
            this.Project = response.Project;
            this.FillLookup(response);
            return response.MainLines;
        }

        /// <summary>
        /// data is cast to int, which, unless checked arithmetic is enabled, wraps values above
        /// int.MaxValue: 4294967295 arrives as -1.
        /// </summary>
        public async Task HandleReject(MainLine.MainLineReject mainLineReject, int id, uint data)
        {
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineRejectRequest();
            request.Id = id;
            request.Value = (int)data;
            request.RejectType = mainLineReject;
            await ExecuteAsync(service, s => s.HandleReject(request));
        }

        /// <summary>
        /// Sets the instance Timeout to five minutes before the call, and this method does not put
        /// the old value back.
        /// </summary>
        public async Task WriteDailyMainLinesStatus()
        {
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineRequest();
            this.Timeout = TimeSpan.FromMinutes(5);
            await ExecuteAsync(service, s => s.WriteDailyMainLinesStatus(request));
        }

        /// <summary>
        /// Looks up one main line by AccessId; null unless exactly one comes back. Unlike Get, it
        /// sets no include flags and changes no properties.
        /// </summary>
        public async Task<MainLine> GetByAccessId(int accessId)
        {
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineRequest();
            request.AccessId = accessId;
            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.MainLines == null || response.MainLines.Count != 1)
                return null;
            return response.MainLines[0];
        }

        /// <summary>
        /// Sends the ids to UpdateLastSample; the response is ignored.
        /// </summary>
        public async Task UpdateLastSample(List<int> idsToUpdate)
        {
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineRequest();
            request.SelectedIds = idsToUpdate;
            await ExecuteAsync(service, s => s.UpdateLastSample(request));
        }

        /// <summary>
        /// Batch reset by ids; RunLine is null, so no run-after-reset choice is sent, unlike
        /// ResetAlarmMainLine.
        /// </summary>
        public async Task ResetAlarm(List<int> mainLineIds)
        {
            var service = ServiceHelper.GetService<IMainLineService>(Source);
            var request = new MainLineRequest();
            request.SelectedIds = mainLineIds;
            request.RunLine = null;
            await ExecuteAsync(service, s => s.ResetAlarm(request));
        }

        /// <summary>
        /// Returns SearchStrings after Uncompress, which may have filled it from SearchStrings_Zip;
        /// a response with neither form gives null, the same as no response.
        /// </summary>
        public async Task<Dictionary<int, string>> GetSearchStrings(List<int> ids)
        {
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineRequest();
            request.SelectedIds = ids;
            MainLineResponse response = await ExecuteAsync(service, s => s.GetSearchStrings(request));
            Uncompress(response);
            if (response == null)
                return null;
            return response.SearchStrings;
        }

        /// <summary>
        /// Works in place: for each payload whose plain field is null and whose zipped form is
        /// present, it deserializes the zipped form with Utilities.Deserialize into the plain
        /// field. A plain value already present wins and its zipped form is ignored; when both are
        /// null the field stays null. Project, GroupsHeaders, FieldList and
        /// FieldUnits_InUploadDownload are not touched. Every read method calls this before
        /// checking fields, so a payload added to MainLineResponse in zipped form needs a matching
        /// step here.
        /// </summary>
        public static void Uncompress(MainLineResponse response)
        {
           // A null response returns at once, so callers can pass ExecuteAsync's result straight
           // in.
           if(response == null)
                return;

            if (response.MainLines == null && response.MainLines_Zip != null)
                response.MainLines = Utilities.Deserialize<List<MainLine>>(response.MainLines_Zip);

            if (response.IrrigationPrograms == null && response.IrrigationPrograms_Zip != null)
                response.IrrigationPrograms = Utilities.Deserialize<List<IrrigationProgram>>(response.IrrigationPrograms_Zip);

            if (response.DI_Lookup == null && response.DI_Lookup_Zip != null)
                response.DI_Lookup = Utilities.Deserialize<List<DigitalInputLookupData>>(response.DI_Lookup_Zip);

            if (response.DO_Lookup == null && response.DO_Lookup_Zip != null)
                response.DO_Lookup = Utilities.Deserialize<List<DigitalOutputLookupData>>(response.DO_Lookup_Zip);

            if (response.FertFarm_Lookup == null && response.FertFarm_Lookup_Zip != null)
                response.FertFarm_Lookup = Utilities.Deserialize<List<FertFarmLookupData>>(response.FertFarm_Lookup_Zip);

            if (response.FertPump_Lookup == null && response.FertPump_Lookup_Zip != null)
                response.FertPump_Lookup = Utilities.Deserialize<List<FertPumpLookupData>>(response.FertPump_Lookup_Zip);

            if (response.FieldUnit_Lookup == null && response.FieldUnit_Lookup_Zip != null)
                response.FieldUnit_Lookup = Utilities.Deserialize<List<FldUnitViewLookupData>>(response.FieldUnit_Lookup_Zip);

            if (response.Meter_Lookup == null && response.Meter_Lookup_Zip != null)
                response.Meter_Lookup = Utilities.Deserialize<List<MeterLookupData>>(response.Meter_Lookup_Zip);

            if (response.SearchStrings == null && response.SearchStrings_Zip != null)
                response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.SearchStrings_Zip);

            if (response.ValidationList == null && response.ValidationList_Zip != null)
                response.ValidationList = Utilities.Deserialize<List<NameAccessValidationList>>(response.ValidationList_Zip);

            if (response.VirtualMeter_Lookup == null && response.VirtualMeter_Lookup_Zip != null)
                response.VirtualMeter_Lookup = Utilities.Deserialize<List<MeterLookupData>>(response.VirtualMeter_Lookup_Zip);

            if (response.FilterProgram_Lookup == null && response.FilterProgram_Lookup_Zip != null)
                response.FilterProgram_Lookup = Utilities.Deserialize<List<FilterProgramLookupData>>(response.FilterProgram_Lookup_Zip);

            if (response.IrrProg_Lookup == null && response.IrrProg_Lookup_Zip != null)
                response.IrrProg_Lookup = Utilities.Deserialize<List<IrrProgViewLookupData>>(response.IrrProg_Lookup_Zip);

            if (response.LookupDataList == null && response.LookupDataList_Zip != null)
                response.LookupDataList = Utilities.Deserialize<List<MainLineLookupData>>(response.LookupDataList_Zip);

            if (response.OperationalDomain_Lookup == null && response.OperationalDomain_Lookup_Zip != null)
                response.OperationalDomain_Lookup = Utilities.Deserialize<List<LookupData>>(response.OperationalDomain_Lookup_Zip);
        }

        /// <summary>
        /// Sends the field unit, domain and main-line ids, with JustLookup set, to
        /// UpdateMainLineStatusToMembers; the response is ignored.
        /// </summary>
        public async Task UpdateMainLineStatusToMembers(int fieldUnitId, int domainId, int mainLineId)
        {
            var service = ServiceHelper.GetService<IMainLineService>();
            var request = new MainLineRequest();
            request.JustLookup = true;
            request.SelectDomainId = domainId;
            request.SelectFieldUnitId = fieldUnitId;
            request.Id = mainLineId;
            await ExecuteAsync(service, s => s.UpdateMainLineStatusToMembers(request));
        }

    }
}
