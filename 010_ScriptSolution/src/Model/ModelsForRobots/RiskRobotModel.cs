using BelbeNor;
using System;
using System.Collections.ObjectModel;

namespace ScriptSolution.Model.ModelsForRobots
{
    /// <summary>
    /// Risk state of one robot: its risk rules, the stop the rules set (until a time or a bar) and
    /// the day's values copied from the robot's statistics for the rule checks.
    /// </summary>
    [Serializable]
    public class RiskRobotModel : ViewModelBase
    {
        private ObservableCollection<RiskModel> _conditions;
        /// <summary>
        /// Правила риска робота
        /// </summary>
        public ObservableCollection<RiskModel> Conditions
        {
            get { return _conditions ?? (_conditions = new ObservableCollection<RiskModel>()); }
            set { _conditions = value; }
        }

        private string _status;
        /// <summary>
        /// Причина остановки торговли; empty while trading is allowed
        /// </summary>
        public string Status
        {
            get { return _status; }
            set
            {
                if (_status != value)
                {
                    _status = value;
                    RaisePropertyChanged(nameof(Status));
                }
            }
        }

        /// <summary>
        /// Торговля остановлена до этого времени
        /// </summary>
        public DateTime StopRobotDateTime { get; set; }

        /// <summary>
        /// Торговля остановлена до этого бара; 0 when no bar limit is set
        /// </summary>
        public int StopBar { get; set; }

        /// <summary>
        /// Закрыть позиции и снять заявки робота при остановке
        /// </summary>
        public bool IsCloseAndKillOrdersOnRobot { get; set; }

        /// <summary>
        /// Server time of the last daily reset of the rules
        /// </summary>
        public DateTime LastDateWork { get; set; }

        public double ProfitLossDayCur { get; set; }
        public int MaxCountDealDayCur { get; set; }
        public int MaxCountLossDealDayCur { get; set; }
        public int MaxCountLossContractDealDayCur { get; set; }

        /// <summary>
        /// Clears the day's values copied from the statistics, at the start of a new day or of a new
        /// script instance.
        /// </summary>
        public void ClearCopyParam()
        {
            ProfitLossDayCur = 0;
            MaxCountDealDayCur = 0;
            MaxCountLossDealDayCur = 0;
            MaxCountLossContractDealDayCur = 0;
        }
    }
}
