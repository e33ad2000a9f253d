/*
 * Contract for BingX public streams of order books and trades, with separate spot and futures
 * methods for subscribing and unsubscribing. Each subscription takes a data callback and a
 * BingXResultInfo callback for the subscription outcome. Connection health for trades and order
 * books is reported through Lost and Restored event pairs.
 */
using Connector.CryptoExchanges.BingX.Models;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Connector.CryptoExchanges.BingX.Interfaces
{
    public interface ISocketPublicService
    {
        Task SubscribeToSpotOrderBookAsync(string symbol,
            Action<BingXOrderBook> handleOrderBook,
            Action<BingXResultInfo> handleResultSubscribe,
            CancellationToken token = default);
        Task SubscribeToSpotTradeAsync(string symbol,
           Action<BingXTrade> handleTrade,
           Action<BingXResultInfo> handleResultSubscribe,
           CancellationToken token = default);
        Task SubscribeToFutureOrderBookAsync(string symbol,
            Action<BingXOrderBook> handleOrderBook,
            Action<BingXResultInfo> handleResultSubscribe,
            CancellationToken token = default);
        Task SubscribeToFutureTradeAsync(string symbol,
           Action<BingXTrade> handleTrade,
           Action<BingXResultInfo> handleResultSubscribe,
           CancellationToken token = default);
        /// <summary>
        /// Unsubscribe calls take only the symbol, and the method name selects the market and
        /// stream.
        /// </summary>
        Task UnsubscribeFromSpotTradeAsync(string symbol);
        Task UnsubscribeFromFutureTradeAsync(string symbol);
        Task UnsubscribeFromSpotOrderBookAsync(string symbol);
        Task UnsubscribeFromFutureOrderBookAsync(string symbol);
        /// <summary>
        /// Synchronous and parameterless, unlike the subscribe methods above.
        /// </summary>
        void SubscribeToPublicEvents();

        event Action<bool> LostTradeConnection;
        event Action<TimeSpan> RestoredTradeConnection;
        event Action<bool> LostOrderBookConnection;
        event Action<TimeSpan> RestoredOrderBookConnection;
    }
}
