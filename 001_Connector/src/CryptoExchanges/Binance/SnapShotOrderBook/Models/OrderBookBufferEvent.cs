/*
 * Buffers order-book events in a thread-safe map keyed by a long id.
 */
using System.Collections.Concurrent;

namespace Connector.CryptoExchanges.Binance.SnapShotOrderBook.Models;

public class OrderBookBufferEvent
{
    public ConcurrentDictionary<long, BaseOrderBook> BufferEvent = new();
}
