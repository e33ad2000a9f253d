/*
 * Connects the terminal to Alor through one wrapper per used terminal entry that has a token, each
 * pairing a REST algo and a socket algo that share one JwtService and one message queue. Connect
 * builds the wrappers and starts a 2-second dispatcher timer, and each tick runs Work on a
 * BackgroundWorker. Work does the initial subscriptions, refreshes tickers every five minutes and
 * applies symbol changes queued by BaseMon_OnChangeSymbols. It also recovers after socket
 * reconnects and reports the connection state. Disconnect only sets flags, and the next Work pass
 * or the next Connect does the unsubscribing. UpdateGlass keeps one order book per symbol and
 * overwrites it in place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Adapter;
using Adapter.Logic;
using Adapter.Model;
using Alor.Net.Enums;
using Connector.Alor.Services;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.Models;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using BelbeNor.Terminals;
using BelbeNor.UserConnector;
using Tinkoff.InvestApi;
using TimeFrame = BelbeNor.Models.TimeFrameTransformModel;

namespace Connector.Alor;

public class AlorConnector : AbstractTerminal
{
	#region Data

	/// <summary>
	/// Last used terminal entry that Work marked connected; TransactionOrder passes it to
	/// CalcTransaction.
	/// </summary>
	private ITerminalInfo _curTerminal;
	/// <summary>
	/// UTC time of the next ticker refresh. Its default is DateTime.MinValue, so the first pass
	/// refreshes at once, and a failed refresh resets it to MinValue to retry on the next tick.
	/// </summary>
	private DateTime _lastTime;
	public bool SendMes = false;
	public string Error;
	/// <summary>
	/// IsOrderBook setting read in Connect. When several entries have a token, the last one read
	/// wins; null is treated as false.
	/// </summary>
	private bool? _isOrderBookConnect;
	/// <summary>
	/// Set by Disconnect and consumed either by the next Work pass or by Connect.
	/// </summary>
	private bool _unSubscribe = false;
	/// <summary>
	/// True once the initial subscriptions of the current Connect have all succeeded; Disconnect
	/// clears it.
	/// </summary>
	private bool _connected = false;
	/// <summary>
	/// Request for a server ticker load made by ExecuteUserConnector before any connector exists;
	/// the next refresh in Work consumes it.
	/// </summary>
	private bool _loadFromServer = false;
	/// <summary>
	/// Keyed by a fresh GUID, so the keys carry no meaning; lookups go by order (First), by
	/// IsPrivate or by token and portfolio.
	/// </summary>
	private Dictionary<string, AlorWrapper> _dictionaryConnectors { get; set; }
	/// <summary>
	/// Symbol changes waiting for Work; each list is guarded by a lock on itself.
	/// </summary>
	private List<AvalibleInstrumentsModel> _addedSymbols { get; set; }
	private List<AvalibleInstrumentsModel> _deletedSymbols { get; set; }
	private QueueMessage _queueMessage;
	private BackgroundWorker _worker;
	/// <summary>
	/// The DispatcherTimer raises Tick on the dispatcher thread, while Work runs on the
	/// BackgroundWorker's thread-pool thread.
	/// </summary>
	private System.Windows.Threading.DispatcherTimer _dsTimer = new();

	public AlorConnector()
	{
		NameUserAdapter = Connector.Enums.ExchangeName.Alor.ToString();
		UserConSetting = CreateUserConSetting();
		_queueMessage = new QueueMessage();
		_addedSymbols = new List<AvalibleInstrumentsModel>();
		_deletedSymbols = new List<AvalibleInstrumentsModel>();
		BaseMon.OnChangeSymbols += BaseMon_OnChangeSymbols;
	}

	public override List<SettingUserCon> GetUserConSetting()
	{
		return this.CreateUserConSetting();
	}

	/// <summary>
	/// Connect reads these settings back by NameControl: the portfolio under "SecretKey", the token
	/// under "PublicKey", the mode under "ConnectorMode" (default Public) and the order-book flag
	/// under "IsOrderBook" (default false).
	/// </summary>
	private List<SettingUserCon> CreateUserConSetting()
	{
		return new List<SettingUserCon>
		{
			new()
			{
				Description = LanguageModel.GetString(LanguageTerminalKeys.PortfolioKey), //Portfolio
				NameParam = LanguageModel.GetString(LanguageTerminalKeys.PortfolioKey),
				NameControl = "SecretKey",
				IsStirng = true,
				ValueString = ""
			},
			new()
			{
				Description = LanguageModel.GetString(LanguageTerminalKeys.TokenKey), //Token
				NameParam = LanguageModel.GetString(LanguageTerminalKeys.TokenKey),
				NameControl = "PublicKey",
				IsStirng = true,
				ValueString = ""
			},

			new()
			{
				Description = LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeDescriptionKey),
				NameParam = LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeKey),
				NameControl = "ConnectorMode",
				IsListString = true,
				ValueListString = Enum.GetValues<Connector.Enums.ConnectionType>().Select(x => x.ToString()).ToList(),
				ValueString = Connector.Enums.ConnectionType.Public.ToString(),
				IsChangeAfterConnect = false
			},
			new()
			{
				Description = LanguageModel.GetString(LanguageTerminalKeys.IsGetOrderBookKey),
				NameParam = LanguageModel.GetString(LanguageTerminalKeys.IsGetOrderBookKey),
				NameControl = "IsOrderBook",
				IsBool = true,
				ValueBool = false,
				IsChangeAfterConnect = false
			}
		};
	}

	#endregion

	#region BaseMon

	private static readonly DataStorage dataStorage = DataStorage.Instance;
	#endregion

	#region Public Method

	/// <summary>
	/// Only queues the changes under each list's lock; the next Work pass subscribes or
	/// unsubscribes them on the socket.
	/// </summary>
	private void BaseMon_OnChangeSymbols(List<AvalibleInstrumentsModel> addSymbols, List<AvalibleInstrumentsModel> delSymbols)
	{
		if (addSymbols.Any())
		{
			foreach (AvalibleInstrumentsModel add in addSymbols)
			{
				lock (_addedSymbols) _addedSymbols.Add(add);
			}
		}

		if (delSymbols.Any())
		{
			foreach (var del in delSymbols)
			{
				lock (_deletedSymbols) _deletedSymbols.Add(del);
			}
		}
	}

	private int count = 0;

	/// <summary>
	/// Skips the tick while the previous pass is still running, so passes never overlap and a slow
	/// pass just delays the next.
	/// </summary>
	private void _dsTimer_Tick(object sender, EventArgs e)
	{
		if (!_worker.IsBusy)
		{
			_worker.RunWorkerAsync();
		}
	}

	/// <summary>
	/// One pass handles these in order: a pending disconnect, the first subscriptions, the ticker
	/// refresh, queued symbol changes, public and per-connector reconnects, and the change of the
	/// connected state.
	/// </summary>
	private void Work(object sender, DoWorkEventArgs e)
	{
		try
		{
			List<Task> tasksRestork;
			// A pending disconnect stops the timer and the queue, unsubscribes every instrument
			// through the first connector and drops all connectors. The return skips the rest of
			// the pass.
			if (_unSubscribe)
			{
				_dsTimer.Stop();
				_unSubscribe = false;
				_queueMessage.StopHandlingQueue();
				var connector = _dictionaryConnectors.First();
				connector.Value.Socket.UnsubscribeFromPublicAsync(AvalibleInstruments,_isOrderBookConnect ?? false).Wait();
				_dictionaryConnectors = new Dictionary<string, AlorWrapper>();
				return;
			}

			if (!_connected)
			{
				_queueMessage.StartHandlingQueueAsync(this);
				// FirstOrDefault on a dictionary yields a default KeyValuePair whose Value is null
				// when nothing matches, hence the null checks.
				var privateConn = _dictionaryConnectors.FirstOrDefault(x => x.Value.IsPrivate);
				if (privateConn.Value == null)
					privateConn = _dictionaryConnectors.FirstOrDefault();
				if (privateConn.Value != null )
				{
					// Public market data is subscribed through a private-mode connector when there
					// is one, otherwise through the first connector.
					privateConn.Value.Socket.SubscribeToPublicAsync(AvalibleInstruments,_isOrderBookConnect ?? false).Wait();
				}
				
				var tasks = new List<Task>();
				// Only private-mode connectors subscribe to user data and load account data over
				// REST.
				foreach (var connector in _dictionaryConnectors.Where(connector => connector.Value.IsPrivate))
				{
					tasks.Add(connector.Value.Socket.SubscribeToUserDataAsync());
					tasks.Add(connector.Value.Rest.GetUserDataAsync(AvalibleInstruments));
				}

				Task.WaitAll(tasks.ToArray());
				// Set after subscribing, so a failure here is retried on the next tick; the
				// subscriptions complete once per Connect.
				_connected = true;
			}


			//Обновление списка инструментов с сервера
			if (DateTime.UtcNow >= _lastTime)
			{
				// Moved forward before the load starts, so the next tick does not start a second
				// load while this one runs.
				_lastTime = DateTime.UtcNow.AddMinutes(5);
				// The flag is taken here. If the load faults or is cancelled, the continuation ORs
				// it back and sets _lastTime to MinValue. For example, a server load requested by
				// ExecuteUserConnector that throws is retried about 2 s later with the flag still
				// true.
				var fromServer = _loadFromServer;
				_loadFromServer = false;
				Task.Run(() => { SetTicker(AvalibleInstruments, fromServer); }).ContinueWith(task =>
				{
					if (task.IsCanceled || task.IsFaulted)
					{
						_loadFromServer |= fromServer;
						_lastTime = DateTime.MinValue;
					}
				});
			}
			

			// A copy of each list is applied and only its entries are removed afterwards, so
			// symbols queued meanwhile wait for the next pass.
			List<AvalibleInstrumentsModel> deleted, added;
			lock (_deletedSymbols) deleted = _deletedSymbols.ToList();
			if (deleted.Any())
			{
				var connector = _dictionaryConnectors.First();
				connector.Value.Socket.UnsubscribeFromPublicAsync(deleted,_isOrderBookConnect ?? false).Wait();
				lock (_deletedSymbols) _deletedSymbols.RemoveRange(0, deleted.Count);
			}

			lock (_addedSymbols) added = _addedSymbols.ToList();
			if (added.Any())
			{
				var connector = _dictionaryConnectors.First();
				// Added symbols are always subscribed with the order-book flag true, whatever the
				// IsOrderBook setting is.
				connector.Value.Socket.SubscribeToPublicAsync(added,true).Wait();
				lock (_addedSymbols) _addedSymbols.RemoveRange(0, added.Count);
			}
			
			
			var connector1 = _dictionaryConnectors.First();
			// After the public socket reports that its reconnect has ended, both of its flags are
			// cleared, history requests are repeated and the terminal counts as connected again.
			if (connector1.Value.Socket.ReconnectEndPublic)
			{
				connector1 = _dictionaryConnectors.First();
				connector1.Value.Socket.ReconnectEndPublic = false;
				connector1 = _dictionaryConnectors.First();
				connector1.Value.Socket.LostConnectionPublic = false;
				RepeatRequestHistory();
				IsConnect = true;
			}
			

			tasksRestork = new List<Task>();
			foreach (var connector in _dictionaryConnectors)
			{
				// Only connectors whose socket finished reconnecting reload account data and clear
				// their reconnect flags.
				if(!connector.Value.Socket.ReconnectEnd)
					continue;
				
				tasksRestork.Add(Task.Run(() =>
				{
					connector.Value.Rest.GetUserDataAsync(AvalibleInstruments);
					connector.Value.Socket.LostConnection = false;
					connector.Value.Socket.ReconnectEnd = false;
				}));
			}

			if (tasksRestork.Any())
			{
				Task.WaitAll(tasksRestork.ToArray());
				tasksRestork = new List<Task>();
			}


			
			CheckLoadCandleForRobot();
			
			if (_dictionaryConnectors.Any())
			{
				connector1 = _dictionaryConnectors.First();
				// The connected state follows only the first connector's public socket.
				if (connector1.Value.Socket.LostConnectionPublic)
				{
					IsConnect = false;
				}
			}

			// Runs on the change from disconnected to connected. Setting IsConnect true means the
			// message, the event and the alert come once, until a lost public connection sets
			// IsConnect false again.
			if (!IsConnect)
			{
				connector1 = _dictionaryConnectors.First();
				if (!connector1.Value.Socket.LostConnectionPublic)
				{
					IsConnect = true;
					IsLoad = true;
					_queueMessage.PostMessage("Alor: " + LanguageModel.GetString(LanguageBaseKeys.DataLoadCompletedKey));

					foreach (ITerminalInfo terminalSettings in ListTerminalInfo)
					{
						if (!terminalSettings.IsUse)
						{
							continue;
						}

						_curTerminal = terminalSettings;
						terminalSettings.IsConnect = true;
						terminalSettings.Comment = "";
						SetColor(terminalSettings);
					}

					Error = "";
					SendMes = false;
					BaseMon.Raise_ConnectionResultEvent();
					CommonLogic._commonFunction.Alert(EnumNotice.Connect);
				}
			}
		}
		catch (Exception exception)
		{
			// Any exception in the pass goes to ConnectError. The timer keeps running, so the next
			// tick tries again.
			ConnectError(exception);
		}
	}

	/// <summary>
	/// Returns true without contacting the server; subscriptions start on the first timer tick.
	/// Each used entry with a non-empty token gets a wrapper, and entries without a token get
	/// neither a wrapper nor an account pair.
	/// </summary>
	public override bool Connect()
	{
		// A disconnect the worker has not handled yet is finished here, so its pass cannot
		// stop the timer or empty the map built below.
		if (_unSubscribe)
		{
			_unSubscribe = false;
			_queueMessage.StopHandlingQueue();
			var oldConnectors = _dictionaryConnectors;
			var oldOrderBook = _isOrderBookConnect ?? false;
			if (oldConnectors != null && oldConnectors.Any())
				Task.Run(() => oldConnectors.First().Value.Socket.UnsubscribeFromPublicAsync(AvalibleInstruments, oldOrderBook));
		}

		_dictionaryConnectors = new Dictionary<string, AlorWrapper>();

		IsConnect = false;

		foreach (ITerminalInfo terminalSettings in ListTerminalInfo)
		{
			if (!terminalSettings.IsUse)
			{
				continue;
			}

			terminalSettings.IsConnect = true;
			terminalSettings.Comment = "";
			SetColor(terminalSettings);

			
			// The direct cast throws InvalidCastException for an ITerminalInfo that is not a
			// TerminalInfo.
			var setting = ((TerminalInfo) terminalSettings).UserConSettings;

			foreach (SettingUserCon set in setting)
			{

				if (set.NameControl == "PublicKey" && !string.IsNullOrEmpty(set.ValueString))
				{
					// Recreated on each Connect, so reconnecting does not add the same pair twice.
					terminalSettings.AccountsPairs = new System.Collections.ObjectModel.ObservableCollection<AccountsPair>();
					var secretKey = (((TerminalInfo) terminalSettings).UserConSettings
						.FirstOrDefault(a => a.NameControl == "SecretKey"))?.ValueString;
					var publicKey = (((TerminalInfo) terminalSettings).UserConSettings
						.FirstOrDefault(a => a.NameControl == "PublicKey"))?.ValueString;
					var connectorMode = (((TerminalInfo) terminalSettings).UserConSettings
						.FirstOrDefault(a => a.NameControl == "ConnectorMode"))?.ValueString;
					_isOrderBookConnect = (((TerminalInfo) terminalSettings).UserConSettings
						.FirstOrDefault(a => a.NameControl == "IsOrderBook"))?.ValueBool;

					if (connectorMode == null)
					{
						connectorMode = Connector.Enums.ConnectionType.Public.ToString();
					}

					_isOrderBookConnect ??= false;
					
					// Null only when the setting is missing altogether; each placeholder then gets
					// its own GUID.
					if(secretKey == null)
						secretKey = $"TEST   {Guid.NewGuid()}";
					if(publicKey == null)
						publicKey = $"TEST   {Guid.NewGuid()}";
					
					// Only the exact string "Private" turns on private mode; any other value acts
					// as public.
					var jwtS = new JwtService(publicKey, secretKey, connectorMode == "Private");
					// The REST and socket services share one JwtService, so both use the same
					// token, portfolio and mode.
					_dictionaryConnectors.Add(Guid.NewGuid().ToString(), new AlorWrapper(new AlorRestAlgo(new RestService(jwtS),this, _queueMessage,connectorMode == "Private"), new AlorSocketAlgo(new SocketService(jwtS),this, _queueMessage,(bool)_isOrderBookConnect),connectorMode == "Private"));

					// Account holds the token and ClientCode the portfolio, which TransactionOrder
					// matches against Rest.GetToken and Rest.GetAccount. The label shows the
					// adapter name with the terminal name, or with the portfolio when the name is
					// empty.
					var accountPair = new AccountsPair
					{
						Account = publicKey,
						ClientCode = secretKey,
						IsCryptoExchange = true,
						AccountClientCode = (NameUserAdapter) + ": " +
						                    (!string.IsNullOrEmpty(terminalSettings.Name)
							                    ? terminalSettings.Name
							                    : secretKey)
					};
					terminalSettings.AccountsString = secretKey;
					
					terminalSettings.AccountsPairs.Add(accountPair);
				}

			}
		}
		
		_worker = new BackgroundWorker();
		_worker.DoWork += Work;

		var interval = 2000;

		_dsTimer.Interval = TimeSpan.FromMilliseconds(interval);
		_dsTimer.Start();
		_dsTimer.Tick += _dsTimer_Tick;
		return true;
	}

	/// <summary>
	/// Marks the used entries disconnected and sets _unSubscribe, leaving the socket work to the
	/// worker or to Connect. The Disconnect alert is sent only if some used entry was connected.
	/// </summary>
	public override void Disconnect()
	{
		bool flagSend = false;
		try
		{
			foreach (ITerminalInfo terminalSettings in ListTerminalInfo)
			{
				if (!terminalSettings.IsUse)
				{
					continue;
				}

				if (terminalSettings.IsConnect)
				{
					flagSend = true;
				}

				terminalSettings.IsConnect = false;
				SetColor(terminalSettings);
				_unSubscribe = true;
			}
			BaseMon.Raise_ConnectionResultEvent();

			if (flagSend)
			{
				CommonLogic._commonFunction.Alert(EnumNotice.Disconnect);
			}

			IsConnect = false;
			IsLoad = false;
			SendMes = false;
			Error = "";
			_connected = false;
			RepeatRequestHistory();
		}
		catch (Exception ex)
		{
			Connector.Logger.ConnectorLogger.WriteLog(new Connector.Logger.Models.MessageModel()
			{
				ActionName = "Try/Catch (Error 5)",
				ActionTime = DateTime.UtcNow,
				ExchangeName = String.Empty,
				Message = ex.Message
			});
			
			ConnectError(ex);
		}
	}

	/// <summary>
	/// Reports an error at most once until SendMes is reset, which happens on a successful
	/// reconnect in Work or on Disconnect. Used entries are marked disconnected, with Comment set
	/// to Error, only while IsConnect is true.
	/// </summary>
	private void ConnectError(Exception ex)
	{
		if (!SendMes)
		{
			BaseMon.Raise_OnSomething($"{NameUserAdapter} - {LanguageModel.GetString(LanguageBaseKeys.ErrorKey)}: {ex.Message}", false);
			if (IsConnect)
			{
				foreach (ITerminalInfo terminalSettings in ListTerminalInfo)
				{
					if (!terminalSettings.IsUse)
					{
						continue;
					}

					terminalSettings.IsConnect = false;
					terminalSettings.Comment = Error;
					SetColor(terminalSettings);
				}

				BaseMon.Raise_ConnectionResultEvent();
				CommonLogic._commonFunction.Alert(EnumNotice.Disconnect);
				IsConnect = false;
			}

			SendMes = true;
		}
	}


	/// <summary>
	/// Loads tickers through the first connector and adds each one. With updateFromServer it makes
	/// a second call with the server flag and pushes the next refresh five minutes ahead. First
	/// throws InvalidOperationException when there are no connectors.
	/// </summary>
	private void SetTicker(List<AvalibleInstrumentsModel> avalibleInstrumentsModels,bool updateFromServer = false)
	{
		var connector = _dictionaryConnectors.First();
		var tickersList = connector.Value.Rest.GetTickersAsync(avalibleInstrumentsModels).GetAwaiter().GetResult().ToList();
		if (tickersList.Any())
		{
			foreach (var security in tickersList)
			{
				AddSortInst(security, security.ClassCode, true);
			}
		}
		
		if (updateFromServer)
		{
			_lastTime = DateTime.UtcNow.AddMinutes(5);
			connector = _dictionaryConnectors.First();
			tickersList = connector.Value.Rest.GetTickersAsync(avalibleInstrumentsModels,true).GetAwaiter().GetResult().ToList();
			if (tickersList.Any())
			{
				foreach (var security in tickersList)
				{
					AddSortInst(security, security.ClassCode, true);
				}
			}
		}
	}

	public override void ExecuteUserConnector(string path)
	{
		// Starts the ticker load from the server without waiting, so instruments may still be
		// loading when Connect is called; with no connector yet, the first worker pass loads it.
		CommonLogic = new CommonLogic(this);
		if (_dictionaryConnectors == null || !_dictionaryConnectors.Any())
		{
			_loadFromServer = true;
			return;
		}
		Task.Run(() =>
		{
			SetTicker(AvalibleInstruments,true);
		});
	}


	public override TimeFrame.Candles GetHistoryData(AvalibleInstrumentsModel avalibleInstrument,
		EnumTimeFrameDownLoad timeFrame,
		DateTime dateStart, DateTime dateEnd, int deep, ForeignInstrumentModel instr = null)
	{
		// MOEX by default; the class code "SPBX", in any letter case because of ToUpper, selects
		// SPB.
		var exchange = AlorExchange.MOEX;

		if (avalibleInstrument.ClassCode.ToUpper() == "SPBX")
			exchange = AlorExchange.SPB;
		
		// History always goes through the first connector and blocks the caller until the download
		// finishes.
		var connector = _dictionaryConnectors.First();
		return connector.Value.Rest.DownloadKlinesAsync(avalibleInstrument, exchange, timeFrame, dateStart, dateEnd).GetAwaiter().GetResult();
	}

	public override void GetSymbolsSupplyData()
	{
	}

	public override List<EnumTimeFrameDownLoad> GetTimeFramesSupplyData()
	{
		return new List<EnumTimeFrameDownLoad>
		{
			EnumTimeFrameDownLoad.Minutes1,
			EnumTimeFrameDownLoad.Day,
			EnumTimeFrameDownLoad.Week,
			EnumTimeFrameDownLoad.Month,
			EnumTimeFrameDownLoad.Year,
		};
	}

	/// <summary>
	/// Finds the connector whose token and portfolio match the order's Account and ClientCode, and
	/// returns "0" if none does. Otherwise it returns a new GUID that also serves as the order id
	/// sent to Alor. The REST calls are not awaited, so the id comes back before the exchange
	/// answers.
	/// </summary>
	public override string TransactionOrder(ParamOfTransactionModel paramOfTransaction)
	{
		CalcTransaction(_curTerminal);

		var connector = _dictionaryConnectors.FirstOrDefault(x => x.Value.Rest.GetToken() == paramOfTransaction.Account && x.Value.Rest.GetAccount() == paramOfTransaction.ClientCode);

		if (connector.Value == null)
		{
			return "0";
		}

		string orderIdInEts = Guid.NewGuid().ToString();
		if (connector.Value.Rest.IsPrivate)
		{
			if (paramOfTransaction.TypeOrder == EnumTypeTransaction.NewOrder)
			{
				if (!paramOfTransaction.IsMarketOrder)
				{
					connector.Value.Rest.PlaceOrderAsync(paramOfTransaction.Symbol, paramOfTransaction.ClassCode,
						paramOfTransaction.Operation == EnumOperation.Sell ? AlorSide.sell : AlorSide.buy,
						AlorOrderType.limit, orderIdInEts, AlorTimeInForce.goodtillcancelled,
						paramOfTransaction.Quantity, paramOfTransaction.Price, CancellationToken.None);
				}
				else
				{
					connector.Value.Rest.PlaceOrderAsync(paramOfTransaction.Symbol, paramOfTransaction.ClassCode,
						paramOfTransaction.Operation == EnumOperation.Sell ? AlorSide.sell : AlorSide.buy,
						AlorOrderType.market, orderIdInEts, AlorTimeInForce.goodtillcancelled,
						paramOfTransaction.Quantity, null, CancellationToken.None);
				}
			}

			if (paramOfTransaction.TypeOrder == EnumTypeTransaction.KillOrder)
			{
				// Convert.ToInt64 throws FormatException when the order number is not numeric.
				connector.Value.Rest.CancelOrderAsync(Convert.ToInt64(paramOfTransaction.OrderNumberForKill), CancellationToken.None);
			}
		}
		else
		{
			// In public mode only a message is posted, but the GUID is still returned.
			_queueMessage.PostMessage($"Alor: " + LanguageModel.GetString(LanguageBaseKeys.SendOnlyUsePrivateModeKey));
		}

		return orderIdInEts;
	}
	
	/// <summary>
	/// Holds one Glass per symbol, namely the first one received; later updates are copied into
	/// that object.
	/// </summary>
	List<Glass> _glasses = new();
	public void UpdateGlass(Glass glass)
	{
		count++;

		// Depth comes from the buy-side count: up to 12 levels gives 10, 13–42 gives 20, 43–92
		// gives 50 and above 92 gives 100. For example, 30 bids give Deep 20.
		glass.Deep = 10;

		if(glass.QuotationsBuy.Count > 12)
			glass.Deep = 20;
		if(glass.QuotationsBuy.Count > 42)
			glass.Deep = 50;
		if(glass.QuotationsBuy.Count > 92)
			glass.Deep = 100;

		var isFilled = true;
		// A stored book for the symbol is overwritten up to its own Deep; extra incoming levels
		// are dropped and missing ones are zeroed. For example, a stored Deep of 20 with 5 new
		// bids copies levels 0–4 and zeroes levels 5–19.
		for (var i = 0; i < _glasses.Count; i++)
		{
			var gl = _glasses[i];
			if (gl == null || gl.Symbol != glass.Symbol)
				continue;

			isFilled = false;
			
			for (var j = 0; j < gl.Deep; j++)
			{
				if (j < glass.QuotationsBuy.Count)
				{
					((GlassQuotation) gl.QuotationsBuy[j]).Qty = glass.QuotationsBuy[j].Qty;
					((GlassQuotation) gl.QuotationsBuy[j]).Price = glass.QuotationsBuy[j].Price;
					((GlassQuotation) gl.QuotationsBuy[j]).IsBuy = true;
				}
				else
				{
					((GlassQuotation)gl.QuotationsBuy[j]).Qty = 0;
					((GlassQuotation)gl.QuotationsBuy[j]).Price = 0;
					((GlassQuotation)gl.QuotationsBuy[j]).IsBuy = true;
				}

				if (j < glass.QuotationsSell.Count)
				{
					((GlassQuotation)gl.QuotationsSell[j]).Qty = glass.QuotationsSell[j].Qty;
					((GlassQuotation)gl.QuotationsSell[j]).Price = glass.QuotationsSell[j].Price;
				}
				else
				{
					((GlassQuotation)gl.QuotationsSell[j]).Qty = 0;
					((GlassQuotation)gl.QuotationsSell[j]).Price = 0;
				}
			}
		}

		// The first book for a symbol is padded with empty quotations to Deep on both sides,
		// giving later in-place writes their slots. The backward loop lets the lowest matching
		// index set ClassCode: with matches at 7 and 2, index 2 is applied last.
		if (isFilled)
		{
			for (int i = glass.QuotationsBuy.Count; i < glass.Deep; i++)
			{
				glass.QuotationsBuy.Add(new GlassQuotation());
			}
			for (int i = glass.QuotationsSell.Count; i < glass.Deep; i++)
			{
				glass.QuotationsSell.Add(new GlassQuotation());
			}

			for (var j = BaseTable.CurrentParamModelList.Count - 1; j >= 0; j--)
			{
				if (BaseTable.CurrentParamModelList[j].Symbol == glass.Symbol)
				{
					glass.ClassCode = BaseTable.CurrentParamModelList[j].ClassCode;
				}
			}
			_glasses.Add(glass);
			// Handed to DataStorage once; later updates change this same object.
			dataStorage.AddGlass(MainDispatcher, glass);
		}
	}
	#endregion
}
