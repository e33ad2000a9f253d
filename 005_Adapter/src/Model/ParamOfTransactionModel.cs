using BelbeNor;
using ScriptSolution.Model;

namespace Adapter.Model
{
    /// <summary>
    /// Параметры одной транзакции, передаваемые терминалу: новая заявка, стоп-заявка, трейлинг
    /// или снятие заявки/стоп-заявки.
    /// </summary>
    public class ParamOfTransactionModel
    {
        public EnumTypeTransaction TypeOrder { get; set; }
        public EnumOperation Operation { get; set; }
        public EnumDirectionPosition Direction { get; set; }
        public string Account { get; set; }
        public string ClientCode { get; set; }
        public string Symbol { get; set; }
        public string ClassCode { get; set; }
        public double Price { get; set; }
        public double Quantity { get; set; }
        public bool IsMarketOrder { get; set; }
        public bool IsPostOnly { get; set; }
        /// <summary>
        /// Номер транзакции.
        /// </summary>
        public string TrandId { get; set; }
        public string Comment { get; set; }

        public double StopPrice { get; set; }
        public double StopPriceFilled { get; set; }
        public double TrallingprofitPrice { get; set; }
        public double TrallingProfiotstup { get; set; }
        public EnumTypeChange TrallingProfiotstupUnits { get; set; }
        public double TrallingProfitSpred { get; set; }
        public EnumTypeChange TrallingProfitSpredUnits { get; set; }

        /// <summary>
        /// Номер (Quik) и id (Transaq, IB TWS) снимаемой заявки.
        /// </summary>
        public string OrderNumberForKill { get; set; }
        public string OrderIdForKill { get; set; }
        public string StopOrderNumberForKill { get; set; }
        public string StopOrderIdForKill { get; set; }

        /// <summary>
        /// Id родительской заявки (связанные заявки IB TWS).
        /// </summary>
        public int ParentId { get; set; }
        /// <summary>
        /// Заявка идет по единому брокерскому счету (Transaq).
        /// </summary>
        public bool IsUnion { get; set; }
        public bool IsCryptoHedging { get; set; }
        public BaseRobotModel Brm { get; set; }
        public IbTwsOrderModel IbTwsOrder { get; set; }
    }
}
