#region Using Directives

using System.Collections.Generic;
using System.Threading.Tasks;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Domain.DataClass;
using SYTAREX.Resources;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;

#endregion // Using Directives

namespace SYTAREX.Application
{
	/// <summary>
	/// Fert_Type_SAL manages all the serivce functions
	/// for the App layer.
	/// </summary>
	public class FertType_SAL : CommonSAL<IFertTypeService>
	{
		//-------------------------------------------------
		// FieldUnitsInUploadDownload property
		//-------------------------------------------------
		/// <summary>
		/// FieldUnitsInUploadDownload gets or sets the
		/// field unit values used in the upload/download.
		/// </summary>
		public List<IntBoolData> FieldUnitsInUploadDownload { get; set; }

		/// <summary>
		/// SubSystemGroups holds the group headers of the
		/// last response loaded by LoadFromResponse.
		/// </summary>
		public List<GroupHeader> SubSystemGroups { get; private set; }

		//-------------------------------------------------
		// Fert_Type SAL GET functions.
		//-------------------------------------------------

		/// <summary>
		/// <para>
		/// Returns all Fert_Types from the service.  Returns
		/// <b>null</b> if there is a problem.
		/// </para>
		/// </summary>
		/// <returns>
		/// all Fert_Types.
		/// </returns>
		public async Task<List<FertType>> Get()
		{
			// A new service proxy is fetched on every call; no proxy is cached on this instance,
			// so calls from several threads share no proxy state here.
			var service = ServiceHelper.GetService<IFertTypeService>();

			// call the service
			var request = new FertTypeRequest();
			var response = await ExecuteAsync(service, async s => await s.GetData(request));
			// Uncompress must run before the null checks below, since FertTypes is only filled in
			// from ZipData when the service sends it zipped; checking first would see null and
			// return null for a good response.
			Uncompress(response);
			if ((response == null) || (response.FertTypes == null)) return null;

			return response.FertTypes;
		} // end Get()

		/// <summary>
		/// Returns the FertTypes indicated by the
		/// given list of FertTypeIds.  If no FertTypes are
		/// available, returns <b>null</b>.
		/// </summary>
		/// <param name="ids">list of FertTypeIds for FertTypes to get.</param>
		/// <returns>collection of FertTypes.</returns>
		public async Task<List<FertType>> GetByIds(List<int> ids)
		{
			var service = ServiceHelper.GetService<IFertTypeService>();

			// call the service
			var request = new FertTypeRequest();
			// A null or empty ids list is passed to the service as is; what comes back for it is
			// up to the service.
			request.SelectByIds = ids;
			var response = await ExecuteAsync(service, async s => await s.GetData(request));
			Uncompress(response);
			if ((response == null) || (response.FertTypes == null)) return null;

			return response.FertTypes;
		} // end GetByIds(ids)

		/// <summary>
		/// Gets the a lookup table with the three ids for each FertType in the list.
		/// 0 : Parent ID
		/// 1 : Parent Program ID
		/// 2 : This ID
		/// </summary>
		/// <returns></returns>
		public async Task<List<LookupData>> GetLookup()
		{
			var service = ServiceHelper.GetService<IFertTypeService>();

			// call the service
			var request = new FertTypeRequest();
			// With JustLookup set, only LookupDataList is read back; FertTypes in this response is
			// ignored.
			request.JustLookup = true;
			var response = await ExecuteAsync(service, async s => await s.GetData(request));
			Uncompress(response);
			if ((response == null) || (response.LookupDataList == null)) return null;

			return response.LookupDataList;
		} // end GetLookup()

		/// <summary>
		/// <para>
		/// Returns the FertType instance for the
		/// given id.  Returns <b>null</b> if
		/// the FertType can't be found in the system.
		/// </para>
		/// </summary>
		/// <param name="id">id of FertType to get.</param>
		/// <param name="includeLookupData">flags the service to include
		/// lookup data that references this FertType.</param>
		/// <returns>FertType with id as its FertType ID,
		/// or <b>null</b> if not found.</returns>
		public async Task<FertType> Get( int id, bool includeLookupData = false )
		{
			var service = ServiceHelper.GetService<IFertTypeService>();

			// call the service
			var request = new FertTypeRequest();
			request.Id = id;
			request.IncludeElements = includeLookupData;
			var response = await ExecuteAsync(service, async s => await s.GetData(request));
			Uncompress(response);
			// Any count other than exactly one, including zero or a duplicate match, is treated as
			// not found and gives null.
			if ((response == null) || (response.FertTypes == null) ||
				(response.FertTypes.Count != 1))
				return null;
			return response.FertTypes[0];
		} // end Get( id )

		/// <summary>
		/// Gets the validation list of pick lists for
		/// a FertType.  Returns <b>null</b> if
		/// there is a problem.
		/// </summary>
		/// <returns>collection of pick list information.</returns>
		public async Task<List<NameAccessValidationList>> GetValidationList()
		{
			var service = ServiceHelper.GetService<IFertTypeService>();

			// call the service
			var request = new FertTypeRequest();
			request.JustValidationList = true;
			var response = await ExecuteAsync(service, async s => await s.GetData(request));
			Uncompress(response);
			if ((response == null) || (response.ValidationList == null)) return null;

			return response.ValidationList;
		} // end GetValidationList()

		//-------------------------------------------------
		// Save Methods
		//-------------------------------------------------
		/// <summary>
		/// Saves changes made to a FertType. Used for
		/// single FertType update.
		/// </summary>
		/// <param name="fertType"></param>
		/// <returns></returns>
		public async Task<FertType> Save( FertType fertType )
		{
			// The null check runs before any service is fetched, so a null argument never reaches
			// the service.
			if (fertType == null) throw new System.ArgumentNullException("fertType");

			var service = ServiceHelper.GetService<IFertTypeService>();

			// call the service
			var request = new FertTypeRequest();
			request.DataList = new List<FertType> { fertType };
			var response = await ExecuteAsync(service, async s => await s.Update(request));
			Uncompress(response);

			// Like the other getters, FertTypes is checked for null or empty here, so
			// a response that carries no FertTypes gives null.
			if ((response == null) || (response.FertTypes == null) || (response.FertTypes.Count == 0)) return null;
			// the first FertType in the response
			return response.FertTypes[0];
		} // end Save( fertType )

		/// <summary>
		/// <para>
		/// Saves changes made to a collection of FertTypes in the sytem.
		/// Used for multiple FertType updates.
		/// </para>
		/// </summary>
		/// <param name="fertTypes">the FertTypes to save in the system.</param>
		/// <returns>the saved FertType as it exists in the system after save.</returns>
		public async Task<List<FertType>> Save( List<FertType> fertTypes )
		{
			if (fertTypes == null) throw new System.ArgumentNullException("fertTypes");

			var service = ServiceHelper.GetService<IFertTypeService>();

			// call the service
			var request = new FertTypeRequest();
			// The caller's list is sent as is, with no copy; an empty list still makes a service
			// call.
			request.DataList = fertTypes;
			var response = await ExecuteAsync(service, async s => await s.Update(request));
			Uncompress(response);
			// A response with no FertTypes returns null here as well, the same result as no
			// response at all.
			if (response == null) return null;
			return response.FertTypes;
		} // end Save( fertTypes )

		/// <summary>
		/// <para>
		/// Gets the search strings for the given collection of FertType ids.  The key is the
		/// FertTypeID and the value is the search string.  If the service returns a problem,
		/// <b>null</b> is returned.
		/// </para>
		/// </summary>
		/// <param name="ids"></param>
		/// <returns></returns>
		public async Task<Dictionary<int, string>> GetSearchStrings( List<int> ids )
		{
			var service = ServiceHelper.GetService<IFertTypeService>();
			var request = new FertTypeRequest();
			request.SelectByIds = ids;
			var response = await ExecuteAsync(service, async s => await s.GetSearchStrings(request));
			Uncompress( response );
			// SearchStrings may still be null when the response itself is not null, so callers
			// must check both.
			if (response == null) return null;
			return response.SearchStrings;
		}

		//-------------------------------------------------
		// Compressed<->Uncompressed Pseudo serialization methods
		//-------------------------------------------------

		// The service sends some members of the response as zipped serialized data.
		// Uncompress restores those members from the zipped data.
		internal static void Uncompress( FertTypeResponse response )
		{
			// A response without ZipData is left unchanged, and its plain members are used as
			// sent.
			if ((response == null) || (response.ZipData == null)) return;
			// Each zipped member replaces the plain member of the same name, so zipped data wins
			// over anything sent uncompressed.
			foreach (var eZB in response.ZipData.Keys)
				switch ((FertTypeResponse.eZipDataType)eZB)
				{
					case FertTypeResponse.eZipDataType.FertTypes:
						response.FertTypes = Utilities.Deserialize<List<FertType>>(response.ZipData[eZB]);
						break;
					case FertTypeResponse.eZipDataType.FieldList:
						response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[eZB]);
						break;
					case FertTypeResponse.eZipDataType.GroupHeader:
						response.GroupsHeaders = Utilities.Deserialize<List<GroupHeader>>(response.ZipData[eZB]);
						break;
					case FertTypeResponse.eZipDataType.LookupData:
						response.LookupDataList = Utilities.Deserialize<List<LookupData>>(response.ZipData[eZB]);
						break;
					case FertTypeResponse.eZipDataType.SearchStrings:
						response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[eZB]);
						break;
					case FertTypeResponse.eZipDataType.ValidationList:
						response.ValidationList = Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[eZB]);
						break;
				}
		} // end Uncompress( response )

		/// <summary>
		/// LoadFromResponse takes the response from the call to the service,
		/// stores its group headers (Subsystem names) and returns the data.
		/// </summary>
		/// <param name="response"></param>
		public List<FertType> LoadFromResponse(FertTypeResponse response)
		{
			// No null check: a null response throws here, and SubSystemGroups is replaced even
			// when GroupsHeaders is null.
			SubSystemGroups = response.GroupsHeaders;
			return response.FertTypes;
		}

	} // end class FertType_SAL
} // end namespace SYTAREX.Application
