using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace SYTAREX.UI.Controls.Converters
{
    /// <summary>
    /// Turns an ARGB number (0xAARRGGBB, as int, uint or long) into a solid brush; a Color is
    /// taken as it is. Anything else gives no brush.
    /// </summary>
    public class ArgbToSolidBrushConverter : IValueConverter
    {
        public static readonly ArgbToSolidBrushConverter Converter = new ArgbToSolidBrushConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Color color)
                return new SolidColorBrush(color);
            if (value is int || value is uint || value is long)
            {
                uint argb = unchecked((uint)System.Convert.ToInt64(value));
                return new SolidColorBrush(Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb));
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
