/*
 * Holds an account's position in one instrument for the views. Only BalanceMoney notifies on
 * change; the other properties are plain, so a bound view does not see their later changes.
 */
namespace BelbeNor.Table.TableClass
{
    /// <summary>
    /// Position of an account in one instrument.
    /// </summary>
    public class PositionSymbol : ViewModelBase, IPositionSymbol
    {
        private double _balanceMoney;

        public string Account { get; set; }
        public string ClientCode { get; set; }
        public string Symbol { get; set; }
        public string NameSymbol { get; set; }
        public string ClassCode { get; set; }
        public double EnterBalance { get; set; }
        public double Balance { get; set; }
        public EnumPosLot PosLot { get; set; }
        public ISecurity Security { get; set; }

        public double BalanceMoney
        {
            get => _balanceMoney;
            // Raises PropertyChanged on every set, whether or not the value changed.
            set { _balanceMoney = value; RaisePropertyChanged(nameof(BalanceMoney)); }
        }
    }
}
