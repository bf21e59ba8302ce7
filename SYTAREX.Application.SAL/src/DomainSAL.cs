/*
 * Wraps the domain service for the application layer: each public method builds a DomainRequest,
 * sets the fields that choose what is wanted, sends it through ExecuteAsync and passes the reply
 * to Uncompress before reading it. Uncompress moves payloads that arrive packed in ZipData, keyed
 * by small integers, back into the typed response properties, so every read of a response field
 * has to come after it. Successful domain reads also copy the response's lookup lists into this
 * instance's public properties via FillLookupData. Those properties therefore reflect the last
 * such read and are shared by every caller using the same instance.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Helper;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SDomain = SYTAREX.Domain;

namespace SYTAREX.Application
{
    /// <summary>
    /// Each call fetches its own service proxy; the only state kept between calls is the set of
    /// lookup lists filled by the domain reads.
    /// </summary>
    public class DomainSAL : CommonSAL<IDomainService>
    {
        #region Requests

        /// <summary>
        /// Returns the domains matching the filter and sort codes, which are passed through
        /// unchanged, so null lists leave those request fields null. After a successful read the
        /// lookup properties take whatever the response carries, so a list the response lacks
        /// becomes null here.
        /// </summary>
        public async Task<List<SDomain.Domain>> GetDomains(bool includeLookupData, List<int> filters = null, List<int> sortFields = null)
        {
            var service = ServiceHelper.GetService<IDomainService>(false);
            var request = new DomainRequest();
            request.Filters = filters;
            request.SortFields = sortFields;
            request.IncludeLookupData = includeLookupData;
            DomainResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            // Unpack before checking: the domain list may arrive as a ZipData entry (key 3), and
            // checking Domains first would then see null and give up.
            Uncompress(response);
            if (response == null || response.Domains == null)
                return null;
            FillLookupData(response);
            return response.Domains;
        }

        /// <summary>
        /// Fetches one domain by id. Any count other than exactly one, whether zero or several,
        /// yields null, and in that case the lookup properties keep their previous values.
        /// </summary>
        public async Task<SDomain.Domain> Get(int domainId)
        {
            var service = ServiceHelper.GetService<IDomainService>(false);
            var request = new DomainRequest();
            request.SelectById = domainId;
            DomainResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.Domains == null || response.Domains.Count != 1)
                return null;
            FillLookupData(response);
            return response.Domains[0];
        }

        /// <summary>
        /// Fetches domains by a list of ids; the service's list is returned as is, so its order and
        /// count are not checked against ids.
        /// </summary>
        public async Task<List<SDomain.Domain>> Get(List<int> ids)
        {
            var service = ServiceHelper.GetService<IDomainService>(false);
            var request = new DomainRequest();
            request.SelectByIds = ids;
            DomainResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.Domains == null)
                return null;
            FillLookupData(response);
            return response.Domains;
        }

        /// <summary>
        /// Asks only for the name/access validation list; no domains are read, so the lookup
        /// properties are not touched.
        /// </summary>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            var service = ServiceHelper.GetService<IDomainService>(false);
            var request = new DomainRequest();
            request.JustValidationList = true;
            DomainResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.ValidationList == null )
                return null;
            return response.ValidationList;
        }
        #endregion

        #region CRUD
        /// <summary>
        /// Sends a single domain for update and returns the copy the service sends back, or null
        /// when the reply does not hold exactly one domain. Saving does not refresh the lookup
        /// properties.
        /// </summary>
        public async Task<SDomain.Domain> Save(SDomain.Domain domain)
        {
            // Rejected before any service call, so a null never reaches the request.
            if (domain == null)
                throw new ArgumentNullException("domain");
            var service = ServiceHelper.GetService<IDomainService>(false);
            var request = new DomainRequest();
            request.DataList = new List<SDomain.Domain>() { domain };
            DomainResponse response = null;
            response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.Domains == null || response.Domains.Count != 1)
                return null;
            return response.Domains[0];
        }

        /// <summary>
        /// The caller's own list becomes DataList without copying; an empty list is sent on rather
        /// than rejected.
        /// </summary>
        public async Task<List<SDomain.Domain>> Save(List<SDomain.Domain> domains)
        {
            if (domains == null)
                throw new ArgumentNullException("domains");
            var service = ServiceHelper.GetService<IDomainService>(false);
            var request = new DomainRequest();
            request.DataList = domains;
            DomainResponse response = null;
            response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.Domains == null)
                return null;
            return response.Domains;
        }

        /// <summary>
        /// Requests just the flat lookup list (ZipData key 13); it is returned directly and not
        /// stored in the instance properties.
        /// </summary>
        public async Task<List<LookupData>> GetLookup()
        {
            var service = ServiceHelper.GetService<IDomainService>(false);
            var request = new DomainRequest();
            request.JustLookup = true;
            DomainResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;
            return response.LookupDataList;
        }
        #endregion

        /// <summary>
        /// Hands a map from ids to id lists to the summary-status update; the reply is neither
        /// unpacked nor returned.
        /// </summary>
        public async Task UpdateSummaryStatus(Dictionary<int, List<int>> elementsToUpdate)
        {
            var service = ServiceHelper.GetService<IDomainService>(false);
            var request = new DomainRequest();
            request.ElementsToUpdate = elementsToUpdate;
            await ExecuteAsync(service, s => s.UpdateSummaryStatus(request));
        }
        
        /// <summary>
        /// Same update narrowed to a single domain through SelectById instead of ElementsToUpdate.
        /// </summary>
        public async Task UpdateSummaryStatus(int domainId)
        {
            var service = ServiceHelper.GetService<IDomainService>(false);
            var request = new DomainRequest();
            request.SelectById = domainId;
            await ExecuteAsync(service, s => s.UpdateSummaryStatus(request));
        }

        /// <summary>
        /// Combines the JustLookup flag with SelectById, so the lookup list is requested for one id
        /// rather than for everything, as in the parameterless overload.
        /// </summary>
        public async Task<List<LookupData>> GetLookup(int id)
        {
            var service = ServiceHelper.GetService<IDomainService>(false);
            var request = new DomainRequest();
            request.JustLookup = true;
            request.SelectById = id;
            DomainResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;
            return response.LookupDataList;
        }

        
        #region LookUpData

        /// <summary>
        /// Copies each lookup list reference from the response onto this instance, so a list the
        /// response lacks replaces the earlier property value with null. It is reached only after a
        /// domain read passed its null checks.
        /// </summary>
        private void FillLookupData(DomainResponse response)
        {
            FieldUnits = response.FieldUnits;
            AIs = response.AIs;
            AOs = response.AOs;
            DIs = response.DIs;
            DOValves = response.DOValves;
            ExternalFlags = response.ExternalFlags;
            FertFarms = response.FertFarms;
            FertPumps = response.FertPumps;
            FertTanks = response.FertTanks;
            FilterPrograms = response.FilterPrograms;
            InternalFlags = response.InternalFlags;
            LogicFlags = response.LogicFlags;
            MainLines = response.MainLines;
            Meters = response.Meters;
            Sensors = response.Sensors;
            VirtualAIs = response.VirtualAIs;
            VirtualMeters = response.VirtualMeters;
        }

        /// <summary>
        /// Lookup lists from the most recent successful domain read; the public setters let callers
        /// replace them as well.
        /// </summary>
        public List<LookupData> FieldUnits { get; set; }
        public List<MainLineLookupData> MainLines { get; set; }
        public List<DigitalOutputLookupData> DOValves { get; set; }
        public List<LookupData> InternalFlags { get; set; }
        public List<DigitalInputLookupData> DIs { get; set; }
        public List<SensorLookupData> AIs { get; set; }
        public List<SensorLookupData> AOs { get; set; }
        public List<LookupData> LogicFlags { get; set; }
        public List<LookupData> ExternalFlags { get; set; }
        public List<MeterLookupData> Meters { get; set; }
        public List<SensorLookupData> Sensors { get; set; }
        public List<MeterLookupData> VirtualMeters { get; set; }
        public List<SensorLookupData> VirtualAIs { get; set; }
        public List<FertPumpLookupData> FertPumps { get; set; }
        public List<FertTankLookupData> FertTanks { get; set; }
        public List<FilterProgramLookupData> FilterPrograms { get; set; }
        public List<FertFarmLookupData> FertFarms { get; set; }
        #endregion
        /// <summary>
        /// Deserializes each ZipData blob into the response property that its key selects, for
        /// example key 0 into AIs and key 21 into FertTanks. A key with no matching case is
        /// skipped, since the switch has no default. A decoded list replaces whatever the property
        /// already held, and the blobs stay in ZipData afterwards. Being static, it keeps no
        /// instance state.
        /// </summary>
        internal static void Uncompress(DomainResponse response)
        {
        // A null response, or one with nothing packed, is left as it is; callers still run their
        // own null checks afterwards.
        if (response == null || response.ZipData == null)
        	return;

        // The loop only assigns response properties and never changes ZipData, so enumerating its
        // keys stays valid throughout.
        foreach (int kind in response.ZipData.Keys)
        {
        	switch(kind)
        	{
        		case 0:
        			{
        				response.AIs = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[kind]);
        break;
}
        		case 1:
        			{
        				response.AOs = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[kind]);
        break;
}
        		case 2:
        			{
        				response.DIs = Utilities.Deserialize<List<DigitalInputLookupData>>(response.ZipData[kind]);
        break;
}
        		case 3:
        			{
        				// Key 3 carries the domains themselves, which the read and save methods
        				// check right after this call.
        				response.Domains = Utilities.Deserialize<List<SDomain.Domain>>(response.ZipData[kind]);
        break;
}
        		case 4:
        			{
        				response.DOValves = Utilities.Deserialize<List<DigitalOutputLookupData>>(response.ZipData[kind]);
        break;
}
        		case 5:
        			{
        				response.ExternalFlags = Utilities.Deserialize<List<LookupData>>(response.ZipData[kind]);
        break;
}
        		case 6:
        			{
        				response.FertFarms = Utilities.Deserialize<List<FertFarmLookupData>>(response.ZipData[kind]);
        break;
}
        		case 7:
        			{
        				response.FertPumps = Utilities.Deserialize<List<FertPumpLookupData>>(response.ZipData[kind]);
        break;
}
        		case 8:
        			{
        				response.FieldUnits = Utilities.Deserialize<List<LookupData>>(response.ZipData[kind]);
        break;
}
        		case 9:
        			{
        				response.FilterPrograms = Utilities.Deserialize<List<FilterProgramLookupData>>(response.ZipData[kind]);
        break;
}
        		case 10:
        			{
        				response.GroupsHeaders = Utilities.Deserialize<List<SYTAREX.Service.Interfaces.GroupHeader>>(response.ZipData[kind]);
        break;
}
        		case 11:
        			{
        				response.InternalFlags = Utilities.Deserialize<List<LookupData>>(response.ZipData[kind]);
        break;
}
        		case 12:
        			{
        				response.LogicFlags = Utilities.Deserialize<List<LookupData>>(response.ZipData[kind]);
        break;
}
        		case 13:
        			{
        				// Key 13 supplies the list that both GetLookup overloads return.
        				response.LookupDataList = Utilities.Deserialize<List<LookupData>>(response.ZipData[kind]);
        break;
}
        		case 14:
        			{
        				response.MainLines = Utilities.Deserialize<List<MainLineLookupData>>(response.ZipData[kind]);
        break;
}
        		case 15:
        			{
        				response.Meters = Utilities.Deserialize<List<MeterLookupData>>(response.ZipData[kind]);
        break;
}
        		case 16:
        			{
        				response.SearchStrings = Utilities.Deserialize<Dictionary<int,string>>(response.ZipData[kind]);
        break;
}
        		case 17:
        			{
        				response.Sensors = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[kind]);
        break;
}
        		case 18:
        			{
        				// Key 18 supplies the list GetValidationList returns.
        				response.ValidationList = Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[kind]);
        break;
}
        		case 19:
        			{
        				response.VirtualAIs = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[kind]);
        break;
}
        		case 20:
        			{
        				response.VirtualMeters = Utilities.Deserialize<List<MeterLookupData>>(response.ZipData[kind]);
        break;
}
        		case 21:
        			{
        				response.FertTanks = Utilities.Deserialize<List<FertTankLookupData>>(response.ZipData[kind]);
        				break;
}}}}
    }
}
