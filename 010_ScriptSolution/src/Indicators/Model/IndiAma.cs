/*
 * Computes an adaptive moving average whose smoothing follows how directly the price has moved.
 * For each bar past the AMA period, Calculation takes the efficiency ratio: net change divided by
 * the sum of bar-to-bar changes over that period. It maps this ratio between the slow and fast EMA
 * constants, squares the result, and moves the previous output toward the current price by that
 * fraction. Output goes into the line's PriceSeriesSource through ParamIndicators.AddShift, which
 * picks the starting index, and ParamIndicators.SetValue, whose result can end the run. Init sets
 * up one line with periods 10, 2 and 30; the deserialization constructor restores saved lines
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using PRIVALIN.Resources;
using ScriptSolution.Config;

namespace ScriptSolution.Indicators.Model
{
    /// <summary>
    /// Описывает класс IndiAma
    ///</summary>
    [Serializable]
    public class IndiAma : AbstractIndicators, ISerializable
    {
        #region Наименования параметров, используемых в классе

        /// <summary>
        /// Наименование периода коэффициента эффективности 
        /// </summary>
        private readonly string _nameAmaPeriod = "AmaPeriod";

        /// <summary>
        /// Наименование периода быстрой EMA
        /// </summary>
        private readonly string _nameFastEmaPeriod = "FaseEmaPeriod";

        /// <summary>
        /// Наименование периода EMA
        /// </summary>
        private readonly string _nameSlowEmaPeriod = "SlowEmaPeriod";

        #endregion

        #region Конструктор

        /// <summary>
        /// Инициализация класса
        /// </summary>
        public IndiAma()
        {
        }
        #endregion

        #region Функции

        /// <summary>
        /// Установка наименований линий
        /// </summary>
        public override void SetNameLine()
        {
            // The line name is not translated here; only the three parameter labels are.
            foreach (var i in LinesIndicators)
            {
                ChangeNameLineParam(i.LineParam);
            }
        }

        /// <summary>
        /// Изменяет наименования параметров
        /// </summary>
        /// <param name="lineParam">Список параметров индикатора</param>
        private void ChangeNameLineParam(List<SettingLineParam> lineParam)
        {
            foreach (var i in lineParam)
            {
                // Keys are matched exactly as stored, including FaseEmaPeriod; only Name, the
                // label, is replaced.
                if (i.NameControl == _nameAmaPeriod) i.Name = LanguageModel.GetString(LanguageIndiKeys.AmaPeriod); 
                if (i.NameControl == _nameFastEmaPeriod) i.Name = LanguageModel.GetString(LanguageIndiKeys.AmaFastEmaPeirod);
                if (i.NameControl == _nameSlowEmaPeriod) i.Name = LanguageModel.GetString(LanguageIndiKeys.AmaSlowEmaPeriod);
            }
        }

        /// <summary>
        /// Инициализирует индикатор
        /// </summary>
        public override void Init()
        {
            Name = "AMA: " + AddName;
            TimeFramePeriod = 1;

            // A single line on the close price by default. IsMethodCalculation is false, and
            // Calculation never reads MethodCalculation; it always applies the adaptive formula.
            SettingLines setting = new SettingLines
            {
                TypeLine = BelbeNor.EnumTypeLine.Line,
                TypePriceSeries = ParamIndicators.EnumPriceSeries.Close,
                Width = 1,
                Shift = 0,
                IsShift = true,
                IsTypePriceSeries = true,
                IsMethodCalculation = false,
                ArgbLine = System.Drawing.Color.ForestGreen.ToArgb(),
                NameLineForControl = "AMA"
            };

            // AMA period 10 is the look-back for the efficiency ratio and the number of leading
            // bars before the first computed value.
            setting.LineParam.Add(new SettingLineParam
            {
                NameControl = _nameAmaPeriod,
                Name = LanguageModel.GetString(LanguageIndiKeys.AmaPeriod),
                Value = 10
            });

            // Fast period 2 gives the constant 2 / 3 ≈ 0.667, used at full efficiency.
            setting.LineParam.Add(new SettingLineParam
            {
                NameControl = _nameFastEmaPeriod,
                Name = LanguageModel.GetString(LanguageIndiKeys.AmaFastEmaPeirod),
                Value = 2
            });

            // Slow period 30 gives 2 / 31 ≈ 0.0645, used at zero efficiency.
            setting.LineParam.Add(new SettingLineParam
            {
                NameControl = _nameSlowEmaPeriod,
                Name = LanguageModel.GetString(LanguageIndiKeys.AmaSlowEmaPeriod),
                Value = 30
            });

            LinesIndicators.Add(setting);
        }

        /// <summary>
        /// Рассчет индикатора
        /// </summary>
        /// <param name="seriesPrice">Входной ценовой ряд, можно передавать ClosePriceSeriesAll или ClosePriceSeries. В зависимости от параметра ProcessingExistingRange.</param>
        /// <param name="settingIndicators">Список настроек индикатора. Если null рассчет ведется для одного текущего индикатора</param>
        public override void Calculation(BelbeNor.BaseClass.ICandlesSeries seriesPrice, List<SettingLines> settingIndicators)
        {
            if (settingIndicators == null)
                settingIndicators = LinesIndicators;

            foreach (var line in settingIndicators)
            {
                // The input series follows the line's TypePriceSeries, which is Close unless
                // changed.
                var list = ParamIndicators.GetSeriesFromTypeSeries(seriesPrice, line.TypePriceSeries);

                int iAmaPeriod = Convert.ToInt32(line.LineParam.First(a => a.NameControl == _nameAmaPeriod).Value);
                double dFastConst = 2.0 / (Convert.ToInt32(line.LineParam.First(a => a.NameControl == _nameFastEmaPeriod).Value) + 1);
                double dSlowConst = 2.0 / (Convert.ToInt32(line.LineParam.First(a => a.NameControl == _nameSlowEmaPeriod).Value) + 1);

                // The loop starts where AddShift says for this period, output and shift, and stops
                // shift bars before the end of the input, so i + shift always stays below
                // list.Count.
                for (var i = ParamIndicators.AddShift(iAmaPeriod, settingIndicators[0].PriceSeriesSource, settingIndicators[0].Shift); i < list.Count - settingIndicators[0].Shift; i++)
                {
                    // Leading bars are handled only while i is below the period and its slot has
                    // not been stored yet.
                    if (i < iAmaPeriod && (settingIndicators[0].PriceSeriesSource.Count - 1 - settingIndicators[0].Shift) < i)
                    {
                        // The last leading bar (index 9 for period 10) seeds the average with the
                        // raw price, and each earlier one gets a zero; a true result from SetValue
                        // ends the loop, otherwise the next bar follows.
                        if (i == iAmaPeriod - 1)
                        {
                            if (!ParamIndicators.SetValue(list, line.PriceSeriesSource, settingIndicators[0].Shift, i, list[i]))
                                continue;
                            break;
                        }
                        else settingIndicators[0].PriceSeriesSource.Add(0);
                    }
                    // From i = period on, i - period is a valid index, so the noise sum can read
                    // one bar before its window.
                    if (i >= iAmaPeriod)
                    {
                        double dAmaNoice = 0;
                        for (int j = 0; j < iAmaPeriod; j++)
                        {
                            // Noise is the sum of absolute one-bar changes across the period; for
                            // example, prices 10, 11, 10, 12 give 1 + 1 + 2 = 4.
                            dAmaNoice += Math.Abs(list[i - j] - list[i - j - 1]);
                        }

                        // Net change over noise lies between 0 and 1; with the prices above it is
                        // |12 - 10| / 4 = 0.5.
                        double dAmaEr = Math.Abs(list[i] - list[i - iAmaPeriod]) / dAmaNoice;
                        // Noise is zero only when every step is zero, which makes the net change
                        // zero too and the division 0 / 0 NaN; that flat case counts as no
                        // efficiency.
                        if (double.IsNaN(dAmaEr)) dAmaEr = 0;

                        // SC runs from the slow constant at ratio 0 to the fast one at ratio 1; at
                        // 0.5 it is 0.5 × (0.667 - 0.0645) + 0.0645 ≈ 0.366.
                        double dAmaSc = dAmaEr * (dFastConst - dSlowConst) + dSlowConst;

                        // The previous output is read at i - 1 + shift, where the prior bar was
                        // stored. Squaring SC (0.366² ≈ 0.134) moves it that fraction of the way
                        // toward the price, so choppy prices barely move the average.
                        double dAma = line.PriceSeriesSource[i - 1 + settingIndicators[0].Shift] + Math.Pow(dAmaSc, 2) * (list[i] - line.PriceSeriesSource[i - 1 + settingIndicators[0].Shift]);

                        // A true result from SetValue stops the loop for this line.
                        if (ParamIndicators.SetValue(list, line.PriceSeriesSource, settingIndicators[0].Shift, i, dAma)) break;
                    }
                }

            }
        }

        #endregion

        #region Десериализация

        /// <summary>
        /// Конструктор для чтения информации
        /// </summary>
        /// <param name="info"> Набор данных, необходимых для сериализации или десериализации объекта</param>
        /// <param name="context">Описывает источник и назначение данного потока сериализации</param>
        public IndiAma(SerializationInfo info, StreamingContext context)
        {
            // Init is not called; the line and its three period parameters come back from the
            // saved LinesIndicators, and each value is read by key, so the keys must match the
            // names they were saved under.
            IsCalcFromScript = info.GetBoolean("IsCalcFromScript");
            NameForControl = info.GetString("NameForControl");
            Name = info.GetString("Name");
            AddName = info.GetString("AddName");
            TimeFramePeriod = info.GetInt32("TimeFramePeriod");
            TimeFrameType = (BelbeNor.EnumTimeFrame)info.GetValue("TimeFrameType", typeof(BelbeNor.EnumTimeFrame));
            Symbol = info.GetString("Symbol");
            ClassCode = info.GetString("ClassCode");
            PlotPane = info.GetInt32("PlotPane");
            SizePane = info.GetInt32("SizePane");
            LinesIndicators = (List<SettingLines>)info.GetValue("LinesIndicators", typeof(List<SettingLines>));
        }
        #endregion

    }
}
