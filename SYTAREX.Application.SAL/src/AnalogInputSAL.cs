/*
 * Wraps the IAIService calls for AI records. Each public method builds a fresh AIRequest and sets
 * only the selectors and flags its query needs. It sends the request through the inherited
 * ExecuteAsync to GetData, Update, Sample, UpdateLastSample or GetSearchStrings, then usually
 * passes the response to Uncompress. Uncompress deserializes each ZipData entry whose key it knows
 * into the matching typed property, so the null and count checks that follow can see lists that
 * arrived only in ZipData. Several getters also copy lookup lists, the preview and group headers
 * onto public properties, which keep the values of whichever call last set them. The Sync variants
 * block on the async methods.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SYTAREX.Application
{
    /// <summary>
    /// Holds state between calls: the lookup, preview and group properties are overwritten by
    /// whichever fetch last succeeded. A caller should read them right after its own await and
    /// before starting another fetch on the same instance.
    /// </summary>
    public class AnalogInputSAL : CommonSAL<IAIService>
    {
        #region Members

        /// <summary>
        /// The five module lookup lists are copied from the response only by GetAIsInFieldUnit,
        /// GetAIsInDomain, Get(int, bool, bool) and GetByAccessId. The other methods leave them as
        /// they were.
        /// </summary>
        public List<IOModuleLookupData> ScorpiosLookup { get; set; }
        public List<IOModuleLookupData> PiccoloXRsLookup { get; set; }
        public List<IOModuleLookupData> IRRInetMSlavesLookup { get; set; }
        public List<IOModuleLookupData> LoaclModulesLookup { get; set; }
        public List<IOModuleLookupData> SrcDecsLookup { get; set; }
        /// <summary>
        /// Set only by Get(int, bool, bool) and GetByAccessId; GetByAccessId always asks for it
        /// through IncludeIOPreview.
        /// </summary>
        public string PhysicalConnectionPreview { get; set; }
        /// <summary>
        /// The private setter means only GetAIsInFieldUnit and GetAIsInDomain replace this list,
        /// each with the response's GroupsHeaders.
        /// </summary>
        public List<GroupHeader> SubSystemGroups { get; private set; }
        /// <summary>
        /// Set only by GetAIsInFieldUnit; GetAIsInDomain and the single-record getters leave the
        /// previous value in place.
        /// </summary>
        public int TotalDataLoggers { get; set; }
        /// <summary>
        /// Filled by GetValidationList from the response's IOChannelValidationList, which that
        /// method does not null-check, so this can be null even when the call returns a list.
        /// </summary>
        public List<IOChannelValidationList> IOValidationList { get; set; }
        /// <summary>
        /// Copied by the same four methods that copy the module lookup lists.
        /// </summary>
        public List<Domain.DataClass.IntBoolData> FieldUnitsInUploadDownload { get; set; }

        #endregion

        #region public

        #region GET


        /// <summary>
        /// Get list of AIs in Field unit
        /// </summary>
        /// <param name="fieldUnitId"></param>
        /// <param name="onlyFree"></param>
        /// <param name="includeProjectData"></param>
        /// <param name="includeLookupData"></param>
        /// <param name="includeElementsCount"></param>
        /// <param name="groupBy"></param>
        /// <param name="filters"></param>
        /// <param name="sortFields"></param>
        /// <returns></returns>
        public async Task<List<AI>> GetAIsInFieldUnit(int fieldUnitId,
            bool onlyFree,
            bool includeProjectData,
            bool includeLookupData,
            bool includeElementsCount = false,
            IccEntityType groupBy = IccEntityType.FieldUnit,
            List<int> filters = null,
            List<int> sortFields = null)
        {
            // Each method resolves the service through ServiceHelper on every call rather than
            // keeping it in a field.
            var service = ServiceHelper.GetService<IAIService>();
            AIRequest request = new AIRequest();
            // SubscriberId comes from the inherited SubscribeId. Only the field-unit, domain and
            // lookup-list queries send it; the by-id, by-name and save requests do not.
            request.SubscriberId = SubscribeId;
            request.SelectFieldUnitId = fieldUnitId;
            request.IncludeProjectData = includeProjectData;
            request.IncludeLooupElements = includeLookupData;
            // Only this field-unit query sets GetElementsCount, and the default false means no
            // count is asked for.
            request.GetElementsCount = includeElementsCount;
            request.JustFree = onlyFree;
            request.GroupBy = groupBy;
            // Filters and sortFields are passed through unchanged, null included.
            request.Filters = filters;
            request.SortFields = sortFields;


            // Assigned from the awaited call on the next line; the null start value only matters
            // when reading the code.
            AIResponse response = null;

            // The lambda captures the request, so the fully built request object is what the
            // service call receives inside the inherited ExecuteAsync.
            response = await ExecuteAsync(service, s => s.GetData(request));
            // Uncompress runs before the check below because AIs may exist only inside ZipData
            // until it is deserialized into the typed property.
            Uncompress(response);
            // A null response or a null AIs list returns null before any property is touched, so
            // lookups from an earlier call stay in place.
            if (response == null || response.AIs == null)
            {
                return null;
            }

            // The lookups are copied as returned, so a null list in this response replaces a
            // non-null list from an earlier call.
            ScorpiosLookup = response.Scorpios_Lookup;
            PiccoloXRsLookup = response.Piccolos_Lookup;
            IRRInetMSlavesLookup = response.IRRInetMSlaves_Lookup;
            LoaclModulesLookup = response.LocalModules_Lookup;
            SrcDecsLookup = response.SrcDecs_Lookup;
            // TotalDataLoggers is refreshed here only, not in the domain variant.
            TotalDataLoggers = response.TotalDataLoggers;
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;



            // Group headers are replaced together with the list so a caller can pair the returned
            // AIs with the grouping chosen by groupBy.
            SubSystemGroups = response.GroupsHeaders;
            return response.AIs;
        }

        #region GetAIsInDomain
        /// <summary>
        /// Get list of AIs in Domain
        /// </summary>
        /// <param name="domainId"></param>
        /// <param name="onlyFree"></param>
        /// <param name="includeProjectData"></param>
        /// <param name="includeLookupData"></param>
        /// <param name="groupBy"></param>
        /// <returns></returns>
        public async Task<List<AI>> GetAIsInDomain(
            int domainId, bool onlyFree,
            bool includeProjectData,
            bool includeLookupData,
            IccEntityType groupBy = IccEntityType.FieldUnit,
            List<int> filters = null,
            List<int> sortFields = null)
        {
            // Same flow as GetAIsInFieldUnit but selects by domain, never sets GetElementsCount
            // and leaves TotalDataLoggers untouched.
            var service = ServiceHelper.GetService<IAIService>();
            AIRequest request = new AIRequest();
            request.SubscriberId = SubscribeId;
            request.SelectDomainId = domainId;
            request.IncludeProjectData = includeProjectData;
            request.IncludeLooupElements = includeLookupData;
            request.JustFree = onlyFree;
            request.GroupBy = groupBy;
            request.Filters = filters;
            request.SortFields = sortFields;
            AIResponse response = null;


            // Both list queries use the same GetData call; only the selector fields differ between
            // field-unit and domain requests.
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            // As in the field-unit query, a null response or list returns null and keeps every
            // property from the previous call.
            if (response == null || response.AIs == null)
            {
                return null;
            }


            ScorpiosLookup = response.Scorpios_Lookup;
            PiccoloXRsLookup = response.Piccolos_Lookup;
            IRRInetMSlavesLookup = response.IRRInetMSlaves_Lookup;
            LoaclModulesLookup = response.LocalModules_Lookup;
            SrcDecsLookup = response.SrcDecs_Lookup;
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;




            // Group headers follow the groupBy sent in the request, which defaults to FieldUnit.
            SubSystemGroups = response.GroupsHeaders;

            return response.AIs;
        }
        #endregion
        #region GetSync
        /// <summary>
        /// Get AI (Sync)
        /// </summary>
        /// <param name="aiId"></param>
        /// <returns></returns>
        public AI GetSync(int aiId)
        {
            AI ai = null;
            // Task.Run moves the await onto a thread-pool thread and Wait blocks the caller until
            // it ends. An exception from Get surfaces wrapped in an AggregateException.
            Task.Run(async () => { ai = await this.Get(aiId); }).Wait();
            return ai;
        }
        #endregion

        /// <summary>
        /// Get AI
        /// </summary>
        /// <param name="aiId"></param>
        /// <returns></returns>
        public async Task<AI> Get(int aiId)
        {
            // Delegates with both flags false. On success the public properties are still
            // overwritten with whatever the response holds, which may be null lists.
            return await this.Get(aiId, false, false);
        }

        /// <summary>
        /// Get AI
        /// </summary>
        /// <param name="aiId"></param>
        /// <param name="includeLookupData"></param>
        /// <param name="includeIOPreview"></param>
        /// <returns></returns>
        public async Task<AI> Get(int aiId, bool includeLookupData, bool includeIOPreview)
        {
            var service = ServiceHelper.GetService<IAIService>();
            AIRequest request = new AIRequest();
            request.IncludeLooupElements = includeLookupData;
            request.IncludeIOPreview = includeIOPreview;
            // Selects by record id only; no SubscriberId is sent.
            request.SelectById = aiId;

            AIResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            // Exactly one AI is required: zero matches or, for example, two returned records both
            // give null, and no property is then changed.
            if (response == null || response.AIs == null || response.AIs.Count != 1)
            {
                return null;
            }

            // The preview and lookups are assigned even when the flags were false, so they reflect
            // this response rather than keeping older values.
            PhysicalConnectionPreview = response.PhysicalConnectionPreview;
            IRRInetMSlavesLookup = response.IRRInetMSlaves_Lookup;
            LoaclModulesLookup = response.LocalModules_Lookup;
            SrcDecsLookup = response.SrcDecs_Lookup;
            PiccoloXRsLookup = response.Piccolos_Lookup;
            ScorpiosLookup = response.Scorpios_Lookup;
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;




            // The single matched record is returned; the list itself is not kept.
            return response.AIs[0];
        }

        /// <summary>
        /// Get AIs
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public async Task<List<AI>> Get(List<int> ids)
        {
            var service = ServiceHelper.GetService<IAIService>();
            AIRequest request = new AIRequest();
            // Only SelectByIds is set, so the list comes back as the response holds it and no
            // public property changes.
            request.SelectByIds = ids;

            AIResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            // A null response or list gives null; an empty list is returned as is.
            if (response == null || response.AIs == null)
            {
                return null;
            }

            return response.AIs;
        }

        #region Get
        /// <summary>
        /// Get AI
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public async Task<AI> Get(string name)
        {
            var service = ServiceHelper.GetService<IAIService>();
            AIRequest request = new AIRequest();
            // Selects by name alone. Count != 1 gives null both when no AI has the name and when
            // several are returned.
            request.SelectName = name;


            AIResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.AIs == null || response.AIs.Count != 1)
            {
                return null;
            }

            return response.AIs[0];
        }
        #endregion
        #region Get
        /// <summary>
        /// Get AI using internal number
        /// </summary>
        /// <param name="fieldUnitId"></param>
        /// <param name="internalNum"></param>
        /// <returns></returns>
        public async Task<AI> Get(int fieldUnitId, int internalNum)
        {
            var service = ServiceHelper.GetService<IAIService>();
            AIRequest request = new AIRequest();
            // The internal number is sent together with the field unit, so the match is scoped to
            // that unit; a result count other than one yields null.
            request.SelectInternalNum = internalNum;
            request.SelectFieldUnitId = fieldUnitId;


            AIResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.AIs == null || response.AIs.Count != 1)
            {
                return null;
            }

            return response.AIs[0];
        }
        #endregion
        #endregion

        #region Get
        /// <summary>
        /// Get AI list including value using module id
        /// </summary>
        /// <param name="moduleId"></param>
        /// <param name="pct"></param>
        /// <returns></returns>
        public async Task<List<AI>> GetByModuleId(int moduleId, IOPhysicalConnectionType pct = IOPhysicalConnectionType.Nothing)
        {
            var service = ServiceHelper.GetService<IAIService>();
            AIRequest request = new AIRequest();
            request.SelectModuleId = moduleId;
            // The enum is cast to byte for the request. The default Nothing is sent as its byte
            // value like any other member.
            request.SelectPhysicalConnectionType = (byte)pct;
            AIResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.AIs == null)
            {
                return null;
            }

            // The list is returned as is, including an empty list when the module has no matching
            // entries.
            return response.AIs;
        }
        #endregion



        #region Get
        /// <summary>
        /// Get all AIs validation list
        /// </summary>
        /// <returns></returns>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            var service = ServiceHelper.GetService<IAIService>();
            AIRequest request = new AIRequest();
            // JustValidationList asks for validation lists instead of records, so the AIs list is
            // not checked here.
            request.JustValidationList = true;
            AIResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            // Only ValidationList decides the null return; IOChannelValidationList is copied below
            // whether or not it is null.
            if (response == null || response.ValidationList == null)
            {
                return null;
            }
            IOValidationList = response.IOChannelValidationList;

            return response.ValidationList;
        }
        #endregion

        #region Update
        /// <summary>
        /// Update AI
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        public async Task<AI> Save(AI ai)
        {
            // A null argument throws before any service lookup or request is made.
            if (ai == null)
                throw new ArgumentNullException("ai");
            var service = ServiceHelper.GetService<IAIService>();
            AIRequest request = new AIRequest();
            // The single AI is wrapped in a one-element DataList, so single and bulk saves share
            // the same Update call.
            request.DataList = new List<AI>() { ai };
            AIResponse response = null;
            response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            // Returns null unless exactly one AI comes back, for example when the service returns
            // none.
            if (response == null || response.AIs == null || response.AIs.Count != 1)
            {
                return null;
            }

            return response.AIs[0];
        }
        #endregion

        #region Update
        /// <summary>
        ///  Update AIs
        /// </summary>
        /// <param name="ais"></param>
        /// <returns></returns>
        public async Task<List<AI>> Save(List<AI> ais)
        {
            // Regular save: the private overload is called with fromField false.
            return await this.Save(ais, false);
        }
        #endregion

        #region Update
        /// <summary>
        ///  Update AIs from field
        /// </summary>
        /// <param name="ais"></param>
        /// <returns></returns>
        public async Task<List<AI>> SaveFromField(List<AI> ais)
        {
            // Same as Save(List<AI>) except UpdateFromField is sent as true.
            return await this.Save(ais, true);
        }
        #endregion
        #region Save
        /// <summary>
        /// Update ais
        /// </summary>
        /// <param name="ais"></param>
        /// <param name="fromField"></param>
        /// <returns></returns>
        private async Task<List<AI>> Save(List<AI> ais, bool fromField)
        {
            // Both public list saves route here, so this is the only null guard for the list
            // argument.
            if (ais == null)
                throw new ArgumentNullException("ais");
            var service = ServiceHelper.GetService<IAIService>();
            AIRequest request = new AIRequest();
            request.DataList = ais;
            // The single-record Save never sets this flag, so it always goes out with the
            // request's default.
            request.UpdateFromField = fromField;
            AIResponse response = null;
            response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.AIs == null)
            {
                return null;
            }

            // The response's list is returned rather than the list passed in, so callers get the
            // objects as the service sent them back.
            return response.AIs;
        }
        #endregion
        #region Get Lookup
        /// <summary>
        ///Get AIs lookup
        /// </summary>
        /// <param name="fieldUnitId"></param>
        /// <returns></returns>
        public List<SensorLookupData> GetLookupSync(int fieldUnitId)
        {
            List<SensorLookupData> data = null;
            // Blocks on GetLookup with the default domainId of 0; exceptions arrive wrapped in an
            // AggregateException.
            Task.Run(async () => { data = await this.GetLookup(fieldUnitId); }).Wait();
            return data;
        }
        #endregion

        #region Get Lookup
        /// <summary>
        ///Get AIs lookup
        /// </summary>
        /// <param name="fieldUnitId"></param>
        /// <param name="domainId"></param>
        /// <returns></returns>
        public async Task<List<SensorLookupData>> GetLookup(int fieldUnitId, int domainId = 0)
        {
            var service = ServiceHelper.GetService<IAIService>();
            AIRequest request = new AIRequest();
            // JustLookup makes the result come from LookupDataList instead of the AIs list.
            request.JustLookup = true;
            request.SelectFieldUnitId = fieldUnitId;
            // domainId defaults to 0 and is sent as is; the request always carries both the
            // field-unit and domain selectors.
            request.SelectDomainId = domainId;
            AIResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
            {
                return null;
            }

            return response.LookupDataList;
        }
        #endregion
        #region Get AIs Lookup
        /// <summary>
        /// Get AIs Lookup
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public async Task<List<SensorLookupData>> GetLookupByIds(List<int> ids)
        {
            var service = ServiceHelper.GetService<IAIService>();
            AIRequest request = new AIRequest();
            request.JustLookup = true;
            // Same lookup query as GetLookup but selected by a list of ids; no field-unit or
            // domain selector is set.
            request.SelectByIds = ids;
            AIResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
            {
                return null;
            }

            return response.LookupDataList;
        }
        #endregion

        #region Sample
        /// <summary>
        /// Sample AIs
        /// </summary>
        /// <param name="fieldUnitId"></param>
        /// <param name="cosOnly"></param>
        /// <returns></returns>
        public bool SampleSync(int fieldUnitId, bool cosOnly = true)
        {
            bool result = false;
            // Blocks on Sample(int, bool) on a thread-pool thread and returns its bool once it
            // completes.
            Task.Run(async () => { result = await this.Sample(fieldUnitId, cosOnly); }).Wait();
            return result;
        }

        /// <summary>
        /// Sample AIs
        /// </summary>
        /// <param name="fieldUnitId"></param>
        /// <param name="cosOnly"></param>
        /// <returns></returns>
        public async Task<bool> Sample(int fieldUnitId, bool cosOnly = true)
        {
            var service = ServiceHelper.GetService<IAIService>();
            AIRequest request = new AIRequest();
            request.SelectFieldUnitId = fieldUnitId;
            // cosOnly defaults to true and goes out as SampleWithCOS.
            request.SampleWithCOS = cosOnly;
            AIResponse response = null;
            response = await ExecuteAsync(service, s => s.Sample(request));
            Uncompress(response);
            // Success is judged from the inherited ErrorCode after the call, not from the
            // response; any code other than None yields false.
            if (ErrorCode != SytarexServerErrorCodes.None)
            {
                return false;
            }
            return true;
        }

        public async Task<bool> Sample(List<int> fieldUnitIds, bool cosOnly = true)
        {
            var service = ServiceHelper.GetService<IAIService>();
            AIRequest request = new AIRequest();
            // Sends several field units in one request through SelectFieldUnitIds instead of
            // looping over single calls.
            request.SelectFieldUnitIds = fieldUnitIds;
            request.SampleWithCOS = cosOnly;
            AIResponse response = null;
            // The response is never read here; only ErrorCode decides the result.
            response = await ExecuteAsync(service, s => s.Sample(request));
            if (ErrorCode != SytarexServerErrorCodes.None)
            {
                return false;
            }
            return true;
        }


        public async Task<bool> Sample(int fieldUnitId, int domainId, bool cosOnly = true)
        {
            var service = ServiceHelper.GetService<IAIService>();
            AIRequest request = new AIRequest();
            request.SelectFieldUnitId = fieldUnitId;
            // Sends both the field unit and the domain in one sample request, with the same
            // ErrorCode-based result.
            request.SelectDomainId = domainId;
            request.SampleWithCOS = cosOnly;
            AIResponse response = null;
            response = await ExecuteAsync(service, s => s.Sample(request));

            if (ErrorCode != SytarexServerErrorCodes.None)
            {
                return false;
            }
            return true;
        }
        #endregion
        #region Internal Numbers
        /// <summary>
        /// Get field unit AIs internal numbers
        /// </summary>
        /// <param name="fieldUnitId"></param>
        /// <returns></returns>
        public async Task<List<IntValidationList>> GetInternalNumbers(int fieldUnitId)
        {
            var service = ServiceHelper.GetService<IAIService>();
            AIRequest request = new AIRequest();
            request.SelectFieldUnitId = fieldUnitId;
            // JustInternalNumber makes the answer arrive in FieldList rather than in AIs.
            request.JustInternalNumber = true;
            AIResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            // Returns null when the response or FieldList is missing; an empty FieldList is
            // returned as is.
            if (response == null || response.FieldList == null)
            {
                return null;
            }

            return response.FieldList;
        }
        #endregion

        #region Sample
        /// <summary>
        /// Sample AI
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<bool> SampleById(int id)
        {
            var service = ServiceHelper.GetService<IAIService>();
            AIRequest request = new AIRequest();
            request.SelectById = id;
            // The response is discarded; success is read only from ErrorCode below.
            await ExecuteAsync(service, s => s.Sample(request));
            if (ErrorCode != SytarexServerErrorCodes.None)
            {
                return false;
            }
            return true;
        }
        #endregion


        #region Get
        /// <summary>
        /// Get AI
        /// </summary>
        /// <param name="accessId"></param>
        /// <returns></returns>
        public async Task<AI> GetByAccessId(int accessId)
        {
            var service = ServiceHelper.GetService<IAIService>();
            AIRequest request = new AIRequest();
            // Always asks for lookups and the IO preview and selects by AccessId rather than by
            // record id, then copies the same properties as Get(int, bool, bool).
            request.IncludeLooupElements = true;
            request.IncludeIOPreview = true;
            request.AccessId = accessId;
            AIResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            // As in the other single-record getters, null is returned unless exactly one AI comes
            // back, and properties are left unchanged.
            if (response == null || response.AIs == null || response.AIs.Count != 1)
            {
                return null;
            }

            PhysicalConnectionPreview = response.PhysicalConnectionPreview;
            IRRInetMSlavesLookup = response.IRRInetMSlaves_Lookup;
            LoaclModulesLookup = response.LocalModules_Lookup;
            SrcDecsLookup = response.SrcDecs_Lookup;
            PiccoloXRsLookup = response.Piccolos_Lookup;
            ScorpiosLookup = response.Scorpios_Lookup;
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;

            return response.AIs[0];
        }
        #endregion

        /// <summary>
        /// Returns no value and does not uncompress or read the response. Callers can read the
        /// inherited ErrorCode afterward, as the Sample methods do.
        /// </summary>
        public async Task UpdateLastSample(List<int> idsToUpdate)
        {
            var service = ServiceHelper.GetService<IAIService>();
            AIRequest request = new AIRequest();
            request.SelectByIds = idsToUpdate;
            await ExecuteAsync(service, s => s.UpdateLastSample(request));
        }

        public async Task<Dictionary<int, string>> GetSearchStrings(List<int> ids)
        {
            var service = ServiceHelper.GetService<IAIService>();
            AIRequest request = new AIRequest();
            request.SelectByIds = ids;
            AIResponse response = null;
            response = await ExecuteAsync(service, s => s.GetSearchStrings(request));
            Uncompress(response);
            // Only a null response gives null. SearchStrings is returned as held, so it can still
            // be null if neither the plain property nor ZipData filled it.
            if (response == null)
            {
                return null;
            }

            return response.SearchStrings;
        }

        #region private

        /// <summary>
        /// Uncompress response
        /// </summary>
        /// <param name="response"></param>
        private void Uncompress(AIResponse response)
        {
            // With no response or no ZipData there is nothing to expand, and the plain properties
            // stay as the service set them.
            if (response == null || response.ZipData == null)
            {
                return;
            }

            // Only response properties are assigned in the loop; ZipData itself is not changed, so
            // enumerating its Keys stays valid.
            foreach (var key in response.ZipData.Keys)
            {
                // Each known key overwrites its matching property with the deserialized value. A
                // key without a case is skipped, since the switch has no default.
                switch (key)
                {
                    //AIResponse.AiList
                    case AIResponse.DataKey.AiList:
                        // Deserialize is given the target type explicitly per key, so the stored
                        // data for each key must hold that type.
                        response.AIs = Utilities.Deserialize<List<AI>>(response.ZipData[key]);
                        break;
                    //AIResponse.FieldList
                    case AIResponse.DataKey.FieldList:
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[key]);
                        break;
                    //AIResponse.FieldUnitsInUploadDownload
                    case AIResponse.DataKey.FieldUnitsInUploadDownload:
                        response.FieldUnits_InUploadDownload = Utilities.Deserialize<List<Domain.DataClass.IntBoolData>>(response.ZipData[key]);
                        break;


                    //AIResponse.GroupsHeaders
                    case AIResponse.DataKey.GroupsHeaders:
                        response.GroupsHeaders = Utilities.Deserialize<List<GroupHeader>>(response.ZipData[key]);
                        break;
                    //AIResponse.IOChannelValidationList
                    case AIResponse.DataKey.IOChannelValidationList:
                        response.IOChannelValidationList =
                            Utilities.Deserialize<List<IOChannelValidationList>>(response.ZipData[key]);
                        break;
                    //AIResponse.IRRInetMSlaves_Lookup
                    case AIResponse.DataKey.IRRInetMSlaves_Lookup:
                        response.IRRInetMSlaves_Lookup =
                            Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    //AIResponse.LocalModules_Lookup
                    case AIResponse.DataKey.LocalModules_Lookup:
                        response.LocalModules_Lookup =
                            Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    //AIResponse.LookupDataList
                    case AIResponse.DataKey.LookupDataList:
                        response.LookupDataList = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[key]);
                        break;
                    //AIResponse.Piccolos_Lookup
                    case AIResponse.DataKey.Piccolos_Lookup:
                        response.Piccolos_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    //AIResponse.Scorpios_Lookup
                    case AIResponse.DataKey.Scorpios_Lookup:
                        response.Scorpios_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    // SearchStrings is filled here only, and only GetSearchStrings reads it.
                    case AIResponse.DataKey.SearchStrings:
                        response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[key]);
                        break;
                    //AIResponse.ValidationList
                    case AIResponse.DataKey.ValidationList:
                        response.ValidationList =
                            Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[key]);
                        break;
                    //AIResponse.SrcDecs_Lookup
                    case AIResponse.DataKey.SrcDecs_Lookup:
                        response.SrcDecs_Lookup =
                            Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                }
            }
        }
        #endregion




        /// <summary>
        /// Lookup counterpart of GetAIsInFieldUnit: sends JustLookup with the subscriber, filters
        /// and sort fields, and sets no public property.
        /// </summary>
        public async Task<List<SensorLookupData>> GetAIsLookupInFieldUnit(int fieldUnitId,
          List<int> filters = null,
          List<int> sortFields = null)
        {
            var service = ServiceHelper.GetService<IAIService>();
            AIRequest request = new AIRequest();
            request.SubscriberId = SubscribeId;
            request.SelectFieldUnitId = fieldUnitId;
            request.JustLookup = true;
            request.Filters = filters;
            request.SortFields = sortFields;

            AIResponse response = null;

            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            // The null-conditional returns null both for a null response and for a missing
            // LookupDataList, matching the explicit checks in GetLookup.
            return response?.LookupDataList;
        }


        /// <summary>
        /// Same as GetAIsLookupInFieldUnit but selects by domain instead of field unit.
        /// </summary>
        public async Task<List<SensorLookupData>> GetAIsLookupInDomain(int domainId,
          List<int> filters = null,
          List<int> sortFields = null)
        {
            var service = ServiceHelper.GetService<IAIService>();
            AIRequest request = new AIRequest();
            request.SubscriberId = SubscribeId;
            request.SelectDomainId = domainId;
            request.JustLookup = true;
            request.Filters = filters;
            request.SortFields = sortFields;

            AIResponse response = null;

            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            // Returns null for a null response or a missing LookupDataList; otherwise the list is
            // returned as the response holds it.
            return response?.LookupDataList;
        }



        #endregion
    }
}
