/*
 * Turns a bool into a localized caption: true gives the text for BuyKey and false the text for
 * SellKey. Both are fetched from LanguageModel on every call. ConvertBack always throws, so the
 * binding works in one direction only.
 */
using Ex.UI.Kit;
using PRIVALIN.Resources;
using System;
using System.Text;
using System.Windows.Data;

namespace ModulSolution.View
{
    public class TextSliderToggleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(bool)value)
            {
                return LanguageModel.GetString(LanguageOrderBookKeys.SellKey);
            }

            return LanguageModel.GetString(LanguageOrderBookKeys.BuyKey);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
