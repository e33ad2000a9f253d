/*
 * Adapts the exchange's REST and socket clients to the trading terminal. Account operations such
 * as withdrawals, deposit addresses and order placement go straight to the REST client. REST
 * snapshots of tickers, candles, orders, trades and balances are converted into terminal models.
 * Streamed events are handled by Dataflow action blocks linked to the socket client's buffers,
 * which translate each message and push it into the terminal's queues or money limits. Every
 * record built here is tagged with the spot or futures class-code string, and callers' instrument
 * lists are filtered by that same string. Private streams need a listen key first, and each public
 * subscribe call awaits the socket subscription before linking its handler.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Adapter;
using Connector.CryptoExchanges.Mexc.Enums;
using Connector.CryptoExchanges.Mexc.Models;
using Connector.Logger;
using Connector.Logger.Models;
using PRIVALIN.Resources;
using Mexc.Net.Objects.Models.Spot;
using Mexc.Mexc.Net.Enums;
using Mexc.Mexc.Net.Objects.Models.Spot;
using BelbeNor;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;

namespace Connector.CryptoExchanges.Mexc
{
    /// <summary>
    /// Holds one REST client and one socket client built from the same queue and, for the keyed
    /// constructor, the same credentials. The terminal reference receives every converted record.
    /// The order-book handlers cast it to MexcConnector, so it must be that type when order books
    /// are streamed, or the cast throws InvalidCastException inside the block.
    /// </summary>
    public class MexcWrapper
    {
        /// <summary>
        /// Used here only to post a user-visible message each time RemoveSymbol drops a delisted
        /// instrument.
        /// </summary>
        private QueueMessage _queueMessage;
        public MexcRestApi _mexcRestApi { get; set; }
        /// <summary>
        /// The socket client owns the Dataflow buffers that the subscribe methods below link their
        /// action blocks to.
        /// </summary>
        public MexcSocket _mexcSocket { get; set; }


        public DateTime LastDateUpdateOrders { get; set; } = DateTime.UtcNow;

        /// <summary>
        /// Copied into the Account field of every order, deal and money limit built in this class;
        /// with the credential-free constructor it stays null.
        /// </summary>
        private string Key { get; set; }

        private string SecretKey { get; set; }

        public AbstractTerminal _abstractTerminal { get; set; }

        private MexcTypeMarket _typeMarket { get; set; }

        /// <summary>
        /// Both clients receive the same credentials, market type and queue, so REST and socket
        /// calls act on the same account.
        /// </summary>
        public MexcWrapper(string key, string secretKey, MexcTypeMarket typeMarket, QueueMessage queueMessage, AbstractTerminal abstractTerminal)
        {
            Key = key;
            SecretKey = secretKey;

            _mexcRestApi = new MexcRestApi(key, secretKey, typeMarket, queueMessage);
            _mexcSocket = new MexcSocket(key, secretKey, typeMarket, queueMessage, abstractTerminal);

            _abstractTerminal = abstractTerminal;
            _typeMarket = typeMarket;
            _queueMessage = queueMessage;
        }

        /// <summary>
        /// Leaves Key, SecretKey and _typeMarket at their defaults; both clients are built from the
        /// queue alone, plus the terminal for the socket client.
        /// </summary>
        public MexcWrapper(QueueMessage queueMessage, AbstractTerminal abstractTerminal)
        {
            _abstractTerminal = abstractTerminal;
            _queueMessage = queueMessage;
            _mexcSocket = new MexcSocket(queueMessage, abstractTerminal);
            _mexcRestApi = new MexcRestApi(queueMessage);
        }

        /// <summary>
        /// Passes every argument through unchanged and returns whatever string the REST client
        /// returns.
        /// </summary>
        public async Task<string> WithdrawAsync(string asset, string network, string address, decimal quantity,
            string? memo = null, CancellationToken ct = new CancellationToken()) =>
            await _mexcRestApi.WithdrawAsync(asset, network, address, quantity, memo, ct);

        /// <summary>
        /// Splits the assets into groups of five and sends one request per group, all running
        /// concurrently. For example, 12 assets become requests of 5, 5 and 2. Task.WhenAll keeps
        /// the results in task order, so the flattened list follows chunk order. An empty input
        /// creates no tasks and yields an empty result. If any request throws, reading t.Result in
        /// the continuation rethrows the failure wrapped in an AggregateException.
        /// </summary>
        public async Task<IEnumerable<MexcDepositAddress>> GetAddressAsync(IEnumerable<string> assets,
            CancellationToken ct = new CancellationToken())
        {
            var assetsList = assets.Chunk(5).ToList();
            var tasks = new List<Task<IEnumerable<MexcDepositAddress>>>();

            foreach (var str in assetsList)
                tasks.Add(_mexcRestApi.GetDepositsAddressAsync(str));

            return await Task.WhenAll(tasks)
                .ContinueWith((t) => t.Result.SelectMany(x => x.Select(a => a)));
        }

        public async Task GetWithdrawalsHistoryAsync(CancellationToken ct = new CancellationToken())
        {
            var withdrawals = await _mexcRestApi.GetWithdrawalsHistoryAsync(ct);

            foreach (var withdrawal in withdrawals)
            {
            }
        }

        public async Task GetDepositsHistoryAsync(CancellationToken ct = new CancellationToken())
        {
            var deposits = await _mexcRestApi.GetDepositsHistoryAsync(ct);

            foreach (var deposit in deposits)
            {
            }
        }

        /// <summary>
        /// Returns the REST client's asset list as is, with no conversion.
        /// </summary>
        public async Task<IEnumerable<MexcUserAsset>> GetAssetInfoAsync(CancellationToken ct = new CancellationToken())
            => await _mexcRestApi.GetAssetInfoAsync(ct);


        #region Общии данные

        /// <summary>
        /// Removes only the first entry whose Symbol matches each name, since FindIndex stops at
        /// the first hit. Later duplicates stay in the list, and names with no match are skipped
        /// silently. Each removal posts a localized delisting message and writes a log entry, both
        /// labelled with the spot class code.
        /// </summary>
        private void RemoveSymbol(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, IEnumerable<string> exceptedSymbols)
        {
            foreach (var item in exceptedSymbols)
            {
                var symbol = avalibleInstrumentsModels.FindIndex(x => x.Symbol == item);

                if (symbol == -1) continue;

                avalibleInstrumentsModels.RemoveAt(symbol);

                _queueMessage.PostMessage(
                    $"Mexc ({MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.DelistingSymbolKey)} [{item}]");

                ConnectorLogger.WriteLog(new MessageModel()
                {
                    ActionName = "Delete symbol",
                    ActionTime = DateTime.UtcNow,
                    ExchangeName = $"Mexc ({MexcTypeMarket.Spot})",
                    Message = "Symbol: " + item
                });
            }
        }

        /// <summary>
        /// Works only on the caller's spot-class entries and returns before logging if there are
        /// none. The symbols are a set difference from the exchange's list: known {A, B, C} against
        /// exchange {A, C, D} removes B, and D is ignored. Except is set-based, so duplicate names
        /// collapse to one removal attempt.
        /// </summary>
        private void CheckSpotDelistingSymbols(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, IEnumerable<string> symbols)
        {
            var exchangeInfoSymbols = avalibleInstrumentsModels
                .Where(x => x.ClassCode == $"Mexc ({MexcTypeMarket.Spot})")
                .Select(x => x.Symbol).ToList();

            if (!exchangeInfoSymbols.Any()) return;

            ConnectorLogger.WriteLog(new MessageModel()
            {
                ActionName = "Added symbols",
                ActionTime = DateTime.UtcNow,
                ExchangeName = $"Mexc ({MexcTypeMarket.Spot})",
                Message = $"Symbols ({exchangeInfoSymbols.Count}): {string.Join(',', exchangeInfoSymbols)}"
            });

            var exceptedSymbols = exchangeInfoSymbols.Except(symbols).ToList();

            if (exceptedSymbols.Any()) RemoveSymbol(avalibleInstrumentsModels, exceptedSymbols);
        }

        /// <summary>
        /// Fetches spot tickers only and prunes the caller's list in place before mapping, so a
        /// caller's list is modified as a side effect. QuotesBasis is filled from ShortName.
        /// TradingStatus and Status are fixed localized strings, the same for every ticker.
        /// </summary>
        public async Task<IEnumerable<Securities>> GetTickersAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            var securities = new List<Securities>();

            var sptSecurities = await _mexcRestApi.GetSpotTickersAsync();

            CheckSpotDelistingSymbols(avalibleInstrumentsModels, sptSecurities.Select(x => x.Symbol));

            securities.AddRange(sptSecurities.Select(x => new Securities()
            {
                Symbol = x.Symbol,
                BaseActive = x.BaseActive,
                ShortName = x.ShortName,
                QuotesBasis = x.ShortName,
                ClassCode = x.ClassCode,
                Accuracy = x.Accuracy,
                LotSizeAccuracy = x.LotSizeAccuracy,
                MinStep = x.MinStep,
                PointCost = x.PointCost,
                LotSize = x.LotSize,
                TimeLastChange = x.TimeLastChange,
                IsCrypto = x.IsCrypto,
                IsTrade = x.IsTrade,
                TradingStatus = LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey),
                Status = LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey),
            }));

            return securities;
        }

        #endregion


        #region Данные истории

        /// <summary>
        /// Maps the timeframe once, pages through the range, then drops zero-volume bars and
        /// converts prices to double. The original bounds are kept in realStartTime and realEndTime
        /// so progress is always measured against the full requested range. Whether the loop exits
        /// through cancellation, failure or completion, the bars gathered so far are returned and
        /// progress is set to 100.
        /// </summary>
        public async Task<Candles> GetHistoryKlinesAsync(AvalibleInstrumentsModel avalibleInstruments,
            EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd)
        {
            var limit = 1000;
            var klines = new List<MexcSpotKline>();

            var interval = GetTimeFrame(timeFrame);

            var stTime = dateStart;
            // The first window runs from dateStart to dateStart plus limit bars of the chosen
            // timeframe.
            var edTime = stTime;
            var realStartTime = dateStart;
            var realEndTime = dateEnd;
            edTime = AddTimeToEndTime(timeFrame, edTime, limit);

            // Pages through the range in windows of limit bars, walking from dateStart towards
            // dateEnd. With M5 and limit 1000, each request spans 5000 minutes, roughly 3.47 days.
            // A failed request ends the download; the bars received so far are kept.
            for (var i = 0; i < int.MaxValue; i++)
            {
                // The cancel flag is checked before every request, so cancellation takes effect
                // between pages, never in the middle of one.
                if (avalibleInstruments.IsCancelLoad) break;

                // Clamping the last window to dateEnd makes stTime land exactly on dateEnd after
                // that page, which is what the dateEnd == stTime exit below compares against.
                if (edTime > dateEnd) edTime = dateEnd;

                var kl =
                    await _mexcRestApi.GetSpotKlinesAsync(avalibleInstruments.Symbol, interval, stTime, edTime, limit);

                // Both successful branches advance the window the same way, and only this one
                // keeps bars. The next window starts at the previous window's end.
                if (kl.Success && kl.Data.Any())
                {
                    // A zero-width window means the previous step already reached the clamped end.
                    // With dateStart == dateEnd, for example, the first window is clamped to zero
                    // width, one request is made, and the loop exits here.
                    if (stTime == edTime) break;

                    stTime = edTime;
                    edTime = AddTimeToEndTime(timeFrame, edTime, limit);

                    if (kl.Data != null)
                        klines.AddRange(kl.Data);

                    // Progress is reported from the new window start against the original bounds,
                    // after each page.
                    avalibleInstruments.SetProgress(stTime, realStartTime, realEndTime);
                }
                else if (kl.Success && !kl.Data.Any())
                {
                    if (stTime == edTime) break;

                    stTime = edTime;
                    edTime = AddTimeToEndTime(timeFrame, edTime, limit);

                    avalibleInstruments.SetProgress(stTime, realStartTime, realEndTime);
                }
                else if (!kl.Success)
                    break;

                // Stops once the start has advanced to dateEnd, which means the window ending at
                // the requested end has been fetched. Without this, the loop would do one more
                // zero-width request before the stTime == edTime exit.
                if (dateEnd == stTime) break;
            }

            // Bars with zero volume are dropped before conversion, so intervals without trades
            // leave no candles.
            klines = klines.Where(x => x.Volume > 0).ToList();

            var candles = new Candles();

            foreach (var kline in klines)
            {
                // Decimal prices and volume become double here. The candle time is the bar's open
                // time.
                candles.Candle.Add(new CandleModel()
                {
                    Close = Convert.ToDouble(kline.ClosePrice),
                    High = Convert.ToDouble(kline.HighPrice),
                    Open = Convert.ToDouble(kline.OpenPrice),
                    Low = Convert.ToDouble(kline.LowPrice),
                    Volume = Convert.ToDouble(kline.Volume),
                    TradeDateTime = kline.OpenTime
                });
            }

            // Set unconditionally, so a cancelled or failed download still reports 100.
            avalibleInstruments.ProgressUpdate = 100;

            return candles;
        }

        /// <summary>
        /// Any timeframe not listed falls back to one-minute bars, and AddTimeToEndTime has the
        /// same fallback, so such a frame still pages in 1000-minute windows of one-minute bars.
        /// </summary>
        private MexcKlineInterval GetTimeFrame(EnumTimeFrameDownLoad timeFrame)
        {
            if (timeFrame == EnumTimeFrameDownLoad.Minutes1) return MexcKlineInterval.OneMinutes;
            else if (timeFrame == EnumTimeFrameDownLoad.Minutes5) return MexcKlineInterval.FiveMinutes;
            else if (timeFrame == EnumTimeFrameDownLoad.Minutes15) return MexcKlineInterval.FifteenMinutes;
            else if (timeFrame == EnumTimeFrameDownLoad.Minutes30) return MexcKlineInterval.ThirtyMinutes;
            else if (timeFrame == EnumTimeFrameDownLoad.Hour1) return MexcKlineInterval.OneHour;
            else if (timeFrame == EnumTimeFrameDownLoad.Hour4) return MexcKlineInterval.FourHours;
            else if (timeFrame == EnumTimeFrameDownLoad.Day) return MexcKlineInterval.OneDay;
            else if (timeFrame == EnumTimeFrameDownLoad.Month) return MexcKlineInterval.OneMonth;

            return MexcKlineInterval.OneMinutes;
        }

        /// <summary>
        /// Window length is limit bars of the timeframe. With limit 1000: M1 ≈ 16.7 hours, M15 ≈
        /// 10.4 days, M30 ≈ 20.8 days, H1 ≈ 41.7 days, H4 ≈ 166.7 days, Day ≈ 2.7 years, and Month
        /// spans 1000 months.
        /// </summary>
        private DateTime AddTimeToEndTime(EnumTimeFrameDownLoad timeFrame, DateTime endTime, int limit)
        {
            if (timeFrame.Equals(EnumTimeFrameDownLoad.Minutes1)) return endTime.AddMinutes(limit);
            else if (timeFrame.Equals(EnumTimeFrameDownLoad.Minutes5)) return endTime.AddMinutes(limit * 5);
            else if (timeFrame.Equals(EnumTimeFrameDownLoad.Minutes15)) return endTime.AddMinutes(limit * 15);
            else if (timeFrame.Equals(EnumTimeFrameDownLoad.Minutes30)) return endTime.AddMinutes(limit * 30);
            else if (timeFrame.Equals(EnumTimeFrameDownLoad.Hour1)) return endTime.AddHours(limit);
            else if (timeFrame.Equals(EnumTimeFrameDownLoad.Hour4)) return endTime.AddHours(limit * 4);
            else if (timeFrame.Equals(EnumTimeFrameDownLoad.Day)) return endTime.AddDays(limit);
            else if (timeFrame.Equals(EnumTimeFrameDownLoad.Month)) return endTime.AddMonths(limit);

            return endTime.AddMinutes(limit);
        }

        #endregion


        #region Данные пользователя

        /// <summary>
        /// Returns the socket client's result for refreshing the user stream.
        /// </summary>
        public async Task<bool> KeepAliveStreamAsync() =>
            await _mexcSocket.KeepAliveUserStreamAsync();

        /// <summary>
        /// Does nothing unless at least one spot-class instrument is listed. The balance is always
        /// fetched; orders and trades are fetched only when isGetDealOrder is true. All chosen
        /// requests run concurrently, and Task.WhenAll waits for all of them and rethrows the first
        /// failure.
        /// </summary>
        public async Task GetUserData(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, bool isGetDealOrder)
        {
            var symbols = avalibleInstrumentsModels
                .Where(x => x.ClassCode.Equals($"Mexc ({MexcTypeMarket.Spot})")).Select(x => x.Symbol)
                .ToList();

            if (!symbols.Any()) return;

            var tasks = new List<Task>()
            {
                GetBalanceAsync()
            };

            if (isGetDealOrder)
            {
                tasks.AddRange(new List<Task>()
                {
                    GetAllOrdersAsync(symbols),
                    GetUserTradesAsync(symbols)
                });
            }

            await Task.WhenAll(tasks);
        }

        /// <summary>
        /// Symbols are queried one at a time, each awaited before the next. Status mapping: Filled
        /// becomes Performed, Canceled or PartiallyCanceled becomes Cancel, and every other status
        /// becomes Active. QuantityRemaining is original minus executed, so 10 ordered with 4
        /// executed gives 6. Time and Accepttime both take the order's time.
        /// </summary>
        private async Task GetAllOrdersAsync(IEnumerable<string> symbols)
        {
            if (!symbols.Any())
                return;

            foreach (var symbol in symbols)
            {
                var response =
                    await _mexcRestApi.GetSpotAllOrdersAsync(symbol);

                // A symbol with no orders is skipped without enqueueing anything.
                if (!response.Any()) continue;

                response.Select(x => new Orders()
                {
                    Status = x.Status == MexcOrderStatus.Filled ? EnumOrderStatus.Performed :
                        x.Status == MexcOrderStatus.Canceled || x.Status == MexcOrderStatus.PartiallyCanceled ? EnumOrderStatus.Cancel :
                        EnumOrderStatus.Active,
                    Account = Key,
                    Symbol = x.Symbol,
                    ClientCode = SecretKey,
                    QuantityRemaining = Convert.ToDouble(x.OriginalQuantity - x.ExecutedQuantity),
                    Quantity = Convert.ToDouble(x.OriginalQuantity),
                    Price = Convert.ToDouble(x.Price),
                    Time = x.Time,
                    Accepttime = x.Time,
                    OrderId = x.OrderId,
                    UserId = x.ClientOrderId ?? string.Empty,
                    ClassCode = $"Mexc ({MexcTypeMarket.Spot})",
                    Operation = x.Side == MexcDirection.Sell ? EnumOperation.Sell : EnumOperation.Buy
                })
                    .ToList()
                    .ForEach(x => _abstractTerminal.QueueOrders.Enqueue(x));
            }
        }

        /// <summary>
        /// Same sequential per-symbol pattern as the orders fetch. Operation comes from IsBuyer.
        /// Volume is quantity times price computed in decimal before conversion, so 0.5 at 20000
        /// gives 10000.
        /// </summary>
        private async Task GetUserTradesAsync(IEnumerable<string> symbols)
        {
            if (!symbols.Any())
                return;

            foreach (var symbol in symbols)
            {
                var response =
                    await _mexcRestApi.GetUserSpotTradesAsync(symbol);

                if (response.Any())
                    response.Select(x => new Deal()
                    {
                        Account = Key,
                        ClientCode = SecretKey,
                        ClassCode = $"Mexc ({MexcTypeMarket.Spot})",
                        Operation = x.IsBuyer ? EnumOperation.Buy : EnumOperation.Sell,
                        Price = Convert.ToDouble(x.Price),
                        Symbol = x.Symbol,
                        OrderId = x.OrderId,
                        TradeId = x.Id,
                        DateTrade = x.Time,
                        Quantity = Convert.ToDouble(x.Quantity),
                        Volume = Convert.ToDouble((x.Quantity * x.Price)),
                        IsMaker = x.IsMaker
                    })
                        .ToList()
                        .ForEach(x => _abstractTerminal.QueueDeals.Enqueue(x));
            }
        }

        /// <summary>
        /// For every reported asset, EnterBalance and Balance both equal Free plus Locked, and
        /// FreeMoney is Free alone. For example, free 3 and locked 2 give a balance of 5 with 3
        /// free. With no balances the method returns without calling the terminal.
        /// </summary>
        private async Task GetBalanceAsync()
        {
            var response = await _mexcRestApi.GetSpotAccountInformationAsync();

            if (!response.Balances.Any()) return;

            foreach (var balance in response.Balances)
            {
                _abstractTerminal.AddMoneyLimit(new MoneyLimit()
                {
                    ClientCode = SecretKey,
                    Account = Key,
                    Currency = balance.Asset,
                    EnterBalance = Convert.ToDouble(balance.Free + balance.Locked),
                    Balance = Convert.ToDouble(balance.Free + balance.Locked),
                    FreeMoney = Convert.ToDouble(balance.Free),
                    Exchange = $"Mexc ({MexcTypeMarket.Spot})"
                });
            }
        }

        /// <summary>
        /// Buy maps to the exchange's Buy, and every other EnumOperation value maps to Sell. The
        /// remaining arguments pass through unchanged.
        /// </summary>
        public async Task PlaceOrderAsync(string symbol, EnumOperation direction, MexcOrderType mexcOrderType, decimal quantity, decimal? price = null, string clientOrderId = null) =>
            await _mexcRestApi.PlaceOrderAsync(symbol, direction == EnumOperation.Buy ? MexcDirection.Buy : MexcDirection.Sell, mexcOrderType, quantity, price, clientOrderId);

        /// <summary>
        /// Forwards the symbol and order id unchanged to the REST client.
        /// </summary>
        public async Task CancelOrderAsync(string symbol, string orderId) => await _mexcRestApi.CancelOrderAsync(symbol, orderId);

        #endregion


        #region Подключения и отключения по сокетам

        /// <summary>
        /// Delegates to the socket client, which decides which subscriptions are closed.
        /// </summary>
        public async Task UnsubscribeAll() => await _mexcSocket.UnsubscribeAllAsync();

        /// <summary>
        /// Starts the futures and spot unsubscriptions concurrently, then blocks the calling thread
        /// with Task.WaitAll until both finish. Any failure surfaces as an AggregateException.
        /// </summary>
        public void UnSubscribePublicChannel(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            var tasks = new List<Task>()
            {
                UnSubscribeFutures(avalibleInstrumentsModels),
                UnSubscribeSpot(avalibleInstrumentsModels)
            };

            Task.WaitAll(tasks.ToArray());
        }

        /// <summary>
        /// Only futures-class symbols are used. The trade unsubscription completes before the
        /// order-book unsubscription starts.
        /// </summary>
        private async Task UnSubscribeFutures(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            var symbols = avalibleInstrumentsModels
                .Where(x => x.ClassCode.Equals($"Mexc ({MexcTypeMarket.Future})")).Select(x => x.Symbol).ToList();

            await _mexcSocket.UnSubscribeToFutureTradeAsync(symbols);

            await _mexcSocket.UnSubscribeToFutureOrderBookAsync(symbols);
        }

        /// <summary>
        /// Same order as the futures version, using spot-class symbols.
        /// </summary>
        private async Task UnSubscribeSpot(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            var symbols = avalibleInstrumentsModels
                .Where(x => x.ClassCode.Equals($"Mexc ({MexcTypeMarket.Spot})")).Select(x => x.Symbol).ToList();

            await _mexcSocket.UnSubscribeToSpotTradeAsync(symbols);

            await _mexcSocket.UnSubscribeToSpotOrderBookAsync(symbols);
        }

        /// <summary>
        /// Trade subscriptions for both markets always run. Order books are added only when
        /// isOrderBookConnect is exactly true, so null behaves like false. The calling thread
        /// blocks until every subscription and link is in place.
        /// </summary>
        public void SubscribeToPublicChannels(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, bool? isOrderBookConnect)
        {
            var tasks = new List<Task>()
            {
                SubscribeToSpotTradesAsync(avalibleInstrumentsModels),
                SubscribeToFutureTradesAsync(avalibleInstrumentsModels)
            };

            if (isOrderBookConnect == true)
            {
                var task3 = SubscribeToSpotOrderBookAsync(avalibleInstrumentsModels);
                var task4 = SubscribeToFutureOrderBookAsync(avalibleInstrumentsModels);

                tasks.Add(task3);
                tasks.Add(task4);
            }

            Task.WaitAll(tasks.ToArray());
        }

        #region OrderBooks

        /// <summary>
        /// Each call links a new ActionBlock to the shared buffer. Calling it again adds another
        /// consumer, and each message then goes to whichever linked block accepts it. Top of book
        /// is posted only when both sides of the book are non-empty.
        /// </summary>
        private async Task SubscribeToFutureOrderBookAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            // The socket subscription is awaited before the handler is linked, so a failure here
            // means no block gets linked.
            await _mexcSocket.SubscribeToFutureOrderBookUpdatesAsync(avalibleInstrumentsModels
                .Where(x => x.ClassCode.Equals($"Mexc ({MexcTypeMarket.Future})")).Select(x => x.Symbol));

            // An ActionBlock with default options handles one message at a time, so updates on
            // this buffer are applied in arrival order.
            var actionBlock =
                new ActionBlock<MexcOrderBookAlgo>(x =>
                {
                    // Asks become sell quotations and bids become buy quotations flagged IsBuy,
                    // each kept in the order the message lists them.
                    var glass = new Glass()
                    {
                        ClassCode = x.ClassCode,
                        Symbol = x.Symbol
                    };

                    var quotationsSell = new List<GlassQuotation>();
                    var quotationBuy = new List<GlassQuotation>();

                    foreach (var item in x.Asks)
                        quotationsSell.Add(new GlassQuotation()
                        {
                            Price = Convert.ToDouble(item.Price),
                            Qty = Convert.ToDouble(item.SellQuantity)
                        });

                    foreach (var item in x.Bids)
                        quotationBuy.Add(new GlassQuotation()
                        {
                            Price = Convert.ToDouble(item.Price),
                            Qty = Convert.ToDouble(item.BuyQuantity),
                            IsBuy = true
                        });

                    glass.QuotationsBuy.AddRange(quotationBuy);
                    glass.QuotationsSell.AddRange(quotationsSell);

                    // Bid and Offer are taken from the first entry of each side as received;
                    // nothing is sorted here. The glass itself is passed to UpdateGlass even when
                    // one side is empty.
                    if (x.Bids.Any() && x.Asks.Any())
                    _abstractTerminal.QueueSecurities.Enqueue(new Securities()
                        {
                            ClassCode = x.ClassCode,
                            Symbol = x.Symbol,
                            Bid = x.Bids.First().Price,
                            Offer = x.Asks.First().Price,
                        }
                    );

                    ((MexcConnector)_abstractTerminal).UpdateGlass(glass);
                });

            // LinkTo with default options does not propagate completion, so completing the buffer
            // leaves this block running.
            _mexcSocket.BufferFutureOrderBook.LinkTo(actionBlock);
        }

        /// <summary>
        /// Same flow as the futures book, but reads from the spot buffer. Here too, top of book is
        /// posted only when both sides are non-empty.
        /// </summary>
        private async Task SubscribeToSpotOrderBookAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            // Filters spot-class symbols and subscribes before linking, mirroring the futures
            // flow.
            await _mexcSocket.SubscribeSpotToOrderBookUpdatesAsync(avalibleInstrumentsModels
                .Where(x => x.ClassCode.Equals($"Mexc ({MexcTypeMarket.Spot})")).Select(x => x.Symbol));

            var actionBlock =
                new ActionBlock<MexcOrderBookAlgo>(x =>
                {
                    var glass = new Glass()
                    {
                        ClassCode = x.ClassCode,
                        Symbol = x.Symbol
                    };

                    var quotationsSell = new List<GlassQuotation>();
                    var quotationBuy = new List<GlassQuotation>();

                    foreach (var item in x.Asks)
                        quotationsSell.Add(new GlassQuotation()
                        {
                            Price = Convert.ToDouble(item.Price),
                            Qty = Convert.ToDouble(item.SellQuantity)
                        });

                    foreach (var item in x.Bids)
                        quotationBuy.Add(new GlassQuotation()
                        {
                            Price = Convert.ToDouble(item.Price),
                            Qty = Convert.ToDouble(item.BuyQuantity),
                            IsBuy = true
                        });

                    glass.QuotationsBuy.AddRange(quotationBuy);
                    glass.QuotationsSell.AddRange(quotationsSell);

                    if (x.Bids.Any() && x.Asks.Any())
                    _abstractTerminal.QueueSecurities.Enqueue(new Securities()
                        {
                            ClassCode = x.ClassCode,
                            Symbol = x.Symbol,
                            Bid = x.Bids.First().Price,
                            Offer = x.Asks.First().Price,
                        }
                    );

                    ((MexcConnector)_abstractTerminal).UpdateGlass(glass);
                });

            // Linked to the spot buffer, separate from the futures one, so the two markets are
            // processed by different blocks.
            _mexcSocket.BufferOrderBook.LinkTo(actionBlock);
        }

        #endregion


        #region Trades

        /// <summary>
        /// Every spot trade produces two records: a tick, and a Securities update whose ClosePrice
        /// and LastPrice both equal the trade price. Each call links another block to BufferTrades,
        /// adding a further consumer.
        /// </summary>
        private async Task SubscribeToSpotTradesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            await _mexcSocket.SubscribeSpotToTradeUpdatesAsync(avalibleInstrumentsModel
                .Where(x => x.ClassCode.Equals($"Mexc ({MexcTypeMarket.Spot})")).Select(x => x.Symbol));

            var actionBlock =
                new ActionBlock<MexcTradeAlgo>(x =>
                {
                    _abstractTerminal.QueueTicks.Enqueue(new Tick()
                    {
                        Volume = x.Volume,
                        Qty = x.Qty,
                        TradeDateTime = x.TradeTime,
                        Price = x.Price,
                        IsBuy = x.IsBuy,
                        Symbol = x.Symbol,
                        TradeNum = x.TradeNum,
                        ClassCode = x.ClassCode
                    });

                    _abstractTerminal.QueueSecurities.Enqueue(new Securities
                    {
                        ClosePrice = x.Price,
                        LastPrice = x.Price,
                        TimeLastChange = x.TradeTime,
                        Symbol = x.Symbol,
                        ClassCode = x.ClassCode,
                    });
                });

            _mexcSocket.BufferTrades.LinkTo(actionBlock);
        }

        private async Task SubscribeToFutureTradesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            // Trade and funding subscriptions run one after the other, both limited to
            // futures-class symbols.
            await _mexcSocket.SubscribeToFutureTradeUpdatesAsync(avalibleInstrumentsModel
                .Where(x => x.ClassCode.Equals($"Mexc ({MexcTypeMarket.Future})")).Select(x => x.Symbol));

            await _mexcSocket.SubscribeToFutureFundingUpdatesAsync(avalibleInstrumentsModel
                .Where(x => x.ClassCode.Equals($"Mexc ({MexcTypeMarket.Future})")).Select(x => x.Symbol));

            var actionBlockTrade =
                new ActionBlock<MexcTradeAlgo>(x =>
                {
                    _abstractTerminal.QueueTicks.Enqueue(new Tick()
                    {
                        Volume = x.Volume,
                        Qty = x.Qty,
                        TradeDateTime = x.TradeTime,
                        Price = x.Price,
                        IsBuy = x.IsBuy,
                        Symbol = x.Symbol,
                        TradeNum = x.TradeNum,
                        ClassCode = x.ClassCode
                    });

                    _abstractTerminal.QueueSecurities.Enqueue(new Securities()
                    {
                        ClosePrice = x.Price,
                        LastPrice = x.Price,
                        TimeLastChange = x.TradeTime,
                        Symbol = x.Symbol,
                        ClassCode = x.ClassCode
                    });
                });

            // Each funding message produces a Securities record that holds only the symbol and
            // class code.
            var actionBlockFunding =
                new ActionBlock<MexcFundingAlgo>(x =>
                {
                    _abstractTerminal.QueueSecurities.Enqueue(new Securities()
                    {
                        Symbol = x.Symbol,
                        ClassCode = x.ClassCode
                    });
                });

            // Trades and funding come from separate buffers with separate blocks, so neither
            // stream waits on the other.
            _mexcSocket.BufferFutureTrades.LinkTo(actionBlockTrade);
            _mexcSocket.BufferFutureFunding.LinkTo(actionBlockFunding);
        }

        #endregion


        #region UserSocket

        /// <summary>
        /// Delegates closing of the private subscriptions to the socket client.
        /// </summary>
        public async Task UnsubscribePrivateAsync() => await _mexcSocket.UnsubscribePrivateSocketAsync();

        /// <summary>
        /// A listen key must be obtained first. If GetListenKeyAsync reports false, nothing is
        /// subscribed or linked. The three private subscriptions start concurrently, and
        /// Task.WaitAll blocks the thread until all three finish. Only then are the balance, deal
        /// and order handlers linked, each to its own buffer.
        /// </summary>
        public async Task SubscribeToPrivate()
        {
            var result = await _mexcSocket.GetListenKeyAsync();

            if (!result) return;

            var task = _mexcSocket.SubscribeToSpotOrdersUpdateAsync();
            var task1 = _mexcSocket.SubscribeToSpotDealUpdateAsync();
            var task2 = _mexcSocket.SubscribeToSpotBalanceUpdateAsync();

            Task.WaitAll(task, task1, task2);

            var actionBlockOrders =
                new ActionBlock<MexcOrderUpdateStream>(x =>
                {
                    // New becomes Active, with QuantityRemaining set to the full quantity and Time
                    // set to the creation time. Canceled and PartiallyCanceled become Cancel, with
                    // the remaining quantity and the update time as cancel time. PartiallyFilled
                    // stays Active and Filled becomes Performed, both timed at the update. Any
                    // other status is dropped with no order and no log entry.
                    switch (x.OrderUpdate.OrderStatus)
                    {
                        case MexcOrderStatus.New:
                        {
                            _abstractTerminal.QueueOrders.Enqueue(new Orders
                            {
                                Status = EnumOrderStatus.Active,
                                Account = Key,
                                Symbol = x.Symbol,
                                ClassCode = $"Mexc ({MexcTypeMarket.Spot})",
                                ClientCode = SecretKey,
                                QuantityRemaining = Convert.ToDouble(x.OrderUpdate.Quantity),
                                Price = Convert.ToDouble(x.OrderUpdate.Price),
                                UserId = x.OrderUpdate.ClientOrderId ?? string.Empty,
                                OrderId = x.OrderUpdate.OrderId,
                                Time = x.OrderUpdate.CreateTime,
                                Quantity = Convert.ToDouble(x.OrderUpdate.Quantity),
                                Operation = x.OrderUpdate.Direction.Equals(MexcDirection.Buy)
                                    ? EnumOperation.Buy
                                    : EnumOperation.Sell
                            });

                            // The log entry mirrors the enqueued order; its Balance field shows
                            // the full quantity because nothing has been filled yet.
                            ConnectorLogger.WriteLog(new MessageModel()
                            {
                                ActionName = "Socket (User order)",
                                ActionTime = x.UpdateTime,
                                ExchangeName = $"Mexc ({MexcTypeMarket.Spot})",
                                Message = $"Symbol: {x.Symbol}, " +
                                          $"Status: {EnumOrderStatus.Active}, " +
                                          $"Number: {x.OrderUpdate.OrderId}," +
                                          $"Id: {x.OrderUpdate.ClientOrderId ?? string.Empty}, " +
                                          $"Balance: {x.OrderUpdate.Quantity}, Quantity: {x.OrderUpdate.Quantity}, Operation: {x.OrderUpdate.Direction}"
                            });
                        }
                            break;
                        case MexcOrderStatus.Canceled:
                        case MexcOrderStatus.PartiallyCanceled:
                        {
                            _abstractTerminal.QueueOrders.Enqueue(new Orders
                            {
                                Status = EnumOrderStatus.Cancel,
                                Account = Key,
                                ClientCode = SecretKey,
                                UserId = x.OrderUpdate.ClientOrderId ?? string.Empty,
                                Symbol = x.Symbol,
                                ClassCode = $"Mexc ({MexcTypeMarket.Spot})",
                                OrderId = x.OrderUpdate.OrderId,
                                QuantityRemaining = Convert.ToDouble(x.OrderUpdate.RemainQuantity),
                                CancelOrderTime = x.UpdateTime,
                                Price = Convert.ToDouble(x.OrderUpdate.Price),
                                Quantity = Convert.ToDouble(x.OrderUpdate.Quantity),
                                Operation = x.OrderUpdate.Direction.Equals(MexcDirection.Buy)
                                    ? EnumOperation.Buy
                                    : EnumOperation.Sell
                            });

                            ConnectorLogger.WriteLog(new MessageModel()
                            {
                                ActionName = "Socket (User order)",
                                ActionTime = x.UpdateTime,
                                ExchangeName = $"Mexc ({MexcTypeMarket.Spot})",
                                Message = $"Symbol: {x.Symbol}, " +
                                          $"Status: {EnumOrderStatus.Cancel}, " +
                                          $"Number: {x.OrderUpdate.OrderId}," +
                                          $"Id: {x.OrderUpdate.ClientOrderId ?? string.Empty}, " +
                                          $"Balance: {x.OrderUpdate.RemainQuantity}, Quantity: {x.OrderUpdate.Quantity}, Operation: {x.OrderUpdate.Direction}"
                            });
                        }
                            break;
                        case MexcOrderStatus.PartiallyFilled:
                        case MexcOrderStatus.Filled:
                        {
                            // A single branch handles both fill states, and the status expression
                            // is the only difference between them.
                            _abstractTerminal.QueueOrders.Enqueue(new Orders
                            {
                                Status = x.OrderUpdate.OrderStatus ==
                                         MexcOrderStatus.Filled
                                    ? EnumOrderStatus.Performed
                                    : EnumOrderStatus.Active,
                                Account = Key,
                                ClientCode = SecretKey,
                                UserId = x.OrderUpdate.ClientOrderId ?? string.Empty,
                                Price = Convert.ToDouble(x.OrderUpdate.Price),
                                QuantityRemaining = Convert.ToDouble(x.OrderUpdate.RemainQuantity),
                                Quantity = Convert.ToDouble(x.OrderUpdate.Quantity),
                                Symbol = x.Symbol,
                                ClassCode = $"Mexc ({MexcTypeMarket.Spot})",
                                OrderId = x.OrderUpdate.OrderId,
                                Time = x.UpdateTime,
                                Operation = x.OrderUpdate.Direction.Equals(MexcDirection.Buy)
                                    ? EnumOperation.Buy
                                    : EnumOperation.Sell
                            });

                            ConnectorLogger.WriteLog(new MessageModel()
                            {
                                ActionName = "Socket (User order)",
                                ActionTime = x.UpdateTime,
                                ExchangeName = $"Mexc ({MexcTypeMarket.Spot})",
                                Message = $"Symbol: {x.Symbol}, " +
                                          $"Status: {(x.OrderUpdate.OrderStatus == MexcOrderStatus.Filled ? EnumOrderStatus.Performed : EnumOrderStatus.Active)}, " +
                                          $"Number: {x.OrderUpdate.OrderId}," +
                                          $"Id: {x.OrderUpdate.ClientOrderId ?? string.Empty}, " +
                                          $"Balance: {x.OrderUpdate.RemainQuantity}, Quantity: {x.OrderUpdate.Quantity}, Operation: {x.OrderUpdate.Direction}"
                            });
                        }
                            break;
                    }
                });

            // IsMaker is true only when MakerOrTaker equals 1; any other value counts as a taker
            // fill. Volume is quantity times price in decimal, as in the REST trade snapshot.
            var actionBlockDeals = new ActionBlock<MexcDealsUpdateStream>((x) =>
            {
                _abstractTerminal.QueueDeals.Enqueue(new Deal
                {
                    Account = Key,
                    ClientCode = SecretKey,
                    ClassCode = $"Mexc ({MexcTypeMarket.Spot})",
                    Symbol = x.Symbol,
                    Operation = x.DealUpdate.Direction == MexcDirection.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                    Price = Convert.ToDouble(x.DealUpdate.Price),
                    OrderId = x.DealUpdate.OrderId,
                    TradeId = x.DealUpdate.TradeId,
                    DateTrade = x.DealUpdate.DealTime,
                    Quantity = Convert.ToDouble(x.DealUpdate.Quantity),
                    Volume = Convert.ToDouble((x.DealUpdate.Quantity * x.DealUpdate.Price)),
                    IsMaker = (x.DealUpdate.MakerOrTaker == 1)
                });

                ConnectorLogger.WriteLog(new MessageModel()
                {
                    ActionName = "Socket (User trade)",
                    ActionTime = x.UpdateTime,
                    ExchangeName = $"Mexc ({MexcTypeMarket.Spot})",
                    Message = $"Symbol: {x.Symbol}, " +
                              $"Order: {x.DealUpdate.OrderId}," +
                              $"NumberTrade: {x.DealUpdate.TradeId}, " +
                              $"Volume: {(x.DealUpdate.Quantity * x.DealUpdate.Price)}, " +
                              $"Quantity: {x.DealUpdate.Quantity}, Operation: {x.DealUpdate.Direction}"
                });
            });

            // Balance is free plus frozen, so 1.5 free and 0.5 frozen give 2. Unlike the REST
            // snapshot, EnterBalance is not set here.
            var actionBlockBalances = new ActionBlock<MexcAccountUpdateStream>((x) =>
                    _abstractTerminal.AddMoneyLimit(new MoneyLimit
                    {
                        ClientCode = SecretKey,
                        Account = Key,
                        Currency = x.AccountUpdate.Asset,
                        Balance = Convert.ToDouble(x.AccountUpdate.FreeBalance + x.AccountUpdate.FrozenBalance),
                        FreeMoney = Convert.ToDouble(x.AccountUpdate.FreeBalance),
                        Exchange = $"Mexc ({MexcTypeMarket.Spot})"
                    })
                );

            // Each handler is linked to its own buffer, so the link order does not set any
            // processing order between balances, deals and orders.
            _mexcSocket.BufferSpotAccount.LinkTo(actionBlockBalances);
            _mexcSocket.BufferSpotDeals.LinkTo(actionBlockDeals);
            _mexcSocket.BufferSpotOrders.LinkTo(actionBlockOrders);
        }

        /// <summary>
        /// Delegates closing the user data stream to the socket client.
        /// </summary>
        public async Task CloseStreamAsync() => await _mexcSocket.CloseStreamAsync();

        #endregion

        #endregion
    }
}
