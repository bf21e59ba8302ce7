/*
 * Wraps a local RDLC report for one saved report: it loads the report definition from a resource,
 * fills it with parameters and data sources, and prints or exports it. PrepareReport gathers the
 * standard parameters: the time range, RTL, project name, print time, name and description. It
 * then lets a derived class add its own through FillExtraParameters, formats and prepares the
 * report, and only then pushes every parameter to the report. Derived classes supply the data in
 * RunReport through SetDataSource. They use the protected period helpers, which read the FirstTime
 * and LastTime that PrepareReport or UpdateReportTime stored, to split the range into time
 * buckets.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.ReportDef;
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SYTAREX.Application.Reports
{
    public partial class ManageReport : IDisposable
    {

        /// <summary>
        /// When true, PrepareReport skips the FromTime/ToTime parameters and leaves FirstTime and
        /// LastTime untouched, so the caller must set them, for example through UpdateReportTime,
        /// before the period helpers are used.
        /// </summary>
        public bool NoTimeParameters { get; set; }

        string reportName;
        /// <summary>
        /// Fallback title: PrepareReport uses it for the ReportName parameter only when
        /// SavedReportName is null, empty or whitespace.
        /// </summary>
        public string ReportName
        {
            get { return reportName; }
            set { reportName = value; }
        }
        string savedReportName;
        public string SavedReportName
        {
            get
            {
                return savedReportName;
            }
        }
        string savedReportDesc;

        public string SavedReportDesc
        {
            get { return savedReportDesc; }
        }
        /// <summary>
        /// Start and end of the report range. The period helpers below read them, so they must be
        /// set before those helpers run.
        /// </summary>
        public DateTime FirstTime { get; set; }
        public DateTime LastTime{ get; set; }
        /// <summary>
        /// The current culture name is captured first, so RestoreCurrentLang later returns to the
        /// culture in effect when the report object was built. The report layout is loaded from the
        /// named resource at once, so every later call can rely on reportHelper being ready.
        /// </summary>
        public ManageReport(string savedReportName,string reportResourceName, string description = "")
        {
            NoTimeParameters = false;
            StoreCurrentLang();
            this.savedReportName = savedReportName;
            this.savedReportDesc = description;
            reportHelper = new LocalReportHelper();
            reportHelper.LoadReportFromResource(reportResourceName);
        }
        public void SetExportToExcelForamt()
        {
            if (reportHelper == null)
                return;
            reportHelper.ExportToExcelFormat = true;
        }

        /// <summary>
        /// Uses the project ProjectBL already holds, and only falls back to an asynchronous fetch
        /// when that returns null. The fetched project is passed to a new ProjectBL. The culture
        /// name is read before the await and reapplied afterwards, so the thread that continues
        /// formats with the culture that was current when the call began.
        /// </summary>
        public async Task<Project> GetProject()
        {
            string currentCulture = CultureInfo.CurrentCulture.Name;
            Project project = ProjectBL.GetProject();
            if(project == null)
            {
                project = await new ProjectSAL().Get();
                new ProjectBL(project);
            }
            Thread.CurrentThread.CurrentCulture = new CultureInfo(currentCulture);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(currentCulture);

            return project;
        }
        /// <summary>
        /// The order of the steps matters. Parameters are collected in a dictionary, and
        /// Dictionary.Add throws on a duplicate key, so an override of FillExtraParameters must not
        /// add FromTime, ToTime, RTL, ProjectName, PrintTime, ReportName or ReportDescription
        /// again. The culture is reapplied after each await, before anything is formatted. The
        /// report is formatted and prepared before SetParameters runs, so the parameters are
        /// applied to the prepared report.
        /// </summary>
        public async Task PrepareReport(BaseReportDef reportDefinition)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            if(!NoTimeParameters)
                FillTimeParameters(reportDefinition, parameters);

            string currentCulture = CultureInfo.CurrentCulture.Name;
            // Records whether the current culture writes right to left, so the layout can mirror
            // itself.
            parameters.Add("RTL", CultureInfo.CurrentCulture.TextInfo.IsRightToLeft);

            var project = await GetProject();


            Thread.CurrentThread.CurrentCulture = new CultureInfo(currentCulture);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(currentCulture);

            parameters.Add("ProjectName", project.Name);
            // Rendered with the current culture's default date format, which is why the culture is
            // restored just above.
            parameters.Add("PrintTime", DateTime.Now.ToString());
            if (!String.IsNullOrWhiteSpace(SavedReportName))
                parameters.Add("ReportName", savedReportName);
            else
                parameters.Add("ReportName", reportName);
            if (!String.IsNullOrWhiteSpace(savedReportDesc))
                parameters.Add("ReportDescription", savedReportDesc);
            else
                parameters.Add("ReportDescription", string.Empty);
            await FillExtraParameters(parameters);
            Thread.CurrentThread.CurrentCulture = new CultureInfo(currentCulture);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(currentCulture);
            reportHelper.FormatReport(reportDefinition, SytarexDictionary.ResourceManager);
            reportHelper.PrepareReport();

            SetParameters(parameters);
        }

        /// <summary>
        /// Formats the layout with the localized resources and returns what the helper's Save
        /// produces, without touching data sources or parameters.
        /// </summary>
        public string GetFormattedReport(BaseReportDef repDef)
        {
            reportHelper.FormatReport(repDef, SytarexDictionary.ResourceManager);

            return reportHelper.Save();
        }

        /// <summary>
        /// Names must match the data set names in the report layout. Derived classes call this from
        /// RunReport.
        /// </summary>
        protected void SetDataSource(string dataSourceName, object dataSource)
        {
            reportHelper.LocalRep.DataSources.Add(new ReportDataSource(dataSourceName, dataSource));
        }
        /// <summary>
        /// Looks the source up by name and returns its bound object, or null when the lookup yields
        /// no source.
        /// </summary>
        public object GetDataSource(string dataSourceName)
        {
            ReportDataSource source = reportHelper.LocalRep.DataSources[dataSourceName];
            if(source!=null)
                return source.Value;
            return null;
        }
        public void Print(string printerName)
        {
            reportHelper.Print(printerName);
        }
        public void GetPDF(string fileName)
        {
            reportHelper.Export(LocalReportHelper.ExportFormat.PDF, fileName);
        }
        public void GetExcel(string fileName)
        {
            reportHelper.Export(LocalReportHelper.ExportFormat.Excel, fileName);
        }
        public void GetWord(string fileName)
        {
            reportHelper.Export(LocalReportHelper.ExportFormat.Word, fileName);
        }
        /// <summary>
        /// Computes the range from the definition's time scope relative to now and stores it in
        /// FirstTime and LastTime without adding report parameters. Callers that set
        /// NoTimeParameters use it.
        /// </summary>
        public void UpdateReportTime(BaseReportDef reportDefinition)
        {
            reportDefinition.TimeScope.CalculateFirstLastTime(DateTime.Now);
            DateTime firstTime = reportDefinition.TimeScope.FirstTime;
            DateTime lastTime = reportDefinition.TimeScope.LastTime;

            FirstTime = firstTime;
            LastTime = lastTime;
        }
        /// <summary>
        /// Same range calculation as UpdateReportTime, but it also adds the bounds as FromTime and
        /// ToTime, so the report and the period helpers see the same values.
        /// </summary>
        private void FillTimeParameters(BaseReportDef reportDefinition, Dictionary<string, object> parameters)
        {
            reportDefinition.TimeScope.CalculateFirstLastTime(DateTime.Now);
            DateTime firstTime = reportDefinition.TimeScope.FirstTime;
            DateTime lastTime = reportDefinition.TimeScope.LastTime;
           
            parameters.Add("FromTime", firstTime);
            parameters.Add("ToTime", lastTime);

            FirstTime = firstTime;
            LastTime = lastTime;
        }

        /// <summary>
        /// Each value is turned into text with ToString under the current culture, so dates and
        /// numbers follow the culture PrepareReport restored. A null value would throw.
        /// </summary>
        private void SetParameters(Dictionary<string, object> parameters)
        {
            foreach (var key in parameters.Keys.ToList())
            {
                string value = parameters[key].ToString();

                reportHelper.LocalRep.SetParameters(new ReportParameter(key, value));
            }
        }
        /// <summary>
        /// Sets one parameter immediately, outside the PrepareReport dictionary. The value must be
        /// non-null, because it is converted with ToString.
        /// </summary>
        public void AddParameter(string name,object value)
        {
            string val = value.ToString();

            reportHelper.LocalRep.SetParameters(new ReportParameter(name, val));
        }

        /// <summary>
        /// The base class adds nothing and returns a completed task. Overrides add report-specific
        /// keys to the shared dictionary before it is applied.
        /// </summary>
        public virtual Task FillExtraParameters(Dictionary<string, object> parameters)
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// Builds the report: each report kind fetches its data, fills its data set and hands it to
        /// the report through SetDataSource.
        /// </summary>
        public virtual Task RunReport(CancellationToken cts)
        {
            return Task.FromResult(false);
        }


        #region DIspose
        LocalReportHelper reportHelper;

        /// <summary>
        /// Returns quietly when the helper has already been released.
        /// </summary>
        public void ClearTempFiles()
        {
            if (reportHelper == null)
                return;
            reportHelper.ClearTempFiles();
        }
        public virtual void Dispose()
        {
            if (reportHelper != null)
                reportHelper.Dispose();
            reportHelper = null;
            ClearTempFiles();
        }
        #endregion

        #region Private

        /// <summary>
        /// Rounds time down to the start of the bucket that contains it. For None it returns
        /// FirstTime, so the whole range is one bucket. Custom buckets are counted in seconds from
        /// FirstTime and apply only when the resolution is above 1; otherwise time is returned
        /// unchanged.
        /// </summary>
        protected virtual DateTime GetPeriodStartTime(DateTime time, ReportTimeReolution accumulationTimeReolution, int customTimeResolution=0)
        {
            DateTime start = time;

            switch (accumulationTimeReolution)
            {
                case ReportTimeReolution.None:
                    start = FirstTime;
                    break;
                case ReportTimeReolution.Hourly:
                    start = new DateTime(time.Year, time.Month, time.Day, time.Hour, 0, 0);
                   break;
                case ReportTimeReolution.Daily:
                    start = new DateTime(time.Year, time.Month, time.Day);

                    break;
                case ReportTimeReolution.Weekly:
                    start = Utilities.GetStartWeekDate(time);
                    break;
                case ReportTimeReolution.Monthly:
                    start = Utilities.GetStartMonthDate(time);
                    break;
                case ReportTimeReolution.Quarterly:
                    start = Utilities.GetStartQuarterDate(time);
                    break;
                case ReportTimeReolution.Yearly:
                    start = new DateTime(time.Year, 1, 1);
                    break;
                case ReportTimeReolution.Custom:
                    // Example: FirstTime 08:00, time 08:25, resolution 600 s. The elapsed 1500 s
                    // are cast to int and divided to give 2 whole periods, 1200 s are skipped, and
                    // the start is 08:20.
                    if(customTimeResolution > 1)
                    {
                        int wholePeriods = (int)(time - FirstTime).TotalSeconds / customTimeResolution;
                        int CountSkipTime = wholePeriods * customTimeResolution;
                        start = FirstTime.AddSeconds(CountSkipTime);

                    }
                    break;
            }

            return start;
        }
        /// <summary>
        /// Gives the end of the bucket that contains time. Most resolutions return the exclusive
        /// start of the next bucket, for example the next hour, next midnight or week start plus 7
        /// days. Custom returns the bucket's last second, and None returns LastTime.
        /// </summary>
        protected virtual DateTime GetPeriodLastTime(DateTime time, ReportTimeReolution accumulationTimeReolution, int customTimeResolution = 0)
        {
            DateTime end = time;

            switch (accumulationTimeReolution)
            {
                case ReportTimeReolution.None:
                    end = LastTime;
                    break;
                case ReportTimeReolution.Hourly:
                    end = new DateTime(time.Year, time.Month, time.Day, time.Hour, 0, 0).AddHours(1);
                    break;
                case ReportTimeReolution.Daily:
                    end = new DateTime(time.Year, time.Month, time.Day).AddHours(24);

                    break;
                case ReportTimeReolution.Weekly:
                    end = Utilities.GetStartWeekDate(time).AddDays(7);
                    break;
                case ReportTimeReolution.Monthly:
                    end = Utilities.GetEndMonthDate(time);
                    break;
                case ReportTimeReolution.Quarterly:
                    end = Utilities.GetStartQuarterDate(time).AddMonths(3);
                    break;
                case ReportTimeReolution.Yearly:
                    end = new DateTime(time.Year + 1, 1, 1);
                    break;
                case ReportTimeReolution.Custom:
                    // Continuing the example, the bucket starting at 08:20 ends at 08:20 + 599 s =
                    // 08:29:59, one second before the next bucket begins.
                    if (customTimeResolution > 1)
                    {
                        int wholePeriods = (int)(time - FirstTime).TotalSeconds / customTimeResolution;
                        int CountSkipTime = wholePeriods * customTimeResolution;
                        DateTime firstAccRecord = FirstTime.AddSeconds(CountSkipTime);
                        end = firstAccRecord.AddSeconds(customTimeResolution - 1);
                    }
                    break;
            }

            return end;
        }
        /// <summary>
        /// Returns the length in days of the bucket starting at tmpDate, clipped to the report
        /// range. The start is raised to FirstTime if earlier, and the end is capped at LastTime.
        /// Example: Daily, FirstTime 00:00, LastTime 12:00 the same day, tmpDate 00:00; the end is
        /// 24 hours later, capped to 12:00, giving 0.5.
        /// </summary>
        protected virtual double GetPeriodDays(DateTime tmpDate, ReportTimeReolution reportTimeReolution, int customResolution = 0)
        {
            DateTime periodStart = FirstTime;
            if (tmpDate > FirstTime)
                periodStart = tmpDate;
            DateTime endTime = LastTime;
            switch (reportTimeReolution)
            {
                case ReportTimeReolution.Hourly:
                    endTime = periodStart.AddHours(1);
                    break;
                case ReportTimeReolution.Daily:
                    endTime = periodStart.AddHours(24);
                    break;
                case ReportTimeReolution.Weekly:
                    endTime = periodStart.AddDays(7);
                    break;
                case ReportTimeReolution.Monthly:
                    endTime = periodStart.AddMonths(1);
                    break;
                case ReportTimeReolution.Quarterly:
                    endTime = periodStart.AddMonths(3);
                    break;
                case ReportTimeReolution.Yearly:
                    endTime = periodStart.AddYears(1);
                    break;
                // For None the end stays LastTime, so the result is the remaining range from
                // periodStart.
                case ReportTimeReolution.None:
                    break;
                case ReportTimeReolution.Custom:
                    endTime = periodStart.AddSeconds(customResolution);
                    break;

            }
            if (endTime > LastTime)
                endTime = LastTime;
            // Seconds are converted to fractional days, so partial buckets give fractions.
            return (endTime - periodStart).TotalSeconds / 3600 / 24;

        }
        /// <summary>
        /// Builds the bucket label shown in the report, using the current culture's short date and
        /// time patterns. tmpDate is taken as the bucket start.
        /// </summary>
        protected virtual string GetDisplayTime(DateTime tmpDate, ReportTimeReolution reportTimeReolution, int customReolution = 0)
        {
            string str = string.Empty;

            DateTime tmpSTime, tmpETime;
            switch (reportTimeReolution)
            {
                case ReportTimeReolution.None:
                    str = string.Format("{0} - {1}", this.FirstTime.ToString(), this.LastTime.ToString());
                    break;
                case ReportTimeReolution.Custom:
                    // Seconds are dropped from the start, and the end is start plus the resolution
                    // in seconds. The date is repeated on the end only when the bucket crosses
                    // midnight.
                    tmpSTime = new DateTime(tmpDate.Year, tmpDate.Month, tmpDate.Day, tmpDate.Hour, tmpDate.Minute, 0);
                    tmpETime = tmpSTime.AddSeconds(customReolution);
                    if (tmpSTime.Date == tmpETime.Date)
                        str = string.Format("{0} {1} - {2}", tmpSTime.ToShortDateString(), tmpSTime.ToShortTimeString(), tmpETime.ToShortTimeString());
                    else
                        str = string.Format("{0} {1} - {2} {3}", tmpSTime.ToShortDateString(), tmpSTime.ToShortTimeString(), tmpETime.ToShortDateString(), tmpETime.ToShortTimeString());
                    break;
                case ReportTimeReolution.Hourly:
                    tmpSTime = new DateTime(tmpDate.Year, tmpDate.Month, tmpDate.Day, tmpDate.Hour, 0, 0);
                    tmpETime = tmpSTime.AddHours(1);
                    // An hour starting at 23:00 ends at 00:00 the next day, so this label shows
                    // both dates.
                    if (tmpSTime.Date == tmpETime.Date)
                        str = string.Format("{0} {1} - {2}", tmpSTime.ToShortDateString(), tmpSTime.ToShortTimeString(), tmpETime.ToShortTimeString());
                    else
                        str = string.Format("{0} {1} - {2} {3}", tmpSTime.ToShortDateString(), tmpSTime.ToShortTimeString(), tmpETime.ToShortDateString(), tmpETime.ToShortTimeString());
                    break;
                case ReportTimeReolution.Daily:
                    tmpSTime = new DateTime(tmpDate.Year, tmpDate.Month, tmpDate.Day, 0, 0, 0);
                    str = string.Format("{0}", tmpSTime.ToShortDateString());
                    break;
                case ReportTimeReolution.Weekly:
                    tmpSTime = new DateTime(tmpDate.Year, tmpDate.Month, tmpDate.Day, 0, 0, 0);
                    // Adding 6 days gives the last day shown, so a week starting on a Monday is
                    // labelled through Sunday.
                    tmpETime = tmpSTime.AddDays(6);
                    str = string.Format("{0} - {1}", tmpSTime.ToShortDateString(), tmpETime.ToShortDateString());
                    break;
                case ReportTimeReolution.Monthly:
                    tmpSTime = new DateTime(tmpDate.Year, tmpDate.Month, 1, 0, 0, 0);
                    str = string.Format("{0}", tmpSTime.ToString("MMMM yyyy"));
                    break;
                case ReportTimeReolution.Quarterly:
                    // The label covers tmpDate's month and two months on; a date in April is shown
                    // as April through June of that year.
                    tmpSTime = new DateTime(tmpDate.Year, tmpDate.Month, 1, 0, 0, 0);
                    tmpETime = tmpSTime.AddMonths(2);
                    str = string.Format("{0} - {1}", tmpSTime.ToString("MMMM yyyy"), tmpETime.ToString("MMMM yyyy"));
                    break;
                case ReportTimeReolution.Yearly:
                    str = string.Format("{0}", tmpDate.Year);
                    break;
            }
            return str;
        }

        /// <summary>
        /// Returns the first bucket start, the last bucket end, and the step between buckets as a
        /// count plus a unit. The default step is the whole span in seconds, rounded up, so None
        /// yields one step covering the range. Hourly is expressed as 3600 seconds and Custom as
        /// its resolution in seconds; the others use days, months or years.
        /// </summary>
        protected virtual void GetReportPeriodTime(DateTime firstTime, DateTime lastTime, ReportTimeReolution accumulationTimeReolution, int customTimeResolution, out DateTime firstReportPeriodTime, out DateTime lastReportPeriodTime, out int periodTime, out TimeDeltaType periodTimeType)
        {
            periodTime = (int)Math.Ceiling((lastTime - firstTime).TotalSeconds);
            periodTimeType = TimeDeltaType.Seconds;

            firstReportPeriodTime = GetPeriodStartTime(firstTime, accumulationTimeReolution, customTimeResolution);
            lastReportPeriodTime = GetPeriodLastTime(lastTime, accumulationTimeReolution, customTimeResolution);

            switch (accumulationTimeReolution)
            {
                case ReportTimeReolution.Hourly:
                    periodTime = 3600;
                    break;
                case ReportTimeReolution.Daily:
                    periodTime = 1;
                    periodTimeType = TimeDeltaType.Day;
                    break;
                case ReportTimeReolution.Weekly:
                    periodTime = 7;
                    periodTimeType = TimeDeltaType.Day;
                    break;
                case ReportTimeReolution.Monthly:
                    periodTime = 1;
                    periodTimeType = TimeDeltaType.Month;
                    break;
                case ReportTimeReolution.Quarterly:
                    periodTime = 3;
                    periodTimeType = TimeDeltaType.Month;
                    break;
                case ReportTimeReolution.Yearly:
                    periodTime = 1;
                    periodTimeType = TimeDeltaType.Year;
                    break;
                case ReportTimeReolution.Custom:
                    periodTime = customTimeResolution;
                    break;
            }
        }
        /// <summary>
        /// Same as the overload above without a custom resolution. The start and end helpers get 0,
        /// so a Custom resolution leaves both bounds at the given times, and the step stays the
        /// whole span in seconds.
        /// </summary>
        protected virtual void GetReportPeriodTime(DateTime firstTime, DateTime lastTime, ReportTimeReolution timeReolution, out DateTime firstReportPeriodTime, out DateTime lastReportPeriodTime, out int periodTime, out TimeDeltaType periodTimeType)
        {
            periodTime = (int)Math.Ceiling((lastTime - firstTime).TotalSeconds);
            periodTimeType = TimeDeltaType.Seconds;

            firstReportPeriodTime = GetPeriodStartTime(firstTime, timeReolution);
            lastReportPeriodTime = GetPeriodLastTime(lastTime, timeReolution);

            switch (timeReolution)
            {
                case ReportTimeReolution.Hourly:
                    periodTime = 3600;
                    break;
                case ReportTimeReolution.Daily:
                    periodTime = 1;
                    periodTimeType = TimeDeltaType.Day;
                    break;
                case ReportTimeReolution.Weekly:
                    periodTime = 7;
                    periodTimeType = TimeDeltaType.Day;
                    break;
                case ReportTimeReolution.Monthly:
                    periodTime = 1;
                    periodTimeType = TimeDeltaType.Month;
                    break;
                case ReportTimeReolution.Quarterly:
                    periodTime = 3;
                    periodTimeType = TimeDeltaType.Month;
                    break;
                case ReportTimeReolution.Yearly:
                    periodTime = 1;
                    periodTimeType = TimeDeltaType.Year;
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Holds the culture name captured by StoreCurrentLang. The constructor overwrites the
        /// initial value.
        /// </summary>
        private string currentLang = "en-US";
        protected void StoreCurrentLang()
        {
            currentLang = CultureInfo.CurrentCulture.Name;
        }
        /// <summary>
        /// Applies the stored culture to both formatting and UI resources on the calling thread.
        /// </summary>
        protected void RestoreCurrentLang()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo(currentLang);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(currentLang);

        }
    }
}
