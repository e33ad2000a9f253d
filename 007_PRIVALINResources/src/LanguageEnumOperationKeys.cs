/*
 * Holds two strings prefixed with "LEOK", BuyKey and SellKey, separate from the "LNO" pair in
 * LanguageNewOrder.
 */
using System.Windows;

namespace PRIVALIN.Resources
{
    public class LanguageEnumOperationKeys
    {
        public LanguageEnumOperationKeys(){}
        public static readonly string BuyKey = "LEOKBuyKey";
        public static readonly string SellKey = "LEOKSellKey";
    }
}
