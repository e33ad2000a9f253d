namespace Localization
{
    /// <summary>
    /// Keys start with "LETMK" and are const so they can be used as ResourceKeyAttribute arguments.
    /// Changing a value requires rebuilding the assemblies that use it.
    /// </summary>
    public static class LanguageEnumTradingModeKeys
    {
        /// <summary>
        /// Пейпер
        /// <para>Paper</para>
        /// </summary>
        public const string PaperKey = $"LETMKPaperKey";
        /// <summary>
        /// Реал
        /// <para>Real</para>
        /// </summary>
        public const string RealKey = $"LETMKRealKey";
        /// <summary>
        /// Совет
        /// <para>Tip</para>
        /// </summary>
        public const string SovetinkKey = $"LETMKSovetinkKey";
        /// <summary>
        /// Отладка
        /// <para>Debugging</para>
        /// </summary>
        public const string DebugKey = $"LETMKDebugKey";
        /// <summary>
        /// Тестовый.
        /// <para>Test.</para>
        /// </summary>
        public const string TestKey = $"LETMKTestKey";
    }
}
