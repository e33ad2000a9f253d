using System;
using BelbeNor; //ViewModelBase
using BelbeNor.Config;

namespace ScriptSolution.Model.Statistics
{
    /// <summary>
    /// Детальная статистика по роботам + портфелям
    /// </summary>
    public class StatisticRobotsDetailModel : ViewModelBase
    {
        /// <summary>
        /// Кол-во роботов
        /// </summary>
        public int CountRobots { get { return _countRobots; } set { if (_countRobots != value) { _countRobots = value; RaisePropertyChanged(nameof(CountRobots)); } } }
        /// <summary>
        /// Integer counters compare exactly, so every different value is stored and announced.
        /// </summary>
        private int _countRobots;



        /// <summary>
        /// Прибыль по всем роботам
        /// </summary>
        public double ProfitLoss { get { return _profitLoss; } set { if (Math.Abs(_profitLoss - value) > 1e-07) { _profitLoss = value; RaisePropertyChanged(nameof(ProfitLoss)); } } }
        private double _profitLoss;

        /// <summary>
        /// Реальная прибыль по всем роботам
        /// </summary>
        public double ProfitLossReal { get { return _profitLossReal; } set { if (Math.Abs(_profitLossReal - value) > 1e-07) { _profitLossReal = value; RaisePropertyChanged(nameof(ProfitLossReal)); } } }
        private double _profitLossReal;



        /// <summary>
        /// Кол-во инструментов в работе
        /// </summary>
        public int UseRobots
        { get { return _useRobots; }
            set { if (_useRobots != value) {
                    _useRobots = value;
                    RaisePropertyChanged(nameof(UseRobots));
                }
            }
        }
        private int _useRobots;

        

        /// <summary>
        /// Кол-во сделок
        /// </summary>
        public int Trades { get { return _trades; } set { if (_trades != value) { _trades = value; RaisePropertyChanged(nameof(Trades)); } } }
        private int _trades;
        

        /// <summary>
        /// Кол-во прибыльных сделок
        /// </summary>
        public double ProfitTrades { get { return _profitTrades; } set { if (Math.Abs(_profitTrades - value) > 1e-07) { _profitTrades = value; RaisePropertyChanged(nameof(ProfitTrades)); } } }
        private double _profitTrades;

    }
}
