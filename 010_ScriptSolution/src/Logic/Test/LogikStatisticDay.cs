using System;
using System.Linq;
using ScriptSolution.Model;
using ScriptSolution.Model.Statistics;

namespace ScriptSolution.Logic.Test
{
    /// <summary>
    /// Statistics of the robot's current day (StatisticDayModel). The host adds each new deal to the
    /// day's open list; once a deal is closed it moves to the closed list and the day's results are
    /// worked out again from the closed deals, plus the floating result of the open ones.
    /// </summary>
    public class LogikStatisticDay
    {
        public void Execute(BaseRobotModel brm)
        {
            if (!(brm.StatisticDay is StatisticDayModel day))
                return;

            foreach (var deal in day.TradeDealsOpenList.Where(a => a.IsDealClose).ToList())
            {
                day.TradeDealsOpenList.Remove(deal);
                day.TradeDealsCloseList.Add(deal);
            }

            var closed = day.TradeDealsCloseList;
            int profitDeals = 0, lossDeals = 0, streakProfit = 0, streakLoss = 0, maxStreakProfit = 0, maxStreakLoss = 0;
            double grossProfit = 0, grossLoss = 0, profitPercent = 0, lossPercent = 0, net = 0, realNet = 0;
            double streakProfitSum = 0, streakLossSum = 0, maxProfit = 0, maxDd = 0;
            foreach (var deal in closed)
            {
                // As in Statistic.CalcStatistic, a deal with a zero result counts as a loss.
                if (deal.ProfitLoss > 0)
                {
                    profitDeals++;
                    grossProfit += deal.ProfitLoss;
                    profitPercent += deal.ProfitLossPercents;
                    streakProfit++;
                    streakProfitSum += deal.ProfitLoss;
                    streakLoss = 0;
                    streakLossSum = 0;
                }
                else
                {
                    lossDeals++;
                    grossLoss += deal.ProfitLoss;
                    lossPercent += deal.ProfitLossPercents;
                    streakLoss++;
                    streakLossSum += deal.ProfitLoss;
                    streakProfit = 0;
                    streakProfitSum = 0;
                }
                maxStreakProfit = Math.Max(maxStreakProfit, streakProfit);
                maxStreakLoss = Math.Max(maxStreakLoss, streakLoss);
                net += deal.ProfitLoss;
                realNet += deal.RealProfitLoss;
                maxProfit = Math.Max(maxProfit, net);
                maxDd = Math.Min(maxDd, net - maxProfit);
            }

            day.CountDeals = closed.Count;
            day.ProfitDeals = profitDeals;
            day.LossDeals = lossDeals;
            day.GrossProfit = grossProfit;
            day.GrossLoss = grossLoss;
            day.NetProfitLoss = net;
            day.RealNetProfitLoss = realNet;
            day.MaxProfit = maxProfit;
            day.MaxDrownDown = maxDd;
            day.CurStreakDealProfit = streakProfit;
            day.CurStreakDealLoss = streakLoss;
            day.CurStreakProfit = streakProfitSum;
            day.CurStreakLoss = streakLossSum;
            day.MaxStreakDealProfit = maxStreakProfit;
            day.MaxStreakDealLoss = maxStreakLoss;
            if (closed.Count > 0)
            {
                day.AvaregeProfitLoss = net / closed.Count;
                day.ProfitDealsPercents = Math.Round(profitDeals * 100.0 / closed.Count, 2);
                day.LossDealsPercents = Math.Round(lossDeals * 100.0 / closed.Count, 2);
            }
            if (profitDeals > 0)
            {
                day.AvaregeProfit = grossProfit / profitDeals;
                day.AvaregeProfitPercent = profitPercent / profitDeals;
            }
            if (lossDeals > 0)
            {
                day.AvaregeLoss = grossLoss / lossDeals;
                day.AvaregeLossPercent = lossPercent / lossDeals;
            }
            if (Math.Abs(grossLoss) > 1E-06)
                day.ProfitFactor = Math.Abs(Math.Round(grossProfit / grossLoss, 2));

            day.CurProfitLossDay = net + day.TradeDealsOpenList.Sum(a => a.ProfitLoss);
            day.RealCurProfitLossDay = realNet + day.TradeDealsOpenList.Sum(a => a.RealProfitLoss);
        }

        /// <summary>
        /// Starts a new day: the day's results and closed deals are cleared, open deals carry over.
        /// </summary>
        public void ClearDataNewDay(BaseRobotModel brm)
        {
            (brm.StatisticDay as StatisticDayModel)?.ClearStatistic();
        }
    }
}
