/*
 * Client-side access layer for SrcDec records and their related lookup lists, all served by
 * ISrcDecService. Each public method builds a SrcDecRequest (or a reject/event request), flags
 * what to select or include, and sends it through ExecuteAsync. Uncompress then expands any
 * ZipData entries into the response's typed fields, and only after that is the response
 * null-checked and read. The list queries by field unit, ids and domain also pass the response to
 * UpdateFromResponse. That copies project data, lookups, totals and group headers into this
 * object's public properties, so those properties reflect whichever of those calls last succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.ServiceModel;
using SYTAREX.Resources;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Domain;
using SYTAREX.Domain.DataClass;
using SYTAREX.Common;

namespace SYTAREX.Application
{
  /// <summary>
  /// Holds per-instance state: the lookup, extra-data and project properties are written by
  /// UpdateFromResponse, while the single-item, save, lookup and event methods leave them
  /// untouched.
  /// </summary>
  public class SrcDecSAL : CommonSAL<ISrcDecService>
  {
    #region Public Properties

    // Metadata
    public List<DigitalOutputLookupData> DOsLookup { get; set; }
    /// <summary>
    /// The lookup lists are replaced wholesale on each update, so a response that lacks a list sets
    /// the property to null rather than keeping the earlier list.
    /// </summary>
    public List<DigitalInputLookupData> DIsLookup { get; set; }
    public List<MeterLookupData> MetersLookup { get; set; }
    public List<SensorLookupData> SensorsLookup { get; set; }
    public List<SensorLookupData> AIsLookup { get; set; }
    public List<SensorLookupData> AOsLookup { get; set; }
    public List<LookupData> FieldUnitsLookup { get; set; }
    public List<IOModuleLookupData> AdapterLookup { get; set; }

    // Extra data
    public List<IntBoolData> FieldUnitsInUploadDownload { get; set; }
    /// <summary>
    /// Only UpdateFromResponse writes this, because the setter is private.
    /// </summary>
    public List<GroupHeader> SubSystemGroups { get; private set; }

    // Project data
    public Project Project { get; set; }

    #endregion

    #region Public Methods
    /// <summary>
    /// includeIO asks the service for element lookups, but this overload never calls
    /// UpdateFromResponse, so those lookups are discarded. Returns null unless exactly one record
    /// comes back: zero matches or two matches both yield null.
    /// </summary>
    public async Task<SrcDec> Get(int SrcDecId, bool includeIO = false)
    {
      var client = ServiceHelper.GetService<ISrcDecService>();
      var request = new SrcDecRequest { SelectById = SrcDecId, IncludeElementsLookups = includeIO };
      SrcDecResponse response = null;
      response = await ExecuteAsync(client, s => s.GetData(request));
      // Uncompress must run before the count check because SrcDecs may arrive only inside ZipData.
      // It tolerates a null response, so calling it before the null test is harmless.
      Uncompress(response);
      if (response == null || response.SrcDecs == null || response.SrcDecs.Count != 1)
        return null;

      return response.SrcDecs[0];
    }

    /// <summary>
    /// Returns the list as received, which may be empty or shorter than ids. No count check is made
    /// and no properties are updated.
    /// </summary>
    public async Task<List<SrcDec>> Get(List<int> ids)
    {
      var client = ServiceHelper.GetService<ISrcDecService>();
      var request = new SrcDecRequest { SelectByIds = ids };
      SrcDecResponse response = null;
      response = await ExecuteAsync(client, s => s.GetData(request));
      Uncompress(response);
      if (response == null || response.SrcDecs == null)
        return null;

      return response.SrcDecs;
    }

    /// <summary>
    /// Selects by the pair of field unit id and internal number. As with the id overload, anything
    /// other than exactly one match gives null.
    /// </summary>
    public async Task<SrcDec> Get(int fieldUnitId, int internalNum)
    {
      var client = ServiceHelper.GetService<ISrcDecService>();
      var request = new SrcDecRequest();
      request.SelectInternalNum = internalNum;
      request.SelectFieldUnitId = fieldUnitId;
      SrcDecResponse response = null;
      response = await ExecuteAsync(client, s => s.GetData(request));
      Uncompress(response);
      if (response == null || response.SrcDecs == null || response.SrcDecs.Count != 1)
        return null;

      return response.SrcDecs[0];
    }

    /// <summary>
    /// filters and sortFields are forwarded as given, including null, and groupBy defaults to the
    /// IccEntityType value 0. When SrcDecs is null the method returns null before
    /// UpdateFromResponse, so the properties keep the values from the previous successful call.
    /// </summary>
    public async Task<List<SrcDec>> GetByFieldUnitId(int fieldUnitId, bool includeLookupData, bool includeProjectData, bool includeElementsCount, 
      IccEntityType groupBy = 0, List<int> filters = null, List<int> sortFields = null)
    {
      var client = ServiceHelper.GetService<ISrcDecService>();
      var request = new SrcDecRequest
      {
        SelectFieldUnitId = fieldUnitId,
        IncludeProjectData = includeProjectData,
        IncludeElementsLookups = includeLookupData,
        GetElementsCount = includeElementsCount,
        GroupBy = groupBy,
        Filters = filters,
        SortFields = sortFields
      };
      SrcDecResponse response = null;
      response = await ExecuteAsync(client, s => s.GetData(request));
      Uncompress(response);
      if (response == null || response.SrcDecs == null)
        return null;

      // State is copied only after the null check, so a failed or empty response never clears the
      // properties.
      UpdateFromResponse(response);
      return response.SrcDecs;
    }

    public async Task<List<SrcDec>> GetByIds(List<int> ids, bool includeLookupData, bool includeProjectData, bool includeElementsCount)
    {
      var client = ServiceHelper.GetService<ISrcDecService>();
      var request = new SrcDecRequest
      {
        SelectByIds = ids,
        IncludeProjectData = includeProjectData,
        IncludeElementsLookups = includeLookupData,
        GetElementsCount = includeElementsCount
      };
      SrcDecResponse response = null;
      response = await ExecuteAsync(client, s => s.GetData(request));
      Uncompress(response);
      if (response == null || response.SrcDecs == null)
        return null;

      UpdateFromResponse(response);
      return response.SrcDecs;
    }

    /// <summary>
    /// Copies every field unconditionally, with no null check on response itself. Callers guarantee
    /// a non-null response, and GetByFieldUnitId, GetByIds and GetByDomainId also require a
    /// non-null SrcDecs before calling.
    /// </summary>
    private void UpdateFromResponse(SrcDecResponse response)
    {
      Project = response.Project;
      DOsLookup = response.DO_Lookup;
      DIsLookup = response.DI_Lookup;
      MetersLookup = response.Meter_Lookup;
      SensorsLookup = response.Sensor_Lookup;
      AIsLookup = response.AI_Lookup;
      AOsLookup = response.AO_Lookup;
      FieldUnitsLookup = response.FieldUnits_Lookup;
      AdapterLookup = response.Adapter_Lookup;
      FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
      TotalSrcDecs = response.TotalSrcDecs;
      SubSystemGroups = response.GroupsHeaders;
      TimeStamp = response.TimeStamp;
    }

    /// <summary>
    /// fieldUnit defaults to 0 and is sent as SelectFieldUnitId alongside the domain id. Unlike
    /// GetByFieldUnitId, there is no element-count flag here.
    /// </summary>
    public async Task<List<SrcDec>> GetByDomainId(int domainId, bool includeLookupData, bool includeProjectData,
      IccEntityType groupBy = 0, List<int> filters = null, List<int> sortFields = null, int fieldUnit = 0)
    {
      var client = ServiceHelper.GetService<ISrcDecService>();
      var request = new SrcDecRequest
      {
        SelectFieldUnitId = fieldUnit,
        SelectDomainId = domainId,
        IncludeProjectData = includeProjectData,
        IncludeElementsLookups = includeLookupData,
        GroupBy = groupBy,
        Filters = filters,
        SortFields = sortFields
      };
      SrcDecResponse response = null;
      response = await ExecuteAsync(client, s => s.GetData(request));
      Uncompress(response);
      if (response == null || response.SrcDecs == null)
        return null;

      UpdateFromResponse(response);
      return response.SrcDecs;
    }

    /// <summary>
    /// Reuses SelectById to carry the module id and calls the separate GetUsedIO operation, reading
    /// IOLookupDataList rather than SrcDecs.
    /// </summary>
    public async Task<List<LookupData>> GetIOByModuleId(int moduleId)
    {
      var client = ServiceHelper.GetService<ISrcDecService>();
      var request = new SrcDecRequest { SelectById = moduleId };
      SrcDecResponse response = null;
      response = await ExecuteAsync(client, s => s.GetUsedIO(request));
      Uncompress(response);

      if (response == null || response.IOLookupDataList == null)
        return null;
      return response.IOLookupDataList;
    }

    /// <summary>
    /// Sets no selector, only JustValidationList, and reads ValidationList from the ordinary
    /// GetData operation.
    /// </summary>
    public async Task<List<FUSlaveValidationList>> GetValidationList()
    {
      var client = ServiceHelper.GetService<ISrcDecService>();
      var request = new SrcDecRequest { JustValidationList = true };
      SrcDecResponse response = null;
      response = await ExecuteAsync(client, s => s.GetData(request));
      Uncompress(response);

      if (response == null || response.ValidationList == null)
        return null;
      return response.ValidationList;
    }

    /// <summary>
    /// A null argument throws before any service call. The single entity is wrapped in a one-item
    /// DataList, and the result is null unless exactly one saved record is returned.
    /// </summary>
    public async Task<SrcDec> Save(SrcDec SrcDec)
    {
      if (SrcDec == null)
        throw new ArgumentNullException("SrcDec");

      var client = ServiceHelper.GetService<ISrcDecService>();
      var request = new SrcDecRequest();
      request.DataList = new List<SrcDec> { SrcDec };
      SrcDecResponse response = null;
      response = await ExecuteAsync(client, s => s.Update(request));
      Uncompress(response);
      if (response == null || response.SrcDecs == null || response.SrcDecs.Count != 1)
        return null;

      return response.SrcDecs[0];
    }

    /// <summary>
    /// Both public list overloads share the private Save. This one sends UpdateFromField false,
    /// while SaveFromField sends true.
    /// </summary>
    public async Task<List<SrcDec>> Save(List<SrcDec> SrcDecs)
    {
      return await Save(SrcDecs, false);
    }

    public async Task<List<SrcDec>> SaveFromField(List<SrcDec> SrcDecs)
    {
      return await Save(SrcDecs, true);
    }

    /// <summary>
    /// A null list throws; an empty list is still sent to the service. The returned list is not
    /// checked against the number of items sent.
    /// </summary>
    private async Task<List<SrcDec>> Save(List<SrcDec> SrcDecs, bool fromField)
    {
      if (SrcDecs == null)
        throw new ArgumentNullException("SrcDecs");

      var client = ServiceHelper.GetService<ISrcDecService>();
      var request = new SrcDecRequest();
      request.DataList = SrcDecs;
      request.UpdateFromField = fromField;
      SrcDecResponse response = null;
      response = await ExecuteAsync(client, s => s.Update(request));
      Uncompress(response);
      if (response == null || response.SrcDecs == null)
        return null;

      return response.SrcDecs;
    }

    public async Task<SrcDec> SaveFromField(SrcDec SrcDec)
    {
      if (SrcDec == null)
        throw new ArgumentNullException("SrcDec");

      // An unchanged entity is returned as the same instance without a service call. The list
      // overload has no such shortcut and sends every item.
      if (SrcDec.TrackingState == TrackableEntities.TrackingState.Unchanged)
        return SrcDec;

      var client = ServiceHelper.GetService<ISrcDecService>();
      var request = new SrcDecRequest();
      request.DataList = new List<SrcDec> { SrcDec };
      SrcDecResponse response = null;
      request.UpdateFromField = true;
      response = await ExecuteAsync(client, s => s.Update(request));
      Uncompress(response);
      if (response == null || response.SrcDecs == null || response.SrcDecs.Count != 1)
        return null;

      return response.SrcDecs[0];
    }

    /// <summary>
    /// The response is not inspected, so true comes back whenever the awaited call completes.
    /// </summary>
    public async Task<bool> Sample(int fieldUnitId, int id)
    {
      var client = ServiceHelper.GetService<ISrcDecService>();
      var request = new SrcDecRequest { SelectFieldUnitId = fieldUnitId, SelectById = id, };
      await ExecuteAsync(client, s => s.Sample(request));
      return true;
    }

    /// <summary>
    /// The adapter id travels in SelectById, and the GetLookupByAdapter operation fills
    /// LookupDataList.
    /// </summary>
    public async Task<List<IOModuleLookupData>> GetLookupBySrcDecAdapterId(int adapterId)
    {
      var client = ServiceHelper.GetService<ISrcDecService>();
      var request = new SrcDecRequest();
      request.SelectById = adapterId;
      SrcDecResponse response = null;

      response = await ExecuteAsync(client, s => s.GetLookupByAdapter(request));
      Uncompress(response);

      if (response == null || response.LookupDataList == null)
        return null;

      return response.LookupDataList;
    }

    /// <summary>
    /// domainId defaults to 0. JustLookup makes GetData answer with LookupDataList instead of
    /// SrcDecs.
    /// </summary>
    public async Task<List<IOModuleLookupData>> GetLookup(int fieldUnitId, int domainId = 0)
    {
      var client = ServiceHelper.GetService<ISrcDecService>();
      var request = new SrcDecRequest();
      request.JustLookup = true;
      request.SelectFieldUnitId = fieldUnitId;
      request.SelectDomainId = domainId;
      SrcDecResponse response = null;

      response = await ExecuteAsync(client, s => s.GetData(request));
      Uncompress(response);

      if (response == null || response.LookupDataList == null)
        return null;

      return response.LookupDataList;
    }

    /// <summary>
    /// Same request shape as GetLookup, but SelectFieldUnitId is left at its default.
    /// </summary>
    public async Task<List<IOModuleLookupData>> GetLookupByDomain(int domainId)
    {
      var client = ServiceHelper.GetService<ISrcDecService>();
      var request = new SrcDecRequest();
      request.JustLookup = true;
      request.SelectDomainId = domainId;
      SrcDecResponse response = null;

      response = await ExecuteAsync(client, s => s.GetData(request));
      Uncompress(response);

      if (response == null || response.LookupDataList == null)
        return null;

      return response.LookupDataList;
    }

    /// <summary>
    /// JustInternalNumber makes the response fill FieldList, which this method returns.
    /// </summary>
    public async Task<List<IntValidationList>> GetInternalNumbers(int fieldUnitId)
    {
      var client = ServiceHelper.GetService<ISrcDecService>();
      var request = new SrcDecRequest();
      request.SelectFieldUnitId = fieldUnitId;
      request.JustInternalNumber = true;
      SrcDecResponse response = null;
      response = await ExecuteAsync(client, s => s.GetData(request));
      Uncompress(response);
      if (response == null || response.FieldList == null)
        return null;

      return response.FieldList;

    }

    /// <summary>
    /// JustUsingBy with a field unit id; the result comes back in LookupDataList.
    /// </summary>
    public async Task<List<IOModuleLookupData>> GetUsedBy(int fieldUnitId)
    {
      var client = ServiceHelper.GetService<ISrcDecService>();
      var request = new SrcDecRequest();
      request.JustUsingBy = true;
      request.SelectFieldUnitId = fieldUnitId;
      SrcDecResponse response = null;

      response = await ExecuteAsync(client, s => s.GetData(request));
      Uncompress(response);

      if (response == null || response.LookupDataList == null)
        return null;

      return response.LookupDataList;
    }

    /// <summary>
    /// Written here only by UpdateFromResponse, from response.TotalSrcDecs, besides the public
    /// setter.
    /// </summary>
    public int TotalSrcDecs { get; set; }

    /// <summary>
    /// Loads the data from the SrcDecResponse instance
    /// </summary>
    public List<SrcDec> LoadFromResponse(SrcDecResponse response)
    {
      // This does not call Uncompress, so any zipped data must already be expanded; Uncompress is
      // internal so callers in the same assembly can do that first. A null response throws
      // NullReferenceException inside UpdateFromResponse.
      UpdateFromResponse(response);
      return response.SrcDecs;
    }

    public async Task HandleReject(SrcDec.SrcDecReject srcDecReject, int id, uint data)
    {
      var client = ServiceHelper.GetService<ISrcDecService>();
      // The uint-to-int cast runs in the default unchecked context, so values above int.MaxValue
      // wrap to negatives, for example 4294967295 becomes -1.
      var request = new SrcDecRejectRequest { Id = id, Data = (int)data, RejectType = srcDecReject };
      await ExecuteAsync(client, s => s.HandleReject(request));
    }

    /// <summary>
    /// Convenience overload that forwards with data1 set to 0.
    /// </summary>
    public async Task<EntityDomainData> HandleEvent(SrcDec.SrcDecEvent srcDecEvent, int id, uint address, byte status, DateTime eventTime)
    {
      return await HandleEvent(srcDecEvent, id, address, 0, status, eventTime);
    }

    public async Task<EntityDomainData> HandleEvent(SrcDec.SrcDecEvent srcDecEvent, int id, uint address, int data1, byte status,
      DateTime eventTime)
    {
      var client = ServiceHelper.GetService<ISrcDecService>();
      // The service's EntityDomainData result is returned directly; no Uncompress or state update
      // applies to it.
      var request = new SrcDecEventRequest { EventType = srcDecEvent, Id = id, Time = eventTime, Address = address, Status = status, Data1 = data1 };
      return await ExecuteAsync(client, s => s.HandleEvent(request));
    }

    public async Task<EntityDomainData> HandleEvent(SrcDec.SrcDecEvent srcDecEvent, int id, SrcDecDiag diagData, DateTime eventTime)
    {
      var client = ServiceHelper.GetService<ISrcDecService>();
      // Diagnostic variant: Address, Status and Data1 are left at their defaults and DiagData is
      // sent instead.
      var request = new SrcDecEventRequest { EventType = srcDecEvent, Id = id, Time = eventTime, DiagData = diagData };
      return await ExecuteAsync(client, s => s.HandleEvent(request));
    }

    public async Task<Dictionary<int, string>> GetSearchStrings(List<int> ids)
    {
      var client = ServiceHelper.GetService<ISrcDecService>();
      var request = new SrcDecRequest { SelectByIds = ids };
      SrcDecResponse response = await ExecuteAsync(client, s => s.GetSearchStrings(request));
      Uncompress(response);
      // A non-null response can still yield null here, because SearchStrings is returned without a
      // check.
      if (response == null)
        return null;

      return response.SearchStrings;
    }
    #endregion

    /// <summary>
    /// Fills typed response fields from ZipData. Each recognised integer key is deserialized into
    /// its matching property, overwriting any value sent uncompressed, and unrecognised keys are
    /// ignored. A null response or null ZipData leaves everything unchanged.
    /// </summary>
    internal static void Uncompress(SrcDecResponse response)
    {
      if (response == null || response.ZipData == null)
        return;

      // The loop only assigns response properties and never changes ZipData itself, so enumerating
      // its Keys while reading values is valid.
      foreach (var key in response.ZipData.Keys)
      {
        switch (key)
        {
          // Three keys (AI_Lookup, AO_Lookup and Sensor_Lookup) deserialize to the same List of
          // SensorLookupData type, but each targets its own property, so the cases cannot be
          // merged.
          case (int)ZipDataKey.AI_Lookup:
            response.AI_Lookup = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[key]);
            break;
          case (int)ZipDataKey.AO_Lookup:
            response.AO_Lookup = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[key]);
            break;
          case (int)ZipDataKey.DI_Lookup:
            response.DI_Lookup = Utilities.Deserialize<List<DigitalInputLookupData>>(response.ZipData[key]);
            break;
          case (int)ZipDataKey.DO_Lookup:
            response.DO_Lookup = Utilities.Deserialize<List<DigitalOutputLookupData>>(response.ZipData[key]);
            break;
          case (int)ZipDataKey.FieldList:
            response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[key]);
            break;
          case (int)ZipDataKey.FieldUnits_InUploadDownload:
            response.FieldUnits_InUploadDownload = Utilities.Deserialize<List<IntBoolData>>(response.ZipData[key]);
            break;
          case (int)ZipDataKey.FieldUnits_Lookup:
            response.FieldUnits_Lookup = Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
            break;
          case (int)ZipDataKey.GroupsHeaders:
            response.GroupsHeaders = Utilities.Deserialize<List<GroupHeader>>(response.ZipData[key]);
            break;
          case (int)ZipDataKey.IOLookupDataList:
            response.IOLookupDataList = Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
            break;
          case (int)ZipDataKey.LookupDataList:
            response.LookupDataList = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
            break;
          case (int)ZipDataKey.Meter_Lookup:
            response.Meter_Lookup = Utilities.Deserialize<List<MeterLookupData>>(response.ZipData[key]);
            break;
          // A zipped SrcDecs entry replaces any plain list, and the Get methods' count checks run
          // against this result.
          case (int)ZipDataKey.SrcDecs:
            response.SrcDecs = Utilities.Deserialize<List<SrcDec>>(response.ZipData[key]);
            break;
          case (int)ZipDataKey.Adapter_Lookup:
            response.Adapter_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
            break;
          case (int)ZipDataKey.SearchStrings:
            response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[key]);
            break;
          case (int)ZipDataKey.Sensor_Lookup:
            response.Sensor_Lookup = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[key]);
            break;
          case (int)ZipDataKey.ValidationList:
            response.ValidationList = Utilities.Deserialize<List<FUSlaveValidationList>>(response.ZipData[key]);
            break;
        }
      }
    }
  }
}
