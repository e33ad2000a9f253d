/*
 * Connects the trading terminal to Binance. Each used terminal's settings supply its keys, account
 * type and mode, and Connect builds one BinanceWrapper per terminal, plus a shared keyless public
 * wrapper for market data. After Connect, a 2-second DispatcherTimer starts a BackgroundWorker
 * that runs Work. The first pass starts the message queue and the order book pipeline and
 * subscribes public channels and private streams. Later passes refresh tickers, apply queued
 * symbol changes, handle reconnects and keep-alives, and report connection state. Disconnect only
 * raises a flag, and the teardown runs on the next Work pass or at the start of the next Connect.
 */
#region

using System.Collections.Concurrent;
using Connector.CryptoExchanges.Binance.SnapShotOrderBook;
using Connector.Enums;
using CryptoCon.Binance.Enums;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.Table;
using BelbeNor.Models;
using BelbeNor.Terminals;
using BelbeNor.UserConnector;
using BelbeNor.Table.TableClass;
using Adapter.Model;
using Binance.Net.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows.Threading;

#endregion

namespace Connector.CryptoExchanges.Binance;

public class BinanceConnector : Adapter.AbstractTerminal
{
    /// <summary>
    /// Message queue shared with every wrapper built here; Work starts it on the first connected
    /// pass and stops it during teardown.
    /// </summary>
    private QueueMessage _queueMessage = new();

    /// <summary>
    /// Order book pipeline handed to every public subscription; Work starts it before subscribing.
    /// </summary>
    private BinanceOrderBook _snapShotOrderBook = new();
    /// <summary>
    /// Set after ConnectError posts a message, so repeated failures post only once until a
    /// successful pass or Disconnect clears it.
    /// </summary>
    public bool SendMes = false;
    /// <summary>
    /// Raised by Disconnect; the next Work pass, or the next Connect, runs the teardown branch and
    /// clears it.
    /// </summary>
    private bool unSubscribe = false;
    /// <summary>
    /// Shown as the terminal comment when ConnectError marks terminals disconnected; reset to empty
    /// on success and on Disconnect.
    /// </summary>
    public string Error;

    /// <summary>
    /// Stays false until Work finishes the first subscriptions; Connect and Disconnect reset it so
    /// the next pass subscribes again.
    /// </summary>
    private bool _connected;
    /// <summary>
    /// Created anew by each Connect; the timer starts it only when it is idle, so Work passes never
    /// overlap.
    /// </summary>
    private BackgroundWorker woker;
    private DispatcherTimer _dsTimer = new();
    private BinanceWrapper PublicBinanceWrapper { get; set; }
    private static readonly DataStorage dataStorage = DataStorage.Instance;
    /// <summary>
    /// Appended to each client order id and incremented after every new order placed.
    /// </summary>
    private int _counterTransaction { get; set; }

    private bool _isConnectorPrivate;
    /// <summary>
    /// Offset in seconds that GetServerTime adds to the UTC clock.
    /// </summary>
    public double _difTime;

    /// <summary>
    /// Read from the settings in Connect; when several terminals are used, the last one read wins,
    /// and an unset value becomes false.
    /// </summary>
    private bool? _isOrderBookConnect;
    private bool? _isGetDealOrder;
    private bool _isSnapShotOrderBook;

    /// <summary>
    /// Next UTC time at which Work refreshes tickers. It starts at DateTime.MinValue, so the first
    /// pass refreshes, and a failed refresh resets it to MinValue so the next tick retries.
    /// </summary>
    private DateTime _lastTime;

    /// <summary>
    /// Tasks started in one Work pass for private reconnects and keep-alives; Work waits for them
    /// and then replaces the list.
    /// </summary>
    private List<Task> tasksPrivateReconnected { get; set; } = new();

    /// <summary>
    /// One entry per used terminal with a nonempty public key, pairing its credentials, market and
    /// mode with its own wrapper; the teardown replaces it with an empty dictionary.
    /// </summary>
    private Dictionary<Connector, BinanceWrapper> _dictionaryConnectors { get; set; }

    /// <summary>
    /// Last used terminal seen when the connection completes; TransactionOrder passes it to
    /// CalcTransaction.
    /// </summary>
    private ITerminalInfo _curTerminal;

    /// <summary>
    /// Symbols added through BaseMon events and waiting for Work to subscribe them; guarded by
    /// locking the list itself.
    /// </summary>
    private List<AvalibleInstrumentsModel> addedSymbols { get; set; }

    /// <summary>
    /// Symbols removed through BaseMon events and waiting for Work to unsubscribe them; guarded by
    /// locking the list itself.
    /// </summary>
    private List<AvalibleInstrumentsModel> deletedSymbols { get; set; }

    private List<Task> tasksReconnected { get; set; } = new();

    #region Init

    /// <summary>
    /// Sets the adapter name, builds the settings, creates the keyless public wrapper and registers
    /// for symbol changes.
    /// </summary>
    public BinanceConnector()
    {
        NameUserAdapter = ExchangeName.Binance.ToString();

        UserConSetting = CreateUserConSetting();
        CommonConSetting.Add(new SettingUserCon
        {
            NameParam = "SortInstr",
            NameControl = "SortInstr",
            IsUseInstrumentSort = true
        });

        IsSupplyData = true;
        _dictionaryConnectors = new Dictionary<Connector, BinanceWrapper>();
        PublicBinanceWrapper = new BinanceWrapper(_queueMessage, this);

        addedSymbols = new List<AvalibleInstrumentsModel>();
        deletedSymbols = new List<AvalibleInstrumentsModel>();

        // The handler only queues changes; the subscription changes happen in Work on the worker
        // thread.
        BaseMon.OnChangeSymbols += BaseMon_OnChangeSymbols;
    }

    public override List<SettingUserCon> GetUserConSetting() => CreateUserConSetting();

    /// <summary>
    /// Builds five settings: public key, secret key, connector mode, account type and order-book
    /// flag. Connect looks settings up by these NameControl values. No IsGetDealOrder setting is
    /// created here, so Connect's lookup for it finds nothing and the value defaults to true.
    /// </summary>
    private List<SettingUserCon> CreateUserConSetting()
    {
        List<SettingUserCon> settingUserCon = new();

        SettingUserCon userConSetting = new();
        userConSetting.Description = LanguageModel.GetString(LanguageTerminalKeys.PublicKey);
        userConSetting.NameParam = LanguageModel.GetString(LanguageTerminalKeys.PublicKey);
        userConSetting.NameControl = "PublicKey";
        userConSetting.IsStirng = true;
        userConSetting.ValueString = "";
        settingUserCon.Add(userConSetting);

        userConSetting = new SettingUserCon();
        userConSetting.Description = LanguageModel.GetString(LanguageTerminalKeys.PrivateKey);
        userConSetting.NameParam = LanguageModel.GetString(LanguageTerminalKeys.PrivateKey);
        userConSetting.NameControl = "SecretKey";
        userConSetting.IsStirng = true;
        userConSetting.ValueString = "";
        settingUserCon.Add(userConSetting);

        userConSetting = new SettingUserCon();
        userConSetting.Description = LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeDescriptionKey);
        userConSetting.NameParam = LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeKey);
        userConSetting.NameControl = "ConnectorMode";
        userConSetting.IsListString = true;
        // Offers every ConnectionType name; Connect treats any name other than Public as private
        // mode.
        userConSetting.ValueListString = new List<string> (Enum.GetValues<ConnectionType>().Select(x => x.ToString()));
        userConSetting.IsChangeAfterConnect = false;
        settingUserCon.Add(userConSetting);

        userConSetting = new SettingUserCon();
        userConSetting.Description = LanguageModel.GetString(LanguageTerminalKeys.TypeAccountDescriptionKey);
        userConSetting.NameParam = LanguageModel.GetString(LanguageTerminalKeys.TypeAccountKey);
        userConSetting.NameControl = "TypeAccount";
        userConSetting.IsListString = true;
        userConSetting.ValueListString = new List<string>
        {
            CryptoMarketType.Spot.ToString(),
            CryptoMarketType.Margin.ToString(),
            CryptoMarketType.Futures.ToString(),
            CryptoMarketType.CoinM.ToString()
        };
        userConSetting.ValueString = "Спот";
        userConSetting.IsChangeAfterConnect = false;
        settingUserCon.Add(userConSetting);

        userConSetting = new SettingUserCon();
        userConSetting.Description = LanguageModel.GetString(LanguageTerminalKeys.IsGetOrderBookKey);
        userConSetting.NameParam = LanguageModel.GetString(LanguageTerminalKeys.IsGetOrderBookKey);
        userConSetting.NameControl = "IsOrderBook";
        userConSetting.IsBool = true;
        userConSetting.ValueBool = false;
        userConSetting.IsChangeAfterConnect = false;
        settingUserCon.Add(userConSetting);

        return settingUserCon;
    }

    /// <summary>
    /// Runs on the raising thread and copies each entry into the pending lists under their locks,
    /// because Work reads and trims the same lists on the worker thread. Duplicates are kept as
    /// given.
    /// </summary>
    private void BaseMon_OnChangeSymbols(List<AvalibleInstrumentsModel> addSymbols, List<AvalibleInstrumentsModel> delSymbols)
    {
        if (addSymbols.Any())
        {
            foreach (var symbol in addSymbols)
            {
                lock (addedSymbols) addedSymbols.Add(symbol);
            }
        }

        if (delSymbols.Any())
        {
            foreach (var symbol in delSymbols)
            {
                lock (deletedSymbols) deletedSymbols.Add(symbol);
            }
        }
    }

    public override void ExecuteUserConnector(string path)
    {
        // CommonLogic must exist before Work raises alerts through CommonLogic._commonFunction.
        CommonLogic = new Adapter.Logic.CommonLogic(this);
        // Ticker loading runs off the calling thread because SetTicker blocks until the request
        // completes.
        Task.Run(() => SetTicker(this.AvalibleInstruments));
    }
    #endregion

    #region Instruments
    /// <summary>
    /// Blocks on the wrapper's ticker request, then registers each ticker under a sort group built
    /// from its class code. For example, ClassCode "Binance (Futures)" with BaseActive "BTC" goes
    /// into "BTC (Futures)". Any class code other than the Spot, Futures or CoinM forms falls into
    /// the Margin group.
    /// </summary>
    private void SetTicker(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        List<Securities> tickers = PublicBinanceWrapper.GetTickersAsync(avalibleInstrumentsModels).GetAwaiter().GetResult().ToList();
        // An empty result only posts an error message; Work calls this method again once its
        // five-minute interval has passed.
        if (tickers.Any())
        {
            foreach (var ticker in tickers)
            {
                AddSortInst(ticker,
                            ticker.ClassCode == $"{NameUserAdapter} ({TypeMarket.Spot})"
                                ? $"{ticker.BaseActive} ({TypeMarket.Spot})"
                                : ticker.ClassCode == $"{NameUserAdapter} ({TypeMarket.Futures})"
                                    ? $"{ticker.BaseActive} ({TypeMarket.Futures})"
                                    : ticker.ClassCode == $"{NameUserAdapter} ({TypeMarket.CoinM})"
                                        ? $"{ticker.BaseActive} ({TypeMarket.CoinM})"
                                        : $"{ticker.BaseActive} ({TypeMarket.Margin})",
                            true);
            }
        }
        else
        {
            _queueMessage.PostMessage($"{NameUserAdapter}: {LanguageModel.GetString(LanguageBaseKeys.ErrorDownloadedInstrumentKey)}");
        }
    }

    #endregion

    #region Connect & Disconnect

    #region Начало подключения
    /// <summary>
    /// Always returns true, because the real connection result is reported later by Work. Each used
    /// terminal with a nonempty public key gets a connector and an account pair, and the timer is
    /// then started.
    /// </summary>
    public override bool Connect()
    {
        // A teardown left pending by Disconnect runs now, before the new accounts are added, so it
        // neither wipes them nor stops the restarted timer.
        if (unSubscribe) Task.Run(() => Work(null, null)).Wait();
        _isConnectorPrivate = false;
        IsConnect = false;

        TypeMarket market;

        // Used terminals are shown as connected at once with a cleared comment. Work confirms the
        // state later, and ConnectError reverts it on failure.
        foreach (var t in ListTerminalInfo)
        {
            if (t.IsUse)
            {
                t.IsConnect = true;
                t.Comment = "";
                SetColor(t);

                foreach (SettingUserCon s in (t as TerminalInfo).UserConSettings)
                {
                    // Only a nonempty public key creates a connector, so a used terminal without
                    // one gets no account pair.
                    if (s.NameControl == "PublicKey" && !string.IsNullOrEmpty(s.ValueString))
                    {
                        // The account list is replaced rather than appended to, so reconnecting
                        // does not duplicate pairs.
                        t.AccountsPairs = new ObservableCollection<AccountsPair>();
                        t.AccountsString = t.Name + " (" + s.ValueString + ")";

                        string key = (t as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "PublicKey")?.ValueString;
                        string seckey = (t as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "SecretKey")?.ValueString;
                        string typeAccount = (t as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "TypeAccount")?.ValueString;
                        string connectorMode = (t as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "ConnectorMode")?.ValueString;
                        _isOrderBookConnect = (t as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "IsOrderBook")?.ValueBool;
                        _isGetDealOrder = (t as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "IsGetDealOrder")?.ValueBool;

                        // A missing key or secret gets TEST followed by a fresh GUID, so each
                        // connector still carries a distinct credential pair.
                        if (key == null)
                        {
                            key = $"TEST   {Guid.NewGuid()}";
                        }

                        if (seckey == null)
                        {
                            seckey = $"TEST   {Guid.NewGuid()}";
                        }

                        if (connectorMode == null)
                        {
                            connectorMode = ConnectionType.Public.ToString();
                        }

                        // Unset flags default to no order book and to loading deal orders.
                        _isOrderBookConnect ??= false;
                        _isGetDealOrder ??= true;

                        // Any mode other than Public makes this connector private, which enables
                        // its streams, user data and order sending.
                        if (connectorMode != ConnectionType.Public.ToString())
                        {
                            _isConnectorPrivate = true;
                        }
                        else
                        {
                            _isConnectorPrivate = false;
                        }


                        // Spot is used when the account type is missing or matches none of the
                        // four names.
                        market = TypeMarket.Spot;

                        if (typeAccount == CryptoMarketType.Spot.ToString())
                        {
                            market = TypeMarket.Spot;
                        }
                        else if (typeAccount == CryptoMarketType.Margin.ToString())
                        {
                            market = TypeMarket.Margin;
                        }
                        else if (typeAccount == CryptoMarketType.Futures.ToString())
                        {
                            market = TypeMarket.Futures;
                        }
                        else if (typeAccount == CryptoMarketType.CoinM.ToString())
                        {
                            market = TypeMarket.CoinM;
                        }

                        // Each connector gets its own wrapper built with its credentials and
                        // market, sharing the message queue with the public wrapper.
                        _dictionaryConnectors.Add(new Connector
                        {
                            NameConnector = t.Name,
                            IsPrivateConnect = _isConnectorPrivate,
                            Key = key,
                            SecretKey = seckey,
                            Market = market,
                            IsGetDealOrder = _isGetDealOrder.GetValueOrDefault()
                        }, new BinanceWrapper(key, seckey, market, _queueMessage, this));

                        // Account holds the key and ClientCode holds the secret; TransactionOrder
                        // matches these two fields to find the connector.
                        t.AccountsPairs.Add(new AccountsPair
                        {
                            Account = key,
                            ClientCode = seckey,
                            IsCryptoExchange = true,
                            AccountClientCode = $"{NameUserAdapter}: {t.Name} ({s.ValueString})"
                        });
                    }
                }
            }
        }

        // With _connected false, the first Work pass takes the subscription branch.
        _connected = false;
        woker = new BackgroundWorker();
        woker.DoWork += Work;

        int interval = 2000;

        // The handler is detached before it is attached, so calling Connect again on the same
        // timer leaves exactly one Tick handler.
        _dsTimer.Interval = TimeSpan.FromMilliseconds(interval);
        _dsTimer.Start();

        _dsTimer.Tick -= _dsTimer_Tick;
        _dsTimer.Tick += _dsTimer_Tick;

        return true;
    }

    /// <summary>
    /// Skips a tick while the previous pass is still running, so a slow pass just delays the next
    /// one.
    /// </summary>
    public void _dsTimer_Tick(object sender, EventArgs args)
    {
        if (!woker.IsBusy)
        {
            woker.RunWorkerAsync();
        }
    }


    /// <summary>
    /// Each pass takes one of three paths. A pending teardown ends the pass early. An unconnected
    /// state subscribes everything first. Then the routine work runs: refreshing tickers, applying
    /// symbol changes, handling reconnects and keep-alives, and reporting state. Any exception goes
    /// to ConnectError.
    /// </summary>
    private void Work(object sender, DoWorkEventArgs e)
    {
        try
        {
            if (this.unSubscribe)
            {
                // The timer is stopped first so no new pass starts during teardown, and the flag
                // is cleared so the teardown runs once.
                _dsTimer.Stop();

                unSubscribe = false;

                _queueMessage.StopHandlingQueue();

                List<Task> tasks = new List<Task>();

                PublicBinanceWrapper.UnsubscribeAll().GetAwaiter().GetResult();

                // Only private connectors have streams to close; the pass waits for all of them
                // before dropping the dictionary.
                foreach (var connector in _dictionaryConnectors)
                {
                    if (connector.Key.IsPrivateConnect)
                    {
                        tasks.Add(connector.Value.CloseStreamAsync());
                    }
                }

                if (tasks.Any())
                {
                    Task.WaitAll(tasks.ToArray());
                }
                

                _dictionaryConnectors = new Dictionary<Connector, BinanceWrapper>();
                return;
            }
            else if (!_connected)
            {
                // The queue and the order book pipeline start before any subscription that feeds
                // them.
                _queueMessage.StartHandlingQueueAsync(this);
                _snapShotOrderBook.StartPipeLine();
                PublicBinanceWrapper.SubscribeToPublicChannels(this.AvalibleInstruments, _isSnapShotOrderBook, _isOrderBookConnect,
                                                               _snapShotOrderBook);

                List<Task> tasks = new List<Task>();

                foreach (var connector in _dictionaryConnectors)
                {
                    if (connector.Key.IsPrivateConnect)
                    {
                        // Each private connector gets two parallel tasks, one for its private
                        // stream and one for loading its user data.
                        tasks.Add(Task.Run(() =>
                        {
                            connector.Value.SubscribePrivate();
                        }));

                        tasks.Add(Task.Run(() =>
                        {
                            connector.Value.GetUserData(this.AvalibleInstruments, connector.Key.IsGetDealOrder);
                        }));
                    }
                }


                // WaitAll throws an AggregateException if any task faulted, so _connected stays
                // false and the next tick, after ConnectError, runs this branch again.
                Task.WaitAll(tasks.ToArray());
                _connected = true;
            }

            if (DateTime.UtcNow >= _lastTime)
            {
                _lastTime = DateTime.UtcNow.AddMinutes(5);

                // The refresh is not awaited; its continuation only resets the timestamp when the
                // refresh fails.
                Task.Run(() => SetTicker(this.AvalibleInstruments))
                     .ContinueWith(task =>
                     {
                         if (task.IsCanceled || task.IsFaulted)
                         {
                             _lastTime = DateTime.MinValue;
                         }
                     });
            }


            // Symbol changes gathered from BaseMon are applied here, removals before additions, so
            // a symbol removed and re-added in the same interval ends up subscribed. A copy of each
            // list is handled, and only its entries are removed afterwards.
            List<AvalibleInstrumentsModel> deleted, added;
            lock (deletedSymbols) deleted = deletedSymbols.ToList();
            if (deleted.Any())
            {
                PublicBinanceWrapper.UnSubscribePublicChannel(deleted);
                lock (deletedSymbols) deletedSymbols.RemoveRange(0, deleted.Count);
            }

            lock (addedSymbols) added = addedSymbols.ToList();
            if (added.Any())
            {
                PublicBinanceWrapper.SubscribeToPublicChannels(added, _isSnapShotOrderBook, _isOrderBookConnect,
                                                               _snapShotOrderBook);
                lock (addedSymbols) addedSymbols.RemoveRange(0, added.Count);
            }

            // When the public socket finishes reconnecting, both flags are cleared, history is
            // requested again and the state is marked connected.
            if (PublicBinanceWrapper._binanceSocket.ReconnectEndPublic)
            {
                PublicBinanceWrapper._binanceSocket.ReconnectEndPublic = false;
                PublicBinanceWrapper._binanceSocket.LostConnectionPublic = false;

                RepeatRequestHistory();

                IsConnect = true;
            }

            foreach (var connector in _dictionaryConnectors)
            {
                // After a private reconnect, user data is reloaded with deal orders on, and the
                // socket flags are cleared only once that load returns.
                if (connector.Value._binanceSocket.ReconnectEnd)
                {
                    tasksPrivateReconnected.Add(Task.Run(() =>
                    {
                        connector.Value.GetUserData(this.AvalibleInstruments, true);
                        connector.Value._binanceSocket.LostConnection = false;
                        connector.Value._binanceSocket.ReconnectEnd = false;
                    }));
                }

                // Private streams get a keep-alive about once a minute. The next time is set
                // before the call, and a false result sets it to MinValue so the next tick
                // retries. The outer task only starts the keep-alive, so WaitAll does not wait for
                // the result check.
                if (connector.Key.IsPrivateConnect && connector.Value.LastDateUpdateOrders <= DateTime.Now)
                {
                    tasksPrivateReconnected.Add(Task.Run(() =>
                    {
                        connector.Value.LastDateUpdateOrders = DateTime.Now.AddMinutes(1);
                        connector.Value.KeepAliveStreamAsync().ContinueWith(task =>
                        {
                            if (!task.Result)
                            {
                                connector.Value.LastDateUpdateOrders = DateTime.MinValue;
                            }
                        });
                    }));
                }
            }

            if (tasksPrivateReconnected.Any())
            {
                Task.WaitAll(tasksPrivateReconnected.ToArray());
                tasksPrivateReconnected = new List<Task>();
            }


            CheckLoadCandleForRobot();

            // A lost public connection clears IsConnect, so the block below runs again only once
            // the socket reports the connection restored.
            if (PublicBinanceWrapper._binanceSocket.LostConnectionPublic)
            {
                IsConnect = false;
            }

            // Runs once per change from disconnected to connected, because it sets IsConnect. It
            // marks loading complete, updates the used terminals, clears the error state and
            // raises the connection event and alert.
            if (!IsConnect && !PublicBinanceWrapper._binanceSocket.LostConnectionPublic)
            {
                IsConnect = true;
                IsLoad = true;

                _queueMessage.PostMessage(NameUserAdapter + ": " + LanguageModel.GetString(LanguageBaseKeys.DataLoadCompletedKey));

                foreach (var t in ListTerminalInfo)
                {
                    if (t.IsUse) 
                    {
                        // When several terminals are used, the last one becomes the terminal
                        // passed to transaction counting.
                        _curTerminal = t;

                        t.IsConnect = true;
                        t.Comment = "";
                        SetColor(t);
                    }
                }
                    

                Error = "";
                SendMes = false;
                BaseMon.Raise_ConnectionResultEvent();
                CommonLogic._commonFunction.Alert(EnumNotice.Connect, null);
            }
        }
        catch (Exception ex)
        {
            // The timer keeps running after an error, so the next pass tries again.
            ConnectError(ex);
        }
    }

    #endregion

    /// <summary>
    /// Posts only the first error until SendMes is cleared. If the state was connected, used
    /// terminals are marked disconnected with Error as their comment and a disconnect alert is
    /// raised. With IsConnect false, the next successful pass reports the connection again.
    /// </summary>
    private void ConnectError(Exception ex)
    {
        if (!SendMes)
        {
            BaseMon.Raise_OnSomething($"{NameUserAdapter} - {LanguageModel.GetString(LanguageBaseKeys.ErrorKey)}: {ex.Message}", false);

            if (IsConnect)
            {
                foreach (var t in ListTerminalInfo)
                {
                    if (t.IsUse)
                    {
                        t.IsConnect = false;
                        t.Comment = Error;
                        SetColor(t);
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
    /// Marks terminals disconnected and raises the flag; the streams are closed later by the
    /// teardown branch of Work or by the next Connect.
    /// </summary>
    public override void Disconnect()
    {
        bool isSendMess = false;
        foreach (var t in ListTerminalInfo)
        {
            if (t.IsUse)
            {
                if (t.IsConnect)
                {
                    // The disconnect alert is sent only if at least one used terminal was
                    // connected.
                    isSendMess = true;
                }
                
                t.IsConnect = false;
                SetColor(t);

                // The teardown is requested only when at least one terminal is in use.
                unSubscribe = true;
            }
        }

        BaseMon.Raise_ConnectionResultEvent();

        if (isSendMess)
        {
            CommonLogic._commonFunction.Alert(EnumNotice.Disconnect, null);
        }

        IsConnect = false;
        IsLoad = false;
        SendMes = false;
        Error = "";
        // If the teardown pass has not run yet, the next pass still takes the teardown branch,
        // because that check comes first.
        _connected = false;


        RepeatRequestHistory();
    }

    #endregion

    #region Transaction

    /// <summary>
    /// Counts the transaction, then finds the connector whose key and secret match the order's
    /// account and client code. A new order on a private connector returns its client order id as
    /// soon as placement starts, since the placement call is not awaited. Every other case returns
    /// "0", including cancels, no match and public mode.
    /// </summary>
    public override string TransactionOrder(ParamOfTransactionModel paramOfTransaction)
    {
        #region Подсчет транзакций

        CalcTransaction(_curTerminal);

        #endregion Подсчет транзакций
        
        var connector = _dictionaryConnectors.FirstOrDefault(x => x.Key.Key == paramOfTransaction.Account 
                                                              && x.Key.SecretKey == paramOfTransaction.ClientCode);
        if (connector.Key != null) 
        {
            if (connector.Key.IsPrivateConnect)
            {
                if (paramOfTransaction.TypeOrder == EnumTypeTransaction.NewOrder)
                {
                    // The tick count and the counter keep ids apart within this process. For
                    // example, the first order ends in "-0" and the next ends in "-1".
                    string clientOrderId = $"Binance-{DateTime.UtcNow.Ticks}-{_counterTransaction}";

                    if (!paramOfTransaction.IsMarketOrder)
                    {
                        // A plain limit order is sent as GoodTillCanceled at the given price.
                        if (!paramOfTransaction.IsPostOnly)
                        {
                            connector.Value.PlaceOrderAsync(paramOfTransaction.Symbol,
                                paramOfTransaction.Operation == EnumOperation.Sell ? global::Binance.Net.Enums.OrderSide.Sell : global::Binance.Net.Enums.OrderSide.Buy,
                                OrderType.Limit,
                                Convert.ToDecimal(paramOfTransaction.Quantity),
                                clientOrderId,
                                global::Binance.Net.Enums.TimeInForce.GoodTillCanceled,
                                Convert.ToDecimal(paramOfTransaction.Price));
                        }
                        else
                        {
                            // Post-only limit orders use GoodTillCrossing on USDT and
                            // coin-margined futures; on margin and spot they go out as LimitMaker.
                            if (connector.Key.Market == TypeMarket.Futures || connector.Key.Market == TypeMarket.CoinM)
                            {
                                connector.Value.PlaceOrderAsync(paramOfTransaction.Symbol,
                                    paramOfTransaction.Operation == EnumOperation.Sell ? global::Binance.Net.Enums.OrderSide.Sell : global::Binance.Net.Enums.OrderSide.Buy,
                                    OrderType.Limit,
                                    Convert.ToDecimal(paramOfTransaction.Quantity),
                                    clientOrderId,
                                    global::Binance.Net.Enums.TimeInForce.GoodTillCrossing,
                                    Convert.ToDecimal(paramOfTransaction.Price));
                            }
                            else if (connector.Key.Market == TypeMarket.Margin)
                            {
                                connector.Value.PlaceOrderAsync(paramOfTransaction.Symbol,
                                    paramOfTransaction.Operation == EnumOperation.Sell ? global::Binance.Net.Enums.OrderSide.Sell : global::Binance.Net.Enums.OrderSide.Buy,
                                    OrderType.LimitMaker,
                                    Convert.ToDecimal(paramOfTransaction.Quantity),
                                    clientOrderId,
                                    global::Binance.Net.Enums.TimeInForce.GoodTillCanceled,
                                    Convert.ToDecimal(paramOfTransaction.Price));
                            }
                            else
                            {
                                connector.Value.PlaceOrderAsync(paramOfTransaction.Symbol,
                                    paramOfTransaction.Operation == EnumOperation.Sell ? global::Binance.Net.Enums.OrderSide.Sell : global::Binance.Net.Enums.OrderSide.Buy,
                                    OrderType.LimitMaker,
                                    Convert.ToDecimal(paramOfTransaction.Quantity),
                                    clientOrderId,
                                    global::Binance.Net.Enums.TimeInForce.GoodTillCanceled,
                                    Convert.ToDecimal(paramOfTransaction.Price));
                            }

                        }
                    }
                    
                    // Market orders are sent without a price or time-in-force.
                    if (paramOfTransaction.IsMarketOrder)
                    {
                        connector.Value.PlaceOrderAsync(paramOfTransaction.Symbol,
                            paramOfTransaction.Operation == EnumOperation.Sell ? global::Binance.Net.Enums.OrderSide.Sell : global::Binance.Net.Enums.OrderSide.Buy,
                            OrderType.Market,
                            Convert.ToDecimal(paramOfTransaction.Quantity),
                            clientOrderId);
                    }
                    

                    // The counter advances only after a new order on a private connector.
                    _counterTransaction++;
                    return clientOrderId;
                }

                if (paramOfTransaction.TypeOrder == EnumTypeTransaction.KillOrder)
                {
                    // The order number is converted to a 64-bit id; the cancel is not awaited.
                    connector.Value.CancelOrderAsync(paramOfTransaction.Symbol, Convert.ToInt64(paramOfTransaction.OrderNumberForKill));
                }
            }
            else
            {
                // A public-mode connector cannot trade, so only a message is posted.
                _queueMessage.PostMessage(connector.Key.NameConnector + ": " + LanguageModel.GetString(LanguageBaseKeys.SendOnlyUsePrivateModeKey));
            }
        }
        
        return "0";
    }

    #endregion

    #region GetServerTime

    
    /// <summary>
    /// Adds the offset to the current UTC time and stores the result in TimeServer. For example,
    /// _difTime of -1.5 gives a time 1.5 seconds behind UTC.
    /// </summary>
    public override DateTime GetServerTime()
    {
        TimeServer = DateTime.UtcNow.AddSeconds((_difTime));
        return TimeServer;
    }
    
    #endregion GetServerTime

    #region HistoriDataSupply

    public override void GetSymbolsSupplyData() { }

    /// <summary>
    /// Offers eight download frames, from one second up to three hours.
    /// </summary>
    public override List<EnumTimeFrameDownLoad> GetTimeFramesSupplyData() => 
        new()
    {
        EnumTimeFrameDownLoad.Seconds1,
        EnumTimeFrameDownLoad.Minutes1,
        EnumTimeFrameDownLoad.Minutes5,
        EnumTimeFrameDownLoad.Minutes15,
        EnumTimeFrameDownLoad.Minutes30,
        EnumTimeFrameDownLoad.Hour1,
        EnumTimeFrameDownLoad.Hour2,
        EnumTimeFrameDownLoad.Hour3
    };

    public override BelbeNor.Models.TimeFrameTransformModel.Candles GetHistoryData(AvalibleInstrumentsModel symbol, EnumTimeFrameDownLoad timeFrame, DateTime dateStart,
                                          DateTime dateEnd, int deep, ForeignInstrumentModel instr = null)
    {
        // Blocks until the public wrapper returns the candles for the given symbol, frame and date
        // range.
        return PublicBinanceWrapper.GetHistoryKlinesAsync(symbol, timeFrame, dateStart, dateEnd).GetAwaiter().GetResult();
    }

    #endregion HistoriDataSupply
    
    /// <summary>
    /// Picks the depth tier from the buy side count: up to 12 levels gives 10, 13 to 42 gives 20,
    /// 43 to 92 gives 50, and above 92 gives 100. For example, 15 buy levels gives depth 20. An
    /// existing glass with the same symbol and class code is updated in place, and a new glass is
    /// padded, stored and added to DataStorage.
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

        bool isNew = true;
        for (int i = 0; i < _glasses.Count; i++)
        {
            Glass glass1 = _glasses[i];
            // The stored glass keeps its own Deep, so an update with a deeper tier fills only the
            // stored glass's levels.
            if (glass1 != null && glass.Symbol == glass1.Symbol && glass.ClassCode == glass1.ClassCode)
            {
                isNew = false;
                // Stored glasses hold at least Deep entries on each side because of the padding
                // below, so indexing up to Deep stays in range. Missing incoming levels are
                // zeroed.
                for (int k = 0; k < glass1.Deep; k++)
                {
                    if (k < glass.QuotationsBuy.Count)
                    {
                        (glass1.QuotationsBuy[k] as GlassQuotation).Qty = glass.QuotationsBuy[k].Qty;
                        (glass1.QuotationsBuy[k] as GlassQuotation).Price = glass.QuotationsBuy[k].Price;
                        (glass1.QuotationsBuy[k] as GlassQuotation).IsBuy = true;
                    }
                    else
                    {
                        (glass1.QuotationsBuy[k] as GlassQuotation).Qty = 0;
                        (glass1.QuotationsBuy[k] as GlassQuotation).Price = 0;
                        (glass1.QuotationsBuy[k] as GlassQuotation).IsBuy = true;
                    }

                    // Sell levels copy only quantity and price; IsBuy is set only on the buy side.
                    if (k < glass.QuotationsSell.Count)
                    {
                        (glass1.QuotationsSell[k] as GlassQuotation).Qty = glass.QuotationsSell[k].Qty;
                        (glass1.QuotationsSell[k] as GlassQuotation).Price = glass.QuotationsSell[k].Price;
                    }
                    else
                    {
                        (glass1.QuotationsSell[k] as GlassQuotation).Qty = 0;
                        (glass1.QuotationsSell[k] as GlassQuotation).Price = 0;
                    }
                }
            }
        }

        if (isNew)
        {
            // Both sides are padded with empty quotations up to Deep, so later updates can
            // overwrite levels in place.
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
    /// <summary>
    /// One glass per symbol and class code, matched by UpdateGlass; entries are only ever added.
    /// </summary>
    private List<Glass> _glasses = new();
    private int count = 0;
}
