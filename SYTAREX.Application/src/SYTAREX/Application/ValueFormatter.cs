/*
 * Formats a double to a fixed number of decimals, optionally turning trailing zeros into spaces so
 * the text keeps its width. The decimal separator and minus sign are static, read once from the
 * current culture, and can be replaced through the public properties for all later calls.
 */
using SYTAREX.Common;
using System;
using System.Linq;
using System.Text;
using System.Globalization;

namespace SYTAREX.Application
{
    public class ValueFormatter
    {
        private static string negativeSign;

        public static string NegativSign
        {
            get { return ValueFormatter.negativeSign; }
            set { ValueFormatter.negativeSign = value; }
        }

        private static string decimalSeparator = string.Empty;

        public static string DecimalSeparator
        {
            get { return ValueFormatter.decimalSeparator; }
            set { ValueFormatter.decimalSeparator = value; }
        }

        /// <summary>
        /// This runs once before the type is first used, so a later change of CurrentCulture is not
        /// picked up unless the properties are set.
        /// </summary>
        static ValueFormatter()
        {
            negativeSign = string.Empty;
            decimalSeparator = string.Empty;

            decimalSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            negativeSign = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NegativeSign;
        }

        public static string GetFormattedValue(double value, int decimalPlaces, bool showTrailingSpaces)
        {
            bool isNegative = value < 0 ? true : false;

            // The sign is stripped before rounding and formatting, and the stored negative sign is
            // put back at the end; Math.Round rounds midpoints to even by default.
            value = Math.Abs(value);
            value = Math.Round(value, decimalPlaces);

            string format = string.Format("{{0:F{0}}}", decimalPlaces);
            string textValue = string.Format(format, value);
           
            if (showTrailingSpaces && textValue.Contains(decimalSeparator))
            {
                int index = textValue.Length - 1;
                StringBuilder sb = new StringBuilder(textValue);

                // Walks back from the last character, replacing each '0' with a space until it
                // meets the separator or another digit. For example, 12.500 becomes 12.5 and two
                // spaces; 7.00 becomes 7. and two spaces, and the zero fraction then blanks the
                // separator to give 7 and three spaces.
                while (index > 0)
                {
                    if (sb[index].ToString() == decimalSeparator || sb[index] != '0')
                        break;

                    sb[index] = ' ';
                    index--;
                }
                if (GetFractionalValue(value) == 0)
                {
                    sb.Replace(decimalSeparator, " ");
                }
                textValue = sb.ToString();
            }

            string lastValue = textValue;
            if (isNegative)
            {
                lastValue = negativeSign + lastValue;
            }

            return lastValue;
        }


        private static double GetFractionalValue(double value)
        {
            value = Math.Abs(value);
            value = value - GetIntegerValue(value);
            return value;
        }

        private static double GetIntegerValue(double value)
        {
            value = Math.Abs(value);
            value = (int)value;
            return value;
        }

    }
}
