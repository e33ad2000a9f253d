/*
 * Describes one connector account: login, password, server host and port, library path, client
 * code, accounts and terminal settings, plus its runtime connection state. Settings persist
 * through ISerializable, using twelve named values written by GetObjectData and read back by the
 * protected constructor, while members marked XmlIgnore stay out of XML serialization. Incoming
 * data arrives through an OnNewDataConnector overload, which forwards the payload string to
 * OnNewDataEvent. OnNewData passes a string to the DataHandlers parser, so DataHandlers must be
 * assigned before data is handled. Most settings raise PropertyChanged when they change, but
 * Login, Password, IpAdress and Port do not.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Adapter.TransaqConnector.Logik;
using BelbeNor;
using BelbeNor.Table;
using BelbeNor.Terminals;

namespace Adapter.TransaqConnector.Model
{
    public class TrConItem : ViewModelBase, ISerializable,ITerminalInfo
    {
        #region События
        /// <summary>
        /// Carries the raw data string from whichever connector instance is attached; in this class
        /// only the OnNewDataConnector overloads raise it.
        /// </summary>
        internal event NewDataHandler OnNewDataEvent;

        /// <summary>
        /// With DataHandlers still null, this call throws NullReferenceException.
        /// </summary>
        internal void OnNewData(string data)
        {
            DataHandlers.Transaq_HandleData(data);
        }

        /// <summary>
        /// Each overload handles one connector instance type and forwards its payload to
        /// OnNewDataEvent on the library's callback thread. A null event throws.
        /// </summary>
        internal void OnNewDataConnector(object sender, TXmlConnector.NewDataEventArgs e)
        {
            // Every overload has the same body; there is one per connector class because each of
            // those classes declares its own NewDataEventArgs type.
            OnNewDataEvent(e.data);
        }
        internal void OnNewDataConnector(object sender, TXmlConnector2.NewDataEventArgs e)
        {
            OnNewDataEvent(e.data);
        }
        internal void OnNewDataConnector(object sender, TXmlConnector3.NewDataEventArgs e)
        {
            OnNewDataEvent(e.data);
        }
        internal void OnNewDataConnector(object sender, TXmlConnector4.NewDataEventArgs e)
        {
            OnNewDataEvent(e.data);
        }

        internal void OnNewDataConnector(object sender, TXmlConnector5.NewDataEventArgs e)
        {
            OnNewDataEvent(e.data);
        }

        internal void OnNewDataConnector(object sender, TXmlConnector6.NewDataEventArgs e)
        {
            OnNewDataEvent(e.data);
        }

        internal void OnNewDataConnector(object sender, TXmlConnector7.NewDataEventArgs e)
        {
            OnNewDataEvent(e.data);
        }

        internal void OnNewDataConnector(object sender, TXmlConnector8.NewDataEventArgs e)
        {
            OnNewDataEvent(e.data);
        }

        internal void OnNewDataConnector(object sender, TXmlConnector9.NewDataEventArgs e)
        {
            OnNewDataEvent(e.data);
        }

        internal void OnNewDataConnector(object sender, TXmlConnector10.NewDataEventArgs e)
        {
            OnNewDataEvent(e.data);
        }

        #endregion

        #region Поля свойства
        private string _login, _password, _ipAdress, _port, _name, _path, _accountsString, _comment, _terminal, _typeTerminal, _addInfo, _colorStatusConnection;
        private ObservableCollection<AccountsPair> _accountsPairs;
        private bool _isConnect, _isUse;
        #endregion

        #region Свойства
        /// <summary>
        /// Runtime-only flag: it is excluded from XML and GetObjectData does not write it either.
        /// </summary>
        [XmlIgnore]
        public bool IsMain { get; set; }

        [XmlIgnore]
        internal DataHandler DataHandlers { get; set; }

        /// <summary>
        /// Connector instance used for this account at run time; neither serialization path saves
        /// it.
        /// </summary>
        [XmlIgnore]
        public ITxmlConnector OConn { get; set; }

        /// <summary>
        /// Логин пользователя (логин participant'а в Transaq Connector). Определяется ФИНАМом.
        /// </summary>
        public string Login
        {
            get { return _login;}
            // Plain setter: unlike Name or Path, changing Login raises no PropertyChanged, so
            // bound views do not refresh when code changes it.
            set {_login = value; }
        }

        /// <summary>
        /// Пароль пользователя (пароль participant'а в Transaq Connector). Определяется ФИНАМом.
        /// </summary>
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        /// <summary>
        /// Адрес сервера 
        /// </summary>
        public string IpAdress
        {
            get { return _ipAdress; }
            set { _ipAdress = value; }
        }

        /// <summary>
        /// Порт
        /// </summary>
        public string Port
        {
            get { return _port; }
            set { _port = value; }
        }

        /// <summary>
        /// Status text for display only; it is not persisted.
        /// </summary>
        [XmlIgnore]
        public string ColorStatusConnection
        {
            get { return _colorStatusConnection; }
            set
            {
                if (_colorStatusConnection != value)
                {
                    _colorStatusConnection = value;
                    RaisePropertyChanged(nameof(ColorStatusConnection));
                }
            }
        }
        [XmlIgnore]
        public string AddInfo
        {
            get { return _addInfo; }
            set
            {
                if (_addInfo != value)
                {
                    _addInfo = value;
                    RaisePropertyChanged(nameof(AddInfo));
                }
            }
        }

        /// <summary>
        /// Клиентский код
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// путь к TransaqConnectora.Dll 
        /// </summary>
        public string Path
        {
            get { return _path; }
            set
            {
                if (_path != value)
                {
                    _path = value;
                    RaisePropertyChanged(nameof(Path));
                }
            }
        }

        /// <summary>
        /// Торговые счета, которые нужно подключить
        /// </summary>
        public ObservableCollection<AccountsPair> AccountsPairs
        {
            // Never returns null: a missing collection, including one restored as null, is
            // replaced by an empty one on first read.
            get { return _accountsPairs ?? (_accountsPairs = new ObservableCollection<AccountsPair>()); }
            set
            {
                if (_accountsPairs != value)
                {
                    _accountsPairs = value;
                    RaisePropertyChanged(nameof(AccountsPairs));
                }
            }
        }

        /// <summary>
        /// Торговые счета, которые нужно подключить
        /// </summary>
        public string AccountsString
        {
            get { return _accountsString; }
            set
            {
                if (_accountsString != value)
                {
                    _accountsString = value;
                    RaisePropertyChanged(nameof(AccountsString));
                }
            }
        }

        /// <summary>
        /// Excluded from XML, yet GetObjectData writes it and the serialization constructor
        /// restores it, so the two persistence paths treat this flag differently.
        /// </summary>
        [XmlIgnore]
        public bool IsConnect
        {
            get { return _isConnect; }
            set
            {
                if (_isConnect != value)
                {
                    _isConnect = value;
                    RaisePropertyChanged(nameof(IsConnect));
                }
            }
        }

        /// <summary>
        /// Data.Transaq_Reflect checks this flag across all items to decide whether connection
        /// progress text should be shown.
        /// </summary>
        public bool IsUse
        {
            get { return _isUse; }
            set
            {
                if (_isUse != value)
                {
                    _isUse = value;
                    RaisePropertyChanged(nameof(IsUse));
                }
            }
        }

        [XmlIgnore]
        public string Comment
        {
            get
            {
                return _comment;
            }
            set
            {
                if (_comment != value)
                {
                    _comment = value;
                    RaisePropertyChanged(nameof(Comment));
                }
            }
        }

        public string Terminal
        {
            get { return _terminal; }
            set
            {
                if (_terminal != value)
                {
                    _terminal = value;
                    RaisePropertyChanged(nameof(Terminal));
                }
            }
        }

        public string TypeTerminal
        {
            get { return _typeTerminal; }
            set
            {
                if (_typeTerminal != value)
                {
                    _typeTerminal = value;
                    RaisePropertyChanged(nameof(TypeTerminal));
                }
            }
        }

        /// <summary>
        /// Таймер для периодического читения позиций мгновенных позиций
        /// </summary>
        [XmlIgnore]
        public double TotalSecond { get; set; }

        /// <summary>
        /// Biptdt для присвоения id транзакций
        /// </summary>
        [XmlIgnore]
        public int CurCounTransaction { get; set; }
        #endregion

        /// <summary>
        /// Sets the default server host and port. A deserialized item does not pass through here
        /// and takes both values from the stored data instead.
        /// </summary>
        public TrConItem()
        {
            /// По умолчанию адрес ФИНАМА
            IpAdress = @"tr1.finam.ru";

            /// По умолчанию порт боевого сервера ФИНАМа
            Port = @"3900";
        }

        #region Сериализация/десериализация
        /// <summary>
        /// Reads back the twelve values under the same names GetObjectData writes; a renamed or
        /// missing key makes GetValue throw SerializationException. Assigning through the
        /// properties raises PropertyChanged for the notifying ones during the restore.
        /// </summary>
        protected TrConItem(SerializationInfo info, StreamingContext context)
        {
            Login = (string)info.GetValue("Login", typeof(string));
            Name = (string)info.GetValue("Name", typeof(string));
            Path = (string)info.GetValue("Path", typeof(string));
            Password = (string)info.GetValue("Password", typeof(string));

            AccountsString = (string)info.GetValue("AccountsString", typeof(string));
            // This may restore null if null was saved; the AccountsPairs getter then creates an
            // empty collection on first read.
            AccountsPairs = (ObservableCollection<AccountsPair>)info.GetValue("AccountsPairs", typeof(ObservableCollection<AccountsPair>));
            IsConnect = info.GetBoolean("IsConnect");
            IsUse = info.GetBoolean("IsUse");

            Terminal = info.GetString("Terminal");
            TypeTerminal = info.GetString("TypeTerminal");
            IpAdress = info.GetString("IpAdress");
            Port = info.GetString("Port");
        }

        /// <summary>
        /// Writes the backing fields for Name, Path and AccountsPairs directly, so an AccountsPairs
        /// that was never read is saved as null rather than as an empty collection. Runtime members
        /// such as IsMain, OConn, DataHandlers, Comment, AddInfo, TotalSecond and
        /// CurCounTransaction are not written.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Login", Login);
            info.AddValue("Name", _name);
            info.AddValue("Path", _path);
            info.AddValue("Password", Password);

            info.AddValue("AccountsString", AccountsString);
            info.AddValue("AccountsPairs", _accountsPairs);
            info.AddValue("IsConnect", IsConnect);
            info.AddValue("IsUse", IsUse);
            info.AddValue("Terminal", Terminal);
            info.AddValue("TypeTerminal", TypeTerminal);
            info.AddValue("IpAdress", IpAdress);
            info.AddValue("Port", Port);
        }
        #endregion
    }
}
