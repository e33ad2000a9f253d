namespace Localization
{
    /// <summary>
    /// Keys start with "LTDK". Columns that also appear in the orders and stop orders tables, such
    /// as account, symbol and price, get their own key per table. Each table's caption can then
    /// change without affecting the others, but every caption needs its own dictionary entry.
    /// </summary>
    public static class LanguageTableDealsKeys
    {
        /// <summary>
        /// Дата/Время
        /// <para>Date / Time</para>
        /// </summary>
        public static readonly string DateTimeKey = $"LTDKDateTimeKey";
        /// <summary>
        /// Счет
        /// <para>Account</para>
        /// </summary>
        public static readonly string AccountKey = $"LTDKAccountKey";
        /// <summary>
        /// Код клиента
        /// <para>Client Code</para>
        /// </summary>
        public static readonly string ClientCodeKey = $"LTDKClientCodeKey";
        /// <summary>
        /// Инструмент
        /// <para>Instrument</para>
        /// </summary>
        public static readonly string SymbolKey = $"LTDKSymbolKey";
        /// <summary>
        /// Класс инструмента
        /// <para>Instrument class</para>
        /// </summary>
        public static readonly string ClassCodeKey = $"LTDKClassCodeKey";
        /// <summary>
        /// Операция
        /// <para>Operation</para>
        /// </summary>
        public static readonly string DirKey = $"LTDKDirKey";
        /// <summary>
        /// Цена
        /// <para>Price</para>
        /// </summary>
        public static readonly string PriceKey = $"LTDKPriceKey";
        /// <summary>
        /// Количество
        /// <para>Count</para>
        /// </summary>
        public static readonly string QtyKey = $"LTDKQtyKey";
        /// <summary>
        /// Объем
        /// <para>Volume</para>
        /// </summary>
        public static readonly string VolumeKey = $"LTDKVolumeKey";
        /// <summary>
        /// Номер
        /// <para>Number</para>
        /// </summary>
        public static readonly string NumberKey = $"LTDKNumberKey";
        /// <summary>
        /// Номер заявки
        /// <para>Order number</para>
        /// </summary>
        public static readonly string NumberOrderKey = $"LTDKNumberOrderKey";
        /// <summary>
        /// Мейкер
        /// <para>Maker</para>
        /// </summary>
        public static readonly string IsMakerKey = $"LTDKIsMakerKey";
        /// <summary>
        /// Сообщение
        /// <para>Message</para>
        /// </summary>
        public static readonly string CommentKey = $"LTDKCommentKey";
    }

}
