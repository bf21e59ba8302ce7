/*
 * Wraps the water type service for the application layer. Each public method resolves an
 * IWDWaterTypeService and builds one WDWaterTypeRequest. It sends the request to GetData or Update
 * through the inherited ExecuteAsync and unpacks the reply with Uncompress before reading it.
 * Several reads narrow the results to one water association through SelectByWaterAssocId, and the
 * lookup request can also ask for a current price. Nothing is kept between calls, and absent
 * results come back as null.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using IRRinetServer.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SYTAREX.Application
{
    public class WDWaterTypeSAL : CommonSAL<IWDWaterTypeService>
    {
        /// <summary>
        /// Combines the association id with optional filters and sort fields in one request,
        /// passing null filters or sort fields through as null. Returns null when the reply or its
        /// list is missing.
        /// </summary>
        public async Task<List<WDWaterType>> GetWaterType(int waterAssocId, List<int> filters = null, List<int> sortFields = null)
        {
            var wSAL = ServiceHelper.GetService<IWDWaterTypeService>(false);
            var request = new WDWaterTypeRequest();
            request.Filters = filters;
            request.SelectByWaterAssocId = waterAssocId;
            request.SortFields = sortFields;
            WDWaterTypeResponse response = null;
            response = await ExecuteAsync<WDWaterTypeResponse>(wSAL, s => s.GetData(request));
            // Must come before the null check, since WDWaterTypes may only be set once ZipData has
            // been unpacked here.
            Uncompress(response);
            if (response == null || response.WDWaterTypes == null)
                return null;

            return response.WDWaterTypes;
        }

        /// <summary>
        /// Requires exactly one water type in the reply; zero or several give null.
        /// </summary>
        public async Task<WDWaterType> Get(int waterTypeId)
        {
            var wSAL = ServiceHelper.GetService<IWDWaterTypeService>(false);
            var request = new WDWaterTypeRequest();
            request.SelectById = waterTypeId;
            WDWaterTypeResponse response = null;
            response = await ExecuteAsync<WDWaterTypeResponse>(wSAL, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.WDWaterTypes == null || response.WDWaterTypes.Count != 1)
                return null;

            return response.WDWaterTypes[0];
        }

        /// <summary>
        /// Unlike GetLookup, an empty lookup list is also turned into null: a reply with Count 0
        /// fails the Count &lt; 1 test. Callers must therefore read null as "no entries" as well as
        /// "no reply".
        /// </summary>
        public async Task<List<LookupData>> GetLookupDataByWaterAssoc(int waterAssocId)
        {
            var wSAL = ServiceHelper.GetService<IWDWaterTypeService>(false);
            var request = new WDWaterTypeRequest();
            request.SelectByWaterAssocId = waterAssocId;
            request.JustLookup = true;
            WDWaterTypeResponse response = null;
            response = await ExecuteAsync<WDWaterTypeResponse>(wSAL, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null || response.LookupDataList.Count < 1)
                return null;

            return response.LookupDataList;
        }

        /// <summary>
        /// Returns the reply list as is, with no check against the requested ids.
        /// </summary>
        public async Task<List<WDWaterType>> Get(List<int> ids)
        {
            var wSAL = ServiceHelper.GetService<IWDWaterTypeService>(false);
            var request = new WDWaterTypeRequest();
            request.SelectByIds = ids;
            WDWaterTypeResponse response = null;
            response = await ExecuteAsync<WDWaterTypeResponse>(wSAL, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.WDWaterTypes == null)
                return null;

            return response.WDWaterTypes;
        }

        /// <summary>
        /// Sends the same request as GetWaterType, but with only the association id set and no
        /// filters or sort fields.
        /// </summary>
        public async Task<List<WDWaterType>> GetByWaterAssoc(int waterAssocId)
        {
            var wSAL = ServiceHelper.GetService<IWDWaterTypeService>(false);
            var request = new WDWaterTypeRequest();
            request.SelectByWaterAssocId = waterAssocId;
            WDWaterTypeResponse response = null;
            response = await ExecuteAsync<WDWaterTypeResponse>(wSAL, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.WDWaterTypes == null)
                return null;

            return response.WDWaterTypes;
        }

        /// <summary>
        /// Only ValidationList is read from the reply; any other lists in it are ignored.
        /// </summary>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            var wSAL = ServiceHelper.GetService<IWDWaterTypeService>(false);
            var request = new WDWaterTypeRequest();
            request.JustValidationList = true;
            WDWaterTypeResponse response = null;
            response = await ExecuteAsync<WDWaterTypeResponse>(wSAL, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.ValidationList == null)
                return null;

            return response.ValidationList;
        }

        /// <summary>
        /// A null argument throws before the service is resolved. Otherwise the item goes to Update
        /// as a one-item DataList, and the saved item is returned only when the reply holds exactly
        /// one.
        /// </summary>
        public async Task<WDWaterType> Save(WDWaterType ws)
        {
            if (ws == null)
                throw new ArgumentNullException("waterType");
            var wSAL = ServiceHelper.GetService<IWDWaterTypeService>(false);
            var request = new WDWaterTypeRequest();
            request.DataList = new List<WDWaterType> { ws };
            WDWaterTypeResponse response = null;
            response = await ExecuteAsync<WDWaterTypeResponse>(wSAL, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.WDWaterTypes == null || response.WDWaterTypes.Count != 1)
                return null;

            return response.WDWaterTypes[0];
        }

        /// <summary>
        /// The full list goes in one Update call, and the reply list is returned as is, or null
        /// when absent.
        /// </summary>
        public async Task<List<WDWaterType>> Save(List<WDWaterType> waterTypes)
        {
            if (waterTypes == null)
                throw new ArgumentNullException("waterType");
            var wSAL = ServiceHelper.GetService<IWDWaterTypeService>(false);
            var request = new WDWaterTypeRequest();
            request.DataList = waterTypes;
            WDWaterTypeResponse response = null;
            response = await ExecuteAsync<WDWaterTypeResponse>(wSAL, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.WDWaterTypes == null)
                return null;

            return response.WDWaterTypes;
        }

        /// <summary>
        /// includeLastPrice sets IncludeCurrentPrice on the lookup request, so the default sends
        /// false. Unlike GetLookupDataByWaterAssoc, an empty list is returned as empty, not null.
        /// </summary>
        public async Task<List<LookupData>> GetLookup(bool includeLastPrice = false)
        {
            var wSAL = ServiceHelper.GetService<IWDWaterTypeService>(false);
            var request = new WDWaterTypeRequest();
            request.JustLookup = true;
            request.IncludeCurrentPrice = includeLastPrice;
            WDWaterTypeResponse response = null;
            response = await ExecuteAsync<WDWaterTypeResponse>(wSAL, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;

            return response.LookupDataList;
        }

        /// <summary>
        /// Copies each ZipData entry into the typed property named by its eZipDataIndexes key,
        /// deserializing it with Utilities.Deserialize. Unknown keys are ignored, and a null
        /// response or null ZipData changes nothing.
        /// </summary>
        internal static void Uncompress(WDWaterTypeResponse response)
        {
            if (response == null || response.ZipData == null)
                return;

            foreach (var key in response.ZipData.Keys)
            {
                switch (key)
                {
                    case (int)WDWaterTypeResponse.eZipDataIndexes.WDWaterTypes:
                        response.WDWaterTypes = Utilities.Deserialize<List<WDWaterType>>(response.ZipData[key]);
                        break;
                    case (int)WDWaterTypeResponse.eZipDataIndexes.FieldList:
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[key]);
                        break;
                    case (int)WDWaterTypeResponse.eZipDataIndexes.LookupDataList:
                        response.LookupDataList = Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                        break;
                    // SearchStrings is unpacked as a dictionary from int keys to strings, not as a
                    // list like the other entries.
                    case (int)WDWaterTypeResponse.eZipDataIndexes.SearchStrings:
                        response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[key]);
                        break;
                    case (int)WDWaterTypeResponse.eZipDataIndexes.ValidationList:
                        response.ValidationList = Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[key]);
                        break;
                }
            }
        }
    }
}
