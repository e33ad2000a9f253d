/*
 * Adapts a Deribit exchange client to the terminal. REST calls load instruments, balances, orders,
 * trades and candles, and socket subscriptions stream tickers, trades, order books and account
 * changes. Each result is mapped to the terminal's own models (Securities, Orders, Deal,
 * MoneyLimit, Tick, Glass, PositionSymbol) and handed to AbstractTerminal queues or its add
 * methods. Streaming works in two steps: a subscription call on DeribitSocket, then an ActionBlock
 * linked to the matching socket buffer that converts each message. Public setup runs its
 * subscriptions concurrently and waits for all of them before SubscribeToEvent, and order books
 * are kept in a per-symbol cache that later deltas update.
 */
using Adapter;
using Connector.CryptoExchanges.Derebit;
using Connector.Logger;
using Connector.Logger.Models;
using CryptoCon.Deribit.Enum;
using CryptoCon.Deribit.Models;
using Deribit.Deribit.Net.Enums;
using Deribit.Deribit.Net.Ojects.Market;
using Deribit.Deribit.Net.Ojects.SocketReponses.Private;
using PRIVALIN.Resources;
using Newtonsoft.Json;
using BelbeNor;
using BelbeNor.Models;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace Connector.CryptoExchanges.Derebit;

/// <summary>
/// Holds one REST client and one socket client, both built in the constructor and shared by every
/// method. Key and SecretKey are copied into the Account and ClientCode fields of each order, deal,
/// money limit and position this class produces.
/// </summary>
public class DeribitWrapper
{
    /// <summary>
    /// Queue for user-facing notices, such as the delisting message posted by RemoveSymbol.
    /// </summary>
    public QueueMessage _queueMessage;

    private DerebitRestApi _derebitRestApi { get; set; }

    /// <summary>
    /// Market type given to the keyed constructor. It forms the ClassCode of orders, deals and
    /// positions; for example, Futures gives "Deribit (Futures)".
    /// </summary>
    private DeribitTypeMarket _typeMarket { get; set; }

    /// <summary>
    /// Set once the heartbeat subscription has completed, so repeated public subscriptions skip the
    /// heartbeat.
    /// </summary>
    private bool _heartBeat { get; set; }

    private string Key { get; set; }

    private string SecretKey { get; set; }

    /// <summary>
    /// Receiver of every converted item: orders, deals, ticks and securities go to its queues,
    /// while balances and positions go through its add methods.
    /// </summary>
    public AbstractTerminal _abstractTerminal { get; set; }

    /// <summary>
    /// Socket client whose buffers (tickers, trades, order book, balance, user changes) are the
    /// sources that the ActionBlocks below link to.
    /// </summary>
    public DeribitSocket DeribitSocket { get; set; }

    /// <summary>
    /// Order-book cache keyed by the instrument name as received from the socket. Each value holds
    /// the current ask and bid levels that later deltas are applied to.
    /// </summary>
    private SortedDictionary<string, DeribitOrderBookETS> symbolsDictionary { get; set; }
    /// <summary>
    /// Keyed setup. Both clients get the credentials and the market type, which private requests
    /// and subscriptions use.
    /// </summary>
    public DeribitWrapper(string key,string secretKey,DeribitTypeMarket typeMarket,QueueMessage queueMessage,AbstractTerminal abstractTerminal)
    {
        Key = key;
        SecretKey = secretKey;
        _derebitRestApi = new DerebitRestApi(key, secretKey, typeMarket, queueMessage, abstractTerminal);
        DeribitSocket = new DeribitSocket(key, secretKey, typeMarket, queueMessage, abstractTerminal);
        _abstractTerminal = abstractTerminal;
        _typeMarket = typeMarket;
        _queueMessage = queueMessage;
    }

    /// <summary>
    /// Keyless setup. The clients are built from the queue (and the terminal for the socket) only,
    /// and the order-book cache for public order-book streaming is created here.
    /// </summary>
    public DeribitWrapper(QueueMessage queueMessage, AbstractTerminal abstractTerminal)
    {
        _abstractTerminal = abstractTerminal;
        _queueMessage = queueMessage;
        _derebitRestApi = new DerebitRestApi(queueMessage);
        DeribitSocket = new DeribitSocket(queueMessage, abstractTerminal);

        symbolsDictionary = new SortedDictionary<string, DeribitOrderBookETS>();
    }

    #region Определение делистинга

    /// <summary>
    /// For each name in exceptedSymbols, removes the first entry with that ShortName and class code
    /// from the caller's list, then posts a localized notice and writes a log entry. A name with no
    /// match is skipped silently. If the list held the same name twice under one class code, only
    /// one of the two is removed.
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
    /// Compares the saved futures instruments with the names the exchange returned and drops those
    /// the exchange no longer lists. Example: saved A, B, C against exchange A, C gives Except = B,
    /// which RemoveSymbol deletes. Nothing is logged or removed when no futures instruments are
    /// saved.
    /// </summary>
    private void CheckFutureDelistingSymbols(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, IEnumerable<string> symbols)
    {
        var converToETS = avalibleInstrumentsModels.Where(x => x.ClassCode == $"Deribit ({DeribitTypeMarket.Futures})").Select(x => x.ShortName).ToList();
        if (!converToETS.Any())
            return;

        ConnectorLogger.WriteLog(new MessageModel()
        {
            ActionName = "Added symbols",
            ActionTime = DateTime.UtcNow,
            ExchangeName = $"Deribit ({DeribitTypeMarket.Futures})",
            Message = $"Symbols ({converToETS.Count}): {string.Join(',', converToETS)}"
        });

        // Except is a set difference, so each missing name appears once even when it was saved
        // more than once.
        var exceptedSymbols = converToETS.Except(symbols).ToList();

        if (exceptedSymbols.Any())
            RemoveSymbol(avalibleInstrumentsModels, exceptedSymbols, $"Deribit ({DeribitTypeMarket.Futures})");
    }

    /// <summary>
    /// Same check as CheckFutureDelistingSymbols, applied to instruments saved under the option
    /// class code.
    /// </summary>
    private void CheckOptionsDelistingSymbols(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, IEnumerable<string> symbols)
    {
        var converToETS = avalibleInstrumentsModels.Where(x => x.ClassCode == $"Deribit ({DeribitTypeMarket.Option})").Select(x => x.ShortName).ToList();
        if (!converToETS.Any())
            return;

        ConnectorLogger.WriteLog(new MessageModel()
        {
            ActionName = "Added symbols",
            ActionTime = DateTime.UtcNow,
            ExchangeName = $"Deribit ({DeribitTypeMarket.Option})",
            Message = $"Symbols ({converToETS.Count}): {string.Join(',', converToETS)}"
        });


        var exceptedSymbols = converToETS.Except(symbols).ToList();

        if (exceptedSymbols.Any())
            RemoveSymbol(avalibleInstrumentsModels, exceptedSymbols, $"Deribit ({DeribitTypeMarket.Option})");
    }
    #endregion

    #region Получение тикеров

    /// <summary>
    /// Builds the tradable instrument list from the futures and option tickers. The delisting
    /// checks change the caller's list before any Securities are built, and only instruments
    /// flagged IsActive are converted.
    /// </summary>
    public async Task<IEnumerable<Securities>> GetTickersAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        // The futures and option requests are both started before either is awaited, so the two
        // calls run concurrently.
        var futuresTickersTask = _derebitRestApi.GetFuturesTickersAsync();

        var optionTickersTask = _derebitRestApi.GetOptionTickersAsync();

        // Awaiting futures first does not delay the option request, because that request is
        // already running.
        var futuresTickers = await futuresTickersTask;

        var optionTickers = await optionTickersTask;

        // Delisting is checked against every returned instrument, active or not, so an inactive
        // instrument that the exchange still lists stays in the saved list.
        CheckFutureDelistingSymbols(avalibleInstrumentsModels, futuresTickers.Select(x => x.InstrumentName));

        CheckOptionsDelistingSymbols(avalibleInstrumentsModels, optionTickers.Select(x => x.InstrumentName));

        var securities = new List<Securities>();

        securities.AddRange(futuresTickers.Where(x => x.IsActive).Select(x =>
        {

            var security = new Securities
            {
                Symbol = x.InstrumentName.FormatSpotSymbol(),
                ClassCode = $"Deribit ({DeribitTypeMarket.Futures})",
                IsCrypto = true,
                BaseActive = x.QuoteCurrency,
                ShortName = x.InstrumentName,
                QuotesBasis = x.InstrumentName,
                TradingStatus = LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey),
                Status = LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey),
                MinAmount = Convert.ToDouble(x.MinTradeAmount),
                MinStep = Convert.ToDouble(x.TickSize),
                PointCost = Convert.ToDouble(x.TickSize)
            };

            // Counts the decimal places of the tick size from the text of its fractional part. For
            // example, 0.25 prints as "0.25", which has length 4, and removing the two characters
            // of "0." gives 2.
            security.Accuracy = (x.TickSize.Value - Math.Truncate(x.TickSize.Value)).ToString().Length - 2;

            // Any name containing BTC gets a lot size of 0.00000001 and any name containing SOL
            // gets 0.01. BTC is tested first, so a name containing both gets the BTC value. All
            // other instruments use MinTradeAmount.
            security.LotSize = x.InstrumentName.Contains("BTC")
                ? 0.00000001
                : x.InstrumentName.Contains("SOL") ? 0.01 : Convert.ToDouble(x.MinTradeAmount);

            // Decimal places of the lot size. Example: MinTradeAmount 0.001 gives 3 places, 0.5
            // gives 1, and a whole or zero amount gives 0.
            security.LotSizeAccuracy = x.InstrumentName.Contains("BTC")
                ? 8
                : x.InstrumentName.Contains("SOL")
                    ? 2
                    : StepHelper.GetDecimalCount(Convert.ToDecimal(x.MinTradeAmount));

            // Requires CreationTimestamp to be present, because .Value throws
            // InvalidOperationException when it is null.
            security.TimeLastChange = x.CreationTimestamp.Value;

            security.IsTrade = true;

            // An instrument without an expiration gets default(DateTime), the minimum date, as its
            // expiry.
            security.DateExpire = x.ExpirationTimestamp ?? new DateTime();

            return security;
        }));

        // Option tickers go through the same mapping as futures, with security type and option
        // side added.
        securities.AddRange(optionTickers.Where(x=>x.IsActive).Select(x =>
        {
            var security = new Securities
            {
                Symbol = x.InstrumentName.FormatSpotSymbol(),
                ClassCode = $"Deribit ({DeribitTypeMarket.Option})",
                IsCrypto = true,
                BaseActive = x.QuoteCurrency,
                ShortName = x.InstrumentName,
                QuotesBasis = x.InstrumentName,
                TradingStatus = LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey),
                Status = LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey),
                MinAmount = Convert.ToDouble(x.MinTradeAmount),
                MinStep = Convert.ToDouble(x.TickSize),
                PointCost = Convert.ToDouble(x.TickSize)
            };

            security.Accuracy = (x.TickSize.Value - Math.Truncate(x.TickSize.Value)).ToString().Length - 2;

            security.LotSize = x.InstrumentName.Contains("BTC")
                ? 0.00000001
                : x.InstrumentName.Contains("SOL") ? 0.01 : Convert.ToDouble(x.MinTradeAmount);

            // Same lot-size digit rule as for futures. BTC and SOL are fixed, and the rest come
            // from the decimal places of MinTradeAmount.
            security.LotSizeAccuracy = x.InstrumentName.Contains("BTC")
                ? 8
                : x.InstrumentName.Contains("SOL")
                    ? 2
                    : StepHelper.GetDecimalCount(Convert.ToDecimal(x.MinTradeAmount));


            security.DateExpire = x.ExpirationTimestamp ?? new DateTime();
            // Kind decides the type: Future gives FUT, and any other kind gives OPT.
            security.SecType = x.Kind.Equals(DeribitInstrumentType.Future) ? "FUT" : "OPT";
            // The side comes from the name alone. Any name containing "-C" is a call and every
            // other name is a put, so a name ending in -C maps to Call and one ending in -P maps
            // to Put.
            security.TypeOption = x.InstrumentName.Contains("-C") ? EnumTypeOption.Call : EnumTypeOption.Put;

            security.TimeLastChange = x.CreationTimestamp.Value;

            security.IsTrade = true;


            return security;
        }));
        // Futures come before options in the returned list.
        return securities;
    }

    #endregion

    #region Получение данных пользователя


    /// <summary>
    /// Blocks the calling thread until all loads finish. The balance is always loaded; open orders,
    /// order history and trades are loaded only when isGetDealOrder is true. If any task fails,
    /// Task.WaitAll waits for the rest and then throws an AggregateException.
    /// </summary>
    public void GetUserData(bool isGetDealOrder)
    {
        var tasks = new List<Task>()
        {
            GetUserBalanceAsync(),
            
        };

        if (isGetDealOrder)
        {
            tasks.AddRange(new List<Task>()
            {
                GetOpenOrdersAsync(),
                GetHistoryOrdersAsync(),
                GetUserTradesAsync()
            });
        }

        Task.WaitAll(tasks.ToArray());
    }

    /// <summary>
    /// Maps every open order to an Active Orders entry and queues it for the terminal. The
    /// remaining quantity is Amount minus FilledAmount, so 10 ordered with 4 filled leaves 6.
    /// </summary>
    private async Task GetOpenOrdersAsync()
    {
        var openOrders = await _derebitRestApi.GetOpenOrdersAsync();

        if (openOrders.Any())
        {
            // The projection is lazy and runs inside the foreach below, once per order.
            var orders = openOrders.Select(x => new Orders()
                {
                    Status = EnumOrderStatus.Active,
                    Account = Key,
                    ClientCode = SecretKey,
                    Price = Convert.ToDouble(x.Price),
                    QuantityRemaining = Convert.ToDouble(x.Amount - x.FilledAmount),
                    Quantity = Convert.ToDouble(x.Amount),
                    OrderId = x.OrderId,
                    Operation = x.Direction.Equals(DeribitDirection.sell) ? EnumOperation.Sell : EnumOperation.Buy,
                    UserId = x.Label,
                    Time = x.CreationTimestamp,
                    Symbol = x.InstrumentName.FormatSpotSymbol(),
                    ClassCode = $"Deribit ({_typeMarket})",
                });

            foreach (var item in orders)
            {
                _abstractTerminal.QueueOrders.Enqueue(item);
            }
        }

    }

    /// <summary>
    /// Loads up to limit past orders and maps their states. Filled becomes Performed with zero
    /// remaining, cancelled becomes Cancel, and any other state becomes Active with Amount minus
    /// FilledAmount remaining.
    /// </summary>
    private async Task GetHistoryOrdersAsync(int limit = 100)
    {
        var historyOrders = await _derebitRestApi.GetHistoryOrdersAsync(limit);

        if (historyOrders.Any())
        {
            // When Price is null the average price is used, and a missing label or order id
            // becomes an empty string. ClassCode is chosen directly: Futures gives "Deribit
            // (Futures)" and every other market type gives "Deribit (Option)".
            var orders = historyOrders.Select(x => new Orders
                {
                    Status = x.OrderState.Equals(DeribitOrderState.filled)
                        ? EnumOrderStatus.Performed
                        : x.OrderState.Equals(DeribitOrderState.cancelled)
                            ? EnumOrderStatus.Cancel
                            : EnumOrderStatus.Active,
                    Account = Key,
                    ClientCode = SecretKey,
                    QuantityRemaining = x.OrderState.Equals(DeribitOrderState.filled)
                        ? 0
                        : Convert.ToDouble(x.Amount - x.FilledAmount),
                    Price = x.Price == null ? Convert.ToDouble(x.AveragePrice) : Convert.ToDouble(x.Price.Value),
                    UserId = x.Label ?? string.Empty,
                    OrderId = x.OrderId ?? string.Empty,
                    Time = x.CreationTimestamp,
                    Symbol = x.InstrumentName.FormatSpotSymbol(),
                    ClassCode = _typeMarket == DeribitTypeMarket.Futures ? "Deribit (Futures)" : "Deribit (Option)",
                    Quantity = Convert.ToDouble(x.Amount),
                    Operation = x.Direction.Equals(DeribitDirection.sell) ? EnumOperation.Sell : EnumOperation.Buy,
                    Accepttime = x.CreationTimestamp
                }
            );
            foreach (var item in orders)
            {
                _abstractTerminal.QueueOrders.Enqueue(item);
            }
        }
    }

    /// <summary>
    /// Each response item carries its own list of trades, which SelectMany flattens into one Deal
    /// list. Volume is Amount times Price, so 2 at 150 gives 300, and IsMaker is true only for
    /// maker liquidity.
    /// </summary>
    private async Task GetUserTradesAsync(int limit = 100)
    {
        var trades = await _derebitRestApi.GetTradesAsync(limit);

        if (trades.Any())
        {
            var deals = trades.Select(x=>x.Trades).SelectMany(x=>x.Select(trade => new Deal()
            {
                Account = Key,
                ClientCode = SecretKey,
                ClassCode = $"Deribit ({_typeMarket})",
                Operation = trade.Direction.Equals(DeribitDirection.buy) ? EnumOperation.Buy : EnumOperation.Sell,
                Price = Convert.ToDouble(trade.Price),
                Symbol = trade.InstrumentName.FormatSpotSymbol(),
                OrderId = trade.OrderId,
                TradeId = trade.TradeId.ToString(),
                DateTrade = trade.Timestamp,
                Quantity = Convert.ToDouble(trade.Amount),
                Volume = Convert.ToDouble(trade.Amount * trade.Price),
                IsMaker = trade.Liquidity.Equals(DeribitLiquidity.M)?true:false
            })).ToList();

            foreach (var item in deals.ToList())
            {
                _abstractTerminal.QueueDeals.Enqueue(item);
            }
        }
    }

    /// <summary>
    /// Flattens all returned balance entries and keeps only currencies with a positive amount, so a
    /// zero balance never reaches the terminal. Balance and EnterBalance both start at that amount.
    /// </summary>
    private async Task GetUserBalanceAsync()
    {
        var balance = await _derebitRestApi.GetUserBalanceAsync();

        if (balance.Any())
        {
            var moneys = balance.SelectMany(x => x.Data).Where(x => x.Amount > 0).Select(x => new MoneyLimit()
            {
                ClientCode = SecretKey,
                Account = Key,
                Currency = x.Currency,
                Balance = Convert.ToDouble(x.Amount),
                EnterBalance = Convert.ToDouble(x.Amount),
                Exchange = "Deribit"
            });

            foreach (var item in moneys.ToList())
            {
                _abstractTerminal.AddMoneyLimit(item);
            }
        }
    }

    #endregion

    #region Авторизация
    /// <summary>
    /// Only the REST client's AuthAsync is called; the socket client is not used here.
    /// </summary>
    public async Task AuthenticationAsync()
    {
        await _derebitRestApi.AuthAsync();
    }
    #endregion

    #region Ордера
    /// <summary>
    /// Passes every argument unchanged to the REST client, including optional ones left null.
    /// Nothing from the REST call is returned to the caller.
    /// </summary>
    public async Task PlaceOrderAsync(DeribitDirection direction, string instrument_name, decimal amount, string type = null, string label = null, decimal? price = null, string time_in_force = null, int? max_show = null, bool? post_only = null, bool? reject_post_only = null, bool? reduce_only = null, decimal? trigger_price = null, decimal? trigger_offset = null, string advanced = null, decimal? mmp = null, int? valid_until = null)
    {
        await _derebitRestApi.PlaceOrderAsync(direction,instrument_name, amount, type, label, price, time_in_force, max_show,
            post_only, reject_post_only, reduce_only, trigger_price, trigger_offset, advanced, mmp, valid_until);
    }

    /// <summary>
    /// Forwards the cancel request by exchange order id. No Orders entry is queued here; cancelled
    /// states are queued by the handler in SubscribeToChangesAsync.
    /// </summary>
    public async Task CancelOrderAsync(string orderId)
    {
        await _derebitRestApi.CancelOrderAsync(orderId);
    }
    #endregion

    #region Загрузка исторических свечей

    /// <summary>
    /// Requests candles for one instrument and date range and copies them into CandleModel entries.
    /// The response holds parallel lists, so Open[i], High[i], Low[i], Close[i] and Volume[i] all
    /// describe the candle that starts at OpenTime[i].
    /// </summary>
    public async Task<Candles> GetHistoryKlinesAsync(AvalibleInstrumentsModel avalibleInstruments, EnumTimeFrameDownLoad timeFrame,
        DateTime dateStart, DateTime dateEnd)
    {
        Candles candles = new Candles();
        var candlesticks = await _derebitRestApi.GetKlinesAsync(avalibleInstruments, timeFrame, dateStart, dateEnd);
        // A null response returns an empty Candles and leaves ProgressUpdate unchanged.
        if (candlesticks!=null)
        {
            for (int i = 0; i < candlesticks.OpenTime.Count; i++)
            {
                // Zero-volume candles are dropped, so periods without trades produce no candle at
                // all.
                if(candlesticks.Volume[i]==0)
                    continue;

                candles.Candle.Add(new CandleModel()
                {
                    Close = Convert.ToDouble(candlesticks.Close[i]),
                    High = Convert.ToDouble(candlesticks.High[i]),
                    Open = Convert.ToDouble(candlesticks.Open[i]),
                    Low = Convert.ToDouble(candlesticks.Low[i]),
                    Volume = Convert.ToDouble(candlesticks.Volume[i]),
                    TradeDateTime = candlesticks.OpenTime[i]
                });
            }
            // Progress jumps straight to 100 because this method makes a single request for the
            // whole range.
            avalibleInstruments.ProgressUpdate = 100;
        }
        
        return candles;
    }
    #endregion

    #region Обработка событий

    /// <summary>
    /// Starts handling of public socket events. SubscribeToPublicChannels calls it only after all
    /// of its subscription tasks have finished.
    /// </summary>
    public void SubscribeToEvent()
    {
        DeribitSocket.SubscribeToPublicEvent();
    }
    #endregion

    #region Подписки (Глубина, иструменты, инструменты+Глубина,сделки,герцбиты)

    /// <summary>
    /// Runs the heartbeat, trade and ticker subscriptions concurrently, and adds the order book
    /// only when isOrderBookConnect is true (null counts as false). Each task links its converter
    /// block to a socket buffer, and Task.WaitAll blocks until all tasks are done, before events
    /// are started.
    /// </summary>
    public void SubscribeToPublicChannels(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, bool? isOrderBookConnect)
    {
        var tasks = new List<Task>()
        {
            SubscribeToHeartBeat(),
            SubscribeToTradesAsync(avalibleInstrumentsModels),
            SubcribeToInstrumentsAsync(avalibleInstrumentsModels)
        };
        if (isOrderBookConnect != null && (bool)isOrderBookConnect)
        {
            tasks.Add(SubScribeToGlassesAsync(avalibleInstrumentsModels));
        }

        Task.WaitAll(tasks.ToArray());

        SubscribeToEvent();
    }

    /// <summary>
    /// Subscribes the instruments to ticker updates, then links a converter that turns each ticker
    /// into a partial Securities update with last, high and low prices, best bid and ask, and the
    /// timestamp.
    /// </summary>
    private async Task SubcribeToInstrumentsAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
    {
        await DeribitSocket.SubscribeToTickerUpdatesAsync(avalibleInstrumentsModel);

        // An ActionBlock processes one item at a time by default, so tickers are enqueued in the
        // order the buffer delivers them.
        var actionBlock = new ActionBlock<DeribitTickerETS>(data =>
        {
            var security = new Securities
            {
                Symbol = data.InstrumentName.FormatSpotSymbol(),
                ClosePrice = Convert.ToDouble(data.LastPrice),
                LastPrice = Convert.ToDouble(data.LastPrice),
                MaxPrice = Convert.ToDouble(data.MaxPrice),
                MinPrice = Convert.ToDouble(data.MinPrice),
                Bid = Convert.ToDouble(data.BestBidPrice),
                Offer = Convert.ToDouble(data.BestAskPrice),
                TimeLastChange = data.Timestamp,
                ClassCode = $"Deribit ({data.DeribitTypeMarket})"
            };

            _abstractTerminal.QueueSecurities.Enqueue(security);

        }, new ExecutionDataflowBlockOptions() { EnsureOrdered = true });

        // A link made without options lasts for the block's lifetime, so every ticker posted to
        // the buffer from now on is offered to this block.
        DeribitSocket.BufferTickers.LinkTo(actionBlock);
    }

    /// <summary>
    /// Subscribes to order books and links a block that keeps each symbol's book in
    /// symbolsDictionary. The first message for a symbol seeds the stored book. Each later message
    /// is applied as a set of level changes, and the result is then published as a full Glass.
    /// </summary>
    private async Task SubScribeToGlassesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
    {
        await DeribitSocket.SubcribeToOrderBookAsync(avalibleInstrumentsModel);

        // The block handles one message at a time by default, so its reads and writes of
        // symbolsDictionary run one after another.
        var actionBlock = new ActionBlock<DeribitOrderBookETS>(updateGlass =>
        {

            if (!symbolsDictionary.ContainsKey(updateGlass.Symbol))
            {
                symbolsDictionary.Add(updateGlass.Symbol, new DeribitOrderBookETS()
                {
                    Symbol = updateGlass.Symbol,
                });
                // When the new entry has no levels yet, the message's asks and bids are copied
                // into it as the starting book. No Glass is published for this first message.
                if (!symbolsDictionary[updateGlass.Symbol].DictionaryAskGlass.Any() && !symbolsDictionary[updateGlass.Symbol].DictionaryBidGlass.Any())
                {
                    foreach (var ask in updateGlass.DictionaryUpdateAskGlass)
                    {
                        symbolsDictionary[updateGlass.Symbol].DictionaryAskGlass.Add(ask.Key, ask.Value);
                    }

                    foreach (var bid in updateGlass.DictionaryUpdateBidGlass)
                    {
                        symbolsDictionary[updateGlass.Symbol].DictionaryBidGlass.Add(bid.Key, bid.Value);
                    }
                }
            }
            else
            {
                var currentGlass = symbolsDictionary[updateGlass.Symbol];

                // Each level is overwritten or added, then removed if its new quantity is zero.
                // Example: a stored ask at 101.5 with size 3 gets an update of 101.5 with 0; the
                // key is set to 0 and then removed, leaving no ask at 101.5.
                foreach (var updateValue in updateGlass.DictionaryUpdateAskGlass)
                {
                    if (currentGlass.DictionaryAskGlass.ContainsKey(updateValue.Key))
                    {
                        currentGlass.DictionaryAskGlass[updateValue.Key] = updateValue.Value;
                    }
                    else
                    {
                        currentGlass.DictionaryAskGlass.Add(updateValue.Key, updateValue.Value);
                    }

                    if (updateValue.Value == 0.0M)
                    {
                        currentGlass.DictionaryAskGlass.Remove(updateValue.Key);
                    }
                }


                // Bids follow the same set-or-add, then remove-on-zero rule as asks.
                foreach (var updateValue in updateGlass.DictionaryUpdateBidGlass)
                {
                    if (currentGlass.DictionaryBidGlass.ContainsKey(updateValue.Key))
                    {
                        currentGlass.DictionaryBidGlass[updateValue.Key] = updateValue.Value;
                    }
                    else
                    {
                        currentGlass.DictionaryBidGlass.Add(updateValue.Key, updateValue.Value);
                    }

                    if (updateValue.Value == 0.0M)
                    {
                        currentGlass.DictionaryBidGlass.Remove(updateValue.Key);
                    }
                }

                // Prices and quantities are converted from decimal to double for the terminal's
                // quotation model.
                var ask = currentGlass.DictionaryAskGlass.Select(x => new GlassQuotation()
                {
                    Qty = Convert.ToDouble(x.Value),
                    Price = Convert.ToDouble(x.Key),
                }).ToList();
                var bid = currentGlass.DictionaryBidGlass.Select(x => new GlassQuotation()
                {
                    Qty = Convert.ToDouble(x.Value),
                    Price = Convert.ToDouble(x.Key),
                    IsBuy = true
                }).ToList();

                // Deep is always 100, however many levels the book holds.
                var glass = new Glass()
                {
                    ClassCode = $"Deribit ({updateGlass.TypeMarket})",
                    Symbol = updateGlass.Symbol.FormatSpotSymbol(),
                    Deep = 100
                };

                // Bids are sorted highest price first, and asks keep the stored dictionary's own
                // order. The publish call below casts the terminal to DeribitConnector, so any
                // other terminal type throws InvalidCastException inside the block.
                glass.QuotationsBuy.AddRange(bid.OrderByDescending(x => x.Price));
                glass.QuotationsSell.AddRange(ask);

                ((DeribitConnector)_abstractTerminal).UpdateGlass(glass);
            }
        });

        // Linked after the subscription completes, in the same order as the ticker and trade
        // handlers.
        DeribitSocket.BufferGlass.LinkTo(actionBlock);
    }

    /// <summary>
    /// Subscribes to public trades and converts each one to a Tick. Volume is Amount times Price,
    /// IsBuy is true for the buy direction, and TradeNum is always -1 because no trade number is
    /// taken from the message.
    /// </summary>
    private async Task SubscribeToTradesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
    {
        await DeribitSocket.SubscribeToTradesAsync(avalibleInstrumentsModel);

        var actionBlock = new ActionBlock<DeribitTradeETS>(x =>
        {
            var tick = new Tick
            {
                Volume = Convert.ToDouble(x.Amount * x.Price),
                Qty = Convert.ToDouble(x.Amount), 
                TradeDateTime = x.Timestamp, 
                Price = Convert.ToDouble(x.Price), 
                IsBuy = x.Direction.Equals(DeribitDirection.buy), 
                Symbol = x.InstrumentName.FormatSpotSymbol(),
                TradeNum = -1,
                ClassCode = $"Deribit ({x.DeribitTypeMarket})"
            };

            _abstractTerminal.QueueTicks.Enqueue(tick);
        });

        DeribitSocket.BufferTrades.LinkTo(actionBlock);
    }

    /// <summary>
    /// Subscribes to heartbeats at most once per wrapper. The flag is set only after the await
    /// returns, so if the subscription throws, the flag stays false and the next call tries again.
    /// </summary>
    private async Task SubscribeToHeartBeat()
    {
        if (!_heartBeat)
        {
            await DeribitSocket.SubscribeToHeartBeatAsync();
            _heartBeat = true;
        }
    }
    #endregion

    #region Отписка(Глубина, иструменты, инструменты+Глубина,сделки)

    /// <summary>
    /// Removes the ticker, trade and order-book subscriptions for the given instruments
    /// concurrently and blocks until all three calls finish.
    /// </summary>
    public void UnSubscribePublicChannel(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {

        var tasks = new List<Task>()
        {
            UnSubscribeTickers(avalibleInstrumentsModels),
            UnSubscribeTrades(avalibleInstrumentsModels),
            UnSubscribeOrderBook(avalibleInstrumentsModels)
        };

        Task.WaitAll(tasks.ToArray());
    }

    /// <summary>
    /// This and the next two wrappers each forward to one socket call, so UnSubscribePublicChannel
    /// can run them as separate tasks.
    /// </summary>
    private async Task UnSubscribeTrades(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        await DeribitSocket.UnSubcribeToTradesTickerAsync(avalibleInstrumentsModels);
    }

    private async Task UnSubscribeTickers(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        await DeribitSocket.UnSubcribeToTickerAsync(avalibleInstrumentsModels);
    }

    private async Task UnSubscribeOrderBook(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        await DeribitSocket.UnSubcribeToOrderBookAsync(avalibleInstrumentsModels);
    }

    #endregion

    #region Подписки(Изменения пользователя, баланс пользователя)
    /// <summary>
    /// Blocks until both the portfolio and the user-change subscriptions have completed and their
    /// converter blocks are linked.
    /// </summary>
    public void SubscribePrivate()
    {
        var tasks = new List<Task>()
        {
            SubscribeToAccountAsync(),
            SubscribeToChangesAsync(),
        };

        Task.WaitAll(tasks.ToArray());
    }


    /// <summary>
    /// Turns each portfolio message into a MoneyLimit, with the account balance as Balance and the
    /// available funds as FreeMoney. A currency whose available funds are zero or less is skipped.
    /// </summary>
    private async Task SubscribeToAccountAsync()
    {
        await DeribitSocket.SubscribeToAccountBalanceAsync();

        var actionBlock = new ActionBlock<DeribitSocketUserPortfolio>(account =>
        {
            if (account.AvailableFunds > 0)
            {
                var moneyLimit = new MoneyLimit()
                {
                    ClientCode = SecretKey,
                    Account = Key,
                    Currency = account.Currency.ToString(),
                    Balance = Convert.ToDouble(account.Balance),
                    FreeMoney = Convert.ToDouble(account.AvailableFunds),
                    Exchange = "Deribit"
                };
                _abstractTerminal.AddMoneyLimit(moneyLimit);
            }
        });

        DeribitSocket.BufferAccountBalance.LinkTo(actionBlock);
    }

    /// <summary>
    /// A change message can carry orders, trades and positions. For every message, all three lists
    /// are handled in that order.
    /// </summary>
    private async Task SubscribeToChangesAsync()
    {
        await DeribitSocket.SubscribeToChangesAsync();

        var actionBlock = new ActionBlock<ChangeData>(changes =>
        {
            foreach (var order in changes.Orders)
            {

                // Orders are routed by state. Open becomes Active. Cancelled becomes Cancel, with
                // the last update time as the cancel time. Filled becomes Performed only when
                // Amount equals FilledAmount, and Active otherwise. Any other state produces no
                // Orders entry.
                if(order.OrderState.Equals(DeribitOrderState.open))
                {
                    _abstractTerminal.QueueOrders.Enqueue(new Orders
                    {
                        Status = EnumOrderStatus.Active,
                        Account = Key,
                        ClientCode = SecretKey,
                        Symbol = order.InstrumentName.FormatSpotSymbol(),
                        QuantityRemaining = Convert.ToDouble(order.Amount - order.FilledAmount),
                        Quantity = Convert.ToDouble(order.Amount),
                        Price = Convert.ToDouble(order.Price),
                        UserId = order.Label,
                        OrderId = order.OrderId ?? string.Empty,
                        Operation = order.Direction.Equals(DeribitDirection.buy) ? EnumOperation.Buy : EnumOperation.Sell,
                        Time = order.CreationTimestamp,
                        ClassCode = $"Deribit ({_typeMarket})"
                    });
                }
                else if (order.OrderState.Equals(DeribitOrderState.cancelled))
                {
                    // A cancelled order must carry a last update time, because .Value throws when
                    // LastUpdateTimestamp is null.
                    _abstractTerminal.QueueOrders.Enqueue(
                        new Orders()
                        {
                            Status = EnumOrderStatus.Cancel,
                            Account = Key,
                            ClientCode = SecretKey,
                            UserId = order.Label,
                            Symbol = order.InstrumentName.FormatSpotSymbol(),
                            ClassCode = $"Deribit ({_typeMarket})",
                            Time = order.CreationTimestamp,
                            OrderId = order.OrderId,
                            QuantityRemaining = Convert.ToDouble(order.Amount - order.FilledAmount),
                            CancelOrderTime = order.LastUpdateTimestamp.Value,
                            Price = Convert.ToDouble(order.Price),
                            Quantity = Convert.ToDouble(order.Amount),
                            Operation = order.Direction.Equals(DeribitDirection.buy) ? EnumOperation.Buy : EnumOperation.Sell,
                        });
                }
                else if (order.OrderState.Equals(DeribitOrderState.filled))
                {
                    // Filled orders report the average price, not the order price. Example: Amount
                    // 5 with FilledAmount 5 gives Performed with 0 remaining.
                    _abstractTerminal.QueueOrders.Enqueue(new Orders()
                    {
                        Status = order.Amount == order.FilledAmount ? EnumOrderStatus.Performed : EnumOrderStatus.Active,
                        Account = Key,
                        ClientCode = SecretKey,
                        Symbol = order.InstrumentName.FormatSpotSymbol(),
                        QuantityRemaining = Convert.ToDouble(order.Amount - order.FilledAmount),
                        Quantity = Convert.ToDouble(order.Amount),
                        Price = Convert.ToDouble(order.AveragePrice),
                        UserId = order.Label,
                        OrderId = order.OrderId ?? string.Empty,
                        Operation = order.Direction.Equals(DeribitDirection.buy) ? EnumOperation.Buy : EnumOperation.Sell,
                        Time = order.CreationTimestamp,
                        ClassCode = $"Deribit ({_typeMarket})"
                    });
                }
            }

            // Each streamed trade becomes a Deal with the same mapping as GetUserTradesAsync, so
            // loaded and streamed deals have the same shape.
            foreach (var item in changes.Trades)
            {
                _abstractTerminal.QueueDeals.Enqueue(new Deal()
                {
                    Account = Key,
                    ClientCode = SecretKey,
                    ClassCode = $"Deribit ({_typeMarket})",
                    Operation = item.Direction.Equals(DeribitDirection.buy) ? EnumOperation.Buy : EnumOperation.Sell,
                    Price = Convert.ToDouble(item.Price),
                    Symbol = item.InstrumentName.FormatSpotSymbol(),
                    OrderId = item.OrderId,
                    TradeId = item.TradeId.ToString(),
                    DateTrade = item.Timestamp,
                    Quantity = Convert.ToDouble(item.Amount),
                    Volume = Convert.ToDouble(item.Amount * item.Price),
                    IsMaker = item.Liquidity.Equals(DeribitLiquidity.M) ? true : false
                });
            }

            // Positions are passed to AddPosition with Size as the balance, and the formatted
            // instrument name is used as both Symbol and NameSymbol.
            foreach (var position in changes.Positions)
            {
                _abstractTerminal.AddPosition(new PositionSymbol()
                {
                    ClientCode = SecretKey,
                    Account = Key,
                    Balance = Convert.ToDouble(position.Size),
                    ClassCode = $"Deribit ({_typeMarket})",
                    Symbol = position.InstrumentName.FormatSpotSymbol(),
                    NameSymbol = position.InstrumentName.FormatSpotSymbol(),
                });
            }
        });
        // Linked after the subscription completes, like the other socket handlers.
        DeribitSocket.BufferUserChanges.LinkTo(actionBlock);
    }

    /// <summary>
    /// Hands the removal of every socket subscription to the socket client and returns when that
    /// call completes.
    /// </summary>
    public async Task UnsubscribeAll()
    {
        await DeribitSocket.UnSubcribeAllAsync();
    }

    #endregion
}
