/*
 * Subscribes to Phemex private futures and spot user-data websocket streams, using credentials
 * from the settings. Each update is turned into connector order, position, trade and balance
 * models and passed to the caller's callbacks, and connection lost or restored notices are
 * re-raised as events. The constructor starts loading spot tickers through its own
 * RestPublicService without awaiting the load. The spot subscription awaits that load before
 * subscribing, so the cached scale coefficients are ready to divide raw integer-scaled spot
 * prices, quantities and balances. Futures values are converted directly with no scaling. The
 * socket client reconnects by itself, and the events report each subscription's connection state
 * separately.
 */
using Connector.CryptoExchanges.Phemex.Interfaces;
using Connector.CryptoExchanges.Phemex.Models;
using CryptoExchange.Net.Authentication;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using Phemes.Net.Clients;
using Phemes.Net.Objects;

namespace Connector.CryptoExchanges.Phemex.Services
{
    public class SocketPrivateService : ISocketPrivateService
    {
        /// <summary>
        /// One socket client carries both the futures and the spot subscriptions.
        /// </summary>
        private readonly PhemexSocketClient _socketClient;
        public PhemexSetting PhemexSetting { get; set; }
        /// <summary>
        /// Private REST service whose coefficient caches are filled only by the ticker load started
        /// in the constructor.
        /// </summary>
        private RestPublicService _restPublicService;
        /// <summary>
        /// Holds the result of the latest futures subscription call; calling the method again
        /// replaces it.
        /// </summary>
        private CallResult<UpdateSubscription> _subscribedToUserFutureAccount;
        private CallResult<UpdateSubscription> _subscribedToUserSpotOrderUpdate;
        /// <summary>
        /// If the ticker load fails, its exception is rethrown when
        /// SubscribeToSpotUserDataUpdatesAsync awaits this task.
        /// </summary>
        private readonly Task _spotTickersTask;
        /// <summary>
        /// Raised with true each time the futures user-data connection drops.
        /// </summary>
        public event Action<bool> LostUserAccountConnection;
        /// <summary>
        /// Carries the TimeSpan supplied by the library when the futures connection comes back.
        /// </summary>
        public event Action<TimeSpan> RestoredUserAccountConnection;
        public event Action<bool> LostUserSpotAccountConnection;
        public event Action<TimeSpan> RestoredUserSpotAccountConnection;
        

        /// <summary>
        /// Builds the socket client from Key and SecretKey with AutoReconnect on, then starts the
        /// spot ticker load in the background.
        /// </summary>
        public SocketPrivateService(PhemexSetting commexSetting)
        {
            PhemexSetting = commexSetting;
            PhemexSocketClientOptions optionsDef = new()
            {
                ApiCredentials = new ApiCredentials(PhemexSetting.Key,
                PhemexSetting.SecretKey),
                AutoReconnect = true
            };

            _socketClient = new PhemexSocketClient(optionsDef);
            _restPublicService = new RestPublicService();
            // The ticker load is awaited before the spot stream is subscribed, so spot updates
            // are scaled with loaded coefficients.
            _spotTickersTask = _restPublicService.GetSpotTickersAsync();
        }

        /// <summary>
        /// Within each update, orders are handled first, then positions, then balances, each item
        /// raised to its own callback.
        /// </summary>
        public async Task SubscribeToFutureUserDataUpdatesAsync(Action<PhemexOrderStream> handleOrderStream,
        Action<PhemexBalanceStream> handleBalance,
        Action<PhemexPositionStream> handlePosition, CancellationToken token = default)
        {
            _subscribedToUserFutureAccount = await _socketClient.FuturesStreams.SubscribeToUserDataUpdatesAsync(accountUpdate =>
            {
                if (accountUpdate.Data.OrderStreams.Any())
                {
                    foreach (var o in accountUpdate.Data.OrderStreams)
                    {
                        // The null-conditional calls let callers pass null for any stream they do
                        // not need.
                        handleOrderStream?.Invoke(new PhemexOrderStream
                        {
                            Symbol = o.Symbol,
                            ClientOrderId = o.ClientOrderId,
                            Price = Convert.ToDouble(o.Price),
                            TradePrice = Convert.ToDouble(o.ExecutedPrice),
                            Quantity = Convert.ToDouble(o.OrderQuantity),
                            QuantityFilled = Convert.ToDouble(o.CumulativeQuantity),
                            TradeQuantity = Convert.ToDouble(o.ExecutedQuantity),
                            Side = o.Side,
                            Status = o.Status,
                            TradeId = o.TradeId,
                            OrderId = o.OrderId,
                            UpdateTime = o.TransactionTime
                        });
                    }
                }
                if (accountUpdate.Data.PositionStreams.Any())
                {
                    foreach (var p in accountUpdate.Data.PositionStreams)
                    {
                        // Quantity is signed: a Buy position keeps its quantity and any other side
                        // is negated, so a Sell position of 3 is reported as -3.
                        handlePosition?.Invoke(new PhemexPositionStream
                        {
                            Symbol = p.Symbol,
                            
                            Quantity = Convert.ToDouble(p.Side == Phemes.Net.Enums.PhemexSide.Buy ? p.Quantity : -p.Quantity)
                        });
                    }
                }
                if (accountUpdate.Data.AccountStreams.Any())
                {
                    foreach (var b in accountUpdate.Data.AccountStreams)
                    {
                        // Available balance is AccountBalance minus TotalUsedBalance, so 100 with
                        // 30 in use gives 70.
                        handleBalance?.Invoke(new PhemexBalanceStream
                        {
                            Asset = b.Currency,
                            AllBalance = Convert.ToDouble(b.AccountBalance),
                            AvailableBalance = Convert.ToDouble(b.AccountBalance - b.TotalUsedBalance)
                        });
                    }

                }
            }, token);
            // Connection events are attached only when the subscription succeeded; on failure the
            // result is stored with Success false and no event will ever fire.
            if (_subscribedToUserFutureAccount.Success)
            {
                _subscribedToUserFutureAccount.Data.ConnectionLost += SubscribedToUserFutureAccount_ConnectionLost;
                _subscribedToUserFutureAccount.Data.ConnectionRestored += SubscribedToUserFutureAccount_ConnectionRestored;
            }

        }
        /// <summary>
        /// Open orders, closed orders, user trades and balances each go to their own callback, with
        /// values scaled by the cached coefficients.
        /// </summary>
        public async Task SubscribeToSpotUserDataUpdatesAsync(Action<PhemexOrderStream> handleClosedOrderStream,
            Action<PhemexOrderStream> handleOpenOrderStream, Action<PhemexUserTrade> handleUserTradesStream,
            Action<PhemexBalanceStream> handleBalance, CancellationToken token = default)
        {
            // Waits for the ticker load so GetInfoSymbol and GetInfoCurrency return loaded
            // coefficients rather than defaults.
            await _spotTickersTask;
            _subscribedToUserSpotOrderUpdate = await _socketClient.SpotStreams.SubscribeToUserDataUpdatesAsync(accountUpdate =>
            {
                // OrderStreams may be absent in an update that only carries balances.
                if (accountUpdate.Data.OrderStreams is not null)
                {
                    // Price is divided by 10^PriceCoefficient and quantities by
                    // 10^VolumeCoefficient, so a raw price of 3000000000 with coefficient 8
                    // becomes 30.
                    if (accountUpdate.Data.OrderStreams.OpenOrders.Any())
                    {
                        foreach (var o in accountUpdate.Data.OrderStreams.OpenOrders)
                        {
                            handleOpenOrderStream?.Invoke(
                                new PhemexOrderStream
                                {
                                    Symbol=o.Symbol,
                                    ClientOrderId=o.ClientOrderId,
                                    Price = Convert.ToDouble(o.Price / Math.Pow(10, _restPublicService.GetInfoSymbol(o.Symbol).PriceCoefficient)),
                                    Quantity=Convert.ToDouble(o.BaseQuantity / Math.Pow(10, _restPublicService.GetInfoSymbol(o.Symbol).VolumeCoefficient)),
                                    QuantityFilled= Convert.ToDouble(o.CumulativeBaseQuantity / Math.Pow(10, _restPublicService.GetInfoSymbol(o.Symbol).VolumeCoefficient)),
                                    Side=o.Side,
                                    Status=o.OrderStatus,                                   
                                    OrderId=o.OrderId,
                                    UpdateTime=o.TransactionTime
                                }
                                );
                        }
                    }
                    // Closed orders use the same scaling as open orders but go to the closed-order
                    // callback.
                    if (accountUpdate.Data.OrderStreams.ClosedOrders.Any())
                    {
                        foreach (var o in accountUpdate.Data.OrderStreams.ClosedOrders)
                        {
                            handleClosedOrderStream?.Invoke(
                                new PhemexOrderStream
                                {
                                    Symbol = o.Symbol,
                                    ClientOrderId = o.ClientOrderId,
                                    Price = Convert.ToDouble(o.Price / Math.Pow(10, _restPublicService.GetInfoSymbol(o.Symbol).PriceCoefficient)),
                                    Quantity = Convert.ToDouble(o.BaseQuantity / Math.Pow(10, _restPublicService.GetInfoSymbol(o.Symbol).VolumeCoefficient)),
                                    QuantityFilled = Convert.ToDouble(o.CumulativeBaseQuantity / Math.Pow(10, _restPublicService.GetInfoSymbol(o.Symbol).VolumeCoefficient)),
                                    Side = o.Side,
                                    Status = o.OrderStatus,                                    
                                    OrderId = o.OrderId,
                                    UpdateTime = o.TransactionTime
                                }
                                );
                        }
                    }
                    // Trade side is mapped to a PhemexDirection value of 0 for Buy and 1 for any
                    // other side.
                    if (accountUpdate.Data.OrderStreams.UserTrades.Any())
                    {
                        foreach (var ut in accountUpdate.Data.OrderStreams.UserTrades)
                        {
                            handleUserTradesStream?.Invoke(new PhemexUserTrade() {
                                Symbol = ut.Symbol,
                                Price= Convert.ToDouble(ut.AvgeragePrice / Math.Pow(10, _restPublicService.GetInfoSymbol(ut.Symbol).PriceCoefficient)),
                                Quantity=Convert.ToDouble(ut.ExecutedBaseQuantity / Math.Pow(10, _restPublicService.GetInfoSymbol(ut.Symbol).VolumeCoefficient)),
                                Side=(Connector.CryptoExchanges.Phemex.Enums.PhemexDirection)(ut.Side==Phemes.Net.Enums.PhemexSide.Buy?0:1),
                                OrderId= ut.OrderId,
                                TradeId=ut.TradeId,
                                Timestamp=ut.TransactionTime
                            });
                        }
                    }
                    
                }
                // Balances are scaled by the currency cache, which is filled only for base
                // currencies of listed spot symbols; any other currency uses the default
                // instance's coefficient.
                if (accountUpdate.Data.BalanceStreams is not null)
                {
                    foreach (var b in accountUpdate.Data.BalanceStreams)
                    {
                        // Zero balances are skipped, so callers never see assets with nothing
                        // held.
                        if (b.Balance == 0) continue;
                        // Available balance is Balance minus the trading and withdrawal locks
                        // before scaling: 1000 with 200 and 100 locked gives 700, which is then
                        // divided by the power of ten.
                        handleBalance?.Invoke(
                            new PhemexBalanceStream
                            {
                                Asset = b.Currency,                                
                                AllBalance = (Convert.ToDouble(b.Balance) / Math.Pow(10, _restPublicService.GetInfoCurrency(b.Currency).VolumeCoefficient)),                                
                                AvailableBalance = (Convert.ToDouble(b.Balance - b.LockedTradingBalance - b.LockedWithdraw) / Math.Pow(10, _restPublicService.GetInfoCurrency(b.Currency).VolumeCoefficient))                                
                            });
                    }
                }
            }, token);
            // As with futures, events are attached only when the subscription call succeeded.
            if (_subscribedToUserSpotOrderUpdate.Success)
            {
                _subscribedToUserSpotOrderUpdate.Data.ConnectionLost += SubscribedToUserSpotAccount_ConnectionLost;
                _subscribedToUserSpotOrderUpdate.Data.ConnectionRestored += SubscribedToUserSpotAccount_ConnectionRestored;
            }
        }

        /// <summary>
        /// Forwards the restore duration from the spot subscription to subscribers.
        /// </summary>
        private void SubscribedToUserSpotAccount_ConnectionRestored(TimeSpan obj)
        {
            RestoredUserSpotAccountConnection?.Invoke(obj);
        }

        /// <summary>
        /// Always reports true; the value carries no extra information.
        /// </summary>
        private void SubscribedToUserSpotAccount_ConnectionLost()
        {
            LostUserSpotAccountConnection?.Invoke(true);
        }


        /// <summary>
        /// Forwards the restore duration from the futures subscription to subscribers.
        /// </summary>
        private void SubscribedToUserFutureAccount_ConnectionRestored(TimeSpan obj)
        {
            RestoredUserAccountConnection?.Invoke(obj);
        }

        /// <summary>
        /// Raises the futures lost event with true, the same as the spot handler does.
        /// </summary>
        private void SubscribedToUserFutureAccount_ConnectionLost()
        {
            LostUserAccountConnection?.Invoke(true);
        }

    }
}
