/*
 * Top-of-book quote: the best ask and bid for a symbol at a given time.
 */
using System;

namespace Connector.Alor.Models
{
    public class AlorAlgoQuote
    {
        public string Symbol { get; set; } = string.Empty;
        public double BestAsk { get; set; }
        public double BestBid { get; set; }
        public DateTime Time { get; set; }
    }
}
