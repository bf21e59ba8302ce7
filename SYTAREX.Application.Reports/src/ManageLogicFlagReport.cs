/*
 * Builds an on/off usage report for logic flags. RunReport fetches the history of each selected
 * element through ChartSAL, moves the times to local time and sorts them, and sorts the points
 * into report periods. It fills every period's edges with carried-over values, then walks each
 * period to sum on-time in seconds and count off-to-on changes. The results become summary rows,
 * plus optional detail rows per change, in a LogicFlagData table set as the data source.
 * FillExtraParameters passes localized labels, the show flags and two grouping numbers to the
 * report. Both methods use reportDef, set by either constructor.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SYTAREX.Application.Reports.Reports.InputsOutputs.LogicFlagReport;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.ReportDef;
using SYTAREX.Service.Interfaces.ReportDef.ChartReport;
using SYTAREX.Resources;

namespace SYTAREX.Application.Reports
{
    public class ManageLogicFlagReport: ManageReport
    {
        /// <summary>
        /// Report settings (elements, time resolution, grouping, show flags), assigned once by a
        /// constructor and used by RunReport and FillExtraParameters.
        /// </summary>
        private LogicFlagReportDef reportDef;

        /// <summary>
        /// Builds the report from a stored record: the XML in its Definition becomes the settings,
        /// and the name and description are taken from the record.
        /// </summary>
        public ManageLogicFlagReport(ReportDefinition rd) : base(rd.Name, "InputsOutputs.LogicFlagReport.LogicFlagReport",rd.Description)
        {
            var def = GetReportDefinition(rd);

            reportDef = def;
        }

        /// <summary>
        /// Builds the report from settings already in memory, with an empty name and description.
        /// </summary>
        public ManageLogicFlagReport(LogicFlagReportDef rd) : base(string.Empty, "InputsOutputs.LogicFlagReport.LogicFlagReport", "")
        {
            reportDef = rd;
        }

        private Dictionary<int, EventType> eventTypes { get; set; }

        /// <summary>
        /// Deserializes the XML in rd.Definition into a LogicFlagReportDef.
        /// </summary>
        private LogicFlagReportDef GetReportDefinition(ReportDefinition rd)
        {
            return SYTAREX.Common.XmlHelper.DeserializeFromXML<LogicFlagReportDef>(rd.Definition);
        }
        /// <summary>
        /// Sorts in place by Time, ascending; RunReport's period grouping and on/off walk depend on
        /// time-ordered points.
        /// </summary>
        private static void SortHistory(List<ChartPointData> historyData)
        {
            historyData.Sort((a1, a2) => a1.Time.CompareTo(a2.Time));
        }
        /// <summary>
        /// Fills the report table in a fixed order: fetch, convert times, group by period, add
        /// boundaries, total. Each step works on the lists the previous step filled.
        /// </summary>
        public override async Task RunReport(CancellationToken cts)
        {
            // The language is stored here and restored right after the history fetch; ReportName
            // is set from the localized dictionary in between.
            StoreCurrentLang();
            ReportName = SytarexDictionary.Reports_LogicFlagReport;
            await PrepareReport(reportDef);

            List<ChartElement> selectedElements = new List<ChartElement>();
            // If no element is selected the method returns before fetching anything, and no data
            // source is set.
            if (reportDef.Elements == null || reportDef.Elements.Count == 0)
                return;
            foreach (int elementId in reportDef.Elements)
            {
                // Each selected id becomes a chart element of type LogicFlag with property 0.
                selectedElements.Add(new ChartElement { ElementId = elementId, ElementType = IccEntityType.LogicFlag, Property = (short)0 });
            }

            // The caller's cancellation token reaches the fetch through CT.
            var cs = new ChartSAL { ForceServer = true, CT = cts };
            // FirstTime and LastTime are sent as UTC; the results fill cs.HistoryData (points per
            // channel id), cs.Channels and cs.LogicFlags.
            await cs.GetChartData (Utilities.GetUTC(FirstTime), Utilities.GetUTC(LastTime), selectedElements);
            RestoreCurrentLang();

            // Times are converted back from UTC and each list is sorted, so later checks against
            // LastTime and the period keys compare local times.
            foreach (int channelId in cs.HistoryData.Keys)
            {
                List<ChartPointData> channelData = cs.HistoryData[channelId];
                for (int i = 0; i < channelData.Count; i++)
                    channelData[i] = new ChartPointData(Utilities.FromUTC(channelData[i].Time), channelData[i].Value);
                SortHistory(channelData);
            }
            // Keyed by flag Id; Dictionary.Add throws on a repeated Id.
            Dictionary<int, LookupData> lflags = new Dictionary<int, LookupData>();
            foreach (LookupData lflag in cs.LogicFlags)
            {
                lflags.Add(lflag.Id, lflag);
            }
            LogicFlagData dsLogicFlag = new LogicFlagData();
            // One element row per returned flag; data rows below are written only for elements
            // found here.
            foreach (LookupData lflag in cs.LogicFlags)
            {
                dsLogicFlag.Element.AddElementRow(lflag.Id, lflag.Name, lflag.Description);
            }
            DateTime time;
            DateTime reportEndTime;
            int timeLength;
            TimeDeltaType delta;

	        var d = reportDef;
            var reportTimeResolution = (ReportTimeReolution)d.TimeResolution ;

            // Computes the first period start (time), the end bound, the step length and its unit
            // from the report range and the resolution.
            GetReportPeriodTime(FirstTime, LastTime, reportTimeResolution, d.CustomTimeResolution, out time, out reportEndTime,
                out timeLength, out delta);

            // Maps element id to period start to that period's points. All period keys are created
            // in advance, so a period without points still exists and is padded later. A repeated
            // id in reportDef.Elements makes Add throw.
            var historyDataByGroup = new Dictionary<int, Dictionary<DateTime, List<ChartPointData>>>();
            foreach (int ch in reportDef.Elements)
            {
                historyDataByGroup.Add(ch, new Dictionary<DateTime, List<ChartPointData>>());
                DateTime periodTime = time;
                // Keys advance from time by timeLength units while below reportEndTime. For
                // example, start 2024-01-01, end 2024-04-01 and one month per step give three
                // keys: January, February and March.
                while (periodTime < reportEndTime)
                {
                    historyDataByGroup[ch].Add(periodTime, new List<ChartPointData>());
                    switch (delta)
                    {
                        case TimeDeltaType.Seconds:
                            periodTime = periodTime.AddSeconds(timeLength);
                            break;
                        case TimeDeltaType.Day:
                            periodTime = periodTime.AddDays(timeLength);
                            break;
                        case TimeDeltaType.Month:
                            periodTime = periodTime.AddMonths(timeLength);
                            break;
                        case TimeDeltaType.Year:
                            periodTime = periodTime.AddYears(timeLength);
                            break;
                    }
                }                
            }

            // Puts each point into the list for its element and period. Points whose period start
            // has no key, or whose time is after LastTime, are left out. The sorted channel lists
            // keep each period list in time order.
            foreach(int channelId in cs.HistoryData.Keys)
            {
                // Channels are mapped to their element; those whose element has no entry in
                // historyDataByGroup are ignored.
                int elementId = cs.Channels[channelId].ElementId;
                Dictionary<DateTime, List<ChartPointData>> histGroup  = null;

                if(historyDataByGroup.TryGetValue (elementId, out histGroup))
                {
                    List<ChartPointData> groupHistory = null;
                    foreach (ChartPointData hist in cs.HistoryData [channelId])
                    {
                        DateTime pTime = GetPeriodStartTime(hist.Time, reportTimeResolution, reportDef.CustomTimeResolution);

                        if(histGroup.TryGetValue (pTime, out groupHistory))
                        {
                            if(hist.Time <= LastTime)
                                groupHistory.Add (hist);

                        }
                    }
                }
            }


            foreach (int channelId in cs.HistoryData.Keys)
            {
                int elementId = cs.Channels[channelId].ElementId;
                Dictionary<DateTime, List<ChartPointData>> histGroup  = null;

                if(historyDataByGroup.TryGetValue (elementId, out histGroup))
                {
                    List<ChartPointData> groupHistory = null;
                    // Holds the value carried from period to period for one channel. Its NaN start
                    // makes the first period open with a value that the '> 0' test counts as off.
                    double bndPoint = Double.NaN;

                    foreach(DateTime periodKey in histGroup.Keys)
                    {
                        if(histGroup.TryGetValue (periodKey, out groupHistory))
                        {
                            // Add boundary value to the beginning of the period
                            groupHistory.Insert (0, new ChartPointData(periodKey, bndPoint));

                            // After the insert, the last item holds the period-end state: either
                            // the final real point or the carried value for a period with no
                            // points.
                            foreach(ChartPointData item in groupHistory)
                                bndPoint = item.Value;

                            // The closing point at the period's last time repeats that state. Each
                            // list now holds at least two points covering the full period, and an
                            // empty period keeps the previous state throughout.
                            var periodLastTimePoint = GetPeriodLastTime(periodKey, reportTimeResolution, reportDef.CustomTimeResolution);
                            // Add boundary value of same type to the end of the period
                            groupHistory.Add (new ChartPointData (periodLastTimePoint,bndPoint));
                        }
                    }
                }
            }

            // Converts each padded period list into table rows for elements that have an element
            // row.
            foreach (int channelId in cs.HistoryData.Keys)
            {
                int elementId = cs.Channels[channelId].ElementId;
                Dictionary<DateTime, List<ChartPointData>> histGroup  = null;

                if(historyDataByGroup.TryGetValue (elementId, out histGroup))
                {
                    List<ChartPointData> groupHistory = null;
                    DateTime lastTime = DateTime.MinValue;
                    LogicFlagData.ElementRow er = dsLogicFlag.Element.FindById(elementId);
                    if(er != null)
                    {
                        foreach (DateTime periodKey in histGroup.Keys)
                        {
                            if(histGroup.TryGetValue (periodKey, out groupHistory))
                            {
                                if(groupHistory.Count > 0)
                                {
                                    // The first point is the opening boundary at the period key;
                                    // the skip for empty lists never triggers after padding.
                                    lastTime = groupHistory [0].Time;
                                }
                                else
                                    continue;

                                double lastValue = groupHistory [0].Value;

                                int totalOnTime = 0;
                                int numberOfOns = 0;

                                bool isOn = lastValue > 0;
                                string periodTimeStr = String.Empty;

                                // Whole seconds between the opening and closing boundaries,
                                // reported as the period length in the summary row.
                                int originalLength = (int)(groupHistory[groupHistory.Count - 1].Time - groupHistory[0].Time).TotalSeconds;
                                int detailsCount = 0;

                                // Each step credits the time since the previous point to the
                                // previous state. Example: 08:00 on, 08:05 off, 08:20 on, closing
                                // boundary at 08:30 on, with the period opening on. Step one adds
                                // 300 s of on time; step two adds nothing and counts one switch
                                // on; step three adds 600 s. Total: 900 s on, one switch.
                                for (int i = 1; i < groupHistory.Count; i++)
                                {
                                    DateTime curTime = groupHistory[i].Time;
                                    // Clamping to the previous time keeps every span zero or more.
                                    if (curTime < lastTime)
                                        curTime = lastTime;

                                    // Rounded up, so a 0.4 s gap counts as 1 s.
                                    int timeSpan = (int)Math.Ceiling((curTime - lastTime).TotalSeconds);

                                    // Only values above zero are on; zero, negatives and NaN are
                                    // off.
                                    bool curIsOn = groupHistory[i].Value > 0;

                                    if (isOn) //if it was on after last iteration
                                    {
                                        totalOnTime += timeSpan;
                                    }
                                    if (curIsOn && !isOn)
                                    {
                                        numberOfOns++;
                                    }

                                    lastTime = curTime;
                                    isOn = curIsOn;

                                    // Index 0 and the last index are the boundaries and never
                                    // yield detail rows. Each detail row's timeSpan is the length
                                    // of the state that just ended. The (bool) cast requires
                                    // ShowDetails to hold a value.
                                    if (i < groupHistory.Count - 1 && (bool)reportDef.ShowDetails)
                                    {
                                        periodTimeStr = groupHistory[i].Time.ToShortDateString() + " " + groupHistory[i].Time.ToShortTimeString();
                                        // A detail row is skipped if the table already has one for
                                        // this element, time and original-record flag.
                                        if (dsLogicFlag.Data.FindByElementIdTimeOriginalRecord (elementId, groupHistory[i].Time, true) == null)
                                        {
                                            dsLogicFlag.Data.AddDataRow (er, groupHistory[i].Time, curIsOn, string.Empty, timeSpan, string.Empty, 0, 0, true, periodTimeStr, periodKey.ToFileTime(), string.Empty);
				                            detailsCount ++;
                                        }
                                    }
                                }

                                // The summary row uses the period's last time, the state at the
                                // period end, the on-time and switch totals, and the display label
                                // for the period start.
                                DateTime periodStartTime = GetPeriodStartTime(periodKey, reportTimeResolution, reportDef.CustomTimeResolution);
                                DateTime periodEndtime = GetPeriodLastTime(periodStartTime, reportTimeResolution, reportDef.CustomTimeResolution);

                                periodTimeStr = GetDisplayTime(periodStartTime, reportTimeResolution, 0);
                                // Without details the twelve-argument AddDataRow is used; with
                                // details the ten-argument overload is used.
                                if (!(bool)reportDef.ShowDetails)
                                {
                                    dsLogicFlag.Data.AddDataRow(er, periodEndtime, isOn, string.Empty, originalLength, String.Empty, totalOnTime, numberOfOns, false, periodTimeStr, periodKey.ToFileTime (), String.Empty);
                                }
                                else
                                {
                                    if (detailsCount >= 0)
                                    {
                                        dsLogicFlag.Data.AddDataRow(er, periodEndtime, isOn, string.Empty, originalLength, totalOnTime, numberOfOns, false, periodTimeStr, periodKey.ToFileTime());
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Added rows are marked unchanged before the table is registered as LogicFlagData.
            dsLogicFlag.AcceptChanges();
            SetDataSource("LogicFlagData", dsLogicFlag.Data);
        }

        /// <summary>
        /// Fills report parameters, or returns with none when no settings exist. Dictionary.Add
        /// throws if a key is already there.
        /// </summary>
        public override async Task FillExtraParameters(Dictionary<string, object> parameters)
        {
            if (reportDef == null)
                return;

            parameters.Add ("OnValue", SytarexDictionary.On);
            parameters.Add ("OffValue", SytarexDictionary.Off);
            parameters.Add ("NoData", SytarexDictionary.Reports_NoDataInRange);
            parameters.Add("ShowNumberOns", reportDef.ShowNumberOns);
            parameters.Add("ShowOnTime", reportDef.ShowOnTime);
            parameters.Add ("ShowDetails", reportDef.ShowDetails);

            int reportGroup1 = 0;
            int reportGroup2 = 0;

            // Valve grouping sets ReportGroup1 to 1 when a time resolution is chosen and
            // ReportGroup2 to 2 when details are shown. Any other grouping uses 2 and 1 instead.
            // No time resolution leaves ReportGroup1 at 0, and no details leaves ReportGroup2 at
            // 0.
            if (reportDef.ReportGrouping == (int)LogicFlagReportGrouping.Valve)
            {
                if (reportDef.TimeResolution == (int)ReportTimeReolution.None)
                    reportGroup1 = 0;
                else
                    reportGroup1 = 1;

                if ((bool)reportDef.ShowDetails)
                    reportGroup2 = 2;
                else
                    reportGroup2 = 0;
            }
            else
            {
                if (reportDef.TimeResolution == (int)ReportTimeReolution.None)
                    reportGroup1 = 0;
                else
                    reportGroup1 = 2;

                if ((bool)reportDef.ShowDetails)
                    reportGroup2 = 1;
                else
                    reportGroup2 = 0;
            }

            parameters.Add ("ReportGroup1", reportGroup1);
            parameters.Add ("ReportGroup2", reportGroup2);

            parameters.Add("TotalText", SytarexDictionary.Reports_Total);
        }
    }
}
