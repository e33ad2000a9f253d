/*
 * Connects a socket service to a trading terminal. It subscribes to public market data for each
 * instrument and to private user data, and turns each incoming message into terminal table rows.
 * Those rows go onto the terminal's queues or into its add methods. The constructor hooks the
 * service's connection events: they post messages to the message queue and set the lost and
 * restored flags, and a lost trade or user-account connection also marks the terminal
 * disconnected. The service's SubscribeToPublicEvents or SubscribeToPrivateEvents is called only
 * after all the stream subscriptions of that kind have been awaited. Every timestamp from the
 * service is moved forward by three hours before it is stored.
 */
#nullable enable

namespace Connector.Drateza;

using Adapter;

using Connector.Drateza.Enums;
using Connector.Drateza.Interfaces;
using Connector.Drateza.Models;

using global::Drateza.Net;
using global::Invia.Net.Enums;
using global::Drateza.Net.Objects.Models.Rest;

using BelbeNor;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

public class InviaSocketAlgo
{
    /// <summary>
    /// Source of every subscription and connection event, and of the GetToken and GetAccount values
    /// written into each row.
    /// </summary>
    private readonly ISocketService _socketService;
    private readonly AbstractTerminal _abstractTerminal;
    /// <summary>
    /// Receives the status texts, connection texts and non-empty subscription result messages.
    /// </summary>
    private readonly QueueMessage _queueMessage;

    private Queue<InviaStatusModel> _queueStatuses;

    /// <summary>
    /// Decides whether order book streams are added or removed. SubscribeToPublicAsync and
    /// UnsubscribeFromPublicAsync overwrite it, so the constructor value only holds until the first
    /// of those calls.
    /// </summary>
    private bool _isOrderBookConnect;

    /// <summary>
    /// Set to the lost trade event's argument and never cleared in this class, so whoever reads
    /// these four flags has to reset them.
    /// </summary>
    public bool LostConnectionPublic { get; set; }
    public bool ReconnectEndPublic { get; set; }
    /// <summary>
    /// Set to true by the user-account handlers; ReconnectEnd is set on restore, but LostConnection
    /// is not reset then.
    /// </summary>
    public bool LostConnection { get; set; }
    public bool ReconnectEnd { get; set; }

    /// <summary>
    /// The handlers are attached here and never detached in this class, so connection events are
    /// handled from construction on.
    /// </summary>
    public InviaSocketAlgo(ISocketService socketService, AbstractTerminal abstractTerminal, QueueMessage queueMessage, bool isOrderBookConnect = false)
    {
        _socketService = socketService;
        _abstractTerminal = abstractTerminal;
        _queueMessage = queueMessage;
        _isOrderBookConnect = isOrderBookConnect;
        _queueStatuses = new Queue<InviaStatusModel>();

        _socketService.LostTradeConnection += LostPublicConnection;
        _socketService.RestoredTradeConnection += RestoredPublicConnection;

        _socketService.LostUserAccountConnection += LostUserAccountConnection;
        _socketService.RestoredUserAccountConnection += RestoredUserAccountConnection;

        _socketService.ActivityPaused += ActivityPaused;
        _socketService.ActivityUnPaused += ActivityUnPaused;

        _socketService.LostInstrumentConnection += LostInstrumentConnection;
        _socketService.RestoredInstrumentConnection += RestoredInstrumentConnection;
    }

    private void RestoredInstrumentConnection(TimeSpan obj)
    {
        // The TimeSpan passed with the restored event is appended to the text as it is.
        _queueMessage.PostMessage($"Drateza: RestoredInstrumentConnection {obj}");
    }

    private void LostInstrumentConnection(bool obj)
    {
        // Losing the instrument stream only posts a message; unlike the trade and user-account
        // cases, it leaves IsConnect and the flags alone.
        _queueMessage.PostMessage($"Drateza: LostInstrumentConnection");
    }

    private void RestoredUserAccountConnection(TimeSpan obj)
    {
        _queueMessage.PostMessage($"Drateza: {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorConnectionRestoredUserOrdersKey)} {obj}");
        ReconnectEnd = true;
    }

    private void LostUserAccountConnection(bool obj)
    {
        // Losing user-order data marks the whole terminal disconnected and raises its connection
        // result event, so listeners see the change.
        _queueMessage.PostMessage($"Drateza: {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorConnectionLostUserOrdersKey)}");
        LostConnection = true;

        _abstractTerminal.IsConnect = false;
        _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
    }

    private void RestoredPublicConnection(TimeSpan obj)
    {
        _queueMessage.PostMessage($"Drateza: {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorConnectionRestoredTickerKey)} {obj}");
        ReconnectEndPublic = true;
    }

    private void LostPublicConnection(bool obj)
    {
        _queueMessage.PostMessage($"Drateza: {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorConnectionLostTickerKey)}");
        // Takes the event's argument rather than true, so a false argument clears the flag.
        LostConnectionPublic = obj;

        _abstractTerminal.IsConnect = false;
        _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
    }

    private void ActivityUnPaused(bool obj)
    {
        _queueMessage.PostMessage($"Drateza: ActivityUnPaused");
    }

    private void ActivityPaused(bool obj)
    {
        _queueMessage.PostMessage($"Drateza: ActivityPaused");
    }

    #region --Public Events--
    /// <summary>
    /// For each instrument, the trade, quote and instrument-update streams are awaited in turn,
    /// with "ITS" as the exchange and ClassCode as the group. The order book stream is added only
    /// when the flag is set. With an empty list no stream is added, but SubscribeToPublicEvents is
    /// still called once.
    /// </summary>
    public async Task SubscribeToPublicAsync(List<AvalibleInstrumentsModel> avalibleInstruments, bool isOrderBookConnect = false)
    {
        _isOrderBookConnect = isOrderBookConnect;
        foreach (var symbol in avalibleInstruments)
        {
            await SubscribeToTradeAsync(symbol.ShortName, "ITS", symbol.ClassCode);
            await SubscribeToQuoteAsync(symbol.ShortName, "ITS", symbol.ClassCode);
            await SubscribeToInstrumentsUpdatesAsync(symbol.ShortName, "ITS", symbol.ClassCode);

            if (_isOrderBookConnect)
                await SubscribeToOrderBookAsync(symbol.ShortName, "ITS");
        }

        _socketService.SubscribeToPublicEvents();
    }

    /// <summary>
    /// Streams are removed by ShortName alone. The flag passed here should match the one given on
    /// subscribe: otherwise order book streams are left in place, or removals are asked for ones
    /// never made.
    /// </summary>
    public async Task UnsubscribeFromPublicAsync(List<AvalibleInstrumentsModel> avalibleInstruments, bool isOrderBookConnect = false)
    {
        _isOrderBookConnect = isOrderBookConnect;

        foreach (var symbol in avalibleInstruments)
        {
            await _socketService.UnsubscribeFromTradeAsync(symbol.ShortName);
            await _socketService.UnsubscribeFromQuotesAsync(symbol.ShortName);
            await _socketService.UnsubscribeFromInstrumentAsync(symbol.ShortName);

            if (_isOrderBookConnect)
                await _socketService.UnsubscribeFromOrderBookAsync(symbol.ShortName);
        }
    }
    #endregion

    #region --Private Events--
    /// <summary>
    /// Subscribes to orders, trades, balance and positions in that order, then enables private
    /// events once all four are awaited.
    /// </summary>
    public async Task SubscribeToUserDataAsync(CancellationToken token = default)
    {
        await SubscribeToUserOrdersAsync(token);
        await SubscribeToUserTradesAsync(token);
        await SubscribeToUserBalanceAsync(token);
        await SubscribeToUserPositionAsync(token);

        _socketService.SubscribeToPrivateEvents();
    }

    /// <summary>
    /// Maps order updates to order rows. New becomes Active, Filled becomes Performed, Cancelled
    /// becomes Cancel, and PartiallyFilled becomes Active. Any other status is dropped without a
    /// row. The result callback is empty, so results of this subscription are not posted.
    /// </summary>
    private async Task SubscribeToUserOrdersAsync(CancellationToken token = default)
    {
        await _socketService.SubscribeToUserOrdersAsync(InviaExchange.Default, false, ((userOrder) =>
        {
            // A new order has nothing filled yet, so QuantityRemaining takes the full Quantity: an
            // order for 10 is queued with 10 remaining.
            if (userOrder.Status == InviaOrderStatus.New)
            {
                _abstractTerminal.QueueOrders.Enqueue(new BelbeNor.Table.TableClass.Orders()
                {
                    Status = EnumOrderStatus.Active,
                    Account = _socketService.GetToken(),
                    ClientCode = _socketService.GetAccount(),
                    QuantityRemaining = userOrder.Quantity,
                    Price = userOrder.Price,
                    UserId = userOrder.ClientOrderId ?? string.Empty,
                    OrderId = userOrder.OrderId,
                    Time = userOrder.CreatedTime.AddHours(3),
                    Symbol = userOrder.Symbol,
                    ClassCode = userOrder.Board,
                    Quantity = userOrder.Quantity,
                    Operation = userOrder.Side == InviaSide.Buy ? EnumOperation.Buy : EnumOperation.Sell
                });
                return;
            }

            // Both final states take the service's own remaining quantity, so a fully filled order
            // for 10 is stored with whatever remainder the message carries, normally 0.
            if (userOrder.Status is InviaOrderStatus.Filled or InviaOrderStatus.Cancelled)
            {
                _abstractTerminal.QueueOrders.Enqueue(new BelbeNor.Table.TableClass.Orders
                {
                    Status = userOrder.Status == InviaOrderStatus.Filled ? EnumOrderStatus.Performed : EnumOrderStatus.Cancel,
                    Account = _socketService.GetToken(),
                    ClientCode = _socketService.GetAccount(),
                    UserId = userOrder.ClientOrderId ?? string.Empty,
                    Symbol = userOrder.Symbol,
                    ClassCode = userOrder.Board,
                    Time = userOrder.CreatedTime.AddHours(3),
                    OrderId = userOrder.OrderId,
                    QuantityRemaining = userOrder.QuantityRemaining,
                    Price = userOrder.Price,
                    Quantity = userOrder.Quantity,
                    Operation = userOrder.Side == InviaSide.Buy ? EnumOperation.Buy : EnumOperation.Sell
                });
                return;
            }

            // A partially filled order is still live: it is passed on as Active with what is left
            // to fill. The null ClientOrderId is not replaced here, unlike the branches above.
            if (userOrder.Status == InviaOrderStatus.PartiallyFilled)
            {
                _abstractTerminal.QueueOrders.Enqueue(new BelbeNor.Table.TableClass.Orders
                {
                    Status = EnumOrderStatus.Active,
                    Account = _socketService.GetToken(),
                    ClientCode = _socketService.GetAccount(),
                    Quantity = userOrder.Quantity,
                    UserId = userOrder.ClientOrderId,
                    QuantityRemaining = userOrder.QuantityRemaining,
                    OrderId = userOrder.OrderId,
                    Operation = userOrder.Side == InviaSide.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                    Price = userOrder.Price,
                    Time = userOrder.CreatedTime.AddHours(3),
                    Symbol = userOrder.Symbol,
                    ClassCode = userOrder.Board,
                });
            }

        }), ((result) =>
        {
        }), token);
    }

    /// <summary>
    /// Each user trade becomes one deal row. Volume is quantity times price, so 5 at 100.5 gives
    /// 502.5.
    /// </summary>
    private async Task SubscribeToUserTradesAsync(CancellationToken token = default)
    {
        await _socketService.SubscribeToUserTradesAsync(InviaExchange.Default, false, ((userTrade) =>
        {
            _abstractTerminal.QueueDeals.Enqueue(new BelbeNor.Table.TableClass.Deal()
            {
                Account = _socketService.GetToken(),
                ClientCode = _socketService.GetAccount(),
                Quantity = userTrade.Quantity,
                Volume = userTrade.Quantity * userTrade.Price,
                OrderId = userTrade.OrderId,
                TradeId = userTrade.TradeId,
                Price = userTrade.Price,
                DateTrade = userTrade.Timestamp.AddHours(3),
                ClassCode = userTrade.Board,
                Symbol = userTrade.Symbol,
                Operation = userTrade.Side == InviaDirection.Buy ? EnumOperation.Buy : EnumOperation.Sell,
            });
        }), ((result) =>
        {
        }), token);
    }

    /// <summary>
    /// A balance message yields one money limit per currency, each tagged with the name of the
    /// default exchange; an empty currency list adds nothing.
    /// </summary>
    private async Task SubscribeToUserBalanceAsync(CancellationToken token = default)
    {
        await _socketService.SubscribeToBalanceAsync(InviaExchange.Default, false, ((balance) =>
        {
            foreach (var b in balance.Currencies)
                _abstractTerminal.AddMoneyLimit(new BelbeNor.Table.TableClass.MoneyLimit
                {
                    Account = _socketService.GetToken(),
                    ClientCode = _socketService.GetAccount(),
                    Currency = b.Asset,
                    FreeMoney = b.Available,
                    Exchange = InviaExchange.Default.ToString()
                });
        }), ((result) =>
        {
        }), token);
    }

    /// <summary>
    /// Each position becomes a position row whose ClassCode is the default exchange name and whose
    /// symbol is also used as its display name.
    /// </summary>
    private async Task SubscribeToUserPositionAsync(CancellationToken token = default)
    {
        await _socketService.SubscribeToPositionsAsync(InviaExchange.Default, false, ((position) =>
        {
            _abstractTerminal.AddPosition(new BelbeNor.Table.TableClass.PositionSymbol
            {
                Account = _socketService.GetToken(),
                ClientCode = _socketService.GetAccount(),
                ClassCode = InviaExchange.Default.ToString(),
                Symbol = position.Symbol,
                NameSymbol = position.Symbol,
                Balance = position.Quantity
            });

            // A position whose symbol is exactly "USD" is also recorded as a money limit with its
            // quantity as free money, so that currency can reach the terminal through both the
            // balance and the position streams.
            if (position.Symbol == "USD")
                _abstractTerminal.AddMoneyLimit(new BelbeNor.Table.TableClass.MoneyLimit
                {
                    Account = _socketService.GetToken(),
                    ClientCode = _socketService.GetAccount(),
                    Currency = position.Symbol,
                    FreeMoney = position.Quantity,
                    Exchange = InviaExchange.Default.ToString()
                });
        }), ((result) =>
        {
        }), token);
    }

    /// <summary>
    /// Each instrument update queues a securities row and posts a status message. IsTrade and both
    /// status texts depend only on whether TradingStatus is Enabled; any other value gives the
    /// not-trading and closed texts.
    /// </summary>
    public async Task SubscribeToInstrumentsUpdatesAsync(string symbol, string exchange, string instrumentGroup, CancellationToken token = default)
    {
        await _socketService.SubscribeToInstrumentsUpdatesAsync(symbol, exchange, instrumentGroup, ((trade) =>
        {
            _abstractTerminal.QueueSecurities.Enqueue(new BelbeNor.Table.TableClass.Securities
            {
                Symbol = trade.Symbol,
                ClassCode = trade.Board,
                MinPrice = trade.MinPrice,
                MaxPrice = trade.MaxPrice,
                GoBuy = trade.MarginBuy,
                GoSell = trade.MarginSell,
                IsTrade = trade.TradingStatus == InviaTradingStatus.Enabled,
                TradingStatus = trade.TradingStatus == InviaTradingStatus.Enabled ? PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.TradingStatusKey) : PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.NotTradingStatusKey),
                Status = trade.TradingStatus == InviaTradingStatus.Enabled ? PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.OpenStatusKey) : PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.CloseStatusKey),
            });

            _queueMessage.PostMessage($"Drateza (Status): [{trade.Symbol}] - {trade.TradingStatus}");
        }), ((result) =>
        {
            if (!string.IsNullOrEmpty(result.Message))
                _queueMessage.PostMessage(result.Message);
        }), token);
    }

    /// <summary>
    /// Each public trade produces two rows: a tick, and a securities update carrying the trade
    /// price as both last and close price. Volume is amount times price, so 3 at 250 gives 750.
    /// TradeNum is set to -1 on every tick.
    /// </summary>
    public async Task SubscribeToTradeAsync(string symbol, string exchange, string instrumentGroup, CancellationToken token = default)
    {
        await _socketService.SubscribeToTradeAsync(symbol, exchange, instrumentGroup, ((trade) =>
        {
            _abstractTerminal.QueueTicks.Enqueue(new BelbeNor.Table.TableClass.Tick
            {
                Volume = trade.Amount * trade.Price,
                Qty = trade.Amount,
                TradeDateTime = trade.TradeTime.AddHours(3),
                Price =  trade.Price,
                IsBuy = trade.Side == InviaDirection.Buy,
                Symbol = trade.Symbol,
                TradeNum = -1,
                ClassCode = trade.Board,
            });

            _abstractTerminal.QueueSecurities.Enqueue(new BelbeNor.Table.TableClass.Securities
            {
                Symbol = trade.Symbol,
                ClassCode = trade.Board,
                ClosePrice = trade.Price,
                LastPrice = trade.Price,
                TimeLastChange = trade.TradeTime.AddHours(3),
            });
        }), ((result) =>
        {
            if (!string.IsNullOrEmpty(result.Message))
                _queueMessage.PostMessage(result.Message);
        }), token);
    }

    /// <summary>
    /// Quote rows carry Symbol but no ClassCode, unlike trade and instrument rows, and fill the
    /// last price, best bid and best ask.
    /// </summary>
    public async Task SubscribeToQuoteAsync(string symbol, string exchange, string instrumentGroup, CancellationToken token = default)
    {
        await _socketService.SubscribeToQuoteAsync(symbol, exchange, instrumentGroup, ((quote) =>
        {
            _abstractTerminal.QueueSecurities.Enqueue(new BelbeNor.Table.TableClass.Securities
            {
                Symbol = quote.Symbol,
                LastPrice = quote.LastPrice,
                Bid = quote.BestBid,
                Offer = quote.BestAsk,
                TimeLastChange = quote.Time.AddHours(3),
            });
        }), ((result) =>
        {
            if (!string.IsNullOrEmpty(result.Message))
                _queueMessage.PostMessage(result.Message);
        }), token);
    }

    /// <summary>
    /// Builds a full glass from each message, with bids in QuotationsBuy and asks in QuotationsSell
    /// in the order received. The cast requires the terminal to be an InviaConnector; any other
    /// terminal type throws InvalidCastException when a book arrives.
    /// </summary>
    public async Task SubscribeToOrderBookAsync(string symbol, string exchange, CancellationToken token = default)
    {
        await _socketService.SubscribeToOrderBookAsync(symbol, exchange, ((orderBook) =>
        {
            // ClassCode is the fixed text "Drateza" rather than the board, and Deep is always 20,
            // however many levels the message carries.
            var glass = new BelbeNor.Table.Glass
            {
                ClassCode = "Drateza",
                Symbol = orderBook.Symbol,
                Deep = 20
            };

            glass.QuotationsBuy.AddRange(orderBook.Bids.Select(x => new BelbeNor.Table.GlassQuotation()
            {
                Price = x.Price,
                Qty = x.Quantity,
            }));

            glass.QuotationsSell.AddRange(orderBook.Asks.Select(x => new BelbeNor.Table.GlassQuotation()
            {
                Price = x.Price,
                Qty = x.Quantity,
            }));

            ((InviaConnector)_abstractTerminal).UpdateGlass(glass);
        }), ((result) =>
        {
            if (!string.IsNullOrEmpty(result.Message))
                _queueMessage.PostMessage(result.Message);
        }), token);
    }
    #endregion
}
