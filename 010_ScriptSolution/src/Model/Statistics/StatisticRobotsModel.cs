/*
 * Groups two StatisticRobotsDetailModel instances, one for real trading and one for the paper
 * account, each created on first read so that neither getter returns null.
 */
using BelbeNor;

namespace ScriptSolution.Model.Statistics
{
    /// <summary>
    /// Статистка робота
    /// </summary>
    public class StatisticRobotsModel : ViewModelBase
    {
        /// <summary>
        /// Реальная статистика
        /// </summary>
        public StatisticRobotsDetailModel RealStatistic
        { get { return _realStatistic ?? (_realStatistic = new StatisticRobotsDetailModel()); }
            // Assigning null clears the field and raises PropertyChanged, but the next read
            // quietly creates a new empty model without an event; PaperStatistic behaves the same
            // way.
            set
            { if (_realStatistic != value)
                { _realStatistic = value;
                    RaisePropertyChanged(nameof(RealStatistic));
                }
            } }
        private StatisticRobotsDetailModel _realStatistic;

        /// <summary>
        /// Статистика виртуального счета
        /// </summary>
        public StatisticRobotsDetailModel PaperStatistic { get { return _paperStatistic ?? (_paperStatistic = new StatisticRobotsDetailModel()); }
            set
            {
                if (_paperStatistic != value)
                {
                    _paperStatistic = value;
                    RaisePropertyChanged(nameof(PaperStatistic));
                }
            } }
        private StatisticRobotsDetailModel _paperStatistic;
    }
}
