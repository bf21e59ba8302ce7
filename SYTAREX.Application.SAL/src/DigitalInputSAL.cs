/*
 * Wraps the digital-input service in async and blocking calls. Each method gets an IDIService from
 * ServiceHelper, fills a DIRequest (or a DigitalInputEventRequest) whose select and include flags
 * choose what the service returns, and runs it through the inherited ExecuteAsync. Most methods
 * then call Uncompress, so that zipped payloads in ZipData become typed DIResponse properties
 * before anything reads them. Reads return null when the response or the list they need is
 * missing, and single-item reads also return null unless exactly one DI comes back. Several reads
 * copy lookup lists, preview text, group headers and totals into public properties, so those
 * properties hold the values of the last such call.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Domain.DataClass;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static SYTAREX.Domain.DI;

namespace SYTAREX.Application
{
    /// <summary>
    /// Besides returning data, the read methods leave side results in the properties below, which
    /// callers read after awaiting the matching call; a call that returns early leaves them as they
    /// were.
    /// </summary>
    public class DigitalInputSAL : CommonSAL<IDIService>
    {
        /// <summary>
        /// Set only by GetValidationList, from the response's IOChannelValidationList.
        /// </summary>
        public List<IOChannelValidationList> IOValidationList { get; set; }
        /// <summary>
        /// Set only by GetValidationList, together with IOValidationList, and typed with the same
        /// element class.
        /// </summary>
        public List<IOChannelValidationList> ReportTableValidationList { get; set; }
        /// <summary>
        /// This and the next four lookup lists are replaced by GetDIsInFieldUnitAsync,
        /// GetDIsInDomainAsync, Get(int, bool, bool) and GetByAccessId, each time with whatever the
        /// response carries.
        /// </summary>
        public List<IOModuleLookupData> ScorpiosLookup { get; set; }
        public List<IOModuleLookupData> PiccoloXRsLookup { get; set; }
        public List<IOModuleLookupData> IRRInetMSlavesLookup { get; set; }
        public List<IOModuleLookupData> LoaclModulesLookup { get; set; }
        public List<IOModuleLookupData> SrcDecsLookup { get; set; }
        /// <summary>
        /// Replaced by the same four reads as the module lookups; it is never filtered or merged
        /// with earlier values.
        /// </summary>
        public List<IntBoolData> FieldUnitsInUploadDownload { get; set; }
        /// <summary>
        /// Only the two field-unit and domain list reads replace it; the private setter keeps other
        /// classes from assigning it.
        /// </summary>
        public List<GroupHeader> SubSystemGroups { get; private set; }
        /// <summary>
        /// Set only by Get(int, bool, bool) and GetByAccessId.
        /// </summary>
        public string PhysicalConnectionPreview { get; set; }

        #region Get

        /// <summary>
        /// Gets the list of DIs of the specified field unit.
        /// </summary>
        /// <param name="fieldUnitId">The identifier.</param>
        /// <returns></returns>
        public async Task<List<DI>> GetDIsInFieldUnitAsync(int fieldUnitId, IccEntityType groupBy, List<int> filters, List<int> sortFields)
        {
            IDIService service = ServiceHelper.GetService<IDIService>();
            DIRequest request = new DIRequest();
            request.SelectFieldUnitId = fieldUnitId;
            // Lookup elements are asked for here, and the module lookup lists copied below are
            // read from the same response; GroupBy, Filters and SortFields go to the service
            // unchanged.
            request.IncludeProjectData = true;
            request.IncludeLooupElements = true;
            request.GroupBy = groupBy;
            request.Filters = filters;
            request.SortFields = sortFields;
            DIResponse response = null;

            // The lambda captures the request built above; the service's GetData does the
            // selection and grouping, and this method only unpacks what comes back.
            response = await ExecuteAsync(service, s => s.GetData(request));

            // Uncompress has to run before the null check, because DIs and the lookup lists may
            // arrive only inside ZipData; on a null response it returns at once.
            Uncompress(response);
            // On this early return none of the shared properties change, so they keep whatever an
            // earlier call put there.
            if (ReferenceEquals(response, null) || ReferenceEquals(response.DIs, null))
            {
                return null;
            }

            // Each assignment replaces the shared list wholesale, with null if the response holds
            // none for that key.
            ScorpiosLookup = response.Scorpios_Lookup;
            PiccoloXRsLookup = response.Piccolos_Lookup;
            IRRInetMSlavesLookup = response.IRRInetMSlaves_Lookup;
            LoaclModulesLookup = response.LocalModules_Lookup;
            SrcDecsLookup = response.SrcDecs_Lookup;
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            // Only this method copies the totals; the domain variant leaves TotalMeters and
            // TotalSensors unchanged.
            TotalMeters = response.TotalMeters;
            TotalSensors = response.TotalSensors;

            SubSystemGroups = response.GroupsHeaders;

            return response.DIs;
        }

        /// <summary>
        /// Gets the list of DIs of the specified domain.
        /// </summary>
        /// <param name="domainId">The identifier.</param>
        /// <returns></returns>
        public async Task<List<DI>> GetDIsInDomainAsync(int domainId, IccEntityType groupBy, List<int> filters, List<int> sortFields)
        {
            IDIService service = ServiceHelper.GetService<IDIService>();
            DIRequest request = new DIRequest();
            // Same flow as the field-unit read, but the selection is by domain.
            request.SelectDomainId = domainId;
            request.IncludeProjectData = true;
            request.IncludeLooupElements = true;
            request.GroupBy = groupBy;
            request.Filters = filters;
            request.SortFields = sortFields;
            DIResponse response = null;

            response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);
            if (ReferenceEquals(response, null) || ReferenceEquals(response.DIs, null))
            {
                return null;
            }

            // The same lookup and upload/download lists are copied as in the field-unit read, but
            // the totals are not.
            ScorpiosLookup = response.Scorpios_Lookup;
            PiccoloXRsLookup = response.Piccolos_Lookup;
            IRRInetMSlavesLookup = response.IRRInetMSlaves_Lookup;
            LoaclModulesLookup = response.LocalModules_Lookup;
            SrcDecsLookup = response.SrcDecs_Lookup;
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;

            SubSystemGroups = response.GroupsHeaders;

            return response.DIs;
        }

        /// <summary>
        /// Gets the list of DIs lookup data.
        /// </summary>
        /// <param name="domainId">The identifier.</param>
        /// <returns></returns>
        public async Task<List<DigitalInputLookupData>> GetLookupDIsByDomain(int domainId)
        {
            IDIService service = ServiceHelper.GetService<IDIService>();
            DIRequest request = new DIRequest();
            request.SelectDomainId = domainId;
            // JustLookup asks for the lighter lookup records, so the result is read from
            // LookupDataList instead of DIs, and no shared property is touched.
            request.JustLookup = true;
            DIResponse response = null;

            response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);
            if (ReferenceEquals(response, null) || ReferenceEquals(response.LookupDataList, null))
            {
                return null;
            }
            return response.LookupDataList;
        }

        /// <summary>
        /// Blocks the caller until the async read finishes. Running it through Task.Run keeps the
        /// await off the caller's synchronization context, and Wait rethrows any failure wrapped in
        /// an AggregateException.
        /// </summary>
        public List<DigitalInputLookupData> GetLookupDIsInFieldUnitSync(int fieldUnitId)
        {
            List<DigitalInputLookupData> data = null;
            Task.Run(async () => { 
            data = await GetLookupDIsInFieldUnit(fieldUnitId);
                }).Wait();
            return data;
        }

        /// <summary>
        /// Gets the list of DIs lookup data in the specified field unit.
        /// </summary>
        /// <param name="fieldUnitId">The identifier.</param>
        /// <returns></returns>
        public async Task<List<DigitalInputLookupData>> GetLookupDIsInFieldUnit(int fieldUnitId)
        {
            IDIService service = ServiceHelper.GetService<IDIService>();
            DIRequest request = new DIRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.JustLookup = true;
            DIResponse response = null;

            response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);
            if (ReferenceEquals(response, null) || ReferenceEquals(response.LookupDataList, null))
            {
                return null;
            }
            return response.LookupDataList;
        }

        /// <summary>
        /// Gets the list of DIs of the specified module.
        /// </summary>
        /// <param name="moduleId">The module identifier.</param>
        /// <param name="pct">The physical connection type.</param>
        /// <returns></returns>
        public async Task<List<DI>> GetByModuleId(int moduleId, IOPhysicalConnectionType pct = IOPhysicalConnectionType.All)
        {
            IDIService service = ServiceHelper.GetService<IDIService>();
            DIRequest request = new DIRequest();
            request.SelectModuleId = moduleId;
            // The enum goes into the request as its byte value; callers that leave out the
            // argument send All.
            request.SelectPhysicalConnectionType = (byte)pct;
            DIResponse response = null;

            response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);
            // No shared property is set here, so lookups from earlier calls stay in place.
            if (ReferenceEquals(response, null) || ReferenceEquals(response.DIs, null))
            {
                return null;
            }
            return response.DIs;
        }

        /// <summary>
        /// Blocking form of Get(List&lt;int&gt;), built on the same Task.Run and Wait pattern.
        /// </summary>
        public List<DI> GetSync(List<int> ids)
        {
            List<DI> dis = null;
            Task.Run(async () => { dis = await Get(ids); }).Wait();
            return dis;
        }

        /// <summary>
        /// Gets the list of DIs
        /// </summary>
        /// <param name="ids">The list of IDs</param>
        /// <returns></returns>
        public async Task<List<DI>> Get(List<int> ids)
        {
            IDIService service = ServiceHelper.GetService<IDIService>();
            DIRequest request = new DIRequest();
            // The ids are sent as given; an empty or null list is not checked here, and what comes
            // back for it is up to the service.
            request.SelectByIds = ids;
            DIResponse response = null;

            response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);
            if (ReferenceEquals(response, null) || ReferenceEquals(response.DIs, null))
            {
                return null;
            }
            return response.DIs;
        }

        /// <summary>
        /// Blocking form of Get(int), so it also overwrites the shared lookup properties through
        /// Get(int, bool, bool).
        /// </summary>
        public DI GetSync(int id)
        {
            DI di = null;
            Task.Run(async () => { di = await Get(id); }).Wait();
            return di;
        }

        /// <summary>
        /// Gets a DI object.
        /// </summary>
        /// <param name="diId">identifier of the DI.</param>
        /// <returns></returns>
        public Task<DI> Get(int diId)
        {
            // Passes both flags as false, but the three-argument overload still copies the preview
            // and lookup properties from the response.
            return Get(diId, false, false);
        }

        /// <summary>
        /// Gets a DI object.
        /// </summary>
        /// <param name="diId">identifier of the DI.</param>
        /// <param name="includeLookupData">if set to <c>true</c> lookup data will be returned.</param>
        /// <param name="includeIOPreview">if set to <c>true</c> physical connection preview will be returned.</param>
        /// <returns></returns>
        public async Task<DI> Get(int diId, bool includeLookupData, bool includeIOPreview)
        {
            IDIService service = ServiceHelper.GetService<IDIService>();
            DIRequest request = new DIRequest();
            request.IncludeLooupElements = includeLookupData;
            request.IncludeIOPreview = includeIOPreview;
            request.SelectById = diId;
            DIResponse response = null;

            response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);
            // The check Count != 1 turns both no match and several matches into null: two DIs
            // returned for one id give null, not the first of them.
            if (ReferenceEquals(response, null) || ReferenceEquals(response.DIs, null) || response.DIs.Count != 1)
            {
                return null;
            }
            // These are copied whatever the two flags were, so with the flags off they take
            // whatever the response carries.
            PhysicalConnectionPreview = response.PhysicalConnectionPreview;
            IRRInetMSlavesLookup = response.IRRInetMSlaves_Lookup;
            LoaclModulesLookup = response.LocalModules_Lookup;
            PiccoloXRsLookup = response.Piccolos_Lookup;
            ScorpiosLookup = response.Scorpios_Lookup;
            SrcDecsLookup = response.SrcDecs_Lookup;
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            return response.DIs[0];
        }

        /// <summary>
        /// Gets the DI with the specified name
        /// </summary>
        /// <param name="name">name</param>
        /// <returns></returns>
        public async Task<DI> Get(string name)
        {
            IDIService service = ServiceHelper.GetService<IDIService>();
            DIRequest request = new DIRequest();
            // Selects by name; the count check below gives null unless the name matches exactly
            // one DI.
            request.SelectName = name;
            DIResponse response = null;

            response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);
            if (ReferenceEquals(response, null) || ReferenceEquals(response.DIs, null) || response.DIs.Count != 1)
            {
                return null;
            }
            return response.DIs[0];
        }

        /// <summary>
        /// Gets the DI with the specified field unit and internal number.
        /// </summary>
        /// <param name="fieldUnitId">The field unit identifier.</param>
        /// <param name="internalNum">The internal number.</param>
        /// <returns></returns>
        public async Task<DI> Get(int fieldUnitId, int internalNum)
        {
            IDIService service = ServiceHelper.GetService<IDIService>();
            DIRequest request = new DIRequest();
            // Both keys go in the same request, and the count check below gives null for any
            // result that is not a single DI.
            request.SelectInternalNum = internalNum;
            request.SelectFieldUnitId = fieldUnitId;
            DIResponse response = null;

            response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);
            if (ReferenceEquals(response, null) || ReferenceEquals(response.DIs, null) || response.DIs.Count != 1)
            {
                return null;
            }
            return response.DIs[0];
        }
        #endregion

        /// <summary>
        /// Gets the validation list that contains all names/access IDs of the DIs from all field units
        /// </summary>
        /// <returns></returns>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            IDIService service = ServiceHelper.GetService<IDIService>();
            DIRequest request = new DIRequest();
            // JustValidationList makes the result come from ValidationList, with the two channel
            // lists stored on this object as a side result.
            request.JustValidationList = true;
            DIResponse response = null;

            response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);
            // Only ValidationList is checked; the two channel lists are copied below even if they
            // are null.
            if (ReferenceEquals(response, null) || ReferenceEquals(response.ValidationList, null))
            {
                return null;
            }

            IOValidationList = response.IOChannelValidationList;
            ReportTableValidationList = response.ReportTableValidationList;

            return response.ValidationList;
        }

        #region Save

        /// <summary>
        /// Blocking form of Save(DI); the ArgumentNullException for a null DI reaches the caller
        /// wrapped in an AggregateException.
        /// </summary>
        public DI SaveSync(DI di)
        {
            DI diResult = null;
            Task.Run(async () => { diResult = await Save(di); }).Wait();
            return diResult;
        }

        /// <summary>
        /// Saves the specified DI object.
        /// </summary>
        /// <param name="di">The DI to be saved.</param>
        /// <returns></returns>
        public async Task<DI> Save(DI di)
        {
            // A null DI throws before any service call, while the reads return null for missing
            // data.
            if (ReferenceEquals(di, null))
            {
                throw new ArgumentNullException(nameof(di));
            }
            IDIService service = ServiceHelper.GetService<IDIService>();
            DIRequest request = new DIRequest();
            // Update works on a list, so the single DI is wrapped in a one-element DataList.
            request.DataList = new List<DI> { di };
            DIResponse response = null;

            response = await ExecuteAsync(service, s => s.Update(request));

            Uncompress(response);
            // Any result other than exactly one DI, including an empty list, is reported as null.
            if (ReferenceEquals(response, null) || ReferenceEquals(response.DIs, null) || response.DIs.Count != 1)
            {
                return null;
            }
            return response.DIs[0];
        }
        /// <summary>
        /// Saves the specified DIs.
        /// </summary>
        /// <param name="dis">The DI list.</param>
        /// <returns></returns>
        public Task<List<DI>> Save(List<DI> dis)
        {
            return Save(dis, false);
        }

        /// <summary>
        /// Differs from Save(List&lt;DI&gt;) only in setting UpdateFromField through the shared
        /// private overload.
        /// </summary>
        public Task<List<DI>> SaveFromField(List<DI> dis)
        {
            return Save(dis, true);
        }

        /// <summary>
        /// Shared by both public list overloads. The returned list is passed back without a count
        /// check, unlike the single-DI saves, so its length need not match the number of DIs sent.
        /// </summary>
        private async Task<List<DI>> Save(List<DI> dis, bool fromField)
        {
            if (ReferenceEquals(dis, null))
            {
                throw new ArgumentNullException(nameof(dis));
            }
            IDIService service = ServiceHelper.GetService<IDIService>();
            DIRequest request = new DIRequest();
            request.DataList = dis;
            request.UpdateFromField = fromField;
            DIResponse response = null;

            response = await ExecuteAsync(service, s => s.Update(request));

            Uncompress(response);
            if (ReferenceEquals(response, null) || ReferenceEquals(response.DIs, null))
            {
                return null;
            }
            return response.DIs;
        }
        #endregion

        #region Sample
        /// <summary>
        /// Samples the specified field unit identifier.
        /// </summary>
        /// <param name="fieldUnitId">The field unit identifier.</param>
        /// <param name="cosOnly">if set to <c>true</c> [cos only].</param>
        /// <returns></returns>
        public bool SampleSync(int fieldUnitId, bool cosOnly = true)
        {
            // Blocking form of Sample(int, bool); the result is false until the awaited call sets
            // it.
            bool result = false;
            Task.Run(async () => { result = await Sample(fieldUnitId, cosOnly); }).Wait();
            return result;
        }

        /// <summary>
        /// Samples all DIs from the specified field unit
        /// </summary>
        /// <param name="fieldUnitId">The field unit identifier.</param>
        /// <param name="cosOnly"></param>
        /// <returns></returns>
        public async Task<bool> Sample(int fieldUnitId, bool cosOnly = true)
        {
            IDIService service = ServiceHelper.GetService<IDIService>();
            DIRequest request = new DIRequest();
            request.SelectFieldUnitId = fieldUnitId;
            // cosOnly goes into SampleWithCOS and defaults to true in every Sample overload that
            // takes it.
            request.SampleWithCOS = cosOnly;
            // The response is unpacked but otherwise unused; success is judged only from the
            // inherited ErrorCode.
            Uncompress(await ExecuteAsync(service, s => s.Sample(request)));
            // True only when ErrorCode equals SytarexServerErrorCodes.None after the call.
            return ErrorCode == SytarexServerErrorCodes.None ? true : false;
        }

        /// <summary>
        /// Gets a list of digital inputs for search
        /// </summary>
        /// <param name="ids">The list of IDs</param>
        /// <returns></returns>
        public async Task<Dictionary<int, string>> GetSearchStrings(List<int> ids)
        {
            IDIService service = ServiceHelper.GetService<IDIService>();
            DIRequest request = new DIRequest();
            request.SelectByIds = ids;
            // GetSearchStrings is a service call of its own; the id-to-text dictionary may arrive
            // in ZipData, so it is read only after Uncompress.
            DIResponse response = await ExecuteAsync(service, s => s.GetSearchStrings(request));
            Uncompress(response);
            // Only the response is checked, so a response without search strings returns whatever
            // SearchStrings holds, which may be null.
            if (ReferenceEquals(response, null))
            {
                return null;
            }
            return response.SearchStrings;
        }

        /// <summary>
        /// Samples all DIs from the specified field units
        /// </summary>
        /// <param name="fieldUnitIds">The field units identifiers.</param>
        /// <param name="cosOnly">if set to <c>true</c> [cos only].</param>
        /// <returns></returns>
        public async Task<bool> Sample(List<int> fieldUnitIds, bool cosOnly = true)
        {
            IDIService service = ServiceHelper.GetService<IDIService>();
            DIRequest request = new DIRequest();
            // Several field units go in one request; the single bool result cannot show which unit
            // failed.
            request.SelectFieldUnitIds = fieldUnitIds;
            request.SampleWithCOS = cosOnly;
            Uncompress(await ExecuteAsync(service, s => s.Sample(request)));
            return ErrorCode == SytarexServerErrorCodes.None ? true : false;
        }

        /// <summary>
        /// Samples all DIs from the specified field unit
        /// </summary>
        /// <param name="fieldUnitId">The field unit identifier.</param>
        /// <param name="domainId">The current domain identifier.</param>
        /// <param name="cosOnly">if set to <c>true</c> [cos only].</param>
        /// <returns></returns>
        public async Task<bool> Sample(int fieldUnitId, int domainId, bool cosOnly = true)
        {
            IDIService service = ServiceHelper.GetService<IDIService>();
            DIRequest request = new DIRequest();
            request.SelectFieldUnitId = fieldUnitId;
            // Both field unit and domain are sent; which one narrows the sample is decided by the
            // service.
            request.SelectDomainId = domainId;
            request.SampleWithCOS = cosOnly;
            Uncompress(await ExecuteAsync(service, s => s.Sample(request)));
            return ErrorCode == SytarexServerErrorCodes.None ? true : false;
        }

        /// <summary>
        /// Samples the specified DI ID
        /// </summary>
        /// <param name="id">The DI ID.</param>
        /// <returns></returns>
        public async Task<bool> SampleById(int id)
        {
            IDIService service = ServiceHelper.GetService<IDIService>();
            DIRequest request = new DIRequest();
            // SampleWithCOS is not set here, so the request keeps that property's default.
            request.SelectById = id;
            Uncompress(await ExecuteAsync(service, s => s.Sample(request)));
            return ErrorCode == SytarexServerErrorCodes.None ? true : false;
        }

        /// <summary>
        /// Samples the specified DIs
        /// </summary>
        /// <param name="ids">The DIs identifiers.</param>
        /// <param name="cosOnly">if set to <c>true</c> [cos only].</param>
        /// <returns></returns>
        public async Task<bool> SampleByIds(List<int> ids, bool cosOnly = true)
        {
            IDIService service = ServiceHelper.GetService<IDIService>();
            DIRequest request = new DIRequest();
            request.SelectByIds = ids;
            // Selects by a list of DI ids instead of by field unit; success again comes only from
            // ErrorCode.
            request.SampleWithCOS = cosOnly;
            Uncompress(await ExecuteAsync(service, s => s.Sample(request)));
            return ErrorCode == SytarexServerErrorCodes.None ? true : false;
        }

        /// <summary>
        /// Saves the specified DI object.
        /// </summary>
        /// <param name="di">The DI to be saved.</param>
        /// <returns></returns>
        public async Task<DI> SaveFromField(DI di)
        {
            // Single-DI counterpart of SaveFromField(List<DI>), with the same null guard and
            // exactly-one check as Save(DI).
            if (ReferenceEquals(di, null))
            {
                throw new ArgumentNullException(nameof(di));
            }
            IDIService service = ServiceHelper.GetService<IDIService>();
            DIRequest request = new DIRequest();
            request.DataList = new List<DI> { di };
            DIResponse response = null;
            // Setting the flag after declaring the response variable is harmless, since it only
            // has to come before the Update call that sends the request.
            request.UpdateFromField = true;
            response = await ExecuteAsync(service, s => s.Update(request));

            Uncompress(response);
            if (ReferenceEquals(response, null) || ReferenceEquals(response.DIs, null) || response.DIs.Count != 1)
            {
                return null;
            }
            return response.DIs[0];
        }
        #endregion

        public async Task<List<IntValidationList>> GetInternalNumbers(int fieldUnitId)
        {
            IDIService service = ServiceHelper.GetService<IDIService>();
            DIRequest request = new DIRequest();
            request.SelectFieldUnitId = fieldUnitId;
            // JustInternalNumber makes the result come from FieldList instead of DIs.
            request.JustInternalNumber = true;
            DIResponse response = null;

            response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);
            if (ReferenceEquals(response, null) || ReferenceEquals(response.FieldList, null))
            {
                return null;
            }
            return response.FieldList;
        }

        /// <summary>
        /// The service result is neither unpacked nor returned; the caller learns only that the
        /// task completed.
        /// </summary>
        public async Task SetDefaultStatus(int fieldUnitId)
        {
            IDIService service = ServiceHelper.GetService<IDIService>();
            DIRequest request = new DIRequest();
            request.SelectFieldUnitId = fieldUnitId;

            await ExecuteAsync(service, s => s.SetDefaultStatus(request));
        }

        /// <summary>
        /// Uses DigitalInputEventRequest instead of DIRequest and returns the service's
        /// EntityDomainData as it is, with no Uncompress step, since that result is not a
        /// DIResponse.
        /// </summary>
        public async Task<EntityDomainData> HandleEvent(DigitalInputEvent digitalInputEvent, int id, bool isON, bool isDefective, DateTime eventTime)
        {
            IDIService service = ServiceHelper.GetService<IDIService>();
            var request = new DigitalInputEventRequest();
            request.Id = id;
            request.IsOn = isON;
            request.IsDefective = isDefective;
            request.Time = eventTime;
            request.EventType = digitalInputEvent;
            return await ExecuteAsync(service, s => s.HandleEvent(request));
        }

        /// <summary>
        /// Set only by GetDIsInFieldUnitAsync; between such calls they keep their last value.
        /// </summary>
        public int TotalMeters { get; set; }
        public int TotalSensors { get; set; }

        /// <summary>
        /// Resets the totalizers of the given digital intput.
        /// </summary>
        /// <param name="id">Digital Input ID.</param>
        /// <returns></returns>
        public async Task<bool> ResetTotalizers(int id)
        {
            IDIService service = ServiceHelper.GetService<IDIService>();
            DIRequest request = new DIRequest();
            request.SelectById = id;
            // The response is not unpacked and ErrorCode is not read, unlike the Sample methods.
            DIResponse response = await ExecuteAsync(service, s => s.ResetTotalizers(request));
            // Success here means only that some response object came back.
            if (response == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the list of DIs lookup data by identifiers.
        /// </summary>
        /// <param name="list">The IDs.</param>
        /// <returns></returns>
        public async Task<List<DigitalInputLookupData>> GetLookupByIds(List<int> list)
        {
            IDIService service = ServiceHelper.GetService<IDIService>();
            DIRequest request = new DIRequest();
            // JustLookup with an id list gives lookup records for exactly the ids sent, read from
            // LookupDataList.
            request.SelectByIds = list;
            request.JustLookup = true;
            DIResponse response = null;

            response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);
            if (ReferenceEquals(response, null) || ReferenceEquals(response.LookupDataList, null))
            {
                return null;
            }

            return response.LookupDataList;
        }

        /// <summary>
        /// Gets a Digital input by the access ID 
        /// </summary>
        /// <param name="accessId">The access identifier.</param>
        /// <returns></returns>
        public async Task<DI> GetByAccessId(int accessId)
        {
            // Works like Get(int, true, true), but the selection is by AccessId and both include
            // flags are always on.
            IDIService service = ServiceHelper.GetService<IDIService>();
            DIRequest request = new DIRequest();
            request.IncludeLooupElements = true;
            request.IncludeIOPreview = true;
            request.AccessId = accessId;
            DIResponse response = null;

            response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);
            if (ReferenceEquals(response, null) || ReferenceEquals(response.DIs, null) || response.DIs.Count != 1)
            {
                return null;
            }
            // The preview and lookup lists are copied only after the single-DI check passes.
            PhysicalConnectionPreview = response.PhysicalConnectionPreview;
            IRRInetMSlavesLookup = response.IRRInetMSlaves_Lookup;
            LoaclModulesLookup = response.LocalModules_Lookup;
            PiccoloXRsLookup = response.Piccolos_Lookup;
            ScorpiosLookup = response.Scorpios_Lookup;
            SrcDecsLookup = response.SrcDecs_Lookup;
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            return response.DIs[0];
        }

        /// <summary>
        /// Updates timestamp for last sample
        /// </summary>
        /// <param name="idsToUpdate">Ids of digital inputs to be updated</param>
        public async Task UpdateLastSample(List<int> idsToUpdate)
        {
            IDIService service = ServiceHelper.GetService<IDIService>();
            DIRequest request = new DIRequest();
            // Only the ids are sent; the result is discarded and not unpacked.
            request.SelectByIds = idsToUpdate;

            await ExecuteAsync(service, s => s.UpdateLastSample(request));
        }

        /// <summary>
        /// Uncompress the specified response.
        /// </summary>
        /// <param name="response">The response.</param>
        internal static void Uncompress(DIResponse response)
        {
            // Without ZipData the response is left as sent, so properties the service filled
            // directly stay as they are.
            if (response == null || response.ZipData == null)
            {
                return;
            }
            // Each key is cast to DIPropertyKey. Keys with no case fall to default and are
            // skipped, and a key found in ZipData overwrites any value the matching property
            // already held.
            foreach (int key in response.ZipData.Keys)
            {
                switch ((DIPropertyKey)key)
                {
                    case DIPropertyKey.DIs:
                        // Each case deserializes the stored payload with Utilities.Deserialize
                        // into the exact type of the property it fills.
                        response.DIs = Utilities.Deserialize<List<DI>>(response.ZipData[key]);
                        break;
                    case DIPropertyKey.FieldList:
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[key]);
                        break;
                    case DIPropertyKey.FieldUnits_InUploadDownload:
                        response.FieldUnits_InUploadDownload = Utilities.Deserialize<List<IntBoolData>>(response.ZipData[key]);
                        break;
                    case DIPropertyKey.GroupsHeaders:
                        response.GroupsHeaders = Utilities.Deserialize<List<GroupHeader>>(response.ZipData[key]);
                        break;
                    case DIPropertyKey.IOChannelValidationList:
                        response.IOChannelValidationList = Utilities.Deserialize<List<IOChannelValidationList>>(response.ZipData[key]);
                        break;
                    case DIPropertyKey.IRRInetMSlaves_Lookup:
                        response.IRRInetMSlaves_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    case DIPropertyKey.LocalModules_Lookup:
                        response.LocalModules_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    case DIPropertyKey.LookupDataList:
                        response.LookupDataList = Utilities.Deserialize<List<DigitalInputLookupData>>(response.ZipData[key]);
                        break;
                    case DIPropertyKey.Piccolos_Lookup:
                        response.Piccolos_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    case DIPropertyKey.Scorpios_Lookup:
                        response.Scorpios_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    case DIPropertyKey.SearchStrings:
                        response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[key]);
                        break;
                    case DIPropertyKey.ValidationList:
                        response.ValidationList = Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[key]);
                        break;
                    // ReportTableValidationList reuses the IOChannelValidationList element type,
                    // the same as the channel list above.
                    case DIPropertyKey.ReportTableValidationList:
                        response.ReportTableValidationList = Utilities.Deserialize<List<IOChannelValidationList>>(response.ZipData[key]);
                        break;
                    case DIPropertyKey.SrcDecs_Lookup:
                        response.SrcDecs_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Gets the list of DIs of the specified field unit.
        /// </summary>
        /// <param name="fieldUnitId">The identifier.</param>
        /// <returns></returns>
        public async Task<List<DigitalInputLookupData>> GetDIsLookupInFieldUnitAsync(int fieldUnitId, List<int> filters, List<int> sortFields)
        {
            IDIService service = ServiceHelper.GetService<IDIService>();
            DIRequest request = new DIRequest();
            // Filters and SortFields go to the service as given, with the lookup-only flag set.
            request.SelectFieldUnitId = fieldUnitId;
            request.JustLookup = true;
            request.Filters = filters;
            request.SortFields = sortFields;
            DIResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);

            // The null-conditional operator gives null for a missing response, the same result as
            // the explicit checks in the other reads.
            return response?.LookupDataList;
        }

        /// <summary>
        /// Gets the list of DIs of the specified domain.
        /// </summary>
        /// <param name="domainId">The domain identifier.</param>
        /// <returns></returns>
        public async Task<List<DigitalInputLookupData>> GetDIsLookupInDomainAsync(int domainId, List<int> filters, List<int> sortFields)
        {
            IDIService service = ServiceHelper.GetService<IDIService>();
            DIRequest request = new DIRequest();
            // Same as the field-unit lookup read, but the selection is by domain; no shared
            // property is set.
            request.SelectDomainId = domainId;
            request.JustLookup = true;
            request.Filters = filters;
            request.SortFields = sortFields;

            DIResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            // Returns null when the response is missing, otherwise whatever LookupDataList holds
            // after Uncompress.
            return response?.LookupDataList;
        }
    }
}
