/*
 * Fetches and saves CommProfile records through ICommProfileService. Each public method gets a
 * service from ServiceHelper, builds a new CommProfileRequest with one field or flag set, and
 * sends it through the inherited ExecuteAsync. It then passes the response to Uncompress, which
 * fills the response lists from ZipData before any of them are read. Methods return null instead
 * of throwing when the response or the list they need is missing, and no state is kept between
 * calls.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Helper;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Application
{
    public class CommProfileSAL : CommonSAL<ICommProfileService>
    {
        /// <summary>
        /// Asks for one profile by Id and returns it only if exactly one comes back; zero or two
        /// results both give null.
        /// </summary>
        public async Task<CommProfile> Get(int commProfileId)
        {
            var service = ServiceHelper.GetService<ICommProfileService>(false);
            var request = new CommProfileRequest();
            request.Id = commProfileId;

            CommProfileResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            // Uncompress has to run before this check, because the profiles may only be present
            // inside ZipData until it has been unpacked.
            if (response == null || response.commProfiles == null || response.commProfiles.Count != 1)
                return null;
            else
                return response.commProfiles[0];
        }

        /// <summary>
        /// The filters and sortFields lists go into the request unchanged, null included. The
        /// returned list may be empty, and null means the response or its list was absent.
        /// </summary>
        public async Task<List<CommProfile>> GetAll(List<int> filters = null, List<int> sortFields = null)
        {
            var service = ServiceHelper.GetService<ICommProfileService>(false);
            var request = new CommProfileRequest();
            request.Filters = filters;
            request.SortFields = sortFields;

            CommProfileResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.commProfiles == null)
                return null;
            else
                return response.commProfiles;
        }

        /// <summary>
        /// Sets only the AutoInsert flag on an otherwise empty request, so the server side alone
        /// decides which profiles come back.
        /// </summary>
        public async Task<List<CommProfile>> GetAutoInsert()
        {
            var service = ServiceHelper.GetService<ICommProfileService>(false);
            var request = new CommProfileRequest();
            request.AutoInsert = true;

            CommProfileResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.commProfiles == null)
                return null;
            else
                return response.commProfiles;
        }

        /// <summary>
        /// With JustLookup set, the answer is read from commProfileLookupList, not from
        /// commProfiles.
        /// </summary>
        public async Task<List<LookupData>> GetLookup()
        {
            var service = ServiceHelper.GetService<ICommProfileService>(false);
            var request = new CommProfileRequest();
            request.JustLookup = true;

            CommProfileResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.commProfileLookupList == null)
                return null;
            else
                return response.commProfileLookupList;
        }

        /// <summary>
        /// With JustValidationList set, the result comes from ValidationList, which may have been
        /// unpacked from ZipData.
        /// </summary>
        public async Task<List<NameValidationList>> GetValidationList()
        {
            var service = ServiceHelper.GetService<ICommProfileService>(false);
            var request = new CommProfileRequest();
            request.JustValidationList = true;

            CommProfileResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.ValidationList == null)
                return null;
            else
                return response.ValidationList;
        }

        /// <summary>
        /// Calls GetFieldUnitsLookupData instead of GetData, but reads the same
        /// commProfileLookupList property as GetLookup.
        /// </summary>
        public async Task<List<LookupData>> GetFieldUnitsLookup(int commProfileId)
        {
            var service = ServiceHelper.GetService<ICommProfileService>(false);
            var request = new CommProfileRequest();
            request.Id = commProfileId;

            CommProfileResponse response = null;
            response = await ExecuteAsync(service, s => s.GetFieldUnitsLookupData(request));
            Uncompress(response);
            if (response == null || response.commProfileLookupList == null)
                return null;
            else
                return response.commProfileLookupList;
        }

        /// <summary>
        /// Wraps the single profile in a one-element DataList for Update, and returns null unless
        /// exactly one profile comes back.
        /// </summary>
        public async Task<CommProfile> Save(CommProfile commProfile)
        {
            if (commProfile == null)
                throw new ArgumentNullException("commProfile");

            var service = ServiceHelper.GetService<ICommProfileService>(false);
            var request = new CommProfileRequest();
            request.DataList = new List<CommProfile>() { commProfile };

            CommProfileResponse response = null;
            response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.commProfiles == null || response.commProfiles.Count != 1)
                return null;
            else
                return response.commProfiles[0];
        }

        /// <summary>
        /// Delegates to the private overload with fromField set to false.
        /// </summary>
        public async Task<List<CommProfile>> Save(List<CommProfile> commProfiles)
        {
            return await Save(commProfiles, false);
        }

        /// <summary>
        /// Same as the list Save, but passes true as fromField.
        /// </summary>
        public async Task<List<CommProfile>> SaveFromField(List<CommProfile> commProfiles)
        {
            return await Save(commProfiles, true);
        }

        private async Task<List<CommProfile>> Save(List<CommProfile> commProfiles, bool fromField)
        {
            if (commProfiles == null)
                throw new ArgumentNullException("commProfiles");

            var service = ServiceHelper.GetService<ICommProfileService>(false);
            var request = new CommProfileRequest();
            request.DataList = commProfiles;

            CommProfileResponse response = null;
            response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            // Unlike the single-item Save, the result count is not checked, so the returned list
            // may be null or differ in length from the input.
            if (response == null)
                return null;
            else
                return response.commProfiles;
        }

        /// <summary>
        /// Replaces the response's lists with the data deserialized from ZipData, keyed by the int
        /// value of ZipDataType. Keys it does not recognise are ignored, and a null ZipData leaves
        /// the response unchanged.
        /// </summary>
        private void Uncompress(CommProfileResponse response)
        {
            if (response == null || response.ZipData == null)
                return;

            // Dictionary keys are unique, so each target property is set at most once per call. A
            // property whose key is present overwrites whatever the response already held.
            foreach (var k in response.ZipData.Keys)
            {
                switch (k)
                {
                    case (int)ZipDataType.commProfileLookupList:
                        response.commProfileLookupList = Utilities.Deserialize<List<LookupData>>(response.ZipData[k]);
                        break;
                    case (int)ZipDataType.commProfiles:
                        response.commProfiles = Utilities.Deserialize<List<CommProfile>>(response.ZipData[k]);
                        break;
                    case (int)ZipDataType.SearchStrings:
                        response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[k]);
                        break;
                    case (int)ZipDataType.ValidationList:
                        response.ValidationList = Utilities.Deserialize<List<NameValidationList>>(response.ZipData[k]);
                        break;
                }
            }
        }
    }
}
