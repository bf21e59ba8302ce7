/*
 * Wraps the consumer-point service for callers by turning each query or save into a
 * WDConsumerPointRequest and unpacking the WDConsumerPointResponse that comes back. Every method
 * follows the same path: it builds a fresh request with only its selection fields set, runs
 * GetData, Update, Disable or Resume through the inherited ExecuteAsync, calls Uncompress to fill
 * response lists from ZipData, and then checks for null. Some query methods also call FillLookup,
 * which copies the response's side lists into six public properties. Those properties therefore
 * describe the last such call made on this instance, and should be read only after that call has
 * completed.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SYTAREX.Application
{
    /// <summary>
    /// Holds no request state between calls; the only state kept across calls is the lookup
    /// properties, which FillLookup writes.
    /// </summary>
    public class WDConsumerPointSAL : CommonSAL<IWDConsumerPointService>
    {
        /// <summary>
        /// Sends all three ids and the optional filter and sort lists unchanged, so null filters or
        /// sort fields reach the service as null. Returns null when there is no response or no
        /// consumer point list; in that case the lookup properties keep their earlier values.
        /// </summary>
        public async Task<List<WDConsumerPoint>> GetConsumerPoints(int waterAssocId, int waterSourceId, int distNodeId, bool getExtraLookups, List<int> filters = null, List<int> sortFields = null)
        {
            var srv = ServiceHelper.GetService<IWDConsumerPointService>();
            var request = new WDConsumerPointRequest();
            request.Filters = filters;
            request.SelectByWaterAssocId = waterAssocId;
            request.SelectByWaterSourceId = waterSourceId;
            request.SelectByDistNodeId = distNodeId;
            request.IncludeExtraLookups = getExtraLookups;
            request.SortFields = sortFields;
            WDConsumerPointResponse response = null;
            response = await ExecuteAsync(srv, s => s.GetData(request));
            Uncompress(response);
            // This check comes after Uncompress, so a list that arrives only inside ZipData still
            // counts as present.
            if (response == null || response.WDConsumerPoints == null)
                return null;
            // Runs only when consumer points came back, so a failed or empty call leaves the
            // previous lookups in place.
            FillLookup(response);

            return response.WDConsumerPoints;
        }

        /// <summary>
        /// Overwrites all six lookup properties together, including with null for any list the
        /// response did not carry. A call that did not ask for extra lookups can therefore clear
        /// lookups set by an earlier call.
        /// </summary>
        private void FillLookup(WDConsumerPointResponse response)
        {
            DistNode_Lookup = response.WDDistNodeLookupData;
            DO_Lookup = response.DigitalValveLookupDataList;
            MainLine_Lookup = response.MainLineLookupDataList;
            WaterAssoc_Lookup = response.WDWaterAssocLookupData;
            WaterSource_Lookup = response.WDWaterSourceLookupData;
            Request_Lookup = response.RequestDataList;
        }

        /// <summary>
        /// Lookup-only query by distribution node; it does not call FillLookup, so the lookup
        /// properties are untouched.
        /// </summary>
        public async Task<List<WDConsumerPointLookupData>> GetLookupByDistNodeId(int distNodeId)
        {
            var srv = ServiceHelper.GetService<IWDConsumerPointService>();
            var request = new WDConsumerPointRequest();
            request.SelectByDistNodeId = distNodeId;
            request.JustLookup = true;

            WDConsumerPointResponse response = null;
            response = await ExecuteAsync(srv, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;

            return response.LookupDataList;
        }

        /// <summary>
        /// The valve id goes to SelectByDigitalOutputId. Unlike the other lookup-only queries, this
        /// one calls FillLookup once the lookup list is present, so it refreshes the shared lookup
        /// properties.
        /// </summary>
        public async Task<List<WDConsumerPointLookupData>> GetLookupByUser(int userId, int valveId, bool extraData, bool allRequests)
        {
            var srv = ServiceHelper.GetService<IWDConsumerPointService>();
            var request = new WDConsumerPointRequest();
            request.SelectByUserId = userId;
            request.JustLookup = true;
            request.AllRequests = allRequests;
            request.SelectByDigitalOutputId = valveId;
            request.IncludeExtraLookups = extraData;

            WDConsumerPointResponse response = null;
            response = await ExecuteAsync(srv, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;
            FillLookup(response);

            return response.LookupDataList;
        }

        /// <summary>
        /// Lookup-only query by water source; it leaves the lookup properties unchanged.
        /// </summary>
        public async Task<List<WDConsumerPointLookupData>> GetLookupByWaterSourceId(int waterSourceId)
        {
            var srv = ServiceHelper.GetService<IWDConsumerPointService>();
            var request = new WDConsumerPointRequest();
            request.SelectByWaterSourceId = waterSourceId;
            request.JustLookup = true;

            WDConsumerPointResponse response = null;
            response = await ExecuteAsync(srv, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;

            return response.LookupDataList;
        }

        /// <summary>
        /// Lookup-only query by water association; it leaves the lookup properties unchanged.
        /// </summary>
        public async Task<List<WDConsumerPointLookupData>> GetLookupByWaterAssocId(int waterAssocId)
        {
            var srv = ServiceHelper.GetService<IWDConsumerPointService>();
            var request = new WDConsumerPointRequest();
            request.SelectByWaterAssocId = waterAssocId;
            request.JustLookup = true;

            WDConsumerPointResponse response = null;
            response = await ExecuteAsync(srv, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;

            return response.LookupDataList;
        }

        /// <summary>
        /// Selects by entity type and water association and does not set JustLookup.
        /// </summary>
        public async Task<List<WDConsumerPointLookupData>> GetUsedBy(IccEntityType entityType, int waterAssocId, bool extraData)
        {
            var srv = ServiceHelper.GetService<IWDConsumerPointService>();
            var request = new WDConsumerPointRequest();
            request.JustUsingByEntityType = entityType;
            request.SelectByWaterAssocId = waterAssocId;
            request.IncludeExtraLookups = extraData;

            WDConsumerPointResponse response = null;
            response = await ExecuteAsync(srv, s => s.GetData(request));
            Uncompress(response);
            // Only a missing response returns null early. A response without a lookup list still
            // runs FillLookup, and the method then returns that null list.
            if (response == null)
                return null;
            FillLookup(response);

            return response.LookupDataList;
        }

        /// <summary>
        /// Looks up a single consumer point by id.
        /// </summary>
        public async Task<WDConsumerPoint> Get(int consumerPointId)
        {
            var srv = ServiceHelper.GetService<IWDConsumerPointService>();
            var request = new WDConsumerPointRequest();
            request.SelectById = consumerPointId;

            WDConsumerPointResponse response = null;
            response = await ExecuteAsync(srv, s => s.GetData(request));
            Uncompress(response);
            // Requires exactly one match. Zero or several results both give null and leave the
            // lookup properties unchanged.
            if (response == null || response.WDConsumerPoints == null || response.WDConsumerPoints.Count != 1)
                return null;
            FillLookup(response);

            return response.WDConsumerPoints[0];
        }

        /// <summary>
        /// The id list goes to the service as given, and the returned list is passed back without
        /// checking its length or order against the ids.
        /// </summary>
        public async Task<List<WDConsumerPoint>> Get(List<int> ids)
        {
            var srv = ServiceHelper.GetService<IWDConsumerPointService>();
            var request = new WDConsumerPointRequest();
            request.SelectByIds = ids;

            WDConsumerPointResponse response = null;
            response = await ExecuteAsync(srv, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.WDConsumerPoints == null)
                return null;
            FillLookup(response);

            return response.WDConsumerPoints;
        }

        /// <summary>
        /// Whether the side lookup lists come back depends on includeLookupData, but FillLookup
        /// runs either way. With the flag off, any list absent from the response is written into
        /// the properties as null.
        /// </summary>
        public async Task<List<WDConsumerPoint>> GetByMainLineIds(List<int> ids, bool includeLookupData)
        {
            var srv = ServiceHelper.GetService<IWDConsumerPointService>();
            var request = new WDConsumerPointRequest();
            request.SelectByMainLineIds = ids;
            request.IncludeExtraLookups = includeLookupData;

            WDConsumerPointResponse response = null;
            response = await ExecuteAsync(srv, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.WDConsumerPoints == null)
                return null;
            FillLookup(response);

            return response.WDConsumerPoints;
        }

        /// <summary>
        /// Fetches only the validation list; the lookup properties are not touched.
        /// </summary>
        public async Task<List<NameNumberAccessValidationList>> GetValidationList()
        {
            var srv = ServiceHelper.GetService<IWDConsumerPointService>();
            var request = new WDConsumerPointRequest();
            request.JustValidationList = true;

            WDConsumerPointResponse response = null;
            response = await ExecuteAsync(srv, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.ValidationList == null)
                return null;

            return response.ValidationList;
        }

        /// <summary>
        /// These six properties are set only by FillLookup and hold whatever the most recent
        /// filling call returned, which may be null.
        /// </summary>
        public List<MainLineLookupData> MainLine_Lookup { get; set; }
        public List<DigitalOutputLookupData> DO_Lookup { get; set; }
        public List<WDWaterAssocLookupData> WaterAssoc_Lookup { get; set; }
        public List<WDLookupData> WaterSource_Lookup { get; set; }
        public List<WDLookupData> DistNode_Lookup { get; set; }
        public List<WDRequest> Request_Lookup { get; set; }

        /// <summary>
        /// Sends one consumer point through Update, and fromField is passed through as the
        /// request's FromField flag.
        /// </summary>
        public async Task<WDConsumerPoint> Save(WDConsumerPoint ws, bool fromField = false)
        {
            if (ws == null)
                throw new ArgumentNullException("consumerPoint");
            var srv = ServiceHelper.GetService<IWDConsumerPointService>();
            var request = new WDConsumerPointRequest();
            // The single item is wrapped in a one-element list so the same DataList field serves
            // both Save overloads.
            request.DataList = new List<WDConsumerPoint>() { ws };
            request.FromField = fromField;

            WDConsumerPointResponse response = null;
            response = await ExecuteAsync(srv, s => s.Update(request));
            Uncompress(response);
            // Returns the service's copy of the saved item only when exactly one comes back, and
            // null otherwise. Saving never refreshes the lookup properties.
            if (response == null || response.WDConsumerPoints == null || response.WDConsumerPoints.Count != 1)
                return null;

            return response.WDConsumerPoints[0];
        }

        /// <summary>
        /// Sends the whole list in one Update request. An empty list is still sent, because only
        /// null is rejected here.
        /// </summary>
        public async Task<List<WDConsumerPoint>> Save(List<WDConsumerPoint> consumerPoints, bool fromField = false)
        {
            if (consumerPoints == null)
                throw new ArgumentNullException("consumerPoint");
            var srv = ServiceHelper.GetService<IWDConsumerPointService>();
            var request = new WDConsumerPointRequest();
            request.FromField = fromField;
            request.DataList = consumerPoints;

            WDConsumerPointResponse response = null;
            response = await ExecuteAsync(srv, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.WDConsumerPoints == null)
                return null;

            return response.WDConsumerPoints;
        }

        /// <summary>
        /// Sets no selection field, only JustLookup; the result is not written to the lookup
        /// properties.
        /// </summary>
        public async Task<List<WDConsumerPointLookupData>> GetLookup()
        {
            var srv = ServiceHelper.GetService<IWDConsumerPointService>();
            var request = new WDConsumerPointRequest();
            request.JustLookup = true;
            WDConsumerPointResponse response = null;
            response = await ExecuteAsync(srv, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;

            return response.LookupDataList;
        }

        /// <summary>
        /// Fills response properties from the serialized payloads in ZipData. Each recognized key
        /// is deserialized into the one property its case names, and that property is replaced even
        /// if the response had already set it.
        /// </summary>
        internal static void Uncompress(WDConsumerPointResponse response)
        {
            // A null response or null ZipData makes this a no-op, so callers can run it before
            // their own null checks.
            if (response == null || response.ZipData == null)
                return;

            // Keys are handled in whatever order the collection yields them. Because each key sets
            // a different property, the order does not change the result.
            foreach (int key in response.ZipData.Keys)
            {
                // Keys without a case here are skipped without error, leaving the matching
                // property as the service sent it.
                switch (key)
                {
                    case 2:
                        response.WDConsumerPoints = Common.Utilities.Deserialize<List<WDConsumerPoint>>(response.ZipData[key]);
                        break;
                    case 5:
                        response.FieldList = Common.Utilities.Deserialize<List<IntValidationList>>(response.ZipData[key]);
                        break;
                    case 7:
                        response.LookupDataList = Common.Utilities.Deserialize<List<WDConsumerPointLookupData>>(response.ZipData[key]);
                        break;
                    case 8:
                        response.SearchStrings = Common.Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[key]);
                        break;
                    case 10:
                        response.ValidationList = Common.Utilities.Deserialize<List<NameNumberAccessValidationList>>(response.ZipData[key]);
                        break;
                    case 11:
                        response.MainLineLookupDataList = Common.Utilities.Deserialize<List<MainLineLookupData>>(response.ZipData[key]);
                        break;
                    case 12:
                        response.DigitalValveLookupDataList = Common.Utilities.Deserialize<List<DigitalOutputLookupData>>(response.ZipData[key]);
                        break;
                    case 13:
                        response.WDDistNodeLookupData = Common.Utilities.Deserialize<List<WDLookupData>>(response.ZipData[key]);
                        break;
                    case 14:
                        response.WDWaterSourceLookupData = Common.Utilities.Deserialize<List<WDLookupData>>(response.ZipData[key]);
                        break;
                    case 15:
                        response.WDWaterAssocLookupData = Common.Utilities.Deserialize<List<WDWaterAssocLookupData>>(response.ZipData[key]);
                        break;
                }
            }
        }
        /// <summary>
        /// Sends only the id; no response is read or returned, so the caller gets nothing back.
        /// </summary>
        public async Task Disable(int id)
        {
            var srv = ServiceHelper.GetService<IWDConsumerPointService>();

            var request = new WDConsumerPointRequest();
            request.SelectById = id;
            await ExecuteAsync(srv, s => s.Disable(request));

        }
        /// <summary>
        /// Mirrors Disable but calls the service's Resume, and it too returns no data.
        /// </summary>
        public async Task Resume(int id)
        {
            var srv = ServiceHelper.GetService<IWDConsumerPointService>();
            var request = new WDConsumerPointRequest();
            request.SelectById = id;
            await ExecuteAsync(srv, s => s.Resume(request));
        }

    }
}
