namespace Localization
{
    /// <summary>
    /// The value "MenuConnection" has no class prefix, unlike the member name, so search for the
    /// value.
    /// </summary>
    public static class LanguageMessageWinKeys
    {
        /// <summary>
        /// Написано подключения
        /// <para>written connection</para>
        /// </summary>
        public static readonly string Connection = $"MenuConnection";
    }
}
