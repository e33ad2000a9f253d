/*
 * Connects a Phemex REST client to the terminal in one of two modes, chosen by which constructor
 * is used. A public instance lists spot and futures instruments and pages historical candles,
 * returning Securities and Candles objects to the caller. A private instance pulls account data
 * and places or cancels orders. It pushes results into the shared AbstractTerminal through its
 * order and deal queues and its AddPosition and AddMoneyLimit calls. Every private call branches
 * on the market type in the private service settings, and failures become localized text posted to
 * the QueueMessage, not exceptions, while ClassCode strings set on each instrument later route
 * candle downloads to the spot or futures endpoint.
 */
using Adapter;
using Connector.CryptoExchanges.Phemex.Enums;
using Connector.CryptoExchanges.Phemex.Interfaces;
using Connector.CryptoExchanges.Phemex.Models;
using Connector.Models;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Connector.CryptoExchanges.Phemex
{
    public class PhemexRest
    {
        /// <summary>
        /// Set only by the public constructor; GetTickersAsync and both candle loaders read it.
        /// </summary>
        private readonly IRestPublicService _restPublicService;

        /// <summary>
        /// Set only by the private constructor. Its null check is what IsPrivate, GetKey,
        /// GetSecretKey and GetTypeMarket test, and its PhemexSetting supplies the key and the
        /// market type.
        /// </summary>
        private readonly IRestPrivateService _restPrivateService;

        /// <summary>
        /// Maps a numeric API error code to display text. When a failed response's Code is found
        /// here, that text is posted in place of the response's own Message;
        /// Code.GetValueOrDefault() turns a missing code into 0 for the lookup.
        /// </summary>
        private Dictionary<int, string> _errorsRestApiTranslate { get; set; }

        /// <summary>
        /// Receives the account state: orders and deals are enqueued on its queues, and positions
        /// and balances are added through its methods.
        /// </summary>
        private AbstractTerminal _abstractTerminal;

        /// <summary>
        /// Error sink: PostMessage carries general text, and PostErrorOrderMessage carries order
        /// failures tagged with the client order id.
        /// </summary>
        private QueueMessage _queueMessage;

        /// <summary>
        /// Decides whether GetUserDataAsync fetches orders and trades for each symbol; set at
        /// construction and overwritten on every GetUserDataAsync call.
        /// </summary>
        private bool IsGetDealOrder = false;

        /// <summary>
        /// Class codes stamped on every instrument and record. DownloadKlinesAsync and
        /// GetUserDataAsync compare ClassCode against these exact strings, so they must stay equal
        /// to what GetTickersAsync assigned.
        /// </summary>
        private readonly string _spot = "Phemex (Spot)";
        private readonly string _futures = "Phemex (Futures)";

        /// <summary>
        /// Private mode: no public service is set, so this instance cannot list tickers or download
        /// candles. Only this constructor builds the error dictionary.
        /// </summary>
        public PhemexRest(IRestPrivateService restPrivateService, QueueMessage queueMessage, AbstractTerminal abstractTerminal, bool isGetDealOrder)
        {
            _restPrivateService = restPrivateService;
            _abstractTerminal = abstractTerminal;
            _queueMessage = queueMessage;
            IsGetDealOrder = isGetDealOrder;


            // Must run before any private call, because every error branch calls ContainsKey on
            // this dictionary.
            InitErrorsDictionary();
        }

        /// <summary>
        /// Public mode: the private service stays null, so IsPrivate is false and GetTypeMarket
        /// returns Unknow. As a result GetUserDataAsync, PlaceOrderAsync and CancelOrderAsync match
        /// no branch and do nothing.
        /// </summary>
        public PhemexRest(IRestPublicService restPublicService)
        {
            _restPublicService = restPublicService;
        }

        private void InitErrorsDictionary()
        {
            // Built from a list of code and text pairs; a code repeated in that list would make
            // ToDictionary throw.
            _errorsRestApiTranslate = new List<KeyValuePair<int, string>>().ToDictionary(p => p.Key, p => p.Value);
        }

        public bool IsGetDealOder()
        {
            return IsGetDealOrder;
        }

        /// <summary>
        /// Returns an empty string instead of throwing on a public instance. The key is used as the
        /// Account on every order, deal, position and balance this class produces.
        /// </summary>
        public string GetKey()
        {
            if (_restPrivateService == null)
                return String.Empty;

            return _restPrivateService.PhemexSetting.Key;
        }

        public string GetSecretKey()
        {
            if (_restPrivateService == null)
                return String.Empty;

            return _restPrivateService.PhemexSetting.SecretKey;
        }

        /// <summary>
        /// True only for instances built with the private constructor.
        /// </summary>
        public bool IsPrivate()
        {
            return _restPrivateService != null;
        }
        /// <summary>
        /// Unknow for public instances. Every private method compares only against Spot and
        /// Futures, so Unknow turns them into no-ops.
        /// </summary>
        public PhemexTypeMarket GetTypeMarket()
        {
            if (_restPrivateService == null)
                return PhemexTypeMarket.Unknow;

            return _restPrivateService.PhemexSetting.CommexTypeMarket;
        }

        /// <summary>
        /// Fetches spot and then futures instruments one after the other and returns a single list
        /// with all spot entries first. Spot Symbol drops the first character of the exchange
        /// symbol, and futures Symbol goes through CommonFormatSymbol. ShortName keeps the raw
        /// exchange symbol for both, and later REST calls send ShortName. PointCost takes the price
        /// step, and both status fields get fixed localized strings, not exchange data.
        /// </summary>
        public async Task<IEnumerable<Securities>> GetTickersAsync()
        {
            var res =  await _restPublicService.GetSpotTickersAsync();

            // Remove(0, 1) throws on an empty symbol, and an exception from either request escapes
            // to the caller because nothing here catches it.
            var spotSecuritites = res.Select(x => new Securities
            {
                Symbol = x.Symbol.Remove(0, 1),
                ClassCode = _spot,
                BaseActive = x.QuoteAsset,
                QuotesBasis = x.QuoteAsset,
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
            }).ToList();
           
            // Awaited only after the spot list is built, so the two requests never overlap.
            var futureSecurities = (await _restPublicService.GetFutureTickersAsync()).Select(x => new Securities
            {
                Symbol = PhemexHelpers.CommonFormatSymbol(x.Symbol),
                ClassCode = _futures,
                BaseActive = x.BaseAsset,
                ShortName = x.Symbol,
                QuotesBasis = x.BaseAsset,
                Accuracy = x.AccuracyPrice,
                LotSize = x.LotSize,
                LotSizeAccuracy = x.AccuracyLostSize,
                MinStep =  x.PriceStep,
                PointCost = x.PriceStep,
                MaxAmount = x.MaxAmount,
                MinAmount = x.MinAmount,
                IsCrypto = true,
                IsTrade = true,
                TradingStatus = LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey),
                Status = LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey),
            }).ToList();


            var tmp = new List<Securities>();
            tmp.AddRange(spotSecuritites);
            tmp.AddRange(futureSecurities);
            return tmp;
        }

        /// <summary>
        /// Routes by exact ClassCode match to the spot or futures loader; any other class code
        /// returns an empty Candles without a request. limit serves both as the page size sent to
        /// the API and as the count AddTime uses to size each time window.
        /// </summary>
        public async Task<Candles> DownloadKlinesAsync(AvalibleInstrumentsModel avalibleInstrument, EnumTimeFrameDownLoad timeFrame,
            DateTime dateStart, DateTime dateEnd, int limit = 1000, CancellationToken token = default)
        {
            if (avalibleInstrument.ClassCode == _spot)
            {
                return await DownloadSpotCandlesAsync(avalibleInstrument, timeFrame, dateStart, dateEnd, limit, token);
            }
            else if(avalibleInstrument.ClassCode == _futures)
            {
                // Futures instruments carry _futures as ClassCode from GetTickersAsync, which is
                // what selects this branch.
                return await DownloadFutureCandlesAsync(avalibleInstrument, timeFrame, dateStart, dateEnd, limit, token);
            }

            return new Candles();
            
        }

        /// <summary>
        /// Pages candles forward from dateStart in windows that end at AddTime(start, interval,
        /// limit), clipped to dateEnd; each new window starts at the previous window's end. Worked
        /// case: if the first window already reaches past dateEnd, edTime is clipped to dateEnd,
        /// and one request covers dateStart to dateEnd. stTime then becomes dateEnd, and the check
        /// at the bottom of the loop ends it after that single call.
        /// </summary>
        private async Task<Candles> DownloadFutureCandlesAsync(AvalibleInstrumentsModel avalibleInstrument, EnumTimeFrameDownLoad timeFrame,
            DateTime dateStart, DateTime dateEnd, int limit = 1000, CancellationToken token = default)
        {
            // The timeframe is converted once, and the same interval sizes every window.
            var currentInterval = PhemexHelpers.ConvertToPhemexInterval(timeFrame);

            var stTime = dateStart;
            var edTime = stTime;

            // Raw pages pile up here in the order they were fetched; nothing is converted inside
            // the loop.
            var klines = new List<PhemexKline>();
            var realStartTime = dateStart;
            var realEndTime = dateEnd;

            var candles = new Candles();

            // First window end. From here on, edTime is always the previous end advanced by
            // AddTime, then clipped.
            edTime = PhemexHelpers.AddTime(edTime, currentInterval, limit);

            for (var i = 0; i < int.MaxValue; i++)
            {

                // Checked once per page, so a cancel takes effect between requests. The pages
                // gathered so far are still filtered and returned, and progress is still set to
                // 100.
                if (avalibleInstrument.IsCancelLoad)
                    break;

                // Clipping keeps the last request from asking for time beyond dateEnd.
                if (edTime > dateEnd)
                {
                    edTime = dateEnd;
                }

                // ShortName is the raw exchange symbol that GetTickersAsync kept.
                var tempKlines = await _restPublicService.GetFutureCandlesAsync(avalibleInstrument.ShortName,currentInterval,stTime, edTime, limit, token);

                // A page with data advances the window and keeps its candles. A zero-length
                // window, where stTime equals edTime, ends the loop; this happens for example when
                // dateStart equals dateEnd and the first window is clipped to it.
                if (tempKlines.IsSuccess && tempKlines.Data.Any())
                {
                    if (stTime == edTime)
                        break;
                    stTime = edTime;
                    edTime = PhemexHelpers.AddTime(edTime, currentInterval, limit);
                    if (tempKlines.Data != null) klines.AddRange(tempKlines.Data);
                    // Progress is reported from the new window start, measured against the full
                    // requested range.
                    avalibleInstrument.SetProgress(stTime, realStartTime, realEndTime);
                }
                else if (tempKlines.IsSuccess && !tempKlines.Data.Any())
                {
                    if (stTime == edTime)
                        break;
                    stTime = edTime;
                    edTime = PhemexHelpers.AddTime(edTime, currentInterval, limit);
                    avalibleInstrument.SetProgress(stTime, realStartTime, realEndTime);
                }
                else if (!tempKlines.IsSuccess)
                {
                    if (stTime == edTime)
                        break;
                    break;
                }

                // The loop also stops once the window ending at dateEnd has been requested and the
                // start has moved to dateEnd. The
                // int.MaxValue bound on the counter is effectively unlimited, so these breaks and
                // IsCancelLoad are what end the loop.
                if (dateEnd == stTime)
                    break;
            }
            // Drops zero-volume bars and any bar stamped after dateEnd before converting to
            // CandleModel.
            klines = klines.Where(x => x.Volume > 0 && x.Time <= dateEnd).ToList();

            candles.Candle.AddRange(klines
                .Select(x => new CandleModel
                {
                    Close = x.Close,
                    Open = x.Open,
                    Low = x.Low,
                    High = x.High,
                    Volume = x.Volume,
                    TradeDateTime = x.Time,
                }).ToList());

            // Set to 100 however the loop ended, including cancel and failure.
            avalibleInstrument.ProgressUpdate = 100;

            return candles;
        }

        /// <summary>
        /// Runs the same paging, clipping, stop rules and filtering as the futures loader, but
        /// against the spot candle endpoint.
        /// </summary>
        private async Task<Candles> DownloadSpotCandlesAsync(AvalibleInstrumentsModel avalibleInstrument, EnumTimeFrameDownLoad timeFrame,
            DateTime dateStart, DateTime dateEnd, int limit = 1000, CancellationToken token = default)
        {
            var currentInterval = PhemexHelpers.ConvertToPhemexInterval(timeFrame);

            var stTime = dateStart;
            var edTime = stTime;

            var klines = new List<PhemexKline>();
            var realStartTime = dateStart;
            var realEndTime = dateEnd;

            var candles = new Candles();

            edTime = PhemexHelpers.AddTime(edTime, currentInterval, limit);

            for (var i = 0; i < int.MaxValue; i++)
            {

                if (avalibleInstrument.IsCancelLoad)
                    break;

                if (edTime > dateEnd)
                {
                    edTime = dateEnd;
                }

                // Spot instruments also send ShortName, which keeps the character that Symbol
                // drops.
                var tempKlines = await _restPublicService.GetSpotCandlesAsync(avalibleInstrument.ShortName, currentInterval, stTime, edTime, limit, token);

                if (tempKlines.IsSuccess && tempKlines.Data.Any())
                {
                    if (stTime == edTime)
                        break;
                    stTime = edTime;
                    edTime = PhemexHelpers.AddTime(edTime, currentInterval, limit);
                    if (tempKlines.Data != null) klines.AddRange(tempKlines.Data);
                    avalibleInstrument.SetProgress(stTime, realStartTime, realEndTime);
                }
                else if (tempKlines.IsSuccess && !tempKlines.Data.Any())
                {
                    if (stTime == edTime)
                        break;
                    stTime = edTime;
                    edTime = PhemexHelpers.AddTime(edTime, currentInterval, limit);
                    avalibleInstrument.SetProgress(stTime, realStartTime, realEndTime);
                }
                else if (!tempKlines.IsSuccess)
                {
                    if (stTime == edTime)
                        break;
                    break;
                }

                if (dateEnd == stTime)
                    break;
            }
            klines = klines.Where(x => x.Volume > 0 && x.Time <= dateEnd).ToList();

            candles.Candle.AddRange(klines
                .Select(x => new CandleModel
                {
                    Close = x.Close,
                    Open = x.Open,
                    Low = x.Low,
                    High = x.High,
                    Volume = x.Volume,
                    TradeDateTime = x.Time,
                }).ToList());

            // As in the futures loader, this marks completion even after a cancel or a failed
            // request.
            avalibleInstrument.ProgressUpdate = 100;

            return candles;
        }

        /// <summary>
        /// Refreshes account data for the instruments passed in, keeping only those whose ClassCode
        /// matches the market type in this instance's settings. With IsGetDealOrder true, each
        /// symbol's open orders, trades and history orders are fetched concurrently, and the next
        /// symbol starts only after all three finish, so at most three requests are in flight.
        /// Balances follow the per-symbol work, and futures then load positions. An empty
        /// instrument list still fetches balances.
        /// </summary>
        public async Task GetUserDataAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, bool isGetDealOrder, CancellationToken token = default)
        {
            // Overwrites the constructor value, so IsGetDealOder reports the flag from the most
            // recent call.
            IsGetDealOrder = isGetDealOrder;

            // Instruments are split by ClassCode, and only ShortName is kept because the private
            // endpoints take the raw exchange symbol.
            var spotSymbols = avalibleInstrumentsModels.Where(x=> x.ClassCode == _spot).Select(x => x.ShortName).ToList();
            var futureSymbols = avalibleInstrumentsModels.Where(x => x.ClassCode == _futures).Select(x => x.ShortName).ToList();

            var tasks = new List<Task>();

            if (GetTypeMarket() == PhemexTypeMarket.Spot)
            {
                foreach (var symbol in spotSymbols)
                {
                    if (IsGetDealOrder)
                    {
                        tasks.Add(GetOpenOrdersAsync(symbol, token));
                        tasks.Add(GetUserTradesAsync(symbol, token));
                        tasks.Add(GetHistoryOrdersAsync(symbol, token));
                        // Waiting per symbol caps concurrency, and the list is replaced so the
                        // next WhenAll covers only the next symbol's three tasks. An exception in
                        // any of them surfaces here and skips the remaining symbols and the
                        // balance request.
                        await Task.WhenAll(tasks);
                        tasks = new List<Task>();
                    }
                }
               

                await GetBalancesAsync(token);
            }

            // Checked as a separate if, not an else; the market type comes from one setting, so at
            // most one of the two branches runs.
            if (GetTypeMarket() == PhemexTypeMarket.Futures)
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
                // Positions load after balances, and only for futures.
                await GetOpenPositionsAsync(token);
            }
        }

        /// <summary>
        /// Adds one PositionSymbol for each futures position with a nonzero quantity; zero-quantity
        /// entries are skipped. Balance and EnterBalance both take the signed quantity as returned.
        /// </summary>
        private async Task GetOpenPositionsAsync(CancellationToken token = default)
        {
            var response = await _restPrivateService.GetFuturePositions(token);
            // Reports and returns only when the call failed and carried no data. A failed response
            // that still has data is processed like a success.
            if (response.Data == null && !response.IsSuccess)
            {
                // When the code is known, the translated text replaces the server message;
                // otherwise Message is posted as received.
                if (_errorsRestApiTranslate.ContainsKey(response.Code.GetValueOrDefault()))
                    _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceivePositionsKey)}: {_errorsRestApiTranslate[response.Code.GetValueOrDefault()]}");
                else
                    _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceivePositionsKey)}: {response.Message}");
                return;
            }

            // Symbols go through CommonFormatSymbol so they match the Symbol given to futures
            // instruments by GetTickersAsync.
            foreach (var position in response.Data.Where(x => x.Quantity != 0))
            {
                _abstractTerminal.AddPosition(new PositionSymbol
                {
                    Account = GetKey(),
                    ClientCode = GetSecretKey(),
                    ClassCode = _futures,
                    Symbol = PhemexHelpers.CommonFormatSymbol(position.Symbol),
                    NameSymbol = PhemexHelpers.CommonFormatSymbol(position.Symbol),
                    Balance = position.Quantity,
                    EnterBalance = position.Quantity
                });
            }
        }



        /// <summary>
        /// Enqueues every open order for one symbol on QueueOrders as Active, using the endpoint of
        /// the configured market. A null ClientOrderId becomes an empty string, and any side other
        /// than Buy maps to Sell.
        /// </summary>
        private async Task GetOpenOrdersAsync(string symbol, CancellationToken token = default)
        {
            if (GetTypeMarket() == PhemexTypeMarket.Spot)
            {
                var response = await _restPrivateService.GetSpotOpenOrders(symbol, token);
                if (response.Data == null && !response.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(response.Code.GetValueOrDefault()))
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {_errorsRestApiTranslate[response.Code.GetValueOrDefault()]}");
                    else
                        _queueMessage.PostMessage($"{_spot} { LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey) } [{ LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey) }: {symbol}], {response.Message}");
                    return;
                }

                foreach (var responseData in response.Data)
                {
                    _abstractTerminal.QueueOrders.Enqueue(new Orders
                    {
                        Status = EnumOrderStatus.Active,
                        Account = GetKey(),
                        ClientCode = GetSecretKey(),
                        QuantityRemaining = responseData.QuantityRemaining,
                        Price = responseData.Price,
                        OrderId = responseData.OrderId.ToString(),
                        UserId = responseData.ClientOrderId ?? String.Empty,
                        Time = responseData.CreatedTime,
                        Symbol = PhemexHelpers.CommonFormatSymbol(responseData.Symbol),
                        ClassCode = _spot,
                        Quantity = responseData.Quantity,
                        Operation = responseData.Side == Phemes.Net.Enums.PhemexSide.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                    });
                }
            }

            // Separate if for futures. Settings hold one market type, so only one branch issues a
            // request per call.
            if (GetTypeMarket() == PhemexTypeMarket.Futures)
            {
                var response = await _restPrivateService.GetFutureOpenOrders(symbol, token);
                if (response.Data == null && !response.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(response.Code.GetValueOrDefault()))
                        _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {_errorsRestApiTranslate[response.Code.GetValueOrDefault()]}");
                    else
                        _queueMessage.PostMessage($"{_futures} { LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey) } [{ LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey) }: {symbol}], {response.Message}");
                    return;
                }

                foreach (var responseData in response.Data)
                {
                    _abstractTerminal.QueueOrders.Enqueue(new Orders
                    {
                        Status = EnumOrderStatus.Active,
                        Account = GetKey(),
                        ClientCode = GetSecretKey(),
                        QuantityRemaining = responseData.QuantityRemaining,
                        Price = responseData.Price,
                        OrderId = responseData.OrderId.ToString(),
                        UserId = responseData.ClientOrderId ?? String.Empty,
                        Time = responseData.CreatedTime,
                        Symbol = PhemexHelpers.CommonFormatSymbol(responseData.Symbol),
                        ClassCode = _futures,
                        Quantity = responseData.Quantity,
                        Operation = responseData.Side == Phemes.Net.Enums.PhemexSide.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                    });
                }
            }
        }

        /// <summary>
        /// Enqueues the symbol's trades on QueueDeals, using the endpoint of the configured market.
        /// Volume is quantity times price; for example 0.5 at 40000 gives 20000. Any side other
        /// than Sell maps to Buy, the reverse default of GetOpenOrdersAsync. Spot OrderId is
        /// assigned as returned, while the futures branch converts it with ToString.
        /// </summary>
        private async Task GetUserTradesAsync(string symbol, CancellationToken token = default)
        {
            if (GetTypeMarket() == PhemexTypeMarket.Spot)
            {
                var response = await _restPrivateService.GetSpotUserTrades(symbol, token);
                if (response.Data == null && !response.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(response.Code.GetValueOrDefault()))
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {_errorsRestApiTranslate[response.Code.GetValueOrDefault()]}");
                    else
                        _queueMessage.PostMessage($"{_spot} { LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey) } [{ LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey) }: {symbol}], {response.Message}");
                    return;
                }

                foreach (var responseData in response.Data)
                {
                    _abstractTerminal.QueueDeals.Enqueue(new Deal
                    {
                        Account = GetKey(),
                        ClientCode = GetSecretKey(),
                        ClassCode = _spot,
                        Operation = responseData.Side == PhemexDirection.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                        Price = responseData.Price,
                        Symbol = PhemexHelpers.CommonFormatSymbol(responseData.Symbol),
                        OrderId = responseData.OrderId,
                        TradeId = responseData.TradeId,
                        DateTrade = responseData.Timestamp,
                        Quantity = responseData.Quantity,
                        Volume = responseData.Quantity * responseData.Price,
                        IsMaker = responseData.IsMaker,
                    });
                }
            }

            if (GetTypeMarket() == PhemexTypeMarket.Futures)
            {
                var response = await _restPrivateService.GetFutureUserTrades(symbol, token);
                if (response.Data == null && !response.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(response.Code.GetValueOrDefault()))
                        _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {_errorsRestApiTranslate[response.Code.GetValueOrDefault()]}");
                    else
                        _queueMessage.PostMessage($"{_futures} { LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey) } [{ LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey) }: {symbol}], {response.Message}");
                    return;
                }

                foreach (var responseData in response.Data)
                {
                    _abstractTerminal.QueueDeals.Enqueue(new Deal
                    {
                        Account = GetKey(),
                        ClientCode = GetSecretKey(),
                        ClassCode = _futures,
                        Operation = responseData.Side == PhemexDirection.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                        Price = responseData.Price,
                        Symbol = PhemexHelpers.CommonFormatSymbol(responseData.Symbol),
                        OrderId = responseData.OrderId.ToString(),
                        TradeId = responseData.TradeId,
                        DateTrade = responseData.Timestamp,
                        Quantity = responseData.Quantity,
                        Volume = responseData.Quantity * responseData.Price,
                        IsMaker = responseData.IsMaker,
                    });
                }
            }
        }

        /// <summary>
        /// Enqueues historical orders with a mapped status. Filled becomes Performed with
        /// QuantityRemaining forced to 0, Canceled or Rejected become Cancel, and every other
        /// status stays Active with the remaining quantity from the exchange. For example, a partly
        /// filled order that was then canceled maps to Cancel and keeps its unfilled remainder.
        /// Accepttime repeats the creation time.
        /// </summary>
        private async Task GetHistoryOrdersAsync(string symbol, CancellationToken token = default)
        {
            if (GetTypeMarket() == PhemexTypeMarket.Spot)
            {
                var response = await _restPrivateService.GetSpotHistoryOrders(symbol, token);
                if (response.Data == null && !response.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(response.Code.GetValueOrDefault()))
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {_errorsRestApiTranslate[response.Code.GetValueOrDefault()]}");
                    else
                        _queueMessage.PostMessage($"{_spot} { LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey) } [{ LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey) }: {symbol}], {response.Message}");
                    return;
                }

                // History and open orders share QueueOrders, so the same order can arrive from
                // both calls with different statuses.
                foreach (var responseData in response.Data)
                {
                    _abstractTerminal.QueueOrders.Enqueue(new Orders
                    {
                        Status = responseData.Status == Phemes.Net.Enums.PhemexOrderStatus.Filled ? EnumOrderStatus.Performed :
                            (responseData.Status == Phemes.Net.Enums.PhemexOrderStatus.Canceled ||
                             responseData.Status == Phemes.Net.Enums.PhemexOrderStatus.Rejected) ?
                                    EnumOrderStatus.Cancel : EnumOrderStatus.Active,
                        Account = GetKey(),
                        ClientCode = GetSecretKey(),
                        QuantityRemaining = responseData.Status == Phemes.Net.Enums.PhemexOrderStatus.Filled ? 0 : responseData.QuantityRemaining,
                        Quantity = responseData.Quantity,
                        Price = responseData.Price,
                        UserId = responseData.ClientOrderId,
                        OrderId = responseData.OrderId,
                        Time = responseData.CreatedTime,
                        Symbol = PhemexHelpers.CommonFormatSymbol(responseData.Symbol),
                        ClassCode = _spot,
                        Operation = responseData.Side == Phemes.Net.Enums.PhemexSide.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                        Accepttime = responseData.CreatedTime,
                    });
                }
            }

            if (GetTypeMarket() == PhemexTypeMarket.Futures)
            {
                var response = await _restPrivateService.GetFutureHistoryOrders(symbol, token);
                if (response.Data == null && !response.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(response.Code.GetValueOrDefault()))
                        _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {_errorsRestApiTranslate[response.Code.GetValueOrDefault()]}");
                    else
                        _queueMessage.PostMessage($"{_futures} { LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey) } [{ LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey) }: {symbol}], {response.Message}");
                    return;
                }

                foreach (var responseData in response.Data)
                {
                    _abstractTerminal.QueueOrders.Enqueue(new Orders
                    {
                        Status = responseData.Status == Phemes.Net.Enums.PhemexOrderStatus.Filled ? EnumOrderStatus.Performed :
                            (responseData.Status == Phemes.Net.Enums.PhemexOrderStatus.Canceled ||
                             responseData.Status == Phemes.Net.Enums.PhemexOrderStatus.Rejected) ?
                                    EnumOrderStatus.Cancel : EnumOrderStatus.Active,
                        Account = GetKey(),
                        ClientCode = GetSecretKey(),
                        QuantityRemaining = responseData.Status == Phemes.Net.Enums.PhemexOrderStatus.Filled ? 0 : responseData.QuantityRemaining,
                        Quantity = responseData.Quantity,
                        Price = responseData.Price,
                        UserId = responseData.ClientOrderId,
                        OrderId = responseData.OrderId,
                        Time = responseData.CreatedTime,
                        Symbol = PhemexHelpers.CommonFormatSymbol(responseData.Symbol),
                        ClassCode = _futures,
                        Operation = responseData.Side == Phemes.Net.Enums.PhemexSide.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                        Accepttime = responseData.CreatedTime,
                    });
                }
            }
        }

        /// <summary>
        /// Adds one MoneyLimit per asset, using Total as both Balance and EnterBalance and
        /// Available as FreeMoney.
        /// </summary>
        private async Task GetBalancesAsync(CancellationToken token = default)
        {
            if (GetTypeMarket() == PhemexTypeMarket.Spot)
            {
                var response = await _restPrivateService.GetSpotBalance(token);

                if (response.Data == null && !response.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(response.Code.GetValueOrDefault()))
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}: {_errorsRestApiTranslate[response.Code.GetValueOrDefault()]}");
                    else
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}: {response.Message}");
                    return;
                }

                foreach (var responseData in response.Data)
                {
                    // Assets with a zero total are skipped, so empty wallets add no rows.
                    if (responseData.Total != 0)
                    {
                        _abstractTerminal.AddMoneyLimit(new MoneyLimit
                        {
                            Account = GetKey(),
                            ClientCode = GetSecretKey(),
                            Currency = responseData.Asset,
                            Balance = responseData.Total,
                            EnterBalance = responseData.Total,
                            FreeMoney = responseData.Available,
                            Exchange = _spot
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Sends one order to the endpoint of the configured market. Success produces no output
        /// here, and only failures are reported. Any type other than Limit is sent as Market. A
        /// null quantity or price goes through Convert.ToDecimal(object) and becomes 0, so a market
        /// order without a price sends price 0.
        /// </summary>
        public async Task PlaceOrderAsync(string symbol, Phemes.Net.Enums.PhemexSide side, PhemexAlgoOrderType typeOrder,
                                          double? quantity = null, double? price = null, string clientOrderId = null,
                                          Phemes.Net.Enums.PhemexTimeInForce? timeInForce = null, CancellationToken token = default)
        {
            if (GetTypeMarket() == PhemexTypeMarket.Spot)
            {
                var result = await _restPrivateService.PlaceSpotOrderAsync(symbol, side, 
                    typeOrder == PhemexAlgoOrderType.Limit ? Phemes.Net.Enums.PhemexOrderType.Limit :
                        Phemes.Net.Enums.PhemexOrderType.Market,
                    quantity: Convert.ToDecimal(quantity),
                    price: Convert.ToDecimal(price),
                    clientOrderId: clientOrderId, timeInForce: timeInForce, token: token);

               
                // Each failure is posted twice: as text for the general message log, and as a
                // TransactionOrderResultModel whose Id is the client order id, or empty when none
                // was given, which ties the failure to the request.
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

            // Same conversions and reporting as the spot branch, sent to the futures endpoint.
            if (GetTypeMarket() == PhemexTypeMarket.Futures)
            {
                var result = await _restPrivateService.PlaceFutureOrderAsync(symbol, side,
                    typeOrder == PhemexAlgoOrderType.Limit ? Phemes.Net.Enums.PhemexOrderType.Limit :
                     Phemes.Net.Enums.PhemexOrderType.Market,
                   quantity: Convert.ToDecimal(quantity), clientOrderId: clientOrderId, 
                   price: Convert.ToDecimal(price), timeInForce: timeInForce, token: token);

                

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
        /// Cancels by the exchange orderId. clientOrderId is never sent to the exchange and only
        /// labels the failure message. The futures branch always passes OneWay as the position
        /// side.
        /// </summary>
        public async Task CancelOrderAsync(string symbol, string orderId, string clientOrderId = null,
             CancellationToken token = default)
           
        {
            if (GetTypeMarket() == PhemexTypeMarket.Spot)
            {
                var result = await _restPrivateService.CancelSpotOrderAsync(symbol, orderId, token);

                // As in PlaceOrderAsync, a failure is posted both as plain text and as a tagged
                // order error, and success is silent.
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

            if (GetTypeMarket() == PhemexTypeMarket.Futures)
            {
                var result = await _restPrivateService.CancelFutureOrderAsync(symbol, Phemes.Net.Enums.PhemexPositionSide.OneWay, orderId, token);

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
