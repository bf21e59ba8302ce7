using System;
using System.Globalization;
using System.Windows.Data;

namespace SYTAREX.UI.Controls.Converters
{
    /// <summary>
    /// A read-only row gives a disabled editor: the flag is inverted. A value that is
    /// not a bool leaves the editor enabled.
    /// </summary>
    public class IsReadOnlyToIsEnabledConverter : IValueConverter
    {
        public static readonly IsReadOnlyToIsEnabledConverter Converter = new IsReadOnlyToIsEnabledConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool && (bool)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
