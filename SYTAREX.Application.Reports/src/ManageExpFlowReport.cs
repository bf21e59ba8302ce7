/*
 * Builds an event-log report. It loads event logs and their related elements from the event log
 * service and turns each log into a row of a typed EventLogsDataSet. Each row gets localized event
 * text, links to field unit, domain and main line rows, and an optional details text. The
 * EventLogs table is then handed to the report as its "Events" data source. RunReport drives the
 * flow: GetEvents fills the map and lookup properties and the controller-name map, GetEventType
 * resolves each log's type from a cache loaded once, and FilterRepeatedEvents optionally rewrites
 * the table to keep events by how often they recur within a time span.
 */
using System;
using System.Linq;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using SYTAREX.Application.Reports.Reports.EventReport;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Interfaces.ReportDef;
using SYTAREX.Common;

namespace SYTAREX.Application.Reports
{
    /// <summary>
    /// Both the service query and the repeat filtering are driven by reportDef, which is set by
    /// either constructor. FillExtraParameters tolerates a null definition, but RunReport reads it
    /// directly.
    /// </summary>
    public class ManageExpFlowReport : ManageReport
    {
        /// <summary>
        /// Event types keyed by IccId. This stays null until GetEventType loads the list
        /// successfully, so a failed or cancelled load is retried on the next call.
        /// </summary>
        private Dictionary<int, EventType> eventTypes { get; set; } = null;

        private EventReportDef reportDef;

        /// <summary>
        /// Controller name per event log id, filled by GetEvents and written into the last column
        /// of each report row. Events without a resolved controller have no entry and get an empty
        /// string.
        /// </summary>
        private Dictionary<int, string> mapEventToController = new Dictionary<int, string>();

        /// <summary>
        /// Passed through to the event log service query in GetEvents.
        /// </summary>
        private bool isSavedReport = true;

        public bool IsSavedReport
        {
            get { return isSavedReport; }
            set { isSavedReport = value; }
        }

        /// <summary>
        /// Display data by element id, assigned from the event log service by GetEvents. RunReport
        /// replaces any that are still null with empty dictionaries before use.
        /// </summary>
        public Dictionary<int, FldUnitViewLookupData> FieldUnitLookup { get; set; }
        public Dictionary<int, LookupData> DomainLookup { get; set; }
        public Dictionary<int, MainLineLookupData> MainLineLookup { get; set; }
        public Dictionary<int, DigitalOutputLookupData> DOValveLookup { get; set; }
        public Dictionary<int, FertPumpLookupData> FertPumpLookup { get; set; }
        public Dictionary<int, FertTankLookupData> FertTankLookup { get; set; }
        public Dictionary<int, FilterProgramLookupData> FilterProgramLookup { get; set; }

        /// <summary>
        /// Related element id per event log id. The valve and pump maps hold lists because one
        /// event can refer to several of them; the others hold one id.
        /// </summary>
        public Dictionary<int, int> EventLogToFieldUnitMap { get; set; }
        public Dictionary<int, int> EventLogToDomainMap { get; set; }
        public Dictionary<int, int> EventLogToMainLineMap { get; set; }
        public Dictionary<int, List<int>> EventLogToFertPumpMap { get; set; }
        public Dictionary<int, int> EventLogToFertTankMap { get; set; }
        public Dictionary<int, List<int>> EventLogToDOValveMap { get; set; }
        public Dictionary<int, int> EventLogToFilterProgramMap { get; set; }
        /// <summary>
        /// Element information per entity type, set by GetEvents and passed to
        /// EventLogBL.GetEventText when each event's text is built.
        /// </summary>
        public Dictionary<IccEntityType, Dictionary<int, ElementInfo>> ElementsInfo { get; private set; }

        /// <summary>
        /// Name and description come from the stored record, and the report body comes from its XML
        /// Definition.
        /// </summary>
        public ManageExpFlowReport(ReportDefinition rd) : base(rd.Name, "ExpFlowReport.ExpFlowReport", rd.Description)
        {
            var def = GetReportDefinition(rd);
            reportDef = def;
        }

        /// <summary>
        /// Uses a ready definition, so name and description start empty; RunReport sets ReportName
        /// itself.
        /// </summary>
        public ManageExpFlowReport(EventReportDef rd) : base(string.Empty, "ExpFlowReport.ExpFlowReport", "")
        {
            reportDef = rd;
        }

        /// <summary>
        /// Turns the XML text stored in the record into an EventReportDef.
        /// </summary>
        EventReportDef GetReportDefinition(ReportDefinition rd)
        {
            return XmlHelper.DeserializeFromXML<EventReportDef>(rd.Definition);
        }

        public override async Task RunReport(CancellationToken cts)
        {
            // The language stored here is restored after the awaits on the event log and event
            // type services, before localized texts are read.
            StoreCurrentLang();

            ReportName = SytarexDictionary.Reports_EventReport;
            await PrepareReport(reportDef);

            // Details text is built only when the first table shows the Details column, so the
            // per-event map lookups below are skipped otherwise.
            bool hasDetailedField = false;
            if (reportDef.TablesDef[0].DisplayedColumns.Contains((int)EventReportDef.Columns.Details))
                hasDetailedField = true;

            var events = new EventLogsDataSet();

            // Null when the run was cancelled or the service reported an error; the maps and
            // lookups are assigned only on success.
            var list = await GetEvents(cts);

            RestoreCurrentLang();
            // A cancelled run stops here without setting a data source.
            if (cts.IsCancellationRequested)
                return;

            // After a service error the report is still built, holding only the empty placeholder
            // rows and no events.
            if (list == null) list = new List<EventLog>();

            // These stay null when GetEvents returned early, and the service may also hand back
            // null maps. Empty dictionaries let every lookup below run without null checks.
            if (EventLogToFieldUnitMap == null) EventLogToFieldUnitMap = new Dictionary<int, int>();
            if (FieldUnitLookup == null) FieldUnitLookup = new Dictionary<int, FldUnitViewLookupData>();

            if (EventLogToDomainMap == null) EventLogToDomainMap = new Dictionary<int, int>();
            if (DomainLookup == null) DomainLookup = new Dictionary<int, LookupData>();

            if (EventLogToMainLineMap == null) EventLogToMainLineMap = new Dictionary<int, int>();
            if (MainLineLookup == null) MainLineLookup = new Dictionary<int, MainLineLookupData>();

            if (EventLogToDOValveMap == null) EventLogToDOValveMap = new Dictionary<int, List<int>>();
            if (DOValveLookup == null) DOValveLookup = new Dictionary<int, DigitalOutputLookupData>();

            if (EventLogToFertPumpMap == null) EventLogToFertPumpMap = new Dictionary<int, List<int>>();
            if (FertPumpLookup == null) FertPumpLookup = new Dictionary<int, FertPumpLookupData>();

            if (EventLogToFertTankMap == null) EventLogToFertTankMap = new Dictionary<int, int>();
            if (FertTankLookup == null) FertTankLookup = new Dictionary<int, FertTankLookupData>();

            if (EventLogToFilterProgramMap == null) EventLogToFilterProgramMap = new Dictionary<int, int>();
            if (FilterProgramLookup == null) FilterProgramLookup = new Dictionary<int, FilterProgramLookupData>();

            // Create an empty row for Null relationship
            events.FieldUnits.AddFieldUnitsRow(0, string.Empty, string.Empty);

            // Null lookup values are skipped. FindById prevents a second row with an id already
            // present, so a lookup entry with id 0 never replaces the empty placeholder row. The
            // domain and main line tables follow the same rules.
            foreach (var fu in FieldUnitLookup.Values.ToList())
            {
                if (fu == null)
                {
                    continue;
                }

                if (events.FieldUnits.FindById(fu.Id) == null)
                {
                    events.FieldUnits.AddFieldUnitsRow(fu.Id, fu.Name, fu.Description);
                }
            }

            // Same for Domains
            // id, name, description
            events.Domains.AddDomainsRow(0, string.Empty, string.Empty);

            foreach (var domain in DomainLookup.Values.ToList())
            {
                if (domain == null)
                {
                    continue;
                }

                if (events.Domains.FindById(domain.Id) == null)
                {
                    events.Domains.AddDomainsRow(domain.Id, domain.Name, domain.Description);
                }
            }

            // Same for MainLines
            events.MainLines.AddMainLinesRow(0, string.Empty, string.Empty);

            foreach (var entry in MainLineLookup.Values.ToList())
            {
                if (entry == null)
                {
                    continue;
                }

                if (events.MainLines.FindById(entry.Id) == null)
                {
                    events.MainLines.AddMainLinesRow(entry.Id, entry.Name, entry.Description);
                }
            }

            // One report row per event. Events whose type cannot be resolved produce no row.
            foreach (var l in list)
            {
                int domainId, flId, fltId, tankId;
                EventLogsDataSet.FieldUnitsRow fuRow = null;
                EventLogsDataSet.DomainsRow domainRow = null;
                EventLogsDataSet.MainLinesRow mlRow = null;
                EventLogsDataSet.EventTypesRow eventTypeRow = null;

                // Loads all event types on the first call only; later calls are dictionary
                // lookups.
                var type = await GetEventType(l, cts);

                RestoreCurrentLang();
                if (cts.IsCancellationRequested) return;

                // GetEventType returns null when the types cannot be loaded or when the log's type
                // is unknown. Such events are left out of the report.
                if (type == null) continue;
                // Event type rows are created on first use, so the EventTypes table holds only
                // types that occur in this report.
                eventTypeRow = events.EventTypes.FindById(type.Id);
                if (eventTypeRow == null)
                {
                    if (type != null)
                        eventTypeRow = events.EventTypes.AddEventTypesRow(type.Id, type.Name);
                }

                // A mapped id of 0 links to the placeholder row. An id with no row in the table
                // gives a null link, as does an event with no map entry.
                if (EventLogToFieldUnitMap.ContainsKey(l.Id))
                {
                    flId = EventLogToFieldUnitMap[l.Id];
                    fuRow = events.FieldUnits.FindById(flId);
                }

                if (EventLogToDomainMap.ContainsKey(l.Id))
                {
                    domainId = EventLogToDomainMap[l.Id];
                    domainRow = events.Domains.FindById(domainId);
                }

                if (EventLogToMainLineMap.ContainsKey(l.Id))
                {
                    fltId = EventLogToMainLineMap[l.Id];
                    mlRow = events.MainLines.FindById(fltId);
                }

                // Get elements info
                string details = string.Empty;
                if (hasDetailedField)
                {
                    // For application start and user login events, the details begin with the
                    // client address and user agent read from the event's serialized Data map.
                    if (l.EventType == (int)EventTypeBL.EventCode.StartApplication || l.EventType == (int)EventTypeBL.EventCode.UserLogin)
                    {
                        var dics = XmlHelper.DeserializeMapObject(l.Data);

                        string IP = string.Empty;
                        string UserAgent = string.Empty;
                        if (dics != null)
                        {
                            if (dics.ContainsKey("ip"))
                            {
                                IP = dics["ip"] as string;
                            }
                            if (dics.ContainsKey("ca"))
                            {
                                UserAgent = dics["ca"] as string;
                            }
                            // The as-casts yield null for non-string values, and coalescing keeps
                            // both lines present, e.g. "IP Address: " with nothing after it.
                            IP = IP ?? string.Empty;
                            UserAgent = UserAgent ?? string.Empty;
                            details = $"IP Address: {IP}" + Environment.NewLine + $"User Agent: {UserAgent}";
                        }
                    }

                    if (l.ElementType != (int)IccEntityType.MainLine)
                    {
                        if (EventLogToMainLineMap.ContainsKey(l.Id))
                        {
                            fltId = EventLogToMainLineMap[l.Id];
                            if (fltId > 0 && MainLineLookup.ContainsKey(fltId))
                            {
                                var ml = MainLineLookup[fltId];
                                if (details.Length > 0) details += Environment.NewLine;

                                details += $"{SytarexDictionary.MainLine} {ml.Name} {ml.Description}";
                            }
                        }
                    }

                    if (l.ElementType != (int)IccEntityType.DigitalOutput)
                    {
                        if (EventLogToDOValveMap.ContainsKey(l.Id))
                        {
                            // Every valve in the list is added on its own line. Ids of 0 or below,
                            // or ids missing from the lookup, are skipped silently.
                            foreach (var doValveId in EventLogToDOValveMap[l.Id])
                            {
                                if (doValveId > 0 && DOValveLookup.ContainsKey(doValveId))
                                {
                                    var doValve = DOValveLookup[doValveId];
                                    if (details.Length > 0) details += Environment.NewLine;

                                    details += $"{SytarexDictionary.Valve} {doValve.Name} {doValve.Description}";
                                }
                            }
                        }
                    }

                    if (l.ElementType != (int)IccEntityType.FertPump)
                    {
                        if (EventLogToFertPumpMap.ContainsKey(l.Id))
                        {
                            foreach (var pumpIndex in EventLogToFertPumpMap[l.Id])
                            {
                                if (pumpIndex > 0 && FertPumpLookup.ContainsKey(pumpIndex))
                                {
                                    var pump = FertPumpLookup[pumpIndex];
                                    if (details.Length > 0) details += Environment.NewLine;

                                    details += $"{SytarexDictionary.FertPump} {pump.Name} {pump.Description}";
                                }
                            }
                        }
                    }

                    if (l.ElementType != (int)IccEntityType.FertTank)
                    {
                        if (EventLogToFertTankMap.ContainsKey(l.Id))
                        {
                            tankId = EventLogToFertTankMap[l.Id];
                            if (tankId > 0 && FertTankLookup.ContainsKey(tankId))
                            {
                                var tank = FertTankLookup[tankId];
                                if (details.Length > 0) details += Environment.NewLine;

                                details += $"{SytarexDictionary.FertTank} {tank.Name} {tank.Description}";
                            }
                        }
                    }

                    if (l.ElementType != (int)IccEntityType.FilterProgram)
                    {
                        if (EventLogToFilterProgramMap.ContainsKey(l.Id))
                        {
                            fltId = EventLogToFilterProgramMap[l.Id];
                            if (fltId > 0 && FilterProgramLookup.ContainsKey(fltId))
                            {
                                var ml = FilterProgramLookup[fltId];
                                if (details.Length > 0) details += Environment.NewLine;

                                details += $"{SytarexDictionary.FilterProgram} {ml.Name} {ml.Description}";
                            }
                        }
                    }
                }

                // Builds the localized event text from the log, its type and the element
                // information set by GetEvents.
                string eventText = EventLogBL.GetEventText(l, type, false, ElementsInfo);

                var mapItemDescription = string.Empty;
                if (mapEventToController.ContainsKey(l.Id))
                {
                    mapItemDescription = mapEventToController[l.Id];
                }

                // Null start and acknowledge times become 1 January 1900, a null alarm flag
                // becomes false, and null element type or id become 0. FilterRepeatedEvents resets
                // the repeat columns regardless of the values passed here.
                events.EventLogs.AddEventLogsRow(Utilities.FromUTC(l.LogTime),
                                                (Utilities.FromUTC(l.StartTime)) ?? new DateTime(1900,1,1),
                                                (Utilities.FromUTC(l.AckTime)) ?? new DateTime(1900,1,1),
                                                eventText,
                                                type.Alarm ?? false,
                                                type.Failure,
                                                type.UserAction,
                                                fuRow,
                                                details,
                                                mlRow,
                                                domainRow,
                                                eventTypeRow,
                                                l.ElementType ?? 0,
                                                l.Element ?? 0,
                                                false,
                                                0,
                                                mapItemDescription);

                fuRow = null;
                domainRow = null;
                mlRow = null;
            }

            // FilterRepeatedEvents also returns early when RepeatCount is 0 or less, leaving all
            // rows.
            if (reportDef.OnlyRepeat)
                FilterRepeatedEvents(events);

            // Only the EventLogs table is bound; its rows reach the field unit, domain, main line
            // and event type rows through the links set above.
            SetDataSource("Events", events.EventLogs);
        }

        /// <summary>
        /// Keeps or drops rows according to runs: RepeatCount or more consecutive rows with the
        /// same event type, element type and element id whose first and last LogTime differ by less
        /// than the configured span. The table is rewritten in place and its changes accepted.
        /// </summary>
        void FilterRepeatedEvents(EventLogsDataSet events)
        {
            if (reportDef.OnlyRepeat == false || reportDef.RepeatCount <= 0)
                return;

            DataView dv = null;

            // Sorting puts rows of the same event type and element next to each other, ordered by
            // StartTime, so a run is a contiguous stretch of the view.
            dv = new DataView(events.EventLogs, string.Empty, "EventTypeId, ElementType, ElementId, StartTime", DataViewRowState.CurrentRows);
            // Fewer rows than RepeatCount can never form a repeat. AllEventsFirstOnly then keeps
            // every row, and the other options keep none.
            if (dv.Count < reportDef.RepeatCount)
            {
                if (reportDef.RepeatEventsDisplayOption != (int)EventReportDef.RepeatShowTypes.AllEventsFirstOnly)
                    events.EventLogs.Clear();
                return;
            }

            // Repeated marks rows for the final selection, and RepeatCount on a run's first row
            // counts the rows in that run.
            foreach (var r in events.EventLogs)
            {
                r.Repeated = false;
                r.RepeatCount = 0;
            }

            DateTime et1, et2;
            int elemId1, elemType1, evTypeId1, elemId2, elemType2, evTypeId2;
            TimeSpan ts = new TimeSpan(0, 0, 0);
            // Converts RepeatTimesIn into a span by the chosen unit, e.g. 5 with Minutes gives 5
            // minutes. An unmatched unit leaves the span at zero.
            switch ((EventReportDef.RepeatPeriodTypes)reportDef.RepeatPeriodType)
            {
                case EventReportDef.RepeatPeriodTypes.Seconds:
                    ts = TimeSpan.FromSeconds((double)reportDef.RepeatTimesIn);
                    break;
                case EventReportDef.RepeatPeriodTypes.Minutes:
                    ts = TimeSpan.FromMinutes((double)reportDef.RepeatTimesIn);
                    break;
                case EventReportDef.RepeatPeriodTypes.Hours:
                    ts = TimeSpan.FromHours((double)reportDef.RepeatTimesIn);
                    break;
                case EventReportDef.RepeatPeriodTypes.Days:
                    ts = TimeSpan.FromDays((double)reportDef.RepeatTimesIn);
                    break;
            }

            // First row of the run currently being checked; each run's count and mark are written
            // on this row.
            EventLogsDataSet.EventLogsRow lastRow = dv[0].Row as EventLogsDataSet.EventLogsRow;

            // A window of RepeatCount rows slides over the view. With RepeatCount 3, i starts at 2
            // and compares dv[0] with dv[2], then dv[1] with dv[3], and so on.
            for (int i = reportDef.RepeatCount - 1; i < dv.Count; i++)
            {
                var r1 = dv[i - reportDef.RepeatCount + 1].Row as EventLogsDataSet.EventLogsRow;
                var r2 = dv[i].Row as EventLogsDataSet.EventLogsRow;

                et1 = r1.LogTime;
                et2 = r2.LogTime;
                elemId1 = r1.ElementId;
                elemType1 = r1.ElementType;
                evTypeId1 = r1.EventTypeId;

                elemId2 = r2.ElementId;
                elemType2 = r2.ElementType;
                evTypeId2 = r2.EventTypeId;

                bool condition = false;
                // True when the window's first LogTime lies within the span before its last, e.g.
                // 10:00 against 10:04 with a 5-minute span.
                if (et1 > et2 - ts)
                    condition = true;

                // A mismatching window ends any run. The anchor moves to dv[i - RepeatCount + 2],
                // the first row of the next window; for RepeatCount 3 and i = 4 that is dv[3].
                if (elemId1 != elemId2 || elemType1 != elemType2 || evTypeId1 != evTypeId2 || !condition)
                {
                    var currPos = i - reportDef.RepeatCount + 2;
                    if (currPos < dv.Count)
                    {
                        lastRow = dv[currPos].Row as EventLogsDataSet.EventLogsRow;
                    }
                    else
                    {
                        lastRow = dv[dv.Count - 1].Row as EventLogsDataSet.EventLogsRow;
                    }
                    continue;
                }

                // The first matching window sets the count to RepeatCount, and each further
                // matching window adds one. Five matching rows with RepeatCount 3 therefore give a
                // count of 5 on the anchor.
                if (lastRow.RepeatCount == 0)
                    lastRow.RepeatCount = reportDef.RepeatCount;
                else
                    lastRow.RepeatCount++;

                // Here the anchor stays unmarked while the rows after it up to i are marked; the
                // later selection of unmarked rows keeps each run's first row plus every row
                // outside a run.
                if (reportDef.RepeatEventsDisplayOption == (int)EventReportDef.RepeatShowTypes.AllEventsFirstOnly)
                {
                    lastRow.Repeated = false;

                    for (int j = i; j > 0; j--)
                    {
                        if (dv[j].Row == lastRow) break;

                        dv[j].Row["Repeated"] = true;
                    }
                }
                else
                    if (reportDef.RepeatEventsDisplayOption == (int)EventReportDef.RepeatShowTypes.RepeatsOnlyFirstOnly)
                {
                    // Only the anchor is marked, so the selection of marked rows keeps one row per
                    // run carrying its count.
                    lastRow.Repeated = true;
                }
                else if (reportDef.RepeatEventsDisplayOption == (int)EventReportDef.RepeatShowTypes.RepeatsOnly)
                {
                    // The anchor and every row after it up to i are marked, so every row of every
                    // run is kept.
                    lastRow.Repeated = true;

                    for (int j = i; j > 0; j--)
                    {
                        if (dv[j].Row == lastRow) break;

                        dv[j].Row["Repeated"] = true;
                    }
                }
            }

            // The view must be released before the table is cleared and refilled below.
            dv.Dispose();
            dv = null;

            // Notifications, index upkeep and constraint checks are suspended while the table is
            // rewritten, and resumed by EndLoadData and EndInit.
            events.EventLogs.BeginInit();
            events.EventLogs.BeginLoadData();

            DataRow[] dr;
            // The unmarked rows are kept for AllEventsFirstOnly and the marked rows for the other
            // options.
            if (reportDef.RepeatEventsDisplayOption == (int)EventReportDef.RepeatShowTypes.AllEventsFirstOnly)
                dr = events.EventLogs.Select("Repeated = False");
            else
                dr = events.EventLogs.Select("Repeated = True");

            // Values are first copied into a separate empty table of the same schema, because
            // clearing EventLogs would detach the selected rows before their values could be
            // re-added.
            DataSet ds = events.Clone();
            ds.Clear();
            DataTable dt = ds.Tables["EventLogs"];

            for (int i = 0; i < dr.Length; i++)
                dt.Rows.Add(dr[i].ItemArray);

            // The rows are re-added in the order of the selection, carrying the Repeated and
            // RepeatCount values set above.
            events.EventLogs.Clear();
            for (int i = 0; i < dr.Length; i++)
                events.EventLogs.Rows.Add(dt.Rows[i].ItemArray);

            events.EventLogs.EndLoadData();
            events.EventLogs.EndInit();

            // Leaves every row unchanged in state, so the refilled table does not report pending
            // additions.
            events.EventLogs.AcceptChanges();
        }

        /// <summary>
        /// Event types are keyed by SytarexId, with null ids stored under 0. Only the first type
        /// for each key is kept.
        /// </summary>
        async Task<EventType> GetEventType(EventLog e, CancellationToken cts)
        {
            // Get event types
            if (eventTypes == null)
            {
                // The service call can be cancelled through the token and has a five-minute
                // timeout.
                var eventTypeSal = new EventTypeSAL { CT = cts, Timeout = TimeSpan.FromMinutes(5) };
                var eventTypesList = await eventTypeSal.GetEventTypes(null, null);
                RestoreCurrentLang();
                if (cts.IsCancellationRequested) return null;

                // eventTypes stays null on a failed load, so every event in this run returns null
                // and is left out.
                if (eventTypesList == null) return null;

                eventTypes = new Dictionary<int, EventType>();
                foreach (var evT in eventTypesList)
                {
                    // A type with no IccId is stored under 0, and a later type with the same key
                    // is ignored.
                    int type = evT.IccId ?? 0;
                    if (!eventTypes.ContainsKey(type))
                        eventTypes.Add(type, evT);
                }
            }

            // Logs whose EventType has no entry, including types dropped as duplicates, return
            // null and are skipped by RunReport.
            if (eventTypes.ContainsKey(e.EventType))
                return eventTypes[e.EventType];

            return null;
        }

        /// <summary>
        /// Queries the logs for the report period and filters, assigns the service's maps and
        /// lookups to this object, and records a controller name for each event it can resolve. It
        /// returns null on cancellation or on a server error.
        /// </summary>
        async Task<List<EventLog>> GetEvents(CancellationToken cts)
        {
            var eventLogSAL = new EventLogSAL { Timeout = TimeSpan.FromMinutes(5), CT = cts };

            // The report period is converted to UTC for the query, and RunReport converts the
            // returned times back with FromUTC.
            var list = await eventLogSAL.GetEventLogs(Utilities.GetUTC(FirstTime), 
                                                Utilities.GetUTC(LastTime), 
                                                reportDef.DomainId, 
                                                reportDef.FieldUnitId, 
                                                reportDef.ElementType, 
                                                reportDef.ElementId,
                                                reportDef.EventType,
                                                reportDef.EventGroup,
                                                reportDef.ShowFailure, 
                                                reportDef.ShowAlarm, 
                                                reportDef.ShowUserAction, 
                                                reportDef.ShowTrace, 
                                                true, 
                                                isSavedReport,
                                                10000,
                                                null);

            RestoreCurrentLang();
            // On cancellation nothing is assigned, and RunReport returns right after this call.
            if (cts.IsCancellationRequested) return null;

            var groups = eventLogSAL.Groups;
            // On a server error the method returns null before the maps are assigned. RunReport
            // then builds an empty report.
            if (eventLogSAL.ErrorCode != SytarexServerErrorCodes.NoError)
                return null;

            // Maps
            EventLogToFieldUnitMap = eventLogSAL.EventLogToFieldUnitMap;
            EventLogToDomainMap = eventLogSAL.EventLogToDomainMap;
            EventLogToMainLineMap = eventLogSAL.EventLogToMainLineMap;
            EventLogToDOValveMap = eventLogSAL.EventLogToDOValveMap;
            EventLogToFertPumpMap = eventLogSAL.EventLogToFertPumpMap;
            EventLogToFertTankMap = eventLogSAL.EventLogToFertTankMap;
            EventLogToFilterProgramMap = eventLogSAL.EventLogToFilterProgramMap;
            
            // These lookups feed both the placeholder-guarded tables and the details text built in
            // RunReport.
            FieldUnitLookup = eventLogSAL.FieldUnitsLookup;
            DomainLookup = eventLogSAL.DomainsLookup;
            MainLineLookup = eventLogSAL.MainLinesLookup;
            DOValveLookup = eventLogSAL.DOValvesLookup;
            FertPumpLookup = eventLogSAL.FertPumpsLookup;
            FertTankLookup = eventLogSAL.FertTanksLookup;
            FilterProgramLookup = eventLogSAL.FilterProgramsLookup;

            // Read by GetEventText for every row, so it must be assigned before RunReport builds
            // the rows.
            ElementsInfo = eventLogSAL.ElementsInfo;

            var newList = new List<EventLog>();

            // Cancellation is checked per log, and a cancelled run discards the partly built list.
            foreach (var l in list)
            {
                if (cts.IsCancellationRequested) return null;

                newList.Add(l);

                // Every log is kept, but only logs with a nonzero element and element type get a
                // controller name.
                if (l.Element == null || l.Element == 0) continue;
                if (l.ElementType == null || l.ElementType == 0) continue;
                // The maps are tried in a fixed order, and only the first map containing the log
                // id is used. If that map's lookup has no entry for the id, the log gets no name
                // even when a later map could supply one.
                if (eventLogSAL.EventLogToScorpioMap.ContainsKey(l.Id))
                {
                    var sId = eventLogSAL.EventLogToScorpioMap[l.Id];
                    if (eventLogSAL.ScorpiosLookup.ContainsKey(sId))
                    {
                        mapEventToController.Add(l.Id, eventLogSAL.ScorpiosLookup[sId].Name);
                    }
                }
                else if (eventLogSAL.EventLogToImpactMap.ContainsKey(l.Id))
                {
                    var id = eventLogSAL.EventLogToImpactMap[l.Id];
                    if (eventLogSAL.ImpactsLookup.ContainsKey(id))
                    {
                        mapEventToController.Add(l.Id, eventLogSAL.ImpactsLookup[id].Name);
                    }
                }
                else if (eventLogSAL.EventLogToPiccoloMap.ContainsKey(l.Id))
                {
                    var id = eventLogSAL.EventLogToPiccoloMap[l.Id];
                    if (eventLogSAL.PiccolosLookup.ContainsKey(id))
                    {
                        mapEventToController.Add(l.Id, eventLogSAL.PiccolosLookup[id].Name);
                    }
                }
                else if (eventLogSAL.EventLogToSlaveMap.ContainsKey(l.Id))
                {
                    var id = eventLogSAL.EventLogToSlaveMap[l.Id];
                    if (eventLogSAL.SlavesLookup.ContainsKey(id))
                    {
                        mapEventToController.Add(l.Id, eventLogSAL.SlavesLookup[id].Name);
                    }
                }
                else if (eventLogSAL.EventLogToSrcDecMap.ContainsKey(l.Id))
                {
                    var id = eventLogSAL.EventLogToSrcDecMap[l.Id];
                    if (eventLogSAL.SrcDecsLookup.ContainsKey(id))
                    {
                        mapEventToController.Add(l.Id, eventLogSAL.SrcDecsLookup[id].Name);
                    }
                }
                else if (eventLogSAL.EventLogToFieldUnitMap.ContainsKey(l.Id))
                {
                    var id = eventLogSAL.EventLogToFieldUnitMap[l.Id];
                    if (eventLogSAL.FieldUnitsLookup.ContainsKey(id))
                    {
                        mapEventToController.Add(l.Id, eventLogSAL.FieldUnitsLookup[id].Name);
                    }
                }
            }

            return newList;
        }

        /// <summary>
        /// Adds grouping, sorting and localized captions under the names the report layout reads.
        /// </summary>
        public override async Task FillExtraParameters(Dictionary<string, object> parameters)
        {
            EventReportDef rd = this.reportDef;
            // Without a definition no parameters are added at all.
            if (rd == null) return;

            // Dictionary.Add throws when a key is already present, so the parameters passed in
            // must not yet hold any of these names.
            parameters.Add("MainGroup", rd.MainGroup);
            parameters.Add("SecondaryGroup", rd.SecondaryGroup);
            parameters.Add("Sorting", rd.Sorting);

            // our texts
            parameters.Add("LocYear", SytarexDictionary.GroupBy_Year);
            // The captions come from the localized resources in the current language, covering the
            // group headings and the texts for events without a field unit, domain or main line.
            parameters.Add("LocMonth", SytarexDictionary.GroupBy_Month);
            parameters.Add("LocWeek", SytarexDictionary.GroupBy_Week);
            parameters.Add("LocDate", SytarexDictionary.GroupBy_Day);
            parameters.Add("LocEventType", SytarexDictionary.GroupBy_EventType);
            parameters.Add("LocDomain", SytarexDictionary.Domain);
            parameters.Add("LocFieldUnit", SytarexDictionary.FieldUnit);
            parameters.Add("LocMainLine", SytarexDictionary.MainLine);
            parameters.Add("LocNoFieldUnit", SytarexDictionary.NoFieldUnitAssignment);
            parameters.Add("LocNoDomain", SytarexDictionary.NoDomainAssignment);
            parameters.Add("LocNoMainLine", SytarexDictionary.NoMainLineAssignment);
        }
    }
}
