/*
 * Wraps calls to the water-association user service, with the same steps in every public method:
 * get the service from ServiceHelper, fill a new WDWaterAssocUserRequest with the fields that
 * choose what is wanted, run it through the inherited ExecuteAsync, then call Uncompress before
 * reading any property. Uncompress turns the ZipData payloads into typed properties, so the null
 * checks see data that arrived compressed. Reads give null when the response or the property they
 * need is missing, and the Save overloads throw ArgumentNullException on a null argument.
 * Selection by association goes through SelectByWDWaterAssocId, while SelectById picks a single
 * user-link record.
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
    /// The class keeps no fields, so each call builds its own request and response and the methods
    /// can run in any order.
    /// </summary>
    public class WDWaterAssocUserSAL:CommonSAL<IWDWaterAssocUserService>
    {
        #region IWDWaterAssocUserService Implementation

        /// <summary>
        /// Gets WDWaterAssocUser records.
        /// </summary>
        public async Task<List<WDWaterAssocUser>> GetWaterAssocUser(List<int> filters = null, List<int> sortFields = null)
        {
            // The service is fetched on every call rather than held in a field.
            var service = ServiceHelper.GetService<IWDWaterAssocUserService>();

            WDWaterAssocUserRequest request = new WDWaterAssocUserRequest();

            // Both default to null, so a call without arguments sends neither list, and the
            // service decides what comes back.
            request.Filters = filters;
            request.SortFields = sortFields;

            var response = await ExecuteAsync(service, s => s.GetData(request));

            // This runs before the null check so that WDWaterAssocUsers is filled from ZipData
            // when the data came compressed.
            Uncompress(response);

            if (response == null || response.WDWaterAssocUsers == null)
            {
                return null;
            }

            return response.WDWaterAssocUsers;
        }

        /// <summary>
        /// Gets WDWaterAssocUser record.
        /// </summary>
        /// <param name="id">WDWaterAssocUser record Id to match.</param>
        public async Task<WDWaterAssocUser> Get(int id)
        {
            var service = ServiceHelper.GetService<IWDWaterAssocUserService>();

            WDWaterAssocUserRequest request = new WDWaterAssocUserRequest();

            request.SelectById = id;

            var response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            // Exactly one record is needed: zero matches or two or more both give null, e.g. 2
            // returned records yield null, not the first.
            if (response == null || response.WDWaterAssocUsers == null || response.WDWaterAssocUsers.Count != 1)
            {
                return null;
            }

            return response.WDWaterAssocUsers[0];
        }

        public async Task<List<WDWaterAssocUser>> GetByWaterAssocId(int waterAssocUserId)
        {
            var service = ServiceHelper.GetService<IWDWaterAssocUserService>();

            WDWaterAssocUserRequest request = new WDWaterAssocUserRequest();

            // The argument fills SelectByWDWaterAssocId, not SelectById, so the records are chosen
            // by association rather than by their own id.
            request.SelectByWDWaterAssocId = waterAssocUserId;

            var response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.WDWaterAssocUsers == null)
            {
                return null;
            }

            return response.WDWaterAssocUsers;
        }

        /// <summary>
        /// Gets WDWaterAssocUser records.
        /// </summary>
        /// <param name="ids">WDWaterAssocUser ids list</param>
        public async Task<List<WDWaterAssocUser>> Get(List<int> ids)
        {
            var service = ServiceHelper.GetService<IWDWaterAssocUserService>();

            WDWaterAssocUserRequest request = new WDWaterAssocUserRequest();

            // A null ids list is not checked and is sent as it is.
            request.SelectByIds = ids;

            var response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            if (response == null || response.WDWaterAssocUsers == null)
            {
                return null;
            }

            return response.WDWaterAssocUsers;
        }

        /// <summary>
        /// Gets the validation list.
        /// </summary>
        /// <param name="waterAssocId">WDWaterAssoc record Id to match.</param>
        public async Task<List<NameAccessValidationList>> GetValidationList(int waterAssocId)
        {
            var service = ServiceHelper.GetService<IWDWaterAssocUserService>();

            WDWaterAssocUserRequest request = new WDWaterAssocUserRequest();

            request.SelectByWDWaterAssocId = waterAssocId;
            // Together with the association selector, this flag makes the service answer in
            // ValidationList for that one association.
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
        /// Creates or updates WDWaterAssocUser record.
        /// </summary>
        /// <param name="ws">WDWaterAssocUser record to update or add.</param>
        public async Task<WDWaterAssocUser> Save(WDWaterAssocUser ws)
        {
            if (ws == null)
            {
                // This is thrown before any service lookup, so a null record never reaches Update.
                throw new ArgumentNullException("waterAssoc");
            }

            var service = ServiceHelper.GetService<IWDWaterAssocUserService>();

            WDWaterAssocUserRequest request = new WDWaterAssocUserRequest();

            // The single record goes in a one-item list so both Save overloads send the same
            // request shape.
            request.DataList = new List<WDWaterAssocUser>() { ws };

            var response = await ExecuteAsync(service, s => s.Update(request));

            Uncompress(response);

            // Any count other than one gives null, so null does not tell whether the update
            // happened.
            if (response == null || response.WDWaterAssocUsers == null || response.WDWaterAssocUsers.Count != 1)
            {
                return null;
            }

            return response.WDWaterAssocUsers[0];
        }

        /// <summary>
        /// Creates or updates WDWaterAssocUser records.
        /// </summary>
        /// <param name="waterAssocUsers">WDWaterAssocUser records to update or add.</param>
        public async Task<List<WDWaterAssocUser>> Save(List<WDWaterAssocUser> waterAssocUsers)
        {
            if (waterAssocUsers == null)
            {
                // Only a null list is rejected; an empty list is still sent to Update.
                throw new ArgumentNullException("waterAssocUser");
            }

            var service = ServiceHelper.GetService<IWDWaterAssocUserService>();

            WDWaterAssocUserRequest request = new WDWaterAssocUserRequest();

            request.DataList = waterAssocUsers;

            var response = await ExecuteAsync(service, s => s.Update(request));

            Uncompress(response);

            if (response == null || response.WDWaterAssocUsers == null)
            {
                return null;
            }

            return response.WDWaterAssocUsers;
        }

        /// <summary>
        /// Gets users lookup.
        /// </summary>
        public async Task<List<LookupData>> GetLookup()
        {
            var service = ServiceHelper.GetService<IWDWaterAssocUserService>();

            WDWaterAssocUserRequest request = new WDWaterAssocUserRequest();
            // JustLookup is set with no selector; the answer is plain LookupData, not the
            // WDWaterAssocLookupData the association class returns.
            request.JustLookup = true;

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
            var service = ServiceHelper.GetService<IWDWaterAssocUserService>();

            WDWaterAssocUserRequest request = new WDWaterAssocUserRequest();
            // This class sends the association id in SelectByWDWaterAssocId, while the association
            // class's GetUsersId puts it in SelectById for a call of the same name.
            request.SelectByWDWaterAssocId = wdWaterAssocId;

            var response = await ExecuteAsync(service, s => s.GetWaterAssocUsersData(request));

            Uncompress(response);

            // The guard checks IdsList, which is also the value returned. When IdsList is null
            // the result is null.
            if (response == null || response.IdsList == null)
            {
                return null;
            }

            return response.IdsList;
        }

        public async Task<Dictionary<int, List<int>>> GetUsersIdByWaterAssocs()
        {
            var service = ServiceHelper.GetService<IWDWaterAssocUserService>();

            // No selector is set; the result is read from IdsListById, a map from an int key to a
            // list of ids, instead of IdsList.
            WDWaterAssocUserRequest request = new WDWaterAssocUserRequest();

            var response = await ExecuteAsync(service, s => s.GetWaterAssocUsersData(request));

            Uncompress(response);

            if (response == null || response.IdsListById == null)
            {
                return null;
            }

            return response.IdsListById;
        }

        /// <summary>
        /// Fills the response's typed properties in place from the ZipData payloads, keyed by
        /// WDWaterAssocUserResponseDataIds values cast to int; with no ZipData it returns at once
        /// and leaves the properties unchanged.
        /// </summary>
        internal static void Uncompress(WDWaterAssocUserResponse response)
        {
            if (response == null || response.ZipData == null)
            {
                return;
            }

            // Each key present overwrites one property, e.g. keys for the user records and IdsList
            // fill those two and leave the rest as they were.
            foreach (int key in response.ZipData.Keys)
            {
                switch (key)
                {
                    // The enum member is named WDWaterAssocs but fills WDWaterAssocUsers; every
                    // reader in this class depends on that pairing.
                    case (int)WDWaterAssocUserResponseDataIds.WDWaterAssocs:
                        response.WDWaterAssocUsers = Utilities.Deserialize<List<WDWaterAssocUser>>(response.ZipData[key]);
                        break;
                    case (int)WDWaterAssocUserResponseDataIds.FieldList:
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[key]);
                        break;
                    case (int)WDWaterAssocUserResponseDataIds.LookupDataList:
                        // This is deserialized as List<LookupData>, the type GetLookup returns.
                        response.LookupDataList = Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                        break;
                    case (int)WDWaterAssocUserResponseDataIds.ValidationDataList:
                        response.ValidationList = Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[key]);
                        break;
                    case (int)WDWaterAssocUserResponseDataIds.SearchStrings:
                        response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[key]);
                        break;
                    case (int)WDWaterAssocUserResponseDataIds.IdsList:
                        response.IdsList = Utilities.Deserialize<List<int>>(response.ZipData[key]);
                        break;
                    case (int)WDWaterAssocUserResponseDataIds.IdsListById:
                        response.IdsListById = Utilities.Deserialize<Dictionary<int, List<int>>>(response.ZipData[key]);
                        break;
                    // A key with no matching case is skipped without error.
                    default:
                        break;
                }
            }
        }
        #endregion
    }
}
