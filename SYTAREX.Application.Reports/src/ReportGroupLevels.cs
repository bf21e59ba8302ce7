namespace SYTAREX.Application.Reports
{
    /// <summary>
    /// The first grouping level that the digital input report hands its layout (ReportGroup1):
    /// by channel alone, by channel and period, or by period.
    /// </summary>
    public enum ReportGroupBy
    {
        Channel = 0,
        PeriodAndChannel = 1,
        Period = 2,
    }

    /// <summary>
    /// The second grouping level of the digital input report (ReportGroup2): the summaries only,
    /// the details of each period, or the history events of each channel.
    /// </summary>
    public enum ReportDetailLevel
    {
        SummarizedData = 0,
        DetailsPerPeriod = 1,
        HistoricEvents = 2,
    }

    /// <summary>
    /// The grouping levels that the sensor report hands its layout (ReportGroup1, ReportGroup2);
    /// GroupDate, 0, adds no level, as 0 does in the other element reports.
    /// </summary>
    public enum ReportGroupPage
    {
        GroupDate = 0,
        GroupResult = 1,
        GroupSample = 2,
    }
}
