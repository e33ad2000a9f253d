/*
 * Connects the trading platform to KuCoin spot or futures markets through one shared public
 * wrapper and one wrapper per configured account. Connect reads each used terminal's settings into
 * a map from Connector to KucoinWrapper. It then starts a two-second DispatcherTimer whose ticks
 * run Work on a BackgroundWorker, and a tick is skipped while the previous pass is still busy.
 * Work does the first subscription, refreshes tickers every five minutes, applies the symbol
 * changes queued by BaseMon_OnChangeSymbols, restores data after socket reconnects and updates the
 * connection state. Disconnect only raises a flag that the next Work pass or Connect acts on,
 * while orders, order books and history requests use the same wrappers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Adapter;
using Adapter.Logic;
using Adapter.Model;
using Connector.Enums;
using CryptoCon.Kucoin.Enums;
using PRIVALIN.Resources;
using Kucoin.Net.Enums;
using BelbeNor;
using BelbeNor.CommonSettings.Notice;
using BelbeNor.Models;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using BelbeNor.Terminals;
using BelbeNor.UserConnector;

namespace Connector.CryptoExchanges.Kucoin
{
    /// <summary>
    /// State here is shared between the dispatcher thread that runs Connect, Disconnect and the
    /// timer, the BackgroundWorker that runs Work, and the tasks started from both, so changes must
    /// keep the locking and flag order described below.
    /// </summary>
    public class KucoinConnector : AbstractTerminal
    {
        /// <summary>
        /// Set by Connect from each used account whose TypeAccount is Spot or Futures, so the last
        /// such account wins; Work uses this single value for every public subscription.
        /// </summary>
        public TypeMarket TypeMarket { get; set; }

        /// <summary>
        /// One queue is handed to every wrapper; Work starts handling it on the first pass after
        /// Connect and ReleaseSubscriptions stops it.
        /// </summary>
        private QueueMessage _queueMessage = new();
        /// <summary>
        /// Built without keys, it serves tickers, history candles and public channels for all
        /// accounts at once.
        /// </summary>
        private KucoinWrapper PublicKucoinWrapper { get; set; }

        /// <summary>
        /// Raised by Disconnect and cleared by whichever of Work or Connect releases the
        /// subscriptions first.
        /// </summary>
        private bool unSubscribe;
        /// <summary>
        /// Stays false until a Work pass has finished every initial subscription, so a pass that
        /// throws repeats them on the next tick.
        /// </summary>
        private bool _connected;

        /// <summary>
        /// Read from an "IsGetDealOrder" setting, which is not among the settings built here, so it
        /// falls back to true unless a terminal's settings carry that control.
        /// </summary>
        private bool? _isGetDealOrder;
        /// <summary>
        /// Recreated by each Connect; the timer tick starts it only when it is idle.
        /// </summary>
        private BackgroundWorker woker;
        private DispatcherTimer _dsTimer = new DispatcherTimer();
        /// <summary>
        /// Overwritten for each account during Connect; the value copied into each Connector is
        /// what Work and TransactionOrder later read.
        /// </summary>
        private bool _isConnectorPrivate;
        private bool? _isOrderBookConnect;
        /// <summary>
        /// Time of the next ticker refresh; its default of DateTime.MinValue makes the first Work
        /// pass refresh at once.
        /// </summary>
        private DateTime _lastTime;
        /// <summary>
        /// Last used terminal seen when loading completed; TransactionOrder passes it to
        /// CalcTransaction.
        /// </summary>
        private ITerminalInfo _curTerminal;
        /// <summary>
        /// Lets ConnectError report only the first failure; a completed load or Disconnect clears
        /// it again.
        /// </summary>
        public bool SendMes;
        public string Error;
        /// <summary>
        /// Offset in seconds that GetServerTime adds to the local UTC clock.
        /// </summary>
        public double _difTime;
        /// <summary>
        /// Appended to each order tag so two orders placed within the same tick still get different
        /// tags.
        /// </summary>
        private int _counterTransaction { get; set; }

        /// <summary>
        /// One entry per account with a public key; TransactionOrder finds the account by matching
        /// Key and SecretKey against the order's Account and ClientCode.
        /// </summary>
        private Dictionary<Connector, KucoinWrapper> _dictionaryConnectors { get; set; }

        /// <summary>
        /// Pending symbol changes filled by BaseMon_OnChangeSymbols and drained by Work, so every
        /// access takes a lock on the list itself.
        /// </summary>
        private List<AvalibleInstrumentsModel> addedSymbols { get; set; }
        private List<AvalibleInstrumentsModel> deletedSymbols { get; set; }

        /// <summary>
        /// Holds the reload tasks for accounts whose private socket reconnected; Work swaps in a
        /// new list before waiting on them.
        /// </summary>
        private List<Task> tasksReconnected { get; set; } = new List<Task>();
        /// <summary>
        /// Order books already registered with dataStorage; UpdateGlass writes later updates into
        /// these objects instead of registering new ones.
        /// </summary>
        private List<Glass> _glasses = new List<Glass>();
        private int count;
        private static readonly DataStorage dataStorage = DataStorage.Instance;

        /// <summary>
        /// Prepares the adapter name, settings and the public wrapper; account wrappers are only
        /// created later by Connect.
        /// </summary>
        public KucoinConnector()
        {
            NameUserAdapter = ExchangeName.Kucoin.ToString();
            UserConSetting = CreateUserConSetting();
            CommonConSetting.Add(new SettingUserCon
            {
                NameParam = "SortInstr",
                NameControl = "SortInstr",
                IsUseInstrumentSort = true
            });
            IsSupplyData = true;

            PublicKucoinWrapper = new KucoinWrapper(_queueMessage, this, false);
            _dictionaryConnectors = new Dictionary<Connector, KucoinWrapper>();
            addedSymbols = new List<AvalibleInstrumentsModel>();
            deletedSymbols = new List<AvalibleInstrumentsModel>();

            // From here on, symbol additions and removals are only queued; nothing is subscribed
            // until Work drains the lists.
            BaseMon.OnChangeSymbols += BaseMon_OnChangeSymbols;
        }

        /// <summary>
        /// Returns a freshly built list on every call, so editing the settings of one terminal does
        /// not change another terminal's objects.
        /// </summary>
        public override List<SettingUserCon> GetUserConSetting()
        {
            return CreateUserConSetting();
        }

        /// <summary>
        /// NameControl values are the fixed keys that Connect searches for, while NameParam and
        /// Description are localized display text. The connector mode choices are the
        /// ConnectionType names, and Connect treats any choice other than Public as a private
        /// connection. The leverage default of 2 is the same value Connect falls back to when the
        /// setting is missing.
        /// </summary>
        private List<SettingUserCon> CreateUserConSetting()
        {
            var res = new List<SettingUserCon>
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
                    Description = LanguageModel.GetString(LanguageTerminalKeys.ApiPasswordDescriptionKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.ApiPasswordKey),
                    NameControl = "APIPassword",
                    IsStirng = true,
                    ValueString = ""
                },

                new SettingUserCon
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeDescriptionKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeKey),
                    NameControl = "ConnectorMode",
                    IsListString = true,
                    ValueListString = new List<string>( Enum.GetValues<ConnectionType>().Select(x => x.ToString())),
                    IsChangeAfterConnect = false
                },

                new SettingUserCon
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.TypeAccountDescriptionKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.TypeAccountKey),
                    NameControl = "TypeAccount",
                    IsListString = true,
                    ValueListString = new List<string> {CryptoMarketType.Spot.ToString(), CryptoMarketType.Futures.ToString()},
                    ValueString = "Спот",
                    IsChangeAfterConnect = false
                },

                new SettingUserCon
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.LeverageDescriptionKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.LeverageKey),
                    NameControl = "Leverage",
                    IsDigit = true,
                    ValueDigit = 2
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

            return res;
        }

        /// <summary>
        /// Runs on whatever thread raises the event and only queues the symbols; Work applies
        /// removals first, then additions, and clears an entry only after it has been applied.
        /// </summary>
        private void BaseMon_OnChangeSymbols(List<AvalibleInstrumentsModel> addSymbols,
           List<AvalibleInstrumentsModel> delSymbols)
        {
            if (addSymbols.Any())
            {
                foreach (var symb in addSymbols)
                {
                    // The lock is taken per item, so Work may copy a partly added batch; the rest
                    // stays queued and is applied on a later pass.
                    lock (addedSymbols) addedSymbols.Add(symb);
                }
            }

            if (delSymbols.Any())
            {
                foreach (var symb in delSymbols)
                {
                    lock (deletedSymbols) deletedSymbols.Add(symb);
                }
            }
        }

        /// <summary>
        /// CommonLogic must exist before Work, ConnectError or Disconnect raise their alerts. The
        /// initial ticker load runs on the thread pool so the caller is not blocked.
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
        /// Blocks on the wrapper's ticker request, so a failed request throws here; when Work calls
        /// it, that fault resets the refresh time. Each security gets a sort key from its base
        /// asset and market, e.g. BaseActive "BTC" with class code "Kucoin (Spot)" gives "BTC
        /// (Spot)", and any other class code gives "BTC (Futures)". An empty result posts the
        /// download error to the message queue instead.
        /// </summary>
        private void SetTicker(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            var tickerResult = PublicKucoinWrapper.GetTickersAsync(avalibleInstrumentsModels).Result;

            var securities = tickerResult.ToList();
            if (securities.Any())
            {
                foreach (var security in securities)
                {
                    var key = (security.ClassCode == "Kucoin (Spot)") ? security.BaseActive + " (Spot)" : security.BaseActive + " (Futures)";
                    AddSortInst(security, key, true);
                }
            }
            else
            {
                _queueMessage.PostMessage(NameUserAdapter + ": " + LanguageModel.GetString(LanguageBaseKeys.ErrorDownloadedInstrumentKey));
            }
        }

        /// <summary>
        /// Builds a Connector and wrapper for every non-empty PublicKey setting of each used
        /// terminal, fills that terminal's account list, and starts the polling timer.
        /// Subscriptions are not made here; the first Work pass makes them. The method returns true
        /// whatever the settings contain.
        /// </summary>
        public override bool Connect()
        {
            _isConnectorPrivate = false;
            IsConnect = false;
            // ReleaseSubscriptions must run before the map is filled below, because it replaces
            // _dictionaryConnectors with an empty one and would otherwise drop the new accounts.
            if (unSubscribe)
            {
                unSubscribe = false;
                ReleaseSubscriptions();
            }

            // Zero until an account sets it; an account whose TypeAccount matches neither Spot nor
            // Futures falls back to spot below.
            TypeMarket type = 0;

            foreach (var terminal in ListTerminalInfo)
            {
                if (terminal.IsUse)
                {
                    terminal.IsConnect = true;
                    terminal.Comment = "";
                    SetColor(terminal);

                    foreach (var connectSetting in ((TerminalInfo)terminal).UserConSettings)
                    {
                        // Only a PublicKey setting with a value creates an account, so a terminal
                        // without a key adds nothing to the map and gets no account pair.
                        if (connectSetting.NameControl is "PublicKey" && !string.IsNullOrEmpty(connectSetting.ValueString))
                        {
                            terminal.AccountsPairs = new ObservableCollection<AccountsPair>();
                            terminal.AccountsString = terminal.Name + " (" + connectSetting.ValueString + ")";
                            var publicKey = ((TerminalInfo)terminal).UserConSettings
                                .FirstOrDefault(a => a.NameControl is "PublicKey")?.ValueString;
                            var secretKey = ((TerminalInfo)terminal).UserConSettings
                                .FirstOrDefault(a => a.NameControl is "SecretKey")?.ValueString;
                            var apiPassword = ((TerminalInfo)terminal).UserConSettings
                                .FirstOrDefault(a => a.NameControl is "APIPassword")?.ValueString;
                            var typeAccount = ((TerminalInfo)terminal).UserConSettings
                                .FirstOrDefault(a => a.NameControl is "TypeAccount")?.ValueString;
                            var connectorMode = ((TerminalInfo)terminal).UserConSettings
                                .FirstOrDefault(a => a.NameControl is "ConnectorMode")?.ValueString;
                            var leverage = ((TerminalInfo)terminal).UserConSettings
                                .FirstOrDefault(a => a.NameControl is "Leverage")?.ValueDigit;
                            _isOrderBookConnect = ((TerminalInfo)terminal).UserConSettings
                                .FirstOrDefault(a => a.NameControl is "IsOrderBook")?.ValueBool;
                            _isGetDealOrder = ((TerminalInfo)terminal).UserConSettings
                                .FirstOrDefault(a => a.NameControl is "IsGetDealOrder")?.ValueBool;

                            // A missing mode setting counts as public, so no private
                            // subscriptions, user data or orders are made for that account.
                            connectorMode ??= ConnectionType.Public.ToString();

                            _isOrderBookConnect ??= false;
                            _isGetDealOrder ??= true;

                            // A missing key, secret or password becomes a unique non-null string,
                            // so the wrapper never receives null credentials.
                            publicKey ??= $"TEST   {Guid.NewGuid()}";
                            secretKey ??= $"TEST   {Guid.NewGuid()}";
                            apiPassword ??= $"TEST   {Guid.NewGuid()}";

                            if (connectorMode != ConnectionType.Public.ToString() )
                            {
                                _isConnectorPrivate = true;
                            }
                            else
                            {
                                _isConnectorPrivate = false;
                            }

                            // The local type is reset for each account, but the TypeMarket
                            // property keeps its previous value when TypeAccount matches neither
                            // option.
                            type = TypeMarket.Spot;

                            if (typeAccount == CryptoMarketType.Spot.ToString() )
                            {
                                TypeMarket = TypeMarket.Spot;
                                type = TypeMarket.Spot;
                            }
                            else if (typeAccount == CryptoMarketType.Futures.ToString() )
                            {
                                TypeMarket = TypeMarket.Futures;
                                type = TypeMarket.Futures;
                            }

                            // Leverage falls back to 2 when the setting is absent, and the cast
                            // truncates a fractional value, e.g. 2.7 becomes 2. Dictionary.Add
                            // throws if an equal key is already present.
                            _dictionaryConnectors.Add(
                                new Connector()
                                {
                                    NameConnector = terminal.Name,
                                    IsPrivateConnect = _isConnectorPrivate,
                                    Key = publicKey,
                                    SecretKey = secretKey,
                                    ApiKey = apiPassword,
                                    Market = type,
                                    IsGetDealOrder = _isGetDealOrder.GetValueOrDefault(),
                                    Leverage = (int)(leverage ?? 2)
                                },
                                new KucoinWrapper(type, _queueMessage, this, false, publicKey, secretKey, apiPassword));

                            // Account and ClientCode here are the public key and secret that
                            // TransactionOrder later compares with Key and SecretKey to pick the
                            // account's wrapper.
                            terminal.AccountsPairs.Add(new AccountsPair()
                            {
                                Account = publicKey,
                                ClientCode = secretKey,
                                IsCryptoExchange = true,
                                AccountClientCode = $"{NameUserAdapter}: {terminal.Name} ({connectSetting.ValueString})"
                            });
                        }
                    }
                }
            }


            // Forces the next Work pass to start the queue and make the initial subscriptions.
            _connected = false;

            woker = new BackgroundWorker();
            woker.DoWork += Work;
            // Work is polled every 2000 ms, which also sets how quickly reconnects and symbol
            // changes are picked up.
            int second = 2000;
            _dsTimer.Interval = TimeSpan.FromMilliseconds(second);
            _dsTimer.Start();
            // Removing the handler before adding it keeps repeated Connect calls from attaching it
            // twice, which would start the worker twice per tick.
            _dsTimer.Tick -= _dsTimer_Tick;
            _dsTimer.Tick += _dsTimer_Tick;
            return true;
        }

        /// <summary>
        /// Runs on the dispatcher thread; a tick that arrives while the previous Work pass is still
        /// running is dropped rather than queued.
        /// </summary>
        public void _dsTimer_Tick(Object sender, EventArgs args)
        {
            if (!woker.IsBusy)
            {
                woker.RunWorkerAsync();
            }
        }



        /// <summary>
        /// Blocks the calling thread until the public unsubscribe and every private unsubscribe
        /// have finished, then empties the account map so only a new Connect fills it again.
        /// </summary>
        private void ReleaseSubscriptions()
        {
            _queueMessage.StopHandlingQueue();
            PublicKucoinWrapper.UnsubscribeAll().Wait();
            foreach (var connector in _dictionaryConnectors)
            {
                if (connector.Key.IsPrivateConnect)
                {
                    connector.Value.UnsubscribeAll().Wait();
                }
            }
            _dictionaryConnectors = new Dictionary<Connector, KucoinWrapper>();
        }

        /// <summary>
        /// One polling pass, run on the BackgroundWorker. Its order matters: the initial
        /// subscription comes before the ticker refresh and the symbol changes, and reconnect
        /// handling comes before the connection state is checked. Any exception aborts the rest of
        /// the pass and goes to ConnectError, so the next tick repeats what did not finish.
        /// </summary>
        private void Work(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Disconnect only sets this flag. The actual unsubscribe happens here on the
                // worker, or at the next Connect if that comes first, so it does not overlap a
                // pass that is still subscribing. The timer is
                // stopped first so no new pass starts, and the connector map is replaced, which
                // means Connect rebuilds it from the settings.
                if (unSubscribe)
                {
                    _dsTimer.Stop();
                    unSubscribe = false;
                    ReleaseSubscriptions();
                    return;
                }

                if (!_connected)
                {
                    // Starting the queue handler on each initial pass also restarts it after
                    // ReleaseSubscriptions stopped it.
                    _queueMessage.StartHandlingQueueAsync(this);

                    var tasks = new List<Task>();
                   
                    // Public channels for all instruments are subscribed synchronously, with the
                    // single TypeMarket value and the order book flag of the last account Connect
                    // read.
                    PublicKucoinWrapper.SubscribeToPublicChannels(AvalibleInstruments, _isOrderBookConnect, TypeMarket);

                    foreach (var connector in _dictionaryConnectors)
                    {
                        if (connector.Key.IsPrivateConnect)
                        {
                            // For each private account the private subscription and the user data
                            // load run as two parallel tasks, and WaitAll rethrows a fault from
                            // either one as an AggregateException.
                            tasks.Add(Task.Run(() =>
                            {
                                connector.Value.SubscribePrivate(AvalibleInstruments);
                            }));

                            tasks.Add(Task.Run(() =>
                            {
                                connector.Value.GetUserData(AvalibleInstruments, connector.Key.IsGetDealOrder);
                            }));
                        }
                    }

                    Task.WaitAll(tasks.ToArray());
                    // The flag is set after subscribing. If a subscription throws, the pass goes
                    // to ConnectError and the next tick repeats the initial subscription.
                    _connected = true;
                }

                // The refresh is not awaited, so the pass goes on while tickers load; the next
                // refresh is due five minutes after this pass.
                if (DateTime.UtcNow >= _lastTime)
                {
                    _lastTime = DateTime.UtcNow.AddMinutes(5);

                    Task.Run(() =>
                        {
                            SetTicker(AvalibleInstruments);
                        })
                        .ContinueWith(task =>
                        {
                            if (task.IsCanceled || task.IsFaulted)
                            {
                                // Clearing the time makes the next tick, about two seconds later,
                                // retry the ticker load instead of waiting five minutes.
                                _lastTime = DateTime.MinValue;
                            }
                        }); ;
                }

                // Removals are applied before additions, so a symbol that was removed and then
                // re-added within the same interval ends up subscribed. A copy of each list is
                // applied, and its entries are removed only after every private unsubscribe or
                // subscribe task has finished. If one throws, they are kept and the change is
                // retried on the next pass.
                List<AvalibleInstrumentsModel> deleted, added;
                lock (deletedSymbols) deleted = deletedSymbols.ToList();
                if (deleted.Any())
                {
                    PublicKucoinWrapper.UnSubscribePublicChannel(deleted);

                    var tasks = new List<Task>();

                    foreach (var connector in _dictionaryConnectors)
                    {
                        if (connector.Key.IsPrivateConnect)
                        {
                            tasks.Add(connector.Value.UnsubscribeFromPrivate(deleted));
                        }
                    }

                    Task.WaitAll(tasks.ToArray());
                    // Entries queued while this pass ran sit after the copied prefix and survive,
                    // e.g. 3 copied plus 1 added meanwhile leaves only the new one.
                    lock (deletedSymbols) deletedSymbols.RemoveRange(0, deleted.Count);
                }

                lock (addedSymbols) added = addedSymbols.ToList();
                if (added.Any())
                {
                    PublicKucoinWrapper.SubscribeToPublicChannels(added, _isOrderBookConnect, TypeMarket);
                    
                    var tasks = new List<Task>();

                    foreach (var connector in _dictionaryConnectors)
                    {
                        if (connector.Key.IsPrivateConnect)
                        {
                            // This is called for every private account whatever its market, and
                            // only with the newly added symbols.
                            tasks.Add(connector.Value.SubscribeToFuturesNewSymbolPrivate(added));
                        }
                    }

                    Task.WaitAll(tasks.ToArray());
                    lock (addedSymbols) addedSymbols.RemoveRange(0, added.Count);
                }

                // After the public socket reconnects, both of its flags are cleared and missing
                // history is requested again; IsConnect is set here, so the load announcement
                // below does not repeat.
                if (PublicKucoinWrapper.kucoinSocket.ReconnectEndPublic)
                {
                    PublicKucoinWrapper.kucoinSocket.ReconnectEndPublic = false;
                    PublicKucoinWrapper.kucoinSocket.LostConnectionPublic = false;
                    RepeatRequestHistory();
                    IsConnect = true;
                }

                // Each account whose private socket finished reconnecting reloads its user data.
                // Deal orders are always requested here, unlike the initial load, which follows
                // the account's setting.
                foreach (var connector in _dictionaryConnectors)
                {
                    if (connector.Value.kucoinSocket.ReconnectEnd)
                    {
                        tasksReconnected.Add(Task.Run(() =>
                        {
                            connector.Value.GetUserData(AvalibleInstruments, true);
                            // The flags are cleared only after GetUserData returns, so a reload
                            // that throws leaves them set and is retried on the next pass.
                            connector.Value.kucoinSocket.LostConnection = false;
                            connector.Value.kucoinSocket.ReconnectEnd = false;
                        }));
                    }
                }

                if (tasksReconnected.Any())
                {
                    // The list is replaced before waiting, so a reload that throws does not leave
                    // finished tasks to be waited on again.
                    var reconnected = tasksReconnected.ToArray();
                    tasksReconnected = new List<Task>();
                    Task.WaitAll(reconnected);
                }

                CheckLoadCandleForRobot();

                // A lost public connection marks the adapter disconnected until the socket reports
                // that the reconnect has ended.
                if (PublicKucoinWrapper.kucoinSocket.LostConnectionPublic)
                {
                    IsConnect = false;
                }

                // On the first successful pass, and after any pass that ConnectError marked as
                // disconnected, this announces the completed load, marks the used terminals
                // connected and clears SendMes so a later error is reported again.
                if (!IsConnect && !PublicKucoinWrapper.kucoinSocket.LostConnectionPublic)
                {
                    IsConnect = true;
                    IsLoad = true;

                    _queueMessage.PostMessage(NameUserAdapter + ": " + LanguageModel.GetString(LanguageBaseKeys.DataLoadCompletedKey));

                    foreach (var terminal in ListTerminalInfo)
                    {
                        if (terminal.IsUse)
                        {
                            // The assignment is repeated for each used terminal, so the last one
                            // in the list is kept.
                            _curTerminal = terminal;

                            terminal.IsConnect = true;
                            terminal.Comment = "";
                            SetColor(terminal);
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
                // Errors are not rethrown; the timer keeps ticking and the next pass retries
                // whatever failed.
                ConnectError(ex);
            }
        }

        /// <summary>
        /// Reports only the first error after a successful load or a Disconnect, because SendMes
        /// stays true until one of them clears it. Terminals are marked disconnected and the
        /// disconnect alert is raised only if the adapter was connected.
        /// </summary>
        private void ConnectError(Exception ex)
        {
            if (!SendMes)
            {
                BaseMon.Raise_OnSomething($"{NameUserAdapter} - {LanguageModel.GetString(LanguageBaseKeys.ErrorKey)}: {ex.Message}");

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

                    BaseMon.Raise_ConnectionResultEvent();
                    CommonLogic._commonFunction.Alert(EnumNotice.Disconnect);
                    IsConnect = false;
                }

                SendMes = true;
            }
        }

        /// <summary>
        /// Marks the used terminals disconnected and raises unSubscribe only when at least one
        /// terminal is in use; the unsubscribe itself happens later in Work or Connect. The
        /// disconnect alert is raised only if some terminal was connected beforehand.
        /// </summary>
        public override void Disconnect()
        {
            var isNotice = false;
            foreach (var terminal in ListTerminalInfo)
            {
                if (terminal.IsUse)
                {
                    if (terminal.IsConnect)
                    {
                        isNotice = true;
                    }

                    terminal.IsConnect = false;
                    SetColor(terminal);

                    unSubscribe = true;
                }
            }

            BaseMon.Raise_ConnectionResultEvent();


            if (isNotice)
            {
                CommonLogic._commonFunction.Alert(EnumNotice.Disconnect);
            }

            IsConnect = false;
            IsLoad = false;
            SendMes = false;
            Error = "";
            // Clearing this makes the next Work pass subscribe again if the timer is still running
            // when Connect has not rebuilt the map.
            _connected = false;

            RepeatRequestHistory();
        }

        /// <summary>
        /// Places or cancels an order through the wrapper of the account whose key and secret match
        /// the order's Account and ClientCode. Wrapper calls are not awaited, so a new order's tag
        /// is returned before the exchange answers. Kill orders, non-private accounts and unknown
        /// accounts all return "0".
        /// </summary>
        public override string TransactionOrder(ParamOfTransactionModel paramOfTransaction)
        {
            CalcTransaction(_curTerminal);
            var connector = _dictionaryConnectors.FirstOrDefault(x => x.Key.Key == paramOfTransaction.Account && x.Key.SecretKey == paramOfTransaction.ClientCode);
            if (connector.Key != null)
            {
                if (connector.Key.IsPrivateConnect)
                {
                    if (paramOfTransaction.TypeOrder == EnumTypeTransaction.NewOrder)
                    {
                        // For example, the fourth order placed gives "Kucoin-<UTC ticks>-3", since
                        // the counter starts at 0 and grows only after a new order is sent.
                        var tag = NameUserAdapter + "-" + DateTime.UtcNow.Ticks + "-" + _counterTransaction;
                        var shortName = GetSymbolShortName(paramOfTransaction);
                        var quantityInLots = 0.0;
                        // A null class code is matched as an empty string; if no instrument
                        // matches, the quantity stays 0 and the order is still sent.
                        var security = BaseTable.CurrentParamModelList.Find(x => x.ShortName.Equals(shortName) && x.ClassCode == (paramOfTransaction.ClassCode ?? ""));
                        if (security != null)
                        {
                            if (paramOfTransaction.ClassCode == "Kucoin (Futures)")
                            {
                                // Futures quantities are converted into contracts, e.g. 10 with
                                // LotSize 0.01 gives 1000, while spot quantities are sent
                                // unchanged.
                                quantityInLots = paramOfTransaction.Quantity / security.LotSize;
                            }
                            else
                            {
                                quantityInLots = paramOfTransaction.Quantity;
                            }
                        }

                        if (!paramOfTransaction.IsMarketOrder)
                        {
                            // A plain limit order stays good till cancelled; the post-only branch
                            // passes an extra true as its last argument.
                            if (!paramOfTransaction.IsPostOnly)
                            {
                                connector.Value.PlaceOrderAsync(shortName,
                                    paramOfTransaction.Operation == EnumOperation.Sell ? OrderSide.Sell : OrderSide.Buy,
                                    NewOrderType.Limit, connector.Key.Leverage, Convert.ToDecimal(quantityInLots),
                                    tag, TimeInForce.GoodTillCanceled, Convert.ToDecimal(paramOfTransaction.Price));
                            }
                            else
                            {
                                if (connector.Key.Market == TypeMarket.Futures)
                                {
                                    connector.Value.PlaceOrderAsync(shortName,
                                        paramOfTransaction.Operation == EnumOperation.Sell ? OrderSide.Sell : OrderSide.Buy,
                                        NewOrderType.Limit, connector.Key.Leverage, Convert.ToDecimal(quantityInLots),
                                        tag, TimeInForce.GoodTillCanceled, Convert.ToDecimal(paramOfTransaction.Price), true);
                                }
                                else
                                {
                                    connector.Value.PlaceOrderAsync(shortName,
                                        paramOfTransaction.Operation == EnumOperation.Sell ? OrderSide.Sell : OrderSide.Buy,
                                        NewOrderType.Limit, connector.Key.Leverage, Convert.ToDecimal(quantityInLots),
                                        tag, TimeInForce.GoodTillCanceled, Convert.ToDecimal(paramOfTransaction.Price), true);
                                }
                            }
                        }

                        // Market orders are sent without a price or time in force, and leverage is
                        // still passed as for limit orders.
                        if (paramOfTransaction.IsMarketOrder)
                        {
                            connector.Value.PlaceOrderAsync(shortName,
                                paramOfTransaction.Operation == EnumOperation.Sell ? OrderSide.Sell : OrderSide.Buy,
                                NewOrderType.Market, connector.Key.Leverage, Convert.ToDecimal(quantityInLots),
                                tag);
                        }

                        _counterTransaction++;
                        return tag;
                    }

                    if (paramOfTransaction.TypeOrder == EnumTypeTransaction.KillOrder)
                    {
                        // Cancels by the symbol's short name and the order number to kill; the
                        // result is not awaited and the method still returns "0".
                        connector.Value.CancelOrderAsync(GetSymbolShortName(paramOfTransaction), paramOfTransaction.OrderNumberForKill);
                    }
                }
                else
                {
                    // Orders from an account in public mode are not sent; only a message is
                    // posted.
                    _queueMessage.PostMessage(connector.Key.NameConnector + ": " + LanguageModel.GetString(LanguageBaseKeys.SendOnlyUsePrivateModeKey));
                }
            }

            return "0";
        }

        public override DateTime GetServerTime()
        {
            // Local UTC time shifted by _difTime, e.g. an offset of -1.5 gives the local clock
            // minus 1.5 seconds.
            TimeServer = DateTime.UtcNow.AddSeconds(_difTime);
            return TimeServer;
        }

        public override void GetSymbolsSupplyData()
        {
        }

        /// <summary>
        /// The timeframes that history downloads from this exchange may request.
        /// </summary>
        public override List<EnumTimeFrameDownLoad> GetTimeFramesSupplyData()
        {
            return new List<EnumTimeFrameDownLoad>
            {
                EnumTimeFrameDownLoad.Minutes1,
                EnumTimeFrameDownLoad.Minutes5,
                EnumTimeFrameDownLoad.Minutes15,
                EnumTimeFrameDownLoad.Minutes30,
                EnumTimeFrameDownLoad.Hour1,
                EnumTimeFrameDownLoad.Hour4,
                EnumTimeFrameDownLoad.Day,
                EnumTimeFrameDownLoad.Week
            };
        }

        /// <summary>
        /// Blocks the caller until the public wrapper returns the candles between dateStart and
        /// dateEnd, and the wrapper's failure surfaces here as an exception.
        /// </summary>
        public override Candles GetHistoryData(AvalibleInstrumentsModel symbol, EnumTimeFrameDownLoad timeFrame,
            DateTime dateStart,
            DateTime dateEnd, int deep, ForeignInstrumentModel? instr = null)
        {
            var kuCoinResponse = PublicKucoinWrapper.GetHistoryKlinesAsync(symbol, timeFrame, dateStart, dateEnd);
            return kuCoinResponse.Result;
        }

        /// <summary>
        /// The first order book seen for a symbol and class code is padded and registered; later
        /// books for that pair are copied into the registered object. Depth comes from the number
        /// of buy levels: more than 92 gives 100, more than 42 gives 50, more than 12 gives 20,
        /// otherwise 10, e.g. 30 buy levels gives 20.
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

            var isAdd = true;
            // Copying into the stored quotations keeps the objects already handed to dataStorage
            // the ones that change. The stored depth is fixed at registration, so with a stored
            // depth of 20 and an update of 15 levels, levels 0 to 14 are copied and 15 to 19 are
            // zeroed, while deeper update levels are dropped.
            for (var i = 0; i < _glasses.Count; i++)
            {
                var item = _glasses[i];
                if (item != null)
                {
                    if (glass.Symbol == item.Symbol && glass.ClassCode == item.ClassCode)
                    {
                        isAdd = false;

                        // The casts need the stored quotations to be GlassQuotation objects, which
                        // the padding below creates when a book is first registered.
                        for (var j = 0; j < item.Deep; j++)
                        {
                            if (j < glass.QuotationsBuy.Count)
                            {
                                ((GlassQuotation)item.QuotationsBuy[j]).Qty = glass.QuotationsBuy[j].Qty;
                                ((GlassQuotation)item.QuotationsBuy[j]).Price = glass.QuotationsBuy[j].Price;
                                ((GlassQuotation)item.QuotationsBuy[j]).IsBuy = true;
                            }
                            else
                            {
                                ((GlassQuotation)item.QuotationsBuy[j]).Qty = 0;
                                ((GlassQuotation)item.QuotationsBuy[j]).Price = 0;
                                ((GlassQuotation)item.QuotationsBuy[j]).IsBuy = true;
                            }

                            if (j < glass.QuotationsSell.Count)
                            {
                                ((GlassQuotation)item.QuotationsSell[j]).Qty = glass.QuotationsSell[j].Qty;
                                ((GlassQuotation)item.QuotationsSell[j]).Price = glass.QuotationsSell[j].Price;
                            }
                            else
                            {
                                ((GlassQuotation)item.QuotationsSell[j]).Qty = 0;
                                ((GlassQuotation)item.QuotationsSell[j]).Price = 0;
                            }
                        }
                    }
                }
            }

            if (isAdd)
            {
                // Padding both sides to the chosen depth lets later updates write every level by
                // index without going out of range.
                for (var i = glass.QuotationsBuy.Count; i < glass.Deep; i++)
                {
                    glass.QuotationsBuy.Add(new GlassQuotation());
                }

                for (var i = glass.QuotationsSell.Count; i < glass.Deep; i++)
                {
                    glass.QuotationsSell.Add(new GlassQuotation());
                }

                _glasses.Add(glass);
                // Registered only once per symbol and class code; later calls only change the
                // stored book's quotations.
                dataStorage.AddGlass(MainDispatcher, glass);
            }
        }

        /// <summary>
        /// Finds the instrument by symbol and class code and returns its short name, or an empty
        /// string if none matches, which TransactionOrder then passes on to the wrapper.
        /// </summary>
        public string GetSymbolShortName(ParamOfTransactionModel paramOfTransaction)
        {
            var security = BaseTable.CurrentParamModelList.Find(x => x.Symbol == paramOfTransaction.Symbol && x.ClassCode == paramOfTransaction.ClassCode);
            if (security != null)
            {
                return security.ShortName;
            }

            return string.Empty;
        }
    }
}
