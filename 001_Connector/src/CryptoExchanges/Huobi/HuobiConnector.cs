/*
 * Connects the trading terminal to the Huobi exchange (named HTX in the adapter) through wrapper
 * objects. One shared wrapper without keys carries public market data, and one wrapper per
 * configured account carries private channels and orders. Connect turns each active terminal's
 * settings into account entries, then starts a two-second dispatcher timer whose ticks run Work on
 * a BackgroundWorker. The first pass subscribes; later passes refresh tickers, apply symbol
 * changes queued from BaseMon and react to socket reconnect flags. Disconnect only raises a flag
 * that the next pass or the next Connect turns into a full unsubscribe. TransactionOrder maps
 * order requests onto wrapper calls, and UpdateGlass keeps one padded order book per symbol and
 * class code.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Threading;
using Connector.CryptoExchanges.Huobi;
using BelbeNor.CommonSettings.Notice;
using System.ComponentModel;
using PRIVALIN.Resources;
using System.Collections.ObjectModel;
using BelbeNor.UserConnector;
using Connector.Enums;
using CryptoCon.Huobi.Enums;
using static PRIVALIN.Resources.LanguageModel;
using BelbeNor.Terminals;
using Adapter;
using BelbeNor;
using Adapter.Logic;
using Adapter.Model;
using Huobi.Net.Enums;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using HuobiOrderSide = Huobi.Net.Enums.OrderSide;
using HuobiOrderType = Huobi.Net.Enums.OrderType;
using HuobiTimeInForce = Huobi.Net.Enums.TimeInForce;

namespace Connector.CryptoExchanges.Huobi
{
	[ComVisible(false)]
	public class HuobiConnector : AbstractTerminal
	{
		/// <summary>
		/// Process-wide singleton; UpdateGlass registers each new order book here through the main
		/// dispatcher.
		/// </summary>
		private static readonly DataStorage dataStorage = DataStorage.Instance;
		/// <summary>
		/// Message queue shared with every wrapper this class creates; Work starts its handling on
		/// the first pass and ReleaseSubscriptions stops it.
		/// </summary>
		private QueueMessage _queueMessage = new();
		/// <summary>
		/// Wrapper built without keys; it carries the public channel subscriptions, the ticker list
		/// and history requests, while private work goes through the wrappers in
		/// _dictionaryConnectors.
		/// </summary>
		private HuobiWrapper HuobiWrapper { get; set; }
		/// <summary>
		/// Set by Disconnect and consumed by whichever comes first, the next worker pass or the
		/// next Connect; each of them then calls ReleaseSubscriptions.
		/// </summary>
		private bool unSubscribe = false;

		/// <summary>
		/// False until a worker pass has finished all initial subscriptions; Disconnect resets it
		/// so a later pass subscribes again.
		/// </summary>
		private bool _connected = false;
		/// <summary>
		/// Read from an IsGetDealOrder setting when one is present, otherwise true.
		/// </summary>
		private bool? _isGetDealOrder;
		private BackgroundWorker woker;
		private DispatcherTimer _dsTimer;
		private ITerminalInfo _curTerminal;
		private int _counterTransaction { get; set; }
		private bool _isConnectorPrivate = false;
		/// <summary>
		/// Whether public subscriptions include the order book; taken from the IsOrderBook setting,
		/// false when absent.
		/// </summary>
		private bool? _isOrderBookConnect = null;

		/// <summary>
		/// Next UTC time the ticker list is refreshed; MinValue makes the first pass, and a pass
		/// after a failed refresh, load at once.
		/// </summary>
		private DateTime _lastTime = DateTime.MinValue;
		/// <summary>
		/// Lets ConnectError report only once; cleared after a successful connection and in
		/// Disconnect.
		/// </summary>
		public bool SendMes;

		public string Error;
		/// <summary>
		/// Added as seconds to the current UTC time by GetServerTime.
		/// </summary>
		public double _difTime = 0; // Разница во времени с сервером
		/// <summary>
		/// Filled by the reconnect check in Work and swapped for a fresh list before waiting, so
		/// each pass waits only for the reloads it started.
		/// </summary>
		private List<Task> tasksReconnected { get; set; } = new List<Task>();
		/// <summary>
		/// Symbol change queues filled by BaseMon_OnChangeSymbols and drained by Work; each list is
		/// locked on itself.
		/// </summary>
		private List<AvalibleInstrumentsModel> addedSymbols { get; set; }
		private List<AvalibleInstrumentsModel> deletedSymbols { get; set; }
		/// <summary>
		/// One order book object per Symbol and ClassCode, updated in place by UpdateGlass.
		/// </summary>
		private List<Glass> _glasses = new List<Glass>();
		private int count;

		/// <summary>
		/// Wires the settings, the public wrapper and the symbol change handler; no network work
		/// starts until Connect.
		/// </summary>
		public HuobiConnector()
		{
			NameUserAdapter = ExchangeName.HTX.ToString();
			UserConSetting = CreateUserConSetting();
			CommonConSetting.Add(new SettingUserCon() { NameParam = "SortInstr", NameControl = "SortInstr", IsUseInstrumentSort = true });

			IsSupplyData = true;
			_dictionaryConnectors = new Dictionary<Connector, HuobiWrapper>();
			HuobiWrapper = new HuobiWrapper(_queueMessage, this);
			addedSymbols = new List<AvalibleInstrumentsModel>();
			deletedSymbols = new List<AvalibleInstrumentsModel>();
			BaseMon.OnChangeSymbols += BaseMon_OnChangeSymbols;
		}

        public override List<SettingUserCon> GetUserConSetting()
		{
			return CreateUserConSetting();
		}

		/// <summary>
		/// Settings shown per terminal. Connect finds them by NameControl, not by the localized
		/// NameParam, so the NameControl strings here must match the ones Connect looks up.
		/// </summary>
		private List<SettingUserCon> CreateUserConSetting()
		{
			return new List<SettingUserCon>()
			{
				new()
				{
					Description = LanguageModel.GetString(LanguageTerminalKeys.PublicKey),
					NameParam = LanguageModel.GetString(LanguageTerminalKeys.PublicKey),
					NameControl = "PublicKey",
					IsStirng = true,
					ValueString = ""
				},
				new()
				{
					Description = LanguageModel.GetString(LanguageTerminalKeys.PrivateKey),
					NameParam = LanguageModel.GetString(LanguageTerminalKeys.PrivateKey),
					NameControl = "SecretKey",
					IsStirng = true,
					ValueString = ""
				},
				new()
				{
					Description = LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeDescriptionKey),
					NameParam = LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeKey),
					NameControl = "ConnectorMode",
					IsListString = true,
					ValueListString = Enum.GetValues<ConnectionType>().Select(x => x.ToString()).ToList(),
					IsChangeAfterConnect = false
				},
				new()
				{
					Description = LanguageModel.GetString(LanguageTerminalKeys.TypeAccountDescriptionKey),
					NameParam = LanguageModel.GetString(LanguageTerminalKeys.TypeAccountKey),
					NameControl = "TypeAccount",
					IsListString = true,
                    ValueListString = new() { CryptoMarketType.Spot.ToString(), CryptoMarketType.Futures.ToString() },
                    ValueString = "Спот",
					IsChangeAfterConnect = false
				},
                new()
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.LeverageDescriptionKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.LeverageKey),
                    NameControl = "Leverage",
                    IsDigit = true,
                    ValueDigit = 2
                },
                new()
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.IsGetOrderBookKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.IsGetOrderBookKey),
                    NameControl = "IsOrderBook",
                    IsBool = true,
                    ValueBool = false,
                    IsChangeAfterConnect = false
                },
			};
		}
		/// <summary>
		/// Runs on whatever thread BaseMon raises the event on, so it only appends under lock; the
		/// subscription changes themselves happen later in Work.
		/// </summary>
		void BaseMon_OnChangeSymbols(List<AvalibleInstrumentsModel> addSymbols, List<AvalibleInstrumentsModel> delSymbols)
		{
			if (addSymbols.Any())
			{
				foreach (var symbol in addSymbols)
				{
                    lock (addedSymbols) addedSymbols.Add(symbol);
                }
			}
			if (delSymbols.Any())
			{
				foreach (var symbol in delSymbols)
				{
                    lock (deletedSymbols) deletedSymbols.Add(symbol);
                }
			} 
		}
		private Dictionary<Connector, HuobiWrapper> _dictionaryConnectors { get; set; }
		/// <summary>
		/// Tickers are loaded on a pool thread so the caller is not blocked while the wrapper
		/// fetches them.
		/// </summary>
		public override void ExecuteUserConnector(string path)
		{
			CommonLogic = new CommonLogic(this);
			Task.Run(() => {
				SetTicker(AvalibleInstruments);
			});
		}
		/// <summary>
		/// Blocks its thread until the wrapper returns the tickers, then registers each one for
		/// instrument sorting. An empty result only posts an error message; the five-minute refresh
		/// in Work calls this again.
		/// </summary>
		private void SetTicker(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
		{
			var list = HuobiWrapper.GetAllTickers(avalibleInstrumentsModels).GetAwaiter().GetResult();
			if (list.Any())
			{
				// The sort group is the base asset plus market: Spot, Futures, or, for
				// any other class code, SpotDerivatives.
				foreach (var t in list)
					AddSortInst(t, t.ClassCode == $"Huobi ({TypeMarket.Spot})" ? t.BaseActive + $" ({TypeMarket.Spot})" : t.ClassCode == $"Huobi ({TypeMarket.Futures})" ? t.BaseActive + $" ({TypeMarket.Futures})" : t.BaseActive + $" ({TypeMarket.SpotDerivatives})", true);
			}
			else
			{
				_queueMessage.PostMessage("Huobi: " + LanguageModel.GetString(LanguageBaseKeys.ErrorDownloadedInstrumentKey));
			}
		}
		/// <summary>
		/// Builds accounts from settings and starts the polling timer. It returns true in every
		/// case; the real connection state is reported later by Work through IsConnect.
		/// </summary>
		public override bool Connect()
		{

			IsConnect = false;
			_isConnectorPrivate = false;
			// A Disconnect whose flag no worker pass has consumed yet is torn down here, before
			// new accounts are added.
			if (unSubscribe)
			{
				unSubscribe = false;
				ReleaseSubscriptions();
			}
			TypeMarket type;
			foreach (var item in ListTerminalInfo)
			{
				if (item.IsUse)
				{
					item.IsConnect = true;
					item.Comment = "";
					SetColor(item);

					foreach (var el in (item as TerminalInfo).UserConSettings)
					{
						#region В цикле
						// Only a PublicKey entry with a non-empty value creates an account; every
						// other setting is read from the same list by NameControl.
						if (el.NameControl == "PublicKey")
						{
							if (!string.IsNullOrEmpty(el.ValueString))
							{
								item.AccountsPairs = new ObservableCollection<AccountsPair>();
								item.AccountsString = item.Name + " (" + el.ValueString + ")";
								// FirstOrDefault returns the first PublicKey entry, which is this
								// one unless the list holds several.
								string key = (item as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "PublicKey")?.ValueString;
								string secretKey = (item as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "SecretKey")?.ValueString;
								string TypeAccount = (item as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "TypeAccount")?.ValueString;
								string ConnectorMode = (item as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "ConnectorMode")?.ValueString;
								double? leverage = (item as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "Leverage")?.ValueDigit;
								_isOrderBookConnect = (item as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "IsOrderBook")?.ValueBool;
								_isGetDealOrder = (item as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "IsGetDealOrder")?.ValueBool;
								// Defaults when settings are missing: Public mode, no order book,
								// deal orders requested.
								if (ConnectorMode == null) { ConnectorMode = ConnectionType.Public.ToString(); }
								if (!_isOrderBookConnect.HasValue) { _isOrderBookConnect = false; }
								if (!_isGetDealOrder.HasValue) { _isGetDealOrder = true; }
								if (ConnectorMode != ConnectionType.Public.ToString()) { _isConnectorPrivate = true; } else { _isConnectorPrivate = false; }

								// Any TypeAccount value other than the Spot or Futures enum names
								// keeps Spot.
								type = TypeMarket.Spot;
								if (TypeAccount == CryptoMarketType.Spot.ToString())
								{
									type = TypeMarket.Spot;
								}
								else if (TypeAccount == CryptoMarketType.Futures.ToString())
								{
									type = TypeMarket.Futures;
								}
								if (key == null) { key = $"TEST   {Guid.NewGuid()}"; }
								if (secretKey == null) { secretKey = $"TEST   {Guid.NewGuid()}"; }
								// Connect adds to the dictionary without clearing it; only the
								// unsubscribe path replaces it with an empty one.
								_dictionaryConnectors.Add(new Connector
								{
									IsPrivateConnect = _isConnectorPrivate,
									Key = key,
									SecretKey = secretKey,
									Market = type,
									IsGetDealOrder = _isGetDealOrder.GetValueOrDefault(),
									Leverage = leverage.HasValue ? (int)leverage : 2,
								}, new HuobiWrapper(key, secretKey, type, _queueMessage, this));

								// Account and ClientCode carry the key and secret;
								// TransactionOrder matches the order's Account and ClientCode
								// against them to find this account's wrapper.
								AccountsPair accountsPair = new AccountsPair();

								accountsPair.Account = key;
								accountsPair.ClientCode = secretKey;
								accountsPair.IsCryptoExchange = true;
								accountsPair.AccountClientCode = NameUserAdapter + ": " + item.Name + " (" + el.ValueString + ")";
								item.AccountsPairs.Add(accountsPair);
							}
						}

						#endregion В цикле
					}
				}
			}

			_connected = false;

			// A new worker is created on each Connect; the tick handler reads the field, so ticks
			// always use the latest one.
			woker = new BackgroundWorker();
			woker.DoWork += Work;

			var interval = 2000;

			// The timer is created once and reused; removing the handler before adding it keeps
			// repeated Connect calls from attaching it twice.
			if (_dsTimer == null)
				_dsTimer = new DispatcherTimer();
			_dsTimer.Interval = TimeSpan.FromMilliseconds(interval);
			_dsTimer.Start();
			_dsTimer.Tick -= _dsTimer_Tick;
			_dsTimer.Tick += _dsTimer_Tick;
			return true;
		}

		/// <summary>
		/// Runs on the dispatcher thread every two seconds; skipping while the worker is busy keeps
		/// passes from overlapping.
		/// </summary>
		public void _dsTimer_Tick(object sender, EventArgs args)
		{
            if (!woker.IsBusy)
                woker.RunWorkerAsync();
        }

		/// <summary>
		/// One polling pass on a BackgroundWorker thread. Order: teardown check, first-time
		/// subscription, ticker refresh, queued symbol changes, reconnect handling, candle check,
		/// then connection state. Any exception ends the pass and goes to ConnectError, and the
		/// next tick starts over.
		/// </summary>
		private void Work(object sender, DoWorkEventArgs e)
		{
			try
			{
				// Disconnect only sets this flag; the worker itself stops the timer, the queue and
				// the subscriptions. Teardown therefore happens on the next timer tick or at the
				// next Connect, never in the middle of a pass.
				if(unSubscribe)
				{
					_dsTimer.Stop();
					unSubscribe = false;
					ReleaseSubscriptions();
					return;
				}

				// производим Подключение / Повторное подключение


				if (!_connected)
				{
					// The first pass starts the queue and public channels, then for each private
					// account subscribes and loads user data on two parallel tasks. If one throws,
					// WaitAll throws, _connected stays false and the next pass repeats the whole
					// subscription.
					_queueMessage.StartHandlingQueueAsync(this);
					var tasks = new List<Task>();
					HuobiWrapper.SubscribeToPublicChannels(AvalibleInstruments, _isOrderBookConnect);
					foreach (var connector in _dictionaryConnectors)
					{
						if(connector.Key.IsPrivateConnect)
						{
                            tasks.Add(Task.Run(() => {
								connector.Value.SubscribePrivate(AvalibleInstruments);
							}));
							tasks.Add(Task.Run(() => {
								connector.Value.GetUserData(AvalibleInstruments, connector.Key.IsGetDealOrder);
							}));
						}
					}
					Task.WaitAll(tasks.ToArray());
					_connected = true;
				}
				
                // Example: a refresh at time T schedules the next one for T plus five minutes; if
                // the task faults or is cancelled, _lastTime goes back to MinValue so the tick two
                // seconds later retries.
                if (DateTime.UtcNow >= _lastTime)
				{
					_lastTime = DateTime.UtcNow.AddMinutes(5);
					Task.Run(() =>
					{
						SetTicker(AvalibleInstruments);
					}).ContinueWith((task) => {if (task.IsCanceled || task.IsFaulted) { _lastTime = DateTime.MinValue; }});
				}
				// Symbol changes from BaseMon are queued in these lists and applied here on the
				// worker thread. A copy of each list is applied, and only its entries are removed
				// afterwards, so symbols queued meanwhile are kept.
				List<AvalibleInstrumentsModel> deleted, added;
				lock (deletedSymbols) deleted = deletedSymbols.ToList();
				if (deleted.Any())
				{
					HuobiWrapper.UnSubscribePublicChannel(deleted);
					lock (deletedSymbols) deletedSymbols.RemoveRange(0, deleted.Count);
				}
				lock (addedSymbols) added = addedSymbols.ToList();
				if (added.Any())
				{
					// Подписка на новые инструменты

					HuobiWrapper.SubscribeToPublicChannels(added, _isOrderBookConnect);
					// Private accounts also subscribe to positions of the new symbols; the pass
					// waits for all of them before dropping the applied entries.
					var tasksSubPos = new List<Task>();
					foreach (var connector in _dictionaryConnectors)
					{
						if(connector.Key.IsPrivateConnect)
							tasksSubPos.Add(Task.Run(() => connector.Value.SubscribeToPositionAsync(added)));
					}
					Task.WaitAll(tasksSubPos.ToArray());
					lock (addedSymbols) addedSymbols.RemoveRange(0, added.Count);
				}

				// Проверяю переподключение публичного сокета
				if (HuobiWrapper._huobiSocket.ReconnectEndPublic)
				{
					// Both flags are cleared before history is requested again, so one reconnect
					// triggers one history reload.
					HuobiWrapper._huobiSocket.ReconnectEndPublic = false;
					HuobiWrapper._huobiSocket.LostConnectionPublic = false;
					RepeatRequestHistory();
					IsConnect = true;
				}

				// Проверяю переподключение приватного сокета
				foreach (var connector in _dictionaryConnectors)
				{
					// Each private socket that finished reconnecting clears its flags and reloads
					// user data with deal orders requested (true is passed here).
					if (connector.Value._huobiSocket.ReconnectEnd)
					{
						tasksReconnected.Add(Task.Run(() => {
							connector.Value._huobiSocket.LostConnection = false;
							connector.Value._huobiSocket.ReconnectEnd = false;
							connector.Value.GetUserData(AvalibleInstruments, true);
						}));
					}
				}
				if (tasksReconnected.Any())
				{
					var reconnected = tasksReconnected.ToArray();
					tasksReconnected = new List<Task>();
					Task.WaitAll(reconnected);
				}

				CheckLoadCandleForRobot();

				// A lost public connection marks the adapter disconnected until the flag clears.
				if (HuobiWrapper._huobiSocket.LostConnectionPublic)
				{
					IsConnect = false;
				}
				
				// Runs when IsConnect is false and the public socket is not marked lost, as on the
				// first pass after Connect, which set IsConnect false; it notifies listeners and
				// raises the connect alert.
				if (!IsConnect && !HuobiWrapper._huobiSocket.LostConnectionPublic)
				{
					IsConnect = true;
					IsLoad = true;
					_queueMessage.PostMessage(NameUserAdapter + ": " + LanguageModel.GetString(LanguageBaseKeys.DataLoadCompletedKey));
					foreach (ITerminalInfo terminal in ListTerminalInfo)
					{
						if (terminal.IsUse)
						{
							// _curTerminal ends as the last used terminal in the list;
							// TransactionOrder passes it to CalcTransaction.
							_curTerminal = terminal;
							terminal.IsConnect = true;
							terminal.Comment = "";
							SetColor(terminal);
						}
					}
					Error = "";
					SendMes = false;
					BaseMon.Raise_ConnectionResultEvent();
					CommonLogic._commonFunction.Alert(EnumNotice.Connect);
				}
			}
			catch (Exception ex)
			{
				ConnectError(ex);
			}
		}

		/// <summary>
		/// Blocks until the public wrapper and every account wrapper have unsubscribed, then
		/// replaces the dictionary so the next Connect starts with no accounts.
		/// </summary>
		private void ReleaseSubscriptions()
		{
			_queueMessage.StopHandlingQueue();
			HuobiWrapper.UnsubscribeAll().GetAwaiter().GetResult();
			foreach (var connector in _dictionaryConnectors)
				connector.Value.UnsubscribeAll().GetAwaiter().GetResult();
			_dictionaryConnectors = new Dictionary<Connector, HuobiWrapper>();
		}

		/// <summary>
		/// Reports only the first error after a connect or disconnect. While connected it also
		/// marks used terminals disconnected, with Error as their comment, and raises the
		/// disconnect alert once.
		/// </summary>
		private void ConnectError(Exception ex)
		{
			if (!SendMes)
			{
				BaseMon.Raise_OnSomething($"{NameUserAdapter} - {LanguageModel.GetString(LanguageBaseKeys.ErrorKey)}: {ex.Message}", false);
				if (IsConnect)
				{
					foreach (var terminal in ListTerminalInfo)
					{
						if (terminal.IsUse)
						{
							terminal.IsConnect = false;
							terminal.Comment = Error;
							SetColor(terminal);
						}
					}
					BaseMon.Raise_ConnectionResultEvent();
					CommonLogic._commonFunction.Alert(EnumNotice.Disconnect);
					IsConnect = false;
				}
				SendMes = true;
			}
		}
		/// <summary>
		/// Marks terminals disconnected at once but leaves the sockets open; unSubscribe is set
		/// only if a terminal is in use, and the teardown waits for the next worker pass or
		/// Connect.
		/// </summary>
		public override void Disconnect()
		{
			bool alert = false;
			foreach (var terminal in ListTerminalInfo)
			{
				if (terminal.IsUse)
				{
					if (terminal.IsConnect)
						alert = true;

					terminal.IsConnect = false;
					SetColor(terminal);
					unSubscribe = true;
				}
			}
			BaseMon.Raise_ConnectionResultEvent();
			if (alert)
				CommonLogic._commonFunction.Alert(EnumNotice.Disconnect);
			IsConnect = false;
			IsLoad = false;
			SendMes = false;
			Error = "";
			_connected = false;
			RepeatRequestHistory();
		}

		/// <summary>
		/// Finds the account by matching the order's Account and ClientCode to key and secret.
		/// Unknown accounts, accounts in public mode and any request that is not a new order return
		/// "0".
		/// </summary>
		public override string TransactionOrder(ParamOfTransactionModel paramOfTransaction)
		{
            CalcTransaction(_curTerminal);
            var dataCon = _dictionaryConnectors.FirstOrDefault(x => x.Key.Key == paramOfTransaction.Account && x.Key.SecretKey == paramOfTransaction.ClientCode);
			if (dataCon.Key != null)
			{
				if (dataCon.Key.IsPrivateConnect)
				{
					if (paramOfTransaction.TypeOrder == EnumTypeTransaction.NewOrder)
					{
						// Spot orders are identified by this code, built from the current tick
						// count and the running counter; other markets are identified by transId,
						// the absolute value of the first eight bytes of a new Guid read as a
						// long.
						string strCode = "Huobi-" + DateTime.UtcNow.Ticks + "-" + _counterTransaction;
						var numb = Guid.NewGuid();
						var transId = Math.Abs(BitConverter.ToInt64(numb.ToByteArray(), 0));

						#region Выставляем заявку

						// Looks up the instrument by symbol and a class code built from the
						// account's market, such as Huobi (Futures), so price and lot data match
						// the account type.
						var security = BaseTable.CurrentParamModelList.Find(x => x.Symbol.Equals(paramOfTransaction.Symbol) && x.ClassCode == $"Huobi ({dataCon.Key.Market})");
                        double qty = 0;
                        // Contract markets send a count of contracts. Example: Quantity 3 with
                        // LotSize 0.5 and LotSizeAccuracy 0 gives 6; Quantity 0.25 with
                        // LotSizeAccuracy 2 gives 0.25 * 100 = 25. Spot sends the quantity
                        // unchanged.
                        if (dataCon.Key.Market.Equals(TypeMarket.SpotDerivatives) || dataCon.Key.Market.Equals(TypeMarket.Futures))
						{
							if(security.LotSizeAccuracy == 0)
							{
                                qty = paramOfTransaction.Quantity / security.LotSize;
							}
							else
								qty = paramOfTransaction.Quantity * Math.Pow(10, security.LotSizeAccuracy);
						}
						else
						{
							qty = paramOfTransaction.Quantity;
						}
						// Limit orders are plain good-till-cancelled limits unless post-only,
						// where contract markets use PostOnly and spot uses LimitMaker.
						if (!paramOfTransaction.IsMarketOrder)
						{
							if (!paramOfTransaction.IsPostOnly)
                                dataCon.Value.PlaceOrderAsync(AvalibleInstruments, paramOfTransaction.Symbol,
                                paramOfTransaction.Operation == EnumOperation.Sell ? HuobiOrderSide.Sell : HuobiOrderSide.Buy,
								HuobiOrderType.Limit, Convert.ToDecimal(qty), Convert.ToDecimal(paramOfTransaction.Price), dataCon.Key.Leverage,
                                HuobiTimeInForce.GoodTillCanceled, strCode, transId);
                            else if (dataCon.Key.Market == TypeMarket.Futures || dataCon.Key.Market == TypeMarket.SpotDerivatives)
								dataCon.Value.PlaceOrderAsync(AvalibleInstruments, paramOfTransaction.Symbol,
								paramOfTransaction.Operation == EnumOperation.Sell ? HuobiOrderSide.Sell : HuobiOrderSide.Buy,
								HuobiOrderType.PostOnly, Convert.ToDecimal(qty), Convert.ToDecimal(paramOfTransaction.Price), dataCon.Key.Leverage,
								HuobiTimeInForce.GoodTillCanceled, strCode, transId);
							else
								dataCon.Value.PlaceOrderAsync(AvalibleInstruments, paramOfTransaction.Symbol,
                                paramOfTransaction.Operation == EnumOperation.Sell ? HuobiOrderSide.Sell : HuobiOrderSide.Buy,
								HuobiOrderType.LimitMaker, Convert.ToDecimal(qty), Convert.ToDecimal(paramOfTransaction.Price), dataCon.Key.Leverage,
								HuobiTimeInForce.GoodTillCanceled, strCode, transId);
						}

						// Market orders are sent as limit orders priced two percent through the
						// last price and rounded to the instrument's Accuracy. Example: last price
						// 100 at accuracy 2 gives a buy at 102 and a sell at 100 / 1.02 = 98.04.
						if (paramOfTransaction.IsMarketOrder)
						{
							if (dataCon.Key.Market.Equals(TypeMarket.Spot))
							{
								double price = paramOfTransaction.Operation == EnumOperation.Sell ? Math.Round(security.LastPrice / 1.02, security.Accuracy) : Math.Round(security.LastPrice * 1.02, security.Accuracy);
								// Spot passes a fixed leverage of 2 and no time in force.
								dataCon.Value.PlaceOrderAsync(AvalibleInstruments, paramOfTransaction.Symbol,
								paramOfTransaction.Operation == EnumOperation.Sell ? HuobiOrderSide.Sell : HuobiOrderSide.Buy,
								HuobiOrderType.Limit, Convert.ToDecimal(qty), Convert.ToDecimal(price), 2,
								null, strCode, transId);
							}
                            else if(dataCon.Key.Market == TypeMarket.Futures)
							{
								double price = paramOfTransaction.Operation == EnumOperation.Sell ? Math.Round(security.LastPrice / 1.02, security.Accuracy) : Math.Round(security.LastPrice * 1.02, security.Accuracy);
                                dataCon.Value.PlaceOrderAsync(AvalibleInstruments, paramOfTransaction.Symbol,
                                paramOfTransaction.Operation == EnumOperation.Sell ? HuobiOrderSide.Sell : HuobiOrderSide.Buy,
                                HuobiOrderType.Limit, Convert.ToDecimal(qty), Convert.ToDecimal(price), dataCon.Key.Leverage,
                                HuobiTimeInForce.GoodTillCanceled, strCode, transId);
                            }
							else if (dataCon.Key.Market == TypeMarket.SpotDerivatives)
                            {
                                double price = paramOfTransaction.Operation == EnumOperation.Sell ? Math.Round(security.LastPrice / 1.02, security.Accuracy) : Math.Round(security.LastPrice * 1.02, security.Accuracy);
                                dataCon.Value.PlaceOrderAsync(AvalibleInstruments, paramOfTransaction.Symbol,
                                paramOfTransaction.Operation == EnumOperation.Sell ? HuobiOrderSide.Sell : HuobiOrderSide.Buy,
                                HuobiOrderType.Limit, Convert.ToDecimal(qty), Convert.ToDecimal(price), dataCon.Key.Leverage,
                                HuobiTimeInForce.GoodTillCanceled, strCode, transId);
                            }
						}

						// The placing calls are not awaited, so the id is returned before the
						// exchange replies; the counter keeps the next spot code distinct.
						_counterTransaction++;
						if (dataCon.Key.Market.Equals(TypeMarket.Spot))
						{
							return strCode;
						}
						else
						{
							return transId.ToString();
						}
						#endregion Выставляем заявку
					}
					else if (paramOfTransaction.TypeOrder == EnumTypeTransaction.KillOrder)
					{
						#region Снимаем заявку
						// The order number is converted to a long for the cancel request, which is
						// not awaited either.
						dataCon.Value.CancelOrderAsync(AvalibleInstruments, paramOfTransaction.Symbol, Convert.ToInt64(paramOfTransaction.OrderNumberForKill));
						#endregion
					}
				}
				else
				{
					_queueMessage.PostMessage(dataCon.Key.NameConnector + ": " + LanguageModel.GetString(LanguageBaseKeys.SendOnlyUsePrivateModeKey));
				}
			}
			return "0";
		}

		/// <summary>
		/// Derived from the local UTC clock plus _difTime seconds and also stored in TimeServer.
		/// </summary>
		public override DateTime GetServerTime()
		{
			TimeServer = DateTime.UtcNow.AddSeconds(_difTime);
			return TimeServer;
		}

		public override void GetSymbolsSupplyData()
		{
			return;
		}

		/// <summary>
		/// Candle timeframes offered for history download; GetHistoryData passes the chosen one to
		/// the public wrapper.
		/// </summary>
		public override List<EnumTimeFrameDownLoad> GetTimeFramesSupplyData()
		{
			return new List<EnumTimeFrameDownLoad>()
            {
                EnumTimeFrameDownLoad.Minutes1,
                EnumTimeFrameDownLoad.Minutes5,
                EnumTimeFrameDownLoad.Minutes15,
                EnumTimeFrameDownLoad.Hour1,
                EnumTimeFrameDownLoad.Hour4,
                EnumTimeFrameDownLoad.Day,
                EnumTimeFrameDownLoad.Week,
                EnumTimeFrameDownLoad.Month,
            };
		}

		/// <summary>
		/// Blocks the caller until the public wrapper returns candles for the range.
		/// </summary>
		public override Candles? GetHistoryData(AvalibleInstrumentsModel symbol, EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd,
				int deep, ForeignInstrumentModel? instr = null)
		{
			return HuobiWrapper.GetHistoryKlinesAsync(symbol, timeFrame, dateStart, dateEnd).GetAwaiter().GetResult();
		}

		/// <summary>
		/// Merges a fresh order book snapshot into the stored one for its Symbol and ClassCode, or
		/// stores it as a new book. Depth comes from the bid count: more than 42 gives 50, more
		/// than 12 gives 20, otherwise 10; for example, 30 bids gives 20.
		/// </summary>
		public void UpdateGlass(Glass glass)
		{
			count++;
            glass.Deep = 10;
            if(glass.QuotationsBuy.Count > 12)
            {
                glass.Deep = 20;
            }
            if (glass.QuotationsBuy.Count > 42)
            {
                glass.Deep = 50;
            }
            bool newGlass = true;
            // Existing books are updated in place, level by level, so the objects already
            // registered in DataStorage show current values; levels past the incoming counts are
            // zeroed.
            for (int i = 0; i < _glasses.Count; i++)
            {
                if (_glasses[i] != null && glass.Symbol == _glasses[i].Symbol &&
                        glass.ClassCode == _glasses[i].ClassCode)
                {
                    newGlass = false;
                    // The loop uses the stored book's Deep, fixed when it was first added, not the
                    // depth just computed; padding at insertion keeps both stored lists at least
                    // that long, so the indexes stay in range.
                    for (int j = 0; j < _glasses[i].Deep; j++)
                    {
                        if (j < glass.QuotationsBuy.Count)
                        {
                            ((GlassQuotation)_glasses[i].QuotationsBuy[j]).Qty = glass.QuotationsBuy[j].Qty;
                            ((GlassQuotation)_glasses[i].QuotationsBuy[j]).Price = glass.QuotationsBuy[j].Price;
                            ((GlassQuotation)_glasses[i].QuotationsBuy[j]).IsBuy = true;
                        }
                        else
                        {
                            ((GlassQuotation)_glasses[i].QuotationsBuy[j]).Qty = 0;
                            ((GlassQuotation)_glasses[i].QuotationsBuy[j]).Price = 0;
                            ((GlassQuotation)_glasses[i].QuotationsBuy[j]).IsBuy = true;
                        }
                        
                        if (j < glass.QuotationsSell.Count)
                        {
                            ((GlassQuotation)_glasses[i].QuotationsSell[j]).Qty = glass.QuotationsSell[j].Qty;
                            ((GlassQuotation)_glasses[i].QuotationsSell[j]).Price = glass.QuotationsSell[j].Price;
                        }
                        else
                        {
                            ((GlassQuotation)_glasses[i].QuotationsSell[j]).Qty = 0;
                            ((GlassQuotation)_glasses[i].QuotationsSell[j]).Price = 0;
                        }
                    }
                }
            }
            // A new book is padded with empty quotations up to its Deep on both sides before it is
            // stored, which later in-place updates rely on.
            if (newGlass)
            {
                for (int j = glass.QuotationsBuy.Count; j < glass.Deep; j++)
                {
                    glass.QuotationsBuy.Add(new GlassQuotation());
                }
                for (int j = glass.QuotationsSell.Count; j < glass.Deep; j++)
                {
                    glass.QuotationsSell.Add(new GlassQuotation());
                }
                _glasses.Add(glass);
                dataStorage.AddGlass(MainDispatcher, glass);
            }
        }
        /// <summary>
        /// Account description used as the dictionary key. It does not override equality, so keys
        /// compare by reference, and lookups search by Key and SecretKey instead.
        /// </summary>
        public class Connector
        {
			public string Key { get; set; } = string.Empty;
			public string SecretKey { get; set; } = string.Empty;
			public string NameConnector { get; set; } = string.Empty;
			public bool IsPrivateConnect { get; set; }
			/// <summary>
			/// From the Leverage setting truncated to int, 2 when absent; for example, 2.7 becomes
			/// 2.
			/// </summary>
			public int Leverage { get; set; }
			public bool IsGetDealOrder { get; set; }
			public TypeMarket Market { get; set; }
        }
    }
}
