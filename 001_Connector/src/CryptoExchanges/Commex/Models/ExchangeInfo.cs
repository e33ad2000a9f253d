using System.Diagnostics.CodeAnalysis;

namespace Connector.CryptoExchanges.Commex.Models
{
    /// <summary>
    /// Trading rules for one symbol. AccuracyLostSize and AccuracyPrice are decimal-place counts,
    /// and LotSize and PriceStep are the matching increments.
    /// </summary>
    public class ExchangeInfo
    {
        /// <summary>
        /// Symbol
        /// </summary>
        public string Symbol { get; set; } = string.Empty;

        /// <summary>
        /// baseAsset
        /// </summary>
        public string BaseAsset { get; set; } = string.Empty;

        /// <summary>
        /// quoteAsset
        /// </summary>
        public string QuoteAsset { get; set; } = string.Empty;

        /// <summary>
        /// потеря точности тока
        /// </summary>
        public int AccuracyLostSize { get; set; }

        /// <summary>
        /// Ограничения размера лота
        /// </summary>
        public double LotSize { get; set; }

        /// <summary>
        /// потеря точности цены
        /// </summary>
        public int AccuracyPrice { get; set; }

        /// <summary>
        /// Ограничения цены
        /// </summary>
        public double PriceStep { get; set; }

        /// <summary>
        /// MIN_NOTIONAL фильтр
        ///(количество цены)
        /// </summary>
        public double MinAmount { get; set; }

        /// <summary>
        /// Upper limit paired with MinAmount.
        /// </summary>
        public double MaxAmount { get; set; }
    }
}
