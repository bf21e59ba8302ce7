using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Common;

namespace SYTAREX.Application
{
    /// <summary>
    /// Fetches, saves and looks up condition groups through IConditionGroupService. It also holds
    /// the lookup lists for the editing screens, and later Get calls overwrite them, so one
    /// instance carries the lookups of the last group loaded by name or id.
    /// </summary>
    public class ConditionGroupSAL : CommonSAL<IConditionGroupService>
    {
        /// <summary>
        ///		Get a list of condition group domain objects, based on which 'group' they are in.
        /// </summary>
        /// <param name="group">
        ///			Group Id
        /// </param>
        /// <returns>
        ///			A list of condition group domain objects.
        /// </returns>
        public async Task<List<ConditionGroup>> GetConditionGroups(int group)
        {
            IConditionGroupService service = ServiceHelper.GetService<IConditionGroupService>();
            ConditionGroupRequest request = new ConditionGroupRequest();
            request.SelectById = group;
            ConditionGroupResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            // The same null result covers both a missing reply and a reply without groups. Callers
            // cannot tell these apart from the return value.
            if (response == null || response.ConditionGroups == null) return null;
            return response.ConditionGroups;
        }

        //These are the lookup objects
        public List<DigitalOutputLookupData> DOsLookup { get; set; }
        public List<DigitalInputLookupData> DIsLookup { get; set; }
        public List<SensorLookupData> AOsLookup { get; set; }
        public List<SensorLookupData> AIsLookup { get; set; }
        public List<SensorLookupData> VAIsLookup { get; set; }
        public List<SensorLookupData> SensorsLookup { get; set; }
        public List<MeterLookupData> MetersLookup { get; set; }
        public List<MeterLookupData> VMetersLookup { get; set; }
        public List<LookupData> InternalFlagsLookup { get; set; }
        public List<LookupData> ExternalFlagsLookup { get; set; }
        public List<LookupData> LogicalFlagsLookup { get; set; }
        public List<LookupData> NetProtectsLookup { get; set; }
        public List<MainLineLookupData> MainLinesLookup { get; set; }
        public List<LookupData> OpDomainsLookup { get; set; }
        public List<LookupData> CropTypesLookup { get; set; }
        public List<SensorLookupData> CalcValueDigitalsLookup { get; set; }
        public List<SensorLookupData> CalcValueAnalogsLookup { get; set; }

        /// <summary>
        ///		Get the condition group domain objects for supplied id.
        /// </summary>
        /// <param name="conditionId">
        ///		condition group ID
        /// </param>
        /// <param name="includeElements">
        ///		Whether to include the condition elements objects
        /// </param>
        /// <returns>
        ///		The condition group domain objects that has the id equal to the supplied id.
        /// </returns>
        public async Task<ConditionGroup> Get(int conditionId, bool includeElements)
        {
            IConditionGroupService service = ServiceHelper.GetService<IConditionGroupService>();
            ConditionGroupRequest request = new ConditionGroupRequest();
            request.SelectById = conditionId;
            request.IncludeElements = includeElements;
            ConditionGroupResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            // Anything other than exactly one match, including zero or several, yields null rather
            // than an exception. On null the stored lookups are left as they were from the
            // previous call.
            if (response == null || response.ConditionGroups == null || response.ConditionGroups.Count != 1) return null;
            // Only the digital output and input lookups are refreshed here. The other lookup
            // properties keep the values from the last Get(string) call, so screens reading them
            // after this call may see lists from a different group.
            DOsLookup = response.DO_Lookup;
            DIsLookup = response.DI_Lookup;
            return response.ConditionGroups[0];
        }

        /// <summary>
        ///		Get a list of condition group domain objects for the suppled ids.
        /// </summary>
        /// <param name="ids">
        ///		list of condition group ids
        /// </param>
        /// <returns>
        ///		list of condition group domain objects, ordered as per the supplied ids
        /// </returns>
        public async Task<List<ConditionGroup>> Get(List<int> ids)
        {
            IConditionGroupService service = ServiceHelper.GetService<IConditionGroupService>();
            ConditionGroupRequest request = new ConditionGroupRequest();
            // The ids are passed to the service as given. The order of the result and how it
            // treats duplicate or unknown ids depend on the service, and the list is returned
            // without checking it against the ids.
            request.SelectByIds = ids;
            ConditionGroupResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.ConditionGroups == null) return null;
            return response.ConditionGroups;
        }

        /// <summary>
        ///		Get the condition group domain objects for supplied name.
        /// </summary>
        /// <param name="name">
        ///		condition group name
        /// </param>
        /// <returns>
        ///		The condition group domain objects that has the name equal to the supplied name.
        /// </returns>
        public async Task<ConditionGroup> Get(string name)
        {
            IConditionGroupService service = ServiceHelper.GetService<IConditionGroupService>();
            ConditionGroupRequest request = new ConditionGroupRequest();
            request.SelectName = name;
            ConditionGroupResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            // As with Get by id, zero or several matches return null and leave every lookup
            // property unchanged.
            if (response == null || response.ConditionGroups == null || response.ConditionGroups.Count != 1) return null;
            // Replaces all seventeen lookup lists at once from this reply. Any list the service
            // did not send becomes null, so readers must allow for null entries.
            DIsLookup = response.DI_Lookup;
            DOsLookup = response.DO_Lookup;
            AIsLookup = response.AI_Lookup;
            AOsLookup = response.AO_Lookup;
            VAIsLookup = response.VAI_Lookup;
            SensorsLookup = response.Sensor_Lookup;
            MetersLookup = response.Meter_Lookup;
            VMetersLookup = response.VMeter_Lookup;
            InternalFlagsLookup = response.InternalFlag_Lookup;
            ExternalFlagsLookup = response.ExternalFlag_Lookup;
            LogicalFlagsLookup = response.LogicalFlag_Lookup;
            NetProtectsLookup = response.NetProtect_Lookup;
            MainLinesLookup = response.MainLine_Lookup;
            OpDomainsLookup = response.OpDomain_Lookup;
            CropTypesLookup = response.CropType_Lookup;
            CalcValueDigitalsLookup = response.CalcValueDigital_Lookup;
            CalcValueAnalogsLookup = response.CalcValueAnalog_Lookup;
            return response.ConditionGroups[0];
        }

        /// <summary>
        ///		Get the list of condition group name, access level (management), and validation
        ///		lists, which mostly used for data import utility.
        /// </summary>
        /// <returns>
        ///		List of condition group name/access (management), and validation list.
        /// </returns>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            IConditionGroupService service = ServiceHelper.GetService<IConditionGroupService>();
            ConditionGroupRequest request = new ConditionGroupRequest();
            // With this flag set, only ValidationList is expected to be filled. Null is returned
            // when the reply carries none.
            request.JustValidationList = true;

            ConditionGroupResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.ValidationList == null) return null;
            return response.ValidationList;
        }

        /// <summary>
        ///		Save a condition group object.  
        ///		If the Id is equal to 0, insert it,  otherwise update it.
        /// </summary>
        /// <param name="condition">
        ///		The condition group domain object to be saved.
        /// </param>
        /// <returns>
        ///		The condition group domain object that has been saved.
        /// </returns>
        public async Task<ConditionGroup> Save(ConditionGroup condition)
        {
            // The guard runs before any service call, so a null argument never reaches the
            // service.
            if (condition == null)
                throw new ArgumentNullException("condition");

            IConditionGroupService service = ServiceHelper.GetService<IConditionGroupService>();
            ConditionGroupRequest request = new ConditionGroupRequest();
            // A single group is sent as a one-element list through the same Update call as the
            // list overload. Whether a group is inserted or updated is decided by the service from
            // its Id, not here.
            request.DataList = new List<ConditionGroup>() { condition };

            ConditionGroupResponse response = null;
            response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            // A reply that does not contain exactly one group yields null, so callers cannot tell
            // a failed save from an empty reply.
            if (response == null || response.ConditionGroups == null || response.ConditionGroups.Count != 1) return null;
            return response.ConditionGroups[0];
        }

        /// <summary>
        ///		Save a list of condition group objects.
        /// </summary>
        /// <param name="conditions">
        ///		List of condition group domain objects to be saved.
        /// </param>
        /// <returns>
        ///		List of the condition group domain objects that have been saved.
        /// </returns>
        public async Task<List<ConditionGroup>> Save(List<ConditionGroup> conditions)
        {
            // An empty list is not rejected and is sent to the service as it is.
            if (conditions == null)
                throw new ArgumentNullException("conditions");

            IConditionGroupService service = ServiceHelper.GetService<IConditionGroupService>();
            ConditionGroupRequest request = new ConditionGroupRequest();
            request.DataList = conditions;

            ConditionGroupResponse response = null;
            response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            // The returned list comes from the reply. It is not matched to the input, so callers
            // should not assume that its order or count follows the list passed in.
            if (response == null || response.ConditionGroups == null) return null;
            return response.ConditionGroups;
        }

        /// <summary>
        ///		Get the list of condition group id/name lookup objects.
        /// </summary>
        /// <returns>
        ///		The list of condition group id/name lookup objects.
        /// </returns>
        public async Task<List<LookupData>> GetLookup()
        {
            IConditionGroupService service = ServiceHelper.GetService<IConditionGroupService>();
            ConditionGroupRequest request = new ConditionGroupRequest();
            // Asks only for id/name pairs. The result is read from LookupDataList, not
            // ConditionGroups.
            request.JustLookup = true;

            ConditionGroupResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null) return null;
            return response.LookupDataList;
        }

        /// <summary>
        /// Fills response fields from the compressed parts in ZipData, keyed by a fixed integer per
        /// field (for example, key 2 holds ConditionGroups and key 10 holds LookupDataList). Each
        /// key must match the number the service used when packing, or a part lands in the wrong
        /// field or fails to deserialize. A key with no case is skipped without error.
        /// </summary>
        internal static void Uncompress(ConditionGroupResponse response)
        {
            if (response == null || response.ZipData == null)
                return;

            // Only keys present in ZipData are touched. Fields whose part was not sent keep
            // whatever value the reply already carried uncompressed.
            foreach (int id in response.ZipData.Keys)
            {
                switch (id)
                {
                    case 0: //ConditionGroupResponse.AI_Lookup
                        response.AI_Lookup = Common.Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[id]);
                        break;
                    case 1: //ConditionGroupResponse.AO_Lookup
                        response.AO_Lookup = Common.Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[id]);
                        break;
                    // The result list itself can arrive compressed, so every caller must run
                    // Uncompress before testing ConditionGroups for null, or a packed reply would
                    // look empty.
                    case 2: //ConditionGroupResponse.ConditionGroups
                        response.ConditionGroups = Common.Utilities.Deserialize<List<ConditionGroup>>(response.ZipData[id]);
                        break;
                    case 3: //ConditionGroupResponse.CropType_Lookup
                        response.CropType_Lookup = Common.Utilities.Deserialize<List<LookupData>>(response.ZipData[id]);
                        break;
                    case 4: //ConditionGroupResponse.DI_Lookup
                        response.DI_Lookup = Common.Utilities.Deserialize<List<DigitalInputLookupData>>(response.ZipData[id]);
                        break;
                    case 5: //ConditionGroupResponse.DO_Lookup
                        response.DO_Lookup = Common.Utilities.Deserialize<List<DigitalOutputLookupData>>(response.ZipData[id]);
                        break;
                    case 6: //ConditionGroupResponse.ExternalFlag_Lookup
                        response.ExternalFlag_Lookup = Common.Utilities.Deserialize<List<LookupData>>(response.ZipData[id]);
                        break;
                    case 7: //ConditionGroupResponse.FieldList
                        response.FieldList = Common.Utilities.Deserialize<List<IntValidationList>>(response.ZipData[id]);
                        break;
                    case 8: //ConditionGroupResponse.InternalFlag_Lookup
                        response.InternalFlag_Lookup = Common.Utilities.Deserialize<List<LookupData>>(response.ZipData[id]);
                        break;
                    case 9: //ConditionGroupResponse.LogicalFlag_Lookup
                        response.LogicalFlag_Lookup = Common.Utilities.Deserialize<List<LookupData>>(response.ZipData[id]);
                        break;
                    case 10: //ConditionGroupResponse.LookupDataList
                        response.LookupDataList = Common.Utilities.Deserialize<List<LookupData>>(response.ZipData[id]);
                        break;
                    case 11: //ConditionGroupResponse.MainLine_Lookup
                        response.MainLine_Lookup = Common.Utilities.Deserialize<List<MainLineLookupData>>(response.ZipData[id]);
                        break;
                    case 12: //ConditionGroupResponse.Meter_Lookup
                        response.Meter_Lookup = Common.Utilities.Deserialize<List<MeterLookupData>>(response.ZipData[id]);
                        break;
                    case 13: //ConditionGroupResponse.NetProtect_Lookup
                        response.NetProtect_Lookup = Common.Utilities.Deserialize<List<LookupData>>(response.ZipData[id]);
                        break;
                    case 14: //ConditionGroupResponse.OpDomain_Lookup
                        response.OpDomain_Lookup = Common.Utilities.Deserialize<List<LookupData>>(response.ZipData[id]);
                        break;
                    case 15: //ConditionGroupResponse.Sensor_Lookup
                        response.Sensor_Lookup = Common.Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[id]);
                        break;
                    case 16: //ConditionGroupResponse.VAI_Lookup
                        response.VAI_Lookup = Common.Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[id]);
                        break;
                    case 17: //ConditionGroupResponse.ValidationList
                        response.ValidationList = Common.Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[id]);
                        break;
                    case 18: //ConditionGroupResponse.VMeter_Lookup
                        response.VMeter_Lookup = Common.Utilities.Deserialize<List<MeterLookupData>>(response.ZipData[id]);
                        break;
                    case 19: //ConditionGroupResponse.CalcValueDigital_Lookup
                        response.CalcValueDigital_Lookup = Common.Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[id]);
                        break;
                    case 20: //ConditionGroupResponse.CalcValueAnalog_Lookup
                        response.CalcValueAnalog_Lookup = Common.Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[id]);
                        break;
                }
            }
        }
    }
}
