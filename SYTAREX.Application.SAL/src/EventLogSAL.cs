/*
 * Client-side access to event log records held by a remote IEventLogService. Each public instance
 * method builds an EventLogRequest, sends it through the inherited ExecuteAsync, then runs
 * Uncompress so that the keyed ZipData blobs become typed response fields before anything reads
 * them. The query methods (the GetEventLogs chain and both Get overloads) then copy the response's
 * id maps and lookup dictionaries onto this instance through FillLookupData, so those properties
 * describe only the latest query and each new query overwrites them. Save, AddEventLog,
 * AckEventLog and IsEventForUsers return data but leave those properties as they were. A null
 * response yields null instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Helper;
using SYTAREX.Common;


namespace SYTAREX.Application
{
    /// <summary>
    /// One instance keeps the maps and lookups from its own last query, so code that reads those
    /// properties must use the same instance that ran the query.
    /// </summary>
    public class EventLogSAL : CommonSAL<IEventLogService>
    {
        #region Private fields
        /// <summary>
        /// Backing field for Groups. Only a GetEventLogs call with includeLookupdata true assigns
        /// it, so other calls leave the groups from an earlier query in place.
        /// </summary>
        private List<LookupData> _groups;
        #endregion      

        #region Public properties

        public List<LookupData> Groups
        {
            get { return _groups; }
            set { _groups = value; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Passes includeLookupdata as false, so Groups is not refreshed. The middle overload then
        /// fixes maxRecords at 1000.
        /// </summary>
        public async Task<List<EventLog>> GetEventLogs(DateTime fromTime, DateTime toTime, int domainId, int fieldUnitId, int elementType, int elementId,
            int eventType, int eventGroup, bool? showFailures, bool? showAlarms, bool? showUserActions, bool? showTraces, bool isSavedReport, List<int> sort = null)
        {
            return await GetEventLogs(fromTime, toTime, domainId, fieldUnitId,
                elementType, elementId, eventType, eventGroup, showFailures, showAlarms, showUserActions, showTraces, false, isSavedReport, sort);
        }

        /// <summary>
        /// Adds the lookup flag and fixes maxRecords at 1000 before delegating to the full
        /// overload.
        /// </summary>
        public async Task<List<EventLog>> GetEventLogs(DateTime fromTime, DateTime toTime, int domainId, int fieldUnitId, int elementType, int elementId,
            int eventType, int eventGroup, bool? showFailures, bool? showAlarms, bool? showUserActions, bool? showTraces, bool includeLookupdata, bool isSavedReport,
            List<int> sort)
        {
            return await GetEventLogs(fromTime, toTime, domainId, fieldUnitId,
                elementType, elementId, eventType, eventGroup, showFailures, showAlarms, showUserActions, showTraces, includeLookupdata, isSavedReport, 1000, sort);
        }

        /// <summary>
        /// Copies every filter into one request unchanged: a null sort sends null SortFields, and a
        /// null show flag is sent as null.
        /// </summary>
        public async Task<List<EventLog>> GetEventLogs(DateTime fromTime, DateTime toTime, int domainId, int fieldUnitId, int elementType, int elementId,
            int eventType, int eventGroup, bool? showFailures, bool? showAlarms, bool? showUserActions, bool? showTraces, bool includeLookupdata, bool isSavedReport,
            int maxRecords, List<int> sort = null)
        {
            IEventLogService service = ServiceHelper.GetService<IEventLogService>(false);
            EventLogRequest request = new EventLogRequest();
            request.FromTime = fromTime;
            request.ToTime = toTime;
            request.Domain = domainId;
            request.FieldUnit = fieldUnitId;
            request.ElementType = elementType;
            request.ElementId = elementId;
            request.EventType = eventType;
            request.EventGroup = eventGroup;
            request.SavedReport = isSavedReport;
            request.IncludeLookupData = includeLookupdata;
            request.MaxRecords = maxRecords;
            request.SortFields = sort;
            request.ShowFailures = showFailures;
            request.ShowAlarms = showAlarms;
            request.ShowUserActions = showUserActions;
            request.ShowTraces = showTraces;

            EventLogResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));

            // This must run before the EventLogs check because the logs may arrive only under
            // ZipData key 0. Without it, a compressed response would look empty and the method
            // would return null.
            Uncompress(response);
            if (response == null || response.EventLogs == null)
                return null;
            
            // When lookup data was not requested, the previous Groups value stays, even though a
            // new query just ran.
            if (includeLookupdata)
                Groups = response.Groups;

            // This runs only after the EventLogs check passes, so a response without logs leaves
            // the maps from the previous query on this instance.
            FillLookupData(response);
            return response.EventLogs;
        }

        /// <summary>
        /// Copies references straight from the response, nulls included. Any map or lookup the
        /// response lacks therefore becomes null here and replaces the older value. This is the
        /// only place that assigns ElementsInfo, whose setter is private.
        /// </summary>
        private void FillLookupData(EventLogResponse response)
        {
            EventLogToFieldUnitMap = response.EventLogToFieldUnitMap;            
            EventLogToDomainMap = response.EventLogToDomainMap;            
            EventLogToMainLineMap = response.EventLogToMainLineMap;
            EventLogToDOValveMap = response.EventLogToDOValvesMap;
            EventLogToFertPumpMap = response.EventLogToFertPumpsMap;
            EventLogToFertTankMap = response.EventLogToFertTanksMap;
            EventLogToFilterProgramMap = response.EventLogToFilterProgramsMap;


            EventLogToScorpioMap = response.EventLogToScorpioMap;
            EventLogToPiccoloMap = response.EventLogToPiccoloMap;
            EventLogToImpactMap = response.EventLogToImpactMap;
            EventLogToSlaveMap = response.EventLogToSlaveMap;
            EventLogToSrcDecMap = response.EventLogToSrcDecMap;

            FieldUnitsLookup = response.FieldUnitLookup;
            MainLinesLookup = response.MainLineLookup;
            DOValvesLookup = response.DOValveLookup;
            FertPumpsLookup = response.FertPumpLookup;
            FertTanksLookup = response.FertTankLookup;
            FilterProgramsLookup = response.FilterProgramLookup;
            DomainsLookup = response.DomainLookup;
            ElementsInfo = response.ElementsInfo;
            ScorpiosLookup = response.ScorpiosLookup;
            ImpactsLookup = response.ImpactsLookup;
            PiccolosLookup = response.PiccolosLookup;
            SlavesLookup = response.SlavesLookup;
            SrcDecsLookup = response.SrcDecsLookup;
        }

        /// <summary>
        /// Gets the event log from the server.
        /// </summary>
        /// <returns>Event log object.</returns>
        public async Task<EventLog> Get(int eventLogId)
        {
            IEventLogService service = ServiceHelper.GetService<IEventLogService>(false);
            EventLogRequest request = new EventLogRequest();
            // Selecting one id with MaxRecords 1 means any result other than exactly one log (zero
            // or two, for example) returns null, and then no lookups are filled.
            request.SelectById = eventLogId;
            request.MaxRecords = 1;

            EventLogResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);
            if (response == null || response.EventLogs == null || response.EventLogs.Count != 1)
                return null;

            FillLookupData(response);
            return response.EventLogs[0];
        }

        /// <summary>
        /// The ids list is sent as given and also sizes the request, so it must not be null. Its
        /// Count is read at the MaxRecords line.
        /// </summary>
        public async Task<List<EventLog>> Get(List<int> ids)
        {
            IEventLogService service = ServiceHelper.GetService<IEventLogService>(false);
            EventLogRequest request = new EventLogRequest();
            request.SelectByIds = ids;

            EventLogResponse response = null;
            // The record cap equals the number of ids: three ids allow at most three records, and
            // an empty list sends MaxRecords 0.
            request.MaxRecords = ids.Count;
            response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);
            if (response == null || response.EventLogs == null)
                return null;

            FillLookupData(response);
            return response.EventLogs;
        }

        /// <summary>
        /// Saves the event log in the server.
        /// </summary>
        /// <param name="eventLog">Event log to be saved.</param>
        /// <returns>Saved event log.</returns>
        public async Task<EventLog> Save(EventLog eventLog)
        {
            if (eventLog == null)
                throw new ArgumentNullException("eventLog");

            IEventLogService service = ServiceHelper.GetService<IEventLogService>(false);
            EventLogRequest request = new EventLogRequest();
            request.DataList = new List<EventLog>() { eventLog };

            EventLogResponse response = null;
            response = await ExecuteAsync(service, s => s.Update(request));

            Uncompress(response);
            // The save counts as successful only when exactly one log comes back. Any other count
            // yields null, even if the server stored something.
            if (response == null || response.EventLogs == null || response.EventLogs.Count != 1)
                return null;

            return response.EventLogs[0];
        }

        /// <summary>
        /// Saves the event logs in the server.
        /// </summary>
        /// <param name="eventLogs">Event logs to be saved.</param>
        /// <returns>Saved event logs.</returns>
        public async Task<List<EventLog>> Save(List<EventLog> eventLogs)
        {
            if (eventLogs == null)
                throw new ArgumentNullException("eventLogs");

            IEventLogService service = ServiceHelper.GetService<IEventLogService>(false);
            EventLogRequest request = new EventLogRequest();
            request.DataList = eventLogs;

            EventLogResponse response = null;
            response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.EventLogs == null)
                return null;

            return response.EventLogs;
        }

        /// <summary>
        /// Unlike Save, a null argument returns null instead of throwing, and the call goes to the
        /// service's AddEventLog operation rather than Update.
        /// </summary>
        public async Task<EventLog> AddEventLog(EventLog eventLog)
        {
            if (eventLog == null)
                return null;

            // DateTime.MinValue is the default for an unset DateTime, so such a log gets the
            // current UTC time. The caller's object is changed in place, so its LogTime stays set
            // after the call.
            if (eventLog.LogTime == DateTime.MinValue)
                eventLog.LogTime = DateTime.UtcNow;

            IEventLogService service = ServiceHelper.GetService<IEventLogService>(false);
            EventLogRequest request = new EventLogRequest();
            request.DataList = new List<EventLog>() { eventLog };

            EventLogResponse response = null;
            response = await ExecuteAsync(service, s => s.AddEventLog(request));
            Uncompress(response);
            if (response == null || response.EventLogs == null || response.EventLogs.Count != 1)
                return null;

            return response.EventLogs[0];
        }

        /// <summary>
        /// Only SelectById is set here. Unlike Get, no MaxRecords is set, yet the result still has
        /// to contain exactly one log.
        /// </summary>
        public async Task<EventLog> AckEventLog(int eventId)
        {
            IEventLogService service = ServiceHelper.GetService<IEventLogService>(false);
            EventLogRequest request = new EventLogRequest();
            request.SelectById = eventId;

            EventLogResponse response = null;
            response = await ExecuteAsync(service, s => s.AckEventLog(request));
            Uncompress(response);
            if (response == null || response.EventLogs == null || response.EventLogs.Count != 1)
                return null;

            return response.EventLogs[0];
        }

        /// <summary>
        /// The id list is sent without a null check, and whatever list of logs comes back is
        /// returned as is.
        /// </summary>
        public async Task<List<EventLog>> AckEventLog(List<int> eventIds)
        {
            IEventLogService service = ServiceHelper.GetService<IEventLogService>(false);
            EventLogRequest request = new EventLogRequest();
            request.SelectByIds = eventIds;

            EventLogResponse response = null;
            response = await ExecuteAsync(service, s => s.AckEventLog(request));
            Uncompress(response);
            if (response == null || response.EventLogs == null )
                return null;

            return response.EventLogs;
        }

        /// <summary>
        /// Creates a fresh instance for a single add and discards the log that AddEventLog returns.
        /// Because AddEventLog fills no lookups, the returned instance's map and lookup properties
        /// are still unset.
        /// </summary>
        public static async Task<EventLogSAL> AddEvent(EventLog e)
        {
            EventLogSAL service = new EventLogSAL();
            await service.AddEventLog(e);
            return service;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Sends the user list and one event together. eventLog is not checked, so a null event is
        /// sent as a one-element list holding null.
        /// </summary>
        public async Task<List<bool>> IsEventForUsers(List<int> users, EventLog eventLog)
        {
            IEventLogService service = ServiceHelper.GetService<IEventLogService>(false);
            EventLogRequest request = new EventLogRequest();
            request.Users = users;
            request.DataList = new List<EventLog>() { eventLog };
            EventLogResponse response = null;
            response = await ExecuteAsync(service, s => s.IsEventForUsers(request));
            Uncompress(response);
            // A null response gives null, as in the other calls. The list comes from key 4 of
            // ZipData when present, and otherwise is whatever the server set directly.
            if (response == null)
                return null;
            return response.Users;
        }

        /// <summary>
        /// This property and the maps below are set only by FillLookupData, so they hold whatever
        /// the last query on this instance returned, or null.
        /// </summary>
        public Dictionary<int, int> EventLogToFieldUnitMap { get; set; }

        public Dictionary<int, int> EventLogToMainLineMap { get; set; }

        public Dictionary<int, int> EventLogToDomainMap { get; set; }

        /// <summary>
        /// Like EventLogToDOValveMap, this maps each key to a list of ids, while every other
        /// EventLogTo map here holds a single int per key.
        /// </summary>
        public Dictionary<int, List<int>> EventLogToFertPumpMap { get; set; }

        public Dictionary<int, int> EventLogToFertTankMap { get; set; }

        public Dictionary<int, List<int>> EventLogToDOValveMap { get; set; }

        public Dictionary<int, int> EventLogToFilterProgramMap { get; set; }

        public Dictionary<int, int> EventLogToScorpioMap { get; set; }
        public Dictionary<int, int> EventLogToImpactMap { get; set; }
        public Dictionary<int, int> EventLogToPiccoloMap { get; set; }
        public Dictionary<int, int> EventLogToSlaveMap { get; set; }
        public Dictionary<int, int> EventLogToSrcDecMap { get; set; }

        /// <summary>
        /// The lookup dictionaries below are also refreshed only by FillLookupData and share the
        /// same lifetime as the maps above.
        /// </summary>
        public Dictionary<int, FldUnitViewLookupData> FieldUnitsLookup { get; set; }

        public Dictionary<int, MainLineLookupData> MainLinesLookup { get; set; }

        public Dictionary<int, LookupData> DomainsLookup { get; set; }

        public Dictionary<int, DigitalOutputLookupData> DOValvesLookup { get; set; }

        public Dictionary<int, FertPumpLookupData> FertPumpsLookup { get; set; }

        public Dictionary<int, FertTankLookupData> FertTanksLookup { get; set; }

        public Dictionary<int, FilterProgramLookupData> FilterProgramsLookup { get; set; }

        public Dictionary<int, IOModuleLookupData> ScorpiosLookup { get; set; }
        public Dictionary<int, IOModuleLookupData> ImpactsLookup { get; set; }
        public Dictionary<int, IOModuleLookupData> PiccolosLookup { get; set; }
        public Dictionary<int, IOModuleLookupData> SlavesLookup { get; set; }
        public Dictionary<int, IOModuleLookupData> SrcDecsLookup { get; set; }
        /// <summary>
        /// The outer dictionary is keyed by IccEntityType and the inner one by int. Only
        /// FillLookupData sets it.
        /// </summary>
        public Dictionary<IccEntityType, Dictionary<int, ElementInfo>> ElementsInfo { get; private set; }

        /// <summary>
        /// Each ZipData key chooses one response field, which Utilities.Deserialize overwrites.
        /// Keys outside 0 to 26 match no case and are skipped. Fields whose key is absent keep
        /// whatever the server set directly. For example, ZipData holding keys 0 and 3 replaces
        /// EventLogs and Groups and leaves everything else as received. Every key writes a
        /// different field, so key order does not change the result.
        /// </summary>
        internal static void Uncompress(EventLogResponse response)
        {
            // With no ZipData, the response is left exactly as the server sent it.
            if (response == null || response.ZipData == null)
                return;
            int field;
            foreach (int value in response.ZipData.Keys)
            {
                field = value;
                switch (field)
                {
                    // Key 0 fills EventLogs, which every caller's null and Count checks read after
                    // this method returns.
                    case 0:
                        response.EventLogs = Utilities.Deserialize<List<EventLog>>(response.ZipData[field]);
                        break;
                    case 1:
                        response.EventLogToFieldUnitMap = Utilities.Deserialize<Dictionary<int, int>>(response.ZipData[field]);
                        break;
                    case 2:
                        response.FieldUnitLookup = Utilities.Deserialize<Dictionary<int, FldUnitViewLookupData>>(response.ZipData[field]);
                        break;
                    case 3:
                        response.Groups = Utilities.Deserialize<List<LookupData>>(response.ZipData[field]);
                        break;
                    // Key 4 carries the List<bool> that IsEventForUsers returns.
                    case 4:
                        response.Users = Utilities.Deserialize<List<bool>>(response.ZipData[field]);
                        break;
                    case 5:
                        response.EventLogToDomainMap = Utilities.Deserialize<Dictionary<int, int>>(response.ZipData[field]);
                        break;
                    case 6:
                        response.EventLogToMainLineMap = Utilities.Deserialize<Dictionary<int, int>>(response.ZipData[field]);
                        break;
                    case 7:
                        response.EventLogToDOValvesMap = Utilities.Deserialize<Dictionary<int, List<int>>>(response.ZipData[field]);
                        break;
                    case 8:
                        response.EventLogToFertPumpsMap = Utilities.Deserialize<Dictionary<int, List<int>>>(response.ZipData[field]);
                        break;
                    case 9:
                        response.EventLogToFilterProgramsMap = Utilities.Deserialize<Dictionary<int, int>>(response.ZipData[field]);
                        break;
                    case 10:
                        response.DomainLookup = Utilities.Deserialize<Dictionary<int, LookupData>>(response.ZipData[field]);
                        break;
                    case 11:
                        response.MainLineLookup = Utilities.Deserialize<Dictionary<int, MainLineLookupData>>(response.ZipData[field]);
                        break;
                    case 12:
                        response.DOValveLookup = Utilities.Deserialize<Dictionary<int, DigitalOutputLookupData>>(response.ZipData[field]);
                        break;
                    case 13:
                        response.FertPumpLookup = Utilities.Deserialize<Dictionary<int, FertPumpLookupData>>(response.ZipData[field]);
                        break;
                    case 14:
                        response.FilterProgramLookup = Utilities.Deserialize<Dictionary<int, FilterProgramLookupData>>(response.ZipData[field]);
                        break;
                    // Key 15 fills the nested ElementsInfo dictionary, keyed first by
                    // IccEntityType.
                    case 15:
                        response.ElementsInfo = Utilities.Deserialize<Dictionary<IccEntityType, Dictionary<int, ElementInfo>>>(response.ZipData[field]);
                        break;
                    case 16:
                        response.EventLogToScorpioMap = Utilities.Deserialize<Dictionary<int, int>>(response.ZipData[field]);
                        break;
                    case 17:
                        response.EventLogToImpactMap = Utilities.Deserialize<Dictionary<int, int>>(response.ZipData[field]);
                        break;
                    case 18:
                        response.EventLogToPiccoloMap = Utilities.Deserialize<Dictionary<int, int>>(response.ZipData[field]);
                        break;
                    case 19:
                        response.EventLogToSlaveMap = Utilities.Deserialize<Dictionary<int, int>>(response.ZipData[field]);
                        break;
                    // No key here fills SrcDecsLookup or FertTanksLookup's counterpart map other
                    // than keys 24 to 26, so SrcDecsLookup reaches FillLookupData only as the
                    // server set it directly.
                    case 20:
                        response.ScorpiosLookup = Utilities.Deserialize<Dictionary<int, IOModuleLookupData>>(response.ZipData[field]);
                        break;
                    case 21:
                        response.ImpactsLookup = Utilities.Deserialize<Dictionary<int, IOModuleLookupData>>(response.ZipData[field]);
                        break;
                    case 22:
                        response.PiccolosLookup = Utilities.Deserialize<Dictionary<int, IOModuleLookupData>>(response.ZipData[field]);
                        break;
                    case 23:
                        response.SlavesLookup = Utilities.Deserialize<Dictionary<int, IOModuleLookupData>>(response.ZipData[field]);
                        break;
                    case 24:
                        response.EventLogToFertTanksMap = Utilities.Deserialize<Dictionary<int, int>>(response.ZipData[field]);
                        break;
                    case 25:
                        response.FertTankLookup = Utilities.Deserialize<Dictionary<int, FertTankLookupData>>(response.ZipData[field]);
                        break;
                    // Key 26 is the highest key this switch handles.
                    case 26:
                        response.EventLogToSrcDecMap = Utilities.Deserialize<Dictionary<int, int>>(response.ZipData[field]);
                        break;
                }
            }
        }

        #endregion

    }
}
