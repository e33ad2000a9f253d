using Commex.Net.Enums;

namespace Connector.CryptoExchanges.Commex.Models
{
    /// <summary>
    /// Order update from the user stream. Quantity is the remaining amount, and QuantityFilled is
    /// the cumulative amount filled so far.
    /// </summary>
    public class CommexOrderStream
    {
        /// <summary>
        /// Symbol
        /// </summary>
        public string Symbol { get; set; } = string.Empty;

        /// <summary>
        /// c
        /// </summary>
        public string ClientOrderId { get; set; } = string.Empty;

        /// <summary>
        /// Цена последнего исполнения
        /// </summary>
        public double Price { get; set; }

        /// <summary>
        /// Оставшееся количество
        /// </summary>
        public double Quantity { get; set; }

        /// <summary>
        /// S
        /// </summary>
        public CommexOrderSide Side { get; set; }

        /// <summary>
        /// состояние ордера
        /// </summary>
        public CommexOrderStatus Status { get; set; }

        /// <summary>
        /// Количество монет, купленных за последнюю сделку
        /// </summary>
        public double LastQuantityFilled { get; set; }

        /// <summary>
        /// Количество монет, купленных да текущий момент
        /// </summary>
        public double QuantityFilled { get; set; }

        /// <summary>
        /// Цена последнего исполнения
        /// </summary>
        public double LastPriceFilled { get; set; }

        /// <summary>
        /// T
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// t
        /// </summary>
        public long TradeId { get; set; }

        /// <summary>
        /// i
        /// </summary>
        public long OrderId { get; set; }

        /// <summary>
        /// сторона
        /// Кейс 1: Если покупатель является Тейкером, то сторона — ПОКУПКА (BUY)
        /// и покупатель является получателем монет, сразу после исполнения.
        /// Кейс 2: Если покупатель является Мейкером, то сторона — ПРОДАЖА (SELL)
        /// и покупатель четко подтвердил исполнение сделки. Кейс 3: Любая продажа исполняется сразу же.
        /// </summary>
        public bool BuyerIsMaker { get; set; }
    }
}
