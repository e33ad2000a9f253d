/*
 * Turns Bitget REST and socket traffic into terminal rows (ticks, security updates, order books,
 * orders, deals, money limits, positions) pushed into _abstractTerminal. The credentialed
 * constructor links handlers to SocketClient's private order, balance and position buffers; the
 * other constructor links handlers to its public trade, ticker and order-book buffers. REST
 * methods load symbols (pruning delisted instruments from the caller's list), candles and private
 * snapshots, and place or cancel orders, picking spot or futures calls by the market type fixed at
 * construction. In copy-trading mode a close is recorded in a position manager first, so the later
 * socket order update can carry the caller's client order id.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Adapter;
using Bitget.Net.Enums;
using Bitget.Net.Objects.Models;
using Connector.CryptoExchanges.Bitget.Enums;
using Connector.CryptoExchanges.Bitget.Manager;
using Connector.CryptoExchanges.Bitget.Models;
using Connector.CryptoExchanges.BitMart.Models;
using Connector.CryptoExchanges.CommonModels;
using Connector.Logger;
using Connector.Logger.Models;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using TableClass = BelbeNor.Table.TableClass;
using Bitget.Net.Objects.Models.CopyTrading;

namespace Connector.CryptoExchanges.Bitget
{
    /// <summary>
    /// One instance serves one connection. Which socket handlers exist depends on the constructor
    /// that ran: the public one links only market-data handlers, and the credentialed one links
    /// only user-order, balance and position handlers. Fields that the other constructor leaves
    /// unset are never touched by the handlers it links.
    /// </summary>
    public class BitgetWrapper
    {
        /// <summary>
        /// REST client for symbol lists, candles, snapshots, order placement and cancellation. The
        /// credentialed constructor builds it with keys and passes false as the last argument; the
        /// public constructor builds it from the message queue alone.
        /// </summary>
        private BitgetRestApi _restApi;
        /// <summary>
        /// Class codes are built from the market enum names and stamped as ClassCode on every row
        /// produced here. Instrument lists are filtered by exact string equality against these two
        /// values, so each instrument's ClassCode must hold the same text or it is skipped by every
        /// spot and futures branch.
        /// </summary>
        private readonly string FutureClassCode = $"Bitget ({BitgetTypeMarket.Future})";
        private readonly string SpotClassCode = $"Bitget ({BitgetTypeMarket.Spot})";
        /// <summary>
        /// Used by RemoveSymbol to post a localized delisting notice for each instrument dropped
        /// from the caller's list.
        /// </summary>
        private QueueMessage _queueMessage;
        /// <summary>
        /// Set only by the credentialed constructor and read by the snapshot loads,
        /// PlaceOrderAsync, CancelOrderAsync and the private subscriptions to choose between spot
        /// and futures calls. The public constructor leaves it at the enum's default value.
        /// </summary>
        private BitgetTypeMarket _bitgetTypeMarket;
        /// <summary>
        /// Both managers exist only when copy trading is on. PlaceOrderAsync adds a TrackOrder
        /// before sending a close; the user-order handlers look the entry up, move its
        /// ClientOrderId onto the incoming update and remove it, so each recorded close is consumed
        /// by one update.
        /// </summary>
        private ManagerPositionCopyTrading _managerFutures;
        private ManagerPositionCopyTrading _managerSpot;
        /// <summary>
        /// Last seen trade per symbol for each market, created only by the public constructor and
        /// used by the trade handlers to decide when to emit the extra zero-quantity tick. Each
        /// dictionary is touched by a single ActionBlock, and an ActionBlock built without options
        /// handles one message at a time.
        /// </summary>
        private Dictionary<string, BreakenTrades> _futureTrades;
        private Dictionary<string, BreakenTrades> _spotTrades;
        /// <summary>
        /// Owns the subscriptions and the dataflow buffers that the Action*Buffers methods link
        /// their handlers to.
        /// </summary>
        public BitgetSocket SocketClient { get; set; }
        public AbstractTerminal _abstractTerminal { get; set; }
        /// <summary>
        /// Written as Account on every order, deal, money limit and position row this class
        /// produces.
        /// </summary>
        public string Key { get; set; }
        public string SecretKey { get; set; }
        /// <summary>
        /// Read through .Value by the user-order handlers and by PlaceOrderAsync, where true routes
        /// closes through the copy-trading track calls instead of plain orders.
        /// </summary>
        public bool? IsCopyTrading { get; set; }

        /// <summary>
        /// Credentialed constructor for private streams and trading. isCopyTrading defaults to
        /// false; only an explicit true creates the position managers.
        /// </summary>
        public BitgetWrapper(string key, string secretKey, string passPhrase, BitgetTypeMarket bitgetTypeMarket, QueueMessage queueMessage,
            AbstractTerminal abstractTerminal, bool? isCopyTrading = false)
        {
            _queueMessage = queueMessage;
            _bitgetTypeMarket = bitgetTypeMarket;
            Key = key;
            SecretKey = secretKey;
            // Both clients receive the same key, secret and pass phrase; the socket client also
            // gets the terminal it reports to.
            _restApi = new BitgetRestApi(key, secretKey, passPhrase, queueMessage, false);
            SocketClient = new BitgetSocket(key, secretKey, passPhrase, queueMessage, abstractTerminal);
            _abstractTerminal = abstractTerminal;
            IsCopyTrading = isCopyTrading;
            // A null or false IsCopyTrading skips this block, leaving both managers null; the
            // copy-trading paths that use them are only entered when IsCopyTrading.Value is true.
            if (IsCopyTrading != null)
                if (IsCopyTrading.Value)
                {
                    _managerFutures = new ManagerPositionCopyTrading();
                    _managerSpot = new ManagerPositionCopyTrading();
                }

            // Links the private handlers last, after Key, SecretKey, IsCopyTrading and the
            // managers are set, because the handler lambdas read those members whenever a message
            // arrives.
            ActionUserOrderBuffers();
            ActionBalanceBuffers();
            ActionPositionBuffers();
        }

        /// <summary>
        /// Credential-free constructor for market data. The trade dictionaries are created before
        /// ActionTradeBuffers links the handlers that index into them.
        /// </summary>
        public BitgetWrapper(QueueMessage queueMessage, AbstractTerminal abstractTerminal)
        {
            _abstractTerminal = abstractTerminal;
            _queueMessage = queueMessage;
            _futureTrades = new Dictionary<string, BreakenTrades>();
            _spotTrades = new Dictionary<string, BreakenTrades>();
            SocketClient = new BitgetSocket(queueMessage, abstractTerminal);
            _restApi = new BitgetRestApi(queueMessage);
            ActionTradeBuffers();
            ActionOrderBookBuffers();
        }

        /// <summary>
        /// Delegates to the socket client; the handlers and links set up in the constructor stay in
        /// place.
        /// </summary>
        public async Task UnSubscribeAllAsync() => await SocketClient.UnSubscribeAllAsync();

        /// <summary>
        /// Links three handlers: spot trades, futures trades and futures tickers. Each trade batch
        /// becomes, per trade, a tick and a security row with the last price, plus an extra
        /// zero-quantity tick when the stored last trade for that symbol falls in a different
        /// minute from the current UTC time.
        /// </summary>
        private void ActionTradeBuffers()
        {
            // Spot trade handler. It reads and writes _spotTrades, so it must only run in an
            // instance built by the public constructor.
            ActionBlock<IEnumerable<BitgetTradeUpdate>> actionSpotTradeUpdate = new(tradeUpdate =>
            {
                // Reverse walks the batch from its last element to its first. For a batch [t1, t2,
                // t3] the ticks go out as t3, t2, t1, and after the batch the stored last trade
                // for the symbol is t1.
                tradeUpdate.Reverse()
                    .ToList()
                    .ForEach(trade =>
                    {
                        // The first trade seen for a symbol only records its price and time (IsBuy
                        // is not set here), and no zero-quantity tick is produced for it.
                        if (!_spotTrades.ContainsKey(trade.Symbol))
                        {
                            _spotTrades.Add(trade.Symbol,
                                new BreakenTrades
                                {
                                    Price = Convert.ToDouble(trade.Price),
                                    Time = trade.Timestamp
                                });
                        }
                        else
                        {
                            // Only the minute-of-hour component is compared. Example: stored trade
                            // at 10:04:59, UtcNow 10:05:00, so 4 differs from 5 and a tick with
                            // Qty 0 and Volume 0 is enqueued carrying the stored price and side,
                            // but stamped with the new trade's timestamp, ahead of the new trade's
                            // own tick.
                            if (_spotTrades[trade.Symbol].Time.Minute != DateTime.UtcNow.Minute)
                                _abstractTerminal.QueueTicks.Enqueue(new Tick()
                                {
                                    Volume = 0,
                                    Qty = 0,
                                    TradeDateTime = trade.Timestamp,
                                    Price = _spotTrades[trade.Symbol].Price,
                                    IsBuy = _spotTrades[trade.Symbol].IsBuy,
                                    Symbol = trade.Symbol,
                                    TradeNum = -1,
                                    ClassCode = SpotClassCode
                                });

                            // The stored entry is updated after the zero-quantity tick is built,
                            // so that tick carries the previous price and side rather than the new
                            // ones.
                            _spotTrades[trade.Symbol].Price = Convert.ToDouble(trade.Price);
                            _spotTrades[trade.Symbol].Time = trade.Timestamp;
                            _spotTrades[trade.Symbol].IsBuy = trade.Side == BitgetOrderSide.Buy;
                        }

                        // Tick for the trade itself. Volume is quantity times price, e.g. 0.5 at
                        // 60000 gives 30000. TradeNum is -1 on every tick this class enqueues.
                        _abstractTerminal.QueueTicks.Enqueue(new Tick
                        {
                            Volume = Convert.ToDouble(trade.Quantity * trade.Price),
                            Qty = Convert.ToDouble(trade.Quantity),
                            TradeDateTime = trade.Timestamp,
                            Price = Convert.ToDouble(trade.Price),
                            IsBuy = trade.Side == BitgetOrderSide.Buy,
                            Symbol = trade.Symbol,
                            TradeNum = -1,
                            ClassCode = SpotClassCode
                        });
                        // Security row that sets both ClosePrice and LastPrice to the trade price
                        // and marks the change time with the trade timestamp; the symbol is passed
                        // through unformatted here.
                        _abstractTerminal.QueueSecurities.Enqueue(new TableClass.Securities
                        {
                            ClosePrice = Convert.ToDouble(trade.Price),
                            LastPrice = Convert.ToDouble(trade.Price),
                            TimeLastChange = trade.Timestamp,
                            ClassCode = SpotClassCode,
                            Symbol = trade.Symbol
                        });
                    });
            });
            // Futures trade handler: identical logic to the spot one, but it keeps state in
            // _futureTrades and stamps FutureClassCode.
            ActionBlock<IEnumerable<BitgetTradeUpdate>> actionFutureTradeUpdate = new(tradeUpdate =>
            {
                tradeUpdate.Reverse()
                    .ToList()
                    .ForEach(trade =>
                    {
                        if (!_futureTrades.ContainsKey(trade.Symbol))
                        {
                            _futureTrades.Add(trade.Symbol,
                                new BreakenTrades
                                {
                                    Price = Convert.ToDouble(trade.Price),
                                    Time = trade.Timestamp
                                });
                        }
                        else
                        {
                            if (_futureTrades[trade.Symbol].Time.Minute != DateTime.UtcNow.Minute)
                                _abstractTerminal.QueueTicks.Enqueue(new Tick()
                                {
                                    Volume = 0,
                                    Qty = 0,
                                    TradeDateTime = trade.Timestamp,
                                    Price = _futureTrades[trade.Symbol].Price,
                                    IsBuy = _futureTrades[trade.Symbol].IsBuy,
                                    Symbol = trade.Symbol,
                                    TradeNum = -1,
                                    ClassCode = FutureClassCode
                                });

                            _futureTrades[trade.Symbol].Price = Convert.ToDouble(trade.Price);
                            _futureTrades[trade.Symbol].Time = trade.Timestamp;
                            _futureTrades[trade.Symbol].IsBuy = trade.Side == BitgetOrderSide.Buy;
                        }

                        _abstractTerminal.QueueTicks.Enqueue(new Tick
                        {
                            Volume = Convert.ToDouble(trade.Quantity * trade.Price),
                            Qty = Convert.ToDouble(trade.Quantity),
                            TradeDateTime = trade.Timestamp,
                            Price = Convert.ToDouble(trade.Price),
                            IsBuy = trade.Side == BitgetOrderSide.Buy,
                            Symbol = trade.Symbol,
                            TradeNum = -1,
                            ClassCode = FutureClassCode
                        });
                        _abstractTerminal.QueueSecurities.Enqueue(new TableClass.Securities
                        {
                            ClosePrice = Convert.ToDouble(trade.Price),
                            LastPrice = Convert.ToDouble(trade.Price),
                            TimeLastChange = trade.Timestamp,
                            ClassCode = FutureClassCode,
                            Symbol = trade.Symbol
                        });
                    });
            });
            // A futures ticker update only refreshes the change time of the security row; no price
            // field is set. A null SystemTime becomes DateTime.MinValue.
            ActionBlock<BitgetFuturesTickerUpdate> actionFutureTickerUpdate = new(tickerUpdate =>
            {
                _abstractTerminal.QueueSecurities.Enqueue(new TableClass.Securities
                {
                    TimeLastChange = tickerUpdate.SystemTime ?? DateTime.MinValue,
                    ClassCode = FutureClassCode,
                    Symbol = tickerUpdate.Symbol
                });
            });
            // LinkTo is called without DataflowLinkOptions, so completing a source buffer does not
            // complete the linked handler.
            SocketClient.BufferSpotTrades.LinkTo(actionSpotTradeUpdate);
            SocketClient.BufferFutureTrades.LinkTo(actionFutureTradeUpdate);
            SocketClient.BufferFutureTickers.LinkTo(actionFutureTickerUpdate);
        }

        /// <summary>
        /// Each order-book update produces a full Glass snapshot and a security row with best bid
        /// and offer, for spot and futures alike.
        /// </summary>
        private void ActionOrderBookBuffers()
        {
            ActionBlock<BitgetOrderBookUpdate> actionSpotOrderBookUpdate = new(x =>
            {
                // The Glass keeps the symbol as received, while the security row below passes it
                // through BitgetHelper.ToFormatSymbol.
                Glass glass = new()
                {
                    ClassCode = SpotClassCode,
                    Symbol = x.Symbol
                };
                // Bids are marked IsBuy = true; the asks added below leave IsBuy unset.
                glass.QuotationsBuy.AddRange(x.Bids.Select(e => new GlassQuotation
                {
                    Price = Convert.ToDouble(e.Price),
                    Qty = Convert.ToDouble(e.Quantity),
                    IsBuy = true
                }));
                glass.QuotationsSell.AddRange(x.Asks.Select(s => new GlassQuotation
                {
                    Price = Convert.ToDouble(s.Price),
                    Qty = Convert.ToDouble(s.Quantity)
                }));
                // Bid and Offer take the first entry of each side in the order the update lists
                // them; an empty side gives 0. The glass is then handed to the terminal through a
                // cast to BitgetConnector, which throws InvalidCastException if the terminal is
                // any other type.
                _abstractTerminal.QueueSecurities.Enqueue(new TableClass.Securities
                {
                    ClassCode = SpotClassCode,
                    Symbol = BitgetHelper.ToFormatSymbol(x.Symbol),
                    Bid = glass.QuotationsBuy.FirstOrDefault() != null ? glass.QuotationsBuy.First().Price : 0,
                    Offer = glass.QuotationsSell.FirstOrDefault() != null ? glass.QuotationsSell.First().Price : 0
                });
                ((BitgetConnector)_abstractTerminal).UpdateGlass(glass);
            });
            // Futures order-book handler, the same as the spot one apart from FutureClassCode.
            ActionBlock<BitgetOrderBookUpdate> actionFutureOrderBookUpdate = new(x =>
            {
                Glass glass = new()
                {
                    ClassCode = FutureClassCode,
                    Symbol = x.Symbol
                };
                glass.QuotationsBuy.AddRange(x.Bids.Select(e => new GlassQuotation
                {
                    Price = Convert.ToDouble(e.Price),
                    Qty = Convert.ToDouble(e.Quantity),
                    IsBuy = true
                }));
                glass.QuotationsSell.AddRange(x.Asks.Select(s => new GlassQuotation
                {
                    Price = Convert.ToDouble(s.Price),
                    Qty = Convert.ToDouble(s.Quantity)
                }));
                _abstractTerminal.QueueSecurities.Enqueue(new TableClass.Securities
                {
                    ClassCode = FutureClassCode,
                    Symbol = BitgetHelper.ToFormatSymbol(x.Symbol),
                    Bid = glass.QuotationsBuy.FirstOrDefault() != null ? glass.QuotationsBuy.First().Price : 0,
                    Offer = glass.QuotationsSell.FirstOrDefault() != null ? glass.QuotationsSell.First().Price : 0
                });
                ((BitgetConnector)_abstractTerminal).UpdateGlass(glass);
            });
            // Both order-book buffers are linked in the public constructor even when no order-book
            // subscription is made later.
            SocketClient.BufferSpotOrderBook.LinkTo(actionSpotOrderBookUpdate);
            SocketClient.BufferFutureOrderBook.LinkTo(actionFutureOrderBookUpdate);
        }

        /// <summary>
        /// Links the user-order handlers. Each order update becomes an order row; fill statuses
        /// also produce a deal row, and every row is mirrored into ConnectorLogger.
        /// </summary>
        private void ActionUserOrderBuffers()
        {
            // Spot user-order handler. Statuses other than New, Cancelled, PartiallyFilled and
            // Filled fall through all branches and produce nothing.
            ActionBlock<IEnumerable<BitgetOrderUpdate>> actionSpotUserOrderUpdates = new(orderUpdate =>
            {
                foreach (var order in orderUpdate)
                {
                    // In copy-trading mode the update is matched by SymbolId to a recorded close;
                    // a match overwrites the update's ClientOrderId and removes the entry, so the
                    // terminal sees the caller's id on the resulting order row.
                    if (IsCopyTrading.Value)
                    {
                        var trackOrder = _managerSpot.FindOrder(order.SymbolId);
                        if (trackOrder != null)
                        {
                            order.ClientOrderId = trackOrder.ClientOrderId;
                            _managerSpot.Remove(trackOrder);
                        }
                    }

                    // New maps to Active. QuantityRemaining is Quantity minus QuantityFilled, e.g.
                    // 10 - 0 = 10, and the row time is CreateTime.
                    if (order.Status == BitgetOrderStatus.New)
                    {
                        _abstractTerminal.QueueOrders.Enqueue(new TableClass.Orders
                        {
                            Status = EnumOrderStatus.Active,
                            Symbol = BitgetHelper.ToFormatSymbol(order.SymbolId),
                            ClassCode = SpotClassCode,
                            QuantityRemaining = Convert.ToDouble(order.Quantity - order.QuantityFilled),
                            Account = Key,
                            ClientCode = SecretKey,
                            Quantity = Convert.ToDouble(order.Quantity),
                            Price = Convert.ToDouble(order.Price),
                            UserId = order.ClientOrderId ?? string.Empty,
                            OrderId = order.OrderId,
                            Operation = order.OrderSide == BitgetOrderSide.Buy
                                ? EnumOperation.Buy
                                : EnumOperation.Sell,
                            Time = order.CreateTime
                        });
                        // The log line repeats the fields of the row just enqueued; its Balance is
                        // the unconverted remaining quantity.
                        ConnectorLogger.WriteLog(new MessageModel
                        {
                            ActionName = "Socket (User order)",
                            ActionTime = order.CreateTime,
                            ExchangeName = SpotClassCode,
                            Message =
                                $"Symbol: {order.SymbolId}, " +
                                $"Status: {EnumOrderStatus.Active}, " +
                                $"Number: {order.OrderId}, " +
                                $"Id: {order.ClientOrderId ?? string.Empty}, " +
                                $"Balance: {order.Quantity - order.QuantityFilled}, " +
                                $"Quantity: {order.Quantity}, " +
                                $"Operation: {order.OrderSide}"
                        });
                    }
                    else if (order.Status == BitgetOrderStatus.Cancelled)
                    {
                        // Cancelled maps to Cancel. The remaining quantity still reflects any
                        // partial fill, e.g. 10 ordered, 4 filled gives 6. Without an UpdateTime
                        // the current UTC time is used.
                        _abstractTerminal.QueueOrders.Enqueue(new TableClass.Orders
                        {
                            Status = EnumOrderStatus.Cancel,
                            Symbol = BitgetHelper.ToFormatSymbol(order.SymbolId),
                            ClassCode = SpotClassCode,
                            QuantityRemaining = Convert.ToDouble(order.Quantity - order.QuantityFilled),
                            Account = Key,
                            ClientCode = SecretKey,
                            Quantity = Convert.ToDouble(order.Quantity),
                            Price = Convert.ToDouble(order.Price),
                            UserId = order.ClientOrderId ?? string.Empty,
                            OrderId = order.OrderId,
                            Operation = order.OrderSide == BitgetOrderSide.Buy
                                ? EnumOperation.Buy
                                : EnumOperation.Sell,
                            Time = order.UpdateTime ?? DateTime.UtcNow
                        });
                        ConnectorLogger.WriteLog(new MessageModel
                        {
                            ActionName = "Socket (User order)",
                            ActionTime = order.UpdateTime ?? DateTime.UtcNow,
                            ExchangeName = SpotClassCode,
                            Message =
                                $"Symbol: {order.SymbolId}, " +
                                $"Status: {EnumOrderStatus.Cancel}, " +
                                $"Number: {order.OrderId}, " +
                                $"Id: {order.ClientOrderId ?? string.Empty}, " +
                                $"Balance: {order.Quantity - order.QuantityFilled}, " +
                                $"Quantity: {order.Quantity}, " +
                                $"Operation: {order.OrderSide}"
                        });
                    }
                    else if (order.Status == BitgetOrderStatus.PartiallyFilled ||
                             order.Status == BitgetOrderStatus.Filled)
                    {
                        // A deal row is written only when the update carries a trade id, fill
                        // price and fill quantity; otherwise only the order row below goes out.
                        // Volume is fill quantity times fill price, e.g. 2 × 1.5 = 3.
                        if (order.TradeId != null && order.FillPrice != null && order.FillQuantity != null)
                        {
                            _abstractTerminal.QueueDeals.Enqueue(new Deal
                            {
                                Account = Key,
                                ClientCode = SecretKey,
                                ClassCode = SpotClassCode,
                                Operation = order.OrderSide == BitgetOrderSide.Buy
                                    ? EnumOperation.Buy
                                    : EnumOperation.Sell,
                                Price = Convert.ToDouble(order.FillPrice),
                                Symbol = BitgetHelper.ToFormatSymbol(order.SymbolId),
                                OrderId = order.OrderId,
                                TradeId = order.TradeId ?? string.Empty,
                                DateTrade = order.FillTime ?? DateTime.UtcNow,
                                Quantity = Convert.ToDouble(order.FillQuantity),
                                Volume = Convert.ToDouble(order.FillQuantity * order.FillPrice),
                                IsMaker = order.ExecutionType == BitgetExecutionType.Maker
                            });
                            ConnectorLogger.WriteLog(new MessageModel
                            {
                                ActionName = "Socket (User trade)",
                                ActionTime = order.FillTime ?? DateTime.UtcNow,
                                ExchangeName = SpotClassCode,
                                Message =
                                    $"Symbol: {order.SymbolId}, " +
                                    $"Order: {order.OrderId}, " +
                                    $"NumberTrade: {order.TradeId ?? string.Empty}, " +
                                    $"Volume: {order.FillQuantity * order.FillPrice}, " +
                                    $"Quantity: {order.Quantity}, " +
                                    $"Operation: {order.OrderSide}"
                            });
                        }

                        // PartiallyFilled maps to Active and Filled to Performed; the row time
                        // falls back to the current UTC time when UpdateTime is missing.
                        Orders openOrder = new()
                        {
                            Status = order.Status == BitgetOrderStatus.PartiallyFilled
                                ? EnumOrderStatus.Active
                                : EnumOrderStatus.Performed,
                            Symbol = BitgetHelper.ToFormatSymbol(order.SymbolId),
                            ClassCode = SpotClassCode,
                            QuantityRemaining = Convert.ToDouble(order.Quantity - order.QuantityFilled),
                            Account = Key,
                            ClientCode = SecretKey,
                            Quantity = Convert.ToDouble(order.Quantity),
                            Price = Convert.ToDouble(order.Price),
                            UserId = order.ClientOrderId ?? string.Empty,
                            OrderId = order.OrderId,
                            Operation = order.OrderSide == BitgetOrderSide.Buy
                                ? EnumOperation.Buy
                                : EnumOperation.Sell,
                            Time = order.UpdateTime ?? DateTime.UtcNow
                        };
                        // A Filled order is forced to remaining 0 whatever the difference gives,
                        // e.g. 10 ordered with 9.99 reported filled still yields 0. The log line
                        // below prints the unadjusted difference.
                        if (order.Status == BitgetOrderStatus.Filled) openOrder.QuantityRemaining = 0;
                        _abstractTerminal.QueueOrders.Enqueue(openOrder);
                        ConnectorLogger.WriteLog(new MessageModel
                        {
                            ActionName = "Socket (User order)",
                            ActionTime = order.UpdateTime ?? DateTime.UtcNow,
                            ExchangeName = SpotClassCode,
                            Message =
                                $"Symbol: {order.SymbolId}, " +
                                $"Status: {(order.Status == BitgetOrderStatus.Filled ? EnumOrderStatus.Performed : EnumOrderStatus.Active)}, " +
                                $"Number: {order.OrderId}, " +
                                $"Id: {order.ClientOrderId ?? string.Empty}, " +
                                $"Balance: {order.Quantity - order.QuantityFilled}, " +
                                $"Quantity: {order.Quantity}, " +
                                $"Operation: {order.OrderSide}"
                        });
                    }
                }
            });

            // Futures user-order handler. It differs from the spot one in how copy-trading updates
            // are matched and in writing a deal on every fill update.
            ActionBlock<IEnumerable<BitgetFuturesOrderUpdate>> actionFutureUserOrderUpdates = new(orderUpdate =>
            {
                foreach (var order in orderUpdate)
                {
                    // Matching applies only in hedge mode and only to CloseLong or CloseShort
                    // updates; the lookup key is symbol plus trade side, the same pair
                    // PlaceOrderAsync stores when it sends a copy-trading close.
                    if (IsCopyTrading.Value && order.HoldMode == BitgetHoldMode.Hedge)
                        if (order.TradeSide is BitgetTradeSide.CloseLong or BitgetTradeSide.CloseShort)
                        {
                            var trackOrder = _managerFutures.FindOrder(order.Symbol, order.TradeSide);
                            if (trackOrder != null)
                            {
                                order.ClientOrderId = trackOrder.ClientOrderId;
                                _managerFutures.Remove(trackOrder);
                            }
                        }

                    // New maps to Active with remaining = Quantity - QuantityFilled and the
                    // creation time.
                    if (order.Status == BitgetOrderStatus.New)
                    {
                        _abstractTerminal.QueueOrders.Enqueue(new TableClass.Orders
                        {
                            Status = EnumOrderStatus.Active,
                            Symbol = BitgetHelper.ToFormatSymbol(order.Symbol),
                            ClassCode = FutureClassCode,
                            QuantityRemaining = Convert.ToDouble(order.Quantity - order.QuantityFilled),
                            Account = Key,
                            ClientCode = SecretKey,
                            Quantity = Convert.ToDouble(order.Quantity),
                            Price = Convert.ToDouble(order.Price),
                            UserId = order.ClientOrderId ?? string.Empty,
                            OrderId = order.OrderId,
                            Operation = order.Side == BitgetOrderSide.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                            Time = order.CreateTime
                        });
                        ConnectorLogger.WriteLog(new MessageModel
                        {
                            ActionName = "Socket (User order)",
                            ActionTime = order.CreateTime,
                            ExchangeName = FutureClassCode,
                            Message =
                                $"Symbol: {order.Symbol}, " +
                                $"Status: {EnumOrderStatus.Active}, " +
                                $"Number: {order.OrderId}, " +
                                $"Id: {order.ClientOrderId ?? string.Empty}, " +
                                $"Balance: {order.Quantity - order.QuantityFilled}, " +
                                $"Quantity: {order.Quantity}, " +
                                $"Operation: {order.Side}"
                        });
                    }
                    else if (order.Status == BitgetOrderStatus.Cancelled)
                    {
                        // Cancelled maps to Cancel; remaining keeps any partial fill and the time
                        // falls back to the current UTC time.
                        _abstractTerminal.QueueOrders.Enqueue(new TableClass.Orders
                        {
                            Status = EnumOrderStatus.Cancel,
                            Symbol = BitgetHelper.ToFormatSymbol(order.Symbol),
                            ClassCode = FutureClassCode,
                            QuantityRemaining = Convert.ToDouble(order.Quantity - order.QuantityFilled),
                            Account = Key,
                            ClientCode = SecretKey,
                            Quantity = Convert.ToDouble(order.Quantity),
                            Price = Convert.ToDouble(order.Price),
                            UserId = order.ClientOrderId ?? string.Empty,
                            OrderId = order.OrderId,
                            Operation = order.Side == BitgetOrderSide.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                            Time = order.UpdateTime ?? DateTime.UtcNow
                        });
                        ConnectorLogger.WriteLog(new MessageModel
                        {
                            ActionName = "Socket (User order)",
                            ActionTime = order.UpdateTime ?? DateTime.UtcNow,
                            ExchangeName = FutureClassCode,
                            Message =
                                $"Symbol: {order.Symbol}, " +
                                $"Status: {EnumOrderStatus.Cancel}, " +
                                $"Number: {order.OrderId}, " +
                                $"Id: {order.ClientOrderId ?? string.Empty}, " +
                                $"Balance: {order.Quantity - order.QuantityFilled}, " +
                                $"Quantity: {order.Quantity}, " +
                                $"Operation: {order.Side}"
                        });
                    }
                    else if (order.Status == BitgetOrderStatus.PartiallyFilled ||
                             order.Status == BitgetOrderStatus.Filled)
                    {
                        // The deal uses the Last* fields of the update and, unlike the spot
                        // branch, no presence check guards it, so each partially filled or filled
                        // update writes a deal row. Volume = last fill quantity × last fill price.
                        _abstractTerminal.QueueDeals.Enqueue(new Deal
                        {
                            Account = Key,
                            ClientCode = SecretKey,
                            ClassCode = FutureClassCode,
                            Operation = order.Side == BitgetOrderSide.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                            Price = Convert.ToDouble(order.LastFillPrice),
                            Symbol = BitgetHelper.ToFormatSymbol(order.Symbol),
                            OrderId = order.OrderId,
                            TradeId = order.LastTradeId ?? string.Empty,
                            DateTrade = order.LastFillTime ?? DateTime.UtcNow,
                            Quantity = Convert.ToDouble(order.LastFillQuantity),
                            Volume = Convert.ToDouble(order.LastFillQuantity * order.LastFillPrice),
                            IsMaker = order.ExecutionType == BitgetExecutionType.Maker
                        });

                        // Unlike the spot branch, a Filled order is not forced to remaining 0;
                        // QuantityRemaining is the plain Quantity - QuantityFilled difference.
                        _abstractTerminal.QueueOrders.Enqueue(new TableClass.Orders
                        {
                            Status = order.Status == BitgetOrderStatus.PartiallyFilled
                                ? EnumOrderStatus.Active
                                : EnumOrderStatus.Performed,
                            Symbol = BitgetHelper.ToFormatSymbol(order.Symbol),
                            ClassCode = FutureClassCode,
                            QuantityRemaining = Convert.ToDouble(order.Quantity - order.QuantityFilled),
                            Account = Key,
                            ClientCode = SecretKey,
                            Quantity = Convert.ToDouble(order.Quantity),
                            Price = Convert.ToDouble(order.Price),
                            UserId = order.ClientOrderId ?? string.Empty,
                            OrderId = order.OrderId,
                            Operation = order.Side == BitgetOrderSide.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                            Time = order.UpdateTime ?? DateTime.UtcNow
                        });
                        // Two log lines follow: one for the order row and one for the deal, whose
                        // Quantity is the last fill quantity rather than the order quantity.
                        ConnectorLogger.WriteLog(new MessageModel
                        {
                            ActionName = "Socket (User order)",
                            ActionTime = order.UpdateTime ?? DateTime.UtcNow,
                            ExchangeName = FutureClassCode,
                            Message =
                                $"Symbol: {order.Symbol}, " +
                                $"Status: {(order.Status == BitgetOrderStatus.Filled ? EnumOrderStatus.Performed : EnumOrderStatus.Active)}, " +
                                $"Number: {order.OrderId}, " +
                                $"Id: {order.ClientOrderId ?? string.Empty}, " +
                                $"Balance: {order.Quantity - order.QuantityFilled}, " +
                                $"Quantity: {order.Quantity}, " +
                                $"Operation: {order.Side}"
                        });
                        ConnectorLogger.WriteLog(new MessageModel
                        {
                            ActionName = "Socket (User trade)",
                            ActionTime = order.LastFillTime ?? DateTime.UtcNow,
                            ExchangeName = FutureClassCode,
                            Message =
                                $"Symbol: {order.Symbol}, " +
                                $"Order: {order.OrderId}, " +
                                $"NumberTrade: {order.LastTradeId ?? string.Empty}, " +
                                $"Volume: {order.LastFillQuantity * order.LastFillPrice}, " +
                                $"Quantity: {order.LastFillQuantity}, " +
                                $"Operation: {order.Side}"
                        });
                    }
                }
            });

            // Each market's handler is linked to its own buffer; which of them receives data
            // depends on the subscription made in SubscribeToUserOrdersAsync.
            SocketClient.BufferSpotUserOrder.LinkTo(actionSpotUserOrderUpdates);
            SocketClient.BufferFutureUserOrder.LinkTo(actionFutureUserOrderUpdates);
        }

        /// <summary>
        /// Links the balance handlers; each balance entry becomes a MoneyLimit passed to
        /// _abstractTerminal.AddMoneyLimit.
        /// </summary>
        private void ActionBalanceBuffers()
        {
            // Spot socket balances set Balance and FreeMoney both to Available, and no
            // EnterBalance is set. The REST snapshot in GetBalanceAsync instead uses Available +
            // Frozen for Balance.
            ActionBlock<IEnumerable<BitgetBalanceUpdate>> actionSpotBalanceUpdates =
                new(balanceUpdate =>
                {
                    foreach (var balance in balanceUpdate)
                        _abstractTerminal.AddMoneyLimit(new MoneyLimit()
                        {
                            ClientCode = SecretKey,
                            Account = Key,
                            Currency = balance.Asset,
                            Balance = Convert.ToDouble(balance.Available),
                            FreeMoney = Convert.ToDouble(balance.Available),
                            Exchange = SpotClassCode
                        });
                });
            // Futures socket balances use Available + Locked as Balance and Available as
            // FreeMoney, e.g. 100 available and 20 locked give Balance 120, FreeMoney 100.
            ActionBlock<IEnumerable<BitgetFuturesBalanceUpdate>> actionFutureBalanceUpdates =
                new(balanceUpdate =>
                {
                    foreach (var balance in balanceUpdate)
                        _abstractTerminal.AddMoneyLimit(new MoneyLimit
                        {
                            ClientCode = SecretKey,
                            Account = Key,
                            Currency = balance.MarginAsset,
                            Balance = Convert.ToDouble(balance.Available + balance.Locked),
                            FreeMoney = Convert.ToDouble(balance.Available),
                            Exchange = FutureClassCode
                        });
                });
            SocketClient.BufferSpotBalance.LinkTo(actionSpotBalanceUpdates);
            SocketClient.BufferFutureBalance.LinkTo(actionFutureBalanceUpdates);
        }

        /// <summary>
        /// Every position update becomes a PositionSymbol with FutureClassCode; there is no spot
        /// position stream.
        /// </summary>
        private void ActionPositionBuffers()
        {
            ActionBlock<IEnumerable<BitgetPositionUpdate>> actionPositionUpdate = new(positionUpdate =>
            {
                // Balance is signed by hold side: a Long with 3 available gives 3, any other side
                // gives -3. Symbol and NameSymbol both get the formatted symbol.
                foreach (var position in positionUpdate)
                    _abstractTerminal.AddPosition(new PositionSymbol
                    {
                        Account = Key,
                        ClientCode = SecretKey,
                        Symbol = BitgetHelper.ToFormatSymbol(position.SymbolId),
                        NameSymbol = BitgetHelper.ToFormatSymbol(position.SymbolId),
                        ClassCode = FutureClassCode,
                        Balance = Convert.ToDouble(
                            position.HoldSide == BitgetPositionSide.Long ? position.Available : position.Available * -1)
                    });
            });
            // Data reaches this buffer only after SubscribeToFuturePositionAsync, which
            // SubscribeToPrivate skips for spot.
            SocketClient.BufferFuturePosition.LinkTo(actionPositionUpdate);
        }

        /// <summary>
        /// Removes delisted symbols from the caller's list in place. FindIndex removes only the
        /// first entry that matches both symbol and class code, so a duplicate entry stays. Each
        /// removal posts a localized notice and a log line.
        /// </summary>
        private void RemoveSymbol(List<AvalibleInstrumentsModel> avalibleInstrumentsModels,
            IEnumerable<string> exceptedSymbols, string classCode)
        {
            foreach (var excpetedSymbol in exceptedSymbols)
            {
                var index = avalibleInstrumentsModels.FindIndex(x =>
                    x.Symbol == excpetedSymbol && x.ClassCode == classCode);
                if (index != -1)
                {
                    avalibleInstrumentsModels.RemoveAt(index);
                    _queueMessage.PostMessage(classCode + ": " +
                                              LanguageModel.GetString(LanguageBaseKeys
                                                  .DelistingSymbolKey) + " [" + excpetedSymbol + "]");
                    ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = "Delete symbol",
                        ActionTime = DateTime.UtcNow,
                        ExchangeName = classCode,
                        Message = $"Symbol: {excpetedSymbol}"
                    });
                }
            }
        }

        /// <summary>
        /// Compares the caller's futures instruments with the symbols the exchange reports. An
        /// empty futures list returns at once, without logging. Otherwise the current list is
        /// logged and the set difference is removed; e.g. current [A, B, C] against exchange [A, C,
        /// D] removes B, while D is not added.
        /// </summary>
        private void CheckFutureDelistingSymbols(List<AvalibleInstrumentsModel> avalibleInstrumentsModels,
            IEnumerable<string> symbols)
        {
            var currentSymbols = avalibleInstrumentsModels.Where(x => x.ClassCode == FutureClassCode)
                .Select(x => x.Symbol).ToList();

            if (!currentSymbols.Any()) return;
            ConnectorLogger.WriteLog(new MessageModel
            {
                ActionName = "Added symbols",
                ActionTime = DateTime.UtcNow,
                ExchangeName = FutureClassCode,
                Message = $"Symbols ({currentSymbols.Count}): {string.Join(',', currentSymbols)}"
            });

            // Except yields distinct values, so a symbol listed twice locally is passed to
            // RemoveSymbol once.
            var exceptedSymbols = currentSymbols.Except(symbols).ToList();
            if (exceptedSymbols.Any()) RemoveSymbol(avalibleInstrumentsModels, exceptedSymbols, FutureClassCode);
        }

        /// <summary>
        /// Spot counterpart of CheckFutureDelistingSymbols, filtering by SpotClassCode.
        /// </summary>
        private void CheckSpotDelistingSymbols(List<AvalibleInstrumentsModel> avalibleInstrumentsModels,
            IEnumerable<string> symbols)
        {
            var currentSymbols = avalibleInstrumentsModels.Where(x => x.ClassCode == SpotClassCode)
                .Select(x => x.Symbol).ToList();

            if (!currentSymbols.Any()) return;
            ConnectorLogger.WriteLog(new MessageModel
            {
                ActionName = "Added symbols",
                ActionTime = DateTime.UtcNow,
                ExchangeName = SpotClassCode,
                Message = $"Symbols ({currentSymbols.Count}): {string.Join(',', currentSymbols)}"
            });

            var exceptedSymbols = currentSymbols.Except(symbols).ToList();
            if (exceptedSymbols.Any()) RemoveSymbol(avalibleInstrumentsModels, exceptedSymbols, SpotClassCode);
        }

        /// <summary>
        /// Both exchange-info requests run one after the other. The delisting checks mutate the
        /// caller's list before any securities are built, so the caller sees the pruned list once
        /// this method returns, even if the returned rows are empty.
        /// </summary>
        public async Task<IEnumerable<TableClass.Securities>> GetSymbolsAsync(
            List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            var securities = new List<TableClass.Securities>();
            var spotSymbols = await _restApi.GetSpotExchangeInfoAsync();
            var futureSymbols = await _restApi.GetFutureExchangeInfoAsync();

            CheckSpotDelistingSymbols(avalibleInstrumentsModels, spotSymbols.Select(x => x.Symbol));
            CheckFutureDelistingSymbols(avalibleInstrumentsModels, futureSymbols.Select(x => x.Symbol));

            // Spot QuotesBasis is the part of Symbol before the first occurrence of BaseActive:
            // Symbol "BTCUSDT" with BaseActive "USDT" gives "BTC". If BaseActive does not occur,
            // the whole symbol is kept.
            if (spotSymbols.Any())
                securities.AddRange(spotSymbols
                    .Select(x => new TableClass.Securities
                    {
                        Symbol = BitgetHelper.ToFormatSymbol(x.Symbol),
                        ShortName = x.ShortName,
                        ClassCode = x.ClassCode,
                        BaseActive = x.BaseActive,
                        QuotesBasis = x.Symbol.Split(x.BaseActive).First(),
                        Accuracy = x.Accuracy,
                        MinStep = x.MinStep,
                        PointCost = x.PointCost,
                        LotSizeAccuracy = x.LotSizeAccuracy,
                        LotSize = x.LotSize,
                        IsCrypto = x.IsCrypto,
                        IsTrade = x.IsTrade,
                        TradingStatus = LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey),
                        Status = LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey)
                    }));
            // Futures QuotesBasis splits on the literal "USDT" instead of BaseActive, so a symbol
            // without "USDT" keeps its full text.
            if (futureSymbols.Any())
                securities.AddRange(futureSymbols
                    .Select(x => new TableClass.Securities
                    {
                        Symbol = BitgetHelper.ToFormatSymbol(x.Symbol),
                        ShortName = x.ShortName,
                        ClassCode = x.ClassCode,
                        BaseActive = x.BaseActive,
                        QuotesBasis = x.Symbol.Split("USDT").First(),
                        Accuracy = x.Accuracy,
                        MinStep = x.MinStep,
                        PointCost = x.PointCost,
                        LotSizeAccuracy = x.LotSizeAccuracy,
                        LotSize = x.LotSize,
                        IsCrypto = x.IsCrypto,
                        IsTrade = x.IsTrade,
                        TradingStatus = LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey),
                        Status = LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey)
                    }));
            return securities;
        }

        /// <summary>
        /// A spot instrument gets a single request of 200 candles ending at dateEnd, and dateStart
        /// is ignored. Any other class code goes to the paged futures download covering dateStart
        /// to dateEnd.
        /// </summary>
        public async Task<Candles> DownloadKlinesAsync(AvalibleInstrumentsModel avalibleInstruments,
            EnumTimeFrameDownLoad timeFrame,
            DateTime dateStart, DateTime dateEnd)
        {
            if (avalibleInstruments.ClassCode == SpotClassCode)
                return await DownloadSpotKlinesAsync(avalibleInstruments, timeFrame, dateEnd, 200);
            return await DownloadFutureKlinesAsync(avalibleInstruments, timeFrame, dateStart, dateEnd, 200);
        }

        /// <summary>
        /// One request only: at most limit candles ending at dateEnd, with zero-volume candles
        /// dropped. Progress is set to 100 whether or not any data came back.
        /// </summary>
        private async Task<Candles> DownloadSpotKlinesAsync(AvalibleInstrumentsModel avalibleInstruments,
            EnumTimeFrameDownLoad timeFrame,
            DateTime dateEnd, int limit)
        {
            var currentInterval = BitgetHelper.GetSpotKlineInterval(timeFrame);
            Candles candles = new();
            // REST calls use ShortName, whereas the socket subscriptions below use Symbol.
            var klines = await _restApi.GetSpotKlinesAsync(avalibleInstruments.ShortName, currentInterval, dateEnd,
                limit);
            if (klines.Any())
                foreach (var t in klines)
                {
                    // Candles with BaseVolume 0 are skipped, so periods without trading leave gaps
                    // instead of flat candles.
                    if (t.BaseVolume == 0) continue;
                    candles.Candle.Add(new CandleModel
                    {
                        Close = Convert.ToDouble(t.ClosePrice),
                        High = Convert.ToDouble(t.HighPrice),
                        Open = Convert.ToDouble(t.OpenPrice),
                        Low = Convert.ToDouble(t.LowPrice),
                        Volume = Convert.ToDouble(t.BaseVolume),
                        TradeDateTime = t.Timestamp
                    });
                }

            avalibleInstruments.ProgressUpdate = 100;
            return candles;
        }

        /// <summary>
        /// Pages forward from dateStart in windows whose end BitgetHelper.AddFutureTime derives
        /// from the window start, the interval and limit, then drops candles after dateEnd and
        /// zero-volume candles.
        /// </summary>
        private async Task<Candles> DownloadFutureKlinesAsync(AvalibleInstrumentsModel avalibleInstruments,
            EnumTimeFrameDownLoad timeFrame,
            DateTime dateStart, DateTime dateEnd, int limit)
        {
            var currentInterval = BitgetHelper.GetFutureKlineInterval(timeFrame);
            var stTime = dateStart;
            var edTime = stTime;
            var klines = new List<BitgetFuturesKline>();
            // Kept separate from stTime, which advances window by window, so SetProgress can
            // measure how far stTime has moved through the full requested range.
            var realStartTime = dateStart;
            var realEndTime = dateEnd;
            Candles candles = new();

            // Example, assuming each window spans 8 hours and the range is 00:00 to 20:00: windows
            // 00-08, 08-16 and 16-20 (clipped) are requested; the start then equals dateEnd and
            // the loop stops after three requests.
            edTime = BitgetHelper.AddFutureTime(edTime, currentInterval, limit);
            // The loop ends on cancellation, when a window has zero length, or when the window start
            // reaches dateEnd. A failed request ends the loop, and the candles loaded so far are
            // kept.
            for (var i = 0; i < int.MaxValue; i++)
            {
                if (avalibleInstruments.IsCancelLoad) break;
                // Clipping to dateEnd makes the final window end exactly at dateEnd. Once the
                // start has moved up to dateEnd, the check at the bottom stops the loop.
                if (edTime > dateEnd) edTime = dateEnd;
                var result = await _restApi.GetFutureKlinesAsync(avalibleInstruments.ShortName, currentInterval,
                    stTime, edTime, limit);
                // The zero-length check comes before AddRange, so data returned for a window where
                // start equals end is not kept.
                if (result.Success && result.Data.Any())
                {
                    if (stTime == edTime) break;
                    stTime = edTime;
                    edTime = BitgetHelper.AddFutureTime(edTime, currentInterval, limit);
                    if (result.Data != null) klines.AddRange(result.Data);
                    avalibleInstruments.SetProgress(stTime, realStartTime, realEndTime);
                }
                else if (result.Success && !result.Data.Any())
                {
                    if (stTime == edTime) break;
                    stTime = edTime;
                    edTime = BitgetHelper.AddFutureTime(edTime, currentInterval, limit);
                    avalibleInstruments.SetProgress(stTime, realStartTime, realEndTime);
                }
                else
                {
                    // A failed request stops paging; the candles gathered so far are still
                    // converted and returned.
                    break;
                }

                // The loop stops only on exact equality, which the clipping of edTime to dateEnd
                // makes reachable once the final window has been loaded.
                if (dateEnd == stTime) break;
            }

            // A window's AddFutureTime end can lie past dateEnd before clipping, and the exchange
            // may return candles up to it, so candles later than dateEnd are filtered out here.
            klines = klines.Where(x => x.Timestamp <= dateEnd).ToList();
            foreach (var t in klines)
            {
                if (t.BaseVolume == 0) continue;
                candles.Candle.Add(new CandleModel
                {
                    Close = Convert.ToDouble(t.ClosePrice),
                    High = Convert.ToDouble(t.HighPrice),
                    Open = Convert.ToDouble(t.OpenPrice),
                    Low = Convert.ToDouble(t.LowPrice),
                    Volume = Convert.ToDouble(t.BaseVolume),
                    TradeDateTime = t.Timestamp
                });
            }

            // Progress is set to 100 on every exit path, including cancellation and a failed
            // request.
            avalibleInstruments.ProgressUpdate = 100;
            return candles;
        }

        /// <summary>
        /// Private snapshot load. Balances are always loaded; with isGetDealOrder the three order
        /// and trade loads run concurrently with them.
        /// </summary>
        public async Task GetUserData(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, bool isGetDealOrder)
        {
            // Task.WhenAll waits for every load; if any load throws, the await rethrows the first
            // exception only after all loads have finished.
            var tasks = new List<Task> { GetBalanceAsync(avalibleInstrumentsModels) };
            if (isGetDealOrder)
                tasks.AddRange(new List<Task>
                {
                    GetOpenOrdersAsync(avalibleInstrumentsModels),
                    GetUserTradesAsync(avalibleInstrumentsModels),
                    GetHistoryOrdersAsync(avalibleInstrumentsModels)
                });
            await Task.WhenAll(tasks);
        }

        /// <summary>
        /// Requests open orders one symbol at a time for the market chosen at construction, using
        /// each instrument's ShortName, and enqueues them all as Active rows.
        /// </summary>
        private async Task GetOpenOrdersAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            if (_bitgetTypeMarket == BitgetTypeMarket.Spot)
            {
                var symbols = avalibleInstrumentsModels.Where(x => x.ClassCode == SpotClassCode).Select(x => x.ShortName)
                    .ToList();
                foreach (var symbol in symbols)
                {
                    var orders = await _restApi.GetOpenSpotOrdersAsync(symbol);

                    if (orders.Any())
                        orders.Select(x => new TableClass.Orders
                            {
                                Status = EnumOrderStatus.Active,
                                Account = Key,
                                Symbol = BitgetHelper.ToFormatSymbol(x.Symbol),
                                ClientCode = SecretKey,
                                QuantityRemaining = Convert.ToDouble(x.Quantity - x.QuantityFilled),
                                Quantity = Convert.ToDouble(x.Quantity),
                                Price = Convert.ToDouble(x.Price),
                                Time = x.CreateTime,
                                Accepttime = x.CreateTime,
                                OrderId = x.OrderId,
                                UserId = x.ClientOrderId ?? string.Empty,
                                ClassCode = SpotClassCode,
                                Operation = x.Side == BitgetOrderSide.Buy ? EnumOperation.Buy : EnumOperation.Sell
                            }).ToList()
                            .ForEach(x => _abstractTerminal.QueueOrders.Enqueue(x));
                }
            }
            else
            {
                // Futures rows fall back to default DateTime and an empty OrderId when the
                // exchange omits them. Any side other than Sell is mapped to Buy.
                var symbols = avalibleInstrumentsModels.Where(x => x.ClassCode == FutureClassCode)
                    .Select(x => x.ShortName).ToList();
                foreach (var symbol in symbols)
                {
                    var orders = await _restApi.GetOpenFutureOrdersAsync(symbol);
                    if (orders.Any())
                        orders.Select(x => new TableClass.Orders
                            {
                                Status = EnumOrderStatus.Active,
                                Account = Key,
                                Symbol = BitgetHelper.ToFormatSymbol(x.Symbol),
                                ClientCode = SecretKey,
                                QuantityRemaining = Convert.ToDouble(x.Quantity - x.QuantityFilled),
                                Quantity = Convert.ToDouble(x.Quantity),
                                Price = Convert.ToDouble(x.Price),
                                Time = x.CreateTime ?? default,
                                Accepttime = x.CreateTime ?? default,
                                OrderId = x.OrderId ?? string.Empty,
                                UserId = x.ClientOrderId ?? string.Empty,
                                ClassCode = FutureClassCode,
                                Operation = x.Side == BitgetFuturesOrderSide.Sell
                                    ? EnumOperation.Sell
                                    : EnumOperation.Buy
                            }).ToList()
                            .ForEach(x => _abstractTerminal.QueueOrders.Enqueue(x));
                }
            }
        }

        /// <summary>
        /// Spot snapshot: EnterBalance and Balance are Available + Frozen, e.g. 80 + 20 = 100, and
        /// FreeMoney is 80.
        /// </summary>
        private async Task GetBalanceAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            if (_bitgetTypeMarket == BitgetTypeMarket.Spot)
            {
                var balances = await _restApi.GetSpotBalanceAsync();
                if (balances.Any())
                    foreach (var balance in balances)
                        _abstractTerminal.AddMoneyLimit(new MoneyLimit
                        {
                            ClientCode = SecretKey,
                            Account = Key,
                            Currency = balance.AssetName,
                            EnterBalance = Convert.ToDouble(balance.Available + balance.Frozen),
                            Balance = Convert.ToDouble(balance.Available + balance.Frozen),
                            FreeMoney = Convert.ToDouble(balance.Available),
                            Exchange = SpotClassCode
                        });
            }
            else
            {
                // Futures balances are requested with one entry per futures instrument, built from
                // its ShortName.
                var accounts = avalibleInstrumentsModels.Where(x => x.ClassCode == FutureClassCode).Select(x =>
                        new BalanceFutureModel
                        {
                            Symbol = x.ShortName,
                            MarginAsset = ""
                        })
                    .ToList();
                // Futures snapshot: Balance and EnterBalance are Available + Locked, and FreeMoney
                // is Available.
                var balances = await _restApi.GetFutureBalanceAsync(accounts);
                if (balances.Any())
                    foreach (var balance in balances)
                        _abstractTerminal.AddMoneyLimit(new MoneyLimit
                        {
                            ClientCode = SecretKey,
                            Account = Key,
                            Currency = balance.MarginAsset,
                            EnterBalance = Convert.ToDouble(balance.Available + balance.Locked),
                            Balance = Convert.ToDouble(balance.Available + balance.Locked),
                            FreeMoney = Convert.ToDouble(balance.Available),
                            Exchange = FutureClassCode
                        });
            }
        }

        /// <summary>
        /// Loads past trades per symbol as Deal rows. IsMaker is not set on these rows, unlike the
        /// socket deals.
        /// </summary>
        private async Task GetUserTradesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            if (_bitgetTypeMarket == BitgetTypeMarket.Spot)
            {
                var symbols = avalibleInstrumentsModels.Where(x => x.ClassCode == SpotClassCode).Select(x => x.ShortName)
                    .ToList();
                foreach (var symbol in symbols)
                {
                    var trades = await _restApi.GetUserSpotTradesAsync(symbol);
                    if (trades.Any())
                        trades.Select(x => new Deal
                            {
                                Account = Key,
                                ClientCode = SecretKey,
                                ClassCode = SpotClassCode,
                                Operation = x.Side == BitgetOrderSide.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                                Price = Convert.ToDouble(x.Price),
                                Symbol = BitgetHelper.ToFormatSymbol(x.Symbol),
                                OrderId = x.OrderId,
                                TradeId = x.TradeId,
                                DateTrade = x.Timestamp,
                                Quantity = Convert.ToDouble(x.Quantity),
                                Volume = Convert.ToDouble(x.Quantity * x.Price)
                            }).ToList()
                            .ForEach(x => _abstractTerminal.QueueDeals.Enqueue(x));
                }
            }
            else
            {
                var symbols = avalibleInstrumentsModels.Where(x => x.ClassCode == FutureClassCode)
                    .Select(x => x.ShortName).ToList();
                foreach (var symbol in symbols)
                {
                    // Futures trades map to Buy only for Buy_single; every other trade side
                    // becomes Sell.
                    var trades = await _restApi.GetUserFutureTradesAsync(symbol);
                    if (trades.Any())
                        trades.Select(x => new Deal
                            {
                                Account = Key,
                                ClientCode = SecretKey,
                                ClassCode = FutureClassCode,
                                Operation = x.Side == BitgetTradeSide.Buy_single
                                    ? EnumOperation.Buy
                                    : EnumOperation.Sell,
                                Price = Convert.ToDouble(x.Price),
                                Symbol = BitgetHelper.ToFormatSymbol(x.Symbol),
                                OrderId = x.OrderId,
                                TradeId = x.TradeId,
                                DateTrade = x.Timestamp,
                                Quantity = Convert.ToDouble(x.Quantity),
                                Volume = Convert.ToDouble(x.Quantity * x.Price)
                            }).ToList()
                            .ForEach(x => _abstractTerminal.QueueDeals.Enqueue(x));
                }
            }
        }

        /// <summary>
        /// Loads order history per symbol. Cancelled maps to Cancel, Filled to Performed, and every
        /// other status, partial fills included, to Active.
        /// </summary>
        private async Task GetHistoryOrdersAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            if (_bitgetTypeMarket == BitgetTypeMarket.Spot)
            {
                var symbols = avalibleInstrumentsModels.Where(x => x.ClassCode == SpotClassCode).Select(x => x.ShortName)
                    .ToList();
                foreach (var symbol in symbols)
                {
                    var orders = await _restApi.GetSpotHistoryOrdersAsync(symbol);

                    if (orders.Any())
                        orders.Select(x => new TableClass.Orders
                            {
                                Status = x.Status == BitgetOrderStatus.Cancelled
                                    ? EnumOrderStatus.Cancel
                                    : x.Status == BitgetOrderStatus.Filled
                                        ? EnumOrderStatus.Performed
                                        : EnumOrderStatus.Active,
                                Account = Key,
                                Symbol = BitgetHelper.ToFormatSymbol(x.Symbol),
                                ClientCode = SecretKey,
                                QuantityRemaining = Convert.ToDouble(x.Quantity - x.QuantityFilled),
                                Quantity = Convert.ToDouble(x.Quantity),
                                Price = Convert.ToDouble(x.Price),
                                Time = x.CreateTime,
                                Accepttime = x.CreateTime,
                                OrderId = x.OrderId,
                                UserId = x.ClientOrderId ?? string.Empty,
                                ClassCode = SpotClassCode,
                                Operation = x.Side == BitgetOrderSide.Buy ? EnumOperation.Buy : EnumOperation.Sell
                            }).ToList()
                            .ForEach(x => _abstractTerminal.QueueOrders.Enqueue(x));
                }
            }
            else
            {
                var symbols = avalibleInstrumentsModels.Where(x => x.ClassCode == FutureClassCode)
                    .Select(x => x.ShortName).ToList();
                foreach (var symbol in symbols)
                {
                    var orders = await _restApi.GetFutureHistoryOrdersAsync(symbol);
                    if (orders.Any())
                        orders.Select(x => new TableClass.Orders
                            {
                                Status = x.Status == BitgetOrderStatus.Cancelled
                                    ? EnumOrderStatus.Cancel
                                    : x.Status == BitgetOrderStatus.Filled
                                        ? EnumOrderStatus.Performed
                                        : EnumOrderStatus.Active,
                                Account = Key,
                                Symbol = BitgetHelper.ToFormatSymbol(x.Symbol),
                                ClientCode = SecretKey,
                                QuantityRemaining = Convert.ToDouble(x.Quantity - x.QuantityFilled),
                                Quantity = Convert.ToDouble(x.Quantity),
                                Price = Convert.ToDouble(x.Price),
                                Time = x.CreateTime ?? default,
                                Accepttime = x.CreateTime ?? default,
                                OrderId = x.OrderId ?? string.Empty,
                                UserId = x.ClientOrderId ?? string.Empty,
                                ClassCode = FutureClassCode,
                                Operation = x.Side == BitgetFuturesOrderSide.Sell
                                    ? EnumOperation.Sell
                                    : EnumOperation.Buy
                            }).ToList()
                            .ForEach(x => _abstractTerminal.QueueOrders.Enqueue(x));
                }
            }
        }

        /// <summary>
        /// type Limit maps to a limit order and anything else to market; isPostOnly chooses
        /// PostOnly over GoodTillCanceled. In copy-trading mode only some sides send anything; a
        /// side that matches no branch, or a close with no matching track, returns without a
        /// request or an error.
        /// </summary>
        public async Task PlaceOrderAsync(string symbol, BitgetSide side,
            BitgetPlaceOrderType type, decimal quantity, decimal? price = null, bool isPostOnly = false,
            string? clientOrderId = null)
        {
            if (_bitgetTypeMarket == BitgetTypeMarket.Spot)
            {
                if (IsCopyTrading.Value)
                {
                    // Copy-trading spot buys go out as normal orders; any other side is treated as
                    // closing a tracked position.
                    if (side == BitgetSide.Buy)
                        await _restApi.PlaceSpotOrderAsync(symbol,
                            side == BitgetSide.Buy ? BitgetOrderSide.Buy : BitgetOrderSide.Sell,
                            type == BitgetPlaceOrderType.Limit ? BitgetOrderType.Limit : BitgetOrderType.Market,
                            quantity,
                            isPostOnly
                                ? BitgetTimeInForce.PostOnly
                                : BitgetTimeInForce.GoodTillCanceled, price, clientOrderId);
                    else
                    {
                        var spotTrackSymbol = await _restApi.GetSpotCurrentTrackAsync();
                        if (spotTrackSymbol.Any())
                        {
                            // The track is matched on the symbol text before the first underscore,
                            // e.g. "ABC_X" matches a track whose Symbol is "ABC"; the first such
                            // track is used.
                            var track = spotTrackSymbol.FirstOrDefault(x =>
                                x.Symbol == symbol.Split("_").First());
                            if (track != null)
                            {
                                // The track is recorded before the close is sent, so the socket
                                // update produced by the close can find it and take clientOrderId.
                                // No client id is stored as an empty string.
                                _managerSpot.Add(new TrackOrder
                                {
                                    Symbol = symbol,
                                    TrackNumber = track.TrackingNo,
                                    ClientOrderId = clientOrderId ?? string.Empty
                                });
                                await _restApi.CloseSpotUserPositionAsync(symbol.Split("_").First(),
                                    track.TrackingNo);
                            }
                        }
                    }
                }
                else
                {
                    await _restApi.PlaceSpotOrderAsync(symbol,
                        side == BitgetSide.Buy ? BitgetOrderSide.Buy : BitgetOrderSide.Sell,
                        type == BitgetPlaceOrderType.Limit ? BitgetOrderType.Limit : BitgetOrderType.Market,
                        quantity,
                        isPostOnly
                            ? BitgetTimeInForce.PostOnly
                            : BitgetTimeInForce.GoodTillCanceled, price, clientOrderId);
                }
            }
            else
            {
                if (IsCopyTrading.Value)
                {
                    // Opens in copy-trading futures are placed as orders, with the side converted
                    // by BitgetHelper.ToBingXSide.
                    if ((side == BitgetSide.OpenShort) || (side == BitgetSide.OpenLong))
                    {
                        var trackOrderSide = BitgetHelper.ToBingXSide(side);
                        await _restApi.PlaceFutureOrderAsync(symbol, trackOrderSide,
                            type == BitgetPlaceOrderType.Limit ? BitgetOrderType.Limit : BitgetOrderType.Market,
                            quantity,
                            isPostOnly
                                ? BitgetTimeInForce.PostOnly
                                : BitgetTimeInForce.GoodTillCanceled, price, clientOrderId);
                    }
                    else if ((side == BitgetSide.CloseShort) || (side == BitgetSide.CloseLong))
                    {
                        // Closes look up current tracks for the symbol and take the first one
                        // whose HoldSide is "short" for CloseShort or "long" for CloseLong.
                        var track = await _restApi.GetCurrentTrackAsync(symbol);
                        if (track.Any())
                        {
                            var holdSide = side == BitgetSide.CloseShort ? "short" : "long";
                            var currentTrack = track.FirstOrDefault(x =>
                                x.Symbol == symbol && x.HoldSide == holdSide);
                            if (currentTrack != null)
                            {
                                // Stored with symbol and close side, the key the futures
                                // user-order handler uses to find it in hedge mode.
                                _managerFutures.Add(new TrackOrder
                                {
                                    Symbol = symbol,
                                    OrderId = currentTrack.OpenOrderId.ToString(),
                                    TrackNumber = currentTrack.TrackingNo,
                                    Side = side == BitgetSide.CloseLong ? BitgetTradeSide.CloseLong : BitgetTradeSide.CloseShort,
                                    ClientOrderId = clientOrderId ?? string.Empty
                                });
                                await _restApi.CloseUserPositionAsync(symbol, currentTrack.TrackingNo);
                            }
                        }
                    }
                }
                else
                {
                    // Without copy trading, Buy maps to a futures buy and every other side,
                    // including OpenLong and CloseShort, maps to a sell.
                    await _restApi.PlaceFutureOrderAsync(symbol,
                        side == BitgetSide.Buy ? BitgetFuturesOrderSide.Buy : BitgetFuturesOrderSide.Sell,
                        type == BitgetPlaceOrderType.Limit ? BitgetOrderType.Limit : BitgetOrderType.Market,
                        quantity,
                        isPostOnly
                            ? BitgetTimeInForce.PostOnly
                            : BitgetTimeInForce.GoodTillCanceled, price, clientOrderId);
                }
            }
        }

        /// <summary>
        /// The market fixed at construction picks the cancel endpoint; symbol and orderId are
        /// passed through unchanged.
        /// </summary>
        public async Task CancelOrderAsync(string symbol, string orderId)
        {
            if (_bitgetTypeMarket == BitgetTypeMarket.Spot)
                await _restApi.CancelSpotOrderAsync(symbol, orderId);
            else
                await _restApi.CancelFutureOrderAsync(symbol, orderId);
        }

        /// <summary>
        /// Trade streams are dropped before order-book streams, one group after the other.
        /// </summary>
        public async Task UnSubscribeToPublicUpdateAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            await UnSubscribeToTradeUpdateAsync(avalibleInstrumentsModel);
            await UnSubscribeToOrderBookUpdateAsync(avalibleInstrumentsModel);
        }

        /// <summary>
        /// Order books are subscribed only when isOrderBookConnect is true; null counts as false.
        /// InitPublicEvent runs after all subscriptions have been awaited.
        /// </summary>
        public async Task SubscribeToPublicUpdateAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel,
            bool? isOrderBookConnect)
        {
            await SubscribeToTradeUpdateAsync(avalibleInstrumentsModel);
            if (isOrderBookConnect.HasValue && isOrderBookConnect.Value)
                await SubscribeToOrderBookUpdateAsync(avalibleInstrumentsModel);
            SocketClient.InitPublicEvent();
        }

        /// <summary>
        /// Spot and futures subscriptions run concurrently; futures instruments also get a ticker
        /// stream, which feeds the handler that only updates change times.
        /// </summary>
        private async Task SubscribeToTradeUpdateAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            var currentSpotSymbols = avalibleInstrumentsModel.Where(x => x.ClassCode == SpotClassCode)
                .Select(x => x.Symbol).ToList();
            var currentFutureSymbols = avalibleInstrumentsModel.Where(x => x.ClassCode == FutureClassCode)
                .Select(x => x.Symbol).ToList();
            var tasks = new List<Task>();
            if (currentSpotSymbols.Any()) tasks.Add(SocketClient.SubsribeToSpotTradeUpdateAsync(currentSpotSymbols));
            if (currentFutureSymbols.Any())
            {
                tasks.Add(SocketClient.SubsribeToFutureTradeUpdateAsync(currentFutureSymbols));
                tasks.Add(SocketClient.SubsribeToFutureTickerUpdateAsync(currentFutureSymbols));
            }

            await Task.WhenAll(tasks);
        }

        private async Task SubscribeToOrderBookUpdateAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            var currentSpotSymbols = avalibleInstrumentsModel.Where(x => x.ClassCode == SpotClassCode)
                .Select(x => x.Symbol).ToList();
            var currentFutureSymbols = avalibleInstrumentsModel.Where(x => x.ClassCode == FutureClassCode)
                .Select(x => x.Symbol).ToList();
            var tasks = new List<Task>();
            if (currentSpotSymbols.Any()) tasks.Add(SocketClient.SubscribeToSpotOrderBookUpdateAsync(currentSpotSymbols));
            if (currentFutureSymbols.Any())
                tasks.Add(SocketClient.SubscribeToFutureOrderBookUpdateAsync(currentFutureSymbols));
            await Task.WhenAll(tasks);
        }

        private async Task UnSubscribeToTradeUpdateAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            var currentSpotSymbols = avalibleInstrumentsModel.Where(x => x.ClassCode == SpotClassCode)
                .Select(x => x.Symbol).ToList();
            var currentFutureSymbols = avalibleInstrumentsModel.Where(x => x.ClassCode == FutureClassCode)
                .Select(x => x.Symbol).ToList();
            var tasks = new List<Task>();
            if (currentSpotSymbols.Any()) tasks.Add(SocketClient.UnSubsribeToSpotTradeUpdateAsync(currentSpotSymbols));
            if (currentFutureSymbols.Any())
                tasks.Add(SocketClient.UnSubsribeToFutureTradeUpdateAsync(currentFutureSymbols));
            await Task.WhenAll(tasks);
        }

        private async Task UnSubscribeToOrderBookUpdateAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            var currentSpotSymbols = avalibleInstrumentsModel.Where(x => x.ClassCode == SpotClassCode)
                .Select(x => x.Symbol).ToList();
            var currentFutureSymbols = avalibleInstrumentsModel.Where(x => x.ClassCode == FutureClassCode)
                .Select(x => x.Symbol).ToList();
            var tasks = new List<Task>();
            if (currentSpotSymbols.Any())
                tasks.Add(SocketClient.UnSubscribeToSpotOrderBookUpdateAsync(currentSpotSymbols));
            if (currentFutureSymbols.Any())
                tasks.Add(SocketClient.UnSubscribeToFutureOrderBookUpdateAsync(currentFutureSymbols));
            await Task.WhenAll(tasks);
        }

        public async Task UnSubscribeToPrivateAsync() => await SocketClient.UnSubscriveToPrivateSocketAsync();
        /// <summary>
        /// Orders, balances and positions are subscribed one after the other, and InitPrivateEvent
        /// runs only after all three have been awaited.
        /// </summary>
        public async Task SubscribeToPrivate()
        {
            await SubscribeToUserOrdersAsync();
            await SubscribeToBalanceAsync();
            await SubscribeToFuturePositionAsync();
            SocketClient.InitPrivateEvent();
        }

        /// <summary>
        /// Only the stream for the configured market is subscribed, so only the matching handler in
        /// ActionUserOrderBuffers receives data.
        /// </summary>
        private async Task SubscribeToUserOrdersAsync()
        {
            if (_bitgetTypeMarket == BitgetTypeMarket.Spot)
                await SocketClient.SubscribeToSpotUserOrderUpdateAsync();
            else
                await SocketClient.SubscribeToFutureUserOrderUpdateAsync();
        }

        private async Task SubscribeToBalanceAsync()
        {
            if (_bitgetTypeMarket == BitgetTypeMarket.Spot)
                await SocketClient.SubscribeToSpotBalanceUpdateAsync();
            else
                await SocketClient.SubscribeToFutureBalanceUpdateAsync();
        }

        /// <summary>
        /// Spot accounts get no position stream; the position handler stays linked but idle.
        /// </summary>
        private async Task SubscribeToFuturePositionAsync()
        {
            if (_bitgetTypeMarket == BitgetTypeMarket.Spot) return;
            await SocketClient.SubscribeToFuturePositionUpdateAsync();
        }
    }
}
