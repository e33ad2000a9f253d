using ScriptSolution.Model.Interfaces;
using BelbeNor;
using BelbeNor.Config;
using System;
using System.Collections.Generic;

namespace ScriptSolution.Model
{
    /// <summary>
    /// Series for one chart plot. Every list getter creates an empty list on first read, so callers
    /// never see null; assigning a new list raises a change notification, while adding to an
    /// existing list does not.
    /// </summary>
    public class CollectionForCalculation:ViewModelBase
    {
        /// <summary>
        /// Public field, not a property, so writes to it raise no change notification.
        /// </summary>
        public int LastTripsUpdate;
        /// <summary>
        /// Название колекции для отображения на графике
        /// </summary>
        public string NameCol { get; set; }
        /// <summary>
        /// Если колекция будет отображаться на другие панели, 
        /// здесь записать название дополнительной панели, необходимо для позиционирования
        /// </summary>
        public string NameAddPanel { get; set; }
        private List<Collection> _collectionDouble;
        /// <summary>
        /// Если разница в данных во времени то необхадимо указать здесь 
        /// </summary>
        public List<Collection> CollectionDouble
        {
              // Reading the property already creates and stores the empty list, so a later
              // assignment of a different list still counts as a change.
              get { return _collectionDouble ?? (_collectionDouble = new List<Collection>()); }
            set
            {
                // Compares references only: assigning the same list after editing it raises
                // nothing, so assign a new list to force a refresh.
                if (_collectionDouble != value)
                {
                    _collectionDouble = value;
                    RaisePropertyChanged(nameof(CollectionDouble));
                }
            }
        }

        private List<double> _colPrice;
        /// <summary>
        /// Когда данные которые мы получили соотносятся к каждой свече один к одному,
        /// здесь указываются эти данные
        /// </summary>
        public List<double> ColPrice
        {
            get { return _colPrice ?? (_colPrice = new List<double>()); }
            set { 
                if (_colPrice != value)
                {
                    _colPrice = value;
                    RaisePropertyChanged(nameof(ColPrice));
                }
            }
        }

        private List<int> _colPriceInt;
        /// <summary>
        /// Только для int
        /// </summary>
        public List<int> ColPriceInt
        {
            get { return _colPriceInt ?? (_colPriceInt = new List<int>()); }
            set { 
                if (_colPriceInt != value)
                {
                    _colPriceInt = value;
                    RaisePropertyChanged(nameof(ColPriceInt));  
                }
            }
        }
        private List<RangeBarCol> _rangeBarCol;
        /// <summary>
        /// Для отображения скользящего кластерного объема
        /// </summary>
        public List<RangeBarCol> RangeBarCol
        {
            get { return _rangeBarCol ?? (_rangeBarCol = new List<RangeBarCol>()); }
            set { 
                if (_rangeBarCol != value)
                {
                    _rangeBarCol = value;
                    RaisePropertyChanged(nameof(RangeBarCol));
                }
            }
        }
        /// <summary>
        /// УНикальный номер
        /// </summary>
        public string NameColForGrafik { get; set; }
        public System.Drawing.Color ColorLine { get; set; }
        public int Width { get; set; }
        /// <summary>
        /// Плозрачность, не актуально
        /// </summary>
        public byte Transparency { get; set; }
        public string TypeLine { get; set; }
        /// <summary>
        /// Как глубоко нам нужны данные, чем глубже тем дольше загрузка
        /// </summary>
        public int DeepUpdate { get; set; }
        /// <summary>
        /// Отображать на графике как точки или как линию
        /// </summary>
        public bool IsPlotSeries { get; set; }
        /// <summary>
        /// 0 - панель не добавлять, то номер дополнительной панели
        /// </summary>
        public int NumberPanel { get; set; }
        /// <summary>
        /// Свернуть панель, нажимая +
        /// </summary>
        public bool IsDefaultCollapse { get; set; }
        /// <summary>
        /// Если это линия то необходимо указывать нужна ли горизонтальная линия для пробития
        /// </summary>
        public double HorizontalPlotLine { get; set; }

        private IFinInfoInstrument _finInfoPlotCandle;
        public IFinInfoInstrument FinInfoPlotCandle
        {
            // First read creates a default instrument, so plotting code can read it without a null
            // check.
            get { return _finInfoPlotCandle ?? (_finInfoPlotCandle = new ScriptSolution.Data.FinInfoInstrument()); }
            set
            {
                if (_finInfoPlotCandle != value)
                {
                    _finInfoPlotCandle = value;
                    RaisePropertyChanged(nameof(FinInfoPlotCandle));
                }
            }
        }

        /// <summary>
        /// Nested lists: each inner list is one set of profit levels, and both levels start empty.
        /// </summary>
        private List<List<double>> _listProfits;
        /// <summary>
        /// Список профитов
        /// </summary>
        public List<List<double>> ListProfits
        {
            get { return _listProfits ?? (_listProfits = new List<List<double>>()); }
            set
            {
                if (_listProfits != value)
                {
                    _listProfits = value;
                    RaisePropertyChanged(nameof(ListProfits));
                }
            }
        }
        private List<List<double>> _listStops;
        /// <summary>
        /// Список стопов
        /// </summary>
        public List<List<double>> ListStops
        {
            get { return _listStops ?? (_listStops = new List<List<double>>()); }
            set
            {
                if (_listStops != value)
                {
                    _listStops = value;
                    RaisePropertyChanged(nameof(ListStops));
                }
            }
        }
        /// <summary>
        /// BarNumbers, Open, Close, High and Low are separate lists; a candle is read by taking the
        /// same index in each, so they have to be kept the same length.
        /// </summary>
        private List<int> _barNumbers;
        /// <summary>
        /// Для построения свечей
        /// </summary>
        public List<int> BarNumbers
        {
            get { return _barNumbers ?? (_barNumbers = new List<int>()); }
            set {
                if (_barNumbers != value)
                {
                    _barNumbers = value;
                    RaisePropertyChanged(nameof(BarNumbers));
                }
            }
        }
        private List<double> _open;
        /// <summary>
        /// Для построения свечей
        /// </summary>
        public List<double> Open
        {
            get { return _open ?? (_open = new List<double>()); }
            set { 
                if (_open != value)
                {
                    _open = value;
                    RaisePropertyChanged(nameof(Open));
                }
            }
        }

        private List<double> _close;
        /// <summary>
        /// Для построения свечей
        /// </summary>
        public List<double> Close
        {
            get { return _close ?? (_close = new List<double>()); }
            set { 
                if (_close != value)
                {
                    _close = value;
                    RaisePropertyChanged(nameof(Close));
                }
            }
        }

        private List<double> _high;
        /// <summary>
        /// Для построения свечей
        /// </summary>
        public List<double> High
        {
            get { return _high ?? (_high = new List<double>()); }
            set { if (_high != value)
                {
                    _high = value;
                    RaisePropertyChanged(nameof(High));
                }
            }
        }
        private List<double> _low;
        /// <summary>
        /// Для построения свечей
        /// </summary>
        public List<double> Low
        {
            get { return _low ?? (_low = new List<double>()); }
            set 
            {
                if (_low != value)
                {
                    _low = value;
                    RaisePropertyChanged(nameof(Low));
                }
            }
        }
        /// <summary>
        /// Необходимо добавлять колекцию если пользователь удаляет, 
        /// Актуально для колекций запущенных через зависимости
        /// </summary>
        public bool IsAdd { get; set; }
    }

    /// <summary>
    /// Plain data with no notification; used for values that are not one-to-one with candles.
    /// </summary>
    public class Collection
    {
        /// <summary>
        /// Номер свечи
        /// </summary>
        public int NumberSecond { get; set; }
        /// <summary>
        /// Цена по которой вычислилась дельта
        /// </summary>
        public double Price { get; set; }
        /// <summary>
        /// Значение 
        /// </summary>
        public double LastSum { get; set; }
    }

    /// <summary>
    /// Notifies on each change so a bound cluster bar redraws.
    /// </summary>
    public class RangeBarCol:ViewModelBase
    {
        private int _numberBar;
        /// <summary>
        /// Номер свечи
        /// </summary>
        public int NumberBar { get { return _numberBar; } 
            set { if (_numberBar!=value)
                {
                    _numberBar = value;
                    RaisePropertyChanged(nameof(NumberBar));
                }
            
            } 
        }

        private double _pricePoint1;
        /// <summary>
        /// Цена котировки, необходимо кластерный объем строить по котировкам 
        /// </summary>
        public double PricePoint1
        {
            get { return _pricePoint1; }
            set {
                // Changes smaller than CfgBelbeNor.MyEpsilon are ignored, so tiny price jitter
                // neither updates the value nor raises an event.
                if (Math.Abs(_pricePoint1 - value) > CfgBelbeNor.MyEpsilon)
                {
                    _pricePoint1 = value;
                    RaisePropertyChanged(nameof(PricePoint1));
                }
            }
        }
        private double _pricePoint2;
        /// <summary>
        /// Цена котировки, необходимо кластерный объем строить по котировкам 
        /// </summary>
        public double PricePoint2
        {
            get { return _pricePoint2; }
            set { if (Math.Abs(_pricePoint2 - value) > CfgBelbeNor.MyEpsilon)
                {
                    _pricePoint2 = value;
                    RaisePropertyChanged(nameof(PricePoint2));
                }
            }
        }

        /// <summary>
        /// The field name begins with a Cyrillic letter, so searching for the Latin spelling will
        /// not find it.
        /// </summary>
        private System.Drawing.Color _сolorRangeBar;
        /// <summary>
        /// цвет свечки
        /// </summary>
        public System.Drawing.Color ColorRangeBar
        {
            get { return _сolorRangeBar; }
            set {
                if (_сolorRangeBar!=value)
                {
                    _сolorRangeBar = value;
                    RaisePropertyChanged(nameof(ColorRangeBar));
                }
            }
        }
    }
}
