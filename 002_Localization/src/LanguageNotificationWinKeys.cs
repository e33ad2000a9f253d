namespace Localization
{
    /// <summary>
    /// Keys start with "LNWK". DateKey, TimeKey and VersionKey list only a Russian text, but every
    /// language dictionary still needs entries for them. These are distinct from the unprefixed
    /// "ColumnDate" and "ColumnTime" keys in LanguageCommonKeys.
    /// </summary>
    public static class LanguageNotificationWinKeys
    {
        /// <summary>
        /// Дата
        /// </summary>
        public static readonly string DateKey = $"LNWKDateKey";
        /// <summary>
        /// Время
        /// </summary>
        public static readonly string TimeKey = $"LNWKTimeKey";
        /// <summary>
        /// Счет
        /// <para>Account</para>
        /// </summary>
        public static readonly string AccountKey = $"LNWKAccountKey";
        /// <summary>
        /// Инструмент
        /// <para>Instrument</para>
        /// </summary>
        public static readonly string SymbolKey = $"LNWKSymbolKey";
        /// <summary>
        /// Стратегия
        /// <para>Strategy</para>
        /// </summary>
        public static readonly string StrategyKey = $"LNWKStrategyKey";
        /// <summary>
        /// Версия
        /// </summary>
        public static readonly string VersionKey = $"LNWKVersionKey";
        /// <summary>
        /// Название
        /// <para> Name</para>
        /// </summary>
        public static readonly string NameKey = $"LNWKNameKey";
        /// <summary>
        /// Сигнал
        /// <para> Signal</para>
        /// </summary>
        public static readonly string SignalKey = $"LNWKSignalKey";
        /// <summary>
        /// Направление
        /// <para>Direction</para>
        /// </summary>
        public static readonly string DirectionKey = $"LNWKDirectionKey";
        /// <summary>
        /// Тип сделки
        /// <para>Operation type</para>
        /// </summary>
        public static readonly string OperationKey = $"LNWKOperationKey";
        /// <summary>
        /// Очистить сообщения
        /// <para>Clear messages</para>
        /// </summary>
        public static readonly string ClearKey = $"LNWKClearKey";
    }

}
