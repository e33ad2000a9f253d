/*
 * Connects an exchange's spot and perpetual futures APIs to the trading terminal. REST replies and
 * socket messages become the terminal's securities, orders, deals, money limits, positions,
 * order-book glasses and candles. The constructors build a REST client and a socket client: REST
 * calls load tickers, account state and candle history, while socket subscriptions fill TPL
 * Dataflow buffers. ActionBlocks linked to those buffers here convert each message and push the
 * result onto the terminal's queues. The market type given at construction picks the spot or
 * futures branch of the private-data, order and cancel methods. Futures sizes arrive as contract
 * counts and are converted with the QuantoMultiplier of the matching entry in the static
 * GateioConnector.futureTickers list, which GetTickersAsync refreshes, so futures conversions rely
 * on tickers having been loaded first.
 */
using GateIoConnector.Gateio.Net.Objects.Models.Rest.PerpetualFutures;
using GateIoConnector.Gateio.Net.Objects.Models.Rest.Spot;
using GateIoConnector.Gateio.Net.Objects.Models.Socket.Spot;
using GateIoConnector.Gateio.Net.Objects.Models.Rest;
using global::Connector.CryptoExchanges.Gateio.Models;
using BelbeNor;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using PRIVALIN.Resources;
using Adapter;
using Adapter.Model;
using CryptoCon.Gateio.Gateio.Net.Enums;
using CryptoCon.Gateio.Gateio.Net.Objects.Models;
using System.Net.NetworkInformation;
using GateIoConnector.Gateio.Net.Objects.Models.Rest.PerpetualFutures;
using GateIoConnector.Gateio.Net.Enums;
using GateIoConnector.Gateio.Net.Objects.Models.Rest.Spot;
using GateIoConnector.Gateio.Net.Objects.Models.Socket.PerpetualFutures;
using Connector.Logger;
using Connector.Logger.Models;
using GateIoConnector.Gateio.Net.Objects.Models.Rest.Spot;

namespace Connector.CryptoExchanges.Gateio;

/// <summary>
/// Each instance is bound to one key pair and one market type. The SPOT and FUTURES strings serve
/// both as the ClassCode set on the securities, orders, deals and positions produced here and as
/// the exchange name written to logs and money limits.
/// </summary>
public class GateioWrapper
{
    /// <summary>
    /// Both clients are public and created in the constructors; in the keyed constructor the socket
    /// client also receives this REST client and the terminal.
    /// </summary>
    public GateioRest gateioRest;
    public GateioSocket gateioSocket;
    /// <summary>
    /// Stays null when the public-only constructor is used; otherwise it is copied as Account onto
    /// the orders, deals, money limits and positions this class builds.
    /// </summary>
    private string _key;
    private string _secret;
    /// <summary>
    /// Decides which branch private subscriptions, REST account loads, order placement and cancels
    /// take; instruments whose class code belongs to the other market are skipped in those loops.
    /// </summary>
    private TypeMarket _typeMarket;
    private AbstractTerminal _abstractTerminal;
    private string _exchange;
    /// <summary>
    /// Local copy of each spot order book, keyed by the instrument objects given to
    /// SubscribeToGlass and looked up with that type's own equality. Filled from a REST snapshot,
    /// changed by stream updates through ApplyLevels, and emptied per instrument by
    /// UnSubscribeOrderBook or entirely by UnsubscribeAll.
    /// </summary>
    private Dictionary<AvalibleInstrumentsModel, IOrderBook> _orderBooks;
    public const string SPOT = "Gateio (Spot)";
    public const string FUTURES = "Gateio (Futures)";
    /// <summary>
    /// Sink for user-facing status text, such as the delisting notice posted by RemoveSymbol; the
    /// same object is handed to both clients.
    /// </summary>
    private QueueMessage _queueMessage;

    /// <summary>
    /// Keyed constructor for private access: the key pair and market type are kept for stamping
    /// produced objects and for choosing spot or futures branches.
    /// </summary>
    public GateioWrapper(string pub, string sec, TypeMarket typeMarketUser, QueueMessage queueMessage, AbstractTerminal abstractTerminal)
    {
        _key = pub;
        _secret = sec;
        _typeMarket = typeMarketUser;
        _abstractTerminal = abstractTerminal;
        _queueMessage = queueMessage;
        _orderBooks = new Dictionary<AvalibleInstrumentsModel, IOrderBook>();

        // The REST client is created first because the socket client takes it as a constructor
        // argument.
        gateioRest = new GateioRest(pub, sec, typeMarketUser, queueMessage);
        gateioSocket = new GateioSocket(pub, sec, typeMarketUser, queueMessage, abstractTerminal, gateioRest);
    }

    /// <summary>
    /// Public-only constructor: the key, secret and market type keep their default values, and both
    /// clients are built from the message queue without credentials.
    /// </summary>
    public GateioWrapper(QueueMessage queueMessage, AbstractTerminal abstractTerminal)
    {
        _abstractTerminal = abstractTerminal;
        _queueMessage = queueMessage;
        _orderBooks = new Dictionary<AvalibleInstrumentsModel, IOrderBook>();
        gateioRest = new GateioRest(queueMessage);
        gateioSocket = new GateioSocket(queueMessage, abstractTerminal);
    }

    /// <summary>
    /// Removes each given symbol of one class code from the caller's instrument list in place, then
    /// tells the user through the queue and writes a log entry. Symbols that are not present are
    /// ignored. FindIndex returns only the first match, so if the list holds the same ShortName and
    /// class code twice, one entry is removed per call.
    /// </summary>
    private void RemoveSymbol(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, IEnumerable<string> exceptedSymbols, string classCode)
    {
        foreach (var item in exceptedSymbols)
        {
            var index = avalibleInstrumentsModels.FindIndex(x => x.ShortName == item && x.ClassCode == classCode);
            if (index != -1)
            {
                avalibleInstrumentsModels.RemoveAt(index);
                _queueMessage.PostMessage($"{classCode}: {LanguageModel.GetString(LanguageBaseKeys.DelistingSymbolKey)} [{item}]");
                ConnectorLogger.WriteLog(new MessageModel
                {
                    ActionName = "Delete symbol",
                    ActionTime = DateTime.UtcNow,
                    ExchangeName = classCode,
                    Message = $"Symbol: {item}"
                });
            }
        }
    }

    /// <summary>
    /// Compares the spot instruments in the caller's list with the symbols the exchange just
    /// returned, logs the full current spot set, and removes each spot instrument the exchange no
    /// longer lists. Futures entries in the list are untouched.
    /// </summary>
    private void CheckSpotDelistingSymbols(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, IEnumerable<string> symbols)
    {
        var spotSymbol = avalibleInstrumentsModels.Where(x => x.ClassCode == SPOT).Select(x => x.ShortName).ToList();
        // With no spot instruments in the list there is nothing to compare, so neither the log
        // entry nor any removal happens.
        if (!spotSymbol.Any()) return;

        ConnectorLogger.WriteLog(new MessageModel
        {
            ActionName = "Added symbols",
            ActionTime = DateTime.UtcNow,
            ExchangeName = SPOT,
            Message = $"Symbols ({spotSymbol.Count}): {string.Join(',', spotSymbol)}"
        });
        // Except keeps the instruments missing from the exchange reply and drops duplicates. For
        // example, list spot [BTC_USDT, ETH_USDT] and reply [BTC_USDT, XRP_USDT] give [ETH_USDT];
        // XRP_USDT plays no part because only removal happens here.
        var exceptedSymbols = spotSymbol.Except(symbols).ToList();
        if (exceptedSymbols.Any())
        {
            RemoveSymbol(avalibleInstrumentsModels, exceptedSymbols, SPOT);
        }
    }

    /// <summary>
    /// Same check as the spot version, limited to FUTURES entries. The symbols passed in cover both
    /// BTC-settled and USDT-settled contracts, so a contract counts as listed if either settle
    /// reply contains it.
    /// </summary>
    private void CheckFutureDelistingSymbols(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, IEnumerable<string> symbols)
    {
        var futureSymbol = avalibleInstrumentsModels.Where(x => x.ClassCode == FUTURES).Select(x => x.ShortName).ToList();
        if (!futureSymbol.Any()) return;

        ConnectorLogger.WriteLog(new MessageModel
        {
            ActionName = "Added symbols",
            ActionTime = DateTime.UtcNow,
            ExchangeName = FUTURES,
            Message = $"Symbols ({futureSymbol.Count}): {string.Join(',', futureSymbol)}"
        });
        var exceptedSymbols = futureSymbol.Except(symbols).ToList();
        if (exceptedSymbols.Any())
        {
            RemoveSymbol(avalibleInstrumentsModels, exceptedSymbols, FUTURES);
        }
    }

    /// <summary>
    /// Builds the terminal's security list from three REST calls: spot tickers, BTC-settled futures
    /// tickers and USDT-settled futures tickers. Delisted instruments are pruned from the caller's
    /// list along the way, and the shared futures ticker list is refreshed. Each call is awaited
    /// with .Result, so the calling thread blocks until that reply arrives. The spot securities
    /// come first, then the BTC futures, then the USDT futures.
    /// </summary>
    public IEnumerable<Securities> GetTickersAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        // The spot delisting check below runs only when at least one ticker came back, so an empty
        // reply leaves the caller's list unchanged.
        var tickers = gateioRest.GetSpotTickersAsync().Result;

        //Check delesting symbol
        if (tickers.Count > 0)
            CheckSpotDelistingSymbols(avalibleInstrumentsModels, tickers.Select(x => x.Symbol));

        var securities = new List<Securities>();

        foreach (var item in tickers)
        {
            // Spot mapping: BaseActive takes the ticker's Quote upper-cased and QuotesBasis its
            // Base as given. LotSize is one unit of the last amount digit, e.g. AmountPrecision 4
            // gives 0.0001 through GetMinStep, MinAmount is the minimum base amount, and MaxAmount
            // is left at 0.
            var secSpot = new Securities
            {
                Symbol = item.Symbol.FormatSymbolName(),
                ClassCode = SPOT,
                IsCrypto = true,
                BaseActive = item.Quote.ToUpper(),
                ShortName = item.Symbol,
                QuotesBasis = item.Base,
                TradingStatus = LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey),
                Status = LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey),
                LotSize = GetMinStep(item.AmountPrecision),
                MinAmount = Convert.ToDouble(item.MinBaseAmount),
                MaxAmount = 0,
                LotSizeAccuracy = item.AmountPrecision,
                IsTrade = true
            };
            secSpot.Accuracy = item.Precision;//Точность цены до скольки знаков 0 или 1
            // Price step and point cost share the price precision, e.g. Precision 2 gives 0.01 for
            // both.
            secSpot.MinStep = GetMinStep(item.Precision);
            secSpot.PointCost = GetMinStep(item.Precision);
            securities.Add(secSpot);
        }

        // BTC-settled and USDT-settled contracts are fetched separately and then checked for
        // delisting together, so a contract missing from both lists is removed; two empty lists,
        // e.g. after failed calls, remove nothing.
        var tickersBtc = gateioRest.GetPerpetualFuturesTickersAsync(Settle.Btc).Result;
        var tickersUsdt = gateioRest.GetPerpetualFuturesTickersAsync(Settle.Usdt).Result;

        var symbols = new List<string>();
        symbols.AddRange(tickersBtc.Select(x => x.Symbol));
        symbols.AddRange(tickersUsdt.Select(x => x.Symbol));

        if (symbols.Count > 0)
            CheckFutureDelistingSymbols(avalibleInstrumentsModels, symbols);
        // Each refresh replaces the shared static list, so Find returns the latest entry.
        GateioConnector.futureTickers.Clear();
        // BTC-settled entries are added first, so if the same contract name appeared in both
        // settle lists, Find in the size conversions would return the BTC entry.
        GateioConnector.futureTickers.AddRange(tickersBtc);
        GateioConnector.futureTickers.AddRange(tickersUsdt);

        // BTC-settled futures: Symbol gets a _BTC suffix while ShortName keeps the exchange
        // contract name. BaseActive takes the part after the first underscore (GetBaseQuote's
        // second element) and QuotesBasis the part before it, e.g. BTC_USD gives USD and BTC.
        if (tickersBtc.Count > 0)
        {
            foreach (var item in tickersBtc)
            {
                (string quote, string baseAsset) = GetBaseQuote(item.Symbol);
                // Sizes are converted from contracts to units by QuantoMultiplier, e.g.
                // OrderSizeMin 1 and multiplier 0.0001 give LotSize and MinAmount 0.0001.
                // LotSizeAccuracy counts the characters after the decimal separator in that
                // value's current-culture text, checking both ',' and '.'. "0.0001" gives 4, while
                // a whole number such as 1 has no separator, yields -1 and is clamped to 0.
                var btcFut = new Securities
                {
                    Symbol = item.Symbol.FormatSymbolName() + "_BTC",
                    ClassCode = FUTURES,
                    IsCrypto = true,
                    BaseActive = baseAsset.ToUpper(),
                    ShortName = item.Symbol,
                    QuotesBasis = item.Symbol.Split("_").First(),
                    TradingStatus = LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey),
                    Status = LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey),
                    LotSize = Convert.ToDouble(item.OrderSizeMin * item.QuantoMultiplier),
                    MinAmount = Convert.ToDouble(item.OrderSizeMin * item.QuantoMultiplier),
                    MaxAmount = Convert.ToDouble(item.OrderSizeMax * item.QuantoMultiplier),
                    LotSizeAccuracy = Convert.ToDouble(item.OrderSizeMin * item.QuantoMultiplier).ToString().SkipWhile(x => x != ',' && x != '.').Count() - 1 <= 0 ? 0: Convert.ToDouble(item.OrderSizeMin * item.QuantoMultiplier).ToString().SkipWhile(x => x != ',' && x != '.').Count() - 1,
                    IsTrade = true
                };
                //Точность цены до скольки знаков 0 или 1
                btcFut.Accuracy = StepHelper.GetDecimalCount(Convert.ToDecimal(item.OrderPriceRound));
                // Price step and point cost both equal OrderPriceRound, e.g. 0.1, and Accuracy
                // above is derived from the same value.
                btcFut.MinStep = Convert.ToDouble(item.OrderPriceRound);
                btcFut.PointCost = Convert.ToDouble(item.OrderPriceRound);
                securities.Add(btcFut);
            }
        }

        if (tickersUsdt.Count > 0)
        {
            foreach (var item in tickersUsdt)
            {
                (string quote, string baseAsset) = GetBaseQuote(item.Symbol);
                // USDT-settled futures use the same mapping as the BTC ones, except that the
                // Symbol carries no suffix.
                var usdtFut = new Securities
                {
                    Symbol = item.Symbol.FormatSymbolName(),
                    ClassCode = FUTURES,
                    IsCrypto = true,
                    BaseActive = baseAsset.ToUpper(),
                    ShortName = item.Symbol,
                    QuotesBasis = item.Symbol.Split("_").First(),
                    TradingStatus = LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey),
                    Status = LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey),
                    LotSize = Convert.ToDouble(item.OrderSizeMin * item.QuantoMultiplier),
                    MinAmount = Convert.ToDouble(item.OrderSizeMin * item.QuantoMultiplier),
                    MaxAmount = Convert.ToDouble(item.OrderSizeMax * item.QuantoMultiplier),
                    LotSizeAccuracy = Convert.ToDouble(item.OrderSizeMin * item.QuantoMultiplier).ToString().SkipWhile(x => x != ',' && x != '.').Count() - 1 <= 0 ? 0 : Convert.ToDouble(item.OrderSizeMin * item.QuantoMultiplier).ToString().SkipWhile(x => x != ',' && x != '.').Count() - 1,
                    IsTrade = true
                };
                //Точность цены до скольки знаков 0 или 1
                usdtFut.Accuracy = StepHelper.GetDecimalCount(Convert.ToDecimal(item.OrderPriceRound));
                usdtFut.MinStep = Convert.ToDouble(item.OrderPriceRound);
                usdtFut.PointCost = Convert.ToDouble(item.OrderPriceRound);
                securities.Add(usdtFut);
            }
        }
        return securities;
    }

    /// <summary>
    /// Called only after every public channel subscription has completed; see
    /// SubscribeToPublicChannels.
    /// </summary>
    private void SubscribeToEvent()
    {
        gateioSocket.SubscribeToPublicEvent();
    }

    /// <summary>
    /// Starts the trade and instrument subscriptions, and the order book one when asked, all
    /// concurrently. The call blocks until all of them have finished, and only then calls the
    /// socket's public event subscription. If any task fails, Task.WaitAll throws an
    /// AggregateException and the event subscription is not reached.
    /// </summary>
    public void SubscribeToPublicChannels(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, bool? isOrderBookConnect)
    {
        var tasks = new List<Task>() { SubscribeToTradesAsync(avalibleInstrumentsModels), SubcribeToInstrumentsAsync(avalibleInstrumentsModels) };
        // Order books are subscribed only when the flag is explicitly true; null counts as false.
        if (isOrderBookConnect != null && (bool)isOrderBookConnect)
        {
            tasks.Add(SubscribeToGlass(avalibleInstrumentsModels));
        }
        Task.WaitAll(tasks.ToArray());

        SubscribeToEvent();
    }

    /// <summary>
    /// Private channels are limited to the account update subscription, which also links the order,
    /// trade, balance and position handlers; the call blocks until it completes.
    /// </summary>
    public void SubscribePrivate(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
    {
        var tasks = new List<Task>()
        {
            SubscribeToAccountUpdateAsync(avalibleInstrumentsModel),
        };

        Task.WaitAll(tasks.ToArray());
    }

    /// <summary>
    /// Loads account state over REST. Balances and open positions are always loaded; open orders,
    /// recent trades and order history only when isGetDealOrder is true. All loads run concurrently
    /// and the call blocks until each has finished; a failure in any of them surfaces as an
    /// AggregateException from Task.WaitAll.
    /// </summary>
    public void GetUserData(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, bool isGetDealOrder)
    {
        var tasks = new List<Task>()
        {
            GetBalancesAsync(),
            GetOpenPositions(),
        };

        if (isGetDealOrder)
        {
            tasks.AddRange(new List<Task>
            {
                 GetOpenOrdersAsync(avalibleInstrumentsModels),
                 GetAllUserTrades(avalibleInstrumentsModels, 300),
                 GetAllHistoryOrdersAsync(avalibleInstrumentsModels),
             });
        }

        Task.WaitAll(tasks.ToArray());
    }
    /// <summary>
    /// Subscribes the socket to private channels, then links one ActionBlock to each order buffer
    /// and each trade buffer of the active market's instruments. One balance block is linked as
    /// well, and for futures one position block. Each block converts exchange messages into
    /// terminal objects, enqueues them on the terminal and logs them.
    /// </summary>
    public async Task SubscribeToAccountUpdateAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
    {
        // The socket subscription is awaited first; the linking below then looks up each
        // instrument's buffers by its ShortName.
        await gateioSocket.SubscribeToAccountUpdateAsync(avalibleInstrumentsModel);
        if (_typeMarket == TypeMarket.Spot)
        {
            foreach (var symbol in avalibleInstrumentsModel)
            {
                // Only SPOT instruments get handlers in the spot branch; futures entries in the
                // same list are skipped.
                if (symbol.ClassCode != SPOT) continue;
                // Each handler captures its own instrument, so ClassCode on the produced orders
                // comes from the instrument, while Symbol is formatted from the message's currency
                // pair.
                var bufferOrderUpdate = new ActionBlock<IEnumerable<OrderUpdate>>(x =>
                {
                    foreach (var item in x)
                    {
                        // A Put event is a newly placed order and is enqueued as Active, stamped
                        // with its creation time, or the default time when none is given.
                        if (item.Event == SpotOrderEvent.Put)
                        {
                            Orders order = new Orders
                            {
                                Status = EnumOrderStatus.Active,
                                Account = _key,
                                ClientCode = _secret,
                                QuantityRemaining = Convert.ToDouble(item.Left),
                                OrderId = item.Id == null ? string.Empty : item.Id.ToString(),
                                Symbol = item.CurrencyPair.FormatSymbolName(),
                                Price = Convert.ToDouble(item.Price),
                                UserId = item.Text == null ? string.Empty : item.Text.ToString(),
                                ClassCode = symbol.ClassCode,
                                Quantity = Convert.ToDouble(item.Amount),
                                Operation = item.Side == OrderSide.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                                Time = item.CreateTime.GetValueOrDefault()
                            };
                            _abstractTerminal.QueueOrders.Enqueue(order);

                            var message = new MessageModel
                            {
                                ActionName = "Socket (User order)",
                                ActionTime = item.CreateTime is null ? DateTime.UtcNow : (DateTime)item.CreateTime,
                                ExchangeName = SPOT,
                                Message = $"Symbol: {item.CurrencyPair.FormatSymbolName()}, " +
                                $"Status: {EnumOrderStatus.Active}, " +
                                $"Number: {item.Id}," +
                                $"Id: {item.Text ?? string.Empty}, " +
                                $"Balance: {item.Left}, Quantity: {item.Amount}, Operation: {item.Side}"
                            };

                            ConnectorLogger.WriteLog(message);
                        }

                        else if (item.Event == SpotOrderEvent.Update)
                        {
                            // Update events are enqueued with the update time instead of the
                            // creation time; the log entry still uses the creation time, falling
                            // back to the current UTC time.
                            Orders order = new Orders
                            {
                                Account = _key,
                                ClientCode = _secret,
                                QuantityRemaining = Convert.ToDouble(item.Left),
                                OrderId = item.Id == null ? string.Empty : item.Id.ToString(),
                                Symbol = item.CurrencyPair.FormatSymbolName(),
                                Price = Convert.ToDouble(item.Price),
                                UserId = item.Text == null ? string.Empty : item.Text.ToString(),
                                ClassCode = symbol.ClassCode,
                                Quantity = Convert.ToDouble(item.Amount),
                                Operation = item.Side == OrderSide.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                                Time = item.UpdateTime.GetValueOrDefault()
                            };
                            _abstractTerminal.QueueOrders.Enqueue(order);
                            var message = new MessageModel
                            {
                                ActionName = "Socket (User order)",
                                ActionTime = item.CreateTime is null ? DateTime.UtcNow : (DateTime)item.CreateTime,
                                ExchangeName = SPOT,
                                Message = $"Symbol: {item.CurrencyPair.FormatSymbolName()}, " +
                                $"Status: {EnumOrderStatus.Active}, " +
                                $"Number: {item.Id}," +
                                $"Id: {item.Text ?? string.Empty}, " +
                                $"Balance: {item.Left}, Quantity: {item.Amount}, Operation: {item.Side}"
                            };
                            ConnectorLogger.WriteLog(message);
                        }

                        else if (item.Event == SpotOrderEvent.Finish)
                        {
                            // A finished order with nothing left is treated as fully executed
                            // (Performed); any remainder is reported as Cancel. For example,
                            // Amount 1 and Left 0.4 at finish give Cancel with QuantityRemaining
                            // 0.4.
                            if (item.Left == 0)
                            {
                                Orders order = new Orders
                                {
                                    Status = EnumOrderStatus.Performed,
                                    Account = _key,
                                    ClientCode = _secret,
                                    QuantityRemaining = Convert.ToDouble(item.Left),
                                    OrderId = item.Id == null ? string.Empty : item.Id.ToString(),
                                    Symbol = item.CurrencyPair.FormatSymbolName(),
                                    Price = Convert.ToDouble(item.Price),
                                    UserId = item.Text == null ? string.Empty : item.Text.ToString(),
                                    ClassCode = symbol.ClassCode,
                                    Quantity = Convert.ToDouble(item.Amount),
                                    Operation = item.Side == OrderSide.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                                    Time = item.UpdateTime.GetValueOrDefault()
                                };
                                _abstractTerminal.QueueOrders.Enqueue(order);
                                var message = new MessageModel
                                {
                                    ActionName = "Socket (User order)",
                                    ActionTime = item.CreateTime is null ? DateTime.UtcNow : (DateTime)item.CreateTime,
                                    ExchangeName = SPOT,
                                    Message = $"Symbol: {item.CurrencyPair.FormatSymbolName()}, " +
                                    $"Status: {EnumOrderStatus.Performed}, " +
                                    $"Number: {item.Id}," +
                                    $"Id: {item.Text ?? string.Empty}, " +
                                    $"Balance: {item.Left}, Quantity: {item.Amount}, Operation: {item.Side}"
                                };
                                ConnectorLogger.WriteLog(message);
                            }
                            else
                            {
                                Orders order = new Orders
                                {
                                    Status = EnumOrderStatus.Cancel,
                                    Account = _key,
                                    ClientCode = _secret,
                                    QuantityRemaining = Convert.ToDouble(item.Left),
                                    OrderId = item.Id == null ? string.Empty : item.Id.ToString(),
                                    Symbol = item.CurrencyPair.FormatSymbolName(),
                                    Price = Convert.ToDouble(item.Price),
                                    UserId = item.Text == null ? string.Empty : item.Text.ToString(),
                                    ClassCode = symbol.ClassCode,
                                    Quantity = Convert.ToDouble(item.Amount),
                                    Operation = item.Side == OrderSide.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                                    Time = item.UpdateTime.GetValueOrDefault()
                                };
                                _abstractTerminal.QueueOrders.Enqueue(order);

                                var message = new MessageModel
                                {
                                    ActionName = "Socket (User order)",
                                    ActionTime = item.CreateTime is null ? DateTime.UtcNow : (DateTime)item.CreateTime,
                                    ExchangeName = SPOT,
                                    Message = $"Symbol: {item.CurrencyPair.FormatSymbolName()}, " +
                                    $"Status: {EnumOrderStatus.Cancel}, " +
                                    $"Number: {item.Id}," +
                                    $"Id: {item.Text ?? string.Empty}, " +
                                    $"Balance: {item.Left}, Quantity: {item.Amount}, Operation: {item.Side}"
                                };
                                ConnectorLogger.WriteLog(message);
                            }
                        }
                    }
                });

                // Links this symbol's order buffer to the handler, which processes one batch of
                // updates per message it receives.
                gateioSocket.BufferSpotOrderUpdate[symbol.ShortName].LinkTo(bufferOrderUpdate);

                // Spot trades: Volume is amount times price, e.g. 0.5 at 20000 gives 10000, and
                // IsMaker is true only for the exact role text "maker".
                var bufferTradeUpdate = new ActionBlock<IEnumerable<UserTradeUpdate>>(x =>
                {
                    foreach (var item in x)
                    {
                        var deal = new Deal
                        {
                            Account = _key,
                            ClientCode = _secret,
                            ClassCode = symbol.ClassCode,
                            Price = Convert.ToDouble(item.Price),
                            Symbol = item.CurrencyPair.FormatSymbolName(),
                            OrderId = item.OrderId == null ? string.Empty : item.OrderId.ToString(),
                            Operation = item.Side == OrderSide.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                            TradeId = item.Id == null ? string.Empty : item.Id.ToString(),
                            DateTrade = item.CreateTime.GetValueOrDefault(),
                            Quantity = Convert.ToDouble(item.Amount),
                            Volume = Convert.ToDouble(item.Amount * item.Price),
                            IsMaker = item.Role == "maker" ? true : false
                        };
                        _abstractTerminal.QueueDeals.Enqueue(deal);

                        var message = new MessageModel
                        {
                            ActionName = "Socket (User trade)",
                            ActionTime = item.CreateTime is null ? DateTime.UtcNow : (DateTime)item.CreateTime,
                            ExchangeName = SPOT,
                            Message = $"Symbol: {item.CurrencyPair.FormatSymbolName()}, " +
                            $"Order: {item.OrderId}," +
                            $"NumberTrade: {item.Id}, " +
                            $"Volume: {item.Amount * item.Price}, Quantity: {item.Amount}, Operation: {item.Side}"
                        };

                        ConnectorLogger.WriteLog(message);
                    }
                });

                gateioSocket.BufferSpotUserTradeUpdate[symbol.ShortName].LinkTo(bufferTradeUpdate);
            }

            //BufferSpotBalanceUpdate
            var bufferUpdate = new ActionBlock<IEnumerable<SpotBalanceUpdate>>(x =>
            {
                foreach (var item in x)
                {
                    // Each balance message becomes a money limit with the currency upper-cased,
                    // Balance from Total and FreeMoney from Available.
                    var moneyLimit = new MoneyLimit
                    {
                        ClientCode = _secret,
                        Account = _key,
                        Currency = item.Currency.ToUpper(),
                        Balance = Convert.ToDouble(item.Total),
                        FreeMoney = Convert.ToDouble(item.Available),
                        Exchange = SPOT
                    };
                    _abstractTerminal.AddMoneyLimit(moneyLimit);
                }
            });
            // One balance handler serves all spot instruments and is linked once, after the
            // per-symbol loop.
            gateioSocket.BufferSpotBalanceUpdate.LinkTo(bufferUpdate);
        }
        else if (_typeMarket == TypeMarket.Futures)
        {
            foreach (var symbol in avalibleInstrumentsModel)
            {
                // Futures branch: only FUTURES instruments get order and trade handlers.
                if (symbol.ClassCode != FUTURES) continue;
                // Futures order messages are logged first, whatever their finish state. Only the
                // BBO, Succeeded, Cancelled and Filled states then produce an order for the
                // terminal, and any other state is only logged.
                var bufferOrderUpdate = new ActionBlock<IEnumerable<PerpetualFuturesOrderUpdate>>(x =>
                {
                    foreach (var item in x)
                    {
                        var message = new MessageModel
                        {
                            ActionName = "Socket order status",
                            ActionTime = item.CreateTime is null ? DateTime.UtcNow : (DateTime)item.CreateTime,
                            ExchangeName = FUTURES,
                            Message = $"Status {item.Status}, Number: {item.Id}, Id: {item.Text ?? string.Empty}, Balance: {item.Left}, Quantity: {item.Size}, Operation: {(item.Size < 0 ? EnumOperation.Sell : EnumOperation.Buy)}"
                        };
                        ConnectorLogger.WriteLog(message);

                        // A BBO finish state is reported to the terminal as an Active order.
                        if (item.OrderOperationFinishedAs == PerpetualFuturesOrderFinishedAs.BBO)
                        {
                            // Sizes arrive as signed contract counts: the sign gives the side,
                            // with negative meaning Sell, and the magnitude is converted to units.
                            // For example, Size -20 with QuantoMultiplier 0.0001 gives a Sell of
                            // 0.002; Left is converted the same way.
                            var _order = new Orders
                            {
                                Status = EnumOrderStatus.Active,
                                Account = _key,
                                ClientCode = _secret,
                                QuantityRemaining = Math.Abs(Convert.ToDouble(ConvertOrderSizeToLot(symbol.ShortName, item.Left.GetValueOrDefault()))),
                                OrderId = item.Id == null ? string.Empty : item.Id.ToString(),
                                Symbol = item.Contract.FormatSymbolName(),
                                Price = Convert.ToDouble(item.Price),
                                UserId = item.Text == null ? string.Empty : item.Text.ToString(),
                                ClassCode = symbol.ClassCode,
                                Quantity = Math.Abs(Convert.ToDouble(ConvertOrderSizeToLot(symbol.ShortName, item.Size.GetValueOrDefault()))),
                                Operation = item.Size < 0 ? EnumOperation.Sell : EnumOperation.Buy,
                                Time = item.CreateTime == null ? DateTime.UtcNow : (DateTime)item.CreateTime
                            };
                            _abstractTerminal.QueueOrders.Enqueue(_order);

                            message = new MessageModel
                            {
                                ActionName = "Socket (User order)",
                                ActionTime = item.CreateTime is null ? DateTime.UtcNow : (DateTime)item.CreateTime,
                                ExchangeName = FUTURES,
                                Message = $"Symbol: {item.Contract.FormatSymbolName()}, " +
                                    $"Status: {EnumOrderStatus.Active}, " +
                                    $"Number: {item.Id}," +
                                    $"Id: {item.Text ?? string.Empty}, " +
                                    $"Balance: {item.Left}, Quantity: {item.Size}, Operation: {(item.Size < 0 ? EnumOperation.Sell : EnumOperation.Buy)}"
                            };
                            ConnectorLogger.WriteLog(message);
                        }

                        else if (item.OrderOperationFinishedAs == PerpetualFuturesOrderFinishedAs.Succeeded)
                        {
                            var order = new Orders
                            {
                                Account = _key,
                                ClientCode = _secret,
                                QuantityRemaining = Math.Abs(Convert.ToDouble(ConvertOrderSizeToLot(symbol.ShortName, item.Left.GetValueOrDefault()))),
                                OrderId = item.Id == null ? string.Empty : item.Id.ToString(),
                                Symbol = item.Contract.FormatSymbolName(),
                                Price = Convert.ToDouble(item.Price),
                                UserId = item.Text == null ? string.Empty : item.Text.ToString(),
                                ClassCode = symbol.ClassCode,
                                Quantity = Math.Abs(Convert.ToDouble(ConvertOrderSizeToLot(symbol.ShortName, item.Size.GetValueOrDefault()))),
                                Operation = item.Size < 0 ? EnumOperation.Sell : EnumOperation.Buy,
                                Time = item.CreateTime == null ? DateTime.UtcNow : (DateTime)item.CreateTime
                            };
                            _abstractTerminal.QueueOrders.Enqueue(order);
                            message = new MessageModel
                            {
                                ActionName = "Socket (User order)",
                                ActionTime = item.CreateTime is null ? DateTime.UtcNow : (DateTime)item.CreateTime,
                                ExchangeName = FUTURES,
                                Message = $"Symbol: {item.Contract.FormatSymbolName()}, " +
                                    $"Status: {EnumOrderStatus.Active}, " +
                                    $"Number: {item.Id}," +
                                    $"Id: {item.Text ?? string.Empty}, " +
                                    $"Balance: {item.Left}, Quantity: {item.Size}, Operation: {(item.Size < 0 ? EnumOperation.Sell : EnumOperation.Buy)}"
                            };

                            ConnectorLogger.WriteLog(message);
                        }

                        else if (item.OrderOperationFinishedAs == PerpetualFuturesOrderFinishedAs.Cancelled)
                        {
                            // A Cancelled finish state becomes Cancel, keeping the converted
                            // remaining size.
                            var order = new Orders
                            {
                                Status = EnumOrderStatus.Cancel,
                                Account = _key,
                                ClientCode = _secret,
                                QuantityRemaining = Math.Abs(Convert.ToDouble(ConvertOrderSizeToLot(symbol.ShortName, item.Left.GetValueOrDefault()))),
                                OrderId = item.Id == null ? string.Empty : item.Id.ToString(),
                                Symbol = item.Contract.FormatSymbolName(),
                                Price = Convert.ToDouble(item.Price),
                                UserId = item.Text == null ? string.Empty : item.Text,
                                ClassCode = symbol.ClassCode,
                                Quantity = Math.Abs(Convert.ToDouble(ConvertOrderSizeToLot(symbol.ShortName, item.Size.GetValueOrDefault()))),
                                Operation = item.Size < 0 ? EnumOperation.Sell : EnumOperation.Buy,
                                Time = item.CreateTime == null ? DateTime.UtcNow : (DateTime)item.CreateTime
                            };
                            _abstractTerminal.QueueOrders.Enqueue(order);

                            message = new MessageModel
                            {
                                ActionName = "Socket (User order)",
                                ActionTime = item.CreateTime is null ? DateTime.UtcNow : (DateTime)item.CreateTime,
                                ExchangeName = FUTURES,
                                Message = $"Symbol: {item.Contract.FormatSymbolName()}, " +
                                    $"Status: {EnumOrderStatus.Cancel}, " +
                                    $"Number: {item.Id}," +
                                    $"Id: {item.Text ?? string.Empty}, " +
                                    $"Balance: {item.Left}, Quantity: {item.Size}, Operation: {(item.Size < 0 ? EnumOperation.Sell : EnumOperation.Buy)}"
                            };
                            ConnectorLogger.WriteLog(message);
                        }

                        else if (item.OrderOperationFinishedAs == PerpetualFuturesOrderFinishedAs.Filled)
                        {
                            // A Filled finish state becomes Performed.
                            var order = new Orders
                            {
                                Status = EnumOrderStatus.Performed,
                                Account = _key,
                                ClientCode = _secret,
                                QuantityRemaining = Math.Abs(Convert.ToDouble(ConvertOrderSizeToLot(symbol.ShortName, item.Left.GetValueOrDefault()))),
                                OrderId = item.Id == null ? string.Empty : item.Id.ToString(),
                                Symbol = item.Contract.FormatSymbolName(),
                                Price = Convert.ToDouble(item.Price),
                                UserId = item.Text == null ? string.Empty : item.Text,
                                ClassCode = symbol.ClassCode,
                                Quantity = Math.Abs(Convert.ToDouble(ConvertOrderSizeToLot(symbol.ShortName, item.Size.GetValueOrDefault()))),
                                Operation = item.Size < 0 ? EnumOperation.Sell : EnumOperation.Buy,
                                Time = item.CreateTime == null ? DateTime.UtcNow : (DateTime)item.CreateTime
                            };
                            _abstractTerminal.QueueOrders.Enqueue(order);
                            message = new MessageModel
                            {
                                ActionName = "Socket (User order)",
                                ActionTime = item.CreateTime is null ? DateTime.UtcNow : (DateTime)item.CreateTime,
                                ExchangeName = FUTURES,
                                Message = $"Symbol: {item.Contract.FormatSymbolName()}, " +
                                    $"Status: {EnumOrderStatus.Performed}, " +
                                    $"Number: {item.Id}," +
                                    $"Id: {item.Text ?? string.Empty}, " +
                                    $"Balance: {item.Left}, Quantity: {item.Size}, Operation: {(item.Size < 0 ? EnumOperation.Sell : EnumOperation.Buy)}"
                            };
                            ConnectorLogger.WriteLog(message);
                        }
                    }
                });

                gateioSocket.BufferFuturesOrderUpdate[symbol.ShortName].LinkTo(bufferOrderUpdate);

                // Futures trades: Quantity is the absolute converted size, and Volume runs size
                // times price through the multiplier. For example, Size -20, Price 30000 and
                // multiplier 0.0001 give |-20 × 30000 × 0.0001| = 60. The side again comes from
                // the sign of Size.
                var bufferTradeUpdate = new ActionBlock<IEnumerable<PerpetualFuturesUserTradeUpdate>>(x =>
                {
                    foreach (var item in x)
                    {
                        var deal = new Deal
                        {
                            Account = _key,
                            ClientCode = _secret,
                            ClassCode = symbol.ClassCode,
                            Price = Convert.ToDouble(item.Price),
                            Symbol = item.Contract.FormatSymbolName(),
                            OrderId = item.OrderId == null ? string.Empty : item.OrderId.ToString(),
                            Operation = item.Size < 0 ? EnumOperation.Sell : EnumOperation.Buy,
                            TradeId = item.Id == null ? string.Empty : item.Id.ToString(),
                            DateTrade = item.CreateTime.GetValueOrDefault(),
                            Quantity = Math.Abs(Convert.ToDouble(ConvertOrderSizeToLot(symbol.ShortName, item.Size.GetValueOrDefault()))),
                            Volume = Math.Abs(Convert.ToDouble(ConvertOrderSizeToLot(symbol.ShortName, item.Size.GetValueOrDefault() * item.Price.GetValueOrDefault()))),
                            IsMaker = item.Role == "maker" ? true : false
                        };
                        _abstractTerminal.QueueDeals.Enqueue(deal);

                        var message = new MessageModel
                        {
                            ActionName = "Socket (User trade)",
                            ActionTime = item.CreateTime is null ? DateTime.UtcNow : (DateTime)item.CreateTime,
                            ExchangeName = FUTURES,
                            Message = $"Symbol: {item.Contract.FormatSymbolName()}, " +
                            $"Order: {item.OrderId}," +
                            $"NumberTrade: {item.Id}, " +
                            $"Volume: {item.Size * item.Price}, Quantity: {item.Size}, " +
                            $"Operation: {(item.Size < 0 ? EnumOperation.Sell : EnumOperation.Buy)}"
                        };

                        ConnectorLogger.WriteLog(message);
                    }
                });

                gateioSocket.BufferFuturesUserTradeUpdate[symbol.ShortName].LinkTo(bufferTradeUpdate);
            }

            //BufferFuturesBalanceUpdate
            var bufferBalance = new ActionBlock<IEnumerable<PerpetualFuturesBalance>>(x =>
            {
                foreach (var item in x)
                {
                    // Futures balance messages are recorded in USDT whatever the settle, and
                    // FreeMoney is the balance minus the latest change, e.g. Balance 105 and
                    // Change 5 give 100.
                    var moneyLimit = new MoneyLimit
                    {
                        ClientCode = _secret,
                        Account = _key,
                        Currency = "USDT",
                        Balance = Convert.ToDouble(item.Balance),
                        FreeMoney = Convert.ToDouble(item.Balance - item.Change),
                        Exchange = FUTURES
                    };
                    _abstractTerminal.AddMoneyLimit(moneyLimit);
                }
            });
            gateioSocket.BufferFuturesBalanceUpdate.LinkTo(bufferBalance);

            // Position updates keep the sign of the converted size, so a negative contract count
            // gives a negative Balance; the contract name from the message is used for the
            // multiplier lookup.
            var bufferPositionUpdate = new ActionBlock<IEnumerable<PerpetualFuturesPositionUpdate>>(x =>
            {
                foreach (var pos in x)
                {
                    var position = new PositionSymbol
                    {
                        Account = _key,
                        ClientCode = _secret,
                        ClassCode = FUTURES,
                        Symbol = pos.Contract.FormatSymbolName(),
                        NameSymbol = pos.Contract.FormatSymbolName(),
                        Balance = Convert.ToDouble(ConvertOrderSizeToLot(pos.Contract, pos.Size.GetValueOrDefault()))
                    };
                    _abstractTerminal.AddPosition(position);
                }
            });

            gateioSocket.BufferFuturesPositionsUpdate.LinkTo(bufferPositionUpdate);
        }
    }

    /// <summary>
    /// Subscribes trades for all given instruments and links a single handler to the shared trade
    /// buffer, so the ticks of every instrument pass through one block.
    /// </summary>
    private async Task SubscribeToTradesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
    {
        await gateioSocket.SubscribeToTradeUpdatesAsync(avalibleInstrumentsModel);

        var bufferTradeUpdate = new ActionBlock<GateioTick>(x =>
        {
            // Volume is the notional value (quantity times price) and Qty the traded quantity;
            // TradeNum is set to -1 and the symbol is upper-cased.
            _abstractTerminal.QueueTicks.Enqueue(new Tick
            {
                Volume = x.Volume * x.Price,
                Qty = x.Volume,
                TradeDateTime = x.Time.GetValueOrDefault(),
                Price = x.Price,
                IsBuy = x.OrderSide.Equals(OrderSide.Buy) ? true : false,
                Symbol = x.Symbol.ToUpper(),
                TradeNum = -1,
                ClassCode = x.ClassCode,
            });
        });
        gateioSocket.BufferTrades.LinkTo(bufferTradeUpdate);
    }

    /// <summary>
    /// Only spot instruments get order book subscriptions, and they are made one after another.
    /// The stream's changed levels are applied to the REST snapshot, and the top levels of each
    /// side go to the connector's glass.
    /// </summary>
    public async Task SubscribeToGlass(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, int levels = 50)
    {
        // An empty list returns at once without starting the background task.
        if (!avalibleInstrumentsModels.Any()) return;

        // Task.Run moves the sequential subscribe-and-snapshot loop off the caller's thread; the
        // returned task completes when each spot instrument is set up.
        await Task.Run(async () =>
        {
            foreach (var symbol in avalibleInstrumentsModels)
            {
                if (symbol.ClassCode == SPOT)
                {
                    // The socket subscription is awaited before the REST snapshot is taken, and
                    // the update handler is linked only after the snapshot is stored, so each
                    // applied update lands on a stored book. Assigning by key replaces any earlier
                    // book for the same instrument.
                    await gateioSocket.SubscribeToOrderBookUpdates(symbol, false);
                    _orderBooks[symbol] = await gateioRest.SpotOrderBookSnapshot(symbol);

                    var glassBlock = new ActionBlock<OrderBookUpdate>(x =>
                    {
                        // Once UnSubscribeOrderBook or UnsubscribeAll has removed the book, late
                        // updates are dropped here.
                        if (!_orderBooks.TryGetValue(symbol, out var book)) return;
                        ApplyLevels(book.Bids, x.Bids, true);
                        ApplyLevels(book.Asks, x.Asks, false);

                        // The glass takes at most levels entries per side from the sorted book:
                        // bids from the highest price, asks from the lowest. Ask quotations leave
                        // IsBuy at its default. The terminal is cast to GateioConnector to reach
                        // UpdateGlass, so it has to be that type.
                        var glass = new Glass { Symbol = symbol.Symbol, ClassCode = symbol.ClassCode };
                        glass.QuotationsBuy.AddRange(book.Bids.Take(levels).Select(l => new GlassQuotation { Price = Convert.ToDouble(l.Price), Qty = Convert.ToDouble(l.Quantity), IsBuy = true }));
                        glass.QuotationsSell.AddRange(book.Asks.Take(levels).Select(l => new GlassQuotation { Price = Convert.ToDouble(l.Price), Qty = Convert.ToDouble(l.Quantity) }));
                        ((GateioConnector)_abstractTerminal).UpdateGlass(glass);
                    });
                    gateioSocket.BufferSpotStreamOrderBook[symbol.ShortName].LinkTo(glassBlock);
                }
            }
        });
    }

    /// <summary>
    /// Puts the changed levels into one side of a book (quantity 0 removes the level) and keeps it
    /// sorted from the best price.
    /// </summary>
    private static void ApplyLevels(List<OrderBookEntry> side, List<OrderBookEntry> changes, bool isBid)
    {
        // Example: bids [100, 99] with changes 99→0 and 101→2. The first change removes 99 and
        // adds nothing, the second adds 101, giving [100, 101] before sorting.
        foreach (var change in changes)
        {
            side.RemoveAll(l => l.Price == change.Price);
            if (change.Quantity > 0)
                side.Add(change);
        }
        // Bids sort descending and asks ascending, so Take(levels) in the caller reads the best
        // prices first; the whole side is re-sorted after each batch, turning [100, 101] into
        // [101, 100].
        side.Sort((a, b) => isBid ? b.Price.CompareTo(a.Price) : a.Price.CompareTo(b.Price));
    }

    public async Task SubcribeToInstrumentsAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
    {
        await gateioSocket.SubscribeToInstrumentsAsync(avalibleInstrumentsModel);
    }

    /// <summary>
    /// Loads open orders over REST for each instrument of the active market, one request after
    /// another, and enqueues them on the terminal's order queue.
    /// </summary>
    private async Task GetOpenOrdersAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        await Task.Run(async () =>
        {
            // With an empty list nothing is requested or enqueued.
            if (avalibleInstrumentsModels.Count <= 0) return;
            foreach (var item in avalibleInstrumentsModels)
            {
                if (_typeMarket == TypeMarket.Spot && item.ClassCode == SPOT)
                {
                    var orders = await gateioRest.GetSpotOrdersAsync(item.ShortName, OrderStatus.Open);
                    if (orders.Any())
                    {
                        // Spot remaining quantity is the amount minus the filled total; the
                        // terminal symbol comes from the instrument, not from the reply.
                        var _orders = orders.Select(x => new Orders
                        {
                            Status = EnumOrderStatus.Active,
                            Account = _key,
                            ClientCode = _secret,
                            QuantityRemaining = Convert.ToDouble(x.Amount - x.FilledTotal),
                            OrderId = x.Id == null ? string.Empty : x.Id.ToString(),
                            Symbol = item.Symbol,
                            Price = Convert.ToDouble(x.Price),
                            UserId = x.Text == null ? string.Empty : x.Text.ToString(),
                            ClassCode = item.ClassCode,
                            Quantity = Convert.ToDouble(x.Amount),
                            Operation = x.Side == GateIoConnector.Gateio.Net.Enums.OrderSide.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                            Time = x.CreateTime.GetValueOrDefault()
                        });

                        // The projection is lazy: Any builds only the first order to test for one,
                        // and the loop then builds them all again for enqueuing.
                        if (_orders.Any())
                        {
                            foreach (var order in _orders)
                            {
                                _abstractTerminal.QueueOrders.Enqueue(order);
                            }
                        }
                    }
                }
                else if (_typeMarket == TypeMarket.Futures && item.ClassCode == FUTURES)
                {
                    
                    // Futures requests need the settle currency, read from the contract name's
                    // suffix by GetSettle.
                    var orders = await gateioRest.GetFuturesOrdersAsync(item.ShortName, GetSettle(item), OrderStatus.Open);
                    if (orders.Any())
                    {
                        // Status mapping: Finished and Filled gives Performed, a Cancelled finish
                        // gives Cancel, anything else Active. Sizes are converted from signed
                        // contracts as in the socket handlers.
                        var _orders = orders.Select(x => new Orders
                        {
                            Status = x.Status == OrderStatus.Finished && x.FinishAs == PerpetualFuturesOrderFinishedAs.Filled ? EnumOrderStatus.Performed : x.FinishAs == PerpetualFuturesOrderFinishedAs.Cancelled ? EnumOrderStatus.Cancel : EnumOrderStatus.Active,
                            Account = _key,
                            ClientCode = _secret,
                            QuantityRemaining = Math.Abs(Convert.ToDouble(ConvertOrderSizeToLot(item.ShortName, x.Left.GetValueOrDefault()))),
                            OrderId = x.Id == null ? string.Empty : x.Id.ToString(),
                            Symbol = item.Symbol,
                            Price = Convert.ToDouble(x.Price),
                            UserId = x.Text == null ? string.Empty : x.Text.ToString(),
                            ClassCode = item.ClassCode,
                            Quantity = Math.Abs(Convert.ToDouble(ConvertOrderSizeToLot(item.ShortName, x.Size.GetValueOrDefault()))),
                            Operation = x.Size < 0 ? EnumOperation.Sell : EnumOperation.Buy,
                            Time = x.CreateTime.GetValueOrDefault()
                        });

                        if (_orders.Any())
                        {
                            foreach (var order in _orders)
                            {
                                _abstractTerminal.QueueOrders.Enqueue(order);
                            }
                        }
                    }
                }
            }
        });
    }

    /// <summary>
    /// Loads the user's trades per instrument of the active market, one request after another, and
    /// enqueues a Deal for each trade.
    /// </summary>
    private async Task GetAllUserTrades(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, int limit = 300)
    {
        await Task.Run(async () =>
        {
            if (avalibleInstrumentsModels.Count <= 0) return;

            foreach (var item in avalibleInstrumentsModels)
            {
                if (_typeMarket == TypeMarket.Spot && item.ClassCode == SPOT)
                {
                    var trades = await gateioRest.GetSpotUserTradesAsync(item.ShortName);
                    foreach (var trade in trades)
                    {
                        var deal = new Deal
                        {
                            Account = _key,
                            ClientCode = _secret,
                            ClassCode = item.ClassCode,
                            Price = Convert.ToDouble(trade.Price),
                            Symbol = item.Symbol,
                            OrderId = trade.OrderId == null ? string.Empty : trade.OrderId.ToString(),
                            Operation = trade.Side == GateIoConnector.Gateio.Net.Enums.OrderSide.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                            TradeId = trade.Id == null ? string.Empty : trade.Id.ToString(),
                            DateTrade = trade.CreateTime.GetValueOrDefault(),
                            Quantity = Convert.ToDouble(trade.Amount),
                            Volume = Convert.ToDouble(trade.Amount * trade.Price),
                            IsMaker = trade.Role == GateIoConnector.Gateio.Net.Enums.Role.Maker ? true : false
                        };

                        _abstractTerminal.QueueDeals.Enqueue(deal);
                    }
                }
                else if (_typeMarket == TypeMarket.Futures && item.ClassCode == FUTURES)
                {
                    // Futures trades use the same contract conversion as the socket trade handler
                    // for Quantity and Volume, and the side comes from the sign of Size.
                    var trades = await gateioRest.GetFuturesUserTradesAsync(GetSettle(item), item.ShortName);
                    foreach (var trade in trades)
                    {
                        var deal = new Deal
                        {
                            Account = _key,
                            ClientCode = _secret,
                            ClassCode = item.ClassCode,
                            Price = Convert.ToDouble(trade.Price),
                            Symbol = item.Symbol,
                            OrderId = trade.OrderId == null ? string.Empty : trade.OrderId.ToString(),
                            Operation = trade.Size < 0 ? EnumOperation.Sell : EnumOperation.Buy,
                            TradeId = trade.Id == null ? string.Empty : trade.Id.ToString(),
                            DateTrade = trade.CreateTime.GetValueOrDefault(),
                            Quantity = Math.Abs(Convert.ToDouble(ConvertOrderSizeToLot(item.ShortName, trade.Size.GetValueOrDefault()))),
                            Volume = Math.Abs(Convert.ToDouble(ConvertOrderSizeToLot(item.ShortName, trade.Size.GetValueOrDefault() * trade.Price.GetValueOrDefault()))),
                            IsMaker = trade.Role == GateIoConnector.Gateio.Net.Enums.Role.Maker ? true : false
                        };

                        _abstractTerminal.QueueDeals.Enqueue(deal);
                    }
                }
            }
        });
    }

    /// <summary>
    /// Loads order history per instrument of the active market and enqueues each order; instruments
    /// of the other market are skipped.
    /// </summary>
    private async Task GetAllHistoryOrdersAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, int? limit = 300)
    {
        await Task.Run(async () =>
        {
            foreach(var item in avalibleInstrumentsModels)
            {
                if (_typeMarket == TypeMarket.Spot && item.ClassCode == SPOT)
                {
                    // ContinueWith starts the Finished request after the Open request completes
                    // and yields a nested task. The two awaits unwrap it, so orders holds the list
                    // from the Finished request.
                    var cancellOrders = await gateioRest.GetSpotOrdersAsync(item.ShortName, OrderStatus.Open)
                        .ContinueWith(x => gateioRest.GetSpotOrdersAsync(item.ShortName, OrderStatus.Finished));

                    var orders = await cancellOrders;

                    if (orders.Count > 0)
                    {
                        // Spot statuses: Open gives Active, Closed gives Performed and any other
                        // status gives Cancel; the order time is the last update time.
                        var _history = orders.Select(x => new Orders
                        {
                            Status = x.Status == GateIoConnector.Gateio.Net.Enums.OrderResultStatus.Open ? EnumOrderStatus.Active : x.Status == GateIoConnector.Gateio.Net.Enums.OrderResultStatus.Closed ? EnumOrderStatus.Performed : EnumOrderStatus.Cancel,
                            Account = _key,
                            ClientCode = _secret,
                            QuantityRemaining = Math.Abs(Convert.ToDouble(x.Left)),
                            OrderId = x.Id == null ? string.Empty : x.Id.ToString(),
                            Symbol = item.Symbol,
                            Price = Convert.ToDouble(x.Price),
                            UserId = x.Text == null ? string.Empty : x.Text.ToString(),
                            ClassCode = item.ClassCode,
                            Quantity = Math.Abs(Convert.ToDouble(x.Amount)),
                            Operation = x.Side == GateIoConnector.Gateio.Net.Enums.OrderSide.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                            Time = x.UpdateTime.GetValueOrDefault()
                        }).ToList();

                        _history.ForEach(x => _abstractTerminal.QueueOrders.Enqueue(x));
                    }
                }
                else if (_typeMarket == TypeMarket.Futures && item.ClassCode == FUTURES)
                {
                    // Futures history covers finished orders only: a Filled finish gives
                    // Performed, a Cancelled one Cancel, anything else Active.
                    var orders = await gateioRest.GetFuturesOrdersAsync(item.ShortName, GetSettle(item), OrderStatus.Finished);
                    if (orders.Count > 0)
                    {
                        var historyOrders = orders.Select(x => new Orders
                        {
                            Status = x.FinishAs == PerpetualFuturesOrderFinishedAs.Filled ? EnumOrderStatus.Performed : x.FinishAs == PerpetualFuturesOrderFinishedAs.Cancelled ? EnumOrderStatus.Cancel : EnumOrderStatus.Active,
                            Account = _key,
                            ClientCode = _secret,
                            QuantityRemaining = Math.Abs(Convert.ToDouble(ConvertOrderSizeToLot(item.ShortName, x.Left.GetValueOrDefault()))),
                            OrderId = x.Id == null ? string.Empty : x.Id.ToString(),
                            Symbol = item.Symbol,
                            Price = Convert.ToDouble(x.Price),
                            UserId = x.Text == null ? string.Empty : x.Text.ToString(),
                            ClassCode = item.ClassCode,
                            Quantity = Math.Abs(Convert.ToDouble(ConvertOrderSizeToLot(item.ShortName, x.Size.GetValueOrDefault()))),
                            Operation = x.Size < 0 ? EnumOperation.Sell : EnumOperation.Buy,
                            Time = x.CreateTime.GetValueOrDefault()
                        }).ToList();

                        historyOrders.ForEach(x => _abstractTerminal.QueueOrders.Enqueue(x));
                    }
                }
            }
        });
    }

    /// <summary>
    /// Loads balances over REST for the active market and adds each positive one to the terminal as
    /// a money limit.
    /// </summary>
    private async Task GetBalancesAsync()
    {
        await Task.Run(async () =>
        {
            if (_typeMarket == TypeMarket.Spot)
            {
                // The three spot balance requests run one after another, each awaited before the
                // next starts.
                var balances = new List<SpotBalance>
                {
                    await gateioRest.GetSpotBalanceAsync(BalanceCurrencies.Total),
                    await gateioRest.GetSpotBalanceAsync(BalanceCurrencies.Stacking),
                    await gateioRest.GetSpotBalanceAsync(BalanceCurrencies.Spot),
                };

                // Each reply is read from its Details.Spot entry, and Balance, EnterBalance and
                // FreeMoney all take that same amount.
                balances
                .Select(x => new MoneyLimit
                {
                    ClientCode = _secret,
                    Account = _key,
                    Currency = x.Details.Spot.Currency.ToUpper(),
                    Balance = Convert.ToDouble(x.Details.Spot.Amount),
                    EnterBalance = Convert.ToDouble(x.Details.Spot.Amount),
                    FreeMoney = Convert.ToDouble(x.Details.Spot.Amount),
                    Exchange = SPOT,
                })
                .ToList()
                .ForEach(x =>
                {
                    // Only positive balances reach the terminal.
                    if (x.Balance > 0)
                        _abstractTerminal.AddMoneyLimit(x);
                });
            }
            else if (_typeMarket == TypeMarket.Futures)
            {
                // USDT-settled and then BTC-settled futures accounts are fetched in turn.
                var balances = new List<PerpetualFuturesAccount>();

                balances.Add(await gateioRest.GetFuturesBalanceAsync(GateIoConnector.Gateio.Net.Enums.Settle.Usdt));
                balances.Add(await gateioRest.GetFuturesBalanceAsync(GateIoConnector.Gateio.Net.Enums.Settle.Btc));

                foreach (var item in balances)
                {
                    // A reply without a currency is skipped, as is any account whose total is not
                    // positive.
                    if (item.Currency != null)
                    {
                        var balance = new MoneyLimit
                        {
                            ClientCode = _secret,
                            Account = _key,
                            Currency = item.Currency?.ToUpper(),
                            Balance = Convert.ToDouble(item.Total),
                            EnterBalance = Convert.ToDouble(item.Total),
                            FreeMoney = Convert.ToDouble(item.Available),
                            Exchange = FUTURES,
                        };

                        if (balance.Balance > 0)
                            _abstractTerminal.AddMoneyLimit(balance);   
                    }
                }
            }
        });
    }

    /// <summary>
    /// Works only in futures mode: loads USDT-settled and BTC-settled positions and adds each one
    /// with a non-zero converted size. In spot mode it does nothing.
    /// </summary>
    private async Task GetOpenPositions()
    {
        await Task.Run(async () =>
        {
            if (_typeMarket == TypeMarket.Futures)
            {
                var usdtPositions = await gateioRest.GetFuturesPositionsAsync(Settle.Usdt);
                var btcPositions = await gateioRest.GetFuturesPositionsAsync(Settle.Btc);

                // NameSymbol keeps the raw contract name here, while the socket position handler
                // formats it.
                foreach (var pos in new List<List<PerpetualFuturesPosition>>() { usdtPositions, btcPositions })
                {
                    if (pos.Count > 0)
                    {
                        pos.Select(x => new PositionSymbol
                        {
                            Account = _key,
                            ClientCode = _secret,
                            ClassCode = FUTURES,
                            Symbol = x.Contract.FormatSymbolName(),
                            NameSymbol = x.Contract,
                            Balance = Convert.ToDouble(ConvertOrderSizeToLot(x.Contract, x.Size.GetValueOrDefault()))
                        }).ToList()
                        .ForEach(x =>
                        {
                            if (x.Balance != 0)
                                _abstractTerminal.AddPosition(x);
                        });
                    }
                }
            }
        });
    }

    /// <summary>
    /// Unsubscribes tickers, trades and order books concurrently and blocks until all three finish.
    /// </summary>
    public void UnSubscribePublicChannel(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        var tasks = new List<Task>()
        {

            UnSubscribeTickers(avalibleInstrumentsModels),
            UnSubscribeTrades(avalibleInstrumentsModels),
            UnSubscribeOrderBook(avalibleInstrumentsModels),
        };
        Task.WaitAll(tasks.ToArray());
    }

    private async Task UnSubscribeTrades(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        await gateioSocket.UnSubcribeToTradesTickerAsync(avalibleInstrumentsModels);
    }

    private async Task UnSubscribeTickers(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        await gateioSocket.UnSubcribeToTickerAsync(avalibleInstrumentsModels);
    }

    private async Task UnSubscribeOrderBook(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        await gateioSocket.UnSubcribeToOrderBookAsync(avalibleInstrumentsModels);
        // Local books are dropped only after the socket unsubscribe completes; instruments without
        // a book are ignored by Remove.
        avalibleInstrumentsModels.ForEach(x => _orderBooks.Remove(x));
    }

    public async Task UnSubscribeToAccountUpdateAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        await gateioSocket.UnSubscribeToAccountAsync(avalibleInstrumentsModels);
    }

    public async Task UnSubscribeToOrdersAndTradesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        await gateioSocket.UnSubscribeToOrdersAndTradesAsync(avalibleInstrumentsModels);
    }

    /// <summary>
    /// Unsubscribes everything on the socket first, then drops every local order book.
    /// </summary>
    public async Task UnsubscribeAll()
    {
       await gateioSocket.UnSubcribeAllAsync();
        _orderBooks.Clear();
    }

    /// <summary>
    /// Spot orders are sent only when both the market type and the class code are spot, with the
    /// quantity in units. In futures mode CalcOrderSize turns the quantity into a whole contract
    /// count and orderType is not passed on. A null price goes to the REST client unchanged.
    /// </summary>
    public async Task PlaceOrderAsync(ParamOfTransactionModel paramOfTransaction, string symbol, OrderSide orderside, OrderType orderType, TimeInForce timeInForce, decimal quantity, string clientId, decimal? price = null)
    {
        if(_typeMarket == TypeMarket.Spot && paramOfTransaction.ClassCode == SPOT)
        {
            await gateioRest.PlaceSpotOrderAsync(symbol, orderside, orderType, timeInForce, quantity, clientId, price);
        }
        else if(_typeMarket == TypeMarket.Futures)
        {
            await gateioRest.PlaceFuturesOrderAsync(symbol, orderside, CalcOrderSize(symbol, quantity), timeInForce, clientId, price);
        }
    }

    /// <summary>
    /// Spot cancels need the symbol and the order id; futures cancels need the order id plus the
    /// settle currency read from the symbol's suffix. A class code that does not match the market
    /// type does nothing.
    /// </summary>
    public async Task CancelOrderAsync(string classCode, string symbol, string orderId)
    {
        if(_typeMarket == TypeMarket.Spot && classCode == SPOT)
        {
            await gateioRest.CancelSpotOrderAsync(symbol, orderId);
        }
        else if(_typeMarket == TypeMarket.Futures && classCode == FUTURES)
        {
            await gateioRest.CancelFuturesOrderAsync(orderId, GetSettle(symbol));
        }
    }

    /// <summary>
    /// Downloads candles for one instrument between dateStart and dateEnd by requesting consecutive
    /// time windows. Progress on the instrument is reported after each window, and the load stops
    /// early when it is cancelled. The result is filtered, de-duplicated and returned in a new
    /// Candles object; a class code other than spot or futures gives an empty one.
    /// </summary>
    public async Task<Candles> GetHistoryKlinesAsync(AvalibleInstrumentsModel avalibleInstruments, EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd, int limit = 90)
    {
        var candles = new Candles();
        var klines = new List<CandleModel>();

        if(avalibleInstruments.ClassCode == SPOT)
        {
            // An unmapped time frame falls back to TenSeconds here, and AddTime then pages it in
            // windows of limit minutes.
            var currentInterval = GetSpotInterval(timeFrame);
            var stTime = dateStart;
            var edTime = stTime;

            var realStartTime = dateStart;
            var realEndTime = dateEnd;

            // First window: for example, limit 90 with one-hour candles spans 90 hours from
            // dateStart.
            edTime = AddTime(edTime, currentInterval, limit);

            // Pages forward in windows of AddTime(limit) intervals until the window start reaches
            // dateEnd or the load is cancelled. Each branch below advances stTime to edTime, and any
            // other failed request ends the load; the
            // stTime == edTime check stops the loop once the window has collapsed at dateEnd.
            for (var i = 0; i < int.MaxValue; i++)
            {
                // Cancellation is checked before each request, so the candles already gathered are
                // still filtered and returned.
                if(avalibleInstruments.IsCancelLoad)
                {
                    break;
                }

                // Example: 48 hours wanted with one-hour candles and limit 90. The first window
                // ends 90 hours out and is clipped to dateEnd; after the request stTime equals
                // dateEnd and the loop ends.
                if (edTime > dateEnd)
                {
                    edTime = dateEnd;
                }

                var res = await gateioRest.GetSpotKlinesAsync(avalibleInstruments.ShortName, currentInterval, stTime, edTime, limit);
                if (res.Success && res.Data.Any())
                {
                    if (stTime == edTime)
                    {
                        break;
                    }

                    stTime = edTime;
                    edTime = AddTime(edTime, currentInterval, limit);

                    if(res.Data != null)
                        klines.AddRange(res.Data);

                    // Progress is reported from the new window start relative to the full
                    // requested range.
                    avalibleInstruments.SetProgress(stTime, realStartTime, realEndTime);
                }
                else if (res.Success && !res.Data.Any())
                {
                    if (stTime == edTime)
                    {
                        break;
                    }

                    stTime = edTime;
                    edTime = AddTime(edTime, currentInterval, limit);

                    avalibleInstruments.SetProgress(stTime, realStartTime, realEndTime);
                }
                else if (!res.Success && res.Message.Contains("Candlestick too long ago. Maximum 10000 points ago are allowed"))
                {
                    // Reached when the exchange rejects the window as too far in the past: the
                    // window is skipped and paging goes on toward dateEnd, so such older ranges
                    // give no candles.
                    if (stTime == edTime)
                    {
                        break;
                    }

                    stTime = edTime;
                    edTime = AddTime(edTime, currentInterval, limit);

                    avalibleInstruments.SetProgress(stTime, realStartTime, realEndTime);
                }
                else
                {
                    // Any other failure ends paging, and the candles gathered so far are still
                    // returned.
                    break;
                }

                // Stops once the start has advanced to dateEnd, so the final window ending at
                // dateEnd is requested exactly once.
                if (dateEnd == stTime)
                    break;
            }
        }
        else if(avalibleInstruments.ClassCode == FUTURES)
        {
            // Futures paging mirrors the spot loop, with the settle currency taken from the
            // contract suffix and windows sized by AddFutureTime; each request asks for at most
            // 100 candles.
            var currentInterval = GetFuturesInterval(timeFrame);
            var settle = GetSettle(avalibleInstruments);
            var stTime = dateStart;
            var edTime = stTime;

            var realStartTime = dateStart;
            var realEndTime = dateEnd;

            edTime = AddFutureTime(edTime, currentInterval, limit);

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

                var res = await gateioRest.GetFuturesKlinesAsync(avalibleInstruments.ShortName, settle, currentInterval, stTime, edTime, 100);
                if (res.Success && res.Data.Any())
                {
                    if (stTime == edTime)
                    {
                        break;
                    }

                    stTime = edTime;
                    edTime = AddFutureTime(edTime, currentInterval, limit);

                    if(res.Data != null)
                        klines.AddRange(res.Data);

                    avalibleInstruments.SetProgress(stTime, realStartTime, realEndTime);
                }
                else if (res.Success && !res.Data.Any())
                {
                    if (stTime == edTime)
                    {
                        break;
                    }

                    stTime = edTime;
                    edTime = AddFutureTime(edTime, currentInterval, limit);

                    avalibleInstruments.SetProgress(stTime, realStartTime, realEndTime);
                }
                else if (!res.Success && res.Message.Contains("Candlestick too long ago. Maximum 10000 points ago are allowed"))
                {
                    if (stTime == edTime)
                    {
                        break;
                    }
                    stTime = edTime;
                    edTime = AddFutureTime(edTime, currentInterval, limit);

                    avalibleInstruments.SetProgress(stTime, realStartTime, realEndTime);
                }
                else
                {
                    break;
                }

                if (dateEnd == stTime)
                    break;
            }
        }
        // Progress is set to 100 however the loop ended, including cancellation and failure.
        avalibleInstruments.ProgressUpdate = 100;

        // Candles outside [dateStart, dateEnd] and zero-volume candles are dropped. Windows share
        // their boundary times, so a candle returned by both adjacent windows is kept only once.
        klines = klines.Where(x => x.TradeDateTime >= dateStart && x.TradeDateTime <= dateEnd).Where(x => x.Volume > 0).GroupBy(x => x.TradeDateTime).Select(g => g.First()).ToList();
        candles.Candle = new List<CandleModel>(klines);
        return candles;
    }

    /// <summary>
    /// Returns the end of a window of limit candles starting at time; for example, FiveMinutes and
    /// limit 90 give time plus 450 minutes. One-minute candles use a fixed 10-minute window
    /// whatever limit is, and unmapped intervals step limit minutes.
    /// </summary>
    public DateTime AddTime(DateTime time, KlineInterval timeFrame, int limit)
    {

        if (timeFrame == KlineInterval.OneMinute)
        {
            return time.AddMinutes(10);
        }

        if (timeFrame == KlineInterval.FiveMinutes)
        {
            return time.AddMinutes(5 * limit);
        }

        if (timeFrame == KlineInterval.FifteenMinutes)
        {
            return time.AddMinutes(15 * limit);
        }

        if (timeFrame == KlineInterval.ThirtyMinutes)
        {
            return time.AddMinutes(30 * limit);
        }

        if (timeFrame == KlineInterval.OneHour)
        {
            return time.AddHours(limit);
        }

        if (timeFrame == KlineInterval.FourHours)
        {
            return time.AddHours(4 * limit);
        }

        if (timeFrame == KlineInterval.OneDay)
        {
            return time.AddDays(limit);
        }

        if (timeFrame == KlineInterval.OneWeek)
        {
            return time.AddDays(7 * limit);
        }

        return time.AddMinutes(limit);
    }

    /// <summary>
    /// Futures counterpart of AddTime: each mapped interval scales limit by its length, e.g.
    /// OneMinute and limit 90 give 90 minutes, and unmapped ones step limit minutes.
    /// </summary>
    public DateTime AddFutureTime(DateTime time, PerpetualFuturesKlineInterval timeFrame, int limit)
	{
        if (timeFrame == PerpetualFuturesKlineInterval.OneMinute)
        {
            return time.AddMinutes(limit);
        }

        if (timeFrame == PerpetualFuturesKlineInterval.FiveMinutes)
        {
            return time.AddMinutes(5 * limit);
        }

        if (timeFrame == PerpetualFuturesKlineInterval.FifteenMinutes)
        {
            return time.AddMinutes(15 * limit);
        }

        if (timeFrame == PerpetualFuturesKlineInterval.ThirtyMinutes)
        {
            return time.AddMinutes(30 * limit);
        }

        if (timeFrame == PerpetualFuturesKlineInterval.OneHour)
        {
            return time.AddHours(limit);
        }

        if (timeFrame == PerpetualFuturesKlineInterval.FourHours)
        {
            return time.AddHours(4 * limit);
        }

        if (timeFrame == PerpetualFuturesKlineInterval.OneDay)
        {
            return time.AddDays(limit);
        }

        if (timeFrame == PerpetualFuturesKlineInterval.OneWeek)
        {
            return time.AddDays(7 * limit);
        }

        return time.AddMinutes(limit);
    }

    /// <summary>
    /// Converts a terminal quantity into a whole number of exchange contracts. For example,
    /// QuantoMultiplier 0.001 gives 0.5 / 0.001 = 500 contracts. Convert.ToInt64
    /// rounds to the nearest integer, with ties going to even.
    /// </summary>
    private long CalcOrderSize(string symbol, decimal quantity)
    {
        // The contract has to be present in the ticker list that GetTickersAsync fills; the first
        // entry with that exact name is used.
        var currentSymbol = GateioConnector.futureTickers.Find(x => x.Symbol == symbol);

        var size = quantity / currentSymbol.QuantoMultiplier;

        return Convert.ToInt64(size);
    }

    /// <summary>
    /// Turns a signed contract count into units as quantity times QuantoMultiplier, with a missing
    /// multiplier counting as 0. For example, -20 contracts at 0.0001 give -0.002. The sign is
    /// kept, and callers apply Math.Abs where they need a plain quantity; callers also pass size
    /// times price here to get volume.
    /// </summary>
    private decimal ConvertOrderSizeToLot(string symbol, decimal quantity)
    {
        var currentSymbol = GateioConnector.futureTickers.Find(x => x.Symbol == symbol);

        return quantity * currentSymbol.QuantoMultiplier.GetValueOrDefault();
    }

    private (DateTime, DateTime) GetDateTimeRange(DateTime from, DateTime to, PerpetualFuturesKlineInterval interval)
    {
        if ((to - from).Ticks / GetDivider(interval).Ticks > 2000)
            return (from, from.Add(TimeSpan.FromTicks(GetDivider(interval).Ticks * 1998)));

        return (from, to);
    }

    private TimeSpan GetDivider(PerpetualFuturesKlineInterval interval) => interval switch
    {
        PerpetualFuturesKlineInterval.OneMinute => TimeSpan.FromMinutes(1),
        PerpetualFuturesKlineInterval.FiveMinutes => TimeSpan.FromMinutes(5),
        PerpetualFuturesKlineInterval.FifteenMinutes => TimeSpan.FromMinutes(15),
        PerpetualFuturesKlineInterval.ThirtyMinutes => TimeSpan.FromMinutes(30),
        PerpetualFuturesKlineInterval.OneHour => TimeSpan.FromHours(1),
        PerpetualFuturesKlineInterval.FourHours => TimeSpan.FromHours(4),
        PerpetualFuturesKlineInterval.OneDay => TimeSpan.FromDays(1),
        PerpetualFuturesKlineInterval.OneWeek => TimeSpan.FromDays(7),
        _ => TimeSpan.Zero,
    };

    /// <summary>
    /// Maps the terminal time frame to a spot kline interval; any frame not listed becomes
    /// TenSeconds.
    /// </summary>
    private KlineInterval GetSpotInterval(EnumTimeFrameDownLoad timeFrame)
    {
        if(timeFrame == EnumTimeFrameDownLoad.Minutes1)
        {
            return KlineInterval.OneMinute;
        }

        if (timeFrame == EnumTimeFrameDownLoad.Minutes5)
        {
            return KlineInterval.FiveMinutes;
        }

        if(timeFrame == EnumTimeFrameDownLoad.Minutes15)
        {
            return KlineInterval.FifteenMinutes;
        }

        if(timeFrame == EnumTimeFrameDownLoad.Minutes30)
        {
            return KlineInterval.ThirtyMinutes;
        }

        if(timeFrame == EnumTimeFrameDownLoad.Hour1)
        {
            return KlineInterval.OneHour;
        }

        if(timeFrame == EnumTimeFrameDownLoad.Hour4)
        {
            return KlineInterval.FourHours;
        }

        if(timeFrame == EnumTimeFrameDownLoad.Day)
        {
            return KlineInterval.OneDay;
        }

        if(timeFrame == EnumTimeFrameDownLoad.Week)
        {
            return KlineInterval.OneWeek;
        }

        return KlineInterval.TenSeconds;
    }

    /// <summary>
    /// Same mapping for futures kline intervals, with the same TenSeconds fallback.
    /// </summary>
    private PerpetualFuturesKlineInterval GetFuturesInterval(EnumTimeFrameDownLoad timeFrame)
    {
        if (timeFrame == EnumTimeFrameDownLoad.Minutes1)
        {
            return PerpetualFuturesKlineInterval.OneMinute;
        }

        if (timeFrame == EnumTimeFrameDownLoad.Minutes5)
        {
            return PerpetualFuturesKlineInterval.FiveMinutes;
        }

        if (timeFrame == EnumTimeFrameDownLoad.Minutes15)
        {
            return PerpetualFuturesKlineInterval.FifteenMinutes;
        }

        if (timeFrame == EnumTimeFrameDownLoad.Minutes30)
        {
            return PerpetualFuturesKlineInterval.ThirtyMinutes;
        }

        if (timeFrame == EnumTimeFrameDownLoad.Hour1)
        {
            return PerpetualFuturesKlineInterval.OneHour;
        }

        if (timeFrame == EnumTimeFrameDownLoad.Hour4)
        {
            return PerpetualFuturesKlineInterval.FourHours;
        }

        if (timeFrame == EnumTimeFrameDownLoad.Day)
        {
            return PerpetualFuturesKlineInterval.OneDay;
        }

        if (timeFrame == EnumTimeFrameDownLoad.Week)
        {
            return PerpetualFuturesKlineInterval.OneWeek;
        }

        return PerpetualFuturesKlineInterval.TenSeconds;
    }


    /// <summary>
    /// Builds the smallest step for a number of decimal places as text, then parses it with the
    /// invariant culture so the '.' separator is read on any locale. Precision 0 gives 1, 1 gives
    /// 0.1, and 3 builds "0.001", i.e. 0.001.
    /// </summary>
    private double GetMinStep(int presition)
    {
        if (presition == 0) return 1;
        string step = "0.";
        for (int i = 0; i < presition - 1; i++)
        {
            step += "0";
        }
        return Convert.ToDouble(step + "1", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Splits a contract name at underscores and returns the first part as quote and the second as
    /// baseAsset, e.g. BTC_USDT gives (BTC, USDT). A name without an underscore throws
    /// IndexOutOfRangeException.
    /// </summary>
    private (string quote, string baseAsset) GetBaseQuote(string symbol)
    {
        var parseSymbol = symbol.Split("_");
        return (parseSymbol[0], parseSymbol[1]);
    }

    #region static methods
    /// <summary>
    /// Reads the settle currency from the last underscore-separated part of the ShortName: USDT
    /// gives Usdt and anything else gives Btc, e.g. BTC_USD gives Btc. Non-futures instruments
    /// throw ArgumentException.
    /// </summary>
    public static Settle GetSettle(AvalibleInstrumentsModel symbol)
    {
        if (symbol.ClassCode != FUTURES)
        {
            throw new ArgumentException("Not future ticker. Only futures tickers available!");
        }
        return symbol.ShortName.Split("_").Last() == "USDT" ? Settle.Usdt : Settle.Btc;
    }

    /// <summary>
    /// String overload without the class check, used for cancels where only the symbol is known;
    /// BTC_USDT gives Usdt.
    /// </summary>
    public static Settle GetSettle(string symbol)
    {
        return symbol.Split("_").Last() == "USDT" ? Settle.Usdt : Settle.Btc;
    }
    #endregion

    private string GetBalanceSymbol(string text)
    {
        return text.Split(":")[0];
    }

    private string GetBaseAsset(string text)
    {
        return GetBalanceSymbol(text).Split("_")[1];
    }
}
