/*
 * Holds the account-side state for one connection: securities, positions, money limits, orders,
 * stop orders, deals and account names, plus fields for candle downloads. Each list property
 * creates an empty list on its first read, so callers never receive null. Setters swap the whole
 * list and raise a change notification only when a different instance is assigned. Adding to or
 * removing from a list returned by a getter raises no notification.
 */
using Adapter.IbTws.Model;
using BelbeNor;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using BelbeNor.UserConnector;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Adapter.IbTws
{
    internal class DataIbTws : ViewModelBase
    {
        /// <summary>
        /// Has no initializer, so it stays null until assigned, unlike the list properties below.
        /// </summary>
        public List<ICandle> DownLoaderCandle;
        public int DownLoaderHisoricalInt { get; set; }
        public int DownLoaderHisoricalIntEnd { get; set; }

        /// <summary>
        /// Created with the object, so it is never null unless reassigned.
        /// </summary>
        public List<TerminalInfo> IbTwsItems = new List<TerminalInfo>(); 
        #region Items


        private List<ISecurity> _currentList;

        private List<IPositionSymbol> _positions;

        private List<IMoneyLimit> _moneyLimits;

        private List<IOrders> _ordersList;



        private List<IStop> _stopOrderList;


        private List<IDeals> _dealList;

        private List<string> _accountList;

        #endregion
        public DataIbTws(IbTwsClass ibTws)
        {

        }



        public List<string> AccountList
        {
            // The first read allocates and stores an empty list without raising a notification. If
            // null was assigned earlier, the next read creates a fresh list.
            get => _accountList ?? (_accountList = new List<string>());
            set
            {
                // The check compares references, so assigning the same instance after editing it
                // in place raises no notification; bindings learn of a change only when a new list
                // object is assigned.
                if (_accountList == value) return;
                _accountList = value;
                RaisePropertyChanged("AccountList");
            }
        }



        public List<IStop> StopOrderList
        {
            get => _stopOrderList ?? (_stopOrderList = new List<IStop>());
            set
            {
                if (_stopOrderList == value) return;
                _stopOrderList = value;
                RaisePropertyChanged("StopOrderList");
            }
        }

        public List<IDeals> DealList
        {
            get => _dealList ?? (_dealList = new List<IDeals>());
            set
            {
                if (_dealList == value) return;
                _dealList = value;
                RaisePropertyChanged("DealList");
            }
        }



        public List<IPositionSymbol> Positions
        {
            get => _positions ?? (_positions = new List<IPositionSymbol>());
            set
            {
                if (_positions == value) return;
                _positions = value;
                RaisePropertyChanged("Positions");
            }
        }

        public List<IMoneyLimit> MoneyLimits
        {
            get => _moneyLimits ?? (_moneyLimits = new List<IMoneyLimit>());
            set
            {
                if (_moneyLimits == value) return;
                _moneyLimits = value;
                RaisePropertyChanged("MoneyLimits");

            }
        }

        public List<IOrders> OrdersList
        {
            get => _ordersList ?? (_ordersList = new List<IOrders>());
            set
            {
                if (_ordersList == value) return;
                _ordersList = value;
                RaisePropertyChanged("OrdersList");
            }
        }


        public List<ISecurity> CurrentList
        {
            get => _currentList ?? (_currentList = new List<ISecurity>());
            set
            {
                if (_currentList == value) return;
                _currentList = value;
                RaisePropertyChanged("CurrentList");
            }
        }
    }
}
