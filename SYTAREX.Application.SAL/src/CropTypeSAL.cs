/*
 * Client-side access to the crop type service that also unpacks its replies. Each public method
 * gets a service instance and fills a CropTypeRequest with the ids, periods or flags that choose
 * what comes back. It awaits ExecuteAsync on GetData, Update or one of the per-period calls, then
 * runs Uncompress before reading anything. That order matters because lists can arrive only as
 * entries in ZipData, which Uncompress turns into typed properties. GetCropTypes also copies the
 * valve, user and group-header lists into this object's properties. Those properties therefore
 * hold data only after a GetCropTypes call that returned crop types.
 */
using SYTAREX.Common;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SYTAREX.Application
{
    public class CropTypeSAL : CommonSAL<ICropTypeService>
    {
        #region Sal Methods

        /// <summary>
        /// Set only by GetCropTypes. An early null return there leaves the previous value in place.
        /// </summary>
        public List<GroupHeader> SubSystemGroups { get; private set; }
        /// <summary>
        /// Passes the flag and both optional lists into the request unchanged, so null filters or
        /// sort fields reach the service as null. DOValves, Users and SubSystemGroups are
        /// overwritten only when CropTypes is present. A response without crop types leaves the
        /// earlier values and returns null.
        /// </summary>
        public async Task<List<Domain.CropType>> GetCropTypes(bool includeLookupElements, List<int> filters = null, List<int> sortFields = null)
        {
            var service = ServiceHelper.GetService<ICropTypeService>();
            var request = new CropTypeRequest()
            {
                IncludeElements = includeLookupElements,
                Filters = filters,
                SortFields = sortFields
            };
            var response = await this.ExecuteAsync<CropTypeResponse>
            (service, s => s.GetData(request));
            // Must run before the checks below, because CropTypes may exist only in ZipData until
            // it is deserialized here.
            Uncompress(response);
            if (response == null || response.CropTypes == null)
                return null;
            DOValves = response.DOValves;
            Users = response.Users;
            SubSystemGroups = response.GroupsHeaders;
            return response.CropTypes;
        }
        /// <summary>
        /// Returns a crop type only when exactly one comes back. No match and several matches both
        /// give null.
        /// </summary>
        public async Task<Domain.CropType> Get(int cropTypeId)
        {
            var service = ServiceHelper.GetService<ICropTypeService>();
            var request = new CropTypeRequest()
            {
                Id = cropTypeId
            };
            var response = await this.ExecuteAsync<CropTypeResponse>
            (service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.CropTypes == null || response.CropTypes.Count != 1)
                return null;
            return response.CropTypes[0];
        }
        /// <summary>
        /// Same single-result rule as the id lookup, but selects by name through SelectName.
        /// </summary>
        public async Task<Domain.CropType> Get(string name)
        {
            var service = ServiceHelper.GetService<ICropTypeService>();
            var request = new CropTypeRequest()
            {
                SelectName = name
            };
            var response = await this.ExecuteAsync<CropTypeResponse>
            (service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.CropTypes == null || response.CropTypes.Count != 1)
                return null;
            return response.CropTypes[0];
        }

        /// <summary>
        /// Wraps the crop type in a one-element DataList for Update and returns the single crop
        /// type the service sends back. Unlike the other methods, the service is obtained with
        /// this.Source.
        /// </summary>
        public async Task<Domain.CropType> Save(Domain.CropType cropType)
        {
            if (cropType == null)
                throw new ArgumentNullException("cropType");
            var service = ServiceHelper.GetService<ICropTypeService>(this.Source);
            var request = new CropTypeRequest()
            {
                DataList = new List<Domain.CropType>() { cropType }
            };
            var response = await this.ExecuteAsync<CropTypeResponse>
            (service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.CropTypes == null || response.CropTypes.Count != 1)
                return null;
            return response.CropTypes[0];
        }
        /// <summary>
        /// Sends the whole list in one Update call and returns whatever list comes back. That list
        /// is not matched against the input, so its count or order may differ.
        /// </summary>
        public async Task<List<Domain.CropType>> Save(List<Domain.CropType> cropTypes)
        {
            if (cropTypes == null)
                throw new ArgumentNullException("cropTypes");
            var service = ServiceHelper.GetService<ICropTypeService>();
            var request = new CropTypeRequest()
            {
                DataList = cropTypes
            };
            var response = await this.ExecuteAsync<CropTypeResponse>
            (service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.CropTypes == null)
                return null;
            return response.CropTypes;
        }

        /// <summary>
        /// JustLookup asks GetData for the lookup list alone, so only LookupDataList is read from
        /// the response.
        /// </summary>
        public async Task<List<LookupData>> GetLookup()
        {
            var service = ServiceHelper.GetService<ICropTypeService>();
            var request = new CropTypeRequest()
            {
                JustLookup = true
            };

            var response = await this.ExecuteAsync<CropTypeResponse>
                (service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;
            return response.LookupDataList;
        }

        /// <summary>
        /// JustValidationList asks GetData for the name and access validation list alone.
        /// </summary>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            var service = ServiceHelper.GetService<ICropTypeService>();
            var request = new CropTypeRequest()
            {
                JustValidationList = true
            };

            var response = await this.ExecuteAsync<CropTypeResponse>
                (service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.ValidationList == null)
                return null;
            return response.ValidationList;
        }

        /// <summary>
        /// Filled by GetCropTypes. The public setter also lets callers replace it.
        /// </summary>
        public List<DigitalOutputLookupData> DOValves { get; set; }
        public List<LookupData> Users { get; set; }
        #endregion Sal Methods
        /// <summary>
        /// Sends the crop type id with a start and end period to GetCropTypeKc. Only a null
        /// response gives an early null. Otherwise CropTypeKcs is returned as is and may itself be
        /// null.
        /// </summary>
        public async Task<List<Domain.CropTypeKc>> GetKcList(int cropTypeId, DateTime start, DateTime end)
        {
            var service = ServiceHelper.GetService<ICropTypeService>();
            var request = new CropTypeRequest()
            {
                Id = cropTypeId,
                StartPeriod = start,
                EndPeriod = end
            };
            var response = await this.ExecuteAsync<CropTypeResponse>
                (service, s => s.GetCropTypeKc(request));
            Uncompress(response);
            if (response == null)
                return null;
            return response.CropTypeKcs;
        }
        /// <summary>
        /// Same request shape as GetKcList, sent through GetCropTypeDailyDepth. It returns
        /// CropTypeDailyDepths, which may be null.
        /// </summary>
        public async Task<List<Domain.CropTypeDailyDepth>> GetDailyDepthList(int cropTypeId, DateTime start, DateTime end)
        {
            var service = ServiceHelper.GetService<ICropTypeService>();
            var request = new CropTypeRequest()
            {
                Id = cropTypeId,
                StartPeriod = start,
                EndPeriod = end
            };
            var response = await this.ExecuteAsync<CropTypeResponse>
                (service, s => s.GetCropTypeDailyDepth(request));
            Uncompress(response);
            if (response == null)
                return null;
            return response.CropTypeDailyDepths;
        }

        /// <summary>
        /// Same request shape again, sent through GetCropTypeUserFactors. It returns
        /// CropTypeUserFactors, which may be null.
        /// </summary>
        public async Task<List<Domain.CropTypeUserFactor>> GetUserFactorList(int cropTypeId, DateTime start, DateTime end)
        {
            var service = ServiceHelper.GetService<ICropTypeService>();
            var request = new CropTypeRequest()
            {
                Id = cropTypeId,
                StartPeriod = start,
                EndPeriod = end
            };
            var response = await this.ExecuteAsync<CropTypeResponse>
                (service, s => s.GetCropTypeUserFactors(request));
            Uncompress(response);
            if (response == null)
                return null;
            return response.CropTypeUserFactors;
        }
        /// <summary>
        /// Each ZipData key chooses which response property its payload fills. For example, key 2
        /// becomes CropTypes and key 9 becomes Users. A filled key overwrites any value the
        /// property already had. Keys outside 0 to 10 are skipped, and a null response or ZipData
        /// makes this a no-op.
        /// </summary>
        internal static void Uncompress(CropTypeResponse response)
        {
            if (response == null || response.ZipData == null)
                return;
            foreach (int key in response.ZipData.Keys)
            {
                switch (key)
                {
                    case 0:
                        response.CropTypeDailyDepths = response.ZipData[key].Deserialize<List<Domain.CropTypeDailyDepth>>();
                        break;
                    case 1:
                        response.CropTypeKcs = response.ZipData[key].Deserialize<List<Domain.CropTypeKc>>();
                        break;
                    case 2:
                        response.CropTypes = response.ZipData[key].Deserialize<List<Domain.CropType>>();
                        break;
                    case 3:
                        response.CropTypeUserFactors = response.ZipData[key].Deserialize<List<Domain.CropTypeUserFactor>>();
                        break;
                    case 4:
                        response.DOValves = response.ZipData[key].Deserialize<List<DigitalOutputLookupData>>();
                        break;
                    case 5:
                        response.FieldList = response.ZipData[key].Deserialize<List<IntValidationList>>();
                        break;
                    case 6:
                        response.GroupsHeaders = response.ZipData[key].Deserialize<List<GroupHeader>>();
                        break;
                    case 7:
                        response.LookupDataList = response.ZipData[key].Deserialize<List<LookupData>>();
                        break;
                    case 8:
                        // SearchStrings is the one entry deserialized as a dictionary rather than
                        // a list.
                        response.SearchStrings = response.ZipData[key].Deserialize<Dictionary<int, string>>();
                        break;
                    case 9:
                        response.Users = response.ZipData[key].Deserialize<List<LookupData>>();
                        break;
                    case 10:
                        response.ValidationList = response.ZipData[key].Deserialize<List<NameAccessValidationList>>();
                        break;
                }
            }
        }
    }
}
