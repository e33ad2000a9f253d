/*
 * Wraps an exchange's public and private REST services and turns their replies into the terminal's
 * own models and message queue. Account sync runs through GetUserDataAsync, which pulls recent
 * orders with their trades into the terminal's order and deal queues, then pulls balances and
 * positions into money limits and positions. Placing and cancelling orders report back only on
 * failure, posting a text message and an error-order record to the shared message queue.
 * Instrument lists come from a local JSON file, and candle downloads are converted and then marked
 * complete on the requested instrument. Every failure message first tries to translate the reply
 * code through the error dictionary and otherwise uses the reply's own message text.
 */
using Adapter;
using Connector.CryptoExchanges.Freedom.Enums;
using Connector.CryptoExchanges.Freedom.Interfaces;
using Connector.CryptoExchanges.Freedom.Models;
using Connector.Json;
using Connector.Models;
using PRIVALIN.Resources;
using Freedom.Net.Enums;
using BelbeNor;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using System.Collections.Concurrent;
using System.IO;

namespace Connector.CryptoExchanges.Freedom
{
    public class FreedomRest
    {
        /// <summary>
        /// Public endpoints for session id, tickers and candles. It is the only service the
        /// single-argument constructor sets.
        /// </summary>
        private readonly IRestPublicService? _restPublicService;

        /// <summary>
        /// Private endpoints for account, orders and key lookups. The public-only constructor
        /// leaves it null, and the two key getters then return an empty string.
        /// </summary>
        private readonly IRestPrivateService? _restPrivateService;

        /// <summary>
        /// Receives money limits and positions directly, and orders and deals through its queues.
        /// </summary>
        private AbstractTerminal _abstractTerminal;

        /// <summary>
        /// Destination for readable failure texts and for per-order error records keyed by client
        /// or exchange order id.
        /// </summary>
        private QueueMessage _queueMessage;

        private ConcurrentBag<FreedomExchangeInfo> _tickers;

        private readonly JsonClient _jsonClient;

        public FreedomRest(
            IRestPublicService restPublicService,
            IRestPrivateService restPrivateService,
            QueueMessage queueMessage,
            AbstractTerminal abstractTerminal)
        {
            _restPublicService = restPublicService;
            _restPrivateService = restPrivateService;
            _abstractTerminal = abstractTerminal;
            _queueMessage = queueMessage;
            _tickers = new ConcurrentBag<FreedomExchangeInfo>();
            _jsonClient = new JsonClient();

            InitErrorsDictionary();
        }

        /// <summary>
        /// Public-only instance: the private service, terminal and message queue stay unset, so it
        /// is meant for calls that touch just the public service, such as GetSid and
        /// DownloadKlinesAsync.
        /// </summary>
        public FreedomRest(IRestPublicService restPublicService)
        {
            _restPublicService = restPublicService;
            _tickers = new ConcurrentBag<FreedomExchangeInfo>();
            _jsonClient = new JsonClient();

            InitErrorsDictionary();
        }

        /// <summary>
        /// Maps a reply code to a readable text. InitErrorsDictionary builds it with no entries, so
        /// as built every lookup misses and messages carry the reply's own Message.
        /// </summary>
        private Dictionary<int, string> _errorsRestApiTranslate { get; set; }

        private void InitErrorsDictionary()
        {
            _errorsRestApiTranslate = new List<KeyValuePair<int, string>>()
            {
            }.ToDictionary(p => p.Key, p => p.Value);
        }

        /// <summary>
        /// Used as the exchange or class code on every record built here and as the prefix of every
        /// posted message.
        /// </summary>
        private readonly string _freedom = "Freedom";

        public string GetKey()
        {
            if (_restPrivateService == null)
            {
                return string.Empty;
            }

            return _restPrivateService.GetPublicKey();
        }

        public string GetSecretKey()
        {
            if (_restPrivateService == null)
            {
                return string.Empty;
            }

            return _restPrivateService.GetPrivateKey();
        }

        /// <summary>
        /// Returns the session id whenever the reply carries data and an empty string otherwise;
        /// the reply's success flag is not checked.
        /// </summary>
        public async Task<string> GetSid(string login, string password)
        {
            var result = await _restPublicService!.GetSidAsync(login, password);

            if (result.Data != null)
            {
                return result.Data;
            }

            return string.Empty;
        }

        /// <summary>
        /// Orders run first, over a window from two days before now to one day after, all in UTC.
        /// Account balances and positions follow once the order request has finished.
        /// </summary>
        public async Task GetUserDataAsync(CancellationToken token = default)
        {
            await GetOrdersAsync(DateTime.UtcNow.AddDays(-2), DateTime.UtcNow.AddDays(1), token);
            await GetAccountInfoAsync(token);
        }

        private async Task GetAccountInfoAsync(CancellationToken token = default)
        {
            // An unsuccessful reply or one without data adds nothing and posts no message, unlike
            // the order path.
            var result = await _restPrivateService!.GetAccountInformationAsync(token);

            if (result.IsSuccess && result.Data != null)
            {
                foreach (var balance in result.Data.Balances)
                {
                    // Account takes the public key and ClientCode the private key from the private
                    // service. Balance and EnterBalance both take the total, while FreeMoney takes
                    // the available amount.
                    _abstractTerminal.AddMoneyLimit(new MoneyLimit
                    {
                        Account = _restPrivateService.GetPublicKey(),
                        ClientCode = _restPrivateService.GetPrivateKey(),
                        Currency = balance.Currency,
                        Balance = balance.Total,
                        EnterBalance = balance.Total,
                        FreeMoney = balance.Available,
                        Exchange = _freedom,
                    });
                }

                foreach (var position in result.Data.Positions)
                {
                    // Quantity fills both Balance and EnterBalance, and the symbol doubles as the
                    // display name.
                    _abstractTerminal.AddPosition(new PositionSymbol
                    {
                        Account = _restPrivateService.GetPublicKey(),
                        ClientCode = _restPrivateService.GetPrivateKey(),
                        ClassCode = _freedom,
                        Symbol = position.Symbol,
                        NameSymbol = position.Symbol,
                        Balance = position.Quantity,
                        EnterBalance = position.Quantity,
                    });
                }
            }
        }

        private async Task GetOrdersAsync(DateTime startTime, DateTime endTime, CancellationToken token = default)
        {
            // Fetched orders and their trades are only queued on the terminal; consumers of
            // QueueOrders and QueueDeals do the merging.
            var result = await _restPrivateService!.GetOrdersAsync(startTime, endTime, token);

            if (result.IsSuccess && result.Data != null)
            {
                foreach (var order in result.Data)
                {
                    // UserId drops every "api:" occurrence from the client order id, so "api:42"
                    // becomes "42". Status maps Filled to Performed, Cancelled or Rejected to
                    // Cancel, and any other status to Active. Time also fills the accept time.
                    _abstractTerminal.QueueOrders.Enqueue(new Orders
                    {
                        Account = _restPrivateService.GetPublicKey(),
                        ClientCode = _restPrivateService.GetPrivateKey(),
                        ClassCode = _freedom,
                        Symbol = order.Symbol,
                        UserId = order.ClientOrderId.Replace("api:", string.Empty),
                        OrderId = order.OrderId.ToString(),
                        Price = order.Price,
                        Quantity = order.Quantity,
                        QuantityRemaining = order.QuantityRemaining,
                        Status = order.Status == FreedomOrderStatusAlgo.Filled ? EnumOrderStatus.Performed :
                            order.Status == FreedomOrderStatusAlgo.Cancelled ||
                            order.Status == FreedomOrderStatusAlgo.Rejected ? EnumOrderStatus.Cancel :
                            EnumOrderStatus.Active,
                        Time = order.Time,
                        Accepttime = order.Time,
                        Operation = order.Side == FreedomSideAlgo.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                    });

                    // Each trade becomes a deal linked to its parent through the parent order's
                    // id, not the trade's own order field.
                    foreach (var trade in order.Trades)
                    {
                        _abstractTerminal.QueueDeals.Enqueue(new Deal
                        {
                            Account = _restPrivateService.GetPublicKey(),
                            ClientCode = _restPrivateService.GetPrivateKey(),
                            ClassCode = _freedom,
                            Symbol = trade.Symbol,
                            Operation = trade.Side == FreedomSideAlgo.Buy ? EnumOperation.Buy : EnumOperation.Sell,

                            TradeId = trade.TradeId.ToString(),
                            OrderId = order.OrderId.ToString(),
                            Price = trade.Price,
                            Quantity = trade.Quantity,
                            Volume = trade.Volume,
                        });
                    }
                }
            }
            else
            {
                // A missing reply code becomes 0 through GetValueOrDefault, so a null code is
                // looked up as key 0.
                if (_errorsRestApiTranslate.ContainsKey(result.Code.GetValueOrDefault()))
                {
                    _queueMessage.PostMessage($"{_freedom} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}, {_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}");
                }
                else
                {
                    _queueMessage.PostMessage($"{_freedom} {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}, {result.Message}");
                }
            }
        }

        public async Task PlaceOrderAsync(
            string symbol,
            FreedomSideAlgo side,
            FreedomOrderTypeAlgo orderType,
            int quantity,
            decimal? price = default,
            string? clientOrderId = default,
            FreedomTimeInForceAlgo? timeInForce = default,
            CancellationToken token = default)
        {
            // A successful reply posts nothing; the new order's status reaches the terminal only
            // through a later order fetch.
            var result = await _restPrivateService!.PlaceOrderAsync(symbol, side, orderType, quantity, price, clientOrderId, timeInForce, token);

            if (!result.IsSuccess)
            {
                if (_errorsRestApiTranslate.ContainsKey(result.Code.GetValueOrDefault()))
                {
                    _queueMessage.PostMessage($"{_freedom} {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: {_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}");

                    // The error record's Id is the caller's clientOrderId, or an empty string when
                    // none was given, so listeners can match it to their request.
                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                    {
                        Message = $"{_freedom} {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: {_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}",
                        Id = clientOrderId ?? string.Empty,
                    });
                }
                else
                {
                    _queueMessage.PostMessage($"{_freedom} {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: {result.Message}");

                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                    {
                        Message = $"{_freedom} {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: {result.Message}",
                        Id = clientOrderId ?? string.Empty,
                    });
                }
            }
        }

        public async Task CancelOrderAsync(
            long orderId,
            CancellationToken token = default)
        {
            // Mirrors PlaceOrderAsync: only failures are reported, with the numeric order id as
            // the error record's Id.
            var result = await _restPrivateService!.CancelOrderAsync(orderId, token);

            if (!result.IsSuccess)
            {
                if (_errorsRestApiTranslate.ContainsKey(result.Code.GetValueOrDefault()))
                {
                    _queueMessage.PostMessage($"{_freedom} {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}");

                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                    {
                        Message = $"{_freedom} {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {_errorsRestApiTranslate[result.Code.GetValueOrDefault()]}",
                        Id = orderId.ToString() ?? string.Empty,
                    });
                }
                else
                {
                    _queueMessage.PostMessage($"{_freedom} {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {result.Message}");

                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                    {
                        Message = $"{_freedom} {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {result.Message}",
                        Id = orderId.ToString() ?? string.Empty,
                    });
                }
            }
        }

        public async Task<IEnumerable<Securities>> GetTickersAsync(int? quantity = 45000)
        {
            // Reads FreedomTickers.json from the process's current directory, so the result
            // depends on where the program was started. A failed read returns an empty array
            // instead of throwing.
            var result = _jsonClient.ReadFromFile<IEnumerable<Securities>>(Path.Combine(Environment.CurrentDirectory, "FreedomTickers.json"));

            if (result.IsSuccess)
            {
                return result.Data;
            }

            return Array.Empty<Securities>();
        }

        /// <summary>
        /// Each value in chunk is passed to the ticker endpoint together with qty, and results from
        /// all requests are pooled into one bag.
        /// </summary>
        private async Task<ConcurrentBag<FreedomExchangeInfo>> GetChunkSymbolsAsync(int qty, int[] chunk)
        {
            var tasks = new List<Task>();

            var lst = new ConcurrentBag<FreedomExchangeInfo>();

            foreach (var s in chunk)
            {
                // Requests start together; ConcurrentBag lets the continuations add items from
                // different threads at once. A null result adds nothing, while a faulted request
                // rethrows when Result is read, and WhenAll then surfaces that exception.
                tasks.Add(_restPublicService!.GetTickersAsync(qty, s).ContinueWith(x =>
                {
                    if (x.Result != null)
                    {
                        foreach (var freedomExchangeInfo in x.Result)
                        {
                            lst.Add(freedomExchangeInfo);
                        }
                    }
                }));
            }

            // Waiting for the continuation tasks, not the raw requests, ensures every item is in
            // the bag before it is returned.
            await Task.WhenAll(tasks);

            return lst;
        }

        public async Task<Candles> DownloadKlinesAsync(AvalibleInstrumentsModel avalibleInstrument, EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd, CancellationToken token = default)
        {
            // Converts the terminal's time frame into the exchange's interval value before the
            // request.
            var resolution = timeFrame.ConvertToFreedomInterval();
            var candles = new Candles();

            var result = await _restPublicService!.GetCandlesAsync(avalibleInstrument.Symbol, resolution, dateStart, dateEnd, token);

            if (result.IsSuccess)
            {
                // Candles with zero volume are dropped, and each kept candle's time is moved three
                // hours forward, so a 09:00 bar is stored as 12:00. On an unsuccessful reply the
                // returned set stays empty.
                candles.Candle.AddRange(result.Data!.Where(x => x.Volume > 0).Select(x => new CandleModel
                {
                    Close = x.Close,
                    Open = x.Open,
                    Low = x.Low,
                    High = x.High,
                    Volume = x.Volume,
                    TradeDateTime = x.Time.AddHours(3),
                }).ToList());
            }

            // Progress is set to 100 whether or not the download succeeded.
            avalibleInstrument.ProgressUpdate = 100;

            return candles;
        }
    }
}
