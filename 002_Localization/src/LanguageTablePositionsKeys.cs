namespace Localization
{
    /// <summary>
    /// Keys start with "LTBK". NameSymbolKey and SymbolKey have different values even though both
    /// list the caption "Instrument", so each needs its own dictionary entry.
    /// </summary>
    public static class LanguageTablePositionsKeys
    {
        /// <summary>
        /// Инструмент
        /// <para>Instrument</para>
        /// </summary>
        public static readonly string NameSymbolKey = $"LTBKSymbolKey";
        /// <summary>
        /// Инструмент
        /// <para>Instrument</para>
        /// </summary>
        public static readonly string SymbolKey = $"LTBKClientCodeKey";
        /// <summary>
        /// Площадка
        /// <para>Platform</para>
        /// </summary>
        public static readonly string ExchangeKey = $"LTBKExchangeKey";
        /// <summary>
        /// Счет
        /// <para>Account</para>
        /// </summary>
        public static readonly string AccountKey = $"LTBKAccountKey";
        /// <summary>
        /// Входящий остаток
        /// <para>Opening balance</para>
        /// </summary>
        public static readonly string EnterBalanceKey = $"LTBKEnterBalanceKey";
        /// <summary>
        /// Баланс
        /// <para>Balance</para>
        /// </summary>
        public static readonly string BalanceKey = $"LTBKBalanceKey";
    }

}
