/*
 * Connects the trading terminal to the Mexc exchange. One wrapper without credentials serves
 * public market data for every symbol, and each used account with a public key gets its own
 * wrapper for private streams, wallets and orders. Connect builds the account wrappers from each
 * terminal's settings and starts a two-second dispatcher timer. Each tick runs Work on a
 * BackgroundWorker unless the previous pass is still running. Disconnect only sets a flag, so the
 * next Work pass, or the next Connect, does the teardown. Wallet, withdrawal and order calls find
 * the account wrapper by matching both key and secret.
 */
using Connector.CryptoExchanges.Mexc.Enums;
using Connector.Enums;
using PRIVALIN.Resources;
using BelbeNor;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Adapter;
using Adapter.Logic;
using BelbeNor.Models.TimeFrameTransformModel;
using System.Timers;
using System.Collections.ObjectModel;
using Adapter.Model;
using ETS.Util;
using BelbeNor.Models.CryptoWallet;
using Mexc.Net.Objects.Models.Spot;
using BelbeNor.UserConnector;
using BelbeNor.Terminals;
using BelbeNor.Table;
using Connector.CryptoExchanges.Mexc.Models;

namespace Connector.CryptoExchanges.Mexc
{
    public class MexcConnector : AbstractTerminal
    {
        /// <summary>
        /// One message queue is shared by the public wrapper and every account wrapper; Work starts
        /// its handling on connect and stops it on teardown.
        /// </summary>
        private QueueMessage _queueMessage = new();
        /// <summary>
        /// Process-wide storage that each new order book is registered with in UpdateGlass.
        /// </summary>
        private static readonly DataStorage dataStorage = DataStorage.Instance;

        /// <summary>
        /// Symbols added by the symbol-change event wait here until the next Work pass subscribes
        /// them; every access locks the list itself.
        /// </summary>
        private List<AvalibleInstrumentsModel> _addedSymbols { get; set; } = new List<AvalibleInstrumentsModel>();

        /// <summary>
        /// Symbols removed by the event wait here until Work unsubscribes them, with the same
        /// locking.
        /// </summary>
        private List<AvalibleInstrumentsModel> _deletedSymbols { get; set; } = new List<AvalibleInstrumentsModel>();
        /// <summary>
        /// Reconnect and keep-alive tasks started during one Work pass; that pass waits on them and
        /// then replaces the list.
        /// </summary>
        private List<Task> tasksPrivateReconnected = new List<Task>();

        /// <summary>
        /// Account wrappers keyed by their settings. Connect fills it, teardown replaces it with an
        /// empty dictionary, and wallet and order lookups scan it by key and secret.
        /// </summary>
        private Dictionary<MexcConnectorSetting, MexcWrapper> _dictionaryConnectors { get; set; }
        /// <summary>
        /// Built without credentials and used for public subscriptions, tickers, history and the
        /// spot asset list.
        /// </summary>
        private MexcWrapper _publicMexcWrapper { get; set; }

        /// <summary>
        /// Set per account in Connect from the ConnectorMode setting, so it ends up holding the
        /// value for the last account processed.
        /// </summary>
        private bool _isConnectorPrivate;

        /// <summary>
        /// Teardown request set by Disconnect and cleared by the Work pass that performs it.
        /// </summary>
        private bool _unSubscribe;

        /// <summary>
        /// True once the first subscriptions of the current connection have finished; Disconnect
        /// resets it so the next connection subscribes again.
        /// </summary>
        private bool _connected;

        /// <summary>
        /// Time of the next ticker refresh; its default value makes the first Work pass load
        /// tickers at once.
        /// </summary>
        private DateTime _lastTime;

        /// <summary>
        /// Set after an error is reported, so ConnectError shows only one message until a
        /// successful connect or a Disconnect clears it.
        /// </summary>
        public bool SendMes = false;

        public string Error = "";

        /// <summary>
        /// Read in Connect from the settings of the last processed account and passed to every
        /// public subscription; false when the setting is absent.
        /// </summary>
        private bool? _isOrderBookConnect;
        /// <summary>
        /// Taken from the IsGetDealOrder setting, with true as the default, then copied into each
        /// account's settings entry.
        /// </summary>
        private bool? _isGetDealOrder;

        /// <summary>
        /// The last used terminal seen in Work's connected transition; TransactionOrder passes it
        /// to CalcTransaction.
        /// </summary>
        ITerminalInfo _curTerminal;

        /// <summary>
        /// Recreated on each Connect; its IsBusy flag keeps Work passes from overlapping.
        /// </summary>
        private BackgroundWorker _worker;

        /// <summary>
        /// Created once in the constructor; Connect sets its interval and Tick handler.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _dsTimer;

        /// <summary>
        /// Order books already handed to storage, matched by symbol and class code so later
        /// snapshots update them in place.
        /// </summary>
        private List<Glass> _glasses = new List<Glass>();

        public MexcConnector()
        {
            _dsTimer = new System.Windows.Threading.DispatcherTimer();

            NameUserAdapter = ExchangeName.Mexc.ToString();

            UserConSetting = CreateUserConSetting();
            CommonConSetting.Add(new SettingUserCon
            {
                NameParam = "SortInstr",
                NameControl = "SortInstr",
                IsUseInstrumentSort = true
            });
            
            IsSupplyData = true;

            // The public wrapper exists from construction, so ExecuteUserConnector can load
            // tickers before any Connect.
            _publicMexcWrapper = new MexcWrapper(_queueMessage, this);
            _dictionaryConnectors = new Dictionary<MexcConnectorSetting, MexcWrapper>();

            // The handler only queues symbol changes; Work applies them during its own pass.
            BaseMon.OnChangeSymbols += BaseMon_OnChangeSymbols;
        }

        /// <summary>
        /// Builds a fresh default list on every call, so callers never share setting objects.
        /// </summary>
        public override List<SettingUserCon> GetUserConSetting()
        {
            return CreateUserConSetting();
        }

        /// <summary>
        /// Each NameControl value here is the name Connect searches for when it reads an account's
        /// settings. No IsGetDealOrder entry is defined here, so Connect falls back to true for it
        /// unless a terminal's settings carry one.
        /// </summary>
        private List<SettingUserCon> CreateUserConSetting()
        {
            // ConnectorMode offers every ConnectionType name with Public preselected, and Connect
            // treats any other value as private mode. Spot is the only account type offered, and
            // the order-book option starts off.
            return new List<SettingUserCon>
            {
                new SettingUserCon
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.PublicKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.PublicKey),
                    NameControl = "PublicKey",
                    IsStirng = true,
                    ValueString = "",
                },
                new SettingUserCon
                {
                    Description =LanguageModel.GetString(LanguageTerminalKeys.PrivateKey),
                    NameParam =LanguageModel.GetString(LanguageTerminalKeys.PrivateKey),
                    NameControl = "SecretKey",
                    IsStirng = true,
                    ValueString = "",
                },
                new SettingUserCon
                {
                    Description =LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeDescriptionKey),
                    NameParam =LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeKey),
                    NameControl = "ConnectorMode",
                    IsListString = true,
                    ValueListString = new List<string>(Enum.GetValues<ConnectionType>().Select(x=> x.ToString())),
                    ValueString = ConnectionType.Public.ToString(),
                    IsChangeAfterConnect = false
                },    
                new SettingUserCon
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.TypeAccountDescriptionKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.TypeAccountKey),
                    NameControl = "TypeAccount",
                    IsListString = true,
                    ValueListString = new List<string>()
                    {
                       CryptoMarketType.Spot.ToString()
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
        }

        /// <summary>
        /// Copies the entries of both lists into the pending queues one at a time; empty lists
        /// leave the queues unchanged. The locks match those Work takes when it reads and trims the
        /// queues.
        /// </summary>
        private void BaseMon_OnChangeSymbols(List<AvalibleInstrumentsModel> addSymbols, List<AvalibleInstrumentsModel> delSymbols)
        {
            if (addSymbols.Any())
            {
                foreach (var addedSymbol in addSymbols)
                {
                    lock (_addedSymbols) _addedSymbols.Add(addedSymbol);
                }
            }

            if (delSymbols.Any())
            {
                foreach (var deletedSymbol in delSymbols)
                {
                    lock (_deletedSymbols) _deletedSymbols.Add(deletedSymbol);
                }
            }
        }

        /// <summary>
        /// The timer fires every two seconds. When the worker is still running the previous pass,
        /// the tick is skipped rather than queued.
        /// </summary>
        private void _dsTimer_Tick(object sender, EventArgs e)
        {
            if (!_worker.IsBusy)
                _worker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs one timer pass. A pending teardown ends the pass early. Otherwise the steps run in
        /// this order: first subscriptions, ticker refresh, queued symbol changes, public and
        /// private reconnect handling, keep-alives, candle checks, then connection state. Any
        /// exception goes to ConnectError and ends the pass.
        /// </summary>
        private void Work(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Teardown stops the timer first so no further passes start, then unsubscribes the
                // public channels and, for each private account, unsubscribes and closes its
                // stream.
                if (_unSubscribe)
                {
                    _dsTimer.Stop();

                    _unSubscribe = false;

                    _queueMessage.StopHandlingQueue();//остановка цитаты (ответы с информацией)
                    _publicMexcWrapper.UnsubscribeAll().GetAwaiter().GetResult();

                    var task = new List<Task>();
                    foreach (var connectors in _dictionaryConnectors)
                    {
                        // Closing the stream is chained to run after unsubscribing finishes,
                        // whether or not that succeeded.
                        if (connectors.Key.IsPrivateConnect)
                            task.Add(connectors.Value.UnsubscribePrivateAsync().ContinueWith((task1) =>
                            {
                                return connectors.Value.CloseStreamAsync();
                            }));
                    }

                    if (task.Any())
                        Task.WaitAll(task.ToArray());

                    // With the wrappers dropped, the next Connect rebuilds every account from the
                    // current settings.
                    _dictionaryConnectors = new Dictionary<MexcConnectorSetting, MexcWrapper>();

                    return;
                }

                // _connected is set after subscribing. If a subscription throws, the catch
                // reports it and the next pass attempts the subscriptions again.
                if (!_connected)
                {
                    // Queue handling is started without being awaited, so it keeps running
                    // alongside the subscriptions.
                    _queueMessage.StartHandlingQueueAsync(this);

                    _publicMexcWrapper.SubscribeToPublicChannels(AvalibleInstruments, _isOrderBookConnect);

                    var tasks = new List<Task>();
                    // Each private account adds two tasks, its private subscription and its first
                    // user-data load, and all of them are waited on before _connected is set.
                    foreach (var by in _dictionaryConnectors)
                    {
                        if (by.Key.IsPrivateConnect)
                        {
                            tasks.Add(by.Value.SubscribeToPrivate());
                            tasks.Add(by.Value.GetUserData(AvalibleInstruments, by.Key.IsGetDealOrder));
                        }
                    }
                    
                    Task.WaitAll(tasks.ToArray());
                    _connected = true;
                }

                // Tickers refresh every five minutes on a thread-pool task, so this pass is not
                // blocked. A faulted or cancelled refresh resets the deadline to MinValue, and the
                // next pass two seconds later retries. Example: a refresh at 10:00 schedules the
                // next one for 10:05.
                if (DateTime.UtcNow >= _lastTime)
                {
                    _lastTime = DateTime.UtcNow.AddMinutes(5);
                    Task.Run(() => SetTicker(AvalibleInstruments)).ContinueWith((task) =>
                    {
                        if (task.IsCanceled || task.IsFaulted)
                            _lastTime = DateTime.MinValue;
                    });
                }


                // Symbols queued by BaseMon_OnChangeSymbols are applied here, removals before
                // additions. A copy of each list is sent and only its entries are removed afterwards,
                // so a symbol is only sent once and symbols queued meanwhile are kept.
                List<AvalibleInstrumentsModel> deleted, added;
                lock (_deletedSymbols) deleted = _deletedSymbols.ToList();
                if (deleted.Any())
                {
                    _publicMexcWrapper.UnSubscribePublicChannel(deleted);
                    lock (_deletedSymbols) _deletedSymbols.RemoveRange(0, deleted.Count);
                }

                lock (_addedSymbols) added = _addedSymbols.ToList();
                if (added.Any())
                {
                    _publicMexcWrapper.SubscribeToPublicChannels(added, _isOrderBookConnect);
                    lock (_addedSymbols) _addedSymbols.RemoveRange(0, added.Count);
                }

                // When the public socket reports a finished reconnect, both flags are cleared and
                // history requests are repeated before the connector is marked connected.
                if (_publicMexcWrapper._mexcSocket.ReconnectEndPublic)
                { 
                    _publicMexcWrapper._mexcSocket.ReconnectEndPublic = false;
                    _publicMexcWrapper._mexcSocket.LostConnectionPublic = false;
                    RepeatRequestHistory();
                    
                    IsConnect = true;
                }

                var tasks1 = new List<Task>();

                foreach (var connector in _dictionaryConnectors)
                {
                    // A private socket that finished reconnecting reloads its user data with deal
                    // orders requested, then clears its own flags.
                    if (connector.Value._mexcSocket.ReconnectEnd)
                    {
                        tasksPrivateReconnected.Add(Task.Run(() =>
                        {
                            connector.Value.GetUserData(AvalibleInstruments, true);
           
                            connector.Value._mexcSocket.LostConnection = false;
                            connector.Value._mexcSocket.ReconnectEnd = false;
                        }));
                    }

                    // Each private account gets a keep-alive about once a minute. The deadline
                    // moves one minute ahead before the call, and a false result resets it to
                    // MinValue so the next pass tries again.
                    if (connector.Key.IsPrivateConnect && connector.Value.LastDateUpdateOrders <= DateTime.UtcNow)
                    {
                        tasksPrivateReconnected.Add(Task.Run(() => 
                            {
                                connector.Value.LastDateUpdateOrders = DateTime.UtcNow.AddMinutes(1);
                                connector.Value.KeepAliveStreamAsync().ContinueWith((task) =>
                                {
                                    if (!task.Result)
                                        connector.Value.LastDateUpdateOrders = DateTime.MinValue;
                                });
                            }));
                    }
                }

                if (tasksPrivateReconnected.Any())
                {
                    // The reconnect and keep-alive tasks are awaited before the list is dropped.
                    Task.WaitAll(tasksPrivateReconnected.ToArray());
                    tasksPrivateReconnected = new List<Task>();
                }

                CheckLoadCandleForRobot();

                // A lost public connection clears IsConnect; the block below announces the
                // connection again once the loss flag is gone.
                if (_publicMexcWrapper._mexcSocket.LostConnectionPublic)
                {
                    IsConnect = false;
                }

                // Runs on the change to connected. It marks the data loaded, posts the completion
                // message and refreshes each used terminal's status. It clears the error state so
                // a later error is reported again, then raises the connection event and alert.
                if (!IsConnect && !_publicMexcWrapper._mexcSocket.LostConnectionPublic)
                {
                    IsConnect = true;
                    IsLoad = true;

                    _queueMessage.PostMessage("Mexc: " + LanguageModel.GetString(LanguageBaseKeys.DataLoadCompletedKey));

                    foreach (var terminalInfo in ListTerminalInfo)
                    {
                        if (terminalInfo.IsUse)
                        {
                            // _curTerminal ends up as the last used terminal in the list.
                            _curTerminal = terminalInfo;
                            terminalInfo.IsConnect = true;
                            terminalInfo.Comment = "";
                            SetColor(terminalInfo);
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
        /// Подключение
        /// </summary>
        /// <returns></returns>
        public override bool Connect()
        {
            // A teardown left pending by Disconnect runs now, before the new accounts are added, so it
            // neither wipes them nor stops the restarted timer.
            if (_unSubscribe) Task.Run(() => Work(null, null)).Wait();
            // Builds one account wrapper for each used terminal whose PublicKey setting is
            // non-empty; terminals without a public key add nothing. IsConnect is cleared so that
            // Work performs the connected transition once its first subscriptions are done.
            _isConnectorPrivate = false;
            IsConnect = false;

            MexcTypeMarket mexcTypeMarket = MexcTypeMarket.Spot;

            foreach (var terminalInfo in ListTerminalInfo)
            {
                if (terminalInfo.IsUse)
                {
                    terminalInfo.IsConnect = true;
                    terminalInfo.Comment = "";
                    SetColor(terminalInfo);

                    // The inner loop acts only on the PublicKey setting, so each terminal yields
                    // at most one account; its other settings are then read by name.
                    foreach (var userConSetting in ((BelbeNor.UserConnector.TerminalInfo)terminalInfo).UserConSettings)
                    {
                        if (userConSetting.NameControl == "PublicKey" && !string.IsNullOrEmpty(userConSetting.ValueString))
                        {
                            // The account list is rebuilt from scratch, and the display string
                            // shows the terminal name with its public key.
                            terminalInfo.AccountsPairs = new ObservableCollection<AccountsPair>();
                            terminalInfo.AccountsString =  terminalInfo.Name + " (" + userConSetting.ValueString + ")" ;

                            var key = ((TerminalInfo)terminalInfo).UserConSettings
                                .FirstOrDefault(a => a.NameControl == "PublicKey")?.ValueString;
                            var secretKey = ((TerminalInfo)terminalInfo).UserConSettings
                                .FirstOrDefault(a => a.NameControl == "SecretKey")?.ValueString;
                            var type = ((TerminalInfo)terminalInfo).UserConSettings
                                .FirstOrDefault(a => a.NameControl == "TypeAccount")?.ValueString;
                            var mode = ((TerminalInfo)terminalInfo).UserConSettings
                                .FirstOrDefault(a => a.NameControl == "ConnectorMode")?.ValueString;

                            _isOrderBookConnect = ((TerminalInfo)terminalInfo).UserConSettings
                                 .FirstOrDefault(a => a.NameControl == "IsOrderBook")?.ValueBool;

                            _isGetDealOrder = ((TerminalInfo)terminalInfo).UserConSettings
                                 .FirstOrDefault(a => a.NameControl == "IsGetDealOrder")?.ValueBool;

                            // Missing settings get defaults: Public mode, no order book and deal
                            // orders on.
                            if (mode == null) mode = ConnectionType.Public.ToString();

                            if (_isOrderBookConnect == null)
                            {
                                _isOrderBookConnect = false;
                            }

                            if (_isGetDealOrder == null)
                            {
                                _isGetDealOrder = true;
                            }

                            // A missing key or secret is replaced with a string holding a new
                            // GUID, so such accounts still get distinct values.
                            if (key == null)
                            {
                                key = "TEST   " + Guid.NewGuid().ToString();
                            }

                            if (secretKey == null)
                            {
                                secretKey = "TEST   " + Guid.NewGuid().ToString();
                            }

                            // Any mode other than Public makes the account private. Only private
                            // accounts subscribe to private streams, get keep-alives and may place
                            // orders.
                            if (mode != ConnectionType.Public.ToString())
                                _isConnectorPrivate = true;
                            else
                                _isConnectorPrivate = false;

                            mexcTypeMarket = MexcTypeMarket.Spot;

                            // The wrapper is keyed by its settings object; wallet and order
                            // lookups later match on the Key and SecretKey stored here.
                            _dictionaryConnectors.Add(new MexcConnectorSetting
                            {
                                NameConnector = terminalInfo.Name,
                                IsPrivateConnect = _isConnectorPrivate,
                                Key = key,
                                SecretKey = secretKey,
                                Market = mexcTypeMarket,
                                IsGetDealOrder = _isGetDealOrder.GetValueOrDefault()
                            }, new MexcWrapper(key, secretKey, mexcTypeMarket, _queueMessage, this));

                            // The account pair stores the public key as Account and the secret as
                            // ClientCode; TransactionOrder matches incoming orders on that same
                            // pair.
                            terminalInfo.AccountsPairs.Add(new AccountsPair
                            {
                                Account = key,
                                ClientCode = secretKey,
                                IsCryptoExchange = true,
                                AccountClientCode = NameUserAdapter + ": " + terminalInfo.Name + " (" + userConSetting.ValueString + ")",
                            });
                        }
                    }
                }
            }

            // A new worker is created on every Connect; the timer keeps one Tick handler.
            _worker = new BackgroundWorker();

            _worker.DoWork += Work;

            // Two seconds between Work passes.
            int msec = 2000;

            _dsTimer.Interval = TimeSpan.FromMilliseconds(msec);
            _dsTimer.Start();

            // Removing the handler before adding it keeps a single Tick subscription, however many
            // times Connect runs.
            _dsTimer.Tick -= _dsTimer_Tick;
            _dsTimer.Tick += _dsTimer_Tick;

            return true;
        }

        public override void Disconnect()
        {
            // The disconnect alert is raised only if some used terminal was connected; the
            // connection event is raised regardless.
            bool notify = false;

            foreach (var info in ListTerminalInfo)
            {
                if (info.IsUse)
                {
                    if (info.IsConnect)
                    {
                        notify = true;
                    }

                    info.IsConnect = false;

                    SetColor(info);

                    // Teardown is deferred to the next Work pass, or to the next Connect if that
                    // comes first. Work skips everything else while
                    // this flag is set.
                    _unSubscribe = true;
                }
            }

            BaseMon.Raise_ConnectionResultEvent();

            if (notify)
            {
                CommonLogic._commonFunction.Alert(EnumNotice.Disconnect, null);
            }

            IsConnect = false;
            IsLoad = false;

            SendMes = false;
            Error = "";
            // With _connected cleared, the first Work pass of the next connection subscribes
            // again.
            _connected = false;
            RepeatRequestHistory();
        }
        /// <summary>
        /// Reports an exception once, and later errors are suppressed until a successful connect or
        /// a Disconnect resets SendMes. If the connector was connected, it marks used terminals
        /// disconnected with the current Error text as their comment and raises a disconnect alert.
        /// </summary>
        private void ConnectError(Exception ex)
        {
            if (!SendMes)
            {
                BaseMon.Raise_OnSomething(
                    $"{NameUserAdapter} - {LanguageModel.GetString(LanguageBaseKeys.ErrorKey)}: {ex.Message}", false);

                if (IsConnect)
                {
                    foreach (var info in ListTerminalInfo)
                    {
                        if (info.IsUse)
                        {
                            info.IsConnect = false;

                            info.Comment = Error;

                            SetColor(info);
                        }
                    }

                    BaseMon.Raise_ConnectionResultEvent();

                    CommonLogic._commonFunction.Alert(EnumNotice.Disconnect, null);
                    IsConnect = false;
                }

                SendMes = true; ;

            }

        }

        /// <summary>
        /// Fetches tickers for the given instruments synchronously and registers each one with a
        /// sort label built from its base asset and market. Example: class code "Mexc (Spot)" with
        /// base BTC gives "BTC (Spot)"; any other class code gets the Future suffix. An empty
        /// result posts a download-error message instead.
        /// </summary>
        private void SetTicker(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            var lists = _publicMexcWrapper.GetTickersAsync(avalibleInstrumentsModels).GetAwaiter().GetResult();

            if (lists.Any())
            {
                foreach (var sec in lists.ToList())
                {
                    AddSortInst(sec,
                        sec.ClassCode == $"{NameUserAdapter} ({MexcTypeMarket.Spot})"
                            ? sec.BaseActive + $" ({MexcTypeMarket.Spot})"
                            : sec.BaseActive + $" ({MexcTypeMarket.Future})");
                }
            }
            else
            {
                _queueMessage.PostMessage($"{NameUserAdapter}: " + LanguageModel.GetString(LanguageBaseKeys.ErrorDownloadedInstrumentKey));
            }
        }

        ///<inheritdoc cref="ITerminal.ExecuteUserConnector" />
        public override void ExecuteUserConnector(string path)
        {
            // Creates the CommonLogic used for alerts, then loads tickers in the background
            // without waiting.
            CommonLogic = new CommonLogic(this);
    
            Task.Run(() =>
            {
                SetTicker(AvalibleInstruments);

            });
        }

        /// <summary>
        /// Finds the account whose key and secret match the withdrawal's user. With no match, the
        /// default pair has a null Key and a failure is returned. A non-empty string from the
        /// wrapper counts as success.
        /// </summary>
        public override async Task<Result> WtihdrawWallet(WithdrawalModel withdrawalModel)
        {
            var findUser = _dictionaryConnectors.FirstOrDefault(x =>
                x.Key.Key == withdrawalModel.User?.PublicKey && x.Key.SecretKey == withdrawalModel.User?.PrivateKey);

            if (findUser.Key == null)
                return Result.Failure("User not found: User pub key " + withdrawalModel.User?.PublicKey);

            var withdraws = await findUser.Value.WithdrawAsync(withdrawalModel.Asset, withdrawalModel.Network, withdrawalModel.ToAddress, withdrawalModel.Quantity);

            if (!string.IsNullOrEmpty(withdraws))
                return Result.Success();

            return Result.Failure("Failed to request!");
        }

        public override async Task<Result<List<DepositAddress>>> GetDepositAddressWallet(UserWallet userWallet)
        {
            var findUser = _dictionaryConnectors.FirstOrDefault(x =>
                x.Key.Key == userWallet.PublicKey && x.Key.SecretKey == userWallet.PrivateKey);

            if (findUser.Key == null)
                return Result<List<DepositAddress>>.Failure("User not found: User pub key " + userWallet.PublicKey);

            // The asset list comes from the public wrapper's spot tickers, and only distinct base
            // assets are sent to the account wrapper. Example: tickers BTCUSDT and BTCUSDC share
            // base asset BTC, so BTC is requested once.
            var assets = await _publicMexcWrapper._mexcRestApi.GetSpotTickersAsync();

            if (!assets.Any())
                return Result<List<DepositAddress>>.Failure("GetDepositAddressWallet: Failed to get spot assets");

            var addresses = await findUser.Value.GetAddressAsync(assets.Select(x => x.BaseActive).Distinct().ToList());

            // Each returned address becomes its own DepositAddress with a one-element network
            // array, so an asset returned for several networks appears once per entry.
            if (addresses.Any())
                return Result<List<DepositAddress>>.Success(
                    addresses.Select(x => new DepositAddress
                    {
                        Asset = x.Asset,
                        Networks = new[]
                        {
                            new DepositChainAddress()
                            {
                                DepositAddress = x.Address,
                                Network = x.Network
                            }
                        },
                        User = userWallet
                    }).ToList());

            return Result<List<DepositAddress>>.Failure("Failed to request!");
        }

        public override async Task<Result<List<AssetInfo>>> GetCryptoWallet(UserWallet userWallet)
        {
            var findUser = _dictionaryConnectors.FirstOrDefault(x =>
                x.Key.Key == userWallet.PublicKey && x.Key.SecretKey == userWallet.PrivateKey);

            if (findUser.Key == null)
                return Result<List<AssetInfo>>.Failure("User not found: User pub key " + userWallet.PublicKey);

            // Each asset's networks are mapped to deposit and withdrawal flags, minimum withdrawal
            // and fee; an empty result is a failure.
            var walletInfo = await findUser.Value.GetAssetInfoAsync();

            if (walletInfo.Any())
                return Result<List<AssetInfo>>.Success(
                    walletInfo.Select(x => new AssetInfo
                    {
                        Asset = x.Asset,
                        Networks = x.Networks.Select(a => new AssetNetworkInfo
                        {
                            IsDeposit = a.DepositEnabled,
                            IsWithdraw = a.WithdrawEnabled,
                            MinWithdraw = a.WithdrawMin,
                            Network = a.Network,
                            WithdrawFee = a.WithdrawFee
                        }),
                        User = userWallet
                    }).ToList());

            return Result<List<AssetInfo>>.Failure("Failed to request!");
        }

        public override Candles GetHistoryData(AvalibleInstrumentsModel symbol, EnumTimeFrameDownLoad timeFrame, DateTime dateStart,
            DateTime dateEnd, int deep, ForeignInstrumentModel instr = null)
        {
            // Blocks the calling thread until the public wrapper returns the klines for the date
            // range.
            return _publicMexcWrapper.GetHistoryKlinesAsync(symbol, timeFrame, dateStart, dateEnd).GetAwaiter().GetResult();
        }

        public override void GetSymbolsSupplyData()
        {

        }

        /// <summary>
        /// Only these six timeframes are offered for download.
        /// </summary>
        public override List<EnumTimeFrameDownLoad> GetTimeFramesSupplyData()
        {
            var timeFrames = new List<EnumTimeFrameDownLoad>()
            {
                EnumTimeFrameDownLoad.Minutes1,
                EnumTimeFrameDownLoad.Minutes30,
                EnumTimeFrameDownLoad.Hour1,
                EnumTimeFrameDownLoad.Hour4,
                EnumTimeFrameDownLoad.Day,
                EnumTimeFrameDownLoad.Month,
            };

            return timeFrames;
        }

        int count;

        /// <summary>
        /// Depth is chosen from the buy-side count only: over 12 levels gives 20, over 42 gives 50,
        /// over 92 gives 100, otherwise 10. Example: 30 buy levels set Deep to 20.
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

            bool isNew = true;

            // A stored book with the same symbol and class code is updated in place over its own
            // Deep levels. Levels the new snapshot lacks are set to zero price and quantity.
            for (int i = 0; i < _glasses.Count; i++)
            {
                var gl = _glasses[i];
                if (gl != null && glass.Symbol == gl.Symbol && glass.ClassCode == gl.ClassCode)
                {
                    isNew = false;

                    for (int j = 0; j < gl.Deep; j++)
                    {
                        // The stored quotations are cast to GlassQuotation to set their values;
                        // buy entries also get IsBuy set.
                        if (j < glass.QuotationsBuy.Count)
                        {
                            ((GlassQuotation)gl.QuotationsBuy[j]).Qty = glass.QuotationsBuy[j].Qty;
                            ((GlassQuotation)gl.QuotationsBuy[j]).Price = glass.QuotationsBuy[j].Price;
                            ((GlassQuotation)gl.QuotationsBuy[j]).IsBuy = true;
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

            }

            // A new book is padded with empty quotations up to Deep on both sides, kept for later
            // updates, and registered with storage through the main dispatcher.
            if (isNew)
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
        /// Returns the generated client order id for a new order. It returns "0" for cancels,
        /// unmatched accounts and public-mode accounts. The account is matched with Account as key
        /// and ClientCode as secret, as stored by Connect.
        /// </summary>
        public override string TransactionOrder(ParamOfTransactionModel paramOfTransaction)
        {
            CalcTransaction(_curTerminal);

            var con =
                 _dictionaryConnectors.FirstOrDefault(x => x.Key.Key == paramOfTransaction.Account
                                                           && x.Key.SecretKey == paramOfTransaction.ClientCode);
            if (con.Key != null)
            {
                if (!con.Key.IsPrivateConnect)
                {
                    _queueMessage.PostMessage(con.Key.NameConnector + ": " + LanguageModel.GetString(LanguageBaseKeys.SendOnlyUsePrivateModeKey));
                    return "0";
                }

                if (paramOfTransaction.TypeOrder == EnumTypeTransaction.NewOrder)
                {
                    // A GUID with its dashes removed, 32 hex characters, sent with the order and
                    // returned to the caller.
                    var id = Guid.NewGuid().ToString().Replace("-", "");

                    // Post-only limit orders go as the exchange's maker-only limit type.
                    if (!paramOfTransaction.IsMarketOrder)
                    {
                        // PlaceOrderAsync is not awaited, so the id is returned before the
                        // exchange responds.
                        con.Value.PlaceOrderAsync(paramOfTransaction.Symbol, paramOfTransaction.Operation, paramOfTransaction.IsPostOnly ? global::Mexc.Mexc.Net.Enums.MexcOrderType.LimitMaker : global::Mexc.Mexc.Net.Enums.MexcOrderType.Limit,
                            Convert.ToDecimal(paramOfTransaction.Quantity), Convert.ToDecimal(paramOfTransaction.Price), id);
                    }

                    // Market orders are sent as limit orders priced one percent through the last
                    // price, rounded to the instrument's accuracy. Example: last price 100 with
                    // accuracy 2 gives 101 for a buy and 99.01 for a sell. If no instrument
                    // matches, no order is sent and the id is still returned.
                    if (paramOfTransaction.IsMarketOrder)
                    {
                        // The instrument is found by symbol and by a class code built from the
                        // account's market, such as Mexc (Spot).
                        var sec = BaseTable.CurrentParamModelList.Find(x => x.Symbol.Equals(paramOfTransaction.Symbol) && x.ClassCode == $@"Mexc ({con.Key.Market})");

                        if (sec != null)
                        {
                            var preicePriceNice = paramOfTransaction.Operation == EnumOperation.Sell
                                ? Math.Round(sec.LastPrice / 1.01, sec.Accuracy)
                                : Math.Round(sec.LastPrice * 1.01, sec.Accuracy);

                            con.Value.PlaceOrderAsync(paramOfTransaction.Symbol, paramOfTransaction.Operation, global::Mexc.Mexc.Net.Enums.MexcOrderType.Limit,
                                Convert.ToDecimal(paramOfTransaction.Quantity), Convert.ToDecimal(preicePriceNice), id);

                        }
                    }

                    return id;
                }
                if (paramOfTransaction.TypeOrder == EnumTypeTransaction.KillOrder)
                {
                    // Cancellation is started without being awaited, and the method then returns
                    // "0".
                    con.Value.CancelOrderAsync(paramOfTransaction.Symbol, paramOfTransaction.OrderIdForKill);
                }
            }

            return "0";
        }     
    }
}
