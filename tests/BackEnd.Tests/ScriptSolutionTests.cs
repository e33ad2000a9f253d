/*
 * Checks the ScriptSolution indicators, trading statistics and robot models against values worked
 * out by hand. IndicatorCalculationTests builds a ten-bar series and the SettingLines each
 * indicator writes its output into, then reads the value at the last bar; the warm-up theory
 * compares a calculation over all bars with repeated calls as bars arrive one at a time.
 * StatisticTests runs Statistic over a fixed list of deals and equity points.
 * ScriptSolutionModelTests checks the day statistic logic, property notification, robot copying in
 * both the binary clone and the copy constructor, and the commands a script sends through its
 * robot's event.
 */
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
        /// <summary>
        /// Bars are indexed 0 to 9; Series sets open equal to close, buy volume equal to V and sell
        /// volume to 50 on every bar.
        /// </summary>
        static readonly double[] C = { 10, 11, 12, 11, 13, 14, 13, 15, 16, 15 };
        static readonly double[] H = { 12, 12, 13, 13, 14, 16, 15, 17, 19, 16 };
        static readonly double[] L = { 9, 10, 11, 10, 11, 13, 12, 13, 14, 14 };
        static readonly double[] V = { 100, 200, 100, 300, 200, 100, 200, 300, 100, 200 };

        static ICandlesSeries Series()
        {
            var s = new CandlesSeries();
            for (int i = 0; i < C.Length; i++)
            {
                // Every call builds a new series, so no test sees values another test changed.
                s.CloseSeries.Add(C[i]); s.HighSeries.Add(H[i]); s.LowSeries.Add(L[i]); s.OpenSeries.Add(C[i]);
                s.Volume.Add(V[i]); s.VolBuy.Add(V[i]); s.VolSell.Add(50);
                // Bars 0 to 4 fall hourly from 10:00 on the first day; bar 5 is 29 hours after the
                // start, 15:00 the next day, so daily indicators see a day boundary between bars 4
                // and 5.
                s.DateTimeCandle.Add(new DateTime(2024, 1, 1, 10, 0, 0).AddHours(i < 5 ? i : 24 + i));
                // Median and typical prices are precomputed here: bar 9 has median (16 + 14) / 2 =
                // 15 and typical (16 + 14 + 15) / 3 = 15.
                s.MedianSeries.Add((H[i] + L[i]) / 2); s.TypicalSeries.Add((H[i] + L[i] + C[i]) / 3);
            }
            return s;
        }

        /// <summary>
        /// Each parameter becomes a SettingLineParam named by its control; callers pass 0 for the
        /// method and price series where the indicator ignores them, and the literal 0 converts to
        /// either enum.
        /// </summary>
        static SettingLines Line(string control, EnumMethodCalcultaion method, EnumPriceSeries price, params (string, double)[] param)
        {
            var line = new SettingLines { NameLineForControl = control, MethodCalculation = method, TypePriceSeries = price };
            foreach (var (name, value) in param)
                line.LineParam.Add(new SettingLineParam { NameControl = name, Value = value });
            return line;
        }

        /// <summary>
        /// The period parameter is named by the Period member of the parameter enum.
        /// </summary>
        static (string, double) Period(double value) => (Cfg.LineParamIndiEnum.Period.ToString(), value);

        /// <summary>
        /// Value of the line at the last bar.
        /// </summary>
        static double Last(SettingLines line) => line.PriceSeriesSource[line.PriceSeriesSource.Count - 1];

        [Theory]
        [InlineData(EnumMethodCalcultaion.Simple, 15.333333)]      // (15 + 16 + 15) / 3
        [InlineData(EnumMethodCalcultaion.Exponential, 15.001953)] // seeded with 10, k = 0.5
        [InlineData(EnumMethodCalcultaion.Smoothed, 14.786008)]    // (13 + 15 + 16 - 14.641975 + 15) / 3
        public void MovingAvarage_Period3(EnumMethodCalcultaion method, double expected)
        {
            var line = Line("Ma", method, EnumPriceSeries.Close, Period(3));
            // The indicator writes into the line passed in rather than returning a value.
            new MovingAvarage().Calculation(Series(), new List<SettingLines> { line });
            // One output value per bar, warm-up bars included.
            Assert.Equal(C.Length, line.PriceSeriesSource.Count);
            // Compared to 5 decimal places; for Exponential the EMA runs 10, 10.5, 11.25, 11.125,
            // ... and ends at 15.001953 on bar 9.
            Assert.Equal(expected, Last(line), 5);
        }

        [Fact]
        public void MomentumAndRoc_Period3_CompareWithCloseThreeBarsBack()
        {
            var mom = Line("Momentum", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, Period(3));
            var roc = Line("Roc", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, Period(3));
            new IndiMomentum().Calculation(Series(), new List<SettingLines> { mom });
            new IndiRoc().Calculation(Series(), new List<SettingLines> { roc });
            // With period 3, bar 2 has no close three bars back, so momentum is 0 there.
            Assert.Equal(0, mom.PriceSeriesSource[2]);
            // Momentum is close over the close three bars back, in percent: 15 / 13 × 100 at bar
            // 9.
            Assert.Equal(15.0 / 13 * 100, Last(mom), 6);
            Assert.Equal((15.0 - 13) / 13 * 100, Last(roc), 6);
        }

        [Fact]
        public void PriceChannel_Period3_HighestHighAndLowestLow()
        {
            var up = Line("UpChannel", EnumMethodCalcultaion.Simple, EnumPriceSeries.High, Period(3));
            var down = Line("DownChannel", EnumMethodCalcultaion.Simple, EnumPriceSeries.Low, Period(3));
            new PriceChannel().Calculation(Series(), new List<SettingLines> { up, down });
            // Highs of bars 7 to 9 are 17, 19, 16 and lows 13, 14, 14, so the channel is 19 over
            // 13.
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
            // For Median the prices 15, 16.5, 15 with volumes 300, 100, 200 give 9150 / 600 =
            // 15.25.
            Assert.Equal(expected, Last(line), 5);
        }

        [Theory]
        [InlineData(EnumMethodCalcultaion.Simple, 59.090909)]
        [InlineData(EnumMethodCalcultaion.Exponential, 53.452116)]
        public void Stochastic_WritesKAndDIntoTheLinesPassedIn(EnumMethodCalcultaion method, double expectedK)
        {
            // %K uses a five-bar window smoothed over 3 bars; %D averages it over 3.
            var k = Line("StockhasticK", method, EnumPriceSeries.Close, Period(5), ("Smoothing", 3));
            var d = Line("StockhasticD", method, EnumPriceSeries.Close, Period(3));
            var indicator = new IndiStochastic();
            indicator.Calculation(Series(), new List<SettingLines> { k, d });
            Assert.Equal(expectedK, Last(k), 5);
            Assert.Equal(C.Length, d.PriceSeriesSource.Count);
            // The indicator keeps no lines of its own; everything it computes goes into k and d.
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
            // Upper band 15.3333 + 2 × 0.4714 = 16.2761, lower 15.3333 − 0.9428 = 14.3905.
            Assert.Equal(16.276142, Last(bb[1]), 5);
            Assert.Equal(14.390524, Last(bb[2]), 5);
            // Envelopes at 10 %: 15.3333 × 1.1 = 16.8667 and 15.3333 × 0.9 = 13.8.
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
            // Bulls power is the high of bar 9 minus the three-bar EMA of closes; bears power uses
            // the low, 14.
            Assert.Equal(16 - 15.001953, Last(bulls), 5);
            Assert.Equal(14 - 15.001953, Last(bears), 5);
        }

        [Fact]
        public void AtrAndRsiQuik_Period3_WilderAverages()
        {
            // True ranges 3,2,2,3,3,3,3,4,5,2: first ATR is their mean over 3 bars, then (prev*2 + TR)/3.
            // RSI: up and down moves averaged the same way from bar 3; 100 * up / (up + down).
            var atr = Line("Atr", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, Period(3));
            var rsi = Line("Rsi", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, Period(3));
            new IndiAtr().Calculation(Series(), new List<SettingLines> { atr });
            new IndiRsiQuik().Calculation(Series(), new List<SettingLines> { rsi });
            Assert.Equal(3.220241, Last(atr), 5);
            Assert.Equal(61.296509, Last(rsi), 5);
        }

        [Fact]
        public void CciAndMoneyFlow_Period3_OnTypicalPrice()
        {
            // Typical prices of bars 7..9: 15, 16.3333, 15; CCI = (15 - 15.4444) / (0.015 * 0.5926).
            // MFI: money flow of the rising bars 7 and 8 (4500 + 1633.33) against falling bar 9 (3000).
            var cci = Line("Cci", EnumMethodCalcultaion.Simple, EnumPriceSeries.Typical, Period(3));
            var mfi = Line("Mfi", EnumMethodCalcultaion.Simple, EnumPriceSeries.Typical, Period(3));
            new IndiCci().Calculation(Series(), new List<SettingLines> { cci });
            new IndiMoneyFlowIndex().Calculation(Series(), new List<SettingLines> { mfi });
            // A typical price below its mean by exactly a third of the mean deviation over 0.015
            // gives −50.
            Assert.Equal(-50, Last(cci), 5);
            Assert.Equal(67.153285, Last(mfi), 5);
        }

        [Fact]
        public void AwesomeAndAccelerationOscillators_OnMedianPrice()
        {
            // Median prices of bars 6..9: 13.5, 15, 16.5, 15; SMA(2) 15.75 - SMA(4) 15.
            var line = Line("Ao", EnumMethodCalcultaion.Simple, EnumPriceSeries.Median, ("ShortPeriod", 2), ("LongPeirod", 4));
            new IndiAo().Calculation(Series(), new List<SettingLines> { line });
            Assert.Equal(0.75, Last(line), 6);
            // AC: AO minus its SMA(2): 0.75 - (0.875 + 0.75) / 2.
            var ac = Line("Ac", EnumMethodCalcultaion.Simple, EnumPriceSeries.Median, ("ShortPeriod", 2), ("LongPeirod", 4));
            new IndiAc().Calculation(Series(), new List<SettingLines> { ac });
            Assert.Equal(-0.0625, Last(ac), 6);
        }

        [Theory]
        [InlineData("All", 1300)]   // buy minus sell volume over all bars
        [InlineData("Daily", 650)]  // bars 5..9 are on the second day
        public void CumulVolume_SumsBuyMinusSellVolumeOverThePeriod(string type, double expected)
        {
            var line = Line("CumulVolume", 0, 0);
            line.LineParam.Add(new SettingLineParam { NameControl = "Type", ValueString = type });
            new IndiCumulVolume().Calculation(Series(), new List<SettingLines> { line });
            // Each bar adds buy minus sell volume; over all bars that is 1800 − 500 = 1300, over
            // the five bars of the second day 900 − 250 = 650.
            Assert.Equal(expected, Last(line));
        }

        [Fact]
        public void AdxAndDiPlus_Period3_DirectionalMovesOverTrueRange()
        {
            // +DM/TR*100 of bars 7..9: 50, 40, 0, so DI+ = 30 and DI- = 0 (no down move there);
            // DX of bars 7..9: 55.56, 45.95, 100, ADX = 67.167.
            var adx = new List<SettingLines> { Line("Adx", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, Period(3)),
                Line("DIPlus", 0, 0), Line("DIMinus", 0, 0) };
            var diPlus = Line("DiPlus", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, Period(3));
            new IndiAdx().Calculation(Series(), adx);
            new IndiDiPlus().Calculation(Series(), new List<SettingLines> { diPlus });
            Assert.Equal(30, Last(adx[1]), 6);
            Assert.Equal(0, Last(adx[2]), 6);
            Assert.Equal(67.167167, Last(adx[0]), 5);
            // The standalone DI+ indicator must agree with the DI+ line of the ADX.
            Assert.Equal(30, Last(diPlus));
        }

        [Fact]
        public void Macd_PercentDifferenceOfAverages_SignalAndHistogram()
        {
            // Last bar: SMA(2) 15.5 against SMA(4) 14.75 is 5.084746 %; the signal is the SMA(3) of
            // 1.818182, 6.896552, 5.084746; the histogram is their difference.
            var lines = new List<SettingLines>
            {
                Line("Macd", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, ("ShortPeriod", 2), ("LongPeirod", 4)),
                Line("SignalLine", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, Period(3)),
                Line("MacdHistogramm", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close)
            };
            // The names shown for the three lines are set alongside their control names.
            lines[0].NameLine = "Macd"; lines[1].NameLine = "SignalLine"; lines[2].NameLine = "MACD histogramm";
            new IndiMacd().Calculation(Series(), lines);
            // MACD here is the percentage difference of the averages: 0.75 / 14.75 × 100 =
            // 5.084746.
            Assert.Equal(5.084746, Last(lines[0]), 6);
            Assert.Equal(4.599827, Last(lines[1]), 5);
            // Histogram 5.084746 − 4.599827 = 0.484919.
            Assert.Equal(0.484919, Last(lines[2]), 5);
        }

        [Fact]
        public void Trix_Period3_ChangeOfTripleAverage()
        {
            // Triple SMA(3) of the closes: 13.3333 at bar 8 and 14 at bar 9, a 5 % change.
            var line = Line("Trix", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, Period(3));
            new IndiTrix().Calculation(Series(), new List<SettingLines> { line });
            Assert.Equal(5, Last(line), 6);
        }

        [Fact]
        public void Ichimoku_TenkanAndKijun_MidpointsOfTheRange()
        {
            // Tenkan over bars 7..9: (19 + 13) / 2; Kijun over bars 5..9: (19 + 12) / 2.
            var lines = new List<SettingLines>
            {
                Line("Tenkan", 0, 0, Period(3)), Line("Kijun", 0, 0, Period(5)),
                Line("Senkou Span1", 0, 0, Period(5), ("HorizontalShift", 2)), Line("Senkou Span2", 0, 0)
            };
            lines[0].NameLine = "Tenkan"; lines[1].NameLine = "Kijun"; lines[2].NameLine = "Senkou"; lines[3].NameLine = "Senkou Span2";
            new IndiIchimoku().Calculation(Series(), lines);
            // Tenkan and Kijun are read from their own lines; the Senkou lines get values but are
            // not checked here.
            Assert.Equal(16, Last(lines[0]));
            Assert.Equal(15.5, Last(lines[1]));
        }

        [Fact]
        public void VolBuySell_CopiesBuyAndSellVolume()
        {
            var buy = Line("VolBuy", 0, 0);
            var sell = Line("VolSell", 0, 0);
            new IndiVolBuySell().Calculation(Series(), new List<SettingLines> { buy, sell });
            // The buy line equals V bar for bar, and every value of the sell line is 50.
            Assert.Equal(V, buy.PriceSeriesSource);
            Assert.All(sell.PriceSeriesSource, v => Assert.Equal(50, v));
        }

        [Fact]
        public void Osma_AbsoluteDifferenceOfAverages_SignalAndHistogram()
        {
            // Last bar: SMA(2) 15.5 - SMA(4) 14.75 = 0.75; signal SMA(3) of 0.25, 1, 0.75.
            var macd = Line("MacdLine", 0, EnumPriceSeries.Close, ("ShortPeriod", 2), ("ShortMethod", 0), ("LongPeirod", 4), ("LongMethod", 0));
            // The two method parameters are given as text, in ValueString, not as numbers.
            macd.LineParam[1].ValueString = macd.LineParam[3].ValueString = "Simple";
            var lines = new List<SettingLines> { macd, Line("SignalLine", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, Period(3)), Line("OsmaHist", 0, 0) };
            new IndiOsma().Calculation(Series(), lines);
            Assert.Equal(0.75, Last(lines[0]), 6);
            Assert.Equal(0.666667, Last(lines[1]), 5);
            // Histogram 0.75 − 0.666667 = 0.083333.
            Assert.Equal(0.083333, Last(lines[2]), 5);
        }

        [Fact]
        public void Ama_Period3_AdaptsTheSmoothingToTheEfficiencyRatio()
        {
            // Seeded with the close of bar 2; then AMA += (ER * (2/3 - 2/31) + 2/31)^2 * (C - AMA),
            // ER = |C[i] - C[i-3]| / sum of |bar-to-bar changes| over 3 bars.
            var line = Line("Ama", 0, EnumPriceSeries.Close, ("AmaPeriod", 3), ("FaseEmaPeriod", 2), ("SlowEmaPeriod", 30));
            new IndiAma().Calculation(Series(), new List<SettingLines> { line });
            Assert.Equal(13.43807, Last(line), 5);
        }

        [Fact]
        public void Fractals_Window3_KeepTheLastFractalAndMarkWhereItIsFound()
        {
            // Highs 12,12,13,13,14,16,15,17,19,16: the last up fractal is bar 5 (16), found at bar 7;
            // lows 9,10,11,10,11,13,12,13,14,14: the last down fractal is bar 6 (12), found at bar 8.
            var lines = new List<SettingLines> { Line("UpFractal", 0, EnumPriceSeries.High, Period(3)),
                Line("DownFractal", 0, EnumPriceSeries.Low, Period(3)), Line("UpDotFractal", 0, 0), Line("DownDotFractal", 0, 0) };
            new IndiFractals().Calculation(Series(), lines);
            Assert.Equal(16, Last(lines[0]));
            Assert.Equal(12, Last(lines[1]));
            // The dot line holds the fractal's price at the bar where it was found, bar 7.
            Assert.Equal(16, lines[2].PriceSeriesSource[7]);
            // At bar 9 no fractal is found, so the dot line is 0 there.
            Assert.Equal(0, Last(lines[2]));
            Assert.Equal(12, lines[3].PriceSeriesSource[8]);
        }

        [Fact]
        public void ChaikinVolatility_Period3_ChangeOfAveragedRange()
        {
            // Ranges 3,3,3 at bars 4..6 and 4,5,2 at bars 7..9: (11/3 - 3) / 3 * 100.
            var line = Line("ChaikinVolatility", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, Period(3));
            new IndiChaikinVolatility().Calculation(Series(), new List<SettingLines> { line });
            // Averaged range 11/3 now against 3 three bars back: (3.6667 − 3) / 3 × 100 = 22.2222.
            Assert.Equal(22.2222, Last(line), 4);
        }

        [Fact]
        public void AccumulationDistributionAndChaikinOscillator()
        {
            var line = Line("Ad", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close);
            new IndiAd().Calculation(Series(), new List<SettingLines> { line });
            // Each bar adds ((C − L) − (H − C)) / (H − L) × volume: bar 0 adds −33.33, bar 3 −100,
            // bar 4 +66.67, bar 5 −33.33, bar 6 −66.67, bar 8 −20, the rest 0, for −186.67.
            Assert.Equal(-186.666667, Last(line), 5);
            // Chaikin oscillator: SMA(2) - SMA(4) of that line at the last bar, -186.67 - -176.67.
            var osc = Line("ChaikinOscillator", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, ("ShortPeriod", 2), ("LongPeirod", 4));
            new IndiChaikinOscillator().Calculation(Series(), new List<SettingLines> { osc });
            Assert.Equal(-10, Last(osc), 6);
        }

        // indicators

        static ICandlesSeries Series(int bars)
        {
            // Shorter series for the warm-up tests: the first bars values of the full series, each
            // column copied.
            var all = (CandlesSeries)Series();
            var s = new CandlesSeries();
            for (int i = 0; i < bars; i++)
            {
                s.CloseSeries.Add(all.CloseSeries[i]); s.HighSeries.Add(all.HighSeries[i]); s.LowSeries.Add(all.LowSeries[i]);
                s.OpenSeries.Add(all.OpenSeries[i]); s.Volume.Add(all.Volume[i]); s.VolBuy.Add(all.VolBuy[i]); s.VolSell.Add(all.VolSell[i]);
                s.DateTimeCandle.Add(all.DateTimeCandle[i]); s.MedianSeries.Add(all.MedianSeries[i]); s.TypicalSeries.Add(all.TypicalSeries[i]);
            }
            return s;
        }

        /// <summary>
        /// Returns a new indicator with a factory for its lines, so the one-pass run and the
        /// stepwise run share no state; any name not listed falls through to VWAP on the median
        /// price.
        /// </summary>
        static (AbstractIndicators, Func<List<SettingLines>>) WarmUpCase(string name)
        {
            switch (name)
            {
                case "Ac": return (new IndiAc(), () => new List<SettingLines> { Line("Ac", EnumMethodCalcultaion.Simple, EnumPriceSeries.Median, ("ShortPeriod", 2), ("LongPeirod", 6)) });
                case "Cci": return (new IndiCci(), () => new List<SettingLines> { Line("Cci", EnumMethodCalcultaion.Simple, EnumPriceSeries.Typical, Period(5)) });
                case "Fractals": return (new IndiFractals(), () => new List<SettingLines> { Line("UpFractal", 0, EnumPriceSeries.High, Period(3)),
                    Line("DownFractal", 0, EnumPriceSeries.Low, Period(3)), Line("UpDotFractal", 0, 0), Line("DownDotFractal", 0, 0) });
                case "FractalsDotted": return (new IndiFractalsDotted(), () => new List<SettingLines> { Line("UpFractal", 0, EnumPriceSeries.High, Period(3)), Line("DownFractal", 0, EnumPriceSeries.Low, Period(3)) });
                case "Osma": return (new IndiOsma(), () =>
                {
                    var macd = Line("MacdLine", 0, EnumPriceSeries.Close, ("ShortPeriod", 2), ("ShortMethod", 0), ("LongPeirod", 4), ("LongMethod", 0));
                    macd.LineParam[1].ValueString = macd.LineParam[3].ValueString = "Simple";
                    return new List<SettingLines> { macd, Line("SignalLine", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, Period(3)), Line("OsmaHist", 0, 0) };
                });
                // Pivot lines take a left and right window of 2 and 1 bars instead of a period.
                case "Pivot": return (new IndiPivot(), () => new List<SettingLines> { Line("UpPivot", 0, EnumPriceSeries.High, ("Left", 2), ("Right", 1)),
                    Line("DownPivot", 0, EnumPriceSeries.Low, ("Left", 2), ("Right", 1)), Line("PointUpPivot", 0, 0), Line("PointDownPivot", 0, 0) });
                case "Macd": return (new IndiMacd(), () =>
                {
                    var lines = new List<SettingLines> { Line("Macd", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, ("ShortPeriod", 2), ("LongPeirod", 4)),
                        Line("SignalLine", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, Period(3)), Line("MacdHistogramm", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close) };
                    lines[0].NameLine = "Macd"; lines[1].NameLine = "SignalLine"; lines[2].NameLine = "MACD histogramm";
                    return lines;
                });
                case "Stochastic": return (new IndiStochastic(), () => new List<SettingLines> { Line("StockhasticK", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, Period(5), ("Smoothing", 3)),
                    Line("StockhasticD", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, Period(3)) });
                case "ChaikinVolatility": return (new IndiChaikinVolatility(), () => new List<SettingLines> { Line("ChaikinVolatility", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, Period(3)) });
                case "ChaikinOscillator": return (new IndiChaikinOscillator(), () => new List<SettingLines> { Line("ChaikinOscillator", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, ("ShortPeriod", 2), ("LongPeirod", 4)) });
                case "Momentum": return (new IndiMomentum(), () => new List<SettingLines> { Line("Momentum", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, Period(3)) });
                case "Roc": return (new IndiRoc(), () => new List<SettingLines> { Line("Roc", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, Period(3)) });
                // Parabolic SAR starts its step at 0.02 and caps it at 0.2; the second line is
                // SarPrev.
                case "ParabolicSar": return (new IndiParabolicSar(), () => new List<SettingLines> { Line("Sar", 0, 0, ("Step", 0.02), ("MaxStep", 0.2)), Line("SarPrev", 0, 0) });
                default: return (new IndiVwap(), () => new List<SettingLines> { Line("Vwap", EnumMethodCalcultaion.Simple, EnumPriceSeries.Median, Period(3)) });
            }
        }

        [Theory]
        [InlineData("Ac")]
        [InlineData("Cci")]
        [InlineData("Fractals")]
        [InlineData("FractalsDotted")]
        [InlineData("Osma")]
        [InlineData("Pivot")]
        [InlineData("Macd")]
        [InlineData("Stochastic")]
        [InlineData("ChaikinVolatility")]
        [InlineData("ChaikinOscillator")]
        [InlineData("Momentum")]
        [InlineData("Roc")]
        [InlineData("ParabolicSar")]
        [InlineData("Vwap")]
        public void Indicator_RecalculatedOnEachNewBar_MatchesOneCalculationOverAllBars(string name)
        {
            // A robot or chart calls Calculation again with the same lines as each bar arrives and
            // as the forming bar changes; warm-up bars must keep one value each.
            var (once, linesOnce) = WarmUpCase(name);
            var expected = linesOnce();
            // Reference: one calculation over all ten bars.
            once.Calculation(Series(), expected);
            var (stepwise, linesStepwise) = WarmUpCase(name);
            var actual = linesStepwise();
            for (int bars = 1; bars <= C.Length; bars++)
            {
                // Each step sees only the first bars values, as the series stood when that bar
                // arrived.
                var series = Series(bars);
                stepwise.Calculation(series, actual);
                // A second call on the same series stands for an update of the forming bar.
                stepwise.Calculation(series, actual);
                // After both calls every line must hold exactly one value per bar, so a repeated
                // call replaces the last bar's value instead of adding another.
                Assert.All(actual, line => Assert.Equal(bars, line.PriceSeriesSource.Count));
            }
            for (int l = 0; l < expected.Count; l++)
                for (int i = 0; i < C.Length; i++)
                    Assert.Equal(expected[l].PriceSeriesSource[i], actual[l].PriceSeriesSource[i], 6);
        }

        [Fact]
        public void Stochastic_DAveragesKWithTheMethodOfTheDLine()
        {
            // Only %D offers its method in the settings (IsMethodCalculation); %K keeps Simple.
            var k = Line("StockhasticK", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, Period(5), ("Smoothing", 3));
            var d = Line("StockhasticD", EnumMethodCalcultaion.Exponential, EnumPriceSeries.Close, Period(3));
            new IndiStochastic().Calculation(Series(), new List<SettingLines> { k, d });
            var ema = new List<double>();
            // Ema is the shared helper from ParamIndicators; a three-bar EMA of %K is the expected
            // %D because the D line asks for Exponential.
            Ema(k.PriceSeriesSource, 3, ema, 0);
            Assert.Equal(ema[ema.Count - 1], Last(d), 6);
        }

        [Fact]
        public void AccumulationDistributionAndChaikinVolatility_FlatBarsStayFinite()
        {
            // Bar 2 closes at 12 with no range: it adds nothing to A/D (as its 13/11 range did).
            var flat = (CandlesSeries)Series();
            // Bar 2 becomes a bar with no range: high and low both equal its close of 12.
            flat.HighSeries[2] = flat.LowSeries[2] = 12;
            var ad = Line("Ad", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close);
            new IndiAd().Calculation(flat, new List<SettingLines> { ad });
            Assert.Equal(-186.666667, Last(ad), 5);
            // Bars 0..3 without range: the averaged range three bars back is 0, so the change is 0.
            for (int i = 0; i < 4; i++) flat.HighSeries[i] = flat.LowSeries[i] = flat.CloseSeries[i];
            var cv = Line("ChaikinVolatility", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, Period(3));
            new IndiChaikinVolatility().Calculation(flat, new List<SettingLines> { cv });
            // No value may be NaN or infinite, so the zero divisor must not reach a division.
            Assert.All(cv.PriceSeriesSource, v => Assert.True(!double.IsNaN(v) && !double.IsInfinity(v)));
        }

        [Fact]
        public void Adx_AfterClear_RebuildsTheLinesForTheNewBars()
        {
            var expected = new List<SettingLines> { Line("ADX row", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, Period(3)), Line("DIPlus", 0, 0), Line("DIMinus", 0, 0) };
            new IndiAdx2().Calculation(Series(), expected);
            var adx2 = new IndiAdx2();
            var lines = new List<SettingLines> { Line("ADX row", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, Period(3)), Line("DIPlus", 0, 0), Line("DIMinus", 0, 0) };
            // A calculation on eight bars leaves state in the indicator and its lines.
            adx2.Calculation(Series(8), lines);
            // Clear drops what the indicator has built; the next call must start again on the new
            // series.
            adx2.Clear();
            adx2.Calculation(Series(), lines);
            Assert.Equal(Last(expected[0]), Last(lines[0]), 6);
            // The lines hold ten values afterwards, not the eight earlier ones followed by ten
            // more.
            Assert.Equal(C.Length, lines[0].PriceSeriesSource.Count);

            var adxExpected = new List<SettingLines> { Line("Adx", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, Period(3)), Line("DIPlus", 0, 0), Line("DIMinus", 0, 0) };
            new IndiAdx().Calculation(Series(), adxExpected);
            var adx = new IndiAdx();
            var adxLines = new List<SettingLines> { Line("Adx", EnumMethodCalcultaion.Simple, EnumPriceSeries.Close, Period(3)), Line("DIPlus", 0, 0), Line("DIMinus", 0, 0) };
            adx.Calculation(Series(8), adxLines);
            adx.Clear();
            adx.Calculation(Series(), adxLines);
            // The ADX after Clear must equal the one-pass value, 67.167167.
            Assert.Equal(67.167167, Last(adxLines[0]), 5);
            Assert.Equal(C.Length, adxLines[0].PriceSeriesSource.Count);
        }
    }

    public class StatisticTests
    {
        /// <summary>
        /// A closed deal reduced to its profit in money and in percent, the only fields the
        /// statistic reads in these tests.
        /// </summary>
        static StatisticDeals Deal(double profit, double percent) =>
            new StatisticDeals { ProfitLoss = profit, ProfitLossPercents = percent };

        [Fact]
        public void CalcStatistic_FiveDeals()
        {
            // Initial capital 10000 is the base for the percentage results.
            var stat = new Statistic { InitialCapital = 10000 };
            foreach (var (p, pc) in new[] { (100.0, 1.0), (-50, -0.5), (200, 2), (-20, -0.2), (60, 0.6) })
                stat.TradeDealsList.Add(Deal(p, pc));
            // Statistics over the five deals for a period from the 1st to the 10th.
            stat.CalcStatistic(new DateTime(2024, 1, 1), new DateTime(2024, 1, 10), 2);

            Assert.Equal(5, stat.CountDeals);
            Assert.Equal(3, stat.ProfitDeals);
            // 3 winning deals of 5 is 60 %.
            Assert.Equal(60, stat.ProfitDealsPercents);
            Assert.Equal(290, stat.NetProfitLoss);
            // Net 100 − 50 + 200 − 20 + 60 = 290, which is 2.9 % of 10000.
            Assert.Equal(2.9, stat.NetProfitLossPercent, 6);
            // Average profit 360 / 3 = 120, average loss −70 / 2 = −35, average result 290 / 5 =
            // 58.
            Assert.Equal(120, stat.AvaregeProfit);
            Assert.Equal(-35, stat.AvaregeLoss);
            Assert.Equal(58, stat.AvaregeProfitLoss);
            // 120 / 35 = 3.4286 and 360 / 70 = 5.1429, both expected at two decimals.
            Assert.Equal(3.43, stat.KoefWinning, 6);
            Assert.Equal(5.14, stat.ProfitFactor, 6);
            // 2.9 × 365 / 10 = 105.85.
            Assert.Equal(105.85, stat.YearProfitLossPercent, 6); // 2.9 % over 10 days, per year
        }

        [Fact]
        public void CalcCoefSharp_AddsZeroReturnsOnlyForDaysWithoutData()
        {
            var stat = new Statistic();
            // One equity point for each of the four dates passed to CalcCoefSharp.
            stat.EquityPoint.AddRange(new double[] { 100, 101, 103, 102 });
            var d = new DateTime(2024, 1, 1);
            // Days 3 and 4 have no date in the list, between d + 2 and d + 5.
            stat.CalcCoefSharp(new List<DateTime> { d, d.AddDays(1), d.AddDays(2), d.AddDays(5) }, 0);
            // Returns 0 (seed), 0, 1, then two empty days and 2/101 %: mean / sample deviation.
            var r = new List<double> { 0, 0, 1, 0, 0, Math.Round(2.0 / 101 * 100, 4) };
            double mean = r.Average();
            // Sample standard deviation, divided by n − 1 = 5 for the six returns.
            double sd = Math.Sqrt(r.Sum(x => (x - mean) * (x - mean)) / (r.Count - 1));
            // The Sharpe ratio is the mean over this deviation, compared at 4 decimals.
            Assert.Equal(Math.Round(mean / sd, 4), stat.KoefSharp, 4);
        }
    }

    public class ScriptSolutionModelTests
    {
        [Fact]
        public void LogikStatisticDay_MovesClosedDealsAndCountsTheDay()
        {
            // StatisticDay is read through its concrete type to reach the open and closed deal
            // lists.
            var brm = new BaseRobotModel();
            var day = (StatisticDayModel)brm.StatisticDay;
            foreach (var (p, closed) in new[] { (100.0, true), (-40, true), (-10, true), (25, false) })
                day.TradeDealsOpenList.Add(new StatisticDeals { ProfitLoss = p, IsDealClose = closed });
            // One pass of the day statistic logic over the robot.
            new ScriptSolution.Logic.Test.LogikStatisticDay().Execute(brm);

            // The three closed deals move to the closed list; the open 25 stays.
            Assert.Equal(3, day.TradeDealsCloseList.Count);
            Assert.Single(day.TradeDealsOpenList);
            // Only closed deals count: 3 of them, netting 100 − 40 − 10 = 50.
            Assert.Equal(3, day.CountDeals);
            Assert.Equal(50, day.NetProfitLoss);
            Assert.Equal(75, day.CurProfitLossDay);       // closed 50 plus the open deal's 25
            // The two losing deals come last, so the current losing streak is 2.
            Assert.Equal(2, day.CurStreakDealLoss);
            Assert.Equal(-50, day.MaxDrownDown);          // from 100 down to 50
            // Profit factor 100 / (40 + 10) = 2.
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

        [Fact]
        public void CopiedRobot_KeepsItsRiskSettings()
        {
            var brm = new BaseRobotModel { LimitMoneyAll = 500000, IsSizeLot = true };
            brm.RiskRobotModel.Conditions.Add(new ScriptSolution.Model.ModelsForRobots.RiskModel { Name = "loss" });
            brm.SymbolLimits.Add(new SymbolLimitModel { Symbol = "SBER", MoneyLimit = 20000 });
            // The copy goes through DeepClone, so risk conditions, symbol limits and plain
            // settings must survive it.
            var copy = (BaseRobotModel)Adapter.Config.ConfigTermins.DeepClone(brm);   // as RobotsBaseView copies a robot
            Assert.Equal("loss", Assert.Single(copy.RiskRobotModel.Conditions).Name);
            var limit = Assert.Single(copy.SymbolLimits);
            Assert.Equal(("SBER", 20000.0), (limit.Symbol, limit.MoneyLimit));
            Assert.Equal(500000, copy.LimitMoneyAll);
            Assert.True(copy.IsSizeLot);
        }

        static (ModulScriptModel script, List<InnerClassForTranslateParam> sent, FinInfoInstrument fin) NewScript()
        {
            var brm = new BaseRobotModel();
            var sent = new List<InnerClassForTranslateParam>();
            // Every command the script sends is captured through the robot's OnSomething event.
            brm.EventBaseScript.OnSomething += (c, r) => sent.Add(c);
            var fin = new FinInfoInstrument { Symbol = "SBER", ClassCode = "TQBR" };
            // Closes 10, 11, 12 for bars 0 to 2 of SBER.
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
            // Bar 1, so the order price is that bar's close, 11; the lot 1.237 is rounded to two
            // places, 1.24.
            script.BuyAtMarket(1, 1.237, "enter", "C1", "A1", fin);
            var cmd = Assert.Single(sent);
            Assert.Equal(Cfg.EnumTypeCommand.BuyAtMarket, cmd.TypeCommand);
            Assert.Equal(11, cmd.OrderPrice);
            Assert.Equal(1.24, cmd.Lot);
            Assert.Equal("SBER", cmd.Symbol);
        }

        [Fact]
        public void BuyAtMarket_SymbolTheScriptDoesNotHold_GetsNoPrice()
        {
            var (script, sent, _) = NewScript();
            // The command is still sent for a symbol the script does not hold, but with price 0.
            script.BuyAtMarket(1, 1, "enter", "C1", "A1", new FinInfoInstrument { Symbol = "NOPE", ClassCode = "TQBR" });
            Assert.Equal(0, Assert.Single(sent).OrderPrice);
        }

        [Fact]
        public void CloseCommands_SendNothingForThePositionOfTheOtherSide()
        {
            var (script, sent, _) = NewScript();
            var longPos = new Position { IsLong = true, Symbol = "SBER" };
            // Covering applies to a short position, so a long one produces no command.
            script.CoverAtMarket(2, longPos, 1, "cover");
            Assert.Empty(sent);
            // Selling applies to a long position, so exactly one SellAtMarket command goes out.
            script.SellAtMarket(2, longPos, "exit", 1, false);
            Assert.Equal(Cfg.EnumTypeCommand.SellAtMarket, Assert.Single(sent).TypeCommand);
        }

        [Fact]
        public void SendOrder_MarketOrderGoesOutAsOpenPositionOfMarketType()
        {
            var (script, sent, _) = NewScript();
            // A market sell of 3 with a user parameter that comes back as the command's signal.
            script.SendOrder(new SimpleOrderModel { IsBuy = false, Qty = 3, Symbol = "SBER", ClassCode = "TQBR", IsMarket = true, UserParam = "copy" });
            var cmd = Assert.Single(sent);
            Assert.Equal(Cfg.EnumTypeCommand.OpenPosition, cmd.TypeCommand);
            Assert.Equal(BelbeNor.Config.CfgBelbeNor.EnumTypeOrders.Market, cmd.TypeOrders);
            Assert.Equal(BelbeNor.EnumOperation.Sell, cmd.Operation);
            Assert.Equal("copy", cmd.Signal);
        }

        // models
        [Fact]
        public void RobotCopy_KeepsTheCommissionsParamsAndDealPointsOfTheSource()
        {
            var src = new BaseRobotModel();
            var trade = new ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen();
            trade.Statistic.ProfitLossPoint = 7;
            trade.Statistic.RealProfitLossPoint = 6;
            src.TradeList.Add(trade);
            src.OrderOpenCloseType.ComissionCommon.ComisModelList.Add(new ComissionModel { Symbol = "SBER", Accuracy = 3, AddComission = "0.5" });
            src.ParamOptimizationsRobot.Add(new ParamOptimization { NameParam = "period", IsOptimization = true, IsVisibleOnlyModulControl = true });

            // The copy constructor, not DeepClone, makes this copy.
            var dst = new BaseRobotModel(src);                                        // as LogicModuls copies robots before a save

            var deal = Assert.Single(dst.TradeList).Statistic;
            // The trade's point results are carried over into the copy.
            Assert.Equal((7.0, 6.0), (deal.ProfitLossPoint, deal.RealProfitLossPoint));
            var com = Assert.Single(dst.OrderOpenCloseType.ComissionCommon.ComisModelList);
            // The commission's accuracy and extra commission survive the copy.
            Assert.Equal((3, "0.5"), (com.Accuracy, com.AddComission));
            var param = Assert.Single(dst.ParamOptimizationsRobot);
            Assert.True(param.IsOptimization);
            Assert.True(param.IsVisibleOnlyModulControl);
        }

        [Fact]
        public void RobotCopy_EditingItsTimeWindowsLeavesTheSourceAlone()
        {
            var src = new BaseRobotModel();
            src.TimeTradeModel.TimeOpenPozModelslist.Add(new ScriptSolution.Model.ModelsForRobots.TimeOpenPozModel { IsUse = true, IsMarket = true, TimeBeforeEnd = 5 });

            var dst = new BaseRobotModel(src);
            var window = Assert.Single(dst.TimeTradeModel.TimeOpenPozModelslist);
            Assert.Equal((true, 5), (window.IsMarket, window.TimeBeforeEnd));
            // Changing the copied window and adding another must not reach the source robot's
            // list.
            window.IsUse = false;
            dst.TimeTradeModel.TimeOpenPozModelslist.Add(new ScriptSolution.Model.ModelsForRobots.TimeOpenPozModel());

            // The source still has one window, and it is still in use.
            Assert.True(Assert.Single(src.TimeTradeModel.TimeOpenPozModelslist).IsUse);
        }

        [Fact]
        public void SavedRobot_KeepsMarketTimeRuleAndDealPoints()
        {
            var brm = new BaseRobotModel();
            brm.TimeTradeModel.TimeOpenPozModelslist.Add(new ScriptSolution.Model.ModelsForRobots.TimeOpenPozModel { IsUse = true, IsMarket = true });
            var trade = new ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen();
            trade.Statistic.ProfitLossPoint = 12.5;
            trade.Statistic.RealProfitLossPoint = 11;
            brm.TradeList.Add(trade);

            // DeepClone produces the copy these checks read from.
            var copy = (BaseRobotModel)Adapter.Config.ConfigTermins.DeepClone(brm);   // the binary form robots are saved in
            Assert.True(Assert.Single(copy.TimeTradeModel.TimeOpenPozModelslist).IsMarket);
            var deal = Assert.Single(copy.TradeList).Statistic;
            // Both point results survive the clone: 12.5 and 11.
            Assert.Equal((12.5, 11.0), (deal.ProfitLossPoint, deal.RealProfitLossPoint));
        }
    }
}
