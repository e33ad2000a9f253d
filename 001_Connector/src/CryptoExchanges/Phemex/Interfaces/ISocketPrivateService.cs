/*
 * Contract for Phemex private account streams, with one subscription per market. Each subscription
 * takes one callback per update kind plus an optional cancellation token. Futures takes order,
 * balance and position handlers; spot takes closed and open order, user trade and balance
 * handlers. The Lost and Restored events report the account connection dropping and returning, and
 * the restore event carries a TimeSpan.
 */
using Connector.CryptoExchanges.Phemex.Models;

namespace Connector.CryptoExchanges.Phemex.Interfaces
{
    /// <summary>
    /// Private account streams of Phemex.
    /// </summary>
    public interface ISocketPrivateService
    {
        PhemexSetting PhemexSetting { get; set; }
        event Action<bool> LostUserAccountConnection;
        event Action<TimeSpan> RestoredUserAccountConnection;
        Task SubscribeToFutureUserDataUpdatesAsync(Action<PhemexOrderStream> handleOrderStream, Action<PhemexBalanceStream> handleBalance, Action<PhemexPositionStream> handlePosition, CancellationToken token = default);
        Task SubscribeToSpotUserDataUpdatesAsync(Action<PhemexOrderStream> handleClosedOrderStream, Action<PhemexOrderStream> handleOpenOrderStream, Action<PhemexUserTrade> handleUserTradesStream, Action<PhemexBalanceStream> handleBalance, CancellationToken token = default);
    }
}
