/*
 * Connects a trading terminal to the exchange through a REST client and a socket client, turning
 * exchange data into the terminal's Securities, Tick, Glass, Orders, Deal, MoneyLimit and
 * PositionSymbol records. Each subscription first awaits the socket's subscribe call, then creates
 * a Dataflow ActionBlock and links it to the matching socket buffer, so pushed messages are
 * converted and put on the terminal's queues or handed to its Add methods. The REST methods load
 * instruments, balances, positions, orders and candle history on request, and GetTickersAsync also
 * prunes the caller's instrument list of symbols the exchange no longer reports. Futures and swap
 * quantities are multiplied by the CouponValue found in the terminal's parameter table, the same
 * value GetTickersAsync sets from each contract's ContractValue. Several public methods block the
 * calling thread with Task.WaitAll until their tasks end.
 */
using PRIVALIN.Resources;
using Okex.Net.Enums;
using Okex.Net.Objects.Trade;
using BelbeNor;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Threading.Tasks.Dataflow;
using Connector.CryptoExchanges.Okex.Models;
using Connector.Logger;
using Connector.Logger.Models;
using BelbeNor.Models.TimeFrameTransformModel;
using CryptoCon.Okex.Enums;
using CryptoCon.Okex.Models;
using Adapter;
using BelbeNor.Table.TableClass;
using BelbeNor.Table;

namespace Connector.CryptoExchanges.Okex;

/// <summary>
/// Holds one REST client and one socket client, both built in the constructor from the same
/// arguments, plus the per-symbol order books rebuilt from the order-book stream.
/// </summary>
public class OkexWrapper
{
    #region Private Fields

    /// <summary>
    /// Receives user-facing text. RemoveSymbol posts here when it drops a symbol, and both clients
    /// get the same queue.
    /// </summary>
    private QueueMessage _queueMessage;
    /// <summary>
    /// Public so callers can reach the socket directly. Its buffers are the sources that every
    /// subscription in this class links its ActionBlock to.
    /// </summary>
    public OkexSocket OkexSocket { get; set; }
    private OkexRestApi _okexRestApi { get; set; }
    private AbstractTerminal _abstractTerminal { get; set; }
    /// <summary>
    /// Supplies the market part of the class code on streamed orders, deals and positions and on
    /// open orders. The first constructor sets it; with the second constructor it keeps the enum's
    /// default value.
    /// </summary>
    private TypeMarket _typeMarket { get; set; }
    /// <summary>
    /// One book per symbol, keyed by the symbol string of the order-book message and kept in sorted
    /// key order. SubScribeToGlassesAsync is the only code that reads or writes it.
    /// </summary>
    private SortedDictionary<string, OkexOrderBookETS> symbolsDic { get; set; }

    #endregion

    #region Public Fields

    /// <summary>
    /// ApiKey
    /// </summary>
    public string Key { get; set; } = string.Empty;

    /// <summary>
    /// Секретный ключ
    /// </summary>
    public string SecretKey { get; set; } = string.Empty;

    /// <summary>
    /// ApiPhrase
    /// </summary>
    public string ApiPhrase { get; set; } = string.Empty;

    #endregion

    #region Constructor

    /// <summary>
    /// Stores the credentials and market type and builds both clients from them. Key and SecretKey
    /// are later written into the Account and ClientCode of every record this class produces.
    /// </summary>
    public OkexWrapper(string key, string secretKey, string apiPhrase, TypeMarket typeMarket, QueueMessage queueMessage,
        AbstractTerminal abstractTerminal)
    {
        Key = key;
        SecretKey = secretKey;
        ApiPhrase = apiPhrase;
        _okexRestApi = new OkexRestApi(key, secretKey, apiPhrase, typeMarket, queueMessage);
        OkexSocket = new OkexSocket(key, secretKey, apiPhrase, typeMarket, queueMessage, abstractTerminal);
        _abstractTerminal = abstractTerminal;
        _typeMarket = typeMarket;
        _queueMessage = queueMessage;
    }

    /// <summary>
    /// Builds both clients from the queue and terminal only, leaving the credential properties at
    /// their empty-string defaults, and creates the empty order-book dictionary.
    /// </summary>
    public OkexWrapper(QueueMessage queueMessage, AbstractTerminal abstractTerminal)
    {
        _abstractTerminal = abstractTerminal;
        _queueMessage = queueMessage;
        _okexRestApi = new OkexRestApi(queueMessage);
        OkexSocket = new OkexSocket(queueMessage, _abstractTerminal);
        symbolsDic = new SortedDictionary<string, OkexOrderBookETS>();
    }

    #endregion

    /// <summary>
    /// Runs after the channel subscriptions, because SubscribePublicChannels calls it only once all
    /// of them have finished.
    /// </summary>
    private void SubscribeToEvent()
    {
        OkexSocket.SubscribeToPublicEvent();
    }

    /// <summary>
    /// Starts the trade and ticker subscriptions, and the order-book one when requested, so they
    /// run concurrently. The calling thread then waits for all of them before the socket's public
    /// event subscription is made.
    /// </summary>
    public void SubscribeToPublicChannels(List<AvalibleInstrumentsModel> avalibleInstrumentsModels,
        bool? isOrderBookConnect)
    {
        var taskList = new List<Task>{ SubscribeToTradesAsync(avalibleInstrumentsModels),
            SubcribeToInstrumentsAsync(avalibleInstrumentsModels) };

        // A null flag counts as false, so the order book is subscribed only on an explicit true.
        if (isOrderBookConnect.HasValue && isOrderBookConnect.Value)
            taskList.Add(SubScribeToGlassesAsync(avalibleInstrumentsModels));

        // Task.WaitAll rethrows any subscription failure as an AggregateException, and in that
        // case SubscribeToEvent is never reached.
        Task.WaitAll(taskList.ToArray());

        SubscribeToEvent();
    }

    /// <summary>
    /// Subscribes to ticker updates and then links a block that turns each ticker message into a
    /// Securities record on the terminal's securities queue.
    /// </summary>
    private async Task SubcribeToInstrumentsAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
    {
        await OkexSocket.SubscribeToTickerUpdatesAsync(avalibleInstrumentsModel);
        var bufferTicker = new ActionBlock<OkexTickerETS>(data =>
        {
            // ClosePrice and LastPrice both take the ticker's last price, and the ask becomes
            // Offer. The class code is built from the market type carried by the message, not from
            // _typeMarket.
            var sec = new Securities
            {
                Symbol = data.Symbol,
                ClosePrice = Convert.ToDouble(data.LastPrice),
                LastPrice = Convert.ToDouble(data.LastPrice),
                OpenPrice = Convert.ToDouble(data.OpenPrice),
                MaxPrice = Convert.ToDouble(data.HighPrice),
                MinPrice = Convert.ToDouble(data.LowPrice),
                Bid = Convert.ToDouble(data.Bid),
                Offer = Convert.ToDouble(data.Ask),
                TimeLastChange = data.LastTimeChange,
                ClassCode = $"Okx ({data.TypeMarket})"
            };
            _abstractTerminal.QueueSecurities.Enqueue(sec);
        }, new ExecutionDataflowBlockOptions() { EnsureOrdered = true });

        var bufferFunding = new ActionBlock<OkexFunding>(data =>
        {
            var sec = new Securities();
            sec.Symbol = data.Symbol;
            sec.ClassCode = $"Okx ({TypeMarket.Futures})";
        });

        // LinkTo is called without link options, so completion is not propagated: completing a
        // socket buffer leaves these blocks running.
        OkexSocket.BufferTickers.LinkTo(bufferTicker);
        OkexSocket.BufferFunding.LinkTo(bufferFunding);
    }

    /// <summary>
    /// Subscribes to the order book and links a block that rebuilds each symbol's book in
    /// symbolsDic and hands a full Glass to the terminal after every update message.
    /// </summary>
    private async Task SubScribeToGlassesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
    {
        await OkexSocket.SubcribeToOrderBookAsync(avalibleInstrumentsModel);

        // The order book is kept per symbol in symbolsDic. It is seeded from each "snapshot"
        // message and then patched by every later message. The ActionBlock runs one message at a
        // time by default, so the dictionaries are never touched concurrently from here.
        var glassBuffer = new ActionBlock<OkexOrderBookETS>(updateGlass =>
        {
            // A snapshot creates the book for its symbol. A later snapshot for a symbol that
            // already has a book replaces it, so the old levels are reset.
            if (updateGlass.Action.Equals("snapshot"))
            {
                symbolsDic[updateGlass.Symbol] = new OkexOrderBookETS()
                {
                    Action = updateGlass.Action,
                    Symbol = updateGlass.Symbol,
                };

                // The book was created just above, so this check passes whenever its constructor
                // leaves both sides empty. The snapshot's ask and bid levels are then copied in as
                // they stand. A snapshot only seeds the book; it does not send a Glass to the
                // terminal.
                if (!symbolsDic[updateGlass.Symbol].DictionaryAskGlass.Any() &&
                    !symbolsDic[updateGlass.Symbol].DictionaryBidGlass.Any())
                {
                    foreach (var keyValuePair in updateGlass.DictionaryUpdateAskGlass)
                        symbolsDic[updateGlass.Symbol].DictionaryAskGlass.Add(keyValuePair.Key, keyValuePair.Value);

                    foreach (var keyValuePair in updateGlass.DictionaryUpdateBidGlass)
                        symbolsDic[updateGlass.Symbol].DictionaryBidGlass.Add(keyValuePair.Key, keyValuePair.Value);
                }
            }
            else if (!updateGlass.Action.Equals("snapshot"))
            {
                // A non-snapshot message needs an earlier snapshot for the same symbol. Without
                // one the indexer throws KeyNotFoundException, which faults the ActionBlock and
                // stops it from processing later messages.
                var ok = symbolsDic[updateGlass.Symbol];

                // Each update level either overwrites or adds its price, and a quantity of zero
                // then deletes that price. For example, ask 100.5 with qty 2 sets that level to 2;
                // a later ask 100.5 with qty 0 first writes 0 and then removes the level.
                foreach (var keyValuePair in updateGlass.DictionaryUpdateAskGlass)
                {
                    if (ok.DictionaryAskGlass.ContainsKey(keyValuePair.Key))
                        ok.DictionaryAskGlass[keyValuePair.Key] = keyValuePair.Value;
                    else
                        ok.DictionaryAskGlass.Add(keyValuePair.Key, keyValuePair.Value);

                    if (keyValuePair.Value == 0.0m) ok.DictionaryAskGlass.Remove(keyValuePair.Key);
                }

                foreach (var keyValuePair in updateGlass.DictionaryUpdateBidGlass)
                {
                    if (ok.DictionaryBidGlass.ContainsKey(keyValuePair.Key))
                        ok.DictionaryBidGlass[keyValuePair.Key] = keyValuePair.Value;
                    else
                        ok.DictionaryBidGlass.Add(keyValuePair.Key, keyValuePair.Value);

                    if (keyValuePair.Value == 0.0m) ok.DictionaryBidGlass.Remove(keyValuePair.Key);
                }

                // The whole merged book is converted after every update, not just the changed
                // levels. Decimal prices and quantities become doubles here.
                var sellQuotes = ok.DictionaryAskGlass.Select(x => new GlassQuotation()
                {
                    Qty = Convert.ToDouble(x.Value),
                    Price = Convert.ToDouble(x.Key),
                }).ToList();

                var buyQuotes = ok.DictionaryBidGlass.Select(x => new GlassQuotation()
                {
                    Qty = Convert.ToDouble(x.Value),
                    Price = Convert.ToDouble(x.Key),
                    IsBuy = true,
                }).ToList();

                var glass = new Glass()
                {
                    ClassCode = $"Okx ({updateGlass.TypeMarket})",
                    Symbol = updateGlass.Symbol,
                    Deep = 400
                };

                // Bids are sorted descending so the highest bid comes first. Asks are added in the
                // dictionary's own enumeration order. The cast that follows requires the terminal
                // to be an OkexConnector; any other type throws InvalidCastException inside the
                // block.
                glass.QuotationsBuy.AddRange(buyQuotes.OrderByDescending(x => x.Price));
                glass.QuotationsSell.AddRange(sellQuotes);

                ((OkexConnector)_abstractTerminal).UpdateGlass(glass);
            }
        });

        OkexSocket.BufferGlass.LinkTo(glassBuffer);
    }

    /// <summary>
    /// Subscribes to public trades and links a block that puts one Tick per trade on the terminal's
    /// tick queue.
    /// </summary>
    private async Task SubscribeToTradesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
    {
        await OkexSocket.SubscribeToTradesAsync(avalibleInstrumentsModel);

        var bufferTrades = new ActionBlock<OkexTradeETS>(x =>
        {
            // Volume is quantity times price, multiplied in decimal before conversion; for
            // example, 0.5 at 30000 gives 15000. Any side other than Sell counts as a buy, and
            // TradeNum is fixed at -1.
            var tick = new Tick
            {
                Volume = Convert.ToDouble(x.Quantity * x.Price),
                Qty = Convert.ToDouble(x.Quantity),
                TradeDateTime = x.Time,
                Price = Convert.ToDouble(x.Price),
                IsBuy = !x.Side.Equals(OkexTradeSide.Sell),
                Symbol = x.Instrument,
                TradeNum = -1,
                ClassCode = $"Okx ({x.TypeMarket})"
            };

            _abstractTerminal.QueueTicks.Enqueue(tick);
        });

        OkexSocket.BufferTrades.LinkTo(bufferTrades);
    }

    /// <summary>
    /// Subscribes to the account balance, order and position channels concurrently and blocks until
    /// all three finish.
    /// </summary>
    public void SubscribePrivate(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        Task.WaitAll(new List<Task>
        {
            SubscribeToAccountAsync(),
            SubscribeToOrdersAsync(avalibleInstrumentsModels),
            SubscribeToPositionsAsync(avalibleInstrumentsModels)
        }.ToArray());
    }

    /// <summary>
    /// The same as SubscribePrivate but without the account balance channel.
    /// </summary>
    public void SubscribeToOrdersAndPositions(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        Task.WaitAll(new List<Task>
        {
            SubscribeToOrdersAsync(avalibleInstrumentsModels),
            SubscribeToPositionsAsync(avalibleInstrumentsModels)
        }.ToArray());
    }

    /// <summary>
    /// Each balance message becomes one MoneyLimit per currency, sent through AddMoneyLimit. Unlike
    /// GetBalancesAsync, EnterBalance is not set here.
    /// </summary>
    private async Task SubscribeToAccountAsync()
    {
        await OkexSocket.SubscribeToAccountBalanceAsync();
        var bufferAccount = new ActionBlock<IEnumerable<AccountBalance>>(account =>
        {
            foreach (var moneyLimit in account.Select(x => new MoneyLimit
                     {
                         ClientCode = SecretKey,
                         Account = Key,
                         Currency = x.Currency,
                         Balance = Convert.ToDouble(x.EnterBalance),
                         FreeMoney = Convert.ToDouble(x.AvailableBalance),
                         Exchange = "Okx"
                     }))
                _abstractTerminal.AddMoneyLimit(moneyLimit);
        });

        OkexSocket.BufferAccountBalance.LinkTo(bufferAccount);
    }

    /// <summary>
    /// Subscribes to the private order channel and links a block that turns each order update into
    /// Orders records and, for fills, Deal records.
    /// </summary>
    private async Task SubscribeToOrdersAsync(List<AvalibleInstrumentsModel> avalibleInstruments)
    {
        await OkexSocket.SubscribeToOrdersAsync(avalibleInstruments);


        // The state checks below are separate ifs, but at most one of them matches a given
        // message. Live splits into non-market and market orders, and Filled splits into buy and
        // non-buy. A message in any other state produces nothing.
        var bufferOrder = new ActionBlock<OkexOrder>(order =>
        {
            if (order.OrderState.Equals(OkexOrderState.Live))
            {
                if (!order.OrderType.Equals(OkexOrderType.MarketOrder))
                {
                    // A resting non-market order is reported as Active. Remaining quantity is
                    // Quantity minus AccumulatedFillQuantity; for example, 10 ordered with 3
                    // filled leaves 7.
                    var orders = new Orders
                    {
                        Status = EnumOrderStatus.Active,
                        Account = Key,
                        ClientCode = SecretKey,
                        Symbol = order.Instrument.ToSameFormatSymbol(),
                        QuantityRemaining = Convert.ToDouble(order.Quantity - order.AccumulatedFillQuantity),
                        Quantity = Convert.ToDouble(order.Quantity),
                        Price = Convert.ToDouble(order.Price),
                        UserId = order.ClientOrderId,
                        OrderId = order.OrderId == null ? string.Empty : order.OrderId.Value.ToString(),
                        Operation = order.OrderSide.Equals(OkexOrderSide.Buy)
                            ? EnumOperation.Buy
                            : EnumOperation.Sell,
                        Time = order.CreateTime,
                        ClassCode = $"Okx ({_typeMarket})"
                    };
                    
                    // Futures and swap sizes come in contracts. The lookup matches ShortName
                    // against the raw instrument id, which is what GetTickersAsync stores in
                    // ShortName under the futures class code. With a CouponValue of 0.01, a
                    // quantity of 5 becomes 0.05 and a remainder of 2 becomes 0.02. When no entry
                    // is found, the values stay in contracts.
                    if (order.InstrumentType == OkexInstrumentType.Futures ||
                        order.InstrumentType == OkexInstrumentType.Swap)
                    {
                        var security = _abstractTerminal.BaseTable.CurrentParamModelList.Find(x =>
                            x.ShortName == order.Instrument && x.ClassCode == $"Okx ({TypeMarket.Futures})");

                        if (security is not null)
                        {
                            orders.Quantity *= security.CouponValue;
                            orders.QuantityRemaining *= security.CouponValue;
                        }
                    }

                    _abstractTerminal.QueueOrders.Enqueue(orders);
                }
            }

            if (order.OrderState.Equals(OkexOrderState.Live))
            {
                // A market order in the Live state is reported as already Performed, and a Deal
                // for its fill is queued right after the order.
                if (order.OrderType.Equals(OkexOrderType.MarketOrder))
                {
                    var orders = new Orders
                    {
                        Status = EnumOrderStatus.Performed,
                        Account = Key,
                        ClientCode = SecretKey,
                        Symbol = order.Instrument.ToSameFormatSymbol(),
                        QuantityRemaining = Convert.ToDouble(order.Quantity - order.AccumulatedFillQuantity),
                        Quantity = Convert.ToDouble(order.Quantity),
                        Price = Convert.ToDouble(order.Price),
                        UserId = order.ClientOrderId,
                        OrderId = order.OrderId == null ? string.Empty : order.OrderId.Value.ToString(),
                        Operation = order.OrderSide.Equals(OkexOrderSide.Buy)
                            ? EnumOperation.Buy
                            : EnumOperation.Sell,
                        Time = order.CreateTime,
                        ClassCode = $"Okx ({_typeMarket})"
                    };

                    if (order.InstrumentType == OkexInstrumentType.Futures ||
                        order.InstrumentType == OkexInstrumentType.Swap)
                    {
                        var security = _abstractTerminal.BaseTable.CurrentParamModelList.Find(x =>
                            x.ShortName == order.Instrument && x.ClassCode == $"Okx ({TypeMarket.Futures})");

                        if (security is not null)
                        {
                            orders.Quantity *= security.CouponValue;
                            orders.QuantityRemaining *= security.CouponValue;
                        }
                    }

                    _abstractTerminal.QueueOrders.Enqueue(orders);

                    // The deal describes only the fill carried by this message, using FillQuantity
                    // and FillPrice. For example, 2 at 100 gives a volume of 200; after a 0.01
                    // contract conversion this becomes a quantity of 0.02 and a volume of 2.
                    var deal = new Deal
                    {
                        Account = Key,
                        ClientCode = SecretKey,
                        Operation = order.OrderSide.Equals(OkexOrderSide.Buy) ? EnumOperation.Buy : EnumOperation.Sell,
                        Price = Convert.ToDouble(order.FillPrice),
                        Symbol = order.Instrument.ToSameFormatSymbol(),
                        OrderId = order.OrderId == null ? string.Empty : order.OrderId.Value.ToString(),
                        TradeId = order.TradeId == null ? string.Empty : order.TradeId.Value.ToString(),
                        DateTrade = order.UpdateTime,
                        Quantity = Convert.ToDouble(order.FillQuantity),
                        Volume = Convert.ToDouble(order.FillQuantity * order.FillPrice),
                        ClassCode = $"Okx ({_typeMarket})"
                    };
                    
                    if (order.InstrumentType == OkexInstrumentType.Futures ||
                        order.InstrumentType == OkexInstrumentType.Swap)
                    {
                        var security = _abstractTerminal.BaseTable.CurrentParamModelList.Find(x =>
                            x.ShortName == order.Instrument && x.ClassCode == $"Okx ({TypeMarket.Futures})");

                        if (security is not null)
                        {
                            deal.Quantity *= security.CouponValue;
                            deal.Volume *= security.CouponValue;
                        }
                    }

                    _abstractTerminal.QueueDeals.Enqueue(deal);
                }
            }

            if (order.OrderState.Equals(OkexOrderState.Cancelled))
            {
                // A cancellation reports the order with Cancel status, and both Time and
                // CancelOrderTime take the update time.
                var orders = new Orders
                {
                    Status = EnumOrderStatus.Cancel,
                    Account = Key,
                    ClientCode = SecretKey,
                    UserId = order.ClientOrderId,
                    Symbol = order.Instrument.ToSameFormatSymbol(),
                    ClassCode = $"Okx ({_typeMarket})",
                    Time = order.UpdateTime,
                    OrderId = order.OrderId == null ? string.Empty : order.OrderId.Value.ToString(),
                    QuantityRemaining =
                        Convert.ToDouble(order.Quantity - order.AccumulatedFillQuantity),
                    CancelOrderTime = order.UpdateTime,
                    Price = Convert.ToDouble(order.Price),
                    Quantity = Convert.ToDouble(order.Quantity),
                    Operation = order.OrderSide.Equals(OkexOrderSide.Buy) ? EnumOperation.Buy : EnumOperation.Sell
                };
                
                if (order.InstrumentType == OkexInstrumentType.Futures ||
                    order.InstrumentType == OkexInstrumentType.Swap)
                {
                    var security = _abstractTerminal.BaseTable.CurrentParamModelList.Find(x =>
                        x.ShortName == order.Instrument && x.ClassCode == $"Okx ({TypeMarket.Futures})");

                    if (security is not null)
                    {
                        orders.Quantity *= security.CouponValue;
                        orders.QuantityRemaining *= security.CouponValue;
                    }
                }

                _abstractTerminal.QueueOrders.Enqueue(orders);
            }

            if (order.OrderState.Equals(OkexOrderState.PartiallyFilled))
            {
                // A partly filled order stays Active with its average fill price as Price.
                // Quantity, Time and Operation are not set on this record, and the latest fill is
                // queued as a separate Deal.
                var orders = new Orders
                {
                    Status = EnumOrderStatus.Active,
                    Account = Key,
                    ClientCode = SecretKey,
                    Price = Convert.ToDouble(order.AveragePrice),
                    QuantityRemaining = Convert.ToDouble(order.Quantity - order.AccumulatedFillQuantity),
                    OrderId = order.OrderId == null ? string.Empty : order.OrderId.Value.ToString(),
                    Symbol = order.Instrument.ToSameFormatSymbol(),
                    UserId = order.ClientOrderId,
                    ClassCode = $"Okx ({_typeMarket})"
                };
                
                if (order.InstrumentType == OkexInstrumentType.Futures ||
                    order.InstrumentType == OkexInstrumentType.Swap)
                {
                    var security = _abstractTerminal.BaseTable.CurrentParamModelList.Find(x =>
                        x.ShortName == order.Instrument && x.ClassCode == $"Okx ({TypeMarket.Futures})");

                    if (security is not null)
                    {
                        orders.Quantity *= security.CouponValue;
                        orders.QuantityRemaining *= security.CouponValue;
                    }
                }


                _abstractTerminal.QueueOrders.Enqueue(orders);

                var deal = new Deal
                {
                    Account = Key,
                    ClientCode = SecretKey,
                    Operation = order.OrderSide.Equals(OkexOrderSide.Buy) ? EnumOperation.Buy : EnumOperation.Sell,
                    Price = Convert.ToDouble(order.FillPrice),
                    Symbol = order.Instrument.ToSameFormatSymbol(),
                    OrderId = order.OrderId == null ? string.Empty : order.OrderId.Value.ToString(),
                    TradeId = order.TradeId == null ? string.Empty : order.TradeId.Value.ToString(),
                    DateTrade = order.UpdateTime,
                    Quantity = Convert.ToDouble(order.FillQuantity),
                    Volume = Convert.ToDouble(order.FillQuantity * order.FillPrice),
                    ClassCode = $"Okx ({_typeMarket})"
                };
                
                if (order.InstrumentType == OkexInstrumentType.Futures ||
                    order.InstrumentType == OkexInstrumentType.Swap)
                {
                    var security = _abstractTerminal.BaseTable.CurrentParamModelList.Find(x =>
                        x.ShortName == order.Instrument && x.ClassCode == $"Okx ({TypeMarket.Futures})");

                    if (security is not null)
                    {
                        deal.Quantity *= security.CouponValue;
                        deal.Volume *= security.CouponValue;
                    }
                }

                _abstractTerminal.QueueDeals.Enqueue(deal);
            }

            // For a fully filled buy, the order record sets only status, ids, symbol, class code
            // and remaining quantity; the trade details travel in the Deal.
            if (order.OrderState.Equals(OkexOrderState.Filled))
            {
                if (order.OrderSide.Equals(OkexOrderSide.Buy))
                {
                    _abstractTerminal.QueueOrders.Enqueue(new Orders
                    {
                        Status = EnumOrderStatus.Performed,
                        Account = Key,
                        ClientCode = SecretKey,
                        QuantityRemaining = Convert.ToDouble(order.Quantity - order.AccumulatedFillQuantity),
                        OrderId = order.OrderId == null ? string.Empty : order.OrderId.Value.ToString(),
                        Symbol = order.Instrument.ToSameFormatSymbol(),
                        UserId = order.ClientOrderId,
                        ClassCode = $"Okx ({_typeMarket})"
                    });

                    var deal = new Deal
                    {
                        Account = Key,
                        ClientCode = SecretKey,
                        Operation = order.OrderSide.Equals(OkexOrderSide.Buy)
                            ? EnumOperation.Buy
                            : EnumOperation.Sell,
                        Price = Convert.ToDouble(order.FillPrice),
                        Symbol = order.Instrument.ToSameFormatSymbol(),
                        OrderId = order.OrderId == null ? string.Empty : order.OrderId.Value.ToString(),
                        TradeId = order.TradeId == null ? string.Empty : order.TradeId.Value.ToString(),
                        DateTrade = order.UpdateTime,
                        Quantity = Convert.ToDouble(order.FillQuantity),
                        Volume = Convert.ToDouble(order.FillQuantity * order.FillPrice),
                        ClassCode = $"Okx ({_typeMarket})"
                    };
                    
                    if (order.InstrumentType == OkexInstrumentType.Futures ||
                        order.InstrumentType == OkexInstrumentType.Swap)
                    {
                        var security = _abstractTerminal.BaseTable.CurrentParamModelList.Find(x =>
                            x.ShortName == order.Instrument && x.ClassCode == $"Okx ({TypeMarket.Futures})");

                        if (security is not null)
                        {
                            deal.Quantity *= security.CouponValue;
                            deal.Volume *= security.CouponValue;
                        }
                    }

                    _abstractTerminal.QueueDeals.Enqueue(deal);
                }
            }

            // This covers every Filled message on the non-buy side, so together with the block
            // above each Filled message produces exactly one order record and one deal.
            if (order.OrderState.Equals(OkexOrderState.Filled) && !order.OrderSide.Equals(OkexOrderSide.Buy))
            {
                _abstractTerminal.QueueOrders.Enqueue(new Orders
                {
                    Status = EnumOrderStatus.Performed,
                    Account = Key,
                    ClientCode = SecretKey,
                    QuantityRemaining = Convert.ToDouble(order.Quantity - order.AccumulatedFillQuantity),
                    OrderId = order.OrderId == null ? string.Empty : order.OrderId.Value.ToString(),
                    Symbol = order.Instrument.ToSameFormatSymbol(),
                    UserId = order.ClientOrderId,
                    ClassCode = $"Okx ({_typeMarket})"
                });

                var deal = new Deal
                {
                    Account = Key,
                    ClientCode = SecretKey,
                    Operation = order.OrderSide.Equals(OkexOrderSide.Buy) ? EnumOperation.Buy : EnumOperation.Sell,
                    Price = Convert.ToDouble(order.FillPrice),
                    Symbol = order.Instrument.ToSameFormatSymbol(),
                    OrderId = order.OrderId == null ? string.Empty : order.OrderId.Value.ToString(),
                    TradeId = order.TradeId == null ? string.Empty : order.TradeId.Value.ToString(),
                    DateTrade = order.UpdateTime,
                    Quantity = Convert.ToDouble(order.FillQuantity),
                    Volume = Convert.ToDouble(order.FillQuantity * order.FillPrice),
                    ClassCode = $"Okx ({_typeMarket})"
                };

                if (order.InstrumentType == OkexInstrumentType.Futures ||
                    order.InstrumentType == OkexInstrumentType.Swap)
                {
                    var security = _abstractTerminal.BaseTable.CurrentParamModelList.Find(x =>
                        x.ShortName == order.Instrument && x.ClassCode == $"Okx ({TypeMarket.Futures})");

                    if (security is not null)
                    {
                        deal.Quantity *= security.CouponValue;
                        deal.Volume *= security.CouponValue;
                    }
                }

                _abstractTerminal.QueueDeals.Enqueue(deal);
            }
        });

        OkexSocket.BufferOrders.LinkTo(bufferOrder);
    }

    /// <summary>
    /// Subscribes to positions and links a block that sends each position update to the terminal
    /// through AddPosition.
    /// </summary>
    private async Task SubscribeToPositionsAsync(List<AvalibleInstrumentsModel> avalibleInstruments)
    {
        await OkexSocket.SubscribeToPositionsAsync(avalibleInstruments);

        var bufferPositions = new ActionBlock<global::Okex.Net.Objects.Account.OkexPosition>(position =>
        {
            // Symbol and NameSymbol both take the formatted instrument id. For futures and swaps,
            // the balance is converted from contracts in the same way as orders.
            var pos = new PositionSymbol
            {
                Account = Key,
                ClientCode = SecretKey,
                ClassCode = $"Okx ({_typeMarket})",
                Symbol = position.Instrument.ToSameFormatSymbol(),
                NameSymbol = position.Instrument.ToSameFormatSymbol(),
                Balance = Convert.ToDouble(position.PositionsQuantity)
            };

            if (position.InstrumentType == OkexInstrumentType.Futures ||
                position.InstrumentType == OkexInstrumentType.Swap)
            {
                var security = _abstractTerminal.BaseTable.CurrentParamModelList.Find(x =>
                    x.ShortName == position.Instrument && x.ClassCode == $"Okx ({TypeMarket.Futures})");

                if (security is not null)
                {
                    pos.Balance *= security.CouponValue;
                }
            }

            _abstractTerminal.AddPosition(pos);
        });

        OkexSocket.BufferPositions.LinkTo(bufferPositions);
    }

    /// <summary>
    /// Unsubscribes tickers, trades and the order book concurrently, whether or not the order book
    /// was subscribed, and blocks until all three finish.
    /// </summary>
    public void UnSubscribePublicChannel(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        Task.WaitAll(new List<Task>
        {
            UnSubscribeTickers(avalibleInstrumentsModels),
            UnSubscribeTrades(avalibleInstrumentsModels),
            UnSubscribeOrderBook(avalibleInstrumentsModels)
        }.ToArray());
    }
    
    private async Task UnSubscribeTrades(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        await OkexSocket.UnSubcribeToTradesTickerAsync(avalibleInstrumentsModels);
    }

    private async Task UnSubscribeTickers(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        await OkexSocket.UnSubcribeToTickerAsync(avalibleInstrumentsModels);
    }
    
    private async Task UnSubscribeOrderBook(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        await OkexSocket.UnSubcribeToOrderBookAsync(avalibleInstrumentsModels);
    }

    /// <summary>
    /// Removes only the order and position channels; the balance channel is removed separately
    /// through UnSubscribeAccountBalanceAsync.
    /// </summary>
    public void UnSubscribePrivateChannel(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        Task.WaitAll(new List<Task>
        {
            UnSubcribeOrdersAsync(avalibleInstrumentsModels),
            UnSubcribePositionsAsync(avalibleInstrumentsModels)
        }.ToArray());
    }

    private async Task UnSubcribeOrdersAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        await OkexSocket.UnSubcribeOrdersAsync(avalibleInstrumentsModels);
    }

    private async Task UnSubcribePositionsAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        await OkexSocket.UnSubcribePositionsAsync(avalibleInstrumentsModels);
    }

    public async Task UnSubscribeAccountBalanceAsync()
    {
        await OkexSocket.UnSubscribeAccountBalanceAsync();
    }

    /// <summary>
    /// Unlike the other unsubscribe methods, this returns the socket's task instead of blocking.
    /// </summary>
    public async Task UnsubscribeAll() => await OkexSocket.UnSubcribeAllAsync();

    /// <summary>
    /// Loads balances every time, and when the flag is set also loads open orders and order
    /// history. All requests run concurrently and the calling thread waits for them.
    /// </summary>
    public void GetUserData(bool isGetDealOrder)
    {
        var list = new List<Task>() { GetBalancesAsync() };

        if (isGetDealOrder)
            list.AddRange(new List<Task>() { GetOpenOrdersAsync(), GetOrdersAsync() });
        
        Task.WaitAll(list.ToArray());
    }

    /// <summary>
    /// For each given symbol, removes the first entry with that ShortName and class code from the
    /// caller's list, then posts a localized notice and writes a log entry. A symbol with no
    /// matching entry is skipped silently.
    /// </summary>
    private void RemoveSymbol(List<AvalibleInstrumentsModel> avalibleInstrumentsModels,
        IEnumerable<string> exceptedSymbols, string classCode)
    {
        foreach (var item in exceptedSymbols)
        {
            // FindIndex returns only the first match, so a symbol listed twice under the same
            // class code loses just one entry per call.
            var idx = avalibleInstrumentsModels.FindIndex(x => x.ShortName == item && x.ClassCode == classCode);

            if (idx != -1)
            {
                avalibleInstrumentsModels.RemoveAt(idx);
                _queueMessage.PostMessage(
                    $"{classCode}: {LanguageModel.GetString(LanguageBaseKeys.DelistingSymbolKey)} [{item}]");
                ConnectorLogger.WriteLog(new MessageModel()
                {
                    ActionName = "Delete symbol",
                    ActionTime = DateTime.UtcNow,
                    ExchangeName = classCode,
                    Message = $"Symbol: {item}",
                });
            }
        }
    }

    /// <summary>
    /// Logs the margin symbols in the caller's list, then removes those the exchange's current
    /// margin list no longer contains. An empty margin selection returns before anything is logged.
    /// </summary>
    private void CheckMarginDelistingSymbols(List<AvalibleInstrumentsModel> avalibleInstrumentsModels,
        IEnumerable<string> symbols)
    {
        var marginSymbols = avalibleInstrumentsModels.Where(x => x.ClassCode == $"Okx ({TypeMarket.Margin})")
            .Select(x => x.ShortName)
            .ToList();

        if (!marginSymbols.Any()) return;

        ConnectorLogger.WriteLog(new MessageModel()
        {
            ActionName = "Added symbols",
            ActionTime = DateTime.UtcNow,
            ExchangeName = $"Okx ({TypeMarket.Margin})",
            Message = $"Symbols ({marginSymbols.Count}): {string.Join(',', marginSymbols)}",
        });

        // Except is a set difference of list symbols minus exchange ids, so duplicates collapse.
        // For example, a list of {BTC-USDT, XYZ-USDT} against exchange ids {BTC-USDT, ETH-USDT}
        // leaves XYZ-USDT for removal.
        var delistingMarginsSymbol = marginSymbols.Except(symbols).ToList();

        if (delistingMarginsSymbol.Any())
            RemoveSymbol(avalibleInstrumentsModels, delistingMarginsSymbol, $"Okx ({TypeMarket.Margin})");
    }

    /// <summary>
    /// This is the spot-market counterpart of CheckMarginDelistingSymbols, comparing ShortName
    /// values under the spot class code with the spot instrument ids.
    /// </summary>
    private void CheckSpotDelistingSymbols(List<AvalibleInstrumentsModel> avalibleInstrumentsModels,
        IEnumerable<string> symbols)
    {
        var spotSymbols = avalibleInstrumentsModels.Where(x => x.ClassCode == $"Okx ({TypeMarket.Spot})").Select(x => x.ShortName)
            .ToList();

        if (!spotSymbols.Any()) return;

        ConnectorLogger.WriteLog(new MessageModel()
        {
            ActionName = "Added symbols",
            ActionTime = DateTime.UtcNow,
            ExchangeName = $"Okx ({TypeMarket.Spot})",
            Message = $"Symbols ({spotSymbols.Count}): {string.Join(',', spotSymbols)}",
        });
        var delistingSpotSymbols = spotSymbols.Except(symbols).ToList();

        if (delistingSpotSymbols.Any())
            RemoveSymbol(avalibleInstrumentsModels, delistingSpotSymbols, $"Okx ({TypeMarket.Spot})");
    }


    /// <summary>
    /// This is the futures counterpart, comparing against the ids of the futures tickers request,
    /// which GetTickersAsync maps to the futures class code.
    /// </summary>
    private void CheckFutureDelistingSymbols(List<AvalibleInstrumentsModel> avalibleInstrumentsModels,
        IEnumerable<string> symbols)
    {
        var futuresSymbols = avalibleInstrumentsModels.Where(x => x.ClassCode == $"Okx ({TypeMarket.Futures})")
            .Select(x => x.ShortName).ToList();

        if (!futuresSymbols.Any()) return;

        ConnectorLogger.WriteLog(new MessageModel()
        {
            ActionName = "Added symbols",
            ActionTime = DateTime.UtcNow,
            ExchangeName = $"Okx ({TypeMarket.Futures})",
            Message = $"Symbols ({futuresSymbols.Count}): {string.Join(',', futuresSymbols)}",
        });
        var delistingFuturesSymbol = futuresSymbols.Except(symbols).ToList();

        if (delistingFuturesSymbol.Any())
            RemoveSymbol(avalibleInstrumentsModels, delistingFuturesSymbol, $"Okx ({TypeMarket.Futures})");
    }

    // Получить список доступных инструментов
    public async Task<IEnumerable<Securities>> GetTickersAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        // The three requests are started before any await, so they run concurrently; the awaits
        // below only collect their results.
        var spotTickersTask = _okexRestApi.GetSpotTickersAsync();
        var marginTickersTask = _okexRestApi.GetMarginTickersAsync();
        var futuresTickersTask = _okexRestApi.GetFuturesTickersAsync();

        var spotTickers = await spotTickersTask;
        var futuresTickers = await futuresTickersTask;
        var marginTickers = await marginTickersTask;

        // These checks remove delisted entries from the caller's list in place, before any
        // Securities are built. The caller therefore sees a pruned list even though the method
        // returns only the securities.
        CheckSpotDelistingSymbols(avalibleInstrumentsModels, spotTickers.Select(x => x.Instrument));
        CheckFutureDelistingSymbols(avalibleInstrumentsModels, futuresTickers.Select(x => x.Instrument));
        CheckMarginDelistingSymbols(avalibleInstrumentsModels, marginTickers.Select(x => x.Instrument));

        #region new spot

        /// Securities spot
        var spotSec = spotTickers
            .Where(status => status.state.Equals(OkexInstrumentState.Live))
            .Select(x => new Securities
            {
                Symbol = x.Instrument.ToSameFormatSymbol(),
                ClassCode = $"Okx ({TypeMarket.Spot})",
                IsCrypto = true,
                BaseActive = x.QuoteCurrency,
                ShortName = x.Instrument,
                QuotesBasis = x.BaseCurrency,
                TradingStatus = LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey),
                Status = LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey),
                Accuracy = StepHelper.GetDecimalCount(Convert.ToDecimal(x.TickSize)),
                LotSize = Convert.ToDouble(x.LotSize),
                MinStep = Convert.ToDouble(x.TickSize),
                PointCost = Convert.ToDouble(x.TickSize),
                MinAmount = Convert.ToDouble(x.MinimumOrderSize),
                TimeLastChange = DateTime.UtcNow,
                LotSizeAccuracy = StepHelper.GetDecimalCount(Convert.ToDecimal(x.LotSize)),
                IsTrade = true,
            })
            .Where(ticker => !string.IsNullOrEmpty(ticker.Symbol) && !string.IsNullOrEmpty(ticker.BaseActive))
            .ToList();

        #endregion

        #region new futures

        /// Securities futures
        var futuresSec = futuresTickers
            .Where(status => status.state.Equals(OkexInstrumentState.Live))
            .Select(x =>
            {
                // With countSplits set to 1, the modulo test below checks whether ContractValue is
                // a whole number. A value of 10 gives LotSizeAccuracy 0, while 0.01 takes its
                // accuracy from StepHelper.GetDecimalCount.
                var countSplits = 1;

                // QuotesBasis is the part of Underlying before the first dash; for example,
                // BTC-USD gives BTC. LotSize, MinAmount and CouponValue all equal the contract
                // value. An instrument without an expiry time gets default(DateTime) for
                // DateExpire.
                var sec = new Securities
                {
                    Symbol = x.Instrument.ToSameFormatSymbol(),
                    ClassCode = $"Okx ({TypeMarket.Futures})",
                    IsCrypto = true,
                    BaseActive = x.SettlementCurrency,
                    ShortName = x.Instrument,
                    QuotesBasis = x.Underlying.Split("-").First(),
                    TradingStatus = LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey),
                    Status = LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey),
                    Accuracy = StepHelper.GetDecimalCount(Convert.ToDecimal(x?.TickSize)),
                    LotSize = Convert.ToDouble(x?.ContractValue),
                    MinStep = Convert.ToDouble(x?.TickSize),
                    PointCost = Convert.ToDouble(x?.TickSize),
                    MinAmount = Convert.ToDouble(x?.ContractValue),
                    TimeLastChange = DateTime.UtcNow,
                    LotSizeAccuracy = x?.ContractValue % countSplits == 0
                        ? 0
                        : StepHelper.GetDecimalCount(Convert.ToDecimal(x?.ContractValue)),
                    IsTrade = true,
                    DateExpire = x.ExpiryTime ?? default,
                    CouponValue = Convert.ToDouble(x.ContractValue)
                };
                
                return sec;
            })
            .Where(ticker => !string.IsNullOrEmpty(ticker.Symbol) && !string.IsNullOrEmpty(ticker.BaseActive))
            .ToList();
        #endregion

        #region new margin

        /// Securities margin
        var marginSec = marginTickers
            .Where(status => status.state.Equals(OkexInstrumentState.Live))
            .Select(x => new Securities
            {
                Symbol = x.Instrument.ToSameFormatSymbol(),
                ClassCode = $"Okx ({TypeMarket.Margin})",
                IsCrypto = true,
                BaseActive = x.QuoteCurrency,
                ShortName = x.Instrument,
                QuotesBasis = x.BaseCurrency,
                TradingStatus = LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey),
                Status = LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey),
                Accuracy = StepHelper.GetDecimalCount(Convert.ToDecimal(x?.TickSize)),
                LotSize = Convert.ToDouble(x?.LotSize),
                MinStep = Convert.ToDouble(x?.TickSize),
                PointCost = Convert.ToDouble(x?.TickSize),
                MinAmount = Convert.ToDouble(x?.MinimumOrderSize),
                TimeLastChange = DateTime.UtcNow,
                LotSizeAccuracy = StepHelper.GetDecimalCount(Convert.ToDecimal(x?.LotSize)),
                IsTrade = true,
            })
            .Where(ticker => !string.IsNullOrEmpty(ticker.Symbol) && !string.IsNullOrEmpty(ticker.BaseActive))
            .ToList();

        #endregion

        // Only instruments in the Live state are kept, and entries whose Symbol or BaseActive is
        // null or empty are dropped. The result lists spot, then futures, then margin securities.
        var sec = new List<Securities>();
        sec.AddRange(spotSec);
        sec.AddRange(futuresSec);
        sec.AddRange(marginSec);

        return sec;
    }

    /// <summary>
    /// Downloads candles backwards from dateEnd to dateStart one window at a time, then returns
    /// them in ascending time order with non-positive volumes dropped. The instrument model
    /// supplies the cancel flag and receives progress updates.
    /// </summary>
    public async Task<Candles> GetHistoryKlinesAsync(AvalibleInstrumentsModel avalibleInstruments,
        EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd)
    {
        var candles = new Candles();
        var from = dateStart;
        var to = dateEnd;
        var realFrom = from;
        var realTo = to;

        var klines = new List<global::Okex.Net.Objects.Market.OkexCandlestick>();

        // The loop has no practical count limit; it ends on cancellation, on an empty page, or
        // once the data reaches dateStart.
        for (var i = 0; i < int.MaxValue; i++)
        {
            if (avalibleInstruments.IsCancelLoad)
                break;

            // The request window is one step of AddTimeToEndTime. For Hour1 with an end of 12:00,
            // the first request covers 12:00 minus 100 hours up to 12:00.
            from = AddTimeToEndTime(timeFrame, to);
            var tmp = await _okexRestApi.GetKlinesAsync(avalibleInstruments, timeFrame, from, to);

            // An empty page is treated as the end of the available history.
            if (!tmp.Any())
                break;

            // The next window ends where this one started. The second from value computed here
            // serves only the progress call, because the next iteration recomputes it.
            to = from;
            from = AddTimeToEndTime(timeFrame, to);
            klines.AddRange(tmp);

            avalibleInstruments.SetProgress(from, realTo, realFrom);

            // Stops once the last candle added is at or before dateStart; earlier candles are
            // trimmed by the Where below.
            if (klines.Last().Time <= realFrom)
                break;
        }

        if (klines.Any())
        {
            // Sorting restores chronological order across pages. Candles before dateStart are cut
            // off, and candles with zero volume are dropped.
            klines = klines
                .OrderBy(x => x.Time)
                .Where(x => x.Time >= realFrom)
                .Where(x => x.Volume > 0m)
                .ToList();

            foreach (var candle in klines)
            {
                candles.Candle.Add(new CandleModel
                {
                    Close = Convert.ToDouble(candle.Close),
                    High = Convert.ToDouble(candle.High),
                    Open = Convert.ToDouble(candle.Open),
                    Low = Convert.ToDouble(candle.Low),
                    Volume = Convert.ToDouble(candle.Volume),
                    TradeDateTime = candle.Time,
                });
            }
        }

        // Progress is set to 100 on every exit, including a cancelled or empty download.
        avalibleInstruments.ProgressUpdate = 100d;

        return candles;
    }

    /// <summary>
    /// Creates a new order.
    /// </summary>
    /// <param name="symbol">Symbol</param>
    /// <param name="tradeMode">Trade mode</param>
    /// <param name="orderSide">Buy or sell</param>
    /// <param name="positionSide">Position side</param>
    /// <param name="orderType">Order type</param>
    /// <param name="size">Quantity to buy or sell</param>
    /// <param name="price">Price</param>
    /// <param name="currency">Margin currency, only for isolated margin</param>
    /// <param name="clientOrderId">Client order id</param>
    /// <param name="reduceOnly">The value can only be true when net mode is used for closing position</param>
    /// <param name="quantityType">Spot and margin trading, market orders only</param>

    public async Task PlaceOrderAsync(string symbol, OkexTradeMode tradeMode, OkexOrderSide orderSide,
        OkexPositionSide positionSide, OkexOrderType orderType, decimal size,
        decimal? price = null, string? currency = null, string? clientOrderId = null,
        bool? reduceOnly = null, OkexQuantityType? quantityType = null)
    {
        // The REST result is not examined here. Within this class, order changes reach the
        // terminal only through the order stream, GetOpenOrdersAsync or GetOrdersAsync.
        await _okexRestApi.PlaceOrderAsync(symbol, tradeMode, orderSide, positionSide, orderType,
            size, price, currency, clientOrderId, reduceOnly, quantityType);
    }

    /// <summary>
    /// Cancel order
    /// </summary>
    /// <param name="symbol">Symbol</param>
    /// <param name="orderId">Order id</param>
    public async Task CancelOrderAsync(string symbol, long? orderId = null)
    {
        // A null orderId is forwarded as is to the REST client.
        await _okexRestApi.CancelOrderAsync(symbol, orderId);
    }

    /// <summary>
    /// Loads balances over REST and sends one MoneyLimit per currency to the terminal. An empty
    /// response sends nothing.
    /// </summary>
    public async Task GetBalancesAsync()
    {
        var balance = await _okexRestApi.GetBalanceAsync();

        if (balance.Any())
        {
            // Here EnterBalance is set along with Balance, both from the same source field, which
            // the streamed account block does not do.
            foreach (var moneyLimit in balance.Select(x => new MoneyLimit
                     {
                         ClientCode = SecretKey,
                         Account = Key,
                         Currency = x.Currency,
                         Balance = Convert.ToDouble(x.EnterBalance),
                         FreeMoney = Convert.ToDouble(x.AvailableBalance),
                         EnterBalance = Convert.ToDouble(x.EnterBalance),
                         Exchange = "Okx"
                     }).ToList())
                _abstractTerminal.AddMoneyLimit(moneyLimit);
        }
    }

    /// <summary>
    /// Loads open positions over REST and sends each one to the terminal through AddPosition.
    /// </summary>
    public async Task GetOpenPositionAsync()
    {
        var positions = await _okexRestApi.GetOpenPositionAsync();

        if (positions.Any())
        {
            // Futures and swaps map to the futures class code and spot to spot; every other
            // instrument type is filed under margin.
            foreach (var position in positions.Select(pos => new PositionSymbol
                     {
                         Account = Key,
                         ClientCode = SecretKey,
                         ClassCode = pos.InstrumentType is OkexInstrumentType.Futures or OkexInstrumentType.Swap
                             ? $"Okx ({TypeMarket.Futures})"
                             : pos.InstrumentType is OkexInstrumentType.Spot
                                 ? $"Okx ({TypeMarket.Spot})"
                                 : $"Okx ({TypeMarket.Margin})",
                         Symbol = pos.Instrument.ToSameFormatSymbol(),
                         NameSymbol = pos.Instrument.ToSameFormatSymbol(),
                         Balance = Convert.ToDouble(pos.PositionsQuantity)
                     }))
            {
                // The lookup uses the formatted Symbol rather than ShortName, and the balance is
                // converted only when the position itself carries the futures class code.
                var security = _abstractTerminal.BaseTable.CurrentParamModelList.Find(x =>
                    x.Symbol == position.Symbol && x.ClassCode == $"Okx ({TypeMarket.Futures})");

                if (security is not null && position.ClassCode == security.ClassCode)
                    position.Balance *= security.CouponValue;

                _abstractTerminal.AddPosition(position);
            }
        }
    }

    /// <summary>
    /// Loads up to limit historical orders over REST and queues deals for the filled ones, followed
    /// by the orders themselves.
    /// </summary>
    public async Task GetOrdersAsync(int limit = 100)
    {
        var orders = await _okexRestApi.GetHistoryOrdersAsync(limit);

        if (orders.Any())
        {
            // Filled maps to Performed and Cancelled to Cancel; every other state counts as
            // Active. A filled order reports 0 remaining, and a null Price falls back to
            // AveragePrice. An unrecognized instrument type gets an empty class code.
            var ordersList = orders.Select(x => new Orders()
            {
                Status = x.OrderState.Equals(OkexOrderState.Filled)
                    ? EnumOrderStatus.Performed
                    : x.OrderState.Equals(OkexOrderState.Cancelled)
                        ? EnumOrderStatus.Cancel
                        : EnumOrderStatus.Active,
                Account = Key,
                ClientCode = SecretKey,
                QuantityRemaining = !x.OrderState.Equals(OkexOrderState.Filled)
                    ? Convert.ToDouble(x.Quantity - x.AccumulatedFillQuantity)
                    : 0,
                Price = x.Price.HasValue ? Convert.ToDouble(x.Price) : Convert.ToDouble(x.AveragePrice),
                UserId = x.ClientOrderId ?? string.Empty,
                OrderId = x.OrderId?.ToString() ?? string.Empty,
                Time = x.CreateTime,
                Symbol = x.Instrument.ToSameFormatSymbol(),
                ClassCode = x.InstrumentType switch
                {
                    OkexInstrumentType.Futures => $"Okx ({TypeMarket.Futures})",
                    OkexInstrumentType.Swap => $"Okx ({TypeMarket.Futures})",
                    OkexInstrumentType.Spot => $"Okx ({TypeMarket.Spot})",
                    OkexInstrumentType.Margin => $"Okx ({TypeMarket.Margin})",
                    _ => string.Empty
                },
                Quantity = Convert.ToDouble(x.Quantity),
                Operation = x.OrderSide.Equals(OkexOrderSide.Buy)
                    ? EnumOperation.Buy
                    : EnumOperation.Sell,
                Accepttime = x.CreateTime
            });

            // Only filled orders become deals. Their class code comes from _typeMarket rather than
            // from the instrument type used for the orders.
            var deals = orders
                .Where(x => x.OrderState.Equals(OkexOrderState.Filled))
                .Select(x => new Deal
                {
                    Account = Key,
                    ClientCode = SecretKey,
                    ClassCode = $"Okx ({_typeMarket})",
                    Operation = x.OrderSide.Equals(OkexOrderSide.Buy) ? EnumOperation.Buy : EnumOperation.Sell,
                    Price = Convert.ToDouble(x.FillPrice),
                    Symbol = x.Instrument.ToSameFormatSymbol(),
                    OrderId = x.OrderId == null ? string.Empty : x.OrderId.Value.ToString(),
                    TradeId = x.TradeId == null ? string.Empty : x.TradeId.Value.ToString(),
                    DateTrade = x.UpdateTime,
                    Quantity = Convert.ToDouble(x.FillQuantity),
                    Volume = Convert.ToDouble(x.FillQuantity * x.FillPrice),
                })
                .ToList();
            
            // All deals are queued before any order, and each deal is converted when its formatted
            // symbol matches a futures entry in the parameter table.
            foreach (var deal in deals)
            {
               var security = _abstractTerminal.BaseTable.CurrentParamModelList.Find(x =>
                    x.Symbol == deal.Symbol && x.ClassCode == $"Okx ({TypeMarket.Futures})");

                if (security is not null)
                {
                    deal.Quantity *= security.CouponValue;
                    deal.Volume *= security.CouponValue;
                }
                
                _abstractTerminal.QueueDeals.Enqueue(deal);           
            }
            
            // Orders go through the same formatted-symbol lookup as the deals before being queued.
            foreach (var order in ordersList)
            {
                var security = _abstractTerminal.BaseTable.CurrentParamModelList.Find(x =>
                    x.Symbol == order.Symbol && x.ClassCode == $"Okx ({TypeMarket.Futures})");

                if (security is not null)
                {
                    order.QuantityRemaining *= security.CouponValue;
                    order.Quantity *= security.CouponValue;
                }
                
                _abstractTerminal.QueueOrders.Enqueue(order);
            }
        }
    }

    public async Task GetOpenOrdersAsync()
    {
        var orders = await _okexRestApi.GetOpenOrdersAsync();

        if (orders.Any())
        {
            // Only orders in the Live or PartiallyFilled state are reported. They always carry this
            // wrapper's _typeMarket as class code.
            var openOrders = orders.Where(x => x.OrderState.Equals(OkexOrderState.Live) ||
                                               x.OrderState.Equals(OkexOrderState.PartiallyFilled))
                .Select(x => new Orders
                {
                    Status = EnumOrderStatus.Active,
                    Account = Key,
                    ClientCode = SecretKey,
                    Price = Convert.ToDouble(x.Price),
                    QuantityRemaining = Convert.ToDouble(x.Quantity - x.AccumulatedFillQuantity),
                    Quantity = Convert.ToDouble(x.Quantity),
                    OrderId = x.OrderId?.ToString() ?? string.Empty,
                    Operation = x.OrderSide.Equals(OkexOrderSide.Buy) ? EnumOperation.Buy : EnumOperation.Sell,
                    UserId = x.ClientOrderId,
                    Time = x.CreateTime,
                    Symbol = x.Instrument.ToSameFormatSymbol(),
                    ClassCode = $"Okx ({_typeMarket})"
                });

            // Quantities are converted when the formatted symbol matches a futures entry in the
            // parameter table, then each order is queued.
            foreach (var order in openOrders)
            {
                var security = _abstractTerminal.BaseTable.CurrentParamModelList.Find(x =>
                    x.Symbol == order.Symbol && x.ClassCode == $"Okx ({TypeMarket.Futures})");

                if (security is not null)
                {
                    order.QuantityRemaining *= security.CouponValue;
                    order.Quantity *= security.CouponValue;
                }
                _abstractTerminal.QueueOrders.Enqueue(order);
            }
        }
    }

    /// <summary>
    /// Steps back from endTime by one request window of 100 candles of the given frame: 1M is 100
    /// minutes, 5M is 500 minutes, 15M is 1500 minutes, 30M is 3000 minutes, 1H is 100 hours, 2H is 200
    /// hours, 4H is 400 hours, 1D is 100
    /// days, 1W is 700 days and 1MON is 100 months. A frame not listed here yields
    /// default(DateTime), DateTime.MinValue.
    /// </summary>
    private DateTime AddTimeToEndTime(EnumTimeFrameDownLoad timeFrame, DateTime endTime)
    {
        if (timeFrame.Equals(EnumTimeFrameDownLoad.Minutes1))
            return endTime.AddMinutes(-100);

        if (timeFrame.Equals(EnumTimeFrameDownLoad.Minutes5))
            return endTime.AddMinutes(-500);

        if (timeFrame.Equals(EnumTimeFrameDownLoad.Minutes15))
            return endTime.AddMinutes(-1500);

        if (timeFrame.Equals(EnumTimeFrameDownLoad.Minutes30))
            return endTime.AddMinutes(-3000);

        if (timeFrame.Equals(EnumTimeFrameDownLoad.Hour1))
            return endTime.AddHours(-100);

        if (timeFrame.Equals(EnumTimeFrameDownLoad.Hour2))
            return endTime.AddHours(-200);

        if (timeFrame.Equals(EnumTimeFrameDownLoad.Hour4))
            return endTime.AddHours(-400);

        if (timeFrame.Equals(EnumTimeFrameDownLoad.Day))
            return endTime.AddDays(-100);

        if (timeFrame.Equals(EnumTimeFrameDownLoad.Week))
            return endTime.AddDays(-700);

        // AddMonths keeps the day of the month and clamps it to the target month's length.
        if (timeFrame.Equals(EnumTimeFrameDownLoad.Month))
            return endTime.AddMonths(-100);

        // A time frame not listed above sends GetHistoryKlinesAsync a window start of
        // DateTime.MinValue.
        return default;
    }
}
