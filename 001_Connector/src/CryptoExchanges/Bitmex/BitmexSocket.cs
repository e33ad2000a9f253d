/*
 * Bridges Bitmex web-socket streams into the terminal. A public-mode instance subscribes to trade,
 * funding and order-book streams for each instrument, and a private-mode instance subscribes to
 * the account's orders, fills, wallet and positions. Each stream callback turns the exchange
 * record into a terminal model (Tick, Securities, Glass, Orders, Deal, MoneyLimit, PositionSymbol)
 * and either enqueues it or hands it to the terminal, while subscription error texts go to the
 * message queue. Connection-loss events mark the terminal disconnected and raise its connection
 * event; restore events post a message and set a reconnect flag. Which constructor is used decides
 * which of the two modes the instance can serve.
 */
using Adapter;
using Bitmex.Net.Enums;
using Connector.CryptoExchanges.Bitmex.Interfaces;
using Connector.CryptoExchanges.Bitmex.Models;
using Connector.CryptoExchanges.CommonModels;
using Connector.Logger;
using Connector.Logger.Models;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Connector.CryptoExchanges.Bitmex;

/// <summary>
/// Holds one of two web-socket services, depending on the constructor used; per-symbol last-trade
/// state lives in the two dictionaries and is touched only from the trade callbacks.
/// </summary>
public class BitmexSocket
{
    #region Fields

    /// <summary>
    /// Public market-data service; only the public constructor assigns it, so a private-mode
    /// instance leaves it unset.
    /// </summary>
    private readonly ISocketPublicService _socketPublicService;

    /// <summary>
    /// Account-data service; it is null in public mode, which is what IsPrivate and
    /// SubscribeToUserDataAsync test.
    /// </summary>
    private readonly ISocketPrivateService? _socketPrivateService;

    /// <summary>
    /// Receives every converted item through its queues or its Add methods, or, for order books,
    /// through a cast to BitmexConnector.
    /// </summary>
    private readonly AbstractTerminal _abstractTerminal;

    /// <summary>
    /// Target for localized connection messages and for non-empty error texts reported by
    /// subscription callbacks.
    /// </summary>
    private readonly QueueMessage _queueMessage;

    /// <summary>
    /// Class code matched against AvalibleInstrumentsModel.ClassCode to pick spot instruments, and
    /// stamped on every spot item sent to the terminal.
    /// </summary>
    private readonly string _spot = "Bitmex (Spot)";

    /// <summary>
    /// Same role for futures; it is also the class code given to every position.
    /// </summary>
    private readonly string _futures = "Bitmex (Futures)";

    /// <summary>
    /// Decides whether order-book streams are opened or closed; each SubscribeToPublicAsync and
    /// UnsubscribeFromPublicAsync call overwrites it with its own argument.
    /// </summary>
    private bool _isOrderBookConnect;

    /// <summary>
    /// Last price, time and side per futures symbol, keyed by the exchange symbol; used to emit a
    /// zero-volume tick when the minute changes.
    /// </summary>
    private Dictionary<string, BreakenTrades> _futureTrades;

    /// <summary>
    /// Same as the futures map but for spot, keyed by the raw symbol that still contains its
    /// underscore.
    /// </summary>
    private Dictionary<string, BreakenTrades> _spotTrades;

    #endregion

    #region Properties

    /// <summary>
    /// Takes whatever flag value the public service's lost event passes; nothing in this class
    /// clears it afterwards.
    /// </summary>
    public bool LostConnectionPublic { get; set; }

    /// <summary>
    /// Set true when the public trade stream reports it has been restored; a consumer must reset it
    /// itself.
    /// </summary>
    public bool ReconnectEndPublic { get; set; }

    public bool LostConnection { get; set; }

    /// <summary>
    /// Set true by any of the four restored private-stream events, so it does not tell which stream
    /// came back.
    /// </summary>
    public bool ReconnectEnd { get; set; }

    #endregion

    #region ConstructorAndDestructor

    /// <summary>
    /// Initializing the Bitmex web-socket.
    /// </summary>
    /// <param name="socketPublicService">Bitmex public web-socket.</param>
    /// <param name="queueMessage">Queue messages.</param>
    /// <param name="abstractTerminal">Terminal link.</param>
    /// <param name="isOrderBookConnect">Flag order book connecting.</param>
    public BitmexSocket(ISocketPublicService socketPublicService, QueueMessage queueMessage, AbstractTerminal abstractTerminal, bool isOrderBookConnect = false)
    {
        // The private service stays null here, which makes IsPrivate return false.
        _socketPublicService = socketPublicService;
        _abstractTerminal = abstractTerminal;
        _queueMessage = queueMessage;
        _isOrderBookConnect = isOrderBookConnect;
        // The handlers attach to the service's trade-connection events, and this pair reports loss
        // and recovery for the whole public instance.
        _socketPublicService.LostTradeConnection += LostPublicConnection;
        _socketPublicService.RestoredTradeConnection += RestoredPublicConnection;
        // Only this constructor creates the trade dictionaries; the private constructor leaves
        // them null, so only a public instance can run the trade subscriptions.
        _futureTrades = new Dictionary<string, BreakenTrades>();
        _spotTrades = new Dictionary<string, BreakenTrades>();
    }

    /// <summary>
    /// Initializing the Bitmex web-socket.
    /// </summary>
    /// <param name="socketPrivateService">Bitmex private web-socket.</param>
    /// <param name="queueMessage">Queue messages.</param>
    /// <param name="abstractTerminal">Terminal link.</param>
    public BitmexSocket(ISocketPrivateService socketPrivateService, QueueMessage queueMessage, AbstractTerminal abstractTerminal)
    {
        // Assigns neither the public service nor the trade dictionaries, so this instance serves
        // only SubscribeToUserDataAsync and the other private calls.
        _socketPrivateService = socketPrivateService;
        _abstractTerminal = abstractTerminal;
        _queueMessage = queueMessage;

        // Each of the four account streams gets its own lost and restored handler so the posted
        // message names the stream; all lost handlers share the same disconnect steps.
        _socketPrivateService.LostOrderConnection += LostOrderConnection;
        _socketPrivateService.LostPositionConnection += LostPositionConnection;
        _socketPrivateService.LostWalletConnection += LostWalletConnection;
        _socketPrivateService.LostTradeConnection += LostTradeConnection;
        _socketPrivateService.RestoredOrderConnection += RestoredOrderConnection;
        _socketPrivateService.RestoredPositionConnection += RestoredPositionConnection;
        _socketPrivateService.RestoredWalletConnection += RestoredWalletConnection;
        _socketPrivateService.RestoredTradeConnection += RestoredTradeConnection;
    }

    #endregion

    #region IsPrivate

    /// <summary>
    /// flag authorization for bitmex.
    /// </summary>
    /// <returns>if return false then a public stream of data is active, otherwise - private.</returns>
    public bool IsPrivate() => _socketPrivateService != null;

    #endregion

    #region LostConnection

    /// <summary>
    /// Event Restored Trades connection.
    /// </summary>
    /// <param name="obj">Time Restored.</param>
    private void RestoredTradeConnection(TimeSpan obj)
    {
        // The restore duration is appended after the localized text using the TimeSpan's default
        // string form.
        _queueMessage.PostMessage($"Bitmex: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredUserTradeKey)} {obj}");
        // Only ever set to true here; a caller polling it has to clear it before waiting for the
        // next recovery.
        ReconnectEnd = true;
    }

    /// <summary>
    /// Event Restored Wallet connection.
    /// </summary>
    /// <param name="obj">Time Restored.</param>
    private void RestoredWalletConnection(TimeSpan obj)
    {
        _queueMessage.PostMessage($"Bitmex: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredBalanceKey)} {obj}");
        ReconnectEnd = true;
    }

    /// <summary>
    /// Event Restored Position connection.
    /// </summary>
    /// <param name="obj">Time Restored.</param>
    private void RestoredPositionConnection(TimeSpan obj)
    {
        _queueMessage.PostMessage($"Bitmex: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredPositionKey)} {obj}");
        ReconnectEnd = true;
    }

    /// <summary>
    /// Event Restored orders connection.
    /// </summary>
    /// <param name="obj">Time Restored.</param>
    private void RestoredOrderConnection(TimeSpan obj)
    {
        _queueMessage.PostMessage($"Bitmex: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredUserOrdersKey)} {obj}");
        ReconnectEnd = true;
    }
    
    /// <summary>
    /// Event Lost Trades Connection.
    /// </summary>
    /// <param name="obj">flag lostConnection.</param>
    private void LostTradeConnection(bool obj)
    {
        // The private lost handlers ignore their bool argument and leave LostConnection alone;
        // they only post the message and flag the terminal.
        _queueMessage.PostMessage($"Bitmex: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostUserTradeKey)}");
        // IsConnect is cleared before the event is raised, so listeners to the connection-result
        // event read the new disconnected state.
        _abstractTerminal.IsConnect = false;
        _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
    }

    /// <summary>
    /// Event Lost Wallet Connection.
    /// </summary>
    /// <param name="obj">flag lostConnection.</param>
    private void LostWalletConnection(bool obj)
    {
        _queueMessage.PostMessage($"Bitmex: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostBalanceKey)}");
        _abstractTerminal.IsConnect = false;
        _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
    }

    /// <summary>
    /// Event Lost Position connection.
    /// </summary>
    /// <param name="obj">flag lostConnection.</param>
    private void LostPositionConnection(bool obj)
    {
        _queueMessage.PostMessage($"Bitmex: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostPositionKey)}");
        _abstractTerminal.IsConnect = false;
        _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
    }

    /// <summary>
    /// Event Lost orders connection.
    /// </summary>
    /// <param name="obj">flag lostConnection.</param>
    private void LostOrderConnection(bool obj)
    {
        // Same sequence as the other lost handlers: message, then IsConnect cleared, then the
        // event raised.
        _queueMessage.PostMessage($"Bitmex: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostUserOrdersKey)}");
        _abstractTerminal.IsConnect = false;
        _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
    }

    /// <summary>
    /// Event Public Restored connection.
    /// </summary>
    /// <param name="obj">Time Restored.</param>
    private void RestoredPublicConnection(TimeSpan obj)
    {
        // Only the public flag is set; ReconnectEnd for the private streams is untouched.
        _queueMessage.PostMessage($"Bitmex: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredTickerKey)} {obj}");
        ReconnectEndPublic = true;
    }

    /// <summary>
    /// Event Public Lost connection.
    /// </summary>
    /// <param name="obj">flag lostConnection.</param>
    private void LostPublicConnection(bool obj)
    {
        _queueMessage.PostMessage($"Bitmex: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostTickerKey)}");
        // Stores the event's argument rather than a constant true, so a false argument clears the
        // flag.
        LostConnectionPublic = obj;
        _abstractTerminal.IsConnect = false;
        _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
    }

    #endregion

    #region SubscribePublic

    /// <summary>
    /// shares public streams with tickers by list avalible.
    /// </summary>
    /// <param name="avalibleInstruments">List Of avalible instruments.</param>
    /// <param name="isOrderBookConnect">Flag order book connecting.</param>
    public async Task SubscribeToPublicAsync(List<AvalibleInstrumentsModel> avalibleInstruments, bool isOrderBookConnect = false)
    {
        // Overwritten on every call, so the value given to the constructor has no effect on which
        // streams this method opens.
        _isOrderBookConnect = isOrderBookConnect;

        // Spot instruments are named by ShortName and futures by Symbol, so the two lists carry
        // different name fields of the same model.
        var spotSymbols = avalibleInstruments.Where(x => x.ClassCode == _spot).Select(x => x.ShortName).ToList();
        var futuresSymbols = avalibleInstruments.Where(x => x.ClassCode == _futures).Select(x => x.Symbol).ToList();

        if (spotSymbols.Any())
        {
            // Subscriptions are awaited one at a time; for each spot name the trade stream opens
            // before its order book, and an exception from any await stops the remaining symbols.
            foreach (var item in spotSymbols)
            {
                await SubscribeToSpotTradeAsync(item);

                if (_isOrderBookConnect)
                {
                    await SubscribeToSpotOrderBookAsync(item);
                }
            }
        }

        if (futuresSymbols.Any())
        {
            foreach (var item in futuresSymbols)
            {
                // Each futures name gets trade and funding streams, then the order book when the
                // flag is set.
                await SubscribeToFutureTradeAsync(item);

                await SubscribeToFutureFundingAsync(item);

                if (_isOrderBookConnect)
                {
                    await SubscribeToFutureOrderBookAsync(item);
                }
            }
        }

        // Runs after every per-symbol subscription, even when both lists are empty.
        _socketPublicService.SubscribeToPublicEvents();
    }

    /// <summary>
    /// shares public streams with ticker by list avalible from socket.
    /// </summary>
    /// <param name="avalibleInstruments">List Of avalible instruments.</param>
    /// <param name="isOrderBookConnect">Flag order book connecting.</param>
    public async Task UnsubscribeFromPublicAsync(List<AvalibleInstrumentsModel> avalibleInstruments, bool isOrderBookConnect = false)
    {
        // The flag comes from this call's argument, not from the earlier subscribe call, so
        // passing false leaves any open order-book streams subscribed.
        _isOrderBookConnect = isOrderBookConnect;

        var spotSymbols = avalibleInstruments.Where(x => x.ClassCode == _spot).Select(x => x.ShortName).ToList();
        var futuresSymbols = avalibleInstruments.Where(x => x.ClassCode == _futures).Select(x => x.Symbol).ToList();

        // Uses the same name fields as SubscribeToPublicAsync, ShortName for spot and Symbol for
        // futures, so the same instrument list closes the streams it opened.
        foreach (var symbol in spotSymbols)
        {
            await _socketPublicService.UnsubscribeFromSpotTradeAsync(symbol);

            if(_isOrderBookConnect)
            {
                await _socketPublicService.UnsubscribeFromSpotOrderBookAsync(symbol);
            }
        }

        foreach (var symbol in futuresSymbols)
        {
            await _socketPublicService.UnsubscribeFromFutureTradeAsync(symbol);

            if(_isOrderBookConnect)
            {
                await _socketPublicService.UnsubscribeFromFutureOrderBookAsync(symbol);
            }
        }
    }

    /// <summary>
    /// Subscribe on futures Order Book.
    /// </summary>
    /// <param name="symbol">Money name.</param>
    /// <param name="token">Flag.</param>
    public async Task SubscribeToFutureOrderBookAsync(string symbol, CancellationToken token = default)
    {
        await _socketPublicService.SubscribeToFutureOrderBookAsync(
            symbol,
            orderBook =>
            {
                // Each callback builds a fresh Glass snapshot from the full bid and ask lists,
                // with Deep fixed at 20 whatever the number of levels. The finished snapshot goes
                // to UpdateGlass through a cast to BitmexConnector, which throws
                // InvalidCastException if the terminal is another type.
                var glass = new Glass
                {
                    ClassCode = _futures,
                    Symbol = orderBook.Symbol,
                    Deep = 20,
                };

                // Bids become buy quotations in the order the stream supplies them; nothing here
                // sorts or trims them.
                glass.QuotationsBuy.AddRange(orderBook.Bids.Select(x => new GlassQuotation
                {
                    Qty = x.Quantity,
                    Price = x.Price,
                    IsBuy = true
                }));

                // Asks leave IsBuy at its default, which is what separates sell quotations from
                // buys.
                glass.QuotationsSell.AddRange(orderBook.Asks.Select(x => new GlassQuotation
                {
                    Qty = x.Quantity,
                    Price = x.Price
                }));

                ((BitmexConnector)_abstractTerminal).UpdateGlass(glass);
            },
            result =>
            {
                // Only non-empty result messages are posted, so a result with no text stays
                // silent.
                if (!string.IsNullOrEmpty(result.Message))
                {
                    _queueMessage.PostMessage(result.Message);
                }
            },
            token);
    }

    /// <summary>
    /// Subscribe on spot Order Book.
    /// </summary>
    /// <param name="symbol">Money name.</param>
    /// <param name="token">Flag.</param>
    public async Task SubscribeToSpotOrderBookAsync(string symbol, CancellationToken token = default)
    {
        await _socketPublicService.SubscribeToSpotOrderBookAsync(
            symbol,
            orderBook =>
            {
                // Same as the futures book except that the symbol loses its underscores; for
                // example "XBT_USDT" becomes "XBTUSDT", matching how the spot trade and order
                // callbacks name it.
                var glass = new Glass
                {
                    ClassCode = _spot,
                    Symbol = orderBook.Symbol.Replace("_", string.Empty),
                    Deep = 20,
                };

                glass.QuotationsBuy.AddRange(orderBook.Bids.Select(x => new GlassQuotation
                {
                    Qty = x.Quantity,
                    Price = x.Price,
                    IsBuy = true
                }));

                glass.QuotationsSell.AddRange(orderBook.Asks.Select(x => new GlassQuotation
                {
                    Qty = x.Quantity,
                    Price = x.Price
                }));

                ((BitmexConnector)_abstractTerminal).UpdateGlass(glass);
            },
            result =>
            {
                if (!string.IsNullOrEmpty(result.Message))
                {
                    _queueMessage.PostMessage(result.Message);
                }
            },
            token);
    }

    /// <summary>
    /// Subscribe on futures.
    /// </summary>
    /// <param name="symbol">Money name.</param>
    /// <param name="token">Flag.</param>
    public async Task SubscribeToFutureTradeAsync(string symbol, CancellationToken token = default)
    {
        await _socketPublicService.SubscribeToFutureTradeAsync(
            symbol,
            trade =>
            {
                // The first trade for a symbol only seeds the state; IsBuy stays at its default
                // until the next trade updates it.
                if (!_futureTrades.ContainsKey(trade.Symbol))
                {
                    _futureTrades.Add(trade.Symbol, new BreakenTrades { Price = Convert.ToDouble(trade.Price), Time = trade.TradeTime });
                }
                else
                {
                    // Only the Minute fields are compared, and the clock is used rather than the
                    // new trade's time. Example: stored time 10:05:58 and callback at 10:06:02 UTC
                    // gives 5 against 6, so a zero-volume tick with the previous price and side,
                    // but the new trade's time, is queued first. Because hours are ignored, a
                    // stored 10:05 and a clock of 11:05 compare equal.
                    if (DateTime.UtcNow.Minute != _futureTrades[trade.Symbol].Time.Minute)
                    {
                        _abstractTerminal.QueueTicks.Enqueue(new Tick
                        {
                            Volume = 0,
                            Qty = 0,
                            TradeDateTime = trade.TradeTime,
                            Price = _futureTrades[trade.Symbol].Price,
                            IsBuy = _futureTrades[trade.Symbol].IsBuy,
                            Symbol = trade.Symbol,
                            TradeNum = -1,
                            ClassCode = _futures
                        });
                    }

                    // The state is overwritten after the check, so the next trade compares against
                    // this one.
                    _futureTrades[trade.Symbol].Price = Convert.ToDouble(trade.Price);
                    _futureTrades[trade.Symbol].Time = trade.TradeTime;
                    _futureTrades[trade.Symbol].IsBuy = trade.Side == BitmexSide.Buy;
                }

                // The real tick follows any filler tick; its TradeDateTime is the receive time
                // from DateTime.UtcNow, while the Securities record below uses the trade's own
                // time.
                _abstractTerminal.QueueTicks.Enqueue(new Tick
                {
                    Volume = trade.Amount * trade.Price,
                    Qty = trade.Amount,
                    TradeDateTime = DateTime.UtcNow,
                    Price = trade.Price,
                    IsBuy = trade.Side == BitmexSide.Buy,
                    Symbol = trade.Symbol,
                    TradeNum = -1,
                    ClassCode = _futures
                });

                // Every trade also refreshes the instrument, setting both ClosePrice and LastPrice
                // to the trade price.
                _abstractTerminal.QueueSecurities.Enqueue(new Securities
                {
                    Symbol = trade.Symbol,
                    ClassCode = _futures,
                    ClosePrice = trade.Price,
                    LastPrice = trade.Price,
                    TimeLastChange = trade.TradeTime
                });
            },
            result =>
            {
                if (!string.IsNullOrEmpty(result.Message))
                {
                    _queueMessage.PostMessage(result.Message);
                }
            },
            token);
    }

    /// <summary>
    /// Subscribe on funding.
    /// </summary>
    /// <param name="symbol">Money name.</param>
    /// <param name="token">Flag.</param>
    public async Task SubscribeToFutureFundingAsync(string symbol, CancellationToken token = default)
    {
        await _socketPublicService.SubscribeToFutureFundingAsync(
            symbol,
            funding =>
            {
                // Funding updates enqueue only the symbol and class code; no value from the
                // funding record is copied.
                _abstractTerminal.QueueSecurities.Enqueue(new Securities
                {
                    Symbol = funding.Symbol,
                    ClassCode = _futures
                });
            },
            result =>
            {
                if (!string.IsNullOrEmpty(result.Message))
                {
                    _queueMessage.PostMessage(result.Message);
                }
            },
            token);
    }

    /// <summary>
    /// Subscribe on spot.
    /// </summary>
    /// <param name="symbol">Money name.</param>
    /// <param name="token">Flag.</param>
    public async Task SubscribeToSpotTradeAsync(string symbol, CancellationToken token = default)
    {
        await _socketPublicService.SubscribeToSpotTradeAsync(
            symbol,
            trade =>
            {
                // Keyed by the raw symbol with its underscore, while every outgoing item uses the
                // stripped name.
                if (!_spotTrades.ContainsKey(trade.Symbol))
                {
                    _spotTrades.Add(trade.Symbol, new BreakenTrades { Price = Convert.ToDouble(trade.Price), Time = trade.TradeTime });
                }
                else
                {
                    // Same minute check as the futures callback: a stored 12:59:40 against a clock
                    // of 13:00:05 gives 59 against 0, so a zero-quantity tick at the previous
                    // price goes out first.
                    if (DateTime.UtcNow.Minute != _spotTrades[trade.Symbol].Time.Minute)
                    {
                        _abstractTerminal.QueueTicks.Enqueue(new Tick
                        {
                            Volume = 0,
                            Qty = 0,
                            TradeDateTime = trade.TradeTime,
                            Price = _spotTrades[trade.Symbol].Price,
                            IsBuy = _spotTrades[trade.Symbol].IsBuy,
                            Symbol = trade.Symbol.Replace("_", string.Empty),
                            TradeNum = -1,
                            ClassCode = _spot
                        });
                    }

                    _spotTrades[trade.Symbol].Price = Convert.ToDouble(trade.Price);
                    _spotTrades[trade.Symbol].Time = trade.TradeTime;
                    _spotTrades[trade.Symbol].IsBuy = trade.Side == BitmexSide.Buy;
                }

                // The spot tick keeps the trade's own time. Volume is amount times price; for
                // example 0.5 at 60000 gives 30000.
                _abstractTerminal.QueueTicks.Enqueue(new Tick
                {
                    Volume = trade.Amount * trade.Price,
                    Qty = trade.Amount,
                    TradeDateTime = trade.TradeTime,
                    Price = trade.Price,
                    IsBuy = trade.Side == BitmexSide.Buy,
                    Symbol = trade.Symbol.Replace("_", string.Empty),
                    TradeNum = -1,
                    ClassCode = _spot
                });

                _abstractTerminal.QueueSecurities.Enqueue(new Securities
                {
                    Symbol = trade.Symbol.Replace("_", string.Empty),
                    ClassCode = _spot,
                    ClosePrice = trade.Price,
                    LastPrice = trade.Price,
                    TimeLastChange = trade.TradeTime
                });
            },
            result =>
            {
                if (!string.IsNullOrEmpty(result.Message))
                {
                    _queueMessage.PostMessage(result.Message);
                }
            },
            token);
    }

    #endregion

    #region PrivateSubscribe

    /// <summary>
    /// Subscribes to a user data streams on Bitmex.
    /// </summary>
    /// <param name="token">Flag.</param>
    public async Task SubscribeToUserDataAsync(CancellationToken token = default)
    {
        // A public-mode instance returns here without subscribing or throwing.
        if (_socketPrivateService == null)
        {
            return;
        }
        
        // Streams open one after another in the order orders, trades, wallet, position; each await
        // finishes before the next starts.
        await SubscribeToOrdersAsync(token);

        await SubscribeToUserTradesAsync(token);
        
        await SubscribeToWalletAsync(token);

        await SubscribeToPositionAsync(token);
    }

    /// <summary>
    /// Unsubscribes from the user data streams on Bitmex.
    /// </summary>
    public async Task UnsubscribeFromUserDataAsync()
    {
        // Ends every private subscription through the service in one call rather than stream by
        // stream.
        await _socketPrivateService.UnsubscribeAllAsync();
    }

    /// <summary>
    /// User orders.
    /// </summary>
    /// <param name="token">Flag.</param>
    private async Task SubscribeToOrdersAsync(CancellationToken token = default)
    {
        // Nothing here filters by instrument; every order update the stream delivers is converted
        // according to its status.
        await _socketPrivateService.SubscribeToUserOrdersAsync(
            orderData =>
            {
                // Status picks one of three branches; statuses other than New, Canceled, Expired,
                // PartiallyFilled and Filled enqueue and log nothing.
                if (orderData.Status == BitmexOrderStatus.New)
                {
                    // A new order is reported active with nothing filled, so QuantityRemaining
                    // equals Quantity. The class code follows the underscore rule: "XBT_USDT" is
                    // spot, "XBTUSD" is futures.
                    _abstractTerminal.QueueOrders.Enqueue(new Orders
                    {
                        Status = EnumOrderStatus.Active,
                        Account = _socketPrivateService.BitmexSetting.Key,
                        ClientCode = _socketPrivateService.BitmexSetting.SecretKey,
                        QuantityRemaining = orderData.Quantity,
                        Price = orderData.Price,
                        UserId = orderData.ClientOrderId ?? string.Empty,
                        OrderId = orderData.OrderId,
                        Time = orderData.UpdateTime,
                        Symbol = orderData.Symbol.Replace("_", string.Empty),
                        ClassCode = orderData.Symbol.Contains('_') ? _spot : _futures,
                        Quantity = orderData.Quantity,
                        Operation = orderData.Side == BitmexSide.Buy ? EnumOperation.Buy : EnumOperation.Sell
                    });

                    // In the log text the Balance label carries the ordered quantity and the
                    // Quantity label carries the unfilled remainder.
                    ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = "Socket (User order)",
                        ActionTime = orderData.UpdateTime,
                        ExchangeName = orderData.Symbol.Contains('_') ? _spot : _futures,
                        Message = $"Symbol: {orderData.Symbol}, " +
                                  $"Status: {EnumOrderStatus.Active}, " +
                                  $"Number: {orderData.OrderId}, " +
                                  $"Id: {orderData.ClientOrderId}, " +
                                  $"Balance: {orderData.Quantity}, Quantity: {orderData.Quantity - orderData.QuantityFilled}, Operation: {orderData.Side}"
                    });
                }

                // Expired orders map to the same Cancel status as canceled ones, with the update
                // time used as the cancel time.
                if (orderData.Status == BitmexOrderStatus.Canceled || orderData.Status == BitmexOrderStatus.Expired)
                {
                    // The remaining quantity is what was left unfilled; for example 10 ordered
                    // with 4 filled gives 6.
                    _abstractTerminal.QueueOrders.Enqueue(new Orders
                    {
                        Status = EnumOrderStatus.Cancel,
                        Account = _socketPrivateService.BitmexSetting.Key,
                        ClientCode = _socketPrivateService.BitmexSetting.SecretKey,
                        UserId = orderData.ClientOrderId ?? string.Empty,
                        Symbol = orderData.Symbol.Replace("_", string.Empty),
                        ClassCode = orderData.Symbol.Contains('_') ? _spot : _futures,
                        Time = orderData.UpdateTime,
                        OrderId = orderData.OrderId,
                        QuantityRemaining = orderData.Quantity - orderData.QuantityFilled,
                        CancelOrderTime = orderData.UpdateTime,
                        Price = orderData.Price,
                        Quantity = orderData.Quantity,
                        Operation = orderData.Side == BitmexSide.Buy ? EnumOperation.Buy : EnumOperation.Sell
                    });

                    ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = "Socket (User order)",
                        ActionTime = orderData.UpdateTime,
                        ExchangeName = orderData.Symbol.Contains('_') ? _spot : _futures,
                        Message = $"Symbol: {orderData.Symbol}, " +
                                  $"Status: {EnumOrderStatus.Cancel}, " +
                                  $"Number: {orderData.OrderId}, " +
                                  $"Id: {orderData.ClientOrderId}, " +
                                  $"Balance: {orderData.Quantity}, Quantity: {orderData.Quantity - orderData.QuantityFilled}, Operation: {orderData.Side}"
                    });
                }

                // Both fill statuses share this branch; only Filled becomes Performed, while a
                // partial fill stays Active with QuantityRemaining reduced, for example 10 ordered
                // and 3 filled gives 7.
                if (orderData.Status == BitmexOrderStatus.PartiallyFilled || orderData.Status == BitmexOrderStatus.Filled)
                {
                    _abstractTerminal.QueueOrders.Enqueue(new Orders
                    {
                        Status = orderData.Status == BitmexOrderStatus.Filled ? EnumOrderStatus.Performed : EnumOrderStatus.Active,
                        Account = _socketPrivateService.BitmexSetting.Key,
                        ClientCode = _socketPrivateService.BitmexSetting.SecretKey,
                        Quantity = orderData.Quantity,
                        UserId = orderData.ClientOrderId ?? string.Empty,
                        QuantityRemaining = orderData.Quantity - orderData.QuantityFilled,
                        OrderId = orderData.OrderId,
                        Operation = orderData.Side == BitmexSide.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                        Price = orderData.Price,
                        Time = orderData.UpdateTime,
                        Symbol = orderData.Symbol.Replace("_", string.Empty),
                        ClassCode = orderData.Symbol.Contains('_') ? _spot : _futures
                    });

                    ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = "Socket (User order)",
                        ActionTime = orderData.UpdateTime,
                        ExchangeName = orderData.Symbol.Contains('_') ? _spot : _futures,
                        Message = $"Symbol: {orderData.Symbol}, " +
                                  $"Status: {(orderData.Status == BitmexOrderStatus.Filled ? EnumOrderStatus.Performed : EnumOrderStatus.Active)}, " +
                                  $"Number: {orderData.OrderId}, " +
                                  $"Id: {orderData.ClientOrderId}, " +
                                  $"Balance: {orderData.Quantity}, Quantity: {orderData.Quantity - orderData.QuantityFilled}, Operation: {orderData.Side}"
                    });
                }
            },
            token);
    }

    /// <summary>
    /// User trades.
    /// </summary>
    /// <param name="token">Flag.</param>
    private async Task SubscribeToUserTradesAsync(CancellationToken token = default)
    {
        await _socketPrivateService.SubscribeToUserTradesAsync(
            userTrade =>
            {
                // Each user trade becomes one Deal whose volume is quantity times price, for
                // example 2 at 150.5 gives 301. The side is compared with Enums.BitmexDirection
                // rather than the BitmexSide used for orders.
                _abstractTerminal.QueueDeals.Enqueue(new Deal
                {
                    Account = _socketPrivateService.BitmexSetting.Key,
                    ClientCode = _socketPrivateService.BitmexSetting.SecretKey,
                    Quantity = userTrade.Quantity,
                    Volume = userTrade.Quantity * userTrade.Price,
                    OrderId = userTrade.OrderId,
                    TradeId = userTrade.TradeId,
                    Price = userTrade.Price,
                    DateTrade = userTrade.Timestamp,
                    ClassCode = userTrade.Symbol.Contains('_') ? _spot : _futures,
                    Symbol = userTrade.Symbol.Replace("_", string.Empty),
                    Operation = userTrade.Side == Enums.BitmexDirection.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                });

                // Logged for every trade with the raw symbol, underscore included.
                ConnectorLogger.WriteLog(new MessageModel
                {
                    ActionName = "Socket (User trade)",
                    ActionTime = userTrade.Timestamp,
                    ExchangeName = userTrade.Symbol.Contains('_') ? _spot : _futures,
                    Message = $"Symbol: {userTrade.Symbol}, " +
                              $"Order: {userTrade.OrderId}, " +
                              $"NumberTrade: {userTrade.TradeId}, " +
                              $"Volume: {userTrade.Quantity * userTrade.Price}, Quantity: {userTrade.Quantity}, Operation: {userTrade.Side}"
                });
            },
            token);
    }

    /// <summary>
    /// User wallet.
    /// </summary>
    /// <param name="token">Flag.</param>
    private async Task SubscribeToWalletAsync(CancellationToken token = default)
    {
        await _socketPrivateService.SubscribeToWalletAsync(
            walletStream =>
            {
                // Each wallet update goes through AddMoneyLimit rather than a queue, and the asset
                // is uppercased so names with different letter case map to one currency.
                _abstractTerminal.AddMoneyLimit(new MoneyLimit
                {
                    Account = _socketPrivateService.BitmexSetting.Key,
                    ClientCode = _socketPrivateService.BitmexSetting.SecretKey,
                    Currency = walletStream.Asset.ToUpper(),
                    Balance = walletStream.AllBalance,
                    FreeMoney = walletStream.AvailableBalance,
                    Exchange = "Bitmex"
                });
            },
            token);
    }

    /// <summary>
    /// User position.
    /// </summary>
    /// <param name="token">Flag.</param>
    private async Task SubscribeToPositionAsync(CancellationToken token = default)
    {
        await _socketPrivateService.SubscribeToPositionAsync(
            positionStream =>
            {
                // Every position is tagged as futures whether or not its symbol had an underscore,
                // and Balance takes the position quantity.
                _abstractTerminal.AddPosition(new PositionSymbol
                {
                    Account = _socketPrivateService.BitmexSetting.Key,
                    ClientCode = _socketPrivateService.BitmexSetting.SecretKey,
                    ClassCode = _futures,
                    Symbol = positionStream.Symbol.Replace("_", string.Empty),
                    NameSymbol = positionStream.Symbol.Replace("_", string.Empty),
                    Balance = positionStream.Quantity
                });
            },
            token);
    }

    #endregion
}
