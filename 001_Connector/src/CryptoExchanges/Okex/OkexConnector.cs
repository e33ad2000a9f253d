/*
 * Connects the terminal to the Okx exchange, manages one key-based wrapper per configured account,
 * and routes orders and order books. Connect reads each used TerminalInfo's settings and builds a
 * Connector/OkexWrapper pair for every account with a public key. It then starts a two-second
 * DispatcherTimer whose ticks run Work on a BackgroundWorker. Work does the first subscription,
 * refreshes tickers every five minutes, applies symbol changes queued by BaseMon_OnChangeSymbols,
 * resyncs after socket reconnects and publishes the connected state. Disconnect only flags a
 * teardown, which the next Work run or the next Connect performs. TransactionOrder finds an
 * account's wrapper by its key pair, and UpdateGlass merges incoming books into already published
 * ones.
 */
using BelbeNor.Terminals;
using BelbeNor.UserConnector;

using Adapter;
using Adapter.Logic;
using Adapter.Model;

using PRIVALIN.Resources;

using BelbeNor;
using BelbeNor.CommonSettings.Notice;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Connector.CryptoExchanges.Okex;


public class OkexConnector : AbstractTerminal
{
	/// <summary>
	/// Set once ConnectError has reported a failure, so later errors stay silent until a successful
	/// load or Disconnect clears it again.
	/// </summary>
	public bool SendMes = false;
	/// <summary>
	/// Copied into each terminal's Comment when ConnectError marks terminals disconnected; in this
	/// class it is only ever reset to empty.
	/// </summary>
	public string Error = "";
	private static readonly DataStorage dataStorage = DataStorage.Instance;
	/// <summary>
	/// Offset in seconds that GetServerTime adds to the current UTC time.
	/// </summary>
	public double _difTime = 0;
	/// <summary>
	/// One queue shared by the public wrapper and every account wrapper; Work starts its handling
	/// on the first pass and stops it during teardown.
	/// </summary>
	private QueueMessage _queueMessage = new();
	/// <summary>
	/// Wrapper built without keys; it serves tickers, public channels and candle history for all
	/// accounts.
	/// </summary>
	private OkexWrapper _publickOkex { get; set; }
	/// <summary>
	/// Teardown request raised by Disconnect and cleared by Work, which then unsubscribes
	/// everything and empties the account dictionary.
	/// </summary>
	private bool unSubscribe = false;
	/// <summary>
	/// False until Work has made the initial public and private subscriptions; Connect and
	/// Disconnect reset it so the next pass subscribes again.
	/// </summary>
	private bool _connected;
	/// <summary>
	/// Holds the value read for the last account Connect processed, defaulting to true when that
	/// setting is absent.
	/// </summary>
	private bool? _isGetDealOrder = null;
	private BackgroundWorker woker;
	private DispatcherTimer _dsTimer = new DispatcherTimer();
	private bool _isConnectorPrivate = false;
	/// <summary>
	/// Order book flag of the last account Connect processed; it is passed to every public
	/// subscription, including later symbol additions.
	/// </summary>
	private bool? _isOrderBookConnect = null;
	/// <summary>
	/// Order books already handed to dataStorage, matched by Symbol and ClassCode so that later
	/// updates overwrite them in place.
	/// </summary>
	private List<Glass> _glasses = new List<Glass>();
	private int count;
	private int _counterTransaction { get; set; }
	/// <summary>
	/// Next UTC time for a ticker refresh; its default value makes the first Work pass refresh at
	/// once.
	/// </summary>
	private DateTime _lastTime;
	/// <summary>
	/// The last used terminal seen when data finished loading; TransactionOrder passes it to
	/// CalcTransaction.
	/// </summary>
	private ITerminalInfo _curTerminal = null;
	/// <summary>
	/// Keys carry an account's credentials, market and mode, values its own wrapper. Connect adds
	/// entries, and teardown replaces the whole dictionary.
	/// </summary>
	private Dictionary<Connector, OkexWrapper> _dictionaryConnectors { get; set; }
	/// <summary>
	/// Symbols queued by BaseMon_OnChangeSymbols and drained by Work; both lists are only touched
	/// under a lock on themselves.
	/// </summary>
	private List<AvalibleInstrumentsModel> addedSymbols { get; set; }
	private List<AvalibleInstrumentsModel> deletedSymbols { get; set; }
	/// <summary>
	/// Resync jobs started in one Work pass for accounts whose private sockets reconnected; the
	/// pass waits for all of them before continuing.
	/// </summary>
	private List<Task> tasksReconnected { get; set; } = new List<Task>();
	/// <summary>
	/// The queue is created by its field initializer before the public wrapper receives it, and the
	/// symbol-change subscription lives for the object's lifetime.
	/// </summary>
	public OkexConnector()

	{
		NameUserAdapter = Enums.ExchangeName.Okx.ToString();
		UserConSetting = CreateUserConSetting();
		CommonConSetting.Add(new SettingUserCon
		{
			NameParam = "SortInstr",
			NameControl = "SortInstr",
			IsUseInstrumentSort = true
		});

		IsSupplyData = true;
		_dictionaryConnectors = new Dictionary<Connector, OkexWrapper>();
		_publickOkex = new OkexWrapper(_queueMessage, this);
		addedSymbols = new List<AvalibleInstrumentsModel>();
		deletedSymbols = new List<AvalibleInstrumentsModel>();

		BaseMon.OnChangeSymbols += BaseMon_OnChangeSymbols;
	}

	/// <summary>
	/// Returns a newly built list each time, so a caller never shares settings objects with
	/// UserConSetting or with another caller.
	/// </summary>
	public override List<SettingUserCon> GetUserConSetting()
	{
		return CreateUserConSetting();
	}

	/// <summary>
	/// Connect finds these entries by NameControl, since NameParam and Description are localized
	/// text. A TypeAccount value that matches none of the listed market names, such as the default
	/// shown here, leaves Connect on Spot. ConnectorMode has no initial value, which Connect treats
	/// as Public.
	/// </summary>
	private List<SettingUserCon> CreateUserConSetting()
	{
		List<SettingUserCon> userConSettings = new List<SettingUserCon>()
			{
				new SettingUserCon
				{
					Description = LanguageModel.GetString(LanguageTerminalKeys.PublicKey),
					NameParam = LanguageModel.GetString(LanguageTerminalKeys.PublicKey),
					NameControl = "PublicKey",
					IsStirng = true,
					ValueString ="",
				},
				new SettingUserCon
				{
					Description = LanguageModel.GetString(LanguageTerminalKeys.PrivateKey),
					NameParam =LanguageModel.GetString(LanguageTerminalKeys.PrivateKey),
					NameControl = "SecretKey",
					IsStirng = true,
					ValueString = "",
				},
				new SettingUserCon
				{
					Description =LanguageModel.GetString(LanguageTerminalKeys.ApiPasswordDescriptionKey),
					NameParam =LanguageModel.GetString(LanguageTerminalKeys.ApiPasswordKey),
					NameControl = "APIPassword",
					IsStirng = true,
					ValueString = "",
				},
				new SettingUserCon
				{
					Description =LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeDescriptionKey),
					NameParam = LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeKey),
					NameControl = "ConnectorMode",
					IsListString =true,
					ValueListString = Enum.GetValues<Enums.ConnectionType>().Select(x=>x.ToString()).ToList(),
					IsChangeAfterConnect = false
				},
				new SettingUserCon
				{
					Description =LanguageModel.GetString(LanguageTerminalKeys.TypeAccountDescriptionKey),
					NameParam =LanguageModel.GetString(LanguageTerminalKeys.TypeAccountKey),
					NameControl = "TypeAccount",
					IsListString =true,
					ValueListString = new List<string>()
					{
						Enums.CryptoMarketType.Spot.ToString(),
						Enums.CryptoMarketType.Margin.ToString(),
						Enums.CryptoMarketType.Futures.ToString()
					},
					ValueString = "Спот",
					IsChangeAfterConnect = false
				},
				new SettingUserCon
				{
					Description = LanguageModel.GetString(LanguageTerminalKeys.IsGetOrderBookKey),
					NameParam = LanguageModel.GetString(LanguageTerminalKeys.IsGetOrderBookKey),
					NameControl = "IsOrderBook",
					IsBool = true,
					ValueBool = false,
					IsChangeAfterConnect = false
				}
			};
		return userConSettings;
	}
	/// <summary>
	/// Runs on whatever thread raises the event; it only queues the symbols, and Work applies them
	/// on its next pass.
	/// </summary>
	private void BaseMon_OnChangeSymbols(List<AvalibleInstrumentsModel> addSymbols, List<AvalibleInstrumentsModel> delSymbols)
	{
		if (addSymbols.Any())
			foreach (var symbol in addSymbols)
				lock (addedSymbols) addedSymbols.Add(symbol);

		if (delSymbols.Any())
			foreach (var symbol in delSymbols)
				lock (deletedSymbols) deletedSymbols.Add(symbol);
	}
	/// <summary>
	/// CommonLogic has to exist before Work raises connect or disconnect alerts; tickers load in
	/// the background so this call does not block.
	/// </summary>
	public override void ExecuteUserConnector(string path)
	{
		CommonLogic = new CommonLogic(this);
		Task.Run(() => SetTicker(AvalibleInstruments));
	}

	/// <summary>
	/// Blocks on the async ticker request and registers a sort entry for each ticker. For example,
	/// ClassCode "Okx (Spot)" with BaseActive "BTC" gives "BTC (Spot)". Any ClassCode other than
	/// the Spot and Futures forms is labelled Margin, and an empty result only posts an error
	/// message.
	/// </summary>
	private void SetTicker(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
	{
		var a = _publickOkex.GetTickersAsync(avalibleInstrumentsModels).GetAwaiter().GetResult().ToList();
		if (a.Any())
		{
			foreach (var s in a)
			{
				AddSortInst(s,
					s.ClassCode == $"Okx ({CryptoCon.Okex.Enums.TypeMarket.Spot})" ? s.BaseActive + $" ({CryptoCon.Okex.Enums.TypeMarket.Spot})" :
					(s.ClassCode == $"Okx ({CryptoCon.Okex.Enums.TypeMarket.Futures})" ? s.BaseActive + $" ({CryptoCon.Okex.Enums.TypeMarket.Futures})" : s.BaseActive + $" ({CryptoCon.Okex.Enums.TypeMarket.Margin})"), true);
			}
		}
		else
		{
			_queueMessage.PostMessage($"Okx: {LanguageModel.GetString(LanguageBaseKeys.ErrorDownloadedInstrumentKey)}");
		}
	}

	public override bool Connect()
	{
		// A teardown left pending by Disconnect runs now, before the new accounts are added, so it
		// neither wipes them nor stops the restarted timer.
		if (unSubscribe) Task.Run(() => Work(null, null)).Wait();
		// Reset here, and then set again for each account, so it ends up holding the last
		// account's mode.
		_isConnectorPrivate = false;

		// Starting disconnected lets Work's load-completed block run once the public socket is up.
		IsConnect = false;

		foreach (var TerminalInfo in ListTerminalInfo)
		{
			if (TerminalInfo.IsUse)
			{
				TerminalInfo.IsConnect = true;
				TerminalInfo.Comment = "";
				SetColor(TerminalInfo);

				// The body runs only for a PublicKey entry with a non-empty value, so a used
				// terminal with no public key gets no wrapper and no account pair.
				foreach (var settingUserCon in (TerminalInfo as TerminalInfo).UserConSettings)
					if (settingUserCon.NameControl == "PublicKey" && !string.IsNullOrEmpty(settingUserCon.ValueString))
					{
						// Each terminal's account pairs are rebuilt on every Connect rather than
						// added to.
						TerminalInfo.AccountsPairs = new();
						TerminalInfo.AccountsString = $"{TerminalInfo.Name} ({settingUserCon.ValueString})";

						string? key = (TerminalInfo as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "PublicKey")?.ValueString;
						string? secretKey = (TerminalInfo as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "SecretKey")?.ValueString;
						string? apiPassword = (TerminalInfo as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "APIPassword")?.ValueString;
						string? accountTypeString = (TerminalInfo as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "TypeAccount")?.ValueString;
						string? type = (TerminalInfo as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "ConnectorMode")?.ValueString;
						_ = (TerminalInfo as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "Leverage")?.ValueDigit;

						_isOrderBookConnect = (TerminalInfo as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "IsOrderBook")?.ValueBool;
						_isGetDealOrder = (TerminalInfo as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "IsGetDealOrder")?.ValueBool;

						// Defaults for absent settings: Public mode, no order book, and deal and
						// order loading on.
						type ??= Enums.ConnectionType.Public.ToString();
						_isOrderBookConnect ??= false;
						_isGetDealOrder ??= true;

						// Random TEST values apply only when a setting is missing altogether; an
						// empty value is passed on as an empty string.
						key ??= $"TEST   {Guid.NewGuid()}";
						secretKey ??= $"TEST   {Guid.NewGuid()}";
						apiPassword ??= $"TEST   {Guid.NewGuid()}";
						// Any mode other than Public counts as private, which enables private
						// subscriptions and order sending for this account.
						if (type != Enums.ConnectionType.Public.ToString())
						{
							_isConnectorPrivate = true;
						}
						else
						{
							_isConnectorPrivate = false;
						}
						// Spot is kept whenever the stored text matches none of the three market
						// names.
						var typeMarket = CryptoCon.Okex.Enums.TypeMarket.Spot;
						if (accountTypeString == Enums.CryptoMarketType.Spot.ToString())
						{
							typeMarket = CryptoCon.Okex.Enums.TypeMarket.Spot;
						}
						else if (accountTypeString == Enums.CryptoMarketType.Margin.ToString())
						{
							typeMarket = CryptoCon.Okex.Enums.TypeMarket.Margin;
						}
						else if (accountTypeString == Enums.CryptoMarketType.Futures.ToString())
						{
							typeMarket = CryptoCon.Okex.Enums.TypeMarket.Futures;
						}

						// Each account gets its own keyed wrapper, and all wrappers share the
						// connector's message queue.
						_dictionaryConnectors.Add(new Connector()
						{
							NameConnector = TerminalInfo.Name,
							IsPrivateConnect = _isConnectorPrivate,
							Key = key,
							SecretKey = secretKey,
							ApiPassword = apiPassword,
							Market = typeMarket,
							IsGetDealOrder = _isGetDealOrder.Value,
						}, new OkexWrapper(key, secretKey, apiPassword, typeMarket, _queueMessage, this));

						// TransactionOrder later finds the wrapper by matching Account against Key
						// and ClientCode against SecretKey.
						TerminalInfo.AccountsPairs.Add(new AccountsPair()
						{
							Account = key,
							ClientCode = secretKey,
							IsCryptoExchange = true,
							AccountClientCode = $"{NameUserAdapter}: {TerminalInfo.Name} ({settingUserCon.ValueString})"
						});
					}
			}
		}

		// A new worker is created per Connect; the Tick handler is removed before being added so
		// repeated Connects never run it twice.
		_connected = false;
		woker = new BackgroundWorker();
		woker.DoWork += Work;
		int second = 2000;
		_dsTimer.Interval = TimeSpan.FromMilliseconds(second);
		_dsTimer.Start();
		_dsTimer.Tick -= _dsTimer_Tick;
		_dsTimer.Tick += _dsTimer_Tick;
		return true;
	}
	/// <summary>
	/// Ticks that arrive while a pass is running are dropped, so Work passes never overlap.
	/// </summary>
	public void _dsTimer_Tick(object sender, EventArgs args)
	{
		if (!woker.IsBusy)
			woker.RunWorkerAsync();
	}

	/// <summary>
	/// Runs either on the worker or directly from Connect. Any exception aborts the rest of the
	/// pass and goes to ConnectError, and the next tick retries.
	/// </summary>
	private void Work(object sender, DoWorkEventArgs e)
	{
		try
		{
			// The timer stops first so no new pass starts. All unsubscribes are awaited before the
			// account dictionary is replaced, and the pass returns without doing anything else.
			if (unSubscribe)
			{
				_dsTimer.Stop();
				unSubscribe = false;
				_queueMessage.StopHandlingQueue();
				var list = new List<Task>() { _publickOkex.UnsubscribeAll() };
				foreach (var connectors in _dictionaryConnectors)
				{
					if (connectors.Key.IsPrivateConnect)
					{
						list.Add(Task.Run(() => { connectors.Value.UnSubscribePrivateChannel(AvalibleInstruments); }));
						list.Add(Task.Run(() => { return connectors.Value.UnSubscribeAccountBalanceAsync(); }));
					}
				}
				Task.WaitAll(list.ToArray());

				_dictionaryConnectors = new Dictionary<Connector, OkexWrapper>();
				list = new List<Task>();
				return;
			}

			// If a subscription task throws, WaitAll throws, _connected stays false and the next
			// tick repeats the whole initial subscription.
			if (!_connected)
			{
				_queueMessage.StartHandlingQueueAsync(this);
				if (AvalibleInstruments.Any())
					_publickOkex.SubscribeToPublicChannels(AvalibleInstruments, _isOrderBookConnect);

				var list = new List<Task>();
				foreach (var connector in _dictionaryConnectors)
				{
					if (connector.Key.IsPrivateConnect)
					{
						// Subscribing and loading user data run in parallel for each private
						// account; public-mode accounts get no private traffic.
						list.Add(Task.Run(() => { connector.Value.SubscribePrivate(AvalibleInstruments); }));
						list.Add(Task.Run(() => { connector.Value.GetUserData(connector.Key.IsGetDealOrder); }));
					}
				}
				Task.WaitAll(list.ToArray());
				_connected = true;
			}
			// A refresh at 12:00 sets the next one for 12:05. The refresh runs in the background,
			// and a faulted or cancelled run resets the time so the next tick tries again.
			if (DateTime.UtcNow >= _lastTime)
			{
				_lastTime = DateTime.UtcNow.AddMinutes(5);

				Task.Run(() => SetTicker(AvalibleInstruments)).ContinueWith(task =>
				{
					if (task.IsCanceled || task.IsFaulted)
					{
						_lastTime = DateTime.MinValue;
					}
				});
			}
			// Symbol removals raised through OnChangeSymbols are queued and applied here on the
			// worker. Removals run before additions. A copy is applied, and its entries are removed
			// only after every private unsubscribe has finished.
			List<AvalibleInstrumentsModel> deleted, added;
			lock (deletedSymbols) deleted = deletedSymbols.ToList();
			if (deleted.Any())
			{
				_publickOkex.UnSubscribePublicChannel(deleted);
				var list = new List<Task>();

				foreach (var connector in _dictionaryConnectors)
				{
					if (connector.Key.IsPrivateConnect)
					{
						list.Add(Task.Run(() => { connector.Value.UnSubscribePrivateChannel(deleted); }));
					}
				}
				Task.WaitAll(list.ToArray());
				// Only the copied count is removed from the front, so symbols queued while this
				// pass was unsubscribing stay for the next one. If a task throws, nothing is
				// removed and the batch is retried.
				lock (deletedSymbols) deletedSymbols.RemoveRange(0, deleted.Count);
			}
			lock (addedSymbols) added = addedSymbols.ToList();
			if (added.Any())
			{
				_publickOkex.SubscribeToPublicChannels(added, _isOrderBookConnect);
				var list = new List<Task>();
				foreach (var connector in _dictionaryConnectors)
				{
					if (connector.Key.IsPrivateConnect)
					{
						list.Add(Task.Run(() => { connector.Value.SubscribeToOrdersAndPositions(added); }));
					}
				}
				Task.WaitAll(list.ToArray());
				lock (addedSymbols) addedSymbols.RemoveRange(0, added.Count);
			}

			// After the public socket reconnects, history is requested again and the connector is
			// marked connected directly, which skips the load-completed block below.
			if (_publickOkex.OkexSocket.ReconnectEndPublic)
			{
				_publickOkex.OkexSocket.ReconnectEndPublic = false;
				_publickOkex.OkexSocket.LostConnectionPublic = false;
				RepeatRequestHistory();
				IsConnect = true;
			}

			// Идет реконнект на сокет приватных данных. Необходимо обновить все данные сразу.
			foreach (var connector in _dictionaryConnectors)
			{
				// The flags are cleared only after GetUserData returns. If that call throws, they
				// stay set and the next pass repeats the full reload.
				if (connector.Value.OkexSocket.ReconnectAccountBalance || connector.Value.OkexSocket.ReconnectOrders || connector.Value.OkexSocket.ReconnectPositions)
				{
					tasksReconnected.Add(Task.Run(() =>
					{
						connector.Value.GetUserData(true);
						connector.Value.OkexSocket.LostConnectionPositions = false;
						connector.Value.OkexSocket.ReconnectPositions = false;
						connector.Value.OkexSocket.LostConnectionAccountBalance = false;
						connector.Value.OkexSocket.ReconnectAccountBalance = false;
						connector.Value.OkexSocket.LostConnectionOrders = false;
						connector.Value.OkexSocket.ReconnectOrders = false;
					}));
				}
			}
			if (tasksReconnected.Any())
			{
				Task.WaitAll(tasksReconnected.ToArray());
				tasksReconnected = new List<Task>();
			}

			CheckLoadCandleForRobot();

			// Any lost public connection clears IsConnect, so the block below runs again once the
			// connection is back.
			if (_publickOkex.OkexSocket.LostConnectionPublic)
			{
				IsConnect = false;
			}

			// Runs on the first pass in which the public socket is up while IsConnect is false:
			// after Connect, after a lost connection recovers, or after ConnectError. It
			// re-enables error reporting and raises the connect alert.
			if (!IsConnect && !_publickOkex.OkexSocket.LostConnectionPublic)
			{
				IsConnect = true;//данные загрузились
				IsLoad = true;
				_queueMessage.PostMessage($"Okx: {LanguageModel.GetString(LanguageBaseKeys.DataLoadCompletedKey)}");

				foreach (var TerminalInfo in ListTerminalInfo)
				{
					if (TerminalInfo.IsUse)
					{
						_curTerminal = TerminalInfo;
						TerminalInfo.IsConnect = true;
						TerminalInfo.Comment = "";
						SetColor(TerminalInfo);
					}
				}
				Error = "";
				SendMes = false;
				BaseMon.Raise_ConnectionResultEvent();
				CommonLogic._commonFunction.Alert(EnumNotice.Connect, null);
			}
		}
		catch (Exception ex)
		{
			ConnectError(ex);
		}
	}

	/// <summary>
	/// Reports only the first error since SendMes was last cleared. Terminals are marked
	/// disconnected and the disconnect alert fires only if the connector was connected at that
	/// moment.
	/// </summary>
	private void ConnectError(Exception ex)
	{
		if (!SendMes)
		{
			BaseMon.Raise_OnSomething($"{NameUserAdapter} - {LanguageModel.GetString(LanguageBaseKeys.ErrorKey)}: {ex.Message}", false);
			if (IsConnect)
			{
				foreach (var TerminalInfo in ListTerminalInfo)
				{
					if (TerminalInfo.IsUse)
					{
						TerminalInfo.IsConnect = false;
						TerminalInfo.Comment = Error;
						SetColor(TerminalInfo);
					}
				}
				BaseMon.Raise_ConnectionResultEvent();
				CommonLogic._commonFunction.Alert(EnumNotice.Disconnect, null);
				IsConnect = false;
			}
			SendMes = true;
		}
	}
	/// <summary>
	/// The teardown flag is set only if at least one terminal is in use. The disconnect alert fires
	/// only if one of them was connected, and the actual unsubscribing waits for the next Work pass
	/// or Connect.
	/// </summary>
	public override void Disconnect()
	{
		bool disc = false;
		foreach (var TerminalInfo in ListTerminalInfo)
		{
			if (TerminalInfo.IsUse)
			{
				if (TerminalInfo.IsConnect)
					disc = true;
				TerminalInfo.IsConnect = false;
				SetColor(TerminalInfo);
				unSubscribe = true;
			}
		}
		BaseMon.Raise_ConnectionResultEvent();
		if (disc)
			CommonLogic._commonFunction.Alert(EnumNotice.Disconnect, null);
		IsConnect = false;
		IsLoad = false;
		SendMes = false;
		Error = "";
		_connected = false;
		RepeatRequestHistory();
	}
	/// <summary>
	/// No matching account yields a default pair with a null Key, and the method returns "0". A new
	/// order request from a private account returns its client id, and every other path returns
	/// "0".
	/// </summary>
	public override string TransactionOrder(ParamOfTransactionModel paramOfTransaction)
	{
		CalcTransaction(_curTerminal);
		var w = _dictionaryConnectors.FirstOrDefault(x => x.Key.Key == paramOfTransaction.Account && x.Key.SecretKey == paramOfTransaction.ClientCode);

		if (w.Key != null)
		{
			if (w.Key.IsPrivateConnect)
			{
				if (paramOfTransaction.TypeOrder == EnumTypeTransaction.NewOrder)
				{
					// The client id is built from the current UTC tick count, so requests in the
					// same tick get the same id.
					string clientOrderId = $"Okx{DateTime.UtcNow.Ticks}";
					string symbol = GetSymbolShortName(paramOfTransaction);

					// Limit and post-only orders use the caller's price. The trade mode follows
					// the account's market: Cash for Spot, Cross for Margin and Isolated for
					// Futures.
					if (!paramOfTransaction.IsMarketOrder)
					{
						if (!paramOfTransaction.IsPostOnly)
						{
							if (w.Key.Market.Equals(CryptoCon.Okex.Enums.TypeMarket.Spot))
							{
								w.Value.PlaceOrderAsync(symbol: symbol, tradeMode: global::Okex.Net.Enums.OkexTradeMode.Cash, orderSide: paramOfTransaction.Operation == EnumOperation.Sell ? global::Okex.Net.Enums.OkexOrderSide.Sell : global::Okex.Net.Enums.OkexOrderSide.Buy, positionSide: global::Okex.Net.Enums.OkexPositionSide.Net, orderType: global::Okex.Net.Enums.OkexOrderType.Limit, size: Convert.ToDecimal(paramOfTransaction.Quantity), price: Convert.ToDecimal(paramOfTransaction.Price), clientOrderId: clientOrderId, quantityType: global::Okex.Net.Enums.OkexQuantityType.BaseCurrency);
							}
							else if (w.Key.Market.Equals(CryptoCon.Okex.Enums.TypeMarket.Margin))
							{
								w.Value.PlaceOrderAsync(symbol: symbol, tradeMode: global::Okex.Net.Enums.OkexTradeMode.Cross, orderSide: paramOfTransaction.Operation == EnumOperation.Sell ? global::Okex.Net.Enums.OkexOrderSide.Sell : global::Okex.Net.Enums.OkexOrderSide.Buy, positionSide: global::Okex.Net.Enums.OkexPositionSide.Net, orderType: global::Okex.Net.Enums.OkexOrderType.Limit, size: Convert.ToDecimal(paramOfTransaction.Quantity), price: Convert.ToDecimal(paramOfTransaction.Price), clientOrderId: clientOrderId, quantityType: global::Okex.Net.Enums.OkexQuantityType.BaseCurrency);
							}
							else if (w.Key.Market.Equals(CryptoCon.Okex.Enums.TypeMarket.Futures))
							{
								// Futures size is Quantity divided by the security's CouponValue;
								// for example, 10 / 0.1 gives 100. Without a matching security,
								// nothing is sent and a log entry is written.
								var security = BaseTable.CurrentParamModelList.Find(x => x.Symbol == paramOfTransaction.Symbol && x.ClassCode == paramOfTransaction.ClassCode);
								if (security != null)
								{
									w.Value.PlaceOrderAsync(symbol: symbol, tradeMode: global::Okex.Net.Enums.OkexTradeMode.Isolated, orderSide: paramOfTransaction.Operation == EnumOperation.Sell ? global::Okex.Net.Enums.OkexOrderSide.Sell : global::Okex.Net.Enums.OkexOrderSide.Buy, positionSide: global::Okex.Net.Enums.OkexPositionSide.Net, orderType: global::Okex.Net.Enums.OkexOrderType.Limit, size: Convert.ToDecimal(paramOfTransaction.Quantity / security.CouponValue), price: Convert.ToDecimal(paramOfTransaction.Price), clientOrderId: clientOrderId);
								}
								else
								{
									global::Connector.Logger.ConnectorLogger.WriteLog(new global::Connector.Logger.Models.MessageModel() { ActionName = "Okx (TransactionOrder)", ActionTime = DateTime.UtcNow, ExchangeName = $"Okx ({CryptoCon.Okex.Enums.TypeMarket.Futures})", Message = "Не найден ISecurity: " + symbol });
								}
							}
						}
						else
						{
							if (w.Key.Market.Equals(CryptoCon.Okex.Enums.TypeMarket.Spot))
							{
								w.Value.PlaceOrderAsync(symbol: symbol, tradeMode: global::Okex.Net.Enums.OkexTradeMode.Cash, orderSide: paramOfTransaction.Operation == EnumOperation.Sell ? global::Okex.Net.Enums.OkexOrderSide.Sell : global::Okex.Net.Enums.OkexOrderSide.Buy, positionSide: global::Okex.Net.Enums.OkexPositionSide.Net, orderType: global::Okex.Net.Enums.OkexOrderType.PostOnly, size: Convert.ToDecimal(paramOfTransaction.Quantity), price: Convert.ToDecimal(paramOfTransaction.Price), clientOrderId: clientOrderId, quantityType: global::Okex.Net.Enums.OkexQuantityType.BaseCurrency);
							}
							else if (w.Key.Market.Equals(CryptoCon.Okex.Enums.TypeMarket.Margin))
							{
								w.Value.PlaceOrderAsync(symbol: symbol, tradeMode: global::Okex.Net.Enums.OkexTradeMode.Cross, orderSide: paramOfTransaction.Operation == EnumOperation.Sell ? global::Okex.Net.Enums.OkexOrderSide.Sell : global::Okex.Net.Enums.OkexOrderSide.Buy, positionSide: global::Okex.Net.Enums.OkexPositionSide.Net, orderType: global::Okex.Net.Enums.OkexOrderType.PostOnly, size: Convert.ToDecimal(paramOfTransaction.Quantity), price: Convert.ToDecimal(paramOfTransaction.Price), clientOrderId: clientOrderId, quantityType: global::Okex.Net.Enums.OkexQuantityType.BaseCurrency);
							}
							else if (w.Key.Market.Equals(CryptoCon.Okex.Enums.TypeMarket.Futures))
							{
								var security = BaseTable.CurrentParamModelList.Find(x => x.Symbol == paramOfTransaction.Symbol && x.ClassCode == paramOfTransaction.ClassCode);
								if (security != null)
								{
									w.Value.PlaceOrderAsync(symbol: symbol, tradeMode: global::Okex.Net.Enums.OkexTradeMode.Isolated, orderSide: paramOfTransaction.Operation == EnumOperation.Sell ? global::Okex.Net.Enums.OkexOrderSide.Sell : global::Okex.Net.Enums.OkexOrderSide.Buy, positionSide: global::Okex.Net.Enums.OkexPositionSide.Net, orderType: global::Okex.Net.Enums.OkexOrderType.PostOnly, size: Convert.ToDecimal(paramOfTransaction.Quantity / security.CouponValue), price: Convert.ToDecimal(paramOfTransaction.Price), clientOrderId: clientOrderId);
								}
								else
								{
									global::Connector.Logger.ConnectorLogger.WriteLog(new global::Connector.Logger.Models.MessageModel() { ActionName = "Okx (TransactionOrder)", ActionTime = DateTime.UtcNow, ExchangeName = $"Okx ({CryptoCon.Okex.Enums.TypeMarket.Futures})", Message = "Не найден ISecurity: " + symbol });
								}
							}
						}
					}

					// Market requests are sent as limit orders priced off LastPrice and rounded to
					// Accuracy. With LastPrice 100 and Accuracy 2, a Spot or Margin buy gets 102
					// and a sell gets 98.04 (100 / 1.02); Futures use 1.01, giving 101 and 99.01.
					// This lookup matches the market's fixed class code rather than the caller's
					// ClassCode.
					if (paramOfTransaction.IsMarketOrder)
					{
						if (w.Key.Market.Equals(CryptoCon.Okex.Enums.TypeMarket.Spot))
						{
							var security = BaseTable.CurrentParamModelList.Find(x => x.Symbol.Equals(paramOfTransaction.Symbol) && x.ClassCode == $"Okx ({CryptoCon.Okex.Enums.TypeMarket.Spot})");
							if (security != null)
							{
								var price = paramOfTransaction.Operation == EnumOperation.Sell ? Math.Round((security.LastPrice / 1.02), security.Accuracy) : Math.Round((security.LastPrice * 1.02), security.Accuracy);
								w.Value.PlaceOrderAsync(symbol: security.ShortName, tradeMode: global::Okex.Net.Enums.OkexTradeMode.Cash, orderSide: paramOfTransaction.Operation == EnumOperation.Sell ? global::Okex.Net.Enums.OkexOrderSide.Sell : global::Okex.Net.Enums.OkexOrderSide.Buy, positionSide: global::Okex.Net.Enums.OkexPositionSide.Net, orderType: global::Okex.Net.Enums.OkexOrderType.Limit, size: Convert.ToDecimal(paramOfTransaction.Quantity), price: Convert.ToDecimal(price), clientOrderId: clientOrderId, quantityType: global::Okex.Net.Enums.OkexQuantityType.BaseCurrency);
							}
							else
							{
								global::Connector.Logger.ConnectorLogger.WriteLog(new global::Connector.Logger.Models.MessageModel() { ActionName = "Okx (TransactionOrder)", ActionTime = DateTime.UtcNow, ExchangeName = $"Okx ({CryptoCon.Okex.Enums.TypeMarket.Spot})", Message = "Не найден ISecurity: " + symbol });
							}
						}
						else if (w.Key.Market.Equals(CryptoCon.Okex.Enums.TypeMarket.Margin))
						{
							var security = BaseTable.CurrentParamModelList.Find(x => x.Symbol.Equals(paramOfTransaction.Symbol) && x.ClassCode == $"Okx ({CryptoCon.Okex.Enums.TypeMarket.Margin})");
							if (security != null)
							{
								var price = paramOfTransaction.Operation == EnumOperation.Sell ? Math.Round((security.LastPrice / 1.02), security.Accuracy) : Math.Round((security.LastPrice * 1.02), security.Accuracy);
								w.Value.PlaceOrderAsync(symbol: security.ShortName, tradeMode: global::Okex.Net.Enums.OkexTradeMode.Cross, orderSide: paramOfTransaction.Operation == EnumOperation.Sell ? global::Okex.Net.Enums.OkexOrderSide.Sell : global::Okex.Net.Enums.OkexOrderSide.Buy, positionSide: global::Okex.Net.Enums.OkexPositionSide.Net, orderType: global::Okex.Net.Enums.OkexOrderType.Limit, size: Convert.ToDecimal(paramOfTransaction.Quantity), price: Convert.ToDecimal(price), clientOrderId: clientOrderId, quantityType: global::Okex.Net.Enums.OkexQuantityType.BaseCurrency);
							}
							else
							{
								global::Connector.Logger.ConnectorLogger.WriteLog(new global::Connector.Logger.Models.MessageModel() { ActionName = "Okx (TransactionOrder)", ActionTime = DateTime.UtcNow, ExchangeName = $"Okx ({CryptoCon.Okex.Enums.TypeMarket.Margin})", Message = "Не найден ISecurity: " + symbol });
							}
						}
						else if (w.Key.Market.Equals(CryptoCon.Okex.Enums.TypeMarket.Futures))
						{
							var security = BaseTable.CurrentParamModelList.Find(x => x.Symbol.Equals(paramOfTransaction.Symbol) && x.ClassCode == $"Okx ({CryptoCon.Okex.Enums.TypeMarket.Futures})");
							if (security != null)
							{
								var price = paramOfTransaction.Operation == EnumOperation.Sell ? Math.Round((security.LastPrice / 1.01), security.Accuracy) : Math.Round((security.LastPrice * 1.01), security.Accuracy);
								w.Value.PlaceOrderAsync(symbol: security.ShortName, tradeMode: global::Okex.Net.Enums.OkexTradeMode.Isolated, orderSide: paramOfTransaction.Operation == EnumOperation.Sell ? global::Okex.Net.Enums.OkexOrderSide.Sell : global::Okex.Net.Enums.OkexOrderSide.Buy, positionSide: global::Okex.Net.Enums.OkexPositionSide.Net, orderType: global::Okex.Net.Enums.OkexOrderType.Limit, size: Convert.ToDecimal(paramOfTransaction.Quantity / security.CouponValue), price: Convert.ToDecimal(price), clientOrderId: clientOrderId);
							}
							else
							{
								global::Connector.Logger.ConnectorLogger.WriteLog(new global::Connector.Logger.Models.MessageModel() { ActionName = "Okx (TransactionOrder)", ActionTime = DateTime.UtcNow, ExchangeName = $"Okx ({CryptoCon.Okex.Enums.TypeMarket.Futures})", Message = "Не найден ISecurity: " + symbol });
							}
						}
					}
					_counterTransaction++;
					return clientOrderId;
				}
				else if (paramOfTransaction.TypeOrder == EnumTypeTransaction.KillOrder)
				{
					// The order number is converted to a 64-bit integer before cancelling.
					string symbol = GetSymbolShortName(paramOfTransaction);
					w.Value.CancelOrderAsync(symbol, Convert.ToInt64(paramOfTransaction.OrderNumberForKill));
				}
			}
			else
			{
				// A public-mode account can neither place nor cancel orders; the user only gets a
				// message.
				_queueMessage.PostMessage($"{w.Key.NameConnector}: {LanguageModel.GetString(LanguageBaseKeys.SendOnlyUsePrivateModeKey)}");
			}
		}
		return "0";
	}


	/// <summary>
	/// Matches by both Symbol and ClassCode; with no match, the empty string is passed on as the
	/// order symbol.
	/// </summary>
	public string GetSymbolShortName(ParamOfTransactionModel paramOfTransaction)
	{
		var security = BaseTable.CurrentParamModelList.Find(x => x.Symbol == paramOfTransaction.Symbol && x.ClassCode == paramOfTransaction.ClassCode);

		if (security != null)
		{
			return security.ShortName;
		}
		return string.Empty;
	}

	public override DateTime GetServerTime()
	{
		TimeServer = DateTime.UtcNow.AddSeconds(_difTime);
		return TimeServer;
	}

	public override void GetSymbolsSupplyData()
	{

	}

	/// <summary>
	/// Lists the eight time frames this connector can download, from one minute up to one day.
	/// </summary>
	public override List<EnumTimeFrameDownLoad> GetTimeFramesSupplyData()
	{
		return new List<EnumTimeFrameDownLoad> { EnumTimeFrameDownLoad.Minutes1, EnumTimeFrameDownLoad.Minutes5, EnumTimeFrameDownLoad.Minutes15, EnumTimeFrameDownLoad.Minutes30, EnumTimeFrameDownLoad.Hour1, EnumTimeFrameDownLoad.Hour2, EnumTimeFrameDownLoad.Hour4, EnumTimeFrameDownLoad.Day };
	}

	/// <summary>
	/// Blocks on the async history request; deep and instr are not passed on.
	/// </summary>
	public override Candles GetHistoryData(AvalibleInstrumentsModel symbol, EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd, int deep, ForeignInstrumentModel instr = null)
	{
		return _publickOkex.GetHistoryKlinesAsync(symbol, timeFrame, dateStart, dateEnd).GetAwaiter().GetResult();
	}

	/// <summary>
	/// Depth is chosen from the number of buy levels only: up to 12 gives 10, 13 to 42 gives 20, 43
	/// to 92 gives 50, and more gives 100; for example, 30 buy levels give 20. A known book is
	/// overwritten in place up to its stored depth, and missing levels are zeroed. A new book is
	/// padded with empty quotations up to its depth, kept, and published through dataStorage.
	/// </summary>
	public void UpdateGlass(Glass glass)
	{
		count++;
		glass.Deep = 10;
		if (glass.QuotationsBuy.Count > 12)
			glass.Deep = 20;
		if (glass.QuotationsBuy.Count > 42)
			glass.Deep = 50;
		if (glass.QuotationsBuy.Count > 92)
			glass.Deep = 100;
		bool added = true;
		for (var i = 0; i < _glasses.Count; i++)
		{
			var storedGlass = _glasses[i];
			if (storedGlass != null)
				if (glass.Symbol == storedGlass.Symbol && glass.ClassCode == storedGlass.ClassCode)
				{
					added = false;
					// The stored depth is never changed, so incoming levels beyond it are dropped
					// and the published object keeps its size.
					for (var j = 0; j < storedGlass.Deep; j++)
					{
						if (j < glass.QuotationsBuy.Count)
						{
							(storedGlass.QuotationsBuy[j] as GlassQuotation).Qty = glass.QuotationsBuy[j].Qty;
							(storedGlass.QuotationsBuy[j] as GlassQuotation).Price = glass.QuotationsBuy[j].Price;
							(storedGlass.QuotationsBuy[j] as GlassQuotation).IsBuy = true;
						}
						else
						{
							(storedGlass.QuotationsBuy[j] as GlassQuotation).Qty = 0;
							(storedGlass.QuotationsBuy[j] as GlassQuotation).Price = 0;
							(storedGlass.QuotationsBuy[j] as GlassQuotation).IsBuy = true;
						}

						if (j < glass.QuotationsSell.Count)
						{
							(storedGlass.QuotationsSell[j] as GlassQuotation).Qty = glass.QuotationsSell[j].Qty;
							(storedGlass.QuotationsSell[j] as GlassQuotation).Price = glass.QuotationsSell[j].Price;
						}
						else
						{
							(storedGlass.QuotationsSell[j] as GlassQuotation).Qty = 0;
							(storedGlass.QuotationsSell[j] as GlassQuotation).Price = 0;
						}
					}
				}
		}

		if (added)
		{
			for (var i = glass.QuotationsBuy.Count; i < glass.Deep; i++)
			{
				glass.QuotationsBuy.Add(new GlassQuotation());
			}
			for (var i = glass.QuotationsSell.Count; i < glass.Deep; i++)
			{
				glass.QuotationsSell.Add(new GlassQuotation());
			}
			_glasses.Add(glass);
			dataStorage.AddGlass(MainDispatcher, glass);
		}
	}
}
