using System;
using System.Globalization;
using System.Windows.Data;

namespace SYTAREX.UI.Controls.Converters
{
    /// <summary>
    /// Shows a number of seconds as H:MM:SS, the way the time spinner writes it: 3725 gives
    /// "1:02:05". A null value gives an empty string. Display only.
    /// </summary>
    public class SecondsToStrConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;
            long seconds = System.Convert.ToInt64(value, CultureInfo.InvariantCulture);
            string sign = seconds < 0 ? "-" : string.Empty;
            seconds = Math.Abs(seconds);
            return string.Format(CultureInfo.InvariantCulture, "{0}{1}:{2:00}:{3:00}", sign, seconds / 3600, seconds / 60 % 60, seconds % 60);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
