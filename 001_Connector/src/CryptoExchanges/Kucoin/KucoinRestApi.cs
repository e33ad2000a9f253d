/*
 * Wraps the KuCoin REST API from the Kucoin.Net library, for either the spot or the futures
 * market, as picked by the TypeMarket given at construction. Each public method makes one library
 * call and, on success, returns the data, sometimes mapped into the connector's own models. On
 * failure it posts a readable message to the shared QueueMessage and returns an empty or default
 * value rather than throwing. Server error texts that exactly match a key in _errors are swapped
 * for localized wording; any other text is shown raw. Order placement and symbol-list retries also
 * write entries through ConnectorLogger.
 */
using Connector.CryptoExchanges.Bybit.Models;
using Connector.Logger.Models;
using Connector.Models;
using CryptoCon.Kucoin.Enums;
using CryptoCon.Kucoin.Models;
using PRIVALIN.Resources;
using Kucoin.Net.Clients;
using Kucoin.Net.Enums;
using Kucoin.Net.Objects;
using Kucoin.Net.Objects.Models;
using Kucoin.Net.Objects.Models.Futures;
using Kucoin.Net.Objects.Models.Spot;
using Newtonsoft.Json;
using BelbeNor;
using BelbeNor.Models.TimeFrameTransformModel;
using CryptoExchange.Net.Objects;
using System.Net.Http;
using Kucoin.Net.Interfaces.Clients.FuturesApi;
using Kucoin.Net.Interfaces.Clients.SpotApi;
using Kucoin.Net.Objects.Models.Futures.Socket;
using Connector.Logger;

namespace Connector.CryptoExchanges.Kucoin
{
    /// <summary>
    /// One instance serves one market: _typeMarket decides whether order, cancel and position calls
    /// go to the spot or the futures side of the same client.
    /// </summary>
    public class KucoinRestApi
    {
        /// <summary>
        /// Built in a constructor and shared by every call afterwards, so its rate limiters and
        /// timestamp settings apply across all methods of this instance.
        /// </summary>
        KucoinClient _kucoinClient;
        /// <summary>
        /// Compared with TypeMarket.Spot and TypeMarket.Futures in the branching methods. It also
        /// supplies the class-code prefix of every posted message.
        /// </summary>
        private TypeMarket _typeMarket;
        private string _classCode;
        /// <summary>
        /// Maps exact KuCoin error messages to localized text. Lookups are exact string matches, so
        /// a server message that differs in case or wording falls through to the raw-text branch.
        /// </summary>
        private Dictionary<string, string> _errors;
        /// <summary>
        /// Receives every user-facing error. Order-related failures are also posted as error-order
        /// messages carrying the order or client id.
        /// </summary>
        private QueueMessage _queueMessage;

        /// <summary>
        /// Sets up an authenticated client. The error table is filled before the client is built,
        /// so it is ready before any request can run.
        /// </summary>
        public KucoinRestApi(TypeMarket typeMarket, QueueMessage queueMessage, bool isTestServer, string key, string secretKey, string apiPassPhrase)
        {
            _typeMarket = typeMarket;
            _queueMessage = queueMessage;

            FillErrorsDictionary();

            // Production gets timestamp sync and client-side rate limiting. The test server gets
            // only the alternate base addresses.
            if (!isTestServer)
            {
                // AutoTimestamp with a one-minute recalculation keeps signed requests close to
                // server time. The limiters throttle requests before they are sent, for example at
                // most 30 spot requests every 4 seconds on paths matching /api/v1/orders, with
                // overall caps of 100 spot and 500 futures requests per 10 seconds.
                _kucoinClient = new KucoinClient(new KucoinClientOptions
                {
                    ApiCredentials = new KucoinApiCredentials(key, secretKey,apiPassPhrase),
                    SpotApiOptions = new KucoinRestApiClientOptions
                    {
                        AutoTimestamp = true,
                        TimestampRecalculationInterval = TimeSpan.FromMinutes(1),
                        RateLimiters = new List<CryptoExchange.Net.Interfaces.IRateLimiter>
                        {
							new RateLimiter()
							.AddPartialEndpointLimit("/api/v1/orders", 30, TimeSpan.FromSeconds(4), null, true, true)
							.AddPartialEndpointLimit("/api/v1/accounts", 18, TimeSpan.FromSeconds(4), HttpMethod.Get, true, true)
							.AddPartialEndpointLimit("/api/v1/fills", 9, TimeSpan.FromSeconds(4), HttpMethod.Get, true, true)
							.AddPartialEndpointLimit("/api/v1/accounts/ledgers", 18, TimeSpan.FromSeconds(4), HttpMethod.Get, true, true)
							.AddApiKeyLimit(200, TimeSpan.FromSeconds(10), true, true)
							.AddTotalRateLimit(100, TimeSpan.FromSeconds(10))
                        }
                    },
					FuturesApiOptions = new KucoinRestApiClientOptions
					{
						AutoTimestamp = true,
						TimestampRecalculationInterval = TimeSpan.FromMinutes(1),
						RateLimiters = new List<CryptoExchange.Net.Interfaces.IRateLimiter>
						{
							new RateLimiter()
							.AddPartialEndpointLimit("/orders", 30, TimeSpan.FromSeconds(5), null, true, true)
							.AddPartialEndpointLimit("/api/v1/fills", 9, TimeSpan.FromSeconds(10), null, false, true)
							.AddPartialEndpointLimit("/positions", 9, TimeSpan.FromSeconds(5),HttpMethod.Get, true, true)
							.AddPartialEndpointLimit("/account-overview", 18, TimeSpan.FromSeconds(5), HttpMethod.Get, true, true)
							.AddTotalRateLimit(500, TimeSpan.FromSeconds(10))
						}
					}
                });
            }
            else {
                // Points both spot and futures at the KuCoin test network addresses. No limiters
                // or timestamp options are set here, so the library defaults apply.
                _kucoinClient = new KucoinClient(new KucoinClientOptions
                {
                    ApiCredentials = new KucoinApiCredentials(key, secretKey, apiPassPhrase),
                    SpotApiOptions = new KucoinRestApiClientOptions
                    {
                        BaseAddress = KucoinApiAddresses.TestNet.SpotAddress
                    },
					FuturesApiOptions = new KucoinRestApiClientOptions
					{
						BaseAddress = KucoinApiAddresses.TestNet.FuturesAddress,
					}
				});
            }
        }

        /// <summary>
        /// Creates a client without credentials and leaves _typeMarket at its default value.
        /// Methods that branch on the instrument, such as GetSnapShotOrderBookAsync, don't depend
        /// on that field.
        /// </summary>
        public KucoinRestApi(QueueMessage queueMessage)
        {
            _kucoinClient = new KucoinClient();
            _queueMessage = queueMessage;
            FillErrorsDictionary();
        }

        /// <summary>
        /// Each value falls back to an empty string when LanguageModel has no translation. A
        /// matched error then produces a message that ends after the comma, for example "&lt;class
        /// code&gt;: &lt;cancel error text&gt;, ".
        /// </summary>
        private void FillErrorsDictionary()
        {
            _errors = new Dictionary<string, string>()
           {
                {"Balance insufficient", LanguageModel.GetString(LanguageKucoinKeys.ErrorBalanceInsufficientKey) ?? string.Empty},
                {"Your located country/region is currently not supported for the trading of this token", LanguageModel.GetString(LanguageKucoinKeys.ErrorCountryKey) ?? string.Empty},
                {"Leverage order failed", LanguageModel.GetString(LanguageKucoinKeys.ErrorLeverageKey) ?? string.Empty},
                {"User are frozen", LanguageModel.GetString(LanguageKucoinKeys.ErrorUserFrozenKey) ?? string.Empty},
                {"Internal Server Error", LanguageModel.GetString(LanguageKucoinKeys.ErrorInternalKey) ?? string.Empty},
                {"symbol not exists", LanguageModel.GetString(LanguageKucoinKeys.ErrorSymbolKey) ?? string.Empty},
                {"Access Denied", LanguageModel.GetString(LanguageKucoinKeys.ErrorAccessDeniedKey) ?? string.Empty },
				{"Order creation for this pair suspended", LanguageModel.GetString(LanguageKucoinKeys.ErrorStopCreateOrderKey) ?? string.Empty },
				{"Order cancel for this pair suspended", LanguageModel.GetString(LanguageKucoinKeys.ErrorStopOrderCancelKey) ?? string.Empty },
				{"Forbidden to place an order", LanguageModel.GetString(LanguageKucoinKeys.ErrorForbiddenPlaceOrderKey) ?? string.Empty },
			};
        }

        /// <summary>
        /// A successful cancel produces no message. Only failures are reported, once to the general
        /// queue and once as an error-order message tagged with orderId, so order-level listeners
        /// can find the affected order.
        /// </summary>
        public async Task CancelOrderAsync(string symbol, string orderId)
        {
            if (_typeMarket.Equals(TypeMarket.Spot))
            {
				// The spot endpoint cancels by order id alone.
				var session = await _kucoinClient.SpotApi.Trading.CancelOrderAsync(orderId);

				if (!session.Success)
				{
					// An exact match such as "Balance insufficient" is replaced by its localized
					// text. Anything else is passed through as the server wrote it.
					if (_errors.ContainsKey(session.Error?.Message))
					{
						_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {_errors[session.Error?.Message]}");
						_queueMessage.PostErrorOrderMessage(new()
						{
							Message = $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {_errors[session.Error?.Message]}",
							Id = orderId
						});
					}
					else
					{
						_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {session.Error?.Message}");
						_queueMessage.PostErrorOrderMessage(new()
						{
							Message = $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {session.Error?.Message}",
							Id = orderId
						});
					}
				}						
            }
            else if (_typeMarket.Equals(TypeMarket.Futures))
            {
                // Same flow as the spot branch, but through the futures trading endpoint.
                var session = await _kucoinClient.FuturesApi.Trading.CancelOrderAsync(orderId);

                if (!session.Success)
				{
					if (_errors.ContainsKey(session.Error?.Message))
					{
						_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {_errors[session.Error?.Message]}");
						_queueMessage.PostErrorOrderMessage(new()
						{
							Message = $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {_errors[session.Error?.Message]}",
							Id = orderId
						});
					}
					else
					{
						_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {session.Error?.Message}");
						_queueMessage.PostErrorOrderMessage(new()
						{
							Message = $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {session.Error?.Message}",
							Id = orderId
						});
					}
				}
            }
        }

		/// <summary>
		/// Nothing is returned, so the caller learns the outcome only from the queue messages and
		/// log entries. Failures are tagged with clientId because no exchange order id exists when
		/// placement fails.
		/// </summary>
		public async Task PlaceOrderAsync(string symbol, OrderSide orderside, NewOrderType orderType, int leverage, decimal quantity, string clientId, TimeInForce? timeInForce = null, decimal? price = null, bool? postOnly = null)
        {
            WebCallResult<KucoinNewOrder>? session;
            if (_typeMarket.Equals(TypeMarket.Futures))
            {
                // Futures orders carry the leverage argument. Price, time in force and post-only
                // are passed by name and may be null.
                session = await _kucoinClient.FuturesApi.Trading.PlaceOrderAsync(symbol, orderside, orderType, leverage, quantity, price: price, clientOrderId: clientId, timeInForce: timeInForce, postOnly: postOnly);
                if (!session.Success)
				{
					if (_errors.ContainsKey(session.Error?.Message))
					{
						_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)}, {_errors[session.Error?.Message]}");
						_queueMessage.PostErrorOrderMessage(new()
						{
							Message = $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)}, {_errors[session.Error?.Message]}",
							Id = clientId
						});
					}
					else
					{
						_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)}, {session.Error?.Message}");
						_queueMessage.PostErrorOrderMessage(new()
						{
							Message = $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)}, {session.Error?.Message}",
							Id = clientId
						});
					}
					// Failures are also written to the connector log with symbol, client id and
					// side, so there is a record next to the queue message. Successful placements
					// log the quantity as well.
					ConnectorLogger.WriteLog(new MessageModel()
					{
						ActionName = "Place Order (Error)",
						ActionTime = DateTime.UtcNow,
						ExchangeName = "Kucoin (Futures)",
						Message = $"Symbol: {symbol}, " +
								  $"ClientOrderId: {clientId ?? string.Empty}, " +
								  $"Side: {orderside}"
					});
				}
				else
				{
					ConnectorLogger.WriteLog(new MessageModel()
					{
						ActionName = "Place Order (Success)",
						ActionTime = DateTime.UtcNow,
						ExchangeName = "Kucoin (Future)",
						Message = $"Symbol: {symbol}, Side: {orderside}" +
								  $", Qty: {quantity}, ClientId: {clientId}"
					});
				}
			}
            else if (_typeMarket.Equals(TypeMarket.Spot))
            {
                // The spot call takes no leverage, so the leverage argument only has effect in the
                // futures branch.
                session = await _kucoinClient.SpotApi.Trading.PlaceOrderAsync(symbol, orderside, orderType, quantity, price, clientOrderId: clientId, timeInForce: timeInForce, postOnly: postOnly);
				if (!session.Success)
				{
					if (_errors.ContainsKey(session.Error?.Message))
					{
						_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)}, {_errors[session.Error?.Message]}");
						_queueMessage.PostErrorOrderMessage(new()
						{
							Message = $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)}, {_errors[session.Error?.Message]}",
							Id = clientId
						});
					}
					else
					{
						_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)}, {session.Error?.Message}");
						_queueMessage.PostErrorOrderMessage(new()
						{
							Message = $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)}, {session.Error?.Message}",
							Id = clientId
						});
					}
					// The spot failure log entry holds the same fields as the futures one.
					ConnectorLogger.WriteLog(new MessageModel()
					{
						ActionName = "Place Order (Error)",
						ActionTime = DateTime.UtcNow,
						ExchangeName = "Kucoin (Spot)",
						Message = $"Symbol: {symbol}, " +
								  $"ClientOrderId: {clientId ?? string.Empty}, " +
								  $"Side: {orderside}"
					});
				}
				else
				{
					ConnectorLogger.WriteLog(new MessageModel()
					{
						ActionName = "Place Order (Success)",
						ActionTime = DateTime.UtcNow,
						ExchangeName = "Kucoin (Spot)",
						Message = $"Symbol: {symbol}, Side: {orderside}" +
								  $", Qty: {quantity}, ClientId: {clientId}"
					});
				}
			}
        }

        /// <summary>
        /// Chooses the endpoint from the instrument's own market type instead of _typeMarket, so
        /// one instance can read books of either market. levels is the depth requested, 20 by
        /// default.
        /// </summary>
        public async Task<KucoinOrderBook> GetSnapShotOrderBookAsync(AvalibleInstrumentsModel symbol, int levels = 20)
        {
            WebCallResult<KucoinOrderBook>? orderBooks = null;
            if (KucoinWrapper.IsMarketTypeMatches(symbol, CryptoCon.Bybit.Enums.MarketType.Spot))
            {
                orderBooks = await _kucoinClient.SpotApi.ExchangeData.GetAggregatedPartialOrderBookAsync(symbol.ShortName, levels);
            }
            else if (KucoinWrapper.IsMarketTypeMatches(symbol, CryptoCon.Bybit.Enums.MarketType.Futures))
            {
                orderBooks = await _kucoinClient.FuturesApi.ExchangeData.GetAggregatedPartialOrderBookAsync(symbol.ShortName, levels);
            }

            // orderBooks stays null when the instrument matches neither market type, and that case
            // is treated the same as a failed call.
            if (orderBooks is not null && orderBooks.Success)
            {
                return orderBooks.Data;
            }

            // Failures return an empty book and post no message, so callers must handle a book
            // with no levels.
            return new KucoinOrderBook();
        }

        /// <summary>
        /// Waits synchronously on the async position calls. Any error messages are therefore posted
        /// before this method returns, even though the Select projection runs only when the result
        /// is enumerated.
        /// </summary>
        public IEnumerable<Position> GetCurrentOpenPositions()
        {
            if (_typeMarket == TypeMarket.Spot)
            {
                // Each spot account becomes a position whose quantity is its Holds amount and
                // whose symbol is the account's asset.
                return GetSpotPositionsAsync().Result.Select(x => new Position()
                {
                    Id = x.Id,
                    Symbol = x.Asset,
                    Quantity = x.Holds,
                    ClassCode = "Kucoin (Spot)"
                });
            }
            if (_typeMarket == TypeMarket.Futures)
            {

                // Futures positions use CurrentQuantity, and their symbol is passed through
                // KucoinWrapper.FormatSpotSymbol.
                return GetFuturesPositionsAsync().Result.Select(x => new Position()
                {
                    Id = x.Id,
                    Symbol = KucoinWrapper.FormatSpotSymbol(x.Symbol),
                    Quantity = x.CurrentQuantity,
                    ClassCode = "Kucoin (Futures)"
                });
            }

			// Reached only when _typeMarket is neither Spot nor Futures.
			return new List<Position>();
        }

		#region Spot Api Clients

		/// <summary>
		/// startTime and endTime are passed straight to the library and may be null.
		/// </summary>
		public async Task<ResultRequest<IEnumerable<CandleModel>>> GetSpotKlinesAsync(string symbol, KlineInterval interval, DateTime? startTime = null, DateTime? endTime = null)
		{
			var result = await _kucoinClient.SpotApi.ExchangeData.GetKlinesAsync(symbol, interval, startTime, endTime);

			if (result.Success)
			{
				// Decimal prices and volume are converted to double, and each candle is stamped
				// with its open time. ToList materializes the result, so it does not depend on the
				// library's sequence later.
				return new ResultRequest<IEnumerable<CandleModel>>()
				{
					Success = true,
					Data = result.Data.Select(x=> new CandleModel(){ 
						Close = Convert.ToDouble(x.ClosePrice), 
						High = Convert.ToDouble(x.HighPrice),
						Open = Convert.ToDouble(x.OpenPrice),
						Low = Convert.ToDouble(x.LowPrice),
						Volume = Convert.ToDouble(x.Volume),
						TradeDateTime = x.OpenTime
					}).ToList()
				};
			}

			// Uses the same exact-match translation as the other methods.
			if(_errors.ContainsKey(result.Error?.Message))
			{
				_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveCandlesKey)}, {_errors[result.Error?.Message]}");
			}
			else
			{
				_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveCandlesKey)}, {result.Error?.Message}");
			}

			// On failure Data is left unset, so callers should check Success before reading it.
			return new ResultRequest<IEnumerable<CandleModel>>() { Success = false };
		}

		/// <summary>
		/// Reads the same accounts endpoint as GetSpotPositionsAsync but reports failures under the
		/// balance message key and returns a materialized list.
		/// </summary>
		public async Task<List<KucoinAccount>> GetSpotBalanceAsync()
        {
            WebCallResult<IEnumerable<KucoinAccount>>? result = await _kucoinClient.SpotApi.Account.GetAccountsAsync();

            if (result.Success)
            {
                return result.Data.ToList();
            }

            if(_errors.ContainsKey(result.Error?.Message))
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}, {_errors[result.Error?.Message]}");
            }
            else
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}, {result.Error?.Message}");
            }

            return new List<KucoinAccount>();
        }

        /// <summary>
        /// The unused filters are passed positionally as null, and limit goes in the last position.
        /// Only the Items of the returned page are returned.
        /// </summary>
        public async Task<IEnumerable<KucoinUserTrade>> GetSpotUserTrades(string symbol, int limit = 300)
        {
            var result = await _kucoinClient.SpotApi.Trading.GetUserTradesAsync(symbol, null, null, null, null, null, null, null, limit);

            if (result.Success)
            {
                return result.Data.Items;
            }

			if (_errors.ContainsKey(result.Error?.Message))
			{
				_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)}, {_errors[result.Error?.Message]}");
			}
			else
			{
				_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)}, {result.Error?.Message}");
			}

			return new List<KucoinUserTrade>();
        }

		/// <summary>
		/// Filters on OrderStatus.Active so that only orders still working come back, capped at
		/// pageSize, 300 by default.
		/// </summary>
		public async Task<IEnumerable<KucoinOrder>> GetSpotOpenOrders(string symbol, int? pageSize = 300)
		{
			var result = await _kucoinClient.SpotApi.Trading.GetOrdersAsync(symbol, null, null, null, null, OrderStatus.Active, null, null, pageSize);

			if (result.Success)
			{
				return result.Data.Items;
			}

			if (_errors.ContainsKey(result.Error?.Message))
			{
				_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}, {_errors[result.Error?.Message]}");
			}
			else
			{
				_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}, {result.Error?.Message}");
			}

			return new List<KucoinOrder>();
		}

		/// <summary>
		/// Passes no status filter. symbol may be null and is passed to the library unchanged.
		/// </summary>
		public async Task<IEnumerable<KucoinOrder>> GetSpotHistoryOrders(string? symbol = null, int? limit = 300)
        {
            var result = await _kucoinClient.SpotApi.Trading.GetOrdersAsync(symbol, null, null, null, null, null, null, null, limit);

            if (result.Success)
            {
                return result.Data.Items;
            }

			if (_errors.ContainsKey(result.Error?.Message))
			{
				_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}, {_errors[result.Error?.Message]}");
			}
			else
			{
				_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}, {result.Error?.Message}");
			}

			return new List<KucoinOrder>();
        }

        /// <summary>
        /// On failure it returns an empty list, which GetCurrentOpenPositions maps to no positions.
        /// </summary>
        public async Task<IEnumerable<KucoinAccount>> GetSpotPositionsAsync()
        {
            WebCallResult<IEnumerable<KucoinAccount>>? position = await _kucoinClient.SpotApi.Account.GetAccountsAsync();

            if (position.Success)
            {
                return position.Data;
            }

			if (_errors.ContainsKey(position.Error?.Message))
			{
				_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceivePositionsKey)}, {_errors[position.Error?.Message]}");
			}
			else
			{
				_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceivePositionsKey)}, {position.Error?.Message}");
			}

			return new List<KucoinAccount>();
        }

		/// <summary>
		/// Makes up to 10 attempts, logging each failure and waiting 500 ms after it. A total
		/// failure therefore adds about 5 seconds of delay before an empty list is returned. No
		/// queue message is posted here.
		/// </summary>
		public async Task<List<KucoinSymbol>> GetSpotTickersAsync()
        {
            int count = 0;
            while (count < 10)
            {
                var result = await _kucoinClient.SpotApi.ExchangeData.GetSymbolsAsync();
                if (result.Success)
                {
                    return result.Data.ToList();
                }

                ConnectorLogger.WriteLog(new()
                {
                    ActionName = "Symbols (Error)",
                    ExchangeName = "Kucoin (Spot)",
                    ActionTime = DateTime.UtcNow,
                    Message = $"Kucoin symbols"
                });
                // The pause after each failure spaces out the retries.
                await Task.Delay(500);
                count++;
            }

            return new List<KucoinSymbol>();
        }

		#endregion

		#region Futures Api Clients

		/// <summary>
		/// Mirrors GetSpotKlinesAsync but takes the futures interval enum and calls the futures
		/// endpoint.
		/// </summary>
		public async Task<ResultRequest<IEnumerable<CandleModel>>> GetFuturesKlinesAsync(string symbol, FuturesKlineInterval interval, DateTime? startTime = null, DateTime? endTime = null)
		{
			var result = await _kucoinClient.FuturesApi.ExchangeData.GetKlinesAsync(symbol, interval, startTime, endTime);

			if (result.Success)
			{
				return new ResultRequest<IEnumerable<CandleModel>>()
				{
					Success = true,
					Data = result.Data.Select(x => new CandleModel()
					{
						Close = Convert.ToDouble(x.ClosePrice),
						High = Convert.ToDouble(x.HighPrice),
						Open = Convert.ToDouble(x.OpenPrice),
						Low = Convert.ToDouble(x.LowPrice),
						Volume = Convert.ToDouble(x.Volume),
						TradeDateTime = x.OpenTime
					}).ToList()
				};
			}

			if (_errors.ContainsKey(result.Error?.Message))
			{
				_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveCandlesKey)}, {_errors[result.Error?.Message]}");
			}
			else
			{
				_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveCandlesKey)}, {result.Error?.Message}");
			}

			return new ResultRequest<IEnumerable<CandleModel>>() { Success = false };
		}

		/// <summary>
		/// asset may be null and is passed to the library unchanged. On failure a new, unpopulated
		/// overview is returned, so its values cannot tell a failed call apart from a real result.
		/// </summary>
		public async Task<KucoinAccountOverview> GetFuturesBalanceAsync(string? asset = null)
        {
            WebCallResult<KucoinAccountOverview>? result = await _kucoinClient.FuturesApi.Account.GetAccountOverviewAsync(asset);

            if (result.Success)
            {
                return result.Data;
            }

			if (_errors.ContainsKey(result.Error?.Message))
			{
				_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}, {_errors[result.Error?.Message]}");
			}
			else
			{
				_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}, {result.Error?.Message}");
			}

			return new KucoinAccountOverview();
        }

		/// <summary>
		/// Like the spot history query, it has no status filter. limit is the last positional
		/// argument.
		/// </summary>
		public async Task<IEnumerable<KucoinFuturesOrder>> GetFuturesHistoryOrders(string? symbol = null, int? limit = 300)
		{
			var result = await _kucoinClient.FuturesApi.Trading.GetOrdersAsync(symbol, null, null, null, null, null, null, limit);

			if (result.Success)
			{
				return result.Data.Items;
			}

			if (_errors.ContainsKey(result.Error?.Message))
			{
				_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}, {_errors[result.Error?.Message]}");
			}
			else
			{
				_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}, {result.Error?.Message}");
			}

			return new List<KucoinFuturesOrder>();
		}

		/// <summary>
		/// In the futures library call the symbol is the second argument and the first one is null.
		/// </summary>
		public async Task<IEnumerable<KucoinFuturesUserTrade>> GetFuturesUserTrades(string symbol, int limit = 300)
		{
			var result = await _kucoinClient.FuturesApi.Trading.GetUserTradesAsync(null, symbol, null, null, null, null, null, limit);

			if (result.Success)
			{
				return result.Data.Items;
			}

			if (_errors.ContainsKey(result.Error?.Message))
			{
				_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)}, {_errors[result.Error?.Message]}");
			}
			else
			{
				_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)}, {result.Error?.Message}");
			}

			return new List<KucoinFuturesUserTrade>();
		}

		/// <summary>
		/// Requests only Active orders, up to pageSize, 300 by default. Failures use the
		/// open-orders message key.
		/// </summary>
		public async Task<IEnumerable<KucoinFuturesOrder>> GetFuturesOpenOrders(string symbol, int? pageSize = 300)
		{
			var result = await _kucoinClient.FuturesApi.Trading.GetOrdersAsync(symbol, OrderStatus.Active, null, null, null, null, null, pageSize);

			if (result.Success)
			{
				return result.Data.Items;
			}

			if (_errors.ContainsKey(result.Error?.Message))
			{
				_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)}, {_errors[result.Error?.Message]}");
			}
			else
			{
				_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)}, {result.Error?.Message}");
			}

			return new List<KucoinFuturesOrder>();
		}


		/// <summary>
		/// Uses the same retry pattern as GetSpotTickersAsync, 10 attempts 500 ms apart, but
		/// against the open-contracts endpoint.
		/// </summary>
		public async Task<List<KucoinContract>> GetFuturesTickersAsync()
		{
			int count = 0;
			while (count < 10)
			{
				var result = await _kucoinClient.FuturesApi.ExchangeData.GetOpenContractsAsync();
				if (result.Success)
				{
					return result.Data.ToList();
				}

				ConnectorLogger.WriteLog(new()
				{
					ActionName = "Symbols (Error)",
					ExchangeName = "Kucoin (Futures)",
					ActionTime = DateTime.UtcNow,
					Message = $"Kucoin symbols"
				});
				await Task.Delay(500);
				count++;
			}

			return new List<KucoinContract>();
		}

		/// <summary>
		/// Returns every open futures position from the account endpoint. GetCurrentOpenPositions
		/// reshapes them into Position objects.
		/// </summary>
		public async Task<IEnumerable<KucoinPosition>> GetFuturesPositionsAsync()
		{
			WebCallResult<IEnumerable<KucoinPosition>> position = await _kucoinClient.FuturesApi.Account.GetPositionsAsync();

			if (position.Success)
			{
				return position.Data;
			}

			if (_errors.ContainsKey(position.Error?.Message))
			{
				_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceivePositionsKey)}, {_errors[position.Error?.Message]}");
			}
			else
			{
				_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceivePositionsKey)}, {position.Error?.Message}");
			}

			return new List<KucoinPosition>();
		}

		/// <summary>
		/// Returns a default KucoinContract on failure without posting any message, so callers must
		/// check the returned fields themselves.
		/// </summary>
		public async Task<KucoinContract> GetFuturesContractAsync(string symbol)
		{
			var result = await _kucoinClient.FuturesApi.ExchangeData.GetContractAsync(symbol);

			if (result.Success)
			{
				return result.Data;
			}

			return new KucoinContract();
		}

		#endregion
	}
}
