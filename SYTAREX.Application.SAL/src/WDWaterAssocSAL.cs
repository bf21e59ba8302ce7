/*
 * Wraps calls to the water-association service: each public method gets the service from
 * ServiceHelper, fills a new WDWaterAssocRequest with only the fields that choose what it wants,
 * runs the call through the inherited ExecuteAsync, then passes the response to Uncompress before
 * reading it. Uncompress fills the response's typed properties from its ZipData dictionary, so
 * every check after it sees the data even when the service sent it compressed. Methods return null
 * when the response or the property they read is missing, except IsUserManagerOrTechnitian, which
 * returns false. The two Save overloads throw ArgumentNullException on a null argument. No state
 * is kept between calls, so the methods can be called in any order.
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
    /// The type argument is the same interface each method asks ServiceHelper for, and the class
    /// declares no fields, so calls share nothing.
    /// </summary>
    public class WDWaterAssocSAL : CommonSAL<IWDWaterAssocService>
    {
        #region IWDWaterAssocService Implementation

        /// <summary>
        /// Gets WDWaterAssoc records.
        /// </summary>
        public async Task<List<WDWaterAssoc>> GetWaterAssoc(List<int> filters = null, List<int> sortFields = null)
        {
            // The service is looked up again on every call rather than held in a field, so each
            // method stands alone.
            var service = ServiceHelper.GetService<IWDWaterAssocService>();

            WDWaterAssocRequest request = new WDWaterAssocRequest();

            // Both lists default to null, so a call with no arguments sends a request with neither
            // set, and the service decides what that returns.
            request.Filters = filters;
            request.SortFields = sortFields;

            // The lambda captures the request built above; ExecuteAsync supplies the service
            // instance s and awaits the call.
            var response = await ExecuteAsync(service, s => s.GetData(request));

            // This must run before the checks below: when the data arrives in ZipData,
            // WDWaterAssocs is only filled here, and checking first would return null for a good
            // answer.
            Uncompress(response);

            // Only a missing response or list gives null; an empty list is returned as it came, so
            // an empty result stays distinct from a missing one.
            if (response == null || response.WDWaterAssocs == null)
            {
                return null;
            }

            return response.WDWaterAssocs;
        }

        /// <summary>
        /// Gets WDWaterAssoc record.
        /// </summary>
        /// <param name="waterAssocId">WDWaterAssoc record Id to match.</param>
        public async Task<WDWaterAssoc> Get(int waterAssocId)
        {
            var service = ServiceHelper.GetService<IWDWaterAssocService>();

            WDWaterAssocRequest request = new WDWaterAssocRequest();

            // Only SelectById is set; it steers the same GetData call that the list methods use
            // toward one record.
            request.SelectById = waterAssocId;

            var response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            // Exactly one record is required: zero matches give null, and so do two or more, e.g.
            // a response holding 2 records returns null rather than the first.
            if (response == null || response.WDWaterAssocs == null || response.WDWaterAssocs.Count != 1)
            {
                return null;
            }

            return response.WDWaterAssocs[0];
        }

        /// <summary>
        /// Gets WDWaterAssoc records.
        /// </summary>
        /// <param name="ids">WDWaterAssoc ids list</param>
        public async Task<List<WDWaterAssoc>> Get(List<int> ids)
        {
            var service = ServiceHelper.GetService<IWDWaterAssocService>();

            WDWaterAssocRequest request = new WDWaterAssocRequest();

            // A null ids list is not checked here and is sent as it is.
            request.SelectByIds = ids;

            var response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.WDWaterAssocs == null)
            {
                return null;
            }

            return response.WDWaterAssocs;
        }

        /// <summary>
        /// Gets the validation list.
        /// </summary>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            var service = ServiceHelper.GetService<IWDWaterAssocService>();

            WDWaterAssocRequest request = new WDWaterAssocRequest();
            // This flag makes the answer come back in ValidationList instead of WDWaterAssocs,
            // which is why the check below reads that property.
            request.JustValidationList = true;

            var response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.ValidationList == null)
            {
                return null;
            }

            return response.ValidationList;
        }

        /// <summary>
        /// Determines if a user is a WaterAssocs manager or technician.
        /// </summary>
        /// <param name="userId">User record Id to check.</param>
        public async Task<bool> IsUserManagerOrTechnitian(int userId)
        {
            var service = ServiceHelper.GetService<IWDWaterAssocService>();

            WDWaterAssocRequest request = new WDWaterAssocRequest();

            // The user id goes in SelectById, the same field Get(int) uses for a record id; the
            // IsManagerOrTechnitian call, not GetData, decides how it is read.
            request.SelectById = userId;

            var response = await ExecuteAsync(service, s => s.IsManagerOrTechnitian(request));

            Uncompress(response);

            // A missing response or list gives false, not null, so callers always get a plain
            // bool.
            if (response == null || response.IdsList == null)
            {
                return false;
            }

            // Any returned id counts as yes: IdsList [7] gives true, and an empty list gives
            // false.
            return response.IdsList.Count > 0;
        }


        /// <summary>
        /// Creates or updates WDWaterAssoc record.
        /// </summary>
        /// <param name="ws">WDWaterAssoc record to update or add.</param>
        public async Task<WDWaterAssoc> Save(WDWaterAssoc ws)
        {
            if (ws == null)
            {
                // This is thrown before any service lookup, so nothing is sent for a null record.
                throw new ArgumentNullException("waterAssoc");
            }

            var service = ServiceHelper.GetService<IWDWaterAssocService>();

            WDWaterAssocRequest request = new WDWaterAssocRequest();

            // The single record is wrapped in a one-item list so both Save overloads send the same
            // request shape to Update.
            request.DataList = new List<WDWaterAssoc>() { ws };

            var response = await ExecuteAsync(service, s => s.Update(request));

            Uncompress(response);

            // Any count other than one gives null, so a null result does not show whether Update
            // changed anything.
            if (response == null || response.WDWaterAssocs == null || response.WDWaterAssocs.Count != 1)
            {
                return null;
            }

            return response.WDWaterAssocs[0];
        }

        /// <summary>
        /// Creates or updates WDWaterAssoc records.
        /// </summary>
        /// <param name="waterAssocs">WDWaterAssoc records to update or add.</param>
        public async Task<List<WDWaterAssoc>> Save(List<WDWaterAssoc> waterAssocs)
        {
            // Only a null list is rejected; an empty list still goes to the service.
            if (waterAssocs == null)
            {
                throw new ArgumentNullException("waterAssoc");
            }

            var service = ServiceHelper.GetService<IWDWaterAssocService>();

            WDWaterAssocRequest request = new WDWaterAssocRequest();

            request.DataList = waterAssocs;

            var response = await ExecuteAsync(service, s => s.Update(request));

            Uncompress(response);

            if (response == null || response.WDWaterAssocs == null)
            {
                return null;
            }

            return response.WDWaterAssocs;
        }

        /// <summary>
        /// Gets WDWaterAssoc lookup.
        /// </summary>
        public async Task<List<WDWaterAssocLookupData>> GetLookup(List<int> ids = null)
        {
            var service = ServiceHelper.GetService<IWDWaterAssocService>();

            WDWaterAssocRequest request = new WDWaterAssocRequest();
            // JustLookup switches the answer to LookupDataList; when ids is left at its null
            // default, the selection is up to the service.
            request.JustLookup = true;
            request.SelectByIds = ids;

            var response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.LookupDataList == null)
            {
                return null;
            }

            return response.LookupDataList;
        }

        /// <summary>
        /// Gets WDWaterAssoc lookup.
        /// </summary>
        public async Task<List<WDWaterAssocLookupData>> GetLookup(User user)
        {
            var service = ServiceHelper.GetService<IWDWaterAssocService>();

            WDWaterAssocRequest request = new WDWaterAssocRequest();
            request.JustLookup = true;
            // This overload selects by User instead of by ids; both overloads read the same
            // LookupDataList.
            request.User = user;

            var response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.LookupDataList == null)
            {
                return null;
            }

            return response.LookupDataList;
        }

        /// <summary>
        /// Gets WDWaterAssoc lookup.
        /// </summary>
        public async Task<List<WDWaterAssocLookupData>> GetUsedBy(IccEntityType entityType)
        {
            var service = ServiceHelper.GetService<IWDWaterAssocService>();

            WDWaterAssocRequest request = new WDWaterAssocRequest();

            // No JustLookup flag is set here, yet the result is still read from LookupDataList, so
            // this returns null unless the service fills that list for this selector.
            request.JustUsingByEntityType = entityType;

            var response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.LookupDataList == null)
            {
                return null;
            }

            return response.LookupDataList;
        }         

        public async Task<List<int>> GetUsersId(int wdWaterAssocId)
        {
            var service = ServiceHelper.GetService<IWDWaterAssocService>();

            WDWaterAssocRequest request = new WDWaterAssocRequest();
            // The association id goes in SelectById, and the call is GetWaterAssocUsersData, not
            // GetData.
            request.SelectById = wdWaterAssocId;

            var response = await ExecuteAsync(service, s => s.GetWaterAssocUsersData(request));

            Uncompress(response);

            // The guard checks IdsList, which is the value returned. When
            // IdsList is null the result is null.
            if (response == null || response.IdsList == null)
            {
                return null;
            }

            return response.IdsList;
        }

        public async Task<Dictionary<int, List<int>>> GetUsersIdByWaterAssocs()
        {
            var service = ServiceHelper.GetService<IWDWaterAssocService>();

            // No selector is set; the same service call as GetUsersId then answers through
            // IdsListById, a map from an int key to a list of ids, instead of IdsList.
            WDWaterAssocRequest request = new WDWaterAssocRequest();            

            var response = await ExecuteAsync(service, s => s.GetWaterAssocUsersData(request));

            Uncompress(response);

            if (response == null || response.IdsListById == null)
            {
                return null;
            }

            return response.IdsListById;
        }

        public async Task<Dictionary<int, List<int>>> GetTechniciansIdByWaterAssocs()
        {
            var service = ServiceHelper.GetService<IWDWaterAssocService>();

            WDWaterAssocRequest request = new WDWaterAssocRequest();

            // The request is as empty as in GetUsersIdByWaterAssocs but goes to the technicians
            // call, and the result has the same map shape.
            var response = await ExecuteAsync(service, s => s.GetWaterAssocTechniciansData(request));

            Uncompress(response);

            if (response == null || response.IdsListById == null)
            {
                return null;
            }

            return response.IdsListById;
        }

        /// <summary>
        /// Changes the response in place, turning each compressed payload in ZipData into its typed
        /// property; the keys are WDWaterAssocResponseDataIds values cast to int. With no ZipData
        /// it returns at once and leaves the properties as the service set them.
        /// </summary>
        internal static void Uncompress(WDWaterAssocResponse response)
        {
            if (response == null || response.ZipData == null)
            {
                return;
            }

            // Each key present fills one property and overwrites any value it had; e.g. keys for
            // WDWaterAssocs and IdsList fill those two and leave the rest untouched.
            foreach (int key in response.ZipData.Keys)
            {
                switch (key)
                {
                    case (int)WDWaterAssocResponseDataIds.WDWaterAssocs:
                        response.WDWaterAssocs = Utilities.Deserialize<List<WDWaterAssoc>>(response.ZipData[key]);
                        break;
                    case (int)WDWaterAssocResponseDataIds.FieldList:
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[key]);
                        break;
                    case (int)WDWaterAssocResponseDataIds.LookupDataList:
                        response.LookupDataList = Utilities.Deserialize<List<WDWaterAssocLookupData>>(response.ZipData[key]);
                        break;
                    case (int)WDWaterAssocResponseDataIds.ValidationDataList:
                        response.ValidationList = Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[key]);
                        break;
                    case (int)WDWaterAssocResponseDataIds.SearchStrings:
                        response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[key]);
                        break;
                    case (int)WDWaterAssocResponseDataIds.IdsList:
                        response.IdsList = Utilities.Deserialize<List<int>>(response.ZipData[key]);
                        break;
                    case (int)WDWaterAssocResponseDataIds.IdsListById:
                        response.IdsListById = Utilities.Deserialize<Dictionary<int, List<int>>>(response.ZipData[key]);
                        break;
                    // A key with no matching case is skipped without error, so an unknown payload
                    // leaves the response as it was.
                    default:
                        break;
                }
            }
        }
        #endregion
    }
}
