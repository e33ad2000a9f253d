/*
 * Connects the trading terminal to the Bybit exchange through one public BybitWrapper for market
 * data and one BybitWrapper per used terminal that has a public key, all given the same
 * QueueMessage. Connect only reads the terminal settings and builds the per-account wrappers. The
 * real subscriptions happen in Work, which a 2-second DispatcherTimer runs on a BackgroundWorker,
 * one pass at a time: it sets up streams, refreshes tickers, applies queued symbol changes,
 * reloads data after reconnects and reports status. Disconnect sets the unSubscribe flag, and the
 * next Work pass or the next Connect tears everything down. Orders, withdrawals and wallet queries
 * pick the per-account wrapper by matching both keys, and UpdateGlass keeps one order book per
 * symbol and class code.
 */
using Adapter;
using Adapter.Logic;
using Adapter.Model;
using Bybit.Net.Enums;
using Bybit.Net.Enums.V5;
using Bybit.Net.Objects.Models.V5;
using CryptoCon.Binance.Enums;
using Connector.CryptoExchanges.Bybit.Helpers;
using Connector.CryptoExchanges.Bybit.Models;
using Connector.Enums;
using Connector.Logger;
using Connector.Logger.Models;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.Models;
using BelbeNor.Models.CryptoWallet;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using BelbeNor.Terminals;
using BelbeNor.UserConnector;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using CryptoCon;

namespace Connector.CryptoExchanges.Bybit
{
    public class BybitConnector : AbstractTerminal
    {
        /// <summary>
        /// Shared by the public wrapper and every account wrapper. Work starts its handling, and
        /// every teardown path stops it before unsubscribing.
        /// </summary>
        private QueueMessage _queueMessage = new();
        /// <summary>
        /// Recreated by each Connect and started only from the timer tick, and only when it is not
        /// already busy, so at most one Work pass runs at a time.
        /// </summary>
        private BackgroundWorker worker;
        private DispatcherTimer _dsTimer;
        /// <summary>
        /// Carries market data for all instruments. Work replaces it with a new instance on every
        /// full setup and on teardown.
        /// </summary>
        private BybitWrapper _bybitPublicWrapper;
        /// <summary>
        /// Counts new orders that TransactionOrder handled, including those whose security lookup
        /// failed.
        /// </summary>
        private int _counterTransaction;

        /// <summary>
        /// One entry per used terminal with a non-empty public key, built in Connect. The Connector
        /// key holds the account settings and keys, and TransactionOrder and the wallet methods
        /// search it by public and secret key.
        /// </summary>
        private Dictionary<Connector, BybitWrapper> _dictionaryConnectors;
        /// <summary>
        /// Collects the account reload tasks started in one Work pass so that they are all waited
        /// on before the pass continues.
        /// </summary>
        private List<Task> _tasksReconnected = new();
        /// <summary>
        /// Symbols queued by BaseMon_OnChangeSymbols and applied by Work. Each list is guarded by
        /// locking on itself because the event and the worker run on different threads.
        /// </summary>
        private List<AvalibleInstrumentsModel> _deletedSymbols = new();
        private List<AvalibleInstrumentsModel> _addedSymbols = new();
        /// <summary>
        /// Set by Disconnect. The next Work pass or the next Connect unsubscribes everything and
        /// clears it again.
        /// </summary>
        private bool unSubscribe = false;
        /// <summary>
        /// False until a Work pass has finished the public and private subscriptions. It stays
        /// false if that pass threw, so the next tick repeats the setup.
        /// </summary>
        private bool _connected = false;
        /// <summary>
        /// Overwritten for each terminal in Connect, so the public subscriptions use the order-book
        /// setting of the last terminal processed.
        /// </summary>
        private bool? _isOrderBookConnect = false;
        private bool? _isSignleAccount = false;
        private bool _isConnectorPrivate;
        private bool? _isGetDealOrder = false;
        /// <summary>
        /// The last used terminal that Work marked as connected. TransactionOrder passes it to
        /// CalcTransaction.
        /// </summary>
        private ITerminalInfo _curTerminal;

        /// <summary>
        /// True once ConnectError has reported an error. It blocks further reports until Disconnect
        /// or a successful status pass in Work clears it.
        /// </summary>
        public bool SendMes = false;
        public string Error = "";

        /// <summary>
        /// Starts five minutes ahead because ExecuteUserConnector already loads the tickers. Work
        /// pushes it forward five minutes on each refresh and sets it to MinValue after a failed
        /// refresh so the next pass retries.
        /// </summary>
        private DateTime _lastTime = DateTime.UtcNow.AddMinutes(5);
        /// <summary>
        /// Offset in seconds added to local UTC by GetServerTime. Nothing in this class sets it.
        /// </summary>
        public double _difTime;

        /// <summary>
        /// Creates the timer and the public wrapper and hooks the symbol-change event. No
        /// connection is made until Connect starts the timer.
        /// </summary>
        public BybitConnector()
        {
            _dsTimer = new DispatcherTimer();
            NameUserAdapter = Enums.ExchangeName.Bybit.ToString();
            UserConSetting = CreateUserConSetting();
            CommonConSetting.Add(new SettingUserCon() { NameParam = "SortInstr", NameControl = "SortInstr", IsUseInstrumentSort = true });

            IsSupplyData = true;
            _bybitPublicWrapper = new BybitWrapper(_queueMessage, this);
            _dictionaryConnectors = new Dictionary<Connector, BybitWrapper>();
            BaseMon.OnChangeSymbols += BaseMon_OnChangeSymbols;
        }

        /// <summary>
        /// Returns a new list on each call, so every caller gets its own SettingUserCon objects
        /// with default values.
        /// </summary>
        public override List<SettingUserCon> GetUserConSetting()
        {
            return CreateUserConSetting();
        }
        /// <summary>
        /// The NameControl values are the keys Connect looks up. ConnectorMode lists the
        /// ConnectionType names, and Connect treats any value other than Public as a private
        /// connection with order and account access.
        /// </summary>
        private List<SettingUserCon> CreateUserConSetting() => new()
        {
            new SettingUserCon
            {
                Description = LanguageModel.GetString(LanguageTerminalKeys.PublicKey),
                NameParam = LanguageModel.GetString(LanguageTerminalKeys.PublicKey),
                NameControl = "PublicKey",
                IsStirng = true,
                ValueString = ""
            },
            new SettingUserCon
            {
                Description = LanguageModel.GetString(LanguageTerminalKeys.PrivateKey),
                NameParam = LanguageModel.GetString(LanguageTerminalKeys.PrivateKey),
                NameControl = "SecretKey",
                IsStirng = true,
                ValueString = ""
            },
            new SettingUserCon
            {
                Description = LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeDescriptionKey),
                NameParam = LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeKey),
                NameControl = "ConnectorMode",
                IsListString = true,
                ValueListString = Enum.GetValues<ConnectionType>().Select(x => x.ToString()).ToList(),
                IsChangeAfterConnect = false
            },
            new SettingUserCon
            {
                Description = LanguageModel.GetString(LanguageTerminalKeys.TypeAccountDescriptionKey),
                NameParam = LanguageModel.GetString(LanguageTerminalKeys.TypeAccountKey),
                NameControl = "TypeAccount",
                IsListString = true,
                ValueListString = new List<string> { CryptoMarketType.Spot.ToString(), CryptoMarketType.Futures.ToString() },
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
            },
            new SettingUserCon
            {
                Description = LanguageModel.GetString(LanguageTerminalKeys.IsSingleAccountKey),
                NameParam = LanguageModel.GetString(LanguageTerminalKeys.IsSingleAccountKey),
                NameControl = "IsSignleAccount",
                IsBool = true,
                ValueBool = false,
                IsChangeAfterConnect = false
            }
        };

        /// <summary>
        /// Only queues the changes under the list locks. Work applies them on the worker thread, so
        /// subscriptions are never changed from the event's thread.
        /// </summary>
        private void BaseMon_OnChangeSymbols(List<AvalibleInstrumentsModel> addSymbols, List<AvalibleInstrumentsModel> delSymbols)
        {
            if (addSymbols.Any())
            {
                lock (_addedSymbols)
                    foreach (AvalibleInstrumentsModel sec in addSymbols)
                    {
                        _addedSymbols.Add(sec);
                    }
            }

            if (delSymbols.Any())
            {
                lock (_deletedSymbols)
                    foreach (AvalibleInstrumentsModel sec in delSymbols)
                    {
                        _deletedSymbols.Add(sec);
                    }
            }
        }
        /// <summary>
        /// Tears down any pending unsubscribe, rebuilds the account wrappers from the terminal
        /// settings and starts the timer. Subscriptions are made later by Work, so true is returned
        /// before any connection exists.
        /// </summary>
        public override bool Connect()
        {
            if (unSubscribe)
            {
                unSubscribe = false;
                _queueMessage.StopHandlingQueue();
                // Blocks on each unsubscribe so that old streams are gone before new wrappers are
                // registered.
                _bybitPublicWrapper.bybitSocket.UnsubscribeAllAsync().Wait();
                foreach (BybitWrapper wrapper in _dictionaryConnectors.Values)
                    wrapper.bybitSocket.UnsubscribeAllAsync().Wait();
                // Replaced rather than cleared, so the account wrappers of the previous session
                // are dropped.
                _dictionaryConnectors = new Dictionary<Connector, BybitWrapper>();
            }
            _isConnectorPrivate = false;
            IsConnect = false;
            foreach (ITerminalInfo terminal in ListTerminalInfo)
            {
                if (terminal.IsUse)
                {
                    terminal.IsConnect = true;
                    terminal.Comment = "";

                    SetColor(terminal);

                    // Only the PublicKey setting with a value starts the block; the other settings
                    // are then read by NameControl, so their order in the list does not matter.
                    foreach (SettingUserCon setting in (terminal as TerminalInfo).UserConSettings)
                    {
                        if (setting.NameControl == "PublicKey" && !string.IsNullOrEmpty(setting.ValueString))
                        {
                            // Reset per terminal, so a terminal lists only the account built from
                            // its current keys.
                            terminal.AccountsPairs = new System.Collections.ObjectModel.ObservableCollection<AccountsPair>();

                            string publicKey = (terminal as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "PublicKey")?.ValueString;
                            string secretKey = (terminal as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "SecretKey")?.ValueString;
                            string typeAccount = (terminal as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "TypeAccount")?.ValueString;
                            string connectionType = (terminal as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "ConnectorMode")?.ValueString;

                            _isOrderBookConnect = (terminal as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "IsOrderBook")?.ValueBool;
                            _isSignleAccount = (terminal as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "IsSignleAccount")?.ValueBool;
                            // IsGetDealOrder is not among the settings CreateUserConSetting makes.
                            // When a terminal lacks it, the null becomes true below, so deal
                            // orders are requested.
                            _isGetDealOrder = (terminal as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "IsGetDealOrder")?.ValueBool;

                            if (connectionType == null)
                                connectionType = ConnectionType.Public.ToString();

                            // A missing order-book setting means no order-book subscription, while
                            // a missing deal-order setting means deal orders are fetched.
                            _isOrderBookConnect ??= false;
                            _isGetDealOrder ??= true;
                            if (publicKey == null)
                                publicKey = $"TEST   {Guid.NewGuid()}";
                            if (secretKey == null)
                                secretKey = $"TEST   {Guid.NewGuid()}";

                            // A private connector gets PrivateSubscriptions and GetUserData in
                            // Work and is the only kind TransactionOrder sends orders through.
                            if (connectionType != ConnectionType.Public.ToString())
                                _isConnectorPrivate = true;
                            else
                                _isConnectorPrivate = false;

                            
                            // Spot maps to TypeMarket.Spot and Futures to TypeMarket.Futures. Any
                            // other value keeps Spot, and the order code relies on this mapping to
                            // choose spot or futures pricing.
                            TypeMarket typeMarket = TypeMarket.Spot;
                            if (typeAccount == CryptoMarketType.Spot.ToString())
                                typeMarket = TypeMarket.Spot;
                            else if (typeAccount == CryptoMarketType.Futures.ToString())
                                typeMarket = TypeMarket.Futures;

                            // The wrapper gets the raw account type string, with Spot used when it
                            // is missing, while the Connector key holds the mapped TypeMarket.
                            _dictionaryConnectors.Add(new Connector()
                            {
                                NameConnector = terminal.Name,
                                IsPrivateConnect = _isConnectorPrivate,
                                IsSignleAccount = _isSignleAccount.HasValue ? _isSignleAccount.Value : false,
                                Key = publicKey,
                                SecretKey = secretKey,
                                Market = typeMarket,
                                IsGetDealOrder = (bool)_isGetDealOrder
                            },
                                new BybitWrapper(publicKey, secretKey, typeAccount ?? CryptoMarketType.Spot.ToString(), _isSignleAccount.HasValue ? _isSignleAccount.Value : false, _queueMessage, this, false));


                            // Masks the key to its first and last five characters. For example,
                            // "ABCDEFGHIJKL" becomes "ABCDE.....HIJKL".
                            string newAccount = publicKey.Substring(0, 5) + "....." + publicKey.Substring(publicKey.Length - 5, 5);

                            // Account and ClientCode hold the public and secret keys because
                            // TransactionOrder finds the connector by comparing the order's
                            // Account and ClientCode with exactly these two keys.
                            terminal.AccountsPairs.Add(new AccountsPair { Account = publicKey, ClientCode = secretKey, IsCryptoExchange = true, AccountClientCode = $"{BybitWrapper.NameExchange}: " + (!string.IsNullOrEmpty(terminal.Name) ? terminal.Name : newAccount) });
                            terminal.AccountsString = newAccount;
                        }
                    }
                }
            }

            _connected = false;
            worker = new BackgroundWorker();
            // A new worker gets a single DoWork handler, so repeated Connect calls do not stack
            // Work handlers.
            worker.DoWork += Work;

            var time = 2000;
            _dsTimer.Interval = TimeSpan.FromMilliseconds(time);
            _dsTimer.Start();
            // Removing before adding keeps one Tick handler on the shared timer however often
            // Connect runs.
            _dsTimer.Tick -= _dsTimer_Tick;
            _dsTimer.Tick += _dsTimer_Tick;

            return true;
        }
        /// <summary>
        /// Reports only the first error until SendMes is cleared. It marks used terminals
        /// disconnected only when the connector was connected, so a failing setup pass does not
        /// raise the result event on every tick.
        /// </summary>
        private void ConnectError(Exception ex)
        {
            if (!SendMes)
            {
                BaseMon.Raise_OnSomething($"{NameUserAdapter} - {LanguageModel.GetString(LanguageBaseKeys.ErrorKey)}: {ex.Message}", false);

                if (IsConnect)
                {
                    foreach (ITerminalInfo terminalInfo in ListTerminalInfo)
                    {
                        if (terminalInfo.IsUse)
                        {
                            terminalInfo.IsConnect = false;
                            terminalInfo.Comment = Error;
                            SetColor(terminalInfo);
                        }
                    }
                    BaseMon.Raise_ConnectionResultEvent();
                    IsConnect = false;
                }
                SendMes = true;
            }
        }
        /// <summary>
        /// Marks used terminals as disconnected and resets the status flags. The streams themselves
        /// are dropped later, when Work or Connect sees unSubscribe.
        /// </summary>
        public override void Disconnect()
        {
            bool update = false;
            foreach (ITerminalInfo terminalInfo in ListTerminalInfo)
            {
                if (terminalInfo.IsUse)
                {
                    if (terminalInfo.IsConnect)
                        update = true;

                    terminalInfo.IsConnect = false;
                    SetColor(terminalInfo);
                    unSubscribe = true;
                }
            }
            BaseMon.Raise_ConnectionResultEvent();
            // The disconnect alert is raised only if at least one used terminal was connected, so
            // repeated Disconnect calls alert once.
            if (update)
                CommonLogic._commonFunction.Alert(EnumNotice.Disconnect);

            IsConnect = false;
            IsLoad = false;
            SendMes = false;
            Error = "";
            _connected = false;

            RepeatRequestHistory();
        }

        public override void ExecuteUserConnector(string path)
        {
            // CommonLogic is created before the ticker load so that later order calls have it
            // available.
            CommonLogic = new CommonLogic(this);

            Task.Run(() =>
            {
                SetTicker(AvalibleInstruments);
            });
        }
        
        /// <summary>
        /// Runs on the dispatcher every two seconds. A tick that arrives while Work is still
        /// running is skipped.
        /// </summary>
        public void _dsTimer_Tick(object sender, EventArgs args)
        {
            if (!worker.IsBusy)
                worker.RunWorkerAsync();
        }

        /// <summary>
        /// One pass of the connection loop. Teardown returns at once. Otherwise it does the initial
        /// setup once, then the periodic ticker refresh, symbol changes, reconnect reloads, candle
        /// checks and the status update on every pass. Any exception goes to ConnectError.
        /// </summary>
        private void Work(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (unSubscribe)
                {
                    // The timer is stopped so that no further passes run until Connect starts it
                    // again.
                    _dsTimer.Stop();
                    unSubscribe = false;
                    _queueMessage.StopHandlingQueue();
                    _bybitPublicWrapper.bybitSocket.UnsubscribeAllAsync().Wait();
                    foreach (BybitWrapper wrapper in _dictionaryConnectors.Values)
                        wrapper.bybitSocket.UnsubscribeAllAsync().Wait();
                    // A fresh public wrapper is made so that the next Connect starts without the
                    // old subscriptions.
                    _bybitPublicWrapper = new BybitWrapper(_queueMessage, this);
                    _dictionaryConnectors = new Dictionary<Connector, BybitWrapper>();
                    return;
                }

                if (!_connected)
                {
                    // A first pass that threw is repeated whole, so what it started is dropped
                    // first.
                    _queueMessage.StopHandlingQueue();
                    _bybitPublicWrapper.bybitSocket.UnsubscribeAllAsync().Wait();
                    foreach (BybitWrapper wrapper in _dictionaryConnectors.Values)
                        wrapper.bybitSocket.UnsubscribeAllAsync().Wait();
                    _bybitPublicWrapper = new BybitWrapper(_queueMessage, this);
                    // Queue handling starts before any subscription, so messages from the first
                    // data are handled.
                    _queueMessage.StartHandlingQueueAsync(this);

                    List<Task> tasks = new List<Task>();

                    // Public subscriptions finish before the private ones start. Private
                    // subscriptions and user data for all accounts then run in parallel and are
                    // waited on together.
                    _bybitPublicWrapper.PublicSubscriptions(AvalibleInstruments, _isOrderBookConnect).Wait();

                    foreach (KeyValuePair<Connector, BybitWrapper> keyValuePair in _dictionaryConnectors)
                    {
                        if (keyValuePair.Key.IsPrivateConnect)
                        {
                            tasks.Add(keyValuePair.Value.PrivateSubscriptions());
                            tasks.Add(keyValuePair.Value.GetUserData(AvalibleInstruments, keyValuePair.Key.IsGetDealOrder));
                        }
                    }
                    Task.WaitAll(tasks.ToArray());
                    _connected = true;
                }

                if (DateTime.UtcNow >= _lastTime)
                {
                    _lastTime = DateTime.UtcNow.AddMinutes(5);
                    // The refresh runs in the background so the pass does not wait on it. A
                    // faulted or cancelled refresh sets _lastTime to MinValue, so the next pass
                    // starts another.
                    Task.Run(() =>
                    {
                        SetTicker(AvalibleInstruments);
                    }).ContinueWith(task =>
                    {
                        if (task.IsCanceled || task.IsFaulted)
                            _lastTime = DateTime.MinValue;
                    });
                }

                // Symbol changes are gathered by BaseMon_OnChangeSymbols and applied here on the
                // worker. A copy is applied, and only the applied entries are removed afterwards, so
                // symbols queued meanwhile are neither lost nor changed under the walk.
                List<AvalibleInstrumentsModel> deleted, added;
                lock (_deletedSymbols) deleted = _deletedSymbols.ToList();
                if (deleted.Any())
                {
                    _bybitPublicWrapper.UnSubscribePublicChannel(deleted);
                    lock (_deletedSymbols) _deletedSymbols.RemoveRange(0, deleted.Count);
                }
                lock (_addedSymbols) added = _addedSymbols.ToList();
                if (added.Any())
                {
                    _bybitPublicWrapper.PublicSubscriptions(added, _isOrderBookConnect).Wait();
                    lock (_addedSymbols) _addedSymbols.RemoveRange(0, added.Count);
                }

                // After the public stream reconnects, history is requested again. IsConnect is set
                // true only when no error was reported; otherwise it stays false, so the block
                // below announces the load and clears the error.
                if (_bybitPublicWrapper.bybitSocket.ReconnectEndPublic)
                {
                    _bybitPublicWrapper.bybitSocket.ReconnectEndPublic = false;
                    _bybitPublicWrapper.bybitSocket.LostConnectionPublic = false;
                    RepeatRequestHistory();

                    IsConnect = !SendMes;
                }

                foreach (KeyValuePair<Connector, BybitWrapper> connector in _dictionaryConnectors)
                {
                    // After an account stream reconnects, its user data is fetched again and both
                    // flags are cleared inside the task that started the request.
                    if (connector.Value.bybitSocket.ReconnectEnd)
                    {
                        _tasksReconnected.Add(Task.Run(() =>
                        {
                            connector.Value.GetUserData(AvalibleInstruments, true);
                            connector.Value.bybitSocket.ReconnectEnd = false;
                            connector.Value.bybitSocket.LostConnection = false;
                        }));
                    }
                }
                if (_tasksReconnected.Any())
                {
                    // The reload tasks of this pass are waited on, then a new list is used for the
                    // next pass.
                    Task.WaitAll(_tasksReconnected.ToArray());
                    _tasksReconnected = new List<Task>();
                }

                CheckLoadCandleForRobot();

                // A lost public stream marks the connector as disconnected until the stream is
                // back.
                if (_bybitPublicWrapper.bybitSocket.LostConnectionPublic)
                    IsConnect = false;

                // Runs once after the first setup and once after each recovery from a lost public
                // stream. It sets the loaded state, marks the used terminals and raises the result
                // event.
                if (IsConnect == false && _bybitPublicWrapper.bybitSocket.LostConnectionPublic == false)
                {
                    IsConnect = true;
                    IsLoad = true;

                    _queueMessage.PostMessage($"Bybit: {LanguageModel.GetString(LanguageBaseKeys.DataLoadCompletedKey)}");

                    foreach (ITerminalInfo terminalInfo in ListTerminalInfo)
                    {
                        if (terminalInfo.IsUse)
                        {
                            _curTerminal = terminalInfo;
                            terminalInfo.IsConnect = true;
                            terminalInfo.Comment = "";
                            SetColor(terminalInfo);
                        }
                    }
                    Error = "";
                    SendMes = false;
                    BaseMon.Raise_ConnectionResultEvent();
                }
            }
            catch (Exception ex)
            {
                ConnectError(ex);
            }
        }

        /// <summary>
        /// Отправка Тикеров(символов) в терминал
        /// </summary>
        private void SetTicker(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            List<Securities> securities = _bybitPublicWrapper.GetTickersAsync(avalibleInstrumentsModels).Result.ToList();
            if (securities.Any())
            {
                foreach (Securities securitie in securities)
                {
                    AddSortInst(securitie, securitie.ClassCode == "Bybit (Spot)" ? securitie.BaseActive + " (Spot)" : securitie.BaseActive + " (Futures)", true);
                }
            }
            else
            {
                _queueMessage.PostMessage($"Bybit: {LanguageModel.GetString(LanguageBaseKeys.ErrorDownloadedInstrumentKey)}");
            }
        }

        /// <summary>
        /// Returns the new GUID as the client order id for a new order, and "0" for a cancel, an
        /// unknown account or a public connector. Orders are placed without awaiting, so the id is
        /// returned before the exchange answers.
        /// </summary>
        public override string TransactionOrder(ParamOfTransactionModel paramOfTransaction)
        {
            CalcTransaction(_curTerminal);
            // The order's Account and ClientCode are compared with the public and secret keys,
            // matching the AccountsPair built in Connect.
            KeyValuePair<Connector, BybitWrapper> connector = _dictionaryConnectors.FirstOrDefault(x => x.Key.Key == paramOfTransaction.Account && x.Key.SecretKey == paramOfTransaction.ClientCode);
            if (connector.Key != null)
            {
                if (connector.Key.IsPrivateConnect)
                {
                    if (paramOfTransaction.TypeOrder == EnumTypeTransaction.NewOrder)
                    {
                        string message = Guid.NewGuid().ToString();
                        // The id is stored with the symbol and keys before the order is sent.
                        BybitTransaction.AddTransaction(message, new BybitTransactionModel() { Symbol = paramOfTransaction.Symbol, Key = connector.Key.Key, SecretKey = connector.Key.SecretKey });
                        // Outside hedging, or for any other direction, one-way mode is used. With
                        // hedging, long opens and closes use the buy side and short opens and
                        // closes use the sell side.
                        PositionIdxV5 positionIdxV5 = PositionIdxV5.OneWayMode;

                        if (paramOfTransaction.IsCryptoHedging)
                        {
                            if (paramOfTransaction.Direction == EnumDirectionPosition.OpenLong || paramOfTransaction.Direction == EnumDirectionPosition.CloseLong)
                                positionIdxV5 = PositionIdxV5.HedgeModeBuy;
                            else if (paramOfTransaction.Direction == EnumDirectionPosition.OpenShort || paramOfTransaction.Direction == EnumDirectionPosition.CloseShort)
                                positionIdxV5 = PositionIdxV5.HedgeModeSell;
                        }

                        //Лимитный
                        if (!paramOfTransaction.IsMarketOrder)
                        {
                            //Обычный лимит
                            if (!paramOfTransaction.IsPostOnly)
                            {
                                // A plain limit order rests until cancelled at the requested
                                // price.
                                connector.Value.PlaceOrderAsync(paramOfTransaction.Symbol, paramOfTransaction.Operation == EnumOperation.Sell ? OrderSideV5.Sell : OrderSideV5.Buy, NewOrderTypeV5.Limit,
                                Convert.ToDecimal(paramOfTransaction.Quantity), Convert.ToDecimal(paramOfTransaction.Price), global::Bybit.Net.Enums.TimeInForce.GoodTillCanceled, message, positionIdxV5);
                            }
                            //Postonley
                            else
                            {
                                //фьючерс
                                if (connector.Key.Market.Equals(TypeMarket.Futures))
                                    connector.Value.PlaceOrderAsync(paramOfTransaction.Symbol, paramOfTransaction.Operation == EnumOperation.Sell ? OrderSideV5.Sell : OrderSideV5.Buy, NewOrderTypeV5.Limit,
                                   Convert.ToDecimal(paramOfTransaction.Quantity), Convert.ToDecimal(paramOfTransaction.Price), global::Bybit.Net.Enums.TimeInForce.PostOnly, message, positionIdxV5);
                                //спот
                                else
                                    connector.Value.PlaceOrderAsync(paramOfTransaction.Symbol, paramOfTransaction.Operation == EnumOperation.Sell ? OrderSideV5.Sell : OrderSideV5.Buy, NewOrderTypeV5.Limit,
                                  Convert.ToDecimal(paramOfTransaction.Quantity), Convert.ToDecimal(paramOfTransaction.Price), global::Bybit.Net.Enums.TimeInForce.PostOnly, message, positionIdxV5);
                            }
                        }

                        //Маркет
                        if (paramOfTransaction.IsMarketOrder)
                        {
                            //спот
                            if (connector.Key.Market.Equals(TypeMarket.Spot))
                            {
                                // A market order is sent as a good-till-cancelled limit priced
                                // from the last price. The security is found by symbol and the
                                // class code that SetTicker's naming relies on.
                                ISecurity securities = BaseTable.CurrentParamModelList.Find(x => (x.Symbol.Equals(paramOfTransaction.Symbol)) && x.ClassCode == "Bybit (Spot)");
                                if (securities != null)
                                {
                                    // Spot uses a 1% margin. For a last price of 100 and accuracy
                                    // 2, a buy is priced at 101.00 and a sell at 100 / 1.01,
                                    // rounded to 99.01.
                                    double price = paramOfTransaction.Operation == EnumOperation.Sell ? Math.Round(securities.LastPrice / 1.01, securities.Accuracy) : Math.Round(securities.LastPrice * 1.01, securities.Accuracy);

                                    connector.Value.PlaceOrderAsync(paramOfTransaction.Symbol, paramOfTransaction.Operation == EnumOperation.Sell ? OrderSideV5.Sell : OrderSideV5.Buy, NewOrderTypeV5.Limit,
                                     Convert.ToDecimal(paramOfTransaction.Quantity), Convert.ToDecimal(price), global::Bybit.Net.Enums.TimeInForce.GoodTillCanceled, message, positionIdxV5);
                                }
                                else
                                {
                                    // No order is sent when the security is missing. The message
                                    // id is still returned and the counter still increases.
                                    ConnectorLogger.WriteLog(new MessageModel { ActionName = "Bybit (TransactionOrder)", ActionTime = DateTime.UtcNow, ExchangeName = $"Bybit ({TypeMarket.Spot})", Message = "Не найден ISecurity: " + paramOfTransaction.Symbol });
                                }
                            }
                            //фьючерс
                            else if (connector.Key.Market.Equals(TypeMarket.Futures))
                            {
                                ISecurity securities = BaseTable.CurrentParamModelList.Find(x => (x.Symbol.Equals(paramOfTransaction.Symbol)) && x.ClassCode == "Bybit (Futures)");
                                if (securities != null)
                                {
                                    // Futures use a 2% margin. For a last price of 100 and
                                    // accuracy 2, a buy is priced at 102.00 and a sell at 100 /
                                    // 1.02, rounded to 98.04.
                                    double price = paramOfTransaction.Operation == EnumOperation.Sell ? Math.Round(securities.LastPrice / 1.02, securities.Accuracy) : Math.Round(securities.LastPrice * 1.02, securities.Accuracy);

                                    connector.Value.PlaceOrderAsync(paramOfTransaction.Symbol, paramOfTransaction.Operation == EnumOperation.Sell ? OrderSideV5.Sell : OrderSideV5.Buy, NewOrderTypeV5.Limit,
                                   Convert.ToDecimal(paramOfTransaction.Quantity), Convert.ToDecimal(price), global::Bybit.Net.Enums.TimeInForce.GoodTillCanceled, message, positionIdxV5);
                                }
                                else
                                {
                                    ConnectorLogger.WriteLog(new MessageModel { ActionName = "Bybit (TransactionOrder)", ActionTime = DateTime.UtcNow, ExchangeName = $"Bybit ({TypeMarket.Futures})", Message = "Не найден ISecurity: " + paramOfTransaction.Symbol });
                                }
                            }
                        }

                        _counterTransaction++;
                        return message;
                    }
                    //Заявка на удаление
                    else if (paramOfTransaction.TypeOrder == EnumTypeTransaction.KillOrder)
                    {
                        // The cancel is not awaited, and the method falls through to return "0".
                        connector.Value.CancelOrderAsync(paramOfTransaction.Symbol, paramOfTransaction.OrderNumberForKill);
                    }
                }
            }

            return "0";
        }

        /// <summary>
        /// Получить историю свечей
        /// </summary>
        public override Candles GetHistoryData(AvalibleInstrumentsModel symbol, EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd, int deep = 0, ForeignInstrumentModel instr = null)
        {
            // Always served by the public wrapper, blocking until the candles arrive.
            return _bybitPublicWrapper.GetHistoryKlinesAsync(symbol, timeFrame, dateStart, dateEnd).Result;
        }

        public override DateTime GetServerTime()
        {
            // Server time is estimated as local UTC plus _difTime. For example, with _difTime =
            // -1.5 it is 1.5 seconds behind the local clock.
            var timeNow = DateTime.UtcNow.AddSeconds(_difTime);
            TimeServer = timeNow;

            return TimeServer;
        }
        public override void GetSymbolsSupplyData()
        {
        }
        /// <summary>
        /// The timeframes offered for history download. GetHistoryData passes the chosen one to the
        /// public wrapper.
        /// </summary>
        public override List<EnumTimeFrameDownLoad> GetTimeFramesSupplyData()
        {
            return new List<EnumTimeFrameDownLoad>()
            {
                EnumTimeFrameDownLoad.Minutes1,
                EnumTimeFrameDownLoad.Minutes3,
                EnumTimeFrameDownLoad.Minutes15,
                EnumTimeFrameDownLoad.Minutes30,
                EnumTimeFrameDownLoad.Minutes45,
                EnumTimeFrameDownLoad.Hour1,
                EnumTimeFrameDownLoad.Hour2,
                EnumTimeFrameDownLoad.Hour4,
                EnumTimeFrameDownLoad.Month,
            };
        }

        public override async Task<Result> WtihdrawWallet(WithdrawalModel withdrawalModel)
        {
            // The account is found by both keys. A missing User gives null keys, which match no
            // connector and end in a failure result.
            var user = _dictionaryConnectors.FirstOrDefault(x => x.Key.Key == withdrawalModel.User?.PublicKey && x.Key.SecretKey == withdrawalModel.User?.PrivateKey);
            if (user.Key == null)
                return Result.Failure($"User not found: User pub key {withdrawalModel.User?.PublicKey}");

            var data = await user.Value.WithdrawAsync(withdrawalModel.Asset, withdrawalModel.Network, withdrawalModel.ToAddress, withdrawalModel.Quantity);
            // Any non-empty reply from WithdrawAsync counts as success.
            if (!string.IsNullOrEmpty(data))
                return Result.Success();
            else
                return Result.Failure("Failed to request!");
        }

        public override async Task<Result<List<DepositAddress>>> GetDepositAddressWallet(UserWallet userWallet)
        {
            var findUser = _dictionaryConnectors.FirstOrDefault(x => x.Key.Key == userWallet.PublicKey && x.Key.SecretKey == userWallet.PrivateKey);
            if (findUser.Key == null)
                return Result<List<DepositAddress>>.Failure($"User not found: User pub key {userWallet.PublicKey}");

            // Получаем список имен монет
            var coins = await _bybitPublicWrapper.bybitRest.GetTickersAsync();
            if (!coins.Any())
                return Result<List<DepositAddress>>.Failure("GetDepositAddressWallet: Failed to get spot assets");

            var data = await findUser.Value.GetAddressAsync(coins.Select(x => x.BaseAsset).Distinct().ToList());
            if (data.Any())
            {
                // Networks are projected with a deferred Select, so the DepositChainAddress
                // objects are built when the caller enumerates them.
                return Result<List<DepositAddress>>.Success(data.Select(x => new DepositAddress
                {
                    Asset = x.Asset,
                    Networks = x.Networks.Select(a => new DepositChainAddress
                    {
                        Network = a.Network,
                        DepositAddress = a.DepositAddress
                    }),
                    User = userWallet
                }).ToList());
            }
            else
                return Result<List<DepositAddress>>.Failure("Failed to request!");
        }

        public override async Task<Result<List<AssetInfo>>> GetCryptoWallet(UserWallet userWallet)
        {
            var user = _dictionaryConnectors.FirstOrDefault(x => x.Key.Key == userWallet.PublicKey && x.Key.SecretKey == userWallet.PrivateKey);
            if (user.Key == null)
                return Result<List<AssetInfo>>.Failure($"User not found: User pub key {userWallet.PublicKey}");

            // Missing nullable values from the exchange become false or 0 through
            // GetValueOrDefault.
            var data = await user.Value.GetAssetInfoAsync();

            if (data.Any())
            {
                return Result<List<AssetInfo>>.Success(data.Select(x => new AssetInfo
                {
                    Asset = x.Asset,
                    Networks = x.Networks.Select(a => new AssetNetworkInfo
                    {
                        IsDeposit = a.NetworkDeposit.GetValueOrDefault(),
                        IsWithdraw = a.NetworkWithdraw.GetValueOrDefault(),
                        MinDeposit = a.MinDeposit.GetValueOrDefault(),
                        MinWithdraw = a.MinWithdraw.GetValueOrDefault(),
                        Network = a.Network,
                        WithdrawFee = a.WithdrawFee.GetValueOrDefault()
                    }),
                    User = userWallet
                }).ToList());
            }
            else
                return Result<List<AssetInfo>>.Failure("Failed to request!");
        }

        private int count;
        /// <summary>
        /// The depth is set from the number of bid levels: up to 12 gives 10, 13 to 42 gives 20, 43
        /// to 92 gives 50 and more gives 100. For example, 30 bids gives 20. A known symbol and
        /// class code updates the stored book in place, and a new one is padded and registered
        /// once.
        /// </summary>
        public void UpdateGlass(Glass glass)
        {
            count++;

            glass.Deep = 10;
            if(glass.QuotationsBuy.Count > 12)
                glass.Deep = 20;
            if (glass.QuotationsBuy.Count > 42)
                glass.Deep = 50;
            if (glass.QuotationsBuy.Count > 92)
                glass.Deep = 100;

            bool add = true;
            for (int i = 0; i < _glasses.Count; i++)
            {
                if (_glasses[i] != null && glass.Symbol == _glasses[i].Symbol && glass.ClassCode == _glasses[i].ClassCode)
                {
                    add = false;
                    // The stored book's Deep, fixed when it was first added, limits the copy. For
                    // example, with a stored Deep of 10, only the first 10 of 25 incoming bids are
                    // kept. Levels missing from the update are set to zero.
                    for (int j = 0; j < _glasses[i].Deep; j++)
                    {
                        if (j < glass.QuotationsBuy.Count)
                        {
                            (_glasses[i].QuotationsBuy[j] as GlassQuotation).Qty = glass.QuotationsBuy[j].Qty;
                            (_glasses[i].QuotationsBuy[j] as GlassQuotation).Price = glass.QuotationsBuy[j].Price;
                            (_glasses[i].QuotationsBuy[j] as GlassQuotation).IsBuy = true;
                        }
                        else
                        {
                            (_glasses[i].QuotationsBuy[j] as GlassQuotation).Qty = 0;
                            (_glasses[i].QuotationsBuy[j] as GlassQuotation).Price = 0;
                            (_glasses[i].QuotationsBuy[j] as GlassQuotation).IsBuy = true;
                        }

                        if (j < glass.QuotationsSell.Count)
                        {
                            (_glasses[i].QuotationsSell[j] as GlassQuotation).Qty = glass.QuotationsSell[j].Qty;
                            (_glasses[i].QuotationsSell[j] as GlassQuotation).Price = glass.QuotationsSell[j].Price;
                        }
                        else
                        {
                            (_glasses[i].QuotationsSell[j] as GlassQuotation).Qty = 0;
                            (_glasses[i].QuotationsSell[j] as GlassQuotation).Price = 0;
                        }
                    }
                }
            }
            if (add)
            {
                // Empty quotations pad both sides up to Deep, so later updates can write every
                // level below Deep without going out of range.
                for (int i = glass.QuotationsBuy.Count; i < glass.Deep; i++)
                {
                    glass.QuotationsBuy.Add(new GlassQuotation());
                }
                for (int i = glass.QuotationsSell.Count; i < glass.Deep; i++)
                {
                    glass.QuotationsSell.Add(new GlassQuotation());
                }
                _glasses.Add(glass);
                // Only new books are handed to the shared DataStorage with MainDispatcher; later
                // updates change the same objects in place.
                dataStorage.AddGlass(MainDispatcher, glass);
            }
        }

        /// <summary>
        /// Process-wide singleton shared with the rest of the program.
        /// </summary>
        private static readonly DataStorage dataStorage = DataStorage.Instance;
        /// <summary>
        /// One book per symbol and class code. UpdateGlass searches it linearly on each call.
        /// </summary>
        List<Glass> _glasses = new List<Glass>();
    }
}
