/*
 * Holds the settings and live connection state of one terminal entry as a bindable object; each
 * notifying setter stores a value and raises PropertyChanged only when it differs from the current
 * one. Entries can be saved in two ways. XmlSerializer writes the public read/write properties
 * that are not marked [XmlIgnore]. The ISerializable pair, GetObjectData and the protected
 * constructor, carries a fixed set of eight named values. GuidAccountsPair and AccountsPairs
 * create their values on first read, and QuikItems is a plain observable list of entries.
 */
using System;
using BelbeNor;
using BelbeNor.Table;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BelbeNor.Terminals;


namespace Adapter.Model
{
    [Serializable]
    public class QuikItem : ViewModelBase, ISerializable, ITerminalInfo
    {
        private string _name;
        private bool _is64Bit;
        /// <summary>
        /// [XmlIgnore] keeps this and the other marked status properties out of XML output, so
        /// after an XML load they hold default values.
        /// </summary>
        [XmlIgnore]
        public string ColorStatusConnection
        {
            get =>
                _colorStatusConnection;
            set
            {
                if (_colorStatusConnection != value)
                {
                    _colorStatusConnection = value;
                    RaisePropertyChanged();
                }
            }
        }
        [XmlIgnore]
        public string AddInfo
        {
            get =>
                _addInfo;
            set
            {
                if (_addInfo != value)
                {
                    _addInfo = value;
                    RaisePropertyChanged();
                }
            }
        }
        [XmlIgnore]
        public bool IsConnect
        {
            get => _isConnect;
            set
            {
                if (_isConnect != value)
                {
                    _isConnect = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// IsUse has no [XmlIgnore], so it is saved by XML and also by GetObjectData.
        /// </summary>
        public bool IsUse
        {
            get => _isUse;
            set
            {
                if (_isUse != value)
                {
                    _isUse = value;
                    RaisePropertyChanged();
                }
            }
        }

        [XmlIgnore]
        public string Comment
        {
            get => _comment;
            set
            {
                if (_comment != value)
                {
                    _comment = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string Terminal
        {
            get => _terminal;
            set
            {
                if (_terminal != value)
                {
                    _terminal = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string TypeTerminal
        {
            get => _typeTerminal;
            set
            {
                if (_typeTerminal != value)
                {
                    _typeTerminal = value;
                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// Plain auto-properties: changing TotalSecond or CurCounTransaction raises no
        /// PropertyChanged, so bound views are not told of updates.
        /// </summary>
        [XmlIgnore]
        public double TotalSecond { get; set; }
        [XmlIgnore]
        public int CurCounTransaction { get; set; }
        public Guid GuidAccountsPair
        {
            get
            {
                // Assigns a GUID on the first read while the field is Empty, without raising
                // PropertyChanged; assigning Guid.Empty makes the next read generate a new one.
                // GetObjectData does not write this value, so after an ISerializable round trip it
                // receives a new GUID on first read, whereas XML keeps it.
                if (_guidAccountsPair == Guid.Empty)
                {
                    _guidAccountsPair = Guid.NewGuid();
                }
                return _guidAccountsPair;
            }
            set
            {
                if (_guidAccountsPair != value)
                {
                    _guidAccountsPair = value;
                    RaisePropertyChanged();
                }
            }
        }


        public string Name
        {
            get => _name; set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged();
                }
            }
        }
        public bool Is64Bit
        {
            get => _is64Bit; set
            {
                if (_is64Bit != value)
                {
                    _is64Bit = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string Path
        {
            get => _path; set
            {
                if (_path != value)
                {
                    _path = value;
                    RaisePropertyChanged();
                }
            }
        }

        [XmlIgnore]
        public bool IsConnTerminalToSever
        {
            get => _isConnTerminalToSever;
            set
            {
                if (_isConnTerminalToSever != value)
                {
                    _isConnTerminalToSever = value;
                    RaisePropertyChanged();
                }
            }
        }

        [XmlIgnore]
        public bool IsConn
        {
            get => _isConn; set
            {
                if (_isConn != value)
                {
                    _isConn = value;
                    RaisePropertyChanged();
                }
            }
        }

        public ObservableCollection<AccountsPair> AccountsPairs
        {
            // Never returns null: a null field is replaced with a new empty collection on read,
            // including after null has been assigned.
            get => _accountsPairs ?? (_accountsPairs = new ObservableCollection<AccountsPair>());
            set
            {
                if (_accountsPairs != value)
                {
                    _accountsPairs = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Строковый список торговых счетов, используемых в данном терминале
        /// </summary>
        public string AccountsString
        {
            get => _accountsString;
            set
            {
                if (_accountsString != value)
                {
                    _accountsString = value;
                    RaisePropertyChanged();
                }
            }
        }
        private bool _isConn;
        private bool _isConnTerminalToSever;

        private ObservableCollection<AccountsPair> _accountsPairs;
        private string _accountsString;
        private Guid _guidAccountsPair;
        private bool _isConnect;
        private bool _isUse;
        private string _comment;
        private string _path;
        private string _terminal;
        private string _typeTerminal;
        private string _addInfo;
        private string _colorStatusConnection;

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor; all fields start at their
        /// defaults.
        /// </summary>
        public QuikItem()
        {

        }

        /// <summary>
        /// Rebuilds the entry from the eight values written by GetObjectData, going through the
        /// setters so each changed value raises PropertyChanged. If a name is missing from info,
        /// SerializationInfo throws SerializationException.
        /// </summary>
        protected QuikItem(SerializationInfo info, StreamingContext context)
        {
            Name = (string)info.GetValue("Name", typeof(string));
            Path = (string)info.GetValue("Path", typeof(string));
            AccountsString = (string)info.GetValue("AccountsString", typeof(string));
            // A null stored collection is assigned as null, and the getter later supplies an empty
            // one in its place.
            AccountsPairs = (ObservableCollection<AccountsPair>)info.GetValue("AccountsPairs", typeof(ObservableCollection<AccountsPair>));
            IsConnect = info.GetBoolean("IsConnect");
            IsUse = info.GetBoolean("IsUse");
            Terminal = info.GetString("Terminal");
            TypeTerminal = info.GetString("TypeTerminal");
        }

        /// <summary>
        /// Writes _accountsPairs directly, so an entry whose AccountsPairs was never read is saved
        /// with null. IsConnect is saved here although XML skips it, while Is64Bit,
        /// GuidAccountsPair and the other status properties are not written.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Name", _name);
            info.AddValue("Path", _path);
            info.AddValue("AccountsString", AccountsString);
            info.AddValue("AccountsPairs", _accountsPairs);
            info.AddValue("IsConnect", IsConnect);
            info.AddValue("IsUse", IsUse);
            info.AddValue("Terminal", Terminal);
            info.AddValue("TypeTerminal", TypeTerminal);
        }
    }

    /// <summary>
    /// Adds no members of its own to ObservableCollection&lt;QuikItem&gt;.
    /// </summary>
    public class QuikItems : ObservableCollection<QuikItem>
    {
    }
}
