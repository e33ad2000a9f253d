/*
 * Computes a Money Flow Index line from the chart's typical prices and volumes. Init creates one
 * line with period 3. Calculation starts from an index derived from the first line's existing
 * output. For each bar it splits the volume-weighted typical prices of the last per steps into
 * rising and non-rising flow, then turns their ratio into a value from 0 to 100. SetNameLine
 * relabels the period after a language change, and the serialization constructor restores saved
 * settings.
 */
using System.Runtime.Serialization;
using ScriptSolution.Config;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.BaseClass;
using static ScriptSolution.Indicators.ParamIndicators;

namespace ScriptSolution.Indicators.Model;

[Serializable]
public class IndiMoneyFlowIndex : AbstractIndicators, ISerializable
{
    #region Контейнеры

    public IndiMoneyFlowIndex()
    {
    }
    #endregion

    #region Управление названиями индикаторов при изменении языка

    public override void SetNameLine()
    {
        foreach (var lineIndi in LinesIndicators)
            ChangeNameLineParam(lineIndi.LineParam);
    }

    private void ChangeNameLineParam(List<SettingLineParam> lineParam)
    {
        foreach (var param in lineParam)
        {

            if (param.NameControl == Cfg.LineParamIndiEnum.Period.ToString())
                param.Name = LanguageModel.GetString(LanguageIndiKeys.Period);
        }
    }

    #endregion

    /// <summary>
    ///     Инициализация графика при построении по умолчанию
    /// </summary>
    public override void Init()
    {
        Name = "MFI: " + AddName;
        TimeFramePeriod = 1;

        // Входящие параметры (цена и тикер берутся из графика, на котором строится индикатор)
        SettingLines parametrs = new()
        {
            NameLine = "MFI",
            TypeLine = EnumTypeLine.Line,
            TypePriceSeries = EnumPriceSeries.Typical,
            MethodCalculation = EnumMethodCalcultaion.Simple,
            Width = 1,
            ArgbLine = System.Drawing.Color.Blue.ToArgb(),
            Shift = 0,
            IsShift = false,
            IsTypePriceSeries = false,
            IsMethodCalculation = false,
            NameLineForControl = "IndiMoneyFlowIndex"
        };
        parametrs.LineParam.Add(new SettingLineParam
            { NameControl = Cfg.LineParamIndiEnum.Period.ToString(), Name = LanguageModel.GetString(LanguageIndiKeys.Period), Value = 3 });
        LinesIndicators.Add(parametrs);
    }

    /// <summary>
    ///     Алгоритм индикатора
    /// </summary>
    public override void Calculation(ICandlesSeries seriesPrice, List<SettingLines> settingIndicators = null)
    {
        if (settingIndicators == null)
            settingIndicators = LinesIndicators;
        // The start index is computed once from the first line and shared by every line in the
        // loop.
        var index = AddShift(1, settingIndicators[0].PriceSeriesSource, settingIndicators[0].Shift);
        foreach (var i in settingIndicators)
        {
            var per = Convert.ToInt32(i.LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value);
            for (int j = index; j < seriesPrice.TypicalSeries.Count; j++)
            {
                // The output index is the bar index moved by the first line's shift.
                var curShift = j + settingIndicators[0].Shift;
                var summMonFlowIndexPlus = 0.0;
                var summMonFlowIndexMinus = 0.0;
                // The window covers the per steps ending at bar j and is clipped at the start of
                // the series, so the earliest bars use fewer steps.
                var fromIndex = j - per;
                if (fromIndex < 0) fromIndex = 0;
                for (int y = fromIndex; y < j; y++)
                {
                    // A step counts as positive flow only when the typical price rises, and equal
                    // prices go to negative flow. Each step adds the later bar's typical price
                    // times its volume.
                    if (seriesPrice.TypicalSeries[y] < seriesPrice.TypicalSeries[y + 1])
                        summMonFlowIndexPlus += seriesPrice.TypicalSeries[y + 1] * seriesPrice.Volume[y + 1];
                    else
                        summMonFlowIndexMinus += seriesPrice.TypicalSeries[y + 1] * seriesPrice.Volume[y + 1];
                }
                // For example, plus 300 and minus 100 give ratio 3 and 100 - 100 / 4 = 75. With no
                // negative flow and some positive flow, the ratio is infinite and the result is
                // 100.
                var mfi = summMonFlowIndexPlus / summMonFlowIndexMinus;
                var doubleResult = 100 - 100 / (1 + mfi);
                // Appends when curShift is past the end and otherwise overwrites the stored value;
                // appending places the value correctly only when the list is exactly curShift
                // long.
                if (i.PriceSeriesSource.Count - 1 < curShift)
                {
                    if (j == 0) i.PriceSeriesSource.Add(doubleResult);
                    else i.PriceSeriesSource.Add(doubleResult);
                }
                else i.PriceSeriesSource[curShift] = doubleResult;
            }
        }
    }

    #region Сохранение индикатора для графиков

    /// <summary>
    /// Restores the saved settings by key, and Init is not run on this path.
    /// </summary>
    public IndiMoneyFlowIndex(SerializationInfo info, StreamingContext context)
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
