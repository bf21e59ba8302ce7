/*
 * Builds the sensor report from a SensorReportDef. It fetches history for each selected sensor
 * element over the report period through ChartSAL, converts the point times back from UTC and
 * sorts them, then splits each element's points into consecutive time slices. Each slice is padded
 * with a start point carrying the previous slice's last value and an end point carrying its own
 * last value. This lets a time-weighted average (each value held until the next point) plus a
 * minimum and maximum be computed per slice, or per point when ShowDetails is set. The rows go
 * into a SensorData table bound as the "SensorData" data source, and FillExtraParameters passes
 * the display flags and two page grouping levels to the layout.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using SYTAREX.Common;
using SYTAREX.Service.Interfaces;

using SYTAREX.Domain;
using SYTAREX.Resources;

using SYTAREX.Application.Reports.Reports.InputsOutputs.SensorReport;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Interfaces.ReportDef;
using SYTAREX.Service.Interfaces.ReportDef.ChartReport;

using Utilities = SYTAREX.Common.Utilities;

 
// ReSharper disable once CheckNamespace
namespace SYTAREX.Application.Reports
{
    /// <summary>
    /// Both constructors set reportDef, which RunReport and FillExtraParameters read; RunReport
    /// hands its result to the base report through SetDataSource.
    /// </summary>
    public class ManageSensorReport : ManageReport
    {
        private SensorReportDef reportDef;
        private Dictionary<int, EventType> eventTypes { get; set; }

        /// <summary>
        /// Takes a stored report definition: its name and description go to the base report, and
        /// its Definition XML is deserialized into the sensor settings.
        /// </summary>
        public ManageSensorReport(ReportDefinition rd) :
            base(rd.Name, "InputsOutputs.SensorReport.SensorReport", rd.Description)
        {
            var rep = GetReportDefinition(rd);
            this.reportDef = rep;
        }

        /// <summary>
        /// Takes settings already built in memory; the base report gets an empty name and
        /// description, and RunReport later sets ReportName.
        /// </summary>
        public ManageSensorReport(SensorReportDef rd) :
            base(string.Empty, "InputsOutputs.SensorReport.SensorReport", "")
        {
            this.reportDef = rd;
        }

        private SensorReportDef GetReportDefinition(ReportDefinition rd)
        {
            return XmlHelper.DeserializeFromXML<SensorReportDef>(rd.Definition);
        }

        /// <summary>
        /// Sorts in place by ascending Time; List.Sort is not stable, so points with equal times
        /// may swap order.
        /// </summary>
        private static void SortHistory(List<ChartPointData> historyData)
        {
            historyData.Sort(
              (a1, a2) => a1.Time.CompareTo(a2.Time)
            );
        }

        /// <summary>
        /// Main function that executes the report
        /// </summary>
        /// <param name="cts">CancellationToken to abort the report</param>
        public override async Task RunReport(CancellationToken cts)
        {
            // Sets the language for all the service calls done from this thread to this report language.
            StoreCurrentLang();
            ReportName = SytarexDictionary.Reports_SensorReport;
            await PrepareReport(reportDef);

            List<ChartElement> elements = new List<ChartElement>();
            // With no elements selected there is nothing to query, so no data source is set.
            if (reportDef.Elements == null ||  reportDef.Elements.Count == 0)
                return;

            foreach (int el in reportDef.Elements)
            {
                // Every selected id is requested as a digital sensor element with property 0.
                elements.Add(new ChartElement
                {
                    ElementId = el,
                    ElementType = IccEntityType.SensorDI,
                    Property = 0
                });
            }

            var sd = new ChartSAL {ForceServer = true, CT = cts};
            // The period bounds go through Utilities.GetUTC before the query; on return, sd holds
            // HistoryData keyed by channel, Channels mapping each channel to its element, and
            // SensorDIs with the sensors' lookup data.
            await sd.GetChartData(Utilities.GetUTC(FirstTime), Utilities.GetUTC(LastTime), elements);

            RestoreCurrentLang();

            foreach (var key in sd.HistoryData.Keys)
            {
                var data = sd.HistoryData[key];
                // Each point is replaced by one with the same value and its time passed through
                // Utilities.FromUTC; the sort that follows puts every channel in ascending time,
                // which the slicing and the duration sums below rely on.
                for (int i = 0; i < data.Count; i++)
                    data[i] = new ChartPointData(Utilities.FromUTC(data[i].Time), data[i].Value);

                SortHistory(data);
            }


            var sensorChan = new Dictionary<int, SensorLookupData>();
            foreach (var sa in sd.SensorDIs)
            {
                sensorChan.Add(sa.Id, sa);
            }
            var ds = new SensorData();

            // Collect selected sensors
            foreach (var sa in sd.SensorDIs)
            {
                // A unit the cache does not know leaves the abbreviation empty; the raw unit id
                // and decimal places are still stored on the row.
                var unitStr = String.Empty;
                Unit unit = CacheData.Cache.GetUnit(sa.Unit);
                if (unit != null)
                    unitStr = unit.Abbreviation;

                ds.Element.AddElementRow(sa.Id, sa.Name, unitStr, sa.Description, sa.Unit, sa.DecimalPlaces);
            }

            // Collect statistics
            int deltaTime;
            SensorReportDef rd = reportDef;
            ReportTimeReolution timeGroup = (ReportTimeReolution)rd.TimeResolution;
            DateTime first = FirstTime, last = LastTime;
            var deltaType = TimeDeltaType.Seconds;
            // first and last are replaced by the slice-aligned period bounds, and deltaTime with
            // deltaType gives the step between slice starts.
            GetReportPeriodTime(FirstTime, LastTime, timeGroup, rd.CustomTimeResolution, out first, out last, out deltaTime, out deltaType);

            // Create empty lists
            var pointData = new Dictionary<int, Dictionary<DateTime, List<ChartPointData>>>();

            // Builds one empty list per slice start for each element, from first up to but not
            // including last. For example, first 00:00, last 03:00 and a step of 3600 seconds give
            // slices 00:00, 01:00 and 02:00.
            foreach (int key in reportDef.Elements)
            {
                pointData.Add(key, new Dictionary<DateTime, List<ChartPointData>>());
                DateTime timeKey = first;
                while (timeKey < last)
                {
                    pointData[key].Add(timeKey, new List<ChartPointData>());
                    switch (deltaType)
                    {
                        case TimeDeltaType.Seconds:
                            timeKey = timeKey.AddSeconds(deltaTime);
                            break;
                        case TimeDeltaType.Day:
                            timeKey = timeKey.AddDays(deltaTime);
                            break;
                        case TimeDeltaType.Month:
                            timeKey = timeKey.AddMonths(deltaTime);
                            break;
                        case TimeDeltaType.Year:
                            timeKey = timeKey.AddYears(deltaTime);
                            break;
                    }
                }
            }

            // Fills statistics
            foreach (int key in sd.HistoryData.Keys)
            {
                // History is keyed by channel, so the channel's element id picks the slice table;
                // channels whose element was not selected are skipped.
                int idEqp = sd.Channels[key].ElementId;
                Dictionary<DateTime, List<ChartPointData>> pointPeriodData;
                if (!pointData.TryGetValue(idEqp, out pointPeriodData))
                    continue;

                List<ChartPointData> periodData = null;
                for (int x = 0; x < sd.HistoryData[key].Count; x++)
                {
                    ChartPointData pd = sd.HistoryData[key][x];

                    DateTime pastKey = GetPeriodStartTime(pd.Time, timeGroup, rd.CustomTimeResolution);

                    // Points whose slice starts before the first slice are moved to the first
                    // slice start. This changes the time on the history point itself, so the point
                    // lands in the first slice.
                    if (pastKey < first)
                    {
                        pastKey = first;
                        pd.Time = pastKey;
                    }

                    // A point whose slice start is not a key, such as one at or after last, is
                    // dropped.
                    if (pointPeriodData.TryGetValue(pastKey, out periodData))
                        periodData.Add(pd);
                }
            }

            // Add extra points at start and end
            foreach (int key in sd.HistoryData.Keys)
            {
                int idEqp = sd.Channels[key].ElementId;
                Dictionary<DateTime, List<ChartPointData>> pointPeriodData;
                if (!pointData.TryGetValue(idEqp, out pointPeriodData))
                    continue;

                List<ChartPointData> periodData = null;
                // The seed starts as NaN and carries each slice's last value into the next slice
                // of the same channel, so the first slice opens with a NaN point.
                double seedValue = Double.NaN;
                foreach (DateTime key2 in pointPeriodData.Keys)
                {
                    if (!pointPeriodData.TryGetValue(key2, out periodData))
                        continue;

                    // Adds an extra point at the beginning
                    periodData.Insert(0, new ChartPointData(key2, seedValue));

                    // Seeks last point
                    foreach (ChartPointData pd in periodData)
                    {
                        // After the insert this leaves seedValue at the slice's last value, which
                        // is the start seed itself when the slice had no real points.
                        seedValue = pd.Value;
                    }
                    // The end point repeats that last value, so the value is held to the slice
                    // end; from here on every slice has at least two points.
                    DateTime timeEndKey = GetPeriodLastTime(key2, timeGroup, rd.CustomTimeResolution);
                    // Adds an extra point at the end
                    periodData.Add(new ChartPointData(timeEndKey, seedValue));
                }
            }


            // Prepare data for reports
            foreach (int key in sd.HistoryData.Keys)
            {
                int idEqp = sd.Channels[key].ElementId;
                Dictionary<DateTime, List<ChartPointData>> pointPeriodData;
                if (!pointData.TryGetValue(idEqp, out pointPeriodData))
                    continue;

                List<ChartPointData> periodData = null;
                DateTime timePoint = DateTime.MinValue;
                // Rows are only written for elements that got an element row from the sensor
                // lookup data.
                SensorData.ElementRow er = ds.Element.FindById(idEqp);

                if (er == null)
                    continue;

                foreach (DateTime key2 in pointPeriodData.Keys)
                {
                    if (!pointPeriodData.TryGetValue(key2, out periodData))
                        continue;

                    // After the padding step these lists hold at least two points, so this only
                    // guards an empty list.
                    if (periodData.Count == 0)
                        continue;

                    // pointValue and timePoint track the previous point; each step weights the
                    // previous value by the seconds until the current point.
                    timePoint = periodData[0].Time;
                    double pointValue = periodData[0].Value;
                    double avgValue = double.NaN;
                    double preMinimumValue = double.NaN;
                    double preMaximumValue = double.NaN;
                    string groupDate = string.Empty;
                    // seconds spans the slice from its start padding point to its end padding
                    // point and later divides the weighted sum into the average.
                    var seconds = (int)(periodData[periodData.Count-1].Time - periodData[0].Time).TotalSeconds;
                    int details = 0;
                    string totalText = $@"{periodData[0].Time.ToShortDateString()} {periodData[0].Time.ToShortTimeString()} - {periodData[periodData.Count-1].Time.ToShortDateString()} {periodData[periodData.Count-1].Time.ToShortTimeString()}";
                    
                    for (var x = 1; x < periodData.Count; x++)
                    {
                        var time = periodData[x].Time;
                        // A point earlier than the previous one is treated as starting at the
                        // previous time, so a duration is never negative.
                        if (time < timePoint)
                            time = timePoint;
                        var totalSeconds = (int)(time - timePoint).TotalSeconds;

                        // A NaN previous value, such as the opening seed of the first slice,
                        // resets the sum to zero instead of turning it into NaN.
                        if (!double.IsNaN(pointValue))
                        {
                            // With ShowDetails the sum restarts at each point, so each detail row
                            // carries only its own segment's value-seconds; otherwise it
                            // accumulates over the whole slice.
                            if (double.IsNaN(avgValue) || (bool)reportDef.ShowDetails)
                            {
                                avgValue = pointValue*totalSeconds;
                            }
                            else
                            {
                                avgValue += pointValue * totalSeconds;
                            }
                        }
                        else
                            avgValue = 0.0;
                       
                        // Minimum and maximum start from the first point after the start padding,
                        // so the carried-over seed is not counted; the end padding point is
                        // counted, but it only repeats the slice's last value.
                        if (double.IsNaN(preMinimumValue))
                            preMinimumValue = periodData[x].Value;

                        if (double.IsNaN(preMaximumValue))
                            preMaximumValue = periodData[x].Value;

                        if (preMinimumValue > periodData[x].Value)
                            preMinimumValue = periodData[x].Value;

                        if (preMaximumValue < periodData[x].Value)
                            preMaximumValue = periodData[x].Value;

                        pointValue = periodData[x].Value;
                        timePoint = periodData[x].Time;

                        // In detail mode the last real point also gets the time up to the end
                        // padding point, added to both its sum and its duration, because no row is
                        // written for that padding point.
                        if ((bool)reportDef.ShowDetails && x == periodData.Count - 2)
                        {
                            // Compute with last extra point
                            var extraSeconds = (int) (periodData[x + 1].Time - timePoint).TotalSeconds;
                            if (!double.IsNaN(pointValue))
                            {
                                if (double.IsNaN(avgValue))
                                {
                                    avgValue = pointValue * extraSeconds;
                                }
                                else
                                {
                                    avgValue += pointValue*extraSeconds;
                                }
                            }
                            else
                                avgValue = 0.0;

                            totalSeconds += extraSeconds;
                        }

                        // Detail rows cover the points after the start padding and before the end
                        // padding; a row already present for the same element, time and flag true
                        // is not added again.
                        if (x < periodData.Count - 1 && (bool)reportDef.ShowDetails)
                        {
                            groupDate = periodData[x].Time.ToShortDateString() + " " + periodData[x].Time.ToShortTimeString();
                            if (ds.Data.FindByElementIdTimeOriginalRecord(idEqp, periodData[x].Time, true) == null)
                            {
                                // The row stores the point's value as its value, average, minimum
                                // and maximum, together with its duration in seconds, the segment
                                // sum, and key2 as a file time that groups rows by slice.
                                ds.Data.AddDataRow(er, periodData[x].Time, periodData[x].Value, String.Empty, totalSeconds, string.Empty, groupDate, avgValue, string.Empty, true, 0, totalText, key2.ToFileTime(), 
                                    periodData[x].Value, periodData[x].Value, periodData[x].Value, string.Empty);
                                details++;
                            }
                        }
                    }

                    // The slice start and end are recomputed from key2 to label the summary row
                    // and to timestamp it at the slice end.
                    DateTime pastKey = GetPeriodStartTime(key2, timeGroup, rd.CustomTimeResolution);
                    DateTime timeEndKey = GetPeriodLastTime(pastKey, timeGroup, rd.CustomTimeResolution);
                    groupDate = GetDisplayTime(pastKey, (ReportTimeReolution)rd.TimeResolution, 0);

                    if (!(bool)reportDef.ShowDetails)
                    {
                        // The average is the weighted sum over seconds. Example: with padding
                        // points (00:00, 10) and (01:00, 20) around a real point (00:20, 20), the
                        // sum is 10*1200 + 20*2400 = 60000 and seconds is 3600, so the average is
                        // about 16.67; minimum and maximum are both 20.
                        ds.Data.AddDataRow(er, timeEndKey, avgValue / seconds, String.Empty, seconds, string.Empty, groupDate, avgValue, string.Empty, false, 0, totalText, key2.ToFileTime(), avgValue / seconds, preMinimumValue, preMaximumValue, string.Empty);
                    }
                    else
                    {
                        if (details == 0)
                        {
                            // In detail mode a summary row with NaN value, minimum and maximum is
                            // added only when the slice produced no detail row, so the slice still
                            // appears in the report.
                            ds.Data.AddDataRow(er, timeEndKey, Double.NaN, String.Empty, seconds, string.Empty, groupDate, avgValue, string.Empty, false, 0, totalText, key2.ToFileTime(), avgValue / seconds, Double.NaN, Double.NaN, String.Empty);
                        }
                    }
                }
            }

            // AcceptChanges marks all added rows as unchanged before the table is handed to the
            // report.
            ds.AcceptChanges();
            SetDataSource("SensorData", ds.Data);
        }

        /// <summary>
        /// Sets extra parameters for the report tables
        /// </summary>
        public override async Task FillExtraParameters(Dictionary<string, object> parameters)
        {
            // Returns without adding anything when no settings were given.
            SensorReportDef rd = this.reportDef;
            if (rd == null)
                return;

            // Dictionary.Add throws on a key that is already present, so parameters must not
            // already hold any of these names.
            parameters.Add("NoData", SytarexDictionary.Reports_NoDataInRange);

            parameters.Add("ShowAverage", rd.ShowAverage);
            parameters.Add("ShowMinimum", rd.ShowMinimum);
            parameters.Add("ShowMaximum", rd.ShowMaximum);
            parameters.Add("ShowDetails", rd.ShowDetails);

            int grouping1 = 0, grouping2 = 0;

            // The two grouping levels depend on the grouping mode, on whether a time resolution is
            // set, and on ShowDetails. For valve grouping, no resolution leaves level one at 0 and
            // any other resolution gives GroupResult; level two is GroupSample with details and
            // GroupDate without.
            if (rd.ReportGrouping == (int)SensorReportGrouping.Valve)
            {
                if (rd.TimeResolution == (int)ReportTimeReolution.None)
                {
                    grouping1 = (int)grouping1;
                }
                else
                {
                    grouping1 = (int)ReportGroupPage.GroupResult;
                }

                if ((bool)reportDef.ShowDetails)
                {
                    grouping2 = (int)ReportGroupPage.GroupSample;
                }
                else
                {
                    grouping2 = (int)ReportGroupPage.GroupDate;
                }
            }
            else
            {
                // For any other grouping, level one is GroupDate without a time resolution and
                // GroupSample with one; level two is GroupResult with details and GroupDate
                // without.
                if (rd.TimeResolution == (int)ReportTimeReolution.None)
                    grouping1 = (int)ReportGroupPage.GroupDate;
                else
                    grouping1 = (int)ReportGroupPage.GroupSample;

                if ((bool)reportDef.ShowDetails)
                {
                    grouping2 = (int)ReportGroupPage.GroupResult;
                }
                else
                {
                    grouping2 = (int)ReportGroupPage.GroupDate;
                }
            }


            parameters.Add("ReportGroup1", grouping1);
            parameters.Add("ReportGroup2", grouping2);

            parameters.Add("TotalText", SytarexDictionary.Reports_Total);
        }
    }
}
