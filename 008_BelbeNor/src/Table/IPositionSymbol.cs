namespace BelbeNor.Table
{
  #region Интерфейс позиции по счету и инструменту
  /// <summary>
  /// Интерфейс позиции по счету и инструменту
  /// </summary>
  public interface IPositionSymbol
  {
    /// <summary>
    /// Торговый счет
    /// </summary>
    string Account { get; }
    /// <summary>
    /// Код клиента
    /// </summary>
    string ClientCode { get; }
    /// <summary>
    /// Код инструмента
    /// </summary>
    string Symbol { get; }
    /// <summary>
    /// Название инструмента
    /// </summary>
    string NameSymbol { get; }
    /// <summary>
    /// Код класса
    /// </summary>
    string ClassCode { get; }
    /// <summary>
    /// Входящая позиция
    /// </summary>
    double EnterBalance { get; }
    /// <summary>
    /// Текущая позиция
    /// </summary>
    double Balance { get; }
    /// <summary>
    /// Размер лота
    /// </summary>
    EnumPosLot PosLot { get; }
    ISecurity Security { get; set; }
    double BalanceMoney { get; set; }
  }
  #endregion
}
