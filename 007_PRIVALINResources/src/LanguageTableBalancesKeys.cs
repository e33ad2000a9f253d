/*
 * A static class of strings prefixed with "LTBalK", one per balance table column from account to
 * free money. The prefix keeps them apart from LanguageTablePositionsKeys, whose AccountKey is
 * "LTBKAccountKey".
 */
using System.Windows;

namespace PRIVALIN.Resources
{
    public static class LanguageTableBalancesKeys
    {
        public static readonly string AccountKey = "LTBalKAccountKey";
        public static readonly string ExchangeKey = "LTBalKExchangeKey";
        public static readonly string CurrencyKey = "LTBalKCurrencyKey";
        public static readonly string EnterBalanceKey = "LTBalKEnterBalanceKey";
        public static readonly string BalanceKey = "LTBalKBalanceKey";
        public static readonly string FreeMoneyKey = "LTBalKFreeMoneyKey";
    }
}
