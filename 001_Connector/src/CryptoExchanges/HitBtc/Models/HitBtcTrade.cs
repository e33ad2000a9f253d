/*
 * One trade as handed to callers: symbol, price, amount, time and side, filled per item from the
 * trade streams.
 */
using System;
using Connector.CryptoExchanges.HitBtc.Enums;

namespace Connector.CryptoExchanges.HitBtc.Models
{
    public class HitBtcTrade
    {
        public string Symbol { get; set; } = string.Empty;

        public double Price { get; set; }
        public double Amount { get; set; }
        public DateTime TradeTime { get; set; }
        public HitBtcDirection Side { get; set; }

    }
}
