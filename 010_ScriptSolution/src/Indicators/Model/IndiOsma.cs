/*
 * Computes an OsMA indicator as three chained lines. The first is a MACD line: a short moving
 * average minus a long one, taken over a chosen price series. The second is a signal line that
 * averages the MACD, and the third is a histogram of MACD minus signal. Init creates the three
 * SettingLines in that fixed order, and Calculation depends on it: it reads index 0 as the MACD
 * and index 1 as the signal while walking the lines in list order, so each line sees the one
 * before it already updated. The two moving averages live in ma1 and ma2 between calls until Clear
 * empties them, and SetNameLine only relabels parameters for the current language.
 */
using PRIVALIN.Resources;
using ScriptSolution.Config;
using BelbeNor;
using BelbeNor.BaseClass;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;

namespace ScriptSolution.Indicators.Model
{
    [Serializable]
    public class IndiOsma : AbstractIndicators, ISerializable
    {
        public IndiOsma()
        { 
        }

        #region Фиелды

        /// <summary>
        /// Keys matched against SettingLineParam.NameControl, both when relabeling and when
        /// Calculation looks a parameter up with First; if a MACD line lacks one of these keys,
        /// First throws.
        /// </summary>
        private readonly string nameShortPeriod = "ShortPeriod";
        private readonly string nameShortMethod = "ShortMethod";
        /// <summary>
        /// The text must equal the NameControl stored in existing settings, deserialized ones
        /// included, because lookups compare against it exactly.
        /// </summary>
        private readonly string nameLongPeriod = "LongPeirod";
        private readonly string nameLongMethod = "LongMethod";
        /// <summary>
        /// Short moving average written by Sma, Smma or Ema in Calculation; ma2 holds the long one,
        /// and both keep their contents between calls until Clear.
        /// </summary>
        private readonly List<Double> ma1 = new();
        private readonly List<Double> ma2 = new();

        #endregion Фиелды

        #region Наследованные методы

        /// <summary>
        /// Имя линий зависит от языка.
        /// Имя сетов параметров не меняется, меняется только свойство Name в классе SettingLineParam.
        /// </summary>
        public override void SetNameLine()
        {
            // Only Name changes; NameControl stays fixed because Calculation finds parameters by
            // it.
            foreach (SettingLines lineIndi in LinesIndicators)
            {
                ChangeNameLineParam(lineIndi.LineParam);
            }
        }

        /// <summary>
        /// Получает текущий язык и в зависимости от языка проставляет имя линии на параметре.
        /// </summary>
        /// <param name="lineParam">Коллекция параметров.</param>
        private void ChangeNameLineParam(List<SettingLineParam> lineParam)
        {
            foreach (SettingLineParam param in lineParam)
            {
                // Parameters whose NameControl matches none of the keys keep their current Name.
                if (param.NameControl == nameShortPeriod)
                {
                    param.Name = LanguageModel.GetString(LanguageIndiKeys.ShortPeriod);
                }

                if (param.NameControl == nameShortMethod)
                {
                    param.Name = LanguageModel.GetString(LanguageIndiKeys.OsmaMethodShort);
                }

                if (param.NameControl == nameLongPeriod)
                {
                    param.Name = LanguageModel.GetString(LanguageIndiKeys.LongPeriod);
                }

                if (param.NameControl == nameLongMethod)
                {
                    param.Name = LanguageModel.GetString(LanguageIndiKeys.OsmaMethodLong);
                }

                // The signal line's period uses the shared Period key rather than a key field of
                // this class.
                if (param.NameControl == Cfg.LineParamIndiEnum.Period.ToString())
                {
                    param.Name = LanguageModel.GetString(LanguageIndiKeys.Period);
                }
            }
        }

        /// <summary>
        /// Инициализация фиелдов. Иниализация настроек индикатора значениями по умолчанию.
        /// </summary>
        public override void Init()
        {
            Name = "Osma: " + AddName;
            TimeFramePeriod = 1;

            #region MacdLine())

            // MACD line reads the close series and hides the shift and method controls; its
            // parameter order matters, because Calculation reads LineParam[0] and LineParam[2] by
            // position as the short and long periods.
            SettingLines sl = new() { NameLine = "Macd", TypeLine = EnumTypeLine.ThickLine, TypePriceSeries = ParamIndicators.EnumPriceSeries.Close, Width = 1, ArgbLine = Color.Blue.ToArgb(), Shift = 0, IsShift = false, IsTypePriceSeries = true, IsMethodCalculation = false, NameLineForControl = "MacdLine" };
            // Defaults are periods 12 and 26 with exponential averages; each method is stored as
            // its enum name in ValueString, and ListString offers the three allowed names.
            sl.LineParam.Add(new SettingLineParam { NameControl = nameShortPeriod, Name = LanguageModel.GetString(LanguageIndiKeys.ShortPeriod), Value = 12 });
            sl.LineParam.Add(new SettingLineParam { NameControl = nameShortMethod, Name = LanguageModel.GetString(LanguageIndiKeys.OsmaMethodShort), ValueString = ParamIndicators.EnumMethodCalcultaion.Exponential.ToString(), ListString = new List<string> { ParamIndicators.EnumMethodCalcultaion.Simple.ToString(), ParamIndicators.EnumMethodCalcultaion.Exponential.ToString(), ParamIndicators.EnumMethodCalcultaion.Smoothed.ToString() } });
            sl.LineParam.Add(new SettingLineParam { NameControl = nameLongPeriod, Name = LanguageModel.GetString(LanguageIndiKeys.LongPeriod), Value = 26 });
            sl.LineParam.Add(new SettingLineParam { Name = LanguageModel.GetString(LanguageIndiKeys.OsmaMethodLong), NameControl = nameLongMethod, ValueString = ParamIndicators.EnumMethodCalcultaion.Exponential.ToString(), ListString = new List<string> { ParamIndicators.EnumMethodCalcultaion.Simple.ToString(), ParamIndicators.EnumMethodCalcultaion.Exponential.ToString(), ParamIndicators.EnumMethodCalcultaion.Smoothed.ToString() } });

            LinesIndicators.Add(sl);

            #endregion MacdLine(delit)

            #region SignalLine)

            // Signal line takes its averaging method from MethodCalculation, not from a string
            // parameter; its only parameter, LineParam[0], is the period (default 9), which the
            // histogram warm-up also reads by position.
            sl = new SettingLines { NameLine = "SignalLine", ColorLine = Color.LimeGreen, TypeLine = EnumTypeLine.ThickLine, MethodCalculation = ParamIndicators.EnumMethodCalcultaion.Exponential, Width = 1, Shift = 0, IsShift = false, IsMethodCalculation = true, NameLineForControl = "SignalLine" };
            sl.LineParam.Add(new SettingLineParam { NameControl = Cfg.LineParamIndiEnum.Period.ToString(), Name = LanguageModel.GetString(LanguageIndiKeys.Period), Value = 9 });

            LinesIndicators.Add(sl);

            #endregion SignalLine(delit)

            #region OsmaHist)

            sl = new SettingLines { NameLine = "Osma histogramm", ColorLine = Color.Red, TypeLine = EnumTypeLine.Histogram, NameLineForControl = "OsmaHist" };

            LinesIndicators.Add(sl);

            #endregion OsmaHist)
        }

        /// <summary>
        /// Only the cached averages are reset here; the output series in LinesIndicators are not
        /// touched.
        /// </summary>
        public override void Clear()
        {
            ma1.Clear();
            ma2.Clear();
        }

        /// <summary>
        /// Рассчитывает линии в соответствии с установленными параметрами. Серия для расчета берется по TypePriceSeries.
        /// Расчет производится по настройкам settingIndicators.
        /// </summary>
        /// <param name="seriesPrice">Ценовые данные.</param>
        /// <param name="settingIndicators">Настройки линии графика. Если null берутся свои настройки.</param>
        public override void Calculation(ICandlesSeries seriesPrice, List<SettingLines> settingIndicators)
        {
            // A list passed in must hold its lines in the order Init builds, since indexes 0 and 1
            // are used directly below.
            if (settingIndicators == null)
            {
                settingIndicators = LinesIndicators;
            }

            foreach (SettingLines line in settingIndicators)
            {
                // srs is found for every line, but only the MACD uses it as input; for the other
                // two lines a null series just skips them.
                var srs = ParamIndicators.GetSeriesFromTypeSeries(seriesPrice, line.TypePriceSeries);

                #region Первая линия - MacdLine

                if (srs != null && line.NameLineForControl == "MacdLine")
                {
                    // Method names are compared as strings; a ValueString matching none of the
                    // three leaves ma1 as the previous call left it.
                    string ind = line.LineParam.First(a => a.NameControl == nameShortMethod).ValueString;
                    if (ind == ParamIndicators.EnumMethodCalcultaion.Simple.ToString())
                    {
                        ParamIndicators.Sma(srs, Convert.ToInt32(line.LineParam.First(a => a.NameControl == nameShortPeriod).Value), ma1, line.Shift);
                    }

                    if (ind == ParamIndicators.EnumMethodCalcultaion.Smoothed.ToString())
                    {
                        ParamIndicators.Smma(srs, Convert.ToInt32(line.LineParam.First(a => a.NameControl == nameShortPeriod).Value), ma1, line.Shift);
                    }

                    if (ind == ParamIndicators.EnumMethodCalcultaion.Exponential.ToString())
                    {
                        ParamIndicators.Ema(srs, Convert.ToInt32(line.LineParam.First(a => a.NameControl == nameShortPeriod).Value), ma1, line.Shift);
                    }

                    var ind2 = line.LineParam.First(a => a.NameControl == nameLongMethod).ValueString;
                    if (ind2 == ParamIndicators.EnumMethodCalcultaion.Simple.ToString())
                    {
                        ParamIndicators.Sma(srs, Convert.ToInt32(line.LineParam.First(a => a.NameControl == nameLongPeriod).Value), ma2, line.Shift);
                    }

                    if (ind2 == ParamIndicators.EnumMethodCalcultaion.Smoothed.ToString())
                    {
                        ParamIndicators.Smma(srs, Convert.ToInt32(line.LineParam.First(a => a.NameControl == nameLongPeriod).Value), ma2, line.Shift);
                    }

                    if (ind2 == ParamIndicators.EnumMethodCalcultaion.Exponential.ToString())
                    {
                        ParamIndicators.Ema(srs, Convert.ToInt32(line.LineParam.First(a => a.NameControl == nameLongPeriod).Value), ma2, line.Shift);
                    }

                    // Warm-up is the larger period plus the line shift. With 12, 26 and shift 0 it
                    // is 26, so indexes 0 to 24 are written as 0 and differences start at index
                    // 25; the periods are taken by position, not by key.
                    GetMinusSeriesFromSeries(ma1, ma2, line.PriceSeriesSource, Math.Max(Convert.ToInt32(line.LineParam[0].Value), Convert.ToInt32(line.LineParam[2].Value)) + line.Shift);
                }

                #endregion Первая линия - MacdLine

                #region Signal Line

                if (srs != null && line.NameLineForControl == "SignalLine")
                {
                    // At most one branch runs; any other MethodCalculation leaves the signal
                    // series unchanged.
                    if (line.MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Simple)
                    {
                        ParamIndicators.Sma(settingIndicators[0].PriceSeriesSource, Convert.ToInt32(line.LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value), line.PriceSeriesSource, line.Shift);
                    }

                    if (line.MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Smoothed)
                    {
                        ParamIndicators.Smma(settingIndicators[0].PriceSeriesSource, Convert.ToInt32(line.LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value), line.PriceSeriesSource, line.Shift);
                    }

                    if (line.MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Exponential)
                    {
                        ParamIndicators.Ema(settingIndicators[0].PriceSeriesSource, Convert.ToInt32(line.LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value), line.PriceSeriesSource, line.Shift);
                    }
                }

                #endregion Signal Line

                #region Final Line

                if (srs != null && line.NameLineForControl == "OsmaHist")
                {
                    // Histogram is MACD minus signal through the library helper. Its warm-up is
                    // signal period + histogram shift + long period - 1 + MACD shift, and the
                    // defaults give 9 + 0 + 26 - 1 + 0 = 34.
                    ParamIndicators.GetMinusSeriesFromSeries(settingIndicators[0].PriceSeriesSource, settingIndicators[1].PriceSeriesSource, line.PriceSeriesSource, Convert.ToInt32(settingIndicators[1].LineParam[0].Value) + line.Shift + Convert.ToInt32(settingIndicators[0].LineParam[2].Value) - 1 + settingIndicators[0].Shift, false);
                }

                #endregion Final Line
            }
        }

        /// <summary>
        /// Метод для вызова вычитания массивов.
        /// </summary>
        /// <param name="firstSource">Массив 1 из которого вычитают.</param>
        /// <param name="secondSource">Массив 2 который вычитают.</param>
        /// <param name="currentSeries">Результирующий массив.</param>
        private void GetMinusSeriesFromSeries(List<double> firstSource, List<double> secondSource, List<double> currentSeries, int firstValue)
        {
            // Subtracts the second series from the first element by element into currentSeries,
            // stopping at the shorter input; firstValue is the warm-up length.
            int end = firstSource.Count;
            if (firstSource.Count > secondSource.Count)
            {
                end = secondSource.Count;
            }

            int start = 0;
            // Once two or more results exist, only the last two indexes are recomputed and any new
            // ones appended, so repeated calls on a growing series redo the previous and current
            // bar; with 100 stored values the loop starts at 98.
            if (currentSeries.Count > 1)
            {
                start = currentSeries.Count - 2;
            }

            for (int i = start; i < end; i++)
            {
                // Indexes below firstValue - 1 hold 0 as a placeholder so positions stay aligned
                // with the price bars.
                if (i < firstValue - 1)
                {
                    if (currentSeries.Count - 1 < i)
                    {
                        currentSeries.Add(0);
                    }
                    else
                    {
                        currentSeries[i] = 0;
                    }

                    continue;
                }

                // Append when past the end, otherwise overwrite; because start never exceeds Count
                // and i rises by one, each append lands exactly at index i.
                if (currentSeries.Count - 1 < i)
                {
                    currentSeries.Add(Math.Round(firstSource[i] - secondSource[i], 7));
                }
                else
                {
                    currentSeries[i] = Math.Round(firstSource[i] - secondSource[i], 7);
                }
            }
        }

        #endregion Наследованные методы

        #region Реализация ISerializable

        /// <summary>
        /// Restores only the base settings and the line list; ma1 and ma2 start empty from their
        /// field initializers, since Init is not called here.
        /// </summary>
        public IndiOsma(SerializationInfo info, StreamingContext context)
        {
            IsCalcFromScript = info.GetBoolean("IsCalcFromScript");
            NameForControl = info.GetString("NameForControl");
            Name = info.GetString("Name");
            AddName = info.GetString("AddName");
            TimeFramePeriod = info.GetInt32("TimeFramePeriod");
            TimeFrameType = (EnumTimeFrame) info.GetValue("TimeFrameType", typeof(EnumTimeFrame));
            Symbol = info.GetString("Symbol");
            ClassCode = info.GetString("ClassCode");
            PlotPane = info.GetInt32("PlotPane");
            SizePane = info.GetInt32("SizePane");
            LinesIndicators = (List<SettingLines>) info.GetValue("LinesIndicators", typeof(List<SettingLines>));
        }
        #endregion Реализация ISerializable
    }
}
