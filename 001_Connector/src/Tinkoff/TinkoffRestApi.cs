/*
 * Wraps the Tinkoff Invest API client to read accounts, portfolio, orders, instruments and
 * candles, and to place and cancel orders, turning each protobuf money or quotation value into a
 * double as Units plus Nano divided by 10^9. GetAccountId must run first: it stores the first
 * account's id in AccountId, which the portfolio, history, open-order, order-state and
 * single-argument cancel calls send with their requests. PlaceOrderAsync and the two-argument
 * CancelOrderAsync take the account id as a parameter instead. The order placement and
 * cancellation methods catch exceptions and return them as a failed TinkoffResultRequest with the
 * message; the query methods let exceptions reach the caller.
 */
using Connector.Tinkoff.Enums;
using Connector.Tinkoff.Helpers;
using Connector.Tinkoff.Models;
using Google.Protobuf.WellKnownTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Tinkoff.InvestApi;
using Tinkoff.InvestApi.V1;

namespace Connector.Tinkoff
{
    /// <summary>
    /// Each instance owns one API client built from its token, plus the account id cached by
    /// GetAccountId; no other state is kept between calls.
    /// </summary>
    public class TinkoffRestApi
    {
        /// <summary>
        /// Created once in the constructor and reused by every request of this instance.
        /// </summary>
        readonly InvestApiClient _apiClient;
        /// <summary>
        /// Written only by GetAccountId; until that call succeeds with at least one account it
        /// holds null, and the methods that read it pass that to their requests.
        /// </summary>
        private string AccountId { get; set; }
        public readonly string Token;

        public TinkoffRestApi(string token)
        {
            Token = token;
            // The client is built eagerly, so a wrong token surfaces on the first request rather
            // than here.
            _apiClient = InvestApiClientFactory.Create(Token, false);            
        }
        public async Task<string> GetAccountId()
        {
            // Only the first account in the response is used; any further accounts of the same
            // token are ignored.
            var resp = await _apiClient.Users.GetAccountsAsync();
            if (resp.Accounts.Any())
            {
                AccountId = resp.Accounts.First().Id;
                return AccountId;
            }
            // With no accounts the empty string is returned and AccountId keeps its previous
            // value.
            return string.Empty;
        }
        public async Task<TinkoffPortfolioModel> GetBalanceAsync()
        {
            var resp = await _apiClient.Operations.GetPortfolioAsync(new PortfolioRequest { AccountId = AccountId });

            // Units 1500 and Nano 250000000 give 1500 + 0.25 = 1500.25; the same conversion is
            // repeated for every amount below.
            var coinsB = new TinkoffBalanceCurrencies()
            {
                Balance = resp.TotalAmountCurrencies.Units + (resp.TotalAmountCurrencies.Nano / Math.Pow(10, 9)),
                Currency = resp.TotalAmountCurrencies.Currency
            };
            // Every balance part is tagged with the currency of the currencies total, not its own
            // field.
            var balanceShares = new TinkoffBalanceShares()
            {
                Balance = resp.TotalAmountShares.Units,
                Currency = resp.TotalAmountCurrencies.Currency
            };
            var balanceFutures = new TinkoffBalanceFutures()
            {
                Balance = resp.TotalAmountFutures.Units + (resp.TotalAmountFutures.Nano / Math.Pow(10, 9)),
                Currency = resp.TotalAmountCurrencies.Currency
            };
            var balancePortfolio = new TinkoffBalancePortfolio()
            {
                Balance = resp.TotalAmountPortfolio.Units + (resp.TotalAmountPortfolio.Nano / Math.Pow(10, 9)),
                Currency = resp.TotalAmountCurrencies.Currency
            };

            // A deferred Select: the positions are projected from the response again each time the
            // caller enumerates them.
            var positions = resp.Positions.Select(x => new TinkoffPosition()
            {
                Currency = x.CurrentPrice.Currency,
                InstrumentUid = x.InstrumentUid,
                Price = x.CurrentPrice.Units + x.CurrentPrice.Nano / Math.Pow(10, 9),
                Qunaitty = x.QuantityLots.Units + x.QuantityLots.Nano / Math.Pow(10, 9),
                Blocked = x.BlockedLots.Units + x.BlockedLots.Nano / Math.Pow(10, 9),
                InstrumentType = x.InstrumentType
            });

            return new TinkoffPortfolioModel()
            {
                AccountId = resp.AccountId,
                BalanceCurrencies = coinsB,
                BalanceFutures = balanceFutures,
                BalanceShares = balanceShares,
                BalancePortfolio = balancePortfolio,
                Positions = positions
            };
        }

        public async Task<IEnumerable<TinKoffOrder>> GetHistoryOrdersAsync()
        {
            // A single request returns at most 1000 operations; only that one page is mapped here.
            var historyTransactions = await _apiClient.Operations.GetOperationsByCursorAsync(new()
            {
                AccountId = AccountId,
                Limit = 1000
            });

            if (historyTransactions.Items.Any())
            {
                // Only buy and sell operations become orders; fees, dividends and other operation
                // types are dropped.
                return historyTransactions.Items.Where(x => x.Type == OperationType.Buy || x.Type == OperationType.Sell)
                    .Select(x =>
                    {
                        // The status is FILLED only when the operation is executed and the whole
                        // quantity is done. Canceled maps to CANCELED, and every other case maps
                        // to REJECTED.
                        return new TinKoffOrder()
                        {
                            IntrumentUid = x.InstrumentUid,
                            ExecutedQuantity = x.QuantityDone,
                            Quantity = x.Quantity,
                            Price = x.Price.Units + (x.Price.Nano / Math.Pow(10, 9)),
                            OrderId = x.Id,
                            Time = x.Date.ToDateTime(),
                            Side = x.Type == OperationType.Buy ? TinkoffDirectionRalleTia.Buy : TinkoffDirectionRalleTia.Sell,
                            Status = x.State == OperationState.Executed && x.QuantityDone == x.Quantity ? TinkoffOrderStatus.Filled :
                            x.State == OperationState.Canceled ? TinkoffOrderStatus.Canceled : TinkoffOrderStatus.Rejected,
                            Trades = x.TradesInfo is null ? Array.Empty<TinkoffUserTrade>() : x.TradesInfo.Trades.Select(s => new TinkoffUserTrade()
                            {
                                Price = s.Price.Units + (s.Price.Nano / Math.Pow(10, 9)),
                                Quantity = s.Quantity,
                                TradeId = s.Num,
                                TradeTime = s.Date.ToDateTime()
                            })
                        };
                    }).ToList();
            }
            // An empty page yields an empty array rather than null.
            return Array.Empty<TinKoffOrder>();
        }

        public async Task<IEnumerable<TinKoffOrder>> GetOpenOrdersAsync()
        {
            // Lists the orders still active on the cached account; quantities below are lots
            // requested and lots executed.
            var resp = await _apiClient.Orders.GetOrdersAsync(new GetOrdersRequest { AccountId = AccountId });
            if (resp.Orders.Any())
            {
                // The order's price is its initial security price, and each execution stage
                // becomes one trade entry.
                return resp.Orders.Select(x => new TinKoffOrder
                {
                    ClientOrderId = x.OrderRequestId,
                    IntrumentUid = x.InstrumentUid,
                    OrderType = TinkoffHelper.GetOrderType(x.OrderType),
                    Currency = x.Currency,
                    ExecutedQuantity = x.LotsExecuted,
                    Quantity = x.LotsRequested,
                    Price = x.InitialSecurityPrice.Units + (x.InitialSecurityPrice.Nano / Math.Pow(10, 9)),
                    OrderId = x.OrderId,
                    Time = x.OrderDate.ToDateTime(),
                    Side = x.Direction == OrderDirection.Buy ? TinkoffDirectionRalleTia.Buy : TinkoffDirectionRalleTia.Sell,
                    Status = TinkoffHelper.GetOrderStatus(x.ExecutionReportStatus),
                    Trades = x.Stages.Select(a => new TinkoffUserTrade()
                    {
                        Price = a.Price.Units + (a.Price.Nano / Math.Pow(10, 9)),
                        Quantity = a.Quantity,
                        TradeId = a.TradeId,
                        TradeTime = a.ExecutionTime.ToDateTime()
                    })
                }).ToList();
            }
                
            // With no active orders an empty array is returned rather than null.
            return Array.Empty<TinKoffOrder>();
        }

        /// <summary>
        /// Cancels on the given account rather than the cached one and returns the server's
        /// cancellation time on success.
        /// </summary>
        public async Task<TinkoffResultRequest<TinkoffCancelOrderModel>> CancelOrderAsync(string accountId, string orderId)
        {
            try
            {
                var resp = await _apiClient.Orders.CancelOrderAsync(new CancelOrderRequest()
                {
                    AccountId = accountId,
                    OrderId = orderId
                });

                // A response that is null leads past this block to the final failure result, which
                // carries no error message.
                if (resp is not null)
                {
                    return new TinkoffResultRequest<TinkoffCancelOrderModel>
                    {
                        IsSuccess = true,
                        Data = new TinkoffCancelOrderModel()
                        {
                            CancelOrderTime = resp.Time.ToDateTime()
                        }
                    };
                }
            }
            catch (Exception ex)
            {
                // Any exception from the call, such as a rejected or unknown order, is reported as
                // failure with its message instead of being thrown.
                return new TinkoffResultRequest<TinkoffCancelOrderModel>
                {
                    IsSuccess = false,
                    TinkoffError = new TinkoffError { Message = ex.Message }
                };
            }

            return new TinkoffResultRequest<TinkoffCancelOrderModel> { IsSuccess = false };
        }

        /// <summary>
        /// Quantity is passed to the order request as given. The price is sent as Units plus Nano.
        /// When price is null, it is 0. Orders are day orders, so they expire at the
        /// end of the trading session.
        /// </summary>
        public async Task<TinkoffResultRequest<TinkoffOrderRalleTiaModel>> PlaceOrderAsync(string accountId, string instrumentUid,
            TinkoffDirectionRalleTia orderSide, TinkoffOrderType orderType, long quantity, decimal? price = null, string? clientOrderId = null)
        {
            // Failures are returned, not thrown: an exception becomes IsSuccess false with its
            // message.
            try
            {
                // The decimal price is split into whole units and billionths: 123.45 gives Units
                // 123 and Nano (123.45 - 123) * 1000000000 = 450000000.
                var resp = await _apiClient.Orders.PostOrderAsync(new PostOrderRequest()
                {
                    AccountId = accountId,
                    InstrumentId = instrumentUid,
                    Direction = orderSide == TinkoffDirectionRalleTia.Buy ? OrderDirection.Buy : OrderDirection.Sell,
                    OrderType = orderType == TinkoffOrderType.Limit ? global::Tinkoff.InvestApi.V1.OrderType.Limit : global::Tinkoff.InvestApi.V1.OrderType.Market,
                    Quantity = quantity,
                    Price = new()
                    {
                        Units = (long)price.GetValueOrDefault(),
                        Nano = (int)((price.GetValueOrDefault() - (long)price.GetValueOrDefault()) * 1000000000m)
                    },
                    TimeInForce = TimeInForceType.Day,
                    OrderId = clientOrderId ?? Guid.NewGuid().ToString()
                });
                // Success carries no Data; the caller learns only that the request was accepted.
                if (resp is not null)
                {
                    return new TinkoffResultRequest<TinkoffOrderRalleTiaModel>
                    {
                        IsSuccess = true
                    };
                }
            }
            catch (Exception ex)
            {
                return new TinkoffResultRequest<TinkoffOrderRalleTiaModel>
                {
                    IsSuccess = false,
                    TinkoffError = new TinkoffError { Message = ex.Message }
                };
            }

            return new TinkoffResultRequest<TinkoffOrderRalleTiaModel> { IsSuccess = false };
        }

        /// <summary>
        /// Uses the cached AccountId, so GetAccountId must have run; any call that does not throw
        /// counts as success, and the response is not inspected.
        /// </summary>
        public async Task<TinkoffResultRequest<string>> CancelOrderAsync(string orderId)
        {
            try
            {
                var resp = await _apiClient.Orders.CancelOrderAsync(new CancelOrderRequest()
                {
                    AccountId = AccountId,
                    OrderId = orderId
                });
                return new TinkoffResultRequest<string>
                {
                    IsSuccess = true
                };
            }
            catch (Exception ex)
            {
                // As with the other cancel, an exception is returned as a failed result carrying
                // its message.
                return new TinkoffResultRequest<string>
                {
                    IsSuccess = false,
                    TinkoffError = new TinkoffError { Message = ex.Message }
                };
            }
        }

        /// <summary>
        /// Reads one order of the cached account; exceptions from the call reach the caller
        /// unchanged.
        /// </summary>
        public async Task<TinkoffOrderRalleTiaModel> GetOrderStateAsync(string orderId)
        {
            var resp = await _apiClient.Orders.GetOrderStateAsync(new()
            {
                AccountId = AccountId,
                OrderId = orderId,
            });
            if (resp is not null)
            {
                // Prices use the Units plus Nano conversion, quantities are lots, and the status
                // is translated by TinkoffHelper.GetOrderStatus.
                return new TinkoffOrderRalleTiaModel()
                {
                    Symbol = resp.Currency,
                    InstrumentUid = resp.InstrumentUid,
                    AveragePrice = resp.AveragePositionPrice.Units + (resp.AveragePositionPrice.Nano / Math.Pow(10, 9)),
                    Direction = resp.Direction == OrderDirection.Buy ? TinkoffDirectionRalleTia.Buy : TinkoffDirectionRalleTia.Sell,
                    ExcecutedOrderPrice = resp.ExecutedOrderPrice.Units + (resp.ExecutedOrderPrice.Nano / Math.Pow(10, 9)),
                    FilledQuantity = resp.LotsExecuted,
                    Quantity = resp.LotsRequested,
                    OrderId = resp.OrderId,
                    OrderRequestId = resp.OrderRequestId,
                    OrderStatus = TinkoffHelper.GetOrderStatus(resp.ExecutionReportStatus),
                };
            }
            // A null response yields a model with default values rather than null.
            return new TinkoffOrderRalleTiaModel();
        }

        /// <summary>
        /// Returns only shares marked as available for API trading, excluding class code SPBHKEX,
        /// materialized into a list.
        /// </summary>
        public async Task<IEnumerable<TinkoffInstrumentRalleTiaModel>> GetShares()
        {
            return (await _apiClient.Instruments.SharesAsync())
                .Instruments.Where(x => x.ApiTradeAvailableFlag)
                .Where(x => x.ClassCode != "SPBHKEX")
                .Select(x => new TinkoffInstrumentRalleTiaModel
                {
                    Name = x.Name,
                    ClassCode = x.ClassCode,
                    Exchange = x.Exchange,
                    InstrumentUid = x.Uid,
                    Lot = x.Lot,
                    PriceStep = x.MinPriceIncrement is not null ? x.MinPriceIncrement.Units + (x.MinPriceIncrement.Nano / Math.Pow(10, 9)) : 0,
                    AccuracyLot = BitConverter.GetBytes(decimal.GetBits(Convert.ToDecimal(x.Lot))[3])[2],
                    AccuracyPrice = x.MinPriceIncrement is not null ? BitConverter.GetBytes(decimal.GetBits(Convert.ToDecimal(x.MinPriceIncrement.Units + (x.MinPriceIncrement.Nano / Math.Pow(10, 9))))[3])[2] : 0,
                    PriceIncrement = x.MinPriceIncrement is not null ? x.MinPriceIncrement.Units + (x.MinPriceIncrement.Nano / Math.Pow(10, 9)) : 0,
                    Symbol = x.Ticker,
                    TradingStatus = x.TradingStatus.ToString()
                }).ToList();
        }
        /// <summary>
        /// Same filters as GetShares; futures also get expiry and initial margins for buy and sell.
        /// </summary>
        public async Task<IEnumerable<TinkoffInstrumentRalleTiaModel>> GetFutures()
        {
            return (await _apiClient.Instruments.FuturesAsync())
                .Instruments.Where(x => x.ApiTradeAvailableFlag)
                .Where(x => x.ClassCode != "SPBHKEX")
                .Select(x => new TinkoffInstrumentRalleTiaModel
                {
                    Name = x.Name,
                    ClassCode = x.ClassCode,
                    Exchange = x.Exchange,
                    InstrumentUid = x.Uid,
                    Lot = x.Lot,
                    PriceStep = x.MinPriceIncrementAmount is not null ? x.MinPriceIncrementAmount.Units + (x.MinPriceIncrementAmount.Nano / Math.Pow(10, 9)) : 0,
                    Expire = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(x.ExpirationDate.Seconds),
                    MarginBuy = x.InitialMarginOnBuy.Units + (x.InitialMarginOnBuy.Nano / Math.Pow(10, 9)),
                    MarginSell = x.InitialMarginOnSell.Units + (x.InitialMarginOnSell.Nano / Math.Pow(10, 9)),
                    AccuracyLot = BitConverter.GetBytes(decimal.GetBits(Convert.ToDecimal(x.Lot))[3])[2],
                    PriceIncrement = x.MinPriceIncrement is not null ? x.MinPriceIncrement.Units + (x.MinPriceIncrement.Nano / Math.Pow(10, 9)) : 0,
                    AccuracyPrice = x.MinPriceIncrement is not null ? BitConverter.GetBytes(decimal.GetBits(Convert.ToDecimal(x.MinPriceIncrement.Units + (x.MinPriceIncrement.Nano / Math.Pow(10, 9))))[3])[2] : 0,                    
                    Symbol = x.Ticker,
                    TradingStatus = x.TradingStatus.ToString()
                }).ToList();
        }
        /// <summary>
        /// Requests options of every instrument status and keeps those tradable through the API;
        /// unlike shares and futures, no class code is excluded.
        /// </summary>
        public async Task<IEnumerable<TinkoffInstrumentRalleTiaModel>> GetOptions()
        {
            var options = await _apiClient.Instruments.OptionsAsync(new InstrumentsRequest() { InstrumentStatus = InstrumentStatus.All });
            return options.Instruments.Where(x => x.ApiTradeAvailableFlag)
                .Select(x => new TinkoffInstrumentRalleTiaModel
                {
                    Name = x.Name,
                    ClassCode = x.ClassCode,
                    Exchange = x.Exchange,
                    InstrumentUid = x.Uid,
                    Lot = x.Lot,
                    AccuracyLot = (int)Math.Ceiling(Math.Log10(x.Lot)),
                    PriceIncrement = x.MinPriceIncrement is not null ? x.MinPriceIncrement.Units + (x.MinPriceIncrement.Nano / Math.Pow(10, 9)) : 0,
                    AccuracyPrice = x.MinPriceIncrement is null ? 0 : (x.MinPriceIncrement.Nano / Math.Pow(10, 9)).ToString().SkipWhile(t => t != ',' && t != '.').Count() - 1 > 0 ? (x.MinPriceIncrement.Nano / Math.Pow(10, 9)).ToString().SkipWhile(y => y != ',' && y != '.').Count() - 1 : 0,
                    Symbol = x.Ticker
                }).ToList();
        }

        /// <summary>
        /// from and to keep their clock values and are only relabelled as UTC, so a local time is
        /// sent as if it were UTC.
        /// </summary>
        public async Task<IEnumerable<TinkoffKlineModel>> GetCandlesAsync(string instrumentUid, TinkoffKlineInterval interval, DateTime from, DateTime to)
        {
            // The interval enum is converted by TinkoffHelper.ConvertToCandleInterval before
            // sending.
            var candles = await _apiClient.MarketData.GetCandlesAsync(new()
            {
                InstrumentId = instrumentUid,
                Interval = TinkoffHelper.ConvertToCandleInterval(interval),
                From = DateTime.SpecifyKind(@from, DateTimeKind.Utc).ToTimestamp(),
                To = DateTime.SpecifyKind(to, DateTimeKind.Utc).ToTimestamp()
            });

            // A null response yields an empty sequence.
            if(candles is null)
                return Array.Empty<TinkoffKlineModel>();

            // The result is a deferred Select over the response candles; prices use Units plus
            // Nano, and volume is passed through unchanged.
            return candles.Candles.Select(x => new TinkoffKlineModel()
            {
                Close = x.Close.Units + x.Close.Nano / Math.Pow(10, 9),
                Low = x.Low.Units + x.Low.Nano / Math.Pow(10, 9),
                High = x.High.Units + x.High.Nano / Math.Pow(10, 9),
                Open = x.Open.Units + x.Open.Nano / Math.Pow(10, 9),
                Volume = x.Volume,
                Time = x.Time.ToDateTime()
            });
        }
    }
}
