/*
 * Computes a directional movement indicator whose smoothing is fixed in code rather than chosen by
 * method. Raw per-candle moves and true ranges are kept as Wilder-style running sums over Period.
 * The DI lines are the ratio of the move sums to the true-range sum, and ADX averages the
 * resulting DX. Calculation runs five loops in order, each reading the lists the previous one
 * filled: raw moves, running sums, DI lines, DX, then ADX. All seven lists persist between calls
 * and are index-aligned with the candles, so later calls redo only the last stored bar and newer
 * candles; Clear empties them and forces a full rebuild.
 */
using System.Runtime.Serialization;
using ScriptSolution.Config;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.BaseClass;
using BelbeNor.Config;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ScriptSolution.Indicators.Model
{
    [Serializable]
    public class IndiAdx2 : AbstractIndicators, ISerializable
    {
        #region Methodes Calculation

        public IndiAdx2()
        {

        }

        /// <summary>
        /// Raw upward move per candle in price units, not a percentage; 0 at index 0, when
        /// negative, when smaller than the downward move, or when both are equal.
        /// </summary>
        private readonly List<double> _sdPlus = new List<double>();
        /// <summary>
        /// Raw downward move per candle under the same rules as _sdPlus.
        /// </summary>
        private readonly List<double> _sdMinus = new List<double>();
        /// <summary>
        /// DX per candle, with NaN or infinite values stored as 0.
        /// </summary>
        private readonly List<double> _dx = new List<double>();
        /// <summary>
        /// True range per candle, 0 at index 0.
        /// </summary>
        private readonly List<double> _tr = new List<double>();
        /// <summary>
        /// Running sum built from _sdPlus; it feeds the DI+ line at index 1.
        /// </summary>
        private readonly List<double> _sdMinusPeriod = new List<double>();
        /// <summary>
        /// Running sum built from _sdMinus; it feeds the DI- line at index 2.
        /// </summary>
        private readonly List<double> _sdPlusPeriod = new List<double>();
        /// <summary>
        /// Running sum of _tr, the shared denominator of both DI lines.
        /// </summary>
        private readonly List<double> _trPeriod = new List<double>();
        #region Overridings of Indicators

        /// <summary>
        /// Refreshes the localized name of each Period parameter, matched by NameControl.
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
        /// Calculation here never reads MethodCalculation, so the Exponential default has no
        /// effect; only Period on the ADX line, default 14, changes the sums and the ADX averaging.
        /// </summary>
        public override void Init()
        {
            Name = "Adx row: " + AddName;
            TimeFramePeriod = 1;

           var setLine = new SettingLines
            {
                MethodCalculation = ParamIndicators.EnumMethodCalcultaion.Exponential,
                ArgbLine = Color.Blue.ToArgb(),
                Width = 1,
                NameLine = "ADX",
                Shift = 0,
                IsShift = false,
                IsTypePriceSeries = false,
                IsMethodCalculation = false,
                NameLineForControl = "ADX row"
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
        /// Because the startIndex test compares _sdPlus with the ADX output, emptying the lists
        /// makes the next Calculation clear all lines and start again from the first candle.
        /// </summary>
        public override void Clear()
        {
            _sdPlus.Clear();
            _sdMinus.Clear();
            _dx.Clear();
            _tr.Clear();
            _sdMinusPeriod.Clear();
            _sdPlusPeriod.Clear();
            _trPeriod.Clear();

        }
        #endregion
                                
        public override void Calculation(ICandlesSeries seriesPrice, List<SettingLines> settingIndicators)
        {
            if (settingIndicators == null)
                settingIndicators = LinesIndicators;

            // First throws if the ADX line has no parameter with the Period key.
            var period = Convert.ToInt32(settingIndicators[0].LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value);

            // Uses the same incremental rule as the other ADX: resume at the last stored ADX bar
            // when the cache covers it, otherwise clear all lines and rebuild from index 0.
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
                double plus = 0;
                double minus = 0;
                double tr1 = 0;
                if (i > 0)
                {
                    // True range by successive maximum, e.g. high 12, low 9, previous close 10
                    // gives 3.
                    tr1 = seriesPrice.HighSeries[i] - seriesPrice.LowSeries[i];
                    var tmp = seriesPrice.HighSeries[i] - seriesPrice.CloseSeries[i - 1];
                    if (tr1 < tmp)
                        tr1 = tmp;

                    tmp = seriesPrice.CloseSeries[i - 1] - seriesPrice.LowSeries[i];
                    if (tr1 < tmp)
                        tr1 = tmp;

                    plus = seriesPrice.HighSeries[i] - seriesPrice.HighSeries[i - 1];
                    minus = seriesPrice.LowSeries[i - 1] - seriesPrice.LowSeries[i];

                    // A move survives only if it is positive and not smaller than the other, e.g.
                    // moves 1 and 0.5 keep plus 1 and minus 0. Equal positive moves pass both
                    // tests and reach the epsilon check below.
                    if (plus < 0 || plus < minus)
                        plus = 0;
                    if (minus < 0 || minus < plus)
                        minus = 0;

                    // Moves equal within CfgBelbeNor.MyEpsilon cancel, including the case of two
                    // zeros.
                    if (Math.Abs(minus - plus) < CfgBelbeNor.MyEpsilon)
                    {
                        minus = 0;
                        plus = 0;
                    }
                }

                // New candles are appended and the recomputed bar is overwritten; index 0 stores 0
                // in all three lists.
                if (_sdPlus.Count - 1 < i)
                {
                    if (i == 0)
                    {
                        _sdPlus.Add(0);
                        _sdMinus.Add(0);
                        _tr.Add(0);
                    }
                    else
                    {
                        _sdPlus.Add(plus);
                        _sdMinus.Add(minus);
                        _tr.Add(tr1);
                    }
                }
                else
                {
                    _sdPlus[i] = plus;
                    _sdMinus[i] = minus;
                    _tr[i] = tr1;
                }
            }

            // Up to index period the sums are plain cumulative totals, so with period 14 indexes 1
            // to 14 add 14 values. After that each step applies S - S / period + x, e.g. S 140 and
            // x 8 give 140 - 10 + 8 = 138.
            for (var i = startIndex; i < seriesPrice.CloseSeries.Count; i++)
            {
                if (i > _sdMinusPeriod.Count - 1)
                {
                    if (i <= period)
                    {
                        if (i == 0)
                        {
                            _sdMinusPeriod.Add(0);
                            _sdPlusPeriod.Add(0);
                            _trPeriod.Add(0);
                        }
                        else
                        {
                            _sdMinusPeriod.Add(_sdMinusPeriod[i - 1] + _sdPlus[i]);
                            _sdPlusPeriod.Add(_sdPlusPeriod[i - 1] + _sdMinus[i]);
                            _trPeriod.Add(_trPeriod[i - 1] + _tr[i]);
                        }
                    }
                    else
                    {
                        _sdMinusPeriod.Add(_sdMinusPeriod[i - 1] - (_sdMinusPeriod[i - 1] / period) + _sdPlus[i]);
                        _sdPlusPeriod.Add(_sdPlusPeriod[i - 1] - (_sdPlusPeriod[i - 1] / period) + _sdMinus[i]);
                        _trPeriod.Add(_trPeriod[i - 1] - (_trPeriod[i - 1] / period) + _tr[i]);
                    }
                }
                else
                {
                    // An already stored bar is redone from the previous stored sum with the rule
                    // for its index; index 0 keeps its stored 0.
                    if (i - 1 >= 0)
                    {
                        if (i > period)
                        {
                            _sdMinusPeriod[i] = _sdMinusPeriod[i - 1] - (_sdMinusPeriod[i - 1] / period) + _sdPlus[i];
                            _sdPlusPeriod[i] = _sdPlusPeriod[i - 1] - (_sdPlusPeriod[i - 1] / period) + _sdMinus[i];
                            _trPeriod[i] = _trPeriod[i - 1] - (_trPeriod[i - 1] / period) + _tr[i];
                        }
                        else
                        {
                            _sdMinusPeriod[i] = _sdMinusPeriod[i - 1] + _sdPlus[i];
                            _sdPlusPeriod[i] = _sdPlusPeriod[i - 1] + _sdMinus[i];
                            _trPeriod[i] = _trPeriod[i - 1] + _tr[i];
                        }

                    }
                }
            }

            // Each DI value is 100 times the move sum over the true-range sum, e.g. 30 / 120 gives
            // 25. A zero true-range sum gives NaN or infinity here; the DX loop stores 0 for any
            // such DX.
            for (var i = startIndex; i < seriesPrice.CloseSeries.Count; i++)
            {
                if (settingIndicators[1].PriceSeriesSource.Count - 1 < i)
                {
                    if (i == 0)
                    {
                        settingIndicators[1].PriceSeriesSource.Add(0);
                        settingIndicators[2].PriceSeriesSource.Add(0);
                    }
                    else
                    {
                        settingIndicators[1].PriceSeriesSource.Add(100 * _sdMinusPeriod[i] / _trPeriod[i]);
                        settingIndicators[2].PriceSeriesSource.Add(100 * _sdPlusPeriod[i] / _trPeriod[i]);
                    }
                }
                else
                {
                    settingIndicators[1].PriceSeriesSource[i] = 100 * _sdMinusPeriod[i] / _trPeriod[i];
                    settingIndicators[2].PriceSeriesSource[i] = 100 * _sdPlusPeriod[i] / _trPeriod[i];
                }
            }

            for (var i = startIndex; i < settingIndicators[1].PriceSeriesSource.Count; i++)
            {
                var pl = settingIndicators[1].PriceSeriesSource[i];
                var mi = settingIndicators[2].PriceSeriesSource[i];

                // DX is |DI+ - DI-| / (DI+ + DI-) * 100, e.g. 30 and 10 give 50; 0 / 0 is NaN and
                // is stored as 0.
                var dx = Math.Abs(pl - mi) / (pl + mi) * 100;

                if (_dx.Count - 1 < i)
                {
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

            // ADX stays 0 for the first period bars. It then sums DX over the next period bars and
            // divides at index 2 * period - 1 to get their mean: with period 14, indexes 14 to 27
            // are summed and index 27 holds sum / 14. From 2 * period on it applies (prev *
            // (period - 1) + DX) / period, e.g. prev 20 and DX 34 give (260 + 34) / 14 = 21.
            for (var i = startIndex; i < seriesPrice.CloseSeries.Count; i++)
            {
                if (settingIndicators[0].PriceSeriesSource.Count - 1 < i)
                {
                    if (i == 0 || i < period * 2)
                    {
                        if (i < period)
                        {
                            settingIndicators[0].PriceSeriesSource.Add(0);
                        }
                        else
                        {
                            settingIndicators[0].PriceSeriesSource.Add(settingIndicators[0].PriceSeriesSource[i - 1] + _dx[i]);
                            if (period*2 - 1 == i)
                            {
                                settingIndicators[0].PriceSeriesSource[i] = settingIndicators[0].PriceSeriesSource[i] / period;
                            }
                        }
                    }
                    else
                    {
                        settingIndicators[0].PriceSeriesSource.Add(((settingIndicators[0].PriceSeriesSource[i - 1] * (period - 1)) + _dx[i]) / period);
                    }
                }
                else
                {
                    // Only the last stored ADX bar is recomputed in place, using the same index
                    // rules as when appending; indexes below 2 and below period keep their stored
                    // value.
                    if (settingIndicators[0].PriceSeriesSource.Count - 1 == i)
                    {
                        if (i - 1 > 0)
                        {
                            if (i < period*2)
                            {
                                if (i >= period)
                                {
                                    // Inside the summing window the bar is rebuilt from the
                                    // previous stored partial sum, and at index 2 * period - 1 it
                                    // is turned into the mean again.
                                    settingIndicators[0].PriceSeriesSource[i] = settingIndicators[0].PriceSeriesSource[i - 1] + _dx[i];
                                    if (period * 2 - 1 == i)
                                    {
                                        settingIndicators[0].PriceSeriesSource[i] = settingIndicators[0].PriceSeriesSource[i] / period;
                                    }
                                }
                            }
                            else
                            {
                                settingIndicators[0].PriceSeriesSource[i] = ((settingIndicators[0].PriceSeriesSource[i - 1] * (period - 1)) + _dx[i]) / period; ;
                            }
                        }
                        
                    }
                    else
                    {
                        settingIndicators[0].PriceSeriesSource.Add(((settingIndicators[0].PriceSeriesSource[i - 1] * (period - 1)) + _dx[i]) / period);
                    }
                }
            }
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Restores settings and lines only; running sums start empty, so the next Calculation
        /// rebuilds the lines from the first candle.
        /// </summary>
        public IndiAdx2(SerializationInfo info, StreamingContext context)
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
