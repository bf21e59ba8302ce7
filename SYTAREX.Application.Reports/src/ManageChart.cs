/*
 * Builds an OxyPlot PlotModel that charts the history of up to 24 channels against one shared time
 * axis. CreateModel must run first, since it creates the model with the single legend and the
 * bottom date-time axis that the load methods later address as Legends[0] and Axes[0].
 * LoadChartFromChartDef resolves a time window from a ChartReportDef and passes it to
 * LoadChartData. LoadChartData fetches samples through ChartSAL and, for each channel, adds a
 * keyed left Y axis, a step-shaped line or area series, and optional limit lines.
 * GetChannelElementData picks each channel's lookup record, GetChartValue maps raw samples to
 * plotted values, and FillSeriesRanges adds range lines; colors come from static palettes shared
 * by all instances.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Application;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.ReportDef;
using SYTAREX.Service.Interfaces.ReportDef.ChartReport;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Legends;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Unit = SYTAREX.Domain.Unit;
using SYTAREX.Application.Helper;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Globalization;


namespace SYTAREX.Application.Reports
    {
    public class ManageChart
        {
        /// <summary>
        /// Palette indexed by channel position, used only when more than one channel is requested.
        /// It is sized MAX_CHANNELS so every index LoadChartData can reach (0 to 23) has an entry.
        /// </summary>
        private static OxyColor[] seriesColors;
        /// <summary>
        /// Parallel to seriesColors with the same index per channel, giving either white or black
        /// legend text for each series color.
        /// </summary>
        private static OxyColor[] legendTextsColors;
        /// <summary>
        /// Color for a chart with exactly one requested channel. It is static, so it is shared by
        /// every instance, and LoadChartData overwrites it.
        /// </summary>
        private static OxyColor singleChannelColor;

        /// <summary>
        /// Upper bound on plotted channels. LoadChartData stops after index 23, which matches the
        /// length of both palettes.
        /// </summary>
        public const int MAX_CHANNELS = 24;

        /// <summary>
        /// Null until CreateModel runs. The load methods dereference it, and its Axes[0] and
        /// Legends[0], without checks.
        /// </summary>
        private PlotModel model;

        /// <summary>
        /// Read by CreateModel, and again by LoadChartData when at least one channel comes back, so
        /// set it before those calls.
        /// </summary>
        private bool showLegend = true;
        private bool useMinizedLegends;
        /// <summary>
        /// When true, each channel is drawn as an AreaSeries (a LineSeries subclass), and only the
        /// first channel gets a visible fill. When false, each channel is a plain LineSeries.
        /// </summary>
        private bool fillSelectedChannel = true;
        /// <summary>
        /// Gates the range lines added through AddRangeLine. It does not affect the meter
        /// normal-limit lines that LoadChartData adds directly.
        /// </summary>
        private bool showAxisRanges = true;
        /// <summary>
        /// Fills the static palettes once for the type, before the class is first used.
        /// </summary>
        static ManageChart()
            {
            singleChannelColor = OxyColor.FromRgb(49, 110, 146);

            seriesColors = new OxyColor[MAX_CHANNELS];
            seriesColors[0] = OxyColor.FromRgb(0, 0, 0);
            seriesColors[1] = OxyColor.FromRgb(0, 128, 0);
            seriesColors[2] = OxyColor.FromRgb(0, 0, 139);
            seriesColors[3] = OxyColor.FromRgb(218, 165, 32);
            seriesColors[4] = OxyColor.FromRgb(255, 20, 147);
            seriesColors[5] = OxyColor.FromRgb(139, 69, 19);
            seriesColors[6] = OxyColor.FromRgb(139, 0, 139);
            seriesColors[7] = OxyColor.FromRgb(154, 205, 50);
            seriesColors[8] = OxyColor.FromRgb(255, 69, 0);
            seriesColors[9] = OxyColor.FromRgb(255, 255, 0);
            seriesColors[10] = OxyColor.FromRgb(105, 105, 105);
            seriesColors[11] = OxyColor.FromRgb(102, 205, 170);
            seriesColors[12] = OxyColor.FromRgb(127, 255, 0);
            seriesColors[13] = OxyColor.FromRgb(220, 20, 60);
            seriesColors[14] = OxyColor.FromRgb(0, 250, 154);
            seriesColors[15] = OxyColor.FromRgb(0, 0, 255);
            seriesColors[16] = OxyColor.FromRgb(216, 191, 216);
            seriesColors[17] = OxyColor.FromRgb(255, 0, 255);
            seriesColors[18] = OxyColor.FromRgb(219, 144, 115);
            seriesColors[19] = OxyColor.FromRgb(238, 232, 170);
            seriesColors[20] = OxyColor.FromRgb(100, 149, 237);
            seriesColors[21] = OxyColor.FromRgb(123, 104, 238);
            seriesColors[22] = OxyColor.FromRgb(255, 160, 122);
            seriesColors[23] = OxyColor.FromRgb(238, 130, 238);

            legendTextsColors = new OxyColor[MAX_CHANNELS];
            legendTextsColors[0] = OxyColors.White;
            legendTextsColors[1] = OxyColors.White;
            legendTextsColors[2] = OxyColors.White;
            legendTextsColors[3] = OxyColors.White;
            legendTextsColors[4] = OxyColors.White;
            legendTextsColors[5] = OxyColors.White;
            legendTextsColors[6] = OxyColors.White;
            legendTextsColors[7] = OxyColors.Black;
            legendTextsColors[8] = OxyColors.Black;
            legendTextsColors[9] = OxyColors.Black;
            legendTextsColors[10] = OxyColors.White;
            legendTextsColors[11] = OxyColors.Black;
            legendTextsColors[12] = OxyColors.Black;
            legendTextsColors[13] = OxyColors.White;
            legendTextsColors[14] = OxyColors.Black;
            legendTextsColors[15] = OxyColors.White;
            legendTextsColors[16] = OxyColors.White;
            legendTextsColors[17] = OxyColors.Black;
            legendTextsColors[18] = OxyColors.Black;
            legendTextsColors[19] = OxyColors.Black;
            legendTextsColors[20] = OxyColors.White;
            legendTextsColors[21] = OxyColors.White;
            legendTextsColors[22] = OxyColors.Black;
            legendTextsColors[23] = OxyColors.Black;
            }
        public ManageChart()
            {
            }
        /// <summary>
        /// Logs the exception text and returns null when the stored XML cannot be deserialized.
        /// LoadChartFromChartDef treats a null definition as nothing to load.
        /// </summary>
        public ChartReportDef GetChartDef(ReportDefinition rd)
            {
            try
                {
                return XmlHelper.DeserializeFromXML<ChartReportDef>(rd.Definition);
                }
            catch (Exception e)
                {
                SytarexLogging.MainLogDebugMessage(e.ToString());
                return null;
                }
            }

        /// <summary>
        /// Unlike GetChartDef, this lets deserialization exceptions reach the caller.
        /// </summary>
        private EventReportDef GetReportDefinition(ReportDefinition rd)
            {
            return XmlHelper.DeserializeFromXML<EventReportDef>(rd.Definition);
            }

        /// <summary>
        /// Replaces any previous model, discarding its axes, series and annotations. LoadChartData
        /// only adds to the model, so call this before each load to start from an empty chart.
        /// </summary>
        public void CreateModel()
            {
            model = new PlotModel();
            model.IsLegendVisible = showLegend;
            Legend legend = new Legend();
            model.Legends.Add(legend);
            legend.LegendBackground = OxyColor.FromAColor(200, OxyColors.White);
            legend.LegendPosition = LegendPosition.TopLeft;
            legend.LegendPlacement = LegendPlacement.Outside;
            legend.LegendOrientation = LegendOrientation.Horizontal;
            legend.LegendItemOrder = LegendItemOrder.Normal;
            legend.LegendItemAlignment = OxyPlot.HorizontalAlignment.Left;
            legend.LegendSymbolPlacement = LegendSymbolPlacement.Left;
            model.PlotType = PlotType.XY;
            model.PlotAreaBorderColor = OxyColors.LightGray;
            legend.LegendFont = "Arial";

            // The date-time axis is the first axis added, so it is the Axes[0] whose range the
            // load methods set; every Y axis is added after it.
            DateTimeAxis dta = new DateTimeAxis();
            dta.Position = AxisPosition.Bottom;
            dta.AxislineColor = OxyColors.Gray;
            dta.MajorGridlineColor = OxyColors.LightGray;
            dta.MinorGridlineColor = OxyColors.LightGray;
            dta.TicklineColor = OxyColors.Gray;

            model.TextColor = OxyColors.Black;
            model.Axes.Add(dta);
        }

        public PlotModel Model
            {
            get { return model; }
            }

        /// <summary>
        /// Precondition: CreateModel has been called, since the model's first axis is written
        /// without a check.
        /// </summary>
        public async Task LoadChartFromChartDef(ChartReportDef chartDef)
            {
            if (chartDef == null)
                return;

            // These defaults are overwritten a few lines later by the time scope's computed
            // bounds.
            DateTime firstTime = DateTime.Today;
            DateTime lastTime = DateTime.Now;
            // Must run before FirstTime and LastTime are read, and it takes the current time as
            // its reference.
            chartDef.TimeScope.CalculateFirstLastTime(DateTime.Now);
            firstTime = chartDef.TimeScope.FirstTime;
            lastTime = chartDef.TimeScope.LastTime;

            double fTimeDouble = DateTimeAxis.ToDouble(firstTime);
            double lTimeDouble = DateTimeAxis.ToDouble(lastTime);

            // The absolute limits stop panning and zooming outside the window, and the visible
            // range starts as the full window.
            model.Axes[0].AbsoluteMinimum = fTimeDouble;
            model.Axes[0].AbsoluteMaximum = lTimeDouble;
            model.Axes[0].Minimum = fTimeDouble;
            model.Axes[0].Maximum = lTimeDouble;

            List<ChartElement> channels = chartDef.Channels;

            // No cancellation token is passed, so a load started here cannot be cancelled.
            await LoadChartData(firstTime, lastTime, channels, CancellationToken.None);
            }

        public bool UseMinizedLegends
            {
            get { return useMinizedLegends; }
            set { useMinizedLegends = value; }
            }

        public bool ShowLegend
            {
            get { return showLegend; }
            set { showLegend = value; }
            }


        /// <summary>
        /// Read once per channel inside LoadChartData, so a change takes effect only on the next
        /// load.
        /// </summary>
        public bool FillSelectedChannel
            {
            get { return fillSelectedChannel; }
            set { fillSelectedChannel = value; }
            }

   
        /// <summary>
        /// Precondition: CreateModel has been called. Each returned channel, up to 24, gets its own
        /// Y axis and series in the order ChartSAL returns them; previous content is not cleared.
        /// </summary>
        public async Task LoadChartData(DateTime firstTime, DateTime lastTime, List<ChartElement> channels, CancellationToken ct)
            {
         
            double fTimeDouble = DateTimeAxis.ToDouble(firstTime);
            double lTimeDouble = DateTimeAxis.ToDouble(lastTime);

            model.Axes[0].AbsoluteMinimum = fTimeDouble;
            model.Axes[0].AbsoluteMaximum = lTimeDouble;
            model.Axes[0].Minimum = fTimeDouble;
            model.Axes[0].Maximum = lTimeDouble;

            // Holds each channel's lookup record by loop index, including null records.
            Dictionary<int, ILookupData> channelsData = new Dictionary<int, ILookupData>();

            ChartSAL service = new ChartSAL();
            
            // ForceServer and CT are set before GetChartData so that the fetch uses them.
            service.ForceServer = true;

            service.CT = ct;

            // Times are sent to the service in UTC, and sample times are converted back with
            // FromUTC below.
            await service.GetChartData((SYTAREX.Common.Utilities.GetUTC(firstTime)), SYTAREX.Common.Utilities.GetUTC(lastTime), channels);

            // With no channel list, the model keeps only the updated time axis and no series are
            // added.
            if (service.Channels == null)
                return;

            model.Legends[0].LegendBorderThickness = 0;

            // Hides the legend when the service returns an empty channel list; otherwise it
            // follows ShowLegend.
            if (service.Channels.Count < 1)
                model.IsLegendVisible = false;
            else
                model.IsLegendVisible = showLegend;

            for (int i = 0; i < service.Channels.Count; i++)
                {
                // Caps the loop at MAX_CHANNELS (indices 0 to 23) so that seriesColors[i] and
                // legendTextsColors[i] stay in bounds.
                if (i > 23)
                    break;

                ChartElement c = service.Channels[i];

                // Placeholder values; after the switch these are seeded from the configured axis
                // range.
                double minimumValue = double.MaxValue, maximumValue = double.MinValue;

                LinearAxis yaxis = new LinearAxis { Position = AxisPosition.Left };
                yaxis.MajorGridlineStyle = LineStyle.Solid;
                yaxis.AxislineColor = OxyColors.Gray;
                yaxis.MajorGridlineColor = OxyColors.LightGray;
                yaxis.MinorGridlineColor = OxyColors.LightGray;
                yaxis.TicklineColor = OxyColors.Gray;
                // A key unique to each index ties this axis to its series, and to any limit
                // annotations, through YAxisKey.
                yaxis.Key = "Series" + i.ToString();

                // The axis is added before the lookup check. A channel whose lookup record is
                // missing therefore still leaves its axis in the model, with no series.
                model.Axes.Add(yaxis);
                AreaSeries areaSerie = null;
                LineSeries lineSerie = null;

                if (fillSelectedChannel)
                    {
                    areaSerie = new AreaSeries();
                    // Both variables refer to the same object. areaSerie stays null in line mode
                    // and serves as the test for area-only settings below.
                    lineSerie = areaSerie;
                    }
                else
                    {
                    lineSerie = new LineSeries();
                    }

                
                lineSerie.YAxisKey = yaxis.Key;

                ILookupData cd = GetChannelElementData(c, service);
                channelsData.Add(i, cd);
                // Skips the channel when no lookup record was found, for example for an element
                // type that GetChannelElementData does not map.
                if (cd is null) continue;

                DateTime minDateTime = DateTime.MaxValue;
                DateTime maxDateTime = DateTime.MinValue;


                // Reads the element type from the caller's channels list at index i, while c comes
                // from service.Channels, so both lists must be in the same order.
                switch (channels[i].ElementType)
                    {
                    case IccEntityType.DigitalInput:
                    case IccEntityType.DigitalOutput:
                    case IccEntityType.DummyFlag:
                    case IccEntityType.ExternalFlag:
                    case IccEntityType.LogicFlag:
                    case IccEntityType.CalcValueDigital:
                        // Each digital axis tops out at its index plus 1.5. A value of 1 then
                        // reaches about 67% of the height for channel 0 (1/1.5) and about 29% for
                        // channel 2 (1/3.5), so overlapping on/off traces sit at different
                        // heights.
                        yaxis.Maximum = (i + 1.5);
                        yaxis.Minimum = 0;
                        yaxis.Title = string.Format("{0}", cd.Name);
                        break;
                    case IccEntityType.AnalogInput:
                    case IccEntityType.AnalogOutput:
                    case IccEntityType.SensorDI:
                    case IccEntityType.VirtualAI:
                    case IccEntityType.CalcValueAnalog:
                        // Axis bounds are set only when the record is a SensorLookupData. Title
                        // and number format also need the unit to be found in the cache.
                        SensorLookupData sd = cd as SensorLookupData;
                        if (sd != null)
                            {
                            yaxis.Minimum = sd.Minimum;
                            // Adds 5% headroom above the configured maximum, so 100 becomes 105.
                            yaxis.Maximum = sd.Maximum * 1.05;
                            Unit u = CacheData.Cache.GetUnit(sd.Unit);
                            if (u != null)
                                {
                                yaxis.Title = string.Format("{0} {1}", cd.Name, u.Abbreviation);
                                // The same format drives both the axis labels and the tracker
                                // text.
                                string format = Utilities.GetFormattedString(sd.DecimalPlaces);
                                yaxis.StringFormat = format;
                                lineSerie.TrackerFormatString = format;
                                }
                            }
                        break;
                    case IccEntityType.MeterDI:
                    case IccEntityType.VirtualMeter:
                    case IccEntityType.Chart_IrrigationProgram_MeterDI_Flow:
                        // Same scheme as for sensors, using the meter's scale, its flow unit and
                        // its decimal places.
                        MeterLookupData ml = cd as MeterLookupData;
                        if (ml != null)
                            {
                            yaxis.Minimum = ml.ScaleMinimum;
                            yaxis.Maximum = ml.ScaleMaximum * 1.05;

                            Unit u = CacheData.Cache.GetUnit(ml.FlowUnit);
                            if (u != null)
                                {
                                yaxis.Title = string.Format("{0} {1}", cd.Name, u.Abbreviation);
                                string format = Utilities.GetFormattedString(ml.DecimalPlaces);
                                yaxis.StringFormat = format;
                                lineSerie.TrackerFormatString = format;
                                }

                            // Normal limits are drawn only when positive, and regardless of
                            // ShowAxisRanges. FillSeriesRanges may add lines at the same values
                            // when ShowAxisRanges is on.
                            if (ml.NormalMinimum > 0)
                                AddLimitLine(yaxis.Key, ml.NormalMinimum);
                            if (ml.NormalMaximum > 0)
                                AddLimitLine(yaxis.Key, ml.NormalMaximum);
                            }
                        break;
                    case IccEntityType.Chart_Meter_Acc:
                        {
                        // Starting range for accumulated volume. It is replaced after the points
                        // are read if any value is positive.
                        yaxis.Minimum = 0;
                        yaxis.Maximum = 1000;
                        // Title and format come from the project's water quantity unit and volume
                        // decimal places, not from the element.
                        Unit u = CacheData.Cache.GetUnit(ProjectBL.GetProject().WaterQuantityUnit);
                        if (u != null)
                            {
                            yaxis.Title = string.Format("{0} {1}", cd.Name, u.Abbreviation);
                            string format = Utilities.GetFormattedString(ProjectBL.GetProject().WaterVolumeDecimalPlaces);
                            yaxis.StringFormat = format;
                            lineSerie.TrackerFormatString = format;
                            }
                        }
                        break;
                    case IccEntityType.Chart_DO_Acc:
                        yaxis.Minimum = 0;
                        yaxis.Maximum = 1000;
                        // Same project-wide water unit and format as the meter accumulator.
                        Unit unitPulse = CacheData.Cache.GetUnit(ProjectBL.GetProject().WaterQuantityUnit);
                        if (unitPulse != null)
                            {
                            yaxis.Title = string.Format("{0} {1}", cd.Name, unitPulse.Abbreviation);
                            string format = Utilities.GetFormattedString(ProjectBL.GetProject().WaterVolumeDecimalPlaces);
                            yaxis.StringFormat = format;
                            lineSerie.TrackerFormatString = format;
                            }
                        break;
                    case IccEntityType.Chart_VirtualMeter_Acc:
                        yaxis.Minimum = 0;
                        yaxis.Maximum = 1000;
                        // Same project-wide water unit and format as the other accumulators.
                        Unit unitWater2 = CacheData.Cache.GetUnit(ProjectBL.GetProject().WaterQuantityUnit);
                        if (unitWater2 != null)
                            {
                            yaxis.Title = string.Format("{0} {1}", cd.Name, unitWater2.Abbreviation);
                            string format = Utilities.GetFormattedString(ProjectBL.GetProject().WaterVolumeDecimalPlaces);
                            yaxis.StringFormat = format;
                            lineSerie.TrackerFormatString = format;
                            }
                        break;
                    case IccEntityType.Chart_IrrigationProgram_Alarms:
                        // The alarm axis is configured only for irrigation program records; other
                        // records leave it at its defaults.
                        if (cd is IrrProgLookupData)
                            {
                            yaxis.Minimum = 0;
                            yaxis.Maximum = 2;
                            yaxis.Title = SytarexDictionary.StatusFailures;

                            // Builds a multi-line text that becomes the tracker format. The first
                            // line carries the current UI culture name, followed by one line per
                            // alert event type pairing its numeric code with its localized text,
                            // separated by "@%@".
                            StringBuilder sb = new StringBuilder(1000);

                            sb.AppendLine(string.Format("__CODE_TO_STRING__{0}_{1}", System.Globalization.CultureInfo.CurrentUICulture.Name, "IPALARM"));

                            foreach (var code in EventTypeBL.ChartIrrigationProgramAlertEvents)
                                {
                                var key = String.Format("EventType_{0}", (int)code);
                                // The text comes from the resource key "EventType_" plus the
                                // numeric code; for example, code 12 reads EventType_12.
                                var value = SytarexDictionary.ResourceManager.GetString(key);
                                sb.AppendLine(string.Format("{0}@%@{1}", (int)code, value));
                                }

                            foreach (var code in EventTypeBL.ChartMainLineAlertEvents)
                                {
                                var key = String.Format("EventType_{0}", (int)code);
                                var value = SytarexDictionary.ResourceManager.GetString(key);
                                sb.AppendLine(string.Format("{0}@%@{1}", (int)code, value));
                                }

                            foreach (var code in EventTypeBL.ChartFertPumpAlertEvents)
                                {
                                var key = String.Format("EventType_{0}", (int)code);
                                var value = SytarexDictionary.ResourceManager.GetString(key);
                                sb.AppendLine(string.Format("{0}@%@{1}", (int)code, value));
                                }

                            // Axis labels use zero decimal places.
                            yaxis.StringFormat = Utilities.GetFormattedString(0);
                            lineSerie.TrackerFormatString = sb.ToString();

                            }
                        break;
                    case IccEntityType.MainLine:
                        // Both the axis format and the tracker format become "L" followed by
                        // comma-separated localized status names. No axis bounds are set for this
                        // type.
                        string s = "L" + SytarexDictionary.OK+","+ SytarexDictionary.IrrigationProgramStatus_HighFlow + "," + SytarexDictionary.IrrigationProgramStatus_LowFlow + "," + SytarexDictionary.IrrigationProgramStatus_UnOpen + "," + SytarexDictionary.MainLineStatus_Burst + "," + SytarexDictionary.MainLineStatus_UncontroledWater + "," + SytarexDictionary.MainLineStatus_UncontroledFert;
                        yaxis.StringFormat = s;
                        lineSerie.TrackerFormatString = s;
                        break;
                    case IccEntityType.FertTank:
                        yaxis.Minimum = 0;
                        yaxis.Maximum = 1000;
                        // Fertilizer tanks use the project's fertilizer unit and decimal places
                        // instead of the water settings.
                        Unit unitFertTank = CacheData.Cache.GetUnit(ProjectBL.GetProject().FertQuantityUnit);
                        if (unitFertTank != null)
                            {
                            yaxis.Title = string.Format("{0} {1}", cd.Name, unitFertTank.Abbreviation);
                            string format = Utilities.GetFormattedString(ProjectBL.GetProject().FertVolumeDecimalPlaces);
                            yaxis.StringFormat = format;
                            lineSerie.TrackerFormatString = format;
                            }
                        break;
                    }
                // Seeds the range with the configured bounds, so the final axis covers both the
                // configured scale and every kept value. For example, a 0–105 sensor axis with a
                // reading of 120 ends up as 0–120.
                maximumValue = yaxis.Maximum;
                minimumValue = yaxis.Minimum;

                lineSerie.Title = cd.Name;
                // Alarm channels take a fixed localized title instead of the record name.
                if (channels[i].ElementType == IccEntityType.Chart_IrrigationProgram_Alarms)
                    {
                    lineSerie.Title = SytarexDictionary.StatusFailures;
                    }


                // Overwrites the shared static single-channel color on every channel, replacing
                // the value from the static constructor for all instances.
                singleChannelColor = OxyColor.FromRgb(113, 174, 210);

                OxyColor serieColor = singleChannelColor;
                OxyColor legendTextColor = OxyColors.White;

                // Compares against the requested channel count, not the returned one. With one
                // requested channel the single color is kept; otherwise index i picks from both
                // palettes.
                if (channels.Count != 1)
                    {
                    serieColor = seriesColors[i];
                    legendTextColor = legendTextsColors[i];
                    }

                lineSerie.Color = serieColor;

                // Adds range lines for this axis. The record must match the type that
                // FillSeriesRanges casts to for this element type.
                FillSeriesRanges(yaxis, c.ElementType, cd);

                // Only the first channel is selected, shows its Y axis and gets a fill at alpha
                // 32. The other channels have hidden axes and transparent fills, so the visible
                // scale belongs to channel 0.
                if (i == 0)
                    {
                    lineSerie.Select();
                    yaxis.IsAxisVisible = true;
                    if (null != areaSerie)
                        areaSerie.Fill = OxyColor.FromAColor(32, serieColor);
                    }
                else
                    {
                    yaxis.IsAxisVisible = false;
                    if (null != areaSerie)
                        areaSerie.Fill = OxyColors.Transparent;
                    }

                lineSerie.StrokeThickness = 1;

                if (null != areaSerie)
                    {
                    // The area lies between the data line and a transparent baseline at zero held
                    // in Points2. Reverse2 reverses Points2 when the area outline is closed.
                    areaSerie.Reverse2 = true;
                    areaSerie.Color2 = OxyColors.Transparent;
                    }

                model.Series.Add(lineSerie);
                // HistoryData is indexed by the same i as service.Channels.
                List<ChartPointData> serieData = service.HistoryData[i];
                // The previous plotted value, which stays null until the first kept sample.
                double? lastValue = null;
                // The largest plotted value, floored at 0, which is used to size accumulator axes
                // below.
                double maxDigConnected = 0;
                foreach (ChartPointData pointData in serieData)
                    {
                    DateTime time = Utilities.FromUTC(pointData.Time);

                    // Drops samples dated more than two days after today, or before 2010.
                    if (time > DateTime.Today.AddDays(2) || time.Year < 2010)
                        continue;

                    if (time < minDateTime)
                        minDateTime = time;

                    if (time > maxDateTime)
                        maxDateTime = time;

                    double xtime = DateTimeAxis.ToDouble(time);

                    // Step drawing: before each new sample, a point carrying the previous value is
                    // placed just before it. For example, 0 at t1 then 1 at t2 plots (t1,0),
                    // (t2−ε,0) and (t2,1), so the line holds each value until the next change.
                    if (lastValue != null)
                        {
                        lineSerie.Points.Add(new DataPoint(xtime - 0.00000000001, (double)lastValue));
                        }

                    // Maps the raw sample to its plotted value (bit test, flag or unit conversion)
                    // according to the element type of c.
                    double chartValue = GetChartValue(c.ElementType, cd, pointData.Value);

                    if (maximumValue < chartValue)
                        maximumValue = chartValue;

                    if (minimumValue > chartValue)
                        minimumValue = chartValue;

                    lineSerie.Points.Add(new DataPoint(xtime, chartValue));
                    // Each sample gets a baseline point at zero for the lower edge of the area.
                    if (areaSerie != null)
                        areaSerie.Points2.Add(new DataPoint(xtime, 0));

                    lastValue = chartValue;
                    maxDigConnected = Math.Max(maxDigConnected, chartValue);
                    }

                // Fits accumulator axes to the data. With a largest value of 400, the axis top
                // becomes 404 instead of the 1000 start, overriding the seeded maximum; with no
                // positive value, the 0–1000 range stays.
                if (service.Channels[i].ElementType == IccEntityType.Chart_Meter_Acc ||
                    service.Channels[i].ElementType == IccEntityType.Chart_DO_Acc ||
                    service.Channels[i].ElementType == IccEntityType.Chart_VirtualMeter_Acc
                    )
                    {
                    if (maxDigConnected > 0)
                        {
                        yaxis.Maximum = maxDigConnected * 1.01;
                        maximumValue = yaxis.Maximum;
                        }
                    }

                // The visible and absolute Y ranges both become the combined configured and data
                // range, which also clamps vertical panning and zooming.
                yaxis.Minimum = minimumValue;
                yaxis.Maximum = maximumValue;

                yaxis.AbsoluteMinimum = minimumValue;
                yaxis.AbsoluteMaximum = maximumValue;

                // When the last sample is older than now, the last value is carried forward to
                // just before the current time so the trace reaches the present. This is skipped
                // when no sample was kept.
                if (maxDateTime < DateTime.Now && lastValue != null)
                    {
                    double xtime = DateTimeAxis.ToDouble(DateTime.Now);

                    lineSerie.Points.Add(new DataPoint(xtime - 0.00000000001, (double)lastValue));

                    if (areaSerie != null)
                        areaSerie.Points2.Add(new DataPoint(xtime, 0));
                    }
                }

            }

        /// <summary>
        /// Finds the lookup record for a channel by element id, in the matching collection that
        /// ChartSAL loaded. It returns null when the collection is null, the id is not found, or
        /// the element type has no case here; LoadChartData then skips that channel.
        /// </summary>
        protected ILookupData GetChannelElementData(ChartElement c, ChartSAL service)
            {
            ILookupData cd = null;

            switch (c.ElementType)
                {
                case IccEntityType.DigitalInput:
                    if (service.DigitalInputs != null)
                        cd = LookupData.GetData(service.DigitalInputs, c.ElementId);
                    break;
                case IccEntityType.DigitalOutput:
                    if (service.DigitalOutputs != null)
                        cd = LookupData.GetData(service.DigitalOutputs, c.ElementId);
                    break;
                case IccEntityType.Chart_DO_Acc:
                    if (service.DigitalOutputs != null)
                        {
                        cd = LookupData.GetData(service.DigitalOutputs, c.ElementId);
                        // Accumulator channels reuse the output or meter record but rename it to
                        // the localized accumulator label, which modifies the record returned by
                        // GetData.
                        if (cd != null)
                            cd.Name = SytarexDictionary.Accumulator;
                        }
                    break;
                case IccEntityType.AnalogInput:
                    if (service.AnalogInputs != null)
                        cd = LookupData.GetData(service.AnalogInputs, c.ElementId);
                    break;
                case IccEntityType.AnalogOutput:
                    if (service.AnalogOutputs != null)
                        cd = LookupData.GetData(service.AnalogOutputs, c.ElementId);
                    break;
                case IccEntityType.VirtualAI:
                    if (service.VirtualAIs != null)
                        cd = LookupData.GetData(service.VirtualAIs, c.ElementId);
                    break;
                case IccEntityType.MeterDI:
                    if (service.MeterDIs != null)
                        cd = LookupData.GetData(service.MeterDIs, c.ElementId);
                    break;
                case IccEntityType.Chart_IrrigationProgram_MeterDI_Flow:
                    // For a program-flow channel, ElementId is an irrigation program id. The
                    // program is loaded synchronously, then its main line, and that main line's
                    // meter is looked up among MeterDIs or VirtualMeters depending on MeterType.
                    IrrigationProgram_SAL programSAL = new IrrigationProgram_SAL();
                    MainLineSAL mainLineSAL = new MainLineSAL();
                    var series = programSAL.GetByProgramIdsSync(new List<int>() { c.ElementId }, false, false);
                    if (series != null && series.Count > 0)
                        {
                        // A main line id of 0, a missing main line, or a meter id of 0 or less
                        // leaves the result null.
                        if (series[0].MainLineId != 0)
                            {
                            var mainLine = mainLineSAL.GetSync(series[0].MainLineId);
                            if (mainLine != null && mainLine.MeterID > 0 && mainLine.MeterType == (int)IccEntityType.MeterDI)
                                {
                                cd = LookupData.GetData(service.MeterDIs, mainLine.MeterID);
                                }
                            else if (mainLine != null && mainLine.MeterID > 0 && mainLine.MeterType == (int)IccEntityType.VirtualMeter)
                                {
                                cd = LookupData.GetData(service.VirtualMeters, mainLine.MeterID);
                                }
                            }
                        }
                    break;
                case IccEntityType.Chart_IrrigationProgram_Alarms:
                    cd = LookupData.GetData(service.IrrigationPrograms, c.ElementId);
                    break;
                case IccEntityType.Chart_Meter_Acc:
                    if (service.MeterDIs != null)
                        {
                        cd = LookupData.GetData(service.MeterDIs, c.ElementId);
                        if (cd != null)
                            cd.Name = SytarexDictionary.Accumulator;
                        }
                    break;
                case IccEntityType.Chart_VirtualMeter_Acc:
                    if (service.VirtualMeters != null)
                        {
                        cd = LookupData.GetData(service.VirtualMeters, c.ElementId);
                        if (cd != null)
                            cd.Name = SytarexDictionary.Accumulator;
                        }
                    break;
                case IccEntityType.VirtualMeter:
                    if (service.VirtualMeters != null)
                        {
                        cd = LookupData.GetData(service.VirtualMeters, c.ElementId);
                        }
                    break;
                case IccEntityType.SensorDI:
                    if (service.SensorDIs != null)
                        cd = LookupData.GetData(service.SensorDIs, c.ElementId);
                    break;
                case IccEntityType.DummyFlag:
                    if (service.InternalFlags != null)
                        cd = LookupData.GetData(service.InternalFlags, c.ElementId);
                    break;
                case IccEntityType.ExternalFlag:
                    if (service.ExternalFlags != null)
                        cd = LookupData.GetData(service.ExternalFlags, c.ElementId);
                    break;
                case IccEntityType.LogicFlag:
                    if (service.LogicFlags != null)
                        cd = LookupData.GetData(service.LogicFlags, c.ElementId);
                    break;
                case IccEntityType.CalcValueAnalog:
                    if (service.CalcValueAnalogs != null)
                        cd = LookupData.GetData(service.CalcValueAnalogs, c.ElementId);
                    break;
                case IccEntityType.CalcValueDigital:
                    if (service.CalcValueDigitals != null)
                        cd = LookupData.GetData(service.CalcValueDigitals, c.ElementId);
                    break;
                case IccEntityType.FertTank:
                    if (service.FertTanks != null)
                        cd = LookupData.GetData(service.FertTanks, c.ElementId);
                    break;
                }

            return cd;
            }

        /// <summary>
        /// A horizontal limit line on the series' Y axis (OxyPlot.Core has no limit values on a
        /// series, nor range bands on an axis).
        /// </summary>
        private void AddLimitLine(string axisKey, double value)
            {
            // Through YAxisKey, the line follows the channel's own axis, so its height scales with
            // that axis even when the axis is hidden.
            model.Annotations.Add(new LineAnnotation { Type = LineAnnotationType.Horizontal, Y = value, YAxisKey = axisKey, Color = OxyColors.LightGray });
            }

        /// <summary>
        /// A range bound of an axis, drawn only while ShowAxisRanges is set.
        /// </summary>
        private void AddRangeLine(LinearAxis a, double value)
            {
            // Checked on each call, so the value in force while LoadChartData runs decides which
            // lines are added.
            if (ShowAxisRanges)
                AddLimitLine(a.Key, value);
            }

        /// <summary>
        /// Adds valid and normal range lines for analog and meter channels. Digital types return
        /// without lines, and types with no case here fall through with none. For analog types cd
        /// must be a SensorLookupData, and for meter types a MeterLookupData, since the cast result
        /// is read directly.
        /// </summary>
        private void FillSeriesRanges(LinearAxis a, IccEntityType entityType, ILookupData cd)
            {
            switch (entityType)
                {
                case IccEntityType.DigitalInput:
                case IccEntityType.DigitalOutput:
                case IccEntityType.DummyFlag:
                case IccEntityType.ExternalFlag:
                case IccEntityType.LogicFlag:


                    return;
                case IccEntityType.AnalogInput:
                case IccEntityType.AnalogOutput:
                case IccEntityType.SensorDI:
                case IccEntityType.VirtualAI:
                case IccEntityType.CalcValueAnalog:

                    SensorLookupData sd = cd as SensorLookupData;
                    AddRangeLine(a, sd.ValidMinimum);
                    AddRangeLine(a, sd.ValidMaximum);
                    AddRangeLine(a, sd.NormalMinimum);
                    AddRangeLine(a, sd.NormalMaximum);
                    return;
                case IccEntityType.MeterDI:
                case IccEntityType.VirtualMeter:
                case IccEntityType.Chart_IrrigationProgram_MeterDI_Flow:
                    MeterLookupData ml = cd as MeterLookupData;
                    AddRangeLine(a, ml.ValidMinimum);
                    AddRangeLine(a, ml.ValidMaximum);
                    AddRangeLine(a, ml.NormalMinimum);
                    AddRangeLine(a, ml.NormalMaximum);
                    return;
                }
            }

        /// <summary>
        /// Converts a raw sample to the value plotted for the channel's type. Types without a case
        /// here plot as 0.
        /// </summary>
        private double GetChartValue(IccEntityType sytarexEntityType, ILookupData cd, double value)
            {
            int iv = 0;
            switch (sytarexEntityType)
                {
                case IccEntityType.AnalogInput:
                    return value;
                case IccEntityType.AnalogOutput:
                    return value;
                case IccEntityType.CalcValueAnalog:
                    return value;
                case IccEntityType.DigitalInput:
                    // Truncating cast, then a test of bit 0: 1 and 3 give 1, while 2 gives 0.
                    iv = (int)value;
                    if ((iv & 1) != 0)
                        return 1;
                    else
                        return 0;
                case IccEntityType.DigitalOutput:
                    // Either of the two low bits counts as on: 1, 2 and 3 give 1, while 4 gives 0.
                    iv = (int)value;
                    if ((iv & 2) != 0 || (iv & 1) != 0)
                        return 1;
                    else
                        return 0;
                case IccEntityType.DummyFlag:
                    // Any nonzero integer part counts as on, so 0.7 truncates to 0 and plots as
                    // off.
                    iv = (int)value;
                    if (iv != 0)
                        return 1;
                    else
                        return 0;
                case IccEntityType.ExternalFlag:
                    iv = (int)value;
                    if (iv != 0)
                        return 1;
                    else
                        return 0;
                case IccEntityType.LogicFlag:
                    iv = (int)value;
                    if (iv != 0)
                        return 1;
                    else
                        return 0;
                case IccEntityType.CalcValueDigital:
                    // The on/off decision for calculated digital values is left to CalcValueBL.
                    if (CalcValueBL.GetDigitalValue(value))
                        return 1;
                    else
                        return 0;
                case IccEntityType.SensorDI:
                    return value;
                case IccEntityType.VirtualAI:
                    return value;
                case IccEntityType.MeterDI:
                case IccEntityType.VirtualMeter:
                case IccEntityType.Chart_IrrigationProgram_MeterDI_Flow:
                    // Flow samples are converted from cubic meters per hour to the meter's own
                    // flow unit. Without a meter record, the raw value is plotted.
                    MeterLookupData md = (cd as MeterLookupData);
                    if (md == null)
                        return value;
                    else
                        return UnitBL.Convert(Unit.Units.CubicMeterPerHour, (Unit.Units)md.FlowUnit, value);
                // Accumulated volumes are converted from liters to the project's water quantity
                // unit, but only when the record has the expected type.
                case IccEntityType.Chart_DO_Acc:
                    if (!(cd is DigitalOutputLookupData))
                        return value;
                    else
                        return UnitBL.Convert(Unit.Units.Liter, CacheData.Cache.GetUnit(ProjectBL.GetProject().WaterQuantityUnit), value);
                case IccEntityType.Chart_Meter_Acc:
                case IccEntityType.Chart_VirtualMeter_Acc:
                    if (!(cd is MeterLookupData))
                        return value;
                    else
                        return UnitBL.Convert(Unit.Units.Liter, CacheData.Cache.GetUnit(ProjectBL.GetProject().WaterQuantityUnit), value);
                case IccEntityType.Chart_IrrigationProgram_Alarms:
                    return value;
                // Tank volumes are converted from liters to the project's fertilizer quantity
                // unit, but only for a FertTankLookupData record.
                case IccEntityType.FertTank:
                    if (!(cd is FertTankLookupData))
                        return value;
                    else
                        return UnitBL.Convert(Unit.Units.Liter, CacheData.Cache.GetUnit(ProjectBL.GetProject().FertQuantityUnit), value);
                default:
                    return 0;
                }
            }
        /// <summary>
        /// Read through AddRangeLine while LoadChartData runs. Changing it after a load neither
        /// adds nor removes lines.
        /// </summary>
        public bool ShowAxisRanges
            {
            get { return showAxisRanges; }
            set { showAxisRanges = value; }
            }
        public Double PrintWidth { get; set; }
        public Double PrintHeight { get; set; }
        public int DPI_X { get; set; }
        public int DPI_Y { get; set; }

        }
    }
