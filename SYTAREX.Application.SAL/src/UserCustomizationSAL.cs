/*
 * Wraps calls to the user customization service: reads by user and view, by one id or a list of
 * ids, and saves one or many items. Each method gets a service from ServiceHelper, fills one
 * selector (or DataList) on a new UserCustomizationRequest, awaits ExecuteAsync, and then runs
 * Uncompress on the response before reading UserCustomizations. Uncompress fills the response's
 * lists from the ZipData entries, so reading the list before it runs can miss data that came back
 * only in compressed form. Results are returned as they are, and a null response gives null.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using IRRinetServer.Interfaces;

namespace SYTAREX.Application
{
    public class UserCustomizationSAL : CommonSAL<IUserCustomizationService>
    {
        /// <summary>
        /// Differs from GetUserCustomizationsAsync only in which service call it makes: GetData
        /// here, GetUserCustomizationAsync there.
        /// </summary>
        public async Task<List<UserCustomization>> GetUserCustomizations(int userId, string viewId)
        {
            IUserCustomizationService service = ServiceHelper.GetService<IUserCustomizationService>(false);

            UserCustomizationRequest request = new UserCustomizationRequest();
            request.SelectUserId = userId;
            request.SelectView = viewId;

            UserCustomizationResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));

            // Must come before the return, because the list may exist only as a ZipData entry
            // until it is deserialized.
            Uncompress(response);

            return response?.UserCustomizations;
        }

        public async Task<List<UserCustomization>> GetUserCustomizationsAsync(int userId, string viewId)
        {
            IUserCustomizationService service = ServiceHelper.GetService<IUserCustomizationService>(false);

            UserCustomizationRequest request = new UserCustomizationRequest();
            request.SelectUserId = userId;
            request.SelectView = viewId;

            UserCustomizationResponse response = null;
            response = await ExecuteAsync(service, s => s.GetUserCustomizationAsync(request));

            Uncompress(response);

            return response?.UserCustomizations;
        }

        public async Task<UserCustomization> Get(int id)
        {
            IUserCustomizationService service = ServiceHelper.GetService<IUserCustomizationService>(false);

            UserCustomizationRequest request = new UserCustomizationRequest();
            request.SelectById = id;

            UserCustomizationResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            // Anything other than exactly one match gives null: zero items, or two items for the
            // same id, both return null rather than the first item.
            if (response?.UserCustomizations == null || response.UserCustomizations.Count != 1)
            {
                return null;
            }

            return response.UserCustomizations[0];
        }

        public async Task<List<UserCustomization>> Get(List<int> ids)
        {
            IUserCustomizationService service = ServiceHelper.GetService<IUserCustomizationService>(false);

            UserCustomizationRequest request = new UserCustomizationRequest();
            request.SelectByIds = ids;

            UserCustomizationResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            return response?.UserCustomizations;
        }

        /// <summary>
        /// A null argument throws before any service call is made; otherwise the item is sent as a
        /// one-element DataList to Update.
        /// </summary>
        public async Task<UserCustomization> Save(UserCustomization uc)
        {
            if (uc == null)
            {
                throw new ArgumentNullException("uc");
            }

            IUserCustomizationService service = ServiceHelper.GetService<IUserCustomizationService>(false);

            UserCustomizationRequest request = new UserCustomizationRequest();
            request.DataList = new List<UserCustomization>() { uc };

            UserCustomizationResponse response = null;
            response = await ExecuteAsync(service, s => s.Update(request));

            Uncompress(response);

            // As in Get(int), only a single returned item counts as success, so an empty or longer
            // list gives null.
            if (response == null || response.UserCustomizations == null || response.UserCustomizations.Count != 1)
            {
                return null;
            }

            return response.UserCustomizations[0];
        }
        public Task<List<UserCustomization>> Save(List<UserCustomization> ucs)
        {
            return Save(ucs, false);
        }

        /// <summary>
        /// A null list throws, but an empty list is still sent to Update. The caller's list object
        /// itself becomes DataList.
        /// </summary>
        private async Task<List<UserCustomization>> Save(List<UserCustomization> ucs, bool fromField)
        {
            if (ucs == null)
            {
                throw new ArgumentNullException("ucs");
            }

            IUserCustomizationService service = ServiceHelper.GetService<IUserCustomizationService>(false);

            UserCustomizationRequest request = new UserCustomizationRequest();
            request.DataList = ucs;

            UserCustomizationResponse response = null;
            response = await ExecuteAsync(service, s => s.Update(request));

            Uncompress(response);

            return response?.UserCustomizations;
        }

        /// <summary>
        /// Uncompress is static and internal so other code in this assembly can unpack a response
        /// of this type. Keys other than 0 and 1 are ignored. A missing key leaves that property as
        /// it was.
        /// </summary>
        internal static void Uncompress(UserCustomizationResponse response)
        {
            if (response == null || response.ZipData == null)
            {
                return;
            }

            foreach (int key in response.ZipData.Keys)
            {
                switch (key)
                {
                    // lookup data
                    case 0:
                        response.LookupDataList = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[key]);
                        break;

                    // user customizations
                    case 1:
                        // Replaces any UserCustomizations already set on the response, so the
                        // zipped copy wins when both are present.
                        response.UserCustomizations = Utilities.Deserialize<List<UserCustomization>>(response.ZipData[key]);
                        break;
                }
            }
        }
    }
}
