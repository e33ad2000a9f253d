/*
 * Opens authenticated BingX user-data streams for futures and spot and turns their updates into
 * the connector's order, balance and position models for the caller's handlers. Each subscribe
 * method first asks RestPrivateService for a listen key, stores it in _listenKey, and then
 * subscribes the socket client with that key. When the futures subscription succeeds, its
 * connection lost and restored events are forwarded to this class's events. A background loop also
 * starts that renews the key every two minutes until the token is cancelled. The spot path does
 * neither, and it stores its two subscription results without checking them.
 */
using BingX.Net.Clients;
using BingX.Net.Enums;
using BingX.Net.Objects;
using Connector.CryptoExchanges.BingX.Interfaces;
using Connector.CryptoExchanges.BingX.Models;
using CryptoExchange.Net.Authentication;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Connector.CryptoExchanges.BingX.Services
{
    /// <summary>
    /// Private socket service
    /// </summary>
    public class SocketPrivateService : ISocketPrivateService
    {
        #region [⚡️Fields⚡️]

        /// <summary>
        /// Settings interacting with the api
        /// </summary>
        public BingXSetting BingXSetting { get; set; }

        /// <summary>
        /// Socket client
        /// </summary>
        private readonly BingXSocketClient _socketClient;

        /// <summary>
        /// Rest client
        /// </summary>
        private readonly BingXRestClient _restClient;

        /// <summary>
        /// Service of requests
        /// </summary>
        private readonly IRestPrivateService _restPrivateService;

        /// <summary>
        /// listen key
        /// </summary>
        private string _listenKey;

        /// <summary>
        /// Subscribe to user futures account update
        /// </summary>
        private CallResult<UpdateSubscription> _subscribedToUserFutureAccount;

        /// <summary>
        /// subscribed to order update
        /// </summary>
        private CallResult<UpdateSubscription> _subscribedToUserSpotOrderUpdate;

        /// <summary>
        /// subscribed to account update
        /// </summary>
        private CallResult<UpdateSubscription> _subscribedToUserSpotAccountUpdate;

        #endregion

        #region [🔥Events🔥]

        /// <inheritdoc cref="ISocketPrivateService.LostUserAccountConnection"/>
        public event Action<bool> LostUserAccountConnection;
        /// <inheritdoc cref="ISocketPrivateService.RestoredUserAccountConnection"/>
        public event Action<TimeSpan> RestoredUserAccountConnection;

        #endregion

        #region [👷CONSTRUCTOR👷]

        /// <summary>
        /// Credentials from the settings go to the socket client. The same settings object is
        /// handed to RestPrivateService, which issues and renews the listen keys.
        /// </summary>
        public SocketPrivateService(BingXSetting commexSetting)
        {
            BingXSetting = commexSetting;
            // AutoReconnect lets the library rebuild dropped connections, and those reconnects
            // raise the ConnectionLost and ConnectionRestored events hooked up later.
            _socketClient = new BingXSocketClient(new BingXSocketClientOptions { OutputOriginalData = true, ApiCredentials = new ApiCredentials(BingXSetting.Key, BingXSetting.SecretKey), AutoReconnect = true });
            _restPrivateService = new RestPrivateService(commexSetting);
        }

        #endregion

        #region [☄️Methods☄️]

        /// <summary>
        /// Keeping the user session alive for the futures market
        /// </summary>
        /// <returns></returns>
        public async Task KeepAliveFutureStreamAsync(string listenKey, CancellationToken token = default)
        {
            // Cancellation ends the loop in one of two ways: at this check, or when Task.Delay
            // throws OperationCanceledException while waiting.
            while (!token.IsCancellationRequested)
            {
                await _restPrivateService.KeepFutureAliveUserStreamAsync(listenKey, token);
                // The key is renewed at once on entry and then again every two minutes.
                await Task.Delay(TimeSpan.FromMinutes(2), token);
            }
        }

        /// <summary>
        /// Keeping the user session alive for the spot market
        /// </summary>
        /// <returns></returns>
        public async Task KeepAliveSpotStreamAsync(string listenKey, CancellationToken token = default)
        {
            while (!token.IsCancellationRequested)
            {
                // Each pass renews the spot listen key before it waits, in the same way as the
                // futures loop.
                await _restPrivateService.KeepSpotAliveUserStreamAsync(listenKey, token);
                await Task.Delay(TimeSpan.FromMinutes(2), token);
            }
        }

        /// <inheritdoc cref="ISocketPrivateService.SubscribeToFutureUserDataUpdatesAsync"/>
        public async Task SubscribeToFutureUserDataUpdatesAsync(Action<BingXOrderStream> handleOrderStream, Action<BingXBalanceStream> handleBalance, Action<BingXPositionStream> handlePosition, CancellationToken token = default)
        {
            // Spot and futures share this field, so a later subscription of the other market
            // overwrites the key stored here; this call keeps using its own key.
            var futureListenKey = await _restPrivateService.StartFutureUserStreamAsync(token);
            _listenKey = futureListenKey;
            // A single subscription carries both account updates and order updates, and each kind
            // has its own callback.
            _subscribedToUserFutureAccount = await _socketClient.FuturesStreams.SubscribeToUserDataUpdatesAsync(futureListenKey, accountUpdate =>
            {
                // One account update can hold several balances and several positions, and each one
                // is sent to its handler separately.
                foreach (var balance in accountUpdate.Data.Balances)
                    handleBalance?.Invoke(new BingXBalanceStream() { Asset = balance.Asset, AllBalance = Convert.ToDouble(balance.WalletBalance), AvailableBalance = Convert.ToDouble(balance.Available) });
                foreach (var position in accountUpdate.Data.Positions)
                    handlePosition?.Invoke(new BingXPositionStream() { Symbol = position.Symbol, Quantity = Convert.ToDouble(position.Side == BingXPositionSide.Short && position.Quantity != 0 ? position.Quantity * -1 : position.Quantity) });
            }, orderUpdate =>
            {
                // TradeId is a fresh Guid for every update and UpdateTime is the local UTC time of
                // receipt, so neither value comes from the exchange.
                handleOrderStream?.Invoke(new BingXOrderStream() { Symbol = orderUpdate.Data.Symbol, ClientOrderId = orderUpdate.Data.ClientOrderId, Price = Convert.ToDouble(orderUpdate.Data.Price), TradePrice = Convert.ToDouble(orderUpdate.Data.AveragePrice), Quantity = Convert.ToDouble(orderUpdate.Data.Quantity), QuantityFilled = Convert.ToDouble(orderUpdate.Data.AccumulatedQuantity), Side = orderUpdate.Data.Side, Status = orderUpdate.Data.Status, TradeId = Guid.NewGuid().ToString(), OrderId = orderUpdate.Data.OrderId, UpdateTime = DateTime.UtcNow });
            }, token);

            // On failure nothing is thrown and no keep-alive loop starts, and the failed result
            // stays in the field.
            if (_subscribedToUserFutureAccount.Success)
            {
                _subscribedToUserFutureAccount.Data.ConnectionLost += SubscribedToUserFutureAccount_ConnectionLost;
                _subscribedToUserFutureAccount.Data.ConnectionRestored += SubscribedToUserFutureAccount_ConnectionRestored;

                // The loop is not awaited. This method returns once the subscription is made,
                // while renewal keeps running in the background under the same token.
                _ = KeepAliveFutureStreamAsync(futureListenKey, token);
            }
        }

        /// <inheritdoc cref="ISocketPrivateService.SubscribeToSpotUserDataUpdatesAsync"/>
        public async Task SubscribeToSpotUserDataUpdatesAsync(Action<BingXOrderStream> handleOrderStream, Action<BingXBalanceStream> handleBalance, CancellationToken token = default)
        {
            var spotListenKey = await _restPrivateService.StartSpotUserStreamAsync(token);
            _listenKey = spotListenKey;
            _subscribedToUserSpotOrderUpdate = await _socketClient.SpotStreams.SubscribeToUserDataOrderUpdatesAsync(spotListenKey, orderUpdate =>
            {
                // Price, TradePrice and LastPriceFilled all come from LastTradePrice. TradeId is
                // the exchange's trade id converted to text.
                handleOrderStream?.Invoke(new BingXOrderStream()
                {
                    Symbol = orderUpdate.Data.Data.Symbol,
                    Price = Convert.ToDouble(orderUpdate.Data.Data.LastTradePrice),
                    TradePrice = Convert.ToDouble(orderUpdate.Data.Data.LastTradePrice),
                    Quantity = Convert.ToDouble(orderUpdate.Data.Data.Quantity),
                    LastQuantityFilled = Convert.ToDouble(orderUpdate.Data.Data.LastQuantityTrade),
                    LastPriceFilled = Convert.ToDouble(orderUpdate.Data.Data.LastTradePrice),
                    QuantityFilled = Convert.ToDouble(orderUpdate.Data.Data.AccumulatedQuantity),
                    Side = orderUpdate.Data.Data.Side,
                    Status = orderUpdate.Data.Data.Status,
                    TradeId = orderUpdate.Data.Data.TradeId.ToString(),
                    OrderId = orderUpdate.Data.Data.OrderId,
                    ClientOrderId = orderUpdate.Data.Data.ClientOrderId,
                    UpdateTime = DateTime.UtcNow
                });
            }, token);
            // A second subscription on the same spot key delivers account updates.
            _subscribedToUserSpotAccountUpdate = await _socketClient.SpotStreams.SubscribeToUserDataAccountUpdatesAsync(spotListenKey, orderUpdate =>
             {
                 // The handler receives a new BingXBalanceStream with no fields set, so it only
                 // signals that an account update arrived.
                 handleBalance?.Invoke(new BingXBalanceStream());
             }, token);
        }

        #endregion

        #region [🪄Events🪄]

        /// <summary>
        /// Restored connection
        /// </summary>
        private void SubscribedToUserFutureAccount_ConnectionRestored(TimeSpan obj) => RestoredUserAccountConnection?.Invoke(obj);

        /// <summary>
        /// Lost connection
        /// </summary>
        private void SubscribedToUserFutureAccount_ConnectionLost() => LostUserAccountConnection?.Invoke(true);

        #endregion
    }
}
