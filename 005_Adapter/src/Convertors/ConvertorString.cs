using System;
using System.Windows.Data;
using System.Globalization;

namespace Adapter.Convertors
{

    [ValueConversion(sourceType: typeof(DateTime), targetType: typeof(string))]
    public class ConvertorString : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var s = System.Convert.ToDouble(value).ToString("F8").TrimEnd('0');

            // After the zeros are cut, zero in any culture leaves "0." or "0,", not "0", so those
            // forms are checked here as well. They end up shown as an empty string.
            if (s == "0" || s == "0.0" || s == "0,0" || s == "0." || s == "0,")
                return "";

            // This removes the separator left behind by a whole number. For example, "2." becomes
            // "2".
            return s.TrimEnd('.').TrimEnd(',');
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value as string;
        }
    }
}
