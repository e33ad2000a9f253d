/*
 * Connects the terminal to a crypto exchange and keeps its data streams running. Connect reads
 * each used terminal's keys and modes and creates one private wrapper per account. It then starts
 * a 2-second dispatcher timer, and each tick runs Work on a background worker unless the previous
 * run is still busy. Work makes every stream change: the first public and private subscriptions, a
 * five-minute instrument refresh, queued symbol changes, reconnection recovery, and finally
 * marking the terminals connected. Order books are merged into cached glasses by UpdateGlass, and
 * TransactionOrder sends orders through the wrapper whose keys match the order's account.
 */
using Adapter;
using Adapter.Logic;
using Adapter.Model;
using Connector.CryptoExchanges.Bitget.Enums;
using Connector.CryptoExchanges.Bitget.Models;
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
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Connector.CryptoExchanges.Bitget;

public class BitgetConnector : AbstractTerminal
{
    /// <summary>
    /// One message queue shared by the public wrapper and every private wrapper. Work starts it on
    /// the first pass and stops it during teardown.
    /// </summary>
    private QueueMessage _queueMessage;

    private bool _isConnectorPrivate;
    /// <summary>
    /// Set by Disconnect and consumed once by Work, which clears it before tearing the streams
    /// down.
    /// </summary>
    private bool _unSubscribe;
    /// <summary>
    /// Stays false until Work has finished the first subscriptions. Disconnect resets it so that
    /// the pass after the next Connect subscribes again.
    /// </summary>
    private bool _connected;

    /// <summary>
    /// Holds pending symbol additions and removals from BaseMon_OnChangeSymbols. The event thread
    /// and the worker thread both touch these lists, so each list is used as its own lock.
    /// </summary>
    private List<AvalibleInstrumentsModel> _addedSymbols { get; set; } = new();
    private List<AvalibleInstrumentsModel> _deletedSymbols { get; set; } = new();

    /// <summary>
    /// Holds the private-account recovery tasks started during one Work pass, which waits for all
    /// of them before moving on.
    /// </summary>
    private List<Task> tasksPrivateReconnected = new();

    /// <summary>
    /// Next UTC time the instrument list is due for a refresh. MinValue makes the first pass
    /// refresh at once, and a failed refresh resets it to MinValue.
    /// </summary>
    DateTime _lastTime = DateTime.MinValue;

    /// <summary>
    /// Maps each account's settings to the wrapper that trades for it. TransactionOrder finds an
    /// entry by the settings' Key and SecretKey.
    /// </summary>
    private Dictionary<BitgetConnectorSetting, BitgetWrapper> _dictionaryConnectors { get; set; }

    /// <summary>
    /// Created without keys, this wrapper carries market data and history for all accounts. It is
    /// replaced with a fresh one after each teardown.
    /// </summary>
    private BitgetWrapper _publicBitgetWrapper { get; set; }

    /// <summary>
    /// True once an error has been reported. ConnectError stays silent while it is set, and only
    /// activation in Work or Disconnect clears it.
    /// </summary>
    public bool SendMes;
    public string Error;
    /// <summary>
    /// Both flags are overwritten for every account Connect reads, so the last account's order-book
    /// choice governs the shared public subscription.
    /// </summary>
    private bool? _isOrderBookConnect;
    /// <summary>
    /// Holds the last used terminal marked connected during activation. TransactionOrder passes it
    /// to CalcTransaction.
    /// </summary>
    private ITerminalInfo _curTerminal;
    private BackgroundWorker _worker;
    private DispatcherTimer _dsTimer;
    private bool? _isGetDealOrder;
    /// <summary>
    /// Caches one glass per symbol and class code. UpdateGlass changes the cached instances in
    /// place instead of replacing them.
    /// </summary>
    private List<Glass> _glasses = new();
    /// <summary>
    /// Sets up the timer, the settings, one shared queue and an empty account map. It subscribes to
    /// symbol-change events once per instance, so later Connect calls do not subscribe again.
    /// </summary>
    public BitgetConnector()
    {
        _dsTimer = new();
        NameUserAdapter = ExchangeName.Bitget.ToString();
        UserConSetting = CreateUserConSetting();
        CommonConSetting.Add(new SettingUserCon
        {
            NameParam = "SortInstr",
            NameControl = "SortInstr",
            IsUseInstrumentSort = true,
        });
        IsSupplyData = true;
        _queueMessage = new QueueMessage();
        _publicBitgetWrapper = new BitgetWrapper(_queueMessage, this);
        _dictionaryConnectors = new();

        BaseMon.OnChangeSymbols += BaseMon_OnChangeSymbols;
    }

    public override List<SettingUserCon> GetUserConSetting()
    {
        return CreateUserConSetting();
    }
    /// <summary>
    /// Connect looks these entries up by NameControl. It also looks for IsGetDealOrder, which this
    /// list does not define, and falls back to true when that entry is absent.
    /// </summary>
    private List<SettingUserCon> CreateUserConSetting()
    {
        return new()
        {
            new SettingUserCon { Description = LanguageModel.GetString(LanguageTerminalKeys.PublicKey), NameParam = LanguageModel.GetString(LanguageTerminalKeys.PublicKey), NameControl = "PublicKey", IsStirng = true, ValueString = "" },
            new SettingUserCon { Description = LanguageModel.GetString(LanguageTerminalKeys.PrivateKey), NameParam = LanguageModel.GetString(LanguageTerminalKeys.PrivateKey), NameControl = "SecretKey", IsStirng = true, ValueString = "" },
            new SettingUserCon { Description = LanguageModel.GetString(LanguageTerminalKeys.PassPhraseKey), NameParam = LanguageModel.GetString(LanguageTerminalKeys.PassPhraseKey), NameControl = "APIPassPhrase", IsStirng = true, ValueString = "" },
            new SettingUserCon { Description = LanguageModel.GetString(LanguageTerminalKeys.IsCopyTradingKey), NameParam = LanguageModel.GetString(LanguageTerminalKeys.IsCopyTradingKey), NameControl = "CopyTrading", IsBool = true, ValueString = "" },
            new SettingUserCon
            {
                Description = LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeDescriptionKey),
                NameParam = LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeKey),
                NameControl = "ConnectorMode",
                IsListString = true,
                ValueListString = new List<string>(Enum.GetValues<ConnectionType>().Select(x => x.ToString())),
                ValueString = ConnectionType.Public.ToString(),
                IsChangeAfterConnect = false,
            },
            new SettingUserCon
            {
                Description = LanguageModel.GetString(LanguageTerminalKeys.TypeAccountDescriptionKey),
                NameParam = LanguageModel.GetString(LanguageTerminalKeys.TypeAccountKey),
                NameControl = "TypeAccount",
                IsListString = true,
                ValueListString = new List<string> { CryptoMarketType.Spot.ToString(), CryptoMarketType.Futures.ToString() },
                ValueString = "Спот",
                IsChangeAfterConnect = false,
            },
            new SettingUserCon { Description = LanguageModel.GetString(LanguageTerminalKeys.IsGetOrderBookKey), NameParam = LanguageModel.GetString(LanguageTerminalKeys.IsGetOrderBookKey), NameControl = "IsOrderBook", IsBool = true, ValueBool = false, IsChangeAfterConnect = false },
        };
    }

    /// <summary>
    /// Only queues the changes. Work applies them on its next pass, so this handler never blocks on
    /// network calls.
    /// </summary>
    private void BaseMon_OnChangeSymbols(List<AvalibleInstrumentsModel> addSymbols, List<AvalibleInstrumentsModel> delSymbols)
    {
        if (addSymbols.Any())
        {
            lock (_addedSymbols)
            {
                foreach (var item in addSymbols)
                {
                    _addedSymbols.Add(item);
                }
            }
        }

        if (delSymbols.Any())
        {
            lock (_deletedSymbols)
            {
                foreach (var symbol in delSymbols)
                {
                    _deletedSymbols.Add(symbol);
                }
            }
        }
    }
    /// <summary>
    /// The IsBusy check skips a tick while the previous Work run is still going, so a slow pass
    /// delays the next one instead of overlapping it.
    /// </summary>
    private void _dsTimer_Tick(object sender, EventArgs e)
    {
        if (!_worker.IsBusy)
        {
            _worker.RunWorkerAsync();
        }
    }
    private void Work(object sender, DoWorkEventArgs e)
    {
        try
        {
            // Teardown runs on the worker thread (or from Connect if that comes first), because
            // Disconnect only sets the flag. Private
            // streams are unsubscribed before the public one. After that, fresh wrappers and an
            // empty account map are created so the next Connect starts clean.
            if (_unSubscribe)
            {
                _dsTimer.Stop();
                _unSubscribe = false;

                // The queue is stopped before any unsubscribe call starts.
                _queueMessage.StopHandlingQueue();
                var listTaskUnSubPriv = new List<Task>();

                foreach (var (key, value) in _dictionaryConnectors)
                {
                    if (key.IsPrivateConnect)
                    {
                        listTaskUnSubPriv.Add(value.UnSubscribeToPrivateAsync());
                    }
                }
                Task.WaitAll(listTaskUnSubPriv.ToArray());

                _publicBitgetWrapper.UnSubscribeAllAsync().Wait();

                _publicBitgetWrapper = new BitgetWrapper(_queueMessage, this);
                _dictionaryConnectors = new();

                // Returning skips every other step of this pass. The timer was stopped above, so
                // no more passes run until Connect starts it again.
                return;
            }

            if (!_connected)
            {
                // Starting the queue is not awaited, so it runs alongside the subscriptions below.
                _queueMessage.StartHandlingQueueAsync(this);

                // Blocks until the public subscription completes, so the private snapshots below
                // start only after market data is flowing.
                _publicBitgetWrapper.SubscribeToPublicUpdateAsync(AvalibleInstruments, _isOrderBookConnect).Wait();

                var tasks = new List<Task>();

                foreach (var (key, value) in _dictionaryConnectors)
                {
                    if (key.IsPrivateConnect)
                    {
                        tasks.Add(value.SubscribeToPrivate());
                        // Subscribes each private account to its streams and loads its snapshot
                        // using that account's own deal-order flag. All of these calls run in
                        // parallel.
                        tasks.Add(value.GetUserData(AvalibleInstruments, key.IsGetDealOrder));
                    }
                }
                Task.WaitAll(tasks.ToArray());
                // If any task fails, WaitAll throws into the outer catch and this flag stays
                // false. The next tick then retries the whole subscription.
                _connected = true;
            }

            // The deadline moves forward before the refresh starts, so ticks in the next five
            // minutes skip it. The refresh itself runs in the background without being awaited.
            if(DateTime.UtcNow >= _lastTime)
            {
                _lastTime = DateTime.UtcNow.AddMinutes(5);
                Task.Run(() =>
                {                 
                    SetTicker(AvalibleInstruments);
                }).ContinueWith((task) =>
                {                   
                    if (task.IsCanceled || task.IsFaulted)
                    {
                        // A failed refresh clears the deadline, so the tick about two seconds
                        // later tries again.
                        _lastTime = DateTime.MinValue;
                    }
                });
            }

            // Symbol changes queued by BaseMon_OnChangeSymbols are applied here: removals first,
            // then additions. Applied entries are removed from each list only after its call completes.
            List<AvalibleInstrumentsModel> deleted;
            lock (_deletedSymbols) deleted = _deletedSymbols.ToList();
            if (deleted.Any())
            {
                _publicBitgetWrapper.UnSubscribeToPublicUpdateAsync(deleted).Wait();
                // New entries are only ever appended, so the first deleted.Count items are exactly
                // the snapshot. For example, if three were taken and two arrived during the call,
                // RemoveRange(0, 3) leaves the two for the next pass.
                lock (_deletedSymbols) _deletedSymbols.RemoveRange(0, deleted.Count);
            }
            List<AvalibleInstrumentsModel> added;
            lock (_addedSymbols) added = _addedSymbols.ToList();
            if (added.Any())
            {
                _publicBitgetWrapper.SubscribeToPublicUpdateAsync(added, _isOrderBookConnect).Wait();
                lock (_addedSymbols) _addedSymbols.RemoveRange(0, added.Count);
            }

            #region переподключения
            // The public socket has finished reconnecting. Both flags are cleared so this recovery
            // runs once per reconnect.
            if (_publicBitgetWrapper.SocketClient.ReconnectEndPublic)
            {
                _publicBitgetWrapper.SocketClient.ReconnectEndPublic = false;
                _publicBitgetWrapper.SocketClient.LostConnectionPublic = false;

                RepeatRequestHistory();
                // When no error was reported, IsConnect becomes true and activation below is
                // skipped. After an error, IsConnect stays false and the activation block
                // reconnects the terminals and clears SendMes.
                IsConnect = !SendMes;
            }

            foreach (var connector in _dictionaryConnectors)
            {
                // Each private socket that finished reconnecting gets its account snapshot
                // reloaded on a separate task. That task clears the socket's flags so the recovery
                // is not repeated.
                if (connector.Value.SocketClient.ReconnectEnd)
                {
                    tasksPrivateReconnected.Add(Task.Run(() =>
                    {
                        // The deal-order argument is fixed to true here, whatever the account's
                        // setting.
                        connector.Value.GetUserData(AvalibleInstruments, true);

                        connector.Value.SocketClient.LostConnection = false;
                        connector.Value.SocketClient.ReconnectEnd = false;
                    }));
                }
            }

            if (tasksPrivateReconnected.Any())
            {
                Task.WaitAll(tasksPrivateReconnected.ToArray());
                // A new list is used so the same tasks are not waited on again on the next pass.
                tasksPrivateReconnected = new();
            }
            #endregion
            try
            {
                // Wrapped separately so that a failure here is reported but the connection checks
                // below still run.
                CheckLoadCandleForRobot();
            }
            catch (Exception ex)
            {
                ConnectorLogger.WriteLog(new MessageModel { ActionName = "Try/Catch (Error)", ActionTime = DateTime.UtcNow, ExchangeName = string.Empty, Message = ex.Message });
                ConnectError(ex);
            }

            // A lost public stream marks the adapter disconnected. Activation below cannot run
            // again until the stream returns.
            if (_publicBitgetWrapper.SocketClient.LostConnectionPublic)
            {
                IsConnect = false;
            }

            #region активация
            // Runs on the first pass after Connect, which sets IsConnect to false, and again after
            // a recovered error. It needs IsConnect false and the public stream up.
            if (!IsConnect && !_publicBitgetWrapper.SocketClient.LostConnectionPublic)
            {
                IsConnect = true;
                IsLoad = true;

                _queueMessage.PostMessage("Bitget: " + LanguageModel.GetString(LanguageBaseKeys.DataLoadCompletedKey));

                foreach (var connector in ListTerminalInfo)
                {
                    if (connector.IsUse)
                    {
                        // With several used terminals, the last one in the list is the one kept.
                        _curTerminal = connector;
                        connector.IsConnect = true;
                        connector.Comment = "";
                        this.SetColor(connector);
                    }
                }
                Error = "";

                SendMes = false;
                BaseMon.Raise_ConnectionResultEvent();
                
                CommonLogic._commonFunction.Alert(EnumNotice.Connect, null);
            }
            #endregion

        }
        catch (Exception exception)
        {
            // Any other failure ends this pass through ConnectError. The timer keeps ticking, so
            // the next pass tries again.
            ConnectError(exception);
        }
    }

    /// <summary>
    /// Builds the account map from the terminal settings, then starts the timer that drives Work.
    /// It returns true without waiting for any subscription.
    /// </summary>
    public override bool Connect()
    {
        // A teardown left pending by Disconnect runs now, before the new accounts are added, so it
        // neither wipes them nor stops the restarted timer.
        if (_unSubscribe) Task.Run(() => Work(null, null)).Wait();
        _isConnectorPrivate = false;
        // Cleared so that the first Work pass after subscribing goes through the activation block.
        IsConnect = false;
        var market = BitgetTypeMarket.Spot;

        foreach (var terminalInfo in ListTerminalInfo)
        {
            if (terminalInfo.IsUse)
            {
                terminalInfo.IsConnect = true;
                terminalInfo.Comment = "";
                this.SetColor(terminalInfo);

                foreach (var userConSetting in (terminalInfo as TerminalInfo).UserConSettings)
                {
                    // An account is created only when a terminal has a non-empty public key. A
                    // terminal without one adds nothing to the map.
                    if (userConSetting.NameControl == "PublicKey" && !string.IsNullOrEmpty(userConSetting.ValueString))
                    {
                        // Replaces the terminal's account list, so it holds only the account built
                        // below.
                        terminalInfo.AccountsPairs = new();
                        terminalInfo.AccountsString = terminalInfo.Name + " (" + userConSetting.ValueString + ")";

                        var apiKey = (terminalInfo as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "PublicKey")?.ValueString;
                        var secretKey = (terminalInfo as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "SecretKey")?.ValueString;
                        var passPhrase = (terminalInfo as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "APIPassPhrase")?.ValueString;
                        var isCopyTrading = (terminalInfo as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "CopyTrading")?.ValueBool;
                        var typeAccount = (terminalInfo as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "TypeAccount")?.ValueString;
                        var typeConnector = (terminalInfo as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "ConnectorMode")?.ValueString;
                        _isOrderBookConnect = (terminalInfo as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "IsOrderBook")?.ValueBool;
                        _isGetDealOrder = (terminalInfo as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "IsGetDealOrder")?.ValueBool;

                        // When a setting is missing, the defaults are public mode, no order book,
                        // copy trading off and deal orders on.
                        typeConnector ??= ConnectionType.Public.ToString();
                        _isOrderBookConnect ??= false;

                        apiKey ??= $"TEST   {Guid.NewGuid()}";
                        secretKey ??= $"TEST   {Guid.NewGuid()}";
                        passPhrase ??= "TEST passPhrase";
                        isCopyTrading ??= false;
                        _isGetDealOrder ??= true;

                        // Any connector mode other than Public makes the account private.
                        _isConnectorPrivate = typeConnector != ConnectionType.Public.ToString();
                        // Only the Futures account type selects the futures market. Any other
                        // value, including a missing one, falls back to spot.
                        market = typeAccount == CryptoMarketType.Futures.ToString() ? BitgetTypeMarket.Future : BitgetTypeMarket.Spot;

                        _dictionaryConnectors.Add(new BitgetConnectorSetting
                        {
                            NameConnector = terminalInfo.Name,
                            IsPrivateConnect = _isConnectorPrivate,
                            Key = apiKey,
                            SecretKey = secretKey,
                            Market = market,
                            IsCopyTrading = isCopyTrading.Value,
                            IsGetDealOrder = _isGetDealOrder.GetValueOrDefault(),
                        }, new BitgetWrapper(apiKey, secretKey, passPhrase, market, _queueMessage, this, isCopyTrading));

                        // Account and ClientCode hold the API key and secret. TransactionOrder
                        // matches them against the settings key to find this account's wrapper.
                        terminalInfo.AccountsPairs.Add(new AccountsPair
                        {
                            Account = apiKey,
                            ClientCode = secretKey,
                            IsCryptoExchange = true,
                            AccountClientCode = NameUserAdapter + ": " + terminalInfo.Name + " (" + userConSetting.ValueString + ")",
                        });
                    }
                }
            }
        }

        // A new worker is created on each Connect and bound to Work.
        _worker = new();
        _worker.DoWork += Work;
        var timeSpan = 2000;

        _dsTimer.Interval = TimeSpan.FromMilliseconds(timeSpan);
        _dsTimer.Start();
        // Removing the handler before adding it keeps a single Tick handler when Connect runs more
        // than once.
        _dsTimer.Tick -= _dsTimer_Tick;
        _dsTimer.Tick += _dsTimer_Tick;

        return true;
    }

    /// <summary>
    /// Disconnect does not stop streams itself. It sets _unSubscribe for the worker (or the next
    /// Connect, if that comes first) and resets the state flags. Each notification step is wrapped separately so that one failure does not skip
    /// the rest.
    /// </summary>
    public override void Disconnect()
    {
        // Becomes true when any used terminal was connected, so the disconnect alert fires only
        // when something was actually up.
        var statusConnect = false;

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
                            statusConnect = true;
                        }

                        item.IsConnect = false;
                        this.SetColor(item);

                        // Teardown is flagged only when at least one terminal is in use.
                        _unSubscribe = true;
                    }
                }
            }
            catch (Exception e)
            {
                ConnectorLogger.WriteLog(new MessageModel { ActionName = "Try/Catch (Error 1)", ActionTime = DateTime.UtcNow, ExchangeName = string.Empty, Message = e.Message });
                ConnectError(e);
            }

            try
            {
                BaseMon.Raise_ConnectionResultEvent();
            }
            catch (Exception e)
            {
                ConnectorLogger.WriteLog(new MessageModel { ActionName = "Try/Catch (Error 2)", ActionTime = DateTime.UtcNow, ExchangeName = string.Empty, Message = e.Message });
                ConnectError(e);
            }

            try
            {
                if (statusConnect)
                {
                    CommonLogic._commonFunction.Alert(EnumNotice.Disconnect, null);
                }
            }
            catch (Exception e)
            {
                ConnectorLogger.WriteLog(new MessageModel { ActionName = "Try/Catch (Error 3)", ActionTime = DateTime.UtcNow, ExchangeName = string.Empty, Message = e.Message });
                ConnectError(e);
            }

            IsConnect = false;
            IsLoad = false;
            SendMes = false;
            Error = "";
            // Cleared so that the pass after the next Connect resubscribes from the start.
            _connected = false;

            try
            {
                RepeatRequestHistory();
            }
            catch (Exception e)
            {
                ConnectorLogger.WriteLog(new MessageModel { ActionName = "Try/Catch (Error 4)", ActionTime = DateTime.UtcNow, ExchangeName = string.Empty, Message = e.Message });
                ConnectError(e);
            }
        }
        catch (Exception e)
        {
            ConnectorLogger.WriteLog(new MessageModel { ActionName = "Try/Catch (Error 5)", ActionTime = DateTime.UtcNow, ExchangeName = string.Empty, Message = e.Message });
            ConnectError(e);
        }
    }

    /// <summary>
    /// Reports only the first error until SendMes is cleared. If the adapter was connected, it also
    /// marks every used terminal disconnected with the current Error as comment and raises the
    /// disconnect notice once.
    /// </summary>
    private void ConnectError(Exception ex)
    {
        if (!SendMes)
        {
            BaseMon.Raise_OnSomething($"{NameUserAdapter} - {LanguageModel.GetString(LanguageBaseKeys.ErrorKey)}: {ex.Message}", false);

            if (IsConnect)
            {
                foreach (var item in ListTerminalInfo)
                {
                    if (item.IsUse)
                    {
                        item.IsConnect = false;
                        item.Comment = Error;
                        this.SetColor(item);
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
    /// Blocks on loading the exchange's instruments and registers each one under a sort label. An
    /// empty result posts a download-error message instead.
    /// </summary>
    private void SetTicker(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        var securities = _publicBitgetWrapper.GetSymbolsAsync(avalibleInstrumentsModels).GetAwaiter().GetResult().ToList();

        if (securities.Any())
        {
            foreach (var security in securities)
            {
                // The label is the base asset plus its market. For example, base BTC with the spot
                // class code gives "BTC (Spot)", and any other class code gives "BTC (Future)".
                AddSortInst(security,
                    security.ClassCode == $"{this.NameUserAdapter} ({BitgetTypeMarket.Spot})" ? security.BaseActive + $" ({BitgetTypeMarket.Spot})" : security.BaseActive + $" ({BitgetTypeMarket.Future})", true);
            }
        }
        else
        {
            _queueMessage.PostMessage(this.NameUserAdapter + ": " + LanguageModel.GetString(LanguageBaseKeys.ErrorDownloadedInstrumentKey));
        }
    }

    /// <summary>
    /// Creates the common logic and starts the instrument load on a background task without waiting
    /// for it.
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
    /// Blocks the caller until the public wrapper has downloaded the candles for the requested
    /// range.
    /// </summary>
    public override BelbeNor.Models.TimeFrameTransformModel.Candles GetHistoryData(AvalibleInstrumentsModel symbol, EnumTimeFrameDownLoad timeFrame, DateTime dateStart,
       DateTime dateEnd, int deep, ForeignInstrumentModel instr = null)
    {
        return _publicBitgetWrapper.DownloadKlinesAsync(symbol, timeFrame, dateStart, dateEnd).GetAwaiter().GetResult();
    }

    public override void GetSymbolsSupplyData() { }

    /// <summary>
    /// Lists the nine timeframes this adapter offers for history downloads.
    /// </summary>
    public override List<EnumTimeFrameDownLoad> GetTimeFramesSupplyData()
    {
        return new()
        {
            EnumTimeFrameDownLoad.Minutes1,
            EnumTimeFrameDownLoad.Minutes5,
            EnumTimeFrameDownLoad.Minutes10,
            EnumTimeFrameDownLoad.Minutes15,
            EnumTimeFrameDownLoad.Minutes30,
            EnumTimeFrameDownLoad.Hour1,
            EnumTimeFrameDownLoad.Day,
            EnumTimeFrameDownLoad.Week,
            EnumTimeFrameDownLoad.Month,
        }; 
    }

    private static readonly DataStorage dataStorage = DataStorage.Instance;

    private int count;

    /// <summary>
    /// Merges an incoming order book into the cached glass for the same symbol and class code. The
    /// first book for a pair is padded and registered with the data storage.
    /// </summary>
    public void UpdateGlass(Glass glass)
    {
        count++;

        // The depth is chosen from the buy side only. Up to 12 levels gives 10, 13 to 42 gives 20,
        // 43 to 92 gives 50, and more gives 100; for example, 30 buy levels give depth 20.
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

        bool add = true;

        for (var k = 0; k < _glasses.Count; k++)
        {
            var gl = _glasses[k];
            if (gl != null && glass.Symbol == gl.Symbol && glass.ClassCode == gl.ClassCode)
            {
                add = false;

                // The loop uses the cached glass's depth, not the new one. For example, with
                // cached depth 20 and an update of 5 levels, levels 0 to 4 are copied, 5 to 19 are
                // zeroed, and any levels past 20 stay as they were.
                for (var i = 0; i < gl.Deep; i++)
                {
                    if (i < glass.QuotationsBuy.Count)
                    {
                        ((GlassQuotation)gl.QuotationsBuy[i]).Qty = glass.QuotationsBuy[i].Qty;
                        ((GlassQuotation)gl.QuotationsBuy[i]).Price = glass.QuotationsBuy[i].Price;
                        ((GlassQuotation)gl.QuotationsBuy[i]).IsBuy = true;
                    }
                    else
                    {
                        ((GlassQuotation)gl.QuotationsBuy[i]).Qty = 0;
                        ((GlassQuotation)gl.QuotationsBuy[i]).Price = 0;
                        ((GlassQuotation)gl.QuotationsBuy[i]).IsBuy = true;
                    }

                    if (i < glass.QuotationsSell.Count)
                    {
                        ((GlassQuotation)gl.QuotationsSell[i]).Qty = glass.QuotationsSell[i].Qty;
                        ((GlassQuotation)gl.QuotationsSell[i]).Price = glass.QuotationsSell[i].Price;
                    }
                    else
                    {
                        ((GlassQuotation)gl.QuotationsSell[i]).Qty = 0;
                        ((GlassQuotation)gl.QuotationsSell[i]).Price = 0;
                    }
                }
            }
        }

        // A first book is padded with empty quotations up to its depth on both sides. This keeps
        // the indexed writes above within range on later updates.
        if (add)
        {
            for (var i = glass.QuotationsBuy.Count; i < glass.Deep; i++)
            {
                glass.QuotationsBuy.Add(new GlassQuotation());
            }

            for (var i = glass.QuotationsSell.Count; i < glass.Deep; i++)
            {
                glass.QuotationsSell.Add(new GlassQuotation());
            }

            _glasses.Add(glass);
            // The same instance is kept in the cache and in the data storage, so in-place updates
            // reach both.
            dataStorage.AddGlass(MainDispatcher, glass);
        }
    }

    /// <summary>
    /// Finds the account whose key and secret match the order's Account and ClientCode, then places
    /// or cancels through that account's wrapper. It returns a new client id for a new order and
    /// "0" in every other case.
    /// </summary>
    public override string TransactionOrder(ParamOfTransactionModel paramOfTransaction)
    {
        CalcTransaction(_curTerminal);
        var connector = _dictionaryConnectors.FirstOrDefault(x => x.Key.Key == paramOfTransaction.Account && x.Key.SecretKey == paramOfTransaction.ClientCode);

        if (connector.Key != null)
        {
            // The ticker is looked up by symbol and a class code built from the account's market.
            // A missing ticker is logged and the method returns "0".
            var tick = BaseTable.CurrentParamModelList.FirstOrDefault(x => x.Symbol.Equals(paramOfTransaction.Symbol) && x.ClassCode == $"Bitget ({connector.Key.Market})");

            if (tick == null)
            {
                ConnectorLogger.WriteLog(new MessageModel
                {
                    ActionName = nameof(TransactionOrder),
                    ActionTime = DateTime.UtcNow,
                    ExchangeName = "Bitget",
                    Message = "Ticker is null: " + paramOfTransaction.Symbol
                });
                return "0";
            }

            if (connector.Key.IsPrivateConnect)
            {
                if (paramOfTransaction.TypeOrder == EnumTypeTransaction.NewOrder)
                {
                    // Generated before the request and returned to the caller as the order's id.
                    // The order calls themselves are not awaited.
                    var clientGuid = Guid.NewGuid().ToString();

                    if (!paramOfTransaction.IsMarketOrder && tick != null)
                    {
                        if (connector.Key.IsCopyTrading)
                        {
                            // Copy-trading accounts pass the order's direction mapped through
                            // BitgetHelper. Other accounts pass a buy or sell side taken from the
                            // operation.
                            connector.Value.PlaceOrderAsync(tick.ShortName, BitgetHelper.GetDirection(paramOfTransaction.Direction),
                            BitgetPlaceOrderType.Limit, Convert.ToDecimal(paramOfTransaction.Quantity), Convert.ToDecimal(paramOfTransaction.Price),
                                    paramOfTransaction.IsPostOnly, clientGuid);
                        }
                        else
                        {
                            connector.Value.PlaceOrderAsync(tick.ShortName, paramOfTransaction.Operation == EnumOperation.Buy ? BitgetSide.Buy : BitgetSide.Sell,
                            BitgetPlaceOrderType.Limit, Convert.ToDecimal(paramOfTransaction.Quantity), Convert.ToDecimal(paramOfTransaction.Price),
                                    paramOfTransaction.IsPostOnly, clientGuid);
                        }
                    }

                    // Market orders are sent as limit orders priced 1% beyond the last price and
                    // rounded to the ticker's accuracy. For example, a last price of 100 with
                    // accuracy 2 gives 101 for a buy and 99.01 for a sell.
                    if (paramOfTransaction.IsMarketOrder && tick != null)
                    {
                        if (connector.Key.IsCopyTrading)
                        {
                            double newPrice = paramOfTransaction.Operation == EnumOperation.Sell
                                ? Math.Round(tick.LastPrice / 1.01, tick.Accuracy)
                                : Math.Round(tick.LastPrice * 1.01, tick.Accuracy);
                            // A copy-trading account on futures uses the order's direction, while
                            // on spot it uses the buy or sell side.
                            connector.Value.PlaceOrderAsync(tick.ShortName, connector.Key.Market == BitgetTypeMarket.Future ? BitgetHelper.GetDirection(paramOfTransaction.Direction) : paramOfTransaction.Operation == EnumOperation.Buy
                                ? BitgetSide.Buy
                                : BitgetSide.Sell, BitgetPlaceOrderType.Limit, Convert.ToDecimal(paramOfTransaction.Quantity), Convert.ToDecimal(newPrice), false, clientGuid);
                        }
                        else
                        {
                            double newPrice = paramOfTransaction.Operation == EnumOperation.Sell
                                ? Math.Round(tick.LastPrice / 1.01, tick.Accuracy)
                                : Math.Round(tick.LastPrice * 1.01, tick.Accuracy);
                            connector.Value.PlaceOrderAsync(tick.ShortName, paramOfTransaction.Operation == EnumOperation.Buy
                                ? BitgetSide.Buy
                                : BitgetSide.Sell, BitgetPlaceOrderType.Limit, Convert.ToDecimal(paramOfTransaction.Quantity), Convert.ToDecimal(newPrice), false, clientGuid);
                        }
                    }

                    return clientGuid;
                }

                // Cancels by the given order id and then falls through to return "0".
                if (paramOfTransaction.TypeOrder == EnumTypeTransaction.KillOrder)
                {
                    if (tick != null)
                    {
                        connector.Value.CancelOrderAsync(tick.ShortName, paramOfTransaction.OrderIdForKill);
                    }
                }
            }
            else
            {
                // A public-mode account cannot trade. A message is posted and the method returns
                // "0".
                _queueMessage.PostMessage(connector.Key.NameConnector + ": " + LanguageModel.GetString(LanguageBaseKeys.SendOnlyUsePrivateModeKey));
            }
        }

        return "0";
    }
}
