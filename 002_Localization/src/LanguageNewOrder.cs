namespace Localization
{
    /// <summary>
    /// Keys start with "LNO". BuyKey and SellKey here are separate from the "LEOK" operation keys,
    /// so the order form and the operation display can use different wording. NewOrderKey lists
    /// "OK" as its only text.
    /// </summary>
    public static class LanguageNewOrder
    {
        /// <summary>
        /// OK
        /// </summary>
        public static readonly string NewOrderKey = $"LNONewOrderKey";
        /// <summary>
        /// Счет
        /// <para>Account</para>
        /// </summary>
        public static readonly string AccountKey = $"LNOAccountKey";
        /// <summary> 
        /// Класс инструмента
        /// <para>Instrument class</para>
        /// </summary>
        public static readonly string ClassCodeKey = $"LNOClassCodeKey";
        /// <summary>
        /// Инструмент
        /// <para>Instrument</para>
        /// </summary>
        public static readonly string SymbolKey = $"LNOSymbolKey";
        /// <summary>
        /// Купить
        /// <para>Buy</para>
        /// </summary>
        public static readonly string BuyKey = $"LNOBuyKey";
        /// <summary>
        /// Продать
        /// <para>Sell</para>
        /// </summary>
        public static readonly string SellKey = $"LNOSellKey";
        /// <summary>
        /// Текущая Позиция
        /// <para>Current Item</para>
        /// </summary>
        public static readonly string CurrentPosKey = $"LNOCurrentPosKey";
        /// <summary>
        /// Закрыть позицию
        /// <para>Close the position</para>
        /// </summary>
        public static readonly string ClosePosDescriptionKey = $"LNOClosePosDescriptionKey";
        /// <summary>
        /// Перевернуть позицию
        /// <para> Turn over the position</para>
        /// </summary>
        public static readonly string ReversPosDescriptionKey = $"LNOReversPosDescriptionKey";
        /// <summary>
        /// Последняя цена
        /// <para>Last price</para>
        /// </summary>
        public static readonly string LastPriceKey = $"LNOLastPriceKey";
        /// <summary>
        /// Количество
        /// <para>Count</para>
        /// </summary>
        public static readonly string QtyKey = $"LNOQtyKey";
        /// <summary>
        /// Цена
        /// <para>Price</para>
        /// </summary>
        public static readonly string PriceKey = $"LNOPriceKey";
        /// <summary>
        /// Рыночная цена
        /// <para>Market price</para>
        /// </summary>
        public static readonly string IsMarketPriceKey = $"LNOIsMarketPriceKey";
        /// <summary>
        /// Отправить
        /// <para>Send</para>
        /// </summary>
        public static readonly string HandOrderKey = $"LNOHandOrderKey";
        /// <summary>
        /// Неизвестная ошибка!
        /// <para>Unknown error!</para>
        /// </summary>   
        public static readonly string HandOrderErrorKey = $"LNOHandOrderErrorKey";
    }
}
