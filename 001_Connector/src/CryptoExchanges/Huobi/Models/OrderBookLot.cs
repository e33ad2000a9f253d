/*
 * Keeps one process-wide, thread-safe map from string keys to decimal values for futures.
 */
using System.Collections.Concurrent;

namespace Connector.CryptoExchanges.Huobi.Models
{
    public static class OrderBookLot
    {
        public static ConcurrentDictionary<string, decimal> Futures { get; set; } = new ConcurrentDictionary<string, decimal>();
    }
}
