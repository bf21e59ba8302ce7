/*
 * Builds the meter flow report: it fetches flow history for the meters in the definition, splits
 * each meter's history into report periods and turns each period into rows of a MeterFlowData set.
 * A definition is given directly or deserialized from XML by a constructor, and RunReport then
 * works in fixed stages: fetch, convert to local time and sort, bucket by period, add opening and
 * closing points to each bucket, then integrate the values into sums, averages, minimum and
 * maximum. FillExtraParameters reads the same definition to pass display flags and grouping ids to
 * the report. RunReport expects FirstTime and LastTime to be set by PrepareReport before it uses
 * them.
 */
using SYTAREX.Application.Reports.Reports.InputsOutputs.MeterFlowReport;
using SYTAREX.Application.Reports.Reports.MeterAccReport;
using SYTAREX.Common;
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
    public class ManageMeterFlowReport : ManageReport
    {
        /// <summary>
        /// Definition read by RunReport, GetHistoryRecord and FillExtraParameters; set once by
        /// whichever constructor is used.
        /// </summary>
        MeterFlowReportDef reportDef;

        public ManageMeterFlowReport(ReportDefinition rd)
            : base(rd.Name, "InputsOutputs.MeterFlowReport.MeterFlowReport", rd.Description)
        {
            // The stored Definition string is XML that is deserialized into the typed meter flow
            // definition.
            MeterFlowReportDef def = GetReportDefinition(rd);
            reportDef = def;
        }

        public ManageMeterFlowReport(MeterFlowReportDef rd)
            : base(string.Empty, "InputsOutputs.MeterFlowReport.MeterFlowReport", string.Empty)
        {
            reportDef = rd;
        }

        MeterFlowReportDef GetReportDefinition(ReportDefinition rd)
        {
            return SYTAREX.Common.XmlHelper.DeserializeFromXML<MeterFlowReportDef>(rd.Definition);
        }

        private static void SortHistory(List<ChartPointData> historyData)
        {
            // Sorts the list in place by ascending time; points with equal times may end up in any
            // order, since List.Sort is not stable.
            historyData.Sort((a1, a2) => a1.Time.CompareTo(a2.Time));
        }

        private Dictionary<int, EventType> eventTypes { get; set; }

        public override async Task RunReport(CancellationToken cts)
        {
            // Paired with RestoreCurrentLang, which runs only after the chart data fetch has
            // finished.
            this.StoreCurrentLang();

            this.ReportName = SytarexDictionary.Reports_MeterFlowReport;

            // call the virtual method.
            await this.PrepareReport(this.reportDef);

            List<ChartElement> elements = new List<ChartElement>();

            // With no elements the method returns before SetDataSource, so no data source is set
            // for the report.
            if (reportDef.Elements == null || reportDef.Elements.Count == 0)
            {
                return;
            }

            // Each configured id is requested as a MeterDI element with property 0.
            foreach (int inst in reportDef.Elements)
            {
                elements.Add(new ChartElement()
                {
                    ElementId = inst,
                    ElementType = IccEntityType.MeterDI,
                    Property = 0,
                });
            }

            ChartSAL cSAL = new ChartSAL();
            // CT passes the caller's cancellation token on to the fetch.
            cSAL.ForceServer = true;
            cSAL.CT = cts;


            // The range is sent in UTC and the returned points are UTC, so they are converted back
            // to local time just below.
            await cSAL.GetChartData(Utilities.GetUTC(FirstTime), Utilities.GetUTC(LastTime), elements);
            this.RestoreCurrentLang();

            foreach (int chId in cSAL.HistoryData.Keys)
            {
                List<ChartPointData> points = cSAL.HistoryData[chId];
                for (int i = 0; i < points.Count; i++)
                {
                    // Each point is rebuilt with a local time and its original value.
                    points[i] = new ChartPointData(Utilities.FromUTC(points[i].Time), points[i].Value);
                }
                // Later stages rely on this order: bucketing appends points as they come, and the
                // closing point of each period takes the value of the last point in its bucket.
                ManageMeterFlowReport.SortHistory(points);
            }

            Dictionary<int, MeterLookupData> meterList = new Dictionary<int, MeterLookupData>();
            foreach (MeterLookupData md in cSAL.MeterDIs)
            {
                meterList.Add(md.Id, md);
            }

            MeterFlowData ds = new MeterFlowData();

            foreach (MeterLookupData md in cSAL.MeterDIs)
            {
                string unit = string.Empty;

                // A missing unit leaves the abbreviation empty; the row still keeps md.FlowUnit,
                // the unit that values are converted to later.
                Domain.Unit u = CacheData.Cache.GetUnit(md.FlowUnit);
                if (u != null)
                {
                    unit = u.Abbreviation;
                }
                ds.Element.AddElementRow(md.Id, md.Name, unit, md.Description, md.FlowUnit, md.DecimalPlaces);
            }

            MeterFlowReportDef rd = reportDef;

            ReportTimeReolution fgr;
            fgr = (ReportTimeReolution)rd.TimeResolution;

            DateTime rangeStartTime = FirstTime, rangeEndTime = LastTime;
            int secondsDelta;
            TimeDeltaType tdt = TimeDeltaType.Seconds;

            // Gives the aligned start and end of the whole range and the step between periods.
            // secondsDelta is a count in the unit chosen by tdt, so with TimeDeltaType.Month and 1
            // the periods are one month apart.
            GetReportPeriodTime(FirstTime, LastTime,
                (ReportTimeReolution)rd.TimeResolution,
                rd.CustomTimeResolution, out rangeStartTime, out rangeEndTime, out secondsDelta, out tdt);


            Dictionary<int, Dictionary<DateTime, List<ChartPointData>>> historyPoints =
                new Dictionary<int, Dictionary<DateTime, List<ChartPointData>>>();

            foreach (int chId in reportDef.Elements)
            {
                // Add throws on a repeated key, so the element ids in the definition have to be
                // distinct.
                historyPoints.Add(chId, new Dictionary<DateTime, List<ChartPointData>>());
                DateTime rangeTime = rangeStartTime;
                // Period starts run from rangeStartTime up to, but not including, rangeEndTime;
                // with a one-day step from 1 Jan to 4 Jan the keys are 1, 2 and 3 Jan.
                while (rangeTime < rangeEndTime)
                {
                    historyPoints[chId].Add(rangeTime, new List<ChartPointData>());

                    switch (tdt)
                    {
                        case TimeDeltaType.Seconds:
                            rangeTime = rangeTime.AddSeconds(secondsDelta);
                            break;
                        case TimeDeltaType.Day:
                            rangeTime = rangeTime.AddDays(secondsDelta);
                            break;
                        case TimeDeltaType.Month:
                            rangeTime = rangeTime.AddMonths(secondsDelta);
                            break;
                        case TimeDeltaType.Year:
                            rangeTime = rangeTime.AddYears(secondsDelta);
                            break;
                    }
                }
            }

            // HistoryData is keyed by channel id; Channels maps each channel to the element id
            // that the buckets are keyed by.
            foreach (int chId in cSAL.HistoryData.Keys)
            {
                // Library id.
                int libId = cSAL.Channels[chId].ElementId;

                // look in the dictionary for the count object.
                Dictionary<DateTime, List<ChartPointData>> countObj = null;
                // History for an element that has no buckets is ignored.
                if (historyPoints.TryGetValue(libId, out countObj))
                {

                    // Get the list of history data for the channel.
                    List<ChartPointData> pd;

                    // Iterate the history data for the counter/channel.
                    foreach (ChartPointData p in cSAL.HistoryData[chId])
                    {
                        // A point is filed under the start of its period; if that start is not a
                        // bucket key (outside the range) the point is dropped.
                        DateTime reportTime = GetPeriodStartTime(p.Time, fgr, reportDef.CustomTimeResolution);
                        if (countObj.TryGetValue(reportTime, out pd))
                        {
                            pd.Add(p);
                        }
                    }
                }
            }

            // Inserting the NaN where needed.
            foreach (int chId in cSAL.HistoryData.Keys)
            {
                // Library id.
                int libId = cSAL.Channels[chId].ElementId;

                // look in the dictionary for the count object.
                Dictionary<DateTime, List<ChartPointData>> countObj = null;
                if (historyPoints.TryGetValue(libId, out countObj))
                {

                    // Get the list of history data for the channel.
                    List<ChartPointData> pd = null;

                    // Starts as NaN so that the first period opens with an unknown value, then
                    // carries each period's last value into the next period of the same channel.
                    double lastValue = double.NaN;

                    // For each period we are puting a point to the start and end of the period to get the shape for the chart.
                    foreach (DateTime rtTime in countObj.Keys)
                    {
                        if (countObj.TryGetValue(rtTime, out pd))
                        {
                            // Inserted at index 0 because the bucket is time-sorted and this point
                            // has the period start time.
                            pd.Insert(0, new ChartPointData(rtTime, lastValue));
                            // After the loop lastValue holds the bucket's last value, or the
                            // carried value if the period had no readings.
                            foreach (ChartPointData var in pd)
                            {
                                lastValue = var.Value;
                            }
                            // After this every bucket holds at least two points: the opening one
                            // at the period start and the closing one at the period end.
                            DateTime rtEndTime = GetPeriodLastTime(rtTime, fgr, reportDef.CustomTimeResolution);
                            pd.Add(new ChartPointData(rtEndTime, lastValue));
                        }
                    }
                }
            }

            //// Fill the points to the report data table.
            foreach (int chnId in cSAL.HistoryData.Keys)
            {
                // Library id.
                int libId = cSAL.Channels[chnId].ElementId;

                // look in the dictionary for the count object.
                Dictionary<DateTime, List<ChartPointData>> countObj = null;
                if (historyPoints.TryGetValue(libId, out countObj))
                {
                    List<ChartPointData> pd = null;

                    // the first historical data time.
                    DateTime firstHisTime = DateTime.MinValue;


                    // value of the last data in previous period.
                    double lastValue = double.NaN;

                    // Rows were added per meter returned by the fetch; a channel whose element has
                    // no row produces no data.
                    MeterFlowData.ElementRow er = ds.Element.FindById(libId);

                    if (er == null)
                    {
                        continue;
                    }
                    // Iterate the meters report periodes.
                    foreach (DateTime rtTime in countObj.Keys)
                    {
                        if (countObj.TryGetValue(rtTime, out pd))
                        {
                            if (pd.Count == 0)
                            {
                                continue;
                            }

                            // The opening point, whose value was carried from the previous period;
                            // it is the rate for the first segment.
                            double cValue = pd[0].Value;
                            if (!double.IsNaN(cValue))
                            {
                                // Values are stored in litres per hour and converted to the meter's flow
                                // unit; NaN is skipped so that the missing-data marker is kept.
                                cValue = UnitBL.Convert(Unit.Units.LiterPerHour, (Unit.Units)er.Unit, cValue);
                            }

                            // First data time.
                            firstHisTime = pd[0].Time;

                            // lastValue is the rate in force since firstHisTime; each later point
                            // closes one segment at that rate.
                            lastValue = cValue;

                            // NaN means not set yet. sum is a rate multiplied by seconds, so it
                            // stays in the meter's flow unit times seconds.
                            double sum = double.NaN, min = double.NaN, max = double.NaN;

                            string strTime = string.Empty;

                            //// used for the chart to differet two series - with NaN values and without.
                            string groupName = string.Format("{0} {1} - {2} {3}", pd[0].Time.ToShortDateString(),
                                                                         pd[0].Time.ToShortTimeString(),
                                                                        pd[pd.Count - 1].Time.ToShortDateString(),
                                                                         pd[pd.Count - 1].Time.ToShortTimeString());

                            // Seconds from the period start to the period end, i.e. the span that
                            // averages are taken over.
                            int extraRec = 0, totalSpanTime = (int)(pd[pd.Count - 1].Time - pd[0].Time).TotalSeconds; ;

                            // Total span in seconds of the report period.

                            for (int pni = 1; pni < pd.Count; pni++)
                            {
                                //// Check whether we need to show the NaN indication. This indication (bar with height zero) is needed
                                ////  when we show a detailed report and there is timespan between wto values (or more) 

                                DateTime ptime = pd[pni].Time;

                                // this can happen first point time less the first history time.
                                if (ptime < firstHisTime)
                                {
                                    ptime = firstHisTime;
                                }

                                // Time difference of current point from previous.
                                int timeDelta = (int)(ptime - firstHisTime).TotalSeconds;

                                // A segment with a known rate adds rate × seconds. In detail mode
                                // the sum is reset for each segment so each detail row holds only
                                // its own part. A segment with an unknown rate sets sum to 0,
                                // dropping anything counted before in the period.
                                if (!double.IsNaN(lastValue))
                                {
                                    if (double.IsNaN(sum) || (bool)reportDef.ShowDetails)
                                    {
                                        sum = lastValue * timeDelta;
                                    }
                                    else
                                    {
                                        sum += lastValue * timeDelta;
                                    }
                                }
                                else
                                {
                                    sum = 0;
                                }

                                // Values are converted per point, so min and max are in the
                                // meter's unit and cover the readings and the closing point but
                                // not the carried opening value.
                                cValue = pd[pni].Value;

                                if (!double.IsNaN(cValue))
                                {
                                    cValue = UnitBL.Convert(Unit.Units.LiterPerHour, (Unit.Units)er.Unit, cValue);
                                }

                                if (double.IsNaN(min))
                                {
                                    min = cValue;
                                }
                                if (double.IsNaN(max))
                                {
                                    max = cValue;
                                }

                                // A NaN value does not change a min or max that is already set,
                                // since comparisons with NaN are false.
                                if (!double.IsNaN(min) && min > cValue)
                                {
                                    min = cValue;
                                }

                                if (!double.IsNaN(max) && max < cValue)
                                {
                                    max = cValue;
                                }

                                lastValue = cValue;
                                // The next segment is measured from this point.
                                firstHisTime = pd[pni].Time;

                                // In case we created the detailed report and already counted the length of the selected period.
                                // can happen that this is last history record to count. We will count this end.. with the number of seconfds to the end
                                // of period.                                

                                if ((bool)reportDef.ShowDetails && pni == pd.Count - 2)
                                {
                                    // endDelta is the time from the last real reading to the
                                    // closing point, so the last detail row also takes in the tail
                                    // of the period.
                                    int endDelta = (int)(pd[pni + 1].Time - firstHisTime).TotalSeconds;

                                    if (!double.IsNaN(lastValue))
                                    {
                                        if (double.IsNaN(sum))
                                        {
                                            sum = lastValue * endDelta;
                                        }
                                        else
                                        {
                                            sum += lastValue * endDelta;
                                        }
                                    }
                                    else
                                    {
                                        sum = 0;
                                    }

                                    timeDelta += endDelta;
                                }
                                // Detail rows are written for every point except the closing one,
                                // with the point's own value as average, minimum and maximum.
                                if (pni < pd.Count - 1 && (bool)reportDef.ShowDetails)
                                {
                                    strTime = pd[pni].Time.ToShortDateString() + " " + pd[pni].Time.ToShortTimeString();

                                    // A detail row is added only if none exists yet for this
                                    // element, time and flag true.
                                    if (ds.Data.FindByElementIdTimeOriginalRecord(libId, pd[pni].Time, true) == null)
                                    {
                                        ds.Data.AddDataRow(er, pd[pni].Time,
                                            cValue, // average
                                            String.Empty,
                                            timeDelta, // actual time
                                            string.Empty,
                                            strTime,
                                            sum,
                                            string.Empty,
                                            true,
                                            0,
                                             groupName,
                                            rtTime.ToFileTime(),//reportId,
                                            cValue, // average
                                            cValue, // min
                                            cValue, // max
                                            string.Empty);

                                        // Counts detail rows so that a period without any still
                                        // gets one summary row below.
                                        extraRec++;
                                    }
                                }
                            }

                            //// convert the start and end time to the according periode.
                            DateTime startTime = GetPeriodStartTime(rtTime, fgr, reportDef.CustomTimeResolution);
                            // Summary rows are stamped with the last time of the period, while
                            // rtTime.ToFileTime() ties all rows of a period together.
                            DateTime endTime = GetPeriodLastTime(startTime, fgr, reportDef.CustomTimeResolution);

                            //// the time string to display at the chart.
                            strTime = GetDisplayTime(startTime, (ReportTimeReolution)rd.TimeResolution, 0);

                            // Example: rate 2 from the start, a reading of 4 at 30 minutes, and a
                            // period of 3600 seconds give sum = 2×1800 + 4×1800 = 10800 and
                            // average 10800 / 3600 = 3.
                            if (!(bool)reportDef.ShowDetails)
                            {
                                ds.Data.AddDataRow(er, endTime,
                                    sum / totalSpanTime,// average
                                    String.Empty,
                                    totalSpanTime,// actual time
                                    string.Empty,
                                    strTime,
                                    sum,
                                    string.Empty,
                                    false,
                                    0,
                                    groupName,
                                    rtTime.ToFileTime(),//reportId,
                                    sum / totalSpanTime,// average
                                    min, // min
                                    max, // max
                                    string.Empty);
                            }
                            else
                            {
                                // In detail mode a period without detail rows gets one row with
                                // NaN average, minimum and maximum in their first columns and the
                                // integrated sum.
                                if (extraRec == 0)
                                {
                                    ds.Data.AddDataRow(er, endTime,
                                        double.NaN,
                                        String.Empty,
                                        totalSpanTime,// actual time
                                        string.Empty,
                                        strTime,
                                        sum,
                                        string.Empty,
                                        false,
                                        0,
                                         groupName,
                                        rtTime.ToFileTime(),//reportId,
                                        sum / totalSpanTime,// average
                                        double.NaN, // min
                                        double.NaN, // max
                                        string.Empty);
                                }
                            }
                        }
                    }
                }
            }
            // Marks all added rows as unchanged before the table is handed to the report.
            ds.AcceptChanges();

            // The table is registered under the name MeterFlowData.
            this.SetDataSource("MeterFlowData", ds.Data);
        }


        /// <summary>
        /// Finds the accumulated-data row of a meter and entity type for the period that contains
        /// dateTime. Times before FirstTime are moved up to it, so they map to the first period.
        /// The lookup uses the period start time, and null means no such row.
        /// </summary>
        MeterAccData.AccDataRow GetHistoryRecord(MeterAccData ds, int meterId, int entityType, DateTime dateTime,
            ReportTimeReolution timeResolution)
        {

            if (dateTime < FirstTime)
            {
                dateTime = FirstTime;
            }

            DateTime endPeriodTime = GetPeriodStartTime(dateTime,
                timeResolution, reportDef.CustomTimeResolution);

            return ds.AccData.FindByEntityIdTimeEntityType(meterId, endPeriodTime, entityType);
        }

        public override async Task FillExtraParameters(Dictionary<string, object> parameters)
        {
            MeterFlowReportDef def = reportDef;
            // Without a definition nothing is added, not even the NoData and TotalText strings.
            if (def == null)
            {
                return;
            }

            // Each key may be added only once; Add throws if parameters already holds it.
            parameters.Add("NoData", SytarexDictionary.Reports_NoDataInRange);

            parameters.Add("ShowAverage", def.ShowAverage);
            parameters.Add("ShowMinimum", def.ShowMinimum);
            parameters.Add("ShowMaximum", def.ShowMaximum);
            parameters.Add("ShowDetails", def.ShowDetails);

            int ReportGroup1 = 0;
            int ReportGroup2 = 0;

            // Grouping ids by case: by period gives group 1 = 0 for resolution 0, else 1, and
            // group 2 = 2 with details, else 0. By element gives group 1 = 0 or 2 and group 2 = 1
            // or 0.
            if (def.ReportGrouping == 0) // groupping by period.
            {
                if (def.TimeResolution == 0) // reporting an intervel
                {
                    ReportGroup1 = 0;
                }
                else
                {
                    ReportGroup1 = 1;
                }

                if ((bool)reportDef.ShowDetails)
                {
                    ReportGroup2 = 2; // the detail id.
                }
                else
                {
                    ReportGroup2 = 0;
                }
            }
            else // grouping by element.
            {
                if (def.TimeResolution == 0) // reporting an intervel
                {
                    ReportGroup1 = 0;
                }
                else
                {
                    ReportGroup1 = 2;
                }

                if ((bool)reportDef.ShowDetails)
                {
                    ReportGroup2 = 1; // the detail id.
                }
                else
                {
                    ReportGroup2 = 0;
                }
            }
            parameters.Add("ReportGroup1", ReportGroup1);
            parameters.Add("ReportGroup2", ReportGroup2);

            parameters.Add("TotalText", SytarexDictionary.Reports_Total);
        }
    }
}
