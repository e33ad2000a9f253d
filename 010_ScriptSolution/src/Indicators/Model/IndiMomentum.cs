/*
 * Computes a momentum line in which each value is the chosen price at one bar divided by the price
 * per bars earlier, times 100. Init creates a single line with period 10, and Calculation fills
 * that line's output series from the chart prices. SetNameLine relabels the period after a
 * language change, and the serialization constructor restores saved settings.
 */
using System.Runtime.Serialization;
using ScriptSolution.Config;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.BaseClass;
using static ScriptSolution.Indicators.ParamIndicators;

namespace ScriptSolution.Indicators.Model;

[Serializable]
public class IndiMomentum : AbstractIndicators, ISerializable
{
    #region Контейнеры

    public IndiMomentum()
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
        Name = "Momentum: " + AddName;
        TimeFramePeriod = 1;

        // Входящие параметры (цена и тикер берутся из графика, на котором строится индикатор)
        SettingLines parametrs = new()
        {
            TypeLine = EnumTypeLine.Line,
            Width = 2,
            ArgbLine = System.Drawing.Color.Red.ToArgb(),
            Shift = 0,
            IsShift = false,
            IsTypePriceSeries = true,
            IsMethodCalculation = false,
            NameLineForControl = "Momentum"
        };
        parametrs.LineParam.Add(new SettingLineParam
            { NameControl = Cfg.LineParamIndiEnum.Period.ToString(), Name = LanguageModel.GetString(LanguageIndiKeys.Period), Value = 10});
        LinesIndicators.Add(parametrs);
    }

    /// <summary>
    ///     Алгоритм индикатора
    /// </summary>
    public override void Calculation(ICandlesSeries seriesPrice, List<SettingLines> settingIndicators = null)
    {
        if (settingIndicators == null)
            settingIndicators = LinesIndicators;
        foreach (var i in settingIndicators)
        {
            // The period is read by its NameControl key, and First throws if the key is missing.
            var per = Convert.ToInt32(i.LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value);
            // The price series and the start index always come from the first line's settings,
            // whichever line the loop is on.
            var currentPriceSeries = GetSeriesFromTypeSeries(seriesPrice, settingIndicators[0]);
            var addShift = AddShift(per, settingIndicators[0].PriceSeriesSource, settingIndicators[0].Shift);
            for (int index = addShift; index < currentPriceSeries.Count; index++)
            {
                // Bars with fewer than per earlier prices get 0, which also keeps index - per from
                // going negative. The zeros go to the first line's series, which is the same list
                // as i's while only Init's single line exists.
                if (index < per)
                {
                    if (settingIndicators[0].PriceSeriesSource.Count - 1 < index)
                        settingIndicators[0].PriceSeriesSource.Add(0);
                    continue;
                }

                // For example, per 10 with price 110 now and 100 ten bars back gives 110. Existing
                // entries are overwritten and new bars are appended.
                if (i.PriceSeriesSource.Count - 1 < index) i.PriceSeriesSource.Add(currentPriceSeries[index] / currentPriceSeries[index - per] * 100);
                else i.PriceSeriesSource[index] = (currentPriceSeries[index] / currentPriceSeries[index - per] * 100);

            }
        }
    }

    #region Сохранение индикатора для графиков

    /// <summary>
    /// Restores the saved settings by key, and Init is not run on this path.
    /// </summary>
    public IndiMomentum(SerializationInfo info, StreamingContext context)
    {
        IsCalcFromScript = info.GetBoolean("IsCalcFromScript");
        NameForControl = info.GetString("NameForControl");
        Name = info.GetString("Name");
        AddName = info.GetString("AddName");
        TimeFramePeriod = info.GetInt32("TimeFramePeriod");
        TimeFrameType = (EnumTimeFrame) info.GetValue("TimeFrameType", typeof (EnumTimeFrame));
        Symbol = info.GetString("Symbol");
        ClassCode = info.GetString("ClassCode");
        PlotPane = info.GetInt32("PlotPane");
        SizePane = info.GetInt32("SizePane");
        LinesIndicators = (List<SettingLines>) info.GetValue("LinesIndicators", typeof (List<SettingLines>));
    }

    #endregion
}
