/*
 * Holds one row of account limit data as settable text and numeric properties and exposes it as
 * IMoneyLimit; every member is a plain auto-property, so assigning one only stores the value.
 */
using BelbeNor.Table;

namespace Adapter.Quik.Model.Tables
{
    /// <summary>
    /// Ограничения по клиентским счетам (срочный рынок): строка DDE-таблицы limitebyaccount
    /// </summary>
    public class LimitMoneyFuturesModel : BelbeNor.ViewModelBase, IMoneyLimit
    {
        /// <summary>
        /// Text columns stay null until assigned.
        /// </summary>
        public string Company { get; set; }
        public string Account { get; set; }
        public string ClientCode { get; set; }
        public string Currency { get; set; }
        public string Exchange { get; set; }
        public string TypeLimit { get; set; }
        /// <summary>
        /// Numeric columns are doubles that default to 0, so an unset value reads the same as a
        /// real zero.
        /// </summary>
        public double LiquidityCoeff { get; set; }
        public double EnterBalance { get; set; }
        public double Balance { get; set; }
        public double CurrentEmptyPosition { get; set; }
        public double CurrentEmptyOrder { get; set; }
        public double CurrentEmptyOpen { get; set; }
        public double FreeMoney { get; set; }
        public double VariableMarga { get; set; }
        public double Dohod { get; set; }
        public double BonusByOption { get; set; }
        public double ExchangeFee { get; set; }
        public double CountGo { get; set; }
    }
}
