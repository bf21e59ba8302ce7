using System;
using System.Diagnostics;
using System.Globalization;

namespace SYTAREX.Common
{
    public static partial class Utilities
    {
        private static readonly Stopwatch elapsedClock = Stopwatch.StartNew();

        /// <summary>
        /// Milliseconds on a monotonic clock that starts with the process; stamps pushed data so
        /// receivers can tell newer values from older ones.
        /// </summary>
        public static long ElapsedMilliseconds
        {
            get { return elapsedClock.ElapsedMilliseconds; }
        }

        /// <summary>
        /// Midnight of the first day of the week that holds the given time; the first day of the
        /// week is the current culture's.
        /// </summary>
        public static DateTime GetStartWeekDate(DateTime time)
        {
            DayOfWeek firstDay = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            int diff = ((int)time.DayOfWeek - (int)firstDay + 7) % 7;
            return time.Date.AddDays(-diff);
        }
    }
}
