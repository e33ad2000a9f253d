/*
 * Wraps an Alor REST service so a trading terminal can load instruments, historical candles, and
 * account state, and can place and cancel orders. Every call goes to the injected IRestService,
 * and its responses are converted into the terminal's table models. Account records are pushed
 * into the AbstractTerminal queues and limit collections; failures are reported as text through
 * the QueueMessage. GetUserDataAsync refreshes account state in a fixed order: orders, trades,
 * balance, then positions. Timestamps from the service are shifted forward three hours before the
 * terminal sees them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Adapter;
using Alor.Net.Enums;
using Alor.Net.Objects.Models.Rest;
using Connector.Alor.Heplers;
using Connector.Alor.Interfaces;
using Connector.Alor.Models;
using Connector.Json;
using Connector.Models;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using Deal = BelbeNor.Table.TableClass.Deal;

namespace Connector.Alor
{
    /// <summary>
    /// Holds no request state of its own. Each public call is an independent REST round trip whose
    /// result is either returned to the caller or pushed into the shared terminal and message queue
    /// passed to the constructor.
    /// </summary>
    public class AlorRestAlgo
    {
        /// <summary>
        /// Set once in the constructor and only exposed through IsPrivate; nothing else in this
        /// class reads it.
        /// </summary>
        private readonly bool _isPrivate;

        private readonly IRestService _restService;
        private AbstractTerminal _abstractTerminal;
        private QueueMessage _queueMessage;
        /// <summary>
        /// Used to save the ticker list to, and read it from, AlorTickers.json in the current
        /// working directory.
        /// </summary>
        private readonly JsonClient _jsonClient;
        /// <summary>
        /// Guards the cached-ticker read so that it happens at most once per instance.
        /// </summary>
        private bool _firstLoad = false;

        public AlorRestAlgo(IRestService restService, AbstractTerminal abstractTerminal, QueueMessage queueMessage, bool isPrivate)
        {
            _isPrivate = isPrivate;
            _jsonClient = new JsonClient();
            _restService = restService;
            _abstractTerminal = abstractTerminal;
            _queueMessage = queueMessage;
            // The translation map starts empty here; the error handlers look up response codes in
            // it, with a missing code treated as 0.
            _errorsRestApiTranslate = new Dictionary<int, string>();
        }

        public bool IsPrivate => _isPrivate;
        /// <summary>
        /// Maps numeric REST error codes to display text. When a code has no entry, the handlers
        /// fall back to the raw response Message.
        /// </summary>
        private Dictionary<int, string> _errorsRestApiTranslate { get; set; }

        public string GetToken()
        {
            return _restService.GetToken();
        }

        public string GetAccount()
        {
            return _restService.GetAccount();
        }

        public async Task<IEnumerable<Securities>> GetTickersAsync
            (List<AvalibleInstrumentsModel> avalibleInstrumentsModels, bool updateFromServerNow = false)
        {
            updateFromServerNow = true;
            if(updateFromServerNow)
            {
              // Requests up to 100000 instruments in a single call.
              var result = await _restService.GetTickersAsync(100000);

            // A failed call is reported, but processing still continues if Data was filled in.
            if (!result.IsSuccess)
                _queueMessage.PostMessage($"Alor: (GetTickersAsync): {result.Message}");

            if (result.Data == null)
                return Array.Empty<Securities>();

            // Fields that only make sense for futures (point cost and the buy and sell margins)
            // are copied only for the "RFUD" board and are 0 for every other board. IsTrade and
            // both localized status texts depend only on whether TradingStatus is Normal.
            var securities = result.Data.Select(x => new Securities
            {
                ClassCode = x.Board,
                Symbol = x.Symbol,
                ShortName = x.BaseAsset,
                BaseActive = x.BaseAsset,
                QuotesBasis = x.QuoteAsset,
                Accuracy = x.AccuracyPrice,
                LotSize = x.LotSize,
                LotSizeAccuracy = x.AccuracyLostSize,
                MinStep = x.MinStep,
                PointCost = x.Board == "RFUD" ? x.PriceStep : 0,
                Isin = x.Isin,
                GoBuy = x.Board == "RFUD" ? x.MarginBuy : 0,
                GoSell = x.Board == "RFUD" ? x.MarginSell : 0,
                MaxPrice = x.PriceMax,
                MinPrice = x.PriceMin,
                Volatility = x.Volatility,
                DateExpire = x.DateExpire,
                IsCrypto = false,
                IsTrade = x.TradingStatus == AlorTradingStatus.Normal,
                TradingStatus = x.TradingStatus == AlorTradingStatus.Normal
                                ? LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey)
                                : LanguageModel.GetString(LanguageBaseKeys.NotTradingStatusKey),
                Status = x.TradingStatus == AlorTradingStatus.Normal
                    ? LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey)
                    : LanguageModel.GetString(LanguageBaseKeys.CloseStatusKey)
            }).ToList();
            // Saves the freshly converted list so that the file-based branch below can serve it
            // without a server call.
            _jsonClient.WriteToFile<List<Securities>>(Path.Combine(Environment.CurrentDirectory, "AlorTickers.json"), securities);

            return securities;

            }
            else
            {
                // Only the first file read can return data; every later call on this path returns
                // an empty list.
                if (_firstLoad is false)
                {
                    _firstLoad = true;
                    var jsonResult =
                        _jsonClient.ReadFromFile<IEnumerable<Securities>>(Path.Combine(Environment.CurrentDirectory, "AlorTickers.json"));
                    if (jsonResult.IsSuccess)
                        return jsonResult.Data;
                }
                return Array.Empty<Securities>();
            }

        }

        public async Task<Candles> DownloadKlinesAsync(AvalibleInstrumentsModel avalibleInstrument,
            AlorExchange exchange, EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd,
            CancellationToken token = default)
        {
            // The requested timeframe is translated into the service's own interval value before
            // any request is made.
            var currentInterval = AlorHelper.ConvertToAlorInterval(timeFrame);

            var candles = new Candles();
            var timeStart = dateStart;
            var timeEnd = dateEnd;
            // Minute candles are fetched in three-month windows, and every other timeframe is
            // fetched in one request for the whole range.
            if (timeFrame == EnumTimeFrameDownLoad.Minutes1)
            {
                // The first window spans at most three months and never reaches past dateEnd.
                timeEnd = timeStart.AddMonths(3);
                if (timeEnd > dateEnd)
                    timeEnd = dateEnd;

                // Each window starts where the previous one ended. For example, dateStart Jan 1
                // and dateEnd Aug 15 give the windows Jan 1–Apr 1, Apr 1–Jul 1 and Jul 1–Aug 15,
                // and then the loop stops because timeStart equals dateEnd. If dateStart is not
                // before dateEnd, no request is made.
                while (timeStart < dateEnd)
                {
                    var result = await _restService.GetCandlesAsync(avalibleInstrument.Symbol, exchange,
                        currentInterval, timeStart, timeEnd,
                        ct: token);

                    // Bars with zero volume are dropped. A failed window is reported and skipped,
                    // so the loop moves on to the next window instead of stopping.
                    if (result.IsSuccess)
                        candles.Candle.AddRange(result.Data.Where(x => x.Volume > 0).Select(x => new CandleModel
                        {
                            Close = x.Close,
                            Open = x.Open,
                            Low = x.Low,
                            High = x.High,
                            Volume = x.Volume,
                            TradeDateTime = x.Time.AddHours(3)
                        }).ToList());
                    else
                        _queueMessage.PostMessage($"Alor (GetCandlesAsync) [{avalibleInstrument.Symbol}]: {result.Message}");

                    // Progress is reported against the end of the window just fetched, within the
                    // full requested range.
                    avalibleInstrument.SetProgress(timeEnd, dateStart, dateEnd);

                    timeStart = timeEnd.AddDays(0);
                    timeEnd = timeEnd.AddMonths(3);

                    if (timeEnd > dateEnd)
                        timeEnd = dateEnd;
                }
            }
            else
            {
                var result = await _restService.GetCandlesAsync(avalibleInstrument.Symbol, exchange,
                    currentInterval, timeStart, timeEnd,
                    ct: token);

                // Bars stamped exactly on midnight keep their time, and all others are shifted
                // forward three hours. For example, 00:00 stays 00:00 and 10:00 becomes 13:00.
                if (result.IsSuccess)
                    candles.Candle.AddRange(result.Data.Where(x => x.Volume > 0).Select(x => new CandleModel
                        {
                            Close = x.Close,
                            Open = x.Open,
                            Low = x.Low,
                            High = x.High,
                            Volume = x.Volume,
                            TradeDateTime = x.Time.Hour == 0 ? x.Time : x.Time.AddHours(3)
                        }).ToList());
                else
                    _queueMessage.PostMessage($"Alor (GetCandlesAsync) [{avalibleInstrument.Symbol}]: {result.Message}");
            }

            // Progress is forced to 100 at the end, even if some windows failed.
            avalibleInstrument.ProgressUpdate = 100;

            return candles;
        }

        /// <summary>
        /// Translates the service's order states into terminal states. Any state not listed here,
        /// not only Working, is shown as Active.
        /// </summary>
        private EnumOrderStatus GetOrderStatus(AlorOrderStatus orderStatus)
        {
            switch (orderStatus)
            {
                case AlorOrderStatus.Working:
                    return EnumOrderStatus.Active;

                case AlorOrderStatus.Canceled:
                    return EnumOrderStatus.Cancel;

                case AlorOrderStatus.Filled:
                    return EnumOrderStatus.Performed;

                case AlorOrderStatus.Rejected:
                    return EnumOrderStatus.Rejected;

                default:
                    return EnumOrderStatus.Active;
            }
        }

        /// <summary>
        /// The four requests run one after another, each awaited, and all of them are fixed to the
        /// MOEX exchange.
        /// </summary>
        public async Task GetUserDataAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels,
            CancellationToken token = default)
        {
            await GetOrdersAsync(AlorExchange.MOEX, token);
            await GetUserTradesAsync(AlorExchange.MOEX, token);
            await GetBalanceAsync(AlorExchange.MOEX, token);
            await GetPositionsAsync(AlorExchange.MOEX, token);
        }

        /// <summary>
        /// Every returned order is enqueued as a new terminal order record. On failure or null data
        /// nothing is enqueued and no message is posted.
        /// </summary>
        private async Task GetOrdersAsync(AlorExchange exchange, CancellationToken token = default)
        {
            var responseOrders = await _restService.GetOrdersAsync(exchange, token);

            if (responseOrders.IsSuccess && responseOrders.Data != null)
            {
                foreach (var order in responseOrders.Data)
                {
                    _abstractTerminal.QueueOrders.Enqueue(new BelbeNor.Table.TableClass.Orders
                    {
                        Status = GetOrderStatus(order.Status),
                        Account = _restService.GetToken(),
                        ClientCode = _restService.GetAccount(),
                        Quantity = order.Quantity,
                        QuantityRemaining = order.QuantityRemaining,
                        Price = order.Price,
                        OrderId = order.OrderId,
                        UserId = order.ClientOrderId,
                        Time = order.CreatedTime.AddHours(3),
                        Symbol = order.Symbol,
                        ClassCode = order.Board,
                        Operation = order.Side == AlorSide.Buy ? EnumOperation.Buy : EnumOperation.Sell
                    });
                }
            }
        }

        /// <summary>
        /// Converts each reported trade into a terminal Deal and enqueues it.
        /// </summary>
        private async Task GetUserTradesAsync(AlorExchange exchange, CancellationToken token = default)
        {
            var responseTrades = await _restService.GetUserTradesAsync(exchange, token);

            // An error is posted only when the call failed and returned no data. A successful call
            // with null data returns silently at the next check.
            if (responseTrades.Data == null && !responseTrades.IsSuccess)
            {
                if (_errorsRestApiTranslate.ContainsKey(responseTrades.Code.GetValueOrDefault()))
                    _queueMessage.PostMessage($"Alor: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)} {_errorsRestApiTranslate[responseTrades.Code.GetValueOrDefault()]}");
                else
                    _queueMessage.PostMessage($"Alor: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)} {responseTrades.Message}");

                return;
            }

            if (responseTrades.Data == null)
                return;
            
                foreach (var userTrade in responseTrades.Data)
                {
                    // Volume is the traded amount, quantity times price; for example, 10 at 250.5
                    // gives 2505.
                    _abstractTerminal.QueueDeals.Enqueue(new Deal
                    {
                        Account = _restService.GetToken(),
                        ClientCode = _restService.GetAccount(),
                        ClassCode = userTrade.Board,
                        Operation = userTrade.Side == Enums.AlorDirection.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                        Symbol = userTrade.Symbol,
                        Price = userTrade.Price,
                        Quantity = userTrade.Quantity,
                        Volume = userTrade.Quantity * userTrade.Price,
                        OrderId = userTrade.OrderId,
                        TradeId = userTrade.TradeId,
                        DateTrade = userTrade.Timestamp.AddHours(3)
                    });
                }
        }

        /// <summary>
        /// Adds one money limit per currency that the balance response lists.
        /// </summary>
        private async Task GetBalanceAsync(AlorExchange exchange, CancellationToken token = default)
        {
            var responseBalance = await _restService.GetBalanceAsync(exchange, token);

            if (responseBalance.Data == null && !responseBalance.IsSuccess)
            {
                if (_errorsRestApiTranslate.ContainsKey(responseBalance.Code.GetValueOrDefault()))
                    _queueMessage.PostMessage($"Alor: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)} {_errorsRestApiTranslate[responseBalance.Code.GetValueOrDefault()]}");
                else
                    _queueMessage.PostMessage($"Alor: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)} {responseBalance.Message}");


                return;
            }

            if (responseBalance.Data == null)
                return;
            
                // Balance and EnterBalance both take the account-wide total, so every currency row
                // carries the same total, while FreeMoney comes from that currency's own available
                // amount.
                foreach (var balanceCurrency in responseBalance.Data.Currencies)
                    _abstractTerminal.AddMoneyLimit(new MoneyLimit
                    {
                        Account = _restService.GetToken(),
                        ClientCode = _restService.GetAccount(),
                        Currency = balanceCurrency.Asset,
                        Balance = responseBalance.Data.All,
                        EnterBalance = responseBalance.Data.All,
                        FreeMoney = balanceCurrency.Available,
                        Exchange = exchange.ToString()
                    });
        }

        /// <summary>
        /// Adds a terminal position for each open holding.
        /// </summary>
        private async Task GetPositionsAsync(AlorExchange exchange, CancellationToken token = default)
        {
            var responsePositions = await _restService.GetPositionsAsync(exchange, token);

            if (responsePositions.Data == null && !responsePositions.IsSuccess)
            {
                if (_errorsRestApiTranslate.ContainsKey(responsePositions.Code.GetValueOrDefault()))
                    _queueMessage.PostMessage($"ALor: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceivePositionsKey)} {_errorsRestApiTranslate[responsePositions.Code.GetValueOrDefault()]}");
                else
                    _queueMessage.PostMessage($"Alor: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceivePositionsKey)} {responsePositions.Message}");


                return;
            }
            
                // Positions with zero quantity are skipped. ClassCode takes the position's
                // Portfolio value.
                foreach (var position in responsePositions.Data.Where(x => x.Quantity != 0.0))
                    _abstractTerminal.AddPosition(new PositionSymbol
                    {
                        Account = _restService.GetToken(),
                        ClientCode = _restService.GetAccount(),
                        ClassCode = position.Portfolio,
                        Symbol = position.Symbol,
                        NameSymbol = position.Symbol,
                        Balance = position.Quantity,
                        EnterBalance = position.Quantity
                    });
        }

        /// <summary>
        /// Sends a new order and reports only failures. A successful placement produces nothing
        /// here.
        /// </summary>
        public async Task PlaceOrderAsync(string symbol, string instrumentGroup, AlorSide side,
            AlorOrderType typeOrder,
            string clientOrderId, AlorTimeInForce timeInForce, double quantity, double? price = null,
            CancellationToken token = default)
        {
            // A null price becomes 0 because Convert.ToDecimal(object) returns zero for null. The
            // quantity is converted from double to decimal.
            var result = await _restService.PlaceOrderAsync(symbol, instrumentGroup, side, typeOrder,
                Convert.ToDecimal(quantity), timeInForce, Convert.ToDecimal(price),
                clientOrderId, token);

            if (!result.IsSuccess)
            {
                _queueMessage.PostMessage($"Alor: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: {result.Message}");
                // Besides the general message, an order-specific error is posted, keyed by the
                // client order id. A null id is replaced with an empty string so the Id is never
                // null.
                _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                {
                    Message = $"Alor: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: {result.Message}",
                    Id = clientOrderId ?? string.Empty
                });
            }
        }


        /// <summary>
        /// Cancels an order on MOEX only.
        /// </summary>
        public async Task CancelOrderAsync(long orderId, CancellationToken token = default)
        {
            // On failure the same text is posted twice: once as a general message and once as an
            // order error whose Id is the numeric order id as text.
            var result = await _restService.CancelOrderAsync(AlorExchange.MOEX, orderId, token);

            if (!result.IsSuccess)
            {
                _queueMessage.PostMessage($" {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} {result.Message}");
                _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                {
                    Message = $" {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} {result.Message}",
                    Id = orderId.ToString()
                });
            }
        }
    }
}
