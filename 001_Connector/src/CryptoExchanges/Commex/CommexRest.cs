/*
 * Connects the terminal to the Commex exchange over REST, with spot and futures handled side by
 * side. An instance built with IRestPublicService lists tickers and downloads candle history in
 * windows. An instance built with IRestPrivateService pulls orders, trades, balances and
 * positions, and places or cancels orders. The market type in the private setting decides whether
 * the spot or the futures call runs. The class-code labels _spot and _futures tag every security,
 * order, deal and balance, so later calls can route by them. Results go into the AbstractTerminal
 * queues and collections, and failures become localized text posted through QueueMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Adapter;
using Commex.Net.Enums;
using Connector.CryptoExchanges.Commex.Enums;
using Connector.CryptoExchanges.Commex.Interfaces;
using Connector.CryptoExchanges.Commex.Models;
using Connector.Models;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;

namespace Connector.CryptoExchanges.Commex
{
    /// <summary>
    /// Each constructor sets only one of the two services. Which service is non-null decides what
    /// IsPrivate, GetKey, GetSecretKey and GetTypeMarket report.
    /// </summary>
    public class CommexRest
    {
        /// <summary>
        /// Set only by the public constructor. Only GetTickersAsync and the two candle downloads
        /// use it.
        /// </summary>
        private readonly IRestPublicService _restPublicService;
        /// <summary>
        /// Set only by the private constructor. Its CommexSetting supplies the key, the secret key
        /// and the market type. When it is null, GetKey and GetSecretKey return an empty string and
        /// GetTypeMarket returns Unknow.
        /// </summary>
        private readonly IRestPrivateService _restPrivateService;
        /// <summary>
        /// Receives the positions, money limits, queued orders and queued deals built from private
        /// responses.
        /// </summary>
        private AbstractTerminal _abstractTerminal;
        /// <summary>
        /// Carries localized error text to the user. Placement and cancel failures also send a
        /// TransactionOrderResultModel through PostErrorOrderMessage.
        /// </summary>
        private QueueMessage _queueMessage;
        /// <summary>
        /// Maps exchange error codes to localized text and is filled only by the private
        /// constructor. Lookups use Code.GetValueOrDefault(), so a missing code becomes 0. Since 0
        /// is not a key, that case falls through to the response's own Message.
        /// </summary>
        private Dictionary<int, string> _errorsRestApiTranslate { get; set; }
        /// <summary>
        /// Class code for spot instruments. It is written into every spot Securities, order, deal
        /// and money limit, and it prefixes spot error messages. DownloadKlinesAsync and
        /// GetUserDataAsync compare against this exact text, so changing it changes routing.
        /// </summary>
        private readonly string _spot = "Commex (Spot)";
        /// <summary>
        /// Futures counterpart of _spot, with the same roles. Open positions are tagged with it as
        /// well.
        /// </summary>
        private readonly string _futures = "Commex (Futures)";
        /// <summary>
        /// Decides whether order and trade history is fetched per symbol in GetUserDataAsync. The
        /// private constructor sets it, and every GetUserDataAsync call overwrites it.
        /// </summary>
        private bool IsGetDealOrder;

        /// <summary>
        /// Public-only instance. The private service, queue, terminal and error map stay null, so
        /// IsPrivate returns false and GetTypeMarket returns Unknow.
        /// </summary>
        public CommexRest(IRestPublicService restPublicService)
        {
            _restPublicService = restPublicService;
        }

        /// <summary>
        /// Private instance. The error map is built here because every private request reports its
        /// failures through it.
        /// </summary>
        public CommexRest(IRestPrivateService restPrivateService, QueueMessage queueMessage,
            AbstractTerminal abstractTerminal, bool isGetDealOrder)
        {
            _restPrivateService = restPrivateService;
            _abstractTerminal = abstractTerminal;
            _queueMessage = queueMessage;
            IsGetDealOrder = isGetDealOrder;
            InitErrorsDictionary();
        }

        /// <summary>
        /// Builds the code-to-text map. ToDictionary throws on a repeated key, so each code may
        /// appear only once. For example, a response with Code -2018 is reported with the
        /// insufficient-balance text, while an unlisted code such as -9999 is reported with the
        /// exchange's Message.
        /// </summary>
        private void InitErrorsDictionary()
        {
            _errorsRestApiTranslate = new List<KeyValuePair<int, string>>
            {
                new KeyValuePair<int, string>(-1022,
                    LanguageModel.GetString(LanguageBinanceKeys.ErrorSignatureRequestKey)),
                new KeyValuePair<int, string>(-1000,
                    LanguageModel.GetString(LanguageBinanceKeys.ErrorUnknownKey)),
                new KeyValuePair<int, string>(-1001,
                    LanguageModel.GetString(LanguageBinanceKeys.ErrorInternalErrorKey)),
                new KeyValuePair<int, string>(-1003,
                    LanguageModel.GetString(LanguageBinanceKeys.ErrorManyRequestsQueueKey)),
                new KeyValuePair<int, string>(-1006,
                    LanguageModel.GetString(LanguageBinanceKeys.ErrorUnexpectedResponseKey)),
                new KeyValuePair<int, string>(-1015,
                    LanguageModel.GetString(LanguageBinanceKeys.ErrorManyOrdersQueueKey)),
                new KeyValuePair<int, string>(-1021,
                    LanguageModel.GetString(LanguageBinanceKeys.ErrorTimestampRequestOutsideKey)),
                new KeyValuePair<int, string>(-1110,
                    LanguageModel.GetString(LanguageBinanceKeys.ErrorInvalidSymbolKey)),
                new KeyValuePair<int, string>(-1125, LanguageModel.GetString(LanguageBinanceKeys.ErrorListenKey)),
                new KeyValuePair<int, string>(-2014,
                    LanguageModel.GetString(LanguageBinanceKeys.ErrorApiFormatKey)),
                new KeyValuePair<int, string>(-2015,
                    LanguageModel.GetString(LanguageBinanceKeys.ErrorApiPermissionsKey)),
                new KeyValuePair<int, string>(-2018,
                    LanguageModel.GetString(LanguageBinanceKeys.ErrorBalanceInsufficientKey)),
                new KeyValuePair<int, string>(-4057,
                    LanguageModel.GetString(LanguageBinanceKeys.ErrorInvalidApiPublicKey)),
                new KeyValuePair<int, string>(-4115, LanguageModel.GetString(LanguageBaseKeys.ErrorDuplicateOrderSentKey)),
                new KeyValuePair<int, string>(-2027, LanguageModel.GetString(LanguageBinanceKeys.MaxPositionKey)),
            }.ToDictionary(p => p.Key, p => p.Value);
        }

        /// <summary>
        /// Returns the flag as last set by the constructor or by GetUserDataAsync.
        /// </summary>
        public bool IsGetDealOder()
        {
            return IsGetDealOrder;
        }

        /// <summary>
        /// Returns the API key of the private setting. It fills Account on every order, deal,
        /// position and money limit built in this class.
        /// </summary>
        public string GetKey()
        {
            if (_restPrivateService == null)
                return string.Empty;

            return _restPrivateService.CommexSetting.Key;
        }

        /// <summary>
        /// Returns the secret key of the private setting. It fills ClientCode on the same records
        /// where GetKey fills Account.
        /// </summary>
        public string GetSecretKey()
        {
            if (_restPrivateService == null)
                return string.Empty;

            return _restPrivateService.CommexSetting.SecretKey;
        }

        /// <summary>
        /// True only for an instance made with the private constructor.
        /// </summary>
        public bool IsPrivate()
        {
            return _restPrivateService != null;
        }

        /// <summary>
        /// Every private method branches on this value. Unknow, which a public-only instance always
        /// returns, matches neither the spot branch nor the futures branch, so those methods send
        /// nothing.
        /// </summary>
        public CommexTypeMarket GetTypeMarket()
        {
            if (_restPrivateService != null)
                return _restPrivateService.CommexSetting.CommexTypeMarket;

            return CommexTypeMarket.Unknow;
        }

        /// <summary>
        /// Тикеры
        /// </summary>
        public async Task<IEnumerable<Securities>> GetTickersAsync()
        {
            // The spot list is fetched and mapped before the futures request is sent. The two
            // calls therefore run one after the other, and spot entries come first in the result.
            var responseSpot = await _restPublicService.GetSpotTickersAsync();

            // For each spot instrument, BaseActive takes the quote asset, while ShortName and
            // QuotesBasis take the base asset. PriceStep fills both MinStep and PointCost. Every
            // entry is marked as crypto, tradable and open, with localized status text.
            var spotSecuritites = responseSpot.Select(x => new Securities()
            {
                Symbol = x.Symbol,
                ClassCode = _spot,
                BaseActive = x.QuoteAsset,
                ShortName = x.BaseAsset,
                QuotesBasis = x.BaseAsset,
                Accuracy = x.AccuracyPrice,
                LotSize = x.LotSize,
                LotSizeAccuracy = x.AccuracyLostSize,
                MinStep = x.PriceStep,
                PointCost = x.PriceStep,
                MaxAmount = x.MaxAmount,
                MinAmount = x.MinAmount,
                IsCrypto = true,
                IsTrade = true,
                TradingStatus = LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey),
                Status = LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey),
            }).ToList();

            // Futures instruments are mapped field for field like spot ones and differ only in
            // ClassCode. That ClassCode later makes DownloadKlinesAsync and GetUserDataAsync use
            // the futures calls.
            var responseFuture = await _restPublicService.GetFutureTickersAsync();

            var futureSecuritites = responseFuture.Select(x => new Securities()
            {
                Symbol = x.Symbol,
                ClassCode = _futures,
                BaseActive = x.QuoteAsset,
                ShortName = x.BaseAsset,
                QuotesBasis = x.BaseAsset,
                Accuracy = x.AccuracyPrice,
                LotSize = x.LotSize,
                LotSizeAccuracy = x.AccuracyLostSize,
                MinStep = x.PriceStep,
                PointCost = x.PriceStep,
                MaxAmount = x.MaxAmount,
                MinAmount = x.MinAmount,
                IsCrypto = true,
                IsTrade = true,
                TradingStatus = LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey),
                Status = LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey),
            }).ToList();

            // Spot entries are added first, then futures. A symbol listed on both markets appears
            // twice, told apart only by ClassCode.
            var securitites = new List<Securities>();
            securitites.AddRange(spotSecuritites);
            securitites.AddRange(futureSecuritites);

            return securitites;
        }

        /// <summary>
        /// Скачать историю свечей
        /// </summary>
        public async Task<Candles> DownloadKlinesAsync(AvalibleInstrumentsModel avalibleInstrument,
            EnumTimeFrameDownLoad timeFrame,
            DateTime dateStart,
            DateTime dateEnd,
            int limit = 1000, CancellationToken token = default)
        {
            // Routes by the class code that GetTickersAsync put on the instrument. Any other class
            // code returns an empty Candles without sending a request and without touching
            // progress.
            if (avalibleInstrument.ClassCode == _spot)
            {
                return await DownloadSpotCandlesAsync(avalibleInstrument, timeFrame, dateStart, dateEnd, limit, token);
            }

            if (avalibleInstrument.ClassCode == _futures)
            {
                return await DownloadFutureCandlesAsync(avalibleInstrument, timeFrame, dateStart, dateEnd, limit, token);
            }

            return new Candles();
        }


        /// <summary>
        /// Скачать историю свечей
        /// </summary>
        private async Task<Candles> DownloadFutureCandlesAsync(AvalibleInstrumentsModel avalibleInstrument,
            EnumTimeFrameDownLoad timeFrame,
            DateTime dateStart,
            DateTime dateEnd,
            int limit = 1000, CancellationToken token = default)
        {
            // The timeframe is converted once. The same interval drives every window request and
            // every AddTime step.
            var currentInterval = CommexHelper.ConvertToCommexInterval(timeFrame);

            // stTime and edTime bound the current request window. Both start at dateStart, and
            // edTime is pushed forward before the first request.
            var stTime = dateStart;
            var edTime = stTime;

            var klines = new List<CommexKline>();

            // Fixed copies of the requested range. SetProgress always measures against these
            // original bounds while stTime moves.
            var realStartTime = dateStart;
            var realEndTime = dateEnd;
            var candles = new Candles();

            // The first window end comes from CommexHelper.AddTime with the interval and the
            // limit. For example, if each step spans 1000 minutes and the range is 2500 minutes,
            // the requests cover 0 to 1000, 1000 to 2000 and 2000 to 2500, and the last one is
            // clamped to dateEnd.
            edTime = CommexHelper.AddTime(edTime, currentInterval, limit);

            // Each pass requests one window. On success the window slides forward, so the next
            // window starts where the previous one ended. The loop stops on cancellation, when the
            // start reaches dateEnd, when a request fails, or when a window has shrunk to zero length.
            for (var i = 0; i < int.MaxValue; i++)
            {
                // Cancellation through the instrument is checked at the top of each pass. Candles
                // already received are still filtered and returned, and progress is set to 100.
                if (avalibleInstrument.IsCancelLoad) break;

                // The end is clamped so that no request asks for candles after dateEnd. Once that
                // window is handled and the start equals dateEnd, the check at the bottom of the
                // loop ends the download.
                if (edTime > dateEnd)
                {
                    edTime = dateEnd;
                }


                // The token is passed on to the request, but the loop itself only watches
                // IsCancelLoad.
                var res = await _restPublicService.GetFutureCandlesAsync(avalibleInstrument.Symbol,
                    currentInterval, stTime, edTime, limit, token);

                if (res.IsSuccess && res.Data.Any())
                {
                    // A window that has shrunk to a single instant ends the loop here, before this
                    // response's candles are added.
                    if (stTime == edTime) break;

                    // Consecutive windows share a boundary: the new start is exactly the old end.
                    stTime = edTime;

                    edTime = CommexHelper.AddTime(edTime, currentInterval, limit);

                    if (res.Data != null)
                        klines.AddRange(res.Data);

                    // Progress is reported from the new start, so after the final window it
                    // reflects dateEnd.
                    avalibleInstrument.SetProgress(stTime, realStartTime, realEndTime);
                }
                else if (res.IsSuccess && !res.Data.Any())
                {
                    // A successful but empty window is handled the same way, advancing without
                    // adding candles. A stretch with no data therefore does not end the download.
                    if (stTime == edTime) break;

                    stTime = edTime;

                    edTime = CommexHelper.AddTime(edTime, currentInterval, limit);

                    avalibleInstrument.SetProgress(stTime, realStartTime, realEndTime);
                }
                else
                {
                    // A failed request ends the download. The candles received so far are
                    // kept.
                    if (!res.IsSuccess && stTime == edTime) break;

                    if (!res.IsSuccess)
                        break;
                }

                // This is the normal exit. It compares against stTime after the window was
                // advanced, so it fires once the window ending at dateEnd has been requested.
                if (dateEnd == stTime) break;
            }

            // Drops candles with zero volume and any timed after dateEnd. The rest keep the order
            // in which they were received.
            klines = klines.Where(x => x.Volume > 0 && x.Time <= dateEnd).ToList();

            // Each kline maps field by field, and the kline time becomes TradeDateTime.
            candles.Candle.AddRange(
                klines.Select(x => new CandleModel()
                {
                    Close = x.Close,
                    Open = x.Open,
                    Low = x.Low,
                    High = x.High,
                    Volume = x.Volume,
                    TradeDateTime = x.Time
                }).ToList());

            // Set to 100 on every exit from the loop, including cancellation and a failed request.
            avalibleInstrument.ProgressUpdate = 100;

            return candles;
        }

        /// <summary>
        /// Скачать историю свечей
        /// </summary>
        private async Task<Candles> DownloadSpotCandlesAsync(AvalibleInstrumentsModel avalibleInstrument,
            EnumTimeFrameDownLoad timeFrame,
            DateTime dateStart,
            DateTime dateEnd,
            int limit = 1000, CancellationToken token = default)
        {
            // Same windowed download as the futures version above. The two differ only in calling
            // GetSpotCandlesAsync.
            var currentInterval = CommexHelper.ConvertToCommexInterval(timeFrame);

            var stTime = dateStart;
            var edTime = stTime;

            var klines = new List<CommexKline>();

            var realStartTime = dateStart;
            var realEndTime = dateEnd;
            var candles = new Candles();

            edTime = CommexHelper.AddTime(edTime, currentInterval, limit);

            // The loop stops on IsCancelLoad, on a zero-length window, on a failed request, or
            // when stTime reaches dateEnd after an advance.
            for (var i = 0; i < int.MaxValue; i++)
            {
                if (avalibleInstrument.IsCancelLoad) break;

                // Clamping keeps the last window from passing dateEnd. It also makes the final
                // stTime equal dateEnd exactly, which the equality test at the end of the loop
                // relies on.
                if (edTime > dateEnd)
                {
                    edTime = dateEnd;
                }


                var res = await _restPublicService.GetSpotCandlesAsync(avalibleInstrument.Symbol,
                    currentInterval, stTime, edTime, limit, token);

                // Data is read only from a successful response. A zero-length window ends the loop
                // before its candles are kept.
                if (res.IsSuccess && res.Data.Any())
                {
                    if (stTime == edTime) break;

                    stTime = edTime;

                    edTime = CommexHelper.AddTime(edTime, currentInterval, limit);

                    if (res.Data != null)
                        klines.AddRange(res.Data);

                    avalibleInstrument.SetProgress(stTime, realStartTime, realEndTime);
                }
                else if (res.IsSuccess && !res.Data.Any())
                {
                    // Advancing past an empty window lets the download continue through ranges
                    // that return nothing.
                    if (stTime == edTime) break;

                    stTime = edTime;

                    edTime = CommexHelper.AddTime(edTime, currentInterval, limit);

                    // Progress moves even when no candles arrived, so the bar still advances
                    // across empty stretches.
                    avalibleInstrument.SetProgress(stTime, realStartTime, realEndTime);
                }
                else
                {
                    // A failed request ends the download. The candles received so far are kept.
                    if (!res.IsSuccess && stTime == edTime) break;

                    if (!res.IsSuccess)
                        break;
                }

                // The loop ends on equality, not on a greater-than test. After a successful
                // request, the clamp above makes stTime land exactly on dateEnd.
                if (dateEnd == stTime) break;
            }

            // Same filter as the futures download: zero-volume candles and candles after dateEnd
            // are removed.
            klines = klines.Where(x => x.Volume > 0 && x.Time <= dateEnd).ToList();

            candles.Candle.AddRange(
                klines.Select(x => new CandleModel()
                {
                    Close = x.Close,
                    Open = x.Open,
                    Low = x.Low,
                    High = x.High,
                    Volume = x.Volume,
                    TradeDateTime = x.Time
                }).ToList());

            // Reported as complete whichever way the loop ended.
            avalibleInstrument.ProgressUpdate = 100;

            return candles;
        }

        /// <summary>
        /// Данные по пользователю
        /// </summary>
        public async Task GetUserDataAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels,
            bool isGetDealOrder,
            CancellationToken token = default)
        {
            // The caller's flag replaces the stored one, so IsGetDealOder reflects the most recent
            // call.
            IsGetDealOrder = isGetDealOrder;

            // Both symbol lists are built, but only the one matching this instance's market type
            // is walked below.
            var spotSymbols = avalibleInstrumentsModels.Where(x => x.ClassCode == _spot).Select(x => x.Symbol)
                .ToList();

            var futureSymbols = avalibleInstrumentsModels.Where(x => x.ClassCode == _futures).Select(x => x.Symbol)
                .ToList();

            var tasks = new List<Task>();

            // Spot account. When history is wanted, each spot symbol gets its open orders, trades
            // and past orders requested together. These are awaited before the next symbol starts,
            // so at most three requests run at once.
            if (GetTypeMarket() == CommexTypeMarket.Spot)
            {
                foreach (var symbol in spotSymbols)
                {
                    if (IsGetDealOrder)
                    {
                        tasks.Add(GetOpenOrdersAsync(symbol, token));
                        tasks.Add(GetUserTradesAsync(symbol, token));
                        tasks.Add(GetHistoryOrdersAsync(symbol, token));
                        // If any of the three tasks throws, awaiting WhenAll rethrows. The
                        // remaining symbols and the balance request are then not reached.
                        await Task.WhenAll(tasks);
                        tasks = new List<Task>();
                    }
                }

                // Balances are fetched even when IsGetDealOrder is false or when no spot symbols
                // were given.
                await GetBalancesAsync(token);
            }

            // The futures account follows the same per-symbol pattern, then loads balances and
            // then open positions, in that order.
            if (GetTypeMarket() == CommexTypeMarket.Futures)
            {
                foreach (var symbol in futureSymbols)
                {
                    if (IsGetDealOrder)
                    {
                        tasks.Add(GetOpenOrdersAsync(symbol, token));
                        tasks.Add(GetUserTradesAsync(symbol, token));
                        tasks.Add(GetHistoryOrdersAsync(symbol, token));
                        await Task.WhenAll(tasks);
                        tasks = new List<Task>();
                    }
                }

                await GetBalancesAsync(token);
                // Open positions are requested only for a futures account.
                await GetOpenPositionsAsync(token);
            }
        }

        /// <summary>
        /// Открытые позиции
        /// </summary>
        private async Task GetOpenPositionsAsync(CancellationToken token = default)
        {
            // Requests all open positions in one call, with no per-symbol filter.
            var positions = await _restPrivateService.GetOpenPosition(token);

            // An error is reported only when Data is null and the call failed. The message uses
            // the translated text for a known code and otherwise the exchange's Message.
            if (positions.Data == null && !positions.IsSuccess)
            {
                if (_errorsRestApiTranslate.ContainsKey(positions.Code.GetValueOrDefault()))
                {
                    _queueMessage.PostMessage(
                        $"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceivePositionsKey)}: " +
                        $"{_errorsRestApiTranslate[positions.Code.GetValueOrDefault()]}");
                }
                else
                {
                    _queueMessage.PostMessage(
                        $"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceivePositionsKey)}: " +
                        $"{positions.Message}");
                }

                // After a reported failure, no positions are added.
                return;
            }

            // Only positions with Quantity above zero are added, so zero and negative quantities
            // are skipped. Both Balance and EnterBalance get the quantity, and the symbol fills
            // both Symbol and NameSymbol.
            foreach (var position in positions.Data.Where(x => x.Quantity > 0))
            {
                _abstractTerminal.AddPosition(new PositionSymbol()
                {
                    Account = GetKey(),
                    ClientCode = GetSecretKey(),
                    ClassCode = _futures,
                    Symbol = position.Symbol,
                    NameSymbol = position.Symbol,
                    Balance = position.Quantity,
                    EnterBalance = position.Quantity,
                });
            }
        }

        /// <summary>
        /// Дай открытые ордера по символу
        /// </summary>
        private async Task GetOpenOrdersAsync(string symbol, CancellationToken token = default)
        {
            // Picks the spot or the futures open-order call by market type. An Unknow market sends
            // nothing.
            if (GetTypeMarket() == CommexTypeMarket.Spot)
            {
                var resultOpenOrders = await _restPrivateService.GetSpotOpenOrders(symbol, token);

                // Only a null Data together with a failed call is reported. The message names the
                // symbol, and no orders are queued.
                if (resultOpenOrders.Data == null && !resultOpenOrders.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(resultOpenOrders.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)} " +
                                                  $"[{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], " +
                                                  $"{_errorsRestApiTranslate[resultOpenOrders.Code.GetValueOrDefault()]}");
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)} " +
                                                  $"[{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], " +
                                                  $"{resultOpenOrders.Message}");
                    }

                    return;
                }

                // Each open order is queued as Active. OrderId becomes a string, a null
                // ClientOrderId becomes an empty UserId, and any side other than Buy is queued as
                // Sell.
                foreach (var openOrdersValue in resultOpenOrders.Data)
                {
                    _abstractTerminal.QueueOrders.Enqueue(new Orders()
                    {
                        Status = EnumOrderStatus.Active,
                        Account = GetKey(),
                        ClientCode = GetSecretKey(),
                        QuantityRemaining = openOrdersValue.QuantityRemaining,
                        Price = openOrdersValue.Price,
                        OrderId = openOrdersValue.OrderId.ToString(),
                        UserId = openOrdersValue.ClientOrderId ?? string.Empty,
                        Time = openOrdersValue.CreatedTime,
                        Symbol = openOrdersValue.Symbol,
                        ClassCode = _spot,
                        Quantity = openOrdersValue.Quantity,
                        Operation = openOrdersValue.Side == Enums.CommexDirection.Buy
                            ? EnumOperation.Buy
                            : EnumOperation.Sell,
                    });
                }
            }
            else if (GetTypeMarket() == CommexTypeMarket.Futures)
            {
                // The futures branch mirrors the spot branch and tags the orders with _futures.
                var resultOpenOrders = await _restPrivateService.GetFutureOpenOrders(symbol, token);

                if (resultOpenOrders.Data == null && !resultOpenOrders.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(resultOpenOrders.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)} " +
                                                  $"[{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], " +
                                                  $"{_errorsRestApiTranslate[resultOpenOrders.Code.GetValueOrDefault()]}");
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)} " +
                                                  $"[{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], " +
                                                  $"{resultOpenOrders.Message}");
                    }

                    return;
                }

                foreach (var openOrdersValue in resultOpenOrders.Data)
                {
                    _abstractTerminal.QueueOrders.Enqueue(new Orders()
                    {
                        Status = EnumOrderStatus.Active,
                        Account = GetKey(),
                        ClientCode = GetSecretKey(),
                        QuantityRemaining = openOrdersValue.QuantityRemaining,
                        Price = openOrdersValue.Price,
                        OrderId = openOrdersValue.OrderId.ToString(),
                        UserId = openOrdersValue.ClientOrderId ?? string.Empty,
                        Time = openOrdersValue.CreatedTime,
                        Symbol = openOrdersValue.Symbol,
                        ClassCode = _futures,
                        Quantity = openOrdersValue.Quantity,
                        Operation = openOrdersValue.Side == Enums.CommexDirection.Buy
                            ? EnumOperation.Buy
                            : EnumOperation.Sell,
                    });
                }
            }
        }

        /// <summary>
        /// Дай трейды по инструменту
        /// </summary>
        private async Task GetUserTradesAsync(string symbol, CancellationToken token = default)
        {
            // Fetches the user's trades for one symbol and queues each one as a Deal on the
            // terminal.
            if (GetTypeMarket() == CommexTypeMarket.Spot)
            {
                var resultTrades = await _restPrivateService.GetSpotUserTrades(symbol, token);

                if (resultTrades.Data == null && !resultTrades.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(resultTrades.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)} " +
                                                  $"[{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], " +
                                                  $"{_errorsRestApiTranslate[resultTrades.Code.GetValueOrDefault()]}");
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)} " +
                                                  $"[{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], " +
                                                  $"{resultTrades.Message}");
                    }

                    return;
                }

                // The side maps the opposite way from open orders: anything other than Sell
                // becomes Buy. Volume is quantity times price, so 0.5 at 40000 gives 20000. The
                // order and trade ids are stored as strings.
                foreach (var trade in resultTrades.Data)
                {
                    _abstractTerminal.QueueDeals.Enqueue(new Deal()
                    {
                        Account = GetKey(),
                        ClientCode = GetSecretKey(),
                        ClassCode = _spot,
                        Operation = trade.Side == CommexDirection.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                        Price = trade.Price,
                        Symbol = trade.Symbol,
                        OrderId = trade.OrderId.ToString(),
                        TradeId = trade.Id.ToString(),
                        DateTrade = trade.Timestamp,
                        Quantity = trade.Quantity,
                        Volume = trade.Quantity * trade.Price,
                        IsMaker = trade.IsMaker,
                    });
                }
            }
            else if (GetTypeMarket() == CommexTypeMarket.Futures)
            {
                // Futures trades are queued the same way, with _futures as the class code.
                var resultTrades = await _restPrivateService.GetFutureUserTrades(symbol, token);

                if (resultTrades.Data == null && !resultTrades.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(resultTrades.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)} " +
                                                  $"[{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], " +
                                                  $"{_errorsRestApiTranslate[resultTrades.Code.GetValueOrDefault()]}");
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)} " +
                                                  $"[{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], " +
                                                  $"{resultTrades.Message}");
                    }

                    return;
                }

                foreach (var trade in resultTrades.Data)
                {
                    _abstractTerminal.QueueDeals.Enqueue(new Deal()
                    {
                        Account = GetKey(),
                        ClientCode = GetSecretKey(),
                        ClassCode = _futures,
                        Operation = trade.Side == CommexDirection.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                        Price = trade.Price,
                        Symbol = trade.Symbol,
                        OrderId = trade.OrderId.ToString(),
                        TradeId = trade.Id.ToString(),
                        DateTrade = trade.Timestamp,
                        Quantity = trade.Quantity,
                        Volume = trade.Quantity * trade.Price,
                        IsMaker = trade.IsMaker,
                    });
                }
            }
        }

        /// <summary>
        /// Получить историю ордеров
        /// </summary>
        private async Task GetHistoryOrdersAsync(string symbol, CancellationToken token = default)
        {
            // Fetches the order history for one symbol and queues each order with a status
            // translated to the terminal's values.
            if (GetTypeMarket() == CommexTypeMarket.Spot)
            {
                var resultOrders = await _restPrivateService.GetSpotHistoryOrders(symbol, token);

                if (resultOrders.Data == null && !resultOrders.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(resultOrders.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)} " +
                                                  $"[{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], " +
                                                  $"{_errorsRestApiTranslate[resultOrders.Code.GetValueOrDefault()]}");
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)} " +
                                                  $"[{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], " +
                                                  $"{resultOrders.Message}");
                    }

                    return;
                }

                // Filled becomes Performed, and QuantityRemaining is forced to 0. Canceled or
                // Expired becomes Cancel. Every other status stays Active with the remaining
                // quantity from the exchange. CreatedTime fills both Time and Accepttime.
                foreach (var order in resultOrders.Data)
                {
                    _abstractTerminal.QueueOrders.Enqueue(new Orders()
                    {
                        Status = order.Status == CommexOrderStatus.Filled
                            ? EnumOrderStatus.Performed
                            : order.Status == CommexOrderStatus.Canceled || order.Status == CommexOrderStatus.Expired
                                ? EnumOrderStatus.Cancel
                                : EnumOrderStatus.Active,
                        Account = GetKey(),
                        ClientCode = GetSecretKey(),
                        QuantityRemaining = order.Status == CommexOrderStatus.Filled ? 0 : order.QuantityRemaining,
                        Quantity = order.Quantity,
                        Price = order.Price,
                        UserId = order.ClientOrderId,
                        OrderId = order.OrderId,
                        Time = order.CreatedTime,
                        Symbol = order.Symbol,
                        ClassCode = _spot,
                        Operation = order.Side == CommexDirection.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                        Accepttime = order.CreatedTime,
                    });
                }
            }
            else if (GetTypeMarket() == CommexTypeMarket.Futures)
            {
                // Futures history uses the same status and quantity mapping, tagged with _futures.
                var resultOrders = await _restPrivateService.GetFutureHistoryOrders(symbol, token);

                if (resultOrders.Data == null && !resultOrders.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(resultOrders.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)} " +
                                                  $"[{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], " +
                                                  $"{_errorsRestApiTranslate[resultOrders.Code.GetValueOrDefault()]}");
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)} " +
                                                  $"[{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], " +
                                                  $"{resultOrders.Message}");
                    }

                    return;
                }

                foreach (var order in resultOrders.Data)
                {
                    _abstractTerminal.QueueOrders.Enqueue(new Orders()
                    {
                        Status = order.Status == CommexOrderStatus.Filled
                            ? EnumOrderStatus.Performed
                            : order.Status == CommexOrderStatus.Canceled || order.Status == CommexOrderStatus.Expired
                                ? EnumOrderStatus.Cancel
                                : EnumOrderStatus.Active,
                        Account = GetKey(),
                        ClientCode = GetSecretKey(),
                        QuantityRemaining = order.Status == CommexOrderStatus.Filled ? 0 : order.QuantityRemaining,
                        Quantity = order.Quantity,
                        Price = order.Price,
                        UserId = order.ClientOrderId,
                        OrderId = order.OrderId,
                        Time = order.CreatedTime,
                        Symbol = order.Symbol,
                        ClassCode = _futures,
                        Operation = order.Side == CommexDirection.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                        Accepttime = order.CreatedTime,
                    });
                }
            }
        }

        /// <summary>
        /// Получить баланс
        /// </summary>
        private async Task GetBalancesAsync(CancellationToken token = default)
        {
            // Adds one money limit per asset for the account's market type.
            if (GetTypeMarket() == CommexTypeMarket.Spot)
            {
                var balances = await _restPrivateService.GetSpotBalance(token);

                if (balances.Data == null && !balances.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(balances.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage(
                            $"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}: " +
                            $"{_errorsRestApiTranslate[balances.Code.GetValueOrDefault()]}");
                    }
                    else
                    {
                        _queueMessage.PostMessage(
                            $"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}: " +
                            $"{balances.Message}");
                    }

                    return;
                }

                // The spot branch keeps every asset, including those with a zero total.
                foreach (var balance in balances.Data)
                {
                    // Balance and EnterBalance both take the total, while FreeMoney takes the
                    // available amount. Exchange carries the class-code label.
                    _abstractTerminal.AddMoneyLimit(new MoneyLimit()
                    {
                        Account = GetKey(),
                        ClientCode = GetSecretKey(),
                        Currency = balance.Asset,
                        Balance = balance.Total,
                        EnterBalance = balance.Total,
                        FreeMoney = balance.Available,
                        Exchange = _spot,
                    });
                }
            }
            else if (GetTypeMarket() == CommexTypeMarket.Futures)
            {
                var balances = await _restPrivateService.GetFutureBalance(token);

                if (balances.Data == null && !balances.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(balances.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage(
                            $"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}: " +
                            $"{_errorsRestApiTranslate[balances.Code.GetValueOrDefault()]}");
                    }
                    else
                    {
                        _queueMessage.PostMessage(
                            $"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}: " +
                            $"{balances.Message}");
                    }

                    return;
                }

                // Futures assets with a zero total are skipped, so only funded assets reach the
                // terminal.
                foreach (var balance in balances.Data)
                {
                    if (balance.Total == 0) continue;

                    _abstractTerminal.AddMoneyLimit(new MoneyLimit()
                    {
                        Account = GetKey(),
                        ClientCode = GetSecretKey(),
                        Currency = balance.Asset,
                        Balance = balance.Total,
                        EnterBalance = balance.Total,
                        FreeMoney = balance.Available,
                        Exchange = _futures,
                    });
                }
            }
        }

        /// <summary>
        /// Разместить ордер
        /// </summary>
        public async Task PlaceOrderAsync(string symbol,
            CommexOrderSide side,
            CommexOrderType typeOrder,
            double? quantity = default,
            double? price = default,
            string clientOrderId = default,
            CommexTimeInForce? timeInForce = default,
            CancellationToken token = default)
        {
            // Only failures are reported, and a successful placement posts nothing here. Any order
            // type other than Market is sent as Limit. Quantity, price, client id and time in
            // force are passed through as given, and any of them may be null.
            if (GetTypeMarket() == CommexTypeMarket.Spot)
            {
                var result = await _restPrivateService.PlaceSpotOrderAsync(symbol, side,
                    typeOrder == CommexOrderType.Market
                        ? CommexSpotOrderType.Market
                        : CommexSpotOrderType.Limit,
                    quantity, price, clientOrderId, timeInForce, token);

                // A failed placement posts two messages: a text line, and a
                // TransactionOrderResultModel whose Id is the client order id, or an empty string
                // when none was given.
                if (!result.IsSuccess)
                {
                    // A known code uses the translated text, so -2015 gives the API-permissions
                    // message. Any other code uses result.Message.
                    if (_errorsRestApiTranslate.ContainsKey(result.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} " +
                                                  $"[{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: " +
                                                  $"{_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}");

                        _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel()
                        {
                            Message = $"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} " +
                                      $"[{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: " +
                                      $"{_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}",
                            Id = clientOrderId ?? string.Empty
                        });
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} " +
                                                  $"[{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: " +
                                                  $"{result.Message}");

                        _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel()
                        {
                            Message = $"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} " +
                                      $"[{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: " +
                                      $"{result.Message}",
                            Id = clientOrderId ?? string.Empty
                        });
                    }
                }
            }
            else if (GetTypeMarket() == CommexTypeMarket.Futures)
            {
                // Futures placement converts the order type the same way, here into
                // CommexFuturesOrderType.
                var result = await _restPrivateService.PlaceFutureOrderAsync(symbol, side,
                    typeOrder == CommexOrderType.Market
                        ? CommexFuturesOrderType.Market
                        : CommexFuturesOrderType.Limit,
                    quantity, price, clientOrderId, timeInForce, token);

                // Failures follow the same two-message pattern as the spot branch, prefixed with
                // _futures.
                if (!result.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(result.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage(
                            $"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} " +
                            $"[{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: " +
                            $"{_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}");

                        _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel()
                        {
                            Message =
                                $"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} " +
                                $"[{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: " +
                                $"{result.Message}",
                            Id = clientOrderId ?? string.Empty,
                        });
                    }
                    else
                    {
                        _queueMessage.PostMessage(
                            $"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} " +
                            $"[{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: " +
                            $"{result.Message}");

                        _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel()
                        {
                            Message =
                                $"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} " +
                                $"[{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: " +
                                $"{result.Message}",
                            Id = clientOrderId ?? string.Empty,
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Отменить ордер
        /// </summary>
        public async Task CancelOrderAsync(string symbol,
            long? orderId = default,
            string clientOrderId = default,
            CancellationToken token = default)
        {
            // Both ids are forwarded as given, and either may be null. Only failures are reported,
            // in the same two-message form as PlaceOrderAsync.
            if (GetTypeMarket() == CommexTypeMarket.Spot)
            {
                var result = await _restPrivateService.CancelSpotOrderAsync(symbol, orderId, clientOrderId, token);

                if (!result.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(result.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage(
                            $"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} " +
                            $"[{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: " +
                            $"{_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}");

                        // The error record's Id is the client order id, not orderId. A cancel sent
                        // by numeric id alone therefore produces an empty Id.
                        _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel()
                        {
                            Message =
                                $"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} " +
                                $"[{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: " +
                                $"{_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}",
                            Id = clientOrderId ?? string.Empty,
                        });
                    }
                    else
                    {
                        _queueMessage.PostMessage(
                            $"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} " +
                            $"[{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: " +
                            $"{result.Message}");

                        _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel()
                        {
                            Message =
                                $"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} " +
                                $"[{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: " +
                                $"{result.Message}",
                            Id = clientOrderId ?? string.Empty,
                        });
                    }
                }
            }
            else if (GetTypeMarket() == CommexTypeMarket.Futures)
            {
                // The futures cancel follows the same path, with _futures as the message prefix.
                var result = await _restPrivateService.CancelFutureOrderAsync(symbol, orderId, clientOrderId, token);

                if (!result.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(result.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage(
                            $"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} " +
                            $"[{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: " +
                            $"{_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}");

                        _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel()
                        {
                            Message =
                                $"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} " +
                                $"[{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: " +
                                $"{_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}",
                            Id = clientOrderId ?? string.Empty,
                        });
                    }
                    else
                    {
                        _queueMessage.PostMessage(
                            $"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} " +
                            $"[{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: " +
                            $"{result.Message}");

                        _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel()
                        {
                            Message =
                                $"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} " +
                                $"[{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: " +
                                $"{result.Message}",
                            Id = clientOrderId ?? string.Empty,
                        });
                    }
                }
            }
        }
    }
}
