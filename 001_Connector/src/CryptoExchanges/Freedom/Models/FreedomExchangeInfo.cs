namespace Connector.CryptoExchanges.Freedom.Models
{
    /// <summary>
    /// Информация о торговом инструменте
    /// </summary>
    public class FreedomExchangeInfo
    {
        /// <summary>
        /// Символ
        /// </summary>
        public string Symbol { get; set; } = string.Empty;

        /// <summary>
        /// Символ базового актива
        /// </summary>
        public string BaseAsset { get; set; } = string.Empty;

        /// <summary>
        /// Символ котируемого актива
        /// </summary>
        public string QuoteAsset { get; set; } = string.Empty;

        /// <summary>
        /// Минимальный лот инструмента
        /// </summary>
        public double LotSize { get; set; }

        /// <summary>
        /// Точность округления при вычислении количества с учетом минимального лота
        /// </summary>
        public int AccuracyLostSize { get; set; }

        /// <summary>
        /// Минимальный шаг цены
        /// </summary>
        public double PriceStep { get; set; }

        /// <summary>
        /// Точность округления цены
        /// </summary>
        public int AccuracyPrice { get; set; }
    }
}
