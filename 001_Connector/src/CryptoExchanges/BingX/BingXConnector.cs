/*
 * Connects the trading terminal to the BingX exchange in public mode or in private mode with
 * account keys, using BingX REST and socket helpers under an abstract terminal base. Connect reads
 * each enabled terminal's settings, builds a REST/socket wrapper pair for it, and starts a
 * two-second dispatcher timer. Each timer tick runs Work on a background worker. Work subscribes
 * to data, applies queued symbol changes, reloads data after reconnects, and reports the
 * connection state. Disconnect only sets a flag; the real unsubscribe happens on the next Work
 * pass or at the start of the next Connect. TransactionOrder sends each order through the wrapper
 * whose keys match the order's account, and UpdateGlass merges order-book snapshots into stored
 * glasses.
 */
using System.ComponentModel;
using System.Windows.Threading;
using Adapter;
using Adapter.Model;
using BingX.Net.Clients;
using PRIVALIN.Resources;
using Connector.CryptoExchanges.BingX.Enums;
using Connector.CryptoExchanges.BingX.Interfaces;
using Connector.CryptoExchanges.BingX.Models;
using Connector.CryptoExchanges.BingX.Services;
using Connector.Enums;
using Connector.Logger;
using Connector.Logger.Models;
using Newtonsoft.Json;
using BelbeNor;
using BelbeNor.Models;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using BelbeNor.Terminals;
using ExchangeName = Connector.Enums.ExchangeName;
using BelbeNor.UserConnector;
using System.Numerics;

namespace Connector.CryptoExchanges.BingX
{
    public class BingXConnector : AbstractTerminal
    {
        /// <summary>
        /// Static singleton shared by every connector instance; UpdateGlass hands new order books
        /// to it.
        /// </summary>
        private readonly static DataStorage dataStorage = DataStorage.Instance;
        /// <summary>
        /// Holds symbols queued for subscription. BaseMon_OnChangeSymbols fills it and Work drains
        /// it. Every access locks the list itself, because the event and the worker run on
        /// different threads.
        /// </summary>
        private List<AvalibleInstrumentsModel> _addedSymbols { get; set; } = new();
        /// <summary>
        /// Holds symbols queued for unsubscription, filled and drained the same way as the added
        /// list and guarded by a lock on the list itself.
        /// </summary>
        private List<AvalibleInstrumentsModel> _deletedSymbols { get; set; } = new();
        /// <summary>
        /// Keeps one REST/socket wrapper for each enabled terminal with a public key, keyed by a
        /// fresh GUID. TransactionOrder searches it by key pair, and the teardown in Work replaces
        /// it with an empty dictionary.
        /// </summary>
        private Dictionary<string, BingXWrapper> _dictionaryConnectors { get; set; }
        /// <summary>
        /// Shared message queue. The sockets and private REST clients post into it, and Work starts
        /// and stops its handling.
        /// </summary>
        private QueueMessage _queueMessage;
        /// <summary>
        /// Rewritten inside Connect for each terminal with a key; true when that terminal chose any
        /// mode other than Public.
        /// </summary>
        private bool _isConnectorPrivate = false;
        /// <summary>
        /// Set by Disconnect. The next Work pass sees it, tears down the subscriptions and clears
        /// it.
        /// </summary>
        private bool _unSubscribe = false;

        /// <summary>
        /// Connection status
        /// </summary>
        private bool _connected = false;
        /// <summary>
        /// Reload tasks for private sockets that finished reconnecting. Work waits on them all and
        /// then starts a fresh list.
        /// </summary>
        private List<Task> tasksPrivateReconnected = new();
        private BingXSocket _bingXSocket;
        private BingXRest _bingXRest;
        /// <summary>
        /// Next UTC time the ticker list is reloaded. Its default is DateTime.MinValue, so the
        /// first Work pass loads tickers at once.
        /// </summary>
        private DateTime _lastTime = new();
        /// <summary>
        /// Limits ConnectError to the first error after a successful connection; Work clears it
        /// when the connection is confirmed again.
        /// </summary>
        public bool SendMes = false;
        public string Error = "";
        /// <summary>
        /// Read from the IsOrderBook setting in Connect and null before then. Every use compares it
        /// with true, so null counts as off.
        /// </summary>
        private bool? _isOrderBookConnect;

        /// <summary>
        /// Current connected terminal.
        /// </summary>
        private ITerminalInfo _curTerminal;

        /// <summary>
        /// Backgorund worker.
        /// </summary>
        private BackgroundWorker _worker;
        /// <summary>
        /// Drives Work: each tick starts the background worker unless it is still busy.
        /// </summary>
        private DispatcherTimer _dsTimer;
        /// <summary>
        /// Order books already handed to DataStorage; UpdateGlass writes into these same instances.
        /// </summary>
        private List<Glass> _glasses = new();
        private int count = 0;

        /// <summary>
        /// Creates the timer before any Connect can use it, sets up the default settings and the
        /// shared public socket and REST client, and subscribes to symbol-change notifications.
        /// </summary>
        public BingXConnector()
        {
            _dsTimer = new DispatcherTimer();
            NameUserAdapter = ExchangeName.BingX.ToString();
            //Стандартные параметры
            UserConSetting = CreateUserConSetting();
            // Adds the instrument-sort switch to the common settings, a list separate from the
            // per-terminal settings built by CreateUserConSetting.
            CommonConSetting.Add(new SettingUserCon()
            {
                NameParam = "SortInstr",   // SortInstr
                NameControl = "SortInstr",   // SortInstr
                IsUseInstrumentSort = true,
            });
            // Marks the connector as supplying secondary data; GetTimeFramesSupplyData returns the
            // time frames for it.
            IsSupplyData = true;

            _queueMessage = new QueueMessage();
            // Shared public market-data socket, created with the order book off. The teardown in
            // Work recreates it with the flag read by the last Connect.
            _bingXSocket = new BingXSocket(new SocketPublicService(), _queueMessage, this, false);
            _bingXRest = new BingXRest(new RestPublicService());
            _dictionaryConnectors = new Dictionary<string, BingXWrapper>();
            // The handler only queues symbols; Work applies them on its next pass.
            BaseMon.OnChangeSymbols += BaseMon_OnChangeSymbols;
        }

        /// <summary>
        /// Получить настройки коннектора
        /// </summary>
        public override List<SettingUserCon> GetUserConSetting()
        {
            // Returns a new list on each call, so callers can edit it without touching
            // UserConSetting.
            return CreateUserConSetting();
        }

        /// <summary>
        /// Создать настройки коннектора
        /// </summary>
        private List<SettingUserCon> CreateUserConSetting()
        {
            // The NameControl values here are the keys Connect looks up in each terminal's
            // settings, so they must stay in step with the strings used there. Description and
            // NameParam are localized display text only.
            return new List<SettingUserCon >
            {
                new SettingUserCon()
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.PublicKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.PublicKey),
                    NameControl = "PublicKey",
                    IsStirng = true,
                    ValueString = "",
                },
                new SettingUserCon()
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.PrivateKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.PrivateKey),
                    NameControl = "SecretKey",
                    IsStirng = true, ValueString = "",
                },
                new SettingUserCon()
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeDescriptionKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeKey),
                    NameControl = "ConnectorMode",
                    IsListString = true,
                    ValueListString = new List<string>(Enum.GetValues<ConnectionType>().Select(x => x.ToString())),
                    ValueString = ConnectionType.Public.ToString(),
                    IsChangeAfterConnect = false,
                },
                new SettingUserCon()
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.TypeAccountDescriptionKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.TypeAccountKey),
                    NameControl = "TypeAccount",
                    IsListString = true,
                    ValueListString = new List<string> { $"{Connector.Enums.CryptoMarketType.Spot}", $"{Connector.Enums.CryptoMarketType.Futures}" },
                    ValueString = "Спот",
                    IsChangeAfterConnect = false,
                },
                new SettingUserCon()
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.IsGetOrderBookKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.IsGetOrderBookKey),
                    NameControl = "IsOrderBook",
                    IsBool = true,
                    ValueBool = false,
                    IsChangeAfterConnect = false,
                },
            };
        }

        #region Event

        /// <summary>
        /// Обновление инструментов
        /// </summary>

        private void BaseMon_OnChangeSymbols(List<AvalibleInstrumentsModel> addSymbols, List<AvalibleInstrumentsModel> delSymbols)
        {
            // Any throws ArgumentNullException on a null list, so both arguments must be non-null.
            // An empty list just queues nothing.
            if (addSymbols.Any())
            {
                foreach (var symbol in addSymbols)
                {
                    // Locks for each item because Work may be snapshotting and trimming the same
                    // list on the worker thread.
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
        #endregion Event

        #region Implements of abstarct functions
        /// <summary>
        /// Основная рабочая функция.
        /// </summary>
        private void _dsTimer_Tick(object sender, EventArgs e)
        {
            // BackgroundWorker runs one job at a time. A tick that arrives while Work is still
            // running is dropped, not queued, so a slow pass only delays the next one.
            if (!_worker.IsBusy)
            {
                _worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Основная рабочая функция.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DoWorkEventArgs"/> instance containing the event data.</param>
        private void Work(object sender, DoWorkEventArgs e)
        {
            //Дисконнект
            try
            {
                // A pending teardown takes precedence over everything else in the pass. The timer
                // stops first, so no further ticks start Work until Connect restarts it.
                if (_unSubscribe)
                {
                    _dsTimer.Stop();
                    _unSubscribe = false;
                    _queueMessage.StopHandlingQueue();
                    // Unsubscribes every available instrument, including the order books when they
                    // were on.
                    _bingXSocket.UnsubscribeFromPublicAsync(AvalibleInstruments, _isOrderBookConnect == true).Wait();
                    // A new socket replaces the old one, so the next connect starts from a fresh
                    // socket carrying the current order-book flag.
                    _bingXSocket = new BingXSocket(new SocketPublicService(), _queueMessage, this, _isOrderBookConnect == true);
                    // Drops all account wrappers; the next Connect builds new ones from the
                    // terminal settings.
                    _dictionaryConnectors = new Dictionary<string, BingXWrapper>();
                    return;
                }

                //Коннект к публичным подпискам
                if (!_connected)
                {
                    // Not awaited: queue handling keeps running while the subscriptions below
                    // proceed.
                    _queueMessage.StartHandlingQueueAsync(this);
                    // Blocks the worker until the public subscriptions for all available
                    // instruments are set up.
                    _bingXSocket.SubscribeToPublicAsync(AvalibleInstruments, _isOrderBookConnect == true).Wait();

                    //Коннект к приватным подпискам
                    var tasks = new List<Task>();
                    foreach (var wrappers in _dictionaryConnectors)
                    {
                        // Only private wrappers get a user-data subscription and an initial REST
                        // load of account data; public wrappers are skipped.
                        if (wrappers.Value.Socket.IsPrivate())
                        {
                            tasks.Add(wrappers.Value.Socket.SubscribeToUserDataAsync());
                            tasks.Add(wrappers.Value.Rest.GetUserDataAsync(AvalibleInstruments));
                        }
                    }
                    // Task.WaitAll throws if any task fails, and the outer catch reports the
                    // error. _connected is set only after every task succeeds, so a failure leaves
                    // it false and the next pass tries again.
                    Task.WaitAll(tasks.ToArray());
                    _connected = true;
                }

                // Tickers reload at most every five minutes: a pass at time T sets the next reload
                // to T plus five minutes.
                if (DateTime.UtcNow >= _lastTime)
                {
                    _lastTime = DateTime.UtcNow.AddMinutes(5);
                    // Runs in the background without being awaited, so Work carries on at once. A
                    // failed or cancelled run resets the time to MinValue, so the next pass
                    // retries.
                    _ = Task.Run(() =>
                    {
                        SetTicker(AvalibleInstruments);
                    }).ContinueWith(task =>
                    {
                        if (task.IsCanceled || task.IsFaulted)
                        {
                            _lastTime = DateTime.MinValue;
                        }
                    });
                }

                // Symbol changes from the event are applied here. Removals are processed before
                // additions, and only the applied entries are removed from each list afterwards.
                // Order-book unsubscription is not requested for removed symbols.
                List<AvalibleInstrumentsModel> deleted, added;
                // Works on a snapshot, so the lock is not held across the network call.
                lock (_deletedSymbols) deleted = _deletedSymbols.ToList();
                if (deleted.Any())
                {
                    _bingXSocket.UnsubscribeFromPublicAsync(deleted, false).Wait();
                    // Only the snapshot's count is removed from the front, which keeps items the
                    // event appended meanwhile. For example, if 3 items were snapshotted and 2
                    // more arrive during the unsubscribe, those 2 stay for the next pass.
                    lock (_deletedSymbols) _deletedSymbols.RemoveRange(0, deleted.Count);
                }

                lock (_addedSymbols) added = _addedSymbols.ToList();
                if (added.Any())
                {
                    // New symbols are subscribed with the current order-book setting.
                    _bingXSocket.SubscribeToPublicAsync(added, _isOrderBookConnect == true).Wait();
                    lock (_addedSymbols) _addedSymbols.RemoveRange(0, added.Count);
                }

                // When the public socket reports a finished reconnect, history requests are
                // repeated to cover the gap and the connector is marked connected.
                if (_bingXSocket.ReconnectEndPublic)
                {
                    _bingXSocket.ReconnectEndPublic = false;
                    _bingXSocket.LostConnectionPublic = false;
                    RepeatRequestHistory();
                    IsConnect = true;
                }

                // After a private reconnect, that account's user data is reloaded to fill the gap;
                // its flags are cleared once the reload is done.
                foreach (var connector in _dictionaryConnectors)
                {
                    // Each iteration starts its own task, and the foreach variable is fresh on
                    // each iteration, so each task works on its own wrapper.
                    if (connector.Value.Socket.ReconnectEnd)
                    {
                        tasksPrivateReconnected.Add(Task.Run(() =>
                        {
                            connector.Value.Rest.GetUserDataAsync(AvalibleInstruments).Wait();
                            connector.Value.Socket.LostConnection = false;
                            connector.Value.Socket.ReconnectEnd = false;
                        }));
                    }
                }

                if (tasksPrivateReconnected.Any())
                {
                    // Blocks the worker until every reload is done, then starts a fresh list for
                    // the next pass.
                    Task.WaitAll(tasksPrivateReconnected.ToArray());
                    tasksPrivateReconnected = new List<Task>();
                }

                try
                {
                    // Has its own try block, so a candle-loading error does not skip the
                    // connection checks below.
                    CheckLoadCandleForRobot();
                }
                catch (Exception ex)
                {
                    var message = new MessageModel
                    {
                        ActionName = "Try/Catch (Error)",
                        ActionTime = DateTime.UtcNow,
                        ExchangeName = string.Empty,
                        Message = ex.Message
                    };
                    ConnectorLogger.WriteLog(message);
                    ConnectError(ex);
                }

                // A lost public connection marks the connector as disconnected. The block below
                // does not restore it until the socket clears the flag.
                if (_bingXSocket.LostConnectionPublic)
                {
                    IsConnect = false;
                }

                // True on the first pass after Connect, which sets IsConnect to false, and after a
                // lost public connection has been cleared. It announces the finished load once for
                // each such change.
                if (!IsConnect && !_bingXSocket.LostConnectionPublic)
                {
                    IsConnect = true;
                    IsLoad = true;
                    _queueMessage.PostMessage($"BingX: {LanguageModel.GetString(LanguageBaseKeys.DataLoadCompletedKey)}");
                    foreach (var terminal in ListTerminalInfo)
                    {
                        if (terminal.IsUse)
                        {
                            // When several terminals are enabled, the last one becomes
                            // _curTerminal, which TransactionOrder passes to CalcTransaction.
                            _curTerminal = terminal;
                            terminal.IsConnect = true;
                            terminal.Comment = "";
                            SetColor(terminal);
                        }
                    }
                    // Clearing SendMes lets ConnectError report the next error again.
                    Error = "";
                    SendMes = false;
                    BaseMon.Raise_ConnectionResultEvent();
                    CommonLogic._commonFunction.Alert(EnumNotice.Connect, null);
                }
            }
            catch (Exception ex)
            {
                // Any failure in the pass is reported once through ConnectError, and the next tick
                // runs Work again.
                ConnectError(ex);
            }
        }

        /// <summary>
        /// Builds wrappers from each enabled terminal's settings and starts the timer. It returns
        /// true without waiting for any subscription; those happen on the first Work tick.
        /// </summary>
        public override bool Connect()
        {
            // A teardown left pending by Disconnect runs now, before the new accounts are added, so it
            // neither wipes them nor stops the restarted timer.
            if (_unSubscribe) Task.Run(() => Work(null, null)).Wait();
            // Reset before the loop. Inside, each terminal with a key sets it again before its own
            // wrapper is built.
            _isConnectorPrivate = false;
            IsConnect = false;
            BingXTypeMarket typeMarket = BingXTypeMarket.Spot;

            //Подключаемся к основному счету.
            foreach (var terminal in ListTerminalInfo)
            {
                // Disabled terminals are skipped and keep their current state.
                if (!terminal.IsUse) // Если чекбокс включен, то идем дальше
                {
                    continue;
                }
                terminal.IsConnect = true;
                terminal.Comment = "";
                SetColor(terminal);

                //Запрашиваем настройки у терминала.
                var settingList = (terminal as TerminalInfo).UserConSettings;
                foreach (var item in settingList)
                {
                    // A terminal without a non-empty public key gets no wrapper and no account
                    // pair.
                    if (item.NameControl == "PublicKey" && !string.IsNullOrEmpty(item.ValueString))
                    {
                        // Подготавливаем для заполнения поле пар счет - клиентский код
                        terminal.AccountsPairs = new();
                        // Display text is the terminal name followed by the key in brackets, e.g.
                        // a terminal named Main with key K shows as "Main (K)".
                        terminal.AccountsString = terminal.Name + " (" + item.ValueString + ")";

                        var public1 = settingList.FirstOrDefault(a => a.NameControl == "PublicKey")?.ValueString;
                        var private1 = settingList.FirstOrDefault(a => a.NameControl == "SecretKey")?.ValueString;
                        var typeAccount = settingList.FirstOrDefault(a => a.NameControl == "TypeAccount")?.ValueString;
                        var mode0 = settingList.FirstOrDefault(a => a.NameControl == "ConnectorMode")?.ValueString ?? ConnectionType.Public.ToString();
                        // Shared by all terminals, so the last one read decides whether order
                        // books are subscribed.
                        _isOrderBookConnect = settingList.FirstOrDefault(a => a.NameControl == "IsOrderBook")?.ValueBool ?? false;

                        // Replaces a missing key with a generated string, so the wrapper settings
                        // and the account pair below never receive null.
                        public1 ??= $"TEST   {Guid.NewGuid()}";
                        private1 ??= $"TEST   {Guid.NewGuid()}";

                        // Any mode other than Public counts as private.
                        if (mode0 != ConnectionType.Public.ToString())
                        {
                            _isConnectorPrivate = true;
                        }
                        else
                        {
                            _isConnectorPrivate = false;
                        }

                        // Only the exact text of CryptoMarketType.Futures selects futures; any
                        // other value, including null, selects spot.
                        if (typeAccount == CryptoMarketType.Futures.ToString())
                        {
                            typeMarket = BingXTypeMarket.Futures;
                        }
                        else
                        {
                            typeMarket = BingXTypeMarket.Spot;
                        }

                        if (_isConnectorPrivate)
                        {
                            // Private wrappers carry the keys and the market type.
                            // TransactionOrder later finds this wrapper by that same key pair.
                            _dictionaryConnectors.Add(Guid.NewGuid().ToString(), new BingXWrapper(new BingXRest(new RestPrivateService(new BingXSetting(public1, private1, typeMarket)), _queueMessage, this),
                                new BingXSocket(new SocketPrivateService(new BingXSetting(public1, private1, typeMarket)), _queueMessage, this)));
                        }
                        else
                        {
                            // Public wrappers carry no keys. If TransactionOrder reaches one, it
                            // only posts a message saying orders need private mode.
                            _dictionaryConnectors.Add(Guid.NewGuid().ToString(), new BingXWrapper(new BingXRest(new RestPublicService()),
                                new BingXSocket(new SocketPublicService(), _queueMessage, this, false)));
                        }

                        // Добавляем пару счет - клиентский код
                        terminal.AccountsPairs.Add(new AccountsPair
                        {
                            Account = public1,
                            ClientCode = private1,
                            IsCryptoExchange = true,
                            AccountClientCode = NameUserAdapter + ": " + terminal.Name + " (" + item.ValueString + ")",
                        });
                    }
                }
            }
            // A new worker is created on each Connect. The Tick handler is attached after Start.
            _worker = new BackgroundWorker();
            // Work is attached to the new worker only. The previous worker, with its handler, is
            // no longer started by the tick.
            _worker.DoWork += Work;
            // Timer period in milliseconds, so Work is attempted every two seconds.
            var interval = 2000;
            _dsTimer.Interval = TimeSpan.FromMilliseconds(interval);
            _dsTimer.Start();
            // Removing the handler before adding it keeps exactly one handler, however many times
            // Connect runs.
            _dsTimer.Tick -= _dsTimer_Tick;
            _dsTimer.Tick += _dsTimer_Tick;
            return true;
        }

        /// <summary>
        /// Отключение от коннектора.
        /// </summary>
        public override void Disconnect()
        {
            // Records whether any enabled terminal was connected; that decides the disconnect
            // alert below.
            var isWrong = false;
            //Установка соединений
            try
            {
                //Попытка отключения
                try
                {
                    foreach (var terminal in ListTerminalInfo)
                    {
                        if (terminal.IsUse)
                        {
                            if (terminal.IsConnect)
                            {
                                isWrong = true;
                            } // Обработка двойного подключения
                            terminal.IsConnect = false; SetColor(terminal);
                            // Teardown is left to the next Work pass or the next Connect; nothing
                            // is unsubscribed here. With no enabled terminal, the flag stays
                            // unset.
                            _unSubscribe = true;
                        }
                    }
                }
                catch(Exception ex)
                {
                    var message = new MessageModel
                    {
                        ActionName = "Try/Catch (Error 1)",
                        ActionTime = DateTime.UtcNow,
                        ExchangeName = string.Empty,
                        Message = ex.Message
                    };
                    ConnectorLogger.WriteLog(message);
                    ConnectError(ex);
                }
                //Попытка пробуждения главного потока
                try
                {
                    // Each step has its own try block, so a failure in one still lets the later
                    // steps and the state reset run.
                    BaseMon.Raise_ConnectionResultEvent();  // Разбудить главный поток на отправку инфы о подключении терминала
                }
                catch (Exception ex)
                {
                    var message = new MessageModel
                    {
                        ActionName = "Try/Catch (Error 2)",
                        ActionTime = DateTime.UtcNow,
                        ExchangeName = string.Empty,
                        Message = ex.Message
                    };
                    ConnectorLogger.WriteLog(message);
                    ConnectError(ex);
                }

                //Попытка вывода нотификации о дисконнекте
                try
                {
                    if (isWrong)
                        CommonLogic._commonFunction.Alert(EnumNotice.Disconnect, null); //вывод нотификации о дисконнекте
                }
                catch (Exception ex)
                {
                    var message = new MessageModel
                    {
                        ActionName = "Try/Catch (Error 3)",
                        ActionTime = DateTime.UtcNow,
                        ExchangeName = string.Empty,
                        Message = ex.Message
                    };
                    ConnectorLogger.WriteLog(message);
                    ConnectError(ex);
                }
                // _connected set to false makes the next Work pass without a pending teardown
                // resubscribe everything.
                IsConnect = false;
                IsLoad = false;
                SendMes = false;
                Error = "";
                _connected = false;

                //Попытка обновить плагин
                try
                {
                    RepeatRequestHistory();
                }
                catch (Exception ex)
                {
                    var message = new MessageModel
                    {
                        ActionName = "Try/Catch (Error 4)",
                        ActionTime = DateTime.UtcNow,
                        ExchangeName = string.Empty,
                        Message = ex.Message
                    };
                    ConnectorLogger.WriteLog(message);
                    ConnectError(ex);
                }
            }
            catch (Exception ex)
            {
                var message = new MessageModel
                {
                    ActionName = "Try/Catch (Error 5)",
                    ActionTime = DateTime.UtcNow,
                    ExchangeName = string.Empty,
                    Message = ex.Message
                };
                ConnectorLogger.WriteLog(message);
                ConnectError(ex);
            }
        }

        /// <summary>
        /// Вывод ошибки.
        /// </summary>
        private void ConnectError(Exception ex)
        {
            // Only the first error since the last successful connection is shown; later ones are
            // dropped until SendMes is cleared.
            if (!SendMes)
            {
                BaseMon.Raise_OnSomething($"{NameUserAdapter} - {LanguageModel.GetString(LanguageBaseKeys.ErrorKey)}: {ex.Message}", false);
                // When the connector was up, enabled terminals are marked down with the current
                // Error text as comment, and one disconnect alert fires.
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
                    BaseMon.Raise_ConnectionResultEvent();  // Разбудить главный поток на отправку инфы о подключении терминала
                    CommonLogic._commonFunction.Alert(EnumNotice.Disconnect, null);
                    IsConnect = false;
                }
                SendMes = true;
            }
        }

        /// <summary>
        /// Установка ProSecurity.
        /// </summary>
        private void SetTicker(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            // Blocks the calling thread until the tickers arrive; both callers run it on a pool
            // task.
            var securities = _bingXRest.GetTickersAsync().GetAwaiter().GetResult().ToList();
            if (securities.Any())
            {
                foreach (var security in securities)
                {
                    // The short name depends on the class code. For example, base BTC with class
                    // code "BingX (Spot)" gives "BTC (Spot)", and any other class code gives "BTC
                    // (Futures)".
                    AddSortInst(security, security.ClassCode == $"{NameUserAdapter} ({BingXTypeMarket.Spot})" ? $"{security.BaseActive} ({BingXTypeMarket.Spot})" : $"{security.BaseActive} ({BingXTypeMarket.Futures})", true);
                }
            }
            else
            {
                // An empty ticker list posts an error message and registers nothing.
                _queueMessage.PostMessage($"{NameUserAdapter}: {LanguageModel.GetString(LanguageBaseKeys.ErrorDownloadedInstrumentKey)}");
            }
        }

        /// <summary>
        /// Событие инициализации подключенного плагина
        /// </summary>
        public override void ExecuteUserConnector(string path)
        {
            // Work and Disconnect raise alerts through CommonLogic, so it must be assigned here
            // before they run.
            CommonLogic = new Adapter.Logic.CommonLogic(this);

            // Loads tickers in the background without waiting.
            Task.Run(() =>
            {
                SetTicker(AvalibleInstruments);
            });
        }

        /// <summary>
        /// История.
        /// </summary>
        public override BelbeNor.Models.TimeFrameTransformModel.Candles GetHistoryData(AvalibleInstrumentsModel avalibleInstrument, EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd, int deep, ForeignInstrumentModel instr = null)
        {
            // Blocks until the klines come back; deep and instr are not passed on.
            return _bingXRest.DownloadKlinesAsync(avalibleInstrument, timeFrame, dateStart, dateEnd, 1000).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Инструменты второстепенной подкачки
        /// </summary>
        public override void GetSymbolsSupplyData()
        {
        }

        /// <summary>
        /// Таймфреймы второстепенной подкачки
        /// </summary>
        public override List<EnumTimeFrameDownLoad> GetTimeFramesSupplyData()
        {
            // Ten time frames, from ticks up to a year plus MassFromDic, are offered for secondary
            // data.
            return new List<EnumTimeFrameDownLoad>()
            {
                EnumTimeFrameDownLoad.Ticks,
                EnumTimeFrameDownLoad.Minutes1,
                EnumTimeFrameDownLoad.Minutes5,
                EnumTimeFrameDownLoad.Minutes15,
                EnumTimeFrameDownLoad.Minutes30,
                EnumTimeFrameDownLoad.Hour1,
                EnumTimeFrameDownLoad.Day,
                EnumTimeFrameDownLoad.Week,
                EnumTimeFrameDownLoad.Year,
                EnumTimeFrameDownLoad.MassFromDic
            };
        }
        #endregion Implements of abstarct functions

        #region TransactionOrder

        /// <summary>
		/// Transaction of order.
		/// </summary>
		/// <param name="param">Param of the transaction.</param>
		public override string TransactionOrder(ParamOfTransactionModel paramOfTransaction)
        {
            // Uses the terminal recorded by the last successful connection pass in Work.
            CalcTransaction(_curTerminal);
            // Matches the wrapper's key and secret against Account and ClientCode, the pair
            // Connect stored in each terminal's AccountsPairs.
            var connectors = _dictionaryConnectors.FirstOrDefault(x => x.Value.Rest.GetKey() == paramOfTransaction.Account && x.Value.Rest.GetSecretKey() == paramOfTransaction.ClientCode).Value;
            if (connectors == null)
            {
                // Returns "0" when no wrapper matches, "" when the symbol is missing from the
                // table, an order id for new orders, and "0" after a cancel.
                return "0";
            }

            if (connectors.Rest.IsPrivate())
            {
                if (paramOfTransaction.TypeOrder == EnumTypeTransaction.NewOrder)
                {
                    // Client order id is "b_" for buys or "s_" for sells, followed by a GUID with
                    // its dashes replaced by underscores.
                    var orderId = paramOfTransaction.Operation == EnumOperation.Buy
                    ? "b_" + Guid.NewGuid().ToString().Replace('-', '_')
                    : "s_" + Guid.NewGuid().ToString().Replace('-', '_');
                    // A plain limit order is sent good-till-cancelled at the given price. The
                    // table row is found by symbol plus the class code of the wrapper's market.
                    if (!paramOfTransaction.IsMarketOrder && !paramOfTransaction.IsPostOnly)
                    {
                        if (connectors.Rest.GetTypeMarket() == BingXTypeMarket.Futures)
                        {
                            var paramOfTransactionModel = BaseTable.CurrentParamModelList
                                    .FirstOrDefault(x => x.Symbol.Equals(paramOfTransaction.Symbol) && x.ClassCode == "BingX (Futures)");
                            if (paramOfTransactionModel == null)
                            {
                                return "";
                            }
                            // The returned task is not awaited, so the id comes back without
                            // waiting for the exchange's reply.
                            connectors.Rest.PlaceOrderAsync(paramOfTransactionModel.ShortName,
                                   paramOfTransaction.Operation == EnumOperation.Sell
                                        ? global::BingX.Net.Enums.BingXOrderSide.SHORT : global::BingX.Net.Enums.BingXOrderSide.LONG,
                                    BingXAlgoOrderType.Limit,
                                    paramOfTransaction.Quantity,
                                    paramOfTransaction.Price,
                                    orderId,
                                    global::BingX.Net.Enums.BingXTimeInForce.GoodTillCanceled);
                        }
                        else if (connectors.Rest.GetTypeMarket() == BingXTypeMarket.Spot)
                        {
                            var paramOfTransactionModel = BaseTable.CurrentParamModelList
                                    .FirstOrDefault(x => x.Symbol.Equals(paramOfTransaction.Symbol) && x.ClassCode == "BingX (Spot)");
                            if (paramOfTransactionModel == null)
                            {
                                return "";
                            }
                            connectors.Rest.PlaceOrderAsync(paramOfTransactionModel.ShortName,
                                   paramOfTransaction.Operation == EnumOperation.Sell
                                        ? global::BingX.Net.Enums.BingXOrderSide.SHORT : global::BingX.Net.Enums.BingXOrderSide.LONG,
                                    BingXAlgoOrderType.Limit,
                                    paramOfTransaction.Quantity,
                                    paramOfTransaction.Price,
                                    orderId,
                                    global::BingX.Net.Enums.BingXTimeInForce.GoodTillCanceled);
                        }
                    }
                    if (paramOfTransaction.IsMarketOrder)
                    {
                        if (connectors.Rest.GetTypeMarket() == BingXTypeMarket.Spot)
                        {
                            var paramOfTransactionModel = BaseTable.CurrentParamModelList
                                    .FirstOrDefault(x => x.Symbol.Equals(paramOfTransaction.Symbol) && x.ClassCode == "BingX (Spot)");
                            if (paramOfTransactionModel != null)
                            {
                                // A market order is sent as a limit order priced 1% through the
                                // last price and rounded to the instrument's accuracy. With last
                                // price 100 and accuracy 2, a buy goes at 101.00 and a sell at
                                // 100/1.01 = 99.0099, rounded to 99.01.
                                var newPrice = paramOfTransaction.Operation == EnumOperation.Sell
                                    ? Math.Round(paramOfTransactionModel.LastPrice / 1.01, paramOfTransactionModel.Accuracy)
                                    : Math.Round(paramOfTransactionModel.LastPrice * 1.01, paramOfTransactionModel.Accuracy);
                                connectors.Rest.PlaceOrderAsync(paramOfTransactionModel.ShortName,
                                       paramOfTransaction.Operation == EnumOperation.Sell
                                            ? global::BingX.Net.Enums.BingXOrderSide.SHORT : global::BingX.Net.Enums.BingXOrderSide.LONG,
                                        BingXAlgoOrderType.Limit,
                                        paramOfTransaction.Quantity,
                                        newPrice,
                                        orderId,
                                        global::BingX.Net.Enums.BingXTimeInForce.GoodTillCanceled);
                            }
                            else
                            {
                                var message = new MessageModel
                                {
                                    ActionName = "BingX (TransactionOrder)",
                                    ActionTime = DateTime.UtcNow,
                                    ExchangeName = "BingX (Spot)",
                                    Message = "Не найден ISecurity: " + paramOfTransaction.Symbol
                                };
                                // A missing spot instrument is only logged; the order id is still
                                // returned.
                                ConnectorLogger.WriteLog(message);
                            }
                        }
                        else if (connectors.Rest.GetTypeMarket() == BingXTypeMarket.Futures)
                        {
                            var paramOfTransactionModel = BaseTable.CurrentParamModelList
                                    .FirstOrDefault(x => x.Symbol.Equals(paramOfTransaction.Symbol) && x.ClassCode == "BingX (Futures)");
                            if (paramOfTransactionModel != null)
                            {
                                var newPrice = paramOfTransaction.Operation == EnumOperation.Sell
                                    ? Math.Round(paramOfTransactionModel.LastPrice / 1.01, paramOfTransactionModel.Accuracy)
                                    : Math.Round(paramOfTransactionModel.LastPrice * 1.01, paramOfTransactionModel.Accuracy);
                                connectors.Rest.PlaceOrderAsync(paramOfTransactionModel.ShortName,
                                       paramOfTransaction.Operation == EnumOperation.Sell
                                            ? global::BingX.Net.Enums.BingXOrderSide.SHORT : global::BingX.Net.Enums.BingXOrderSide.LONG,
                                        BingXAlgoOrderType.Limit,
                                        paramOfTransaction.Quantity,
                                        newPrice,
                                        orderId,
                                        global::BingX.Net.Enums.BingXTimeInForce.GoodTillCanceled);
                            }
                        }
                    }
                    return orderId;
                }
                if (paramOfTransaction.TypeOrder == EnumTypeTransaction.KillOrder)
                {
                    if (connectors.Rest.GetTypeMarket() == BingXTypeMarket.Futures)
                    {
                        var paramOfTransactionModel = BaseTable.CurrentParamModelList
                                .FirstOrDefault(x => x.Symbol.Equals(paramOfTransaction.Symbol) && x.ClassCode == "BingX (Futures)");
                        if (paramOfTransactionModel == null)
                        {
                            return "";
                        }
                        // The cancel is not awaited, and this branch ends by returning "0".
                        _ = connectors.Rest.CancelOrderAsync(paramOfTransactionModel.ShortName,
                                                                       Convert.ToInt64(paramOfTransaction.OrderNumberForKill));
                    }
                    else if (connectors.Rest.GetTypeMarket() == BingXTypeMarket.Spot)
                    {
                        var paramOfTransactionModel = BaseTable.CurrentParamModelList
                                .FirstOrDefault(x => x.Symbol.Equals(paramOfTransaction.Symbol) && x.ClassCode == "BingX (Spot)");
                        if (paramOfTransactionModel == null)
                        {
                            return "";
                        }
                        _ = connectors.Rest.CancelOrderAsync(paramOfTransactionModel.ShortName,
                                                                       Convert.ToInt64(paramOfTransaction.OrderNumberForKill));
                    }
                }
            }
            else
            {
                // Public wrappers cannot trade, so the user is told through the message queue.
                _queueMessage.PostMessage($"BingX: {LanguageModel.GetString(LanguageBaseKeys.SendOnlyUsePrivateModeKey)}");
            }
            return "0";
        }
        #endregion TransactionOrder

        #region Public methods. Not in abstarct functions.
        /// <summary>
        /// Обновление места в ордерной книге.
        /// </summary>
        /// <param name="glass">Ордерной книга.</param>
        public void UpdateGlass(Glass glass)
        {
            count++;
            glass.Deep = 10;
            // Depth tiers come from the buy side count only: up to 12 levels gives 10, 13 to 42
            // gives 20, 43 to 92 gives 50, and more gives 100. For example, 15 buy levels give a
            // depth of 20.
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
            var isNeedNewGlass = true;
            // A stored glass with the same Symbol and ClassCode is updated in place, so
            // DataStorage, which holds that instance, sees the new values.
            for (int i = 0; i < _glasses.Count; i++)
            {
                Glass gl = _glasses[i];
                if (gl != null)
                {
                    if (glass.Symbol == gl.Symbol && glass.ClassCode == gl.ClassCode)
                    {
                        isNeedNewGlass = false;
                        // Loops over the stored glass's depth, not the new one. Levels missing
                        // from the incoming book are zeroed, and incoming levels beyond the stored
                        // depth are dropped, e.g. 15 new levels into a stored depth of 10 keep
                        // only the first 10.
                        for (int j = 0; (j < gl.Deep); j++)
                        {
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
            }
            if (isNeedNewGlass)
            {
                // A new glass is padded with empty quotations up to its depth on both sides, so
                // later in-place updates can index every level.
                for (int j = glass.QuotationsBuy.Count; j < glass.Deep; j++)
                {
                    glass.QuotationsBuy.Add(new GlassQuotation());
                }
                for (int j = glass.QuotationsSell.Count; j < glass.Deep; j++)
                {
                    glass.QuotationsSell.Add(new GlassQuotation());
                }
                _glasses.Add(glass);

                // Only new glasses are handed to DataStorage; later updates reuse the stored
                // instance.
                dataStorage.AddGlass(MainDispatcher, glass);
            }
        }
        #endregion Public methods. Not in abstarct functions.
    }
}
