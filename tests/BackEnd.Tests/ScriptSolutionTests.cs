using System.Collections.Generic;
using System.ComponentModel;
using BelbeNor.BaseClass;
using BelbeNor.Models.TimeFrameTransformModel;
using ScriptSolution;
using ScriptSolution.Config;
using ScriptSolution.Data;
using ScriptSolution.Indicators;
using ScriptSolution.Indicators.Model;
using ScriptSolution.Logic;
using ScriptSolution.Model;
using ScriptSolution.Model.Statistics;
using Xunit;
using static ScriptSolution.Indicators.ParamIndicators;

namespace BackEnd.Tests
{
    /// <summary>
    /// Each indicator on one ten-bar series; expected values worked out by hand from the
    /// indicator's textbook formula at the last bar. Lines are built here as Init would build
    /// them (Init itself reads localized names, which need WPF).
    /// </summary>
    public class IndicatorCalculationTests
    {
        static readonly double[] C = { 10, 11, 12, 11, 13, 14, 13, 15, 16, 15 };
        static readonly double[] H = { 12, 12, 13, 13, 14, 16, 15, 17, 19, 16 };
        static readonly double[] L = { 9, 10, 11, 10, 11, 13, 12, 13, 14, 14 };
        static readonly double[] V = { 100, 200, 100, 300, 200, 100, 200, 300, 100, 200 };

        static ICandlesSeries Series()
        {
            var s = new CandlesSeries();
            for (int i = 0; i < C.Length; i++)
            {
                s.CloseSeries.Add(C[i]); s.HighSeries.Add(H[i]); s.LowSeries.Add(L[i]); s.OpenSeries.Add(C[i]);
                s.Volume.Add(V[i]);
                s.MedianSeries.Add((H[i] + L[i]) / 2); s.TypicalSeries.Add((H[i] + L[i] + C[i]) / 3);
            }
            return s;
        }

        static SettingLines Line(string control, EnumMethodCalcultaion method, EnumPriceSeries price, params (string, double)[] param)
        {
            var line = new SettingLines { NameLineForControl = control, MethodCalculation = method, TypePriceSeries = price };
            foreach (var (name, value) in param)
                line.LineParam.Add(new SettingLineParam { NameControl = name, Value = value });
            return line;
        }

        static (string, double) Period(double value) => (Cfg.LineParamIndiEnum.Period.ToString(), value);

        static double Last(SettingLines line) => line.PriceSeriesSource[line.PriceSeriesSource.Count - 1];

        [Theory]
        [InlineData(EnumMethodCalcultaion.Simple, 15.333333)]      // (15 + 16 + 15) / 3
        [InlineData(EnumMethodCalcultaion.Exponential, 15.001953)] // seeded with 10, k = 0.5
        public void MovingAvarage_Period3(EnumMethodCalcultaion method, double expected)
        {
            var line = Line("Ma", method, EnumPriceSeries.Close, Period(3));
            new MovingAvarage().Calculation(Series(), new List<SettingLines> { line });
            Assert.Equal(C.Length, line.PriceSeriesSource.Count);
            Assert.Equal(expected, Last(line), 5);
        }

        [Fact]
        public void MomentumAndRoc_Period3_CompareWithCloseThreeBarsBack()
        {
            var mom = Line("Momentum", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, Period(3));
            var roc = Line("Roc", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, Period(3));
            new IndiMomentum().Calculation(Series(), new List<SettingLines> { mom });
            new IndiRoc().Calculation(Series(), new List<SettingLines> { roc });
            Assert.Equal(0, mom.PriceSeriesSource[2]);
            Assert.Equal(15.0 / 13 * 100, Last(mom), 6);
            Assert.Equal((15.0 - 13) / 13 * 100, Last(roc), 6);
        }

        [Fact]
        public void PriceChannel_Period3_HighestHighAndLowestLow()
        {
            var up = Line("UpChannel", EnumMethodCalcultaion.Simple, EnumPriceSeries.High, Period(3));
            var down = Line("DownChannel", EnumMethodCalcultaion.Simple, EnumPriceSeries.Low, Period(3));
            new PriceChannel().Calculation(Series(), new List<SettingLines> { up, down });
            Assert.Equal(19, Last(up));
            Assert.Equal(13, Last(down));
        }

        [Theory]
        [InlineData(EnumPriceSeries.Median, 15.25)]        // (H + L) / 2 weighted by volume over 3 bars
        [InlineData(EnumPriceSeries.Typical, 15.222222)]   // (H + L + C) / 3
        public void Vwap_Period3_WeightsMedianAndTypicalPrice(EnumPriceSeries price, double expected)
        {
            var line = Line("Vwap", EnumMethodCalcultaion.Simple, price, Period(3));
            new IndiVwap().Calculation(Series(), new List<SettingLines> { line });
            Assert.Equal(expected, Last(line), 5);
        }

        [Theory]
        [InlineData(EnumMethodCalcultaion.Simple, 59.090909)]
        [InlineData(EnumMethodCalcultaion.Exponential, 53.452116)]
        public void Stochastic_WritesKAndDIntoTheLinesPassedIn(EnumMethodCalcultaion method, double expectedK)
        {
            var k = Line("StockhasticK", method, EnumPriceSeries.Close, Period(5), ("Smoothing", 3));
            var d = Line("StockhasticD", method, EnumPriceSeries.Close, Period(3));
            var indicator = new IndiStochastic();
            indicator.Calculation(Series(), new List<SettingLines> { k, d });
            Assert.Equal(expectedK, Last(k), 5);
            Assert.Equal(C.Length, d.PriceSeriesSource.Count);
            Assert.Empty(indicator.LinesIndicators);
        }

        [Fact]
        public void BollingerAndEnvelopes_Period3_BandsAroundTheAverage()
        {
            // MA 15.3333; population deviation of 15, 16, 15 is 0.4714; envelopes at 10 %.
            var bb = new List<SettingLines> { Line("Ma", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, Period(3), ("Deviation", 2)),
                Line("Up", 0, 0), Line("Down", 0, 0) };
            var env = new List<SettingLines> { Line("Ma", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, Period(3), ("Koefficient", 10)),
                Line("Up", 0, 0), Line("Down", 0, 0) };
            new IndiBollingerBands().Calculation(Series(), bb);
            new IndiEnvelopes().Calculation(Series(), env);
            Assert.Equal(16.276142, Last(bb[1]), 5);
            Assert.Equal(14.390524, Last(bb[2]), 5);
            Assert.Equal(16.866667, Last(env[1]), 5);
            Assert.Equal(13.8, Last(env[2]), 5);
        }

        [Fact]
        public void BullsAndBearsPower_Period3_HighAndLowAgainstEma()
        {
            var bulls = Line("Bulls", EnumMethodCalcultaion.Exponential, EnumPriceSeries.Close, Period(3));
            var bears = Line("Bears", EnumMethodCalcultaion.Exponential, EnumPriceSeries.Close, Period(3));
            new IndiBullsPower().Calculation(Series(), new List<SettingLines> { bulls });
            new IndiBearsPower().Calculation(Series(), new List<SettingLines> { bears });
            Assert.Equal(16 - 15.001953, Last(bulls), 5);
            Assert.Equal(14 - 15.001953, Last(bears), 5);
        }

        [Fact]
        public void ChaikinVolatility_Period3_ChangeOfAveragedRange()
        {
            // Ranges 3,3,3 at bars 4..6 and 4,5,2 at bars 7..9: (11/3 - 3) / 3 * 100.
            var line = Line("ChaikinVolatility", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, Period(3));
            new IndiChaikinVolatility().Calculation(Series(), new List<SettingLines> { line });
            Assert.Equal(22.2222, Last(line), 4);
        }

        [Fact]
        public void AccumulationDistribution_SumsCloseLocationTimesVolume()
        {
            var line = Line("Ad", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close);
            new IndiAd().Calculation(Series(), new List<SettingLines> { line });
            Assert.Equal(-186.666667, Last(line), 5);
        }
    }

    public class StatisticTests
    {
        static StatisticDeals Deal(double profit, double percent) =>
            new StatisticDeals { ProfitLoss = profit, ProfitLossPercents = percent };

        [Fact]
        public void CalcStatistic_FiveDeals()
        {
            var stat = new Statistic { InitialCapital = 10000 };
            foreach (var (p, pc) in new[] { (100.0, 1.0), (-50, -0.5), (200, 2), (-20, -0.2), (60, 0.6) })
                stat.TradeDealsList.Add(Deal(p, pc));
            stat.CalcStatistic(new DateTime(2024, 1, 1), new DateTime(2024, 1, 10), 2);

            Assert.Equal(5, stat.CountDeals);
            Assert.Equal(3, stat.ProfitDeals);
            Assert.Equal(60, stat.ProfitDealsPercents);
            Assert.Equal(290, stat.NetProfitLoss);
            Assert.Equal(2.9, stat.NetProfitLossPercent, 6);
            Assert.Equal(120, stat.AvaregeProfit);
            Assert.Equal(-35, stat.AvaregeLoss);
            Assert.Equal(58, stat.AvaregeProfitLoss);
            Assert.Equal(3.43, stat.KoefWinning, 6);
            Assert.Equal(5.14, stat.ProfitFactor, 6);
            Assert.Equal(105.85, stat.YearProfitLossPercent, 6); // 2.9 % over 10 days, per year
        }

        [Fact]
        public void CalcCoefSharp_AddsZeroReturnsOnlyForDaysWithoutData()
        {
            var stat = new Statistic();
            stat.EquityPoint.AddRange(new double[] { 100, 101, 103, 102 });
            var d = new DateTime(2024, 1, 1);
            stat.CalcCoefSharp(new List<DateTime> { d, d.AddDays(1), d.AddDays(2), d.AddDays(5) }, 0);
            // Returns 0 (seed), 0, 1, then two empty days and 2/101 %: mean / sample deviation.
            var r = new List<double> { 0, 0, 1, 0, 0, Math.Round(2.0 / 101 * 100, 4) };
            double mean = r.Average();
            double sd = Math.Sqrt(r.Sum(x => (x - mean) * (x - mean)) / (r.Count - 1));
            Assert.Equal(Math.Round(mean / sd, 4), stat.KoefSharp, 4);
        }
    }

    public class ScriptSolutionModelTests
    {
        [Fact]
        public void LogikStatisticDay_MovesClosedDealsAndCountsTheDay()
        {
            var brm = new BaseRobotModel();
            var day = (StatisticDayModel)brm.StatisticDay;
            foreach (var (p, closed) in new[] { (100.0, true), (-40, true), (-10, true), (25, false) })
                day.TradeDealsOpenList.Add(new StatisticDeals { ProfitLoss = p, IsDealClose = closed });
            new ScriptSolution.Logic.Test.LogikStatisticDay().Execute(brm);

            Assert.Equal(3, day.TradeDealsCloseList.Count);
            Assert.Single(day.TradeDealsOpenList);
            Assert.Equal(3, day.CountDeals);
            Assert.Equal(50, day.NetProfitLoss);
            Assert.Equal(75, day.CurProfitLossDay);       // closed 50 plus the open deal's 25
            Assert.Equal(2, day.CurStreakDealLoss);
            Assert.Equal(-50, day.MaxDrownDown);          // from 100 down to 50
            Assert.Equal(2, day.ProfitFactor);
        }

        [Fact]
        public void Position_EntryPrice_NotifiesUnderItsOwnName()
        {
            var pos = new Position();
            var names = new List<string>();
            ((INotifyPropertyChanged)pos).PropertyChanged += (s, e) => names.Add(e.PropertyName);
            pos.EntryPrice = 101.5;
            Assert.Contains("EntryPrice", names);
        }

        static (ModulScriptModel script, List<InnerClassForTranslateParam> sent, FinInfoInstrument fin) NewScript()
        {
            var brm = new BaseRobotModel();
            var sent = new List<InnerClassForTranslateParam>();
            brm.EventBaseScript.OnSomething += (c, r) => sent.Add(c);
            var fin = new FinInfoInstrument { Symbol = "SBER", ClassCode = "TQBR" };
            fin.Candles.CloseSeries.AddRange(new double[] { 10, 11, 12 });
            var script = new ModulScriptModel
            {
                Brm = brm, FinInfo = fin, Service = new ServicePropertiesModel { ServerTime = new DateTime(2024, 1, 2) }
            };
            return (script, sent, fin);
        }

        [Fact]
        public void BuyAtMarket_SendsCommandWithBarCloseAndRoundedLot()
        {
            var (script, sent, fin) = NewScript();
            script.BuyAtMarket(1, 1.237, "enter", "C1", "A1", fin);
            var cmd = Assert.Single(sent);
            Assert.Equal(Cfg.EnumTypeCommand.BuyAtMarket, cmd.TypeCommand);
            Assert.Equal(11, cmd.OrderPrice);
            Assert.Equal(1.24, cmd.Lot);
            Assert.Equal("SBER", cmd.Symbol);
        }

        [Fact]
        public void CloseCommands_SendNothingForThePositionOfTheOtherSide()
        {
            var (script, sent, _) = NewScript();
            var longPos = new Position { IsLong = true, Symbol = "SBER" };
            script.CoverAtMarket(2, longPos, 1, "cover");
            Assert.Empty(sent);
            script.SellAtMarket(2, longPos, "exit", 1, false);
            Assert.Equal(Cfg.EnumTypeCommand.SellAtMarket, Assert.Single(sent).TypeCommand);
        }

        [Fact]
        public void SendOrder_MarketOrderGoesOutAsOpenPositionOfMarketType()
        {
            var (script, sent, _) = NewScript();
            script.SendOrder(new SimpleOrderModel { IsBuy = false, Qty = 3, Symbol = "SBER", ClassCode = "TQBR", IsMarket = true, UserParam = "copy" });
            var cmd = Assert.Single(sent);
            Assert.Equal(Cfg.EnumTypeCommand.OpenPosition, cmd.TypeCommand);
            Assert.Equal(BelbeNor.Config.CfgBelbeNor.EnumTypeOrders.Market, cmd.TypeOrders);
            Assert.Equal(BelbeNor.EnumOperation.Sell, cmd.Operation);
            Assert.Equal("copy", cmd.Signal);
        }
    }
}
