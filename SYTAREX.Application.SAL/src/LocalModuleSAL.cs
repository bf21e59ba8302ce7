/*
 * Reads and saves local I/O modules through the field-unit module service and keeps the lookup
 * lists from the last query on this object. Each public method builds a FieldUnitModuleRequest,
 * awaits ExecuteAsync on the service, and then calls Uncompress, which deserializes any zipped
 * payload into the matching response properties. Only then do the methods check for null results.
 * The list queries and GetByIds pass the response to UpdateFromResponse, which copies the project,
 * the lookups, the group headers and the timestamp into this object's properties.
 * JustDefinedModules is read when each request is built, so it must be set before the call it
 * should affect.
 */
#region Namespaces

using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Helper;
using System.Collections.Generic;
using SYTAREX.Domain;
using System.Threading.Tasks;
using SYTAREX.Common;
using SYTAREX.Domain.DataClass;
using System;
using SYTAREX.Resources;

#endregion

namespace SYTAREX.Application
{
    /// <summary>
    /// Derives from CommonSAL, closed over IFieldUnitModuleService, which supplies ExecuteAsync,
    /// ErrorCode and TimeStamp; every method here also fetches its own IFieldUnitModuleService
    /// instance through ServiceHelper.
    /// </summary>
    public class LocalModuleSAL : CommonSAL<IFieldUnitModuleService>
    {
        /// <summary>
        /// The lookup lists below are replaced as a whole each time UpdateFromResponse runs,
        /// including with null when the response left a list unset.
        /// </summary>
        public List<DigitalOutputLookupData> DOsLookup { get; set; }
        public List<DigitalInputLookupData> DIsLookup { get; set; }
        public List<MeterLookupData> MetersLookup { get; set; }
        public List<SensorLookupData> SensorsLookup { get; set; }
        public List<SensorLookupData> AIsLookup { get; set; }
        public List<SensorLookupData> AOsLookup { get; set; }
        public List<LookupData> FieldUnitsLookup { get; set; }
        /// <summary>
        /// Holds the response's FieldUnits_InUploadDownload list (IntBoolData items), copied from
        /// the last response that went through UpdateFromResponse.
        /// </summary>
        public List<IntBoolData> FieldUnitsInUploadDownload { get; set; }
        /// <summary>
        /// Only UpdateFromResponse writes this, so outside code can read the group headers but
        /// cannot replace them.
        /// </summary>
        public List<SYTAREX.Service.Interfaces.GroupHeader> SubSystemGroups { get; private set; }

        public Project Project { get; set; }
        /// <summary>
        /// Passed as FilterEmptyModuleType in the module and lookup queries. GetInternalNumbers,
        /// Get(fieldUnitId, internalNum), GetUsedBy, GetSearchStrings and the saves don't pass it.
        /// </summary>
        public bool JustDefinedModules { get; set; }

        #region async methods
        /// <summary>
        /// Returns the modules of one field unit, or null when the response or its module list is
        /// null. On success it also refreshes Project, the lookups, SubSystemGroups and TimeStamp
        /// from the same response.
        /// </summary>
        public async Task<List<IOModuleLocal>> GetLocalModulesInFieldUnit(int fieldUnitId, bool includeLookupData, bool includeProjectData,
            IccEntityType groupBy = IccEntityType.None,
            List<int> filters = null, List<int> sortFields = null)
        {
            var service = ServiceHelper.GetService<IFieldUnitModuleService>();
            var request = new FieldUnitModuleRequest()
            {
                FilterEmptyModuleType = JustDefinedModules,
                SelectFieldUnitId = fieldUnitId,
                IncludeProjectData = includeProjectData,
                IncludeElementsLookups = includeLookupData,
                GroupBy = groupBy,
                Filters = filters,
                SortFields = sortFields
            };
            FieldUnitModuleResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            // Uncompress must run before the null checks, because FieldUnitModules may arrive only
            // inside ZipData (key 5). Uncompress returns at once when response is null.
            Uncompress(response);
            if (response == null || response.FieldUnitModules == null)
                return null;
            // Runs only after the null check passes, so a failed query leaves the lookups and
            // TimeStamp from the previous call in place.
            UpdateFromResponse(response);
            return response.FieldUnitModules;
        }

        /// <summary>
        /// Copies every lookup, the project, the group headers and the timestamp from the response
        /// into this object. A null response would throw here, so callers check it first.
        /// </summary>
        private void UpdateFromResponse(FieldUnitModuleResponse response)
        {
            Project = response.Project;
            DOsLookup = response.DO_Lookup;
            DIsLookup = response.DI_Lookup;
            MetersLookup = response.Meter_Lookup;
            SensorsLookup = response.Sensor_Lookup;
            AIsLookup = response.AI_Lookup;
            AOsLookup = response.AO_Lookup;
            FieldUnitsLookup = response.FieldUnits_Lookup;
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            SubSystemGroups = response.GroupsHeaders;

            // Stores the response's TimeStamp on this object, as Get(moduleId) and
            // Get(fieldUnitId, internalNum) also do.
            TimeStamp = response.TimeStamp;
        }

        /// <summary>
        /// Same as GetLocalModulesInFieldUnit, but the request selects by domain id instead of
        /// field unit id.
        /// </summary>
        public async Task<List<IOModuleLocal>> GetLocalModulesInDomain(int domainId, bool includeLookupData, bool includeProjectData,
          IccEntityType groupBy = IccEntityType.None,
          List<int> filters = null, List<int> sortFields = null)
        {
            var service = ServiceHelper.GetService<IFieldUnitModuleService>();
            var request = new FieldUnitModuleRequest()
            {
                FilterEmptyModuleType = JustDefinedModules,
                SelectDomainId = domainId,
                IncludeProjectData = includeProjectData,
                IncludeElementsLookups = includeLookupData,
                GroupBy = groupBy,
                Filters = filters,
                SortFields = sortFields
            };
            FieldUnitModuleResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.FieldUnitModules == null)
                return null;
            UpdateFromResponse(response);
            return response.FieldUnitModules;
        }


        /// <summary>
        /// Fetches a single module by id and also updates TimeStamp. The lookups are left
        /// unchanged.
        /// </summary>
        public async Task<IOModuleLocal> Get(int moduleId)
        {
            var service = ServiceHelper.GetService<IFieldUnitModuleService>();
            var request = new FieldUnitModuleRequest()
            {
                FilterEmptyModuleType = JustDefinedModules,
                SelectById = moduleId
            };
            FieldUnitModuleResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            // Any count other than exactly one gives null. For example, an empty list or two
            // matching modules both return null rather than the first match.
            if (response == null || response.FieldUnitModules == null || response.FieldUnitModules.Count != 1)
                return null;
            TimeStamp = response.TimeStamp;
            return response.FieldUnitModules[0];
        }
        /// <summary>
        /// Fetches several modules by id without touching TimeStamp or the lookups. GetByIds is the
        /// variant that also refreshes them.
        /// </summary>
        public async Task<List<IOModuleLocal>> Get(List<int> ids)
        {
            var service = ServiceHelper.GetService<IFieldUnitModuleService>();
            var request = new FieldUnitModuleRequest()
            {
                FilterEmptyModuleType = JustDefinedModules,
                SelectByIds = ids
            };
            FieldUnitModuleResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.FieldUnitModules == null)
                return null;

            return response.FieldUnitModules;
        }

       /// <summary>
       /// Asks only for the internal-number list of a field unit, which Uncompress may fill from
       /// ZipData key 4.
       /// </summary>
       public async Task<List<IntValidationList>> GetInternalNumbers(int fieldUnitId)
       {
           var service = ServiceHelper.GetService<IFieldUnitModuleService>();
           var request = new FieldUnitModuleRequest()
           {
               SelectFieldUnitId = fieldUnitId,
               JustInternalNumber = true
           };
           FieldUnitModuleResponse response = null;
           response = await ExecuteAsync(service, s => s.GetData(request));
           Uncompress(response);
           if (response == null || response.FieldList == null)
               return null;

           return response.FieldList;
       }

       /// <summary>
       /// Locates a module by its internal number within a field unit. As with Get(moduleId), a
       /// result count other than one yields null, and TimeStamp is updated only on success.
       /// </summary>
       public async Task<IOModuleLocal> Get(int fieldUnitId, int internalNum)
       {
           var service = ServiceHelper.GetService<IFieldUnitModuleService>();
           var request = new FieldUnitModuleRequest()
           {
               SelectInternalNum = internalNum,
               SelectFieldUnitId = fieldUnitId
           };
           FieldUnitModuleResponse response = null;
           response = await ExecuteAsync(service, s => s.GetData(request));
           Uncompress(response);
           if (response == null || response.FieldUnitModules == null || response.FieldUnitModules.Count != 1)
               return null;
           TimeStamp = response.TimeStamp;
           return response.FieldUnitModules[0];
       }


        /// <summary>
        /// Returns the lightweight lookup entries for a field unit, with Name and Description
        /// filled in by completeData before they are handed back.
        /// </summary>
        public async Task<List<IOModuleLookupData>> GetLookup(int fieldUnitId)
        {
            var service = ServiceHelper.GetService<IFieldUnitModuleService>();
            var request = new FieldUnitModuleRequest()
            {
                FilterEmptyModuleType = JustDefinedModules,
                JustLookup = true,
                SelectFieldUnitId = fieldUnitId
            };
            FieldUnitModuleResponse response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;
            await completeData(response);            
            return response.LookupDataList;
        }

        /// <summary>
        /// For each lookup entry, builds a display name from its rack and slot and copies the
        /// module type name into Description. The items in response.LookupDataList are changed in
        /// place.
        /// </summary>
        private async Task completeData(FieldUnitModuleResponse response)
        {
            ModuleTypeSAL sal = new ModuleTypeSAL();
            foreach(var m in response.LookupDataList)
            {
                string name = string.Empty;
                // The slot index is shown one-based; for example, SlotIndex 0 with RackIndex 2
                // passes 2 and 1 to the rack-slot format. Only SC200 field units include the rack,
                // and every other type gets the slot-only format.
                if (response.FieldUnitType == SlotType.SC200)
                    name = string.Format(IccDictionary.IOConnectionDef_RackSlotFormat, m.RackIndex, m.SlotIndex + 1);
                else
                    name = string.Format(IccDictionary.IOConnectionDef_SlotFormat, m.SlotIndex + 1);
                m.Name = name;
                // Awaits one module-type lookup per entry, in sequence. When it returns null,
                // Description keeps whatever value it already had.
                var mt = await sal.Get(m.ModuleTypeId);
                if (mt != null)
                    m.Description = mt.Name;
            }
        }

        /// <summary>
        /// Domain-wide version of GetLookup, with the same naming and description completion.
        /// </summary>
        public async Task<List<IOModuleLookupData>> GetLookupByDomain(int domainId)
        {
            var service = ServiceHelper.GetService<IFieldUnitModuleService>();
            var request = new FieldUnitModuleRequest()
            {
                FilterEmptyModuleType = JustDefinedModules,
                JustLookup = true,
                SelectDomainId = domainId
            };
            FieldUnitModuleResponse response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;
            await completeData(response);
            return response.LookupDataList;
        }

        /// <summary>
        /// Sends one module to the service's Update call and returns the single module the service
        /// returns. A null argument throws, and any result count other than one returns null.
        /// </summary>
        public async Task<IOModuleLocal> Save(IOModuleLocal module)
        {
            if (module == null)
                throw new ArgumentNullException("module");
            var service = ServiceHelper.GetService<IFieldUnitModuleService>();

            var request = new FieldUnitModuleRequest()
            {
                DataList = new List<IOModuleLocal>() { module }
            };
            FieldUnitModuleResponse response = null;
            response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.FieldUnitModules == null || response.FieldUnitModules.Count != 1)
                return null;
            return response.FieldUnitModules[0];
        }


        /// <summary>
        /// Plain save of a list; the request is sent with UpdateFromField set to false.
        /// </summary>
        public async Task<List<IOModuleLocal>> Save(List<IOModuleLocal> modules)
        {
            return await Save(modules, false);
        }

        /// <summary>
        /// Same save, but sends UpdateFromField set to true.
        /// </summary>
        public async Task<List<IOModuleLocal>> SaveFromField(List<IOModuleLocal> modules)
        {
            return await Save(modules, true);
        }

        /// <summary>
        /// Shared by both list saves, which differ only in the fromField flag. The returned list is
        /// whatever module list the service sends back, or null.
        /// </summary>
        private async Task<List<IOModuleLocal>> Save(List<IOModuleLocal> modules, bool fromField)
        {
            if (modules == null)
                throw new ArgumentNullException("modules");
            var service = ServiceHelper.GetService<IFieldUnitModuleService>();

            var request = new FieldUnitModuleRequest()
            {
                DataList = modules,
                UpdateFromField = fromField,
                SelectFieldUnitId = 1
            };
            FieldUnitModuleResponse response = null;
            response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.FieldUnitModules == null)
                return null;
            return response.FieldUnitModules; 
        }
        #endregion

        /// <summary>
        /// Calls the service's Sample operation for a field unit. The result depends only on
        /// ErrorCode after the call, not on the contents of the response.
        /// </summary>
        public async Task<bool> Sample(int fieldUnitId)
        {
            var service = ServiceHelper.GetService<IFieldUnitModuleService>();
            var request = new FieldUnitModuleRequest()
            {
                SelectFieldUnitId = fieldUnitId
            };
            FieldUnitModuleResponse response = null;
            response = await ExecuteAsync(service, s => s.Sample(request));
            Uncompress(response);
            if (ErrorCode != SytarexServerErrorCodes.Success)
                return false;
            
            return true;
        }


        /// <summary>
        /// Requests the lookup list with JustUsingBy set and no other selection, and returns it
        /// without the name completion that GetLookup applies.
        /// </summary>
        public async Task<List<IOModuleLookupData>> GetUsedBy()
        {
            var service = ServiceHelper.GetService<IFieldUnitModuleService>();
            var request = new FieldUnitModuleRequest()
            {
                JustUsingBy = true
            };
            FieldUnitModuleResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;
            return response.LookupDataList;
        }


        /// <summary>
        /// Forwards a module status event, with the old and new status bytes and two failure flags,
        /// to the service. It returns the EntityDomainData result directly; no Uncompress step
        /// applies because the result is not a FieldUnitModuleResponse.
        /// </summary>
        public async Task<EntityDomainData> HandleEvent(IOModuleLocal.LocalModuleEvent localModuleEvent, int id, byte oldStatus, byte newStatus, bool sc40VFailure, bool scLineSenseFail, DateTime eventTime)
        {
            var service = ServiceHelper.GetService<IFieldUnitModuleService>();
            var request = new FieldUnitModuleEventRequest()
            {
                Id = id,
                OldStatus = oldStatus,
                NewStatus = newStatus,
                SC40VFailure = sc40VFailure,
                SCLineSenseFailure = scLineSenseFail,
                EventType = localModuleEvent,
                Time = eventTime
            };
            return await ExecuteAsync(service, s => s.HandleEvent(request));
        }

        /// <summary>
        /// Like Get(List&lt;int&gt;), but also asks for lookups and project data and refreshes this
        /// object's state through UpdateFromResponse on success.
        /// </summary>
        public async Task<List<IOModuleLocal>> GetByIds(List<int> ids, bool includeLookupData, bool includeProjectData)
        {
            var service = ServiceHelper.GetService<IFieldUnitModuleService>();
            var request = new FieldUnitModuleRequest()
            {
                FilterEmptyModuleType = JustDefinedModules,
                SelectByIds = ids,
                IncludeProjectData = includeProjectData,
                IncludeElementsLookups = includeLookupData
            };
            FieldUnitModuleResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.FieldUnitModules == null)
                return null;
            UpdateFromResponse(response);
            return response.FieldUnitModules;
        }

        /// <summary>
        /// Applies a response obtained elsewhere without calling Uncompress, so zipped payloads are
        /// only seen if the caller has already uncompressed them. A null response throws in
        /// UpdateFromResponse.
        /// </summary>
        public List<IOModuleLocal> LoadFromResponse(FieldUnitModuleResponse response)
        {
            UpdateFromResponse(response);
            return response.FieldUnitModules;
        }

        /// <summary>
        /// Returns a map from id to search string. A null response gives null, but a non-null
        /// response whose SearchStrings was never set also gives null.
        /// </summary>
        public async Task<Dictionary<int, string>> GetSearchStrings(List<int> ids)
        {
            var service = ServiceHelper.GetService<IFieldUnitModuleService>();
            var request = new FieldUnitModuleRequest()
            {
                SelectByIds = ids
            };
            FieldUnitModuleResponse response = await ExecuteAsync(service, s => s.GetSearchStrings(request));
            Uncompress(response);
            if (response == null)
                return null;
            return response.SearchStrings;
        }

        #region Utilities
        /// <summary>
        /// Unpacks each ZipData entry into the response property that its integer key selects,
        /// replacing any value already there. Keys outside 0 to 12 match no case and are skipped.
        /// </summary>
        internal static void Uncompress(FieldUnitModuleResponse response)
        {
            if (response == null || response.ZipData == null)
                return;
            foreach(var key in response.ZipData.Keys)
            {
                // Each key decides both the target property and the type to deserialize into. For
                // example, key 5 becomes List<IOModuleLocal> in FieldUnitModules, and key 11
                // becomes the id-to-string dictionary in SearchStrings.
                switch (key)
                {
                    // Keys 0, 1 and 12 all deserialize to List<SensorLookupData> but fill three
                    // different properties: AI_Lookup, AO_Lookup and Sensor_Lookup.
                    case 0 :
                        response.AI_Lookup = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[key]);
                        break;
                    case 1:
                        response.AO_Lookup = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[key]);
                        break;
                    case 2:
                        response.DI_Lookup = Utilities.Deserialize<List<DigitalInputLookupData>>(response.ZipData[key]);
                        break;
                    case 3:
                        response.DO_Lookup = Utilities.Deserialize<List<DigitalOutputLookupData>>(response.ZipData[key]);
                        break;
                    case 4:
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[key]);
                        break;
                    case 5:
                        response.FieldUnitModules = Utilities.Deserialize<List<IOModuleLocal>>(response.ZipData[key]);
                        break;
                    case 6:
                        response.FieldUnits_InUploadDownload = Utilities.Deserialize<List<IntBoolData>>(response.ZipData[key]);
                        break;
                    case 7:
                        response.FieldUnits_Lookup = Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                        break;
                    case 8:
                        response.GroupsHeaders = Utilities.Deserialize<List<SYTAREX.Service.Interfaces.GroupHeader>>(response.ZipData[key]);
                        break;
                    case 9:
                        response.LookupDataList = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    case 10:
                        response.Meter_Lookup = Utilities.Deserialize<List<MeterLookupData>>(response.ZipData[key]);
                        break;
                    case 11:
                        response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[key]);
                        break;
                    case 12:
                        response.Sensor_Lookup = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[key]);
                        break; 
                }
            }
        }
        #endregion
    }
}
