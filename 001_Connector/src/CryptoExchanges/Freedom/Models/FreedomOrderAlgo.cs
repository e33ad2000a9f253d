using Connector.CryptoExchanges.Freedom.Enums;

namespace Connector.CryptoExchanges.Freedom.Models
{
    /// <summary>
    /// The order stream fills Quantity and QuantityRemaining; the filled amount is their
    /// difference. Example: 10 placed, 4 left means 6 filled.
    /// </summary>
    public class FreedomOrderAlgo
    {
        /// <summary>
        /// Инструмент
        /// </summary>
        public string Symbol { get; set; } = string.Empty;

        /// <summary>
        /// Цена ордера
        /// </summary>
        public double Price { get; set; }

        /// <summary>
        /// Оставшееся количество на исполнение
        /// </summary>
        public double QuantityRemaining { get; set; }

        /// <summary>
        /// Количество выставленное в заявке
        /// </summary>
        public double Quantity { get; set; }

        /// <summary>
        /// Направление ордера
        /// </summary>
        public FreedomSideAlgo Side { get; set; }

        /// <summary>
        /// Идентификатор заявки
        /// </summary>
        public string ClientOrderId { get; set; } = string.Empty;

        /// <summary>
        /// Идентификатор заявки
        /// </summary>
        public long OrderId { get; set; }

        /// <summary>
        /// Время создания ордера
        /// </summary>
        public DateTime Time { get; set; }

        /// <summary>
        ///  Список сделок по ордеру
        /// </summary>
        public IEnumerable<FreedomUserTradeAlgo> Trades { get; set; } = Array.Empty<FreedomUserTradeAlgo>();

        /// <summary>
        /// Статус заявки
        /// </summary>
        public FreedomOrderStatusAlgo Status { get; set; }
    }
}
