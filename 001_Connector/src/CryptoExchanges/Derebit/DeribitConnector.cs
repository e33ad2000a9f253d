/*
 * Connects the terminal to Deribit through one public DeribitWrapper for market data and one
 * DeribitWrapper for each configured account. Connect only builds the accounts and starts a
 * two-second DispatcherTimer. Each tick runs Work on a BackgroundWorker, which does the
 * subscribing, applies queued symbol changes, watches the socket reconnect flags and raises the
 * connect events. Disconnect and Connect talk to Work through shared flags: unSubscribe asks for a
 * teardown, and _connected tells Work whether the first subscription is still to be done.
 * TransactionOrder sends orders through the account whose key pair matches. UpdateGlass merges
 * order books it receives into one stored Glass per symbol.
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
using CryptoCon.Deribit.Enum;
using Deribit.Deribit.Net.Enums;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.CommonSettings.Notice;
using BelbeNor.Models;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using BelbeNor.Terminals;
using BelbeNor.UserConnector;

namespace Connector.CryptoExchanges.Derebit
{
    public class DeribitConnector : AbstractTerminal
    {
        /// <summary>
        /// Settings of one account connection (nested, as in HuobiConnector, so that
        /// "Connector.Models" in this namespace still names the project's namespace).
        /// </summary>
        public class Connector
        {
            public bool IsPrivateConnect { get; set; }
            public bool IsGetDealOrder { get; set; }
            public DeribitTypeMarket Market { get; set; }
            public string NameConnector { get; set; } = string.Empty;
            public string Key { get; set; } = string.Empty;
            public string SecretKey { get; set; } = string.Empty;
        }

        /// <summary>
        /// One queue is shared by the public wrapper and every account wrapper. Work starts it, and
        /// a teardown stops it.
        /// </summary>
        private QueueMessage _queueMessage = new();
        /// <summary>
        /// Wrapper without keys, used for instruments, history and public channels.
        /// </summary>
        private DeribitWrapper PublicDeribitWrapper { get; set; }

        /// <summary>
        /// Set by Disconnect and consumed by the next Work pass or by Connect, whichever runs
        /// first.
        /// </summary>
        private bool unSubscribe;
        /// <summary>
        /// Stays false until Work's first pass has subscribed everything. A pass that throws before
        /// setting it repeats the whole first step on the next tick.
        /// </summary>
        private bool _connected;

        private bool? _isGetDealOrder;
        private BackgroundWorker woker;
        private DispatcherTimer _dsTimer = new DispatcherTimer();
        private bool _isConnectorPrivate;
        /// <summary>
        /// Shared by all accounts: the last account read in Connect decides whether public order
        /// books are subscribed.
        /// </summary>
        private bool? _isOrderBookConnect;
        /// <summary>
        /// Starts five minutes ahead, because ExecuteUserConnector already loads the tickers; the
        /// periodic reload in Work first fires after that.
        /// </summary>
        private DateTime _lastTime = DateTime.UtcNow.AddMinutes(5);
        private ITerminalInfo _curTerminal;
        public bool SendMes;
        public string Error;
        public double _difTime;
        private int _counterTransaction { get; set; }

        /// <summary>
        /// Keys are new Connector objects compared by reference, so two accounts with equal
        /// settings still get separate entries.
        /// </summary>
        private Dictionary<Connector, DeribitWrapper> _dictionaryConnectors { get; set; }

        private List<AvalibleInstrumentsModel> addedSymbols { get; set; }
        private List<AvalibleInstrumentsModel> deletedSymbols { get; set; }

        /// <summary>
        /// Reload tasks of accounts whose private streams came back. Work waits on them and then
        /// starts a new list.
        /// </summary>
        private List<Task> tasksReconnected { get; set; } = new List<Task>();
        /// <summary>
        /// Glasses already handed to DataStorage. UpdateGlass edits these instances in place.
        /// </summary>
        private List<Glass> _glasses = new List<Glass>();
        private int count;
        private static readonly DataStorage dataStorage = DataStorage.Instance;

        public DeribitConnector()
        {
            NameUserAdapter = ExchangeName.Deribit.ToString();
            UserConSetting = CreateUserConSetting();
            CommonConSetting.Add(new SettingUserCon
            {
                NameParam = "SortInstr",
                NameControl = "SortInstr",
                IsUseInstrumentSort = true
            });
            IsSupplyData = true;

            // The public wrapper exists from construction, so instruments and history work before
            // Connect.
            PublicDeribitWrapper = new DeribitWrapper(_queueMessage, this);
            _dictionaryConnectors = new Dictionary<Connector, DeribitWrapper>();
            addedSymbols = new List<AvalibleInstrumentsModel>();
            deletedSymbols = new List<AvalibleInstrumentsModel>();

            // Hooked in the constructor, so symbol changes made before Connect are queued too and
            // applied by Work's passes.
            BaseMon.OnChangeSymbols += BaseMon_OnChangeSymbols;
        }

        public override List<SettingUserCon> GetUserConSetting()
        {
            return CreateUserConSetting();
        }

        /// <summary>
        /// Connect reads these settings back by NameControl: PublicKey, SecretKey, ConnectorMode,
        /// TypeAccount and IsOrderBook.
        /// </summary>
        private List<SettingUserCon> CreateUserConSetting()
        {
            return new List<SettingUserCon>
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
                    ValueListString = new List<string>(Enum.GetValues<ConnectionType>().Select(x => x.ToString())),
                    IsChangeAfterConnect = false
                },

                new SettingUserCon
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.TypeAccountDescriptionKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.TypeAccountKey),
                    NameControl = "TypeAccount",
                    IsListString = true,
                    ValueListString = new List<string> { CryptoMarketType.Futures.ToString(), CryptoMarketType.Option.ToString() },
                    ValueString = CryptoMarketType.Futures.ToString(),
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

        /// <summary>
        /// Symbol changes are only queued here; Work applies them on its next pass.
        /// </summary>
        private void BaseMon_OnChangeSymbols(List<AvalibleInstrumentsModel> addSymbols, List<AvalibleInstrumentsModel> delSymbols)
        {
            // Each item is added under the list's lock, because Work takes its snapshot and trims
            // the list under the same lock.
            foreach (var symb in addSymbols)
            {
                lock (addedSymbols) addedSymbols.Add(symb);
            }

            foreach (var symb in delSymbols)
            {
                lock (deletedSymbols) deletedSymbols.Add(symb);
            }
        }

        /// <summary>
        /// Instruments load on the thread pool, so the caller does not wait for the ticker request.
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
        /// Futures and options are filed under separate sort keys built from the instrument's
        /// currency.
        /// </summary>
        private void SetTicker(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            // Blocks on the async ticker request. An empty result posts the download error message
            // and adds nothing.
            var securities = PublicDeribitWrapper.GetTickersAsync(avalibleInstrumentsModels).Result.ToList();
            if (securities.Any())
            {
                foreach (var security in securities)
                {
                    // Any class code other than the futures one is filed as an option. For
                    // example, BaseActive "ABC" with class code "Deribit (Option)" gives the key
                    // "ABC (Option)".
                    var key = security.ClassCode == $"Deribit ({DeribitTypeMarket.Futures})"
                        ? security.BaseActive + $" ({DeribitTypeMarket.Futures})"
                        : security.BaseActive + $" ({DeribitTypeMarket.Option})";
                    AddSortInst(security, key, true);
                }
            }
            else
            {
                _queueMessage.PostMessage(NameUserAdapter + ": " + LanguageModel.GetString(LanguageBaseKeys.ErrorDownloadedInstrumentKey));
            }
        }

        /// <summary>
        /// Builds one connector and wrapper per used terminal that has a public key, then starts the
        /// two-second timer; subscribing happens in Work.
        /// </summary>
        public override bool Connect()
        {
            // _isConnectorPrivate ends up with the mode of the last account read. IsConnect is set
            // to true again only by Work.
            _isConnectorPrivate = false;
            IsConnect = false;

            // A disconnect that Work has not handled yet is completed here, so it cannot clear
            // the accounts and stop the timer of this new connection.
            if (unSubscribe)
            {
                _dsTimer.Stop();
                unSubscribe = false;
                _queueMessage.StopHandlingQueue();
                Task.Run(() => PublicDeribitWrapper.UnsubscribeAll()).Wait();
                Task.Run(() => Task.WhenAll(_dictionaryConnectors.Values.Select(x => x.UnsubscribeAll()))).Wait();
                _dictionaryConnectors = new Dictionary<Connector, DeribitWrapper>();
            }

            // Only the PublicKey setting of a used terminal triggers account setup. A terminal
            // with an empty public key is marked as connecting but gets no account.
            foreach (var terminal in ListTerminalInfo)
            {
                if (terminal.IsUse)
                {
                    terminal.IsConnect = true;
                    terminal.Comment = "";
                    SetColor(terminal);

                    foreach (var connectSetting in ((TerminalInfo)terminal).UserConSettings)
                    {
                        if (connectSetting.NameControl is "PublicKey" && !string.IsNullOrEmpty(connectSetting.ValueString))
                        {
                            // Account pairs are rebuilt from scratch on every Connect.
                            terminal.AccountsPairs = new ObservableCollection<AccountsPair>();
                            terminal.AccountsString = terminal.Name + " (" + connectSetting.ValueString + ")";
                            var settings = ((TerminalInfo)terminal).UserConSettings;
                            var publicKey = settings.FirstOrDefault(a => a.NameControl is "PublicKey")?.ValueString;
                            var secretKey = settings.FirstOrDefault(a => a.NameControl is "SecretKey")?.ValueString;
                            var typeAccount = settings.FirstOrDefault(a => a.NameControl is "TypeAccount")?.ValueString;
                            var connectorMode = settings.FirstOrDefault(a => a.NameControl is "ConnectorMode")?.ValueString;
                            _isOrderBookConnect = settings.FirstOrDefault(a => a.NameControl is "IsOrderBook")?.ValueBool;
                            _isGetDealOrder = settings.FirstOrDefault(a => a.NameControl is "IsGetDealOrder")?.ValueBool;

                            // Defaults for missing settings are public mode, no order books and
                            // deal orders loaded. A missing key setting becomes a generated unique
                            // string.
                            connectorMode ??= ConnectionType.Public.ToString();
                            _isOrderBookConnect ??= false;
                            _isGetDealOrder ??= true;
                            publicKey ??= $"TEST   {Guid.NewGuid()}";
                            secretKey ??= $"TEST   {Guid.NewGuid()}";

                            // Any mode other than Public makes the account private, which turns on
                            // authentication in Work and order sending in TransactionOrder.
                            _isConnectorPrivate = connectorMode != ConnectionType.Public.ToString();

                            // Futures unless the account is set to options.
                            var type = typeAccount == CryptoMarketType.Option.ToString() ? DeribitTypeMarket.Option : DeribitTypeMarket.Futures;

                            _dictionaryConnectors.Add(
                                new Connector()
                                {
                                    NameConnector = terminal.Name,
                                    IsPrivateConnect = _isConnectorPrivate,
                                    Key = publicKey,
                                    SecretKey = secretKey,
                                    Market = type,
                                    IsGetDealOrder = _isGetDealOrder.GetValueOrDefault()
                                },
                                new DeribitWrapper(publicKey, secretKey, type, _queueMessage, this));

                            // Account and ClientCode hold the key pair that TransactionOrder
                            // matches to find this account's wrapper.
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

            // Makes Work run the first subscription on its next pass.
            _connected = false;

            woker = new BackgroundWorker();
            woker.DoWork += Work;
            _dsTimer.Interval = TimeSpan.FromMilliseconds(2000);
            _dsTimer.Start();
            // Detaching the handler before attaching it keeps a single Tick handler when Connect
            // runs more than once.
            _dsTimer.Tick -= _dsTimer_Tick;
            _dsTimer.Tick += _dsTimer_Tick;
            return true;
        }

        public void _dsTimer_Tick(Object sender, EventArgs args)
        {
            // Skips the tick while a pass is still running, so passes never overlap.
            if (!woker.IsBusy)
            {
                woker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// One pass of the connection state machine on the worker thread: stop when a disconnect was
        /// asked, first subscription, tickers every five minutes, removed then added symbols,
        /// finished reconnects, then the connected state.
        /// </summary>
        private void Work(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Teardown: the timer and the queue stop first, then every subscription is closed
                // and the accounts are dropped.
                if (unSubscribe)
                {
                    _dsTimer.Stop();
                    unSubscribe = false;
                    _queueMessage.StopHandlingQueue();
                    PublicDeribitWrapper.UnsubscribeAll().Wait();
                    Task.WaitAll(_dictionaryConnectors.Values.Select(x => x.UnsubscribeAll()).ToArray());
                    _dictionaryConnectors = new Dictionary<Connector, DeribitWrapper>();
                    return;
                }

                // First pass. It blocks the worker until each private account has authenticated,
                // subscribed and loaded its data.
                if (!_connected)
                {
                    _queueMessage.StartHandlingQueueAsync(this);

                    PublicDeribitWrapper.SubscribeToPublicChannels(AvalibleInstruments, _isOrderBookConnect);

                    var tasks = new List<Task>();
                    foreach (var connector in _dictionaryConnectors)
                    {
                        if (connector.Key.IsPrivateConnect)
                        {
                            // Accounts are set up in parallel, and within one account
                            // authentication finishes before the private subscription starts.
                            tasks.Add(Task.Run(() =>
                            {
                                connector.Value.AuthenticationAsync().Wait();
                                connector.Value.SubscribePrivate();
                                connector.Value.GetUserData(connector.Key.IsGetDealOrder);
                            }));
                        }
                    }

                    Task.WaitAll(tasks.ToArray());
                    _connected = true;
                }

                // The periodic ticker reload runs detached from the pass. A failed or cancelled
                // load sets _lastTime to MinValue, so the next pass retries at once.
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
                                _lastTime = DateTime.MinValue;
                            }
                        });
                }

                // The list is copied under the lock, then only that many entries are removed from
                // the front. If 3 symbols were copied and 1 more was queued meanwhile,
                // RemoveRange(0, 3) leaves the new one for the next pass. Removals run before
                // additions.
                List<AvalibleInstrumentsModel> deleted, added;
                lock (deletedSymbols) deleted = deletedSymbols.ToList();
                if (deleted.Any())
                {
                    PublicDeribitWrapper.UnSubscribePublicChannel(deleted);
                    lock (deletedSymbols) deletedSymbols.RemoveRange(0, deleted.Count);
                }

                lock (addedSymbols) added = addedSymbols.ToList();
                if (added.Any())
                {
                    PublicDeribitWrapper.SubscribeToPublicChannels(added, _isOrderBookConnect);
                    lock (addedSymbols) addedSymbols.RemoveRange(0, added.Count);
                }

                var socket = PublicDeribitWrapper.DeribitSocket;
                // A finished public reconnect clears both public flags and asks for the history
                // again.
                if (socket.ReconnectEndPublic)
                {
                    socket.ReconnectEndPublic = false;
                    socket.LostConnectionPublic = false;
                    RepeatRequestHistory();

                    IsConnect = true;
                }

                // After a private stream comes back, the account's data is loaded again.
                foreach (var connector in _dictionaryConnectors)
                {
                    // If either private stream of an account comes back, all four of its flags are
                    // cleared and its user data is reloaded, deal orders included.
                    var privateSocket = connector.Value.DeribitSocket;
                    if (privateSocket.ReconnectAccountBalance || privateSocket.ReconnectOrders)
                    {
                        privateSocket.ReconnectAccountBalance = false;
                        privateSocket.ReconnectOrders = false;
                        privateSocket.LostConnectionAccountBalance = false;
                        privateSocket.LostConnectionOrders = false;
                        tasksReconnected.Add(Task.Run(() => connector.Value.GetUserData(true)));
                    }
                }

                // The pass waits for every reload, so no reload runs on into the next pass.
                if (tasksReconnected.Any())
                {
                    Task.WaitAll(tasksReconnected.ToArray());
                    tasksReconnected = new List<Task>();
                }

                CheckLoadCandleForRobot();

                // While the public stream is marked lost, IsConnect stays false and the connected
                // block below is skipped.
                if (socket.LostConnectionPublic)
                {
                    IsConnect = false;
                }

                // Runs when IsConnect is false and the public stream is not marked lost, as on the
                // first pass after Connect cleared IsConnect. _curTerminal ends as the last used
                // terminal, which TransactionOrder passes to CalcTransaction.
                if (!IsConnect && !socket.LostConnectionPublic)
                {
                    IsConnect = true;
                    IsLoad = true;

                    _queueMessage.PostMessage(NameUserAdapter + ": " + LanguageModel.GetString(LanguageBaseKeys.DataLoadCompletedKey));

                    foreach (var terminal in ListTerminalInfo)
                    {
                        if (terminal.IsUse)
                        {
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
                // Any exception ends the pass. The timer keeps ticking, so the next pass carries
                // on from whatever state the flags hold.
                ConnectError(ex);
            }
        }

        /// <summary>
        /// Reports only the first error until a successful pass or a Disconnect clears SendMes.
        /// </summary>
        private void ConnectError(Exception ex)
        {
            if (!SendMes)
            {
                BaseMon.Raise_OnSomething($"{NameUserAdapter} - {LanguageModel.GetString(LanguageBaseKeys.ErrorKey)}: {ex.Message}");

                // Only a live connection is switched off and announced; its terminals get Error as
                // their comment.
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
        /// Only changes state: the sockets are closed by the next Work pass or by Connect, through
        /// unSubscribe. unSubscribe is set only when some terminal is used.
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

            // The disconnect alert is raised only if some used terminal was connected.
            if (isNotice)
            {
                CommonLogic._commonFunction.Alert(EnumNotice.Disconnect);
            }

            IsConnect = false;
            IsLoad = false;
            SendMes = false;
            Error = "";
            // Makes the next Connect subscribe again from scratch.
            _connected = false;

            RepeatRequestHistory();
        }

        /// <summary>
        /// Returns the order label when an order is sent, and "0" for cancels, an unknown account and
        /// accounts in public mode. The amount goes to the exchange as given (USD for inverse
        /// futures, coins for options).
        /// </summary>
        public override string TransactionOrder(ParamOfTransactionModel paramOfTransaction)
        {
            CalcTransaction(_curTerminal);
            // Finds the account by the key pair stored in its AccountsPair. When none matches,
            // FirstOrDefault gives a default pair whose Key is null.
            var connector = _dictionaryConnectors.FirstOrDefault(x => x.Key.Key == paramOfTransaction.Account && x.Key.SecretKey == paramOfTransaction.ClientCode);
            if (connector.Key != null)
            {
                if (connector.Key.IsPrivateConnect)
                {
                    if (paramOfTransaction.TypeOrder == EnumTypeTransaction.NewOrder)
                    {
                        // The label is the adapter name, the UTC ticks and the counter, e.g.
                        // "Deribit-<ticks>-4". The counter keeps labels apart when two orders fall
                        // in the same tick.
                        var label = NameUserAdapter + "-" + DateTime.UtcNow.Ticks + "-" + _counterTransaction;
                        var instrument = GetSymbolShortName(paramOfTransaction);
                        var direction = paramOfTransaction.Operation == EnumOperation.Sell ? DeribitDirection.sell : DeribitDirection.buy;
                        var amount = Convert.ToDecimal(paramOfTransaction.Quantity);

                        if (paramOfTransaction.IsMarketOrder)
                        {
                            // The order calls are not awaited, so the label is returned before the
                            // exchange answers.
                            connector.Value.PlaceOrderAsync(direction, instrument, amount, "market", label);
                        }
                        else if (paramOfTransaction.IsPostOnly)
                        {
                            // With reject_post_only set, a post-only order that would take
                            // liquidity is rejected instead of being repriced.
                            connector.Value.PlaceOrderAsync(direction, instrument, amount, "limit", label, Convert.ToDecimal(paramOfTransaction.Price),
                                post_only: true, reject_post_only: true);
                        }
                        else
                        {
                            connector.Value.PlaceOrderAsync(direction, instrument, amount, "limit", label, Convert.ToDecimal(paramOfTransaction.Price));
                        }

                        _counterTransaction++;
                        return label;
                    }

                    // Cancels by exchange order id. Like a new order, the call is not awaited, and
                    // the method then returns "0".
                    if (paramOfTransaction.TypeOrder == EnumTypeTransaction.KillOrder)
                    {
                        connector.Value.CancelOrderAsync(paramOfTransaction.OrderNumberForKill);
                    }
                }
                else
                {
                    // Accounts in public mode only get a message, and nothing is sent.
                    _queueMessage.PostMessage(connector.Key.NameConnector + ": " + LanguageModel.GetString(LanguageBaseKeys.SendOnlyUsePrivateModeKey));
                }
            }

            return "0";
        }

        public override DateTime GetServerTime()
        {
            // Local UTC time shifted by _difTime seconds.
            TimeServer = DateTime.UtcNow.AddSeconds(_difTime);
            return TimeServer;
        }

        public override void GetSymbolsSupplyData()
        {
        }

        /// <summary>
        /// The frames DerebitRestApi.GetKlinesAsync maps to the exchange's periods.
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
                EnumTimeFrameDownLoad.Day,
                EnumTimeFrameDownLoad.Month
            };
        }

        public override Candles GetHistoryData(AvalibleInstrumentsModel symbol, EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd, int deep = 0, ForeignInstrumentModel instr = null)
        {
            // Blocks on the wrapper's async history request.
            return PublicDeribitWrapper.GetHistoryKlinesAsync(symbol, timeFrame, dateStart, dateEnd).Result;
        }

        public void UpdateGlass(Glass glass)
        {
            count++;
            // Depth from the bid count: 10 by default, 20 above 12 bids, 50 above 42, 100 above 92.
            glass.Deep = 10;
            // For example, 30 bids are above 12 but not above 42, so Deep stays 20.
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
            for (var i = 0; i < _glasses.Count; i++)
            {
                var item = _glasses[i];
                // Glasses match by symbol and class code. Every stored glass is checked, not just
                // the first match.
                if (item != null && glass.Symbol == item.Symbol && glass.ClassCode == item.ClassCode)
                {
                    isAdd = false;

                    // The stored glass is updated in place up to its own depth; levels beyond the
                    // incoming count are zeroed.
                    for (var j = 0; j < item.Deep; j++)
                    {
                        // With a stored depth of 20 and 15 incoming bids, levels 0 to 14 take the
                        // new values and levels 15 to 19 are zeroed. Incoming levels past the
                        // stored depth are dropped.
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

                        // Asks follow the same rule on their own, so 8 incoming asks fill levels 0
                        // to 7 and zero the rest.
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

            if (isAdd)
            {
                // A new glass is padded with empty quotations up to its depth before it is stored.
                for (var i = glass.QuotationsBuy.Count; i < glass.Deep; i++)
                {
                    // Padding gives the stored lists at least Deep entries, which the in-place
                    // loop above indexes up to item.Deep.
                    glass.QuotationsBuy.Add(new GlassQuotation());
                }

                for (var i = glass.QuotationsSell.Count; i < glass.Deep; i++)
                {
                    glass.QuotationsSell.Add(new GlassQuotation());
                }

                // The same instance goes to DataStorage, so later in-place updates reach it
                // without being added again.
                _glasses.Add(glass);
                dataStorage.AddGlass(MainDispatcher, glass);
            }
        }

        /// <summary>
        /// The exchange's instrument name (ShortName) of the symbol and class code, or an empty string
        /// when the pair is not in the current table.
        /// </summary>
        public string GetSymbolShortName(ParamOfTransactionModel paramOfTransaction)
        {
            // When the pair is missing, the empty name is still passed on to PlaceOrderAsync by
            // TransactionOrder.
            var security = BaseTable.CurrentParamModelList.Find(x => x.Symbol == paramOfTransaction.Symbol && x.ClassCode == paramOfTransaction.ClassCode);
            return security != null ? security.ShortName : string.Empty;
        }
    }
}
