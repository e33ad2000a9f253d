/*
 * Connects the terminal to the exchange through one keyless public wrapper plus one keyed wrapper
 * per configured account, and keeps data flowing from a two-second dispatcher timer. Connect turns
 * each used terminal's settings into a ConnectorFTX key and FTXWrapper value, then starts the
 * timer, whose ticks run Work on a BackgroundWorker unless it is still busy. Work subscribes on
 * its first pass. Each later pass applies queued symbol changes, reloads account data after socket
 * reconnects, polls balances and positions, and raises the connected state once. Disconnect only
 * sets flags that the next Work or Connect acts on; TransactionOrder routes orders to the wrapper
 * whose keys match.
 */
using Adapter;
using Adapter.Logic;
using Connector.Enums;
using Connector.NLogClasses;
using CryptoCon.FTX.Enums;
using CryptoCon.ProtectData.CustomException;
using FTX.Net.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BelbeNor;
using BelbeNor.CommonSettings.Notice;
using BelbeNor.Models;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using BelbeNor.Terminals;
using BelbeNor.UserConnector;
using BelbeNor.Utils.Extensions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;

using static System.Net.Mime.MediaTypeNames;

namespace Connector.CryptoExchanges.FTX
{
    public class FTXConnector : AbstractTerminal
    {
        #region Private fields

        /// <summary>
        /// Built without keys. It serves tickers, public quote channels and history, and its
        /// socket's lost-connection flags decide whether tickers load and whether the connected
        /// state is raised.
        /// </summary>
        private FTXWrapper PublicFTXWrapper { get; set; }

        /// <summary>
        /// Set by Disconnect and cleared by whichever of Connect or Work sees it first; that one
        /// unsubscribes and drops all accounts.
        /// </summary>
        private bool unSubscribe = false;

        /// <summary>
        /// Stays false until Work's first pass runs the initial subscriptions. Connect and
        /// Disconnect reset it so the next pass subscribes again.
        /// </summary>
        private bool _connected;

        /// <summary>
        /// Appended to generated order ids so two orders placed within the same clock tick still
        /// get distinct ids.
        /// </summary>
        private int _counterTransaction { get; set; }

        /// <summary>
        /// Holds one entry per used terminal whose public key is non-empty. Each value is a wrapper
        /// created with that account's keys and market type.
        /// </summary>
        private Dictionary<ConnectorFTX, FTXWrapper> _dictionaryConnectors { get; set; }

        private bool _onlyLimit;

        /// <summary>
        /// Created anew in Connect. Its IsBusy check in the timer handler keeps Work runs from
        /// overlapping.
        /// </summary>
        private BackgroundWorker woker;

        /// <summary>
        /// Receives each newly seen glass in UpdateGlass, together with MainDispatcher.
        /// </summary>
        private static readonly DataStorage dataStorage = DataStorage.Instance;

        /// <summary>
        /// Filled by the OnChangeSymbols handler and drained by Work. Work replaces each list with
        /// a new one after unsubscribing or subscribing its entries.
        /// </summary>
        private List<AvalibleInstrumentsModel> addedSymbols { get; set; }
        private List<AvalibleInstrumentsModel> deletedSymbols { get; set; }
        /// <summary>
        /// Scratch values read per terminal inside Connect and copied into that terminal's
        /// ConnectorFTX; after the loop they hold whatever the last terminal set.
        /// </summary>
        private bool _isPostOnly;
        private bool _isConnectorPrivate;
        /// <summary>
        /// Set in Work when the connected state is raised, and passed to CalcTransaction; it is
        /// null until then.
        /// </summary>
        private ITerminalInfo _curTerminal;

        #endregion
        /// <summary>
        /// The NameParam strings given here are the lookup keys Connect uses with First. Renaming
        /// one without changing Connect makes Connect throw when it finds no match.
        /// </summary>
        public FTXConnector()
        {
            // Field initializers run before the constructor body, so NameExchange already holds
            // "FTX" here.
            NameUserAdapter = NameExchange;

            SettingUserCon userConSetting = new SettingUserCon();
            userConSetting.Description = "Публичный ключ";
            userConSetting.NameParam = "Public key";
            userConSetting.IsStirng = true;
            userConSetting.ValueString = "";
            UserConSetting.Add(userConSetting);

            userConSetting = new SettingUserCon();
            userConSetting.Description = "Секретный ключ";
            userConSetting.NameParam = "Secret key";
            userConSetting.IsStirng = true;
            userConSetting.ValueString = "";
            UserConSetting.Add(userConSetting);

            userConSetting = new SettingUserCon();
            userConSetting.Description = "Режим работы коннектора, получение публичной информации - котировки, т.е. данные не требующие ключей, публичный и приватный - запрашивается информация о позициях, сделках, заявках и позвоялет отправлять транакции на биржу.";
            userConSetting.NameParam = "Режим работы коннектора";
            userConSetting.IsListString = true;
            userConSetting.ValueListString = new List<string>() { "Публичный", "Публичный и приватный" };
            // With this default, Connect leaves the account non-private, and Work starts no
            // private subscriptions or user-data loads for it.
            userConSetting.ValueString = "Публичный";
            userConSetting.IsChangeAfterConnect = false;
            UserConSetting.Add(userConSetting);

            userConSetting = new SettingUserCon();
            userConSetting.NameParam = "SortInstr";
            userConSetting.IsUseInstrumentSort = true;
            CommonConSetting.Add(userConSetting);

            userConSetting = new SettingUserCon();
            userConSetting.Description = "";
            userConSetting.NameParam = "Тип счета";
            userConSetting.IsListString = true;
            userConSetting.ValueListString = new List<string> { CryptoMarketType.Spot.ToString(), CryptoMarketType.Futures.ToString() };
            // Connect maps the stored value to the market type. A value equal to neither list
            // entry leaves the market as spot.
            userConSetting.ValueString = "Спот";
            userConSetting.IsChangeAfterConnect = true;
            UserConSetting.Add(userConSetting);

            userConSetting = new SettingUserCon();
            userConSetting.Description = "Post Only(Только размещение) — ордер гарантирует, что ваш ордер не будет выполнен как ордер по рынку. " +
                "Ваш ордер размещается как лимитный ордер или отменяется. " +
                "Данная функция гарантирует, что вы оплатите комиссию мейкера, а не тейкера. " +
                "В роботе должны быть установлены лимитные заявки";
            userConSetting.NameParam = "Только лимитные";
            userConSetting.IsBool = true;
            userConSetting.IsChangeAfterConnect = false;
            UserConSetting.Add(userConSetting);

            IsSupplyData = true;
            _dictionaryConnectors = new Dictionary<ConnectorFTX, FTXWrapper>();

            // Created once per connector and kept across Connect calls; only its subscriptions are
            // dropped on unsubscribe.
            PublicFTXWrapper = new FTXWrapper(this);

            addedSymbols = new List<AvalibleInstrumentsModel>();
            deletedSymbols = new List<AvalibleInstrumentsModel>();
            // Symbol changes are only queued here; the worker applies them on its next pass.
            BaseMon.OnChangeSymbols += BaseMon_OnChangeSymbols;
        }

        /// <summary>
        /// Appends without removing duplicates. A symbol present in both lists is unsubscribed and
        /// then resubscribed, because Work handles deletions before additions.
        /// </summary>
        private void BaseMon_OnChangeSymbols(List<AvalibleInstrumentsModel> addSymbols, List<AvalibleInstrumentsModel> delSymbols)
        {
            if (addSymbols.Any())
            {
                foreach (var s in addSymbols)
                {
                    addedSymbols.Add(s);
                }

            }
            if (delSymbols.Any())
            {
                foreach (var s in delSymbols)
                {
                    deletedSymbols.Add(s);
                }
            }
        }

        /// <summary>
        /// Work and Disconnect both call CommonLogic._commonFunction.Alert, so this must run before
        /// either of them.
        /// </summary>
        public override void ExecuteUserConnector(string path)
        {
            CommonLogic = new CommonLogic(this);
        }

        #region Ticker
        /// <summary>
        /// Blocks on the async ticker fetch. The sort label is chosen by class code: a ticker with
        /// ClassCode "FTX (spot)" and BaseActive "BTC" is labelled "BTC (spot)", and any other
        /// class code gives "BTC (future)".
        /// </summary>
        private void SetTicker()
        {
            var t = PublicFTXWrapper.GetAllTickersAsync().GetAwaiter().GetResult().ToList();
            if (t.Any())
            {
                foreach (var s in t)
                {
                    AddSortInst(s, s.ClassCode == $"FTX ({TypeMarket.spot})" ? $"{s.BaseActive} ({TypeMarket.spot})" : $"{s.BaseActive} ({TypeMarket.future})", true);
                }
            }
            else
            {
                // When the exchange returns no tickers, only this message is raised; Work
                // continues with the rest of its pass.
                BaseMon.Raise_OnSomething($"FTX SetTicker: не удалось получить инструменты", false);
            }
        }
        #endregion

        #region Connect
        /// <summary>
        /// Returns true as soon as the accounts are collected and the timer is started. The real
        /// subscription and the IsConnect change happen later in Work.
        /// </summary>
        public override bool Connect()
        {
            _isConnectorPrivate = false;
            IsConnect = false;

            // A Disconnect whose worker pass has not run yet is finished here synchronously, so
            // old subscriptions and accounts do not survive into this connection.
            if (unSubscribe)
            {
                unSubscribe = false;
                Task.Run(() => PublicFTXWrapper.UnsubscribeAll()).GetAwaiter().GetResult();
                _dictionaryConnectors = new Dictionary<ConnectorFTX, FTXWrapper>();
            }

            var type = TypeMarket.spot;

            foreach (var terminalInfo in ListTerminalInfo)
            {
                if (terminalInfo.IsUse)
                {
                    terminalInfo.IsConnect = true;
                    terminalInfo.Comment = "";
                    SetColor(terminalInfo);

                    var tInfo = terminalInfo as TerminalInfo;
                    // Only the "Public key" entry triggers account creation. The other settings
                    // are then fetched by name with First, which throws when a name is absent.
                    foreach (var sett in tInfo.UserConSettings)
                    {
                        if (sett.NameParam == "Public key")
                        {
                            if (!string.IsNullOrEmpty(sett.ValueString))
                            {
                                // Replaced per terminal, so each terminal keeps exactly the one
                                // account pair added below.
                                terminalInfo.AccountsPairs = new System.Collections.ObjectModel.ObservableCollection<AccountsPair>();

                                terminalInfo.AccountsString = terminalInfo.Name + " (" + sett.ValueString + ")";

                                var p = (terminalInfo as TerminalInfo).UserConSettings.First(a => a.NameParam == "Public key").ValueString;
                                var s = (terminalInfo as TerminalInfo).UserConSettings.First(a => a.NameParam == "Secret key").ValueString;
                                var c = (terminalInfo as TerminalInfo).UserConSettings.First(a => a.NameParam == "Тип счета").ValueString;
                                var f = (terminalInfo as TerminalInfo).UserConSettings.First(a => a.NameParam == "Режим работы коннектора").ValueString;
                                _isPostOnly = (terminalInfo as TerminalInfo).UserConSettings.First(a => a.NameParam == "Только лимитные").ValueBool;

                                if (f != "Публичный")
                                {
                                    _isConnectorPrivate = (terminalInfo as TerminalInfo).UserConSettings.First(a => a.NameParam == "Режим работы коннектора").ValueString == "Публичный и приватный";
                                }                             

                                // Reset for every terminal, so one terminal's futures choice does
                                // not carry over to the next.
                                type = TypeMarket.spot;
                                if (c.Equals(CryptoMarketType.Spot.ToString())) type = TypeMarket.spot;
                                if (c.Equals(CryptoMarketType.Futures.ToString())) type = TypeMarket.future;


                                // Keys are ConnectorFTX instances without custom equality, so each
                                // Connect adds new entries; the dictionary is only reset on
                                // unsubscribe.
                                _dictionaryConnectors.Add(new ConnectorFTX
                                {
                                    NameConnector = terminalInfo.Name,
                                    IsPostOnly = _isPostOnly,
                                    IsPrivateConnect = _isConnectorPrivate,
                                    Key = p,
                                    SecretKey = s,
                                    Market = type
                                }, new FTXWrapper(p, s, type, this));

                                // The public key is stored as Account and the secret as
                                // ClientCode. TransactionOrder compares exactly these two values
                                // to find the wrapper.
                                terminalInfo.AccountsPairs.Add(new AccountsPair
                                {
                                    Account = p,
                                    ClientCode = s,
                                    AccountClientCode = NameExchange + ": " + terminalInfo.Name + " (" + sett.ValueString + ")"
                                });
                            }
                        }
                    }
                }
            }

            // Makes the first Work pass after this Connect run the initial subscriptions.
            _connected = false;
            woker = new BackgroundWorker();
            woker.DoWork += Work;
            
            var miliseconds = 2000;

            // Each tick starts Work only if the worker is idle, so a slow pass delays the next one
            // rather than running alongside it.
            _dsTimer.Interval = TimeSpan.FromMilliseconds(miliseconds);
            _dsTimer.Start();
            _dsTimer.Tick += _dsTimer_Tick;
            return true;
        }

        public void _dsTimer_Tick(object sender, EventArgs args)
        {
            if (!woker.IsBusy)
            {
                woker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Each pass runs these steps in order: a pending unsubscribe, the first-pass setup, queued
        /// symbol changes, reloads after reconnect, throttled balance and position polls, candle
        /// checks, and finally the one-time connected notification. An exception from any step
        /// skips the steps after it.
        /// </summary>
        private void Work(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (unSubscribe)
                {
                    // Stopping the timer ends the passes until Connect starts it again.
                    _dsTimer.Stop();
                    unSubscribe = false;
                    PublicFTXWrapper.UnsubscribeAll().GetAwaiter().GetResult();
                    _dictionaryConnectors = new Dictionary<ConnectorFTX, FTXWrapper>();
                    return;
                }
                if (!_connected)
                {
                    // Set before the setup runs, so a setup that throws is not repeated on later
                    // ticks.
                    _connected = true;
                    // Tickers are skipped only when both lost-connection flags on the public
                    // socket are set.
                    if (!(PublicFTXWrapper._fTXSocket.LostConnectionFilledOrders && PublicFTXWrapper._fTXSocket.LostConnectionUpdateOrders))
                    {
                        SetTicker();
                    }
                    BaseMon.Raise_OnSomething($"Загружаем котировки", false);

                    // This local list hides the tasks property inside this block, so these setup
                    // tasks are waited on here and never mixed with the polling tasks below.
                    var tasks = new List<Task>();

                    tasks.Add(Task.Run(() => 
                    {
                        PublicFTXWrapper.SubscribeToPublicChannels(AvalibleInstruments);
                    }));

                    // For each private account, the private subscription and the user-data load
                    // run in parallel with the public subscription. WaitAll rethrows any failure
                    // as an AggregateException, which the catch below handles.
                    foreach (var connector in _dictionaryConnectors)
                    {
                        if (connector.Key.IsPrivateConnect)
                        {
                            tasks.Add(Task.Run(() =>
                            {
                                connector.Value.SubscribePrivate();
                            }));
                            tasks.Add(Task.Run(() =>
                            {
                                connector.Value.GetUserData();
                            }));
                        }
                    }
                    
                    Task.WaitAll(tasks.ToArray());
                }

                //Добавляем и удаляем тикеры по которым нужно получать данные
                if (deletedSymbols.Any())
                {
                    // Replacing the list instead of clearing it leaves any list captured by the
                    // event handler untouched.
                    PublicFTXWrapper.UnSubscribePublicChannel(deletedSymbols);
                    deletedSymbols = new List<AvalibleInstrumentsModel>();
                }
                if (addedSymbols.Any())
                {
                    PublicFTXWrapper.SubscribeToPublicChannels(addedSymbols);
                    addedSymbols = new List<AvalibleInstrumentsModel>();
                }


                // Once the socket reports that either order stream has reconnected, orders and
                // trades are reloaded. All four flags are then cleared so the reload runs only
                // once per reconnect.
                foreach (var connector in _dictionaryConnectors)
                {
                    if (connector.Value._fTXSocket.ReconnectEndFilledOrders || connector.Value._fTXSocket.ReconnectEndUpdateOrders)
                    {
                        tasksReconnected.Add(Task.Run(() =>
                        {
                            connector.Value.GetUserData();
                            connector.Value._fTXSocket.LostConnectionFilledOrders = false;
                            connector.Value._fTXSocket.LostConnectionUpdateOrders = false;
                            connector.Value._fTXSocket.ReconnectEndFilledOrders = false;
                            connector.Value._fTXSocket.ReconnectEndUpdateOrders = false;
                            BaseMon.Raise_OnSomething($"FTX {connector.Key.NameConnector}: Подгрузили ордера и сделки", false);
                        }));
                    }

                }
                
                if (tasksReconnected.Any())
                {
                    Task.WaitAll(tasksReconnected.ToArray());
                    tasksReconnected = new List<Task>();
                }

                // The next allowed time is set after the fetch finishes. If a balance fetch
                // finishes at t, the next time is t+5 s, so the ticks near t+2 and t+4 skip it and
                // the tick near t+6 fetches again.
                foreach (var connector in _dictionaryConnectors)
                {
                    if (connector.Key.IsPrivateConnect)
                    {
                        if (connector.Value.UpdateTimeBalance <= DateTime.UtcNow)
                        {
                            tasks.Add(Task.Run(() =>
                            {
                                connector.Value.GetBalancesAsync().GetAwaiter().GetResult();
                                connector.Value.UpdateTimeBalance = DateTime.UtcNow.AddSeconds(5); // обновлять не чаще одного раза в 5 секунд.

                            }));

                        }

                        if (connector.Value.UpdateTimePosition <= DateTime.UtcNow)
                        {
                            tasks.Add(Task.Run(() =>
                            {
                                connector.Value.GetOpenPositionAsync().GetAwaiter().GetResult();
                                connector.Value.UpdateTimePosition = DateTime.UtcNow.AddSeconds(2); // обновлять не чаще одного раза в 2 секунд.
                            }));
                        }
                    }
                }
                if (tasks.Any())
                {
                    Task.WaitAll(tasks.ToArray());
                    tasks = new List<Task>();
                }

                CheckLoadCandleForRobot();

                // Runs once per connection: the first pass that gets here with the public socket
                // not flagged as lost raises the connected state. Clearing SendMes lets a later
                // failure be reported again.
                if (!IsConnect)
                {
                    if (!(PublicFTXWrapper._fTXSocket.LostConnectionFilledOrders && PublicFTXWrapper._fTXSocket.LostConnectionUpdateOrders))
                    {
                        IsConnect = true;

                        IsLoad = true;
                        BaseMon.Raise_OnSomething(String.Format("Загрузка данных с {0} завершена", NameExchange), false);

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
                        CommonLogic._commonFunction.Alert(EnumNotice.Connect, null);
                    }
                }
                
            }
            catch (Exception ex)
            {
                // The timer keeps running, so the next tick retries the pass.
                ConnectError(ex);
            }
        }

        /// <summary>
        /// Reports only the first error until SendMes is cleared by a successful connection or by
        /// Disconnect. When the connector was connected, it also marks the used terminals
        /// disconnected and sends one disconnect alert.
        /// </summary>
        private void ConnectError(Exception ex)
        {
            if (!SendMes)
            {
                BaseMon.Raise_OnSomething($"{NameExchange}. Ошибка: {ex.Message}", false);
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
                    CommonLogic._commonFunction.Alert(EnumNotice.Disconnect, null);
                    IsConnect = false;
                }

                SendMes = true;
            }
        }
        #endregion

        #region Disconnect
        /// <summary>
        /// Only sets flags; the worker performs the unsubscribe on its next timer tick, or Connect if
        /// that comes first.
        /// </summary>
        public override void Disconnect()
        {
            // The disconnect alert is sent only if at least one used terminal was marked
            // connected.
            var flag = false;
            foreach (var terminalInfo in ListTerminalInfo)
            {
                if (terminalInfo.IsUse)
                {
                    if (terminalInfo.IsConnect)
                    {
                        flag = true;
                    }
                    terminalInfo.IsConnect = false;
                    SetColor(terminalInfo);
                }
            }
            BaseMon.Raise_ConnectionResultEvent();
            if (flag)
            {
                CommonLogic._commonFunction.Alert(EnumNotice.Disconnect, null);
            }
            IsConnect = false;
            IsLoad = false;
            SendMes = false;
            Error = "";

            unSubscribe = true;
            _connected = false;
        }
        #endregion

        #region TransactionOrder

        /// <summary>
        /// Checks accounts in dictionary order and acts on the first key pair that matches. A new
        /// order returns the generated id, such as "FTX-&lt;ticks&gt;-0" for the first order. A
        /// cancel, or a transaction with no matching account, returns "0".
        /// </summary>
        public override string TransactionOrder(Adapter.Model.ParamOfTransactionModel paramOfTransaction)
        {
            CalcTransaction(_curTerminal);
            
            foreach (var connector in _dictionaryConnectors)
            {
                if (connector.Key.Key == paramOfTransaction.Account && connector.Key.SecretKey == paramOfTransaction.ClientCode)
                {
                    if (paramOfTransaction.TypeOrder == EnumTypeTransaction.NewOrder)
                    {
                        var orderSide = paramOfTransaction.Operation == EnumOperation.Sell ? OrderSide.Sell : OrderSide.Buy;
                        // Ticks come from UTC now, and the counter separates ids made within the
                        // same tick.
                        string orderExemplarNumber = $"FTX-{DateTime.UtcNow.Ticks}-{_counterTransaction}";
                        if (!paramOfTransaction.IsMarketOrder)
                        {
                            // The account's post-only setting decides whether a limit order goes
                            // out with the extra post-only argument. Market orders below are sent
                            // without a price.
                            if (!connector.Key.IsPostOnly)
                            {
                                // The task returned by PlaceOrderAsync is not awaited, so the id
                                // is returned before the exchange has answered.
                                connector.Value.PlaceOrderAsync(paramOfTransaction.Symbol, orderSide, OrderType.Limit, Convert.ToDecimal(paramOfTransaction.Quantity), orderExemplarNumber, Convert.ToDecimal(paramOfTransaction.Price));
                            }
                            else
                            {
                                connector.Value.PlaceOrderAsync(paramOfTransaction.Symbol, orderSide, OrderType.Limit, Convert.ToDecimal(paramOfTransaction.Quantity), orderExemplarNumber, Convert.ToDecimal(paramOfTransaction.Price), true);
                            }
                        }

                        if (paramOfTransaction.IsMarketOrder)
                        {
                            connector.Value.PlaceOrderAsync(paramOfTransaction.Symbol, orderSide, OrderType.Market, Convert.ToDecimal(paramOfTransaction.Quantity), orderExemplarNumber);
                        }

                        _counterTransaction++;
                        
                        return orderExemplarNumber;
                    }
                    if (paramOfTransaction.TypeOrder == EnumTypeTransaction.KillOrder)
                    {
                        // The order number is converted to Int64 before the cancel is sent.
                        connector.Value.CancelOrderAsync(Convert.ToInt64(paramOfTransaction.OrderNumberForKill));
                    }
                }

            }

            
            
            return "0";
        }
        #endregion

        #region GetServerTIme
        /// <summary>
        /// Computed locally as UTC now plus _difTime seconds. With _difTime = 1.5 the result is 1.5
        /// s ahead of the local UTC clock.
        /// </summary>
        public override DateTime GetServerTime()
        {
            TimeServer = DateTime.UtcNow.AddSeconds(_difTime);
            return TimeServer;
        }
        #endregion

        #region SupplyDataFunc

        /// <summary>
        /// Empty: no symbols are prepared for data supply.
        /// </summary>
        public override void GetSymbolsSupplyData()
        {

        }

        /// <summary>
        /// Builds a new list of eight timeframes on every call.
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
                                            EnumTimeFrameDownLoad.Hour2,
                                            EnumTimeFrameDownLoad.Hour4,
                                            EnumTimeFrameDownLoad.Day
                                        };
        }

        /// <summary>
        /// Blocks until the public wrapper returns the candles. The deep and instr arguments are
        /// not used.
        /// </summary>
        public override Candles GetHistoryData(AvalibleInstrumentsModel symbol, EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd, int deep, ForeignInstrumentModel instr = null)
        {
            return PublicFTXWrapper.GetHistoryKlinesAsync(symbol, timeFrame, dateStart, dateEnd).GetAwaiter().GetResult();
        }

        #endregion

        public string NameExchange = "FTX";

        /// <summary>
        /// Work adds reload and polling tasks to these lists, waits on them, then replaces each
        /// list with an empty one.
        /// </summary>
        private List<Task> tasksReconnected { get; set; } = new List<Task>();
        private List<Task> tasks { get; set; } = new List<Task>();

        /// <summary>
        /// DispatcherTimer raises Tick on the dispatcher of the thread that created it; Work itself
        /// runs on the BackgroundWorker.
        /// </summary>
        private DispatcherTimer _dsTimer = new DispatcherTimer();

        #region UpdateGlass
        /// <summary>
        /// Depth follows the bid count only: 12 or fewer gives 10, 13 to 42 gives 20, 43 to 92
        /// gives 50, and more gives 100. For 30 bids the depth is 20.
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
            var v = true;
            for (var i = 0; i < _glasses.Count; i++)
            {
                var g = _glasses[i];

                // A stored glass keeps its own depth and its own quotation objects; new values are
                // copied into them. With a stored depth of 20, five incoming bids fill levels 0 to
                // 4 and zero levels 5 to 19, and asks beyond level 19 are dropped.
                if (glass.Symbol == g.Symbol)
                {
                    var s = "";
                    var sa = "";
                    v = false;
                    for (var y = 0; y < g.Deep; y++)
                    {
                        if (y < glass.QuotationsBuy.Count)
                        {
                            (g.QuotationsBuy[y] as GlassQuotation).Qty = glass.QuotationsBuy[y].Qty;
                            (g.QuotationsBuy[y] as GlassQuotation).Price = glass.QuotationsBuy[y].Price;
                            (g.QuotationsBuy[y] as GlassQuotation).IsBuy = true;
                        }
                        else
                        {
                            (g.QuotationsBuy[y] as GlassQuotation).Qty = 0;
                            (g.QuotationsBuy[y] as GlassQuotation).Price = 0;
                            (g.QuotationsBuy[y] as GlassQuotation).IsBuy = true;
                        }



                        if (y < glass.QuotationsSell.Count)
                        {
                            (g.QuotationsSell[y] as GlassQuotation).Qty = glass.QuotationsSell[y].Qty;
                            (g.QuotationsSell[y] as GlassQuotation).Price = glass.QuotationsSell[y].Price;
                        }
                        else
                        {
                            (g.QuotationsSell[y] as GlassQuotation).Qty = 0;
                            (g.QuotationsSell[y] as GlassQuotation).Price = 0;
                        }

                        s += g.QuotationsBuy[y].Qty + ";" + g.QuotationsBuy[y].Price + "|";
                        sa += g.QuotationsSell[y].Qty + ";" + g.QuotationsSell[y].Price + "|";
                    }

                }
            }
            // A first glass for a symbol is padded with empty quotations up to its depth. That
            // padding is what lets later updates index every level up to Deep.
            if (v)
            {
                for (var l = glass.QuotationsBuy.Count; l < glass.Deep; l++)
                {
                    glass.QuotationsBuy.Add(new GlassQuotation());
                }
                for (var l = glass.QuotationsSell.Count; l < glass.Deep; l++)
                {
                    glass.QuotationsSell.Add(new GlassQuotation());
                }
                _glasses.Add(glass);
                dataStorage.AddGlass(MainDispatcher, glass);
            }
        }
        #endregion
        /// <summary>
        /// Cleared when the connection succeeds and on Disconnect; ConnectError copies it into each
        /// terminal's comment.
        /// </summary>
        public string Error = "";

        /// <summary>
        /// Error-report latch. While it is true, ConnectError stays silent.
        /// </summary>
        public bool SendMes = false;

        /// <summary>
        /// Holds at most one glass per symbol, because a glass is added only when none with the
        /// same symbol matched.
        /// </summary>
        private List<Glass> _glasses = new List<Glass>();

        /// <summary>
        /// Offset in seconds that GetServerTime adds to local UTC.
        /// </summary>
        public double _difTime = 0;

        int count = 0;
    }
}
