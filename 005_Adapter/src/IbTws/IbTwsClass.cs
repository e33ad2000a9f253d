/*
 * Connects the program to an Interactive Brokers TWS terminal through the IBApi socket client,
 * then requests contract details, quotes, account data, orders, positions and historical candles,
 * and places or cancels orders. Connect reads the active TerminalInfo settings, opens the socket
 * and starts a background thread that pumps EReader messages. It also starts a one-second
 * DispatcherTimer whose tick runs Work on a BackgroundWorker to watch for a TWS restart. Every
 * socket request takes a fresh id from _eWrapper.NextOrderId, so replies can be matched to it.
 * Most requests first pass through CheckLimit, which keeps fewer than 40 calls in any one second.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Adapter.IbTws.Model;
using Adapter.IbTws.SettingsIbTws;
using Adapter.IbTws.SettingsIbTws.ConfigIbTws;
using Adapter.Logic;
using Adapter.Model;
using IBApi;
using ScriptSolution.Model;
using BelbeNor;
using BelbeNor.Config;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Terminals;
using BelbeNor.Table;
using BelbeNor.UserConnector;
using PRIVALIN.Resources;
#pragma warning disable 1998
#pragma warning disable 618

namespace Adapter.IbTws
{
    public class IbTwsClass : AbstractTerminal
    {
        internal DataIbTws DataProvider;
        /// <summary>
        /// Holds this same instance; the constructor hands it to the wrapper, data provider, common
        /// logic and history helpers so they can call back into the adapter.
        /// </summary>
        public IbTwsClass StaticIbTws;
        private EWrapperImpl _eWrapper;
        /// <summary>
        /// Created anew on each Connect; the timer tick uses it, so a tick that arrives before
        /// Connect has run would find it null.
        /// </summary>
        private BackgroundWorker woker;
        /// <summary>
        /// Counts real-time bar subscriptions made in SetMarketData; nothing in this class lowers
        /// it, so at most 59 such requests go out through it.
        /// </summary>
        private int _countTickReques;
        /// <summary>
        /// Instruments whose one-minute history Work requests again as each new server minute
        /// starts; SetMarketData replaces the list with an empty one when it runs the
        /// per-instrument pass.
        /// </summary>
        private List<TimeFrame1MinRequestModel> _listTf1Request;
        /// <summary>
        /// Incremented on each repeated history request in Work; once it reaches 40, Work stops
        /// sending more.
        /// </summary>
        public int CountRequestHistory;
        /// <summary>
        /// Start time of the running "tws" process as last seen by Work; its default value (year 1)
        /// means nothing has been recorded yet.
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// Cursor for GetHistoryData and CheckDuration: the last day covered by the current history
        /// chunk.
        /// </summary>
        private DateTime _timeEnd = default(DateTime);
        /// <summary>
        /// Set by Work when the TWS process start time changes after one was already recorded;
        /// cleared when the reconnect begins.
        /// </summary>
        private bool _isReconnect;
        /// <summary>
        /// ReceiveData setting read in Connect; when on, SetMarketData also requests real-time bars
        /// and Work sends no repeated history requests.
        /// </summary>
        private bool _regimCandle;
        /// <summary>
        /// ReceiveQuotesBySubscription and ReceiveQuotesByPosition settings, both read in Connect;
        /// position mode skips the per-instrument requests and makes SubscribeContract do nothing.
        /// </summary>
        public bool _regimSecurityBySubScritpion;
        public bool _regimSecurityByPosition;
        /// <summary>
        /// Fires every second once Connect starts it; each tick runs Work on the worker.
        /// </summary>
        private readonly DispatcherTimer _dsTimer = new();

        /// <summary>
        /// Days still to download in GetHistoryData; CheckDuration subtracts each chunk from it
        /// until it reaches 0.
        /// </summary>
        private int _curDeep;
        /// <summary>
        /// Times of recent socket calls, oldest first, kept by CheckLimit.
        /// </summary>
        private List<DateTime> _listDateTimes = new();
        /// <summary>
        /// Symbols already subscribed by SubscribeContract, so each is requested once per
        /// connection; Connect resets it.
        /// </summary>
        private List<string> _symbols = new();

        internal ObservableCollection<ForeignInstrumentModel> ForeignInstruments = new();

        internal string PathSaveSettings;

        /// <summary>
        /// The first TerminalInfo with IsUse set, chosen by Connect; Work and Disconnect read its
        /// settings and Comment.
        /// </summary>
        public TerminalInfo _ibTwsItem = new();

        private HistoryIbTws _history;

        /// <summary>
        /// The order matters: this instance must exist as StaticIbTws before the wrapper, data
        /// provider, common logic and history helpers are built around it.
        /// </summary>
        public IbTwsClass(string path)
        {
            UserConSetting = CreateUserConSetting();
            IsCommonTerminl = true;
            PathSaveSettings = path;

            StaticIbTws = this;

            _eWrapper = new EWrapperImpl(StaticIbTws);

            DataProvider = new DataIbTws(StaticIbTws);

            CommonLogic = new CommonLogic(StaticIbTws);

            _history = new HistoryIbTws(StaticIbTws, path);

            IsSupplyData = true;

            NotCalcPing = true;

            NameUserAdapter = CfgBelbeNor.AdapterIbTws;
        }

        public override List<SettingUserCon> GetUserConSetting()
        {
            return CreateUserConSetting();
        }

        /// <summary>
        /// Builds the six user settings with their defaults. Connect and Work find them again by
        /// NameControl with First, which throws if a key is missing, so the NameControl strings
        /// must stay the same in both places.
        /// </summary>
        private List<SettingUserCon> CreateUserConSetting()
        {
            var setting = new List<SettingUserCon>();

            var userCon = new SettingUserCon
            {
                Description = LanguageModel.GetString(LanguageIBTWSKeys.IpAddressKey),
                NameParam = LanguageModel.GetString(LanguageIBTWSKeys.IpAddressKey),
                NameControl = "IpAdress",
                IsStirng = true,
                ValueString = "127.0.0.1"
            };
            setting.Add(userCon);
            userCon = new SettingUserCon
            {
                Description = LanguageModel.GetString(LanguageIBTWSKeys.PortKey),
                NameParam = LanguageModel.GetString(LanguageIBTWSKeys.PortKey),
                NameControl = "Port",
                IsDigit = true,
                ValueDigit = 7496
            };
            setting.Add(userCon);
            userCon = new SettingUserCon
            {
                Description = LanguageModel.GetString(LanguageIBTWSKeys.DescriptionMainSessionKey),
                NameParam = LanguageModel.GetString(LanguageIBTWSKeys.MainSessionKey),
                NameControl = "OnlyBaseSession",
                IsBool = true,
                ValueBool = true
            };
            setting.Add(userCon);
            userCon = new SettingUserCon
            {
                Description = LanguageModel.GetString(LanguageIBTWSKeys.DescriptionReceiveDataKey),
                NameParam = LanguageModel.GetString(LanguageIBTWSKeys.ReceiveDataKey),
                NameControl = "ReceiveData",
                IsBool = true,
                ValueBool = false
            };
            setting.Add(userCon);
            userCon = new SettingUserCon
            {
                Description = LanguageModel.GetString(LanguageIBTWSKeys.DescriptionReceiveQuotesKey),
                NameParam = LanguageModel.GetString(LanguageIBTWSKeys.ReceiveQuotesKey),
                NameControl = "ReceiveQuotesBySubscription",
                IsBool = true
            };
            setting.Add(userCon);
            userCon = new SettingUserCon
            {
                Description = LanguageModel.GetString(LanguageIBTWSKeys.DescriptionReceiveQuotesByPositionKey),
                NameParam = LanguageModel.GetString(LanguageIBTWSKeys.ReceiveQuotesByPositionKey),
                NameControl = "ReceiveQuotesByPosition",
                IsBool = true,
                ValueBool = false
            };
            setting.Add(userCon);
            return setting;
        }

        /// <summary>
        /// Starts a Work pass only when the previous one has finished, so passes never overlap even
        /// if one takes longer than the one-second interval.
        /// </summary>
        public void _dsTimer_Tick(object sender, EventArgs args)
        {
            if (!woker.IsBusy)
                woker.RunWorkerAsync();
        }

        public void SetForeignInstruments(ObservableCollection<ForeignInstrumentModel> instrument)
        {
            ForeignInstruments = instrument;
        }

        /// <summary>
        /// Records the call time, then spins on the calling thread while 40 or more times are
        /// stored, dropping the oldest one only once it is over a second old. For example, with 40
        /// calls stored and the oldest half a second old, the loop waits about half a second before
        /// the count falls to 39 and the caller goes on.
        /// </summary>
        private void CheckLimit()
        {
            _listDateTimes.Add(DateTime.Now);
            while (_listDateTimes.Count >= 40)
            {
                if (_listDateTimes[0].AddSeconds(1) < DateTime.Now)
                    _listDateTimes.RemoveAt(0);
            }
        }

        /// <summary>
        /// Sends the startup requests after a connection. Unless position mode is on, each foreign
        /// instrument gets a new id, saved in instr.Id so replies can be traced back to it, plus a
        /// contract-details request. Without supplied data, it also gets a market-data request and,
        /// in candle mode, real-time bars. Account-wide requests follow in every mode.
        /// </summary>
        internal void SetMarketData()
        {
            BaseMon.Raise_OnSomething("Началась загрузка данных");
            _eWrapper.ClientSocket.reqMarketDataType(2);

            Contract contact;
            int indexReq;
            if (!_regimSecurityByPosition)
            {
                // A second market data type is set only when neither quote mode is on; it replaces
                // the type set just above.
                if (!_regimSecurityBySubScritpion)
                    _eWrapper.ClientSocket.reqMarketDataType(4);

                MainSettings.IsUpdateForeignInst = true;
                _listTf1Request = new List<TimeFrame1MinRequestModel>();
                foreach (var instr in ForeignInstruments)
                {
                    contact = new Contract
                    {
                        Symbol = instr.Symbol,
                        Currency = instr.Currency,
                        SecType = instr.TypeInstrument,
                        Exchange = instr.Exchange,
                        PrimaryExch = instr.PrimaryExchange,
                        LastTradeDateOrContractMonth = instr.DateExpire
                    };
                    // A multiplier is put on the contract only when the instrument has one.
                    if (!string.IsNullOrEmpty(instr.Multiplier))
                        contact.Multiplier = instr.Multiplier.ToString();
                    indexReq = ++_eWrapper.NextOrderId;
                    instr.Id = indexReq;
                    instr.IsTickRequest = false;
                    CheckLimit();
                    _eWrapper.ClientSocket.reqContractDetails(indexReq, contact);
                    // With supplied data in use, only contract details are requested; no quotes or
                    // bars.
                    if (IsUseSuppliesData)
                        continue;
                    CheckLimit();
                    _eWrapper.ClientSocket.reqMktData(indexReq, contact, "233", false,
                        GetFakeParameters(56));
                    // Real-time bars use a second new id, separate from the quote id, and are
                    // requested as 5-second TRADES bars.
                    if (_countTickReques < 59 && _regimCandle)
                    {
                        CheckLimit();
                        _countTickReques++;
                        indexReq = ++_eWrapper.NextOrderId;
                        _eWrapper.ClientSocket.reqRealTimeBars(indexReq, contact, 5, "TRADES", true, null);
                        StaticIbTws.BaseMon.Raise_OnSomething("Запрос информации о изменении баров в реальном времени: " +
                                                              contact.Symbol + ", id запроса=" + indexReq);
                    }
                }
            }

            CheckLimit();
            // Executions, open orders, managed accounts, auto-open orders and the account summary
            // are requested in every mode. Summary and executions each take a fresh id.
            _eWrapper.ClientSocket.reqExecutions(++_eWrapper.NextOrderId, new ExecutionFilter());
            CheckLimit();
            _eWrapper.ClientSocket.reqOpenOrders();
            CheckLimit();
            _eWrapper.ClientSocket.reqManagedAccts();
            CheckLimit();
            _eWrapper.ClientSocket.reqAutoOpenOrders(true);
            CheckLimit();
            _eWrapper.ClientSocket.reqAccountSummary(++_eWrapper.NextOrderId, "All", AccountSummaryTags.GetAllTags());
            // Account updates are requested for each account already held in
            // DataProvider.AccountList; an empty list sends none.
            for (var i = 0; i < DataProvider.AccountList.Count; i++)
            {
                CheckLimit();
                _eWrapper.ClientSocket.reqAccountUpdates(true, DataProvider.AccountList[i]);
            }

            CheckLimit();
            _eWrapper.ClientSocket.reqPositions();
            BaseMon.Raise_OnSomething("Загрузка данных завершена");
        }

        /// <summary>
        /// Adds a contract to the quote table and subscribes to it once per connection. In position
        /// mode it returns at once, and a symbol already in _symbols is skipped.
        /// </summary>
        public void SubscribeContract(Contract contract)
        {
            if (_regimSecurityByPosition)
                return;
            for (var i = _symbols.Count - 1; i >= 0; i--)
            {
                if (contract.Symbol == _symbols[i])
                    return;
            }

            _symbols.Add(contract.Symbol);
            var indexReq = ++_eWrapper.NextOrderId;
            var security = new SecurityIbTwsModel();
            security.Id = indexReq;
            security.Symbol = contract.Symbol;
            security.TypeInstrument = contract.SecType;
            security.Currency = contract.Currency;
            if (string.IsNullOrEmpty(security.ClassCode))
                security.ClassCode = contract.Exchange;

            // An existing table row with the same symbol takes the new id, so incoming quotes for
            // this request reach that row; the search stops at the last-added match.
            for (var i = BaseTable.CurrentParamModelList.Count - 1; i >= 0; i--)
            {
                if (contract.Symbol == BaseTable.CurrentParamModelList[i].Symbol)
                {
                    if (BaseTable.CurrentParamModelList[i] is SecurityIbTwsModel ibModel)
                        ibModel.Id = indexReq;
                    break;
                }
            }

            // A contract with no exchange is sent as SMART, and the new row's ClassCode ends as
            // SMART whatever the contract's exchange was.
            if (string.IsNullOrEmpty(contract.Exchange))
                contract.Exchange = "SMART";
            security.ClassCode = "SMART";
            BaseMon.Raise_AddCurrentTable(security, this);

            // Details and market data share the id that was also stored on the row.
            _eWrapper.ClientSocket.reqContractDetails(indexReq, contract);
            _eWrapper.ClientSocket.reqMktData(indexReq, contract, "233", false,
                GetFakeParameters(56));
        }

        /// <summary>
        /// Runs on the worker thread once per timer tick. When it sees a new "tws" start time after
        /// one has been recorded, it flags a reconnect. While disconnected, it waits until that
        /// process has run for more than 5 minutes, then builds a new wrapper and calls Connect.
        /// While connected, it re-requests one-minute history for each tracked instrument.
        /// </summary>
        private void Work(object sender, DoWorkEventArgs e)
        {
            var processes = Process.GetProcessesByName("tws");
            if (processes.Length != 0 && _startTime != processes[0].StartTime)
            {
                // The first sighting only records the start time; a later change marks a restart.
                if (_startTime.Year > 1)
                    _isReconnect = true;
                _startTime = processes[0].StartTime;
            }

            if (!IsConnect)
            {
                if (_isReconnect && _startTime.AddMinutes(5) < DateTime.Now)
                {
                    BaseMon.Raise_OnSomething("TWS перезагрузился. Запущен процесс переподключения.");
                    _isReconnect = false;
                    _eWrapper = new EWrapperImpl(StaticIbTws);
                    Connect();
                }
                return;
            }

            try
            {
                // Repeated requests stop in candle mode and once 40 history requests have been
                // counted.
                if (_regimCandle || CountRequestHistory >= 40)
                    return;

                for (var i = 0; i < _listTf1Request.Count; i++)
                {
                    // An entry is re-requested only when the server time is later and in a
                    // different minute field. For example, last request 10:05:30 and server
                    // 10:05:50 is skipped, and server 10:06:02 sends a request.
                    if (_listTf1Request[i].LastTimeRequest >= TimeServer)
                        continue;
                    if (_listTf1Request[i].LastTimeRequest.Minute == TimeServer.Minute)
                        continue;
                    _listTf1Request[i].LastTimeRequest = TimeServer;
                    _listTf1Request[i].Candle.IdRequest = ++_eWrapper.NextOrderId;
                    CheckLimit();
                    // The end time is "yyyyMMdd 23:59:59", with the year taken from the current
                    // clock and the month and day taken from two minutes after the new request
                    // time, zero-padded to two digits.
                    var time = _listTf1Request[i].LastTimeRequest.AddMinutes(2);
                    var queryTime = $"{DateTime.Now.Year}{(time.Month <= 9 ? "0" + time.Month : time.Month.ToString())}{(time.Day <= 9 ? "0" + time.Day : time.Day.ToString())} 23:59:59";

                    // Asks for one day of 1-minute TRADES bars. The session flag passed is 0 when
                    // the OnlyBaseSession setting is on and 1 when it is off.
                    _eWrapper.ClientSocket.reqHistoricalData(_listTf1Request[i].Candle.IdRequest,
                        _listTf1Request[i].ContractSymbol, queryTime, "1 D",
                        "1 min", "TRADES",
                        (_ibTwsItem.UserConSettings.First(a => a.NameControl == "OnlyBaseSession").ValueBool
                                ? 0
                                : 1),
                        1,
                        GetFakeParameters(4));
                    CountRequestHistory++;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds an IB contract from a table security. It first copies the security's own fields,
        /// then uses the first foreign instrument that matches. A match needs the same symbol, or,
        /// for a FUT, a base asset equal to the instrument symbol and the same selected expiry
        /// date. Currency, type and ClassCode equal to PrimaryExchange must match as well. With no
        /// match, the contract keeps the security's own fields.
        /// </summary>
        private Contract GetContract(ISecurity sec)
        {
            var contract = new Contract();
            if (sec is SecurityIbTwsModel security)
            {
                contract.Symbol = security.Symbol;
                contract.Currency = security.Currency;
                contract.SecType = security.TypeInstrument;
                contract.Exchange = security.ClassCode;
                for (var i = 0; i < ForeignInstruments.Count; i++)
                {
                    var instrument = ForeignInstruments[i];
                    if (security.Symbol != instrument.Symbol)
                    {

                        if (security.TypeInstrument != "FUT" || security.BaseActive != instrument.Symbol)
                            continue;
                        if (sec.DateExpire.Date != instrument.DateSelectExpire.Date)
                            continue;
                    }
                    if (security.Currency != instrument.Currency || security.TypeInstrument != instrument.TypeInstrument || security.ClassCode != instrument.PrimaryExchange)
                        continue;
                    contract.Exchange = instrument.Exchange;
                    contract.PrimaryExch = instrument.PrimaryExchange;
                    // A matched future is sent under its base symbol with the instrument's expiry
                    // string.
                    if (security.TypeInstrument == "FUT")
                    {
                        contract.Symbol = security.BaseActive;
                        contract.LastTradeDateOrContractMonth = instrument.DateExpire;
                    }
                    break;
                }
            }

            return contract;
        }

        /// <summary>
        /// Builds numParams pairs named "tag0", "tag1" and so on, each with its index as value; for
        /// example, 2 gives ("tag0","0") and ("tag1","1").
        /// </summary>
        private List<TagValue> GetFakeParameters(int numParams)
        {
            var tagvalues = new List<TagValue>();
            for (var i = 0; i < numParams; i++)
                tagvalues.Add(new TagValue("tag" + i, i.ToString()));

            return tagvalues;
        }

        #region Работа с настойками терминала

        public override List<ITerminalInfo> GetTerminalSetting()
        {
            return ListTerminalInfo;
        }

        /// <summary>
        /// A setting that is not a TerminalInfo reaches the list as null, both here and in
        /// AddTerminalSetting.
        /// </summary>
        public override void DelTerminalSetting(ITerminalInfo setiing)
        {
            ListTerminalInfo.Remove(setiing as TerminalInfo);
        }

        public override void AddTerminalSetting(ITerminalInfo setiing)
        {
            ListTerminalInfo.Add(setiing as TerminalInfo);
        }

        #endregion

        private void SetServerTimeFromSuppliesData(DateTime time)
        {
            TimeServer = time;
        }

        #region Подключение и отключение

        /// <summary>
        /// Takes the first TerminalInfo with IsUse set and returns false if there is none. It then
        /// reads IP, port and mode flags, sets up the worker and timer, opens the socket and starts
        /// the reader thread. It returns false on both paths.
        /// </summary>
        public override bool Connect()
        {
            _symbols = new List<string>();
            var listCurrentSetting = new List<ITerminalInfo>();
            foreach (var terminalInfo in ListTerminalInfo)
            {
                if (terminalInfo.IsUse)
                    listCurrentSetting.Add(terminalInfo);
            }

            if (listCurrentSetting.Count == 0)
                return false;

            _ibTwsItem = listCurrentSetting[0] as TerminalInfo;
            var ip = _ibTwsItem.UserConSettings.First(a => a.NameControl == "IpAdress").ValueString;
            var port = (int)_ibTwsItem.UserConSettings.First(a => a.NameControl == "Port").ValueDigit;

            foreach (var setting in _ibTwsItem.UserConSettings)
            {
                if (setting.NameControl == "ReceiveData")
                    _regimCandle = setting.ValueBool;
                if (setting.NameControl == "ReceiveQuotesBySubscription")
                    _regimSecurityBySubScritpion = setting.ValueBool;
                if (setting.NameControl == "ReceiveQuotesByPosition")
                    _regimSecurityByPosition = setting.ValueBool;
            }

            try
            {
                woker = new BackgroundWorker();
                // The handlers are removed before they are added, so calling Connect again does
                // not attach Work or the tick handler twice to the shared timer.
                woker.DoWork -= Work;
                woker.DoWork += Work;
                _dsTimer.Interval = TimeSpan.FromMilliseconds(1000);
                _dsTimer.Start();
                _dsTimer.Tick -= _dsTimer_Tick;
                _dsTimer.Tick += _dsTimer_Tick;
            }
            catch (Exception)
            {
                BaseMon.Raise_OnSomething("Ошибка при настройке потока");
            }
            
            // Clears data kept from the last session before the new connection starts sending
            // replies.
            DataProvider.CurrentList.Clear();

            CheckLimit();
            _eWrapper.ClientSocket.eConnect(ip, port, 0, false);
            // Live data is the source after a connect; SetMarketData checks this flag when it
            // chooses which requests to send.
            IsUseSuppliesData = false;
            var reader = new EReader(_eWrapper.ClientSocket, _eWrapper.Signal);
            reader.Start();
            // The background thread waits for the wrapper's signal and processes queued messages;
            // it ends once the socket reports it is no longer connected.
            new Thread(() =>
            {
                while (_eWrapper.ClientSocket.IsConnected())
                {
                    _eWrapper.Signal.waitForSignal();
                    reader.processMsgs();
                }
            })
            {
                IsBackground = true
            }.Start();

            return false;
        }

        /// <summary>
        /// Clearing _startTime means that Work's next sighting of the TWS process only records the
        /// start time again and does not flag a reconnect. A manual disconnect is therefore not
        /// undone automatically. Subscription collections are emptied so a later connect starts
        /// fresh.
        /// </summary>
        public override void Disconnect()
        {
            _startTime = default;
            _ibTwsItem.Comment = "";
            CheckLimit();
            _eWrapper.ClientSocket.eDisconnect();
            QouteSubscribeClass.ColInstrumentTimeFrame.Clear();
            QouteSubscribeClass.CandlesItems.Clear();
            QouteSubscribeClass.ColSubscribeQuote.Clear();
        }

        #endregion

        #region Работа со счетами

        /// <summary>
        /// Each account string is used as account, client code and combined code alike; an empty
        /// AccountList gives an empty result.
        /// </summary>
        public List<AccountsPair> GetPairClienCodesAccount()
        {
            var pairClienCodesAccount = new List<AccountsPair>();
            foreach (var account in DataProvider.AccountList)
            {
                var clientCode = account;
                {
                    var item = new AccountsPair
                    {
                        Account = clientCode,
                        ClientCode = account,
                        AccountClientCode = account
                    };
                    pairClienCodesAccount.Add(item);
                }
            }

            return pairClienCodesAccount;
        }

        public IList<string> GetClienCodes()
        {
            return DataProvider.AccountList;
        }

        /// <summary>
        /// Client codes are the account ids themselves, so the code is returned unchanged.
        /// </summary>
        public string GetAccount(string clientCode)
        {
            return clientCode;
        }
        #endregion

        /// <summary>
        /// Сохранить настройки
        /// </summary>
        public override void SaveSettings()
        {
            SaveTerminalInfo();
        }

        /// <summary>
        /// Загрузить сохраненные настройки
        /// </summary>
        public override void LoadSettings()
        {
            LoadTerminalInfo();
        }

        /// <summary>
        /// Отправить заявку
        /// </summary>
        /// <param name="paramOfTransaction"></param>
        /// <returns></returns>
        public override string TransactionOrder(ParamOfTransactionModel paramOfTransaction)
        {
            #region Если заявка новая

            // Every type other than the two kill types builds and places a new order and returns
            // its id as a string. The kill types cancel by stored id and return an empty string.
            if (paramOfTransaction.TypeOrder != EnumTypeTransaction.KillOrder &&
                paramOfTransaction.TypeOrder != EnumTypeTransaction.KillStopOrder)
            {
                Order order = new Order();
                order.Action = paramOfTransaction.Operation == EnumOperation.Buy ? "BUY" : "SELL";
                if (paramOfTransaction.IsMarketOrder)
                {
                    order.OrderType = TypeOrderTwsEnum.MKT.ToString();
                }
                else if (paramOfTransaction.TypeOrder == EnumTypeTransaction.NewOrder)
                {
                    var price = Math.Abs(paramOfTransaction.Price);
                    order.LmtPrice = paramOfTransaction.Price;
                    order.OrderType = TypeOrderTwsEnum.LMT.ToString();
                }
                // A StopLimit order becomes "STP LMT" even when IsMarketOrder is set:
                // StopPriceFilled is the limit and StopPrice the trigger.
                if (paramOfTransaction.TypeOrder == EnumTypeTransaction.StopLimit)
                {
                    order.LmtPrice = paramOfTransaction.StopPriceFilled;
                    order.AuxPrice = paramOfTransaction.StopPrice;
                    order.OrderType = "STP LMT";
                }

                // A Comment of numbers, "parentId" or "parentId;orderId", links the order to a
                // parent; any other Comment (a robot's signal name) links nothing. A linked stop
                // is sent as a plain STP.
                var isParentLink = paramOfTransaction.Comment?.Split(';').All(s => int.TryParse(s, out _)) == true;
                // A null or empty Comment fails the number test, so no link is made. "105;107"
                // sets ParentId 105 and OrderId 107, and the order is later placed under id 107.
                // "105" sets only ParentId 105, and the order is placed under a new id.
                if (isParentLink)
                {
                    if (!string.IsNullOrEmpty(paramOfTransaction.Comment) &&
                        paramOfTransaction.Comment.Split(';').Length > 1)
                    {
                        order.ParentId = Convert.ToInt32(paramOfTransaction.Comment.Split(';')[0]);
                        order.OrderId = Convert.ToInt32(paramOfTransaction.Comment.Split(';')[1]);
                    }
                    else
                        order.ParentId = Convert.ToInt32(paramOfTransaction.Comment);

                    order.Transmit = true;
                    if (order.OrderType == "STP LMT")
                        order.OrderType = "STP";
                }

                // Extra TWS fields come from IbTwsOrder. Scale fields are set only when all three
                // are positive. A TRAIL type replaces whatever order type was set above, and its
                // prices are copied only when positive.
                if (paramOfTransaction.IbTwsOrder != null)
                {
                    if (!string.IsNullOrEmpty(paramOfTransaction.IbTwsOrder.FaProfile))
                        order.FaProfile = paramOfTransaction.IbTwsOrder.FaProfile;
                    if (paramOfTransaction.IbTwsOrder.ScaleInitLevelSize > 0 &&
                        paramOfTransaction.IbTwsOrder.ScaleSubsLevelSize > 0 &&
                        paramOfTransaction.IbTwsOrder.ScalePriceIncrement > 0)
                    {
                        order.ScaleInitLevelSize = paramOfTransaction.IbTwsOrder.ScaleInitLevelSize;
                        order.ScaleSubsLevelSize = paramOfTransaction.IbTwsOrder.ScaleSubsLevelSize;
                        order.ScalePriceIncrement = paramOfTransaction.IbTwsOrder.ScalePriceIncrement;
                    }

                    if (paramOfTransaction.IbTwsOrder.TypeOrder == "TRAIL")
                    {
                        if (paramOfTransaction.IbTwsOrder.AuxPrice > 0)
                            order.AuxPrice = paramOfTransaction.IbTwsOrder.AuxPrice;
                        if (paramOfTransaction.IbTwsOrder.TrailStopPrice > 0)
                            order.TrailStopPrice = paramOfTransaction.IbTwsOrder.TrailStopPrice;
                        order.OrderType = "TRAIL";
                    }
                }

                order.TotalQuantity = paramOfTransaction.Quantity;
                order.Account = paramOfTransaction.Account;

                var contract = new Contract();

                // Every table row with the same symbol is checked and the last one found wins. The
                // contract always routes through SMART, with the row's ClassCode as primary
                // exchange.
                for (var i = 0; i < BaseTable.CurrentParamModelList.Count; i++)
                {
                    if (BaseTable.CurrentParamModelList[i].Symbol == paramOfTransaction.Symbol)
                    {
                        var sec = BaseTable.CurrentParamModelList[i] as SecurityIbTwsModel;
                        contract.Symbol = sec.Symbol;
                        contract.Currency = sec.Currency;
                        contract.SecType = sec.TypeInstrument;
                        contract.Exchange = "SMART";
                        contract.PrimaryExch = sec.ClassCode;
                        var date = sec.DateExpire;
                        // A set expiry (year after 1) marks a future: the expiry becomes yyyyMMdd,
                        // with month 3 and day 7 written as "03" and "07", and the base asset
                        // replaces the symbol.
                        if (date.Year > 1)
                        {
                            var day = sec.DateExpire;
                            contract.LastTradeDateOrContractMonth = day.Year + (day.Month > 9 ? day.Month.ToString() : "0" + day.Month) + (day.Day > 9 ? day.Day.ToString() : "0" + day.Day);
                            contract.Symbol = sec.BaseActive;
                        }
                        // Both prices are converted by the instrument's quotation after the order
                        // type is final; with no quotation they pass through unchanged.
                        order.LmtPrice = GetPriceWhitQuotation(sec.PriceQuotation, order.LmtPrice);
                        order.AuxPrice = GetPriceWhitQuotation(sec.PriceQuotation, order.AuxPrice);
                    }
                }

                var mes = "Параметры заявки:" +
                          " Код клиента=" + paramOfTransaction.ClientCode +
                          " Счет=" + paramOfTransaction.Account +
                          " Код класса=" + paramOfTransaction.ClassCode +
                          " Инструмент=" + paramOfTransaction.Symbol +
                          " Объем=" + paramOfTransaction.Quantity +
                          " Тип=" + order.OrderType;
                // The IBApi Order starts with a very large default for unset prices, so only
                // prices below 100000000 are written to the log.
                if (order.AuxPrice < 100000000)
                    mes += " Стоп-цена=" + order.AuxPrice;
                if (order.LmtPrice < 100000000)
                    mes += " Цена=" + order.LmtPrice;
                if (paramOfTransaction.IbTwsOrder != null && !string.IsNullOrEmpty(paramOfTransaction.IbTwsOrder.FaProfile))
                    mes += " FaProfile=" + paramOfTransaction.IbTwsOrder.FaProfile;
                BaseMon.Raise_OnSomething(mes, false);
                // A fresh id is always taken from NextOrderId, even when a linked Comment supplies
                // the id that is actually used.
                var parentOrderId = ++_eWrapper.NextOrderId;
                if (isParentLink &&
                    paramOfTransaction.Comment.Split(';').Length > 1)
                {
                    parentOrderId = Convert.ToInt32(paramOfTransaction.Comment.Split(';')[1]);
                }
                CheckLimit();
                _eWrapper.ClientSocket.placeOrder(parentOrderId, contract, order);
  
                return parentOrderId.ToString();
            }

            #endregion

            #region Если заявка на снятие 

            // The stored order id, or stop order id, is parsed as an integer; a non-numeric value
            // makes Convert.ToInt32 throw.
            if (paramOfTransaction.TypeOrder == EnumTypeTransaction.KillOrder)
            {
                CheckLimit();
                _eWrapper.ClientSocket.cancelOrder(Convert.ToInt32(paramOfTransaction.OrderIdForKill));
            }

            if (paramOfTransaction.TypeOrder == EnumTypeTransaction.KillStopOrder)
            {
                CheckLimit();
                _eWrapper.ClientSocket.cancelOrder(Convert.ToInt32(paramOfTransaction.StopOrderIdForKill));
            }

            #endregion

            return "";
        }

        private void SendBasket(Order order, Contract contact)
        {
            var parentOrder = new Order();
            parentOrder = order;
            for (var i = 0; i < DataProvider.OrdersList.Count; i++)
            {
                if (DataProvider.OrdersList[i].Status == EnumOrderStatus.Performed)
                {
                    order.ParentId = Convert.ToInt32(((OrderModelIbTws) DataProvider.OrdersList[i]).UserId);
                }
            }

            var parentAction = "BUY";
            var takeProfitOrder = new Order
            {
                OrderId = ++_eWrapper.NextOrderId,
                Action = parentAction.Equals("BUY") ? "SELL" : "BUY",
                OrderType = "LMT",
                TotalQuantity = 100,
                LmtPrice = 319,
                ParentId = parentOrder.ParentId,
                Transmit = false,
            };

            var stopLossOrder = new Order
            {
                OrderId = ++_eWrapper.NextOrderId,
                Action = parentAction.Equals("BUY") ? "SELL" : "BUY",
                OrderType = "STP",
                AuxPrice = 315,
                TotalQuantity = 100,
                ParentId = parentOrder.ParentId,
                Transmit = true
            };

            var bracketOrders = new List<Order> {takeProfitOrder, stopLossOrder};

            foreach (var order1 in bracketOrders) _eWrapper.ClientSocket.placeOrder(order1.OrderId, contact, order1);
        }

        /// <summary>
        /// Если по инструменту установлена котировка
        /// - Нахождение цены согласно шагу цены данного инструмента(деление цены заявка на котировку)
        /// </summary>
        /// <param name="priceQuotation">Котировка</param>
        /// <param name="priceSource">Цена в заявке</param>
        /// <returns></returns>
        private double GetPriceWhitQuotation(double priceQuotation, double priceSource)
        {
            if (priceQuotation > 0)
            {
                // 3125 over 10^5 is used unless the quotation is 4 (25 over 10^2) or 8 (125 over
                // 10^3).
                var numStep = 3125; //По умолчанию
                //Множитель котировки для перевода числа в него
                var priceStep = 5;
                if (Math.Abs(priceQuotation - 4D) < double.Epsilon)
                {
                    numStep = 25;
                    priceStep = 2;
                }

                if (Math.Abs(priceQuotation - 8D) < double.Epsilon)
                {
                    numStep = 125;
                    priceStep = 3;
                }

                // The two-digit fraction is read as a count of steps. With the default, 101.16
                // gives 101 + 16 × 3125 / 100000 = 101.5. With quotation 4, 101.02 gives 101 + 2 ×
                // 25 / 100 = 101.5. With quotation 8, 101.04 gives 101 + 4 × 125 / 1000 = 101.5.
                var wholePart = Math.Truncate(priceSource);
                var fractionNumerator = Math.Round(priceSource - wholePart, 2) * Math.Pow(10, 2);
                var resPricePoint = wholePart + (fractionNumerator * numStep / Math.Pow(10, priceStep));
                return resPricePoint;
            }

            return priceSource;
        }

        #region Подписки

        /// <summary>
        /// Marks ticks and quotes as loaded on the first call; after any call IsTickLoad is true,
        /// so true is returned.
        /// </summary>
        public override bool SubScribeTickAndQuote(BaseRobotModel brm)
        {
            if (brm.IsTickLoad == false)
            {
                brm.IsTickLoad = true;
                brm.IsSubscibeQuote = true;
            }

            return brm.IsTickLoad;
        }

        private void SubScribeHistory(ISecurity sec, int period, int timeFrame, EnumTimeFrame typeTimeFrame)
        {
            var contract = GetContract(sec);
            var idReq = ++_eWrapper.NextOrderId;
            var candle = new Candles
            {
                Period = period,
                TimeFramePeriod = timeFrame,
                IdRequest = idReq,
                TimeFrameType = typeTimeFrame,
                Board = sec.ClassCode,
                ClassCode = sec.ClassCode,
                Symbol = sec.Symbol
            };
            if (typeTimeFrame == EnumTimeFrame.Tick || typeTimeFrame == EnumTimeFrame.Volume ||
                typeTimeFrame == EnumTimeFrame.Range)
                candle.TimeFramePeriod = 1;
            StaticIbTws.QouteSubscribeClass.CandlesItems.Add(candle);
            CheckLimit();
            _eWrapper.ClientSocket.reqHistoricalData(idReq,
                contract, DateTime.Now.Year + (DateTime.Now.Month <= 9 ? "0" + DateTime.Now.Month : DateTime.Now.Month.ToString()) + (DateTime.Now.Day <= 9 ? "0" + DateTime.Now.Day : DateTime.Now.Day.ToString()) + " " + "23:59:59", GetDuration(period),
                GetTimeFrameForRequest(period), "TRADES", _ibTwsItem.UserConSettings.First(a => a.NameControl == "OnlyBaseSession").ValueBool ? 0 : 1, 1,
                GetFakeParameters(4));
            CountRequestHistory++;
            if (_regimCandle)
                return;
            if (typeTimeFrame != EnumTimeFrame.Minute || timeFrame != 1)
                return;
            _listTf1Request.Add(new TimeFrame1MinRequestModel
            {
                Symbol = sec.Symbol,
                ClassCode = sec.ClassCode,
                LastTimeRequest = TimeServer,
                ContractSymbol = contract,
                Candle = candle
            });
        }

        /// <summary>
        /// Turns a period code into an IB bar size: 0 for month, -1 for day, -2 for week, and
        /// positive values for minutes. For example, 240 gives "4 hours", and any code not listed
        /// falls back to "1 month".
        /// </summary>
        public string GetTimeFrameForRequest(int timeFrame)
        {
            return timeFrame switch
            {
                0 => "1 month",
                -1 => "1 day",
                -2 => "1 week",
                1 => "1 min",
                5 => "5 mins",
                10 => "10 mins",
                15 => "15 mins",
                30 => "30 mins",
                60 => "1 hour",
                120 => "2 hours",
                240 => "4 hours",
                _ => "1 month"
            };
        }

        private string GetDuration(int timeFrame)
        {
            return timeFrame switch
            {
                0 => "1 Y",
                -1 => "1 Y",
                -2 => "1 Y",
                1 => "2 D",
                5 => "1 W",
                10 => "1 W",
                15 => "2 W",
                30 => "1 M",
                60 => "1 M",
                120 => "1 M",
                240 => "1 M",
                _ => "1 Y"
            };
        }

        #endregion

        #region Обработка времени

        /// <summary>
        /// The time request is only sent here; the returned value is the TimeServer already stored,
        /// so it reflects an earlier reply and not this request.
        /// </summary>
        public override DateTime GetServerTime()
        {
            if (StaticIbTws.IsConnect)
            {
                CheckLimit();
                _eWrapper.ClientSocket.reqCurrentTime();
            }

            return TimeServer;
        }

        #endregion

        #region Работа с настройками

        public override void ExecuteUserConnector(string path)
        {
        }
        #endregion

        #region Поставщик данных

        public override List<EnumTimeFrameDownLoad> GetTimeFramesSupplyData()
        {
            return new List<EnumTimeFrameDownLoad>
            {
                EnumTimeFrameDownLoad.Seconds1,
                EnumTimeFrameDownLoad.Seconds5,
                EnumTimeFrameDownLoad.Seconds15,
                EnumTimeFrameDownLoad.Minutes1,
                EnumTimeFrameDownLoad.Minutes5,
                EnumTimeFrameDownLoad.Hour1,
                EnumTimeFrameDownLoad.Day
            };
        }

        /// <summary>
        /// Seconds and minutes both map to their count, so Seconds5 and Minutes5 both give 5, and
        /// Day falls to the default of 1.
        /// </summary>
        private int GetTimeFrame(EnumTimeFrameDownLoad timeFrame)
        {
            if (timeFrame == EnumTimeFrameDownLoad.Seconds1) return 1;
            if (timeFrame == EnumTimeFrameDownLoad.Seconds5) return 5;
            if (timeFrame == EnumTimeFrameDownLoad.Seconds15) return 15;
            if (timeFrame == EnumTimeFrameDownLoad.Minutes1) return 1;
            if (timeFrame == EnumTimeFrameDownLoad.Minutes5) return 5;
            if (timeFrame == EnumTimeFrameDownLoad.Hour1) return 60;
            return 1;
        }

        /// <summary>
        /// Only Day maps to a day frame; every other value, seconds included, is treated as
        /// minutes.
        /// </summary>
        private EnumTimeFrame GetTypeTimeFrame(EnumTimeFrameDownLoad timeFrame)
        {
            if (timeFrame == EnumTimeFrameDownLoad.Day)
                return EnumTimeFrame.Day;
            return EnumTimeFrame.Minute;
        }

        /// <summary>
        /// Получить данные
        /// </summary>
        /// <returns></returns>
        public override Candles GetHistoryData(AvalibleInstrumentsModel symbol, EnumTimeFrameDownLoad timeFrame,
            DateTime dateStart, DateTime dateEnd, int deep, ForeignInstrumentModel instr = null)
        {
            
            var candles = new Candles();
            // Without a connection, an empty Candles is returned after the message is logged.
            if (!StaticIbTws.IsConnect)
            {
                StaticIbTws.BaseMon.Raise_OnSomething(
                    "Ошибка загруки поставщика данных. Загрузка исторических данных не возможна без подключения к терминалу");
                return candles;
            }

            // Every download is routed through SMART; the instrument's primary exchange and
            // selected expiry, formatted as yyyyMMdd, go into the contract.
            instr.Exchange = "SMART";
            candles.TimeFramePeriod = GetTimeFrame(timeFrame);
            candles.TimeFrameType = GetTypeTimeFrame(timeFrame);
            candles.Period = StaticIbTws.QouteSubscribeClass.GetTimeFrameFromDic(candles.TimeFramePeriod,
                candles.TimeFrameType);
            candles.Board = instr.Exchange;
            candles.ClassCode = instr.Exchange;
            candles.Symbol = instr.Symbol;
            var contract = new Contract
            {
                Symbol = instr.Symbol,
                Currency = instr.Currency,
                SecType = instr.TypeInstrument,
                Exchange = instr.Exchange,
                PrimaryExch = instr.PrimaryExchange,
                LastTradeDateOrContractMonth = instr.DateSelectExpire.Year + (instr.DateSelectExpire.Month > 9 ? instr.DateSelectExpire.Month.ToString() : "0" + instr.DateSelectExpire.Month) + 
                                               (instr.DateSelectExpire.Day > 9 ? instr.DateSelectExpire.Day.ToString() : "0" + instr.DateSelectExpire.Day)
            };
            DataProvider.DownLoaderCandle = new List<ICandle>();
            // The range is split into chunks that each end at _timeEnd. For 1-minute bars over
            // five days starting on day D, the requests end on D+1 ("2 D"), D+3 ("2 D") and D+4
            // ("1 D").
            _curDeep = (dateEnd - dateStart).Days + 1;
            _timeEnd = dateStart;
            // Each chunk gets a new id stored in DownLoaderHisoricalInt. CheckDuration must run
            // before the end time is formatted, because it moves _timeEnd to the chunk's last day.
            while (_curDeep > 0)
            {
                var reqId = ++_eWrapper.NextOrderId;
                DataProvider.DownLoaderHisoricalInt = reqId;
                var queryTime = CheckDuration(candles.TimeFramePeriod, candles.TimeFrameType);
                StaticIbTws.BaseMon.Raise_OnSomething("Запрос исторических данных: " + instr.Symbol +
                                                      ", период=" +
                                                      GetTimeFrameForRequest(candles.Period) + " по " +
                                                      _timeEnd.ToShortDateString() + ", id запроса=" + reqId);

                CheckLimit();
                _eWrapper.ClientSocket.reqHistoricalData(reqId,
                    contract, $"{_timeEnd.Year}{(_timeEnd.Month <= 9 ? "0" + _timeEnd.Month : _timeEnd.Month.ToString())}{(_timeEnd.Day <= 9 ? "0" + _timeEnd.Day : _timeEnd.Day.ToString())} 23:59:59", queryTime,
                    GetTimeFrameForRequest(candles.Period), "TRADES", 0,
                    1, GetFakeParameters(4));
                // The next chunk starts the day after this one ends.
                _timeEnd = _timeEnd.AddDays(1);

                // Spins until the data provider marks this id as finished, the instrument's
                // UpdateBreak is set or the connection drops, so the chunks run strictly one after
                // another.
                do
                {
                } while (DataProvider.DownLoaderHisoricalInt != DataProvider.DownLoaderHisoricalIntEnd &&
                         !instr.UpdateBreak && IsConnect);

                symbol.SetProgress(_timeEnd, dateStart, dateEnd);
                // Bars are added only when they are later than the last one kept, so overlapping
                // chunks add no duplicates and the result stays in time order.
                for (var i = 0; i < DataProvider.DownLoaderCandle.Count; i++)
                {
                    if (candles.Candle.Count == 0 || candles.Candle[candles.Candle.Count - 1].TradeDateTime <
                        DataProvider.DownLoaderCandle[i].TradeDateTime)
                        candles.Candle.Add(DataProvider.DownLoaderCandle[i] as CandleModel);
                }

                DataProvider.DownLoaderCandle.Clear();
            }

            return candles;
        }

        /// <summary>
        /// Picks the size of the next chunk and advances the shared cursor. A full chunk takes 2
        /// days for 1-minute bars, 7 for 5 and 10, 14 for 15, 30 for 30 and 60, and 365 for other
        /// minute frames and all non-minute frames. A smaller remainder is requested as "N D" and
        /// sets _curDeep to 0. _timeEnd moves ahead by the chunk length minus one, so one download
        /// must run at a time.
        /// </summary>
        private string CheckDuration(int timeFrame, EnumTimeFrame typeTimeFrame)
        {
            if (typeTimeFrame == EnumTimeFrame.Minute)
            {
                switch (timeFrame)
                {
                    case 1:
                        if (_curDeep >= 2)
                        {
                            _timeEnd = _timeEnd.AddDays(1);
                            _curDeep = _curDeep - 2;
                            return "2 D";
                        }

                        var res = _curDeep + " D";
                        _timeEnd = _timeEnd.AddDays(_curDeep - 1);
                        _curDeep = 0;
                        return res;
                    case 5:
                        if (_curDeep >= 7)
                        {
                            _curDeep = _curDeep - 7;
                            _timeEnd = _timeEnd.AddDays(6);
                            return "1 W";
                        }

                        var res2 = _curDeep + " D";
                        _timeEnd = _timeEnd.AddDays(_curDeep - 1);
                        _curDeep = 0;
                        return res2;
                    case 10:
                        if (_curDeep >= 7)
                        {
                            _curDeep = _curDeep - 7;
                            _timeEnd = _timeEnd.AddDays(6);
                            return "1 W";
                        }

                        var res3 = _curDeep + " D";
                        _timeEnd = _timeEnd.AddDays(_curDeep - 1);
                        _curDeep = 0;
                        return res3;
                    // For example, 20 days of 15-minute bars give "2 W", leaving 6 days, and then
                    // "6 D".
                    case 15:
                        if (_curDeep >= 14)
                        {
                            _curDeep = _curDeep - 14;
                            _timeEnd = _timeEnd.AddDays(13);
                            return "2 W";
                        }

                        var res4 = _curDeep + " D";
                        _timeEnd = _timeEnd.AddDays(_curDeep - 1);
                        _curDeep = 0;
                        return res4;
                    case 30:
                        if (_curDeep >= 30)
                        {
                            _curDeep = _curDeep - 30;
                            _timeEnd = _timeEnd.AddDays(29);
                            return "1 M";
                        }

                        var res5 = _curDeep + " D";
                        _timeEnd = _timeEnd.AddDays(_curDeep - 1);
                        _curDeep = 0;
                        return res5;
                    case 60:
                        if (_curDeep >= 30)
                        {
                            _curDeep = _curDeep - 30;
                            _timeEnd = _timeEnd.AddDays(29);
                            return "1 M";
                        }

                        var res6 = _curDeep + " D";
                        _timeEnd = _timeEnd.AddDays(_curDeep - 1);
                        _curDeep = 0;
                        return res6;
                    default:
                        if (_curDeep >= 365)
                        {
                            _curDeep = _curDeep - 365;
                            _timeEnd = _timeEnd.AddDays(364);
                            return "1 Y";
                        }

                        var res7 = _curDeep + " D";
                        _timeEnd = _timeEnd.AddDays(_curDeep - 1);
                        _curDeep = 0;
                        return res7;
                }
            }

            // Non-minute frames, such as Day, use yearly chunks: 400 days give "1 Y" and then "35
            // D".
            if (_curDeep >= 365)
            {
                _curDeep = _curDeep - 365;
                _timeEnd = _timeEnd.AddDays(364);
                return "1 Y";
            }

            var res8 = _curDeep + " D";
            _timeEnd = _timeEnd.AddDays(_curDeep - 1);
            _curDeep = 0;
            return res8;
        }

        public override void GetSymbolsSupplyData()
        {
        }

        #endregion
    }
}
