/*
 * Client-side calls to the water source service. Each public method fills a WDWaterSourceRequest
 * with the selectors for one kind of query and sends it through ExecuteAsync to GetData, Update,
 * Disable or Resume. Every method that reads the reply first runs it through Uncompress, which
 * maps each keyed ZipData blob onto a typed list of the response. GetWaterSource can also store
 * four lookup lists in public properties, so their contents reflect the most recent successful
 * call made with extra lookups. Missing replies or lists come back as null, while Disable and
 * Resume discard the reply.
 */
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Helper;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Collections.Generic;

namespace SYTAREX.Application
{
    public class WDWaterSourceSAL : CommonSAL<IWDWaterSourceService>
    {

        /// <summary>
        /// Fetches the water sources of one water association, optionally filtered and sorted by
        /// integer codes. When getExtraLookups is true, the request also asks for extra lookups,
        /// and the four lookup properties are refreshed from the reply.
        /// </summary>
        public async System.Threading.Tasks.Task<List<WDWaterSource>> GetWaterSource(int waterAssocId, bool getExtraLookups, List<int> filters = null, List<int> sortFields = null)
        {
            var clientProxy = ServiceHelper.GetService<IWDWaterSourceService>();
            var request = new SYTAREX.Service.Interfaces.WDWaterSourceRequest();
            request.Filters = filters;
            request.SortFields = sortFields;
            request.SelectByWaterAssocId = waterAssocId;
            request.IncludeExtraLookups = getExtraLookups;
            WDWaterSourceResponse response = null;
            response = await ExecuteAsync<WDWaterSourceResponse>(clientProxy, s => s.GetData(request));
            // Must run before any list is read, since the lists are filled from ZipData. A null
            // reply is handled inside Uncompress.
            Uncompress(response);
            // Returns before touching the lookup properties, so a null reply or a missing source
            // list keeps the lookups cached by an earlier call.
            if (response == null || response.WDWaterSources == null) { return null; }
            if (getExtraLookups)
            {
                // Each property is assigned even when its reply list is null. A reply that lacks
                // one lookup therefore clears that cached value, while the others are refreshed.
                MainLine_Lookup = response.MainLineLookupDataList;
                DI_Lookup = response.DigitalInputLookupDataList;
                Sensor_Lookup = response.SensorLookupDataList;
                AI_Lookup = response.AIsLookupDataList;
            }
            return response.WDWaterSources;
        }

        /// <summary>
        /// Returns null unless exactly one water source comes back; 0 or 2 items both give null.
        /// </summary>
        public async System.Threading.Tasks.Task<WDWaterSource> Get(int waterSourceId)
        {
            var clientProxy = ServiceHelper.GetService<IWDWaterSourceService>();
            var request = new SYTAREX.Service.Interfaces.WDWaterSourceRequest();
            request.SelectById = waterSourceId;
            WDWaterSourceResponse response = null;
            response = await ExecuteAsync<WDWaterSourceResponse>(clientProxy, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.WDWaterSources == null || response.WDWaterSources.Count != 1) { return null; }
            return response.WDWaterSources[0];
        }

        public async System.Threading.Tasks.Task<List<WDWaterSource>> Get(List<int> ids)
        {
            var clientProxy = ServiceHelper.GetService<IWDWaterSourceService>();
            var request = new SYTAREX.Service.Interfaces.WDWaterSourceRequest();
            request.SelectByIds = ids;
            WDWaterSourceResponse response = null;
            response = await ExecuteAsync<WDWaterSourceResponse>(clientProxy, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.WDWaterSources == null) { return null; }
            return response.WDWaterSources;
        }

        /// <summary>
        /// Filled only by GetWaterSource when getExtraLookups is set; no other method in this class
        /// assigns them.
        /// </summary>
        public List<MainLineLookupData> MainLine_Lookup { get; set; }
        public List<DigitalInputLookupData> DI_Lookup { get; set; }
        public List<SensorLookupData> Sensor_Lookup { get; set; }
        /// <summary>
        /// Has the same element type as Sensor_Lookup but is filled from the separate AiLookup data
        /// in the reply.
        /// </summary>
        public List<SensorLookupData> AI_Lookup { get; set; }

        /// <summary>
        /// Sends the same request as GetLookupByWaterAssocId. A null LookupDataList is returned
        /// here as it is, which gives the same null result as the explicit check there.
        /// </summary>
        public async System.Threading.Tasks.Task<List<WDLookupData>> GetLookupDataByWaterAssoc(int wdAssocId)
        {
            var clientProxy = ServiceHelper.GetService<IWDWaterSourceService>();
            var request = new SYTAREX.Service.Interfaces.WDWaterSourceRequest();
            request.SelectByWaterAssocId = wdAssocId;
            request.JustLookup = true;
            WDWaterSourceResponse response = null;
            response = await ExecuteAsync<WDWaterSourceResponse>(clientProxy, s => s.GetData(request));
            Uncompress(response);
            if (response == null) { return null; }
            return response.LookupDataList;
        }

        /// <summary>
        /// Asks for lookup entries linked to the given entity type through JustUsingByEntityType.
        /// The reply's LookupDataList is returned unchanged, null included.
        /// </summary>
        public async System.Threading.Tasks.Task<List<WDLookupData>> GetUsedBy(IccEntityType entityType)
        {
            var clientProxy = ServiceHelper.GetService<IWDWaterSourceService>();
            var request = new SYTAREX.Service.Interfaces.WDWaterSourceRequest();
            request.JustUsingByEntityType = entityType;
            WDWaterSourceResponse response = null;
            response = await ExecuteAsync<WDWaterSourceResponse>(clientProxy, s => s.GetData(request));
            Uncompress(response);
            if (response == null) { return null; }
            return response.LookupDataList;
        }

        public async System.Threading.Tasks.Task<List<WDLookupData>> GetLookupByWaterAssocId(int waterAssocId)
        {
            var clientProxy = ServiceHelper.GetService<IWDWaterSourceService>();
            var request = new SYTAREX.Service.Interfaces.WDWaterSourceRequest();
            request.SelectByWaterAssocId = waterAssocId;
            request.JustLookup = true;
            WDWaterSourceResponse response = null;
            response = await ExecuteAsync<WDWaterSourceResponse>(clientProxy, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null) { return null; }
            return response.LookupDataList;
        }

        /// <summary>
        /// Reads ValidationList, which Uncompress fills from the NameAccessValidationList key, not
        /// from the ValidationList key.
        /// </summary>
        public async System.Threading.Tasks.Task<List<NameAccessValidationList>> GetValidationList()
        {
            var clientProxy = ServiceHelper.GetService<IWDWaterSourceService>();
            var request = new SYTAREX.Service.Interfaces.WDWaterSourceRequest();
            request.JustValidationList = true;
            WDWaterSourceResponse response = null;
            response = await ExecuteAsync<WDWaterSourceResponse>(clientProxy, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.ValidationList == null) { return null; }
            return response.ValidationList;
        }

        /// <summary>
        /// Throws ArgumentNullException for null input. Otherwise it sends the one water source to
        /// Update and returns the single item from the reply, or null for any other count.
        /// </summary>
        public async System.Threading.Tasks.Task<WDWaterSource> Save(WDWaterSource ws)
        {
            if (ws == null) { throw new System.ArgumentNullException("waterSource"); }
            var clientProxy = ServiceHelper.GetService<IWDWaterSourceService>();
            var request = new SYTAREX.Service.Interfaces.WDWaterSourceRequest();
            request.DataList = new List<WDWaterSource>() { ws };
            WDWaterSourceResponse response = null;
            response = await ExecuteAsync<WDWaterSourceResponse>(clientProxy, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.WDWaterSources == null || response.WDWaterSources.Count != 1) { return null; }
            return response.WDWaterSources[0];
        }

        /// <summary>
        /// Batch save: the caller's list goes into the request directly, and the reply list is
        /// returned as it is.
        /// </summary>
        public async System.Threading.Tasks.Task<List<WDWaterSource>> Save(List<WDWaterSource> waterSources)
        {
            if (waterSources == null) { throw new System.ArgumentNullException("waterSource"); }
            var clientProxy = ServiceHelper.GetService<IWDWaterSourceService>();
            var request = new SYTAREX.Service.Interfaces.WDWaterSourceRequest();
            request.DataList = waterSources;
            WDWaterSourceResponse response = null;
            response = await ExecuteAsync<WDWaterSourceResponse>(clientProxy, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.WDWaterSources == null) { return null; }
            return response.WDWaterSources;
        }

        /// <summary>
        /// The ids argument is passed as SelectByIds unchanged, so the default of null leaves that
        /// selector unset in the request.
        /// </summary>
        public async System.Threading.Tasks.Task<List<WDLookupData>> GetLookup(List<int> ids = null)
        {
            var clientProxy = ServiceHelper.GetService<IWDWaterSourceService>();
            var request = new SYTAREX.Service.Interfaces.WDWaterSourceRequest();
            request.JustLookup = true;
            request.SelectByIds = ids;
            WDWaterSourceResponse response = null;
            response = await ExecuteAsync<WDWaterSourceResponse>(clientProxy, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null) { return null; }
            return response.LookupDataList;
        }

        /// <summary>
        /// Sends only the id. The reply is neither uncompressed nor returned, so callers get no
        /// data back from this call.
        /// </summary>
        public async System.Threading.Tasks.Task Disable(int id)
        {
            var clientProxy = ServiceHelper.GetService<IWDWaterSourceService>();
            var request = new SYTAREX.Service.Interfaces.WDWaterSourceRequest();
            request.SelectById = id;
            await ExecuteAsync<WDWaterSourceResponse>(clientProxy, s => s.Disable(request));
        }

        /// <summary>
        /// Counterpart of Disable: the same request shape, sent to Resume, with the reply
        /// discarded.
        /// </summary>
        public async System.Threading.Tasks.Task Resume(int id)
        {
            var clientProxy = ServiceHelper.GetService<IWDWaterSourceService>();
            var request = new SYTAREX.Service.Interfaces.WDWaterSourceRequest();
            request.SelectById = id;
            await ExecuteAsync<WDWaterSourceResponse>(clientProxy, s => s.Resume(request));
        }

        /// <summary>
        /// Deserializes each ZipData blob into the property its key names, overwriting whatever
        /// that property held. Keys missing from the switch are skipped, and a null reply or null
        /// ZipData changes nothing.
        /// </summary>
        internal static void Uncompress(WDWaterSourceResponse response)
        {
            if (response == null || response.ZipData == null) { return; }
            foreach (int d in response.ZipData.Keys)
            {
                switch (d)
                {
                    case (int)WDWaterSourceResponse.DataTypeEnum.WS: { response.WDWaterSources = SYTAREX.Common.Utilities.Deserialize<List<WDWaterSource>>(response.ZipData[d]); break; }
                    // This key fills FieldList; ValidationList comes from the
                    // NameAccessValidationList key below.
                    case (int)WDWaterSourceResponse.DataTypeEnum.ValidationList: { response.FieldList = SYTAREX.Common.Utilities.Deserialize<List<IntValidationList>>(response.ZipData[d]); break; }
                    case (int)WDWaterSourceResponse.DataTypeEnum.WDLookup: { response.LookupDataList = SYTAREX.Common.Utilities.Deserialize<List<WDLookupData>>(response.ZipData[d]); break; }
                    case (int)WDWaterSourceResponse.DataTypeEnum.SearchStrings: { response.SearchStrings = SYTAREX.Common.Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[d]); break; }
                    case (int)WDWaterSourceResponse.DataTypeEnum.NameAccessValidationList: { response.ValidationList = SYTAREX.Common.Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[d]); break; }
                    case (int)WDWaterSourceResponse.DataTypeEnum.MainLineLookup: { response.MainLineLookupDataList = SYTAREX.Common.Utilities.Deserialize<List<MainLineLookupData>>(response.ZipData[d]); break; }
                    case (int)WDWaterSourceResponse.DataTypeEnum.DigitalInputLookup: { response.DigitalInputLookupDataList = SYTAREX.Common.Utilities.Deserialize<List<DigitalInputLookupData>>(response.ZipData[d]); break; }
                    case (int)WDWaterSourceResponse.DataTypeEnum.SensorLookup: { response.SensorLookupDataList = SYTAREX.Common.Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[d]); break; }
                    // Fills WDWaterAssocLookupData on the response. No method in this class copies
                    // it into a property.
                    case (int)WDWaterSourceResponse.DataTypeEnum.WDAssocLookup: { response.WDWaterAssocLookupData = SYTAREX.Common.Utilities.Deserialize<List<WDWaterAssocLookupData>>(response.ZipData[d]); break; }
                    // Deserializes the same element type as the SensorLookup case but into its own
                    // property, which GetWaterSource copies to AI_Lookup, apart from
                    // Sensor_Lookup.
                    case (int)WDWaterSourceResponse.DataTypeEnum.AiLookup: { response.AIsLookupDataList = SYTAREX.Common.Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[d]); break; }
                }
            }
        }

    }

}
