using System;

namespace BelbeNor.BaseClass
{
  /// <summary>
  /// Интерфество статистики сделки
  /// </summary>
  public interface IStatisticDeal
  {
    /// <summary>
    /// информационная строка
    /// </summary>
    string Info { get; set; }
    /// <summary>
    /// признак исторической cделки
    /// </summary>
    bool IsHistoricalDeal { get; }
    /// <summary>
    /// номер сделки
    /// </summary>
    int NumberDeal { get; }
    /// <summary>
    /// позиция
    /// </summary>
    bool IsLong { get; }
    /// <summary>
    /// код инструмента
    /// </summary>
    string Symbol { get; }
    /// <summary>
    /// Код класса
    /// </summary>
    string ClassCode { get; }
    /// <summary>
    /// количество инструмента
    /// </summary>
    double Quantity { get; }
    /// <summary>
    /// дата и время входа в позицию (реальные)
    /// </summary>
    DateTime DateTimeEnter { get; }
    /// <summary>
    /// дата и время сигнала входа
    /// </summary>
    DateTime SignalDateTimeEnter { get; }
    /// <summary>
    /// сигнал входа
    /// </summary>
    string SignalEnter { get; }
    /// <summary>
    /// дата и время выхода из позиции (реальные)
    /// </summary>
    DateTime DateTimeExit { get; }
    /// <summary>
    /// дата и время сигнала выхода
    /// </summary>
    DateTime SignalDateTimeExit { get; }
    /// <summary>
    /// сигнал выхода
    /// </summary>
    string SignalExit { get; }
    /// <summary>
    /// признак закрытия сделки
    /// </summary>
    bool IsDealClose { get; }
    /// <summary>
    /// количество свечей в позиции
    /// </summary>
    int BarHoldPosition { get; }
    /// <summary>
    /// комиссия брокера
    /// </summary>
    double Comission { get; }
    /// <summary>
    /// Номер свечи при входе в позицию
    /// </summary>
    int BarEnter { get; }
    /// <summary>
    /// Номер свечи при выходе из позиции
    /// </summary>
    int BarExit { get; }
    /// <summary>
    /// цена входа
    /// </summary>
    double PriceEnter { get; }
    /// <summary>
    /// цена выхода
    /// </summary>
    double PriceExit { get; }
    /// <summary>
    /// результат сделки в пунктах
    /// </summary>
    double ProfitLossPoint { get; }
    /// <summary>
    /// результат сделки в денежном выражении
    /// </summary>
    double ProfitLoss { get; }
    /// <summary>
    /// результат сделки в процентах от суммы входа
    /// </summary>
    double ProfitLossPercents { get; }
    /// <summary>
    /// валовый результат сделки в денежном выражении
    /// </summary>
    double GrossProfitLoss { get; }
    /// <summary>
    /// Максимальная доходность от входа в позицию до максимального достигнутого состояния
    /// </summary>
    double Mfe { get; }
    /// <summary>
    /// Максимальная доходность в пунктах от входа в позицию до максимального достигнутого состояния
    /// </summary>
    double MfePoint { get; }
    /// <summary>
    /// Максимальная убыточность от входа в позицию до самой низкой точки
    /// </summary>
    double Mae { get; }
    /// <summary>
    /// Максимальная убыточность в пунктах от входа в позицию до самой низкой точки
    /// </summary>
    double MaePoint { get; }
    /// <summary>
    /// колличество раз переустановки цены входа в позицию в симуляции
    /// </summary>
    int CountMoveEnter { get; }
    /// <summary>
    /// колличество раз отмены заявки на вход по стратпостоплимиту в симуляции
    /// </summary>
    int CountAbortPostOnlyEnter { get; }
    /// <summary>
    /// колличество раз переустановки цены выхода из позиции в симуляции
    /// </summary>
    int CountMoveExit { get; }
    /// <summary>
    /// колличество раз отмены заявки на выход по стратпостоплимиту в симуляции
    /// </summary>
    int CountAbortPostOnlyExit { get; }
    /// <summary>
    /// текущая цена входа в позицию
    /// </summary>
    double PriceEnterCurrent { get; }
    /// <summary>
    /// текущая цена выхода из позиции 
    /// </summary>
    double PriceExitCurrent { get; }
    /// <summary>
    /// цена входа для реальной торговли
    /// </summary>
    double RealPriceEnter { get; }
    /// <summary>
    /// цена выхода для реальной торговли
    /// </summary>
    double RealPriceExit { get; }
    /// <summary>
    /// результат сделки в пунктах для реальной торговли
    /// </summary>
    double RealProfitLossPoint { get; }
    /// <summary>
    /// результат сделки в денежном выражении для реальной торговли
    /// </summary>
    double RealProfitLoss { get; }
    /// <summary>
    /// результат сделки в процентах от суммы входа для реальной торговли
    /// </summary>
    double RealProfitLossPercents { get; }
    /// <summary>
    /// валовый результат сделки в денежном выражении для реальной торговли
    /// </summary>
    double RealGrossProfitLoss { get; }
    /// <summary>
    /// Максимальная доходность от входа в позицию до максимального достигнутого состояния для реальной торговли
    /// </summary>
    double RealMfe { get; }
    /// <summary>
    /// Максимальная доходность в пунктах от входа в позицию до максимального достигнутого состояния для реальной торговли
    /// </summary>
    double RealMfePoint { get; }
    /// <summary>
    /// Максимальная убыточность от входа в позицию до самой низкой точки для реальной торговли
    /// </summary>
    double RealMae { get; }
    /// <summary>
    /// Максимальная убыточность в пунктах от входа в позицию до самой низкой точки для реальной торговли
    /// </summary>
    double RealMaePoint { get; }
    /// <summary>
    /// проскользывание при входе для реальной торговли
    /// </summary>
    double RealSlippageEnter { get; }
    /// <summary>
    /// проскальзывания в процентах при входе для реальной торговли
    /// </summary>
    double RealSlippagePercentEnter { get; }
    /// <summary>
    /// проскальзывание при выходе для реальной торговли
    /// </summary>
    double RealSlippageExit { get; }
    /// <summary>
    /// проскальзывания в процентах при выходе для реальной торговли
    /// </summary>
    double RealSlippagePercentExit { get; }
    /// <summary>
    /// Время сделки
    /// </summary>
    int TimeHoldPosition { get; }
  }
}
