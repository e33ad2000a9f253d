/*
 * Connects the trading terminal to the BitMart exchange and keeps that link running. Connect reads
 * each used terminal's settings into one private wrapper per account, all sharing one message
 * queue. It then starts a 2000 ms dispatcher timer whose ticks run Work on a BackgroundWorker.
 * Work does the first subscription and the teardown that Disconnect asks for. It also refreshes
 * tickers every five minutes, applies symbol changes queued by the change handler, and turns the
 * sockets' reconnect and lost-connection flags into connection status. UpdateGlass merges
 * order-book snapshots into stored glasses, and TransactionOrder sends orders through the wrapper
 * whose key and secret match the order's account and client code.
 */
using Adapter.Model;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Threading;
using Adapter;
using Connector.CryptoExchanges.BitMart.Enums;
using Connector.CryptoExchanges.BitMart.Models;
using Connector.Enums;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.CommonSettings.Notice;
using BelbeNor.Models;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using BelbeNor.Terminals;
using BelbeNor.UserConnector;
using Logic = Adapter.Logic;
using System;
using System.Threading.Tasks;
using BitMart.BitMart.Net.Enums;

namespace Connector.CryptoExchanges.BitMart
{
    public class BitMartConnector : AbstractTerminal
    {
        /// <summary>
        /// Shared storage instance; UpdateGlass registers each newly seen glass with it on the main
        /// dispatcher.
        /// </summary>
        private static readonly DataStorage dataStorage = DataStorage.Instance;

        /// <summary>
        /// Created in the constructor with only the queue and this terminal. It serves public
        /// channels, tickers and history, and its socket flags decide IsConnect.
        /// </summary>
        private BitMartWrapper _publicBitMartWrapper { get; set; }
        /// <summary>
        /// Filled by Connect with one wrapper per public-key setting of a used terminal. The
        /// teardown in Work replaces it with an empty dictionary.
        /// </summary>
        private Dictionary<BitMartConnectorSetting, BitMartWrapper> _dictionaryConnectors { get; set; }

        /// <summary>
        /// Symbols added through BaseMon; the change handler appends under a lock and Work drains
        /// them.
        /// </summary>
        private List<AvalibleInstrumentsModel> _addedSymbols { get; set; } =
            new List<AvalibleInstrumentsModel>();

        /// <summary>
        /// Symbols removed through BaseMon, handled the same way as the added list.
        /// </summary>
        private List<AvalibleInstrumentsModel> _deletedSymbols { get; set; } =
            new List<AvalibleInstrumentsModel>();

        /// <summary>
        /// One queue shared by the public wrapper and every private wrapper. Work starts it on the
        /// first pass after Connect, and the teardown stops it.
        /// </summary>
        private QueueMessage _queueMessage;

        /// <summary>
        /// Holds the mode of the terminal Connect handled last; each connector setting copies it
        /// when created.
        /// </summary>
        private bool _isConnectorPrivate;
        /// <summary>
        /// Set by Disconnect. The next Work pass, or the start of Connect, runs the teardown and
        /// clears it.
        /// </summary>
        private bool _unSubscribe;
        /// <summary>
        /// Stays false until Work has finished the first subscription. Disconnect resets it so the
        /// next connection subscribes again.
        /// </summary>
        private bool _connected;
        /// <summary>
        /// Reload tasks for private sockets that reconnected, started and awaited within the same
        /// Work pass.
        /// </summary>
        private List<Task> tasksPrivateReconnected = new List<Task>();
        /// <summary>
        /// UTC time when tickers are next due. It starts at DateTime.MinValue, so the first pass
        /// refreshes at once, and a failed refresh sets it back to MinValue to retry on the next
        /// pass.
        /// </summary>
        private DateTime _lastTime;
        /// <summary>
        /// Set by ConnectError so an error is reported only once, until a successful connection or
        /// Disconnect clears it.
        /// </summary>
        public bool SendMes;
        /// <summary>
        /// ConnectError copies it into each used terminal's Comment; a successful connection and
        /// Disconnect reset it to empty.
        /// </summary>
        public string Error;

        /// <summary>
        /// Null until Connect reads the order-book setting, which falls back to false.
        /// </summary>
        private bool? _isOrderBookConnect;
        /// <summary>
        /// The last used terminal that Work marked connected; TransactionOrder passes it to
        /// CalcTransaction.
        /// </summary>
        private ITerminalInfo _curTerminal;
        private BackgroundWorker _worker;
        private DispatcherTimer _dsTimer;
        /// <summary>
        /// Deal-order flag read by Connect, falling back to true when no setting holds it.
        /// </summary>
        private bool? _isGetDealOrder;
        /// <summary>
        /// Glasses already registered; later snapshots for the same symbol and class code update
        /// these objects in place.
        /// </summary>
        private List<Glass> _glasses = new List<Glass>();
        private int count;

        public BitMartConnector()
        {
            // The timer's interval and Tick handler are set only in Connect, so nothing runs
            // before a connection.
            _dsTimer = new DispatcherTimer();

            NameUserAdapter = ExchangeName.BitMart.ToString();
            UserConSetting = CreateUserConSetting();
            CommonConSetting.Add(new SettingUserCon
            {
                NameParam = "SortInstr",
                NameControl = "SortInstr",
                IsUseInstrumentSort = true
            });
            IsSupplyData = true;

            _queueMessage = new QueueMessage();
            // The public wrapper is built without keys; Connect builds the keyed wrappers per
            // account.
            _publicBitMartWrapper = new BitMartWrapper(_queueMessage, this);
            _dictionaryConnectors = new Dictionary<BitMartConnectorSetting, BitMartWrapper>();
            // Symbol changes can arrive at any time; the handler only queues them for the next
            // Work pass.
            BaseMon.OnChangeSymbols += BaseMon_OnChangeSymbols;
        }

        public override List<SettingUserCon> GetUserConSetting()
        {
            // Builds a fresh list on each call, so callers never share or change the setting
            // objects kept in UserConSetting.
            return CreateUserConSetting();
        }

        /// <summary>
        /// Connect finds these entries by NameControl and reads their values. Connector mode
        /// defaults to Public, account type offers only Spot, and the order-book flag defaults to
        /// false. Mode, account type and order book are marked not changeable after connecting.
        /// </summary>
        private List<SettingUserCon> CreateUserConSetting()
        {
            return new List<SettingUserCon>
            {
                new SettingUserCon
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.PublicKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.PublicKey),
                    NameControl = nameof(TerminalInfo.PublicKey),
                    IsStirng = true,
                    ValueString = ""
                },
                new SettingUserCon
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.PrivateKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.PrivateKey),
                    NameControl = nameof(TerminalInfo.SecretKey),
                    IsStirng = true,
                    ValueString = ""
                },
                new SettingUserCon
                {
                    Description = "Memo",
                    NameParam = "Memo",
                    NameControl = nameof(TerminalInfo.APIMemo),
                    IsStirng = true,
                    ValueString = ""
                },
                new SettingUserCon
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeDescriptionKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeKey),
                    NameControl = nameof(TerminalInfo.ConnectorMode),
                    IsListString = true,
                    ValueListString = new List<string>(Enum.GetValues<ConnectionType>().Select(x => x.ToString())),
                    ValueString = ConnectionType.Public.ToString(),
                    IsChangeAfterConnect = false
                },
                new SettingUserCon
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.TypeAccountDescriptionKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.TypeAccountKey),
                    NameControl = nameof(TerminalInfo.TypeAccount),
                    IsListString = true,
                    ValueListString = new List<string>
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
                    NameControl = nameof(TerminalInfo.IsOrderBook),
                    IsBool = true,
                    ValueBool = false,
                    IsChangeAfterConnect = false
                }
            };
        }

        /// <summary>
        /// Only appends to the pending lists, each item under its own lock. Work removes a prefix
        /// of exactly the size it copied, so entries appended while Work runs stay queued for the
        /// next pass.
        /// </summary>
        private void BaseMon_OnChangeSymbols(List<AvalibleInstrumentsModel> addSymbols,
            List<AvalibleInstrumentsModel> delSymbols)
        {
            if (addSymbols.Any())
            {
                foreach (var sym in addSymbols)
                {
                    lock (_addedSymbols) _addedSymbols.Add(sym);
                }
            }

            if (delSymbols.Any())
            {
                foreach (var sym in delSymbols)
                {
                    lock (_deletedSymbols) _deletedSymbols.Add(sym);
                }
            }
        }

        /// <summary>
        /// Runs on the dispatcher thread every tick. A tick that finds the previous Work still
        /// running is dropped, so passes never overlap and the worker's fields are touched by one
        /// pass at a time.
        /// </summary>
        private void _dsTimer_Tick(object sender, EventArgs e)
        {
            if (!_worker.IsBusy)
            {
                _worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Each pass does its steps in order: a pending teardown (which returns early), the first
        /// subscription, the ticker refresh, deleted and then added symbols, reconnect handling and
        /// finally the connection status. Any exception goes to ConnectError, and the next tick
        /// tries again.
        /// </summary>
        private void Work(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The teardown stops the timer first so no further pass starts. It then stops the
                // queue and unsubscribes the public wrapper and each private wrapper, blocking
                // until each finishes, and drops all wrappers so the next Connect starts empty.
                if (_unSubscribe)
                {
                    _dsTimer.Stop();
                    _unSubscribe = false;
                    _queueMessage.StopHandlingQueue();
                    _publicBitMartWrapper.UnsubscribeAll().GetAwaiter().GetResult();
                    foreach (var connector in _dictionaryConnectors)
                    {
                        if (connector.Key.IsPrivateConnect)
                        {
                            connector.Value.UnsubscribeAll().GetAwaiter().GetResult();
                        }
                    }
                    _dictionaryConnectors = new Dictionary<BitMartConnectorSetting, BitMartWrapper>();

                    return;
                }

                // The first pass after Connect starts the queue, subscribes public channels and,
                // for private connectors, subscribes and loads user data. If any private task
                // fails, WaitAll throws before _connected is set, so the next pass repeats the
                // whole subscription.
                if (!_connected)
                {
                    _queueMessage.StartHandlingQueueAsync(this);
                    _publicBitMartWrapper.SubscribeToPublicChannels(AvalibleInstruments, _isOrderBookConnect);
                    var taskList = new List<Task>();
                    foreach (var x in _dictionaryConnectors)
                    {
                        if (x.Key.IsPrivateConnect)
                        {
                            taskList.Add(x.Value.SubscribeToPrivate(AvalibleInstruments));
                            taskList.Add(x.Value.GetUserData(AvalibleInstruments, x.Key.IsGetDealOrder));
                        }
                    }

                    Task.WaitAll(taskList.ToArray());
                    _connected = true;
                }

                // Example: a pass at 10:00:00 sets the next due time to 10:05:00, and the passes
                // every two seconds skip until then. The refresh runs in the background without
                // being awaited; if it faults, the continuation resets the due time so the next
                // pass retries.
                if (DateTime.UtcNow >= _lastTime)
                {
                    _lastTime = DateTime.UtcNow.AddMinutes(5);
                    Task.Run(() =>
                        {
                            SetTicker(AvalibleInstruments);
                        }
                    ).ContinueWith(task =>
                    {
                        if (task.IsCanceled || task.IsFaulted)
                        {
                            _lastTime = DateTime.MinValue;
                        }
                    });
                }

                // Symbol changes are gathered by the change handler and applied here in batches.
                // A copy of each list is processed, and only its entries are removed afterwards.
                List<AvalibleInstrumentsModel> deleted, added;
                lock (_deletedSymbols) deleted = _deletedSymbols.ToList();
                if (deleted.Any())
                {
                    // Public channels for removed symbols are dropped first, then each private
                    // connector's order subscription.
                    _publicBitMartWrapper.UnSubscribePublicChannel(deleted);

                    foreach (var connector in _dictionaryConnectors)
                    {
                        if (connector.Key.IsPrivateConnect)
                        {
                            // This call is started without waiting, while added symbols below wait
                            // for each private subscription.
                            connector.Value.UnSubscribeToUserOrderAsync(deleted);
                        }
                    }

                    lock (_deletedSymbols) _deletedSymbols.RemoveRange(0, deleted.Count);
                }

                lock (_addedSymbols) added = _addedSymbols.ToList();
                if (added.Any())
                {
                    // Added symbols use the same order-book choice as the initial subscription.
                    _publicBitMartWrapper.SubscribeToPublicChannels(added, _isOrderBookConnect);

                    foreach (var connector in _dictionaryConnectors)
                    {
                        if (connector.Key.IsPrivateConnect)
                        {
                            // Waits on each private subscription. If one throws, the catch skips
                            // the removal below, so the whole batch, including its public
                            // subscription, is tried again on the next pass.
                            connector.Value.SubscribeToOrderUpdateAsync(added).Wait();
                        }
                    }

                    lock (_addedSymbols) _addedSymbols.RemoveRange(0, added.Count);
                }

                // After the public socket reconnects, both flags are cleared, history requests are
                // repeated and the connector is marked connected again.
                if (_publicBitMartWrapper._bitMartSocket.ReconnectEndPublic)
                {
                    _publicBitMartWrapper._bitMartSocket.ReconnectEndPublic = false;
                    _publicBitMartWrapper._bitMartSocket.LostConnectionPublic = false;
                    RepeatRequestHistory();
                    IsConnect = true;
                }

                foreach (var connector in _dictionaryConnectors)
                {
                    //Обновление статуса приватный подключений
                    if (connector.Value._bitMartSocket.ReconnectEnd)
                    {
                        // Reloads user data with the deal-order flag forced to true, whatever the
                        // setting. GetUserData's task is not awaited inside the lambda, so the
                        // reconnect flags are cleared as soon as the call returns its task.
                        tasksPrivateReconnected.Add(Task.Run(() =>
                        {
                            connector.Value.GetUserData(AvalibleInstruments, true);
                            connector.Value._bitMartSocket.LostConnection = false;
                            connector.Value._bitMartSocket.ReconnectEnd = false;
                        }));
                    }
                }

                if (tasksPrivateReconnected.Any())
                {
                    // Blocks this pass until every reload task has run, then starts a new list for
                    // later reconnects.
                    Task.WaitAll(tasksPrivateReconnected.ToArray());
                    tasksPrivateReconnected = new List<Task>();
                }

                CheckLoadCandleForRobot();

                // A lost public connection shows as disconnected until the reconnect flag above
                // restores it.
                if (_publicBitMartWrapper._bitMartSocket.LostConnectionPublic)
                {
                    IsConnect = false;
                }

                // Runs on the first healthy pass after Connect, which set IsConnect to false, and
                // after a loss that cleared. It marks each used terminal connected and clears
                // Error and SendMes so the next error is reported again.
                if (!IsConnect && !_publicBitMartWrapper._bitMartSocket.LostConnectionPublic)
                {
                    IsConnect = true;
                    IsLoad = true;
                    _queueMessage.PostMessage("BitMart: " + LanguageModel.GetString(LanguageBaseKeys.DataLoadCompletedKey));

                    foreach (var terminalInfo in ListTerminalInfo)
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
                    CommonLogic._commonFunction.Alert(EnumNotice.Connect);
                }
            }
            catch (Exception ex)
            {
                // Status handling for every failure in this pass happens in ConnectError.
                ConnectError(ex);
            }
        }

        public override bool Connect()
        {
            // A teardown left pending by Disconnect runs now, before the new accounts are added, so it
            // neither wipes them nor stops the restarted timer.
            if (_unSubscribe) Task.Run(() => Work(null, null)).Wait();
            _isConnectorPrivate = false;
            IsConnect = false;
            var typeMarket = BitMartTypeMarket.Spot;
            // Each used terminal gets one wrapper for each setting that holds a non-empty public
            // key. AccountsPairs is rebuilt for that key, so only the last such setting's pair is
            // kept on the terminal.
            foreach (var terminal in ListTerminalInfo)
            {
                if (terminal.IsUse)
                {
                    terminal.IsConnect = true;
                    terminal.Comment = "";
                    SetColor(terminal);

                    foreach (var userConSetting in ((TerminalInfo)terminal).UserConSettings)
                    {
                        if (userConSetting.NameControl == nameof(TerminalInfo.PublicKey) &&
                            !string.IsNullOrEmpty(userConSetting.ValueString))
                        {
                            terminal.AccountsPairs = new ObservableCollection<AccountsPair>();
                            terminal.AccountsString = terminal.Name + " (" + userConSetting.ValueString + ")";
                            var apiKey = ((TerminalInfo)terminal).UserConSettings
                                .FirstOrDefault(a => a.NameControl == nameof(TerminalInfo.PublicKey))?.ValueString;
                            var apiSecret = ((TerminalInfo)terminal).UserConSettings
                                .FirstOrDefault(a => a.NameControl == nameof(TerminalInfo.SecretKey))?.ValueString;
                            var memo = ((TerminalInfo)terminal).UserConSettings
                                .FirstOrDefault(a => a.NameControl == nameof(TerminalInfo.APIMemo))?.ValueString;
                            var typeAccount = ((TerminalInfo)terminal).UserConSettings
                                .FirstOrDefault(a => a.NameControl == nameof(TerminalInfo.TypeAccount))?.ValueString;
                            var connectorMode = ((TerminalInfo)terminal).UserConSettings
                                .FirstOrDefault(a => a.NameControl == nameof(TerminalInfo.ConnectorMode))?.ValueString;
                            _isOrderBookConnect = ((TerminalInfo)terminal).UserConSettings
                                .FirstOrDefault(a => a.NameControl == nameof(TerminalInfo.IsOrderBook))?.ValueBool;
                            // When no setting has this NameControl the lookup gives null, and the
                            // default further down makes deal orders true.
                            _isGetDealOrder = ((TerminalInfo)terminal).UserConSettings
                                .FirstOrDefault(a => a.NameControl == nameof(TerminalInfo.IsGetDealOrder))?.ValueBool;

                            // Missing values fall back so the wrapper is always built with
                            // non-null strings and a known mode.
                            if (connectorMode == null)
                            {
                                connectorMode = ConnectionType.Public.ToString();
                            }

                            _isOrderBookConnect ??= false;
                            _isGetDealOrder ??= true;
                            if (apiKey == null)
                            {
                                apiKey = $"TEST   {Guid.NewGuid()}";
                            }

                            if (apiSecret == null)
                            {
                                apiSecret = $"TEST   {Guid.NewGuid()}";
                            }

                            if (memo == null)
                            {
                                memo = "TEST MEMO";
                            }

                            // Any mode other than Public makes the connector private; only private
                            // connectors subscribe to user data and may trade.
                            if (connectorMode != ConnectionType.Public.ToString())
                            {
                                _isConnectorPrivate = true;
                            }
                            else
                            {
                                _isConnectorPrivate = false;
                            }

                            // Futures is chosen only if the stored value says so; the offered list
                            // holds just Spot, so everything else maps to Spot.
                            if (typeAccount == CryptoMarketType.Futures.ToString())
                            {
                                typeMarket = BitMartTypeMarket.Future;
                            }
                            else
                            {
                                typeMarket = BitMartTypeMarket.Spot;
                            }

                            // Every wrapper gets its own keys and memo but posts to the shared
                            // queue.
                            _dictionaryConnectors.Add(
                                new BitMartConnectorSetting
                                {
                                    NameConnector = terminal.Name,
                                    IsPrivateConnect = _isConnectorPrivate,
                                    Key = apiKey,
                                    SecretKey = apiSecret,
                                    Market = typeMarket,
                                    IsGetDealOrder = _isGetDealOrder.GetValueOrDefault()
                                },
                                new BitMartWrapper(apiKey, apiSecret, memo, _queueMessage, this));

                            // Account holds the API key and ClientCode the secret.
                            // TransactionOrder matches these two against the dictionary keys to
                            // find the wrapper for an order.
                            terminal.AccountsPairs.Add(new AccountsPair
                            {
                                Account = apiKey,
                                ClientCode = apiSecret,
                                IsCryptoExchange = true,
                                AccountClientCode = NameUserAdapter + ": " + terminal.Name + " (" + userConSetting.ValueString + ")"
                            });
                        }
                    }
                }
            }

            // Each Connect creates a new worker. The interval is 2000 ms, and removing the handler
            // before adding it keeps exactly one Tick handler across repeated Connect calls.
            _worker = new BackgroundWorker();
            _worker.DoWork += Work;
            var variabl = 2000;
            _dsTimer.Interval = TimeSpan.FromMilliseconds(variabl);
            _dsTimer.Start();
            _dsTimer.Tick -= _dsTimer_Tick;
            _dsTimer.Tick += _dsTimer_Tick;
            return true;
        }

        /// <summary>
        /// Only sets flags; the sockets are closed by the next Work pass, or by the next Connect if
        /// no pass ran in between. The teardown flag is set only when at least one terminal is in
        /// use.
        /// </summary>
        public override void Disconnect()
        {
            var onlyConnnect = false;

            foreach (var terminal in ListTerminalInfo)
            {
                if (terminal.IsUse)
                {
                    if (terminal.IsConnect)
                    {
                        onlyConnnect = true;
                    }

                    terminal.IsConnect = false;
                    SetColor(terminal);
                    _unSubscribe = true;
                }
            }

            BaseMon.Raise_ConnectionResultEvent();

            // The disconnect alert sounds only if a used terminal was actually connected.
            if (onlyConnnect)
            {
                CommonLogic._commonFunction.Alert(EnumNotice.Disconnect);
            }

            IsConnect = false;
            IsLoad = false;
            SendMes = false;
            Error = "";
            // Clearing this makes the pass after the next Connect subscribe everything again.
            _connected = false;
            RepeatRequestHistory();
        }

        /// <summary>
        /// Reports only the first error after a connection or Disconnect; SendMes blocks repeats.
        /// Terminals are marked disconnected and alerted only if the connector counted as
        /// connected, so repeated failures while offline do not alert again.
        /// </summary>
        private void ConnectError(Exception ex)
        {
            if (!SendMes)
            {
                BaseMon.Raise_OnSomething($"{NameUserAdapter} - {LanguageModel.GetString(LanguageBaseKeys.ErrorKey)}: {ex.Message}");

                if (IsConnect)
                {
                    foreach (var terminalInfo in ListTerminalInfo)
                    {
                        if (terminalInfo.IsUse)
                        {
                            terminalInfo.IsConnect = false;
                            terminalInfo.Comment = Error;
                            SetColor(terminalInfo);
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
        /// Blocks until the public wrapper returns tickers. Each security is filed under its base
        /// asset plus a market suffix: the class code "BitMart (Spot)" with base "BTC" gives "BTC
        /// (Spot)", and any other class code gets the Future suffix. An empty result posts a
        /// download-error message.
        /// </summary>
        private void SetTicker(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            var res = _publicBitMartWrapper.GetTickersAsync(avalibleInstrumentsModels).GetAwaiter().GetResult()
                .ToList();

            if (res.Any())
            {
                foreach (Securities x in res)
                {
                    AddSortInst(x, x.ClassCode == $"{NameUserAdapter} ({BitMartTypeMarket.Spot})" ? x.BaseActive + $" ({BitMartTypeMarket.Spot})": x.BaseActive + $" ({BitMartTypeMarket.Future})" );
                }
            }
            else
            {
                _queueMessage.PostMessage(NameUserAdapter + ": " + LanguageModel.GetString(LanguageBaseKeys.ErrorDownloadedInstrumentKey));
            }
        }

        public override void ExecuteUserConnector(string path)
        {
            // CommonLogic is created before the ticker load, and the load runs in the background
            // without being awaited.
            CommonLogic = new Logic.CommonLogic(this);
            Task.Run(() =>
            {
                SetTicker(AvalibleInstruments);
            });
        }

        public override BelbeNor.Models.TimeFrameTransformModel.Candles GetHistoryData(AvalibleInstrumentsModel symbol, EnumTimeFrameDownLoad timeFrame, DateTime dateStart,
            DateTime dateEnd, int deep, ForeignInstrumentModel instr = null)
        {
            // Blocks the caller until the public wrapper returns klines for the range; deep and
            // instr are not passed on.
            return _publicBitMartWrapper.GetHistoryKlinesAsync(symbol, timeFrame, dateStart, dateEnd).GetAwaiter().GetResult();
        }

        public override void GetSymbolsSupplyData()
        {
        }

        public override List<EnumTimeFrameDownLoad> GetTimeFramesSupplyData()
        {
            // The timeframes offered for history download, from one minute to one month.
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

        /// <summary>
        /// Depth is set from the bid count only: up to 12 gives 10, 13 to 42 gives 20, 43 to 92
        /// gives 50, and above 92 gives 100. For example, 30 bids give depth 20.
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

            var newGlass = true;
            // A stored glass with the same symbol and class code is overwritten level by level up
            // to its own Deep, which was fixed by its first snapshot. Missing levels are zeroed
            // and incoming levels beyond that depth are ignored. Updating in place keeps the
            // object already handed to storage, so its holders see new prices.
            for (var r = 0; r < _glasses.Count; r++)
            {
                var glassFromList = _glasses[r];
                if (glassFromList != null && glass.Symbol == glassFromList.Symbol &&
                    glass.ClassCode == glassFromList.ClassCode)
                {
                    newGlass = false;
                    for (var e = 0; e < glassFromList.Deep; e++)
                    {
                        if (e < glass.QuotationsBuy.Count)
                        {
                            ((GlassQuotation)glassFromList.QuotationsBuy[e]).Qty = glass.QuotationsBuy[e].Qty;
                            ((GlassQuotation)glassFromList.QuotationsBuy[e]).Price = glass.QuotationsBuy[e].Price;
                            ((GlassQuotation)glassFromList.QuotationsBuy[e]).IsBuy = true;
                        }
                        else
                        {
                            ((GlassQuotation)glassFromList.QuotationsBuy[e]).Qty = 0.0;
                            ((GlassQuotation)glassFromList.QuotationsBuy[e]).Price = 0.0;
                            ((GlassQuotation)glassFromList.QuotationsBuy[e]).IsBuy = true;
                        }

                        if (e < glass.QuotationsSell.Count)
                        {
                            ((GlassQuotation)glassFromList.QuotationsSell[e]).Qty = glass.QuotationsSell[e].Qty;
                            ((GlassQuotation)glassFromList.QuotationsSell[e]).Price = glass.QuotationsSell[e].Price;
                        }
                        else
                        {
                            ((GlassQuotation)glassFromList.QuotationsSell[e]).Qty = 0.0;
                            ((GlassQuotation)glassFromList.QuotationsSell[e]).Price = 0.0;
                        }
                    }
                }
            }

            // A new glass is padded with empty quotations up to its depth on both sides, so later
            // in-place updates can index every level, and is then registered with storage.
            if (newGlass)
            {
                for (var g = glass.QuotationsBuy.Count; g < glass.Deep; g++)
                {
                    glass.QuotationsBuy.Add(new GlassQuotation());
                }

                for (var t = glass.QuotationsSell.Count; t < glass.Deep; t++)
                {
                    glass.QuotationsSell.Add(new GlassQuotation());
                }

                _glasses.Add(glass);
                dataStorage.AddGlass(MainDispatcher, glass);
            }
        }

        public override string TransactionOrder(ParamOfTransactionModel paramOfTransaction)
        {
            // CalcTransaction gets the terminal last marked connected by Work, which can be null
            // before the first successful pass.
            CalcTransaction(_curTerminal);

            // When no wrapper matches, FirstOrDefault gives a default pair whose Key is null, and
            // the method returns "0".
            var connector = _dictionaryConnectors.FirstOrDefault(x =>
                x.Key.Key == paramOfTransaction.Account && x.Key.SecretKey == paramOfTransaction.ClientCode);

            if (connector.Key != null)
            {
                if (connector.Key.IsPrivateConnect)
                {
                    // Only instruments in the BitMart Spot class code are looked up, so futures
                    // symbols never match here.
                    var instrument = BaseTable.CurrentParamModelList.FirstOrDefault(x =>
                        x.Symbol.Equals(paramOfTransaction.Symbol) &&
                        x.ClassCode == $"BitMart ({BitMartTypeMarket.Spot})");

                    if (paramOfTransaction.TypeOrder == EnumTypeTransaction.NewOrder)
                    {
                        // The client order id is a GUID without dashes, 32 hex characters. When no
                        // order is sent, because the instrument is missing or a post-only order is
                        // requested, "0" is returned instead.
                        var clOrdID = Guid.NewGuid().ToString().Replace("-", "");
                        if (instrument == null || !paramOfTransaction.IsMarketOrder && paramOfTransaction.IsPostOnly)
                        {
                            return "0";
                        }

                        if (!paramOfTransaction.IsMarketOrder && !paramOfTransaction.IsPostOnly &&
                            instrument != null)
                        {
                            connector.Value?.PlaceOrderAsync(
                                instrument.ShortName,
                                (paramOfTransaction.Operation == EnumOperation.Buy ? BitMartSide.BUY : BitMartSide.SELL),
                                BitMartTypeOrder.LIMIT, Convert.ToDecimal(paramOfTransaction.Quantity),
                                Convert.ToDecimal(paramOfTransaction.Price), clOrdID);
                        }

                        // Market orders go out as limit orders priced 1% through the last price.
                        // With a last price of 100, a buy goes at 101 and a sell at 100 / 1.01 ≈
                        // 99.0099, which rounds to 99.01 at accuracy 2.
                        if (paramOfTransaction.IsMarketOrder && instrument != null)
                        {
                            var price = (paramOfTransaction.Operation == EnumOperation.Sell
                                ? Math.Round(instrument.LastPrice / 1.01, instrument.Accuracy)
                                : Math.Round(instrument.LastPrice * 1.01, instrument.Accuracy));

                            connector.Value?.PlaceOrderAsync(instrument.ShortName, (paramOfTransaction.Operation == EnumOperation.Buy ? BitMartSide.BUY : BitMartSide.SELL),
                                BitMartTypeOrder.LIMIT, Convert.ToDecimal(paramOfTransaction.Quantity), Convert.ToDecimal(price),
                                clOrdID);
                        }

                        // Order placement is not awaited, so the client id is returned right away,
                        // whatever the exchange's answer.
                        return clOrdID;
                    }

                    // Cancels by the given order id for the Spot instrument; this path also
                    // returns "0".
                    if (paramOfTransaction.TypeOrder == EnumTypeTransaction.KillOrder && instrument != null)
                    {
                        connector.Value?.CancelOrderAsync(instrument.ShortName, paramOfTransaction.OrderIdForKill);
                    }
                }
                else
                {
                    // Public-mode connectors cannot trade, so the user gets a message and the
                    // method returns "0".
                    _queueMessage.PostMessage(connector.Key.NameConnector + ": " + LanguageModel.GetString(LanguageBaseKeys.SendOnlyUsePrivateModeKey));
                }
            }

            return "0";
        }
    }
}
