/*
 * Connects a broker's REST and streaming clients to an AbstractTerminal. Over REST it loads
 * instruments, the account, orders, balances and candle history; from streams it turns each
 * message into terminal queue entries or money-limit and position updates. GetInStruments fills
 * two lookup dictionaries that many other methods use to turn instrument uids into symbols and
 * back, so it should run before orders, balances or candles are loaded. GetAccountIdAsync must run
 * before order placement and the private subscriptions, which pass _accountId. Each stream reader
 * runs in the background until its read call returns, then sets IsLostConnection and clears its
 * reading flag.
 */
using Connector.Tinkoff.Enums;
using Connector.Tinkoff.Helpers;
using Connector.Tinkoff.Models;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table.TableClass;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Adapter;
using System.Threading;

namespace Connector.Tinkoff
{
    public class TinkoffWrapper
    {
        #region Field

        /// <summary>
        /// REST client built from the token; it serves the account id, orders, balances, candles,
        /// instruments, placement and cancellation.
        /// </summary>
        private readonly TinkoffRestApi _restApi;
       
        /// <summary>
        /// Streaming client, also built from the token, through which every subscription and stream
        /// read in this class goes.
        /// </summary>
        private readonly TinkoffSocketApi _restSocketApi;
        
        /// <summary>
        /// Receives user-visible text: stream status lines and failed order replies are posted
        /// here.
        /// </summary>
        private readonly QueueMessage _queueMessage;
        
        /// <summary>
        /// Receives all converted data: orders, deals, ticks and securities go to its queues, and
        /// balances and positions go through AddMoneyLimit and AddPosition.
        /// </summary>
        private readonly AbstractTerminal _abstractTerminal;
       
        private bool _isPriveConnect;
       
        /// <summary>
        /// The token is also used as the Account value on every money limit, position, order and
        /// deal this class creates.
        /// </summary>
        private string _token;

        /// <summary>
        /// Null until GetAccountIdAsync completes; it then becomes ClientCode on orders and deals
        /// and the account passed to private subscriptions and order placement.
        /// </summary>
        public string _accountId;

        /// <summary>
        /// Symbol-keyed lookup filled by GetInStruments; the first entry for each symbol is kept,
        /// and its InstrumentUid is the uid sent in candle and order requests.
        /// </summary>
        private Dictionary<string, TinKoffSymbol> _symbols;

        /// <summary>
        /// Uid-keyed lookup filled by GetInStruments, used to turn uids from REST and stream data
        /// into a symbol, class code and lot size; the first entry for each uid is kept.
        /// </summary>
        private Dictionary<string, TinKoffSymbol> _uId;

        #endregion

        #region Properties

        /// <summary>
        /// True while the public status and trade readers run; it stops SubscribeToPublicAsync from
        /// starting another pair, and any public reader sets it back to false when its read
        /// returns.
        /// </summary>
        public bool IsReadStream { get; set; }

        /// <summary>
        /// The same guard for the private readers started by SubscribeUserTradeAsync; any of them
        /// clears it when its read returns.
        /// </summary>
        public bool IsReadPrivateStream { get; set; }

        /// <summary>
        /// Set by any reader when its read returns, and cleared by SubscribeToPublicAsync after it
        /// subscribes.
        /// </summary>
        public bool IsLostConnection { get; set; }

        #endregion

        #region Event

        /// <summary>
        /// Raised with the order id of each user trade message in ReadOrdersDataStreamAsync; the
        /// constructor wires it to GetOrderState.
        /// </summary>
        event Action<string> _handleToGetOrderState;

        #endregion

        #region Ctor
        /// <summary>
        /// Both clients share the same token and the lookups start empty, so instruments and the
        /// account id must be loaded afterwards before uids or the account can be used.
        /// </summary>
        public TinkoffWrapper(
            string token,
            QueueMessage queueMessage,
            AbstractTerminal abstractTerminal,
            bool isPriveConnect
        )
        {
            _restApi = new(token);
            _restSocketApi = new(token);

            _queueMessage = queueMessage;
           
            _abstractTerminal = abstractTerminal;
            _isPriveConnect = isPriveConnect;
            _token = token;
            _symbols = new();
            _uId = new();
            _handleToGetOrderState += GetOrderState;
        }

        #endregion

        /// <summary>
        /// Call before order placement and SubscribeUserTradeAsync, which read _accountId; orders
        /// loaded earlier carry a null ClientCode.
        /// </summary>
        public  async Task GetAccountIdAsync()
        {
            _accountId = await _restApi.GetAccountId();
        }
       
        /// <summary>
        /// Loads open orders, then order history, then balances, one after another, each result
        /// going straight into the terminal.
        /// </summary>
        public async Task GetUserDataAsync()
        {
            await GetOpenOrdersAsync();
            await GetHistoryOrdersASync();
            await GetBalancesAsync();
        }

        public async Task GetBalancesAsync()
        {
            // The portfolio balance feeds both Balance and EnterBalance, while the currencies
            // balance is reported as FreeMoney.
            var model = await _restApi.GetBalanceAsync();
            _abstractTerminal.AddMoneyLimit(new MoneyLimit()
            {
                ClientCode = model.AccountId,
                Account = _token,
                Currency = model.BalancePortfolio.Currency.ToUpper(),
                Balance = model.BalancePortfolio.Balance,
                EnterBalance = model.BalancePortfolio.Balance,
                FreeMoney = model.BalanceCurrencies.Balance,
            });

            // For currency positions the upper-cased currency code stands in for the symbol; other
            // positions map their uid through _uId, and an unknown uid gives the default entry
            // with lot size 1.
            foreach (var item in model.Positions)
            {
                _abstractTerminal.AddPosition(new PositionSymbol()
                {
                    ClientCode = model.AccountId,
                    Account = _token,
                    ClassCode = GetSymbolByUid(item.InstrumentUid).ClassCode,
                    Symbol = item.InstrumentType != "currency" ?
                             GetSymbolByUid(item.InstrumentUid).Symbol : item.Currency.ToUpper(),
                    NameSymbol = item.InstrumentType != "currency" ?
                                 GetSymbolByUid(item.InstrumentUid).Symbol : item.Currency.ToUpper(),
                    EnterBalance = item.Qunaitty,
                    Balance = item.Qunaitty
                });
            };
        }

        /// <summary>
        /// History quantities are divided by the lot size to get lots, e.g. 30 units with a lot of
        /// 10 give Quantity 3, and with 10 executed QuantityRemaining is (30 - 10) / 10 = 2.
        /// </summary>
        public async Task GetHistoryOrdersASync()
        {
            var orders = await _restApi.GetHistoryOrdersAsync();
            if (orders.Any())
            {
                foreach (var item in orders)
                {
                    // An unknown uid gives the default entry with LotSize 1, so the divisions
                    // below keep the raw quantity and never divide by zero.
                    var symbol = GetSymbolByUid(item.IntrumentUid);
                    _abstractTerminal.QueueOrders.Enqueue(new Orders()
                    {
                        Status = TinkoffHelper.GetOrderStatusAlgo(item.Status),
                        OrderId = item.OrderId,
                        Account = _token,
                        ClientCode = _accountId,
                        ClassCode = symbol.ClassCode,
                        Quantity = item.Quantity / symbol.LotSize,
                        Price = item.Price,
                        QuantityRemaining = (item.Quantity - item.ExecutedQuantity) / symbol.LotSize,
                        UserId = item.ClientOrderId,
                        Symbol = symbol.Symbol,
                        Time = item.Time,
                        Operation = item.Side == TinkoffDirectionRalleTia.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                    });
                }
            }
        }

        /// <summary>
        /// Open orders take Quantity and QuantityRemaining as returned, with no lot-size division,
        /// e.g. 5 with 2 executed leaves 3.
        /// </summary>
        public async Task GetOpenOrdersAsync()
        {
            var orders = await _restApi.GetOpenOrdersAsync();
            if (orders.Any())
            {
                foreach (var item in orders)
                {
                    _abstractTerminal.QueueOrders.Enqueue(new Orders()
                    {
                        Status = TinkoffHelper.GetOrderStatusAlgo(item.Status),
                        OrderId = item.OrderId,
                        Account = _token,
                        ClientCode = _accountId,
                        ClassCode = GetSymbolByUid(item.IntrumentUid).ClassCode,
                        Quantity = item.Quantity,
                        Price = item.Price,
                        QuantityRemaining = (item.Quantity - item.ExecutedQuantity),
                        UserId = item.ClientOrderId,
                        Symbol = GetSymbolByUid(item.IntrumentUid).Symbol,
                        Time = item.Time,
                        Operation = item.Side == TinkoffDirectionRalleTia.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                    });
                }
            }
        }

        /// <summary>
        /// Downloads candles for one instrument between dateStart and dateEnd in windows no longer
        /// than the interval's request limit, skipping weekend days without a request, and returns
        /// only candles with non-zero volume.
        /// </summary>
        public async Task<Candles> DownloadCandlesAsync(AvalibleInstrumentsModel avalibleInstruments,
                                                         EnumTimeFrameDownLoad timeFrame,
                                                         DateTime dateStart,
                                                         DateTime dateEnd)
        {
            var currentInterval = TinkoffHelper.ConvertFromRalleTiaInterval(timeFrame);

            // edTime starts at dateStart and each window is added to its previous value, so
            // consecutive windows follow each other without gaps.
            var stTime = dateStart;
            var edTime = stTime;
            var klines = new List<TinkoffKlineModel>();
            var realStartTime = dateStart;
            var realEndTime = dateEnd;
            var candles = new Candles();

            // The loop ends on cancellation, a start at or past dateEnd, or the chunk end
            // reaching dateEnd.
            for (int i = 0; i < int.MaxValue; i++)
            {
                // IsCancelLoad is checked before each request, so a cancel stops at the next
                // window boundary while the candles already fetched are still filtered and
                // returned.
                if (avalibleInstruments.IsCancelLoad || stTime >= dateEnd)
                {
                    break;
                }

                // A weekend start moves to the start of the next day without a request.
                if (stTime.DayOfWeek == DayOfWeek.Saturday || stTime.DayOfWeek == DayOfWeek.Sunday)
                {
                    // Example: a start of Saturday 14:30 moves to Sunday 00:00, then on the next
                    // pass to Monday 00:00.
                    edTime = stTime.Date.AddDays(1);
                    stTime = edTime;
                    continue;
                }

                // Example: with a one-day limit and stTime at Monday 00:00, this window ends at
                // Tuesday 00:00.
                edTime = edTime.AddDays(TinkoffHelper.GetMaxDaysRequestCandle(currentInterval));

                // Clamping the last window to dateEnd is what lets the dateEnd == edTime check
                // below end the loop.
                if (edTime > dateEnd)
                {
                    edTime = dateEnd;
                }
                // The uid comes from the symbol lookup; an unknown symbol sends the default
                // entry's InstrumentUid.
                var response = await _restApi.GetCandlesAsync(GetUidBySymbol(avalibleInstruments.Symbol).InstrumentUid, currentInterval, stTime, edTime);
                // The start moves on to the chunk end even when the chunk is empty, so no request
                // covers more than the interval's maximum window.
                stTime = edTime;
                if (response.Any())
                {
                    klines.AddRange(response);
                    // Progress is reported only after windows that returned candles, using the new
                    // start time against the requested range.
                    avalibleInstruments.SetProgress(stTime, realStartTime, realEndTime);
                }

                if (dateEnd == edTime)
                {
                    break;
                }
            }

            // Keeps only candles whose start time is at or before dateEnd.
            klines = klines.Where(x => x.Time <= dateEnd).ToList();

            foreach (var item in klines)
            {
                // Zero-volume candles are left out, so the result can have gaps where no trades
                // happened.
                if (item.Volume != 0)
                {
                    candles.Candle.Add(new()
                    {
                        Close = item.Close,
                        High = item.High,
                        Open = item.Open,
                        Low = item.Low,
                        Volume = item.Volume,
                        TradeDateTime = item.Time
                    });
                }
            }

            // Progress is set to 100 even after a cancel, so the caller sees the load as finished.
            avalibleInstruments.ProgressUpdate = 100;

            return candles;
        }

        private async void GetOrderState(string orderId)
        {
        }

        #region Exchange methods

        /// <summary>
        /// Subscribes the instruments to status, then to trades, after fixed pauses, and starts the
        /// two public readers only when IsReadStream is false; IsLostConnection is cleared once the
        /// subscriptions are done.
        /// </summary>
        public async Task SubscribeToPublicAsync(IEnumerable<TinkoffRequestModel> instrumentsUid, bool isSubscribeToOrderBook = false)
        {
            // Waits 1.5 s before the status subscription, and 1 s between it and the trade
            // subscription.
            await Task.Delay(1500);

            await SubscribeToInfoStatusAsync(instrumentsUid);

            await Task.Delay(1000);

            await SubscribeToTradeAsync(instrumentsUid);

            if (!IsReadStream)
            {
                // The readers are started without awaiting so they run in the background; when
                // either returns it clears IsReadStream, letting a later call start readers again.
                _ = ReadInfoStatusDataStreamAsync();
                _ = ReadTradesDataStreamAsync();
                
                IsReadStream = true;
            }
           
            IsLostConnection = false;
        }

        public async Task SubscribeToInfoStatusAsync(IEnumerable<TinkoffRequestModel> instrumentsUid, bool isSubscribeToOrderBook = false)
        {
            await _restSocketApi.SubscribeToInfoStatusAsync(instrumentsUid);
        }

        /// <summary>
        /// Removes status, then trade subscriptions; the order book subscription is removed only
        /// when isSubscribeToOrderBook is true.
        /// </summary>
        public async Task UnsubscribeFromPublicAsync(IEnumerable<TinkoffRequestModel> instrumentsUid, bool isSubscribeToOrderBook = false)
        {
            await UnsubscribeFromInfoStatudAsync(instrumentsUid);
            await UnsubscribeFromTradeAsync(instrumentsUid);
            if (isSubscribeToOrderBook)
            {
                await UnsubscribeFromOrderBookAsync(instrumentsUid);
            }
        }

        public async Task SubscribeToTradeAsync(IEnumerable<TinkoffRequestModel> instrumentsUid)
        {
            await _restSocketApi.SubscribeToTradesAsync(instrumentsUid);
        }

        public async Task UnsubscribeFromTradeAsync(IEnumerable<TinkoffRequestModel> instrumentsUid)
        {
            await _restSocketApi.UnsubscribeFromTradesAsync(instrumentsUid);
        }

        public async Task SubscribeToOrderBookAsync(IEnumerable<TinkoffRequestModel> instrumentsUid)
        {
        }

        public async Task UnsubscribeFromOrderBookAsync(IEnumerable<TinkoffRequestModel> instrumentsUid)
        {
            await _restSocketApi.UnsubscribeFromOrderBookAsync(instrumentsUid, 20);
        }

        public async Task UnsubscribeFromInfoStatudAsync(IEnumerable<TinkoffRequestModel> instrumentsUid)
        {
            await _restSocketApi.UnsubscribeFromInfoStatusAsync(instrumentsUid);
        }

        /// <summary>
        /// Initialises the trade, status and order book streams on the streaming client.
        /// </summary>
        public void InitPublicStreams()
        {
            _restSocketApi.InitTradesStream();
            _restSocketApi.InitInfoStatusStream();
            _restSocketApi.InitOrderBookStream();
        }

        #region User Trade 

        /// <summary>
        /// Subscribes the account to user trades, order state, portfolio and positions using
        /// _accountId, so GetAccountIdAsync must have completed. The three private readers start
        /// only when IsReadPrivateStream is false.
        /// </summary>
        public void SubscribeUserTradeAsync()
        {
            _restSocketApi.SubscribeToUserTradeAsync(_accountId);
            _restSocketApi.SubscribeToOrderStateAsync(_accountId);
            _restSocketApi.SubscribeToPortfolioAsync(_accountId);
            _restSocketApi.SubscribeToPositionAsync(_accountId);

            if (!IsReadPrivateStream)
            {
                _ = ReadOrdersDataStreamAsync();
                _ = ReadPortfolioDataStreamAsync();
                _ = ReadOrdersStateDaraStreamAsync(); 
                IsReadPrivateStream = true;
            }
        }

        #endregion
        #endregion

        #region Read Stream

        /// <summary>
        /// Each status message becomes a Securities update; only the exact status NormalTrading
        /// counts as trading and open, and any other value as not trading and closed. The class
        /// code comes from the symbol lookup.
        /// </summary>
        public async Task ReadInfoStatusDataStreamAsync(CancellationToken token = default)
        {
            await _restSocketApi.ReadDataInfoStatusStreamAsync((infoStatus) =>
            {
                _abstractTerminal.QueueSecurities.Enqueue(new Securities()
                {
                    Symbol = infoStatus.Symbol,
                    ClassCode = GetUidBySymbol(infoStatus.Symbol).ClassCode,
                    IsTrade = infoStatus.Status == "NormalTrading" ? true : false,
                    TradingStatus = infoStatus.Status == "NormalTrading" ?
                                    LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey) :
                                    LanguageModel.GetString(LanguageBaseKeys.NotTradingStatusKey),
                    Status = infoStatus.Status == "NormalTrading" ?
                             LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey) :
                                    LanguageModel.GetString(LanguageBaseKeys.CloseStatusKey),
                });
                // Every status message is also posted as a text line with the symbol and raw
                // status.
                _queueMessage.PostMessage($"Symbol: {infoStatus.Symbol} | Status: {infoStatus.Status}");
            }, token);
               
                       
            IsLostConnection = true;
            IsReadStream = false;
        }
        
        /// <summary>
        /// Each trade becomes a Tick whose Volume is quantity times price, e.g. 5 at 120.5 gives
        /// 602.5. It also becomes a Securities update carrying the trade price as both last and
        /// close price.
        /// </summary>
        public async Task ReadTradesDataStreamAsync(CancellationToken token = default)
        {
            await _restSocketApi.ReadDataTradeStreamAsync((trade) =>
            {
                _abstractTerminal.QueueTicks.Enqueue(
                    new Tick()
                    {
                        Volume = trade.Quantity * trade.Price,
                        Qty = trade.Quantity,
                        Price = trade.Price,
                        TradeDateTime = trade.Time,
                        IsBuy = trade.Direction == TinkoffDirectionRalleTia.Buy,
                        Symbol = GetSymbolByUid(trade.InstrumkentUid).Symbol,
                        ClassCode = GetSymbolByUid(trade.InstrumkentUid).ClassCode
                    });
                _abstractTerminal.QueueSecurities.Enqueue(
                    new Securities()
                    {
                        ClosePrice = trade.Price,
                        LastPrice = trade.Price,
                        ClassCode = GetSymbolByUid(trade.InstrumkentUid).ClassCode,
                        Symbol = GetSymbolByUid(trade.InstrumkentUid).Symbol,
                        TimeLastChange = trade.Time,
                    });
            }, token);

            IsLostConnection = true;
            IsReadStream = false;
        }

        public async Task ReadOrderBookDataStreamAsync(CancellationToken token = default)
        {
            await _restSocketApi.ReadDataOrderBookStreamAsync((orderBook) =>
            {
                TinkoffDataTickersModel.Tickers.ContainsKey(orderBook.Symbol);
            }, token);

            // When the order book read returns, IsLostConnection is set and IsReadStream cleared,
            // as in the other public readers.
            IsLostConnection = true;
            IsReadStream = false;
        }

        /// <summary>
        /// Each order state message gives one Deal per trade it lists, then one Orders entry whose
        /// remaining quantity is quantity minus executed, e.g. 10 with 4 executed leaves 6. Symbol
        /// and class code come from the message itself, not from the lookups.
        /// </summary>
        public async Task ReadOrdersStateDaraStreamAsync(CancellationToken token = default)
        {
            await _restSocketApi.ReadDataOrderStateStreamAsync((order) =>
            {
                foreach (var item in order.Trades)
                {
                    _abstractTerminal.QueueDeals.Enqueue(new Deal()
                    {
                        Account = _token,
                        ClientCode = _accountId,
                        ClassCode = order.ClassCode,
                        Symbol = order.Symbol,
                        Operation = order.Side == TinkoffDirectionRalleTia.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                        Price = item.Price,
                        TradeId = item.TradeId,
                        OrderId = order.OrderId,
                        Quantity = item.Quantity,
                        Volume = item.Quantity * item.Price
                    });
                }

                _abstractTerminal.QueueOrders.Enqueue(new Orders()
                    {
                        Account = _token,
                        ClientCode = _accountId,
                        OrderId = order.OrderId,
                        Price = order.Price,
                        Quantity = order.Quantity,
                        QuantityRemaining = order.Quantity - order.ExecutedQuantity,
                        ClassCode = order.ClassCode,
                        Symbol = order.Symbol,
                        Time = order.Time,
                        Status = TinkoffHelper.GetOrderStatusAlgo(order.Status),
                        Operation = order.Side == TinkoffDirectionRalleTia.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                        UserId = order.ClientOrderId
                    });
            }, token);

            IsLostConnection = true;
            IsReadPrivateStream = false;
        }

        /// <summary>
        /// Each user trade message gives one Deal per listed trade, carrying only price, side and
        /// symbol; the class code comes from the shared ticker table, or is empty when the symbol
        /// is not there. The order id is then passed to the order-state handler.
        /// </summary>
        public async Task ReadOrdersDataStreamAsync(CancellationToken token = default)
        {
            await _restSocketApi.ReadDataUserTradesStreamAsync((trade) =>
            {
                foreach (var item in trade.Trades)
                {
                    _abstractTerminal.QueueDeals.Enqueue(new Deal()
                    {
                        Account = _token,
                        ClientCode = _accountId,
                        ClassCode = TinkoffDataTickersModel.Tickers.TryGetValue(trade.Symbol, out var ticker) ? ticker.ClassCode : string.Empty,
                        Symbol = trade.Symbol,
                        Operation = trade.OrderDirection == TinkoffDirectionRalleTia.Buy ? EnumOperation.Buy : EnumOperation.Sell,
                        Price = item.Price
                    });
                }

                _handleToGetOrderState?.Invoke(trade.OrderId);
            }, token);

            IsLostConnection = true;
            IsReadPrivateStream = false;
        }

        /// <summary>
        /// A portfolio message can carry four balances; each one with a non-empty currency becomes
        /// a money limit whose Balance and FreeMoney are both that balance. Positions are mapped as
        /// in GetBalancesAsync.
        /// </summary>
        public async Task ReadPortfolioDataStreamAsync(CancellationToken token = default)
        {
            await _restSocketApi.ReadDataPortfolioStreamAsync((data) =>
            {
                if (data.BalanceShares.Currency != string.Empty)
                {
                    _abstractTerminal.AddMoneyLimit(new MoneyLimit()
                    {
                        ClientCode = data.AccountId,
                        Account = _token,
                        Currency = data.BalanceShares.Currency.ToUpper(),
                        Balance = data.BalanceShares.Balance,
                        FreeMoney = data.BalanceShares.Balance
                    });
                }

                if (data.BalanceFutures.Currency != string.Empty)
                {
                    _abstractTerminal.AddMoneyLimit(new MoneyLimit()
                    {
                        ClientCode = data.AccountId,
                        Account = _token,
                        Currency = data.BalanceFutures.Currency.ToUpper(),
                        Balance = data.BalanceFutures.Balance,
                        FreeMoney = data.BalanceFutures.Balance
                    });
                }

                if (data.BalancePortfolio.Currency != string.Empty)
                {
                    _abstractTerminal.AddMoneyLimit(new MoneyLimit()
                    {
                        ClientCode = data.AccountId,
                        Account = _token,
                        Currency = data.BalancePortfolio.Currency.ToUpper(),
                        Balance = data.BalancePortfolio.Balance,
                        FreeMoney = data.BalancePortfolio.Balance
                    });
                }

                if (data.BalanceCurrencies.Currency != string.Empty)
                {
                    _abstractTerminal.AddMoneyLimit(new MoneyLimit()
                    {
                        ClientCode = data.AccountId,
                        Account = _token,
                        Currency = data.BalanceCurrencies.Currency.ToUpper(),
                        Balance = data.BalanceCurrencies.Balance,
                        FreeMoney = data.BalanceCurrencies.Balance
                    });
                }

                if (data.Positions.Any())
                {
                    foreach (var item in data.Positions)
                    {
                        _abstractTerminal.AddPosition(new PositionSymbol()
                        {
                            ClientCode = data.AccountId,
                            Account = _token,
                            ClassCode = GetSymbolByUid(item.InstrumentUid).ClassCode,
                            Symbol = item.InstrumentType != "currency" ?
                                     GetSymbolByUid(item.InstrumentUid).Symbol : item.Currency.ToUpper(),
                            NameSymbol = item.InstrumentType != "currency" ?
                                         GetSymbolByUid(item.InstrumentUid).Symbol : item.Currency.ToUpper(),
                            EnterBalance = item.Qunaitty,
                            Balance = item.Qunaitty
                        });
                    }
                }
            }, token);

            IsLostConnection = true;
            IsReadPrivateStream = false;
        }

        #endregion

        #region Transaction

        /// <summary>
        /// Maps shares and futures into Securities; only futures carry expiry and buy and sell
        /// margins, and MinStep and PointCost both take the price increment. The instrument uid is
        /// stored in Isin, which the lookups below key on.
        /// </summary>
        public async Task<IEnumerable<Securities>> GetInStruments(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            // Both requests start before either is awaited, so they run at the same time.
            var sharesTask = _restApi.GetShares();
            var futuresTask = _restApi.GetFutures();

            var shares = await sharesTask;
            var futures = await futuresTask;

            var securitiesList = new List<Securities>();

            securitiesList.AddRange(shares.Select(x =>
                new Securities()
                {
                    Symbol = x.Symbol,
                    ClassCode = x.ClassCode,
                    ShortName = x.Name,
                    Isin = x.InstrumentUid,
                    MinStep = x.PriceIncrement,
                    PointCost = x.PriceIncrement,
                    Accuracy = x.AccuracyPrice,
                    LotSize = x.Lot,
                    LotSizeAccuracy = x.AccuracyLot,
                    IsCrypto = false,
                    IsTrade = x.TradingStatus == "NormalTrading" ? true : false,
                    TradingStatus = x.TradingStatus == "NormalTrading" ?
                                    LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey) :
                                    LanguageModel.GetString(LanguageBaseKeys.NotTradingStatusKey),
                    Status = x.TradingStatus == "NormalTrading" ?
                             LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey) :
                             LanguageModel.GetString(LanguageBaseKeys.CloseStatusKey)
                }));

            securitiesList.AddRange(futures.Select(x =>
                 new Securities()
                 {
                     Symbol = x.Symbol,
                     ClassCode = x.ClassCode,
                     ShortName = x.Name,
                     Isin = x.InstrumentUid,
                     MinStep = x.PriceIncrement,
                     PointCost = x.PriceIncrement,
                     Accuracy = x.AccuracyPrice,
                     LotSize = x.Lot,
                     LotSizeAccuracy = x.AccuracyLot,
                     IsCrypto = false,
                     DateExpire = x.Expire,
                     GoBuy = x.MarginBuy,
                     GoSell = x.MarginSell,
                     IsTrade = x.TradingStatus == "NormalTrading" ? true : false,
                     TradingStatus = x.TradingStatus == "NormalTrading" ?
                                     LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey) :
                                     LanguageModel.GetString(LanguageBaseKeys.NotTradingStatusKey),
                     Status = x.TradingStatus == "NormalTrading" ?
                              LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey) :
                              LanguageModel.GetString(LanguageBaseKeys.CloseStatusKey)
                 }));

            // Fills both lookups; the ContainsKey checks keep the first instrument for a repeated
            // symbol or uid, and a repeated call adds only new keys.
            foreach (var item in securitiesList)
            {
                if (!_symbols.ContainsKey(item.Symbol))
                {
                    _symbols.Add(item.Symbol, new() { InstrumentUid = item.Isin, ClassCode = item.ClassCode, Symbol = item.Symbol, LotSize = item.LotSize});
                }

                if (!_uId.ContainsKey(item.Isin))
                {
                    _uId.Add(item.Isin, new() { InstrumentUid = item.Symbol, ClassCode = item.ClassCode, Symbol = item.Symbol, LotSize = item.LotSize });
                }
            }

            return securitiesList;
        }

        /// <summary>
        /// Resolves the symbol to its uid through the symbol lookup and places the order for
        /// _accountId; a failed response is not thrown but posted with the symbol and the error
        /// text, if any.
        /// </summary>
        public async Task PlaceOrderAsync(string symbol, string clientOrderId, TinkoffDirectionRalleTia side, TinkoffOrderType orderType, long quantity, decimal? price = null)
        {
            var response = await _restApi.PlaceOrderAsync
                (_accountId,
                GetUidBySymbol(symbol).InstrumentUid,
                side,
                orderType,
                quantity,
                price,
                clientOrderId);

            if (!response.IsSuccess)
            {
                _queueMessage.PostMessage($"Tinkoff: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)} {symbol}]: {response.TinkoffError?.Message}");
            }
        }

        /// <summary>
        /// Cancels by order id alone; a failed response is posted as a message instead of being
        /// thrown.
        /// </summary>
        public async Task CancelOrderAsync(string orderId)
        {
            var response = await _restApi.CancelOrderAsync(
                orderId);

            if (!response.IsSuccess)
            {
                _queueMessage.PostMessage($"Tinkoff: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} {orderId}]: {response.TinkoffError?.Message}");
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// An unknown symbol returns a new default entry instead of throwing, so callers read that
        /// entry's default values.
        /// </summary>
        private TinKoffSymbol GetUidBySymbol(string symbol)
        {
            if (_symbols.ContainsKey(symbol))
            {
                return _symbols[symbol];
            }
            return new();
        }

        /// <summary>
        /// An unknown uid returns a default entry with LotSize 1, so lot divisions in
        /// GetHistoryOrdersASync keep the raw quantity.
        /// </summary>
        private TinKoffSymbol GetSymbolByUid(string uId)
        {
            if (_uId.ContainsKey(uId))
            {
                return _uId[uId];
            }

            return new() { LotSize = 1 };
        }
        #endregion
    }
}
