/*
 * Wraps calls to an IAOService for AO records: each public method fills a fresh AORequest with
 * selectors and flags, sends it through the inherited ExecuteAsync with GetData, Update, Sample,
 * SetValue or another service operation, and returns one part of the response. Most data calls
 * pass the response through Uncompress first, so lists that arrive only inside ZipData are filled
 * before they are read. Several reads also copy lookup lists from the response into this
 * instance's public properties, so callers read those properties after awaiting the call that
 * filled them. Boolean results come from the inherited ErrorCode after the call, and the Sync
 * variants block on the async ones.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SYTAREX.Common;
using SYTAREX.Domain.DataClass;


namespace SYTAREX.Application
{
    /// <summary>
    /// Every call on one instance overwrites the cached properties below, so when two calls on it
    /// run at once, whichever finishes last decides what the properties hold.
    /// </summary>
    public class AnalogOutputSAL : CommonSAL<IAOService>
    {
        /// <summary>
        /// Filled only by GetValidationList, from the response's IOChannelValidationList, alongside
        /// the name and access list that method returns.
        /// </summary>
        public List<IOChannelValidationList> IOValidationList { get; set; }
        /// <summary>
        /// Set by Get(int, bool, bool) and GetByAccessId from the single-record response, and left
        /// unchanged by the list queries.
        /// </summary>
        public string PhysicalConnectionPreview { get; set; }
        /// <summary>
        /// This and the next three lookup lists are replaced by the field-unit and domain list
        /// queries, by Get(int, bool, bool) and by GetByAccessId, even when lookup data was not
        /// requested, so they can become null.
        /// </summary>
        public List<IOModuleLookupData> ScorpiosLookup { get; set; }
        public List<IOModuleLookupData> PiccoloXRsLookup { get; set; }
        public List<IOModuleLookupData> IRRInetMSlavesLookup { get; set; }
        public List<IOModuleLookupData> LoaclModulesLookup { get; set; }
        /// <summary>
        /// Set by the same four methods as the lookup lists, from FieldUnits_InUploadDownload.
        /// </summary>
        public List<IntBoolData> FieldUnitsInUploadDownload { get; set; }
        /// <summary>
        /// Only GetAOsInFieldUnit and GetAOsInDomain assign this, from GroupsHeaders, so
        /// single-record reads leave the last grouping in place.
        /// </summary>
        public List<GroupHeader> SubSystemGroups { get; private set; }

        /// <summary>
        /// Grouping, filters and sort fields are passed to the service unchanged, with null meaning
        /// none was given. Lookup caches are updated only when the response carries an AOs list.
        /// </summary>
        public async Task<List<AO>> GetAOsInFieldUnit(int fieldUnitId, bool includeProjectData, bool includeLookupData, IccEntityType groupBy = IccEntityType.None, List<int> filters = null, List<int> sortFields = null)
        {
            IAOService service = ServiceHelper.GetService<IAOService>();
            AORequest request = new AORequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.IncludeProjectData = includeProjectData;
            request.IncludeLookupElements = includeLookupData;
            request.GroupBy = groupBy;
            request.Filters = filters;
            request.SortFields = sortFields;

            AOResponse response = null;
            response = await this.ExecuteAsync(service, s => s.GetData(request));
            // Runs before the null check because AOs may arrive only in ZipData. Checking first
            // would turn a compressed reply into a null result.
            Uncompress(response);
            // A missing response or missing list gives null. An empty list is returned as is, so
            // callers must tell null apart from no records.
            if (response == null || response.AOs == null)
                return null;

            this.ScorpiosLookup = response.Scorpios_Lookup;
            this.PiccoloXRsLookup = response.Piccolos_Lookup;
            this.IRRInetMSlavesLookup = response.IRRInetMSlaves_Lookup;
            this.LoaclModulesLookup = response.LocalModules_Lookup;
            this.FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            this.SubSystemGroups = response.GroupsHeaders;

            return response.AOs;
        }

        /// <summary>
        /// Same flow as GetAOsInFieldUnit, but the query is scoped by SelectDomainId instead of
        /// SelectFieldUnitId, and it refreshes the same cached properties.
        /// </summary>
        public async Task<List<AO>> GetAOsInDomain(int domainId, bool includeProjectData, bool includeLookupData, IccEntityType groupBy = IccEntityType.None, List<int> filters = null, List<int> sortFields = null)
        {
            IAOService service = ServiceHelper.GetService<IAOService>();
            AORequest request = new AORequest();
            request.SelectDomainId = domainId;
            request.IncludeProjectData = includeProjectData;
            request.IncludeLookupElements = includeLookupData;
            request.GroupBy = groupBy;
            request.Filters = filters;
            request.SortFields = sortFields;

            AOResponse response = null;
            response = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.AOs == null)
                return null;

            this.ScorpiosLookup = response.Scorpios_Lookup;
            this.PiccoloXRsLookup = response.Piccolos_Lookup;
            this.IRRInetMSlavesLookup = response.IRRInetMSlaves_Lookup;
            this.LoaclModulesLookup = response.LocalModules_Lookup;
            this.FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            this.SubSystemGroups = response.GroupsHeaders;

            return response.AOs;
        }

        /// <summary>
        /// Runs the async read on the thread pool and waits for it, which keeps the await from
        /// needing the caller's synchronization context. Wait wraps any failure in an
        /// AggregateException.
        /// </summary>
        public AO GetSync(int aoId)
        {
            AO retval = null;
            Task.Run(async () => { retval = await this.Get(aoId, false, false); }).Wait();
            return retval;
        }

        /// <summary>
        /// Asks for neither lookup data nor the IO preview, yet still goes through the overload
        /// that overwrites the cached properties.
        /// </summary>
        public async Task<AO> Get(int aoId)
        {
            return await this.Get(aoId, false, false);
        }

        /// <summary>
        /// Fills the lookup caches and PhysicalConnectionPreview from the same response, but not
        /// SubSystemGroups.
        /// </summary>
        public async Task<AO> Get(int aoId, bool includeLookupData, bool includeIOPreview)
        {
            IAOService service = ServiceHelper.GetService<IAOService>();
            AORequest request = new AORequest();
            request.SelectById = aoId;
            request.IncludeLookupElements = includeLookupData;
            request.IncludeIOPreview = includeIOPreview;

            AOResponse response = null;
            response = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            // Anything but exactly one record gives null. Zero matches and, for example, two
            // matches for one id look the same to the caller.
            if (response == null || response.AOs == null || response.AOs.Count != 1)
                return null;

            this.PhysicalConnectionPreview = response.PhysicalConnectionPreview;
            this.IRRInetMSlavesLookup = response.IRRInetMSlaves_Lookup;
            this.LoaclModulesLookup = response.LocalModules_Lookup;
            this.PiccoloXRsLookup = response.Piccolos_Lookup;
            this.ScorpiosLookup = response.Scorpios_Lookup;
            this.FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;

            return response.AOs[0];
        }

        /// <summary>
        /// Reads several records by id without touching the cached properties. A null or empty id
        /// list is sent to the service unchanged.
        /// </summary>
        public async Task<List<AO>> Get(List<int> ids)
        {
            IAOService service = ServiceHelper.GetService<IAOService>();
            AORequest request = new AORequest();
            request.SelectByIds = ids;

            AOResponse response = null;
            response = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.AOs == null)
                return null;

            return response.AOs;
        }

        /// <summary>
        /// Name lookup follows the same one-record rule: if two AOs come back for the name, the
        /// result is null.
        /// </summary>
        public async Task<AO> Get(string name)
        {
            IAOService service = ServiceHelper.GetService<IAOService>();
            AORequest request = new AORequest();
            request.SelectName = name;

            AOResponse response = null;
            response = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.AOs == null || response.AOs.Count != 1)
                return null;

            return response.AOs[0];
        }

        /// <summary>
        /// Both selectors are sent together, so the internal number is looked up within the given
        /// field unit.
        /// </summary>
        public async Task<AO> Get(int fieldUnitId, int internalNum)
        {
            IAOService service = ServiceHelper.GetService<IAOService>();
            AORequest request = new AORequest();
            request.SelectInternalNum = internalNum;
            request.SelectFieldUnitId = fieldUnitId;

            AOResponse response = null;
            response = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.AOs == null || response.AOs.Count != 1)
                return null;

            return response.AOs[0];
        }

        /// <summary>
        /// The enum is cast to byte for the request, and the default All is sent when no connection
        /// type is given.
        /// </summary>
        public async Task<List<AO>> GetByModuleId(int moduleId, IOPhysicalConnectionType pct = IOPhysicalConnectionType.All)
        {
            IAOService service = ServiceHelper.GetService<IAOService>();
            AORequest request = new AORequest();
            request.SelectModuleId = moduleId;
            request.SelectPhysicalConnectionType = (byte)pct;

            AOResponse response = null;
            response = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.AOs == null)
                return null;

            return response.AOs;
        }

        /// <summary>
        /// Success is judged on ValidationList alone. IOValidationList is then set from
        /// IOChannelValidationList, which may be null.
        /// </summary>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            IAOService service = ServiceHelper.GetService<IAOService>();
            AORequest request = new AORequest();
            request.JustValidationList = true;

            AOResponse response = null;
            response = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.ValidationList == null)
                return null;

            IOValidationList = response.IOChannelValidationList;

            return response.ValidationList;
        }

        /// <summary>
        /// A null argument throws before any service call. Otherwise the single record travels as a
        /// one-item DataList through Update, and the result is null unless exactly one record comes
        /// back.
        /// </summary>
        public async Task<AO> Save(AO ao)
        {
            if (ao == null)
                throw new ArgumentNullException("ao");
            IAOService service = ServiceHelper.GetService<IAOService>();
            AORequest request = new AORequest();
            request.DataList = new List<AO>() { ao };

            AOResponse response = null;
            response = await this.ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.AOs == null || response.AOs.Count != 1)
                return null;

            return response.AOs[0];
        }

        /// <summary>
        /// Plain saves pass fromField false. SaveFromField below is the only path that sends true.
        /// </summary>
        public async Task<List<AO>> Save(List<AO> aos)
        {
            return await this.Save(aos, false);
        }

        public async Task<List<AO>> SaveFromField(List<AO> aos)
        {
            return await this.Save(aos, true);
        }

        /// <summary>
        /// The caller's list is handed to the request by reference. An empty list is not rejected
        /// here and goes to Update as is.
        /// </summary>
        private async Task<List<AO>> Save(List<AO> aos, bool fromField)
        {
            if (aos == null)
                throw new ArgumentNullException("aos");
            IAOService service = ServiceHelper.GetService<IAOService>();
            AORequest request = new AORequest();
            request.DataList = aos;
            request.UpdateFromField = fromField;

            AOResponse response = null;
            response = await this.ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.AOs == null)
                return null;

            return response.AOs;
        }

        /// <summary>
        /// Blocks in the same way as GetSync and returns the bool from SetValue. An
        /// ArgumentOutOfRangeException for a bad id is wrapped by Wait.
        /// </summary>
        public bool SetValueSync(int aoId, float value)
        {
            bool retval = false;
            Task.Run(async () => { retval = await this.SetValue(aoId, value); }).Wait();
            return retval;
        }

        /// <summary>
        /// Zero and negative ids throw before any service call. For example, aoId 0 never reaches
        /// the service, while aoId 5 with value 1.5f is sent and gives true only if ErrorCode is
        /// None afterwards.
        /// </summary>
        public async Task<bool> SetValue(int aoId, float value)
        {
            if (aoId <= 0)
                throw new ArgumentOutOfRangeException("aoId");

            // This is the only method here that passes this.Source and isLocal: false to
            // GetService. The other methods use the default lookup.
            IAOService service = ServiceHelper.GetService<IAOService>(this.Source, isLocal: false);
            AORequest request = new AORequest();
            request.SelectById = aoId;
            request.Value = value;

            // No Uncompress and no response is read. The outcome is taken only from the inherited
            // ErrorCode.
            await this.ExecuteAsync(service, s => s.SetValue(request));
            if (this.ErrorCode != SytarexServerErrorCodes.None)
                return false;

            return true;
        }

        /// <summary>
        /// Blocking wrapper over Sample(int), with the same thread-pool and AggregateException
        /// behaviour as the other Sync methods.
        /// </summary>
        public bool SampleSync(int fieldUnitId)
        {
            bool retval = false;
            Task.Run(async () => { retval = await this.Sample(fieldUnitId); }).Wait();
            return retval;
        }

        /// <summary>
        /// Selects by field unit and reports success only as ErrorCode None.
        /// </summary>
        public async Task<bool> Sample(int fieldUnitId)
        {
            IAOService service = ServiceHelper.GetService<IAOService>();
            AORequest request = new AORequest();
            request.SelectFieldUnitId = fieldUnitId;

            await this.ExecuteAsync(service, s => s.Sample(request));
            if (this.ErrorCode != SytarexServerErrorCodes.None)
                return false;

            return true;
        }

        /// <summary>
        /// The same Sample operation, with the set of units carried in SelectFieldUnitIds instead
        /// of a single id.
        /// </summary>
        public async Task<bool> Sample(List<int> fieldUnitIds)
        {
            IAOService service = ServiceHelper.GetService<IAOService>();
            AORequest request = new AORequest();
            request.SelectFieldUnitIds = fieldUnitIds;

            await this.ExecuteAsync(service, s => s.Sample(request));
            if (this.ErrorCode != SytarexServerErrorCodes.None)
                return false;

            return true;
        }

        /// <summary>
        /// Sends both field unit and domain selectors in one Sample request. Only ErrorCode decides
        /// the result.
        /// </summary>
        public async Task<bool> Sample(int fieldUnitId, int domainId)
        {
            IAOService service = ServiceHelper.GetService<IAOService>();
            AORequest request = new AORequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.SelectDomainId = domainId;

            await this.ExecuteAsync(service, s => s.Sample(request));
            if (this.ErrorCode != SytarexServerErrorCodes.None)
                return false;

            return true;
        }

        /// <summary>
        /// JustInternalNumber asks for FieldList instead of AO records, so FieldList is the only
        /// part checked and returned.
        /// </summary>
        public async Task<List<IntValidationList>> GetInternalNumbers(int fieldUnitId)
        {
            IAOService service = ServiceHelper.GetService<IAOService>();
            AORequest request = new AORequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.JustInternalNumber = true;

            AOResponse response = null;
            response = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.FieldList == null)
                return null;

            return response.FieldList;
        }

        /// <summary>
        /// Blocking wrapper that always passes the default domainId of 0 to GetLookup.
        /// </summary>
        public List<SensorLookupData> GetLookupSync(int fieldUnitId)
        {
            List<SensorLookupData> data = null;
            Task.Run(async () => { data = await this.GetLookup(fieldUnitId); }).Wait();
            return data;
        }

        /// <summary>
        /// JustLookup makes the answer come back in LookupDataList. SelectDomainId is set even when
        /// the default 0 is used.
        /// </summary>
        public async Task<List<SensorLookupData>> GetLookup(int fieldUnitId, int domainId = 0)
        {
            IAOService service = ServiceHelper.GetService<IAOService>();
            AORequest request = new AORequest();
            request.JustLookup = true;
            request.SelectFieldUnitId = fieldUnitId;
            request.SelectDomainId = domainId;

            AOResponse response = null;
            response = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;

            return response.LookupDataList;
        }

        /// <summary>
        /// Uses the Sample operation with SelectById instead of a field-unit selector, and reads
        /// only ErrorCode.
        /// </summary>
        public async Task<bool> SampleById(int id)
        {
            IAOService service = ServiceHelper.GetService<IAOService>();
            AORequest request = new AORequest();
            request.SelectById = id;

            await this.ExecuteAsync(service, s => s.Sample(request));
            if (this.ErrorCode != SytarexServerErrorCodes.None)
                return false;

            return true;
        }

        /// <summary>
        /// The service's EntityDomainData is returned directly. There is no ErrorCode check and no
        /// Uncompress, because no AOResponse is involved.
        /// </summary>
        public async Task<EntityDomainData> HandleCommandAnswer(AO.AOCommands command, int id, byte answer)
        {
            IAOService service = ServiceHelper.GetService<IAOService>();
            AOCommandAnswerRequest request = new AOCommandAnswerRequest();
            request.Id = id;
            request.CommandType = command;
            request.Answer = answer;

            return await this.ExecuteAsync(service, s => s.HandleCommandAnswer(request));
        }

        /// <summary>
        /// Lookup rows for an explicit id list, with the same JustLookup flag and null result as
        /// GetLookup.
        /// </summary>
        public async Task<List<SensorLookupData>> GetLookupByIds(List<int> list)
        {
            IAOService service = ServiceHelper.GetService<IAOService>();
            AORequest request = new AORequest();
            request.JustLookup = true;
            request.SelectByIds = list;

            AOResponse response = null;
            response = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;

            return response.LookupDataList;
        }

        /// <summary>
        /// Always asks for lookup elements and the IO preview, then refreshes the same cached
        /// properties as Get(int, bool, bool) when exactly one record matches.
        /// </summary>
        public async Task<AO> GetByAccessId(int accessId)
        {
            IAOService service = ServiceHelper.GetService<IAOService>();
            AORequest request = new AORequest();
            request.AccessId = accessId;
            request.IncludeLookupElements = true;
            request.IncludeIOPreview = true;

            AOResponse response = null;
            response = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.AOs == null || response.AOs.Count != 1)
                return null;

            this.PhysicalConnectionPreview = response.PhysicalConnectionPreview;
            this.IRRInetMSlavesLookup = response.IRRInetMSlaves_Lookup;
            this.LoaclModulesLookup = response.LocalModules_Lookup;
            this.PiccoloXRsLookup = response.Piccolos_Lookup;
            this.ScorpiosLookup = response.Scorpios_Lookup;
            this.FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;

            return response.AOs[0];
        }

        /// <summary>
        /// The result of the service call is discarded. Callers can only check the inherited
        /// ErrorCode afterwards.
        /// </summary>
        public async Task UpdateLastSample(List<int> idsToUpdate)
        {
            IAOService service = ServiceHelper.GetService<IAOService>();
            AORequest request = new AORequest();
            request.SelectByIds = idsToUpdate;

            await this.ExecuteAsync(service, s => s.UpdateLastSample(request));
        }

        public async Task<Dictionary<int, string>> GetSearchStrings(List<int> ids)
        {
            IAOService service = ServiceHelper.GetService<IAOService>();
            AORequest request = new AORequest();
            request.SelectByIds = ids;

            // GetSearchStrings returns an AOResponse too, so compressed search strings are
            // expanded before being read.
            AOResponse response = await this.ExecuteAsync(service, s => s.GetSearchStrings(request));
            Uncompress(response);
            // A present response without search strings still returns its null SearchStrings.
            if (response == null)
                return null;

            return response.SearchStrings;
        }

        /// <summary>
        /// Each ZipData key names the response field its payload is deserialized into. Keys not in
        /// the switch are skipped, and a decoded value replaces anything already in that field.
        /// </summary>
        private void Uncompress(AOResponse response)
        {
            if (response == null || response.ZipData == null)
                return;

            // Example: ZipData with keys 0 and 9 fills AOs and Scorpios_Lookup and leaves the
            // other fields as they arrived.
            foreach (int key in response.ZipData.Keys)
            {
                switch (key)
                {
                    case 0: response.AOs = Utilities.Deserialize<List<AO>>(response.ZipData[key]); break;
                    case 1: response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[key]); break;
                    case 2: response.FieldUnits_InUploadDownload = Utilities.Deserialize<List<IntBoolData>>(response.ZipData[key]); break;
                    case 3: response.GroupsHeaders = Utilities.Deserialize<List<GroupHeader>>(response.ZipData[key]); break;
                    case 4: response.IOChannelValidationList = Utilities.Deserialize<List<IOChannelValidationList>>(response.ZipData[key]); break;
                    case 5: response.IRRInetMSlaves_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]); break;
                    case 6: response.LocalModules_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]); break;
                    case 7: response.LookupDataList = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[key]); break;
                    case 8: response.Piccolos_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]); break;
                    case 9: response.Scorpios_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]); break;
                    case 10: response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[key]); break;
                    case 11: response.ValidationList = Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[key]); break;
                }
            }
        }

        /// <summary>
        /// The null-conditional return has the same effect as the explicit checks elsewhere: a
        /// missing response or missing list gives null. No cached property is touched.
        /// </summary>
        public async Task<List<SensorLookupData>> GetAOsLookupInFieldUnit(int fieldUnitId, List<int> filters = null, List<int> sortFields = null)
        {
            IAOService service = ServiceHelper.GetService<IAOService>();
            AORequest request = new AORequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.JustLookup = true;
            request.Filters = filters;
            request.SortFields = sortFields;

            AOResponse response = null;
            response = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);

            return response?.LookupDataList;
        }

        /// <summary>
        /// Domain-scoped twin of GetAOsLookupInFieldUnit. It sends the same JustLookup flag,
        /// filters and sort fields, under SelectDomainId.
        /// </summary>
        public async Task<List<SensorLookupData>> GetAOsLookupInDomain(int domainId, List<int> filters = null, List<int> sortFields = null)
        {
            IAOService service = ServiceHelper.GetService<IAOService>();
            AORequest request = new AORequest();
            request.SelectDomainId = domainId;
            request.JustLookup = true;
            request.Filters = filters;
            request.SortFields = sortFields;

            AOResponse response = null;
            response = await this.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);

            return response?.LookupDataList;
        }
    }
}
