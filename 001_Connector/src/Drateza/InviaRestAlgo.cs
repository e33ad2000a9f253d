/*
 * Turns calls on an injected REST service for one trading venue into the terminal's own models. It
 * loads the instrument list, downloads candles, reads orders, trades, balances and positions into
 * the terminal's queues and stores, and places or cancels orders. Results are mapped field by
 * field. Failed responses are posted as text to the message queue, and failed order actions are
 * also posted as error-order results keyed by an id. GetUserDataAsync runs the four account reads
 * one after another in a fixed order.
 */
using Adapter;
using Connector.Drateza.Heplers;
using Connector.Drateza.Interfaces;
using Connector.Drateza.Models;
using Connector.Json;
using Connector.Models;
using PRIVALIN.Resources;
using Invia.Net.Enums;
using Invia.Net.Objects.Models.Rest;
using BelbeNor;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Connector.Drateza
{
    /// <summary>
    /// Each instance stays bound to one service, terminal and message queue. Its methods report
    /// failed responses through the queue instead of throwing or returning a status.
    /// </summary>
    public class InviaRestAlgo
    {
        private readonly IRestService _restService;
        private readonly JsonClient _jsonClient;
        private AbstractTerminal _abstractTerminal;
        private QueueMessage _queueMessage;

        private readonly bool _isPrivate;
        private bool _firstLoad;
        /// <summary>
        /// Maps response error codes to display text. Lookups use Code.GetValueOrDefault(), so a
        /// null code is looked up as 0. When a code has no entry, the response's own Message is
        /// posted instead.
        /// </summary>
        private Dictionary<int, string> _errorsRestApiTranslate { get; set; }

        public InviaRestAlgo(IRestService restService, AbstractTerminal abstractTerminal, QueueMessage queueMessage, bool isPrivate)
        {
            _isPrivate = isPrivate;
            _jsonClient = new JsonClient();
            _restService = restService;
            _abstractTerminal = abstractTerminal;
            _queueMessage = queueMessage;
            _errorsRestApiTranslate = new Dictionary<int, string>();
        }

        public bool IsPrivate => _isPrivate;
        /// <summary>
        /// The token returned here is what the mapping methods below put into every Account field,
        /// while GetAccount's value goes into ClientCode.
        /// </summary>
        public string GetToken()
        {
            return _restService.GetToken();
        }

        public string GetAccount()
        {
            return _restService.GetAccount();
        }

        public async Task<IEnumerable<Securities>> GetTickersAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, bool updateFromServerNow = false)
        {
            // The flag is set to true before it is read, so the server request below runs on every
            // call, whatever the caller passes.
            updateFromServerNow = true;

            if (updateFromServerNow)
            {
                var infos = await _restService.GetTickersAsync(10000);

                // A failed response is only reported here. Mapping still goes ahead if Data is
                // present.
                if (!infos.IsSuccess)
                {
                    _queueMessage.PostMessage($"{nameof(Invia)}: (GetTickersAsync): {infos.Message}");
                }

                // Null Data gives an empty sequence rather than null, so callers can always
                // enumerate the result.
                if (infos.Data == null)
                {
                    return Array.Empty<Securities>();
                }

                // PointCost, GoBuy and GoSell are filled only for the "RFUD" board and are 0
                // otherwise. The filter keeps every instrument from other boards, and keeps "RFUD"
                // ones only if DateExpire is not earlier than the current UTC time. For example,
                // an "RFUD" instrument that expired yesterday is dropped, while a stock with a
                // past DateExpire is kept.
                var list = infos.Data.Select((x) =>
                {
                    return new Securities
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
                        IsTrade = x.TradingStatus == InviaTradingStatus.Enabled,
                        TradingStatus = x.TradingStatus == InviaTradingStatus.Enabled ? LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey) : LanguageModel.GetString(LanguageBaseKeys.NotTradingStatusKey),
                        Status = x.TradingStatus == InviaTradingStatus.Enabled ? LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey) : LanguageModel.GetString(LanguageBaseKeys.CloseStatusKey),
                    };
                }).Where((x) => (x.DateExpire >= DateTime.UtcNow && x.ClassCode == "RFUD") || (x.ClassCode != "RFUD")).ToList();

                // Overwrites InviaTickers.json in the current working directory with the mapped
                // list. The cache branch below reads that same path.
                _jsonClient.WriteToFile(Path.Combine(Environment.CurrentDirectory, "InviaTickers.json"), list);
                return list;
            }
            else
            {
                // The cached file is read at most once per instance. The flag is set before the
                // read, so a failed read is never retried and later calls get an empty sequence.
                if (!_firstLoad)
                {
                    _firstLoad = true;
                    var results = _jsonClient.ReadFromFile<IEnumerable<Securities>>(Path.Combine(Environment.CurrentDirectory, "InviaTickers.json"));

                    if (results.IsSuccess)
                    {
                        return results.Data;
                    }
                }

                return Array.Empty<Securities>();
            }
        }

        /// <summary>
        /// Converts the time frame to the venue's interval and collects candles with nonzero
        /// volume, with each timestamp shifted forward three hours. Failed requests are posted and
        /// skipped, so the result holds whatever was received, possibly nothing.
        /// </summary>
        public async Task<Candles> DownloadKlinesAsync(AvalibleInstrumentsModel avalibleInstrument, InviaExchange exchange, EnumTimeFrameDownLoad timeFrame, DateTime dateStart,
            DateTime dateEnd, CancellationToken token = default)
        {
            var currentInterval = InviaHelper.ConvertToInviaInterval(timeFrame);
            Candles candles = new Candles();

            var start = dateStart;
            var end = dateEnd;

            if (timeFrame == EnumTimeFrameDownLoad.Minutes1)
            {
                // The first window is at most three months long and never reaches past dateEnd.
                end = start.AddMonths(3);
                if (end > dateEnd)
                {
                    end = dateEnd;
                }

                // The loop walks the range in windows that share their edges. For dateStart 1 Jan
                // and dateEnd 15 Aug, it requests 1 Jan–1 Apr, 1 Apr–1 Jul and 1 Jul–15 Aug, then
                // stops because start equals dateEnd. If dateStart is not before dateEnd, no
                // request is made.
                while (start < dateEnd)
                {
                    var response = await _restService.GetCandlesAsync(avalibleInstrument.Symbol, exchange, currentInterval, start, end, null, token);

                    if (response.IsSuccess)
                    {
                        // Candles with zero volume are discarded before mapping.
                        candles.Candle.AddRange(response.Data.Where(x => x.Volume > 0).Select((x) =>
                        {
                            return new CandleModel
                            {
                                Close = x.Close,
                                Open = x.Open,
                                Low = x.Low,
                                High = x.High,
                                Volume = x.Volume,
                                TradeDateTime = x.Time.AddHours(3),
                            };
                        }).ToList());
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{nameof(Invia)} (GetCandlesAsync) [{avalibleInstrument.Symbol}]: {response.Message}");
                    }

                    // Progress is reported from the end of the window just requested, whether or
                    // not that request succeeded.
                    avalibleInstrument.SetProgress(end, dateStart, dateEnd);
                    // AddDays(0) leaves the value unchanged, so the next window starts exactly
                    // where this one ended.
                    start = end.AddDays(0);
                    // Once end has been clamped to dateEnd, the next start equals dateEnd and the
                    // loop ends after that window.
                    end = end.AddMonths(3);

                    if (end > dateEnd)
                    {
                        end = dateEnd;
                    }
                }
            }
            else
            {
                // Every time frame other than one minute is fetched in a single request over the
                // full dateStart–dateEnd range.
                var response = await _restService.GetCandlesAsync(avalibleInstrument.Symbol, exchange, currentInterval, start, end, null, token);

                if (response.IsSuccess)
                {
                    candles.Candle.AddRange(response.Data.Where(x => x.Volume > 0).Select((x) =>
                    {
                        return new CandleModel
                        {
                            Close = x.Close,
                            Open = x.Open,
                            Low = x.Low,
                            High = x.High,
                            Volume = x.Volume,
                            TradeDateTime = x.Time.AddHours(3),
                        };
                    }).ToList());
                }
                else
                {
                    _queueMessage.PostMessage($"{nameof(Invia)} (GetCandlesAsync) [{avalibleInstrument.Symbol}]: {response.Message}");
                }
            }

            // Progress is set to 100 on every path, including when all requests failed.
            avalibleInstrument.ProgressUpdate = 100;

            return candles;
        }

        /// <summary>
        /// New and PartiallyFilled both count as Active, Filled as Performed and Cancelled as
        /// Cancel. Any other status also falls back to Active.
        /// </summary>
        private EnumOrderStatus GetOrderStatus(InviaOrderStatus orderStatus)
        {
            switch (orderStatus)
            {
                case InviaOrderStatus.New:
                    return EnumOrderStatus.Active;
                case InviaOrderStatus.PartiallyFilled:
                    return EnumOrderStatus.Active;
                case InviaOrderStatus.Filled:
                    return EnumOrderStatus.Performed;
                case InviaOrderStatus.Cancelled:
                    return EnumOrderStatus.Cancel;
                default:
                    return EnumOrderStatus.Active;
            }
        }

        /// <summary>
        /// Each step is awaited before the next begins. A failed response in one step is posted or
        /// ignored inside that step, and the following steps still run.
        /// </summary>
        public async Task GetUserDataAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, CancellationToken token = default)
        {
            await GetOrdersAsync(InviaExchange.Default, token);
            await GetUserTradesAsync(InviaExchange.Default, token);
            await GetBalanceAsync(InviaExchange.Default, token);
            await GetPositionsAsync(InviaExchange.Default, token);
        }

        /// <summary>
        /// Orders are enqueued only when the response is successful and has data. A failed response
        /// is dropped here without posting a message.
        /// </summary>
        private async Task GetOrdersAsync(InviaExchange exchange, CancellationToken token = default)
        {
            var orders = await _restService.GetOrdersAsync(exchange, token);

            if (orders.IsSuccess && orders.Data != null)
            {
                foreach (var order in orders.Data)
                {
                    // Every returned order is enqueued whatever its status, with status mapped
                    // through GetOrderStatus and time shifted forward three hours.
                    _abstractTerminal.QueueOrders.Enqueue(new Orders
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
                        Operation = order.Side == InviaSide.Sell ? EnumOperation.Sell : EnumOperation.Buy,
                    });
                }
            }
        }

        private async Task GetUserTradesAsync(InviaExchange exchange, CancellationToken token = default)
        {
            var trades = await _restService.GetUserTradesAsync(exchange, token);

            // The method bails out only when both conditions hold: no data and not successful. A
            // failed response that still carries Data is processed, and a successful response with
            // null Data returns without processing.
            if (trades.Data == null && !trades.IsSuccess)
            {
                // The same lookup-or-Message pattern is used by the balance, position, place and
                // cancel methods below.
                if (_errorsRestApiTranslate.ContainsKey(trades.Code.GetValueOrDefault()))
                {
                    _queueMessage.PostMessage($"{nameof(Invia)}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)} {_errorsRestApiTranslate[trades.Code.GetValueOrDefault()]}");
                }
                else
                {
                    _queueMessage.PostMessage($"{nameof(Invia)}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)} {trades.Message}");
                }

                return;
            }

            // Reached when the response is successful but carries no data, which is treated as
            // having no trades.
            if (trades.Data == null)
            {
                return;
            }

            foreach (var trade in trades.Data)
            {
                // Volume is Quantity times Price, so 10 units at 250.5 give 2505. Here only Buy
                // maps to Buy and every other side becomes Sell, the reverse of the default used
                // for orders.
                _abstractTerminal.QueueDeals.Enqueue(new Deal
                {
                    Account = _restService.GetToken(),
                    ClientCode = _restService.GetAccount(),
                    ClassCode = trade.Board,
                    Operation = trade.Side == Enums.InviaDirection.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                    Symbol = trade.Symbol,
                    Price = trade.Price,
                    Quantity = trade.Quantity,
                    Volume = trade.Quantity * trade.Price,
                    OrderId = trade.OrderId,
                    TradeId = trade.TradeId,
                    DateTrade = trade.Timestamp.AddHours(3),
                });
            }
        }

        /// <summary>
        /// Adds one money limit per currency in the response, with the exchange name taken from the
        /// enum's ToString().
        /// </summary>
        private async Task GetBalanceAsync(InviaExchange exchange, CancellationToken token = default)
        {
            var result = await _restService.GetBalanceAsync(exchange, token);

            if (result.Data == null && !result.IsSuccess)
            {
                if (_errorsRestApiTranslate.ContainsKey(result.Code.GetValueOrDefault()))
                {
                    _queueMessage.PostMessage($"{nameof(Invia)}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)} {_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}");
                }
                else
                {
                    _queueMessage.PostMessage($"{nameof(Invia)}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)} {result.Message}");
                }

                return;
            }

            if (result.Data == null)
            {
                return;
            }

            // Balance and EnterBalance take the account-wide total result.Data.All for every
            // currency, while FreeMoney takes that currency's own Available. With two currencies
            // and All = 1000, both limits show a Balance of 1000.
            foreach (var balance in result.Data.Currencies)
            {
                _abstractTerminal.AddMoneyLimit(new MoneyLimit
                {
                    Account = _restService.GetToken(),
                    ClientCode = _restService.GetAccount(),
                    Currency = balance.Asset,
                    Balance = result.Data.All,
                    EnterBalance = result.Data.All,
                    FreeMoney = balance.Available,
                    Exchange = exchange.ToString(),
                });
            }
        }

        /// <summary>
        /// Adds one position per symbol with nonzero quantity, mapping the returned Portfolio into
        /// ClassCode.
        /// </summary>
        private async Task GetPositionsAsync(InviaExchange exchange, CancellationToken token = default)
        {
            var result = await _restService.GetPositionsAsync(exchange, token);

            if (result.Data == null && !result.IsSuccess)
            {
                if (_errorsRestApiTranslate.ContainsKey(result.Code.GetValueOrDefault()))
                {
                    _queueMessage.PostMessage($"{nameof(Invia)}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceivePositionsKey)} {_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}");
                }
                else
                {
                    _queueMessage.PostMessage($"{nameof(Invia)}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceivePositionsKey)} {result.Message}");
                }

                return;
            }

            // Positions with zero quantity are skipped so closed positions are not added to the
            // terminal.
            foreach (var p in result.Data.Where(x => x.Quantity != 0))
            {
                _abstractTerminal.AddPosition(new PositionSymbol
                {
                    Account = _restService.GetToken(),
                    ClientCode = _restService.GetAccount(),
                    ClassCode = p.Portfolio,
                    Symbol = p.Symbol,
                    NameSymbol = p.Symbol,
                    Balance = p.Quantity,
                    EnterBalance = p.Quantity,
                });
            }
        }

        /// <summary>
        /// Sends the order and returns nothing on success. Confirmation of a placed order is not
        /// produced here.
        /// </summary>
        public async Task PlaceOrderAsync(string symbol, string instrumentGroup, InviaSide side, InviaOrderType typeOrder,
            string clientOrderId, InviaTimeInForce timeInForce, double quantity, double? price = null, CancellationToken token = default)
        {
            // The double quantity is converted to decimal. A null price reaches the service as 0,
            // because the nullable value is boxed and Convert.ToDecimal(object) returns 0 for
            // null.
            var orderResult = await _restService.PlaceOrderAsync(symbol, instrumentGroup, side, typeOrder, Convert.ToDecimal(quantity), timeInForce,
                 Convert.ToDecimal(price), clientOrderId, token);

            // On failure, the same text goes both to the message log and to an error-order result,
            // so the order form can match it by client order id.
            if (!orderResult.IsSuccess)
            {
                if (_errorsRestApiTranslate.ContainsKey(orderResult.Code.GetValueOrDefault()))
                {
                    _queueMessage.PostMessage($"{nameof(Invia)}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: {_errorsRestApiTranslate[orderResult.Code.GetValueOrDefault()]}");
                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                    {
                        Message = $"{nameof(Invia)}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: {_errorsRestApiTranslate[orderResult.Code.GetValueOrDefault()]}",
                        Id = clientOrderId ?? string.Empty
                    });
                }
                else
                {
                    _queueMessage.PostMessage($"{nameof(Invia)}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: {orderResult.Message}");
                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                    {
                        Message = $"{nameof(Invia)}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: {orderResult.Message}",
                        Id = clientOrderId ?? string.Empty,
                    });
                }
            }
        }

        /// <summary>
        /// Cancels on the default exchange by exchange order id. As with placing, only failures
        /// produce output.
        /// </summary>
        public async Task CancelOrderAsync(long orderId, CancellationToken token = default)
        {
            var orderResult = await _restService.CancelOrderAsync(InviaExchange.Default, orderId, token);

            if (!orderResult.IsSuccess)
            {
                if (_errorsRestApiTranslate.ContainsKey(orderResult.Code.GetValueOrDefault()))
                {
                    _queueMessage.PostMessage($"{nameof(Invia)}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} {_errorsRestApiTranslate[orderResult.Code.GetValueOrDefault()]}");
                    // The error result is keyed by the exchange order id's string form, not by a
                    // client order id.
                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                    {
                        Message = $" {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} {_errorsRestApiTranslate[orderResult.Code.GetValueOrDefault()]}",
                        Id = orderId.ToString()!,
                    });
                }
                else
                {
                    _queueMessage.PostMessage($" {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} {orderResult.Message}");
                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                    {
                        Message = $" {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} {orderResult.Message}",
                        Id = orderId.ToString()!,
                    });
                }
            }
        }
    }
}
