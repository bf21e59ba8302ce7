/*
 * Wraps the water-distribution request service for callers. Each method builds one
 * WDRequestRequest, calls a service operation through the inherited ExecuteAsync, and unpacks
 * ZipData with Uncompress before reading the reply. Besides returning results, the class keeps
 * state between calls. GetRequest stores lookup lists in public properties when asked for extra
 * lookups. The Save methods store the reply's problem dictionary in Problems, and the list Save
 * also stores MaxOngoingWeeks. Callers read these properties after awaiting the call that sets
 * them.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SYTAREX.Application
{
    public class WDRequestSAL : CommonSAL<IWDRequestService>
    {
        /// <summary>
        /// These lookup lists come from the last GetRequest call that asked for extra lookups and
        /// got requests back. Every other call leaves them unchanged.
        /// </summary>
        public List<WDWaterAssocLookupData> WaterAssocs { get; private set; }
        public List<WDLookupData> WaterSources { get; private set; }
        public List<WDLookupData> DistributionNodes { get; private set; }
        public List<WDConsumerPointLookupData> ConsumerPoints { get; private set; }
        public List<DigitalOutputLookupData> Valves { get; private set; }

        public async Task<List<WDRequest>> GetRequest(int userId, int requestId, List<int> consumerPointIds, int valveId, bool getExtraLookups, DateTime? startPeriod, DateTime? endPeriod, List<int> filters = null, List<int> sortFields = null)
        {
            // The filters and sortFields passed to this overload are forwarded as given.
            // Association, source and node are sent as 0.
            return await GetRequest(userId, requestId, 0, 0, 0, consumerPointIds, valveId, getExtraLookups, startPeriod, endPeriod, filters, sortFields);
        }

        /// <summary>
        /// Turns a single consumer point into a one-item list. A value of 0 means no consumer-point
        /// filter and is sent as null, not as a list holding 0.
        /// </summary>
        public async Task<List<WDRequest>> GetRequest(int userId, int requestId, int consumerPointId, int valveId, bool getExtraLookups, DateTime? startPeriod, DateTime? endPeriod, List<int> filters = null, List<int> sortFields = null)
        {
            return await GetRequest(userId, requestId, 0, 0, 0, consumerPointId == 0 ? null : new List<int> { consumerPointId }, valveId, getExtraLookups, startPeriod, endPeriod, filters, sortFields);
        }

        /// <summary>
        /// Every selector is forwarded into one request, with userId in SelectByUserId and
        /// requestId in SelectById. The period bounds can be null. sortFields and filters are
        /// passed through unchanged.
        /// </summary>
        public async Task<List<WDRequest>> GetRequest(int userId, int requestId, int waterAssocId, int waterSourceId, int distNodeId, List<int> consumerPointIds, int valveId, bool getExtraLookups, DateTime? startPeriod, DateTime? endPeriod, List<int> filters = null, List<int> sortFields = null)
        {
            IWDRequestService service = ServiceHelper.GetService<IWDRequestService>(false);
            // An empty consumerPointIds list is sent as null, the same as passing no list, so both
            // forms reach the service identically.
            WDRequestRequest request = new WDRequestRequest()
            {
                Filters = filters,
                SelectById = requestId,
                SelectByWaterAssocId = waterAssocId,
                SelectByWaterSourceId = waterSourceId,
                SelectByDistNodeId = distNodeId,
                SelectByConsumerPointIds = consumerPointIds == null || consumerPointIds.Count == 0 ? null : consumerPointIds,
                SelectByValveId = valveId,
                IncludeExtraLookups = getExtraLookups,
                SortFields = sortFields,
                StartPeriod = startPeriod,
                EndPeriod = endPeriod,
                SelectByUserId = userId
            };

            WDRequestResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            // Returning here skips the lookup capture below. A missing reply or request list
            // therefore leaves the lookup properties from an earlier call in place.
            if (response == null || response.WDRequests == null)
                return null;

            // Each lookup property is replaced outright, and it becomes null if the service sent
            // no such list.
            if (getExtraLookups)
            {
                WaterAssocs = response.WaterAssoc;
                WaterSources = response.WaterSources;
                DistributionNodes = response.DistributionNodes;
                ConsumerPoints = response.ConsumerPoints;
                Valves = response.Valves;
            }
            return response.WDRequests;
        }

        /// <summary>
        /// Asks for request limitations around checkDate for one valve. Start and end period are
        /// both checkDate, days goes in IncludeRequestLimitationDays (4 unless given), and
        /// myRequestId travels as SelectById. The local UTC offset is sent in seconds, taken at the
        /// current instant. For example, a machine at UTC+2 sends 7200 and one at UTC-5 sends
        /// -18000.
        /// </summary>
        public async Task<List<RequestLimitations>> GetDayLimits(int userId, int valveId, DateTime checkDate, int myRequestId, int days = 4)
        {
            IWDRequestService service = ServiceHelper.GetService<IWDRequestService>(false);
            WDRequestRequest request = new WDRequestRequest()
            {
                SelectByValveId = valveId,
                StartPeriod = checkDate,
                EndPeriod = checkDate,
                SelectById = myRequestId,
                SelectByUserId = userId,
                IncludeRequestLimitationDays = days,
                UTCffset = (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalSeconds
            };

            WDRequestResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.RequestLimits == null)
                return null;
            return response.RequestLimits;
        }

        /// <summary>
        /// Returns the request only when exactly one comes back; zero or several give null.
        /// </summary>
        public async Task<WDRequest> Get(int requestId)
        {
            IWDRequestService service = ServiceHelper.GetService<IWDRequestService>(false);
            WDRequestRequest request = new WDRequestRequest()
            {
                SelectById = requestId
            };
            WDRequestResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.WDRequests == null || response.WDRequests.Count != 1)
                return null;
            return response.WDRequests[0];
        }

        /// <summary>
        /// The ids list is sent as given. The result is the service's list, or null when the reply
        /// or its list is absent.
        /// </summary>
        public async Task<List<WDRequest>> Get(List<int> ids)
        {
            IWDRequestService service = ServiceHelper.GetService<IWDRequestService>(false);
            WDRequestRequest request = new WDRequestRequest()
            {
                SelectByIds = ids,
            };
            WDRequestResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.WDRequests == null)
                return null;
            return response.WDRequests;
        }

        /// <summary>
        /// Passes programId in SelectById together with the measured flow. The reply is unpacked,
        /// but nothing from it is returned or stored.
        /// </summary>
        public async Task SetRequestFlow(int programId, double actualFlow)
        {
            IWDRequestService service = ServiceHelper.GetService<IWDRequestService>(false);
            WDRequestRequest request = new WDRequestRequest()
            {
                SelectById = programId,
                ProgramActualFlow = actualFlow
            };
            var response = await ExecuteAsync(service, s => s.SetRequestFlow(request));
            Uncompress(response);
        }

        /// <summary>
        /// Saves one request through Update, passing fromField on as FromField. Problems is
        /// replaced from the reply, possibly with null, but only when a reply arrives. A null reply
        /// returns before Problems is touched, so the value from an earlier save remains.
        /// </summary>
        public async Task<WDRequest> Save(WDRequest ws, bool fromField = false)
        {
            if (ws == null)
                throw new ArgumentNullException("request");
            IWDRequestService service = ServiceHelper.GetService<IWDRequestService>(false);
            WDRequestRequest request = new WDRequestRequest()
            {
                FromField = fromField,
                DataList = new List<WDRequest> { ws
                }
            };
            WDRequestResponse response = null;
            response = await ExecuteAsync(service, s => s.Update(request));
            if (response == null)
                return null;

            Uncompress(response);
            Problems = response?.RequestProblems;

            // Zero or several returned requests both give null, even though Problems has already
            // been updated from this reply.
            if (response.WDRequests == null || response.WDRequests.Count != 1)
                return null;
            return response.WDRequests[0];
        }

        /// <summary>
        /// The list Save sets this from the reply's MaxDuplicate. Because the setter is public,
        /// callers can also overwrite it.
        /// </summary>
        public int MaxOngoingWeeks { get; set; }
        /// <summary>
        /// Keyed by integer; GetRequestProblems uses a request's Id as the key into the same kind
        /// of dictionary. It is replaced on each Save that receives a reply.
        /// </summary>
        public Dictionary<int, List<WDRequestProblem>> Problems { get; private set; }

        /// <summary>
        /// Saves many requests in one Update call, passing checkDuplicate as CheckDuplicate and
        /// fromField as FromField. Problems and MaxOngoingWeeks are both refreshed before
        /// Uncompress runs, so they hold values the reply carried directly, not anything unpacked
        /// from ZipData.
        /// </summary>
        public async Task<List<WDRequest>> Save(List<WDRequest> requests, bool fromField = false, bool checkDuplicate = false)
        {
            if (requests == null)
                throw new ArgumentNullException("request");
            IWDRequestService service = ServiceHelper.GetService<IWDRequestService>(false);
            WDRequestRequest request = new WDRequestRequest()
            {
                FromField = fromField,
                DataList = requests,
                CheckDuplicate = checkDuplicate
            };
            WDRequestResponse response = null;
            response = await ExecuteAsync(service, s => s.Update(request));
            if (response == null)
                return null;

            Problems = response?.RequestProblems;
            MaxOngoingWeeks = response.MaxDuplicate;

            Uncompress(response);

            // A missing list gives null, but Problems and MaxOngoingWeeks stay set from this
            // reply.
            if (response.WDRequests == null)
                return null;
            return response.WDRequests;
        }

        /// <summary>
        /// Fills typed response properties from ZipData: key 2 fills WDRequests, 5 FieldList, 8
        /// SearchStrings, 10 WaterAssoc, 11 WaterSources, 12 DistributionNodes, 13 ConsumerPoints,
        /// 14 Valves and 15 RequestLimits. Other keys are skipped, and each filled property is
        /// overwritten by the deserialized value.
        /// </summary>
        internal static void Uncompress(WDRequestResponse response)
        {
            // With no ZipData the response keeps whatever properties it arrived with.
            if (response == null || response.ZipData == null)
                return;

            foreach (int code in response.ZipData.Keys)
            {
                switch (code)
                {
                    case 2:
                        response.WDRequests = Utilities.Deserialize<List<WDRequest>>(response.ZipData[code]);
                        break;
                    case 5:
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[code]);
                        break;
                    case 8:
                        response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[code]);
                        break;
                    case 10:
                        response.WaterAssoc = Utilities.Deserialize<List<WDWaterAssocLookupData>>(response.ZipData[code]);
                        break;
                    case 11:
                        response.WaterSources = Utilities.Deserialize<List<WDLookupData>>(response.ZipData[code]);
                        break;
                    case 12:
                        response.DistributionNodes = Utilities.Deserialize<List<WDLookupData>>(response.ZipData[code]);
                        break;
                    case 13:
                        response.ConsumerPoints = Utilities.Deserialize<List<WDConsumerPointLookupData>>(response.ZipData[code]);
                        break;
                    case 14:
                        response.Valves = Utilities.Deserialize<List<DigitalOutputLookupData>>(response.ZipData[code]);
                        break;
                    case 15:
                        response.RequestLimits = Utilities.Deserialize<List<RequestLimitations>>(response.ZipData[code]);
                        break;
                }
            }
        }


        /// <summary>
        /// Uses the same location selectors as GetRequest but with a required time window and a
        /// single consumer point, where 0 sends none. It calls a separate service operation and
        /// reads only ConsumptionDetail from the reply.
        /// </summary>
        public async Task<ConsumptionDetails> GetAnaulConsumtionDetails(int waterAssocId, int waterSourceId, int distNodeId, int consumerPointId, int valveId, DateTime fromTime, DateTime toTime)
        {
            IWDRequestService service = ServiceHelper.GetService<IWDRequestService>(false);
            WDRequestRequest request = new WDRequestRequest()
            {
                SelectByWaterAssocId = waterAssocId,
                SelectByWaterSourceId = waterSourceId,
                SelectByDistNodeId = distNodeId,
                SelectByConsumerPointIds = consumerPointId == 0 ? null : new List<int> { consumerPointId },
                SelectByValveId = valveId,
                StartPeriod = fromTime,
                EndPeriod = toTime,
            };
            WDRequestResponse response = null;
            response = await ExecuteAsync(service, s => s.GetAnaulConsumtionDetails(request));
            Uncompress(response);
            if (response == null || response.ConsumptionDetail == null)
                return null;
            return response.ConsumptionDetail;
        }

        /// <summary>
        /// Checks a single request without saving it. wdRequest must not be null, because its Id is
        /// read to pick its own entry from the returned problem dictionary. A reply with no entry
        /// for that Id gives null.
        /// </summary>
        public async Task<List<WDRequestProblem>> GetRequestProblems(WDRequest wdRequest)
        {
            IWDRequestService service = ServiceHelper.GetService<IWDRequestService>(false);
            WDRequestRequest request = new WDRequestRequest()
            {
                DataList = new List<WDRequest>() { wdRequest }
            };
            WDRequestResponse response = null;
            response = await ExecuteAsync(service, s => s.GetRequestProblems(request));
            Uncompress(response);
            if (response == null || response.RequestProblems == null || !response.RequestProblems.ContainsKey(wdRequest.Id))
                return null;

            return response.RequestProblems[wdRequest.Id];
        }
    }
}
