using System.Collections.Generic;
using BelbeNor.Table;
using PRIVALIN.Resources;
using System.Collections.ObjectModel;

namespace ScriptSolution.Model.Statistics
{
    /// <summary>
    /// Класс данных для отображения в таблицах
    /// </summary>
    public class TableDataModel : BelbeNor.ViewModelBase
    {
        /// <summary>
        /// Все крипто-инструменты. Нужно для определения цены последней сделки
        /// </summary>
        public List<ISecurity> AllCryptoSymbols = new List<ISecurity>();

        /// <summary>
        /// коллекция с тикерами, отображаемыми на вкладке инструментов
        /// </summary>
        public ObservableCollection<ISecurity> Securuties
        { get { return _securuties; } set { if (_securuties != value) { _securuties = value; RaisePropertyChanged(nameof(Securuties)); } } }
        /// <summary>
        /// Replacing the whole collection raises PropertyChanged. Adding or removing items is
        /// reported by the ObservableCollection itself. The field starts as null until it is
        /// assigned.
        /// </summary>
        private ObservableCollection<ISecurity> _securuties;

        /// <summary>
        /// Денежные лимиты
        /// </summary>
        public IMoneyLimit MoneyLimits { get { return _moneyLimits; } set { if (_moneyLimits != value) { _moneyLimits = value; RaisePropertyChanged(nameof(MoneyLimits)); } } }
        /// <summary>
        /// Reference comparison: assigning the same instance again raises nothing, even if its
        /// contents have changed.
        /// </summary>
        private IMoneyLimit _moneyLimits;
        /// <summary>
        /// Позиции по бумагам
        /// </summary>
        public IPositionSymbol Positions { get { return _positions; } set { if (_positions != value) { _positions = value; RaisePropertyChanged(nameof(Positions)); } } }
        /// <summary>
        /// Starts as null, so readers must handle a missing positions object until one is assigned.
        /// </summary>
        private IPositionSymbol _positions;


    }
}
