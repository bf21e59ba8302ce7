/*
 * Wraps the parameters-profile service for the application layer. Each public method gets the
 * service through ServiceHelper, fills a FUParametersProfileRequest with the id or flags for one
 * query, and awaits GetData, GetFieldUnitsLookupData or Update through the inherited ExecuteAsync.
 * Every response then passes through Uncompress, which copies entries of the ZipData dictionary
 * into the typed response properties, before the method reads the property it needs. Every method
 * returns null when the response or that property is missing, so callers must handle null as well
 * as an empty list. The public list saves both call the private Save overload.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SYTAREX.Common;

namespace SYTAREX.Application
{
	public class ParametersProfileSAL : CommonSAL<IFUParametersProfileService>
	{
		/// <summary>
		/// Gets the parameter profile with the specified identifier
		/// </summary>
		/// <param name="parameterProfileId">The PP identifier.</param>
		/// <returns>The Parameter Profile</returns>
		public async Task<FUParametersProfile> Get(int parameterProfileId)
		{
			IFUParametersProfileService svc = ServiceHelper.GetService<IFUParametersProfileService>();
			FUParametersProfileRequest request = new FUParametersProfileRequest();
			request.SelectById = parameterProfileId;

			FUParametersProfileResponse response = null;
			response = await ExecuteAsync<FUParametersProfileResponse>(svc, s => s.GetData(request));
			// Uncompress must run before the null checks below, because the profile list may
			// arrive only inside ZipData and would otherwise still look null.
			Uncompress(response);

			// Anything other than exactly one match yields null rather than an exception. For
			// example, an unknown id that comes back as an empty list returns null, and so does a
			// response holding two profiles.
			if (response == null || response.FUParametersProfiles == null || response.FUParametersProfiles.Count != 1)
				return null;
			return response.FUParametersProfiles[0];
		}


		/// <summary>
		/// Gets the complete list of Parameter Profiles
		/// </summary>
		public async Task<List<FUParametersProfile>> GetAll(List<int> filters = null, List<int> sortFields = null)
		{
			IFUParametersProfileService svc = ServiceHelper.GetService<IFUParametersProfileService>();
			FUParametersProfileRequest request = new FUParametersProfileRequest();
			// Both lists default to null and are passed on unchanged, so calling GetAll() sends no
			// filters and no sort fields. The meaning of their int values is left to the service.
			request.Filters = filters;
			request.SortFields = sortFields;

			FUParametersProfileResponse response = null;
			response = await ExecuteAsync<FUParametersProfileResponse>(svc, s => s.GetData(request));
			Uncompress(response);

			if (response == null || response.FUParametersProfiles == null)
				return null;
			return response.FUParametersProfiles;
		}


		/// <summary>
		/// Gets the current Field Units of a Parameter Profile
		/// </summary>
		/// <param name="profileId">The profile identifier.</param>
		/// <returns></returns>
		public async Task<List<LookupData>> GetFieldUnitsLookup(int profileId)
		{
			IFUParametersProfileService svc = ServiceHelper.GetService<IFUParametersProfileService>();
			FUParametersProfileRequest request = new FUParametersProfileRequest();
			// SelectById names the profile whose field units are wanted here. The call goes to
			// GetFieldUnitsLookupData rather than GetData, and its result is read from
			// LookupDataList.
			request.SelectById = profileId;

			FUParametersProfileResponse response = null;
			response = await ExecuteAsync<FUParametersProfileResponse>(svc, s => s.GetFieldUnitsLookupData(request));
			Uncompress(response);

			if (response == null || response.LookupDataList == null)
				return null;
			return response.LookupDataList;
		}


		/// <summary>
		/// Gets the profiles that allow auto insert (not extended)
		/// </summary>
		public async Task<List<FUParametersProfile>> GetAutoInsert()
		{
			IFUParametersProfileService svc = ServiceHelper.GetService<IFUParametersProfileService>();
			FUParametersProfileRequest request = new FUParametersProfileRequest();
			request.AutoInsert = true;

			FUParametersProfileResponse response = null;
			response = await ExecuteAsync<FUParametersProfileResponse>(svc, s => s.GetData(request));
			Uncompress(response);

			if (response == null || response.FUParametersProfiles == null)
				return null;
			return response.FUParametersProfiles;
		}


		/// <summary>
		/// Gets the LookupData list of parameter profiles
		/// </summary>
		public async Task<List<LookupData>> GetLookup()
		{
			IFUParametersProfileService svc = ServiceHelper.GetService<IFUParametersProfileService>();
			FUParametersProfileRequest request = new FUParametersProfileRequest();
			// With JustLookup set, the result is read from LookupDataList rather than
			// FUParametersProfiles.
			request.JustLookup = true;

			FUParametersProfileResponse response = null;
			response = await ExecuteAsync<FUParametersProfileResponse>(svc, s => s.GetData(request));
			Uncompress(response);

			if (response == null || response.LookupDataList == null)
				return null;
			return response.LookupDataList;
		}


		/// <summary>
		/// Gets the ValidationList list from database
		/// </summary>
		public async Task<List<NameValidationList>> GetValidationList()
		{
			IFUParametersProfileService svc = ServiceHelper.GetService<IFUParametersProfileService>();
			FUParametersProfileRequest request = new FUParametersProfileRequest();
			// With JustValidationList set, only ValidationList is read from the response. Any
			// other lists it carries are ignored.
			request.JustValidationList = true;

			FUParametersProfileResponse response = null;
			response = await ExecuteAsync<FUParametersProfileResponse>(svc, s => s.GetData(request));
			Uncompress(response);

			if (response == null || response.ValidationList == null)
				return null;
			return response.ValidationList;
		}


		/// <summary>
		/// Saves a parameter profile
		/// </summary>
		/// <param name="profile">The parameter profile to save</param>
		/// <returns>The updated parameter profile</returns>
		public async Task<FUParametersProfile> Save(FUParametersProfile profile)
		{
			// A null profile throws before any service call is made. A valid profile is sent to
			// Update as a one-element DataList.
			if (profile == null)
				throw new ArgumentNullException("profile");

			IFUParametersProfileService svc = ServiceHelper.GetService<IFUParametersProfileService>();
			FUParametersProfileRequest request = new FUParametersProfileRequest();
			request.DataList = new List<FUParametersProfile>() { profile };

			FUParametersProfileResponse response = null;
			response = await ExecuteAsync<FUParametersProfileResponse>(svc, s => s.Update(request));
			Uncompress(response);

			// As in Get, a result is returned only when the service sends back exactly one
			// profile. Zero or several profiles give null.
			if (response == null || response.FUParametersProfiles == null || response.FUParametersProfiles.Count != 1)
				return null;
			return response.FUParametersProfiles[0];
		}


		/// <summary>
		/// Saves a list of parameter profiles in this sequential order (UI included)
		/// </summary>
		/// <param name="profiles">The profiles.</param>
		public async Task<List<FUParametersProfile>> Save(List<FUParametersProfile> profiles)
		{
			return await Save(profiles, false);
		}


		/// <summary>
		/// Saves a list of parameter profiles from Field (in this sequential order) 
		/// </summary>
		/// <param name="profiles">The profiles.</param>
		public async Task<List<FUParametersProfile>> SaveFromField(List<FUParametersProfile> profiles)
		{
			return await Save(profiles, true);
		}


		/// <summary>
		/// Saves a list of parameter profiles
		/// </summary>
		/// <param name="profiles">The profiles.</param>
		/// <param name="fromField">If the profiles comes from a field</param>
		private async Task<List<FUParametersProfile>> Save(List<FUParametersProfile> profiles, bool fromField)
		{
			// A null list throws ArgumentNullException, but an empty list is still sent to Update
			// as it is.
			if (profiles == null)
				throw new ArgumentNullException("profiles");

			IFUParametersProfileService svc = ServiceHelper.GetService<IFUParametersProfileService>();
			FUParametersProfileRequest request = new FUParametersProfileRequest();
			request.DataList = profiles;

			FUParametersProfileResponse response = null;
			response = await ExecuteAsync<FUParametersProfileResponse>(svc, s => s.Update(request));
			Uncompress(response);

			// The returned list is passed back in the order the service gives it. Its count is not
			// compared with the input.
			if (response == null || response.FUParametersProfiles == null)
				return null;
			return response.FUParametersProfiles;
		}


		/// <summary>
		/// Routes each ZipData entry into a typed response property by its integer key, and keys
		/// outside 0 to 5 are skipped. An entry overwrites whatever the property already held. When
		/// the response or its ZipData is null the method does nothing, so it can be called on any
		/// response.
		/// </summary>
		internal static void Uncompress(FUParametersProfileResponse response)
		{
			if (response == null || response.ZipData == null)
				return;
			// The order of the keys does not matter, since each key writes a different property.
			foreach (int info in response.ZipData.Keys)
			{
				switch (info)
				{
					case 0:
						response.FieldList = Utilities.Deserialize<List<int>>(response.ZipData[info]);
						break;
					case 1:
						response.FUParametersProfiles = Utilities.Deserialize<List<FUParametersProfile>>(response.ZipData[info]);
						break;
					case 2:
						response.GroupsHeaders = Utilities.Deserialize<List<GroupHeader>>(response.ZipData[info]);
						break;
					case 3:
						// For example, key 3 is deserialized as List<LookupData> into
						// LookupDataList, which GetLookup and GetFieldUnitsLookup then read.
						response.LookupDataList = Utilities.Deserialize<List<LookupData>>(response.ZipData[info]);
						break;
					case 4:
						response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[info]);
						break;
					case 5:
						response.ValidationList = Utilities.Deserialize<List<NameValidationList>>(response.ZipData[info]);
						break;
				}
			}
		}
	}
}
