/*
 * Formats a bound number as text with at most eight decimals and no trailing zeros, and shows zero
 * as "0" instead of leaving it blank.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Adapter.Convertors
{

    [ValueConversion(sourceType: typeof(DateTime), targetType: typeof(string))]
    public class ConvertorStringWithZero : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var s = System.Convert.ToDouble(value).ToString("F8").TrimEnd('0');

            if (s == "0" || s == "0.0" || s == "0,0" || s == "0." || s == "0,")
                return "0";

            // For 3, "3.00000000" trims to "3." and then to "3".
            return s.TrimEnd('.').TrimEnd(',');
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value as string;
        }
    }
}
