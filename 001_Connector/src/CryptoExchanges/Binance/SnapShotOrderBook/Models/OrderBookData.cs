/*
 * Keeps order-book snapshot state per string key in a concurrent dictionary that the constructor
 * creates.
 */
using System.Collections.Concurrent;

namespace Connector.CryptoExchanges.Binance.SnapShotOrderBook.Models;

public class OrderBookData
{
    public OrderBookData()
    {
        InformationOrderBook = new ConcurrentDictionary<string, OrderBookSnapShot>();
    }

    /// <summary>
    /// Информация по стакану
    /// </summary>
    public ConcurrentDictionary<string, OrderBookSnapShot> InformationOrderBook { get; set; }
}
