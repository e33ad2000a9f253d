using ScriptSolution.Model.ModelsForRobots;
using BelbeNor;

namespace ScriptSolution.Model
{
    /// <summary>
    /// Robot defaults. Sub-models are created on first read and their setters raise no
    /// notification, so views bound here do not see a replaced sub-model.
    /// </summary>
    public class DefaultParamModel
    {
        /// <summary>
        /// Схлопнуть вторую панель
        /// </summary>
        public  bool IsCollapseService { get; set; }
        /// <summary>
        /// Схлопнуть третью
        /// </summary>
        public bool IsCollapseStops { get; set; }
        /// <summary>
        /// Схлопнуть четвертую панель
        /// </summary>
        public bool IsCollapseRisk { get; set; }
        /// <summary>
        /// Схлопнуть пятую часть
        /// </summary>
        public bool IsCollapseTime { get; set; }
        /// <summary>
        /// Отключить расчет скрипта  
        /// </summary>
        public bool IsNotCalculationScript { get; set; }
        /// <summary>
        /// Тип расчета, фиксированный или процентный
        /// </summary>
        public string TypeLotnost { get; set; }
        /// <summary>
        /// Тестер для бэктеста или режим робота для тестера, или же оптимизация, 
        /// если не указано то по умолчанию робот, для робота необходимо указывать робот
        /// </summary>
        public EnumTradingMode TypeRobot { get; set; }
        /// <summary>
        /// Тип режима, всегда передавать трейдинговый 
        /// </summary>
        public EnumTradingType TypeTorg { get; set; }
        /// <summary>
        /// Тэг для подписки на рыночные данные  
        /// </summary>
        public string Tag { get; set; }

        private StopOrdersForRobotModel _stopOrdersForRobot;
        /// <summary>
        /// Модель значений для стоп заявок
        /// </summary>
        public StopOrdersForRobotModel StopOrdersForRobot
        {
            get { return _stopOrdersForRobot ?? (_stopOrdersForRobot = new StopOrdersForRobotModel()); }
            set
            {
                // Only a different instance is stored; assigning null clears the field, and the
                // next read makes a new default.
                if (_stopOrdersForRobot != value)
                {
                    _stopOrdersForRobot = value;
                }
            }
        }

        private OrderOpenCloseTypeModel _orderOpenCloseType;
        /// <summary>
        /// Установка сразу за котировкой или за за ценой за закрытием,колличество секунд
        /// </summary>
        public OrderOpenCloseTypeModel OrderOpenCloseType
        {
            get { 
                // Same lazy creation as the other sub-models, written out in full.
                if (_orderOpenCloseType == null)
                {
                    _orderOpenCloseType = new OrderOpenCloseTypeModel();
                }
                return _orderOpenCloseType; 
            }
            set {
                if (_orderOpenCloseType != value)
                {
                    _orderOpenCloseType = value;
                }
            }
        }

        private RiskRobotModel _riskRobotModel;
        /// <summary>
        /// Риски роботов
        /// </summary>
        public RiskRobotModel RiskRobotModel
        {
            get { return _riskRobotModel ?? (_riskRobotModel = new RiskRobotModel()); }
            set { 
                if(_riskRobotModel != value)
                {
                    _riskRobotModel = value;
                }
            }
        }

        private TimeTradeModel _timeTradeModel;
        /// <summary>
        /// Время работы робота
        /// </summary>
        public TimeTradeModel TimeTradeModel
        {
            get { return _timeTradeModel ?? (_timeTradeModel = new TimeTradeModel()); }
            set
            {
                if (_timeTradeModel != value)
                {
                    _timeTradeModel = value;
                }
            }
        }

        private MainChartSettingModel _mainSettingChart;
        /// <summary>
        /// Настройки графиков роботов
        /// </summary>
        public MainChartSettingModel MainSettingChart
        {
            get { return _mainSettingChart ?? (_mainSettingChart = new MainChartSettingModel()); }
            set { 
                if (_mainSettingChart != value)
                {
                    _mainSettingChart = value;
                }
            }
        }
    }
}
