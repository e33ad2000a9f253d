/*
 * Contract for Phemex public market data. Order book and trade streams are subscribed per symbol,
 * with separate methods for spot and futures. Each subscription takes a data handler and a
 * handleResultSubscribe callback for the subscription's own outcome, and returns a Task that
 * accepts an optional cancellation token. The Lost and Restored trade events report the connection
 * dropping and returning, the restore carrying a TimeSpan.
 */
using Connector.CryptoExchanges.Phemex.Models;

namespace Connector.CryptoExchanges.Phemex.Interfaces
{
    /// <summary>
    /// Public market-data streams of Phemex.
    /// </summary>
    public interface ISocketPublicService
    {
        event Action<bool> LostTradeConnection;
        event Action<TimeSpan> RestoredTradeConnection;
        Task SubscribeToSpotOrderBookAsync(string symbol, Action<PhemexOrderBook> handleOrderBook, Action<PhemexResultInfo> handleResultSubscribe, CancellationToken token = default);
        Task SubscribeToSpotTradeAsync(string symbol, Action<PhemexTrade> handleTrade, Action<PhemexResultInfo> handleResultSubscribe, CancellationToken token = default);
        Task SubscribeToFutureOrderBookAsync(string symbol, Action<PhemexOrderBook> handleOrderBook, Action<PhemexResultInfo> handleResultSubscribe, CancellationToken token = default);
        Task SubscribeToFutureTradeAsync(string symbol, Action<PhemexTrade> handleTrade, Action<PhemexResultInfo> handleResultSubscribe, CancellationToken token = default);
        /// <summary>
        /// Funding takes no symbol, unlike every other subscription here.
        /// </summary>
        Task SubscribeToFutureFundingAsync(Action<PhemexFunding> handleTrade, Action<PhemexResultInfo> handleResultSubscribe, CancellationToken token = default);
        /// <summary>
        /// Unsubscribing takes only the symbol; the method name picks the market and the stream
        /// kind.
        /// </summary>
        Task UnsubscribeFromSpotTradeAsync(string symbol);
        Task UnsubscribeFromFutureTradeAsync(string symbol);
        Task UnsubscribeFromSpotOrderBookAsync(string symbol);
        Task UnsubscribeFromFutureOrderBookAsync(string symbol);
        void SubscribeToPublicEvents();
    }
}
