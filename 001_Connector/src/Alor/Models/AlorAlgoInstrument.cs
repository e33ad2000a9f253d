/*
 * Streamed instrument update delivered to SubscribeToInstrumentsUpdatesAsync callbacks, carrying
 * trading status, price limits, and buy and sell margins.
 */
using Alor.Net.Enums;

namespace Connector.Alor.Models
{
    public class AlorAlgoInstrument
    {
        public AlorTradingStatus TradingStatus { get; set; }
        public string Symbol { get; set; } = string.Empty;
        public string Board { get; set; } = string.Empty;
        public double MinPrice { get; set; }
        public double MaxPrice { get; set; }
        public double MarginBuy { get; set; }
        public double MarginSell { get; set; }
    }
}
