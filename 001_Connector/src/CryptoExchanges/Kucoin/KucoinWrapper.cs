/*
 * Connects one Kucoin account, spot or futures, to the terminal by turning exchange REST results
 * and socket messages into terminal records. GetTickersAsync loads spot and futures instruments,
 * removes instruments the exchange no longer lists, and fills the static FutureAccuracyLot.Futures
 * map with each contract's lot factor. Most futures REST paths read that map to turn contract
 * counts into base quantity, so GetTickersAsync must run before them. The subscribe methods first
 * subscribe through kucoinSocket and then link TPL Dataflow ActionBlocks to the socket's buffers;
 * each block builds Orders, Deal, Tick, Securities, Glass, MoneyLimit or PositionSymbol objects
 * and hands them to _abstractTerminal. Order book state lives in _orderBooks, and the funding
 * subscription is guarded by IsSubscribeToFunding; UnsubscribeAll resets both.
 */
using PRIVALIN.Resources;
using CryptoCon.Kucoin.Enums;
using Kucoin.Net.Objects.Models.Spot.Socket;
using System.Threading.Tasks.Dataflow;
using Adapter;
using BelbeNor;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using Kucoin.Net.Enums;
using Connector.Logger;
using Connector.Logger.Models;
using Kucoin.Net.Objects.Models.Spot;
using Kucoin.Net.Objects.Models.Futures;
using BelbeNor.Models.TimeFrameTransformModel;
using Connector.CryptoExchanges.Bybit.Models;
using Kucoin.Net.Objects.Models.Futures.Socket;
using BelbeNor.Models;
using Connector.CryptoExchanges.Kucoin.Models;
using CryptoCon.Bybit.Enums;

namespace Connector.CryptoExchanges.Kucoin;
/// <summary>
/// One instance serves one market type, held in _typeMarket, which decides which private handlers
/// and user-data requests are used; the public trade handlers and instrument loading cover spot and
/// futures together.
/// </summary>
public class KucoinWrapper
{
    private Dictionary<string, int> _futuresLotAccuracy = new Dictionary<string, int>();

    /// <summary>
    /// These two strings are written into every ClassCode this class produces and compared against
    /// ClassCode everywhere else. The user-data methods filter on the substrings "(Spot)" and
    /// "(Futures)", so renaming either constant also changes which instruments those filters match.
    /// </summary>
    public const string SPOT = "Kucoin (Spot)";
    public const string FUTURES = "Kucoin (Futures)";

    /// <summary>
    /// Built by the constructor and given this wrapper as well. Its buffer blocks are the sources
    /// that the ActionBlocks created in this class link to.
    /// </summary>
    public KucoinSocket kucoinSocket;
    public KucoinRestApi kucoinRestApi;

    string _key;
    string _secret;

    /// <summary>
    /// Chosen once in the first constructor. The second constructor never assigns it, so with that
    /// constructor it keeps the enum's default value.
    /// </summary>
    TypeMarket _typeMarket;

    /// <summary>
    /// Keyed by instrument ShortName. SubscribeToGlass adds REST snapshots, socket updates
    /// overwrite entries through HandleOrderBookUpdate, and UnsubscribeAll clears the dictionary.
    /// </summary>
    Dictionary<string, KucoinOrderBook> _orderBooks;

    public AbstractTerminal _abstractTerminal;
    public QueueMessage _queueMessage;

    /// <summary>
    /// Set by SubcribeToInstrumentsAsync after it subscribes to funding announcements, so only the
    /// first futures call subscribes. Only UnsubscribeAll sets it back to false.
    /// </summary>
    public bool IsSubscribeToFunding;

    /// <summary>
    /// The credentials and the test-server flag go to both the REST client and the socket. _key and
    /// _secret are also copied onto every order, deal, balance and position record as Account and
    /// ClientCode.
    /// </summary>
    public KucoinWrapper(TypeMarket typeMarket, QueueMessage queueMessage, AbstractTerminal abstractTerminal, bool isTestServer, string key, string secretKey, string apiPassPhrase)
    {
        _abstractTerminal = abstractTerminal;
        _queueMessage = queueMessage;

        // The REST client is created before the socket, and the socket receives this wrapper, so
        // both exist before any subscribe or request method can run.
        kucoinRestApi = new KucoinRestApi(typeMarket, queueMessage, isTestServer, key, secretKey, apiPassPhrase);
        kucoinSocket = new KucoinSocket(typeMarket, queueMessage, abstractTerminal, this, isTestServer, key, secretKey, apiPassPhrase);

        _key = key;
        _secret = secretKey;
        _typeMarket = typeMarket;

        _orderBooks = new Dictionary<string, KucoinOrderBook>();
    }

    /// <summary>
    /// Builds a wrapper without credentials or market type. _key and _secret stay null, and the
    /// REST client gets only the message queue.
    /// </summary>
    public KucoinWrapper(QueueMessage queueMessage, AbstractTerminal abstractTerminal, bool isTestServer)
    {
        _abstractTerminal = abstractTerminal;
        _queueMessage = queueMessage;
        _orderBooks = new Dictionary<string, KucoinOrderBook>();

        kucoinRestApi = new KucoinRestApi(queueMessage);
        kucoinSocket = new KucoinSocket(abstractTerminal, queueMessage, this, isTestServer);
    }

    /// <summary>
    /// For each name in exceptedSymbols, removes the first entry whose ShortName and ClassCode both
    /// match. It posts a user message and a log entry for each removal, and skips names that have
    /// no entry.
    /// </summary>
    private void RemoveSymbol(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, IEnumerable<string> exceptedSymbols, string classCode)
    {
        foreach (var item in exceptedSymbols)
        {
            // Matching on ClassCode as well as ShortName keeps a spot pass from removing a futures
            // entry that has the same ShortName.
            int index = avalibleInstrumentsModels.FindIndex(x => x.ShortName == item && x.ClassCode == classCode);

            if (index != -1)
            {
                avalibleInstrumentsModels.RemoveAt(index);
                // The user message is built from the class code, a localized text and the symbol
                // in brackets.
                _queueMessage.PostMessage(classCode + ": " + LanguageModel.GetString(LanguageBaseKeys.DelistingSymbolKey) + " [" + item + "]");

                ConnectorLogger.WriteLog(new MessageModel()
                {
                    ActionName = "Delete symbol",
                    ActionTime = DateTime.UtcNow,
                    ExchangeName = classCode,
                    Message = ($"Symbol: {item}")
                });
            }
        }
    }

    /// <summary>
    /// Compares the futures instruments already in the caller's list with the symbols the exchange
    /// returned now. Any stored name that is missing from the exchange list is removed from the
    /// caller's list.
    /// </summary>
    private void CheckFutureDelistingSymbols(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, IEnumerable<string> symbols)
    {
        var oldList = avalibleInstrumentsModels.Where(x => x.ClassCode == FUTURES).Select(x => x.ShortName).ToList();

        // An empty stored list means no futures are loaded yet, so nothing is logged and nothing
        // counts as delisted.
        if (!oldList.Any())
            return;

        ConnectorLogger.WriteLog(new MessageModel()
        {
            ActionName = "Added symbols",
            ActionTime = DateTime.UtcNow,
            ExchangeName = FUTURES,
            Message = ($"Symbols ({oldList.Count}): {string.Join(',', oldList)}")
        });

        // Except yields names present before but absent now. For example, stored {A, B, C} against
        // returned {A, C, D} gives {B}. Newly returned names such as D are not added here.
        var removedSymbols = oldList.Except(symbols).ToList();

        if (removedSymbols.Any())
            RemoveSymbol(avalibleInstrumentsModels, removedSymbols, FUTURES);
    }

    /// <summary>
    /// Same check as CheckFutureDelistingSymbols, applied to entries whose ClassCode is SPOT.
    /// </summary>
    private void CheckSpotDelistingSymbols(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, IEnumerable<string> symbols)
    {
        var oldList = avalibleInstrumentsModels.Where(x => x.ClassCode == SPOT).Select(x => x.ShortName).ToList();

        if (!oldList.Any())
            return;

        ConnectorLogger.WriteLog(new MessageModel()
        {
            ActionName = "Added symbols",
            ActionTime = DateTime.UtcNow,
            ExchangeName = SPOT,
            Message = ($"Symbols ({oldList.Count}): {string.Join(',', oldList)}")
        });

        var removedSymbols = oldList.Except(symbols).ToList();

        if (removedSymbols.Any())
            RemoveSymbol(avalibleInstrumentsModels, removedSymbols, SPOT);
    }

    /// <summary>
    /// Fetches spot and futures tickers, prunes delisted entries from the caller's list in place,
    /// and returns one Securities object per usable ticker. Spot tickers come first, then futures
    /// tickers.
    /// </summary>
    public async Task<IEnumerable<Securities>> GetTickersAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        List<Securities> securities = new();

        // Both REST requests start before either is awaited, so they run concurrently. The later
        // .Result reads are on tasks that have already completed.
        var spotTickersTask = kucoinRestApi.GetSpotTickersAsync();
        var futuresTickersTask = kucoinRestApi.GetFuturesTickersAsync();

        var spotTickers = await spotTickersTask;
        var futuresTickers = await futuresTickersTask;

        // Pruning happens before the Securities lists are built and changes the list the caller
        // passed in, not the returned collection.
        CheckSpotDelistingSymbols(avalibleInstrumentsModels, spotTickers.Select(x => x.Symbol));
        CheckFutureDelistingSymbols(avalibleInstrumentsModels, futuresTickers.Select(x => x.Symbol));

        // Accuracy counts the characters after the decimal separator of PriceIncrement's text, and
        // either ',' or '.' is accepted. For example, "0.0001" leaves ".0001", which is 5
        // characters minus 1, giving 4. An increment of "1" has no separator and gives -1, which
        // is clamped to 0. LotSizeAccuracy applies the same count to BaseIncrement. Entries with
        // an empty Symbol or BaseActive are dropped.
        securities.AddRange(spotTickersTask.Result.Select(x => new Securities
        {
            Symbol = FormatSpotSymbol(x.Symbol),
            ClassCode = SPOT,
            IsCrypto = true,
            BaseActive = x.QuoteAsset.ToUpper(),
            ShortName = x.Symbol,
            QuotesBasis = x.BaseAsset,
            Accuracy = x.PriceIncrement.ToString().SkipWhile(c => c != ',' && c != '.').Count() - 1 > 0 ? x.PriceIncrement.ToString().SkipWhile(c => c != ',' && c != '.').Count() - 1 : 0,
            LotSize = Convert.ToDouble(x.BaseIncrement),
            TradingStatus = LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey),
            Status = LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey),
            MinStep = Convert.ToDouble(x.PriceIncrement),
            PointCost = Convert.ToDouble(x.PriceIncrement),
            MinAmount = Convert.ToDouble(x?.BaseMinQuantity),
            MaxAmount = Convert.ToDouble(x?.BaseMaxQuantity),
            LotSizeAccuracy = x.BaseIncrement.ToString().SkipWhile(c => c != ',' && c != '.').Count() - 1 > 0 ? x.BaseIncrement.ToString().SkipWhile(c => c != ',' && c != '.').Count() - 1 : 0,
            IsTrade = true
        }).Where(ticker => !String.IsNullOrEmpty(ticker.Symbol) && !string.IsNullOrEmpty(ticker.BaseActive)).ToList());

        // A futures lot is LotSize * Multiplier, expressed in base units. For example, LotSize 1
        // and Multiplier 0.001 give a LotSize of 0.001 and a LotSizeAccuracy of 3. Socket handlers
        // later rely on LotSize to turn contract counts into base quantity.
        securities.AddRange(futuresTickersTask.Result.Select(x =>
        {
            // Unlike LotSize, MinAmount takes the exchange LotSize without the multiplier.
            // Accuracy is counted from TickSize in the same way as on the spot side, but
            // LotSizeAccuracy is counted from the double product rather than from decimal text.
            var security = new Securities
            {
                Symbol = FormatSpotSymbol(x.Symbol),
                ClassCode = FUTURES,
                IsCrypto = true,
                BaseActive = x.QuoteAsset.ToUpper(),
                ShortName = x.Symbol,
                QuotesBasis = x.BaseAsset,
                Accuracy = x.TickSize.ToString().SkipWhile(c => c != ',' && c != '.').Count() - 1 > 0 ? x.TickSize.ToString().SkipWhile(c => c != ',' && c != '.').Count() - 1 : 0,
                TradingStatus = LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey),
                Status = LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey),
                LotSize = Convert.ToDouble(x.LotSize * x.Multiplier),
                MinStep = Convert.ToDouble(x.TickSize),
                PointCost = Convert.ToDouble(x.TickSize),
                MinAmount = Convert.ToDouble(x?.LotSize),
                MaxAmount = Convert.ToDouble(x?.MaxOrderQuantity),
                LotSizeAccuracy = Convert.ToDouble(x.LotSize * x.Multiplier)
                                    .ToString().SkipWhile(c => c != ',' && c != '.')
                                   .Count() - 1 > 0 ? Convert.ToDouble(x.LotSize * x.Multiplier)
                                                     .ToString().SkipWhile(c => c != ',' &&
                                                     c != '.').Count() - 1 : 0,
                IsTrade = true
            };

            return security;
        })
        .Where(ticker => !string.IsNullOrEmpty(ticker.Symbol) && !string.IsNullOrEmpty(ticker.BaseActive))
        .ToList());

        // The first lot factor stored for a symbol stays. A later call does not replace it even if
        // the multiplier returned by the exchange has changed.
        futuresTickersTask.Result.ForEach(x =>
        {
            if (!FutureAccuracyLot.Futures.ContainsKey(x.Symbol))
                FutureAccuracyLot.Futures.Add(x.Symbol, x.LotSize * x.Multiplier);
        });

        return securities;
    }

    /// <summary>
    /// Asks the socket to start its public event handling. SubscribeToPublicChannels calls this
    /// only after all of its ActionBlocks are linked.
    /// </summary>
    public void SubscribeToEvent()
    {
        kucoinSocket.SubscribeToPublicEvent();
    }

    /// <summary>
    /// Starts the trade, instrument and optional order book subscriptions concurrently and blocks
    /// the calling thread until all of them finish. Only then does it start public event handling.
    /// </summary>
    public void SubscribeToPublicChannels(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, bool? isOrderBookConnect, TypeMarket type)
    {
        var tasks = new List<Task>
        {
            SubscribeToTradesAsync(avalibleInstrumentsModels),
            SubcribeToInstrumentsAsync(avalibleInstrumentsModels, type),
        };

        // A null isOrderBookConnect is treated as false, so the order book is subscribed only on
        // an explicit true, always with 20 levels.
        if (isOrderBookConnect is not null && isOrderBookConnect.Value)
            tasks.Add(SubscribeToGlass(avalibleInstrumentsModels, 20));

        // Task.WaitAll throws an AggregateException if any subscription fails. In that case
        // SubscribeToEvent is not reached.
        Task.WaitAll(tasks.ToArray());

        SubscribeToEvent();
    }

    /// <summary>
    /// Blocks until the account subscription and its handler linking finish, then starts the
    /// socket's private event handling, so handlers are in place first.
    /// </summary>
    public void SubscribePrivate(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
    {
        var tasks = new List<Task>
        {
           SubscribeToAccountUpdateAsync(avalibleInstrumentsModel)
        };
        Task.WaitAll(tasks.ToArray());
        SubscribeToPrivateEvents();
    }

    /// <summary>
    /// Only futures entries are handled; spot entries in the list are ignored. The user-order
    /// unsubscription is awaited before the position unsubscription, and an empty futures list
    /// returns without any call.
    /// </summary>
    public async Task UnsubscribeFromPrivate(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
    {
        List<string> futuresSymbols = avalibleInstrumentsModel.Where(x => x.ClassCode == FUTURES).Select(x => x.ShortName).ToList();

        if (!futuresSymbols.Any())
            return;

        await kucoinSocket.UnSubcribeFromFutureUserOrderAsync(futuresSymbols);
        await kucoinSocket.UnSubscribeToFuturesPositionUpdatesAsync(futuresSymbols);
    }
    /// <summary>
    /// Passes the ShortNames of futures entries to the socket's new-symbol subscription. A list
    /// with no futures entries makes no call.
    /// </summary>
    public async Task SubscribeToFuturesNewSymbolPrivate(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
    {
        List<string> futuresSymbols = avalibleInstrumentsModel.Where(x => x.ClassCode == FUTURES).Select(x => x.ShortName).ToList();

        if (!futuresSymbols.Any())
            return;

        await kucoinSocket.SubscribeToFuturesNewSymbol(futuresSymbols);
    }
    /// <summary>
    /// Positions and balances are always requested. When isGetDealOrder is true, open orders,
    /// trades and order history are requested as well. Every request runs concurrently and the
    /// caller's thread blocks until all have finished.
    /// </summary>
    public void GetUserData(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, bool isGetDealOrder)
    {
        var tasks = new List<Task>
        {
            GetOpenPositions(),
            GetBalancesAsync(avalibleInstrumentsModels),
        };

        // Open orders and trades use a limit of 300 per symbol. History uses its own default.
        if (isGetDealOrder)
        {
            tasks.AddRange(new List<Task>()
            {
                GetOpenOrdersAsync(avalibleInstrumentsModels, 300),
                GetAllUserTrades(avalibleInstrumentsModels, 300),
                GetAllHistoryOrdersAsync(avalibleInstrumentsModels)
            });
        }

        Task.WaitAll(tasks.ToArray());
    }

    public void SubscribeToPrivateEvents()
    {
        kucoinSocket.SubscribeToPrivateEvents();
    }

    /// <summary>
    /// Awaits the socket subscription first, then creates the handlers for the wrapper's market
    /// type and links them to the socket buffers. With any other _typeMarket value, nothing is
    /// linked.
    /// </summary>
    public async Task SubscribeToAccountUpdateAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
    {
        await kucoinSocket.SubscribeToAccountUpdateAsync(avalibleInstrumentsModel);
        if (_typeMarket == TypeMarket.Spot)
        {
            // Each spot fill becomes a Deal. Volume is MatchQuantity times MatchPrice, so 0.5 at
            // 20000 gives 10000. A missing TradeId becomes an empty string and a missing OrderTime
            // becomes DateTime.MinValue.
            var bufferSpotTrades = new ActionBlock<KucoinStreamOrderMatchUpdate>(x =>
            {
                Deal deal = new Deal
                {
                    Account = _key,
                    ClientCode = _secret,
                    ClassCode = SPOT,
                    Operation = x.Side.Equals(OrderSide.Sell) ? EnumOperation.Sell : EnumOperation.Buy,
                    Price = Convert.ToDouble(x.MatchPrice),
                    Symbol = FormatSpotSymbol(x.Symbol),
                    OrderId = x.OrderId.ToString(),
                    TradeId = x.TradeId != null ? x.TradeId.ToString() : string.Empty,
                    DateTrade = x.OrderTime ?? DateTime.MinValue,
                    Quantity = Convert.ToDouble(x?.MatchQuantity),
                    Volume = Convert.ToDouble(x?.MatchQuantity * x?.MatchPrice),
                    IsMaker = x?.Liquidity == LiquidityType.Maker ? true : false,
                };

                // The deal goes onto the terminal queue before the log entry is written. The log
                // entry uses the event's own Timestamp.
                _abstractTerminal.QueueDeals.Enqueue(deal);

                ConnectorLogger.WriteLog(new MessageModel()
                {
                    ActionName = "Socket (User trade)",
                    ActionTime = x.Timestamp,
                    ExchangeName = SPOT,
                    Message = ($"Symbol: {x.Symbol}, " +
                    $"Order: {x.OrderId}," +
                    $"NumberTrade: {x.TradeId ?? String.Empty}, " +
                    $"Volume: {x.MatchQuantity * x.MatchPrice}, Quantity: {x.MatchQuantity}, Operation: {x.Side}")
                });
            });


            // Converts spot order events into terminal Orders. Each event goes through at most one
            // branch, and some events produce no order at all.
            var bufferUpdateOrders = new ActionBlock<KucoinStreamOrderBaseUpdate>(x =>
            {
                Orders order = null;
                // Spot order events are checked in a fixed order: New, then Update, then Filled
                // when done, then Canceled when done. Each branch returns, and any other
                // combination is ignored without output.
                if (x.Status == ExtendedOrderStatus.New)
                {
                    // A New order is reported as Active with its whole quantity remaining, and
                    // QuantityFilled is not read. Because the New check runs first, an event with
                    // status New takes this branch whatever its UpdateType is.
                    order = new Orders
                    {
                        Status = EnumOrderStatus.Active,
                        Account = _key,
                        ClientCode = _secret,
                        QuantityRemaining = Convert.ToDouble(x.Quantity),
                        OrderId = x.OrderId.ToString(),
                        Symbol = FormatSpotSymbol(x.Symbol),
                        Price = Convert.ToDouble(x.Price),
                        UserId = x.ClientOrderid == null ? String.Empty : x.ClientOrderid,
                        ClassCode = SPOT,
                        Quantity = Convert.ToDouble(x.Quantity),
                        Operation = x.Side.Equals(OrderSide.Sell) ? EnumOperation.Sell : EnumOperation.Buy,
                        Time = x.OrderTime ?? DateTime.MinValue
                    };

                    _abstractTerminal.QueueOrders.Enqueue(order);
                    ConnectorLogger.WriteLog(new MessageModel()
                    {
                        ActionName = "Socket (User order)",
                        ActionTime = x.Timestamp,
                        ExchangeName = SPOT,
                        Message = ($"Symbol: {x.Symbol}, " +
                        $"Status: {EnumOrderStatus.Active}, " +
                        $"Number: {x.OrderId}," +
                        $"Id: {x.ClientOrderid ?? String.Empty}, " +
                        $"Balance: {x.Quantity}, Quantity: {x.Quantity}, Operation: {x.Side}")
                    });
                    return;
                }

                // Update events leave Status at its default value, while the log line still
                // reports Active. The remaining quantity is Quantity minus QuantityFilled.
                if (x.UpdateType == MatchUpdateType.Update)
                {
                    order = new Orders
                    {
                        Account = _key,
                        ClientCode = _secret,
                        QuantityRemaining = Convert.ToDouble(x.Quantity - x.QuantityFilled),
                        OrderId = x.OrderId.ToString(),
                        Symbol = FormatSpotSymbol(x.Symbol),
                        Price = Convert.ToDouble(x.Price),
                        UserId = x.ClientOrderid == null ? String.Empty : x.ClientOrderid,
                        ClassCode = SPOT,
                        Quantity = Convert.ToDouble(x.Quantity),
                        Operation = x.Side.Equals(OrderSide.Sell) ? EnumOperation.Sell : EnumOperation.Buy,
                        Time = x.OrderTime ?? DateTime.MinValue
                    };

                    _abstractTerminal.QueueOrders.Enqueue(order);
                    ConnectorLogger.WriteLog(new MessageModel()
                    {
                        ActionName = "Socket (User order)",
                        ActionTime = x.Timestamp,
                        ExchangeName = SPOT,
                        Message = ($"Symbol: {x.Symbol}, " +
                        $"Status: {EnumOrderStatus.Active}, " +
                        $"Number: {x.OrderId}," +
                        $"Id: {x.ClientOrderid ?? String.Empty}, " +
                        $"Balance: {x.Quantity - x.QuantityFilled}, Quantity: {x.Quantity}, Operation: {x.Side}")
                    });

                    return;
                }

                // Performed only when everything has filled: Quantity 2 with QuantityFilled 2
                // gives Performed and remaining 0, while QuantityFilled 1.5 gives Active with 0.5
                // remaining.
                if (x.Status == ExtendedOrderStatus.Done && x.UpdateType == MatchUpdateType.Filled)
                {
                    order = new Orders
                    {
                        Status = x.QuantityFilled == x.Quantity ? EnumOrderStatus.Performed : EnumOrderStatus.Active,
                        Account = _key,
                        ClientCode = _secret,
                        QuantityRemaining = Convert.ToDouble(x.Quantity - x.QuantityFilled),
                        OrderId = x.OrderId.ToString(),
                        Symbol = FormatSpotSymbol(x.Symbol),
                        Price = Convert.ToDouble(x.Price),
                        UserId = x.ClientOrderid == null ? String.Empty : x.ClientOrderid,
                        ClassCode = SPOT,
                        Quantity = Convert.ToDouble(x.Quantity),
                        Operation = x.Side.Equals(OrderSide.Sell) ? EnumOperation.Sell : EnumOperation.Buy,
                        Time = x.OrderTime ?? DateTime.MinValue
                    };

                    _abstractTerminal.QueueOrders.Enqueue(order);
                    ConnectorLogger.WriteLog(new MessageModel()
                    {
                        ActionName = "Socket (User order)",
                        ActionTime = x.Timestamp,
                        ExchangeName = SPOT,
                        Message = ($"Symbol: {x.Symbol}, " +
                        $"Status: {(x.QuantityFilled == x.Quantity ? EnumOrderStatus.Performed : EnumOrderStatus.Active)}, " +
                        $"Number: {x.OrderId}," +
                        $"Id: {x.ClientOrderid ?? String.Empty}, " +
                        $"Balance: {x.Quantity - x.QuantityFilled}, Quantity: {x.Quantity}, Operation: {x.Side}")
                    });

                    return;
                }

                // A cancel keeps the unfilled remainder, so an order of 3 with 1 filled is
                // reported as Cancel with 2 remaining.
                if (x.Status == ExtendedOrderStatus.Done && x.UpdateType == MatchUpdateType.Canceled)
                {
                    order = new Orders
                    {
                        Status = EnumOrderStatus.Cancel,
                        Account = _key,
                        ClientCode = _secret,
                        QuantityRemaining = Convert.ToDouble(x.Quantity - x.QuantityFilled),
                        OrderId = x.OrderId.ToString(),
                        Symbol = FormatSpotSymbol(x.Symbol),
                        Price = Convert.ToDouble(x.Price),
                        UserId = x.ClientOrderid == null ? String.Empty : x.ClientOrderid,
                        ClassCode = SPOT,
                        Quantity = Convert.ToDouble(x.Quantity),
                        Operation = x.Side.Equals(OrderSide.Sell) ? EnumOperation.Sell : EnumOperation.Buy,
                        Time = x.OrderTime ?? DateTime.MinValue
                    };

                    _abstractTerminal.QueueOrders.Enqueue(order);
                    ConnectorLogger.WriteLog(new MessageModel()
                    {
                        ActionName = "Socket (User order)",
                        ActionTime = x.Timestamp,
                        ExchangeName = SPOT,
                        Message = ($"Symbol: {x.Symbol}, " +
                        $"Status: {EnumOrderStatus.Cancel}, " +
                        $"Number: {x.OrderId}," +
                        $"Id: {x.ClientOrderid ?? String.Empty}, " +
                        $"Balance: {x.Quantity - x.QuantityFilled}, Quantity: {x.Quantity}, Operation: {x.Side}")
                    });


                    return;
                }
            });

            // Total becomes Balance and Available becomes FreeMoney. Every spot balance event is
            // passed on, including a zero total.
            var bufferSpotBalanceUpdate = new ActionBlock<KucoinBalanceUpdate>(x =>
            {
                MoneyLimit moneyLimit = new MoneyLimit()
                {
                    ClientCode = _secret,
                    Account = _key,
                    Currency = x.Asset.ToUpper(),
                    Balance = Convert.ToDouble(x.Total),
                    FreeMoney = Convert.ToDouble(x.Available),
                    Exchange = SPOT
                };

                _abstractTerminal.AddMoneyLimit(moneyLimit);
            });

            // From here on, messages arriving in the socket's spot buffers are handed to the three
            // blocks above. An ActionBlock handles one message at a time by default, so events for
            // a block are processed in arrival order.
            kucoinSocket.BufferSpotTrades.LinkTo(bufferSpotTrades);
            kucoinSocket.BufferUpdateOrdersSpot.LinkTo(bufferUpdateOrders);
            kucoinSocket.BufferSpotBalanceUpdate.LinkTo(bufferSpotBalanceUpdate);

        }

        else if (_typeMarket == TypeMarket.Futures)
        {
            // Futures order events follow the same branch order as spot. In addition, quantities
            // are scaled by the instrument's LotSize taken from the terminal table, and Match
            // events become deals.
            var bufferUpdateOrdersFutures = new ActionBlock<KucoinStreamFuturesOrderUpdate>(x =>
            {
                Orders order = null;
                // When Price is null, MatchPrice is used instead, and when both are null the price
                // is 0.
                var price = x.Price != null ? x.Price.GetValueOrDefault() : x.MatchPrice.GetValueOrDefault();
                // The lookup compares the raw exchange symbol with the table's Symbol and requires
                // the FUTURES class code. The table must therefore already hold that instrument.
                var ticker = _abstractTerminal.BaseTable.CurrentParamModelList.Find(find => find.Symbol.Equals(x.Symbol) && find.ClassCode == FUTURES);
                // Without a matching instrument there is no lot factor, so the event is logged and
                // dropped without any order or deal.
                if (ticker == null)
                {
                    ConnectorLogger.WriteLog(new MessageModel()
                    {
                        ActionName = "Socket order (Null ticker)",
                        ActionTime = DateTime.UtcNow,
                        ExchangeName = "Kucoin (Future)",
                        Message = $"null ticker, {x.Symbol}, CurrentParamModelList: {_abstractTerminal.BaseTable.CurrentParamModelList.Count}"
                    });
                    return;
                }

                if (x.Status == ExtendedOrderStatus.New)
                {
                    // Futures quantities arrive as contract counts and are multiplied by LotSize,
                    // the contract's lot factor, as the REST paths do: LotSize 0.001 and 5
                    // contracts give 0.005, LotSize 0.05 and 5 contracts give 0.25. The same rule
                    // is repeated for remaining quantity, positions and fills below, and it must
                    // stay in step across all of them.
                    order = new Orders
                    {
                        Status = EnumOrderStatus.Active,
                        Account = _key,
                        ClientCode = _secret,
                        QuantityRemaining = Convert.ToDouble((x.Quantity - x.QuantityFilled) * (decimal)ticker.LotSize),
                        Price = Convert.ToDouble(price),
                        UserId = x.ClientOrderId == null ? String.Empty : x.ClientOrderId,
                        OrderId = x.OrderId.ToString(),
                        Time = x.OrderTime,
                        Symbol = FormatSpotSymbol(x.Symbol.ToUpper()),
                        ClassCode = FUTURES,
                        Quantity = Convert.ToDouble((x.Quantity) * (decimal)ticker.LotSize),
                        Operation = x.Side.Equals(OrderSide.Sell) ? EnumOperation.Sell : EnumOperation.Buy,
                    };

                    _abstractTerminal.QueueOrders.Enqueue(order);
                    ConnectorLogger.WriteLog(new MessageModel()
                    {
                        ActionName = "Socket (User order)",
                        ActionTime = x.Timestamp,
                        ExchangeName = FUTURES,
                        Message = ($"Symbol: {FormatSpotSymbol(x.Symbol.ToUpper())}, " +
                        $"Status: {EnumOrderStatus.Active}, " +
                        $"Number: {x.OrderId}," +
                        $"Id: {x.ClientOrderId ?? String.Empty}, " +
                        $"Balance: {x.Quantity - x.QuantityFilled}, Quantity: {x.Quantity}, Operation: {x.Side}")
                    });

                    return;
                }

                // As on spot, Status is left at its default here. QuantityRemaining is still
                // scaled by LotSize, while the log line shows raw contract counts.
                if (x.UpdateType == MatchUpdateType.Update)
                {
                    order = new Orders
                    {
                        Account = _key,
                        ClientCode = _secret,
                        QuantityRemaining = Convert.ToDouble((x.Quantity - x.QuantityFilled) * (decimal)ticker.LotSize),
                        Price = Convert.ToDouble(price),
                        UserId = x.ClientOrderId == null ? String.Empty : x.ClientOrderId,
                        OrderId = x.OrderId.ToString(),
                        Time = x.OrderTime,
                        Symbol = FormatSpotSymbol(x.Symbol.ToUpper()),
                        ClassCode = FUTURES,
                        Quantity = Convert.ToDouble((x.Quantity) * (decimal)ticker.LotSize),
                        Operation = x.Side.Equals(OrderSide.Sell) ? EnumOperation.Sell : EnumOperation.Buy,
                    };

                    _abstractTerminal.QueueOrders.Enqueue(order);
                    ConnectorLogger.WriteLog(new MessageModel()
                    {
                        ActionName = "Socket (User order)",
                        ActionTime = x.Timestamp,
                        ExchangeName = FUTURES,
                        Message = ($"Symbol: {FormatSpotSymbol(x.Symbol.ToUpper())}, " +
                        $"Status: {EnumOrderStatus.Active}, " +
                        $"Number: {x.OrderId}," +
                        $"Id: {x.ClientOrderId ?? String.Empty}, " +
                        $"Balance: {x.Quantity - x.QuantityFilled}, Quantity: {x.Quantity}, Operation: {x.Side}")
                    });

                    return;
                }

                // Quantities are compared in contracts before scaling. For example, 5 of 5
                // contracts gives Performed with remaining 0, and 3 of 5 with LotSize 0.01 gives
                // Active with remaining 0.02.
                if (x.Status == ExtendedOrderStatus.Done && x.UpdateType == MatchUpdateType.Filled)
                {
                    order = new Orders
                    {
                        Status = x.Quantity == x.QuantityFilled ? EnumOrderStatus.Performed : EnumOrderStatus.Active,
                        Account = _key,
                        ClientCode = _secret,
                        QuantityRemaining = Convert.ToDouble((x.Quantity - x.QuantityFilled) * (decimal)ticker.LotSize),
                        OrderId = x.OrderId.ToString(),
                        Symbol = FormatSpotSymbol(x.Symbol.ToUpper()),
                        Price = Convert.ToDouble(price),
                        UserId = x.ClientOrderId == null ? String.Empty : x.ClientOrderId,
                        ClassCode = FUTURES,
                        Quantity = Convert.ToDouble((x.Quantity) * (decimal)ticker.LotSize),
                        Operation = x.Side.Equals(OrderSide.Sell) ? EnumOperation.Sell : EnumOperation.Buy,
                        Time = x.OrderTime
                    };

                    _abstractTerminal.QueueOrders.Enqueue(order);
                    ConnectorLogger.WriteLog(new MessageModel()
                    {
                        ActionName = "Socket (User order)",
                        ActionTime = x.Timestamp,
                        ExchangeName = FUTURES,
                        Message = ($"Symbol: {FormatSpotSymbol(x.Symbol.ToUpper())}, " +
                        $"Status: {(x.Quantity == x.QuantityFilled ? EnumOrderStatus.Performed : EnumOrderStatus.Active)}, " +
                        $"Number: {x.OrderId}," +
                        $"Id: {x.ClientOrderId ?? String.Empty}, " +
                        $"Balance: {x.Quantity - x.QuantityFilled}, Quantity: {x.Quantity}, Operation: {x.Side}")
                    });

                    return;
                }

                // Unlike the other branches, a cancel uses x.Price directly rather than the
                // fallback price, so a null Price becomes 0.
                if (x.Status == ExtendedOrderStatus.Done && x.UpdateType == MatchUpdateType.Canceled)
                {
                    order = new Orders
                    {
                        Status = EnumOrderStatus.Cancel,
                        Account = _key,
                        ClientCode = _secret,
                        Quantity = Convert.ToDouble((x.Quantity) * (decimal)ticker.LotSize),
                        QuantityRemaining = Convert.ToDouble((x.Quantity - x.QuantityFilled) * (decimal)ticker.LotSize),
                        OrderId = x.OrderId.ToString(),
                        Symbol = FormatSpotSymbol(x.Symbol.ToUpper()),
                        Price = Convert.ToDouble(x.Price),
                        UserId = x.ClientOrderId == null ? String.Empty : x.ClientOrderId,
                        Operation = x.Side.Equals(OrderSide.Sell) ? EnumOperation.Sell : EnumOperation.Buy,
                        ClassCode = FUTURES,
                        Time = x.OrderTime
                    };

                    _abstractTerminal.QueueOrders.Enqueue(order);
                    ConnectorLogger.WriteLog(new MessageModel()
                    {
                        ActionName = "Socket (User order)",
                        ActionTime = x.Timestamp,
                        ExchangeName = FUTURES,
                        Message = ($"Symbol: {FormatSpotSymbol(x.Symbol.ToUpper())}, " +
                        $"Status: {EnumOrderStatus.Cancel}, " +
                        $"Number: {x.OrderId}," +
                        $"Id: {x.ClientOrderId ?? String.Empty}, " +
                        $"Balance: {x.Quantity - x.QuantityFilled}, Quantity: {x.Quantity}, Operation: {x.Side}")
                    });
                    return;
                }

                // Match events (each fill, partial or last) are turned into a Deal rather than an
                // order update.
                if (x.UpdateType == MatchUpdateType.Match)
                {
                    // Quantity and Volume are scaled by LotSize. For example, 3 contracts, LotSize
                    // 0.01 and price 30000 give Quantity 0.03 and Volume 900. The log line below
                    // shows the unscaled values.
                    Deal deal = new Deal
                    {
                        Account = _key,
                        ClientCode = _secret,
                        ClassCode = FUTURES,
                        Operation = x.Side.Equals(OrderSide.Sell) ? EnumOperation.Sell : EnumOperation.Buy,
                        Price = Convert.ToDouble(x.MatchPrice),
                        Symbol = FormatSpotSymbol(x.Symbol.ToUpper()),
                        OrderId = x.OrderId.ToString(),
                        TradeId = x.TradeId != null ? x.TradeId.ToString() : string.Empty,
                        DateTrade = x.OrderTime,
                        Quantity = Convert.ToDouble((x?.MatchQuantity) * (decimal)ticker.LotSize),
                        Volume = Convert.ToDouble(x?.MatchQuantity * x?.MatchPrice * (decimal)ticker.LotSize),
                        IsMaker = x.Liquidity.Equals(LiquidityType.Maker) ? true : false,
                    };

                    _abstractTerminal.QueueDeals.Enqueue(deal);

                    ConnectorLogger.WriteLog(new MessageModel()
                    {
                        ActionName = "Socket (User trade)",
                        ActionTime = x.Timestamp,
                        ExchangeName = FUTURES,
                        Message = ($"Symbol: {FormatSpotSymbol(x.Symbol.ToUpper())}, " +
                       $"Order: {x.OrderId}," +
                       $"NumberTrade: {x.TradeId ?? String.Empty}, " +
                       $"Volume: {x.MatchQuantity * x.MatchPrice}, Quantity: {x.MatchQuantity}, Operation: {x.Side}")
                    });
                }
            });

            // Balance is held plus available. For example, hold 20 and available 80 give Balance
            // 100 and FreeMoney 80.
            var bufferFuturesBalanceUpdate = new ActionBlock<KucoinStreamFuturesBalanceUpdate>(x =>
            {
                MoneyLimit moneyLimit = new MoneyLimit()
                {
                    ClientCode = _secret,
                    Account = _key,
                    Currency = x.Asset.ToUpper(),
                    Balance = Convert.ToDouble(x.HoldBalance + x.AvailableBalance),
                    FreeMoney = Convert.ToDouble(x.AvailableBalance),
                    Exchange = FUTURES
                };

                _abstractTerminal.AddMoneyLimit(moneyLimit);
            });

            // Turns each futures position update into a PositionSymbol whose Balance is
            // CurrentQuantity times LotSize. For example, 10 contracts at LotSize 0.001 give 0.01.
            var bufferFuturesPositionUpdate = new ActionBlock<KucoinPositionUpdate>(x =>
            {
                var ticker = _abstractTerminal.BaseTable.CurrentParamModelList.Find(find => find.Symbol.Equals(x.Symbol) && find.ClassCode == FUTURES);

                // Unlike the order handler, an unknown instrument is dropped here without any log
                // entry.
                if (ticker == null)
                    return;

                PositionSymbol positionSymbol = new PositionSymbol()
                {
                    Account = _key,
                    ClientCode = _secret,
                    Symbol = FormatSpotSymbol(x.Symbol.ToUpper()),
                    NameSymbol = FormatSpotSymbol(x.Symbol.ToUpper()),
                    Balance = Convert.ToDouble((x.CurrentQuantity) * (decimal)ticker.LotSize),
                    ClassCode = FUTURES,
                };

                _abstractTerminal.AddPosition(positionSymbol);
            });


            // The three futures blocks are linked only after all of them have been created, and
            // the spot buffers are never linked on this path.
            kucoinSocket.BufferUpdatePositionsFutures.LinkTo(bufferFuturesPositionUpdate);
            kucoinSocket.BufferUpdateOrdersFutures.LinkTo(bufferUpdateOrdersFutures);
            kucoinSocket.BufferFuturesBalanceUpdate.LinkTo(bufferFuturesBalanceUpdate);
        }
    }

    /// <summary>
    /// Subscribes to public trades, then links one tick handler for spot and one for futures. Both
    /// are linked whatever the wrapper's market type is.
    /// </summary>
    private async Task SubscribeToTradesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
    {
        await kucoinSocket.SubscribeToTradesAsync(avalibleInstrumentsModel);

        // Spot trades become ticks with the dashless symbol and a numeric trade number parsed from
        // the exchange id. IsBuy is true for every side other than Sell.
        var bufferSpotTradesUpdate = new ActionBlock<KucoinStreamMatch>(x =>
        {
            var tick = new Tick
            {
                Volume = Convert.ToDouble(x.Quantity * x.Price),
                Qty = Convert.ToDouble(x.Quantity),
                TradeDateTime = x.Timestamp,
                Price = Convert.ToDouble(x.Price),
                IsBuy = x.Side != OrderSide.Sell,
                Symbol = FormatSpotSymbol(x.Symbol),
                TradeNum = Convert.ToInt64(x.Id),
                ClassCode = SPOT
            };

            _abstractTerminal.QueueTicks.Enqueue(tick);
        });

        // Futures ticks keep the raw exchange symbol and use -1 as the trade number. Each trade
        // also updates the instrument's last and close price.
        var bufferFuturesTradesUpdate = new ActionBlock<KucoinStreamFuturesMatch>(x =>
        {
            var tick = new Tick
            {
                Volume = Convert.ToDouble(x.Quantity * x.Price),
                Qty = Convert.ToDouble(x.Quantity),
                TradeDateTime = x.Timestamp,
                Price = Convert.ToDouble(x.Price),
                IsBuy = x.Side != OrderSide.Sell,
                Symbol = x.Symbol,
                TradeNum = -1,
                ClassCode = FUTURES
            };

            // This Securities object carries only class code, symbol, price and time, as a price
            // update for the instrument.
            var security = new Securities
            {
                ClassCode = FUTURES,
                LastPrice = Convert.ToDouble(x.Price),
                ClosePrice = Convert.ToDouble(x.Price),
                TimeLastChange = x.Timestamp,
                Symbol = x.Symbol
            };

            // The security update is queued before the tick, so the terminal sees the new price
            // first.
            _abstractTerminal.QueueSecurities.Enqueue(security);
            _abstractTerminal.QueueTicks.Enqueue(tick);
        });

        kucoinSocket.BufferSpotTradesUpdate.LinkTo(bufferSpotTradesUpdate);
        kucoinSocket.BufferFuturesTrades.LinkTo(bufferFuturesTradesUpdate);
    }

    /// <summary>
    /// Loads a REST snapshot for each instrument, then subscribes to socket book updates and links
    /// one handler per buffer. Each handler rebuilds the book and sends a Glass to the connector on
    /// every message. An empty list returns at once.
    /// </summary>
    public async Task SubscribeToGlass(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, int levels = 20)
    {
        if (!avalibleInstrumentsModels.Any())
            return;

        var tasks = new Dictionary<string, Task<KucoinOrderBook>>();
        // Keys are ShortNames, and Dictionary.Add throws ArgumentException if two instruments
        // share one. All snapshot requests start at once.
        avalibleInstrumentsModels.ForEach(x => tasks.Add(x.ShortName, kucoinRestApi.GetSnapShotOrderBookAsync(x, levels)));

        var snapshotTasks = tasks.Values.ToArray();
        // This blocks the thread until every snapshot request has finished; a failed request
        // surfaces as an AggregateException.
        Task.WaitAll(snapshotTasks);

        foreach (KeyValuePair<string, Task<KucoinOrderBook>> item in tasks)
        {
            // A book that is already stored for a ShortName is kept and its new snapshot is
            // discarded. Fresh snapshots are stored only after UnsubscribeAll has cleared the
            // dictionary.
            if (!_orderBooks.ContainsKey(item.Key))
            {
                _orderBooks.TryAdd(item.Key, item.Value.Result);
            }
        }

        // Snapshots are stored before the socket subscription, so the first update for a symbol
        // finds its entry in _orderBooks.
        await kucoinSocket.SubscribeToOrderBookUpdates(avalibleInstrumentsModels, false);

        // BufferOrderBookUpdate pairs an instrument model with its update source. Each pair gets
        // its own block, which captures that pair's ShortName, Symbol and ClassCode.
        foreach (var item in kucoinSocket.BufferOrderBookUpdate)
        {
            var glassChannel = new ActionBlock<KucoinStreamOrderBookChanged>(x =>
            {
                // The update replaces both sides of the stored book, and the Glass below is then
                // read from the stored book. Because the sides are replaced rather than merged,
                // the glass shows only the levels of the latest message.
                HandleOrderBookUpdate(item.Key.ShortName, x);

                List<GlassQuotation> qAsk = _orderBooks[item.Key.ShortName].Asks.Select(t => new GlassQuotation() { Qty = Convert.ToDouble(t.Quantity), Price = Convert.ToDouble(t.Price) }).ToList();
                List<GlassQuotation> qBid = _orderBooks[item.Key.ShortName].Bids.Select(y => new GlassQuotation() { Qty = Convert.ToDouble(y.Quantity), Price = Convert.ToDouble(y.Price), IsBuy = true }).ToList();

                var glass = new Glass { ClassCode = item.Key.ClassCode, Symbol = item.Key.Symbol.ToUpper(), Deep = levels };
                glass.QuotationsBuy.AddRange(qBid);
                glass.QuotationsSell.AddRange(qAsk);

                // This cast throws InvalidCastException unless the terminal passed to the
                // constructor is a KucoinConnector.
                var connector = (KucoinConnector)_abstractTerminal;
                connector.UpdateGlass(glass);
            });

            item.Value.LinkTo(glassChannel);
        }
    }

    /// <summary>
    /// Subscribes to instrument updates for every model. For futures, it also subscribes once to
    /// funding announcements and queues a bare security update for each one.
    /// </summary>
    public async Task SubcribeToInstrumentsAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel, TypeMarket type)
    {
        await kucoinSocket.SubscribeToInstrumentsAsync(avalibleInstrumentsModel);

        // On futures the flag makes later calls skip the funding subscription and handler.
        // UnSubscribePublicChannel unsubscribes funding without clearing the flag, so after it
        // only UnsubscribeAll re-enables this branch.
        if (type == TypeMarket.Futures && !IsSubscribeToFunding)
        {
            await kucoinSocket.SubscribeToFundingAsync();
            IsSubscribeToFunding = true;

            var funding = new ActionBlock<KucoinContractAnnouncement>(data =>
            {
                { 
                    // Only ClassCode and the upper-cased exchange symbol are set, so the terminal
                    // receives the announced symbol without price fields.
                    var security = new Securities
                    {
                        ClassCode = FUTURES,
                        Symbol = data.Symbol.ToUpper()
                    };

                    _abstractTerminal.QueueSecurities.Enqueue(security);
                }
            });

            kucoinSocket.BufferStreamFunding.LinkTo(funding);
        }
    }

    /// <summary>
    /// Futures only. Reads open positions synchronously on a thread-pool thread and adds one
    /// position per entry, scaled by the lot factor that GetTickersAsync stored.
    /// </summary>
    async Task GetOpenPositions()
    {
        await Task.Run(() =>
        {
            if (_typeMarket == TypeMarket.Futures)
            {
                // The REST call here is synchronous, so wrapping it in Task.Run lets GetUserData
                // run it alongside the other requests.
                var openPositions = kucoinRestApi.GetCurrentOpenPositions();

                if (openPositions.Any())
                {
                    foreach (var item in openPositions)
                    {
                        // The indexer requires GetTickersAsync to have stored this symbol first.
                        // For example, 10 contracts with a factor of 0.01 give Balance and
                        // EnterBalance 0.1.
                        decimal lotSize = FutureAccuracyLot.Futures[item.Symbol];

                        _abstractTerminal.AddPosition(new PositionSymbol()
                        {
                            Account = _key,
                            ClientCode = _secret,
                            ClassCode = item.ClassCode,
                            Symbol = FormatSpotSymbol(item.Symbol),
                            NameSymbol = FormatSpotSymbol(item.Symbol),
                            Balance = Convert.ToDouble(item.Quantity * lotSize),
                            EnterBalance = Convert.ToDouble(item.Quantity * lotSize),
                        });
                    }
                }
            }
        });
    }

    /// <summary>
    /// Re-reads one order by its client id. It checks open orders first, then history, and fetches
    /// trades only when history returns the exchange id. An order that is still open therefore gets
    /// no deals from this method. The result of the open-order check is not used.
    /// </summary>
    public async Task GetRepeatUserData(string symbol, string clientId)
    {
        await GetOpenOrdersRepeatAsync(symbol, clientId);

        // Whatever is found here is queued again, even if the open-order step already queued the
        // same order.
        var orderId = await GetRepeatAllHistoryOrdersAsync(symbol, clientId);

        if (!string.IsNullOrEmpty(orderId))
        {
            await GetRepeatAllUserTrades(symbol, orderId);
        }
    }

    /// <summary>
    /// Searches the latest 300 open orders of one symbol for the first order whose ClientOrderId
    /// matches, queues it as Active, and returns whether one was found.
    /// </summary>
    private async Task<bool> GetOpenOrdersRepeatAsync(string symbol, string clientId)
    {
        if (_typeMarket == TypeMarket.Spot)
        {
            var orders = await kucoinRestApi.GetSpotOpenOrders(symbol, 300);
            // FirstOrDefault returns null when there is no match, which leads to the final return
            // false.
            var order = orders.FirstOrDefault(x => x.ClientOrderId == clientId);

            if (order is not null)
            {
                _abstractTerminal.QueueOrders.Enqueue(new Orders()
                {
                    Status = EnumOrderStatus.Active,
                    Account = _key,
                    ClientCode = _secret,
                    QuantityRemaining = Convert.ToDouble(order.Quantity - order.QuantityFilled),
                    Price = Convert.ToDouble(order.Price),
                    OrderId = order.Id.ToString(),
                    UserId = order.ClientOrderId == null ? String.Empty : order.ClientOrderId,
                    Time = order.CreateTime,
                    Symbol = FormatSpotSymbol(order.Symbol),
                    ClassCode = SPOT,
                    Quantity = Convert.ToDouble(order.Quantity),
                    Operation = order.Side.Equals(OrderSide.Sell) ? EnumOperation.Sell : EnumOperation.Buy,
                });

                return true;
            }
        }

        else if (_typeMarket == TypeMarket.Futures)
        {
            var orders = await kucoinRestApi.GetFuturesOpenOrders(symbol, 300);
            var order = orders.FirstOrDefault(x => x.ClientOrderId == clientId);

            if (order is not null)
            {
                // Futures quantities are scaled by the stored lot factor. For example, 4 contracts
                // with 1 filled and a factor of 0.1 give Quantity 0.4 and QuantityRemaining 0.3.
                _abstractTerminal.QueueOrders.Enqueue(new Orders()
                {
                    Status = EnumOrderStatus.Active,
                    Account = _key,
                    ClientCode = _secret,
                    QuantityRemaining = Convert.ToDouble((order.Quantity - order.QuantityFilled) * FutureAccuracyLot.Futures[order.Symbol]),
                    Price = Convert.ToDouble(order.Price),
                    OrderId = order.Id.ToString(),
                    UserId = order.ClientOrderId == null ? String.Empty : order.ClientOrderId,
                    Time = order.CreateTime,
                    Symbol = FormatSpotSymbol(order.Symbol),
                    ClassCode = FUTURES,
                    Quantity = Convert.ToDouble((order.Quantity) * FutureAccuracyLot.Futures[order.Symbol]),
                    Operation = order.Side.Equals(OrderSide.Sell) ? EnumOperation.Sell : EnumOperation.Buy,
                });

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Queues one Deal for every trade among the latest 300 of the symbol that belongs to orderId,
    /// and returns whether any matched.
    /// </summary>
    private async Task<bool> GetRepeatAllUserTrades(string symbol, string orderId)
    {
        if (_typeMarket == TypeMarket.Spot)
        {
            var orders = await kucoinRestApi.GetSpotUserTrades(symbol, 300);
            // The filter is lazy, so Any() and the loop below each enumerate it; the match against
            // orderId is an exact string comparison.
            var repeateOrders = orders.Where(x => x.OrderId == orderId);

            if (repeateOrders.Any())
            {
                foreach (var item in repeateOrders)
                {
                    _abstractTerminal.QueueDeals.Enqueue(new Deal()
                    {
                        Account = _key,
                        ClientCode = _secret,
                        ClassCode = SPOT,
                        Operation = item.Side.Equals(OrderSide.Sell) ? EnumOperation.Sell : EnumOperation.Buy,
                        Price = Convert.ToDouble(item?.Price),
                        Symbol = FormatSpotSymbol(item.Symbol),
                        OrderId = item.OrderId.ToString(),
                        TradeId = item.Id.ToString(),
                        DateTrade = item.Timestamp,
                        Quantity = Convert.ToDouble(item?.Quantity),
                        Volume = Convert.ToDouble(item?.Quantity) * Convert.ToDouble(item?.Price),
                        IsMaker = item.Liquidity.Equals(LiquidityType.Maker) ? true : false,
                    });
                }

                return true;
            }
        }

        else if (_typeMarket == TypeMarket.Futures)
        {
            var orders = await kucoinRestApi.GetFuturesUserTrades(symbol, 300);
            var repeateOrders = orders.Where(x => x.OrderId == orderId);

            if (repeateOrders.Any())
            {
                foreach (var item in repeateOrders)
                {
                    _abstractTerminal.QueueDeals.Enqueue(new Deal()
                    {
                        Account = _key,
                        ClientCode = _secret,
                        ClassCode = FUTURES,
                        Operation = item.Side.Equals(OrderSide.Sell) ? EnumOperation.Sell : EnumOperation.Buy,
                        Price = Convert.ToDouble(item?.Price),
                        Symbol = FormatSpotSymbol(item.Symbol),
                        OrderId = item.OrderId.ToString(),
                        TradeId = item.Id.ToString(),
                        DateTrade = item.Timestamp,
                        Quantity = Convert.ToDouble((item?.Quantity) * FutureAccuracyLot.Futures[item.Symbol]),
                        Volume = Convert.ToDouble((item?.Quantity) * FutureAccuracyLot.Futures[item.Symbol] * item?.Price),
                        IsMaker = item.Liquidity.Equals(LiquidityType.Maker) ? true : false,
                    });
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Orders count as cancelled when the exchange marks a cancel and as filled otherwise.
    /// Returns the exchange id, or an empty string when the client id is not among the last 300.
    /// </summary>
    private async Task<string> GetRepeatAllHistoryOrdersAsync(string symbol, string clientId)
    {
        if (_typeMarket == TypeMarket.Spot)
        {
            var orders = await kucoinRestApi.GetSpotHistoryOrders(symbol, 300);
            var order = orders.FirstOrDefault(x => x.ClientOrderId == clientId);

            if (order is not null)
            {
                EnumOrderStatus status = order.CancelExist ? EnumOrderStatus.Cancel : EnumOrderStatus.Performed;

                _abstractTerminal.QueueOrders.Enqueue(new Orders()
                {
                    Status = status,
                    Account = _key,
                    ClientCode = _secret,
                    QuantityRemaining = Convert.ToDouble(order.Quantity - order.QuantityFilled),
                    Price = Convert.ToDouble(order.Price),
                    OrderId = order.Id,
                    Time = order.CreateTime,
                    Symbol = FormatSpotSymbol(order.Symbol),
                    ClassCode = SPOT,
                    Quantity = Convert.ToDouble(order.Quantity),
                    UserId = order.ClientOrderId == null ? String.Empty : order.ClientOrderId,
                    Operation = order.Side.Equals(OrderSide.Sell) ? EnumOperation.Sell : EnumOperation.Buy,
                    Accepttime = order.CreateTime
                });

                return order.Id;
            }
        }

        else if (_typeMarket == TypeMarket.Futures)
        {
            var orders = await kucoinRestApi.GetFuturesHistoryOrders(symbol, 300);
            var order = orders.FirstOrDefault(x => x.ClientOrderId == clientId);

            if (order is not null)
            {
                EnumOrderStatus status = order.CancelExist ? EnumOrderStatus.Cancel : EnumOrderStatus.Performed;

                // Futures history is scaled by the stored lot factor just as open orders are, and
                // Accepttime repeats CreateTime.
                _abstractTerminal.QueueOrders.Enqueue(new Orders()
                {
                    Status = status,
                    Account = _key,
                    ClientCode = _secret,
                    QuantityRemaining = Convert.ToDouble((order.Quantity - order.QuantityFilled) * FutureAccuracyLot.Futures[order.Symbol]),
                    Price = Convert.ToDouble(order.Price),
                    OrderId = order.Id,
                    Time = order.CreateTime,
                    Symbol = FormatSpotSymbol(order.Symbol),
                    ClassCode = FUTURES,
                    Quantity = Convert.ToDouble((order.Quantity) * FutureAccuracyLot.Futures[order.Symbol]),
                    UserId = order.ClientOrderId == null ? String.Empty : order.ClientOrderId,
                    Operation = order.Side.Equals(OrderSide.Sell) ? EnumOperation.Sell : EnumOperation.Buy,
                    Accepttime = order.CreateTime
                });

                return order.Id;
            }
        }

        return String.Empty;
    }
    /// <summary>
    /// Loads open orders for every instrument of the wrapper's market and queues each as Active.
    /// Quantities are scaled for futures.
    /// </summary>
    private async Task GetOpenOrdersAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, int limit = 300)
    {
        if (_typeMarket == TypeMarket.Spot)
        {
            // Select is lazy, so during ToList each request starts and its Result is read before
            // the next one starts. Symbols are therefore fetched one at a time while the thread
            // blocks.
            List<IEnumerable<KucoinOrder>> spotOrders = avalibleInstrumentsModels.Where(x => x.ClassCode.Contains("(Spot)")).Select(x => x.ShortName).ToList().
            Select(async symbol => await kucoinRestApi.GetSpotOpenOrders(symbol, limit)).Select(x => x.Result).ToList();

            // This checks the number of per-symbol results, not orders, so symbols that have no
            // orders still reach the flattening step.
            if (spotOrders.Any())
            {
                List<Orders> ordersList = spotOrders.Select(x => x.Select(a => new Orders()
                {
                    Status = EnumOrderStatus.Active,
                    Account = _key,
                    ClientCode = _secret,
                    QuantityRemaining = Convert.ToDouble(a.Quantity - a.QuantityFilled),
                    Price = Convert.ToDouble(a.Price),
                    OrderId = a.Id.ToString(),
                    UserId = a.ClientOrderId == null ? String.Empty : a.ClientOrderId,
                    Time = a.CreateTime,
                    Symbol = FormatSpotSymbol(a.Symbol),
                    ClassCode = SPOT,
                    Quantity = Convert.ToDouble(a.Quantity),
                    Operation = a.Side.Equals(OrderSide.Sell) ? EnumOperation.Sell : EnumOperation.Buy,
                })).SelectMany(x => x).Select(x => x).ToList();

                if (ordersList.Any())
                {
                    foreach (var item in ordersList)
                        _abstractTerminal.QueueOrders.Enqueue(item);
                }
            }
        }

        else if (_typeMarket == TypeMarket.Futures)
        {
            // Futures requests follow the same one-at-a-time pattern. Every returned order's
            // symbol must already be in FutureAccuracyLot.Futures for the scaling below.
            List<IEnumerable<KucoinFuturesOrder>> futuresOrders = avalibleInstrumentsModels.Where(x => x.ClassCode.Contains("(Futures)")).Select(x => x.ShortName).ToList().
            Select(async symbol => await kucoinRestApi.GetFuturesOpenOrders(symbol, limit)).Select(x => x.Result).ToList();

            if (futuresOrders.Any())
            {
                List<Orders> ordersList = futuresOrders.Select(x => x.Select(a => new Orders()
                {
                    Status = EnumOrderStatus.Active,
                    Account = _key,
                    ClientCode = _secret,
                    QuantityRemaining = Convert.ToDouble((
                    a.Quantity - a.QuantityFilled) * FutureAccuracyLot.Futures[a.Symbol]),
                    Price = Convert.ToDouble(a.Price),
                    OrderId = a.Id.ToString(),
                    UserId = a.ClientOrderId == null ? String.Empty : a.ClientOrderId,
                    Time = a.CreateTime,
                    Symbol = FormatSpotSymbol(a.Symbol),
                    ClassCode = FUTURES,
                    Quantity = Convert.ToDouble((a.Quantity) * FutureAccuracyLot.Futures[a.Symbol]),
                    Operation = a.Side.Equals(OrderSide.Sell) ? EnumOperation.Sell : EnumOperation.Buy,
                })).SelectMany(x => x).Select(x => x).ToList();

                if (ordersList.Any())
                {
                    foreach (var item in ordersList)
                        _abstractTerminal.QueueOrders.Enqueue(item);
                }
            }
        }
    }

    /// <summary>
    /// Fetches up to limit recent trades per symbol, one symbol at a time, and queues each as a
    /// Deal. For futures, quantity and volume are scaled by the stored lot factor.
    /// </summary>
    private async Task GetAllUserTrades(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, int limit = 300)
    {
        if (_typeMarket == TypeMarket.Spot)
        {
            var symbols = avalibleInstrumentsModels.Where(x => x.ClassCode.Contains("(Spot)")).Select(x => x.ShortName).ToList();

            foreach (var symbol in symbols)
            {
                var spotUserTrades = await kucoinRestApi.GetSpotUserTrades(symbol, limit);
                if (spotUserTrades.Any())
                {
                    foreach (var item in spotUserTrades)
                    {
                        _abstractTerminal.QueueDeals.Enqueue(new Deal()
                        {
                            Account = _key,
                            ClientCode = _secret,
                            ClassCode = SPOT,
                            Operation = item.Side.Equals(OrderSide.Sell) ? EnumOperation.Sell : EnumOperation.Buy,
                            Price = Convert.ToDouble(item?.Price),
                            Symbol = FormatSpotSymbol(item.Symbol),
                            OrderId = item.OrderId.ToString(),
                            TradeId = item.Id.ToString(),
                            DateTrade = item.Timestamp,
                            Quantity = Convert.ToDouble(item?.Quantity),
                            Volume = Convert.ToDouble(item?.Quantity) * Convert.ToDouble(item?.Price),
                            IsMaker = item.Liquidity.Equals(LiquidityType.Maker) ? true : false,
                        });
                    }
                }

                // The one-second pause after each symbol spaces out requests. For example, ten
                // symbols take at least ten seconds.
                await Task.Delay(TimeSpan.FromSeconds(1));
            }
        }

        else if (_typeMarket == TypeMarket.Futures)
        {
            var symbols = avalibleInstrumentsModels.Where(x => x.ClassCode.Contains("(Futures)")).Select(x => x.ShortName).ToList();

            foreach (var symbol in symbols)
            {
                var futuresUserTrades = await kucoinRestApi.GetFuturesUserTrades(symbol, limit);
                if (futuresUserTrades.Any())
                {
                    foreach (var item in futuresUserTrades)
                    {
                        _abstractTerminal.QueueDeals.Enqueue(new Deal()
                        {
                            Account = _key,
                            ClientCode = _secret,
                            ClassCode = FUTURES,
                            Operation = item.Side.Equals(OrderSide.Sell) ? EnumOperation.Sell : EnumOperation.Buy,
                            Price = Convert.ToDouble(item?.Price),
                            Symbol = FormatSpotSymbol(item.Symbol),
                            OrderId = item.OrderId.ToString(),
                            TradeId = item.Id.ToString(),
                            DateTrade = item.Timestamp,
                            Quantity = Convert.ToDouble((item?.Quantity) * FutureAccuracyLot.Futures[item.Symbol]),
                            Volume = Convert.ToDouble((item?.Quantity) * item?.Price * FutureAccuracyLot.Futures[item.Symbol]),
                            IsMaker = item.Liquidity.Equals(LiquidityType.Maker) ? true : false,
                        });
                    }
                }

                await Task.Delay(TimeSpan.FromSeconds(1));
            }
        }
    }

    /// <summary>
    /// Spot and futures status come from the cancel flag. Nothing is ever
    /// left Active.
    /// </summary>
    private async Task GetAllHistoryOrdersAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, int? limit = 300)
    {
        if (_typeMarket == TypeMarket.Spot)
        {
            // Each symbol's history is fetched and blocked on in turn. The results are then
            // flattened into one list of orders.
            var spotOrders = avalibleInstrumentsModels.Where(x => x.ClassCode.Contains("(Spot)")).Select(x => x.ShortName).ToList().
            Select(async symbol => await kucoinRestApi.GetSpotHistoryOrders(symbol, limit)).SelectMany(x => x.Result).ToList();

            EnumOrderStatus status = EnumOrderStatus.Active;

            if (spotOrders.Any())
            {
                foreach (var item in spotOrders)
                {
                    status = item.CancelExist ? EnumOrderStatus.Cancel : EnumOrderStatus.Performed;

                    _abstractTerminal.QueueOrders.Enqueue(new Orders()
                    {
                        Status = status,
                        Account = _key,
                        ClientCode = _secret,
                        QuantityRemaining = Convert.ToDouble(item.Quantity - item.QuantityFilled),
                        Price = Convert.ToDouble(item.Price),
                        OrderId = item.Id,
                        Time = item.CreateTime,
                        Symbol = FormatSpotSymbol(item.Symbol),
                        ClassCode = SPOT,
                        Quantity = Convert.ToDouble(item.Quantity),
                        UserId = item.ClientOrderId == null ? String.Empty : item.ClientOrderId,
                        Operation = item.Side.Equals(OrderSide.Sell) ? EnumOperation.Sell : EnumOperation.Buy,
                        Accepttime = item.CreateTime
                    });
                }
            }
        }

        else if (_typeMarket == TypeMarket.Futures)
        {
            // This request passes a fixed 300 rather than the limit parameter.
            var futuresOrders = avalibleInstrumentsModels.Where(x => x.ClassCode.Contains("(Futures)")).Select(x => x.ShortName).ToList().
            Select(async symbol => await kucoinRestApi.GetFuturesHistoryOrders(symbol, 300)).SelectMany(x => x.Result).ToList();

            EnumOrderStatus status = EnumOrderStatus.Active;
            foreach (var item in futuresOrders)
            {
                status = item.CancelExist ? EnumOrderStatus.Cancel : EnumOrderStatus.Performed;

                _abstractTerminal.QueueOrders.Enqueue(new Orders()
                {
                    Status = status,
                    Account = _key,
                    ClientCode = _secret,
                    QuantityRemaining = Convert.ToDouble((
                    item.Quantity - item.QuantityFilled) * FutureAccuracyLot.Futures[item.Symbol]),
                    Price = Convert.ToDouble(item.Price),
                    OrderId = item.Id,
                    Time = item.CreateTime,
                    Symbol = FormatSpotSymbol(item.Symbol),
                    ClassCode = FUTURES,
                    Quantity = Convert.ToDouble((item.Quantity) * FutureAccuracyLot.Futures[item.Symbol]),
                    UserId = item.ClientOrderId == null ? String.Empty : item.ClientOrderId,
                    Operation = item.Side.Equals(OrderSide.Sell) ? EnumOperation.Sell : EnumOperation.Buy,
                    Accepttime = item.CreateTime
                });
            }
        }
    }
    /// <summary>
    /// Запрашивает информацию о балансе и заполняет в терминале.
    /// </summary>
    private async Task GetBalancesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        // Spot balances come from one request for the whole account. Futures balances are
        // requested one asset at a time.
        if (_typeMarket == TypeMarket.Spot)
        {
            var balances = (await kucoinRestApi.GetSpotBalanceAsync()).Select(x => new MoneyLimit()
            {
                ClientCode = _secret,
                Account = _key,
                Currency = x.Asset.ToUpper(),
                Balance = Convert.ToDouble(x.Total),
                EnterBalance = Convert.ToDouble(x.Total),
                FreeMoney = Convert.ToDouble(x.Available),
                Exchange = SPOT
            });

            foreach (var item in balances)
            {
                // Currencies with a zero total are not added, so the terminal only receives held
                // currencies.
                if (item.Balance != 0)
                    _abstractTerminal.AddMoneyLimit(item);
            }
        }

        else if (_typeMarket == TypeMarket.Futures)
        {
            // Each futures ShortName is passed as an asset name, and "USDT" is added to the list.
            // So n futures instruments give n + 1 balance requests.
            var assets = avalibleInstrumentsModels.Where(x => x.ClassCode.Contains("(Futures)")).Select(x => x.ShortName).ToList();
            assets.Add("USDT");

            // Requests run one at a time and block on each result. Only entries with
            // AvailableBalance above 0 are kept, and Balance takes MarginBalance.
            var balances = assets.Select(async asset => await kucoinRestApi.GetFuturesBalanceAsync(asset)).
                                Select(x => x.Result).Where(x => x.AvailableBalance > 0).Select(x => new MoneyLimit()
                                {
                                    ClientCode = _secret,
                                    Account = _key,
                                    Currency = x.Asset.ToUpper(),
                                    Balance = Convert.ToDouble(x.MarginBalance),
                                    EnterBalance = Convert.ToDouble(x.MarginBalance),
                                    FreeMoney = Convert.ToDouble(x.AvailableBalance),
                                    Exchange = FUTURES
                                }).ToList();

            foreach (var item in balances)
            {
                // A balance can still be skipped here, even with available funds, when its margin
                // balance is 0.
                if (item.Balance != 0)
                    _abstractTerminal.AddMoneyLimit(item);
            }
        }
    }

    /// <summary>
    /// Runs the four public unsubscriptions concurrently and blocks until all finish. Funding is
    /// unsubscribed even on spot, and IsSubscribeToFunding stays unchanged.
    /// </summary>
    public void UnSubscribePublicChannel(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        Task.WaitAll(new List<Task>
        {
            UnSubscribeTickers(avalibleInstrumentsModels),
            UnSubscribeTrades(avalibleInstrumentsModels),
            UnSubscribeOrderBook(avalibleInstrumentsModels),
            UnSubscribeFunding()
        }.ToArray());
    }

    /// <summary>
    /// The four helpers below each wrap one socket call so that UnSubscribePublicChannel can wait
    /// on them together.
    /// </summary>
    async Task UnSubscribeFunding()
    {
        await kucoinSocket.UnSubcribeToFundingAsync();
    }

    async Task UnSubscribeTrades(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        await kucoinSocket.UnSubcribeToTradesTickerAsync(avalibleInstrumentsModels);
    }

    async Task UnSubscribeTickers(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        await kucoinSocket.UnSubcribeToTickerAsync(avalibleInstrumentsModels);
    }

    async Task UnSubscribeOrderBook(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        await kucoinSocket.UnSubcribeToOrderBookAsync(avalibleInstrumentsModels);
    }

    /// <summary>
    /// After the socket drops every subscription, resetting the flag and clearing the books lets
    /// the next subscribe calls subscribe to funding again and store fresh snapshots.
    /// </summary>
    public async Task UnsubscribeAll()
    {
        await kucoinSocket.UnSubcribeAllAsync();
        IsSubscribeToFunding = false;
        _orderBooks.Clear();
    }

    /// <summary>
    /// Passes every argument to the REST client unchanged. Any optional argument left null is
    /// passed on as null.
    /// </summary>
    public async Task PlaceOrderAsync(string symbol, OrderSide orderside, NewOrderType orderType, int leverage, decimal quantity, string clientId, TimeInForce? timeInForce = null, decimal? price = null, bool? postOnly = null)
    {
        await kucoinRestApi.PlaceOrderAsync(symbol, orderside, orderType, leverage, quantity, clientId, timeInForce, price, postOnly);
    }

    /// <summary>
    /// Cancels by exchange order id through the REST client.
    /// </summary>
    public async Task CancelOrderAsync(string symbol, string orderId)
    {
        await kucoinRestApi.CancelOrderAsync(symbol, orderId);
    }

    /// <summary>
    /// Downloads candles between dateStart and dateEnd window by window, reports progress on the
    /// instrument model, and returns candles with positive volume at or before dateEnd, sorted by
    /// time. The market is chosen from ClassCode.
    /// </summary>
    public async Task<Candles> GetHistoryKlinesAsync(AvalibleInstrumentsModel avalibleInstruments, EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd)
    {
        Candles candles = new Candles();

        List<CandleModel> klines = new List<CandleModel>();

        var stTime = dateStart;
        var edTime = stTime;
        var realStartTime = dateStart;
        var realEndTime = dateEnd;

        // CheckMarketType maps any unknown class code to spot, so such instruments take this
        // branch.
        if (CheckMarketType(avalibleInstruments) == MarketType.Spot)
        {
            var currentInterval = ConvertSpotTimeFrame(timeFrame);
            // For example, with OneHour, start T and end T + 100 hours: the first window is T to T
            // + 1000 hours, clipped to T + 100 hours. After one successful request stTime equals
            // dateEnd and the loop ends.
            edTime = AddSpotTime(edTime, currentInterval, 1000);

            // Candles are fetched in windows of 1000 intervals. For example, at OneHour one window
            // is 1000 hours, about 41.7 days. The loop stops on cancellation, when the window
            // start meets its end, or when the window start reaches dateEnd.
            for (int i = 0; i < int.MaxValue; i++)
            {
                if (avalibleInstruments.IsCancelLoad)
                    break;

                // Clipping keeps every request inside the requested range, and it is what later
                // lets stTime reach dateEnd exactly.
                if (edTime > dateEnd)
                    edTime = dateEnd;

                var kline = await kucoinRestApi.GetSpotKlinesAsync(avalibleInstruments.ShortName, currentInterval, stTime, edTime);
                // A successful response with data adds the candles and moves the window forward.
                if (kline.Success && kline.Data.Any())
                {
                    // This stops when a window has zero length, so the loop cannot request the
                    // same instant forever.
                    if (stTime == edTime)
                        break;

                    stTime = edTime;
                    edTime = AddSpotTime(edTime, currentInterval, 1000);
                    if (kline.Data != null)
                        klines.AddRange(kline.Data);
                    avalibleInstruments.SetProgress(stTime, realStartTime, realEndTime);
                }
                else if (kline.Success && !kline.Data.Any())
                {
                    // An empty successful window still advances the window, so gaps in trading
                    // history do not end the download early.
                    if (stTime == edTime)
                        break;
                    stTime = edTime;

                    edTime = AddSpotTime(edTime, currentInterval, 1000);

                    avalibleInstruments.SetProgress(stTime, realStartTime, realEndTime);
                }
                else if (!kline.Success)
                {
                    // A failed request ends the loop, and the candles gathered so far are still
                    // filtered and returned.
                    break;
                }

                // Reaching dateEnd exactly is the normal exit. A cancelled download leaves the
                // loop through IsCancelLoad instead.
                if (dateEnd == stTime)
                    break;
            }

            // Zero-volume candles are removed here, together with candles after dateEnd from a
            // final window that extends past the end.
            List<CandleModel> response = klines.Where(x => x.TradeDateTime <= dateEnd && x.Volume > 0).OrderBy(x => x.TradeDateTime).ToList();

            candles.Candle = new List<CandleModel>(response);
            avalibleInstruments.ProgressUpdate = 100;
        }

        else if (CheckMarketType(avalibleInstruments) == MarketType.Futures)
        {
            // An unmatched timeframe becomes OneMinute here, as ConvertFuturesTimeFrame falls back
            // to it.
            var currentInterval = ConvertFuturesTimeFrame(timeFrame);

            // Futures candles are fetched in windows of 200 intervals, the most one futures
            // response holds.
            edTime = AddFutureTime(edTime, currentInterval, 200);

            for (int i = 0; i < int.MaxValue; i++)
            {
                if (avalibleInstruments.IsCancelLoad)
                    break;

                // With 200-interval windows, FiveMinutes covers 1000 minutes per request, so a
                // range of 3000 minutes takes three requests.
                if (edTime > dateEnd)
                    edTime = dateEnd;

                var kline = await kucoinRestApi.GetFuturesKlinesAsync(avalibleInstruments.ShortName, currentInterval, stTime, edTime);
                if (kline.Success && kline.Data.Any())
                {
                    if (stTime == edTime)
                        break;

                    stTime = edTime;
                    // Returned data can overlap the next window, and the later filter does not
                    // remove duplicates.
                    edTime = AddFutureTime(edTime, currentInterval, 200);

                    if (kline.Data != null)
                        klines.AddRange(kline.Data);
                    avalibleInstruments.SetProgress(stTime, realStartTime, realEndTime);
                }
                else if (kline.Success && !kline.Data.Any())
                {
                    if (stTime == edTime)
                        break;

                    stTime = edTime;
                    edTime = AddFutureTime(edTime, currentInterval, 200);

                    avalibleInstruments.SetProgress(stTime, realStartTime, realEndTime);
                }
                else if (!kline.Success)
                {
                    break;
                }

                // Same exit test as the spot loop; after a clipped final window, stTime equals
                // dateEnd.
                if (dateEnd == stTime)
                    break;
            }

            // The futures result gets the same filter and ordering as spot, so both markets return
            // candles sorted by time.
            List<CandleModel> response = klines.Where(x => x.TradeDateTime <= dateEnd && x.Volume > 0).OrderBy(x => x.TradeDateTime).ToList();

            candles.Candle = new List<CandleModel>(response);
            // Progress is set to 100 after a cancelled or failed download as well as a complete
            // one.
            avalibleInstruments.ProgressUpdate = 100;
        }

        return candles;
    }

    /// <summary>
    /// Returns time shifted by limit intervals of the given length. For example, FourHours with
    /// limit 1000 gives 4000 hours.
    /// </summary>
    public DateTime AddSpotTime(DateTime time, KlineInterval timeFrame, int limit)
    {
        if (timeFrame == KlineInterval.OneMinute) return time.AddMinutes(limit);
        if (timeFrame == KlineInterval.FiveMinutes) return time.AddMinutes(5 * limit);
        if (timeFrame == KlineInterval.FifteenMinutes) return time.AddMinutes(15 * limit);
        if (timeFrame == KlineInterval.ThirtyMinutes) return time.AddMinutes(30 * limit);
        if (timeFrame == KlineInterval.OneHour) return time.AddHours(limit);
        if (timeFrame == KlineInterval.FourHours) return time.AddHours(4 * limit);
        if (timeFrame == KlineInterval.OneDay) return time.AddDays(limit);
        if (timeFrame == KlineInterval.OneWeek) return time.AddDays(7 * limit);

        // Any interval not listed is treated as one minute per step.
        return time.AddMinutes(limit);
    }

    /// <summary>
    /// Same arithmetic as AddSpotTime for the futures interval enum; the candle loops pass 200 here
    /// instead of 1000.
    /// </summary>
    public DateTime AddFutureTime(DateTime time, FuturesKlineInterval timeFrame, int limit)
    {
        if (timeFrame == FuturesKlineInterval.OneMinute) return time.AddMinutes(limit);
        if (timeFrame == FuturesKlineInterval.FiveMinutes) return time.AddMinutes(5 * limit);
        if (timeFrame == FuturesKlineInterval.FifteenMinutes) return time.AddMinutes(15 * limit);
        if (timeFrame == FuturesKlineInterval.ThirtyMinutes) return time.AddMinutes(30 * limit);
        if (timeFrame == FuturesKlineInterval.OneHour) return time.AddHours(limit);
        if (timeFrame == FuturesKlineInterval.FourHours) return time.AddHours(4 * limit);
        if (timeFrame == FuturesKlineInterval.OneDay) return time.AddDays(limit);
        if (timeFrame == FuturesKlineInterval.OneWeek) return time.AddDays(7 * limit);

        return time.AddMinutes(limit);
    }

    /// <summary>
    /// Drops every '-' from the ticker, so "BTC-USDT" becomes "BTCUSDT". This is applied to futures
    /// symbols as well as spot.
    /// </summary>
    public static string FormatSpotSymbol(string ticker)
    {
        string result = string.Empty;

        foreach (char item in ticker)
        {
            if (item != '-')
                result += item;
        }

        return result;
    }

    /// <summary>
    /// Replaces both sides of the stored book with the levels in the message. The projections are
    /// lazy, so they are evaluated when the glass handler reads Asks and Bids.
    /// </summary>
    private void HandleOrderBookUpdate(string symbol, KucoinStreamOrderBookChanged changes)
    {
        // The indexer requires a stored book for symbol, which SubscribeToGlass adds before
        // linking any handler.
        _orderBooks[symbol].Asks = changes.Asks.Select(x => new KucoinOrderBookEntry()
        {
            Price = x.Price,
            Quantity = x.Quantity,
        });

        _orderBooks[symbol].Bids = changes.Bids.Select(x => new KucoinOrderBookEntry()
        {
            Price = x.Price,
            Quantity = x.Quantity,
        });
    }

    /// <summary>
    /// Returns true only when ClassCode exactly equals the constant for the requested market. Any
    /// other marketType returns false.
    /// </summary>
    public static bool IsMarketTypeMatches(AvalibleInstrumentsModel model, MarketType marketType)
    {
        if (marketType == MarketType.Spot)
        {
            if (model.ClassCode == SPOT)
            {
                return true;
            }
        }
        else if (marketType == MarketType.Futures)
        {
            if (model.ClassCode == FUTURES)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Maps a model's class code to a market type, and exact matches are required.
    /// </summary>
    public static MarketType CheckMarketType(AvalibleInstrumentsModel model)
    {
        if (model.ClassCode == SPOT)
            return MarketType.Spot;
        else if (model.ClassCode == FUTURES)
            return MarketType.Futures;

        // Any class code other than the two constants falls back to spot.
        return MarketType.Spot;
    }

    /// <summary>
    /// Maps the download timeframe to the spot interval enum.
    /// </summary>
    KlineInterval ConvertSpotTimeFrame(EnumTimeFrameDownLoad timeFrame)
    {
        if (timeFrame == EnumTimeFrameDownLoad.Minutes1) return KlineInterval.OneMinute;
        if (timeFrame == EnumTimeFrameDownLoad.Minutes5) return KlineInterval.FiveMinutes;
        if (timeFrame == EnumTimeFrameDownLoad.Minutes15) return KlineInterval.FifteenMinutes;
        if (timeFrame == EnumTimeFrameDownLoad.Minutes30) return KlineInterval.ThirtyMinutes;
        if (timeFrame == EnumTimeFrameDownLoad.Hour1) return KlineInterval.OneHour;
        if (timeFrame == EnumTimeFrameDownLoad.Hour4) return KlineInterval.FourHours;
        if (timeFrame == EnumTimeFrameDownLoad.Day) return KlineInterval.OneDay;
        if (timeFrame == EnumTimeFrameDownLoad.Week) return KlineInterval.OneWeek;

        // An unlisted timeframe returns default, the enum's zero value.
        return default;
    }

    /// <summary>
    /// Maps the download timeframe to the futures interval enum.
    /// </summary>
    FuturesKlineInterval ConvertFuturesTimeFrame(EnumTimeFrameDownLoad timeFrame)
    {
        if (timeFrame == EnumTimeFrameDownLoad.Minutes1) return FuturesKlineInterval.OneMinute;
        if (timeFrame == EnumTimeFrameDownLoad.Minutes5) return FuturesKlineInterval.FiveMinutes;
        if (timeFrame == EnumTimeFrameDownLoad.Minutes15) return FuturesKlineInterval.FifteenMinutes;
        if (timeFrame == EnumTimeFrameDownLoad.Minutes30) return FuturesKlineInterval.ThirtyMinutes;
        if (timeFrame == EnumTimeFrameDownLoad.Hour1) return FuturesKlineInterval.OneHour;
        if (timeFrame == EnumTimeFrameDownLoad.Hour4) return FuturesKlineInterval.FourHours;
        if (timeFrame == EnumTimeFrameDownLoad.Day) return FuturesKlineInterval.OneDay;
        if (timeFrame == EnumTimeFrameDownLoad.Week) return FuturesKlineInterval.OneWeek;

        // Unlike the spot mapping, an unlisted timeframe here becomes OneMinute explicitly.
        return FuturesKlineInterval.OneMinute;
    }
}
