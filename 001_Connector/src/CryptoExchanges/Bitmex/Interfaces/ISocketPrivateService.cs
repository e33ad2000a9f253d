/*
 * Contract for Bitmex private streams of positions, orders, user trades and wallet balance. Each
 * subscription takes only a data callback, with no separate subscription-result callback, and
 * UnsubscribeAllAsync is the only unsubscribe method.
 */
using Connector.CryptoExchanges.Bitmex.Models;
using System.Threading;
using System.Threading.Tasks;
using System;
using Bitmex.Net.Enums;

namespace Connector.CryptoExchanges.Bitmex.Interfaces
{
    public interface ISocketPrivateService
    {
        BitmexSetting BitmexSetting { get; set; }
       
        Task SubscribeToPositionAsync(Action<BitmexPositionStream> handlePositionStream, CancellationToken token = default);
        Task SubscribeToUserOrdersAsync(Action<BitmexOrderStream> handleOrderStream, CancellationToken token = default);
        /// <summary>
        /// User trades arrive as BitmexUserTrade, the same model the REST trade queries return.
        /// </summary>
        Task SubscribeToUserTradesAsync(Action<BitmexUserTrade> handleTradesStream, CancellationToken token = default);
        Task SubscribeToWalletAsync(Action<BitmexBalanceStream> handleWalletStream, CancellationToken token = default);
        Task UnsubscribeAllAsync();

        /// <summary>
        /// Each stream has its own Lost and Restored event pair.
        /// </summary>
        event Action<bool> LostPositionConnection;
        event Action<TimeSpan> RestoredPositionConnection;
        event Action<bool> LostOrderConnection;
        event Action<TimeSpan> RestoredOrderConnection;
        event Action<bool> LostTradeConnection;
        event Action<TimeSpan> RestoredTradeConnection;
        event Action<bool> LostWalletConnection;
        event Action<TimeSpan> RestoredWalletConnection;
    }
}
