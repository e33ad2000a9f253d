/*
 * Connects a trading terminal to Bybit by turning socket pushes and REST replies into the
 * terminal's Tick, Securities, Orders, Deal, MoneyLimit, PositionSymbol and Glass records, which
 * are then queued on the AbstractTerminal or added to it. Each subscription method first awaits
 * the matching BybitSocket subscribe call. It then links a dataflow ActionBlock to one of the
 * socket's buffers, so every later message is mapped as it arrives. Snapshot methods call
 * BybitRest and choose between spot and futures endpoints by comparing the market-type string
 * given at construction with CryptoMarketType names. Two kinds of state persist between messages:
 * the last trade per symbol, used to emit filler ticks, and a merged order book per symbol and
 * class code. Historical candles are fetched in windows of `limit` intervals whose width AddTime
 * computes, and the results are trimmed to the requested range.
 */
using Adapter;
using Bybit.Net.Enums;
using Bybit.Net.Enums.V5;
using Bybit.Net.Objects;
using Bybit.Net.Objects.Models;
using Bybit.Net.Objects.Models.V5;
using Connector.CryptoExchanges.CommonModels;
using Connector.CryptoExchanges.Bybit.Helpers;
using Connector.CryptoExchanges.Bybit.Models;
using Connector.Enums;
using Connector.Logger;
using CryptoCon.Bybit.Models;
using CryptoExchange.Net.Authentication;
using CryptoExchange.Net.Objects;
using Newtonsoft.Json;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Security.Authentication;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Candle = BelbeNor.Models.TimeFrameTransformModel.CandleModel;
using CryptoCon.Bybit.Enums;
using Connector.Logger.Models;
using Bybit.Net.Objects.Internal;

namespace Connector.CryptoExchanges.Bybit
{
    /// <summary>
    /// One instance holds one key pair and one market type for its whole life. Because _typeMarket
    /// never changes after construction, every spot/futures branch below resolves the same way for
    /// a given wrapper.
    /// </summary>
    public class BybitWrapper
    {
        /// <summary>
        /// These class-code strings are written into the ClassCode or Exchange field of every
        /// record this class produces. IsMarketTypeMatches and CheckMarketType compare an
        /// instrument's ClassCode against them. The order-book handlers spell out the same text
        /// again when they build their cache keys.
        /// </summary>
        public const string SPOT = "Bybit (Spot)";
        public const string FUTURES = "Bybit (Futures)";
        public const string UNIFIED = "Bybit (Unified)";

        /// <summary>
        /// The key and secret are copied into the Account and ClientCode fields of every order,
        /// deal, balance and position built here. After the parameterless-credential constructor
        /// they stay null.
        /// </summary>
        private readonly string _key;
        private readonly string _secret;
        /// <summary>
        /// When true, GetBalancesAsync reads the unified wallet and labels it UNIFIED, whatever the
        /// market type. The spot and futures balance branches are then skipped.
        /// </summary>
        private bool _isSignleAccount;

        /// <summary>
        /// The socket client is the source of every buffer linked below. It must exist before any
        /// Subscribe* method runs.
        /// </summary>
        public BybitSocket bybitSocket;

        /// <summary>
        /// The REST client is used by every snapshot, order and history method. With the credential
        /// constructor on a test server it is never assigned.
        /// </summary>
        public BybitRest bybitRest;

        /// <summary>
        /// Merged order books are keyed by symbol plus class text, for example "BTCUSDT Bybit
        /// (Spot)". The first BybitGlass received for a key is stored and is then mutated in place
        /// by each later update.
        /// </summary>
        private ConcurrentDictionary<string, BybitGlass> _symbolsGlass;
        /// <summary>
        /// This holds a CryptoMarketType name as a string. Methods branch on equality with
        /// CryptoMarketType.Spot.ToString() or Futures.ToString(), and any other value makes those
        /// methods do nothing.
        /// </summary>
        private string _typeMarket;

        private AbstractTerminal _abstractTerminal;

        /// <summary>
        /// These maps hold the last price, time and side per symbol, one for futures trades and one
        /// for spot trades. The trade handlers read them to decide whether to emit a zero-volume
        /// filler tick before the real one.
        /// </summary>
        private Dictionary<string, BreakenTrades> _futureTrades;
        private Dictionary<string, BreakenTrades> _spotTrades;

        public static string NameExchange = "Bybit";

        private QueueMessage _queueMessage;

        /// <summary>
        /// This constructor builds the live socket and REST clients from the credentials, but only
        /// when isTestServer is false. With isTestServer true neither client is built here, so both
        /// fields stay null. It does not create the two trade maps.
        /// </summary>
        public BybitWrapper(string key, string secret, string typeMarket, bool isSignleAccount, QueueMessage queueMessage, AbstractTerminal abstractTerminal, bool isTestServer)
        {
            _key = key;
            _secret = secret;
            _typeMarket = typeMarket;
            _abstractTerminal = abstractTerminal;
            _isSignleAccount = isSignleAccount;
            _queueMessage = queueMessage;

            if (!isTestServer)
            {
                // The handler restricts TLS to versions 1.2 and 1.3. It is given only to the REST
                // client's HttpClient; the socket client does not use it.
                var httpClientHandler = new HttpClientHandler
                {
                    SslProtocols = SslProtocols.Tls12 | SslProtocols.Tls13,
                };

                // The socket client reconnects automatically and waits up to 30 seconds for a
                // subscription response. It also receives the queue, the terminal and the market
                // type so it can route messages itself.
                bybitSocket = new BybitSocket(new BybitSocketClientOptions()
                {
                    ApiCredentials = new ApiCredentials(key, secret),
                    AutoReconnect = true,
                    SocketResponseTimeout = TimeSpan.FromSeconds(30),
                },
                    queueMessage,
                    _abstractTerminal, typeMarket);

                // The REST client signs requests with a 10-second receive window, gives up after 2
                // minutes and synchronises timestamps automatically. Each of the listed order,
                // position and wallet endpoints is limited to 10 calls per second.
                bybitRest = new BybitRest(
                    new BybitClientOptions
                    {
                        ApiCredentials = new ApiCredentials(key, secret),
                        ReceiveWindow = TimeSpan.FromSeconds(10),
                        RequestTimeout = TimeSpan.FromMinutes(2),
                        HttpClient = new HttpClient(httpClientHandler),
                        UnifiedClientOptions = new RestApiClientOptions()
                        {
                            AutoTimestamp = true,
                            RateLimiters = new List<CryptoExchange.Net.Interfaces.IRateLimiter>()
                {
                    new RateLimiter()
                        .AddPartialEndpointLimit("/v5/order/create", 10, TimeSpan.FromSeconds(1), HttpMethod.Post, true, true)
                        .AddPartialEndpointLimit("/v5/order/cancel", 10, TimeSpan.FromSeconds(1), HttpMethod.Post, true, true)
                        .AddPartialEndpointLimit("/v5/order/realtime", 10, TimeSpan.FromSeconds(1), HttpMethod.Get, true, true)
                        .AddPartialEndpointLimit("/v5/order/history", 10, TimeSpan.FromSeconds(1), HttpMethod.Get, true, true)
                        .AddPartialEndpointLimit("/v5/position/list", 10, TimeSpan.FromSeconds(1), HttpMethod.Get, true, true)
                        .AddPartialEndpointLimit("/v5/account/wallet-balance", 10, TimeSpan.FromSeconds(1), HttpMethod.Get, true, true)
                }
                        }
                    }, queueMessage, typeMarket);
            }

            // Init runs last in both constructors, so the order-book cache exists before any glass
            // subscription is made.
            Init();
        }

        /// <summary>
        /// This constructor takes no credentials, so _key, _secret and _typeMarket stay null. Every
        /// market-type branch therefore skips its work, and records carry null Account and
        /// ClientCode. Unlike the other constructor, it creates both trade maps.
        /// </summary>
        public BybitWrapper(QueueMessage queueMessage, AbstractTerminal abstractTerminal)
        {
            _abstractTerminal = abstractTerminal;
            _queueMessage = queueMessage;

            bybitSocket = new BybitSocket(queueMessage, abstractTerminal);

            bybitRest = new BybitRest(queueMessage);

            _futureTrades = new Dictionary<string, BreakenTrades>();
            _spotTrades = new Dictionary<string, BreakenTrades>();

            Init();
        }

        /// <summary>
        /// Init allocates a fresh, empty order-book cache. Calling it again would discard every
        /// merged book.
        /// </summary>
        private void Init()
        {
            _symbolsGlass = new ConcurrentDictionary<string, BybitGlass>();
        }

        public async Task<string> WithdrawAsync(string asset, string network, string address, decimal quantity, string memo = null, CancellationToken ct = default)
        {
            // The call passes straight through to BybitRest and returns whatever withdrawal id
            // string that method produces.
            var idWithdraw = await bybitRest.WithdrawAsync(asset, network, address, quantity, memo, ct);
            return idWithdraw;
        }

        public async Task<IEnumerable<BybitDepositAddressV5>> GetAddressAsync(IEnumerable<string> assets, CancellationToken ct = default)
        {
            // Assets are split into groups of at most five, and one request is started per group,
            // all running at once. For example, 12 assets give three requests with 5, 5 and 2
            // assets.
            List<string[]> list = assets.Chunk(5).ToList();
            var tasks = new List<Task<IEnumerable<BybitDepositAddressV5>>>();
            foreach (var item in list)
            {
                tasks.Add(bybitRest.GetDepositsAddressAsync(item));
            }
            // WhenAll waits for every group, and the continuation flattens the per-group address
            // lists into one sequence. If any group failed, reading t.Result throws an
            // AggregateException.
            return await Task.WhenAll(tasks).ContinueWith(t => t.Result.SelectMany(x => x.Select(a => a)));
        }

        public async Task GetWithdrawalsHistoryAsync(CancellationToken ct = default)
        {
            var withdrawals = await bybitRest.GetWithdrawalsHistoryAsync(ct);
            foreach (var item in withdrawals)
            {

            }
        }

        public async Task GetDepositsHistoryAsync(CancellationToken ct = default)
        {
            var deposits = await bybitRest.GetDepositsHistoryAsync(ct);
            foreach (var item in deposits)
            {

            }
        }

        public async Task<IEnumerable<BybitUserAssetInfo>> GetAssetInfoAsync(CancellationToken ct = default)
        {
            // The asset information is returned unchanged from BybitRest.
            return await bybitRest.GetAssetInfoAsync(ct);
        }

        /// <summary>
        /// Подписка на обновления тиковых данных на спотовом рынке
        /// </summary>
        /// <param name="avalibleInstrumentsModel"></param>
        /// <returns></returns>
        public async Task SubscribeToTicksUpdateAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            // The socket subscription is awaited before the handlers are linked. Anything the
            // buffers hold is delivered once LinkTo runs.
            await bybitSocket.SubscribeToTicksUpdatesAsync(avalibleInstrumentsModel);

            // The spot handler receives one trade per message. Each trade produces an optional
            // filler tick, the real tick and a Securities price update. An ActionBlock with
            // default options handles one message at a time, so _spotTrades is touched by only
            // this block's one worker.
            var bufferSpotTradesUpdate = new ActionBlock<BybitTradeV5>(x =>
            {
                // The first trade seen for a symbol only seeds its entry. IsBuy keeps its default
                // until the next trade, so no filler tick can come from this trade.
                if (!_spotTrades.ContainsKey(x.Symbol))
                {
                    _spotTrades.Add(x.Symbol, new BreakenTrades()
                    {
                        Price = Convert.ToDouble(x.Price),
                        Time = x.Timestamp,
                    });
                }
                else
                {
                    // The current UTC wall-clock minute is compared with the minute of the stored
                    // trade. For example, a stored trade at 10:05:58 and processing at 10:06:01
                    // give 5 versus 6, so a zero-volume tick at the stored price is queued first.
                    // Only the Minute component is compared, so a gap of exactly one hour (10:05
                    // against 11:05) produces no filler.
                    if (DateTime.UtcNow.Minute != _spotTrades[x.Symbol].Time.Minute)
                    {
                        _abstractTerminal.QueueTicks.Enqueue(new Tick()
                        {
                            Volume = 0,
                            Qty = 0,
                            TradeDateTime = x.Timestamp,
                            Price = _spotTrades[x.Symbol].Price,
                            Symbol = x.Symbol,
                            TradeNum = -1,
                            ClassCode = SPOT,
                            IsBuy = _spotTrades[x.Symbol].IsBuy,
                        });
                    }

                    // The stored entry is overwritten only after the filler check, so the filler
                    // tick carries the previous trade's price and side rather than the new one.
                    _spotTrades[x.Symbol].Price = Convert.ToDouble(x.Price);
                    _spotTrades[x.Symbol].Time = x.Timestamp;
                    _spotTrades[x.Symbol].IsBuy = x.Side == OrderSideV5.Buy;
                }

                // The real tick carries volume computed as quantity times price in decimal and
                // then converted. For example, 0.5 at 60000 gives Volume 30000. TradeNum is -1
                // because no trade number is taken from the message.
                _abstractTerminal.QueueTicks.Enqueue(new Tick
                {
                    Volume = Convert.ToDouble(x.Quantity * x.Price),
                    Qty = Convert.ToDouble(x.Quantity),
                    TradeDateTime = x.Timestamp,
                    Price = Convert.ToDouble(x.Price),
                    IsBuy = x.Side == OrderSideV5.Buy,
                    Symbol = x.Symbol,
                    TradeNum = -1,
                    ClassCode = SPOT,
                });

                // Each trade also pushes a Securities update whose last and close prices are both
                // the trade price.
                _abstractTerminal.QueueSecurities.Enqueue(new Securities
                {
                    ClassCode = SPOT,
                    ClosePrice = Convert.ToDouble(x.Price),
                    LastPrice = Convert.ToDouble(x.Price),
                    TimeLastChange = x.Timestamp,
                    Symbol = x.Symbol,
                });
            });

            bybitSocket.BufferSpotTradesUpdate.LinkTo(bufferSpotTradesUpdate);

            // The futures buffer delivers trades in batches. The loop applies the same seed,
            // filler, tick and price steps to each trade in order, so trades later in one batch
            // see the state left by earlier ones.
            var bufferFuturesTradesUpdate = new ActionBlock<IEnumerable<BybitTradeV5>>(x =>
            {
                foreach (var item in x)
                {
                    if (!_futureTrades.ContainsKey(item.Symbol))
                    {
                        _futureTrades.Add(item.Symbol, new BreakenTrades()
                        {
                            Price = Convert.ToDouble(item.Price),
                            Time = item.Timestamp,
                        });
                    }
                    else
                    {
                        // This filler rule works the same way as in the spot handler, comparing
                        // the wall-clock minute with the stored trade's minute, but it uses the
                        // futures map and the FUTURES class code.
                        if (DateTime.UtcNow.Minute != _futureTrades[item.Symbol].Time.Minute)
                        {
                            _abstractTerminal.QueueTicks.Enqueue(new Tick()
                            {
                                Volume = 0,
                                Qty = 0,
                                TradeDateTime = item.Timestamp,
                                Price = _futureTrades[item.Symbol].Price,
                                Symbol = item.Symbol,
                                TradeNum = -1,
                                ClassCode = FUTURES,
                                IsBuy = _futureTrades[item.Symbol].IsBuy,
                            });
                        }
                        _futureTrades[item.Symbol].Price = Convert.ToDouble(item.Price);
                        _futureTrades[item.Symbol].Time = item.Timestamp;
                        _futureTrades[item.Symbol].IsBuy = item.Side == OrderSideV5.Buy;
                    }

                    // Here volume is computed in double after converting quantity and price
                    // separately, whereas the spot path multiplies in decimal first. Results can
                    // differ in the last digits.
                    _abstractTerminal.QueueTicks.Enqueue(new Tick
                    {
                        Volume = Convert.ToDouble(item.Quantity) * Convert.ToDouble(item.Price),
                        Qty = Convert.ToDouble(item.Quantity),
                        TradeDateTime = item.Timestamp,
                        Price = Convert.ToDouble(item.Price),
                        IsBuy = item.Side == OrderSideV5.Buy,
                        Symbol = item.Symbol,
                        TradeNum = -1,
                        ClassCode = FUTURES,
                    });

                    _abstractTerminal.QueueSecurities.Enqueue(new Securities
                    {
                        ClassCode = FUTURES,
                        ClosePrice = Convert.ToDouble(item.Price),
                        LastPrice = Convert.ToDouble(item.Price),
                        TimeLastChange = item.Timestamp,
                        Symbol = item.Symbol,
                    });
                }
            });

            // Linking starts delivery of futures trade batches into the handler above.
            bybitSocket.BufferFuturesTradesUpdate.LinkTo(bufferFuturesTradesUpdate);
        }

        /// <summary>
        /// This subscribes to private order, execution, wallet and position streams for the current
        /// market type and links one handler to each buffer. Orders and deals are queued on the
        /// terminal, while balances and positions go through AddMoneyLimit and AddPosition.
        /// </summary>
        public async Task SubscribeToAccountUpdateAsync()
        {
            // The subscription call receives the market-type string, so which private streams are
            // opened depends on that string inside BybitSocket.
            await bybitSocket.SubscribeToAccountUpdatesAsync(_typeMarket);
            var bufferOrderUpdate = new ActionBlock<BybitOrderUpdateV5>(x =>
            {
                // Transaction info is looked up by client order id, with an empty string when the
                // id is null. Key and SecretKey are then overwritten with this wrapper's
                // credentials, so Account and ClientCode never depend on what the lookup returned.
                var bybitTransaction = BybitTransaction.GetTransactionInfo(x.ClientOrderId ?? string.Empty);
                bybitTransaction.Key = _key;
                bybitTransaction.SecretKey = _secret;

                // The branches are checked in order: New, then cancelled Limit, then cancelled
                // non-Limit, then Filled or PartiallyFilled, then Rejected. Any other status
                // queues nothing and logs nothing. Each handled branch queues one Orders record
                // and one log line.
                if (x.Status == OrderStatusV5.New)
                {
                    // A new order is reported as Pending with its limit price. Fills and
                    // cancellations of non-Limit orders report LastPriceOnCreated instead.
                    _abstractTerminal.QueueOrders.Enqueue(new Orders()
                    {
                        Status = EnumOrderStatus.Pending,
                        Account = bybitTransaction.Key,
                        ClientCode = bybitTransaction.SecretKey,
                        QuantityRemaining = Convert.ToDouble(x.Quantity - x.QuantityFilled),
                        Price = Convert.ToDouble(x.Price),
                        UserId = x.ClientOrderId == null ? string.Empty : x.ClientOrderId,
                        OrderId = x.OrderId.ToString(),
                        Time = x.CreateTime,
                        Symbol = x.Symbol.ToUpper(),
                        ClassCode = x.Category == Category.Spot ? SPOT : FUTURES,
                        Quantity = Convert.ToDouble(x.Quantity),
                        Operation = x.Side == OrderSideV5.Sell ? EnumOperation.Sell : EnumOperation.Buy
                    });

                    // The log line records the pending state with the remaining quantity, which is
                    // Quantity minus QuantityFilled. For example, 10 ordered with 0 filled logs
                    // Balance: 10.
                    ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = "Socket (User order)",
                        ActionTime = x.UpdateTime,
                        ExchangeName = x.Category == Category.Spot ? SPOT : FUTURES,
                        Message = $"Symbol: {x.Symbol}, " +
                        $"Status: {EnumOrderStatus.Pending}, " +
                        $"Number: {x.OrderId}," +
                        $"Id: {x.ClientOrderId}, " +
                        $"Balance: {x.Quantity - x.QuantityFilled}, Quantity: {x.Quantity}, Operation: {x.Side}",
                    });
                    // Returning here keeps a New order from being checked against the later
                    // branches.
                    return;
                }
                else if (x.OrderType == OrderTypeV5.Limit && (x.Status == OrderStatusV5.Cancelled || x.Status == OrderStatusV5.PartiallyFilledCanceled))
                {
                    // A cancelled or partially-filled-then-cancelled Limit order is sent with
                    // status Cancelled and its limit price.
                    _abstractTerminal.QueueOrders.Enqueue(new Orders()
                    {
                        Status = EnumOrderStatus.Cancel,
                        Account = bybitTransaction.Key,
                        ClientCode = bybitTransaction.SecretKey,
                        QuantityRemaining = Convert.ToDouble(x.Quantity - x.QuantityFilled),
                        Quantity = Convert.ToDouble(x.Quantity),
                        OrderId = x.OrderId.ToString(),
                        Price = Convert.ToDouble(x.Price),
                        Symbol = x.Symbol,
                        Time = x.CreateTime,
                        UserId = x.ClientOrderId == null ? string.Empty : x.ClientOrderId,
                        ClassCode = x.Category == Category.Spot ? SPOT : FUTURES,
                        Operation = x.Side == OrderSideV5.Sell ? EnumOperation.Sell : EnumOperation.Buy
                    });

                    // The log entry for a cancelled Limit order records the quantity that was
                    // never filled as the balance.
                    ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = "Socket (User order)",
                        ActionTime = x.UpdateTime,
                        ExchangeName = x.Category == Category.Spot ? SPOT : FUTURES,
                        Message = $"Symbol: {x.Symbol}, " +
                        $"Status: {EnumOrderStatus.Cancel}, " +
                        $"Number: {x.OrderId}," +
                        $"Id: {x.ClientOrderId}, " +
                        $"Balance: {x.Quantity - x.QuantityFilled}, Quantity: {x.Quantity}, Operation: {x.Side}",
                    });
                    return;
                }
                else if (x.OrderType != OrderTypeV5.Limit && (x.Status == OrderStatusV5.Cancelled || x.Status == OrderStatusV5.PartiallyFilledCanceled))
                {
                    // Cancelled orders of any non-Limit type use LastPriceOnCreated as their
                    // price, because such orders may carry no limit price. CancelOrderTime is set
                    // to the creation time from the message.
                    _abstractTerminal.QueueOrders.Enqueue(new Orders()
                    {
                        Status = EnumOrderStatus.Cancel,
                        Account = bybitTransaction.Key,
                        ClientCode = bybitTransaction.SecretKey,
                        UserId = x.ClientOrderId == null ? string.Empty : x.ClientOrderId,
                        Symbol = x.Symbol.ToUpper(),
                        ClassCode = x.Category == Category.Spot ? SPOT : FUTURES,
                        Time = x.CreateTime,
                        OrderId = x.OrderId.ToString(),
                        QuantityRemaining = Convert.ToDouble(x.Quantity - x.QuantityFilled),
                        CancelOrderTime = x.CreateTime,
                        Price = Convert.ToDouble(x.LastPriceOnCreated),
                        Quantity = Convert.ToDouble(x.Quantity),
                        Operation = x.Side == OrderSideV5.Sell ? EnumOperation.Sell : EnumOperation.Buy
                    });

                    // The stored transaction's time is refreshed for this client id, using an
                    // empty string when the id is null. This happens for non-Limit cancels and,
                    // further down, for full fills, but not for Limit cancels.
                    BybitTransaction.UpdateTimeTransaction(x.ClientOrderId ?? string.Empty);

                    ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = "Socket (User order)",
                        ActionTime = x.UpdateTime,
                        ExchangeName = x.Category == Category.Spot ? SPOT : FUTURES,
                        Message = $"Symbol: {x.Symbol}, " +
                        $"Status: {EnumOrderStatus.Cancel}, " +
                        $"Number: {x.OrderId}," +
                        $"Id: {x.ClientOrderId ?? string.Empty}, " +
                        $"Balance: {x.Quantity - x.QuantityFilled}, Quantity: {x.Quantity}, Operation: {x.Side}",
                    });
                    return;
                }
                else if (x.Status == OrderStatusV5.Filled || x.Status == OrderStatusV5.PartiallyFilled)
                {
                    // A full fill maps to Performed and a partial fill to Pending, with
                    // QuantityRemaining showing what is left. For example, 10 ordered with 4
                    // filled gives Pending with 6 remaining, and the same order at 10 filled gives
                    // Performed with 0 remaining.
                    _abstractTerminal.QueueOrders.Enqueue(new Orders()
                    {
                        Status = x.Status == OrderStatusV5.Filled ? EnumOrderStatus.Performed : EnumOrderStatus.Pending,
                        Account = bybitTransaction.Key,
                        ClientCode = bybitTransaction.SecretKey,
                        QuantityRemaining = Convert.ToDouble(x.Quantity - x.QuantityFilled),
                        OrderId = x.OrderId.ToString(),
                        Quantity = Convert.ToDouble(x.Quantity),
                        Price = Convert.ToDouble(x.LastPriceOnCreated),
                        UserId = x.ClientOrderId ?? string.Empty,
                        Symbol = x.Symbol,
                        Time = x.CreateTime,
                        ClassCode = x.Category == Category.Spot ? SPOT : FUTURES,
                        Operation = x.Side == OrderSideV5.Sell ? EnumOperation.Sell : EnumOperation.Buy
                    });

                    // Only a completed fill refreshes the transaction time. Partial fills leave it
                    // unchanged.
                    if (x.Status == OrderStatusV5.Filled)
                    {
                        BybitTransaction.UpdateTimeTransaction(x.ClientOrderId ?? string.Empty);
                    }

                    ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = "Socket (User order)",
                        ActionTime = x.UpdateTime,
                        ExchangeName = x.Category == Category.Spot ? SPOT : FUTURES,
                        Message = $"Symbol: {x.Symbol}, " +
                        $"Status: {EnumOrderStatus.Performed}, " +
                        $"Number: {x.OrderId}," +
                        $"Id: {x.ClientOrderId ?? string.Empty}, " +
                        $"Balance: {x.Quantity - x.QuantityFilled}, Quantity: {x.Quantity}, Operation: {x.Side}",
                    });
                    return;
                }
                else if (x.Status == OrderStatusV5.Rejected)
                {
                    // A rejected order is queued with its own price and whatever QuantityFilled
                    // the message reports. This branch has no return, but it is the last one, so
                    // nothing follows it.
                    _abstractTerminal.QueueOrders.Enqueue(new Orders()
                    {
                        Status = EnumOrderStatus.Rejected,
                        Account = bybitTransaction.Key,
                        ClientCode = bybitTransaction.SecretKey,
                        QuantityRemaining = Convert.ToDouble(x.Quantity - x.QuantityFilled),
                        Quantity = Convert.ToDouble(x.Quantity),
                        OrderId = x.OrderId.ToString(),
                        Price = Convert.ToDouble(x.Price),
                        Symbol = x.Symbol,
                        Time = x.CreateTime,
                        UserId = x.ClientOrderId ?? string.Empty,
                        Operation = x.Side == OrderSideV5.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                        ClassCode = x.Category == Category.Spot ? SPOT : FUTURES,
                    });

                    ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = "Socket (User order)",
                        ActionTime = x.UpdateTime,
                        ExchangeName = x.Category == Category.Spot ? SPOT : FUTURES,
                        Message = $"Symbol: {x.Symbol}, " +
                        $"Status: {EnumOrderStatus.Rejected}, " +
                        $"Number: {x.OrderId}," +
                        $"Id: {x.ClientOrderId ?? string.Empty}, " +
                        $"Balance: {x.Quantity - x.QuantityFilled}, Quantity: {x.Quantity}, Operation: {x.Side}",
                    });
                }
            });

            // Each private execution becomes one Deal, with volume computed as quantity times
            // price in decimal. The transaction lookup is made only to obtain an object whose Key
            // and SecretKey are then set to this wrapper's credentials.
            var bufferUserTradeUpdate = new ActionBlock<BybitUserTradeUpdateV5>(x =>
            {
                var bybitTransaction = BybitTransaction.GetTransactionInfo(x.ClientOrderId ?? string.Empty);
                bybitTransaction.Key = _key;
                bybitTransaction.SecretKey = _secret;

                _abstractTerminal.QueueDeals.Enqueue(new Deal()
                {
                    Account = bybitTransaction.Key,
                    ClientCode = bybitTransaction.SecretKey,
                    ClassCode = x.Category == Category.Spot ? SPOT : FUTURES,
                    Operation = x.Side == OrderSideV5.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                    Price = Convert.ToDouble(x.Price),
                    Symbol = x.Symbol,
                    OrderId = x.OrderId,
                    TradeId = x.TradeId.ToString(),
                    DateTrade = x.Timestamp,
                    Quantity = Convert.ToDouble(x.Quantity),
                    Volume = Convert.ToDouble(x.Quantity * x.Price),
                });

                ConnectorLogger.WriteLog(new MessageModel
                {
                    ActionName = "Socket (User trade)",
                    ActionTime = x.Timestamp,
                    ExchangeName = x.Category == Category.Spot ? SPOT : FUTURES,
                    Message = $"Symbol: {x.Symbol}, " +
                    $"Order: {x.OrderId}," +
                    $"NumberTrade: {x.TradeId}, " +
                    $"Volume: {x.Quantity * x.Price}, Quantity: {x.Quantity}, Operation: {x.Side}"
                });
            });

            // A wallet push can carry several assets, and each becomes its own MoneyLimit. The
            // account type decides the Exchange label: Spot gives SPOT, Contract gives FUTURES,
            // and any other type gives UNIFIED.
            var bufferAccountUpdate = new ActionBlock<BybitBalanceV5>(x =>
            {
                foreach (var item in x.Assets)
                {
                    _abstractTerminal.AddMoneyLimit(new MoneyLimit()
                    {
                        ClientCode = _secret,
                        Account = _key,
                        Currency = item.Asset,
                        FreeMoney = Convert.ToDouble(item.AvailableToWithdraw),
                        Balance = Convert.ToDouble(item.WalletBalance),
                        Exchange = x.AccountType == AccountTypeV5.Spot ? SPOT : x.AccountType == AccountTypeV5.Contract ? FUTURES : UNIFIED
                    });
                }
            });

            var bufferPositionUpdate = new ActionBlock<BybitPositionUpdateV5>(x =>
            {
                // Short positions are given a negative balance. A Sell position of 0.5 becomes
                // -0.5, and a Buy position of 0.5 stays 0.5.
                var balance = Convert.ToDouble(x.Side == PositionSideV5.Sell ? x.Quantity * -1 : x.Quantity);
                _abstractTerminal.AddPosition(new PositionSymbol()
                {
                    Account = _key,
                    ClientCode = _secret,
                    Symbol = x.Symbol,
                    NameSymbol = x.Symbol,
                    ClassCode = x.Category == Category.Linear ? FUTURES : UNIFIED,
                    Balance = balance,
                });
            });

            // Nothing reaches the four handlers until these links are made, so messages arriving
            // during the awaited subscription wait in the socket buffers.
            bybitSocket.BufferOrderUpdate.LinkTo(bufferOrderUpdate);
            bybitSocket.BufferUserTradeUpdate.LinkTo(bufferUserTradeUpdate);
            bybitSocket.BufferAccountUpdate.LinkTo(bufferAccountUpdate);
            bybitSocket.BufferPositionUpdate.LinkTo(bufferPositionUpdate);
        }

        /// <summary>
        /// This subscribes to ticker streams and links handlers that push Securities updates. Spot
        /// tickers contribute only the upper-cased symbol, while linear tickers also set best bid
        /// and best ask.
        /// </summary>
        public async Task SubcribeToInstrumentsAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            await bybitSocket.SubcribeToInstrumentsAsync(avalibleInstrumentsModel);

            var bufferSpotTickers = new ActionBlock<BybitSpotTickerUpdateV5>(data =>
            {
                _abstractTerminal.QueueSecurities.Enqueue(new Securities
                {
                    ClassCode = SPOT,
                    Symbol = data.Symbol.ToUpper(),
                });
            });

            var bufferUsdFuturesTickers = new ActionBlock<BybitLinearTickerUpdateV5>(data =>
            {
                _abstractTerminal.QueueSecurities.Enqueue(new Securities
                {
                    ClassCode = FUTURES,
                    Bid = Convert.ToDouble(data.BestBidPrice),
                    Offer = Convert.ToDouble(data.BestAskPrice),
                    Symbol = data.Symbol.ToUpper(),
                });
            });

            bybitSocket.BufferUsdFuturesTickers.LinkTo(bufferUsdFuturesTickers);
            bybitSocket.BufferSpotTickers.LinkTo(bufferSpotTickers);
        }

        /// <summary>
        /// Only one wallet is read per call. The unified wallet is used when _isSignleAccount is
        /// set; otherwise the spot or futures account is chosen by market type, and any other
        /// market type reads nothing. EnterBalance is set equal to the current wallet balance.
        /// </summary>
        public async Task GetBalancesAsync()
        {
            if (_isSignleAccount)
            {
                var accounts = await bybitRest.GetBalanceUnifiedAsync();
                foreach (var item in accounts)
                {
                    foreach (var c in item.Assets)
                    {
                        // In the unified branch, currency names are passed through without
                        // upper-casing, unlike the spot and futures branches below.
                        _abstractTerminal.AddMoneyLimit(new MoneyLimit()
                        {
                            ClientCode = _secret,
                            Account = _key,
                            Currency = c.Asset,
                            Balance = Convert.ToDouble(c.WalletBalance),
                            EnterBalance = Convert.ToDouble(c.WalletBalance),
                            FreeMoney = Convert.ToDouble(c.AvailableToWithdraw),
                            Exchange = UNIFIED,
                        });
                    }
                }
            }
            else if (_typeMarket == CryptoMarketType.Spot.ToString())
            {
                var accounts = await bybitRest.GetBalancesAccountAsync();
                foreach (var item in accounts)
                {
                    foreach (var c in item.Assets)
                    {
                        _abstractTerminal.AddMoneyLimit(new MoneyLimit()
                        {
                            ClientCode = _secret,
                            Account = _key,
                            Currency = c.Asset.ToUpper(),
                            Balance = Convert.ToDouble(c.WalletBalance),
                            EnterBalance = Convert.ToDouble(c.WalletBalance),
                            FreeMoney = Convert.ToDouble(c.AvailableToWithdraw),
                            Exchange = SPOT,
                        });
                    }
                }
            }
            else if (_typeMarket == CryptoMarketType.Futures.ToString())
            {
                var accounts = await bybitRest.GetBalancesUsdFuturesAccountAsync();
                foreach (var item in accounts)
                {
                    foreach (var c in item.Assets)
                    {
                        _abstractTerminal.AddMoneyLimit(new MoneyLimit()
                        {
                            ClientCode = _secret,
                            Account = _key,
                            Currency = c.Asset.ToUpper(),
                            Balance = Convert.ToDouble(c.WalletBalance),
                            EnterBalance = Convert.ToDouble(c.WalletBalance),
                            FreeMoney = Convert.ToDouble(c.AvailableToWithdraw),
                            Exchange = FUTURES,
                        });
                    }
                }
            }
        }

        public async Task GetPositionsAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            // Positions are read only for a futures wrapper. Spot and other market types return
            // without any request.
            if (_typeMarket != CryptoMarketType.Futures.ToString())
            {
                return;
            }

            var futuresSymbols = avalibleInstrumentsModels.Where(x => x.ClassCode == FUTURES).ToList();
            // One REST request is awaited per futures instrument, one after another, so total time
            // grows with the number of symbols.
            foreach (var item in futuresSymbols)
            {
                var positions = await bybitRest.GetUsdFuturesPositionsAsync(item.Symbol);
                if (positions.Any())
                {
                    foreach (var position in positions)
                    {
                        var positionSymbol = new PositionSymbol()
                        {
                            Account = _key,
                            ClientCode = _secret,
                            Symbol = position.Symbol,
                            NameSymbol = position.Symbol,
                            ClassCode = FUTURES,
                        };
                        // Balance and EnterBalance receive the same signed quantity, negative for
                        // Sell. For example, a Sell position of 2 gives -2 for both fields.
                        positionSymbol.Balance = Convert.ToDouble(position.Side == PositionSideV5.Sell ? -position.Quantity : position.Quantity);
                        positionSymbol.EnterBalance = Convert.ToDouble(position.Side == PositionSideV5.Sell ? -position.Quantity : position.Quantity);
                        _abstractTerminal.AddPosition(positionSymbol);
                    }
                }
            }
        }

        /// <summary>
        /// For each symbol to drop, only the first instrument entry matching both symbol and class
        /// code is removed from the caller's list. A localized delisting message is posted and a
        /// log line is written for each removal.
        /// </summary>
        private void RemoveSymbol(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, IEnumerable<string> exceptedSymbols, string classCode)
        {
            foreach (var item in exceptedSymbols)
            {
                var index = avalibleInstrumentsModels.FindIndex(x => x.Symbol == item && x.ClassCode == classCode);
                if (index != -1)
                {
                    avalibleInstrumentsModels.RemoveAt(index);
                    _queueMessage.PostMessage(classCode + ": " + LanguageModel.GetString(LanguageBaseKeys.DelistingSymbolKey) + " [" + item + "]");
                    ConnectorLogger.WriteLog(new MessageModel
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
        /// This collects the futures symbols in the subscription list and logs them. It then
        /// removes any that are absent from the exchange's returned names. For example, a
        /// subscribed list of BTCUSDT and XUSDT checked against a returned list of BTCUSDT removes
        /// XUSDT. Except also drops duplicate names.
        /// </summary>
        private void CheckFutureDelistingSymbols(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, IEnumerable<string> symbols)
        {
            var exceptedSymbols = avalibleInstrumentsModels.Where(x => x.ClassCode == FUTURES).Select(x => x.Symbol).ToList();
            // An empty futures subscription list means nothing needs checking and nothing is
            // logged.
            if (!exceptedSymbols.Any())
            {
                return;
            }

            ConnectorLogger.WriteLog(new MessageModel
            {
                ActionName = "Added symbols",
                ActionTime = DateTime.UtcNow,
                ExchangeName = FUTURES,
                Message = $"Symbols ({exceptedSymbols.Count}): {string.Join(',', exceptedSymbols)}",
            });

            var except = exceptedSymbols.Except(symbols).ToList();
            if (except.Any())
            {
                RemoveSymbol(avalibleInstrumentsModels, except, FUTURES);
            }
        }

        /// <summary>
        /// This does the same check for spot symbols, comparing against the spot names returned by
        /// the exchange and removing missing ones with the SPOT class code.
        /// </summary>
        private void CheckSpotDelistingSymbols(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, IEnumerable<string> symbols)
        {
            var exceptedSymbols = avalibleInstrumentsModels.Where(x => x.ClassCode == SPOT).Select(x => x.Symbol).ToList();
            if (!exceptedSymbols.Any())
            {
                return;
            }

            ConnectorLogger.WriteLog(new MessageModel
            {
                ActionName = "Added symbols",
                ActionTime = DateTime.UtcNow,
                ExchangeName = SPOT,
                Message = $"Symbols ({exceptedSymbols.Count}): {string.Join(',', exceptedSymbols)}",
            });

            var except = exceptedSymbols.Except(symbols).ToList();
            if (except.Any())
            {
                RemoveSymbol(avalibleInstrumentsModels, except, SPOT);
            }
        }

        /// <summary>
        /// Instrument definitions are fetched for spot and then futures. The caller's list is
        /// pruned of delisted symbols before any Securities record is built. The delisting check
        /// uses every returned name whatever its status, while only instruments with status Trading
        /// are turned into Securities.
        /// </summary>
        public async Task<IEnumerable<Securities>> GetTickersAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            var result = new List<Securities>();

            // The two REST calls run one after the other, not concurrently.
            var spotTickers = await bybitRest.GetTickersAsync();
            var futuresUsdTickers = await bybitRest.GetUsdFuturesTickersAsync();

            CheckSpotDelistingSymbols(avalibleInstrumentsModels, spotTickers.Select(x => x.Name));
            CheckFutureDelistingSymbols(avalibleInstrumentsModels, futuresUsdTickers.Select(x => x.Name));

            if (spotTickers.Any())
            {
                // For spot, lot size and lot-size accuracy come from BasePrecision. Price step,
                // point cost and price accuracy all come from the tick size, and minimum and
                // maximum amount come from the lot-size filter.
                spotTickers
                    .Where(x => x.Status == SymbolStatusV5.Trading)
                    .Select(x => new Securities
                    {
                        Symbol = x.Name.ToUpper() ?? "",
                        ClassCode = SPOT,
                        IsCrypto = true,
                        BaseActive = x.QuoteAsset.ToUpper(),
                        ShortName = x.BaseAsset.ToUpper(),
                        QuotesBasis = x.BaseAsset,
                        TradingStatus = LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey),
                        Status = LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey),
                        Accuracy = StepHelper.GetDecimalCount(Convert.ToDecimal(x.PriceFilter.TickSize)),
                        LotSize = Convert.ToDouble(x.LotSizeFilter.BasePrecision),
                        MinStep = Convert.ToDouble(x.PriceFilter.TickSize),
                        PointCost = Convert.ToDouble(x?.PriceFilter.TickSize),
                        MinAmount = Convert.ToDouble(x?.LotSizeFilter.MinOrderQuantity),
                        MaxAmount = Convert.ToDouble(x?.LotSizeFilter.MaxOrderQuantity),
                        IsTrade = true,
                        LotSizeAccuracy = StepHelper.GetDecimalCount(Convert.ToDecimal(x.LotSizeFilter.BasePrecision)),
                    }).ToList().ForEach(x =>
                    {
                        result.Add(x);
                    });
            }

            if (futuresUsdTickers.Any())
            {
                // For futures, lot size and lot-size accuracy come from QuantityStep instead of
                // BasePrecision. The other fields are filled in the same way as for spot.
                futuresUsdTickers
                    .Where(x => x.Status == SymbolStatusV5.Trading)
                    .Select(item => new Securities
                    {
                        Symbol = item.Name.ToUpper() ?? "",
                        ClassCode = FUTURES,
                        IsCrypto = true,
                        BaseActive = item.QuoteAsset.ToUpper(),
                        ShortName = item.BaseAsset.ToUpper(),
                        QuotesBasis = item.BaseAsset,
                        TradingStatus = LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey),
                        Status = LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey),
                        Accuracy = StepHelper.GetDecimalCount(Convert.ToDecimal(item.PriceFilter.TickSize)),
                        LotSize = Convert.ToDouble(item.LotSizeFilter.QuantityStep),
                        MinStep = Convert.ToDouble(item.PriceFilter.TickSize),
                        PointCost = Convert.ToDouble(item.PriceFilter.TickSize),
                        IsTrade = true,
                        MinAmount = Convert.ToDouble(item.LotSizeFilter.MinOrderQuantity),
                        MaxAmount = Convert.ToDouble(item.LotSizeFilter.MaxOrderQuantity),
                        LotSizeAccuracy = StepHelper.GetDecimalCount(Convert.ToDecimal(item.LotSizeFilter.QuantityStep)),
                    }).ToList().ForEach(x =>
                    {
                        result.Add(x);
                    });
            }
            // The result contains spot entries first, followed by futures entries.
            return result;
        }

        /// <summary>
        /// An empty instrument list returns before any subscription is made. Otherwise books are
        /// subscribed at the requested depth, 25 by default, and both handlers are linked. Every
        /// Glass record sent on has Deep set to 100 whatever the requested depth.
        /// </summary>
        public async Task SubscribeToGlass(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, int levels = 25)
        {
            if (!avalibleInstrumentsModels.Any())
                return;
            await bybitSocket.SubcribeToGlasses(avalibleInstrumentsModels, levels);

            // The spot book handler either seeds the cache from the first message for a symbol or
            // merges a later update into the cached book. It then sends the whole book to the
            // connector. Because an ActionBlock handles one message at a time, merges for spot
            // books do not overlap each other.
            var bufferSpotGlass = new ActionBlock<BybitGlass>(x =>
            {
                var glass = new Glass()
                {
                    ClassCode = SPOT,
                    Symbol = x.Symbol,
                    Deep = 100
                };

                // The key combines the symbol and the spot class text, so a spot book and a
                // futures book for the same symbol are cached separately.
                string symbolClassCode = x.Symbol + " Bybit (Spot)";

                if (!_symbolsGlass.ContainsKey(symbolClassCode))
                {
                    // The first message is stored as the base book. Its asks are passed on in
                    // dictionary order, while its bids are sorted highest price first.
                    _symbolsGlass.TryAdd(symbolClassCode, x);
                    var ask = x.DictionaryUpdateAskGlass.Select(ex => new GlassQuotation() { Qty = Convert.ToDouble(ex.Value), Price = (Convert.ToDouble(ex.Key)) }).ToList();
                    var bid = x.DictionaryUpdateBidGlass.Select(id => new GlassQuotation() { Qty = Convert.ToDouble(id.Value), Price = (Convert.ToDouble(id.Key)), IsBuy = true }).ToList();

                    glass.QuotationsBuy.AddRange(bid.OrderByDescending(i => i.Price));

                    glass.QuotationsSell.AddRange(ask);
                }
                else
                {
                    // Each ask level in the update overwrites or adds the cached quantity, and a
                    // level whose quantity is zero is then removed. For example, a cached book of
                    // {100: 2, 101: 1} updated with {100: 0, 102: 3} becomes {101: 1, 102: 3}.
                    foreach (var item in x.DictionaryUpdateAskGlass)
                    {
                        if (_symbolsGlass[symbolClassCode].DictionaryUpdateAskGlass.ContainsKey(item.Key))
                        {
                            _symbolsGlass[symbolClassCode].DictionaryUpdateAskGlass[item.Key] = item.Value;
                        }
                        else
                        {
                            _symbolsGlass[symbolClassCode].DictionaryUpdateAskGlass.Add(item.Key, item.Value);
                        }

                        if (item.Value == 0.0m && _symbolsGlass[symbolClassCode].DictionaryUpdateAskGlass.ContainsKey(item.Key))
                        {
                            _symbolsGlass[symbolClassCode].DictionaryUpdateAskGlass.Remove(item.Key);
                        }
                    }

                    // Bid levels are merged by the same overwrite-or-add-then-remove-zero rule.
                    foreach (var item in x.DictionaryUpdateBidGlass)
                    {
                        if (_symbolsGlass[symbolClassCode].DictionaryUpdateBidGlass.ContainsKey(item.Key))
                        {
                            _symbolsGlass[symbolClassCode].DictionaryUpdateBidGlass[item.Key] = item.Value;
                        }
                        else
                        {
                            _symbolsGlass[symbolClassCode].DictionaryUpdateBidGlass.Add(item.Key, item.Value);
                        }
                        if (item.Value == 0.0m && _symbolsGlass[symbolClassCode].DictionaryUpdateBidGlass.ContainsKey(item.Key))
                        {
                            _symbolsGlass[symbolClassCode].DictionaryUpdateBidGlass.Remove(item.Key);
                        }
                    }

                    // The outgoing book is rebuilt from the whole merged cache, not just the
                    // update. Bids are sorted descending and asks ascending, so the best price
                    // comes first on each side.
                    var ask = _symbolsGlass[symbolClassCode].DictionaryUpdateAskGlass.Select(x => new GlassQuotation() { Qty = Convert.ToDouble(x.Value), Price = (Convert.ToDouble(x.Key)) }).ToList();
                    var bid = _symbolsGlass[symbolClassCode].DictionaryUpdateBidGlass.Select(x => new GlassQuotation() { Qty = Convert.ToDouble(x.Value), Price = (Convert.ToDouble(x.Key)), IsBuy = true }).ToList();

                    glass.QuotationsBuy.AddRange(bid.OrderByDescending(i => i.Price));

                    glass.QuotationsSell.AddRange(ask.OrderBy(i => i.Price));

                    // Bid and offer are sent only for merged updates, not for the first snapshot.
                    // Max() and Min() throw if either side of the book has become empty.
                    _abstractTerminal.QueueSecurities.Enqueue(new Securities
                    {
                        ClassCode = SPOT,
                        Symbol = x.Symbol,
                        Bid = bid.Max(i => i.Price),
                        Offer = ask.Min(i => i.Price),
                    });
                }

                (_abstractTerminal as BybitConnector).UpdateGlass(glass);
            });

            // Once linked, spot book messages flow into the handler above.
            bybitSocket.BufferSpotGlass.LinkTo(bufferSpotGlass);

            // The futures book handler follows the same seed-and-merge steps under a futures key,
            // but it sends no best bid or offer Securities update.
            var bufferUsdFuturesGlass = new ActionBlock<BybitGlass>(x =>
            {
                var glass = new Glass()
                {
                    ClassCode = FUTURES,
                    Symbol = x.Symbol,
                    Deep = 100
                };

                // The futures key uses the futures class text, keeping it apart from the spot book
                // for the same symbol.
                string symbolClassCode = x.Symbol + " Bybit (Futures)";

                if (!_symbolsGlass.ContainsKey(symbolClassCode))
                {
                    _symbolsGlass.TryAdd(symbolClassCode, x);
                    var ask = x.DictionaryUpdateAskGlass.Select(ex => new GlassQuotation() { Qty = Convert.ToDouble(ex.Value), Price = (Convert.ToDouble(ex.Key)) }).ToList();
                    var bid = x.DictionaryUpdateBidGlass.Select(id => new GlassQuotation() { Qty = Convert.ToDouble(id.Value), Price = (Convert.ToDouble(id.Key)), IsBuy = true }).ToList();

                    glass.QuotationsBuy.AddRange(bid.OrderByDescending(i => i.Price));

                    glass.QuotationsSell.AddRange(ask);
                }
                else
                {
                    // Futures asks are merged with the same rule: overwrite or add each level,
                    // then remove it if its quantity is zero.
                    foreach (var item in x.DictionaryUpdateAskGlass)
                    {
                        if (_symbolsGlass[symbolClassCode].DictionaryUpdateAskGlass.ContainsKey(item.Key))
                        {
                            _symbolsGlass[symbolClassCode].DictionaryUpdateAskGlass[item.Key] = item.Value;
                        }
                        else
                        {
                            _symbolsGlass[symbolClassCode].DictionaryUpdateAskGlass.Add(item.Key, item.Value);
                        }

                        if (item.Value == 0.0m && _symbolsGlass[symbolClassCode].DictionaryUpdateAskGlass.ContainsKey(item.Key))
                        {
                            _symbolsGlass[symbolClassCode].DictionaryUpdateAskGlass.Remove(item.Key);
                        }
                    }

                    foreach (var item in x.DictionaryUpdateBidGlass)
                    {
                        if (_symbolsGlass[symbolClassCode].DictionaryUpdateBidGlass.ContainsKey(item.Key))
                        {
                            _symbolsGlass[symbolClassCode].DictionaryUpdateBidGlass[item.Key] = item.Value;
                        }
                        else
                        {
                            _symbolsGlass[symbolClassCode].DictionaryUpdateBidGlass.Add(item.Key, item.Value);
                        }
                        if (item.Value == 0.0m && _symbolsGlass[symbolClassCode].DictionaryUpdateBidGlass.ContainsKey(item.Key))
                        {
                            _symbolsGlass[symbolClassCode].DictionaryUpdateBidGlass.Remove(item.Key);
                        }
                    }

                    // The full merged futures book is rebuilt and sorted, with bids descending and
                    // asks ascending, before it is sent on.
                    var ask = _symbolsGlass[symbolClassCode].DictionaryUpdateAskGlass.Select(x => new GlassQuotation() { Qty = Convert.ToDouble(x.Value), Price = (Convert.ToDouble(x.Key)) }).ToList();
                    var bid = _symbolsGlass[symbolClassCode].DictionaryUpdateBidGlass.Select(x => new GlassQuotation() { Qty = Convert.ToDouble(x.Value), Price = (Convert.ToDouble(x.Key)), IsBuy = true }).ToList();

                    glass.QuotationsBuy.AddRange(bid.OrderByDescending(i => i.Price));

                    glass.QuotationsSell.AddRange(ask.OrderBy(i => i.Price));
                }

                (_abstractTerminal as BybitConnector).UpdateGlass(glass);
            });

            bybitSocket.BufferUsdFuturesGlass.LinkTo(bufferUsdFuturesGlass);
        }

        /// <summary>
        /// The order is routed to the spot or linear endpoint by market type, and any other type
        /// sends nothing. positionIdx is used only for futures and defaults to one-way mode. The
        /// REST call's result is not returned to the caller.
        /// </summary>
        public async Task PlaceOrderAsync(string symbol, OrderSideV5 side, NewOrderTypeV5 type,
            decimal quantity, decimal? price = null,
            TimeInForce timeInForce = TimeInForce.GoodTillCanceled,
            string clientOrderId = null,
            PositionIdxV5 positionIdx = PositionIdxV5.OneWayMode)
        {
            if (_typeMarket == CryptoMarketType.Spot.ToString())
            {
                await bybitRest.PlaceOrderAsync(symbol, side, type, quantity, price, timeInForce: timeInForce, clientOrderId: clientOrderId);
            }
            else if (_typeMarket == CryptoMarketType.Futures.ToString())
            {
                await bybitRest.PlaceUsdFuturesOrderAsync(symbol, side, type, quantity, timeInForce, price, clientOrderId, positionIdx);
            }
        }

        /// <summary>
        /// A cancel is routed by market type in the same way, passing either the exchange order id
        /// or the client order id on to BybitRest.
        /// </summary>
        public async Task CancelOrderAsync(string symbol, string orderId, string clientOrderId = null)
        {
            if (_typeMarket == CryptoMarketType.Spot.ToString())
            {
                await bybitRest.CancelOrderAsync(symbol, orderId, clientOrderId);
            }
            else if (_typeMarket == CryptoMarketType.Futures.ToString())
            {
                await bybitRest.CancelUsdFuturesOrderAsync(symbol, orderId, clientOrderId);
            }
        }

        /// <summary>
        /// This downloads linear candles between dateStart and dateEnd in windows of `limit`
        /// intervals and reports progress through the instrument model. It returns only candles
        /// with non-zero volume that start at or before dateEnd. For example, with 1-minute
        /// candles, limit 1000 and a range from 00:00 to 20:00, the first window is 00:00 to 16:40.
        /// The second is clipped to 16:40 to 20:00, after which the start equals dateEnd and the
        /// loop ends.
        /// </summary>
        public async Task<Candles> GetHistoryFutureKlines(AvalibleInstrumentsModel avalibleInstruments, EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd, int limit = 1000)
        {
            var currentInterval = ConvertToKline(timeFrame);
            var stTime = dateStart;
            var edTime = stTime;
            var klines = new List<BybitKlineV5>();
            var realStartTime = dateStart;
            var realEndTime = dateEnd;

            var candles = new Candles();

            edTime = AddTime(edTime, currentInterval, limit);
            // The loop walks the range in windows of limit candles. It stops on cancellation, when
            // a window collapses to zero width, or when the window ending at dateEnd has been
            // requested, or when a request fails.
            for (var i = 0; i < int.MaxValue; i++)
            {
                // Cancellation is checked before each request, so a cancel takes effect between
                // windows and keeps the candles already fetched.
                if (avalibleInstruments.IsCancelLoad)
                {
                    break;
                }

                // The window end is clipped to dateEnd so the last request never asks beyond the
                // requested range.
                if (edTime > dateEnd)
                {
                    edTime = dateEnd;
                }

                var result = await bybitRest.GetFuturesKlinesAsync(avalibleInstruments.Symbol, currentInterval, stTime, edTime, limit);

                if (result.Success && result.Data.Any())
                {
                    // When the start has reached the clipped end, the window has zero width and
                    // there is nothing left to request.
                    if (stTime == edTime)
                    {
                        break;
                    }

                    // The next window starts where this one ended, and its end is pushed out by
                    // another `limit` intervals.
                    stTime = edTime;
                    edTime = AddTime(edTime, currentInterval, limit);

                    if (result.Data != null)
                    {
                        // Each window's candles are appended in StartTime order. Windows
                        // themselves are requested in time order, so the whole list stays
                        // ascending.
                        klines.AddRange(result.Data.OrderBy(x => x.StartTime));
                    }

                    // Progress is reported from the new window start, measured against the
                    // original range bounds.
                    avalibleInstruments.SetProgress(stTime, realStartTime, realEndTime);
                }
                else if (result.Success && !result.Data.Any())
                {
                    if (stTime == edTime)
                    {
                        break;
                    }

                    // пустой запрос, но нужно перепрыгнуть
                    stTime = edTime;
                    // An empty window still moves the range forward, so gaps with no trading do
                    // not stop the download.
                    edTime = AddTime(edTime, currentInterval, limit);
                    avalibleInstruments.SetProgress(stTime, realStartTime, realEndTime);
                }
                else if (!result.Success)
                {
                    // A failed request ends the download with the candles loaded so far.
                    break;
                }

                // Once the start has advanced to dateEnd, the last window ending there has already
                // been requested, so the loop ends.
                if (dateEnd == stTime)
                {
                    break;
                }
            }

            // Candles starting after dateEnd are dropped. A candle starting exactly at dateEnd is
            // kept.
            klines = klines.Where(x => x.StartTime <= dateEnd).ToList();

            foreach (var item in klines)
            {
                // Candles with zero volume are skipped, so periods with no trades produce no
                // candle.
                if (item.Volume == 0)
                {
                    continue;
                }
                candles.Candle.Add(new Candle
                {
                    Close = Convert.ToDouble(item.ClosePrice),
                    High = Convert.ToDouble(item.HighPrice),
                    Open = Convert.ToDouble(item.OpenPrice),
                    Low = Convert.ToDouble(item.LowPrice),
                    Volume = Convert.ToDouble(item.Volume),
                    TradeDateTime = item.StartTime
                });
            }
            // Progress is set to 100 whenever the method returns, including after cancellation or
            // a failed request.
            avalibleInstruments.ProgressUpdate = 100;
            return candles;
        }

        /// <summary>
        /// The spot loader follows the same windowing, clipping and stop rules as the futures
        /// loader, but it requests spot candles.
        /// </summary>
        public async Task<Candles> GetHistorySpotKlines(AvalibleInstrumentsModel avalibleInstruments, EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd, int limit = 1000)
        {
            var currentInterval = ConvertToKline(timeFrame);
            var stTime = dateStart;
            var klines = new List<BybitKlineV5>();
            var edTime = stTime;
            var realStartTime = dateStart;
            var realEndTime = dateEnd;

            var candles = new Candles();

            edTime = AddTime(edTime, currentInterval, limit);
            for (var i = 0; i < int.MaxValue; i++)
            {
                if (avalibleInstruments.IsCancelLoad)
                {
                    break;
                }

                if (edTime > dateEnd)
                {
                    edTime = dateEnd;
                }

                // Each request asks for the spot candles in the current window, with at most
                // `limit` results.
                var result = await bybitRest.GetSpotKlinesAsync(avalibleInstruments.Symbol, currentInterval, stTime, edTime, limit);

                if (result.Success && result.Data.Any())
                {
                    if (stTime == edTime)
                    {
                        break;
                    }

                    // On data, the window slides forward just as it does in the futures loop.
                    stTime = edTime;
                    edTime = AddTime(edTime, currentInterval, limit);

                    if (result.Data != null)
                    {
                        klines.AddRange(result.Data.OrderBy(x => x.StartTime));
                    }

                    avalibleInstruments.SetProgress(stTime, realStartTime, realEndTime);
                }
                else if (result.Success && !result.Data.Any())
                {
                    if (stTime == edTime)
                    {
                        break;
                    }

                    stTime = edTime;
                    edTime = AddTime(edTime, currentInterval, limit);
                    avalibleInstruments.SetProgress(stTime, realStartTime, realEndTime);
                }
                else if (!result.Success)
                {
                    // As in the futures loader, a failed request ends the download.
                    break;
                }

                if (dateEnd == stTime)
                {
                    break;
                }
            }

            // The same trimming at dateEnd and skipping of zero-volume candles apply to spot
            // results.
            klines = klines.Where(x => x.StartTime <= dateEnd).ToList();

            foreach (var item in klines)
            {
                if (item.Volume == 0)
                {
                    continue;
                }
                candles.Candle.Add(new Candle
                {
                    Close = Convert.ToDouble(item.ClosePrice),
                    High = Convert.ToDouble(item.HighPrice),
                    Open = Convert.ToDouble(item.OpenPrice),
                    Low = Convert.ToDouble(item.LowPrice),
                    Volume = Convert.ToDouble(item.Volume),
                    TradeDateTime = item.StartTime
                });
            }
            avalibleInstruments.ProgressUpdate = 100;
            return candles;
        }

        /// <summary>
        /// This returns the end of a window that spans `limit` intervals from `time`. For example,
        /// FifteenMinutes with limit 1000 adds 15000 minutes, about 10.4 days. Monthly intervals
        /// use AddMonths, so the window follows calendar months, and any interval not listed falls
        /// back to `limit` minutes.
        /// </summary>
        public DateTime AddTime(DateTime time, KlineIntervalV5 timeFrame, int limit)
        {
            if (timeFrame == KlineIntervalV5.OneMinute)
            {
                return time.AddMinutes(limit);
            }
            else if (timeFrame == KlineIntervalV5.FiveMinutes)
            {
                return time.AddMinutes(5 * limit);
            }
            else if (timeFrame == KlineIntervalV5.FifteenMinutes)
            {
                return time.AddMinutes(15 * limit);
            }
            else if (timeFrame == KlineIntervalV5.ThirtyMinutes)
            {
                return time.AddMinutes(30 * limit);
            }
            else if (timeFrame == KlineIntervalV5.OneHour)
            {
                return time.AddHours(limit);
            }
            else if (timeFrame == KlineIntervalV5.FourHours)
            {
                return time.AddHours(4 * limit);
            }
            else if (timeFrame == KlineIntervalV5.OneDay)
            {
                return time.AddDays(limit);
            }
            else if (timeFrame == KlineIntervalV5.OneWeek)
            {
                return time.AddDays(7 * limit);
            }
            else if (timeFrame == KlineIntervalV5.OneMonth)
            {
                return time.AddMonths(limit);
            }

            return time.AddMinutes(limit);
        }

        /// <summary>
        /// The loader is chosen by the instrument's class code, and the default window of 1000
        /// candles is used. A class code that is neither SPOT nor FUTURES returns an empty Candles
        /// without any request.
        /// </summary>
        public async Task<Candles> GetHistoryKlinesAsync(AvalibleInstrumentsModel avalibleInstruments,
            EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd)
        {
            if (IsMarketTypeMatches(avalibleInstruments, MarketType.Spot))
            {
                return await GetHistorySpotKlines(avalibleInstruments, timeFrame, dateStart, dateEnd);
            }
            else if (IsMarketTypeMatches(avalibleInstruments, MarketType.Futures))
            {
                return await GetHistoryFutureKlines(avalibleInstruments, timeFrame, dateStart, dateEnd);
            }

            return new Candles();
        }

        /// <summary>
        /// One REST call fetches the account's trade history for the current market type. Every
        /// returned trade is queued as a Deal without any symbol filtering, and any other market
        /// type fetches nothing.
        /// </summary>
        public async Task GetUserTradesAsync()
        {
            if (_typeMarket == CryptoMarketType.Spot.ToString())
            {
                var userTrades = await bybitRest.GetTradeHistoryAsync();

                var trades = userTrades.ToList();
                foreach (var trade in trades)
                {
                    var deal = new Deal()
                    {
                        Account = _key,
                        ClientCode = _secret,
                        ClassCode = SPOT,
                        Operation = trade.Side == OrderSideV5.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                        Price = Convert.ToDouble(trade.Price),
                        Symbol = trade.Symbol,
                        OrderId = trade.OrderId,
                        TradeId = trade.TradeId,
                        DateTrade = trade.Timestamp,
                        Quantity = decimal.ToDouble(trade.Quantity),
                        Volume = decimal.ToDouble(trade.Quantity * trade.Price),
                    };

                    _abstractTerminal.QueueDeals.Enqueue(deal);
                }
            }
            else if (_typeMarket == CryptoMarketType.Futures.ToString())
            {
                var userTrades = await bybitRest.GetUsdFuturesTradeHistoryAsync();

                var trades = userTrades.ToList();
                foreach (var trade in trades)
                {
                    var deal = new Deal()
                    {
                        Account = _key,
                        ClientCode = _secret,
                        ClassCode = FUTURES,
                        Operation = trade.Side == OrderSideV5.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                        Price = Convert.ToDouble(trade.Price),
                        Symbol = trade.Symbol,
                        OrderId = trade.OrderId,
                        TradeId = trade.TradeId,
                        DateTrade = trade.Timestamp,
                        Quantity = decimal.ToDouble(trade.Quantity),
                        Volume = decimal.ToDouble(trade.Quantity * trade.Price),
                    };

                    _abstractTerminal.QueueDeals.Enqueue(deal);
                }
            }
        }

        /// <summary>
        /// This fetches order history for the current market type and queues each order. Cancelled
        /// and PartiallyFilledCanceled map to Cancel, New and Active map to Pending, and every
        /// other status, Rejected included, maps to Performed. The time used is UpdateTime, not
        /// CreateTime.
        /// </summary>
        public async Task GetOrderHistoryAsync()
        {
            if (_typeMarket == CryptoMarketType.Spot.ToString())
            {
                var orders = await bybitRest.GetHistoryOrdersAsync();
                foreach (var item in orders)
                {
                    _abstractTerminal.QueueOrders.Enqueue(new Orders()
                    {
                        Status = item.Status == OrderStatusV5.Cancelled || item.Status == OrderStatusV5.PartiallyFilledCanceled ? EnumOrderStatus.Cancel :
                        item.Status == OrderStatusV5.New || item.Status == OrderStatusV5.Active ? EnumOrderStatus.Pending : EnumOrderStatus.Performed,
                        Account = _key,
                        ClientCode = _secret,
                        QuantityRemaining = Convert.ToDouble(item.Quantity - item.QuantityFilled),
                        Price = Convert.ToDouble(item.Price),
                        UserId = item.ClientOrderId ?? string.Empty,
                        OrderId = item.OrderId.ToString(),
                        Time = item.UpdateTime,
                        Symbol = item.Symbol.ToUpper(),
                        ClassCode = SPOT,
                        Quantity = decimal.ToDouble(item.Quantity),
                        Operation = item.Side == OrderSideV5.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                    });
                }
            }
            else if (_typeMarket == CryptoMarketType.Futures.ToString())
            {
                // The futures history uses the same status mapping but its own REST call, and each
                // record is labelled FUTURES.
                var orders = await bybitRest.GetFutureHistoryOrdersAsync();
                foreach (var item in orders)
                {
                    _abstractTerminal.QueueOrders.Enqueue(new Orders()
                    {
                        Status = item.Status == OrderStatusV5.Cancelled || item.Status == OrderStatusV5.PartiallyFilledCanceled ? EnumOrderStatus.Cancel :
                        item.Status == OrderStatusV5.New || item.Status == OrderStatusV5.Active ? EnumOrderStatus.Pending : EnumOrderStatus.Performed,
                        Account = _key,
                        ClientCode = _secret,
                        QuantityRemaining = Convert.ToDouble(item.Quantity - item.QuantityFilled),
                        Price = Convert.ToDouble(item.Price),
                        UserId = item.ClientOrderId ?? string.Empty,
                        OrderId = item.OrderId.ToString(),
                        Time = item.UpdateTime,
                        Symbol = item.Symbol.ToUpper(),
                        ClassCode = FUTURES,
                        Quantity = decimal.ToDouble(item.Quantity),
                        Operation = item.Side == OrderSideV5.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                    });
                }
            }
        }

        /// <summary>
        /// This queues currently open orders as Pending. Spot makes one call for all open orders
        /// and keeps only symbols that appear among the spot instruments. Futures makes one call
        /// per futures instrument, one after another, and also logs each order.
        /// </summary>
        public async Task GetOpenOrdersAsync(List<AvalibleInstrumentsModel> symbols)
        {
            if (_typeMarket == CryptoMarketType.Spot.ToString())
            {
                var spotSymbols = symbols.Where(x => x.ClassCode == SPOT).ToList();

                var balances = await bybitRest.GetOrdersAsync();
                // Spot open orders for symbols outside the instrument list are dropped here and
                // never reach the terminal.
                var intersection = balances.Where(x => spotSymbols.Any(s => s.Symbol == x.Symbol)).ToList();
                foreach (var item in intersection)
                {
                    _abstractTerminal.QueueOrders.Enqueue(new Orders()
                    {
                        Status = EnumOrderStatus.Pending,
                        Account = _key,
                        ClientCode = _secret,
                        QuantityRemaining = Convert.ToDouble(item.Quantity - item.QuantityFilled),
                        Price = Convert.ToDouble(item.Price),
                        UserId = item.ClientOrderId ?? string.Empty,
                        OrderId = item.OrderId.ToString(),
                        Time = item.UpdateTime,
                        Symbol = item.Symbol.ToUpper(),
                        ClassCode = SPOT,
                        Quantity = decimal.ToDouble(item.Quantity),
                        Operation = item.Side == OrderSideV5.Sell ? EnumOperation.Sell : EnumOperation.Buy
                    });
                }
            }
            else if (_typeMarket == CryptoMarketType.Futures.ToString())
            {
                var futuresSymbols = symbols.Where(x => x.ClassCode == FUTURES).ToList();
                // Each futures symbol is queried in turn. Orders for symbols not in the list are
                // never requested.
                foreach (var item in futuresSymbols)
                {
                    (await bybitRest.GetOpenOrdersRealTimeAsync(item.Symbol)).Select(x => new Orders()
                    {
                        Status = EnumOrderStatus.Pending,
                        Account = _key,
                        ClientCode = _secret,
                        QuantityRemaining = Convert.ToDouble(x.Quantity - x.QuantityFilled),
                        Price = Convert.ToDouble(x.Price),
                        OrderId = x.OrderId.ToString(),
                        UserId = x.ClientOrderId ?? string.Empty,
                        Time = x.CreateTime,
                        Symbol = x.Symbol,
                        ClassCode = FUTURES,
                        Quantity = Convert.ToDouble(x.Quantity),
                        Operation = x.Side == OrderSideV5.Sell ? EnumOperation.Sell : EnumOperation.Buy
                    }).ToList().ForEach(x =>
                    {
                        _abstractTerminal.QueueOrders.Enqueue(x);
                        ConnectorLogger.WriteLog(new MessageModel()
                        {
                            ActionName = "GetUserData (Open orders)",
                            ActionTime = x.Time,
                            ExchangeName = FUTURES,
                            Message = $"Status: {x.Status}, Balance: {x.QuantityRemaining}, Quantity: {x.Quantity}, Operation: {x.Operation}"
                        });
                    });
                }
            }
        }

        /// <summary>
        /// Подписка на публичный обработчик событий
        /// </summary>
        private void SubscribeToEvent()
        {
            // The socket's public event handler is hooked only after all public subscriptions have
            // completed.
            bybitSocket.SubscribeToPublicEvent();
        }

        /// <summary>
        /// Открытие канала и отправка подписок
        /// </summary>
        /// <param name="avalibleInstrumentsModel"></param>
        /// <param name="isOrderBookConnect"></param>
        /// <returns></returns>
        public async Task PublicSubscriptions(List<AvalibleInstrumentsModel> avalibleInstrumentsModel, bool? isOrderBookConnect)
        {
            // The instrument and tick subscriptions start at once and run concurrently. The
            // order-book subscription is added only when the flag is explicitly true, so null
            // counts as false.
            var tasks = new List<Task>()
            {
                SubcribeToInstrumentsAsync(avalibleInstrumentsModel),
                SubscribeToTicksUpdateAsync(avalibleInstrumentsModel),
            };

            if (isOrderBookConnect.HasValue && isOrderBookConnect.Value)
            {
                tasks.Add(SubscribeToGlass(avalibleInstrumentsModel));
            }

            // If any subscription throws, WhenAll rethrows and SubscribeToEvent is not reached.
            await Task.WhenAll(tasks.ToArray());

            SubscribeToEvent();
        }

        /// <summary>
        /// Открытие канла для приватных подписок
        /// </summary>
        /// <returns></returns>
        public async Task PrivateSubscriptions()
        {
            // Private subscriptions consist only of the account update streams opened above.
            await SubscribeToAccountUpdateAsync();
        }

        /// <summary>
        /// Получение сделок и ордеров
        /// </summary>
        /// <param name="avalibleInstrumentsModels"></param>
        /// <param name="isGetDealOrder"></param>
        public async Task GetUserData(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, bool isGetDealOrder)
        {
            // Positions and balances are always loaded, concurrently with each other. Open orders,
            // order history and user trades are added to the same concurrent batch only when
            // isGetDealOrder is true.
            var tasks = new List<Task>()
            {
                GetPositionsAsync(avalibleInstrumentsModels),
                GetBalancesAsync(),
            };

            if (isGetDealOrder)
            {
                tasks.AddRange(new List<Task>()
                {
                    GetOpenOrdersAsync(avalibleInstrumentsModels),
                    GetOrderHistoryAsync(),
                    GetUserTradesAsync(),
                });
            }

            await Task.WhenAll(tasks.ToArray());
        }

        public void UnSubscribePublicChannel(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            // The calling thread blocks until all six unsubscribe calls finish. If any of them
            // fails, the failures surface together as an AggregateException.
            Task.WaitAll(new List<Task>
            {
                bybitSocket.UnsubscribeSpotTickerUpdatesAsync(avalibleInstrumentsModels),
                bybitSocket.UnsubscribeFutureTickerUpdatesAsync(avalibleInstrumentsModels),
                bybitSocket.UnsubscribeSpotInstrumentUpdatesAsync(avalibleInstrumentsModels),
                bybitSocket.UnsubscribeFutureInstrumentUpdatesAsync(avalibleInstrumentsModels),
                bybitSocket.UnsubscribeSpotOrderBookUpdatesAsync(avalibleInstrumentsModels),
                bybitSocket.UnsubscribeFutureOrderBookUpdatesAsync(avalibleInstrumentsModels),
            }.ToArray());
        }

        /// <summary>
        /// An instrument matches only when its ClassCode equals the constant for the requested
        /// market type. Any other MarketType value returns false.
        /// </summary>
        public static bool IsMarketTypeMatches(AvalibleInstrumentsModel model, MarketType marketType)
        {
            if (marketType == MarketType.Spot)
            {
                if (model.ClassCode == SPOT)
                    return true;
            }
            else if (marketType == MarketType.Futures)
            {
                if (model.ClassCode == FUTURES)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Any class code other than FUTURES, including UNIFIED or an unknown value, is reported as
        /// Spot.
        /// </summary>
        public static MarketType CheckMarketType(AvalibleInstrumentsModel model)
        {
            if (model.ClassCode == SPOT)
            {
                return MarketType.Spot;
            }
            else if (model.ClassCode == FUTURES)
            {
                return MarketType.Futures;
            }
            return MarketType.Spot;
        }


        /// <summary>
        /// This maps download timeframes to Bybit kline intervals one to one. An unlisted timeframe
        /// returns the enum's default value, which AddTime and the REST call then receive as the
        /// interval.
        /// </summary>
        private KlineIntervalV5 ConvertToKline(EnumTimeFrameDownLoad timeFrame)
        {
            if (timeFrame == EnumTimeFrameDownLoad.Minutes1)
            {
                return KlineIntervalV5.OneMinute;
            }
            else if (timeFrame == EnumTimeFrameDownLoad.Minutes5)
            {
                return KlineIntervalV5.FiveMinutes;
            }
            else if (timeFrame == EnumTimeFrameDownLoad.Minutes15)
            {
                return KlineIntervalV5.FifteenMinutes;
            }
            else if (timeFrame == EnumTimeFrameDownLoad.Minutes30)
            {
                return KlineIntervalV5.ThirtyMinutes;
            }
            else if (timeFrame == EnumTimeFrameDownLoad.Hour1)
            {
                return KlineIntervalV5.OneHour;
            }
            else if (timeFrame == EnumTimeFrameDownLoad.Hour4)
            {
                return KlineIntervalV5.FourHours;
            }
            else if (timeFrame == EnumTimeFrameDownLoad.Day)
            {
                return KlineIntervalV5.OneDay;
            }
            else if (timeFrame == EnumTimeFrameDownLoad.Week)
            {
                return KlineIntervalV5.OneWeek;
            }
            else if (timeFrame == EnumTimeFrameDownLoad.Month)
            {
                return KlineIntervalV5.OneMonth;
            }

            return default;
        }
    }
}
