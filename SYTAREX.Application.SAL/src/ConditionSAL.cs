/*
 * Fetches and saves conditions and condition groups through the condition and condition-group
 * services. Every call follows the same path: it resolves a service proxy from ServiceHelper,
 * fills a request with one selector or data list, and runs it through the inherited ExecuteAsync.
 * It then unpacks any ZipData payload before it reads the response's lists. Some reads copy the
 * response TimeStamp into the inherited TimeStamp, and a group read refreshes the lookup
 * properties that callers read afterwards. A missing response or list comes back as null, while
 * the save methods reject a null argument with ArgumentNullException.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Application
{
    /// <summary>
    /// An instance holds the lookup lists from its last successful GetConditionsGroups call, so it
    /// carries state between calls, and callers should read those lists only after that call has
    /// completed.
    /// </summary>
    public class ConditionSAL : CommonSAL<IConditionService>
    {
        /// <summary>
        /// Requests every condition of a group through SelectByGroupId. TimeStamp is taken from any
        /// non-null response, even one that carries no Conditions, in which case null is returned.
        /// </summary>
        public async Task<List<Condition>> GetConditions(int group)
        {
            IConditionService proxy = ServiceHelper.GetService<IConditionService>();
            ConditionRequest request = new ConditionRequest();
            request.SelectByGroupId = group;
            ConditionResponse response = null;
            // Uncompress runs before the checks below, so a Conditions list delivered under
            // ZipData key 0 is already in place when they read it.
            response = await ExecuteAsync<ConditionResponse>(proxy, s => s.GetData(request));
            ConditionSAL.Uncompress(response);
            if (response != null)
                TimeStamp = response.TimeStamp;

            if (response == null || response.Conditions == null)
                return null;

            return response.Conditions;
        }

        /// <summary>
        /// The lookup lists from here down are assigned only in GetConditionsGroups. They stay null
        /// until that call gets a response with groups, and a later call that returns early leaves
        /// them as they were.
        /// </summary>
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

        public List<LookupData> OpDomainLookup { get; set; }   

        public List<LookupData> CropTypeLookup { get; set; }    

        public List<SensorLookupData> CalcValueDigitalsLookup { get; set; }    

        public List<SensorLookupData> CalcValueAnalogsLookup { get; set; }    


        /// <summary>
        /// Reads condition groups selected by id, with IncludeElements passed on from
        /// includeElementsLookup. Every lookup list in the response, null ones included, overwrites
        /// the matching property above.
        /// </summary>
        public async Task<List<ConditionGroup>> GetConditionsGroups(int group, bool includeElementsLookup)
        {
            IConditionGroupService proxy = ServiceHelper.GetService<IConditionGroupService>();
            ConditionGroupRequest request = new ConditionGroupRequest();
            request.SelectById = group;
            request.IncludeElements = includeElementsLookup;
            ConditionGroupResponse response = null;
            response = await ExecuteAsync(proxy, s => s.GetData(request));
            // Group responses are unpacked by ConditionGroupSAL's Uncompress rather than the one
            // in this class, because they are a different response type.
            ConditionGroupSAL.Uncompress(response);
            if (response != null)
                TimeStamp = response.TimeStamp;

            // Returning here skips the lookup assignments, so a failed read keeps the lookups from
            // an earlier call.
            if (response == null || response.ConditionGroups == null)
                return null;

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
            OpDomainLookup = response.OpDomain_Lookup;
            CropTypeLookup = response.CropType_Lookup;
            CalcValueDigitalsLookup = response.CalcValueDigital_Lookup;
            CalcValueAnalogsLookup = response.CalcValueAnalog_Lookup;

            return response.ConditionGroups;
        }

        /// <summary>
        /// Looks up one condition by id and returns it only when the response holds exactly one. A
        /// Count of 0 or 2, for example, yields null rather than the first item.
        /// </summary>
        public async Task<Condition> Get(int conditionId)
        {
            IConditionService proxy = ServiceHelper.GetService<IConditionService>();
            ConditionRequest request = new ConditionRequest();
            request.SelectById = conditionId;
            ConditionResponse response = null;
            response = await ExecuteAsync(proxy, s => s.GetData(request));
            ConditionSAL.Uncompress(response);
            if (response != null)
                TimeStamp = response.TimeStamp;

            if (response == null || response.Conditions == null || response.Conditions.Count != 1)
                return null;

            return response.Conditions[0];
        }

        /// <summary>
        /// Unlike the single-id read, this overload leaves TimeStamp unchanged, and it passes the
        /// id list into the request as given.
        /// </summary>
        public async Task<List<Condition>> Get(List<int> ids)
        {
            IConditionService proxy = ServiceHelper.GetService<IConditionService>();
            ConditionRequest request = new ConditionRequest();
            request.SelectByIds = ids;
            ConditionResponse response = null;
            response = await ExecuteAsync(proxy, s => s.GetData(request));
            ConditionSAL.Uncompress(response);

            if (response == null || response.Conditions == null)
                return null;

            return response.Conditions;
        }

        /// <summary>
        /// Selects by name and, like Get(int), returns a result only on exactly one match.
        /// TimeStamp is not updated here.
        /// </summary>
        public async Task<Condition> Get(String name)
        {
            IConditionService proxy = ServiceHelper.GetService<IConditionService>();
            ConditionRequest request = new ConditionRequest();
            request.SelectName = name;
            ConditionResponse response = null;
            response = await ExecuteAsync(proxy, s => s.GetData(request));
            ConditionSAL.Uncompress(response);

            if (response == null || response.Conditions == null || response.Conditions.Count != 1)
                return null;

            return response.Conditions[0];
        }

        /// <summary>
        /// JustValidationList asks for the name and access validation entries, which Uncompress can
        /// fill from ZipData key 3.
        /// </summary>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            IConditionService proxy = ServiceHelper.GetService<IConditionService>();
            ConditionRequest request = new ConditionRequest();
            request.JustValidationList = true;
            ConditionResponse response = null;
            response = await ExecuteAsync(proxy, s => s.GetData(request));
            ConditionSAL.Uncompress(response);

            if (response == null || response.ValidationList == null)
                return null;

            return response.ValidationList;
        }

        /// <summary>
        /// Wraps the condition in a one-item DataList and sends it through Update. The saved copy
        /// is returned only if the service sends back exactly one condition.
        /// </summary>
        public async Task<Condition> Save(Condition condition)
        {
            if (condition == null)
                throw new ArgumentNullException("condition");

            IConditionService proxy = ServiceHelper.GetService<IConditionService>();
            ConditionRequest request = new ConditionRequest();
            request.DataList = new List<Condition>() { condition };
            ConditionResponse response = null;
            response = await ExecuteAsync(proxy, s => s.Update(request));
            ConditionSAL.Uncompress(response);

            if (response == null || response.Conditions == null || response.Conditions.Count != 1)
                return null;

            return response.Conditions[0];
        }

        /// <summary>
        /// Follows the same path as the single-condition save, but on the group service, with the
        /// group Uncompress and a count check on ConditionGroups.
        /// </summary>
        public async Task<ConditionGroup> Save(ConditionGroup conditionGroup)
        {
            if (conditionGroup == null)
                throw new ArgumentNullException("conditionGroup");

            IConditionGroupService proxy = ServiceHelper.GetService<IConditionGroupService>();
            ConditionGroupRequest request = new ConditionGroupRequest();
            request.DataList = new List<ConditionGroup>() { conditionGroup };
            ConditionGroupResponse response = null;
            response = await ExecuteAsync( proxy, s => s.Update(request));
            ConditionGroupSAL.Uncompress(response);

            if (response == null || response.ConditionGroups == null || response.ConditionGroups.Count != 1)
                return null;

            return response.ConditionGroups[0];
        }

   
        /// <summary>
        /// Sends the caller's list itself as DataList and returns whatever Conditions come back.
        /// Their count is not checked against the input.
        /// </summary>
        public async Task<List<Condition>> Save(List<Condition> conditions)
        {
            if (conditions == null)
                throw new ArgumentNullException("conditions");

            IConditionService proxy = ServiceHelper.GetService<IConditionService>();
            ConditionRequest request = new ConditionRequest();
            request.DataList = conditions;
            ConditionResponse response = null;
            response = await ExecuteAsync(proxy, s => s.Update(request));
            ConditionSAL.Uncompress(response);

            if (response == null || response.Conditions == null)
                return null;

            return response.Conditions;
        }

        /// <summary>
        /// Delegates with fromField set to false.
        /// </summary>
        public async Task<List<ConditionGroup>> Save(List<ConditionGroup> conditionGroups)
        {
            return await Save(conditionGroups, false);
        }

        /// <summary>
        /// FromField is forwarded in the request. Otherwise this follows the single-group save,
        /// without the one-item count check.
        /// </summary>
        public async Task<List<ConditionGroup>> Save(List<ConditionGroup> conditionGroups, bool fromField)
        {
            if (conditionGroups == null)
                throw new ArgumentNullException("conditionGroups");

            IConditionGroupService proxy = ServiceHelper.GetService<IConditionGroupService>();
            ConditionGroupRequest request = new ConditionGroupRequest();
            request.DataList = conditionGroups;
            request.FromField = fromField;
            ConditionGroupResponse response = null;
            response = await ExecuteAsync(proxy, s => s.Update(request));
            ConditionGroupSAL.Uncompress(response);

            if (response == null || response.ConditionGroups == null)
                return null;

            return response.ConditionGroups;
        }

 
        /// <summary>
        /// JustLookup asks for the lookup list alone, which Uncompress can fill from ZipData key 2.
        /// </summary>
        public async Task<List<LookupData>> GetLookup()
        {
            IConditionService proxy = ServiceHelper.GetService<IConditionService>();
            ConditionRequest request = new ConditionRequest();
            request.JustLookup = true;
            ConditionResponse response = null;
            response = await ExecuteAsync(proxy, s => s.GetData(request));
            ConditionSAL.Uncompress(response);

            if (response == null || response.LookupDataList == null)
                return null;

            return response.LookupDataList;
        }

        /// <summary>
        /// Used by every condition read and save in this class, and internal so other classes in
        /// the assembly can unpack a ConditionResponse the same way. A null response or a null
        /// ZipData leaves the response untouched.
        /// </summary>
        internal static void Uncompress(ConditionResponse response)
        {
            if (response == null || response.ZipData == null)
                return;

            // Each key selects the target field: 0 goes to Conditions, 1 to FieldList, 2 to
            // LookupDataList and 3 to ValidationList. Any other key is ignored, and a deserialized
            // value replaces whatever the field already held.
            foreach (int i in response.ZipData.Keys)
            {
                switch (i)
                {
                    case 0:
                        response.Conditions = Utilities.Deserialize<List<Condition>>(response.ZipData[i]);
                        break;
                    case 1:
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[i]);
                        break;
                    case 2:
                        response.LookupDataList = Utilities.Deserialize<List<LookupData>>(response.ZipData[i]);
                        break;
                    case 3:
                        response.ValidationList = Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[i]);
                        break;
                }
            }
        }
    }
}
