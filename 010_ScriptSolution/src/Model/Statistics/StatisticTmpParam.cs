using System;
using BelbeNor; //ViewModelBase
using BelbeNor.Config;

namespace ScriptSolution.Model.Statistics
{
    /// <summary>
    /// Plain holder with no change notification. Running counters kept between deals must be reset
    /// by the caller when a new collection period starts.
    /// </summary>
    public class StatisticTmpParam
    {
        /// <summary> Время по которому собирается статистика - стартовые настройки
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary> Тек счетчик непрерывных прибыльных сделок
        /// </summary>
        public int CurProfitSeriesDeal { get; set; }

        /// <summary> Тек счетчик непрерывных убыточных сделок
        /// </summary>
        public int CurLossSeriesDeal { get; set; }

        /// <summary> Кол-во контрактов или акций в прибыльных сделках
        /// </summary>
        public double ProfitPriceQty { get; set; }

        /// <summary> Кол-во контрактов или акций в убыточных сделках
        /// </summary>
        public double LossPriceQty { get; set; }

        /// <summary>
        /// Auto-properties with no notification; the meaning of each value is set by the code that
        /// fills it.
        /// </summary>
        public double MaxProfit { get; set; }

        public double MaxProfitPercents { get; set; }

        public double EquityProfitPercents { get; set; }
    }
}
