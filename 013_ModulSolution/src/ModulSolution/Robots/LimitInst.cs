#region

using ScriptSolution;
using ScriptSolution.Data;
using BelbeNor.Table;

#endregion

namespace ModulSolution.Robots
{
    /// <summary>
    /// Класс содержит информацию об лимите по одному инструменту для робота
    /// </summary>
    public class LimitInst
    {
        /// <summary>
        /// Position data for the instrument this limit applies to.
        /// </summary>
        public PositionsAccount PosAcc { get; set; }
        public string Symbol { get; set; }
        /// <summary>
        /// Long and short limits are kept as separate whole-number values.
        /// </summary>
        public int LimitLong { get; set; }
        public int LimitShort { get; set; }
    }
    
    /// <summary>
    /// Класс содержит информацию по указанному инструменту текущей позиции по счету исполнения, биржевому счету и коду клиента
    /// </summary>
    public class PositionsAccount
    {
        /// <summary>
        /// Current position and the robot's entry position are stored apart so the two can be
        /// compared.
        /// </summary>
        public double CurPos { get; set; }  // Текущая позиция
        public double EnterPos { get; set; }   // Позиция входа робота

        /// <summary>
        /// Код инструмента
        /// </summary>
        public string Symbol { get; set; }

        private ISecurity _security;

        /// <summary>
        /// Инструмент торгов
        /// </summary>
        public ISecurity Security
        {
            get => _security;
            set
            {
                // Assigning the same reference does nothing.
                if (_security == value)
                    return;
                _security = value;
            }
        }

        /// <summary>
        /// Код класса
        /// </summary>
        public string ClassCode { get; set; }

        /// <summary>
        /// true- получили данные с сервера для текущего инструмента
        /// </summary>
        public bool IsSync { get; set; }

        /// <summary>
        /// Сделки которые приходят с сервера
        /// </summary>
        public System.Collections.Generic.List<IDeals> Deals { get; set; }

        /// <summary>
        /// Заявки от робота
        /// </summary>
        public System.Collections.Generic.List<IOrders> Orders { get; set; }

        /// <summary>
        /// Заявки от сервера
        /// </summary>
        public System.Collections.Generic.List<IStop> Stop { get; set; }

        /// <summary>
        /// Заявки на открыте и закрытие от робота
        /// </summary>
        public ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen Trade { get; set; }

        public FinInfoInstrument FinInfo { get; set; }   //  Текущие финансовые иформация как часть инфо финансового состояния робота
        /// <summary>
        /// Search for new exchange deals starts from this deal number, so deals already processed
        /// are skipped.
        /// </summary>
        public string StartNumberDeal { get; set; } // Номер сделки из которой надо начинать поиск новых сделок, которые могли придти с биржи
        public double EnterOst { get; set; }
    }
}
