/*
 * Wraps the distribution-node service for the application layer. Each read or save method gets the
 * service from ServiceHelper and fills a WDDistNodeRequest whose set fields choose the query (by
 * id, by ids, by water association and source, lookup-only, validation list or used-by). It sends
 * the request through the inherited ExecuteAsync and then calls Uncompress, so lists the service
 * packed into ZipData land in the response's typed properties before they are read. Those methods
 * return null when the response or the list they read is missing. GetDistNode with extra lookups
 * also stores four lookup lists on the instance.
 */
using System.Collections.Generic;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Helper;
using SYTAREX.Domain;
using System.Threading.Tasks;
using SYTAREX.Common;

namespace SYTAREX.Application
{
    public class WDDistNodeSAL : CommonSAL<IWDDistNodeService>
    {
        /// <summary>
        /// Passes filters and sortFields to the service unchanged, and both may stay null. When
        /// getExtraLookups is true, the call overwrites the four lookup properties with whatever
        /// the response holds, which can be null if the service sent no such list.
        /// </summary>
        public async Task<List<WDDistNode>> GetDistNode(int waterAssocId, int waterSourceId, bool getExtraLookups, List<int> filters = null, List<int> sortFields = null)
        {
            IWDDistNodeService svcObj = ServiceHelper.GetService<IWDDistNodeService>();
            WDDistNodeRequest obj = new WDDistNodeRequest();
            obj.SelectByWaterAssocId = waterAssocId;
            obj.SelectByWaterSourceId = waterSourceId;
            obj.Filters = filters;
            obj.SortFields = sortFields;
            obj.IncludeExtraLookups = getExtraLookups;

            WDDistNodeResponse response = null;
            response = await this.ExecuteAsync(svcObj, s => s.GetData(obj));
            // Must run before the checks below, because the node list may arrive only inside
            // ZipData and would otherwise still look null here.
            Uncompress(response);
            if (response == null || response.WDDistNodes == null)
                return null;

            // This is reached only when a node list came back, so an empty or failed response
            // leaves the lookup properties from the previous call in place.
            if (getExtraLookups == true)
            {
                this.MainLine_Lookup = response.MainLineLookupDataList;
                this.DI_Lookup = response.DigitalInputLookupDataList;
                this.Sensor_Lookup = response.SensorLookupDataList;
                this.AI_Lookup = response.AILookupDataList;
            }
            return response.WDDistNodes;
        }

        /// <summary>
        /// Returns a node only when the service answers with exactly one. Zero matches, or two
        /// matches for the same id, both yield null.
        /// </summary>
        public async Task<WDDistNode> Get(int distNodeId)
        {
            IWDDistNodeService svcObj = ServiceHelper.GetService<IWDDistNodeService>();
            WDDistNodeRequest obj = new WDDistNodeRequest();
            obj.SelectById = distNodeId;

            WDDistNodeResponse response = null;
            response = await this.ExecuteAsync(svcObj, s => s.GetData(obj));
            Uncompress(response);
            if (response == null || response.WDDistNodes == null || response.WDDistNodes.Count != 1)
                return null;

            return response.WDDistNodes[0];
        }

        /// <summary>
        /// The id list is sent as given, with no check for null or empty. The result is whatever
        /// node list the service returns.
        /// </summary>
        public async Task<List<WDDistNode>> Get(List<int> ids)
        {
            IWDDistNodeService svcObj = ServiceHelper.GetService<IWDDistNodeService>();
            WDDistNodeRequest obj = new WDDistNodeRequest();
            obj.SelectByIds = ids;

            WDDistNodeResponse response = null;
            response = await this.ExecuteAsync(svcObj, s => s.GetData(obj));
            Uncompress(response);
            if (response == null || response.WDDistNodes == null)
                return null;

            return response.WDDistNodes;
        }

        /// <summary>
        /// Setting only JustValidationList asks the service for the validation list, which this
        /// method reads instead of the node list.
        /// </summary>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            IWDDistNodeService proxy = ServiceHelper.GetService<IWDDistNodeService>();
            WDDistNodeRequest obj = new WDDistNodeRequest();
            obj.JustValidationList = true;

            WDDistNodeResponse response = null;
            response = await this.ExecuteAsync(proxy, s => s.GetData(obj));
            Uncompress(response);
            if (response == null || response.ValidationList == null)
                return null;

            return response.ValidationList;
        }
        
        /// <summary>
        /// Unlike the lookup methods below, this checks only the response for null, so a response
        /// without a lookup list returns null through LookupDataList rather than through the guard.
        /// </summary>
        public async Task<List<WDLookupData>> GetUsedBy(IccEntityType entityType)
        {
            IWDDistNodeService svcObj = ServiceHelper.GetService<IWDDistNodeService>();
            WDDistNodeRequest obj = new WDDistNodeRequest();
            obj.JustUsingByEntityType = entityType;

            WDDistNodeResponse response = null;
            response = await this.ExecuteAsync(svcObj, s => s.GetData(obj));
            Uncompress(response);
            if (response == null)
                return null;
            return response.LookupDataList;
        }

        /// <summary>
        /// These four lists are set only by GetDistNode with getExtraLookups true, and they hold
        /// the result of the latest such call. AI_Lookup uses the same SensorLookupData element
        /// type as Sensor_Lookup.
        /// </summary>
        public List<MainLineLookupData> MainLine_Lookup { get; set; }
        public List<DigitalInputLookupData> DI_Lookup { get; set; }
        public List<SensorLookupData> Sensor_Lookup { get; set; }
        public List<SensorLookupData> AI_Lookup { get; set; }

        /// <summary>
        /// Wraps the single node in a one-element DataList and sends it through Update. The node
        /// handed back is the one from the response, and only when exactly one came back; any other
        /// count gives null.
        /// </summary>
        public async Task<WDDistNode> Save(WDDistNode ws)
        {
            if (ws == null)
                throw new System.ArgumentNullException("distNode");

            IWDDistNodeService svcObj = ServiceHelper.GetService<IWDDistNodeService>();
            WDDistNodeRequest obj = new WDDistNodeRequest();
            obj.DataList = new List<WDDistNode> { ws };

            WDDistNodeResponse response = null;
            response = await this.ExecuteAsync(svcObj, s => s.Update(obj));
            Uncompress(response);
            if (response != null && response.WDDistNodes != null && response.WDDistNodes.Count == 1)
                return response.WDDistNodes[0];
            else
                return null;
        }

        /// <summary>
        /// A null list throws, but an empty list is sent to Update as it is. The returned list is
        /// the response's node list, or null when the response or its list is missing.
        /// </summary>
        public async Task<List<WDDistNode>> Save(List<WDDistNode> distNodes)
        {
            if (distNodes == null)
                throw new System.ArgumentNullException("distNode");

            IWDDistNodeService svcObj = ServiceHelper.GetService<IWDDistNodeService>();
            WDDistNodeRequest obj = new WDDistNodeRequest();
            obj.DataList = distNodes;

            WDDistNodeResponse response = null;
            response = await this.ExecuteAsync(svcObj, s => s.Update(obj));
            Uncompress(response);
            if (response == null || response.WDDistNodes == null)
                return null;
            else
                return response.WDDistNodes;
        }

        /// <summary>
        /// Sets only the water association id and JustLookup, so the service returns lookup entries
        /// instead of full nodes, without narrowing by water source.
        /// </summary>
        public async Task<List<WDLookupData>> GetLookupByWaterAssoc(int wdWaterAssocId)
        {
            IWDDistNodeService svcObj = ServiceHelper.GetService<IWDDistNodeService>();
            WDDistNodeRequest obj = new WDDistNodeRequest();
            obj.SelectByWaterAssocId = wdWaterAssocId;
            obj.JustLookup = true;

            WDDistNodeResponse response = null;
            response = await this.ExecuteAsync(svcObj, s => s.GetData(obj));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;
            return response.LookupDataList;
        }

        /// <summary>
        /// Same as GetLookupByWaterAssoc, but also narrows by water source id.
        /// </summary>
        public async Task<List<WDLookupData>> GetLookupByWaterSource(int waterAssocId, int waterSourceId)
        {
            IWDDistNodeService svcObj = ServiceHelper.GetService<IWDDistNodeService>();
            WDDistNodeRequest obj = new WDDistNodeRequest();
            obj.SelectByWaterAssocId = waterAssocId;
            obj.SelectByWaterSourceId = waterSourceId;
            obj.JustLookup = true;

            WDDistNodeResponse response = null;
            response = await this.ExecuteAsync(svcObj, s => s.GetData(obj));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;
            return response.LookupDataList;
        }
        
        /// <summary>
        /// Combines JustLookup with an id list, giving lookup entries for those ids only.
        /// </summary>
        public async Task<List<WDLookupData>> GetLookup(List<int> ids)
        {
            IWDDistNodeService svcObj = ServiceHelper.GetService<IWDDistNodeService>();
            WDDistNodeRequest obj = new WDDistNodeRequest();
            obj.JustLookup = true;
            obj.SelectByIds = ids;

            WDDistNodeResponse response = null;
            response = await this.ExecuteAsync(svcObj, s => s.GetData(obj));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;
            return response.LookupDataList;
        }

        /// <summary>
        /// Rebuilds typed lists from ZipData, which is keyed by the int values of ListTypes. Each
        /// key present replaces its matching response property with the deserialized payload. Keys
        /// not listed in the switch are ignored, and properties whose key is absent keep what the
        /// service set. A null response or null ZipData returns at once. Being internal static, it
        /// needs no instance.
        /// </summary>
        internal static void Uncompress(WDDistNodeResponse response)
        {
            if (response == null || response.ZipData == null)
                return;

            foreach (int listType in response.ZipData.Keys)
            {
                switch (listType)
                {
                    case (int)ListTypes.WDDistNodes:
                        // The key matches listType here, so this indexer lookup reads the same
                        // entry the loop is visiting.
                        response.WDDistNodes = Utilities.Deserialize<List<WDDistNode>>(response.ZipData[(int)ListTypes.WDDistNodes]);
                        break;
                    case (int)ListTypes.FieldList:
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[(int)ListTypes.FieldList]);
                        break;
                    case (int)ListTypes.WDLookupData:
                        response.LookupDataList = Utilities.Deserialize<List<WDLookupData>>(response.ZipData[(int)ListTypes.WDLookupData]);
                        break;
                    case (int)ListTypes.SearchStrings:
                        response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[(int)ListTypes.SearchStrings]);
                        break;
                    case (int)ListTypes.ValidationList:
                        response.ValidationList = Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[(int)ListTypes.ValidationList]);
                        break;
                    // The numbered lookup keys map to the main-line, digital-input, sensor and AI
                    // lists that GetDistNode copies onto the instance. The sixth key reuses the
                    // SensorLookupData type for the AI list.
                    case (int)ListTypes.LookupList1:
                        response.MainLineLookupDataList = Utilities.Deserialize<List<MainLineLookupData>>(response.ZipData[(int)ListTypes.LookupList1]);
                        break;
                    case (int)ListTypes.LookupList2:
                        response.DigitalInputLookupDataList = Utilities.Deserialize<List<DigitalInputLookupData>>(response.ZipData[(int)ListTypes.LookupList2]);
                        break;
                    case (int)ListTypes.LookupList3:
                        response.SensorLookupDataList = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[(int)ListTypes.LookupList3]);
                        break;
                    case (int)ListTypes.LookupList6:
                        response.AILookupDataList = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[(int)ListTypes.LookupList6]);
                        break;
                }
            }
        }

        #region editor
        /// <summary>
        /// Sends only the id through the service's Disable call. The response is neither inspected
        /// nor uncompressed, so a service failure shows up only as whatever ExecuteAsync does.
        /// </summary>
        public async Task Disable(int id)
        {
            IWDDistNodeService proxy = ServiceHelper.GetService<IWDDistNodeService>();
            WDDistNodeRequest obj = new WDDistNodeRequest();
            obj.SelectById = id;
            await this.ExecuteAsync(proxy, s => s.Disable(obj));
        }

        /// <summary>
        /// Works the same way as Disable, but calls the service's Resume operation for the same id.
        /// </summary>
        public async Task Resume(int id)
        {
            IWDDistNodeService proxy = ServiceHelper.GetService<IWDDistNodeService>();
            WDDistNodeRequest obj = new WDDistNodeRequest();
            obj.SelectById = id;
            await this.ExecuteAsync(proxy, s => s.Resume(obj));
        }
        #endregion
    }
}
