/*
 * A static class of strings prefixed with "LTBK" for position table columns.
 */
using System.Windows;

namespace PRIVALIN.Resources
{
    public static class LanguageTablePositionsKeys
    {
        /// <summary>
        /// Here the values do not follow the field names: NameSymbolKey holds "LTBKSymbolKey" and
        /// SymbolKey holds "LTBKClientCodeKey", so a value cannot be inferred from its field.
        /// </summary>
        public static readonly string NameSymbolKey = "LTBKSymbolKey";
        public static readonly string SymbolKey = "LTBKClientCodeKey";
        public static readonly string ExchangeKey = "LTBKExchangeKey";
        public static readonly string AccountKey = "LTBKAccountKey";
        public static readonly string EnterBalanceKey = "LTBKEnterBalanceKey";
        public static readonly string BalanceKey = "LTBKBalanceKey";
    }
}
