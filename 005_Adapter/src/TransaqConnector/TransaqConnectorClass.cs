/*
 * Connects the adapter to one or more Transaq XML connector sessions and routes commands and
 * orders through them. Connect collects the settings items marked for use, gives each a numbered
 * connector, hooks its data event and sends a login command. The first of those items becomes the
 * main one, and its connector serves the quote, tick, history and server-time requests.
 * TransactionOrder picks the connector of the session that owns the order's client code, and uses
 * a union portfolio code instead when the client account has one. A five-second dispatcher timer
 * starts a background worker that asks each session for its union portfolios, and UpdateSecurity
 * merges incoming instrument data into the shared BaseTable list.
 */
using BelbeNor.CommonSettings.Terminals;
using Adapter.Logic;
using Adapter.Model;
using Adapter.TransaqConnector.Logik;
using Adapter.TransaqConnector.Model;
using Adapter.TransaqConnector.Model.BaseTransaqCalss;
using Adapter.TransaqConnector.Settings;
using ScriptSolution.Model;
using BelbeNor.Config;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using BelbeNor.Terminals;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml.Serialization;
using System.Xml.Linq;
using System.Windows.Threading;
using Brushes = System.Windows.Media.Brushes;
using Label = System.Windows.Controls.Label;
using BelbeNor;

namespace Adapter.TransaqConnector
{
    /// <summary>
    /// Класс отвечающий за подключение адаптера к торговому терминалу TransaqConnector и работу с ним через API
    /// </summary>
    public class TransaqConnectorClass : AbstractTerminal, ITerminal
    {
        /// <summary>
        /// Поставщик данных
        /// </summary>
        internal Data DataProvider;

        /// <summary>
        /// Статический класс
        /// </summary>
        public TransaqConnectorClass StaticTrCon;

        /// <summary>
        /// Путь, по которому сохраняем служебные файлы
        /// </summary>
        internal string PathSaveSettings;

        /// <summary>
        /// Активный коннектор
        /// </summary>
        public ITxmlConnector OConn;

        /// <summary>
        /// Папка с данными о терминале
        /// </summary>
        private string _apDir;

        /// <summary>
        /// История.
        /// </summary>
        private History _history;

        /// <summary>
        /// В данный момент подключаем к терминалу
        /// </summary>
        public bool BConnecting;

        /// <summary>
        /// В данный момент отклваемя от терминала
        /// </summary>
        public bool BDisconnecting;

        /// <summary>
        /// Идет-ли подключение к терминалу в данный момент
        /// </summary>
        public bool BConnected;

        /// <summary>
        /// Общие настройки
        /// </summary>
        internal TrConSettingModel commonSetting;

        /// <summary>
        /// Set after the first "history is not requested" message, so SubScribeHistory logs that
        /// notice only once per instance.
        /// </summary>
        private bool IsSendMessageHisoryNotLoad;

        /// <summary>
        /// Builds the XML transaction document that TransactionOrder sends for each order.
        /// </summary>
        ChoiceTransactionTrCon choiceTransactionTrCon = new ChoiceTransactionTrCon();

        /// <summary>
        /// Runs Work off the UI thread. _dsTimer_Tick starts it only when it is idle, so two runs
        /// never overlap.
        /// </summary>
        BackgroundWorker woker = new BackgroundWorker();
        /// <summary>
        /// Ticks every five seconds once the constructor starts it, and each tick may start the
        /// union-portfolio worker.
        /// </summary>
        DispatcherTimer _dsTimer = new DispatcherTimer();
        /// <summary>
        /// Holds the settings items with IsUse set. Connect rebuilds it, and Reconnect, Disconnect,
        /// Work and TransactionOrder walk it.
        /// </summary>
        List<TrConItem> _useTrItems = new List<TrConItem>();

        /// <summary>
        /// Always true here, so TransactionOrder writes every order's parameters to the monitor
        /// log.
        /// </summary>
        bool _addAdditionalLogOfTrasaction = true;

        #region Конструкторы

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="path"></param>
        public TransaqConnectorClass(string path)
        {
            // Creates path\Logs and then path\Logs\TrCon. Service files go to the inner folder,
            // while History receives the original root path.
            try
            {
                PathSaveSettings = path;
                if (!Directory.Exists(path + "\\" + "Logs"))
                {
                    Directory.CreateDirectory(path + "\\" + "Logs");
                }
                if (!Directory.Exists(path + "\\" + "Logs" + "\\" + "TrCon"))
                {
                    Directory.CreateDirectory(path + "\\" + "Logs" + "\\" + "TrCon");
                }
                PathSaveSettings = path + "\\" + "Logs" + "\\" + "TrCon";
                // The instance points to itself through StaticTrCon, and the helper objects built
                // next take that reference.
                StaticTrCon = this;
                StaticTrCon.IsLoad = true;
                DataProvider = new Data(StaticTrCon);
                QouteSubscribeClass.Securities = BaseTable.CurrentParamModelList;
                CommonLogic = new CommonLogic(StaticTrCon);
                _history = new History(StaticTrCon, path);
                NameUserAdapter = CfgBelbeNor.AdapterTransaqConnector;
                NotCalcPing = true;
            }
            catch (Exception)
            {
            }

            // The handler is attached before any tick can start the worker. The timer's Tick
            // handler is attached right after Start, and the first tick comes only after the
            // five-second interval.
            woker.DoWork += Work;
            _dsTimer.Interval = TimeSpan.FromMilliseconds(5000);
            _dsTimer.Start();
            _dsTimer.Tick += _dsTimer_Tick;
        }

        /// <summary>
        /// For each used session with a live connector, walks its account pairs from last to first.
        /// For each pair it finds the first client account with the same ID and a non-empty Union
        /// not yet requested in this run, and sends GetUnionPortfolio for it. The unions list is
        /// local, so each union is requested at most once per timer cycle, even when several
        /// sessions share it.
        /// </summary>
        private void Work(object? sender, DoWorkEventArgs e)
        {
            List<string> unions = new List<string>();
            foreach (var trItem in _useTrItems)
            {
                for (int i = trItem.AccountsPairs.Count - 1; i >= 0; i--)
                {
                    AccountsPair accountsPair = trItem.AccountsPairs[i];
                    if (trItem.OConn != null)
                    {
                        foreach (var clientAccount in DataProvider.ClietnAccountsList)
                        {
                            if (string.IsNullOrEmpty(clientAccount.Union) == false && accountsPair.ClientCode == clientAccount.ID && unions.Contains(clientAccount.Union) == false)
                            {
                                unions.Add(clientAccount.Union);
                                trItem.OConn.SendCommand(DataProvider.TransaqCommand.GetUnionPortfolio(clientAccount.Union));
                                break;
                            }
                        }                        
                    }
                }
            }
        }

        /// <summary>
        /// Skips the tick while the previous worker run is still busy, so union requests from one
        /// cycle never overlap the next.
        /// </summary>
        public void _dsTimer_Tick(object sender, EventArgs args)
        {            
            if (woker.IsBusy == false)
            {
                woker.RunWorkerAsync();
            }

        }
        #endregion

        #region Методы
        #region Управление окном настроек

        /// <summary>
        /// Получить настройки терминала для главного окна Advisor
        /// </summary>
        /// <returns></returns>
        public override List<ITerminalInfo> GetTerminalSetting()
        {
            // Returns a new list that holds the same TrConItem objects, so callers may add to or
            // remove from the list without touching DataProvider.TrConItemslist.
            List<ITerminalInfo> trConsInfo = new List<ITerminalInfo>();
            foreach (var trConItem in DataProvider.TrConItemslist)
            {
                trConsInfo.Add(trConItem);
            }
            return trConsInfo;
        }
        /// <summary>
        /// Removes the item from the provider's settings list by reference. The argument is cast
        /// with "as", so only TrConItem instances can match.
        /// </summary>
        public override void DelTerminalSetting(ITerminalInfo setiing)
        {
            DataProvider.TrConItemslist.Remove(setiing as TrConItem);
        }
        public override void AddTerminalSetting(ITerminalInfo setiing)
        {
            DataProvider.TrConItemslist.Add(setiing as TrConItem);
        }
        #endregion

        #region Управление коннектором с терминалом

        /// <summary>
        /// Подключится к терминалу
        /// </summary>
        public override bool Connect()
        {
            // Holds only the result of the last Connecting call, so with several sessions the
            // return value reflects the last one.
            bool conected = false;
            _useTrItems = new List<TrConItem>();
            foreach (var trConItem in DataProvider.TrConItemslist)
            {
                if (trConItem.IsUse)
                {
                    _useTrItems.Add(trConItem);
                }
            }

            // With no items marked for use, nothing is sent and false is returned.
            if(_useTrItems.Count > 0)
            {
                // Если мы подключены или пытаемся подключится то отключаемся
                if (BConnected || BConnecting)
                {
                    // Connect also acts as a toggle: while connected or connecting it disconnects
                    // every session and returns false.
                    Disconnect();
                }
                else if (!BConnecting)
                {
                    // indx counts the used items from 1 and picks which connector class a new
                    // session gets. For example, the third used item gets TXmlConnector3.
                    int indx = 0;
                    foreach (TrConItem setConSet in _useTrItems)
                    {
                        indx++;
                        // Clears IsMain on every item while marking the first used item as main,
                        // so after the loop exactly the first item is main.
                        setConSet.IsMain = false;
                        _useTrItems[0].IsMain = true;

                        setConSet.AccountsString = "";
                        if (setConSet.DataHandlers == null)
                        {
                            // A DataHandler is created once per item and reused on later connects.
                            setConSet.DataHandlers = new DataHandler(StaticTrCon, setConSet);
                        }
                        // A connector is created only when the item has none. Disconnect sets
                        // OConn back to null, so each new connect after a disconnect gets a fresh
                        // one.
                        if (setConSet.OConn == null)
                        {
                            if(indx == 1)
                                setConSet.OConn = new TXmlConnector();
                            if(indx == 2)
                                setConSet.OConn = new TXmlConnector2();
                            if (indx == 3)
                                setConSet.OConn = new TXmlConnector3();
                            if (indx == 4)
                                setConSet.OConn = new TXmlConnector4();
                            if (indx == 5)
                                setConSet.OConn = new TXmlConnector5();
                            if (indx == 6)
                                setConSet.OConn = new TXmlConnector6();
                            if (indx == 7)
                                setConSet.OConn = new TXmlConnector7();
                            if (indx == 8)
                                setConSet.OConn = new TXmlConnector8();
                            if (indx == 9)
                                setConSet.OConn = new TXmlConnector9();
                            if (indx == 10)
                                setConSet.OConn = new TXmlConnector10();                           
                        }

                        // A configured log level of 0 is replaced with 2 before it is passed to
                        // the connector.
                        int level = commonSetting.LevelLogs;
                        if (level == 0)
                        {
                            level = 2;
                        }
                        // Each login gets its own log subfolder under Logs\TrCon, and that
                        // subfolder is passed to Createsubscribe.
                        if (!Directory.Exists(PathSaveSettings + @"\" + setConSet.Login))
                        {
                            Directory.CreateDirectory(PathSaveSettings + @"\" + setConSet.Login);
                        }
                        setConSet.OConn.Createsubscribe(PathSaveSettings + @"\" + setConSet.Login, setConSet, level);

                        // This subscription is paired with the unsubscribe in Disconnect, which
                        // keeps one handler per connected session.
                        setConSet.OnNewDataEvent += setConSet.OnNewData;
                        conected = Connecting(setConSet);                        
                    }
                    // The main connector is the one used for quotes, ticks, history and server
                    // time.
                    OConn = _useTrItems[0].OConn;
                }
            }
            
            return conected;
        }

        /// <summary>
        /// Когда в последний раз подключались к терминалу
        /// </summary>
        public DateTime LastConnectTrCon { get; set; }
        /// <summary>
        /// Переподключится к терминалу
        /// </summary>
        public void Reconnect()
        {
            // A default LastConnectTrCon (year 1) means no attempt is scheduled yet. The first
            // call only schedules one a minute ahead.
            if (LastConnectTrCon.Year == 1)
                LastConnectTrCon = DateTime.Now.AddMinutes(1);

            // While the scheduled time is in the future nothing happens. Each reconnect attempt
            // pushes the time one more minute ahead, which limits retries to about one per minute.
            if (LastConnectTrCon <= DateTime.Now)
            {
                if (LastConnectTrCon.Year > 1 && IsConnect == false)
                {
                    // Первый сценари, когда в одном дне, когда начало, позже конец
                    if (commonSetting.IsAutoConnect && _useTrItems.Count > 0 && commonSetting.TimeStartReconnect < commonSetting.TimeStopReconnect)
                    {
                        // Both bounds are strict. For example, with start 09:00 and stop 18:00, a
                        // call at 12:00 reconnects every used session, while a call at exactly
                        // 09:00 or 18:00 does not. The start-before-stop test above compares full
                        // DateTime values, but these bound checks use only TimeOfDay.
                        if (commonSetting.TimeStartReconnect.TimeOfDay < DateTime.Now.TimeOfDay)
                        {
                            if (commonSetting.TimeStopReconnect.TimeOfDay > DateTime.Now.TimeOfDay)
                            {
                                LastConnectTrCon = DateTime.Now.AddMinutes(1);
                                BaseMon.Raise_OnSomething("Восстановление соединения", false);
                                foreach (TrConItem setConSet in _useTrItems)
                                {
                                    Connecting(setConSet);
                                }
                            }
                        }
                    }

                    // Второй, когда начало позже конца, т.е. заходиим на следущий день
                    // Например, с 23-55 до 14-30
                    if (commonSetting.IsAutoConnect && _useTrItems.Count > 0 && commonSetting.TimeStartReconnect > commonSetting.TimeStopReconnect)
                    {
                        // Across midnight a time qualifies if it is after the start or before the
                        // stop. For example, with start 22:00 and stop 06:00, both 23:00 and 03:00
                        // reconnect, while 12:00 does not.
                        if (commonSetting.TimeStartReconnect.TimeOfDay < DateTime.Now.TimeOfDay
                            || commonSetting.TimeStopReconnect.TimeOfDay > DateTime.Now.TimeOfDay)
                        {
                            LastConnectTrCon = DateTime.Now.AddMinutes(1);
                            BaseMon.Raise_OnSomething("Восстановление соединения", false);
                            foreach (TrConItem setConSet in _useTrItems)
                            {
                                Connecting(setConSet);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Подключится к терминалу Transaq
        /// </summary>
        /// <param name="settingTrCon"></param>
        private bool Connecting(TrConItem settingTrCon)
        {
            // The flags are set before the login is sent, so Connect and Disconnect see this
            // session as connecting even if the send fails.
            BConnected = false;
            BConnecting = true;
            BDisconnecting = false;

            string command = "<command id=\"connect\">";
            // Login and password are XML-escaped because they are user text inside the command.
            // Host and port are inserted as they are.
            command += "<login>" + SecurityElement.Escape(settingTrCon.Login) + "</login>";
            command += "<password>" + SecurityElement.Escape(settingTrCon.Password) + "</password>";
            command += "<host>" + settingTrCon.IpAdress + "</host>";
            command += "<port>" + settingTrCon.Port + "</port>";
            command += "<session_timeout>" + 600 + "</session_timeout>";
            command += "<micex_registers>true</micex_registers>";
            command += "<rqdelay>330</rqdelay>";
            command += @"</command>";
            // The logged copy masks the password with an asterisk and shows _apDir as logsdir. The
            // logsdir element is not part of the command actually sent.
            BaseMon.Raise_AddWriteToLog("SendCommand: " + "<command id=\"connect\">" +
                                                         "<login>" + settingTrCon.Login + "</login>" +
                                                         "<password>*</password>" +
                                                         "<host>" + settingTrCon.IpAdress + "</host>" +
                                                         "<port>" + settingTrCon.Port + "</port>" +
                                                         "<logsdir>" + _apDir + "</logsdir>" +
                                                         "<rqdelay>330</rqdelay>" + 
                                                         "</command>");

            //Исключил вывод параметров подключения в лог
            string messageReal = settingTrCon.OConn.SendCommand(command);
            // The reply text goes to the monitor. The method's return value comes from
            // DataProvider.Transaq_Reflect, not from this reply.
            BaseMon.Raise_OnSomething("ServerReply: " + messageReal, false);

            return DataProvider.Transaq_Reflect();
        }

        /// <summary>
        /// Отключится от терминала
        /// </summary>
        public override void Disconnect()
        {
            // Items whose connector is already null are skipped, so calling Disconnect twice sends
            // nothing the second time.
            foreach (TrConItem setConSet in _useTrItems)
            {
                if (setConSet.OConn != null)
                {
                    BConnected = false;
                    BConnecting = false;
                    BDisconnecting = true;

                    // Transaq_Reflect is called before and after the disconnect command, with the
                    // flags already set to disconnecting.
                    DataProvider.Transaq_Reflect();

                    string command = DataProvider.TransaqCommand.Disconnect();
                    BaseMon.Raise_AddWriteToLog("SendCommand: " +  command);
                    string messageReal = setConSet.OConn.SendCommand(command);
                    BaseMon.Raise_AddWriteToLog("ServerReply: " + messageReal);

                    DataProvider.Transaq_Reflect();

                    // Resetting to the default date makes the next Reconnect call wait a fresh
                    // minute before trying again.
                    LastConnectTrCon = new DateTime();

                    if (setConSet.OConn != null)
                    {
                        // The connector is unsubscribed and released last, after its disconnect
                        // reply is logged. The next Connect then builds a new connector for this
                        // item.
                        setConSet.OConn.Unsubscribe(setConSet);
                        setConSet.OnNewDataEvent -= setConSet.OnNewData;
                        setConSet.OConn = null;
                    }
                }
            }
        }

        /// <summary>
        /// Получить пары клинтских кодов и счетов по их системным номерам
        /// </summary>
        /// <returns></returns>
        public List<AccountsPair> GetPairClienCodesAccount()
        {
            // Builds one pair per money limit in BaseTable.MoneyLimits, in the same order.
            List<AccountsPair> pairs = new List<AccountsPair>();

            List<IMoneyLimit> m = BaseTable.MoneyLimits;
            for (int i = 0; i < m.Count; i++)
            {
                string clientCdodeFull = m[i].ClientCode;
                // The display text shows the account in brackets only when it differs from the
                // client code. For example, client "C1" with account "A1" gives "C1 (A1)", and
                // client "C1" with account "C1" gives just "C1".
                if (m[i].ClientCode != m[i].Account)
                {
                    clientCdodeFull = m[i].ClientCode + " (" + m[i].Account + ")";
                }
                AccountsPair acpair = new AccountsPair { Account = m[i].Account, ClientCode = m[i].ClientCode, AccountClientCode = clientCdodeFull, IsRealStop = true };
                // An empty account is replaced by the client code, so every pair has a usable
                // account.
                if (string.IsNullOrEmpty(acpair.Account))
                {
                    acpair.Account = acpair.ClientCode;
                }
                pairs.Add(acpair);
            }
            return pairs;
        }

        /// <summary>
        /// Получить все доступные клиентские коды
        /// </summary>
        /// <returns></returns>
        public IList<string> GetClienCodes()
        {
            return DataProvider.GetClientCode();
        }


        /// <summary>
        /// Получить все счета клиента
        /// </summary>
        /// <param name="clientCode"></param>
        /// <returns></returns>
        public string GetAccount(string clientCode)
        {
            // For this terminal the account is taken to be the client code itself.
            return clientCode;
        }
        #endregion
        #region Управление настройками провайдера и его сбережением/загрузкой
        /// <summary>
        /// Сохранить настройки провайдера
        /// </summary>
        public override void SaveSettings()
        {
            // History is saved first, and its outcome does not depend on the instrument file
            // below.
            _history.Save();
            try // Сохранение списка соответствий символов
            {
                var data = AvalibleInstruments;
                var formatter =
                    new XmlSerializer(typeof(List<AvalibleInstrumentsModel>));
                // The file is named "Instr" plus NameUserAdapter plus ".xml" inside the Logs\TrCon
                // folder. Any exception while writing it is caught and ignored.
                using (TextWriter writer = new StreamWriter(PathSaveSettings + @"\" + "Instr" + NameUserAdapter + ".xml"))
                {
                    formatter.Serialize(writer, data);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Загрузить натсройки провайдера
        /// </summary>
        public override void LoadSettings()
        {
            // History is loaded before the instrument list, mirroring SaveSettings.
            _history.Load();
            // Загрузка списка соответствий символов
            try
            {
                // When the file is missing, AvalibleInstruments keeps its current value. A file
                // that fails to deserialize also leaves it unchanged, because the exception is
                // caught.
                if (!File.Exists(PathSaveSettings + @"\" + "Instr" + NameUserAdapter + ".xml")) return;
                var formatter =
                    new XmlSerializer(typeof(List<AvalibleInstrumentsModel>));
                using (StreamReader reader =
                    new StreamReader(PathSaveSettings + @"\" + "Instr" + NameUserAdapter + ".xml"))
                {
                    AvalibleInstruments = (List<AvalibleInstrumentsModel>)formatter.Deserialize(reader);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// Транзакция
        /// </summary>
        /// <param name="paramOfTransaction"></param>
        /// <returns></returns>
        public override string TransactionOrder(ParamOfTransactionModel paramOfTransaction)
        {

            // Uses the Union of the first client account whose ID equals the order's client code
            // and whose Union is set. Marking IsUnion here also affects the logged parameters.
            string union = "";
            foreach (var clientAccount in DataProvider.ClietnAccountsList)
            {
                if (string.IsNullOrEmpty(clientAccount.Union) == false && paramOfTransaction.ClientCode == clientAccount.ID)
                {
                    union = clientAccount.Union;
                    paramOfTransaction.IsUnion = true;
                    break;
                }
            }

            if (_addAdditionalLogOfTrasaction)
            {
                string docforTraceLog = "Параметры транзакции." +
                                        "Код клиента=" + paramOfTransaction.ClientCode +
                                        " Счет=" + paramOfTransaction.Account +
                                        " Операция=" + paramOfTransaction.Operation.ToString() +
                                        " Код класса=" + paramOfTransaction.ClassCode +
                                        " Инструмент=" + paramOfTransaction.Symbol +
                                        " Объем=" + paramOfTransaction.Quantity.ToString() +
                                        " Цена=" + paramOfTransaction.Price.ToString();
                if (string.IsNullOrEmpty(union) == false)
                {
                    docforTraceLog = docforTraceLog + " Union=" + union;
                }
                BaseMon.Raise_OnSomething(docforTraceLog, false);
            }

            // Если объем равен 0 и тип транзакции не отмена заявки и не отмена стоп-заявки, то запрещаем отпрваку транзакции
            if (paramOfTransaction.Quantity <= 0 && paramOfTransaction.TypeOrder != EnumTypeTransaction.KillOrder && paramOfTransaction.TypeOrder != EnumTypeTransaction.KillStopOrder)
            {
                BaseMon.Raise_OnSomething("Отмена отправки транзакции, т.к. количестов лотов/контрактов 0 или меньше.", false);
                return "0";
            }

            // The main connector is the default. Each session whose account pairs contain the
            // client code replaces it, and because break leaves only the inner loop, the last such
            // session wins.
            ITxmlConnector oConn = OConn;
            foreach (var trItem in _useTrItems)
            {
                for (int i = trItem.AccountsPairs.Count - 1; i >= 0; i--)
                {
                    AccountsPair accountsPair = trItem.AccountsPairs[i];
                    if (accountsPair.ClientCode == paramOfTransaction.ClientCode)
                    {
                        oConn = trItem.OConn;
                        break;
                    }
                }
            }
            

            // For union accounts, both the client code and the account become the union code
            // before the transaction document is built, so the order is placed on the union
            // portfolio.
            if (string.IsNullOrEmpty(union) == false)
            {
                paramOfTransaction.ClientCode = union;
                paramOfTransaction.Account = union;
                paramOfTransaction.IsUnion = true;
            }
            
            string docToTrasnaq = choiceTransactionTrCon.GetTrasaction(StaticTrCon, paramOfTransaction);
            string messageReal = "";
            // A send or parse exception, including a null connector, lands in the catch block,
            // which logs whatever reply was received and returns "0".
            try
            {
                // Отправка транзакции
                messageReal = oConn.SendCommand(docToTrasnaq);
                // Вывод ответа в лог
                StaticTrCon.BaseMon.Raise_OnSomething(messageReal, false);
                // The last attribute of the reply root is returned as the transaction result. A
                // refused reply (success="false") or one that does not parse gives "0".
                var reply = System.Xml.Linq.XElement.Parse(messageReal);
                // For example, a reply root with success="true" followed by a transactionid
                // attribute returns that id's value.
                return (string)reply.Attribute("success") == "false" ? "0" : reply.LastAttribute.Value;
            }
            catch
            {
                StaticTrCon.BaseMon.Raise_OnSomething(messageReal, false);
                return "0";
            }
        }

        public override void ExecuteUserConnector(string path)
        {
        }
        /// <summary>
        /// Подписка на котировки
        /// </summary>
        /// <param name="sec"></param>
        private void SubScribeQuote(ISecurity sec)
        {
            // Uses the main connector, so a quote subscription always goes through the first used
            // session.
            OConn.SendCommand(DataProvider.TransaqCommand.SubscribeQuotations(sec.Symbol, sec.ClassCode));
        }

        /// <summary>
        /// Подписка на несколько котировок
        /// </summary>
        /// <param name="secs"></param>
        private void SubScribeManyQuote(List<ISecurity> secs)
        {
            // Does nothing when the list is empty or no main connector exists.
            if (secs.Count > 0 && OConn != null)
            {
                var item = secs.GetEnumerator();
                while (item.MoveNext())
                {
                    // A security is added to the shared list only if no entry with the same Symbol
                    // and ClassCode is present. Raise_AddCurrentTable fires for every item,
                    // whether or not it was already present.
                    if (BaseTable.CurrentParamModelList.Count(a => a.Symbol == item.Current.Symbol && a.ClassCode == item.Current.ClassCode) == 0)
                    {
                        BaseTable.CurrentParamModelList.Add(item.Current);
                    }
                    StaticTrCon.BaseMon.Raise_AddCurrentTable(item.Current, StaticTrCon);
                }
                // All the securities go in one subscription command after the loop.
                OConn.SendCommand(DataProvider.TransaqCommand.SubscribeManyQuotations(secs));
            }
        }
        /// <summary>
        /// Подписка на котировки
        /// </summary>
        /// <param name="sec"></param>
        /// <param name="timeFrame"></param>
        /// <param name="subscribeTimeFrame"></param>
        /// <param name="typeTimeFrame"></param>
        private void SubScribeHistory(ISecurity sec, int timeFrame, int subscribeTimeFrame, EnumTimeFrame typeTimeFrame)
        {
            // DeepHistory is passed as the bar count of the request. Zero or a negative value
            // disables history requests.
            if (commonSetting.DeepHistory > 0)
            {
                string messageHistory = OConn.SendCommand(DataProvider.TransaqCommand.GetHistoryDateBoardSeccode(sec.ClassCode, sec.Symbol, timeFrame, commonSetting.DeepHistory, "true"));
                BaseMon.Raise_OnSomething("Загрузка истории по инструменту " + sec.Symbol + " таймфрейм: " + subscribeTimeFrame + " " + typeTimeFrame + ". Результат: " + messageHistory, false);
            }
            else
            {
                if (IsSendMessageHisoryNotLoad == false)
                {
                    BaseMon.Raise_OnSomething("История по инструментам не запрашивается ", false);
                    IsSendMessageHisoryNotLoad = true;
                }
            }
            
        }

        /// <summary>
        /// Подписка на тиковые данные
        /// </summary>
        /// <param name="secs"></param>
        public void SubScribeTicks(List<ISecurity> secs)
        {
            // Without a main connector, no subscription is checked or sent.
            if (OConn != null)
            {
                foreach (var sec in secs)
                {
                    StaticTrCon.QouteSubscribeClass.CheckSubscribeTick(sec);
                }

                // The command carries the whole ColInstrumentTick collection, not just the
                // securities passed in. It is sent only when that collection is not empty.
                if (secs.Count > 0 && StaticTrCon.QouteSubscribeClass.ColInstrumentTick.Count > 0)
                {
                    // History ticks are requested unless IsDontLoadHistoryTicks is set.
                    OConn.SendCommand(DataProvider.TransaqCommand.SubscribeTick(StaticTrCon.QouteSubscribeClass.ColInstrumentTick, !commonSetting.IsDontLoadHistoryTicks));
                }
            }
        }

        /// <summary>
        /// Подписка на тиковые данные
        /// </summary>
        /// <param name="sec"></param>
        private void SubScribeTick(ISecurity sec)
        {
            // Like SubScribeTicks, this sends the whole ColInstrumentTick collection. The sec
            // argument appears only in the log message.
            string messageTick = OConn.SendCommand(DataProvider.TransaqCommand.SubscribeTick(StaticTrCon.QouteSubscribeClass.ColInstrumentTick, !commonSetting.IsDontLoadHistoryTicks));
            BaseMon.Raise_OnSomething("Загрузка тиковый данных по инструменту: " + sec.Symbol + ". Результат: " + messageTick, false);
        }

        /// <summary>
        /// Подписка на тики и стакан
        /// </summary>
        /// <param name="brm"></param>
        public override bool SubScribeTickAndQuote(BaseRobotModel brm)
        {
            return true;
        }

        /// <summary>
        /// Подписка на тики и стакан
        /// </summary>
        /// <param name="brm"></param>
        /// <param name="symbol"></param>
        private void Sibscribes(BaseRobotModel brm, string symbol)
        {
            // An empty or null symbol subscribes nothing.
            if (!string.IsNullOrEmpty(symbol))
            {

                for (int i = 0; i < BaseTable.CurrentParamModelList.Count; i++)
                {
                    ISecurity sec = BaseTable.CurrentParamModelList[i];
                    // Only the first entry with this symbol and a non-null class code is handled.
                    // The method returns after it, whatever the tick check gives.
                    if (sec != null && sec.Symbol == symbol && (sec.ClassCode != null))
                    {
                        // The quote check's result is stored on the robot model. A quote
                        // subscription is sent only when the check reports false.
                        brm.IsSubscibeQuote = StaticTrCon.QouteSubscribeClass.CheckSubscribeQuote(sec.Symbol);
                        if (!brm.IsSubscibeQuote)
                        {
                            SubScribeQuote(sec);
                        }
                        if (StaticTrCon.QouteSubscribeClass.CheckSubscribeTick(sec)) return;
                        SubScribeTick(sec);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Подписка на несколько котировок
        /// </summary>
        /// <param name="secs"></param>
        public void SubSccribeManyQoute(List<ISecurity> secs)
        {
            // Вызов подписки на несколько инструментов
            SubScribeManyQuote(secs);
        }
        #endregion
        #region Свойства

        #region Текущее серверное TrCon
        /// <summary>
        /// Раница с сервером в секундах
        /// </summary>
        private int DiffTime { get; set; }

        /// <summary>
        /// Рассчитанное время, к которому двигаемся
        /// </summary>
        private DateTime TestTime { get; set; }

        /// <summary>
        /// Последнее выводимое сообщение
        /// </summary>
        private DateTime LastTime { get; set; }
        /// <summary>
        /// Установить последнее время
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="time"></param>
        private void SetLastTime(string msg, DateTime time)
        {
            // Keeps the latest time of day seen. Only the TimeOfDay part is compared, so a later
            // date with an earlier clock time does not replace it, and the msg text is not stored.
            if (this.LastTime.TimeOfDay.TotalSeconds < time.TimeOfDay.TotalSeconds)
                this.LastTime = time;
        }

        /// <summary>
        /// Получить серверное время
        /// </summary>
        /// <returns></returns>
        public override DateTime GetServerTime()
        {
            try
            {
                // While not connected, the offset is reset, so the first call after a new
                // connection asks the server again.
                if (BConnected)
                {
                    // TestTime is set when the offset is measured. Once the server time has moved
                    // a minute past it, the offset is cleared, so it is measured again about once
                    // a minute.
                    if (this.TestTime.AddMinutes(1) <= TimeServer) DiffTime = 0;

                    if (DiffTime == 0)
                    {
                        // The reply's last attribute is read as whole seconds. The server time is
                        // local time plus that offset plus one second. For example, an offset of 3
                        // gives now + 4 s on the measuring call and now + 3 s on the calls after
                        // it.
                        DiffTime = Convert.ToInt32(XElement.Parse(OConn.SendCommand(DataProvider.TransaqCommand.GetServtimeDifference())).LastAttribute.Value);

                        TimeServer = DateTime.Now.AddSeconds(DiffTime + 1);
                        TestTime = TimeServer;

                        SetLastTime("Время с учетом разницы = " + TimeServer + ", Первое вычисление разницы между сервером и ПК=" + DiffTime, TimeServer);
                        return TimeServer;
                    }
                    else
                    {
                        SetLastTime("Время с учетом разницы = " + TimeServer + ", разница между сервером и ПК=" + DiffTime, DateTime.Now.AddSeconds(DiffTime));
                        return TimeServer = DateTime.Now.AddSeconds(DiffTime);
                            
                    }
                }
                else
                {
                    DiffTime = 0;
                    SetLastTime("Время не определно", new DateTime());
                    return TimeServer = new DateTime();
                }
            }
            catch
            {
                SetLastTime("Ошибка. Время не определно", new DateTime());
            }

            // Reached only after an exception in the block above. It returns the default DateTime,
            // the same value as for the not-connected case.
            SetLastTime("Нет соединения. Время не определно", new DateTime());
            return TimeServer = new DateTime();
        }

        #endregion

        #region DownLoad istorical!!!

        /// <summary>
        /// Получить список доступных таймфреймов для загрузки
        /// </summary>
        /// <returns></returns>
        public override List<EnumTimeFrameDownLoad> GetTimeFramesSupplyData()
        {
            // These six sizes are the bar sizes offered for download. Each is mapped to a Transaq
            // period code in GetHistoricalDataToDl.
            var timeFrames = new List<EnumTimeFrameDownLoad>
            {
                EnumTimeFrameDownLoad.Minutes1,
                EnumTimeFrameDownLoad.Minutes2,
                EnumTimeFrameDownLoad.Minutes5,
                EnumTimeFrameDownLoad.Minutes10,
                EnumTimeFrameDownLoad.Minutes15,
                EnumTimeFrameDownLoad.Hour1
            };
            return timeFrames;
        }
        /// <summary>
        /// Получить историю
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="timeFrame"></param>
        /// <param name="dateStart"></param>
        /// <param name="dateEnd"></param>
        /// <param name="deep"></param>
        /// <param name="instr"></param>
        /// <returns></returns>
        public override Candles GetHistoryData(AvalibleInstrumentsModel symbol,
            EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd,
            int deep, ForeignInstrumentModel? instr = null)
        {
            // The deep and instr arguments are not used. Only the symbol, bar size and date range
            // reach the request.
            return GetHistoricalDataToDl(symbol, timeFrame, dateStart, dateEnd);
        }

        /// <summary>
        /// Получить историю DL
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="timeFrame"></param>
        /// <param name="dateStart"></param>
        /// <param name="dateEnd"></param>
        /// <returns></returns>
        public Candles GetHistoricalDataToDl(AvalibleInstrumentsModel symbol, EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd)
        {
            Candles candles = new Candles();
            // Without a connection, an empty Candles is returned and no request is sent.
            if (IsConnect == false) return candles;

            int timeFrameFirstOneMinCand = 1;
            // This estimates bars from calendar days, counting five trading days per seven. For
            // example, 14 days gives 14 * 5 / 7 = 10 days.
            int candCount = (int)((dateEnd - dateStart).TotalDays * 5 / 7);
            // Continuing from 10 trading days: one-minute bars give 10 * 24 * 60 = 14400 bars.
            // Every size is counted over full 24-hour days.
            if (timeFrame == EnumTimeFrameDownLoad.Minutes1) candCount = candCount * 24 * 60;
            // Transaq period codes: 1 - 1 min, 2 - 5 min, 3 - 15 min, 4 - 1 hour. A bar size
            // without its own code loads the largest period it is made of.
            if (timeFrame == EnumTimeFrameDownLoad.Minutes2)
            {
                timeFrameFirstOneMinCand = 1;
                candCount = candCount * 24 * 60;
            }
            // Five- and ten-minute bars both load period 2. For example, 10 days * 1440 / 5 = 2880
            // bars.
            if (timeFrame == EnumTimeFrameDownLoad.Minutes5 || timeFrame == EnumTimeFrameDownLoad.Minutes10)
            {
                timeFrameFirstOneMinCand = 2;
                candCount = candCount * 24 * 60 / 5;
            }
            if (timeFrame == EnumTimeFrameDownLoad.Minutes15)
            {
                timeFrameFirstOneMinCand = 3;
                candCount = candCount * 24 * 60 / 15;
            }
            // Hourly bars load period 4. For example, 10 days * 24 = 240 bars.
            if (timeFrame == EnumTimeFrameDownLoad.Hour1)
            {
                timeFrameFirstOneMinCand = 4;
                candCount = candCount * 24;
            }

            var isDownLoad = true;
            // The loop body always runs exactly once because of the break. It resets
            // DataProvider.CandlesDd, sends the request and sets SendDownLoaderHistory.
            while (isDownLoad)
            {
                DataProvider.CandlesDd = new Candles();
                // Вызов подписки на загрузку истории
                OConn.SendCommand(DataProvider.TransaqCommand.GetHistoryDateBoardSeccode(symbol.ClassCode, symbol.Symbol, timeFrameFirstOneMinCand, candCount, "true"));
                DataProvider.SendDownLoaderHistory = true;
                break;
            }
            // The Candles returned here is the empty one created at the start, not
            // DataProvider.CandlesDd.
            return candles;


        }

        #endregion

        /// <summary>
        /// Получить все торгуемые инструменты
        /// </summary>
        public override void GetSymbolsSupplyData()
        {
        }

        #endregion

        #region Вспомагательные проценуры
        private static readonly DataStorage dataStorage = DataStorage.Instance;
        /// <summary>
        /// Обновить
        /// </summary>
        /// <param name="curSec"></param>
        public void UpdateSecurity(ISecurity curSec)
        {
            // Looks for the incoming security in BaseTable.CurrentParamModelList by Symbol and
            // ClassCode. Entries that are not CurrentParamModelTrCon are skipped.
            var find = false;
            var CPMT = curSec as CurrentParamModelTrCon;
            foreach (var sec in BaseTable.CurrentParamModelList)
            {
                var CPMTs = sec as CurrentParamModelTrCon;
                if (CPMTs != null && (CPMTs.Symbol == CPMT.Symbol && CPMTs.ClassCode == CPMT.ClassCode))
                {
                    find = true;

                    // Only positive or non-empty incoming values overwrite stored ones, so a
                    // partial update never clears fields it does not carry.
                    if (CPMT.Bid > 0) CPMTs.Bid = CPMT.Bid;
                    // Accuracy and MinStep are filled only while the stored value is below
                    // CfgBelbeNor.MyEpsilon, so the first non-zero value received is kept.
                    if (CPMT.Accuracy > 0 && CPMTs.Accuracy < CfgBelbeNor.MyEpsilon) CPMTs.Accuracy = CPMT.Accuracy;
                    if (CPMT.GoBuy > 0) CPMTs.GoBuy = CPMT.GoBuy;
                    if (CPMT.GoSell > 0) CPMTs.GoSell = CPMT.GoSell;
                    if (CPMT.LastPrice > 0) CPMTs.LastPrice = CPMT.LastPrice;
                    if (CPMT.MaxPrice > 0) CPMTs.MaxPrice = CPMT.MaxPrice;
                    if (CPMT.MinPrice > 0) CPMTs.MinPrice = CPMT.MinPrice;
                    if (CPMT.Offer > 0) CPMTs.Offer = CPMT.Offer;
                    if (!string.IsNullOrEmpty(CPMT.Status)) CPMTs.Status = CPMT.Status;
                    if (!string.IsNullOrEmpty(CPMT.TradingStatus)) CPMTs.TradingStatus = CPMT.TradingStatus;
                    if (CPMT.ClosePrice > 0) CPMTs.ClosePrice = CPMT.ClosePrice;                   
                    if (CPMT.OpenPrice > 0) CPMTs.OpenPrice = CPMT.OpenPrice;
                    if (CPMT.MinStep > 0 && CPMTs.MinStep < CfgBelbeNor.MyEpsilon) CPMTs.MinStep = CPMT.MinStep;
                    if (CPMT.LotSize > 0) CPMTs.LotSize = CPMT.LotSize;
                    // A time whose hour is 0 is treated as absent and does not overwrite the
                    // stored time.
                    if (CPMT.TimeLastChange.Hour > 0) CPMTs.TimeLastChange = CPMT.TimeLastChange;
                    if (CPMT.PointCost > 0) CPMTs.PointCostEx = CPMT.PointCost;
                    // The incoming point cost is kept raw in PointCostEx and scaled into
                    // PointCost. For example, PointCostEx 100, MinStep 0.01 and Accuracy 2 give
                    // 100 * 0.01 * 100 / 100 = 1.00, rounded to two decimals.
                    if (CPMTs.PointCostEx > 0) CPMTs.PointCost = Math.Round(CPMTs.PointCostEx * CPMTs.MinStep * Math.Pow(10, CPMTs.Accuracy) / 100, 2);
                    // Tradable when Status is "A" with TradingStatus "T", when TradingStatus is
                    // "1", or for class "MCT" with TradingStatus "T". Any other combination clears
                    // IsTrade.
                    if ((CPMTs.Status == "A" && CPMTs.TradingStatus == "T") || CPMTs.TradingStatus == "1" ||
                                         (CPMTs.ClassCode == "MCT" && CPMTs.TradingStatus == "T"))
                    {
                        CPMTs.IsTrade = true;
                    }
                    else
                    {
                        CPMTs.IsTrade = false;
                   }
                    break;
                }
            }
            // For an unknown security, IsTrade is set on the incoming object only. The matching
            // AllSymbols entry by ClassCode and Symbol gets a smaller set of fields merged into
            // its Security.
            if (find == false)
            {
                if ((CPMT.Status == "A" && CPMT.TradingStatus == "T") || CPMT.TradingStatus == "1" ||
                    (CPMT.ClassCode == "MCT" && CPMT.TradingStatus == "T"))
                    CPMT.IsTrade = true;

                for (int i = 0; i < AllSymbols.Count; i++)
                {
                    var a = AllSymbols[i];
                    if (a.ClassCode == CPMT.ClassCode && a.Symbol == CPMT.Symbol)
                    {
                        var b = a.Security;
                        if (CPMT.ClosePrice > 0) a.Security.ClosePrice = CPMT.ClosePrice;
                        if (CPMT.OpenPrice > 0) a.Security.OpenPrice = CPMT.OpenPrice;
                        // Assumes the AllSymbols entry holds a CurrentParamModelTrCon. PointCost
                        // is recomputed from that entry's own MinStep and Accuracy, using the same
                        // formula as above.
                        if (CPMT.PointCost > 0) ((CurrentParamModelTrCon)b).PointCostEx = CPMT.PointCost;
                        if (((CurrentParamModelTrCon)b).PointCostEx > 0)
                            b.PointCost = Math.Round(((CurrentParamModelTrCon)b).PointCostEx * b.MinStep * Math.Pow(10, b.Accuracy) / 100, 2);
                        if (!string.IsNullOrEmpty(CPMT.Status)) b.Status = CPMT.Status;
                        if (!string.IsNullOrEmpty(CPMT.TradingStatus)) b.TradingStatus = CPMT.TradingStatus;
                        if (CPMT.Bid > 0) b.Bid = CPMT.Bid;
                        if (CPMT.Offer > 0) b.Offer = CPMT.Offer;
                        if (CPMT.LastPrice > 0) b.LastPrice = CPMT.LastPrice;
                        break;
                    }
                }
            }
        }
        #endregion
    }
}
