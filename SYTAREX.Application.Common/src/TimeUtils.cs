// ====================================================================================
using System;
using System.Globalization;

namespace SYTAREX.Application
{
    public class TimeUtils
    {
        // ===============================================================================
        public enum TimeTypes
        {
            Time = 1,
            TimeAMPM = 2,
            Length = 3
        }
        // --------------------------------------------------------------------------------     
        public static string Sec2Time(int sec, TimeTypes timeType)
        {
            // Splits the seconds count into hours, minutes and seconds. Hours are not wrapped at
            // 24, so 90061 gives 25, 1 and 1. The separator comes from the current culture.
            int hour = sec / 3600;
            int min = sec / 60 % 60;
            int sec1 = sec % 60;
            string ts = CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator;
            string ampm = string.Empty;
            // In 12-hour mode, hour 0 becomes 12 AM, hours 1 to 11 stay AM, 12 is PM, and later
            // hours drop 12 and become PM, using the culture's designators. For example, 46800
            // seconds (13:00:00) gives 1:00:00 PM with a ":" separator.
            if (timeType == TimeTypes.TimeAMPM)
            {
                if (hour == 0)
                {
                    ampm = CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator; // "AM";
                    hour = 12;
                }
                else if (hour < 12)
                    ampm = CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator; // "AM";                
                else if (hour == 12)
                    ampm = CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator; //  "PM";                
                else if (hour > 12)
                {
                    hour -= 12;
                    ampm = CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator; // "PM";
                }
                // The hour uses format "0", so it has no leading zero, while minutes and seconds
                // are padded to two digits.
                return string.Format("{0:0}{1}{2:00}{3}{4:00} {5}", hour, ts, min, ts, sec1, ampm);
            }
            // Time and Length both reach this 24-hour layout with two-digit hours. Hour counts of
            // 100 or more still print all their digits.
            return string.Format("{0:00}{1}{2:00}{3}{4:00}", hour, ts, min, ts, sec1);
        }
        // ------------------------------------------------------------------------
        public static string GetCurentTimeZoneAsTZ()
        {
            try
            {
                // Maps the local Windows time-zone id to an IANA name through TimeZoneConverter,
                // using region "001". If the conversion throws, the method falls back to "utc".
                return TimeZoneConverter.TZConvert.WindowsToIana(TimeZoneInfo.Local.Id, "001");
            }
            catch (Exception)
            {
            }
            return "utc";
        }
    }
}
