/*
 * Client-side access to user balance factors. Each public method fills a UserBalanceFactorRequest,
 * makes one IUserBalanceFactorService call (GetData, Update or GetDailyFactors) through the
 * inherited ExecuteAsync, and then unpacks the response. A response may carry its lists packed in
 * ZipData under small integer keys, so every method passes it to Uncompress before reading any
 * field. A missing response or field comes back as null rather than an exception, and single-item
 * methods also require exactly one result.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SYTAREX.Application
{
    public class UserBalanceFactorSAL : CommonSAL<IUserBalanceFactorService>
    {
        /// <summary>
        /// Get a list of user balance factors
        /// </summary>
        /// <param name="filters">filters</param>
        /// <param name="sortFields">sorting fields</param>
        /// <returns>list of user balance factors</returns>
        public async Task<List<UserBalanceFactor>> GetUserBalanceFactors(List<int> filters = null,
                                                                        List<int> sortFields = null)
        {
            IUserBalanceFactorService service = ServiceHelper.GetService<IUserBalanceFactorService>();
            UserBalanceFactorRequest request = new UserBalanceFactorRequest();
            // Both lists default to null and are forwarded unchanged, so the service decides what
            // null filters or sort fields mean.
            request.Filters = filters;
            request.SortFields = sortFields;

            UserBalanceFactorResponse processedResponse = null;

            processedResponse = await ExecuteAsync(service, s => s.GetData(request));
            // Uncompress runs before the null check so that UserBalanceFactors sent only inside
            // ZipData (key 5) is filled in; Uncompress itself accepts a null response.
            Uncompress(processedResponse);

            if (processedResponse == null || processedResponse.UserBalanceFactors == null)
                return null;

            return processedResponse.UserBalanceFactors;
        }

        /// <summary>
        /// Get a user balance factor based on its id.
        /// </summary>
        /// <param name="userBalanceFactorId">the id of the user balance factor</param>
        /// <returns>the user balance factor object</returns>
        public async Task<UserBalanceFactor> Get(int userBalanceFactorId)
        {
            IUserBalanceFactorService service = ServiceHelper.GetService<IUserBalanceFactorService>();
            UserBalanceFactorRequest userBalanceFactorRequest = new UserBalanceFactorRequest();
            // Only Id is set, so GetData is asked for the single record with that id.
            userBalanceFactorRequest.Id = userBalanceFactorId;
            UserBalanceFactorResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(userBalanceFactorRequest));
            Uncompress(response);
            // Anything other than exactly one record counts as not found: an empty list and a
            // result with two matches both return null.
            if (response == null || response.UserBalanceFactors == null || response.UserBalanceFactors.Count != 1)
                return null; 
            return response.UserBalanceFactors[0];
        }

        /// <summary>
        /// Save User Balance Factor to the data store
        /// </summary>
        /// <param name="userBalanceFactor">user balance factor object</param>
        /// <returns>new version of saved user balance factor</returns>
        public async Task<UserBalanceFactor> Save(UserBalanceFactor userBalanceFactor)
        {
            // A null argument fails here, before any service is resolved or called.
            if (userBalanceFactor == null)
                throw new ArgumentNullException("userBalanceFactor");

            IUserBalanceFactorService service = ServiceHelper.GetService<IUserBalanceFactorService>();
            UserBalanceFactorRequest serviceRequest = new UserBalanceFactorRequest();

            // The single item is wrapped in a one-element list so it goes through the same Update
            // call as the batch overload.
            serviceRequest.DataList = new List<UserBalanceFactor>() { userBalanceFactor };

            UserBalanceFactorResponse serviceResult = null;
            serviceResult = await ExecuteAsync(service, s => s.Update(serviceRequest));

            Uncompress(serviceResult);

            // The caller gets back the copy returned by Update, not the object passed in; zero or
            // several returned records yield null.
            if (serviceResult == null || serviceResult.UserBalanceFactors == null || serviceResult.UserBalanceFactors.Count != 1)
                return null;

            return serviceResult.UserBalanceFactors[0];

        }

        /// <summary>
        /// Save User Balance Factors to the data store
        /// </summary>
        /// <param name="userBalanceFactors"></param>
        /// <returns>new version of saved user balance factor</returns>
        public async Task<List<UserBalanceFactor>> Save(List<UserBalanceFactor> userBalanceFactors)
        {
            if (userBalanceFactors == null)
                throw new ArgumentNullException("userBalanceFactors");

            IUserBalanceFactorService service = ServiceHelper.GetService<IUserBalanceFactorService>();
            UserBalanceFactorRequest serviceRequest = new UserBalanceFactorRequest();

            // The caller's list is sent as it is; an empty list is not rejected here and still
            // goes to Update.
            serviceRequest.DataList = userBalanceFactors;

            UserBalanceFactorResponse serviceResult = null;
            serviceResult = await ExecuteAsync(service, s => s.Update(serviceRequest));

            Uncompress(serviceResult);

            // Unlike the single-item overload, there is no count check, so the returned list may
            // differ in length from the input.
            if (serviceResult == null || serviceResult.UserBalanceFactors == null)
                return null;

            return serviceResult.UserBalanceFactors;

        }


        /// <summary>
        /// Get a list of data for lookup control
        /// </summary>
        /// <returns></returns>
        public async Task<List<LookupData>> GetLookup()
        {
            IUserBalanceFactorService service = ServiceHelper.GetService<IUserBalanceFactorService>();
            UserBalanceFactorRequest request = new UserBalanceFactorRequest();
            // JustLookup selects the lookup form of GetData; the answer is read from
            // LookupDataList, which Uncompress may fill from key 3.
            request.JustLookup = true;

            UserBalanceFactorResponse processedResponse = null;

            processedResponse = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(processedResponse);

            if (processedResponse == null || processedResponse.LookupDataList == null)
                return null;
            return processedResponse.LookupDataList;
        }

        /// <summary>
        /// Get Validation List as necessary
        /// </summary>
        /// <returns></returns>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            IUserBalanceFactorService service = ServiceHelper.GetService<IUserBalanceFactorService>();
            UserBalanceFactorRequest request = new UserBalanceFactorRequest();
            // JustValidationList selects the validation form of GetData; the answer is read from
            // ValidationList, which Uncompress may fill from key 7.
            request.JustValidationList = true;

            UserBalanceFactorResponse processedResponse = null;

            processedResponse = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(processedResponse);

            if (processedResponse == null || processedResponse.ValidationList == null)
                return null;

            return processedResponse.ValidationList;
        }

       
        /// <summary>
        /// Users lookup
        /// </summary>
        public List<LookupData> Users { get; set; }

        /// <summary>
        /// Get a list of user balance factors values
        /// </summary>
        /// <param name="userBalanceFactorId">user balance factor id</param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns>list of user balance factors values</returns>
        public async Task<List<UserBalanceFactorValue>> GetValuesList(int userBalanceFactorId, DateTime start, DateTime end)
        {
            IUserBalanceFactorService service = ServiceHelper.GetService<IUserBalanceFactorService>();
            UserBalanceFactorRequest request = new UserBalanceFactorRequest();
            // Id with StartPeriod and EndPeriod goes to GetDailyFactors, a different call from
            // GetData; the dates are not checked here, for example that start comes before end.
            request.Id = userBalanceFactorId;
            request.StartPeriod = start;
            request.EndPeriod = end;
                
            UserBalanceFactorResponse processedResponse = null;

            processedResponse = await ExecuteAsync(service, s => s.GetDailyFactors(request));
            Uncompress(processedResponse);    

            // Only a null response is filtered; if DailyFactors is neither set directly nor
            // unpacked from key 0, the method still returns null through that property.
            if (processedResponse == null)
                return null;
            return processedResponse.DailyFactors;
        }

        /// <summary>
        /// Replaces response fields with data unpacked from ZipData, where each integer key selects
        /// one field and its type; for example, key 5 becomes the UserBalanceFactors list and key 7
        /// the ValidationList. Keys outside 0 to 7 fall through the switch and are skipped. A key
        /// that is present overwrites any value the field already had. A null response or null
        /// ZipData does nothing, which lets callers run this before their own null checks.
        /// </summary>
        internal static void Uncompress(UserBalanceFactorResponse response)
        {
            if (response == null || response.ZipData == null)
                return;

            // Key order does not matter, because each key writes a different field.
            foreach (int kg in response.ZipData.Keys)
            {
                switch (kg)
                {
                    case 0:
                        response.DailyFactors = Utilities.Deserialize<List<UserBalanceFactorValue>>(response.ZipData[kg]);
                        break;

                    case 1:
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[kg]);
                        break;

                    case 2:
                        response.GroupsHeaders = Utilities.Deserialize<List<GroupHeader>>(response.ZipData[kg]);
                        break;

                    case 3:
                        response.LookupDataList = Utilities.Deserialize<List<LookupData>>(response.ZipData[kg]);
                        break;

                    case 4:
                        // SearchStrings is the only entry unpacked as a dictionary from int to
                        // string rather than as a list.
                        response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[kg]);
                        break;

                    case 5:
                        response.UserBalanceFactors = Utilities.Deserialize<List<UserBalanceFactor>>(response.ZipData[kg]);
                        break;

                    case 6:
                        // Only the response object's Users field is filled here; the Users
                        // property of this class is not set from it.
                        response.Users = Utilities.Deserialize<List<LookupData>>(response.ZipData[kg]);
                        break;

                    case 7:
                        response.ValidationList = Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[kg]);
                        break;
                }
            }
        }
    }
}
