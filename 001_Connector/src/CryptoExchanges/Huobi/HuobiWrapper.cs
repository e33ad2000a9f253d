/*
 * Connects a Huobi socket client and a Huobi REST client to a trading terminal. Each Subscribe
 * method first asks the socket for a channel, then links that socket's dataflow buffer to an
 * ActionBlock; the block turns exchange models into terminal rows (Securities, Glass, Tick,
 * Orders, Deal, MoneyLimit, PositionSymbol) and hands them to the terminal's queues or Add
 * methods. The REST methods load instruments, candle history, balances, positions, open and
 * historical orders and user trades, and place or cancel orders, feeding the same queues. The
 * market fixed at construction picks the branch in most methods, and rows are tagged with a "Huobi
 * (<market>)" string that the lookups in this class compare against. GetAllTickers fills
 * OrderBookLot.Futures, which the futures order book handler reads, and the socket's public or
 * private event hookup runs only after its subscriptions have finished.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using System.Text.RegularExpressions;

using CryptoCon.Huobi;
using CryptoCon.Huobi.Enums;
using CryptoCon.Huobi.Models;


using Huobi.Net.Enums;
using Huobi.Net.Objects.Models;
using Huobi.Net.Objects.Models.Socket;

using Adapter;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.Table;
using BelbeNor.Models;
using BelbeNor.Models.TimeFrameTransformModel;

using CryptoCon.Huobi.Huobi.Net.Objects.Models;
using BelbeNor.Table.TableClass;
using Connector.Logger;
using Connector.Logger.Models;

using Newtonsoft.Json;
using Connector.CryptoExchanges.Huobi.Models;

namespace Connector.CryptoExchanges.Huobi
{
	public class HuobiWrapper
	{
		/// <summary>
		/// Account constructor: builds both clients with the same credentials and market. It also
		/// keeps the key and secret, because the order, deal, balance and position rows built below
		/// copy Key into Account and SecretKey into ClientCode.
		/// </summary>
		public HuobiWrapper(string key, string secretKey, TypeMarket typeMarket, QueueMessage queueMessage, AbstractTerminal abstractTerminal) 
		{
			// The socket gets the terminal as well as the message queue, while the REST client
			// only gets the queue; terminal updates from REST results are made here in the
			// wrapper.
			_huobiSocket = new HuobiSocket(key, secretKey, typeMarket, queueMessage, abstractTerminal);
			_huobiRestAPI = new HuobiRestAPI(key, secretKey, typeMarket, queueMessage);
			Key = key;
			SecretKey = secretKey;
			_typeMarket = typeMarket;
			_abstractTerminal = abstractTerminal;
			_queueMessage = queueMessage;
		}

		/// <summary>
		/// Credential-free constructor: Key and SecretKey stay null and _typeMarket keeps its enum
		/// default, so any private handler linked on such an instance would build rows with those
		/// values.
		/// </summary>
		public HuobiWrapper(QueueMessage queueMessage, AbstractTerminal abstractTerminal)
		{
			_abstractTerminal = abstractTerminal;
			_queueMessage = queueMessage;
			_huobiSocket = new HuobiSocket(queueMessage, abstractTerminal);
			_huobiRestAPI = new HuobiRestAPI(queueMessage);
		}

		public DateTime LastDateUpdateOrders;

		QueueMessage _queueMessage;
		/// <summary>
		/// Exposes the dataflow buffers (tickers, glass, trades, order, balance and position
		/// updates) that the subscribe methods below link their handlers to.
		/// </summary>
		public HuobiSocket _huobiSocket { get; set; }
		private HuobiRestAPI _huobiRestAPI { get; set; }

		private string Key { get; set; }
		private string SecretKey { get; set; }
		private TypeMarket _typeMarket { get; set; }

		public AbstractTerminal _abstractTerminal { get; set; }

		#region Public method

		#region  Connect logic
		/// <summary>
		/// Hooks the socket's public event handling; SubscribeToPublicChannels calls it only once
		/// every channel request has completed.
		/// </summary>
		public void SubscribeToEvent()
		{
			_huobiSocket.SubscribeToPublicEvent();
		}

		public void SubscribeToPrivateEvent()
		{
			_huobiSocket.SubscribeToPrivateEvent();
		}

		/// <summary>
		/// Subscribes tickers and trades, plus the order book only when isOrderBookConnect is true
		/// (null counts as false). It starts the requests together and blocks the caller until all
		/// finish; a failure comes out of Task.WaitAll as an AggregateException, and
		/// SubscribeToEvent is then not reached.
		/// </summary>
		public void SubscribeToPublicChannels(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, bool? isOrderBookConnect)
		{
			// Calling the async methods here starts them immediately, so the ticker and trade
			// subscriptions run concurrently before the wait below.
			List<Task> allTasks = new() { SubcribeToInstrumentsAsync(avalibleInstrumentsModels), SubscribeToTradesAsync(avalibleInstrumentsModels) };

			if (isOrderBookConnect != null && isOrderBookConnect.Value)
			{
				allTasks.Add(SubscribeToGlassesAsync(avalibleInstrumentsModels));
			}

			Task.WaitAll(allTasks.ToArray());
			SubscribeToEvent();
		}

		/// <summary>
		/// Subscribes the ticker channel, then links a handler that maps each HuobiSymbolTick to a
		/// Securities row with open, high, low, best bid and best ask, and enqueues it to
		/// QueueSecurities.
		/// </summary>
		public async Task SubcribeToInstrumentsAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
		{
			await _huobiSocket.SubcribeToInstrumentsAsync(avalibleInstrumentsModel);

			// An ActionBlock runs its delegate on one message at a time by default, so ticks reach
			// QueueSecurities in the order the buffer delivers them.
			ActionBlock<HuobiSymbolTick> bufferInstrument = new(data =>
			{
				// ClassCode is taken from the market carried by the tick itself, so the same
				// symbol on spot and futures yields rows with distinct class codes.
				Securities securities = new()
				{
					OpenPrice = Convert.ToDouble(data.OpenPrice),
					MaxPrice = Convert.ToDouble(data.HighPrice),
					MinPrice = Convert.ToDouble(data.LowPrice),
					Bid = Convert.ToDouble(data.BestBidPrice),
					Offer = Convert.ToDouble(data.BestAskPrice),
					Symbol = data.Symbol,
					ClassCode = $"Huobi ({data.TypeMarket})"
				};

				_abstractTerminal.QueueSecurities.Enqueue(securities);
			}, new ExecutionDataflowBlockOptions() { EnsureOrdered = true });

			// Ticker data reaches this handler only from the moment this link exists.
			_huobiSocket.BufferUpdateSubscription.LinkTo(bufferInstrument);
		}


		/// <summary>
		/// Returns at once for an empty instrument list. Otherwise it subscribes order books at 20
		/// levels and links a handler that turns each HuobiGlass snapshot into a Glass and passes
		/// it to UpdateGlass. For that call to work, the terminal must be a HuobiConnector, or the
		/// cast fails.
		/// </summary>
		public async Task SubscribeToGlassesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel, int levels = 20)
		{
			if (!avalibleInstrumentsModel.Any())
			{
				return;
			}
			await _huobiSocket.SubscribeToOrderBookAsync(avalibleInstrumentsModel, 20);

			// symbol and typeMarket live outside the lambda and are overwritten by each snapshot;
			// the block's default of one message at a time keeps one snapshot's values from mixing
			// with the next.
			string symbol = string.Empty;
			TypeMarket typeMarket;

			ActionBlock<HuobiGlass> bufferOrderBook = new(x =>
			{
				symbol = x.Symbol;
				typeMarket = x.TypeMarket;

				// Futures quantities are multiplied by the contract's MinAmount from
				// OrderBookLot.Futures, e.g. 3 with MinAmount 0.001 gives Qty 0.003, while spot
				// quantities pass through unchanged. The lookup uses the symbol as received, so it
				// has to match the non-word-stripped keys that GetAllTickers stored.
				List<GlassQuotation> asks = x.Asks.Select(t => new GlassQuotation
				{
					Qty = typeMarket.Equals(TypeMarket.Futures) ? Convert.ToDouble(t.Quantity * OrderBookLot.Futures[symbol]) : Convert.ToDouble(t.Quantity),
					Price = Convert.ToDouble(t.Price)
				}).ToList();

				// Bids get the same scaling as asks and are flagged IsBuy; asks keep the default
				// flag.
				List<GlassQuotation> bids = x.Bids.Select(y => new GlassQuotation
				{
					Qty = typeMarket.Equals(TypeMarket.Futures) ? Convert.ToDouble(y.Quantity * OrderBookLot.Futures[symbol]) : Convert.ToDouble(y.Quantity),
					Price = Convert.ToDouble(y.Price),
					IsBuy = true
				}).ToList();

				// Symbol is upper-cased for the Glass, while the OrderBookLot lookup above used
				// the symbol as received; Deep records the levels argument.
				Glass glass = new() 
				{
					ClassCode = $"Huobi ({x.TypeMarket})",
					Symbol = x.Symbol.ToUpper(),
					Deep = levels,
				};

				glass.QuotationsBuy.AddRange(bids);
				glass.QuotationsSell.AddRange(asks);

				((HuobiConnector)_abstractTerminal).UpdateGlass(glass);
			});
			
			// Each snapshot reaching the glass buffer after this link goes through the conversion
			// above.
			_huobiSocket.BufferGlass.LinkTo(bufferOrderBook);
		}

		/// <summary>
		/// Subscribes trades and links a handler that expands each TradesUpdate into one Tick per
		/// detail entry. Volume is price times quantity, e.g. 0.5 at 20000 gives 10000; TradeNum is
		/// fixed at -1 and IsBuy follows the trade side.
		/// </summary>
		public async Task SubscribeToTradesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
		{
			await _huobiSocket.SubscribeToTradesAsync(avalibleInstrumentsModel);

			ActionBlock<TradesUpdate> bufferTradeUpdate = new(trades =>
			{
				// Symbol and market are read once per update and shared by all ticks built from
				// its details.
				string symbol = trades.Symbol.ToUpper();
				TypeMarket market = trades.TypeMarket;

				List<Tick> listTradeInfo = trades.Details.Select(x => new Tick()
				{
					Symbol = symbol,
					ClassCode = $"Huobi ({market})",
					Price = Convert.ToDouble(x.Price),
					Volume = Convert.ToDouble(x.Quantity * x.Price),
					TradeNum = -1,
					Qty = Convert.ToDouble(x.Quantity),
					TradeDateTime = x.Timestamp,
					IsBuy = x.Side.Equals(OrderSide.Buy) ? true : false
				}).ToList();

				// Ticks are enqueued one by one in the order of the update's details.
				listTradeInfo.ForEach(ticks => _abstractTerminal.QueueTicks.Enqueue(ticks));
			});

			_huobiSocket.BufferTrades.LinkTo(bufferTradeUpdate);
		}

		/// <summary>
		/// Runs the ticker, book ticker, trade and order book unsubscribe requests concurrently and
		/// blocks until all complete. The order book is always included, whether or not it was
		/// subscribed.
		/// </summary>
		public void UnSubscribePublicChannel(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
		{
			Task.WaitAll
				(
					UnSubscribeTickers(avalibleInstrumentsModels),
					UnSubscribeBookTickers(avalibleInstrumentsModels),
					UnSubscribeTrades(avalibleInstrumentsModels),
					UnSubscribeOrderBook(avalibleInstrumentsModels)
				);
		}

		private async Task UnSubscribeTrades(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
		{
			await _huobiSocket.UnSubcribeToTradesTickerAsync(avalibleInstrumentsModels);
		}

		private async Task UnSubscribeBookTickers(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
		{
			await _huobiSocket.UnSubcribeToBookTickerAsync(avalibleInstrumentsModels);
		}

		private async Task UnSubscribeTickers(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
		{
			await _huobiSocket.UnSubcribeToTickerAsync(avalibleInstrumentsModels);
		}

		private async Task UnSubscribeOrderBook(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
		{
			await _huobiSocket.UnSubcribeToOrderBookAsync(avalibleInstrumentsModels);
		}

		/// <summary>
		/// Subscribes balances, order updates and positions concurrently, blocks until all three
		/// finish, then hooks the socket's private event handling. A failure in any of them comes
		/// out of Task.WaitAll before SubscribePrivateEvent runs.
		/// </summary>
		public void SubscribePrivate(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
		{
			Task.WaitAll(
				SubscribeToBalanceAsync(),
				SubscribeToUpdateOrder(),
				SubscribeToPositionAsync(avalibleInstrumentsModels)
				);

			SubscribeToPrivateEvent();
		}

		/// <summary>
		/// Branches on the market fixed at construction. Spot links three handlers (submitted,
		/// cancelled, matched), and futures links those three plus the raw USD futures update
		/// stream; for any other market nothing is subscribed or linked. Each handler converts
		/// exchange updates into Orders or Deal rows, enqueues them and writes log entries.
		/// </summary>
		public async Task SubscribeToUpdateOrder()
		{
			if (_typeMarket.Equals(TypeMarket.Spot))
			{
				await _huobiSocket.SubscribeToOrderUpdatesAsync();

				// A newly submitted spot order is reported as PartMatched with its full quantity
				// remaining. Buy or sell is read from the type string: any type containing "sell"
				// becomes Sell, everything else Buy.
				ActionBlock<HuobiSubmittedOrderUpdate> bufferSubmittedOrderUpdate = new(x =>
				{
					Orders orders = new()
					{
						Status = BelbeNor.EnumOrderStatus.PartMatched,
						Account = Key,
						ClientCode = SecretKey,
						QuantityRemaining = Convert.ToDouble(x.Quantity),
						Price = Convert.ToDouble(x.Price),
						UserId = x.ClientOrderId == null ? string.Empty : x.ClientOrderId,
						OrderId = x.OrderId.ToString(),
						Time = x.CreateTime,						
						Symbol = x.Symbol.ToUpper(),
						ClassCode = $"Huobi ({_typeMarket})",
						Quantity = Convert.ToDouble(x.Quantity),
						Operation = x.TypeInternal.ToLower().Contains("sell") ? BelbeNor.EnumOperation.Sell : BelbeNor.EnumOperation.Buy
					};
					_abstractTerminal.QueueOrders.Enqueue(orders);

					// The log line repeats the order quantity as both balance and quantity, since
					// nothing has filled at submission.
					MessageModel message = new()
					{
						ActionName = $"Socket (User order)",
						ActionTime = x.CreateTime,
						ExchangeName = $"Huobi (Spot)",
						Message = $"Symbol: {x.Symbol}, " +
						$"Status: {BelbeNor.EnumOrderStatus.PartMatched}, " +
						$"Number: {x.OrderId}," +
						$"Id: {x.ClientOrderId ?? string.Empty}, " +
						$"Balance: {x.Quantity}, Quantity: {x.Quantity}, Operation: {x.Side}"
					};

					ConnectorLogger.WriteLog(message);					
				}, new ExecutionDataflowBlockOptions() { EnsureOrdered = true });

				// A cancelled spot order keeps the remaining quantity the exchange reported. A
				// missing UpdateTime leaves Time and CancelOrderTime at DateTime's default, while
				// the log falls back to the current UTC time.
				ActionBlock<HuobiCanceledOrderUpdate> bufferCancelledOrderUpdate = new(x =>
				{
					Orders order = new()
					{
						Status = BelbeNor.EnumOrderStatus.Cancel,
						Account = Key,
						ClientCode = SecretKey,
						UserId = x.ClientOrderId == null ? string.Empty : x.ClientOrderId,
						Symbol = x.Symbol.ToUpper(),
						ClassCode = $"Huobi ({_typeMarket})",
						Time = x.UpdateTime ?? default,
						OrderId = x.OrderId.ToString(),
						QuantityRemaining = Convert.ToDouble(x.QuantityRemaining),
						CancelOrderTime = x.UpdateTime ?? default,
						Price = Convert.ToDouble(x.Price),
						Quantity = Convert.ToDouble(x.Quantity),
						Operation = x.Side.Equals(OrderSide.Sell) ? BelbeNor.EnumOperation.Sell : BelbeNor.EnumOperation.Buy
					};
					_abstractTerminal.QueueOrders.Enqueue(order);
					
					MessageModel message = new()
					{
						ActionName = $"Socket (User order)",
						ActionTime = x.UpdateTime ?? DateTime.UtcNow,
						ExchangeName = $"Huobi (Spot)",
						Message = $"Symbol: {x.Symbol}, " +
						$"Status: {BelbeNor.EnumOrderStatus.Cancel}, " +
						$"Number: {x.OrderId}," +
						$"Id: {x.ClientOrderId}, " +
						$"Balance: {x.Quantity}, Quantity: {x.Quantity}, Operation: {x.Side}"
					};
					
					ConnectorLogger.WriteLog(message);
				}, new ExecutionDataflowBlockOptions() { EnsureOrdered = true });

				// Only PartiallyFilled and Filled match updates produce rows; other states are
				// ignored. Each accepted update yields a Deal for the single trade and an updated
				// Orders row for its parent order.
				ActionBlock<HuobiMatchedOrderUpdate> bufferMatchedOrderUpdate = new(x =>
				{
					if (x.Status.Equals(OrderState.PartiallyFilled) || x.Status.Equals(OrderState.Filled))
					{
						// Deal Volume is trade quantity times trade price, e.g. 0.2 at 3000 gives
						// 600; IsMaker is the inverse of IsTaker.
						Deal deal = new()
						{
							Account = Key,
							ClientCode = SecretKey,
							ClassCode = $"Huobi ({_typeMarket})",
							Operation = x.Side.Equals(OrderSide.Sell) ? BelbeNor.EnumOperation.Sell : BelbeNor.EnumOperation.Buy,
							Price = Convert.ToDouble(x?.TradePrice),
							Symbol = x.Symbol.ToUpper(),
							OrderId = x.OrderId.ToString(),
							TradeId = x.TradeId.ToString(),
							DateTrade = x.TradeTime,
							Quantity = Convert.ToDouble(x?.TradeQuantity),
							Volume = Convert.ToDouble(x?.TradeQuantity) * Convert.ToDouble(x?.TradePrice),
							IsMaker = !x.IsTaker
						};

						// The order status follows the match state: Filled becomes Performed,
						// PartiallyFilled stays PartMatched.
						Orders orders = new()
						{
							Status = x.Status.Equals(OrderState.Filled) ? BelbeNor.EnumOrderStatus.Performed : BelbeNor.EnumOrderStatus.PartMatched,
							Account = Key,
							ClientCode = SecretKey,
							QuantityRemaining = Convert.ToDouble(x?.QuantityRemaining),
							OrderId = x.OrderId.ToString(),
							Symbol = x.Symbol,
							ClassCode = $"Huobi ({_typeMarket})",
							Price = Convert.ToDouble(x.Price),
							Operation = x.TypeInternal.ToLower().Contains("sell") ? BelbeNor.EnumOperation.Sell : BelbeNor.EnumOperation.Buy,
							Time = x.TradeTime,
							UserId = x.ClientOrderId == null ? string.Empty : x.ClientOrderId,
						};

						// A Filled state replaces whatever remaining quantity the message carried
						// with 0.
						if (x.Status.Equals(OrderState.Filled))
						{
							orders.QuantityRemaining = 0;
						}

						// The deal is queued before the order update it belongs to.
						_abstractTerminal.QueueDeals.Enqueue(deal);
						_abstractTerminal.QueueOrders.Enqueue(orders);

						// The order log reports the remaining quantity as Volume; the trade log
						// below computes volume from the trade's own quantity and price.
						MessageModel messageOrder = new()
						{
							ActionName = "Socket (User order)",
							ActionTime = x.TradeTime,
							ExchangeName = $"Huobi ({_typeMarket})",
							Message = $"Symbol: {x.Symbol}, " +
							$"Status: {(x.Status.Equals(OrderState.Filled) ? BelbeNor.EnumOrderStatus.Performed : BelbeNor.EnumOrderStatus.PartMatched)}, " +
							$"Number: {x.OrderId}," +
							$"Id: {x.ClientOrderId ?? string.Empty}, " +
							$"Volume: {x.QuantityRemaining}, Quantity: {x.Quantity}, Operation: {x.Side}"
						};

						MessageModel messageTrade = new()
						{
							ActionName = "Socket (User trade)",
							ActionTime = x.TradeTime,
							ExchangeName = $"Huobi ({_typeMarket})",
							Message = $"Symbol: {x.Symbol}, " +
							$"Order: {x.OrderId}," +
							$"NumberTrade: {x.TradeId}, " +
							$"Volume: {x.TradeQuantity * x.TradePrice}, Quantity: {x.TradeQuantity}, Operation: {x.Side}"
						};


						ConnectorLogger.WriteLog(messageOrder);
						ConnectorLogger.WriteLog(messageTrade);
					}
				}, new ExecutionDataflowBlockOptions() { EnsureOrdered = true });

				// Each spot buffer gets its own handler, and all three are linked only in this
				// branch.
				_huobiSocket.BufferSubmittedOrderUpdate.LinkTo(bufferSubmittedOrderUpdate);
				_huobiSocket.BufferCancelledOrderUpdate.LinkTo(bufferCancelledOrderUpdate);
				_huobiSocket.BufferMatchedOrderUpdate.LinkTo(bufferMatchedOrderUpdate);
			}

			// Futures handlers have the same shape as the spot ones, but they convert contract
			// volumes with the instrument's lot settings. They also consume
			// BufferOrderUpdateUsdFutures, where a numeric status decides which rows are produced.
			if (_typeMarket.Equals(TypeMarket.Futures))
			{
				await _huobiSocket.SubscribeToOrderUpdatesAsync();

				// Handles raw futures order updates, keyed by contract code and numeric status.
				ActionBlock<HuobiOrderUpdateUsdFutures> bufferOrderUpdate = new(x =>
				{
					// The instrument is looked up by contract code among the terminal's "Huobi
					// (Futures)" parameters; an update whose instrument is not in that list
					// produces no row and no log entry.
					ISecurity security = _abstractTerminal.BaseTable.CurrentParamModelList.Find(find => find.Symbol.Equals(x.contract_code) && find.ClassCode == $"Huobi ({TypeMarket.Futures})");
					if (security != null)
					{
						// Statuses 1, 2 and 3 produce a PartMatched order with the whole volume
						// remaining. This lot conversion repeats throughout: with LotSizeAccuracy
						// 0 the volume is multiplied by LotSize (5 at LotSize 0.01 gives 0.05),
						// otherwise it is divided by 10 to that power (5000 at accuracy 3 gives
						// 5).
						if (x.status == 1 || x.status == 2 || x.status == 3)
						{
							// created_at, ts and canceled_at are Unix milliseconds;
							// FromUnixTimeMilliseconds(...).DateTime gives the UTC instant as a
							// DateTime of unspecified kind.
							Orders orders = new()
							{
								Status = BelbeNor.EnumOrderStatus.PartMatched,
								Account = Key,
								ClientCode = SecretKey,
								QuantityRemaining = security.LotSizeAccuracy == 0 ? Convert.ToDouble(x.volume) * security.LotSize : Convert.ToDouble(x.volume) / Math.Pow(10, security.LotSizeAccuracy),
								Price = Convert.ToDouble(x.price),
								UserId = x.client_order_id == null ? string.Empty : x.client_order_id.Value.ToString(),
								OrderId = x.order_id_str,
								Time = DateTimeOffset.FromUnixTimeMilliseconds(x.created_at).DateTime,
								Symbol = x.contract_code.ToUpper(),
								ClassCode = $"Huobi ({_typeMarket})",
								Quantity = security.LotSizeAccuracy == 0 ? Convert.ToDouble(x.volume) * security.LotSize : Convert.ToDouble(x.volume) / Math.Pow(10, security.LotSizeAccuracy),
								Operation = x.direction == "sell" ? BelbeNor.EnumOperation.Sell : BelbeNor.EnumOperation.Buy
							};

							_abstractTerminal.QueueOrders.Enqueue(orders);

							MessageModel message = new()
							{
								ActionName = $"Socket (User order)",
								ActionTime = DateTimeOffset.FromUnixTimeMilliseconds(x.created_at).DateTime,
								ExchangeName = $"Huobi (Futures)",
								Message = $"Symbol: {x.contract_code}, " +
								$"Status: {BelbeNor.EnumOrderStatus.PartMatched}, " +
								$"Number: {x.order_id_str}," +
								$"Id: {x.client_order_id ?? -1}, " +
								$"Balance: {x.volume}, Quantity: {x.volume}, Operation: {x.direction}"
							};

							ConnectorLogger.WriteLog(message);
						}
						// Statuses 7, 11 and 5 produce a Cancel row whose remaining quantity is
						// volume minus trade_volume, e.g. 10 ordered and 4 traded leave 6 before
						// lot conversion. The log says Cancel for 7 and Rejected for 5 and 11,
						// while the queued row is Cancel for all three.
						if (x.status == 7 || x.status == 11 || x.status == 5)
						{
							Orders orders = new()
							{
								Status = BelbeNor.EnumOrderStatus.Cancel,
								Account = Key,
								ClientCode = SecretKey,
								UserId = x.client_order_id == null ? string.Empty : x.client_order_id.Value.ToString(),
								Symbol = x.contract_code.ToUpper(),
								ClassCode = $"Huobi ({_typeMarket})",
								Time = DateTimeOffset.FromUnixTimeMilliseconds(x.ts).DateTime,
								OrderId = x.order_id_str,
								QuantityRemaining = security.LotSizeAccuracy == 0 ? Convert.ToDouble(x.volume - x.trade_volume) * security.LotSize : Convert.ToDouble(x.volume - x.trade_volume) / Math.Pow(10, security.LotSizeAccuracy),
								CancelOrderTime = DateTimeOffset.FromUnixTimeMilliseconds(x.canceled_at).DateTime,
								Price = Convert.ToDouble(x.price),
								Quantity = security.LotSizeAccuracy == 0 ? Convert.ToDouble(x.volume) * security.LotSize : Convert.ToDouble(x.volume) / Math.Pow(10, security.LotSizeAccuracy),
								Operation = x.direction == "sell" ? BelbeNor.EnumOperation.Sell : BelbeNor.EnumOperation.Buy
							};

							MessageModel message = new()
							{
								ActionName = $"Socket (User order)",
								ActionTime = DateTimeOffset.FromUnixTimeMilliseconds(x.ts).DateTime,
								ExchangeName = $"Huobi (Futures)",
								Message = $"Symbol: {x.contract_code}, " +
								$"Status: {(x.status == 7 ? BelbeNor.EnumOrderStatus.Cancel : BelbeNor.EnumOrderStatus.Rejected)}, " +
								$"Number: {x.order_id_str}," +
								$"Id: {x.client_order_id ?? -1}, " +
								$"Balance: {x.volume - x.trade_volume}, Quantity: {x.volume}, Operation: {x.direction}"
							};
							// In this branch the log is written before the row is queued.
							ConnectorLogger.WriteLog(message);
							_abstractTerminal.QueueOrders.Enqueue(orders);
						}
						// Statuses 4 and 6 carry fills: one Deal for each entry in x.trade, then
						// one Orders row for the parent order, Performed for 6 and PartMatched for
						// 4.
						if (x.status == 4 || x.status == 6)
						{
							// Each deal's quantity and volume use the same lot conversion; volume
							// is trade_volume times trade_price before scaling.
							foreach (var trade in x.trade)
							{
								Deal deal = new()
								{
									Account = Key,
									ClientCode = SecretKey,
									ClassCode = $"Huobi ({_typeMarket})",
									Operation = x.direction == "sell" ? BelbeNor.EnumOperation.Sell : BelbeNor.EnumOperation.Buy,
									Price = Convert.ToDouble(trade.trade_price),
									Symbol = x.contract_code.ToUpper(),
									OrderId = x.order_id_str,
									TradeId = trade.id,
									DateTrade = DateTimeOffset.FromUnixTimeMilliseconds(x.created_at).DateTime,
									Quantity = security.LotSizeAccuracy == 0 ? Convert.ToDouble(trade.trade_volume) * security.LotSize : Convert.ToDouble(trade.trade_volume) / Math.Pow(10, security.LotSizeAccuracy),
									Volume = security.LotSizeAccuracy == 0 ? Convert.ToDouble(trade.trade_volume * trade.trade_price) * security.LotSize : Convert.ToDouble(trade.trade_volume * trade.trade_price) / Math.Pow(10, security.LotSizeAccuracy),
									IsMaker = x.trade.FirstOrDefault().role.Equals("maker") ? true : false
								};
								_abstractTerminal.QueueDeals.Enqueue(deal);

								// The trade log shows the order-level trade_volume as Quantity,
								// alongside the per-trade volume.
								MessageModel messageTrade = new()
								{
									ActionName = $"Socket (User trade)",
									ActionTime = DateTimeOffset.FromUnixTimeMilliseconds(x.ts).DateTime,
									ExchangeName = $"Huobi (Futures)",
									Message = $"Symbol: {x.contract_code}, " +
									$"Order: {x.order_id_str}," +
									$"NumberTrade: {trade.id}, " +
									$"Volume: {trade.trade_volume * trade.trade_price}, Quantity: {x.trade_volume}, Operation: {x.direction}"
								};

								ConnectorLogger.WriteLog(messageTrade);
							}

							// Remaining quantity subtracts only the trades listed in this message,
							// e.g. volume 10 with trades of 3 and 2 gives 5 before lot conversion;
							// status 6 then forces it to 0 below.
							Orders orders = new()
							{
								Status = x.status == 6 ? BelbeNor.EnumOrderStatus.Performed : BelbeNor.EnumOrderStatus.PartMatched,
								Account = Key,
								ClientCode = SecretKey,
								QuantityRemaining = security.LotSizeAccuracy == 0 ? Convert.ToDouble(x.volume - x.trade.Sum(a => a.trade_volume)) * security.LotSize : Convert.ToDouble(x.volume - x.trade.Sum(a => a.trade_volume)) / Math.Pow(10, security.LotSizeAccuracy),
								OrderId = x.order_id_str,
								Symbol = x.contract_code.ToUpper(),
								ClassCode = $"Huobi ({_typeMarket})",
								Quantity = security.LotSizeAccuracy == 0 ? Convert.ToDouble(x.volume) * security.LotSize : Convert.ToDouble(x.volume) / Math.Pow(10, security.LotSizeAccuracy),
								Operation = x.direction == "sell" ? BelbeNor.EnumOperation.Sell : BelbeNor.EnumOperation.Buy,
								Price = Convert.ToDouble(x.price),
								Time = DateTimeOffset.FromUnixTimeMilliseconds(x.created_at).DateTime,
								UserId = x.client_order_id == null ? string.Empty : x.client_order_id.Value.ToString(),
							};

							if (x.status == 6)
							{
								orders.QuantityRemaining = 0;
							}

							_abstractTerminal.QueueOrders.Enqueue(orders);

							MessageModel message = new()
							{
								ActionName = $"Socket (User order)",
								ActionTime = DateTimeOffset.FromUnixTimeMilliseconds(x.ts).DateTime,
								ExchangeName = "Huobi (Futures)",
								Message = $"Symbol: {x.contract_code}, " +
								$"Status: {(x.status == 6 ? BelbeNor.EnumOrderStatus.Performed : BelbeNor.EnumOrderStatus.PartMatched)}, " +
								$"Number: {x.order_id_str}," +
								$"Id: {x.client_order_id ?? -1}, " +
								$"Balance: {x.volume - x.trade.Sum(ms => ms.trade_volume)}, Quantity: {x.volume}, Operation: {x.direction}"
							};

							ConnectorLogger.WriteLog(message);
						}
					}
				}, new ExecutionDataflowBlockOptions() { EnsureOrdered = true });

				// Futures submitted updates: the instrument must be found in the terminal's
				// futures parameters, the quantity is lot-converted, and the side comes from Side
				// rather than the type string.
				ActionBlock<HuobiSubmittedOrderUpdate> bufferSubmittedOrderUpdate = new(x =>
				{
					ISecurity security = _abstractTerminal.BaseTable.CurrentParamModelList.Find(find => find.Symbol.Equals(x.Symbol) &&
					find.ClassCode == $"Huobi ({TypeMarket.Futures})");

					if (security != null)
					{
						Orders orders = new()
						{
							Status = BelbeNor.EnumOrderStatus.PartMatched,
							Account = Key,
							ClientCode = SecretKey,
							QuantityRemaining = security.LotSizeAccuracy == 0 ? Convert.ToDouble(x.Quantity) * security.LotSize : Convert.ToDouble(x.Quantity) / Math.Pow(10, security.LotSizeAccuracy),
							Price = Convert.ToDouble(x.Price),
							OrderId = x.OrderId.ToString(),
							UserId = x.ClientOrderId == null ? string.Empty : x.ClientOrderId,
							Time = x.CreateTime,
							Symbol = x.Symbol.ToUpper(),
							ClassCode = $"Huobi ({_typeMarket})",
							Quantity = security.LotSizeAccuracy == 0 ? Convert.ToDouble(x.Quantity) * security.LotSize: Convert.ToDouble(x.Quantity) / Math.Pow(10, security.LotSizeAccuracy),
							Operation = x.Side.Equals(OrderSide.Sell) ? BelbeNor.EnumOperation.Sell : BelbeNor.EnumOperation.Buy
						};

						_abstractTerminal.QueueOrders.Enqueue(orders);

						// This log line puts the client order id under Number and the exchange id
						// under Id.
						ConnectorLogger.WriteLog(new MessageModel
						{
							ActionName = $"Socket (User order)",
							ActionTime = x.CreateTime,
							ExchangeName = $"Huobi ({_typeMarket})",
							Message = $"Symbol: {x.Symbol}, " +
							$"Status: {BelbeNor.EnumOrderStatus.PartMatched}, " +
							$"Number: {x.ClientOrderId}," +
							$"Id: {x.OrderId}, " +
							$"Balance: {x.Quantity}, Quantity: {x.Quantity}, Operation: {x.Side}"
						});
					}

				}, new ExecutionDataflowBlockOptions() { EnsureOrdered = true });

				// Futures cancellations: both remaining and total quantities are lot-converted,
				// and an update without a matching instrument is skipped.
				ActionBlock<HuobiCanceledOrderUpdate> bufferCanceledOrderUpdate = new(x =>
				{
					ISecurity security = _abstractTerminal.BaseTable.CurrentParamModelList.Find(find => find.Symbol.Equals(x.Symbol) && find.ClassCode == $"Huobi ({TypeMarket.Futures})");
					if (security != null)
					{
						Orders orders = new()
						{
							Status = BelbeNor.EnumOrderStatus.Cancel,
							Account = Key,
							ClientCode = SecretKey,
							UserId = x.ClientOrderId == null ? string.Empty : x.ClientOrderId,
							Symbol = x.Symbol.ToUpper(),
							ClassCode = $"Huobi ({_typeMarket})",
							Time = x.UpdateTime ?? default,
							OrderId = x.OrderId.ToString(),
							QuantityRemaining = security.LotSizeAccuracy == 0 ? Convert.ToDouble(x.QuantityRemaining) * security.LotSize : Convert.ToDouble(x.QuantityRemaining) / Math.Pow(10, security.LotSizeAccuracy),
							CancelOrderTime = x.UpdateTime ?? default,
							Price = Convert.ToDouble(x.Price),
							Quantity = security.LotSizeAccuracy == 0 ? Convert.ToDouble(x.Quantity) * security.LotSize : Convert.ToDouble(x.Quantity) / Math.Pow(10, security.LotSizeAccuracy),
							Operation = x.Side.Equals(OrderSide.Sell) ? BelbeNor.EnumOperation.Sell : BelbeNor.EnumOperation.Buy
						};

						_abstractTerminal.QueueOrders.Enqueue(orders);

						ConnectorLogger.WriteLog(new MessageModel
						{
							ActionName = $"Socket (User order)",
							ActionTime = x.UpdateTime ?? DateTime.UtcNow,
							ExchangeName = $"Huobi ({_typeMarket})",
							Message = $"Symbol: {x.Symbol}, " +
							$"Status: {BelbeNor.EnumOrderStatus.Cancel}, " +
							$"Number: {x.OrderId}," +
							$"Id: {x.ClientOrderId}, " +
							$"Balance: {x.QuantityRemaining}, Quantity: {x.Quantity}, Operation: {x.Side}"
						});
					}

				}, new ExecutionDataflowBlockOptions() { EnsureOrdered = true });

				// Futures match updates produce a Deal and an Orders row for every state, whereas
				// the spot handler accepts only PartiallyFilled and Filled. Filled maps to
				// Performed and anything else to PartMatched, and the remaining quantity is not
				// forced to 0 here.
				ActionBlock<HuobiMatchedOrderUpdate> bufferMatchedOrderUpdate = new(x =>
				{
					ISecurity security = _abstractTerminal.BaseTable.CurrentParamModelList.Find(find => find.Symbol.Equals(x.Symbol) && find.ClassCode == $"Huobi ({TypeMarket.Futures})");
					if (security != null)
					{
						// Quantity and Volume pass through the lot conversion; Volume scales the
						// raw quantity times price in one step.
						Deal deal = new()
						{
							Account = Key,
							ClientCode = SecretKey,
							ClassCode = $"Huobi ({_typeMarket})",
							Operation = x.Side.Equals(OrderSide.Sell) ? BelbeNor.EnumOperation.Sell : BelbeNor.EnumOperation.Buy,
							Price = Convert.ToDouble(x?.TradePrice),
							Symbol = x.Symbol.ToUpper(),
							OrderId = x.OrderId.ToString(),
							TradeId = x.TradeId.ToString(),
							DateTrade = x.TradeTime,
							Quantity = security.LotSizeAccuracy == 0 ? Convert.ToDouble(x?.TradeQuantity) * security.LotSize : Convert.ToDouble(x?.TradeQuantity) / Math.Pow(10, security.LotSizeAccuracy),
							Volume = security.LotSizeAccuracy == 0 ? Convert.ToDouble(x?.TradeQuantity * x?.TradePrice) * security.LotSize : Convert.ToDouble(x?.TradeQuantity * x?.TradePrice) / Math.Pow(10, security.LotSizeAccuracy),
						};

						Orders orders = new()
						{
							Status = x.Status.Equals(OrderState.Filled) ? BelbeNor.EnumOrderStatus.Performed : BelbeNor.EnumOrderStatus.PartMatched,
							Account = Key,
							ClientCode = SecretKey,
							QuantityRemaining = security.LotSizeAccuracy == 0 ? Convert.ToDouble(x.QuantityRemaining) * security.LotSize : Convert.ToDouble(x.QuantityRemaining) / Math.Pow(10, security.LotSizeAccuracy),
							OrderId = x.OrderId.ToString(),
							Symbol = x.Symbol,
							ClassCode = $"Huobi ({_typeMarket})",
							Price = Convert.ToDouble(x.Price),
							Quantity = security.LotSizeAccuracy == 0 ? Convert.ToDouble(x.Quantity) * security.LotSize : Convert.ToDouble(x.Quantity) / Math.Pow(10, security.LotSizeAccuracy),
							Operation = x.Side.Equals(OrderSide.Sell) ? BelbeNor.EnumOperation.Sell : BelbeNor.EnumOperation.Buy,
						};

						_abstractTerminal.QueueDeals.Enqueue(deal);
						_abstractTerminal.QueueOrders.Enqueue(orders);

						MessageModel messageOrder = new()
						{
							ActionName = "Socket (User order)",
							ActionTime = x.TradeTime,
							ExchangeName = $"Huobi ({_typeMarket})",
							Message = $"Symbol: {x.Symbol}, " +
							$"Status: {(x.Status.Equals(OrderState.Filled) ? BelbeNor.EnumOrderStatus.Performed : BelbeNor.EnumOrderStatus.PartMatched)}, " +
							$"Number: {x.OrderId}," +
							$"Id: {x.ClientOrderId ?? string.Empty}, " +
							$"Volume: {x.QuantityRemaining}, Quantity: {x.Quantity}, Operation: {x.Side}"
						};

						MessageModel messageTrade = new()
						{
							ActionName = "Socket (User trade)",
							ActionTime = x.TradeTime,
							ExchangeName = $"Huobi ({_typeMarket})",
							Message = $"Symbol: {x.Symbol}, " +
							$"Order: {x.OrderId}," +
							$"NumberTrade: {x.TradeId}, " +
							$"Volume: {x.TradeQuantity * x.TradePrice}, Quantity: {x.TradeQuantity}, Operation: {x.Side}"
						};


						ConnectorLogger.WriteLog(messageOrder);
						ConnectorLogger.WriteLog(messageTrade);
					}
				}, new ExecutionDataflowBlockOptions() { EnsureOrdered = true });

				// Four buffers are linked for futures, including the same submitted, cancelled and
				// matched buffers that the spot branch uses.
				_huobiSocket.BufferSubmittedOrderUpdate.LinkTo(bufferSubmittedOrderUpdate);
				_huobiSocket.BufferCancelledOrderUpdate.LinkTo(bufferCanceledOrderUpdate);
				_huobiSocket.BufferMatchedOrderUpdate.LinkTo(bufferMatchedOrderUpdate);
				_huobiSocket.BufferOrderUpdateUsdFutures.LinkTo(bufferOrderUpdate);

			}
		}

		/// <summary>
		/// Subscribes account balance updates and links a handler that turns each update into a
		/// MoneyLimit with total and available amounts, passed to AddMoneyLimit rather than queued.
		/// </summary>
		public async Task SubscribeToBalanceAsync()
		{
			await _huobiSocket.SubcribeToBalancesAccountAsync();

			ActionBlock<HuobiAccountUpdate> bufferBalances = new(account =>
			{
				MoneyLimit moneyLimit = new()
				{
					ClientCode = SecretKey,
					Account = Key,
					Currency = account.Asset.ToUpper(),
					Balance = Convert.ToDouble(account.Balance),
					FreeMoney = Convert.ToDouble(account.Available),
					Exchange = $"Huobi ({_typeMarket})"
				};
				_abstractTerminal.AddMoneyLimit(moneyLimit);
			});

			_huobiSocket.BufferBalances.LinkTo(bufferBalances);
		}

		/// <summary>
		/// Subscribes position updates for the given instruments and links a handler that stores
		/// each as a signed PositionSymbol balance. A sell direction negates the volume (sell 10
		/// gives -10), any other direction keeps it positive, and a null direction gives 0.
		/// </summary>
		public async Task SubscribeToPositionAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
		{
			await _huobiSocket.SubcribeToPostitionsAsync(avalibleInstrumentsModels);

			ActionBlock<HuobiPositionFuturesUpdate> bufferPositions = new(x =>
			{
				PositionSymbol limit = new()
				{
					Account = Key,
					ClientCode = SecretKey,
					ClassCode = $"Huobi ({_typeMarket})",
					Balance = x.direction == null ? 0 : x.direction.Equals("sell") ? -Convert.ToDouble(x.volume) : Convert.ToDouble(x.volume),
					Symbol = x.contract_code,
					NameSymbol = x.symbol
				};

				// Positions go through AddPosition rather than a queue, the same path
				// GetOpenPositions uses for REST results.
				_abstractTerminal.AddPosition(limit);
			});

			_huobiSocket.BufferPositions.LinkTo(bufferPositions);
		}

		/// <summary>
		/// Delegates to the socket's request to drop all subscriptions.
		/// </summary>
		public async Task UnsubscribeAll()
		{
			await _huobiSocket.UnSubcribeAllAsync();
		}
		#endregion

		#region Rest logic

		//Получение полного списка бумаг со всеми параметрами
		//В том числе идет проверка делистингуемых бумаг, по параметру exceptedSymbols
		#region Ticker

		private void RemoveSymbol(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, IEnumerable<string> exceptedSymbols)
		{
			// For each name, only the first spot entry with that symbol is removed. Each removal
			// posts a localized delisting notice to the message queue and writes a log entry.
			foreach (string item in exceptedSymbols)
			{
				int deleteIndex = avalibleInstrumentsModels.FindIndex(x => x.Symbol == item && x.ClassCode == $"Huobi ({TypeMarket.Spot})");

				if (deleteIndex != -1)
				{
					avalibleInstrumentsModels.RemoveAt(deleteIndex);
					_queueMessage.PostMessage($"Huobi ({TypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.DelistingSymbolKey)} [{item}]");
					ConnectorLogger.WriteLog(new MessageModel()
					{
						ActionName = $"Delete symbol",
						ActionTime = DateTime.UtcNow,
						ExchangeName = $"Huobi ({TypeMarket.Spot})",
						Message = "Symbol: " + item
					});
				}
			}
		}

		private void RemoveFutureSymbol(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, IEnumerable<string> exceptedSymbols)
		{
			foreach (string item in exceptedSymbols)
			{
				// Futures entries are matched by ShortName, the exchange-form symbol that the
				// futures ticker list returns.
				int deleteIndex = avalibleInstrumentsModels.FindIndex(x => x.ShortName == item && x.ClassCode == $"Huobi ({TypeMarket.Futures})");

				if (deleteIndex != -1)
				{
					avalibleInstrumentsModels.RemoveAt(deleteIndex);
					
					_queueMessage.PostMessage($"Huobi ({TypeMarket.Futures}): {LanguageModel.GetString(LanguageBaseKeys.DelistingSymbolKey)} [{item}]");
					ConnectorLogger.WriteLog(new MessageModel()
					{
						ActionName = $"Delete symbol",
						ActionTime = DateTime.UtcNow,
						ExchangeName = $"Huobi ({TypeMarket.Futures})",
						Message = "Symbol: " + item
					});
				}
			}
		}

		/// <summary>
		/// Compares the spot symbols in the caller's list with the exchange's current spot symbols
		/// and removes from the list, in place, those the exchange no longer returns. Example: the
		/// list holds BTCUSDT and OLDUSDT, the exchange returns only BTCUSDT, so OLDUSDT is
		/// removed. With no spot entries it returns before logging.
		/// </summary>
		private void CheckSpotDelistingSymbols
			(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, IEnumerable<string> symbols)
		{
			List<string> currentSymbols = avalibleInstrumentsModels.Where(x => x.ClassCode == $"Huobi ({TypeMarket.Spot})").Select(x => x.Symbol).ToList();

			if (!currentSymbols.Any())
			{
				return;
			}
			// The log records every spot symbol the list held before removal, under the action
			// name "Added symbols".
			ConnectorLogger.WriteLog(new MessageModel()
			{
				ActionName = $"Added symbols",
				ActionTime = DateTime.UtcNow,
				ExchangeName = $"Huobi ({TypeMarket.Spot})",
				Message = $"Symbols ({currentSymbols.Count}): {string.Join(',', currentSymbols)}"
			});

			// Except keeps only the list's symbols absent from the exchange set, and drops
			// duplicates among them.
			List<string> differenceSymbols = currentSymbols.Except(symbols).ToList();

			if (differenceSymbols.Any())
			{
				RemoveSymbol(avalibleInstrumentsModels, differenceSymbols);
			}
		}

		/// <summary>
		/// Same check for futures, keyed on ShortName and compared with the exchange symbols
		/// exactly as returned, without upper-casing.
		/// </summary>
		private void CheckFutureDelistingSymbols
			(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, IEnumerable<string> symbols)
		{
			List<string> currentSymbols = avalibleInstrumentsModels.Where(x => x.ClassCode == $"Huobi ({TypeMarket.Futures})").Select(x => x.ShortName).ToList();

			if (!currentSymbols.Any())
			{
				return;
			}
			ConnectorLogger.WriteLog(new MessageModel()
			{
				ActionName = $"Added symbols",
				ActionTime = DateTime.UtcNow,
				ExchangeName = $"Huobi ({TypeMarket.Futures})",
				Message = $"Symbols ({currentSymbols.Count}): {string.Join(',', currentSymbols)}"
			});

			List<string> differenceSymbols = currentSymbols.Except(symbols).ToList();

			if (differenceSymbols.Any())
			{
				RemoveFutureSymbol(avalibleInstrumentsModels, differenceSymbols);
			}
		}

		/// <summary>
		/// Получение всех тикеров в HuobiModel при его инициализации
		/// </summary>
		public async Task<List<Securities>> GetAllTickers(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
		{
			// Both REST calls start before either is awaited, so the spot and futures lists
			// download concurrently.
			var spotTickersTask = _huobiRestAPI.GetSpotTickersAsync();
			var futuresTickersTask = _huobiRestAPI.GetFuturesTickersAsync();

			var spotTickers = await spotTickersTask;
			var futureTickers = await futuresTickersTask;

			// The delisting checks run before the rows are built and prune the caller's instrument
			// list, not the list returned here; spot exchange symbols are upper-cased to match the
			// list's form.
			CheckSpotDelistingSymbols(avalibleInstrumentsModels, spotTickers.Select(x => x.Symbol.ToUpper()));
			CheckFutureDelistingSymbols(avalibleInstrumentsModels, futureTickers.Select(x => x.Symbol));

			List<Securities> securitiesInfo = new();

			// Futures symbols are stripped of non-word characters (BTC-USDT becomes BTCUSDT) and
			// registered with their MinAmount in OrderBookLot.Futures for order book scaling;
			// TryAdd keeps the first value if a symbol is already registered.
			foreach (var j in futureTickers.Select(x => new {Symbol = Regex.Replace(x.Symbol, @"\W", ""), MinAmount = x.MinAmount }).ToList())
			{
				OrderBookLot.Futures.TryAdd(j.Symbol, j.MinAmount);
			}

			// Spot mapping: TickSize is used as a count of decimals, so Accuracy is that count and
			// MinStep and PointCost are 0.1 raised to it (4 gives 0.0001). BaseActive takes the
			// quote asset, while ShortName and QuotesBasis take the base asset. Entries with an
			// empty symbol or quote asset are dropped.
			securitiesInfo.AddRange(
				spotTickers.Select(x => new Securities()
				{
					Symbol = x.Symbol.ToUpper(),
					ClassCode = $"Huobi ({TypeMarket.Spot})",
					IsCrypto = true,
					BaseActive = x.QuoteAsset.ToUpper(),
					ShortName = x.BaseAsset.ToUpper(),
					QuotesBasis = x.BaseAsset.ToUpper(),
					TradingStatus = LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey),
					Status = LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey),
					Accuracy = (int)x?.TickSize,
					LotSize = Convert.ToDouble(x?.LotSize),
					MinStep = Convert.ToDouble(Math.Pow(0.1, (int)x?.TickSize)),
					PointCost = Convert.ToDouble(Math.Pow(0.1, (int)x?.TickSize)),
					MinAmount = Convert.ToDouble(x?.MinAmount),
					MaxAmount = Convert.ToDouble(x?.MaxAmount),
					TimeLastChange = x.TimeLastChange,
					LotSizeAccuracy = x.LostSizeAccuracy,
					IsTrade = true,
				}).Where(ticker => !string.IsNullOrEmpty(ticker.Symbol) && !string.IsNullOrEmpty(ticker.BaseActive)).ToList()
			);

			// Futures mapping: TickSize is the step itself, so MinStep and PointCost take it
			// directly and Accuracy comes from StepHelper.GetDecimalCount of it. LotSize is
			// MinAmount, the same figure stored in OrderBookLot.Futures, and ShortName keeps the
			// exchange form of the symbol that REST calls use.
			securitiesInfo.AddRange(
				futureTickers.Select(x => new Securities()
				{
					Symbol = Regex.Replace(x.Symbol, @"\W", ""),
					ClassCode = $"Huobi ({TypeMarket.Futures})",
					IsCrypto = true,
					BaseActive = x.QuoteAsset.ToUpper(),
					ShortName = x.Symbol.ToUpper(),
					QuotesBasis = x.BaseAsset.ToUpper(),
					TradingStatus = LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey),
					Status = LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey),
					Accuracy = StepHelper.GetDecimalCount(Convert.ToDecimal(x?.TickSize)),
					LotSize = Convert.ToDouble(x?.MinAmount),
					MinStep = Convert.ToDouble(x?.TickSize),
					PointCost = Convert.ToDouble(x?.TickSize),
					MinAmount = Convert.ToDouble(x?.MinAmount),
					MaxAmount = Convert.ToDouble(x?.MaxAmount),
					LotSizeAccuracy = x.LostSizeAccuracy,
					TimeLastChange = x.TimeLastChange,
					IsTrade = true,
				}).Where(ticker => !string.IsNullOrEmpty(ticker.Symbol) && !string.IsNullOrEmpty(ticker.BaseActive)).ToList()
			);

			return securitiesInfo;
		}
		#endregion

		#region History bars
		/// <summary>
		/// Получение свечек
		/// </summary>
		public async Task<Candles> GetHistoryKlinesAsync(AvalibleInstrumentsModel avalibleInstruments, EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd)
		{
			List<HuobiKline> listKliens = new();

			// A monthly request of up to 2000 candles is used only to find where history begins:
			// dateStart is raised to the first returned candle's open time if it lies earlier.
			// First needs at least one candle in that response.
			var firstRequestCandle = await _huobiRestAPI.GetKlinesAsync(avalibleInstruments, EnumTimeFrameDownLoad.Month, size: 2000);
			var availableDate = firstRequestCandle.First().OpenTime;
			if (dateStart < availableDate)
			{
				dateStart = availableDate;
			}
			// endTime is the moving end of each request window; realStartTime and realEndTime keep
			// the bounds fixed for progress reporting while dateStart advances.
			DateTime endTime = dateStart;
			DateTime realStartTime = dateStart;
			DateTime realEndTime = dateEnd;
			// Spot history comes from one request of up to 2000 candles, whose order is then
			// reversed; futures and swap history is paged in the loop below.
			if(avalibleInstruments.ClassCode.Contains(TypeMarket.Spot.ToString()))
			{
				IEnumerable<HuobiKline> currentKlines = await _huobiRestAPI.GetKlinesAsync(avalibleInstruments, timeFrame, dateStart, endTime, 2000);

				listKliens.AddRange(currentKlines);
				listKliens.Reverse();
			}
			else
			{
				// Each pass requests one window, stops early once the instrument's cancel flag is
				// set, and reports progress after the window.
				while (dateStart < dateEnd)
				{
					if (avalibleInstruments.IsCancelLoad)
					{
						break;
					}
					// The window spans 1500 candles of the timeframe (see AddTimeToEndTime) and is
					// clipped to dateEnd; with Hour1 and start S, the first window ends at S plus
					// 1500 hours.
					endTime = AddTimeToEndTime(timeFrame, endTime);
					if (endTime > dateEnd)
					{
						endTime = dateEnd;
					}
					IEnumerable<HuobiKline> currentKlines = await _huobiRestAPI.GetKlinesAsync(avalibleInstruments, timeFrame, dateStart, endTime);
					int curCandleCount = listKliens.Count;
					if (currentKlines.Any())
					{
						listKliens.AddRange(currentKlines);

						// The next window starts one timeframe after the last candle received,
						// e.g. a last open at 10:00 on Hour1 gives 11:00, so that candle is not
						// requested again.
						dateStart = AddTimeToDateStart(currentKlines.Last().OpenTime, timeFrame);
						if (curCandleCount == listKliens.Count)
						{
							break;
						}
					}
					else
					{
						// An empty window jumps dateStart to the window's end, so a stretch
						// without candles does not stall the loop.
						dateStart = endTime;
					}

					avalibleInstruments.SetProgress(dateStart, realStartTime, realEndTime);
				}
			}
			
			Candles candles = new();

			// Candles that open after dateEnd and candles with zero volume are dropped before
			// conversion.
			listKliens = listKliens.Where(x => x.OpenTime <= dateEnd).Where(x => x.Volume > 0).ToList();
			foreach (HuobiKline k in listKliens)
			{
				candles.Candle.Add(new CandleModel()
				{
					Close = Convert.ToDouble(k.ClosePrice),
					High = Convert.ToDouble(k.HighPrice),
					Open = Convert.ToDouble(k.OpenPrice),
					Low = Convert.ToDouble(k.LowPrice),
					Volume = Convert.ToDouble(k.Volume),
					TradeDateTime = k.OpenTime
				});
			}

			// The result's class code follows the instrument's: Spot or Futures when its class
			// code names them, Swap for anything else.
			if (avalibleInstruments.ClassCode.Contains($"({TypeMarket.Spot})"))
			{
				candles.ClassCode = $"Huobi ({TypeMarket.Spot})";
			}
			else if(avalibleInstruments.ClassCode.Contains($"({TypeMarket.Futures})"))
			{
				candles.ClassCode = $"Huobi ({TypeMarket.Futures})";
			}
			else
			{
				candles.ClassCode = $"Huobi ({TypeMarket.Swap})";
			}
			
			// Progress is set to 100 whether the loop finished or was cancelled.
			avalibleInstruments.ProgressUpdate = 100;
			return candles;
		}
		#endregion

		#region Order logic
		/// <summary>
		/// Spot orders go straight to REST with the given symbol and clientOrderId. Futures and
		/// swap orders are sent under the ShortName of the matching instrument for the current
		/// market, with no client order id and the counter instead; a null, empty or non-matching
		/// list leaves the symbol empty.
		/// </summary>
		public async Task PlaceOrderAsync(List<AvalibleInstrumentsModel> avalibleInstruments, string symbol, OrderSide orderSide, OrderType orderType, decimal quantity,
			decimal price, int leverage = 2, TimeInForce? timeInForce = null, string clientOrderId = null, long? counter = null)
		{
			if (_typeMarket.Equals(TypeMarket.Spot))
			{
				await _huobiRestAPI.PlaceOrderAsync(symbol, orderSide, orderType, quantity, price, leverage, timeInForce, clientOrderId);
			}
			string resymbol = "";
			if (_typeMarket.Equals(TypeMarket.Swap) || _typeMarket.Equals(TypeMarket.Futures))
			{
				if (avalibleInstruments != null && avalibleInstruments.Count() > 0)
				{
					AvalibleInstrumentsModel symbolmodel = avalibleInstruments.Find(x => x.Symbol == symbol && x.ClassCode == $"Huobi ({_typeMarket})");
					if (symbolmodel != null)
					{
						resymbol = symbolmodel.ShortName;
					}
				}
			}
			if (_typeMarket.Equals(TypeMarket.Swap))
			{
				await _huobiRestAPI.PlaceOrderAsync(resymbol, orderSide, orderType, quantity, price, leverage, timeInForce, null, counter);
			}
			if (_typeMarket.Equals(TypeMarket.Futures))
			{
				await _huobiRestAPI.PlaceOrderAsync(resymbol, orderSide, orderType, quantity, price, leverage, timeInForce, null, counter);
			}
		}

		/// <summary>
		/// For futures and swap, the symbol is translated to the instrument's ShortName. A
		/// non-empty list must contain a match, because the Find result is dereferenced; a null or
		/// empty list leaves the symbol empty. Other markets cancel under the symbol as given.
		/// </summary>
		public async Task CancelOrderAsync(List<AvalibleInstrumentsModel> avalibleInstruments, string symbol, long orderId)
		{
			string resymbol = "";
			if (_typeMarket.Equals(TypeMarket.Swap) || _typeMarket.Equals(TypeMarket.Futures))
			{
				if (avalibleInstruments != null && avalibleInstruments.Count() > 0)
				{
					resymbol = avalibleInstruments.Find(x => x.Symbol == symbol && x.ClassCode == $"Huobi ({_typeMarket})").ShortName;
				}
			}
			else
			{
				resymbol = symbol;
			}
			await _huobiRestAPI.CancelOrderAsync(resymbol, orderId);
		}
		#endregion

		/// <summary>
		/// Запрос всех пользовательских данных от биржи
		/// </summary>
		public void GetUserData(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, bool isGetDealOrder)
		{
			// Balances are always requested, positions only outside spot, and open orders, trades
			// and order history only when isGetDealOrder is set. All requests run concurrently and
			// the call blocks until they finish. An exception, including the one thrown by
			// Task.WaitAll, is reduced to its message, posted and logged rather than rethrown.
			try
			{
				List<Task> allTasks = new()
				{
					GetBalancesAsync()
				};

				if (!_typeMarket.Equals(TypeMarket.Spot))
				{
					allTasks.Add(GetOpenPositions(avalibleInstrumentsModels));
				}

				if (isGetDealOrder)
				{
					allTasks.AddRange(new List<Task>
					{
						GetOpenOrdersAsync(avalibleInstrumentsModels),
						GetAllUserTrades(avalibleInstrumentsModels),
						GetAllHistoryOrdersAsync(avalibleInstrumentsModels)
					});
				}
				Task.WaitAll(allTasks.ToArray());
			}
            catch (Exception ex)
            {
				_queueMessage.PostMessage("Error (GetUserData): " + ex.Message);

				ConnectorLogger.WriteLog(new MessageModel()
				{
					ActionName = $"Error (GetUserData)",
					ActionTime = DateTime.UtcNow,
					ExchangeName = $"Huobi",
					Message = ex.Message
				});
			}
		}

		/// <summary>
		/// Получение всех ордеров
		/// </summary>
		public async Task GetOpenOrdersAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
		{
			try
			{
				// Open orders for the instruments are fetched in one call with a limit of 100.
				// Each becomes a PartMatched row whose remaining quantity is quantity minus filled
				// (10 with 4 filled leaves 6).
				IEnumerable<HuobiOpenOrder> openOrders = await _huobiRestAPI.GetOpenOrders(avalibleInstrumentsModels, null, 100);
				if (openOrders != null && openOrders.Any())
				{
					foreach (Orders order in openOrders.Select(x => new Orders()
					{
						Status = BelbeNor.EnumOrderStatus.PartMatched,
						Account = Key,
						ClientCode = SecretKey,
						UserId = x.ClientOrderId == null ? string.Empty : x.ClientOrderId,
						QuantityRemaining = Convert.ToDouble(x.Quantity - x.QuantityFilled),
						OrderId = x.Id.ToString(),
						Time = x.CreateTime,
						Price = Convert.ToDouble(x.Price),
						Symbol = x.Symbol.ToUpper(),
						ClassCode = $"Huobi ({_typeMarket})",
						Quantity = Convert.ToDouble(x.Quantity),
						Operation = x.Side.Equals(OrderSide.Sell) ? BelbeNor.EnumOperation.Sell : BelbeNor.EnumOperation.Buy
					}))
					{
						_abstractTerminal.QueueOrders.Enqueue(order);
					}
				}
			}
			catch (Exception ex)
			{
				ConnectorLogger.WriteLog(new MessageModel()
				{
					ActionName = $"Error (GetOpenOrdersAsync)",
					ActionTime = DateTime.UtcNow,
					ExchangeName = $"Huobi",
					Message = ex.Message
				});
				_queueMessage.PostMessage("Huobi (GetOpenOrdersAsync): " + ex.Message);
			}
		}

		/// <summary>
		/// Получение истории ордеров
		/// </summary>
		public async Task GetAllHistoryOrdersAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, int limit = 100)
		{
			try
			{
				//Получение определенных тикеров
				if (_typeMarket.Equals(TypeMarket.Spot))
				{
					// Spot history is requested per spot symbol, using only the text before the
					// first '('. Materializing with ToList starts one GetHistoryOrdersAsync call
					// per symbol, and each call catches and logs its own errors.
					var allTask = avalibleInstrumentsModels.Where(x => x.ClassCode == $"Huobi ({_typeMarket})")
						.Select(x => x.Symbol).Select(x => x.Split('(').First()).ToList().Select(async symbol =>
						await GetHistoryOrdersAsync(avalibleInstrumentsModels, symbol, limit)).ToList();
				}
				else if (_typeMarket.Equals(TypeMarket.Futures))
				{
					// Futures use ShortName, trimmed the same way, so requests carry the
					// exchange-side symbol.
					var allTask = avalibleInstrumentsModels.Where(x => x.ClassCode == $"Huobi ({TypeMarket.Futures})")
						.Select(x => x.ShortName).Select(x => x.Split('(').First()).ToList().Select(async symbol =>
						await GetHistoryOrdersAsync(avalibleInstrumentsModels, symbol, limit)).ToList();
				}
			}
			catch (Exception ex)
			{
				ConnectorLogger.WriteLog(new MessageModel()
				{
					ActionName = $"Error (GetAllHistoryOrdersAsync)",
					ActionTime = DateTime.UtcNow,
					ExchangeName = $"Huobi",
					Message = ex.Message
				});
				_queueMessage.PostMessage("Huobi (GetAllHistoryOrdersAsync): " + ex.Message);
			}
		}

		/// <summary>
		/// Получение истории ордеров по символу
		/// </summary>
		/// <param name="symbol">Символ</param>
		/// <param name="limit">Максимальное количество возвращаемых записей</param>
		public async Task GetHistoryOrdersAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, string symbol = null, int? limit = null)
		{
			try
			{
				// Fetches up to limit orders for one symbol and queues only those not in
				// PartMatched state, leaving live orders to GetOpenOrdersAsync so the same order
				// is not queued twice.
				IEnumerable<HuobiOrder> orders = await _huobiRestAPI.GetHistoryOrdesAsync(symbol, limit);

				if (orders != null && orders.Any())
				{
					AvalibleInstrumentsModel ticker = null;

					// For spot, the instrument is matched by symbol; for futures or swap, by
					// ShortName or as the first swap instrument in the list. ticker is read only
					// for non-spot quantity conversion.
					if (_typeMarket.Equals(TypeMarket.Spot))
					{
						ticker = avalibleInstrumentsModels.Find(x => x.Security.Symbol.Equals(symbol) && _typeMarket.Equals(TypeMarket.Spot));
					}

					if (_typeMarket.Equals(TypeMarket.Futures) || _typeMarket.Equals(TypeMarket.Swap))
					{
						try
						{
							// The inner catch covers a failing lookup, posting a notice and
							// leaving ticker null.
							ticker = avalibleInstrumentsModels.Find(x => (x.Security.ShortName.Equals(symbol) && _typeMarket.Equals(TypeMarket.Futures)) || x.Security.ClassCode.Equals($"Huobi ({TypeMarket.Swap})"));
						}
						catch (Exception ex)
						{
							_queueMessage.PostMessage("Huobi (null object): history orders, " + ex.Message);
						}
					}

					// State mapping: Canceled becomes Cancel and Filled becomes Performed; a state
					// that passes none of the tests becomes PartMatched and is filtered out below.
					// Non-spot quantity uses Volume with the lot conversion, while remaining
					// quantity is quantity minus filled without conversion.
					foreach (Orders order in orders.Select(x =>
					{
						Orders ord = new()
						{
							Status = x.State.Equals(OrderState.Canceled) ? BelbeNor.EnumOrderStatus.Cancel :
							x.State.Equals(OrderState.Filled) ? BelbeNor.EnumOrderStatus.Performed : x.State.Equals(OrderStatus.Closed) ?
							BelbeNor.EnumOrderStatus.Rejected : BelbeNor.EnumOrderStatus.PartMatched,
							Account = Key,
							ClientCode = SecretKey,
							QuantityRemaining = Convert.ToDouble(x.Quantity - x.QuantityFilled),
							Price = Convert.ToDouble(x.Price),
							UserId = x.ClientOrderId == null ? string.Empty : x.ClientOrderId,
							OrderId = x.Id.ToString(),
							Time = x.CreateTime,
							Symbol = x.Symbol.ToUpper(),
							ClassCode = $"Huobi ({_typeMarket})",
							Quantity = _typeMarket.Equals(TypeMarket.Spot) ? Convert.ToDouble(x.Quantity) :
							ticker.Security.LotSizeAccuracy != 0 ? (Convert.ToDouble(x.Volume) / Math.Pow(10, ticker.Security.LotSizeAccuracy)) : (Convert.ToDouble(x.Volume) * ticker.Security.LotSize),
							Operation = x.Side.Equals(OrderSide.Sell) ? BelbeNor.EnumOperation.Sell : BelbeNor.EnumOperation.Buy
						};

						return ord;
					}).Where(x => !x.Status.Equals(BelbeNor.EnumOrderStatus.PartMatched)).ToList()) // убираем дубли от GetOpenOrders
					{
						_abstractTerminal.QueueOrders.Enqueue(order);
					}
				}
			}
			catch (Exception ex)
			{
				ConnectorLogger.WriteLog(new MessageModel()
				{
					ActionName = $"Error (GetHistoryOrdersAsync)",
					ActionTime = DateTime.UtcNow,
					ExchangeName = $"Huobi",
					Message = ex.Message
				});
				_queueMessage.PostMessage("Huobi (GetHistoryOrdersAsync): " + ex.Message);
			}
		}

		/// <summary>
		/// Получение всех балансов с биржи
		/// </summary>
		public async Task GetBalancesAsync()
		{
			try
			{
				// Each balance sets both Balance and EnterBalance to the reported amount and is
				// tagged "Huobi (<market>)"; the nested condition yields that same string for
				// every market.
				IEnumerable<HuobiBalance> balances = await _huobiRestAPI.GetBalancesAccountAsync();

				if (balances != null && balances.Any())
				{
					foreach (MoneyLimit limit in balances.Select(x => new MoneyLimit()
					{
						ClientCode = SecretKey,
						Account = Key,
						Currency = x.Asset.ToUpper(),
						Balance = Convert.ToDouble(x.Balance),
						EnterBalance = Convert.ToDouble(x.Balance),
						Exchange = _typeMarket == TypeMarket.Spot ? $"Huobi ({_typeMarket})" : _typeMarket == TypeMarket.Futures ? $"Huobi ({_typeMarket})" : $"Huobi ({_typeMarket})"
					}))
					{
						_abstractTerminal.AddMoneyLimit(limit);
					}
				}
			}
			catch (Exception ex)
			{
				ConnectorLogger.WriteLog(new MessageModel()
				{
					ActionName = $"Error (GetBalancesAsync)",
					ActionTime = DateTime.UtcNow,
					ExchangeName = $"Huobi",
					Message = ex.Message
				});
				_queueMessage.PostMessage("Huobi (GetBalancesAsync): " + ex.Message);
			}
		}

		private async Task GetOpenPositions(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
		{
			// Open positions go to AddPosition as reported, with the symbol used for both Symbol
			// and NameSymbol and no sign or lot conversion. This method has no catch of its own,
			// so its errors reach GetUserData's handler.
			IEnumerable<Position> positions = await _huobiRestAPI.GetCurrentOpenPositions(avalibleInstrumentsModels);
			if (positions != null && positions.Any())
			{
				foreach (PositionSymbol position in positions.Select(pos => new PositionSymbol()
				{
					Account = Key,
					ClientCode = SecretKey,
					ClassCode = $"Huobi ({_typeMarket})",
					Symbol = pos.Symbol,
					NameSymbol = pos.Symbol,
					Balance = Convert.ToDouble(pos.Quantity)
				}))
				{
					_abstractTerminal.AddPosition(position);
				}
			}
		}

		/// <summary>
		/// Получение всех совершенных сделок
		/// </summary>
		public async Task GetAllUserTrades(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, int limit = 300)
		{
			try
			{
				//Получение определенных тикеров
				if (_typeMarket.Equals(TypeMarket.Spot))
				{
					// Starts one GetUserTrade call per spot symbol (futures use ShortName) with
					// the given limit; each call logs its own failures.
					var allTask = avalibleInstrumentsModels.Where(x => x.ClassCode == $"Huobi ({_typeMarket})").Select(x => x.Symbol)
						.Select(async symbol => await GetUserTrade(avalibleInstrumentsModels, symbol, limit)).ToList();
				}
				else if (_typeMarket.Equals(TypeMarket.Futures))
				{
					var allTask = avalibleInstrumentsModels.Where(x => x.ClassCode == $"Huobi ({_typeMarket})").Select(x => x.ShortName)
						.Select(async symbol => await GetUserTrade(avalibleInstrumentsModels, symbol, limit)).ToList();
				}
			}
			catch (Exception ex)
			{
				ConnectorLogger.WriteLog(new MessageModel()
				{
					ActionName = $"Error (GetAllUserTrades)",
					ActionTime = DateTime.UtcNow,
					ExchangeName = $"Huobi",
					Message = ex.Message
				});
				_queueMessage.PostMessage("Huobi (GetAllUserTrades): " + ex.Message);
			}
		}

		/// <summary>
		/// Получение истории пользовательских трейдов
		/// </summary>
		/// <param name="symbol">Символ</param>
		/// <param name="limit">Максимальное количество возвращаемых записей</param>
		private async Task GetUserTrade
			(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, string symbol, int limit = 300)
		{
			try
			{
				// Converts each user trade to a Deal. Spot quantity is used as reported, with
				// volume as quantity times price. Non-spot quantity is lot-converted and volume is
				// that converted quantity times price, e.g. 3000 at accuracy 3 and price 2 gives
				// quantity 3 and volume 6. A missing trade id becomes an empty string.
				IEnumerable<UserTrade> trades = await _huobiRestAPI.GetAllUserTrades(symbol, limit);

				if (trades != null && trades.Any())
				{
					AvalibleInstrumentsModel ticker = null;

					// The instrument lookup follows GetHistoryOrdersAsync, and ticker is read only
					// for non-spot trades.
					if (_typeMarket.Equals(TypeMarket.Spot))
					{
						ticker = avalibleInstrumentsModels.Find(x => x.Security.Symbol.Equals(symbol) && _typeMarket.Equals(TypeMarket.Spot));
					}

					if (_typeMarket.Equals(TypeMarket.Futures) || _typeMarket.Equals(TypeMarket.Swap))
					{
						try
						{
							ticker = avalibleInstrumentsModels.Find(x => (x.Security.ShortName.Equals(symbol) && _typeMarket.Equals(TypeMarket.Futures)) || x.Security.ClassCode.Equals($"Huobi ({TypeMarket.Swap})"));
						}
						catch (Exception ex)
						{
							_queueMessage.PostMessage("Huobi (null object): user trades, " + ex.Message);
						}
					}

					foreach (Deal deal in trades.Select(x => new Deal()
					{
						Account = Key,
						ClientCode = SecretKey,
						ClassCode = $"Huobi ({_typeMarket})",
						Operation = x.Side.Equals(OrderSide.Sell) ? BelbeNor.EnumOperation.Sell : BelbeNor.EnumOperation.Buy,
						Price = Convert.ToDouble(x?.Price),
						Symbol = x.Symbol.ToUpper(),
						OrderId = x.OrderId.ToString(),
						TradeId = x.TradeId == null ? string.Empty : x.TradeId.ToString(),
						IsMaker = x.IsMaker,
						DateTrade = x.Timestamp,
						Quantity = _typeMarket.Equals(TypeMarket.Spot) ? Convert.ToDouble(x?.Quantity) :
						ticker.Security.LotSizeAccuracy != 0 ? (Convert.ToDouble(x.Quantity) / Math.Pow(10, ticker.Security.LotSizeAccuracy)) : (Convert.ToDouble(x.Quantity) * ticker.Security.LotSize),
						Volume = _typeMarket.Equals(TypeMarket.Spot) ? Convert.ToDouble(x?.Quantity) * Convert.ToDouble(x?.Price) :
						ticker.Security.LotSizeAccuracy != 0 ? ((Convert.ToDouble(x.Quantity) / Math.Pow(10, ticker.Security.LotSizeAccuracy)) * Convert.ToDouble(x?.Price)) : (Convert.ToDouble(x.Quantity) * Convert.ToDouble(x?.Price) * ticker.Security.LotSize)
					}))
					{
						_abstractTerminal.QueueDeals.Enqueue(deal);
					}
				}
			}
			catch (Exception ex)
			{
				ConnectorLogger.WriteLog(new MessageModel()
				{
					ActionName = $"Error (GetUserTrade)",
					ActionTime = DateTime.UtcNow,
					ExchangeName = $"Huobi",
					Message = ex.Message
				});
				_queueMessage.PostMessage("Huobi (GetUserTrade): " + ex.Message);
			}
		}
		#endregion

		/// <summary>
		/// Advances a candle open time by one candle of the timeframe, e.g. Hour4 adds 4 hours; any
		/// timeframe not listed returns DateTime.MinValue.
		/// </summary>
		private DateTime AddTimeToDateStart(DateTime dateStart, EnumTimeFrameDownLoad timeFrame)
		{
			if (timeFrame.Equals(EnumTimeFrameDownLoad.Minutes1))
			{
				return dateStart.AddMinutes(1);
			}
			else if (timeFrame.Equals(EnumTimeFrameDownLoad.Minutes5))
			{
				return dateStart.AddMinutes(5);
			}
			else if (timeFrame.Equals(EnumTimeFrameDownLoad.Minutes15))
			{
				return dateStart.AddMinutes(15);
			}
			else if (timeFrame.Equals(EnumTimeFrameDownLoad.Hour1))
			{
				return dateStart.AddHours(1);
			}
			else if (timeFrame.Equals(EnumTimeFrameDownLoad.Hour4))
			{
				return dateStart.AddHours(4);
			}
			else if (timeFrame.Equals(EnumTimeFrameDownLoad.Day))
			{
				return dateStart.AddDays(1);
			}
			else if (timeFrame.Equals(EnumTimeFrameDownLoad.Week))
			{
				return dateStart.AddDays(7);
			}
			else if (timeFrame.Equals(EnumTimeFrameDownLoad.Month))
			{
				return dateStart.AddMonths(1);
			}
			return new DateTime();
		}

		/// <summary>
		/// Moves a window end forward by 1500 candles: 1500, 7500 and 22500 minutes for Minutes1,
		/// Minutes5 and Minutes15; 1500 and 6000 hours for Hour1 and Hour4; 1500 days, 10500 days
		/// (1500 weeks) and 1500 months for Day, Week and Month.
		/// </summary>
		private DateTime AddTimeToEndTime(EnumTimeFrameDownLoad timeFrame, DateTime endTime)
		{
			if (timeFrame.Equals(EnumTimeFrameDownLoad.Minutes1))
			{
				return endTime.AddMinutes(1500);
			}
			else if (timeFrame.Equals(EnumTimeFrameDownLoad.Minutes5))
			{
				return endTime.AddMinutes(7500);
			}
			else if (timeFrame.Equals(EnumTimeFrameDownLoad.Minutes15))
			{
				return endTime.AddMinutes(22500);
			}
			else if (timeFrame.Equals(EnumTimeFrameDownLoad.Hour1))
			{
				return endTime.AddHours(1500);
			}
			else if (timeFrame.Equals(EnumTimeFrameDownLoad.Hour4))
			{
				return endTime.AddHours(6000);
			}
			else if (timeFrame.Equals(EnumTimeFrameDownLoad.Day))
			{
				return endTime.AddDays(1500);
			}
			else if (timeFrame.Equals(EnumTimeFrameDownLoad.Week))
			{
				return endTime.AddDays(10500);
			}
			else if (timeFrame.Equals(EnumTimeFrameDownLoad.Month))
			{
				return endTime.AddMonths(1500);
			}
			// Unlisted timeframes return DateTime.MinValue, which the clip to dateEnd in the
			// history loop does not raise.
			return new DateTime();
		}
		#endregion
	}
}
