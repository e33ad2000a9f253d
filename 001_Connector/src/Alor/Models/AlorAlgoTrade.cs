/*
 * Public trade print pushed to SubscribeToTradeAsync callbacks; Side uses this project's
 * AlorDirection, not the library's AlorSide used for placing orders.
 */
using Connector.Alor.Enums;
using System;

namespace Connector.Alor.Models
{
    public class AlorAlgoTrade
    {
        public long Id { get; set; }
        public string Symbol { get; set; } = string.Empty;
        public string Board { get; set; } = string.Empty;
        public double Price { get; set; }
        public double Amount { get; set; }
        public DateTime TradeTime { get; set; }
        public AlorDirection Side { get; set; }
    }
}
