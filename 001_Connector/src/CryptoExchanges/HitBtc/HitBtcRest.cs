/*
 * Connects a trading terminal to the HitBtc spot and futures REST services, in one of two roles
 * chosen by constructor. The public-only role lists instruments and downloads candle history. It
 * picks spot or futures by comparing each instrument's ClassCode with two fixed labels. The
 * private role loads the user's orders, trades, balances and positions into the shared
 * AbstractTerminal, and it places and cancels orders. In that role the market comes from the
 * private service's settings through GetTypeMarket. Request failures go through IsFailed, which
 * posts them to the QueueMessage.
 */
using Connector.CryptoExchanges.HitBtc.Enums;
using Connector.CryptoExchanges.HitBtc.Interfaces;
using Connector.CryptoExchanges.HitBtc.Models;
using Connector.Models;
using PRIVALIN.Resources;
using HitBtc.Net.Enums;
using HitBtc.Net.Objects.CommonModels;
using BelbeNor;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table.TableClass;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Adapter;
using Newtonsoft.Json;

namespace Connector.CryptoExchanges.HitBtc
{
    public class HitBtcRest
    {
        /// <summary>
        /// Set only by the public constructor; GetTickersAsync and both candle downloads call it.
        /// </summary>
        private readonly IRestPublicService? _restPublicService;

        /// <summary>
        /// Null in the public-only role; IsPrivate, GetKey, GetSecretKey and GetTypeMarket test it
        /// for null to tell the roles apart.
        /// </summary>
        private readonly IRestPrivateService? _restPrivateService;       

        /// <summary>
        /// IsFailed looks up the response code here for a replacement text. InitErrorsDictionary
        /// builds it empty, so every failure message falls back to the server's own Message.
        /// </summary>
        private Dictionary<int, string> _errorsRestApiTranslate { get; set; }

        /// <summary>
        /// These labels are also the ClassCode values of instruments. DownloadKlinesAsync and
        /// GetUserDataAsync route by exact string equality with them, so changing the text changes
        /// which instruments match.
        /// </summary>
        private readonly string _spot = "HitBtc (Spot)";
        private readonly string _futures = "HitBtc (Futures)";

        /// <summary>
        /// Receives positions and money limits, and the order and deal queues that the private
        /// methods fill.
        /// </summary>
        private AbstractTerminal _abstractTerminal;

        /// <summary>
        /// Takes every failure text from IsFailed, plus a per-order error result when an order id
        /// is given.
        /// </summary>
        private QueueMessage _queueMessage;

        /// <summary>
        /// Set by the private constructor and overwritten on each GetUserDataAsync call; when
        /// false, that call skips orders and trades.
        /// </summary>
        private bool IsGetDealOrder;

        

        #region InitRest

        /// <summary>
        /// Private role: the public service stays null. The error dictionary is built here so that
        /// IsFailed has something to look up.
        /// </summary>
        public HitBtcRest(IRestPrivateService restPrivateService, QueueMessage queueMessage, AbstractTerminal abstractTerminal, bool isGetDealOrder)
        {
            _restPrivateService = restPrivateService;
            _abstractTerminal = abstractTerminal;
            _queueMessage = queueMessage;
            IsGetDealOrder = isGetDealOrder;            

            InitErrorsDictionary();
        }

        /// <summary>
        /// Public role: the private service, terminal, message queue and error dictionary all stay
        /// unset.
        /// </summary>
        public HitBtcRest(IRestPublicService restPublicService)
        {
            _restPublicService = restPublicService;
        }

        private void InitErrorsDictionary()
        {
            // Converting an empty list gives an empty dictionary; code-to-text pairs would be
            // added here.
            _errorsRestApiTranslate = new List<KeyValuePair<int, string>>().ToDictionary(p => p.Key, p => p.Value);
        }

        /// <summary>
        /// Считаны ли уже сделки
        /// </summary>
        /// <returns></returns>
        public bool IsGetDealOder()
        {
            return IsGetDealOrder;
        }

        /// <summary>
        /// Получить ключ
        /// </summary>
        /// <returns></returns>
        public string GetKey()
        {
            if (_restPrivateService == null)
            {
                return string.Empty;
            }

            // The key and secret key returned by these getters are stamped as Account and
            // ClientCode on every position, order, deal and money limit built below.
            return _restPrivateService.HitBtcSetting.Key;
        }

        /// <summary>
        /// Получить секретный ключ
        /// </summary>
        /// <returns></returns>
        public string GetSecretKey()
        {
            if (_restPrivateService == null)
            {
                return string.Empty;
            }

            return _restPrivateService.HitBtcSetting.SecretKey;
        }

        /// <summary>
        /// Является ли подключение приватным
        /// </summary>
        /// <returns></returns>
        public bool IsPrivate()
        {
            return _restPrivateService != null;
        }

        /// <summary>
        /// Получить тип ренка
        /// </summary>
        /// <returns></returns>
        public HitBtcTypeMarket GetTypeMarket()
        {
            if (_restPrivateService != null)
            {
                return _restPrivateService.HitBtcSetting.HitBtcTypeMarket;
            }

            // The private methods compare only with Futures, so any other value, Unknow included,
            // takes their spot branch.
            return HitBtcTypeMarket.Unknow;
        }

        #endregion InitRest

        #region Методы для подключения к бирже

        /// <summary>
        /// Получить информацию по активным инструментам
        /// </summary>
        /// <returns></returns>
        public async Task<IEnumerable<Securities>?> GetTickersAsync()
        {
            // Spot instruments are requested and mapped first, so the combined list holds all spot
            // entries before the futures ones.
            var retSpot = await _restPublicService.GetSpotTickersAsync();

            var spotSecuritites = retSpot.Select(x => new Securities()
            {
                Symbol = x.Symbol,
                ClassCode = _spot,
                BaseActive = x.BaseAsset,
                QuotesBasis = x.BaseAsset,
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
                Status = LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey)
            }).ToList();



            var retFutures = await _restPublicService.GetFutureTickersAsync();


            // Futures Symbol is rewritten to the common form, while ShortName keeps the exchange's
            // own symbol. Futures candle requests and user-data requests send ShortName.
            var futureSecuritites = retFutures.Select(x => new Securities()
            {
                Symbol = HitBtcHelpers.CommonFormatSymbol(x.Symbol),
                ClassCode = _futures,
                BaseActive = x.BaseAsset,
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
                Status = LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey)
            }).ToList();

            // The two lists are simply concatenated; an instrument listed on both markets appears
            // twice, once with each ClassCode.
            var allSecurities = new List<Securities>();

            allSecurities.AddRange(spotSecuritites);
            allSecurities.AddRange(futureSecuritites);

            return allSecurities;
        }

        /// <summary>
        /// Загрузка свечек
        /// </summary>
        /// <param name="avalibleInstrument">Инструмент длы загрузки</param>
        /// <param name="timeFrame">Временной интервал свечей</param>
        /// <param name="dateStart">Дата и время начала загрузки свечей</param>
        /// <param name="dateEnd">Дата и время завершения загрузки свечей</param>
        /// <param name="limit">Лимит запроса свечей</param>
        /// <param name="token">Токен отмены загрузки</param>
        /// <returns>Возвращает загруженные</returns>
        public async Task<Candles> DownloadKlinesAsync(AvalibleInstrumentsModel avalibleInstrument, EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd, int limit = 1000, CancellationToken token = default)
        {

            // Any other ClassCode, including one from a different exchange, gets an empty Candles
            // and no request is made.
            if (avalibleInstrument.ClassCode == _spot)
            {
                return await DownloadSpotCandlesAsync(avalibleInstrument, timeFrame, dateStart, dateEnd, limit, token);
            }
            else if (avalibleInstrument.ClassCode == _futures)
            {
                return await DownloadFutureCandlesAsync(avalibleInstrument, timeFrame, dateStart, dateEnd, limit, token);
            }

            return new Candles();
        }

        #region Метод для загрузки данных с фьючерского рынка
        /// <summary>
        /// Walks from dateStart to dateEnd in windows whose end HitBtcHelpers.AddTime derives from
        /// the interval and limit. Each window starts where the previous one ended, and the last
        /// window is clipped to dateEnd. For example, with a range of two and a half windows,
        /// requests cover [start,e1], [e1,e2] and [e2,dateEnd]; the loop then stops because stTime
        /// equals dateEnd.
        /// </summary>
        private async Task<Candles> DownloadFutureCandlesAsync(AvalibleInstrumentsModel avalibleInstrument, EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd, int limit = 1000, CancellationToken token = default)
        {
            var currentInterval = HitBtcHelpers.ConvertToHitBtcInterval(timeFrame);

            var stTime = dateStart;
            var edTime = stTime;

            var klines = new List<HitBtcKline>();
            var realStartTime = dateStart;
            var realEndTime = dateEnd;
            var candles = new Candles();

            edTime = HitBtcHelpers.AddTime(edTime, currentInterval, limit);
            // count is only a bound for the for loop. The real exits are cancellation, a failed
            // request, a zero-width window, or reaching dateEnd.
            var count = int.MaxValue;

            for (var i = 0; i < count; i++)
            {
                // Checked before each request. On cancel, the candles already gathered are still
                // filtered and returned, and progress is set to 100.
                if (avalibleInstrument.IsCancelLoad)
                {
                    break;
                }

                // Clipping makes the final request end exactly at dateEnd, which is what lets the
                // dateEnd == stTime check stop the loop.
                if (edTime > dateEnd)
                {
                    edTime = dateEnd;
                }

                // Futures requests send ShortName, the exchange form, because Symbol was
                // reformatted in GetTickersAsync.
                var getCandlesResult = await _restPublicService.GetFutureCandlesAsync(avalibleInstrument.ShortName, currentInterval, stTime, edTime, limit, token);

                if (getCandlesResult.IsSuccess && getCandlesResult.Data.Any())
                {
                    // A zero-width window, for example when dateStart equals dateEnd, ends the
                    // loop before AddRange, so that page's candles are not added.
                    if (stTime == edTime)
                    {
                        break;
                    }

                    // Only here does the window move forward: the old end becomes the new start,
                    // and a new end is computed from it.
                    stTime = edTime;
                    edTime = HitBtcHelpers.AddTime(edTime, currentInterval, limit);

                    if (getCandlesResult.Data != null)
                    {
                        klines.AddRange(getCandlesResult.Data);
                    }

                    // Progress is reported from the new start time against the whole requested
                    // range.
                    avalibleInstrument.SetProgress(stTime, realStartTime, realEndTime);
                }
                else if (getCandlesResult.IsSuccess && !getCandlesResult.Data.Any())
                {
                    if (stTime == edTime)
                    {
                        break;
                    }

                    stTime = edTime;
                    edTime = HitBtcHelpers.AddTime(edTime, currentInterval, limit);

                    avalibleInstrument.SetProgress(stTime, realStartTime, realEndTime);
                }
                else
                {
                    // A failed request ends the download; candles already received are kept.
                    if (!getCandlesResult.IsSuccess && stTime == edTime)
                    {
                        break;
                    }

                    break;
                }

                // Once the window ending at dateEnd has been handled, so the next start is dateEnd,
                // no further window is needed.
                if (dateEnd == stTime)
                {
                    break;
                }
            }


            // Adjacent windows share a boundary time, so the pages for [t0,t1] and [t1,t2] can
            // both hold a candle at t1. Grouping by Time keeps one of them. Zero-volume candles
            // and any past dateEnd are dropped, and the result is sorted by time.
            klines = klines.OrderBy(x => x.Time).Where(x => x.Volume > decimal.Zero && x.Time <= dateEnd).GroupBy(x => x.Time).Select(g => g.First()).ToList();

            // Exchange decimals are converted to double for CandleModel.
            candles.Candle.AddRange(klines.Select(x => new CandleModel
            {
                Close = Convert.ToDouble(x.Close),
                Open = Convert.ToDouble(x.Open),
                Low = Convert.ToDouble(x.Low),
                High = Convert.ToDouble(x.High),
                Volume = Convert.ToDouble(x.Volume),
                TradeDateTime = x.Time
            }).ToList());

            // Set to 100 whichever way the loop ended, including after cancellation or a failed
            // page.
            avalibleInstrument.ProgressUpdate = 100;
            return candles;
        }
        #endregion

        #region Метод для загрузки свечек со спотового рынка
        /// <summary>
        /// Same windowing and filtering as the futures download, but it calls the spot endpoint. It
        /// sends Symbol, which for spot equals ShortName.
        /// </summary>
        private async Task<Candles> DownloadSpotCandlesAsync(AvalibleInstrumentsModel avalibleInstrument, EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd, int limit = 1000, CancellationToken token = default)
        {
            var currentInterval = HitBtcHelpers.ConvertToHitBtcInterval(timeFrame);

            var stTime = dateStart;
            var edTime = stTime;

            var klines = new List<HitBtcKline>();
            var realStartTime = dateStart;
            var realEndTime = dateEnd;
            var candles = new Candles();

            edTime = HitBtcHelpers.AddTime(edTime, currentInterval, limit);
            var count = int.MaxValue;

            for (var i = 0; i < count; i++)
            {
                if (avalibleInstrument.IsCancelLoad)
                {
                    break;
                }

                if (edTime > dateEnd)
                {
                    edTime = dateEnd;
                }

                // Spot requests send Symbol, which GetTickersAsync leaves in the exchange's own
                // form.
                var getCandlesResult = await _restPublicService.GetSpotCandlesAsync(avalibleInstrument.Symbol, currentInterval, stTime, edTime, limit, token);

                if (getCandlesResult.IsSuccess && getCandlesResult.Data.Any())
                {
                    if (stTime == edTime)
                    {
                        break;
                    }

                    stTime = edTime;
                    edTime = HitBtcHelpers.AddTime(edTime, currentInterval, limit);

                    if (getCandlesResult.Data != null)
                    {
                        klines.AddRange(getCandlesResult.Data);
                    }

                    avalibleInstrument.SetProgress(stTime, realStartTime, realEndTime);
                }
                else if (getCandlesResult.IsSuccess && !getCandlesResult.Data.Any())
                {
                    if (stTime == edTime)
                    {
                        break;
                    }

                    stTime = edTime;
                    edTime = HitBtcHelpers.AddTime(edTime, currentInterval, limit);

                    avalibleInstrument.SetProgress(stTime, realStartTime, realEndTime);
                }
                else
                {
                    // As with futures, a failed page ends the download and keeps what was received.
                    if (!getCandlesResult.IsSuccess && stTime == edTime)
                    {
                        break;
                    }

                    break;
                }

                // Same end-of-range exit as the futures loop: stop once the window reaching
                // dateEnd is done.
                if (dateEnd == stTime)
                {
                    break;
                }
            }


            // Same boundary deduplication as the futures path: keep the first candle per time,
            // drop zero-volume candles and any past dateEnd.
            klines = klines.OrderBy(x => x.Time).Where(x => x.Volume > decimal.Zero && x.Time <= dateEnd).GroupBy(x => x.Time).Select(g => g.First()).ToList();

            candles.Candle.AddRange(klines.Select(x => new CandleModel
            {
                Close = Convert.ToDouble(x.Close),
                Open = Convert.ToDouble(x.Open),
                Low = Convert.ToDouble(x.Low),
                High = Convert.ToDouble(x.High),
                Volume = Convert.ToDouble(x.Volume),
                TradeDateTime = x.Time
            }).ToList());

            avalibleInstrument.ProgressUpdate = 100;
            return candles;
        }

        #endregion

        #endregion  

        #region Методы для получения данных по сделкам/ордерам. Торговля

        /// <summary>
        /// Метод для получения информации по ордерам и сделкам пользователя
        /// </summary>
        /// <param name="avalibleInstrumentsModels">Список инструментов, по которым необходимо обновить данные.</param>
        /// <param name="isGetDealOrder">Указывает на необходимость обновления позиций по счёту</param>
        /// <param name="token"></param>
        public async Task GetUserDataAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels,
            bool isGetDealOrder, CancellationToken token = default)
        {
            // The stored flag follows the latest call, so IsGetDealOder reports the value last
            // requested.
            IsGetDealOrder = isGetDealOrder;

            // Only the configured market is loaded; requests go out with the exchange symbol.
            var classCode = GetTypeMarket() == HitBtcTypeMarket.Futures ? _futures : _spot;
            // Uses ShortName so that futures requests carry the exchange symbol rather than the
            // common form kept in Symbol.
            var symbols = avalibleInstrumentsModels.Where(x => x.ClassCode == classCode).Select(x => x.ShortName).ToList();

            if (IsGetDealOrder)
            {
                // Symbols are handled one after another, with three requests running concurrently
                // for each. So N symbols cost 3N order and trade requests, then one balance
                // request and, for futures, one position request.
                foreach (var symbol in symbols)
                {
                    // The three tasks enqueue into the terminal independently, so their items can
                    // interleave in the queues in any order.
                    await Task.WhenAll(GetOpenOrdersAsync(symbol, token), GetUserTradesAsync(symbol, token), GetHistoryOrdersAsync(symbol, token));
                }
            }

            // Balances load on every call, even when order and trade loading is turned off.
            await GetBalancesAsync(token);

            if (GetTypeMarket() == HitBtcTypeMarket.Futures)
                await GetOpenPositionsAsync(token);
        }

        /// <summary>
        /// Метод для получения открытых позиций по торгуемым инструментам
        /// </summary>
        private async Task GetOpenPositionsAsync(CancellationToken token = default)
        {
            // Positions are loaded only for the futures market; GetUserDataAsync calls this after
            // balances.
            var response = await _restPrivateService.GetOpenPositions(token);
            if (IsFailed(response, () => $"{_futures} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceivePositionsKey)}"))
                return;

            // Positions with zero quantity are skipped. The signed quantity becomes both the
            // current and the entry balance.
            foreach (var position in response.Data.Where(x => x.Quantity != 0))
            {
                _abstractTerminal.AddPosition(new PositionSymbol
                {
                    Account = GetKey(),
                    ClientCode = GetSecretKey(),
                    ClassCode = _futures,
                    Symbol = HitBtcHelpers.CommonFormatSymbol(position.Symbol),
                    NameSymbol = HitBtcHelpers.CommonFormatSymbol(position.Symbol),
                    Balance = position.Quantity,
                    EnterBalance = position.Quantity
                });
            }
        }

        /// <summary>
        /// Posts the failure of a request (translated where the code is known); true when there
        /// is no data to take.
        /// </summary>
        private bool IsFailed<T>(HitBtcResultRequest<T> response, Func<string> text, string clientOrderId = null)
        {
            // A successful response with null Data still counts as a failure, so callers may read
            // response.Data whenever this returns false.
            if (response.IsSuccess && response.Data != null)
                return false;

            // The text delegate runs only on failure. A missing code is looked up as 0, and the
            // server Message is used when the dictionary has no entry.
            var message = $"{text()}: {(_errorsRestApiTranslate.ContainsKey(response.Code.GetValueOrDefault()) ? _errorsRestApiTranslate[response.Code.GetValueOrDefault()] : response.Message)}";
            _queueMessage.PostMessage(message);

            // Only the order calls pass an id, always non-null since they send clientOrderId ??
            // empty string. Read-only loads post just the plain message.
            if (clientOrderId != null)
                _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel { Message = message, Id = clientOrderId });

            return true;
        }

        /// <summary>
        /// Builds failure text such as "HitBtc (Spot) &lt;error text&gt; [&lt;symbol label&gt;:
        /// BTCUSDT]" from localized resource keys.
        /// </summary>
        private string SymbolText(string classCode, string key, string symbol) =>
            $"{classCode} {LanguageModel.GetString(key)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}]";

        /// <summary>
        /// A Performed order is shown with nothing remaining, whatever the exchange reported. Any
        /// side other than Buy becomes Sell, and a missing client order id becomes an empty string.
        /// </summary>
        private Orders ToOrders(HitBtcOrder order, string classCode, EnumOrderStatus status) => new Orders
        {
            Status = status,
            Account = GetKey(),
            ClientCode = GetSecretKey(),
            QuantityRemaining = status == EnumOrderStatus.Performed ? 0 : order.QuantityRemaining,
            Quantity = order.Quantity,
            Price = order.Price,
            OrderId = order.OrderId,
            UserId = order.ClientOrderId ?? string.Empty,
            Time = order.CreatedTime,
            Accepttime = order.CreatedTime,
            Symbol = classCode == _futures ? HitBtcHelpers.CommonFormatSymbol(order.Symbol) : order.Symbol,
            ClassCode = classCode,
            Operation = order.Side == HitBtcSide.Buy ? EnumOperation.Buy : EnumOperation.Sell
        };

        /// <summary>
        /// Every order from the open-orders endpoint is queued with Active status.
        /// </summary>
        private async Task GetOpenOrdersAsync(string symbol, CancellationToken token = default)
        {
            var futures = GetTypeMarket() == HitBtcTypeMarket.Futures;
            var classCode = futures ? _futures : _spot;
            var response = futures ? await _restPrivateService.GetFutureOpenOrders(symbol, token) : await _restPrivateService.GetSpotOpenOrders(symbol, token);
            if (IsFailed(response, () => SymbolText(classCode, LanguageBaseKeys.ErrorReceiveOpenOrdersKey, symbol)))
                return;

            foreach (var order in response.Data)
                _abstractTerminal.QueueOrders.Enqueue(ToOrders(order, classCode, EnumOrderStatus.Active));
        }

        private async Task GetHistoryOrdersAsync(string symbol, CancellationToken token = default)
        {
            var futures = GetTypeMarket() == HitBtcTypeMarket.Futures;
            var classCode = futures ? _futures : _spot;
            var response = futures ? await _restPrivateService.GetFutureHistoryOrders(symbol, token) : await _restPrivateService.GetSpotHistoryOrders(symbol, token);
            if (IsFailed(response, () => SymbolText(classCode, LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey, symbol)))
                return;

            foreach (var order in response.Data)
            {
                // Filled maps to Performed, and Canceled or Expired map to Cancel. Any other
                // history status is queued as Active.
                var status = order.Status == HitBtcOrderStatus.Filled ? EnumOrderStatus.Performed
                    : order.Status == HitBtcOrderStatus.Canceled || order.Status == HitBtcOrderStatus.Expired ? EnumOrderStatus.Cancel
                    : EnumOrderStatus.Active;
                _abstractTerminal.QueueOrders.Enqueue(ToOrders(order, classCode, status));
            }
        }

        private async Task GetUserTradesAsync(string symbol, CancellationToken token = default)
        {
            var futures = GetTypeMarket() == HitBtcTypeMarket.Futures;
            var classCode = futures ? _futures : _spot;
            var response = futures ? await _restPrivateService.GetFutureUserTrades(symbol, token) : await _restPrivateService.GetSpotUserTrades(symbol, token);
            if (IsFailed(response, () => SymbolText(classCode, LanguageBaseKeys.ErrorReceiveDealsKey, symbol)))
                return;

            foreach (var trade in response.Data)
            {
                // Volume is quantity times price; for example, 0.5 at 20000 gives 10000. Any side
                // other than Sell is recorded as Buy.
                _abstractTerminal.QueueDeals.Enqueue(new Deal
                {
                    Account = GetKey(),
                    ClientCode = GetSecretKey(),
                    ClassCode = classCode,
                    Operation = trade.Side == HitBtcDirection.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                    Price = trade.Price,
                    Symbol = futures ? HitBtcHelpers.CommonFormatSymbol(trade.Symbol) : trade.Symbol,
                    OrderId = trade.OrderId,
                    TradeId = trade.TradeId,
                    DateTrade = trade.Timestamp,
                    Quantity = trade.Quantity,
                    Volume = trade.Quantity * trade.Price,
                    IsMaker = trade.IsMaker
                });
            }
        }

        private async Task GetBalancesAsync(CancellationToken token = default)
        {
            var futures = GetTypeMarket() == HitBtcTypeMarket.Futures;
            var classCode = futures ? _futures : _spot;
            // Both markets take one request with no symbol; the ClassCode label goes into the
            // money limit's Exchange field.
            var response = futures ? await _restPrivateService.GetFutureBalance(token) : await _restPrivateService.GetSpotBalance(token);
            if (IsFailed(response, () => $"{classCode} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}"))
                return;

            // Assets with a zero total are skipped so empty currencies do not appear as money
            // limits.
            foreach (var balance in response.Data.Where(x => x.Total != 0))
            {
                // Total becomes both the current and the entry balance, and Available becomes
                // FreeMoney.
                _abstractTerminal.AddMoneyLimit(new MoneyLimit
                {
                    Account = GetKey(),
                    ClientCode = GetSecretKey(),
                    Currency = balance.Asset,
                    Balance = balance.Total,
                    EnterBalance = balance.Total,
                    FreeMoney = balance.Available,
                    Exchange = classCode
                });
            }
        }

        /// <summary>
        /// Only failures are reported; the order itself arrives through the private stream.
        /// </summary>
        public async Task PlaceOrderAsync(string symbol, HitBtcSide side, HitBtcAlgoOrderType typeOrder, double quantity, double? price,
            string clientOrderId, HitBtcTimeInForce? timeInForce = null, bool isPostOnly = false, CancellationToken token = default)
        {
            // Any order type other than Limit is sent as a market order.
            var futures = GetTypeMarket() == HitBtcTypeMarket.Futures;
            var type = typeOrder == HitBtcAlgoOrderType.Limit ? HitBtcOrderType.Limit : HitBtcOrderType.Market;
            // A missing price stays null, so market orders go out without one; values arrive as
            // doubles and are sent as decimals.
            var orderPrice = price.HasValue ? Convert.ToDecimal(price.Value) : (decimal?)null;
            var result = futures
                ? await _restPrivateService.PlaceFutureOrderAsync(symbol, side, type, Convert.ToDecimal(quantity), clientOrderId, orderPrice, timeInForce, isPostOnly, token)
                : await _restPrivateService.PlaceSpotOrderAsync(symbol, side, type, Convert.ToDecimal(quantity), clientOrderId, orderPrice, timeInForce, isPostOnly, token);

            // The result is used only to report failure, which also posts an order error under the
            // client order id or an empty string.
            IsFailed(result, () => SymbolText(futures ? _futures : _spot, LanguageBaseKeys.ErrorPlaceOrderKey, symbol), clientOrderId ?? string.Empty);
        }

        /// <summary>
        /// The exchange cancels by orderId alone; symbol and clientOrderId serve only for the
        /// failure message.
        /// </summary>
        public async Task CancelOrderAsync(string symbol, string orderId, string clientOrderId = null, CancellationToken token = default)
        {
            var futures = GetTypeMarket() == HitBtcTypeMarket.Futures;
            // The endpoint is chosen from the configured market, not from the symbol, so a symbol
            // from the other market goes to the wrong endpoint.
            var result = futures ? await _restPrivateService.CancelFutureOrderAsync(orderId, token) : await _restPrivateService.CancelSpotOrderAsync(orderId, token);

            IsFailed(result, () => SymbolText(futures ? _futures : _spot, LanguageBaseKeys.ErrorCancelOrderKey, symbol), clientOrderId ?? string.Empty);
        }

        #endregion
    }
}
