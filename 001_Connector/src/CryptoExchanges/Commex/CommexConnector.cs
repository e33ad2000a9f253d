/*
 * Connects a trading terminal to the Commex exchange and keeps its market data, account data and
 * order book current. Connect reads each used terminal's settings and builds one REST and socket
 * pair per account, then starts a two-second dispatcher timer. Each tick launches a background
 * pass (Work) unless one is still running. A pass subscribes once, refreshes tickers every five
 * minutes, applies queued symbol changes, recovers after reconnects and reports the connection
 * state. Disconnect only resets flags and marks a teardown, which the next pass or the next
 * Connect carries out; errors go through ConnectError, which reports each failure streak once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Commex.Net.Enums;
using Connector.CryptoExchanges.Commex.Enums;
using Connector.CryptoExchanges.Commex.Interfaces;
using Connector.CryptoExchanges.Commex.Models;
using Connector.CryptoExchanges.Commex.Services;
using Connector.Enums;
using Connector.Logger;
using Connector.Logger.Models;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.CommonSettings.Notice;
using BelbeNor.Models;
using BelbeNor.Table;
using BelbeNor.Terminals;
using BelbeNor.UserConnector;
using Adapter;
using Adapter.Logic;
using Adapter.Model;
using BelbeNor.Table.TableClass;

namespace Connector.CryptoExchanges.Commex
{
    public class CommexConnector : AbstractTerminal
    {
        /// <summary>
        /// Symbols queued by BaseMon_OnChangeSymbols for subscription; the list itself is the lock
        /// shared between the event handler and the worker pass.
        /// </summary>
        private List<AvalibleInstrumentsModel> _addedSymbols { get; set; } = new();

        /// <summary>
        /// Symbols queued for unsubscription, locked on itself like the added queue.
        /// </summary>
        private List<AvalibleInstrumentsModel> _deletedSymbols { get; set; } = new();

        private QueueMessage _queueMessage;

        /// <summary>
        /// True when the last account read in Connect uses a non-public connector mode.
        /// </summary>
        private bool _isConnectorPrivate;

        /// <summary>
        /// Set by Disconnect; the next Work call sees it, tears down the subscriptions and returns
        /// without doing anything else.
        /// </summary>
        private bool _unSubscribe;

        /// <summary>
        /// True once the subscriptions of the current connection are in place; Disconnect clears it
        /// so the pass after the next Connect subscribes again.
        /// </summary>
        private bool _connected;

        /// <summary>
        /// Read from the "IsGetDealOrder" setting; when no such setting exists, Connect sets it to
        /// true.
        /// </summary>
        private bool? _isGetDealOrder;

        /// <summary>
        /// Reload tasks started for private sockets that finished reconnecting; the pass waits on
        /// them and then starts a new empty list.
        /// </summary>
        private List<Task> tasksPrivateReconnected = new();

        /// <summary>
        /// One REST and socket wrapper per account, keyed by a random GUID; TransactionOrder finds
        /// the account by its keys, not by this key.
        /// </summary>
        private Dictionary<string, CommexWrapper> _dictionaryConnectors { get; set; }

        /// <summary>
        /// Public socket shared by all accounts for market data; the teardown replaces it with a
        /// fresh instance.
        /// </summary>
        private CommexSocket _commexSocket;

        /// <summary>
        /// Public REST client used for tickers and candle history, independent of any account.
        /// </summary>
        private CommexRest _commexRest;

        /// <summary>
        /// Earliest UTC time of the next ticker refresh; starting at construction time makes the
        /// first pass refresh at once.
        /// </summary>
        private DateTime _lastTime = DateTime.UtcNow;

        /// <summary>
        /// True after ConnectError has reported a failure; it stops further reports until a pass
        /// reports the connection as restored.
        /// </summary>
        public bool SendMes;

        public string Error = "";

        /// <summary>
        /// Order book flag from the last account read in Connect; public subscribe and unsubscribe
        /// calls use it, treating null as false.
        /// </summary>
        private bool? _isOrderBookConnect;

        /// <summary>
        /// Last used terminal seen when the connection is announced; TransactionOrder passes it to
        /// CalcTransaction.
        /// </summary>
        private ITerminalInfo _curTerminal;

        private BackgroundWorker _worker;

        /// <summary>
        /// Created in the constructor, so its ticks run on the dispatcher of the thread that built
        /// the connector.
        /// </summary>
        private DispatcherTimer _dsTimer;

        /// <summary>
        /// Order books already registered with DataStorage; later updates overwrite their values in
        /// place.
        /// </summary>
        private List<Glass> _glasses = new();

        private int count;

        public CommexConnector()
        {
            // The timer is not started here; Connect sets its interval and starts it.
            _dsTimer = new DispatcherTimer();

            NameUserAdapter = ExchangeName.Commex.ToString();

            UserConSetting = CreateUserConSetting();

            // Adds a shared setting that turns on instrument sorting for this connector.
            CommonConSetting.Add(new SettingUserCon
            {
                NameParam = "SortInstr",
                NameControl = "SortInstr",
                IsUseInstrumentSort = true
            });

            IsSupplyData = true;


            _queueMessage = new QueueMessage();
            // The public socket starts without order book data; the teardown rebuilds it with the
            // order book flag read in Connect.
            _commexSocket = new CommexSocket(new SocketPublicService(), _queueMessage, this, false);

            _commexRest = new CommexRest(new RestPublicService());

            _dictionaryConnectors = new Dictionary<string, CommexWrapper>();

            //Подписка на события обновления списка
            BaseMon.OnChangeSymbols += BaseMon_OnChangeSymbols;
        }

        public override List<SettingUserCon> GetUserConSetting()
        {
            // Builds a new list on each call, so callers never share or change the defaults.
            return CreateUserConSetting();
        }

        private List<SettingUserCon> CreateUserConSetting()
        {
            // The NameControl values here are the keys Connect looks up later; renaming one makes
            // Connect use its default for that value.
            List<SettingUserCon> list = new List<SettingUserCon>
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
                    ValueString = ConnectionType.Public.ToString(),
                    IsChangeAfterConnect = false
                },
                new SettingUserCon
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.TypeAccountDescriptionKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.TypeAccountKey),
                    NameControl = "TypeAccount",
                    IsListString = true,
                    ValueListString = new () {CryptoMarketType.Spot.ToString(), CryptoMarketType.Futures.ToString()},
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
            return list;
        }

        //Пришли изменения списка
        private void BaseMon_OnChangeSymbols(List<AvalibleInstrumentsModel> addSymbols,
            List<AvalibleInstrumentsModel> delSymbols)
        {
            // Changes are only queued here. The worker applies them on its next pass and then
            // removes the applied entries.
            if (addSymbols.Any())
            {
                lock (_addedSymbols)
                    foreach (var symbolAdd in addSymbols)
                    {
                        _addedSymbols.Add(symbolAdd);
                    }
            }

            if (delSymbols.Any())
            {
                lock (_deletedSymbols)
                    foreach (var symbolDelete in delSymbols)
                    {
                        _deletedSymbols.Add(symbolDelete);
                    }
            }
        }

        private void _dsTimer_Tick(object sender, EventArgs e)
        {
            // Skipping the tick while the worker is busy keeps passes from overlapping; a slow
            // pass just delays the next one.
            if (!_worker.IsBusy)
            {
                _worker.RunWorkerAsync();
            }
        }

        private void Work(object sender, DoWorkEventArgs e)
        {
            try
            {
                #region Отключение
                // Shutdown runs on the next worker pass after Disconnect sets the flag, or at the
                // next Connect if that comes first. The timer
                // stops first so no further pass starts. The public socket is then rebuilt and the
                // private connections dropped, so a later Connect starts from an empty set.
                if (_unSubscribe)
                {
                    _dsTimer.Stop();
                    _unSubscribe = false;
                    _queueMessage.StopHandlingQueue();
                    
                    // Blocks the worker until the unsubscribe finishes, so the socket is replaced
                    // only after it has stopped.
                    _commexSocket.UnsubscribeFromPublicAsync(AvalibleInstruments, _isOrderBookConnect.GetValueOrDefault()).Wait();

                    _commexSocket = new CommexSocket(new SocketPublicService(), _queueMessage, this, _isOrderBookConnect.GetValueOrDefault());
                    // Dropping the wrappers keeps accounts from this connection out of the next
                    // Connect.
                    _dictionaryConnectors = new Dictionary<string, CommexWrapper>();
                    return;
                }
                #endregion

                #region Подключение
                // Subscriptions are made once per connection. The flag is set after the waits, so
                // a failure inside leaves it clear and the next pass subscribes again.
                if (!_connected)
                {
                    // Queue handling starts before subscribing, so messages from the first
                    // subscription replies are handled.
                    _queueMessage.StartHandlingQueueAsync(this);
                    _commexSocket.SubscribeToPublicAsync(AvalibleInstruments, _isOrderBookConnect.GetValueOrDefault()).Wait();

                    var tasks = new List<Task>();
                    foreach (var keyValuePair in _dictionaryConnectors)
                    {
                        // Only private sockets get user data subscriptions and an initial account
                        // snapshot; public wrappers are skipped.
                        if (keyValuePair.Value.Socket.IsPrivate())
                        {
                            tasks.Add(keyValuePair.Value.Socket.SubscribeToUserDataAsync());
                            tasks.Add(keyValuePair.Value.Rest.GetUserDataAsync(AvalibleInstruments, keyValuePair.Value.Rest.IsGetDealOder()));
                        }
                    }
                    
                    // Waits on every account task together; if any fails, WaitAll throws, the
                    // outer catch reports the error and _connected stays false.
                    Task.WaitAll(tasks.ToArray());
                    _connected = true;
                }
                #endregion

                #region Обновление данных тикера
                if (DateTime.UtcNow >= _lastTime)
                {
                    // The next refresh time moves forward before the fetch starts, so slow fetches
                    // are not started again. For a pass at time T, the next refresh is due at T
                    // plus five minutes unless this one fails.
                    _lastTime = DateTime.UtcNow.AddMinutes(5);
                    Task.Run(() =>
                    {
                        SetTicker(AvalibleInstruments);
                    }).ContinueWith(task =>
                    {
                        if (task.IsCanceled || task.IsFaulted)
                        {
                            // A failed or canceled fetch sets the time to the minimum value, so
                            // the next pass, about two seconds later, tries again.
                            _lastTime = DateTime.MinValue;
                        }
                    });
                }
                #endregion

                #region Отписка от новых/удаленных инструментов
                List<AvalibleInstrumentsModel> deleted, added;
                // A copy is taken under the lock so the event handler can keep queuing while the
                // socket call runs without the lock.
                lock (_deletedSymbols) deleted = _deletedSymbols.ToList();
                if (deleted.Any())
                {
                    _commexSocket.UnsubscribeFromPublicAsync(deleted,  false).Wait();
                    // Removes only the entries that were copied. If 3 were copied and 2 more
                    // arrived during the unsubscribe, RemoveRange(0, 3) leaves those 2 for the
                    // next pass.
                    lock (_deletedSymbols) _deletedSymbols.RemoveRange(0, deleted.Count);
                }
                
                lock (_addedSymbols) added = _addedSymbols.ToList();
                if (added.Any())
                {
                    // New symbols are subscribed without order book data, whatever the account
                    // setting.
                    _commexSocket.SubscribeToPublicAsync(added, false).Wait();
                    lock (_addedSymbols) _addedSymbols.RemoveRange(0, added.Count);
                }
                #endregion

                #region Переподключение
                // The public socket reports a finished reconnect; history requests are repeated to
                // fill the gap.
                if (_commexSocket.ReconnectEndPublic)
                {
                    _commexSocket.ReconnectEndPublic = false;
                    _commexSocket.LostConnectionPublic = false;

                    RepeatRequestHistory();

                    // If an error was reported (SendMes true), IsConnect stays false, so the check
                    // below announces the restored connection and clears SendMes; otherwise the
                    // connection counts as up without a new announcement.
                    IsConnect = !SendMes;
                }

                // After a private reconnect, that account's user data is reloaded to fill the gap;
                // its flags are cleared once the reload is done.
                foreach (var connector in _dictionaryConnectors)
                {
                    if (connector.Value.Socket.ReconnectEnd)
                    {
                        tasksPrivateReconnected.Add(Task.Run(() =>
                        {
                            // Reloads the account with the deal-order flag forced to true,
                            // whatever the account setting, and clears the reconnect flags only
                            // after the reload finishes.
                            connector.Value.Rest.GetUserDataAsync(AvalibleInstruments, true).Wait();
                            connector.Value.Socket.LostConnection = false;
                            connector.Value.Socket.ReconnectEnd = false;
                        }));
                    }
                }

                if (tasksPrivateReconnected.Any())
                {
                    // The pass waits for every reload before going on, so the next pass cannot
                    // start a second reload for the same account.
                    Task.WaitAll(tasksPrivateReconnected.ToArray());
                    tasksPrivateReconnected = new List<Task>();
                }
                #endregion

                #region "CheckLoadCandleForRobot"
                try
                {
                    // Its own catch keeps a candle loading failure from skipping the connection
                    // check below.
                    CheckLoadCandleForRobot();
                }
                catch (Exception ex)
                {
                    ConnectorLogger.WriteLog(new MessageModel()
                    {
                        ActionName = "Try/Catch (Error)",
                        ActionTime = DateTime.UtcNow,
                        ExchangeName = "",
                        Message = ex.Message
                    });
                    ConnectError(ex);
                }
                #endregion
                
                // A lost public connection counts as disconnected; the check below stays skipped
                // until the socket reports it is back.
                if (_commexSocket.LostConnectionPublic) IsConnect = false;

                #region Проверка подключения
                // Runs on the first pass after Connect, which set IsConnect to false, and after an
                // error or a public reconnect with an error pending. It marks every used terminal
                // connected, clears the error state and raises the connection event and the
                // connect notice.
                if (!IsConnect && !_commexSocket.LostConnectionPublic)
                {
                    IsConnect = true;
                    IsLoad = true;
                    _queueMessage.PostMessage($"Commex: {LanguageModel.GetString(LanguageBaseKeys.DataLoadCompletedKey)}");
                    foreach (ITerminalInfo itf in ListTerminalInfo)
                    {
                        if (!itf.IsUse)
                            continue;
                        // After the loop this holds the last used terminal.
                        _curTerminal = itf;
                        itf.IsConnect = true;
                        itf.Comment = "";
                        SetColor(itf);
                    }

                    Error = "";
                    SendMes = false;
                    BaseMon.Raise_ConnectionResultEvent();
                    CommonLogic._commonFunction.Alert(EnumNotice.Connect);
                }
                #endregion
            }

            catch (Exception ex)
            {
                // Any failure in the pass ends it here; the timer keeps running, so the next tick
                // tries the remaining steps again.
                ConnectError(ex);
            }
        }

        #region Подключение и отключение ааследника
        /// <summary>
        /// Подключение
        /// </summary>
        public override bool Connect()
        {
            // A teardown left pending by Disconnect runs now, before the new accounts are added, so it
            // neither wipes them nor stops the restarted timer.
            if (_unSubscribe) Task.Run(() => Work(null, null)).Wait();
            // Connection state is reset first. The account loop below then sets the mode and
            // market type again from each account's settings.
            _isConnectorPrivate = false;
            IsConnect = false;
            CommexTypeMarket commexTypeMarket = CommexTypeMarket.Spot;

            #region "Перебираем все учетные записи "
            foreach (var trm in ListTerminalInfo)
            {
                // Terminals not in use get no wrapper and keep their connection state.
                if (!trm.IsUse)
                    continue;

                trm.IsConnect = true;
                trm.Comment = "";
                SetColor(trm);

                foreach (var setting in (trm as TerminalInfo).UserConSettings)
                {
                    // Only a PublicKey setting with a value creates an account; a terminal with an
                    // empty public key gets no wrapper.
                    if (setting.NameControl == "PublicKey" && !string.IsNullOrEmpty(setting.ValueString))
                    {
                        //Заполняем учетные записи
                        trm.AccountsPairs = new ObservableCollection<AccountsPair>();
                        trm.AccountsString = trm.Name + " (" + setting.ValueString + ")";

                        var publicKey = (trm as TerminalInfo).UserConSettings
                            .FirstOrDefault(a => a.NameControl == "PublicKey")
                            ?.ValueString;
                        var privateKey = (trm as TerminalInfo).UserConSettings
                            .FirstOrDefault(a => a.NameControl == "SecretKey")
                            ?.ValueString;
                        var typeAccount = (trm as TerminalInfo).UserConSettings
                            .FirstOrDefault(a => a.NameControl == "TypeAccount")
                            ?.ValueString;
                        var connectionType = (trm as TerminalInfo).UserConSettings
                            .FirstOrDefault(a => a.NameControl == "ConnectorMode")?.ValueString;
                        // This field and _isGetDealOrder are shared by all accounts, so the last
                        // account read decides them for the public subscriptions.
                        _isOrderBookConnect = (trm as TerminalInfo)?.UserConSettings
                            .FirstOrDefault(a => a.NameControl == "IsOrderBook")?.ValueBool;
                        _isGetDealOrder = (trm as TerminalInfo)?.UserConSettings
                            .FirstOrDefault(a => a.NameControl == "IsGetDealOrder")?.ValueBool;
                        connectionType ??= ConnectionType.Public.ToString();
                        _isOrderBookConnect ??= false;
                        _isGetDealOrder ??= true;

                        publicKey ??= $"TEST   {Guid.NewGuid()}";
                        
                        privateKey ??= $"TEST   {Guid.NewGuid()}";

                        _isConnectorPrivate =
                            connectionType != ConnectionType.Public.ToString();

                        // Any type other than the Futures name counts as Spot, including the
                        // "Спот" default value of the setting.
                        commexTypeMarket =
                            typeAccount == CryptoMarketType.Futures.ToString()
                                ? CommexTypeMarket.Futures
                                : CommexTypeMarket.Spot;

                        if (_isConnectorPrivate)
                        {
                            // Private mode gets REST and socket services built from the account's
                            // keys and market type; the REST client also gets the deal-order flag.
                            _dictionaryConnectors.Add(Guid.NewGuid().ToString(),
                                new CommexWrapper(
                                    new CommexRest(new RestPrivateService(new CommexSetting(
                                        publicKey, privateKey, commexTypeMarket)),
                                        _queueMessage, this, _isGetDealOrder.GetValueOrDefault()),
                                    new CommexSocket(
                                        new SocketPrivateService(new CommexSetting(publicKey,
                                            privateKey, commexTypeMarket)),
                                        _queueMessage, this)));
                        }
                        else
                        {
                            // Public mode gets a wrapper with public services only;
                            // TransactionOrder declines orders for such an account.
                            _dictionaryConnectors.Add(Guid.NewGuid().ToString(),
                                new CommexWrapper(new CommexRest(new RestPublicService()),
                                    new CommexSocket(new SocketPublicService(), _queueMessage, this, false)));
                        }

                        //Заполняем учетные записи
                        trm.AccountsPairs.Add(new AccountsPair
                        {
                            Account = publicKey,
                            ClientCode = privateKey,
                            IsCryptoExchange = true,
                            AccountClientCode = NameUserAdapter + ": " + trm.Name + " (" + setting.ValueString + ")"
                        });
                    }
                }
            }
            #endregion

            #region "Создаем GUI для потока"
            // A new worker on each Connect carries the pass; passes run on the thread pool and do
            // not block the dispatcher.
            _worker = new BackgroundWorker();
            _worker.DoWork += Work;
            var interval = 2000;

            _dsTimer.Interval = TimeSpan.FromMilliseconds(interval);
            _dsTimer.Start();
            // Removing the handler before adding it keeps repeated Connect calls from running two
            // passes per tick.
            _dsTimer.Tick -= _dsTimer_Tick;
            _dsTimer.Tick += _dsTimer_Tick;
            #endregion

            // Returns true whatever happened in the loop; failures show up later through the
            // worker and ConnectError.
            return true;
        }

        /// <summary>
        /// Отключение
        /// </summary>
        public override void Disconnect()
        {
            bool disconnect = false;

            try
            {
                try
                {
                    foreach (var itf in ListTerminalInfo)
                    {
                        if (!itf.IsUse)
                            continue;

                        // The disconnect notice is only raised if at least one used terminal was
                        // connected before this call.
                        if (itf.IsConnect)
                        {
                            disconnect = true;
                        }

                        itf.IsConnect = false;
                        SetColor(itf);
                        // The actual unsubscribe happens later on the worker pass, or at the next
                        // Connect if that comes first. This method
                        // only flags it and resets the state.
                        _unSubscribe = true;
                    }
                }
                catch (Exception ex)
                {
                    ConnectorLogger.WriteLog(new MessageModel()
                    {
                        ActionName = "Try/Catch (Error 1)",
                        ActionTime = DateTime.UtcNow,
                        ExchangeName = "",
                        Message = ex.Message
                    });
                    ConnectError(ex);
                }

                try
                {
                    BaseMon.Raise_ConnectionResultEvent();
                }
                catch (Exception ex)
                {
                    ConnectorLogger.WriteLog(new MessageModel()
                    {
                        ActionName = "Try/Catch (Error 2)",
                        ActionTime = DateTime.UtcNow,
                        ExchangeName = "",
                        Message = ex.Message
                    });
                    ConnectError(ex);
                }

                try
                {
                    if (disconnect)
                        CommonLogic._commonFunction.Alert(EnumNotice.Disconnect);
                }
                catch (Exception ex)
                {
                    ConnectorLogger.WriteLog(new MessageModel()
                    {
                        ActionName = "Try/Catch (Error 3)",
                        ActionTime = DateTime.UtcNow,
                        ExchangeName = "",
                        Message = ex.Message
                    });
                    ConnectError(ex);
                }
                IsConnect = false;
                IsLoad = false;
                SendMes = false;
                Error = "";
                // Clearing this makes the pass after the next Connect subscribe again.
                _connected = false;
                try
                {
                    // History requests are repeated here as well, like after a public reconnect.
                    RepeatRequestHistory();
                }
                catch (Exception ex)
                {
                    ConnectorLogger.WriteLog(new MessageModel()
                    {
                        ActionName = "Try/Catch (Error 4)",
                        ActionTime = DateTime.UtcNow,
                        ExchangeName = "",
                        Message = ex.Message
                    });
                    ConnectError(ex);
                }
            }
            catch (Exception ex)
            {
                ConnectorLogger.WriteLog(new MessageModel()
                {
                    ActionName = "Try/Catch (Error 5)",
                    ActionTime = DateTime.UtcNow,
                    ExchangeName = "",
                    Message = ex.Message
                });
                ConnectError(ex);
            }
        }
        #endregion

        #region CatchException
        private void ConnectError(Exception ex)
        {
            // Only the first error of a streak is reported; later errors are dropped until a pass
            // announces the connection as restored and clears SendMes.
            if (!SendMes)
            {
                BaseMon.Raise_OnSomething($"{NameUserAdapter} - {LanguageModel.GetString(LanguageBaseKeys.ErrorKey)}: {ex.Message}", false);
                // Terminals are marked down and the disconnect notice is raised only if the
                // connection was up; an error while already down only posts the message.
                if (IsConnect)
                {
                    foreach (var itf in ListTerminalInfo)
                    {
                        if (!itf.IsUse)
                            continue;
                        itf.IsConnect = false;
                        // Terminal comments show the Error field, which this class only ever sets
                        // to an empty string.
                        itf.Comment = Error;
                        SetColor(itf);
                    }

                    BaseMon.Raise_ConnectionResultEvent();
                    CommonLogic._commonFunction.Alert(EnumNotice.Disconnect);

                    IsConnect = false;
                }


                SendMes = true;
            }
        }
        #endregion

        #region Установка ценовых данных
        private void SetTicker(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            // Blocks the calling thread until the public REST client returns all tickers.
            var q = _commexRest.GetTickersAsync().GetAwaiter().GetResult().ToList();

            if (q.Any())
            {
                foreach (var item in q)
                {
                    // Groups each ticker by market. With NameUserAdapter "Commex", a ticker with
                    // ClassCode "Commex (Spot)" and BaseActive "BTC" goes under "BTC (Spot)"; any
                    // other class code goes under "BTC (Futures)".
                    AddSortInst(item,
                        item.ClassCode == $"{NameUserAdapter} ({CommexTypeMarket.Spot})"
                            ? $"{item.BaseActive} ({CommexTypeMarket.Spot})"
                            : $"{item.BaseActive} ({CommexTypeMarket.Futures})");
                }
            }
            else
            {
                // An empty ticker list posts a download error instead of adding anything.
                _queueMessage.PostMessage($"{NameUserAdapter}: {LanguageModel.GetString(LanguageBaseKeys.ErrorDownloadedInstrumentKey)}");
            }
        }
        #endregion

        #region Запуск терминала
        public override void ExecuteUserConnector(string path)
        {
            // CommonLogic is created before any pass runs; Work and Disconnect call its notice
            // function.
            CommonLogic = new CommonLogic(this);

            // Loads tickers in the background so the terminal starts without waiting for the
            // exchange.
            Task.Run(() => { SetTicker(AvalibleInstruments); });
        }
        #endregion

        #region Загрузка истории для терминала
        public override BelbeNor.Models.TimeFrameTransformModel.Candles GetHistoryData(AvalibleInstrumentsModel avalibleInstrument,
            EnumTimeFrameDownLoad timeFrame,
            DateTime dateStart, DateTime dateEnd, int deep, ForeignInstrumentModel instr = null)
        {
            // Blocks until the public REST client has downloaded the candles for the range; any
            // account, connection state or depth argument plays no part.
            return _commexRest
                .DownloadKlinesAsync(avalibleInstrument, timeFrame, dateStart, dateEnd)
                .GetAwaiter().GetResult();
        }
        #endregion

        #region Загрузка инструментов для робота

        public override void GetSymbolsSupplyData()
        {
        }
        #endregion

        #region Загрузка тайм фреймов для робота
        public override List<EnumTimeFrameDownLoad> GetTimeFramesSupplyData()
        {
            // Only these ten timeframes are offered to robots for this exchange.
            return new List<EnumTimeFrameDownLoad>()
            {
                EnumTimeFrameDownLoad.Minutes1,
                EnumTimeFrameDownLoad.Minutes3,
                EnumTimeFrameDownLoad.Minutes5,
                EnumTimeFrameDownLoad.Minutes15,
                EnumTimeFrameDownLoad.Minutes30,
                EnumTimeFrameDownLoad.Hour1,
                EnumTimeFrameDownLoad.Hour2,
                EnumTimeFrameDownLoad.Hour3,
                EnumTimeFrameDownLoad.Hour4,
                EnumTimeFrameDownLoad.Day
            };
        }
        #endregion

        #region Транзакции
        public override string TransactionOrder(ParamOfTransactionModel paramOfTransaction)
        {
            // Uses the terminal chosen when the connection was last announced; it is null before
            // the first announcement.
            CalcTransaction(_curTerminal);

            // Picks the account whose REST keys match the order's Account and ClientCode, which
            // are the public and private keys Connect stored in the account pair.
            var pair = _dictionaryConnectors.FirstOrDefault(x => x.Value.Rest.GetKey() == paramOfTransaction.Account && x.Value.Rest.GetSecretKey() == paramOfTransaction.ClientCode);

            // No match leaves the default pair, whose Value is null, so no order is sent and "0"
            // is returned.
            if (pair.Value == null)
                return "0";

            if (pair.Value.Rest.IsPrivate())
            {
                if (paramOfTransaction.TypeOrder == EnumTypeTransaction.NewOrder)
                {
                    // A new client id is generated for each order and returned to the caller; the
                    // order calls are not awaited, so the id comes back before the exchange
                    // replies.
                    var id = Guid.NewGuid().ToString();
                    if (!paramOfTransaction.IsMarketOrder)
                    {
                        // A plain limit order is the same for both markets. A post-only order uses
                        // GoodTillCrossing on futures and the LimitMaker type on spot.
                        if (!paramOfTransaction.IsPostOnly)
                        {
                            pair.Value.Rest.PlaceOrderAsync(paramOfTransaction.Symbol,
                                (paramOfTransaction.Operation == EnumOperation.Sell)
                                    ? CommexOrderSide.Sell
                                    : CommexOrderSide.Buy,
                                CommexOrderType.Limit,
                                paramOfTransaction.Quantity,
                                paramOfTransaction.Price, id);
                        }
                        else if (pair.Value.Rest.GetTypeMarket() == CommexTypeMarket.Futures)
                        {
                            pair.Value.Rest.PlaceOrderAsync(paramOfTransaction.Symbol,
                                (paramOfTransaction.Operation == EnumOperation.Sell)
                                    ? CommexOrderSide.Sell
                                    : CommexOrderSide.Buy,
                                Connector.CryptoExchanges.Commex.Enums.CommexOrderType.Limit,
                                paramOfTransaction.Quantity, paramOfTransaction.Price, id,
                                CommexTimeInForce.GoodTillCrossing);
                        }
                        else if (pair.Value.Rest.GetTypeMarket() == CommexTypeMarket.Spot)
                        {
                            pair.Value.Rest.PlaceOrderAsync(paramOfTransaction.Symbol,
                                (paramOfTransaction.Operation == EnumOperation.Sell)
                                    ? CommexOrderSide.Sell
                                    : CommexOrderSide.Buy,
                                CommexOrderType.LimitMaker,
                                paramOfTransaction.Quantity, paramOfTransaction.Price, id);
                        }
                    }

                    if (paramOfTransaction.IsMarketOrder)
                    {
                        if (pair.Value.Rest.GetTypeMarket() == CommexTypeMarket.Spot)
                        {
                            // A spot market order is sent as a limit order priced 1% past the last
                            // traded price, found in the table row for the symbol with class code
                            // "Commex (Spot)".
                            var paramModel = BaseTable.CurrentParamModelList.Find(x =>
                                x.Symbol.Equals(paramOfTransaction.Symbol) && x.ClassCode == "Commex (Spot)");

                            if (paramModel != null)
                            {
                                // Example: LastPrice 100 and Accuracy 2 give 101.00 for a buy and
                                // 99.01 for a sell (100 / 1.01 is about 99.0099).
                                var p = paramOfTransaction.Operation == EnumOperation.Sell
                                    ? Math.Round(paramModel.LastPrice / 1.01, paramModel.Accuracy)
                                    : Math.Round(paramModel.LastPrice * 1.01, paramModel.Accuracy);

                                pair.Value.Rest.PlaceOrderAsync(paramOfTransaction.Symbol,
                                    (paramOfTransaction.Operation == EnumOperation.Sell)
                                        ? CommexOrderSide.Sell
                                        : CommexOrderSide.Buy,
                                    CommexOrderType.Limit,
                                    paramOfTransaction.Quantity, p, id);
                            }
                            else
                            {
                                // With no table row, no order is placed and only a log entry is
                                // written; the generated id is still returned.
                                ConnectorLogger.WriteLog(new MessageModel()
                                {
                                    ActionName = "Commex (TransactionOrder)",
                                    ActionTime = DateTime.UtcNow,
                                    ExchangeName = "Commex (Spot)",
                                    Message = "Не найден ISecurity: " + paramOfTransaction.Symbol
                                });
                            }
                        }
                        else if (pair.Value.Rest.GetTypeMarket() == CommexTypeMarket.Futures)
                        {
                            // Futures market orders are sent as true market orders with no price
                            // and no time in force.
                            pair.Value.Rest.PlaceOrderAsync(paramOfTransaction.Symbol,
                                paramOfTransaction.Operation == EnumOperation.Sell
                                    ? CommexOrderSide.Sell
                                    : CommexOrderSide.Buy,
                                Connector.CryptoExchanges.Commex.Enums.CommexOrderType.Market,
                                paramOfTransaction.Quantity,
                                null, id, null);
                        }
                    }

                    return id;
                }

                if (paramOfTransaction.TypeOrder == EnumTypeTransaction.KillOrder)
                {
                    // The order number to cancel is converted to a 64-bit integer; the cancel is
                    // not awaited and the method returns "0".
                    pair.Value.Rest.CancelOrderAsync(paramOfTransaction.Symbol,
                        Convert.ToInt64(paramOfTransaction.OrderNumberForKill));
                }
            }
            else
            {
                // Orders sent to an account in public mode are only answered with a message and
                // return "0".
                _queueMessage.PostMessage($"Commex: {LanguageModel.GetString(LanguageBaseKeys.SendOnlyUsePrivateModeKey)}");
            }

            return "0";
        }
        #endregion

        #region Ордербук
        /// <summary>
        /// One storage instance shared by all connectors; new order books are registered there.
        /// </summary>
        private static readonly DataStorage dataStorage = DataStorage.Instance;

        public void UpdateGlass(Glass glass)
        {          
            count++;

            // Display depth comes from the number of buy levels: up to 12 gives 10, 13 to 42 gives
            // 20, 43 to 92 gives 50, more gives 100. Example: 30 buy levels give a depth of 20.
            glass.Deep = 10;

            if (glass.QuotationsBuy.Count > 12)
                glass.Deep = 20;

            if (glass.QuotationsBuy.Count > 42)
                glass.Deep = 50;

            if (glass.QuotationsBuy.Count > 92)
                glass.Deep = 100;

            var add = true;
            for (int i = 0; i < _glasses.Count; i++)
            {
                var gl = _glasses[i];

                // A book with the same symbol and class code is updated in place, so the object
                // registered with DataStorage stays the one that changes.
                if (gl != null && glass.Symbol == gl.Symbol && glass.ClassCode == gl.ClassCode)
                {
                    add = false;
                    // Only the stored book's own depth is filled; levels missing from the new data
                    // are zeroed, and extra incoming levels are not copied.
                    for (int ii = 0; ii < gl.Deep; ii++)
                    {
                        if (ii < glass.QuotationsBuy.Count)
                        {
                            ((GlassQuotation)gl.QuotationsBuy[ii]).Qty = glass.QuotationsBuy[ii].Qty;
                            ((GlassQuotation)gl.QuotationsBuy[ii]).Price = glass.QuotationsBuy[ii].Price;
                            ((GlassQuotation)gl.QuotationsBuy[ii]).IsBuy = true;
                        }
                        else
                        {
                            ((GlassQuotation)gl.QuotationsBuy[ii]).Qty = 0;
                            ((GlassQuotation)gl.QuotationsBuy[ii]).Price = 0;
                            ((GlassQuotation)gl.QuotationsBuy[ii]).IsBuy = true;
                        }

                        if (ii < glass.QuotationsSell.Count)
                        {
                            ((GlassQuotation)gl.QuotationsSell[ii]).Qty = glass.QuotationsSell[ii].Qty;

                            ((GlassQuotation)gl.QuotationsSell[ii]).Price = glass.QuotationsSell[ii].Price;


                        }
                        else
                        {
                            ((GlassQuotation)gl.QuotationsSell[ii]).Qty = 0;
                            ((GlassQuotation)gl.QuotationsSell[ii]).Price = 0;
                        }
                    }
                }
            }

            if (add)
            {


                // A new book is padded with empty quotations up to its depth on both sides, so
                // later in-place updates find an object at each level.
                for (int i = glass.QuotationsBuy.Count; i < glass.Deep; i++)
                {
                    glass.QuotationsBuy.Add(new GlassQuotation());
                }

                for (int i = glass.QuotationsSell.Count; i < glass.Deep; i++)
                {
                    glass.QuotationsSell.Add(new GlassQuotation());
                }



                _glasses.Add(glass);

                // Registers the new book with the main dispatcher; after this, only in-place
                // updates reach it.
                dataStorage.AddGlass(MainDispatcher, glass);
            }
        }
        #endregion
    }
}
