/*
 * Connects the terminal to HitBtc through the HitBtc.Net-based REST and socket clients. Connect
 * reads each used terminal's settings into one REST/socket pair per account, then starts a
 * two-second dispatcher timer whose ticks run Work on a BackgroundWorker whenever it is idle. Work
 * does the first public and private subscription, reloads tickers every five minutes, applies
 * symbol additions and removals queued by BaseMon's change event, reloads data after socket
 * reconnects and reports the connection state. Disconnect only raises a flag, which the next Work
 * pass turns into unsubscribing and rebuilding the clients. Orders go through the REST client
 * whose keys match the order's account, and UpdateGlass keeps one order book object per symbol and
 * class code.
 */
using Adapter;
using BelbeNor.CommonSettings.Notice;
using Adapter.Logic;
using Adapter.Model;
using Connector.Enums;
using Connector.Logger;
using Connector.Logger.Models;
using Connector.CryptoExchanges.HitBtc.Enums;
using Connector.CryptoExchanges.HitBtc.Models;
using PRIVALIN.Resources;
using HitBtc.Net.Enums;
using BelbeNor;
using Adapter.Logic;
using BelbeNor.Models;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using BelbeNor.Terminals;
using BelbeNor.UserConnector;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Connector.CryptoExchanges.HitBtc
{
    public class HitBtcConnector : AbstractTerminal
    {
        #region Поля
        /// <summary>
        /// Symbols that BaseMon's change event reports as added wait here until a Work pass
        /// subscribes to them; every access locks the list itself, because the handler and Work can
        /// touch it at the same time.
        /// </summary>
        private List<AvalibleInstrumentsModel> _addedSymbols { get; set; } = new List<AvalibleInstrumentsModel>();
        /// <summary>
        /// Symbols reported as removed wait here until a Work pass unsubscribes them, with the same
        /// locking as the added list.
        /// </summary>
        private List<AvalibleInstrumentsModel> _deletedSymbols { get; set; } = new List<AvalibleInstrumentsModel>();
        /// <summary>
        /// One message queue is shared by the public socket and every private client; Work starts
        /// its handling on the first pass and stops it at teardown.
        /// </summary>
        private QueueMessage _queueMessage;

        private bool _isConnectorPrivate;
        /// <summary>
        /// Set by Disconnect and consumed by the next Work pass (or by Connect if that comes
        /// first), which tears down the subscriptions and clears it again.
        /// </summary>
        private bool _unSubscribe = false;
        /// <summary>
        /// True once the first Work pass after Connect has finished subscribing; Disconnect sets it
        /// back to false so the next connection subscribes again.
        /// </summary>
        private bool _connected = false;
        /// <summary>
        /// Read from the IsGetDealOrder setting in Connect, defaulting to true, and handed to each
        /// private REST client.
        /// </summary>
        private bool? _isGetDealOrder;

        /// <summary>
        /// Holds the user-data reloads started after private reconnects; they are awaited and the
        /// list replaced within the same pass.
        /// </summary>
        private List<Task> tasksPrivateReconnected = new List<Task>();
        /// <summary>
        /// Public socket carrying market data for all instruments; it is replaced by a fresh
        /// instance at teardown.
        /// </summary>
        private HitBtcSocket _HitBtcSocket;
        /// <summary>
        /// Public REST client used for ticker lists and candle history, so it needs no account
        /// keys.
        /// </summary>
        private HitBtcRest _HitBtcRest;
        /// <summary>
        /// One REST/socket pair per account, keyed by a new GUID per account; Connect fills it and
        /// teardown replaces it with an empty map.
        /// </summary>
        private Dictionary<string, HitBtcWrapper> _dictionaryConnectors { get; set; }

        /// <summary>
        /// Время следующей выгрузки инструментов
        /// </summary>
        private DateTime _lastTime;
        /// <summary>
        /// Works as a latch: once ConnectError has reported an error it stays silent until a
        /// successful Work pass or Disconnect resets this.
        /// </summary>
        public bool SendMes = false;
        /// <summary>
        /// Text that ConnectError copies into each used terminal's Comment; cleared on a successful
        /// pass and on Disconnect.
        /// </summary>
        public string Error;
        /// <summary>
        /// Whether public subscriptions include order books; null before Connect and read as false
        /// through GetValueOrDefault.
        /// </summary>
        private bool? _isOrderBookConnect;
        /// <summary>
        /// The last used terminal that Work marked connected; TransactionOrder passes it to
        /// CalcTransaction.
        /// </summary>
        ITerminalInfo _curTerminal;
        BackgroundWorker _worker;
        DispatcherTimer _dsTimer = new DispatcherTimer();
        #endregion

        /// <summary>
        /// The public clients are built here rather than in Connect, so ticker loading and history
        /// downloads work before any connection. The symbol change handler is attached for the
        /// object's whole life, so changes are queued even while disconnected and applied by the
        /// first pass after the next Connect.
        /// </summary>
        public HitBtcConnector()
        {
            // Имя коннектора
            NameUserAdapter = ExchangeName.HitBtc.ToString();

            // Connect later finds these settings by their NameControl values, so the names in
            // CreateUserConSetting and the lookups in Connect must stay in step.
            UserConSetting = CreateUserConSetting();

            CommonConSetting.Add(new SettingUserCon()
            {
                NameParam = "SortInstr",
                NameControl = "SortInstr",
                IsUseInstrumentSort = true
            });

            IsSupplyData = true; // требуется подкачка данных 

            _queueMessage = new QueueMessage();
            _HitBtcSocket = new HitBtcSocket(new Services.SocketPublicService(), _queueMessage, this);
            _HitBtcRest = new HitBtcRest(new Services.RestPublicService());
            _dictionaryConnectors = new Dictionary<string, HitBtcWrapper>();

            BaseMon.OnChangeSymbols += BaseMon_OnChangeSymbols;
        }

        /// <summary>
        /// получить настройки ко
        /// </summary>
        /// <returns></returns>
        public override List<SettingUserCon> GetUserConSetting()
        {
            return CreateUserConSetting();
        }

        /// <summary>
        /// создать настройки для полей соединеия
        /// </summary>
        /// <returns></returns>
        private List<SettingUserCon> CreateUserConSetting()
        {
            // Builds a new list on every call. ConnectorMode offers every ConnectionType value and
            // starts at Public; account type and order book choice cannot be changed after
            // connecting.
            var resDefaultSetting = new List<SettingUserCon>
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
                    ValueListString = new List<string>
                    {
                        CryptoMarketType.Spot.ToString(),
                        CryptoMarketType.Futures.ToString(),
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

            return resDefaultSetting;
        }

        /// <summary>
        /// Entries are appended one by one under the matching lock; Work later applies and removes
        /// them, so a symbol can wait here across several passes if a pass fails.
        /// </summary>
        private void BaseMon_OnChangeSymbols(List<AvalibleInstrumentsModel> addSymbols, List<AvalibleInstrumentsModel> delSymbols)
        {
            if (addSymbols.Any())
            {
                foreach (var addSymbol in addSymbols)
                {
                    lock (_addedSymbols) _addedSymbols.Add(addSymbol);
                }
            }

            if (delSymbols.Any())
            {
                foreach (var delSymbol in delSymbols)
                {
                    lock (_deletedSymbols) _deletedSymbols.Add(delSymbol);
                }
            }
        }

        /// <summary>
        /// RunWorkerAsync throws while the worker is still running, so a pass that takes longer
        /// than the two-second interval makes later ticks skip instead of starting passes that
        /// overlap.
        /// </summary>
        private void _dsTimer_Tick(object sender, EventArgs e)
        {
            if (_worker.IsBusy == false)
            {
                _worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// One book per Symbol and ClassCode pair, registered with DataStorage when it first
        /// arrives and updated in place afterwards.
        /// </summary>
        private List<Glass> _glasses = new List<Glass>();
        int count;
        private readonly static DataStorage dataStorage = DataStorage.Instance;
        /// <summary>
        /// One pass of the connection loop on the worker thread. It either tears down and returns,
        /// or subscribes on the first pass, syncs tickers and symbol changes, handles reconnects,
        /// checks candles for robots and updates the connection state. Every async call is blocked
        /// on with Wait, so a pass does not end until its network work is done.
        /// </summary>
        private void Work(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (_unSubscribe)
                {
                    // Stopping the timer first means no new pass starts while the old
                    // subscriptions are being removed.
                    _dsTimer.Stop();
                    _unSubscribe = false;

                    _queueMessage.StopHandlingQueue();

                    // The current order-book flag is passed, so unsubscribing covers the same
                    // kinds of channels that subscribing used.
                    _HitBtcSocket.UnsubscribeFromPublicAsync(AvalibleInstruments, _isOrderBookConnect.GetValueOrDefault()).Wait();

                    // A fresh socket and an empty account map mean the next Connect starts from
                    // clean state and adds its accounts to an empty dictionary.
                    _HitBtcSocket = new HitBtcSocket(new Services.SocketPublicService(), _queueMessage, this, _isOrderBookConnect.GetValueOrDefault());
                    _dictionaryConnectors = new Dictionary<string, HitBtcWrapper>();

                    // Nothing else runs in this pass, and with the timer stopped no further pass
                    // runs until Connect starts it again.
                    return;
                }

                // The first pass after Connect subscribes to public data for all available
                // instruments; _connected is set once that pass completes and stays true until
                // Disconnect clears it, so a pass that throws is repeated.
                if (_connected == false)
                {
                    // Queue handling is started without awaiting, so it runs alongside this pass
                    // and the subscriptions that feed it.
                    _queueMessage.StartHandlingQueueAsync(this);

                    _HitBtcSocket.SubscribeToPublicAsync(AvalibleInstruments, _isOrderBookConnect.GetValueOrDefault()).Wait();

                    // Only accounts in private mode take part: each adds a socket user-data
                    // subscription and a REST user-data load, which run in parallel and are
                    // awaited together.
                    var tasksPrivate = new List<Task>();
                    foreach (var item in _dictionaryConnectors)
                    {
                        if (item.Value.Socket.IsPrivate())
                        {
                            tasksPrivate.Add(item.Value.Socket.SubscribeToUserDataAsync());
                            tasksPrivate.Add(item.Value.Rest.GetUserDataAsync(AvalibleInstruments, item.Value.Rest.IsGetDealOder()));
                        }
                    }
                    Task.WaitAll(tasksPrivate.ToArray());
                    _connected = true;

                }

                #region Работа с торгуемыми инструметами

                // _lastTime starts at DateTime.MinValue, so the first pass loads tickers. A load
                // started at time T sets the next one to T plus five minutes, and the passes in
                // between, about every two seconds, skip this block.
                if (DateTime.UtcNow >= _lastTime)
                {
                    _lastTime = DateTime.UtcNow.AddMinutes(5);
                    // The load is not awaited so the pass goes on. On failure the continuation
                    // resets _lastTime, and the next pass, about two seconds later, tries again.
                    _ = Task.Run(() => SetTicker(AvalibleInstruments))
                            .ContinueWith(task =>
                            {
                                // Если при выполнении произошла ошибка или задача отменена
                                if (task.IsCanceled || task.IsFaulted)
                                    _lastTime = DateTime.MinValue;
                            });
                }

                List<AvalibleInstrumentsModel> deleted, added;
                // The list is copied under the lock so the network call below runs without holding
                // it, which lets the change event keep adding entries.
                lock (_deletedSymbols) deleted = _deletedSymbols.ToList();
                if (deleted.Any())
                {
                    _HitBtcSocket.UnsubscribeFromPublicAsync(deleted, false).Wait();
                    // Only the applied entries are removed, so items added by the change event
                    // during the wait are kept for the next pass.
                    lock (_deletedSymbols) _deletedSymbols.RemoveRange(0, deleted.Count);
                }

                // Same snapshot-then-apply pattern as for removals, subscribing the new symbols
                // with the order-book flag.
                lock (_addedSymbols) added = _addedSymbols.ToList();
                if (added.Any())
                {
                    _HitBtcSocket.SubscribeToPublicAsync(added, _isOrderBookConnect.GetValueOrDefault()).Wait();
                    lock (_addedSymbols) _addedSymbols.RemoveRange(0, added.Count);
                }


                #endregion

                #region Проверка на разрыв соединения

                // After the public socket reconnects, both flags are cleared, candle history is
                // requested again and IsConnect is set directly. In that same pass the
                // announcement block below therefore does not run.
                if (_HitBtcSocket.ReconnectEndPublic == true)
                {
                    _HitBtcSocket.ReconnectEndPublic = false;
                    _HitBtcSocket.LostConnectionPublic = false;
                    RepeatRequestHistory();
                    IsConnect = true;
                }

                // After a private reconnect, that account's user data is reloaded to fill the gap;
                // its flags are cleared once the reload is done.
                foreach (var connector in _dictionaryConnectors)
                {
                    if (connector.Value.Socket.ReconnectEnd)
                    {
                        tasksPrivateReconnected.Add(Task.Run(() =>
                        {
                            connector.Value.Rest.GetUserDataAsync(AvalibleInstruments, true).Wait();
                            connector.Value.Socket.LostConnection = false;
                            connector.Value.Socket.ReconnectEnd = false;
                        }));
                    }
                }

                if (tasksPrivateReconnected.Any())
                {
                    // WaitAll blocks the pass until every reload finishes; the list is replaced
                    // only after they all succeed.
                    Task.WaitAll(tasksPrivateReconnected.ToArray());
                    tasksPrivateReconnected = new List<Task>();
                }

                #endregion


                try
                {
                    // Candle checks have their own try, so a failure there is logged and reported
                    // while the connection-state checks below still run.
                    CheckLoadCandleForRobot();
                }
                catch (Exception error)
                {
                    ConnectorLogger.WriteLog(new MessageModel { ActionName = $"Try/Catch (Error)", ActionTime = DateTime.UtcNow, ExchangeName = string.Empty, Message = error.Message });
                    ConnectError(error);
                }


                // A lost public connection marks the connector as disconnected; the block below
                // runs again once the flag is cleared.
                if (_HitBtcSocket.LostConnectionPublic)
                    IsConnect = false;

                // Runs whenever IsConnect is false while the public socket is not marked lost.
                // That happens on the first pass after Connect, which cleared IsConnect, or after
                // ConnectError cleared it. It marks the terminals connected and announces the
                // finished load.
                if (!IsConnect && !_HitBtcSocket.LostConnectionPublic)
                {
                    IsConnect = true;
                    IsLoad = true;
                    _queueMessage.PostMessage($"HitBtc: {LanguageModel.GetString(LanguageBaseKeys.DataLoadCompletedKey)}");

                    foreach (var item in ListTerminalInfo)
                    {
                        if (item.IsUse)
                        {
                            // With several used terminals, _curTerminal ends up as the last one in
                            // list order.
                            _curTerminal = item;
                            item.IsConnect = true;
                            item.Comment = "";
                            SetColor(item);
                        }
                    }
                    Error = "";
                    // Clearing SendMes re-arms ConnectError, so the next failure is reported
                    // again.
                    SendMes = false;

                    BaseMon.Raise_ConnectionResultEvent();
                    CommonLogic._commonFunction.Alert(EnumNotice.Connect);
                }
            }
            catch (Exception error)
            {
                // Any failure in the pass goes to ConnectError, and the next tick runs a new pass.
                ConnectError(error);
            }
        }

        /// <summary>
        /// Builds the account clients from every used terminal and restarts the timer-driven Work
        /// loop; subscribing happens later, in the first Work pass.
        /// </summary>
        public override bool Connect()
        {
            // A teardown left pending by Disconnect runs now, before the new accounts are added, so it
            // neither wipes them nor stops the restarted timer.
            if (_unSubscribe) Task.Run(() => Work(null, null)).Wait();
            _isConnectorPrivate = false;
            // IsConnect is cleared so the first successful Work pass runs the announcement block.
            IsConnect = false;

            foreach (var item in ListTerminalInfo)
            {
                if (item.IsUse)
                {
                    item.IsConnect = true;
                    item.Comment = "";
                    SetColor(item);

                    // Only a PublicKey setting with a non-empty value creates an account. A used
                    // terminal whose key is empty is still marked connected but adds no client
                    // pair.
                    foreach (var set in ((TerminalInfo)item).UserConSettings)
                    {
                        if (set.NameControl == "PublicKey" && !string.IsNullOrEmpty(set.ValueString))
                        {
                            item.AccountsPairs = new System.Collections.ObjectModel.ObservableCollection<AccountsPair>();
                            item.AccountsString = item.Name + " (" + set.ValueString + ")";
                            // The remaining values are looked up by NameControl in the same
                            // terminal's settings; any that are absent come back null and are
                            // given defaults below.
                            var pubKey = ((TerminalInfo)item).UserConSettings.FirstOrDefault(a => a.NameControl == "PublicKey")?.ValueString;
                            var secKey = ((TerminalInfo)item).UserConSettings.FirstOrDefault(a => a.NameControl == "SecretKey")?.ValueString;
                            var typeAccount = ((TerminalInfo)item).UserConSettings.FirstOrDefault(a => a.NameControl == "TypeAccount")?.ValueString;
                            var connectionType = ((TerminalInfo)item).UserConSettings.FirstOrDefault(a => a.NameControl == "ConnectorMode")?.ValueString;
                            // _isOrderBookConnect and _isConnectorPrivate are fields, so with
                            // several terminals the last one processed decides whether the shared
                            // public socket subscribes to order books.
                            _isOrderBookConnect = ((TerminalInfo)item).UserConSettings.FirstOrDefault(a => a.NameControl == "IsOrderBook")?.ValueBool;
                            _isGetDealOrder = ((TerminalInfo)item).UserConSettings.FirstOrDefault(a => a.NameControl == "IsGetDealOrder")?.ValueBool;
                            connectionType ??= ConnectionType.Public.ToString();
                            _isOrderBookConnect = _isOrderBookConnect.GetValueOrDefault(false);
                            // When the terminal has no IsGetDealOrder setting, deal and order
                            // loading defaults to on.
                            _isGetDealOrder ??= true;

                            pubKey ??= $"TEST   {Guid.NewGuid()}";
                            secKey ??= $"TEST   {Guid.NewGuid()}";

                            // Any mode other than Public counts as private.
                            if (connectionType != ConnectionType.Public.ToString())
                                _isConnectorPrivate = true;
                            else
                                _isConnectorPrivate = false;

                            // Any account type other than the Futures name, including null, gives
                            // the spot market.
                            bool isFutures = typeAccount == CryptoMarketType.Futures.ToString();

                            if (_isConnectorPrivate)
                            {
                                // The private REST and socket clients share one HitBtcSetting
                                // built from the keys and market type.
                                var setting = new HitBtcSetting(pubKey, secKey, isFutures ? HitBtcTypeMarket.Futures : HitBtcTypeMarket.Spot);
                                _dictionaryConnectors.Add(Guid.NewGuid().ToString(), new(new HitBtcRest(new Services.RestPrivateService(setting), _queueMessage, this, (bool)_isGetDealOrder), new HitBtcSocket(new Services.SocketPrivateService(setting), _queueMessage, this)));
                            }
                            else
                            {
                                // A public-mode account gets keyless clients. Work skips them when
                                // subscribing to user data, and TransactionOrder rejects them.
                                _dictionaryConnectors.Add(Guid.NewGuid().ToString(), new(new HitBtc.HitBtcRest(new Services.RestPublicService()), new HitBtcSocket(new Services.SocketPublicService(), _queueMessage, this)));
                            }
                            // The keys are stored as Account and ClientCode; TransactionOrder
                            // later finds the client by comparing these against GetKey and
                            // GetSecretKey.
                            item.AccountsPairs.Add(new AccountsPair
                            {
                                Account = pubKey,
                                ClientCode = secKey,
                                IsCryptoExchange = true,
                                AccountClientCode = NameUserAdapter + ": " + item.Name + " (" + set.ValueString + ")"
                            });
                        }
                    }
                }
            }

            // A new worker is created on each Connect, with Work as its only handler.
            _worker = new BackgroundWorker();
            _worker.DoWork += Work;
            int interval = 2000;
            _dsTimer.Interval = TimeSpan.FromMilliseconds(interval);
            _dsTimer.Start();
            // Removing the handler before adding it keeps exactly one Tick handler, however many
            // times Connect runs.
            _dsTimer.Tick -= _dsTimer_Tick;
            _dsTimer.Tick += _dsTimer_Tick;

            return true;
        }

        /// <summary>
        /// Only flags teardown; unsubscribing is done by the next Work pass, which needs the timer
        /// still running, or at the next Connect if that comes first.
        /// </summary>
        public override void Disconnect()
        {
            // Remembers whether any used terminal was actually connected, so the disconnect alert
            // sounds only then.
            bool isColor = false;

            try
            {
                try
                {
                    foreach (var item in ListTerminalInfo)
                    {
                        if (item.IsUse)
                        {
                            if (item.IsConnect)
                            {
                                isColor = true;
                            }

                            item.IsConnect = false;
                            SetColor(item);
                            // Teardown is flagged only when at least one terminal is in use; the
                            // Work pass or the next Connect performs it.
                            _unSubscribe = true;
                        }
                    }
                }
                catch (Exception error)
                {
                    ConnectorLogger.WriteLog(new MessageModel { ActionName = $"Try/Catch (Error 1)", ActionTime = DateTime.UtcNow, ExchangeName = string.Empty, Message = error.Message });

                    ConnectError(error);
                }

                // Each step has its own try, so a failure in one is logged and reported while the
                // later steps still run.
                try
                {
                    BaseMon.Raise_ConnectionResultEvent();
                }
                catch (Exception error)
                {
                    ConnectorLogger.WriteLog(new MessageModel { ActionName = $"Try/Catch (Error 2)", ActionTime = DateTime.UtcNow, ExchangeName = string.Empty, Message = error.Message });

                    ConnectError(error);
                }

                try
                {
                    if (isColor)
                    {
                        CommonLogic._commonFunction.Alert(EnumNotice.Disconnect);
                    }
                }
                catch (Exception error)
                {
                    ConnectorLogger.WriteLog(new MessageModel { ActionName = $"Try/Catch (Error 3)", ActionTime = DateTime.UtcNow, ExchangeName = string.Empty, Message = error.Message });

                    ConnectError(error);
                }

                IsConnect = false;
                IsLoad = false;
                SendMes = false;
                Error = "";
                // Clearing _connected makes the first pass after the next Connect redo the full
                // public and private subscription.
                _connected = false;

                try
                {
                    RepeatRequestHistory();
                }
                catch (Exception error)
                {
                    ConnectorLogger.WriteLog(new MessageModel { ActionName = $"Try/Catch (Error 4)", ActionTime = DateTime.UtcNow, ExchangeName = string.Empty, Message = error.Message });

                    ConnectError(error);
                }
            }
            catch (Exception error)
            {
                ConnectorLogger.WriteLog(new MessageModel { ActionName = $"Try/Catch (Error 5)", ActionTime = DateTime.UtcNow, ExchangeName = string.Empty, Message = error.Message });
                ConnectError(error);
            }
        }

        /// <summary>
        /// Reports only the first error since SendMes was last cleared; later errors are dropped
        /// until a successful pass or Disconnect resets the latch.
        /// </summary>
        private void ConnectError(Exception ex)
        {
            if (!SendMes)
            {
                BaseMon.Raise_OnSomething($"{NameUserAdapter} - {LanguageModel.GetString(LanguageBaseKeys.ErrorKey)}: {ex.Message}");

                // Terminals are marked disconnected, and the Disconnect alert raised, only when
                // the connector currently counts as connected; each terminal's Comment takes the
                // current Error text.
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
        /// устанавливаем тикер
        /// </summary>
        private void SetTicker(List<AvalibleInstrumentsModel>? avalibleInstrumentsModels)
        {
            // The ticker request is blocked on, so callers run this method through Task.Run; an
            // exception faults that task, which Work's continuation turns into a retry.
            var fetchTask = _HitBtcRest.GetTickersAsync().GetAwaiter().GetResult().ToList();
            {
                if (fetchTask.Any())
                {
                    foreach (var fetchTicker in fetchTask)
                    {
                        // Each ticker is grouped by market. For example, a ticker with ClassCode
                        // "HitBtc (Spot)" and BaseActive "BTC" is grouped as "BTC (Spot)", and any
                        // other class code puts it under the futures label.
                        AddSortInst(fetchTicker, fetchTicker.ClassCode == $"{NameUserAdapter} ({HitBtcTypeMarket.Spot})"
                                                    ? $"{fetchTicker.BaseActive} ({HitBtcTypeMarket.Spot})"
                                                    : $"{fetchTicker.BaseActive} ({HitBtcTypeMarket.Futures})");
                    }
                }
                else
                {
                    // An empty list is not a failure for Work's continuation, so the next attempt
                    // waits for the normal five-minute interval.
                    _queueMessage.PostMessage($"{NameUserAdapter}: {LanguageModel.GetString(LanguageBaseKeys.ErrorDownloadedInstrumentKey)}");
                }
            }
        }

        public override void ExecuteUserConnector(string path)
        {
            // CommonLogic is created here; Work and Disconnect use it to raise the connect and
            // disconnect alerts.
            CommonLogic = new CommonLogic(this);
            _ = Task.Run(() => SetTicker(AvalibleInstruments));
        }

        /// <summary>
        /// Запрос исторических данных
        /// </summary>
        public override Candles GetHistoryData(AvalibleInstrumentsModel avalibleInstrument, EnumTimeFrameDownLoad timeFrame,
            DateTime dateStart, DateTime dateEnd, int deep, ForeignInstrumentModel instr = null)
        {
            // The download is blocked on, so the caller's thread waits for the whole candle range.
            var candle = _HitBtcRest.DownloadKlinesAsync(avalibleInstrument, timeFrame, dateStart, dateEnd).GetAwaiter().GetResult();

            return candle;
        }

        /// <summary>
        /// Получить названия бумаг, с которых будет идти подкачка данных
        /// </summary>
        public override void GetSymbolsSupplyData()
        {
        }

        /// <summary>
        /// Получить интервалы, за которые требуется подкачать данные
        /// </summary>
        /// <returns></returns>
        public override List<EnumTimeFrameDownLoad> GetTimeFramesSupplyData()
        {
            // These are the time frames offered for data supply, from one minute up to one month.
            return new List<EnumTimeFrameDownLoad>
            {
                EnumTimeFrameDownLoad.Minutes1,
                EnumTimeFrameDownLoad.Minutes5,
                EnumTimeFrameDownLoad.Minutes15,
                EnumTimeFrameDownLoad.Minutes30,
                EnumTimeFrameDownLoad.Hour1,
                EnumTimeFrameDownLoad.Hour2,
                EnumTimeFrameDownLoad.Hour4,
                EnumTimeFrameDownLoad.Day,
                EnumTimeFrameDownLoad.Week,
                EnumTimeFrameDownLoad.Month
            };
        }

        public override string TransactionOrder(ParamOfTransactionModel paramOfTransaction)
        {
            CalcTransaction(_curTerminal);

            // The client is chosen by matching both keys against the order's Account and
            // ClientCode, which Connect stored in the AccountsPair.
            var client = _dictionaryConnectors.FirstOrDefault(x => x.Value.Rest.GetKey() == paramOfTransaction.Account
                                                                   && x.Value.Rest.GetSecretKey() == paramOfTransaction.ClientCode).Value;

            // "0" is returned when no account matches.
            if (client == null) return "0";

            if (!client.Rest.IsPrivate())
            {
                _queueMessage.PostMessage($"HitBtc: {LanguageModel.GetString(LanguageBaseKeys.SendOnlyUsePrivateModeKey)}");
                return "0";
            }

            // Spot orders go out with the symbol as listed, futures with the exchange symbol kept
            // in ShortName.
            var futures = client.Rest.GetTypeMarket() == HitBtcTypeMarket.Futures;
            var sec = BaseTable.CurrentParamModelList.FirstOrDefault(x => x.Symbol.Equals(paramOfTransaction.Symbol) && x.ClassCode == (futures ? "HitBtc (Futures)" : "HitBtc (Spot)"));
            if (sec == null)
                return "";

            if (paramOfTransaction.TypeOrder == EnumTypeTransaction.NewOrder)
            {
                // The client order id is made here and returned at once. Placement is not awaited,
                // so the returned id does not show whether the exchange accepted the order.
                var id = Guid.NewGuid().ToString();
                var side = paramOfTransaction.Operation == EnumOperation.Sell ? HitBtcSide.Sell : HitBtcSide.Buy;

                // Market orders carry no price; limit orders are good-till-cancel and pass the
                // post-only flag through.
                if (paramOfTransaction.IsMarketOrder)
                    _ = client.Rest.PlaceOrderAsync(sec.ShortName, side, HitBtcAlgoOrderType.Market, paramOfTransaction.Quantity, null, id);
                else
                    _ = client.Rest.PlaceOrderAsync(sec.ShortName, side, HitBtcAlgoOrderType.Limit, paramOfTransaction.Quantity, paramOfTransaction.Price,
                        id, HitBtcTimeInForce.GoodTillCancel, paramOfTransaction.IsPostOnly);

                return id;
            }

            if (paramOfTransaction.TypeOrder == EnumTypeTransaction.KillOrder)
                _ = client.Rest.CancelOrderAsync(sec.ShortName, paramOfTransaction.OrderNumberForKill);

            return "0";
        }

        /// <summary>
        /// Stores an incoming order book or copies it into the one already stored for the same
        /// symbol and class code, so the object registered with DataStorage is updated in place.
        /// </summary>
        public void UpdateGlass(Glass glass)
        {
            count++;

            // Depth depends only on the bid count: up to 12 bids gives 10, 13 to 42 gives 20, 43
            // to 92 gives 50, and more gives 100. For example, 45 bids gives a depth of 50.
            glass.Deep = 10;

            if (glass.QuotationsBuy.Count > 12) glass.Deep = 20;

            if (glass.QuotationsBuy.Count > 42) glass.Deep = 50;

            if (glass.QuotationsBuy.Count > 92) glass.Deep = 100;

            bool isAbsent = true;
            for (int i = 0; i < _glasses.Count; i++)
            {
                var findGlass = _glasses[i];
                if (findGlass is not null)
                {
                    if (glass.Symbol == findGlass.Symbol && glass.ClassCode == findGlass.ClassCode)
                    {
                        isAbsent = false;
                        // The copy runs to the stored book's depth, fixed when it first arrived.
                        // For example, with a stored depth of 20 and 15 new bids, levels 0 to 14
                        // are copied, levels 15 to 19 are zeroed, and any levels past 20 are
                        // dropped.
                        for (int j = 0; j < findGlass.Deep; j++)
                        {
                            if (j < glass.QuotationsBuy.Count)
                            {
                                ((GlassQuotation)findGlass.QuotationsBuy[j]).Qty = glass.QuotationsBuy[j].Qty;
                                ((GlassQuotation)findGlass.QuotationsBuy[j]).Price = glass.QuotationsBuy[j].Price;
                                ((GlassQuotation)findGlass.QuotationsBuy[j]).IsBuy = true;
                            }
                            else
                            {
                                ((GlassQuotation)findGlass.QuotationsBuy[j]).Qty = 0;
                                ((GlassQuotation)findGlass.QuotationsBuy[j]).Price = 0;
                                ((GlassQuotation)findGlass.QuotationsBuy[j]).IsBuy = true;
                            }

                            if (j < glass.QuotationsSell.Count)
                            {
                                ((GlassQuotation)findGlass.QuotationsSell[j]).Qty = glass.QuotationsSell[j].Qty;
                                ((GlassQuotation)findGlass.QuotationsSell[j]).Price = glass.QuotationsSell[j].Price;
                            }
                            else
                            {
                                ((GlassQuotation)findGlass.QuotationsSell[j]).Qty = 0;
                                ((GlassQuotation)findGlass.QuotationsSell[j]).Price = 0;
                            }
                        }
                    }
                }
            }

            // A first arrival is padded with empty quotations up to its depth, so later in-place
            // copies can index every level up to that depth. It is then stored and registered with
            // DataStorage on the main dispatcher.
            if (isAbsent)
            {
                // выравниваем глубину в стакане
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
    }
}
