namespace BelbeNor.Table
{
  #region Интерфейс денежных средств
  /// <summary>
  /// Интерфейс денежных средств по счету
  /// </summary>
  public interface IMoneyLimit
  {
    /// <summary>
    /// счет, к которому относится строка денежных средств
    /// </summary>
    string Account { get; }
    /// <summary>
    /// Клиентский код, с которого было получено сообщение
    /// </summary>
    string ClientCode { get; }
    /// <summary>
    /// Код валюты
    /// </summary>
    string Currency { get; }
    /// <summary>
    /// Биржа
    /// </summary>
    string Exchange { get; }
    /// <summary>
    /// Входящий капитал
    /// </summary>
    double EnterBalance { get; }
    /// <summary>
    /// Текущий капитал
    /// </summary>
    double Balance { get; }
    /// <summary>
    /// Свободный капитал
    /// </summary>
    double FreeMoney { get; }
  }
  #endregion
}
