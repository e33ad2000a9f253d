/*
 * Instrument description for the Invia connector. It holds trading status with an IsTrade flag,
 * price and lot steps with their decimal counts, price bounds, margins, multiplier, volatility,
 * and exchange, board and asset identity. String properties default to empty rather than null, and
 * DateExpire is DateTime.MinValue until set.
 */
using Invia.Net.Enums;
using System;

namespace Connector.Drateza.Models
{
    public class InviaAlgoExchangeInfo
    {
        public string Symbol { get; set; } = string.Empty;
        public InviaTradingStatus TradingStatus { get; set; }
        public double LotSize { get; set; }
        public int AccuracyLostSize { get; set; }
        public double PriceStep { get; set; }
        public double MinStep { get; set; }
        public double MarginBuy { get; set; }
        public double MarginSell { get; set; }
        public double PriceMax { get; set; }
        public double PriceMin { get; set; }
        public double Volatility { get; set; }
        public double PriceMultiplier { get; set; }
        public int AccuracyPrice { get; set; }
        public bool IsTrade { get; set; }
        /// <summary>
        /// Exchange is a plain string here, while IRestService account calls take the InviaExchange
        /// enum.
        /// </summary>
        public string Exchange { get; set; } = string.Empty;
        public string Isin { get; set; } = string.Empty;
        public string Board { get; set; } = string.Empty;
        public string BaseAsset { get; set; } = string.Empty;
        public string QuoteAsset { get; set; } = string.Empty;
        public DateTime DateExpire { get; set; }
    }
}
