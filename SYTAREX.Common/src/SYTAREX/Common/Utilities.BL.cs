using System;
using System.Text;

namespace SYTAREX.Common
{
    /// <summary>
    /// Text and time helpers the business-logic classes (SYTAREX.Application *BL) use.
    /// </summary>
    public static partial class Utilities
    {
        /// <summary>
        /// Adds a text as a line of its own: a line break goes before it unless the builder is
        /// still empty. An empty text adds nothing.
        /// </summary>
        public static void AppendToLine(this StringBuilder sb, string text)
        {
            if (string.IsNullOrEmpty(text))
                return;
            if (sb.Length > 0)
                sb.Append(Environment.NewLine);
            sb.Append(text);
        }

        /// <summary>
        /// Folds one status bit into a tooltip: when the bit is set, text is added on a line of
        /// its own, so the tooltip lists every fault.
        /// </summary>
        public static string SetStatusTooltip(long status, long bit, string current, string text)
        {
            if ((status & bit) == 0)
                return current;
            if (string.IsNullOrEmpty(current))
                return text;
            return current + "\n" + text;
        }

        /// <summary>
        /// A value with the given number of decimal places (current culture), followed by the
        /// unit after a space when there is one.
        /// </summary>
        public static string GetFormattedValue(double value, int decimalPlaces, string unit)
        {
            string text = value.ToString("F" + Math.Max(0, decimalPlaces));
            return string.IsNullOrEmpty(unit) ? text : text + " " + unit;
        }

        /// <summary>
        /// Date and time in the current culture; no time gives an empty string.
        /// </summary>
        public static string GetFormattedDateTime(DateTime? time)
        {
            return time.HasValue ? time.Value.ToString() : string.Empty;
        }

        /// <summary>
        /// A duration in seconds as hours and minutes, "hh:mm"; hours are not capped at 24.
        /// </summary>
        public static string GetFormattedTimeDuration(int seconds)
        {
            int hours = seconds / 3600;
            int minutes = (seconds - hours * 3600) / 60;
            return hours.ToString("00") + ":" + minutes.ToString("00");
        }

        /// <summary>
        /// A stored text with its line markers ("[\n]") turned into line breaks.
        /// </summary>
        public static string GetFormattedText(string text)
        {
            return text == null ? null : text.Replace(@"[\n]", Environment.NewLine);
        }

        /// <summary>
        /// A name or description without leading and trailing white space; null stays null.
        /// </summary>
        public static string GetClearString(string text)
        {
            return text == null ? null : text.Trim();
        }

        /// <summary>
        /// A local time (its wall-clock fields, whatever its Kind) as UTC.
        /// </summary>
        public static DateTime GetUTC(DateTime localTime)
        {
            return DateTime.SpecifyKind(localTime, DateTimeKind.Local).ToUniversalTime();
        }

        /// <summary>
        /// A UTC time (its wall-clock fields, whatever its Kind) as local time.
        /// </summary>
        public static DateTime FromUTC(this DateTime utcTime)
        {
            return DateTime.SpecifyKind(utcTime, DateTimeKind.Utc).ToLocalTime();
        }

        /// <summary>
        /// As FromUTC(DateTime); null stays null.
        /// </summary>
        public static DateTime? FromUTC(this DateTime? utcTime)
        {
            return utcTime.HasValue ? FromUTC(utcTime.Value) : (DateTime?)null;
        }
    }
}
