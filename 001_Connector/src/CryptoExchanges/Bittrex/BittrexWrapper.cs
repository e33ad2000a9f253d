/*
 * Connects the Bittrex.Net REST and socket clients to an AbstractTerminal. It turns exchange
 * symbols, orders, executions, balances, public trades and order-book deltas into the terminal's
 * Securities, Orders, Deal, MoneyLimit, Tick and Glass objects, and most of these go onto the
 * terminal's queues. The public entry points block on Task.WaitAll over private async helpers.
 * Socket data arrives through dataflow buffers on BittrexSocket, which are linked here to
 * ActionBlocks. The order block records every update in _orders and keeps opened orders in
 * _activeOrders; the execution block and the history reconciliation read those lists later. Candle
 * history is fetched in chunks of a day, a month or a year, depending on the interval, and then
 * trimmed to the requested window.
 */
using Bittrex.Net.Enums;
using Bittrex.Net.Objects.Models.Socket;
using Bittrex.Net.Objects;
using CryptoCon.Bittrex.Enums;
using CryptoCon.Bittrex.Models;
using BelbeNor;
using BelbeNor.Table.TableClass;
using BelbeNor.Table;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks.Dataflow;
using System.Threading.Tasks;
using PRIVALIN.Resources;
using Adapter;
using BelbeNor.Models.TimeFrameTransformModel;
using Connector.CryptoExchanges.Bittrex;
using Bittrex.Net.Objects.Models;

namespace Connector.CryptoExchanges.Bittrex
{
    public class BittrexWrapper
    {
        /// <summary>
        /// Set as ClassCode on every security, order, deal and tick this class builds, and as
        /// Exchange on money limits; order books take ClassCode from the instrument instead.
        /// </summary>
        public const string SPOT = "Bittrex (Spot)";
        public const string FUTURES = "Bittrex (Futures)";
        public BittrexRestApi bittrexRestApi;
        public BittrexSocket bittrexSocket;
        /// <summary>
        /// Receives all converted data through its queues and AddMoneyLimit; the order-book path
        /// also casts it to BittrexConnector.
        /// </summary>
        private AbstractTerminal _abstractTerminal;
        /// <summary>
        /// Copied into Account on every order, deal and money limit; the ClientCode field gets
        /// _secret in the same way.
        /// </summary>
        private readonly string _key;
        private readonly string _secret;
        private readonly TypeMarket _typeMarket;
        /// <summary>
        /// Keyed by exchange short name; each BittrexGlass is seeded from a REST snapshot and then
        /// mutated in place by the order-book blocks.
        /// </summary>
        private Dictionary<string, BittrexGlass> _orderBooks;
        /// <summary>
        /// Gets every socket order update, whatever its status, and nothing in this class removes
        /// entries; OrderAwaiter searches it to find the side of an execution.
        /// </summary>
        private List<BittrexOrderUpdate> _orders;
        /// <summary>
        /// Holds raw updates of orders seen as Open without a partial fill; the Closed branches
        /// remove them, and GetAllHistoryOrdersAsync uses them to report orders that disappeared.
        /// </summary>
        private List<BittrexOrderUpdate> _activeOrders;

        /// <summary>
        /// The REST client is built first because the socket wrapper takes it as a constructor
        /// argument.
        /// </summary>
        public BittrexWrapper(string pub, string sec, TypeMarket typeMarketUser, QueueMessage queueMessage, AbstractTerminal bittrexConnector)
        {
            _key = pub;
            _secret = sec;
            _typeMarket = typeMarketUser;
            _abstractTerminal = bittrexConnector;
            _orderBooks = new Dictionary<string, BittrexGlass>();
            _orders = new List<BittrexOrderUpdate>();
            _activeOrders = new List<BittrexOrderUpdate>();
            bittrexRestApi = new BittrexRestApi(pub, sec, typeMarketUser, queueMessage);
            bittrexSocket = new BittrexSocket(pub, sec, typeMarketUser, queueMessage, _abstractTerminal, bittrexRestApi);
        }
        /// <summary>
        /// Credential-less variant: _key, _secret and _typeMarket keep their default values, so
        /// objects built later carry null Account and ClientCode.
        /// </summary>
        public BittrexWrapper(QueueMessage queueMessage, AbstractTerminal abstractTerminal)
        {
            _abstractTerminal = abstractTerminal;
            _orderBooks = new Dictionary<string, BittrexGlass>();
            _orders = new List<BittrexOrderUpdate>();
            _activeOrders = new List<BittrexOrderUpdate>();
            bittrexRestApi = new BittrexRestApi(queueMessage);
            bittrexSocket = new BittrexSocket(queueMessage, abstractTerminal, bittrexRestApi);
        }

        /// <summary>
        /// Runs synchronously despite its name. Only Online symbols are kept, and an empty result
        /// returns an empty sequence.
        /// </summary>
        public IEnumerable<Securities> GetTickersAsync()
        {
            // .Result blocks the calling thread until the REST call finishes.
            var tikets = bittrexRestApi.GetSymbolsAsync().Result.Where(x => x.Status == SymbolStatus.Online).ToList();
            if (tikets.Count <= 0) return Enumerable.Empty<Securities>();
            var lst = new List<Securities>();
            foreach (var ticket in tikets)
            {
                // LotSizeAccuracy counts the digits after the separator in the culture-formatted
                // MinTradeQuantity: "0.001" leaves ".001", which has 4 characters, minus 1 gives
                // 3; "5" leaves nothing, so 0 - 1 = -1 is clamped to 0. Precision 8 or above is
                // capped to 4 with step 0.0001; precision 3 gives step 0.001 through
                // GetMinStep(int).
                var instr = new Securities
                {
                    Symbol = ticket.Name.FormatSymbolName(),
                    ClassCode = SPOT,
                    IsCrypto = true,
                    IsTrade = true,
                    BaseActive = ticket.QuoteAsset.ToUpper(),
                    ShortName = ticket.Name,
                    TradingStatus = LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey),
                    Status = LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey),
                    LotSize = GetMinStep(Convert.ToDouble(ticket.MinTradeQuantity)),
                    MinAmount = Convert.ToDouble(ticket.MinTradeQuantity),
                    LotSizeAccuracy = (Convert.ToDouble(ticket.MinTradeQuantity).ToString()).SkipWhile(x => x != ',' && x != '.').Count() - 1 <= 0 ? 0 : (Convert.ToDouble(ticket.MinTradeQuantity).ToString()).SkipWhile(x => x != ',' && x != '.').Count() - 1,
                    MaxAmount = 0.0,
                    Accuracy = ticket.Precision >= 8 ? 4 : ticket.Precision,
                    MinStep = ticket.Precision >= 8 ? 0.0001 : GetMinStep(ticket.Precision),
                    PointCost = ticket.Precision >= 8 ? 0.0001 : GetMinStep(ticket.Precision),
                };
                lst.Add(instr);
            }
            return lst;
        }

        /// <summary>
        /// Called only after every public channel subscription task has completed.
        /// </summary>
        private void SubscribeToEvent()
        {
            bittrexSocket.SubscribeToPublicEvent();
        }
        /// <summary>
        /// Trade and instrument subscriptions always start, and all tasks run concurrently. The
        /// caller's thread is blocked until they all finish, and then the socket's public event
        /// hooks are attached.
        /// </summary>
        public void SubscribeToPublicChannels(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, bool? isOrderBookConnect)
        {
            var lst = new List<Task>
            {
                SubscribeToTradesAsync(avalibleInstrumentsModels),
                SubcribeToInstrumentsAsync(avalibleInstrumentsModels),
            };
            // A null flag is treated like false, so no order-book subscription is made.
            if (isOrderBookConnect != null && isOrderBookConnect.Value)
                lst.Add(SubscribeToGlass(avalibleInstrumentsModels));
            Task.WaitAll(lst.ToArray());
            SubscribeToEvent();
        }

        /// <summary>
        /// Blocks until the private socket subscription and its block links are set up.
        /// </summary>
        public void SubscribePrivate(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            Task.WaitAll(new List<Task>() { SubscribeToAccountUpdateAsync(avalibleInstrumentsModel) }.ToArray());
        }

        /// <summary>
        /// Four REST loads run concurrently and each feeds the terminal queues on its own. Open
        /// orders reach QueueOrders from both GetOpenOrdersAsync and GetAllHistoryOrdersAsync.
        /// </summary>
        public void GetUserData(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            Task.WaitAll(new List<Task>() { GetOpenOrdersAsync(avalibleInstrumentsModels), GetAllUserTrades(avalibleInstrumentsModels, 300),
                                            GetAllHistoryOrdersAsync(avalibleInstrumentsModels, 300), GetBalancesAsync() }.ToArray());
        }

        /// <summary>
        /// The account stream is subscribed first, and only then are three ActionBlocks built and
        /// linked to the socket buffers. Each block handles one message at a time by default, but
        /// the three blocks run independently of each other.
        /// </summary>
        public async Task SubscribeToAccountUpdateAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            await bittrexSocket.SubscribeToAccountUpdateAsync();
            var orderUpdate = new ActionBlock<BittrexOrderUpdate>(x =>
            {
                // An open order with a partial fill has a non-zero filled amount that differs from
                // the full quantity. It is reported as still Placed, with the unfilled remainder in
                // QuantityRemaining. This branch comes first, so a partly filled order is never
                // added to _activeOrders here; a closed one goes on to the Closed branches.
                if (x.Delta.Status == OrderStatus.Open && x.Delta.QuantityFilled > 0 && x.Delta.QuantityFilled != x.Delta.Quantity)
                {
                    // Example: Quantity 10 with 4 filled gives Quantity 10 and QuantityRemaining
                    // 6; a null Quantity counts as 0, so the remainder becomes the absolute filled
                    // amount.
                    var order = new Orders()
                    {
                        Account = _key,
                        ClientCode = _secret,
                        QuantityRemaining = Convert.ToDouble(Math.Abs(x.Delta.Quantity.GetValueOrDefault() - x.Delta.QuantityFilled)),
                        OrderId = x.Delta.Id,
                        Symbol = x.Delta.Symbol.FormatSymbolName(),
                        Price = Convert.ToDouble(x.Delta.Price),
                        UserId = x.Delta.ClientOrderId,
                        ClassCode = SPOT,
                        Quantity = Convert.ToDouble(Math.Abs(x.Delta.Quantity.GetValueOrDefault())),
                        Operation = x.Delta.Side.Equals(OrderSide.Buy) ? EnumOperation.Buy : EnumOperation.Sell,
                        Time = x.Delta.CreateTime,
                        Status = EnumOrderStatus.Active
                    };
                    _abstractTerminal.QueueOrders.Enqueue(order);
                }
                else if (x.Delta.Status == OrderStatus.Open)
                {
                    var order = new Orders()
                    {
                        Status = EnumOrderStatus.Active,
                        Account = _key,
                        ClientCode = _secret,
                        QuantityRemaining = Convert.ToDouble(Math.Abs(x.Delta.Quantity.GetValueOrDefault() - x.Delta.QuantityFilled)),
                        OrderId = x.Delta.Id,
                        Symbol = x.Delta.Symbol.FormatSymbolName(),
                        Price = Convert.ToDouble(x.Delta.Price),
                        UserId = x.Delta.ClientOrderId,
                        ClassCode = SPOT,
                        Quantity = Convert.ToDouble(Math.Abs(x.Delta.Quantity.GetValueOrDefault())),
                        Operation = x.Delta.Side.Equals(OrderSide.Buy) ? EnumOperation.Buy : EnumOperation.Sell,
                        Time = x.Delta.CreateTime,
                    };
                    _abstractTerminal.QueueOrders.Enqueue(order);
                    // The raw update is stored because later lookups match on Delta.Id and rebuild
                    // Orders from Delta fields.
                    _activeOrders.Add(x);

                }
                else if (x.Delta.Status == OrderStatus.Closed && x.Delta.QuantityFilled == 0)
                {
                    var order = new Orders()
                    {
                        Status = EnumOrderStatus.Cancel,
                        Account = _key,
                        ClientCode = _secret,
                        QuantityRemaining = Convert.ToDouble(Math.Abs(x.Delta.Quantity.GetValueOrDefault() - x.Delta.QuantityFilled)),
                        OrderId = x.Delta.Id,
                        Symbol = x.Delta.Symbol.FormatSymbolName(),
                        Price = Convert.ToDouble(x.Delta.Price),
                        UserId = x.Delta.ClientOrderId,
                        ClassCode = SPOT,
                        Quantity = Convert.ToDouble(Math.Abs(x.Delta.Quantity.GetValueOrDefault())),
                        Operation = x.Delta.Side.Equals(OrderSide.Buy) ? EnumOperation.Buy : EnumOperation.Sell,
                        Time = x.Delta.CreateTime,
                    };
                    _abstractTerminal.QueueOrders.Enqueue(order);
                    // Find returns only the first entry with this Id, so only one stored update is
                    // removed per close.
                    var tmp = _activeOrders.Find(y => y.Delta.Id == order.OrderId);
                    if (tmp != null) _activeOrders.Remove(tmp);
                }
                else if (x.Delta.Status == OrderStatus.Closed)
                {
                    var order = new Orders()
                    {
                        Status = EnumOrderStatus.Performed,
                        Account = _key,
                        ClientCode = _secret,
                        QuantityRemaining = Convert.ToDouble(Math.Abs(x.Delta.Quantity.GetValueOrDefault() - x.Delta.QuantityFilled)),
                        OrderId = x.Delta.Id,
                        Symbol = x.Delta.Symbol.FormatSymbolName(),
                        Price = Convert.ToDouble(x.Delta.Price),
                        UserId = x.Delta.ClientOrderId,
                        ClassCode = SPOT,
                        Quantity = Convert.ToDouble(Math.Abs(x.Delta.Quantity.GetValueOrDefault())),
                        Operation = x.Delta.Side.Equals(OrderSide.Buy) ? EnumOperation.Buy : EnumOperation.Sell,
                        Time = x.Delta.CreateTime,
                    };
                    _abstractTerminal.QueueOrders.Enqueue(order);
                    var tmp = _activeOrders.Find(y => y.Delta.Id == order.OrderId);
                    if (tmp != null) _activeOrders.Remove(tmp);
                }
                // Runs after every branch, including statuses that match none of them, so _orders
                // grows with each update.
                _orders.Add(x);
            });

            // For each execution delta, this block waits for the matching order update so the
            // deal's side can be set. If none turns up, Operation keeps the Deal default.
            var executeUpdate = new ActionBlock<BittrexExecutionUpdate>(x =>
            {
                foreach (var deal in x.Deltas)
                {
                    // .Result blocks this block's thread for up to two OrderAwaiter delays (2000
                    // ms at the default) per unmatched delta.
                    var matchedOrder = OrderAwaiter(deal).Result;
                    // IsMaker is taken from the first delta of the batch and applied to every deal
                    // in it. Volume is quantity times price: 0.5 at 20000 gives 10000.
                    var secDeal = new Deal()
                    {
                        Account = _key,
                        ClientCode = _secret,
                        ClassCode = SPOT,
                        Price = Convert.ToDouble(deal.Price),
                        Symbol = deal.Symbol.FormatSymbolName(),
                        OrderId = deal.OrderId,
                        TradeId = deal?.Id,
                        DateTrade = deal.Timestamp,
                        Quantity = Convert.ToDouble(Math.Abs(deal.Quantity)),
                        Volume = Convert.ToDouble(Math.Abs(deal.Quantity * deal.Price)),
                        IsMaker = !x.Deltas.FirstOrDefault().IsTaker,
                    };
                    if (matchedOrder != null)
                    {
                        secDeal.Operation = matchedOrder.Delta.Side == OrderSide.Buy ? EnumOperation.Buy : EnumOperation.Sell;
                    }
                    _abstractTerminal.QueueDeals.Enqueue(secDeal);
                }
            });

            // Each socket balance update goes to AddMoneyLimit with no zero-balance filter and
            // without EnterBalance, unlike the initial load in GetBalancesAsync.
            var balanceUpdate = new ActionBlock<BittrexBalanceUpdate>(x =>
            {
                var moneyLimit = new MoneyLimit
                {
                    ClientCode = _secret,
                    Account = _key,
                    Currency = x.Delta.Asset.ToUpper(),
                    Balance = Convert.ToDouble(x.Delta.Total),
                    FreeMoney = Convert.ToDouble(x.Delta.Available),
                    Exchange = SPOT
                };

                _abstractTerminal.AddMoneyLimit(moneyLimit);
            });

            // Linking happens only after SubscribeToAccountUpdateAsync on the socket has
            // completed.
            bittrexSocket.BufferOrderUpdate.LinkTo(orderUpdate);
            bittrexSocket.BufferUserTradeUpdate.LinkTo(executeUpdate);
            bittrexSocket.BufferBalanceUpdate.LinkTo(balanceUpdate);
        }

        /// <summary>
        /// The socket subscription covers the whole list at once. Then one ActionBlock is linked
        /// per instrument, so every tick carries that instrument's Symbol rather than the exchange
        /// name.
        /// </summary>
        private async Task SubscribeToTradesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            await bittrexSocket.SubscribeToTradeUpdatesAsync(avalibleInstrumentsModel);
            foreach (var symbol in avalibleInstrumentsModel)
            {

                var tradeUpdate = new ActionBlock<BittrexTradesUpdate>(x =>
                {
                    foreach (var tr in x.Deltas)
                    {
                        // IsBuy is true unless the taker side is Sell. TradeNum is fixed at -1.
                        // Volume: quantity 2 at price 3 gives 6.
                        var trade = new Tick()
                        {
                            Volume = Math.Abs(Convert.ToDouble(tr.Quantity) * Convert.ToDouble(tr.Price)),
                            Qty = Math.Abs(Convert.ToDouble(tr.Quantity)),
                            TradeDateTime = tr.Timestamp,
                            Price = Convert.ToDouble(tr.Price),
                            IsBuy = tr.TakerSide != OrderSide.Sell,
                            Symbol = symbol.Symbol,
                            TradeNum = -1,
                            ClassCode = SPOT,
                        };
                        _abstractTerminal.QueueTicks.Enqueue(trade);
                    }
                });
                // The buffer indexer is keyed by ShortName, the same key the socket subscription
                // receives.
                bittrexSocket.BufferStreamTrade[symbol.ShortName].LinkTo(tradeUpdate);
            }
        }
        /// <summary>
        /// An empty list returns before any subscription. levels sets both the REST snapshot depth
        /// and Glass.Deep.
        /// </summary>
        public async Task SubscribeToGlass(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, int levels = 25)
        {
            if (!avalibleInstrumentsModels.Any()) return;
            await bittrexSocket.SubscribeToOrderBookUpdates(avalibleInstrumentsModels, false);
            foreach (var item in avalibleInstrumentsModels)
            {
                var orderBookUpdate = new ActionBlock<BittrexOrderBookUpdate>(async x =>
                {
                    // The first delta for a symbol triggers a REST snapshot of the book, and the
                    // deltas are then applied on top of it.
                    if (!_orderBooks.ContainsKey(item.ShortName))
                    {
                        var orderGlass = await bittrexRestApi.GetOrderBookAsync(item.ShortName, levels);
                        _orderBooks.Add(item.ShortName, new BittrexGlass { asks = orderGlass.Asks.ToList(), bids = orderGlass.Bids.ToList() });
                    }

                    foreach (var entry in x.AskDeltas)
                    {
                        // ToList copies references only, so Remove and the Quantity assignment act
                        // on the stored entry. Example: an ask at 100 with quantity 2 and a delta
                        // of 100 with quantity 0 removes it; a delta of 100 with quantity 5
                        // overwrites it to 5.
                        var tmp = _orderBooks[item.ShortName].asks.ToList().Find(y => y.Price == entry.Price);
                        if (tmp != null)
                        {
                            if (entry.Quantity == 0) _orderBooks[item.ShortName].asks.Remove(tmp);
                            else tmp.Quantity = entry.Quantity;
                        }
                        else if (entry.Quantity > 0) _orderBooks[item.ShortName].asks.Add(entry);
                    }

                    // Bids follow the same rules as asks.
                    foreach (var entry in x.BidDeltas)
                    {
                        var tmp = _orderBooks[item.ShortName].bids.ToList().Find(y => y.Price == entry.Price);
                        if (tmp != null)
                        {
                            if (entry.Quantity == 0) _orderBooks[item.ShortName].bids.Remove(tmp);
                            else tmp.Quantity = entry.Quantity;
                        }
                        else if (entry.Quantity > 0) _orderBooks[item.ShortName].bids.Add(entry);
                    }
                    // The whole stored book is sorted on every update, with asks ascending and
                    // bids descending. It is not trimmed, so the Glass can hold more than levels
                    // prices.
                    var top = _orderBooks[item.ShortName].asks.ToList().OrderBy(y => y.Price).ToList();
                    var buttom = _orderBooks[item.ShortName].bids.ToList().OrderByDescending(y => y.Price).ToList();
                    var sell = top.Select(y => new GlassQuotation { Qty = Convert.ToDouble(y.Quantity), Price = Convert.ToDouble(y.Price) }).ToList();
                    var buy = buttom.Select(y => new GlassQuotation { Qty = Convert.ToDouble(y.Quantity), Price = Convert.ToDouble(y.Price), IsBuy = true }).ToList();
                    // The cast throws InvalidCastException if the terminal is not a
                    // BittrexConnector.
                    var glass = new Glass { ClassCode = item.ClassCode, Symbol = item.Symbol, Deep = levels };
                    glass.QuotationsBuy.AddRange(buy);
                    glass.QuotationsSell.AddRange(sell);
                    ((BittrexConnector)_abstractTerminal).UpdateGlass(glass);
                });
                bittrexSocket.BufferOrderBookUpdate[item.ShortName].LinkTo(orderBookUpdate);
            }
        }
        /// <summary>
        /// Forwards the whole list to the socket in one call.
        /// </summary>
        public async Task SubcribeToInstrumentsAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            await bittrexSocket.SubscribeToInstrumentsAsync(avalibleInstrumentsModel);
        }
        /// <summary>
        /// Instruments are queried one after another, and each open order is enqueued as Active. A
        /// symbol with no open orders enqueues nothing.
        /// </summary>
        private async Task GetOpenOrdersAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {

            foreach (var item in avalibleInstrumentsModels)
            {
                var openOrders = await bittrexRestApi.GetOpenOrdersAsync(item.ShortName);
                if (openOrders.Any())
                {
                    var orders = openOrders.Select(x =>
                    {
                        var tmp = new Orders()
                        {
                            Status = EnumOrderStatus.Active,
                            Account = _key,
                            ClientCode = _secret,
                            QuantityRemaining = Convert.ToDouble(Math.Abs(x.Quantity.GetValueOrDefault() - x.QuantityFilled)),
                            OrderId = x.Id,
                            Symbol = x.Symbol.FormatSymbolName(),
                            Price = Convert.ToDouble(x.Price),
                            UserId = x.ClientOrderId,
                            ClassCode = SPOT,
                            Quantity = Convert.ToDouble(Math.Abs(x.Quantity.GetValueOrDefault())),
                            Operation = x.Side.Equals(OrderSide.Buy) ? EnumOperation.Buy : EnumOperation.Sell,
                            Time = x.CreateTime,
                        };
                        return tmp;
                    });
                    if (orders.Any()) foreach (var o in orders) _abstractTerminal.QueueOrders.Enqueue(o);
                }
            }
        }

        /// <summary>
        /// Fetches all user trades once, with a null symbol, and keeps those on listed short names.
        /// For each instrument it then enqueues only the trades whose OrderId is found among that
        /// symbol's closed orders, because the side comes from that order. Trades of still-open
        /// orders are skipped here.
        /// </summary>
        private async Task GetAllUserTrades(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, int limit = 300)
        {
            var trades = (await bittrexRestApi.GetUserTradesAsync(null)).Where(x => avalibleInstrumentsModels.Select(a => a.ShortName).Any(y => y == x.Symbol));
            foreach (var symbol in avalibleInstrumentsModels)
            {
                var completedOrdersBySymbol = await bittrexRestApi.GetClosedOrdersAsync(symbol.ShortName);
                foreach (var trade in trades)
                {
                    var foundOrder = completedOrdersBySymbol.ToList().Find(x => x.Id == trade.OrderId);
                    if (foundOrder != null)
                    {
                        // IsMaker here comes from each trade itself, unlike the socket path, which
                        // uses the first delta of the batch.
                        var secTrade = new Deal()
                        {
                            Account = _key,
                            ClientCode = _secret,
                            ClassCode = SPOT,
                            Price = Convert.ToDouble(trade.Price),
                            Symbol = trade.Symbol.FormatSymbolName(),
                            OrderId = trade.OrderId,
                            Operation = foundOrder.Side == OrderSide.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                            TradeId = trade?.Id,
                            DateTrade = trade.Timestamp,
                            Quantity = Convert.ToDouble(Math.Abs(trade.Quantity)),
                            Volume = Convert.ToDouble(Math.Abs(trade.Quantity * trade.Price)),
                            IsMaker = !trade.IsTaker,
                        };
                        _abstractTerminal.QueueDeals.Enqueue(secTrade);
                    }
                }
            }
        }
        /// <summary>
        /// Instruments are processed one after another with two REST calls each. Example: a closed
        /// order of 5 with 0 filled is enqueued as Cancel with QuantityRemaining 5.
        /// </summary>
        private async Task GetAllHistoryOrdersAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, int? limit = 300)
        {
            foreach (var item in avalibleInstrumentsModels)
            {
                var closedOrders = await bittrexRestApi.GetClosedOrdersAsync(item.ShortName);
                var openOrders = await bittrexRestApi.GetOpenOrdersAsync(item.ShortName);
                // Closed orders come first, then open ones. An Open status maps to Placed, a closed
                // order with nothing filled to Cancelled, and any other to Matched.
                var list = new List<BittrexOrder>(closedOrders.Concat(openOrders));
                if (list.Any())
                {
                    foreach (var o in list)
                    {
                        // Time falls back from UpdateTime to CloseTime to DateTime's default.
                        var tmp = new Orders()
                        {
                            Status = o.Status == OrderStatus.Open ? EnumOrderStatus.Active : o.QuantityFilled == 0 ? EnumOrderStatus.Cancel : EnumOrderStatus.Performed,
                            Account = _key,
                            ClientCode = _secret,
                            QuantityRemaining = Convert.ToDouble(Math.Abs(o.Quantity.GetValueOrDefault() - o.QuantityFilled)),
                            OrderId = o.Id,
                            Symbol = o.Symbol.FormatSymbolName(),
                            Price = Convert.ToDouble(o.Price),
                            UserId = o.ClientOrderId,
                            ClassCode = SPOT,
                            Quantity = Convert.ToDouble(Math.Abs(o.Quantity.GetValueOrDefault())),
                            Operation = o.Side.Equals(OrderSide.Buy) ? EnumOperation.Buy : EnumOperation.Sell,
                            Time = o.UpdateTime ?? o.CloseTime ?? default,
                        };
                        _abstractTerminal.QueueOrders.Enqueue(tmp);
                    }
                    // Any order of this symbol still held in _activeOrders that is absent from both
                    // the closed and open lists just fetched is reported as Cancelled.
                    foreach (var active in _activeOrders.Where(x => x.Delta.Symbol == item.ShortName))
                    {
                        if (!list.Any(x => x.Id == active.Delta.Id))
                        {
                            var tmp = new Orders()
                            {
                                Status = EnumOrderStatus.Cancel,
                                Account = _key,
                                ClientCode = _secret,
                                QuantityRemaining = Convert.ToDouble(Math.Abs(active.Delta.Quantity.GetValueOrDefault() - active.Delta.QuantityFilled)),
                                OrderId = active.Delta.Id,
                                Symbol = active.Delta.Symbol.FormatSymbolName(),
                                Price = Convert.ToDouble(active.Delta.Price),
                                UserId = active.Delta.ClientOrderId,
                                ClassCode = SPOT,
                                Quantity = Convert.ToDouble(Math.Abs(active.Delta.Quantity.GetValueOrDefault())),
                                Operation = active.Delta.Side.Equals(OrderSide.Buy) ? EnumOperation.Buy : EnumOperation.Sell,
                                Time = active.Delta.UpdateTime ?? active.Delta.CloseTime ?? default
                            };
                            _abstractTerminal.QueueOrders.Enqueue(tmp);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// All balances are fetched at once. Entries with a zero or negative Total are skipped, and
        /// EnterBalance starts equal to Total.
        /// </summary>
        private async Task GetBalancesAsync()
        {
            var lst = (await bittrexRestApi.GetBalancesAsync()).Select(x => new MoneyLimit
            {
                ClientCode = _secret,
                Account = _key,
                Currency = x.Asset.ToUpper(),
                Balance = Convert.ToDouble(x.Total),
                EnterBalance = Convert.ToDouble(x.Total),
                FreeMoney = Convert.ToDouble(x.Available),
                Exchange = SPOT
            });
            foreach (var limit in lst)
            {
                if (limit.Balance > 0.0) _abstractTerminal.AddMoneyLimit(limit);
            }
        }

        #region UnSubscribe

        /// <summary>
        /// The three unsubscriptions run concurrently, and the caller is blocked until all finish.
        /// </summary>
        public void UnSubscribePublicChannel(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            Task.WaitAll(new List<Task>() { UnSubscribeTickers(avalibleInstrumentsModels), UnSubscribeTrades(avalibleInstrumentsModels), UnSubscribeOrderBook(avalibleInstrumentsModels) }.ToArray());
        }

        private async Task UnSubscribeTrades(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            await bittrexSocket.UnSubcribeToTradesTickerAsync(avalibleInstrumentsModels);
        }

        private async Task UnSubscribeTickers(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            await bittrexSocket.UnSubcribeToTickerAsync(avalibleInstrumentsModels);
        }

        private async Task UnSubscribeOrderBook(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            await bittrexSocket.UnSubcribeToOrderBookAsync(avalibleInstrumentsModels);
        }

        /// <summary>
        /// Only the socket's account unsubscription is called; the list argument is not passed on.
        /// </summary>
        public async Task UnSubscribeToAccountUpdateAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            await bittrexSocket.UnSubscribeToAccountUpdateAsync();
        }

        /// <summary>
        /// Delegates removal of every socket subscription to BittrexSocket.
        /// </summary>
        public async Task UnsubscribeAll()
        {
            await bittrexSocket.UnSubcribeAllAsync();
        }
        #endregion

        /// <summary>
        /// All arguments, including a null price, are passed unchanged to the REST client.
        /// </summary>
        public async Task PlaceOrderAsync(string symbol, OrderSide orderside, OrderType orderType, TimeInForce timeInForce, decimal quantity, string clientId, decimal? price = null)
        {
            await bittrexRestApi.PlaceOrderAsync(symbol, orderside, orderType, timeInForce, quantity, clientId, price);
        }

        /// <summary>
        /// Cancels by exchange order id through the REST client.
        /// </summary>
        public async Task CancelOrderAsync(string orderId)
        {
            await bittrexRestApi.CancelOrderAsync(orderId);
        }
        /// <summary>
        /// Maps the time frame and then fetches candles in chunks suited to the interval. It stops
        /// early when IsCancelLoad is set or a chunk comes back empty. The collected candles are
        /// then filtered to start through stop, and zero-volume candles are dropped.
        /// </summary>
        public async Task<Candles> GetHistoryKlinesAsync(AvalibleInstrumentsModel avalibleInstruments, EnumTimeFrameDownLoad timeFrame, DateTime start, DateTime stop)
        {
            var resultCandles = new Candles();
            var lst = new List<CandleModel>();
            var tf = GetTimeFrame(timeFrame);
            switch (tf)
            {
                // One request per calendar day, keeping start's time of day. If start is 10:00 on
                // day D and stop is 00:00 on day D+2, only D and D+1 are requested. An empty day
                // ends loading even if later days have data.
                case KlineInterval.OneMinute:
                    {
                        for (var time = start; time <= stop; time = time.AddDays(1))
                        {
                            if (avalibleInstruments.IsCancelLoad) break;
                            var result = await bittrexRestApi.GetHistoricalKlinesAsync(avalibleInstruments.ShortName, tf, time.Year, time.Month, time.Day);
                            if (result.Count <= 0) break;
                            lst.AddRange(result);
                            avalibleInstruments.SetProgress(time.AddDays(1), start, stop);
                        }
                    }
                    break;
                case KlineInterval.FiveMinutes:
                    {
                        for (var time = start; time <= stop; time = time.AddDays(1))
                        {
                            if (avalibleInstruments.IsCancelLoad) break;
                            var result = await bittrexRestApi.GetHistoricalKlinesAsync(avalibleInstruments.ShortName, tf, time.Year, time.Month, time.Day);
                            if (result.Count <= 0) break;
                            lst.AddRange(result);
                            avalibleInstruments.SetProgress(time.AddDays(1), start, stop);
                        }
                    }
                    break;
                // Walks month by month through historical data. When a month returns nothing, or
                // time1 reaches stop, it switches to the recent-candles call, keeps entries from
                // the first of time1's month onward, and stops. This branch never updates
                // progress.
                case KlineInterval.OneHour:
                    var time1 = start;
                    for (int i = 0; i < int.MaxValue; i++)
                    {
                        if (time1 < stop)
                        {
                            if (avalibleInstruments.IsCancelLoad) break;
                            var result = await bittrexRestApi.GetHistoricalKlinesAsync(avalibleInstruments.ShortName, tf, time1.Year, time1.Month);
                            if (result.Any())
                            {
                                time1 = time1.AddMonths(1);
                                lst.AddRange(result);
                                continue;
                            }
                            // Moves back to the first day of the month at the same time of day:
                            // the 17th becomes the 1st.
                            var minTime = time1.AddDays(-time1.Day + 1);
                            result = await bittrexRestApi.GetKlinesAsync(avalibleInstruments.ShortName, tf);
                            if (result.Any())
                            {
                                var filterList = result.Where(x => x.TradeDateTime >= minTime).ToList();
                                lst.AddRange(filterList);
                            }
                            break;
                        }
                        else
                        {
                            var result = await bittrexRestApi.GetKlinesAsync(avalibleInstruments.ShortName, tf);
                            if (result.Any())
                            {
                                var minTime = time1.AddDays(-time1.Day + 1);
                                var filterList = result.Where(x => x.TradeDateTime >= minTime).ToList();
                                lst.AddRange(filterList);
                            }
                            break;
                        }
                    }
                    break;
                // Years before the current local year are fetched one year at a time. Reaching the
                // current year switches to the recent-candles call and ends the loop.
                case KlineInterval.OneDay:
                    var time2 = start;
                    while (time2.Year <= stop.Year)
                    {
                        if (avalibleInstruments.IsCancelLoad) break;
                        if (time2.Year < DateTime.Now.Year)
                        {
                            var result = await bittrexRestApi.GetHistoricalKlinesAsync(avalibleInstruments.ShortName, tf, time2.Year);
                            if (result.Count <= 0) break;
                            lst.AddRange(result);
                            time2 = time2.AddYears(1);
                            avalibleInstruments.SetProgress(time2, start, stop);
                        }
                        else
                        {
                            var result = await bittrexRestApi.GetKlinesAsync(avalibleInstruments.ShortName, tf);
                            if (result.Count <= 0) break;
                            lst.AddRange(result);
                            avalibleInstruments.SetProgress(time2, start, stop);
                            break;
                        }
                    }
                    break;
                // An interval with no branch here leaves the list empty, so an empty Candles is
                // returned.
                default:
                    break;

            }
            // Progress is forced to 100 whatever the outcome, including cancellation and empty
            // results.
            avalibleInstruments.ProgressUpdate = 100;
            var _lst = lst.Where(x => x.TradeDateTime >= start && x.TradeDateTime <= stop).Where(x => x.Volume > 0).ToList();
            resultCandles.Candle = new List<CandleModel>(_lst);
            return resultCandles;
        }

        #region Help class
        /// <summary>
        /// Only four time frames map to an interval; any other returns default(KlineInterval).
        /// </summary>
        private KlineInterval GetTimeFrame(EnumTimeFrameDownLoad timeFrame)
        {
            switch (timeFrame)
            {
                case EnumTimeFrameDownLoad.Minutes1:
                    return KlineInterval.OneMinute;
                case EnumTimeFrameDownLoad.Minutes5:
                    return KlineInterval.FiveMinutes;
                case EnumTimeFrameDownLoad.Hour1:
                    return KlineInterval.OneHour;
                case EnumTimeFrameDownLoad.Day:
                    return KlineInterval.OneDay;
                default:
                    return default;
            }
        }
        /// <summary>
        /// Returns 10 to the power of minus presition, built as a string and parsed with
        /// InvariantCulture so the '.' separator works in any locale: 3 gives "0.001", and 0 gives
        /// 1.0. A negative value skips the loop and gives 0.1.
        /// </summary>
        private double GetMinStep(int presition)
        {
            if (presition == 0) return 1.0;
            string strStep = "0.";
            for (int i = 0; i < presition - 1; i++)
                strStep += "0";
            return Convert.ToDouble(strStep + "1", System.Globalization.CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Returns one unit of the last decimal place of quantity, not the quantity itself: 0.05
        /// has 2 digits after the separator and gives 0.01. Whole numbers, and formats with no ','
        /// or '.' such as exponent notation, give 1.0.
        /// </summary>
        private double GetMinStep(double quantity)
        {
            var count = (quantity.ToString()).SkipWhile(x => x != ',' && x != '.').Count() - 1;
            if (count > 0)
            {
                string strStep = "0.";
                for (int i = 0; i < count - 1; i++)
                    strStep += "0";
                return Convert.ToDouble(strStep + "1", System.Globalization.CultureInfo.InvariantCulture);
            }
            return 1.0;
        }
        /// <summary>
        /// Looks for the order in _orders twice, waiting ms after each miss. An order that never
        /// arrives returns null after about 2 * ms.
        /// </summary>
        private async Task<BittrexOrderUpdate?> OrderAwaiter(BittrexUserTrade trade, int ms = 1000)
        {
            for (int i = 0; i < 2; i++)
            {
                var order = _orders.Find(x => x.Delta.Id == trade.OrderId);
                if (order != null) return order;
                else await Task.Delay(ms);
            }
            return null;
        }
        #endregion
    }
}
