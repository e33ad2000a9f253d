/*
 * Connects Binance, reached through the Binance.Net REST client and the BinanceSocket stream
 * buffers, to the terminal's queues of instruments, ticks, books, orders, deals, balances and
 * positions. The keyless constructor links the market-data buffers to ActionBlocks. These either
 * update one cached Securities row per class code and symbol or build a Glass for the connector.
 * The keyed constructor links the user-data buffers to blocks that feed orders, deals, money
 * limits and positions. REST snapshots of the account pass through the same AddOrder, AddDeal,
 * AddMoneyLimit and AddPosition helpers as stream updates, so both reach the terminal in one form.
 * The subscription and account-loading methods block their caller until every request they started
 * has finished, and a failed request is reported through the message queue instead of stopping the
 * others.
 */
using Adapter;
using BelbeNor;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using Binance.Net.Clients;
using Binance.Net.Enums;
using Binance.Net.Objects;
using Binance.Net.Objects.Models;
using Binance.Net.Objects.Models.Futures.Socket;
using Binance.Net.Objects.Models.Spot.Socket;
using Connector.CryptoExchanges.Binance.SnapShotOrderBook.Models;
using CryptoCon.Binance.Enums;
using CryptoCon.Binance.Models;
using CryptoExchange.Net.Authentication;
using PRIVALIN.Resources;
using System.Collections.Concurrent;
using System.Threading.Tasks.Dataflow;

namespace Connector.CryptoExchanges.Binance;

/// <summary>
/// One Binance connection: the public one (no keys: instruments, candles, market data for all
/// markets) or one account in one market. REST requests go through its own client; the socket's
/// buffers (and the order-book pipeline's output) are read by ActionBlocks that hand the
/// terminal its tables.
/// </summary>
public class BinanceWrapper
{
    /// <summary>
    /// Each constructor creates it, with or without the keys. Its buffers are linked in the
    /// constructors, and the methods below drive its subscriptions.
    /// </summary>
    public BinanceSocket _binanceSocket;

    /// <summary>
    /// Next time the listen key is to be kept alive; the connector moves it on.
    /// </summary>
    public DateTime LastDateUpdateOrders;

    /// <summary>
    /// Only the keyed constructor gives this client credentials, so the public connection can reach
    /// only the endpoints that need no signature.
    /// </summary>
    private readonly BinanceClient _binanceClient;
    private readonly QueueMessage _queueMessage;
    private readonly AbstractTerminal _abstractTerminal;
    /// <summary>
    /// In the public connection _key and _secret stay null and _typeMarket stays Spot, the enum
    /// default. The account methods, and the Account and ClientCode fields they fill, depend on the
    /// keyed constructor having set them.
    /// </summary>
    private readonly string _key;
    private readonly string _secret;
    private readonly TypeMarket _typeMarket;

    /// <summary>
    /// Instruments by class code and symbol: stream updates change the row loaded with the
    /// instruments, so a ticker does not wipe the lot size or the best prices.
    /// </summary>
    private readonly ConcurrentDictionary<string, Securities> _securities = new();

    /// <summary>
    /// Set once the order-book pipeline's output has been linked to BufferGlassSnapShot. A second
    /// subscribe call then does not link it again, which would deliver each book twice.
    /// </summary>
    private bool _isLinkedSnapShot;

    /// <summary>
    /// Public connection. Each buffer gets its own ActionBlock, so tickers, best prices, trades and
    /// books are processed independently of each other, and each block handles its own items in
    /// arrival order.
    /// </summary>
    public BinanceWrapper(QueueMessage queueMessage, AbstractTerminal abstractTerminal)
    {
        _queueMessage = queueMessage;
        _abstractTerminal = abstractTerminal;
        _binanceClient = new BinanceClient();
        _binanceSocket = new BinanceSocket(queueMessage, abstractTerminal);

        _binanceSocket.BufferTickers.LinkTo(new ActionBlock<BinanceTick>(x =>
        {
            // GetSecurity returns the row already filled by GetTickersAsync, or a bare new row
            // holding only symbol, class code and the crypto flag. Only price fields are set here,
            // so the lot size and the best prices written elsewhere survive.
            var sec = GetSecurity(x.Symbol, x.TypeMarket);
            sec.LastPrice = Convert.ToDouble(x.LastPrice);
            // The stream's last price also serves as the close price of the current period.
            sec.ClosePrice = Convert.ToDouble(x.LastPrice);
            sec.OpenPrice = Convert.ToDouble(x.OpenPrice);
            sec.MaxPrice = Convert.ToDouble(x.HighPrice);
            sec.MinPrice = Convert.ToDouble(x.LowPrice);
            sec.TimeLastChange = x.CloseTime;
            // The cached object itself is enqueued, not a copy, so every update sends the same row
            // with its latest values.
            _abstractTerminal.QueueSecurities.Enqueue(sec);
        }));

        _binanceSocket.BufferBookTickers.LinkTo(new ActionBlock<MyBinanceStreamBookPrice>(x =>
        {
            var sec = GetSecurity(x.Symbol, x.TypeMarket);
            // Only the two best prices change; the rest of the row stays as the ticker block and
            // the instrument load left it.
            sec.Bid = Convert.ToDouble(x.BestBidPrice);
            sec.Offer = Convert.ToDouble(x.BestAskPrice);
            _abstractTerminal.QueueSecurities.Enqueue(sec);
        }));

        // The instrument table has no place for the funding rate: the stream is drained.
        _binanceSocket.BufferFunding.LinkTo(DataflowBlock.NullTarget<BinanceFuturesUsdtStreamMarkPrice>());

        _binanceSocket.BufferTrades.LinkTo(new ActionBlock<Trades>(x =>
        {
            // Volume is multiplied in decimal before conversion, e.g. 0.5 at 60000 gives 30000.
            // IsBuy is the negation of the socket's IsSell flag, and the exchange trade id becomes
            // TradeNum.
            _abstractTerminal.QueueTicks.Enqueue(new Tick
            {
                Symbol = x.Symbol,
                ClassCode = GetClassCode(x.TypeMarket),
                Price = Convert.ToDouble(x.Price),
                Qty = Convert.ToDouble(x.Quantity),
                Volume = Convert.ToDouble(x.Quantity * x.Price),
                IsBuy = !x.IsSell,
                TradeNum = x.Id,
                TradeDateTime = x.TradeTime
            });
        }));

        // The partial-book levels are passed on in the order the stream gives them. Unlike the
        // diff-stream books below, they are neither reversed nor cut.
        _binanceSocket.BufferGlass.LinkTo(new ActionBlock<OrderBook>(x =>
            UpdateGlass(x.Symbol, x.TypeMarket,
                        x.Bids.Select(b => (b.Price, b.Quantity)),
                        x.Asks.Select(a => (a.Price, a.Quantity)))));

        // The diff-stream books come from BinanceOrderBook (sorted ascending): bids are turned
        // best first, and at most the 100 levels the terminal's book shows are passed on.
        _binanceSocket.BufferGlassSnapShot.LinkTo(new ActionBlock<OrderBookSnapShot>(x =>
            UpdateGlass(x.Symbol, x.TypeMarket,
                        x.Bids.Reverse().Take(100).Select(b => (b.Key, b.Value)),
                        x.Asks.Take(100).Select(a => (a.Key, a.Value)))));
    }

    /// <summary>
    /// Account connection for one market. The REST client carries the keys so trading and account
    /// requests are signed, and the socket is built for that market's user-data stream.
    /// </summary>
    public BinanceWrapper(string key, string secretKey, TypeMarket typeMarket, QueueMessage queueMessage, AbstractTerminal abstractTerminal)
    {
        _key = key;
        _secret = secretKey;
        _typeMarket = typeMarket;
        _queueMessage = queueMessage;
        _abstractTerminal = abstractTerminal;
        _binanceClient = new BinanceClient(new BinanceClientOptions { ApiCredentials = new ApiCredentials(key, secretKey) });
        _binanceSocket = new BinanceSocket(key, secretKey, typeMarket, queueMessage, abstractTerminal);

        // Spot and margin accounts share the spot user-data buffers.
        _binanceSocket.BufferUpdateOrdersSpot.LinkTo(new ActionBlock<BinanceStreamOrderUpdate>(x =>
        {
            // Every spot execution report becomes an order row. Only reports whose execution type
            // is Trade also carry a fill, which is sent as a deal with the last filled price and
            // quantity rather than the order totals.
            AddOrder(x.Id, x.ClientOrderId, x.Symbol, x.Side, x.Status, x.Price, x.Quantity, x.QuantityFilled, x.CreateTime, x.UpdateTime);
            if (x.ExecutionType == ExecutionType.Trade)
                AddDeal(x.TradeId, x.Id, x.Symbol, x.Side, x.LastPriceFilled, x.LastQuantityFilled, x.BuyerIsMaker, x.UpdateTime);
        }));

        // Each balance in the update, zero ones included, becomes a money limit marked as not a
        // snapshot, so its opening balance is not set.
        _binanceSocket.BufferBalanceUpdateSpot.LinkTo(new ActionBlock<BinanceStreamPositionsUpdate>(x =>
        {
            foreach (var balance in x.Balances)
                AddMoneyLimit(balance.Asset, balance.Total, balance.Available, false);
        }));

        // A single block serves both USD-M and coin-margined order updates, so the updates of the
        // two markets are handled in one sequence.
        var futuresOrders = new ActionBlock<BinanceFuturesStreamOrderUpdate>(x =>
        {
            var o = x.UpdateData;
            // The futures update carries no creation time here, so its update time fills both the
            // creation and the accept time.
            AddOrder(o.OrderId, o.ClientOrderId, o.Symbol, o.Side, o.Status, o.Price, o.Quantity, o.AccumulatedQuantityOfFilledTrades, o.UpdateTime, o.UpdateTime);
            if (o.ExecutionType == ExecutionType.Trade)
                AddDeal(o.TradeId, o.OrderId, o.Symbol, o.Side, o.PriceLastFilledTrade, o.QuantityOfLastFilledTrade, o.BuyerIsMaker, o.UpdateTime);
        });

        // The wallet balance is used as the total and the cross wallet balance as the available
        // amount. Every position in the update is sent as it comes, zero quantity included, so a
        // closed position reaches the terminal as zero.
        var futuresAccount = new ActionBlock<BinanceFuturesStreamAccountUpdate>(x =>
        {
            foreach (var balance in x.UpdateData.Balances)
                AddMoneyLimit(balance.Asset, balance.WalletBalance, balance.CrossWalletBalance, false);

            foreach (var position in x.UpdateData.Positions)
                AddPosition(position.Symbol, position.Quantity);
        });

        // All four futures buffers are linked whatever the account's market, so one constructor
        // serves USD-M and coin-margined accounts alike.
        _binanceSocket.BufferUpdateOrdersUsdFutures.LinkTo(futuresOrders);
        _binanceSocket.BufferUpdateOrdersCoinM.LinkTo(futuresOrders);
        _binanceSocket.BufferBalanceUpdateUsdFutures.LinkTo(futuresAccount);
        _binanceSocket.BufferBalanceUpdateCoinM.LinkTo(futuresAccount);
    }

    /// <summary>
    /// Class code shown by the terminal and used as the prefix of the cache key, e.g.
    /// TypeMarket.CoinM gives "Binance (CoinM)". GetTypeMarket reverses it by comparing the code
    /// against each enum value.
    /// </summary>
    public static string GetClassCode(TypeMarket typeMarket) => $"Binance ({typeMarket})";

    /// <summary>
    /// Spot and margin trade on the spot API; USD-M futures and coin-margined futures each have
    /// their own.
    /// </summary>
    private BinanceRestApi GetApi(TypeMarket typeMarket) =>
        typeMarket == TypeMarket.Futures ? _binanceClient.UsdFuturesApi
        : typeMarket == TypeMarket.CoinM ? _binanceClient.CoinFuturesApi
        : _binanceClient.SpotApi;

    /// <summary>
    /// A class code that matches no market yields default(TypeMarket), which is Spot, so candle
    /// requests for such a code go to the spot API.
    /// </summary>
    private static TypeMarket GetTypeMarket(string classCode) =>
        Enum.GetValues<TypeMarket>().FirstOrDefault(x => GetClassCode(x) == classCode);

    /// <summary>
    /// The key is the class code followed by the symbol, e.g. "Binance (Spot)BTCUSDT", so the same
    /// symbol in spot and margin gets two rows. Under concurrent calls GetOrAdd may run the factory
    /// twice, but it keeps only one row.
    /// </summary>
    private Securities GetSecurity(string symbol, TypeMarket typeMarket) =>
        _securities.GetOrAdd(GetClassCode(typeMarket) + symbol, _ => new Securities { Symbol = symbol, ClassCode = GetClassCode(typeMarket), IsCrypto = true });

    /// <summary>
    /// Number of decimals of a step, e.g. 0.0010 gives 3.
    /// </summary>
    private static int GetAccuracy(decimal step) => (decimal.GetBits(step / 1.000000000000000000000000000000000m)[3] >> 16) & 0xFF;

    #region Instruments

    /// <summary>
    /// Loads the symbols of the four markets (margin trades the spot symbols). Instruments the
    /// exchange no longer lists are removed from the caller's list; a market whose request failed
    /// is reported and leaves the list as it is.
    /// </summary>
    public async Task<IEnumerable<Securities>> GetTickersAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        // Collects the rows touched in this call; the same objects also stay in _securities for
        // the stream blocks.
        List<Securities> securities = new();

        // Markets are queried one after another. Margin asks the spot API again but gets its own
        // class code, so every spot symbol is returned twice, once per class code.
        foreach (var typeMarket in new[] { TypeMarket.Spot, TypeMarket.Margin, TypeMarket.Futures, TypeMarket.CoinM })
        {
            // A failed request skips only this market; the loop goes on with the next one.
            var exchangeInfo = await GetApi(typeMarket).ExchangeData.GetExchangeInfoAsync();
            if (!exchangeInfo.Success)
            {
                _queueMessage.PostMessage($"{GetClassCode(typeMarket)}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveSymbolsKey)}, {exchangeInfo.Error?.Message}");
                continue;
            }

            var classCode = GetClassCode(typeMarket);
            var symbols = exchangeInfo.Data.Symbols.Select(x => x.Name).ToList();
            // ToList fixes the removals before Remove runs, because removing from the list while a
            // query over it is being enumerated would throw. Only entries with this market's class
            // code are checked, e.g. a saved "Binance (Futures)" symbol absent from the futures
            // info is removed and reported.
            foreach (var removed in avalibleInstrumentsModels.Where(x => x.ClassCode == classCode && !symbols.Contains(x.Symbol)).ToList())
            {
                avalibleInstrumentsModels.Remove(removed);
                _queueMessage.PostMessage($"{classCode}: {LanguageModel.GetString(LanguageBaseKeys.DelistingSymbolKey)} [{removed.Symbol}]");
            }

            foreach (var symbol in exchangeInfo.Data.Symbols)
            {
                // Rows are reused from the cache, so a reload overwrites these fields on the same
                // objects that the stream blocks keep updating.
                var sec = GetSecurity(symbol.Name, typeMarket);
                sec.ShortName = symbol.Name;
                sec.BaseActive = symbol.QuoteAsset.ToUpper();
                sec.QuotesBasis = symbol.BaseAsset.ToUpper();
                // Accuracy is the number of decimals of the tick size with trailing zeros dropped,
                // e.g. a tick of 0.01000000 gives 2. The same tick also serves as the minimum step
                // and the point cost.
                sec.Accuracy = GetAccuracy(symbol.PriceFilter.TickSize);
                sec.MinStep = Convert.ToDouble(symbol.PriceFilter.TickSize);
                sec.PointCost = Convert.ToDouble(symbol.PriceFilter.TickSize);
                // The lot size and its decimals come from the lot step; the minimum and maximum
                // amounts come from the quantity limits of the same filter.
                sec.LotSize = Convert.ToDouble(symbol.LotSizeFilter.StepSize);
                sec.LotSizeAccuracy = GetAccuracy(symbol.LotSizeFilter.StepSize);
                sec.MinAmount = Convert.ToDouble(symbol.LotSizeFilter.MinQuantity);
                sec.MaxAmount = Convert.ToDouble(symbol.LotSizeFilter.MaxQuantity);
                // Every listed symbol is marked open and tradable; no per-symbol status from the
                // exchange is read here.
                sec.TradingStatus = LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey);
                sec.Status = LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey);
                sec.IsTrade = true;
                securities.Add(sec);
            }
        }

        // If every market's request failed, the list is empty.
        return securities;
    }

    #endregion

    #region Public streams

    /// <summary>
    /// Blocks until tickers, best prices, trades and (if asked for) the order book are
    /// subscribed: the diff stream with its REST snapshots through the BinanceOrderBook pipeline,
    /// or else the partial book of 20 levels. The connection events are hooked afterwards.
    /// </summary>
    public void SubscribeToPublicChannels(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, bool isSnapShotOrderBook, bool? isOrderBookConnect,
                                          SnapShotOrderBook.BinanceOrderBook snapShotOrderBook)
    {
        // The three subscriptions start together and run concurrently. The book subscription is
        // added below only when it is asked for.
        var tasks = new List<Task>
        {
            _binanceSocket.SubscribeToTickerUpdatesAsync(avalibleInstrumentsModels),
            _binanceSocket.SubscribeToBookTickerUpdatesAsync(avalibleInstrumentsModels),
            _binanceSocket.SubscribeToTradesAsync(avalibleInstrumentsModels)
        };

        // Both null and false mean no order book at all.
        if (isOrderBookConnect == true)
        {
            if (isSnapShotOrderBook)
            {
                // Only the first pipeline passed in is linked; later calls with another
                // BinanceOrderBook keep that first link.
                if (!_isLinkedSnapShot)
                {
                    snapShotOrderBook.OrderBookToEtsBuffer.LinkTo(_binanceSocket.BufferGlassSnapShot);
                    _isLinkedSnapShot = true;
                }

                // The diff-stream books reach BufferGlassSnapShot through the pipeline, by way of
                // the link made above.
                tasks.Add(_binanceSocket.SubcribeToSnapShotOrderBookAsync(avalibleInstrumentsModels, snapShotOrderBook));
            }
            else
            {
                // Partial book of 20 levels per side, delivered through BufferGlass.
                tasks.Add(_binanceSocket.SubcribeToOrderBookAsync(avalibleInstrumentsModels, 20));
            }
        }

        // Blocks the calling thread until every subscription task ends. A faulted task surfaces
        // here as an AggregateException, and the events below are then not hooked.
        Task.WaitAll(tasks.ToArray());

        // Hooked only once the subscriptions exist.
        _binanceSocket.SubscribeToPublicEvent();
    }

    public void UnSubscribePublicChannel(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        // Blocks until the ticker, trade and book unsubscriptions have all ended; an exception
        // from any of them comes as an AggregateException.
        Task.WaitAll(new[]
        {
            _binanceSocket.UnSubcribeToTickerAsync(avalibleInstrumentsModels),
            _binanceSocket.UnSubcribeToTradesTickerAsync(avalibleInstrumentsModels),
            _binanceSocket.UnSubcribeToOrderBookAsync(avalibleInstrumentsModels)
        });
    }

    public async Task UnsubscribeAll()
    {
        // Closes every subscription of this wrapper's socket, public or private.
        await _binanceSocket.UnSubcribeAllAsync();
    }

    /// <summary>
    /// Called on the worker thread by the public connector: it posts one message per book.
    /// </summary>
    private void UpdateGlass(string symbol, TypeMarket typeMarket, IEnumerable<(decimal Price, decimal Quantity)> bids,
                             IEnumerable<(decimal Price, decimal Quantity)> asks)
    {
        // Each call builds a complete new book rather than a set of changes. The cast below
        // requires the terminal passed to the constructor to be a BinanceConnector; any other type
        // throws InvalidCastException.
        var glass = new Glass { Symbol = symbol, ClassCode = GetClassCode(typeMarket) };
        // Bid levels are marked IsBuy; ask levels keep the default value of the flag.
        glass.QuotationsBuy.AddRange(bids.Select(x => new GlassQuotation { Price = Convert.ToDouble(x.Price), Qty = Convert.ToDouble(x.Quantity), IsBuy = true }));
        glass.QuotationsSell.AddRange(asks.Select(x => new GlassQuotation { Price = Convert.ToDouble(x.Price), Qty = Convert.ToDouble(x.Quantity) }));

        ((BinanceConnector)_abstractTerminal).UpdateGlass(glass);
    }

    #endregion

    #region Account

    /// <summary>
    /// Opens the account's user-data stream (cross margin for a margin account) and blocks until
    /// it is subscribed.
    /// </summary>
    public void SubscribePrivate()
    {
        // Waits synchronously on the async subscription. GetAwaiter().GetResult() rethrows the
        // original exception rather than an AggregateException.
        _binanceSocket.SubscribeToUserAccountUpdatesAsync(false).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Releases the listen key and closes the account's socket subscriptions.
    /// </summary>
    public async Task CloseStreamAsync()
    {
        // The listen key is closed before the subscriptions are dropped.
        await _binanceSocket.CloseStream();
        await _binanceSocket.UnSubcribeAllAsync();
    }

    public async Task<bool> KeepAliveStreamAsync()
    {
        // On failure a message is posted and the false is also returned to the caller.
        var result = await _binanceSocket.KeepAlive();
        if (!result)
        {
            _queueMessage.PostMessage($"{GetClassCode(_typeMarket)}: {LanguageModel.GetString(LanguageBinanceKeys.ErrorKeepAliveUserStreamKey)}");
        }

        return result;
    }

    /// <summary>
    /// Blocks until the account snapshot is loaded: balances and (futures) positions; with
    /// isGetDealOrder also the open orders, and the last 300 orders and own trades of each
    /// instrument of the account's market.
    /// </summary>
    public void GetUserData(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, bool isGetDealOrder)
    {
        // Balances are always loaded; every request below runs concurrently with this one.
        var tasks = new List<Task> { GetBalancesAsync() };

        // Positions are requested only for the two futures markets.
        if (_typeMarket == TypeMarket.Futures || _typeMarket == TypeMarket.CoinM)
        {
            tasks.Add(GetPositionsAsync());
        }

        if (isGetDealOrder)
        {
            tasks.Add(GetOpenOrdersAsync());
            // Only instruments with this account's class code are taken, each symbol once, e.g.
            // three "Binance (Futures)" entries covering two symbols give two order-history and
            // two trade requests.
            var symbols = avalibleInstrumentsModels.Where(x => x.ClassCode == GetClassCode(_typeMarket)).Select(x => x.Symbol).Distinct().ToList();
            // One order request and one trade request per symbol. With five symbols on a futures
            // account that makes 1 + 1 + 1 + 5 + 5 = 13 requests in flight together.
            tasks.AddRange(symbols.Select(GetHistoryOrdersAsync));
            tasks.AddRange(symbols.Select(GetUserTradesAsync));
        }

        // Each request enqueues its rows as soon as it ends. When this wait returns, the whole
        // snapshot has therefore been handed over, except for the parts whose requests failed.
        Task.WaitAll(tasks.ToArray());
    }

    private async Task GetBalancesAsync()
    {
        // Account info from the API of this account's market.
        var result = await GetApi(_typeMarket).Account.GetAccountInfoAsync();
        if (!result.Success)
        {
            _queueMessage.PostMessage($"{GetClassCode(_typeMarket)}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}, {result.Error?.Message}");
            return;
        }

        // Assets with a zero total are skipped. The true flag marks a snapshot, so the opening
        // balance is set as well.
        foreach (var balance in result.Data.Balances.Where(x => x.Total != 0))
            AddMoneyLimit(balance.Asset, balance.Total, balance.Available, true);
    }

    private async Task GetPositionsAsync()
    {
        var result = await GetApi(_typeMarket).Account.GetPositionInformationAsync();
        if (!result.Success)
        {
            _queueMessage.PostMessage($"{GetClassCode(_typeMarket)}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceivePositionsKey)}, {result.Error?.Message}");
            return;
        }

        // Flat positions are skipped, so the snapshot sends only open ones. Stream updates, in
        // contrast, also send zero quantities.
        foreach (var position in result.Data.Where(x => x.Quantity != 0))
            AddPosition(position.Symbol, position.Quantity);
    }

    private async Task GetOpenOrdersAsync()
    {
        // Requested without a symbol, so the open orders of every symbol in the market come back.
        var result = await GetApi(_typeMarket).Trading.GetOpenOrdersAsync();
        if (!result.Success)
        {
            _queueMessage.PostMessage($"{GetClassCode(_typeMarket)}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)}, {result.Error?.Message}");
            return;
        }

        foreach (var x in result.Data)
            AddOrder(x.Id, x.ClientOrderId, x.Symbol, x.Side, x.Status, x.Price, x.Quantity, x.QuantityFilled, x.CreateTime, x.UpdateTime);
    }

    private async Task GetHistoryOrdersAsync(string symbol)
    {
        var result = await GetApi(_typeMarket).Trading.GetOrdersAsync(symbol, 300);
        if (!result.Success)
        {
            // A failure is reported with the symbol and ends only this symbol's request; the other
            // symbols carry on.
            _queueMessage.PostMessage($"{GetClassCode(_typeMarket)}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)} {symbol}, {result.Error?.Message}");
            return;
        }

        foreach (var x in result.Data)
            AddOrder(x.Id, x.ClientOrderId, x.Symbol, x.Side, x.Status, x.Price, x.Quantity, x.QuantityFilled, x.CreateTime, x.UpdateTime);
    }

    private async Task GetUserTradesAsync(string symbol)
    {
        // Each trade's side comes from whether the account was the buyer, and its maker flag from
        // IsMaker.
        var result = await GetApi(_typeMarket).Trading.GetUserTradesAsync(symbol, 300);
        if (!result.Success)
        {
            _queueMessage.PostMessage($"{GetClassCode(_typeMarket)}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)} {symbol}, {result.Error?.Message}");
            return;
        }

        foreach (var x in result.Data)
            AddDeal(x.Id, x.OrderId, x.Symbol, x.IsBuyer ? OrderSide.Buy : OrderSide.Sell, x.Price, x.Quantity, x.IsMaker, x.Timestamp);
    }

    /// <summary>
    /// New and partly filled orders are active; the client order id is kept as UserId.
    /// </summary>
    public static EnumOrderStatus GetOrderStatus(OrderStatus status) => status switch
    {
        OrderStatus.Filled => EnumOrderStatus.Performed,
        OrderStatus.Canceled => EnumOrderStatus.Cancel,
        OrderStatus.Rejected => EnumOrderStatus.Rejected,
        _ => EnumOrderStatus.Active
    };

    /// <summary>
    /// Builds one terminal order row. Account and ClientCode carry the two values given to the
    /// keyed constructor. The remaining quantity is the total minus the filled amount, e.g. 10
    /// ordered with 4 filled gives 6.
    /// </summary>
    private void AddOrder(long orderId, string clientOrderId, string symbol, OrderSide side, OrderStatus status, decimal price, decimal quantity,
                          decimal quantityFilled, DateTime createTime, DateTime updateTime)
    {
        // The cancel time is set only for a cancelled status and otherwise stays
        // default(DateTime). A null client id becomes an empty UserId.
        _abstractTerminal.QueueOrders.Enqueue(new Orders
        {
            Status = GetOrderStatus(status),
            Account = _key,
            ClientCode = _secret,
            Symbol = symbol,
            ClassCode = GetClassCode(_typeMarket),
            OrderId = orderId.ToString(),
            UserId = clientOrderId ?? string.Empty,
            Price = Convert.ToDouble(price),
            Quantity = Convert.ToDouble(quantity),
            QuantityRemaining = Convert.ToDouble(quantity - quantityFilled),
            Operation = side == OrderSide.Sell ? EnumOperation.Sell : EnumOperation.Buy,
            Time = createTime,
            Accepttime = updateTime,
            CancelOrderTime = status == OrderStatus.Canceled ? updateTime : default
        });
    }

    /// <summary>
    /// Volume is multiplied in decimal first, e.g. price 2.5 and quantity 4 give 10. Only
    /// OrderSide.Sell becomes a sell; any other side is a buy.
    /// </summary>
    private void AddDeal(long tradeId, long orderId, string symbol, OrderSide side, decimal price, decimal quantity, bool isMaker, DateTime time)
    {
        _abstractTerminal.QueueDeals.Enqueue(new Deal
        {
            Account = _key,
            ClientCode = _secret,
            Symbol = symbol,
            ClassCode = GetClassCode(_typeMarket),
            OrderId = orderId.ToString(),
            TradeId = tradeId.ToString(),
            Operation = side == OrderSide.Sell ? EnumOperation.Sell : EnumOperation.Buy,
            Price = Convert.ToDouble(price),
            Quantity = Convert.ToDouble(quantity),
            Volume = Convert.ToDouble(price * quantity),
            DateTrade = time,
            IsMaker = isMaker
        });
    }

    /// <summary>
    /// The REST snapshot also sets the opening balance; stream updates change the current one.
    /// </summary>
    private void AddMoneyLimit(string asset, decimal total, decimal available, bool isSnapshot)
    {
        // The asset is upper-cased and tagged with this account's class code as its exchange.
        var moneyLimit = new MoneyLimit
        {
            Account = _key,
            ClientCode = _secret,
            Currency = asset.ToUpper(),
            Balance = Convert.ToDouble(total),
            FreeMoney = Convert.ToDouble(available),
            Exchange = GetClassCode(_typeMarket)
        };

        // Only the snapshot sets EnterBalance, e.g. a snapshot total of 1500 sets both fields to
        // 1500. Stream updates leave EnterBalance at its default.
        if (isSnapshot)
            moneyLimit.EnterBalance = moneyLimit.Balance;

        // Handed straight to the terminal rather than to one of its queues.
        _abstractTerminal.AddMoneyLimit(moneyLimit);
    }

    /// <summary>
    /// Positions are signed: a short is below zero.
    /// </summary>
    private void AddPosition(string symbol, decimal quantity)
    {
        // The quantity keeps its sign, and the exchange symbol fills both Symbol and NameSymbol.
        _abstractTerminal.AddPosition(new PositionSymbol
        {
            Account = _key,
            ClientCode = _secret,
            Symbol = symbol,
            NameSymbol = symbol,
            ClassCode = GetClassCode(_typeMarket),
            Balance = Convert.ToDouble(quantity)
        });
    }

    #endregion

    #region Orders

    /// <summary>
    /// A limit order carries its time in force and price; a market order neither, and a post-only
    /// (LimitMaker) order takes no time in force. A refusal is posted with the client id, so the
    /// terminal can mark the transaction failed.
    /// </summary>
    public async Task PlaceOrderAsync(string symbol, OrderSide orderSide, OrderType orderType, decimal quantity, string clientOrderId,
                                      TimeInForce? timeInForce = null, decimal? price = null)
    {
        // For a LimitMaker order the time in force is dropped even when the caller gives one; the
        // price is passed exactly as the caller gave it.
        var result = await GetApi(_typeMarket).Trading.PlaceOrderAsync(symbol, orderSide, orderType, quantity, price,
                                                                       orderType == OrderType.LimitMaker ? null : timeInForce, clientOrderId);
        // A success adds no row here. Order rows come from the user-data stream or from the REST
        // snapshot.
        if (!result.Success)
        {
            var message = $"{GetClassCode(_typeMarket)}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)}, {result.Error?.Message}";
            _queueMessage.PostMessage(message);
            // The second message carries the client order id as its Id.
            _queueMessage.PostErrorOrderMessage(new() { Message = message, Id = clientOrderId });
        }
    }

    public async Task CancelOrderAsync(string symbol, long orderId)
    {
        // A success adds nothing here either; the cancelled status arrives as an order update on
        // the user-data stream.
        var result = await GetApi(_typeMarket).Trading.CancelOrderAsync(symbol, orderId);
        if (!result.Success)
        {
            _queueMessage.PostMessage($"{GetClassCode(_typeMarket)}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} {orderId}, {result.Error?.Message}");
        }
    }

    #endregion

    #region Candles

    /// <summary>
    /// Binance has no three-hour candles: they are built from hourly ones.
    /// </summary>
    public static KlineInterval GetKlineInterval(EnumTimeFrameDownLoad timeFrame) => timeFrame switch
    {
        EnumTimeFrameDownLoad.Seconds1 => KlineInterval.OneSecond,
        EnumTimeFrameDownLoad.Minutes5 => KlineInterval.FiveMinutes,
        EnumTimeFrameDownLoad.Minutes15 => KlineInterval.FifteenMinutes,
        EnumTimeFrameDownLoad.Minutes30 => KlineInterval.ThirtyMinutes,
        EnumTimeFrameDownLoad.Hour1 => KlineInterval.OneHour,
        EnumTimeFrameDownLoad.Hour2 => KlineInterval.TwoHour,
        EnumTimeFrameDownLoad.Hour3 => KlineInterval.OneHour,
        _ => KlineInterval.OneMinute
    };

    /// <summary>
    /// Pages through the range 1000 candles a request, from the candle after the last one
    /// received, until the range is covered, nothing more comes or the load is cancelled.
    /// </summary>
    public async Task<Candles> GetHistoryKlinesAsync(AvalibleInstrumentsModel avalibleInstrument, EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd)
    {
        // Collects every page in request order, which keeps the candles ascending by open time.
        var candles = new Candles { Symbol = avalibleInstrument.Symbol, ClassCode = avalibleInstrument.ClassCode };
        var interval = GetKlineInterval(timeFrame);
        // The market is taken from the instrument's class code, not from _typeMarket, so even the
        // public wrapper loads candles of any market.
        var api = GetApi(GetTypeMarket(avalibleInstrument.ClassCode));
        // The cursor that each page moves forward.
        var from = dateStart;

        // Cancellation is checked only between pages; a request already in flight is allowed to
        // finish.
        while (from < dateEnd && !avalibleInstrument.IsCancelLoad)
        {
            // At most 1000 candles per request, from the cursor up to the end of the range.
            var result = await api.ExchangeData.GetKlinesAsync(avalibleInstrument.Symbol, interval, from, dateEnd, 1000);
            if (!result.Success)
            {
                _queueMessage.PostMessage($"{avalibleInstrument.ClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveCandlesKey)} {avalibleInstrument.Symbol}, {result.Error?.Message}");
                // A failure stops paging. The candles loaded so far are still aggregated and
                // returned, with the progress set to 100.
                break;
            }

            var klines = result.Data.ToList();
            // An empty page ends the loop, e.g. when nothing was traded between the cursor and the
            // end.
            if (!klines.Any())
                break;

            candles.Candle.AddRange(klines.Select(x => new CandleModel
            {
                TradeDateTime = x.OpenTime,
                Open = Convert.ToDouble(x.OpenPrice),
                High = Convert.ToDouble(x.HighPrice),
                Low = Convert.ToDouble(x.LowPrice),
                Close = Convert.ToDouble(x.ClosePrice),
                Volume = Convert.ToDouble(x.Volume)
            }));

            // The enum value is read as a number of seconds. An hourly candle (3600) opening at
            // 10:00 therefore moves the cursor to 11:00, so no candle is fetched twice. Three-hour
            // frames page through hourly candles the same way.
            from = klines.Last().OpenTime.AddSeconds((int)interval);
            // Progress follows the cursor's position between the start and the end of the range.
            avalibleInstrument.SetProgress(from, dateStart, dateEnd);
        }

        // Hourly candles are merged into three-hour ones here.
        if (timeFrame == EnumTimeFrameDownLoad.Hour3)
        {
            long length = TimeSpan.FromHours(3).Ticks;
            // The key floors the ticks to a multiple of three hours counted from DateTime's zero
            // point, which falls on midnight, so buckets start at 00:00, 03:00 and so on, e.g.
            // 04:00 and 05:00 both go to 03:00. First and Last give the open and close because the
            // candles are ascending.
            candles.Candle = candles.Candle.GroupBy(x => new DateTime(x.TradeDateTime.Ticks - x.TradeDateTime.Ticks % length, x.TradeDateTime.Kind))
                                           .Select(g => new CandleModel
                                           {
                                               TradeDateTime = g.Key,
                                               Open = g.First().Open,
                                               High = g.Max(x => x.High),
                                               Low = g.Min(x => x.Low),
                                               Close = g.Last().Close,
                                               Volume = g.Sum(x => x.Volume)
                                           }).ToList();
        }

        // Set to 100 whether the range was completed, a request failed or the load was cancelled.
        avalibleInstrument.ProgressUpdate = 100;
        return candles;
    }

    #endregion
}
