/*
 * Builds an on/off report for digital inputs. RunReport fetches history for the configured inputs
 * and converts it to local time. It then buckets the points into report periods and pads each
 * bucket with boundary points that carry the state forward. Walking consecutive points, it totals
 * on-time and off-to-on switches into a typed dataset that becomes the report's data source.
 * FillExtraParameters separately supplies localized labels, display flags and grouping codes. Both
 * methods read the reportDef field that a constructor sets.
 */
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.ReportDef;
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using SYTAREX.Common;
using System.Threading.Tasks;
using System.Threading;
using SYTAREX.Application.Reports.Reports.InputsOutputs.DigitalInputReport;
using SYTAREX.Service.Interfaces.ReportDef.ChartReport;
using SYTAREXResources = SYTAREX.Resources;
using EntitiesData = SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Application.Reports
{
    /// <summary>
    /// Passes the report's resource path to the base class. Both constructors use the same path, so
    /// only the source of the definition differs.
    /// </summary>
    public class ManageDigitalInputReport : SYTAREX.Application.Reports.ManageReport
    {
        #region Members
        /// <summary>
        /// Holds the element list, time resolution and display flags that both RunReport and
        /// FillExtraParameters read.
        /// </summary>
        DigitalInputReportDef reportDef;
        #endregion Members

        #region Properties
        private Dictionary<int, EventType> eventTypes { get; set; }
        #endregion Properties

        #region Constructors
        /// <summary>
        /// Takes the name and description from the stored definition and deserializes its XML
        /// Definition text into the report settings.
        /// </summary>
        public ManageDigitalInputReport(SYTAREX.Domain.ReportDefinition rd) :
            base(rd.Name, "InputsOutputs.DigitalInputReport.DigitalInputReport", rd.Description)
        {
            DigitalInputReportDef report = GetReportDefinition(rd);
            reportDef = report;
        }
        /// <summary>
        /// Uses an in-memory definition as is, with an empty name and description.
        /// </summary>
        public ManageDigitalInputReport(SYTAREX.Service.Interfaces.ReportDef.DigitalInputReportDef rd) :
            base(string.Empty, "InputsOutputs.DigitalInputReport.DigitalInputReport", string.Empty)
        {
            this.reportDef = rd;
        }
        DigitalInputReportDef GetReportDefinition(SYTAREX.Domain.ReportDefinition rd)
        {
            return XmlHelper.DeserializeFromXML<SYTAREX.Service.Interfaces.ReportDef.DigitalInputReportDef>(rd.Definition);
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// Orders points by ascending Time. The bucketing and duration walk depend on points
        /// arriving in chronological order.
        /// </summary>
        static void SortHistory(List<ChartPointData> historyData)
        {
            historyData.Sort((a1, a2) => { return a1.Time.CompareTo(a2.Time); });
        }

        /// <summary>
        /// Produces one summary row per element and period. When ShowDetails is set, it also adds
        /// one row per recorded state point.
        /// </summary>
        public override async System.Threading.Tasks.Task RunReport(CancellationToken ct)
        {
            StoreCurrentLang();
            this.ReportName = SYTAREXResources.SytarexDictionary.Reports_DigitalInputReport;
            // PrepareReport runs before FirstTime and LastTime are read below. When the element
            // list is empty, the method returns right after it and no data source is set.
            await PrepareReport(reportDef);

            var channels = new List<ChartElement>();
            if ( reportDef.Elements == null || reportDef.Elements.Count == 0 )
                return;

            foreach (var elementId in reportDef.Elements)
            {
                // Each element becomes one digital-input chart channel with property 0, and
                // chartSal.Channels later maps these channels back to element ids.
                channels.Add(new SYTAREX.Service.Interfaces.ChartElement()
                {
                    ElementId = elementId,
                    ElementType = IccEntityType.DigitalInput,
                    Property = 0
                });
            }

            var chartSal = new ChartSAL();
            // Forces the fetch from the server and hands it the caller's cancellation token. The
            // query range is FirstTime to LastTime converted to UTC.
            chartSal.ForceServer = true;
            chartSal.CT = ct;
            await chartSal.GetChartData(Utilities.GetUTC(FirstTime), Utilities.GetUTC(LastTime), channels);

            // The current language is restored only after the fetch, so the fetch runs under the
            // language stored at the start.
            RestoreCurrentLang();

            // Localize History data
            foreach (var channelId in chartSal.HistoryData.Keys)
            {
                var hd = chartSal.HistoryData[channelId];
                for (int i = 0; i < hd.Count; i++)
                {
                    // Each point is replaced with a copy whose time is converted from UTC to local
                    // time, keeping the value. Sorting then happens on these local times.
                    hd[i] = new ChartPointData ( hd[i].Time.FromUTC(), hd[i].Value );
                }
                SortHistory(hd);
            }
            // Digital input lookup data
            var digitalInputsDictionary = new Dictionary<int, SYTAREX.Service.Interfaces.DataEntities.DigitalInputLookupData>();
            foreach (var item in chartSal.DigitalInputs)
                digitalInputsDictionary.Add(item.Id, item);

            var rpd = new DigitalInputData();

            // Load element data
            foreach (var el in chartSal.DigitalInputs)
                rpd.Element.AddElementRow(el.Id, el.Name, el.Description);

            var reqDef = this.reportDef;
            // The resolution is stored as an int in the definition and is cast to the enum
            // expected by the period helpers.
            var timeResolution = (ReportTimeReolution)reqDef.TimeResolution;

            DateTime periodStartTime = FirstTime;
            DateTime periodLastTime = LastTime;
            int increment;
            TimeDeltaType deltaType = TimeDeltaType.Seconds;
            // Returns the aligned first and last period bounds and the step to use between them.
            // The step is an increment counted in seconds, days, months or years.
            GetReportPeriodTime(FirstTime, LastTime, timeResolution, reqDef.CustomTimeResolution, out periodStartTime,
                out periodLastTime, out increment, out deltaType);

            // Organize data
            var historyDataByPeriod = new Dictionary<int, Dictionary<DateTime, List<ChartPointData>>>();
            foreach (var elementId in reportDef.Elements)
            {
                // Pre-creates an empty bucket for every period start in [periodStartTime,
                // periodLastTime), so a period with no points still gets a row.
                historyDataByPeriod.Add(elementId, new Dictionary<DateTime, List<ChartPointData>>());
                var beginTime = periodStartTime;
                while (beginTime < periodLastTime)
                {
                    historyDataByPeriod[elementId].Add(beginTime, new List<ChartPointData>());

                    // Month and year steps use AddMonths/AddYears, which follow calendar lengths
                    // instead of a fixed number of seconds.
                    switch (deltaType)
                    {
                        case SYTAREX.Service.Interfaces.ReportDef.TimeDeltaType.Seconds:
                            beginTime = beginTime.AddSeconds(increment);
                            break;
                        case SYTAREX.Service.Interfaces.ReportDef.TimeDeltaType.Day:
                            beginTime = beginTime.AddDays(increment);
                            break;
                        case SYTAREX.Service.Interfaces.ReportDef.TimeDeltaType.Month:
                            beginTime = beginTime.AddMonths(increment);
                            break;
                        case SYTAREX.Service.Interfaces.ReportDef.TimeDeltaType.Year:
                            beginTime = beginTime.AddYears(increment);
                            break;
                    }
                }
            }

            // Get the history data per each period
            foreach (var channelId in chartSal.HistoryData.Keys)
            {
                // Points are grouped by element rather than by channel. A point goes into the
                // bucket whose key equals its computed period start.
                var elementId = chartSal.Channels[channelId].ElementId;
                if ( historyDataByPeriod.ContainsKey(elementId) )
                {
                    foreach (var cpd in chartSal.HistoryData[channelId])
                    {
                        // A point whose period start is not one of the pre-created keys is
                        // dropped, as is any point after LastTime.
                        if ( historyDataByPeriod[elementId].TryGetValue( GetPeriodStartTime(cpd.Time, timeResolution, reportDef.CustomTimeResolution) , out List<ChartPointData> periodHistoryData ))
                        {
                            if ( cpd.Time <= LastTime )
                            {
                                periodHistoryData.Add(cpd);
                            }
                        }
                    }
                }
            }

            foreach (var channelId in chartSal.HistoryData.Keys)
            {
                var elementId = chartSal.Channels[channelId].ElementId;
                if ( historyDataByPeriod.ContainsKey(elementId) )
                {
                    // The carried state starts as NaN for each channel. Because NaN > 0 is false,
                    // time before an element's first known value counts as off.
                    double ActualValue = double.NaN;
                    foreach (DateTime periodBeginTime in historyDataByPeriod[elementId].Keys)
                    {
                        if ( historyDataByPeriod[elementId].TryGetValue(periodBeginTime, out List<ChartPointData> periodHistoryData ))
                        {
                            // Prepends a point at the period start holding the state left from the
                            // previous period. Example: if a period ended with value 1, the next
                            // period opens at its start time with value 1.
                            periodHistoryData.Insert(0, new ChartPointData(periodBeginTime, ActualValue));

                            // After this loop ActualValue holds the last value in the period. It
                            // becomes the closing point here and the opening value of the next
                            // period.
                            foreach (ChartPointData cpd in periodHistoryData)
                            {
                                ActualValue = cpd.Value;
                            }

                            // Closes the period with a point at its end time. Every bucket
                            // therefore has at least two points, so the duration walk below always
                            // has one interval.
                            periodHistoryData.Add(new ChartPointData(GetPeriodLastTime(periodBeginTime, timeResolution, reportDef.CustomTimeResolution), ActualValue));
                        }
                    }
                }
            }

            // Set data source
            foreach (var channelId in chartSal.HistoryData.Keys)
            {
                var elementId = chartSal.Channels[channelId].ElementId;
                Dictionary<DateTime, List<ChartPointData>> hd = null;
                if (historyDataByPeriod.TryGetValue(elementId, out hd))
                {
                    List<ChartPointData> chpList = null;
                    DateTime prevTime = DateTime.MinValue;
                    DigitalInputData.ElementRow er = rpd.Element.FindById(elementId);
                    if (er != null)
                    {
                        foreach (DateTime periodTime in hd.Keys)
                        {
                            if (hd.TryGetValue(periodTime, out chpList))
                            {
                                if (chpList.Count > 0)
                                {
                                    // The walk starts from the opening boundary point at index 0.
                                    prevTime = chpList[0].Time;
                                    double prevValue = chpList[0].Value;
                                    var numOns = 0;
                                    var totalOnTime = 0;
                                    var numOnsRef = 0;
                                    var totalOnTimeRef = 0;
                                    // Values are treated as booleans: greater than zero means on.
                                    // Zero, negative and NaN all mean off.
                                    var prevValueBoolean = prevValue > 0 ? true : false;
                                    var strTime = string.Empty;

                                    // The span from the opening to the closing boundary point,
                                    // truncated to whole seconds, is reported as the period
                                    // duration.
                                    var periodDuration = (int)(chpList[chpList.Count - 1].Time - chpList[0].Time).TotalSeconds;
                                    var intAux = 0;

                                    var strAux = string.Format("{0} {1} - {2} {3}", chpList[0].Time.ToShortDateString(), chpList[0].Time.ToShortTimeString(), 
                                        chpList[chpList.Count - 1].Time.ToShortDateString(), chpList[chpList.Count - 1].Time.ToShortTimeString());

                                    // Each step measures the interval from the previous point to
                                    // this one and credits it to the previous state. Example:
                                    // points (00:00,0), (00:10,1), (00:40,0), (end,0) give 1800
                                    // on-seconds and one switch-on.
                                    for (int i = 1; i < chpList.Count; i++)
                                    {
                                        DateTime currentTime = chpList[i].Time;
                                        // Clamps a point earlier than the previous one to the
                                        // previous time, so a duration is never negative.
                                        if (currentTime < prevTime) currentTime = prevTime;

                                        // Rounds partial seconds up, so any interval that is not a
                                        // whole number of seconds counts as the next whole second.
                                        int duration = (int)Math.Ceiling((currentTime - prevTime).TotalSeconds);

                                        var currentValueBoolean = chpList[i].Value > 0 ? true : false;

                                        if (prevValueBoolean)
                                        {
                                            totalOnTime += duration;
                                            totalOnTimeRef += duration;
                                        }
                                        // Only an off-to-on change counts as a switch-on. Staying
                                        // on across points does not add to the count.
                                        if ((currentValueBoolean) && (!prevValueBoolean))
                                        {
                                            numOns++;
                                            numOnsRef++;
                                        }

                                        double actual = chpList[i].Value;

                                        prevTime = currentTime;
                                        prevValue = actual;
                                        prevValueBoolean = currentValueBoolean;

                                        // Detail rows skip the closing boundary point at the last
                                        // index. The opening point at index 0 is also never
                                        // emitted because the loop starts at 1.
                                        if ((i < chpList.Count - 1) && ((bool)reportDef.ShowDetails))
                                        {
                                            //Add to DataSource
                                            strTime = chpList[i].Time.ToShortDateString() + " " + chpList[i].Time.ToShortTimeString();
                                            // An existing detail row for the same element and time
                                            // is not duplicated. This happens, for example, when
                                            // two channels map to one element.
                                            if (rpd.Data.FindByElementIdTimeOriginalRecord(elementId, chpList[i].Time, true) == null)
                                            {
                                                rpd.Data.AddDataRow(er, chpList[i].Time, currentValueBoolean, string.Empty, duration, string.Empty, 0, 0, true, strTime, periodTime.ToFileTime(), string.Empty);
                                                // Only numOns and totalOnTime reset per detail row.
                                                // The Ref totals keep accumulating for the period
                                                // summary.
                                                numOns = 0;
                                                totalOnTime = 0;
                                                intAux++;
                                            }
                                        }
                                    }
                                    // The period bounds are recomputed from the bucket key to
                                    // label the summary row and give its end time.
                                    DateTime periodBeginTime = GetPeriodStartTime(periodTime, timeResolution, reportDef.CustomTimeResolution);
                                    DateTime periodEndTime = GetPeriodLastTime(periodBeginTime, timeResolution, reportDef.CustomTimeResolution);
                                    strTime = GetDisplayTime(periodBeginTime, (ReportTimeReolution)reqDef.TimeResolution, 0);

                                    // Both branches add a period summary row with on-time,
                                    // switch-on count and the period key as a file time. They
                                    // differ only in the AddDataRow overload used.
                                    if (!((bool)reportDef.ShowDetails))
                                    {
                                        rpd.Data.AddDataRow(er, periodEndTime, prevValueBoolean, string.Empty, periodDuration, string.Empty, totalOnTimeRef, numOnsRef, false, strTime, periodTime.ToFileTime(), string.Empty);
                                    }
                                    else
                                    {
                                        if ((intAux >= 0))
                                        {
                                            rpd.Data.AddDataRow(er, periodEndTime, prevValueBoolean, string.Empty, periodDuration, totalOnTimeRef, numOnsRef, false, strTime, periodTime.ToFileTime());
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
            
            // Commits the added rows before the data table is handed to the report under the name
            // DigitalInputData.
            rpd.AcceptChanges();
            SetDataSource("DigitalInputData", rpd.Data);
        }

        /// <summary>
        /// The parameter names added here must not already exist in the dictionary, because
        /// Dictionary.Add throws on a duplicate key.
        /// </summary>
        public override async Task FillExtraParameters(Dictionary<string, object> parameters)
        {
            // Without a definition, no parameters are added at all.
            if (reportDef == null) return;
            
            // The localized on, off and no-data labels are taken from the current resource
            // language.
            parameters.Add("OnValue", SYTAREXResources.SytarexDictionary.On);
            parameters.Add("OffValue", SYTAREXResources.SytarexDictionary.Off);
            parameters.Add("NoData", SYTAREXResources.SytarexDictionary.Reports_NoDataInRange);
            parameters.Add("ShowNumberOns", reportDef.ShowNumberOns);
            parameters.Add("ShowOnTime", reportDef.ShowOnTime);
            parameters.Add("ShowDetails", reportDef.ShowDetails);

            int group1 = 0;
            int group2 = 0;
            // Valve grouping groups by channel when there is no time resolution, otherwise by
            // period and channel, and shows historic events when details are on. Other groupings
            // use period-only grouping and per-period details.
            if (reportDef.ReportGrouping == (int)DigitalInputReportGrouping.Valve)
            {
                group1 = (reportDef.TimeResolution == (int)ReportTimeReolution.None) ? 
                    (int)ReportGroupBy.Channel : (int)ReportGroupBy.PeriodAndChannel;
                group2 = (bool)reportDef.ShowDetails ? (int)ReportDetailLevel.HistoricEvents : (int)ReportDetailLevel.SummarizedData;
            }
            else
            {
                group1 = (reportDef.TimeResolution == (int)ReportTimeReolution.None) ? 
                    (int)ReportGroupBy.Channel : (int)ReportGroupBy.Period;
                group2 = (bool)reportDef.ShowDetails ? (int)ReportDetailLevel.DetailsPerPeriod : (int)ReportDetailLevel.SummarizedData;
            }

            // The grouping codes are passed as their integer enum values.
            parameters.Add("ReportGroup1", group1);
            parameters.Add("ReportGroup2", group2);

            parameters.Add("TotalText", SYTAREXResources.SytarexDictionary.Reports_Total);
        }
        #endregion Methods
    }
}
