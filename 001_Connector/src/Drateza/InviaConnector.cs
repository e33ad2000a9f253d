/*
 * Connects to the Invia exchange through one wrapper per configured terminal, each holding a REST
 * part and a socket part. Connect builds the wrappers and starts a 2-second dispatcher timer, and
 * each tick runs one background worker pass. That pass makes the first subscriptions, refreshes
 * tickers every five minutes, applies queued symbol changes, handles reconnects and updates the
 * connection status. Disconnect only raises a flag, and the worker pass or the next Connect does
 * the actual unsubscribe. Orders go to the wrapper whose credentials match the transaction, and
 * order book updates are merged by symbol into the stored glass objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Invia.Net.Enums;
using Connector.Drateza.Services;
using Connector.Logger;
using Connector.Logger.Models;
using PRIVALIN.Resources;
using BelbeNor.Table;
using Adapter;
using Adapter.Logic;
using Adapter.Model;
using BelbeNor;
using BelbeNor.Models;
using BelbeNor.Table;
using BelbeNor.Terminals;
using BelbeNor.UserConnector;
using EnumTimeFrameDownLoad = BelbeNor.EnumTimeFrameDownLoad;

namespace Connector.Drateza
{
    public class InviaConnector : AbstractTerminal
    {
        /// <summary>
        /// Set to the last used terminal when the worker reports a successful connection, and
        /// passed to CalcTransaction; it stays null until that happens.
        /// </summary>
        private ITerminalInfo _curTerminal;
        /// <summary>
        /// Shared storage where UpdateGlass registers each glass the first time its symbol is seen.
        /// </summary>
        private static readonly DataStorage dataStorage = DataStorage.Instance;
        /// <summary>
        /// UTC time of the next ticker refresh. Its default is DateTime.MinValue, so the first
        /// worker pass refreshes at once.
        /// </summary>
        private DateTime _lastTime;

        /// <summary>
        /// Set by ConnectError after it reports an error, so later errors stay silent until a
        /// successful status update or Disconnect clears it.
        /// </summary>
        public bool SendMes;
        /// <summary>
        /// Copied into each terminal's Comment by ConnectError; cleared on a successful connection
        /// and on Disconnect.
        /// </summary>
        public string Error;
        /// <summary>
        /// Taken from the IsOrderBook setting in Connect and null before that; every reader uses
        /// GetValueOrDefault, so null counts as false.
        /// </summary>
        bool? _isOrderBookConnect;
        /// <summary>
        /// Disconnect request; the worker pass or the next Connect consumes it and resets it to
        /// false.
        /// </summary>
        bool _unSubscribe;
        /// <summary>
        /// True once the one-time subscriptions in Work have all finished; Disconnect resets it so
        /// they run again after a reconnect.
        /// </summary>
        bool _connected;
        /// <summary>
        /// Asks the next ticker refresh in Work to also load tickers from the server;
        /// ExecuteUserConnector sets it when no wrapper exists yet.
        /// </summary>
        bool _loadFromServer;


        /// <summary>
        /// Message queue shared with every REST and socket part; the first worker pass starts its
        /// handling and the unsubscribe path stops it.
        /// </summary>
        private QueueMessage _queueMessage;
        /// <summary>
        /// Created anew by each Connect; the timer tick starts it only when it is idle.
        /// </summary>
        private BackgroundWorker _worker;
        private DispatcherTimer _dsTimer;
        /// <summary>
        /// Order books already seen, matched by Symbol; UpdateGlass updates these objects in place.
        /// </summary>
        private List<Glass> _glasses;
        /// <summary>
        /// Wrappers keyed by random GUIDs, so a key carries no meaning. Public data, tickers and
        /// history always go through the First entry, which throws when the dictionary is empty.
        /// </summary>
        Dictionary<string, InviaWrapper> _dictionaryConnectors { get; set; }
        /// <summary>
        /// Symbols waiting to be subscribed, filled by BaseMon_OnChangeSymbols and drained by Work.
        /// The list itself serves as the lock.
        /// </summary>
        List<AvalibleInstrumentsModel> _addedSymbols { get; set; }
        /// <summary>
        /// Symbols waiting to be unsubscribed, locked and drained the same way as _addedSymbols.
        /// </summary>
        List<AvalibleInstrumentsModel> _deletedSymbols { get; set; }

        /// <summary>
        /// Subscribes to BaseMon.OnChangeSymbols at once, so symbol changes are queued even before
        /// Connect. The timer does not tick and the worker stays null until Connect.
        /// </summary>
        public InviaConnector()
        {
            NameUserAdapter = Connector.Enums.ExchangeName.Invia.ToString();
            UserConSetting = CreateUserConSetting();
            _queueMessage = new QueueMessage();
            _dsTimer = new DispatcherTimer();
            _glasses = new List<Glass>();
            _addedSymbols = new List<AvalibleInstrumentsModel>();
            _deletedSymbols = new List<AvalibleInstrumentsModel>();
            BaseMon.OnChangeSymbols += BaseMon_OnChangeSymbols;
        }

        #region Override AbstractTerminal
        /// <summary>
        /// Returns a newly built list on every call, so a caller's edits never touch
        /// UserConSetting.
        /// </summary>
        public override List<SettingUserCon> GetUserConSetting()
        {
            return CreateUserConSetting();
        }

        

        /// <summary>
        /// Builds four settings. Connect finds them again by their NameControl strings, so those
        /// strings must stay in step with it. The mode defaults to Public, and neither the mode nor
        /// the order book flag can change after connecting.
        /// </summary>
        private List<SettingUserCon> CreateUserConSetting() =>
            new List<SettingUserCon>
            {
                new SettingUserCon
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.PortfolioKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.PortfolioKey),
                    NameControl = "SecretKey",
                    IsStirng = true,
                    ValueString = "",
                },
                new SettingUserCon
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.TokenKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.TokenKey),
                    NameControl = "PublicKey",
                    IsStirng = true,
                    ValueString = "",
                },
                new SettingUserCon
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeDescriptionKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.ConnectorModeKey),
                    NameControl = "ConnectorMode",
                    IsListString = true,
                    ValueListString = Enum.GetValues<Connector.Enums.ConnectionType>().Select(x => x.ToString()).ToList(),
                    ValueString = Connector.Enums.ConnectionType.Public.ToString(),
                    IsChangeAfterConnect = false
                },
                new SettingUserCon
                {
                    Description = LanguageModel.GetString(LanguageTerminalKeys.IsGetOrderBookKey),
                    NameParam = LanguageModel.GetString(LanguageTerminalKeys.IsGetOrderBookKey),
                    NameControl = "IsOrderBook",
                    IsBool = true,
                    ValueBool = false,
                    IsChangeAfterConnect = false,
                },
            };

        /// <summary>
        /// Runs on BaseMon's thread and only appends to the pending lists, taking the lock once per
        /// item. Duplicates are kept, and Work applies the changes on its next pass.
        /// </summary>
        private void BaseMon_OnChangeSymbols(List<AvalibleInstrumentsModel> addSymbols,
            List<AvalibleInstrumentsModel> delSymbols)
        {
            if (addSymbols.Any())
            {
                foreach (var e in addSymbols)
                {
                    lock (_addedSymbols) _addedSymbols.Add(e);
                }
            }
            if (delSymbols.Any())
            {
                foreach (var s in delSymbols)
                {
                    lock (_deletedSymbols) _deletedSymbols.Add(s);
                }
            }
        }

        /// <summary>
        /// Skips the tick while a pass is still running, so passes never overlap and the missed
        /// tick is not made up later.
        /// </summary>
        private void _dsTimer_Tick(object sender, EventArgs e)
        {
            if (!_worker.IsBusy)
            {
                _worker.RunWorkerAsync();
            }
        }


        /// <summary>
        /// One pass of the connection loop. Any exception it throws goes to ConnectError, and the
        /// timer keeps ticking unless the unsubscribe branch stopped it.
        /// </summary>
        private void Work(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The disconnect path stops the timer first, so no further pass starts. It then
                // drops every public subscription through the first wrapper and replaces the
                // dictionary with an empty one. With no wrapper, First throws and the error is
                // reported instead.
                if (_unSubscribe)
                {
                    _dsTimer.Stop();
                    _unSubscribe = false;
                    _queueMessage.StopHandlingQueue();
                    var connector = _dictionaryConnectors.First();
                    connector.Value.Socket.UnsubscribeFromPublicAsync(AvalibleInstruments, _isOrderBookConnect.GetValueOrDefault()).Wait();
                    _dictionaryConnectors = new ();
                    return;
                }


                #region Run

                // One-time start after Connect: the flag is set after the subscriptions, so a
                // later tick repeats them if one of the waits below throws.
                if (!_connected)
                {
                    // Starts the queue handling without awaiting it; messages posted before this
                    // point wait in the queue.
                    _queueMessage.StartHandlingQueueAsync(this);
                    // Public market data is subscribed through the first wrapper, whatever its
                    // mode; with no wrapper at all this step is skipped.
                    var conn = _dictionaryConnectors.FirstOrDefault();
                    if (conn.Value != null)
                    {
                        conn.Value.Socket.SubscribeToPublicAsync(AvalibleInstruments, _isOrderBookConnect.GetValueOrDefault()).Wait();
                    }
                    // Only private wrappers subscribe to user data and load it over REST. The pass
                    // blocks until all of these tasks finish.
                    List<Task> tasks = new List<Task>();
                    foreach (var connector in _dictionaryConnectors)
                    {
                        if (connector.Value.IsPrivate)
                        {
                            tasks.Add(connector.Value.Socket.SubscribeToUserDataAsync());
                            tasks.Add(connector.Value.Rest.GetUserDataAsync(AvalibleInstruments));
                        }
                    }
                    // If any task fails, WaitAll throws, _connected stays false, and the next tick
                    // tries the whole step again.
                    Task.WaitAll(tasks.ToArray());
                    _connected = true;
                }

                // Refreshes tickers at most every five minutes: a pass at 12:00:00 sets the next
                // refresh for 12:05:00, so the passes every 2 seconds skip until then. The flag is
                // copied and cleared before the task runs. If the task fails, the continuation ORs
                // the flag back and resets the time to MinValue, so the next pass retries at once.
                if (DateTime.UtcNow >= _lastTime)
                {
                    _lastTime = DateTime.UtcNow.AddMinutes(5);
                    var fromServer = _loadFromServer;
                    _loadFromServer = false;

                    // This task is not awaited, so the pass goes on while tickers load.
                    Task.Run(() =>
                    {
                        SetTicker(AvalibleInstruments, fromServer);
                    }).ContinueWith(task =>
                    {
                        if (task.IsCanceled || task.IsFaulted)
                        {
                            _loadFromServer |= fromServer;
                            _lastTime = DateTime.MinValue;
                        }
                    });
                }

                // Takes a snapshot under the lock and does the slow unsubscribe outside it.
                // Removing exactly deleted.Count items from the front works because new items are
                // only ever appended.
                List<AvalibleInstrumentsModel> deleted, added;
                lock (_deletedSymbols) deleted = _deletedSymbols.ToList();
                if (deleted.Any())
                {
                    var connector = _dictionaryConnectors.First();
                    connector.Value.Socket.UnsubscribeFromPublicAsync(deleted, _isOrderBookConnect.GetValueOrDefault()).Wait();
                    // Only the applied entries are removed; items that BaseMon_OnChangeSymbols
                    // adds while the unsubscribe is running wait for the next pass.
                    lock (_deletedSymbols) _deletedSymbols.RemoveRange(0, deleted.Count);
                }

                lock (_addedSymbols) added = _addedSymbols.ToList();
                if (added.Any())
                {
                    var connector = _dictionaryConnectors.First();
                    // Newly added symbols are always subscribed with the order book flag set to
                    // true, whatever the IsOrderBook setting says.
                    connector.Value.Socket.SubscribeToPublicAsync(added, true).Wait();
                    lock (_addedSymbols) _addedSymbols.RemoveRange(0, added.Count);
                }

                // When the first wrapper's public socket has finished reconnecting, both public
                // flags are cleared and the connector is marked connected. Because IsConnect is
                // now true, the status block further down does not run in this pass.
                var tempConnector = _dictionaryConnectors.First();
                if (tempConnector.Value.Socket.ReconnectEndPublic)
                {
                    tempConnector = _dictionaryConnectors.First();
                    tempConnector.Value.Socket.ReconnectEndPublic = false;
                    tempConnector = _dictionaryConnectors.First();
                    tempConnector.Value.Socket.LostConnectionPublic = false;
                    IsConnect = true;
                }

                // For each socket that finished reconnecting, the user data reload is started and
                // the reconnect flags are cleared. The pass waits for all of these tasks before it
                // checks the connection state.
                List<Task> endReload = new List<Task>();
                foreach (var connector in _dictionaryConnectors)
                {
                    if (connector.Value.Socket.ReconnectEnd)
                    {
                        endReload.Add(Task.Run(() =>
                        {
                            connector.Value.Rest.GetUserDataAsync(AvalibleInstruments);
                            connector.Value.Socket.LostConnection = false;
                            connector.Value.Socket.ReconnectEnd = false;
                        }));
                    }
                }
                if (endReload.Any())
                {
                    Task.WaitAll(endReload.ToArray());
                    endReload = new List<Task>();
                }

                // A lost public connection on the first wrapper marks the connector disconnected,
                // so the block below can report the recovery later.
                if (_dictionaryConnectors.Any())
                {
                    tempConnector = _dictionaryConnectors.First();
                    if (tempConnector.Value.Socket.LostConnectionPublic)
                    {
                        IsConnect = false;
                    }
                }

                // Runs on the first pass after Connect, which leaves IsConnect false, and after a
                // lost public connection comes back. It posts the load message, marks every used
                // terminal connected and clears the error state, so ConnectError can report again.
                if (!IsConnect)
                {
                    tempConnector = _dictionaryConnectors.First();
                    if (!tempConnector.Value.Socket.LostConnectionPublic)
                    {
                        IsConnect = true;
                        IsLoad = true;
                        _queueMessage.PostMessage("Invia: " + LanguageModel.GetString(LanguageBaseKeys.DataLoadCompletedKey));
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
                #endregion
            }
            catch (Exception ex)
            {
                //ошибка соединения
                ConnectError(ex);
            }
        }

        /// <summary>
        /// Builds a wrapper for each used terminal that has a non-empty PublicKey, then starts the
        /// timer. It returns true even when no wrapper was built, and in that case later passes
        /// fail on First and report through ConnectError.
        /// </summary>
        public override bool Connect()
        {
            // A disconnect the worker has not handled yet is finished here, so its pass cannot
            // stop the timer or empty the dictionary built below.
            if (_unSubscribe)
            {
                _unSubscribe = false;
                _queueMessage.StopHandlingQueue();
                var oldConnectors = _dictionaryConnectors;
                var oldOrderBook = _isOrderBookConnect.GetValueOrDefault();
                if (oldConnectors != null && oldConnectors.Any())
                    Task.Run(() => oldConnectors.First().Value.Socket.UnsubscribeFromPublicAsync(AvalibleInstruments, oldOrderBook));
            }

            // IsConnect is set to false so the first worker pass takes the status path and
            // announces the connection.
            _dictionaryConnectors = new Dictionary<string, InviaWrapper>();
            IsConnect = false;

            foreach (var terminalInfo in ListTerminalInfo)
            {
                if (terminalInfo.IsUse)
                {
                    terminalInfo.IsConnect = true;
                    terminalInfo.Comment = "";
                    SetColor(terminalInfo);
                    foreach (SettingUserCon userCon in (terminalInfo as TerminalInfo).UserConSettings)
                    {
                        // Only a non-empty PublicKey creates a wrapper. The other settings are
                        // then looked up by their NameControl names.
                        if (userCon.NameControl == "PublicKey" && !String.IsNullOrEmpty(userCon.ValueString))
                        {
                            terminalInfo.AccountsPairs = new ();
                            terminalInfo.AccountsString = terminalInfo.Name + " (" + userCon.ValueString + ")";
                            var publicApiKey = (terminalInfo as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "PublicKey")?.ValueString;
                            var secretApiKey = (terminalInfo as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "SecretKey")?.ValueString;
                            string connectorMode = (terminalInfo as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "ConnectorMode")?.ValueString;
                            // This value is overwritten for each configured terminal, so the last
                            // terminal's setting applies to all public subscriptions.
                            _isOrderBookConnect = (terminalInfo as TerminalInfo).UserConSettings.FirstOrDefault(a => a.NameControl == "IsOrderBook")?.ValueBool;

                            connectorMode ??= Connector.Enums.ConnectionType.Public.ToString();
                            _isOrderBookConnect ??= false;

                            // These fallbacks apply only when a setting is missing entirely. An
                            // empty SecretKey stays empty.
                            publicApiKey ??= $"TEST   {Guid.NewGuid()}";
                            secretApiKey ??= $"TEST   {Guid.NewGuid()}";

                            // Private mode is chosen only when the setting text equals the Private
                            // enum name exactly; any other text gives a public connector.
                            var jwtService = new JwtService(publicApiKey, secretApiKey, connectorMode == Connector.Enums.ConnectionType.Private.ToString());
                            _dictionaryConnectors.Add(Guid.NewGuid().ToString(),
                                new InviaWrapper(new InviaRestAlgo(new RestService(jwtService), this,
                                        _queueMessage, connectorMode == Connector.Enums.ConnectionType.Private.ToString()),
                                    new InviaSocketAlgo(new SocketService(jwtService), this,
                                        _queueMessage, _isOrderBookConnect.Value),
                                    connectorMode == Connector.Enums.ConnectionType.Private.ToString()));
                            // Stores the public key as Account and the secret key as ClientCode.
                            // TransactionOrder compares these values with each wrapper's GetToken
                            // and GetAccount results to choose a wrapper.
                            terminalInfo.AccountsPairs.Add(new AccountsPair
                            {
                                Account = publicApiKey,
                                ClientCode = secretApiKey,
                                IsCryptoExchange = true,
                                AccountClientCode = NameUserAdapter + ": " + terminalInfo.Name + " (" + userCon.ValueString + ")"
                            });
                        }
                    }
                }
            }

            // A fresh worker means only this Connect's Work handler is attached. The Tick handler
            // is removed and then added again, so repeated Connect calls never attach it twice.
            _worker = new BackgroundWorker();
            _worker.DoWork += Work;
            int interval = 2000;
            _dsTimer.Interval = TimeSpan.FromMilliseconds(interval);
            _dsTimer.Start();
            _dsTimer.Tick -= _dsTimer_Tick;
            _dsTimer.Tick += _dsTimer_Tick;
            return true;
        }

        /// <summary>
        /// Marks the used terminals disconnected and leaves the unsubscribe to the next worker pass
        /// or Connect. The alert is raised only if one of them was connected. With no terminal in
        /// use, _unSubscribe stays false and the timer keeps ticking.
        /// </summary>
        public override void Disconnect()
        {
            bool resultTrue = false;
            try
            {
                foreach (var terminal in ListTerminalInfo)
                {
                    if (terminal.IsUse)
                    {
                        if (terminal.IsConnect)
                        {
                            resultTrue = true;
                        }
                        terminal.IsConnect = false;
                        SetColor(terminal);
                        _unSubscribe = true;
                    }
                }
                BaseMon.Raise_ConnectionResultEvent();
                if (resultTrue)
                {
                    CommonLogic._commonFunction.Alert(EnumNotice.Disconnect, null);
                }

                IsConnect = false;
                IsLoad = false;
                SendMes = false;
                Error = "";
                // Cleared so the first pass after the next Connect makes the subscriptions again.
                _connected = false;
            }
            catch (Exception exception)
            {
                ConnectorLogger.WriteLog(new MessageModel
                {
                    ActionName = "Try/Catch (Error 5)",
                    ActionTime = DateTime.UtcNow,
                    ExchangeName = string.Empty,
                    Message = exception.Message
                });
                //ошибка соединения
                ConnectError(exception);
            }
        }

        /// <summary>
        /// Reports only the first error until SendMes is cleared. If the connector was connected,
        /// it also marks every used terminal disconnected, using Error as the comment.
        /// </summary>
        private void ConnectError(Exception ex)
        {
            if (!SendMes)
            {
                BaseMon.Raise_OnSomething($"{NameUserAdapter} - {LanguageModel.GetString(LanguageBaseKeys.ErrorKey)}: {ex.Message}", false);
                if (IsConnect)
                {
                    //меняем статус у инструментов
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
                    CommonLogic._commonFunction.Alert(EnumNotice.Disconnect, null);
                    IsConnect = false;
                }
                SendMes = true;
            }
        }

        /// <summary>
        /// Loads tickers through the first wrapper, blocking the calling thread, and passes each
        /// one to AddSortInst. When updateFromServer is true, it makes a second request with the
        /// flag set to true and pushes the next refresh time five minutes ahead again.
        /// </summary>
        private void SetTicker(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, bool updateFromServer = false)
        {
            var first = _dictionaryConnectors.First();
            var tickers = first.Value.Rest.GetTickersAsync(avalibleInstrumentsModels, false).GetAwaiter().GetResult().ToList();
            if (tickers.Any())
            {
                foreach (var ee in tickers)
                {
                    AddSortInst(ee, ee.ClassCode, false);
                }
            }

            if (updateFromServer)
            {
                _lastTime = DateTime.UtcNow.AddMinutes(5);
                first = _dictionaryConnectors.First();
                tickers = first.Value.Rest.GetTickersAsync(avalibleInstrumentsModels, true).GetAwaiter().GetResult().ToList();
                if (tickers.Any())
                {
                    foreach (var ee in tickers)
                    {
                        AddSortInst(ee, ee.ClassCode, false);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the CommonLogic first. When wrappers exist, it starts a server ticker load in
        /// the background without awaiting it.
        /// </summary>
        public override void ExecuteUserConnector(string                                                             path)
        {
            this.CommonLogic = new CommonLogic(this);
            // With no wrapper yet, the first worker pass loads the tickers from the server.
            if (_dictionaryConnectors == null || !_dictionaryConnectors.Any())
            {
                _loadFromServer = true;
                return;
            }

            Task.Run(() => { SetTicker(AvalibleInstruments, true); });
        }

        /// <summary>
        /// Blocks the caller until the candles are downloaded through the first wrapper. The
        /// exchange value is always Binance, and deep and instr are not passed on.
        /// </summary>
        public override BelbeNor.Models.TimeFrameTransformModel.Candles GetHistoryData(
            AvalibleInstrumentsModel avalibleInstrument, EnumTimeFrameDownLoad timeFrame, DateTime dateStart,
            DateTime dateEnd, int deep, ForeignInstrumentModel instr = null)
        {
            var selectedExchange = InviaExchange.Binance;
            var connector = _dictionaryConnectors.First();
            return connector.Value.Rest.DownloadKlinesAsync(avalibleInstrument, selectedExchange, timeFrame, dateStart, dateEnd)
                .GetAwaiter().GetResult();
        }

        public override void GetSymbolsSupplyData()
        {
        }

        /// <summary>
        /// Only these five time frames are offered.
        /// </summary>
        public override List<EnumTimeFrameDownLoad> GetTimeFramesSupplyData()
        {
            return new List<EnumTimeFrameDownLoad>()
            {
                EnumTimeFrameDownLoad.Minutes1, EnumTimeFrameDownLoad.Minutes30,
                EnumTimeFrameDownLoad.Hour1, EnumTimeFrameDownLoad.Hour4, EnumTimeFrameDownLoad.Day,
            };
        }

        /// <summary>
        /// Returns "0" when no wrapper matches the account pair. Otherwise it returns the newly
        /// generated client order id even in public mode, where nothing is sent. The place and
        /// cancel calls are not awaited, so the id comes back before the exchange answers and a
        /// failed call does not reach the caller.
        /// </summary>
        public override string              TransactionOrder(ParamOfTransactionModel paramOfTransaction)
        { 
            CalcTransaction(_curTerminal);

            var paramWrapper = _dictionaryConnectors.FirstOrDefault(x =>
                x.Value.Rest.GetToken() == paramOfTransaction.Account &&
                x.Value.Rest.GetAccount() == paramOfTransaction.ClientCode);
            if (paramWrapper.Value == null)
            {
                return "0";
            }

            string clientOrderId = Guid.NewGuid().ToString();
            if (paramWrapper.Value.Rest.IsPrivate)
            {
                if (paramOfTransaction.TypeOrder == EnumTypeTransaction.NewOrder)
                {
                    // Limit orders and market orders are both sent with the PostOnly time in
                    // force.
                    if (!paramOfTransaction.IsMarketOrder)
                    {
                        paramWrapper.Value.Rest.PlaceOrderAsync(paramOfTransaction.Symbol, paramOfTransaction.ClassCode,
                            paramOfTransaction.Operation == EnumOperation.Sell ? InviaSide.Sell : InviaSide.Buy,
                            InviaOrderType.Limit,
                            clientOrderId, InviaTimeInForce.PostOnly, paramOfTransaction.Quantity,
                            paramOfTransaction.Price);
                    }
                    else
                    {
                        paramWrapper.Value.Rest.PlaceOrderAsync(paramOfTransaction.Symbol, paramOfTransaction.ClassCode,
                            paramOfTransaction.Operation == EnumOperation.Sell ? InviaSide.Sell : InviaSide.Buy,
                            InviaOrderType.Market,
                            clientOrderId, InviaTimeInForce.PostOnly, paramOfTransaction.Quantity);
                    }
                }

                if (paramOfTransaction.TypeOrder == EnumTypeTransaction.KillOrder)
                {
                    // OrderNumberForKill must convert to a 64-bit integer; otherwise Convert
                    // throws and the exception leaves this method.
                    paramWrapper.Value.Rest.CancelOrderAsync(Convert.ToInt64(paramOfTransaction.OrderNumberForKill));
                }
            }
            else
            {
                _queueMessage.PostMessage("Invia: " + LanguageModel.GetString(LanguageBaseKeys.SendOnlyUsePrivateModeKey));
            }

            return clientOrderId;
        }
        #endregion

        /// <summary>
        /// Incremented once for each UpdateGlass call.
        /// </summary>
        private int count;
        /// <summary>
        /// Sets the depth from the buy side alone: up to 12 levels gives 10, 13 to 42 gives 20, 43
        /// to 92 gives 50, and more than 92 gives 100. For example, 30 buy levels give a depth of
        /// 20.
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
            var isNew = true;
            // For a symbol already stored, copies the incoming levels into the stored glass up to
            // that glass's own Deep and fills the remaining slots with zeros. For example, with a
            // stored depth of 20 and 15 incoming buy levels, levels 0 to 14 are copied and 15 to
            // 19 are zeroed. Incoming levels beyond the stored depth are dropped, and the stored
            // Deep never changes.
            for (var i = 0; i < _glasses.Count; i++)
            {
                var gl = _glasses[i];
                if (gl != null && glass.Symbol == gl.Symbol)
                {
                    isNew = false;
                    for (var j = 0; j < gl.Deep; j++)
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

                        // Sell levels are copied without setting IsBuy.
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
            // Pads both sides of a new glass to its depth with empty quotations, so later updates
            // can index every slot up to Deep. The incoming object itself becomes the stored
            // glass.
            if (isNew)
            {
                for (var j = glass.QuotationsBuy.Count; j < glass.Deep; j++)
                {
                    glass.QuotationsBuy.Add(new GlassQuotation());
                }

                for (var j = glass.QuotationsSell.Count; j < glass.Deep; j++)
                {
                    glass.QuotationsSell.Add(new GlassQuotation());
                }

                // Because the scan runs backward, the ClassCode that remains comes from the match
                // at the lowest index. For example, with matches at indexes 2 and 7, index 7 is
                // applied first and index 2 overwrites it.
                for (var i = BaseTable.CurrentParamModelList.Count - 1; i >= 0; i--)
                {
                    if (BaseTable.CurrentParamModelList[i].Symbol == glass.Symbol)
                    {
                        glass.ClassCode = BaseTable.CurrentParamModelList[i].ClassCode;
                    }
                }
                _glasses.Add(glass);
                dataStorage.AddGlass(MainDispatcher, glass);
            }
        }
    }
}
