using System;
using System.Windows.Data;

namespace ModulSolution.View
{
    /// <summary>
    /// Inverts a bool: the price box of the order book window is enabled only when the market-order button is off.
    /// </summary>
    public class BooleanInverseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !(value is bool b && b);
        }
    }
}
