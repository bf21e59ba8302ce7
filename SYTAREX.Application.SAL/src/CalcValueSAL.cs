/*
 * Acts as a client-side wrapper around ICalcValueService. Each public method builds a
 * CalcValueRequest, sends it through ExecuteAsync using a proxy from ServiceHelper, and passes the
 * reply to Uncompress before reading any list from it. Uncompress turns the integer-keyed ZipData
 * entries into typed response properties, so lists such as CalcValues or the lookups may arrive
 * only there. GetCalcValues and Get(int) then copy lookup lists from the response into this
 * instance's public properties, which later callers read as shared state. The save, lookup,
 * validation and reset calls return data without touching that state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using System.Threading.Tasks;

using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Helper;
using SYTAREX.Common;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;
using System.ServiceModel.Description;

namespace SYTAREX.Application
{
    public class CalcValueSAL : CommonSAL<ICalcValueService>
    {
        /// <summary>
        /// Requests calc values of one type, with optional filter and sort-field ids. When values
        /// come back, it replaces Users, Project, SubSystemGroups and every lookup list from the
        /// response. If the response or its CalcValues list is null after unpacking, null is
        /// returned and all those properties keep the values from the previous call.
        /// </summary>
        public async Task<List<CalcValue>> GetCalcValues(IccEntityType calcValueType, bool includeElementsLookup, bool includeUsersLookup, List<int> filters = null, List<int> sortFields = null)
        {
            ICalcValueService proxy = ServiceHelper.GetService<ICalcValueService>();

            CalcValueRequest request = new CalcValueRequest();
            request.IncludeElementsLookup = includeElementsLookup;
            request.IncludeUsersLookup = includeUsersLookup;
            request.CalcValueType = calcValueType;
            request.Filters = filters;
            request.SortFields = sortFields;

            CalcValueResponse response = null;
            response = await ExecuteAsync(proxy, (s) => { return s.GetData(request); });
            // Unpacking must come before the null check below, because CalcValues (key 5),
            // UsersLookup (key 7) and GroupsHeaders (key 1) may be present only in ZipData.
            Uncompress(response);
            if (response == null || response.CalcValues == null) return null;
            Users = response.UsersLookup;
            Project = response.Project;
            // FillFromResponse assigns every lookup as it stands, so a lookup the response does
            // not carry becomes null here rather than keeping its old value.
            FillFromResponse(response);
            SubSystemGroups = response.GroupsHeaders;
            return response.CalcValues;
        }

        #region Get Elements
        /// <summary>
        /// Sends a lookup-only query by setting JustLookup, and returns LookupDataList, which
        /// Uncompress fills from ZipData key 2. Unlike GetLookup it also forwards filter and
        /// sort-field ids. No instance properties change.
        /// </summary>
        public async Task<List<SensorLookupData>> GetCalcValuesLookup(
            IccEntityType calcValueType,
            List<int> filters = null,
            List<int> sortFields = null)
        {
            ICalcValueService proxy = ServiceHelper.GetService<ICalcValueService>();

            CalcValueRequest request = new CalcValueRequest();
            request.JustLookup = true;
            request.CalcValueType = calcValueType;
            request.Filters = filters;
            request.SortFields = sortFields;

            var response =
                await ExecuteAsync(
                    proxy,
                    (s) => { return s.GetData(request); });

            Uncompress(response);

            return (response == null) ? null : response.LookupDataList;
        }
        #endregion Get Elements

        /// <summary>
        /// Copies the thirteen typed lookup lists from the response into the matching properties.
        /// Property names and response member names are spelled differently, so a new lookup needs
        /// a line here, a property below and a case in Uncompress.
        /// </summary>
        private void FillFromResponse(CalcValueResponse response)
        {
            AIsLookup = response.AI_Lookup;
            AOsLookup = response.AO_Lookup;
            DIsLookup = response.DI_Lookup;
            DOsLookup = response.DO_Lookup;
            ExternalFlagsLookup = response.ExternalFlag_Lookup;
            InternalFlagsLookup = response.InternalFlag_Lookup;
            LogicalFlagsLookup = response.LogicalFlag_Lookup;
            MetersLookup = response.Meter_Lookup;
            SensorsLookup = response.Sensor_Lookup;
            VAIsLookup = response.VAI_Lookup;
            VMetersLookup = response.VMeter_Lookup;
            CVDLookup = response.CVD_Lookup;
            CVALookup = response.CVA_Lookup;
        } 

        /// <summary>
        /// Project, Users and SubSystemGroups are written only by GetCalcValues. The lookup lists
        /// are also written by Get(int), through FillFromResponse.
        /// </summary>
        public Project Project { get; set; }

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

        public List<SensorLookupData> CVDLookup { get; set; }
        public List<SensorLookupData> CVALookup { get; set; }

        public List<LookupData> Users { get; set; } = null;
        public List<GroupHeader> SubSystemGroups { get; private set; } = null;

        /// <summary>
        /// Maps each integer key of ZipData to one response property by deserializing that key's
        /// payload with Utilities.Deserialize into the type the property holds. Keys with no case,
        /// for example 3, 4 or 9, are skipped silently. A null response or null ZipData leaves the
        /// response as it was. Each handled key writes a different property, so the order in which
        /// keys are visited does not change the outcome.
        /// </summary>
        internal static void Uncompress(CalcValueResponse response)
        {
            if (response == null || response.ZipData == null) return;
            foreach (int i in response.ZipData.Keys)
            {
                switch (i)
                {
                    case 0:
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[i]);
                        break;
                    case 1:
                        response.GroupsHeaders = Utilities.Deserialize<List<GroupHeader>>(response.ZipData[i]);
                        break;
                    case 2:
                        response.LookupDataList = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[i]);
                        break;
                    case 5:
                        response.CalcValues = Utilities.Deserialize<List<CalcValue>>(response.ZipData[i]);
                        break;
                    case 6:
                        response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[i]);
                        break;
                    case 7:
                        response.UsersLookup = Utilities.Deserialize<List<LookupData>>(response.ZipData[i]);
                        break;
                    case 8:
                        response.ValidationList = Utilities.Deserialize<List<NameValidationList>>(response.ZipData[i]);
                        break;
                    case 10:
                        response.AI_Lookup = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[i]);
                        break;
                    case 11:
                        response.AO_Lookup = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[i]);
                        break;
                    case 12:
                        response.DI_Lookup = Utilities.Deserialize<List<DigitalInputLookupData>>(response.ZipData[i]);
                        break;
                    case 13:
                        response.DO_Lookup = Utilities.Deserialize<List<DigitalOutputLookupData>>(response.ZipData[i]);
                        break;
                    case 14:
                        response.ExternalFlag_Lookup = Utilities.Deserialize<List<LookupData>>(response.ZipData[i]);
                        break;
                    case 15:
                        response.InternalFlag_Lookup = Utilities.Deserialize<List<LookupData>>(response.ZipData[i]);
                        break;
                    case 16:
                        response.LogicalFlag_Lookup = Utilities.Deserialize<List<LookupData>>(response.ZipData[i]);
                        break;
                    case 17:
                        response.Meter_Lookup = Utilities.Deserialize<List<MeterLookupData>>(response.ZipData[i]);
                        break;
                    case 18:
                        response.Sensor_Lookup = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[i]);
                        break;
                    case 19:
                        response.VAI_Lookup = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[i]);
                        break;
                    case 20:
                        response.VMeter_Lookup = Utilities.Deserialize<List<MeterLookupData>>(response.ZipData[i]);
                        break;
                    case 21:
                        response.CVD_Lookup = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[i]);
                        break;
                    case 22:
                        response.CVA_Lookup = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[i]);
                        break;
                }
            }
        }

        /// <summary>
        /// Fetches one calc value by id with element lookups requested. It refreshes the lookup
        /// properties only when exactly one value comes back; zero or several results both give
        /// null and leave the properties unchanged. Users, Project and SubSystemGroups are not
        /// touched here.
        /// </summary>
        public async Task<CalcValue> Get(int calcValueId)
        {
            ICalcValueService proxy = ServiceHelper.GetService<ICalcValueService>();

            CalcValueRequest request = new CalcValueRequest();
            request.Id = calcValueId;
            request.IncludeElementsLookup = true;

            CalcValueResponse response = null;
            response = await ExecuteAsync(proxy, (s) => { return s.GetData(request); });
            Uncompress(response);
            if (response == null || response.CalcValues == null || response.CalcValues.Count != 1) return null;
            FillFromResponse(response);
            return response.CalcValues[0];
        }

        /// <summary>
        /// Fetches the values whose ids are sent in SelectIds, without updating any instance state.
        /// The returned list is not checked against the ids passed, so its count need not match
        /// them.
        /// </summary>
        public async Task<List<CalcValue>> Get(List<int> calcValueIds)
        {
            ICalcValueService proxy = ServiceHelper.GetService<ICalcValueService>();

            CalcValueRequest request = new CalcValueRequest();
            request.SelectIds = calcValueIds;

            CalcValueResponse response = null;
            response = await ExecuteAsync(proxy, (s) => { return s.GetData(request); });
            Uncompress(response);
            return (response == null || response.CalcValues == null) ? null : response.CalcValues;
        }

        /// <summary>
        /// Sends cv as a one-element DataList to Update, with fromField carried in FromField. It
        /// returns the single value from the response rather than cv, and gives null unless exactly
        /// one value comes back.
        /// </summary>
        public async Task<CalcValue> Save(CalcValue cv, bool fromField)
        {
            if (cv == null)
                throw new ArgumentNullException("cv");

            ICalcValueService proxy = ServiceHelper.GetService<ICalcValueService>();                        

            CalcValueRequest request = new CalcValueRequest();
            request.FromField = fromField;
            request.DataList = new List<CalcValue>() { cv };
            CalcValueResponse response = null;
			response = await ExecuteAsync(proxy, (s) => { return s.Update(request); });
            Uncompress(response);
			return (response == null || response.CalcValues == null || response.CalcValues.Count != 1) ? null : response.CalcValues[0];
        }

        /// <summary>
        /// Sends the caller's list itself as DataList and returns the response list unchecked, so
        /// its length need not match the input.
        /// </summary>
        public async Task<List<CalcValue>> Save(List<CalcValue> calcValues, bool fromField)
        {
            if (calcValues == null)
                throw new ArgumentNullException("calcValues");

            ICalcValueService proxy = ServiceHelper.GetService<ICalcValueService>();

            CalcValueRequest request = new CalcValueRequest();
            request.FromField = fromField;
            request.DataList = calcValues;
            CalcValueResponse response = null;
            response = await ExecuteAsync(proxy, (s) => { return s.Update(request); });
            Uncompress(response);
            return (response == null || response.CalcValues == null) ? null : response.CalcValues;
        }

        /// <summary>
        /// Makes the same lookup request as GetCalcValuesLookup but without filters or sorting. The
        /// extra null check on LookupDataList gives the same result as returning that property
        /// directly.
        /// </summary>
        public async Task<List<SensorLookupData>> GetLookup(IccEntityType type)
        {
            ICalcValueService proxy = ServiceHelper.GetService<ICalcValueService>();

            CalcValueRequest request = new CalcValueRequest();
            request.JustLookup = true;
            request.CalcValueType = type;
            CalcValueResponse response = null;
            response = await ExecuteAsync(proxy, (s) => { return s.GetData(request); });
            Uncompress(response);
            return (response == null || response.LookupDataList == null) ? null : response.LookupDataList;
        }

        /// <summary>
        /// JustValidationList asks only for name validation data; the result is read from
        /// ValidationList, which is filled from ZipData key 8.
        /// </summary>
        public async Task<List<NameValidationList>> GetValidationList(IccEntityType calcValueType)
        {
            ICalcValueService proxy = ServiceHelper.GetService<ICalcValueService>();

            CalcValueRequest request = new CalcValueRequest();
            request.JustValidationList = true;
            request.CalcValueType = calcValueType;
            CalcValueResponse response = null;
            response = await ExecuteAsync(proxy, (s) => { return s.GetData(request); });
            Uncompress(response);
            return (response == null || response.ValidationList == null) ? null : response.ValidationList;
        }

        /// <summary>
        /// Returns true for any non-null response. The response is neither unpacked nor inspected,
        /// so what the service reports inside it does not change the result.
        /// </summary>
        public async Task<bool> ResetTotalizers(int id)
        {            
            ICalcValueService proxy = ServiceHelper.GetService<ICalcValueService>();

            CalcValueRequest request = new CalcValueRequest();
            request.Id = id;

            var response = await ExecuteAsync(proxy, (s) => { return s.ResetTotalizers(request); });
            return (response == null) ? false : true;
        }

         
    }
}
