using System;
using System.Xml.Serialization;
using BelbeNor;
using BelbeNor.BaseClass;
using BelbeNor.Config;
using ScriptSolution.Model.Interfaces;
using ScriptSolution.Model.Statistics;

namespace ScriptSolution.Data
{

    /// <summary>
    /// Класс учета открытой/закрытой позиции  в роботе/алгоритме
    /// </summary>
    public class Position : ViewModelBase, IPosition
    {

        /// <summary>
        /// Если true, то муссор и всё лишнее надо прибить, путём очистки и/или удаления
        /// </summary>
        [XmlIgnore]
        public bool IsClearPos { get; set; } = false;
        /// <summary>
        /// Если true, то позицию можно удалять, т.к. она вроде валидна
        /// </summary>
        [XmlIgnore]
        public bool IsDelPos { get; set; } = false;
        /// <summary>
        /// Логин клиента
        /// </summary>
        [XmlIgnore]
        public string Account { get; set; }

        /// <summary>
        /// Код клиента
        /// </summary>
        [XmlIgnore]
        public string ClientCode { get; set; }

        /// <summary>
        /// Расчётный стоп заявки (при открытии позиции)
        /// </summary>
        [XmlIgnore]
        public double CalcStop { get; set; }

        /// <summary>
        /// Расчётный трейлинг-стоп заявки (при открытии позиции)
        /// </summary>
        [XmlIgnore]
        public double CalcTrallingStopActive { get; set; }

        /// <summary>
        /// Расчётный профит заявки (при открытии позиции)
        /// </summary>
        [XmlIgnore]
        public double CalcProfit { get; set; }


        private IStatisticDeal _statistic;
        /// <summary>
        /// Свойства торговой операции
        /// </summary>
        public IStatisticDeal Statistic
        {
            // The getter creates a StatisticDeals on first read, so Statistic never reads as null.
            // The setter raises PropertyChanged even when the same object is assigned again.
            get { return _statistic ?? (_statistic = new StatisticDeals()); }
            set
            {
                _statistic = value;
                RaisePropertyChanged("Statistic");
            }
        }

        /// <summary>
        /// Информационная строка
        /// </summary>
        public string Info {
            get { return _info; }
            set
            {
                if (_info != value)
                {
                    _info = value;
                    RaisePropertyChanged("Info");
                }
            } 
        }
        /// <summary>
        /// Если реальная сделка, то true
        /// </summary>
        public bool IsReal
        {
            get { return _isReal; }
            set
            {
                if (_isReal != value)
                {
                    _isReal = value;
                    RaisePropertyChanged("IsReal");
                }
            }
        }

        /// <summary>
        /// Точка безубыка
        /// </summary>
        public double  PriceBreakEven
        {
            get { return _priceBreakEven; }
            set
            {
                // Price and quantity setters compare within CfgBelbeNor.MyEpsilon. Changes
                // smaller than that are dropped without notice: with an epsilon of 1e-9, 100.0 →
                // 100.0000000001 leaves the old value.
                if (Math.Abs(_priceBreakEven - value) > CfgBelbeNor.MyEpsilon)
                {
                    _priceBreakEven = value;
                    RaisePropertyChanged("PriceBreakEven");
                }
            }
        }
        /// <summary>
        /// Кол-во контрактов, открытых по бидам/офферам
        /// </summary>
        public double QuantityOpen
        {
            get { return _quantityOpen; }
            set
            {
                if (Math.Abs(_quantityOpen - value) > CfgBelbeNor.MyEpsilon)
                {
                    _quantityOpen = value;
                    RaisePropertyChanged("QuantityOpen");
                }
            }
        }

        /// <summary>
        /// Кол-во контрактов, закрытых по бидам/офферам
        /// </summary>
        public double QuantityClose
        {
            get { return _quantityClose; }
            set
            {
                if (Math.Abs(_quantityClose - value) > CfgBelbeNor.MyEpsilon)
                {
                    _quantityClose = value;
                    RaisePropertyChanged("QuantityClose");
                }
            }
        }


        /// <summary>
        /// Код инструмента для позиции /* Может быть Symbol или ClassCode+Symbol */
        /// </summary>
        public string Symbol
        {
            get { return _symbol; }
            set
            {
                if (_symbol != value)
                {
                    _symbol = value;
                    RaisePropertyChanged("Symbol");
                }
            }
        }
        public string ClassCode
        {
            get { return _classCode; }
            set
            {
                if (_classCode != value)
                {
                    _classCode = value;
                    RaisePropertyChanged("ClassCode");
                }
            }
        }

        /// <summary>
        /// Величина открытой позиции (положительная для длинных позиций/отрицательная для пошортов)
        /// </summary>
        public double Pos
        {
            get { return _pos; }
            set
            {
                // Pos is signed: positive for long, negative for short. A change that only flips
                // the sign still passes the epsilon test, because the difference is twice the
                // size.
                if (Math.Abs(_pos - value) > CfgBelbeNor.MyEpsilon)
                {
                    _pos = value;
                    RaisePropertyChanged("Pos");
                }
            }
        }
        /// <summary>
        /// Позиция открыта в Long
        /// </summary>
        public bool IsLong
        {
            // IsLong and IsShort are set separately from Pos. Nothing here keeps them consistent
            // with its sign or with each other.
            get { return _isLong; }
            set
            {
                if (_isLong != value)
                {
                    _isLong = value;
                    RaisePropertyChanged("IsLong");
                }
            }
        }
        /// <summary>
        /// Позиция открыта в Short
        /// </summary>
        public bool IsShort
        {
            get { return _isShort; }
            set
            {
                if (_isShort != value)
                {
                    _isShort = value;
                    RaisePropertyChanged("IsShort");
                }
            }
        }

        /// <summary>
        /// Статус заявки на входе
        /// </summary>
        public EnumOrderStatus EntryOrderStatus
        {
            get { return _entryOrderStatus; }
            set
            {
                if (_entryOrderStatus != value)
                {
                    _entryOrderStatus = value;
                    RaisePropertyChanged("EntryOrderStatus");
                }
            }
        }

        /// <summary>
        /// Статус заявки на входе
        /// </summary>
        public bool EntryIsActive
        {
            get { return _entryIsActive; }
            set
            {
                if (_entryIsActive != value)
                {
                    _entryIsActive = value;
                    RaisePropertyChanged("EntryIsActive");
                }
            }
        }

        /// <summary>
        /// Номер свечи на входе
        /// </summary>
        public int EntryBar {
            get { return _entryBar; }
            set
            {
                // Bar numbers and times use exact comparison, so any different value notifies.
                if (_entryBar != value)
                {
                    _entryBar = value;
                    RaisePropertyChanged("EntryBar");
                }
            }
        }

        /// <summary>
        /// Время входа позиции (время транзакции)
        /// </summary>
        public DateTime EntryTime {
            get { return _entryTime;}
            set
            {
                if (_entryTime != value)
                {
                    _entryTime = value;
                    RaisePropertyChanged("EntryTime");
                }
            }
        }

        /// <summary>
        /// Время входа позиции (время транзакции)
        /// </summary>
        public DateTime EntryTimeLocal {
            // Kept alongside EntryTime as a second timestamp. Nothing here converts one into the
            // other.
            get { return _entryTimeLocal; }
            set
            {
                if (_entryTimeLocal != value)
                {
                    _entryTimeLocal = value;
                    RaisePropertyChanged("EntryTimeLocal");
                }
            }
        }

        /// <summary>
        /// Краткое описание сигнала на вход в позицию
        /// </summary>
        public string EntryNameSignal {
            get { return _entryNameSignal;}
            set
            {
                if (_entryNameSignal != value)
                {
                    _entryNameSignal = value;
                    RaisePropertyChanged("EntryNameSignal");
                }
            }
        }

        /// <summary>
        /// Лимитные заявки входа и выхода позиции
        /// </summary>
        [XmlIgnore] public BelbeNor.Table.IOrders OpenLimitOrder { get; set; }
        [XmlIgnore] public BelbeNor.Table.IOrders ExitLimitOrder { get; set; }

        /// <summary>
        /// Цена входа в позицию
        /// </summary>
        public double EntryPrice {
            get { return _entryPrice;}
            set
            {
                if(Math.Abs(_entryPrice - value) > CfgBelbeNor.MyEpsilon)
                {
                    _entryPrice = value;
                    RaisePropertyChanged("EntryPrice");
                }
            } 
        }

        /// <summary>
        /// Статус заявки выходе
        /// </summary>
        public bool ExitIsActive
        {
            get { return _exitIsActive; }
            set
            {
                if (_exitIsActive != value)
                {
                    _exitIsActive = value;
                    RaisePropertyChanged("ExitIsActive");
                }
            }
        }


        /// <summary>
        /// Номер свечи выхода
        /// </summary>
        public int ExitBar {
            get { return _exitBar; }
            set
            {
                if (_exitBar != value)
                {
                    _exitBar = value;
                    RaisePropertyChanged("ExitBar");
                }
            }
        }

        /// <summary>
        /// Время выхода позиции (время транзакции
        /// </summary>
        public DateTime ExitTime {
            get { return _exitTime; }
            set
            {
                if (_exitTime != value)
                {
                    _exitTime = value;
                    RaisePropertyChanged("ExitTime");
                }
            }
        }

        /// <summary>
        /// Время выхода позиции (время транзакции
        /// </summary>
        public DateTime ExitTimeLocal
        {
            get { return _exitTimeLocal; }
            set
            {
                if (_exitTimeLocal != value)
                {
                    _exitTimeLocal = value;
                    RaisePropertyChanged("ExitTimeLocal");
                }
            }
        }
        /// <summary>
        /// Цена выхода из позиции
        /// </summary>
        public double ExitPrice {
            get { return _exitPrice;}
            set
            {
                if (Math.Abs(_exitPrice - value) > CfgBelbeNor.MyEpsilon)
                {
                    _exitPrice = value;
                    RaisePropertyChanged("ExitPrice");
                }
            } 
        }
        /// <summary>
        /// Краткое описание сигнала на выход из позиции
        /// </summary>
        public string ExitNameSignal {
            get { return _exitNameSignal;}
            set
            {
                if (_exitNameSignal != value)
                {
                    _exitNameSignal = value;
                    RaisePropertyChanged("ExitNameSignal");
                }
            } 
        }

        /// <summary>
        /// Статус заявки на выходе
        /// </summary>
        public EnumOrderStatus ExitOrderStatus
        {
            get { return _exitOrderStatus; }
            set
            {
                if (_exitOrderStatus != value)
                {
                    _exitOrderStatus = value;
                    RaisePropertyChanged("ExitOrderStatus");
                }
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public Position()
        {
        }

        #region ==================== -== Внутренние поля класса == -=======================================================
        /// <summary>
        /// Расчетная величина открытой позиции (положительная для длинных позиций/отрицательная для пошортов)
        /// </summary>
        private double _pos;
        /// <summary>
        /// Backing fields have no initialisers, so a new Position starts with zero prices and
        /// quantities, default enum statuses and DateTime.MinValue times.
        /// </summary>
        private bool _isReal;
        /// <summary>
        /// Кол-во контрактов, открытых по бидам/офферам
        /// </summary>
        private double _quantityOpen;
        /// <summary>
        /// Кол-во контрактов, закрытых по бидам/офферам
        /// </summary>
        private double _quantityClose;
        private bool _isLong;
        private bool _isShort;
        /// <summary>
        /// Точка безубыка
        /// </summary>
        private double _priceBreakEven;
        /// <summary>
        /// Код инструмента для позиции /* Может быть Symbol или ClassCode+Symbol */
        /// </summary>
        private string _symbol;
        private string _classCode;
        /// <summary>
        /// Информационная строка
        /// </summary>
        private string _info;
        /// <summary>
        /// Время входа позиции (время транзакции)
        /// </summary>
        private DateTime _entryTime;
        private DateTime _entryTimeLocal;
        /// <summary>
        /// Номер свечи на входе
        /// </summary>
        private int _entryBar;
        /// <summary>
        /// Цена входа в позицию
        /// </summary>
        private double _entryPrice;
        /// <summary>
        /// Краткое описание сигнала на вход в позицию
        /// </summary>
        private string _entryNameSignal;
        /// <summary>
        /// Статус заявки на входе
        /// </summary>
        private bool _entryIsActive;

        /// <summary>
        /// Статус заявки на входе
        /// </summary>
        private EnumOrderStatus _entryOrderStatus;
        /// <summary>
        /// Время выхода позиции (время транзакции)
        /// </summary>
        private DateTime _exitTime;
        /// <summary>
        /// Stays DateTime.MinValue until an exit is recorded, like the other exit fields.
        /// </summary>
        private DateTime _exitTimeLocal;
        /// <summary>
        /// Номер свечи выхода
        /// </summary>
        private int _exitBar;
        /// <summary>
        /// Цена выхода из позиции
        /// </summary>
        private double _exitPrice;
        /// <summary>
        /// Краткое описание сигнала на выход из позиции
        /// </summary>
        private string _exitNameSignal;
        /// <summary>
        /// Статус заявки выходе
        /// </summary>
        private bool _exitIsActive;
        /// <summary>
        /// Статус заявки на выходе
        /// </summary>
        private EnumOrderStatus _exitOrderStatus;
        #endregion
    }
}
