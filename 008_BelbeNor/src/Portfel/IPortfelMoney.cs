namespace BelbeNor.Portfel
{
    /// <summary>
    /// Интерфейс данных доступного капитала
    /// </summary>
    public interface IPortfelMoney
    {
        /// <summary>
        /// Сумма доступного портфеля
        /// </summary>
        double SummPortfel { get;  }
        /// <summary>
        /// Доля доступного портфеля в торговле
        /// </summary>
        double PercentOfSumm { get; }
        /// <summary>
        /// Сумма находящаяся в открытых позициях
        /// </summary>
        double SumInPoz { get; }
        /// <summary>
        /// Свободные средства дл торговли
        /// </summary>
        double SumFree { get; }
    }
}
