using System.Collections.Generic;
using BelbeNor;
using BelbeNor.Table;

namespace Adapter
{
    /// <summary>
    /// Собственные таблицы терминала: текущие параметры, заявки, стоп-заявки, сделки, позиции и
    /// денежные лимиты, полученные от этого терминала.
    /// </summary>
    public class BaseTableTerminal
    {
        public List<ISecurity> CurrentParamModelList { get; set; } = new List<ISecurity>();
        public List<IOrders> OrdersList { get; set; } = new List<IOrders>();
        public List<IStop> StopsList { get; set; } = new List<IStop>();
        public List<IDeals> DealsList { get; set; } = new List<IDeals>();
        public List<IPositionSymbol> Positions { get; set; } = new List<IPositionSymbol>();
        public List<IMoneyLimit> MoneyLimits { get; set; } = new List<IMoneyLimit>();
    }
}
