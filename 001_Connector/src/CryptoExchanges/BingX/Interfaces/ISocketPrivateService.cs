/*
 * Contract for BingX user-data streams; futures subscriptions add a position callback to the order
 * and balance callbacks used by spot.
 */
using Connector.CryptoExchanges.BingX.Models;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Connector.CryptoExchanges.BingX.Interfaces
{
    public interface ISocketPrivateService
    {
        BingXSetting BingXSetting { get; set; }

        Task SubscribeToSpotUserDataUpdatesAsync(Action<BingXOrderStream> handleOrderStream, Action<BingXBalanceStream> handleBalance, CancellationToken token = default);
        Task SubscribeToFutureUserDataUpdatesAsync(Action<BingXOrderStream> handleOrderStream, Action<BingXBalanceStream> handleBalance, Action<BingXPositionStream> handlePosition, CancellationToken token = default);
        /// <summary>
        /// Takes a listenKey string, as the REST user-stream methods do.
        /// </summary>
        Task KeepAliveFutureStreamAsync(string listenKey, CancellationToken token = default);
        Task KeepAliveSpotStreamAsync(string listenKey, CancellationToken token = default);

        /// <summary>
        /// One Lost and Restored event pair covers the whole user account connection.
        /// </summary>
        event Action<bool> LostUserAccountConnection;
        event Action<TimeSpan> RestoredUserAccountConnection;
    }
}
