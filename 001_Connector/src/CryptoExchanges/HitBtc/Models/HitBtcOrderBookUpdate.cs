/*
 * Holds a symbol, its market type and four SortedDictionary<double,double> fields for the ask and
 * bid sides plus their update sets. The dictionaries are public fields created empty, iterate in
 * ascending key order, and hold each double key only once.
 */
using System.Collections.Generic;
using Connector.CryptoExchanges.HitBtc.Enums;

namespace Connector.CryptoExchanges.HitBtc.Models
{
    public class HitBtcOrderBookUpdate
    {
        public  string Symbol { get; set; } = string.Empty;
        
        public HitBtcTypeMarket TypeMarket { get; set; }
        
        public  SortedDictionary<double,double>    DictionaryAskGlass = new SortedDictionary<double,double>();
        public  SortedDictionary<double,double>    DictionaryBidGlass = new SortedDictionary<double,double>();
        public  SortedDictionary<double,double>    DictionaryUpdateBidGlass = new SortedDictionary<double,double>();
        public  SortedDictionary<double,double>    DictionaryUpdateAskGlass = new SortedDictionary<double,double>();

    }
}
