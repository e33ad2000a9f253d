/*
 * Turns a boolean binding value into a localized label, the buy text for true and the sell text
 * for false, both fetched from LanguageModel.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using PRIVALIN.Resources;

namespace Adapter.Convertors
{
    public class ConvertorOperBuySell : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The direct (bool) unboxing means a null or non-bool value, such as a string, throws
            // instead of falling back to either label.
            return (bool)value ? LanguageModel.GetString(LanguageEnumOperationKeys.BuyKey) : LanguageModel.GetString(LanguageEnumOperationKeys.SellKey);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value as string;
        }
    }
}
