/*
 * Builds an analog output report from chart history for the configured output elements over the
 * report time range. RunReport fetches the points, shifts them to local time and sorts them, then
 * files each point into a fixed series of periods. It pads each period with start and end points
 * that carry the held value, and computes time-weighted sums, averages, minimums and maximums. The
 * results go into a typed dataset as one summary row per period, or as one row per recorded point
 * when details are shown. The stages run in order and share the period lists, because the padding
 * step changes the lists that the calculation reads. FillExtraParameters passes the display flags
 * and picks two grouping codes for the report.
 */
using SYTAREX.Application.Reports;
using SYTAREX.Application.Reports.Reports.InputsOutputs.AnalogOutputReport;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Interfaces.ReportDef;
using SYTAREX.Service.Interfaces.ReportDef.ChartReport;
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SYTAREX.Application.Reports
{
    public class ManageAnalogOutputReport : ManageReport
    {
        /// <summary>
        /// Report settings read by both RunReport and FillExtraParameters; each constructor sets
        /// it.
        /// </summary>
        AnalogOutputReportDef reportDef;

        /// <summary>
        /// Reads the settings by deserializing the XML held in the stored definition.
        /// </summary>
        public ManageAnalogOutputReport(SYTAREX.Domain.ReportDefinition rd)
            : base(rd.Name, "InputsOutputs.AnalogOutputReport.AnalogOutputReport", rd.Description)
        {
            AnalogOutputReportDef rdef = GetReportDefinition(rd);
            reportDef = rdef;
        }

        /// <summary>
        /// Takes ready-made settings and passes an empty name and description to the base.
        /// </summary>
        public ManageAnalogOutputReport(SYTAREX.Service.Interfaces.ReportDef.AnalogOutputReportDef rd)
            : base(string.Empty, "InputsOutputs.AnalogOutputReport.AnalogOutputReport", "")
        {
            reportDef = rd;
        }

        private Dictionary<int, EventType> eventTypes { get; set; }

        /// <summary>
        /// Converts the definition's XML text into an AnalogOutputReportDef through XmlHelper.
        /// </summary>
        private AnalogOutputReportDef GetReportDefinition(ReportDefinition rd)
        {
            return XmlHelper.DeserializeFromXML<AnalogOutputReportDef>(rd.Definition);
        }

        //sort history list of values by time
        private static void SortHistory(List<ChartPointData> historyData)
        {
            // List.Sort is not stable, so two points with the same Time may swap places.
            historyData.Sort(delegate (ChartPointData a1, ChartPointData a2)
            {
                return a1.Time.CompareTo(a2.Time);
            });
        }

        public override async Task RunReport(CancellationToken ct)
        {
            // The language is stored here and restored only after the history fetch, so the fetch
            // runs between the two calls.
            StoreCurrentLang();
            ReportName = SytarexDictionary.Reports_AnalogOutputReport;
            await PrepareReport(reportDef);

            List<ChartElement> chartElements = new List<ChartElement>();
            // With no elements the method returns before any data source is set.
            if (reportDef.Elements == null || reportDef.Elements.Count == 0)
            {
                return;
            }

            //create element list
            foreach (int elementId in reportDef.Elements)
            {
                // Each configured id is requested as an analog output with property 0.
                chartElements.Add(new ChartElement()
                {
                    ElementId = elementId,
                    ElementType = IccEntityType.AnalogOutput,
                    Property = 0
                });
            }

            //Read points from chart with elements
            ChartSAL historyService = new ChartSAL { ForceServer = true };
            // The token is given to the history service so the fetch can be cancelled.
            historyService.CT = ct;
            // The range is sent as UTC, and the returned points are converted back to local time
            // below.
            await historyService.GetChartData(Utilities.GetUTC(FirstTime), Utilities.GetUTC(LastTime), chartElements);
            RestoreCurrentLang();

           //Change date time to local
            foreach (int key in historyService.HistoryData.Keys)
            {
                var historyChannel = historyService.HistoryData[key];

                for (int i = 0; i < historyChannel.Count; i++)
                {
                    // Each point is rebuilt with a local time and the same value instead of being
                    // edited in place.
                    historyChannel[i] = new ChartPointData(historyChannel[i].Time.FromUTC(), historyChannel[i].Value);
                }

                // Sorting lets the later loops treat each period's points as time-ordered and take
                // the last point as the latest value.
                SortHistory(historyChannel);
            }

            //create additional structure
            //Dictionary combines element Id with data structure
            Dictionary<int, SensorLookupData> Elements = new Dictionary<int, SensorLookupData>();
            foreach (SensorLookupData element in historyService.AnalogOutputs)
            {
                Elements.Add(element.Id, element);
            }

            AnalogOutputData dataset = new AnalogOutputData();
            foreach (SensorLookupData element in historyService.AnalogOutputs)
            {
                string unitString = string.Empty;
                // If the cache has no unit for this id, the unit text stays empty and the raw unit
                // id is still stored.
                Unit unit = CacheData.Cache.GetUnit(element.Unit);
                if (unit != null)
                {
                    unitString = unit.Abbreviation;
                }

                dataset.Element.AddElementRow(element.Id, element.Name, unitString, element.Description, element.Unit, element.DecimalPlaces);
            }

            //Get report time series
            ReportTimeReolution tr = (ReportTimeReolution)reportDef.TimeResolution;
            DateTime t1 = FirstTime;
            DateTime t2 = LastTime;
            TimeDeltaType tdt;
            int step;
            // Gives the aligned range start t1, end t2 and the step size in units of tdt that
            // build the period keys.
            GetReportPeriodTime(FirstTime, LastTime, tr, reportDef.CustomTimeResolution, out t1, out t2, out step, out tdt);

            //Create structure for output values
            //For each element we have dictionary of time intervals and value sets
            Dictionary<int, Dictionary<DateTime, List<ChartPointData>>> elementPeriods = new Dictionary<int, Dictionary<DateTime, List<ChartPointData>>>();
            foreach (int elementId in reportDef.Elements)
            {
                elementPeriods.Add(elementId, new Dictionary<DateTime, List<ChartPointData>>());

                DateTime currentTime = t1;
                // The keys are period starts from t1 up to, but not including, t2. For example,
                // with t1 00:00, t2 03:00, Seconds and a step of 3600, the keys are 00:00, 01:00
                // and 02:00.
                while (currentTime < t2)
                {
                    elementPeriods[elementId].Add(currentTime, new List<ChartPointData>());

                    // Each case moves the key forward by the step in its own unit.
                    switch (tdt)
                    {
                        case TimeDeltaType.Seconds:
                            {
                                currentTime = currentTime.AddSeconds(step);
                                break;
                            }
                        case TimeDeltaType.Day:
                            {
                                currentTime = currentTime.AddDays(step);
                                break;
                            }
                        case TimeDeltaType.Month:
                            {
                                currentTime = currentTime.AddMonths(step);
                                break;
                            }
                        case TimeDeltaType.Year:
                            {
                                currentTime = currentTime.AddYears(step);
                                break;
                            }
                    }
                }
            }

            //Insert data to report element
            foreach (int elementId in historyService.HistoryData.Keys)
            {
                // History is keyed by channel, so the channel's ElementId is used to find the
                // element's periods.
                int intElementId = historyService.Channels[elementId].ElementId;
                Dictionary<DateTime, List<ChartPointData>> periods = null;
                if (elementPeriods.TryGetValue(intElementId, out periods))
                {
                    List<ChartPointData> data = null;
                    foreach (ChartPointData chartItem in historyService.HistoryData[elementId])
                    {
                          // The point's period start has to match a key exactly; a point whose
                          // start has no key is dropped.
                          DateTime periodTime = GetPeriodStartTime(chartItem.Time, tr, reportDef.CustomTimeResolution);
                       
                        if (periods.TryGetValue(periodTime, out data))
                        {
                            data.Add(chartItem);
                        }
                    }
                }
            }

            //Add border values
            foreach (int elementId in historyService.HistoryData.Keys)
            {
                int intElementId = historyService.Channels[elementId].ElementId;
                Dictionary<DateTime, List<ChartPointData>> periods = null;
                if (elementPeriods.TryGetValue(intElementId, out periods))
                {
                    List<ChartPointData> data = null;
                    DateTime oldTime = DateTime.MinValue;
                    double oldValue = Double.NaN;
                    // The loop goes through the keys in the dictionary's order and carries
                    // oldValue from one period to the next, so each period starts with the value
                    // in force at its beginning. The first period starts with NaN.
                    foreach (DateTime key in periods.Keys)
                    {
                        if (periods.TryGetValue(key, out data))                        
                        {
                            // A point at the period start holding the carried value. Because of
                            // this and the end point below, every period list has at least two
                            // points.
                            data.Insert(0,new ChartPointData( key,oldValue));

                            foreach (ChartPointData chartItem in data)
                            {
                                // After this loop, oldValue is the period's last value, taken from
                                // the last recorded point or from the start point if the period
                                // had none.
                                oldValue = chartItem.Value;
                            }
                            DateTime lastTime = GetPeriodLastTime(key, tr, reportDef.CustomTimeResolution);
                            // The end point repeats the last value, so the final segment lasts
                            // until the period's last time. For example, carried value 3 with
                            // points 01:15=5 and 01:40=7 gives [01:00=3, 01:15=5, 01:40=7, end=7].
                            data.Add(new ChartPointData(lastTime, oldValue));
                        }
                    }
                }
            }

            //Calculate and fill
            foreach (int elementId in historyService.HistoryData.Keys)
            {
                int intElementId = historyService.Channels[elementId].ElementId;
                Dictionary<DateTime, List<ChartPointData>> periods = null;
                if (elementPeriods.TryGetValue(intElementId, out periods))
                {
                    List<ChartPointData> period = null;
                    DateTime oldTime = DateTime.MinValue;
                    double oldValue = Double.NaN;
                    AnalogOutputData.ElementRow elementRow = dataset.Element.FindById(intElementId);
                    if (elementRow != null)
                    {
                        foreach (DateTime key in periods.Keys)
                        {
                            // Count is always at least two here after the padding step. The first
                            // point gives the starting time and value, and each later index closes
                            // one segment.
                            if (periods.TryGetValue(key, out period) && period.Count > 0)
                            {
                                oldTime = period[0].Time;
                                oldValue = period[0].Value;

                                // NaN marks "not yet set". The code checks it with Equals because
                                // Double.Equals treats NaN as equal to NaN, while == never does.
                                double sum = Double.NaN;
                                double min = Double.NaN;
                                double max = Double.NaN;
                                string detailsTime = string.Empty;

                                //for time reference
                                int totalSeconds = (int)(period[period.Count - 1].Time - period[0].Time).TotalSeconds;
                                int totalRecords = 0;

                                string tmpReportTime = $"{period[0].Time.ToShortDateString()} {period[0].Time.ToShortTimeString()} - {period[period.Count - 1].Time.ToShortDateString()} {period[period.Count - 1].Time.ToShortTimeString()}";

                                for (int i = 1; i < period.Count; i++)
                                {
                                    DateTime currTime = period[i].Time;
                                    // A time earlier than the previous one is moved up to it, so
                                    // the segment counts zero seconds instead of a negative
                                    // number.
                                    if (currTime < oldTime)
                                    {
                                        currTime = oldTime;
                                    }

                                    //get tim ein seconds between current and old time
                                    int seconds = (int)(currTime - oldTime).TotalSeconds;

                                    //sum - for case of showing detailes rows
                                    if (!oldValue.Equals(Double.NaN))
                                    {
                                        // Without details, the sum adds up value times seconds
                                        // over the period. With details, it holds only the latest
                                        // segment, so each detail row carries its own share.
                                        if (sum.Equals(Double.NaN) || (bool)reportDef.ShowDetails == true)
                                        {
                                            sum = oldValue * seconds;
                                        }
                                        else
                                        {
                                            sum = sum + (oldValue * seconds);
                                        }
                                    }
                                    else
                                    {
                                        // A NaN left value sets the sum to 0; this happens in the
                                        // first period, whose start value is NaN.
                                        sum = 0;
                                    }

                                    //minimum and maximum values
                                    if (min.Equals(Double.NaN))
                                    {
                                        min = period[i].Value;
                                    }
                                    if (max.Equals(Double.NaN))
                                    {
                                        max = period[i].Value;
                                    }
                                    // Minimum and maximum cover indexes 1 and up: the recorded
                                    // points and the end point, but not the carried start value.
                                    if (min > period[i].Value)
                                    {
                                        min = period[i].Value;
                                    }
                                    if (max < period[i].Value)
                                    {
                                        max = period[i].Value;
                                    }

                                    // The value just read becomes the left value of the next
                                    // segment.
                                    oldValue = period[i].Value;
                                    oldTime = currTime;

                                    //last value see next
                                    if ((bool)reportDef.ShowDetails && i == period.Count - 2)
                                    {
                                        // At the last recorded point, the detail row also takes in
                                        // the tail segment up to the end point. Its seconds and
                                        // sum then cover both segments around that point.
                                        int seconds2 = (int)(period[i + 1].Time - oldTime).TotalSeconds;
                                        if (!oldValue.Equals(Double.NaN))
                                        {
                                            if (sum.Equals(Double.NaN))
                                            {
                                                sum = oldValue* seconds2;
                                            }
                                            else
                                            {
                                                sum = sum + (oldValue*seconds2);
                                            }
                                        }
                                        else
                                        {
                                            sum = 0;
                                        }

                                        seconds = seconds + seconds2;
                                    }

                                    // Detail rows are added only for the recorded points (indexes
                                    // 1 to Count-2), never for the padded start or end points.
                                    if (i < period.Count - 1 && (bool)reportDef.ShowDetails)
                                    {
                                        detailsTime = $"{period[i].Time.ToShortDateString()} {period[i].Time.ToShortTimeString()}";

                                        //and detail time value is not in report - add row
                                        if (dataset.Data.FindByElementIdTimeOriginalRecord(intElementId, period[i].Time, true) == null)
                                        {
                                            // Hits holds the segment length in seconds, and sum
                                            // holds that segment's value-seconds. Here value,
                                            // average, minimum and maximum are all the point's own
                                            // value.
                                            dataset.Data.AddDataRow(elementRow,
                                                period[i].Time, //time
                                                period[i].Value, //value
                                                string.Empty, //status
                                                seconds, //hits
                                                string.Empty, //description
                                                detailsTime, //timstamp (ms)
                                                sum, //sum
                                                string.Empty, //enum text
                                                true, //is condition
                                                0, //alarm count
                                                tmpReportTime,
                                                key.ToFileTime(),
                                                period[i].Value, //avr
                                                period[i].Value, //min
                                                period[i].Value, //max
                                                string.Empty);

                                            // The counter only tells whether any detail row was
                                            // added for this period.
                                            totalRecords++;
                                        }
                                    }
                                }

                                //insert row into report
                                DateTime pt = GetPeriodStartTime(key, tr, reportDef.CustomTimeResolution);
                                // The period's start and last time are worked out again from the
                                // key, and a display label is built for the start.
                                DateTime ldtTime = GetPeriodLastTime(pt, tr, reportDef.CustomTimeResolution);
                                detailsTime = GetDisplayTime(pt, (ReportTimeReolution)reportDef.TimeResolution, 0);

                                // Average is sum divided by totalSeconds, the span from the start
                                // point to the end point. For example, [01:00=3, 01:15=5, 01:40=7,
                                // end 02:00=7] gives 3·900+5·1500+7·1200=18600, and
                                // 18600/3600≈5.17, with min 5 and max 7. A zero span makes the
                                // double division give NaN or infinity instead of throwing.
                                if ((bool)reportDef.ShowDetails == false)
                                {
                                    dataset.Data.AddDataRow(elementRow, 
                                        ldtTime, //time
                                        sum / totalSeconds, //value
                                        string.Empty, //status
                                        totalSeconds, //hits
                                        string.Empty, //description
                                        detailsTime, //timstamp (ms)
                                        sum, //sum
                                        string.Empty, //enum text
                                        false, //is condition
                                        0, //alarm count
                                        tmpReportTime,
                                        key.ToFileTime(),
                                        sum / totalSeconds, //avr
                                        min, //min,
                                        max, //max
                                        string.Empty);
                                }
                                else //show detailes
                                {
                                    // In details mode, a period with no recorded points still gets
                                    // one row, with NaN value, minimum and maximum but a filled
                                    // sum and average.
                                    if (totalRecords == 0)
                                    {
                                        dataset.Data.AddDataRow(elementRow, 
                                            ldtTime, //time
                                            Double.NaN, //value
                                            string.Empty, //status
                                            totalSeconds, //hits
                                            string.Empty, //description
                                            detailsTime, //timstamp (ms)
                                            sum, //sum
                                            string.Empty, //enum text
                                            false, //is condition
                                            0, //alarm count
                                            tmpReportTime,
                                            key.ToFileTime(),
                                            sum / totalSeconds, //avr
                                            Double.NaN, //min,
                                            Double.NaN, //max
                                            string.Empty);
                                    }
                                }
                            } //if (periods.TryGetValue(key, out period))
                        }
                    }
                }
            }

            // The rows are committed before the table is handed to the report as the
            // "AnalogOutputData" source.
            dataset.AcceptChanges();
            
            SetDataSource("AnalogOutputData", dataset.Data);
        }

        public override async Task FillExtraParameters(Dictionary<string, object> parameters)
        {
            AnalogOutputReportDef reportDef = this.reportDef;
            // Without settings, no parameters are added.
            if (reportDef == null)
            {
                return;
            }

            // Add throws if any of these keys is already in the dictionary.
            parameters.Add("NoData", SytarexDictionary.Reports_NoDataInRange);
            parameters.Add("ShowAverage", reportDef.ShowAverage);
            parameters.Add("ShowMinimum", reportDef.ShowMinimum);
            parameters.Add("ShowMaximum", reportDef.ShowMaximum);
            parameters.Add("ShowDetails", reportDef.ShowDetails);

            //tables depend on type
            int reportGroup1 = 0;
            int reportGroup2 = 0;

            //tables depend from report and report resolution
            if (reportDef.ReportGrouping == (int)AnalogOutputReportGrouping.Valve)
            {
                // A Custom resolution always sets the first group to 0. The two groupings swap
                // codes 1 and 2: Valve uses 1 for the time group and 2 for details, and the other
                // grouping uses 2 and 1.
                if (reportDef.TimeResolution == (int)ReportTimeReolution.Custom)
                {
                    reportGroup1 = 0;
                }
                else
                {
                    reportGroup1 = 1;
                }

                if ((bool)reportDef.ShowDetails)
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
                if (reportDef.TimeResolution == (int)ReportTimeReolution.Custom)
                {
                    reportGroup1 = 0;
                }
                else
                {
                    reportGroup1 = 2;
                }

                if ((bool)reportDef.ShowDetails)
                {
                    reportGroup2 = 1;
                }
                else
                {
                    reportGroup2 = 0;
                }
            }

            // Both codes are 0 when the resolution is Custom and details are off.
            parameters.Add("ReportGroup1", reportGroup1);
            parameters.Add("ReportGroup2", reportGroup2);

            parameters.Add("TotalText", SytarexDictionary.Reports_Total);
        }
    }
}
