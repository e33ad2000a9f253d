using Connector.CryptoExchanges.Freedom.Enums;

namespace Connector.CryptoExchanges.Freedom.Models
{
    /// <summary>
    /// In a Deleted list Quantity is 0 and Side is not set.
    /// </summary>
    public class FreedomOrderBookEntry
    {
        /// <summary>
        /// Цена
        /// </summary>
        public double Price { get; set; }

        /// <summary>
        /// Суммарный объем доступный для торговли
        /// </summary>
        public double Quantity { get; set; }

        /// <summary>
        /// Направление ордера второй стакан
        /// </summary>
        public FreedomSideAlgo Side { get; set; }
    }
}
