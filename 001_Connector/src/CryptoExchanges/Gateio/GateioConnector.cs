/*
 * Links the trading terminal to the Gate.io exchange through GateioWrapper objects that share one
 * message queue. One keyless public wrapper serves market data. Each used terminal with a public
 * key also gets its own keyed wrapper. Connect turns terminal settings into that set of wrappers
 * and starts a 2-second DispatcherTimer. Each tick runs Work on a BackgroundWorker unless a pass
 * is still running. The first pass subscribes everything, and later passes refresh tickers, apply
 * queued symbol changes and recover from reconnects. Disconnect only raises a flag that the next
 * pass or the next Connect acts on. TransactionOrder sends orders to the wrapper whose key and
 * secret match the order's account and client code.
 */
using Adapter;
using Adapter.Model;
using Connector.Enums;
using PRIVALIN.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using BelbeNor;
using BelbeNor.Models;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using BelbeNor.Terminals;
using BelbeNor.UserConnector;
using BelbeNor.Models.TimeFrameTransformModel;
using GateIoConnector.Gateio.Net.Objects.Models.Rest.PerpetualFutures;
using EnumNotice = BelbeNor.EnumNotice;
using GateIoConnector.Gateio.Net.Enums;
using TypeMarket = CryptoCon.Gateio.Gateio.Net.Enums.TypeMarket;

namespace Connector.CryptoExchanges.Gateio
{
    public class GateioConnector : AbstractTerminal
    {
        /// <summary>
        /// Shared singleton store. UpdateGlass registers each newly seen order book here.
        /// </summary>
        private static readonly DataStorage dataStorage = DataStorage.Instance;

        /// <summary>
        /// Used by the public wrapper and by every per-account wrapper. The first Work pass starts
        /// handling it, and any teardown stops it.
        /// </summary>
        private QueueMessage _queueMessage = new();

        /// <summary>
        /// Set by Disconnect and cleared by whichever runs first: the next Work pass or the next
        /// Connect. Both of them unsubscribe all sockets.
        /// </summary>
        private bool unSubscribe;
        /// <summary>
        /// Stays false until a first Work pass has finished every subscription. Connect and
        /// Disconnect reset it, so the next pass subscribes everything again.
        /// </summary>
        private bool _connected;
        
        /// <summary>
        /// Created anew by each Connect. The timer tick only starts it when it is idle, so two Work
        /// passes never overlap.
        /// </summary>
        private BackgroundWorker woker;
        private DispatcherTimer _dsTimer;

        /// <summary>
        /// Built without keys. It serves the public channels, the ticker list and the history
        /// requests.
        /// </summary>
        public GateioWrapper? PublicGateioWrapper { get; set; }
        private int _counterTransaction { get; set; }

        private bool _isConnectorPrivate;

        /// <summary>
        /// Set inside the Connect loop for each terminal that has a key, so the last such terminal
        /// decides whether order books are subscribed.
        /// </summary>
        private bool? _isOrderBookConnect;
        private bool? _isGetDealOrder;
        /// <summary>
        /// Time of the next ticker refresh. Its default is DateTime.MinValue, so the first Work
        /// pass refreshes at once.
        /// </summary>
        private DateTime _lastTime;
        /// <summary>
        /// The last used terminal that Work marked as connected. TransactionOrder passes it to
        /// CalcTransaction.
        /// </summary>
        private ITerminalInfo _curTerminal;
        /// <summary>
        /// Becomes true after ConnectError reports a failure, which stops repeat reports. A
        /// successful pass or Disconnect sets it back to false.
        /// </summary>
        public bool SendMes;
        /// <summary>
        /// ConnectError writes this into the comment of each used terminal. A success or Disconnect
        /// sets it to empty.
        /// </summary>
        public string Error;
        /// <summary>
        /// One entry per used terminal that has a public key. The key holds that account's settings
        /// and the value holds its own wrapper.
        /// </summary>
        private Dictionary<Connector, GateioWrapper?> _dictionaryConnectors { get; set; }


        /// <summary>
        /// Filled by BaseMon_OnChangeSymbols on the caller's thread and drained by Work. Every
        /// access locks the list itself.
        /// </summary>
        private List<AvalibleInstrumentsModel> addedSymbols { get; set; }
        private List<AvalibleInstrumentsModel> deletedSymbols { get; set; }
        /// <summary>
        /// Holds the private reload tasks started in one Work pass. The pass swaps in a new list
        /// before waiting on them.
        /// </summary>
        private List<Task> tasksReconnected { get; set; } = new List<Task>();
        /// <summary>
        /// Only prepares settings, the public wrapper and the symbol-change handler. No socket is
        /// opened until Connect and the first Work pass.
        /// </summary>
        public GateioConnector()
        {
            NameUserAdapter = ExchangeName.Gateio.ToString();

            UserConSetting = CreateUserConSetting();

            CommonConSetting.Add(new SettingUserCon()
            {
                NameParam = "SortInstr",
                NameControl = "SortInstr",
                IsUseInstrumentSort = true
            });

            IsSupplyData = true;

            PublicGateioWrapper = new GateioWrapper(_queueMessage, this);
            _dictionaryConnectors = new Dictionary<Connector, GateioWrapper?>();


            addedSymbols = new List<AvalibleInstrumentsModel>();
            deletedSymbols = new List<AvalibleInstrumentsModel>();

            // Symbol edits can arrive at any time. The handler only queues them, and Work
            // subscribes or unsubscribes them later.
            BaseMon.OnChangeSymbols += BaseMon_OnChangeSymbols;
        }
        /// <summary>
        /// Each call builds a new list, so values edited for one terminal are not shared with
        /// another.
        /// </summary>
        public override List<SettingUserCon> GetUserConSetting()
        {
            return CreateUserConSetting();
        }
        /// <summary>
        /// Connect finds these entries by NameControl, because NameParam is localized. Renaming a
        /// NameControl here makes Connect fall back to its defaults. No IsGetDealOrder entry is
        /// defined, so Connect uses true for it.
        /// </summary>
        private List<SettingUserCon> CreateUserConSetting()
        {
            return new List<SettingUserCon>
            {
                new SettingUserCon()
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.PublicKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.PublicKey),
                    NameControl = "PublicKey",
                    IsStirng = true,
                    ValueString = ""
                },
                new SettingUserCon()
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.PrivateKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.PrivateKey),
                    NameControl = "SecretKey",
                    IsStirng = true,
                    ValueString = ""
                },
                new SettingUserCon()
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeDescriptionKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeKey),
                    NameControl = "ConnectorMode",
                    IsListString = true,
                    ValueListString = new List<string>(Enum.GetValues<ConnectionType>().Select(c => c.ToString())),
                    IsChangeAfterConnect = false
                },
                new SettingUserCon()
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.TypeAccountDescriptionKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.TypeAccountKey),
                    NameControl = "TypeAccount",
                    IsListString = true,
                    ValueListString = new List<string>()
                    {
                        CryptoMarketType.Spot.ToString(),
                        CryptoMarketType.Futures.ToString()
                    },
                    IsChangeAfterConnect = false
                },
                new SettingUserCon()
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.LeverageDescriptionKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.LeverageKey),
                    NameControl = "Leverage",
                    IsDigit = true,
                    ValueDigit = 2
                },
                new SettingUserCon()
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

        public static List<GateIoConnector.Gateio.Net.Objects.Models.Rest.PerpetualFutures.PerpetualFuturesContract> futureTickers = new List<PerpetualFuturesContract>();

        /// <summary>
        /// Only copies each symbol into the pending lists, taking the lock once per item. Work does
        /// the subscribing on its next pass.
        /// </summary>
        private void BaseMon_OnChangeSymbols(List<AvalibleInstrumentsModel> addSymbols, List<AvalibleInstrumentsModel> delSymbols)
        {
            if (addSymbols.Any())
            {
                foreach (var addSymbol in addSymbols)
                {
                    lock (addedSymbols) addedSymbols.Add(addSymbol);
                }
            }

            if (delSymbols.Any())
            {
                foreach (var delSymbol in delSymbols)
                {
                    lock (deletedSymbols) deletedSymbols.Add(delSymbol);
                }
            }
        }
       
        /// <summary>
        /// CommonLogic is needed later by the alerts in Work and ConnectError. The ticker load runs
        /// on the thread pool so this call returns at once.
        /// </summary>
        public override void ExecuteUserConnector(string path)
        {
            CommonLogic = new Adapter.Logic.CommonLogic(this);
            Task.Run(() => { SetTicker(AvalibleInstruments); });
        }
        /// <summary>
        /// Names each security as BaseActive plus a suffix chosen by ClassCode. For example,
        /// BaseActive "BTC" with ClassCode "Gateio (Futures)" gives "BTC (Futures)". Any class code
        /// other than the two listed gets " (Margin)". An empty result posts a download error
        /// instead. Work calls this again every five minutes.
        /// </summary>
        private void SetTicker(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            var securities = PublicGateioWrapper.GetTickersAsync(avalibleInstrumentsModels).ToList();
            if (securities.Any())
            {
                foreach (var security in securities)
                {
                    var name = security.ClassCode switch
                    {
                        "Gateio (Spot)" => security.BaseActive + " (Spot)",
                        "Gateio (Futures)" => security.BaseActive + " (Futures)",
                        _ => security.BaseActive + " (Margin)"
                    };
                    AddSortInst(security, name, true);
                }
            }
            else
                _queueMessage.PostMessage(
                    "Gate io: " + LanguageModel.GetString(LanguageBaseKeys.ErrorDownloadedInstrumentKey));
        }

        /// <summary>
        /// Always returns true. The real subscribing happens later in Work, and it marks the
        /// connector connected only when that succeeds.
        /// </summary>
        public override bool Connect()
        {
            _isConnectorPrivate = false;
            IsConnect = false;

            if (unSubscribe)
            {
                unSubscribe = false;
                _dsTimer?.Stop();
                _queueMessage?.StopHandlingQueue();
                // The old references are captured before the dictionary is replaced. The
                // background task then unsubscribes them while the new connectors are built. The
                // public wrapper itself is replaced by the first Work pass.
                var oldPublicWrapper = PublicGateioWrapper;
                var oldConnectors = _dictionaryConnectors;
                _dictionaryConnectors = new Dictionary<Connector, GateioWrapper?>();
                Task.Run(() =>
                {
                    oldPublicWrapper?.UnsubscribeAll().Wait();
                    foreach (var connector in oldConnectors)
                        connector.Value?.UnsubscribeAll().Wait();
                });
            }

            foreach (ITerminalInfo info in ListTerminalInfo)
            {
                if (info.IsUse)
                {
                    info.IsConnect = true;
                    info.Comment = "";
                    SetColor(info);

                    // A connector is created for each PublicKey entry with a non-empty value. The
                    // remaining values are then read from the whole settings list by NameControl.
                    foreach (var item in ((TerminalInfo)info).UserConSettings)
                    {
                        if (item.NameControl == "PublicKey" && !String.IsNullOrEmpty(item.ValueString))
                        {
                            // Reset for each terminal, so it lists only the account added below.
                            info.AccountsPairs = new ObservableCollection<AccountsPair>();
                            info.AccountsString = $"{info.Name} ({item.ValueString})";

                            var keyPublic = ((TerminalInfo)info).UserConSettings
                                    .FirstOrDefault(a => a.NameControl == "PublicKey")
                                    ?.ValueString;
                            var secretKey = ((TerminalInfo)info).UserConSettings
                                    .FirstOrDefault(a => a.NameControl == "SecretKey")
                                    ?.ValueString;
                            var typeAccount = ((TerminalInfo)info).UserConSettings
                                    .FirstOrDefault(a => a.NameControl == "TypeAccount")
                                    ?.ValueString;
                            var connectionMode = ((TerminalInfo)info).UserConSettings
                                    .FirstOrDefault(a => a.NameControl == "ConnectorMode")
                                    ?.ValueString;
                            var leverage = ((TerminalInfo)info).UserConSettings
                                    .FirstOrDefault(a => a.NameControl == "Leverage")
                                    ?.ValueDigit;
                            _isOrderBookConnect = ((TerminalInfo)info).UserConSettings
                                    .FirstOrDefault(a => a.NameControl == "IsOrderBook")
                                    ?.ValueBool;
                            _isGetDealOrder = ((TerminalInfo)info).UserConSettings
                                    .FirstOrDefault(a => a.NameControl == "IsGetDealOrder")
                                    ?.ValueBool;

                            // Missing entries come back as null and get defaults here. The mode
                            // defaults to Public, order books to off and deal-order loading to on.
                            if (connectionMode == null)
                                connectionMode = ConnectionType.Public.ToString();

                            if (_isOrderBookConnect == null)
                                _isOrderBookConnect = false;

                            if (_isGetDealOrder == null)
                                _isGetDealOrder = true;

                            // A missing key is given a value built from a new Guid, so each
                            // wrapper still gets a distinct string.
                            if (keyPublic == null)
                                keyPublic = $"TEST   {Guid.NewGuid()}";

                            if (secretKey == null)
                                secretKey = $"TEST   {Guid.NewGuid()}";

                            if (connectionMode != ConnectionType.Public.ToString())
                                _isConnectorPrivate = true;
                            else
                                _isConnectorPrivate = false;




                            // Maps the setting text to the wrapper's market type. For example,
                            // "Futures" gives TypeMarket.Futures, and a missing or unknown value
                            // stays Spot.
                            var market = TypeMarket.Spot;

                            if (typeAccount == CryptoMarketType.Spot.ToString())
                                market = TypeMarket.Spot;
                            else if (typeAccount == CryptoMarketType.Margin.ToString())
                                market = TypeMarket.Margin;
                            else if (typeAccount == CryptoMarketType.Futures.ToString())
                                market = TypeMarket.Futures;



                            // The key object keeps the credentials that TransactionOrder matches
                            // on. Leverage is 2 when the setting is absent.
                            _dictionaryConnectors.Add(new Connector()
                            {
                                NameConnector = info.Name,
                                IsPrivateConnect = _isConnectorPrivate,
                                Key = keyPublic,
                                SecretKey = secretKey,
                                Market = market,
                                IsGetDealOrder = _isGetDealOrder.GetValueOrDefault(),
                                Leverage = leverage != null ? (int)leverage : 2
                            }, new GateioWrapper(keyPublic, secretKey, market, _queueMessage, this));

                            // Account holds the public key and ClientCode holds the secret.
                            // TransactionOrder finds the connector by matching these two.
                            info.AccountsPairs.Add(new AccountsPair
                            {
                                Account = keyPublic,
                                ClientCode = secretKey,
                                IsCryptoExchange = true,
                                AccountClientCode = $"{NameUserAdapter}: {info.Name} ({item.ValueString})"
                            });
                        }
                    }
                }
            }

            // Forces the next Work pass to run the full first-time subscription.
            _connected = false;
            woker = new BackgroundWorker();
            woker.DoWork += Work;
            // The timer is reused across Connect calls. Removing the handler before adding it
            // keeps exactly one handler after repeated connects.
            _dsTimer ??= new DispatcherTimer();
            _dsTimer.Interval = TimeSpan.FromSeconds(2);
            _dsTimer.Start();
            _dsTimer.Tick -= _dsTimer_Tick;
            _dsTimer.Tick += _dsTimer_Tick;

            return true;
        }

        /// <summary>
        /// A tick that finds the previous pass still running is skipped, so passes queue up at most
        /// one every 2 seconds.
        /// </summary>
        public void _dsTimer_Tick(object sender, EventArgs args)
        {
            if (!woker.IsBusy)
                woker.RunWorkerAsync();
        }

        int count;
        /// <summary>
        /// One book per Symbol and ClassCode pair. The first instance seen is kept and updated in
        /// place, and later instances only supply values.
        /// </summary>
        List<Glass> _glasses = new List<Glass>();

        /// <summary>
        /// Depth depends on the bid count only: up to 12 levels gives 10, 13–42 gives 25, 43–92
        /// gives 50, and more gives 100. For example, 30 bids give Deep 25. A stored book keeps the
        /// depth it got on its first arrival. An update copies only that many levels and zeroes
        /// levels beyond the new data, so a stored Deep 10 fed 30 levels shows the first 10.
        /// </summary>
        public void UpdateGlass(Glass glass)
        {
            count++;
            glass.Deep = 10;
            if (glass.QuotationsBuy.Count > 12)
                glass.Deep = 25;
            if (glass.QuotationsBuy.Count > 42)
                glass.Deep = 50;
            if (glass.QuotationsBuy.Count > 92)
                glass.Deep = 100;

            bool isFirst = true;
            for (int i = 0; i < _glasses.Count; i++)
            {
                var glass1 = _glasses[i];
                if (glass1 != null && glass.Symbol == glass1.Symbol && glass.ClassCode == glass1.ClassCode)
                {
                    isFirst = false;

                    for (int j = 0; j < glass1.Deep; j++)
                    {
                        if (j < glass.QuotationsBuy.Count)
                        {
                            ((GlassQuotation)glass1.QuotationsBuy[j]).Qty = glass.QuotationsBuy[j].Qty;
                            ((GlassQuotation)glass1.QuotationsBuy[j]).Price = glass.QuotationsBuy[j].Price;
                            ((GlassQuotation)glass1.QuotationsBuy[j]).IsBuy = true;
                        }
                        else
                        {
                            ((GlassQuotation)glass1.QuotationsBuy[j]).Qty = 0;
                            ((GlassQuotation)glass1.QuotationsBuy[j]).Price = 0;
                            ((GlassQuotation)glass1.QuotationsBuy[j]).IsBuy = true;
                        }

                        if (j < glass.QuotationsSell.Count)
                        {
                            ((GlassQuotation)glass1.QuotationsSell[j]).Qty = glass.QuotationsSell[j].Qty;
                            ((GlassQuotation)glass1.QuotationsSell[j]).Price = glass.QuotationsSell[j].Price;
                        }
                        else
                        {
                            ((GlassQuotation)glass1.QuotationsSell[j]).Qty = 0;
                            ((GlassQuotation)glass1.QuotationsSell[j]).Price = 0;
                        }
                    }
                }
            }

            // A new book is padded with empty quotations up to its depth before it is registered
            // through MainDispatcher. Later updates can then write by index without adding levels.
            if (isFirst)
            {
                for (int i = glass.QuotationsBuy.Count; i < glass.Deep; i++)
                {
                    glass.QuotationsBuy.Add(new GlassQuotation());
                }

                for (int i = glass.QuotationsSell.Count; i < glass.Deep; i++)
                {
                    glass.QuotationsSell.Add(new GlassQuotation());
                }

                _glasses.Add(glass);
                dataStorage.AddGlass(MainDispatcher, glass);
            }
        }

        /// <summary>
        /// Seconds that GetServerTime adds to the local UTC clock.
        /// </summary>
        public double _difTime;

        /// <summary>
        /// Any exception ends the pass and goes to ConnectError. The timer keeps ticking, so the
        /// next pass retries. A first pass that fails anywhere leaves _connected false and is
        /// repeated whole.
        /// </summary>
        private void Work(object sender, DoWorkEventArgs e)
        {

            try
            {
                // Stopping the timer here means no further passes run until Connect starts it
                // again. New wrappers are created so a later connect starts clean.
                if (unSubscribe)
                {
                    _dsTimer.Stop();
                    unSubscribe = false;
                    _queueMessage.StopHandlingQueue();
                    
                    PublicGateioWrapper.UnsubscribeAll().Wait();
                    foreach (var connector in _dictionaryConnectors)
                        connector.Value?.UnsubscribeAll().Wait();
                    PublicGateioWrapper = new GateioWrapper(_queueMessage, this);
                    _dictionaryConnectors = new Dictionary<Connector, GateioWrapper?>();
                }
                else
                {
                    // Runs until it succeeds once per connection. Public channels are subscribed
                    // first. After that, each private connector subscribes and loads user data in
                    // parallel, and the pass blocks until all of them finish.
                    if (!_connected) // зашли в первый раз 
                    {
                        // A first pass that threw is repeated whole, so the public subscriptions it
                        // made are dropped before the wrapper is replaced.
                        PublicGateioWrapper?.UnsubscribeAll().Wait();
                        PublicGateioWrapper = new GateioWrapper(_queueMessage, this);
                        
                        // Not awaited. Queue handling starts before the subscriptions so their
                        // messages have a consumer.
                        _queueMessage.StartHandlingQueueAsync(this);

                        var tasks = new List<Task>();
                        
                        PublicGateioWrapper.SubscribeToPublicChannels(AvalibleInstruments,_isOrderBookConnect);



                        foreach (var connector in _dictionaryConnectors)
                        {
                            if (connector.Key.IsPrivateConnect)
                            {
                                // Two tasks per private connector: channel subscriptions, and
                                // loading the account's existing data. The connector's
                                // IsGetDealOrder flag is passed to the second task.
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

                        // If any task failed, WaitAll throws an AggregateException into the catch,
                        // and _connected stays false.
                        Task.WaitAll(tasks.ToArray());
                        _connected = true;
                    }

                    // Refreshes tickers at most every five minutes without waiting for them. On a
                    // fault or cancel, _lastTime goes back to MinValue, so the next pass about 2
                    // seconds later tries again.
                    if (DateTime.UtcNow >= _lastTime)
                    {
                        _lastTime = DateTime.UtcNow.AddMinutes(5);

                        Task.Run(() =>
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

                    // Symbol changes collected by BaseMon_OnChangeSymbols are applied here. Public
                    // and private unsubscribes run on a copy, and only its entries are removed
                    // afterwards, so symbols added while this runs wait for the next pass.
                    List<AvalibleInstrumentsModel> deleted, added;
                    lock (deletedSymbols) deleted = deletedSymbols.ToList();
                    if (deleted.Any())
                    {
                        PublicGateioWrapper.UnSubscribePublicChannel(deleted);

                        var tasks = new List<Task>();

                        foreach (var connector in _dictionaryConnectors)
                        {
                            if (connector.Key.IsPrivateConnect)
                            {
                                tasks.Add(Task.Run(() => connector.Value.UnSubscribeToOrdersAndTradesAsync(deleted)));
                            }
                        }

                        Task.WaitAll(tasks.ToArray());

                        // Removing from index 0 is correct because the handler only appends. The
                        // first deleted.Count entries are exactly the ones copied above.
                        lock (deletedSymbols) deletedSymbols.RemoveRange(0, deleted.Count);
                    }

                    lock (addedSymbols) added = addedSymbols.ToList();
                    if (added.Any())
                    {
                        PublicGateioWrapper.SubscribeToPublicChannels(added, _isOrderBookConnect);

                        var tasks = new List<Task>();

                        foreach (var connector in _dictionaryConnectors)
                        {
                            if (connector.Key.IsPrivateConnect)
                            {
                                tasks.Add(Task.Run(() => connector.Value.SubscribeToAccountUpdateAsync(added)));
                            }
                        }

                        Task.WaitAll(tasks.ToArray());

                        lock (addedSymbols) addedSymbols.RemoveRange(0, added.Count);
                    }

                    // After the public socket reconnects, history is requested again and the
                    // connector counts as connected.
                    if (PublicGateioWrapper.gateioSocket.ReconnectEndPublic)
                    {
                        PublicGateioWrapper.gateioSocket.ReconnectEndPublic = false;
                        PublicGateioWrapper.gateioSocket.LostConnectionPublic = false;
                        RepeatRequestHistory();
                        IsConnect = true;
                    }

                    // After a private socket reconnects, user data is reloaded with deal orders
                    // always on. The flags are cleared only after that reload succeeds. A failed
                    // reload leaves them set, and WaitAll throws, so a later pass retries.
                    foreach (var connector in _dictionaryConnectors)
                    {
                        if (connector.Value.gateioSocket.ReconnectEnd)
                        {
                            tasksReconnected.Add(Task.Run(() =>
                            {
                                connector.Value.GetUserData(AvalibleInstruments, true);
                                connector.Value.gateioSocket.LostConnection = false;
                                connector.Value.gateioSocket.ReconnectEnd = false;
                            }));
                        }
                    }

                    if (tasksReconnected.Any())
                    {
                        var reconnectTasks = tasksReconnected.ToArray();
                        tasksReconnected = new List<Task>();
                        Task.WaitAll(reconnectTasks);
                    }

                    CheckLoadCandleForRobot();

                    // Connect clears IsConnect, so the first successful pass reaches the block
                    // below. Later it runs again once a lost public connection comes back without
                    // the reconnect flag.
                    if (PublicGateioWrapper.gateioSocket.LostConnectionPublic)
                        IsConnect = false;

                    if (!IsConnect && !PublicGateioWrapper.gateioSocket.LostConnectionPublic)
                    {
                        IsConnect = true;
                        IsLoad = true;

                        _queueMessage.PostMessage("Gate io: " + LanguageModel.GetString(LanguageBaseKeys.DataLoadCompletedKey));

                        // на всякий случай, может между этими событиями отвалиться
                        foreach (ITerminalInfo info in ListTerminalInfo)
                        {
                            if (info.IsUse)
                            {
                                _curTerminal = info;
                                info.IsConnect = true;
                                info.Comment = "";
                                SetColor(info);
                            }
                        }

                        Error = "";
                        SendMes = false;

                        BaseMon.Raise_ConnectionResultEvent();
                        CommonLogic._commonFunction.Alert(EnumNotice.Connect);
                    }
                }
            }
            catch (Exception ex)
            {
                ConnectError(ex);
            }
        }

        /// <summary>
        /// Reports a failure once per episode. Terminals are marked disconnected, and the
        /// Disconnect alert fires, only if the connector was counted as connected.
        /// </summary>
        private void ConnectError(Exception ex)
        {
            if (!SendMes)
            {
                BaseMon.Raise_OnSomething($"{NameUserAdapter} - {LanguageModel.GetString(LanguageBaseKeys.ErrorKey)}: {ex.Message}", false);

                if (IsConnect)
                {
                    foreach (ITerminalInfo info in ListTerminalInfo)
                    {
                        if (info.IsUse)
                        {
                            info.IsConnect = false;
                            info.Comment = Error;
                            SetColor(info);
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
        /// Only sets unSubscribe; the sockets are torn down by the next Work pass, or by Connect if
        /// that comes first. The Disconnected alert fires only if some used terminal was connected.
        /// </summary>
        public override void Disconnect()
        {
            bool IsMessagDis = false;

            foreach (ITerminalInfo info in ListTerminalInfo)
            {
                if (info.IsUse)
                {
                    if (info.IsConnect)
                        IsMessagDis = true;

                    info.IsConnect = false;
                    SetColor(info);
                    // Set only when at least one terminal is in use. With none in use, no teardown
                    // is queued.
                    unSubscribe = true;
                }
            }

            BaseMon.Raise_ConnectionResultEvent();
            if (IsMessagDis)
            {
                CommonLogic._commonFunction.Alert(EnumNotice.Disconnect);
            }

            IsConnect = false;
            IsLoad = false;
            SendMes = false;
            Error = "";
            _connected = false;
            RepeatRequestHistory();
        }

        /// <summary>
        /// For a new order, returns the client id "t-" plus the current UTC tick count, and the
        /// order is sent without waiting. Cancels, unmatched accounts and public-mode connectors
        /// all return "0".
        /// </summary>
        public override string TransactionOrder(ParamOfTransactionModel paramOfTransaction)
        {
            CalcTransaction(_curTerminal);

            var connector = _dictionaryConnectors.FirstOrDefault(x =>
                x.Key.Key == paramOfTransaction.Account && x.Key.SecretKey == paramOfTransaction.ClientCode);
            if (connector.Key != null)
            {
                if (connector.Key.IsPrivateConnect)
                {
                    if (paramOfTransaction.TypeOrder == EnumTypeTransaction.NewOrder)
                    {
                        string getGateId = $"t-{DateTime.UtcNow.Ticks}";

                        string shortName = GetSymbolShortName(paramOfTransaction);

                        // The order kind picks the time-in-force. A plain limit order is
                        // GoodTillCancel, and a post-only order is PendingOrCancelled.
                        if (!paramOfTransaction.IsMarketOrder)
                        {
                            if (!paramOfTransaction.IsPostOnly)
                            {
                                connector.Value.PlaceOrderAsync(paramOfTransaction, shortName,
                                    paramOfTransaction.Operation == EnumOperation.Sell
                                        ? OrderSide.Sell
                                        : OrderSide.Buy, OrderType.Limit,
                                    TimeInForce.GoodTillCancel, Convert.ToDecimal(paramOfTransaction.Quantity),
                                    getGateId, Convert.ToDecimal(paramOfTransaction.Price));
                            }
                            else
                            {
                                connector.Value.PlaceOrderAsync(paramOfTransaction, shortName,
                                    paramOfTransaction.Operation == EnumOperation.Sell
                                        ? OrderSide.Sell
                                        : OrderSide.Buy, OrderType.Limit,
                                    TimeInForce.PendingOrCancelled, Convert.ToDecimal(paramOfTransaction.Quantity),
                                    getGateId, Convert.ToDecimal(paramOfTransaction.Price));
                            }
                        }
                        else if (paramOfTransaction.IsMarketOrder)
                        {
                            // A spot market order is sent as a limit order 2% through the last
                            // price. For example, last price 100 with accuracy 2 gives a buy at
                            // 102.00 or a sell at 100 / 1.02 = 98.04.
                            if (connector.Key.Market.Equals(TypeMarket.Spot))
                            {
                                var security = BaseTable.CurrentParamModelList.Find(x =>
                                    x.Symbol.Equals(paramOfTransaction.Symbol) && x.ClassCode == "Gateio (Spot)");
                                if (security != null)
                                {
                                    var price = paramOfTransaction.Operation == EnumOperation.Sell
                                        ? Math.Round(security.LastPrice / 1.02, security.Accuracy)
                                        : Math.Round(security.LastPrice * 1.02, security.Accuracy);

                                    connector.Value.PlaceOrderAsync(paramOfTransaction, shortName,
                                        paramOfTransaction.Operation == EnumOperation.Sell
                                            ? OrderSide.Sell
                                            : OrderSide.Buy, OrderType.Limit,
                                        TimeInForce.GoodTillCancel, Convert.ToDecimal(paramOfTransaction.Quantity),
                                        getGateId, Convert.ToDecimal(price));
                                }
                            }
                            else
                            {
                                // A non-spot market order is sent as Market with
                                // ImmediateOrCancel, with price 0.
                                connector.Value.PlaceOrderAsync(paramOfTransaction, shortName,
                                    paramOfTransaction.Operation == EnumOperation.Sell ? OrderSide.Sell : OrderSide.Buy,
                                    OrderType.Market, TimeInForce.ImmediateOrCancel,
                                    Convert.ToDecimal(paramOfTransaction.Quantity),
                                    getGateId, 0);
                            }
                        }
                        _counterTransaction++;

                        return getGateId;
                    }
                    else if (paramOfTransaction.TypeOrder == EnumTypeTransaction.KillOrder)
                    {
                        // The exchange order number is taken from OrderNumberForKill. The symbol
                        // is resolved from the order's own symbol and class code.
                        connector.Value.CancelOrderAsync(paramOfTransaction.ClassCode,
                            GetSymbolShortName(paramOfTransaction),
                            paramOfTransaction.OrderNumberForKill);
                    }
                }
                else
                {
                    // A connector in public mode cannot trade, so the user is only told that
                    // sending orders needs private mode.
                    _queueMessage.PostMessage(connector.Key.NameConnector + ": " +
                                              LanguageModel.GetString(LanguageBaseKeys
                                                  .SendOnlyUsePrivateModeKey));
                }
            }
            return "0";
        }

        /// <summary>
        /// Looks up the exchange's short symbol by both Symbol and ClassCode. It returns an empty
        /// string when the instrument is not in the current table.
        /// </summary>
        private string GetSymbolShortName(ParamOfTransactionModel paramOfTransaction)
        {
            var security = BaseTable.CurrentParamModelList.Find(x =>
                x.Symbol == paramOfTransaction.Symbol && x.ClassCode == paramOfTransaction.ClassCode);
            if (security != null)
                return security.ShortName;

            return string.Empty;
        }

        // получить серверное время
        public override DateTime GetServerTime()
        {

            // Server time is estimated as local UTC plus the stored offset in seconds.
            TimeServer = DateTime.UtcNow.AddSeconds(_difTime);
            return TimeServer;
        }

        public override void GetSymbolsSupplyData()
        {
        }

        /// <summary>
        /// The timeframes offered for history download, from 1 minute to 4 hours.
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
                EnumTimeFrameDownLoad.Hour4
            };
        }

        public override Candles GetHistoryData(AvalibleInstrumentsModel symbol, EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd, int deep, ForeignInstrumentModel? instr = null)
        {
            // Blocks the caller until the public wrapper returns. The deep and instr parameters
            // are not passed on.
            return PublicGateioWrapper!.GetHistoryKlinesAsync(symbol, timeFrame, dateStart, dateEnd,90).Result;
        }
    }
}
