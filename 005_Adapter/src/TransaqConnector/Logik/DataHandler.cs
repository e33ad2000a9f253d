/*
 * Turns XML payloads from the trading connector into connection-status, money, position, order,
 * stop-order, trade, candle, tick and instrument updates, raised through _trCon.BaseMon and stored
 * in _trCon.BaseTable and DataProvider. Transaq_HandleData reads each payload node by node and
 * routes every node by the name of its root element. It fills the *Item fields until a closing tag
 * hands them to an Add method. On the main connection, instrument, quotation and tick payloads are
 * queued in _datas instead. WorkAsync runs Work every 200 ms to parse that queue, register
 * instruments and subscribe to quotes and ticks once loading ends.
 */
using Adapter.Config;
using Adapter.Logic.LogicServerHistory;
using Adapter.TransaqConnector.Model;
using Adapter.TransaqConnector.Model.BaseTransaqCalss;
using BelbeNor;
using BelbeNor.Config;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Xml;

namespace Adapter.TransaqConnector.Logik
{
    /// <summary>
    /// Each instance serves the connector and the TrConItem passed to its constructor. All parsing
    /// state lives in fields, so the two parse paths, Transaq_HandleData and Work, share the same
    /// CurrentParamModelTrCon and TickItem objects.
    /// </summary>
    internal class DataHandler
    {
        #region Текущие разбираемые элементы
        /// <summary>
        /// These fields hold the record being parsed. An opening tag assigns a new object, text
        /// nodes fill it by element name, and the closing tag passes it on. A child value that
        /// arrives with no opening tag of its kind before it goes into whatever object the field
        /// still holds. If the field is still null, it throws and the section's catch reports it.
        /// </summary>
        public ClientAccount ClientAccountItem;
        public Candles CandlesItem;
        public Quotations QuotationsItem;
        public AllTrades AllTradesItem;
        public OrderTrCon OrderItem;
        public StopOrderTrConModel StopOrderTrConModelItem;
        public DealTrCon DealTrConItem;
        public MoneyPosition MoneyPositionItem;
        public FortsMoney FortsMoneyItem;
        public SecPosition SecPositionItem;
        public FortsPosition FortsPostionItem;
        public Tick TickItem;
        public CurrentParamModelTrCon CurrentParamModelTrCon;
        #endregion

        /// <summary>
        /// _level2 names the latest depth-2 element inside a stoporder, so stoploss and takeprofit
        /// children can be told apart. _level1 below names the record (order, money_position,
        /// mc_portfolio and so on) whose children are being read. Both are cleared at the start of
        /// every payload.
        /// </summary>
        private string _level2;
        // ReSharper disable once NotAccessedField.Local
        private string _level1;
        #region Ссылка на коллекцию CurrentParamModelList программы и словарь инструментов DictionaryListInstrument
        // ссылка на коллекцию с котировкой программы

        private Model.Data DataProvider;
        #endregion
        #region Переменные и Таймер
        /// <summary>
        /// The connector that owns this handler. Every outgoing event goes through its BaseMon, and
        /// the server_status section reads and writes its flags BConnecting, BConnected,
        /// BDisconnecting and IsConnect.
        /// </summary>
        private TransaqConnectorClass _trCon;
        /// <summary>
        /// _dsTimer_Tick starts this worker only while it is idle.
        /// </summary>
        private readonly BackgroundWorker woker = new BackgroundWorker();
        private string _prevSection = "";
        /// <summary>
        /// Raw payloads queued by Transaq_HandleData for Work. Items are appended at the end, and
        /// Work reads and removes only index 0, so payloads are handled in arrival order.
        /// SubscribeSymbolsAfterLoad waits until this queue is empty.
        /// </summary>
        private readonly List<string> _datas = new List<string>();
        /// <summary>
        /// Its IsMain flag decides whether instrument payloads are queued, whether the polling loop
        /// starts and whether subscriptions are made. Its Login appears in the connection messages.
        /// </summary>
        private TrConItem _trConItem;

        /// <summary>
        /// The constructor's start condition reads this timer's Interval.
        /// </summary>
        private readonly DispatcherTimer _dsTimer = new DispatcherTimer();
        private readonly DispatcherTimer _dsTimer2 = new DispatcherTimer();

        #endregion
        #region Условия остановки ЧТО бы не слать запрос стакана, если программа не найденает этот сток
        /// <summary>
        /// Условия остановки ЧТО бы не слать запрос стакана, если программа не найденает этот сток
        /// </summary>
        public bool InitialSubscribe;
        #endregion
        #region Сортировка полной информацией по бумагам

        /// <summary>
        /// Securities parsed from queued payloads. SortSeccodeList hands each one to AddSymbol and
        /// removes it, and SubscribeSymbolsAfterLoad runs only once this list is empty.
        /// </summary>
        private readonly List<CurrentParamModelTrCon> _tmpSeccodeList = new List<CurrentParamModelTrCon>();

        /// <summary>
        /// sec_info_upd records held until the initial subscription. SubscribeSymbolsAfterLoad
        /// applies each one either to an existing FUT instrument through Update or as a new symbol
        /// through AddSymbol, then empties the list.
        /// </summary>
        private readonly List<CurrentParamModelTrCon> _tmpUpateSeccodeList = new List<CurrentParamModelTrCon>();
        /// <summary>
        /// Position at which AddInstrToAll inserts a new class-code group; only that method sets
        /// and reads it.
        /// </summary>
        private int index;
        /// <summary>
        /// Number of instruments accepted by AddSymbol and AddInstrToAll. SubscribeSymbolsAfterLoad
        /// reports it in the loaded-list message and then resets it to zero.
        /// </summary>
        private int _countAll;
        #endregion

        #region Конструктор
        /// <summary>
        /// DataProvider is taken from the connector, so DataProvider and _trCon.DataProvider are
        /// the same object throughout this class.
        /// </summary>
        public DataHandler(TransaqConnectorClass trCon, TrConItem trConItem)
        {
            _trCon = trCon;
            DataProvider = _trCon.DataProvider;
            _trConItem = trConItem;
            // TimeSpan(200) is 200 ticks, that is 20 microseconds. A timer with its default zero
            // interval passes this test, so in practice the main connection starts the polling
            // loop here. The task is left running: the constructor returns after the first Work
            // call reaches the delay.
            if (_trConItem.IsMain && _dsTimer.Interval != new TimeSpan(200))
                WorkAsync();
        }
        #endregion

        /// <summary>
        /// Calls Work about every 200 ms until the token is cancelled. The default token never
        /// cancels, so the loop lasts as long as the handler.
        /// </summary>
        public async Task WorkAsync(CancellationToken token = new CancellationToken())
        {
            while (!token.IsCancellationRequested)
            {
                // дела, с которыми вы собираетесь работать регулярно;
                try
                {
                    Work();
                }
                catch (Exception ex)
                {
                    // An exception escaping Work is reported and the loop carries on, so one
                    // failed pass does not stop later ones.
                    _trCon.BaseMon.Raise_OnSomething("Ошибка Work " + ex.Message, false);
                }
                // Task.Delay observes the token, so a cancellation during the wait ends the task
                // with a cancellation exception instead of running another pass.
                await Task.Delay(TimeSpan.FromMilliseconds(200), token);
            }
        }

        private void TimerTick(Object sender, EventArgs e)
        {

        }


        #region Обработка данных TRCON
        /// <summary>
        /// Заполнение текущих котировок
        /// </summary>
        /// <param name="data">XML data</param>
        public void Transaq_HandleData(string data)
        {
            var allSymbols = new List<ISecurity>();
            // Collects the seccion note of each node, one per line separated by CRLF. It is
            // written to the log once, after the whole payload has been read.
            string log = "";
            // The nesting markers are cleared so that a payload never continues the record state
            // left by the previous one.
            _level2 = "";
            _level1 = "";

            // Working copy of the payload for the root checks below. It is emptied once the first
            // check fires, so later roots in the same payload, and the second check, then see
            // Length 0.
            var dataXml = data;
            // Fragment conformance lets one payload hold several sibling root elements.
            // IgnoreWhitespace drops whitespace-only text, so text nodes carry only real values. A
            // null XmlResolver keeps the reader from fetching external resources.
            var sett = new XmlReaderSettings
            {
                //Если стоит true, то из документа убираются все блоки с пробелами. по дефолту false
                IgnoreWhitespace = true,

                //информация для ридера как парсить документ. По дефолту стоит Document
                //встроенные значения.
                //Auto - автоматическое определение типа.
                //Document - правильный документ
                //Fragment - много блоков верного, но неправильного документа
                ConformanceLevel = ConformanceLevel.Fragment,

                //ProhibitDtd сейчас является устаревшим. Используйте DtdProcessing
                //Запрещает обработку DTD в документе
                ProhibitDtd = false,

                XmlResolver = null

            };


            // ReSharper disable once UseObjectOrCollectionInitializer
            var xmlReader = XmlReader.Create(new StringReader(data), sett);

            // Root element name of the current top-level block. It stays set for every descendant
            // node and is what each section below tests.
            string headerEl = "";
            // Note produced by the current node; when it is non-empty at the end of the iteration
            // it is added to log.
            string seccion = "";
            // Semicolon-terminated accumulator: attribute values and text values are appended as
            // value plus ';'. The markets and candlekinds sections split it to read fields by
            // position.
            string attribut = "";
            // Name of the last opening or closing tag. Text nodes do not change it, so a text
            // value is matched against the name of the element that contains it.
            string name = "";
            // Value of the last Text, CDATA, comment or declaration node; the sections use it only
            // when the current node is Text.
            string tmpValue = "";
            // Attribute value under test in the server_status section.
            string value = "";

            // The outer try reports a reader failure, such as malformed XML, together with the
            // full payload. Records whose closing tags were read before the failure have already
            // been passed on.
            try
            {
                // One iteration per node. Every section below looks at the same node and acts only
                // when headerEl, name and the node type match its own; a section that ends in
                // continue skips all later ones.
                while (xmlReader.Read())
                {
                    // Attributes are not visited as separate nodes. Sections read them from the
                    // element through GetAttribute while the reader is on it.
                    switch (xmlReader.NodeType)
                    {
                        case XmlNodeType.Element:
                        case XmlNodeType.EndElement:
                            name = xmlReader.Name;

                            break;
                        case XmlNodeType.Text:
                            tmpValue = xmlReader.Value;

                            break;
                        case XmlNodeType.CDATA:
                            tmpValue = xmlReader.Value;
                            break;
                        case XmlNodeType.Comment:
                            tmpValue = xmlReader.Value;
                            break;
                        case XmlNodeType.XmlDeclaration:
                            tmpValue = xmlReader.Value;
                            break;
                        case XmlNodeType.DocumentType:
                            name = xmlReader.Name;
                            tmpValue = xmlReader.Value;
                            break;

                    }

                    // Depth 0 nodes are roots or top-level text. Each root element replaces
                    // headerEl and restarts attribut with its own attribute values.
                    if (xmlReader.Depth == 0)
                    {
                        if (xmlReader.NodeType == XmlNodeType.Element)
                        {
                            headerEl = name;

                            #region Если поступил неожиданный блок, написать в лог
                            // Roots outside this list enter here, such as server_status, candles,
                            // alltrades and the portfolio roots. Apart from candles, the whole
                            // payload is upper-cased and searched for the password-expiry phrase,
                            // and dataXml is emptied afterwards.
                            if (headerEl != "positions" &&
                                headerEl != "orders" &&
                                headerEl != "trades" &&
                                headerEl != "news_header" &&
                                headerEl != "quotations" &&
                                headerEl != "ticks" &&
                                headerEl != "boards" &&
                                headerEl != "securities" &&
                                headerEl != "pits" &&
                                headerEl != "sec_info_upd" &&
                                headerEl != "markets" &&
                                headerEl != "candlekinds" &&
                                headerEl != "client" &&
                                headerEl != "overnight" &&
                                dataXml.Length > 0)
                            {
                                if (headerEl != "candles")
                                {
                                    if (dataXml.ToUpper().Contains(
                                        "ВРЕМЯ ДЕЙСТВИЯ ВАШЕГО ПАРОЛЯ ИСТЕКЛО"))
                                    {
                                        // The message is reported, shown to the user and stored as
                                        // AddInfo on every TrConItem in use, not only on this
                                        // handler's own item.
                                        var loginError =
                                            "Время действия Вашего пароля истекло - неходимо изменить пароль. До изменения пароля невозможно проведение транзакций (выставление/изменение/снятие заявок).";

                                        _trCon.BaseMon.Raise_OnSomething(loginError, false);
                                        _trCon.BaseMon.Raise_AddMessage(loginError, "");

                                        foreach (TrConItem trConItem in DataProvider.TrConItemslist)
                                        {
                                            if (trConItem.IsUse)
                                                trConItem.AddInfo = loginError;
                                        }

                                    }
                                }

                                dataXml = "";
                            }
                            

                            // Runs only while dataXml still holds the payload, that is when no
                            // earlier root of this payload went through the block above.
                            if (headerEl != "news_header" &&
                                       headerEl != "quotations" &&
                                       headerEl != "ticks" &&
                                       headerEl != "boards" &&
                                       headerEl != "securities" &&
                                       headerEl != "pits" &&
                                       headerEl != "sec_info_upd" &&
                                       headerEl != "markets" &&
                                       headerEl != "candlekinds" &&
                                       headerEl != "positions" &&
                                       headerEl != "client" &&
                                       headerEl != "overnight" && dataXml.Length > 0)
                            {
                                if (headerEl != "orders" && headerEl != "trades")
                                {
                                    _trCon.BaseMon.Raise_OnSomething("ServerData: " + data, false);
                                }
                                // An orders or trades payload is echoed to the monitor only when
                                // it is shorter than 800 characters, which keeps large order and
                                // trade snapshots out of it.
                                if (headerEl == "orders")
                                {
                                    if (data.Length < 800)
                                        _trCon.BaseMon.Raise_OnSomething("ServerData: " + data, false);
                                }
                                if (headerEl == "trades")
                                {

                                    if (data.Length < 800)
                                        _trCon.BaseMon.Raise_OnSomething("ServerData: " + data, false);
                                }

                            }
                            #endregion



                            // The note is cleared at every root.
                            seccion = "";

                            attribut = "";
                            // Each value is followed by ';', so attributes a and b give "a;b;".
                            // The mc_portfolio section trims the final ';' off this string to seed
                            // Union from the root's attributes.
                            for (var i = 0; i < xmlReader.AttributeCount; i++)
                            {
                                attribut += xmlReader.GetAttribute(i) + ";";
                            }

                        }

                        // Text directly under a root, such as a server_status error message, is
                        // appended the same way.
                        if (xmlReader.NodeType == XmlNodeType.Text)
                            attribut += tmpValue + ";";

                    }

                    // These roots are not parsed here. The break leaves the while loop, so reading
                    // stops at this root. On the main connection a securities, quotations,
                    // sec_info_upd or ticks payload is queued whole for Work. A pits payload, or
                    // any of these on another connection, is dropped. For such payloads only the
                    // log write and the batch flush after the loop still run.
                    if (headerEl == "pits" || headerEl == "securities" || headerEl == "quotations" || headerEl == "sec_info_upd" || headerEl == "ticks")
                    {

                        if (!_trConItem.IsMain) break;
                        if (headerEl != "securities" && headerEl != "quotations" && headerEl != "sec_info_upd" && headerEl != "ticks") break;
                        _datas.Add(data);
                        break;
                    }

                    #region Markes
                    // Reads <market> records. The record's attributes and then its text are
                    // appended to attribut, so at the closing tag a market with id 4 and text X
                    // gives "4;X;", and Split(';') yields key 4 and name X. A market id already in
                    // DictionaryMarkets keeps its first name. A non-numeric id throws and the
                    // catch reports it.
                    if (headerEl == "markets")
                    {
                        try
                        {

                            if (name == "market")
                            {
                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {

                                    seccion = "";

                                    attribut = "";
                                    for (var i = 0; i < xmlReader.AttributeCount; i++)
                                    {
                                        attribut += xmlReader.GetAttribute(i) + ";";
                                    }

                                }
                                if (xmlReader.NodeType == XmlNodeType.EndElement)
                                {
                                    if (!DataProvider.DictionaryMarkets.ContainsKey(Convert.ToInt32(attribut.Split(';')[0])))
                                    {

                                        DataProvider.DictionaryMarkets.Add(Convert.ToInt32(attribut.Split(';')[0]), attribut.Split(';')[1]);
                                    }

                                    // The note shows the raw accumulator, which is then cleared
                                    // for the next market.
                                    seccion = "add market: " + attribut;
                                    attribut = "";

                                }

                                if (xmlReader.NodeType == XmlNodeType.Text)
                                    attribut += tmpValue + ";";
                            }
                        }
                        catch (Exception ex)
                        {
                            _trCon.BaseMon.Raise_OnSomething("Ошибка MarketsList " + ex.Message, false);
                        }
                    }
                    #endregion

                    #region Информация об статусе сервера

                    var inf = "";

                    try
                    {
                        // server_status carries the connection state in the root's attributes and,
                        // on a failure, an error text inside the root.
                        if (headerEl == "server_status")
                        {

                            // The Element seen here is the root itself, since that is what set
                            // headerEl.
                            if (xmlReader.NodeType == XmlNodeType.Element)
                            {
                                seccion = "";
                                attribut = "";
                                for (var i = 0; i < xmlReader.AttributeCount; i++)
                                {

                                    // inf collects step markers that the catch adds to its
                                    // message, showing how far this section got before an
                                    // exception.
                                    inf += "1";
                                    value = xmlReader.GetAttribute(i);
                                    // Each attribute is logged as its index and value, e.g.
                                    // "0:<12>;1:<true>;".
                                    attribut += i + ":" + "<" + value + ">" + ";";
                                    // A connected flag is recognised by position (second of two
                                    // attributes, or the third) or by the literal value, and only
                                    // when it equals the connected attribute. Other attributes
                                    // are only recorded in attribut.
                                    if (((i == 1 && xmlReader.AttributeCount == 2) || i == 2 || value == "true" || value == "false") && value == xmlReader.GetAttribute("connected"))

                                    {
                                        // A true flag completes a pending connect. Only when
                                        // BConnecting is set and BConnected is not does the code
                                        // announce success, mark every used TrConItem connected
                                        // and green, and raise the connection event, so a repeated
                                        // true status stays silent.
                                        if (value == "true")
                                        {
                                            inf += "2";
                                            attribut += "attr:" + value + ";";

                                            if (_trCon.BConnecting && !_trCon.BConnected)
                                            {
                                                inf += "3";
                                                _trCon.BaseMon.Raise_OnSomething("Подключение установлено " + _trConItem.Login, false);
                                                _trCon.BaseMon.Raise_AddWriteToLog("Подключение установлено " + _trConItem.Login);
                                                foreach (TrConItem t1 in DataProvider.TrConItemslist)
                                                {
                                                    if (t1.IsUse)
                                                    {
                                                        t1.IsConnect = true;
                                                        t1.Comment = "";
                                                        t1.ColorStatusConnection =
                                                        ConfigTermins.ColorStatusConnectionGreen;
                                                    }
                                                }

                                                // Clearing InitialSubscribe lets
                                                // SubscribeSymbolsAfterLoad subscribe quotes and
                                                // ticks again once this session's instrument
                                                // payloads have been drained.
                                                InitialSubscribe = false;
                                                _trCon.IsConnect = true;

                                                _trCon.BaseMon.Raise_ConnectionResultEvent();
                                                _trCon.CommonLogic._commonFunction.Alert(EnumNotice.Connect);
                                                inf += "4";
                                            }



                                            // These flags are set on every true flag, whether or
                                            // not the announcement above ran.
                                            inf += "6";
                                            _trCon.BConnecting = false;
                                            _trCon.BConnected = true;

                                        }
                                        // A false flag during a requested disconnect
                                        // (BDisconnecting) is reported as a normal disconnect:
                                        // white status and AddInfo cleared. Any other false flag
                                        // is treated as a lost connection: yellow status and a
                                        // comment. Both paths clear the subscription collections
                                        // and reset IsConnect and InitialSubscribe.
                                        if (value == "false")
                                        {
                                            inf += "7";
                                            attribut += "attr:" + value + ";";
                                            if (_trCon.BDisconnecting)
                                            {
                                                inf += "8";
                                                // The quote and tick subscription collections are
                                                // emptied on both disconnect paths.
                                                ClearCollection();

                                                inf += "8";
                                                _trCon.BaseMon.Raise_OnSomething("Подключение разъединено " + _trConItem.Login,
                                                    false);
                                                _trCon.BaseMon.Raise_AddWriteToLog("Подключение разъединено " + _trConItem.Login);
                                                inf += "9";
                                                foreach (TrConItem t1 in DataProvider.TrConItemslist)
                                                {
                                                    if (t1.IsUse)
                                                    {
                                                        t1.IsConnect = false;
                                                        t1.Comment = "";
                                                        t1.ColorStatusConnection =
                                                        ConfigTermins
                                                            .ColorStatusConnectionWhite;
                                                        t1.AddInfo = "";
                                                    }
                                                }


                                                inf += "a1";
                                                _trCon.BaseMon.Raise_ConnectionResultEvent();
                                                _trCon.CommonLogic._commonFunction.Alert(EnumNotice.ImportantMessage);

                                                _trCon.IsConnect = false;
                                                InitialSubscribe = false;


                                            }
                                            else
                                            {
                                                inf += "a2";
                                                ClearCollection();

                                                _trCon.BaseMon.Raise_OnSomething("Подключение потеряно " + _trConItem.Login,
                                                    false);
                                                _trCon.BaseMon.Raise_AddWriteToLog("Подключение потеряно " + _trConItem.Login);
                                                inf += "a3";
                                                foreach (TrConItem t1 in DataProvider.TrConItemslist)
                                                {
                                                    if (t1.IsUse)
                                                    {
                                                        t1.IsConnect = false;
                                                        t1.Comment = "Подключение потеряно";
                                                        t1.ColorStatusConnection =
                                                        ConfigTermins.ColorStatusConnectionYellow;
                                                    }
                                                }

                                                inf += "a4";
                                                _trCon.BaseMon.Raise_ConnectionResultEvent();
                                                _trCon.CommonLogic._commonFunction.Alert(EnumNotice.ImportantMessage);
                                                _trCon.IsConnect = false;
                                                InitialSubscribe = false;

                                            }
                                            inf += "a5";
                                            // Both flags are reset on either false path, so a
                                            // later false status without a new disconnect request
                                            // counts as a lost connection.
                                            _trCon.BDisconnecting = false;
                                            _trCon.BConnected = false;
                                            _trCon.BaseMon.Raise_OnSomething("Сообщение server_status: " + attribut, false);
                                        }


                                        inf += "a6";
                                        // Runs after any recognised connected flag, true or false.
                                        _trCon.DataProvider.Transaq_Reflect();
                                    }


                                }

                                // Every server_status root is echoed in full to the monitor,
                                // whatever its flags.
                                seccion = "set server_status: " + data;
                                inf += "a7";
                                _trCon.BaseMon.Raise_OnSomething(seccion, false);
                                inf += "a8";
                            }


                            // Text under server_status is an error from the server. It ends the
                            // connecting state, turns every used TrConItem yellow with the text as
                            // its Comment, and shows the text to the user.
                            if (xmlReader.NodeType == XmlNodeType.Text)
                            {
                                inf += "a9";
                                _trCon.BConnecting = false;
                                _trCon.DataProvider.Transaq_Reflect();
                                foreach (TrConItem t in DataProvider.TrConItemslist)
                                {
                                    if (t.IsUse)
                                    {
                                        t.Comment = tmpValue;
                                        t.ColorStatusConnection =
                                        ConfigTermins.ColorStatusConnectionYellow;
                                    }
                                }

                                _trCon.BaseMon.Raise_AddMessage("Ошибка подключение к серверу: " + tmpValue,
                                    "Внимание!");
                                _trCon.BaseMon.Raise_OnSomething("Server status: " + tmpValue, false);
                                _trCon.BaseMon.Raise_AddWriteToLog("Server status: " + tmpValue);

                                _trCon.BaseMon.Raise_ConnectionResultEvent();
                                inf += "b1";
                                _trCon.CommonLogic._commonFunction.Alert(EnumNotice.ImportantMessage);
                                inf += "b2";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // On failure both the payload and the inf trail are reported; the later
                        // sections still see this node.
                        _trCon.BaseMon.Raise_OnSomething("ServerData: " + data, false);
                        _trCon.BaseMon.Raise_OnSomething("Ошибка. server_status " + ex.Message + " Info:" + inf, false);
                    }
                    #endregion
                    #region Обработка таймфреймов
                    try
                    {

                        // Reads <kind> records whose child text is appended to attribut in
                        // document order. At the closing tag, index 0 becomes the integer key and
                        // index 2 the stored value, so child texts "1", "60" and "A" give
                        // "1;60;A;" and store 1 → "A". An existing key keeps its value.
                        if (headerEl == "candlekinds")
                        {
                            if (name == "kind")
                            {
                                // The opening tag of each kind starts an empty accumulator, so
                                // only that kind's child texts are split.
                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    seccion = "";
                                    attribut = "";
                                }
                                if (xmlReader.NodeType == XmlNodeType.EndElement)
                                {
                                    if (!DataProvider.DictionaryTimeFrame.ContainsKey(Convert.ToInt32(attribut.Split(';')[0])))
                                    {

                                        DataProvider.DictionaryTimeFrame.Add(Convert.ToInt32(attribut.Split(';')[0]), attribut.Split(';')[2]);
                                    }

                                    seccion = "add kind: " + attribut;
                                    attribut = "";

                                }
                            }
                            else
                            {
                                if (xmlReader.NodeType == XmlNodeType.Text)
                                    attribut += tmpValue + ";";
                            }


                            // continue ends this node's iteration here, so no later section and no
                            // log append run for candlekinds nodes.
                            continue;
                        }
                    }
                    catch (Exception ex)
                    {
                        _trCon.BaseMon.Raise_OnSomething("Ошибка candlekinds" + ex.Message, false);
                    }

                    #endregion

                    #region Обработка Cписка торг инструментов securities

                    try
                    {

                        // Builds one CurrentParamModelTrCon per <security> from its first two
                        // attributes and its child text, and lists every one in _tmpSeccodeList.
                        // Work's copy of this section adds an MCT/OPT filter at the closing tag.
                        if (_trConItem.IsMain && headerEl == "securities")
                        {

                            if (name == "security")
                            {
                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    CurrentParamModelTrCon = new CurrentParamModelTrCon();
                                    for (var i = 0; i < xmlReader.AttributeCount; i++)
                                    {
                                        if (i == 0)
                                        {
                                            // Attributes are taken by position: index 0 is Secid
                                            // and index 1 is Active. Convert.ToBoolean accepts
                                            // only "true" or "false" in any letter case; other
                                            // text throws and the catch reports it.
                                            CurrentParamModelTrCon.Secid = Convert.ToInt32(xmlReader.GetAttribute(i));
                                        }

                                        if (i == 1)
                                        {
                                            CurrentParamModelTrCon.Active = Convert.ToBoolean(xmlReader.GetAttribute(i));
                                        }


                                    }
                                }

                                if (xmlReader.NodeType == XmlNodeType.EndElement)
                                {
                                    _tmpSeccodeList.Add(CurrentParamModelTrCon);
                                }
                            }
                            else
                            {

                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    for (var i = 0; i < xmlReader.AttributeCount; i++)
                                    {
                                        attribut += xmlReader.GetAttribute(i) + ";";
                                    }

                                }

                                if (xmlReader.NodeType == XmlNodeType.Text)
                                {
                                    if (name == SecuritiesEnum.market.ToString())
                                    {
                                        CurrentParamModelTrCon.Market = Convert.ToInt32(tmpValue);
                                    }
                                    if (name == SecuritiesEnum.seccode.ToString())
                                    {
                                        CurrentParamModelTrCon.Symbol = tmpValue;
                                    }
                                    if (name == SecuritiesEnum.board.ToString())
                                    {
                                        CurrentParamModelTrCon.ClassCode = tmpValue;
                                    }
                                    if (name == SecuritiesEnum.shortname.ToString())
                                    {
                                        CurrentParamModelTrCon.ShortName = tmpValue;
                                    }
                                    if (name == SecuritiesEnum.decimals.ToString())
                                    {
                                        CurrentParamModelTrCon.Accuracy = Convert.ToInt32(tmpValue);
                                    }
                                    if (name == SecuritiesEnum.minstep.ToString())
                                    {
                                        CurrentParamModelTrCon.MinStep =
                                            tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == SecuritiesEnum.lotsize.ToString())
                                    {
                                        CurrentParamModelTrCon.LotSize =
                                            Convert.ToInt32(tmpValue);

                                    }
                                    if (name == SecuritiesEnum.point_cost.ToString())
                                    {
                                        CurrentParamModelTrCon.PointCost = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == SecuritiesEnum.sectype.ToString())
                                    {
                                        CurrentParamModelTrCon.SecType = tmpValue;
                                    }
                                    attribut += tmpValue + ";";
                                }
                            }



                            // continue keeps the later sections from looking at securities nodes.
                            continue;
                        }
                    }
                    catch (Exception ex)
                    {
                        _trCon.BaseMon.Raise_OnSomething("Ошибка securities" + ex.Message, false);
                    }
                    #endregion
                    #region Обработка Cписка торг инструментов sec_info_upd
                    try
                    {

                        // Child text fills the record by element name, and the closing tag keeps
                        // it in _tmpUpateSeccodeList, so it is applied only after the securities
                        // list has been drained.
                        if (headerEl == "sec_info_upd")
                        {
                            if (_trConItem.IsMain)
                            {
                                if (name == "sec_info_upd")
                                {
                                    if (xmlReader.NodeType == XmlNodeType.Element)
                                    {
                                        CurrentParamModelTrCon = new CurrentParamModelTrCon();
                                    }

                                    if (xmlReader.NodeType == XmlNodeType.EndElement)
                                    {

                                        // A record is kept when its ClassCode is neither MCT nor
                                        // OPT, or when the matching history setting is on. For
                                        // example, an OPT record is dropped while
                                        // IsLoadHistoryOption is false and kept once it is true.
                                        if (_trCon.commonSetting.IsLoadHistoryMCT && CurrentParamModelTrCon.ClassCode == "MCT"
                                            || _trCon.commonSetting.IsLoadHistoryOption && CurrentParamModelTrCon.ClassCode == "OPT"
                                            || CurrentParamModelTrCon.ClassCode != "MCT" && CurrentParamModelTrCon.ClassCode != "OPT")
                                            _tmpUpateSeccodeList.Add(CurrentParamModelTrCon);
                                    }

                                }
                                else
                                {
                                    if (xmlReader.NodeType == XmlNodeType.Text)
                                    {
                                        if (name == SecInfoUpdEnum.secid.ToString())
                                        {
                                            CurrentParamModelTrCon.Secid = Convert.ToInt32(tmpValue);
                                        }
                                        if (name == SecInfoUpdEnum.seccode.ToString())
                                        {
                                            CurrentParamModelTrCon.Symbol = tmpValue;
                                        }
                                        if (name == SecInfoUpdEnum.bgo_buy.ToString())
                                        {
                                            CurrentParamModelTrCon.BgoBuy = tmpValue.ConvertToDoubleMy();
                                        }
                                        if (name == SecInfoUpdEnum.bgo_c.ToString())
                                        {
                                            CurrentParamModelTrCon.GoC = tmpValue.ConvertToDoubleMy();
                                        }
                                        if (name == SecInfoUpdEnum.bgo_nc.ToString())
                                        {
                                            CurrentParamModelTrCon.GoNc = tmpValue.ConvertToDoubleMy();
                                        }
                                        if (name == SecInfoUpdEnum.buy_deposit.ToString())
                                        {
                                            CurrentParamModelTrCon.GoBuy = tmpValue.ConvertToDoubleMy();
                                        }
                                        if (name == SecInfoUpdEnum.market.ToString())
                                        {
                                            CurrentParamModelTrCon.Market = Convert.ToInt32(tmpValue);
                                        }
                                        if (name == SecInfoUpdEnum.maxprice.ToString())
                                        {
                                            CurrentParamModelTrCon.MaxPrice = tmpValue.ConvertToDoubleMy();
                                        }
                                        if (name == SecInfoUpdEnum.minprice.ToString())
                                        {
                                            CurrentParamModelTrCon.MinPrice = tmpValue.ConvertToDoubleMy();
                                        }
                                        if (name == SecInfoUpdEnum.sell_deposit.ToString())
                                        {
                                            CurrentParamModelTrCon.GoSell = tmpValue.ConvertToDoubleMy();
                                        }
                                    }

                                }
                            }

                            continue;
                        }
                    }
                    catch (Exception ex)
                    {
                        _trCon.BaseMon.Raise_OnSomething("Ошибка sec_info_upd " + ex.Message, false);
                    }
                    #endregion

                    #region Cписок торг инструментов client
                    try
                    {

                        // Each <client> becomes a ClientAccount whose ID is the first attribute.
                        // Its child text fills currency, type, margin levels and union, and the
                        // closing tag registers it through AddClientAccount, which ignores IDs
                        // already known.
                        if (headerEl == "client")
                        {
                            if (name == "client")
                            {
                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    ClientAccountItem = new ClientAccount();
                                    for (var i = 0; i < xmlReader.AttributeCount; i++)
                                    {
                                        if (i == 0)
                                        {
                                            ClientAccountItem.ID = xmlReader.GetAttribute(i);
                                        }



                                    }
                                }

                                if (xmlReader.NodeType == XmlNodeType.EndElement)
                                {
                                    AddClientAccount();
                                }

                            }
                            else
                            {

                                seccion = "";

                                if (xmlReader.NodeType == XmlNodeType.Text)
                                {
                                    if (name == ClietnAccountEnum.currency.ToString())
                                    {
                                        ClientAccountItem.Currency = tmpValue;
                                    }
                                    if (name == ClietnAccountEnum.type.ToString())
                                    {
                                        ClientAccountItem.Type = tmpValue;
                                    }
                                    if (name == ClietnAccountEnum.ml_intraday.ToString())
                                    {
                                        ClientAccountItem.MlInterday = Convert.ToDouble(tmpValue);
                                    }
                                    if (name == ClietnAccountEnum.ml_overnight.ToString())
                                    {
                                        ClientAccountItem.MlOverNight = Convert.ToDouble(tmpValue);
                                    }
                                    if (name == ClietnAccountEnum.union.ToString())
                                    {
                                        ClientAccountItem.Union = tmpValue;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _trCon.BaseMon.Raise_OnSomething("Ошибка client" + ex.Message, false);
                    }



                    #endregion

                    #region Обработка Cписка торг инструментов mc_portfolio mc_united_portfolio portfolio
                    // A portfolio root yields one MoneyPosition and one FortsMoney with the same
                    // figures, so both money views of the account get updated.
                    if (headerEl == "mc_portfolio" ||
                        headerEl == "mc_united_portfolio" ||
                        headerEl == "portfolio")
                    {
                        try
                        {
                            if (xmlReader.NodeType == XmlNodeType.Element)
                            {
                                // An unrealized_pnl element clears _level1. Nothing inside or
                                // after it is copied until the closing mc_portfolio tag sets
                                // _level1 again to add the records.
                                if (name == "unrealized_pnl")
                                {
                                    _level1 = "";
                                }
                            }
                            if (name == "mc_portfolio")
                            {
                                // _level1 is set on both the opening and closing tag; the closing
                                // tag adds the records and then clears it.
                                _level1 = name;
                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    // Both items start with the root's attributes as Union, e.g.
                                    // "u;" becomes "u". A later union child element replaces it.
                                    MoneyPositionItem = new MoneyPosition
                                    {
                                        MarketList = new List<int>(),
                                        Union = attribut.TrimEnd(';')
                                    };
                                    FortsMoneyItem = new FortsMoney
                                    {
                                        MarketsList = new List<int>(),
                                        Union = attribut.TrimEnd(';')
                                    };

                                    attribut = "";
                                }

                                if (xmlReader.NodeType == XmlNodeType.EndElement)
                                {
                                    // AddMoneyPosition may re-raise the money under every account
                                    // of the same union, and AddFortsMoney raises the second view.
                                    // Market stays unset because MarketList is empty here.
                                    AddMoneyPosition();
                                    AddFortsMoney();
                                    _level1 = "";
                                }
                            }

                            if (_level1 == "mc_portfolio")
                            {


                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    for (var i = 0; i < xmlReader.AttributeCount; i++)
                                    {
                                        attribut += xmlReader.GetAttribute(i) + ";";
                                    }

                                }

                                if (xmlReader.NodeType == XmlNodeType.Text)
                                {
                                    // open_equity feeds EnterBalance, equity feeds Balance and
                                    // free feeds FreeMoney, identically in both items.
                                    if (name == MoneyPortfolioUnion.union.ToString())
                                    {
                                        MoneyPositionItem.Union = tmpValue;
                                        FortsMoneyItem.Union = tmpValue;
                                    }

                                    if (name == MoneyPortfolioUnion.open_equity.ToString())
                                    {
                                        MoneyPositionItem.EnterBalance = tmpValue.ConvertToDoubleMy();
                                        FortsMoneyItem.EnterBalance = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == MoneyPortfolioUnion.equity.ToString())
                                    {
                                        MoneyPositionItem.Balance = tmpValue.ConvertToDoubleMy();
                                        FortsMoneyItem.Balance = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == MoneyPortfolioUnion.free.ToString())
                                    {
                                        MoneyPositionItem.FreeMoney =
                                            tmpValue.ConvertToDoubleMy();
                                        FortsMoneyItem.FreeMoney =
                                            tmpValue.ConvertToDoubleMy();
                                    }



                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            _trCon.BaseMon.Raise_OnSomething("Ошибка portfolio " + ex.Message, false);
                        }
                    }
                    #endregion
                    #region Обработка CSD позиций и App taken
                    // A positions root may mix money_position, sec_position, forts_position and
                    // forts_money records. Each sub-block below owns one record kind and uses
                    // _level1 to read only that record's children.
                    if (headerEl == "positions")
                    {
                        #region
                        try
                        {
                            if (name == "money_position")
                            {
                                // Only the record element at depth 1 sets _level1, so an element
                                // of the same name nested deeper does not start a new record
                                // context.
                                if (xmlReader.Depth == 1)
                                {
                                    _level1 = name;
                                }

                                // MarketList starts empty for the market ids read below;
                                // AddMoneyPosition takes the first of them as Market.
                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    MoneyPositionItem = new MoneyPosition();
                                    MoneyPositionItem.MarketList = new List<int>();
                                }

                                // The closing tag raises the record and clears _level1, so text
                                // after it is no longer treated as money_position data.
                                if (xmlReader.NodeType == XmlNodeType.EndElement)
                                {
                                    AddMoneyPosition();
                                    _level1 = "";
                                }

                            }

                            if (_level1 == "money_position")
                            {



                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    for (var i = 0; i < xmlReader.AttributeCount; i++)
                                    {
                                        attribut += xmlReader.GetAttribute(i) + ";";
                                    }

                                }

                                if (xmlReader.NodeType == XmlNodeType.Text)
                                {
                                    if (name == MoneyPositionEnum.client.ToString())
                                    {
                                        MoneyPositionItem.ClientCode = tmpValue;

                                    }
                                    // A market id is recorded only if it is already in
                                    // DictionaryMarkets. A positions payload that arrives before
                                    // the markets list therefore leaves MarketList empty and
                                    // Market unset.
                                    if (name == MoneyPositionEnum.market.ToString() && DataProvider.DictionaryMarkets.ContainsKey(Convert.ToInt32(tmpValue)))
                                    {
                                        MoneyPositionItem.MarketList.Add(Convert.ToInt32(tmpValue));
                                    }
                                    if (name == MoneyPositionEnum.register.ToString())
                                    {
                                        MoneyPositionItem.LimitKind = tmpValue;
                                    }
                                    if (name == MoneyPositionEnum.asset.ToString())
                                    {
                                        MoneyPositionItem.Asset = tmpValue;
                                    }
                                    if (name == MoneyPositionEnum.shortname.ToString())
                                    {
                                        MoneyPositionItem.Group = tmpValue;
                                    }
                                    if (name == MoneyPositionEnum.saldoin.ToString())
                                    {
                                        MoneyPositionItem.EnterBalance = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == MoneyPositionEnum.bought.ToString())
                                    {
                                        MoneyPositionItem.Bought = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == MoneyPositionEnum.sold.ToString())
                                    {
                                        MoneyPositionItem.Sold = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == MoneyPositionEnum.saldo.ToString())
                                    {
                                        MoneyPositionItem.Balance = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == MoneyPositionEnum.ordbuy.ToString())
                                    {
                                        MoneyPositionItem.Ordbuy =
                                            tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == MoneyPositionEnum.ordbuycond.ToString())
                                    {
                                        MoneyPositionItem.Ordbuycond = tmpValue.ConvertToDoubleMy();

                                    }
                                    if (name == MoneyPositionEnum.comission.ToString())
                                    {
                                        MoneyPositionItem.Comission = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == MoneyPositionEnum.union.ToString())
                                    {
                                        MoneyPositionItem.Union = tmpValue;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            _trCon.BaseMon.Raise_OnSomething("Ошибка money position " + ex.Message, false);
                        }
                        #endregion

                        #region
                        try
                        {
                            // Unlike money_position, the closing tag does not clear _level1. It
                            // stays sec_position until another record or the next payload resets
                            // it.
                            if (name == "sec_position")
                            {
                                if (xmlReader.Depth == 1)
                                {
                                    _level1 = name;
                                }

                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    SecPositionItem = new SecPosition();


                                }

                                if (xmlReader.NodeType == XmlNodeType.EndElement)
                                {
                                    AddSecPosition();

                                }

                            }

                            if (_level1 == "sec_position")
                            {



                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    for (var i = 0; i < xmlReader.AttributeCount; i++)
                                    {
                                        attribut += xmlReader.GetAttribute(i) + ";";
                                    }

                                }

                                if (xmlReader.NodeType == XmlNodeType.Text)
                                {
                                    if (name == SecPositionEnum.secid.ToString())
                                    {
                                        SecPositionItem.Secid = Convert.ToInt32(tmpValue);

                                    }
                                    if (name == SecPositionEnum.market.ToString())
                                    {
                                        SecPositionItem.Market = Convert.ToInt32(tmpValue);
                                    }
                                    if (name == SecPositionEnum.seccode.ToString())
                                    {
                                        SecPositionItem.Symbol = tmpValue;
                                    }
                                    if (name == SecPositionEnum.register.ToString())
                                    {
                                        SecPositionItem.Register = tmpValue;
                                    }
                                    if (name == SecPositionEnum.client.ToString())
                                    {
                                        SecPositionItem.ClientCode = tmpValue;
                                    }
                                    if (name == SecPositionEnum.shortname.ToString())
                                    {
                                        SecPositionItem.NameSymbol = tmpValue;
                                    }
                                    if (name == SecPositionEnum.saldomin.ToString())
                                    {
                                        SecPositionItem.Saldomin = tmpValue.ConvertToDoubleMy();


                                    }
                                    if (name == SecPositionEnum.saldoin.ToString())
                                    {
                                        // saldoin and saldo are parsed as integers. Fractional
                                        // text such as "1.5" throws, the catch reports it, and the
                                        // record keeps the fields read before it.
                                        SecPositionItem.EnterBalance = Convert.ToInt32(tmpValue);
                                    }
                                    if (name == SecPositionEnum.bought.ToString())
                                    {
                                        SecPositionItem.Bought = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == SecPositionEnum.sold.ToString())
                                    {
                                        SecPositionItem.Sold =
                                            tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == SecPositionEnum.saldo.ToString())
                                    {
                                        SecPositionItem.Balance = Convert.ToInt32(tmpValue);
                                    }
                                    if (name == SecPositionEnum.ordbuy.ToString())
                                    {
                                        SecPositionItem.Ordbuy = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == SecPositionEnum.ordsell.ToString())
                                    {
                                        SecPositionItem.Ordsell = tmpValue.ConvertToDoubleMy();
                                    }

                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            _trCon.BaseMon.Raise_OnSomething("Ошибка  sec_postion " + ex.Message, false);
                        }
                        #endregion

                        #region

                        try
                        {
                            // The counts startnet, openbuys, opensells, totalnet, todaybuy and
                            // todaysell are parsed as integers, and the margin and limit fields as
                            // doubles. A fractional count throws and the catch reports it.
                            if (name == "forts_position")
                            {
                                if (xmlReader.Depth == 1)
                                {
                                    _level1 = name;
                                }

                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    FortsPostionItem = new FortsPosition();
                                    FortsPostionItem.MarketsList = new List<int>();

                                }

                                if (xmlReader.NodeType == XmlNodeType.EndElement)
                                {
                                    AddFortsPosition();
                                }

                            }
                            if (_level1 == "forts_position")
                            {



                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    for (var i = 0; i < xmlReader.AttributeCount; i++)
                                    {
                                        attribut += xmlReader.GetAttribute(i) + ";";
                                    }

                                }

                                if (xmlReader.NodeType == XmlNodeType.Text)
                                {
                                    if (name == FortsPositionEnum.client.ToString())
                                    {
                                        FortsPostionItem.ClientCode = tmpValue;
                                    }
                                    // As with money positions, only market ids already in
                                    // DictionaryMarkets are kept.
                                    if (name == FortsPositionEnum.market.ToString() && DataProvider.DictionaryMarkets.ContainsKey(Convert.ToInt32(tmpValue)))
                                    {

                                        FortsPostionItem.MarketsList.Add(Convert.ToInt32(tmpValue));
                                    }
                                    if (name == FortsPositionEnum.seccode.ToString())
                                    {
                                        FortsPostionItem.Symbol = tmpValue;
                                    }
                                    if (name == FortsPositionEnum.secid.ToString())
                                    {
                                        FortsPostionItem.Secid = Convert.ToInt32(tmpValue);
                                    }
                                    if (name == FortsPositionEnum.startnet.ToString())
                                    {
                                        FortsPostionItem.EnterBalance = Convert.ToInt32(tmpValue);
                                    }
                                    if (name == FortsPositionEnum.openbuys.ToString())
                                    {
                                        FortsPostionItem.ActiveBuy = Convert.ToInt32(tmpValue);
                                    }
                                    if (name == FortsPositionEnum.opensells.ToString())
                                    {
                                        FortsPostionItem.ActiveSell = Convert.ToInt32(tmpValue);
                                    }
                                    if (name == FortsPositionEnum.totalnet.ToString())
                                    {
                                        FortsPostionItem.Balance = Convert.ToInt32(tmpValue);
                                    }
                                    if (name == FortsPositionEnum.todaybuy.ToString())
                                    {
                                        FortsPostionItem.CurrentLongPos = Convert.ToInt32(tmpValue);
                                    }
                                    if (name == FortsPositionEnum.todaysell.ToString())
                                    {
                                        FortsPostionItem.CurrentShortPos = Convert.ToInt32(tmpValue);
                                    }

                                    if (name == FortsPositionEnum.optmargin.ToString())
                                    {
                                        FortsPostionItem.Optmargin = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == FortsPositionEnum.varmargin.ToString())
                                    {
                                        FortsPostionItem.VariableMarga = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == FortsPositionEnum.expirationpos.ToString())
                                    {
                                        FortsPostionItem.Expirationpos = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == FortsPositionEnum.usedsellspotlimit.ToString())
                                    {
                                        FortsPostionItem.Usedsellspotlimit = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == FortsPositionEnum.sellspotlimit.ToString())
                                    {
                                        FortsPostionItem.Sellspotlimit = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == FortsPositionEnum.netto.ToString())
                                    {
                                        FortsPostionItem.Netto = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == FortsPositionEnum.kgo.ToString())
                                    {
                                        FortsPostionItem.Kgo = tmpValue.ConvertToDoubleMy();
                                    }

                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            _trCon.BaseMon.Raise_OnSomething("Ошибка  Forts_position " + ex.Message, false);
                        }
                        #endregion

                        #region

                        try
                        {
                            // The closing tag clears _level1 before raising the record, so nothing
                            // after it is read into this FortsMoney.
                            if (name == "forts_money")
                            {
                                if (xmlReader.Depth == 1)
                                {
                                    _level1 = name;
                                }

                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    FortsMoneyItem = new FortsMoney();
                                    FortsMoneyItem.MarketsList = new List<int>();
                                }

                                if (xmlReader.NodeType == XmlNodeType.EndElement)
                                {
                                    _level1 = "";
                                    AddFortsMoney();
                                }
                            }
                            if (_level1 == "forts_money")
                            {



                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    for (var i = 0; i < xmlReader.AttributeCount; i++)
                                    {
                                        attribut += xmlReader.GetAttribute(i) + ";";
                                    }

                                }

                                if (xmlReader.NodeType == XmlNodeType.Text)
                                {
                                    if (name == FortsMoneyEnum.client.ToString())
                                    {
                                        FortsMoneyItem.Account = tmpValue;
                                    }
                                    if (name == FortsMoneyEnum.market.ToString() && DataProvider.DictionaryMarkets.ContainsKey(Convert.ToInt32(tmpValue)))
                                    {
                                        FortsMoneyItem.MarketsList.Add(Convert.ToInt32(tmpValue));
                                    }
                                    if (name == FortsMoneyEnum.shortname.ToString())
                                    {
                                        FortsMoneyItem.TypeLimit = tmpValue;
                                    }
                                    // current, blocked and free are read only while Union is
                                    // empty. If a union child comes before them, those fields are
                                    // skipped and the figures come from the matching money limit
                                    // below.
                                    if (name == FortsMoneyEnum.current.ToString() && string.IsNullOrEmpty(FortsMoneyItem.Union))
                                    {
                                        FortsMoneyItem.FreeMoney = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == FortsMoneyEnum.blocked.ToString() && string.IsNullOrEmpty(FortsMoneyItem.Union))
                                    {
                                        FortsMoneyItem.CurrentEmptyPosition = tmpValue.ConvertToDoubleMy();

                                    }
                                    if (name == FortsMoneyEnum.free.ToString() && string.IsNullOrEmpty(FortsMoneyItem.Union))
                                    {
                                        FortsMoneyItem.Balance = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == FortsMoneyEnum.varmargin.ToString())
                                    {
                                        FortsMoneyItem.VariableMarga = tmpValue.ConvertToDoubleMy();
                                    }
                                    // A non-empty union links this record to a money limit.
                                    // EnterBalance and FreeMoney are copied from the first
                                    // MoneyLimits entry with the same Union and a Balance above
                                    // 1e-07; e.g. a limit with Union U and Balance 100 gives
                                    // FreeMoney 100.
                                    if (name == FortsMoneyEnum.union.ToString() && !string.IsNullOrEmpty(tmpValue))
                                    {
                                        FortsMoneyItem.Union = tmpValue;
                                        foreach (IMoneyLimit item in _trCon.DataProvider.MoneyLimits)
                                        {
                                            if ((item as MoneyPosition).Union == tmpValue && item.Balance > 1e-07)
                                            {
                                                FortsMoneyItem.EnterBalance = item.EnterBalance;
                                                FortsMoneyItem.FreeMoney = item.Balance;
                                                break;

                                            }
                                        }

                                    }

                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            _trCon.BaseMon.Raise_OnSomething("Ошибка  forts_money" + ex.Message, false);
                        }
                        #endregion
                    }
                    #endregion
                    #region Обработка overnight


                    try
                    {
                        // Only the root's attributes are used. They become the logged note, e.g.
                        // "set overnight status: <true>;".
                        if (headerEl == "overnight")
                        {

                            if (xmlReader.NodeType == XmlNodeType.Element)
                            {
                                seccion = "";
                                attribut = "";
                                for (var i = 0; i < xmlReader.AttributeCount; i++)
                                {
                                    attribut += "<" + xmlReader.GetAttribute(i) + ">" + ";";
                                }

                                seccion = "set overnight status: " + attribut;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _trCon.BaseMon.Raise_OnSomething("Ошибка  overnight " + ex.Message, false);
                    }
                    #endregion
                    #region Обработка candles
                    try
                    {
                        // A candles root names one series through its attributes and holds
                        // <candle> children. Candles are buffered in the matching entry of
                        // CandlesItems and raised as history when the root closes.
                        if (headerEl == "candles")
                        {


                            if (name == "candles")
                            {
                                // Attributes are taken by position: 0 secid, 1 board (also used as
                                // ClassCode), 2 seccode, 3 period and 4 status. The registration
                                // step runs at index 4, once all of them are known.
                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    var loadOk = true;
                                    CandlesItem = new Candles();
                                    for (var i = 0; i < xmlReader.AttributeCount; i++)
                                    {
                                        if (i == 0)
                                        {
                                            CandlesItem.Secid = Convert.ToInt32(xmlReader.GetAttribute(i));
                                        }

                                        if (i == 1)
                                        {
                                            CandlesItem.Board = xmlReader.GetAttribute(i);
                                            CandlesItem.ClassCode = xmlReader.GetAttribute(i);
                                        }
                                        if (i == 2)
                                        {
                                            CandlesItem.Symbol = xmlReader.GetAttribute(i);
                                        }
                                        if (i == 3)
                                        {
                                            CandlesItem.Period = Convert.ToInt32(xmlReader.GetAttribute(i));
                                        }
                                        if (i == 4)
                                        {
                                            CandlesItem.Status = Convert.ToInt32(xmlReader.GetAttribute(i));
                                            // CandlesItems keeps one entry per board, symbol and
                                            // period. An existing entry only takes the new Status
                                            // and keeps its buffered candles; the new object is
                                            // added only when no entry matches.
                                            if (!_trCon.QouteSubscribeClass.CandlesItems.Contains(CandlesItem))
                                            {
                                                if (_trCon.QouteSubscribeClass.CandlesItems.Count > 0)
                                                    _trCon.QouteSubscribeClass.CandlesItems.Remove(CandlesItem);
                                                for (var k = 0; k < _trCon.QouteSubscribeClass.CandlesItems.Count; k++)
                                                {
                                                    if (_trCon.QouteSubscribeClass.CandlesItems[k].Board == CandlesItem.Board &&
                                                        _trCon.QouteSubscribeClass.CandlesItems[k].Symbol == CandlesItem.Symbol &&
                                                        _trCon.QouteSubscribeClass.CandlesItems[k].Period == CandlesItem.Period)
                                                    {
                                                        _trCon.QouteSubscribeClass.CandlesItems[k].Status = CandlesItem.Status;
                                                        loadOk = false;
                                                    }
                                                }

                                                // When an entry already existed, the CandlesItem
                                                // field still holds the new unregistered object. The
                                                // child handler below matches by board, symbol and
                                                // period, so candles still go into the stored entry.
                                                if (loadOk)
                                                    _trCon.QouteSubscribeClass.CandlesItems.Add(CandlesItem);
                                            }
                                        }
                                    }



                                }

                                // The closing tag flushes every entry in CandlesItems, not only
                                // this series. An entry whose Status is 2 keeps its candles
                                // buffered; any other entry with candles gets its timeframe set,
                                // is raised as history, is emptied and is marked loaded.
                                if (xmlReader.NodeType == XmlNodeType.EndElement)
                                {
                                    for (var i = 0; i < _trCon.QouteSubscribeClass.CandlesItems.Count; i++)
                                    {
                                        Candles item = _trCon.QouteSubscribeClass.CandlesItems[i];
                                        if (item.Status != 2)
                                        {
                                            if (item.Candle.Count > 0)
                                            {
                                                SetTypeAndIntervalTimeFrame(item);
                                                _trCon.BaseMon.Raise_HistoryCandleFromServer(item);
                                                _trCon.BaseMon.Raise_OnSomething(item.Symbol + " Загрузка исторических данных завершена.", false);
                                                item.Candle.Clear();
                                                item.IsLoad = true;

                                            }

                                        }

                                    }

                                }
                            }
                            else
                            {

                                // Any element under a candles root other than the root itself is
                                // read as one candle from its attributes.
                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    var isAdd = true;
                                    var item = new CandleModel();
                                    for (var i = 0; i < xmlReader.AttributeCount; i++)
                                    {
                                        var attributeValue = xmlReader.GetAttribute(i);

                                        // The candle's attributes are read by name (date, open, high, low, close,
                                        // volume, oi); their order is not fixed.
                                        if (i == 0)
                                        {
                                            // volume passes through a double before
                                            // Convert.ToInt64, which rounds to the nearest even
                                            // value, so 12.5 becomes 12. A missing oi counts as
                                            // "0".
                                            item.TradeDateTime = xmlReader.GetAttribute("date").ConvertToDateTime();
                                            item.Open = xmlReader.GetAttribute("open").ConvertToDoubleMy();
                                            item.High = xmlReader.GetAttribute("high").ConvertToDoubleMy();
                                            item.Low = xmlReader.GetAttribute("low").ConvertToDoubleMy();
                                            item.Close = xmlReader.GetAttribute("close").ConvertToDoubleMy();
                                            item.Volume = Convert.ToInt64(xmlReader.GetAttribute("volume").ConvertToDoubleMy());
                                            item.Oi = Convert.ToInt32((xmlReader.GetAttribute("oi") ?? "0").ConvertToDoubleMy());
                                        }
                                        // The merge runs once per candle, at the last attribute.
                                        // With a single attribute, the read and the merge happen
                                        // in the same pass.
                                        if (i == xmlReader.AttributeCount - 1)
                                        {
                                            foreach (Candles item1 in _trCon.QouteSubscribeClass.CandlesItems)
                                            {
                                                if (item1.Board == CandlesItem.Board &&
                                                    item1.Symbol == CandlesItem.Symbol &&
                                                    item1.Period == CandlesItem.Period)
                                                {
                                                    // A candle with the same TradeDateTime overwrites
                                                    // the stored values in place instead of being added
                                                    // again.
                                                    foreach (var candle in item1.Candle)
                                                    {
                                                        if (candle.TradeDateTime == item.TradeDateTime)
                                                        {
                                                            isAdd = false;
                                                            candle.Close = item.Close;
                                                            candle.High = item.High;
                                                            candle.Low = item.Low;
                                                            candle.Open = item.Open;
                                                            candle.Volume = item.Volume;
                                                            candle.Oi = item.Oi;
                                                        }
                                                    }
                                                    if (isAdd)
                                                    {
                                                        // The new candle goes after the last stored candle
                                                        // with an earlier time, which keeps the list in
                                                        // ascending time order. With 10:00, 10:05 and 10:15
                                                        // stored, a 10:10 candle gives ind 2 and lands
                                                        // between 10:05 and 10:15.
                                                        var ind = 0;
                                                        if (item1.Candle.Count > 0)
                                                        {
                                                            for (var j = 0; j < item1.Candle.Count; j++)
                                                            {
                                                                if (item1.Candle[j].TradeDateTime < item.TradeDateTime)
                                                                {
                                                                    ind = j + 1;
                                                                }
                                                            }
                                                        }


                                                        item1.Candle.Insert(ind, item);
                                                    }
                                                }
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _trCon.BaseMon.Raise_OnSomething("Data: " + data, false);
                        _trCon.BaseMon.Raise_OnSomething("Ошибка  candle " + ex.Message, false);
                    }
                    #endregion
                    #region Обработка Ticks
                    try
                    {
                        // Same tick handling as the ticks section in Work, which is where the
                        // comments on the load test are.
                        if (headerEl == "ticks")
                        {


                            if (name == "tick")
                            {
                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    TickItem = new Tick();



                                }

                                if (xmlReader.NodeType == XmlNodeType.EndElement)
                                {
                                    TickItem.Volume = TickItem.Qty * TickItem.Price;
                                    _trCon.BaseMon.Raise_AddAllTradeDealsOrTick(TickItem, _trCon);
                                    foreach (InstrumentsTicks item in _trCon.QouteSubscribeClass.ColInstrumentTick)
                                    {
                                        if (item.Symbol == TickItem.Symbol)
                                        {
                                            item.Sec.LastNumberTrade = TickItem.TradeNum.ToString();
                                            if (!item.IsLoad)
                                            {
                                                if (_trCon.TimeServer.Year > 1 && TickItem.TradeDateTime >= _trCon.TimeServer.AddSeconds(-5))
                                                {
                                                    item.IsLoad = true;
                                                    _trCon.BaseMon.Raise_OnSomething(item.Symbol + " Тиковые данные загружены.", false);

                                                    continue;
                                                }

                                                if (item.Sec == null) continue;
                                                if (_trCon.TimeServer.Year <= 1) continue;
                                                if (item.Sec.TimeLastChange.Year <= 1) continue;
                                                if (TickItem.TradeDateTime >= item.Sec.TimeLastChange.AddSeconds(-2))
                                                {
                                                    item.IsLoad = true;
                                                    _trCon.BaseMon.Raise_OnSomething(item.Symbol + " Тиковые данные загружены.", false);

                                                    continue;
                                                }
                                            }

                                        }
                                    }
                                    _trCon.IsLoad = true;
                                }

                            }
                            else
                            {
                                if (xmlReader.NodeType == XmlNodeType.Text)
                                {
                                    if (name == TickEnum.seccode.ToString())
                                    {
                                        TickItem.Symbol = tmpValue;
                                    }
                                    if (name == TickEnum.board.ToString())
                                    {
                                        TickItem.ClassCode = tmpValue;
                                    }
                                    if (name == TickEnum.tradetime.ToString())
                                    {
                                        TickItem.TradeDateTime = tmpValue.ConvertToDateTime();
                                    }
                                    if (name == TickEnum.buysell.ToString())
                                    {
                                        TickItem.IsBuy = tmpValue == "B";
                                    }
                                    if (name == TickEnum.price.ToString())
                                    {
                                        TickItem.Price = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == TickEnum.quantity.ToString())
                                    {
                                        TickItem.Qty = Convert.ToInt32(tmpValue);
                                    }
                                    if (name == TickEnum.tradeno.ToString())
                                    {
                                        TickItem.TradeNum = Convert.ToInt64(tmpValue);
                                    }
                                    if (name == TickEnum.secid.ToString())
                                    {
                                        TickItem.Secid = Convert.ToInt32(tmpValue);
                                    }
                                    if (name == TickEnum.period.ToString())
                                    {
                                        TickItem.Period = Convert.ToChar(tmpValue);
                                    }
                                    if (name == TickEnum.openinterest.ToString())
                                    {
                                        TickItem.Oi = Convert.ToInt32(tmpValue);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _trCon.BaseMon.Raise_OnSomething("Data: " + data, false);
                        _trCon.BaseMon.Raise_OnSomething("Ошибка  ticks " + ex.Message, false);
                    }


                    #endregion
                    #region Обработка orders
                    //"Данный блок содержит все текущие заявки клиента, а также все заявки, исполнившиеся и отменённые за текущий торговый день."
                    if (headerEl == "orders")
                    {
                        #region Обработка Orders
                        try
                        {
                            if (name == "order")
                            {
                                if (xmlReader.Depth == 1)
                                {
                                    _level1 = name;
                                }

                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    OrderItem = new OrderTrCon();

                                    for (var i = 0; i < xmlReader.AttributeCount; i++)
                                    {
                                        // The first attribute is passed through Convert.ToInt32
                                        // and back to text, which normalises it, e.g. "007"
                                        // becomes "7"; non-numeric text throws.
                                        if (i == 0)
                                        {
                                            OrderItem.UserId = Convert.ToInt32(xmlReader.GetAttribute(i)).ToString();
                                        }


                                    }

                                }

                                if (xmlReader.NodeType == XmlNodeType.EndElement)
                                {
                                    AddOrders(OrderItem);
                                }

                            }
                            if (_level1 == "order")
                            {
                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    for (var i = 0; i < xmlReader.AttributeCount; i++)
                                    {
                                        attribut += xmlReader.GetAttribute(i) + ";";
                                    }

                                }
                                if (xmlReader.NodeType == XmlNodeType.Text)
                                {
                                    if (name == OrdersEnum.orderno.ToString())
                                    {
                                        // orderno is normalised through Int64 the same way, so
                                        // matching in AddOrders compares canonical numbers.
                                        OrderItem.OrderId = Convert.ToInt64(tmpValue).ToString();

                                    }
                                    if (name == OrdersEnum.secid.ToString())
                                    {
                                        OrderItem.Secid = Convert.ToInt32(tmpValue);
                                    }
                                    if (name == OrdersEnum.board.ToString())
                                    {
                                        OrderItem.Board = tmpValue;
                                        OrderItem.ClassCode = tmpValue;
                                    }
                                    if (name == OrdersEnum.seccode.ToString())
                                    {
                                        OrderItem.Symbol = tmpValue;
                                    }
                                    if (name == OrdersEnum.client.ToString())
                                    {
                                        OrderItem.Account = tmpValue;
                                        OrderItem.ClientCode = tmpValue;
                                    }
                                    if (name == OrdersEnum.status.ToString())
                                    {
                                        // Unknown status text maps to None, which AddOrders
                                        // ignores when merging.
                                        OrderItem.Status = GetStatusesOrder(tmpValue);
                                    }
                                    if (name == OrdersEnum.buysell.ToString())
                                    {
                                        // Any value other than B counts as a sell.
                                        OrderItem.Operation = tmpValue == "B" ? EnumOperation.Buy : EnumOperation.Sell;
                                    }
                                    if (name == OrdersEnum.time.ToString())
                                    {
                                        OrderItem.Time = tmpValue.ConvertToDateTime();
                                    }
                                    if (name == OrdersEnum.accepttime.ToString())
                                    {
                                        OrderItem.Accepttime = tmpValue.ConvertToDateTime();
                                    }
                                    if (name == OrdersEnum.brokerref.ToString())
                                    {
                                        OrderItem.Brokerref = tmpValue;
                                    }
                                    if (name == OrdersEnum.balance.ToString())
                                    {
                                        OrderItem.QuantityRemaining = Convert.ToInt32(tmpValue);
                                    }
                                    if (name == OrdersEnum.price.ToString())
                                    {
                                        OrderItem.Price = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == OrdersEnum.quantity.ToString())
                                    {
                                        OrderItem.Quantity = Convert.ToInt32(tmpValue);
                                    }
                                    if (name == OrdersEnum.hidden.ToString())
                                    {
                                        OrderItem.Hidden = Convert.ToInt32(tmpValue);
                                    }
                                    // A withdrawtime of "0" leaves Withdrawtime at its default.
                                    if (name == OrdersEnum.withdrawtime.ToString())
                                    {
                                        if (tmpValue != 0.ToString())
                                            OrderItem.Withdrawtime = tmpValue.ConvertToDateTime();
                                    }
                                    if (name == OrdersEnum.result.ToString())
                                    {
                                        OrderItem.Result = tmpValue;
                                    }


                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            _trCon.BaseMon.Raise_OnSomething("Data: " + data, false);
                            _trCon.BaseMon.Raise_OnSomething("Ошибка  Orders " + ex.Message, false);
                        }
                        #endregion

                        #region Обработка StopOrders

                        try
                        {
                            // Each <stoporder> is built from its id attribute, its own fields and
                            // its nested stoploss and takeprofit parts. The closing tag passes it
                            // to AddStop.
                            if (name == "stoporder")
                            {
                                if (xmlReader.Depth == 1)
                                {
                                    _level1 = name;
                                }
                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    StopOrderTrConModelItem = new StopOrderTrConModel();

                                    for (var i = 0; i < xmlReader.AttributeCount; i++)
                                    {
                                        if (i == 0)
                                        {
                                            StopOrderTrConModelItem.Id = Convert.ToInt32(xmlReader.GetAttribute(i)).ToString();
                                        }


                                    }

                                }

                                if (xmlReader.NodeType == XmlNodeType.EndElement)
                                {
                                    // Number is the tick count of Time, which accepttime sets.
                                    // Together with Symbol and ClientCode it is AddStop's match
                                    // key. A stop without accepttime gets "0".
                                    StopOrderTrConModelItem.Number = StopOrderTrConModelItem.Time.Ticks.ToString();
                                    AddStop(StopOrderTrConModelItem);
                                }

                            }
                            if (_level1 == "stoporder")
                            {
                                // _level2 follows the latest depth-2 tag, opening or closing.
                                // While stoploss or takeprofit children are read it names that
                                // part; for the plain fields it holds their own names.
                                if (xmlReader.Depth == 2)
                                {
                                    _level2 = name;
                                }
                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    for (var i = 0; i < xmlReader.AttributeCount; i++)
                                    {
                                        attribut += xmlReader.GetAttribute(i) + ";";
                                    }

                                }
                                if (xmlReader.NodeType == XmlNodeType.Text)
                                {
                                    if (name == StopOrdersEnum.activeorderno.ToString())
                                    {
                                        StopOrderTrConModelItem.NumberOrder = Convert.ToInt64(tmpValue).ToString();
                                    }
                                    if (name == StopOrdersEnum.secid.ToString())
                                    {
                                        StopOrderTrConModelItem.Secid = Convert.ToInt32(tmpValue);
                                    }
                                    if (name == StopOrdersEnum.board.ToString())
                                    {
                                        StopOrderTrConModelItem.Board = tmpValue;
                                        StopOrderTrConModelItem.ClassCode = tmpValue;
                                    }
                                    if (name == StopOrdersEnum.seccode.ToString())
                                    {
                                        StopOrderTrConModelItem.Symbol = tmpValue;
                                    }
                                    if (name == StopOrdersEnum.client.ToString())
                                    {
                                        StopOrderTrConModelItem.Client = tmpValue;
                                        StopOrderTrConModelItem.ClientCode = tmpValue;
                                        StopOrderTrConModelItem.Account = tmpValue;
                                    }
                                    if (name == StopOrdersEnum.buysell.ToString())
                                    {
                                        StopOrderTrConModelItem.Operation = tmpValue == "B" ? EnumOperation.Buy : EnumOperation.Sell;
                                    }
                                    if (name == StopOrdersEnum.canceller.ToString())
                                    {
                                        StopOrderTrConModelItem.Canceller = tmpValue;
                                    }
                                    if (name == StopOrdersEnum.validbefore.ToString())
                                    {
                                        StopOrderTrConModelItem.Validbefore = tmpValue.ConvertToDateTime();
                                    }
                                    if (name == StopOrdersEnum.author.ToString())
                                    {
                                        StopOrderTrConModelItem.Author = tmpValue;
                                    }
                                    if (name == StopOrdersEnum.accepttime.ToString())
                                    {
                                        StopOrderTrConModelItem.Accepttime = tmpValue.ConvertToDateTime();
                                        StopOrderTrConModelItem.Time = tmpValue.ConvertToDateTime();
                                    }
                                    if (name == StopOrdersEnum.linkedorderno.ToString())
                                    {
                                        // linkedorderno also replaces NumberOrder, so when it
                                        // comes after activeorderno it wins.
                                        StopOrderTrConModelItem.Linkedorderno = Convert.ToInt64(tmpValue);
                                        StopOrderTrConModelItem.NumberOrder = Convert.ToInt64(tmpValue).ToString();
                                    }
                                    if (name == StopOrdersEnum.expadate.ToString())
                                    {
                                        StopOrderTrConModelItem.Expdate = tmpValue.ConvertToDateTime();
                                    }
                                    if (name == StopOrdersEnum.status.ToString())
                                    {
                                        StopOrderTrConModelItem.Status = GetStatusesStopOrder(tmpValue);
                                        // A Performed status also sets Result, which AddStop
                                        // copies to the stored stop.
                                        if (StopOrderTrConModelItem.Status == EnumOrderStatus.Performed)
                                        {
                                            StopOrderTrConModelItem.Result = EnumOrderStatus.Performed;
                                        }
                                    }
                                    // The stop-loss activation price also becomes StopPrice, and
                                    // its orderprice also becomes Price.
                                    if (_level2 == "stoploss")
                                    {
                                        if (name == StopOrdersSlEnum.activationprice.ToString())
                                        {
                                            StopOrderTrConModelItem.SlActivationPrice = tmpValue.ConvertToDoubleMy();
                                            StopOrderTrConModelItem.StopPrice = tmpValue.ConvertToDoubleMy();
                                            // A positive stop-loss price marks the stop as
                                            // S1stPart, or as BothPart when a take-profit part was
                                            // already seen. Stop-loss then take-profit gives
                                            // S1stPart, then BothPart.
                                            if (StopOrderTrConModelItem.StopPrice > 1E-08)
                                            {
                                                if (StopOrderTrConModelItem.TypeStop != EnumStopOrders.T2ndPart)
                                                {
                                                    StopOrderTrConModelItem.TypeStop = EnumStopOrders.S1stPart;
                                                }
                                                else
                                                {
                                                    StopOrderTrConModelItem.TypeStop = EnumStopOrders.BothPart;
                                                }
                                            }
                                        }
                                        if (name == StopOrdersSlEnum.brokerref.ToString())
                                        {
                                            StopOrderTrConModelItem.SlBrokerref = tmpValue;

                                        }
                                        if (name == StopOrdersSlEnum.quantity.ToString())
                                        {
                                            try
                                            {
                                                StopOrderTrConModelItem.SlQuantity =
                                                    Convert.ToInt32(tmpValue);
                                                StopOrderTrConModelItem.Quantity =
                                                    Convert.ToInt32(tmpValue);
                                            }
                                            catch
                                            {
                                                // Quantity text that does not parse as an integer
                                                // leaves SlQuantity at 0 and Quantity unchanged.
                                                StopOrderTrConModelItem.SlQuantity = 0d;
                                            }

                                        }
                                        if (name == StopOrdersSlEnum.bymarket.ToString())
                                        {
                                            StopOrderTrConModelItem.Slbymarket = tmpValue;

                                        }
                                        if (name == StopOrdersSlEnum.orderprice.ToString())
                                        {
                                            StopOrderTrConModelItem.SlOrderPrice = tmpValue.ConvertToDoubleMy();
                                            StopOrderTrConModelItem.Price = tmpValue.ConvertToDoubleMy();
                                        }

                                    }
                                    if (_level2 == "takeprofit")
                                    {
                                        if (name == StopOrdersTpEnum.activationprice.ToString())
                                        {
                                            StopOrderTrConModelItem.TpActivationPrice = tmpValue.ConvertToDoubleMy();
                                            // This mirrors the stop-loss rule: a positive
                                            // take-profit price gives T2ndPart, or BothPart after
                                            // a stop-loss part.
                                            if (StopOrderTrConModelItem.TpActivationPrice > 1E-08)
                                            {
                                                if (StopOrderTrConModelItem.TypeStop != EnumStopOrders.S1stPart)
                                                {
                                                    StopOrderTrConModelItem.TypeStop = EnumStopOrders.T2ndPart;
                                                }
                                                else
                                                {
                                                    StopOrderTrConModelItem.TypeStop = EnumStopOrders.BothPart;
                                                }
                                            }
                                        }
                                        if (name == StopOrdersTpEnum.brokerref.ToString())
                                        {
                                            StopOrderTrConModelItem.TpBrokerref = tmpValue;

                                        }
                                        if (name == StopOrdersTpEnum.quantity.ToString())
                                        {
                                            try
                                            {
                                                StopOrderTrConModelItem.TpQuantity =
                                                    Convert.ToInt32(tmpValue);
                                                StopOrderTrConModelItem.Quantity =
                                                    Convert.ToInt32(tmpValue);
                                            }
                                            catch
                                            {
                                                // Quantity text that does not parse as an integer
                                                // sets TpQuantity to 100 and leaves Quantity
                                                // unchanged.
                                                StopOrderTrConModelItem.TpQuantity = 100;
                                            };

                                        }
                                        if (name == StopOrdersTpEnum.extremum.ToString())
                                        {
                                            StopOrderTrConModelItem.TpExtremum = tmpValue.ConvertToDoubleMy();

                                        }
                                        if (name == StopOrdersTpEnum.level.ToString())
                                        {
                                            StopOrderTrConModelItem.TpLevel = tmpValue.ConvertToDoubleMy();
                                            // Spread is written by both level and guardspread, so
                                            // whichever of them comes later in the payload wins.
                                            StopOrderTrConModelItem.Spread = tmpValue.ConvertToDoubleMy();
                                        }
                                        // Values containing '%' are skipped, so a percentage
                                        // correction or guard spread never reaches these numeric
                                        // fields.
                                        if (name == StopOrdersTpEnum.correction.ToString() && !tmpValue.Contains("%"))
                                        {
                                            StopOrderTrConModelItem.TpCorrection = tmpValue.ConvertToDoubleMy();
                                            StopOrderTrConModelItem.OtstupMaxMin = tmpValue.ConvertToDoubleMy();

                                        }
                                        if (name == StopOrdersTpEnum.guardspread.ToString() && !tmpValue.Contains("%"))
                                        {
                                            StopOrderTrConModelItem.TpGuardSpread = tmpValue.ConvertToDoubleMy();
                                            StopOrderTrConModelItem.Spread = tmpValue.ConvertToDoubleMy();

                                        }


                                    }


                                }
                            }

                        }
                        catch (Exception ex)
                        {


                            _trCon.BaseMon.Raise_OnSomething("Data: " + data, false);

                            _trCon.BaseMon.Raise_OnSomething("Ошибка  StopOrders " + ex.Message, false);
                        }
                        #endregion

                    }
                    #endregion
                    #region Обработка trades

                    try
                    {
                        // Each <trade> under a trades root becomes a DealTrCon. The closing tag
                        // passes it to AddDeal, which drops duplicates and deals older than the
                        // newest stored one.
                        if (headerEl == "trades")
                        {

                            if (name == "trade")
                            {
                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    DealTrConItem = new DealTrCon();


                                }

                                if (xmlReader.NodeType == XmlNodeType.EndElement)
                                {
                                    AddDeal(DealTrConItem);

                                }

                            }
                            else
                            {
                                seccion = "";

                                if (xmlReader.NodeType == XmlNodeType.Text)
                                {
                                    if (name == DealsEnum.secid.ToString())
                                    {
                                        DealTrConItem.Secid = Convert.ToInt32(tmpValue);
                                    }
                                    if (name == DealsEnum.tradeno.ToString())
                                    {
                                        DealTrConItem.TradeId = Convert.ToInt64(tmpValue).ToString();
                                    }
                                    if (name == DealsEnum.orderno.ToString())
                                    {
                                        DealTrConItem.OrderId = Convert.ToInt64(tmpValue).ToString();
                                    }
                                    if (name == DealsEnum.board.ToString())
                                    {
                                        DealTrConItem.ClassCode = tmpValue;
                                    }
                                    if (name == DealsEnum.seccode.ToString())
                                    {
                                        DealTrConItem.Symbol = tmpValue;
                                    }
                                    if (name == DealsEnum.client.ToString())
                                    {
                                        DealTrConItem.ClientCode = tmpValue;
                                        DealTrConItem.Account = tmpValue;

                                    }
                                    if (name == DealsEnum.buysell.ToString())
                                    {
                                        DealTrConItem.Operation = tmpValue == "B" ? EnumOperation.Buy : EnumOperation.Sell;
                                    }
                                    if (name == DealsEnum.time.ToString())
                                    {
                                        DealTrConItem.DateTrade = tmpValue.ConvertToDateTime();
                                    }
                                    if (name == DealsEnum.brokerref.ToString())
                                    {
                                        DealTrConItem.Brokerref = tmpValue;
                                    }
                                    // value is stored as the deal's Volume, and comission, price
                                    // and quantity are stored as they are.
                                    if (name == DealsEnum.value.ToString())
                                    {
                                        DealTrConItem.Volume = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == DealsEnum.comission.ToString())
                                    {
                                        DealTrConItem.Comission = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == DealsEnum.price.ToString())
                                    {
                                        DealTrConItem.Price = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == DealsEnum.quantity.ToString())
                                    {
                                        DealTrConItem.Quantity = Convert.ToInt32(tmpValue);
                                    }
                                    if (name == DealsEnum.currentpos.ToString())
                                    {
                                        DealTrConItem.Currentpos = Convert.ToInt32(tmpValue);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _trCon.BaseMon.Raise_OnSomething("Data: " + data, false);
                        _trCon.BaseMon.Raise_OnSomething("Ошибка  trades " + ex.Message, false);
                    }
                    #endregion
                    #region Обработка quotations

                    try
                    {
                        // Builds one record per <quotation>, with Secid from its first attribute
                        // and the rest from child text by element name, and collects it in
                        // allSymbols.
                        if (headerEl == "quotations")
                        {

                            if (name == "quotation")
                            {
                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    CurrentParamModelTrCon = new CurrentParamModelTrCon();
                                    for (var i = 0; i < xmlReader.AttributeCount; i++)
                                    {
                                        if (i == 0)
                                        {
                                            CurrentParamModelTrCon.Secid = Convert.ToInt32(xmlReader.GetAttribute(i));
                                        }
                                    }
                                }

                                if (xmlReader.NodeType == XmlNodeType.EndElement)
                                {
                                    allSymbols.Add(CurrentParamModelTrCon);
                                }
                            }
                            else
                            {

                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    for (var i = 0; i < xmlReader.AttributeCount; i++)
                                    {
                                        attribut += xmlReader.GetAttribute(i) + ";";
                                    }

                                }

                                if (xmlReader.NodeType == XmlNodeType.Text)
                                {
                                    if (name == QuatationsEnem.board.ToString())
                                    {

                                        CurrentParamModelTrCon.ClassCode = tmpValue;
                                    };
                                    if (name == QuatationsEnem.seccode.ToString())
                                    {

                                        CurrentParamModelTrCon.Symbol = tmpValue;
                                    }

                                    if (name == QuatationsEnem.point_cost.ToString())
                                    {
                                        CurrentParamModelTrCon.PointCost = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == QuatationsEnem.open.ToString())
                                    {
                                        CurrentParamModelTrCon.OpenPrice = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == QuatationsEnem.bid.ToString())
                                    {
                                        CurrentParamModelTrCon.Bid = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == QuatationsEnem.offer.ToString())
                                    {
                                        CurrentParamModelTrCon.Offer = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == QuatationsEnem.last.ToString())
                                    {
                                        CurrentParamModelTrCon.LastPrice = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == QuatationsEnem.change.ToString())
                                    {
                                        CurrentParamModelTrCon.Change = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == QuatationsEnem.closeprice.ToString())
                                    {
                                        CurrentParamModelTrCon.ClosePrice = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == QuatationsEnem.status.ToString())
                                    {
                                        CurrentParamModelTrCon.Status = tmpValue;

                                    }
                                    if (name == QuatationsEnem.tradingstatus.ToString())
                                    {
                                        CurrentParamModelTrCon.TradingStatus = tmpValue;
                                    }
                                    if (name == QuatationsEnem.time.ToString())
                                    {
                                        // Convert.ToDateTime parses with the current culture; text
                                        // it cannot parse throws and the catch reports it.
                                        CurrentParamModelTrCon.TimeLastChange = Convert.ToDateTime(tmpValue);

                                    }
                                    if (name == QuatationsEnem.theoreticalprice.ToString())
                                    {
                                        CurrentParamModelTrCon.TheorPrice = tmpValue.ConvertToDoubleMy();
                                    }
                                }

                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _trCon.BaseMon.Raise_OnSomething("Data: " + data, false);
                        _trCon.BaseMon.Raise_OnSomething("Ошибка quotations " + ex.Message, false);
                    }

                    #endregion
                    #region Обработка alltrades


                    try
                    {
                        // Builds one AllTrades per <trade> under an alltrades root and passes it
                        // to AddAllTrades at the closing tag. The secid attribute may be
                        // overwritten by a secid child element.
                        if (headerEl == "alltrades")
                        {


                            if (name == "trade")
                            {
                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    AllTradesItem = new AllTrades();

                                    for (var i = 0; i < xmlReader.AttributeCount; i++)
                                    {
                                        if (i == 0)
                                        {
                                            AllTradesItem.Secid = Convert.ToInt32(xmlReader.GetAttribute(i));
                                        }

                                    }

                                }

                                if (xmlReader.NodeType == XmlNodeType.EndElement)
                                {
                                    AddAllTrades();
                                }

                            }
                            else
                            {

                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    for (var i = 0; i < xmlReader.AttributeCount; i++)
                                    {
                                        attribut += xmlReader.GetAttribute(i) + ";";
                                    }

                                }

                                if (xmlReader.NodeType == XmlNodeType.Text)
                                {
                                    if (name == AllTradesEnum.secid.ToString())
                                    {
                                        AllTradesItem.Secid = Convert.ToInt32(tmpValue);
                                    }
                                    if (name == AllTradesEnum.seccode.ToString())
                                    {
                                        AllTradesItem.Seccode = tmpValue;
                                    }
                                    if (name == AllTradesEnum.tradeno.ToString())
                                    {
                                        AllTradesItem.Tradeno = Convert.ToInt64(tmpValue);
                                    }
                                    if (name == AllTradesEnum.time.ToString())
                                    {
                                        AllTradesItem.TimeDeal = tmpValue.ConvertToDateTime();
                                    }
                                    if (name == AllTradesEnum.baord.ToString())
                                    {
                                        AllTradesItem.Board = tmpValue;
                                    }
                                    if (name == AllTradesEnum.price.ToString())
                                    {
                                        AllTradesItem.Price = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == AllTradesEnum.buysell.ToString())
                                    {
                                        AllTradesItem.Buysell = tmpValue;
                                    }
                                    if (name == AllTradesEnum.openinterest.ToString())
                                    {
                                        AllTradesItem.OpenIterest = Convert.ToInt32(tmpValue);
                                    }
                                    if (name == AllTradesEnum.period.ToString())
                                    {
                                        AllTradesItem.Period = tmpValue;
                                    }
                                }

                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _trCon.BaseMon.Raise_OnSomething("Ошибка alltrades " + ex.Message, false);
                    }
                    #endregion



                    // Notes are collected only from iterations that reached this point; sections
                    // ending in continue skip it.
                    if (seccion.Length > 0)
                    {
                        if (log.Length > 0)
                            log += "\r\n";
                        log += seccion;
                    }
                }
            }
            catch (Exception ex)
            {
                _trCon.BaseMon.Raise_OnSomething("Data: " + data, false);
                _trCon.BaseMon.Raise_OnSomething("Ошибка в получаемых данных TrCon " + ex.Message, false);
            }

            // The whole payload's notes are written as a single log entry.
            if (log.Length > 0)
                _trCon.BaseMon.Raise_AddWriteToLog(log);

            // The Add methods collect new stops, deals and orders in DataProvider batches. Each
            // non-empty batch is raised in one event and replaced with a new list, so handlers
            // that received the old list keep it while the next payload fills a fresh one.
            if (_trCon.DataProvider.StopsList.Count > 0)
            {
                _trCon.BaseMon.Raise_AddStopList(_trCon.DataProvider.StopsList);
                _trCon.DataProvider.StopsList = new List<IStop>();
            }
            if (_trCon.DataProvider.DealsList.Count > 0)
            {
                _trCon.BaseMon.Raise_AddDealsList(_trCon.DataProvider.DealsList);
                _trCon.DataProvider.DealsList = new List<IDeals>();
            }
            if (_trCon.DataProvider.OrdersList.Count > 0)
            {
                _trCon.BaseMon.Raise_AddOrdersList(_trCon.DataProvider.OrdersList);
                _trCon.DataProvider.OrdersList = new List<IOrders>();
            }

        }
        #endregion

        /// <summary>
        /// Scans stored deals from the newest backwards and only considers those with the same
        /// client, account, class code and symbol.
        /// </summary>
        public void AddDeal(Model.BaseTransaqCalss.DealTrCon deal)
        {
            for (var i = _trCon.BaseTable.DealsList.Count - 1; i >= 0; i--)
            {
                IDeals item = _trCon.BaseTable.DealsList[i];
                if
                (
                    item.ClientCode == deal.ClientCode &&
                    item.Account == deal.Account &&
                    item.ClassCode == deal.ClassCode &&
                    item.Symbol == deal.Symbol)
                {
                    // A stored deal newer than the incoming one drops it. With stored deals at
                    // 10:00 (id 1) and 10:05 (id 2), an incoming 10:03 deal is not added.
                    if (item.DateTrade > deal.DateTrade)
                    {
                        return;
                    }

                    // The same TradeId means the deal is already stored.
                    if (item.TradeId == deal.TradeId)
                        return;

                    // The first older deal ends the scan and the deal is added. Deals with the
                    // same time and a different id are skipped over: an incoming 10:05 deal with
                    // id 3 passes id 2 and stops at 10:00.
                    if (item.DateTrade < deal.DateTrade)
                        break;
                }
            }

            // The deal goes into the permanent table and also into the batch that
            // Transaq_HandleData raises after parsing.
            _trCon.BaseTable.DealsList.Add(deal);
            _trCon.DataProvider.DealsList.Add(deal);

        }

        /// <summary>
        /// Every stored order with the same OrderId is updated in place, scanning the whole list.
        /// An order whose OrderId is blank or "0" never matches, so each such update is added as a
        /// new entry.
        /// </summary>
        public void AddOrders(Model.BaseTransaqCalss.OrderTrCon order)
        {
            bool isAdd = true;
            if (_trCon.BaseTable.OrdersList.Count > 0)
            {
                for (var i = _trCon.BaseTable.OrdersList.Count - 1; i >= 0; i--)
                {
                    var item = ((OrderTrCon)_trCon.BaseTable.OrdersList[i]);

                    if (item != null)
                        if (item.OrderId == order.OrderId &&
                            !string.IsNullOrWhiteSpace(order.OrderId) &&
                            order.OrderId != "0")
                        {
                            if (!string.IsNullOrWhiteSpace(order.OrderId))
                                item.OrderId = order.OrderId;
                            // A None status never overwrites a stored one, and Accepttime only
                            // moves forward or stays the same.
                            if (order.Status != item.Status && order.Status != EnumOrderStatus.None)
                                item.Status = order.Status;
                            if (order.Accepttime >= item.Accepttime)
                                item.Accepttime = order.Accepttime;
                            // QuantityRemaining is replaced only when it differs by more than
                            // CfgBelbeNor.MyEpsilon, and Result only when the update carries text.
                            if (Math.Abs(order.QuantityRemaining - item.QuantityRemaining) > CfgBelbeNor.MyEpsilon)
                                item.QuantityRemaining = order.QuantityRemaining;

                            if (!string.IsNullOrEmpty(order.Result))
                                item.Result = order.Result;

                            isAdd = false;
                        }
                }
            }


            // New orders go into both the permanent table and the batch that is raised after
            // parsing.
            if (isAdd && order != null)
            {
                _trCon.BaseTable.OrdersList.Add(order);
                _trCon.DataProvider.OrdersList.Add(order);
            }

        }
        public void AddStop(Adapter.TransaqConnector.Model.BaseTransaqCalss.StopOrderTrConModel tmpStopOrder)
        {
            // isAdd here means a stored stop was found and updated, not that one should be added.
            var isAdd = false;

            if (_trCon.BaseTable.StopsList.Count > 0)
            {
                for (var i = _trCon.BaseTable.StopsList.Count - 1; i >= 0; i--)
                {
                    var item = (StopOrderTrConModel)_trCon.BaseTable.StopsList[i];
                    // A stored stop matches when Number, Symbol and ClientCode all agree, or when
                    // the incoming Id is positive and equal. A null Id converts to 0 and can only
                    // match by Number.
                    if (item != null)
                        if (!string.IsNullOrWhiteSpace(item.Number) && item.Number == tmpStopOrder.Number
                            && item.Symbol == tmpStopOrder.Symbol && item.ClientCode == tmpStopOrder.ClientCode || Convert.ToInt32(tmpStopOrder.Id) > 0 && item.Id == tmpStopOrder.Id)
                        {
                            // Only fields that carry a value overwrite the stored stop: non-blank
                            // texts, non-zero prices and numbers, and statuses other than None.
                            // The first match found from the end gets the update.
                            isAdd = true;
                            if (!string.IsNullOrWhiteSpace(tmpStopOrder.NumberOrder))
                                item.NumberOrder = tmpStopOrder.NumberOrder;
                            if (tmpStopOrder.Canceller != item.Canceller && !string.IsNullOrEmpty(tmpStopOrder.Canceller))
                                item.Canceller = tmpStopOrder.Canceller;
                            if (tmpStopOrder.Accepttime >= item.Accepttime)
                                item.Accepttime = tmpStopOrder.Accepttime;
                            if (!string.IsNullOrWhiteSpace(tmpStopOrder.Number))
                                item.Number = tmpStopOrder.Number;
                            if (Math.Abs(tmpStopOrder.TpActivationPrice) > double.Epsilon)
                                item.TpActivationPrice = tmpStopOrder.TpActivationPrice;
                            if (tmpStopOrder.Linkedorderno != 0)
                                item.Linkedorderno = tmpStopOrder.Linkedorderno;
                            if (tmpStopOrder.Status != EnumOrderStatus.None)
                                item.Status = tmpStopOrder.Status;
                            if (tmpStopOrder.Result != EnumOrderStatus.None)
                                item.Result = tmpStopOrder.Result;
                            if (Math.Abs(tmpStopOrder.TpExtremum) > double.Epsilon)
                                item.TpExtremum = tmpStopOrder.TpExtremum;

                            break;
                        }
                }
            }

            // Without a match the stop goes into both the permanent table and the batch raised
            // after parsing.
            if (!isAdd)
            {
                _trCon.BaseTable.StopsList.Add(tmpStopOrder);
                _trCon.DataProvider.StopsList.Add(tmpStopOrder);
            }
        }
        #region Work

        /// <summary>
        /// Передать данные в таблицу и обновить подписку
        /// </summary>
        private void Work()
        {
            // i1 is reset to 0 at the top of each pass and the head is removed at the end, so the
            // loop always handles _datas[0]. Because i1++ runs after the pass, every later test is
            // 1 < Count: three queued payloads get two handled now and the last on the next call
            // 200 ms later, while a single payload is handled at once.
            for (var i1 = 0; i1 < _datas.Count; i1++)
            {
                i1 = 0;
                // A null entry is dropped without parsing.
                if (_datas[i1] == null)
                {
                    _datas.RemoveAt(0);
                    continue;
                }
                var sett = new XmlReaderSettings
                {
                    //Если стоит true, то из документа убираются все блоки с пробелами. по дефолту false
                    IgnoreWhitespace = true,

                    //информация для ридера как парсить документ. По дефолту стоит Document
                    //встроенные значения.
                    //Auto - автоматическое определение типа.
                    //Document - правильный документ
                    //Fragment - много блоков верного, но неправильного документа
                    ConformanceLevel = ConformanceLevel.Fragment,

                    //ProhibitDtd сейчас является устаревшим. Используйте DtdProcessing
                    //Запрещает обработку DTD в документе
                    ProhibitDtd = false,

                    XmlResolver = null
                };



                // The head payload is parsed with the same settings as in Transaq_HandleData, but
                // only the securities, quotations, sec_info_upd and ticks sections exist here.
                var xmlReader = XmlReader.Create(new StringReader(_datas[i1]), sett);

                string headerEl = "";
                string attribut = "";
                string name = "";
                string tmpValue = "";

                // A reader failure is reported with the payload, and the payload is still removed
                // below, so it is not retried.
                try
                {
                while (xmlReader.Read())
                {

                    switch (xmlReader.NodeType)
                    {
                        case XmlNodeType.Element:
                        case XmlNodeType.EndElement:
                            name = xmlReader.Name;
                            break;
                        case XmlNodeType.Text:
                            tmpValue = xmlReader.Value;
                            break;
                        case XmlNodeType.CDATA:
                            tmpValue = xmlReader.Value;
                            break;
                        case XmlNodeType.Comment:
                            tmpValue = xmlReader.Value;
                            break;
                        case XmlNodeType.XmlDeclaration:
                            tmpValue = xmlReader.Value;
                            break;
                        case XmlNodeType.DocumentType:
                            name = xmlReader.Name;
                            tmpValue = xmlReader.Value;
                            break;

                    }



                    // As in Transaq_HandleData, each root element sets headerEl and restarts
                    // attribut.
                    if (xmlReader.Depth == 0)
                    {
                        if (xmlReader.NodeType == XmlNodeType.Element)
                        {
                            headerEl = name;

                            attribut = "";
                            for (var i2 = 0; i2 < xmlReader.AttributeCount; i2++)
                            {
                                attribut += xmlReader.GetAttribute(i2) + ";";
                            }

                        }

                        if (xmlReader.NodeType == XmlNodeType.Text)
                            attribut += tmpValue + ";";
                    }

                    #region Обработка Cписка торг инструментов securities
                    try
                    {

                        // Builds one record per <security>, like the section in
                        // Transaq_HandleData, but keeps it only if it passes the MCT/OPT history
                        // filter at the closing tag.
                        if (headerEl == "securities")
                        {

                            if (name == "security")
                            {
                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    CurrentParamModelTrCon = new CurrentParamModelTrCon();
                                    for (var i2 = 0; i2 < xmlReader.AttributeCount; i2++)
                                    {
                                        if (i2 == 0)
                                        {
                                            CurrentParamModelTrCon.Secid = Convert.ToInt32(xmlReader.GetAttribute(i2));
                                        }

                                        if (i2 == 1)
                                        {
                                            CurrentParamModelTrCon.Active = Convert.ToBoolean(xmlReader.GetAttribute(i2));
                                        }
                                    }
                                }

                                // A record is kept when its ClassCode is neither MCT nor OPT, or
                                // when the matching history setting is on. For example, an MCT
                                // security is dropped while IsLoadHistoryMCT is false.
                                if (xmlReader.NodeType == XmlNodeType.EndElement && (_trCon.commonSetting.IsLoadHistoryMCT && CurrentParamModelTrCon.ClassCode == "MCT"
                                        || _trCon.commonSetting.IsLoadHistoryOption && CurrentParamModelTrCon.ClassCode == "OPT"
                                        || CurrentParamModelTrCon.ClassCode != "MCT" && CurrentParamModelTrCon.ClassCode != "OPT"))
                                {
                                    _tmpSeccodeList.Add(CurrentParamModelTrCon);
                                }
                            }
                            else
                            {

                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    for (var i2 = 0; i2 < xmlReader.AttributeCount; i2++)
                                    {
                                        attribut += xmlReader.GetAttribute(i2) + ";";
                                    }

                                }

                                if (xmlReader.NodeType == XmlNodeType.Text)
                                {
                                    if (name == SecuritiesEnum.market.ToString())
                                    {
                                        CurrentParamModelTrCon.Market = Convert.ToInt32(tmpValue);
                                    }
                                    if (name == SecuritiesEnum.seccode.ToString())
                                    {
                                        CurrentParamModelTrCon.Symbol = tmpValue;
                                    }
                                    if (name == SecuritiesEnum.board.ToString())
                                    {
                                        CurrentParamModelTrCon.ClassCode = tmpValue;
                                    }
                                    if (name == SecuritiesEnum.shortname.ToString())
                                    {
                                        CurrentParamModelTrCon.ShortName = tmpValue;
                                    }
                                    if (name == SecuritiesEnum.decimals.ToString())
                                    {
                                        CurrentParamModelTrCon.Accuracy = Convert.ToInt32(tmpValue);
                                    }
                                    if (name == SecuritiesEnum.minstep.ToString())
                                    {
                                        CurrentParamModelTrCon.MinStep =
                                            tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == SecuritiesEnum.lotsize.ToString())
                                    {
                                        CurrentParamModelTrCon.LotSize =
                                            Convert.ToInt32(tmpValue);

                                    }
                                    if (name == SecuritiesEnum.point_cost.ToString())
                                    {
                                        CurrentParamModelTrCon.PointCost = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == SecuritiesEnum.sectype.ToString())
                                    {
                                        CurrentParamModelTrCon.SecType = tmpValue;
                                    }
                                    attribut += tmpValue + ";";
                                }
                            }
                            // continue keeps the later sections in this pass from looking at
                            // securities nodes.
                            continue;
                        }
                    }
                    catch (Exception ex)
                    {
                        _trCon.BaseMon.Raise_OnSomething("Ошибка securities" + ex.Message, false);
                    }
                    #endregion
                    #region Обработка quotations
                    try
                    {
                        if (headerEl == "quotations")
                        {

                            // Each <quotation> is passed straight to _trCon.UpdateSecurity at its
                            // closing tag. Here Secid is not taken from the attribute, so the
                            // record carries only the child fields below.
                            if (name == "quotation")
                            {
                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    CurrentParamModelTrCon = new CurrentParamModelTrCon();
                                }

                                if (xmlReader.NodeType == XmlNodeType.EndElement)
                                {
                                    // The fresh record is handed over as it stands: fields missing
                                    // from the payload keep their default values.
                                    _trCon.UpdateSecurity(CurrentParamModelTrCon);
                                }
                            }
                            else
                            {

                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    for (var i2 = 0; i2 < xmlReader.AttributeCount; i2++)
                                    {
                                        attribut += xmlReader.GetAttribute(i2) + ";";
                                    }

                                }

                                if (xmlReader.NodeType == XmlNodeType.Text)
                                {
                                    if (name == QuatationsEnem.board.ToString())
                                    {

                                        CurrentParamModelTrCon.ClassCode = tmpValue;
                                    };
                                    if (name == QuatationsEnem.seccode.ToString())
                                    {

                                        CurrentParamModelTrCon.Symbol = tmpValue;
                                    }

                                    if (name == QuatationsEnem.point_cost.ToString())
                                    {
                                        CurrentParamModelTrCon.PointCost = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == QuatationsEnem.open.ToString())
                                    {
                                        CurrentParamModelTrCon.OpenPrice = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == QuatationsEnem.bid.ToString())
                                    {
                                        CurrentParamModelTrCon.Bid = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == QuatationsEnem.offer.ToString())
                                    {
                                        CurrentParamModelTrCon.Offer = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == QuatationsEnem.last.ToString())
                                    {
                                        CurrentParamModelTrCon.LastPrice = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == QuatationsEnem.change.ToString())
                                    {
                                        CurrentParamModelTrCon.Change = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == QuatationsEnem.closeprice.ToString())
                                    {
                                        CurrentParamModelTrCon.ClosePrice = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == QuatationsEnem.status.ToString())
                                    {
                                        CurrentParamModelTrCon.Status = tmpValue;
                                    }
                                    if (name == QuatationsEnem.tradingstatus.ToString())
                                    {
                                        CurrentParamModelTrCon.TradingStatus = tmpValue;
                                    }
                                    if (name == QuatationsEnem.time.ToString())
                                    {
                                        CurrentParamModelTrCon.TimeLastChange = Convert.ToDateTime(tmpValue);

                                    }
                                    if (name == QuatationsEnem.theoreticalprice.ToString())
                                    {
                                        CurrentParamModelTrCon.TheorPrice = tmpValue.ConvertToDoubleMy();
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _trCon.BaseMon.Raise_OnSomething("Data: " + _datas[i1], false);
                        _trCon.BaseMon.Raise_OnSomething("Ошибка quotations " + ex.Message, false);
                    }
                    #endregion
                    #region Обработка Cписка торг инструментов sec_info_upd
                    try
                    {
                        if (headerEl == "sec_info_upd")
                        {
                            // Records are collected only on the main connection and without a
                            // class filter, and wait in _tmpUpateSeccodeList until
                            // SubscribeSymbolsAfterLoad runs.
                            if (_trConItem.IsMain)
                            {
                                if (name == "sec_info_upd")
                                {
                                    if (xmlReader.NodeType == XmlNodeType.Element)
                                    {
                                        CurrentParamModelTrCon = new CurrentParamModelTrCon();
                                    }

                                    if (xmlReader.NodeType == XmlNodeType.EndElement)
                                    {
                                        _tmpUpateSeccodeList.Add(CurrentParamModelTrCon);
                                    }
                                }
                                else
                                {
                                    if (xmlReader.NodeType == XmlNodeType.Text)
                                    {
                                        if (name == SecInfoUpdEnum.secid.ToString())
                                        {
                                            CurrentParamModelTrCon.Secid = Convert.ToInt32(tmpValue);
                                        }
                                        if (name == SecInfoUpdEnum.seccode.ToString())
                                        {
                                            CurrentParamModelTrCon.Symbol = tmpValue;
                                        }
                                        if (name == SecInfoUpdEnum.bgo_buy.ToString())
                                        {
                                            CurrentParamModelTrCon.BgoBuy = tmpValue.ConvertToDoubleMy();
                                        }
                                        if (name == SecInfoUpdEnum.bgo_c.ToString())
                                        {
                                            CurrentParamModelTrCon.GoC = tmpValue.ConvertToDoubleMy();
                                        }
                                        if (name == SecInfoUpdEnum.bgo_nc.ToString())
                                        {
                                            CurrentParamModelTrCon.GoNc = tmpValue.ConvertToDoubleMy();
                                        }
                                        if (name == SecInfoUpdEnum.buy_deposit.ToString())
                                        {
                                            CurrentParamModelTrCon.GoBuy = tmpValue.ConvertToDoubleMy();
                                        }
                                        if (name == SecInfoUpdEnum.market.ToString())
                                        {
                                            CurrentParamModelTrCon.Market = Convert.ToInt32(tmpValue);
                                        }
                                        if (name == SecInfoUpdEnum.maxprice.ToString())
                                        {
                                            CurrentParamModelTrCon.MaxPrice = tmpValue.ConvertToDoubleMy();
                                        }
                                        if (name == SecInfoUpdEnum.minprice.ToString())
                                        {
                                            CurrentParamModelTrCon.MinPrice = tmpValue.ConvertToDoubleMy();
                                        }
                                        if (name == SecInfoUpdEnum.sell_deposit.ToString())
                                        {
                                            CurrentParamModelTrCon.GoSell = tmpValue.ConvertToDoubleMy();
                                        }
                                    }
                                }
                            }
                            // continue keeps the ticks section from looking at sec_info_upd nodes.
                            continue;
                        }
                    }
                    catch (Exception ex)
                    {
                        _trCon.BaseMon.Raise_OnSomething("Ошибка sec_info_upd " + ex.Message, false);
                    }
                    #endregion
                    #region Обработка Ticks
                    try
                    {
                        if (headerEl == "ticks")
                        {


                            // A <tick> element starts a new Tick; its child text fills it and its
                            // closing tag publishes it.
                            if (name == "tick")
                            {
                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    TickItem = new Tick();



                                }

                                if (xmlReader.NodeType == XmlNodeType.EndElement)
                                {
                                    // Volume is the traded value, quantity times price, e.g. 3 ×
                                    // 250.5 = 751.5.
                                    TickItem.Volume = TickItem.Qty * TickItem.Price;
                                    _trCon.BaseMon.Raise_AddAllTradeDealsOrTick(TickItem, _trCon);
                                    // Every tick instrument with the same symbol records the trade
                                    // number and, while it is not yet loaded, is checked to see
                                    // whether the ticks have caught up with the present.
                                    foreach (InstrumentsTicks item in _trCon.QouteSubscribeClass.ColInstrumentTick)
                                    {
                                        if (item.Symbol == TickItem.Symbol)
                                        {
                                            item.Sec.LastNumberTrade = TickItem.TradeNum.ToString();
                                            if (!item.IsLoad)
                                            {
                                                // With a known server time (a year above 1, so not
                                                // the default DateTime), a tick no more than 5 s
                                                // older than it ends loading. With TimeServer
                                                // 12:00:10, a 12:00:06 tick marks the instrument
                                                // loaded.
                                                if (_trCon.TimeServer.Year > 1 && TickItem.TradeDateTime >= _trCon.TimeServer.AddSeconds(-5))
                                                {
                                                    item.IsLoad = true;
                                                    _trCon.BaseMon.Raise_OnSomething(item.Symbol + " Тиковые данные загружены.", false);

                                                    continue;
                                                }

                                                // Otherwise the tick is compared with the
                                                // instrument's last change time, when both that and
                                                // the server time are known. It counts as caught up
                                                // when it is at most 2 s older; with TimeLastChange
                                                // 12:00:05, a 12:00:04 tick marks the instrument
                                                // loaded.
                                                if (item.Sec == null) continue;
                                                if (_trCon.TimeServer.Year <= 1) continue;
                                                if (item.Sec.TimeLastChange.Year <= 1) continue;
                                                if (TickItem.TradeDateTime >= item.Sec.TimeLastChange.AddSeconds(-2))
                                                {
                                                    item.IsLoad = true;
                                                    _trCon.BaseMon.Raise_OnSomething(item.Symbol + " Тиковые данные загружены.", false);

                                                    continue;
                                                }
                                            }

                                        }
                                    }
                                    // The connector's IsLoad is set after every tick, whatever the
                                    // per-instrument results.
                                    _trCon.IsLoad = true;
                                }

                            }
                            else
                            {
                                if (xmlReader.NodeType == XmlNodeType.Text)
                                {
                                    if (name == TickEnum.seccode.ToString())
                                    {
                                        TickItem.Symbol = tmpValue;
                                    }
                                    if (name == TickEnum.board.ToString())
                                    {
                                        TickItem.ClassCode = tmpValue;
                                    }
                                    if (name == TickEnum.tradetime.ToString())
                                    {
                                        TickItem.TradeDateTime = tmpValue.ConvertToDateTime();
                                    }
                                    if (name == TickEnum.buysell.ToString())
                                    {
                                        // Any value other than B leaves IsBuy false.
                                        TickItem.IsBuy = tmpValue == "B";
                                    }
                                    if (name == TickEnum.price.ToString())
                                    {
                                        TickItem.Price = tmpValue.ConvertToDoubleMy();
                                    }
                                    if (name == TickEnum.quantity.ToString())
                                    {
                                        TickItem.Qty = Convert.ToInt32(tmpValue);
                                    }
                                    if (name == TickEnum.tradeno.ToString())
                                    {
                                        TickItem.TradeNum = Convert.ToInt64(tmpValue);
                                    }
                                    if (name == TickEnum.secid.ToString())
                                    {
                                        TickItem.Secid = Convert.ToInt32(tmpValue);
                                    }
                                    if (name == TickEnum.period.ToString())
                                    {
                                        // Convert.ToChar needs text of exactly one character;
                                        // anything else throws and the catch reports the payload.
                                        TickItem.Period = Convert.ToChar(tmpValue);
                                    }
                                    if (name == TickEnum.openinterest.ToString())
                                    {
                                        TickItem.Oi = Convert.ToInt32(tmpValue);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _trCon.BaseMon.Raise_OnSomething("Data: " + _datas[i1], false);
                        _trCon.BaseMon.Raise_OnSomething("Ошибка  ticks " + ex.Message, false);
                    }


                    #endregion
                }
                }
                catch (Exception ex)
                {
                    _trCon.BaseMon.Raise_OnSomething("Data: " + _datas[i1], false);
                    _trCon.BaseMon.Raise_OnSomething("Ошибка в получаемых данных TrCon " + ex.Message, false);
                }
                // The head is removed even after a failure.
                _datas.RemoveAt(0);
            }

            #region Добавление бумаги вручную, если в ином случае, в условии задержки в загрузке данных сервера
            // Runs on every call, even with an empty queue, so securities left from earlier passes
            // are always registered before the subscription check.
            SortSeccodeList();
            if (_trConItem.IsMain)
                SubscribeSymbolsAfterLoad();
            #endregion
        }


        /// <summary>
        /// Starts the background worker on each timer tick unless a previous run is still busy.
        /// </summary>
        public void _dsTimer_Tick(object sender, EventArgs args)
        {
            if (!woker.IsBusy)
            {
                woker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Отсортировать содержимое списка _tmpSeccodeList
        /// </summary>
        private void SortSeccodeList()
        {
            // The count is fixed before the loop, and each pass takes and removes the head. A null
            // entry is dropped, and an entry whose AddSymbol throws is dropped after being
            // reported, so one bad security does not block the rest.
            try
            {
                int countSecCodeList = _tmpSeccodeList.Count;

                for (var j = 0; j < countSecCodeList; j++)
                {
                    try
                    {
                        if (_tmpSeccodeList[0] != null)
                        {
                            AddSymbol(_tmpSeccodeList[0]);
                            _tmpSeccodeList.RemoveAt(0);
                        }
                        else
                            _tmpSeccodeList.RemoveAt(0);
                    }
                    catch (Exception ex)
                    {
                        _tmpSeccodeList.RemoveAt(0);
                        _trCon.BaseMon.Raise_OnSomething("Ошибка securities " + ex.Message, false);
                    }
                }
            }
            catch (Exception)
            {

            }

        }
        private void SubscribeSymbolsAfterLoad()
        {
            // Runs once per connected session: InitialSubscribe is false after each connect or
            // disconnect and becomes true here. It also waits until both the securities list and
            // the raw queue are empty.
            if (InitialSubscribe == false && _trCon.IsConnect)
            {
                if (_tmpSeccodeList.Count == 0 && _datas.Count == 0)
                {
                    InitialSubscribe = true;

                    // The i-- after each removal brings i back to 0 on the next test, so the loop
                    // drains the list completely; three records take three passes.
                    for (var i = 0; i < _tmpUpateSeccodeList.Count; i++)
                    {
                        try
                        {
                            if (_tmpUpateSeccodeList[0] != null)
                            {
                                // An update naming a known FUT symbol refreshes that instrument's
                                // values; any other update is offered to AddSymbol as a new
                                // instrument.
                                if (!Update(_tmpUpateSeccodeList[0], _trCon.AllSymbols))
                                {
                                    AddSymbol(_tmpUpateSeccodeList[0]);
                                }
                                _tmpUpateSeccodeList.RemoveAt(0);
                            }
                            else
                                _tmpUpateSeccodeList.RemoveAt(0);
                            i--;
                        }
                        catch (Exception ex)
                        {
                            _tmpUpateSeccodeList.RemoveAt(0);
                            i--;
                            _trCon.BaseMon.Raise_OnSomething("Ошибка sec_info_upd " + ex.Message, false);
                        }

                    }
                    // Reports how many instruments were accepted since the last reset.
                    _trCon.BaseMon.Raise_OnSomething("Список инструментов загружен: " + _countAll.ToString(), false);

                    var tempSeccodes = new List<ISecurity>();


                    // Every available instrument with a Security is marked as quote-subscribed and
                    // collected. The list is walked from the end, so the subscription list is in
                    // reverse order.
                    for (var i = _trCon.AvalibleInstruments.Count - 1; i >= 0; i--)
                    {
                        if (_trCon.AvalibleInstruments[i].Security != null)
                        {
                            _trCon.AvalibleInstruments[i].IsSubscribeQoute = true;
                            tempSeccodes.Add(_trCon.AvalibleInstruments[i].Security);
                        }

                    }

                    // Quotes and ticks are requested in bulk for the same collected instruments.
                    _trCon.SubSccribeManyQoute(tempSeccodes);
                    _trCon.SubScribeTicks(tempSeccodes);
                    _countAll = 0;
                }
            }
        }
        /// <summary>
        /// Copies a value only when it is positive or non-empty, so zero or missing fields in an
        /// update never wipe known values. MinStep is set only while the stored one is below
        /// CfgBelbeNor.MyEpsilon, that is, still unset.
        /// </summary>
        private void AddCurrentParamList(ISecurity sec, CurrentParamModelTrCon tmpSec, string add)
        {
            if (tmpSec.Bid > 0)
                sec.Bid = tmpSec.Bid;
            if (tmpSec.Accuracy > 0)
                sec.Accuracy = tmpSec.Accuracy;
            if (tmpSec.GoBuy > 0)
                sec.GoBuy = tmpSec.GoBuy;
            if (tmpSec.GoSell > 0)
                sec.GoSell = tmpSec.GoSell;
            if (tmpSec.LastPrice > 0)
                sec.LastPrice = tmpSec.LastPrice;
            if (tmpSec.MaxPrice > 0)
                sec.MaxPrice = tmpSec.MaxPrice;
            if (tmpSec.MinPrice > 0)
                sec.MinPrice = tmpSec.MinPrice;
            if (tmpSec.Offer > 0)
                sec.Offer = tmpSec.Offer;
            if (!string.IsNullOrEmpty(tmpSec.Status))
                sec.Status = tmpSec.Status;
            if (!string.IsNullOrEmpty(tmpSec.TradingStatus))
                sec.TradingStatus = tmpSec.TradingStatus;
            if (tmpSec.ClosePrice > 0)
                sec.ClosePrice = tmpSec.ClosePrice;
            if (tmpSec.MinStep > 0)
                if (sec.MinStep < CfgBelbeNor.MyEpsilon)
                    sec.MinStep = tmpSec.MinStep;
            if (tmpSec.LotSize > 0)
                sec.LotSize = tmpSec.LotSize;
            // PointCostEx exists only on CurrentParamModelTrCon, so the target is cast to it for
            // this field.
            if (tmpSec.PointCost > 0)
                (sec as CurrentParamModelTrCon).PointCostEx = tmpSec.PointCost;
        }
        /// <summary>
        /// Applies the record to the first instrument with class code exactly "FUT" and the same
        /// symbol, and returns true. It returns false when none exists; instruments of other
        /// classes are never updated here.
        /// </summary>
        private bool Update(CurrentParamModelTrCon sec, List<AvalibleInstrumentsModel> allSymbols)
        {
            foreach (AvalibleInstrumentsModel item in allSymbols)
            {
                if (item.ClassCode != "FUT" || item.Symbol != sec.Symbol) continue;
                AddCurrentParamList(item.Security, sec, "update");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Метод формирования списков инструментов для отображения на панели и добавление в коллекции.
        /// </summary>
        /// <param name="sec">инструмент полученный от сервера</param>
        private void AddSymbol(ISecurity sec)
        {
            // Class codes are matched as substrings, so any code containing TQBR, FUT, CETS, CUR
            // or MCT is accepted, e.g. "XFUT". Other instruments are neither registered nor
            // counted. A null ClassCode throws, and both callers catch and report it.
            if (sec.ClassCode.Contains("TQBR") || sec.ClassCode.Contains("FUT") || sec.ClassCode.Contains("CETS") || sec.ClassCode.Contains("CUR")
                || sec.ClassCode.Contains("MCT"))
            {
                _trCon.AddSortInst(sec, "", true);

                _countAll++;
            }
        }
        private void AddInstrToAll(CurrentParamModelTrCon sec, List<AllInstrForTrwModel> allInstrForTrwModelList, ObservableCollection<AvalibleInstrumentsModel> avalibleInstruments)
        {
            bool firstAdd = false; ;
            // First pass: each available instrument with the same symbol and class code takes the
            // short name. An instrument without a Security gets this one and is added to the
            // current table. One that already has a Security is merged and ends the method.
            foreach (AvalibleInstrumentsModel item in avalibleInstruments)
            {
                if (sec.Symbol == item.Symbol && sec.ClassCode == item.ClassCode)
                {
                    item.ShortName = sec.ShortName;
                    if (item.Security == null)
                    {
                        item.Security = sec;
                        _trCon.BaseTable.CurrentParamModelList.Add(sec);
                        _trCon.BaseMon.Raise_AddCurrentTable(sec, _trCon);

                    }
                    else
                    {
                        AddCurrentParamList(item.Security, sec, "база 2");
                        return;
                    }
                    // firstAdd marks a symbol that already had an entry in the available
                    // instruments; the tree entry created below is then pre-selected.
                    firstAdd = true;
                }
            }

            bool isAdd = true;

            string secCode = sec.Symbol;


            // The group label comes from ClassCodeMCT; an empty or null label means the instrument
            // is not placed in the tree at all.
            string classCodeVisible = ClassCodeMCT(sec);

            if (string.IsNullOrEmpty(classCodeVisible))
            {
                return;
            }


            foreach (AllInstrForTrwModel item in allInstrForTrwModelList)
            {
                // Within a group, symbols are kept sorted by string comparison. A symbol already
                // present is merged and counted. Otherwise it goes before the first greater
                // symbol: with A, C and D listed, B gets insertIndex 1 and lands between A and C.
                if (item.ClassCodeVisible == classCodeVisible)
                {
                    var insertIndex = 0;
                    for (var j = 0; j < item.SeccodeList.Count; j++)
                    {
                        AvalibleInstrumentsModel item2 = item.SeccodeList[j];
                        if (item2.Symbol == sec.Symbol)
                        {
                            AddCurrentParamList(item.SeccodeList[j].Security, sec, "база");
                            _countAll++;

                            return;
                        }
                        string symbol = item2.Symbol;


                        if (item2 != null && symbol.CompareTo(secCode) > 0)
                            break;

                        insertIndex = j + 1;

                    }
                    item.SeccodeList.Insert(insertIndex, new AvalibleInstrumentsModel
                    {
                        ClassCodeVisible = classCodeVisible,
                        Symbol = sec.Symbol,
                        ClassCode = sec.ClassCode,
                        ShortName = sec.ShortName,
                        IsSelected = firstAdd,
                        Security = sec
                    });
                    _countAll++;
                    isAdd = false;
                }
            }

            // No group with this label exists yet, so a new one holding only this symbol is
            // created.
            if (isAdd)
            {
                _countAll++;

                AvalibleInstrumentsModel tmpNew = new AvalibleInstrumentsModel
                {
                    ClassCodeVisible = classCodeVisible,
                    Symbol = sec.Symbol,
                    ClassCode = sec.ClassCode,
                    ShortName = sec.ShortName,
                    IsSelected = firstAdd,
                    Security = sec
                };
                index = 0;
                // Groups are ordered by label too: the new group goes before the first label that
                // compares equal or greater, so with labels A MCT and C MCT a B MCT group is
                // inserted at index 1.
                for (var i = 0; i < allInstrForTrwModelList.Count; i++)
                {
                    if (classCodeVisible.CompareTo(allInstrForTrwModelList[i].ClassCodeVisible) <= 0)
                        break;
                    index = i + 1;
                }

                allInstrForTrwModelList.Insert(index, new AllInstrForTrwModel
                {
                    ClassCode = sec.ClassCode,
                    ClassCodeVisible = classCodeVisible,
                    SeccodeList = new List<AvalibleInstrumentsModel> { tmpNew }
                });
            }
        }

        private string ClassCodeMCT(ISecurity item)
        {

            // Only MCT instruments are split into groups, by the first letter of Symbol,
            // upper-cased, e.g. symbol "abc" gives "A MCT". An empty Symbol makes Substring(0, 1)
            // throw.
            if (item.ClassCode == "MCT")
            {
                if (item.Symbol.Substring(0, 1) == "a" || item.Symbol.Substring(0, 1) == "A") return "A " + item.ClassCode;


                if (item.Symbol.Substring(0, 1) == "b" || item.Symbol.Substring(0, 1) == "B") return "B " + item.ClassCode;


                if (item.Symbol.Substring(0, 1) == "c" || item.Symbol.Substring(0, 1) == "C") return "C " + item.ClassCode;


                if (item.Symbol.Substring(0, 1) == "d" || item.Symbol.Substring(0, 1) == "D") return "D " + item.ClassCode;


                if (item.Symbol.Substring(0, 1) == "e" || item.Symbol.Substring(0, 1) == "E") return "E " + item.ClassCode;


                if (item.Symbol.Substring(0, 1) == "f" || item.Symbol.Substring(0, 1) == "F") return "F " + item.ClassCode;


                if (item.Symbol.Substring(0, 1) == "g" || item.Symbol.Substring(0, 1) == "G") return "G " + item.ClassCode;


                if (item.Symbol.Substring(0, 1) == "h" || item.Symbol.Substring(0, 1) == "H") return "H " + item.ClassCode;


                if (item.Symbol.Substring(0, 1) == "i" || item.Symbol.Substring(0, 1) == "I") return "I " + item.ClassCode;


                if (item.Symbol.Substring(0, 1) == "j" || item.Symbol.Substring(0, 1) == "J") return "J " + item.ClassCode;


                if (item.Symbol.Substring(0, 1) == "k" || item.Symbol.Substring(0, 1) == "K") return "K " + item.ClassCode;


                if (item.Symbol.Substring(0, 1) == "l" || item.Symbol.Substring(0, 1) == "L") return "L " + item.ClassCode;


                if (item.Symbol.Substring(0, 1) == "m" || item.Symbol.Substring(0, 1) == "M") return "M " + item.ClassCode;


                if (item.Symbol.Substring(0, 1) == "n" || item.Symbol.Substring(0, 1) == "N") return "N " + item.ClassCode;


                if (item.Symbol.Substring(0, 1) == "o" || item.Symbol.Substring(0, 1) == "O") return "O " + item.ClassCode;


                if (item.Symbol.Substring(0, 1) == "p" || item.Symbol.Substring(0, 1) == "P") return "P " + item.ClassCode;


                if (item.Symbol.Substring(0, 1) == "q" || item.Symbol.Substring(0, 1) == "Q") return "Q " + item.ClassCode;


                if (item.Symbol.Substring(0, 1) == "r" || item.Symbol.Substring(0, 1) == "R") return "R " + item.ClassCode;


                if (item.Symbol.Substring(0, 1) == "s" || item.Symbol.Substring(0, 1) == "S") return "S " + item.ClassCode;


                if (item.Symbol.Substring(0, 1) == "t" || item.Symbol.Substring(0, 1) == "T") return "T " + item.ClassCode;


                if (item.Symbol.Substring(0, 1) == "u" || item.Symbol.Substring(0, 1) == "U") return "U " + item.ClassCode;


                if (item.Symbol.Substring(0, 1) == "v" || item.Symbol.Substring(0, 1) == "V") return "V " + item.ClassCode;


                if (item.Symbol.Substring(0, 1) == "w" || item.Symbol.Substring(0, 1) == "W") return "W " + item.ClassCode;


                if (item.Symbol.Substring(0, 1) == "x" || item.Symbol.Substring(0, 1) == "X") return "X " + item.ClassCode;


                if (item.Symbol.Substring(0, 1) == "y" || item.Symbol.Substring(0, 1) == "Y") return "Y " + item.ClassCode;


                // Only the letters a to z are grouped; a symbol starting with a digit or any other
                // character falls through to plain "MCT".
                if (item.Symbol.Substring(0, 1) == "z" || item.Symbol.Substring(0, 1) == "Z") return "Z " + item.ClassCode;
            }
            // Non-MCT class codes are returned unchanged, including null, which AddInstrToAll
            // treats as "do not place".
            return item.ClassCode;


        }
        /// <summary>
        /// Очистить коллекцию котировок и тиков
        /// </summary>
        private void ClearCollection()
        {
            // Empties the tick and quote subscription collections of the connector; called on both
            // disconnect paths of server_status.
            _trCon.QouteSubscribeClass.ColInstrumentTick.Clear();
            _trCon.QouteSubscribeClass.ColSubscribeQuote.Clear();
        }

        /// <summary>
        /// Works on the AllTradesItem field. A trade with period "N" updates every stored trade
        /// with the same secid and seccode instead of being added. A trade with any other period is
        /// always appended, even when it repeats a stored one.
        /// </summary>
        public void AddAllTrades()
        {
            bool isAdd = true;
            if (_trCon.DataProvider.AllTrade.Count > 0)
            {
                foreach (AllTrades item in _trCon.DataProvider.AllTrade)
                {
                    // Only period "N" trades are merged. A stored item with the same secid and
                    // seccode is updated in place, and the trade is appended only when none
                    // matches.
                    if (AllTradesItem.Period == "N")
                    {
                        if (item.Secid == AllTradesItem.Secid && item.Seccode == AllTradesItem.Seccode)
                        {
                            item.Tradeno = AllTradesItem.Tradeno;
                            item.TimeDeal = AllTradesItem.TimeDeal;
                            item.Price = AllTradesItem.Price;
                            item.Quantity = AllTradesItem.Quantity;
                            item.Buysell = AllTradesItem.Buysell;
                            isAdd = false;
                        }
                        else
                            continue;
                    }
                }
            }

            // DataProvider here is the same object as _trCon.DataProvider above.
            if (isAdd)
            {
                DataProvider.AllTrade.Add(AllTradesItem);

            }



        }
        /// <summary>
        /// Maps stop-order status text: watching, correction and forwarding states count as Active;
        /// cancelled, rejected, disabled and denied as Cancel; linkwait and both executed states as
        /// Performed. Any other text gives None, which AddStop treats as no change.
        /// </summary>
        public EnumOrderStatus GetStatusesStopOrder(string status)
        {
            switch (status)
            {
                case "sl_forwarding":
                    return EnumOrderStatus.Active;
                case "tp_correction":
                    return EnumOrderStatus.Active;
                case "watching":
                    return EnumOrderStatus.Active;
                case "cancelled":
                    return EnumOrderStatus.Cancel;
                case "rejected":
                    return EnumOrderStatus.Cancel;
                case "disabled":
                    return EnumOrderStatus.Cancel;
                case "denied":
                    return EnumOrderStatus.Cancel;
                case "linkwait":
                    return EnumOrderStatus.Performed;
                case "sl_executed":
                    return EnumOrderStatus.Performed;
                case "tp_executed":
                    return EnumOrderStatus.Performed;
                default:
                    return EnumOrderStatus.None;
            }
        }
        /// <summary>
        /// Same mapping as GetStatusesStopOrder, except that sl_forwarding falls to the default
        /// None here.
        /// </summary>
        public EnumOrderStatus GetResultStopOrder(string status)
        {
            switch (status)
            {
                case "tp_correction":
                    return EnumOrderStatus.Active;
                case "watching":
                    return EnumOrderStatus.Active;
                case "cancelled":
                    return EnumOrderStatus.Cancel;
                case "rejected":
                    return EnumOrderStatus.Cancel;
                case "disabled":
                    return EnumOrderStatus.Cancel;
                case "denied":
                    return EnumOrderStatus.Cancel;
                case "linkwait":
                    return EnumOrderStatus.Performed;
                case "sl_executed":
                    return EnumOrderStatus.Performed;
                case "tp_executed":
                    return EnumOrderStatus.Performed;
                default:
                    return EnumOrderStatus.None;
            }
        }

        /// <summary>
        /// Maps order status text. "none" and any unknown text give None, which AddOrders ignores,
        /// so such a status never replaces a stored one.
        /// </summary>
        public EnumOrderStatus GetStatusesOrder(string status)
        {
            switch (status)
            {
                case "none":
                    return EnumOrderStatus.None;
                case "active":
                    return EnumOrderStatus.Active;
                case "cancelled":
                    return EnumOrderStatus.Cancel;
                case "withdrawtime":
                    return EnumOrderStatus.Cancel;
                case "disabled":
                    return EnumOrderStatus.Cancel;
                case "matched":
                    return EnumOrderStatus.Performed;
                case "removed":
                    return EnumOrderStatus.Cancel;
                default:
                    return EnumOrderStatus.None;
            }
        }
        /// <summary>
        /// Maps the candle Period code with a fixed table that does not use DictionaryTimeFrame.
        /// Codes 1, 2, 3 and 4 become 1, 5, 15 and 60 minutes, 5 a one-unit tick frame and 6 a
        /// one-unit volume frame. Any other code leaves the type Minute and TimeFramePeriod as it
        /// was.
        /// </summary>
        private void SetTypeAndIntervalTimeFrame(Candles item)
        {
            item.TimeFrameType = EnumTimeFrame.Minute;
            if (item.Period == 1)
            {
                item.TimeFramePeriod = 1;
            }
            if (item.Period == 2)
            {
                item.TimeFramePeriod = 5;
            }
            if (item.Period == 3)
            {
                item.TimeFramePeriod = 15;
            }
            if (item.Period == 4)
            {
                item.TimeFramePeriod = 60;
            }
            if (item.Period == 5)
            {
                item.TimeFrameType = EnumTimeFrame.Tick;
                item.TimeFramePeriod = 1;
            }
            if (item.Period == 6)
            {
                item.TimeFrameType = EnumTimeFrame.Volume;
                item.TimeFramePeriod = 1;
            }



        }
        /// <summary>
        /// The first known market id becomes the Market. The money is raised under this record's
        /// own client code only when AddPositionOnEdp did not already raise it for a union.
        /// </summary>
        private void AddMoneyPosition()
        {
            if (MoneyPositionItem.MarketList.Count > 0)
            {
                MoneyPositionItem.Market = DataProvider.GetMarket(MoneyPositionItem.MarketList[0]);
            }
            if (!AddPositionOnEdp(MoneyPositionItem))
                _trCon.BaseMon.Raise_AddLimitMoneyShares(MoneyPositionItem, _trCon);
        }

        /// <summary>
        /// Raises the record as it is, after resolving the first known market id; no union fan-out
        /// happens here.
        /// </summary>
        private void AddFortsMoney()
        {
            if (FortsMoneyItem.MarketsList.Count > 0)
            {
                FortsMoneyItem.Market = DataProvider.GetMarket(FortsMoneyItem.MarketsList[0]);
            }
            _trCon.BaseMon.Raise_AddLimitMoneyShares(FortsMoneyItem, _trCon);
        }
        public void AddClientAccount()
        {
            // Accounts are unique by ID: a client record whose ID is already listed is ignored
            // completely, including its placeholder money and account pair.
            bool isAdd = true;
            foreach (ClientAccount t in _trCon.DataProvider.ClietnAccountsList)
            {
                if (t.ID == ClientAccountItem.ID)
                {
                    isAdd = false;
                }
            }

            if (isAdd)
            {
                _trCon.DataProvider.ClietnAccountsList.Add(ClientAccountItem);
                // An ID containing '/' gets an empty MoneyPosition placeholder and any other ID an
                // empty FortsMoney one, both carrying the account's Union; e.g. "a/1" gets a
                // MoneyPosition.
                if (ClientAccountItem.ID.Contains('/'))
                {
                    var mon = new MoneyPosition
                    {
                        ClientCode = ClientAccountItem.ID,
                        Union = ClientAccountItem.Union
                    };

                    _trCon.BaseMon.Raise_AddLimitMoneyShares(mon, _trCon);
                }

                else
                {
                    var m = new FortsMoney
                    {
                        Account = ClientAccountItem.ID,
                        ClientCode = ClientAccountItem.ID,
                        Union = ClientAccountItem.Union,
                        TypeLimit = "ДЕНЬГИ FORTS"
                    };
                    _trCon.BaseMon.Raise_AddLimitMoneyShares(m, _trCon);
                }
                // Registers this connection item with the new account ID.
                _trCon.AddAccountPair(_trConItem, ClientAccountItem.ID, "");
            }
        }
        /// <summary>
        /// When the account shares a union with other accounts, the money is re-raised under each
        /// account of that union, its own included, and true is returned. The caller then skips
        /// its own raise. Note that
        /// money.ClientCode is overwritten on each pass.
        /// </summary>
        public bool AddPositionOnEdp(MoneyPosition money)
        {
            // The null test is on the MoneyPositionItem field; AddMoneyPosition passes that same
            // field as money.
            if (MoneyPositionItem != null)
            {
                var union = "";
                // The union of the account named by money.ClientCode is looked up; with duplicate
                // IDs, the last one listed wins.
                for (var i = 0; i < _trCon.DataProvider.ClietnAccountsList.Count; i++)
                {
                    if (money.ClientCode == _trCon.DataProvider.ClietnAccountsList[i].ID)
                    {
                        union = _trCon.DataProvider.ClietnAccountsList[i].Union;
                    }
                }

                if (!string.IsNullOrEmpty(union))
                {
                    for (var i = 0; i < _trCon.DataProvider.ClietnAccountsList.Count; i++)
                    {
                        ClientAccount item = _trCon.DataProvider.ClietnAccountsList[i];
                        // Every account of the union gets a copy of the money. IDs containing '/'
                        // get a MoneyPosition with the listed fields, and MarketList is shared by
                        // reference, not cloned. Other IDs get a FortsMoney carrying Balance and
                        // EnterBalance. With accounts "x/1" and "y" in union U, one of each is
                        // raised.
                        if (union == item.Union)
                        {
                            money.ClientCode = item.ID;
                            if (money.ClientCode.Contains('/'))
                            {
                                var mon = new MoneyPosition
                                {
                                    Account = money.Account,
                                    Asset = money.Asset,
                                    Balance = money.Balance,
                                    Bought = money.Bought,
                                    ClientCode = money.ClientCode,
                                    Comission = money.Comission,
                                    Group = money.Group,
                                    LimitKind = money.LimitKind,
                                    Market = money.Market,
                                    MarketList = money.MarketList,
                                    EnterBalance = money.EnterBalance,
                                    Ordbuy = money.Ordbuy,
                                    Ordbuycond = money.Ordbuycond,
                                    Sold = money.Sold,
                                    Union = money.Union
                                };
                                _trCon.BaseMon.Raise_AddLimitMoneyShares(mon, _trCon);
                            }
                            else
                            {
                                var mon = new FortsMoney
                                {
                                    Account = money.ClientCode,
                                    Union = money.Union,
                                    Balance = money.Balance,
                                    TypeLimit = "ДЕНЬГИ FORTS",
                                    EnterBalance = money.EnterBalance
                                };
                                _trCon.BaseMon.Raise_AddLimitMoneyShares(mon, _trCon);
                            }
                        }
                    }



                    // True tells AddMoneyPosition that the money has already been raised for every
                    // account in the union.
                    return true;
                }
            }
            return false;
        }
        private void AddSecPosition()
        {
            _trCon.BaseMon.Raise_AddPositionShares(SecPositionItem, _trCon);
        }
        private void AddFortsPosition()
        {
            _trCon.BaseMon.Raise_AddPositionShares(FortsPostionItem, _trCon);
        }
        #endregion

        #region Перечисления
        /// <summary>
        /// Member names are matched to XML element names through ToString(), so each must be spelt
        /// exactly like its element; renaming a member stops that field from being read.
        /// </summary>
        private enum SecuritiesEnum
        {
            security,
            seccode,
            board,
            market,
            shortname,
            decimals,
            minstep,
            lotsize,
            point_cost,
            opmask,
            usercredit,
            bymarket,
            nosplit,
            immorcancel,
            cancelbalance,
            sectype
        }
        private enum QuatationsEnem
        {
            secid,
            board,
            seccode,
            point_cost,
            open,
            bid,
            offer,
            last,
            change,
            closeprice,
            status,
            tradingstatus,
            theoreticalprice,
            time

        }
        private enum TickEnum
        {
            secid,
            tradeno,
            tradetime,
            price,
            quantity,
            period,
            buysell,
            openinterest,
            board,
            seccode
        }
        private enum AllTradesEnum
        {
            secid,
            seccode,
            tradeno,
            time,
            baord,
            price,
            quantity,
            buysell,
            openinterest,
            period

        }
        private enum SecInfoUpdEnum
        {
            secid,
            seccode,
            market,
            minprice,
            maxprice,
            buy_deposit,
            sell_deposit,
            bgo_c,
            bgo_nc,
            bgo_buy,
            point_cost
        }
        private enum SecInfoEnum
        {
            secid,
            secname,
            seccode,
            market,
            pname,
            mat_date,
            clearing_price,
            minprice,
            maxprice,
            buy_deposit,
            sell_deposit,
            bgo_c,
            bgo_nc,
            accruedint,
            coupon_value,
            coupon_date,
            coupon_period,
            facevalue,
            put_call,
            opt_type,
            lot_volume,
        }

        /// <summary>
        /// Перечисление для банка данных по позициям
        /// </summary>
        private enum MoneyPositionEnum
        {
            client,
            market,
            register,
            asset,
            shortname,
            saldoin,
            bought,
            sold,
            saldo,
            ordbuy,
            ordbuycond,
            comission,
            union,
        }
        private enum SecPositionEnum
        {
            secid,
            market,
            seccode,
            register,
            client,
            shortname,
            saldoin,
            saldomin,
            bought,
            sold,
            saldo,
            ordbuy,
            ordsell
        }
        /// <summary>
        /// Перечисление тегов framework register
        /// </summary>
        private enum MoneyPortfolioUnion
        {
            open_equity,
            equity,
            pl,
            union,
            client,
            free
        }
        private enum FortsPositionEnum
        {
            secid,
            market,
            seccode,
            client,
            startnet,
            openbuys,
            opensells,
            totalnet,
            todaybuy,
            todaysell,
            optmargin,
            varmargin,
            expirationpos,
            usedsellspotlimit,
            sellspotlimit,
            netto,
            kgo
        }
        private enum FortsMoneyEnum
        {
            client,
            market,
            shortname,
            current,
            blocked,
            free,
            varmargin,
            union
        }
        /// <summary>
        /// The client id comes from the first attribute of &lt;client&gt;, not from a child
        /// element, so the id member is not used in matching.
        /// </summary>
        private enum ClietnAccountEnum
        {
            id,
            type,
            currency,
            ml_intraday,
            ml_overnight,
            union,
            ml_restrict,
            ml_call,
            ml_close
        }


        /// <summary>
        /// Перечисление Результатов ордера
        /// </summary>
        private enum OrdersEnum
        {
            transactionid,
            orderno,
            secid,
            board,
            seccode,
            client,
            status,
            buysell,
            time,
            accepttime,
            brokerref,
            balance,
            price,
            quantity,
            hidden,
            withdrawtime,
            result
        }

        private enum DealsEnum
        {
            secid,
            tradeno,
            orderno,
            board,
            seccode,
            client,
            buysell,
            time,
            brokerref,
            value,
            comission,
            price,
            quantity,
            currentpos
        }
        /// <summary>
        /// Перечисление Результаты стоп-заявки
        /// </summary>
        private enum StopOrdersEnum
        {
            transactionid,
            activeorderno,
            secid,
            board,
            seccode,
            client,
            buysell,
            canceller,
            alltradeno,
            validbefore,
            author,
            accepttime,
            linkedorderno,
            expadate,
            withdrawtime,
            status
        }

        /// <summary>
        /// The stop-loss and take-profit members share names such as activationprice and quantity;
        /// _level2 decides which part's fields a text node feeds.
        /// </summary>
        private enum StopOrdersSlEnum
        {
            usecredit,
            activationprice,
            guardtime,
            brokerref,
            quantity,
            bymarket,
            orderprice
        }
        private enum StopOrdersTpEnum
        {
            activationprice,
            guardtime,
            brokerref,
            quantity,
            extremum,
            level,
            correction,
            guardspread
        }
        #endregion
    }
}
