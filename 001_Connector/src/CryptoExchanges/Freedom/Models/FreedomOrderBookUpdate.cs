/*
 * Holds one symbol's order book as maps from price to quantity: the full ask and bid sides, plus
 * separate maps of changed levels for each side. SortedDictionary keeps each map in ascending
 * price order and allows one entry per price.
 */
using Connector.CryptoExchanges.Freedom.Enums;
using System.Collections.Generic;

namespace Connector.CryptoExchanges.Freedom.Models
{
    public class FreedomOrderBookUpdate
    {
        public string Symbol { get; set; } = string.Empty;

        public FreedomTypeMarketAlgo TypeMarket { get; set; }

        public SortedDictionary<double, double> DictionaryAskGlass = new SortedDictionary<double, double>();

        public SortedDictionary<double, double> DictionaryBidGlass = new SortedDictionary<double, double>();

        public SortedDictionary<double, double> DictionaryUpdateBidGlass = new SortedDictionary<double, double>();

        public SortedDictionary<double, double> DictionaryUpdateAskGlass = new SortedDictionary<double, double>();
    }
}
