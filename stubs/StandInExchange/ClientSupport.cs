// Stand-in exchange: what every client stand-in shares: REST calls as WebCallResult, subscriptions as UpdateSubscription, book differences.
using CryptoExchange.Net;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;

namespace StandInExchange
{
    public static class Rest
    {
        /// <summary>Runs one request against the venue; a refusal becomes the result's Error.</summary>
        public static Task<WebCallResult<T>> Call<T>(Func<T> request)
        {
            try { return Task.FromResult(new WebCallResult<T>(request())); }
            catch (ExchangeException e) { return Task.FromResult(new WebCallResult<T>(default, new Error(e.Code, e.Message))); }
        }

        public static Task<CallResult<T>> CallPlain<T>(Func<T> request)
        {
            try { return Task.FromResult(new CallResult<T>(request())); }
            catch (ExchangeException e) { return Task.FromResult(new CallResult<T>(default, new Error(e.Code, e.Message))); }
        }
    }

    public static class Streams
    {
        /// <summary>Subscribes the handler to the topics the venue publishes; the topics are built inside, so an unknown symbol becomes an error result.</summary>
        public static Task<CallResult<UpdateSubscription>> Subscribe(BaseSocketClient client, Venue venue, Func<IEnumerable<string>> topics, Action<string, object> handler)
        {
            try
            {
                var ids = topics().Select(t => venue.Subscribe(t, data => handler(t, data))).ToList();
                return Task.FromResult(new CallResult<UpdateSubscription>(client.Track(new UpdateSubscription(() => ids.ForEach(venue.Unsubscribe)))));
            }
            catch (ExchangeException e)
            {
                return Task.FromResult(new CallResult<UpdateSubscription>(null, new Error(e.Code, e.Message)));
            }
        }

        public static Task<CallResult<UpdateSubscription>> Subscribe<T>(BaseSocketClient client, Venue venue, Func<string> topic, Action<T> handler) =>
            Subscribe(client, venue, () => new[] { topic() }, (_, data) => { if (data is T t) handler(t); });
    }

    /// <summary>Turns successive full books into the changed levels (quantity 0 = level gone), as a diff stream sends them.</summary>
    public class BookDiff
    {
        private Dictionary<decimal, decimal> _bids, _asks;

        public (List<Level> Bids, List<Level> Asks) Next(OrderBook book, int depth)
        {
            var bids = book.Bids.Take(depth).ToDictionary(l => l.Price, l => l.Quantity);
            var asks = book.Asks.Take(depth).ToDictionary(l => l.Price, l => l.Quantity);
            var result = (Changes(_bids, bids), Changes(_asks, asks));
            _bids = bids; _asks = asks;
            return result;
        }

        private static List<Level> Changes(Dictionary<decimal, decimal> before, Dictionary<decimal, decimal> after)
        {
            var changes = after.Where(l => before == null || !before.TryGetValue(l.Key, out var q) || q != l.Value)
                .Select(l => new Level { Price = l.Key, Quantity = l.Value }).ToList();
            if (before != null) changes.AddRange(before.Keys.Where(p => !after.ContainsKey(p)).Select(p => new Level { Price = p, Quantity = 0 }));
            return changes;
        }
    }
}
