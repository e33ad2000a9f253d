/*
 * Holds the data for one notice tied to a robot model: references to a BaseRobotModel, a
 * CommonFunction, instrument info and a trade, plus client code, account, direction and a
 * countdown. Only TimeLeft calls RaisePropertyChanged. Every other property is a plain
 * auto-property, so assigning it raises nothing.
 */
using Adapter.Logic;
using ScriptSolution.Data;
using ScriptSolution.Model;
using ScriptSolution.Model.OrderAndStopOrderModels;
using BelbeNor;

namespace Adapter.Model
{
    public class NoticeRobotSovetnicModel : ViewModelBase
    {
        private int _timeLeft;

        /// <summary>
        /// Модель советника
        /// </summary>
        public BaseRobotModel Brm { get; set; }

        /// <summary>
        /// Ссылка на ЦФ
        /// </summary>
        public CommonFunction CommonFunction { get; set; }

        public string ClientCode { get; set; }

        public string Account { get; set; }

        /// <summary>
        /// Оставшиеся время
        /// </summary>
        public int TimeLeft
        {
            get { return _timeLeft; }
            set
            {
                if (_timeLeft != value)
                {
                    _timeLeft = value;
                    // Runs only when the value actually differs. Setting the same count twice, say
                    // 5 and then 5 again, calls RaisePropertyChanged once.
                    RaisePropertyChanged(nameof(TimeLeft));
                }
            }
        }

        /// <summary>
        /// Направления сделки
        /// </summary>
        public EnumDirectionNoticeBox Direction { get; set;}

        /// <summary>
        /// Информаци для обновления инструмента
        /// </summary>
        public FinInfoInstrument FinInfo { get; set; }

        public OrderTradeModel TradeModel { get; set; }
    }
}
