/*
 * Computes a directional movement indicator with three output lines. Each candle's upward and
 * downward moves are taken as percentages of its true range and smoothed into DI+ and DI-. The
 * normalized difference of those two lines is smoothed again into ADX. Init creates the lines and
 * the Period parameter, and Calculation reads that parameter and the smoothing method from the
 * first line for every step. The lists _sdPlus, _sdMinus and _dx persist between Calculation
 * calls, so an update only recomputes from the last stored bar; Clear empties them, which makes
 * the next Calculation rebuild every line from the first candle.
 */
using System.Runtime.Serialization;
using ScriptSolution.Config;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.BaseClass;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ScriptSolution.Indicators.Model
{
    [Serializable]
    public class IndiAdx : AbstractIndicators, ISerializable
    {
        #region Methodes Calculation

        public IndiAdx()
        {

        }

        /// <summary>
        /// Per-candle upward move as a percentage of that candle's true range, index-aligned with
        /// the candles; 0 at index 0 and whenever the downward move is not smaller.
        /// </summary>
        private readonly List<double> _sdPlus = new List<double>();
        /// <summary>
        /// Downward counterpart of _sdPlus, filled by the same rules at the same indexes.
        /// </summary>
        private readonly List<double> _sdMinus = new List<double>();
        /// <summary>
        /// Per-bar DX built from the smoothed DI lines; NaN or infinite values are stored as 0.
        /// </summary>
        private readonly List<double> _dx = new List<double>();
        #region Overridings of Indicators

        /// <summary>
        /// Refreshes the localized display name of every Period parameter on every line, matching
        /// by NameControl rather than by position.
        /// </summary>
        public override void SetNameLine()
        {
            foreach (var ind in LinesIndicators)
            {
                ChangeNameLineParam(ind.LineParam);
            }
        }

        private void ChangeNameLineParam(List<SettingLineParam> lineParam)
        {
            foreach (var param in lineParam)
            {
                if (param.NameControl == Cfg.LineParamIndiEnum.Period.ToString())
                {
                    param.Name = LanguageModel.GetString(LanguageIndiKeys.Period);
                }
            }
        }
                    
        /// <summary>
        /// Line order is relied on by Calculation: period and smoothing method are read from index
        /// 0 (ADX), DI+ is written to index 1 and DI- to index 2; only the ADX line carries Period,
        /// default 14.
        /// </summary>
        public override void Init()
        {
            Name = "Adx: " + AddName;
            TimeFramePeriod = 1;

           var setLine = new SettingLines
            {
                ArgbLine = Color.Blue.ToArgb(),
                Width = 1,
                NameLine = "ADX",
                Shift = 0,
                IsShift = false,
                IsTypePriceSeries = false,
                IsMethodCalculation = true,
                NameLineForControl = "ADX"
            };
           setLine.LineParam.Add(new SettingLineParam
           {
               NameControl = Cfg.LineParamIndiEnum.Period.ToString(),
               Name = LanguageModel.GetString(LanguageIndiKeys.Period),
               Value = 14
           });
           
           LinesIndicators.Add(setLine);

           var setLine1 = new SettingLines
           {
               ArgbLine = Color.LimeGreen.ToArgb(),
               Width = 1,
               NameLine = "DI+",
               Shift = 0,
               IsShift = false,
               IsTypePriceSeries = false,
               IsMethodCalculation = false,
               NameLineForControl = "DIPlus"
           };

           LinesIndicators.Add(setLine1);

           var setLine2 = new SettingLines
           {
               ArgbLine = Color.OrangeRed.ToArgb(),
               Width = 1,
               NameLine = "DI-",
               Shift = 0,
               IsShift = false,
               IsTypePriceSeries = false,
               IsMethodCalculation = false,
               NameLineForControl = "DIMinus"
           };
           LinesIndicators.Add(setLine2);
        }

        /// <summary>
        /// Drops cached intermediate series so the next Calculation rebuilds the lines from the
        /// first candle.
        /// </summary>
        public override void Clear()
        {
            _sdPlus.Clear();
            _sdMinus.Clear();
            _dx.Clear();

        }
        #endregion
                                
        public override void Calculation(ICandlesSeries seriesPrice, List<SettingLines> settingIndicators)
        {
            if (settingIndicators == null)
                settingIndicators = LinesIndicators;

            // First throws if the ADX line has no Period parameter, so the NameControl key must
            // match the one written in Init.
            var period = Convert.ToInt32(settingIndicators[0].LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value);

            // With stored ADX output and a cache at least as long, only the last stored bar and
            // any newer candles are recomputed, e.g. 100 stored values and 101 candles give
            // startIndex 99. After Clear or on the first run the cache is shorter, so every output
            // line is cleared and the series is rebuilt from index 0.
            var startIndex = 0;
            if (settingIndicators[0].PriceSeriesSource.Count > 0 && _sdPlus.Count >= settingIndicators[0].PriceSeriesSource.Count)
            {
                startIndex = settingIndicators[0].PriceSeriesSource.Count - 1;
            }
            else
            {
                foreach (var line in settingIndicators)
                    line.PriceSeriesSource.Clear();
            }

            for (var i = startIndex; i < seriesPrice.CloseSeries.Count; i++)
            {
                var plus = 0.0;
                var minus = 0.0;
                if (i > 0)
                {
                    // True range is the largest of the candle's range and the two gaps to the
                    // previous close, e.g. high 12, low 9, previous close 10 gives max(3, 2, 1) =
                    // 3.
                    var max = Math.Max(seriesPrice.HighSeries[i] - seriesPrice.LowSeries[i], seriesPrice.HighSeries[i] - seriesPrice.CloseSeries[i - 1]);
                    max = Math.Max(max, seriesPrice.CloseSeries[i - 1] - seriesPrice.LowSeries[i]);
                    // Moves against the previous candle; with previous high 11 and previous low
                    // 9.5 the example gives plusLocal 1 and minusLocal 0.5.
                    var plusLocal = seriesPrice.HighSeries[i] - seriesPrice.HighSeries[i - 1];
                    var minusLocal = seriesPrice.LowSeries[i - 1] - seriesPrice.LowSeries[i];
                    // A true range of 0 or less skips the division and leaves both moves at 0.
                    if (max > 0)
                    {
                        // Only the strictly larger positive move counts: in the example plus = 1 /
                        // 3 * 100 ≈ 33.3 and minus = 0, and equal moves give 0 on both sides.
                        if (plusLocal > 0 && plusLocal > minusLocal)
                            plus = plusLocal / max * 100;
                        else
                            plus = 0;

                        if (minusLocal > 0 && minusLocal > plusLocal)
                            minus = minusLocal / max * 100;
                        else
                            minus = 0;
                    }
                    else
                    {
                        plus = 0;
                        minus = 0;
                    }
                }
                // New candles are appended and the recomputed bar is overwritten; index 0 has no
                // previous candle and is stored as 0.
                if (_sdPlus.Count - 1 < i)
                {
                    if (i == 0)
                    {
                        _sdPlus.Add(0);
                        _sdMinus.Add(0);
                    }
                    else
                    {
                        _sdPlus.Add(plus);
                        _sdMinus.Add(minus);
                    }
                }
                else
                {
                    _sdPlus[i] = plus;
                    _sdMinus[i] = minus;
                }
            }

            
            // The method set on the ADX line drives the smoothing of both DI lines here and of ADX
            // below; when it matches none of the three branches, nothing is written to the output
            // lines.
            if (settingIndicators[0].MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Simple)
            {
                ParamIndicators.Sma(_sdPlus, period, settingIndicators[1].PriceSeriesSource, 0);
                ParamIndicators.Sma(_sdMinus, period, settingIndicators[2].PriceSeriesSource, 0);
            }

            if (settingIndicators[0].MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Smoothed)
            {
                ParamIndicators.Smma(_sdPlus, period, settingIndicators[1].PriceSeriesSource, 0);
                ParamIndicators.Smma(_sdMinus, period, settingIndicators[2].PriceSeriesSource, 0);
            }

            if (settingIndicators[0].MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Exponential)
            {
                ParamIndicators.Ema(_sdPlus, period, settingIndicators[1].PriceSeriesSource, 0);
                ParamIndicators.Ema(_sdMinus, period, settingIndicators[2].PriceSeriesSource, 0);
            }

            // DX is the gap between the smoothed DI values relative to their sum, e.g. DI+ 30 and
            // DI- 10 give |30 - 10| / 40 * 100 = 50.
            for (var i = startIndex; i < settingIndicators[1].PriceSeriesSource.Count; i++)
            {
                var pl = settingIndicators[1].PriceSeriesSource[i];
                var mi = settingIndicators[2].PriceSeriesSource[i];

                var dx = Math.Abs(pl - mi) / (pl + mi) * 100;

                if (_dx.Count - 1 < i)
                {
                    // Two zero DI values make 0 / 0, which is NaN, so such bars are stored as 0
                    // just like index 0.
                    if (i == 0 || double.IsNaN(dx) || double.IsInfinity(dx))
                    {
                        _dx.Add(0);
                    }
                    else
                    {
                        _dx.Add(dx);
                    }
                }
                else
                {
                    if (double.IsNaN(dx) || double.IsInfinity(dx))
                    {
                        _dx[i] = 0;
                    }
                    else
                    {
                        _dx[i] = dx;
                    }
                }
            }

            // ADX is the same smoothing applied to DX, written into the first line.
            if (settingIndicators[0].MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Simple)
            {
                ParamIndicators.Sma(_dx, period, settingIndicators[0].PriceSeriesSource, 0);
            }

            if (settingIndicators[0].MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Smoothed)
            {
                ParamIndicators.Smma(_dx, period, settingIndicators[0].PriceSeriesSource, 0);
            }

            if (settingIndicators[0].MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Exponential)
            {
                ParamIndicators.Ema(_dx, period, settingIndicators[0].PriceSeriesSource, 0);
            }
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Rebuilds settings and lines only; the intermediate lists start empty, so the first
        /// Calculation after loading rebuilds the lines from the first candle.
        /// </summary>
        public IndiAdx(SerializationInfo info, StreamingContext context)
        {
            IsCalcFromScript = info.GetBoolean("IsCalcFromScript");
            NameForControl = info.GetString("NameForControl");
            Name = info.GetString("Name");
            AddName = info.GetString("AddName");
            TimeFramePeriod = info.GetInt32("TimeFramePeriod");
            TimeFrameType = (EnumTimeFrame)info.GetValue("TimeFrameType", typeof(EnumTimeFrame));
            Symbol = info.GetString("Symbol");
            ClassCode = info.GetString("ClassCode");
            PlotPane = info.GetInt32("PlotPane");
            SizePane = info.GetInt32("SizePane");
            LinesIndicators = (List<SettingLines>)info.GetValue("LinesIndicators", typeof(List<SettingLines>));
        }

        #endregion
    }
}
