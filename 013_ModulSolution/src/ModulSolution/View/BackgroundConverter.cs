/*
 * Turns a bool into an order-book background brush: true gives the current theme's bid colour and
 * false its ask colour. Each colour is read by key from ExThemeManager's table for the current
 * theme and parsed on every call. ConvertBack always throws.
 */
using Ex.UI.Kit;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace ModulSolution.View
{
    public class BackgroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Both brushes are built before the test, so a missing or unparsable key fails
            // whatever the value is.
            var buyBack = new SolidColorBrush((Color)ColorConverter.ConvertFromString(ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Ex-OrderBook-Bid-Background"].ToString()));
            var sellBack = new SolidColorBrush((Color)ColorConverter.ConvertFromString(ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Ex-OrderBook-Ask-Background"].ToString()));

            if (!(bool)value)
            {
                return sellBack;
            }
            return buyBack;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
