/*
 * Runs a Bittrex exchange connection for the terminal. The constructor builds a key-less public
 * wrapper, and ExecuteUserConnector loads the instrument list in the background. Connect creates
 * one keyed wrapper per used terminal account and starts a 2-second DispatcherTimer. Each tick
 * runs Work on a BackgroundWorker. Work subscribes the channels once, reloads tickers when the UTC
 * day changes, applies queued symbol additions and removals, recovers after socket reconnects and
 * reports when the connection is up. Disconnect only sets a flag, and Work or the next Connect
 * carries out the teardown. TransactionOrder routes orders to the wrapper whose key pair matches
 * the order's account fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Adapter;
using Adapter.Logic;
using Adapter.Model;
using Connector.Enums;
using CryptoCon.Bittrex;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.CommonSettings.Notice;
using BelbeNor.Models;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using BelbeNor.Terminals;
using BelbeNor.UserConnector;

namespace Connector.CryptoExchanges.Bittrex;

/// <summary>
///     ОСНОВНОЙ ФАЙЛ КОННЕКТОРА BITTREX
///     ОСНОВНОЙ ФАЙЛ КОННЕКТОРА BITTREX
///     ОСНОВНОЙ ФАЙЛ КОННЕКТОРА BITTREX
///     ОСНОВНОЙ ФАЙЛ КОННЕКТОРА BITTREX
///     ОСНОВНОЙ ФАЙЛ КОННЕКТОРА BITTREX
///     ОСНОВНОЙ ФАЙЛ КОННЕКТОРА BITTREX
///     ОСНОВНОЙ ФАЙЛ КОННЕКТОРА BITTREX
///     ОСНОВНОЙ ФАЙЛ КОННЕКТОРА BITTREX
///     ОСНОВНОЙ ФАЙЛ КОННЕКТОРА BITTREX
///     ОСНОВНОЙ ФАЙЛ КОННЕКТОРА BITTREX
/// </summary>
public class BittrexConnector : AbstractTerminal
{
    /// <summary>
    ///     Очередь сообщений на печать в лог
    /// </summary>
    private QueueMessage _queueMessage = new QueueMessage();

    /// <summary>
    /// Set by Disconnect and cleared by Work once it has stopped the timer and unsubscribed every
    /// channel.
    /// </summary>
    private bool unSubscribe;

    /// <summary>
    /// Incremented once for each new order that TransactionOrder sends.
    /// </summary>
    private int _counterTransaction { get; set; }
    /// <summary>
    /// While false, each Work pass tries all channel subscriptions again. It becomes true only
    /// after every subscription task has finished, and Connect and Disconnect reset it.
    /// </summary>
    private bool _connected;

    /// <summary>
    ///     Поток обновления таблицы по таймеру
    /// </summary>
    private BackgroundWorker woker;

    /// <summary>
    ///     Таймер обновления таблиц, последний тик таблиц, подключен ли робот
    /// </summary>
    private DispatcherTimer _dsTimer;

    /// <summary>
    /// One wrapper per connected account. Connector does not override equality, so keys compare by
    /// reference and every Connect adds new entries. Only the teardown in Work replaces the
    /// dictionary with an empty one.
    /// </summary>
    private Dictionary<Connector, BittrexWrapper> _dictionaryConnectors { get; set; }

    /// <summary>
    ///     Флаг используются ли приватные методы
    /// </summary>
    private bool _isConnectorPrivate;

    /// <summary>
    /// Overwritten for each terminal in Connect, so the last terminal processed decides whether
    /// public subscriptions include the order book.
    /// </summary>
    private bool? _isOrderBookConnect;

    /// <summary>
    ///     Crypto
    /// </summary>
    private DateTime _lastDay;

    /// <summary>
    ///     Текущий коннектор по которому мы торгуем, у нас при торговле нет префикса и при выставлении соответсвенно не обнавляется комментарии.
    ///     Так что будем определять первый попавшийся включенный и выставлять только у него [0] для такого случая
    /// </summary>
    private ITerminalInfo _curTerminal;

    /// <summary>
    /// While true, ConnectError stays silent. It is set after the first error report and cleared on
    /// a successful connect and on Disconnect, so a run of failing ticks reports only once.
    /// </summary>
    public bool SendMes;

    /// <summary>
    /// Written into each used terminal's comment when ConnectError marks it disconnected.
    /// </summary>
    public string Error;

    /// <summary>
    /// Builds the key-less public wrapper and the empty symbol queues, then subscribes to symbol
    /// changes. The wrapper has to exist before ExecuteUserConnector loads tickers.
    /// </summary>
    public BittrexConnector()
    {
        //Имя торговой системы
        NameUserAdapter = ExchangeName.Bittrex.ToString();
        //Инициализация параметров коннектора    
        UserConSetting = CreateUserConSetting();
        // Adds the instrument-sort option to the settings shared by all connectors.
        CommonConSetting.Add(new SettingUserCon
        {
            NameParam = "SortInstr",
            NameControl = "SortInstr",
            IsUseInstrumentSort = true
        });
        //Поддерживается http запрос свечек
        IsSupplyData = true;

        // Shares the message queue with every keyed wrapper. Tickers, public channels and history
        // requests all go through it.
        PublicBittrexWrapper = new BittrexWrapper(_queueMessage, this);

        _dictionaryConnectors = new Dictionary<Connector, BittrexWrapper>();
        addedSymbols = new List<AvalibleInstrumentsModel>();
        deletedSymbols = new List<AvalibleInstrumentsModel>();

        //Событие на подписку/отписку на инструменты (после этого события можем обновить тикер)
        BaseMon.OnChangeSymbols += BaseMon_OnChangeSymbols;
    }

    /// <summary>
    /// Symbols waiting to be subscribed. BaseMon_OnChangeSymbols appends to it and Work drains it.
    /// </summary>
    private List<AvalibleInstrumentsModel> addedSymbols { get; set; }

    /// <summary>
    /// Symbols waiting to be unsubscribed. It follows the same append-and-drain rule as
    /// addedSymbols.
    /// </summary>
    private List<AvalibleInstrumentsModel> deletedSymbols { get; set; }

    /// <summary>
    ///     Передаем настройки коннекта в установщик
    /// </summary>
    /// <returns></returns>
    public override List<SettingUserCon> GetUserConSetting()
    {
        // Returns a new list on each call, so a caller cannot change the connector's own
        // UserConSetting through it.
        return CreateUserConSetting();
    }


    /// <summary>
    /// The NameControl values here are the keys that Connect uses to read the settings back.
    /// Renaming one breaks that lookup.
    /// </summary>
    private List<SettingUserCon> CreateUserConSetting()
    {
        List<SettingUserCon> conSettings = new()
        {
            new SettingUserCon
            {
                // Description and NameParam are localized text, so a setting is found only by its
                // NameControl.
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
                ValueListString = Enum.GetValues<ConnectionType>().Select(x => x.ToString()).ToList(),
                ValueString = ConnectionType.Public.ToString(),
                //Нельзя менять пока коннект запущен
                IsChangeAfterConnect = false
            },
            new SettingUserCon
            {
                Description = LanguageModel.GetString(LanguageTerminalKeys.TypeAccountDescriptionKey),
                NameParam = LanguageModel.GetString(LanguageTerminalKeys.TypeAccountKey),
                NameControl = "TypeAccount",
                IsListString = true,
                ValueListString = new List<string> { CryptoMarketType.Spot.ToString() },
                ValueString = "Спот",
                //Нельзя менять пока коннект запущен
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
            }
        };
        return conSettings;
    }

    /// <summary>
    /// Only queues the changes. The subscriptions themselves happen on the next Work pass.
    /// </summary>
    private void BaseMon_OnChangeSymbols(List<AvalibleInstrumentsModel> addSymbols,
        List<AvalibleInstrumentsModel> delSymbols)
    {
        // The event can fire from another thread while Work is reading these lists, so both
        // sides lock the list.
        if (addSymbols.Any())
            foreach (var add in addSymbols)
                lock (addedSymbols) addedSymbols.Add(add);
        if (delSymbols.Any())
            foreach (var del in delSymbols)
                lock (deletedSymbols) deletedSymbols.Add(del);
    }

    /// <summary>
    ///     Здесь есть строка пути. Эго полный путь к dll-ке + значение параметра path
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public override void ExecuteUserConnector(string path)
    {
        // Work, ConnectError and Disconnect all call CommonLogic._commonFunction, so it must be
        // created before any of them runs.
        CommonLogic = new CommonLogic(this);

        // Runs the ticker download off the calling thread so the caller does not wait for the
        // network.
        Task.Run(() => { SetTicker(); });
    }

    /// <summary>
    /// The ticker call is enumerated straight away. Each ticker is registered under a display name
    /// built from its base asset: for a ticker whose ClassCode is "Bittrex (Spot)" and BaseActive
    /// is "BTC", the name is "BTC (Spot)", and any other ClassCode gives "(Futures)".
    /// </summary>
    private void SetTicker()
    {
        var tickers = PublicBittrexWrapper.GetTickersAsync().ToList();
        if (tickers.Any())
        {
            foreach (var s in tickers)
            {
                var name = s.ClassCode == "Bittrex (Spot)" ? $"{s.BaseActive} (Spot)" : $"{s.BaseActive} (Futures)";
                AddSortInst(s, name, true);
            }

            // Records the UTC day of the load so Work reloads only after the day changes. An empty
            // result leaves it unchanged.
            _lastDay = DateTime.UtcNow;

            _queueMessage.PostMessage(
                $"Bittrex: {LanguageModel.GetString(LanguageBaseKeys.DownloadedInstrumentKey)}: {tickers.Count}");
        }
        else
        {
            _queueMessage.PostMessage("Bittrex: " +
                                     LanguageModel.GetString(LanguageBaseKeys.ErrorDownloadedInstrumentKey));
        }
    }

    /// <summary>
    /// Connect does not subscribe anything itself. It prepares the accounts and the timer, and the
    /// first tick does the subscribing.
    /// </summary>
    public override bool Connect()
    {
        // A teardown left pending by Disconnect runs now, before the new accounts are added, so it
        // neither wipes them nor stops the restarted timer.
        if (unSubscribe) Task.Run(() => Work(null, null)).Wait();
        //Публичный (по умолчанию) / Приватный
        _isConnectorPrivate = false;

        // Starting from false lets the last block of Work announce the connection once
        // subscriptions succeed.
        IsConnect = false;
        CryptoCon.Bittrex.Enums.TypeMarket market;

        foreach (var terminalInfo in ListTerminalInfo)
            if (terminalInfo.IsUse)
            {
                terminalInfo.IsConnect = true;
                terminalInfo.Comment = "";
                SetColor(terminalInfo);
                // The block below runs for each PublicKey setting that has a non-empty value.
                foreach (var settingUserCon in ((TerminalInfo)terminalInfo).UserConSettings)
                    if (settingUserCon.NameControl == "PublicKey" && !string.IsNullOrEmpty(settingUserCon.ValueString))
                    {
                        //Обнуляем текущие аккаунты (если было подключение было ранее а потом отключились)
                        terminalInfo.AccountsPairs = new ();
                        //Задаем начальные параметры для коннекта
                        terminalInfo.AccountsString = $"{terminalInfo.Name} ({settingUserCon.ValueString})";
                        // Every setting is looked up by NameControl. A missing one gives null and
                        // is replaced by a default just below.
                        var publicKey = ((TerminalInfo)terminalInfo).UserConSettings
                            .FirstOrDefault(a => a.NameControl == "PublicKey")?.ValueString;
                        var privateKey = ((TerminalInfo)terminalInfo).UserConSettings
                            .FirstOrDefault(a => a.NameControl == "SecretKey")?.ValueString;
                        var tradeGo = ((TerminalInfo)terminalInfo).UserConSettings
                            .FirstOrDefault(a => a.NameControl == "TypeAccount")?.ValueString;
                        var mode = ((TerminalInfo)terminalInfo).UserConSettings
                            .FirstOrDefault(a => a.NameControl == "ConnectorMode")?.ValueString;
                        var leverage = ((TerminalInfo)terminalInfo).UserConSettings
                            .FirstOrDefault(a => a.NameControl == "Leverage")?.ValueDigit;
                        
                        _isOrderBookConnect = ((TerminalInfo)terminalInfo).UserConSettings
                            .FirstOrDefault(a => a.NameControl == "IsOrderBook")?.ValueBool;

                        if (mode == null)
                            mode = ConnectionType.Public.ToString();

                        if (_isOrderBookConnect == null)
                            _isOrderBookConnect = false;

                        if (publicKey == null)
                            publicKey = $"TEST   {Guid.NewGuid()}";
                        if (privateKey == null)
                            privateKey = $"TEST   {Guid.NewGuid()}";
                        // Any mode other than Public enables the private channels, order placement
                        // and user data for this account.
                        if (mode != ConnectionType.Public.ToString())
                            _isConnectorPrivate = true;
                        else
                            _isConnectorPrivate = false;

                        //Тип аккаунта
                        market = tradeGo switch
                        {
                            //Спотовый аккаунт
                            nameof(CryptoMarketType.Spot) => CryptoCon.Bittrex.Enums.TypeMarket.Spot,
                            _ => CryptoCon.Bittrex.Enums.TypeMarket.Spot
                        };
                        // Leverage falls back to 2 when the setting is missing.
                        _dictionaryConnectors.Add(new Connector
                        {
                            NameConnector = terminalInfo.Name,
                            IsPrivateConnect = _isConnectorPrivate,
                            Key = publicKey,
                            SecretKey = privateKey,
                            Market = market,
                            Leverage = leverage != null ? (int)leverage : 2
                        }, new BittrexWrapper(publicKey, privateKey, market, _queueMessage, this));

                        // Account holds the public key and ClientCode the secret key.
                        // TransactionOrder matches these two fields to find this account's wrapper
                        // again.
                        terminalInfo.AccountsPairs.Add(new AccountsPair
                        {
                            Account = publicKey, //accountID
                            ClientCode = privateKey,
                            IsCryptoExchange = true, //Непонятно с точки зрения логики ctor
                            AccountClientCode = $"{NameUserAdapter}: {terminalInfo.Name} ({settingUserCon.ValueString})"
                        });
                    }
            }

        // Makes the first tick run all subscriptions.
        _connected = false;
        //Поток обновления таблиц
        woker = new BackgroundWorker();

        // A new worker is created on each Connect, so only this worker runs Work from now on.
        woker.DoWork += Work;
        // Timer interval in milliseconds, so Work runs about every 2 seconds.
        var s = Convert.ToInt32(2000);

        // The timer is reused across reconnects; Tick is unsubscribed first so a reconnect keeps one
        // handler. The worker's IsBusy check keeps the runs from overlapping.
        _dsTimer ??= new DispatcherTimer();
        _dsTimer.Interval = TimeSpan.FromMilliseconds(s);
        _dsTimer.Start(); //start timer
        _dsTimer.Tick -= _dsTimer_Tick;
        _dsTimer.Tick += _dsTimer_Tick;
        return true;
    }


    /// <summary>
    /// Runs on the dispatcher thread. A tick that finds the worker still busy is dropped, so a slow
    /// pass delays the next one.
    /// </summary>
    public void _dsTimer_Tick(object sender, EventArgs args)
    {
        if (!woker.IsBusy)
            woker.RunWorkerAsync();
    }

    /// <summary>
    /// The order of steps within a pass is: teardown if requested, first-time subscriptions, daily
    /// ticker reload, queued symbol changes, public reconnect, per-account reconnect, missing
    /// candles, and finally the connection status. Any exception goes to ConnectError.
    /// </summary>
    private void Work(object sender, DoWorkEventArgs e)
    {
        try
        {
            // Disconnect only sets this flag; the actual unsubscribe happens here on the worker
            // thread at the next timer tick, or at the next Connect if that comes first.
            if (unSubscribe)
            {
                _dsTimer.Stop();
                unSubscribe = false;
                _queueMessage.StopHandlingQueue();
                PublicBittrexWrapper.UnsubscribeAll().Wait();
                foreach (var connector in _dictionaryConnectors)
                    if (connector.Key.IsPrivateConnect)
                        connector.Value.UnsubscribeAll().Wait();
                _dictionaryConnectors = new Dictionary<Connector, BittrexWrapper>();
                return;
            }

            // Subscriptions run on the first tick after Connect, which resets this flag to false,
            // and again on later ticks until one pass completes them. Public and private channels
            // are subscribed in parallel, and the tick blocks until all of them finish.
            if (!_connected)
            {
                // Starts handling the message queue before the subscriptions, which post to it.
                _queueMessage.StartHandlingQueueAsync(this);

                List<Task> connectTaskList = new();

                connectTaskList.Add(Task.Run(() =>
                {
                    PublicBittrexWrapper.SubscribeToPublicChannels(AvalibleInstruments, _isOrderBookConnect);
                }));

                foreach (var connector in _dictionaryConnectors)
                    if (connector.Key.IsPrivateConnect)
                    {
                        // foreach gives each iteration its own variable, so each task works on its
                        // own account's wrapper.
                        connectTaskList.Add(Task.Run(() =>
                        {
                            connector.Value.SubscribePrivate(AvalibleInstruments);
                        }));
                        connectTaskList.Add(Task.Run(() =>
                        {
                            connector.Value.GetUserData(AvalibleInstruments);
                        }));
                    }
                // If any task fails, WaitAll throws an AggregateException. _connected then stays
                // false, the catch reports the error, and the next tick runs every subscription
                // again.
                Task.WaitAll(connectTaskList.ToArray());
                _connected = true;
            }

            //установка тикера 1 раз в сутки по UTC 
            if (DateTime.UtcNow.Day != _lastDay.Day)
            {
                // The day is stored before the reload starts so later ticks do not start a second
                // one. Only Day is compared: a load on the 5th and a tick on the 6th give 5 != 6,
                // so a reload runs.
                _lastDay = DateTime.UtcNow;
                Task.Run(SetTicker).ContinueWith(task =>
                {
                    // A failed reload sets the day back to DateTime.MinValue so the day check can
                    // start another attempt.
                    if (task.IsCanceled || task.IsFaulted)
                        _lastDay = DateTime.MinValue;
                });
            }
            //проверка на добавление инструментов:
            List<AvalibleInstrumentsModel> deleted, added;
            // Takes a copy under the lock, then makes the network calls outside it so the event
            // handler is not blocked meanwhile.
            lock (deletedSymbols) deleted = deletedSymbols.ToList();
            if (deleted.Any())
            {
                PublicBittrexWrapper.UnSubscribePublicChannel(deleted);
                // Only the applied entries are removed. Symbols appended by the event handler
                // during this tick wait for the next one.
                lock (deletedSymbols) deletedSymbols.RemoveRange(0, deleted.Count);
            }

            lock (addedSymbols) added = addedSymbols.ToList();
            if (added.Any())
            {
                PublicBittrexWrapper.SubscribeToPublicChannels(added, _isOrderBookConnect);
                lock (addedSymbols) addedSymbols.RemoveRange(0, added.Count);
            }

            // After the public socket reconnects, the flags are cleared and history is requested
            // again. IsConnect is set directly, so the connection report at the end of this pass
            // does not run for this recovery.
            if (PublicBittrexWrapper.bittrexSocket.ReconnectEndPublic)
            {
                PublicBittrexWrapper.bittrexSocket.ReconnectEndPublic = false;
                PublicBittrexWrapper.bittrexSocket.LostConnectionPublic = false;
                RepeatRequestHistory();
                IsConnect = true;
            }

            // Each reconnected account reloads its orders and trades in parallel. Its flags are
            // cleared only after that reload completes.
            foreach (var connector in _dictionaryConnectors)
            {
                if (connector.Value.bittrexSocket.ReconnectEnd)
                {
                    tasksReconnected.Add(Task.Run(() =>
                    {
                        connector.Value.GetUserData(AvalibleInstruments);
                        connector.Value.bittrexSocket.LostConnection = false;
                        connector.Value.bittrexSocket.ReconnectEnd = false;
                        BaseMon.Raise_OnSomething($"{NameUserAdapter} {connector.Key.NameConnector}: Подгрузили ордера и сделки", false);
                    }));
                }
            }

            if (tasksReconnected.Any())
            {
                // Blocks until every reload has finished, then starts a fresh list for the next
                // pass.
                Task.WaitAll(tasksReconnected.ToArray());
                tasksReconnected = new List<Task>();
            }

            //подгрузка недостающих баров
            CheckLoadCandleForRobot();

            //ожидаем переподключения
            if (PublicBittrexWrapper.bittrexSocket.LostConnectionPublic)
            {
                // A lost public socket keeps the connector marked as not connected until
                // ReconnectEndPublic is handled above.
                IsConnect = false;
            }

            //запустили не сразу после коннекта а только после обработки ордеров
            if (IsConnect == false & PublicBittrexWrapper.bittrexSocket.LostConnectionPublic == false)
            {
                //Успешно запустился
                IsConnect = true;
                // This block runs on the first complete pass after Connect, and again only after
                // something has set IsConnect back to false.
                IsLoad = true;
                _queueMessage.PostMessage($"Bittrex: {LanguageModel.GetString(LanguageBaseKeys.DataLoadCompletedKey)}");

                foreach (var terminalInfo in ListTerminalInfo)
                    if (terminalInfo.IsUse)
                    {
                        // Ends as the last used terminal in list order. TransactionOrder passes it
                        // to CalcTransaction.
                        _curTerminal = terminalInfo;
                        terminalInfo.IsConnect = true;
                        terminalInfo.Comment = "";
                        SetColor(terminalInfo);
                    }

                Error = "";
                SendMes = false;
                // Raised only after all subscriptions and the handling of orders and reconnects
                // have finished, not when Connect returns.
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
    ///     Подключить ошибка
    /// </summary>
    private void ConnectError(Exception ex)
    {
        // Reports the error once. If the connector counted as connected, it also marks every used
        // terminal disconnected with Error as the comment and sends the disconnect alert.
        if (!SendMes)
        {
            BaseMon.Raise_OnSomething($"{NameUserAdapter} - {LanguageModel.GetString(LanguageBaseKeys.ErrorKey)}: {ex.Message}", false);

            if (IsConnect)
            {
                foreach (var terminal in ListTerminalInfo)
                    if (terminal.IsUse)
                    {
                        terminal.IsConnect = false;
                        terminal.Comment = Error;
                        SetColor(terminal);
                    }

                BaseMon.Raise_ConnectionResultEvent();
                CommonLogic._commonFunction.Alert(EnumNotice.Disconnect);
                IsConnect = false;
            }

            SendMes = true;
        }
    }

    /// <summary>
    /// Only marks the state. The timer keeps ticking until Work sees unSubscribe and runs the
    /// teardown, and a Connect that comes first runs the teardown itself.
    /// </summary>
    public override void Disconnect()
    {
        var kill = false;
        foreach (var terminal in ListTerminalInfo)
            if (terminal.IsUse)
            {
                // The disconnect alert is sent only when at least one used terminal was connected.
                if (terminal.IsConnect) kill = true;
                terminal.IsConnect = false;
                SetColor(terminal);
                // Set only when at least one terminal is in use. With none, no teardown is queued.
                unSubscribe = true;
            }

        BaseMon.Raise_ConnectionResultEvent();
        if (kill) CommonLogic._commonFunction.Alert(EnumNotice.Disconnect);

        IsConnect = false;
        IsLoad = false;
        SendMes = false;
        Error = "";
        // Makes the next Connect's first tick subscribe everything again.
        _connected = false;
        RepeatRequestHistory();
    }

    /// <summary>
    /// Finds the wrapper by Account and ClientCode, which Connect filled with the public and secret
    /// keys. The result is "0" when no account matches, when the account is in public mode, and
    /// after a cancel.
    /// </summary>
    public override string TransactionOrder(ParamOfTransactionModel paramOfTransaction)
    {
        CalcTransaction(_curTerminal);
        var kp = _dictionaryConnectors.FirstOrDefault(x =>
            x.Key.Key == paramOfTransaction.Account && x.Key.SecretKey == paramOfTransaction.ClientCode);

        if (kp.Key == null)
            return "0";

        if (kp.Key != null && kp.Key.IsPrivateConnect == false)
        {
            _queueMessage.PostMessage($"{kp.Key.NameConnector}: {LanguageModel.GetString(LanguageBaseKeys.SendOnlyUsePrivateModeKey)}");
            return "0";
        }

        switch (paramOfTransaction.TypeOrder)
        {
            case EnumTypeTransaction.NewOrder:
                // The client order id is generated locally and returned straight away. The place
                // call's task is not awaited, so the id comes back before the exchange answers.
                var orderId = Guid.NewGuid().ToString();
                // Exchange symbol of the order's instrument, or an empty string when BaseTable has
                // no entry with that Symbol and ClassCode.
                var symbolCode = GetSymbolShortName(paramOfTransaction);
                if (!paramOfTransaction.IsMarketOrder)
                {
                    // A post-only order differs only in its time in force,
                    // PostOnlyGoodTillCancelled.
                    if (!paramOfTransaction.IsPostOnly)
                        kp.Value.PlaceOrderAsync(symbolCode,
                            paramOfTransaction.Operation == EnumOperation.Sell
                                ? global::Bittrex.Net.Enums.OrderSide.Sell
                                : global::Bittrex.Net.Enums.OrderSide.Buy, global::Bittrex.Net.Enums.OrderType.Limit,
                            global::Bittrex.Net.Enums.TimeInForce.GoodTillCancelled,
                            Convert.ToDecimal(paramOfTransaction.Quantity),
                            orderId, Convert.ToDecimal(paramOfTransaction.Price));
                    else
                        kp.Value.PlaceOrderAsync(symbolCode,
                            paramOfTransaction.Operation == EnumOperation.Sell
                                ? global::Bittrex.Net.Enums.OrderSide.Sell
                                : global::Bittrex.Net.Enums.OrderSide.Buy, global::Bittrex.Net.Enums.OrderType.Limit,
                            global::Bittrex.Net.Enums.TimeInForce.PostOnlyGoodTillCancelled,
                            Convert.ToDecimal(paramOfTransaction.Quantity),
                            orderId, Convert.ToDecimal(paramOfTransaction.Price));

                }
                else if (paramOfTransaction.IsMarketOrder)
                {
                    // A market order is sent as a limit order 2% past the last price, rounded to
                    // the instrument's accuracy. With LastPrice 100 and Accuracy 2, a buy goes at
                    // 102.00 and a sell at 100 / 1.02 = 98.0392, which rounds to 98.04.
                    var sec = BaseTable.CurrentParamModelList.Find(x => x.Symbol.Equals(paramOfTransaction.Symbol));
                    var rate = paramOfTransaction.Operation == EnumOperation.Sell
                        ? Math.Round(sec.LastPrice / 1.02, sec.Accuracy)
                        : Math.Round(sec.LastPrice * 1.02, sec.Accuracy);
                    kp.Value.PlaceOrderAsync(symbolCode,
                        paramOfTransaction.Operation == EnumOperation.Sell
                            ? global::Bittrex.Net.Enums.OrderSide.Sell
                            : global::Bittrex.Net.Enums.OrderSide.Buy,
                        global::Bittrex.Net.Enums.OrderType.Limit,
                        global::Bittrex.Net.Enums.TimeInForce.GoodTillCancelled, Convert.ToDecimal(paramOfTransaction.Quantity),
                        orderId, Convert.ToDecimal(rate));
                }

                _counterTransaction++;
                return orderId;
            case EnumTypeTransaction.KillOrder:
                // Cancels by the exchange order number given in the request. The cancel call is
                // not awaited either.
                kp.Value.CancelOrderAsync(paramOfTransaction.OrderNumberForKill);
                break;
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
    /// The only timeframes offered for history downloads.
    /// </summary>
    public override List<EnumTimeFrameDownLoad> GetTimeFramesSupplyData()
    {
        return new List<EnumTimeFrameDownLoad>
        {
            EnumTimeFrameDownLoad.Minutes1,
            EnumTimeFrameDownLoad.Minutes5,
            EnumTimeFrameDownLoad.Hour1,
            EnumTimeFrameDownLoad.Day
        };
    }

    /// <summary>
    /// Blocks the caller on Result until the public wrapper returns the candles. Only the symbol,
    /// timeframe and date range are passed on.
    /// </summary>
    public override BelbeNor.Models.TimeFrameTransformModel.Candles GetHistoryData(AvalibleInstrumentsModel symbol, EnumTimeFrameDownLoad timeFrame,
        DateTime dateStart, DateTime dateEnd, int deep, ForeignInstrumentModel instr = null)
    {
        var timeFramePeriod = PublicBittrexWrapper.GetHistoryKlinesAsync(symbol, timeFrame, dateStart, dateEnd);
        return timeFramePeriod.Result;
    }

    private static readonly DataStorage dataStorage = DataStorage.Instance;
    private int count = 0;

    /// <summary>
    /// Offset in seconds that GetServerTime adds to local UTC.
    /// </summary>
    public double _difTime = 0;

    /// <summary>
    /// Depth follows the bid count: more than 92 gives 100, more than 42 gives 50, more than 12
    /// gives 25, otherwise 10. For example, 30 bids give a depth of 25. A glass with the same
    /// Symbol and ClassCode is updated in place, otherwise the incoming one is padded and stored.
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

        var isNew = true;

        for (var i = 0; i < _glasses.Count; i++)
        {
            var glassUpdate = _glasses[i];
            if (glassUpdate == null) continue;

            // The stored glass keeps the depth it was stored with, so incoming levels beyond it
            // are ignored and missing ones are set to zero.
            if (glass.Symbol == glassUpdate.Symbol && glass.ClassCode == glassUpdate.ClassCode)
            {
                isNew = false;
                // Indexing up to Deep is within range because every stored glass was padded to at
                // least Deep levels when it was added.
                for (var j = 0; j < glassUpdate.Deep; j++)
                {
                    if (j < glass.QuotationsBuy.Count)
                    {
                        (glassUpdate.QuotationsBuy[j] as GlassQuotation).Qty = glass.QuotationsBuy[j].Qty;
                        (glassUpdate.QuotationsBuy[j] as GlassQuotation).Price = glass.QuotationsBuy[j].Price;
                        (glassUpdate.QuotationsBuy[j] as GlassQuotation).IsBuy = true;
                        
                    }
                    else
                    {
                        (glassUpdate.QuotationsBuy[j] as GlassQuotation).Qty = 0;
                        (glassUpdate.QuotationsBuy[j] as GlassQuotation).Price = 0;
                        (glassUpdate.QuotationsBuy[j] as GlassQuotation).IsBuy = true;
                    }

                    if (j < glass.QuotationsSell.Count)
                    {
                        (glassUpdate.QuotationsSell[j] as GlassQuotation).Qty = glass.QuotationsSell[j].Qty;
                        (glassUpdate.QuotationsSell[j] as GlassQuotation).Price = glass.QuotationsSell[j].Price;
                    }
                    else
                    {
                        (glassUpdate.QuotationsSell[j] as GlassQuotation).Qty = 0;
                        (glassUpdate.QuotationsSell[j] as GlassQuotation).Price = 0;
                    }
                }
            }
        }


        // Pads both sides with empty quotations up to Deep, then keeps the glass and hands the
        // same instance to dataStorage, which sees all later in-place updates.
        if (isNew)
        {
            for (var i = glass.QuotationsBuy.Count; i < glass.Deep; i++) glass.QuotationsBuy.Add(new GlassQuotation());
            for (var i = glass.QuotationsSell.Count; i < glass.Deep; i++) glass.QuotationsSell.Add(new GlassQuotation());

            _glasses.Add(glass);
            dataStorage.AddGlass(MainDispatcher, glass);
        }
    }

    /// <summary>
    /// Matches on both Symbol and ClassCode, and returns an empty string when there is no match.
    /// </summary>
    public string GetSymbolShortName(ParamOfTransactionModel paramOfTransaction)
    {
        var securities = BaseTable.CurrentParamModelList.Find(x =>
                x.Symbol == paramOfTransaction.Symbol && x.ClassCode == paramOfTransaction.ClassCode);
        return securities != null ? securities.ShortName : string.Empty;
    }

    /// <summary>
    /// Reconnect reload tasks from the current Work pass. The list is emptied after they have all
    /// finished.
    /// </summary>
    private List<Task> tasksReconnected { get; set; } = new List<Task>();

    public BittrexWrapper PublicBittrexWrapper { get; set; }
    /// <summary>
    /// One entry per Symbol and ClassCode pair. These are the instances that UpdateGlass
    /// overwrites.
    /// </summary>
    private List<Glass> _glasses = new List<Glass>();
}
