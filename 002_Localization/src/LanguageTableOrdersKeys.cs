namespace Localization
{
    /// <summary>
    /// Keys start with "LTOK". Some values differ from their member names; for example BlanceKey is
    /// "LTOKBalancetKey". When matching dictionary entries, search by the value. IdKey,
    /// RobotNameKey and PingKey list no English text, but the English dictionary still needs them.
    /// </summary>
    public static class LanguageTableOrdersKeys
    {
        /// <summary>
        /// Дата/Время
        /// <para>Date / Time</para>
        /// </summary>
        public static readonly string DateTimeKey = $"LTOKDateTimeKey";
        /// <summary>
        /// Счет
        /// <para>Account</para>
        /// </summary>
        public static readonly string AccountKey = $"LTOKAccountKey";
        /// <summary>
        /// Код клиента
        /// <para>Client Code</para>
        /// </summary>
        public static readonly string ClientCodeKey = $"LTOKClientCodeKey";
        /// <summary>
        /// Инструмент
        /// <para>Instrument</para>
        /// </summary>
        public static readonly string SymbolKey = $"LTOKSymbolKey";
        /// <summary>
        /// Класс инструмента
        /// <para>Instrument class</para>
        /// </summary>
        public static readonly string ClassCodeKey = $"LTOKClassCodeKey";
        /// <summary>
        /// Операция
        /// <para>Operation</para>
        /// </summary>
        public static readonly string DirKey = $"LTOKDirKey";
        /// <summary>
        /// Цена
        /// <para>Price</para>
        /// </summary>
        public static readonly string PriceKey = $"LTOKPriceKey";
        /// <summary>
        /// Количество
        /// <para>Count</para>
        /// </summary>
        public static readonly string QtyKey = $"LTOKQtyKey";
        /// <summary>
        /// Остаток
        /// <para>Balance</para>
        /// </summary>
        public static readonly string BlanceKey = $"LTOKBalancetKey";
        /// <summary>
        /// Состояние
        /// <para>Status</para>
        /// </summary>
        public static readonly string StatusKey = $"LTOKStatusKey";
        /// <summary>
        /// Номер
        /// <para>Number</para>
        /// </summary>
        public static readonly string NumberKey = $"LTOKNumberKey";
        /// <summary>
        /// Id
        /// </summary>
        public static readonly string IdKey = $"LTOKIdKey";
        /// <summary>
        /// Сообщение
        /// <para>Message</para>
        /// </summary>
        public static readonly string CommentKey = $"LTOKCommentKey";
        /// <summary>
        /// Робот
        /// </summary>
        public static readonly string RobotNameKey = $"LTOKRobotNameKeyy";
        /// <summary>
        /// Пинг
        /// </summary>
        public static readonly string PingKey = $"LTOKPingKey";
    }
}
