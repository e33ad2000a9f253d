/*
 * Computes the Relative Vigor Index and its signal line from open, high, low and close prices.
 * Each bar's numerator is a 1-2-2-1 weighted sum of close minus open over the last four bars, and
 * its denominator is the same weighting of high minus low. The RVI line sums both over the period
 * and divides them. The signal line is a 1-2-2-1 weighted average of four RVI values. Both lines
 * resume two bars before their stored end, and the signal line reads RVI values produced earlier
 * in the same call, so the RVI line must come first in the list.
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

namespace ScriptSolution.Indicators.Model;

[Serializable]
public class IndiRvi : AbstractIndicators, ISerializable
{
    /// <summary>
    /// Per-bar four-bar ratio without period summing; its length bounds how far the RVI line is
    /// calculated, and Clear empties it for a full recalculation.
    /// </summary>
    private List<double> ser = new();

    public IndiRvi()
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

    /// <summary>
    /// The period, default 13, lives only on the first line; Calculation reads it from there for
    /// both lines.
    /// </summary>
    public override void Init()
    {
        Name = "RVI: " + AddName;
        TimeFramePeriod = 1;
        var st = new SettingLines
        {
            TypeLine = EnumTypeLine.Line, Width = 2, ArgbLine = Color.Red.ToArgb(), Shift = 0, IsShift = false, IsTypePriceSeries = false, IsMethodCalculation = false, NameLineForControl = "RVI"
        };
        st.LineParam.Add(new SettingLineParam
            {NameControl = Cfg.LineParamIndiEnum.Period.ToString(), Name = LanguageModel.GetString(LanguageIndiKeys.Period), Value = 13});
        LinesIndicators.Add(st);

        st = new SettingLines
            {TypeLine = EnumTypeLine.Line, Width = 2, ArgbLine = Color.Green.ToArgb(), Shift = 0, IsShift = false, IsTypePriceSeries = false, IsMethodCalculation = false, NameLineForControl = "SignalLine"};
        LinesIndicators.Add(st);
    }

    public override void Clear()
    {
        ser.Clear();
    }

    public override void Calculation(ICandlesSeries seriesPrice, List<SettingLines> settingIndicators)
    {
        if (settingIndicators == null)
            settingIndicators = LinesIndicators;

        var p = Convert.ToInt32(settingIndicators[0].LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value);
        foreach (var set in settingIndicators)
        {
            var f = 0;
            if (set.NameLineForControl == "SignalLine")
            {
                // Start two bars before the end so the last stored signal values are recalculated.
                if (settingIndicators[1].PriceSeriesSource.Count > 2)
                {
                    f = settingIndicators[1].PriceSeriesSource.Count - 2;
                }

                for (var i = f; i < settingIndicators[0].PriceSeriesSource.Count; i++)
                {
                    // The first nonzero RVI value is at bar p + 2, and the signal needs RVI back
                    // to i - 3, so the signal starts at bar p + 5; with p = 13 that is bar 18,
                    // using RVI at bars 15 to 18.
                    if (i < 5 + p)
                    {
                        if (settingIndicators[1].PriceSeriesSource.Count - 1 < i)
                            settingIndicators[1].PriceSeriesSource.Add(0);
                    }
                    else
                    {
                        // Weights 1, 2, 2, 1 sum to 6, so this is a weighted mean with the two
                        // middle bars counting double.
                        var newValue = (settingIndicators[0].PriceSeriesSource[i - 3] + settingIndicators[0].PriceSeriesSource[i - 2] * 2 +
                                        settingIndicators[0].PriceSeriesSource[i - 1] * 2 + settingIndicators[0].PriceSeriesSource[i]) / 6;

                        if (settingIndicators[1].PriceSeriesSource.Count - 1 < i)
                        {
                            settingIndicators[1].PriceSeriesSource.Add(newValue);
                        }
                        else
                        {
                            settingIndicators[1].PriceSeriesSource[i] = newValue;
                        }
                    }
                }

                continue;
            } 

            if (ser.Count > 2)
            {
                f = ser.Count - 2;
            }

            for (var i = f; i < seriesPrice.CloseSeries.Count; i++)
            {
                // Bars 0 to 2 lack three earlier bars and store zero.
                if (i < 3)
                {
                    if (ser.Count - 1 < i)
                        ser.Add(0);
                }
                else
                {
                    var topValue = seriesPrice.CloseSeries[i - 3] - seriesPrice.OpenSeries[i - 3] + 2 * (seriesPrice.CloseSeries[i - 2] - seriesPrice.OpenSeries[i - 2]) +
                                   2 * (seriesPrice.CloseSeries[i - 1] - seriesPrice.OpenSeries[i - 1]) + (seriesPrice.CloseSeries[i] - seriesPrice.OpenSeries[i]);

                    var bottomValue = seriesPrice.HighSeries[i - 3] - seriesPrice.LowSeries[i - 3] + 2 * (seriesPrice.HighSeries[i - 2] - seriesPrice.LowSeries[i - 2]) +
                                      2 * (seriesPrice.HighSeries[i - 1] - seriesPrice.LowSeries[i - 1]) + (seriesPrice.HighSeries[i] - seriesPrice.LowSeries[i]);

                    var newValue = topValue / bottomValue;
                    if (ser.Count - 1 < i)
                    {
                        ser.Add(newValue);
                    }
                    else
                    {
                        ser[i] = newValue;
                    }
                }
            }


            if (settingIndicators[0].PriceSeriesSource.Count > 2)
            {
                f = settingIndicators[0].PriceSeriesSource.Count - 2;
            }

            for (var i = f; i < ser.Count; i++)
            {
                // The summed windows end at bars i - p + 1 to i, and each reaches back three more
                // bars, so i must be at least p + 2; with p = 13 the first value is at bar 15,
                // covering windows that end at bars 3 to 15.
                if (i < 2 + p)
                {
                    if (settingIndicators[0].PriceSeriesSource.Count - 1 < i)
                        settingIndicators[0].PriceSeriesSource.Add(0);
                }
                else
                {
                    double a = 0;
                    double b = 0;
                    for (var j = i; j > i - p; j--)
                    {
                        a += seriesPrice.CloseSeries[j - 3] - seriesPrice.OpenSeries[j - 3] + 2 * (seriesPrice.CloseSeries[j - 2] - seriesPrice.OpenSeries[j - 2]) +
                             2 * (seriesPrice.CloseSeries[j - 1] - seriesPrice.OpenSeries[j - 1]) + (seriesPrice.CloseSeries[j] - seriesPrice.OpenSeries[j]);
                        b += seriesPrice.HighSeries[j - 3] - seriesPrice.LowSeries[j - 3] + 2 * (seriesPrice.HighSeries[j - 2] - seriesPrice.LowSeries[j - 2]) +
                             2 * (seriesPrice.HighSeries[j - 1] - seriesPrice.LowSeries[j - 1]) + (seriesPrice.HighSeries[j] - seriesPrice.LowSeries[j]);
                    }

                    // Dividing the summed numerators by the summed denominators, rather than
                    // averaging per-bar ratios, gives bars with a wider high-low range more
                    // weight.
                    var newV = a / b;
                    if (settingIndicators[0].PriceSeriesSource.Count - 1 < i)
                    {
                        settingIndicators[0].PriceSeriesSource.Add(newV);
                    }
                    else
                    {
                        settingIndicators[0].PriceSeriesSource[i] = newV;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Restores the saved settings; the line order it brings back matters because Calculation
    /// addresses the RVI and signal lines by index 0 and 1.
    /// </summary>
    public IndiRvi(SerializationInfo info, StreamingContext context)
    {
        IsCalcFromScript = info.GetBoolean("IsCalcFromScript");
        NameForControl = info.GetString("NameForControl");
        Name = info.GetString("Name");
        AddName = info.GetString("AddName");

        TimeFramePeriod= info.GetInt32("TimeFramePeriod");
        TimeFrameType= (EnumTimeFrame)info.GetValue("TimeFrameType", typeof(EnumTimeFrame));
        Symbol= info.GetString("Symbol");
        ClassCode = info.GetString("ClassCode");

        PlotPane = info.GetInt32("PlotPane");
        SizePane = info.GetInt32("SizePane");

        LinesIndicators = (List<SettingLines>)info.GetValue("LinesIndicators", typeof(List<SettingLines>));
    }
}
