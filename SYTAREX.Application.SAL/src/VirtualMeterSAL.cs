/*
 * A client-side access layer for virtual meters. Each method builds a VirtualMeterRequest, sends
 * it through ExecuteAsync to the IVirtualMeterService that ServiceHelper returns, and hands back
 * meters, lookup lists, validation lists or a success flag from the reply. Each method that keeps
 * a VirtualMeterResponse from the service first passes it to Uncompress, which turns the reply's
 * ZipData entries into its typed properties. The null and count checks that follow therefore also
 * see lists that arrived only in ZipData. Several reads then call FillLookup, which copies the
 * reply's side lists onto this instance, so those properties describe the most recent such call.
 * The Sync methods block on their async counterparts for synchronous callers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DomainProject = SYTAREX.Domain.Project;
using DomainVirtualMeter = SYTAREX.Domain.VirtualMeter;
using SYTAREX.Domain;
using SYTAREX.Domain.DataClass;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Common;

namespace SYTAREX.Application
{

    /// <summary>
    /// ExecuteAsync is not declared here and is called without qualification, so every service call
    /// goes through the base class CommonSAL.
    /// </summary>
    public class VirtualMeterSAL : CommonSAL<IVirtualMeterService>
    {
        /// <summary>
        /// A public field, not a property. FillLookup fills it from response.Meters, which is
        /// ZipData key 8 when zipped. Each fill replaces it rather than merging, and a reply
        /// without that list sets it to null.
        /// </summary>
        public List<MeterLookupData> MetersLookup;
        /// <summary>
        /// Only GetValidationList sets this, and only when that reply's ValidationList is non-null;
        /// every other call leaves it as it was.
        /// </summary>
        public List<IOChannelValidationList> ReportTableValidationList { get; set; }
        /// <summary>
        /// FillLookup copies this from MainLines_Lookup. Like the other lookup properties, it holds
        /// the value from the last reply that was filled, and it can be null.
        /// </summary>
        public List<MainLineLookupData> MainLinesLookup { get; set; }
        public List<FertPumpLookupData> FertPumpsLookup { get; set; }
        public List<IrrigationProgram> IrrigationPrograms { get; set; }
        /// <summary>
        /// FillLookup takes this from FieldUnits_InUploadDownload, which Uncompress fills from
        /// ZipData key 2.
        /// </summary>
        public List<IntBoolData> FieldUnitsInUploadDownload { get; set; }
        /// <summary>
        /// The setter is private and FillLookup is its only writer here, taking the reply's
        /// GroupsHeaders.
        /// </summary>
        public List<GroupHeader> SubSystemGroups { get; private set; }
        /// <summary>
        /// Queries by field unit and passes each flag, the grouping and the optional filter and
        /// sort lists straight into the request; null lists are sent as null. It returns null when
        /// the reply or its meter list is missing, and lookups and totals then keep their earlier
        /// values.
        /// </summary>
        public async Task<List<DomainVirtualMeter>> GetVirtualMetersInFieldUnit(int fieldUnitId, bool justFree, bool includeProjectData, bool includeLookupData, bool includeElementsCount, IccEntityType groupBy = 0, List<int> filters = null, List<int> sortFields = null)
        {
            var p = ServiceHelper.GetService<IVirtualMeterService>();

            var request = new VirtualMeterRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.IncludeProjectData = includeProjectData;
            request.GetElementsCount = includeElementsCount;
            request.IncludeElementsLookups = includeLookupData;
            request.JustFree = justFree;
            request.GroupBy = groupBy;
            request.Filters = filters;
            request.SortFields = sortFields;
            VirtualMeterResponse response = null;
            response = await ExecuteAsync(p, s => s.GetData(request));
            // Unpacking must come before the check below, because the meter list may be present
            // only under ZipData key 11; checking first would return null for such a reply.
            Uncompress(response);

            if (response == null || response.VirtualMeters == null) return null;
            FillLookup(response);

            // The totals are copied only when counts were requested. Otherwise they keep whatever
            // an earlier call set, so read them only after a call with includeElementsCount true.
            if (includeElementsCount)
            {
                this.TotalDataLoggers = response.TotalDataLoggers;
                this.TotalMeters = response.TotalMeters;
                this.TotalSensors = response.TotalSensors;
            }
            return response.VirtualMeters;
        }
        /// <summary>
        /// The same query as above, keyed by domain instead of field unit. It never requests
        /// element counts, so TotalMeters, TotalSensors and TotalDataLoggers are left unchanged.
        /// </summary>
        public async Task<List<DomainVirtualMeter>> GetVirtualMetersInDomain(int domainId, bool justFree, bool includeProjectData, bool includeLookupData, IccEntityType groupBy = 0, List<int> filters = null, List<int> sortFields = null)
        {
            var p = ServiceHelper.GetService<IVirtualMeterService>();

            var request = new VirtualMeterRequest();
            request.SelectDomainId = domainId;
            request.IncludeProjectData = includeProjectData;
            request.IncludeElementsLookups = includeLookupData;
            request.JustFree = justFree;
            request.GroupBy = groupBy;
            request.Filters = filters;
            request.SortFields = sortFields;
            VirtualMeterResponse response = null;
            response = await ExecuteAsync(p, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.VirtualMeters == null) return null;
            FillLookup(response);

            return response.VirtualMeters;
        }

        /// <summary>
        /// Runs Get on a pool thread and blocks on Wait until it ends. A fault inside Get reaches
        /// the caller as an AggregateException from Wait, and a missing or non-single result yields
        /// null.
        /// </summary>
        public DomainVirtualMeter GetSync(int virtualMeterId)
        {
            DomainVirtualMeter data = null;
            Task.Run(async () =>
            {
                data = await Get(virtualMeterId);
            }).Wait();
            return data;
        }
        /// <summary>
        /// Passes includeLookupData as false, so lookups are not requested, but FillLookup still
        /// runs on a single result and overwrites the instance lookups with whatever the reply
        /// holds.
        /// </summary>
        public async Task<DomainVirtualMeter> Get(int virtualMeterId)
        {
            return await Get(virtualMeterId, false);
        }
        public async Task<DomainVirtualMeter> Get(int virtualMeterId, bool includeLookupData)
        {
            var p = ServiceHelper.GetService<IVirtualMeterService>();

            var request = new VirtualMeterRequest();
            request.SelectById = virtualMeterId;
            request.IncludeElementsLookups = includeLookupData;
            VirtualMeterResponse response = null;
            response = await ExecuteAsync(p, s => s.GetData(request));
            Uncompress(response);

            // Any count other than one yields null, for example an empty list or two rows for one
            // id. In that case FillLookup is skipped and the instance lookups are not refreshed.
            if (response == null || response.VirtualMeters == null || response.VirtualMeters.Count != 1) return null;
            FillLookup(response);
            return response.VirtualMeters[0];
        }
        /// <summary>
        /// Assigns every lookup property from the reply, null values included, so after the call
        /// they describe only this reply. Project is taken from response.Project.
        /// </summary>
        private void FillLookup(VirtualMeterResponse response)
        {
            this.MetersLookup = response.Meters;
            this.Project = response.Project;
            this.MainLinesLookup = response.MainLines_Lookup;
            this.FertPumpsLookup = response.FertPumps_Lookup;
            this.IrrigationPrograms = response.IrrigationPrograms;
            this.FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            this.SubSystemGroups = response.GroupsHeaders;
            this.Project = response.Project;
        }

        public async Task<List<DomainVirtualMeter>> Get(List<int> ids)
        {
            return await Get(ids, false);
        }
        /// <summary>
        /// Returns the list as the service sends it. Nothing checks that it has one entry per id or
        /// that it keeps the order of ids, so asking for ids 3 and 5 may yield one row.
        /// </summary>
        public async Task<List<DomainVirtualMeter>> Get(List<int> ids, bool includeLookupData)
        {
            var p = ServiceHelper.GetService<IVirtualMeterService>();

            var request = new VirtualMeterRequest();
            request.IncludeElementsLookups = includeLookupData;
            request.SelectByIds = ids;
            VirtualMeterResponse response = null;
            response = await ExecuteAsync(p, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.VirtualMeters == null) return null;
            FillLookup(response);
            return response.VirtualMeters;
        }
        /// <summary>
        /// Looks up by name and requires exactly one match. Unlike Get by id, it never calls
        /// FillLookup, so the instance lookups stay as they were.
        /// </summary>
        public async Task<DomainVirtualMeter> Get(string name)
        {
            var p = ServiceHelper.GetService<IVirtualMeterService>();

            var request = new VirtualMeterRequest();
            request.SelectName = name;
            VirtualMeterResponse response = null;
            response = await ExecuteAsync(p, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.VirtualMeters == null || response.VirtualMeters.Count != 1) return null;
            return response.VirtualMeters[0];
        }
        /// <summary>
        /// Selects by SelectInternalNum within one field unit, with the same exactly-one rule as
        /// Get by name and no lookup refresh.
        /// </summary>
        public async Task<DomainVirtualMeter> Get(int fieldUnitId, int internalNum)
        {
            var p = ServiceHelper.GetService<IVirtualMeterService>();

            var request = new VirtualMeterRequest();
            request.SelectInternalNum = internalNum;
            request.SelectFieldUnitId = fieldUnitId;
            VirtualMeterResponse response = null;
            response = await ExecuteAsync(p, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.VirtualMeters == null || response.VirtualMeters.Count != 1) return null;
            return response.VirtualMeters[0];
        }
        /// <summary>
        /// Asks only for validation data. ReportTableValidationList is stored from the same reply,
        /// but only when ValidationList is present; a reply with just the report list leaves the
        /// property unchanged.
        /// </summary>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            var p = ServiceHelper.GetService<IVirtualMeterService>();

            var request = new VirtualMeterRequest();
            request.JustValidationList = true;
            VirtualMeterResponse response = null;
            response = await ExecuteAsync(p, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.ValidationList == null) return null;
            this.ReportTableValidationList = response.ReportTableValidationList;
            return response.ValidationList;
        }
        /// <summary>
        /// Asks only for the used-by list and returns it, either as sent or as unpacked from
        /// ZipData key 5.
        /// </summary>
        public async Task<List<LookupData>> GetUsedBy()
        {
            var p = ServiceHelper.GetService<IVirtualMeterService>();

            var request = new VirtualMeterRequest();
            request.JustUsedByList = true;
            VirtualMeterResponse response = null;
            response = await ExecuteAsync(p, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.LookupDataList == null) return null;
            return response.LookupDataList;
        }
        /// <summary>
        /// A blocking wrapper over Save(meter), with the same AggregateException and null behavior
        /// as GetSync.
        /// </summary>
        public DomainVirtualMeter SaveSync(DomainVirtualMeter meter)
        {
            DomainVirtualMeter result = null;
            Task.Run(async () =>
            {
                result = await Save(meter);
            }).Wait();
            return result;
        }
        /// <summary>
        /// A null meter throws before any service call. The meter is sent through Update as a
        /// one-item DataList, and a reply with zero or several meters yields null rather than the
        /// saved meter.
        /// </summary>
        public async Task<DomainVirtualMeter> Save(DomainVirtualMeter meter)
        {
            if (meter == null) throw new ArgumentNullException("meter");

            var p = ServiceHelper.GetService<IVirtualMeterService>();
            var request = new VirtualMeterRequest();
            request.DataList = new List<DomainVirtualMeter> { meter };
            VirtualMeterResponse response = null;
            response = await ExecuteAsync(p, s => s.Update(request));
            Uncompress(response);

            if (response == null || response.VirtualMeters == null || response.VirtualMeters.Count != 1) return null;
            return response.VirtualMeters[0];
        }
        /// <summary>
        /// Both public list saves share the private overload. They differ only in the
        /// UpdateFromField flag sent: false here and true in SaveFromField.
        /// </summary>
        public async Task<List<DomainVirtualMeter>> Save(List<DomainVirtualMeter> meters)
        {
            return await Save(meters, false);
        }
        public async Task<List<DomainVirtualMeter>> SaveFromField(List<DomainVirtualMeter> meters)
        {
            return await Save(meters, true);
        }
        /// <summary>
        /// A null list throws, but an empty list is still sent. The reply's list is returned
        /// without being matched to the input, and the instance lookups are not touched.
        /// </summary>
        private async Task<List<DomainVirtualMeter>> Save(List<DomainVirtualMeter> meters, bool fromField)
        {
            if (meters == null) throw new ArgumentNullException("meters");

            var p = ServiceHelper.GetService<IVirtualMeterService>();
            var request = new VirtualMeterRequest();
            request.DataList = meters;
            request.UpdateFromField = fromField;
            VirtualMeterResponse response = null;
            response = await ExecuteAsync(p, s => s.Update(request));
            Uncompress(response);

            if (response == null || response.VirtualMeters == null) return null;
            return response.VirtualMeters;
        }

        /// <summary>
        /// Selects by SelectMeterInternalNum, whereas Get(fieldUnitId, internalNum) selects by
        /// SelectInternalNum. The same exactly-one rule applies.
        /// </summary>
        public async Task<DomainVirtualMeter> GetByMeterInternalNumber(int fieldUnitId, int internalNum)
        {
            var p = ServiceHelper.GetService<IVirtualMeterService>();

            var request = new VirtualMeterRequest();
            request.SelectMeterInternalNum = internalNum;
            request.SelectFieldUnitId = fieldUnitId;
            VirtualMeterResponse response = null;
            response = await ExecuteAsync(p, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.VirtualMeters == null || response.VirtualMeters.Count != 1) return null;
            return response.VirtualMeters[0];

        }

        /// <summary>
        /// This and the next two queries differ only in which Just flag they set for the field
        /// unit. Each returns FieldList, filled from ZipData key 1 when zipped, or null if it is
        /// absent.
        /// </summary>
        public async Task<List<IntValidationList>> GetInternalNumbers(int fieldUnitId)
        {
            var p = ServiceHelper.GetService<IVirtualMeterService>();

            var request = new VirtualMeterRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.JustInternalNumber = true;
            VirtualMeterResponse response = null;
            response = await ExecuteAsync(p, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.FieldList == null) return null;
            return response.FieldList;
        }
        public async Task<List<IntValidationList>> GetMeterInternalNumbers(int fieldUnitId)
        {
            var p = ServiceHelper.GetService<IVirtualMeterService>();

            var request = new VirtualMeterRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.JustMeterInternalNumbers = true;
            VirtualMeterResponse response = null;
            response = await ExecuteAsync(p, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.FieldList == null) return null;
            return response.FieldList;
        }
        public async Task<List<IntValidationList>> GetInOutInternalNumbers(int fieldUnitId)
        {
            var p = ServiceHelper.GetService<IVirtualMeterService>();

            var request = new VirtualMeterRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.JustInOutInternalNumbers = true;
            VirtualMeterResponse response = null;
            response = await ExecuteAsync(p, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.FieldList == null) return null;
            return response.FieldList;
        }
        /// <summary>
        /// Returns every virtual meter the service links to the given real meter id. An empty list
        /// is passed through; null comes back only when the reply or its list is missing.
        /// </summary>
        public async Task<List<SYTAREX.Domain.VirtualMeter>> GetByRealMeter(int realMeterId)
        {
            var p = ServiceHelper.GetService<IVirtualMeterService>();

            var request = new VirtualMeterRequest();
            request.SelectByRealMeterId = realMeterId;
            VirtualMeterResponse response = null;
            response = await ExecuteAsync(p, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.VirtualMeters == null) return null;
            return response.VirtualMeters;
        }

        /// <summary>
        /// Blocks on GetLookup(fieldUnitId), so owner type All is used. Faults surface as
        /// AggregateException from Wait.
        /// </summary>
        public List<MeterLookupData> GetLookupSync(int fieldUnitId)
        {
            List<MeterLookupData> data = null;
            Task.Run(async () =>
            {
                data = await GetLookup(fieldUnitId);
            }).Wait();
            return data;
        }
        /// <summary>
        /// A lookup over owner type All for one field unit. The overload below lets the caller
        /// narrow SelectOwnerType.
        /// </summary>
        public async Task<List<MeterLookupData>> GetLookup(int fieldUnitId)
        {
            var p = ServiceHelper.GetService<IVirtualMeterService>();

            var request = new VirtualMeterRequest();
            request.JustLookup = true;
            request.SelectFieldUnitId = fieldUnitId;
            request.SelectOwnerType = IccEntityType.All;
            VirtualMeterResponse response = null;
            response = await ExecuteAsync(p, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.MeterLookupDataList == null) return null;
            return response.MeterLookupDataList;
        }
        public async Task<List<MeterLookupData>> GetLookup(int fieldUnitId, IccEntityType ownerType)
        {
            var p = ServiceHelper.GetService<IVirtualMeterService>();

            var request = new VirtualMeterRequest();
            request.JustLookup = true;
            request.SelectFieldUnitId = fieldUnitId;
            request.SelectOwnerType = ownerType;
            VirtualMeterResponse response = null;
            response = await ExecuteAsync(p, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.MeterLookupDataList == null) return null;
            return response.MeterLookupDataList;
        }
        /// <summary>
        /// Sends an UPDATE_NOW event with the given flow, accumulator and time, and returns the
        /// service result unchanged. No VirtualMeterResponse is involved, so nothing is unpacked or
        /// checked.
        /// </summary>
        public async Task<EntityDomainData> HandleUpdateNowEvent(int id, ushort unpackedFlow, uint accumulator, DateTime time)
        {
            var p = ServiceHelper.GetService<IVirtualMeterService>();
            var request = new VirtualMeterEventRequest();
            request.Id = id;
            request.Flow = unpackedFlow;
            request.Accumulator = accumulator;
            request.EventType = DomainVirtualMeter.VirtualMeterEvent.UPDATE_NOW;
            request.Time = time;
            return await ExecuteAsync(p, s => s.HandleEvent(request));
        }
        public DomainProject Project { get; set; }
        /// <summary>
        /// Success is judged only by whether the reply carries MeterLookupDataList, either directly
        /// or through ZipData key 7; the list's content is never read. cosOnly defaults to true and
        /// is sent as SampleWithCOS.
        /// </summary>
        public async Task<bool> SampleById(int id, bool cosOnly = true)
        {
            var p = ServiceHelper.GetService<IVirtualMeterService>();

            var request = new VirtualMeterRequest();
            request.SelectById = id;
            request.SampleWithCOS = cosOnly;
            VirtualMeterResponse response = null;
            response = await ExecuteAsync(p, s => s.Sample(request));
            Uncompress(response);

            if (response == null || response.MeterLookupDataList == null) return false;
            return true;

        }
        /// <summary>
        /// Uses the same success rule as SampleById, but keys one request by both field unit and
        /// domain.
        /// </summary>
        public async Task<bool> Sample(int fieldUnitId, int domainId, bool cosOnly = true)
        {
            var p = ServiceHelper.GetService<IVirtualMeterService>();

            var request = new VirtualMeterRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.SelectDomainId = domainId;
            request.SampleWithCOS = cosOnly;
            VirtualMeterResponse response = null;
            response = await ExecuteAsync(p, s => s.Sample(request));
            Uncompress(response);

            if (response == null || response.MeterLookupDataList == null) return false;
            return true;
        }
        public int TotalMeters { get; set; }
        public int TotalSensors { get; set; }
        /// <summary>
        /// Does not call Uncompress, so pass a reply whose ZipData has already been unpacked;
        /// otherwise lists sent only in ZipData stay null. A null response throws inside
        /// FillLookup.
        /// </summary>
        public List<DomainVirtualMeter> LoadFromResponse(VirtualMeterResponse response)
        {
            this.FillLookup(response);
            return response.VirtualMeters;
        }
        /// <summary>
        /// A lookup restricted to the given ids with owner type All. The list is returned as the
        /// service sends it, with no match to the input ids.
        /// </summary>
        public async Task<List<MeterLookupData>> GetLookupByIds(List<int> list)
        {
            var p = ServiceHelper.GetService<IVirtualMeterService>();

            var request = new VirtualMeterRequest();
            request.JustLookup = true;
            request.SelectByIds = list;
            request.SelectOwnerType = IccEntityType.All;
            VirtualMeterResponse response = null;
            response = await ExecuteAsync(p, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.MeterLookupDataList == null) return null;
            return response.MeterLookupDataList;
        }
        /// <summary>
        /// A lookup across a whole domain with owner type All, using the same null rule as the
        /// field-unit lookups.
        /// </summary>
        public async Task<List<MeterLookupData>> GetLookupInDomain(int domainId)
        {
            var p = ServiceHelper.GetService<IVirtualMeterService>();
            var request = new VirtualMeterRequest();
            request.JustLookup = true;
            request.SelectDomainId = domainId;
            request.SelectOwnerType = IccEntityType.All;
            VirtualMeterResponse response = null;
            response = await ExecuteAsync(p, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.MeterLookupDataList == null) return null;
            return response.MeterLookupDataList;
        }
        /// <summary>
        /// Always requests lookups, but FillLookup runs only when exactly one meter comes back. Any
        /// other count returns null and leaves the instance lookups unchanged.
        /// </summary>
        public async Task<DomainVirtualMeter> GetByAccessId(int accessId)
        {
            var p = ServiceHelper.GetService<IVirtualMeterService>();
            var request = new VirtualMeterRequest();
            request.AccessId = accessId;
            request.IncludeElementsLookups = true;
            VirtualMeterResponse response = null;
            response = await ExecuteAsync(p, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.VirtualMeters == null || response.VirtualMeters.Count != 1) return null;
            FillLookup(response);
            return response.VirtualMeters[0];
        }
        /// <summary>
        /// The service result is discarded, and nothing is unpacked or checked, so the caller
        /// learns only whether ExecuteAsync completed or threw.
        /// </summary>
        public async Task UpdateLastSample(List<int> idsToUpdate)
        {
            var f = ServiceHelper.GetService<IVirtualMeterService>();
            var request = new VirtualMeterRequest();
            request.SelectByIds = idsToUpdate;
            await ExecuteAsync(f, s => s.UpdateLastSample(request));
        }
        /// <summary>
        /// Returns null only when the reply itself is null. Otherwise SearchStrings is returned as
        /// it is, which can be null if neither the reply nor ZipData key 9 supplied it.
        /// </summary>
        public async Task<Dictionary<int, string>> GetSearchStrings(List<int> ids)
        {
            var p = ServiceHelper.GetService<IVirtualMeterService>();
            var request = new VirtualMeterRequest();
            request.SelectByIds = ids;
            VirtualMeterResponse response = await ExecuteAsync(p, s => s.GetSearchStrings(request));
            Uncompress(response);

            if (response == null) return null;
            return response.SearchStrings;
        }
        /// <summary>
        /// Only GetVirtualMetersInFieldUnit sets this, together with TotalMeters and TotalSensors,
        /// and only when includeElementsCount is true. Until then it keeps its previous value or
        /// zero.
        /// </summary>
        public int TotalDataLoggers { get; set; }


        /// <summary>
        /// Deserializes each ZipData entry into the reply property that its key selects,
        /// overwriting any value already there. Keys outside 0 to 12 are skipped, and a null reply
        /// or null ZipData leaves the reply untouched. Being internal and static, it can be called
        /// without an instance.
        /// </summary>
        internal static void Uncompress(VirtualMeterResponse response)
        {
            if (response == null || response.ZipData == null) return;
            foreach (int i in response.ZipData.Keys)
            {
                // Keys 7 and 8 both carry MeterLookupData lists but fill different properties. Key
                // 7 fills MeterLookupDataList, which the lookup and sample methods read; key 8
                // fills Meters, which FillLookup copies to MetersLookup.
                switch (i)
                {
                    case 0:
                        response.FertPumps_Lookup = Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.FertPumpLookupData>>(response.ZipData[i]);
                        break;
                    case 1:
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[i]);
                        break;
                    case 2:
                        response.FieldUnits_InUploadDownload = Utilities.Deserialize<List<SYTAREX.Domain.DataClass.IntBoolData>>(response.ZipData[i]);
                        break;
                    case 3:
                        response.GroupsHeaders = Utilities.Deserialize<List<GroupHeader>>(response.ZipData[i]);
                        break;
                    case 4:
                        response.IrrigationPrograms = Utilities.Deserialize<List<SYTAREX.Domain.IrrigationProgram>>(response.ZipData[i]);
                        break;
                    case 5:
                        response.LookupDataList = Utilities.Deserialize<List<LookupData>>(response.ZipData[i]);
                        break;
                    case 6:
                        response.MainLines_Lookup = Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.MainLineLookupData>>(response.ZipData[i]);
                        break;
                    case 7:
                        response.MeterLookupDataList = Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.MeterLookupData>>(response.ZipData[i]);
                        break;
                    case 8:
                        response.Meters = Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.MeterLookupData>>(response.ZipData[i]);
                        break;
                    case 9:
                        response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[i]);
                        break;
                    case 10:
                        response.ValidationList = Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.NameAccessValidationList>>(response.ZipData[i]);
                        break;
                    case 11:
                        response.VirtualMeters = Utilities.Deserialize<List<SYTAREX.Domain.VirtualMeter>>(response.ZipData[i]);
                        break;
                    case 12:
                        response.ReportTableValidationList = Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.IOChannelValidationList>>(response.ZipData[i]);
                        break;

                }
            }
        }


    }
}
