/*
 * Adapts the exchange to the trading platform's terminal model. The constructor registers the user
 * settings, and Connect reads them per used terminal into a Connector paired with its own
 * KrakenWrapper. Connect then starts a 2-second DispatcherTimer, whose tick runs Work on a
 * BackgroundWorker. The first pass of Work loads tickers and subscribes. Later passes refresh
 * tickers when the UTC day changes, apply symbol changes queued by BaseMon_OnChangeSymbols, and
 * reload user data after reconnects. Disconnect only sets flags, and the next Work pass or Connect
 * does the unsubscribing. UpdateGlass keeps one order book per symbol and refreshes it in place.
 */
using Adapter;
using Adapter.Logic;
using Adapter.Model;
using Connector.Enums;
using CryptoCon.Kraken;
using CryptoCon.Kraken.Enums;
using Kraken.Net.Enums;
using Newtonsoft.Json;
using BelbeNor;
using BelbeNor.CommonSettings.Notice;
using BelbeNor.Data;
using BelbeNor.Enum.Logic;
using BelbeNor.Models;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Terminals;
using BelbeNor.UserConnector;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Threading;

namespace Connector.CryptoExchanges.Kraken;

public class KrakenConnector : AbstractTerminal
{
    #region Properties

    /// <summary>
    /// Used as the adapter name and as the prefix of status messages and account labels.
    /// </summary>
    public static string NameExchange = "Kraken";

    /// <summary>
    /// Shared singleton storage; UpdateGlass registers each new order book there.
    /// </summary>
    private static readonly DataStorage dataStorage = DataStorage.Instance;

    /// <summary>
    /// Set by Disconnect and consumed by whichever comes first, the next Work pass or the next
    /// Connect; each resets it before unsubscribing.
    /// </summary>
    private bool unSubscribe;

    /// <summary>
    /// Stays false until one Work pass finishes the initial load; Connect and Disconnect reset it.
    /// </summary>
    private bool _connected = false;

    /// <summary>
    /// Recreated by each Connect; the timer tick starts it only when idle, so Work passes never
    /// overlap.
    /// </summary>
    private BackgroundWorker woker;

    private bool _isPostOnly;

    private bool _isConnectorPrivate;

    private ITerminalInfo _curTerminal;

    /// <summary>
    /// While true, ConnectError stays silent, so only the first error after a success or a
    /// Disconnect is reported.
    /// </summary>
    public bool SendMes;

    public double _difTime;

    private int count;

    /// <summary>
    /// Keyless wrapper created once in the constructor; it serves tickers and public channels and
    /// survives Connect/Disconnect cycles, unlike the per-account wrappers.
    /// </summary>
    private KrakenWrapper PublicKrakenWrapper { get; set; }

    private int _counterTransaction { get; set; }

    /// <summary>
    /// One entry per used terminal with a non-empty public key: the settings snapshot as key and a
    /// wrapper built with the same key, secret and market as value. UnsubscribeAllConnectors
    /// replaces it with an empty dictionary.
    /// </summary>
    private Dictionary<Connector, KrakenWrapper> _dictionaryConnectors { get; set; }

    /// <summary>
    /// Filled from any thread by BaseMon_OnChangeSymbols; Work subscribes these and then swaps in a
    /// new list.
    /// </summary>
    private List<AvalibleInstrumentsModel> addedSymbols { get; set; }

    /// <summary>
    /// Filled like addedSymbols; Work unsubscribes these before handling additions, then swaps in a
    /// new list.
    /// </summary>
    private List<AvalibleInstrumentsModel> deletedSymbols { get; set; }

    /// <summary>
    /// Reload tasks started in one Work pass; they are waited on and the list is replaced before
    /// the pass continues.
    /// </summary>
    private List<Task> tasksReconnected { get; set; } = new List<Task>();

    /// <summary>
    /// A DispatcherTimer, so Tick is raised on the dispatcher of the thread that created this
    /// object; the work itself is pushed to the BackgroundWorker.
    /// </summary>
    private DispatcherTimer _dsTimer = new();

    /// <summary>
    /// Time of the last non-empty ticker load; Work compares only its day-of-month with the current
    /// UTC day to decide on a refresh.
    /// </summary>
    private DateTime _lastDay = DateTime.MinValue;

    #endregion Properties

    #region Fields

    /// <summary>
    /// Copied into each used terminal's comment when ConnectError marks it disconnected; cleared on
    /// a successful pass and on Disconnect.
    /// </summary>
    public string Error = string.Empty;

    /// <summary>
    /// Holds the first book received for each symbol; later updates are copied into these objects
    /// rather than replacing them.
    /// </summary>
    private List<BelbeNor.Table.Glass> _glasses = new();

    #endregion Fields

    #region Public constructors

    /// <summary>
    /// Connect finds these settings by NameParam, so the names "Public key", "Secret key", "API
    /// password", "Тип счета", "Режим работы коннектора", "Только лимитные" and "Leverage" must
    /// match the lookups there exactly.
    /// </summary>
    public KrakenConnector()
    {
        // Оповещение платформы о наименовании системы
        NameUserAdapter = NameExchange;

        //---------Публичный ключ--------------------------------------------------------------------------
        SettingUserCon userConSetting = new()
        {
            Description = "Публичный ключ Спот",
            NameParam = "Public key",
            IsStirng = true,
            ValueString = string.Empty,
        };
        UserConSetting.Add(userConSetting);

        //---------Секретный ключ-----------------------------------------------------------------------------
        userConSetting = new()
        {
            Description = "Секретный ключ Спот",
            NameParam = "Secret key",
            IsStirng = true,
            ValueString = string.Empty,
        };
        UserConSetting.Add(userConSetting);

        //---------Пароль------------------------------------------------------------------------------------
        userConSetting = new()
        {
            Description = "Пароль API",
            NameParam = "API password",
            IsStirng = true,
            ValueString = string.Empty,
        };
        UserConSetting.Add(userConSetting);

        //---------Песочница------------------------------------------------------------------------------------
        userConSetting = new()
        {
            Description = "Тестовый сервер",
            NameParam = "Sandbox (test server)",
            IsBool = true,
            ValueString = string.Empty,
        };
        UserConSetting.Add(userConSetting);

        //---------Публичные данные или все------------------------------------------------------------------------
        userConSetting = new()
        {
            Description =
                "Режим работы коннектора, получение публичной информации - котировки, т.е. данные не требующие ключей, публичный и приватный - запрашивается информация о позициях, сделках, заявках и позвоялет отправлять транакции на биржу.",
            NameParam = "Режим работы коннектора",
            IsListString = true,
            ValueListString = new List<string> { "Публичный", "Публичный и приватный" },
            ValueString = "Публичный",
            IsChangeAfterConnect = false,
        };
        // Connect compares ValueString against these literal texts; only "Публичный и приватный"
        // turns on private subscriptions.
        UserConSetting.Add(userConSetting);

        //---------Сортировать инструменты (синхронизировать) ------------------------------------------------------------------------
        userConSetting = new SettingUserCon
        {
            NameParam = "SortInstr", IsUseInstrumentSort = true
        };
        // Goes into the common settings, not the per-terminal list that Connect reads.
        CommonConSetting.Add(userConSetting);

        //---------Тип счета: спот или фьючерсы -----------------------------------------------------------------------
        userConSetting = new()
        {
            Description = string.Empty,
            NameParam = "Тип счета",
            IsListString = true,
            ValueListString = new List<string>() { CryptoMarketType.Spot.ToString(), CryptoMarketType.Futures.ToString() },
            ValueString = "Спот",
            IsChangeAfterConnect = false
        };
        // In Connect only the value equal to the Futures enum name selects the futures market; any
        // other text, this default included, gives spot.
        UserConSetting.Add(userConSetting);

        //---------Размещение лимитки -----------------------------------------------------------------------
        userConSetting = new()
        {
            Description = "Post Only(Только размещение) — ордер гарантирует, что ваш ордер не будет выполнен как ордер по рынку. Ваш ордер размещается как лимитный ордер или отменяется. Данная функция гарантирует, что вы оплатите комиссию мейкера, а не тейкера. В роботе должны быть установлены лимитные заявки",
            NameParam = "Только лимитные",
            IsBool = true,
            IsChangeAfterConnect = false
        };
        UserConSetting.Add(userConSetting);

        // Connect truncates ValueDigit to int, so a value of 2.9 becomes leverage 2.
        userConSetting = new()
        {
            Description = "Плечо",
            NameParam = "Leverage",
            IsDigit = true,
            ValueDigit = 2,
        };

        UserConSetting.Add(userConSetting);
        IsSupplyData = true;

        PublicKrakenWrapper = new KrakenWrapper(this, false);

        _dictionaryConnectors = new();
        addedSymbols = new();
        deletedSymbols = new();

        // Symbol changes made on the platform are queued here and take effect on a later Work
        // pass.
        BaseMon.OnChangeSymbols += BaseMon_OnChangeSymbols;
    }

    //добавить в Сортировку, из (any thread)
    private void BaseMon_OnChangeSymbols(List<AvalibleInstrumentsModel> addSymbols, List<AvalibleInstrumentsModel> delSymbols)
    {
        // Only appends to the pending lists; an empty argument adds nothing, and nothing is
        // subscribed until Work runs.
        if (addSymbols.Any())
        {
            foreach (var item in addSymbols)
            {
                addedSymbols.Add(item);
            }
        }

        if (delSymbols.Any())
        {
            foreach (var item in delSymbols)
            {
                deletedSymbols.Add(item);
            }
        }
    }

    public override void ExecuteUserConnector(string path)
    {
        // Work, ConnectError and Disconnect call CommonLogic._commonFunction.Alert, so this must
        // run before any of them.
        CommonLogic = new CommonLogic(this);
    }

    #endregion Public constructors

    #region Private methods

    //получить наименования инструментов из класса обертки (класса работы с api)
    private void SetTicker()
    {
        BaseMon.Raise_OnSomething($"Загрузка списка инструментов...");
        // Blocks on .Result. A failure surfaces as an exception: in the first Work pass it goes to
        // ConnectError, and in the daily refresh it faults the task so _lastDay is reset.
        var tickers = PublicKrakenWrapper.GetTickersAsync().Result.ToList();
        //с полученных инструментов разных бирж, добавляем их в таблицу "Глобальный список инструментов"
        if (tickers.Any())
        {
            foreach (var item in tickers)
            {
                // Tickers whose ClassCode equals the compared spot label get a "(Spot)" suffix on
                // their base asset; every other ticker gets "(Futures)".
                string nameInstrument = item.ClassCode == "Kucoin (Spot)" ? $"{item.BaseActive} (Spot)" : $"{item.BaseActive} (Futures)";

                AddSortInst(item, nameInstrument, true);
            }
            // Recorded only when tickers arrived, so an empty result leaves the day check free to
            // retry.
            _lastDay = DateTime.UtcNow;
            BaseMon.Raise_OnSomething($"Список инструментов загружен");
        }
        else
        {
            BaseMon.Raise_OnSomething($"{NameExchange}: не удалось получить инструменты");
        }
    }

    // Обработка коннекта
    public override bool Connect()
    {
        // Private mode is re-derived from each terminal's settings below, and the platform sees
        // the adapter as disconnected until Work finishes.
        _isConnectorPrivate = false;

        IsConnect = false;

        // A Disconnect not yet handled by Work is finished synchronously here, so the dictionary
        // of accounts is emptied before being rebuilt.
        if (unSubscribe)
        {
            unSubscribe = false;
            Task.Run(() => UnsubscribeAllConnectors()).Wait();
        }

        foreach (var item in ListTerminalInfo)
        {
            if (item.IsUse)
            {
                item.IsConnect = true;
                item.Comment = "";

                SetColor(item);

                // The account is built when the loop reaches a non-empty "Public key". The other
                // settings are fetched with First, which throws if any of them is absent from the
                // terminal.
                foreach (var settingUserCon in (item as TerminalInfo).UserConSettings)
                {
                    if (settingUserCon.NameParam == "Public key" && (!String.IsNullOrEmpty(settingUserCon.ValueString)))
                    {
                        item.AccountsPairs = new ObservableCollection<BelbeNor.Table.AccountsPair>();

                        // For a terminal named Main with key abc this gives "Main (abc)".
                        item.AccountsString = item.Name + " (" + settingUserCon.ValueString + ")";

                        var key = (item as TerminalInfo).UserConSettings.First(a => a.NameParam == "Public key").ValueString;
                        var secretKey = (item as TerminalInfo).UserConSettings.First(a => a.NameParam == "Secret key").ValueString;
                        var apiKey = (item as TerminalInfo).UserConSettings.First(a => a.NameParam == "API password").ValueString;

                        var marketUserSetting = (item as TerminalInfo).UserConSettings.First(a => a.NameParam == "Тип счета").ValueString;
                        var workUserSetting = (item as TerminalInfo).UserConSettings.First(a => a.NameParam == "Режим работы коннектора").ValueString;

                        _isPostOnly = (item as TerminalInfo).UserConSettings.First(a => a.NameParam == "Только лимитные").ValueBool;

                        var leverage = (int)(item as TerminalInfo).UserConSettings.First(a => a.NameParam == "Leverage").ValueDigit;

                        if (workUserSetting != "Публичный")
                        {
                            _isConnectorPrivate = (item as TerminalInfo).UserConSettings.First(a => a.NameParam == "Режим работы коннектора").ValueString == "Публичный и приватный";
                        }

                        // The Margin check maps to spot, the same as the starting value, so only
                        // Futures changes the result.
                        var market = CryptoCon.Kraken.Enums.TypeMarket.Spot;

                        if (marketUserSetting.Equals(CryptoMarketType.Margin.ToString()))
                        {
                            market = CryptoCon.Kraken.Enums.TypeMarket.Spot;
                        }

                        if (marketUserSetting.Equals(CryptoMarketType.Futures.ToString()))
                        {
                            market = CryptoCon.Kraken.Enums.TypeMarket.Futures;
                        }

                        // The API password and leverage are kept only on the key object; the
                        // wrapper receives just key, secret and market.
                        _dictionaryConnectors.Add(new Connector
                        {
                            NameConnector = item.Name,
                            IsPostOnly = _isPostOnly,
                            IsPrivateConnect = _isConnectorPrivate,
                            Key = key,
                            SecretKey = secretKey,
                            ApiKey = apiKey,
                            Market = market,
                            Leverage = leverage,
                        }, new KrakenWrapper(key, secretKey, market, this, false));

                        // The account pair stores the public key as Account and the secret as
                        // ClientCode.
                        item.AccountsPairs.Add(new()
                        {
                            Account = key,
                            ClientCode = secretKey,
                            AccountClientCode = NameExchange + ": " + item.Name + " (" + settingUserCon.ValueString + ")"
                        });
                    }
                }
            }
        }

        _connected = false;

        woker = new BackgroundWorker();
        woker.DoWork += Work;

        // Connect returns true at once; the real connection is completed by Work on the timer's
        // 2000 ms ticks.
        int delay = 2000;
        _dsTimer.Interval = TimeSpan.FromMilliseconds(delay);
        _dsTimer.Start();
        _dsTimer.Tick += _dsTimer_Tick;

        return true;
    }

    /// <summary>
    /// A tick that arrives while a pass is still running is skipped, not queued.
    /// </summary>
    public void _dsTimer_Tick(object sender, EventArgs args)
    {
        if (!woker.IsBusy)
            woker.RunWorkerAsync();
    }

    private void Work(object? sender, DoWorkEventArgs e)
    {
        try
        {
            // A disconnect request stops the timer and drops all accounts on the next tick, or at
            // the next Connect if that comes first, instead of doing it on the calling thread.
            if (unSubscribe)
            {
                _dsTimer.Stop();
                unSubscribe = false;
                UnsubscribeAllConnectors();
                return;
            }

            // The initial load runs on each tick until one pass completes it; Disconnect resets
            // _connected so the next connect reloads.
            if (!_connected)
            {
                // The ticker list is not requested while the public socket reports a lost
                // connection; subscriptions still run.
                if (!PublicKrakenWrapper.krakenSocket.LostConnection)
                    SetTicker();

                BaseMon.Raise_OnSomething($"Загружаем котировки");

                var tasks = new List<Task>();

                // Public and private subscriptions and user-data loads run in parallel. If any
                // throws, WaitAll raises and _connected stays false, so the next tick repeats the
                // whole load.
                tasks.Add(Task.Run(() =>
                {
                    PublicKrakenWrapper.SubscribeToPublicChannels(AvalibleInstruments);
                }));

                foreach (var connector in _dictionaryConnectors)
                {
                    if (connector.Key.IsPrivateConnect)
                    {
                        tasks.Add(Task.Run(() =>
                        {
                            connector.Value.SubscribePrivate(AvalibleInstruments);
                        }));

                        tasks.Add(Task.Run(() =>
                        {
                            connector.Value.GetUserData(AvalibleInstruments);
                        }));
                    }
                }

                Task.WaitAll(tasks.ToArray());
                _connected = true;
            }

            // The refresh runs in the background without being awaited; on failure _lastDay goes
            // back to MinValue so a later tick can trigger it again.
            if (DateTime.UtcNow.Day != _lastDay.Day)
            {
                _lastDay = DateTime.UtcNow;

                Task.Run(() =>
                {
                    SetTicker();
                }).ContinueWith(task =>
                {
                    if (task.IsCanceled || task.IsFaulted)
                    {
                        _lastDay = DateTime.MinValue;
                    }
                });
            }

            // Deletions go before additions, so a symbol both removed and re-added in one interval
            // ends up subscribed.
            if (deletedSymbols.Any())
            {
                PublicKrakenWrapper.UnSubscribePublicChannel(deletedSymbols);
                deletedSymbols = new();
            }

            if (addedSymbols.Any())
            {
                PublicKrakenWrapper.SubscribeToPublicChannels(addedSymbols);
                addedSymbols = new();
            }

            foreach (var connector in _dictionaryConnectors)
            {
                // Each account whose socket finished reconnecting reloads orders and trades; both
                // flags are cleared only after the reload, so it happens once per reconnect.
                if (connector.Value.krakenSocket.ReconnectEnd)
                {
                    tasksReconnected.Add(Task.Run(() =>
                    {
                        connector.Value.GetUserData(AvalibleInstruments);

                        connector.Value.krakenSocket.LostConnection = false;
                        connector.Value.krakenSocket.ReconnectEnd = false;
                        BaseMon.Raise_OnSomething($"{NameExchange} {connector.Key.NameConnector}: Подгрузили ордера и сделки");
                    }));
                }
            }

            // The finally block resets the list even when a reload throws; the exception then
            // reaches ConnectError.
            if (tasksReconnected.Any())
            {
                try
                {
                    Task.WaitAll(tasksReconnected.ToArray());
                }
                finally
                {
                    tasksReconnected = new();
                }
            }

            CheckLoadCandleForRobot();

            // Raised once per connection because IsConnect guards it, and only while the public
            // socket is up; _curTerminal ends up as the last used terminal.
            if (!IsConnect && !PublicKrakenWrapper.krakenSocket.LostConnection)
            {
                IsConnect = true;
                IsLoad = true;

                BaseMon.Raise_OnSomething($"Загрузка данных с {NameExchange} завершена");

                foreach (var item in ListTerminalInfo)
                {
                    if (item.IsUse)
                    {
                        _curTerminal = item;
                        item.IsConnect = true;
                        item.Comment = "";
                        SetColor(item);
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
            ConnectError(ex);
        }
    }

    /// <summary>
    /// Blocks on the public wrapper and then on each account wrapper in turn, then drops every
    /// account so the next Connect rebuilds them from settings.
    /// </summary>
    private void UnsubscribeAllConnectors()
    {
        PublicKrakenWrapper.UnsubscribeAll().Wait();

        foreach (var connector in _dictionaryConnectors)
        {
            connector.Value.UnsubscribeAll().Wait();
        }

        _dictionaryConnectors = new();
    }

    /// <summary>
    /// Reports only the first error until SendMes is cleared. If the adapter was connected, it also
    /// marks the used terminals disconnected with Error as comment, raises the event and the
    /// disconnect alert.
    /// </summary>
    private void ConnectError(Exception ex)
    {
        if (!SendMes)
        {
            BaseMon.Raise_OnSomething($"{NameExchange}. Ошибка: {ex.Message}");
            if (IsConnect)
            {
                foreach (var item in ListTerminalInfo)
                {
                    if (item.IsUse)
                    {
                        item.IsConnect = false;
                        item.Comment = Error;
                        SetColor(item);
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
    /// Отключить от торговой системы и/или сервиса данных
    /// (для обоых - означает отключение от сервиса данных - так как торговля невозможная без данных)
    /// </summary>
    public override void Disconnect()
    {
        // The alert is sent only if at least one used terminal was connected; unSubscribe is set
        // only when some terminal is in use.
        bool sendMessage = false;

        foreach (var terminalInfo in ListTerminalInfo)
        {
            if (terminalInfo.IsUse)
            {
                if (terminalInfo.IsConnect)
                {
                    sendMessage = true;
                }
                terminalInfo.IsConnect = false;
                SetColor(terminalInfo);
                unSubscribe = true;
            }
        }

        BaseMon.Raise_ConnectionResultEvent();
        if (sendMessage)
        {
            CommonLogic._commonFunction.Alert(EnumNotice.Disconnect);
        }
        IsConnect = false;
        IsLoad = false;
        SendMes = false;
        Error = "";
        _connected = false;
    }

    public override string TransactionOrder(ParamOfTransactionModel paramOfTransaction)
    {
        CalcTransaction(_curTerminal);

        foreach (var connector in _dictionaryConnectors)
        {
        }

        return "0";
    }

    public override DateTime GetServerTime()
    {
        // Stores the current time from nowTime in TimeServer as well as returning it.
        TimeServer = nowTime();
        return TimeServer;
    }

    /// <summary>
    /// Какую информацию по инструментам предоставляем для бесплатного подключения
    /// </summary>
    public override void GetSymbolsSupplyData()
    {
    }

    public override List<EnumTimeFrameDownLoad> GetTimeFramesSupplyData() => new List<EnumTimeFrameDownLoad>
    {
        EnumTimeFrameDownLoad.Minutes1,
        EnumTimeFrameDownLoad.Minutes2,
        EnumTimeFrameDownLoad.Minutes5,
        EnumTimeFrameDownLoad.Minutes10,
        EnumTimeFrameDownLoad.Minutes15,
        EnumTimeFrameDownLoad.Minutes30,
        EnumTimeFrameDownLoad.Hour1,
        EnumTimeFrameDownLoad.Hour2,
        EnumTimeFrameDownLoad.Hour4,
    };

    #endregion Private methods

    #region Methods implementation IAdapter

    public override Candles GetHistoryData(
        AvalibleInstrumentsModel symbol,
        EnumTimeFrameDownLoad timeFrame,
        DateTime dateStart,
        DateTime dateEnd,
        int deep,
        ForeignInstrumentModel instr = null)
    {
        return null;
    }

    #endregion Methods implementation IAdapter
    /// <summary>
    /// Depth is picked from the bid count only: up to 12 gives 10, 13–42 gives 20, 43–92 gives 50,
    /// above 92 gives 100. For example, 30 bids give depth 20.
    /// </summary>
    public void UpdateGlass(BelbeNor.Table.Glass glass)
    {
        //Контроль когда обновляем стакан
        //Для каждого апдейта обнуляется стакан и заполняем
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

        bool aboutGlass = true; //Если True, то новый, если False, то готовый

        // For a known symbol, the stored book's own Deep is used, fixed when it was first added.
        // With Deep 10 and 30 incoming bids, only the first 10 are copied; with 4 incoming asks,
        // levels 4–9 are zeroed.
        for (int i = 0; i < _glasses.Count; i++)
        {
            BelbeNor.Table.Glass itemModelGlass = _glasses[i];

            if (glass.Symbol == itemModelGlass.Symbol)
            {
                string qutoationBstr = "";

                string qutoationAstr = "";

                aboutGlass = false;

                for (int j = 0; j < itemModelGlass.Deep; j++)
                {
                    if (j < glass.QuotationsBuy.Count)
                    {
                        (itemModelGlass.QuotationsBuy[j] as BelbeNor.Table.GlassQuotation).Qty = glass.QuotationsBuy[j].Qty;
                        (itemModelGlass.QuotationsBuy[j] as BelbeNor.Table.GlassQuotation).Price = glass.QuotationsBuy[j].Price;
                        (itemModelGlass.QuotationsBuy[j] as BelbeNor.Table.GlassQuotation).IsBuy = true;
                    }
                    else
                    {
                        (itemModelGlass.QuotationsBuy[j] as BelbeNor.Table.GlassQuotation).Qty = 0;
                        (itemModelGlass.QuotationsBuy[j] as BelbeNor.Table.GlassQuotation).Price = 0;
                        (itemModelGlass.QuotationsBuy[j] as BelbeNor.Table.GlassQuotation).IsBuy = true;
                    }

                    if (j < glass.QuotationsSell.Count)
                    {
                        (itemModelGlass.QuotationsSell[j] as BelbeNor.Table.GlassQuotation).Qty = glass.QuotationsSell[j].Qty;
                        (itemModelGlass.QuotationsSell[j] as BelbeNor.Table.GlassQuotation).Price = glass.QuotationsSell[j].Price;
                    }
                    else
                    {
                        (itemModelGlass.QuotationsSell[j] as BelbeNor.Table.GlassQuotation).Qty = 0;
                        (itemModelGlass.QuotationsSell[j] as BelbeNor.Table.GlassQuotation).Price = 0;
                    }

                    qutoationBstr += (itemModelGlass.QuotationsBuy[j].Qty.ToString() + ";" + itemModelGlass.QuotationsBuy[j].Price.ToString() + "|");

                    qutoationAstr += (itemModelGlass.QuotationsSell[j].Qty.ToString() + ";" + itemModelGlass.QuotationsSell[j].Price.ToString() + "|");
                }
            }
        }

        //Новый стакан добавляем в коллекцию                
        if (aboutGlass)
        {
            // A new book is padded with empty quotations up to Deep, so later in-place updates can
            // index every level below Deep on both sides.
            for (int i = glass.QuotationsBuy.Count; i < glass.Deep; i++)
            {
                glass.QuotationsBuy.Add(new BelbeNor.Table.GlassQuotation());
            }

            for (int i = glass.QuotationsSell.Count; i < glass.Deep; i++)
            {
                glass.QuotationsSell.Add(new BelbeNor.Table.GlassQuotation());
            }

            _glasses.Add(glass);

            // Registered once through MainDispatcher; later updates change this same object.
            dataStorage.AddGlass(MainDispatcher, glass);
        }
    }
}
