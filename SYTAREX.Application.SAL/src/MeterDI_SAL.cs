/*
 * Wraps the remote meter and digital-input service for the application layer. Each call gets an
 * IMeterDIService from ServiceHelper, fills in a MeterDIRequest or MeterDIEventRequest, and runs
 * it through the inherited ExecuteAsync. It then passes the reply through Uncompress, which turns
 * zipped payloads back into typed fields before any field is read. Many readers also copy the
 * reply's side lists into public properties via FillLookup, so those properties describe the
 * latest such call and should be read before the next one. The Sync wrappers block the caller on
 * the async versions.
 */
#region Imports

using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Domain.DataClass;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

#endregion

namespace SYTAREX.Application
{
    /// <summary>
    /// Holds state between calls. The lookup, validation, preview and total properties keep
    /// whatever the last filling call left, because no member resets them on its own. One instance
    /// should therefore not be shared by concurrent callers that read those properties.
    /// </summary>
    public class MeterDI_SAL : CommonSAL<IMeterDIService>
    {
        #region Public Properties

        /// <summary>
        /// Filled by GetValidationList from the reply's IOChannelValidationList, only when that
        /// reply carried a name validation list.
        /// </summary>
        public List<IOChannelValidationList> IOValidationList { get; set; }

        /// <summary>
        /// Filled together with IOValidationList by GetValidationList, from the payload that
        /// Uncompress stores under zip key 15.
        /// </summary>
        public List<IOChannelValidationList> ReportTableValidationList { get; set; }

        /// <summary>
        /// This and the module lookups below are written only by FillLookup, so each one shows the
        /// latest reply that reached FillLookup and may be null if that reply lacked the list.
        /// </summary>
        public List<IOModuleLookupData> ScorpiosLookup { get; set; }

        public List<IOModuleLookupData> PiccoloXRsLookup { get; set; }

        public List<IOModuleLookupData> IRRInetMSlavesLookup { get; set; }

        /// <summary>
        /// Mapped from the reply's LocalModules_Lookup; the property name is used as it stands by
        /// callers.
        /// </summary>
        public List<IOModuleLookupData> LoaclModulesLookup { get; set; }

        public List<IOModuleLookupData> SrcDecsLookup { get; set; }

        public List<MainLineLookupData> MainLinesLookup { get; set; }

        public List<FertPumpLookupData> FertPumpsLookup { get; set; }

        public List<IrrigationProgram> IrrigationPrograms { get; set; }

        public List<IntBoolData> FieldUnitsInUploadDownload { get; set; }

        /// <summary>
        /// Set by Get(meterId, includeLookupData, includeIOPreview) and GetByAccessId, only after
        /// exactly one meter came back; a failed lookup leaves the earlier preview in place.
        /// </summary>
        public string PhysicalConnectionPreview { get; set; }

        /// <summary>
        /// The private setter means only FillLookup replaces this list, with the reply's
        /// GroupsHeaders.
        /// </summary>
        public List<GroupHeader> SubSystemGroups { get; private set; }

        public Project Project { get; set; }
        #endregion

        #region Data Methods

        /// <summary>
        /// Reads the meters of one field unit, with the returned list shaped by the server from the
        /// free-only, grouping, filter and sort options. When includeElementsCount is true, the
        /// four Total properties are also refreshed from the reply. A null or empty reply returns
        /// null before FillLookup runs, so lookups and totals keep their earlier values in that
        /// case.
        /// </summary>
        public async Task<List<MeterDI>> GetMeterDIsInFieldUnit(int fieldUnitId, bool justFree, bool includeProjectData, bool includeLookupData, bool includeElementsCount, IccEntityType groupBy = IccEntityType.None, List<int> filters = null, List<int> sortFields = null)
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);

            var request = new MeterDIRequest();

            // Only the field-unit selector is set here; the domain, id and name selectors stay at
            // their request defaults.
            request.SelectFieldUnitId = fieldUnitId;
            request.IncludeProjectData = includeProjectData;
            request.IncludeLookupElements = includeLookupData;
            request.GetElementsCount = includeElementsCount;
            request.JustFree = justFree;
            request.GroupBy = groupBy;
            request.Filters = filters;
            request.SortFields = sortFields;

            // The lambda passes the same request object, so every option set above travels in one
            // call.
            var response = await this.ExecuteAsync(service, async s => await s.GetData(request));

            // Must run before the null check: the meter list may arrive only inside ZipData (key
            // 10) and be empty on the reply until it is unpacked.
            Uncompress(response);

            if (response == null || response.MeterDIs == null)
            {
                return null;
            }

            FillLookup(response);

            // Totals are copied only on request, so a call with includeElementsCount false leaves
            // the counts from an earlier call untouched.
            if (includeElementsCount)
            {
                TotalDataLoggers = response.TotalDataLoggers;
                TotalDIs = response.TotalDIs;
                TotalVirtualMeters = response.TotalVirtualMeters;
                TotalSensors = response.TotalSensors;
            }
            return response.MeterDIs;
        }

        /// <summary>
        /// Domain-wide version of GetMeterDIsInFieldUnit; it never asks for element counts, so the
        /// Total properties do not change here.
        /// </summary>
        public async Task<List<MeterDI>> GetMeterDIsInDomain(int domain, bool justFree, bool includeProjectData, bool includeLookupData, IccEntityType groupBy = IccEntityType.None, List<int> filters = null, List<int> sortFields = null)
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);

            var request = new MeterDIRequest();

            request.SelectDomainId = domain;
            request.IncludeProjectData = includeProjectData;
            request.IncludeLookupElements = includeLookupData;
            request.JustFree = justFree;
            request.GroupBy = groupBy;
            request.Filters = filters;
            request.SortFields = sortFields;

            var response = await this.ExecuteAsync(service, async s => await s.GetData(request));

            Uncompress(response);

            if (response == null || response.MeterDIs == null)
            {
                return null;
            }

            FillLookup(response);

            return response.MeterDIs;
        }

        /// <summary>
        /// Reads the meters wired to one module, with no lookups copied. The enum is narrowed to a
        /// byte for the request, and the NA default is sent the same way as any other value.
        /// </summary>
        public async Task<List<MeterDI>> GetByModuleId(int moduleId, IOPhysicalConnectionType pct = IOPhysicalConnectionType.NA)
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);

            var request = new MeterDIRequest();

            request.SelectModuleId = moduleId;
            request.SelectPhysicalConnectionType = (byte)pct;

            var response = await this.ExecuteAsync(service, async s => await s.GetData(request));

            Uncompress(response);

            if (response == null || response.MeterDIs == null)
            {
                return null;
            }
            return response.MeterDIs;
        }

        /// <summary>
        /// Blocks the calling thread until Get finishes on a pool thread; a failure inside surfaces
        /// from Wait as an AggregateException rather than the inner exception.
        /// </summary>
        public MeterDI GetSync(int meterId)
        {
            MeterDI data = null;
            Task.Run(async () => { data = await Get(meterId); }).Wait();
            return data;
        }

        public async Task<MeterDI> Get(int meterId)
        {
            return await Get(meterId, false, false);
        }

        /// <summary>
        /// Returns null unless the server sends exactly one meter; for example, zero matches or two
        /// matches both give null. Only on that single-match path are the lookups and
        /// PhysicalConnectionPreview updated.
        /// </summary>
        public async Task<MeterDI> Get(int meterId, bool includeLookupData, bool includeIOPreview)
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);

            var request = new MeterDIRequest();

            request.SelectById = meterId;
            request.IncludeLookupElements = includeLookupData;
            request.IncludeIOPreview = includeIOPreview;

            var response = await this.ExecuteAsync(service, async s => await s.GetData(request));

            Uncompress(response);

            // The Count check rejects ambiguous results, so the caller never receives an arbitrary
            // first match.
            if (response == null || response.MeterDIs == null || response.MeterDIs.Count != 1)
            {
                return null;
            }

            FillLookup(response);
            PhysicalConnectionPreview = response.PhysicalConnectionPreview;
            return response.MeterDIs[0];
        }

        public async Task<List<MeterDI>> Get(List<int> ids)
        {
            return await Get(ids, false);
        }

        /// <summary>
        /// Batch read by id list. The order and duplicates of the returned list are decided by the
        /// server, and an empty reply list is returned as is, not as null.
        /// </summary>
        public async Task<List<MeterDI>> Get(List<int> ids, bool includeLookupData)
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);

            var request = new MeterDIRequest();

            request.SelectByIds = ids;
            request.IncludeLookupElements = includeLookupData;

            var response = await this.ExecuteAsync(service, async s => await s.GetData(request));

            Uncompress(response);

            if (response == null || response.MeterDIs == null)
            {
                return null;
            }

            FillLookup(response);
            return response.MeterDIs;
        }

        /// <summary>
        /// Selects by name with no lookups; like the other single readers, it gives null unless
        /// exactly one meter matches.
        /// </summary>
        public async Task<MeterDI> Get(string name)
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);

            var request = new MeterDIRequest();

            request.SelectName = name;

            var response = await this.ExecuteAsync(service, async s => await s.GetData(request));

            Uncompress(response);

            if (response == null || response.MeterDIs == null || response.MeterDIs.Count != 1)
            {
                return null;
            }
            return response.MeterDIs[0];
        }

        /// <summary>
        /// Finds the meter bound to a digital-input internal number within one field unit; both
        /// selectors are sent together in one request.
        /// </summary>
        public async Task<MeterDI> GetByDigtialInputInternalNumber(int fieldUnitId, int internalNum)
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);

            var request = new MeterDIRequest();

            request.SelectDigitalInputInternalNum = internalNum;
            request.SelectFieldUnitId = fieldUnitId;

            var response = await this.ExecuteAsync(service, async s => await s.GetData(request));

            Uncompress(response);

            if (response == null || response.MeterDIs == null || response.MeterDIs.Count != 1)
            {
                return null;
            }
            return response.MeterDIs[0];
        }

        /// <summary>
        /// Same lookup as above but keyed by the meter's own internal number inside the field unit.
        /// </summary>
        public async Task<MeterDI> GetByMeterInternalNumber(int fieldUnitId, int internalNum)
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);

            var request = new MeterDIRequest();

            request.SelectMeterInternalNum = internalNum;
            request.SelectFieldUnitId = fieldUnitId;

            var response = await this.ExecuteAsync(service, async s => await s.GetData(request));

            Uncompress(response);

            if (response == null || response.MeterDIs == null || response.MeterDIs.Count != 1)
            {
                return null;
            }
            return response.MeterDIs[0];
        }

        /// <summary>
        /// Reads the name and access validation list and, as side effects, the IO-channel and
        /// report-table lists. The side properties are set only when the main list is present;
        /// otherwise null is returned and both keep their old values.
        /// </summary>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);

            var request = new MeterDIRequest();

            request.JustValidationList = true;

            var response = await this.ExecuteAsync(service, async s => await s.GetData(request));

            Uncompress(response);

            if (response == null || response.ValidationList == null)
            {
                return null;
            }
            IOValidationList = response.IOChannelValidationList;
            ReportTableValidationList = response.ReportTableValidationList;
            return response.ValidationList;
        }

        /// <summary>
        /// Returns the digital-input internal numbers of a field unit. They come back in FieldList,
        /// which Uncompress fills from zip key 1.
        /// </summary>
        public async Task<List<IntValidationList>> GetDigitalInputInternalNumbers(int fieldUnitId)
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);

            var request = new MeterDIRequest();

            request.SelectFieldUnitId = fieldUnitId;
            request.JustDigitalInputInternalNumber = true;

            var response = await this.ExecuteAsync(service, async s => await s.GetData(request));

            Uncompress(response);

            if (response == null || response.FieldList == null)
            {
                return null;
            }
            return response.FieldList;
        }

        /// <summary>
        /// Same request shape as the digital version, with the analog flag set instead; the reply
        /// again uses FieldList.
        /// </summary>
        public async Task<List<IntValidationList>> GetAnalogInputInternalNumbers(int fieldUnitId)
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);

            var request = new MeterDIRequest();

            request.SelectFieldUnitId = fieldUnitId;
            request.JustAnalogInputInternalNumber = true;

            var response = await this.ExecuteAsync(service, async s => await s.GetData(request));

            Uncompress(response);

            if (response == null || response.FieldList == null)
            {
                return null;
            }
            return response.FieldList;
        }

        /// <summary>
        /// Meter internal numbers use the same FieldList channel; only the Just flag tells the
        /// server which kind to return.
        /// </summary>
        public async Task<List<IntValidationList>> GetMeterInternalNumbers(int fieldUnitId)
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);

            var request = new MeterDIRequest();

            request.SelectFieldUnitId = fieldUnitId;
            request.JustMeterInternalNumber = true;

            var response = await this.ExecuteAsync(service, async s => await s.GetData(request));

            Uncompress(response);

            if (response == null || response.FieldList == null)
            {
                return null;
            }
            return response.FieldList;
        }

        /// <summary>
        /// Calls GetLookup with domainId 0 and blocks until it completes.
        /// </summary>
        public List<MeterLookupData> GetLookupSync(int fieldUnitId)
        {
            List<MeterLookupData> data = null;
            Task.Run(async () => { data = await GetLookup(fieldUnitId); }).Wait();
            return data;
        }

        /// <summary>
        /// Lookup-only read across all owner types. The field-unit and domain selectors are both
        /// sent, and domainId defaults to 0. No properties are updated.
        /// </summary>
        public async Task<List<MeterLookupData>> GetLookup(int fieldUnitId, int domainId = 0)
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);

            var request = new MeterDIRequest();

            request.JustLookup = true;
            request.SelectFieldUnitId = fieldUnitId;
            request.SelectDomainId = domainId;
            request.SelectOwnerType = IccEntityType.All;

            var response = await this.ExecuteAsync(service, async s => await s.GetData(request));

            Uncompress(response);

            if (response == null || response.LookupDataList == null)
            {
                return null;
            }
            return response.LookupDataList;
        }

        /// <summary>
        /// Lookup read narrowed to one owner type; no domain selector is set, so the request
        /// default is sent.
        /// </summary>
        public async Task<List<MeterLookupData>> GetLookup(int fieldUnitId, IccEntityType ownerType)
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);

            var request = new MeterDIRequest();

            request.JustLookup = true;
            request.SelectFieldUnitId = fieldUnitId;
            request.SelectOwnerType = ownerType;

            var response = await this.ExecuteAsync(service, async s => await s.GetData(request));

            Uncompress(response);

            if (response == null || response.LookupDataList == null)
            {
                return null;
            }
            return response.LookupDataList;
        }

        /// <summary>
        /// Blocking wrapper for Save(MeterDI); it returns null if the save reply did not hold
        /// exactly one meter.
        /// </summary>
        public MeterDI SaveSync(MeterDI meterDI)
        {
            MeterDI result = null;
            Task.Run(async () => { result = await Save(meterDI); }).Wait();
            return result;
        }

        /// <summary>
        /// Wraps the single meter in a one-item DataList and sends it through Update. It returns
        /// the meter from the reply rather than the argument, so any values assigned by the server
        /// are in what the caller gets back.
        /// </summary>
        public async Task<MeterDI> Save(MeterDI meterDI)
        {
            // Rejecting null here stops a list holding one null entry from being sent.
            if (meterDI == null)
            {
                throw new ArgumentNullException("meterDI");
            }

            var service = ServiceHelper.GetService<IMeterDIService>(false);

            var request = new MeterDIRequest();
            request.DataList = new List<MeterDI>() { meterDI };

            var response = await this.ExecuteAsync(service, async s => await s.Update(request));

            Uncompress(response);

            if (response == null || response.MeterDIs == null || response.MeterDIs.Count != 1)
            {
                return null;
            }
            return response.MeterDIs[0];
        }

        /// <summary>
        /// Same as Save(MeterDI) except that UpdateFromField marks the change as coming from the
        /// field side, which the service can treat differently.
        /// </summary>
        public async Task<MeterDI> SaveFromField(MeterDI meterDI)
        {
            if (meterDI == null)
            {
                throw new ArgumentNullException("meterDI");
            }

            var service = ServiceHelper.GetService<IMeterDIService>(false);

            var request = new MeterDIRequest();
            request.DataList = new List<MeterDI>() { meterDI };
            request.UpdateFromField = true;

            var response = await this.ExecuteAsync(service, async s => await s.Update(request));

            Uncompress(response);

            if (response == null || response.MeterDIs == null || response.MeterDIs.Count != 1)
            {
                return null;
            }

            return response.MeterDIs[0];
        }

        /// <summary>
        /// Forwards to the private batch Save with fromField false.
        /// </summary>
        public async Task<List<MeterDI>> Save(List<MeterDI> meterDIs)
        {
            return await Save(meterDIs, false);
        }

        /// <summary>
        /// Forwards to the private batch Save with fromField true.
        /// </summary>
        public async Task<List<MeterDI>> SaveFromField(List<MeterDI> meterDIs)
        {
            return await Save(meterDIs, true);
        }

        /// <summary>
        /// Shared batch path for both public overloads. The caller's list object is sent directly,
        /// so an empty list still produces an Update call. The reply list is returned when present,
        /// without checking that its count matches the input.
        /// </summary>
        private async Task<List<MeterDI>> Save(List<MeterDI> meterDIs, bool fromField)
        {
            if (meterDIs == null)
            {
                throw new ArgumentNullException("meterDIs");
            }

            var service = ServiceHelper.GetService<IMeterDIService>(false);

            var request = new MeterDIRequest();

            request.DataList = meterDIs;
            request.UpdateFromField = fromField;

            var response = await this.ExecuteAsync(service, async s => await s.Update(request));
            Uncompress(response);
            if (response == null || response.MeterDIs == null)
            {
                return null;
            }
            return response.MeterDIs;
        }

        /// <summary>
        /// Blocks on Sample(fieldUnitId, meterId, cosOnly); the cosOnly default of true is carried
        /// into SampleWithCOS.
        /// </summary>
        public bool SampleSync(int fieldUnitId, int meterId, bool cosOnly = true)
        {
            bool result = false;
            Task.Run(async () => { result = await Sample(fieldUnitId, meterId, cosOnly); }).Wait();
            return result;
        }

        /// <summary>
        /// Asks the service to sample one meter. The reply is not used; success is read from
        /// ErrorCode as it stands after ExecuteAsync returns, so any code other than NoError gives
        /// false.
        /// </summary>
        public async Task<bool> Sample(int fieldUnitId, int meterId, bool cosOnly = true)
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);

            var request = new MeterDIRequest();

            request.SelectFieldUnitId = fieldUnitId;
            request.SelectById = meterId;
            request.SampleWithCOS = cosOnly;

            var response = await this.ExecuteAsync(service, async s => await s.Sample(request));

            if (ErrorCode != SytarexServerErrorCodes.NoError)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same sampling request but across several field units, passed in SelectFieldUnitIds.
        /// </summary>
        public async Task<bool> Sample(List<int> fieldUnitIds, int meterId, bool cosOnly = true)
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);

            var request = new MeterDIRequest();

            request.SelectFieldUnitIds = fieldUnitIds;
            request.SelectById = meterId;
            request.SampleWithCOS = cosOnly;

            var response = await this.ExecuteAsync(service, async s => await s.Sample(request));

            if (ErrorCode != SytarexServerErrorCodes.NoError)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sampling variant that also sends a domain id along with the field unit and meter.
        /// </summary>
        public async Task<bool> Sample(int fieldUnitId, int domainId, int meterId, bool cosOnly = true)
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);

            var request = new MeterDIRequest();

            request.SelectFieldUnitId = fieldUnitId;
            request.SelectDomainId = domainId;
            request.SelectById = meterId;
            request.SampleWithCOS = cosOnly;

            var response = await this.ExecuteAsync(service, async s => await s.Sample(request));

            if (ErrorCode != SytarexServerErrorCodes.NoError)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Forwards with IccEntityType.None and user id 0 as the response message type and user.
        /// </summary>
        public async Task<bool> SampleFromRemote(List<int> meters, List<int> virtualMeters)
        {
            return await SampleFromRemote(meters, virtualMeters, IccEntityType.None, 0);
        }

        /// <summary>
        /// Reuses the generic request fields for a remote sample. Meter ids go in SelectByIds,
        /// virtual meter ids in SelectFieldUnitIds, the response message type in SelectOwnerType
        /// and the user id in SelectModuleId. The service side reads them under those same fields,
        /// so the mapping has to match.
        /// </summary>
        public async Task<bool> SampleFromRemote(List<int> meters, List<int> virtualMeters, IccEntityType responseMessageType, int userId)
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);
            var request = new MeterDIRequest();
            request.SelectByIds = meters;
            request.SelectFieldUnitIds = virtualMeters;
            request.SelectOwnerType = responseMessageType;
            request.SelectModuleId = userId;
            var response = await this.ExecuteAsync(service, async s => await s.SampleFromRemote(request));
            // As with Sample, the reply is dropped and only ErrorCode decides the result.
            if (ErrorCode != SytarexServerErrorCodes.NoError)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reports a meter event with a defective flag and a timestamp. The EntityDomainData from
        /// the service is returned unchanged, with no Uncompress step, since this reply is not a
        /// MeterDIResponse.
        /// </summary>
        public async Task<EntityDomainData> HandleEvent(MeterDI.MeterDIEvent meterDIEvent, int id, bool isDefective, DateTime time)
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);

            var request = new MeterDIEventRequest();

            request.Id = id;
            request.IsDefective = isDefective;
            request.EventType = meterDIEvent;
            request.Time = time;

            return await this.ExecuteAsync(service, async s => await s.HandleEvent(request));
        }

        /// <summary>
        /// Sends an update-now reading as an event. The type is fixed to Sample, so the flow and
        /// accumulator values travel with it.
        /// </summary>
        public async Task<EntityDomainData> HandleUpdateNowEvent(int id, ushort unpackedFlow, uint accumulator, DateTime time)
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);

            var request = new MeterDIEventRequest();

            request.Id = id;
            request.Flow = unpackedFlow;
            request.Accumulator = accumulator;
            request.EventType = MeterDI.MeterDIEvent.Sample;
            request.Time = time;

            return await this.ExecuteAsync(service, async s => await s.HandleEvent(request));
        }

        /// <summary>
        /// Like HandleUpdateNowEvent, but the caller chooses the event type, so an alarm can carry
        /// the flow and accumulator reading taken when it fired.
        /// </summary>
        public async Task<EntityDomainData> HandleAlarmEvent(MeterDI.MeterDIEvent meterDIEvent, int id, ushort unpackedFlow, uint accumulator, DateTime time)
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);

            var request = new MeterDIEventRequest();

            request.Id = id;
            request.Flow = unpackedFlow;
            request.Accumulator = accumulator;
            request.EventType = meterDIEvent;
            request.Time = time;

            return await this.ExecuteAsync(service, async s => await s.HandleEvent(request));
        }

        /// <summary>
        /// This and the three counts below are written only by GetMeterDIsInFieldUnit with
        /// includeElementsCount true, and they stay 0 until then.
        /// </summary>
        public int TotalDataLoggers { get; set; }

        public int TotalDIs { get; set; }

        public int TotalVirtualMeters { get; set; }

        public int TotalSensors { get; set; }

        #endregion Data Methods

        #region Internal Methods

        /// <summary>
        /// Copies every side list from the reply into the public properties, including nulls, so a
        /// reply without a given list clears that property. It must follow Uncompress, since
        /// several of these lists may only exist in ZipData.
        /// </summary>
        private void FillLookup(MeterDIResponse response)
        {
            ScorpiosLookup = response.Scorpios_Lookup;
            PiccoloXRsLookup = response.Piccolos_Lookup;
            IRRInetMSlavesLookup = response.IRRInetMSlaves_Lookup;
            LoaclModulesLookup = response.LocalModules_Lookup;
            SrcDecsLookup = response.SrcDecs_Lookup;
            MainLinesLookup = response.MainLines_Lookup;
            FertPumpsLookup = response.FertPumps_Lookup;
            IrrigationPrograms = response.IrrigationPrograms;
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            SubSystemGroups = response.GroupsHeaders;
            Project = response.Project;
        }

        /// <summary>
        /// Lets a caller that already holds a MeterDIResponse refresh the lookup properties and get
        /// its meters. It reads the fields directly and does not call Uncompress, so a response
        /// still holding zipped data should be passed through Uncompress first.
        /// </summary>
        public List<MeterDI> LoadFromResponse(MeterDIResponse response)
        {
            FillLookup(response);
            return response.MeterDIs;
        }

        /// <summary>
        /// Unpacks ZipData into the typed fields of the reply, in place. Each integer key picks one
        /// field and one target type; for example, key 10 becomes MeterDIs and key 13 becomes the
        /// SearchStrings dictionary. Keys outside 0 to 16 are ignored. Each key writes a different
        /// field, so the order of the loop does not matter.
        /// </summary>
        internal static void Uncompress(MeterDIResponse response)
        {
            // A reply without ZipData is left as it is, so its plain fields are used unchanged.
            if (response == null || response.ZipData == null)
            {
                return;
            }
            foreach (var key in response.ZipData.Keys)
            {
                switch (key)
                {
                    // Key 0 holds the fertilizer pump lookup; the full type names pin the exact
                    // classes the server serialized.
                    case 0:
                        response.FertPumps_Lookup = Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.FertPumpLookupData>>(response.ZipData[key]);
                        break;
                    case 1:
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[key]);
                        break;
                    case 2:
                        response.FieldUnits_InUploadDownload = Utilities.Deserialize<List<SYTAREX.Domain.DataClass.IntBoolData>>(response.ZipData[key]);
                        break;
                    case 3:
                        response.GroupsHeaders = Utilities.Deserialize<List<SYTAREX.Service.Interfaces.GroupHeader>>(response.ZipData[key]);
                        break;
                    case 4:
                        response.IOChannelValidationList = Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.IOChannelValidationList>>(response.ZipData[key]);
                        break;
                    case 5:
                        response.IrrigationPrograms = Utilities.Deserialize<List<SYTAREX.Domain.IrrigationProgram>>(response.ZipData[key]);
                        break;
                    case 6:
                        response.IRRInetMSlaves_Lookup = Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    case 7:
                        response.LocalModules_Lookup = Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    case 8:
                        response.LookupDataList = Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.MeterLookupData>>(response.ZipData[key]);
                        break;
                    case 9:
                        response.MainLines_Lookup = Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.MainLineLookupData>>(response.ZipData[key]);
                        break;
                    case 10:
                        // Key 10 carries the main meter list, which most readers in this class
                        // test for null after unpacking.
                        response.MeterDIs = Utilities.Deserialize<List<SYTAREX.Domain.MeterDI>>(response.ZipData[key]);
                        break;
                    case 11:
                        response.Piccolos_Lookup = Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    case 12:
                        response.Scorpios_Lookup = Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    case 13:
                        response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[key]);
                        break;
                    case 14:
                        response.ValidationList = Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.NameAccessValidationList>>(response.ZipData[key]);
                        break;
                    case 15:
                        response.ReportTableValidationList = Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.IOChannelValidationList>>(response.ZipData[key]);
                        break;
                    case 16:
                        response.SrcDecs_Lookup = Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.IOModuleLookupData>>(response.ZipData[key]);
                        break;
                }
            }
        }
        #endregion

        /// <summary>
        /// Lookup read for one field unit with server-side filter and sort ids. Unlike GetLookup,
        /// no owner type is set. A null reply gives null through the null-conditional access.
        /// </summary>
        public async Task<List<MeterLookupData>> GetMeterLookupInFieldUnit(int fieldUnitId, List<int> filters = null, List<int> sortFields = null)
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);

            var request = new MeterDIRequest();

            request.SelectFieldUnitId = fieldUnitId;
            request.JustLookup = true;
            request.Filters = filters;
            request.SortFields = sortFields;

            var response = await this.ExecuteAsync(service, async s => await s.GetData(request));

            Uncompress(response);

            return response?.LookupDataList;
        }

        /// <summary>
        /// Domain counterpart of GetMeterLookupInFieldUnit, with the same filter and sort handling.
        /// </summary>
        public async Task<List<MeterLookupData>> GetMeterLookupInDomain(int domain, List<int> filters = null, List<int> sortFields = null)
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);

            var request = new MeterDIRequest();

            request.SelectDomainId = domain;
            request.JustLookup = true;
            request.Filters = filters;
            request.SortFields = sortFields;

            var response = await this.ExecuteAsync(service, async s => await s.GetData(request));

            Uncompress(response);

            return response?.LookupDataList;
        }

        /// <summary>
        /// Lookup rows for a set of meter ids across all owner types; no lookup properties are
        /// touched.
        /// </summary>
        public async Task<List<MeterLookupData>> GetLookupByIds(List<int> list)
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);
            var request = new MeterDIRequest();
            request.JustLookup = true;
            request.SelectByIds = list;
            request.SelectOwnerType = IccEntityType.All;
            var response = await this.ExecuteAsync(service, async s => await s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
            {
                return null;
            }
            return response.LookupDataList;
        }

        /// <summary>
        /// Sends the date of the last daily accumulator close to the service; the reply is
        /// discarded and no status is returned to the caller.
        /// </summary>
        public async Task CloseAccDay(DateTime lastCloseDailyAccDate)
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);
            var request = new MeterDIRequest();
            request.UpdateDate = lastCloseDailyAccDate;
            var response = await this.ExecuteAsync(service, async s => await s.CloseAccDay(request));
        }

        /// <summary>
        /// Uses the same id layout as SampleFromRemote, with meters in SelectByIds and virtual
        /// meters in SelectFieldUnitIds; the reply is discarded.
        /// </summary>
        public async Task SendCenterAlive(List<int> meters, List<int> virtualMeters)
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);
            var request = new MeterDIRequest();
            request.SelectByIds = meters;
            request.SelectFieldUnitIds = virtualMeters;
            var response = await this.ExecuteAsync(service, async s => await s.SendCenterAlive(request));
        }

        /// <summary>
        /// Lookup rows for a whole domain across all owner types, without filters or sorting.
        /// </summary>
        public async Task<List<MeterLookupData>> GetLookupInDomain(int domainId)
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);
            var request = new MeterDIRequest();
            request.JustLookup = true;
            request.SelectDomainId = domainId;
            request.SelectOwnerType = IccEntityType.All;
            var response = await this.ExecuteAsync(service, async s => await s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
            {
                return null;
            }
            return response.LookupDataList;
        }

        /// <summary>
        /// Reads one meter by access id, always asking for lookups and the IO preview. As in Get by
        /// id, the properties are updated only when exactly one meter matches.
        /// </summary>
        public async Task<MeterDI> GetByAccessId(int accessId)
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);
            var request = new MeterDIRequest();
            request.AccessId = accessId;
            request.IncludeLookupElements = true;
            request.IncludeIOPreview = true;
            var response = await this.ExecuteAsync(service, async s => await s.GetData(request));
            Uncompress(response);
            if (response == null || response.MeterDIs == null || response.MeterDIs.Count != 1)
            {
                return null;
            }
            FillLookup(response);
            PhysicalConnectionPreview = response.PhysicalConnectionPreview;
            return response.MeterDIs[0];
        }

        /// <summary>
        /// Asks the service to refresh the last sample of the given ids; the reply is not read.
        /// </summary>
        public async Task UpdateLastSample(List<int> idsToUpdate)
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);
            var request = new MeterDIRequest();
            request.SelectByIds = idsToUpdate;
            var response = await this.ExecuteAsync(service, async s => await s.UpdateLastSample(request));
        }

        /// <summary>
        /// Returns the id-to-text map that Uncompress fills from zip key 13. A non-null reply
        /// without that payload returns null as well.
        /// </summary>
        public async Task<Dictionary<int, string>> GetSearchStrings(List<int> ids)
        {
            var service = ServiceHelper.GetService<IMeterDIService>(false);
            var request = new MeterDIRequest();
            request.SelectByIds = ids;
            var response = await this.ExecuteAsync(service, async s => await s.GetSearchStrings(request));
            Uncompress(response);
            if (response == null)
            {
                return null;
            }
            return response.SearchStrings;
        }
    }
}
