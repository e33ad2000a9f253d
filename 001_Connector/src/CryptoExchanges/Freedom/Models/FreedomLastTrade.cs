/*
 * A per-symbol cache of the latest non-empty trade price, quantity and time.
 */
namespace Connector.CryptoExchanges.Freedom.Models
{
    public class FreedomLastTrade
    {
        public double Price { get; set; }

        public double Volume { get; set; }

        public DateTime TimeTrade { get; set; }
    }
}
