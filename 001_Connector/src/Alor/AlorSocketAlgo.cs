/*
 * Turns Alor socket streams into rows on the shared terminal. Trades, quotes and instrument
 * updates go into the terminal's ticks and securities queues. User orders and deals go into the
 * order and deal queues, balances and positions are added through the terminal's add methods, and
 * order books go into a Glass object. Subscriptions are registered one at a time, and the
 * service's public or private event hookup is called only after all of them are registered.
 * Connection events from the service post text to the message queue, and on loss they also mark
 * the terminal as disconnected.
 */
using Adapter;
using Connector.Alor.Interfaces;
using Connector.Alor.Models;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.Table.TableClass;
using BelbeNor.Table;

namespace Connector.Alor;

public class AlorSocketAlgo
{
	private readonly ISocketService _socketService;
	private readonly AbstractTerminal _abstractTerminal;
	private readonly QueueMessage _queueMessage;
	/// <summary>
	/// Within this class the queue is created and never read or written.
	/// </summary>
	private Queue<AlorStatusModel> _queueStatuses;
	private bool _isOrderBookConnect;

	/// <summary>
	/// These four flags are only ever set by the connection handlers below; nothing in this class
	/// clears them.
	/// </summary>
	public bool LostConnectionPublic { get; set; }
	public bool ReconnectEndPublic { get; set; } = false;
	public bool LostConnection { get; set; }
	public bool ReconnectEnd { get; set; } = false;

	/// <summary>
	/// Attaches all eight service events once, for the lifetime of the object; nothing here
	/// detaches them. The isOrderBookConnect value is only a starting value, because each public
	/// subscribe or unsubscribe call overwrites it.
	/// </summary>
	public AlorSocketAlgo(ISocketService socketService, AbstractTerminal abstractTerminal, QueueMessage queueMessage, bool isOrderBookConnect = false)
	{
		_socketService = socketService;
		_abstractTerminal = abstractTerminal;
		_queueMessage = queueMessage;
		_isOrderBookConnect = isOrderBookConnect;

		_queueStatuses = new Queue<AlorStatusModel>();

		_socketService.LostTradeConnection += LostPublicConnection;
		_socketService.RestoredTradeConnection += RestoredPublicConnection;
		_socketService.LostUserAccountConnection += LostUserAccountConnection;
		_socketService.RestoredUserAccountConnection += RestoredUserAccountConnection;
		_socketService.ActivityPaused += ActivityPaused;
		_socketService.ActivityUnPaused += ActivityUnPaused;
		_socketService.LostInstrumentConnection += LostInstrumentConnection;
		_socketService.RestoredInstrumentConnection += RestoredInstrumentConnection;
	}

	/// <summary>
	/// The instrument-channel handlers only post a message and change no state.
	/// </summary>
	private void RestoredInstrumentConnection(TimeSpan obj)
	{
		_queueMessage.PostMessage($"Alor: RestoredInstrumentConnection {obj}"); ;
	}

	private void LostInstrumentConnection(bool obj)
	{
		_queueMessage.PostMessage($"Alor: LostInstrumentConnection");
	}

	/// <summary>
	/// Sets ReconnectEnd but leaves the terminal's IsConnect as it is.
	/// </summary>
	private void RestoredUserAccountConnection(TimeSpan obj)
	{
		_queueMessage.PostMessage($"Alor: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredUserOrdersKey)} {obj}");
		ReconnectEnd = true;
	}

	/// <summary>
	/// IsConnect is set to false before the connection event is raised, so listeners that read it
	/// inside the event see the lost state.
	/// </summary>
	private void LostUserAccountConnection(bool obj)
	{
		_queueMessage.PostMessage($"Alor: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostUserOrdersKey)}");
		LostConnection = true;
		_abstractTerminal.IsConnect = false;
		_abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
	}

	private void RestoredPublicConnection(TimeSpan obj)
	{
		_queueMessage.PostMessage($"Alor: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredTickerKey)} {obj}"); ;

		ReconnectEndPublic = true;
	}

	private void LostPublicConnection(bool obj)
	{
		_queueMessage.PostMessage($"Alor: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostTickerKey)}");

		// Stores the event's flag as given, while the user-account handler always stores true.
		LostConnectionPublic = obj;
		_abstractTerminal.IsConnect = false;
		_abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
	}

	private void ActivityUnPaused(bool obj)
	{
		_queueMessage.PostMessage("Alor: ActivityUnPaused");
	}

	private void ActivityPaused(bool obj)
	{
		_queueMessage.PostMessage("Alor: ActivityPaused");
	}

	#region Public

	/// <summary>
	/// Awaits each subscription in turn: trade, quote and instrument updates, then the order book
	/// when the flag is set, and only then enables the public events. The parameter replaces the
	/// field, so an object built with true but called with the default false gets no order book
	/// subscription. An empty list still calls SubscribeToPublicEvents.
	/// </summary>
	public async Task SubscribeToPublicAsync(List<AvalibleInstrumentsModel> avalibleInstruments, bool isOrderBookConnect = false)
	{
		_isOrderBookConnect = isOrderBookConnect;

		foreach (var instrument in avalibleInstruments)
		{
			await SubscribeToTradeAsync(instrument.ShortName, "MOEX", instrument.ClassCode);
			await SubscribeToQuoteAsync(instrument.ShortName, "MOEX");
			await SubscribeToInstrumentsUpdatesAsync(instrument.ShortName, "MOEX", instrument.ClassCode);

			if (_isOrderBookConnect)
				await SubscribeToOrderBookAsync(instrument.ShortName, "MOEX");
		}

		_socketService.SubscribeToPublicEvents();
	}

	/// <summary>
	/// Unsubscribes by ShortName only and in the same order, without a matching public-event
	/// unhook. The order-book flag again comes from this call and not from the earlier subscribe.
	/// </summary>
	public async Task UnsubscribeFromPublicAsync(List<AvalibleInstrumentsModel> avalibleInstruments, bool isOrderBookConnect = false)
	{
		_isOrderBookConnect = isOrderBookConnect;

		foreach (var instrument in avalibleInstruments)
		{
			await _socketService.UnsubscribeFromTradeAsync(instrument.ShortName);
			await _socketService.UnsubscribeFromQuotesAsync(instrument.ShortName);
			await _socketService.UnsubscribeFromInstrumentAsync(instrument.ShortName);

			if (_isOrderBookConnect)
				await _socketService.UnsubscribeFromOrderBookAsync(instrument.ShortName);
		}
	}

	#endregion

	#region Private

	/// <summary>
	/// Subscribes to orders, trades, balance and positions in that order, then enables the private
	/// events. A cancelled token is passed to each step unchanged.
	/// </summary>
	public async Task SubscribeToUserDataAsync(CancellationToken token = default)
	{
		await SubscribeToUserOrdersAsync(token);
		await SubscribeToUserTradesAsync(token);
		await SubscribeToUserBalanceAsync(token);
		await SubscribeToUserPositionAsync(token);

		_socketService.SubscribeToPrivateEvents();
	}

	private async Task SubscribeToUserOrdersAsync(CancellationToken token = default)
	{
		// The result callback is empty, so subscription results for user orders are not reported.
		await _socketService.SubscribeToUserOrdersAsync(global::Alor.Net.Enums.AlorExchange.MOEX, false,
				(userOrder) =>
				{
					// Working, cancelled, denied and filled orders carry the remaining quantity
					// from the update. Other statuses are dropped.
					if (userOrder.Status == global::Alor.Net.Objects.Models.Rest.AlorOrderStatus.Working)
					{
						// Working maps to Active. Account is filled from GetToken and ClientCode
						// from GetAccount, the same as in every user-data mapping here. All
						// timestamps in this class are moved forward by three hours.
						_abstractTerminal.QueueOrders.Enqueue(new Orders()
						{
							Status = EnumOrderStatus.Active,
							Account = _socketService.GetToken(),
							ClientCode =  _socketService.GetAccount(),
							QuantityRemaining = userOrder.QuantityRemaining,
							Price = userOrder.Price,
							UserId = userOrder.ClientOrderId ?? string.Empty,
							OrderId = userOrder.OrderId,
							Time = userOrder.CreatedTime.AddHours(3),
							Symbol = userOrder.Symbol,
							ClassCode = userOrder.Board,
							Quantity = userOrder.Quantity,
							Operation = userOrder.Side == global::Alor.Net.Enums.AlorSide.Buy ? EnumOperation.Buy : EnumOperation.Sell
						});
					}
					else if (userOrder.Status == global::Alor.Net.Objects.Models.Rest.AlorOrderStatus.Cancelled ||
							userOrder.Status == global::Alor.Net.Objects.Models.Rest.AlorOrderStatus.Denied)
					{
						_abstractTerminal.QueueOrders.Enqueue(new Orders()
						{
							Status = userOrder.Status == global::Alor.Net.Objects.Models.Rest.AlorOrderStatus.Cancelled ?
								EnumOrderStatus.Cancel : EnumOrderStatus.Rejected,
							Account = _socketService.GetToken(),
							ClientCode = _socketService.GetAccount(),
							UserId = userOrder.ClientOrderId ?? string.Empty,
							Symbol = userOrder.Symbol,
							ClassCode = userOrder.Board,
							Time = userOrder.CreatedTime.AddHours(3),
							OrderId = userOrder.OrderId,
							QuantityRemaining = userOrder.QuantityRemaining,
							Price = userOrder.Price,
							Quantity = userOrder.Quantity,
							Operation = userOrder.Side == global::Alor.Net.Enums.AlorSide.Buy ? EnumOperation.Buy : EnumOperation.Sell,
						});
					}
					else if (userOrder.Status == global::Alor.Net.Objects.Models.Rest.AlorOrderStatus.Filled)
					{
						_abstractTerminal.QueueOrders.Enqueue(new Orders()
						{
							Status = EnumOrderStatus.Performed,
							Account = _socketService.GetToken(),
							ClientCode = _socketService.GetAccount(),
							Quantity = userOrder.Quantity,
							UserId = userOrder.ClientOrderId,
							QuantityRemaining = userOrder.QuantityRemaining,
							OrderId = userOrder.OrderId,
							Operation = userOrder.Side == global::Alor.Net.Enums.AlorSide.Buy ? EnumOperation.Buy : EnumOperation.Sell,
							Price = userOrder.Price,
							Time = userOrder.CreatedTime.AddHours(3),
							Symbol = userOrder.Symbol,
							ClassCode = userOrder.Board
						});
					}
				}, result =>
				{

				}, token);
	}

	private async Task SubscribeToUserTradesAsync(CancellationToken token = default)
	{
		await _socketService.SubscribeToUserTradesAsync(global::Alor.Net.Enums.AlorExchange.MOEX, false,
			deal =>
			{
				_abstractTerminal.QueueDeals.Enqueue(new Deal()
				{
					Account = _socketService.GetToken(),
					ClientCode = _socketService.GetAccount(),
					Quantity = deal.Quantity,
					Volume = deal.Quantity * deal.Price,
					OrderId = deal.OrderId,
					TradeId = deal.TradeId,
					Price = deal.Price,
					DateTrade = deal.Timestamp.AddHours(3),
					ClassCode = deal.Board,
					Symbol = deal.Symbol,
					Operation = deal.Side == Enums.AlorDirection.Buy ? EnumOperation.Buy : EnumOperation.Sell
				});
			}, result =>
			{

			}, token);
	}

	private async Task SubscribeToUserBalanceAsync(CancellationToken token = default)
	{
		await _socketService.SubscribeToBalanceAsync(global::Alor.Net.Enums.AlorExchange.MOEX, false,
			balances =>
			{
				// Adds one MoneyLimit per currency, but Balance and FreeMoney are the update's
				// overall All and Available, so every currency row carries the same totals. An
				// empty Currencies list adds nothing.
				foreach(var balabnce in balances.Currencies)
				{
					_abstractTerminal.AddMoneyLimit(new MoneyLimit()
					{
						Account = _socketService.GetToken(),
						ClientCode = _socketService.GetAccount(),
						Currency = balabnce.Asset,
						Balance = balances.All,
						FreeMoney = balances.Available,
						Exchange = global::Alor.Net.Enums.AlorExchange.MOEX.ToString()
					});
				}
			}, result =>
			{

			}, token);
	}

	private async Task SubscribeToUserPositionAsync(CancellationToken token = default)
	{
		await _socketService.SubscribeToPositionsAsync(global::Alor.Net.Enums.AlorExchange.MOEX, false,
			positions =>
			{
				// One position per update; ClassCode holds the exchange name, and Symbol also
				// fills NameSymbol.
				_abstractTerminal.AddPosition(new PositionSymbol()
				{
					Account = _socketService.GetToken(),
					ClientCode = _socketService.GetAccount(),
					ClassCode = global::Alor.Net.Enums.AlorExchange.MOEX.ToString(),
					Symbol = positions.Symbol,
					NameSymbol = positions.Symbol,
					Balance = positions.Quantity
				});
			}, result =>
			{

			}, token);
	}

	#endregion

	public async Task SubscribeToInstrumentsUpdatesAsync(string symbol, string exchange, string instrumentGroup, CancellationToken token = default)
	{
		await _socketService.SubscribeToInstrumentsUpdatesAsync(symbol, exchange, instrumentGroup,
			updates =>
			{
				_abstractTerminal.QueueSecurities.Enqueue(new Securities()
				{
					Symbol = updates.Symbol,
					ClassCode = updates.Board,
					MinPrice = updates.MinPrice,
					MaxPrice = updates.MaxPrice,
					GoBuy = updates.MarginBuy,
					GoSell = updates.MarginSell,
					IsTrade = updates.TradingStatus == global::Alor.Net.Enums.AlorTradingStatus.Trading,
					TradingStatus = updates.TradingStatus == global::Alor.Net.Enums.AlorTradingStatus.Unknown ? string.Empty :
						updates.TradingStatus == global::Alor.Net.Enums.AlorTradingStatus.Trading ? LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey) :
						LanguageModel.GetString(LanguageBaseKeys.NotTradingStatusKey),
					Status = updates.TradingStatus == global::Alor.Net.Enums.AlorTradingStatus.Unknown ? string.Empty :
						updates.TradingStatus == global::Alor.Net.Enums.AlorTradingStatus.Trading ? LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey) :
								LanguageModel.GetString(LanguageBaseKeys.CloseStatusKey)
				});
			}, result =>
			{
				// Only non-empty result messages are posted; this check is the same in every
				// public subscription below.
				if (!string.IsNullOrEmpty(result.Message))
					_queueMessage.PostMessage(result.Message);
			}, token);
	}

	public async Task SubscribeToTradeAsync(string symbol, string exchange, string instrumentGroup, CancellationToken token = default)
	{
		await _socketService.SubscribeToTradeAsync(symbol, exchange, instrumentGroup,
			trade =>
			{
				// Each trade produces two rows, a tick and a securities update with the trade
				// price as both close and last. Amount 5 at price 100 gives a Volume of 500.
				_abstractTerminal.QueueTicks.Enqueue(new Tick()
				{
					Volume = trade.Amount * trade.Price,
					Qty = trade.Amount,
					TradeDateTime = trade.TradeTime.AddHours(3),
					Price = trade.Price,
					IsBuy = trade.Side == Connector.Alor.Enums.AlorDirection.Buy,
					Symbol = trade.Symbol,
					TradeNum = trade.Id,
					ClassCode = trade.Board
				});
				_abstractTerminal.QueueSecurities.Enqueue(new Securities()
				{
					Symbol = trade.Symbol,
					ClassCode = trade.Board,
					ClosePrice = trade.Price,
					LastPrice = trade.Price,
					TimeLastChange = trade.TradeTime.AddHours(3)
				});
			}, result =>
			{
				if (!string.IsNullOrEmpty(result.Message))
					_queueMessage.PostMessage(result.Message);
			}, token);
	}

	public async Task SubscribeToQuoteAsync(string symbol, string exchange, CancellationToken token = default)
	{
		await _socketService.SubscribeToQuoteAsync(symbol, exchange,
			quote =>
			{
				// The quote row sets no ClassCode, only symbol, best bid and ask, and time.
				_abstractTerminal.QueueSecurities.Enqueue(new Securities()
				{
					Symbol = quote.Symbol,
					Bid = quote.BestBid,
					Offer = quote.BestAsk,
					TimeLastChange = quote.Time.AddHours(3)
				});
			}, result =>
			{
				if (!string.IsNullOrEmpty(result.Message))
					_queueMessage.PostMessage(result.Message);
			}, token);
	}

	public async Task SubscribeToOrderBookAsync(string symbol, string exchange, CancellationToken token = default)
	{
		await _socketService.SubscribeToOrderBookAsync(symbol, exchange,
			orderBook =>
			{
				// ClassCode is the literal "Alor" and Deep is fixed at 20, whatever the book size.
				// Bids fill QuotationsBuy and asks fill QuotationsSell in the order received.
				var newGlass = new Glass
				{
					ClassCode = "Alor",
					Symbol = orderBook.Symbol,
					Deep = 20
				};

				newGlass.QuotationsBuy.AddRange(
					orderBook.Bids.Select(x => new GlassQuotation() { Price = x.Price, Qty = x.Quantity }));
				newGlass.QuotationsSell.AddRange(
					orderBook.Asks.Select(x => new GlassQuotation() { Price = x.Price, Qty = x.Quantity }));

				((AlorConnector)_abstractTerminal).UpdateGlass(newGlass);
			}, result =>
			{
				if (!string.IsNullOrEmpty(result.Message))
					_queueMessage.PostMessage(result.Message);
			}, token);
	}
}
