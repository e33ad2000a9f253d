/*
 * Bridges one or more Tinkoff Invest API accounts into the terminal's common connection model.
 * Connect builds one TinkoffWrapper per used account that has a token and starts a two-second
 * DispatcherTimer. Each tick runs Work on a BackgroundWorker if none is running. Work subscribes
 * market data, loads account data, applies queued symbol changes and recovers lost streams. Public
 * market data, instrument lists and candle history always go through the first wrapper in the
 * dictionary. Private wrappers serve account data and orders, which TransactionOrder picks by
 * matching the account string to a wrapper's token. Disconnect only sets a flag, and the next Work
 * or Connect does the teardown.
 */
using Adapter.Model;
using Connector.Logger;
using Connector.Tinkoff.Models;
using Connector.Tinkoff.Enums;
using Tinkoff.InvestApi.V1;
using Adapter.Logic;
using ETS;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.CommonSettings.Notice;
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
using Adapter;
using Connector.Enums;
using EnumTimeFrameDownLoad = BelbeNor.EnumTimeFrameDownLoad;

namespace Connector.Tinkoff
{
    /// <summary>
    /// Коннектор Тинькофф
    /// </summary>
    public class TinkoffConnector : AbstractTerminal
    {
        #region Fields

        #region Private fields

        /// <summary>
        /// Order-book flag read from the IsOrderBook setting in Connect and reset to false there
        /// when missing. Each account overwrites it, so the last used account with a token decides
        /// it for every public subscription made with the ! operator in Work.
        /// </summary>
        private bool? _isOrderBookConnect = false;
        /// <summary>
        /// Scratch value for the account being processed in Connect; each wrapper's setting key
        /// keeps its own copy as IsPrivateConnect.
        /// </summary>
        private bool _isConnectorPrivate;

        /// <summary>
        /// Операция по отписке
        /// </summary>
        private bool _unSubscribe;
        // проверка на подключение к терминалу
        private bool _connected;

        /// <summary>
        /// Shared storage into which UpdateGlass registers each order book the first time its
        /// symbol and class code appear.
        /// </summary>
        private static readonly DataStorage dataStorage = DataStorage.Instance;

        /// <summary>
        /// Set by ConnectError after it reports an error, so later failures stay silent; a
        /// successful first Work pass and Disconnect both clear it.
        /// </summary>
        public bool SendMes;
        public string Error = "";

        /// <summary>
        /// Symbols queued by ChangesSymbols for subscription; Work snapshots and drains it under a
        /// lock on the list itself.
        /// </summary>
        private List<AvalibleInstrumentsModel> addedSymbols = new();
        /// <summary>
        /// Symbols queued by ChangesSymbols for unsubscription, drained by Work the same way as the
        /// added list.
        /// </summary>
        private List<AvalibleInstrumentsModel> deletedSymbols = new();

        #region Используемые поля

        /// <summary>
        /// Текущий терминал
        /// </summary>
        private ITerminalInfo _curTerminal;

        /// <summary>
        /// Время последнего обновления тикеров
        /// </summary>
        private DateTime _lastDay = DateTime.UtcNow.AddDays(-1);

        /// <summary>
        /// Воркер создания контактов с сервером
        /// </summary>
        private BackgroundWorker _worker = new();

        /// <summary>
        /// DispatcherTimer для обработки основного потока
        /// </summary>
        private DispatcherTimer _dsTimer = new();

        /// <summary>
        /// Очередь вывода сообщений
        /// </summary>
        private QueueMessage _queueMessage = new();

        #endregion

        #endregion

        #region Internal fields

        /// <summary>
        /// One wrapper per account, keyed by its connection settings. Work replaces it with an
        /// empty dictionary on teardown, so Connect must run again before any data flows.
        /// </summary>
        private Dictionary<TinkoffConnectorSetting,TinkoffWrapper> _dictionaryConnectors { get; set; }
        #endregion

        #endregion

        /// <summary>
        /// Offset in seconds that GetServerTime adds to UTC now; nothing in this class assigns it.
        /// </summary>
        public double _difTime;
        #region Public members
        /// <summary>
        /// Конструктор Коннектора Tinkoff
        /// </summary>
        public TinkoffConnector()
        {
            // The adapter name also prefixes messages and each account's AccountClientCode built
            // in Connect.
            NameUserAdapter = ExchangeName.Tinkoff.ToString();
            UserConSetting = CreateUserConSetting();
            // Adds a common setting with instrument sorting enabled, alongside the per-account
            // settings.
            CommonConSetting.Add(new SettingUserCon
            {
                NameParam = "SortInstr",
                NameControl = "SortInstr",
                IsUseInstrumentSort = true
            });
            IsSupplyData = true;

            // Fresh per instance; Connect adds to it and Work may swap it for a new empty one.
            _dictionaryConnectors = new Dictionary<TinkoffConnectorSetting, TinkoffWrapper>();

            addedSymbols = new List<AvalibleInstrumentsModel>();
            deletedSymbols = new List<AvalibleInstrumentsModel>();
            
            // Symbol changes can arrive from other threads, so the handler only queues them and
            // Work applies them on its next pass.
            BaseMon.OnChangeSymbols += ChangesSymbols;
        }

        /// <summary>
        /// Метод добавления и удаления тикеров
        /// </summary>
        /// <param name="addSymbols"></param>
        /// <param name="delSymbols"></param>
        private void ChangesSymbols(List<AvalibleInstrumentsModel> addSymbols, List<AvalibleInstrumentsModel> delSymbols)
        {
            // Empty lists are skipped, but a null list makes Any throw, so callers must pass
            // non-null lists.
            if (addSymbols.Any())
            {
                // Locking on the list itself matches the locks Work takes when it snapshots and
                // trims the queue.
                lock (addedSymbols) addedSymbols.AddRange(addSymbols);

            }

            if (delSymbols.Any())
            {
                lock (deletedSymbols) deletedSymbols.AddRange(delSymbols);
            }
        }

        /// <summary>
        /// Копия UserConSetting
        /// </summary>
        /// <returns></returns>
        public override List<SettingUserCon> GetUserConSetting()
        {
            // Builds a new list each call, so callers can change the result without touching
            // another account's settings.
            return CreateUserConSetting();
        }

        /// <summary>
        /// Копия UserConSetting
        /// </summary>
        /// <returns></returns>
        private List<SettingUserCon> CreateUserConSetting()
        {
            // Four settings; Connect reads them back by their NameControl values Token,
            // ConnectorMode, TypeAccount and IsOrderBook, so those strings must stay in step.
            var userConSetting = new List<SettingUserCon>
            {
                new()
                {
                    // The token setting; Connect only creates a wrapper for an account whose token
                    // value is non-empty.
                    Description = LanguageModel.GetString(LanguageTerminalKeys.PrivateKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.PrivateKey),
                    NameControl = "Token",
                    IsStirng = true,
                    ValueString = ""
                },
                new()
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeDescriptionKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeKey),
                    NameControl = "ConnectorMode",
                    IsListString = true,
                    ValueListString = new List<string>(Enum.GetValues<ConnectionType>().Select(x => x.ToString())),
                    ValueString = ConnectionType.Public.ToString(),
                    IsChangeAfterConnect = false
                },
                new()
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.TypeAccountDescriptionKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.TypeAccountKey),
                    NameControl = "TypeAccount",
                    IsListString = true,
                    ValueListString = new() { CryptoMarketType.Spot.ToString(), CryptoMarketType.Futures.ToString(), CryptoMarketType.Option.ToString() },
                    ValueString = CryptoMarketType.Spot.ToString(),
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

            return userConSetting;
        }

        /// <summary>
        /// Метод выполняемый при подключении
        /// </summary>
        public override bool Connect()
        {
            // A teardown left pending by Disconnect runs now, before the new accounts are added, so it
            // neither wipes them nor stops the restarted timer.
            if (_unSubscribe) Task.Run(() => Work(null, null)).Wait();
            // Cleared so that the first successful Work pass after this connect raises the
            // connection event and the load-completed message.
            IsConnect = false;
            TinkoffTypeMarket typeMarket = TinkoffTypeMarket.Share;
            // Only used terminals with a non-empty Token setting get a wrapper. A used terminal
            // without one is still marked connected but adds nothing to the dictionary.
            foreach (var item in ListTerminalInfo)
            {
                if (item.IsUse)
                {
                    item.IsConnect = true;
                    item.Comment = "";
                    SetColor(item);
                    foreach (var setting in ((TerminalInfo)item).UserConSettings)
                    {
                        if (setting.NameControl == "Token" && !string.IsNullOrEmpty(setting.ValueString))
                        {
                            // Each account gets one AccountsPair. Work relies on the token being
                            // at index 0 when it swaps in the real account id.
                            item.AccountsPairs = new();
                            item.AccountsString = item.Name + " (" + setting.ValueString + ")";
                            string keysTinkoff = ((TerminalInfo)item).UserConSettings.FirstOrDefault(a => a.NameControl == "Token")?.ValueString;
                            string connectMode = ((TerminalInfo)item).UserConSettings.FirstOrDefault(a => a.NameControl == "TypeAccount")?.ValueString;
                            string connectType = ((TerminalInfo)item).UserConSettings.FirstOrDefault(a => a.NameControl == "ConnectorMode")?.ValueString;
                            // ValueBool is null when no IsOrderBook setting exists; the next lines
                            // default it to false.
                            _isOrderBookConnect = ((TerminalInfo)item).UserConSettings.FirstOrDefault(a => a.NameControl == "IsOrderBook")?.ValueBool;
                            if (connectType == null)
                                connectType = ConnectionType.Public.ToString();
                            _isOrderBookConnect ??= false;
                            if (keysTinkoff==null)
                                keysTinkoff = $"TEST   {Guid.NewGuid()}";
                            // Any mode other than Public counts as private, which enables account
                            // data and orders for this wrapper.
                            if (connectType != ConnectionType.Public.ToString())
                            {
                                _isConnectorPrivate = true;
                            }
                            else
                            {
                                _isConnectorPrivate = false;
                            }
                            // TypeAccount maps Futures to Future, Option to Option, and anything
                            // else, including a missing value, to Share.
                            if (connectMode == CryptoMarketType.Futures.ToString())
                                typeMarket = TinkoffTypeMarket.Future;
                            else if (connectMode == CryptoMarketType.Option.ToString())
                                typeMarket = TinkoffTypeMarket.Option;
                            else
                                typeMarket = TinkoffTypeMarket.Share;
                            
                            // The token is stored as the key's Token so that TransactionOrder can
                            // find this wrapper from the Account on an order request.
                            _dictionaryConnectors.Add(new TinkoffConnectorSetting()
                            {
                                NameConnector = item.Name,
                                IsPrivateConnect = _isConnectorPrivate,
                                Token = keysTinkoff,
                                Market = typeMarket
                            }, new TinkoffWrapper(keysTinkoff, _queueMessage, this, _isConnectorPrivate));
                            
                            // ClientCode starts as the token. For private wrappers Work later
                            // replaces it with the account id fetched from the API.
                            item.AccountsPairs.Add(new AccountsPair
                            {
                                Account = keysTinkoff,
                                ClientCode = keysTinkoff,
                                IsCryptoExchange = false,
                                AccountClientCode = NameUserAdapter + ": " + item.Name + " (" + setting.ValueString + ")"
                            });
                        }
                    }
                }
            }

            // A new worker per connect. The timer only starts it when it is idle, so Work passes
            // never overlap.
            _worker = new BackgroundWorker();
            _worker.DoWork += Work;

            // Two seconds between ticks, e.g. 2 * 1000 = 2000 ms.
            var time = 1000 * 2;
            _dsTimer.Interval = TimeSpan.FromMilliseconds(time);
            _dsTimer.Start();
            _dsTimer.Tick += _dsTimer_Tick;

            return true;
        }

        /// <summary>
        /// Метод выполняемый воркером
        /// </summary>
        private void Work(object sender, DoWorkEventArgs e)
        {
            // Every exception from any stage, including those from the blocking waits, goes to
            // ConnectError. The next tick simply retries.
            try
            {
                // Disconnect only raises this flag. The teardown happens here on the next worker
                // run, or at the next Connect if that comes first: the timer stops, the message
                // queue stops, and all wrappers are dropped, so a new Connect must rebuild them.
                if (_unSubscribe)
                {
                    // Stopping the timer ends the ticks, so no further Work pass runs until
                    // Connect starts it again.
                    _dsTimer.Stop();
                    _unSubscribe = false;
                    _queueMessage.StopHandlingQueue();
                    // Dropping the wrappers makes every later "Any" check fail, so history,
                    // tickers and orders return empty results until Connect rebuilds them.
                    _dictionaryConnectors = new Dictionary<TinkoffConnectorSetting, TinkoffWrapper>();
                    return;
                }

                // One-time setup per connection. _connected is set only when this block completes,
                // so a pass that throws repeats it, and is cleared by Disconnect, so reconnecting
                // after a disconnect repeats it too.
                if (!_connected)
                {
                    // The message queue must run before SetTicker and the subscriptions post their
                    // status messages.
                    _queueMessage.StartHandlingQueueAsync(this);

                    var tasks = new List<Task>();

                    // Instruments are loaded before subscribing, so tickers and sort groups exist
                    // for incoming data.
                    SetTicker(AvalibleInstruments);
                    ActivateSymbol();

                    // All market data is subscribed through the first wrapper only, whatever its
                    // mode. Blocking here keeps account setup from starting before the
                    // subscription finishes.
                    if (_dictionaryConnectors.Any())
                    {
                        var firstConnector = _dictionaryConnectors.First();
                        firstConnector.Value.SubscribeToPublicAsync(AvalibleInstruments.Select(x => new TinkoffRequestModel
                            {
                                InstrumentUid = x.Security.Isin,
                                Symbol = x.Symbol,
                            }),_isOrderBookConnect!.Value)
                            .Wait();
                    }

                    // Account setup runs only for private wrappers. Public ones supply market data
                    // only through the first entry.
                    foreach (var tw in _dictionaryConnectors)
                    {
                        if (tw.Key.IsPrivateConnect)
                        {
                            // The account id must be known before it is copied into ClientCode
                            // below and before user data is requested.
                            tw.Value.GetAccountIdAsync().GetAwaiter().GetResult();
                            
                            // Matches the terminal whose first account is this wrapper's token and
                            // replaces its ClientCode with the real account id.
                            for (int i = 0; i < ListTerminalInfo.Count; i++)
                            {
                                if (ListTerminalInfo[i].AccountsPairs.Count > 0)
                                {
                                    if (ListTerminalInfo[i].AccountsPairs[0].Account == tw.Key.Token)
                                    {
                                        ListTerminalInfo[i].AccountsPairs[0].ClientCode = tw.Value._accountId;
                                    }
                                }
                            }
                            
                            // User data loads run in parallel and are awaited together below; the
                            // trade subscription is started without waiting.
                            tasks.Add(tw.Value.GetUserDataAsync());
                            tw.Value.SubscribeUserTradeAsync();
                        }
                    }
                    // Setup counts as finished only after all user-data loads complete. If any
                    // fails, the exception skips the next line and the block reruns on the next
                    // tick.
                    Task.WaitAll(tasks.ToArray());
                    _connected = true;
                }

                // Runs after setup, which already set _lastDay through SetTicker, so it does not
                // reload tickers again on the day of connecting.
                GetTickersOnceDay();
                
                // Удаление подписок на инструменты
                List<AvalibleInstrumentsModel> deleted, added;
                // Snapshot under the lock so that the network call below runs without holding it.
                lock (deletedSymbols) deleted = deletedSymbols.ToList();
                // With no wrappers the queue is kept as is and retried on a later pass.
                if (deleted.Any() && _dictionaryConnectors.Any())
                {
                    var firstConnector = _dictionaryConnectors.First();
                    // Unsubscribing also goes through the first wrapper, with the same order-book
                    // flag used to subscribe.
                    firstConnector.Value.UnsubscribeFromPublicAsync(deleted.Select(x=>new TinkoffRequestModel
                        {
                            InstrumentUid = x.Security.Isin,
                            Symbol = x.Symbol,
                        }),_isOrderBookConnect!.Value)
                        .Wait();
                    // Only the entries sent are removed; symbols ChangesSymbols adds from other
                    // threads meanwhile wait for the next pass.
                    lock (deletedSymbols) deletedSymbols.RemoveRange(0, deleted.Count);
                }
                
                // Подключение добавленных инструментов без перезагрузки
                lock (addedSymbols) added = addedSymbols.ToList();
                // Added symbols subscribe without a reconnect; like deletions, they stay queued
                // while there are no wrappers.
                if (added.Any() && _dictionaryConnectors.Any())
                {
                    var firstConnector = _dictionaryConnectors.First();
                    firstConnector.Value.SubscribeToPublicAsync(added.Select(x=>new TinkoffRequestModel
                        {
                            InstrumentUid = x.Security.Isin,
                            Symbol = x.Symbol,
                        }),_isOrderBookConnect!.Value)
                        .Wait();
                    // Trims only the snapshot's count from the front, so symbols queued during the
                    // call stay for the next pass.
                    lock (addedSymbols) addedSymbols.RemoveRange(0, added.Count);
                }
                
                // Runs on every pass, after subscriptions are current.
                CheckLoadCandleForRobot();

                // Runs once per connection, on the first pass to reach here without an exception,
                // since Connect and ConnectError clear IsConnect.
                if (!IsConnect)
                {
                    IsConnect = true;
                    IsLoad = true;
                    _queueMessage.PostMessage("Tinkoff: " + LanguageModel.GetString(LanguageBaseKeys
                        .DataLoadCompletedKey));
                    foreach (var item in ListTerminalInfo)
                    {
                        if (item.IsUse)
                        {
                            // The last used terminal becomes the one TransactionOrder passes to
                            // CalcTransaction.
                            _curTerminal = item;
                            item.IsConnect = true;
                            item.Comment = "";
                            SetColor(item);
                        }
                    }

                    // Clearing SendMes lets ConnectError report the next failure again.
                    Error = "";
                    SendMes = false;

                    BaseMon.Raise_ConnectionResultEvent();
                    CommonLogic._commonFunction.Alert(EnumNotice.Connect, null);
                }

                // Recovery from a dropped stream. The wrapper sets IsLostConnection, and this
                // block rebuilds the public streams, resubscribes every instrument and reloads
                // account data.
                if (_dictionaryConnectors.Any())
                {
                    if (_dictionaryConnectors.First().Value.IsLostConnection)
                    {
                        // Cleared before the rebuild, so a failure during it goes to ConnectError
                        // and is not retried by this block unless the wrapper sets the flag again.
                        _dictionaryConnectors.First().Value.IsLostConnection = false;
                        _dictionaryConnectors.First().Value.InitPublicStreams();
                        _dictionaryConnectors.First().Value.SubscribeToPublicAsync(AvalibleInstruments.Select(x => new TinkoffRequestModel
                            {
                                InstrumentUid = x.Security.Isin,
                                Symbol = x.Symbol,
                            }),_isOrderBookConnect!.Value)
                            .Wait();
                        // Repeats the private account setup from the one-time block, but leaves
                        // the terminals' ClientCode values as they are.
                        var tasks = new List<Task>();
                        foreach (var tw in _dictionaryConnectors)
                        {
                            if (tw.Key.IsPrivateConnect)
                            {
                                tw.Value.GetAccountIdAsync().GetAwaiter().GetResult();
                                tasks.Add(tw.Value.GetUserDataAsync());
                                tw.Value.SubscribeUserTradeAsync();
                            }
                        }
                        Task.WaitAll(tasks.ToArray());
                    }
                }
            }
            catch (Exception ex)
            {
                // Reports the failure and may mark the terminals disconnected. The timer keeps
                // running, so the next pass tries again.
                ConnectError(ex);
            }
        }
        
        /// <summary>
        /// Метод сбрасывающий тикеры в день
        /// </summary>
        private void GetTickersOnceDay()
        {
            // Compares only the day of the month. _lastDay starts one day back, e.g. a start on
            // the 6th compares 6 with 5 and reloads.
            if (DateTime.UtcNow.Day != _lastDay.Day)
            {
                // Set before the reload starts, so the next ticks do not launch another reload
                // while this one is running.
                _lastDay = DateTime.UtcNow;
                // Обновление тикеров однократно в день
                Task.Run(() =>
                    {
                        // Runs off the worker thread, so the current Work pass continues with the
                        // instruments already loaded.
                        SetTicker(AvalibleInstruments);
                    }).
                    ContinueWith((task) =>
                    {
                        // Обнуление даты если загрузка тикеров прошла некорректно
                        if (task.IsCanceled || task.IsFaulted)
                        {
                            // A failed reload resets the date so that a later pass with a
                            // different day number starts another one.
                            _lastDay = DateTime.MinValue;
                        }
                    });
            }
        }
        
        /// <summary>
        /// Метод обновления тикеров
        /// </summary>
        private void SetTicker(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            // With no wrappers nothing is loaded and _lastDay stays as it was.
            if (_dictionaryConnectors.Any())
            {
                // The first wrapper fetches the instruments for the given list, and the call
                // blocks until they arrive.
                var securitiesForUpdate = _dictionaryConnectors.First().Value.GetInStruments(avalibleInstrumentsModels).GetAwaiter()
                    .GetResult()
                    .ToList();
                
                foreach (var securities in securitiesForUpdate)
                {
                    // Each instrument is filed under its class code for sorting, whether or not
                    // its ticker already exists.
                    AddSortInst(securities,securities.ClassCode);
                    // Tickers are keyed by symbol. An existing entry is kept as is, so a later
                    // reload adds new symbols but does not update known ones.
                    if (!TinkoffDataTickersModel.Tickers.ContainsKey(securities.Symbol))
                    {
                        TinkoffDataTickersModel.Tickers.Add(securities.Symbol, new TinkoffTickersModel
                        {
                            Symbol = securities.Symbol,
                            ClassCode = securities.ClassCode,
                            InstrumentUid = securities.Isin
                        });
                    }
                }
                
                // Marks today's update as done, which also covers the load made during setup.
                _lastDay = DateTime.UtcNow;
                _queueMessage.PostMessage($"{NameUserAdapter} {LanguageModel.GetString(LanguageBaseKeys.DownloadedInstrumentKey)}: {securitiesForUpdate.Count}");
            }
        }

        /// <summary>
        /// Метод выполняемый при ошибки
        /// </summary>
        /// <param name="ex"></param>
        private void ConnectError(Exception ex)
        {
            // Reports once per failure streak; later errors are dropped until SendMes is cleared
            // by a successful pass or by Disconnect.
            if (!SendMes)
            {
                BaseMon.Raise_OnSomething($"{NameUserAdapter} - {LanguageModel.GetString(LanguageBaseKeys.ErrorKey)}: {ex.Message}");
                // Terminals are only marked disconnected if the connection had already been
                // announced, so a failure during setup only posts the error.
                if (IsConnect)
                {
                    foreach (var item in ListTerminalInfo)
                    {
                        if (item.IsUse)
                        {
                            item.IsConnect = false;
                            // Shows the current Error text as the terminal's comment.
                            item.Comment = Error;
                            SetColor(item);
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
        /// Метод таймера выполняемый воркером
        /// </summary>
        private void _dsTimer_Tick(object sender, EventArgs e)
        {
            // A tick that finds the worker still running is skipped, so a slow pass delays the
            // next one instead of running in parallel with it.
            if (!_worker.IsBusy)
                _worker.RunWorkerAsync();
        }

        /// <summary>
        /// Метод выполняемый при отключении
        /// </summary>
        public override void Disconnect()
        {
            // Set when at least one used terminal was connected, so the disconnect alert fires
            // only in that case.
            var isDiscon = false;
            foreach (var item in ListTerminalInfo)
            {
                if (item.IsUse)
                {
                    if (item.IsConnect)
                    {
                        isDiscon = true;
                    }

                    item.IsConnect = false;
                    SetColor(item);
                    // The teardown flag is set only if some terminal is in use; with none,
                    // wrappers and the timer are left as they are.
                    _unSubscribe = true;
                }
            }
            BaseMon.Raise_ConnectionResultEvent();

            if (isDiscon)
                CommonLogic._commonFunction.Alert(EnumNotice.Disconnect, null);
            IsConnect = false;
            IsLoad = false;
            SendMes = false;
            Error = "";
            // Clearing this makes the next Work pass after a new Connect redo the one-time setup.
            _connected = false;

            RepeatRequestHistory();
        }
        #endregion

        /// <summary>
        /// Метод соответствующий включению робота
        /// </summary>
        /// <param name="path">Путь до робота</param>
        public override void ExecuteUserConnector(string path)
        {
            // Work and ConnectError raise their connect and disconnect alerts through the
            // CommonLogic built here for this terminal.
            CommonLogic = new(this);
        }

        /// <summary>
        /// Candles come from the first wrapper, and the call blocks on its result. With no
        /// wrappers, for instance after a teardown, an empty Candles is returned.
        /// </summary>
        public override Candles GetHistoryData(AvalibleInstrumentsModel symbol, EnumTimeFrameDownLoad timeFrame,
            DateTime dateStart, DateTime dateEnd, int deep, ForeignInstrumentModel instr = null)
        {
            if (_dictionaryConnectors.Any())
            {
                var res = _dictionaryConnectors.First().Value
                    .DownloadCandlesAsync(symbol,timeFrame,dateStart,dateEnd).Result;
                return res;

            }

            return new Candles();
        }

        /// <summary>
        /// Метод получения времени с сервера
        /// </summary>
        /// <returns></returns>
        public override DateTime GetServerTime()
        {
            // Server time is local UTC shifted by _difTime seconds, e.g. an offset of 1.5 gives
            // UtcNow plus 1.5 s. The result is also kept in TimeServer.
            TimeServer = DateTime.UtcNow.AddSeconds(_difTime);

            return TimeServer;
        }

        /// <summary>
        ///  Получить список бумаг, которые можно скачать и список бумаг, которые можно скачать совместно
        /// </summary>
        public override void GetSymbolsSupplyData()
        {
        }

        /// <summary>
        /// Получить список таймфреймов, которые можно скачать
        /// </summary>
        public override List<EnumTimeFrameDownLoad> GetTimeFramesSupplyData()
        {
            // Eleven timeframes, from one minute to one month, in a new list on each call.
            return new()
            {
                EnumTimeFrameDownLoad.Minutes1,
                EnumTimeFrameDownLoad.Minutes2,
                EnumTimeFrameDownLoad.Minutes3,
                EnumTimeFrameDownLoad.Minutes10,
                EnumTimeFrameDownLoad.Minutes15,
                EnumTimeFrameDownLoad.Minutes30,
                EnumTimeFrameDownLoad.Hour1,
                EnumTimeFrameDownLoad.Hour2,
                EnumTimeFrameDownLoad.Hour4,
                EnumTimeFrameDownLoad.Day,
                EnumTimeFrameDownLoad.Month
            };
        }

        /// <summary>
        /// Picks the wrapper whose token equals the order's Account, which is how Connect filled
        /// AccountsPair.Account. Returns a new Guid as the order number for private wrappers, and
        /// "0" when no wrapper matches or the wrapper is public.
        /// </summary>
        public override string TransactionOrder(ParamOfTransactionModel paramOfTransaction)
        {
            // Runs for every request, even when no wrapper matches the account.
            CalcTransaction(_curTerminal);
            var item = _dictionaryConnectors.FirstOrDefault(x=>x.Key.Token==paramOfTransaction.Account);
            if (item.Key!=null)
            {
                 
                // Public wrappers cannot trade; only they get the message below, while an unknown
                // account returns "0" without one.
                if (item.Key.IsPrivateConnect)
                {
                    // The same Guid is passed as the order id and returned as the order number, so
                    // callers can link the two.
                    string numberGuid = Guid.NewGuid().ToString();
                    if (paramOfTransaction.TypeOrder == EnumTypeTransaction.NewOrder)
                    {
                        if (!paramOfTransaction.IsMarketOrder)
                        {
                            // Quantity is converted with Convert.ToInt64, which rounds to the
                            // nearest integer, halves to even.
                            item.Value.PlaceOrderAsync(paramOfTransaction.Symbol,numberGuid,paramOfTransaction.Operation==EnumOperation.Buy?TinkoffDirectionRalleTia.Buy:TinkoffDirectionRalleTia.Sell,TinkoffOrderType.Limit,Convert.ToInt64(paramOfTransaction.Quantity),Convert.ToDecimal(paramOfTransaction.Price));
                        }
                        else
                        {
                            // Market orders omit the price and use the same rounding of quantity
                            // as limit orders.
                            item.Value.PlaceOrderAsync(paramOfTransaction.Symbol,numberGuid,paramOfTransaction.Operation==EnumOperation.Buy?TinkoffDirectionRalleTia.Buy:TinkoffDirectionRalleTia.Sell,TinkoffOrderType.Market,Convert.ToInt64(paramOfTransaction.Quantity));
                        }
                    }
                    // A kill request cancels the given order id but still returns the freshly made
                    // Guid.
                    if (paramOfTransaction.TypeOrder==EnumTypeTransaction.KillOrder)
                    {
                        item.Value.CancelOrderAsync(paramOfTransaction.OrderNumberForKill);
                    }

                    return numberGuid;
                }
                _queueMessage.PostMessage(item.Key.NameConnector + ": " + LanguageModel.GetString(LanguageBaseKeys.SendOnlyUsePrivateModeKey));
            }
            return "0";
        }

        private int count;

        /// <summary>
        /// Обновление стакнов  
        /// </summary>
        public void UpdateGlass(Glass glass)
        {
            count++;
            // Depth follows the bid count: up to 12 gives 10, 13 to 42 gives 20, 43 to 92 gives
            // 50, more gives 100. For example 30 bids give 20. The ask count is not used.
            glass.Deep = 10;
            if (glass.QuotationsBuy.Count>12) glass.Deep = 20;
            if (glass.QuotationsBuy.Count>42) glass.Deep = 50;
            if (glass.QuotationsBuy.Count>92) glass.Deep = 100;
                bool isAdd = true;
            // An order book already stored for the same symbol and class code is updated in place,
            // so anything holding the stored Glass sees the new levels.
            foreach (var gl in _glasses)
            {
                if (gl != null && glass.Symbol == gl.Symbol && 
                    glass.ClassCode == gl.ClassCode)
                {
                    isAdd = false;
                    // Copies up to the stored book's depth, not the incoming one. Levels missing
                    // from the update are zeroed, e.g. 8 new bids into depth 10 leave levels 8 and
                    // 9 at zero.
                    for (var i = 0; i < gl.Deep; i++)
                    {
                        // Relies on the stored lists holding at least Deep entries, which the
                        // padding below provides when the book is first added.
                        if (i < glass.QuotationsBuy.Count)
                        {
                            (gl.QuotationsBuy[i] as GlassQuotation).Qty = glass.QuotationsBuy[i].Qty;
                            (gl.QuotationsBuy[i] as GlassQuotation).Price = glass.QuotationsBuy[i].Price;
                            (gl.QuotationsBuy[i] as GlassQuotation).IsBuy = true;
                        }
                        else
                        {
                            (gl.QuotationsBuy[i] as GlassQuotation).Qty = 0;
                            (gl.QuotationsBuy[i] as GlassQuotation).Price = 0;
                            (gl.QuotationsBuy[i] as GlassQuotation).IsBuy = true;
                        }
                        
                        if (i < glass.QuotationsSell.Count)
                        {
                            (gl.QuotationsSell[i] as GlassQuotation).Qty = glass.QuotationsSell[i].Qty;
                            (gl.QuotationsSell[i] as GlassQuotation).Price = glass.QuotationsSell[i].Price;
                        }
                        else
                        {
                            (gl.QuotationsSell[i] as GlassQuotation).Qty = 0;
                            (gl.QuotationsSell[i] as GlassQuotation).Price = 0;
                        }
                    }
                }
            }

            // A new book is padded with empty quotations up to its depth on both sides, then
            // stored and registered once with the data storage.
            if (isAdd)
            {
                // Adds nothing when there are already as many bids as the depth, e.g. 12 bids with
                // depth 10.
                for (int i = glass.QuotationsBuy.Count; i < glass.Deep; i++)
                {
                    glass.QuotationsBuy.Add(new GlassQuotation());
                }
                for (int i = glass.QuotationsSell.Count;  i < glass.Deep; i++)
                {
                    glass.QuotationsSell.Add( new GlassQuotation());
                }
                _glasses.Add(glass);
                
                dataStorage.AddGlass(MainDispatcher, glass);
            }
        }

        /// <summary>
        /// Order books registered so far, one per symbol and class code, searched on each update.
        /// </summary>
        private List<Glass> _glasses = new();
        
    }
}
