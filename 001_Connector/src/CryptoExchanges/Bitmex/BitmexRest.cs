/*
 * Connects the Bitmex spot and futures markets to the terminal through REST services that are
 * passed in. An instance built with only the public service loads the instrument list and
 * downloads candles. An instance built with the private service reads orders, trades and balances,
 * places and cancels orders, and reports failures as text through the message queue. Which market
 * the private calls use comes from the private service's settings, so every account method
 * branches on GetTypeMarket. Results are not returned; they are pushed into the terminal's order
 * and deal queues and its money limits, and errors are posted as messages.
 */
using Adapter;
using Bitmex.Net.Enums;
using Connector.CryptoExchanges.Bitmex.Enums;
using Connector.CryptoExchanges.Bitmex.Interfaces;
using Connector.CryptoExchanges.Bitmex.Models;
using Connector.Logger;
using Connector.Logger.Models;
using Connector.Models;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Connector.CryptoExchanges.Bitmex
{
    /// <summary>
    /// The class has two modes, set by which constructor is used. Market data methods use only
    /// _restPublicService. Account and trading methods use _restPrivateService, _queueMessage and
    /// _abstractTerminal, which only the second constructor sets.
    /// </summary>
    public class BitmexRest
    {
        /// <summary>
        /// API открытого ключа.
        /// </summary>
        private readonly IRestPublicService _restPublicService;

        /// <summary>
        /// API закрытого ключа.
        /// </summary>
        private readonly IRestPrivateService _restPrivateService;

        /// <summary>
        /// Терминал
        /// </summary>
        private AbstractTerminal _abstractTerminal;

        /// <summary>
        /// Хост информационных сообщений между классами
        /// </summary>
        private QueueMessage _queueMessage;

        /// <summary>
        /// Decides whether GetUserDataAsync requests orders and trades for each symbol. The
        /// constructor sets it, and each GetUserDataAsync call replaces it with its own argument.
        /// </summary>
        private bool IsGetDealOrder;

        /// <summary>
        /// Maps a REST error code to a text that is shown instead of the service's own message. It
        /// is built from an empty list, so it has no entries until something adds them.
        /// </summary>
        private Dictionary<int, string> _errorsRestApiTranslate { get; set; }

        /// <summary>
        /// These class codes tag the securities built from tickers and are compared with an
        /// instrument's ClassCode to pick the spot or futures path. The delisting checks build the
        /// same strings inline, so the two forms must stay equal.
        /// </summary>
        private readonly string _spot = $"Bitmex ({BitmexTypeMarket.Spot})";
        private readonly string _futures = $"Bitmex ({BitmexTypeMarket.Futures})";

        /// <summary>
        /// Public-only mode. The private service, message queue and terminal stay null, so
        /// IsPrivate returns false, GetKey returns an empty string and GetTypeMarket returns
        /// Unknow.
        /// </summary>
        public BitmexRest(IRestPublicService restPublicService)
        {
            _restPublicService = restPublicService;
        }

        /// <summary>
        /// Private mode. The public service stays null here, so ticker and candle methods cannot
        /// run on this instance.
        /// </summary>
        public BitmexRest(IRestPrivateService restPrivateService, QueueMessage queueMessage, AbstractTerminal abstractTerminal, bool isGetDealOrder)
        {
            _restPrivateService = restPrivateService;
            _abstractTerminal = abstractTerminal;
            _queueMessage = queueMessage;
            IsGetDealOrder = isGetDealOrder;

            // Only this constructor fills the error map, and the account methods that read the map
            // run only in private mode.
            InitErrorsDictionary();
        }

        private void InitErrorsDictionary()
        {
            _errorsRestApiTranslate = new List<KeyValuePair<int, string>>().ToDictionary(p => p.Key, p => p.Value);
        }

        /// <summary>
        /// Returns the current flag, which GetUserDataAsync may have changed since construction.
        /// </summary>
        public bool IsGetDealOder()
        {
            return IsGetDealOrder;
        }

        /// <summary>
        /// An empty string stands for "no key" when the instance was built without the private
        /// service.
        /// </summary>
        public string GetKey()
        {
            if (_restPrivateService == null) return string.Empty;
            return _restPrivateService.BitmexSetting.Key;
        }

        public string GetSecretKey()
        {
            if (_restPrivateService == null) return string.Empty;
            return _restPrivateService.BitmexSetting.SecretKey;
        }

        public bool IsPrivate()
        {
            return _restPrivateService != null;
        }

        /// <summary>
        /// Unknow is returned in public-only mode. Every account method then matches neither branch
        /// and does nothing.
        /// </summary>
        public BitmexTypeMarket GetTypeMarket()
        {
            return _restPrivateService != null ? _restPrivateService.BitmexSetting.BitmexTypeMarket : BitmexTypeMarket.Unknow;
        }

        /// <summary>
        /// For each symbol, only the first instrument that matches both the symbol and the class
        /// code is removed. A symbol that is not in the list is skipped without a message. The
        /// queue is reached with ?. because this runs from GetTickersAsync, which uses a
        /// public-only instance where _queueMessage is null.
        /// </summary>
        private void RemoveSymbol(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, IEnumerable<string> exceptedSymbols, string classCode)
        {
            foreach (var symbol in exceptedSymbols)
            {
                var findedIndex = avalibleInstrumentsModels.FindIndex(x => x.Symbol == symbol && x.ClassCode == classCode);
                if (findedIndex == -1) continue;
                avalibleInstrumentsModels.RemoveAt(findedIndex);
                _queueMessage?.PostMessage($"{classCode}: {LanguageModel.GetString(LanguageBaseKeys.DelistingSymbolKey)} [{symbol}]");
                ConnectorLogger.WriteLog(new MessageModel { ActionName = "Delete symbol", ActionTime = DateTime.UtcNow, ExchangeName = classCode, Message = $"Symbol: {symbol}" });
            }
        }

        /// <summary>
        /// Compares the spot instruments already held with the symbols the exchange lists now. Any
        /// held spot symbol that is missing from the listing counts as delisted and is removed from
        /// the caller's list.
        /// </summary>
        private void CheckSpotDelistingSymbols(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, IEnumerable<string> symbols)
        {
            var currentSymbols = avalibleInstrumentsModels.Where(x => x.ClassCode == $"Bitmex ({BitmexTypeMarket.Spot})").Select(x => x.Symbol).ToList();

            // When no spot instruments are held there is nothing to compare, so the method also
            // skips the "Added symbols" log entry.
            if (!currentSymbols.Any()) return;
            ConnectorLogger.WriteLog(new MessageModel { ActionName = "Added symbols", ActionTime = DateTime.UtcNow, ExchangeName = $"Bitmex ({BitmexTypeMarket.Spot})", Message = $"Symbols ({currentSymbols.Count}): {string.Join(',', currentSymbols)}" });

            // Except gives held symbols that are absent from the exchange list. For example, held
            // {A, B, C} against listed {A, C, D} yields {B}. The new symbol D is not added here.
            var exceptedSymbols = currentSymbols.Except(symbols).ToList();
            if (exceptedSymbols.Any())
            {
                RemoveSymbol(avalibleInstrumentsModels, exceptedSymbols, $"Bitmex ({BitmexTypeMarket.Spot})");
            }
        }

        /// <summary>
        /// This works like the spot check, except that it has no early return for an empty list.
        /// The log entry is written even when no futures instruments are held.
        /// </summary>
        private void CheckFutureDelistingSymbols(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, IEnumerable<string> symbols)
        {
            var currentSymbols = avalibleInstrumentsModels.Where(x => x.ClassCode == $"Bitmex ({BitmexTypeMarket.Futures})").Select(x => x.Symbol).ToList();

            ConnectorLogger.WriteLog(new MessageModel { ActionName = "Added symbols", ActionTime = DateTime.UtcNow, ExchangeName = $"Bitmex ({BitmexTypeMarket.Futures})", Message = $"Symbols ({currentSymbols.Count}): {string.Join(',', currentSymbols)}" });

            var exceptedSymbols = currentSymbols.Except(symbols).ToList();
            if (exceptedSymbols.Any())
            {
                RemoveSymbol(avalibleInstrumentsModels, exceptedSymbols, $"Bitmex ({BitmexTypeMarket.Futures})");
            }
        }

        /// <summary>
        /// Loads all tickers with one request. It first removes delisted instruments from the
        /// caller's list, then returns new Securities for both markets. On a failed request it
        /// returns an empty sequence and leaves the caller's list untouched.
        /// </summary>
        public async Task<IEnumerable<Securities>> GetTickersAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            var result = await _restPublicService.GetTickersAsync();
            if (!result.IsSuccess) return Enumerable.Empty<Securities>();

            // Spot symbols lose their underscores before the comparison, so "ABC_DEF" is matched
            // as "ABCDEF". This is the form the spot Securities.Symbol takes below. Futures
            // symbols are compared as they are.
            CheckSpotDelistingSymbols(avalibleInstrumentsModels, result.Data.Where(x => x.SymbolType == BitmexSymbolType.Spot).Select(x => x.Symbol.Replace("_", string.Empty)).ToList());
            CheckFutureDelistingSymbols(avalibleInstrumentsModels, result.Data.Where(x => x.SymbolType == BitmexSymbolType.Future).Select(x => x.Symbol));

            // For spot, Symbol is the form without underscores and ShortName keeps the exchange
            // form. Candle downloads and spot order queries later send ShortName to the service.
            // Every security is marked tradable and open whatever the ticker says, and PointCost
            // is taken from the price step.
            var spot = result.Data.Where(x => x.SymbolType == BitmexSymbolType.Spot).Select(x => new Securities
            {
                Symbol = x.Symbol.Replace("_", string.Empty),
                ClassCode = _spot,
                BaseActive = x.BaseAsset,
                QuotesBasis = x.QuoteAsset,
                ShortName = x.Symbol,
                Accuracy = x.AccuracyPrice,
                LotSize = x.LotSize,
                LotSizeAccuracy = x.AccuracyLostSize,
                MinStep = x.PriceStep,
                PointCost = x.PriceStep,
                IsCrypto = true,
                IsTrade = true,
                TradingStatus = LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey),
                Status = LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey),
            }).ToList();

            // For futures, Symbol and ShortName both keep the exchange form, so either can be sent
            // back to the service.
            var futures = result.Data.Where(x => x.SymbolType == BitmexSymbolType.Future).Select(x => new Securities
            {
                Symbol = x.Symbol,
                ClassCode = _futures,
                BaseActive = x.BaseAsset,
                ShortName = x.Symbol,
                QuotesBasis = x.QuoteAsset,
                Accuracy = x.AccuracyPrice,
                LotSize = x.LotSize,
                LotSizeAccuracy = x.AccuracyLostSize,
                MinStep = x.PriceStep,
                PointCost = x.PriceStep,
                IsCrypto = true,
                IsTrade = true,
                TradingStatus = LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey),
                Status = LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey),
            }).ToList();
            // Spot securities come first in the result, then futures, and each group keeps the
            // order the service returned.
            var securities = new List<Securities>();
            securities.AddRange(spot);
            securities.AddRange(futures);
            return securities;
        }

        /// <summary>
        /// Picks the download path by comparing ClassCode with the two market codes. An instrument
        /// of any other class gets an empty Candles and no request is sent.
        /// </summary>
        public async Task<Candles> DownloadKlinesAsync(AvalibleInstrumentsModel avalibleInstrument, EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd, int limit = 1000, CancellationToken token = default)
        {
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
        /// Fetches candles window by window. It then drops rows with zero volume or a time after
        /// dateEnd, divides volume by the symbol's coefficient and returns them. The instrument's
        /// IsCancelLoad flag and the token both stop the download. Progress is reported on the
        /// instrument after each successful window and forced to 100 at the end, including when the
        /// loop stopped early.
        /// </summary>
        private async Task<Candles> DownloadFutureCandlesAsync(AvalibleInstrumentsModel avalibleInstrument, EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd, int limit = 1000, CancellationToken token = default)
        {
            // The timeframe is converted once, and the same interval is used for every window and
            // for each AddTime step.
            var currentInterval = BitmexHelpers.ConvertToBitmexInterval(timeFrame);

            var stTime = dateStart;
            var edTime = stTime;
            var klines = new List<BitmexAlgoKline>();
            var realStartTime = dateStart;
            var realEndTime = dateEnd;

            var candles = new Candles();

            edTime = BitmexHelpers.AddTime(edTime, currentInterval, limit);
            // The date range is fetched in windows of `limit` intervals. Each window ends at
            // AddTime(start, interval, limit), clamped to dateEnd, and the next window starts
            // where the last one ended. The loop has no count bound. It ends on cancellation, on a
            // failed request, or once the window ending at dateEnd has been fetched and the start
            // has moved to dateEnd.
            for (var i = 0; i < int.MaxValue; i++)
            {
                if (avalibleInstrument.IsCancelLoad) break;
                // Clamping keeps the final request from asking past dateEnd. After it, the start
                // moves to dateEnd and the check at the bottom stops the loop.
                if (edTime > dateEnd) edTime = dateEnd;
                // The instrument's ShortName is what the service receives. The request range is
                // [stTime, edTime], and limit caps the number of rows.
                var result = await _restPublicService.GetCandlesAsync(avalibleInstrument.ShortName, currentInterval, stTime, edTime, limit, token);
                // A successful response with rows and one with no rows move the window the same
                // way. Only the first adds rows to klines, so an empty stretch of history is
                // skipped and the download goes on.
                if (result.IsSuccess && result.Data.Any())
                {
                    // When the start equals the clamped end, there is no later window to move to,
                    // so the loop stops here before the rows of this response are added.
                    if (stTime == edTime) break;
                    stTime = edTime;
                    edTime = BitmexHelpers.AddTime(edTime, currentInterval, limit);
                    if (result.Data != null)
                        klines.AddRange(result.Data);
                    avalibleInstrument.SetProgress(stTime, realStartTime, realEndTime);
                }
                else if (result.IsSuccess && !result.Data.Any())
                {
                    if (stTime == edTime) break;
                    stTime = edTime;
                    edTime = BitmexHelpers.AddTime(edTime, currentInterval, limit);
                    avalibleInstrument.SetProgress(stTime, realStartTime, realEndTime);
                }
                else
                {
                    // A failed request ends the loop, and the candles loaded so far are kept.
                    if (!result.IsSuccess && stTime == edTime) break;
                    if (!result.IsSuccess)
                        break;
                }

                // The start reaches dateEnd only after the window ending at dateEnd was handled,
                // so the last window is always requested.
                if (dateEnd == stTime)
                    break;
            }

            // Rows without volume are dropped. A row whose time is after dateEnd is dropped too,
            // so the last window cannot add candles past the requested range.
            klines = klines.Where(x => x.Volume > 0 && x.Time <= dateEnd).ToList();
            // The coefficient turns exchange volume into the terminal's units. With a coefficient
            // of 100, a raw volume of 5000 becomes 50. A coefficient of 0 leaves the volume
            // unchanged, so there is no division by zero.
            var coefficient = Convert.ToDouble(_restPublicService.GetCoefficient(avalibleInstrument.Symbol));
            candles.Candle.AddRange(klines.Select(x => new CandleModel
            {
                Close = x.Close,
                Open = x.Open,
                Low = x.Low,
                High = x.High,
                Volume = coefficient != 0 ? x.Volume / coefficient : x.Volume,
                TradeDateTime = x.Time,
            }).ToList());
            // Set to 100 in all cases so that the caller's progress display finishes, even after a
            // cancelled or failed load.
            avalibleInstrument.ProgressUpdate = 100;
            return candles;
        }

        /// <summary>
        /// Spot candles follow the same steps as futures. The only difference is that a spot
        /// instrument's ShortName keeps the underscore form the exchange expects.
        /// </summary>
        private async Task<Candles> DownloadSpotCandlesAsync(AvalibleInstrumentsModel avalibleInstrument, EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd, int limit = 1000, CancellationToken token = default)
        {
            var currentInterval = BitmexHelpers.ConvertToBitmexInterval(timeFrame);

            var stTime = dateStart;
            var edTime = stTime;
            var klines = new List<BitmexAlgoKline>();
            var realStartTime = dateStart;
            var realEndTime = dateEnd;

            var candles = new Candles();

            // The first window ends at AddTime(dateStart, interval, limit). The clamp inside the
            // loop pulls it back to dateEnd when the range is shorter than one window.
            edTime = BitmexHelpers.AddTime(edTime, currentInterval, limit);
            // This loop works the same way as the futures download: windows of `limit` intervals
            // clamped to dateEnd, with a failed request ending the download.
            for (var i = 0; i < int.MaxValue; i++)
            {
                if (avalibleInstrument.IsCancelLoad) break;
                if (edTime > dateEnd) edTime = dateEnd;
                // A cancelled token goes to the service with each request. IsCancelLoad is checked
                // only at the top of each pass, so a request already sent still finishes.
                var result = await _restPublicService.GetCandlesAsync(avalibleInstrument.ShortName, currentInterval, stTime, edTime, limit, token);
                if (result.IsSuccess && result.Data.Any())
                {
                    if (stTime == edTime) break;
                    stTime = edTime;
                    edTime = BitmexHelpers.AddTime(edTime, currentInterval, limit);
                    if (result.Data != null)
                        klines.AddRange(result.Data);
                    avalibleInstrument.SetProgress(stTime, realStartTime, realEndTime);
                }
                else if (result.IsSuccess && !result.Data.Any())
                {
                    if (stTime == edTime) break;
                    stTime = edTime;
                    edTime = BitmexHelpers.AddTime(edTime, currentInterval, limit);
                    avalibleInstrument.SetProgress(stTime, realStartTime, realEndTime);
                }
                else
                {
                    if (!result.IsSuccess && stTime == edTime) break;
                    if (!result.IsSuccess)
                        break;
                }

                if (dateEnd == stTime)
                    break;
            }

            // The same row filter and volume scaling as in the futures download apply here, so
            // both markets return candles in the same units.
            klines = klines.Where(x => x.Volume > 0 && x.Time <= dateEnd).ToList();
            var coefficient = Convert.ToDouble(_restPublicService.GetCoefficient(avalibleInstrument.Symbol));
            candles.Candle.AddRange(klines.Select(x => new CandleModel
            {
                Close = x.Close,
                Open = x.Open,
                Low = x.Low,
                High = x.High,
                Volume = coefficient != 0 ? x.Volume / coefficient : x.Volume,
                TradeDateTime = x.Time,
            }).ToList());
            avalibleInstrument.ProgressUpdate = 100;
            return candles;
        }

        /// <summary>
        /// Refreshes account data for the market set in the private settings. For each held
        /// instrument of that market, orders and trades are loaded if the flag allows it, and then
        /// balances are loaded once. Instruments of the other market are collected but not used.
        /// </summary>
        public async Task GetUserDataAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, bool isGetDealOrder, CancellationToken token = default)
        {
            // This overwrites the stored flag, so IsGetDealOder reports the value of the latest
            // call afterwards.
            IsGetDealOrder = isGetDealOrder;
            // Spot instruments are queried by ShortName, the form with underscores, and futures
            // instruments by Symbol. This matches how GetTickersAsync filled those fields for each
            // market.
            var spotSymbols = avalibleInstrumentsModels.Where(x => x.ClassCode == _spot).Select(x => x.ShortName).ToList();
            var futureSymbols = avalibleInstrumentsModels.Where(x => x.ClassCode == _futures).Select(x => x.Symbol).ToList();
            var tasks = new List<Task>();

            // Only one of the two market blocks can run, because both read the same setting. In
            // public-only mode the type is Unknow, and nothing is requested.
            if (GetTypeMarket() == BitmexTypeMarket.Spot)
            {
                foreach (var symbol in spotSymbols) // Получить все ордера и сделки по символам.
                {
                    if (IsGetDealOrder)
                    {
                        tasks.Add(GetOrdersAsync(symbol, token));
                        tasks.Add(GetUserTradesAsync(symbol, token));
                        // The order and trade requests for one symbol run at the same time. They
                        // are awaited before the next symbol starts, so at most two requests are
                        // in flight. A fresh list is made for each symbol so that finished tasks
                        // are not awaited again.
                        await Task.WhenAll(tasks);
                        tasks = new List<Task>();
                    }
                }

                // Balances are loaded even when the flag turned off the order and trade requests.
                await GetBalancesAsync(token); // Получить все балансы за раз.
            }

            // This block mirrors the spot one, using futures symbols and the futures endpoints
            // behind each helper.
            if (GetTypeMarket() == BitmexTypeMarket.Futures)
            {
                foreach (var symbol in futureSymbols) // Получить все ордера и сделки по символам.
                {
                    if (IsGetDealOrder)
                    {
                        tasks.Add(GetOrdersAsync(symbol, token));
                        tasks.Add(GetUserTradesAsync(symbol, token));

                        await Task.WhenAll(tasks);
                        tasks = new List<Task>();
                    }
                }
                await GetBalancesAsync(token); // Получить все балансы за раз.
            }
        }

        /// <summary>
        /// Loads up to 100 orders for one symbol and queues each one as an Orders record on the
        /// terminal. On failure it posts one message and returns without queueing anything.
        /// Exchange statuses map as New to Pending, PartiallyFilled to Active and Filled to
        /// Performed, and any other status maps to Unknown.
        /// </summary>
        private async Task GetOrdersAsync(string symbol, CancellationToken token = default)
        {
            if (GetTypeMarket() == BitmexTypeMarket.Spot)
            {
                // The second argument caps the response at 100 orders. For spot, any unsuccessful
                // result stops here, whether or not data came back.
                var result = await _restPrivateService.GetSpotOrders(symbol, 100);
                if (!result.IsSuccess)
                {
                    // A code missing from the result is read as 0. The translated text is used
                    // only when the error map has that code, and otherwise the service's own
                    // message is shown.
                    if (_errorsRestApiTranslate.ContainsKey(result.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}");
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {result.Message}");
                    }

                    return;
                }

                // Each order is queued with the API key as Account. UserId is an empty string when
                // the order has no client id.
                foreach (var item in result.Data)
                {
                    _abstractTerminal.QueueOrders.Enqueue(new Orders
                    {
                        Status = item.Status == BitmexOrderStatus.New ? EnumOrderStatus.Pending : item.Status == BitmexOrderStatus.PartiallyFilled ? EnumOrderStatus.Active : item.Status == BitmexOrderStatus.Filled ? EnumOrderStatus.Performed : EnumOrderStatus.Unknown,
                        Account = GetKey(),
                        ClientCode = GetSecretKey(),
                        QuantityRemaining = item.QuantityRemaining,
                        Price = item.Price,
                        OrderId = item.OrderId,
                        UserId = item.ClientOrderId ?? string.Empty,
                        Time = item.CreatedTime,
                        Symbol = item.Symbol,
                        ClassCode = _spot,
                        Quantity = item.Quantity,
                        Operation = item.Side == BitmexSide.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                    });
                }
            }
            else if (GetTypeMarket() == BitmexTypeMarket.Futures)
            {
                // The futures order id is numeric, so it is turned into a string for the Orders
                // record.
                var result = await _restPrivateService.GetFutureOrders(symbol, 100);
                // For futures, the method returns early only when the call failed and also
                // returned no data. In every other case the loop below walks result.Data.
                if (result.Data == null && !result.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(result.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}");
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {result.Message}");
                    }

                    return;
                }

                foreach (var item in result.Data!)
                {
                    _abstractTerminal.QueueOrders.Enqueue(new Orders
                    {
                        Status = item.Status == BitmexOrderStatus.New ? EnumOrderStatus.Pending : item.Status == BitmexOrderStatus.PartiallyFilled ? EnumOrderStatus.Active : item.Status == BitmexOrderStatus.Filled ? EnumOrderStatus.Performed : EnumOrderStatus.Unknown,
                        Account = GetKey(),
                        ClientCode = GetSecretKey(),
                        QuantityRemaining = item.QuantityRemaining,
                        Price = item.Price,
                        OrderId = item.OrderId.ToString(),
                        UserId = item.ClientOrderId ?? string.Empty,
                        Time = item.CreatedTime,
                        Symbol = item.Symbol,
                        ClassCode = _futures,
                        Quantity = item.Quantity,
                        Operation = item.Side == BitmexSide.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                    });
                }
            }
        }

        /// <summary>
        /// Loads the user's trades for one symbol and queues each one as a Deal on the terminal. On
        /// failure it posts one message and queues nothing. Only a Sell side maps to Sell, and
        /// every other side maps to Buy.
        /// </summary>
        private async Task GetUserTradesAsync(string symbol, CancellationToken token = default)
        {
            if (GetTypeMarket() == BitmexTypeMarket.Spot)
            {
                // The current UTC time is the time argument of the request. The early return below
                // needs both a failed result and missing data.
                var result = await _restPrivateService.GetSpotUserTrades(symbol, DateTime.UtcNow);
                if (result.Data == null && !result.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(result.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}");
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {result.Message}");
                    }

                    return;
                }

                // The deal's Volume is quantity times price. For example, 2 at 150 gives 300.
                foreach (var item in result.Data)
                {
                    _abstractTerminal.QueueDeals.Enqueue(new Deal
                    {
                        Account = GetKey(),
                        ClientCode = GetSecretKey(),
                        ClassCode = _spot,
                        Operation = item.Side == BitmexDirection.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                        Price = item.Price,
                        Symbol = item.Symbol,
                        OrderId = item.OrderId,
                        TradeId = item.TradeId,
                        DateTrade = item.Timestamp,
                        Quantity = item.Quantity,
                        Volume = item.Quantity * item.Price,
                        IsMaker = item.IsMaker,
                    });
                }
            }
            else if (GetTypeMarket() == BitmexTypeMarket.Futures)
            {
                // For futures the order and trade ids are numeric and become strings on the Deal.
                // The rest of the mapping matches spot.
                var result = await _restPrivateService.GetFutureUserTrades(symbol, DateTime.UtcNow);
                if (result.Data == null && !result.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(result.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}");
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {result.Message}");
                    }

                    return;
                }

                foreach (var item in result.Data!)
                {
                    _abstractTerminal.QueueDeals.Enqueue(new Deal
                    {
                        Account = GetKey(),
                        ClientCode = GetSecretKey(),
                        ClassCode = _futures,
                        Operation = item.Side == BitmexDirection.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                        Price = item.Price,
                        Symbol = item.Symbol,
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

        /// <summary>
        /// Loads account balances and passes them to the terminal as money limits. Balance and
        /// EnterBalance both take the total, and FreeMoney takes the available amount. On failure
        /// it posts one message and adds nothing.
        /// </summary>
        private async Task GetBalancesAsync(CancellationToken token = default)
        {
            if (GetTypeMarket() == BitmexTypeMarket.Spot)
            {
                var result = await _restPrivateService.GetSpotBalance(token);
                if (result.Data == null && !result.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(result.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}: {_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}");
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}: {result.Message}");
                    }

                    return;
                }

                foreach (var item in result.Data)
                {
                    // Spot assets with a zero total are skipped, so only held assets reach the
                    // terminal.
                    if (item.Total != 0)
                    {
                        _abstractTerminal.AddMoneyLimit(new MoneyLimit
                        {
                            Account = GetKey(),
                            ClientCode = GetSecretKey(),
                            Currency = item.Asset,
                            Balance = item.Total,
                            EnterBalance = item.Total,
                            FreeMoney = item.Available,
                            Exchange = "Bitmex",
                        });
                    }
                }
            }
            else if (GetTypeMarket() == BitmexTypeMarket.Futures)
            {
                // The futures balance arrives as one object rather than a list. It is added
                // without the zero check used for spot.
                var result = await _restPrivateService.GetFutureBalance(token);
                if (result.Data == null && !result.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(result.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}: {_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}");
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}: {result.Message}");
                    }

                    return;
                }

                _abstractTerminal.AddMoneyLimit(new MoneyLimit
                {
                    Account = GetKey(),
                    ClientCode = GetSecretKey(),
                    Currency = result.Data!.Asset,
                    Balance = result.Data.Total,
                    EnterBalance = result.Data.Total,
                    FreeMoney = result.Data.Available,
                    Exchange = "Bitmex",
                });
            }
        }

        /// <summary>
        /// Sends one new order for the configured market and reports only failures. On success
        /// nothing is posted or returned. Any algo order type other than Market is sent as Limit.
        /// </summary>
        public async Task PlaceOrderAsync(string symbol, BitmexSide side, BitmexAlgoOrderType typeOrder, string clientOrderId, double? quantity = null, double? price = null, BitmexTimeInforce? timeInForce = null, CancellationToken token = default)
        {
            if (GetTypeMarket() == BitmexTypeMarket.Spot)
            {
                // A null quantity goes through Convert.ToDecimal as a boxed null, which gives 0. A
                // null price stays null. The token is passed on to the service.
                var result = await _restPrivateService.PlaceSpotOrderAsync(symbol, side, typeOrder == BitmexAlgoOrderType.Market ? BitmexOrderType.Market : BitmexOrderType.Limit, Convert.ToDecimal(quantity), clientOrderId, price == null ? null : Convert.ToDecimal(price), timeInForce, token);
                if (!result.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(result.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: {_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}");
                        // Each failure is posted twice: once as a plain message, and once as an
                        // error order message whose Id carries clientOrderId, or an empty string,
                        // so the listener can match the failure to the order it placed.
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
            else if (GetTypeMarket() == BitmexTypeMarket.Futures)
            {
                var result = await _restPrivateService.PlaceFutureOrderAsync(symbol, side, typeOrder == BitmexAlgoOrderType.Market ? BitmexOrderType.Market : BitmexOrderType.Limit, Convert.ToDecimal(quantity), clientOrderId, price == null ? null : Convert.ToDecimal(price), timeInForce, token);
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
        /// Cancels an order by its exchange id in the configured market and reports only failures.
        /// clientOrderId is not sent to the exchange; it only tags the error order message.
        /// </summary>
        public async Task CancelOrderAsync(string orderId, string clientOrderId = null, CancellationToken token = default)
        {
            if (GetTypeMarket() == BitmexTypeMarket.Spot)
            {
                // The spot and futures cancel paths differ only in the endpoint and in the class
                // code that starts the message.
                var result = await _restPrivateService.CancelSpotOrderAsync(orderId, token);
                if (!result.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(result.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}]: {_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}");
                        _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                        {
                            Message = $"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}]: {_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}",
                            Id = clientOrderId ?? string.Empty,
                        });
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}]: {result.Message}");
                        _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                        {
                            Message = $"{_spot} {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}]: {result.Message}",
                            Id = clientOrderId ?? string.Empty,
                        });
                    }
                }
            }
            else if (GetTypeMarket() == BitmexTypeMarket.Futures)
            {
                var result = await _restPrivateService.CancelFutureOrderAsync(orderId, token);
                if (!result.IsSuccess)
                {
                    if (_errorsRestApiTranslate.ContainsKey(result.Code.GetValueOrDefault()))
                    {
                        _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}]: {_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}");
                        _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                        {
                            Message = $"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}]: {_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}",
                            Id = clientOrderId ?? string.Empty,
                        });
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}]: {result.Message}");
                        _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                        {
                            Message = $"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}]: {result.Message}",
                            Id = clientOrderId ?? string.Empty,
                        });
                    }
                }
            }
        }
    }
}
