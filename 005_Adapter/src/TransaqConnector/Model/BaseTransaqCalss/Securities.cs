/*
 * Holds one instrument's descriptive fields as mutable properties and reports each real change
 * through PropertyChanged. Each setter compares the incoming value with the stored one, assigns
 * it, and then raises the event with the property's name. Assigning an equal value is therefore
 * silent. The event is the only state the class shares with its listeners, and properties can be
 * set in any order.
 */
using System.ComponentModel;

namespace Adapter.TransaqConnector.Model.BaseTransaqCalss
{
    /// <summary>
    /// Класс инструмента.
    /// </summary>
    public class Securities : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields start at the type defaults (zero, false, or null for the strings) and
        /// change only through the matching setters, so each change is announced.
        /// </summary>
        private int _secid;
        private bool _active;
        private string _seccode;
        private string _board;
        private int _market;
        private string _shortname;
        private int _decimals;
        private double _minstep;
        private int _lotsize;
        private double _pointCost;
        private string _usecredit;
        private string _buyMarket;
        private string _nosplit;
        private string _immocancel;
        private string _cancelBalance;
        private string _secType;

        #region Getters & Setters

        public int Secid
        {
            get => _secid;
            set
            {
                // The guard keeps redundant assignments from notifying: setting Secid to 5 twice
                // raises PropertyChanged once, on the first assignment only.
                if (_secid != value)
                {
                    _secid = value;
                    // Raised after the field is written, so a handler that reads Secid sees the
                    // new value; nameof keeps the event's name in step with a property rename.
                    RaisePropertyChanged(nameof(Secid));
                }
            }
        }

        public bool Active
        {
            get => _active;
            set
            {
                if (_active != value)
                {
                    _active = value;
                    RaisePropertyChanged(nameof(Active));
                }
            }
        }

        public string Seccode
        {
            get => _seccode;
            set
            {
                // String inequality compares contents, so assigning a different instance holding
                // the same text raises nothing, while null to non-null, or the reverse, counts as
                // a change.
                if (_seccode != value)
                {
                    _seccode = value;
                    RaisePropertyChanged(nameof(Seccode));
                }
            }
        }

        public string Board
        {
            get => _board;
            set
            {
                if (_board != value)
                {
                    _board = value;
                    RaisePropertyChanged(nameof(Board));
                }
            }
        }

        public int Market
        {
            get => _market;
            set
            {
                if (_market != value)
                {
                    _market = value;
                    RaisePropertyChanged(nameof(Market));
                }
            }
        }

        public string Shortname
        {
            get => _shortname;
            set
            {
                if (_shortname != value)
                {
                    _shortname = value;
                    RaisePropertyChanged(nameof(Shortname));
                }
            }
        }

        public int Decimals
        {
            get => _decimals;
            set
            {
                if (_decimals != value)
                {
                    _decimals = value;
                    RaisePropertyChanged(nameof(Decimals));
                }
            }
        }

        public double Minstep
        {
            get => _minstep;
            set
            {
                // Doubles are compared exactly with no tolerance, so any bit-level difference
                // raises the event; NaN never equals itself, so assigning NaN raises it on every
                // assignment, even when NaN is already stored.
                if (_minstep != value)
                {
                    _minstep = value;
                    RaisePropertyChanged(nameof(Minstep));
                }
            }
        }

        public int Lotsize
        {
            get => _lotsize;
            set
            {
                if (_lotsize != value)
                {
                    _lotsize = value;
                    RaisePropertyChanged(nameof(Lotsize));
                }
            }
        }

        public double PointCost
        {
            get => _pointCost;
            set
            {
                if (_pointCost != value)
                {
                    _pointCost = value;
                    RaisePropertyChanged(nameof(PointCost));
                }
            }
        }

        public string Usecredit
        {
            get => _usecredit;
            set
            {
                if (_usecredit != value)
                {
                    _usecredit = value;
                    RaisePropertyChanged(nameof(Usecredit));
                }
            }
        }

        public string BuyMarket
        {
            get => _buyMarket;
            set
            {
                if (_buyMarket != value)
                {
                    _buyMarket = value;
                    RaisePropertyChanged(nameof(BuyMarket));
                }
            }
        }

        public string Nosplit
        {
            get => _nosplit;
            set
            {
                if (_nosplit != value)
                {
                    _nosplit = value;
                    RaisePropertyChanged(nameof(Nosplit));
                }
            }
        }

        public string Immocancel
        {
            get => _immocancel;
            set
            {
                if (_immocancel != value)
                {
                    _immocancel = value;
                    RaisePropertyChanged(nameof(Immocancel));
                }
            }
        }

        public string CancelBalance
        {
            get => _cancelBalance;
            set
            {
                if (_cancelBalance != value)
                {
                    _cancelBalance = value;
                    RaisePropertyChanged(nameof(CancelBalance));
                }
            }
        }

        public string SecType
        {
            get => _secType;
            set
            {
                if (_secType != value)
                {
                    _secType = value;
                    RaisePropertyChanged(nameof(SecType));
                }
            }
        }

        #endregion

        /// <summary>
        /// Nullable because it stays null until a listener subscribes.
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Protected so a derived class can announce changes of its own properties through the same
        /// event.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            // The null-conditional call reads the delegate once, so with no subscribers it does
            // nothing, and a handler removed meanwhile cannot cause a null dereference between
            // check and call.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
