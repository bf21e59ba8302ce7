/*
 * Turns a named date range into a concrete first and last time for a report.
 * CalculateFirstLastTime resolves DateRange against a given reference date and stores the result
 * in FirstTime and LastTime. GetFormattedDateRange resolves it against the current time and
 * returns text without changing state. Both share CalculateFirstLastDate, whose Custom case passes
 * the stored FirstTime and LastTime through, so custom bounds must be set before either call.
 */
#region Using Directives

using SYTAREX.Common;
using SYTAREX.Resources;

using System;
using System.Runtime.Serialization;

#endregion

namespace SYTAREX.Service.Interfaces.ReportDef
{
    [Serializable]
    [DataContractAttribute]
    public class ReportTimeScopeDef
    {
        /// <summary>
        /// Values are grouped by tens: years 1-5, months 11-15, weeks 21-26, days 31-35, with
        /// Custom at 100.
        /// </summary>
        public enum DateRanges
        {
            LastYear = 1,
            ThisYear = 2,
            YTD = 3,
            YearEnding = 4,
            NextYear = 5,
            LastMonth = 11,
            ThisMonth = 12,
            MTD = 13,
            MonthEnding = 14,
            NextMonth = 15,
            LastWeek = 21,
            ThisWeek = 22,
            WTD = 23,
            WeekEnding = 24,
            NextWeek = 25,
            Last7Days = 26,
            Yesterday = 31,
            Today = 32,
            Tomorrow = 33,
            Last24Hours = 34,
            Next24Hours = 35,
            Custom = 100,
        }
        
        /// <summary>
        /// These three flags carry no DataMember attribute, so DataContract serialization does not
        /// carry them.
        /// </summary>
        public bool AllowFutureDates { get; set; }
        public bool AllowHistoricDates { get; set; }
        public bool AllowHistoricFutureDates { get; set; }

        [DataMemberAttribute]
        public DateRanges DateRange { get; set; }

        /// <summary>
        /// Defaults to Today, but LastTime becomes the current moment rather than the end of day
        /// that CalculateFirstLastDate would give for Today.
        /// </summary>
        public ReportTimeScopeDef()
        {
            DateRange = DateRanges.Today;
            FirstTime = DateTime.Today;
            LastTime = DateTime.Now;
        }

        [DataMemberAttribute]
        public DateScope DateScopeType { get; set; }

        [DataMemberAttribute]
		public DateTime FirstTime { get; set; }

        [DataMemberAttribute]
		public DateTime LastTime { get; set; }

        /// <summary>
        /// Overwrites FirstTime and LastTime; for Custom it writes back their own values, and for
        /// an unmatched range both become DateTime.Now.
        /// </summary>
        public void CalculateFirstLastTime(DateTime date)
        {
            DateTime firstTime;
            DateTime lastTime;
            CalculateFirstLastDate(date, DateRange, out firstTime, out lastTime);
            this.FirstTime = firstTime;
            this.LastTime = lastTime;
        }

        public string GetFormattedDateRange()
        {
            return GetFormattedDateRange(DateRange);
        }

        /// <summary>
        /// Measures from DateTime.Now, not from the stored bounds unless the range is Custom, and
        /// formats with the current culture. ThisMonth, for example, yields the month's first
        /// midnight and its last millisecond joined by three dots.
        /// </summary>
        public string GetFormattedDateRange(DateRanges dateRange)
        {
            DateTime firstTime = DateTime.Today;
            DateTime lastTime = DateTime.Today;
            CalculateFirstLastDate(DateTime.Now, dateRange, out firstTime, out lastTime);
            return string.Format("{0}...{1}", firstTime.ToString(), lastTime.ToString());
        }


        /// <summary>
        /// Each end that closes a whole period is the next period's start minus one millisecond, so
        /// the range is inclusive up to 23:59:59.999. The DateTime constructor takes years 1 to
        /// 9999 only, so the year-based cases throw at those limits.
        /// </summary>
        private void CalculateFirstLastDate(DateTime dateTime, DateRanges dateRange, out DateTime firstTime, out DateTime lastTime)
        {
            // Out parameters must be set on every path; these are the values an unmatched range
            // returns.
            firstTime = DateTime.Now;
            lastTime = DateTime.Now;

            switch (dateRange)
            {
                case DateRanges.LastYear:
                    firstTime = new DateTime(dateTime.Year - 1, 1, 1);
                    lastTime = firstTime.AddYears(1).AddMilliseconds(-1);
                    break;
                case DateRanges.ThisYear:
                    firstTime = new DateTime(dateTime.Year, 1, 1);
                    lastTime = firstTime.AddYears(1).AddMilliseconds(-1);
                    break;
                case DateRanges.YTD:
                    firstTime = new DateTime(dateTime.Year, 1, 1);
                    lastTime = dateTime;
                    break;
                case DateRanges.YearEnding:
                    firstTime = dateTime;
                    lastTime = new DateTime(dateTime.Year + 1, 1, 1).AddMilliseconds(-1);
                    break;
                case DateRanges.NextYear:
                    firstTime = new DateTime(dateTime.Year + 1, 1, 1);
                    lastTime = firstTime.AddYears(1).AddMilliseconds(-1);
                    break;

                case DateRanges.LastMonth:
                    // Truncating to the 1st first means that for any day in March the start is 1
                    // February 00:00 and the end is the last millisecond of February's final day.
                    firstTime = new DateTime(dateTime.Year, dateTime.Month, 1).AddMonths(-1);
                    lastTime = firstTime.AddMonths(1).AddMilliseconds(-1);
                    break;
                case DateRanges.ThisMonth:
                    firstTime = new DateTime(dateTime.Year, dateTime.Month, 1);
                    lastTime = firstTime.AddMonths(1).AddMilliseconds(-1);
                    break;
                case DateRanges.MTD:
                    firstTime = new DateTime(dateTime.Year, dateTime.Month, 1);
                    lastTime = dateTime;
                    break;
                case DateRanges.MonthEnding:
                    firstTime = dateTime;
                    lastTime = new DateTime(dateTime.Year, dateTime.Month, 1).AddMonths(1).AddMilliseconds(-1);
                    break;
                case DateRanges.NextMonth:
                    firstTime = new DateTime(dateTime.Year, dateTime.Month, 1).AddMonths(1);
                    lastTime = firstTime.AddMonths(1).AddMilliseconds(-1);
                    break;

                case DateRanges.LastWeek:
                    // Week cases build on Utilities.GetStartWeekDate; each spans 7 days and ends
                    // one millisecond before the following week's start.
                    firstTime = Utilities.GetStartWeekDate(dateTime).AddDays(-7);
                    lastTime = firstTime.AddDays(7).AddMilliseconds(-1);
                    break;
                case DateRanges.ThisWeek:
                    firstTime = Utilities.GetStartWeekDate(dateTime);
                    lastTime = firstTime.AddDays(7).AddMilliseconds(-1);
                    break;
                case DateRanges.WTD:
                    firstTime = Utilities.GetStartWeekDate(dateTime);
                    lastTime = dateTime;
                    break;
                case DateRanges.WeekEnding:
                    firstTime = dateTime;
                    lastTime = Utilities.GetStartWeekDate(dateTime).AddDays(7).AddMilliseconds(-1);
                    break;
                case DateRanges.NextWeek:
                    firstTime = Utilities.GetStartWeekDate(dateTime).AddDays(7);
                    lastTime = firstTime.AddDays(7).AddMilliseconds(-1);
                    break;

                case DateRanges.Last7Days:
                    // Starts at midnight seven days back and ends at the reference moment, so it
                    // covers seven whole days plus the elapsed part of the current one.
                    firstTime = dateTime.Date.AddDays(-7);
                    lastTime = dateTime;
                    break;
                case DateRanges.Yesterday:
                    firstTime = dateTime.Date.AddDays(-1);
                    lastTime = firstTime.AddDays(1).AddMilliseconds(-1);
                    break;
                case DateRanges.Today:
                    firstTime = dateTime.Date;
                    lastTime = firstTime.AddDays(1).AddMilliseconds(-1);
                    break;
                case DateRanges.Tomorrow:
                    firstTime = dateTime.Date.AddDays(1);
                    lastTime = firstTime.AddDays(1).AddMilliseconds(-1);
                    break;
                case DateRanges.Last24Hours:
                    // Unlike the day cases these keep the time of day: the range runs from 24
                    // hours before to one millisecond before the reference moment.
                    firstTime = dateTime.AddDays(-1);
                    lastTime = dateTime.AddMilliseconds(-1);
                    break;
                case DateRanges.Next24Hours:
                    firstTime = dateTime;
                    lastTime = dateTime.AddDays(1).AddMilliseconds(-1);
                    break;
                case DateRanges.Custom:
                    firstTime = this.FirstTime;
                    lastTime = this.LastTime;
                    break;
                default:
                    break;
            }
        }
    }
}
