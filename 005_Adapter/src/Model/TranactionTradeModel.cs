using ScriptSolution.Model.OrderAndStopOrderModels;

namespace Adapter.Model
{
    /// <summary>
    /// Класс транзакции
    /// </summary>
    public class TranactionTradeModel
    {
        /// <summary>
        /// Возвращает или задаёт ссылку на сделку, которая вызвала транзакцию
        /// </summary>
        public TradesOpen Trade { get; set; }

        /// <summary>
        /// Параметры транзакции, выполняемой в торговой системе
        /// </summary>
        public ParamOfTransactionModel ParamTransaction { get; set; }

        /// <summary>
        /// Id повторной транзакции
        /// </summary>
        public string RepeatId { get; set; }
    }
}
