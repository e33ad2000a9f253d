/*
 * Computes the rate of change: for each bar, the percentage change from the price p bars earlier
 * to the current price, with the source series obtained through ParamIndicators from the first
 * line's settings. Calculation fills one output line, appending new bars and overwriting bars it
 * already holds.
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
public class IndiRoc : AbstractIndicators, ISerializable
{
    public IndiRoc()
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
    /// Single ROC line with IsTypePriceSeries set; its period defaults to 10 bars.
    /// </summary>
    public override void Init()
    {
        Name = "ROC: " + AddName;
        TimeFramePeriod = 1;
        var st = new SettingLines
        {
            TypeLine = EnumTypeLine.Line, Width = 2, ArgbLine = Color.Red.ToArgb(), Shift = 0, IsShift = false, IsTypePriceSeries = true, IsMethodCalculation = false, NameLineForControl = "ROC"
        };
        st.LineParam.Add(new SettingLineParam
            {NameControl = Cfg.LineParamIndiEnum.Period.ToString(), Name = LanguageModel.GetString(LanguageIndiKeys.Period), Value = 10});
        LinesIndicators.Add(st);
    }

    public override void Calculation(ICandlesSeries seriesPrice, List<SettingLines> settingIndicators)
    {
        if (settingIndicators == null)
            settingIndicators = LinesIndicators;

        foreach (var set in settingIndicators)
        {
            // The period is looked up by control key, so First throws if the line has no Period
            // parameter. The source series and the zero padding always use the first line, which
            // with the single line from Init is the same line as set.
            var p = Convert.ToInt32(set.LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value);
            var fullSeries = ParamIndicators.GetSeriesFromTypeSeries(seriesPrice, settingIndicators[0]);
            for (var k = ParamIndicators.AddShift(p, settingIndicators[0].PriceSeriesSource, settingIndicators[0].Shift);
                 k < fullSeries.Count; k++)
            {
                // Bars before the period have no bar p back, so they get zero, added only if
                // missing and never overwritten.
                if (k < p)
                {
                    if (settingIndicators[0].PriceSeriesSource.Count - 1 < k)
                        settingIndicators[0].PriceSeriesSource.Add(0);
                    continue;
                }

                // Example with p = 10: a price of 110 now and 100 ten bars earlier gives (110 -
                // 100) / 100 * 100 = 10.
                if (set.PriceSeriesSource.Count - 1 < k)
                {
                    set.PriceSeriesSource.Add((fullSeries[k] - fullSeries[k - p]) / fullSeries[k - p] * 100);
                }
                else
                {
                    set.PriceSeriesSource[k] = (fullSeries[k] - fullSeries[k - p]) / fullSeries[k - p] * 100;
                }
            }
        }
    }

    /// <summary>
    /// Restores the settings saved under these keys, including the ROC line and its period.
    /// </summary>
    public IndiRoc(SerializationInfo info, StreamingContext context)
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
