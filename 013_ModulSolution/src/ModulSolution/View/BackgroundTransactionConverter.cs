/*
 * Turns a bool into a transaction-button brush: true gives the current theme's buy-button
 * background and false its sell-button background. Each colour is read by key from
 * ExThemeManager's table for the current theme and parsed on every call. Only one-way binding
 * works, because ConvertBack throws.
 */
using Ex.UI.Kit;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace ModulSolution.View
{
    public class BackgroundTransactionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var buyBack = new SolidColorBrush((Color)ColorConverter.ConvertFromString(ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Ex-OrderBook-TransactionButton-Buy-Background"].ToString()));
            var sellBack = new SolidColorBrush((Color)ColorConverter.ConvertFromString(ExThemeManager.AllThemes[ExThemeManager.Instance.CurentTheme]["Ex-OrderBook-TransactionButton-Sell-Background"].ToString()));

            // The unboxing cast throws if the bound value is null or not a bool.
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
