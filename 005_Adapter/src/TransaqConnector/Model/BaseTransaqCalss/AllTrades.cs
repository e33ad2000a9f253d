/*
 * Holds one anonymous trade from the trade feed as a set of properties, each backed by a private
 * field and reporting changes by name. Every setter compares the new value with the stored one and
 * returns early when they are equal. Otherwise it stores the value and calls RaisePropertyChanged,
 * so subscribers to PropertyChanged only hear about real changes. Data.AllTrade keeps these
 * objects in an observable collection for display.
 */
using System;
using System.ComponentModel;

namespace Adapter.TransaqConnector.Model.BaseTransaqCalss
{
    public class AllTrades
    {
        /// <summary>
        /// Уникальный id инструмента
        /// </summary>
        private int _secid;
        /// <summary>
        /// Код инструмента на бирже
        /// </summary>
        private string _seccode;
        /// <summary>
        /// Номер сделки
        /// </summary>
        private long _tradeno;
        /// <summary>
        /// Время сделки
        /// </summary>
        private DateTime _time;
        /// <summary>
        /// Режим торгов
        /// </summary>
        private string _board;
        /// <summary>
        /// Цена сделки (для некоторых инструментов - 0 означает рыночную цену)
        /// </summary>
        private double _price;
        /// <summary>
        /// Количество
        /// </summary>
        private int _quantity;
        /// <summary>
        /// Направления сделки b = buy, s = sell
        /// </summary>
        private string _buysell;
        /// <summary>
        /// оIОткрытый интерес (только для срочного рынка)
        /// </summary>
        private int _openIterest;
        /// <summary>
        /// период: О - открытие, N - торги, С - закрытие, Р - перерыв, Е - закрытие1  
        /// </summary>
        private string _period;

        public int Secid
        {
            get { return _secid; }
            set
            {
                // Returning early on an equal value keeps repeated writes of the same trade data
                // from raising PropertyChanged again.
                if (_secid == value) return; 
                _secid = value;
                RaisePropertyChanged(nameof(Secid));
            }
        }

        public string Seccode
        {
            get { return _seccode; }
            set
            {
                // String == compares by value, so assigning an equal string, or null over null,
                // raises no event.
                if (_seccode == value) return; 
                _seccode = value;
                RaisePropertyChanged(nameof(Seccode));
            }
        }

        public long Tradeno
        {
            get { return _tradeno; }
            set
            {
                if (_tradeno == value) return; 
                _tradeno = value;
                RaisePropertyChanged(nameof(Tradeno));
            }
        }

        /// <summary>
        /// The property is named TimeDeal although its backing field is _time, and TimeDeal is the
        /// name passed to RaisePropertyChanged, so listeners must watch for that name.
        /// </summary>
        public DateTime TimeDeal
        {
            get { return _time; }
            set
            {
                if (_time == value) return; 
                _time = value;
                RaisePropertyChanged(nameof(TimeDeal));
            }
        }

        public string Board
        {
            get { return _board; }
            set
            {
                if (_board == value) return; 
                _board = value;
                RaisePropertyChanged(nameof(Board));
            }
        }

        public double Price
        {
            get { return _price; }
            set
            {
                // Exact double equality: a price that differs only by rounding noise counts as a
                // change and raises the event.
                if (_price == value) return; 
                _price = value;
                RaisePropertyChanged(nameof(Price));
            }
        }

        public int Quantity
        {
            get { return _quantity; }
            set
            {
                if (_quantity == value) return; 
                _quantity = value;
                RaisePropertyChanged(nameof(Quantity));
            }
        }

        public string Buysell
        {
            get { return _buysell; }
            set
            {
                if (_buysell == value) return; 
                _buysell = value;
                RaisePropertyChanged(nameof(Buysell));
            }
        }

        public int OpenIterest
        {
            get { return _openIterest; }
            set
            {
                if (_openIterest == value) return;
                _openIterest = value;
                RaisePropertyChanged(nameof(OpenIterest));
            }
        }

        public string Period
        {
            get { return _period; }
            set
            {
                if (_period == value) return; 
                _period = value;
                RaisePropertyChanged(nameof(Period));
            }
        }


        public event PropertyChangedEventHandler PropertyChanged; 
        /// <summary>
        /// Each setter calls this after the field is updated, so a handler that reads the property
        /// already sees the new value.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName) 
        { 
            // Reading the event into a local first means a handler removed on another thread
            // between the check and the call cannot cause a null dereference.
            var handler = PropertyChanged; 
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
