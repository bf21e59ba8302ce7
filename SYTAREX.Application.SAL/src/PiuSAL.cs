/*
 * Client-side access layer for PIU records. Most public methods resolve an IPIUService, build a
 * PIURequest or PIUEventRequest whose flags select a query, update, sampling or event, and await
 * it through the inherited ExecuteAsync. Responses pass through Uncompress, which fills the
 * response's typed lists from its ZipData entries, before any list is read. GetByFieldUnitId,
 * GetByDomainId, GetByIds and LoadFromResponse also copy the response's project, lookup lists,
 * group headers and timestamp into this object's properties through UpdateFromResponse, so those
 * properties reflect the latest such call. Single-PIU lookups and saves return null unless the
 * response holds exactly one PIU.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Domain.DataClass;
using SYTAREX.Resources;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using IoModuleLookupData = SYTAREX.Service.Interfaces.DataEntities.IOModuleLookupData;
using SensorLookupData = SYTAREX.Service.Interfaces.DataEntities.SensorLookupData;

namespace SYTAREX.Application
{
    public class PiuSAL : CommonSAL<IPIUService>
    {
        /// <summary>
        /// Lookup lists from the last response passed to UpdateFromResponse. Each one is reassigned
        /// on every such call, and it becomes null when that response's list is null.
        /// </summary>
        public List<DigitalOutputLookupData> DOsLookup { get; set; }
        public List<DigitalInputLookupData> DIsLookup { get; set; }
        public List<MeterLookupData> MetersLookup { get; set; }
        public List<SensorLookupData> SensorsLookup { get; set; }
        /// <summary>
        /// AIsLookup and AOsLookup share the SensorLookupData element type with SensorsLookup, but
        /// they are filled from separate response lists, AI_Lookup and AO_Lookup.
        /// </summary>
        public List<SensorLookupData> AIsLookup { get; set; }
        public List<SensorLookupData> AOsLookup { get; set; }

        public List<LookupData> FieldUnitsLookup
        { get; set; }

        /// <summary>
        /// Also set by Get(int, bool) when exactly one PIU comes back, so it can change while the
        /// other lookup properties stay as they were.
        /// </summary>
        public List<IoModuleLookupData> PiccoloLookup { get; set; }
        public List<IntBoolData> FieldUnitsInUploadDownload { get; set; }
        /// <summary>
        /// Only UpdateFromResponse assigns this, from the response's GroupsHeaders.
        /// </summary>
        public List<GroupHeader> SubSystemGroups { get; private set; }
        public Project Project { get; set; }

        /// <summary>
        /// Fetches one PIU by id and forwards includePiccoloes as IncludePiccoloes. On a single
        /// match it refreshes only PiccoloLookup and leaves the other lookup properties untouched.
        /// </summary>
        public async Task<PIU> Get(int id, bool includePiccoloes = false)
        {
            IPIUService service = ServiceHelper.GetService<IPIUService>();

            var request = new PIURequest()
            { SelectById = id, IncludePiccoloes = includePiccoloes };
            PIUResponse response = null;

            response = await ExecuteAsync<PIUResponse>(service, s => s.GetData(request));

            // Uncompress must run before the checks below, because lists that arrive only inside
            // ZipData stay null on the response until it runs.
            Uncompress(response);

            // Zero matches and several matches both yield null, so the caller cannot tell them
            // apart from the return value.
            if (response != null && response.PIUs != null && response.PIUs.Count == 1)
            {
                PiccoloLookup = response.Piccolo_Lookup;
                return response.PIUs[0];
            }
            return null;
        }

        /// <summary>
        /// Batch fetch by ids. Unlike GetByIds it leaves this object's lookup properties untouched.
        /// It returns the response list as given, with no check that its count matches ids.
        /// </summary>
        public async Task<List<PIU>> Get(List<int> ids)
        {
            IPIUService service = ServiceHelper.GetService<IPIUService>();

            var request = new PIURequest()
            { SelectByIds = ids };
            PIUResponse response = null;

            response = await ExecuteAsync<PIUResponse>(service, s => s.GetData(request));

            Uncompress(response);

            if (response != null && response.PIUs != null)
            {
                return response.PIUs;
            }
            return null;
        }

        /// <summary>
        /// Selects by field unit id together with internal number. It returns the PIU only when
        /// exactly one comes back.
        /// </summary>
        public async Task<PIU> Get(int fieldUnitId, int internalNum)
        {
            IPIUService service = ServiceHelper.GetService<IPIUService>();

            var request = new PIURequest()
            { SelectInternalNum = internalNum, SelectFieldUnitId = fieldUnitId };
            PIUResponse response = null;

            response = await ExecuteAsync<PIUResponse>(service, s => s.GetData(request));

            Uncompress(response);

            if (response != null && response.PIUs != null && response.PIUs.Count == 1)
            {
                return response.PIUs[0];
            }
            return null;
        }

        /// <summary>
        /// Loads the PIUs for a field unit, forwarding groupBy, filters and sortFields unchanged;
        /// filters and sortFields may be null. A non-null PIU list also replaces every lookup
        /// property, Project, SubSystemGroups and TimeStamp through UpdateFromResponse.
        /// </summary>
        public async Task<List<PIU>> GetByFieldUnitId(int fieldUnitId, bool includeLookupData, bool includeProjectData, bool includePiccoloes, IccEntityType groupBy = IccEntityType.Region,
            List<int> filters = null, List<int> sortFields = null)
        {
            IPIUService service = ServiceHelper.GetService<IPIUService>();

            var request = new PIURequest()
            {
                SelectFieldUnitId = fieldUnitId,
                IncludeProjectData = includeProjectData,
                IncludeElementsLookups = includeLookupData,
                IncludePiccoloes = includePiccoloes,
                GroupBy = groupBy,
                Filters = filters,
                SortFields = sortFields
            };
            PIUResponse response = null;

            response = await ExecuteAsync<PIUResponse>(service, s => s.GetData(request));

            Uncompress(response);

            // When PIUs is null nothing is copied, so the previous lookup state stays in place.
            if (response != null && response.PIUs != null)
            {
                UpdateFromResponse(response);
                return response.PIUs;
            }
            return null;
        }

        /// <summary>
        /// Copies the response's values straight into the properties without merging. A null list
        /// in the response therefore overwrites the previous value with null.
        /// </summary>
        private void UpdateFromResponse(PIUResponse response)
        {
            Project = response.Project;
            DOsLookup = response.DO_Lookup;
            DIsLookup = response.DI_Lookup;
            MetersLookup = response.Meter_Lookup;
            SensorsLookup = response.Sensor_Lookup;
            AIsLookup = response.AI_Lookup;
            AOsLookup = response.AO_Lookup;
            FieldUnitsLookup = response.FieldUnits_Lookup;
            PiccoloLookup = response.Piccolo_Lookup;
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            SubSystemGroups = response.GroupsHeaders;
            // TimeStamp is not declared in this class, so this sets the inherited property.
            TimeStamp = response.TimeStamp;
        }

        /// <summary>
        /// Same as GetByFieldUnitId, but it also sends SelectDomainId. fieldUnit defaults to 0, and
        /// that value is sent as SelectFieldUnitId unchanged.
        /// </summary>
        public async Task<List<PIU>> GetByDomainId(int domainId, bool includeLookupData, bool includeProjectData, bool includePiccoloes, IccEntityType groupBy = IccEntityType.Region,
            List<int> filters = null, List<int> sortFields = null, int fieldUnit = 0)
        {
            IPIUService service = ServiceHelper.GetService<IPIUService>();

            var request = new PIURequest()
            {
                SelectFieldUnitId = fieldUnit,
                SelectDomainId = domainId,
                IncludeProjectData = includeProjectData,
                IncludeElementsLookups = includeLookupData,
                IncludePiccoloes = includePiccoloes,
                GroupBy = groupBy,
                Filters = filters,
                SortFields = sortFields
            };
            PIUResponse response = null;

            response = await ExecuteAsync<PIUResponse>(service, s => s.GetData(request));

            Uncompress(response);

            if (response != null && response.PIUs != null)
            {
                UpdateFromResponse(response);
                return response.PIUs;
            }
            return null;
        }

        /// <summary>
        /// Selects by the unsigned address. It returns null unless exactly one PIU matches.
        /// </summary>
        public async Task<PIU> GetByAddress(uint address)
        {
            IPIUService service = ServiceHelper.GetService<IPIUService>();

            var request = new PIURequest()
            { SelectAddress = address };
            PIUResponse response = null;

            response = await ExecuteAsync<PIUResponse>(service, s => s.GetData(request));

            Uncompress(response);

            if (response != null && response.PIUs != null && response.PIUs.Count == 1)
            {
                return response.PIUs[0];
            }
            return null;
        }

        /// <summary>
        /// JustLookup asks for the IOModuleLookupData list only. The result comes from
        /// LookupDataList, not PIUs, and no properties on this object are updated.
        /// </summary>
        public async Task<List<IOModuleLookupData>> GetLookup(int fieldUnitId)
        {
            IPIUService service = ServiceHelper.GetService<IPIUService>();

            var request = new PIURequest()
            { JustLookup = true, SelectFieldUnitId = fieldUnitId };
            PIUResponse response = null;

            response = await ExecuteAsync<PIUResponse>(service, s => s.GetData(request));

            Uncompress(response);

            if (response != null && response.LookupDataList != null)
            {
                return response.LookupDataList;
            }
            return null;
        }

        /// <summary>
        /// Domain-wide variant of GetLookup. The only difference is that it sends SelectDomainId
        /// instead of SelectFieldUnitId.
        /// </summary>
        public async Task<List<IOModuleLookupData>> GetLookupByDomain(int domainId)
        {
            IPIUService service = ServiceHelper.GetService<IPIUService>();

            var request = new PIURequest()
            { JustLookup = true, SelectDomainId = domainId };
            PIUResponse response = null;

            response = await ExecuteAsync<PIUResponse>(service, s => s.GetData(request));

            Uncompress(response);

            if (response != null && response.LookupDataList != null)
            {
                return response.LookupDataList;
            }
            return null;
        }

        /// <summary>
        /// Sends no selector, only JustValidationList, and returns ValidationList, which Uncompress
        /// fills from the ValidaitonList ZipData key.
        /// </summary>
        public async Task<List<NameAddrValidationList>> GetValidationList()
        {
            IPIUService service = ServiceHelper.GetService<IPIUService>();

            var request = new PIURequest()
            { JustValidationList = true };
            PIUResponse response = null;

            response = await ExecuteAsync<PIUResponse>(service, s => s.GetData(request));

            Uncompress(response);

            if (response != null && response.ValidationList != null)
            {
                return response.ValidationList;
            }
            return null;
        }

        /// <summary>
        /// Sends the PIU as a one-element DataList to Update and returns the single PIU in the
        /// response, or null otherwise. Unlike SaveFromField(PIU), it does not skip unchanged
        /// entities, and UpdateFromField keeps its default value.
        /// </summary>
        public async Task<PIU> Save(PIU piu)
        {
            if (piu == null)
                throw new ArgumentNullException(nameof(piu));

            IPIUService service = ServiceHelper.GetService<IPIUService>();

            var request = new PIURequest()
            { DataList = new List<PIU>() { piu } };
            PIUResponse response = null;

            response = await ExecuteAsync<PIUResponse>(service, s => s.Update(request));

            Uncompress(response);

            if (response != null && response.PIUs != null && response.PIUs.Count == 1)
            {
                return response.PIUs[0];
            }
            return null;
        }

        /// <summary>
        /// The two public list saves differ only in the UpdateFromField flag they pass to the
        /// private overload.
        /// </summary>
        public async Task<List<PIU>> Save(List<PIU> pius)
        {
            return await Save(pius, false);
        }

        public async Task<List<PIU>> SaveFromField(List<PIU> pius)
        {
            return await Save(pius, true);
        }

        /// <summary>
        /// Only a null list is rejected; an empty list is still sent. The response list is returned
        /// as is, with no check of its count against pius.
        /// </summary>
        private async Task<List<PIU>> Save(List<PIU> pius, bool fromField)
        {
            if (pius == null)
                throw new ArgumentNullException(nameof(pius));

            IPIUService service = ServiceHelper.GetService<IPIUService>();

            var request = new PIURequest()
            {
                DataList = pius,
                UpdateFromField = fromField
            };
            PIUResponse response = null;

            response = await ExecuteAsync<PIUResponse>(service, s => s.Update(request));

            Uncompress(response);

            if (response != null && response.PIUs != null)
            {
                return response.PIUs;
            }
            return null;
        }

        /// <summary>
        /// Returns the same instance, without any service call, when its TrackingState is
        /// Unchanged. Otherwise it sends the PIU with UpdateFromField set to true and returns the
        /// single PIU in the response, or null.
        /// </summary>
        public async Task<PIU> SaveFromField(PIU piu)
        {
            if (piu == null)
                throw new ArgumentNullException(nameof(piu));

            if (piu.TrackingState == TrackableEntities.TrackingState.Unchanged)
                return piu;

            IPIUService service = ServiceHelper.GetService<IPIUService>();

            var request = new PIURequest()
            { DataList = new List<PIU>() { piu } };
            PIUResponse response = null;

            // Set after construction rather than in the initializer; either way it is in place
            // before the request is sent.
            request.UpdateFromField = true;
            response = await ExecuteAsync<PIUResponse>(service, s => s.Update(request));

            Uncompress(response);

            if (response != null && response.PIUs != null && response.PIUs.Count == 1)
            {
                return response.PIUs[0];
            }
            return null;
        }

        /// <summary>
        /// Asks the service to sample a field unit and discards the response body. Success is read
        /// from the inherited ErrorCode after the await, so any code other than NoErrors gives
        /// false.
        /// </summary>
        public async Task<bool> Sample(int fieldUnitId)
        {
            IPIUService service = ServiceHelper.GetService<IPIUService>();

            var request = new PIURequest()
            { SelectFieldUnitId = fieldUnitId };

            await ExecuteAsync<PIUResponse>(service, s => s.Sample(request));

            if (ErrorCode != SytarexServerErrorCodes.NoErrors)
                return false;

            return true;
        }

        /// <summary>
        /// JustInternalNumber limits the reply to FieldList, the IntValidationList entries for the
        /// field unit. PIUs and the lookup properties are not used.
        /// </summary>
        public async Task<List<IntValidationList>> GetInternalNumbers(int fieldUnitId)
        {
            IPIUService service = ServiceHelper.GetService<IPIUService>();

            var request = new PIURequest()
            { SelectFieldUnitId = fieldUnitId, JustInternalNumber = true };

            PIUResponse response = null;

            response = await ExecuteAsync<PIUResponse>(service, s => s.GetData(request));

            Uncompress(response);

            if (response != null && response.FieldList != null)
            {
                return response.FieldList;
            }
            return null;
        }

        /// <summary>
        /// Like Get(List&lt;int&gt;) but with include flags. When PIUs is non-null it also
        /// refreshes the lookup properties, Project and TimeStamp through UpdateFromResponse.
        /// </summary>
        public async Task<List<PIU>> GetByIds(List<int> ids, bool includeLookupData, bool includeProjectData, bool includePiccoloes)
        {
            IPIUService service = ServiceHelper.GetService<IPIUService>();

            var request = new PIURequest()
            {
                SelectByIds = ids,
                IncludeProjectData = includeProjectData,
                IncludeElementsLookups = includeLookupData,
                IncludePiccoloes = includePiccoloes
            };
            PIUResponse response = null;

            response = await ExecuteAsync<PIUResponse>(service, s => s.GetData(request));

            Uncompress(response);

            if (response != null && response.PIUs != null)
            {
                UpdateFromResponse(response);
                return response.PIUs;
            }
            return null;
        }

        /// <summary>
        /// Applies a response obtained elsewhere by copying its state into the properties and
        /// returning its PIUs. It does not call Uncompress, so lists still held only in ZipData are
        /// not picked up here.
        /// </summary>
        public List<PIU> LoadFromResponse(PIUResponse response)
        {
            UpdateFromResponse(response);
            return response.PIUs;
        }

        /// <summary>
        /// Overload for events without extra data; it forwards 0 as data1.
        /// </summary>
        public async Task<EntityDomainData> HandleEvent(PIU.PIUEvents pIUEvents, int id, uint address, byte status, DateTime eventTime)
        {
            return await HandleEvent(pIUEvents, id, address, 0, status, eventTime);
        }

        /// <summary>
        /// Builds a PIUEventRequest instead of a PIURequest and returns the service's
        /// EntityDomainData directly. No Uncompress step applies, because the result is not a
        /// PIUResponse.
        /// </summary>
        public async Task<EntityDomainData> HandleEvent(PIU.PIUEvents pIUEvents, int id, uint address, int data1, byte status, DateTime eventTime)
        {
            IPIUService service = ServiceHelper.GetService<IPIUService>();

            var request = new PIUEventRequest()
            {
                EventType = pIUEvents,
                Id = id,
                Time = eventTime,
                Address = address,
                Status = status,
                Data1 = data1
            };

            return await ExecuteAsync(service, s => s.HandleEvent(request));
        }

        /// <summary>
        /// Returns SearchStrings whenever the response itself is non-null, so the dictionary can
        /// still be null. Uncompress may have just unpacked it from ZipData.
        /// </summary>
        public async Task<Dictionary<int, string>> GetSearchStrings(List<int> ids)
        {
            IPIUService service = ServiceHelper.GetService<IPIUService>();

            var request = new PIURequest()
            { SelectByIds = ids };

            var response = await ExecuteAsync<PIUResponse>(service, s => s.GetSearchStrings(request));

            Uncompress(response);

            if (response != null)
            {
                return response.SearchStrings;
            }
            return null;
        }

        /// <summary>
        /// Each ZipData key is an int cast to Enums.ListType. Its serialized data is deserialized
        /// into the matching typed property, replacing whatever that property held, and keys
        /// without a case are skipped by the default branch. Because the method is static, code
        /// that holds a PIUResponse can unpack it without a PiuSAL instance.
        /// </summary>
        internal static void Uncompress(PIUResponse response)
        {
            // A response without ZipData is left as it arrived, with its plain lists intact.
            if (response == null || response.ZipData == null) return;
            foreach (int listType in response.ZipData.Keys)
            {
                switch ((Enums.ListType)listType)
                {
                    // The AI, AO and Sensor lookups all deserialize to List<SensorLookupData>,
                    // each into its own property.
                    case Enums.ListType.AI_Lookup:
                        response.AI_Lookup = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[listType]);
                        break;
                    case Enums.ListType.AO_Lookup:
                        response.AO_Lookup = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[listType]);
                        break;
                    case Enums.ListType.DI_Lookup:
                        response.DI_Lookup = Utilities.Deserialize<List<DigitalInputLookupData>>(response.ZipData[listType]);
                        break;
                    case Enums.ListType.DO_Lookup:
                        response.DO_Lookup = Utilities.Deserialize<List<DigitalOutputLookupData>>(response.ZipData[listType]);
                        break;
                    case Enums.ListType.FieldList:
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[listType]);
                        break;
                    case Enums.ListType.FieldUnits_InUploadDownload:
                        response.FieldUnits_InUploadDownload = Utilities.Deserialize<List<IntBoolData>>(response.ZipData[listType]);
                        break;
                    case Enums.ListType.FieldUnits_Lookup:
                        response.FieldUnits_Lookup = Utilities.Deserialize<List<LookupData>>(response.ZipData[listType]);
                        break;
                    case Enums.ListType.GroupsHeaders:
                        response.GroupsHeaders = Utilities.Deserialize<List<GroupHeader>>(response.ZipData[listType]);
                        break;
                    // LookupDataList and Piccolo_Lookup share the IOModuleLookupData element type
                    // but are stored in different properties, read by GetLookup and the
                    // PiccoloLookup copy respectively.
                    case Enums.ListType.LookupDataList:
                        response.LookupDataList = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[listType]);
                        break;
                    case Enums.ListType.Meter_Lookup:
                        response.Meter_Lookup = Utilities.Deserialize<List<MeterLookupData>>(response.ZipData[listType]);
                        break;
                    case Enums.ListType.Piccolo_Lookup:
                        response.Piccolo_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[listType]);
                        break;
                    case Enums.ListType.PIUs:
                        response.PIUs = Utilities.Deserialize<List<PIU>>(response.ZipData[listType]);
                        break;
                    case Enums.ListType.SearchStrings:
                        response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[listType]);
                        break;
                    case Enums.ListType.Sensor_Lookup:
                        response.Sensor_Lookup = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[listType]);
                        break;
                    // The ValidaitonList key fills the ValidationList property that
                    // GetValidationList returns.
                    case Enums.ListType.ValidaitonList:
                        response.ValidationList = Utilities.Deserialize<List<NameAddrValidationList>>(response.ZipData[listType]);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
