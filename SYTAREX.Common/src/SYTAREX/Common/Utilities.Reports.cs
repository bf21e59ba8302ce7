using System;

namespace SYTAREX.Common
{
    public static partial class Utilities
    {
        /// <summary>
        /// Midnight of the first day of the month that holds the given time.
        /// </summary>
        public static DateTime GetStartMonthDate(DateTime time)
        {
            return new DateTime(time.Year, time.Month, 1);
        }

        /// <summary>
        /// Midnight of the first day of the next month: the exclusive end of the month that holds
        /// the given time.
        /// </summary>
        public static DateTime GetEndMonthDate(DateTime time)
        {
            return GetStartMonthDate(time).AddMonths(1);
        }

        /// <summary>
        /// Midnight of the first day of the calendar quarter (January, April, July, October) that
        /// holds the given time.
        /// </summary>
        public static DateTime GetStartQuarterDate(DateTime time)
        {
            return new DateTime(time.Year, (time.Month - 1) / 3 * 3 + 1, 1);
        }

        /// <summary>
        /// A numeric format string with the given number of decimal places, e.g. 2 gives "0.00".
        /// </summary>
        public static string GetFormattedString(int decimalPlaces)
        {
            return decimalPlaces > 0 ? "0." + new string('0', decimalPlaces) : "0";
        }
    }
}
