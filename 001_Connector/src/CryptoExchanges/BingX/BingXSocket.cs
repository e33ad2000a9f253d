/*
 * Relays BingX socket traffic into the terminal's queues and events. An instance is built for one
 * of two roles: the public constructor carries market data, and the private constructor carries
 * the user account. Public methods need the first and user-data methods the second, since each
 * leaves the other service null. On the public path, SubscribeToPublicAsync splits the instrument
 * list by class code and subscribes trades, and optionally order books, per symbol; trades become
 * Tick and Securities records, and order books become Glass snapshots passed to the connector. On
 * the private path, SubscribeToUserDataAsync picks spot or futures from the setting and maps
 * order, balance and position updates into Orders, Deal, money-limit and position records.
 * Connection-lost handlers post a message, mark the terminal disconnected and raise its connection
 * event; restore handlers post a message and set a flag.
 */
using BingX.Net.Enums;
using Connector.CryptoExchanges.BingX.Enums;
using Connector.CryptoExchanges.BingX.Interfaces;
using Connector.CryptoExchanges.BingX.Models;
using Connector.Logger;
using Connector.Logger.Models;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Adapter;

namespace Connector.CryptoExchanges.BingX
{
    /// <summary>
    /// BingX implementation of SocketClient
    /// </summary>
    public class BingXSocket
    {
        #region fields
        /// <summary>
        /// Assigned only by the market-data constructor, and null in a user-account instance, so
        /// every public subscribe or unsubscribe call depends on that constructor.
        /// </summary>
        private readonly ISocketPublicService _socketPublicService;
        /// <summary>
        /// Assigned only by the user-account constructor; IsPrivate, GetTypeMarket and
        /// SubscribeToUserDataAsync all decide their behaviour by testing it for null.
        /// </summary>
        private readonly ISocketPrivateService _socketPrivateService;

        /// <summary>
        /// Every record goes to this terminal. The order-book callbacks cast it to BingXConnector,
        /// so they throw InvalidCastException inside the callback if it is another terminal type.
        /// </summary>
        private readonly AbstractTerminal _abstractTerminal;
        /// <summary>
        /// Receives the user-visible texts: connection lost or restored notices and any non-empty
        /// message reported back by a subscription call.
        /// </summary>
        private readonly QueueMessage _queueMessage;

        /// <summary>
        /// Overwritten by each SubscribeToPublicAsync and UnsubscribeFromPublicAsync call,
        /// including with its false default, so the constructor value only lasts until the first of
        /// those calls.
        /// </summary>
        private bool _isOrderBookConnect = false;

        /// <summary>
        /// The handlers below write these flags. LostConnectionPublic takes the lost event's
        /// argument, and the two Reconnect flags become true on restore; nothing in this class sets
        /// them back to false or assigns LostConnection.
        /// </summary>
        public bool LostConnectionPublic { get; set; }
        public bool ReconnectEndPublic { get; set; }
        public bool LostConnection { get; set; }
        public bool ReconnectEnd { get; set; }

        /// <summary>
        /// These two strings do double duty: they select instruments by exact, case-sensitive
        /// ClassCode equality, and they tag every outgoing tick, glass, order, deal and balance. A
        /// list entry spelled differently is silently skipped.
        /// </summary>
        private readonly string _spot = "BingX (Spot)";
        private readonly string _futures = "BingX (Futures)";

        #endregion

        /// <summary>
        /// Market-data role. Hooks the trade connection's lost and restored events once at
        /// construction; the isOrderBookConnect argument matters only until a subscribe or
        /// unsubscribe call replaces it.
        /// </summary>
        public BingXSocket(ISocketPublicService socketPublicService, QueueMessage queueMessage, AbstractTerminal abstractTerminal, bool isOrderBookConnect = false)
        {
            _socketPublicService = socketPublicService;
            _abstractTerminal = abstractTerminal;
            _queueMessage = queueMessage;
            _isOrderBookConnect = isOrderBookConnect;

            _socketPublicService.LostTradeConnection += LostPublicConnection;
            _socketPublicService.RestoredTradeConnection += RestoredPublicConnection;
        }

        /// <summary>
        /// User-account role. Leaves the public service null and the order-book flag false, and
        /// hooks the user account connection's lost and restored events.
        /// </summary>
        public BingXSocket(ISocketPrivateService socketPrivateService, QueueMessage queueMessage, AbstractTerminal abstractTerminal)
        {
            _socketPrivateService = socketPrivateService;
            _abstractTerminal = abstractTerminal;
            _queueMessage = queueMessage;

            _socketPrivateService.LostUserAccountConnection += LostUserAccountConnection;
            _socketPrivateService.RestoredUserAccountConnection += RestoredUserAccountConnection;
        }

        /// <summary>
        /// The argument is appended with TimeSpan's default formatting, for example 00:00:05 for
        /// five seconds. The handler does not set the terminal's IsConnect back to true; it only
        /// raises ReconnectEnd.
        /// </summary>
        private void RestoredUserAccountConnection(TimeSpan obj)
        {
            _queueMessage.PostMessage($"BingX: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredKey)} {obj}");
            ReconnectEnd = true;
        }

        /// <summary>
        /// The bool argument is ignored. IsConnect is cleared before the event is raised, so
        /// listeners reacting to Raise_ConnectionResultEvent already see the disconnected state.
        /// </summary>
        private void LostUserAccountConnection(bool obj)
        {
            _queueMessage.PostMessage($"BingX: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostKey)}");
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        private void RestoredPublicConnection(TimeSpan obj)
        {
            _queueMessage.PostMessage($"BingX: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredTickerKey)} {obj}");
            ReconnectEndPublic = true;
        }

        /// <summary>
        /// Same sequence as the user-account handler, except that it keeps the event's argument in
        /// LostConnectionPublic before marking the terminal disconnected.
        /// </summary>
        private void LostPublicConnection(bool obj)
        {
            _queueMessage.PostMessage($"BingX: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostTickerKey)}");
            LostConnectionPublic = obj;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        public bool IsPrivate()
        {
            return _socketPrivateService != null;
        }

        /// <summary>
        /// A market-data instance always reports Spot, even when its subscriptions include futures
        /// symbols. A user-account instance reports whatever market its setting holds.
        /// </summary>
        public BingXTypeMarket GetTypeMarket()
        {
            if (_socketPrivateService == null)
            {
                return BingXTypeMarket.Spot;
            }

            return _socketPrivateService.BingXSetting.CommexTypeMarket;
        }

        /// <summary>
        /// Subscriptions run one at a time, awaiting each before the next: for every spot symbol
        /// its trade feed and then its book, then the same for futures. An exception from any call
        /// stops the loop and also skips SubscribeToPublicEvents.
        /// </summary>
        public async Task SubscribeToPublicAsync(List<AvalibleInstrumentsModel> avalibleInstruments, bool isOrderBookConnect = false)
        {
            // Stored so the same flag governs every symbol in this call; calling without the
            // argument turns order-book subscriptions off.
            _isOrderBookConnect = isOrderBookConnect;

            // Example: entries (BingX (Spot), A), (BingX (Futures), B) and (X, C) give spot [A]
            // and futures [B]; C matches neither class code and is dropped.
            var symbols = avalibleInstruments.Where(x => x.ClassCode == _spot)
                .Select(x => x.ShortName).ToList();

            var futuresSymbols = avalibleInstruments.Where(x => x.ClassCode == _futures)
                .Select(x => x.ShortName).ToList();

            if (symbols.Any())
            {
                foreach (var symbol in symbols)
                {

                    await SubscribeToSpotTradeAsync(symbol);

                    if (_isOrderBookConnect)
                    {
                        await SubscribeToSpotOrderBookAsync(symbol);
                    }
                }
            }

            if (futuresSymbols.Any())
            {

                foreach (var symbol in futuresSymbols)
                {
                    await SubscribeToFutureTradeAsync(symbol);

                    if (_isOrderBookConnect)
                    {
                        await SubscribeToFutureOrderBookAsync(symbol);
                    }
                }
            }

            // Called last, after every per-symbol subscription has completed, and called even when
            // both lists were empty.
            _socketPublicService.SubscribeToPublicEvents();
        }

        /// <summary>
        /// Mirrors the subscribe method with the same class-code split. The flag passed here should
        /// equal the one used on subscribe, otherwise books stay subscribed or unsubscribe requests
        /// are sent for books that were never subscribed.
        /// </summary>
        public async Task UnsubscribeFromPublicAsync(List<AvalibleInstrumentsModel> avalibleInstruments, bool isOrderBookConnect = false)
        {
            _isOrderBookConnect = isOrderBookConnect;

            var symbols = avalibleInstruments.Where(x => x.ClassCode == _spot)
                .Select(x => x.ShortName).ToList();

            var futuresSymbols = avalibleInstruments.Where(x => x.ClassCode == _futures)
                .Select(x => x.ShortName).ToList();

            // Empty lists simply loop zero times; unlike the subscribe path, no event-level call
            // follows the per-symbol requests.
            foreach (var symbol in symbols)
            {
                await _socketPublicService.UnsubscribeFromSpotTradeAsync(symbol);

                if (_isOrderBookConnect)
                {
                    await _socketPublicService.UnsubscribeFromSpotOrderBookAsync(symbol);
                }
            }

            foreach (var symbol in futuresSymbols)
            {
                await _socketPublicService.UnsubscribeFromFutureTradeAsync(symbol);

                if (_isOrderBookConnect)
                {
                    await _socketPublicService.UnsubscribeFromFutureOrderBookAsync(symbol);
                }
            }
        }

        /// <summary>
        /// Each book update becomes a new Glass snapshot tagged with the futures class code. The
        /// symbol is taken as the service delivers it, without the CommonFormatSymbol step that
        /// trades use. The second callback forwards only non-empty result messages.
        /// </summary>
        public async Task SubscribeToFutureOrderBookAsync(string symbol, CancellationToken token = default)
        {
            await _socketPublicService.SubscribeToFutureOrderBookAsync(symbol, orderBook =>
            {
                var depth = new Glass
                {
                    ClassCode = _futures,
                    Symbol = orderBook.Symbol
                };

                var orderBookAsk = new List<GlassQuotation>();
                var orderBookBids = new List<GlassQuotation>();

                // Asks keep the service's order and leave IsBuy at its default, so they are the
                // sell side.
                foreach (var ask in orderBook.Asks)
                {
                    orderBookAsk.Add(new GlassQuotation
                    {
                        Price = ask.Price,
                        Qty = ask.Quantity
                    });
                }

                // Bids are marked IsBuy true; the two lists are filled separately so each side
                // keeps its own ordering.
                foreach (var bid in orderBook.Bids)
                {
                    orderBookBids.Add(new GlassQuotation
                    {
                        Price = bid.Price,
                        Qty = bid.Quantity,
                        IsBuy = true
                    });
                }

                // Bids feed QuotationsBuy and asks feed QuotationsSell, and only then is the
                // finished snapshot handed to the connector.
                depth.QuotationsBuy.AddRange(orderBookBids);
                depth.QuotationsSell.AddRange(orderBookAsk);

                ((BingXConnector)_abstractTerminal).UpdateGlass(depth);
            },
            result =>
            {
                if (!string.IsNullOrEmpty(result.Message))
                {
                    _queueMessage.PostMessage(result.Message);
                }
            }, token);
        }
        /// <summary>
        /// Identical to the futures book handler except for the spot class code tag and the spot
        /// subscription call.
        /// </summary>
        public async Task SubscribeToSpotOrderBookAsync(string symbol, CancellationToken token = default)
        {
            await _socketPublicService.SubscribeToSpotOrderBookAsync(symbol, orderBook =>
            {
                var depth = new Glass
                {
                    ClassCode = _spot,
                    Symbol = orderBook.Symbol
                };

                var orderBookAsk = new List<GlassQuotation>();
                var orderBookBids = new List<GlassQuotation>();

                foreach (var ask in orderBook.Asks)
                {
                    orderBookAsk.Add(new GlassQuotation
                    {
                        Price = ask.Price,
                        Qty = ask.Quantity
                    });
                }

                foreach (var bid in orderBook.Bids)
                {
                    orderBookBids.Add(new GlassQuotation
                    {
                        Price = bid.Price,
                        Qty = bid.Quantity,
                        IsBuy = true
                    });
                }

                depth.QuotationsBuy.AddRange(orderBookBids);
                depth.QuotationsSell.AddRange(orderBookAsk);

                ((BingXConnector)_abstractTerminal).UpdateGlass(depth);
            },
            result =>
            {
                if (!string.IsNullOrEmpty(result.Message))
                {
                    _queueMessage.PostMessage(result.Message);
                }
            }, token);
        }

        /// <summary>
        /// Each trade produces two records. The Tick has Volume as Amount times Price, for example
        /// 0.5 at 60000 giving 30000, and TradeNum -1. For futures, its TradeDateTime is the local
        /// UTC receive time, while the Securities record uses the exchange's TradeTime.
        /// </summary>
        public async Task SubscribeToFutureTradeAsync(string symbol, CancellationToken token = default)
        {
            await _socketPublicService.SubscribeToFutureTradeAsync(symbol, trade =>
            {
                _abstractTerminal.QueueTicks.Enqueue(new Tick
                {
                    Volume = trade.Amount * trade.Price,
                    Qty = trade.Amount,
                    TradeDateTime = DateTime.UtcNow,
                    Price = trade.Price,
                    IsBuy = trade.Side == BingXDirection.Buy,
                    Symbol = BingXHelpers.CommonFormatSymbol(trade.Symbol),
                    TradeNum = -1,
                    ClassCode = _futures
                });

                // A Securities update accompanies every trade, carrying the trade price as both
                // close and last price.
                _abstractTerminal.QueueSecurities.Enqueue(new Securities
                {
                    Symbol = BingXHelpers.CommonFormatSymbol(trade.Symbol),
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
            }, token);
        }

        /// <summary>
        /// Same as the futures trade handler, except that the spot Tick takes its TradeDateTime
        /// from the exchange's TradeTime instead of the local clock.
        /// </summary>
        public async Task SubscribeToSpotTradeAsync(string symbol, CancellationToken token = default)
        {
            await _socketPublicService.SubscribeToSpotTradeAsync(symbol, trade =>
            {
                _abstractTerminal.QueueTicks.Enqueue(new Tick
                {
                    Volume = trade.Amount * trade.Price,
                    Qty = trade.Amount,
                    TradeDateTime = trade.TradeTime,
                    Price = trade.Price,
                    IsBuy = trade.Side == BingXDirection.Buy,
                    Symbol = BingXHelpers.CommonFormatSymbol(trade.Symbol),
                    TradeNum = -1,
                    ClassCode = _spot
                });

                _abstractTerminal.QueueSecurities.Enqueue(new Securities
                {
                    Symbol = BingXHelpers.CommonFormatSymbol(trade.Symbol),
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
            }, token);
        }

        /// <summary>
        /// Returns without doing anything on a market-data instance. A market value other than Spot
        /// or Futures subscribes nothing and also returns normally.
        /// </summary>
        public async Task SubscribeToUserDataAsync(CancellationToken token = default)
        {
            if (_socketPrivateService == null)
            {
                return;
            }

            if (_socketPrivateService.BingXSetting.CommexTypeMarket == BingXTypeMarket.Spot)
            {
                await SubscribeToSpotUserDataAsync(token);
            }
            else if (_socketPrivateService.BingXSetting.CommexTypeMarket == BingXTypeMarket.Futures)
            {
                await SubscribeToFutureUserDataAsync(token);
            }
        }

        /// <summary>
        /// Order updates are sorted by status. New becomes a queued order. Cancelled, Rejected and
        /// Expired become cancel records. PartiallyFilled and Filled produce a deal plus an order
        /// update. Any other status is ignored.
        /// </summary>
        private async Task SubscribeToSpotUserDataAsync(CancellationToken token = default)
        {
            await _socketPrivateService.SubscribeToSpotUserDataUpdatesAsync(order =>
            {
                if (order.Status == BingXOrderStatus.New)
                {
                    // Nothing is filled yet, so QuantityRemaining is the full order quantity.
                    _abstractTerminal.QueueOrders.Enqueue(new Orders()
                    {
                        Status = EnumOrderStatus.Active,
                        Account = _socketPrivateService.BingXSetting.Key,
                        ClientCode = _socketPrivateService.BingXSetting.SecretKey,
                        UserId = order.ClientOrderId ?? string.Empty,
                        OrderId = $"{order.OrderId}",
                        Time = order.UpdateTime,
                        QuantityRemaining = order.Quantity,
                        Symbol = BingXHelpers.CommonFormatSymbol(order.Symbol),
                        ClassCode = _spot,
                        Price = order.Price,
                        Quantity = order.Quantity,
                        Operation = order.Side == BingXOrderSide.Buy ? EnumOperation.Buy : EnumOperation.Sell
                    });

                    // Logs the new order with the Active status that was queued; Balance and
                    // Quantity both print the order quantity here.
                    ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = $"Socket (User order)",
                        ActionTime = order.UpdateTime,
                        ExchangeName = $"BingX (Spot)",
                        Message = $"Symbol: {order.Symbol}, " +
                    $"Status: {EnumOrderStatus.Active}, " +
                    $"Number: {order.OrderId}, " +
                    $"Id: {order.ClientOrderId}, " +
                    $"Balance: {order.Quantity}, Quantity: {order.Quantity}, Operation: {order.Side}"
                    });
                }
                else if (order.Status == BingXOrderStatus.Cancelled || order.Status == BingXOrderStatus.Rejected || order.Status == BingXOrderStatus.Expired)
                {
                    // Rejected, Cancelled and Expired all map to Cancel on spot. Remaining
                    // is quantity minus filled, for example 10 minus 4 gives 6.
                    _abstractTerminal.QueueOrders.Enqueue(new Orders()
                    {
                        Status = EnumOrderStatus.Cancel,
                        Account = _socketPrivateService.BingXSetting.Key,
                        ClientCode = _socketPrivateService.BingXSetting.SecretKey,
                        UserId = order.ClientOrderId ?? string.Empty,
                        Symbol = BingXHelpers.CommonFormatSymbol(order.Symbol),
                        ClassCode = _spot,
                        Time = order.UpdateTime,
                        OrderId = $"{order.OrderId}",
                        QuantityRemaining = order.Quantity - order.QuantityFilled,
                        CancelOrderTime = order.UpdateTime,
                        Price = order.Price,
                        Quantity = order.Quantity,
                        Operation = order.Side == BingXOrderSide.Buy ? EnumOperation.Buy : EnumOperation.Sell
                    });

                    // The logged status is always Cancel, matching the queued record whatever the
                    // exchange status was.
                    ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = $"Socket (User order)",
                        ActionTime = order.UpdateTime,
                        ExchangeName = $"BingX (Spot)",
                        Message = $"Symbol: {order.Symbol}, " +
                    $"Status: {EnumOrderStatus.Cancel}, " +
                    $"Number: {order.OrderId}, " +
                    $"Id: {order.ClientOrderId}, " +
                    $"Balance: {order.Quantity}, Quantity: {order.Quantity}, Operation: {order.Side}"
                    });
                }
                else if (order.Status == BingXOrderStatus.Filled || order.Status == BingXOrderStatus.PartiallyFilled)
                {
                    // The deal uses the last fill only: LastQuantityFilled times LastPriceFilled,
                    // for example 2 at 1.5 gives a volume of 3. Each PartiallyFilled update and the
                    // final Filled one bring their own fill.
                    _abstractTerminal.QueueDeals.Enqueue(new Deal
                    {
                        Account = _socketPrivateService.BingXSetting.Key,
                        ClientCode = _socketPrivateService.BingXSetting.SecretKey,
                        ClassCode = _spot,
                        Operation = order.Side == BingXOrderSide.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                        Price = Convert.ToDouble(order.LastPriceFilled),
                        Symbol = BingXHelpers.CommonFormatSymbol(order.Symbol),
                        OrderId = $"{order.OrderId}",
                        TradeId = order.TradeId.ToString(),
                        DateTrade = order.UpdateTime,
                        Quantity = Convert.ToDouble(order.LastQuantityFilled),
                        Volume = Convert.ToDouble(order.LastQuantityFilled * order.LastPriceFilled),
                        IsMaker = order.BuyerIsMaker
                    });

                    // The deal is enqueued before the order update, so consumers see the fill
                    // before the status change. Filled maps to Performed and PartiallyFilled to
                    // Active. UserId is not null-coalesced in this branch, unlike the others.
                    _abstractTerminal.QueueOrders.Enqueue(new Orders()
                    {
                        Status = order.Status == BingXOrderStatus.Filled ? EnumOrderStatus.Performed : EnumOrderStatus.Active,
                        Account = _socketPrivateService.BingXSetting.Key,
                        ClientCode = _socketPrivateService.BingXSetting.SecretKey,
                        OrderId = $"{order.OrderId}",
                        UserId = order.ClientOrderId,
                        Operation = order.Side == BingXOrderSide.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                        QuantityRemaining = order.Quantity - order.QuantityFilled,
                        Price = order.Price,
                        Quantity = order.Quantity,
                        Symbol = BingXHelpers.CommonFormatSymbol(order.Symbol),
                        ClassCode = _spot,
                        Time = order.UpdateTime
                    });

                    // Logs the same Performed or Active status chosen for the queued order.
                    ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = $"Socket (User order)",
                        ActionTime = order.UpdateTime,
                        ExchangeName = $"BingX (Spot)",
                        Message = $"Symbol: {order.Symbol}, " +
                    $"Status: {(order.Status == BingXOrderStatus.Filled ? EnumOrderStatus.Performed : EnumOrderStatus.Active)}, " +
                    $"Number: {order.OrderId}, " +
                    $"Id: {order.ClientOrderId}, " +
                    $"Balance: {order.Quantity}, Quantity: {order.Quantity}, Operation: {order.Side}"
                    });

                    // The trade log repeats the deal's figures: last fill quantity and last fill
                    // quantity times last fill price.
                    ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = $"Socket (User trade)",
                        ActionTime = order.UpdateTime,
                        ExchangeName = $"BingX (Spot)",
                        Message = $"Symbol: {order.Symbol}, " +
                    $"Order: {order.OrderId}, " +
                    $"NumberTrade: {order.TradeId}, " +
                    $"Volume: {order.LastQuantityFilled * order.LastPriceFilled}, Quantity: {order.LastQuantityFilled}, Operation: {order.Side}"
                    });
                }
            },
            balance =>
            {
                // Spot balance updates go straight to AddMoneyLimit: AllBalance becomes Balance
                // and AvailableBalance becomes FreeMoney, tagged with the spot exchange string.
                _abstractTerminal.AddMoneyLimit(new MoneyLimit
                {
                    Account = _socketPrivateService.BingXSetting.Key,
                    ClientCode = _socketPrivateService.BingXSetting.SecretKey,
                    Currency = balance.Asset,
                    Balance = balance.AllBalance,
                    FreeMoney = balance.AvailableBalance,
                    Exchange = _spot
                });
            }, token);
        }

        /// <summary>
        /// Futures differ from spot: a PartiallyFilled update is ignored, its fill coming as one
        /// deal with the final Filled, Cancelled or Expired update, and Rejected maps to Rejected.
        /// </summary>
        private async Task SubscribeToFutureUserDataAsync(CancellationToken token = default)
        {
            await _socketPrivateService.SubscribeToFutureUserDataUpdatesAsync(orderUpdate =>
            {
                // New futures orders compute the remaining quantity as Quantity minus
                // QuantityFilled, for example 10 minus 0 gives 10, where spot stores Quantity
                // directly.
                if (orderUpdate.Status == BingXOrderStatus.New)
                {
                    _abstractTerminal.QueueOrders.Enqueue(new Orders
                    {
                        Status = EnumOrderStatus.Active,
                        Account = _socketPrivateService.BingXSetting.Key,
                        ClientCode = _socketPrivateService.BingXSetting.SecretKey,
                        QuantityRemaining = orderUpdate.Quantity - orderUpdate.QuantityFilled,
                        UserId = orderUpdate.ClientOrderId ?? string.Empty,
                        OrderId = $"{orderUpdate.OrderId}",
                        Quantity = orderUpdate.Quantity,
                        Time = orderUpdate.UpdateTime,
                        Symbol = BingXHelpers.CommonFormatSymbol(orderUpdate.Symbol),
                        ClassCode = _futures,
                        Price = orderUpdate.Price,
                        Operation = orderUpdate.Side == BingXOrderSide.Buy ? EnumOperation.Buy : EnumOperation.Sell
                    });

                    // In this log Balance shows the order quantity and Quantity shows the
                    // remainder, the reverse of the cancel and fill logs below.
                    ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = $"Socket (User order)",
                        ActionTime = orderUpdate.UpdateTime,
                        ExchangeName = $"BingX (Futures)",
                        Message = $"Symbol: {orderUpdate.Symbol}, " +
                    $"Status: {EnumOrderStatus.Active}, " +
                    $"Number: {orderUpdate.OrderId}, " +
                    $"Id: {orderUpdate.ClientOrderId}, " +
                    $"Balance: {orderUpdate.Quantity}, Quantity: {orderUpdate.Quantity - orderUpdate.QuantityFilled}, Operation: {orderUpdate.Side}"
                    });
                }
                else if (orderUpdate.Status == BingXOrderStatus.Cancelled || orderUpdate.Status == BingXOrderStatus.Rejected || orderUpdate.Status == BingXOrderStatus.Expired)
                {
                    // The PartiallyFilled updates are ignored, so a part filled before the order
                    // ended brings its deal here: QuantityFilled at the average TradePrice.
                    if (orderUpdate.QuantityFilled > 0)
                    {
                        _abstractTerminal.QueueDeals.Enqueue(new Deal
                        {
                            Account = _socketPrivateService.BingXSetting.Key,
                            ClientCode = _socketPrivateService.BingXSetting.SecretKey,
                            ClassCode = _futures,
                            Operation = orderUpdate.Side == BingXOrderSide.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                            Price = orderUpdate.TradePrice,
                            Symbol = BingXHelpers.CommonFormatSymbol(orderUpdate.Symbol),
                            OrderId = $"{orderUpdate.OrderId}",
                            TradeId = orderUpdate.TradeId.ToString(),
                            DateTrade = orderUpdate.UpdateTime,
                            Quantity = orderUpdate.QuantityFilled,
                            Volume = orderUpdate.QuantityFilled * orderUpdate.TradePrice,
                            IsMaker = orderUpdate.BuyerIsMaker
                        });
                    }

                    // Queued after any deal. Rejected keeps its own status, while Cancelled and
                    // Expired both become Cancel. Example: 10 ordered and 4 filled before cancel
                    // gives a deal of 4 and a remaining quantity of 6.
                    _abstractTerminal.QueueOrders.Enqueue(new Orders()
                    {
                        Status = orderUpdate.Status == BingXOrderStatus.Rejected ? EnumOrderStatus.Rejected : EnumOrderStatus.Cancel,
                        Account = _socketPrivateService.BingXSetting.Key,
                        ClientCode = _socketPrivateService.BingXSetting.SecretKey,
                        UserId = orderUpdate.ClientOrderId ?? string.Empty,
                        Symbol = BingXHelpers.CommonFormatSymbol(orderUpdate.Symbol),
                        ClassCode = _futures,
                        Time = orderUpdate.UpdateTime,
                        OrderId = $"{orderUpdate.OrderId}",
                        QuantityRemaining = Convert.ToDouble(orderUpdate.Quantity - orderUpdate.QuantityFilled),
                        CancelOrderTime = orderUpdate.UpdateTime,
                        Price = Convert.ToDouble(orderUpdate.Price),
                        Quantity = Convert.ToDouble(orderUpdate.Quantity),
                        Operation = orderUpdate.Side == BingXOrderSide.Buy ? EnumOperation.Buy : EnumOperation.Sell
                    });

                    // The logged status uses the same Rejected-or-Cancel choice as the queued
                    // record, with Balance as the unfilled remainder.
                    ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = $"Socket (User order)",
                        ActionTime = orderUpdate.UpdateTime,
                        ExchangeName = $"BingX (Futures)",
                        Message = $"Symbol: {orderUpdate.Symbol}, " +
                    $"Status: {(orderUpdate.Status == BingXOrderStatus.Rejected ? EnumOrderStatus.Rejected : EnumOrderStatus.Cancel)}, " +
                    $"Number: {orderUpdate.OrderId}, " +
                    $"Id: {orderUpdate.ClientOrderId}, " +
                    $"Balance: {orderUpdate.Quantity - orderUpdate.QuantityFilled}, Quantity: {orderUpdate.Quantity}, Operation: {orderUpdate.Side}"
                    });
                }
                else if (orderUpdate.Status == BingXOrderStatus.Filled)
                {
                    // One deal covers the whole order: the full Quantity at TradePrice, for
                    // example 3 at 100 giving a volume of 300.
                    _abstractTerminal.QueueDeals.Enqueue(new Deal
                    {
                        Account = _socketPrivateService.BingXSetting.Key,
                        ClientCode = _socketPrivateService.BingXSetting.SecretKey,
                        ClassCode = _futures,
                        Operation = orderUpdate.Side == BingXOrderSide.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                        Price = orderUpdate.TradePrice,
                        Symbol = BingXHelpers.CommonFormatSymbol(orderUpdate.Symbol),
                        OrderId = $"{orderUpdate.OrderId}",
                        TradeId = orderUpdate.TradeId.ToString(),
                        DateTrade = orderUpdate.UpdateTime,
                        Quantity = orderUpdate.Quantity,
                        Volume = orderUpdate.Quantity * orderUpdate.TradePrice,
                        IsMaker = orderUpdate.BuyerIsMaker
                    });

                    // Inside this branch the status test always yields Performed. The remaining
                    // quantity is Quantity minus QuantityFilled, which is 0 for 3 ordered and 3
                    // filled.
                    _abstractTerminal.QueueOrders.Enqueue(new Orders()
                    {
                        Status = orderUpdate.Status == BingXOrderStatus.Filled ? EnumOrderStatus.Performed : EnumOrderStatus.Active,
                        Account = _socketPrivateService.BingXSetting.Key,
                        ClientCode = _socketPrivateService.BingXSetting.SecretKey,
                        QuantityRemaining = orderUpdate.Quantity - orderUpdate.QuantityFilled,
                        UserId = orderUpdate.ClientOrderId,
                        OrderId = $"{orderUpdate.OrderId}",
                        Time = orderUpdate.UpdateTime,
                        Symbol = BingXHelpers.CommonFormatSymbol(orderUpdate.Symbol),
                        ClassCode = _futures,
                        Quantity = orderUpdate.Quantity
                    });

                    // Prints the exchange status itself, not the mapped terminal status used in
                    // the queued record.
                    ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = $"Socket (User order)",
                        ActionTime = orderUpdate.UpdateTime,
                        ExchangeName = $"BingX (Futures)",
                        Message = $"Symbol: {orderUpdate.Symbol}, " +
                    $"Status: {orderUpdate.Status}, " +
                    $"Number: {orderUpdate.OrderId}, " +
                    $"Id: {orderUpdate.ClientOrderId}, " +
                    $"Balance: {orderUpdate.Quantity - orderUpdate.QuantityFilled}, Quantity: {orderUpdate.Quantity}, Operation: {orderUpdate.Side}"
                    });

                    // Volume here is Price times QuantityFilled, and Quantity is
                    // LastQuantityFilled, as read from the update.
                    ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = $"Socket (User trade)",
                        ActionTime = orderUpdate.UpdateTime,
                        ExchangeName = $"BingX (Futures)",
                        Message = $"Symbol: {orderUpdate.Symbol}, " +
                    $"Order: {orderUpdate.OrderId}, " +
                    $"NumberTrade: {orderUpdate.TradeId}, " +
                    $"Volume: {orderUpdate.Price * orderUpdate.QuantityFilled}, Quantity: {orderUpdate.LastQuantityFilled}, Operation: {orderUpdate.Side}"
                    });
                }
            },
            balanceUpdate =>
            {
                // Futures balances follow the spot mapping but are tagged with the futures
                // exchange string.
                _abstractTerminal.AddMoneyLimit(new MoneyLimit
                {
                    Account = _socketPrivateService.BingXSetting.Key,
                    ClientCode = _socketPrivateService.BingXSetting.SecretKey,
                    Currency = balanceUpdate.Asset,
                    Balance = balanceUpdate.AllBalance,
                    FreeMoney = balanceUpdate.AvailableBalance,
                    Exchange = _futures
                });
            },
            positionUpdate =>
            {
                // Each position update is passed to AddPosition with the formatted symbol used as
                // both Symbol and NameSymbol, and the position Quantity as its Balance.
                _abstractTerminal.AddPosition(new PositionSymbol
                {
                    Account = _socketPrivateService.BingXSetting.Key,
                    ClientCode = _socketPrivateService.BingXSetting.SecretKey,
                    ClassCode = _futures,
                    Symbol = BingXHelpers.CommonFormatSymbol(positionUpdate.Symbol),
                    NameSymbol = BingXHelpers.CommonFormatSymbol(positionUpdate.Symbol),
                    Balance = positionUpdate.Quantity
                });
            }, token);
        }
    }
}
