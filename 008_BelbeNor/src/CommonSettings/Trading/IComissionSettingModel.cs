namespace BelbeNor.CommonSettings.Trading
{
  /// <summary>
  /// интерфейс модели комиссии
  /// </summary>
  public interface IComissionSettingModel
  {
    /// <summary>
    /// Тип комиссии
    /// </summary>
    EnumComission TypeComis { get; }
    /// <summary>
    /// Комиссия
    /// </summary>
    double Comission { get; }
    /// <summary>
    /// Точность отображения колличества знаков после запятой
    /// </summary>
    int Accuracy { get; }
    /// <summary>
    /// Максимальный тип комиссии
    /// </summary>
    EnumComission MaxTypeComis { get; }
    /// <summary>
    /// Максимальное значение комиссии
    /// </summary>
    double MaxComis { get; }
    /// <summary>
    /// Минимальное значение комиссии
    /// </summary>
    double MinComis { get; }
    /// <summary>
    /// Сумма облигации
    /// </summary>
    double Repo { get; }
    string ClassCode { get; }
    string Symbol { get; }
    string AddComission { get; }
  }
}
