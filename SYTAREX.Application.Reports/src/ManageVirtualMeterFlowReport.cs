/*
 * Builds the virtual meter flow report: it reads flow history for each virtual meter in the report
 * definition, splits it into report periods and turns each period into one summary row or into one
 * row per reading. RunReport fetches the data through ChartSAL, converts times from UTC and sorts
 * them, and fills per-meter period buckets. It then carries the last known value across period
 * edges and integrates value over time to get totals, averages, minimum and maximum, which become
 * the VirtualMeterFlowData source. The reportDef field, set by either constructor, drives both
 * RunReport and FillExtraParameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Interfaces.ReportDef;
using SYTAREX.Service.Interfaces.ReportDef.ChartReport;
using SYTAREX.Common;
using SYTAREX.Application.Reports.Reports.InputsOutputs.VirtualMeterFlowReport;
using System.Threading;
using System.Threading.Tasks;

namespace SYTAREX.Application.Reports
{
    public class ManageVirtualMeterFlowReport : ManageReport
    {
        /// <summary>
        /// Definition shared by RunReport and FillExtraParameters; either constructor sets it, and
        /// FillExtraParameters adds nothing while it is still null.
        /// </summary>
        private VirtualMeterFlowReportDef reportDef = null;

        /// <summary>
        /// List of types of events registered.
        /// </summary>
        private Dictionary<int, EventType> eventTypes { get; set; }

        /// <summary>
        /// Constructor for create a report from a definition.
        /// </summary>
        /// <param name="rd">Report definition.</param>
        public ManageVirtualMeterFlowReport(ReportDefinition rd) : base(rd.Name, "InputsOutputs.VirtualMeterFlowReport.VirtualMeterFlowReport", rd.Description)
        {
            // Set the report definition.
            VirtualMeterFlowReportDef reportDef = this.GetReportDefinition(rd);
            this.reportDef = reportDef;
        }

        /// <summary>
        /// Constructor for preview report.
        /// </summary>
        /// <param name="rd">Report deffinition</param>
        public ManageVirtualMeterFlowReport(VirtualMeterFlowReportDef rd) : base(String.Empty, "InputsOutputs.VirtualMeterFlowReport.VirtualMeterFlowReport", String.Empty)
        {
            // Set the report definition.
            this.reportDef = rd;
        }

        /// <summary>
        /// Obtiene el objeto ReportDefinition de la BD y lo desserializa en un objeto VirtualMeterFlowReportDef.
        /// </summary>
        /// <param name="rd">Objeto ReportDefinition de BD.</param>
        /// <returns>El objeto VirtualMeterFlowReportDef serializado.</returns>
        private VirtualMeterFlowReportDef GetReportDefinition(ReportDefinition rd)
        {
            VirtualMeterFlowReportDef report;

            // The whole definition is stored as XML in rd.Definition, and deserializing it yields
            // every setting RunReport later reads, such as Elements, TimeResolution and
            // ShowDetails.
            report = XmlHelper.DeserializeFromXML<VirtualMeterFlowReportDef>(rd.Definition);

            return report;
        }

        /// <summary>
        /// Metodo que ordena una lista de <see cref="ChartPointData"/>
        /// </summary>
        /// <param name="historyData">Lista a ordenar</param>
        private static void SortHistory(List<ChartPointData> historyData)
        {
            // Sorts in place by Time, ascending only; RunReport relies on this order so that
            // points enter each period bucket already in time order, which the step-by-step
            // integration needs.
            historyData.Sort((a1, a2) =>
            {
                return a1.Time.CompareTo(a2.Time);
            });
        }

        /// <summary>
        /// Run the report.
        /// </summary>
        public async override Task RunReport(CancellationToken cts)
        {
            // The current language is stored here and restored once the chart data has arrived,
            // before any rows are built.
            this.StoreCurrentLang();

            // Set the report name.
            this.ReportName = SytarexDictionary.Reports_VirtualMeterFlowReport;

            await this.PrepareReport(this.reportDef);

            List<ChartElement> channels = new List<ChartElement>();

            // With no elements configured the method stops here, after PrepareReport, without
            // setting any data source.
            if ((this.reportDef.Elements == null) || (this.reportDef.Elements.Count == 0))
            {
                return;
            }

            foreach (int id in this.reportDef.Elements)
            {
                // Each virtual meter becomes one chart channel with property 0; later steps map
                // each channel in HistoryData back to its meter through
                // Channels[channelId].ElementId.
                channels.Add(new ChartElement { ElementId = id, ElementType = IccEntityType.VirtualMeter, Property = 0 });
            }

            ChartSAL chartSAL = new ChartSAL();
            chartSAL.ForceServer = true;
            // The cancellation token is handed to the data access object before the fetch, and the
            // range is converted to UTC for the query.
            chartSAL.CT = cts;

            await chartSAL.GetChartData(Utilities.GetUTC(this.FirstTime), Utilities.GetUTC(this.LastTime), channels);

            this.RestoreCurrentLang();

            // Points come back with UTC times; each is rebuilt with local time, then the list is
            // sorted so that bucketing and integration see points in time order.
            foreach (int channelId in chartSAL.HistoryData.Keys)
            {
                List<ChartPointData> tmpViewHistory = chartSAL.HistoryData[channelId];

                for (int i = 0; i < tmpViewHistory.Count; i++)
                {
                    tmpViewHistory[i] = new ChartPointData(Utilities.FromUTC(tmpViewHistory[i].Time), tmpViewHistory[i].Value);
                }

                ManageVirtualMeterFlowReport.SortHistory(tmpViewHistory);
            }

            Dictionary<int, MeterLookupData> vmeters = new Dictionary<int, MeterLookupData>();

            foreach (MeterLookupData virtualMeter in chartSAL.VirtualMeters)
            {
                vmeters.Add(virtualMeter.Id, virtualMeter);
            }

            // One Element row per virtual meter returned by the fetch, with the flow unit's
            // abbreviation, or an empty string when the cache has no such unit; the average step
            // skips any meter without a row here.
            VirtualMeterFlowData ds = new VirtualMeterFlowData();

            foreach (MeterLookupData virtualMeter in chartSAL.VirtualMeters)
            {
                String unit = String.Empty;
                Unit u = CacheData.Cache.GetUnit(virtualMeter.FlowUnit);

                if (u != null)
                {
                    unit = u.Abbreviation;
                }

                ds.Element.AddElementRow(virtualMeter.Id, virtualMeter.Name, unit, virtualMeter.Description, virtualMeter.FlowUnit, virtualMeter.DecimalPlaces);
            }

            VirtualMeterFlowReportDef rd = this.reportDef;

            ReportTimeReolution resolution = (ReportTimeReolution)rd.TimeResolution;

            DateTime firstTime = this.FirstTime;
            DateTime lastTime = this.LastTime;

            TimeDeltaType deltaType = TimeDeltaType.Seconds;
            // GetReportPeriodTime replaces both bounds with the period-aligned range and gives the
            // step between periods as a count (delta) and a unit (deltaType).
            this.GetReportPeriodTime(this.FirstTime, this.LastTime, resolution, rd.CustomTimeResolution, out firstTime, out lastTime, out int delta, out deltaType);

            // Add the report time intervales
            Dictionary<int, Dictionary<DateTime, List<ChartPointData>>> interval = new Dictionary<int, Dictionary<DateTime, List<ChartPointData>>>();
            // Builds one empty bucket per period for every configured meter, keyed by period
            // start; for example, a range of 00:00 to 03:00 with a 3600-second delta gives keys
            // 00:00, 01:00 and 02:00, because lastTime itself is excluded. A meter id listed twice
            // makes interval.Add throw.
            foreach (int channelId in this.reportDef.Elements)
            {
                interval.Add(channelId, new Dictionary<DateTime, List<ChartPointData>>());
                for (DateTime dt = firstTime; dt < lastTime; /* nop */)
                {
                    interval[channelId].Add(dt, new List<ChartPointData>());

                    switch (deltaType)
                    {
                        case TimeDeltaType.Seconds:
                            dt = dt.AddSeconds(delta);
                            break;

                        case TimeDeltaType.Day:
                            dt = dt.AddDays(delta);
                            break;

                        case TimeDeltaType.Month:
                            dt = dt.AddMonths(delta);
                            break;

                        case TimeDeltaType.Year:
                            dt = dt.AddYears(delta);
                            break;
                    }
                }
            }

            // Fill the report intervalas with the chart points readed
            foreach (int channelId in chartSAL.HistoryData.Keys)
            {
                // Get the virtual meter Id owner of channelId
                int virtualMeterId = chartSAL.Channels[channelId].ElementId;

                // Get the owner channel history
                Dictionary<DateTime, List<ChartPointData>> historyVMInterval = null;
                // Each point goes to the bucket whose key equals its period start; a point whose
                // period start is not a key, such as one outside the aligned range, is dropped.
                // Because each history list is sorted, every bucket stays in time order.
                if (interval.TryGetValue(virtualMeterId, out historyVMInterval))
                {
                    List<ChartPointData> historyVMIntervalEntry = null;

                    foreach (ChartPointData data in chartSAL.HistoryData[channelId])
                    {
                        DateTime reportStartPeriod = this.GetPeriodStartTime(data.Time, resolution, this.reportDef.CustomTimeResolution);

                        // Fill the report interval with the current history data.
                        if (historyVMInterval.TryGetValue(reportStartPeriod, out historyVMIntervalEntry))
                        {
                            historyVMIntervalEntry.Add(data);
                        }
                    }
                }
            }

            // Carry the last known value to the start and the end of every period.
            foreach (int channelId in chartSAL.HistoryData.Keys)
            {
                // Get the virtual meter Id owner of channelId
                int virtualMeterId = chartSAL.Channels[channelId].ElementId;

                // Get the owner channel history
                Dictionary<DateTime, List<ChartPointData>> historyVM = null;
                // Each bucket gets a leading point at its own start, holding the value in force
                // when it opened (the preceding bucket's last value, or NaN for the first bucket),
                // and a trailing point at its period end holding its own last value. Example: if
                // the previous bucket ends at 3 and bucket 00:00 holds (00:10, 5) and (00:40, 7),
                // it becomes (00:00, 3), (00:10, 5), (00:40, 7), (end, 7). An empty bucket just
                // carries 3 through, so every bucket has at least two points.
                if (interval.TryGetValue(virtualMeterId, out historyVM))
                {
                    List<ChartPointData> historyVMEntry = null;
                    double lastValue = Double.NaN;

                    foreach (DateTime key in historyVM.Keys)
                    {
                        if (historyVM.TryGetValue(key, out historyVMEntry))
                        {
                            historyVMEntry.Insert(0, new ChartPointData(key, lastValue));
                            foreach (ChartPointData value in historyVMEntry)
                            {
                                lastValue = value.Value;
                            }

                            DateTime lastTimeValue = this.GetPeriodLastTime(key, resolution, this.reportDef.CustomTimeResolution);
                            historyVMEntry.Add(new ChartPointData(lastTimeValue, lastValue));
                        }
                    }
                }
            }

            // Calculate the Average
            foreach (int channelId in chartSAL.HistoryData.Keys)
            {
                // Get the virtual meter Id owner of channelId
                int virtualMeterId = chartSAL.Channels[channelId].ElementId;

                // Get the owner channel history
                Dictionary<DateTime, List<ChartPointData>> historyVM = null;
                // Integrates each bucket as a step function: every value holds until the next
                // point's time, so runtime sums value times seconds after converting from cubic
                // metres per hour to the meter's unit. Continuing the example with no unit change:
                // 3×600 + 5×1800 + 7×1200 = 19200 over an intervalSeconds of 3600, an average of
                // about 5.33.
                if (interval.TryGetValue(virtualMeterId, out historyVM))
                {
                    List<ChartPointData> historyVMEntry = null;
                    DateTime previousTime = DateTime.MinValue;
                    double previousValue = Double.NaN;

                    // Buscar el virtual meter asociado a este canal
                    var element = ds.Element.FindById(virtualMeterId);
                    // Meters without an Element row are skipped, since every data row below is
                    // attached to that element row.
                    if (element == null)
                    {
                        continue;
                    }
                    foreach (DateTime key in historyVM.Keys)
                    {
                        if (historyVM.TryGetValue(key, out historyVMEntry) == false || (historyVMEntry.Count == 0))
                        {
                            continue;
                        }

                        // The leading carried point seeds previousValue; it counts toward runtime
                        // but not toward minimum or maximum, which see only points from index 1
                        // on, including the trailing end point.
                        double convValue = historyVMEntry[0].Value;
                        if (!Double.IsNaN(convValue))
                        {
                            // Values are converted from cubic metres per hour to the meter's flow unit
                            // before they are weighted by time.
                            convValue = UnitBL.Convert(Unit.Units.CubicMeterPerHour, (Unit.Units)element.Unit, convValue);
                        }

                        previousTime = historyVMEntry[0].Time;
                        previousValue = convValue;
                        double runtime = Double.NaN;
                        double maximum = Double.NaN;
                        double minimum = Double.NaN;
                        string parameters = String.Empty;
                        string time = string.Empty;

                        DateTime endTime = historyVMEntry[historyVMEntry.Count - 1].Time;
                        // Length of the whole bucket, from the carried start point to the trailing
                        // end point; the summary average divides runtime by it.
                        int intervalSeconds = (int)(endTime - historyVMEntry[0].Time).TotalSeconds;
                        int added = 0;
                        // The label spans the carried start point and the trailing end point, in
                        // the current culture's short date and time formats.
                        parameters = String.Format("{0} {1} - {2} {3}", historyVMEntry[0].Time.ToShortDateString(), historyVMEntry[0].Time.ToShortTimeString(), historyVMEntry[historyVMEntry.Count - 1].Time.ToShortDateString(), historyVMEntry[historyVMEntry.Count - 1].Time.ToShortTimeString());
                        for (int i = 1; i < historyVMEntry.Count; i++)
                        {
                            DateTime nowTime = historyVMEntry[i].Time;

                            // The time is clamped so that a point earlier than the previous one
                            // adds zero seconds rather than a negative span.
                            if (nowTime < previousTime)
                            {
                                nowTime = previousTime;
                            }

                            int seconds = (int)(nowTime - previousTime).TotalSeconds;

                            // With ShowDetails, runtime holds only the segment that ends at point
                            // i; otherwise it keeps a running total for the period. A NaN value
                            // before the segment sets runtime to 0.
                            if (!Double.IsNaN(previousValue))
                            {
                                if (Double.IsNaN(runtime) || (bool)this.reportDef.ShowDetails == true)
                                {
                                    runtime = previousValue * seconds;
                                }
                                else
                                {
                                    runtime = runtime + (previousValue * seconds);
                                }
                            }
                            else
                            {
                                runtime = 0;
                            }

                            convValue = historyVMEntry[i].Value;
                            if (!Double.IsNaN(convValue))
                            {
                                convValue = UnitBL.Convert(Unit.Units.CubicMeterPerHour, (Unit.Units)element.Unit, convValue);
                            }

                            // A NaN minimum or maximum takes the current converted value.
                            // Comparisons with NaN are false, so a NaN reading never replaces a
                            // number already held, while a NaN first value lets the next reading
                            // take over.
                            if (Double.IsNaN(minimum))
                            {
                                minimum = convValue;
                            }
                            if (Double.IsNaN(maximum))
                            {
                                maximum = convValue;
                            }

                            if (!Double.IsNaN(minimum) && (minimum > convValue))
                            {
                                minimum = convValue;
                            }
                            if (!Double.IsNaN(maximum) && (maximum < convValue))
                            {
                                maximum = convValue;
                            }

                            previousValue = convValue;
                            previousTime = historyVMEntry[i].Time;

                            // At the last point before the trailing end point, the tail up to the
                            // period end is added to runtime and seconds, so in detail mode the
                            // final row also covers the rest of the period. In the example, the
                            // 00:40 row gets 5×1800 + 7×1200 = 17400 over 3000 seconds.
                            if (((bool)this.reportDef.ShowDetails == true) && (i == (historyVMEntry.Count - 2)))
                            {
                                int lastSeconds = (int)(historyVMEntry[i + 1].Time - previousTime).TotalSeconds;

                                if (!Double.IsNaN(previousValue))
                                {
                                    if (Double.IsNaN(runtime))
                                    {
                                        runtime = previousValue * lastSeconds;
                                    }
                                    else
                                    {
                                        runtime = runtime + (previousValue * lastSeconds);
                                    }
                                }
                                else
                                {
                                    runtime = 0;
                                }

                                seconds = seconds + lastSeconds;
                            }

                            // Detail rows cover every point except the carried start and the
                            // trailing end, using the reading for value, average, minimum and
                            // maximum. A row that already exists for the same meter and time is
                            // not added again, and added counts only the new rows.
                            if ((i < (historyVMEntry.Count - 1)) && ((bool)this.reportDef.ShowDetails == true))
                            {
                                time = historyVMEntry[i].Time.ToShortDateString() + " " + historyVMEntry[i].Time.ToShortTimeString();

                                if (ds.Data.FindByElementIdTimeOriginalRecord(virtualMeterId, historyVMEntry[i].Time, true) == null)
                                {
                                    ds.Data.AddDataRow(element, historyVMEntry[i].Time, convValue, string.Empty, seconds, String.Empty, time, runtime, string.Empty, true, 0, parameters, key.ToFileTime(), convValue, convValue, convValue, string.Empty);
                                    added++;
                                }
                            }
                        }

                        // The summary row is timed at the period end and labelled with the period
                        // start; both its value and its average are runtime divided by
                        // intervalSeconds.
                        DateTime startPeriodTime = this.GetPeriodStartTime(key, resolution, this.reportDef.CustomTimeResolution);
                        DateTime endPeriodTime = this.GetPeriodLastTime(startPeriodTime, resolution, this.reportDef.CustomTimeResolution);
                        time = this.GetDisplayTime(startPeriodTime, (ReportTimeReolution)rd.TimeResolution, 0);

                        if ((bool)this.reportDef.ShowDetails == false)
                        {
                            ds.Data.AddDataRow(element, endPeriodTime, runtime / intervalSeconds, String.Empty, intervalSeconds, String.Empty, time, runtime, string.Empty, false, 0, parameters, key.ToFileTime(), runtime / intervalSeconds, minimum, maximum, string.Empty);
                        }
                        else if (added == 0)
                        {
                            ds.Data.AddDataRow(element, endPeriodTime, Double.NaN, String.Empty, intervalSeconds, String.Empty, time, runtime, string.Empty, false, 0, parameters, key.ToFileTime(), runtime / intervalSeconds, Double.NaN, Double.NaN, string.Empty);
                        }
                    }
                }
            }

            // Commits all rows before the Data table is handed to the report as its data source.
            ds.AcceptChanges();

            this.SetDataSource("VirtualMeterFlowData", ds.Data);
        }

        /// <summary>
        /// Fill the extra parameters needed for the report to run
        /// </summary>
        /// <param name="parameters"></param>
        public async override Task FillExtraParameters(Dictionary<string, object> parameters)
        {
            // Reads only the definition, so these parameters do not depend on RunReport having
            // run.
            VirtualMeterFlowReportDef rd = this.reportDef;

            if (rd == null)
            {
                return;
            }

            parameters.Add("NoData", SytarexDictionary.Reports_NoDataInRange);
            parameters.Add("ShowAverage", rd.ShowAverage);
            parameters.Add("ShowMinimum", rd.ShowMinimum);
            parameters.Add("ShowMaximum", rd.ShowMaximum);
            parameters.Add("ShowDetails", rd.ShowDetails);

            // Group levels depend on grouping, resolution and details. With ReportGrouping 0, a
            // nonzero TimeResolution and ShowDetails true, the result is group1 = 1 and group2 =
            // 2; any other grouping gives 2 and 1. TimeResolution 0 gives group1 = 0 in both
            // branches, and without details group2 is 0.
            int group1 = 0;
            int group2 = 0;
            if (rd.ReportGrouping == 0)
            {
                if (rd.TimeResolution == 0)
                {
                    group1 = 0;
                }
                else
                {
                    group1 = 1;
                }

                if ((bool)this.reportDef.ShowDetails == true)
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
                if (rd.TimeResolution == 0)
                {
                    group1 = 0;
                }
                else
                {
                    group1 = 2;
                }

                if ((bool)this.reportDef.ShowDetails == true)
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
