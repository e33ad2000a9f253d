using System.Linq;

namespace Localization
{
    /// <summary>
    /// Keys start with "LTSOK", one per column of the stop orders table: 20 keys. BlanceKey has the
    /// value "LTSOKBalancetKey", so search by value. TypeStopKey and IdKey list no English text but
    /// still need English entries.
    /// </summary>
    public static class LanguageTableStopOrdersKeys
    {
        /// <summary>
        /// Дата/Время
        /// <para>Date/Time</para>
        /// </summary>
        public static readonly string DateTimeKey = $"LTSOKDateTimeKey";
        /// <summary>
        /// Счет
        /// <para>Account</para>
        /// </summary>
        public static readonly string AccountKey = $"LTSOKAccountKey";
        /// <summary>
        /// Код клиента
        /// <para>Client Code</para>
        /// </summary>
        public static readonly string ClientCodeKey = $"LTSOKClientCodeKey";
        /// <summary>
        /// Инструмент
        /// <para>Instrument</para>
        /// </summary>
        public static readonly string SymbolKey = $"LTSOKSymbolKey";
        /// <summary>
        /// Класс инструмента
        /// <para>Instrument class</para>
        /// </summary>
        public static readonly string ClassCodeKey = $"LTSOKClassCodeKey";
        /// <summary>
        /// Тип
        /// </summary>
        public static readonly string TypeStopKey = $"LTSOKTypeStopKey";
        /// <summary>
        /// Операция
        /// <para>Operation</para>
        /// </summary>
        public static readonly string DirKey = $"LTSOKDirKey";
        /// <summary>
        /// Цена стоп заявки
        /// <para>Stop price</para>
        /// </summary>
        public static readonly string StopPriceKey = $"LTSOKStopPriceKey";
        /// <summary>
        /// Цена
        /// <para>Price</para>
        /// </summary>
        public static readonly string PriceKey = $"LTSOKPriceKey";
        /// <summary>
        /// Цена активации стоп
        /// <para>Stop Activation Price</para>
        /// </summary>
        public static readonly string PriceActivationKey = $"LTSOKPriceActivationKey";
        /// <summary>
        /// Отступ от макс/мин
        /// <para>Offset from max / min</para>
        /// </summary>
        public static readonly string OtstupMinMaxKey = $"LTSOKOtstupMinMaxKey";
        /// <summary>
        /// Проскальзывание
        /// <para>Slip</para>
        /// </summary>
        public static readonly string SlippageKey = $"LTSOKSlippageKey";
        /// <summary>
        /// Количество
        /// <para>Count</para>
        /// </summary>
        public static readonly string QtyKey = $"LTSOKQtyKey";
        /// <summary>
        /// Остаток
        /// <para>Balance</para>
        /// </summary>
        public static readonly string BlanceKey = $"LTSOKBalancetKey";
        /// <summary>
        /// Состояние
        /// <para>Status</para>
        /// </summary>
        public static readonly string StatusKey = $"LTSOKStatusKey";
        /// <summary>
        /// Результат
        /// <para>Result</para>
        /// </summary>
        public static readonly string ResultKey = $"LTSOKResultKey";
        /// <summary>
        /// Номер
        /// <para>Number</para>
        /// </summary>
        public static readonly string NumberKey = $"LTSOKNumberKey";
        /// <summary>
        /// Номер заявки
        /// <para>Order number</para>
        /// </summary>
        public static readonly string NumberOrderKey = $"LTSOKNumberOrderKey";
        /// <summary>
        /// Id
        /// </summary>
        public static readonly string IdKey = $"LTSOKIdKey";
        /// <summary>
        /// Сообщение
        /// <para>Message</para>
        /// </summary>
        public static readonly string CommentKey = $"LTSOKCommentKey";
    }

}
