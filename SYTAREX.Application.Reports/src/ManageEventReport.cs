/*
 * Builds an event log report. It fetches event logs for the report window and filters through
 * EventLogSAL, together with maps from each log id to its related field unit, domain, main line,
 * valves, fert pumps, filter program and controller. It loads them into an EventLogsDataSet, can
 * reduce them to repeated events, and binds the EventLogs table as the "Events" data source.
 * RunReport must call GetEvents before reading the maps and lookups, because GetEvents replaces
 * them on success. GetEventType fills and caches event types on its first call. RestoreCurrentLang
 * follows every awaited service call, so the language stored at the start of RunReport is in
 * effect again before localized strings are read.
 */
using SYTAREX.Application.Helper;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Data;
using SYTAREX.Application.Reports.Reports.EventReport;
using System.Linq;
using System.Threading;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.ReportDef;
using Microsoft.Reporting.WinForms;

namespace SYTAREX.Application.Reports
{
    public class ManageEventReport : ManageReport
    {
        /// <summary>
        /// The definition that drives this report: the fetch filters, the displayed columns, the
        /// repeat settings and the grouping parameters. It is deserialized from XML or passed in
        /// whole, depending on the constructor.
        /// </summary>
        private EventReportDef reportDef;

        /// <summary>
        /// Lookups keyed by entity id, holding names and descriptions. They have public setters,
        /// but GetEvents overwrites every one of them with the service's values after a successful
        /// fetch.
        /// </summary>
        public Dictionary<int, FldUnitViewLookupData> FieldUnitLookup { get; set; }
        public Dictionary<int, LookupData> DomainLookup { get; set; }
        public Dictionary<int, MainLineLookupData> MainLineLookup { get; set; }
        public Dictionary<int, DigitalOutputLookupData> DOValveLookup { get; set; }
        public Dictionary<int, FertPumpLookupData> FertPumpLookup { get; set; }
        public Dictionary<int, FilterProgramLookupData> FilterProgramLookup { get; set; }
        /// <summary>
        /// Maps keyed by event log id to the id of the related entity. The valve and fert pump maps
        /// hold lists because one log can point to several of them.
        /// </summary>
        public Dictionary<int, int> EventLogToFieldUnitMap { get; set; }
        public Dictionary<int, int> EventLogToDomainMap { get; set; }
        public Dictionary<int, int> EventLogToMainLineMap { get; set; }
        public Dictionary<int, List<int>> EventLogToFertPumpMap { get; set; }
        public Dictionary<int, List<int>> EventLogToDOValveMap { get; set; }
        public Dictionary<int, int> EventLogToFilterProgramMap { get; set; }
        /// <summary>
        /// Null until GetEventType first loads the types. It stays null if that load returns
        /// nothing, so the next call tries again.
        /// </summary>
        private Dictionary<int, EventType> eventTypes { get; set; }
        /// <summary>
        /// Element details from the service, passed to EventLogBL.GetEventText to build each row's
        /// text.
        /// </summary>
        public Dictionary<IccEntityType, Dictionary<int, ElementInfo>> ElementsInfo { get; private set; }


        /// <summary>
        /// Defaults to true and is passed unchanged to GetEventLogs as its isSavedReport argument.
        /// </summary>
        private bool isSavedReport = true; 

        public bool IsSavedReport
        {
            get { return isSavedReport; }
            set { isSavedReport = value; }
        }
        /// <summary>
        /// Event log id to controller name, filled by GetEvents. RunReport writes an empty
        /// controller name for any log without an entry.
        /// </summary>
        private Dictionary<int, string> mapEventToController = new Dictionary<int, string>();

        /// <summary>
        /// Takes the name and description from the stored definition and turns its XML Definition
        /// into an EventReportDef.
        /// </summary>
        public ManageEventReport(ReportDefinition rd) : base(rd.Name, "EventReport.EventReport", rd.Description) 
        {
            reportDef = GetReportDefinition(rd);
        }

        /// <summary>
        /// Uses a ready definition and passes an empty name and description to the base class.
        /// </summary>
        public ManageEventReport(EventReportDef rd) : base(string.Empty, "EventReport.EventReport", "")
        {
            reportDef = rd;
        }

        private EventReportDef GetReportDefinition(ReportDefinition rd)
        {
            return XmlHelper.DeserializeFromXML<EventReportDef>(rd.Definition);
        }

        /// <summary>
        /// Sets ReportName after StoreCurrentLang, then runs PrepareReport, fetches the logs and
        /// builds one EventLogs row per log whose event type is known. It returns early, binding
        /// nothing, if cancellation is seen after the fetch or after any event type lookup.
        /// </summary>
        public override async Task RunReport(CancellationToken cts)
        {
            StoreCurrentLang();
            ReportName = SytarexDictionary.Reports_EventReport;

            await PrepareReport(reportDef);

            bool hasDetailedField = false;
            // TablesDef[0] must exist. The Details column only decides whether detail text is
            // built; without it every row gets an empty string.
            if (reportDef.TablesDef[0].DisplayedColumns.Contains((int)EventReportDef.Columns.Details))
            {
                hasDetailedField = true;
            }

            EventLogsDataSet events = new EventLogsDataSet();
            List<EventLog> list = await GetEvents(cts);
            RestoreCurrentLang();
            // GetEvents returns null both on cancellation and on a service error. After an error
            // the report still runs and binds an empty table.
            list = list ?? new List<EventLog>();
            if (cts.IsCancellationRequested)
            {
                return;
            }

            // When GetEvents fails, it returns before assigning the maps, so a map or lookup can
            // still be null here. Each null one is replaced by an empty dictionary, so the loop
            // below can call ContainsKey and Values without null checks.
            if (EventLogToFieldUnitMap == null)
            {
                EventLogToFieldUnitMap=new Dictionary<int, int>();
            }
            if (FieldUnitLookup == null)
            {
                FieldUnitLookup = new Dictionary<int, FldUnitViewLookupData>();
            }

            if (EventLogToDomainMap == null)
            {
                EventLogToDomainMap = new Dictionary<int, int>();
            }
            if (DomainLookup == null)
            {
                DomainLookup = new Dictionary<int, LookupData>();
            }

            if (EventLogToMainLineMap == null)
            {
                EventLogToMainLineMap = new Dictionary<int, int>();
            }
            if (MainLineLookup == null)
            {
                MainLineLookup = new Dictionary<int, MainLineLookupData>();
            }

            if (EventLogToDOValveMap == null)
            {
                EventLogToDOValveMap = new Dictionary<int, List<int>>();
            }
            if (DOValveLookup == null)
            {
                DOValveLookup = new Dictionary<int, DigitalOutputLookupData>();
            }

            if (EventLogToFertPumpMap == null)
            {
                EventLogToFertPumpMap = new Dictionary<int, List<int>>();
            }
            if (FertPumpLookup == null)
            {
                FertPumpLookup = new Dictionary<int, FertPumpLookupData>();
            }

            if (EventLogToFilterProgramMap == null)
            {
                EventLogToFilterProgramMap = new Dictionary<int, int>();
            }
            if (FilterProgramLookup == null)
            {
                FilterProgramLookup = new Dictionary<int, FilterProgramLookupData>();
            }


            // A row with id 0 and empty texts goes in first for field units, domains and main
            // lines. The FindById check then skips any lookup item whose id is already present,
            // including 0, so no Id is added twice. Null lookup values are skipped.
            events.FieldUnits.AddFieldUnitsRow(0, String.Empty, String.Empty);
            foreach (var item in FieldUnitLookup.Values.ToList())
            {
                if (item != null)
                {
                    if (events.FieldUnits.FindById(item.Id) == null)
                    {
                        events.FieldUnits.AddFieldUnitsRow(item.Id, item.Name, item.Description);
                    }
                }
            }
            events.Domains.AddDomainsRow(0, String.Empty, String.Empty);
            foreach (var item in DomainLookup.Values.ToList())
            {
                if (item != null)
                {
                    if (events.Domains.FindById(item.Id) == null)
                    {
                        events.Domains.AddDomainsRow(item.Id, item.Name, item.Description);
                    }
                }
            }
            events.MainLines.AddMainLinesRow(0, String.Empty, String.Empty);
            foreach (var item in this.MainLineLookup.Values.ToList())
            {
                if (item != null)
                {
                    if (events.MainLines.FindById(item.Id) == null)
                    {
                        events.MainLines.AddMainLinesRow(item.Id, item.Name, item.Description);
                    }
                }
            }

            // Each log gets one row. The event type comes from the cache after the first call. A
            // log whose type is unknown, or all logs if the type load failed, is left out of the
            // report.
            foreach (var item in list)
            {
                int fieldUnitId = 0, mainLineId = 0, domainId = 0;
                EventLogsDataSet.FieldUnitsRow fuRow = null;
                EventLogsDataSet.DomainsRow domainRow = null;
                EventLogsDataSet.MainLinesRow mlRow = null;
                EventLogsDataSet.EventTypesRow eventType = null;
                EventType et = await GetEventType(item, cts);
                RestoreCurrentLang();
                if (cts.IsCancellationRequested)
                {
                    return;
                }
                if (et == null)
                {
                    continue;
                }
                // et is not null here, so its id can be looked up directly.
                eventType = events.EventTypes.FindById(et.Id);
                // Event type rows are added once per distinct type id and shared by every log of
                // that type.
                if (eventType == null)
                {
                    if (et != null)
                    {
                        eventType = events.EventTypes.AddEventTypesRow(et.Id, et.Name);
                    }
                }
                // A log with no entry in a map keeps id 0 and a null parent row. A mapped id
                // missing from the table also gives a null row.
                if (EventLogToFieldUnitMap.ContainsKey(item.Id))
                {
                    fieldUnitId = EventLogToFieldUnitMap[item.Id];
                    fuRow = events.FieldUnits.FindById(fieldUnitId);
                }

                if (EventLogToDomainMap.ContainsKey(item.Id))
                {
                    domainId = EventLogToDomainMap[item.Id];
                    domainRow = events.Domains.FindById(domainId);
                }

                if (EventLogToMainLineMap.ContainsKey(item.Id))
                {
                    mainLineId = EventLogToMainLineMap[item.Id];
                    mlRow = events.MainLines.FindById(mainLineId);
                }
                string detailedData = String.Empty;

                // Detail text is built line by line. Each part is preceded by a newline only if
                // text already exists, so the text never starts with a blank line.
                if(hasDetailedField)
                {
                    if (item.EventType == (int)EventTypeBL.EventCode.UserLogin || item.EventType == (int)EventTypeBL.EventCode.UserLogout)
                    {
                        // For login and logout, Data is read as a key map. A value under "ip" or
                        // "ca" that is missing or not a string ends up as an empty string. The
                        // result is two lines, "IP Address: …" and "User Agent: …".
                        var dict = XmlHelper.DeserializeMapObject(item.Data);
                        string ip = String.Empty;
                        string userAgent = String.Empty;
                        if (dict != null)
                        {
                            if (dict.ContainsKey("ip"))
                            {
                                ip = dict["ip"] as string;
                            }
                            if (dict.ContainsKey("ca"))
                            {
                                userAgent = dict["ca"] as string;
                            }
                            ip = ip ?? String.Empty;
                            userAgent = userAgent ?? String.Empty;
                            detailedData = "IP Address: " + ip + System.Environment.NewLine + "User Agent: " + userAgent;
                        }
                    }

                    // Related entities are listed only when the event's own element is of another
                    // type, so an event about a main line does not repeat that main line here. A
                    // null ElementType counts as 0. Each entry is "<localized label> <Name>
                    // <Description>".
                    if (item.ElementType.GetValueOrDefault() != (int)IccEntityType.MainLine)
                    {
                        if (EventLogToMainLineMap.ContainsKey(item.Id))
                        {
                            mainLineId = EventLogToMainLineMap[item.Id];
                            if (mainLineId > 0 && this.MainLineLookup.ContainsKey(mainLineId))
                            {
                                var mainLine = this.MainLineLookup[mainLineId];
                                if (detailedData.Length > 0)
                                {
                                    detailedData += System.Environment.NewLine;
                                }
                                detailedData += SytarexDictionary.MainLine + " " + mainLine.Name + " " + mainLine.Description;
                            }
                        }
                    }

                    if (item.ElementType.GetValueOrDefault() != (int)IccEntityType.DigitalOutput)
                    {
                        if (EventLogToDOValveMap.ContainsKey(item.Id))
                        {
                            var doIds = this.EventLogToDOValveMap[item.Id];
                            // One line per linked valve, in list order. Ids of 0 or less and ids
                            // missing from the lookup are skipped.
                            foreach (var doId in doIds)
                            {
                                if (doId > 0 && DOValveLookup.ContainsKey(doId))
                                {
                                    var doValve = DOValveLookup[doId];
                                    if (detailedData.Length > 0)
                                    {
                                        detailedData += System.Environment.NewLine;
                                    }
                                    detailedData += SytarexDictionary.Valve + " " + doValve.Name + " " + doValve.Description;
                                }
                            }
                        }
                    }

                    if (item.ElementType.GetValueOrDefault() != (int)IccEntityType.FertPump)
                    {
                        if (EventLogToFertPumpMap.ContainsKey(item.Id))
                        {
                            var fertPumpIds = this.EventLogToFertPumpMap[item.Id];
                            // Same pattern as the valves: one line per linked fert pump, skipping
                            // ids of 0 or less and ids not in FertPumpLookup.
                            foreach (var fertPumpId in fertPumpIds)
                            {
                                if (fertPumpId > 0 && FertPumpLookup.ContainsKey(fertPumpId))
                                {
                                    var fertPump = FertPumpLookup[fertPumpId];
                                    if (detailedData.Length > 0)
                                    {
                                        detailedData += System.Environment.NewLine;
                                    }
                                    detailedData += SytarexDictionary.FertPump + " " + fertPump.Name + " " + fertPump.Description;

                                }
                            }
                        }
                    }

                    if (item.ElementType.GetValueOrDefault() != (int)IccEntityType.FilterProgram)
                    {
                        if (EventLogToFilterProgramMap.ContainsKey(item.Id))
                        {
                            // mainLineId holds the filter program id from here on. mlRow was
                            // resolved earlier, so this does not change the row's main line.
                            mainLineId = this.EventLogToFilterProgramMap[item.Id];
                            if (mainLineId > 0 && this.FilterProgramLookup.ContainsKey(mainLineId))
                            {
                                var fproj = this.FilterProgramLookup[mainLineId];
                                if (detailedData.Length > 0)
                                {
                                    detailedData += System.Environment.NewLine;
                                }
                                detailedData += SytarexDictionary.FilterProgram + " " + fproj.Name + " " + fproj.Description;
                            }
                        }
                    }
                }
                
                var text = EventLogBL.GetEventText(item, et, false, this.ElementsInfo);

                string controllerName = String.Empty;
                if (mapEventToController.ContainsKey(item.Id))
                {
                    controllerName = mapEventToController[item.Id];
                }
                // Times are converted from UTC. A null start or ack time is written as 1900-01-01
                // instead of null, and a null Alarm as false. Repeated starts false and
                // RepeatCount starts 0; FilterRepeatedEvents sets both when repeat filtering runs.
                events.EventLogs.AddEventLogsRow(
                    SYTAREX.Common.Utilities.FromUTC(item.LogTime),
                    SYTAREX.Common.Utilities.FromUTC(item.StartTime) ?? new DateTime(1900, 1, 1),
                    SYTAREX.Common.Utilities.FromUTC(item.AckTime) ?? new DateTime(1900, 1, 1),
                    text,
                    et.Alarm ?? false,
                    et.Failure,
                    et.UserAction,
                    fuRow,
                    detailedData,
                    mlRow,
                    domainRow,
                    eventType,
                    item.ElementType ?? 0,
                    item.Element ?? 0,
                    false,
                    0,
                    controllerName);
                fuRow = null;
                domainRow = null;
                mlRow = null;
            }

            // OnlyRepeat is checked here and again inside FilterRepeatedEvents, which also needs a
            // RepeatCount above 0.
            if (reportDef.OnlyRepeat)
            {
                FilterRepeatedEvents(events);
            }
            
            // Only the EventLogs table is handed over. The other tables reach the report only
            // through the parent rows linked when each log row was added.
            SetDataSource("Events", events.EventLogs);
        }

        /// <summary>
        /// Marks events that occur at least RepeatCount times within the configured period for the
        /// same event type, element type and element. It then keeps either the marked or the
        /// unmarked rows, depending on RepeatEventsDisplayOption. A window of RepeatCount
        /// consecutive rows slides over a view sorted by type, element and StartTime.
        /// </summary>
        private void FilterRepeatedEvents(EventLogsDataSet events)
        {
            if (reportDef.OnlyRepeat && reportDef.RepeatCount > 0)
            {
                DataView view = null;

                // The sort groups each event type, element type and element together, so a window
                // can only match when its first and last rows share all three.
                view = new DataView(events.EventLogs, String.Empty, "EventTypeId, ElementType, ElementId, StartTime", DataViewRowState.CurrentRows);
                // There are fewer rows than one window, so there can be no repeat.
                // AllEventsFirstOnly keeps every row, and the other options keep none.
                if (view.Count < reportDef.RepeatCount)
                {
                    if (reportDef.RepeatEventsDisplayOption != (int)EventReportDef.RepeatShowTypes.AllEventsFirstOnly)
                    {
                        events.EventLogs.Clear();
                    }
                    return;
                }
                DateTime prevTime, lastTime;
                int prevElement, prevElementType, prevEventType, lastElement, lastElementType, lastEventType;
                TimeSpan ts = new TimeSpan(0, 0, 0);
                // Every row is reset first, so results from a previous run on the same table do
                // not survive.
                foreach (var logRow in events.EventLogs)
                {
                    logRow.Repeated = false;
                    logRow.RepeatCount = 0;
                }

                // A period type not listed here leaves ts at zero. A window then matches only if
                // its first LogTime is later than its last.
                switch ((EventReportDef.RepeatPeriodTypes)reportDef.RepeatPeriodType)
                {
                    case EventReportDef.RepeatPeriodTypes.Seconds:
                        ts = TimeSpan.FromSeconds(reportDef.RepeatTimesIn);
                        break;
                    case EventReportDef.RepeatPeriodTypes.Minutes:
                        ts = TimeSpan.FromMinutes(reportDef.RepeatTimesIn);
                        break;
                    case EventReportDef.RepeatPeriodTypes.Hours:
                        ts = TimeSpan.FromHours(reportDef.RepeatTimesIn);
                        break;
                    case EventReportDef.RepeatPeriodTypes.Days:
                        ts = TimeSpan.FromDays(reportDef.RepeatTimesIn);
                        break;
                }

                EventLogsDataSet.EventLogsRow row;
                // row is the first row of the current run of repeats. Every match in the run adds
                // to its RepeatCount.
                row = view[0].Row as EventLogsDataSet.EventLogsRow;
                // Window i spans view positions i-RepeatCount+1 to i. For example, with
                // RepeatCount 3 and five rows, the windows are 0–2, 1–3 and 2–4.
                for (int i = reportDef.RepeatCount - 1; i < view.Count; i++)
                {
                    EventLogsDataSet.EventLogsRow prevRow = view[i - reportDef.RepeatCount + 1].Row as EventLogsDataSet.EventLogsRow;
                    EventLogsDataSet.EventLogsRow lastRow = view[i].Row as EventLogsDataSet.EventLogsRow;

                    prevTime = prevRow.LogTime;
                    lastTime = lastRow.LogTime;
                    prevElement = prevRow.ElementId;
                    prevElementType = prevRow.ElementType;
                    prevEventType = prevRow.EventTypeId;
                    lastElement = lastRow.ElementId;
                    lastElementType = lastRow.ElementType;
                    lastEventType = lastRow.EventTypeId;
                    bool withTimespan = false;

                    // A window matches when its first LogTime is strictly later than its last
                    // LogTime minus the period. With a 60 second period, times 10:00:00 and
                    // 10:00:59 match, but 10:00:00 and 10:01:00 do not.
                    if (prevTime > lastTime - ts)
                    {
                        withTimespan = true;
                    }
                    if (prevElement != lastElement || prevElementType != lastElementType || prevEventType != lastEventType || withTimespan== false)
                    {
                        // On a mismatch, the run restarts at the first row of the next window.
                        // startIdx can reach view.Count only when RepeatCount is 1, so the last
                        // row is used then.
                        int startIdx = i - reportDef.RepeatCount + 2;
                        if (startIdx < view.Count)
                        {
                            row = view[startIdx].Row as EventLogsDataSet.EventLogsRow;
                        }
                        else
                        {
                            row = view[view.Count - 1].Row as EventLogsDataSet.EventLogsRow;
                        }
                    }
                    else
                    {
                        // The first match sets the count to RepeatCount, and each further matching
                        // window adds one. Five matching events with RepeatCount 3 give windows
                        // 0–2, 1–3 and 2–4, so the first row ends at 3, 4, then 5 events.
                        if (row.RepeatCount == 0)
                        {
                            row.RepeatCount = reportDef.RepeatCount;
                        }
                        else
                        {
                            row.RepeatCount++;
                        }
                        // AllEventsFirstOnly keeps the first row unmarked and marks every later
                        // row of the run back to it. The final selection of unmarked rows then
                        // shows non-repeated events plus the first of each run.
                        if (reportDef.RepeatEventsDisplayOption == (int)EventReportDef.RepeatShowTypes.AllEventsFirstOnly)
                        {
                            row.Repeated = false;
                            for (int j = i; j > 0; j--)
                            {
                                if (view[j].Row == row)
                                {
                                    break;
                                }
                                view[j].Row["Repeated"] = true;
                            }
                        }
                        else if (reportDef.RepeatEventsDisplayOption == (int)EventReportDef.RepeatShowTypes.RepeatsOnlyFirstOnly)
                        {
                            row.Repeated = true;
                        }
                        else if (reportDef.RepeatEventsDisplayOption == (int)EventReportDef.RepeatShowTypes.RepeatsOnly)
                        {
                            row.Repeated = true;
                            for (int j = i; j > 0; j--)
                            {
                                if (view[j].Row == row)
                                {
                                    break;
                                }
                                view[j].Row["Repeated"] = true;
                            }
                        }
                    }
                }
                view.Dispose();
                view = null;

                // BeginLoadData suspends notifications, index upkeep and constraint checks until
                // EndLoadData, which keeps the table rebuild below cheap.
                events.EventLogs.BeginInit();
                events.EventLogs.BeginLoadData();
                DataRow[] rows = null;
                // The filter matches the marking above. AllEventsFirstOnly keeps the unmarked
                // rows, and both other options keep the marked rows.
                if (reportDef.RepeatEventsDisplayOption == (int)EventReportDef.RepeatShowTypes.AllEventsFirstOnly)
                {
                    rows = events.EventLogs.Select("Repeated = False");
                }
                else
                {
                    rows = events.EventLogs.Select("Repeated = True");
                }
                // The selected values are first copied into an empty clone of the schema. Clearing
                // EventLogs detaches the selected rows, so their values can no longer be read from
                // EventLogs.
                DataSet ds = events.Clone();
                ds.Clear();
                DataTable dt = ds.Tables["EventLogs"];
                for (int i = 0; i < rows.Length; i++)
                {
                    dt.Rows.Add(rows[i].ItemArray);
                }

                // EventLogs is refilled from the copies, and AcceptChanges leaves every remaining
                // row in the Unchanged state.
                events.EventLogs.Clear();
                for (int i = 0; i < rows.Length; i++)
                {
                    events.EventLogs.Rows.Add(dt.Rows[i].ItemArray);
                }
                events.EventLogs.EndLoadData();
                events.EventLogs.EndInit();
                events.EventLogs.AcceptChanges();

            }
        }

        /// <summary>
        /// Loads every event type once, keyed by SytarexId, with a missing id becoming 0. A later
        /// duplicate of the same key is ignored, and the first one wins.
        /// </summary>
        private async Task<EventType> GetEventType(EventLog e, CancellationToken cts)
        {
            // Event types are loaded once, with a five minute timeout. On cancellation or a null
            // result, null is returned and the cache stays unset.
            if (eventTypes == null)
            {
                EventTypeSAL etSAL = new EventTypeSAL();
                etSAL.CT = cts;
                etSAL.Timeout = TimeSpan.FromMinutes(5);
                var tmpList = await etSAL.GetEventTypes(null, null);
                RestoreCurrentLang();
                if (cts.IsCancellationRequested)
                {
                    return null;
                }
                if (tmpList == null)
                {
                    return null;
                }

                eventTypes = new Dictionary<int, EventType>();
                foreach (EventType cp in tmpList)
                {
                    // The key is IccId, and a missing IccId becomes 0.
                    if (!eventTypes.ContainsKey(cp.IccId.GetValueOrDefault()))
                    {
                        eventTypes.Add(cp.IccId.GetValueOrDefault(), cp);
                    }
                }

            }
            // Lookup is by the log's EventType code. A code with no loaded type gives null, and
            // RunReport then skips the log.
            if (eventTypes.ContainsKey(e.EventType))
            {
                return eventTypes[e.EventType];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Fetches at most 10000 logs between FirstTime and LastTime, converted to UTC, filtered by
        /// the definition's domain, field unit, element, event type, event group and category
        /// flags, with lookup data included. It returns null on cancellation or on any service
        /// error code, and it then leaves the map properties as they were.
        /// </summary>
        private async Task<List<EventLog>> GetEvents(CancellationToken cts)
        {
            EventLogSAL ecSAL = new EventLogSAL();
            ecSAL.Timeout = TimeSpan.FromMinutes(5);
            ecSAL.CT = cts;
            List<EventLog> list = await ecSAL.GetEventLogs
            (
                fromTime: Utilities.GetUTC(FirstTime),
                toTime: Utilities.GetUTC(LastTime),
                domainId: reportDef.DomainId,
                fieldUnitId: reportDef.FieldUnitId,
                elementType: reportDef.ElementType,
                elementId: reportDef.ElementId,
                eventType: reportDef.EventType,
                eventGroup: reportDef.EventGroup,
                showFailures: reportDef.ShowFailure,
                showAlarms: reportDef.ShowAlarm,
                showUserActions: reportDef.ShowUserAction,
                showTraces: reportDef.ShowTrace,
                includeLookupdata: true,
                isSavedReport: isSavedReport,
                maxRecords: 10000
            );
            RestoreCurrentLang();

            if (cts.IsCancellationRequested)
            {
                return null;
            }
            if (ecSAL.ErrorCode != SytarexServerErrorCodes.None)
            {
                return null;
            }

            // All maps and lookups are replaced by the service's values, so any values set on the
            // properties before the run are lost.
            EventLogToFieldUnitMap = ecSAL.EventLogToFieldUnitMap;
            EventLogToDomainMap = ecSAL.EventLogToDomainMap;
            EventLogToMainLineMap = ecSAL.EventLogToMainLineMap;
            EventLogToDOValveMap = ecSAL.EventLogToDOValveMap;
            EventLogToFertPumpMap = ecSAL.EventLogToFertPumpMap;
            EventLogToFilterProgramMap = ecSAL.EventLogToFilterProgramMap;
            FieldUnitLookup = ecSAL.FieldUnitsLookup;
            DomainLookup = ecSAL.DomainsLookup;
            MainLineLookup = ecSAL.MainLinesLookup;
            DOValveLookup = ecSAL.DOValvesLookup;
            FertPumpLookup = ecSAL.FertPumpsLookup;
            FilterProgramLookup = ecSAL.FilterProgramsLookup;
            this.ElementsInfo = ecSAL.ElementsInfo;

            // Every fetched log is kept. The loop only adds controller names.
            List<EventLog> filteredEvents = new List<EventLog>();
            foreach (var ev in list)
            {
                if (cts.IsCancellationRequested)
                {
                    return null;
                }
                filteredEvents.Add(ev);
                // A controller name is looked up only for logs with a non-zero Element and
                // ElementType. The maps are tried in a fixed order: Scorpio, Impact, Piccolo,
                // Slave, SrcDec, then field unit. The first map that holds the log id decides. If
                // its lookup lacks the mapped id, the log gets no name and the later maps are not
                // tried. For example, a log found in both the Piccolo and field unit maps gets the
                // Piccolo name.
                if (ev.Element != null && ev.Element != 0)
                {
                    if (ev.ElementType != null && ev.ElementType != 0)
                    {
                        if (ecSAL.EventLogToScorpioMap.ContainsKey(ev.Id))
                        {
                            var scId = ecSAL.EventLogToScorpioMap[ev.Id];
                            if (ecSAL.ScorpiosLookup.ContainsKey(scId))
                            {
                                mapEventToController.Add(ev.Id, ecSAL.ScorpiosLookup[scId].Name);
                            }
                        }
                        else if (ecSAL.EventLogToImpactMap.ContainsKey(ev.Id))
                        {
                            var imId = ecSAL.EventLogToImpactMap[ev.Id];
                            if (ecSAL.ImpactsLookup.ContainsKey(imId))
                            {
                                mapEventToController.Add(ev.Id, ecSAL.ImpactsLookup[imId].Name);
                            }
                        }
                        else if (ecSAL.EventLogToPiccoloMap.ContainsKey(ev.Id))
                        {
                            var pcId = ecSAL.EventLogToPiccoloMap[ev.Id];
                            if (ecSAL.PiccolosLookup.ContainsKey(pcId))
                            {
                                mapEventToController.Add(ev.Id, ecSAL.PiccolosLookup[pcId].Name);
                            }
                        }
                        else if (ecSAL.EventLogToSlaveMap.ContainsKey(ev.Id))
                        {
                            var slvId = ecSAL.EventLogToSlaveMap[ev.Id];
                            if (ecSAL.SlavesLookup.ContainsKey(slvId))
                            {
                                mapEventToController.Add(ev.Id, ecSAL.SlavesLookup[slvId].Name);
                            }
                        }
                        else if (ecSAL.EventLogToSrcDecMap.ContainsKey(ev.Id))
                        {
                            var srcId = ecSAL.EventLogToSrcDecMap[ev.Id];
                            if (ecSAL.SrcDecsLookup.ContainsKey(srcId))
                            {
                                mapEventToController.Add(ev.Id, ecSAL.SrcDecsLookup[srcId].Name);
                            }
                        }
                        else if (ecSAL.EventLogToFieldUnitMap.ContainsKey(ev.Id))
                        {
                            var fuId = ecSAL.EventLogToFieldUnitMap[ev.Id];
                            if (ecSAL.FieldUnitsLookup.ContainsKey(fuId))
                            {
                                mapEventToController.Add(ev.Id, ecSAL.FieldUnitsLookup[fuId].Name);
                            }
                        }
                    }
                }
            }
            return filteredEvents;
        }

        /// <summary>
        /// Adds the grouping and sorting choices and localized labels for grouping and missing
        /// assignments. Nothing is added when no definition is set. The method awaits nothing, so
        /// it finishes synchronously, and Dictionary.Add throws if the caller's dictionary already
        /// holds one of these keys.
        /// </summary>
        public override async Task FillExtraParameters(Dictionary<string, object> parameters)
        {
            EventReportDef rd = reportDef;
            if (rd == null)
            {
                return;
            }

            parameters.Add("MainGroup", rd.MainGroup);

            parameters.Add("SecondaryGroup", rd.SecondaryGroup);

            parameters.Add("Sorting", rd.Sorting);
            parameters.Add("LocYear", SytarexDictionary.GroupBy_Year);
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
