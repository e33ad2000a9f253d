namespace Localization
{
    /// <summary>
    /// Keys start with "LETOK"; they are const so they can be attribute arguments.
    /// </summary>
    public static class LanguageEnumTypeOrderKeys
    {
        /// <summary>
        /// Рыночная
        /// <para>Marketable</para>
        /// </summary>
        public const string MarketKey = $"LETOKMarketKey";
        /// <summary>
        /// Лимитированная
        /// <para>Limited</para>
        /// </summary>
        public const string LimitKey = $"LETOKLimitKey";
    }
}
