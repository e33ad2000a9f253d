/*
 * Bridges HitBtc websocket streams into the terminal's queues. An instance is built either over a
 * public service, for trades, order books and funding of spot and futures instruments, or over a
 * private service, for the account's orders, deals, balances and positions. SubscribeToPublicAsync
 * filters the instrument list by class code, subscribes each symbol in turn and then calls
 * SubscribeToPublicEvents once; SubscribeToUserDataAsync picks the spot or futures account stream
 * from the setting's market type. Each stream callback turns the exchange model into a Tick,
 * Securities, Glass, Orders, Deal, MoneyLimit or PositionSymbol for the shared AbstractTerminal.
 * Error callbacks post non-empty messages to the QueueMessage, and loss or restore events mark the
 * terminal disconnected or set the reconnect flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Adapter;
using Connector.Logger;
using Connector.CryptoExchanges.HitBtc.Enums;
using Connector.CryptoExchanges.HitBtc.Interfaces;
using Connector.CryptoExchanges.HitBtc.Models;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using HitBtc.Net.Enums;

namespace Connector.CryptoExchanges.HitBtc
{
    // Класс сокет соединения 
    public class HitBtcSocket
    {
        /// <summary>
        /// Holds the flag value that the public service passes to LostPublicConnection.
        /// </summary>
        public bool LostConnectionPublic { get; set; }

        /// <summary>
        /// Set to true by RestoredPublicConnection once the public trade stream is back.
        /// </summary>
        public bool ReconnectEndPublic { get; set; }

        public bool LostConnection { get; set; }

        /// <summary>
        /// Set to true by RestoredUserAccountConnection once the account stream is back.
        /// </summary>
        public bool ReconnectEnd { get; set; }

        /// <summary>
        /// Assigned only by the public-data constructor, so it is null in an instance built for
        /// account data.
        /// </summary>
        private readonly ISocketPublicService _socketPublicService;
        /// <summary>
        /// Assigned only by the account constructor; IsPrivate, GetTypeMarket and
        /// SubscribeToUserDataAsync test it for null to tell the two kinds of instance apart.
        /// </summary>
        private readonly ISocketPrivateService _socketPrivateService;
        private readonly AbstractTerminal _abstractTerminal;
        private readonly QueueMessage _queueMessage;

        /// <summary>
        /// These exact strings both select instruments by ClassCode, compared case-sensitively, and
        /// tag every record this class enqueues, so a changed value also changes what the terminal
        /// receives.
        /// </summary>
        private readonly string _spot = "HitBtc (Spot)";
        private readonly string _futures = "HitBtc (Futures)";

        private SortedDictionary<string, HitBtcOrderBookUpdate> _dictionarySpotSymbols { get; set; }
        private SortedDictionary<string, HitBtcOrderBookUpdate> _dictionaryFutureSymbols { get; set; }

        // Параметр, который говорит необходимо ли транслировать данные стакана
        private bool _isOrderBookConnect;

        // Конструктор
        public HitBtcSocket(
            ISocketPublicService socketPublicService, 
            QueueMessage queueMessage, 
            AbstractTerminal abstractTerminal, 
            bool isOrderBookConnect = false)
        {
            // Public-data instance: the private service stays null, so IsPrivate returns false and
            // SubscribeToUserDataAsync does nothing.
            _socketPublicService = socketPublicService;
            _abstractTerminal = abstractTerminal;
            _queueMessage = queueMessage;
            _isOrderBookConnect = isOrderBookConnect;

            // Loss and restore events of the public service drive the public flags and the
            // terminal's connection state.
            _socketPublicService.LostTradeConnection += LostPublicConnection;
            _socketPublicService.RestoredTradeConnection += RestoredPublicConnection;

            _dictionarySpotSymbols = new SortedDictionary<string, HitBtcOrderBookUpdate>();
            _dictionaryFutureSymbols = new SortedDictionary<string, HitBtcOrderBookUpdate>();
        }

        /// <summary>
        /// Account instance: the public service stays null, so the public subscribe and unsubscribe
        /// methods need an instance built with the other constructor.
        /// </summary>
        public HitBtcSocket(
            ISocketPrivateService socketPrivateService,
            QueueMessage queueMessage,
            AbstractTerminal abstractTerminal)
        {
            _socketPrivateService = socketPrivateService;
            _abstractTerminal = abstractTerminal;
            _queueMessage = queueMessage;

            _socketPrivateService.LostUserAccountConnection += LostUserAccountConnection;
            _socketPrivateService.RestoredUserAccountConnection += RestoredUserAccountConnection;
        }

        private void RestoredUserAccountConnection(TimeSpan obj)
        {
            // The restore message carries the TimeSpan passed by the service, appended after the
            // localized text.
            _queueMessage.PostMessage($"HitBtc: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredKey)} {obj}");
            ReconnectEnd = true;
        }

        private void LostUserAccountConnection(bool obj)
        {
            _queueMessage.PostMessage($"HitBtc: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostKey)}");
            // The terminal is marked disconnected before the event is raised, so handlers of the
            // connection result already see IsConnect as false.
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        private void RestoredPublicConnection(TimeSpan obj)
        {
            // Uses the ticker variant of the localized restore text, which keeps public and
            // account messages apart in the queue.
            _queueMessage.PostMessage($"HitBtc: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredTickerKey)} {obj}");
            ReconnectEndPublic = true;
        }

        private void LostPublicConnection(bool obj)
        {
            _queueMessage.PostMessage($"HitBtc: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostTickerKey)}");
            // The flag and IsConnect are written before the event is raised, so listeners read the
            // new state.
            LostConnectionPublic = obj;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        public bool IsPrivate()
        {
            // True only for instances built with the account constructor.
            return _socketPrivateService != null;
        }

        public HitBtcTypeMarket GetTypeMarket()
        {
            // A public-data instance has no setting to read, so it always reports Spot.
            return _socketPrivateService?.HitBtcSetting.HitBtcTypeMarket ?? HitBtcTypeMarket.Spot;
        }

        // Подписка на биржевые данные
        public async Task SubscribeToPublicAsync(List<AvalibleInstrumentsModel> avalibleInstruments, bool isOrderBookConnect = false)
        {
            // The argument replaces the value given to the constructor, so calling without it
            // turns order-book streaming off for this call and later ones.
            _isOrderBookConnect = isOrderBookConnect;

            // Spot instruments are subscribed by Symbol and futures by ShortName; instruments with
            // any other class code are skipped.
            var spotSymbols = avalibleInstruments.Where(x => x.ClassCode == _spot).Select(x => x.Symbol).ToList();
            var futuresSymbols = avalibleInstruments.Where(x => x.ClassCode == _futures).Select(x => x.ShortName).ToList();

            if(spotSymbols.Any())
            { 
                foreach (var symbol in spotSymbols)
                {
                    // Symbols are subscribed one at a time, trade stream first and order book
                    // second, each awaited before the next starts.
                    await SubscribeToSpotTradeAsync(symbol);

                    if (_isOrderBookConnect)
                        await SubscribeToSpotOrderBookAsync(symbol);
                }
            }

            if (futuresSymbols.Any())
            {
                foreach (var symbol in futuresSymbols)
                {
                    // Each futures symbol gets trade, then funding, then the order book if
                    // requested.
                    await SubscribeToFutureTradeAsync(symbol);
                    await SubscribeToFutureFundingAsync(symbol);

                    if (_isOrderBookConnect)
                        await SubscribeToFutureOrderBookAsync(symbol);
                } 
            }
            // Runs once after all symbol subscriptions, even when the list matched no instruments.
            _socketPublicService.SubscribeToPublicEvents();
        }

        // Отписка от биржевых данных
        public async Task UnsubscribeFromPublicAsync(List<AvalibleInstrumentsModel> avalibleInstruments, bool isOrderBookConnect = false)
        {
            // Pass the same flag used when subscribing; with false, order-book streams opened
            // earlier stay subscribed.
            _isOrderBookConnect = isOrderBookConnect;

            var spotSymbols = avalibleInstruments.Where(x => x.ClassCode == _spot).Select(x => x.Symbol).ToList();
            // Futures are unsubscribed by ShortName, as they were subscribed. Funding
            // streams are not unsubscribed here.
            var futuresSymbols = avalibleInstruments.Where(x => x.ClassCode == _futures).Select(x => x.ShortName).ToList();

            // Each spot symbol is unsubscribed from trades and, if flagged, from its order book,
            // one at a time.
            foreach (var symbol in spotSymbols)
            {
                await _socketPublicService.UnsubscribeFromSpotTradeAsync(symbol);
                if (_isOrderBookConnect)
                    await _socketPublicService.UnsubscribeFromSpotOrderBookAsync(symbol);
            }

            foreach (var symbol in futuresSymbols)
            {
                // Futures symbols are unsubscribed from trades and, if flagged, from order books
                // in the same order.
                await _socketPublicService.UnsubscribeFromFutureTradeAsync(symbol);
                if (_isOrderBookConnect)
                    await _socketPublicService.UnsubscribeFromFutureOrderBookAsync(symbol);
            }
        }

        // Подписка на стакан фьючерсов
        public async Task SubscribeToFutureOrderBookAsync(string symbol, CancellationToken token = default)
        {
            await _socketPublicService.SubscribeToFutureOrderBookAsync(
                symbol,
                orderBook =>
                {
                    // Depth is fixed at 20 and the symbol is normalised with CommonFormatSymbol,
                    // the same form EnqueueOrder and EnqueueDeal use for futures.
                    var glass = new Glass { ClassCode = _futures, Symbol = HitBtcHelpers.CommonFormatSymbol(orderBook.Symbol), Deep = 20 };
                    glass.QuotationsBuy.AddRange(orderBook.Bids.Select(x => new GlassQuotation { Qty = x.Quantity, Price = x.Price, IsBuy = true }));
                    glass.QuotationsSell.AddRange(orderBook.Asks.Select(x => new GlassQuotation { Qty = x.Quantity, Price = x.Price }));

                    // The first bid and first ask become the quote; an empty side gives 0. The
                    // glass then goes to UpdateGlass through a cast, which needs the terminal to
                    // be a HitBtcConnector.
                    _abstractTerminal.QueueSecurities.Enqueue(new Securities()
                    {
                        Symbol = HitBtcHelpers.CommonFormatSymbol(orderBook.Symbol),
                        ClassCode = _futures,
                        Bid = orderBook.Bids.Any() ? orderBook.Bids.First().Price : 0,
                        Offer = orderBook.Asks.Any() ? orderBook.Asks.First().Price : 0
                    });

                    ((HitBtcConnector)_abstractTerminal).UpdateGlass(glass);
                },
                result =>
                {
                    // Results with an empty or null message are dropped, so only reported texts
                    // reach the message queue.
                    if (!string.IsNullOrEmpty(result.Message))
                        _queueMessage.PostMessage(result.Message);
                },
                token);
        }

        // Подписка на стакан спот
        public async Task SubscribeToSpotOrderBookAsync(string symbol, CancellationToken token = default)
        {
            await _socketPublicService.SubscribeToSpotOrderBookAsync(
                symbol,
                orderBook =>
                {
                    // Unlike futures, the spot glass keeps the symbol exactly as the stream sends
                    // it.
                    var glass = new Glass { ClassCode = _spot, Symbol = orderBook.Symbol, Deep = 20 };
                    glass.QuotationsBuy.AddRange(orderBook.Bids.Select(x => new GlassQuotation { Qty = x.Quantity, Price = x.Price, IsBuy = true }));
                    glass.QuotationsSell.AddRange(orderBook.Asks.Select(x => new GlassQuotation { Qty = x.Quantity, Price = x.Price }));

                    _abstractTerminal.QueueSecurities.Enqueue(new Securities
                    {
                        Symbol = orderBook.Symbol,
                        ClassCode = _spot,
                        Bid = orderBook.Bids.Any() ? orderBook.Bids.First().Price : 0,
                        Offer = orderBook.Asks.Any() ? orderBook.Asks.First().Price : 0
                    });

                    ((HitBtcConnector)_abstractTerminal).UpdateGlass(glass);
                },
                result =>
                {
                    if (!string.IsNullOrEmpty(result.Message))
                        _queueMessage.PostMessage(result.Message);
                },
                token);
        }

        // Подписка на трейды фьючерсов
        public async Task SubscribeToFutureTradeAsync(string symbol, CancellationToken token = default)
        {
            await _socketPublicService.SubscribeToFutureTradeAsync(
                symbol,
                trade =>
                {
                    // Volume is amount times price, e.g. 0.5 at 20000 gives 10000. The tick is
                    // stamped with the local UTC receive time, while the securities update below
                    // carries the trade's own time. TradeNum is -1 for every streamed trade.
                    _abstractTerminal.QueueTicks.Enqueue(new Tick()
                    {
                        Volume = trade.Amount * trade.Price,
                        Qty = trade.Amount,
                        TradeDateTime = DateTime.UtcNow,
                        Price = trade.Price,
                        IsBuy = trade.Side == HitBtcDirection.Buy,
                        Symbol = trade.Symbol,
                        TradeNum = -1,
                        ClassCode = _futures
                    });

                    // Close and last price are both set to the trade price, so each trade moves
                    // both fields.
                    _abstractTerminal.QueueSecurities.Enqueue(new Securities()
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
                        _queueMessage.PostMessage(result.Message);
                },
                token);
        }

        // Подписка на фандинг фьючерсов
        public async Task SubscribeToFutureFundingAsync(string symbol, CancellationToken token = default)
        {
            await _socketPublicService.SubscribeToFutureFundingAsync(
                symbol,
                funding =>
                {
                    // A funding update enqueues only symbol and class code, with no price fields
                    // set.
                    _abstractTerminal.QueueSecurities.Enqueue(new Securities
                    {
                        Symbol = funding.Symbol,
                        ClassCode = _futures
                    });
                },
                result =>
                {
                    if (!string.IsNullOrEmpty(result.Message))
                        _queueMessage.PostMessage(result.Message);
                },
                token);
        }

        // Подписка на трейды спот
        public async Task SubscribeToSpotTradeAsync(string symbol, CancellationToken token = default)
        {
            await _socketPublicService.SubscribeToSpotTradeAsync(
                symbol,
                trade =>
                {
                    // Same mapping as futures, except that TradeDateTime takes the trade's own
                    // time.
                    _abstractTerminal.QueueTicks.Enqueue(new Tick()
                    {
                        Volume = trade.Amount * trade.Price,
                        Qty = trade.Amount,
                        TradeDateTime = trade.TradeTime,
                        Price = trade.Price,
                        IsBuy = trade.Side == HitBtcDirection.Buy,
                        Symbol = trade.Symbol,
                        TradeNum = -1,
                        ClassCode = _spot
                    });

                    _abstractTerminal.QueueSecurities.Enqueue(new Securities()
                    {
                        Symbol = trade.Symbol,
                        ClassCode = _spot,
                        ClosePrice = trade.Price,
                        LastPrice = trade.Price,
                        TimeLastChange = trade.TradeTime
                    });
                },
                result =>
                {
                    if (!string.IsNullOrEmpty(result.Message))
                        _queueMessage.PostMessage(result.Message);
                },
                token);
        }

        /// <summary>
        /// Picks the account stream matching the configured market type.
        /// </summary>
        public async Task SubscribeToUserDataAsync(CancellationToken token = default)
        {
            // A public-data instance has no account stream, so the call completes without
            // subscribing.
            if (_socketPrivateService is null) { return; }

            // A market type other than Spot or Futures subscribes to nothing.
            if (_socketPrivateService.HitBtcSetting.HitBtcTypeMarket == HitBtcTypeMarket.Spot)
                await SubscribeToSpotUserDataAsync(token);
            else if (_socketPrivateService.HitBtcSetting.HitBtcTypeMarket == HitBtcTypeMarket.Futures)
                await SubscribeToFutureUserDataAsync(token);
        }

        /// <summary>
        /// A filled order goes out as Performed, a cancelled or expired one as Cancel, anything
        /// else as Active.
        /// </summary>
        private void EnqueueOrder(HitBtcOrderStream order, string classCode)
        {
            var status = order.Status == HitBtcOrderStatus.Filled ? EnumOrderStatus.Performed
                : order.Status == HitBtcOrderStatus.Canceled || order.Status == HitBtcOrderStatus.Expired ? EnumOrderStatus.Cancel
                : EnumOrderStatus.Active;

            // QuantityRemaining is ordered minus filled, e.g. 10 ordered with 4 filled gives 6.
            // CancelOrderTime is set only for the Cancel status, otherwise left at default. A
            // missing client order id becomes an empty UserId.
            _abstractTerminal.QueueOrders.Enqueue(new Orders
            {
                Status = status,
                Account = _socketPrivateService.HitBtcSetting.Key,
                ClientCode = _socketPrivateService.HitBtcSetting.SecretKey,
                UserId = order.ClientOrderId ?? string.Empty,
                OrderId = order.OrderId,
                Symbol = classCode == _futures ? HitBtcHelpers.CommonFormatSymbol(order.Symbol) : order.Symbol,
                ClassCode = classCode,
                Price = order.Price,
                Quantity = order.Quantity,
                QuantityRemaining = order.Quantity - order.QuantityFilled,
                Time = order.UpdateTime,
                CancelOrderTime = status == EnumOrderStatus.Cancel ? order.UpdateTime : default,
                Operation = order.Side == HitBtcSide.Buy ? EnumOperation.Buy : EnumOperation.Sell
            });
        }

        /// <summary>
        /// Volume is quantity times price; futures symbols are normalised as for orders.
        /// </summary>
        private void EnqueueDeal(HitBtcUserTrade trade, string classCode)
        {
            _abstractTerminal.QueueDeals.Enqueue(new Deal
            {
                Account = _socketPrivateService.HitBtcSetting.Key,
                ClientCode = _socketPrivateService.HitBtcSetting.SecretKey,
                ClassCode = classCode,
                Symbol = classCode == _futures ? HitBtcHelpers.CommonFormatSymbol(trade.Symbol) : trade.Symbol,
                OrderId = trade.OrderId,
                TradeId = trade.TradeId,
                Price = trade.Price,
                Quantity = trade.Quantity,
                Volume = trade.Quantity * trade.Price,
                DateTrade = trade.Timestamp,
                IsMaker = trade.IsMaker,
                Operation = trade.Side == HitBtcDirection.Buy ? EnumOperation.Buy : EnumOperation.Sell
            });
        }

        private void AddMoneyLimit(HitBtcBalanceStream balance, string classCode)
        {
            // Balance takes the whole amount and FreeMoney the available part; Exchange carries
            // the spot or futures class code.
            _abstractTerminal.AddMoneyLimit(new MoneyLimit
            {
                Account = _socketPrivateService.HitBtcSetting.Key,
                ClientCode = _socketPrivateService.HitBtcSetting.SecretKey,
                Currency = balance.Asset,
                Balance = balance.AllBalance,
                FreeMoney = balance.AvailableBalance,
                Exchange = classCode
            });
        }

        // Подписка на пользовательские данные спот
        private async Task SubscribeToSpotUserDataAsync(CancellationToken token = default)
        {
            // Closed and open orders share EnqueueOrder, so the queued status comes from each
            // order's own status rather than from the stream it arrived on.
            await _socketPrivateService.SubscribeToSpotUserDataUpdatesAsync(
                closedOrder => EnqueueOrder(closedOrder, _spot),
                openOrder => EnqueueOrder(openOrder, _spot),
                userTrade => EnqueueDeal(userTrade, _spot),
                balance => AddMoneyLimit(balance, _spot),
                token);
        }


        // Подписка на пользовательские данные фьючерсы
        private async Task SubscribeToFutureUserDataAsync(CancellationToken token = default)
        {
            // Futures orders, balances and positions come in one subscription. Each position goes
            // to AddPosition with Symbol and NameSymbol both normalised and Balance set to its
            // quantity.
            await _socketPrivateService.SubscribeToFutureUserDataUpdatesAsync(
                orderUpdate =>
                {
                    // An update sent for a fill also books the deal.
                    if (orderUpdate.TradeId != null)
                    {
                        // The deal is built from the update's trade fields, with the order side
                        // converted to a trade direction, and is queued before the order itself.
                        EnqueueDeal(new HitBtcUserTrade
                        {
                            Symbol = orderUpdate.Symbol,
                            OrderId = orderUpdate.OrderId,
                            TradeId = orderUpdate.TradeId,
                            Price = orderUpdate.TradePrice,
                            Quantity = orderUpdate.TradeQuantity,
                            Side = orderUpdate.Side == HitBtcSide.Buy ? HitBtcDirection.Buy : HitBtcDirection.Sell,
                            Timestamp = orderUpdate.UpdateTime,
                            IsMaker = orderUpdate.IsMaker
                        }, _futures);
                    }

                    // The order is queued for every update, whether or not it carried a fill.
                    EnqueueOrder(orderUpdate, _futures);
                },
                balance => AddMoneyLimit(balance, _futures),
                position => _abstractTerminal.AddPosition(new PositionSymbol
                {
                    Account = _socketPrivateService.HitBtcSetting.Key,
                    ClientCode = _socketPrivateService.HitBtcSetting.SecretKey,
                    ClassCode = _futures,
                    Symbol = HitBtcHelpers.CommonFormatSymbol(position.Symbol),
                    NameSymbol = HitBtcHelpers.CommonFormatSymbol(position.Symbol),
                    Balance = position.Quantity
                }),
                token);
        }
    }
}
