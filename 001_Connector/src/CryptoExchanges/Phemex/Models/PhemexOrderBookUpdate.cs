using System.Collections.Generic;
using Connector.CryptoExchanges.Phemex.Enums;

namespace Connector.CryptoExchanges.Phemex.Models;

/// <summary>
/// Order book kept as price-to-quantity maps in ascending price order, with snapshot and update
/// sides held apart.
/// </summary>
public class PhemexOrderBookUpdate
{
    public string Symbol { get; set; } = string.Empty;

    /// <summary>
    /// Тип рынка - спот или фьючерс
    /// </summary>
    public PhemexTypeMarket TypeMarket { get; set; }
        
    /// <summary>
    /// Очередь на продажу из снапшота
    /// </summary>
    public SortedDictionary<double, double> DictionaryAskGlass = new();
        
    /// <summary>
    /// Очередь на покупку из снапшота
    /// </summary>
    public SortedDictionary<double, double> DictionaryBidGlass = new();
        
    /// <summary>
    /// Очередь на покупку из обновлений
    /// </summary>
    public SortedDictionary<double, double> DictionaryUpdateBidGlass = new();
        
    /// <summary>
    /// Очередь на продажу из обновлений
    /// </summary>
    public SortedDictionary<double, double> DictionaryUpdateAskGlass = new();
}
