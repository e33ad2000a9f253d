/*
 * Opens authenticated Bitmex websocket subscriptions for positions, orders, trades and the wallet.
 * Each update goes to a caller callback after its quantities are converted to connector units. The
 * constructor starts a REST ticker load without awaiting it; that load fills the coefficient
 * tables every handler reads. EnsureTickers restarts the load when it faulted or returned a failed
 * result. Until a load completes, lookups give 0 and amounts pass through unscaled, except USDt
 * wallet balances, which use a fixed divisor. Each subscription's connection loss and restore are
 * relayed through a pair of public events, wired only when the subscribe call succeeded.
 */
using Bitmex.Net.Clients;
using Bitmex.Net.Enums;
using Bitmex.Net.Objects;
using Connector.CryptoExchanges.Bitmex.Enums;
using Connector.CryptoExchanges.Bitmex.Interfaces;
using Connector.CryptoExchanges.Bitmex.Models;
using CryptoExchange.Net.Authentication;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;

namespace Connector.CryptoExchanges.Bitmex.Services;

public class SocketPrivateService : ISocketPrivateService
{
    #region Private fields

    private readonly BitmexSocketClient _socketClient;
    /// <summary>
    /// Owned by this instance; its coefficient tables are the only source of scaling for every
    /// stream.
    /// </summary>
    private RestPublicService _restPublicService;
    /// <summary>
    /// The current ticker load, started in the constructor and replaced by EnsureTickers after a
    /// failure.
    /// </summary>
    private Task<BitmexResultRequest<IEnumerable<BitmexExchangeInfo>>> _tickersTask;

    /// <summary>
    /// Holds the result of the latest subscribe call for each stream; calling a subscribe method
    /// again replaces the stored result.
    /// </summary>
    private CallResult<UpdateSubscription> _subscribedToPositionUpdate;
    private CallResult<UpdateSubscription> _subscribedToOrderUpdate;
    private CallResult<UpdateSubscription> _subscribedToTradeUpdate;
    private CallResult<UpdateSubscription> _subscribedToWalletUpdate;
    
    #endregion
    
    #region Properties

    public BitmexSetting BitmexSetting { get; set; }
    
    #endregion

    #region Events

    /// <summary>
    /// The Lost events always pass true; the Restored events pass the TimeSpan supplied by the
    /// library's ConnectionRestored.
    /// </summary>
    public event Action<bool> LostPositionConnection;
    public event Action<TimeSpan> RestoredPositionConnection;
    public event Action<bool> LostOrderConnection;
    public event Action<TimeSpan> RestoredOrderConnection;
    public event Action<bool> LostTradeConnection;
    public event Action<TimeSpan> RestoredTradeConnection;
    public event Action<bool> LostWalletConnection;
    public event Action<TimeSpan> RestoredWalletConnection;

    #endregion

    #region Constructor

    public SocketPrivateService(BitmexSetting bitmexSetting)
    {
        BitmexSetting = bitmexSetting;

        // With AutoReconnect the library re-opens dropped sockets, which is what raises the
        // ConnectionLost and ConnectionRestored events relayed below.
        var options = new BitmexSocketClientOptions()
        {
            ApiCredentials = new ApiCredentials(BitmexSetting.Key, BitmexSetting.SecretKey),
            AutoReconnect = true
        };

        _socketClient = new BitmexSocketClient(options);
        
        _restPublicService = new RestPublicService();
        // Not awaited, so construction does not block on the network; the handlers check this
        // task's state through EnsureTickers.
        _tickersTask = _restPublicService.GetTickersAsync();
    }

    #endregion
    
    #region Methods

    public async Task SubscribeToPositionAsync(Action<BitmexPositionStream> handlePositionStream,
        CancellationToken token = default)
    {
        _subscribedToPositionUpdate = await _socketClient.Streams.SubscribeToPositionUpdatesAsync(positionStream =>
        {
            // EnsureTickers never waits, so a message that arrives while the load is still running
            // is converted with coefficient 0.
            EnsureTickers();
            foreach (var tmpPositionStream in positionStream.Data.PositionsStream)
            {
                var coefficient = _restPublicService.GetCoefficient(tmpPositionStream.Symbol);
                
                // Underscores are removed from the symbol. Example: CurrentQty 500 with
                // coefficient 100 reports 5.0; with no coefficient it reports 500.
                handlePositionStream?.Invoke(new BitmexPositionStream
                { 
                    Symbol = tmpPositionStream.Symbol.Replace("_", string.Empty), 
                    Quantity = coefficient != decimal.Zero ? Convert.ToDouble(tmpPositionStream.CurrentQty / coefficient) : Convert.ToDouble(tmpPositionStream.CurrentQty)
                });
            }
        }, token);
        
        // When subscribing fails, no exception reaches the caller; the failed result stays in the
        // field and no events are wired.
        if (_subscribedToPositionUpdate.Success)
        {
            _subscribedToPositionUpdate.Data.ConnectionLost += SubscribedToPositionUpdate_ConnectionLost;
            _subscribedToPositionUpdate.Data.ConnectionRestored += SubscribedToPositionUpdate_ConnectionRestored;
        }
    }

    /// <summary>
    /// Each of these handlers forwards one library connection event to the matching public event.
    /// </summary>
    private void SubscribedToOrderUpdate_ConnectionRestored(TimeSpan obj)
    {
        RestoredOrderConnection?.Invoke(obj);
    }

    private void SubscribedToOrderUpdate_ConnectionLost()
    {
        LostOrderConnection?.Invoke(true);
    }

    private void SubscribedToPositionUpdate_ConnectionRestored(TimeSpan obj)
    {
        RestoredPositionConnection?.Invoke(obj);
    }

    private void SubscribedToPositionUpdate_ConnectionLost()
    {
        LostPositionConnection?.Invoke(true);
    }

    public async Task SubscribeToUserOrdersAsync(Action<BitmexOrderStream> handleOrderStream,
        CancellationToken token = default)
    {
        _subscribedToOrderUpdate = await _socketClient.Streams.SubscribeToUserOrderUpdatesAsync(orderStream =>
        {
            EnsureTickers();
            foreach (var tmpOrderStream in orderStream.Data.Orders)
            {
                // Quantity and filled quantity use the same divisor. Example: quantity 300 and
                // cumulative 100 with coefficient 100 report 3.0 and 1.0.
                var coefficient = _restPublicService.GetCoefficient(tmpOrderStream.Symbol);
                
                handleOrderStream?.Invoke(new BitmexOrderStream
                {
                    Symbol = tmpOrderStream.Symbol.Replace("_", string.Empty), ClientOrderId = tmpOrderStream.ClientOrderId,
                    OrderId = tmpOrderStream.OrderId, Price = Convert.ToDouble(tmpOrderStream.Price), 
                    Quantity = coefficient != decimal.Zero ? Convert.ToDouble(tmpOrderStream.Quantity / coefficient) : Convert.ToDouble(tmpOrderStream.Quantity),
                    QuantityFilled = coefficient != decimal.Zero ?Convert.ToDouble(tmpOrderStream.CumulativeQuantity / coefficient) : Convert.ToDouble(tmpOrderStream.CumulativeQuantity),
                    Side = tmpOrderStream.Side, Status = tmpOrderStream.OrderStatus, UpdateTime = tmpOrderStream.TransactTime
                });
            }
        }, token);
        
        if (_subscribedToOrderUpdate.Success)
        {
            _subscribedToOrderUpdate.Data.ConnectionLost += SubscribedToOrderUpdate_ConnectionLost;
            _subscribedToOrderUpdate.Data.ConnectionRestored += SubscribedToOrderUpdate_ConnectionRestored;
        }
    }

    public async Task SubscribeToUserTradesAsync(Action<BitmexUserTrade> handleTradesStream,
        CancellationToken token = default)
    {
        _subscribedToTradeUpdate = await _socketClient.Streams.SubscribeToUserTradeUpdatesAsync(tradeStream =>
        {
            EnsureTickers();
            foreach (var tmpUserTradeInfo in tradeStream.Data.Trades)
            {
                // Trade entries whose LastQty is zero are dropped and never reach the callback.
                if (tmpUserTradeInfo.LastQty != decimal.Zero)
                {
                    var coefficient = _restPublicService.GetCoefficient(tmpUserTradeInfo.Symbol);

                    // Any side other than Buy is reported as Sell.
                    handleTradesStream?.Invoke(new BitmexUserTrade
                    {
                        Symbol = tmpUserTradeInfo.Symbol.Replace("_", string.Empty),
                        OrderId = tmpUserTradeInfo.OrderId, 
                        TradeId = tmpUserTradeInfo.TradeId,
                        Price = Convert.ToDouble(tmpUserTradeInfo.Price), 
                        Quantity = coefficient != decimal.Zero ? Convert.ToDouble(tmpUserTradeInfo.LastQty / coefficient) : Convert.ToDouble(tmpUserTradeInfo.LastQty),
                        Side = tmpUserTradeInfo.Side == BitmexSide.Buy ? BitmexDirection.Buy : BitmexDirection.Sell,
                        Timestamp = tmpUserTradeInfo.TransactTime
                    });
                }
            }
        }, token);
        
        if (_subscribedToTradeUpdate.Success)
        {
            _subscribedToTradeUpdate.Data.ConnectionLost += SubscribedToTradeUpdate_ConnectionLost;
            _subscribedToTradeUpdate.Data.ConnectionRestored += SubscribedToTradeUpdate_ConnectionRestored;
        }
    }

    private void SubscribedToTradeUpdate_ConnectionRestored(TimeSpan obj)
    {
        RestoredTradeConnection?.Invoke(obj);
    }

    private void SubscribedToTradeUpdate_ConnectionLost()
    {
        LostTradeConnection?.Invoke(true);
    }

    public async Task SubscribeToWalletAsync(Action<BitmexBalanceStream> handleWalletStream,
        CancellationToken token = default)
    {
        _subscribedToWalletUpdate = await _socketClient.Streams.SubscribeToUserWalletUpdatesAsync(walletStream =>
        {
            EnsureTickers();
            foreach (var tmpWalletInfo in walletStream.Data.Balances)
            {
                // The lookup uses the upper-cased currency code as the key of the base-asset table,
                // as the REST balances do; a currency with no coefficient is left unscaled.
                var coefficient = _restPublicService.GetCoefficientBalance(tmpWalletInfo.Currency.ToUpper());

                // These checks compare the currency in its original case. "USDt" gets a fixed
                // divisor of 1000000, so 2500000 reports 2.5. "Gwei" is renamed to ETH and looked
                // up again under ETH, replacing the first lookup's result.
                if (tmpWalletInfo.Currency == "USDt")
                {
                    coefficient = 1000000;
                }
                else if (tmpWalletInfo.Currency == "Gwei")
                {
                    // Changes the library's balance object in place, so the reported Asset becomes
                    // "ETH".
                    tmpWalletInfo.Currency = "ETH";
                    coefficient = _restPublicService.GetCoefficientBalance(tmpWalletInfo.Currency);
                }

                // The asset is upper-cased to match the base-asset keys used for the lookup.
                handleWalletStream?.Invoke(new BitmexBalanceStream
                {
                    Asset = tmpWalletInfo.Currency.ToUpper(),
                    AvailableBalance = coefficient != decimal.Zero ? Convert.ToDouble(tmpWalletInfo.AvailableMargin / coefficient) : Convert.ToDouble(tmpWalletInfo.AvailableMargin),
                    AllBalance = coefficient != decimal.Zero ? Convert.ToDouble(tmpWalletInfo.WalletBalance / coefficient) : Convert.ToDouble(tmpWalletInfo.WalletBalance)
                });
            }
        }, token);
        
        if (_subscribedToWalletUpdate.Success)
        {
            _subscribedToWalletUpdate.Data.ConnectionLost += SubscribedToWalletUpdate_ConnectionLost;
            _subscribedToWalletUpdate.Data.ConnectionRestored += SubscribedToWalletUpdate_ConnectionRestored;
        }
    }

    private void SubscribedToWalletUpdate_ConnectionRestored(TimeSpan obj)
    {
        RestoredWalletConnection?.Invoke(obj);
    }

    private void SubscribedToWalletUpdate_ConnectionLost()
    {
        LostWalletConnection?.Invoke(true);
    }

    public async Task UnsubscribeAllAsync()
    {
        // Closes all subscriptions opened through this socket client.
        await _socketClient.UnsubscribeAllAsync();
    }

    /// <summary>
    /// Leaves a load that is still running or that succeeded untouched. Result is read only after
    /// RanToCompletion, so this check never blocks the socket callback.
    /// </summary>
    private void EnsureTickers()
    {
        // A load that threw or came back failed is started again on the next message.
        if (_tickersTask != null && (_tickersTask.IsFaulted || _tickersTask.Status == TaskStatus.RanToCompletion && !_tickersTask.Result.IsSuccess))
        {
            // Reading Exception marks the faulted task's exception as observed before the task is
            // discarded.
            _ = _tickersTask.Exception;
            _tickersTask = _restPublicService.GetTickersAsync();
        }
    }

    #endregion
}
