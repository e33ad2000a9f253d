namespace Localization
{
    /// <summary>
    /// Keys start with "LETTK"; they are const so they can be attribute arguments.
    /// </summary>
    public static class LanguageEnumTradingTypeKeys
    {
        /// <summary>
        /// Long
        /// </summary>
        public const string LongKey = $"LETTKLongKey";
        /// <summary>
        /// Short
        /// </summary>
        public const string ShortKey = $"LETTKShortKey";
        /// <summary>
        /// Long и Short
        /// <para>Long and Short</para>
        /// </summary>
        public const string LongAndShortKey = $"LETTKLongAndShortKey";
    }
}
