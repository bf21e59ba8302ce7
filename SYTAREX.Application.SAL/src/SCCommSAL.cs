/*
 * Client-side access layer for the SCComm service. Each public method gets an ISCCommService,
 * builds an SCCommRequest, and runs it through the inherited ExecuteAsync. It then calls
 * Uncompress, which unpacks ZipData into the response's typed properties, before any property is
 * read. Module-list loads pass the response to UpdateFromResponse, which caches lookups, project
 * data, group headers and TimeStamp on this instance for later reads. JustDefinedModules must be
 * set before a call, because most requests copy it into FilterEmptyModuleType at build time.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Helper;
using System.Collections.Generic;
using System.Threading.Tasks;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Domain.DataClass;
using SYTAREX.Common;
using SYTAREX.Resources;

namespace SYTAREX.Application
{
    /// <summary>
    /// Holds state between calls: the properties below reflect the most recent list load, so
    /// callers read them after awaiting a load method.
    /// </summary>
    public class SCCommSAL : CommonSAL<ISCCommService>
    {
        /// <summary>
        /// The lookup lists below are replaced as a whole by UpdateFromResponse. A load that did
        /// not ask for element lookups can therefore leave them null.
        /// </summary>
        public List<DigitalOutputLookupData> DOsLookup { get; set; }
        public List<DigitalInputLookupData> DIsLookup { get; set; }
        public List<MeterLookupData> MetersLookup { get; set; }
        public List<SensorLookupData> SensorsLookup { get; set; }
        public List<LookupData> FieldUnitsLookup { get; set; }
        public List<IntBoolData> FieldUnitsInUploadDownload { get; set; }
        /// <summary>
        /// The private setter means UpdateFromResponse is the only place that assigns the group
        /// headers.
        /// </summary>
        public List<GroupHeader> SubSystemGroups { get; private set; }
        public Project Project { get; set; }
        /// <summary>
        /// Copied into FilterEmptyModuleType by most requests. Get(fieldUnitId, slot), Sample,
        /// GetSearchStrings and Save do not send it.
        /// </summary>
        public bool JustDefinedModules { get; set; }

        /// <summary>
        /// Loads the modules of one field unit. groupBy, filters and sortFields go to the service
        /// unchanged.
        /// </summary>
        public async Task<List<IOModuleLocal>> GetSCCommModulesInFieldUnit(int fieldUnitId, bool includeLookupData, bool includeProjectData, IccEntityType groupBy = default(IccEntityType), List<int> filters = null, List<int> sortFields = null)
        {
            var service = ServiceHelper.GetService<ISCCommService>(false);
            SCCommRequest request = new SCCommRequest
            {
                SelectFieldUnitId = fieldUnitId, FilterEmptyModuleType = JustDefinedModules, IncludeProjectData = includeProjectData, IncludeElementsLookups = includeLookupData, GroupBy=groupBy, Filters = filters, SortFields = sortFields
            };
            SCCommResponse response = null;
            response = await ExecuteAsync(service,
                async s => { return await s.GetData(request); });
            // Unpacking must come before the null check, because the module list may arrive only
            // inside ZipData.
            Uncompress(response);
            // A null result leaves the cached lookups and TimeStamp from the previous load
            // untouched.
            if (response == null || response.FieldUnitModules == null) return null;
            this.UpdateFromResponse(response);
            return response.FieldUnitModules;
        }

        /// <summary>
        /// Copies every cached part and TimeStamp from the response, overwriting earlier values
        /// with null where the response lacks a part.
        /// </summary>
        private void UpdateFromResponse(SCCommResponse response)
        {
            Project = response.Project;
            DOsLookup = response.DO_Lookup;
            DIsLookup = response.DI_Lookup;
            MetersLookup = response.Meter_Lookup;
            SensorsLookup = response.Sensor_Lookup;
            FieldUnitsLookup = response.FieldUnits_Lookup;
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            SubSystemGroups = response.GroupsHeaders;
            TimeStamp = response.TimeStamp;
        }

        /// <summary>
        /// Same flow as GetSCCommModulesInFieldUnit, but the request selects by domain instead of
        /// by field unit.
        /// </summary>
        public async Task<List<IOModuleLocal>> GetLocalModulesInDomain(int domainId, bool includeLookupData, bool includeProjectData, IccEntityType groupBy = default(IccEntityType), List<int> filters = null, List<int> sortFields = null)
        {
            var service = ServiceHelper.GetService<ISCCommService>(false);
            SCCommRequest request = new SCCommRequest
            {
                SelectDomainId = domainId, FilterEmptyModuleType = JustDefinedModules, IncludeProjectData = includeProjectData, IncludeElementsLookups = includeLookupData, GroupBy = groupBy, Filters = filters, SortFields = sortFields
            };
            SCCommResponse response = null;
            response = await ExecuteAsync(service,
                async s => { return await s.GetData(request); });
            Uncompress(response);
            if (response == null || response.FieldUnitModules == null) return null;
            this.UpdateFromResponse(response);
            return response.FieldUnitModules;
        }

        /// <summary>
        /// Fetches a single module by id. It refreshes only TimeStamp, not the cached lookups.
        /// </summary>
        public async Task<IOModuleLocal> Get(int moduleId)
        {
            var service = ServiceHelper.GetService<ISCCommService>(false);
            SCCommRequest request = new SCCommRequest
            {
                SelectById = moduleId, FilterEmptyModuleType= JustDefinedModules
            };
            SCCommResponse response = null;
            response = await ExecuteAsync(service,
                async s => { return await s.GetData(request); });
            Uncompress(response);
            // Exactly one module must come back; zero or several modules both give null.
            if (response == null || response.FieldUnitModules == null || response.FieldUnitModules.Count != 1) return null;
            TimeStamp = response.TimeStamp;
            return response.FieldUnitModules[0];
        }
        /// <summary>
        /// Batch fetch by ids. Unlike GetByIds, it updates neither the caches nor TimeStamp.
        /// </summary>
        public async Task< List<IOModuleLocal>> Get(List<int> ids)
        {
            var service = ServiceHelper.GetService<ISCCommService>(false);
            SCCommRequest request = new SCCommRequest
            {
                SelectByIds = ids,
                FilterEmptyModuleType = JustDefinedModules
            };
            SCCommResponse response = null;
            response = await ExecuteAsync(service,
                async s => { return await s.GetData(request); });
            Uncompress(response);
            if (response == null || response.FieldUnitModules == null )
                return null;
            return response.FieldUnitModules;
        }

        public async Task<IOModuleLocal> Get(int fieldUnitId, int slot)
        {
            // Builds the module id as field unit times 1000 plus slot; for example, field unit 12
            // and slot 3 give 12003.
            int moduleId = (fieldUnitId * 1000) + (slot);
            var service = ServiceHelper.GetService<ISCCommService>(false);
            SCCommRequest request = new SCCommRequest
            {
                SelectById = moduleId,
                SelectFieldUnitId = fieldUnitId
            };
            SCCommResponse response = null;
            response = await ExecuteAsync(service,
                async s => { return await s.GetData(request); });
            Uncompress(response);
            // As in Get(moduleId), any count other than one yields null, and only TimeStamp is
            // refreshed.
            if (response == null || response.FieldUnitModules == null || response.FieldUnitModules.Count != 1 ) return null;
            TimeStamp = response.TimeStamp;
            return response.FieldUnitModules[0];
        }
        /// <summary>
        /// Asks only for lookup entries of a field unit, then fills in their display texts before
        /// returning them.
        /// </summary>
        public async Task<List<IOModuleLookupData>> GetLookup(int fieldUnitId)
        {
            var service = ServiceHelper.GetService<ISCCommService>(false);
            SCCommRequest request = new SCCommRequest
            {
                JustLookup = true,
                SelectFieldUnitId = fieldUnitId,
                FilterEmptyModuleType = JustDefinedModules
            };
            SCCommResponse response = await ExecuteAsync(service,
                async s => { return await s.GetData(request); });
            Uncompress(response);
            if (response == null || response.LookupDataList == null )
                return null;
            // Must run after Uncompress, since it iterates LookupDataList and would otherwise see
            // the unpacked list missing.
            await completeData(response);
            return response.LookupDataList;
        }

        /// <summary>
        /// add strings from moduletype
        /// </summary>
        private async Task completeData(SCCommResponse response)
        {
            ModuleTypeSAL moduleTypeSAL = new ModuleTypeSAL();
            foreach ( var m in response.LookupDataList)
            {
                string slotText = string.Empty;
                // The rack format takes the rack index unchanged but shows the slot one-based.
                // SlotIndex 0 in rack 2 is formatted with the values 2 and 1.
                if (response.FieldUnitType == SlotType.Rack)
                    slotText = string.Format(SytarexDictionary.IOConnectionDef_RackSlotFormat, m.RackIndex, m.SlotIndex + 1);
                else
                    slotText = string.Format(SytarexDictionary.IOConnectionDef_SlotFormat, m.SlotIndex + 1);
                // Name is overwritten for every entry, whatever the service sent.
                m.Name = slotText;
                // get module type
                IOModuleType mtype = await moduleTypeSAL.Get(m.ModuleTypeId);
                // When the module type is not found, Description keeps the value that came from
                // the service.
                if (mtype != null)
                    m.Description = mtype.Name;
            }
        }
        /// <summary>
        /// Domain-wide counterpart of GetLookup, with the same post-processing by completeData.
        /// </summary>
        public async Task<List<IOModuleLookupData>> GetLookupByDomain(int domainId)
        {
            var service = ServiceHelper.GetService<ISCCommService>(false);
            SCCommRequest request = new SCCommRequest
            {
                JustLookup = true,
                SelectDomainId = domainId,
                FilterEmptyModuleType = JustDefinedModules
            };
            SCCommResponse response = await ExecuteAsync(service,
                async s => { return await s.GetData(request); });
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;
            await completeData(response);
            return response.LookupDataList;
        }
        /// <summary>
        /// Triggers the service's Sample call for a field unit.
        /// </summary>
        public async Task<bool> Sample(int fieldUnitId)
        {
            var service = ServiceHelper.GetService<ISCCommService>(false);
            SCCommRequest request = new SCCommRequest
            {
                SelectFieldUnitId = fieldUnitId
            };
            SCCommResponse response = await ExecuteAsync(service,
                async s => { return await s.Sample(request); });
            Uncompress(response);
            // Success is judged only by ErrorCode, not by the content of the response.
            if (ErrorCode != SytarexServerErrorCodes.NoError)
                return false;
            return true;
        }

        /// <summary>
        /// Forwards a status-change event and returns the service result directly, without
        /// Uncompress or any cache update.
        /// </summary>
        public async Task<EntityDomainData> HandleEvent(SYTAREX.Domain.SCComm.SCCommEvent sccommEvent, int id, int newStatus, System.DateTime eventTime)
        {
            var service = ServiceHelper.GetService<ISCCommService>(false);
            var requestObj = new SCCommEventRequest
            {
                Id = id,
                NewStatus = newStatus,
                EventType = sccommEvent,
                Time = eventTime                
            };
            
            return await ExecuteAsync(service,
                async s => { return  await s.HandleEvent(requestObj); });
        }

        /// <summary>
        /// Selects by ids like Get(List&lt;int&gt;), but also honours the include flags and
        /// refreshes the cached data.
        /// </summary>
        public async Task<List<IOModuleLocal>> GetByIds(List<int> ids, bool includeLookupData, bool includeProjectData)
        {
            var service = ServiceHelper.GetService<ISCCommService>(false);
            SCCommRequest request = new SCCommRequest
            {
                SelectByIds = ids, FilterEmptyModuleType = JustDefinedModules, IncludeProjectData = includeProjectData, IncludeElementsLookups = includeLookupData
            };
            SCCommResponse response = null;
            response = await ExecuteAsync(service,
                async s => { return await s.GetData(request); });
            Uncompress(response);
            if (response == null || response.FieldUnitModules == null) return null;
            UpdateFromResponse(response);
            return response.FieldUnitModules;
        }

        /// <summary>
        /// Reads the typed properties without calling Uncompress, so any parts held only in ZipData
        /// are not picked up here.
        /// </summary>
        public List<IOModuleLocal> LoadFromResponse(SCCommResponse response)
        {
            UpdateFromResponse(response);
            return response.FieldUnitModules;
        }

        /// <summary>
        /// Returns the id-to-text map from the service. It is null when the response or its
        /// SearchStrings part is missing.
        /// </summary>
        public async Task<Dictionary<int, string>> GetSearchStrings(List<int> ids)
        {
            var service = ServiceHelper.GetService<ISCCommService>(false);
            SCCommRequest request = new SCCommRequest
            {               
                SelectByIds = ids};
            SCCommResponse response = await ExecuteAsync(service,
                async s => { return await s.GetSearchStrings(request); });
            Uncompress(response);
            if (response == null)
                return null;
            return response.SearchStrings;
        }

        /// <summary>
        /// Each ZipData key is cast to eSCCommResponseData and selects which typed property
        /// receives its deserialized value, replacing what was there. Keys with no matching case
        /// are skipped. Project, TimeStamp and FieldUnitType are not handled here and are read
        /// directly from the response.
        /// </summary>
        internal static void Uncompress(SYTAREX.Service.Interfaces.SCCommResponse response)
        {
            if (response == null || response.ZipData == null) return;
            // The loop assigns response properties, not ZipData entries, so iterating Keys while
            // doing so does not modify the dictionary being enumerated.
            foreach (int numKey in response.ZipData.Keys)
            {
                switch ((SCCommResponse.eSCCommResponseData)numKey)
                {
                    case SCCommResponse.eSCCommResponseData.DI_Lookup:
                        response.DI_Lookup = Utilities.Deserialize<List<DigitalInputLookupData>>(response.ZipData[numKey]);
                        break;
                    case SCCommResponse.eSCCommResponseData.DO_Lookup:
                        response.DO_Lookup = Utilities.Deserialize<List<DigitalOutputLookupData>>(response.ZipData[numKey]);
                        break;
                    case SCCommResponse.eSCCommResponseData.FieldList:
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[numKey]);
                        break;
                    case SCCommResponse.eSCCommResponseData.FieldUnitModules:
                        response.FieldUnitModules = Utilities.Deserialize<List<IOModuleLocal>>(response.ZipData[numKey]);
                        break;
                    case SCCommResponse.eSCCommResponseData.FieldUnits_InUploadDownload:
                        response.FieldUnits_InUploadDownload = Utilities.Deserialize<List<IntBoolData>>(response.ZipData[numKey]);
                        break;
                    case SCCommResponse.eSCCommResponseData.FieldUnits_Lookup:
                        response.FieldUnits_Lookup = Utilities.Deserialize<List<LookupData>>(response.ZipData[numKey]);
                        break;
                    case SCCommResponse.eSCCommResponseData.GroupsHeaders:
                        response.GroupsHeaders = Utilities.Deserialize<List<GroupHeader>>(response.ZipData[numKey]);
                        break;
                    case SCCommResponse.eSCCommResponseData.LookupDataList:
                        response.LookupDataList = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[numKey]);
                        break;
                    case SCCommResponse.eSCCommResponseData.Meter_Lookup:
                        response.Meter_Lookup = Utilities.Deserialize<List<MeterLookupData>>(response.ZipData[numKey]);
                        break;
                    case SCCommResponse.eSCCommResponseData.SearchStrings:
                        response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[numKey]);
                        break;
                    case SCCommResponse.eSCCommResponseData.Sensor_Lookup:
                        response.Sensor_Lookup = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[numKey]);
                        break;
                    default:
                        break;
                }
            }

        }

        /// <summary>
        /// Sends the modules to the service's Update call and returns the modules the service sends
        /// back. Caches and TimeStamp are left unchanged.
        /// </summary>
        public async Task<List<IOModuleLocal>> Save(List<IOModuleLocal> itemsToSave, bool fromField)
        {
            // A null list is rejected before any service call. An empty list is still sent to the
            // service.
            if (itemsToSave == null) throw new System.ArgumentNullException("itemsToSave");
            var service = ServiceHelper.GetService<ISCCommService>(false);
            SCCommRequest request = new SCCommRequest { DataList = itemsToSave };
            SCCommResponse response = null;
            response = await ExecuteAsync(service, async s =>
            { return await s.Update(request); });
            Uncompress(response);
            // Null here covers both a missing response and a response that carries no module list.
            if (response == null || response.FieldUnitModules == null) return null;
            return response.FieldUnitModules;
        }
    }

}
