/*
 * Builds an analog input report: it fetches history for the configured analog input elements,
 * reshapes each series into a step function split into fixed time buckets, and fills a typed data
 * set with either one summary row per bucket (time-weighted average, minimum, maximum) or one row
 * per sample. RunReport works in phases: fetch the data and shift it to local time, create empty
 * buckets per element, drop samples into buckets while remembering the last value seen before the
 * window, bracket each bucket with start and end points carrying the previous value forward, then
 * turn each bucket into rows. The reportDef field, set by either constructor, drives both
 * RunReport and FillExtraParameters, so the rows and the layout parameters follow the same
 * ShowDetails and grouping settings.
 */
using SYTAREX.Application.Reports.Reports.InputsOutputs.AnalogInputReport;
using SYTAREX.Common;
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
    public class ManageAnalogInputReport : ManageReport
    {
        /// <summary>
        /// Reads the report settings from the stored definition's XML; name and description come
        /// from the stored record.
        /// </summary>
        public ManageAnalogInputReport(SYTAREX.Domain.ReportDefinition rd)
            : base(rd.Name, "InputsOutputs.AnalogInputReport.AnalogInputReport", rd.Description)
        {
            AnalogInputReportDef def = GetReportDefinition(rd);

            reportDef = def;
        }

        /// <summary>
        /// Takes ready-made settings directly, so the report starts with an empty name and
        /// description until RunReport assigns the localized name.
        /// </summary>
        public ManageAnalogInputReport(AnalogInputReportDef rd)
            : base(String.Empty, "InputsOutputs.AnalogInputReport.AnalogInputReport", "")
        {
            reportDef = rd;
        }

        /// <summary>
        /// Deserializes the Definition string as an AnalogInputReportDef; a malformed definition
        /// fails here, inside the constructor.
        /// </summary>
        private SYTAREX.Service.Interfaces.ReportDef.AnalogInputReportDef GetReportDefinition(SYTAREX.Domain.ReportDefinition rd)
        {
            return XmlHelper.DeserializeFromXML<AnalogInputReportDef>(rd.Definition);
        }        
       
        /// <summary>
        /// Settings read by RunReport and FillExtraParameters; ShowDetails is cast to bool in
        /// several places, so it must hold a value before either runs.
        /// </summary>
        private AnalogInputReportDef reportDef;

        private Dictionary<int, Domain.EventType> eventTypes
        {
            get;
            set;
        }

        /// <summary>
        /// Orders points by ascending Time, which the bucketing pass relies on so that the last
        /// pre-window sample wins as the carry-in value.
        /// </summary>
        private static void SortHistory(List<ChartPointData> historyData)
        {
            historyData.Sort(delegate(ChartPointData a1, ChartPointData a2) { return a1.Time.CompareTo(a2.Time); });
        }

        /// <summary>
        /// Every sample that falls in no bucket is dropped, except that the latest one before the
        /// first bucket seeds that element's starting value.
        /// </summary>
        public override async Task RunReport(CancellationToken ct)
        {
            StoreCurrentLang();
            this.ReportName = SYTAREX.Resources.SytarexDictionary.Reports_AnalogInputReport;
            await PrepareReport(reportDef);
            List<ChartElement> channels = new List<ChartElement>();
            // With no elements there is nothing to chart, so the method ends before any data
            // source is set.
            if (reportDef.Elements == null || reportDef.Elements.Count == 0)
                return;
            // One chart channel per element id, always as an analog input with property 0.
            foreach (int id in reportDef.Elements)
                channels.Add(new ChartElement() { ElementId = id, ElementType = IccEntityType.AnalogInput, Property = 0 });

            // The request window is converted to UTC for the fetch; the returned times are
            // converted back just below.
            ChartSAL sal = new ChartSAL() { ForceServer = true, CT = ct };
            await sal.GetChartData(Utilities.GetUTC(this.FirstTime), Utilities.GetUTC(this.LastTime), channels);
            RestoreCurrentLang();

            // Each series is rebuilt point by point with local times and then re-sorted, because
            // the bucket keys computed later are in local time.
            foreach (int i in sal.HistoryData.Keys)
            {
                List<ChartPointData> historyData = sal.HistoryData[i];
                for (int j = 0; j < historyData.Count; j++)
                    historyData[j] = new ChartPointData(historyData[j].Time.FromUTC(), historyData[j].Value);

                SortHistory(historyData);
            }

            Dictionary<int, SensorLookupData> analogInputs = new Dictionary<int, SensorLookupData>();
            foreach (var ain in sal.AnalogInputs)
                analogInputs.Add(ain.Id, ain);

            // One element row per returned input; the unit abbreviation is left empty when the
            // unit id is not found in the cache.
            AnalogInputData analogInputData = new AnalogInputData();
            foreach (var ain in sal.AnalogInputs)
            {
                string unit = String.Empty;
                Domain.Unit u = CacheData.Cache.GetUnit(ain.Unit);
                if (u != null)
                    unit = u.Abbreviation;
                analogInputData.Element.AddElementRow(ain.Id, ain.Name, unit, ain.Description, ain.Unit, ain.DecimalPlaces);
            }

            AnalogInputReportDef def = reportDef;
            ReportTimeReolution resolution = (ReportTimeReolution)def.TimeResolution;
            DateTime startTime = FirstTime;
            DateTime endTime = LastTime;
            int customResolution;
            TimeDeltaType deltaType;
            // Turns the requested window and resolution into an aligned start, end, step size and
            // step unit used to lay out the buckets.
            GetReportPeriodTime(FirstTime, LastTime, resolution, def.CustomTimeResolution, out startTime, out endTime, out customResolution, out deltaType);

            // Element id to bucket start time to the points in that bucket.
            Dictionary<int, Dictionary<DateTime, List<ChartPointData>>> cachedTimeHistory = new Dictionary<int, Dictionary<DateTime, List<ChartPointData>>>();
            foreach (int elementId in reportDef.Elements)
            {
                // Add throws on a repeated key, so the element list must hold distinct ids.
                cachedTimeHistory.Add(elementId, new Dictionary<DateTime, List<ChartPointData>>());
                // Steps from startTime in customResolution units while below endTime; for example
                // 00:00 to 03:00 with 3600 seconds gives keys 00:00, 01:00 and 02:00.
                DateTime currTime = startTime;
                while (currTime < endTime)
                {
                    cachedTimeHistory[elementId].Add(currTime, new List<ChartPointData>());
                    switch (deltaType)
                    {
                        case TimeDeltaType.Seconds:
                            currTime = currTime.AddSeconds(customResolution);
                            break;
                        case TimeDeltaType.Day:
                            currTime = currTime.AddDays(customResolution);
                            break;
                        case TimeDeltaType.Month:
                            currTime = currTime.AddMonths(customResolution);
                            break;
                        case TimeDeltaType.Year:
                            currTime = currTime.AddYears(customResolution);
                            break;
                    }
                }
            }

            // Per element, the value in effect when the first bucket opens; it starts at 0 when no
            // earlier sample exists.
            Dictionary<int, double> emptyValues = new Dictionary<int, double>();
            foreach (int id in sal.HistoryData.Keys)
            {
                // History keys are channel indexes; the channel maps each back to its element id.
                int elementId = sal.Channels[id].ElementId;
                Dictionary<DateTime, List<ChartPointData>> elementTimes = null;
                if (cachedTimeHistory.TryGetValue(elementId, out elementTimes))
                {
                    List<ChartPointData> intervalData = null;
                    if (!emptyValues.ContainsKey(elementId))
                        emptyValues.Add(elementId, 0);
                    // The first bucket key is the lower bound for deciding which unmatched samples
                    // lie before the window.
                    DateTime minTime = DateTime.MinValue;
                    if (elementTimes.Count > 0)
                        minTime = elementTimes.Keys.First();
                    foreach (var hist in sal.HistoryData[id])
                    {
                        // A sample belongs to a bucket only when its period start equals one of
                        // the bucket keys exactly.
                        DateTime periodStartTime = GetPeriodStartTime(hist.Time, resolution, def.CustomTimeResolution);
                        if (!elementTimes.TryGetValue(periodStartTime, out intervalData))
                        {
                            // Samples are sorted, so repeated assignment leaves the latest value
                            // before the window; unmatched samples at or after the first bucket
                            // are discarded.
                            if (periodStartTime < minTime)
                                emptyValues[elementId] = hist.Value;
                        }
                        else
                            intervalData.Add(hist);    
                    }
                }
            }

            // Second pass turns each bucket into a closed step function by carrying the previous
            // bucket's final value across bucket boundaries.
            foreach (int id in sal.HistoryData.Keys)
            {
                int elementId = sal.Channels[id].ElementId;
                Dictionary<DateTime, List<ChartPointData>> elementTimes = null;
                if (cachedTimeHistory.TryGetValue(elementId, out elementTimes))
                {
                    List<ChartPointData> intervalData = null;
                    double emptyValue = double.NaN;
                    if (emptyValues.ContainsKey(elementId))
                        emptyValue = emptyValues[elementId];
                    foreach (DateTime timeKey in elementTimes.Keys)
                    {
                        if (elementTimes.TryGetValue(timeKey, out intervalData))
                        {
                            // Inserts a point at the bucket start holding the value in effect
                            // before the bucket's first sample.
                            intervalData.Insert(0, new ChartPointData(timeKey, emptyValue));
                            // After this loop the carry is the bucket's last value, or unchanged
                            // when the bucket had no samples.
                            foreach (var value in intervalData)
                                emptyValue = value.Value;
                            DateTime lastTime = GetPeriodLastTime(timeKey, resolution, def.CustomTimeResolution);
                            // Closes the bucket with a point at its period end holding that value;
                            // example: carry 5 with samples 7 and 3 gives points 5, 7, 3, 3, and
                            // the next bucket starts at 3.
                            intervalData.Add(new ChartPointData(lastTime, emptyValue));
                        }
                    }
                }
            }

            foreach (int id in sal.HistoryData.Keys)
            {
                int elementId = sal.Channels[id].ElementId;
                Dictionary<DateTime, List<ChartPointData>> elementTimes = null;
                if (cachedTimeHistory.TryGetValue(elementId, out elementTimes))
                {
                    List<ChartPointData> intervalData = null;
                    DateTime minTime = DateTime.MinValue;
                    double lastValue = double.NaN;
                    // Third pass computes the rows; elements without an element row produce
                    // nothing.
                    AnalogInputData.ElementRow elementRow = analogInputData.Element.FindById(elementId);
                    if (elementRow != null)
                    {
                        foreach (DateTime timeKey in elementTimes.Keys)
                        {
                            if (elementTimes.TryGetValue(timeKey, out intervalData) && intervalData.Count > 0)
                            {
                                // minTime and lastValue track the previous point, starting from
                                // the inserted bucket-start point.
                                var value = intervalData[0];
                                minTime = value.Time;
                                value = intervalData[0];
                                lastValue = value.Value;
                                double minValue = double.NaN;
                                double maxValue = double.NaN;
                                double averageValue = double.NaN;
                                string timeInterval = String.Empty;
                                // Seconds from the bucket-start point to the bucket-end point,
                                // that is, the span of the bucket, used as the divisor for the
                                // average.
                                int startRowIndex = (int)(intervalData[intervalData.Count - 1].Time - intervalData[0].Time).TotalSeconds;
                                int recordCount = 0;
                                value = intervalData[intervalData.Count - 1];
                                // Label spanning the whole bucket, attached to every row of this
                                // bucket.
                                string detailTimeInterval = String.Format("{0} {1} - {2} {3}",
                                                                    intervalData[0].Time.ToShortDateString(),
                                                                    intervalData[0].Time.ToShortTimeString(),
                                                                    value.Time.ToShortDateString(),
                                                                    value.Time.ToShortTimeString());
                                // Each step adds the previous point's value times the seconds
                                // until this point, a left-step integral of the series.
                                for (int i = 1; i < intervalData.Count; i++)
                                {
                                    value = intervalData[i];
                                    DateTime currTime = value.Time;
                                    // A point earlier than the previous one is clamped so its
                                    // duration cannot be negative.
                                    if (currTime < minTime)
                                        currTime = minTime;
                                    int deltaSec = (int)(currTime - minTime).TotalSeconds;
                                    if (!double.IsNaN(lastValue))
                                    {
                                        // In detail mode the value is reset on each step, so it
                                        // holds only the segment ending at this point; otherwise
                                        // it keeps summing over the bucket.
                                        if (double.IsNaN(averageValue) || (bool)reportDef.ShowDetails)
                                            averageValue = (double)lastValue * deltaSec;
                                        else
                                            averageValue += (double)lastValue * deltaSec;
                                    }
                                    else
                                        averageValue = 0;
                                    // Min and max start from index 1, so the carried-in start
                                    // value is excluded; for points 5, 7, 3, 3 the result is 3 and
                                    // 7.
                                    if (double.IsNaN(minValue))
                                    {
                                        value = intervalData[i];
                                        minValue = value.Value;
                                    }
                                    if (double.IsNaN(maxValue))
                                    {
                                        value = intervalData[i];
                                        maxValue = value.Value;
                                    }
                                    if (minValue > intervalData[i].Value)
                                    {
                                        value = intervalData[i];
                                        minValue = value.Value;
                                    }
                                    if (maxValue < intervalData[i].Value)
                                    {
                                        value = intervalData[i];
                                        maxValue = value.Value;
                                    }
                                    value = intervalData[i];
                                    lastValue = value.Value;
                                    minTime = currTime;
                                    // For the last real sample, the time up to the closing end
                                    // point is added to its segment, so the final detail row
                                    // covers the bucket up to its end.
                                    if ((bool)reportDef.ShowDetails && i == intervalData.Count - 2)
                                    {
                                        value = intervalData[i + 1];
                                        int extraSec = (int)(value.Time - minTime).TotalSeconds;
                                        if (!double.IsNaN(lastValue))
                                        {
                                            if (double.IsNaN(averageValue))
                                                averageValue = (double)lastValue * extraSec;
                                            else
                                                averageValue += (double)lastValue * extraSec;
                                        }
                                        else
                                            averageValue = 0;
                                        deltaSec += extraSec;
                                    }
                                    // Detail rows are written for real samples only, never for the
                                    // closing end point.
                                    if (i < (intervalData.Count - 1) && (bool)reportDef.ShowDetails)
                                    {
                                        value = intervalData[i];
                                        timeInterval = value.Time.ToShortDateString() + " " + value.Time.ToShortTimeString();
                                        // Skips a sample when a row for the same element, time and
                                        // original-record flag already exists; the true passed to
                                        // AddDataRow matches that flag.
                                        if (analogInputData.Data.FindByElementIdTimeOriginalRecord(elementId, intervalData[i].Time, true) == null)
                                        {
                                            value = intervalData[i];
                                            analogInputData.Data.AddDataRow(elementRow, 
                                                                            value.Time, 
                                                                            value.Value, 
                                                                            String.Empty, 
                                                                            deltaSec, 
                                                                            String.Empty, 
                                                                            timeInterval, 
                                                                            averageValue, 
                                                                            String.Empty, 
                                                                            true, 
                                                                            0, 
                                                                            detailTimeInterval, 
                                                                            timeKey.ToFileTime(),
                                                                            value.Value,
                                                                            value.Value,
                                                                            value.Value,
                                                                            String.Empty);
                                            ++recordCount;
                                        }
                                    }
                                }
                                // The bucket key is normalised again to get the row's plot time at
                                // the period end and a display label for the bucket.
                                DateTime plotStart = GetPeriodStartTime(timeKey, resolution, def.CustomTimeResolution);
                                DateTime plotEnd = GetPeriodLastTime(plotStart, resolution, def.CustomTimeResolution);
                                timeInterval = GetDisplayTime(plotStart, (ReportTimeReolution)def.TimeResolution);
                                // Summary mode writes one row with the time-weighted average, min
                                // and max; for spans of 600 s at 5, 1800 s at 7 and 1200 s at 3
                                // the area is 19200, and 19200 / 3600 gives about 5.33. In detail
                                // mode a bucket that produced no detail row still gets a
                                // placeholder row with NaN values, so it appears in the report.
                                if (!(bool)reportDef.ShowDetails)
                                    analogInputData.Data.AddDataRow(elementRow, 
                                                                    plotEnd, 
                                                                    averageValue / startRowIndex, 
                                                                    String.Empty, 
                                                                    startRowIndex, 
                                                                    String.Empty,
                                                                    timeInterval, 
                                                                    averageValue, 
                                                                    String.Empty, 
                                                                    false, 
                                                                    0,
                                                                    detailTimeInterval, 
                                                                    timeKey.ToFileTime(), 
                                                                    averageValue / startRowIndex, 
                                                                    minValue, 
                                                                    maxValue,
                                                                    String.Empty);
                                else
                                    if (recordCount == 0)
                                       analogInputData.Data.AddDataRow(elementRow, 
                                                                       plotEnd, 
                                                                       double.NaN, 
                                                                       String.Empty, 
                                                                       startRowIndex, 
                                                                       String.Empty,
                                                                       timeInterval, 
                                                                       averageValue, 
                                                                       String.Empty,
                                                                       false, 
                                                                       0, 
                                                                       detailTimeInterval, 
                                                                       timeKey.ToFileTime(), 
                                                                       averageValue / startRowIndex, 
                                                                       double.NaN, 
                                                                       double.NaN,
                                                                       String.Empty);
                            }
                        }
                    }
                }
            }

            // Marks all added rows as unchanged before the table is handed to the report as its
            // data source.
            analogInputData.AcceptChanges();
            SetDataSource("AnalogInputData", analogInputData.Data);
        }
        
        /// <summary>
        /// Adds layout parameters with Add, so the dictionary must not already contain any of these
        /// keys.
        /// </summary>
        public override async Task FillExtraParameters(Dictionary<string, object> parameters)
        {
            if (reportDef == null)
                return;

            parameters.Add("NoData", SYTAREX.Resources.SytarexDictionary.Reports_NoDataInRange);
            parameters.Add("ShowAverage", reportDef.ShowAverage);
            parameters.Add("ShowMinimum", reportDef.ShowMinimum);
            parameters.Add("ShowMaximum", reportDef.ShowMaximum);
            parameters.Add("ShowDetails", reportDef.ShowDetails);
            int group1 = 0;
            int group2 = 0;
            // The two grouping levels swap order by grouping mode: for valve grouping time is
            // level 1 and details level 2, otherwise details are level 1 and time level 2; 0
            // disables a level when there is no time resolution or no details.
            if (reportDef.ReportGrouping == (int)AnalogInputReportGrouping.Valve)
            {
                if (reportDef.TimeResolution == (int)ReportTimeReolution.None)
                    group1 = 0;
                else
                    group1 = 1;
                if ((bool)reportDef.ShowDetails)
                    group2 = 2;
                else
                    group2 = 0;
            }
            else
            {
                if (reportDef.TimeResolution == (int)ReportTimeReolution.None)
                    group1 = 0;
                else
                    group1 = 2;
                if ((bool)reportDef.ShowDetails)
                    group2 = 1;
                else
                    group2 = 0;
            }
            // The layout reads these two numbers to choose which grouping section appears at each
            // level.
            parameters.Add("ReportGroup1", group1);
            parameters.Add("ReportGroup2", group2);
            parameters.Add("TotalText", SYTAREX.Resources.SytarexDictionary.Reports_Total);
        }
    }
}
