/*
 * Connects a Phemex websocket service to the terminal. It subscribes to public market data
 * (trades, order books, funding) or private account data (orders, fills, balances, positions).
 * Each callback becomes a terminal row that is put on a terminal queue or passed to AddMoneyLimit,
 * AddPosition or UpdateGlass. An instance wraps either the public or the private service, so the
 * constructor used decides which methods can run; the other service field stays null. Order books
 * are kept per symbol in two sorted dictionaries: the first message for a symbol seeds the book,
 * later messages patch it, and each patch sends a full snapshot to the connector. Loss and restore
 * events from the wrapped service post journal messages and set public flags, and a loss also
 * marks the terminal disconnected and raises its connection result event.
 */
using Adapter;
using Connector.CryptoExchanges.Phemex.Enums;
using Connector.CryptoExchanges.Phemex.Interfaces;
using Connector.CryptoExchanges.Phemex.Models;
using Connector.Logger;
using Connector.Logger.Models;
using Newtonsoft.Json.Linq;
using Phemes.Net.Enums;
using BelbeNor;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Connector.CryptoExchanges.Phemex;

/// <summary>
/// Класс для работы с веббсокетом
/// </summary>
public class PhemexSocket
{
    /// <summary>
    /// Интерфейс для работы с публичной информацией веббсокета
    /// </summary>
    private readonly ISocketPublicService _socketPublicService;

    /// <summary>
    /// Интерфейс для работы с приватной информацией веббсокет
    /// </summary>
    private readonly ISocketPrivateService _socketPrivateService;

    /// <summary>
    /// Терминал
    /// </summary>
    private readonly AbstractTerminal _abstractTerminal;

    /// <summary>
    /// Переменная для вывода информации в журнал
    /// </summary>
    private readonly QueueMessage _queueMessage;

    /// <summary>
    /// флаг получения стакана 
    /// </summary>
    private bool _isOrderBookConnect;

    /// <summary>
    /// Флаг потери соединения
    /// </summary>
    public bool LostConnectionPublic { get; set; }

    /// <summary>
    /// Флаг восстановления соединения
    /// </summary>
    public bool ReconnectEndPublic { get; set; }

    /// <summary>
    /// Флаг потери соединения
    /// </summary>
    public bool LostConnection { get; set; }

    /// <summary>
    /// Флаг восстановления соединения
    /// </summary>
    public bool ReconnectEnd { get; set; }

    /// <summary>
    /// Флаг для отправки подписки по фьючерсам
    /// </summary>
    public bool IsSubscribeToFunding { get; set; } = false;

    /// <summary>
    /// словарь стаканов по спот бумагам
    /// </summary>
    private SortedDictionary<string, PhemexOrderBookUpdate> _dictionarySpotSymbols { get; set; }

    /// <summary>
    /// словарь стаканов по фьючерсам
    /// </summary>
    private SortedDictionary<string, PhemexOrderBookUpdate> _dictionaryFutureSymbols { get; set; }

    /// <summary>
    /// Рынок спот
    /// </summary>
    private readonly string _spot = "Phemex (Spot)";

    /// <summary>
    /// Рынок фьючерсы
    /// </summary>
    private readonly string _futures = "Phemex (Futures)";

    /// <summary>
    /// Конструктор
    /// </summary>
    public PhemexSocket(ISocketPublicService socketPublicService, QueueMessage queueMessage,
        AbstractTerminal abstractTerminal, bool isOrderBookConnect = false)
    {
        // Only this constructor sets the public service and creates both order-book dictionaries.
        // The trade, funding, order-book and public subscribe and unsubscribe methods therefore
        // need an instance built here.
        _socketPublicService = socketPublicService;
        _abstractTerminal = abstractTerminal;
        _queueMessage = queueMessage;
        _isOrderBookConnect = isOrderBookConnect;
        // Handlers are attached once per instance. A second instance built over the same service
        // adds a second set of handlers, and both sets will post journal messages and change the
        // terminal state on each event.
        _socketPublicService.LostTradeConnection += LostPublicConnection;
        _socketPublicService.RestoredTradeConnection += RestoredPublicConnection;
        // Both dictionaries are keyed by the symbol carried in the order-book message. Each entry
        // is the working copy of one book, and only the order-book callbacks below write to them.
        _dictionarySpotSymbols = new SortedDictionary<string, PhemexOrderBookUpdate>();
        _dictionaryFutureSymbols = new SortedDictionary<string, PhemexOrderBookUpdate>();
    }

    /// <summary>
    /// Конструктор
    /// </summary>
    public PhemexSocket(ISocketPrivateService socketPrivateService, QueueMessage queueMessage,
        AbstractTerminal abstractTerminal)
    {
        // A private instance leaves _socketPublicService and both order-book dictionaries null. On
        // such an instance the public subscribe, unsubscribe and order-book methods would
        // dereference null, so it is meant for IsPrivate, GetTypeMarket and
        // SubscribeToUserDataAsync.
        _socketPrivateService = socketPrivateService;
        _abstractTerminal = abstractTerminal;
        _queueMessage = queueMessage;
        // Account stream loss and restore are routed to the two handlers below. Unlike the public
        // loss handler, the account loss handler does not write LostConnection.
        _socketPrivateService.LostUserAccountConnection += LostUserAccountConnection;
        _socketPrivateService.RestoredUserAccountConnection += RestoredUserAccountConnection;
    }

    /// <summary>
    /// Восстановлено соединение по подписке на приватные данные
    /// </summary>
    private void RestoredUserAccountConnection(TimeSpan obj)
    {
        // Posts the localized restore text with the TimeSpan from the event appended, then raises
        // ReconnectEnd. IsConnect on the terminal is not set back to true here.
        _queueMessage.PostMessage(
            $"Phemex: {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorConnectionRestoredKey)} {obj}");
        ReconnectEnd = true;
    }

    /// <summary>
    /// Потеря соединения по подписке на приватные данные
    /// </summary>
    private void LostUserAccountConnection(bool obj)
    {
        // The bool from the event is not used. The terminal is marked disconnected and its BaseMon
        // connection event is raised, so listeners on the terminal learn of the loss at once.
        _queueMessage.PostMessage(
            $"Phemex: {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorConnectionLostKey)}");
        _abstractTerminal.IsConnect = false;
        _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
    }

    /// <summary>
    /// Возврат соединения по подписке на публичные данные
    /// </summary>
    private void RestoredPublicConnection(TimeSpan obj)
    {
        // Works like the account restore handler but for the ticker stream: it posts the
        // ticker-specific text plus the TimeSpan and sets ReconnectEndPublic.
        _queueMessage.PostMessage(
            $"Phemex: {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorConnectionRestoredTickerKey)} {obj}");
        ReconnectEndPublic = true;
    }

    /// <summary>
    /// Потеря соединения по подписке на публичные данные
    /// </summary>
    private void LostPublicConnection(bool obj)
    {
        // Unlike the account handler, this one copies the event's bool into LostConnectionPublic
        // before marking the terminal disconnected and raising the connection event.
        _queueMessage.PostMessage(
            $"Phemex: {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorConnectionLostTickerKey)}");
        LostConnectionPublic = obj;
        _abstractTerminal.IsConnect = false;
        _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();

    }

    /// <summary>
    /// Проверка, приватный ли объект подключен
    /// </summary>
    public bool IsPrivate()
    {
        // A null private service means the instance came from the public constructor, which never
        // sets this field.
        return _socketPrivateService != null;
    }

    /// <summary>
    /// Получение рынков, к которым были подключены
    /// </summary>
    public PhemexTypeMarket GetTypeMarket()
    {
        // On a public instance the null-conditional chain yields null and the fallback returns
        // Spot. So a Spot result alone does not show that a private spot connection exists.
        return _socketPrivateService?.PhemexSetting.CommexTypeMarket ?? PhemexTypeMarket.Spot;
    }

    /// <summary>
    /// Подписка на данные в сокете
    /// </summary>
    public async Task SubscribeToPublicAsync(List<AvalibleInstrumentsModel> avalibleInstruments, bool isOrderBookConnect = false)
    {
        // The stored flag is overwritten on every call, so order books are subscribed only when
        // this particular call asks for them, whatever an earlier call passed.
        _isOrderBookConnect = isOrderBookConnect;
        // Spot rows are matched by ClassCode and subscribed by ShortName, while futures rows use
        // Symbol. For example, a list with two spot rows and one futures row yields two spot names
        // and one futures symbol; rows of any other ClassCode are ignored.
        var spotSymbols = avalibleInstruments.Where(x => x.ClassCode == _spot)
            .Select(x => x.ShortName).ToList();
        var futuresSymbols = avalibleInstruments.Where(x => x.ClassCode == _futures)
            .Select(x => x.Symbol).ToList();

        if (spotSymbols.Any())
        {
            // Each spot symbol is awaited in turn: the trade stream first, then its order book if
            // requested. An exception from any await propagates and stops the rest of the list,
            // including the futures part.
            foreach (var symbol in spotSymbols)
            {
                await SubscribeToSpotTradeAsync(symbol);
                if (_isOrderBookConnect) await SubscribeToSpotOrderBookAsync(symbol);
            }
        }
        if (futuresSymbols.Any())
        {
            // Funding is one stream for all futures, so it is subscribed once per instance.
            // IsSubscribeToFunding turns true after that first subscription and skips it on later
            // calls unless something resets the public flag.
            if (!IsSubscribeToFunding) await SubscribeToFutureFundingAsync();
            foreach (var symbol in futuresSymbols)
            {
                await SubscribeToFutureTradeAsync(symbol);
                if (_isOrderBookConnect) await SubscribeToFutureOrderBookAsync(symbol);
            }
        }

        // Runs after all per-symbol subscriptions, even when both symbol lists are empty.
        _socketPublicService.SubscribeToPublicEvents();
    }

    /// <summary>
    /// Отписка от данных в сокете
    /// </summary>
    public async Task UnsubscribeFromPublicAsync(List<AvalibleInstrumentsModel> avalibleInstruments, bool isOrderBookConnect = false)
    {
        // The flag should match the one used when subscribing. With false, order-book streams
        // opened earlier are left running while only the trade streams are closed.
        _isOrderBookConnect = isOrderBookConnect;
        var spotSymbols = avalibleInstruments.Where(x => x.ClassCode == _spot)
            .Select(x => x.ShortName).ToList();
        var futuresSymbols = avalibleInstruments.Where(x => x.ClassCode == _futures)
            .Select(x => x.Symbol).ToList();

        // Unsubscribes are awaited one symbol at a time, and the funding stream is not touched.
        // The cached books in the dictionaries are kept, so after a resubscribe the next message
        // for a symbol is merged into the old book instead of seeding a new one.
        foreach (var symbol in spotSymbols)
        {
            await _socketPublicService.UnsubscribeFromSpotTradeAsync(symbol);
            if (_isOrderBookConnect) await _socketPublicService.UnsubscribeFromSpotOrderBookAsync(symbol);
        }

        foreach (var symbol in futuresSymbols)
        {
            await _socketPublicService.UnsubscribeFromFutureTradeAsync(symbol);
            if (_isOrderBookConnect) await _socketPublicService.UnsubscribeFromFutureOrderBookAsync(symbol);
        }
    }

    /// <summary>
    /// Подписка на стакан по фьючерсам
    /// </summary>
    public async Task SubscribeToFutureOrderBookAsync(string symbol, CancellationToken token = default)
    {
        // The callback keeps the book keyed by orderBook.Symbol from the message rather than by
        // the requested symbol, so all messages for one instrument share one entry.
        await _socketPublicService.SubscribeToFutureOrderBookAsync(symbol, orderBook =>
        {
            // On the first message for a symbol, the book is seeded from its asks and bids and
            // nothing is sent to the connector. A Glass is only built and sent from the second
            // message on.
            if (!_dictionaryFutureSymbols.ContainsKey(orderBook.Symbol))
            {
                _dictionaryFutureSymbols.Add(orderBook.Symbol, new PhemexOrderBookUpdate { Symbol = orderBook.Symbol });
                // Seeding uses Add, so the incoming asks and bids are expected to list each price
                // once. The emptiness check limits seeding to a book with no levels yet.
                if (!_dictionaryFutureSymbols[orderBook.Symbol].DictionaryAskGlass.Any() &&
                    !_dictionaryFutureSymbols[orderBook.Symbol].DictionaryBidGlass.Any())
                {
                    foreach (var pair in orderBook.Asks)
                    {
                        _dictionaryFutureSymbols[orderBook.Symbol].DictionaryAskGlass.Add(pair.Price, pair.Quantity);
                    }

                    foreach (var pair in orderBook.Bids)
                    {
                        _dictionaryFutureSymbols[orderBook.Symbol].DictionaryBidGlass.Add(pair.Price, pair.Quantity);
                    }
                }
            }
            else
            {
                // Later messages are merged as deltas: each price level in the message is
                // inserted, or overwritten with the new quantity if the price is already in the
                // book.
                var currentOrderBook = _dictionaryFutureSymbols[orderBook.Symbol];
                foreach (var pair in orderBook.Asks)
                {
                    if (currentOrderBook.DictionaryAskGlass.ContainsKey(pair.Price))
                    {
                        currentOrderBook.DictionaryAskGlass[pair.Price] = pair.Quantity;
                    }
                    else
                    {
                        currentOrderBook.DictionaryAskGlass.Add(pair.Price, pair.Quantity);
                    }

                    // A zero quantity removes the level after the upsert, so the net effect is
                    // deletion. For example, with ask 101 qty 5 in the book, an update of 101 qty
                    // 0 leaves no 101 level; an update of 102 qty 0 with no 102 level adds it and
                    // removes it again, leaving the book unchanged.
                    if (pair.Quantity.Equals(0))
                    {
                        currentOrderBook.DictionaryAskGlass.Remove(pair.Price);
                    }
                }

                // Bids follow the same upsert-then-remove rule as asks, in their own dictionary,
                // so a zero on one side never touches the other side.
                foreach (var pair in orderBook.Bids)
                {
                    if (currentOrderBook.DictionaryBidGlass.ContainsKey(pair.Price))
                    {
                        currentOrderBook.DictionaryBidGlass[pair.Price] = pair.Quantity;
                    }
                    else
                    {
                        currentOrderBook.DictionaryBidGlass.Add(pair.Price, pair.Quantity);
                    }

                    if (pair.Quantity.Equals(0))
                    {
                        currentOrderBook.DictionaryBidGlass.Remove(pair.Price);
                    }
                }

                // A new Glass is built from the whole working book on every delta, not from the
                // delta alone. The futures symbol is passed exactly as received, whereas the spot
                // handler converts it with CommonFormatSymbol.
                var updateGlass = new Glass { ClassCode = _futures, Symbol = orderBook.Symbol, Deep = 100 };

                // Bids are sorted by price from highest to lowest and flagged as buys. For
                // example, levels 99, 100 and 98 come out as 100, 99, 98, so the best bid is
                // first.
                updateGlass.QuotationsBuy.AddRange(currentOrderBook.DictionaryBidGlass.OrderByDescending((x) => x.Key)
                    .Select((x) => new GlassQuotation { Qty = x.Value, Price = x.Key, IsBuy = true }));

                // Asks are taken in the dictionary's own enumeration order, with IsBuy left at its
                // default.
                updateGlass.QuotationsSell.AddRange(currentOrderBook.DictionaryAskGlass.Select((x) => new GlassQuotation { Qty = x.Value, Price = x.Key }));

                ((PhemexConnector)_abstractTerminal).UpdateGlass(updateGlass);
            }

        }, result =>
        {

            // Only non-empty messages from the subscription result are posted to the journal; a
            // null or empty message is dropped silently.
            if (!string.IsNullOrEmpty(result.Message))
            {
                _queueMessage.PostMessage(result.Message);
            }
        }, token);
    }

    /// <summary>
    /// Подписка на стакан по спот бумагам
    /// </summary>
    public async Task SubscribeToSpotOrderBookAsync(string symbol, CancellationToken token = default)
    {
        // Same bookkeeping as the futures order book, but on the spot dictionary and with the spot
        // market ClassCode.
        await _socketPublicService.SubscribeToSpotOrderBookAsync(symbol, orderBook =>
        {
            if (!_dictionarySpotSymbols.ContainsKey(orderBook.Symbol))
            {
                _dictionarySpotSymbols.Add(orderBook.Symbol, new PhemexOrderBookUpdate() { Symbol = orderBook.Symbol });
                if (!_dictionarySpotSymbols[orderBook.Symbol].DictionaryAskGlass.Any() &&
                    !_dictionarySpotSymbols[orderBook.Symbol].DictionaryBidGlass.Any())
                {
                    foreach (var pair in orderBook.Asks)
                    {
                        _dictionarySpotSymbols[orderBook.Symbol].DictionaryAskGlass.Add(pair.Price, pair.Quantity);
                    }

                    foreach (var pair in orderBook.Bids)
                    {
                        _dictionarySpotSymbols[orderBook.Symbol].DictionaryBidGlass.Add(pair.Price, pair.Quantity);
                    }
                }
            }
            else
            {
                // Deltas are merged into the cached spot book exactly as in the futures handler:
                // insert or overwrite each price level.
                var currentOrderBook = _dictionarySpotSymbols[orderBook.Symbol];
                foreach (var pair in orderBook.Asks)
                {
                    if (currentOrderBook.DictionaryAskGlass.ContainsKey(pair.Price))
                    {
                        currentOrderBook.DictionaryAskGlass[pair.Price] = pair.Quantity;
                    }
                    else
                    {
                        currentOrderBook.DictionaryAskGlass.Add(pair.Price, pair.Quantity);
                    }

                    // A zero quantity again removes the ask level right after it was written, so a
                    // delta of zero for any price leaves that price absent.
                    if (pair.Quantity.Equals(0))
                    {
                        currentOrderBook.DictionaryAskGlass.Remove(pair.Price);
                    }
                }

                foreach (var pair in orderBook.Bids)
                {
                    if (currentOrderBook.DictionaryBidGlass.ContainsKey(pair.Price))
                    {
                        currentOrderBook.DictionaryBidGlass[pair.Price] = pair.Quantity;
                    }
                    else
                    {
                        currentOrderBook.DictionaryBidGlass.Add(pair.Price, pair.Quantity);
                    }

                    // Zero-quantity bids are removed the same way, so the snapshot below never
                    // carries empty levels.
                    if (pair.Quantity.Equals(0))
                    {
                        currentOrderBook.DictionaryBidGlass.Remove(pair.Price);
                    }
                }

                // The spot Glass symbol goes through CommonFormatSymbol, so it can differ from the
                // raw symbol used as the key in _dictionarySpotSymbols.
                var updateGlass = new Glass { ClassCode = _spot, Symbol = PhemexHelpers.CommonFormatSymbol(orderBook.Symbol), Deep = 100 };
                // As in the futures book, bids are sorted descending by price and flagged as buys,
                // and asks keep the dictionary's enumeration order.
                updateGlass.QuotationsBuy.AddRange(currentOrderBook.DictionaryBidGlass.OrderByDescending((x) => x.Key).Select((x) => new GlassQuotation { Qty = x.Value, Price = x.Key, IsBuy = true }));
                updateGlass.QuotationsSell.AddRange(currentOrderBook.DictionaryAskGlass.Select((x) => new GlassQuotation { Qty = x.Value, Price = x.Key }));

                ((PhemexConnector)_abstractTerminal).UpdateGlass(updateGlass);
            }
        }, result =>
        {
            // Subscription result messages are posted only when non-empty, the same as for the
            // other streams.
            if (!string.IsNullOrEmpty(result.Message))
            {
                _queueMessage.PostMessage(result.Message);
            }
        }, token);
    }

    /// <summary>
    /// Подписка на фандинги в фьючерсах
    /// </summary>
    public async Task SubscribeToFutureFundingAsync(CancellationToken token = default)
    {
        // Each funding message only enqueues a Securities row with the formatted symbol and the
        // futures ClassCode. No price or funding value from the message is copied into that row.
        await _socketPublicService.SubscribeToFutureFundingAsync(funding =>
        {
            _abstractTerminal.QueueSecurities.Enqueue(new BelbeNor.Table.TableClass.Securities
            {
                Symbol = PhemexHelpers.CommonFormatSymbol(funding.Symbol),
                ClassCode = _futures
            });
        }, result =>
        {
            if (!string.IsNullOrEmpty(result.Message))
            {
                _queueMessage.PostMessage(result.Message);
            }
        }, token);
        // The flag is set only after the awaited subscription returns. If the subscription throws,
        // the flag stays false and the next SubscribeToPublicAsync tries again.
        IsSubscribeToFunding = true;
    }

    /// <summary>
    /// Подписка на обновления по сделкам в фьючерсах
    /// </summary>
    public async Task SubscribeToFutureTradeAsync(string symbol, CancellationToken token = default)
    {
        // Every futures trade produces two queue entries: a Tick for the trade feed, and a
        // Securities row that updates the instrument's last and close price.
        await _socketPublicService.SubscribeToFutureTradeAsync(symbol, trade =>
        {
            // Volume is amount times price; for example, 0.5 at 60000 gives 30000. TradeDateTime
            // is the local UTC clock at receipt, while the Securities row below keeps the exchange
            // TradeTime. TradeNum is fixed at -1.
            _abstractTerminal.QueueTicks.Enqueue(new Tick
            {
                Volume = trade.Amount * trade.Price,
                Qty = trade.Amount,
                TradeDateTime = DateTime.UtcNow,
                Price = trade.Price,
                IsBuy = trade.Side.Equals(PhemexDirection.Buy),
                Symbol = PhemexHelpers.CommonFormatSymbol(trade.Symbol),
                TradeNum = -1,
                ClassCode = _futures
            });
            // The futures symbol goes through CommonFormatSymbol in both rows, so Tick and
            // Securities refer to the same instrument name.
            _abstractTerminal.QueueSecurities.Enqueue(new BelbeNor.Table.TableClass.Securities
            {
                Symbol = PhemexHelpers.CommonFormatSymbol(trade.Symbol),
                ClassCode = _futures,
                ClosePrice = trade.Price,
                LastPrice = trade.Price,
                TimeLastChange = trade.TradeTime
            });
        }, result =>
        {
            if (!string.IsNullOrEmpty(result.Message))
            {
                _queueMessage.PostMessage(result.Message);
            }
        }, token);
    }

    /// <summary>
    /// Подписка на обновления по сделкам в спот
    /// </summary>
    public async Task SubscribeToSpotTradeAsync(string symbol, CancellationToken token = default)
    {
        // Spot trades follow the futures pattern with two differences: the Tick takes the exchange
        // TradeTime, and the symbol is passed through without CommonFormatSymbol.
        await _socketPublicService.SubscribeToSpotTradeAsync(symbol, trade =>
        {
            // Volume is amount times price; for example, 2 at 30 gives 60. IsBuy is true only when
            // the side equals PhemexDirection.Buy.
            _abstractTerminal.QueueTicks.Enqueue(new Tick
            {
                Volume = trade.Amount * trade.Price,
                Qty = trade.Amount,
                TradeDateTime = trade.TradeTime,
                Price = trade.Price,
                IsBuy = trade.Side.Equals(PhemexDirection.Buy),
                Symbol = trade.Symbol,
                TradeNum = -1,
                ClassCode = _spot,
            });
            // The spot Securities row carries the raw trade symbol, with close and last price both
            // set to the trade price.
            _abstractTerminal.QueueSecurities.Enqueue(new BelbeNor.Table.TableClass.Securities
            {
                Symbol = trade.Symbol,
                ClassCode = _spot,
                ClosePrice = trade.Price,
                LastPrice = trade.Price,
                TimeLastChange = trade.TradeTime
            });
        }, result =>
        {
            // Non-empty result messages go to the journal as for the other streams.
            if (!string.IsNullOrEmpty(result.Message))
            {
                _queueMessage.PostMessage(result.Message);
            }
        }, token);
    }

    /// <summary>
    /// Подписка на обновления приватных данных
    /// </summary>
    public async Task SubscribeToUserDataAsync(CancellationToken token = default)
    {
        // A public instance has no private service, so the call returns without subscribing to
        // anything.
        if (_socketPrivateService == null)
            return;

        // The market chosen in the private settings picks one of the two account streams. Any
        // value other than Spot or Futures subscribes to nothing and returns normally.
        if (_socketPrivateService.PhemexSetting.CommexTypeMarket.Equals(PhemexTypeMarket.Spot))
        {
            await SubscribeToSpotUserDataAsync(token);
        }
        else if (_socketPrivateService.PhemexSetting.CommexTypeMarket.Equals(PhemexTypeMarket.Futures))
        {
            await SubscribeToFutureUserDataAsync(token);
        }
    }

    /// <summary>
    /// Получение обновлений данных на спот рынке
    /// </summary>
    private async Task SubscribeToSpotUserDataAsync(CancellationToken token = default)
    {
        // The spot account stream takes four callbacks in order: closed orders, open orders, own
        // trades and balances. Each one maps the exchange object to a terminal row tagged with the
        // spot ClassCode.
        await _socketPrivateService.SubscribeToSpotUserDataUpdatesAsync(
            closedOrder =>
            {
                // Filled and PartialFilled both map to Performed. Remaining quantity is the order
                // quantity minus the filled quantity; for example, 10 ordered with 4 filled gives
                // 6. Statuses matched by neither branch are ignored.
                if (closedOrder.Status.Equals(PhemexOrderStatus.Filled) ||
                     closedOrder.Status.Equals(PhemexOrderStatus.PartialFilled))
                {
                    _abstractTerminal.QueueOrders.Enqueue(new BelbeNor.Table.TableClass.Orders
                    {
                        Status = EnumOrderStatus.Performed,
                        Account = _socketPrivateService.PhemexSetting.Key,
                        ClientCode = _socketPrivateService.PhemexSetting.SecretKey,
                        UserId = closedOrder.ClientOrderId ?? string.Empty,
                        Symbol = PhemexHelpers.CommonFormatSymbol(closedOrder.Symbol),
                        ClassCode = _spot,
                        Time = closedOrder.UpdateTime,
                        OrderId = closedOrder.OrderId,
                        QuantityRemaining = closedOrder.Quantity - closedOrder.QuantityFilled,
                        CancelOrderTime = closedOrder.UpdateTime,
                        Price = closedOrder.Price,
                        Quantity = closedOrder.Quantity,
                        Operation = closedOrder.Side.Equals(PhemexSide.Buy) ? EnumOperation.Buy : EnumOperation.Sell
                    });
                    // In this log, Balance holds the full order quantity and Quantity holds the
                    // remaining amount.
                    ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = "Socket (User order)",
                        ActionTime = closedOrder.UpdateTime,
                        ExchangeName = "Phemex (Spot)",
                        Message = $"Symbol: {closedOrder.Symbol}, " +
                                     $"Status: {EnumOrderStatus.Performed}, " +
                                     $"Number: {closedOrder.OrderId}, " +
                                     $"Id: {closedOrder.ClientOrderId}, " +
                                     $"Balance: {closedOrder.Quantity}, Quantity: {closedOrder.Quantity - closedOrder.QuantityFilled}, Operation: {closedOrder.Side}"
                    });
                }
                else if (closedOrder.Status.Equals(PhemexOrderStatus.Canceled) ||
                          closedOrder.Status.Equals(PhemexOrderStatus.Rejected) ||
                          closedOrder.Status.Equals(PhemexOrderStatus.Expired))
                {
                    // Rejected maps to Rejected, while Canceled and Expired both map to Cancel.
                    // UserId takes ClientOrderId as it is, without the empty-string fallback used
                    // in the fill branch.
                    _abstractTerminal.QueueOrders.Enqueue(new BelbeNor.Table.TableClass.Orders
                    {
                        Status = closedOrder.Status.Equals(PhemexOrderStatus.Rejected)
                             ? EnumOrderStatus.Rejected : EnumOrderStatus.Cancel,
                        Account = _socketPrivateService.PhemexSetting.Key,
                        ClientCode = _socketPrivateService.PhemexSetting.SecretKey,
                        Quantity = closedOrder.Quantity,
                        UserId = closedOrder.ClientOrderId,
                        QuantityRemaining = closedOrder.Quantity - closedOrder.QuantityFilled,
                        OrderId = closedOrder.OrderId,
                        Operation = closedOrder.Side.Equals(PhemexSide.Buy) ? EnumOperation.Buy : EnumOperation.Sell,
                        Price = closedOrder.Price,
                        Time = closedOrder.UpdateTime,
                        Symbol = PhemexHelpers.CommonFormatSymbol(closedOrder.Symbol),
                        ClassCode = _spot
                    });
                    // The status text repeats the same Rejected-or-Cancel mapping as the queued
                    // order, so the journal and the order table agree.
                    ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = "Socket (User order)",
                        ActionTime = closedOrder.UpdateTime,
                        ExchangeName = "Phemex (Spot)",
                        Message = $"Symbol: {closedOrder.Symbol}, " +
                                     $"Status: {(closedOrder.Status.Equals(PhemexOrderStatus.Rejected) ? EnumOrderStatus.Rejected : EnumOrderStatus.Cancel)}, " +
                                     $"Number: {closedOrder.OrderId}, " +
                                     $"Id: {closedOrder.ClientOrderId}, " +
                                     $"Balance: {closedOrder.Quantity}, Quantity: {closedOrder.Quantity - closedOrder.QuantityFilled}, Operation: {closedOrder.Side}"
                    });
                }
            }, openOrder =>
            {
                // Only New orders are enqueued, as Active with the full quantity as remaining;
                // this callback ignores any other status.
                if (openOrder.Status.Equals(PhemexOrderStatus.New))
                {
                    _abstractTerminal.QueueOrders.Enqueue(new BelbeNor.Table.TableClass.Orders
                    {
                        Status = EnumOrderStatus.Active,
                        Account = _socketPrivateService.PhemexSetting.Key,
                        ClientCode = _socketPrivateService.PhemexSetting.SecretKey,
                        QuantityRemaining = openOrder.Quantity,
                        Price = openOrder.Price,
                        UserId = openOrder.ClientOrderId ?? string.Empty,
                        OrderId = openOrder.OrderId,
                        Time = openOrder.UpdateTime,
                        Symbol = PhemexHelpers.CommonFormatSymbol(openOrder.Symbol),
                        ClassCode = _spot,
                        Quantity = openOrder.Quantity,
                        Operation = openOrder.Side.Equals(PhemexSide.Buy) ? EnumOperation.Buy : EnumOperation.Sell
                    });
                    // Logs the new order with status Active; its Quantity field is computed as
                    // quantity minus filled, which for a fresh order equals the full quantity.
                    ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = "Socket (User order)",
                        ActionTime = openOrder.UpdateTime,
                        ExchangeName = "Phemex (Spot)",
                        Message = $"Symbol: {openOrder.Symbol}, " +
                                     $"Status: {EnumOrderStatus.Active}, " +
                                     $"Number: {openOrder.OrderId}, " +
                                     $"Id: {openOrder.ClientOrderId}, " +
                                     $"Balance: {openOrder.Quantity}, Quantity: {openOrder.Quantity - openOrder.QuantityFilled}, Operation: {openOrder.Side}"
                    });
                }
            }, userTrade =>
            {
                // Each own spot trade becomes a Deal whose Volume is quantity times price; for
                // example, 3 at 20 gives 60. The side maps to Buy or Sell.
                _abstractTerminal.QueueDeals.Enqueue(new BelbeNor.Table.TableClass.Deal
                {
                    Account = _socketPrivateService.PhemexSetting.Key,
                    ClientCode = _socketPrivateService.PhemexSetting.SecretKey,
                    Quantity = userTrade.Quantity,
                    Volume = userTrade.Quantity * userTrade.Price,
                    OrderId = userTrade.OrderId,
                    TradeId = userTrade.TradeId,
                    Price = userTrade.Price,
                    DateTrade = userTrade.Timestamp,
                    ClassCode = _spot,
                    Symbol = PhemexHelpers.CommonFormatSymbol(userTrade.Symbol),
                    Operation = userTrade.Side.Equals(PhemexSide.Buy)
                    ? EnumOperation.Buy : EnumOperation.Sell
                });
                ConnectorLogger.WriteLog(new MessageModel
                {
                    ActionName = "Socket (User trade)",
                    ActionTime = userTrade.Timestamp,
                    ExchangeName = "Phemex (Spot)",
                    Message = $"Symbol: {userTrade.Symbol}, " +
                                 $"Order: {userTrade.OrderId}, " +
                                 $"NumberTrade: {userTrade.TradeId}, " +
                                 $"Volume: {userTrade.Quantity * userTrade.Price}, Quantity: {userTrade.Quantity}, Operation: {userTrade.Side}"
                });
            }, balance =>
            {
                // Balances go straight to AddMoneyLimit rather than a queue, one row per asset
                // with the total and available amounts and the spot exchange name.
                _abstractTerminal.AddMoneyLimit(new BelbeNor.Table.TableClass.MoneyLimit
                {
                    Account = _socketPrivateService.PhemexSetting.Key,
                    ClientCode = _socketPrivateService.PhemexSetting.SecretKey,
                    Currency = balance.Asset,
                    Balance = balance.AllBalance,
                    FreeMoney = balance.AvailableBalance,
                    Exchange = _spot
                });
            }, token);
    }

    /// <summary>
    /// Получение обновлений данных на фьючерсном рынке
    /// </summary>
    private async Task SubscribeToFutureUserDataAsync(CancellationToken token = default)
    {
        // The futures account stream takes three callbacks: order updates, balance updates and
        // position updates. Fills arrive inside the order updates, so no separate trade callback
        // exists here.
        await _socketPrivateService.SubscribeToFutureUserDataUpdatesAsync(
            orderUpdate =>
            {
                // New futures orders are enqueued as Active, with remaining quantity computed from
                // the fill, and the numeric OrderId converted to a string.
                if (orderUpdate.Status.Equals(PhemexOrderStatus.New))
                {
                    _abstractTerminal.QueueOrders.Enqueue(new BelbeNor.Table.TableClass.Orders
                    {
                        Status = EnumOrderStatus.Active,
                        Account = _socketPrivateService.PhemexSetting.Key,
                        ClientCode = _socketPrivateService.PhemexSetting.SecretKey,
                        QuantityRemaining = orderUpdate.Quantity - orderUpdate.QuantityFilled,
                        Quantity = orderUpdate.Quantity,
                        Price = orderUpdate.Price,
                        UserId = orderUpdate.ClientOrderId ?? string.Empty,
                        OrderId = orderUpdate.OrderId.ToString(),
                        Time = orderUpdate.UpdateTime,
                        Symbol = PhemexHelpers.CommonFormatSymbol(orderUpdate.Symbol),
                        ClassCode = _futures,
                        Operation = orderUpdate.Side.Equals(PhemexSide.Buy)
                            ? EnumOperation.Buy : EnumOperation.Sell
                    });
                    ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = "Socket (User order)",
                        ActionTime = orderUpdate.UpdateTime,
                        ExchangeName = "Phemex (Futures)",
                        Message = $"Symbol: {orderUpdate.Symbol}, " +
                                     $"Status: {EnumOrderStatus.Active}, " +
                                     $"Number: {orderUpdate.OrderId}, " +
                                     $"Id: {orderUpdate.ClientOrderId}, " +
                                     $"Balance: {orderUpdate.Quantity}, Quantity: {orderUpdate.Quantity - orderUpdate.QuantityFilled}, Operation: {orderUpdate.Side}"
                    });
                }
                else if (orderUpdate.Status.Equals(PhemexOrderStatus.Filled) ||
                          orderUpdate.Status.Equals(PhemexOrderStatus.Replaced) ||
                          orderUpdate.Status.Equals(PhemexOrderStatus.PartialFilled))
                {
                    _abstractTerminal.QueueOrders.Enqueue(new BelbeNor.Table.TableClass.Orders
                    {
                        Status = orderUpdate.Status != PhemexOrderStatus.PartialFilled &&
                                 orderUpdate.Status != PhemexOrderStatus.Replaced
                            ? EnumOrderStatus.Performed
                            : EnumOrderStatus.Pending,
                        Account = _socketPrivateService.PhemexSetting.Key,
                        ClientCode = _socketPrivateService.PhemexSetting.SecretKey,
                        UserId = orderUpdate.ClientOrderId ?? string.Empty,
                        Symbol = PhemexHelpers.CommonFormatSymbol(orderUpdate.Symbol),
                        ClassCode = _futures,
                        Time = orderUpdate.UpdateTime,
                        OrderId = orderUpdate.OrderId.ToString(),
                        QuantityRemaining = Convert.ToDouble(orderUpdate.Quantity - orderUpdate.QuantityFilled),
                        CancelOrderTime = orderUpdate.UpdateTime,
                        Price = Convert.ToDouble(orderUpdate.Price),
                        Quantity = Convert.ToDouble(orderUpdate.Quantity),
                        Operation = orderUpdate.Side.Equals(PhemexSide.Buy) ? EnumOperation.Buy : EnumOperation.Sell
                    });
                    // A fill books the deal of this execution: its quantity at its price.
                    if (!orderUpdate.Status.Equals(PhemexOrderStatus.Replaced))
                    {
                        // The Deal uses the execution fields TradePrice and TradeQuantity rather
                        // than the order's price and size; for example, 2 contracts at 100 give
                        // Volume 200. IsMaker is taken from BuyerIsMaker.
                        _abstractTerminal.QueueDeals.Enqueue(new BelbeNor.Table.TableClass.Deal
                        {
                            Account = _socketPrivateService.PhemexSetting.Key,
                            ClientCode = _socketPrivateService.PhemexSetting.SecretKey,
                            ClassCode = _futures,
                            Operation = orderUpdate.Side.Equals(PhemexSide.Buy)
                                    ? EnumOperation.Buy : EnumOperation.Sell,
                            Price = orderUpdate.TradePrice,
                            Symbol = PhemexHelpers.CommonFormatSymbol(orderUpdate.Symbol),
                            OrderId = orderUpdate.OrderId.ToString(),
                            TradeId = orderUpdate.TradeId.ToString(),
                            DateTrade = orderUpdate.UpdateTime,
                            Quantity = orderUpdate.TradeQuantity,
                            Volume = orderUpdate.TradeQuantity * orderUpdate.TradePrice,
                            IsMaker = orderUpdate.BuyerIsMaker,
                        });
                        // The trade log is written only alongside the Deal, so Replaced updates
                        // produce no trade log line.
                        ConnectorLogger.WriteLog(new MessageModel
                        {
                            ActionName = "Socket (User trade)",
                            ActionTime = orderUpdate.UpdateTime,
                            ExchangeName = "Phemex (Futures)",
                            Message = $"Symbol: {orderUpdate.Symbol}, " +
                                         $"Order: {orderUpdate.OrderId}, " +
                                         $"NumberTrade: {orderUpdate.TradeId}, " +
                                         $"Volume: {orderUpdate.TradePrice * orderUpdate.TradeQuantity}, Quantity: {orderUpdate.TradeQuantity}, Operation: {orderUpdate.Side}"
                        });
                    }
                    // The order log follows the optional trade log. Here Balance shows the
                    // remaining amount and Quantity the full size, which is the reverse of the
                    // spot log layout.
                    ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = "Socket (User order)",
                        ActionTime = orderUpdate.UpdateTime,
                        ExchangeName = "Phemex (Futures)",
                        Message = $"Symbol: {orderUpdate.Symbol}, " +
                                     $"Status: {(orderUpdate.Status != PhemexOrderStatus.PartialFilled ? EnumOrderStatus.Performed : EnumOrderStatus.Pending)}, " +
                                     $"Number: {orderUpdate.OrderId}, " +
                                     $"Id: {orderUpdate.ClientOrderId}, " +
                                     $"Balance: {orderUpdate.Quantity - orderUpdate.QuantityFilled}, Quantity: {orderUpdate.Quantity}, Operation: {orderUpdate.Side}"
                    });
                }
                else if (orderUpdate.Status.Equals(PhemexOrderStatus.Canceled) ||
                          orderUpdate.Status.Equals(PhemexOrderStatus.Rejected) ||
                          orderUpdate.Status.Equals(PhemexOrderStatus.Expired))
                {
                    // Rejected maps to Rejected, while Canceled and Expired map to Cancel. UserId
                    // takes ClientOrderId without a fallback, and remaining quantity is quantity
                    // minus filled.
                    _abstractTerminal.QueueOrders.Enqueue(new BelbeNor.Table.TableClass.Orders
                    {
                        Status = orderUpdate.Status.Equals(PhemexOrderStatus.Rejected)
                            ? EnumOrderStatus.Rejected : EnumOrderStatus.Cancel,
                        Account = _socketPrivateService.PhemexSetting.Key,
                        ClientCode = _socketPrivateService.PhemexSetting.SecretKey,
                        QuantityRemaining = orderUpdate.Quantity - orderUpdate.QuantityFilled,
                        UserId = orderUpdate.ClientOrderId,
                        Quantity = orderUpdate.Quantity,
                        Price = orderUpdate.Price,
                        Operation = orderUpdate.Side.Equals(PhemexSide.Buy) ? EnumOperation.Buy : EnumOperation.Sell,
                        OrderId = orderUpdate.OrderId.ToString(),
                        Time = orderUpdate.UpdateTime,
                        Symbol = PhemexHelpers.CommonFormatSymbol(orderUpdate.Symbol),
                        ClassCode = _futures,
                    });

                    // This log prints the raw exchange status rather than the mapped terminal
                    // status.
                    ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = "Socket (User order)",
                        ActionTime = orderUpdate.UpdateTime,
                        ExchangeName = "Phemex (Futures)",
                        Message = $"Symbol: {orderUpdate.Symbol}, " +
                                     $"Status: {orderUpdate.Status}, " +
                                     $"Number: {orderUpdate.OrderId}, " +
                                     $"Id: {orderUpdate.ClientOrderId}, " +
                                     $"Balance: {orderUpdate.Quantity - orderUpdate.QuantityFilled}, Quantity: {orderUpdate.Quantity}, Operation: {orderUpdate.Side}"
                    });
                }
            }, balanceUpdate =>
            {
                // Futures balance updates feed AddMoneyLimit the same way as spot ones, tagged
                // with the futures exchange name.
                _abstractTerminal.AddMoneyLimit(new BelbeNor.Table.TableClass.MoneyLimit
                {
                    Account = _socketPrivateService.PhemexSetting.Key,
                    ClientCode = _socketPrivateService.PhemexSetting.SecretKey,
                    Currency = balanceUpdate.Asset,
                    Balance = balanceUpdate.AllBalance,
                    FreeMoney = balanceUpdate.AvailableBalance,
                    Exchange = _futures
                });
            }, positionUpdate =>
            {
                // Each position update is passed to AddPosition with the formatted symbol as both
                // Symbol and NameSymbol, and the position quantity as Balance.
                _abstractTerminal.AddPosition(new BelbeNor.Table.TableClass.PositionSymbol
                {
                    Account = _socketPrivateService.PhemexSetting.Key,
                    ClientCode = _socketPrivateService.PhemexSetting.SecretKey,
                    ClassCode = _futures,
                    Symbol = PhemexHelpers.CommonFormatSymbol(positionUpdate.Symbol),
                    NameSymbol = PhemexHelpers.CommonFormatSymbol(positionUpdate.Symbol),
                    Balance = positionUpdate.Quantity
                });
            }, token);
    }
}
