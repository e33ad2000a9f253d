/*
 * Finds swing highs and lows in a candle series and shows them as four chart lines. Init builds
 * the lines in a fixed order: up level, down level, up point and down point, with the Left and
 * Right bar counts stored on the two level lines. Calculation walks each level line. When a bar is
 * confirmed as a pivot, it updates the level line, which carries the last pivot price forward, and
 * writes the price into the matching point line at fixed index 2 or 3, leaving zero elsewhere.
 * Each call resumes from the last stored bar, so repeated calls extend the series bar by bar.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using PRIVALIN.Resources;
using ScriptSolution.Config;
using BelbeNor;
using BelbeNor.BaseClass;
using BelbeNor.Config;

namespace ScriptSolution.Indicators.Model;

[Serializable]
public class IndiPivot : AbstractIndicators, ISerializable
{
    /// <summary>
    /// Stable control keys matched against NameLineForControl and NameControl; unlike the display
    /// names they do not change with the language, so SetNameLine and Calculation can still find
    /// lines and parameters after localization.
    /// </summary>
    private string _nameLeft = "Left";
    private string _nameRight = "Right";
    private string _nameUpPivot = "UpPivot";
    private string _namePointUpPivot = "PointUpPivot";
    private string _nameDownPivot = "DownPivot";
    private string _namePointDownPivot = "PointDownPivot";

    public IndiPivot()
    {
    }

    /// <summary>
    /// Reapplies localized display names to the lines and to their Left and Right parameters,
    /// picking each line by its control key rather than by its current display name.
    /// </summary>
    public override void SetNameLine()
    {
        foreach (var lin in LinesIndicators)
        {
            ChangeNameLineParam(lin.LineParam);
            if (lin.NameLineForControl == _nameUpPivot)
            {
                lin.NameLine = LanguageModel.GetString(LanguageIndiKeys.PivotUp);
            }

            if (lin.NameLineForControl == _nameDownPivot)
            {
                lin.NameLine = LanguageModel.GetString(LanguageIndiKeys.PivotDown);
            }

            if (lin.NameLineForControl == _namePointUpPivot)
            {
                lin.NameLine = LanguageModel.GetString(LanguageIndiKeys.PivotUpPoint);
            }

            if (lin.NameLineForControl == _namePointDownPivot)
            {
                lin.NameLine = LanguageModel.GetString(LanguageIndiKeys.PivotDownPoint);
            }
        }
    }

    private void ChangeNameLineParam(List<SettingLineParam> lineParam)
    {
        foreach (var param in lineParam)
        {
            if (param.NameControl == _nameLeft)
            {
                param.Name = LanguageModel.GetString(LanguageIndiKeys.PivotLeft);
            }

            if (param.NameControl == _nameRight)
            {
                param.Name = LanguageModel.GetString(LanguageIndiKeys.PivotRight);
            }
        }
    }

    /// <summary>
    /// Line order matters: Calculation writes pivot points into settingIndicators[2] and [3], so
    /// the up point line must stay third and the down point line fourth. Only the two level lines
    /// get Left and Right parameters, defaulting to 10 and 5.
    /// </summary>
    public override void Init()
    {
        Name = "Pivot: " + AddName;
        TimeFramePeriod = 1;
        var st = new SettingLines
        {
            NameLine = LanguageModel.GetString(LanguageIndiKeys.PivotUp), //"Pivot up"
            TypeLine = EnumTypeLine.Line, Width = 1, ArgbLine = Color.LawnGreen.ToArgb(),
            Shift = 0,
            IsShift = false,
            IsTypePriceSeries = false,
            IsMethodCalculation = false,
            NameLineForControl = _nameUpPivot
        };
        st.LineParam.Add(new SettingLineParam { NameControl = _nameLeft, Name = LanguageModel.GetString(LanguageIndiKeys.PivotLeft), Value = 10 });
        st.LineParam.Add(new SettingLineParam { NameControl = _nameRight, Name = LanguageModel.GetString(LanguageIndiKeys.PivotRight), Value = 5 });
        LinesIndicators.Add(st);

        var st1 = new SettingLines
        {
            NameLine = LanguageModel.GetString(LanguageIndiKeys.PivotDown), ArgbLine = Color.Red.ToArgb(), TypeLine = EnumTypeLine.Line, Width = 1,
            Shift = 0, IsShift = false, IsTypePriceSeries = false, IsMethodCalculation = false, NameLineForControl = _nameDownPivot
        };
        st1.LineParam.Add(new SettingLineParam { NameControl = _nameLeft, Name = LanguageModel.GetString(LanguageIndiKeys.PivotLeft), Value = 10 });
        st1.LineParam.Add(new SettingLineParam { NameControl = _nameRight, Name = LanguageModel.GetString(LanguageIndiKeys.PivotRight), Value = 5 });
        LinesIndicators.Add(st1);

        var st2 = new SettingLines
        {
            NameLine = LanguageModel.GetString(LanguageIndiKeys.PivotUpPoint), //"Pivot up point"
            TypeLine = EnumTypeLine.Dotted, Width = 6, ArgbLine = Color.Green.ToArgb(), Shift = 0, IsShift = false,
            IsTypePriceSeries = false, IsMethodCalculation = false, NameLineForControl = _namePointUpPivot
        };
        LinesIndicators.Add(st2);

        var st3 = new SettingLines
        {
            NameLine = LanguageModel.GetString(LanguageIndiKeys.PivotDownPoint), //"Pivot down point"
            ArgbLine = Color.BlueViolet.ToArgb(), TypeLine = EnumTypeLine.Dotted, 
            Width = 6, Shift = 0, IsShift = false, IsTypePriceSeries = false, IsMethodCalculation = false, NameLineForControl = _namePointDownPivot
        };
        LinesIndicators.Add(st3);
    }

    /// <summary>
    /// The point lines have no branch of their own and are filled as a side effect of the
    /// level-line branches. paramSeries is only checked for null; the high and low series are read
    /// directly from seriesPrice.
    /// </summary>
    public override void Calculation(ICandlesSeries seriesPrice, List<SettingLines> settingIndicators)
    {
        if (settingIndicators == null)
            settingIndicators = LinesIndicators;

        foreach (var set in settingIndicators)
        {
            var paramSeries = ParamIndicators.GetSeriesFromTypeSeries(seriesPrice, set);

            if (paramSeries != null && set.NameLineForControl == _nameUpPivot)
            {
                // Resume point: with more than one stored value, the last bar is recalculated and
                // val starts from the last stored level, so a bar that is not a pivot keeps
                // carrying that level forward.
                var y = 0;
                double val = 0;
                if (set.PriceSeriesSource.Count > 1)
                {
                    y = set.PriceSeriesSource.Count - 1;
                    val = set.PriceSeriesSource[set.PriceSeriesSource.Count - 1];
                }

                // Parameters are read by position, Left first and Right second, as Init adds them;
                // k is the larger of the two so one loop covers both sides.
                var left = Convert.ToInt32(set.LineParam[0].Value);
                var right = Convert.ToInt32(set.LineParam[1].Value);
                var k = left;
                if (k < right)
                {
                    k = right;
                }

                for (var j = y; j < seriesPrice.HighSeries.Count; j++)
                {
                    var t = true;
                    // A pivot at bar j - 1 - right needs left bars before it, so the first bar
                    // that can be tested is left + right + 1 and earlier bars get zero. With 10
                    // and 5 the first test is at j = 16 for candidate bar 10, compared with bars 0
                    // to 9 and 11 to 15.
                    if (j < left + right + 1)
                    {
                        if (set.PriceSeriesSource.Count - 1 >= j)
                        {
                            set.PriceSeriesSource[j] = 0;
                            continue;
                        }
                        set.PriceSeriesSource.Add(0);
                        settingIndicators[2].PriceSeriesSource.Add(0);       
                    }
                    else
                    {
                        // The candidate is rejected as soon as any neighbour on either side has a
                        // strictly higher high; equal highs do not reject it. Bar j itself is
                        // never compared, because the right side ends at j - 1.
                        for (var i = 1; i <= k; i++)
                        {
                            if (i <= left)
                            {
                                if (seriesPrice.HighSeries[j - 1 - right] < seriesPrice.HighSeries[j - 1 - right - i])
                                {
                                    t = false;
                                    break;
                                }
                            }

                            if (i <= right)
                            {
                                if (seriesPrice.HighSeries[j - 1 - right] < seriesPrice.HighSeries[j - 1 - right + i])
                                {
                                    t = false;
                                    break;
                                }
                            }
                        }

                        if (t)
                        {
                            val = seriesPrice.HighSeries[j - 1 - right];
                        }

                        // When bar j is new, both the level line and the point line grow by one;
                        // when j is a recalculated bar, only the level line is overwritten and the
                        // point line keeps its earlier value.
                        if (set.PriceSeriesSource.Count - 1 < j)
                        {
                            set.PriceSeriesSource.Add(val);
                            if (t)
                                settingIndicators[2].PriceSeriesSource.Add(val);
                            else 
                                settingIndicators[2].PriceSeriesSource.Add(0);
                        }
                        else
                        {
                            set.PriceSeriesSource[j] = val;
                        }
                    }
                }
            }

            // Mirror of the up branch on the low series: the candidate must have no neighbour with
            // a strictly lower low, and results go to the down level line and to the point line at
            // index 3.
            if (paramSeries != null && set.NameLineForControl == _nameDownPivot)
            {
                var y = 0;
                double val = 0;
                if (set.PriceSeriesSource.Count > 1)
                {
                    y = set.PriceSeriesSource.Count - 1;
                    val = set.PriceSeriesSource[set.PriceSeriesSource.Count - 1];
                }

                var left = Convert.ToInt32(set.LineParam[0].Value);
                var right = Convert.ToInt32(set.LineParam[1].Value);
                var k = left;
                if (k < right)
                {
                    k = right;
                }

                for (var j = y; j < seriesPrice.LowSeries.Count; j++)
                {
                    var t = true;
                    if (j < left + right + 1)
                    {
                        if (set.PriceSeriesSource.Count - 1 >= j)
                        {
                            set.PriceSeriesSource[j] = 0;
                            continue;
                        }
                        set.PriceSeriesSource.Add(0);
                        settingIndicators[3].PriceSeriesSource.Add(0);      
                    }
                    else
                    {
                        for (var i = 1; i <= k; i++)
                        {
                            if (i <= left)
                            {
                                if (seriesPrice.LowSeries[j - 1 - right] > seriesPrice.LowSeries[j - 1 - right - i])
                                {
                                    t = false;
                                    break;
                                }
                            }

                            if (i <= right)
                            {
                                if (seriesPrice.LowSeries[j - 1 - right] > seriesPrice.LowSeries[j - 1 - right + i])
                                {
                                    t = false;
                                    break;
                                }
                            }
                        }

                        if (t)
                        {
                            val = seriesPrice.LowSeries[j - 1 - right];
                        }

                        if (set.PriceSeriesSource.Count - 1 < j)
                        {
                            set.PriceSeriesSource.Add(val);
                            if (t)
                                settingIndicators[3].PriceSeriesSource.Add(val);
                            else 
                                settingIndicators[3].PriceSeriesSource.Add(0);
                        }
                        else
                        {
                            set.PriceSeriesSource[j] = val;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Restores the settings stored under these keys; LinesIndicators comes back in its saved
    /// order, which the fixed indices 2 and 3 in Calculation depend on.
    /// </summary>
    public IndiPivot(SerializationInfo info, StreamingContext context)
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
