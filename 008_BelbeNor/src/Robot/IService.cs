using System;

namespace BelbeNor.Robot
{
  /// <summary>
  /// интерфейс стратегии
  /// </summary>
  public interface IService
  {
    /// <summary>
    /// Время сервера
    /// </summary>
    DateTime ServerTime { get; }
    /// <summary>
    /// Реальные биржевые действия TWS
    /// </summary>
    bool IsRealAction { get; }
    /// <summary>
    /// Режим торговли
    /// </summary>
    EnumTradingType TypeTorg { get; }
    /// <summary>
    /// название счета для торговли
    /// </summary>
    string Account { get; }
    /// <summary>
    /// Код клиента
    /// </summary>
    string ClientCode { get; }
    /// <summary>
    /// Тип таймфрейм внутреннего взаимодействия
    /// </summary>
    EnumTimeFrame TypeTimeFrame { get; }
    /// <summary>
    /// Значение таймфрейма
    /// </summary>
    int TimeFrame { get; }
    /// <summary>
    /// Тип таймфрейм источника
    /// </summary>
    EnumTimeFrame TypeTimeFrameSource { get; }
    /// <summary>
    /// Значение таймфрейма источника
    /// </summary>
    int TimeFrameSource { get; }
    /// <summary>
    /// Признак изменения параметров
    /// </summary>
    bool IsParamChange { get; }
  }
}
