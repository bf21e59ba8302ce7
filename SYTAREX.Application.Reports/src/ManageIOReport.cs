/*
 * Builds on/off duration reports for internal flags and for digital outputs from recorded history.
 * Each report object holds a definition, either parsed from XML or passed in. Its RunReport
 * fetches history for the chosen elements through ChartSAL, converts the times to local and sorts
 * them, and splits each element's points into consecutive time periods. It then pads every period
 * with a start point and an end point, and walks the points to sum on-time and count off-to-on
 * switches. The results go into a typed data table that is handed to SetDataSource.
 * FillExtraParameters supplies localized labels, display flags and two grouping numbers that
 * depend on the grouping, the time resolution and the details flag. The two classes follow the
 * same steps and differ mainly in the element type requested, the lookup list read and the data
 * set filled.
 */
using SYTAREX.Application.Reports.Reports;
using SYTAREX.Application.Reports.Reports.InputsOutputs.AnalogOutputReport;
using SYTAREX.Application.Reports.Reports.InputsOutputs.DigitalInputReport;
using SYTAREX.Application.Reports.Reports.InputsOutputs.DigitalOutputReport;
using SYTAREX.Application.Reports.Reports.InputsOutputs.InternalFlagReport;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Interfaces.ReportDef;
using SYTAREX.Service.Interfaces.ReportDef.ChartReport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;



namespace SYTAREX.Application.Reports
{
    /// <summary>
    /// Report over internal flags: elements are requested as IccEntityType.DummyFlag chart
    /// elements, and the rows are written to an InternalFlagData set that is registered under
    /// "InternalFlagData".
    /// </summary>
    public class ManageInternalFlagReport : ManageReport
    {
         /// <summary>
         /// Settings read by RunReport and FillExtraParameters: element ids, time resolution and
         /// custom resolution, grouping, and the details, on-time and number-of-ons flags.
         /// </summary>
         InternalFlagReportDef reportDef;
        Dictionary<int, EventType> eventTypes { get; set; }

        /// <summary>
        /// Takes the name and description from the stored definition and parses its Definition XML
        /// into the report settings.
        /// </summary>
        public ManageInternalFlagReport(SYTAREX.Domain.ReportDefinition rd)
            : base(rd.Name, "InputsOutputs.InternalFlagReport.InternalFlagReport", rd.Description)
        {
            InternalFlagReportDef rdResult = GetReportDefinition(rd);
            reportDef = rdResult;
        }

        /// <summary>
        /// Uses a definition that is already built; the base gets an empty name and description.
        /// </summary>
        public ManageInternalFlagReport(InternalFlagReportDef rd)
            : base(string.Empty, "InputsOutputs.InternalFlagReport.InternalFlagReport", string.Empty)
        {
            reportDef = rd;
        }

        InternalFlagReportDef GetReportDefinition(SYTAREX.Domain.ReportDefinition rd)
        {
            return XmlHelper.DeserializeFromXML<InternalFlagReportDef>(rd.Definition);
        }

        /// <summary>
        /// Orders one channel's points by ascending time, in place. List.Sort is not stable, so
        /// points that share a timestamp may end up in either order.
        /// </summary>
        private static void SortHistory(List<ChartPointData> historyData)
        {
            // sort all data by time
            historyData.Sort(delegate (ChartPointData a1, ChartPointData a2)
            {
                return a1.Time.CompareTo(a2.Time);
            });
        }

        /// <summary>
        /// The steps must run in this order. Times must be local and sorted before bucketing, and
        /// every period key must exist before points are placed. The padding pass must finish
        /// before the totals pass, which expects each list to begin at the period start and end at
        /// the period end.
        /// </summary>
        public override async Task RunReport(CancellationToken cts)
        {

            StoreCurrentLang();
            ReportName = SytarexDictionary.Reports_InternalFlagReport;

            await PrepareReport(reportDef);
            List<ChartElement> reqList = new List<ChartElement>();
            // With a null or empty element list the method returns here, before any history is
            // fetched, so no data source is set.
            if (reportDef.Elements == null || reportDef.Elements.Count == 0)
                return;

            foreach (int channelId in reportDef.Elements)
            {
                // One history request per element id, always for property 0.
                reqList.Add(new ChartElement { ElementId = channelId, ElementType = IccEntityType.DummyFlag, Property = 0 });
            }

            // The range is sent in UTC. The returned times are converted back below so they line
            // up with period boundaries, which are computed in local time.
            var chartSAL = new ChartSAL { ForceServer = true, CT = cts };
            await chartSAL.GetChartData(Utilities.GetUTC(FirstTime), Utilities.GetUTC(LastTime), reqList);

            RestoreCurrentLang();

            // HistoryData is keyed by channel id. Each list is rewritten in place with local times
            // and then sorted, because the later passes read points in time order.
            foreach (int channelId in chartSAL.HistoryData.Keys)
            {
                List<ChartPointData> hd = chartSAL.HistoryData[channelId];

                for (int i = 0; i < hd.Count; i++)
                {
                    hd[i] = new ChartPointData(Utilities.FromUTC(hd[i].Time), hd[i].Value);
                }

                SortHistory(hd);
            }

            var eventTypeMapping = new Dictionary<int, LookupData>();
            foreach (LookupData lu in (chartSAL.InternalFlags))
            {
                eventTypeMapping.Add(lu.Id, lu);
            }

            // One Element row for each flag returned by the lookup. The totals pass skips any
            // element that has no row here.
            var ifData = new InternalFlagData();
            foreach (LookupData lu in chartSAL.InternalFlags)
            {
                ifData.Element.AddElementRow(lu.Id, lu.Name, lu.Description);
            }
            var tframe = reportDef;
            // TimeResolution is stored as an int and cast to the enum that the period helpers
            // take.
            var timeResolution = (ReportTimeReolution)(tframe.TimeResolution);

            DateTime firstTimePeriod = FirstTime;
            DateTime lastTimePeriod = LastTime;
            int currentPeriodDelta;
            TimeDeltaType timePeriodType;

            // Out parameters replace the seeded values: the aligned start and end of the report
            // range, and the step between periods as an amount plus its unit.
            GetReportPeriodTime(FirstTime, LastTime, timeResolution, tframe.CustomTimeResolution, out firstTimePeriod, out lastTimePeriod, out currentPeriodDelta, out timePeriodType);


            // Keyed by element id, then by period start; each entry holds the points that fall in
            // that period.
            Dictionary<int, Dictionary<DateTime, List<ChartPointData>>> dataMapping = new Dictionary<int, Dictionary<DateTime, List<ChartPointData>>>();
            foreach (int id in reportDef.Elements)
            {
                dataMapping.Add(id, new Dictionary<DateTime, List<ChartPointData>>());
                DateTime lastTime = firstTimePeriod;

                // Keys are generated by stepping from firstTimePeriod while below lastTimePeriod.
                // For example, a start of 00:00, an end of 03:00 and a step of 3600 seconds give
                // keys 00:00, 01:00 and 02:00. The loop ends only if the step is positive and the
                // unit is one of the four cases in the switch.
                while (lastTime < lastTimePeriod)
                {
                    dataMapping[id].Add(lastTime, new List<ChartPointData>());
                    switch (timePeriodType)
                    {

                        case TimeDeltaType.Seconds:
                            lastTime = lastTime.AddSeconds(currentPeriodDelta);
                            break;
                        case TimeDeltaType.Day:
                            lastTime = lastTime.AddDays(currentPeriodDelta);
                            break;
                        case TimeDeltaType.Month:
                            lastTime = lastTime.AddMonths(currentPeriodDelta);
                            break;
                        case TimeDeltaType.Year:
                            lastTime = lastTime.AddYears(currentPeriodDelta);
                            break;
                    }
                }

            }

            // Places each point in the period it starts in. A point is dropped if its computed
            // period start is not exactly a generated key. It is also dropped if it is later than
            // LastTime, even when its period exists, since the last period may run past the report
            // end.
            foreach (int channelId in chartSAL.HistoryData.Keys)
            {
                // Channels maps the channel id back to the element id, which is what dataMapping
                // is keyed by.
                int id = chartSAL.Channels[channelId].ElementId;

                Dictionary<DateTime, List<ChartPointData>> analogMap = null;
                if ((dataMapping.TryGetValue(id, out analogMap)))
                {
                    List<ChartPointData> cpd = null;
                    foreach (ChartPointData cpdi in chartSAL.HistoryData[channelId])
                    {
                        DateTime dt = GetPeriodStartTime(cpdi.Time, timeResolution, reportDef.CustomTimeResolution);
                        if (analogMap.TryGetValue(dt, out cpd))
                        {
                            if (cpdi.Time <= LastTime) // handle the case where the time is past the last report time
                                cpd.Add(cpdi);
                        }
                    }
                }
            }



            // Pads every period so it spans its whole length. A leading point at the period start
            // carries the value left from the period visited before, and a trailing point at the
            // period end repeats the last value in the period.
            foreach (int channelId in chartSAL.HistoryData.Keys)
            {
                int id = chartSAL.Channels[channelId].ElementId;


                Dictionary<DateTime, List<ChartPointData>> analogMap = null;
                if ((dataMapping.TryGetValue(id, out analogMap)))
                {
                    List<ChartPointData> cpd = null;
                    DateTime previousTime = System.DateTime.MinValue;
                    // NaN in the first period stands for an unknown state. NaN > 0 is false, so
                    // the totals pass treats it as off.
                    double currentValue = double.NaN;

                    // currentValue carries across periods in the order the keys are visited.
                    foreach (DateTime dt in analogMap.Keys)
                    {
                        if (analogMap.TryGetValue(dt, out cpd)) // for each one of them build the data points
                        {
                            cpd.Insert(0, new ChartPointData(dt, currentValue)); // if there are no previous time add a datapoint from the beginning, it will get the actual value because we want to know the actual value for this period
                            // After this loop currentValue is the period's last sample, or the
                            // carried value unchanged if the period had no samples.
                            foreach (ChartPointData p in cpd)
                            {
                                currentValue = p.Value;
                            }
                            // The trailing point lets the final state count up to the boundary.
                            // Each list now holds at least two points.
                            DateTime endTime = GetPeriodLastTime(dt, timeResolution, reportDef.CustomTimeResolution);
                            cpd.Add(new ChartPointData(endTime, currentValue));
                        }
                    }
                }
            }



            // Totals pass. For each period it walks consecutive points, adds each gap to on-time
            // when the state before the gap was on, and counts a switch on each off-to-on change.
            // Example: (10:00, 0), (10:15, 1), (10:40, 0), (end, 0) give 1500 on-seconds (10:15 to
            // 10:40) and one switch.
            foreach (int channelId in chartSAL.HistoryData.Keys)
            {
                int id = chartSAL.Channels[channelId].ElementId;

                Dictionary<DateTime, List<ChartPointData>> analogMap = null;
                if ((dataMapping.TryGetValue(id, out analogMap)))
                {
                    List<ChartPointData> cpd = null;
                    DateTime previousTime = System.DateTime.MinValue;

                    InternalFlagData.ElementRow matchElement = ifData.Element.FindById(id);
                    // Elements without an Element row, because they were absent from the flag
                    // lookup, produce no rows at all.
                    if (matchElement != null)
                    {
                        foreach (DateTime dt in analogMap.Keys)
                        {
                            if (analogMap.TryGetValue(dt, out cpd)) // for each one of them build the data points
                            {
                                if (cpd.Count > 0)
                                {
                                    // The starting state comes from the leading padded point. A
                                    // flag that is already on when the period begins adds on-time,
                                    // but it adds no switch.
                                    previousTime = cpd[0].Time;
                                    double currentValue = cpd[0].Value;
                                    int totalSeconds = 0;
                                    int totalOnSeconds = 0;
                                    int totalnumberOns = 0;
                                    int totalOfOns = 0;
                                    bool value = currentValue > 0;
                                    string valueStr = string.Empty;
                                    DateTime lastTime = cpd[cpd.Count - 1].Time;
                                    // The span between the first and last points, truncated to
                                    // whole seconds.
                                    int periodTotalSeconds = (int)(lastTime - cpd[0].Time).TotalSeconds;
                                    int rowCount = 0;

                                    string strOld = string.Format("{0} {1} - {2} {3}", cpd[0].Time.ToShortDateString(), cpd[0].Time.ToShortTimeString(), cpd[cpd.Count - 1].Time.ToShortDateString(), cpd[cpd.Count - 1].Time.ToShortTimeString());
                                    for (int i = 1; i < cpd.Count; i++) // main calc.
                                    {
                                        DateTime time = cpd[i].Time;
                                        // Time is held from stepping backwards, so the gap added
                                        // below is never negative.
                                        if (time < previousTime)
                                        {
                                            time = previousTime;
                                        }

                                        // The gap is rounded up, so 0.2 seconds counts as 1
                                        // second.
                                        int secondsItemAdd = (int)Math.Ceiling((time - previousTime).TotalSeconds);
                                        bool itemValue = cpd[i].Value > 0;
                                        // On-time is credited to the state that held during the
                                        // gap, which is the state of the previous point, not the
                                        // new one.
                                        if (value == true)
                                        {
                                            totalSeconds += secondsItemAdd;
                                            totalOnSeconds += secondsItemAdd;
                                        }
                                        if (itemValue == true && value == false)
                                        {
                                            totalnumberOns += 1;
                                            totalOfOns += 1;
                                        }
                                        double storedValue = cpd[i].Value;
                                        previousTime = time;
                                        value = itemValue;

                                        // With details on, every point except the trailing padded
                                        // one gets its own row with its time, new state and
                                        // seconds since the previous point, flagged true. A point
                                        // whose element and time already have a row flagged true
                                        // is skipped, so duplicate timestamps give one detail row.
                                        if (i < cpd.Count - 1 && (bool)reportDef.ShowDetails == true)
                                        {
                                            valueStr = cpd[i].Time.ToShortDateString() + " " + cpd[i].Time.ToShortTimeString();
                                            if (ifData.Data.FindByElementIdTimeOriginalRecord(id, cpd[i].Time, true) == null)
                                            {
                                                ifData.Data.AddDataRow(matchElement, cpd[i].Time, itemValue, string.Empty, secondsItemAdd, string.Empty, 0, 0, true, valueStr, dt.ToFileTime(), string.Empty);
                                                totalSeconds = 0;
                                                totalnumberOns = 0;
                                                rowCount++;
                                            }
                                        }
                                    }

                                    // The period is derived again from its key. The summary row is
                                    // stamped with the period end and labelled with the display
                                    // text of the period start.
                                    DateTime periodStartTime = GetPeriodStartTime(dt, timeResolution, reportDef.CustomTimeResolution);
                                    DateTime periodEndTime = GetPeriodLastTime(periodStartTime, timeResolution, reportDef.CustomTimeResolution);
                                    valueStr = GetDisplayTime(periodStartTime, (ReportTimeReolution)(tframe.TimeResolution));

                                    // Each period gets one summary row flagged false. It holds the
                                    // final state, the period seconds, the on-seconds and the
                                    // switch count. The shorter AddDataRow overload is used when
                                    // details are on. dt.ToFileTime() is the same value on a
                                    // period's detail rows and its summary row.
                                    if ((bool)reportDef.ShowDetails == false)
                                    {
                                        ifData.Data.AddDataRow(matchElement, periodEndTime, value, string.Empty, periodTotalSeconds, string.Empty, totalOnSeconds, totalOfOns, false, valueStr, dt.ToFileTime(), string.Empty);
                                    }
                                    else
                                    {
                                        if (rowCount >= 0)
                                        {
                                            ifData.Data.AddDataRow(matchElement, periodEndTime, value, string.Empty, periodTotalSeconds, totalOnSeconds, totalOfOns, false, valueStr, dt.ToFileTime());
                                        }
                                    }


                                }




                            }
                        }
                    }
                }
            }



            // Commits the added rows so they stop counting as pending additions before the table
            // is handed to the report.
            ifData.AcceptChanges();
            SetDataSource("InternalFlagData", ifData.Data);
        }

        /// <summary>
        /// Adds the report parameters, or nothing when there is no definition. Dictionary.Add
        /// throws on a key that is already present, so none of these keys may be in the dictionary
        /// beforehand.
        /// </summary>
        public override async Task FillExtraParameters(Dictionary<string, object> parameters)
        {
            if (reportDef == null)
                return;
            parameters.Add("OnValue", SytarexDictionary.On);
            parameters.Add("OffValue", SytarexDictionary.Off);
            parameters.Add("NoData", SytarexDictionary.Reports_NoDataInRange);
            parameters.Add("ShowNumberOns", reportDef.ShowNumberOns);
            parameters.Add("ShowOnTime", reportDef.ShowOnTime);
            parameters.Add("ShowDetails", reportDef.ShowDetails);

            int reportGroup1 = 0;
            int reportGroup2 = 0;

            // ReportGroup1 is 0 with no time resolution, and ReportGroup2 is 0 without details.
            // Otherwise they take 1 and 2 depending on grouping. Valve grouping gives periods 1
            // and details 2; any other grouping gives periods 2 and details 1.
            if (reportDef.ReportGrouping == (int)InternalFlagReportGrouping.Valve)
            {
                if (reportDef.TimeResolution == (int)ReportTimeReolution.None)
                {
                    reportGroup1 = 0;
                }
                else
                {
                    reportGroup1 = 1;
                }

                if ((bool)reportDef.ShowDetails == true)
                {
                    reportGroup2 = 2;
                }
                else
                {
                    reportGroup2 = 0;
                }
            }
            else
            {
                if (reportDef.TimeResolution == (int)ReportTimeReolution.None)
                {
                    reportGroup1 = 0;
                }
                else
                {
                    reportGroup1 = 2;
                }

                if ((bool)reportDef.ShowDetails == true)
                {
                    reportGroup2 = 1;
                }
                else
                {
                    reportGroup2 = 0;
                }
            }

            parameters.Add("ReportGroup1", reportGroup1);
            parameters.Add("ReportGroup2", reportGroup2);



            parameters.Add("TotalText", SytarexDictionary.Reports_Total);
        }
    }

    /// <summary>
    /// Same pipeline as the internal flag report, for elements requested as
    /// IccEntityType.DigitalOutput. Element rows come from the digital output lookup, and the rows
    /// are stored in a DigitalOutputData set registered under "DigitalOutputData".
    /// </summary>
    public class ManageDigitalOutputReport : ManageReport
    {
        /// <summary>
        /// Output ids, time resolution, grouping and display flags read by both report methods.
        /// </summary>
        DigitalOutputReportDef reportDef;
        Dictionary<int, EventType> eventTypes { get; set; }

        /// <summary>
        /// Name and description come from the stored definition, and its XML is parsed into the
        /// settings.
        /// </summary>
        public ManageDigitalOutputReport(SYTAREX.Domain.ReportDefinition rd)
            : base(rd.Name, "InputsOutputs.DigitalOutputReport.DigitalOutputReport", rd.Description)
        {
            DigitalOutputReportDef rdResult = GetReportDefinition(rd);
            reportDef = rdResult;
        }

        /// <summary>
        /// Takes a built definition; the base gets an empty name and description.
        /// </summary>
        public ManageDigitalOutputReport(DigitalOutputReportDef rd)
            : base(string.Empty, "InputsOutputs.DigitalOutputReport.DigitalOutputReport", string.Empty)
        {
            reportDef = rd;
        }

        DigitalOutputReportDef GetReportDefinition(SYTAREX.Domain.ReportDefinition rd)
        {
            return XmlHelper.DeserializeFromXML<DigitalOutputReportDef>(rd.Definition);
        }

        /// <summary>
        /// Ascending time order, in place. Points with equal times may come out in either order,
        /// because List.Sort is not stable.
        /// </summary>
        private static void SortHistory(List<ChartPointData> historyData)
        {
            // sort all data by time
            historyData.Sort(delegate (ChartPointData a1, ChartPointData a2)
            {
                return a1.Time.CompareTo(a2.Time);
            });
        }

        /// <summary>
        /// Runs fetch, local-time conversion and sorting, period bucketing, padding and then
        /// totals. Each pass relies on the one before it.
        /// </summary>
        public override async Task RunReport(CancellationToken cts)
        {

            StoreCurrentLang();
            ReportName = SytarexDictionary.Reports_DigitalOutputReport;

            await PrepareReport(this.reportDef);

            List<ChartElement> reqList = new List<ChartElement>();
            // Returns before fetching anything when no outputs are selected, leaving no data
            // source set.
            if (this.reportDef.Elements == null || this.reportDef.Elements.Count == 0)
                return;

            foreach (int channelId in this.reportDef.Elements)
            {
                reqList.Add(new ChartElement { ElementId = channelId, ElementType = IccEntityType.DigitalOutput, Property = 0 });
            }

            // The query range goes out in UTC; the results are converted back to local time below.
            var chartSAL = new ChartSAL { ForceServer = true, CT = cts };
            await chartSAL.GetChartData(Utilities.GetUTC(FirstTime), Utilities.GetUTC(LastTime), reqList);

            RestoreCurrentLang();

            // Local times and time order are needed before points can be compared with period
            // starts.
            foreach (int channelId in chartSAL.HistoryData.Keys)
            {
                List<ChartPointData> hd = chartSAL.HistoryData[channelId];

                for (int i = 0; i < hd.Count; i++)
                {
                    hd[i] = new ChartPointData(Utilities.FromUTC(hd[i].Time), hd[i].Value);
                }

                SortHistory(hd);
            }

            var digitalOutMapping = new Dictionary<int, DigitalOutputLookupData>();
            foreach (DigitalOutputLookupData lu in (chartSAL.DigitalOutputs))
            {
                digitalOutMapping.Add(lu.Id, lu);
            }

            // Outputs missing from this lookup get no Element row, and so no report rows.
            var digitalOutData = new DigitalOutputData();
            foreach (DigitalOutputLookupData lu in chartSAL.DigitalOutputs)
            {
                digitalOutData.Element.AddElementRow(lu.Id, lu.Name, lu.Description);
            }
            var tframe = this.reportDef;
            var timeResolution = (ReportTimeReolution)(tframe.TimeResolution);

            DateTime firstTimePeriod = FirstTime;
            DateTime lastTimePeriod = LastTime;
            int currentPeriodDelta;
            TimeDeltaType timePeriodType;
            // Overwrites both period bounds and supplies the step amount and unit used below.
            GetReportPeriodTime(FirstTime, LastTime, timeResolution, tframe.CustomTimeResolution, out firstTimePeriod, out lastTimePeriod, out currentPeriodDelta, out timePeriodType);

            Dictionary<int, Dictionary<DateTime, List<ChartPointData>>> dataMapping = new Dictionary<int, Dictionary<DateTime, List<ChartPointData>>>();
            foreach (int id in this.reportDef.Elements)
            {
                dataMapping.Add(id, new Dictionary<DateTime, List<ChartPointData>>());
                DateTime lastTime = firstTimePeriod;

                // Stops only with a positive step and one of the four units handled. For example,
                // day unit with step 1 from the 1st to the 4th gives keys for the 1st, 2nd and
                // 3rd.
                while (lastTime < lastTimePeriod)
                {
                    dataMapping[id].Add(lastTime, new List<ChartPointData>());
                    switch (timePeriodType)
                    {

                        case TimeDeltaType.Seconds:
                            lastTime = lastTime.AddSeconds(currentPeriodDelta);
                            break;
                        case TimeDeltaType.Day:
                            lastTime = lastTime.AddDays(currentPeriodDelta);
                            break;
                        case TimeDeltaType.Month:
                            lastTime = lastTime.AddMonths(currentPeriodDelta);
                            break;
                        case TimeDeltaType.Year:
                            lastTime = lastTime.AddYears(currentPeriodDelta);
                            break;
                    }
                }

            }

            var cropTypeSAL = new CropTypeSAL { ForceServer = true, CT = cts };
            var cropTypeList = await cropTypeSAL.GetLookup();
            var teamMemberData = new Dictionary<int, string>();
            foreach (LookupData a in cropTypeList)
            {
                if (!teamMemberData.ContainsKey(a.Id))
                {
                    teamMemberData.Add(a.Id, a.Name);
                }
            }

            // A point is kept only when its period start is a generated key and its time is not
            // past LastTime.
            foreach (int channelId in chartSAL.HistoryData.Keys)
            {
                // History keys are channel ids; the bucket map is keyed by element id.
                int id = chartSAL.Channels[channelId].ElementId;

                Dictionary<DateTime, List<ChartPointData>> analogMap = null;
                if ((dataMapping.TryGetValue(id, out analogMap)))
                {
                    List<ChartPointData> cpd = null;
                    foreach (ChartPointData cpdi in chartSAL.HistoryData[channelId])
                    {
                        DateTime dt = GetPeriodStartTime(cpdi.Time, timeResolution, this.reportDef.CustomTimeResolution);
                        if (analogMap.TryGetValue(dt, out cpd))
                        {
                            if (cpdi.Time <= LastTime) // handle the case where the time is past the last report time
                                cpd.Add(cpdi);
                        }
                    }
                }
            }



            // Adds a start point that holds the value carried from the previous period, and an end
            // point that holds the period's last value. This lets the totals cover the whole
            // period.
            foreach (int channelId in chartSAL.HistoryData.Keys)
            {
                int id = chartSAL.Channels[channelId].ElementId;

                Dictionary<DateTime, List<ChartPointData>> analogMap = null;
                if ((dataMapping.TryGetValue(id, out analogMap)))
                {
                    List<ChartPointData> cpd = null;
                    DateTime previousTime = System.DateTime.MinValue;
                    // No earlier period exists yet, so the first leading point is NaN, which
                    // counts as off.
                    double currentValue = double.NaN;

                    foreach (DateTime dt in analogMap.Keys)
                    {
                        if (analogMap.TryGetValue(dt, out cpd)) // for each one of them build the data points
                        {
                            cpd.Insert(0, new ChartPointData(dt, currentValue)); // if there are no previous time add a datapoint from the beginning, it will get the actual value because we want to know the actual value for this period
                            // Leaves currentValue at the last value in this period, ready for the
                            // next period's leading point.
                            foreach (ChartPointData p in cpd)
                            {
                                currentValue = p.Value;
                            }
                            // Each list now runs from the period start to GetPeriodLastTime of
                            // that start.
                            DateTime endTime = GetPeriodLastTime(dt, timeResolution, this.reportDef.CustomTimeResolution);
                            cpd.Add(new ChartPointData(endTime, currentValue));
                        }
                    }
                }
            }

            // On-seconds and off-to-on switches per period. Example: (08:00, 1), (08:20, 0),
            // (08:50, 1), end (09:00, 1) give 1200 + 600 = 1800 on-seconds and one switch. The
            // output that was already on at 08:00 is not counted as a switch.
            foreach (int channelId in chartSAL.HistoryData.Keys)
            {
                int id = chartSAL.Channels[channelId].ElementId;

                Dictionary<DateTime, List<ChartPointData>> analogMap = null;
                if ((dataMapping.TryGetValue(id, out analogMap)))
                {
                    List<ChartPointData> cpd = null;
                    DateTime previousTime = System.DateTime.MinValue;

                    DigitalOutputData.ElementRow matchElement = digitalOutData.Element.FindById(id);
                    // Outputs with no Element row are skipped.
                    if (matchElement != null)
                    {
                        foreach (DateTime dt in analogMap.Keys)
                        {
                            if (analogMap.TryGetValue(dt, out cpd)) // for each one of them build the data points
                            {
                                if (cpd.Count > 0)
                                {
                                    // The state at the period start is the carried value in the
                                    // leading padded point.
                                    previousTime = cpd[0].Time;
                                    double currentValue = cpd[0].Value;
                                    int totalSeconds = 0;
                                    int totalOnSeconds = 0;
                                    int totalnumberOns = 0;
                                    int totalOfOns = 0;
                                    bool value = currentValue > 0;
                                    string valueStr = string.Empty;
                                    DateTime lastTime = cpd[cpd.Count - 1].Time;
                                    // Whole seconds between the padded start and end points.
                                    int periodTotalSeconds = (int)(lastTime - cpd[0].Time).TotalSeconds;
                                    int rowCount = 0;

                                    string strOld = string.Format("{0} {1} - {2} {3}", cpd[0].Time.ToShortDateString(), cpd[0].Time.ToShortTimeString(), cpd[cpd.Count - 1].Time.ToShortDateString(), cpd[cpd.Count - 1].Time.ToShortTimeString());
                                    for (int i = 1; i < cpd.Count; i++) // main calc.
                                    {
                                        DateTime time = cpd[i].Time;
                                        // An out-of-order time is clamped to the previous one,
                                        // which gives a zero gap.
                                        if (time < previousTime)
                                        {
                                            time = previousTime;
                                        }
                                        // Rounded up to whole seconds: 1.5 seconds adds 2.
                                        int secondsItemAdd = (int)Math.Ceiling((time - previousTime).TotalSeconds);
                                        bool itemValue = cpd[i].Value > 0;
                                        if (value == true)
                                        {
                                            totalSeconds += secondsItemAdd;
                                            totalOnSeconds += secondsItemAdd;
                                        }
                                        if (itemValue == true && value == false)
                                        {
                                            totalnumberOns += 1;
                                            totalOfOns += 1;
                                        }
                                        double storedValue = cpd[i].Value;
                                        previousTime = time;
                                        value = itemValue;

                                        // Detail rows, flagged true, are written for every real or
                                        // leading-derived point except the last padded one. A row
                                        // with the same element, time and flag is never added
                                        // twice.
                                        if (i < cpd.Count - 1 && (bool)reportDef.ShowDetails == true)
                                        {
                                            valueStr = cpd[i].Time.ToShortDateString() + " " + cpd[i].Time.ToShortTimeString();
                                            if (digitalOutData.Data.FindByElementIdTimeOriginalRecord(id, cpd[i].Time, true) == null)
                                            {
                                                digitalOutData.Data.AddDataRow(matchElement, cpd[i].Time, itemValue, string.Empty, secondsItemAdd, string.Empty, 0, 0, true, valueStr, dt.ToFileTime(), string.Empty);
                                                totalSeconds = 0;
                                                totalnumberOns = 0;
                                                rowCount++;
                                            }
                                        }

                                    }

                                    // Summary label and timestamp come from the period start and
                                    // period end.
                                    DateTime periodStartTime = GetPeriodStartTime(dt, timeResolution, this.reportDef.CustomTimeResolution);
                                    DateTime periodEndTime = GetPeriodLastTime(periodStartTime, timeResolution, this.reportDef.CustomTimeResolution);
                                    valueStr = GetDisplayTime(periodStartTime, (ReportTimeReolution)(reportDef.TimeResolution));

                                    // Summary row flagged false, with the final state, the period
                                    // length, the on-seconds and the switch count. The detailed
                                    // variant uses the shorter overload.
                                    if ((bool)reportDef.ShowDetails == false)
                                    {
                                        digitalOutData.Data.AddDataRow(matchElement, periodEndTime, value, string.Empty, periodTotalSeconds, string.Empty, totalOnSeconds, totalOfOns, false, valueStr, dt.ToFileTime(), string.Empty);
                                    }
                                    else
                                    {
                                        if (rowCount >= 0)
                                        {
                                            digitalOutData.Data.AddDataRow(matchElement, periodEndTime, value, string.Empty, periodTotalSeconds, totalOnSeconds, totalOfOns, false, valueStr, dt.ToFileTime());
                                        }
                                    }


                                }
                            }
                        }
                    }
                }
            }

            // Commits the new rows before the table becomes the report's data source.
            digitalOutData.AcceptChanges();
            SetDataSource("DigitalOutputData", digitalOutData.Data);
        }

        /// <summary>
        /// Skipped entirely when there is no definition. Each key is added with Dictionary.Add,
        /// which throws if the key is already present.
        /// </summary>
        public override async Task FillExtraParameters(Dictionary<string, object> parameters)
        {
            if (reportDef == null)
                return;
            parameters.Add("OnValue", SytarexDictionary.On);
            parameters.Add("OffValue", SytarexDictionary.Off);
            parameters.Add("NoData", SytarexDictionary.Reports_NoDataInRange);
            parameters.Add("ShowNumberOns", reportDef.ShowNumberOns);
            parameters.Add("ShowOnTime", reportDef.ShowOnTime);
            parameters.Add("ShowDetails", reportDef.ShowDetails);

            int reportGroup1 = 0;
            int reportGroup2 = 0;

            // With valve grouping, periods map to group 1 and details to group 2. Any other
            // grouping swaps them. A group is 0 when there is no time resolution or no details.
            if (reportDef.ReportGrouping == (int)DigitalOutputReportGrouping.Valve)
            {
                if (reportDef.TimeResolution == (int)ReportTimeReolution.None)
                {
                    reportGroup1 = 0;
                }
                else
                {
                    reportGroup1 = 1;
                }

                if ((bool)reportDef.ShowDetails == true)
                {
                    reportGroup2 = 2;
                }
                else
                {
                    reportGroup2 = 0;
                }
            }
            else
            {
                if (reportDef.TimeResolution == (int)ReportTimeReolution.None)
                {
                    reportGroup1 = 0;
                }
                else
                {
                    reportGroup1 = 2;
                }

                if ((bool)reportDef.ShowDetails == true)
                {
                    reportGroup2 = 1;
                }
                else
                {
                    reportGroup2 = 0;
                }
            }

            parameters.Add("ReportGroup1", reportGroup1);
            parameters.Add("ReportGroup2", reportGroup2);



            parameters.Add("TotalText", SytarexDictionary.Reports_Total);
        }
    }
    
}
