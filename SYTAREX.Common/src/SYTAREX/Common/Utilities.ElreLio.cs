using System;
using System.Collections.Generic;
using System.Globalization;

namespace SYTAREX.Common
{
    public static partial class Utilities
    {
        /// <summary>
        /// A UTC time shifted by the given offset in minutes, as date and time in the current
        /// culture; no time gives an empty string.
        /// </summary>
        public static string GetFormattedDateTime(DateTime? utcTime, int offsetMinutes)
        {
            return GetFormattedDateTime(FromUTC(utcTime, offsetMinutes));
        }

        /// <summary>
        /// A time of day given in seconds after midnight as "HH:mm".
        /// </summary>
        public static string GetFormattedTime(int seconds)
        {
            return TimeSpan.FromSeconds(seconds % 86400).ToString(@"hh\:mm", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// As GetFormattedTime(int); no time gives an empty string.
        /// </summary>
        public static string GetFormattedTime(int? seconds)
        {
            return seconds.HasValue ? GetFormattedTime(seconds.Value) : string.Empty;
        }

        /// <summary>
        /// A value with that many decimals and no unit.
        /// </summary>
        public static string GetFormattedValue(double value, int decimalPlaces)
        {
            return GetFormattedValue(value, decimalPlaces, null);
        }

        /// <summary>
        /// A duration typed as "hh:mm" or "hh:mm:ss" (the form GetFormattedTimeDuration writes) in
        /// seconds; null for text that is not such a duration.
        /// </summary>
        public static int? ParseDuration(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return null;
            var parts = text.Trim().Split(':');
            if (parts.Length < 2 || parts.Length > 3)
                return null;
            int seconds = 0;
            for (int i = 0; i < parts.Length; i++)
            {
                if (!int.TryParse(parts[i], NumberStyles.None, CultureInfo.InvariantCulture, out int part) || (i > 0 && part > 59))
                    return null;
                seconds += part * (i == 0 ? 3600 : i == 1 ? 60 : 1);
            }
            return seconds;
        }

        /// <summary>
        /// As GetFormattedValue, with at most that many decimals and no trailing zeros: 2.50 with
        /// two places gives "2.5".
        /// </summary>
        public static string GetFormattedValueWithOptionalDecimalPlaces(double value, int decimalPlaces, string unit)
        {
            string text = value.ToString("0." + new string('#', Math.Max(0, decimalPlaces)));
            return string.IsNullOrEmpty(unit) ? text : text + " " + unit;
        }

        /// <summary>
        /// True for the alarm levels and above (alarm, failure, communication failure).
        /// </summary>
        public static bool IsStatusTypeAlarm(StatusType statusType)
        {
            return statusType >= StatusType.Alarm;
        }

        /// <summary>
        /// Lookup items by their id; a later item with the same id replaces an earlier one.
        /// </summary>
        public static Dictionary<int, T> List2Dic<T>(List<T> list) where T : ILookupData
        {
            var map = new Dictionary<int, T>();
            if (list != null)
            {
                foreach (var item in list)
                    map[item.Id] = item;
            }
            return map;
        }
    }
}
