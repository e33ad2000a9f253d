namespace Localization
{
    /// <summary>
    /// Keys start with "LTBalK", which differs from the "LTBK" prefix of the positions table.
    /// Account, Exchange and Balance therefore have separate entries per table.
    /// </summary>
    public static class LanguageTableBalancesKeys
    {
        /// <summary>
        /// Счет
        /// <para>Account</para>
        /// </summary>
        public static readonly string AccountKey = $"LTBalKAccountKey";
        /// <summary>
        /// Площадка
        /// <para>Platform</para>
        /// </summary>
        public static readonly string ExchangeKey = $"LTBalKExchangeKey";
        /// <summary>
        /// Валюта
        /// <para>Currency</para>
        /// </summary>
        public static readonly string CurrencyKey = $"LTBalKCurrencyKey";
        /// <summary>
        /// Входящий остаток
        /// <para>Opening balance</para>
        /// </summary>
        public static readonly string EnterBalanceKey = $"LTBalKEnterBalanceKey";
        /// <summary>
        /// Баланс
        /// <para>Balance</para>
        /// </summary>
        public static readonly string BalanceKey = $"LTBalKBalanceKey";
        /// <summary>
        /// Доступно
        /// <para>Available</para>
        /// </summary>
        public static readonly string FreeMoneyKey = $"LTBalKFreeMoneyKey";
    }

}
