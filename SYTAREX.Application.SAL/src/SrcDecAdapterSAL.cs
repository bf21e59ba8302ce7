/*
 * Client-side access layer that turns adapter queries, saves, commands and events into
 * SrcDecAdapterRequest or SrcDecAdapterEventRequest objects and sends them through
 * ISrcDecAdapterService. Each method gets a service instance, sets the selector fields and runs
 * the call through the inherited ExecuteAsync. Responses then pass through Uncompress, so lists
 * shipped as serialized ZipData entries become typed fields before any null check reads them. Some
 * list queries copy the response's lookups, project and group headers into public properties
 * through UpdateFromResponse, so those properties reflect the latest such query and are read after
 * it completes. Command methods report success from the inherited ErrorCode rather than from a
 * response body.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces.DataEntities;
using static SYTAREX.Domain.SrcDecAdapter;
using SYTAREX.Domain.DataClass;
using static SYTAREX.Common.Utilities;
using SYTAREX.Common;
using TrackableEntities;

namespace SYTAREX.Application
{
	/// <summary>
	/// Instance state is overwritten by each call that goes through UpdateFromResponse. This covers
	/// the lookup properties, Project, SubSystemGroups and the inherited TimeStamp, so an instance
	/// used for two queries keeps only the last one's values.
	/// </summary>
	public class SrcDecAdapterSAL : CommonSAL<ISrcDecAdapterService>
	{

		#region Lookups Vars


		/// <summary>
		/// Filled by UpdateFromResponse and null until one of those queries has completed. A later
		/// response that lacks the list sets it back to null.
		/// </summary>
		public List<DigitalOutputLookupData> DOsLookup { get; set; }

		public List<DigitalInputLookupData> DIsLookup { get; set; }

		public List<MeterLookupData> MetersLookup { get; set; }

		public List<SensorLookupData> SensorsLookup { get; set; }

		/// <summary>
		/// Uses the same SensorLookupData element type as SensorsLookup and AOsLookup, but each of
		/// the three is filled from its own response list.
		/// </summary>
		public List<SensorLookupData> AIsLookup { get; set; }

		public List<SensorLookupData> AOsLookup { get; set; }
		public List<LookupData> FieldUnitsLookup { get; set; }
		/// <summary>
		/// Besides UpdateFromResponse, Get(int, bool) also writes this property. That method
		/// refreshes only this lookup and leaves the others as they were.
		/// </summary>
		public List<IOModuleLookupData> SrcDecLookup { get; set; }
		public List<IntBoolData> FieldUnitsInUploadDownload { get; set; }
		/// <summary>
		/// Private setter: within this class only UpdateFromResponse assigns it, from the
		/// response's GroupsHeaders.
		/// </summary>
		public List<GroupHeader> SubSystemGroups { get; private set; }
		/// <summary>
		/// Replaced by UpdateFromResponse on each such query. A query made without project data
		/// stores whatever the response carries, which may be null.
		/// </summary>
		public Project Project { get; set; } = null;

		#endregion

		#region Get Functions


		/// <summary>
		/// Returns null unless the response holds exactly one adapter, so a missing id and a
		/// multi-row result look the same to the caller. Unlike the list queries with include
		/// flags, it refreshes only SrcDecLookup.
		/// </summary>
		public async Task<SrcDecAdapter> Get(int id, bool includeSrcDecs = false)
		{
			var service = ServiceHelper.GetService<ISrcDecAdapterService>();
			var request = new SrcDecAdapterRequest();
			request.SelectById = id;
			request.IncludeSrcDecs = includeSrcDecs;
			var response = (SrcDecAdapterResponse)null;


			response = await ExecuteAsync(service, s => s.GetData(request));
			// Must run before the checks below, because SrcDecAdapters may arrive only as a
			// serialized ZipData entry and would read as null until expanded.
			Uncompress(response);

			if (response == null || response.SrcDecAdapters == null || response.SrcDecAdapters.Count != 1)
				return null;

			SrcDecLookup = response.SrcDec_Lookup;
			return response.SrcDecAdapters[0];
		}

		/// <summary>
		/// Returns the adapter list as the service sent it, which may be empty. No lookup property
		/// is touched.
		/// </summary>
		public async Task<List<SrcDecAdapter>> Get(List<int> ids)
		{
			var service = ServiceHelper.GetService<ISrcDecAdapterService>();
			var request = new SrcDecAdapterRequest();
			request.SelectByIds = ids;
			var response = (SrcDecAdapterResponse)null;


			response = await ExecuteAsync(service, s => s.GetData(request));
			Uncompress(response);

			if (response == null || response.SrcDecAdapters == null)
				return null;

			return response.SrcDecAdapters;
		}

		/// <summary>
		/// Selects by the pair of field unit id and internal number. As with Get by id, anything
		/// other than exactly one match yields null.
		/// </summary>
		public async Task<SrcDecAdapter> Get(int fieldUnitId, int internalNum)
		{
			var service = ServiceHelper.GetService<ISrcDecAdapterService>();
			var request = new SrcDecAdapterRequest();
			request.SelectInternalNum = internalNum;
			request.SelectFieldUnitId = fieldUnitId;
			var response = (SrcDecAdapterResponse)null;


			response = await ExecuteAsync(service, s => s.GetData(request));
			Uncompress(response);

			if (response == null || response.SrcDecAdapters == null || response.SrcDecAdapters.Count != 1)
				return null;

			return response.SrcDecAdapters[0];
		}

		/// <summary>
		/// Filters and sortFields are passed through as given, null by default. Lookup properties
		/// are refreshed only when the response carries a non-null adapter list.
		/// </summary>
		public async Task<List<SrcDecAdapter>> GetByFieldUnitId(int fieldUnitId, bool includeLookupData, bool includeProjectData, bool includeSrcDecs, IccEntityType groupBy = IccEntityType.None, List<int> filters = null, List<int> sortFields = null)
		{
			var service = ServiceHelper.GetService<ISrcDecAdapterService>();
			var request = new SrcDecAdapterRequest();
			request.SelectFieldUnitId = fieldUnitId;
			request.IncludeProjectData = includeProjectData;
			request.IncludeElementsLookups = includeLookupData;
			request.IncludeSrcDecs = includeSrcDecs;
			request.GroupBy = groupBy;
			request.Filters = filters;
			request.SortFields = sortFields;
			var response = (SrcDecAdapterResponse)null;


			response = await ExecuteAsync(service, s => s.GetData(request));
			Uncompress(response);

			if (response == null || response.SrcDecAdapters == null)
				return null;

			// Runs only on a usable response, so a failed call leaves the previous lookups in
			// place.
			UpdateFromResponse(response);

			return response.SrcDecAdapters;
		}

		/// <summary>
		/// Copies every lookup list, Project, the group headers and the time stamp without checking
		/// them. A field absent from the response therefore overwrites the earlier value with null.
		/// </summary>
		void UpdateFromResponse(SrcDecAdapterResponse response)
		{
			Project = response.Project;
			DOsLookup = response.DO_Lookup;
			DIsLookup = response.DI_Lookup;
			MetersLookup = response.Meter_Lookup;
			SensorsLookup = response.Sensor_Lookup;
			AIsLookup = response.AI_Lookup;
			AOsLookup = response.AO_Lookup;
			FieldUnitsLookup = response.FieldUnits_Lookup;
			SrcDecLookup = response.SrcDec_Lookup;
			FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
			SubSystemGroups = response.GroupsHeaders;
			// TimeStamp is inherited from CommonSAL and not declared in this class.
			TimeStamp = response.TimeStamp;
		}

		/// <summary>
		/// fieldUnit defaults to 0 and is set as SelectFieldUnitId on every call, alongside the
		/// domain id. Otherwise this behaves like GetByFieldUnitId, including the lookup refresh.
		/// </summary>
		public async Task<List<SrcDecAdapter>> GetByDomainId(int domainId, bool includeLookupData, bool includeProjectData, bool includeSrcDecs, IccEntityType groupBy = IccEntityType.None, List<int> filters = null, List<int> sortFields = null, int fieldUnit = 0)
		{
			var service = ServiceHelper.GetService<ISrcDecAdapterService>();
			var request = new SrcDecAdapterRequest();
			request.SelectFieldUnitId = fieldUnit;
			request.SelectDomainId = domainId;
			request.IncludeProjectData = includeProjectData;
			request.IncludeElementsLookups = includeLookupData;
			request.IncludeSrcDecs = includeSrcDecs;
			request.GroupBy = groupBy;
			request.Filters = filters;
			request.SortFields = sortFields;
			var response = (SrcDecAdapterResponse)null;


			response = await ExecuteAsync(service, s => s.GetData(request));
			Uncompress(response);

			if (response == null || response.SrcDecAdapters == null)
				return null;

			UpdateFromResponse(response);

			return response.SrcDecAdapters;
		}

		/// <summary>
		/// Matches on the unsigned address. Returns null unless exactly one adapter comes back.
		/// </summary>
		public async Task<SrcDecAdapter> GetByAddress(uint address)
		{
			var service = ServiceHelper.GetService<ISrcDecAdapterService>();
			var request = new SrcDecAdapterRequest();
			request.SelectAddress = address;
			var response = (SrcDecAdapterResponse)null;


			response = await ExecuteAsync(service, s => s.GetData(request));
			Uncompress(response);

			if (response == null || response.SrcDecAdapters == null || response.SrcDecAdapters.Count != 1)
				return null;

			return response.SrcDecAdapters[0];
		}

		/// <summary>
		/// JustLookup asks for LookupDataList, which is returned directly. It is not stored in
		/// SrcDecLookup or any other property.
		/// </summary>
		public async Task<List<IOModuleLookupData>> GetLookup(int fieldUnitId)
		{
			var service = ServiceHelper.GetService<ISrcDecAdapterService>();
			var request = new SrcDecAdapterRequest();
			request.JustLookup = true;
			request.SelectFieldUnitId = fieldUnitId;
			var response = (SrcDecAdapterResponse)null;


			response = await ExecuteAsync(service, s => s.GetData(request));
			Uncompress(response);

			if (response == null || response.LookupDataList == null)
				return null;

			return response.LookupDataList;
		}

		/// <summary>
		/// Same as GetLookup, but narrowed by domain id instead of field unit.
		/// </summary>
		public async Task<List<IOModuleLookupData>> GetLookupByDomain(int domainId)
		{
			var service = ServiceHelper.GetService<ISrcDecAdapterService>();
			var request = new SrcDecAdapterRequest();
			request.JustLookup = true;
			request.SelectDomainId = domainId;
			var response = (SrcDecAdapterResponse)null;


			response = await ExecuteAsync(service, s => s.GetData(request));
			Uncompress(response);

			if (response == null || response.LookupDataList == null)
				return null;

			return response.LookupDataList;
		}

		/// <summary>
		/// JustValidationList is the only field set, so the request is not narrowed by id, field
		/// unit or domain.
		/// </summary>
		public async Task<List<NameAddrValidationList>> GetValidationList()
		{
			var service = ServiceHelper.GetService<ISrcDecAdapterService>();
			var request = new SrcDecAdapterRequest();
			request.JustValidationList = true;
			var response = (SrcDecAdapterResponse)null;


			response = await ExecuteAsync(service, s => s.GetData(request));
			Uncompress(response);

			if (response == null || response.ValidationList == null)
				return null;

			return response.ValidationList;
		}

		#endregion

		#region Save Functions

		/// <summary>
		/// Throws on null before contacting the service. It sends a one-item DataList through
		/// Update with UpdateFromField left at its default. The result is the single adapter from
		/// the response, or null if the response holds none or more than one.
		/// </summary>
		public async Task<SrcDecAdapter> Save(SrcDecAdapter adapter)
		{
			if (adapter == null)
				throw new ArgumentNullException("adapter");

			var service = ServiceHelper.GetService<ISrcDecAdapterService>();
			var request = new SrcDecAdapterRequest();
			request.DataList = new List<SrcDecAdapter> { adapter };
			var response = (SrcDecAdapterResponse)null;


			response = await ExecuteAsync(service, s => s.Update(request));
			Uncompress(response);

			if (response == null || response.SrcDecAdapters == null || response.SrcDecAdapters.Count != 1)
				return null;

			return response.SrcDecAdapters[0];
		}

		public async Task<List<SrcDecAdapter>> Save(List<SrcDecAdapter> adapters)
		{
			// Both public list overloads delegate to the private Save and differ only in the
			// fromField flag.
			return await Save(adapters, false);
		}

		public async Task<List<SrcDecAdapter>> SaveFromField(List<SrcDecAdapter> adapters)
		{
			return await Save(adapters, true);
		}

		/// <summary>
		/// Unlike the single-adapter SaveFromField, this sends the list even if every entry is
		/// unchanged. An empty list is still sent to the service.
		/// </summary>
		async Task<List<SrcDecAdapter>> Save(List<SrcDecAdapter> adapters, bool fromField)
		{
			if (adapters == null)
				throw new ArgumentNullException("adapters");

			var service = ServiceHelper.GetService<ISrcDecAdapterService>();
			var request = new SrcDecAdapterRequest();
			request.DataList = adapters;
			request.UpdateFromField = fromField;
			var response = (SrcDecAdapterResponse)null;


			response = await ExecuteAsync(service, s => s.Update(request));
			Uncompress(response);
            
			if (response == null || response.SrcDecAdapters == null)
				return null;

			return response.SrcDecAdapters;
		}

        /// <summary>
        /// Short-circuits on TrackingState.Unchanged and returns the same instance without a
        /// service call. In that case the caller gets back its own object rather than a server
        /// copy.
        /// </summary>
        public async Task<SrcDecAdapter> SaveFromField(SrcDecAdapter adapter)
        {
            if (adapter == null)
                throw new ArgumentNullException("adapter");

            if (adapter.TrackingState == TrackingState.Unchanged)
                return adapter;

			var service = ServiceHelper.GetService<ISrcDecAdapterService>();
			var request = new SrcDecAdapterRequest();
			request.UpdateFromField = true;
			request.DataList = new List<SrcDecAdapter> { adapter };
			var response = (SrcDecAdapterResponse)null;


			response = await ExecuteAsync(service, s => s.Update(request));
			Uncompress(response);

			if (response == null || response.SrcDecAdapters == null || response.SrcDecAdapters.Count != 1)
				return null;

			return response.SrcDecAdapters[0];
		}

		#endregion

		#region Service Functions

		/// <summary>
		/// The response of ExecuteAsync is discarded. Success means the inherited ErrorCode equals
		/// Ok once the call has finished.
		/// </summary>
		public async Task<bool> Sample(int fieldUnitId, int id)
		{
			var service = ServiceHelper.GetService<ISrcDecAdapterService>();
			var request = new SrcDecAdapterRequest();
			request.SelectFieldUnitId = fieldUnitId;
			request.SelectById = id;

			await ExecuteAsync(service, s => s.Sample(request));

			if (ErrorCode != SytarexServerErrorCodes.Ok)
				return false;
			else
				return true;
		}

		/// <summary>
		/// Same pattern as Sample, with only SelectById set on the request.
		/// </summary>
		public async Task<bool> Discover(int id)
		{
			var service = ServiceHelper.GetService<ISrcDecAdapterService>();
			var request = new SrcDecAdapterRequest();
			request.SelectById = id;

			await ExecuteAsync(service, s => s.Discover(request));

			if (ErrorCode != SytarexServerErrorCodes.Ok)
				return false;
			else
				return true;
		}

		/// <summary>
		/// Same pattern as Discover: a false result only reflects ErrorCode, with no further detail
		/// returned here.
		/// </summary>
		public async Task<bool> ResetAdapter(int id)
		{
			var service = ServiceHelper.GetService<ISrcDecAdapterService>();
			var request = new SrcDecAdapterRequest();
			request.SelectById = id;

			await ExecuteAsync(service, s => s.ResetAdapter(request));

			if (ErrorCode != SytarexServerErrorCodes.Ok)
				return false;
			else
				return true;
		}

		/// <summary>
		/// JustInternalNumber makes the result come back in FieldList, which Uncompress fills from
		/// its ZipData entry when one is present.
		/// </summary>
		public async Task<List<IntValidationList>> GetInternalNumbers(int fieldUnitId)
		{
			var service = ServiceHelper.GetService<ISrcDecAdapterService>();
			var request = new SrcDecAdapterRequest();
			request.SelectFieldUnitId = fieldUnitId;
			request.JustInternalNumber = true;
			var response = (SrcDecAdapterResponse)null;


			response = await ExecuteAsync(service, s => s.GetData(request));
			Uncompress(response);

			if (response == null || response.FieldList == null)
				return null;

			return response.FieldList;
		}

		#endregion

		#region Other Async Functions

		/// <summary>
		/// Like Get(List&lt;int&gt;) but with include flags. It also refreshes the lookup
		/// properties through UpdateFromResponse when adapters are returned.
		/// </summary>
		public async Task<List<SrcDecAdapter>> GetByIds(List<int> ids, bool includeLookupData, bool includeProjectData, bool includeSrcDecs)
		{
			var service = ServiceHelper.GetService<ISrcDecAdapterService>();
			var request = new SrcDecAdapterRequest();
			request.SelectByIds = ids;
			request.IncludeProjectData = includeProjectData;
			request.IncludeElementsLookups = includeLookupData;
			request.IncludeSrcDecs = includeSrcDecs;
			var response = (SrcDecAdapterResponse)null;


			response = await ExecuteAsync(service, s => s.GetData(request));
			Uncompress(response);

			if (response == null || response.SrcDecAdapters == null)
				return null;

			UpdateFromResponse(response);

			return response.SrcDecAdapters;
		}

		#endregion

		/// <summary>
		/// Applies a response obtained elsewhere. It does not run Uncompress, so lists held only in
		/// ZipData are not expanded here and are read as they stand on the response.
		/// </summary>
		public List<SrcDecAdapter> LoadFromResponse(SrcDecAdapterResponse response)
		{
			UpdateFromResponse(response);
			return response.SrcDecAdapters;
		}

		/// <summary>
		/// Shortcut that forwards to the data1 overload with data1 set to 0.
		/// </summary>
		public async Task<EntityDomainData> HandleEvent(SrcDecAdapterEvents adapterEvents, int id, byte status, DateTime eventTime)
        {
			return await HandleEvent(adapterEvents, id, 0, status, eventTime);
        }


		public async Task<EntityDomainData> HandleEvent(SrcDecAdapterEvents adapterEvents, int id, int data1, byte status, DateTime eventTime)
		{
			var service = ServiceHelper.GetService<ISrcDecAdapterService>();
			var request = new SrcDecAdapterEventRequest();
			request.EventType = adapterEvents;
			request.Id = id;
			request.Time = eventTime;
			// The byte is widened to int, so Status stays within 0 to 255.
			request.Status = (int)status;
			request.Data1 = data1;

			return await ExecuteAsync(service, s => s.HandleEvent(request));
		}

		/// <summary>
		/// Diagnostics overload that sets AdapterDiag instead of Status and Data1, leaving those at
		/// their defaults.
		/// </summary>
		public async Task<EntityDomainData> HandleEvent(SrcDecAdapterEvents adapterEvents, int id, SrcDecAdapterDiag adapterDiag, DateTime eventTime)
		{
			var service = ServiceHelper.GetService<ISrcDecAdapterService>();
			var request = new SrcDecAdapterEventRequest();
			request.EventType = adapterEvents;
			request.Id = id;
			request.Time = eventTime;
			request.AdapterDiag = adapterDiag;

			return await ExecuteAsync(service, s => s.HandleEvent(request));
		}

		/// <summary>
		/// Returns null only when there is no response at all. A response without search strings
		/// yields whatever SearchStrings holds, possibly null.
		/// </summary>
		public async Task<Dictionary<int, string>> GetSearchStrings(List<int> ids)
		{
			var service = ServiceHelper.GetService<ISrcDecAdapterService>();
			var request = new SrcDecAdapterRequest();
			request.SelectByIds = ids;
			var response = (SrcDecAdapterResponse)null;


			response = await ExecuteAsync(service, s => s.GetSearchStrings(request));
			Uncompress(response);

			if (response == null)
				return null;

			return response.SearchStrings;
		}

		/// <summary>
		/// Expands each ZipData entry into its typed field by switching on the DataIds key. An
		/// expanded entry replaces whatever that field already held, fields with no entry keep
		/// their sent values, and keys not in the switch are skipped. For example, a ZipData
		/// holding only the SrcDecAdapters_ID entry fills SrcDecAdapters and leaves every lookup
		/// untouched. A null response or null ZipData returns at once.
		/// </summary>
		internal static void Uncompress(SrcDecAdapterResponse response)
		{
			if (response == null || response.ZipData == null)
				return;

			foreach (var key in response.ZipData.Keys)
			{
				switch (key)
				{
					// The AI, AO and Sensor entries all deserialize to List<SensorLookupData>,
					// matching the three SensorLookupData properties of this class.
					case (int)DataIds.AI_ID:
						response.AI_Lookup = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[key]);
						break;

					case (int)DataIds.AO_ID:
						response.AO_Lookup = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[key]);
						break;

					case (int)DataIds.DI_ID:
						response.DI_Lookup = Utilities.Deserialize<List<DigitalInputLookupData>>(response.ZipData[key]);
						break;

					case (int)DataIds.DO_ID:
						response.DO_Lookup = Utilities.Deserialize<List<DigitalOutputLookupData>>(response.ZipData[key]);
						break;

					// FieldList is the list returned by GetInternalNumbers.
					case (int)DataIds.FieldList_ID:
						response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[key]);
						break;

					case (int)DataIds.FieldUnits_InUploadDownload_ID:
						response.FieldUnits_InUploadDownload = Utilities.Deserialize<List<IntBoolData>>(response.ZipData[key]);
						break;

					case (int)DataIds.FieldUnits_Lookup_ID:
						response.FieldUnits_Lookup = Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
						break;

					case (int)DataIds.GroupHeaders_ID:
						response.GroupsHeaders = Utilities.Deserialize<List<GroupHeader>>(response.ZipData[key]);
						break;

					// LookupData_ID and SrcDec_Lookup_ID both yield List<IOModuleLookupData> but
					// go to separate fields. LookupDataList is read by GetLookup and
					// GetLookupByDomain, while SrcDec_Lookup is read by Get and
					// UpdateFromResponse.
					case (int)DataIds.LookupData_ID:
						response.LookupDataList = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
						break;

					case (int)DataIds.Meter_Lookup_ID:
						response.Meter_Lookup = Utilities.Deserialize<List<MeterLookupData>>(response.ZipData[key]);
						break;

					case (int)DataIds.SrcDec_Lookup_ID:
						response.SrcDec_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
						break;

					// This entry carries the adapter list itself, so the callers' null checks on
					// SrcDecAdapters depend on Uncompress having run first.
					case (int)DataIds.SrcDecAdapters_ID:
						response.SrcDecAdapters = Utilities.Deserialize<List<SrcDecAdapter>>(response.ZipData[key]);
						break;

					// The only entry that deserializes to a dictionary, keyed by int. It is read
					// by GetSearchStrings.
					case (int)DataIds.SearchStrings_ID:
						response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[key]);
						break;

					case (int)DataIds.Sensor_Lookup_ID:
						response.Sensor_Lookup = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[key]);
						break;

					// ValidationList is the list returned by GetValidationList.
					case (int)DataIds.ValidationList_ID:
						response.ValidationList = Utilities.Deserialize<List<NameAddrValidationList>>(response.ZipData[key]);
						break;
				}
			}
		}
	}
}
