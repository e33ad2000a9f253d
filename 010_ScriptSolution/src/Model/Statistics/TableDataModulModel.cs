/*
 * Gathers table data as bindable collections of securities, deals, orders, stops, money limits and
 * positions, plus the plain list AllCryptoSymbols. Each collection property is created lazily on
 * first read and announces only a replacement of the whole collection. Adding or removing items is
 * reported by ObservableCollection itself through its CollectionChanged event, not through this
 * class.
 */
using System.Collections.ObjectModel;
using BelbeNor;
using BelbeNor.Table;

namespace ScriptSolution.Model.Statistics
{
    public class TableDataModulModel : ViewModelBase
    {
        private ObservableCollection<IMoneyLimit> _moneyLimits;

        private ObservableCollection<IPositionSymbol> _positions;

        private ObservableCollection<ISecurity> _securuties;
        private ObservableCollection<IDeals> _deals;
        private ObservableCollection<IOrders> _orders;
        private ObservableCollection<IStop> _stops;

        /// <summary>
        /// A public field, not a property: it starts as an empty List created with the object and
        /// raises no change notification. Any caller can replace it, including with null.
        /// </summary>
        public System.Collections.Generic.List<ISecurity> AllCryptoSymbols = new System.Collections.Generic.List<ISecurity>();

        public ObservableCollection<ISecurity> Securuties 
        {
            // The ?? pattern creates and caches an empty collection on first read, so the getter
            // never returns null. Assigning null is accepted, and the next read then makes a new
            // empty collection without raising PropertyChanged. The setter compares references, so
            // a different collection with the same items still counts as a change; the other
            // collection properties work the same way.
            get => _securuties ?? (_securuties = new ObservableCollection<ISecurity>());
            set
            {
                if (_securuties != value)
                {
                    _securuties = value;
                    RaisePropertyChanged(nameof(Securuties));
                }
            } 
        }

        public ObservableCollection<IDeals> Deals
        {
            get => _deals ?? (_deals = new ObservableCollection<IDeals>());
            set
            {
                if (_deals != value)
                {
                    _deals = value;
                    RaisePropertyChanged(nameof(Deals));
                }
            }
        }

        public ObservableCollection<IOrders> Orders
        {
            get => _orders ?? (_orders = new ObservableCollection<IOrders>());
            set
            {
                if (_orders != value)
                {
                    _orders = value;
                    RaisePropertyChanged(nameof(Orders));
                }
            }
        }

        public ObservableCollection<IStop> Stops
        {
            get => _stops ?? (_stops = new ObservableCollection<IStop>());
            set
            {
                if (_stops != value)
                {
                    _stops = value;
                    RaisePropertyChanged(nameof(Stops));
                }
            }
        }

        public ObservableCollection<IMoneyLimit> MoneyLimits
        {
            get => _moneyLimits ?? (_moneyLimits = new ObservableCollection<IMoneyLimit>());
            set
            {
                if (_moneyLimits != value)
                {
                    _moneyLimits = value;
                    RaisePropertyChanged(nameof(MoneyLimits));
                }
            }
        }

        public ObservableCollection<IPositionSymbol> Positions
        {
            get => _positions ?? (_positions = new ObservableCollection<IPositionSymbol>());
            set
            {
                if (_positions != value)
                {
                    _positions = value;
                    RaisePropertyChanged(nameof(Positions));
                }
            }
        }
    }
}
