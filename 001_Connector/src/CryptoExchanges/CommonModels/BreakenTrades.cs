/*
 * Plain data record of a trade's price, time and whether it was a buy.
 */
using System;

namespace Connector.CryptoExchanges.CommonModels
{
    public class BreakenTrades
    {
        public double Price { get; set; }

        public DateTime Time { get; set; }

        public bool IsBuy { get; set; }
    }
}
