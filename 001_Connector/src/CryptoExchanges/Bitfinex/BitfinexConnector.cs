/*
 * Connects the terminal to Bitfinex. One shared public wrapper carries market data, and one
 * wrapper per configured account carries private streams and orders. Connect turns each used
 * terminal's settings into a Connector key, registers a wrapper and an account pair for it, and
 * starts a DispatcherTimer that runs Work on a BackgroundWorker every two seconds. Work subscribes
 * everything on its first pass; later passes refresh tickers, apply symbol changes queued by the
 * BaseMon.OnChangeSymbols handler, handle socket reconnects and announce the connected state.
 * Disconnect only flags the teardown, which Work or the next Connect performs. TransactionOrder
 * routes orders to the wrapper whose key pair matches the request.
 */
using Bitfinex.Net.Enums;

using Connector.Enums;
using Connector.Logger;

using CryptoCon.Bitfinex;
using CryptoCon.Bitfinex.Enums;

using PRIVALIN.Resources;

using BelbeNor;
using BelbeNor.CommonSettings.Notice;
using BelbeNor.Models;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using BelbeNor.Terminals;
using BelbeNor.UserConnector;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Connector.CryptoExchanges.Bitfinex;

using Adapter;
using Adapter.Logic;
using Adapter.Model;

public class BitfinexConnector : AbstractTerminal
{
	/// <summary>
	/// One message queue shared by the public wrapper and every account wrapper; the first Work
	/// pass starts handling it and the teardown stops it.
	/// </summary>
	private QueueMessage _queueMessage = new();
	/// <summary>
	/// Set by Disconnect, consumed by Work or by Connect; it is cleared as soon as the teardown
	/// begins.
	/// </summary>
	private bool unSubscribe = false;
	/// <summary>
	/// Stays false until the first Work pass finishes every subscription; Connect and Disconnect
	/// reset it, so the next pass subscribes again.
	/// </summary>
	private bool _connected;
	private BackgroundWorker woker;
	private DispatcherTimer _dsTimer;
	/// <summary>
	/// These three fields are overwritten for each terminal in Connect, so after Connect they hold
	/// the last processed terminal's values; the order-book flag then applies to the single shared
	/// public subscription.
	/// </summary>
	private bool _isConnectorPrivate;
	private bool? _isOrderBookConnect;
	private bool? _isGetDealOrder;
	/// <summary>
	/// UTC time of the next ticker refresh; its default is DateTime.MinValue, so the first Work
	/// pass refreshes at once.
	/// </summary>
	private DateTime _lastTime;
	private ITerminalInfo _curTerminal;
	public bool SendMes;
	public string Error;
	/// <summary>
	/// Offset in seconds that GetServerTime adds to the local UTC clock.
	/// </summary>
	public double _difTime;
	private static readonly DataStorage dataStorage = DataStorage.Instance;
    /// <summary>
    /// Holds one Glass per Symbol and ClassCode pair; the first instance seen is kept and later
    /// snapshots are copied into it.
    /// </summary>
    private List<Glass> _glasses = new List<Glass>();
    private int count;
    private BitfinexWrapper PublicBitfinexWrapper { get; set; }
    private List<Task> tasksReconnected { get; set; } = new List<Task>();
    /// <summary>
    /// Per-account reload tasks started in a Work pass; the list is swapped for a new one before
    /// the pass waits on them.
    /// </summary>
    private List<Task> tasksPrivateReconnected { get; set; } = new List<Task>();
    /// <summary>
    /// Incremented once for each new order that TransactionOrder sends.
    /// </summary>
    private int _counterTransaction { get; set; }

    /// <summary>
    /// Maps each account's settings to its wrapper; Connect adds to it and the teardown replaces it
    /// with an empty dictionary.
    /// </summary>
    private Dictionary<Connector, BitfinexWrapper> _dictionaryConnectors { get; set; }

    /// <summary>
    /// Pending symbol changes from the BaseMon event. Both the handler and Work lock on the list
    /// itself, and Work removes only the prefix it has already applied.
    /// </summary>
    private List<AvalibleInstrumentsModel> addedSymbols { get; set; }
    private List<AvalibleInstrumentsModel> deletedSymbols { get; set; }
    /// <summary>
    /// Registers the setting templates and the SortInstr common setting, creates the key-less
    /// public wrapper, and subscribes to symbol changes so they are queued even before Connect.
    /// </summary>
    public BitfinexConnector()
    {
        NameUserAdapter = ExchangeName.Bitfinex.ToString();
        UserConSetting = CreateUserConSetting();

        CommonConSetting.Add(new SettingUserCon
        {
            NameParam = "SortInstr",
            NameControl = "SortInstr",
            IsUseInstrumentSort = true,
        });

        IsSupplyData = true;
        _dictionaryConnectors = new Dictionary<Connector, BitfinexWrapper>();
        PublicBitfinexWrapper = new BitfinexWrapper(_queueMessage, this);

        addedSymbols = new List<AvalibleInstrumentsModel>();
        deletedSymbols = new List<AvalibleInstrumentsModel>();
        BaseMon.OnChangeSymbols += BaseMon_OnChangeSymbols;
    }
    /// <summary>
    /// Returns a freshly built list on every call, so a caller can edit it without changing
    /// UserConSetting.
    /// </summary>
    public override List<SettingUserCon> GetUserConSetting()
    {
        return CreateUserConSetting();
    }
    /// <summary>
    /// The NameControl values here are the keys Connect looks up; NameParam and Description are
    /// only localized labels. There is no IsGetDealOrder entry, so Connect's lookup for it finds
    /// null and falls back to true.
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
                IsStirng = true ,
                ValueString = ""
            },

            new SettingUserCon
            {
                Description = LanguageModel.GetString(LanguageTerminalKeys.PrivateKey),
                NameParam = LanguageModel.GetString(LanguageTerminalKeys.PrivateKey),
                NameControl = "SecretKey",
                IsStirng = true ,
                ValueString = ""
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
                ValueListString = new List<string>() {CryptoMarketType.Spot.ToString(),CryptoMarketType.Futures.ToString()},
                ValueString = "Спот",
                IsChangeAfterConnect = false
            },
            new SettingUserCon
            {
                Description = LanguageModel.GetString(LanguageTerminalKeys.LeverageDescriptionKey),
                NameParam = LanguageModel.GetString(LanguageTerminalKeys.LeverageKey),
                NameControl = "Leverage",
                IsDigit = true,
                ValueDigit = 2,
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
    /// Runs on whatever thread raises the event and only appends to the pending lists; Work applies
    /// the changes later. Items keep their arrival order, which Work relies on when it removes the
    /// applied prefix.
    /// </summary>
    private void BaseMon_OnChangeSymbols(List<AvalibleInstrumentsModel> addSymbols, List<AvalibleInstrumentsModel> delSymbols)
    {
        if (addSymbols.Any())
        {
            foreach (AvalibleInstrumentsModel security in addSymbols)
            {
                lock (addedSymbols) addedSymbols.Add(security);
            }
        }

        if (delSymbols.Any())
        {
            foreach (AvalibleInstrumentsModel security in delSymbols)
            {
                lock (deletedSymbols) deletedSymbols.Add(security);
            }
        }
    }
    /// <summary>
    /// Creates CommonLogic, which Work and ConnectError use for alerts, and loads tickers in the
    /// background. The path argument is not used.
    /// </summary>
    public override void ExecuteUserConnector(string path)
    {
        CommonLogic = new CommonLogic(this);

        Task.Run(() => SetTicker(AvalibleInstruments));
    }

    /// <summary>
    /// Blocks on the wrapper's ticker request and registers each result under a display name. For
    /// example, BaseActive "BTC" with ClassCode "Bitfinex (Spot)" becomes "BTC (Spot)", while any
    /// other class code gets " (Futures)". An empty result only posts an error; an exception
    /// propagates to the caller.
    /// </summary>
    private void SetTicker(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
    {
        var getTickers = PublicBitfinexWrapper.GetTickersAsync(avalibleInstrumentsModels).Result;

        var result = getTickers.ToList();

        if (result.Any())
        {
            foreach (Securities security in result)
            {
                string name = security.ClassCode == "Bitfinex (Spot)" ? security.BaseActive + " (Spot)" : security.BaseActive + " (Futures)";
                AddSortInst(security, name, true);
            }
        }
        else
        {
            _queueMessage.PostMessage("Bitfinex: " + LanguageModel.GetString(LanguageBaseKeys.ErrorDownloadedInstrumentKey));
        }
    }
    public override bool Connect()
    {
        // A teardown left pending by Disconnect runs now, before the new accounts are added, so it
        // neither wipes them nor stops the restarted timer.
        if (unSubscribe) Task.Run(() => Work(null, null)).Wait();
        // Only terminals with IsUse set and a non-empty PublicKey setting get a wrapper and an
        // account pair; each such terminal's AccountsPairs is rebuilt from scratch.
        _isConnectorPrivate = false;
        IsConnect = false;

        foreach (ITerminalInfo terminal in ListTerminalInfo)
        {
            if (terminal.IsUse)
            {
                terminal.IsConnect = true;
                terminal.Comment = "";
                SetColor(terminal);
                foreach (SettingUserCon settingUserCon in ((TerminalInfo)terminal).UserConSettings)
                {
                    if (settingUserCon.NameControl == "PublicKey" && !string.IsNullOrEmpty(settingUserCon.ValueString))
                    {
                        terminal.AccountsPairs = new System.Collections.ObjectModel.ObservableCollection<AccountsPair>();
                        terminal.AccountsString = terminal.Name + " (" + settingUserCon.ValueString + ")";

                        var publicSetting = ((TerminalInfo)terminal).UserConSettings.FirstOrDefault(a => a.NameControl == "PublicKey")?.ValueString;
                        var privateSetting = ((TerminalInfo)terminal).UserConSettings.FirstOrDefault(a => a.NameControl == "SecretKey")?.ValueString;

                        var leverageSetting = ((TerminalInfo)terminal).UserConSettings.FirstOrDefault(a => a.NameControl == "Leverage")?.ValueDigit;

                        var marketTypeSetting = ((TerminalInfo)terminal).UserConSettings.FirstOrDefault(a => a.NameControl == "TypeAccount")?.ValueString;

                        var connectorTypeSetting = ((TerminalInfo)terminal).UserConSettings.FirstOrDefault(a => a.NameControl == "ConnectorMode")?.ValueString;

                        _isOrderBookConnect = ((TerminalInfo)terminal).UserConSettings.FirstOrDefault(a => a.NameControl == "IsOrderBook")?.ValueBool;

                        _isGetDealOrder = ((TerminalInfo)terminal).UserConSettings.FirstOrDefault(a => a.NameControl == "IsGetDealOrder")?.ValueBool;

                        // Missing settings fall back to Public mode, no order book and deal orders
                        // on. Missing keys become a "TEST" string with a fresh GUID, so each such
                        // account still gets its own key pair.
                        connectorTypeSetting ??= ConnectionType.Public.ToString();

                        _isOrderBookConnect ??= false;

                        _isGetDealOrder ??= true;

                        publicSetting ??= $"TEST   {Guid.NewGuid()}";
                        privateSetting ??= $"TEST   {Guid.NewGuid()}";

                        // Any mode value other than Public makes the account private. Only private
                        // accounts subscribe to private streams or can send orders.
                        if (connectorTypeSetting != ConnectionType.Public.ToString())
                        {
                            _isConnectorPrivate = true;
                        }
                        else
                        {
                            _isConnectorPrivate = false;
                        }

                        // A TypeAccount value that matches neither Spot nor Futures keeps the Spot
                        // default.
                        TypeMarket typeMarket = TypeMarket.Spot;
                        if (marketTypeSetting == CryptoMarketType.Spot.ToString())
                        {
                            typeMarket = TypeMarket.Spot;
                        }
                        else if (marketTypeSetting == CryptoMarketType.Futures.ToString())
                        {
                            typeMarket = TypeMarket.Futures;
                        }
                        // Leverage falls back to 2 when the setting is missing; the wrapper is
                        // created with this account's keys and market type.
                        _dictionaryConnectors.Add(
                            new Connector()
                            {
                                NameConnector = terminal.Name,
                                IsPrivateConnect = _isConnectorPrivate,
                                Key = publicSetting,
                                SecretKey = privateSetting,
                                Market = typeMarket,
                                Leverage = leverageSetting != null ? (int)leverageSetting : 2,
                                IsGetDealOrder = _isGetDealOrder.GetValueOrDefault()
                            },

                            new BitfinexWrapper(publicSetting, privateSetting, typeMarket, _queueMessage, this, false));

                        // Account holds the public key and ClientCode holds the secret.
                        // TransactionOrder matches incoming requests on exactly this pair to find
                        // the wrapper.
                        terminal.AccountsPairs.Add(new AccountsPair()
                        {
                            Account = publicSetting,
                            ClientCode = privateSetting,
                            IsCryptoExchange = true,
                            AccountClientCode = NameUserAdapter + ": " + terminal.Name + " (" + settingUserCon.ValueString + ")",
                        });
                    }
                }
            }
        }
        // A new worker is created on each Connect, and clearing _connected makes its first pass
        // perform the full subscription.
        _connected = false;
        woker = new BackgroundWorker();
        woker.DoWork += Work;

        int interval = 2000;

        _dsTimer ??= new DispatcherTimer();
        _dsTimer.Interval = TimeSpan.FromMilliseconds(interval);
        _dsTimer.Start();
        // The timer is reused across reconnects; Tick is unsubscribed first so a reconnect keeps one
        // handler. The IsBusy check below keeps Work runs from overlapping.
        _dsTimer.Tick -= _dsTimer_Tick;
        _dsTimer.Tick += _dsTimer_Tick;
        return true;
    }
    /// <summary>
    /// Runs on the dispatcher thread; when the previous Work pass is still running the tick is
    /// skipped, so a slow pass delays the next one rather than queueing passes.
    /// </summary>
    public void _dsTimer_Tick(object sender, EventArgs args)
    {
        if (!woker.IsBusy)
        {
            woker.RunWorkerAsync();
        }
    }
    /// <summary>
    /// Each pass runs either the teardown alone or the normal cycle. Any exception in the cycle
    /// ends the pass and goes to ConnectError; the next tick starts over from the first step.
    /// </summary>
    private void Work(object sender, DoWorkEventArgs e)
    {
        try
        {
            // Disconnect only sets this flag; the actual teardown runs here off the dispatcher
            // thread, on the worker or, if Connect comes first, on a task Connect waits for.
            // The timer (absent before the first Connect) is stopped first so no further Work
            // pass starts mid-teardown.
            if (unSubscribe)
            {
                _dsTimer?.Stop();
                unSubscribe = false;
                _queueMessage.StopHandlingQueue();
                List<Task> tasks = new List<Task>();
                // The public channels are unsubscribed first; then all private streams are closed
                // concurrently and awaited together.
                PublicBitfinexWrapper.UnsubscribeAll().GetAwaiter().GetResult();

                foreach (var connector in _dictionaryConnectors)
                {
                    if (connector.Key.IsPrivateConnect)
                        tasks.Add(connector.Value.CloseStreamAsync());
                }
                if (tasks.Any())
                {
                    Task.WaitAll(tasks.ToArray());
                }

                // Dropping the dictionary discards every account; Connect rebuilds it from the
                // terminal settings.
                _dictionaryConnectors = new Dictionary<Connector, BitfinexWrapper>();
                return;
            }

            if (!_connected)
            {
                // The first pass subscribes public channels for all available instruments, then
                // runs each private account's stream subscription and user-data load as parallel
                // tasks. If any task fails, WaitAll throws, the error goes to ConnectError and
                // _connected stays false, so the next tick retries.
                _queueMessage.StartHandlingQueueAsync(this);

                List<Task> taskConnects = new List<Task>();
                PublicBitfinexWrapper.SubscribeToPublicChannels(AvalibleInstruments, _isOrderBookConnect);

                foreach (var connector in _dictionaryConnectors)
                {
                    if (connector.Key.IsPrivateConnect)
                    {
                        taskConnects.Add(Task.Run(() =>
                        {
                            connector.Value.SubscribePrivate();
                        }));
                        taskConnects.Add(Task.Run(() =>
                        {
                            connector.Value.GetUserData(AvalibleInstruments, connector.Key.IsGetDealOrder);
                        }));

                    }
                }
                Task.WaitAll(taskConnects.ToArray());
                _connected = true;

            }
            // The next refresh time is set before the task starts, so passes in the following five
            // minutes skip it. For example, a pass at 10:00 sets 10:05 and a pass at 10:02 does
            // nothing; a faulted or cancelled refresh resets it to MinValue so the next pass
            // retries.
            if (DateTime.UtcNow >= _lastTime)
            {
                _lastTime = DateTime.UtcNow.AddMinutes(5);
                Task.Run(() => SetTicker(AvalibleInstruments)).ContinueWith((task) =>
                {
                    if (task.IsCanceled || task.IsFaulted)
                    {
                        _lastTime = DateTime.MinValue;
                    }
                });
            }
            // Each list is copied under its lock and the network call runs outside the lock, so
            // the event handler is never blocked by a subscribe call.
            List<AvalibleInstrumentsModel> deleted, added;
            lock (deletedSymbols) deleted = deletedSymbols.ToList();
            if (deleted.Any())
            {
                PublicBitfinexWrapper.UnSubscribePublicChannel(deleted);
                // Only the applied entries are removed, under the lock the event handler also
                // takes, so items added between the subscribe call and this removal are kept.
                lock (deletedSymbols) deletedSymbols.RemoveRange(0, deleted.Count);
            }

            lock (addedSymbols) added = addedSymbols.ToList();
            if (added.Any())
            {
                PublicBitfinexWrapper.SubscribeToPublicChannels(added, _isOrderBookConnect);
                lock (addedSymbols) addedSymbols.RemoveRange(0, added.Count);
            }

            // After the public socket reports a finished reconnect, both flags are cleared,
            // history requests are repeated and the adapter is marked connected again.
            if (PublicBitfinexWrapper.bitfinexSocket.ReconnectEndPublic)
            {
                PublicBitfinexWrapper.bitfinexSocket.ReconnectEndPublic = false;
                PublicBitfinexWrapper.bitfinexSocket.LostConnectionPublic = false;
                RepeatRequestHistory();
                IsConnect = true;
            }

            // Each account whose private socket finished reconnecting reloads its user data with
            // deal orders always requested, whatever its own IsGetDealOrder setting. Its flags are
            // cleared only after the reload finishes.
            foreach (var connector in _dictionaryConnectors)
            {
                if (connector.Value.bitfinexSocket.ReconnectEnd)
                {
                    tasksPrivateReconnected.Add(Task.Run(() =>
                    {
                        connector.Value.GetUserData(AvalibleInstruments, true);

                        connector.Value.bitfinexSocket.LostConnection = false;
                        connector.Value.bitfinexSocket.ReconnectEnd = false;
                    }));
                }
            }

            if (tasksPrivateReconnected.Any())
            {
                Task[] pendingReconnected = tasksPrivateReconnected.ToArray();
                tasksPrivateReconnected = new List<Task>();
                Task.WaitAll(pendingReconnected);
            }

            // Also runs on every pass, after the reconnect handling.
            CheckLoadCandleForRobot();

            // A lost public socket clears IsConnect, which also keeps the announcement block below
            // from running on this pass.
            if (PublicBitfinexWrapper.bitfinexSocket.LostConnectionPublic)
            {
                IsConnect = false;
            }

            // Runs when the adapter is not connected but the public socket is up: on the first
            // pass after Connect, which cleared IsConnect, and after ConnectError cleared it.
            // Resetting SendMes lets the next error be reported again.
            if (!IsConnect && !PublicBitfinexWrapper.bitfinexSocket.LostConnectionPublic)
            {
                IsConnect = true;
                IsLoad = true;
                _queueMessage.PostMessage("Bitfinex: " + LanguageModel.GetString(LanguageBaseKeys.DataLoadCompletedKey));

                foreach (var terminalInfo in ListTerminalInfo)
                {
                    if (terminalInfo.IsUse)
                    {
                        // Ends as the last used terminal; TransactionOrder passes it to
                        // CalcTransaction.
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

    /// <summary>
    /// Reports only the first error until SendMes is reset by a successful announcement or by
    /// Disconnect. Terminals are marked disconnected and an alert is sent only if the adapter was
    /// connected at the time.
    /// </summary>
    private void ConnectError(Exception ex)
    {
        if (!SendMes)
        {
            BaseMon.Raise_OnSomething($"{NameUserAdapter} - {LanguageModel.GetString(LanguageBaseKeys.ErrorKey)}: {ex.Message}");
            if (IsConnect)
            {
                foreach (ITerminalInfo t in ListTerminalInfo)
                {
                    if (t.IsUse)
                    {
                        t.IsConnect = false;
                        t.Comment = Error;
                        SetColor(t);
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
    /// unSubscribe is set only when at least one terminal is in use; without that, neither Work nor
    /// the next Connect tears down streams. Clearing _connected makes the next Connect resubscribe.
    /// </summary>
    public override void Disconnect()
    {
        // A disconnect alert is sent only if at least one used terminal was connected; the
        // connection-result event is raised either way.
        bool _isSend = false;
        foreach (ITerminalInfo t in ListTerminalInfo)
        {
            if (t.IsUse)
            {
                if (t.IsConnect)
                {
                    _isSend = true;
                }
                t.IsConnect = false;
                SetColor(t);
                unSubscribe = true;
            }
        }
        BaseMon.Raise_ConnectionResultEvent();
        if (_isSend) CommonLogic._commonFunction.Alert(EnumNotice.Disconnect);
        IsConnect = false;
        IsLoad = false;
        SendMes = false;
        Error = "";
        _connected = false;

        RepeatRequestHistory();
    }

    /// <summary>
    /// Finds the wrapper whose key and secret equal the request's Account and ClientCode; with no
    /// match it returns "0". New orders return their generated client number, while cancellations
    /// and rejected requests return "0".
    /// </summary>
    public override string TransactionOrder(ParamOfTransactionModel paramOfTransaction)
    {
        CalcTransaction(_curTerminal);
        var item = _dictionaryConnectors.FirstOrDefault(x => x.Key.Key == paramOfTransaction.Account && x.Key.SecretKey == paramOfTransaction.ClientCode);

        if(item.Key != null)
        {
            if (item.Key.IsPrivateConnect)
            {
                if (paramOfTransaction.TypeOrder == EnumTypeTransaction.NewOrder)
                {
                    // The client order number is the absolute value of the first four bytes of a
                    // new GUID read as an int, so it is not sequential.
                    int orderNumber = Math.Abs(BitConverter.ToInt32(Guid.NewGuid().ToByteArray(), 0));

                    // The exchange symbol is the ShortName of the matching parameter row; without
                    // one the order is reported and not sent.
                    string symbolName = GetSymbolShortName(paramOfTransaction);
                    if (string.IsNullOrEmpty(symbolName))
                    {
                        BaseMon.Raise_OnSomething($"{paramOfTransaction.Symbol}: Ошибка определения кода инструмента");
                        return "0";
                    }

                    // All three limit branches send the same arguments, with the limit order type
                    // and the request's price and post-only flag. PlaceOrderAsync is not awaited,
                    // so the returned number does not confirm that the exchange accepted the
                    // order.
                    if (!paramOfTransaction.IsMarketOrder)
                    {
                        if (!paramOfTransaction.IsPostOnly)
                        {
                            item.Value.PlaceOrderAsync(symbolName, paramOfTransaction.Operation == EnumOperation.Sell ? OrderSide.Sell : OrderSide.Buy, GetOrderType(symbolName, true), Convert.ToDecimal(paramOfTransaction.Quantity), orderNumber, Convert.ToDecimal(paramOfTransaction.Price), item.Key.Leverage, paramOfTransaction.IsPostOnly);
                        }
                        else if (item.Key.Market == TypeMarket.Futures)
                        {
                            item.Value.PlaceOrderAsync(symbolName, paramOfTransaction.Operation == EnumOperation.Sell ? OrderSide.Sell : OrderSide.Buy, GetOrderType(symbolName, true), Convert.ToDecimal(paramOfTransaction.Quantity), orderNumber, Convert.ToDecimal(paramOfTransaction.Price), item.Key.Leverage, paramOfTransaction.IsPostOnly);
                        }
                        else
                        {
                            item.Value.PlaceOrderAsync(symbolName, paramOfTransaction.Operation == EnumOperation.Sell ? OrderSide.Sell : OrderSide.Buy, GetOrderType(symbolName, true), Convert.ToDecimal(paramOfTransaction.Quantity), orderNumber, Convert.ToDecimal(paramOfTransaction.Price), item.Key.Leverage, paramOfTransaction.IsPostOnly);
                        }

                    }

                    // Market orders are sent with price 0 and without the post-only flag, which would keep them from matching.
                    if (paramOfTransaction.IsMarketOrder)
                    {
                        item.Value.PlaceOrderAsync(symbolName, paramOfTransaction.Operation == EnumOperation.Sell ? OrderSide.Sell : OrderSide.Buy, GetOrderType(symbolName, false), Convert.ToDecimal(paramOfTransaction.Quantity), orderNumber, 0, item.Key.Leverage, false);
                    }

                    _counterTransaction++;
                    return orderNumber.ToString();

                }
                else if (paramOfTransaction.TypeOrder == EnumTypeTransaction.KillOrder)
                {
                    // The order number to cancel is converted to Int64 and the cancel call is not
                    // awaited.
                    item.Value.CancelOrderAsync(Convert.ToInt64(paramOfTransaction.OrderNumberForKill));
                }
            }
            else
            {
                // Accounts in Public mode can't trade; the request is only answered with a
                // message.
                _queueMessage.PostMessage(item.Key.NameConnector + ": " + LanguageModel.GetString(LanguageBaseKeys.SendOnlyUsePrivateModeKey));
            }
        }

        return "0";
    }
    /// <summary>
    /// For example, _difTime of -1.5 gives the local UTC time minus 1.5 seconds; the result is also
    /// stored in TimeServer.
    /// </summary>
    public override DateTime GetServerTime()
    {
        TimeServer = DateTime.UtcNow.AddSeconds(_difTime);
        return TimeServer;
    }
    public override void GetSymbolsSupplyData() { }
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
                EnumTimeFrameDownLoad.Week
        };
    }
    /// <summary>
    /// Blocks on the public wrapper's candle request; the instr argument is ignored.
    /// </summary>
    public override BelbeNor.Models.TimeFrameTransformModel.Candles GetHistoryData(AvalibleInstrumentsModel symbol, EnumTimeFrameDownLoad timeFrame,
    DateTime dateStart, DateTime dateEnd, int deep, ForeignInstrumentModel instr = null) => PublicBitfinexWrapper.GetHistoryKlinesAsync(symbol, timeFrame, dateStart, dateEnd, deep).GetAwaiter().GetResult();


    /// <summary>
    /// The depth tier comes from the bid count: up to 12 bids gives 10, 13 to 42 gives 20, 43 to 92
    /// gives 50, and more than 92 gives 100. For example, 30 bids gives a depth of 20. The tier
    /// matters only when a symbol is first added.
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

        bool isAdd = true;
        for (int i = 0; i < _glasses.Count; i++)
        {
            Glass gl = _glasses[i];
            if (gl != null && glass.Symbol == gl.Symbol && glass.ClassCode == gl.ClassCode)
            {
                isAdd = false;

                // An existing glass is updated in place over its own stored depth, so views bound
                // to its quotations see the change. For example, with a stored depth of 20, an
                // update with 15 bids and 25 asks copies bid rows 0 to 14, zeroes rows 15 to 19,
                // and copies ask rows 0 to 19 while the extra asks are dropped.
                for (int j = 0; j < gl.Deep; j++)
                {
                    if (j < glass.QuotationsBuy.Count)
                    {
                        ((GlassQuotation)gl.QuotationsBuy[j]).Qty = glass.QuotationsBuy[j].Qty;
                        ((GlassQuotation)gl.QuotationsBuy[j]).Price = glass.QuotationsBuy[j].Price;
                        ((GlassQuotation)gl.QuotationsBuy[j]).IsBuy = true;
                    }
                    else
                    {
                        ((GlassQuotation)gl.QuotationsBuy[j]).Qty = 0;
                        ((GlassQuotation)gl.QuotationsBuy[j]).Price = 0;
                        ((GlassQuotation)gl.QuotationsBuy[j]).IsBuy = true;

                    }

                    if (j < glass.QuotationsSell.Count)
                    {
                        ((GlassQuotation)gl.QuotationsSell[j]).Qty = glass.QuotationsSell[j].Qty;
                        ((GlassQuotation)gl.QuotationsSell[j]).Price = glass.QuotationsSell[j].Price;
                    }
                    else
                    {
                        ((GlassQuotation)gl.QuotationsSell[j]).Qty = 0;
                        ((GlassQuotation)gl.QuotationsSell[j]).Price = 0;
                    }
                }
            }
        }

        if (isAdd)
        {
            // A new glass is padded with empty quotations up to its depth on both sides, so later
            // in-place updates can index every row, and is then registered in data storage through
            // MainDispatcher.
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
    /// Matches the parameter row on both Symbol and ClassCode; returns an empty string when no row
    /// matches, which TransactionOrder treats as an error.
    /// </summary>
    public string GetSymbolShortName(ParamOfTransactionModel paramOfTransaction)
    {
        var security = BaseTable.CurrentParamModelList.Find(x => x.Symbol == paramOfTransaction.Symbol && x.ClassCode == paramOfTransaction.ClassCode);
        if (security != null)
            return security.ShortName;

        return string.Empty;
    }

    /// <summary>
    /// Finds the first parameter row with this short name, so the name must come from an existing
    /// row, as GetSymbolShortName ensures. Class code "Bitfinex (Spot)" maps to ExchangeLimit or
    /// ExchangeMarket, and any other class code to Limit or Market.
    /// </summary>
    public OrderType GetOrderType(string shortName, bool isLimit)
    {
        var security = BaseTable.CurrentParamModelList.Find(x => x.ShortName == shortName);
        if (isLimit)
            return security.ClassCode == "Bitfinex (Spot)" ? OrderType.ExchangeLimit : OrderType.Limit;
        else
            return security.ClassCode == "Bitfinex (Spot)" ? OrderType.ExchangeMarket : OrderType.Market;

    }
}
