/*
 * Builds a virtual analog input report from a stored definition. RunReport fetches history for
 * each configured element over the report window through ChartSAL, converts the times back from
 * UTC and sorts them. It then assigns the points to fixed periods built from the definition's time
 * resolution. Each period is padded so that a value holds as a step until the next sample, and
 * time-weighted areas over those steps become one summary row per period or one detail row per
 * sample in a VirtualAnalogInputData table, which is set as the data source. FillExtraParameters
 * supplies the display flags and grouping codes, and reads the same reportDef that a constructor
 * sets.
 */
using SYTAREX.Application.Reports;
using SYTAREX.Application.Reports.Reports.InputsOutputs.VirtualAnalogInputReport;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Interfaces.ReportDef;
using SYTAREX.Service.Interfaces.ReportDef.ChartReport;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SYTAREX.Application.Reports
{
    /// <summary>
    /// Both constructors pass the same report identifier string to ManageReport; they differ only
    /// in where the definition comes from.
    /// </summary>
    public class ManageVirtualAnalogInputReport : ManageReport
    {
        /// <summary>
        /// Drives every step: the element ids to fetch, the time resolution, the grouping and the
        /// Show flags. FillExtraParameters returns early when it is null.
        /// </summary>
        private Service.Interfaces.ReportDef.VirtualAnalogInputReportDef reportDef;

        public ManageVirtualAnalogInputReport(ReportDefinition rd) :
            base(
                rd.Name,
                "InputsOutputs.VirtualAnalogInputReport.VirtualAnalogInputReport",
                rd.Description)
        {
            // Name and description come from rd, while the report settings come only from its XML
            // Definition text.
            var reportDef = GetReportDefinition(rd);

            this.reportDef = reportDef;
        }

        /// <summary>
        /// Used when a definition object is already at hand; name and description start empty, and
        /// RunReport sets ReportName from the dictionary in either case.
        /// </summary>
        public ManageVirtualAnalogInputReport(Service.Interfaces.ReportDef.VirtualAnalogInputReportDef rd) :
            base(string.Empty, "InputsOutputs.VirtualAnalogInputReport.VirtualAnalogInputReport", "")
        {
            this.reportDef = rd;
        }

        /// <summary>
        /// Deserializes the definition's XML text into the typed report definition.
        /// </summary>
        private Service.Interfaces.ReportDef.VirtualAnalogInputReportDef GetReportDefinition(ReportDefinition rd)
        {
            return Common.XmlHelper.DeserializeFromXML<Service.Interfaces.ReportDef.VirtualAnalogInputReportDef>(rd.Definition);
        }

        /// <summary>
        /// Sorts in place by ascending Time. List.Sort is not stable, so points sharing a timestamp
        /// may swap order, and the carry-forward of each period's last value depends on that order.
        /// </summary>
        private static void SortHistory(List<ChartPointData> historyData)
        {
            historyData.Sort(delegate (ChartPointData a1, ChartPointData a2)
            {
                return a1.Time.CompareTo(a2.Time);
            });
        }

        /// <summary>
        /// The steps depend on running in this order: fetch, time conversion and sort, element
        /// rows, period grid, bucketing, padding, then row building, each reading the collections
        /// filled by earlier ones.
        /// </summary>
        public override async Task RunReport(CancellationToken cts)
        {
            // The language is stored before the fetch and restored right after it, so the date
            // strings built later use the restored culture.
            StoreCurrentLang();

            this.ReportName = SytarexDictionary.Reports_VirtualAIReport;

            // Awaited before FirstTime and LastTime are read for the fetch window and the period
            // grid.
            await PrepareReport(this.reportDef);

            List<ChartElement> chartElements = new List<ChartElement>();
            // With no elements, nothing is fetched and no data source is set; the check comes
            // after PrepareReport, so that step still runs.
            if (this.reportDef.Elements == null || this.reportDef.Elements.Count == 0) return;
            foreach (int elementId in this.reportDef.Elements)
            {
                // One chart request per element id, each typed as a virtual analog input.
                chartElements.Add(new ChartElement() { ElementId = elementId, ElementType = IccEntityType.VirtualAI, Property = 0 });
            }

            // The window is sent in UTC. The results land in HistoryData, keyed by channel id, and
            // in Channels and VirtualAIs, which all later steps read.
            ChartSAL chartService = new ChartSAL();
            chartService.ForceServer = true;
            chartService.CT = cts;
            await chartService.GetChartData(
                SYTAREX.Common.Utilities.GetUTC(this.FirstTime),
                SYTAREX.Common.Utilities.GetUTC(this.LastTime),
                chartElements);

            this.RestoreCurrentLang();

            // Each point is replaced with its time converted back from UTC, because the period
            // grid below is built from the non-UTC FirstTime and LastTime.
            foreach (int channelId in chartService.HistoryData.Keys)
            {
                var queryResult = chartService.HistoryData[channelId];
                for (int i = 0; i < queryResult.Count; i++)
                {
                    queryResult[i] = new ChartPointData(SYTAREX.Common.Utilities.FromUTC(queryResult[i].Time), queryResult[i].Value);
                }

                // Sorting each channel keeps every period's points chronological once they are
                // bucketed, which the padding and area passes need.
                SortHistory(queryResult);
            }

            var virtualAIDictionary = new Dictionary<int, SensorLookupData>();

            foreach (SensorLookupData virtualAI in chartService.VirtualAIs)
            {
                virtualAIDictionary.Add(virtualAI.Id, virtualAI);
            }

            var report = new VirtualAnalogInputData();

            foreach (SensorLookupData element in chartService.VirtualAIs)
            {
                string abbreviation = string.Empty;
                // The abbreviation stays empty when the cache has no unit for this id; the unit id
                // itself is still stored on the row.
                Unit unit = CacheData.Cache.GetUnit(element.Unit);
                if (unit != null)
                {
                    abbreviation = unit.Abbreviation;
                }

                report.Element.AddElementRow(element.Id, element.Name, abbreviation, element.Description, element.Unit, element.DecimalPlaces);
            }

            var reportDefinition = this.reportDef;
            ReportTimeReolution reportRs = (ReportTimeReolution)reportDefinition.TimeResolution;
            int resolutionValue;
            DateTime reportStartTime = this.FirstTime;
            DateTime reportEndTime = this.LastTime;
            TimeDeltaType timeDelta = TimeDeltaType.Seconds;
            // Produces the start and end of the period grid, a step size and its unit through the
            // out parameters, overwriting the initial values assigned above.
            this.GetReportPeriodTime(FirstTime, LastTime, reportRs, reportDefinition.CustomTimeResolution, out reportStartTime, out reportEndTime, out resolutionValue, out timeDelta);

            // For each configured element, creates an empty list for every period start from
            // reportStartTime up to, but not including, reportEndTime. For example, a start of
            // 00:00, an end of 03:00 and a 3600-second step give the keys 00:00, 01:00 and 02:00.
            // A repeated element id makes Add throw.
            var dataByPeriod = new Dictionary<int, Dictionary<DateTime, List<ChartPointData>>>();
            foreach (int valueId in this.reportDef.Elements)
            {
                dataByPeriod.Add(valueId, new Dictionary<DateTime, List<ChartPointData>>());
                var periodTime = reportStartTime;
                while (periodTime < reportEndTime)
                {
                    dataByPeriod[valueId].Add(periodTime, new List<ChartPointData>());

                    switch (timeDelta)
                    {
                        case TimeDeltaType.Seconds:
                            periodTime = periodTime.AddSeconds(resolutionValue);
                            break;
                        case TimeDeltaType.Day:
                            periodTime = periodTime.AddDays(resolutionValue);
                            break;
                        case TimeDeltaType.Month:
                            periodTime = periodTime.AddMonths(resolutionValue);
                            break;
                        case TimeDeltaType.Year:
                            periodTime = periodTime.AddYears(resolutionValue);
                            break;
                    }
                }
            }

            // Each sample goes to the period whose start GetPeriodStartTime computes for its time;
            // a sample whose computed start is not a grid key is dropped. Channels maps a channel
            // to its element, so channels of the same element fill the same lists.
            foreach (int channelId in chartService.HistoryData.Keys)
            {
                int virtualAIId = chartService.Channels[channelId].ElementId;
                Dictionary<DateTime, List<ChartPointData>> periodList = null;
                if (dataByPeriod.TryGetValue(virtualAIId, out periodList))
                {
                    List<ChartPointData> dataList = null;
                    foreach (ChartPointData dataItem in chartService.HistoryData[channelId])
                    {
                        DateTime periodStart = this.GetPeriodStartTime(dataItem.Time, reportRs, reportDef.CustomTimeResolution);
                        if (periodList.TryGetValue(periodStart, out dataList))
                        {
                            dataList.Add(dataItem);
                        }
                    }
                }
            }

            // Turns each period's samples into a step function. A point at the period start
            // carries the previous period's last value (NaN for the first period), then come the
            // samples, then a point at the period's last time holding the final value. Empty
            // periods get both points with the carried value. The carry relies on the periods
            // enumerating in the order they were added.
            foreach (int channelId in chartService.HistoryData.Keys)
            {
                int virtualAIId = chartService.Channels[channelId].ElementId;

                Dictionary<DateTime, List<ChartPointData>> periodList = null;
                if (dataByPeriod.TryGetValue(virtualAIId, out periodList))
                {
                    List<ChartPointData> dataList = null;

                    DateTime periodStart = DateTime.MinValue;
                    double previousValue = double.NaN;

                    foreach (var period in periodList.Keys)
                    {
                        if (periodList.TryGetValue(period, out dataList))
                        {
                            dataList.Insert(0, new ChartPointData(period, previousValue));

                            foreach (ChartPointData chartPoint in dataList)
                            {
                                previousValue = chartPoint.Value;
                            }

                            // The area pass measures how long the final value holds, from the last
                            // sample up to this closing timestamp.
                            var timeToAdd = this.GetPeriodLastTime(period, reportRs, reportDef.CustomTimeResolution);
                            dataList.Add(new ChartPointData(timeToAdd, previousValue));
                        }
                    }
                }
            }

            // Criar linhas para cada grupo de valores
            foreach (int channelId in chartService.HistoryData.Keys)
            {
                // Rows come only from channels whose element has a grid and a row in the element
                // table built from VirtualAIs.
                int virtualAIId = chartService.Channels[channelId].ElementId;

                Dictionary<DateTime, List<ChartPointData>> periodList = null;
                if (dataByPeriod.TryGetValue(virtualAIId, out periodList))
                {
                    List<ChartPointData> dataList = null;
                    DateTime periodStart = DateTime.MinValue;
                    double previousValue = double.NaN;
                    double minValue = double.NaN;
                    double maxValue = double.NaN;
                    string dateString = string.Empty;

                    VirtualAnalogInputData.ElementRow elementRow = report.Element.FindById(virtualAIId);
                    if (elementRow != null)
                    {
                        foreach (var period in periodList.Keys)
                        {
                            // After padding, every list holds at least the opening and closing
                            // points, so the count check only skips lists that were never padded.
                            if (periodList.TryGetValue(period, out dataList) && dataList.Count != 0)
                            {
                                // Index 0 is the carried-in opening point. Its value weighs the
                                // first interval, but the minimum and maximum only look at points
                                // from index 1.
                                periodStart = dataList[0].Time;
                                previousValue = dataList[0].Value;
                                double area = double.NaN;
                                minValue = double.NaN;
                                maxValue = double.NaN;
                                dateString = string.Empty;
                                // Whole seconds from the opening point to the closing point. The
                                // summary average divides area by this, and a zero length gives
                                // infinity or NaN under double division rather than an exception.
                                var totalSeconds = (int)(dataList[dataList.Count - 1].Time - dataList[0].Time).TotalSeconds;
                                int nData = 0;
                                // Spans the whole padded period in the current culture's short
                                // date and time formats and is written on every row of this
                                // period.
                                string originalString = string.Format("{0} {1} - {2} {3}", dataList[0].Time.ToShortDateString(), dataList[0].Time.ToShortTimeString(), dataList[dataList.Count - 1].Time.ToShortDateString(), dataList[dataList.Count - 1].Time.ToShortTimeString());
                                for (int i = 1; i < dataList.Count; i++)
                                {
                                    var valueTime = dataList[i].Time;
                                    // Keeps a sample that is earlier than the previous one from
                                    // producing a negative interval.
                                    if (valueTime < periodStart)
                                    {
                                        valueTime = periodStart;
                                    }

                                    // Interval lengths are truncated to whole seconds, like
                                    // totalSeconds. For example, 2.3 seconds between points counts as 2.
                                    var seconds = (int)(valueTime - periodStart).TotalSeconds;
                                    // Each interval adds the previous point's value times its
                                    // length, the area of a step held until this point. In summary
                                    // mode the areas accumulate across the period; in detail mode
                                    // area holds only the current interval. A NaN previous value,
                                    // as at the start of the first period, sets area to 0, which
                                    // also discards anything accumulated so far.
                                    if (!double.IsNaN(previousValue))
                                    {
                                        if (double.IsNaN(area) || (bool)reportDef.ShowDetails)
                                            area = previousValue * seconds;
                                        else
                                            area += previousValue * seconds;
                                    }
                                    else
                                    {
                                        area = 0;
                                    }

                                    // NaN means no value has been seen yet, so the point at index
                                    // 1 seeds both. The closing point repeats the last value, so
                                    // it never changes the result, and in a period with no samples
                                    // the minimum and maximum are the carried value.
                                    if (double.IsNaN(minValue))
                                    {
                                        minValue = dataList[i].Value;
                                    }

                                    if (double.IsNaN(maxValue))
                                    {
                                        maxValue = dataList[i].Value;
                                    }

                                    if (minValue > dataList[i].Value)
                                    {
                                        minValue = dataList[i].Value;
                                    }

                                    if (maxValue < dataList[i].Value)
                                    {
                                        maxValue = dataList[i].Value;
                                    }

                                    previousValue = dataList[i].Value;
                                    periodStart = dataList[i].Time;

                                    // In detail mode, the row for the last real sample (the point
                                    // before the closing one) also takes in the sample's hold time
                                    // up to the closing point, in both area and seconds. The
                                    // detail rows together then span the whole period.
                                    if ((bool)this.reportDef.ShowDetails && i == dataList.Count - 2)
                                    {
                                        var lastSeconds = (int)(dataList[i + 1].Time - periodStart).TotalSeconds;
                                        if (!double.IsNaN(previousValue))
                                        {
                                            if (double.IsNaN(area))
                                                area = previousValue * lastSeconds;
                                            else
                                                area += previousValue * lastSeconds;
                                        }
                                        else
                                        {
                                            area = 0;
                                        }

                                        seconds = seconds + lastSeconds;
                                    }

                                    // Detail rows are written for each point from index 1 except
                                    // the closing one, flagged true and timed at the sample. The
                                    // lookup skips a point whose element and time already have a
                                    // row flagged true, which can happen when several channels
                                    // feed one element.
                                    if (i < dataList.Count - 1 && (bool)this.reportDef.ShowDetails)
                                    {
                                        dateString = dataList[i].Time.ToShortDateString() + " " + dataList[i].Time.ToShortTimeString();
                                        if (report.Data.FindByElementIdTimeOriginalRecord(virtualAIId, dataList[i].Time, true) == null)
                                        {
                                            report.Data.AddDataRow(
                                                elementRow,
                                                dataList[i].Time,
                                                dataList[i].Value,
                                                string.Empty,
                                                seconds,
                                                string.Empty,
                                                dateString,
                                                area,
                                                string.Empty,
                                                true,
                                                0,
                                                originalString,
                                                period.ToFileTime(),
                                                dataList[i].Value,
                                                dataList[i].Value,
                                                dataList[i].Value,
                                                string.Empty);
                                            nData++;
                                        }
                                    }
                                }

                                // The display date comes from the period start recomputed from the
                                // key, and periodLastTime becomes the row time for the summary and
                                // placeholder rows.
                                DateTime periodStartTime = this.GetPeriodStartTime(period, reportRs, reportDef.CustomTimeResolution);
                                DateTime periodLastTime = this.GetPeriodLastTime(periodStartTime, reportRs, reportDef.CustomTimeResolution);

                                dateString = this.GetDisplayTime(
                                                periodStartTime,
                                                (ReportTimeReolution)reportDefinition.TimeResolution,
                                                0);

                                // Summary mode writes one row per period, with value and average
                                // set to area / totalSeconds, the time-weighted mean. For example,
                                // 10 held for 30 minutes and then 20 held to a closing point at
                                // 01:00 give an area of 54000 and totalSeconds of 3600, so the
                                // average is 15 and the minimum and maximum are both 20.
                                if (!(bool)this.reportDef.ShowDetails)
                                {

                                    report.Data.AddDataRow(
                                        elementRow,
                                        periodLastTime,
                                        area / totalSeconds,
                                        string.Empty,
                                        totalSeconds,
                                        string.Empty,
                                        dateString,
                                        area,
                                        string.Empty,
                                        false,
                                        0,
                                        originalString,
                                        period.ToFileTime(),
                                        area / totalSeconds,
                                        minValue,
                                        maxValue,
                                        string.Empty);
                                }
                                else if (nData == 0)
                                {
                                    // In detail mode, a period that produced no new detail rows
                                    // still gets one row, with NaN value, minimum and maximum, so
                                    // the period still appears in the report.
                                    report.Data.AddDataRow(
                                        elementRow,
                                        periodLastTime,
                                        double.NaN,
                                        string.Empty,
                                        totalSeconds,
                                        string.Empty,
                                        dateString,
                                        area,
                                        string.Empty,
                                        false,
                                        0,
                                        originalString,
                                        period.ToFileTime(),
                                        area / totalSeconds,
                                        double.NaN,
                                        double.NaN,
                                        string.Empty);
                                }
                            }
                        }
                    }
                }
            }

            // Marks every added row as unchanged before the Data table becomes the data source
            // named VirtualAnalogInputData.
            report.AcceptChanges();

            this.SetDataSource("VirtualAnalogInputData", report.Data);
        }

        private Dictionary<int, EventType> eventTypes { get; set; }

        /// <summary>
        /// Uses Add, so calling this on a dictionary that already holds any of these keys throws.
        /// </summary>
        public async override Task FillExtraParameters(Dictionary<string, object> parameters)
        {
            if (this.reportDef == null)
                return;

            parameters.Add("NoData", SytarexDictionary.Reports_NoDataInRange);
            parameters.Add("ShowAverage", this.reportDef.ShowAverage);
            parameters.Add("ShowMinimum", this.reportDef.ShowMinimum);
            parameters.Add("ShowMaximum", this.reportDef.ShowMaximum);
            parameters.Add("ShowDetails", this.reportDef.ShowDetails);

            // A TimeResolution of 0 always gives group1 0. Otherwise, ReportGrouping 0 yields
            // group1 1 and, with details shown, group2 2; any other grouping swaps those codes,
            // giving group1 2 and group2 1. Without details, group2 is 0. For example, grouping 1
            // with a nonzero resolution and details on gives group1 2 and group2 1.
            int group1 = 0;
            int group2 = 0;
            if (this.reportDef.ReportGrouping == 0)
            {
                if (this.reportDef.TimeResolution == 0)
                {
                    group1 = 0;
                }
                else
                {
                    group1 = 1;
                }

                if ((bool)this.reportDef.ShowDetails)
                {
                    group2 = 2;
                }
                else
                {
                    group2 = 0;
                }
            }
            else
            {
                if (this.reportDef.TimeResolution == 0)
                {
                    group1 = 0;
                }
                else
                {
                    group1 = 2;
                }

                if ((bool)this.reportDef.ShowDetails)
                {
                    group2 = 1;
                }
                else
                {
                    group2 = 0;
                }
            }

            parameters.Add("ReportGroup1", group1);
            parameters.Add("ReportGroup2", group2);
            parameters.Add("TotalText", SytarexDictionary.Reports_Total);
        }
    }
}
