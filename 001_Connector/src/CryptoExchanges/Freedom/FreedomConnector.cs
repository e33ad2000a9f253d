/*
 * Connects one or more Freedom exchange accounts to the terminal and drives them from a polling
 * loop. Connect builds one FreedomWrapper per used terminal entry that has a public key. It then
 * starts a DispatcherTimer whose tick runs Work on a BackgroundWorker whenever the worker is idle.
 * Work subscribes market data through the first wrapper's socket only and user data through every
 * wrapper, refreshes tickers, resubscribes when the symbol set changes, handles the reconnect
 * flags set by the sockets and raises connection status events. Disconnect only sets flags and
 * status, and the real unsubscribe runs in the next Work pass or in Connect. Orders are routed to
 * the wrapper whose keys match the order's account pair, and order book snapshots are merged into
 * Glass objects kept per symbol and class code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Connector.CryptoExchanges.Freedom.Enums;
using Connector.CryptoExchanges.Freedom.Models;
using Connector.CryptoExchanges.Freedom.Services;
using Connector.Enums;
using Connector.Logger;
using Connector.Logger.Models;
using Adapter;
using Adapter.Logic;
using Adapter.Model;
using BelbeNor;
using BelbeNor.CommonSettings;
using BelbeNor.Models;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using BelbeNor.Terminals;
using BelbeNor.UserConnector;
using PRIVALIN.Resources;

namespace Connector.CryptoExchanges.Freedom
{
    public class FreedomConnector : AbstractTerminal
    {
        /// <summary>
        /// Started by the first Work pass and stopped when an unsubscribe is handled; the same
        /// instance is handed to every wrapper.
        /// </summary>
        private QueueMessage _queueMessage;
        private bool _isConnectorPrivate;
        /// <summary>
        /// Set by Disconnect and consumed by whichever of Work or Connect runs first, which resets
        /// it to false.
        /// </summary>
        private bool _unSubscribe;
        /// <summary>
        /// Stays false until Work has finished the public and private subscriptions, so they run
        /// once per connection; Disconnect resets it so the next connection subscribes again.
        /// </summary>
        private bool _connected;
        /// <summary>
        /// Filled from BaseMon's symbol change event and locked on the list itself; Work uses only
        /// the counts and removes the prefix it has seen.
        /// </summary>
        private List<AvalibleInstrumentsModel> _addedSymbols { get; set; } = new List<AvalibleInstrumentsModel>();
        private List<AvalibleInstrumentsModel> _deletedSymbols { get; set; } = new List<AvalibleInstrumentsModel>();
        /// <summary>
        /// Keyed by a random GUID per account. Public subscriptions go only through the entry that
        /// FirstOrDefault returns. The dictionary is replaced, not cleared, when an unsubscribe is
        /// handled.
        /// </summary>
        private Dictionary<string, FreedomWrapper> _dictionaryConnectors { get; set; }
        /// <summary>
        /// Read from the IsGetDealOrder setting and set to true when that setting is absent.
        /// </summary>
        private bool? _isGetDealOrder;

        public bool IsDownloadSymbols { get; set; }
        /// <summary>
        /// Collects this pass's private reconnect tasks; Work waits for all of them and then
        /// replaces the list.
        /// </summary>
        private List<Task> tasksPrivateReconnected = new List<Task>();

        private static readonly DataStorage dataStorage = DataStorage.Instance;

        private FreedomSocket _FreedomSocket;
        private FreedomRest _FreedomRest;

        /// <summary>
        /// Time of the next ticker refresh. It starts at DateTime.MinValue, so the first Work pass
        /// refreshes at once.
        /// </summary>
        private DateTime _lastTime;

        /// <summary>
        /// Once true, ConnectError stays silent until a successful Work pass or Disconnect clears
        /// it, so a burst of failures yields one message.
        /// </summary>
        public bool SendMes;
        /// <summary>
        /// Copied into each used entry's Comment when ConnectError marks it disconnected.
        /// </summary>
        public string Error;
        /// <summary>
        /// Taken from the IsOrderBook setting of the last account read in Connect; null is treated
        /// as false when subscribing.
        /// </summary>
        private bool? _isOrderBookConnect;
        /// <summary>
        /// Set only in Work to the last used entry marked connected; TransactionOrder passes it to
        /// CalcTransaction.
        /// </summary>
        private ITerminalInfo _curTerminal;
        private BackgroundWorker _worker;
        private DispatcherTimer _dsTimer;

        public FreedomConnector()
        {
            _dsTimer = new DispatcherTimer();
            _queueMessage = new QueueMessage();
            NameUserAdapter = nameof(Connector.Enums.ExchangeName.Freedom);

            UserConSetting = CreateUserConSetting();

            _dictionaryConnectors = new Dictionary<string, FreedomWrapper>();

            // Rest client without account keys, used for tickers and candle history; orders go
            // through each wrapper's own Rest.
            _FreedomRest = new FreedomRest(new RestPublicService());

            CommonConSetting.Add(new SettingUserCon() { NameParam = "SortInstr", NameControl = "SortInstr", IsUseInstrumentSort = true });

            IsSupplyData = true;

            // Symbol changes are queued from construction on, even before Connect has run.
            BaseMon.OnChangeSymbols += BaseMon_OnChangeSymbols;
        }

        public override List<SettingUserCon> GetUserConSetting() => CreateUserConSetting();

        /// <summary>
        /// Returns a new list on every call, so each terminal entry gets its own settings objects.
        /// Connect finds these values by NameControl. No IsGetDealOrder entry is created here, so
        /// Connect falls back to true for it.
        /// </summary>
        private List<SettingUserCon> CreateUserConSetting()
        {
            return new List<SettingUserCon>()
            {
                new SettingUserCon() { Description = "Login", NameParam = "Login", NameControl = "Login", IsStirng = true, ValueString = "" },

                new SettingUserCon() { Description = "Password", NameParam = "Password", NameControl = "Password", IsStirng = true, IsPassword = true, ValueString = "" },

                new SettingUserCon() { Description = LanguageModel.GetString(LanguageTerminalKeys.PublicKey), NameParam = LanguageModel.GetString(LanguageTerminalKeys.PublicKey), NameControl = "PublicKey", IsStirng = true, ValueString = "" },

                new SettingUserCon() { Description = LanguageModel.GetString(LanguageTerminalKeys.PrivateKey), NameParam = LanguageModel.GetString(LanguageTerminalKeys.PrivateKey), NameControl = "SecretKey", IsPassword = true, IsStirng = true, ValueString = "" },

                new SettingUserCon() { Description = LanguageModel.GetString(LanguageTerminalKeys.IsGetOrderBookKey), NameParam = LanguageModel.GetString(LanguageTerminalKeys.IsGetOrderBookKey), NameControl = "IsOrderBook", IsBool = true, ValueBool = false, IsChangeAfterConnect = false },
            };
        }

        /// <summary>
        /// Appends each symbol under a lock because the event can arrive on another thread than
        /// Work. Work does not use the symbols themselves, only how many are pending.
        /// </summary>
        private void BaseMon_OnChangeSymbols(List<AvalibleInstrumentsModel> addSymbols, List<AvalibleInstrumentsModel> delSymbols)
        {
            if (addSymbols.Any())
            {
                foreach (var symbol in addSymbols)
                {
                    lock (_addedSymbols) _addedSymbols.Add(symbol);
                }
            }

            if (delSymbols.Any())
            {
                foreach (var symbol in delSymbols)
                {
                    lock (_deletedSymbols) _deletedSymbols.Add(symbol);
                }
            }
        }

        /// <summary>
        /// RunWorkerAsync throws while the worker is busy, so a tick that arrives during a long
        /// Work pass is skipped and passes never overlap.
        /// </summary>
        private void _dsTimer_Tick(object sender, EventArgs e)
        {
            if (!_worker.IsBusy)
            {
                _worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Holds one Glass per symbol and class code; UpdateGlass updates these objects in place
        /// after the first snapshot.
        /// </summary>
        private List<Glass> _glasses = new List<Glass>();
        int count;

        /// <summary>
        /// Runs on the worker thread each tick in this order: a pending unsubscribe (which ends the
        /// pass), the first subscription, the ticker refresh, a resubscribe after symbol changes,
        /// reconnect handling, the candle check and the status update. An exception from any step
        /// except the candle check goes to ConnectError and ends the pass.
        /// </summary>
        private void Work(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (_unSubscribe)
                {
                    // The timer is stopped first so no further pass starts after a disconnect;
                    // Connect starts it again.
                    _dsTimer.Stop();

                    _unSubscribe = false;
                    _queueMessage.StopHandlingQueue();

                    var first = _dictionaryConnectors.FirstOrDefault();

                    // Only the first wrapper holds the public subscription. On an empty dictionary
                    // FirstOrDefault yields a default pair whose Value is null, so the call is
                    // skipped.
                    first.Value?.Socket.UnsubscribeFromPublicAsync(true).Wait();
                 
                    _dictionaryConnectors = new Dictionary<string, FreedomWrapper>();

                    return;
                }

                if (!_connected)
                {
                    // The queue is started before any subscription so the failure messages posted
                    // below are handled.
                    _queueMessage.StartHandlingQueueAsync(this);

                    var first = _dictionaryConnectors.FirstOrDefault();

                    // Subscribes the whole AvalibleInstruments list, with order books only if the
                    // setting was true.
                    first.Value?.Socket.SubscribeToPublicAsync(AvalibleInstruments, _isOrderBookConnect.GetValueOrDefault()).Wait();

                    // private
                    var tasks = new List<Task>();

                    foreach (var connector in _dictionaryConnectors)
                    {
                        // User data is requested only after that account's private subscription
                        // has completed, so no update between the two is missed. A failed
                        // subscription is posted as a message.
                        tasks.Add(connector.Value.Socket.SubscribeToUserDataAsync()
                            .ContinueWith(x =>
                            {
                                if (x.IsFaulted)
                                    _queueMessage.PostMessage($"Freedom: {x.Exception.GetBaseException().Message}");

                                return connector.Value.Rest.GetUserDataAsync();
                            }));
                    }

                    // If a subscription throws here, _connected stays false and the next tick
                    // tries again.
                    Task.WaitAll(tasks.ToArray());
                    _connected = true;
                }
                if (DateTime.UtcNow >= _lastTime) // Обновление тикеров  каждые 5 минут
                {
                    // The next due time is set before the refresh starts, so ticks within the next
                    // five minutes skip it while the refresh runs unawaited.
                    _lastTime = DateTime.UtcNow.AddMinutes(5);

                    Task.Run(() =>
                    {
                        SetTicker(AvalibleInstruments);
                    }).ContinueWith(task =>
                    {
                        if (task.IsCanceled || task.IsFaulted)
                        {
                            // MinValue makes the next tick retry a failed refresh at once instead
                            // of after five minutes.
                            _lastTime = DateTime.MinValue;
                        }
                    });
                }
                // Any added or removed symbol causes a full public unsubscribe and resubscribe
                // with the current AvalibleInstruments. After that the entries seen are removed from
                // both pending lists; changes queued meanwhile trigger the next pass.
                int deletedCount, addedCount;
                // Counts are taken under the locks first. For example, with 3 symbols seen and 2
                // more arriving during the resubscribe, RemoveRange drops the 3 and keeps the 2
                // for the next tick.
                lock (_deletedSymbols) deletedCount = _deletedSymbols.Count;
                lock (_addedSymbols) addedCount = _addedSymbols.Count;
                if (deletedCount > 0 || addedCount > 0)
                {
                    var first = _dictionaryConnectors.FirstOrDefault();

                    // Neither pending list is sent to the socket; they only trigger a full
                    // unsubscribe and a subscribe with the current AvalibleInstruments.
                    first.Value?.Socket.UnsubscribeFromPublicAsync(true).Wait();

                    first = _dictionaryConnectors.FirstOrDefault();

                    first.Value?.Socket.SubscribeToPublicAsync(AvalibleInstruments, _isOrderBookConnect.GetValueOrDefault()).Wait();

                    lock (_deletedSymbols) _deletedSymbols.RemoveRange(0, deletedCount);
                    lock (_addedSymbols) _addedSymbols.RemoveRange(0, addedCount);
                }
                var firstPublic = _dictionaryConnectors.FirstOrDefault();

                // The socket sets ReconnectEndPublic after a public reconnect. Both flags are
                // cleared, history is requested again and the connector is marked connected.
                if (firstPublic.Value?.Socket.ReconnectEndPublic == true)
                {
                    firstPublic = _dictionaryConnectors.First();

                    firstPublic.Value.Socket.ReconnectEndPublic = false;

                    firstPublic = _dictionaryConnectors.First();

                    firstPublic.Value.Socket.LostConnectionPublic = false;

                    RepeatRequestHistory();
                    IsConnect = true;
                }

                foreach (var connector in _dictionaryConnectors)
                {
                    // An account whose private socket finished reconnecting gets its user data
                    // requested again. Its flags are cleared once that request has been started.
                    if (connector.Value.Socket.ReconnectEnd)
                    {
                        tasksPrivateReconnected.Add(Task.Run(() =>
                        {
                            connector.Value.Rest.GetUserDataAsync();

                            connector.Value.Socket.LostConnection = false;
                            connector.Value.Socket.ReconnectEnd = false;
                        }));
                    }
                }

                if (tasksPrivateReconnected.Any())
                {
                    Task.WaitAll(tasksPrivateReconnected.ToArray());
                    tasksPrivateReconnected = new List<Task>();
                }

                // The candle check has its own try block, so its failure is reported but the
                // status steps below still run.
                try { CheckLoadCandleForRobot(); }
                catch (Exception ex)
                {
                    ConnectorLogger.WriteLog(new MessageModel { ActionName = "Try/Catch (Error)", ActionTime = DateTime.UtcNow, ExchangeName = string.Empty, Message = ex.Message });
                    ConnectError(ex);
                }

                var firstPublic2 = _dictionaryConnectors.FirstOrDefault();

                // A lost public connection marks the connector disconnected; the block below
                // restores the status once the flag is clear.
                if (firstPublic2.Value?.Socket.LostConnectionPublic == true)
                {
                    IsConnect = false;
                }

                // IsConnect is false after Connect, after ConnectError or after a public loss.
                // With no loss flagged, this marks every used entry connected, clears SendMes so
                // the next error is reported, and raises the connection event and alert. With no
                // accounts, Value is null, so this branch is taken too.
                if (!IsConnect)
                {
                    var firstPublic3 = _dictionaryConnectors.FirstOrDefault();

                    if (firstPublic3.Value?.Socket.LostConnectionPublic != true)
                    {
                        IsConnect = true;
                        IsLoad = true;
                        _queueMessage.PostMessage("Freedom: " + LanguageModel.GetString(LanguageBaseKeys.DataLoadCompletedKey));

                        foreach (var terminalInfo in ListTerminalInfo)
                        {
                            if (terminalInfo.IsUse)
                            {
                                // After the loop this holds the last used entry.
                                _curTerminal = terminalInfo;
                                terminalInfo.IsConnect = true;
                                terminalInfo.Comment = "";
                                SetColor(terminalInfo);
                            }
                        }

                        Error = "";
                        SendMes = false;

                        BaseMon.Raise_ConnectionResultEvent();
                        CommonLogic._commonFunction.Alert(EnumNotice.Connect);
                    }
                }
            }
            catch (Exception er)
            {
                ConnectError(er);
            }
        }

        /// <summary>
        /// Handles any pending disconnect first, then adds a wrapper per account and restarts the
        /// timer. The first Work pass, about two seconds later, does the subscribing. It returns
        /// true whenever it completes.
        /// </summary>
        public override bool Connect()
        {
            _isConnectorPrivate = false;

            // A disconnect that Work has not handled yet is completed here, so it cannot clear
            // the accounts and stop the timer of this new connection.
            if (_unSubscribe)
            {
                _dsTimer.Stop();

                _unSubscribe = false;
                _queueMessage.StopHandlingQueue();

                if (_dictionaryConnectors.Any())
                {
                    var first = _dictionaryConnectors.First();

                    Task.Run(() => first.Value.Socket.UnsubscribeFromPublicAsync(true)).Wait();
                }

                _dictionaryConnectors = new Dictionary<string, FreedomWrapper>();
            }

            // Cleared so that the first Work pass without a public loss raises the connection
            // event and alert.
            IsConnect = false;

            foreach (var userConnectorInfo in ListTerminalInfo)
            {
                if (userConnectorInfo.IsUse)
                {
                    userConnectorInfo.IsConnect = true;
                    userConnectorInfo.Comment = string.Empty;
                    SetColor(userConnectorInfo);

                    // Only a PublicKey setting with a non-empty value creates an account, and
                    // CreateUserConSetting makes one such setting, so each used entry gives at
                    // most one wrapper.
                    foreach (SettingUserCon setting in (userConnectorInfo as TerminalInfo).UserConSettings)
                    {
                        if (setting.NameControl == "PublicKey" && !string.IsNullOrEmpty(setting.ValueString))
                        {
                            // The pairs are replaced rather than appended to, so repeated connects
                            // do not duplicate them.
                            userConnectorInfo.AccountsPairs = new System.Collections.ObjectModel.ObservableCollection<AccountsPair>();
                            userConnectorInfo.AccountsString = $"{userConnectorInfo.Name} ({setting.ValueString})";
                            var login = (userConnectorInfo as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "Login")?.ValueString;
                            var password = (userConnectorInfo as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "Password")?.ValueString;

                            var publicKey = (userConnectorInfo as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "PublicKey")?.ValueString;
                            var secretKey = (userConnectorInfo as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "SecretKey")?.ValueString;
                            // A shared field, so each account overwrites it and the last account's
                            // order book choice applies to the single public subscription.
                            _isOrderBookConnect = (userConnectorInfo as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "IsOrderBook")?.ValueBool;
                            _isGetDealOrder = (userConnectorInfo as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "IsGetDealOrder")?.ValueBool;

                            if (_isOrderBookConnect == null)
                            {
                                _isOrderBookConnect = false;
                            }

                            if (_isGetDealOrder == null)
                            {
                                _isGetDealOrder = true;
                            }

                            // A missing key becomes a placeholder with a fresh GUID, so two
                            // accounts never share the same placeholder key pair.
                            if (publicKey == null) publicKey = $"TEST   {Guid.NewGuid()}";
                            if (secretKey == null) secretKey = $"TEST   {Guid.NewGuid()}";
                            if (login == null) login = string.Empty;
                            if (password == null) password = string.Empty;

                            // Wrappers are only added here; the dictionary is replaced only when
                            // an unsubscribe is handled.
                            _dictionaryConnectors.Add(Guid.NewGuid().ToString(),
                                       new FreedomWrapper(new FreedomUserSetting { Login = login, Password = password, PublicKey = publicKey, SecretKey = secretKey },
                                       _queueMessage, this));

                            (userConnectorInfo as TerminalInfo).AccountsPairs.Add(new AccountsPair
                            {
                                Account = publicKey,
                                ClientCode = secretKey,
                                IsCryptoExchange = true,
                                AccountClientCode = $"{NameUserAdapter}: {userConnectorInfo.Name} ({setting.ValueString})",
                            });
                        }
                    }
                }
            }

            // A new worker is created for each connect; the timer tick always uses the current
            // one.
            _worker = new BackgroundWorker();
            _worker.DoWork += Work;
            var timeout = 2000;
            _dsTimer.Interval = TimeSpan.FromMilliseconds(timeout);
            _dsTimer.Start();
            // Removing the handler before adding it keeps one Tick handler across repeated Connect
            // calls.
            _dsTimer.Tick -= _dsTimer_Tick;
            _dsTimer.Tick += _dsTimer_Tick;

            return true;
        }

        /// <summary>
        /// Each step has its own try block, so one failure does not skip the rest. The actual
        /// unsubscribe happens in Work on the next tick, or in Connect if that comes first,
        /// through _unSubscribe.
        /// </summary>
        public override void Disconnect()
        {
            // Set only if some used entry was connected, so the disconnect alert fires only for a
            // real drop.
            var flagSend = false;

            try
            {
                try
                {
                    foreach (var userConnectorInfo in ListTerminalInfo)
                    {
                        if (userConnectorInfo.IsUse)
                        {
                            if (userConnectorInfo.IsConnect)
                            {
                                flagSend = true;
                            }

                            userConnectorInfo.IsConnect = false;
                            SetColor(userConnectorInfo);
                            // Set only when at least one entry is in use; with none, no
                            // unsubscribe is requested.
                            _unSubscribe = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ConnectorLogger.WriteLog(new MessageModel { ActionName = "Try/Catch (Error 1)", ActionTime = DateTime.UtcNow, ExchangeName = string.Empty, Message = ex.Message });
                    ConnectError(ex);
                }

                try
                {
                    BaseMon.Raise_ConnectionResultEvent();
                }
                catch (Exception ex)
                {
                    ConnectorLogger.WriteLog(new MessageModel { ActionName = "Try/Catch (Error 2)", ActionTime = DateTime.UtcNow, ExchangeName = string.Empty, Message = ex.Message });
                    ConnectError(ex);
                }

                try
                {
                    if (flagSend)
                    {
                        CommonLogic._commonFunction.Alert(EnumNotice.Disconnect);
                    }
                }
                catch (Exception ex)
                {
                    ConnectorLogger.WriteLog(new MessageModel { ActionName = "Try/Catch (Error 3)", ActionTime = DateTime.UtcNow, ExchangeName = string.Empty, Message = ex.Message });
                    ConnectError(ex);
                }

                IsConnect = false;
                IsLoad = false;
                SendMes = false;
                Error = "";
                // Makes Work subscribe again after the next Connect. The timer keeps running until
                // Work handles _unSubscribe.
                _connected = false;

                try
                {
                    RepeatRequestHistory();
                }
                catch (Exception ex)
                {
                    ConnectorLogger.WriteLog(new MessageModel { ActionName = "Try/Catch (Error 4)", ActionTime = DateTime.UtcNow, ExchangeName = string.Empty, Message = ex.Message });
                    ConnectError(ex);
                }
            }
            catch (Exception ex)
            {
                ConnectorLogger.WriteLog(new MessageModel { ActionName = "Try/Catch (Error 5)", ActionTime = DateTime.UtcNow, ExchangeName = string.Empty, Message = ex.Message });
                ConnectError(ex);
            }
        }

        /// <summary>
        /// Reports only the first error until SendMes is cleared. If the connector was connected,
        /// it marks every used entry disconnected with Error as the comment and raises the event
        /// and alert. A later Work pass restores the status if the public socket is not flagged as
        /// lost.
        /// </summary>
        private void ConnectError(Exception ex)
        {
            if (!SendMes)
            {
                BaseMon.Raise_OnSomething($"{NameUserAdapter} - {LanguageModel.GetString(LanguageBaseKeys.ErrorKey)}: {ex.Message}");

                if (IsConnect)
                {
                    foreach (var item in ListTerminalInfo)
                    {
                        if (item.IsUse)
                        {
                            item.IsConnect = false;
                            item.Comment = Error;
                            SetColor(item);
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
        /// Blocks on the public ticker request and passes each result to AddSortInst. An empty
        /// result posts an error message and leaves IsDownloadSymbols unchanged. An exception
        /// reaches the caller, and in Work that faults the task and resets _lastTime.
        /// </summary>
        private void SetTicker(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            var securities = _FreedomRest.GetTickersAsync(45000)
                .GetAwaiter().GetResult().ToList();

            if (securities.Any())
            {
                foreach (var t in securities)
                {
                    AddSortInst(t, NameUserAdapter.ToString(), true);
                }

                IsDownloadSymbols = true;
            }
            else
            {
                _queueMessage.PostMessage($"{NameUserAdapter}: {LanguageModel.GetString(LanguageBaseKeys.ErrorDownloadedInstrumentKey)}");
            }
        }

        /// <summary>
        /// Creates CommonLogic, then loads tickers on a thread pool task without waiting, so the
        /// method returns before the instruments are known.
        /// </summary>
        public override void ExecuteUserConnector(string path)
        {
            CommonLogic = new CommonLogic(this);

            Task.Run(() =>
            {
                SetTicker(AvalibleInstruments);
            });
        }

        /// <summary>
        /// Blocks the caller until the public REST client has downloaded the candles for the range.
        /// </summary>
        public override Candles GetHistoryData(AvalibleInstrumentsModel avalibleInstrument, EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd, int deep, ForeignInstrumentModel instr = null)
        {
            return _FreedomRest.DownloadKlinesAsync(avalibleInstrument, timeFrame, dateStart, dateEnd).GetAwaiter().GetResult();
        }

        public override void GetSymbolsSupplyData()
        {

        }

        /// <summary>
        /// Only these five timeframes are offered for supply data.
        /// </summary>
        public override List<EnumTimeFrameDownLoad> GetTimeFramesSupplyData()
        {
            return new List<EnumTimeFrameDownLoad>
            {
                EnumTimeFrameDownLoad.Minutes1,
                EnumTimeFrameDownLoad.Minutes5,
                EnumTimeFrameDownLoad.Minutes15,
                EnumTimeFrameDownLoad.Hour1,
                EnumTimeFrameDownLoad.Day,
            };
        }

        /// <summary>
        /// Finds the wrapper whose public and secret keys equal the order's Account and ClientCode.
        /// A new order returns the GUID sent as its client id. A cancel, an unknown type or no
        /// matching account returns "0". Requests are not awaited, so the result says nothing about
        /// whether the exchange accepted them.
        /// </summary>
        public override string TransactionOrder(ParamOfTransactionModel paramOfTransaction)
        {
            CalcTransaction(_curTerminal);

            var kvp = _dictionaryConnectors
              .FirstOrDefault(x => x.Value.Rest.GetKey() == paramOfTransaction.Account &&
                                            x.Value.Rest.GetSecretKey() == paramOfTransaction.ClientCode);

            var guid = Guid.NewGuid().ToString();

            if (kvp.Value != null)
            {
                if (paramOfTransaction.TypeOrder == EnumTypeTransaction.NewOrder) // Заявка
                {
                    if (!paramOfTransaction.IsMarketOrder) // Лимитная заявка
                    {
                        // Quantity is truncated by the int cast, so 2.7 becomes 2; limit orders
                        // carry the price as a decimal.
                        kvp.Value.Rest.PlaceOrderAsync(paramOfTransaction.Symbol,
                                   paramOfTransaction.Operation == EnumOperation.Sell ? FreedomSideAlgo.Sell : FreedomSideAlgo.Buy,
                                   FreedomOrderTypeAlgo.Limit, (int)paramOfTransaction.Quantity,
                                   Convert.ToDecimal(paramOfTransaction.Price), guid,
                                   FreedomTimeInForceAlgo.GTC);
                    }
                    else if (paramOfTransaction.IsMarketOrder) // Рыночная заявка
                    {
                        // Market orders send a null price.
                        kvp.Value.Rest.PlaceOrderAsync(paramOfTransaction.Symbol,
                                paramOfTransaction.Operation == EnumOperation.Sell ? FreedomSideAlgo.Sell : FreedomSideAlgo.Buy,
                                FreedomOrderTypeAlgo.Market, (int)paramOfTransaction.Quantity,
                                null, guid,
                                FreedomTimeInForceAlgo.GTC);
                    }

                    return guid.ToString();
                }
                else if (paramOfTransaction.TypeOrder == EnumTypeTransaction.KillOrder) // Убиваем заявку
                {
                    // The order number must convert to a long; otherwise Convert throws to the
                    // caller.
                    kvp.Value.Rest.CancelOrderAsync(Convert.ToInt64(paramOfTransaction.OrderNumberForKill));
                }
            }

            return "0";
        }

        /// <summary>
        /// Depth is chosen from the bid count alone: up to 12 gives 10, 13 to 42 gives 20, 43 to 92
        /// gives 50 and over 92 gives 100; 30 bids gives 20. A known symbol and class code is
        /// updated in place up to its stored depth, so a book stored at 10 keeps only 10 of 30 new
        /// levels. A new book is padded, stored and registered with the data storage once.
        /// </summary>
        public void UpdateGlass(Glass glass)
        {
            count++;
            glass.Deep = 10;
            if (glass.QuotationsBuy.Count > 12)
            {
                glass.Deep = 20;
            }
            if (glass.QuotationsBuy.Count > 42)
            {
                glass.Deep = 50;
            }
            if (glass.QuotationsBuy.Count > 92)
            {
                glass.Deep = 100;
            }

            var setNew = true;

            for (int i = 0; i < _glasses.Count; i++)
            {
                Glass g = _glasses[i];

                if (g != null && glass.Symbol == g.Symbol && glass.ClassCode == g.ClassCode)
                {
                    setNew = false;
                    for (int j = 0; j < g.Deep; j++)
                    {
                        // Levels missing from the snapshot are zeroed so stale quotes do not
                        // remain; buy levels are marked IsBuy on every update.
                        if (j < glass.QuotationsBuy.Count)
                        {
                            (g.QuotationsBuy[j] as GlassQuotation).Qty = glass.QuotationsBuy[j].Qty;
                            (g.QuotationsBuy[j] as GlassQuotation).Price = glass.QuotationsBuy[j].Price;
                            (g.QuotationsBuy[j] as GlassQuotation).IsBuy = true;
                        }
                        else
                        {
                            (g.QuotationsBuy[j] as GlassQuotation).Qty = 0;
                            (g.QuotationsBuy[j] as GlassQuotation).Price = 0;
                            (g.QuotationsBuy[j] as GlassQuotation).IsBuy = true;
                        }

                        if (j < glass.QuotationsSell.Count)
                        {
                            (g.QuotationsSell[j] as GlassQuotation).Qty = glass.QuotationsSell[j].Qty;
                            (g.QuotationsSell[j] as GlassQuotation).Price = glass.QuotationsSell[j].Price;
                        }
                        else
                        {
                            (g.QuotationsSell[j] as GlassQuotation).Qty = 0;
                            (g.QuotationsSell[j] as GlassQuotation).Price = 0;
                        }
                    }
                }
            }

            if (setNew)
            {
                // Padding up to Deep is needed because the in-place update indexes every level
                // below the stored depth.
                for (int i = glass.QuotationsBuy.Count; i < glass.Deep; i++)
                {
                    glass.QuotationsBuy.Add(new GlassQuotation());
                }
                for (int i = glass.QuotationsSell.Count; i < glass.Deep; i++)
                {
                    glass.QuotationsSell.Add(new GlassQuotation());
                }

                _glasses.Add(glass);

                // Only a new book is registered; later snapshots reach listeners through the same
                // object.
                dataStorage.AddGlass(MainDispatcher, glass);
            }
        }
    }
}
