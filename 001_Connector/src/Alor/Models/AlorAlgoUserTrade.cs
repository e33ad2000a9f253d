/*
 * Own fill, returned by GetUserTradesAsync or pushed by SubscribeToUserTradesAsync, linked to its
 * order through OrderId. Order and trade ids are strings, and Side uses AlorDirection rather than
 * the library's AlorSide.
 */
using Connector.Alor.Enums;
using System;

namespace Connector.Alor.Models
{
    public class AlorAlgoUserTrade
    {
        public string OrderId { get; set; } = string.Empty;
        public string TradeId { get; set; } = string.Empty;
        public string Board { get; set; } = string.Empty;
        public string Symbol { get; set; } = string.Empty;
        public string Portfolio { get; set; } = string.Empty;
        public double Price { get; set; }
        public double Quantity { get; set; }
        public DateTime Timestamp { get; set; }
        public AlorDirection Side { get; set; }
    }
}
