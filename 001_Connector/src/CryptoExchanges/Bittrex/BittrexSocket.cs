/*
 * Wraps a Bittrex.Net socket client to stream market data and account updates into TPL Dataflow
 * buffers that the rest of the terminal reads. Ticker, trade and order-book streams are keyed by
 * instrument ShortName. A BufferBlock is created per symbol before subscribing, because each
 * callback posts into the buffer found by that key. The subscription id returned by the library is
 * kept in a matching dictionary so the stream can be unsubscribed later. Account streams
 * (balances, orders, user trades) post into three shared buffers. Connection events post localized
 * text to QueueMessage, and on a lost link they mark the terminal disconnected and set flags that
 * outside code reads.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Adapter;
using Bittrex.Net.Clients;
using Bittrex.Net.Objects;
using Bittrex.Net.Objects.Models;
using Bittrex.Net.Objects.Models.Socket;
using CryptoCon.Bittrex.Enums;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.Table.TableClass;

namespace Connector.CryptoExchanges.Bittrex
{
	public class BittrexSocket
	{
		/// <summary>
		/// The balance, order and user-trade loss handlers set LostConnection to true, and their
		/// restore handlers set ReconnectEnd to true. Nothing in this class sets either back to
		/// false.
		/// </summary>
		public bool LostConnection;
		public bool ReconnectEnd;

		/// <summary>
		/// Counterparts for the ticker, trade and order-book streams, set by the handlers in the
		/// SubscribeEvent region. These are also never cleared here.
		/// </summary>
		public bool LostConnectionPublic;
		public bool ReconnectEndPublic;

		private BittrexSocketClient _bittrexSocket;

		private readonly AbstractTerminal _abstractTerminal;
		private readonly BittrexRestApi _rest;
		/// <summary>
		/// Maps error codes returned by the exchange to localized text. Each subscribe method looks
		/// up Error.Message here and falls back to the raw message when it is not a key.
		/// </summary>
		private Dictionary<string, string> _errors;

		private string _classCode { get; set; }
		private TypeMarket _typeMarket;
		/// <summary>
		/// Each field holds only the result of the latest call of its subscribe method. For
		/// per-symbol streams that is the last symbol subscribed, so SubscribeToPublicEvent
		/// attaches handlers to that one subscription.
		/// </summary>
		private CallResult<UpdateSubscription> _subscribeToTickerUpdates;
		private CallResult<UpdateSubscription> _subscribeToOrderBookUpdate;
		private CallResult<UpdateSubscription> _subscribeToTradeUpdates;
		private CallResult<UpdateSubscription> _subscribeToBalanceUpdate;
		private CallResult<UpdateSubscription> _subscribeToOrderUpdate;
		private CallResult<UpdateSubscription> _subscribeToUserTradeUpdate;

		/// <summary>
		/// Maps ShortName to the subscription id returned by the library, for use by the UnSubcribe
		/// methods. A symbol appears here only after a successful subscribe.
		/// </summary>
		private ConcurrentDictionary<string, int> _dictionaryTickerUpdated;
		private ConcurrentDictionary<string, int> _dictionaryOrderBookUpdated;
		private ConcurrentDictionary<string, int> _dictionaryTradeUpdated;

		/// <summary>
		/// Shared queues for the account streams; the callbacks Post each update and consumers
		/// receive them in arrival order.
		/// </summary>
		public BufferBlock<BittrexExecutionUpdate> BufferUserTradeUpdate { get; set; }
		public BufferBlock<BittrexBalanceUpdate> BufferBalanceUpdate { get; set; }
		public BufferBlock<BittrexOrderUpdate> BufferOrderUpdate { get; set; }

		/// <summary>
		/// Per-symbol buffers keyed by ShortName. A key must exist before its stream is subscribed,
		/// because the callback indexes the dictionary directly.
		/// </summary>
		public Dictionary<string, BufferBlock<BittrexTick>> BufferStreamTick { get; set; }
		public Dictionary<string, BufferBlock<BittrexTradesUpdate>> BufferStreamTrade { get; set; }
		public Dictionary<string, BufferBlock<BittrexOrderBookUpdate>> BufferOrderBookUpdate { get; set; }

		/// <summary>
		/// Symbols whose ticker, order-book or trade subscription failed. The subscribe methods add
		/// to these bags on failure and take one item out on a successful resubscribe.
		/// </summary>
		private ConcurrentBag<string> _spotFailedSymbols;
		private ConcurrentBag<string> _orderBookFailedSymbols;
		private ConcurrentBag<string> _tradeFailedSymbols;

		private QueueMessage _queueMessage;

		/// <summary>
		/// Builds an authenticated client from the API key pair, which the account streams need.
		/// Init runs last so the buffers exist before any subscribe call.
		/// </summary>
		public BittrexSocket(string key, string secretKey, TypeMarket typeMarket, QueueMessage queueMessage, AbstractTerminal abstractTerminal, BittrexRestApi rest)
		{
			_typeMarket = typeMarket;
			_abstractTerminal = abstractTerminal;
			_bittrexSocket = new BittrexSocketClient(new BittrexSocketClientOptions()
			{
				ApiCredentials = new CryptoExchange.Net.Authentication.ApiCredentials(key, secretKey)
			});
			_rest = rest;
			_queueMessage = queueMessage;
			// Prefix used by the public-stream handlers; the account handlers use
			// _typeMarket.GetClassCode() instead.
			_classCode = $"Bittrex ({_typeMarket})";
			Init();
		}

		/// <summary>
		/// Builds an unauthenticated client for public market data. _typeMarket is not assigned
		/// here, so it keeps the enum's default value, and _classCode and the error prefixes are
		/// built from that.
		/// </summary>
		public BittrexSocket(QueueMessage queueMessage, AbstractTerminal abstractTerminal, BittrexRestApi rest)
		{
			_abstractTerminal = abstractTerminal;
			_bittrexSocket = new BittrexSocketClient();
			_rest = rest;
			_queueMessage = queueMessage;
			_classCode = $"Bittrex ({_typeMarket})";
			Init();
		}

		/// <summary>
		/// Each lookup falls back to an empty string when LanguageModel has no text for the key, so
		/// a known code can map to empty text.
		/// </summary>
		private void FillErrorsDictionary()
		{
			_errors = new Dictionary<string, string>
			{
				{"INSUFFICIENT_FUNDS", LanguageModel.GetString(LanguageBittrexKeys.ErrorInsufficientFundsKey) ?? ""},
				{"NOT_ALLOWED", LanguageModel.GetString(LanguageBittrexKeys.ErrorNowAllowedKey) ?? ""},
				{"MAX_ORDERS_ALLOWED", LanguageModel.GetString(LanguageBittrexKeys.ErrorMaxOrdersAllowedKey) ?? ""},
				{"CURRENCY_OFFLINE", LanguageModel.GetString(LanguageBittrexKeys.ErrorCurrencyOfflineKey) ?? ""},
				{"POST_ONLY", LanguageModel.GetString(LanguageBittrexKeys.ErrorPostOnlyKey) ?? ""}
			};
		}

		/// <summary>
		/// Creates every buffer, dictionary and bag. Each constructor calls it once, and
		/// ClearDictionaries later resets only part of this state.
		/// </summary>
		private void Init()
		{
			FillErrorsDictionary();

			BufferUserTradeUpdate = new BufferBlock<BittrexExecutionUpdate>();
			BufferOrderUpdate = new BufferBlock<BittrexOrderUpdate>();
			BufferBalanceUpdate = new BufferBlock<BittrexBalanceUpdate>();

			BufferStreamTick = new Dictionary<string, BufferBlock<BittrexTick>>();
			BufferOrderBookUpdate = new Dictionary<string, BufferBlock<BittrexOrderBookUpdate>>();
			BufferStreamTrade = new Dictionary<string, BufferBlock<BittrexTradesUpdate>>();

			_dictionaryTickerUpdated = new ConcurrentDictionary<string, int>();
			_dictionaryOrderBookUpdated = new ConcurrentDictionary<string, int>();
			_dictionaryTradeUpdated = new ConcurrentDictionary<string, int>();

			_spotFailedSymbols = new ConcurrentBag<string>();
			_orderBookFailedSymbols = new ConcurrentBag<string>();
			_tradeFailedSymbols = new ConcurrentBag<string>();
		}

		/// <summary>
		/// Empties the per-symbol bookkeeping and buffers so that later subscribe calls recreate
		/// them. Account buffers, _errors and the stored CallResult fields are left as they are.
		/// </summary>
		private void ClearDictionaries()
		{
			_dictionaryOrderBookUpdated.Clear();
			_dictionaryTickerUpdated.Clear();
			_dictionaryTradeUpdated.Clear();

			BufferStreamTick.Clear();
			BufferStreamTrade.Clear();
			BufferOrderBookUpdate.Clear();

			_spotFailedSymbols.Clear();
			_orderBookFailedSymbols.Clear();
			_tradeFailedSymbols.Clear();
		}

		/// <summary>
		/// For each listed symbol with a recorded trade id, unsubscribes by that id, then drops the
		/// id and the buffer. Symbols without an id are skipped, so a repeated call does nothing
		/// for symbols already removed.
		/// </summary>
		public async Task UnSubcribeToTradesTickerAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
		{
			foreach (var symbol in avalibleInstrumentsModel)
			{
				// A symbol whose trade subscription failed has a buffer but no id, so this check
				// keeps its buffer.
				if (_dictionaryTradeUpdated.ContainsKey(symbol.ShortName))
				{
					await _bittrexSocket.UnsubscribeAsync(_dictionaryTradeUpdated[symbol.ShortName]);
					_dictionaryTradeUpdated.TryRemove(symbol.ShortName, out var _);
					BufferStreamTrade.Remove(symbol.ShortName);
				}
			}
		}

		/// <summary>
		/// Same steps as the trade variant, applied to ticker ids and BufferStreamTick.
		/// </summary>
		public async Task UnSubcribeToTickerAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
		{
			foreach (var symbol in avalibleInstrumentsModel)
			{
				if (_dictionaryTickerUpdated.ContainsKey(symbol.ShortName))
				{
					await _bittrexSocket.UnsubscribeAsync(_dictionaryTickerUpdated[symbol.ShortName]);
					_dictionaryTickerUpdated.TryRemove(symbol.ShortName, out var _);
					BufferStreamTick.Remove(symbol.ShortName);
				}
			}
		}

		/// <summary>
		/// Same steps again for order-book ids and BufferOrderBookUpdate.
		/// </summary>
		public async Task UnSubcribeToOrderBookAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
		{
			foreach (var symbol in avalibleInstrumentsModel)
			{
				if (_dictionaryOrderBookUpdated.ContainsKey(symbol.ShortName))
				{
					await _bittrexSocket.UnsubscribeAsync(_dictionaryOrderBookUpdated[symbol.ShortName]);
					_dictionaryOrderBookUpdated.TryRemove(symbol.ShortName, out var _);
					BufferOrderBookUpdate.Remove(symbol.ShortName);
				}
			}
		}

		public async Task UnSubscribeToAccountUpdateAsync()
		{
			// Data is null on a failed CallResult, and the fields are null before
			// SubscribeToAccountUpdateAsync runs, so such streams are skipped here.
			if (_subscribeToBalanceUpdate?.Data != null)
				await _bittrexSocket.UnsubscribeAsync(_subscribeToBalanceUpdate.Data.Id);
			if (_subscribeToOrderUpdate?.Data != null)
				await _bittrexSocket.UnsubscribeAsync(_subscribeToOrderUpdate.Data.Id);
			if (_subscribeToUserTradeUpdate?.Data != null)
				await _bittrexSocket.UnsubscribeAsync(_subscribeToUserTradeUpdate.Data.Id);
		}

		/// <summary>
		/// The library drops every subscription on the client, then ClearDictionaries empties the
		/// local records so no stale id remains.
		/// </summary>
		public async Task UnSubcribeAllAsync()
		{
			await _bittrexSocket.UnsubscribeAllAsync();
			ClearDictionaries();
		}

		#region SubscribeEvent

		private void SubscribeToTickerUpdate_ConnectionClosed()
		{
			_queueMessage.PostMessage(_classCode + ": " + LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedTickerKey));
		}

		/// <summary>
		/// A lost ticker link marks the terminal disconnected and raises its connection-result
		/// event. The Closed handlers in this region only post a message.
		/// </summary>
		private void SubscribeToTickerUpdate_ConnectionLost()
		{
			_queueMessage.PostMessage(_classCode + ": " + LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostTickerKey));
			LostConnectionPublic = true;
			_abstractTerminal.IsConnect = false;
			_abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
		}

		/// <summary>
		/// obj is the time span the library passes with the restore; it is appended to the message.
		/// </summary>
		private void SubscribeToTickerUpdate_ConnectionRestored(TimeSpan obj)
		{
			_queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredTickerKey)} {obj}");
			ReconnectEndPublic = true;
		}

		private void SubscribeToTradesUpdate_ConnectionClosed()
		{
			_queueMessage.PostMessage(_classCode + ": " + LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedTradeKey));
		}

		private void SubscribeToTradesUpdate_ConnectionLost()
		{
			_queueMessage.PostMessage(_classCode + ": " + LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostTradeKey));
			LostConnectionPublic = true;
			_abstractTerminal.IsConnect = false;
			_abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
		}

		private void SubscribeToTradesUpdate_ConnectionRestored(TimeSpan obj)
		{
			_queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredTradeKey)} {obj}");
			ReconnectEndPublic = true;
		}

		private void SubscribeToOrderBookUpdate_ConnectionRestored(TimeSpan obj)
		{
			_queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredOrderBookKey)} {obj}");
			ReconnectEndPublic = true;
		}

		private void SubscribeToOrderBookUpdate_ConnectionClosed()
		{
			_queueMessage.PostMessage(_classCode + ": " + LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedOrderBookKey));
		}

		private void SubscribeToOrderBookUpdate_ConnectionLost()
		{
			_queueMessage.PostMessage(_classCode + ": " + LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostOrderBookKey));
			LostConnectionPublic = true;
			_abstractTerminal.IsConnect = false;
			_abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
		}

		/// <summary>
		/// Call this after the ticker, trade and order-book subscribe methods, because it reads
		/// their stored CallResults. A stream that is not yet subscribed, or whose last attempt
		/// failed, is skipped. Calling it twice attaches each handler twice.
		/// </summary>
		public void SubscribeToPublicEvent()
		{
			if (_subscribeToTickerUpdates?.Data != null)
			{
				_subscribeToTickerUpdates.Data.ConnectionLost += SubscribeToTickerUpdate_ConnectionLost;
				_subscribeToTickerUpdates.Data.ConnectionClosed += SubscribeToTickerUpdate_ConnectionClosed;
				_subscribeToTickerUpdates.Data.ConnectionRestored += SubscribeToTickerUpdate_ConnectionRestored;
			}

			if (_subscribeToTradeUpdates?.Data != null)
			{
				_subscribeToTradeUpdates.Data.ConnectionLost += SubscribeToTradesUpdate_ConnectionLost;
				_subscribeToTradeUpdates.Data.ConnectionClosed += SubscribeToTradesUpdate_ConnectionClosed;
				_subscribeToTradeUpdates.Data.ConnectionRestored += SubscribeToTradesUpdate_ConnectionRestored;
			}

			if (_subscribeToOrderBookUpdate?.Data != null)
			{
				_subscribeToOrderBookUpdate.Data.ConnectionLost += SubscribeToOrderBookUpdate_ConnectionLost;
				_subscribeToOrderBookUpdate.Data.ConnectionClosed += SubscribeToOrderBookUpdate_ConnectionClosed;
				_subscribeToOrderBookUpdate.Data.ConnectionRestored += SubscribeToOrderBookUpdate_ConnectionRestored;
			}
		}

		/// <summary>
		/// Runs the three account subscriptions one after another. A failure in one posts a message
		/// and does not stop the next.
		/// </summary>
		public async Task SubscribeToAccountUpdateAsync()
		{
			await SubscribeToBalanceUpdatesAsync();
			await SubscribeToOrderUpdatesAsync();
			await SubscribeToUserTradeUpdatesAsync();
		}

		#region метод для подписи на сделки пользователя

		public async Task SubscribeToUserTradeUpdatesAsync()
		{
			// Makes up to 10 attempts with a 200 ms wait after each failure, including the tenth.
			// A stream that never succeeds therefore costs 10 × 200 = 2000 ms of delay plus the
			// call times.
			for (int i = 0; i < 10; i++)
			{
				_subscribeToUserTradeUpdate = await _bittrexSocket
					.SpotStreams.SubscribeToUserTradeUpdatesAsync(trade => { BufferUserTradeUpdate.Post(trade.Data); });

				if (_subscribeToUserTradeUpdate.Success)
				{
					break;
				}

				await Task.Delay(200);
			}

			// After the loop the field holds the last attempt, and handlers are attached only if
			// it succeeded. On failure, a known error code is shown as localized text and any
			// other code as the raw message.
			if (_subscribeToUserTradeUpdate.Success)
			{
				_subscribeToUserTradeUpdate.Data.Exception += UserTrade_Exception;
				_subscribeToUserTradeUpdate.Data.ConnectionLost += UserTrade_ConnectionLost;
				_subscribeToUserTradeUpdate.Data.ConnectionRestored += UserTrade_ConnectionRestored;
				_subscribeToUserTradeUpdate.Data.ConnectionClosed += UserTrade_ConnectionClosed;
				_subscribeToUserTradeUpdate.Data.ActivityPaused += UserTrade_ActivityPaused;
				_subscribeToUserTradeUpdate.Data.ActivityUnpaused += UserTrade_ActivityUnpaused;
			}
			else
				_queueMessage.PostMessage(_errors.ContainsKey(_subscribeToUserTradeUpdate.Error?.Message)
					? $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeDealsKey)}, {_errors[_subscribeToUserTradeUpdate.Error?.Message]}"
					: $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeDealsKey)}, {_subscribeToUserTradeUpdate.Error?.Message}");
		}

		#endregion

		#region метод для подписи на ордера пользователя

		public async Task SubscribeToOrderUpdatesAsync()
		{
			// Same retry scheme as the user-trade method: at most 10 tries, with 200 ms after each
			// failure.
			for (int i = 0; i < 10; i++)
			{
				_subscribeToOrderUpdate = await _bittrexSocket
					.SpotStreams.SubscribeToOrderUpdatesAsync(order => { BufferOrderUpdate.Post(order.Data); });

				if (_subscribeToOrderUpdate.Success)
				{
					break;
				}

				await Task.Delay(200);
			}

			if (_subscribeToOrderUpdate.Success)
			{
				_subscribeToOrderUpdate.Data.Exception += Order_Exception;
				_subscribeToOrderUpdate.Data.ConnectionLost += Order_ConnectionLost;
				_subscribeToOrderUpdate.Data.ConnectionRestored += Order_ConnectionRestored;
				_subscribeToOrderUpdate.Data.ConnectionClosed += Order_ConnectionClosed;
				_subscribeToOrderUpdate.Data.ActivityPaused += Order_ActivityPaused;
				_subscribeToOrderUpdate.Data.ActivityUnpaused += Order_ActivityUnpaused;
			}
			else
				_queueMessage.PostMessage(_errors.ContainsKey(_subscribeToOrderUpdate.Error?.Message)
					? $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrdersKey)}, {_errors[_subscribeToOrderUpdate.Error?.Message]}"
					: $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrdersKey)}, {_subscribeToOrderUpdate.Error?.Message}");
		}

		#endregion

		#region метод подписи на обновление баланса

		public async Task SubscribeToBalanceUpdatesAsync()
		{
			// Same retry scheme again, with balance updates posted to BufferBalanceUpdate.
			for (int i = 0; i < 10; i++)
			{
				_subscribeToBalanceUpdate = await _bittrexSocket
					.SpotStreams.SubscribeToBalanceUpdatesAsync(balance => { BufferBalanceUpdate.Post(balance.Data); });

				if (_subscribeToBalanceUpdate.Success)
				{
					break;
				}

				await Task.Delay(200);
			}

			if (_subscribeToBalanceUpdate.Success)
			{
				_subscribeToBalanceUpdate.Data.Exception += Balance_Exception;
				_subscribeToBalanceUpdate.Data.ConnectionLost += Balance_ConnectionLost;
				_subscribeToBalanceUpdate.Data.ConnectionRestored += Balance_ConnectionRestored;
				_subscribeToBalanceUpdate.Data.ConnectionClosed += Balance_ConnectionClosed;
				_subscribeToBalanceUpdate.Data.ActivityPaused += Balance_ActivityPaused;
				_subscribeToBalanceUpdate.Data.ActivityUnpaused += Balance_ActivityUnpaused;
			}
			else
				_queueMessage.PostMessage(_errors.ContainsKey(_subscribeToBalanceUpdate.Error?.Message)
					? $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeBalanceKey)}, {_errors[_subscribeToBalanceUpdate.Error?.Message]}"
					: $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeBalanceKey)}, {_subscribeToBalanceUpdate.Error?.Message}");
		}

		#endregion

		#region метод подписки на потоки трэйдов

		public async Task SubscribeToTradeUpdatesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
		{
			// The subscriptions run one after another and the returned task completes after the
			// last one, carrying any exception to the caller. The buffer is added before the
			// await, so a symbol already in BufferStreamTrade is skipped even if its subscription
			// later failed.
			foreach (var x in avalibleInstrumentsModel)
			{
				if (!BufferStreamTrade.ContainsKey(x.ShortName))
				{
					var buffer = new BufferBlock<BittrexTradesUpdate>();
					BufferStreamTrade.Add(x.ShortName, buffer);

					await SubscribeToTradeUpdatesAsync(x);
				}
			}
		}

		/// <summary>
		/// Unlike the trade overload, this subscribes every listed symbol even when its buffer
		/// already exists. The buffer is reused, and the id is recorded only if the symbol has none
		/// yet. There is no retry: a failed symbol joins _orderBookFailedSymbols, and a message
		/// names item.Symbol.
		/// </summary>
		public async Task SubscribeToOrderBookUpdates(List<AvalibleInstrumentsModel> avalibleInstrumentsModel, bool reSubscribe = false)
		{
			foreach (var item in avalibleInstrumentsModel)
			{
				if (!BufferOrderBookUpdate.ContainsKey(item.ShortName))
				{
					var buffer = new BufferBlock<BittrexOrderBookUpdate>();
					BufferOrderBookUpdate.Add(item.ShortName, buffer);
				}

				// The callback captures item and indexes BufferOrderBookUpdate on each update,
				// which is why the buffer is added above.
				_subscribeToOrderBookUpdate = await _bittrexSocket
					.SpotStreams
					.SubscribeToOrderBookUpdatesAsync(item.ShortName, 25, data => { BufferOrderBookUpdate[item.ShortName].Post(data.Data); });

				if (_subscribeToOrderBookUpdate.Success)
				{
					if (!_dictionaryOrderBookUpdated.ContainsKey(item.ShortName))
					{
						_dictionaryOrderBookUpdated.TryAdd(item.ShortName, _subscribeToOrderBookUpdate.Data.Id);
						var failedPair = item.ShortName;
						// With reSubscribe set, TryTake removes one item from the failed bag into
						// failedPair, overwriting the value assigned just before.
						if (reSubscribe)
							_orderBookFailedSymbols.TryTake(out failedPair);
					}
				}
				else
				{
					_orderBookFailedSymbols.Add(item.ShortName);
					if (_errors.ContainsKey(_subscribeToOrderBookUpdate.Error?.Message))
						_queueMessage.PostMessage(
							$"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrderBookKey)} {item.Symbol}, {_errors[_subscribeToOrderBookUpdate.Error?.Message]}");
					else
						_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrderBookKey)} {item.Symbol}, {_subscribeToOrderBookUpdate.Error?.Message}");
				}
			}
		}

		/// <summary>
		/// Runs on the thread pool. It first adds a buffer for every symbol and fetches one REST
		/// ticker snapshot. Then, for each symbol in order, it subscribes and enqueues a Securities
		/// record from the snapshot when the snapshot lists the symbol. Finally it links the buffer
		/// to an ActionBlock that turns each streamed tick into a Securities record.
		/// </summary>
		public async Task SubscribeToInstrumentsAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
		{
			await Task.Run(async () =>
			{
				avalibleInstrumentsModel.ForEach(x =>
				{
					// A new BufferBlock is built for every symbol but added only when the key is
					// missing, so an existing buffer and its links stay in place.
					var buffer = new BufferBlock<BittrexTick>();

					if (!BufferStreamTick.ContainsKey(x.ShortName))
					{
						BufferStreamTick.Add(x.ShortName, buffer);
					}
				});

				var listTicker = await _rest.GetTickersAsync();
				
				foreach (var symbol in avalibleInstrumentsModel)
				{
					await SubscribeToTickerAsync(symbol);
					// The match is on ShortName. A symbol missing from the snapshot gets no
					// initial record and waits for its first streamed tick.
					var ticker = listTicker.Find(x => x.Symbol == symbol.ShortName);

					if (ticker != null)
					{
						// In the snapshot record LastPrice is copied into ClosePrice too, and
						// TimeLastChange is not set, unlike in the streamed record below.
						var security = new Securities
						{
							ClassCode = symbol.ClassCode,
							LastPrice = Convert.ToDouble(ticker.LastPrice),
							ClosePrice = Convert.ToDouble(ticker.LastPrice),
							Bid = Convert.ToDouble(ticker.BestBidPrice),
							Offer = Convert.ToDouble(ticker.BestAskPrice),
							Symbol = ticker.Symbol
						};

						_abstractTerminal.QueueSecurities.Enqueue(security);
					}

					// Ticks posted before this link exists are held by the BufferBlock and passed
					// on once linked, so none are dropped between subscribing and linking.
					var sendActionBlock = new ActionBlock<BittrexTick>(data =>
					{
						var security = new Securities
						{
							ClassCode = symbol.ClassCode,
							LastPrice = Convert.ToDouble(data.LastPrice),
							ClosePrice = Convert.ToDouble(data.LastPrice),
							Bid = Convert.ToDouble(data.BestBidPrice),
							Offer = Convert.ToDouble(data.BestAskPrice),
							TimeLastChange = DateTime.Now,
							Symbol = data.Symbol.FormatSymbolName()
						};

						_abstractTerminal.QueueSecurities.Enqueue(security);
					});

					// Each call links one more ActionBlock. If this method runs again for the same
					// symbol, a second link is added, and BufferBlock delivers each tick only to
					// the first target that accepts it.
					BufferStreamTick[symbol.ShortName].LinkTo(sendActionBlock);
				}
			});
		}

		/// <summary>
		/// Subscribes once, with no retry. On success the id is recorded once per ShortName. On
		/// failure the symbol joins _spotFailedSymbols and a message names symbol.Symbol, using
		/// localized text when Error.Message is a known code. BufferStreamTick must already hold
		/// the key, since the callback posts into it.
		/// </summary>
		public async Task SubscribeToTickerAsync(AvalibleInstrumentsModel symbol, bool reSubscribe = false)
		{
			_subscribeToTickerUpdates = await _bittrexSocket.SpotStreams.SubscribeToTickerUpdatesAsync(symbol.ShortName, tick => { BufferStreamTick[symbol.ShortName].Post(tick.Data); });

			if (_subscribeToTickerUpdates.Success)
			{
				if (!_dictionaryTickerUpdated.ContainsKey(symbol.ShortName))
				{
					_dictionaryTickerUpdated.TryAdd(symbol.ShortName, _subscribeToTickerUpdates.Data.Id);
					// With reSubscribe set, TryTake removes one item from the failed bag into
					// failedPair, overwriting the symbol assigned here.
					var failedPair = symbol.ShortName;
					if (reSubscribe)
						_spotFailedSymbols.TryTake(out failedPair);
				}
			}
			else
			{
				_spotFailedSymbols.Add(symbol.ShortName);
				if (_errors.ContainsKey(_subscribeToTickerUpdates.Error?.Message))
					_queueMessage.PostMessage(
						$"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeSymbolKey)} {symbol.Symbol}, {_errors[_subscribeToTickerUpdates.Error?.Message]}");
				else
					_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeSymbolKey)} {symbol.Symbol} {_subscribeToTickerUpdates.Error?.Message}");
			}
		}

		/// <summary>
		/// Trade counterpart of SubscribeToTickerAsync with the same steps, using
		/// BufferStreamTrade, _dictionaryTradeUpdated and _tradeFailedSymbols. The caller must have
		/// added the buffer first.
		/// </summary>
		public async Task SubscribeToTradeUpdatesAsync(AvalibleInstrumentsModel symbol, bool reSubscribe = false)
		{
			_subscribeToTradeUpdates = await _bittrexSocket.SpotStreams.SubscribeToTradeUpdatesAsync(symbol.ShortName, tick => { BufferStreamTrade[symbol.ShortName].Post(tick.Data); });

			if (_subscribeToTradeUpdates.Success)
			{
				if (!_dictionaryTradeUpdated.ContainsKey(symbol.ShortName))
				{
					_dictionaryTradeUpdated.TryAdd(symbol.ShortName, _subscribeToTradeUpdates.Data.Id);
					var failedPair = symbol.ShortName;
					if (reSubscribe)
						_tradeFailedSymbols.TryTake(out failedPair);
				}
			}
			else
			{
				_tradeFailedSymbols.Add(symbol.ShortName);
				if (_errors.ContainsKey(_subscribeToTradeUpdates.Error?.Message))
					_queueMessage.PostMessage(
						$"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeTicksKey)} {symbol.Symbol}, {_errors[_subscribeToTradeUpdates.Error?.Message]}");
				else
					_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeTicksKey)} {symbol.Symbol}, {_subscribeToTradeUpdates.Error?.Message}");
			}
		}

		#endregion

		#region Метод обработки событий UserTrade

		/// <summary>
		/// The exception handlers for all three account streams only post the exception's message
		/// text.
		/// </summary>
		private void UserTrade_Exception(Exception obj)
		{
			_queueMessage.PostMessage(_typeMarket.GetClassCode() + ": " + obj.Message);
		}

		/// <summary>
		/// A lost account stream sets LostConnection rather than the Public flag, marks the
		/// terminal disconnected and raises its connection-result event.
		/// </summary>
		private void UserTrade_ConnectionLost()
		{
			_queueMessage.PostMessage(_typeMarket.GetClassCode() + ": " + LanguageModel.GetString(LanguageBittrexKeys.ErrorDealsConnectionLostKey));
			LostConnection = true;
			_abstractTerminal.IsConnect = false;
			_abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
		}

		private void UserTrade_ConnectionRestored(TimeSpan obj)
		{
			_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBittrexKeys.ErrorDealsConnectionRestoredKey)} {obj}");
			ReconnectEnd = true;
		}

		private void UserTrade_ConnectionClosed()
		{
			_queueMessage.PostMessage(_typeMarket.GetClassCode() + ": " + LanguageModel.GetString(LanguageBittrexKeys.ErrorDealsConnectionClosedKey));
		}

		/// <summary>
		/// The paused and unpaused handlers only report the state; they change no flags.
		/// </summary>
		private void UserTrade_ActivityPaused()
		{
			_queueMessage.PostMessage(_typeMarket.GetClassCode() + ": " + LanguageModel.GetString(LanguageBittrexKeys.ErrorDealsActivityPausedKey));
		}

		private void UserTrade_ActivityUnpaused()
		{
			_queueMessage.PostMessage(_typeMarket.GetClassCode() + ":  " + LanguageModel.GetString(LanguageBittrexKeys.ErrorDealsActivityUnPausedKey));
		}

		#endregion

		#region Метод обработки событий Order

		private void Order_Exception(Exception obj)
		{
			_queueMessage.PostMessage(_typeMarket.GetClassCode() + ": " + obj.Message);
		}

		private void Order_ConnectionLost()
		{
			_queueMessage.PostMessage(_typeMarket.GetClassCode() + ": " + LanguageModel.GetString(LanguageBittrexKeys.ErrorOrdersConnectionLostKey));
			LostConnection = true;
			_abstractTerminal.IsConnect = false;
			_abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
		}

		/// <summary>
		/// Unlike the other restore handlers, this message leaves out the time span.
		/// </summary>
		private void Order_ConnectionRestored(TimeSpan obj)
		{
			_queueMessage.PostMessage(_typeMarket.GetClassCode() + ": " + LanguageModel.GetString(LanguageBittrexKeys.ErrorOrdersConnectionRestoredKey));
			ReconnectEnd = true;
		}

		private void Order_ConnectionClosed()
		{
			_queueMessage.PostMessage(_typeMarket.GetClassCode() + ": " + LanguageModel.GetString(LanguageBittrexKeys.ErrorOrdersConnectionClosedKey));
		}

		private void Order_ActivityPaused()
		{
			_queueMessage.PostMessage(_typeMarket.GetClassCode() + ": " + LanguageModel.GetString(LanguageBittrexKeys.ErrorOrdersActivityPausedKey));
		}

		private void Order_ActivityUnpaused()
		{
			_queueMessage.PostMessage(_typeMarket.GetClassCode() + ": " + LanguageModel.GetString(LanguageBittrexKeys.ErrorOrdersActivityUnPausedKey));
		}

		#endregion

		#region Метод обработки событий Balance

		private void Balance_ConnectionClosed()
		{
			_queueMessage.PostMessage(_typeMarket.GetClassCode() + ": " + LanguageModel.GetString(LanguageBittrexKeys.ErrorAccountBalanceConnectionClosedKey));
		}

		private void Balance_ActivityPaused()
		{
			_queueMessage.PostMessage(_typeMarket.GetClassCode() + ": " + LanguageModel.GetString(LanguageBittrexKeys.ErrorAccountBalanceActivityPausedKey));
		}

		private void Balance_ActivityUnpaused()
		{
			_queueMessage.PostMessage(_typeMarket.GetClassCode() + ": " + LanguageModel.GetString(LanguageBittrexKeys.ErrorAccountBalanceActivityUnPausedKey));
		}

		/// <summary>
		/// The restore message includes the time span, and ReconnectEnd is set as in the other
		/// account restore handlers.
		/// </summary>
		private void Balance_ConnectionRestored(TimeSpan obj)
		{
			_queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBittrexKeys.ErrorAccountBalanceConnectionRestoredKey)} {obj}");
			ReconnectEnd = true;
		}

		/// <summary>
		/// Same effect as the order and user-trade loss handlers: the flag is set and the terminal
		/// is marked disconnected.
		/// </summary>
		private void Balance_ConnectionLost()
		{
			_queueMessage.PostMessage(_typeMarket.GetClassCode() + ": " + LanguageModel.GetString(LanguageBittrexKeys.ErrorAccountBalanceConnectionLostKey));
			LostConnection = true;
			_abstractTerminal.IsConnect = false;
			_abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
		}

		private void Balance_Exception(Exception obj)
		{
			_queueMessage.PostMessage(_typeMarket.GetClassCode() + ": " + obj.Message);
		}

		#endregion

		#endregion
	}
}
