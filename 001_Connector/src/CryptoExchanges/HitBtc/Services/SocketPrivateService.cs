/*
 * Streams a HitBtc account's private order, trade, balance and position updates over an
 * authenticated socket and hands each message to caller callbacks as the connector's own models.
 * One HitBtcSocketClient, built from the key and secret in HitBtcSetting with auto-reconnect on,
 * serves both spot and futures. Each subscribe method first subscribes to orders, stores that
 * result in _subscribedToUserOrders and hooks the connection events to it. It then subscribes to
 * balances and, for futures, to positions. Every callback is invoked with a null check, so callers
 * may pass null for any of them.
 */
using Connector.CryptoExchanges.HitBtc.Enums;
using Connector.CryptoExchanges.HitBtc.Interfaces;
using Connector.CryptoExchanges.HitBtc.Models;
using CryptoExchange.Net.Authentication;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using HitBtc.Net.Clients;
using HitBtc.Net.Enums;
using HitBtc.Net.Objects;

namespace Connector.CryptoExchanges.HitBtc.Services;

/// <summary>
/// Represents socket client for the account's private streams.
/// </summary>
public class SocketPrivateService : ISocketPrivateService
{
    private readonly HitBtcSocketClient _socketClient;
    /// <summary>
    /// Holds the latest order subscription; HookConnectionEvents reads it, so it must be assigned
    /// before that call.
    /// </summary>
    private CallResult<UpdateSubscription> _subscribedToUserOrders;

    public HitBtcSetting HitBtcSetting { get; set; }

    /// <summary>
    /// Raised with true when the order subscription's connection drops; the restored event passes
    /// on the TimeSpan the subscription reports.
    /// </summary>
    public event Action<bool> LostUserAccountConnection;
    public event Action<TimeSpan> RestoredUserAccountConnection;

    public SocketPrivateService(HitBtcSetting hitBtcSetting)
    {
        HitBtcSetting = hitBtcSetting;
        // AutoReconnect is on, so the client reconnects dropped sockets itself and
        // ConnectionRestored can follow ConnectionLost.
        _socketClient = new HitBtcSocketClient(new HitBtcSocketClientOptions
        {
            ApiCredentials = new ApiCredentials(HitBtcSetting.Key, HitBtcSetting.SecretKey),
            AutoReconnect = true
        });
    }

    /// <summary>
    /// A missing trade price or trade quantity becomes 0 through GetValueOrDefault, and TradeId
    /// stays null when absent. IsMaker is true only when TradeTaker is explicitly false; a null
    /// TradeTaker counts as not maker.
    /// </summary>
    private static HitBtcOrderStream ToOrderStream(HitBtcOrderReport o) => new()
    {
        Symbol = o.Symbol,
        OrderId = o.Id.ToString(),
        ClientOrderId = o.ClientOrderId,
        Price = Convert.ToDouble(o.Price),
        TradePrice = Convert.ToDouble(o.TradePrice.GetValueOrDefault()),
        TradeQuantity = Convert.ToDouble(o.TradeQuantity.GetValueOrDefault()),
        Quantity = Convert.ToDouble(o.Quantity),
        QuantityFilled = Convert.ToDouble(o.QuantityCumulative),
        TradeId = o.TradeId?.ToString(),
        Side = o.Side,
        Status = o.Status,
        UpdateTime = o.UpdatedAt,
        IsMaker = o.TradeTaker == false
    };

    /// <summary>
    /// Emits one HitBtcBalanceStream per currency in the batch; AllBalance is available plus
    /// reserved, so 1.5 available and 0.5 reserved give AllBalance 2.0 and AvailableBalance 1.5.
    /// </summary>
    private static void HandleBalances(IEnumerable<HitBtcBalance> balances, Action<HitBtcBalanceStream> handleBalance)
    {
        foreach (var b in balances)
        {
            handleBalance?.Invoke(new HitBtcBalanceStream
            {
                Asset = b.Currency,
                AllBalance = Convert.ToDouble(b.Available + b.Reserved),
                AvailableBalance = Convert.ToDouble(b.Available)
            });
        }
    }

    /// <summary>
    /// Connection events are hooked on the order stream only.
    /// </summary>
    private void HookConnectionEvents()
    {
        // When the subscription failed, nothing is hooked and Data is never touched.
        if (_subscribedToUserOrders.Success)
        {
            _subscribedToUserOrders.Data.ConnectionLost += () => LostUserAccountConnection?.Invoke(true);
            _subscribedToUserOrders.Data.ConnectionRestored += obj => RestoredUserAccountConnection?.Invoke(obj);
        }
    }

    public async Task SubscribeToSpotUserDataUpdatesAsync(Action<HitBtcOrderStream> handleClosedOrderStream,
        Action<HitBtcOrderStream> handleOpenOrderStream,
        Action<HitBtcUserTrade> handleUserTradesStream,
        Action<HitBtcBalanceStream> handleBalance,
        CancellationToken token = default)
    {
        _subscribedToUserOrders = await _socketClient.SpotStreams.SubscribeToOrderUpdatesAsync(update =>
        {
            var o = update.Data;
            // A report sent for a fill also gives the user trade.
            if (o.TradeId != null)
            {
                // For the same report, the trade callback runs before the order callback.
                handleUserTradesStream?.Invoke(new HitBtcUserTrade
                {
                    Symbol = o.Symbol,
                    OrderId = o.Id.ToString(),
                    TradeId = o.TradeId.ToString(),
                    Price = Convert.ToDouble(o.TradePrice.GetValueOrDefault()),
                    Quantity = Convert.ToDouble(o.TradeQuantity.GetValueOrDefault()),
                    Side = o.Side == HitBtcSide.Buy ? HitBtcDirection.Buy : HitBtcDirection.Sell,
                    Timestamp = o.UpdatedAt,
                    IsMaker = o.TradeTaker == false
                });
            }

            // New and PartiallyFilled count as open; every other status goes to the closed
            // handler.
            if (o.Status == HitBtcOrderStatus.New || o.Status == HitBtcOrderStatus.PartiallyFilled)
                handleOpenOrderStream?.Invoke(ToOrderStream(o));
            else
                handleClosedOrderStream?.Invoke(ToOrderStream(o));
        }, token);
        // Must come after the await so that _subscribedToUserOrders holds the order subscription
        // just made.
        HookConnectionEvents();

        // The balance subscription's result is not stored, so the lost and restored events reflect
        // only the order stream.
        await _socketClient.SpotStreams.SubscribeToBalanceUpdatesAsync(update => HandleBalances(update.Data, handleBalance), token);
    }

    public async Task SubscribeToFutureUserDataUpdatesAsync(Action<HitBtcOrderStream> handleOrderStream,
        Action<HitBtcBalanceStream> handleBalance,
        Action<HitBtcPositionStream> handlePosition,
        CancellationToken token = default)
    {
        // Futures order reports are not split by status; each one goes to the single order
        // handler.
        _subscribedToUserOrders = await _socketClient.FuturesStreams.SubscribeToOrderUpdatesAsync(update => handleOrderStream?.Invoke(ToOrderStream(update.Data)), token);
        HookConnectionEvents();

        await _socketClient.FuturesStreams.SubscribeToBalanceUpdatesAsync(update => HandleBalances(update.Data, handleBalance), token);

        // Each position in a batch produces its own stream carrying only its symbol and quantity.
        await _socketClient.FuturesStreams.SubscribeToPositionUpdatesAsync(update =>
        {
            foreach (var p in update.Data)
                handlePosition?.Invoke(new HitBtcPositionStream { Symbol = p.Symbol, Quantity = Convert.ToDouble(p.Quantity) });
        }, token);
    }
}
