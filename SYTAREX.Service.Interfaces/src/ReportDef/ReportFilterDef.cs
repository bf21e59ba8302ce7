using System;

namespace SYTAREX.Service.Interfaces.ReportDef {
    /// <summary>
    ///     Sets the reports request time grouping (i.e. combine/group data across Time or Collectors).
    ///     Applies to: AI, AO, Combined.
    /// </summary>
    public enum AnalogInputReportGrouping {
        /// <summary>Group by Time</summary>
        Time,

        /// <summary>Group by Valve</summary>
        Valve
    }

    /// <summary>
    ///     Sets the reports request time grouping (i.e. combine/group data across Time or Collectors).
    ///     Applies to: AI, AO, Combined.
    /// </summary>
    public enum AnalogOutputReportGrouping {
        /// <summary>Group by Time</summary>
        Time,

        /// <summary>Group by Valve</summary>
        Valve
    }

    /// <summary>Chart date scope (related to the start-end date range)</summary>
    public enum ChartDateScope : int {
        /// <summary>Free date range</summary>
        Free,

        /// <summary>One day since the start time</summary>
        OneDay,

        /// <summary>Three days date range since the start time</summary>
        ThreeDays,

        /// <summary>One week date range since the start time</summary>
        OneWeek,

        /// <summary>Two week date range since the start time</summary>
        TwoWeeks,

        /// <summary>One month date range since the start time</summary>
        OneMonth,

        /// <summary>Quater (3 months) date range since the start time</summary>
        Quater,

        /// <summary>Year to date range since the start time</summary>
        YearToDate,

        /// <summary>One year date range since the start time</summary>
        OneYear
    }

    /// <summary>
    ///     Sets the reports request time grouping (i.e. combine/group data across Time or Collectors).
    ///     Applies to: CombinedChart.
    /// </summary>
    public enum ChartReportGrouping {
        /// <summary>Group by Time</summary>
        Time,

        /// <summary>Group by Meter</summary>
        Meter
    }

    /// <summary>
    ///     Sets the reports request time grouping (i.e. combine/group data across Time or Collectors).
    ///     Applies to: CombinedAcc
    /// </summary>
    public enum CombinedAccReportGrouping {
        /// <summary>No grouping</summary>
        None = -1,

        /// <summary>Group by Time</summary>
        Time = 0,

        /// <summary>Group by Item</summary>
        Item,

        /// <summary>Group by field unit</summary>
        FieldUnit,

        /// <summary>Group by Main Line</summary>
        MainLine,

        /// <summary>Group by Crop Type</summary>
        CropType,

        /// <summary>Group by Op. Domain</summary>
        OpDomain
    }

    /// <summary>Date scope (related to the start-end date range)</summary>
    public enum DateScope : int {
        /// <summary>Report for the current date, range is 00:00-23:59 on current day</summary>
        Today,

        /// <summary>Report for the yesterday date, range is 00:00-23:59 on previous calendar day</summary>
        Yesterday,

        /// <summary>Report for the last week, range is Sunday-Saturday on previous calendar week</summary>
        LastWeek,

        /// <summary>Report for the current month, range is 1st day of current calendar month</summary>
        ThisMonth,

        /// <summary>Report for the last month, range is 1st day of previous calendar month</summary>
        LastMonth,

        /// <summary>Free date range</summary>
        SpecificRange
    }

    /// <summary>
    ///     Sets the reports request time grouping (i.e. combine/group data across Time or Collectors).
    ///     Applies to: DI, DO, Combined.
    /// </summary>
    public enum DigitalInputReportGrouping {
        /// <summary>Group by Time</summary>
        Time,

        /// <summary>Group by Valve</summary>
        Valve
    }

    /// <summary>
    ///     Sets the reports request time grouping (i.e. combine/group data across Time or Collectors).
    ///     Applies to: DI, DO, Combined.
    /// </summary>
    public enum DigitalOutputReportGrouping {
        /// <summary>Group by Time</summary>
        Time,

        /// <summary>Group by Valve</summary>
        Valve
    }

    /// <summary>
    ///     Sets the reports request time grouping (i.e. combine/group data across Time or Collectors).
    ///     Applies to: ExternalFlag, Combined.
    /// </summary>
    public enum ExternalFlagReportGrouping {
        /// <summary>Group by Time</summary>
        Time,

        /// <summary>Group by Valve</summary>
        Valve
    }

    /// <summary>Fertilizer Types report property options</summary>
    public enum FertTypeDisplayOptions : int {
        /// <summary>Display by volume</summary>
        Volume,

        /// <summary>Display by weight</summary>
        Weight,

        /// <summary>Display by fertilizer unit</summary>
        FertUnit,
    }

    /// <summary>
    ///     Sets the reports request time grouping (i.e. combine/group data across Time or Collectors).
    ///     Applies to: InternalFlag, Combined.
    /// </summary>
    public enum InternalFlagReportGrouping {
        /// <summary>Group by Time</summary>
        Time,

        /// <summary>Group by Valve</summary>
        Valve
    }

    /// <summary>
    ///     Sets the reports request time grouping (i.e. combine/group data across Time or Collectors).
    ///     Applies to: LogicFlag, Combined.
    /// </summary>
    public enum LogicFlagReportGrouping {
        /// <summary>Group by Time</summary>
        Time,

        /// <summary>Group by Valve</summary>
        Valve
    }

    /// <summary>
    ///     Sets the reports request time grouping (i.e. combine/group data across Time or Collectors).
    ///     Applies to: MainLineAcc
    /// </summary>
    public enum MainLineInstallationReportGrouping {
        /// <summary>No grouping</summary>
        None = -1,

        /// <summary>Group by Controller</summary>
        Controller,

        /// <summary>Group by installation date</summary>
        InstallationDate,

        /// <summary>Group by field unit</summary>
        FieldUnit
    }

    /// <summary>
    ///     Sets the reports request time grouping (i.e. combine/group data across Time or Collectors).
    ///     Applies to: MeterAcc, Combined.
    /// </summary>
    public enum MeterAccReportGrouping {
        /// <summary>No grouping</summary>
        None = -1,

        /// <summary>Group by Time</summary>
        Time = 0,

        /// <summary>Group by Meter</summary>
        Meter,

        /// <summary>Group by field unit</summary>
        FieldUnit,

        /// <summary>Group by Main Line</summary>
        MainLine,

        /// <summary>Group by Op. Domain</summary>
        OpDomain
    }

    /// <summary>
    ///     Sets the reports request time grouping (i.e. combine/group data across Time or Collectors).
    ///     Applies to: MeterFlow, Combined.
    /// </summary>
    public enum MeterFlowReportGrouping {
        /// <summary>Group by Time</summary>
        Time,

        /// <summary>Group by Valve</summary>
        Valve
    }

    /// <summary>Print page formats</summary>
    public enum PrintPageSize {
        /// <summary>Letter US standard</summary>
        Letter = 1,

        /// <summary>Legal US standard</summary>
        Legal = 2,

        /// <summary>A4 standard</summary>
        A4 = 3,

        /// <summary>A3 standard</summary>
        A3 = 4,

        /// <summary>A5 standard</summary>
        A5 = 5,

        /// <summary>A2 standard</summary>
        A2 = 6,

        /// <summary>B4 standard</summary>
        B4 = 7,

        /// <summary>B5 standard</summary>
        B5 = 8,

        /// <summary>(Foolscap) or folio</summary>
        Follio = 9,

        /// <summary>Quarto</summary>
        Quarto = 10,
    }

    /// <summary>Reports dates resolution when you set the IntervalBetweenReports to interval</summary>
    public enum ReportTimeReolution : int {
        /// <summary>Set to none (e.g. not an interval report)</summary>
        None = 0,

        /// <summary>A report for every hour by dates</summary>
        Hourly = 1,

        /// <summary>A report for every day by dates</summary>
        Daily,

        /// <summary>A report for every week by dates</summary>
        Weekly,

        /// <summary>A report for every month by dates</summary>
        Monthly,

        /// <summary>A report for every three months by dates</summary>
        Quarterly,

        /// <summary>A report for every year by dates</summary>
        Yearly,

        /// <summary>Custom resolution</summary>
        Custom = 99,
    }

    /// <summary>
    ///     Sets the reports request time grouping (i.e. combine/group data across Time or Collectors).
    ///     Applies to: Sensor, MetereologicalStation, Combined.
    /// </summary>
    public enum SensorReportGrouping {
        /// <summary>Group by Time</summary>
        Time,

        /// <summary>Group by Valve</summary>
        Valve
    }

    /// <summary>
    ///     Sets the reports request time grouping (i.e. combine/group data across Time or Collectors).
    ///     Applies to: SensorHistory, MetereologicalStationHistory, Combined.
    /// </summary>
    public enum SensorTableReportGrouping {
        /// <summary>No grouping</summary>
        None = 0,

        /// <summary>Group by Time</summary>
        Time
    }

    /// <summary>Time interval delta type</summary>
    public enum TimeDeltaType : int {
        /// <summary>By seconds</summary>
        Seconds = 0,
        /// <summary>By day</summary>
        Day = 1,
        /// <summary>By monhts</summary>
        Month = 2,
        /// <summary>By years</summary>
        Year = 3,
    }

    /// <summary>
    ///     Sets the reports request time grouping (i.e. combine/group data across Time or Collectors).
    ///     Applies to: ValveAcc
    /// </summary>
    public enum ValveAccReportGrouping {
        /// <summary>No grouping</summary>
        None = -1,

        /// <summary>Group by Time</summary>
        Time = 0,

        /// <summary>Group by Valve</summary>
        Valve,

        /// <summary>Group by field unit</summary>
        FieldUnit,

        /// <summary>Group by Main Line</summary>
        MainLine,

        /// <summary>Group by Crop Type</summary>
        CropType,

        /// <summary>Group by Op. Domain</summary>
        OpDomain
    }

    /// <summary>
    ///     Sets the reports request time grouping (i.e. combine/group data across Time or Collectors).
    ///     Applies to: VAI, VAO, Combined.
    /// </summary>
    public enum VirtualAnalogInputReportGrouping {
        /// <summary>Group by Time</summary>
        Time,

        /// <summary>Group by Valve</summary>
        Valve
    }

    /// <summary>
    ///     Sets the reports request time grouping (i.e. combine/group data across Time or Collectors).
    ///     Applies to: VirtualMeterFlow, Combined.
    /// </summary>
    public enum VirtualMeterFlowReportGrouping {
        /// <summary>Group by Time</summary>
        Time,

        /// <summary>Group by Valve</summary>
        Valve
    }

    /// <summary>
    ///     Sets the reports request time grouping (i.e. combine/group data across Time or Collectors).
    ///     Applies to: CombinedWDR
    /// </summary>
    public enum WDRequestReportGrouping {

        /// <summary>No grouping</summary>
        None = -1,

        /// <summary>Group by Date</summary>
        Date = 0,

        /// <summary>Group by Consumer Point</summary>
        ConsumerPoint,

        /// <summary>Group by Distribution node</summary>
        DistNode,

        /// <summary>Group by Water Source</summary>
        WaterSource,

        /// <summary>Group by Crop Type</summary>
        CropType,

        /// <summary>Group by Valve</summary>
        Valve,

        /// <summary>Group by Water Association</summary>
        WaterAssoc,

        /// <summary>Group by User</summary>
        User,
    }

    /// <summary>
    ///     Sets the reports request time grouping (i.e. combine/group data across Time or Collectors).
    ///     Applies to: CombinedWBR
    /// </summary>
    public enum WaterBalanceSheetReportGrouping {
        /// <summary>No charts</summary>
        None = -1,

        /// <summary>Group by Time</summary>
        Time = 0,

        /// <summary>Group by Item</summary>
        Item,

        /// <summary>Group by field unit</summary>
        FieldUnit,

        /// <summary>Group by Main Line</summary>
        MainLine,

        /// <summary>Group by Crop Type</summary>
        CropType,

        /// <summary>Group by Op. Domain</summary>
        OpDomain,
    }

    /// <summary>
    ///     Sets the reports request time grouping (i.e. combine/group data across Time or Collectors).
    ///     Applies to: WeatherStation, WeatherStationHistory Combined.
    /// </summary>
    public enum WeatherStationReportGrouping {
        /// <summary>No grouping</summary>
        None = -1,

        /// <summary>Group by Time</summary>
        Time
    }
}
