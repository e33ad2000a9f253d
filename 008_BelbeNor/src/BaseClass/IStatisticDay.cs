using System.Collections.Generic;

namespace BelbeNor.BaseClass
{
  /// <summary>
  /// Интерфейс торговой статистики
  /// </summary>
  public interface IStatisticDay
  {
    /// <summary>
    /// начальное состояние счета
    /// </summary>
    double MoneyOnAccount { get; set; }
    /// <summary>
    /// деньги завезённые на счёт
    /// </summary>
    double MoneyEnterOnAccount { get; set; }
    /// <summary>
    /// изменение счета в денежных единицах
    /// </summary>
    double ChangeMoney { get; set; }
    /// <summary>
    /// изменение счета в процентах
    /// </summary>
    double ChangeMoneyPercent { get; set; }
    /// <summary>
    /// проскальзывание открытия позиции
    /// </summary>
    double SlippageOpen { get; set; }
    /// <summary>
    /// проскальзывание закрытия позиции
    /// </summary>
    double SlippageClose { get; set; }
    /// <summary>
    /// текущая прибыль\убыток для тестового режима и реальной торговли
    /// </summary>
    double CurProfitLossDay { get; set; }
    /// <summary>
    /// максимальная просадка в денежном выражении
    /// </summary>
    double MaxDrownDown { get; set; }
    /// <summary>
    /// максимальная просадка в пунктах
    /// </summary>
    double MaxDrownDownPoint { get; set; }
    /// <summary>
    /// максимальная доходность в денежном выражении
    /// </summary>
    double MaxProfit { get; set; }
    /// <summary>
    /// максимальная доходность в пунктах
    /// </summary>
    double MaxProfitPoint { get; set; }
    /// <summary>
    /// чистая прибыль от всех сделок в денежном выражении
    /// </summary>
    double NetProfitLoss { get; set; }
    /// <summary>
    /// чистая прибыль от всех сделок в пунктах
    /// </summary>
    double NetProfitLossPoint { get; set; }
    /// <summary>
    /// колличество сделок
    /// </summary>
    int CountDeals { get; set; }
    /// <summary>
    /// доходность сделки в денежном результате
    /// </summary>
    double AvaregeProfitLoss { get; set; }
    /// <summary>
    /// доходность сделки в пунктах
    /// </summary>
    double AvaregeProfitLossPoint { get; set; }
    /// <summary>
    /// доходность сделки в процентах
    /// </summary>
    double AvaregeProfitLossPercent { get; set; }
    /// <summary>
    /// колличество прибыльных сделок
    /// </summary>
    int ProfitDeals { get; set; }
    /// <summary>
    /// доля прибыльных сделок в процентах
    /// </summary>
    double ProfitDealsPercents { get; set; }
    /// <summary>
    /// валовая доходность по прибыльным сделкам в денежном выражении
    /// </summary>
    double GrossProfit { get; set; }
    /// <summary>
    /// валовая доходность по прибыльным сделкам в пунктах
    /// </summary>
    double GrossProfitPoint { get; set; }
    /// <summary>
    /// доходность от прибыльных сделок в процентах
    /// </summary>
    double AvaregeProfit { get; set; }
    /// <summary>
    /// доходность сделки в пунктах
    /// </summary>
    double AvaregeProfitPoint { get; set; }
    /// <summary>
    /// доходность от прибыльных сделок в процентах
    /// </summary>
    double AvaregeProfitPercent { get; set; }
    /// <summary>
    /// максимальное колличество зарабатывающих сделок подряд
    /// </summary>
    int MaxStreakDealProfit { get; set; }
    /// <summary>
    /// текущее количество зарабатывающих сделок подряд
    /// </summary>
    int CurStreakDealProfit { get; set; }
    /// <summary>
    /// текущее состояние доходности зарабатывающих сделок в денежном выражении
    /// </summary>
    double CurStreakProfit { get; set; }
    /// <summary>
    /// текущее состояние доходности зарабатывающих сделок в пунктах
    /// </summary>
    double CurStreakProfitPoint { get; set; }
    /// <summary>
    /// колличество убыточных сделок
    /// </summary>
    int LossDeals { get; set; }
    /// <summary>
    /// доля убыточных сделок в процентах
    /// </summary>
    double LossDealsPercents { get; set; }
    /// <summary>
    /// валовая доходность по убыточным сделкам в денежном выражении
    /// </summary>
    double GrossLoss { get; set; }
    /// <summary>
    /// валовая доходность по убыточным сделкам в пунктах
    /// </summary>
    double GrossLossPoint { get; set; }
    /// <summary>
    /// доходность по убыточным сделкам в процентах
    /// </summary>
    double AvaregeLoss { get; set; }
    /// <summary>
    /// доходность по убыточным сделкам в пунктах
    /// </summary>
    double AvaregeLossPoint { get; set; }
    /// <summary>
    /// доходность по убыточным сделкам в процентах
    /// </summary>
    double AvaregeLossPercent { get; set; }
    /// <summary>
    /// максимальное колличество сделок подряд убыточных
    /// </summary>
    int MaxStreakDealLoss { get; set; }
    /// <summary>
    /// текущее количество убыточных сделок подряд
    /// </summary>
    int CurStreakDealLoss { get; set; }
    /// <summary>
    /// текущая доходность для убыточных сделок в денежном выражении
    /// </summary>
    double CurStreakLoss { get; set; }
    /// <summary>
    /// текущая доходность для убыточных сделок в пунктах
    /// </summary>
    double CurStreakLossPoint { get; set; }
    /// <summary>
    /// показатель прибыли
    /// </summary>
    double ProfitFactor { get; set; }
    /// <summary>
    /// показатель фактора восстановления
    /// </summary>
    double FactorRecovery { get; set; }
    /// <summary>
    /// список закрытых сделок
    /// </summary>
    List<IStatisticDeal> TradeDealsCloseList { get; set; }
    /// <summary>
    /// список активных сделок
    /// </summary>
    List<IStatisticDeal> TradeDealsOpenList { get; set; }
    /// <summary>
    /// текущая прибыль\убыток для реальной торговли
    /// </summary>
    double RealCurProfitLossDay { get; set; }
    /// <summary>
    /// максимальная просадка в денежном выражении для реальной торговли
    /// </summary>
    double RealMaxDrownDown { get; set; }
    /// <summary>
    /// максимальная просадка в пунктах для реальной торговли
    /// </summary>
    double RealMaxDrownDownPoint { get; set; }
    /// <summary>
    /// максимальная доходность в денежном выражении для реальной торговли
    /// </summary>
    double RealMaxProfit { get; set; }
    /// <summary>
    /// максимальная доходность в пунктах для реальной торговли
    /// </summary>
    double RealMaxProfitPoint { get; set; }
    /// <summary>
    /// чистая прибыль от всех сделок в денежном выражении для реальной торговли
    /// </summary>
    double RealNetProfitLoss { get; set; }
    /// <summary>
    /// чистая прибыль от всех сделок в пунктах для реальной торговли
    /// </summary>
    double RealNetProfitLossPoint { get; set; }
    /// <summary>
    /// доходность сделки в денежном результате для реальной торговли
    /// </summary>
    double RealAvaregeProfitLoss { get; set; }
    /// <summary>
    /// доходность сделки в пунктах для реальной торговли
    /// </summary>
    double RealAvaregeProfitLossPoint { get; set; }
    /// <summary>
    /// доходность сделки в процентах для реальной торговли
    /// </summary>
    double RealAvaregeProfitLossPercent { get; set; }
    /// <summary>
    /// валовая доходность по прибыльным сделкам в денежном выражении для реальной торговли
    /// </summary>
    double RealGrossProfit { get; set; }
    /// <summary>
    /// валовая доходность по прибыльным сделкам в пунктах для реальной торговли
    /// </summary>
    double RealGrossProfitPoint { get; set; }
    /// <summary>
    /// доходность от прибыльных сделок в процентах для реальной торговли
    /// </summary>
    double RealAvaregeProfit { get; set; }
    /// <summary>
    /// доходность сделки в пунктах для реальной торговли
    /// </summary>
    double RealAvaregeProfitPoint { get; set; }
    /// <summary>
    /// доходность от прибыльных сделок в процентах для реальной торговли
    /// </summary>
    double RealAvaregeProfitPercent { get; set; }
    /// <summary>
    /// текущее состояние доходности зарабатывающих сделок в денежном выражении для реальной торговли
    /// </summary>
    double RealCurStreakProfit { get; set; }
    /// <summary>
    /// текущее состояние доходности зарабатывающих сделок в пунктах для реальной торговли
    /// </summary>
    double RealCurStreakProfitPoint { get; set; }
    /// <summary>
    /// валовая доходность по убыточным сделкам в денежном выражении для реальной торговли
    /// </summary>
    double RealGrossLoss { get; set; }
    /// <summary>
    /// валовая доходность по убыточным сделкам в пунктах для реальной торговли
    /// </summary>
    double RealGrossLossPoint { get; set; }
    /// <summary>
    /// доходность по убыточным сделкам в процентах для реальной торговли
    /// </summary>
    double RealAvaregeLoss { get; set; }
    /// <summary>
    /// доходность по убыточным сделкам в пунктах для реальной торговли
    /// </summary>
    double RealAvaregeLossPoint { get; set; }
    /// <summary>
    /// доходность по убыточным сделкам в процентах для реальной торговли
    /// </summary>
    double RealAvaregeLossPercent { get; set; }
    /// <summary>
    /// текущая доходность для убыточных сделок в денежном выражении для реальной торговли
    /// </summary>
    double RealCurStreakLoss { get; set; }
    /// <summary>
    /// текущая доходность для убыточных сделок в пунктах для реальной торговли
    /// </summary>
    double RealCurStreakLossPoint { get; set; }
  }
}
