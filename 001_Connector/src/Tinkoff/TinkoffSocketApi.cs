/*
 * Wraps the Tinkoff Invest gRPC API as a set of long-lived streams. The constructor opens duplex
 * market-data calls for trades and instrument status, and the Subscribe*Async account methods
 * start server-streaming calls for order trades, order states, portfolio and positions.
 * Subscription methods write one subscribe or unsubscribe request per instrument into a duplex
 * call, and the info-status pair also keeps a uid-to-symbol map in _tradesInstrumentsUid. Each
 * ReadData*Async method loops over one call's responses, turns protobuf messages into connector
 * models and hands each to a caller-supplied action. A reader dereferences its call field, so the
 * matching Init or Subscribe call must run first; the status and user-trade readers take symbols
 * from the map that SubscribeToInfoStatusAsync fills.
 */
using Connector.Logger;
using Connector.Logger.Models;
using Connector.Tinkoff.Enums;
using Connector.Tinkoff.Helpers;
using Connector.Tinkoff.Interfaces;
using Connector.Tinkoff.Models;

using Google.Protobuf.WellKnownTypes;

using Grpc.Core;

using System.Collections.Concurrent;

using Tinkoff.InvestApi;
using Tinkoff.InvestApi.V1;

namespace Connector.Tinkoff
{
    /// <summary>
    /// Implements ISocketApi over a single InvestApiClient; each time an Init or Subscribe method
    /// assigns a call field, the new call replaces the one stored there.
    /// </summary>
    public class TinkoffSocketApi : ISocketApi
    {
        #region Private Fields

        /// <summary>
        /// Shared client from which every stream below is opened.
        /// </summary>
        private readonly InvestApiClient _apiClient;

        /// <summary>
        /// Duplex market-data calls: requests are written to RequestStream and data is read from
        /// ResponseStream of the same call. Trades and info status get separate calls, so their
        /// subscriptions and responses never mix.
        /// </summary>
        private AsyncDuplexStreamingCall<MarketDataRequest, MarketDataResponse>? _streamTrades;
        private AsyncDuplexStreamingCall<MarketDataRequest, MarketDataResponse>? _streamOrderBook;
        private AsyncDuplexStreamingCall<MarketDataRequest, MarketDataResponse>? _streamInfoStatus;
        /// <summary>
        /// Server-streaming account calls; each stays null until its Subscribe method runs, and its
        /// reader uses the field with a null-forgiving operator, so the Subscribe call must come
        /// first.
        /// </summary>
        private AsyncServerStreamingCall<TradesStreamResponse>? _streamOrders;
        private AsyncServerStreamingCall<OrderStateStreamResponse>? _streamOrdersState;
        private AsyncServerStreamingCall<PortfolioStreamResponse>? _streamPortfolio;
        private AsyncServerStreamingCall<PositionsStreamResponse>? _streamPositions;

        /// <summary>
        /// Maps instrument uid to symbol and last trading status. Filled by
        /// SubscribeToInfoStatusAsync, emptied per uid by UnsubscribeFromInfoStatusAsync, and read
        /// by the status and user-trade readers, which may run on other threads than the
        /// subscription calls.
        /// </summary>
        private ConcurrentDictionary<string, TinkoffSymbolStatusModel> _tradesInstrumentsUid;
        /// <summary>
        /// Maps instrument uid to symbol for order-book snapshots; the order-book reader drops
        /// snapshots whose uid is absent, and UnsubscribeFromOrderBookAsync removes entries.
        /// </summary>
        private ConcurrentDictionary<string, TinkoffSymbolStatusModel> _orderBookInstrumentsUid;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// The string is the API access token passed to the client factory, not a cancellation
        /// token.
        /// </summary>
        public TinkoffSocketApi(string token)
        {
            _apiClient = InvestApiClientFactory.Create(token, false);

            // The Init methods only assign call fields and never read the maps, so opening streams
            // before the maps are created is harmless.
            InitTradesStream();

            InitOrderBookStream();

            InitInfoStatusStream();

            _tradesInstrumentsUid = new();

            _orderBookInstrumentsUid = new();
        }

        #endregion Public Constructors

        #region Public Methods

        public void InitTradesStream()
        {
            // A fresh duplex call; calling this again swaps in a new call, and subscriptions
            // written to the previous call are not carried over.
            _streamTrades = _apiClient.MarketDataStream.MarketDataStream();
        }

        public void InitOrderBookStream()
        {
        }

        public void InitInfoStatusStream()
        {
            // Separate duplex call used by the info-status subscribe, unsubscribe and read
            // methods.
            _streamInfoStatus = _apiClient.MarketDataStream.MarketDataStream();
        }

        public void SubscribeToUserTradeAsync(string accountId, CancellationToken token = default)
        {
            // Starts a server stream filtered to one account. The token governs the whole call, so
            // cancelling it ends ReadDataUserTradesStreamAsync with an exception.
            _streamOrders = _apiClient.OrdersStream.TradesStream(new() { Accounts = { accountId } }, cancellationToken: token);
        }

        public void SubscribeToOrderStateAsync(string accountId, CancellationToken token = default)
        {
            // Order-state stream for one account; read by ReadDataOrderStateStreamAsync.
            _streamOrdersState = _apiClient.OrdersStream.OrderStateStream(new OrderStateStreamRequest() { Accounts = { accountId } }, cancellationToken: token);
        }

        public void SubscribeToPortfolioAsync(string accountId, CancellationToken token = default)
        {
            // Portfolio stream for one account; read by ReadDataPortfolioStreamAsync.
            _streamPortfolio = _apiClient.OperationsStream.PortfolioStream(new() { Accounts = { accountId } }, cancellationToken: token);
        }

        public void SubscribeToPositionAsync(string accountId, CancellationToken token = default)
        {
            // Positions stream for one account; read by ReadDataPositionStreamAsync.
            _streamPositions = _apiClient.OperationsStream.PositionsStream(new() { Accounts = { accountId } }, cancellationToken: token);
        }

        /// <summary>
        /// Подписаться на инструмент для получения сделок
        /// </summary>
        /// <param name="instrumentsUid"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task SubscribeToTradesAsync(IEnumerable<TinkoffRequestModel> instrumentsUid, CancellationToken token = default)
        {
            // Sends one request per instrument instead of one batched request; an empty sequence
            // writes nothing. Neither uid map is updated here.
            foreach (var instrument in instrumentsUid)
            {
                // Each write is awaited before the next, because a gRPC request stream allows only
                // one pending write at a time.
                await _streamTrades?.RequestStream?.WriteAsync(new()
                {
                    SubscribeTradesRequest = new()
                    {
                        Instruments = { new TradeInstrument() { InstrumentId = instrument.InstrumentUid } },
                        SubscriptionAction = SubscriptionAction.Subscribe
                    }
                }, token);
            }
        }

        /// <summary>
        /// Отписаться от инструмента
        /// </summary>
        /// <param name="instrumentsUid"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task UnsubscribeFromTradesAsync(IEnumerable<TinkoffRequestModel> instrumentsUid, CancellationToken token = default)
        {
            // Mirrors SubscribeToTradesAsync with the Unsubscribe action, one request per
            // instrument.
            foreach (var instrument in instrumentsUid)
            {
                await _streamTrades?.RequestStream?.WriteAsync(new()
                {
                    SubscribeTradesRequest = new()
                    {
                        Instruments = { new TradeInstrument() { InstrumentId = instrument.InstrumentUid } },
                        SubscriptionAction = SubscriptionAction.Unsubscribe
                    }
                }, token);

            }
        }

        /// <summary>
        /// Подписаться на инструмент для получения стакана
        /// </summary>
        /// <param name="instrumentsUid"></param>
        /// <param name="depth"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task SubscribeToOrderBookAsync(IEnumerable<TinkoffRequestModel> instrumentsUid, int depth = 20, CancellationToken token = default)
        {

        }

        /// <summary>
        /// Отписаться от инструмента
        /// </summary>
        /// <param name="instrumentsUid"></param>
        /// <param name="depth"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task UnsubscribeFromOrderBookAsync(IEnumerable<TinkoffRequestModel> instrumentsUid, int depth = 20, CancellationToken token = default)
        {
            // The depth is sent with the unsubscribe request alongside the uid.
            foreach (var instrument in instrumentsUid)
            {
                await _streamOrderBook?.RequestStream?.WriteAsync(new()
                {
                    SubscribeOrderBookRequest = new()
                    {
                        Instruments =
                        {
                            new OrderBookInstrument()
                            {
                                InstrumentId = instrument.InstrumentUid,
                                Depth = depth
                            }
                        },
                        SubscriptionAction = SubscriptionAction.Unsubscribe
                    }
                }, token);

                // Removing the uid makes the order-book reader ignore any snapshots for it that
                // still arrive; a uid that was never mapped is left alone.
                if (_orderBookInstrumentsUid.ContainsKey(instrument.InstrumentUid))
                {
                    _orderBookInstrumentsUid.TryRemove(instrument.InstrumentUid, out _);
                }
            }
        }

        /// <summary>
        /// Подписаться на инструмент для получения статуса инструмента
        /// </summary>
        /// <param name="instrumentsUid"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task SubscribeToInfoStatusAsync(IEnumerable<TinkoffRequestModel> instrumentsUid, CancellationToken token = default)
        {
            // Subscribes one instrument per request and records its symbol so status and
            // user-trade messages, which carry only a uid, can be labelled.
            foreach (var instrument in instrumentsUid)
            {
                await _streamInfoStatus?.RequestStream?.WriteAsync(new()
                {
                    SubscribeInfoRequest = new()
                    {
                        Instruments = { new InfoInstrument() { InstrumentId = instrument.InstrumentUid } },
                        SubscriptionAction = SubscriptionAction.Subscribe
                    }
                }, token);

                // TryAdd keeps the first entry for a uid, so subscribing twice neither replaces
                // the symbol nor clears the last status. Status stays unset until the first status
                // message for the uid.
                if (!_tradesInstrumentsUid.ContainsKey(instrument.InstrumentUid))
                {
                    _tradesInstrumentsUid.TryAdd(instrument.InstrumentUid, new TinkoffSymbolStatusModel() { Symbol = instrument.Symbol });
                }
            }
        }

        /// <summary>
        /// Отписаться от инструмента
        /// </summary>
        /// <param name="instrumentsUid"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task UnsubscribeFromInfoStatusAsync(IEnumerable<TinkoffRequestModel> instrumentsUid, CancellationToken token = default)
        {
            // Unsubscribes each instrument and forgets its symbol.
            foreach (var instrument in instrumentsUid)
            {
                await _streamInfoStatus?.RequestStream?.WriteAsync(new()
                {
                    SubscribeInfoRequest = new()
                    {
                        Instruments = { new InfoInstrument() { InstrumentId = instrument.InstrumentUid } },
                        SubscriptionAction = SubscriptionAction.Unsubscribe
                    }
                }, token);

                // After removal, later status messages for the uid are skipped and user trades for
                // it get an empty symbol.
                if (_tradesInstrumentsUid.ContainsKey(instrument.InstrumentUid))
                {
                    _tradesInstrumentsUid.TryRemove(instrument.InstrumentUid, out _);
                }
            }
        }

        /// <summary>
        /// Слушаем поток стаканов
        /// </summary>
        /// <param name="handleOrderBook"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task ReadDataOrderBookStreamAsync(Action<TinkoffOrderBookRalleTiaModel> handleOrderBook, CancellationToken token = default)
        {
            // Any exception, including one raised by cancelling the token, ends the loop and is
            // logged; the caller must call the method again to resume reading.
            try
            {
                // ReadAllAsync yields responses until the server closes the call or the token is
                // cancelled; non-order-book responses on the same call are skipped.
                await foreach (var item in _streamOrderBook!.ResponseStream.ReadAllAsync(token))
                {
                    if (item.Orderbook is not null)
                    {
                        // The symbol comes only from _orderBookInstrumentsUid, so snapshots for
                        // unmapped uids are dropped rather than sent without a symbol.
                        if (_orderBookInstrumentsUid.ContainsKey(item.Orderbook.InstrumentUid))
                        {
                            // Quotation splits a price into whole Units and Nano billionths: Units
                            // 101 with Nano 250000000 gives 101 + 0.25 = 101.25 as a double. Asks
                            // and Bids are copied into lists in the order received.
                            handleOrderBook?.Invoke(new()
                            {
                                Symbol = _orderBookInstrumentsUid[item.Orderbook!.InstrumentUid].Symbol,
                                InstrumentUid = item.Orderbook.InstrumentUid,
                                Asks = item.Orderbook.Asks
                                                .Select(x => new TinkoffOrderBookEntryRalleTiaModel()
                                                {
                                                    Price = x.Price.Units + x.Price.Nano / Math.Pow(10, 9),
                                                    Quantity = x.Quantity
                                                })
                                                .ToList(),
                                Bids = item.Orderbook.Bids
                                                .Select(x => new TinkoffOrderBookEntryRalleTiaModel()
                                                {
                                                    Price = x.Price.Units + x.Price.Nano / Math.Pow(10, 9),
                                                    Quantity = x.Quantity
                                                })
                                                .ToList(),
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, with a UTC timestamp.
                ConnectorLogger.WriteLog(new()
                {
                    ActionName = "Error (ReadDataOrderBookStreamAsync)",
                    ActionTime = DateTime.UtcNow,
                    ExchangeName = "Tinkoff",
                    Message = $"{ex.Message}"
                });
            }
        }

        /// <summary>
        /// Слушаем поток сделок
        /// </summary>
        /// <param name="handleTrade"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task ReadDataTradeStreamAsync(Action<TinkoffTradeRalleTiaModel> handleTrade, CancellationToken token = default)
        {
            // Errors and cancellation end the loop and are logged, as in the order-book reader.
            try
            {
                // Every response on the trades call passes through here; only those carrying a
                // Trade reach the handler.
                await foreach (var item in _streamTrades!.ResponseStream.ReadAllAsync(token))
                {
                    if (item.Trade is not null)
                    {
                        // Only Sell maps to Sell; Buy and any other direction value map to Buy.
                        // Time comes from a protobuf Timestamp, so ToDateTime yields a UTC
                        // DateTime.
                        handleTrade?.Invoke(new TinkoffTradeRalleTiaModel()
                        {
                            Direction = item.Trade.Direction == TradeDirection.Sell ? TinkoffDirectionRalleTia.Sell : TinkoffDirectionRalleTia.Buy,
                            InstrumkentUid = item.Trade.InstrumentUid,
                            Price = item.Trade.Price.Units + item.Trade.Price.Nano / Math.Pow(10, 9),
                            Quantity = item.Trade.Quantity,
                            Time = item.Trade.Time.ToDateTime(),
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged with the method name so trade-stream failures can be told apart from
                // other readers.
                ConnectorLogger.WriteLog(new()
                {
                    ActionName = "Error (ReadDataTradeStreamAsync)",
                    ActionTime = DateTime.UtcNow,
                    ExchangeName = "Tinkoff",
                    Message = $"{ex.Message}"
                });
            }
        }

        /// <summary>
        /// Слушаем поток информации о статусе инструментов
        /// </summary>
        /// <param name="handleInfoStatus"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task ReadDataInfoStatusStreamAsync(Action<TinkoffSymbolStatusModel> handleInfoStatus, CancellationToken token = default)
        {
            // Status updates are logged on failure like the other market-data readers.
            try
            {
                await foreach (var item in _streamInfoStatus!.ResponseStream.ReadAllAsync(token))
                {
                    // Status messages for uids not added by SubscribeToInfoStatusAsync are
                    // ignored.
                    if (item.TradingStatus is not null && _tradesInstrumentsUid.ContainsKey(item.TradingStatus.InstrumentUid))
                    {
                        // The stored status is updated before the handler runs, so the map already
                        // holds the new value when the handler sees it.
                        _tradesInstrumentsUid[item.TradingStatus.InstrumentUid].Status = item.TradingStatus.TradingStatus_.ToString();

                        // The handler gets a new model rather than the stored entry, so changing
                        // it does not alter the map.
                        handleInfoStatus?.Invoke(new()
                        {
                            Symbol = _tradesInstrumentsUid[item.TradingStatus.InstrumentUid].Symbol,
                            Status = item.TradingStatus.TradingStatus_.ToString()
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                ConnectorLogger.WriteLog(new()
                {
                    ActionName = "Error (ReadDataInfoStatusStreamAsync)",
                    ActionTime = DateTime.UtcNow,
                    ExchangeName = "Tinkoff",
                    Message = $"{ex.Message}"
                });
            }
        }

        /// <summary>
        /// Слушаем поток информации о статусе заявок 
        /// </summary>
        /// <param name="handleOrder"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task ReadDataOrderStateStreamAsync(Action<TinKoffOrder> handleOrder, CancellationToken token = default)
        {
            // Any exception ends the loop and is discarded without a log entry, unlike the logging
            // readers.
            try
            {
                await foreach (var item in _streamOrdersState!.ResponseStream.ReadAllAsync(token))
                {
                    // Order states with an empty client code are skipped.
                    if (item.OrderState is not null && item.OrderState.ClientCode != string.Empty)
                    {
                        // Buy maps to Buy and every other direction to Sell. Trades is a lazy
                        // Select, so it is evaluated each time the handler enumerates it. Quantity
                        // and ExecutedQuantity are counted in lots.
                        handleOrder?.Invoke(new TinKoffOrder()
                        {
                            Symbol = item.OrderState.Ticker,
                            ClassCode = item.OrderState.ClassCode,
                            IntrumentUid = item.OrderState.InstrumentUid,
                            Side = item.OrderState.Direction == OrderDirection.Buy ? TinkoffDirectionRalleTia.Buy : TinkoffDirectionRalleTia.Sell,
                            OrderId = item.OrderState.OrderId,
                            Quantity = item.OrderState.LotsRequested,
                            ExecutedQuantity = item.OrderState.LotsExecuted,
                            ClientOrderId = item.OrderState.OrderRequestId,
                            Currency = item.OrderState.Currency,
                            OrderType = TinkoffHelper.GetOrderType(item.OrderState.OrderType),
                            Price = item.OrderState.OrderPrice.Units + item.OrderState.OrderPrice.Nano / Math.Pow(10, 9),
                            Status = TinkoffHelper.GetOrderStatus(item.OrderState.ExecutionReportStatus),
                            Trades = item.OrderState.Trades.Select(x => new TinkoffUserTrade()
                            {
                                Price = x.Price.Units + x.Price.Nano / Math.Pow(10, 9),
                                Quantity = x.Quantity,
                                TradeTime = x.DateTime.ToDateTime(),
                                TradeId = x.TradeId,
                            })
                        });
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads executions for the account given to SubscribeToUserTradeAsync. The symbol is taken
        /// from the map; an instrument uid not in the map gives an empty symbol.
        /// </summary>
        public async Task ReadDataUserTradesStreamAsync(Action<TinkoffUserTradeRalleTiaModel> handleOrder, CancellationToken token = default)
        {
            // Errors and cancellation end the loop and are logged.
            try
            {
                // Requires SubscribeToUserTradeAsync to have set _streamOrders.
                await foreach (var item in _streamOrders!.ResponseStream.ReadAllAsync(token))
                {
                    if (item.OrderTrades is not null)
                    {
                        // TryGetValue avoids a KeyNotFoundException for uids not added through
                        // SubscribeToInfoStatusAsync. Buy maps to Buy and every other direction to
                        // Sell, and Trades is projected lazily.
                        handleOrder?.Invoke(new TinkoffUserTradeRalleTiaModel()
                        {
                            Symbol = _tradesInstrumentsUid.TryGetValue(item.OrderTrades.InstrumentUid, out var symbolStatus) ? symbolStatus.Symbol : string.Empty,
                            AccountId = item.OrderTrades.AccountId,
                            CreatedTime = item.OrderTrades.CreatedAt.ToDateTime(),
                            InstrumentUid = item.OrderTrades.InstrumentUid,
                            OrderDirection = item.OrderTrades.Direction == OrderDirection.Buy ? TinkoffDirectionRalleTia.Buy : TinkoffDirectionRalleTia.Sell,
                            OrderId = item.OrderTrades.OrderId,
                            Trades = item.OrderTrades.Trades.Select(x => new TinkoffTrades()
                            {
                                Price = x.Price.Units + x.Price.Nano / Math.Pow(10, 9),
                                Quantity = x.Quantity,
                                Time = x.DateTime.ToDateTime(),
                                TradeId = x.TradeId,
                            })
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged with the method name and exception message.
                ConnectorLogger.WriteLog(new()
                {
                    ActionName = "Error (ReadDataUserTradesStreamAsync)",
                    ActionTime = DateTime.UtcNow,
                    ExchangeName = "Tinkoff",
                    Message = $"{ex.Message}"
                });
            }
        }

        /// <summary>
        /// Reads portfolio snapshots for the account passed to SubscribeToPortfolioAsync; requires
        /// that call to have run first.
        /// </summary>
        public async Task ReadDataPortfolioStreamAsync(Action<TinkoffPortfolioModel> handlePortfolio, CancellationToken token = default)
        {
            // Any exception ends the loop and is discarded without logging.
            try
            {
                await foreach (var item in _streamPortfolio!.ResponseStream.ReadAllAsync(token))
                {
                    if (item.Portfolio is not null)
                    {
                        // A missing total is replaced by a default-constructed balance model
                        // instead of null, so the handler can read every balance property. Each
                        // total uses the Units + Nano/10^9 conversion, e.g. Units 5 with Nano
                        // 500000000 gives 5.5.
                        handlePortfolio?.Invoke(new TinkoffPortfolioModel()
                        {
                            AccountId = item.Portfolio.AccountId,
                            BalanceCurrencies = item.Portfolio.TotalAmountCurrencies == null ? new() : new()
                            {
                                Currency = item.Portfolio.TotalAmountCurrencies.Currency,
                                Balance = item.Portfolio.TotalAmountCurrencies.Units + item.Portfolio.TotalAmountCurrencies.Nano / Math.Pow(10, 9)
                            },
                            BalanceFutures = item.Portfolio.TotalAmountFutures == null ? new() : new()
                            {
                                Currency = item.Portfolio.TotalAmountFutures.Currency,
                                Balance = item.Portfolio.TotalAmountFutures.Units + item.Portfolio.TotalAmountFutures.Nano / Math.Pow(10, 9)
                            },
                            BalancePortfolio = item.Portfolio.TotalAmountPortfolio == null ? new() : new()
                            {
                                Currency = item.Portfolio.TotalAmountPortfolio.Currency,
                                Balance = item.Portfolio.TotalAmountPortfolio.Units + item.Portfolio.TotalAmountPortfolio.Nano / Math.Pow(10, 9)
                            },
                            BalanceShares = item.Portfolio.TotalAmountShares == null ? new() : new()
                            {
                                Currency = item.Portfolio.TotalAmountShares.Currency,
                                Balance = item.Portfolio.TotalAmountShares.Units + item.Portfolio.TotalAmountShares.Nano / Math.Pow(10, 9)
                            },
                            Positions = item.Portfolio.Positions == null ? Array.Empty<TinkoffPosition>() : item.Portfolio.Positions.Select(x => new TinkoffPosition()
                            {
                                Currency = x.CurrentPrice.Currency,
                                InstrumentUid = x.InstrumentUid,
                                Price = x.CurrentPrice.Units + x.CurrentPrice.Nano / Math.Pow(10, 9),
                                Qunaitty = x.QuantityLots.Units + x.QuantityLots.Nano / Math.Pow(10, 9),
                                Blocked = x.BlockedLots == null ? 0.0 : x.BlockedLots.Units + x.BlockedLots.Nano / Math.Pow(10, 9),
                                InstrumentType = x.InstrumentType,
                            }),
                        });
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Has no try block, so stream errors and cancellation exceptions reach the caller instead
        /// of being logged.
        /// </summary>
        public async Task ReadDataPositionStreamAsync(Action<TinkoffPositionModel> handlePosition, CancellationToken token = default)
        {
            await foreach (var item in _streamPositions!.ResponseStream.ReadAllAsync(token))
            {
                if (item.Position is not null)
                {
                    // All four collections are lazy Select projections evaluated when the handler
                    // enumerates them. Futures, securities and options take Balance and Blocked
                    // directly, while money values are converted through decimal to double.
                    handlePosition?.Invoke(new TinkoffPositionModel()
                    {
                        AccountId = item.Position.AccountId,
                        FuturesMoney = item.Position.Futures.Select(x => new TinkoffFuturesMoney() { Available = x.Balance, Blocked = x.Blocked, InstrumentUid = x.InstrumentUid }),
                        SecuritiesMoney = item.Position.Securities.Select(x => new TinkoffSecuritiesMoney() { Available = x.Balance, Blocked = x.Blocked, InstrumentUid = x.InstrumentUid }),
                        OptionsMoney = item.Position.Options.Select(x => new TinkoffOptionsMoney() { Available = x.Balance, Blocked = x.Blocked, InstrumentUid = x.InstrumentUid }),
                        PositionMoney = item.Position.Money.Select(x => new TinkoffPositionMoney() { Available = (double)(decimal)x.AvailableValue, Blocked = (double)(decimal)x.BlockedValue })

                    });
                }
            }
        }

        #endregion Public Methods
    }
}
