/*
 * Connects a Commex socket service to the trading terminal, turning exchange events into terminal
 * models and handing them to the terminal's queues or add methods. Public trades become a Tick
 * plus a Securities price update, and order-book updates become a Glass. Private order updates
 * become Orders and Deal records, balance updates become MoneyLimit entries, and futures position
 * updates become PositionSymbol entries. Which constructor is used decides whether the instance
 * serves public or private data; the other service field stays null. Connection events from the
 * service post a localized message, and a loss also marks the terminal disconnected and raises its
 * connection result event.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Adapter;
using Connector.CryptoExchanges.Commex.Enums;
using Connector.CryptoExchanges.Commex.Interfaces;
using Connector.CryptoExchanges.Commex.Models;
using Connector.Logger;
using Connector.Logger.Models;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;

namespace Connector.CryptoExchanges.Commex;

/// <summary>
/// Each instance holds exactly one of the two socket services. The public subscription methods need
/// an instance built with the public service, and SubscribeToUserDataAsync does work only with the
/// private one. Every model produced here is stamped with one of the two fixed class-code labels
/// below.
/// </summary>
public class CommexSocket
{
    private readonly ISocketPublicService    _socketPublicService;
    private readonly ISocketPrivateService   _socketPrivateService;
    private readonly AbstractTerminal        _abstractTerminal;
    private readonly QueueMessage            _queueMessage;
    /// <summary>
    /// Set by the constructor, but SubscribeToPublicAsync and UnsubscribeFromPublicAsync overwrite
    /// it on every call. The value passed to those methods therefore decides whether order-book
    /// streams are included.
    /// </summary>
    private          bool                    _isOrderBookConnect;
    /// <summary>
    /// Receives the bool argument of the public trade-connection loss event. Nothing in this class
    /// sets it back.
    /// </summary>
    public           bool                    LostConnectionPublic  { get; set; }
    /// <summary>
    /// Set to true when the public trade connection is restored. It is not cleared anywhere in this
    /// class, so whoever reads it has to reset it.
    /// </summary>
    public           bool                    ReconnectEndPublic    { get; set; }
    public           bool                    LostConnection        { get; set; }
    /// <summary>
    /// Set to true when the private user-account connection is restored. As with
    /// ReconnectEndPublic, nothing here sets it back to false.
    /// </summary>
    public           bool                    ReconnectEnd          { get; set; }
    /// <summary>
    /// Instruments are routed to spot or futures by comparing their ClassCode with these labels
    /// using ordinal ==. An instrument whose code differs in any character, including case, is
    /// skipped by the subscribe and unsubscribe methods.
    /// </summary>
    private readonly string                  _spot                 = "Commex (Spot)";
    private readonly string                  _futures              = "Commex (Futures)";

    /// <summary>
    /// Public-data constructor. The private service stays null, so IsPrivate returns false and
    /// GetTypeMarket reports Spot for this instance.
    /// </summary>
    public CommexSocket(ISocketPublicService socketPublicService, QueueMessage queueMessage, AbstractTerminal abstractTerminal, bool isOrderBookConnect = false)
    {
        _socketPublicService        = socketPublicService;
        _abstractTerminal           = abstractTerminal;
        _queueMessage               = queueMessage;
        _isOrderBookConnect         = isOrderBookConnect;

        // These handlers stay attached for the whole life of the object, because nothing in this
        // class removes them.
        _socketPublicService.LostTradeConnection     += LostPublicConnection;
        _socketPublicService.RestoredTradeConnection += RestoredPublicConnection;
    }
    
    /// <summary>
    /// Private-data constructor. The public service field stays null, so the public subscribe and
    /// unsubscribe methods cannot run on an instance built this way.
    /// </summary>
    public CommexSocket(ISocketPrivateService socketPrivateService, QueueMessage queueMessage, AbstractTerminal abstractTerminal)
    {
        _socketPrivateService       = socketPrivateService;
        _abstractTerminal           = abstractTerminal;
        _queueMessage               = queueMessage;

        _socketPrivateService.LostUserAccountConnection     += LostUserAccountConnection;
        _socketPrivateService.RestoredUserAccountConnection += RestoredUserAccountConnection;
    }

    /// <summary>
    /// The TimeSpan from the service is appended after the localized text. For example, an outage
    /// of 12 seconds is posted as "Commex: &lt;restored text&gt; 00:00:12".
    /// </summary>
    private void RestoredUserAccountConnection(TimeSpan obj)
    {
        _queueMessage.PostMessage($"Commex: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredKey)} {obj}");
        // Only this flag changes on restore. Terminal.IsConnect is not set back to true here.
        ReconnectEnd = true;
    }

    /// <summary>
    /// The bool carried by the event is ignored here, unlike in LostPublicConnection, which stores
    /// it.
    /// </summary>
    private void LostUserAccountConnection(bool obj)
    {
        _queueMessage.PostMessage("Commex: " + LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostKey));
        // IsConnect is cleared before the event is raised, so listeners that read IsConnect inside
        // the event already see false. Swapping these two lines would change what they observe.
        _abstractTerminal.IsConnect = false;
        _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
    }

    private void RestoredPublicConnection(TimeSpan obj)
    {
        _queueMessage.PostMessage($"Commex: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredTickerKey)} {obj}");
        // Mirrors RestoredUserAccountConnection for the public trade stream, but sets the public
        // flag and uses the ticker variant of the message.
        ReconnectEndPublic = true;
    }

    private  void LostPublicConnection(bool obj)
    {
        _queueMessage.PostMessage("Commex: " + LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostTickerKey));
        // The flag is stored before the terminal is marked disconnected and the connection result
        // event is raised.
        LostConnectionPublic               = obj;
        _abstractTerminal.IsConnect = false;
        _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
    }
    
    /// <summary>
    /// True only for instances built with the private-service constructor.
    /// </summary>
    public bool IsPrivate() => _socketPrivateService != null;
    
    public CommexTypeMarket GetTypeMarket()
    {
        // Public instances always report Spot, even when they carry futures subscriptions. Private
        // instances report the market type from their service settings.
        return _socketPrivateService == null ? CommexTypeMarket.Spot : _socketPrivateService.CommexSetting.CommexTypeMarket;
    }

    #region Public methods

    /// <summary>
    /// Подписка на публичные данные
    /// </summary>
    /// <param name="avalibleInstruments">Инструменты для подписки</param>
    /// <param name="isOrderBookConnect">Подключаться к стакану</param>
    public async Task SubscribeToPublicAsync(List<AvalibleInstrumentsModel> avalibleInstruments,
                                             bool                           isOrderBookConnect = false)
    {
        // This replaces the flag given to the constructor, and UnsubscribeFromPublicAsync later
        // reads its own argument the same way. Passing different flags to the two calls leaves
        // order books subscribed or tries to remove ones never added.
        _isOrderBookConnect = isOrderBookConnect;

        // Instruments are split by ClassCode, and their symbols are kept in list order. A symbol
        // listed twice is subscribed twice, and instruments with any other class code are ignored.
        var spotSymbols = avalibleInstruments.Where(x => x.ClassCode == _spot).Select(x => x.Symbol).ToList();

        var futuresSymbols = avalibleInstruments.Where(x => x.ClassCode == _futures).Select(x => x.Symbol).ToList();

        // With an empty list the loop is skipped. The same holds without the Any check, so the
        // guard changes nothing.
        if (spotSymbols.Any())
        {
            // Subscriptions run one after another: for each symbol the trade stream is awaited
            // before its order book. An exception from any call ends the method, so later symbols
            // are left unsubscribed and SubscribeToPublicEvents is not reached.
            foreach (var symbol in spotSymbols)
            {
                await SubscribeToSpotTradeAsync(symbol);
                if (_isOrderBookConnect) await SubscribeToSpotOrderBookAsync(symbol);
            }
        }

        if (futuresSymbols.Any())
        {
            foreach (var symbol in futuresSymbols)
            {
                await SubscribeToFutureTradeAsync(symbol);
                if (_isOrderBookConnect) await SubscribeToFutureOrderBookAsync(symbol);
            }
        }
        
        // Called once after every spot and futures subscription has been awaited. It runs even
        // when neither list had a symbol.
        _socketPublicService.SubscribeToPublicEvents();
    }

    /// <summary>
    /// Отписка от подписки на публичные данные
    /// </summary>
    /// <param name="avalibleInstruments">Инструменты для отписки</param>
    /// <param name="isOrderBookConnect">Подключаться к стакану</param>
    public async Task UnsubscribeFromPublicAsync(List<AvalibleInstrumentsModel> avalibleInstruments,
                                                 bool                           isOrderBookConnect = false)
    {
        // Must receive the same order-book flag that was used when subscribing, so that the
        // order-book streams are removed as well.
        _isOrderBookConnect = isOrderBookConnect;

        var spotSymbols = avalibleInstruments.Where(x => x.ClassCode == _spot).Select(x => x.Symbol).ToList();

        var futuresSymbols = avalibleInstruments.Where(x => x.ClassCode == _futures).Select(x => x.Symbol).ToList();

        // There is no Any guard here; empty lists simply skip the loops. No counterpart of
        // SubscribeToPublicEvents is called after unsubscribing.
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
    /// Подписка на стакан торговых инструментов для фьючерсов
    /// </summary>
    /// <param name="symbol">Инструмент</param>
    /// <param name="token">Токен</param>
    /// <returns></returns>
    public async Task SubscribeToFutureOrderBookAsync(string symbol, CancellationToken token = default)
    {
        // The first callback runs for every order-book update the service delivers. The second
        // callback receives the subscription result and posts its message to the queue when the
        // message is non-empty. The token is passed straight to the service.
        await _socketPublicService.SubscribeToFutureOrderBookAsync(symbol, orderBook =>
            {
                // A new Glass is built for every update. Its symbol comes from the update itself,
                // not from the symbol argument.
                var glass = new Glass { ClassCode = _futures, Symbol = orderBook.Symbol };
                
                var quotationsSell = new List<GlassQuotation>();
                var quotationsBuy  = new List<GlassQuotation>();
                
                // Asks become sell quotations with IsBuy left at its default of false, and bids
                // become buy quotations with IsBuy true. Each side keeps the order of the update.
                // For example, an update with two asks and three bids yields two sell entries and
                // three buy entries.
                foreach (var ask in orderBook.Asks)
                {
                    quotationsSell.Add(new GlassQuotation
                    {
                        Price = ask.Price,
                        Qty   = ask.Quantity,
                    });
                }

                foreach (var bid in orderBook.Bids)
                {
                    quotationsBuy.Add(new GlassQuotation
                    {
                        Price = bid.Price,
                        Qty   = bid.Quantity,
                        IsBuy = true
                    });
                }
                
                // Quotations are collected in local lists and then appended in one step. The
                // terminal passed to the constructor must be a CommexConnector, because the cast
                // on the next statement throws InvalidCastException for any other
                // AbstractTerminal.
                glass.QuotationsBuy.AddRange(quotationsBuy);
                glass.QuotationsSell.AddRange(quotationsSell);
                ((CommexConnector)_abstractTerminal).UpdateGlass(glass);
            },
            result =>
            {
                // Only a non-empty result message is posted, so an empty or null message produces
                // no queue entry.
                if (!string.IsNullOrEmpty(result.Message)) _queueMessage.PostMessage(result.Message);
            }, token);
    }

    /// <summary>
    /// Подписка на стакан торговых инструментов для спота
    /// </summary>
    /// <param name="symbol">Инструмент</param>
    /// <param name="token">Токен</param>
    /// <returns></returns>
    public async Task SubscribeToSpotOrderBookAsync(string symbol, CancellationToken token = default)
    {
        // Same conversion as SubscribeToFutureOrderBookAsync, except that the Glass is stamped
        // with the spot class code and the spot stream of the service is used.
        await _socketPublicService.SubscribeToSpotOrderBookAsync(symbol, orderBook =>
            {
                var glass = new Glass { ClassCode = _spot, Symbol = orderBook.Symbol };
                
                var quotationsSell = new List<GlassQuotation>();
                var quotationsBuy  = new List<GlassQuotation>();
                
                foreach (var ask in orderBook.Asks)
                {
                    quotationsSell.Add(new GlassQuotation
                    {
                        Price = ask.Price,
                        Qty   = ask.Quantity,
                    });
                }

                foreach (var bid in orderBook.Bids)
                {
                    quotationsBuy.Add(new GlassQuotation
                    {
                        Price = bid.Price,
                        Qty   = bid.Quantity,
                        IsBuy = true
                    });
                }
                
                glass.QuotationsBuy.AddRange(quotationsBuy);
                glass.QuotationsSell.AddRange(quotationsSell);
                ((CommexConnector)_abstractTerminal).UpdateGlass(glass);
            },
            result =>
            {
                if (!string.IsNullOrEmpty(result.Message)) _queueMessage.PostMessage(result.Message);
            }, token);
    }
    
    /// <summary>
    /// Подписка на тиковые данные для фьючерсов
    /// </summary>
    /// <param name="symbol">Монета</param>
    /// <param name="token">Токен</param>
    public async Task SubscribeToFutureTradeAsync(string symbol, CancellationToken token = default)
    {
        // Each futures trade produces two queue entries: a Tick for the tape and a Securities
        // record that updates the instrument's price.
        await _socketPublicService.SubscribeToFutureTradeAsync(symbol, trade =>
                                                                        {
                                                                            // Volume is amount times price; for example, 0.5
                                                                            // traded at 60000 gives 30000. IsBuy is true only
                                                                            // when Side equals Buy, so any other side is
                                                                            // recorded as a sell. No trade number is taken from
                                                                            // the update, and TradeNum is always written as -1.
                                                                            _abstractTerminal.QueueTicks.Enqueue(new Tick
                                                                                                                 {
                                                                                                                     Volume = trade.Amount * trade.Price,
                                                                                                                     Qty    = trade.Amount,
                                                                                                                     TradeDateTime = trade.TradeTime,
                                                                                                                     Price  = trade.Price,
                                                                                                                     IsBuy  = trade.Side == CommexDirection.Buy,
                                                                                                                     Symbol = trade.Symbol,
                                                                                                                     TradeNum = -1,
                                                                                                                     ClassCode = _futures
                                                                                                                 });

                                                                            // The trade price is written to both ClosePrice and
                                                                            // LastPrice, and the trade time becomes
                                                                            // TimeLastChange.
                                                                            _abstractTerminal.QueueSecurities.Enqueue(new  Securities()
                                                                                                                      {
                                                                                                                          Symbol = trade.Symbol,
                                                                                                                          ClassCode = _futures,
                                                                                                                          ClosePrice = trade.Price,
                                                                                                                          LastPrice = trade.Price,
                                                                                                                          TimeLastChange = trade.TradeTime
                                                                                                                          
                                                                                                                          
                                                                                                                      });
                                                                        }
            , result =>
            {
                // The subscription result is handled the same way as for order books: only a
                // non-empty message is posted.
                if (!string.IsNullOrEmpty(result.Message)) _queueMessage.PostMessage(result.Message);
            }, token);
    }
    
    /// <summary>
    /// Подписка на тиковые данные для спота
    /// </summary>
    /// <param name="symbol">Монета</param>
    /// <param name="token">Токен</param>
    public async Task SubscribeToSpotTradeAsync(string symbol, CancellationToken token = default)
    {
        // Same as SubscribeToFutureTradeAsync, but both records carry the spot class code and the
        // spot trade stream is used.
        await _socketPublicService.SubscribeToSpotTradeAsync(symbol, trade =>
                                                                        {
                                                                            _abstractTerminal.QueueTicks.Enqueue(new Tick
                                                                                                                 {
                                                                                                                     Volume = trade.Amount * trade.Price,
                                                                                                                     Qty    = trade.Amount,
                                                                                                                     TradeDateTime = trade.TradeTime,
                                                                                                                     Price  = trade.Price,
                                                                                                                     IsBuy  = trade.Side == CommexDirection.Buy,
                                                                                                                     Symbol = trade.Symbol,
                                                                                                                     TradeNum = -1,
                                                                                                                     ClassCode = _spot
                                                                                                                 });

                                                                            _abstractTerminal.QueueSecurities.Enqueue(new  Securities()
                                                                                                                      {
                                                                                                                          Symbol = trade.Symbol,
                                                                                                                          ClassCode = _spot,
                                                                                                                          ClosePrice = trade.Price,
                                                                                                                          LastPrice = trade.Price,
                                                                                                                          TimeLastChange = trade.TradeTime
                                                                                                                          
                                                                                                                      });
                                                                        }
                                                , result =>
                                                  {
                                                      // As in the futures version, an empty or null result
                                                      // message posts nothing.
                                                      if (!string.IsNullOrEmpty(result.Message)) _queueMessage.PostMessage(result.Message);
                                                  }, token);
    }

    #endregion Public methods

    #region Private methods
    
    /// <summary>
    /// Подписка на приватные данные пользователя
    /// </summary>
    /// <param name="token">Токен</param>
    public async Task SubscribeToUserDataAsync(CancellationToken token = default)
    {
        // On a public instance this returns without subscribing and without reporting anything.
        if(_socketPrivateService == null) return;

        // Only Spot and Futures settings subscribe. Any other market type leaves the method
        // without doing anything.
        if (_socketPrivateService.CommexSetting.CommexTypeMarket == CommexTypeMarket.Spot)
            await SubscribeToSpotUserDataAsync(token);
        else if (_socketPrivateService.CommexSetting.CommexTypeMarket == CommexTypeMarket.Futures) 
            await SubscribeToFutureUserDataAsync(token);
    }
    
    /// <summary>
    /// Подписка на приватные данные пользователя спот
    /// </summary>
    /// <param name="token">Токен</param>
    private async Task SubscribeToSpotUserDataAsync(CancellationToken token = default)
    {
        // Order updates are sorted by status. New becomes a pending order; Canceled, Expired and
        // Rejected become a cancelled order; Filled and PartiallyFilled become a Deal followed by
        // an order status update. Any other status produces nothing. The second callback turns
        // balance updates into money limits.
        await _socketPrivateService.SubscribeToSpotUserDataUpdatesAsync(order =>
        {
            if (order.Status == global::Commex.Net.Enums.CommexOrderStatus.New)
            {
                // For a new spot order the full Quantity is written as the remaining quantity. For
                // example, a new order for 10 is queued Pending with 10 remaining.
                _abstractTerminal.QueueOrders.Enqueue(new Orders
                                                      {
                                                          Status         = EnumOrderStatus.Pending,
                                                          Account        = _socketPrivateService.CommexSetting.Key,
                                                          ClientCode     = _socketPrivateService.CommexSetting.SecretKey,
                                                          UserId         = order.ClientOrderId ?? string.Empty,
                                                          OrderId        = $"{order.OrderId}",
                                                          Time           = order.UpdateTime,
                                                          Symbol         = order.Symbol,
                                                          ClassCode      = _spot,
                                                          Quantity       = order.Quantity,
                                                          QuantityRemaining               = order.Quantity,
                                                          Price          = order.Price,
                                                          Operation      = order.Side == global::Commex.Net.Enums.CommexOrderSide.Buy ? EnumOperation.Buy : EnumOperation.Sell
                                                        });

                // The log line prints Quantity in both its Balance and Quantity fields.
                ConnectorLogger.WriteLog(new MessageModel
                                  {
                                      ActionName   = "Socket (User order)",
                                      ActionTime   = order.UpdateTime,
                                      ExchangeName = "Binance (Spot)",
                                      Message      = $"Symbol: {order.Symbol}, Status: {EnumOrderStatus.Pending}, Number: {order.OrderId}, Id: {order.ClientOrderId}, Balance: {order.Quantity}, Quantity: {order.Quantity}, Operation: {order.Side}"
                                  });
            }
            else if (order.Status == global::Commex.Net.Enums.CommexOrderStatus.Canceled ||
                     order.Status == global::Commex.Net.Enums.CommexOrderStatus.Expired  ||
                     order.Status == global::Commex.Net.Enums.CommexOrderStatus.Rejected)
            {
                
                // The remaining quantity is Quantity minus QuantityFilled; for example, 10 ordered
                // with 4 filled is queued as cancelled with 6 left. Only this branch upper-cases
                // the symbol, and the update time is also written as the cancel time.
                _abstractTerminal.QueueOrders.Enqueue(new Orders
                                                      {

                                                          Status          = EnumOrderStatus.Cancel,
                                                          Account         = _socketPrivateService.CommexSetting.Key,
                                                          ClientCode      = _socketPrivateService.CommexSetting.SecretKey,
                                                          UserId          = order.ClientOrderId ?? string.Empty,
                                                          Symbol          = order.Symbol.ToUpper(),
                                                          ClassCode       = _spot,
                                                          Time            = order.UpdateTime,
                                                          OrderId         = $"{order.OrderId}",
                                                          QuantityRemaining               = order.Quantity - order.QuantityFilled,
                                                          CancelOrderTime = order.UpdateTime,
                                                          Price                   = order.Price,
                                                          Quantity                = order.Quantity,
                                                          Operation               = order.Side == global::Commex.Net.Enums.CommexOrderSide.Buy  ? EnumOperation.Buy : EnumOperation.Sell
                                                      });
                
                // The logged Balance and Quantity both show the original order quantity, not the
                // unfilled remainder.
                ConnectorLogger.WriteLog(new MessageModel
                                  {
                                      ActionName   = "Socket (User order)",
                                      ActionTime   = order.UpdateTime,
                                      ExchangeName = "Binance (Spot)",
                                      Message      = $"Symbol: {order.Symbol}, Status: {EnumOrderStatus.Cancel}, Number: {order.OrderId}, Id: {order.ClientOrderId}, Balance: {order.Quantity}, Quantity: {order.Quantity}, Operation: {order.Side}"
                                  });
            
            }
            else if (order.Status == global::Commex.Net.Enums.CommexOrderStatus.Filled ||
                     order.Status == global::Commex.Net.Enums.CommexOrderStatus.PartiallyFilled)
            {
                // The Deal describes only the latest fill, not the running total: it uses the last
                // fill price and quantity, converted to double. For example, a last fill of 0.2 at
                // 100 gives a Volume of 20. IsMaker is copied from BuyerIsMaker.
                _abstractTerminal.QueueDeals.Enqueue(new Deal
                                                     {
                                                         Account     = _socketPrivateService.CommexSetting.Key,
                                                         ClientCode  = _socketPrivateService.CommexSetting.SecretKey,
                                                         Operation   = order.Side == global::Commex.Net.Enums.CommexOrderSide.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                                                         Price       = Convert.ToDouble(order.LastPriceFilled),
                                                         Symbol      = order.Symbol,
                                                         OrderId     = $"{order.OrderId}",
                                                         TradeId     = $"{order.TradeId}",
                                                         DateTrade   = order.UpdateTime,
                                                         ClassCode   = _spot,
                                                         Quantity    = Convert.ToDouble(order.LastQuantityFilled),
                                                         Volume      = Convert.ToDouble(order.LastQuantityFilled * order.LastPriceFilled),
                                                         IsMaker     = order.BuyerIsMaker
                                                     });

                // This partial Orders record carries only the identity, status and remaining
                // quantity. Status is Performed for Filled and Pending for PartiallyFilled; for
                // example, 1 ordered with 0.4 filled gives Pending with 0.6 left.
                _abstractTerminal.QueueOrders.Enqueue(new Orders
                                                      {
                                                          Status          = order.Status == global::Commex.Net.Enums.CommexOrderStatus.Filled ? EnumOrderStatus.Performed : EnumOrderStatus.Pending,
                                                          Account         = _socketPrivateService.CommexSetting.Key,
                                                          ClientCode      = _socketPrivateService.CommexSetting.SecretKey,
                                                          OrderId         = $"{order.OrderId}",
                                                          Symbol          = order.Symbol,
                                                          ClassCode       = _spot,
                                                          QuantityRemaining               = order.Quantity - order.QuantityFilled
                                                      });
                
                // The order log repeats the status choice made above, so the log and the queued
                // order always agree.
                ConnectorLogger.WriteLog(new MessageModel
                                  {
                                      ActionName   = "Socket (User order)",
                                      ActionTime   = order.UpdateTime,
                                      ExchangeName = "Binance (Spot)",
                                      Message      = $"Symbol: {order.Symbol}, Status: {(order.Status == global::Commex.Net.Enums.CommexOrderStatus.Filled ? EnumOrderStatus.Performed : EnumOrderStatus.Pending)}, Number: {order.OrderId}, Id: {order.ClientOrderId}, Balance: {order.Quantity}, Quantity: {order.Quantity}, Operation: {order.Side}"
                                  });
                
                // The trade log uses the same last-fill product as the Deal's Volume.
                ConnectorLogger.WriteLog(new MessageModel
                                  {
                                      ActionName   = "Socket (User trade)",
                                      ActionTime   = order.UpdateTime,
                                      ExchangeName = "Binance (Spot)",
                                      Message      = $"Symbol: {order.Symbol}, Order: {order.OrderId}, NumberTrade: {order.TradeId}, Volume: {(order.LastQuantityFilled * order.LastPriceFilled)}, Quantity: {order.LastQuantityFilled}, Operation: {order.Side}"
                                  });
            }
        },
        balance =>
        {
            // Each balance update adds a MoneyLimit for its asset, with AvailableBalance written
            // to both Balance and FreeMoney. Whether an existing limit for that asset is replaced
            // or added again is left to AddMoneyLimit.
            _abstractTerminal.AddMoneyLimit(new MoneyLimit { Account = _socketPrivateService.CommexSetting.Key, ClientCode = _socketPrivateService.CommexSetting.SecretKey, Currency = balance.Asset, Balance = balance.AvailableBalance, FreeMoney = balance.AvailableBalance, Exchange = _spot });
        }, token);
    }
    
    /// <summary>
    /// Подписка на приватные данные пользователя фьючерсов
    /// </summary>
    /// <param name="token">Токен</param>
    private async Task SubscribeToFutureUserDataAsync(CancellationToken token = default)
    {
        // Three callbacks are registered: order updates, balance updates and position updates.
        // Unlike the spot subscription, futures also feed positions to the terminal.
        await _socketPrivateService.SubscribeToFutureUserDataUpdatesAsync(
            orderUpdate =>
            {
                // Each handled status ends with return, so the branches behave like the else-if
                // chain in the spot handler. Statuses outside the three groups fall through and
                // produce nothing.
                if (orderUpdate.Status == global::Commex.Net.Enums.CommexOrderStatus.New)
                {
                    // Unlike the spot New branch, the remaining quantity here is Quantity minus
                    // QuantityFilled. For example, 5 ordered with 0 filled leaves 5.
                    _abstractTerminal.QueueOrders.Enqueue(new Orders
                                                          {
                                                              Status         = EnumOrderStatus.Pending,
                                                              Account        = _socketPrivateService.CommexSetting.Key,
                                                              ClientCode     = _socketPrivateService.CommexSetting.SecretKey,
                                                              UserId         = orderUpdate.ClientOrderId ?? string.Empty,
                                                              OrderId        = $"{orderUpdate.OrderId}",
                                                              QuantityRemaining              = orderUpdate.Quantity - orderUpdate.QuantityFilled,
                                                              Quantity       = orderUpdate.Quantity,
                                                              Price          = orderUpdate.Price,
                                                              Time           = orderUpdate.UpdateTime,
                                                              Symbol         = orderUpdate.Symbol,
                                                              ClassCode      = _futures,
                                                              Operation      =  orderUpdate.Side == global::Commex.Net.Enums.CommexOrderSide.Buy ? EnumOperation.Buy : EnumOperation.Sell
                                                          });

                    // The logged Quantity field holds the unfilled remainder, while Balance holds
                    // the full order quantity.
                    ConnectorLogger.WriteLog(new MessageModel
                                      {
                                          ActionName   = "Socket (User order)",
                                          ActionTime   = orderUpdate.UpdateTime,
                                          ExchangeName = "Binance (Futures)",
                                          Message      = $"Symbol: {orderUpdate.Symbol}, Status: {EnumOrderStatus.Pending}, Number: {orderUpdate.OrderId}, Id: {orderUpdate.ClientOrderId}, Balance: {orderUpdate.Quantity}, Quantity: {orderUpdate.Quantity - orderUpdate.QuantityFilled}, Operation: {orderUpdate.Side}"
                                      });
                    
                    return;
                }

                if (orderUpdate.Status == global::Commex.Net.Enums.CommexOrderStatus.Canceled ||
                    orderUpdate.Status == global::Commex.Net.Enums.CommexOrderStatus.Expired ||
                    orderUpdate.Status == global::Commex.Net.Enums.CommexOrderStatus.Rejected)
                {
                     _abstractTerminal.QueueOrders.Enqueue(new Orders
                                                           {
                                                               Status          = orderUpdate.Status == global::Commex.Net.Enums.CommexOrderStatus.Expired ? EnumOrderStatus.Cancel : EnumOrderStatus.Cancel,
                                                               Account         = _socketPrivateService.CommexSetting.Key,
                                                               ClientCode      = _socketPrivateService.CommexSetting.SecretKey,
                                                               UserId          = orderUpdate.ClientOrderId ?? string.Empty,
                                                               Symbol          = orderUpdate.Symbol,
                                                               ClassCode       = _futures,
                                                               Time            = orderUpdate.UpdateTime,
                                                               OrderId         = $"{orderUpdate.OrderId}",
                                                               QuantityRemaining               = Convert.ToDouble(orderUpdate.Quantity - orderUpdate.QuantityFilled),
                                                               CancelOrderTime = orderUpdate.UpdateTime,
                                                               Price                   = Convert.ToDouble(orderUpdate.Price),
                                                               Quantity                = Convert.ToDouble(orderUpdate.Quantity),
                                                               Operation               = orderUpdate.Side == global::Commex.Net.Enums.CommexOrderSide.Buy ? EnumOperation.Buy : EnumOperation.Sell
                                                           });

                     // Here Balance shows the unfilled remainder and Quantity the full order, the
                     // reverse of the spot cancel log.
                     ConnectorLogger.WriteLog(new MessageModel
                                       {
                                           ActionName   = "Socket (User order)",
                                           ActionTime   = orderUpdate.UpdateTime,
                                           ExchangeName = "Binance (Futures)",
                                           Message      = $"Symbol: {orderUpdate.Symbol}, Status: {(orderUpdate.Status == global::Commex.Net.Enums.CommexOrderStatus.Expired ? EnumOrderStatus.Cancel : EnumOrderStatus.Cancel)}, Number: {orderUpdate.OrderId}, Id: {orderUpdate.ClientOrderId}, Balance: {orderUpdate.Quantity - orderUpdate.QuantityFilled}, Quantity: {orderUpdate.Quantity}, Operation: {orderUpdate.Side}"
                                       });
                    
                    return;
                }
                
                
                // Equivalent to the two equality checks joined by || in the spot handler.
                if (orderUpdate.Status is global::Commex.Net.Enums.CommexOrderStatus.Filled or global::Commex.Net.Enums.CommexOrderStatus.PartiallyFilled)
                {
                    _abstractTerminal.QueueDeals.Enqueue(new Deal
                                                         {
                                                             Account    = _socketPrivateService.CommexSetting.Key,
                                                             ClientCode = _socketPrivateService.CommexSetting.SecretKey,
                                                             Operation  = orderUpdate.Side == global::Commex.Net.Enums.CommexOrderSide.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                                                             Price      = orderUpdate.LastPriceFilled,
                                                             Symbol     = orderUpdate.Symbol,
                                                             OrderId    = $"{orderUpdate.OrderId}",
                                                             TradeId    = $"{orderUpdate.TradeId}",
                                                             DateTrade  = orderUpdate.UpdateTime,
                                                             ClassCode  = _futures,
                                                             Quantity   = orderUpdate.LastQuantityFilled,
                                                             Volume     = orderUpdate.LastQuantityFilled * orderUpdate.LastPriceFilled,
                                                             IsMaker    = orderUpdate.BuyerIsMaker
                                                         });
                    
                    // As in spot, only the status and remaining quantity are sent. Filled maps to
                    // Performed, and PartiallyFilled keeps the order Pending.
                    _abstractTerminal.QueueOrders.Enqueue(new Orders
                                                          {
                                                              Status          = orderUpdate.Status == global::Commex.Net.Enums.CommexOrderStatus.Filled ? EnumOrderStatus.Performed : EnumOrderStatus.Pending,
                                                              Account         = _socketPrivateService.CommexSetting.Key,
                                                              ClientCode      = _socketPrivateService.CommexSetting.SecretKey,
                                                              OrderId         = $"{orderUpdate.OrderId}",
                                                              Symbol          = orderUpdate.Symbol,
                                                              ClassCode       = _futures,
                                                              QuantityRemaining               = orderUpdate.Quantity - orderUpdate.QuantityFilled
                                                          });
                    
                    // The logged status uses the same Filled check as the queued order.
                    ConnectorLogger.WriteLog(new MessageModel
                                      {
                                          ActionName   = "Socket (User order)",
                                          ActionTime   = orderUpdate.UpdateTime,
                                          ExchangeName = "Binance (Futures)",
                                          Message      = $"Symbol: {orderUpdate.Symbol}, Status: {(orderUpdate.Status == global::Commex.Net.Enums.CommexOrderStatus.Filled ? EnumOrderStatus.Performed : EnumOrderStatus.Pending)}, Number: {orderUpdate.OrderId}, Id: {orderUpdate.ClientOrderId}, Balance: {orderUpdate.Quantity - orderUpdate.QuantityFilled}, Quantity: {orderUpdate.Quantity}, Operation: {orderUpdate.Side}"
                                      });
                    
                    // Logs the individual fill under the trade id the update carries.
                    ConnectorLogger.WriteLog(new MessageModel
                                      {
                                          ActionName   = "Socket (User trade)",
                                          ActionTime   = orderUpdate.UpdateTime,
                                          ExchangeName = "Binance (Futures)",
                                          Message      = $"Symbol: {orderUpdate.Symbol}, Order: {orderUpdate.OrderId}, NumberTrade: {orderUpdate.TradeId}, Volume: {orderUpdate.LastQuantityFilled * orderUpdate.LastPriceFilled}, Quantity: {orderUpdate.LastQuantityFilled}, Operation: {orderUpdate.Side}"
                                      });
                    
                }
            }, balanceUpdate =>
               {
                   // Futures balances are recorded like spot balances, with AvailableBalance in
                   // both Balance and FreeMoney, but the Exchange field is the futures label.
                   _abstractTerminal.AddMoneyLimit(new MoneyLimit
                                                   {
                                                       Account    = _socketPrivateService.CommexSetting.Key,
                                                       ClientCode = _socketPrivateService.CommexSetting.SecretKey,
                                                       Currency   = balanceUpdate.Asset,
                                                       Balance    = balanceUpdate.AvailableBalance,
                                                       FreeMoney  = balanceUpdate.AvailableBalance,
                                                       Exchange   = _futures
                                                   });
               }, positionUpdate =>
                  {
                      // Each position update adds a PositionSymbol. The symbol fills both Symbol
                      // and NameSymbol, and the position quantity becomes Balance. Whether an
                      // earlier entry for that symbol is replaced is left to AddPosition.
                      _abstractTerminal.AddPosition(new PositionSymbol()
                                                    {
                                                        Account    = _socketPrivateService.CommexSetting.Key,
                                                        ClientCode = _socketPrivateService.CommexSetting.SecretKey,
                                                        ClassCode  = _futures,
                                                        Symbol     = positionUpdate.Symbol,
                                                        NameSymbol = positionUpdate.Symbol,
                                                        Balance    = positionUpdate.Quantity
                                                    });
                  },
            token);
    }

    #endregion Private methods
}
