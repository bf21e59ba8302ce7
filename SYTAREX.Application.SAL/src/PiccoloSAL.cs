/*
 * Builds PiccoloRequest objects, sends them through the inherited ExecuteAsync to the piccolo
 * service (or to the scorpio service for sampling), and returns the relevant part of each
 * response. Data-returning calls pass the response through Uncompress first, which expands ZipData
 * entries into typed fields. They then return null instead of throwing when the response or the
 * expected list is absent. The list queries by field unit, ids or domain, and LoadFromResponse,
 * also copy lookups, project, totals and group headers into this instance's properties, so those
 * properties reflect the latest such call.
 */
using SYTAREX.Common;
using SYTAREX.Domain.DataClass;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Domain;
using static SYTAREX.Domain.Scorpio;

namespace SYTAREX.Application
{
    /// <summary>
    /// Holds the lookup state left by the last list query, so one instance serves both as a service
    /// gateway and as a cache of the lookups that came with the most recent result set.
    /// </summary>
    public class PiccoloSAL : CommonSAL<IPiccoloService>
    {
        /// <summary>
        /// This and the following lookup lists are replaced together by UpdateFromResponse; they
        /// keep whatever the response held, including null when the request did not ask for
        /// lookups.
        /// </summary>
        public List<DigitalOutputLookupData> DOsLookup { get; set; }
        public List<DigitalInputLookupData> DIsLookup { get; set; }
        public List<MeterLookupData> MetersLookup { get; set; }
        public List<SensorLookupData> SensorsLookup { get; set; }
        public List<SensorLookupData> AIsLookup { get; set; }
        public List<SensorLookupData> AOsLookup { get; set; }
        public List<LookupData> FieldUnitsLookup { get; set; }
        public List<IOModuleLookupData> PIULookup { get; set; }
        public List<IntBoolData> FieldUnitsInUploadDownload { get; set; }
        /// <summary>
        /// Only this class assigns the group headers, from the response's GroupsHeaders (ZipData
        /// key 7 when compressed).
        /// </summary>
        public List<GroupHeader> SubSystemGroups { get; private set; }
        public Domain.Project Project { get; set; }
        /// <summary>
        /// Fetches one unit by id; with includeIO the service is asked for element lookups, but
        /// they are not copied into the instance properties because this path skips
        /// UpdateFromResponse.
        /// </summary>
        public async Task<Piccolo> Get(int piccoloId, bool includeIO = false)
        {
            var piccoloService = ServiceHelper.GetService<IPiccoloService>();
            var request = new PiccoloRequest { SelectById = piccoloId, IncludeElementsLookups = includeIO};
            var response = await ExecuteAsync(piccoloService, (s) => s.GetData(request));

            // Uncompress tolerates a null response, so it can run before the null check below.
            Uncompress(response);

            // Zero results and more than one result are treated alike: both give null rather than
            // a partial or arbitrary pick.
            if (response == null || response.Piccolos == null || response.Piccolos.Count != 1)
                return null;
            return response.Piccolos[0];            
        }

        /// <summary>
        /// Batch fetch by ids that neither requests lookups nor touches instance state; an empty id
        /// list is sent as-is and the service decides the result.
        /// </summary>
        public async Task<List<Piccolo>> Get(List<int> ids)
        {
            var piccoloService = ServiceHelper.GetService<IPiccoloService>();
            var request = new PiccoloRequest { SelectByIds = ids };
            var response = await ExecuteAsync(piccoloService, (s) => s.GetData(request));

            Uncompress(response);

            if (response == null || response.Piccolos == null)
                return null;
            return response.Piccolos;            
        }

        /// <summary>
        /// Selects by the pair of field unit and internal number together; as with the id lookup,
        /// anything other than exactly one match yields null.
        /// </summary>
        public async Task<Piccolo> Get(int fieldUnitId, int internalNum)
        {
            var piccoloService = ServiceHelper.GetService<IPiccoloService>();
            var request = new PiccoloRequest { SelectInternalNum = internalNum, SelectFieldUnitId = fieldUnitId };
            var response = await ExecuteAsync(piccoloService, (s) => s.GetData(request));

            Uncompress(response);

            if (response == null || response.Piccolos == null || response.Piccolos.Count != 1)
                return null;
            return response.Piccolos[0];
        }

        /// <summary>
        /// Main list query for one field unit; groupBy, filters and sortFields pass straight into
        /// the request, and the null defaults leave filtering and sorting to the service.
        /// </summary>
        public async Task<List<Piccolo>> GetByFieldUnitId(int fieldUnitId, bool includeLookupData,
            bool includeProjectData, bool includeElementsCount,
            IccEntityType groupBy = IccEntityType.None,
            List<int> filters = null,
            List<int> sortFields = null)
        {
            var service = ServiceHelper.GetService<IPiccoloService>();
            var request = new PiccoloRequest()
            {
                SelectFieldUnitId = fieldUnitId,
                IncludeProjectData = includeProjectData,
                IncludeElementsLookups = includeLookupData,
                GetElementsCount = includeElementsCount,
                GroupBy = groupBy,
                Filters = filters,
                SortFields = sortFields
            };
            
            var response = await ExecuteAsync(service, (s) => s.GetData(request));

            Uncompress(response);

            if (response == null || response.Piccolos == null)
                return null;

            // Runs only after the null check, so a failed call leaves the previously cached
            // lookups and totals untouched.
            UpdateFromResponse(response);
            return response.Piccolos;
        }

        /// <summary>
        /// Same shape as GetByFieldUnitId but selects by id list and sends no grouping, filter or
        /// sort options.
        /// </summary>
        public async Task<List<Piccolo>> GetByIds(List<int> ids, bool includeLookupData, bool includeProjectData, bool includeElementsCount)
        {
            var service = ServiceHelper.GetService<IPiccoloService>();
            var request = new PiccoloRequest()
            {
                SelectByIds = ids,
                IncludeProjectData = includeProjectData,
                IncludeElementsLookups = includeLookupData,
                GetElementsCount = includeElementsCount
            };
            
            var response = await ExecuteAsync(service, (s) => s.GetData(request));

            Uncompress(response);

            if (response == null || response.Piccolos == null)
                return null;

            UpdateFromResponse(response);
            return response.Piccolos;
        }

        /// <summary>
        /// Overwrites every cached property unconditionally from the response; a field the response
        /// left null clears the cached value instead of keeping the old one. TimeStamp is the
        /// inherited one.
        /// </summary>
        private void UpdateFromResponse(PiccoloResponse response)
        {
            Project = response.Project;
            DOsLookup = response.DO_Lookup;
            DIsLookup = response.DI_Lookup;
            MetersLookup = response.Meter_Lookup;
            SensorsLookup = response.Sensor_Lookup;
            AIsLookup = response.AI_Lookup;
            AOsLookup = response.AO_Lookup;
            FieldUnitsLookup = response.FieldUnits_Lookup;
            PIULookup = response.PIU_Lookup;
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            TotalIRRInetMs = response.TotalIRRInetMs;
            TotalScorpios = response.TotalScorpios;
            SubSystemGroups = response.GroupsHeaders;
            TimeStamp = response.TimeStamp;
        }

        /// <summary>
        /// Domain-wide query that also sets SelectFieldUnitId from fieldUnit, whose default 0 is
        /// forwarded unchanged; unlike the field-unit query it never requests element counts.
        /// </summary>
        public async Task<List<Piccolo>> GetByDomainId(int domainId, bool includeLookupData, bool includeProjectData, IccEntityType groupBy = IccEntityType.None,
            List<int> filters = null, List<int> sortFields = null, int fieldUnit = 0)
        {
            var service = ServiceHelper.GetService<IPiccoloService>();
            var request = new PiccoloRequest()
            {
                SelectFieldUnitId = fieldUnit,
                SelectDomainId = domainId,
                IncludeProjectData = includeProjectData,
                IncludeElementsLookups = includeLookupData,
                GroupBy = groupBy,
                Filters = filters,
                SortFields = sortFields
            };
            
            var response = await ExecuteAsync(service, (s) => s.GetData(request));

            Uncompress(response);

            if (response == null || response.Piccolos == null)
                return null;

            UpdateFromResponse(response);
            return response.Piccolos;
        }

        /// <summary>
        /// Asks GetUsedIO with the module id placed in SelectById, and returns the IO lookup list
        /// (ZipData key 8 when compressed).
        /// </summary>
        public async Task<List<LookupData>> GetIOByModuleId(int moduleId)
        {
            var piccoloService = ServiceHelper.GetService<IPiccoloService>();
            var request = new PiccoloRequest { SelectById = moduleId };
            var response = await ExecuteAsync(piccoloService, (s) => s.GetUsedIO(request));

            Uncompress(response);

            if (response == null || response.IOLookupDataList == null)
                return null;
            return response.IOLookupDataList;
        }

        /// <summary>
        /// Sets only JustValidationList, so no selection key is sent and the result comes from the
        /// ValidationList field (ZipData key 15).
        /// </summary>
        public async Task<List<FUSlaveValidationList>> GetValidationList()
        {
            var piccoloService = ServiceHelper.GetService<IPiccoloService>();
            var request = new PiccoloRequest { JustValidationList = true };
            var response = await ExecuteAsync(piccoloService, (s) => s.GetData(request));

            Uncompress(response);

            if (response == null || response.ValidationList == null)
                return null;
            return response.ValidationList;
        }

        /// <summary>
        /// Saves a single unit through Update without the field flag; unlike SaveFromField(Piccolo)
        /// it calls the service even when the entity is unchanged.
        /// </summary>
        public async Task<Piccolo> Save(Piccolo piccolo)
        {
            // Argument check happens before any service lookup, so a null input never reaches the
            // service.
            if (piccolo == null)
                throw new ArgumentNullException("piccolo");

            IPiccoloService service = ServiceHelper.GetService<IPiccoloService>();
            var request = new PiccoloRequest()
            {
                DataList = new List<Piccolo>() { piccolo },
            };
            var response = await ExecuteAsync(service, (s) => s.Update(request));

            Uncompress(response);

            // The service must echo back exactly one unit for the save result to be returned;
            // otherwise the caller gets null.
            if (response == null || response.Piccolos == null || response.Piccolos.Count != 1)
                return null;

            return response.Piccolos[0];
        }

        public async Task<List<Piccolo>> Save(List<Piccolo> piccolos)
        {
            return await Save(piccolos, false);
        }

        public async Task<List<Piccolo>> SaveFromField(List<Piccolo> piccolos)
        {
            return await Save(piccolos, true);
        }

        /// <summary>
        /// Shared batch save; fromField is copied into UpdateFromField, which is the only
        /// difference between Save(list) and SaveFromField(list).
        /// </summary>
        async Task<List<Piccolo>> Save(List<Piccolo> piccolos, bool fromField)
        {
            if (piccolos == null)
                throw new ArgumentNullException("piccolos");

            var service = ServiceHelper.GetService<IPiccoloService>();
            var request = new PiccoloRequest()
            {
                DataList = piccolos,
                UpdateFromField = fromField
            };
            // The whole list goes in one Update request, and the returned list is the response's
            // Piccolos, not the caller's instances.
            var response = await ExecuteAsync(service, (s) => s.Update(request));

            Uncompress(response);

            if (response == null || response.Piccolos == null)
                return null;

            return response.Piccolos;
        }

        /// <summary>
        /// Field-originated single save that short-circuits on an Unchanged tracking state and
        /// returns the same instance without any service call.
        /// </summary>
        public async Task<Piccolo> SaveFromField(Piccolo piccolo)
        {
            if (piccolo == null)
                throw new ArgumentNullException("piccolo");
            if (piccolo.TrackingState == TrackableEntities.TrackingState.Unchanged)            
                return piccolo;

            var service = ServiceHelper.GetService<IPiccoloService>();
            var request = new PiccoloRequest()
            {
                DataList = new List<Piccolo>() { piccolo },
            };
            // The flag is set after construction but before the call, so the request is equivalent
            // to one built with UpdateFromField in its initializer.
            PiccoloResponse response = null;
            request.UpdateFromField = true;
            response = await ExecuteAsync(service, (s) => s.Update(request));

            Uncompress(response);

            if (response == null || response.Piccolos == null || response.Piccolos.Count != 1)
                return null;

            return response.Piccolos[0];
        }

        /// <summary>
        /// Triggers sampling on the scorpio service for a field unit; the response is discarded,
        /// and true is returned whenever the awaited call completes.
        /// </summary>
        public async Task<bool> Sample(int fieldUnitId)
        {
            IScorpioService service = ServiceHelper.GetService<IScorpioService>();
            ScorpioRequest request = new ScorpioRequest()
            {
                SelectFieldUnitId = fieldUnitId
            };
            await ExecuteAsync<IScorpioService, ScorpioResponse>(service, (s) => s.Sample(request));

            return true;
        }

        /// <summary>
        /// Lookup list for one PIU, with the PIU id carried in SelectById and served by
        /// GetLookupByPIU instead of GetData.
        /// </summary>
        public async Task<List<IOModuleLookupData>> GetLookupByPiuId(int piuId)
        {
            var piccoloService = ServiceHelper.GetService<IPiccoloService>();
            var request = new PiccoloRequest { SelectById = piuId };
            var response = await ExecuteAsync(piccoloService, (s) => s.GetLookupByPIU(request));

            Uncompress(response);

            if (response == null || response.LookupDataList == null)
                return null;
            return response.LookupDataList;            
        }

        /// <summary>
        /// Lookup-only query; domainId defaults to 0 and is always sent together with the field
        /// unit id.
        /// </summary>
        public async Task<List<IOModuleLookupData>> GetLookup(int fieldUnitId, int domainId = 0)
        {
            var piccoloService = ServiceHelper.GetService<IPiccoloService>();
            var request = new PiccoloRequest() { JustLookup = true, SelectFieldUnitId = fieldUnitId, SelectDomainId = domainId };
            var response = await ExecuteAsync(piccoloService, (s) => s.GetData(request));

            Uncompress(response);

            if (response == null || response.LookupDataList == null)
                return null;
            return response.LookupDataList;            
        }

        /// <summary>
        /// Same lookup-only query as GetLookup but with only the domain id set, leaving
        /// SelectFieldUnitId at its default.
        /// </summary>
        public async Task<List<IOModuleLookupData>> GetLookupByDomain(int domainId)
        {
            var piccoloService = ServiceHelper.GetService<IPiccoloService>();
            var request = new PiccoloRequest() { JustLookup = true, SelectDomainId = domainId };
            var response = await ExecuteAsync(piccoloService, (s) => s.GetData(request));

            Uncompress(response);

            if (response == null || response.LookupDataList == null)
                return null;
            return response.LookupDataList;
        }

        /// <summary>
        /// Internal numbers come back in FieldList (ZipData key 4), the same field used by the
        /// secondary-number query below.
        /// </summary>
        public async Task<List<IntValidationList>> GetInternalNumbers(int fieldUnitId)
        {
            var piccoloService = ServiceHelper.GetService<IPiccoloService>();
            var request = new PiccoloRequest { SelectFieldUnitId = fieldUnitId, JustInternalNumber = true };
            var response = await ExecuteAsync(piccoloService, (s) => s.GetData(request));

            Uncompress(response);

            if (response == null || response.FieldList == null)
                return null;
            return response.FieldList;
        }

        /// <summary>
        /// Differs from GetInternalNumbers only in the JustSecondaryInternalNumber flag; both read
        /// FieldList.
        /// </summary>
        public async Task<List<IntValidationList>> GetSecondaryInternalNumbers(int fieldUnitId)
        {
            var piccoloService = ServiceHelper.GetService<IPiccoloService>();
            var request = new PiccoloRequest { SelectFieldUnitId = fieldUnitId, JustSecondaryInternalNumber = true };
            var response = await ExecuteAsync(piccoloService, (s) => s.GetData(request));

            Uncompress(response);

            if (response == null || response.FieldList == null)
                return null;
            return response.FieldList;
        }

        /// <summary>
        /// Reports what uses the field unit's items via the JustUsingBy flag, returned in
        /// LookupDataList like the lookup queries.
        /// </summary>
        public async Task<List<IOModuleLookupData>> GetUsedBy(int fieldUnitId)
        {
            var piccoloService = ServiceHelper.GetService<IPiccoloService>();
            var request = new PiccoloRequest { JustUsingBy = true, SelectFieldUnitId = fieldUnitId };
            var response = await ExecuteAsync(piccoloService, (s) => s.GetData(request));

            Uncompress(response);

            if (response == null || response.LookupDataList == null)
                return null;
            return response.LookupDataList;
        }

        /// <summary>
        /// Totals are set by UpdateFromResponse alongside the lookups, so they describe the last
        /// list query's response.
        /// </summary>
        public int TotalIRRInetMs { get; set; }
        public int TotalScorpios { get; set; }

        /// <summary>
        /// Applies an already received response to this instance and returns its units; it neither
        /// calls Uncompress nor checks for null, so the response must be non-null and already
        /// expanded.
        /// </summary>
        public List<Piccolo> LoadFromResponse(PiccoloResponse response)
        {
            UpdateFromResponse(response);
            return response.Piccolos;
        }

        /// <summary>
        /// Forwards a reject notification; data is cast from uint to int, which in the default
        /// unchecked context wraps large values, for example 4294967295 becomes -1.
        /// </summary>
        public async Task HandleReject(ScorpioReject scorpioReject, int id, uint data)
        {
            var service = ServiceHelper.GetService<IPiccoloService>();
            PiccoloRejectRequest request = new PiccoloRejectRequest() { Id = id, Data = (int)data, RejectType = scorpioReject };
            await ExecuteAsync(service, (s) => s.HandleReject(request));
        }

        /// <summary>
        /// Convenience overload that passes 0 as data1 to the full event handler.
        /// </summary>
        public async Task<EntityDomainData> HandleEvent(ScorpioEvent scorpioEvent, int id, uint address, byte status, DateTime eventTime)
        {
            return await HandleEvent(scorpioEvent, id, address, 0, status, eventTime);
        }

        /// <summary>
        /// Packs the event into a PiccoloEventRequest and returns the service's EntityDomainData
        /// directly; no Uncompress step applies to this result.
        /// </summary>
        public async Task<EntityDomainData> HandleEvent(ScorpioEvent scorpioEvent, int id, uint address, int data1, byte status, DateTime eventTime)
        {
            var service = ServiceHelper.GetService<IPiccoloService>();
            var request = new PiccoloEventRequest()
            {
                EventType = scorpioEvent,
                Id = id,
                Time = eventTime,
                Address = address,
                Status = status,
                Data1 = data1
            };
            return await ExecuteAsync(service, (s) => s.HandleEvent(request));
        }

        /// <summary>
        /// Only the response itself is null-checked, so a response without search strings returns
        /// null through SearchStrings.
        /// </summary>
        public async Task<Dictionary<int, string>> GetSearchStrings(List<int> ids)
        {
            var piccoloService = ServiceHelper.GetService<IPiccoloService>();
            var request = new PiccoloRequest() { SelectByIds = ids };
            var response = await ExecuteAsync(piccoloService, (s) => s.GetSearchStrings(request));

            Uncompress(response);

            if (response == null)
                return null;
            return response.SearchStrings;
        }


        /// <summary>
        /// Expands each ZipData entry into its typed response field by integer key; keys outside 0
        /// to 15 are ignored, and an expanded entry replaces any value the field already had.
        /// </summary>
        internal static void Uncompress(PiccoloResponse response)
        {
            if (response == null || response.ZipData == null)
                return;

            // Several keys share a payload type, for example 0, 1 and 14 all hold sensor lookup
            // lists, so the key alone decides which field is filled. A response with keys 11 and 9
            // gets Piccolos and LookupDataList set and nothing else.
            foreach (int type in response.ZipData.Keys)
            {
                switch (type)
                {
                    case 0:
                        response.AI_Lookup = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[type]);
                        break;
                    case 1:
                        response.AO_Lookup = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[type]);
                        break;
                    case 2:
                        response.DI_Lookup = Utilities.Deserialize<List<DigitalInputLookupData>>(response.ZipData[type]);
                        break;
                    case 3:
                        response.DO_Lookup = Utilities.Deserialize<List<DigitalOutputLookupData>>(response.ZipData[type]);
                        break;
                    case 4:
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[type]);
                        break;
                    case 5:
                        response.FieldUnits_InUploadDownload = Utilities.Deserialize<List<IntBoolData>>(response.ZipData[type]);
                        break;
                    case 6:
                        response.FieldUnits_Lookup = Utilities.Deserialize<List<LookupData>>(response.ZipData[type]);
                        break;
                    case 7:
                        response.GroupsHeaders = Utilities.Deserialize<List<GroupHeader>>(response.ZipData[type]);
                        break;
                    case 8:
                        response.IOLookupDataList = Utilities.Deserialize<List<LookupData>>(response.ZipData[type]);
                        break;
                    case 9:
                        response.LookupDataList = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[type]);
                        break;
                    case 10:
                        response.Meter_Lookup = Utilities.Deserialize<List<MeterLookupData>>(response.ZipData[type]);
                        break;
                    case 11:
                        // Key 11 fills the unit list that the Get, GetBy and Save methods read
                        // after this call.
                        response.Piccolos = Utilities.Deserialize<List<Piccolo>>(response.ZipData[type]);
                        break;
                    case 12:
                        response.PIU_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[type]);
                        break;
                    case 13:
                        // Key 13 is the only entry deserialized as a dictionary rather than a
                        // list.
                        response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[type]);
                        break;
                    case 14:
                        response.Sensor_Lookup = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[type]);
                        break;
                    case 15:
                        response.ValidationList = Utilities.Deserialize<List<FUSlaveValidationList>>(response.ZipData[type]);
                        break;
                }
            }
        }
    }
}
