/*
 * Adapts the configured terminal items (the T2QItems collection held by the Data provider) to the
 * AbstractTerminal contract: connecting, disconnecting, sending transactions, reporting server
 * time and feeding order-book snapshots. Connect hands the item list to QuikUtil, hooks the DDE
 * glass channels and restarts DDE, then SetConnect builds a QuikTerminals object. The connection
 * and transaction events of that object are turned into per-item flags, comments and BaseMon
 * notifications. Account/client-code pairs are built from BaseTable positions and money limits and
 * attached to items lazily, through GetClienCodes on its first call or through SetAccounts from
 * SetServerTime. SetServerTime keeps a rolling local-to-server clock offset that GetServerTime
 * applies. A new trading date, or a configured local time window, triggers RefreshDde.
 */
using Adapter.Logic;
using Adapter.Model;
using Adapter.Model.Tables;
using Adapter.Quik.Model;
using Adapter.Quik.Model.Tables;
using Adapter.Quik.Providers.QuikIo;
using Adapter.Quik.Settings;
using Adapter.Quik.View;
using ClassControlsAndStyle.Dialogs;
using DevExpress.Xpf.Core;
using PRIVALIN.Resources;
using ETS.Util;
using ScriptSolution.Model;
using BelbeNor;
using BelbeNor.Config;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using BelbeNor.Terminals;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;

namespace Adapter.Quik
{
    public class QuikClass : AbstractTerminal
    {
        #region Var

        /// <summary>
        /// Owns T2QItems (the terminal items), the DDE server and the Glassess list; nearly every
        /// method below reads or changes these shared collections.
        /// </summary>
        internal Data DataProvider;
        /// <summary>
        /// Created in SetConnect and set back to null in Disconnect; TransactionOrder refuses to
        /// send while it is null.
        /// </summary>
        internal QuikTerminals Terminals;
        /// <summary>
        /// Assigned to the instance itself in both constructors, so passing StaticQuik is the same
        /// as passing this.
        /// </summary>
        public QuikClass StaticQuik;
        /// <summary>
        /// Shared singleton; UpdateGlass adds each newly seen order book here as well as to
        /// DataProvider.Glassess, so both lists hold the same Glass objects.
        /// </summary>
        private static readonly DataStorage storage = DataStorage.Instance;

        #region Load settings

        internal string PathSaveSettings;
        /// <summary>
        /// Created only by the path-only constructor; the debug constructor leaves it null, so
        /// SaveSettings and LoadSettings need the first constructor.
        /// </summary>
        private Adapter.Quik.Settings.History history;
        public QuikItems QuikItemsCol;
        /// <summary>
        /// Incremented by Check once per item with IsUse set; SetServerTime calls SetAccounts only
        /// when this equals 1.
        /// </summary>
        private int _countRunTerminals;
        /// <summary>
        /// Set at the start of SetAccountPairOnFirstConnection, so GetClienCodes merges position
        /// accounts into items only on its first call, even if that attempt fails.
        /// </summary>
        private bool _addAccounts;
        /// <summary>
        /// Set true on entry to SetAccounts and set back to false by Disconnect, or when
        /// SetAccounts produces no account string, so that SetServerTime tries again on a later
        /// newer time.
        /// </summary>
        private bool _setAccounts;
        #endregion
        #endregion

        #region Конструктор
        /// <summary>
        /// Data is built around this instance before History, because History receives DataProvider
        /// and its GetDdeGlass result replaces the DDE server's glass channel list; only this
        /// constructor sets NotCalcPing.
        /// </summary>
        public QuikClass(string path)
        {
            this.PathSaveSettings = path;
            this.StaticQuik = this;
            this.DataProvider = new Data(this.StaticQuik);
            this.CommonLogic = new CommonLogic(this.StaticQuik);
                this.history = new History(this.DataProvider, this.PathSaveSettings);
                this.DataProvider.ddeServer.DdeGlassChannelList = this.history.GetDdeGlass();
            this.QuikItemsCol = this.DataProvider.T2QItems;
            this.NotCalcPing = true;

        }

        /// <summary>
        /// Builds Data from a flag instead of this instance and creates no History;
        /// DebugCreateT2QItems is the matching way to fill items in this mode.
        /// </summary>
        public QuikClass(string path, bool onlyDebug)
        {
            this.PathSaveSettings = path;
            this.StaticQuik = this;
          
            this.CommonLogic = new CommonLogic(this.StaticQuik);
            this.DataProvider = new Data(true);
            this.QuikItemsCol = this.DataProvider.T2QItems;
        }


        #endregion

        /// <summary>
        /// Steps run in a fixed order: the data stream is stopped first, local deals, orders and
        /// stops are dropped, and only then is the main stream started again. MainStraem stays
        /// raised for the whole sequence.
        /// </summary>
        public void RefreshDde()
        {
            QuikUtil.MainStraem = true;
            QuikUtil.StopDDE();
            ClearTable();
            QuikUtil.StartDdeMainStream();
            QuikUtil.MainStraem = false;
        }

        /// <summary>
        /// Before the lists are emptied, each OrderModel and StopOrderModel is flagged as removed
        /// through IsOrderRefDel or IsStopOrderRefDel, so objects still held elsewhere carry that
        /// mark; entries of other types fail the as-cast and are skipped. Finally the DDE glass
        /// channels are reconnected to this instance.
        /// </summary>
        public void ClearTable()
        {
            BaseTable.DealsList.Clear();
            for (int i = BaseTable.OrdersList.Count - 1; i >= 0; i--)
            {
                var orderModel = BaseTable.OrdersList[i] as OrderModel;

                if (orderModel != null)
                {
                    orderModel.IsOrderRefDel = true;
                }
            }

            for (int i = BaseTable.StopsList.Count - 1; i >= 0; i--)
            {
                var st = BaseTable.StopsList[i] as StopOrderModel;

                if (st != null)
                {
                    st.IsStopOrderRefDel = true;
                }
            }

            // Clearing happens only after both flagging loops, so every flagged object was still
            // in its list while it was marked.
            BaseTable.OrdersList.Clear();
            BaseTable.StopsList.Clear();

            DataProvider.ddeServer.ConnectDdeGlass(this.StaticQuik);
        }

        #region Save/Load Parameters

        public override void SaveSettings()
        {
            this.history.Save();
        }

        public override void LoadSettings()
        {
            this.history.Load();
        }

        #endregion

        #region Method
        /// <summary>
        /// Only the DDE server is disconnected; terminal connections held in Terminals are left as
        /// they are.
        /// </summary>
        public void UnregistatedServer()
        {
            this.DataProvider.ddeServer.Disconnect();
        }

        /// <summary>
        /// Resets the running-terminal count, because Check adds one per used item on every call. A
        /// fresh QuikTerminals with both handlers is made whenever at least one item exists, and
        /// Check runs before Connects so privilege problems are reported first. Exceptions go to
        /// BaseMon instead of propagating, so Connect still reaches TestConnect.
        /// </summary>
        private void SetConnect()
        {
            try
            {
                this._countRunTerminals = 0;

                if (this.DataProvider.T2QItems.Count > 0)
                {
                    this.Terminals = null;

                    if (this.Terminals == null)
                    {
                        this.Terminals = new QuikTerminals(this.DataProvider);
                        this.Terminals.OnTerminalsConnectionChanged += Terminals_OnTerminalsConnectionChanged;                        
                        this.Terminals.OnTerminalsTransaction += Terminals_OnTerminalsTransaction;

                        this.Check();
                        this.Terminals.Connects();
                    }
                } 
            }
            catch (Exception error)
            {
                this.BaseMon.Raise_OnSomething("Попытка установить соединение. Ошибка: " + error.Message, false);
            }            
        }
        
        /// <summary>
        /// True when at least one item is configured, whether or not it is marked IsUse.
        /// </summary>
        public bool GetT2QItemsCount()
        {
            if (this.DataProvider.T2QItems.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// sender carries a status code; it is compared upper-cased against both the underscore and
        /// the no-underscore spelling of each code. Success-like codes update the matching used
        /// item, disconnect codes clear one flag on every item with that name, and the trailing
        /// checks then set the comment, log and raise alerts. IsConnect is always recomputed as
        /// IsConn &amp;&amp; IsConnTerminalToSever.
        /// </summary>
        private void Terminals_OnTerminalsConnectionChanged(string msgError, string name, bool isConnect, object sender)
        {
            // Placeholder that stays unattached when no item has this name, so the comments
            // written below then land on an object nobody holds.
            QuikItem quikItem = new QuikItem();

            if (sender.ToString().ToUpper() == "SUCCESS" || 
                sender.ToString().ToUpper() == "QUIK_CONNECTED" || 
                sender.ToString().ToUpper() == "ALREADY_CONNECTED_TO_QUIK" ||
                sender.ToString().ToUpper() == "QUIKCONNECTED" ||
                sender.ToString().ToUpper() == "ALREADYCONNECTEDTOQUIK")
            {
                // Position of the item among used items only, which is the index passed to
                // IsConnectQuikToServer. Example: items A (unused), B (used) and C (used) give x =
                // 1 when C matches.
                int x = 0;
                for (int i = 0; i < this.DataProvider.T2QItems.Count; i++)
                {
                    if (this.DataProvider.T2QItems[i].IsUse)
                    {
                        if (this.DataProvider.T2QItems[i].Name == name)
                        {
                            this.DataProvider.T2QItems[i].IsConn = true;
                            this.DataProvider.T2QItems[i].IsConnTerminalToSever = Terminals.IsConnectQuikToServer(x);
                            this.DataProvider.T2QItems[i].IsConnect = this.DataProvider.T2QItems[i].IsConn && this.DataProvider.T2QItems[i].IsConnTerminalToSever ;
                            quikItem = this.DataProvider.T2QItems[i];
                            this.DataProvider.T2QItems[i].Comment = "";
                            // The comment is cleared first and only refilled when the terminal
                            // reports no link to its server.
                            if (!this.DataProvider.T2QItems[i].IsConnTerminalToSever) { this.DataProvider.T2QItems[i].Comment = "Соединение терминала с сервером не установлено"; }
                            this.BaseMon.Raise_ConnectionResultEvent();
                            this.SetColor(this.DataProvider.T2QItems[i]);
                        }
                        x++;
                    }
                }               
            }
            else
            {
                // Unlike the success branch, matching here ignores IsUse, and codes other than the
                // two disconnect kinds leave both flags unchanged.
                for (int i = 0; i < this.DataProvider.T2QItems.Count; i++)
                {
                    if (this.DataProvider.T2QItems[i].Name == name)
                    {
                        if (sender.ToString().ToUpper() == "DLL_DISCONNECTED" || sender.ToString().ToUpper() == "DLLDISCONNECTED") { this.DataProvider.T2QItems[i].IsConn = false; }
                        if (sender.ToString().ToUpper() == "QUIK_DISCONNECTED" || sender.ToString().ToUpper() == "QUIKDISCONNECTED") { this.DataProvider.T2QItems[i].IsConnTerminalToSever = false; }
                        quikItem = this.DataProvider.T2QItems[i];
                        this.DataProvider.T2QItems[i].IsConnect = this.DataProvider.T2QItems[i].IsConn && this.DataProvider.T2QItems[i].IsConnTerminalToSever;
                        this.DataProvider.T2QItems[i].Comment = "";
                        this.SetColor(this.DataProvider.T2QItems[i]);                        
                    }
                }             
            }

            // These checks run after the item loop and overwrite the item's Comment that the loop
            // just cleared. For several items with the same name, quikItem is the last one
            // matched.
            if (sender.ToString().ToUpper() == "DLL_DISCONNECTED" || sender.ToString().ToUpper() == "DLLDISCONNECTED") { quikItem.Comment = "Соединение с терминалом потеряно"; base.BaseMon.Raise_OnSomething("Соединение потеряно. Терминал \"" + name + "\" ", false); base.BaseMon.Raise_AddWriteToLog("Соединение потеряно. Терминал \"" + name + "\" "); this.BaseMon.Raise_ConnectionResultEvent(); base.CommonLogic._commonFunction.Alert(BelbeNor.EnumNotice.Disconnect, null); }
            if (sender.ToString().ToUpper() == "QUIK_DISCONNECTED" || sender.ToString().ToUpper() == "QUIKDISCONNECTED") { quikItem.Comment = "Соединение терминала с сервером потеряно"; base.BaseMon.Raise_OnSomething("Соединение с сервером потеряно. Терминал: \"" + name + "\" ", false); base.BaseMon.Raise_AddWriteToLog("Соединение с сервером потеряно. Терминал: \"" + name + "\" "); this.BaseMon.Raise_ConnectionResultEvent(); base.CommonLogic._commonFunction.Alert(BelbeNor.EnumNotice.Disconnect, null); }
            // The server-connected codes only log here; their ConnectionResultEvent was already
            // raised inside the success loop.
            if (sender.ToString().ToUpper() == "QUIK_CONNECTED" || sender.ToString().ToUpper() == "ALREADY_CONNECTED_TO_QUIK" || sender.ToString().ToUpper() == "QUIKCONNECTED" || sender.ToString().ToUpper() == "ALREADYCONNECTEDTOQUIK") { base.BaseMon.Raise_OnSomething("Соединение с сервером установлено. Терминал: \"" + name + "\" ", false); base.BaseMon.Raise_AddWriteToLog("Соединение с сервером установлено. Терминал: \"" + name + "\" "); } 
            if (sender.ToString().ToUpper() == "SUCCESS") { base.BaseMon.Raise_OnSomething("Соединение установлено. Терминал \"" + name + "\" ", false); base.BaseMon.Raise_AddWriteToLog("Соединение установлено. Терминал \"" + name + "\" "); this.BaseMon.Raise_ConnectionResultEvent(); base.CommonLogic._commonFunction.Alert(BelbeNor.EnumNotice.Connect, null); }
            // Not-found and failed codes update the comment and notify, but raise no alert.
            if (sender.ToString().ToUpper() == "QUIK_TERMINAL_NOT_FOUND" ||sender.ToString().ToUpper() == "QUIKTERMINALNOTFOUND") { quikItem.Comment = "Терминал не запущен или не включены внешние транзакции"; base.BaseMon.Raise_OnSomething("\"" + name + "\" терминал не запущен или не включены внешние транзакции", false); this.BaseMon.Raise_ConnectionResultEvent(); }
            if (sender.ToString().ToUpper() == "FAILED") { quikItem.Comment = "Терминал не подключен"; base.BaseMon.Raise_OnSomething("Терминал не подключен: \"" + name + "\" ", false); this.BaseMon.Raise_ConnectionResultEvent(); }
        }

        /// <summary>
        /// Forwards the terminal transaction result unchanged to BaseMon listeners.
        /// </summary>
        private void Terminals_OnTerminalsTransaction(object error, int tid, double orderId, string msgError)
        {
            this.BaseMon.Raise_TransactionResultEvent(error, tid, orderId, msgError);
        }
        
        /// <summary>
        /// Returns a new list, but its entries are the same QuikItem objects, so edits through it
        /// change the configured items.
        /// </summary>
        public override List<ITerminalInfo> GetTerminalSetting()
        {
            List<ITerminalInfo> settings = new List<ITerminalInfo>();
            
            foreach (var s in DataProvider.T2QItems)
            {
                settings.Add(s);
            }

            return settings;
        }
        
        /// <summary>
        /// QuikUtil receives the items and the push-connect flag, and DDE is hooked and restarted
        /// before the item count is checked. DDE therefore runs even when no terminal is
        /// configured, and the method then returns false. Otherwise the result is whatever
        /// TestConnect finds after SetConnect.
        /// </summary>
        public override bool Connect()
        {
            QuikUtil.terminals = this.DataProvider.T2QItems;
            QuikUtil.IsPushConnect = true;

            this.DataProvider.ddeServer.ConnectDdeGlass(this.StaticQuik);
            QuikUtil.StopDDE();
            QuikUtil.StartDDE();

            if (this.DataProvider.T2QItems.Count <= 0)
            {
                return false;
            }

            this.SetConnect();

            return this.TestConnect();
        }

        /// <summary>
        /// IsConnect becomes true when at least one item has IsConn. For those items only, an empty
        /// AccountClientCode is filled as "code (account)", or as just the code when both are
        /// equal, and every pair is marked IsRealStop. Example: ClientCode "C1" with Account "A7"
        /// gives "C1 (A7)". Disconnect also calls this to recompute IsConnect.
        /// </summary>
        public bool TestConnect()
        {
            bool isConnect = false;
            foreach (var t in this.DataProvider.T2QItems)
            {
                if (t.IsConn)
                {
                    foreach (var pair in t.AccountsPairs)
                    {
                        if (string.IsNullOrEmpty(pair.AccountClientCode))
                        {
                            pair.AccountClientCode = (pair.ClientCode != pair.Account) ? pair.ClientCode + " (" + pair.Account + ")" : pair.ClientCode;
                        }

                        pair.IsRealStop = true;
                    }

                    isConnect = true;
                }
            }

            this.IsConnect = isConnect;

            return isConnect;
        }

        /// <summary>
        /// For each used item, scans all running processes for one named "info" whose main module
        /// path equals the item path plus "\info.exe". Reading MainModule can throw, and the caught
        /// message is kept in error. A matching process found later in the scan puts the item name
        /// back. Only when error differs from the name after the scan does the item get a comment,
        /// a message and the dialog flag.
        /// </summary>
        private bool Check()
        {
            var connect = false;
            var procList = Process.GetProcesses().ToList<Process>();
            bool isNeedRunAdmin = false;
            string error = "";
            
            foreach (var terminal in DataProvider.T2QItems)
            {
                if (terminal.IsUse)
                {
                    _countRunTerminals++;
                    error = terminal.Name;

                    for (int i = 0; i < procList.Count; i++)
                    {                          
                            try
                            {
                                // Exact, case-sensitive string comparison; a Path ending in a
                                // backslash yields a double backslash and never matches.
                                if (procList[i].ProcessName == "info" && procList[i].MainModule.FileName == terminal.Path + @"\info.exe")
                                {
                                    error = terminal.Name;                                    
                                    break;
                                }
                            }
                            catch (Exception ex)
                            {
                                error = ex.Message;
                            }                        
                    }

                    if (error != terminal.Name)
                    {
                        terminal.Comment = "Название: " + terminal.Name + " Error: " + error;
                        BaseMon.Raise_OnSomething("Название: " + terminal.Name + " Error: " + error, false);
                        isNeedRunAdmin = true;
                    }
                }

            }

            // One dialog is raised after all items are checked, and it shows only the last error
            // text.
            if (isNeedRunAdmin)
            {
                new DialogMessage("Один или несколько Quik запущены под правами, отличными от прав ETS. Запустите программы под одинаковыми правами - администратора или пользователя. Ошибка: " + error, LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
            }

            return connect;
        }

        /// <summary>
        /// IsLoad and IsPushConnect are cleared in all cases, but terminals and DDE are stopped
        /// only when items exist and Terminals is set. TestConnect then recomputes IsConnect from
        /// the item flags as the last events left them. _setAccounts is reset outside the try
        /// block, so SetServerTime can fill accounts again after a reconnect.
        /// </summary>
        public override void Disconnect()
        {
            try
            {
                this.IsLoad = false;
                QuikUtil.IsPushConnect = false;               

                if (this.DataProvider.T2QItems.Count > 0 && this.Terminals != null)
                {
                    this.Terminals.Disconnect();

                    QuikUtil.StopDDE();
                    this.Terminals = null;

                    TestConnect();

                    this.BaseMon.Raise_OnSomething("Все имеющиеся соединения разорваны", false);
                }
            }
            catch (Exception error)
            {
                this.BaseMon.Raise_OnSomething("Попытка разорвать все соединение quik. Ошибка: " + error.Message, false);
            }

            this._setAccounts = false;
        }
        
        /// <summary>
        /// One symbol per CurrentParamModelList entry, in list order; duplicates are kept.
        /// </summary>
        internal IList<string> GetSeccodeList()
        {
            IList<string> seccodeNames = new List<string>();

            foreach (var secod in BaseTable.CurrentParamModelList)
            {
                seccodeNames.Add(secod.Symbol);
            }

            return seccodeNames;
        }

        /// <summary>
        /// Builds pairs from two sources: share positions and futures money limits. For positions,
        /// needAdd is set when an equal Account/ClientCode pair is already collected, and a pair is
        /// added only when it stays false and the position is a PositionSharesModel. Positions of
        /// other types only take part in the duplicate check.
        /// </summary>
        public List<AccountsPair> GetPairClienCodesAccount()
        {
            List<AccountsPair> clienCodesAccount = new List<AccountsPair>();
            List<IPositionSymbol> positions = BaseTable.Positions;

            for (int i = 0; i < positions.Count; i++)
            {
                bool needAdd = false;

                for (int j = 0; j < clienCodesAccount.Count; j++)
                {
                    if (clienCodesAccount[j].Account == positions[i].Account && 
                        clienCodesAccount[j].ClientCode == positions[i].ClientCode)
                    {
                        needAdd = true;
                    }
                }

                if (!needAdd && positions[i] is PositionSharesModel)                
                {
                    clienCodesAccount.Add(new AccountsPair()
                    {
                        Account = positions[i].Account,
                        ClientCode = positions[i].ClientCode,
                        AccountClientCode = positions[i].ClientCode + " (" + positions[i].Account + ")",
                        IsRealStop = true
                    });
                }
            }

            // Each futures limit with a non-empty Account and a TypeLimit other than the three Cfg
            // values adds a pair that uses the account as client code. These are not deduplicated,
            // so two qualifying limits on account "F1" give two "F1" pairs.
            for (int i = 0; i < BaseTable.MoneyLimits.Count; i++)
            {
                var item = BaseTable.MoneyLimits[i];
                if (item is LimitMoneyFuturesModel)
                {
                    var futlimit = item as LimitMoneyFuturesModel; 

                    if (!string.IsNullOrEmpty(futlimit.Account) && 
                        futlimit.TypeLimit != Cfg.ZalogMoney &&
                        futlimit.TypeLimit != Cfg.KliringMoney &&
                        futlimit.TypeLimit != Cfg.KliringZalogMoney)
                    {
                        clienCodesAccount.Add(new AccountsPair()
                        {
                            Account = futlimit.Account,
                            ClientCode = futlimit.Account,
                            AccountClientCode = futlimit.Account,
                            IsRealStop = true
                        });
                    }
                }
            }

            return clienCodesAccount;
        }
        
        /// <summary>
        /// Flattens the pairs of used items into one list; the entries are the same pair objects
        /// held by the items.
        /// </summary>
        public List<AccountsPair> GetAddPairClienCodesAccount()
        {
            List<AccountsPair> clienCodesAccount = new List<AccountsPair>();

            foreach (var item in this.DataProvider.T2QItems)
            {
                if (item.IsUse)
                {
                    foreach (var acc in item.AccountsPairs)
                    {
                        clienCodesAccount.Add(acc);
                    }
                } 
            }

            return clienCodesAccount;
        }

        /// <summary>
        /// Writes into T2QItems[0] on the assumption that it is the item just added, which holds
        /// only when the collection was empty before.
        /// </summary>
        public void DebugCreateT2QItems()
        {
            this.DataProvider.T2QItems.Add(new QuikItem() { IsUse = true });

            var clientCodes = this.GetPairClienCodesAccount();

            foreach (var item in clientCodes)
            {
                this.DataProvider.T2QItems[0].AccountsPairs.Add(item);
            }            
        }

        /// <summary>
        /// Chooses a target item: the only item when exactly one exists, otherwise the last item
        /// that has no pairs. Candidate pairs already present on any item, compared by Account and
        /// ClientCode, are removed. The rest go to the target, AccountsString is replaced, and
        /// settings are saved. Example: one item holding (C1, A1) and positions giving (C1, A1) and
        /// (C2, A2) add only (C2, A2), with AccountsString "C2; ".
        /// </summary>
        private void SetAccountPairOnFirstConnection()
        {
            try
            {
                var posList = this.GetPairClienCodesAccount();

                this._addAccounts = true;

                QuikItem addItem = null;

                // With a single item, that item is the target even when it already has pairs.
                if (this.DataProvider.T2QItems.Count == 1)
                {
                    addItem = this.DataProvider.T2QItems[0];
                }

                foreach (var item in this.DataProvider.T2QItems)
                {
                    if (item.AccountsPairs.Count == 0)
                    {
                        addItem = item;
                    }

                    foreach (var pair in item.AccountsPairs)
                    {
                        // Runs backwards because entries are removed from posList while it is
                        // being indexed.
                        for (int i = posList.Count - 1; i >= 0; i--)
                        {
                            if (pair.Account == posList[i].Account && pair.ClientCode == posList[i].ClientCode)
                            {
                                posList.RemoveAt(i);
                            }
                        }
                    }
                }

                // Nothing is saved when there is no target, for example when several items exist
                // and every one already has pairs.
                if (addItem != null && posList.Count > 0)
                {
                    string values = "";

                    foreach (var pair in posList)
                    {
                        addItem.AccountsPairs.Add(pair);
                        values += pair.ClientCode + "; ";
                    }

                    addItem.AccountsString = values;

                    this.SaveSettings();
                }
            }
            catch (Exception ex)
            {
                this.StaticQuik.BaseMon.Raise_OnSomething("Quik ошибка: " + ex.Message, false);
            }
        }

        /// <summary>
        /// The first call merges position accounts into the items. Each later call only builds
        /// display strings for the pairs of used items, "code (account)" or just the code when both
        /// are equal, and marks each pair IsRealStop.
        /// </summary>
        public IList<string> GetClienCodes()
        {
            if (!this._addAccounts)
            {
                this.SetAccountPairOnFirstConnection();
            }

            IList<string> clienCodes = new List<string>();

            foreach (var item in this.DataProvider.T2QItems)
            {
                if (item.IsUse)
                {
                    foreach (var pair in item.AccountsPairs)
                    {
                        if (pair.ClientCode != pair.Account)
                        {
                            clienCodes.Add(pair.ClientCode + " (" + pair.Account + ")");
                        }
                        else
                        {
                            clienCodes.Add(pair.ClientCode);
                        }

                        pair.IsRealStop = true;
                    }
                }
            }
           
            return clienCodes;
        }

        /// <summary>
        /// Returns the first LimitMoneySharesModel whose ClientCode matches and whose Firm equals
        /// the firm of the matching share position; GetFirmId is called again for every candidate
        /// limit. As a side effect, the account is written onto the found limit. Returns null when
        /// nothing matches.
        /// </summary>
        public IMoneyLimit GetImoneyItem(string clientCode, string account)
        {
            foreach (var item in BaseTable.MoneyLimits)
            {
                var moneyLimit = item as LimitMoneySharesModel;

                if (moneyLimit != null && item.ClientCode == clientCode && this.GetFirmId(clientCode, account) == moneyLimit.Firm)
                {
                    moneyLimit.Account = account;

                    return item;
                }
            }

            return null;
        }
         
        /// <summary>
        /// Takes the firm of the first PositionSharesModel with this client code and account; other
        /// position types are skipped. Without a match the result is "", so only a limit whose Firm
        /// is "" can match in GetImoneyItem.
        /// </summary>
        private string GetFirmId(string clientCode, string account)
        {
            string firmId = "";

            foreach (var item in BaseTable.Positions)
            {
                if (item.ClientCode == clientCode && account == item.Account)
                {
                    var posFut = item as PositionSharesModel;

                    if (posFut != null)
                    {
                        firmId = posFut.Firm;
                        break;
                    }
                }
            }

            return firmId;
        }

        /// <summary>
        /// Scans every item, used or not, and keeps overwriting the result, so the last matching
        /// pair wins; returns "" when no pair has this client code.
        /// </summary>
        public string GetAccount(string clientCode)
        {
            string account = "";

            foreach (var item in this.DataProvider.T2QItems)
            {
                foreach (var pair in item.AccountsPairs)
                {
                    if (clientCode == pair.ClientCode)
                    {
                        account = pair.Account;
                    }
                }
            }
          
            return account;
        }

        public QuikItems GetQuikItems()
        {
            return this.DataProvider.T2QItems;
        }

        /// <summary>
        /// Shows the settings window modally, owned by MainSettings.Owner, and reads the result
        /// from its Tag. Convert.ToBoolean turns a null Tag into false and throws for a value it
        /// cannot convert.
        /// </summary>
        public bool AutoSettingQuiks(QuikItem item)
        {
            AutoSettnigsQuik ssq =
                new AutoSettnigsQuik(this.StaticQuik, item) { Owner = MainSettings.Owner };
            ssq.ShowDialog();

            return Convert.ToBoolean(ssq.Tag);
        }

        /// <summary>
        /// A non-null argument that is not a QuikItem becomes null through the as-cast before
        /// Remove is called.
        /// </summary>
        public void DelQuik(object quikItem)
        {
            if (quikItem != null)
            {
                var item = quikItem as QuikItem;
                this.StaticQuik.DataProvider.T2QItems.Remove(item);
            }
        }

        public ObservableCollection<DdeGlass> GetDdeGlassChannelList()
        {
            return this.DataProvider.ddeServer.DdeGlassChannelList;
        }

        /// <summary>
        /// True when any item, used or not, holds a pair with the robot's client code and reports
        /// IsConnTerminalToSever.
        /// </summary>
        public override bool GetConnecTerminalToServer(BaseRobotModel brm)
        {
            for (int i = 0; i < DataProvider.T2QItems.Count; i++)
            {
                foreach (AccountsPair s in DataProvider.T2QItems[i].AccountsPairs)
                {
                    if (s.ClientCode == brm.ClientCode && DataProvider.T2QItems[i].IsConnTerminalToSever)
                    {
                        return true;
                    }
                }
            }

                


            return false;
        }

        /// <summary>
        /// No subscription is made here; the robot is only marked as tick-loaded and success is
        /// reported.
        /// </summary>
        public override bool SubScribeTickAndQuote(BaseRobotModel brm)
        {
            brm.IsTickLoad = true;
            return true;
        }

        /// <summary>
        /// Logs the parameters, then refuses with "0" when a non-cancel order has zero or negative
        /// quantity or no symbol. Market orders get price 0 unless their class code is one of the
        /// two CfgBelbeNor codes. Terminals is read once into a local, so the null check and
        /// SendOrder use the same reference. The id returned afterwards is read from
        /// paramOfTransaction.TrandId.
        /// </summary>
        public override string TransactionOrder(ParamOfTransactionModel paramOfTransaction)
        {
            if (paramOfTransaction.TypeOrder == EnumTypeTransaction.KillOrder ||
                paramOfTransaction.TypeOrder == EnumTypeTransaction.KillStopOrder)
            {
                if (paramOfTransaction.TypeOrder == EnumTypeTransaction.KillOrder)
                {
                    this.BaseMon.Raise_OnSomething(
                        "Параметры транзакции. Снятие заявки Код клиента=" + paramOfTransaction.ClientCode +
                        " Счет=" + paramOfTransaction.Account +
                        " № заявки=" + paramOfTransaction.OrderNumberForKill +
                        " Код класса=" + paramOfTransaction.ClassCode +
                        " Инструмент=" + paramOfTransaction.Symbol, false);
                }

                if (paramOfTransaction.TypeOrder == EnumTypeTransaction.KillStopOrder)
                {
                    this.BaseMon.Raise_OnSomething(
                        "Параметры транзакции. Снятие стоп-заявки Код клиента=" + paramOfTransaction.ClientCode +
                        " Счет=" + paramOfTransaction.Account +
                        " № стоп-заявки=" + paramOfTransaction.StopOrderNumberForKill +
                        " Код класса=" + paramOfTransaction.ClassCode +
                        " Инструмент=" + paramOfTransaction.Symbol, false);
                }
            }
            else
            {
                this.BaseMon.Raise_OnSomething(
                    "Параметры транзакции." +
                    "Код клиента=" + paramOfTransaction.ClientCode +
                    " Счет=" + paramOfTransaction.Account +
                    " Операция=" + (paramOfTransaction.Operation == EnumOperation.Buy ? 'B' : 'S') +
                    " Код класса=" + paramOfTransaction.ClassCode +
                    " Инструмент=" + paramOfTransaction.Symbol +
                    " Объем=" + paramOfTransaction.Quantity +
                    " Цена=" + paramOfTransaction.Price, false);
            }

            // Cancel transactions are exempt, since they identify an existing order by number
            // rather than by quantity.
            if (paramOfTransaction.Quantity <= 0 &&
                paramOfTransaction.TypeOrder != EnumTypeTransaction.KillOrder &&
                paramOfTransaction.TypeOrder != EnumTypeTransaction.KillStopOrder)
            {
                this.BaseMon.Raise_OnSomething("Отмена отправки транзакции, т.к. количестов лотов/контрактов 0 или меньше.", false);
                return "0";
            }

            if (string.IsNullOrEmpty(paramOfTransaction.Symbol) &&
                paramOfTransaction.TypeOrder != EnumTypeTransaction.KillOrder &&
                paramOfTransaction.TypeOrder != EnumTypeTransaction.KillStopOrder)
            {
                this.BaseMon.Raise_OnSomething("Отмена отправки транзакции, т.к. не указан код инструмента.", false);
                return "0";
            }
            
            // Example: a market order on any other class code is sent with Price 0, while one on
            // either of the two listed codes keeps its given price.
            if (paramOfTransaction.IsMarketOrder &&
                paramOfTransaction.ClassCode != CfgBelbeNor.ClasscodeSpbfut &&
                paramOfTransaction.ClassCode != CfgBelbeNor.ClassCodeSpbopt)
            {
                paramOfTransaction.Price = 0;
            }

            var terminals = this.Terminals;

            if (terminals == null)
            {
                this.BaseMon.Raise_OnSomething("Отмена отправки транзакции, т.к. нет соединения с терминалами.", false);
                return "0";
            }

            terminals.SendOrder(paramOfTransaction).ToString();

            // "-1" is reported as the robot's account missing from the connected terminals'
            // accounts, and is returned to the caller as "0".
            if (paramOfTransaction.TrandId == "-1")
            {
                this.BaseMon.Raise_OnSomething("Счет"+ paramOfTransaction.ClientCode+", указанный в роботе отсутствует среди счетов подключенных квиков", false);
                paramOfTransaction.TrandId = "0";
            }            
          
            return paramOfTransaction.TrandId.ToString();
        }

        /// <summary>
        /// Intentionally empty; this adapter takes no user connector path.
        /// </summary>
        public override void ExecuteUserConnector(string path)
        {
        }

        /// <summary>
        /// Acts only on the first used item. If that item already has pairs, it returns with
        /// _setAccounts left true. Otherwise it adds pairs from GetPairClienCodesAccount, sets
        /// IsRealStop and AccountClientCode on each, and appends "display;" to AccountsString.
        /// Appending does not reset earlier text. An empty AccountsString sets _setAccounts back to
        /// false, so a later call tries again.
        /// </summary>
        private void SetAccounts()
        {
            _setAccounts = true;
            foreach (var t in this.DataProvider.T2QItems)
            {
                if (t.IsUse)
                {
                    if (t.AccountsPairs.Count > 0)
                    {
                        return;
                    }

                    foreach (var pair in this.GetPairClienCodesAccount())
                    {
                        t.AccountsPairs.Add(pair);
                    } 

                    foreach (var pair in t.AccountsPairs)
                    {
                        pair.IsRealStop = true;

                        if (pair.ClientCode != pair.Account)
                        {
                            pair.AccountClientCode = pair.ClientCode + " (" + pair.Account + ")";

                        }
                        else
                        {
                            pair.AccountClientCode = pair.ClientCode;
                        }

                        if (!string.IsNullOrEmpty(pair.AccountClientCode))
                        {
                            t.AccountsString += pair.AccountClientCode + ";";
                        }
                    }

                    if (!string.IsNullOrEmpty(t.AccountsString))
                    {
                        break;
                    }
                    
                    _setAccounts = false;

                    return;
                }
            }
        }

        /// <summary>
        /// Last server time accepted by SetServerTime; the offset is only updated when a strictly
        /// newer time arrives.
        /// </summary>
        private DateTime _tmpTime { get; set; }

        private TimeSpan DiffTime { get; set; }

        /// <summary>
        /// Average local-minus-server offset in seconds over the last ten accepted times, already
        /// including the 0.5 s shift.
        /// </summary>
        private double _diffTimeSeconds { get; set; }

        /// <summary>
        /// While connected, and when the offset is beyond 0.000001 s, server time is computed as
        /// local now minus the offset. Example: an offset of 2.5 s reports 10:00:07.5 at a local
        /// time of 10:00:10. Each call may also trigger the local-time DDE restart. When not
        /// connected, the last TimeServer is returned unchanged.
        /// </summary>
        public override DateTime GetServerTime()
        {
            if (IsConnect)
            {
                if (Math.Abs(_diffTimeSeconds) > 0.000001)
                    TimeServer = DateTime.Now.AddSeconds(-_diffTimeSeconds);

                SetServerTimeLocalTime();

            }
            return TimeServer;
        }

        /// <summary>
        /// Counts server times older than _tmpTime; more than 30 of them forces _tmpTime to accept
        /// the older time.
        /// </summary>
        int countLess = 0;
        /// <summary>
        /// Rolling window of at most ten offsets, oldest first.
        /// </summary>
        List<double> timeList = new List<double>();
        /// <summary>
        /// Date of the last DDE restart or of the first server time seen; shared by SetServerTime
        /// and SetServerTimeLocalTime, so a restart by either suppresses the other for that date.
        /// </summary>
        DateTime _prevTradeDateTime;
        DateTime _dateTimeLog;

        /// <summary>
        /// Feeds the clock-offset average and the date-rollover restart. The offset part runs only
        /// while connected; the rollover part runs in every case.
        /// </summary>
        public void SetServerTime(DateTime time)
        {
            if (IsConnect)
            {
                if (_tmpTime > time)
                    countLess++;



                // A later date, or more than 30 older times in a row, resets _tmpTime to this
                // time. The block below is then skipped for this call, because the two times are
                // equal.
                if ((_tmpTime.Date != time.Date && _tmpTime.Date < time.Date) || countLess > 30)
                {
                    _tmpTime = time;
                    countLess = 0;
                }

                if (_tmpTime < time)
                {
                    countLess = 0;

                    // Accounts are filled from server-time ticks only when Check counted exactly
                    // one used terminal and they are not set yet.
                    if (!_setAccounts && _countRunTerminals == 1)
                    {
                        SetAccounts();
                    }

                    // Example: local 10:00:05 and server 10:00:02 give 3 s, and the 0.5 s shift
                    // below makes 2.5 s.
                    DiffTime = DateTime.Now - time;

                    DiffTime = DiffTime.Add(new TimeSpan(0, 0, 0, 0, -500)); //сделал задрежку 0,5 сек между временем терминала и сервера

                    double r = DiffTime.TotalSeconds;
                    _tmpTime = time;

                    timeList.Add(r);

                    if (timeList.Count > 10)
                    {
                        timeList.RemoveAt(0);
                    }

                    double ret = 0;

                    for (int i = 0; i < timeList.Count; i++)
                    {
                        ret += timeList[i];
                    }

                    // timeList is never empty here, because a value was just added, so the
                    // division has a non-zero count.
                    _diffTimeSeconds = ret / timeList.Count;
                }
            }

            // Only a strictly later date triggers anything; earlier dates are ignored.
            if (_prevTradeDateTime.Date != time.Date && _prevTradeDateTime.Date < time.Date)
            {
                // Year 1 is the default DateTime, so the first server time ever seen is only
                // recorded and does not restart DDE.
                if (_prevTradeDateTime.Year == 1)
                {
                    _prevTradeDateTime = time;
                    return;
                }

                _prevTradeDateTime = time;

                this.BaseMon.Raise_OnSomething("Перезапуск ДДЕ сервера", false);
                this.BaseMon.Raise_AddWriteToLog("Перезапуск ДДЕ сервера. Время сервера" + time.ToLongTimeString());

                RefreshDde();
            }

        }

        /// <summary>
        /// When auto-restart is enabled and no restart is recorded for today, a local time of day
        /// inside [From, To], both ends inclusive, records now and restarts DDE. Example: From
        /// 06:00 and To 06:30 restart once at a call at 06:10, and later calls that day are
        /// skipped. When From is later than To, the window never matches.
        /// </summary>
        public void SetServerTimeLocalTime()
        {
            if (MainSettings.TerminalSettng.QuikSetting.IsAutoRestartDde)
            {
                if (_prevTradeDateTime.Date != DateTime.Now.Date)
                {
                    if (MainSettings.TerminalSettng.QuikSetting.TimeRestartDdeFrom.TimeOfDay <= DateTime.Now.TimeOfDay)
                    {
                        if (DateTime.Now.TimeOfDay <= MainSettings.TerminalSettng.QuikSetting.TimeRestartDdeTo.TimeOfDay)
                        {
                            _prevTradeDateTime = DateTime.Now;

                            this.BaseMon.Raise_OnSomething("Перезапуск ДДЕ сервера по локальному времени", false);
                            this.BaseMon.Raise_AddWriteToLog("Перезапуск ДДЕ сервера по локальному времени. Время сервера" + DateTime.Now.ToLongTimeString());

                            RefreshDde();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Depth is chosen from the buy side only: up to 12 quotes gives 10, 13 to 42 gives 20, and
        /// more than 42 gives 50, so 15 buy quotes give 20. A symbol already held is updated in
        /// place. A new symbol is padded to its depth, given a combined ladder and registered in
        /// both lists.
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

            bool isFirstAdd = true;

            for (int i = 0; i < DataProvider.Glassess.Count; i++)
            {
                Glass item = DataProvider.Glassess[i];

                // Updating an existing book copies values into its existing GlassQuotation objects
                // instead of replacing them, so the same objects placed in QuotationsFull stay
                // current.
                if (glass.Symbol == item.Symbol)
                {
                    isFirstAdd = false;

                    // Uses the stored book's own Deep, which was fixed when the book was first
                    // added; incoming levels beyond it are dropped and missing ones are
                    // zero-filled.
                    for (int j = 0; j < item.Deep; j++)
                    {
                        if (j < glass.QuotationsBuy.Count)
                        {
                            (item.QuotationsBuy[j] as GlassQuotation).IsBuy = true;
                            (item.QuotationsBuy[j] as GlassQuotation).Qty = glass.QuotationsBuy[j].Qty;
                            (item.QuotationsBuy[j] as GlassQuotation).Price = glass.QuotationsBuy[j].Price;
                        }
                        else
                        {
                            (item.QuotationsBuy[j] as GlassQuotation).IsBuy = true;
                            (item.QuotationsBuy[j] as GlassQuotation).Qty = 0;
                            (item.QuotationsBuy[j] as GlassQuotation).Price = 0;
                        }

                        if (j < glass.QuotationsSell.Count)
                        {
                            (item.QuotationsSell[j] as GlassQuotation).IsBuy = false;
                            (item.QuotationsSell[j] as GlassQuotation).Qty = glass.QuotationsSell[j].Qty;
                            (item.QuotationsSell[j] as GlassQuotation).Price = glass.QuotationsSell[j].Price;
                        }
                        else
                        {
                            (item.QuotationsSell[j] as GlassQuotation).IsBuy = false;
                            (item.QuotationsSell[j] as GlassQuotation).Qty = 0;
                            (item.QuotationsSell[j] as GlassQuotation).Price = 0;
                        }

                    }

                }
            }

            if (isFirstAdd)
            {

                // The loop runs backwards and assigns on every match, so the class code comes from
                // the lowest-index entry with this symbol.
                for (int p = BaseTable.CurrentParamModelList.Count - 1; p >= 0; p--)
                {

                    if (BaseTable.CurrentParamModelList[p].Symbol == glass.Symbol)
                    {
                        glass.ClassCode = BaseTable.CurrentParamModelList[p].ClassCode;
                    }
                }



                // Pads each side with empty quotations up to Deep so the ladder below can index
                // every level.
                for (int j = glass.QuotationsBuy.Count; j < glass.Deep; j++)
                {
                    glass.QuotationsBuy.Add(new GlassQuotation());
                }

                for (int j = glass.QuotationsSell.Count; j < glass.Deep; j++)
                {
                    glass.QuotationsSell.Add(new GlassQuotation());
                }

                for (int i = 0; i < glass.Deep * 2; i++)
                {
                    glass.QuotationsFull.Add(new GlassQuotation());
                }

                // Sells fill the top half reversed and buys the bottom half. Example with Deep 10:
                // sell level 0 goes to index 9, sell level 9 to index 0, buy level 0 to index 10
                // and buy level 9 to index 19.
                for (int j = 0; j < glass.Deep; j++)
                {
                    glass.QuotationsFull[glass.Deep + j] = glass.QuotationsBuy[j];
                    glass.QuotationsFull[glass.Deep - 1 - j] = glass.QuotationsSell[j];
                }

                DataProvider.Glassess.Add(glass);
                storage.Glasses.Add(glass);
            }
        }

        /// <summary>
        /// Incremented once per UpdateGlass call.
        /// </summary>
        int count = 0;

        /// <summary>
        /// Supplies no symbols; with the empty time-frame list and empty Candles below, this
        /// adapter offers no history download.
        /// </summary>
        public override void GetSymbolsSupplyData()
        {
        }

        public override List<EnumTimeFrameDownLoad> GetTimeFramesSupplyData()
        {
            return new List<EnumTimeFrameDownLoad>();
        }

        public override Candles GetHistoryData(AvalibleInstrumentsModel symbol, EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd, int deep,
            ForeignInstrumentModel instr = null)
        {
            return new Candles();
        }
        #endregion
    }
}
