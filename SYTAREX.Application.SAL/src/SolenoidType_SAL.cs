#region Using Directives

using System.Collections.Generic;
using System.Threading.Tasks;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;

#endregion // Using Directives

namespace SYTAREX.Application
{
	/// <summary>
	/// SolenoidType_SAL manages all the serivce functions
	/// for the App layer.
	/// </summary>
	public class SolenoidTypeSAL : CommonSAL<ISolenoidTypeService>
	{
		/// <summary>
		/// Returns the SolenoidTypes from the service for the given
		/// filters and sort fields.  Returns <b>null</b> if
		/// there is a problem.
		/// </summary>
		/// <returns>
		/// the SolenoidTypes.
		/// </returns>
		public async Task<List<SolenoidType>> GetSolenoidTypes(List<int> filters = null, List<int> sortFields = null)
		{
			// As in the FertType client, a fresh service proxy is fetched on every call.
			var service = ServiceHelper.GetService<ISolenoidTypeService>();

			// call the service
			var request = new SolenoidTypeRequest();
			// Null filters and sort fields are sent as null, leaving the choice of defaults to the
			// service.
			request.Filters = filters;
			request.SortFields = sortFields;
			var response = await ExecuteAsync(service, async s => await s.GetData(request));
			// Uncompress runs before the checks because SolenoidTypes may only arrive inside
			// ZipData.
			Uncompress(response);
			if ((response == null) || (response.SolenoidTypes == null)) 
				return null;

			return response.SolenoidTypes;
		} // end GetSolenoidTypes()

		/// <summary>
		/// Gets the SolenoidType instance for the
		/// given id.  Returns <b>null</b> if
		/// the SolenoidType can't be found in the system.
		/// </summary>
		/// <param name="SolenoidTypeId">id of SolenoidType to get.</param>
		/// <returns>SolenoidType corr. to id.</returns>
		public async Task<SolenoidType> Get( int SolenoidTypeId )
		{
			var service = ServiceHelper.GetService<ISolenoidTypeService>();

			// call the service
			var request = new SolenoidTypeRequest();
			request.SelectById = SolenoidTypeId;
			var response = await ExecuteAsync(service, async s => await s.GetData(request));
			Uncompress(response);
			// Anything other than exactly one match, including zero or duplicates, counts as not
			// found.
			if ((response == null) || (response.SolenoidTypes == null) ||
				(response.SolenoidTypes.Count != 1))
				return null;
			return response.SolenoidTypes[0];
		} // end Get( SolenoidTypeId )

		/// <summary>
		/// <para>
		/// Gets the SolenoidTypes indicated by the
		/// given collection SolenoidTypeIds.  <b>Null</b> is
		/// returned if there is a problem.
		/// </para>
		/// </summary>
		/// <param name="ids">collection of SolenoidType ids to get.</param>
		/// <returns>collection of SolenoidTypes corr. to ids, or <b>null</b>.</returns>
		public async Task<List<SolenoidType>> Get( List<int> ids )
		{
			var service = ServiceHelper.GetService<ISolenoidTypeService>();

			// call the service
			var request = new SolenoidTypeRequest();
			// Ids are sent through SelectByIds; this differs from SelectById used for a single id.
			request.SelectByIds = ids;
			var response = await ExecuteAsync(service, async s => await s.GetData(request));
			Uncompress(response);
			if ((response == null) || (response.SolenoidTypes == null)) 
				return null;

			return response.SolenoidTypes;
		} // end Get( ids )

		/// <summary>
		/// Gets the validation list of pick lists for
		/// a SolenoidType.  Returns <b>null</b> if
		/// there is a problem.
		/// </summary>
		/// <returns>collection of pick list information.</returns>
		public async Task<List<NameAccessValidationList>> GetValidationList()
		{
			var service = ServiceHelper.GetService<ISolenoidTypeService>();

			// call the service
			var request = new SolenoidTypeRequest();
			request.JustValidationList = true;
			var response = await ExecuteAsync(service, async s => await s.GetData(request));
			Uncompress(response);
			if ((response == null) || (response.ValidationList == null)) 
				return null;

			return response.ValidationList;
		} // end GetValidationList()

		/// <summary>
		/// Saves changes to a SolenoidType.
		/// </summary>
		/// <param name="SolenoidType">SolenoidType to save to the system.</param>
		/// <returns>the saved SolenoidType as it exists in the system after save.</returns>
		public async Task<SolenoidType> Save( SolenoidType SolenoidType )
		{
			// Checked before the request is built, so a null item never reaches the service.
			if (SolenoidType == null) throw new System.ArgumentNullException("SolenoidType");

			var service = ServiceHelper.GetService<ISolenoidTypeService>();

			// call the service
			var request = new SolenoidTypeRequest();
			request.DataList = new List<SolenoidType> { SolenoidType };
			var response = await ExecuteAsync(service, async s => await s.Update(request));
			Uncompress(response);
			// The count check guards the index below, so a reply with no SolenoidTypes returns
			// null rather than throwing.
			if ((response == null) || (response.SolenoidTypes == null) ||
				(response.SolenoidTypes.Count != 1)) return null;

			return response.SolenoidTypes[0];
		} // end Save( SolenoidType )

		/// <summary>
		/// Saves changes to a collection of SolenoidTypes in the system.
		/// </summary>
		/// <param name="SolenoidTypes">the SolenoidTypes to save to the system.</param>
		/// <returns>the saved SolenoidTypes as they exist in the system after save.</returns>
		public async Task<List<SolenoidType>> Save( List<SolenoidType> SolenoidTypes )
		{
			if (SolenoidTypes == null) throw new System.ArgumentNullException("SolenoidTypes");

			var service = ServiceHelper.GetService<ISolenoidTypeService>();

			// call the service
			var request = new SolenoidTypeRequest();
			// The caller's list is passed to the request directly, with no copy.
			request.DataList = SolenoidTypes;
			var response = await ExecuteAsync(service, async s => await s.Update(request));
			Uncompress(response);
			if ((response == null) || (response.SolenoidTypes == null)) 
				return null;

			return response.SolenoidTypes;
		} // end Save( SolenoidTypes )

		/// <summary>
		/// Gets a lookup table for the SolenoidTypes.
		/// 0 : Parent ID - n/a
		/// 1 : Parent Program ID - n/a
		/// 2 : This ID
		/// </summary>
		/// <returns></returns>
		public async Task<List<LookupData>> GetLookup()
		{
			var service = ServiceHelper.GetService<ISolenoidTypeService>();

			// call the service
			var request = new SolenoidTypeRequest();
			request.JustLookup = true;
			// With JustLookup set, only LookupDataList is read from the response.
			var response = await ExecuteAsync(service, async s => await s.GetData(request));
			Uncompress(response);

			if ((response == null) || (response.LookupDataList == null)) 
				return null;

			return response.LookupDataList;
		} // end GetLookup()

		//-------------------------------------------------
		// Compressed<->Uncompressed Pseudo serialization methods
		//-------------------------------------------------

		// The service sends some members of the response as zipped serialized data.
		// Uncompress restores those members from the zipped data.

		internal static void Uncompress( SolenoidTypeResponse response )
		{
			// A response without ZipData keeps its plain members unchanged.
			if ((response == null) || (response.ZipData == null)) return;
			foreach ( var eZB in response.ZipData.Keys )
				switch ((SolenoidTypeResponse.eZipDataType)eZB)
				{
					case SolenoidTypeResponse.eZipDataType.FieldList:
						response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[eZB]);
						break;
					case SolenoidTypeResponse.eZipDataType.LookupData:
						response.LookupDataList = Utilities.Deserialize<List<LookupData>>(response.ZipData[eZB]);
						break;
					case SolenoidTypeResponse.eZipDataType.SearchStrings:
						response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[eZB]);
						break;
					case SolenoidTypeResponse.eZipDataType.SolenoidTypes:
						response.SolenoidTypes = Utilities.Deserialize<List<SolenoidType>>(response.ZipData[eZB]);
						break;
					case SolenoidTypeResponse.eZipDataType.ValidationList:
						response.ValidationList = Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[eZB]);
						break;
				}
		} // end Uncompress( response )

	} // end class SolenoidType_SAL
} // end namespace SYTAREX.Application
