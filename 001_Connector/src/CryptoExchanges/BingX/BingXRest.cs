/*
 * Connects the terminal to the BingX spot and futures REST endpoints through two injected
 * services. A public service supplies the instrument list and candle history, and a private
 * service supplies account data, order placement and cancellation. The constructor that is used
 * sets the mode. The public-only constructor leaves the private service null, so GetTypeMarket
 * reports Unknow and every account method falls through both of its market branches without
 * sending a request. The private constructor builds the error-text map and starts a background
 * spot balance poll. Account results are not returned; they are pushed into the shared
 * AbstractTerminal as positions, money limits, orders and deals, while failures become localized
 * text posted to QueueMessage. The ClassCode strings that GetTickersAsync stamps on instruments
 * are the same keys later used to route candle downloads and per-symbol account requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Adapter;
using BingX.Net.Enums;
using Connector.CryptoExchanges.BingX.Enums;
using Connector.CryptoExchanges.BingX.Interfaces;
using Connector.CryptoExchanges.BingX.Models;
using Connector.Models;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;

namespace Connector.CryptoExchanges.BingX
{
    /// <summary>
    /// REST API коннектор для BingX.
    /// </summary>
    public class BingXRest
    {
        /// <summary>
        /// REST API интерфейс для запросов на публичные методы.
        /// </summary>
        private readonly IRestPublicService _restPublicService;

        /// <summary>
        /// REST API интерфейс для запросов на методы пользователя.
        /// </summary>
        private readonly IRestPrivateService _restPrivateService;
        /// <summary>
        /// Maps exchange error codes to localized text. It is filled only by the private
        /// constructor and read only in branches that run on a private connection. A code that is
        /// not in the map falls back to the server's own message, and that includes the 0 that a
        /// missing code becomes through GetValueOrDefault.
        /// </summary>
        private Dictionary<int, string> _errorsRestApiTranslate { get; set; }
        /// <summary>
        /// _spot and _futures serve as the ClassCode of every instrument built here and as the
        /// prefix of every posted message. DownloadKlinesAsync and GetUserDataAsync compare
        /// ClassCode with them by exact string equality, so an instrument must carry exactly one of
        /// these texts to be routed anywhere.
        /// </summary>
        private readonly string _spot = "BingX (Spot)";
        private readonly string _futures = "BingX (Futures)";
        /// <summary>
        /// Receives every position, money limit, order and deal that this class produces; it is
        /// assigned only by the private constructor.
        /// </summary>
        private AbstractTerminal _abstractTerminal;
        /// <summary>
        /// Destination of the user-facing error texts; it is assigned only by the private
        /// constructor.
        /// </summary>
        private QueueMessage _queueMessage;
        /// <summary>
        /// Public-only mode keeps just the market-data service. In this mode IsPrivate is false,
        /// GetKey and GetSecretKey return empty strings, and GetTypeMarket returns Unknow, so every
        /// account method does nothing.
        /// </summary>
        public BingXRest(IRestPublicService restPublicService)
        {
            _restPublicService = restPublicService;
        }

        /// <summary>
        /// Private mode keeps the private service, the message queue and the terminal, which are
        /// what every account method depends on. This constructor does not set the public service
        /// that GetTickersAsync and the candle downloads use.
        /// </summary>
        public BingXRest(IRestPrivateService restPrivateService, QueueMessage queueMessage, AbstractTerminal abstractTerminal)
        {
            _restPrivateService = restPrivateService;
            _abstractTerminal = abstractTerminal;
            _queueMessage = queueMessage;
            // The error map is built before the balance poll is started, so it already exists when
            // the poll checks its first response.
            InitErrorsDictionary();
            // Fire-and-forget: the returned task is discarded, so the constructor does not wait.
            // The first balance request is issued right away, and later ones follow at five-second
            // pauses.
            _ = GetSpotBalanceEveryTime(TimeSpan.FromSeconds(5));
        }

        /// <summary>
        /// Fetches balances only while the connected market is Spot; on Futures each pass just
        /// sleeps. The counter caps the loop at int.MaxValue passes, which at 5 s per pass comes to
        /// roughly 340 years, so the loop does not finish on its own in practice.
        /// </summary>
        private async Task GetSpotBalanceEveryTime(TimeSpan time)
        {
            int i = 0;

            while (i < int.MaxValue)
            {
                // The market is read again on every pass instead of once before the loop.
                if (GetTypeMarket() is BingXTypeMarket.Spot)
                {
                    // Each pass runs the full spot balance fetch, including any error posting, and
                    // pushes fresh money limits into the terminal.
                    await GetBalancesAsync();
                }
                
                // The wait starts only after the request has finished, so passes never overlap and
                // a slow response lengthens the gap between request starts.
                await Task.Delay(time);
                ++i;
            }
        }

        /// <summary>
        /// Инициализировать словарь ошибок API биржи.
        /// </summary>
        private void InitErrorsDictionary()
        {
            // The pairs are turned into a dictionary with ToDictionary, which throws on a repeated
            // key, so each code may appear only once in this list. Every lookup calls ContainsKey
            // before the indexer, so an unlisted code never throws and falls back to the server
            // message instead.
            _errorsRestApiTranslate = new List<KeyValuePair<int, string>>
            {
                new KeyValuePair<int, string>(-1022, LanguageModel.GetString(LanguageBinanceKeys.ErrorSignatureRequestKey)),
                new KeyValuePair<int, string>(-1000, LanguageModel.GetString(LanguageBinanceKeys.ErrorUnknownKey)),
                new KeyValuePair<int, string>(-1001, LanguageModel.GetString(LanguageBinanceKeys.ErrorInternalErrorKey)),
                new KeyValuePair<int, string>(-1003, LanguageModel.GetString(LanguageBinanceKeys.ErrorManyRequestsQueueKey)),
                new KeyValuePair<int, string>(-1006, LanguageModel.GetString(LanguageBinanceKeys.ErrorUnexpectedResponseKey)),
                new KeyValuePair<int, string>(-1015, LanguageModel.GetString(LanguageBinanceKeys.ErrorManyOrdersQueueKey)),
                new KeyValuePair<int, string>(-1021, LanguageModel.GetString(LanguageBinanceKeys.ErrorTimestampRequestOutsideKey)),
                new KeyValuePair<int, string>(-1110, LanguageModel.GetString(LanguageBinanceKeys.ErrorInvalidSymbolKey)),
                new KeyValuePair<int, string>(-1125, LanguageModel.GetString(LanguageBinanceKeys.ErrorListenKey)),
                new KeyValuePair<int, string>(-2014, LanguageModel.GetString(LanguageBinanceKeys.ErrorApiFormatKey)),
                new KeyValuePair<int, string>(-2015, LanguageModel.GetString(LanguageBinanceKeys.ErrorApiPermissionsKey)),
                new KeyValuePair<int, string>(-2018, LanguageModel.GetString(LanguageBinanceKeys.ErrorBalanceInsufficientKey)),
                new KeyValuePair<int, string>(-4057, LanguageModel.GetString(LanguageBinanceKeys.ErrorInvalidApiPublicKey)),
                new KeyValuePair<int, string>(-4115, LanguageModel.GetString(LanguageBaseKeys.ErrorDuplicateOrderSentKey)),
                new KeyValuePair<int, string>(-2027, LanguageModel.GetString(LanguageBinanceKeys.MaxPositionKey)),
            }.ToDictionary(p => p.Key, p => p.Value);
        }

        /// <summary>
        /// Получить текущий ключ.
        /// </summary>
        /// <returns>Возвращает ключ.</returns>
        public string GetKey()
        {
            // A null private service means a public-only connector. An empty string is returned
            // instead of dereferencing null, and GetSecretKey below follows the same rule.
            if (_restPrivateService == null)
            {
                return string.Empty;
            }

            return _restPrivateService.BingXSetting.Key;
        }

        /// <summary>
        /// Получить секретный ключ.
        /// </summary>
        /// <returns>Возвращает секретный ключ.</returns>
        public string GetSecretKey()
        {
            if (_restPrivateService == null)
            {
                return string.Empty;
            }

            return _restPrivateService.BingXSetting.SecretKey;
        }

        /// <summary>
        /// Коннектор создан с ключами или без ключей.
        /// </summary>
        /// <returns>Возвращает тип коннектора. Публичный/Приватный.</returns>
        public bool IsPrivate()
        {
            return _restPrivateService != null;
        }

        /// <summary>
        /// Получить рынок в котором подключен коннектор (Только для приватных подключений).
        /// </summary>
        /// <returns>Возвращает тип рынка.</returns>
        public BingXTypeMarket GetTypeMarket()
        {
            // The market comes from the private service's settings. Every account method branches
            // on this value, and Unknow turns each of them into a no-op.
            if (_restPrivateService != null)
            {
                return _restPrivateService.BingXSetting.CommexTypeMarket;
            }

            // Also returned by a public-only connector, which has no configured market.
            return BingXTypeMarket.Unknow;
        }

        /// <summary>
        /// Скачивание списка инструментов.
        /// </summary>
        /// <returns>Возвращает список инструментов.</returns>
        public async Task<IEnumerable<Securities>> GetTickersAsync()
        {
            // Spot tickers are requested first and futures tickers afterwards, one after the
            // other. The returned list keeps that order: all spot instruments, then all futures.
            var spotTickers = await _restPublicService.GetSpotTickersAsync();
            var spotSecuritites = spotTickers.Select(x =>
            {

                // For spot, the base asset is the text before the first hyphen of the exchange
                // symbol, so BTC-USDT gives BTC, while BaseActive takes the quote asset. MinStep
                // and PointCost both take the price step. Every instrument is marked as tradeable
                // and open, using fixed localized status texts rather than a status sent by the
                // exchange.
                return new Securities
                {
                    Symbol = BingXHelpers.CommonFormatSymbol(x.Symbol),
                    ClassCode = _spot,
                    BaseActive = x.QuoteAsset,
                    QuotesBasis = x.Symbol.Split("-").First(),
                    ShortName = x.Symbol,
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
                };
            }).ToList();
            var futureTickers = await _restPublicService.GetFutureTickersAsync();
            var futureSecuritites = futureTickers.Select(x =>
            {
                // Futures take the base asset directly from the response instead of splitting the
                // symbol. A spot item and a futures item can share the same formatted Symbol, and
                // only ClassCode tells them apart.
                return new Securities
                {
                    Symbol = BingXHelpers.CommonFormatSymbol(x.Symbol),
                    ClassCode = _futures,
                    BaseActive = x.QuoteAsset,
                    ShortName = x.Symbol,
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
                };
            }).ToList();

            var res = await _restPublicService.GetFutureFundingAsync();

            _ = res.Data.Select(x =>
            {
                return new Securities
                {
                    Symbol = BingXHelpers.CommonFormatSymbol(x.Symbol),
                    ClassCode = _futures,
                };
            });

            List<Securities> securitites = new();

            // Spot entries are added before futures, and no entries are merged or removed across
            // the two lists.
            securitites.AddRange(spotSecuritites);
            securitites.AddRange(futureSecuritites);

            return securitites;
        }

        /// <summary>
        /// Скачивание свечей инструмента.
        /// </summary>
        /// <param name="avalibleInstrument"> Выбранный инструмент.</param>
        /// <param name="timeFrame">Выбранный таймфрейм.</param>
        /// <param name="dateStart">Начало периода свечей.</param>
        /// <param name="dateEnd">Конец периода свечей.</param>
        /// <param name="limit">Максимальное кол-во свечей для заказа (Доступно от 1 до 1000).</param>
        /// <param name="token">Токен отмены задачи.</param>
        /// <returns>Возвращает свечи инструмента.</returns>
        public async Task<Candles> DownloadKlinesAsync(
            AvalibleInstrumentsModel avalibleInstrument,
            EnumTimeFrameDownLoad timeFrame,
            DateTime dateStart,
            DateTime dateEnd,
            int limit = 1000,
            CancellationToken token = new CancellationToken())
        {
            // Routing depends on an exact ClassCode match against the labels that GetTickersAsync
            // assigns. Any other class code returns an empty Candles without sending a request.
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
        /// Pages through [dateStart, dateEnd] in windows, one request per window, until the window
        /// reaches dateEnd, the load is cancelled, or a request fails.
        /// </summary>
        private async Task<Candles> DownloadFutureCandlesAsync(
      AvalibleInstrumentsModel avalibleInstrument,
      EnumTimeFrameDownLoad timeFrame,
      DateTime dateStart,
      DateTime dateEnd,
      int limit = 1000,
      CancellationToken token = new CancellationToken())
        {
            // The timeframe is converted to the exchange interval once. Each window is then sized
            // from that interval and limit through BingXHelpers.AddTime.
            var currentInterval = BingXHelpers.ConvertToBingXInterval(timeFrame);
            var stTime = dateStart;
            var edTime = stTime;
            List<BingXKline> klines = new();

            // The requested bounds are kept apart from the moving stTime, so progress is always
            // measured against the full requested range.
            DateTime realStartTime = dateStart;
            DateTime realEndTime = dateEnd;
            Candles candles = new()
            {
            };

            // The first window runs from dateStart to AddTime(dateStart, interval, limit). The
            // windows that follow are contiguous, each one starting where the previous one ended.
            edTime = BingXHelpers.AddTime(edTime, currentInterval, limit);

            int i = 0;

            while (i < int.MaxValue)
            {
                // Cancellation is checked once per window, so a cancel set during a request takes
                // effect only after that request returns. The candles gathered so far are still
                // filtered and returned. The token passed to each request is a separate way to
                // stop.
                if (avalibleInstrument.IsCancelLoad)
                {
                    break;
                }

                // The last window is clamped so no request asks beyond dateEnd. This clamp also
                // makes the dateEnd == stTime exit below reachable.
                if (edTime > dateEnd)
                {
                    edTime = dateEnd;
                }

                // Worked trace: if each AddTime call advances by a span W and dateEnd = dateStart
                // + 2.5W, the requests cover [s, s+W], [s+W, s+2W] and [s+2W, s+2.5W] after
                // clamping. After the third request stTime equals dateEnd and the loop exits.
                // Adjacent windows share their boundary time.
                var responce = await _restPublicService.GetFutureCandlesAsync(avalibleInstrument.ShortName, currentInterval, stTime, edTime, limit, token);

                // On success with candles, the loop moves to the next window and keeps the data.
                // If a window's start already equals its end, as happens when dateStart equals
                // dateEnd, the loop ends instead.
                if (responce.IsSuccess && responce.Data.Any())
                {
                    if (stTime == edTime)
                    {
                        break;
                    }

                    stTime = edTime;
                    edTime = BingXHelpers.AddTime(edTime, currentInterval, limit);
                    if (responce.Data != null)
                    {
                        klines.AddRange(responce.Data);
                    }

                    // Progress is reported from the new window start, so it advances in
                    // window-sized steps measured against the original range.
                    avalibleInstrument.SetProgress(stTime, realStartTime, realEndTime);
                }
                else if (responce.IsSuccess && !responce.Data.Any())
                {
                    if (stTime == edTime)
                    {
                        break;
                    }

                    stTime = edTime;
                    edTime = BingXHelpers.AddTime(edTime, currentInterval, limit);
                    avalibleInstrument.SetProgress(stTime, realStartTime, realEndTime);
                }
                else if (!responce.IsSuccess && stTime == edTime)
                {
                    break;
                }
                else if (!responce.IsSuccess)
                {
                    break;
                }

                // Reached when the window just fetched ended at dateEnd, so the start is now
                // dateEnd. Without this check the next pass would issue a zero-width request.
                if (dateEnd == stTime)
                {
                    break;
                }

                i++;
            }

            // Zero-volume candles are dropped, as is anything the exchange returned past dateEnd.
            // No sort is applied here, so the order is whatever the windows and responses
            // produced.
            klines = klines.Where(x => x.Volume > 0 && x.Time <= dateEnd).ToList();
            candles.Candle.AddRange(klines.Select(x =>
            {
                return new CandleModel
                {
                    Close = x.Close,
                    Open = x.Open,
                    Low = x.Low,
                    High = x.High,
                    Volume = x.Volume,
                    TradeDateTime = x.Time,
                };
            }).ToList());
            // Progress is set to 100 once the loop ends, whichever way it ended.
            avalibleInstrument.ProgressUpdate = 100;

            return candles;
        }

        /// <summary>
        /// Spot counterpart of DownloadFutureCandlesAsync. It uses the same windowing, cancel and
        /// stop rules, but calls the spot candle endpoint and sorts the result by time.
        /// </summary>
        private async Task<Candles> DownloadSpotCandlesAsync(
            AvalibleInstrumentsModel avalibleInstrument,
            EnumTimeFrameDownLoad timeFrame,
            DateTime dateStart,
            DateTime dateEnd,
            int limit = 1000,
            CancellationToken token = new CancellationToken())
        {
           var currentInterval = BingXHelpers.ConvertToBingXInterval(timeFrame);
            var stTime = dateStart;
            var edTime = stTime;
            List<BingXKline> klines = new();

            DateTime realStartTime = dateStart;
            DateTime realEndTime = dateEnd;
            Candles candles = new()
            {
            };

            edTime = BingXHelpers.AddTime(edTime, currentInterval, limit);

            int i = 0;

            while (i < int.MaxValue)
            {
                if (avalibleInstrument.IsCancelLoad)
                {
                    break;
                }

                // Clamping here means the last pass leaves stTime exactly on dateEnd, which the
                // check after the branches relies on.
                if (edTime > dateEnd)
                {
                    edTime = dateEnd;
                }

                // The token is forwarded to the request. IsCancelLoad above is the only check made
                // between windows.
                var responce = await _restPublicService.GetSpotCandlesAsync(avalibleInstrument.ShortName, currentInterval, stTime, edTime, limit, token);

                if (responce.IsSuccess && responce.Data.Any())
                {
                    if (stTime == edTime)
                    {
                        break;
                    }

                    stTime = edTime;
                    edTime = BingXHelpers.AddTime(edTime, currentInterval, limit);
                    if (responce.Data != null)
                    {
                        klines.AddRange(responce.Data);
                    }

                    avalibleInstrument.SetProgress(stTime, realStartTime, realEndTime);
                }
                else if (responce.IsSuccess && !responce.Data.Any())
                {
                    if (stTime == edTime)
                    {
                        break;
                    }

                    stTime = edTime;
                    edTime = BingXHelpers.AddTime(edTime, currentInterval, limit);
                    avalibleInstrument.SetProgress(stTime, realStartTime, realEndTime);
                }
                else if (!responce.IsSuccess && stTime == edTime)
                {
                    break;
                }
                else if (!responce.IsSuccess)
                {
                    break;
                }

                // Normal exit: the clamped final window has been fetched and stTime now sits on
                // dateEnd.
                if (dateEnd == stTime)
                {
                    break;
                }

                i++;
            }

            // The same Volume > 0 and Time <= dateEnd filter applies as on futures. Sorting by
            // Time then puts the candles in chronological order, whatever order each response
            // used.
            klines = klines.Where(x => x.Volume > 0 && x.Time <= dateEnd).OrderBy(x => x.Time).ToList();

            candles.Candle.AddRange(klines.Select(x =>
            {
                return new CandleModel
                {
                    Close = x.Close,
                    Open = x.Open,
                    Low = x.Low,
                    High = x.High,
                    Volume = x.Volume,
                    TradeDateTime = x.Time,
                };
            }).ToList());
            // Progress reaches 100 on every exit from the loop, including cancel and failure.
            avalibleInstrument.ProgressUpdate = 100;
            return candles;
        }
        /// <summary>
        /// Получить данные пользователя.
        /// </summary>
        /// <param name="avalibleInstrumentsModels">Лист инструментов выгружаемых в терминал.</param>
        /// <param name="token">Токен отмены задачи.</param>
        /// <returns>Возвращает данные пользователя.</returns>
        public async Task GetUserDataAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, CancellationToken token = default)
        {
            // Instruments are split by ClassCode. Only the list that matches the connected market
            // is used later, so futures instruments are ignored on a spot connection and the other
            // way round.
            var spotSymbols = avalibleInstrumentsModels.Where(x => x.ClassCode == _spot).Select(x => x.ShortName).ToList();
            var futureSymbols = avalibleInstrumentsModels.Where(x => x.ClassCode == _futures).Select(x => x.ShortName).ToList();

            var tasks = new List<Task>();

            // The market is read before each block. With Unknow neither block runs, and the call
            // completes without any request.
            if (GetTypeMarket() == BingXTypeMarket.Spot)
            {
                // For each symbol, the open-orders, trades and history requests run concurrently.
                // All three must finish before the next symbol starts, so at most three requests
                // are in flight at once. For example, ten symbols make ten rounds of three
                // requests, followed by one balance call.
                foreach (var symbol in spotSymbols)
                {
                    tasks.Add(GetOpenOrdersAsync(symbol, token));
                    tasks.Add(GetUserTradesAsync(symbol, token));
                    tasks.Add(GetHistoryOrdersAsync(symbol, token));
                    await Task.WhenAll(tasks);
                    // The list is replaced so that each WhenAll covers only the current symbol's
                    // three tasks.
                    tasks = new List<Task>();
                }

                // Balances are fetched once, after all symbols, not once per symbol.
                await GetBalancesAsync(token);
            }

            if (GetTypeMarket() == BingXTypeMarket.Futures)
            {
                foreach (var symbol in futureSymbols)
                {
                    tasks.Add(GetOpenOrdersAsync(symbol, token));
                    tasks.Add(GetUserTradesAsync(symbol, token));
                    tasks.Add(GetHistoryOrdersAsync(symbol, token));
                    await Task.WhenAll(tasks);
                    tasks = new List<Task>();
                }

                // Futures also load open positions, and they do so after the balance.
                await GetBalancesAsync(token);
                await GetOpenPositionsAsync(token);
            }
        }

        private async Task GetOpenPositionsAsync(CancellationToken token = default)
        {
            // Failure is recognized only when Data is null and IsSuccess is false together. In
            // that case the error text is posted, the method returns, and the terminal receives no
            // positions.
            var positionsRequest = await _restPrivateService.GetOpenPosition(token);

            if (positionsRequest.Data == null && !positionsRequest.IsSuccess)
            {
                // A missing Code becomes 0 through GetValueOrDefault. Since 0 is not in the map,
                // the server's Message is shown instead.
                if (_errorsRestApiTranslate.ContainsKey(positionsRequest.Code.GetValueOrDefault()))
                {
                    _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceivePositionsKey)}: {_errorsRestApiTranslate[positionsRequest.Code.GetValueOrDefault()]}");
                }
                else
                {
                    _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceivePositionsKey)}: {positionsRequest.Message}");
                }

                return;
            }
            
            // Only positions with a non-zero quantity reach the terminal. Balance and EnterBalance
            // both take that quantity, and Symbol and NameSymbol both take the same formatted
            // symbol.
            foreach (var item in positionsRequest.Data.Where(x => x.Quantity != 0))
            {
                _abstractTerminal.AddPosition(new PositionSymbol
                {
                    Account = GetKey(),
                    ClientCode = GetSecretKey(),
                    ClassCode = _futures,
                    Symbol = BingXHelpers.CommonFormatSymbol(item.Symbol),
                    NameSymbol = BingXHelpers.CommonFormatSymbol(item.Symbol),
                    Balance = item.Quantity,
                    EnterBalance = item.Quantity,
                });
            }
        }

        /// <summary>
        /// Dispatches on the connected market, which GetUserDataAsync has already matched to the
        /// symbol's class. With Unknow neither branch runs.
        /// </summary>
        private async Task GetOpenOrdersAsync(string symbol, CancellationToken token = default)
        {
            if (GetTypeMarket() == BingXTypeMarket.Spot)
            {
                var openOrdersRequest = await _restPrivateService.GetSpotOpenOrders(symbol, token);
                // On failure the error is posted with the symbol named in the text, and the order
                // queue is left untouched.
                if (openOrdersRequest.Data == null && !openOrdersRequest.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(openOrdersRequest.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {_errorsRestApiTranslate[openOrdersRequest.Code.GetValueOrDefault()]}");
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {openOrdersRequest.Message}");
                    }

                    return;
                }

                foreach (var openOrder in openOrdersRequest.Data)
                {
                    // Every open order is enqueued as Active. The exchange order id is turned into
                    // a string, a null client order id becomes an empty string, and any side other
                    // than Buy is mapped to Sell.
                    _abstractTerminal.QueueOrders.Enqueue(new Orders
                    {
                        Status = EnumOrderStatus.Active,
                        Account = GetKey(),
                        ClientCode = GetSecretKey(),
                        QuantityRemaining = openOrder.QuantityRemaining,
                        Price = openOrder.Price,
                        OrderId = openOrder.OrderId.ToString(),
                        UserId = openOrder.ClientOrderId ?? string.Empty,
                        Time = openOrder.CreatedTime,
                        Symbol = BingXHelpers.CommonFormatSymbol(openOrder.Symbol),
                        ClassCode = _spot,
                        Quantity = openOrder.Quantity,
                        Operation = openOrder.Side == BingXDirection.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                    });
                }
            }
            else if (GetTypeMarket() == BingXTypeMarket.Futures)
            {
                // The futures path mirrors the spot one, using the futures endpoint and _futures
                // as both ClassCode and message prefix.
                var openOrdersRequest = await _restPrivateService.GetFutureOpenOrders(symbol, token);
                if (openOrdersRequest.Data == null && !openOrdersRequest.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(openOrdersRequest.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {_errorsRestApiTranslate[openOrdersRequest.Code.GetValueOrDefault()]}");
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {openOrdersRequest.Message}");
                    }

                    return;
                }

                foreach (var openOrder in openOrdersRequest.Data)
                {
                    _abstractTerminal.QueueOrders.Enqueue(new Orders
                    {
                        Status = EnumOrderStatus.Active,
                        Account = GetKey(),
                        ClientCode = GetSecretKey(),
                        QuantityRemaining = openOrder.QuantityRemaining,
                        Price = openOrder.Price,
                        OrderId = openOrder.OrderId.ToString(),
                        UserId = openOrder.ClientOrderId ?? string.Empty,
                        Time = openOrder.CreatedTime,
                        Symbol = BingXHelpers.CommonFormatSymbol(openOrder.Symbol),
                        ClassCode = _futures,
                        Quantity = openOrder.Quantity,
                        Operation = openOrder.Side == BingXDirection.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                    });
                }
            }
        }

        private async Task GetUserTradesAsync(string symbol, CancellationToken token = default)
        {
            if (GetTypeMarket() == BingXTypeMarket.Spot)
            {
                // Spot trades are requested by symbol alone, with no time range.
                var tradesRequest = await _restPrivateService.GetSpotUserTrades(symbol, token);
                if (tradesRequest.Data == null && !tradesRequest.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(tradesRequest.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {_errorsRestApiTranslate[tradesRequest.Code.GetValueOrDefault()]}");
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {tradesRequest.Message}");
                    }
                    
                    return;
                }

                foreach (var item in tradesRequest.Data)
                {
                    // Deal volume is quantity times price; for example, 0.5 at 60000 gives 30000.
                    // Here any side other than Sell counts as Buy.
                    _abstractTerminal.QueueDeals.Enqueue(new Deal
                    {
                        Account = GetKey(),
                        ClientCode = GetSecretKey(),
                        ClassCode = _spot,
                        Operation = item.Side == BingXDirection.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                        Price = item.Price,
                        Symbol = BingXHelpers.CommonFormatSymbol(item.Symbol),
                        OrderId = item.OrderId.ToString(),
                        TradeId = item.TradeId.ToString(),
                        DateTrade = item.Timestamp,
                        Quantity = item.Quantity,
                        Volume = item.Quantity * item.Price,
                        IsMaker = item.IsMaker,
                    });
                }
            }
            else if (GetTypeMarket() == BingXTypeMarket.Futures)
            {
                // Futures trades are limited to the last two days, counted back from the current
                // UTC time when the call is made.
                var tradesRequest = await _restPrivateService.GetFutureUserTrades(symbol, DateTime.UtcNow.AddDays(-2), DateTime.UtcNow, token);
                if (tradesRequest.Data == null && !tradesRequest.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(tradesRequest.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {_errorsRestApiTranslate[tradesRequest.Code.GetValueOrDefault()]}");
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {tradesRequest.Message}");
                    }

                    return;
                }

                foreach (var item in tradesRequest.Data)
                {
                    _abstractTerminal.QueueDeals.Enqueue(new Deal
                    {
                        Account = GetKey(),
                        ClientCode = GetSecretKey(),
                        ClassCode = _futures,
                        Operation = item.Side == BingXDirection.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                        Price = item.Price,
                        Symbol = BingXHelpers.CommonFormatSymbol(item.Symbol),
                        OrderId = item.OrderId.ToString(),
                        TradeId = item.TradeId.ToString(),
                        DateTrade = item.Timestamp,
                        Quantity = item.Quantity,
                        Volume = item.Quantity * item.Price,
                        IsMaker = item.IsMaker,
                    });
                }
            }
        }

        private async Task GetHistoryOrdersAsync(string symbol, CancellationToken token = default)
        {
            if (GetTypeMarket() == BingXTypeMarket.Spot)
            {
                // History orders use the same failure rule as the other account reads and post
                // under the historical-orders error key.
                var result = await _restPrivateService.GetSpotHistoryOrders(symbol, token);

                if (result.Data == null && !result.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(result.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}");
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {result.Message}");
                    }
                    
                    return;
                }

                foreach (var item in result.Data)
                {
                    // Exchange statuses collapse into four terminal states: Filled becomes
                    // Performed, Cancelled or Expired becomes Cancel, Rejected or Failed becomes
                    // Rejected, and anything else becomes Active. A filled order always reports
                    // zero remaining quantity, whatever the exchange sent. Accepttime is set to
                    // the creation time.
                    _abstractTerminal.QueueOrders.Enqueue(new Orders
                    {
                        Status = item.Status == BingXOrderStatus.Filled ? EnumOrderStatus.Performed : item.Status == BingXOrderStatus.Cancelled || item.Status == BingXOrderStatus.Expired ? EnumOrderStatus.Cancel : item.Status == BingXOrderStatus.Rejected || item.Status == BingXOrderStatus.Failed ? EnumOrderStatus.Rejected : EnumOrderStatus.Active,
                        Account = GetKey(),
                        ClientCode = GetSecretKey(),
                        QuantityRemaining = item.Status == BingXOrderStatus.Filled ? 0 : item.QuantityRemaining,
                        Quantity = item.Quantity,
                        Price = item.Price,
                        UserId = item.ClientOrderId,
                        OrderId = item.OrderId,
                        Time = item.CreatedTime,
                        Symbol = BingXHelpers.CommonFormatSymbol(item.Symbol),
                        ClassCode = _spot,
                        Operation = item.Side == BingXDirection.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                        Accepttime = item.CreatedTime,
                    });
                }
            }
            else if (GetTypeMarket() == BingXTypeMarket.Futures)
            {
                // Futures history uses the same status mapping and the same zero-remaining rule,
                // with _futures as ClassCode.
                var result = await _restPrivateService.GetFutureHistoryOrders(symbol, token);

                if (result.Data == null && !result.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(result.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}");
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {result.Message}");
                    }

                    return;
                }

                foreach (var item in result.Data)
                {
                    _abstractTerminal.QueueOrders.Enqueue(new Orders
                    {
                        Status = item.Status == BingXOrderStatus.Filled ? EnumOrderStatus.Performed : item.Status == BingXOrderStatus.Cancelled || item.Status == BingXOrderStatus.Expired ? EnumOrderStatus.Cancel : item.Status == BingXOrderStatus.Rejected || item.Status == BingXOrderStatus.Failed ? EnumOrderStatus.Rejected : EnumOrderStatus.Active,
                        Account = GetKey(),
                        ClientCode = GetSecretKey(),
                        QuantityRemaining = item.Status == BingXOrderStatus.Filled ? 0 : item.QuantityRemaining,
                        Quantity = item.Quantity,
                        Price = item.Price,
                        UserId = item.ClientOrderId,
                        OrderId = item.OrderId,
                        Time = item.CreatedTime,
                        Symbol = BingXHelpers.CommonFormatSymbol(item.Symbol),
                        ClassCode = _futures,
                        Operation = item.Side == BingXDirection.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                        Accepttime = item.CreatedTime,
                    });
                }
            }
        }

        /// <summary>
        /// Called by GetUserDataAsync and by the five-second spot poll, so on a spot connection the
        /// terminal receives these money limits again and again.
        /// </summary>
        private async Task GetBalancesAsync(CancellationToken token = default)
        {
            if (GetTypeMarket() == BingXTypeMarket.Spot)
            {
                var balanceReq = await _restPrivateService.GetSpotBalance(token);

                if (balanceReq.Data == null && !balanceReq.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(balanceReq.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}: {_errorsRestApiTranslate[balanceReq.Code.GetValueOrDefault()]}");
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}: {balanceReq.Message}");
                    }
                    
                    return;
                }
                // Spot returns one entry per asset, and assets with a zero total are skipped.
                // Balance and EnterBalance both take the total, while FreeMoney takes the
                // available amount.
                foreach (var balance in balanceReq.Data)
                {
                    if (balance.Total != 0)
                    {
                        _abstractTerminal.AddMoneyLimit(new MoneyLimit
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
            }
            else if (GetTypeMarket() == BingXTypeMarket.Futures)
            {
                var balanceReq = await _restPrivateService.GetFutureBalance(token);

                if (balanceReq.Data == null && !balanceReq.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(balanceReq.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}: {_errorsRestApiTranslate[balanceReq.Code.GetValueOrDefault()]}");
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}: {balanceReq.Message}");
                    }

                    return;
                }
                // Futures returns a single balance object, which is passed on even when its total
                // is zero.
                _abstractTerminal.AddMoneyLimit(new MoneyLimit
                {
                    Account = GetKey(),
                    ClientCode = GetSecretKey(),
                    Currency = balanceReq.Data.Asset,
                    Balance = balanceReq.Data.Total,
                    EnterBalance = balanceReq.Data.Total,
                    FreeMoney = balanceReq.Data.Available,
                    Exchange = _futures,
                });
            }
        }

        /// <summary>
        /// Отправка ордера на сервер.
        /// </summary>
        /// <param name="symbol">Выбранный инструмент заказа.</param>
        /// <param name="side">Сторона сделки.</param>
        /// <param name="typeOrder">Тип ордера.</param>
        /// <param name="quantity">Объем.</param>
        /// <param name="price">Цена заказа.</param>
        /// <param name="clientOrderId">Идентификатор транзакции.</param>
        /// <param name="timeInForce">Время действия ордера.</param>
        /// <param name="token">Токен отмены задачи.</param>
        /// <returns>Void.</returns>
        public async Task PlaceOrderAsync(
            string symbol,
            BingXOrderSide side,
            BingXAlgoOrderType typeOrder,
            double? quantity = null,
            double? price = null,
            string clientOrderId = null,
            BingXTimeInForce? timeInForce = null,
            CancellationToken token = default)
        {
            // Only Market maps to a market order; every other algo order type is sent as Limit.
            // Convert.ToDecimal turns a null quantity or price into 0, so any value left out is
            // sent as 0.
            if (GetTypeMarket() == BingXTypeMarket.Spot)
            {
                var result = await _restPrivateService.PlaceSpotOrderAsync(
                    symbol,
                    side,
                    typeOrder == BingXAlgoOrderType.Market ? BingXOrderType.Market : BingXOrderType.Limit,
                    Convert.ToDecimal(quantity),
                    Convert.ToDecimal(price),
                    clientOrderId,
                    timeInForce,
                    token);

                // Only failures produce output. The text goes to the general message queue and
                // also to the order error channel, tagged with the client order id, or an empty
                // string when none was given. A successful placement posts nothing here.
                if (!result.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(result.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: {_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}");
                        _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                        {
                            Message = $"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: {_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}",
                            Id = clientOrderId ?? string.Empty,
                        });
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: {result.Message}");
                        _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                        {
                            Message = $"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: {result.Message}",
                            Id = clientOrderId ?? string.Empty,
                        });
                    }
                }
            }
            else if (GetTypeMarket() == BingXTypeMarket.Futures)
            {
                // Futures placement takes the same arguments and the same order type mapping, and
                // sends them to the futures endpoint.
                var result = await _restPrivateService.PlaceFutureOrderAsync(
                    symbol,
                    side,
                    typeOrder == BingXAlgoOrderType.Market ? BingXOrderType.Market : BingXOrderType.Limit,
                    Convert.ToDecimal(quantity),
                    Convert.ToDecimal(price),
                    clientOrderId,
                    timeInForce,
                    token);

                if (!result.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(result.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: {_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}");
                        _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                        {
                            Message = $"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: {result.Message}",
                            Id = clientOrderId ?? string.Empty,
                        });
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: {result.Message}");
                        _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                        {
                            Message = $"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: {result.Message}",
                            Id = clientOrderId ?? string.Empty,
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Отправка запроса на отмену ордера.
        /// </summary>
        /// <param name="symbol">Выбранный инструмент.</param>
        /// <param name="orderId">Id ордера который надо отменить.</param>
        /// <param name="clientOrderId">Id транзакции.</param>
        /// <param name="token">Токен отмены задачи.</param>
        /// <returns>Void.</returns>
        public async Task CancelOrderAsync(string symbol, long? orderId = null, string clientOrderId = null, CancellationToken token = default)
        {
            // The order can be identified by exchange id, by client id or by both. Both values are
            // passed through unchanged, including nulls.
            if (GetTypeMarket() == BingXTypeMarket.Spot)
            {
                var result = await _restPrivateService.CancelSpotOrderAsync(symbol, orderId, clientOrderId, token);

                // Failure reporting matches PlaceOrderAsync: a general message, plus an order
                // error message whose Id is the client order id or an empty string.
                if (!result.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(result.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: {_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}");
                        _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                        {
                            Message = $"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: {_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}",
                            Id = clientOrderId ?? string.Empty,
                        });
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: {result.Message}");
                        _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                        {
                            Message = $"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: {result.Message}",
                            Id = clientOrderId ?? string.Empty,
                        });
                    }
                }
            }
            else if (GetTypeMarket() == BingXTypeMarket.Futures)
            {
                // Futures cancellation uses the futures endpoint and the _futures prefix in its
                // messages.
                var result = await _restPrivateService.CancelFutureOrderAsync(symbol, orderId, clientOrderId, token);

                if (!result.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(result.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: {_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}");
                        _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                        {
                            Message = $"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: {_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}",
                            Id = clientOrderId ?? string.Empty,
                        });
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: {result.Message}");
                        _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                        {
                            Message = $"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: {result.Message}",
                            Id = clientOrderId ?? string.Empty,
                        });
                    }
                }
            }
        }
    }
}
