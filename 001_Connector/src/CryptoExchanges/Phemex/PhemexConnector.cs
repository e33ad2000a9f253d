/*
 * Connects the terminal to the Phemex exchange. It builds one REST-and-socket pair per configured
 * account, keeps the public market-data subscription in step with the symbol list, and sends order
 * placement and cancellation to the account whose keys match the order. Connect reads each used
 * terminal's settings into _dictionaryConnectors and starts a 2-second DispatcherTimer, and each
 * tick runs Work on a BackgroundWorker unless the last run is still busy. Work does the first
 * subscription, the periodic ticker refresh, queued symbol changes, reconnect recovery and the
 * switch to the connected state. Disconnect only flags a teardown, which the next Work run or the
 * next Connect carries out, and ConnectError reports just once until a successful connect or
 * Disconnect resets it.
 */
using Adapter;
using Adapter.Model;
using Connector;
using Connector.CryptoExchanges.Phemex;
using Connector.CryptoExchanges.Phemex.Enums;
using Connector.CryptoExchanges.Phemex.Interfaces;
using Connector.CryptoExchanges.Phemex.Models;
using Connector.CryptoExchanges.Phemex.Services;
using Connector.Enums;
using Connector.Logger;
using Connector.Logger.Models;
using ETS;
using PRIVALIN.Resources;
using Newtonsoft.Json;
using Phemes.Net.Enums;
using BelbeNor;
using BelbeNor.CommonSettings;
using BelbeNor.CommonSettings.Notice;
using BelbeNor.Models;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using BelbeNor.Terminals;
using BelbeNor.UserConnector;
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Threading;
using static BelbeNor.DataStorage;
using ISecurity = BelbeNor.Table.ISecurity;
namespace Connector.CryptoExchanges.Phemex
{
    /// <summary>
    /// Adapter for connecting to Phemex.
    /// </summary>
    public class PhemexConnector : AbstractTerminal
    {
        /// <summary>
        /// Handed to the public socket and to the sockets and private REST clients built in
        /// Connect; Work starts and stops its handling, and status texts are posted through it.
        /// </summary>
        private QueueMessage _queueMessage;
        /// <summary>
        /// Only read inside the Connect loop, to choose between a private and a public wrapper for
        /// the account being built.
        /// </summary>
        private bool _isConnectorPrivate;
        /// <summary>
        /// Set by Disconnect. The next Work run sees it, tears down the public subscription and the
        /// account wrappers, then clears it.
        /// </summary>
        private bool _unSubscribe;
        /// <summary>
        /// True once Work has started the message queue and finished the first public and private
        /// subscriptions; Disconnect resets it so the next connect subscribes again.
        /// </summary>
        private bool _connected;
        /// <summary>
        /// Read in Connect from an IsGetDealOrder setting, true when none is found, and passed to
        /// each private REST client.
        /// </summary>
        private bool? _isGetDealOrder;

        /// <summary>
        /// Pending symbol changes from BaseMon_OnChangeSymbols, drained by Work; each list also
        /// serves as its own lock object.
        /// </summary>
        private List<AvalibleInstrumentsModel> _addedSymbols = new();
        private List<AvalibleInstrumentsModel> _deletedSymbols = new();
        /// <summary>
        /// Reload tasks that Work starts for accounts whose private socket finished reconnecting;
        /// Work waits for all of them, then replaces the list.
        /// </summary>
        private List<Task> tasksPrivateReconnected = new();
        /// <summary>
        /// Market-data socket for the public subscription over AvalibleInstruments; the teardown in
        /// Work replaces it with a fresh instance.
        /// </summary>
        private PhemexSocket _PhemexSocket;
        /// <summary>
        /// Public REST client for the ticker list and candle history, independent of any account.
        /// </summary>
        private PhemexRest _PhemexRest;
        /// <summary>
        /// Next UTC time at which Work refreshes tickers. It starts at DateTime.MinValue, so the
        /// first run loads them at once, and a failed or cancelled refresh sets it back to MinValue
        /// so the next tick tries again.
        /// </summary>
        private DateTime _lastTime;



        /// <summary>
        /// Per-account REST and socket pairs, each keyed by a new GUID string; TransactionOrder
        /// finds an account by comparing its REST keys, not by this key.
        /// </summary>
        private Dictionary<string, PhemexWrapper> _dictionaryConnectors { get; set; }


        /// <summary>
        /// Параметр для отправки только одного сообщения об ошибке.
        /// </summary>
        public bool SendMes;

        /// <summary>
        /// Сообщение, которое пришло во время Error.
        /// </summary>
        public string Error;

        /// <summary>
        /// Order-book flag from the IsOrderBook setting of the last account read in Connect, false
        /// when missing; Work passes it to its public subscribe calls and to the public socket it
        /// rebuilds.
        /// </summary>
        private bool? _isOrderBookConnect;


        /// <summary>
        /// Builds the public REST client, the public socket and the settings list; nothing connects
        /// until Connect starts the timer.
        /// </summary>
        public PhemexConnector()
        {
            _dsTimer = new DispatcherTimer();
            NameUserAdapter = ExchangeName.Phemex.ToString();
            UserConSetting = CreateUserConSetting();
            CommonConSetting.Add(new SettingUserCon { NameParam = "SortInstr", NameControl = "SortInstr", IsUseInstrumentSort = true });
            IsSupplyData = true;
            _queueMessage = new QueueMessage();
            // Built with the order-book flag off, because the settings aren't read yet; the
            // teardown in Work rebuilds it with the configured flag.
            _PhemexSocket = new(new SocketPublicService(), _queueMessage, this, false);
            _PhemexRest = new(new RestPublicService());
            _dictionaryConnectors = new Dictionary<string, PhemexWrapper>();
            // Symbol list changes from BaseMon are only queued here; Work applies them on its next
            // run.
            BaseMon.OnChangeSymbols += BaseMon_OnChangeSymbols;
        }

        /// <summary>
        /// Свойства, которые будут добавлены в настройки пользователя или робота.
        /// </summary>
        public override List<SettingUserCon> GetUserConSetting()
        {
            return CreateUserConSetting();
        }
        private List<SettingUserCon> CreateUserConSetting()
        {
            // Connect looks these up by NameControl, so those strings must match its lookups,
            // while NameParam and Description are localized labels. A ConnectorMode other than
            // Public makes the account private, and a TypeAccount other than Futures means Spot.
            return new List<SettingUserCon>
            {
                new SettingUserCon
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.PublicKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.PublicKey),
                    NameControl = "PublicKey",
                    IsStirng = true,
                    ValueString =""
                },
                new SettingUserCon
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.PrivateKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.PrivateKey),
                    NameControl = "SecretKey",
                    IsStirng = true,
                    ValueString =""
                },
                new SettingUserCon
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeDescriptionKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeKey),
                    NameControl = "ConnectorMode",
                    IsListString = true,
                    ValueListString = new List<string>(Enum.GetValues<ConnectionType>().Select(x => x.ToString())),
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
                        CryptoMarketType.Futures.ToString()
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
                },
            };
        }



        private void BaseMon_OnChangeSymbols(List<AvalibleInstrumentsModel> addSymbols, List<AvalibleInstrumentsModel> delSymbols)
        {
            // Both lists are also read and trimmed by Work on a worker thread, under the same
            // lock.
            if (addSymbols.Any())
            {
                // Items are appended one by one, each under the list's lock; duplicates are not
                // filtered out.
                foreach (var add in addSymbols)
                {
                    lock (_addedSymbols) _addedSymbols.Add(add);
                }
            }

            if (delSymbols.Any())
            {
                foreach (var del in delSymbols)
                {
                    lock (_deletedSymbols) _deletedSymbols.Add(del);
                }
            }
        }

        /// <summary>
        /// Process-wide storage; UpdateGlass adds each newly seen order book to it through the main
        /// dispatcher.
        /// </summary>
        private static readonly DataStorage dataStorage = DataStorage.Instance;

        /// <summary>
        /// Last used terminal marked connected by Work's status block; TransactionOrder passes it
        /// to CalcTransaction.
        /// </summary>
        private ITerminalInfo _curTerminal;

        private BackgroundWorker _worker;

        private DispatcherTimer _dsTimer;
        /// <summary>
        /// Order books stored so far. UpdateGlass rewrites these in place rather than adding a
        /// second book for the same symbol and class code.
        /// </summary>
        private List<Glass>? _glasses = new();


        /// <summary>
        /// Runs on the dispatcher every 2 seconds. When the last run of Work is still busy the tick
        /// is skipped, so Work never overlaps itself through the worker.
        /// </summary>
        private void _dsTimer_Tick(object sender, EventArgs e)
        {
            if (!_worker.IsBusy)
            {
                _worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Merges an incoming order book into the stored one with the same Symbol and ClassCode, or
        /// stores it as a new book when none matches.
        /// </summary>
        public void UpdateGlass(Glass glass)
        {
            count++;
            // Depth is picked from the buy side only: up to 12 levels keeps 10, 13 to 42 gives 20,
            // 43 to 92 gives 50, and more gives 100. For example, 30 buy levels give Deep 20.
            glass.Deep = 10;

            if (glass.QuotationsBuy.Count > 12)
                glass.Deep = 20;

            if (glass.QuotationsBuy.Count > 42)
                glass.Deep = 50;

            if (glass.QuotationsBuy.Count > 92)
                glass.Deep = 100;

            // Stays true until a stored book for the same symbol and class code is found.
            var currGlass = true;

            for (var i = 0; i < _glasses.Count; i++)
            {


                var curGlass = _glasses[i];

                if (curGlass != null
                    && glass.Symbol == curGlass.Symbol
                    && glass.ClassCode == curGlass.ClassCode)
                {
                    currGlass = false;

                    // Only the stored book's own Deep levels are rewritten, whatever the incoming
                    // depth, and levels the update lacks are zeroed. Example: a stored Deep of 20
                    // and an update with 15 bids leave bids 15 to 19 at price and quantity 0.
                    for (var j = 0; j < curGlass.Deep; j++)
                    {
                        if (j < glass.QuotationsBuy.Count)
                        {
                            (curGlass.QuotationsBuy[j] as GlassQuotation).Qty = glass.QuotationsBuy[j].Qty;
                            (curGlass.QuotationsBuy[j] as GlassQuotation).Price = glass.QuotationsBuy[j].Price;
                            (curGlass.QuotationsBuy[j] as GlassQuotation).IsBuy = true;

                        }
                        else
                        {
                            (curGlass.QuotationsBuy[j] as GlassQuotation).Qty = 0;
                            (curGlass.QuotationsBuy[j] as GlassQuotation).Price = 0;
                            (curGlass.QuotationsBuy[j] as GlassQuotation).IsBuy = true;
                        }

                        if (j < glass.QuotationsSell.Count)
                        {
                            (curGlass.QuotationsSell[j] as GlassQuotation).Qty = glass.QuotationsSell[j].Qty;
                            (curGlass.QuotationsSell[j] as GlassQuotation).Price = glass.QuotationsSell[j].Price;
                        }
                        else
                        {
                            (curGlass.QuotationsSell[j] as GlassQuotation).Qty = 0;
                            (curGlass.QuotationsSell[j] as GlassQuotation).Price = 0;
                        }
                    }
                }
            }

            if (currGlass)
            {
                // A new book is padded with empty quotations up to its Deep on both sides, so the
                // index-based rewrite above can always reach Deep levels. A book longer than Deep
                // keeps its extra levels.
                for (var j = glass.QuotationsBuy.Count; j < glass.Deep; j++)
                {
                    glass.QuotationsBuy.Add(new GlassQuotation());
                }

                for (int j = glass.QuotationsSell.Count; j < glass.Deep; j++)
                {
                    glass.QuotationsSell.Add(new GlassQuotation());
                }

                // Kept locally for later merges and handed to DataStorage on the main dispatcher.
                _glasses.Add(glass);
                dataStorage.AddGlass(MainDispatcher, glass);
            }

        }

        /// <summary>
        /// Body of the BackgroundWorker. Each step waits for its network calls, so a run finishes
        /// before the next tick can start another, and any exception outside the inner candle check
        /// goes to ConnectError. Connect also calls it directly to run a pending teardown.
        /// </summary>
        private void Work(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The teardown stops the timer so no new run starts, clears the flag, stops queue
                // handling, unsubscribes the public symbols, then replaces the public socket and
                // the account wrappers. The return skips every other step of this run.
                if (_unSubscribe)
                {
                    _dsTimer.Stop();
                    _unSubscribe = false;
                    _queueMessage.StopHandlingQueue();
                    _PhemexSocket.UnsubscribeFromPublicAsync(AvalibleInstruments, _isOrderBookConnect.GetValueOrDefault()).Wait();
                    _PhemexSocket = new(new SocketPublicService(), _queueMessage, this, _isOrderBookConnect.GetValueOrDefault());
                    _dictionaryConnectors = new();
                    return;
                }

                // Runs until it succeeds once per connection; Disconnect clears _connected so the
                // next Connect subscribes again.
                if (!_connected)
                {
                    //Запуск обработки очереди из входящих сообщений от биржи.
                    _queueMessage.StartHandlingQueueAsync(this);

                    // Подключаемся к бирже + запуск стакана в отдельном потоке.

                    _PhemexSocket.SubscribeToPublicAsync(AvalibleInstruments, _isOrderBookConnect.GetValueOrDefault()).Wait();

                    // For each private account this collects its user-data subscription and its
                    // initial user-data load; public wrappers add nothing.
                    var _tasks=new List<Task>();

                    foreach (var curConnector in _dictionaryConnectors)
                    {
                        if (curConnector.Value.Socket.IsPrivate())
                        {
                            _tasks.Add(curConnector.Value.Socket.SubscribeToUserDataAsync());
                            _tasks.Add(curConnector.Value.Rest.GetUserDataAsync(AvalibleInstruments, curConnector.Value.Rest.IsGetDealOder()));
                        }
                    }

                    // Blocks the worker until every private account's user-data subscription and
                    // initial load have finished; a single failure throws into the outer catch.
                    Task.WaitAll(_tasks.ToArray());
                    _connected = true;

                }

                // Tickers refresh every 5 minutes on a task that isn't awaited. _lastTime moves
                // forward before the task starts, so ticks within those 5 minutes don't start
                // another refresh.
                if (DateTime.UtcNow >= _lastTime)
                {
                    _lastTime = DateTime.UtcNow.AddMinutes(5);
                    Task.Run(() => SetTicker(AvalibleInstruments))
                   .ContinueWith((Task task) =>
                   {
                       if (task.IsCanceled || task.IsFaulted)
                           _lastTime = DateTime.MinValue;
                   });
                }

                // A copy of each symbol list is taken under the lock, and only the handled items
                // are removed afterwards, so symbols added meanwhile are kept.
                List<AvalibleInstrumentsModel> deleted;
                lock (_deletedSymbols) deleted = _deletedSymbols.ToList();
                if (deleted.Any())
                {
                    // Deleted symbols are unsubscribed, with the order-book flag off, before added
                    // symbols are subscribed.
                    _PhemexSocket.UnsubscribeFromPublicAsync(deleted, false).Wait();
                    lock (_deletedSymbols) _deletedSymbols.RemoveRange(0, deleted.Count);
                }

                List<AvalibleInstrumentsModel> added;
                lock (_addedSymbols) added = _addedSymbols.ToList();
                if (added.Any())
                {
                    _PhemexSocket.SubscribeToPublicAsync(added, _isOrderBookConnect.GetValueOrDefault()).Wait();
                    lock (_addedSymbols) _addedSymbols.RemoveRange(0, added.Count);
                }

                //проверка на передподключение, если биржа отдала нам флаг о переподключении,
                //но при этом мы не были отключены - запрос истории для всех подписок
                if (_PhemexSocket.ReconnectEndPublic)
                {
                    // Both public flags are cleared before history is requested. Because IsConnect
                    // is set to true here, the status block at the end of Work is skipped for this
                    // reconnect.
                    _PhemexSocket.ReconnectEndPublic = false;
                    _PhemexSocket.LostConnectionPublic = false;
                    // Запросить недостающую историю по переподключению
                    RepeatRequestHistory();
                    //Если был разрыв - подключиться.
                    IsConnect = true;
                }

                // After a private reconnect, that account's user data is reloaded to fill the gap;
                // its flags are cleared once the reload is done.
                foreach (var connector in _dictionaryConnectors)
                {
                    // Each reload runs on its own task, and that account's flags are cleared only
                    // after its GetUserDataAsync has completed.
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

                // Work waits for all reloads before going on and replaces the list only after they
                // finish.
                if (tasksPrivateReconnected.Any())
                {
                    Task.WaitAll(tasksPrivateReconnected.ToArray());
                    tasksPrivateReconnected = new();
                }

                // A failure in CheckLoadCandleForRobot is logged and reported but doesn't stop the
                // connection-status steps below.
                try
                {
                    CheckLoadCandleForRobot();
                }
                catch (Exception ex)
                {
                    var messageModel = new MessageModel
                    {
                        ActionName = "Try/Catch (Error)",
                        ActionTime = DateTime.UtcNow,
                        ExchangeName = string.Empty,
                        Message = ex.Message
                    };
                    ConnectorLogger.WriteLog(messageModel);

                    ConnectError(ex);
                }

                // A lost public connection marks the connector disconnected, and the next block
                // then waits until the socket clears LostConnectionPublic.
                if (_PhemexSocket.LostConnectionPublic)
                {
                    IsConnect = false;
                }
                //проверка работоспособности подключения.
                if (!IsConnect && !_PhemexSocket.LostConnectionPublic)
                {
                    // Runs whenever IsConnect is false and the public socket isn't marked lost, as
                    // after Connect or after ConnectError. It marks the connector and every used
                    // terminal connected, resets the error state so ConnectError can report again,
                    // and fires the connect event and alert.
                    IsConnect = true;
                    IsLoad = true;

                    _queueMessage.PostMessage($"Phemex: {LanguageModel.GetString(LanguageBaseKeys.DataLoadCompletedKey)}");

                    // _curTerminal ends up as the last used terminal in ListTerminalInfo.
                    foreach (var terminal in ListTerminalInfo)
                    {
                        if (!terminal.IsUse) continue;
                        _curTerminal = terminal;
                        terminal.IsConnect = true;
                        terminal.Comment = "";
                        SetColor(terminal);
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
        /// Запустить коннектор на подключение.
        /// </summary>
        public override bool Connect()
        {
            // A teardown left pending by Disconnect runs now, before the new accounts are added, so
            // it neither wipes them nor stops the restarted timer.
            if (_unSubscribe) Task.Run(() => Work(null, null)).Wait();
            // IsConnect stays false until Work's status block runs after the first subscription.
            _isConnectorPrivate = false;
            IsConnect = false;

            var typeMarket = PhemexTypeMarket.Spot;

            // Each used terminal is marked connected at once, and one account is built for every
            // PublicKey setting with a non-empty value; a terminal without one gets no account.
            foreach (var x in ListTerminalInfo)
            {
                if (!x.IsUse) continue;

                x.IsConnect = true;
                x.Comment = "";
                SetColor(x);

                foreach (SettingUserCon item in (x as TerminalInfo).UserConSettings)
                {
                    if (item.NameControl == "PublicKey" && !string.IsNullOrEmpty(item.ValueString))
                    {

                        // AccountsPairs is recreated for each such setting, so a terminal keeps
                        // only the pair of its last account.
                        x.AccountsPairs = new ObservableCollection<AccountsPair>();
                        x.AccountsString = x.Name + " (" + item.ValueString + ")";
                        // Each value is looked up by NameControl in the same terminal's settings;
                        // missing values fall back below.
                        var pulKey = (x as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "PublicKey")?.ValueString;
                        var seckKey = (x as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "SecretKey")?.ValueString;
                        var typeAccaunt = (x as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "TypeAccount")?.ValueString;
                        var typeConnector = (x as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "ConnectorMode")?.ValueString;
                        _isOrderBookConnect = (x as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "IsOrderBook")?.ValueBool;
                        _isGetDealOrder = (x as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "IsGetDealOrder")?.ValueBool;
                        typeConnector ??= ConnectionType.Public.ToString();
                        _isOrderBookConnect ??= false;
                        _isGetDealOrder ??=true;
                        // A missing key becomes TEST followed by a new GUID. The pair added below
                        // stores the same values, and TransactionOrder matches against those.
                        if (pulKey == null) pulKey = $"TEST   {Guid.NewGuid()}";
                        if (seckKey == null) seckKey = $"TEST   {Guid.NewGuid()}";

                        if (typeConnector != ConnectionType.Public.ToString())
                            _isConnectorPrivate = true;
                        else
                            _isConnectorPrivate = false;

                        if (typeAccaunt == CryptoMarketType.Futures.ToString())
                            typeMarket = PhemexTypeMarket.Futures;
                        else
                            typeMarket = PhemexTypeMarket.Spot;

                        if (_isConnectorPrivate)
                        {
                            // A private account gets a REST client and a socket built from the
                            // same keys and market type and sharing the message queue; the REST
                            // client also gets the deal-order flag.
                            _dictionaryConnectors.Add(Guid.NewGuid().ToString(), new PhemexWrapper(new(new RestPrivateService(new PhemexSetting(pulKey, seckKey, typeMarket)), _queueMessage, this ,(bool)_isGetDealOrder), new(new SocketPrivateService(new PhemexSetting(pulKey, seckKey, typeMarket)), _queueMessage, this)));
                        }
                        else
                        {
                            // A public account carries no keys. Work subscribes no user data for
                            // it, and TransactionOrder only posts a notice if an order is matched
                            // to it.
                            _dictionaryConnectors.Add(Guid.NewGuid().ToString(), new PhemexWrapper(new(new RestPublicService()), new(new SocketPublicService(), _queueMessage, this, false)));
                        }


                        // Account and ClientCode hold the public and secret keys; TransactionOrder
                        // compares these with each wrapper's REST keys to pick the account.
                        x.AccountsPairs.Add(new AccountsPair
                        {
                            Account = pulKey,
                            ClientCode = seckKey,
                            IsCryptoExchange = true,
                            AccountClientCode = base.NameUserAdapter + ": " + x.Name + " (" + item.ValueString + ")"
                        });

                    }
                }
            }

            // A fresh worker for each Connect, with Work as its only handler.
            _worker = new BackgroundWorker();
            _worker.DoWork += Work;
            // Work is started at most every 2000 ms by the dispatcher timer.
            var interval = 2000;
            _dsTimer.Interval = TimeSpan.FromMilliseconds(interval);
            _dsTimer.Start();
            // Removing the handler before adding it keeps one Tick handler however many times
            // Connect runs.
            _dsTimer.Tick -= _dsTimer_Tick;
            _dsTimer.Tick += _dsTimer_Tick;

            // Always reports success; connection errors surface later through Work and
            // ConnectError.
            return true;
        }

        /// <summary>
        /// Запустить коннектор на отключение.
        /// </summary>
        public override void Disconnect()
        {
            // Becomes true if any used terminal was connected, which decides whether the
            // disconnect alert fires.
            var send = false;

            try
            {
                // Each stage has its own try, so a failure in one still lets the later stages and
                // the state reset run.
                try
                {
                    foreach (var x in ListTerminalInfo)
                    {
                        if (!x.IsUse) continue;
                        if (x.IsConnect)
                        {
                            send = true;
                        }

                        x.IsConnect = false;
                        SetColor(x);
                        // Only flags a teardown for the next Work run or Connect, and the sockets
                        // stay subscribed until then. With no used terminal the flag stays unset.
                        _unSubscribe = true;
                    }

                }
                catch (Exception ex)
                {
                    var messageModel = new MessageModel
                    {
                        ActionName = "Try/Catch (Error 1)",
                        ActionTime = DateTime.UtcNow,
                        ExchangeName = string.Empty,
                        Message = ex.Message
                    };
                    ConnectorLogger.WriteLog(messageModel);

                    ConnectError(ex);
                }

                try
                {
                    BaseMon.Raise_ConnectionResultEvent();
                }
                catch (Exception ex)
                {
                    var messageModel = new MessageModel
                    {
                        ActionName = "Try/Catch (Error 2)",
                        ActionTime = DateTime.UtcNow,
                        ExchangeName = string.Empty,
                        Message = ex.Message
                    };
                    ConnectorLogger.WriteLog(messageModel);

                    ConnectError(ex);
                }

                try
                {
                    if (send)
                        CommonLogic._commonFunction.Alert(EnumNotice.Disconnect);
                }
                catch (Exception ex)
                {
                    var messageModel = new MessageModel
                    {
                        ActionName = "Try/Catch (Error 3)",
                        ActionTime = DateTime.UtcNow,
                        ExchangeName = string.Empty,
                        Message = ex.Message
                    };
                    ConnectorLogger.WriteLog(messageModel);

                    ConnectError(ex);
                }


                IsConnect = false;
                IsLoad = false;
                SendMes = false;
                Error = "";
                // With _connected false, the next Work run after a Connect starts the queue and
                // all subscriptions again.
                _connected = false;

                try
                {
                    RepeatRequestHistory();
                }
                catch (Exception ex)
                {
                    var messageModel = new MessageModel
                    {
                        ActionName = "Try/Catch (Error 4)",
                        ActionTime = DateTime.UtcNow,
                        ExchangeName = string.Empty,
                        Message = ex.Message
                    };
                    ConnectorLogger.WriteLog(messageModel);

                    ConnectError(ex);
                }
            }
            catch (Exception ex)
            {
                var messageModel = new MessageModel
                {
                    ActionName = "Try/Catch (Error 5)",
                    ActionTime = DateTime.UtcNow,
                    ExchangeName = string.Empty,
                    Message = ex.Message
                };
                ConnectorLogger.WriteLog(messageModel);

                ConnectError(ex);
            }
        }

        /// <summary>
        /// Появление ошибок.
        /// </summary>
        private void ConnectError(Exception ex)
        {
            // Only the first error is reported until SendMes is cleared by Work's status block or
            // by Disconnect.
            if (!SendMes)
            {
                BaseMon.Raise_OnSomething($"{NameUserAdapter} - {LanguageModel.GetString(LanguageBaseKeys.ErrorKey)}: {ex.Message}", false);

                // Only when the connector is connected are the used terminals marked disconnected,
                // with Error as their comment, and the disconnect event and alert raised. Setting
                // IsConnect to false then lets Work's status block mark them connected again once
                // the public socket is up.
                if (IsConnect)
                {

                    foreach (var x in ListTerminalInfo)
                    {
                        if (!x.IsUse) continue;
                        x.IsConnect = false;
                        x.Comment = Error;
                        SetColor(x);
                    }

                    BaseMon.Raise_ConnectionResultEvent();
                    CommonLogic._commonFunction.Alert(EnumNotice.Disconnect);
                    IsConnect = false;
                }
                SendMes = true;
            }
        }

        //приватый метод заполнения инструмента и интструментальной группы.
        private void SetTicker(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            // Blocks on the public REST ticker list. An exception goes to the caller, and in Work
            // the continuation then resets _lastTime.
            var AvalibleInstrument = _PhemexRest.GetTickersAsync().GetAwaiter().GetResult().ToList();

            if (AvalibleInstrument.Any())
            {
                foreach (var security in AvalibleInstrument)
                {
                    // The group name comes from the base asset and the market. A ClassCode equal
                    // to the adapter name plus (Spot) gives, for base BTC, BTC (Spot); any other
                    // class code is grouped as Futures.
                    AddSortInst(security, security.ClassCode == $"{NameUserAdapter} ({PhemexTypeMarket.Spot})" ? $"{security.BaseActive} ({PhemexTypeMarket.Spot})" : $"{security.BaseActive} ({PhemexTypeMarket.Futures})", true);
                }

            }
            else
            {
                // An empty list is reported through the message queue, and nothing is added.
                _queueMessage.PostMessage($"{NameUserAdapter}: {LanguageModel.GetString(LanguageBaseKeys.ErrorDownloadedInstrumentKey)}");
            }
        }
        // int counter
        private int count;


        //Метод, который будет выполняться после готовности терминала.
        public override void ExecuteUserConnector(string path)
        {
            // CommonLogic is created first; tickers then load on a background task that isn't
            // awaited.
            CommonLogic = new Adapter.Logic.CommonLogic(this);
            Task.Run(() => SetTicker(AvalibleInstruments));
        }

        /// <summary>
        /// Получить историю по инструменту.
        /// </summary>
        /// <param name="avalibleInstrument">Инструмент, для которого нужно получить историю.</param>
        /// <param name="timeFrame">Тайм-фрейм, для которого нужно получить историю.</param>
        /// <param name="dateStart">Начальная дата.</param>
        /// <param name="dateEnd">Конечная дата.</param>
        /// <param name="deep">Количество загружаемых свечек.</param>
        /// <param name="instr">Инструмент, требуемый для коннекторов такого типа что из TypeMarket надо эвалить WebSocketURL</param>
        /// <returns>Свечи по историческому инструменту.</returns>
        public override Candles GetHistoryData(AvalibleInstrumentsModel avalibleInstrument, EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd, int deep, ForeignInstrumentModel? instr = null)
        {
            // Uses the public REST client, so history needs no keys; a count of 1000 is passed,
            // and the call blocks until the download ends.
            return _PhemexRest.DownloadKlinesAsync(avalibleInstrument, timeFrame, dateStart, dateEnd, 1000).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Начать загрузку сапплировых данных.
        /// </summary>
        public override void GetSymbolsSupplyData()
        {
            // Loads no supplementary data for this exchange.
            return;
        }

        /// <summary>
        /// Таймфреймы, которые загружаются.
        /// Свечи скачиваются по возрастанию тайм-фрейма.
        /// </summary>
        public override List<EnumTimeFrameDownLoad> GetTimeFramesSupplyData()
        {
            return new List<EnumTimeFrameDownLoad>
            {
                EnumTimeFrameDownLoad.Minutes1,
                EnumTimeFrameDownLoad.Minutes5,
                EnumTimeFrameDownLoad.Minutes15,
                EnumTimeFrameDownLoad.Minutes30,
                EnumTimeFrameDownLoad.Minutes30,
                EnumTimeFrameDownLoad.Hour1,
                EnumTimeFrameDownLoad.Hour5,
                EnumTimeFrameDownLoad.Hour6,
                EnumTimeFrameDownLoad.Day,
                EnumTimeFrameDownLoad.Week
            };
        }

        /// <summary>
        /// Отправить ордер.
        /// </summary>
        /// <returns>Адрес транзакции.</returns>
        public override string TransactionOrder(ParamOfTransactionModel paramOfTransaction)
        {
            // CalcTransaction gets the terminal last marked connected by Work, which stays null
            // until that status block has run once.
            CalcTransaction(_curTerminal);

            // The account whose REST keys equal both Account and ClientCode is chosen, and no
            // match returns 0.
            var curCon = _dictionaryConnectors.FirstOrDefault(x => x.Value.Rest.GetKey() == paramOfTransaction.Account && x.Value.Rest.GetSecretKey() == paramOfTransaction.ClientCode);

            if (curCon.Value == null) return "0";

            // Only private accounts trade; a public match posts a notice and returns 0.
            if (curCon.Value.Rest.IsPrivate())
            {
                if (paramOfTransaction.TypeOrder == EnumTypeTransaction.NewOrder)
                {
                    // A new GUID is sent to Phemex as the client order id and returned to the
                    // caller. The place calls aren't awaited, so the id comes back before the
                    // exchange answers, and their exceptions don't reach this method.
                    var id = Guid.NewGuid().ToString();
                    // A limit order, good till cancel. Futures orders send the terminal symbol,
                    // while spot orders first look up the security with ClassCode Phemex (Spot),
                    // send its ShortName, and return an empty string when it isn't found.
                    if (!paramOfTransaction.IsMarketOrder && !paramOfTransaction.IsPostOnly)
                    {
                        if (curCon.Value.Rest.GetTypeMarket() == PhemexTypeMarket.Futures)
                        {
                            _ = curCon.Value.Rest.PlaceOrderAsync(paramOfTransaction.Symbol,
                           paramOfTransaction.Operation == EnumOperation.Sell ? PhemexSide.Sell : PhemexSide.Buy,
                           PhemexAlgoOrderType.Limit, paramOfTransaction.Quantity, paramOfTransaction.Price,
                           id, PhemexTimeInForce.GoodTillCancel);
                        }
                        else
                        {
                            if (curCon.Value.Rest.GetTypeMarket() == PhemexTypeMarket.Spot)
                            {
                                var sec = BaseTable.CurrentParamModelList.FirstOrDefault(x => x.Symbol.Equals(paramOfTransaction.Symbol) && x.ClassCode == "Phemex (Spot)");
                                if (sec == null)
                                    return "";
                                _ = curCon.Value.Rest.PlaceOrderAsync(sec.ShortName,
                                        paramOfTransaction.Operation == EnumOperation.Sell ? PhemexSide.Sell : PhemexSide.Buy,
                                        PhemexAlgoOrderType.Limit, paramOfTransaction.Quantity, paramOfTransaction.Price,
                                        id, PhemexTimeInForce.GoodTillCancel);
                            }
                        }
                    }
                    // A post-only limit order uses the same symbol choice, with PostOnly as its
                    // time in force.
                    if (!paramOfTransaction.IsMarketOrder && paramOfTransaction.IsPostOnly)
                    {
                        if (curCon.Value.Rest.GetTypeMarket() == PhemexTypeMarket.Futures)
                        {
                            _ = curCon.Value.Rest.PlaceOrderAsync(paramOfTransaction.Symbol,
                           paramOfTransaction.Operation == EnumOperation.Sell ? PhemexSide.Sell : PhemexSide.Buy,
                           PhemexAlgoOrderType.Limit, paramOfTransaction.Quantity, paramOfTransaction.Price,
                           id, PhemexTimeInForce.PostOnly);
                        }
                        else
                        {
                            if (curCon.Value.Rest.GetTypeMarket() == PhemexTypeMarket.Spot)
                            {
                                var sec = BaseTable.CurrentParamModelList.FirstOrDefault(x => x.Symbol.Equals(paramOfTransaction.Symbol) && x.ClassCode == "Phemex (Spot)");
                                if (sec == null)
                                    return "";
                                _ = curCon.Value.Rest.PlaceOrderAsync(sec.ShortName,
                                        paramOfTransaction.Operation == EnumOperation.Sell ? PhemexSide.Sell : PhemexSide.Buy,
                                        PhemexAlgoOrderType.Limit, paramOfTransaction.Quantity, paramOfTransaction.Price,
                                        id, PhemexTimeInForce.PostOnly);
                            }
                        }
                    }

                    // Market orders go out as limit orders priced 1% through the last price and
                    // rounded to the security's Accuracy, with spot sending ShortName and futures
                    // Symbol. Example: a last price of 100 and Accuracy 2 give a buy at 101 and a
                    // sell at 99.01.
                    if (paramOfTransaction.IsMarketOrder)
                    {
                        if (curCon.Value.Rest.GetTypeMarket() == PhemexTypeMarket.Spot)
                        {
                            // A missing spot security is only logged, and no order is sent.
                            var sec = BaseTable.CurrentParamModelList.FirstOrDefault(x => x.Symbol.Equals(paramOfTransaction.Symbol) && x.ClassCode == "Phemex (Spot)");
                            if (sec != null)
                            {
                                var p = paramOfTransaction.Operation == EnumOperation.Sell ? Math.Round(sec.LastPrice / 1.01, sec.Accuracy) : Math.Round(sec.LastPrice * 1.01, sec.Accuracy);

                                _ = curCon.Value.Rest.PlaceOrderAsync(sec.ShortName,
                                paramOfTransaction.Operation == EnumOperation.Sell ? PhemexSide.Sell : PhemexSide.Buy,
                                PhemexAlgoOrderType.Limit, paramOfTransaction.Quantity, p,
                                id, PhemexTimeInForce.GoodTillCancel);
                            }
                            else
                                ConnectorLogger.WriteLog(new MessageModel
                                {
                                    ActionName = "Phemex (TransactionOrder)",
                                    ActionTime = DateTime.UtcNow,
                                    ExchangeName = "Phemex (Spot)",
                                    Message = "Не найден ISecurity: " + paramOfTransaction.Symbol
                                });
                        }
                        else if (curCon.Value.Rest.GetTypeMarket() == PhemexTypeMarket.Futures)
                        {
                            var sec = BaseTable.CurrentParamModelList.FirstOrDefault(x => x.Symbol.Equals(paramOfTransaction.Symbol) && x.ClassCode == "Phemex (Futures)");
                            if (sec != null)
                            {
                                var p = paramOfTransaction.Operation == EnumOperation.Sell ? Math.Round(sec.LastPrice / 1.01, sec.Accuracy) : Math.Round(sec.LastPrice * 1.01, sec.Accuracy);

                                _ = curCon.Value.Rest.PlaceOrderAsync(sec.Symbol,
                                paramOfTransaction.Operation == EnumOperation.Sell ? PhemexSide.Sell : PhemexSide.Buy,
                                PhemexAlgoOrderType.Limit, paramOfTransaction.Quantity, p,
                                id, PhemexTimeInForce.GoodTillCancel);
                            }
                        }
                    }
                    return id;
                }
                else if (paramOfTransaction.TypeOrder == EnumTypeTransaction.KillOrder)
                {
                    // Cancels by OrderNumberForKill, passing the security's Symbol for futures and
                    // its ShortName for spot. A missing security returns an empty string;
                    // otherwise the method goes on to return 0.
                    if (curCon.Value.Rest.GetTypeMarket() == PhemexTypeMarket.Futures)
                    {
                        var sec = BaseTable.CurrentParamModelList.FirstOrDefault(x => x.Symbol.Equals(paramOfTransaction.Symbol) && x.ClassCode == "Phemex (Futures)");
                        if (sec == null)
                            return "";
                        _ = curCon.Value.Rest.CancelOrderAsync(sec.Symbol, paramOfTransaction.OrderNumberForKill);
                    }
                    else
                    { 
                    if (curCon.Value.Rest.GetTypeMarket() == PhemexTypeMarket.Spot)
                        {
                            var sec = BaseTable.CurrentParamModelList.FirstOrDefault(x => x.Symbol.Equals(paramOfTransaction.Symbol) && x.ClassCode == "Phemex (Spot)");
                            if (sec == null)
                                return "";
                            _ = curCon.Value.Rest.CancelOrderAsync(sec.ShortName, paramOfTransaction.OrderNumberForKill);
                           
                        }
                    }
                    

                }
             }
            else
            {
                _queueMessage.PostMessage($"Phemex: {LanguageModel.GetString(LanguageBaseKeys.SendOnlyUsePrivateModeKey)}");

            }

            // 0 is the result for cancellations, public accounts, unmatched accounts and any other
            // order type.
            return "0";
        }
    }
}
