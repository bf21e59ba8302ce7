namespace SYTAREX.Service.Interfaces.ReportDef
{
    /// <summary>
    /// Grouping of the accumulation and sensor reports; None (-1) is no grouping, as in
    /// MeterAccReportGrouping and ValveAccReportGrouping.
    /// </summary>
    public enum Groups
    {
        None = -1,
    }

    /// <summary>
    /// Where the element reports put their group data; None keeps the report ungrouped.
    /// </summary>
    public enum PageDataLocation
    {
        None = 0,
    }

    /// <summary>
    /// Time resolution of the element reports, read as ReportTimeReolution (hours = Hourly).
    /// </summary>
    public enum CustomTimeResolutionUnit
    {
        TimeResolutionHours = ReportTimeReolution.Hourly,
    }
}
