/*
 * Subscribes to a Commex account's private user-data stream for spot or futures and turns each
 * pushed update into the connector's order, balance and position stream models. Each subscription
 * first asks the REST private service for a listen key, opens the socket subscription with that
 * key, and then starts a loop that renews the key every two minutes until the token is cancelled.
 * The socket client uses the key and secret from CommexSetting and reconnects automatically. For
 * futures, the subscription's connection-lost and connection-restored events are forwarded to this
 * class's own events.
 */
using Commex.Net.Clients;
using Commex.Net.Enums;
using Commex.Net.Objects;
using Connector.CryptoExchanges.Commex.Interfaces;
using Connector.CryptoExchanges.Commex.Models;
using CryptoExchange.Net;
using CryptoExchange.Net.Authentication;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Connector.CryptoExchanges.Commex.Services
{
    public class SocketPrivateService : ISocketPrivateService
    {
        private readonly CommexSocketClient _socketClient;
        private readonly CommexRestClient _restClient;
        /// <summary>
        /// Supplies the listen keys and their keep-alive calls; it is built from the same settings
        /// as the socket client.
        /// </summary>
        private readonly IRestPrivateService _restPrivateService;

        /// <summary>
        /// Holds the listen key of whichever subscription was started last, since both the spot and
        /// futures paths write it.
        /// </summary>
        private string _listenKey;
        /// <summary>
        /// Kept so the futures subscription's connection events can be attached once it has
        /// succeeded.
        /// </summary>
        private CallResult<UpdateSubscription> _subscribedToUserFutureAccount;

        public CommexSetting CommexSetting { get; set; }

        /// <summary>
        /// Raised with true when the futures user stream reports a lost connection; the restored
        /// event below carries the time span the stream reports on reconnecting.
        /// </summary>
        public event Action<bool> LostUserAccountConnection;
        public event Action<TimeSpan> RestoredUserAccountConnection;

        #region Конструктор

        public SocketPrivateService(CommexSetting commexSetting)
        {
            CommexSetting = commexSetting;

            // AutoReconnect lets the client restore the socket itself; only the futures path
            // surfaces those drops and restores through this class's events.
            _socketClient = new(new CommexSocketClientOptions
            {
                ApiCredentials = new ApiCredentials(CommexSetting.Key, CommexSetting.SecretKey), AutoReconnect = true
            });

            _restPrivateService = new RestPrivateService(commexSetting);
        }

        #endregion

        #region Future

        public async Task SubscribeToFutureUserDataUpdatesAsync(Action<CommexOrderStream> handleOrderStream, Action<CommexBalanceStream> handleBalance, Action<CommexPositionStream> handlePosition, CancellationToken token = default)
        {
            // The listen key has to exist before subscribing, because the socket subscription is
            // opened with it.
            var futureListenKey = await _restPrivateService.StartFutureUserStreamAsync(token);
            _listenKey = futureListenKey;

            _subscribedToUserFutureAccount = await _socketClient.FutureStreams.SubscribeToUserDataUpdatesAsync(futureListenKey, 
                accountUpdate =>
                {
                    // One account update can carry several balances and positions; each one goes
                    // to its handler separately, and a null handler is skipped.
                    foreach (var x in accountUpdate.Data.UpdateData.Balances)
                    {
                        handleBalance?.Invoke(new CommexBalanceStream()
                        {
                            Asset = x.Asset,
                            AllBalance = Convert.ToDouble(x.WalletBalance),
                            AvailableBalance = Convert.ToDouble(x.WalletBalance),
                        });
                    }
                    foreach (var x in accountUpdate.Data.UpdateData.Positions)
                    {
                        handlePosition?.Invoke(new CommexPositionStream()
                        {
                            Symbol = x.Symbol,
                            Quantity = Convert.ToDouble(x.Quantity)
                        });
                    }
                },
                orderUpdate => 
                {
                    // Copies the order update field by field with prices and quantities as double.
                    // QuantityFilled is the accumulated filled quantity, while LastPriceFilled and
                    // LastQuantityFilled describe only the latest fill.
                    handleOrderStream?.Invoke(new CommexOrderStream()
                    {
                        Symbol = orderUpdate.Data.UpdateData.Symbol,
                        ClientOrderId = orderUpdate.Data.UpdateData.ClientOrderId,
                        LastPriceFilled = Convert.ToDouble(orderUpdate.Data.UpdateData.PriceLastFilledTrade),
                        LastQuantityFilled = Convert.ToDouble(orderUpdate.Data.UpdateData.QuantityOfLastFilledTrade),
                        Price = Convert.ToDouble(orderUpdate.Data.UpdateData.Price),
                        Quantity = Convert.ToDouble(orderUpdate.Data.UpdateData.Quantity),
                        QuantityFilled = Convert.ToDouble(orderUpdate.Data.UpdateData.AccumulatedQuantityOfFilledTrades),
                        Side = orderUpdate.Data.UpdateData.Side,
                        Status = orderUpdate.Data.UpdateData.Status,
                        TradeId = orderUpdate.Data.UpdateData.TradeId,
                        OrderId = orderUpdate.Data.UpdateData.OrderId,
                        UpdateTime = orderUpdate.Data.UpdateData.UpdateTime,
                        BuyerIsMaker = orderUpdate.Data.UpdateData.BuyerIsMaker
                    });
                }, token);

            // Events and the keep-alive loop are set up only when the subscription succeeded; on
            // failure the method returns without raising anything.
            if (_subscribedToUserFutureAccount.Success)
            {
                _subscribedToUserFutureAccount.Data.ConnectionLost += SubscribedToUserFutureAccount_ConnectionLost;
                _subscribedToUserFutureAccount.Data.ConnectionRestored += SubscribedToUserFutureAccount_ConnectionRestored;

                // Not awaited, so the renewal loop keeps running in the background while this
                // method returns.
                KeepAliveFutureStreamAsync(futureListenKey, token);
            }
        }

        private void SubscribedToUserFutureAccount_ConnectionRestored(TimeSpan obj)
        {
            RestoredUserAccountConnection?.Invoke(obj);
        }

        private void SubscribedToUserFutureAccount_ConnectionLost()
        {
            LostUserAccountConnection?.Invoke(true);
        }

        #endregion

        #region Spot

        public async Task SubscribeToSpotUserDataUpdatesAsync(Action<CommexOrderStream> handleOrderStream, Action<CommexBalanceStream> handleBalance, CancellationToken token = default) 
        {
            // Spot uses its own listen key from the REST service, and no position handler is
            // taken.
            var spotListenKey = await _restPrivateService.StartSpotUserStreamAsync(token);
            _listenKey = spotListenKey;
            await _socketClient.SpotStreams.SubscribeToUserDataUpdatesAsync(spotListenKey, orderUpdate =>
            {
                handleOrderStream?.Invoke(new CommexOrderStream()
                {
                    Symbol = orderUpdate.Data.Symbol,
                    ClientOrderId = orderUpdate.Data.ClientOrderId,
                    LastPriceFilled = Convert.ToDouble(orderUpdate.Data.LastPriceFilled),
                    LastQuantityFilled = Convert.ToDouble(orderUpdate.Data.LastQuantityFilled),
                    Price = Convert.ToDouble(orderUpdate.Data.Price),
                    Quantity = Convert.ToDouble(orderUpdate.Data.Quantity),
                    QuantityFilled = Convert.ToDouble(orderUpdate.Data.QuantityFilled),
                    Side = orderUpdate.Data.Side,
                    Status = orderUpdate.Data.Status,
                    TradeId = orderUpdate.Data.TradeId,
                    OrderId = orderUpdate.Data.Id,
                    UpdateTime = orderUpdate.Data.UpdateTime,
                    BuyerIsMaker = orderUpdate.Data.BuyerIsMaker
                });
            }, positionUpdate =>
            {
                foreach (var x in positionUpdate.Data.Balances)
                {
                    // AllBalance adds locked funds to the available amount, e.g. 7 available and 3
                    // locked give AllBalance 10 and AvailableBalance 7.
                    handleBalance?.Invoke(new CommexBalanceStream()
                    {
                        Asset = x.Asset,
                        AllBalance = Convert.ToDouble(x.Available + x.Locked),
                        AvailableBalance = Convert.ToDouble(x.Available),
                    });
                }
            },
            token)
            .ContinueWith(x =>
            {
                // Runs once the subscribe call has completed, whatever its outcome, and starts
                // renewing the spot listen key in the background.
                KeepAliveSpotStreamAsync(spotListenKey, token);
            });
        }

        #endregion

        #region Частные методы

        public async Task KeepAliveSpotStreamAsync(string listenKey, CancellationToken token = default)
        {
            // Each pass renews first and then waits two minutes, so the key is renewed right after
            // subscribing. If the token is cancelled during a wait, Task.Delay throws and the loop
            // ends with a cancelled task rather than through the while check.
            while (!token.IsCancellationRequested)
            {
                await _restPrivateService.KeepSpotAliveUserStreamAsync(listenKey, token);
                await Task.Delay(TimeSpan.FromMinutes(2), token);
            }
        }

        /// <summary>
        /// Futures counterpart of the spot loop, with the same two-minute cycle and cancellation
        /// behaviour.
        /// </summary>
        public async Task KeepAliveFutureStreamAsync(string listenKey, CancellationToken token = default)
        {
            while (!token.IsCancellationRequested)
            {
                await _restPrivateService.KeepFutureAliveUserStreamAsync(listenKey, token);
                await Task.Delay(TimeSpan.FromMinutes(2), token);
            }
        }

        #endregion
    }
}
