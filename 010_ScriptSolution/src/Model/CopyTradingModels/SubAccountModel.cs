/*
 * Holds a copy-trading sub-account: its identity, deposit coefficient, run flag and the per-symbol
 * positions and symbols shown for it, with each change-tracked property notifying only when its
 * value actually changes. Only Name, Account, ClientCode, IsRun and KoefDeposit survive the copy
 * constructor or an ISerializable round trip; the collections, MoneyLimit and IsCheck live only at
 * runtime. SubAccountPosition describes one symbol position of the account and SubSymbols one
 * symbol entry with its visibility.
 */
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.Table;
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace ScriptSolution.Model.CopyTradingModels
{
    [Serializable]
    public class SubAccountModel : ViewModelBase, System.Runtime.Serialization.ISerializable
    {
        [XmlIgnore]
        private ObservableCollection<SubAccountPosition> _positions;
        [XmlIgnore]
        public ObservableCollection<SubAccountPosition> Positions
        {
            // Created on first read, so Positions never returns null; assigning null clears the
            // field, and the next read makes a new empty collection without raising a
            // notification.
            get => _positions ?? (_positions = new ObservableCollection<SubAccountPosition>());
            set
            {
                if(_positions != value)
                {
                    _positions = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _name;
        public string Name
        {
            get => _name;
            set {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _account;
        public string Account
        {
            get => _account;
            set
            {
                if (_account != value)
                {
                    _account = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _clientCode;
        public string ClientCode
        {
            get => _clientCode;
            set
            {
                if (_clientCode != value)
                {
                    _clientCode = value;
                    RaisePropertyChanged();
                }
            }
        }

        [XmlIgnore]
        private IMoneyLimit _moneyLimit;
        [XmlIgnore]
        public IMoneyLimit MoneyLimit
        {
            get => _moneyLimit; set
            {
                if (_moneyLimit != value)
                {
                    _moneyLimit = value;
                    RaisePropertyChanged();
                }
            }
        }
        private bool _isRun;
        public bool IsRun
        {
            get => _isRun;
            set
            {
                if (_isRun != value)
                {
                    _isRun = value;
                    RaisePropertyChanged();
                }
            }
        }
        private bool _isCheck;
        [XmlIgnore]
        public bool IsCheck
        {
            get => _isCheck;
            set
            {
                if (_isCheck != value)
                {
                    _isCheck = value;
                    RaisePropertyChanged();
                }
            }
        }

        private double _koefDeposit;
        public double KoefDeposit
        { get => _koefDeposit; 
            set
            {
                // Doubles are compared within 1e-07 rather than exactly: changing 1.0 to
                // 1.00000005 neither stores the new value nor notifies.
                if (Math.Abs(_koefDeposit - value) > 1e-07)
                {
                _koefDeposit = value;
                RaisePropertyChanged();
                }
            } 
        }
        /// <summary>
        /// A public field, not a property, so replacing the collection raises no notification;
        /// XmlIgnore keeps it out of XML serialization.
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<SubSymbols> Symbols = new ObservableCollection<SubSymbols>();
        /// <summary>
        /// Fills Symbols and Positions with fifty entries each; the other two constructors add
        /// none, leaving Symbols empty and Positions to be created on first read.
        /// </summary>
        public SubAccountModel()
        {
            for (int i = 0; i < 50; i++)
            {
                Symbols.Add(new SubSymbols() { Symbol = "Sber", Visible = System.Windows.Visibility.Visible });
                Positions.Add(new SubAccountPosition() { Pos = 1 });
            }
        }
        /// <summary>
        /// Copies only the five persisted values; the new instance gets its own empty Symbols, a
        /// lazily created Positions, and default MoneyLimit and IsCheck.
        /// </summary>
        public SubAccountModel(SubAccountModel model)
        {
            Name = model.Name;
            Account = model.Account;
            ClientCode = model.ClientCode;
            IsRun = model.IsRun;
            KoefDeposit = model.KoefDeposit;
        }

        /// <summary>
        /// Writes the same five values the copy constructor takes, under fixed key names; the
        /// deserialization constructor below must read back exactly these keys.
        /// </summary>
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
     System.Runtime.Serialization.StreamingContext context)
        {
            info.AddValue("Name", Name);
            info.AddValue("Account", Account);
            info.AddValue("ClientCode", ClientCode);
            info.AddValue("IsRun", IsRun);
            info.AddValue("KoefDeposit", KoefDeposit);
        }
        /// <summary>
        /// Restores the values through the property setters, so each value that differs from its
        /// default raises a change notification during construction.
        /// </summary>
        public SubAccountModel(System.Runtime.Serialization.SerializationInfo info,
System.Runtime.Serialization.StreamingContext context)
        {
            this.Name = info.GetString("Name");
            this.Account = info.GetString("Account");
            this.ClientCode = info.GetString("ClientCode");
            this.IsRun = info.GetBoolean("IsRun");
            this.KoefDeposit = info.GetDouble("KoefDeposit");
        }
    }
    /// <summary>
    /// One symbol's position in a sub-account. Pos, PercentFromDeposit and QtySynch use the same
    /// 1e-07 tolerance as KoefDeposit, while QtySynchLots, LastTimeDeal and SecuritySymbol are
    /// plain auto-properties that raise no notification when set.
    /// </summary>
    public class SubAccountPosition : ViewModelBase
    {
        private System.Windows.Visibility _visible;
        public System.Windows.Visibility Visible
        {
            get => _visible;
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    RaisePropertyChanged();                    
                }
            }
        }
        private string _symbol;
        public string Symbol
        {
            get => _symbol;
            set
            {
                if (_symbol != value)
                {
                    _symbol = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _posVisible;
        public string PosVisible
        {
            get => _posVisible;
            set
            {
                if (_posVisible != value)
                {
                    _posVisible = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _classcode;
        public string Classcode
        {
            get => _classcode;
            set
            {
                if (_classcode != value)
                {
                    _classcode = value;
                    RaisePropertyChanged();
                }
            }
        }
        private IPositionSymbol _postion;
        public IPositionSymbol Postion
        {
            get => _postion;
            set
            {
                if (_postion != value)
                {
                    _postion = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _pos;
        public double Pos
        {
            get => _pos;
            set
            {
                if (Math.Abs(_pos - value) > 1e-07)
                {
                    _pos = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _percentFromDeposit;
        public double PercentFromDeposit
        {
            get => _percentFromDeposit;
            set
            {
                if (Math.Abs(_percentFromDeposit - value) > 1e-07)
                {
                    _percentFromDeposit = value;
                    RaisePropertyChanged();
                }
            }
        }

        private double _qtySynch;
        public double QtySynch
        {
            get => _qtySynch;
            
            set
            {
                if (Math.Abs(_qtySynch - value) > 1e-07)
                {
                    _qtySynch = value;
                    RaisePropertyChanged();
                }
            }
        }
        public double QtySynchLots { get; set;}
        public DateTime LastTimeDeal { get; set;}
        private DateTime _lastTimeSynch;
        public DateTime LastTimeSynch
        {
            get => _lastTimeSynch;
            set
            {
                // DateTime values are compared exactly, so any difference, even a single tick,
                // counts as a change and notifies.
                if (_lastTimeSynch != value)
                {
                    _lastTimeSynch = value;
                    RaisePropertyChanged();
                }
            }
        }
        public ISecurity SecuritySymbol { get; set; }

    }
    /// <summary>
    /// One symbol entry with its visibility, raising a notification on each actual change of either
    /// value.
    /// </summary>
    public class SubSymbols : ViewModelBase
    {
        private string _symbol;
        public string Symbol
        {
            get => _symbol;
            set
            {
                if (_symbol != value)
                {
                    _symbol = value;
                    RaisePropertyChanged();
                }
            }
    }
        private System.Windows.Visibility _visible;
        public System.Windows.Visibility Visible
        {
            get => _visible;
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    RaisePropertyChanged();
                }
            }
        }

    }
}
