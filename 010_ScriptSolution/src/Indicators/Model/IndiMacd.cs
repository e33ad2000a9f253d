/*
 * Computes a MACD indicator as three chart lines kept in LinesIndicators: the MACD line, a signal
 * line and a histogram. Init creates the default settings. Calculation then walks the lines in
 * list order, and later lines read the output series of earlier ones, so the MACD line must stay
 * first and the signal line second. The MACD line is built from two moving averages held in the
 * ma1 and ma2 fields between calls, and Clear empties them. SetNameLine relabels the period
 * parameters after a language change.
 */
using System.Runtime.Serialization;
using ScriptSolution.Config;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.BaseClass;
using static ScriptSolution.Indicators.ParamIndicators;

namespace ScriptSolution.Indicators.Model;

[Serializable]
public class IndiMacd : AbstractIndicators, ISerializable
{
    #region Контейнеры

    public IndiMacd()
    {
    }

    #region Временное сохранение обработанных рядов графика

    /// <summary>
    /// Short-period moving average of the chosen price series, filled by the MACD branch of
    /// Calculation and kept until Clear.
    /// </summary>
    private List<double> ma1 = new();
    /// <summary>
    /// Long-period moving average, filled the same way; each MACD value is derived from ma1 and ma2
    /// at the same index.
    /// </summary>
    private List<double> ma2 = new();

    #endregion

    #endregion
    #region Управление названиями индикаторов при изменении языка
    /// <summary>
    /// Relabels every line's parameters by their NameControl key and leaves the key itself
    /// unchanged, so Calculation can still find them.
    /// </summary>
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
                param.Name = PRIVALIN.Resources.LanguageModel.GetString(LanguageIndiKeys.Period);
            if (param.NameControl == _nameShortPeriod)
                param.Name = PRIVALIN.Resources.LanguageModel.GetString(LanguageIndiKeys.ShortPeriod);
            if (param.NameControl == _nameLongPeriod)
                param.Name = PRIVALIN.Resources.LanguageModel.GetString(LanguageIndiKeys.LongPeriod);

          
        }
    }

    #endregion


    /// <summary>
    ///     Инициализация графика при построении по умолчанию
    /// </summary>
    public override void Init()
    {
        Name = "MACD: " + AddName;
        TimeFramePeriod = 1;

        // Входящие параметры (цена и тикер берутся из графика, на котором строится индикатор)
        SettingLines parametrs = new()
        {
            NameLine = "Macd",
            TypeLine = EnumTypeLine.Line,
            TypePriceSeries = EnumPriceSeries.Close,
            MethodCalculation = EnumMethodCalcultaion.Exponential,
            Width = 1,
            ArgbLine = System.Drawing.Color.Blue.ToArgb(),
            Shift = 0,
            IsShift = false,
            IsTypePriceSeries = true,
            IsMethodCalculation = true,
            NameLineForControl = "MacdLine"
        };
        // Short period 12 and long period 26 are added in this order because Calculation also
        // reads them by position as LineParam[0] and LineParam[1].
        parametrs.LineParam.Add(new SettingLineParam
        {
            NameControl = _nameShortPeriod, Name = PRIVALIN.Resources.LanguageModel.GetString(LanguageIndiKeys.ShortPeriod),
            Value = 12
        });
        parametrs.LineParam.Add(new SettingLineParam
        {
            NameControl = _nameLongPeriod, Name = PRIVALIN.Resources.LanguageModel.GetString(LanguageIndiKeys.LongPeriod),
            Value = 26
        });
        LinesIndicators.Add(parametrs);
        // The signal line averages the MACD output, not prices, with period 9 and simple averaging
        // by default.
        SettingLines parametrsSignal = new()
        {
            NameLine = "SignalLine",
            ArgbLine = System.Drawing.Color.LimeGreen.ToArgb(),
            TypeLine = EnumTypeLine.Line,
            MethodCalculation = EnumMethodCalcultaion.Simple,
            Width = 1,
            Shift = 0,
            IsShift = false,
            IsMethodCalculation = true,
            NameLineForControl = "SignalLine"
        };
        parametrsSignal.LineParam.Add(new SettingLineParam
            { NameControl = Cfg.LineParamIndiEnum.Period.ToString(), Name = PRIVALIN.Resources.LanguageModel.GetString(LanguageIndiKeys.Period), Value = 9 });
        LinesIndicators.Add(parametrsSignal);
        SettingLines parametrsHist = new()
        {
            NameLine = "MACD histogramm",
            ArgbLine = System.Drawing.Color.Red.ToArgb(),
            TypeLine = EnumTypeLine.Histogram,
            NameLineForControl = "MacdHist"
        };
        LinesIndicators.Add(parametrsHist);
    }

    public override void Clear()
    {
        // Drops only the cached averages; the output series in LinesIndicators are not touched
        // here.
        ma1.Clear();
        ma2.Clear();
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
            var currentPriceSeries = GetSeriesFromTypeSeries(seriesPrice, i.TypePriceSeries);
            // A line is computed only when its price series resolves, and NameLine picks the
            // branch, so a line with any other name is skipped.
            if (currentPriceSeries != null && i.NameLine == "Macd")
            {
                // At most one of the three method checks matches, and any other method leaves ma1
                // and ma2 as they are. The periods are looked up by key, and First throws if a
                // line lacks that key.
                if (i.MethodCalculation == EnumMethodCalcultaion.Simple) Sma(currentPriceSeries, Convert.ToInt32(i.LineParam.First(a => a.NameControl == _nameShortPeriod).Value), ma1, i.Shift);
                if (i.MethodCalculation == EnumMethodCalcultaion.Smoothed) Smma(currentPriceSeries, Convert.ToInt32(i.LineParam.First(a => a.NameControl == _nameShortPeriod).Value), ma1, i.Shift);
                if (i.MethodCalculation == EnumMethodCalcultaion.Exponential) Ema(currentPriceSeries, Convert.ToInt32(i.LineParam.First(a => a.NameControl == _nameShortPeriod).Value), ma1, i.Shift);
                if (i.MethodCalculation == EnumMethodCalcultaion.Simple) Sma(currentPriceSeries, Convert.ToInt32(i.LineParam.First(a => a.NameControl == _nameLongPeriod).Value), ma2, i.Shift);
                if (i.MethodCalculation == EnumMethodCalcultaion.Smoothed) Smma(currentPriceSeries, Convert.ToInt32(i.LineParam.First(a => a.NameControl == _nameLongPeriod).Value), ma2, i.Shift);
                if (i.MethodCalculation == EnumMethodCalcultaion.Exponential) Ema(currentPriceSeries, Convert.ToInt32(i.LineParam.First(a => a.NameControl == _nameLongPeriod).Value), ma2, i.Shift);
                // The threshold is the larger period plus shift. For example, 26 + 0 leaves
                // indices 0 to 24 at 0 and makes index 25 the first real value.
                GetMinusSeriesFromSeries(ma1, ma2, i.PriceSeriesSource, Math.Max(Convert.ToInt32(i.LineParam[0].Value), Convert.ToInt32(i.LineParam[1].Value)) + i.Shift);
            }
            else if (currentPriceSeries != null && i.NameLine == "SignalLine")
            {
                // Averages the MACD line's output from settingIndicators[0], so the MACD branch
                // must already have run in this loop.
                if (i.MethodCalculation == EnumMethodCalcultaion.Simple) Sma(settingIndicators[0].PriceSeriesSource, Convert.ToInt32((i.LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value)), i.PriceSeriesSource, i.Shift);
                if (i.MethodCalculation == EnumMethodCalcultaion.Smoothed) Smma(settingIndicators[0].PriceSeriesSource, Convert.ToInt32((i.LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value)), i.PriceSeriesSource, i.Shift);
                if (i.MethodCalculation == EnumMethodCalcultaion.Exponential) Ema(settingIndicators[0].PriceSeriesSource, Convert.ToInt32((i.LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value)), i.PriceSeriesSource, i.Shift);
            }
            else if (currentPriceSeries != null && i.NameLine == "MACD histogramm")
            {
                // The qualified call picks the ParamIndicators overload with the extra flag, not
                // the private method below. With the default settings the start offset is 9 + 0 +
                // 26 - 1 + 0 = 34.
                ParamIndicators.GetMinusSeriesFromSeries(settingIndicators[0].PriceSeriesSource, settingIndicators[1].PriceSeriesSource, i.PriceSeriesSource,
                    (Convert.ToInt32(settingIndicators[1].LineParam[0].Value) + i.Shift + Convert.ToInt32(settingIndicators[0].LineParam[1].Value) -
                     1 + settingIndicators[0].Shift), false);
            }
        }
    }

    /// <summary>
    /// Writes firstSource minus secondSource as a percentage of secondSource, rounded to 6
    /// decimals, up to the shorter source's length; for example, 101 and 100 give 1.0.
    /// </summary>
    private void GetMinusSeriesFromSeries(List<double> firstSource, List<double> secondSource, List<double> currentSeries, int firstValue)
    {
        int count = firstSource.Count;
        if (firstSource.Count > secondSource.Count) count = secondSource.Count;
        int startCount = 0;
        // Once the output holds more than one value, only the last two entries are recomputed and
        // later ones are appended.
        if(currentSeries.Count>1)startCount = currentSeries.Count - 2;
        for (int i = startCount; i < count; i++)
        {
            // Lead-in indices get a 0 only if they are missing, and an existing value is left as
            // it is.
            if (i < (firstValue - 1))
            {
                if (currentSeries.Count - 1 < i) currentSeries.Add(0);
                continue;
            }

            if (currentSeries.Count - 1 < i) currentSeries.Add(Math.Round((firstSource[i] - secondSource[i]) / secondSource[i] * 100, 6));
            else currentSeries[i] = (Math.Round((firstSource[i] - secondSource[i]) / secondSource[i] * 100, 6));
        }

    }

    #region Сохранение индикатора для графиков

    /// <summary>
    /// Restores the settings by key. ma1 and ma2 come from their field initializers empty, so the
    /// first Calculation rebuilds them.
    /// </summary>
    public IndiMacd(SerializationInfo info, StreamingContext context)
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

    #region Параметры индикатора

    /// <summary>
    /// These keys tie the period parameters together across Init, SetNameLine and Calculation, and
    /// they are stored with saved lines. Changing either string stops saved lines from matching.
    /// </summary>
    private string _nameShortPeriod = "ShortPeriod";
    private string _nameLongPeriod = "LongPeirod";

    #endregion
}
