/*
 * Computes RSI from closing prices with Wilder-style smoothing. Calculation splits each
 * close-to-close move into a gain and a loss and seeds their averages with a simple mean over the
 * period. EmaForRsi then smooths them recursively, and GetDecreaseSeriesWithSeriesForRsi turns
 * them into a loss-to-gain ratio. That ratio is mapped to a value from 0 to 100. The intermediate
 * series live in instance fields and grow across calls with the last bar recalculated, so Clear
 * has to run before a recalculation from the first bar.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using PRIVALIN.Resources;
using ScriptSolution.Config;
using BelbeNor;
using BelbeNor.BaseClass;
using BelbeNor.Config;

namespace ScriptSolution.Indicators.Model;

[Serializable]
public class IndiRsiQuik : AbstractIndicators, ISerializable
{
    /// <summary>
    /// Per-bar loss and gain, their smoothed averages and the loss-to-gain ratio; all are indexed
    /// by bar and shared by every line in the loop.
    /// </summary>
    private List<double> _down = new();
    private List<double> _up = new();
    private List<double> _emaDown = new();
    private List<double> _emaUp = new();
    private List<double> _rs = new();

    public IndiRsiQuik()
    {
    }

    public override void SetNameLine()
    {
        foreach (var lin in LinesIndicators)
        {
            ChangeNameLineParam(lin.LineParam);
        }
    }

    private void ChangeNameLineParam(List<SettingLineParam> lineParam)
    {
        foreach (var param in lineParam)
        {
            if (param.NameControl == Cfg.LineParamIndiEnum.Period.ToString())
            {
                param.Name = LanguageModel.GetString(LanguageIndiKeys.Period); //"Период";
            }
        }
    }

    public override void Init()
    {
        Name = "RSI Quik: " + AddName;
        TimeFramePeriod = 1;
        var st = new SettingLines
        {
            TypeLine = EnumTypeLine.Line, Width = 1, ArgbLine = Color.Blue.ToArgb(), Shift = 0, IsShift = false, NameLineForControl = "RSI"
        };
        st.LineParam.Add(new SettingLineParam
            {NameControl = Cfg.LineParamIndiEnum.Period.ToString(), Name = LanguageModel.GetString(LanguageIndiKeys.Period), Value = 14});
        LinesIndicators.Add(st);
    }

    /// <summary>
    /// Empties the cached series so the next Calculation starts again at bar 0 instead of resuming
    /// at the last cached bar.
    /// </summary>
    public override void Clear()
    {
        _down.Clear();
        _up.Clear();
        _emaDown.Clear();
        _emaUp.Clear();
        _rs.Clear();
    }

    public override void Calculation(ICandlesSeries seriesPrice, List<SettingLines> settingIndicators)
    {
        if (settingIndicators == null)
            settingIndicators = LinesIndicators;

        foreach (var set in settingIndicators)
        {
            // Resume at the last cached bar so that bar is recomputed rather than skipped.
            var f = 0;
            if (_down.Count > 0)
            {
                f = _down.Count - 1;
            }

            for (var i = f; i < seriesPrice.CloseSeries.Count; i++)
            {
                double newDown = 0;
                double newUp = 0;
                if (i == 0)
                {
                    newDown = 0;
                    newUp = 0;
                }
                else
                {
                    // A rise counts as gain and a fall as loss; a move smaller than MyEpsilon, and
                    // bar 0, count as neither.
                    if (seriesPrice.CloseSeries[i] > seriesPrice.CloseSeries[i - 1])
                    {
                        newDown = 0;
                        newUp = seriesPrice.CloseSeries[i] - seriesPrice.CloseSeries[i - 1];
                    }

                    if (seriesPrice.CloseSeries[i] < seriesPrice.CloseSeries[i - 1])
                    {
                        newDown = seriesPrice.CloseSeries[i - 1] - seriesPrice.CloseSeries[i];
                        newUp = 0;
                    }

                    if (Math.Abs(seriesPrice.CloseSeries[i] - seriesPrice.CloseSeries[i - 1]) < CfgBelbeNor.MyEpsilon)
                    {
                        newDown = 0;
                        newUp = 0;
                    }
                }

                if (_down.Count - 1 < i)
                {
                    _down.Add(newDown);
                    _up.Add(newUp);
                }
                else
                {
                    _down[i] = newDown;
                    _up[i] = newUp;
                }
            }

            var p = Convert.ToInt32(set.LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value);

            // пересчет EMA
            double s = 0; // сумма down над p        
            double s1 = 0; // сумма up над p        
            // Seeding runs only while the average series has at most p entries. Example with p =
            // 14: indices 0 to 12 get zero, index 13 gets the mean of bars 0 to 13, and index 14
            // gets the sum of bars 1 to 14 divided by 14.
            if (_emaDown.Count - 1 < p)
            {
                for (var i = 0; i < _down.Count; i++)
                {
                    s += _down[i];
                    s1 += _up[i];
                    if (_emaDown.Count - 1 < i && i < p - 1)
                    {
                        _emaDown.Add(0);
                        _emaUp.Add(0);
                    }

                    if (p - 1 == i)
                    {
                        if (_emaDown.Count - 1 < i)
                        {
                            _emaDown.Add(s / p);
                            _emaUp.Add(s1 / p);
                        }
                        else
                        {
                            _emaDown[i] = s / p;
                            _emaUp[i] = s1 / p;
                        }
                    }

                    if (p == i)
                    {
                        s -= _down[0];
                        s1 -= _up[0];
                        if (_emaDown.Count - 1 < i)
                        {
                            _emaDown.Add(s / p);
                            _emaUp.Add(s1 / p);
                        }
                        else
                        {
                            _emaDown[i] = s / p;
                            _emaUp[i] = s1 / p;
                        }
                    }
                }
            }

            // Both averages continue from that seed with the recursive formula in EmaForRsi; the
            // ratio is then formed as smoothed loss over smoothed gain.
            EmaForRsi(_down, Convert.ToInt32(set.LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value), _emaDown, set.Shift);
            EmaForRsi(_up, Convert.ToInt32(set.LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value), _emaUp, set.Shift);
            GetDecreaseSeriesWithSeriesForRsi(_emaDown, _emaUp, _rs);
            for (var i = f; i < _rs.Count; i++)
            {
                // Since the ratio is loss over gain, 100 / (1 + ratio) equals 100 * gain / (gain +
                // loss). Example: average gain 0.6 and loss 0.2 give a ratio of 1/3 and 100 /
                // (4/3) = 75. A ratio of 100 marks zero loss and becomes 100; a ratio of 0,
                // meaning zero gain, leaves 0.
                double tmp = 0;
                if (_rs[i] > 0)
                {
                    tmp = 100 / (1 + _rs[i]);
                    if (Math.Abs(_rs[i] - 100) < double.Epsilon)
                    {
                        tmp = 100;
                    }
                }

                ParamIndicators.SetValue(_rs, set.PriceSeriesSource, set.Shift, i, tmp);
            }
        }
    }

    /// <summary>
    /// Each value is the previous one times (period - 1) plus the new input, divided by period:
    /// with period 14, a previous average of 0.5 and a new gain of 1.2 give (6.5 + 1.2) / 14 =
    /// 0.55. Indices up to period are computed but never written, so the seeded values stay; a true
    /// result from SetValue stops the loop, and exceptions on a bar are swallowed.
    /// </summary>
    private static void EmaForRsi(IList<double> array, int period, List<double> currentSeries, int shift)
    {
        if (currentSeries == null) return;
        for (var i = ParamIndicators.AddShift(period, currentSeries, shift); i < array.Count; i++)
        {
            try
            {
                double newEma;
                if (i > 0)
                    newEma = (currentSeries[i - 1] * (Convert.ToDouble(period) - 1) + array[i]) / Convert.ToDouble(period);
                else
                    newEma = array[i];

                if (i > period)
                {
                    if (ParamIndicators.SetValue(array, currentSeries, shift, i, newEma))
                        break;
                }
            }
            catch 
            {
                /* ignored */
            }
        }
    }

    /// <summary>
    /// Divides firstSource by secondSources bar by bar over the shorter length, resuming at
    /// currentSeries.Count - 2 once it holds more than one value. A near-zero numerator gives 100
    /// and a near-zero denominator gives 0; the denominator check runs last, so both near zero
    /// yield 0.
    /// </summary>
    private static void GetDecreaseSeriesWithSeriesForRsi(List<double> firstSource, List<double> secondSources, List<double> currentSeries)
    {
        var c = firstSource.Count;
        if (firstSource.Count > secondSources.Count)
        {
            c = secondSources.Count;
        }

        var k = 0;
        if (currentSeries.Count > 1)
            k = currentSeries.Count - 2;
        for (var i = k; i < c; i++)
        {
            var m = firstSource[i] / secondSources[i];
            if (Math.Abs(firstSource[i]) < double.Epsilon)
            {
                m = 100;
            }

            if (Math.Abs(secondSources[i]) < double.Epsilon)
            {
                m = 0;
            }

            if (currentSeries.Count - 1 < i)
            {
                currentSeries.Add(m);
            }
            else
            {
                currentSeries[i] = m;
            }
        }
    }

    /// <summary>
    /// Restores the saved settings; the cached series are not read here and start empty from their
    /// field initializers.
    /// </summary>
    public IndiRsiQuik(SerializationInfo info, StreamingContext context)
    {
        IsCalcFromScript = info.GetBoolean("IsCalcFromScript");
        NameForControl = info.GetString("NameForControl");
        Name = info.GetString("Name");
        AddName = info.GetString("AddName");
        AnchorToControl = info.GetString("AnchorToControl");

        TimeFramePeriod= info.GetInt32("TimeFramePeriod");
        TimeFrameType= (EnumTimeFrame)info.GetValue("TimeFrameType", typeof(EnumTimeFrame));
        Symbol= info.GetString("Symbol");
        ClassCode= info.GetString("ClassCode");

        PlotPane = info.GetInt32("PlotPane");
        SizePane = info.GetInt32("SizePane");

        LinesIndicators = (List<SettingLines>)info.GetValue("LinesIndicators", typeof(List<SettingLines>));
    }
}
