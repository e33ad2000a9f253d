namespace Localization
{
    /// <summary>
    /// Keys start with "LTQK", one per column of the quotes table: 24 keys in all. Captions that
    /// differ from member names, such as MinMoneyKey showing "Minimum price", are looked up only by
    /// value, so a rename of either side is independent. Every key must exist in both language
    /// dictionaries. A missing entry resolves to an empty string through LanguageModel.GetString.
    /// </summary>
    public static class LanguageTableQuotesKeys
    {
        /// <summary>
        /// Инструмент
        /// <para>Instrument</para>
        /// </summary>
        public static readonly string SymbolKey = $"LTQKSymbolKey";        
        /// <summary>
        /// Класс инструмента
        /// <para>Instrument class</para>
        /// </summary>
        public static readonly string ClassCodeKey = $"LTQKClassCodeKey";        
        /// <summary>
        /// Последняя цена
        /// <para>Last price</para>
        /// </summary>
        public static readonly string LastPriceKey = $"LTQKLastPriceKey";        
        /// <summary>
        /// Спрос
        /// <para>Demand</para>
        /// </summary>
        public static readonly string BestBidKey = $"LTQKBestBidKey";        
        /// <summary>
        /// Предложение
        /// <para>Coupon</para>
        /// </summary>
        public static readonly string BestAskKey = $"LTQKBestAskKey";        
        /// <summary>
        /// Наибольшая цена
        /// <para>The highest price</para>
        /// </summary>
        public static readonly string MaxPriceKey = $"LTQKMaxPriceKey";        
        /// <summary>
        /// Наименьшая цена
        /// <para>Less price</para>
        /// </summary>
        public static readonly string MinPriceKey = $"LTQKMinPriceKey";        
        /// <summary>
        /// Цена закрытия
        /// <para>Closing price</para>
        /// </summary>
        public static readonly string ClosePriceKey = $"LTQKClosePriceKey";        
        /// <summary>
        /// Цена открытия
        /// <para>Opening price</para>
        /// </summary>
        public static readonly string OpenPriceKey = $"LTQKOpenPriceKey";       
        /// <summary>
        /// Гарант. обеспечение продавца
        /// <para>Guarantor. seller's discontinuation</para>
        /// </summary>
        public static readonly string GuaranteeSellKey = $"LTQKGuaranteeSellKey";        
        /// <summary>
        /// Гарант. обеспечение покупателя
        /// <para>Guarantor. buyer's discontinuation</para>
        /// </summary>
        public static readonly string GuaranteeBuyKey = $"LTQKGuaranteeBuyKey";        
        /// <summary>
        /// Состояние сессии
        /// <para>Session status</para>
        /// </summary>
        public static readonly string StatusSessionKey = $"LTQKStatusSessionKey";        
        /// <summary>
        /// Состояние торгов инструмента
        /// <para>Trading status of the instrument</para>
        /// </summary>
        public static readonly string StatusSymbolKey = $"LTQKStatusSymbolKey";        
        /// <summary>
        /// Размер лота
        /// <para>Lot size</para>
        /// </summary>
        public static readonly string LotSizeKey = $"LTQKLotSizeKey";        
        /// <summary>
        /// Стоимость пункта цены
        /// <para>Cost of the price item</para>
        /// </summary>
        public static readonly string PointCostPriceKey = $"LTQKPointCostPriceKey";        
        /// <summary>
        /// Шаг цены
        /// <para>Pitch price</para>
        /// </summary>
        public static readonly string StepPriceKey = $"LTQKStepPriceKey";        
        /// <summary>
        /// Точность цены
        /// <para>Price accuracy</para>
        /// </summary>
        public static readonly string AccuracyKey = $"LTQKAccuracyKey";       
        /// <summary>
        /// Время последнего изменения
        /// <para>Time of last change</para>
        /// </summary>
        public static readonly string LastChangeKey = $"LTQKLastChangeKey";        
        /// <summary>
        /// Можно торговать
        /// <para>Can be traded</para>
        /// </summary>
        public static readonly string IsTradeKey = $"LTQKIsTradeKey";        
        /// <summary>
        /// Базовый актив
        /// <para>Underlying asset</para>
        /// </summary>
        public static readonly string BaseAssetKey = $"LTQKBaseAssetKey";        
        /// <summary>
        /// Минимальная цена
        /// <para>Minimum price</para>
        /// </summary>
        public static readonly string MinMoneyKey = $"LTQKMinMoneyKey";        
        /// <summary>
        /// Минимальный лот
        /// <para>Minimum lot</para>
        /// </summary>
        public static readonly string MinLotKey = $"LTQKMinLotKey";       
        /// <summary>
        /// Дата истечения
        /// <para>Expiration Date</para>
        /// </summary>
        public static readonly string DateExpireKey = $"LTQKDateExpireKey";
        /// <summary>
        /// Точность лота
        /// <para>Lot Accuracy</para>
        /// </summary>
        public static readonly string AccuracyLotSizeKey = $"LTQKAccuracyLotSizeKey";
    }

}
