/*
 * Wraps the sensor DI service for a client screen and keeps some of each reply's data on the
 * instance. Each public call builds a SensorDIRequest, sends it through ExecuteAsync, and passes
 * any SensorDIResponse through Uncompress before checking it, because several reply fields can
 * arrive packed in ZipData. The list and single-item reads copy module lookups, upload/download
 * field units, group headers, counts and the connection preview into properties, so these
 * properties reflect the most recent call that filled them. The Sample methods and
 * SampleFromRemote judge success by the inherited ErrorCode rather than by a reply. The Sync
 * wrappers block the caller until the async version finishes.
 */
#region

using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Domain.DataClass;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

#endregion

namespace SYTAREX.Application
{
	/// <summary>
	/// This class have a real instance on the Application/Client side and have all the application data and operations associated with one UI 
	/// </summary>
	public class SensorDI_SAL : CommonSAL<ISensorDIService>
	{
		#region Properties

		/// <summary>
		/// Filled only by GetValidationList, together with ReportTableValidationList, from the
		/// reply's IO channel and report table lists.
		/// </summary>
		public List<IOChannelValidationList> IOValidationList { get; set; }
		public List<IOChannelValidationList> ReportTableValidationList { get; set; }
		/// <summary>
		/// The four module lookups are replaced by the field unit and domain list reads, by Get(id,
		/// lookups, preview) and by GetByAccessId. A call that returns null exits before assigning
		/// them, so they keep their earlier values.
		/// </summary>
		public List<IOModuleLookupData> ScorpiosLookup { get; set; }

		public List<IOModuleLookupData> PiccoloXRsLookup { get; set; }

		public List<IOModuleLookupData> IRRInetMSlavesLookup { get; set; }

		public List<IOModuleLookupData> LoaclModulesLookup { get; set; }

		/// <summary>
		/// Copied by the same four reads as the module lookups, and kept from the last one that
		/// returned data.
		/// </summary>
		public List<IntBoolData> FieldUnitsInUploadDownload { get; set; }

		/// <summary>
		/// Has a private setter, so only the field unit and domain list reads change it. They
		/// assign the reply's group headers even when those are null.
		/// </summary>
		public List<GroupHeader> SubSystemGroups { get; private set; }

		/// <summary>
		/// Set by Get(id, lookups, preview) and GetByAccessId from whatever preview the reply
		/// carries.
		/// </summary>
		public string PhysicalConnectionPreview { get; set; }

		#endregion

		#region Public methods

		/// <summary>
		/// Get sensor DIs assosiated with one field unit
		/// </summary>
		/// <param name="fieldUnitId"></param>
		/// <param name="includeProjectData"></param>
		/// <param name="includeElementsCount">includes TotalDataLoggers, TotalDIs, TotalVirtualMeters, and TotalMeters</param>
		/// <returns></returns>
		public async Task<List<SensorDI>> GetSensorDIsInFieldUnit(int fieldUnitId, bool includeProjectData, bool includeLookupData, bool includeElementsCount, IccEntityType groupBy = IccEntityType.None, List<int> filters = null, List<int> sortFields = null)
		{
			var service = ServiceHelper.GetService<ISensorDIService>();
			// Only the field unit id is set as a selector. Filters and sort fields are passed
			// through unchanged, including null.
			var request = new SensorDIRequest
			{
				SelectFieldUnitId = fieldUnitId,
				IncludeProjectData = includeProjectData,
				IncludeLookupElements = includeLookupData,
				GetElementsCount = includeElementsCount,
				GroupBy = groupBy,
				Filters = filters,
				SortFields = sortFields
			};

			// The code treats a null response as failure, so every read checks it below.
			var response = await ExecuteAsync(service, s => s.GetData(request));

			// Uncompress must run before the null check, because SensorDIs and the lookups may
			// arrive only inside ZipData. Checking first would report a compressed reply as empty.
			Uncompress(response);

			if (response == null || response.SensorDIs == null)
				return null;

			this.ScorpiosLookup = response.Scorpios_Lookup;
			this.PiccoloXRsLookup = response.Piccolos_Lookup;
			this.IRRInetMSlavesLookup = response.IRRInetMSlaves_Lookup;
			this.LoaclModulesLookup = response.LocalModules_Lookup;
			this.FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
			// The four totals are copied only when counts were requested. Otherwise they keep the
			// values from an earlier call.
			if (includeElementsCount)
			{
				this.TotalDataLoggers = response.TotalDataLoggers;
				this.TotalDIs = response.TotalDIs;
				this.TotalVirtualMeters = response.TotalVirtualMeters;
				this.TotalMeters = response.TotalMeters;
			}
			// Runs after the null check, so groups are replaced only when the reply held a sensor
			// list.
			SubSystemGroups = response.GroupsHeaders;
			return response.SensorDIs;
		}

		/// <summary>
		/// Get sensor DIs assosiated with one domain
		/// </summary>
		/// <param name="domainId"></param>
		/// <param name="includeProjectData"></param>
		/// <returns></returns>
		public async Task<List<SensorDI>> GetSensorDIsInDomain(int domainId, bool includeProjectData, bool includeLookupData, IccEntityType groupBy = IccEntityType.None, List<int> filters = null, List<int> sortFields = null)
		{
			var service = ServiceHelper.GetService<ISensorDIService>();
			// GetElementsCount is not set here, so this read never refreshes the totals.
			var request = new SensorDIRequest
			{
				SelectDomainId = domainId,
				IncludeProjectData = includeProjectData,
				IncludeLookupElements = includeLookupData,
				GroupBy = groupBy,
				Filters = filters,
				SortFields = sortFields
			};

			var response = await ExecuteAsync(service, s => s.GetData(request));

			Uncompress(response);

			if (response == null || response.SensorDIs == null)
				return null;

			this.ScorpiosLookup = response.Scorpios_Lookup;
			this.PiccoloXRsLookup = response.Piccolos_Lookup;
			this.IRRInetMSlavesLookup = response.IRRInetMSlaves_Lookup;
			this.LoaclModulesLookup = response.LocalModules_Lookup;
			this.FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
			SubSystemGroups = response.GroupsHeaders;

			return response.SensorDIs;
		}

		/// <summary>
		/// Gets Sensor DIs By Module Id
		/// </summary>
		/// <param name="moduleId">Module Id</param>
		/// <returns></returns>
		public async Task<List<SensorDI>> GetByModuleId(int moduleId, IOPhysicalConnectionType pct = IOPhysicalConnectionType.Unknown)
		{
			var service = ServiceHelper.GetService<ISensorDIService>();
			// The connection type is sent as a byte, cast through int from the enum. The default
			// Unknown is sent as well.
			var request = new SensorDIRequest
			{
				SelectModuleId = moduleId,
				SelectPhysicalConnectionType = (byte)((int)pct),
			};

			var response = await ExecuteAsync(service, s => s.GetData(request));

			Uncompress(response);

			// Nothing is cached here; the lookup properties keep their earlier values.
			if (response == null || response.SensorDIs == null)
				return null;

			return response.SensorDIs;
		}

		public SensorDI GetSync(int meterId)
		{
			SensorDI data = null;
			// Task.Run lets the async call resume on a pool thread instead of the caller's
			// synchronization context. This avoids the deadlock that Wait would cause on a UI
			// thread. Exceptions surface wrapped in an AggregateException.
			Task.Run(async () => { data = await Get(meterId); }).Wait();
			return data;
		}

		public async Task<SensorDI> Get(int meterId)
		{
			// Requests no lookups and no preview. The overload below still assigns the lookup
			// properties and the preview from whatever this reply carries for them.
			return await Get(meterId, false, false);
		}

		public async Task<SensorDI> Get(int meterId, bool includeLookupData, bool includeIOPreview)
		{
			var service = ServiceHelper.GetService<ISensorDIService>();
			var request = new SensorDIRequest
			{
				SelectById = meterId,
				IncludeLookupElements = includeLookupData,
				IncludeIOPreview = includeIOPreview,
			};

			var response = await ExecuteAsync(service, s => s.GetData(request));

			Uncompress(response);

			// Exactly one match is required: zero results or several results both give null.
			if (response == null || response.SensorDIs == null || response.SensorDIs.Count != 1)
				return null;

			this.ScorpiosLookup = response.Scorpios_Lookup;
			this.PiccoloXRsLookup = response.Piccolos_Lookup;
			this.IRRInetMSlavesLookup = response.IRRInetMSlaves_Lookup;
			this.LoaclModulesLookup = response.LocalModules_Lookup;
			this.FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
			this.PhysicalConnectionPreview = response.PhysicalConnectionPreview;
			return response.SensorDIs[0];
		}

		/// <summary>
		/// Returns the reply's list as is, without caching anything. Its order and count are
		/// whatever the service sends back.
		/// </summary>
		public async Task<List<SensorDI>> Get(List<int> ids)
		{
			var service = ServiceHelper.GetService<ISensorDIService>();
			var request = new SensorDIRequest
			{
				SelectByIds = ids,
			};

			var response = await ExecuteAsync(service, s => s.GetData(request));

			Uncompress(response);

			if (response == null || response.SensorDIs == null)
				return null;

			return response.SensorDIs;
		}

		/// <summary>
		/// Selects by name and, like the id read, returns null unless exactly one sensor matched.
		/// </summary>
		public async Task<SensorDI> Get(string name)
		{
			var service = ServiceHelper.GetService<ISensorDIService>();
			var request = new SensorDIRequest
			{
				SelectName = name,
			};

			var response = await ExecuteAsync(service, s => s.GetData(request));

			Uncompress(response);

			if (response == null || response.SensorDIs == null || response.SensorDIs.Count != 1)
				return null;

			return response.SensorDIs[0];
		}

		/// <summary>
		/// The digital input internal number is unique only within a field unit, so both are sent.
		/// A result count other than one gives null.
		/// </summary>
		public async Task<SensorDI> GetByDigtialInputInternalNumber(int fieldUnitId, int internalNum)
		{
			var service = ServiceHelper.GetService<ISensorDIService>();
			var request = new SensorDIRequest
			{
				SelectDigitalInputInternalNum = internalNum,
				SelectFieldUnitId = fieldUnitId
			};

			var response = await ExecuteAsync(service, s => s.GetData(request));

			Uncompress(response);

			if (response == null || response.SensorDIs == null || response.SensorDIs.Count != 1)
				return null;

			return response.SensorDIs[0];
		}

		/// <summary>
		/// Same as the digital input lookup, but matches the meter internal number within the field
		/// unit.
		/// </summary>
		public async Task<SensorDI> GetBySensorInternalNumber(int fieldUnitId, int internalNum)
		{
			var service = ServiceHelper.GetService<ISensorDIService>();
			var request = new SensorDIRequest
			{
				SelectMeterInternalNum = internalNum,
				SelectFieldUnitId = fieldUnitId
			};

			var response = await ExecuteAsync(service, s => s.GetData(request));

			Uncompress(response);

			if (response == null || response.SensorDIs == null || response.SensorDIs.Count != 1)
				return null;

			return response.SensorDIs[0];
		}

		/// <summary>
		/// With the JustDigitalInputInternalNumber flag the useful data is FieldList rather than
		/// SensorDIs, so FieldList is what gets checked and returned.
		/// </summary>
		public async Task<List<IntValidationList>> GetDigitalInputInternalNumbers(int fieldUnitId)
		{
			var service = ServiceHelper.GetService<ISensorDIService>();
			var request = new SensorDIRequest
			{
				SelectFieldUnitId = fieldUnitId,
				JustDigitalInputInternalNumber = true
			};

			var response = await ExecuteAsync(service, s => s.GetData(request));

			Uncompress(response);

			if (response == null || response.FieldList == null)
				return null;

			return response.FieldList;
		}

		/// <summary>
		/// Same pattern with JustMeterInternalNumber; the numbers again come back in FieldList.
		/// </summary>
		public async Task<List<IntValidationList>> GetMeterInternalNumbers(int fieldUnitId)
		{
			var service = ServiceHelper.GetService<ISensorDIService>();
			var request = new SensorDIRequest
			{
				SelectFieldUnitId = fieldUnitId,
				JustMeterInternalNumber = true
			};

			var response = await ExecuteAsync(service, s => s.GetData(request));

			Uncompress(response);

			if (response == null || response.FieldList == null)
				return null;

			return response.FieldList;
		}

		/// <summary>
		/// Success is judged only by ValidationList. The IO channel and report table lists are
		/// copied alongside it even if they are null.
		/// </summary>
		public async Task<List<NameAccessValidationList>> GetValidationList()
		{
			var service = ServiceHelper.GetService<ISensorDIService>();
			var request = new SensorDIRequest
			{
				JustValidationList = true
			};

			var response = await ExecuteAsync(service, s => s.GetData(request));

			Uncompress(response);

			if (response == null || response.ValidationList == null)
				return null;

			this.IOValidationList = response.IOChannelValidationList;
			this.ReportTableValidationList = response.ReportTableValidationList;

			return response.ValidationList;
		}

		/// <summary>
		/// Saves a sensorDI
		/// </summary>
		/// <param name="sensor">sensorDI to save</param>
		/// <returns>sensorDI as saved</returns>
		public async Task<SensorDI> Save(SensorDI sensor)
		{
			// Fails fast before any service call, so a null never reaches the request's DataList.
			if (sensor == null)
				throw new ArgumentNullException("sensor");

			var service = ServiceHelper.GetService<ISensorDIService>();
			var request = new SensorDIRequest
			{
				DataList = new List<SensorDI>() { sensor },
			};

			// Uses Update instead of GetData. The reply is expected to echo the one saved item,
			// and any other count returns null.
			var response = await ExecuteAsync(service, s => s.Update(request));

			Uncompress(response);

			if (response == null || response.SensorDIs == null || response.SensorDIs.Count != 1)
				return null;

			return response.SensorDIs[0];
		}
		/// <summary>
		/// Identical to Save except that UpdateFromField is set, which tells the service the change
		/// came from the field side.
		/// </summary>
		public async Task<SensorDI> SaveFromField(SensorDI sensor)
		{
			if (sensor == null)
				throw new ArgumentNullException("sensor");

			var service = ServiceHelper.GetService<ISensorDIService>();
			var request = new SensorDIRequest
			{
				UpdateFromField = true,
				DataList = new List<SensorDI>() { sensor },
			};

			var response = await ExecuteAsync(service, s => s.Update(request));

			Uncompress(response);

			if (response == null || response.SensorDIs == null || response.SensorDIs.Count != 1)
				return null;

			return response.SensorDIs[0];
		}

		/// <summary>
		/// Updates a list of sensorDIs
		/// </summary>
		/// <param name="meterDIs">sensorDIs to save</param>
		/// <returns>sensorDIs as saved</returns>
		public async Task<List<SensorDI>> Save(List<SensorDI> meterDIs)
		{
			// Delegates to the private overload with fromField false.
			return await Save(meterDIs, false);
		}

		public async Task<List<SensorDI>> SaveFromField(List<SensorDI> meterDIs)
		{
			return await Save(meterDIs, true);
		}

		/// <summary>
		/// Shared by both list saves. Unlike the single-item save, it returns the reply's SensorDIs
		/// without checking the count, so the result may be null or differ in length from the
		/// input.
		/// </summary>
		private async Task<List<SensorDI>> Save(List<SensorDI> meterDIs, bool fromField)
		{
			if (meterDIs == null)
				throw new ArgumentNullException("meterDIs");

			var service = ServiceHelper.GetService<ISensorDIService>();
			var request = new SensorDIRequest
			{
				DataList = meterDIs,
				UpdateFromField = fromField
			};

			var response = await ExecuteAsync(service, s => s.Update(request));

			Uncompress(response);

			if (response == null)
				return null;

			return response.SensorDIs;
		}

		/// <summary>
		/// Blocks through Task.Run like GetSync. The defaults of 0 for sensorId and true for
		/// cosOnly are sent to the service unchanged.
		/// </summary>
		public bool SampleSync(int fieldUnitId, int sensorId = 0, bool cosOnly = true)
		{
			var result = false;

			Task.Run(async () => { result = await Sample(fieldUnitId, sensorId, cosOnly); }).Wait();

			return result;
		}

		public async Task<bool> Sample(int fieldUnitId, bool cosOnly = true)
		{
			// Passes 0 as the sensor id, so only the field unit selects what is sampled.
			return await Sample(fieldUnitId, 0, cosOnly);
		}

		public async Task<bool> Sample(int fieldUnitId, int sensorId, bool cosOnly = true)
		{
			var service = ServiceHelper.GetService<ISensorDIService>();

			var request = new SensorDIRequest
			{
				SelectFieldUnitId = fieldUnitId,
				SelectById = sensorId,
				SampleWithCOS = cosOnly,
			};

			// The reply is discarded. Any ErrorCode other than NoError afterwards yields false.
			await ExecuteAsync(service, s => s.Sample(request));

			if (ErrorCode != SytarexServerErrorCodes.NoError)
				return false;

			return true;
		}

		/// <summary>
		/// Sends several field units in one request, with the same sensor id and COS flag for all
		/// of them.
		/// </summary>
		public async Task<bool> Sample(List<int> fieldUnitIds, int sensorId, bool cosOnly = true)
		{
			var service = ServiceHelper.GetService<ISensorDIService>();

			var request = new SensorDIRequest
			{
				SelectFieldUnitIds = fieldUnitIds,
				SelectById = sensorId,
				SampleWithCOS = cosOnly,
			};

			await ExecuteAsync(service, s => s.Sample(request));

			if (ErrorCode != SytarexServerErrorCodes.NoError)
				return false;

			return true;
		}

		/// <summary>
		/// Sets field unit, domain and sensor selectors together. The service decides how they
		/// combine.
		/// </summary>
		public async Task<bool> Sample(int fieldUnitId, int domainId, int sensorId, bool cosOnly = true)
		{
			var service = ServiceHelper.GetService<ISensorDIService>();

			var request = new SensorDIRequest
			{
				SelectFieldUnitId = fieldUnitId,
				SelectDomainId = domainId,
				SelectById = sensorId,
				SampleWithCOS = cosOnly,
			};

			await ExecuteAsync(service, s => s.Sample(request));

			if (ErrorCode != SytarexServerErrorCodes.NoError)
				return false;

			return true;
		}

		public async Task<List<SensorLookupData>> GetLookupsByIds(List<int> ids)
		{
			var service = ServiceHelper.GetService<ISensorDIService>();

			// JustLookup makes the reply carry LookupDataList instead of full sensors.
			var request = new SensorDIRequest
			{
				JustLookup = true,
				SelectByIds = ids
			};

			var response = await ExecuteAsync(service, s => s.GetData(request));

			Uncompress(response);

			if (response == null || response.LookupDataList == null)
				return null;

			return response.LookupDataList;
		}

		public async Task<List<SensorLookupData>> GetSensorLookupInFieldUnit(int fieldUnitId, List<int> filters = null, List<int> sortFields = null)
		{
			var service = ServiceHelper.GetService<ISensorDIService>();

			var request = new SensorDIRequest
			{
				SelectFieldUnitId = fieldUnitId,
				JustLookup = true,
				Filters = filters,
				SortFields = sortFields
			};

			var response = await ExecuteAsync(service, s => s.GetData(request));

			Uncompress(response);

			// The null-conditional gives the same result as the explicit checks elsewhere: null
			// when either the reply or its list is missing.
			return response?.LookupDataList;
		}

		public async Task<List<SensorLookupData>> GetSensorLookupInDomain(int domainId, List<int> filters = null, List<int> sortFields = null)
		{
			var service = ServiceHelper.GetService<ISensorDIService>();

			var request = new SensorDIRequest
			{
				SelectDomainId = domainId,
				JustLookup = true,
				Filters = filters,
				SortFields = sortFields
			};

			var response = await ExecuteAsync(service, s => s.GetData(request));

			Uncompress(response);

			// Same as the field unit variant, but selects by domain.
			return response?.LookupDataList;
		}

		public List<SensorLookupData> GetLookupSync(int fieldUnitId)
		{
			List<SensorLookupData> data = null;
			// Blocks on GetLookup with the default domain id of 0.
			Task.Run(async () => { data = await GetLookup(fieldUnitId); }).Wait();
			return data;
		}

		public async Task<List<SensorLookupData>> GetLookup(int fieldUnitId, int domainId = 0)
		{
			var service = ServiceHelper.GetService<ISensorDIService>();

			// Field unit and domain are both sent. A caller that omits domainId sends 0.
			var request = new SensorDIRequest
			{
				JustLookup = true,
				SelectFieldUnitId = fieldUnitId,
				SelectDomainId = domainId
			};

			var response = await ExecuteAsync(service, s => s.GetData(request));

			Uncompress(response);

			if (response == null || response.LookupDataList == null)
				return null;

			return response.LookupDataList;
		}

		/// <summary>
		/// HandleEvent returns EntityDomainData rather than a SensorDIResponse, so there is nothing
		/// to Uncompress. The service result, or whatever ExecuteAsync gives on failure, is passed
		/// straight back.
		/// </summary>
		public async Task<EntityDomainData> HandleEvent(SensorDI.SensorDIEvent sensorDIEvent, int id, bool isDefective, DateTime time)
		{
			var service = ServiceHelper.GetService<ISensorDIService>();

			var request = new SensorDIEventRequest
			{
				Id = id,
				IsDefective = isDefective,
				EventType = sensorDIEvent,
				Time = time,
			};

			return await ExecuteAsync(service, s => s.HandleEvent(request));
		}

		/// <summary>
		/// Sends an UpdateNow event that carries the unpacked flow and the accumulator reading
		/// along with the time.
		/// </summary>
		public async Task<EntityDomainData> HandleUpdateNowEvent(int id, ushort unpackedFlow, uint accumulator, DateTime time)
		{
			var service = ServiceHelper.GetService<ISensorDIService>();

			var request = new SensorDIEventRequest
			{
				Id = id,
				Flow = unpackedFlow,
				Accumulator = accumulator,
				EventType = SensorDI.SensorDIEvent.UpdateNow,
				Time = time,
			};

			return await ExecuteAsync(service, s => s.HandleEvent(request));
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// The totals are written only by GetSensorDIsInFieldUnit when it is called with
		/// includeElementsCount.
		/// </summary>
		public int TotalDIs { get; set; }

		public int TotalVirtualMeters { get; set; }

		public int TotalMeters { get; set; }

		#endregion Public Properties

		public async Task<bool> SampleFromRemote(List<int> sensors)
		{
			// Uses None as the message type and 0 as the user id.
			return await SampleFromRemote(sensors, IccEntityType.None, 0);
		}

		public async Task<bool> SampleFromRemote(List<int> sensors, IccEntityType messageType, int userId)
		{
			var service = ServiceHelper.GetService<ISensorDIService>();
			// SelectModuleId carries the user id and SelectMeterInternalNum carries the message
			// type cast to int. The service side must read these fields the same way.
			var request = new SensorDIRequest
			{
				SelectByIds = sensors,
				SelectModuleId = userId,
				SelectMeterInternalNum = (int)messageType
			};

		    await ExecuteAsync(service, s => s.SampleFromRemote(request));

			// As with Sample, the reply is ignored and only ErrorCode decides the result.
			if (ErrorCode != SytarexServerErrorCodes.NoError)
				return false;
			return true;
		}

		/// <summary>
		/// Always asks for lookups and the IO preview, and caches them exactly as Get(id, lookups,
		/// preview) does. It requires a single match.
		/// </summary>
		public async Task<SensorDI> GetByAccessId(int accessId)
		{
			var service = ServiceHelper.GetService<ISensorDIService>();
			var request = new SensorDIRequest
			{
				AccessId = accessId,
				IncludeLookupElements = true,
				IncludeIOPreview = true
			};

			var response = await ExecuteAsync(service, s => s.GetData(request));

			Uncompress(response);

			if (response == null || response.SensorDIs == null || response.SensorDIs.Count != 1)
				return null;

			this.ScorpiosLookup = response.Scorpios_Lookup;
			this.PiccoloXRsLookup = response.Piccolos_Lookup;
			this.IRRInetMSlavesLookup = response.IRRInetMSlaves_Lookup;
			this.LoaclModulesLookup = response.LocalModules_Lookup;
			this.FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
			this.PhysicalConnectionPreview = response.PhysicalConnectionPreview;
			return response.SensorDIs[0];
		}



		/// <summary>
		/// Nothing is returned or checked, so a failed update is visible only through the inherited
		/// error state.
		/// </summary>
		public async Task UpdateLastSample(List<int> idsToUpdate)
		{
			var service = ServiceHelper.GetService<ISensorDIService>();
			var request = new SensorDIRequest
			{
				SelectByIds = idsToUpdate
			};

			await ExecuteAsync(service, s => s.UpdateLastSample(request));
		}

		public async Task<Dictionary<int, string>> GetSearchStrings(List<int> ids)
		{
			var service = ServiceHelper.GetService<ISensorDIService>();
			var request = new SensorDIRequest
			{
				SelectByIds = ids
			};

			var response = await ExecuteAsync(service, s => s.GetSearchStrings(request));

			Uncompress(response);

			// Only a null reply gives null. A reply without search strings still returns its
			// SearchStrings value, which may be null.
			if (response == null)
				return null;

			return response.SearchStrings;
		}

		public int TotalDataLoggers { get; set; }

		/// <summary>
		/// Each ZipData key picks one typed reply field, and its packed value is deserialized into
		/// that field, replacing any value already there. For example, key 10 fills SensorDIs and
		/// key 6 fills LookupDataList. Keys outside 0 to 12 are skipped. It is internal static, so
		/// other classes in the assembly can reuse it on any SensorDIResponse.
		/// </summary>
		internal static void Uncompress(SensorDIResponse response)
		{
			// A reply without ZipData is left untouched, and its plain fields are used as sent.
			if (response == null || response.ZipData == null)
				return;

			foreach (var key in response.ZipData.Keys)
			{
				switch (key)
				{
					// Key 0 holds FieldList, which the internal-number queries return.
					case 0:
						response.FieldList = SYTAREX.Common.Utilities.Deserialize<List<IntValidationList>>(response.ZipData[key]);
						break;
					case 1:
						response.FieldUnits_InUploadDownload = SYTAREX.Common.Utilities.Deserialize<List<IntBoolData>>(response.ZipData[key]);
						break;
					case 2:
						response.GroupsHeaders = SYTAREX.Common.Utilities.Deserialize<List<GroupHeader>>(response.ZipData[key]);
						break;
					case 3:
						response.IOChannelValidationList = SYTAREX.Common.Utilities.Deserialize<List<IOChannelValidationList>>(response.ZipData[key]);
						break;
					case 4:
						response.IRRInetMSlaves_Lookup = SYTAREX.Common.Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
						break;
					case 5:
						response.LocalModules_Lookup = SYTAREX.Common.Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
						break;
					case 6:
						response.LookupDataList = SYTAREX.Common.Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[key]);
						break;
					case 7:
						response.Piccolos_Lookup = SYTAREX.Common.Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
						break;
					case 8:
						response.Scorpios_Lookup = SYTAREX.Common.Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
						break;
					case 9:
						response.SearchStrings = SYTAREX.Common.Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[key]);
						break;
					case 10:
						// Key 10 holds the sensor list that most read methods check right after
						// this method runs.
						response.SensorDIs = SYTAREX.Common.Utilities.Deserialize<List<SensorDI>>(response.ZipData[key]);
						break;
					case 11:
						response.ValidationList = SYTAREX.Common.Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[key]);
						break;
					case 12:
						// Key 12 fills the report table list, which GetValidationList copies into
						// ReportTableValidationList.
						response.ReportTableValidationList = SYTAREX.Common.Utilities.Deserialize<List<IOChannelValidationList>>(response.ZipData[key]);
						break;
				}
			}
		}
	}
}
