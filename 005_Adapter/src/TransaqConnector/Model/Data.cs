/*
 * Keeps the in-memory state of one Transaq connection: lists of ticks, securities, orders, deals,
 * stop orders, positions and money limits, plus observable collections of client accounts,
 * quotations and anonymous trades for display. The list properties create an empty list on first
 * read and raise PropertyChanged only when a different list object is assigned, so adding or
 * removing items raises nothing. The constructor stores the owning TransaqConnectorClass, which
 * Transaq_Reflect reads for connection flags, the item list and the monitor that posts status
 * text. The lookup helpers turn client accounts and the market dictionary into plain string lists.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Adapter.TransaqConnector.Model.BaseTransaqCalss;
using BelbeNor;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;

namespace Adapter.TransaqConnector.Model
{
    public class Data : ViewModelBase
    {
        private List<ITick> _tickList;

        private List<ISecurity> _currentParamModelTrConList;
        // Подписка на новый инструмент
        public bool SendDownLoaderHistory = false;

        // Таймфреймы
        public Candles CandlesDd = new Candles();

        public List<ISecurity> CurrentParamModelTrConList
        {
            // Lazy creation means this getter never returns null; if null is assigned, the next
            // read creates a fresh empty list without raising PropertyChanged.
            get { return _currentParamModelTrConList ?? (_currentParamModelTrConList = new List<ISecurity>()); }
            set
            {
                // Lists are compared by reference: assigning the same instance again is ignored,
                // and changes to a list's contents are never reported.
                if (_currentParamModelTrConList == value) return; 
                _currentParamModelTrConList = value;
                RaisePropertyChanged(nameof(CurrentParamModelTrConList));
            }
        }

        private List<IOrders> _ordersList;
        private List<IDeals> _dealsList;
        private List<IStop> _stopsList;
        private List<IPositionSymbol> _positions;
        private List<IMoneyLimit> _moneyLimits;

        /// <summary>
        /// Owning connector, set once in the constructor and read by Transaq_Reflect.
        /// </summary>
        private TransaqConnectorClass _trCon;

        public List<IPositionSymbol> Positions
        {
            get { return _positions ?? (_positions = new List<IPositionSymbol>()); }
            set
            {
                if (_positions != value)
                {
                    _positions = value;
                    RaisePropertyChanged("Positions");
                }
            }
        }

        public List<IMoneyLimit> MoneyLimits
        {
            get
            {
                if (_moneyLimits == null)
                {
                    _moneyLimits = new List<IMoneyLimit>();
                }
                return _moneyLimits;
            }
            set
            {
                if (_moneyLimits != value)
                {
                    _moneyLimits = value;
                    RaisePropertyChanged(nameof(MoneyLimits));
                }
            }
        }
        public List<IDeals> DealsList
        {
            get { return _dealsList ?? (_dealsList = new List<IDeals>()); }
            set
            {
                if (_dealsList != value)
                {
                    _dealsList = value;
                    RaisePropertyChanged(nameof(DealsList));
                }
            }
        }

        public List<IStop> StopsList
        {
            get { return _stopsList ?? (_stopsList=new List<IStop>()); }
            set
            {
                if (_stopsList != value)
                {
                    _stopsList = value;
                    RaisePropertyChanged(nameof(StopsList));  
                }
            }
        }
        public List<IOrders> OrdersList
        {
            get
            {
                return _ordersList ?? (_ordersList = new List<IOrders>());
            }
            set
            {
                if (_ordersList != value)
                {
                    _ordersList = value;
                    RaisePropertyChanged(nameof(OrdersList));
                }
            }
        }


        public List<ITick> TickList
        {
            get { return _tickList ?? (_tickList = new List<ITick>()); }
            set
            {
                if (_tickList != value)
                {
                    _tickList = value;
                    RaisePropertyChanged(nameof(TickList));
                }
            }
        }


        /// <summary>
        /// Коллекция клиентских счетов
        /// </summary>
        public ObservableCollection<ClientAccount> ClietnAccountsList = new ObservableCollection<ClientAccount>();
        
        /// <summary>
        /// Коллекция котировок для визуально отображения из таблицы Quotations
        /// </summary>
        public ObservableCollection<Quotations> QuotationsList = new ObservableCollection<Quotations>();

        /// <summary>
        /// Коллекция обезличенных сделок для визуально отображения
        /// </summary>
        public ObservableCollection<AllTrades> AllTrade = new ObservableCollection<AllTrades>();

        /// <summary>
        /// Коллекция торговых счетов
        /// </summary>
        public List<TrConItem> TrConItemslist = new List<TrConItem>();

        /// <summary>
        /// Команды для транзака
        /// </summary>
        public TransaqCommands TransaqCommand = new TransaqCommands();

        /// <summary>
        /// Поля площадок таблица (Id поля, Название площадки)
        /// </summary>
        public Dictionary<int,string> DictionaryMarkets = new Dictionary<int,string>();

        public Dictionary<int, string> DictionaryTimeFrame = new Dictionary<int, string>();

        public Data(TransaqConnectorClass trCon)
        {
            _trCon = trCon;
        }

        /// <summary>
        /// Returns true only while the connector's BConnected flag is set. When not connected it
        /// returns false, and if any item in the connector's DataProvider item list has IsUse set,
        /// it also posts a connecting or disconnecting status text through BaseMon.
        /// </summary>
        public bool Transaq_Reflect()
        {
            bool Reflect = false;
            string mes = "";

            if (_trCon.BConnected)
            {
                Reflect = true;
            }
            else
            {
                // признак наличия хотя бы одного частника на отобраение строки состояния
                bool flag_part = false;
                // The loop does not stop at the first match; it only records whether any item has
                // IsUse set.
                foreach (TrConItem Part in _trCon.DataProvider.TrConItemslist)
                {
                    if (Part.IsUse)
                    {
                        flag_part = true;
                    }
                }

                if (flag_part)
                {
                    if (_trCon.BConnecting)
                    {
                        mes = "Подключение к серверу...";
                    }
                    // Checked after the connecting flag, so when both flags are set the
                    // disconnecting text replaces the connecting one.
                    if (_trCon.BDisconnecting)
                    {
                        mes = "Отключение от сервера...";
                    }
                }
            }

            // An empty message means the connector is connected, no item is in use, or neither
            // flag is set; in all these cases nothing is posted.
            if (mes.Length > 0)
            {
                _trCon.BaseMon.Raise_OnSomething(mes, false);
            }

            return Reflect;
        }

        /// <summary>
        /// Получить все клиентские торговые коды
        /// </summary>
        /// <returns>Коллекция кодов</returns>
        public List<string> GetClientCode()
        {
            // Returns the ID of each client account in collection order; an empty collection gives
            // an empty list, never null.
            List<string> answerList = new List<string>();
            if (ClietnAccountsList.Count > 0)
            {
                foreach (ClientAccount dictionaryMarket in ClietnAccountsList)
                {
                    answerList.Add(dictionaryMarket.ID);
                }
            }
            return answerList;
        }

        /// <summary>
        /// Получить торговые площадки
        /// </summary>
        /// <returns>Коллекция площадок</returns>
        public List<string> GetMarkets()
        {
            // Values come out in the dictionary's enumeration order, not sorted by market id, and
            // an empty dictionary gives an empty list.
            List<string> answerList = new List<string>();
            if (DictionaryMarkets.Count > 0)
            {
                foreach (KeyValuePair<int, string> dictionaryMarket in DictionaryMarkets)
                {
                    answerList.Add(dictionaryMarket.Value);
                }
            }
            return answerList;
        }

        /// <summary>
        /// Finds the market name for an id by scanning every entry; an unknown id or an empty
        /// dictionary yields an empty string rather than an exception. Because dictionary keys are
        /// unique, at most one entry can match. For example, with entries {1: A, 4: B},
        /// GetMarket(4) returns B and GetMarket(7) returns "".
        /// </summary>
        public string GetMarket(int key)
        {
            string answ = "";
            if (DictionaryMarkets.Count > 0)
            {
                foreach (KeyValuePair<int, string> dictionaryMarket in DictionaryMarkets)
                {
                    if (dictionaryMarket.Key == key)
                    {
                        answ = dictionaryMarket.Value;
                    }
                }
            }
            return answ;
        }
    }
}
