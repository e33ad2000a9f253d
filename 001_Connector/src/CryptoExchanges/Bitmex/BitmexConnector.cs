/*
 * Connects the terminal to the Bitmex exchange for market data and order routing. The constructor
 * builds a shared public socket, a public REST client and a message queue. Connect turns each
 * in-use terminal's settings into a REST-plus-socket wrapper per account and starts a two-second
 * timer; each tick runs Work on a BackgroundWorker. Work subscribes once per connection, refreshes
 * tickers every five minutes, applies queued symbol changes, reloads data after reconnects and
 * updates the connection status. Disconnect only raises the _unSubscribe flag, and the teardown
 * runs in the next Work pass or at the next Connect.
 */
using Adapter;
using Adapter.Logic;
using Adapter.Model;
using Connector.CryptoExchanges.Bitmex.Enums;
using Connector.CryptoExchanges.Bitmex.Interfaces;
using Connector.CryptoExchanges.Bitmex.Models;
using Connector.CryptoExchanges.Bitmex.Services;
using Connector.Enums;
using Connector.Logger;
using Connector.Logger.Models;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.Models;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using BelbeNor.Terminals;
using BelbeNor.UserConnector;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Threading;
using Bitmex.Net.Enums;
using BelbeNor.CommonSettings;
using BelbeNor.CommonSettings.Notice;

namespace Connector.CryptoExchanges.Bitmex
{
    public class BitmexConnector : AbstractTerminal
    {
        /// <summary>
        /// Singleton that receives each new order book from UpdateGlass.
        /// </summary>
        private static readonly DataStorage dataStorage = DataStorage.Instance;
        /// <summary>
        /// One queue shared by the public socket and by every account's REST and socket objects;
        /// Work starts it on the first pass and stops it on teardown.
        /// </summary>
        private QueueMessage _queueMessage;

        /// <summary>
        /// Pending subscriptions appended by BaseMon_OnChangeSymbols and drained by Work; every
        /// access locks on the list itself.
        /// </summary>
        private List<AvalibleInstrumentsModel> _addedSymbols { get; set; } = new List<AvalibleInstrumentsModel>();
        private List<AvalibleInstrumentsModel> _deletedSymbols { get; set; } = new List<AvalibleInstrumentsModel>();
        private bool _isConnectorPrivate;
        /// <summary>
        /// Set by Disconnect and cleared by the teardown branch of Work.
        /// </summary>
        private bool _unSubscribe;
        private bool _connected;
        /// <summary>
        /// Falls back to true when the terminal has no IsGetDealOrder setting; it is handed to each
        /// private REST client.
        /// </summary>
        private bool? _isGetDealOrder;
        private List<Task> tasksPrivateReconnected = new List<Task>();
        /// <summary>
        /// Keyed by a fresh GUID per account. The keys are never looked up; entries are only
        /// iterated, or searched by key and secret in TransactionOrder.
        /// </summary>
        private Dictionary<string, BitmexWrapper> _dictionaryConnectors { get; set; }
        /// <summary>
        /// Socket for public market data; the teardown replaces it, while _BitmexRest is never
        /// replaced.
        /// </summary>
        private BitmexSocket _BitmexSocket;
        private BitmexRest _BitmexRest;
        /// <summary>
        /// UTC time of the next ticker refresh. It starts at DateTime.MinValue, so the first Work
        /// pass refreshes at once.
        /// </summary>
        private DateTime _lastTime;
        /// <summary>
        /// True once an error has been reported; ConnectError stays silent while it is set, and a
        /// successful status step or Disconnect clears it.
        /// </summary>
        public bool SendMes;
        public string Error;
        /// <summary>
        /// A single field for all accounts, so when several terminals are in use the last one read
        /// in Connect decides order-book subscription.
        /// </summary>
        private bool? _isOrderBookConnect;
        /// <summary>
        /// Last in-use terminal seen by the status step of Work; TransactionOrder passes it to
        /// CalcTransaction.
        /// </summary>
        private ITerminalInfo _curTerminal;
        private BackgroundWorker _worker;
        private DispatcherTimer _dsTimer;

        private List<Glass> _glasses = new List<Glass>();
        private int count;

        /// <summary>
        /// The timer is created but not started, and its Tick handler is attached only in Connect.
        /// Symbol-change events are accepted from construction on and simply queue until Work runs.
        /// </summary>
        public BitmexConnector()
        {
            _dsTimer = new DispatcherTimer();
            NameUserAdapter = ExchangeName.Bitmex.ToString();
            UserConSetting = CreateUserConSetting();
            CommonConSetting.Add(new SettingUserCon { NameParam = "SortInstr", NameControl = "SortInstr", IsUseInstrumentSort = true });
            IsSupplyData = true;
            _queueMessage = new QueueMessage();
            _BitmexSocket = new BitmexSocket(new SocketPublicService(), _queueMessage, this);
            _BitmexRest = new BitmexRest(new RestPublicService());
            _dictionaryConnectors = new Dictionary<string, BitmexWrapper>();
            BaseMon.OnChangeSymbols += BaseMon_OnChangeSymbols;
        }

        /// <summary>
        /// Builds a fresh list on each call, so callers can edit the result without touching
        /// UserConSetting.
        /// </summary>
        public override List<SettingUserCon> GetUserConSetting()
        {
            return CreateUserConSetting();
        }

        /// <summary>
        /// Connect finds these entries by NameControl, the only fixed identifier here, since
        /// Description and NameParam are localized. ConnectorMode offers every ConnectionType name
        /// and defaults to Public.
        /// </summary>
        private List<SettingUserCon> CreateUserConSetting()
        {
            return new List<SettingUserCon>()
            {
                new() { Description = LanguageModel.GetString(LanguageTerminalKeys.PublicKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.PublicKey), NameControl = "PublicKey", IsStirng = true, ValueString = "" },
                new() { Description = LanguageModel.GetString(LanguageTerminalKeys.PrivateKey), NameParam = LanguageModel. GetString(LanguageTerminalKeys . PrivateKey), NameControl = "SecretKey", IsStirng = true, ValueString = "" },
                new() { Description = LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeDescriptionKey), NameParam = LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeKey), NameControl = "ConnectorMode", IsListString = true, ValueListString = new List<string>(Enum.GetValues<ConnectionType>().Select(x => x.ToString())), ValueString = ConnectionType.Public.ToString(), IsChangeAfterConnect = false },
                new() { Description = LanguageModel.GetString(LanguageTerminalKeys.TypeAccountDescriptionKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.TypeAccountKey), NameControl = "TypeAccount", IsListString = true, ValueListString=new List<string>{CryptoMarketType.Spot.ToString(), CryptoMarketType.Futures.ToString()  }, ValueString = "Спот", IsChangeAfterConnect = false },
                new() { Description = LanguageModel.GetString(LanguageTerminalKeys.IsGetOrderBookKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.IsGetOrderBookKey), NameControl = "IsOrderBook", IsBool = true, ValueBool = false, IsChangeAfterConnect = false },
            };
        }

        /// <summary>
        /// Only copies the changes into the pending lists. The network work happens later in Work,
        /// so the raiser of the event never waits on a subscription.
        /// </summary>
        private void BaseMon_OnChangeSymbols(List<AvalibleInstrumentsModel> addSymbols, List<AvalibleInstrumentsModel> delSymbols)
        {
            if (addSymbols.Any())
            {
                lock (_addedSymbols)
                    foreach (var addSymbol in addSymbols)
                    {
                        _addedSymbols.Add(addSymbol);
                    }
            }

            if (delSymbols.Any())
            {
                lock (_deletedSymbols)
                    foreach (var delSymbol in delSymbols)
                    {
                        _deletedSymbols.Add(delSymbol);
                    }
            }
        }

        /// <summary>
        /// Skips a tick while the previous pass is still running, so Work passes never overlap;
        /// RunWorkerAsync would throw on a busy worker.
        /// </summary>
        private void _dsTimer_Tick(object sender, EventArgs e)
        {
            if (!_worker.IsBusy)
            {
                _worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Runs on a pool thread and blocks on each async call with Wait. Exceptions reach the
        /// outer catch, so a failed pass is reported through ConnectError and retried on the next
        /// tick.
        /// </summary>
        private void Work(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The timer is stopped first so no new pass starts during teardown. The fresh
                // socket and empty dictionary make the next Connect start with no accounts and no
                // subscriptions, and the return skips the rest of the pass.
                if (_unSubscribe)
                {
                    _dsTimer.Stop();
                    _unSubscribe = false;
                    _queueMessage.StopHandlingQueue();
                    _BitmexSocket.UnsubscribeFromPublicAsync(AvalibleInstruments, _isOrderBookConnect.GetValueOrDefault()).Wait();
                    foreach (var keyValue in _dictionaryConnectors)
                    {
                        if (keyValue.Value.Socket.IsPrivate())
                        {
                            keyValue.Value.Socket.UnsubscribeFromUserDataAsync().Wait();
                        }
                    }
                    _BitmexSocket = new BitmexSocket(new SocketPublicService(), _queueMessage, this, _isOrderBookConnect.GetValueOrDefault());
                    _dictionaryConnectors = new Dictionary<string, BitmexWrapper>();
                    return;
                }

                // Runs until it succeeds once per connection. Disconnect resets _connected to
                // false, so the next Connect subscribes again.
                if (!_connected)
                {
                    // The queue is started before any subscription is made.
                    _queueMessage.StartHandlingQueueAsync(this);
                    _BitmexSocket.SubscribeToPublicAsync(AvalibleInstruments, _isOrderBookConnect.GetValueOrDefault()).Wait();

                    // Each private account adds two tasks, a socket subscription to user data and
                    // a REST load of user data. If any of them fails, WaitAll throws, _connected
                    // stays false, and the whole step, public subscription included, runs again on
                    // the next tick.
                    List<Task> tasks = new List<Task>();
                    foreach (var keyValue in _dictionaryConnectors)
                    {
                        if (keyValue.Value.Socket.IsPrivate())
                        {
                            tasks.Add(keyValue.Value.Socket.SubscribeToUserDataAsync());
                            tasks.Add(keyValue.Value.Rest.GetUserDataAsync(AvalibleInstruments, keyValue.Value.Rest.IsGetDealOder()));
                        }
                    }
                    Task.WaitAll(tasks.ToArray());
                    _connected = true;
                }

                // The next time is moved ahead before the unawaited refresh starts, so ticks
                // during the refresh do not start another. Resetting it to MinValue on failure
                // makes the next tick, about two seconds later, retry; after a success the refresh
                // waits five minutes.
                if (DateTime.UtcNow >= _lastTime)
                {
                    _lastTime = DateTime.UtcNow.AddMinutes(5);

                    Task.Run(() => { SetTicker(AvalibleInstruments); })
                        .ContinueWith(task =>
                        {
                            if (task.IsCanceled || task.IsFaulted)
                            {
                                _lastTime = DateTime.MinValue;
                            }
                        });
                }

                // Each list is snapshotted under its lock, and the network call runs outside it so
                // the event handler is not blocked. Deletions run before additions, so a symbol
                // removed and re-added in one pass ends up subscribed.
                List<AvalibleInstrumentsModel> deleted, added;
                lock (_deletedSymbols) deleted = _deletedSymbols.ToList();
                if (deleted.Any())
                {
                    _BitmexSocket.UnsubscribeFromPublicAsync(deleted, false).Wait();
                    // Only the applied entries are removed, so symbols queued meanwhile wait for
                    // the next pass.
                    lock (_deletedSymbols) _deletedSymbols.RemoveRange(0, deleted.Count);
                }
                lock (_addedSymbols) added = _addedSymbols.ToList();
                if (added.Any())
                {
                    _BitmexSocket.SubscribeToPublicAsync(added, _isOrderBookConnect.GetValueOrDefault()).Wait();
                    // The handler only appends, so the first added.Count entries are exactly the
                    // snapshot just subscribed.
                    lock (_addedSymbols) _addedSymbols.RemoveRange(0, added.Count);
                }

                //переподключение к публичным данным
                if (_BitmexSocket.ReconnectEndPublic)
                {
                    // After a public reconnect, history requests are repeated to cover the gap.
                    // IsConnect is restored only when no error is pending (SendMes is false).
                    _BitmexSocket.ReconnectEndPublic = false;
                    _BitmexSocket.LostConnectionPublic = false;
                    RepeatRequestHistory();
                    IsConnect = !SendMes;
                }

                // After a private reconnect, that account's user data is reloaded to fill the gap;
                // its flags are cleared once the reload is done.
                foreach (var connector in _dictionaryConnectors)
                {
                    if (connector.Value.Socket.ReconnectEnd)
                    {
                        // Each iteration's foreach variable is a new variable, so each task works
                        // on its own account. The reload passes true for the deal-order flag
                        // whatever the account's setting.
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
                    // All reloads finish before the status step below, and the list is then
                    // replaced so finished tasks are not waited on again.
                    Task.WaitAll(tasksPrivateReconnected.ToArray());
                    tasksPrivateReconnected = new List<Task>();
                }

                //загрузка данных для кэндл
                try
                {
                    // A candle-loading failure is reported here so the status step below still
                    // runs in this pass.
                    CheckLoadCandleForRobot();
                }
                catch (Exception ex)
                {
                    ConnectorLogger.WriteLog(new MessageModel()
                    {
                        ActionName = $"Try/Catch (Error)",
                        ActionTime = DateTime.UtcNow,
                        ExchangeName = string.Empty,
                        Message = ex.Message
                    });
                    ConnectError(ex);
                }


                // The status step. After Connect sets IsConnect to false, the first pass without a
                // lost public connection marks everything connected, posts the load-complete
                // message, clears Error and SendMes, and raises the connection event and alert.
                if (_BitmexSocket.LostConnectionPublic)
                {
                    IsConnect = false;
                }
                if (!IsConnect && !_BitmexSocket.LostConnectionPublic)
                {
                    IsConnect = true;
                    IsLoad = true;
                    _queueMessage.PostMessage("Bitmex: " + LanguageModel.GetString(LanguageBaseKeys.DataLoadCompletedKey));
                    foreach (var terminalInfo in ListTerminalInfo)
                    {
                        if (terminalInfo.IsUse)
                        {
                            // When several terminals are in use, the last one wins.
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
            catch (Exception exception)
            {
                ConnectError(exception);
            }
        }

        public override bool Connect()
        {
            // A teardown left pending by Disconnect runs now, before the new accounts are added, so it
            // neither wipes them nor stops the restarted timer.
            if (_unSubscribe) Task.Run(() => Work(null, null)).Wait();
            // Each in-use terminal is marked connected at once, while IsConnect stays false until
            // the status step of Work. The account body runs for each PublicKey setting that has a
            // value.
            _isConnectorPrivate = false;
            IsConnect = false;
            var bitmexTypeMarket = BitmexTypeMarket.Spot;

            foreach (var el in ListTerminalInfo)
            {
                if (el.IsUse)
                {
                    el.IsConnect = true;
                    el.Comment = "";
                    SetColor(el);

                    foreach (var setting in ((TerminalInfo)el).UserConSettings)
                    {
                        if (setting.NameControl == "PublicKey" && !string.IsNullOrEmpty(setting.ValueString))
                        {
                            // Replacing the collection keeps only the accounts built during this
                            // Connect.
                            el.AccountsPairs = new ObservableCollection<AccountsPair>();

                            el.AccountsString = el.Name + " (" + setting.ValueString + ")";

                            #region Настройки пользователя

                            // Settings are read by NameControl with null-safe access, so an absent
                            // entry gives null and falls to the defaults below.
                            var key = ((TerminalInfo)el).UserConSettings.FirstOrDefault(a => a.NameControl == "PublicKey")?.ValueString;
                            var secret = ((TerminalInfo)el).UserConSettings.FirstOrDefault(a => a.NameControl == "SecretKey")?.ValueString;
                            var typeAccount = ((TerminalInfo)el).UserConSettings.FirstOrDefault(a => a.NameControl == "TypeAccount")?.ValueString;
                            var connectionType = ((TerminalInfo)el).UserConSettings.FirstOrDefault(a => a.NameControl == "ConnectorMode")?.ValueString;
                            _isOrderBookConnect = ((TerminalInfo)el).UserConSettings.FirstOrDefault(a => a.NameControl == "IsOrderBook")?.ValueBool;
                            _isGetDealOrder = ((TerminalInfo)el).UserConSettings.FirstOrDefault(a => a.NameControl == "IsGetDealOrder")?.ValueBool;

                            connectionType ??= ConnectionType.Public.ToString();
                            _isOrderBookConnect ??= false;
                            _isGetDealOrder ??= true;

                            // An absent key or secret becomes a string built around a new GUID.
                            // Each account still gets a distinct value, stored in AccountsPair and
                            // matched in TransactionOrder.
                            key ??= $"TEST   {Guid.NewGuid()}";
                            secret ??= $"TEST   {Guid.NewGuid()}";


                            // Any mode other than Public counts as private.
                            if (connectionType != ConnectionType.Public.ToString())
                            {
                                _isConnectorPrivate = true;
                            }
                            else
                            {
                                _isConnectorPrivate = false;
                            }

                            // Only the exact Futures name selects futures; any other value, null
                            // included, gives Spot.
                            if (typeAccount == CryptoMarketType.Futures.ToString())
                            {
                                bitmexTypeMarket = BitmexTypeMarket.Futures;
                            }
                            else
                            {
                                bitmexTypeMarket = BitmexTypeMarket.Spot;
                            }



                            #endregion Настройки пользователя

                            #region Приватные данные / Публичные данные

                            if (_isConnectorPrivate)
                            {
                                // The REST and socket objects get separate BitmexSetting instances
                                // with the same key, secret and market.
                                _dictionaryConnectors.Add(Guid.NewGuid().ToString(),
                                    new BitmexWrapper(
                                        new BitmexRest(new RestPrivateService(new BitmexSetting(key, secret, bitmexTypeMarket)), _queueMessage, this, _isGetDealOrder.GetValueOrDefault()),
                                        new BitmexSocket(new SocketPrivateService(new BitmexSetting(key, secret, bitmexTypeMarket)), _queueMessage, this)));
                            }
                            else
                            {
                                // A public-mode account reports not private, so Work skips its
                                // user-data steps and TransactionOrder answers it with a message.
                                _dictionaryConnectors.Add(Guid.NewGuid().ToString(),
                                    new BitmexWrapper(new BitmexRest(new RestPublicService()), new BitmexSocket(new SocketPublicService(), _queueMessage, this)));
                            }

                            #endregion Приватные данные / Публичные данные

                            // Account and ClientCode carry the key and secret; TransactionOrder
                            // finds the wrapper by comparing them with GetKey and GetSecretKey.
                            el.AccountsPairs.Add(new AccountsPair()
                            {
                                Account = key,
                                ClientCode = secret,
                                IsCryptoExchange = true,
                                AccountClientCode = NameUserAdapter + ": " +
                                                    el.Name + " (" + setting.ValueString + ")"
                            });
                        }
                    }
                }
            }

            // A new worker is created on each Connect, and the Tick handler below reads the field,
            // so only this worker is used from now on.
            _worker = new BackgroundWorker();
            _worker.DoWork += Work;

            var dsTime = 2000;

            // Removing the handler before adding it keeps one subscription across repeated
            // Connects. A DispatcherTimer raises Tick on the dispatcher thread it belongs to.
            _dsTimer.Interval = TimeSpan.FromMilliseconds(dsTime);
            _dsTimer.Start();
            _dsTimer.Tick -= _dsTimer_Tick;
            _dsTimer.Tick += _dsTimer_Tick;

            // Always returns true; connection failures show up later through Work and
            // ConnectError.
            return true;
        }

        /// <summary>
        /// Only flags the teardown. The actual unsubscribe happens on the next Work pass, or at the
        /// next Connect if that comes first. Each step
        /// has its own try block so a failure in one does not skip the others.
        /// </summary>
        public override void Disconnect()
        {
            // True only when some in-use terminal was connected, so the disconnect alert fires
            // only for a stop the user could see.
            var userStop = false;

            try
            {
                //unsubscribe
                try
                {
                    foreach (var el in ListTerminalInfo)
                    {
                        if (el.IsUse)
                        {
                            if (el.IsConnect)
                                userStop = true;
                            el.IsConnect = false;

                            SetColor(el);
                            // Set only when at least one terminal is in use; otherwise no teardown
                            // is queued.
                            _unSubscribe = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ConnectorLogger.WriteLog(new MessageModel()
                    {
                        ActionName = $"Try/Catch (Error 1)",
                        ActionTime = DateTime.UtcNow,
                        ExchangeName = string.Empty,
                        Message = ex.Message
                    });
                    ConnectError(ex);
                }

                //disconnect
                try
                {
                    BaseMon.Raise_ConnectionResultEvent();
                }
                catch (Exception ex)
                {
                    ConnectorLogger.WriteLog(new MessageModel()
                    {
                        ActionName = $"Try/Catch (Error 2)",
                        ActionTime = DateTime.UtcNow,
                        ExchangeName = string.Empty,
                        Message = ex.Message
                    });
                    ConnectError(ex);
                }

                //notice disconnect
                try
                {
                    if (userStop) CommonLogic._commonFunction.Alert(EnumNotice.Disconnect);
                }
                catch (Exception ex)
                {
                    ConnectorLogger.WriteLog(new MessageModel()
                    {
                        ActionName = $"Try/Catch (Error 3)",
                        ActionTime = DateTime.UtcNow,
                        ExchangeName = string.Empty,
                        Message = ex.Message
                    });
                    ConnectError(ex);
                }


                IsConnect = false;
                IsLoad = false;
                SendMes = false;
                Error = "";
                // Clearing _connected makes the next Connect subscribe again.
                _connected = false;
                try
                {
                    RepeatRequestHistory();
                }
                catch (Exception ex)
                {
                    ConnectorLogger.WriteLog(new MessageModel()
                    {
                        ActionName = $"Try/Catch (Error 4)",
                        ActionTime = DateTime.UtcNow,
                        ExchangeName = string.Empty,
                        Message = ex.Message
                    });
                    ConnectError(ex);
                }
            }
            catch (Exception exception)
            {
                ConnectorLogger.WriteLog(new MessageModel()
                {
                    ActionName = $"Try/Catch (Error 5)",
                    ActionTime = DateTime.UtcNow,
                    ExchangeName = string.Empty,
                    Message = exception.Message
                });
                ConnectError(exception);
            }
        }

        /// <summary>
        /// Reports once per error cycle. The first failure raises the message and, if connected,
        /// marks in-use terminals disconnected, raises the event and alert, and clears IsConnect;
        /// later failures stay silent until SendMes is cleared.
        /// </summary>
        private void ConnectError(Exception ex)
        {
            if (!SendMes)
            {
                BaseMon.Raise_OnSomething($"{NameUserAdapter} - {LanguageModel.GetString(LanguageBaseKeys.ErrorKey)}: {ex.Message}");

                if (IsConnect)
                {
                    foreach (var el in ListTerminalInfo)
                    {
                        if (el.IsUse)
                        {
                            el.IsConnect = false;
                            // Error holds whatever text was last set on the connector; the
                            // successful status step resets it to an empty string.
                            el.Comment = Error;
                            SetColor(el);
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
        /// Blocks on the REST call. Exceptions propagate to the task started by Work, which then
        /// resets _lastTime for a retry.
        /// </summary>
        private void SetTicker(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            List<Securities> securities = _BitmexRest.GetTickersAsync(avalibleInstrumentsModels).GetAwaiter().GetResult().ToList();
            if (securities.Any())
            {
                foreach (var sInfo in securities)
                {
                    // The sort name is the base asset plus the market. A ClassCode of "Bitmex
                    // (Spot)" with BaseActive "XBT" gives "XBT (Spot)"; any other class code gives
                    // the "(Futures)" suffix.
                    AddSortInst(sInfo, sInfo.ClassCode == $"{NameUserAdapter} ({BitmexTypeMarket.Spot})" ? sInfo.BaseActive + $" ({BitmexTypeMarket.Spot})" : sInfo.BaseActive + $" ({BitmexTypeMarket.Futures})");
                }
            }
            else
            {
                // An empty ticker list is reported in the message queue and not treated as an
                // exception.
                _queueMessage.PostMessage(NameUserAdapter + ": " + LanguageModel.GetString(LanguageBaseKeys.ErrorDownloadedInstrumentKey));
            }
        }

        public override void ExecuteUserConnector(string path)
        {
            // Creates CommonLogic, whose _commonFunction Work and Disconnect use for alerts, then
            // loads tickers in the background without waiting.
            CommonLogic = new CommonLogic(this);
            Task.Run(() => { SetTicker(AvalibleInstruments); });
        }

        public override BelbeNor.Models.TimeFrameTransformModel.Candles GetHistoryData(AvalibleInstrumentsModel avalibleInstrument, EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd, int deep, ForeignInstrumentModel instr = null)
        {
            // Uses the shared public REST client and blocks until the klines are downloaded; 1000
            // is passed along with the date range.
            return _BitmexRest.DownloadKlinesAsync(avalibleInstrument, timeFrame, dateStart, dateEnd, 1000).GetAwaiter().GetResult();
        }

        public override void GetSymbolsSupplyData()
        {
        }

        /// <summary>
        /// A new list of four timeframes is built on each call.
        /// </summary>
        public override List<EnumTimeFrameDownLoad> GetTimeFramesSupplyData()
        {
            var timeFrames = new List<EnumTimeFrameDownLoad>()
                { EnumTimeFrameDownLoad.Day, EnumTimeFrameDownLoad.Hour1, EnumTimeFrameDownLoad.Minutes15, EnumTimeFrameDownLoad.Minutes1 };
            return timeFrames;
        }

        public override string TransactionOrder(ParamOfTransactionModel paramOfTransaction)
        {
            // CalcTransaction runs before any checks, even when no account matches.
            CalcTransaction(_curTerminal);

            // The account is found by key and secret; with no match the default pair has a null
            // Value and "0" is returned.
            var position = _dictionaryConnectors
                .FirstOrDefault(x =>
                    x.Value.Rest.GetKey() == paramOfTransaction.Account &&
                    x.Value.Rest.GetSecretKey() == paramOfTransaction.ClientCode);
            if (position.Value == null) return "0";

            if (position.Value.Rest.IsPrivate())
            {
                if (paramOfTransaction.TypeOrder == EnumTypeTransaction.NewOrder)
                {
                    // The GUID is passed as the order's id and returned to the caller. The place
                    // call is not waited on, so a returned id does not confirm that the exchange
                    // accepted the order.
                    string orderId = Guid.NewGuid().ToString();
                    if (!paramOfTransaction.IsMarketOrder)
                    {
                        if (paramOfTransaction.IsPostOnly == false || paramOfTransaction.IsPostOnly)
                        {
                            if (position.Value.Rest.GetTypeMarket() == BitmexTypeMarket.Futures)
                            {
                                position.Value.Rest.PlaceOrderAsync(paramOfTransaction.Symbol, paramOfTransaction.Operation == EnumOperation.Buy ? BitmexSide.Buy : BitmexSide.Sell, BitmexAlgoOrderType.Limit, orderId, paramOfTransaction.Quantity, paramOfTransaction.Price, BitmexTimeInforce.GoodTillCancel);
                            }
                            else if (position.Value.Rest.GetTypeMarket() == BitmexTypeMarket.Spot)
                            {
                                // Spot orders are sent under the ShortName of the instrument whose
                                // Symbol matches and whose class code is "Bitmex (Spot)", and an
                                // empty string is returned when none matches. Futures orders are
                                // sent under the symbol as given.
                                var instrument = BaseTable.CurrentParamModelList.FirstOrDefault(x => x.Symbol.Equals(paramOfTransaction.Symbol) && x.ClassCode == $"Bitmex (Spot)");
                                if (instrument == null)
                                {
                                    return "";
                                }
                                position.Value.Rest.PlaceOrderAsync(instrument.ShortName, paramOfTransaction.Operation == EnumOperation.Buy ? BitmexSide.Buy : BitmexSide.Sell, BitmexAlgoOrderType.Limit, orderId, paramOfTransaction.Quantity, paramOfTransaction.Price, BitmexTimeInforce.GoodTillCancel);
                            }
                        }
                    }

                    if (paramOfTransaction.IsMarketOrder)
                    {
                        if (position.Value.Rest.GetTypeMarket() == BitmexTypeMarket.Spot)
                        {
                            var instrument = BaseTable.CurrentParamModelList.FirstOrDefault(x => x.Symbol.Equals(paramOfTransaction.Symbol) && x.ClassCode == $"Bitmex (Spot)");
                            if (instrument == null)
                            {
                                return "";
                            }
                            // Spot market orders pass neither a price nor a time-in-force, while
                            // futures market orders still pass GoodTillCancel.
                            position.Value.Rest.PlaceOrderAsync(instrument.ShortName, paramOfTransaction.Operation == EnumOperation.Buy ? BitmexSide.Buy : BitmexSide.Sell, BitmexAlgoOrderType.Market, orderId, paramOfTransaction.Quantity, null, null);
                        }
                        else if (position.Value.Rest.GetTypeMarket() == BitmexTypeMarket.Futures)
                        {
                            position.Value.Rest.PlaceOrderAsync(paramOfTransaction.Symbol, paramOfTransaction.Operation == EnumOperation.Buy ? BitmexSide.Buy : BitmexSide.Sell, BitmexAlgoOrderType.Market, orderId, paramOfTransaction.Quantity, null, BitmexTimeInforce.GoodTillCancel);
                        }
                    }

                    return orderId;
                }
                else if (paramOfTransaction.TypeOrder == EnumTypeTransaction.KillOrder)
                {
                    // Cancels by the given order number without waiting for the result, and then
                    // returns "0".
                    if (position.Value.Rest.GetTypeMarket() == BitmexTypeMarket.Futures)
                    {
                        position.Value.Rest.CancelOrderAsync(paramOfTransaction.OrderNumberForKill, null);
                    }
                    else if (position.Value.Rest.GetTypeMarket() == BitmexTypeMarket.Spot)
                    {
                        position.Value.Rest.CancelOrderAsync(paramOfTransaction.OrderNumberForKill, null);
                    }
                }
            }
            else
            {
                // Accounts in public mode cannot trade, so only a message is posted and "0" is
                // returned.
                _queueMessage.PostMessage("Bitmex: " + LanguageModel.GetString(LanguageBaseKeys.SendOnlyUsePrivateModeKey));
            }

            return "0";
        }

        public void UpdateGlass(Glass glass)
        {
            count++;
            // Depth depends only on the bid count: up to 12 gives 10, 13–42 gives 20, 43–92 gives
            // 50, above 92 gives 100. For example, 30 bids gives a depth of 20.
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

            // Books are matched by Symbol and ClassCode. A match is updated in place, so the
            // object already handed to dataStorage changes and no new book is registered.
            bool addGlass = true;

            for (var i = 0; i < _glasses.Count; i++)
            {
                var storageGlass = _glasses[i];

                if (storageGlass != null)
                    if (glass.Symbol == storageGlass.Symbol && glass.ClassCode == storageGlass.ClassCode)
                    {
                        addGlass = false;

                        // Copies up to the stored book's Deep, which was fixed by its first
                        // snapshot. Levels missing from the new snapshot are zeroed, and levels
                        // beyond Deep are dropped: a book first seen with 10 bids later copies
                        // only the top 10 of 50.
                        for (int j = 0; j < storageGlass.Deep; j++)
                        {
                            if (j < glass.QuotationsBuy.Count)
                            {
                                ((GlassQuotation)storageGlass.QuotationsBuy[j]).Qty = glass.QuotationsBuy[j].Qty;
                                ((GlassQuotation)storageGlass.QuotationsBuy[j]).Price = glass.QuotationsBuy[j].Price;
                                ((GlassQuotation)storageGlass.QuotationsBuy[j]).IsBuy = true;
                            }
                            else
                            {
                                ((GlassQuotation)storageGlass.QuotationsBuy[j]).Qty = 0;
                                ((GlassQuotation)storageGlass.QuotationsBuy[j]).Price = 0;
                                ((GlassQuotation)storageGlass.QuotationsBuy[j]).IsBuy = true;
                            }

                            if (j < glass.QuotationsSell.Count)
                            {
                                ((GlassQuotation)storageGlass.QuotationsSell[j]).Qty = glass.QuotationsSell[j].Qty;
                                ((GlassQuotation)storageGlass.QuotationsSell[j]).Price = glass.QuotationsSell[j].Price;
                            }
                            else
                            {
                                ((GlassQuotation)storageGlass.QuotationsSell[j]).Qty = 0;
                                ((GlassQuotation)storageGlass.QuotationsSell[j]).Price = 0;
                            }
                        }
                    }
            }

            if (addGlass)
            {
                // Pads both sides with empty quotations up to Deep, so the in-place copy above can
                // index every level. A side already longer than Deep, such as 12 bids with a depth
                // of 10, keeps all its levels.
                for (int i = glass.QuotationsBuy.Count; i < glass.Deep; i++)
                {
                    glass.QuotationsBuy.Add(new GlassQuotation());
                }

                for (int i = glass.QuotationsSell.Count; i < glass.Deep; i++)
                {
                    glass.QuotationsSell.Add(new GlassQuotation());
                }

                _glasses.Add(glass);
                // Each Symbol and ClassCode pair is handed to dataStorage only here, on its first
                // snapshot.
                dataStorage.AddGlass(MainDispatcher, glass);
            }
        }
    }
}
