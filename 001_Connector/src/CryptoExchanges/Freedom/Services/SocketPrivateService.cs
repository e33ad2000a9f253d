/*
 * Opens the authenticated user streams on one Freedom socket client, which is built from the API
 * keys in the user settings. Order updates are converted into FreedomOrderAlgo objects for a
 * caller-supplied handler, while balances and positions are handed on in the library's own types.
 * The order subscription's connection-lost and connection-restored notifications are re-raised as
 * LostUserAccountConnection and RestoredUserAccountConnection. The portfolio subscription attaches
 * no connection events.
 */
using CryptoExchange.Net.Authentication;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using Connector.CryptoExchanges.Freedom.Enums;
using Connector.CryptoExchanges.Freedom.Interfaces;
using Connector.CryptoExchanges.Freedom.Models;
using Freedom.Net.Clients;
using Freedom.Net.Objects;
using Freedom.Net.Objects.Models;

namespace Connector.CryptoExchanges.Freedom.Services
{
    /// <inheritdoc cref="ISocketPrivateService"/>
    public class SocketPrivateService : ISocketPrivateService
    {
        private readonly FreedomSocketClient _socketClient;

        private readonly FreedomUserSetting _setting;

        /// <summary>
        /// The result of the order-update subscription. Its Data is the live subscription whose
        /// connection events are wired in SubscribeToUserOrderUpdatesAsync.
        /// </summary>
        private CallResult<UpdateSubscription>? _subscribedToUserOrder;

        private CallResult<UpdateSubscription>? _subscribedToUserAccount;

        public event Action<bool>? LostUserAccountConnection;
        public event Action<TimeSpan>? RestoredUserAccountConnection;

        public SocketPrivateService(FreedomUserSetting setting)
        {
            _setting = setting;

            // Credentials come from the settings' public and secret keys. AutoReconnect lets the
            // library reopen a dropped socket, after which ConnectionRestored fires.
            _socketClient = new FreedomSocketClient(new FreedomSocketClientOptions
            {
                ApiCredentials = new ApiCredentials(_setting.PublicKey, _setting.SecretKey),
                AutoReconnect = true,
                OutputOriginalData = true,
            });
        }

        /// <inheritdoc />
        public string GetPublicKey()
        {
            if (_setting == null)
            {
                return string.Empty;
            }

            return _setting.PublicKey;
        }

        /// <inheritdoc />
        public string GetPrivateKey()
        {
            if (_setting == null)
            {
                return string.Empty;
            }

            return _setting.SecretKey;
        }

        public async Task SubscribeToUserOrderUpdatesAsync(string sid, Action<FreedomOrderAlgo> handleOpenOrderStream, CancellationToken token = default)
        {
            // One stream message may carry several orders, and the handler is called once for each
            // order, in message order.
            _subscribedToUserOrder = await _socketClient.Streams.SubscribeToOrderUpdatesAsync(sid, orderStream =>
            {
                foreach (FreedomUserOrderStream order in orderStream.Data)
                {
                    handleOpenOrderStream?.Invoke(new FreedomOrderAlgo()
                    {
                        Symbol = order.Symbol,
                        ClientOrderId = order.ClientOrderId.ToString(),
                        OrderId = order.OrderId,
                        Price = Convert.ToDouble(order.Price),
                        Quantity = Convert.ToDouble(order.Quantity),
                        QuantityRemaining = Convert.ToDouble(order.QuantityRemaining),
                        Time = order.Date,
                        Side = (FreedomSideAlgo)(order.Side == global::Freedom.Net.Enums.FreedomOperation.Buy ? 0 : 1),
                        Status = (FreedomOrderStatusAlgo)order.OrderStatus,
                        Trades = order.Trades.Select(trade => new FreedomUserTradeAlgo()
                        {
                            Symbol = order.Symbol,
                            TradeId = trade.Id,
                            Date = trade.TradeTime,
                            Price = Convert.ToDouble(trade.TradePrice),
                            Quantity = Convert.ToDouble(trade.Quantity),
                            Volume = Convert.ToDouble(trade.Volume),
                            Side = (FreedomSideAlgo)(order.Side == global::Freedom.Net.Enums.FreedomOperation.Buy ? 0 : 1)
                        }).ToList()
                    });
                }
            }, token);

            // On failure there is no subscription object, so no connection events are attached and
            // the error is raised to the caller.
            if (_subscribedToUserOrder.Success)
            {
                _subscribedToUserOrder.Data.ConnectionLost += SubscribedToUserOrder_ConnectionLost;
                _subscribedToUserOrder.Data.ConnectionRestored += SubscribedToUserOrder_ConnectionRestored;
            }
            else
            {
                // The message embeds the library error; a null error prints as empty text.
                throw new InvalidOperationException($"Order update subscription failed: {_subscribedToUserOrder.Error}");
            }
        }

        /// <inheritdoc />
        public async Task SubscribeToUserPortfolioUpdatesAsync(string sid, Action<IEnumerable<FreedomAccountStream>>? handleBalance, Action<IEnumerable<FreedomPositionStream>>? handlePosition, CancellationToken token = default)
        {
            // The result is only stored here. Nothing inspects its success and no connection
            // events are attached to it.
            _subscribedToUserAccount = await _socketClient.Streams.SubscribeToPortfolioUpdatesAsync(sid, portfolioStream =>
            {
                // Balances and positions arrive in the same message, so each message calls both
                // handlers, balances first. A null handler is skipped.
                handleBalance?.Invoke(portfolioStream.Data.Account);
                handlePosition?.Invoke(portfolioStream.Data.Position);
            }, token);
        }

        private void SubscribedToUserOrder_ConnectionRestored(TimeSpan obj)
        {
            RestoredUserAccountConnection?.Invoke(obj);
        }

        /// <summary>
        /// Invoked by the order subscription; the bool argument is always true.
        /// </summary>
        private void SubscribedToUserOrder_ConnectionLost()
        {
            LostUserAccountConnection?.Invoke(true);
        }
    }
}
