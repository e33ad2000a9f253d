using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using PRIVALIN.Resources;
using ScriptSolution.Config;

namespace ScriptSolution.Indicators.Model
{
    /// <summary>
    /// Описывает класс IndiAd
    ///</summary>
    [Serializable]
    public class IndiAd : AbstractIndicators, ISerializable
    {
        #region Конструктор

        /// <summary>
        /// Инициализация класса
        /// </summary>
        public IndiAd()
        {
        }

        #endregion

        #region Функции

        /// <summary>
        /// Инициализирует индикатор
        /// </summary>
        public override void Init()
        {
            // A/D has no parameters; Shift is the only user setting.
            Name = "A/D: " + AddName;
            TimeFramePeriod = 1;

            SettingLines setting = new SettingLines
            {
                TypeLine = BelbeNor.EnumTypeLine.Line,
                Width = 1,
                ArgbLine = System.Drawing.Color.Red.ToArgb(),
                Shift = 0,
                IsShift = true,
                IsTypePriceSeries = false,
                IsMethodCalculation = false,
                NameLineForControl = "A/D"
            };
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
            foreach (SettingLines line in settingIndicators)
            {
                // Start from where the output already ends, respecting the shift, so only new bars
                // are computed on each call.
                int iStartIndex = ParamIndicators.AddShift(1, settingIndicators[0].PriceSeriesSource, settingIndicators[0].Shift);
                for (int i = iStartIndex; i < seriesPrice.CloseSeries.Count; i++)
                {
                    int index = i + settingIndicators[0].Shift;
                    if (line.PriceSeriesSource.Count - 1 < index)
                    {
                        if (i == 0)
                        {
                            // The money flow multiplier is ((C-L)-(H-C))/(H-L) times volume; for
                            // example C=12, L=10, H=13 gives (2-1)/3 = 0.333, times volume. A bar
                            // with H=L has no range and contributes zero, so later cumulative
                            // values stay finite.
                            line.PriceSeriesSource.Add(seriesPrice.HighSeries[i] == seriesPrice.LowSeries[i] ? 0 : ((seriesPrice.CloseSeries[i] - seriesPrice.LowSeries[i] - (seriesPrice.HighSeries[i] - seriesPrice.CloseSeries[i])) / (seriesPrice.HighSeries[i] - seriesPrice.LowSeries[i])) * seriesPrice.Volume[i]);
                        }
                        else
                        {
                            // A/D is cumulative: each value adds the multiplier times volume to
                            // the previous output at the shifted index.
                            line.PriceSeriesSource.Add((seriesPrice.HighSeries[i] == seriesPrice.LowSeries[i] ? 0 : ((seriesPrice.CloseSeries[i] - seriesPrice.LowSeries[i] - (seriesPrice.HighSeries[i] - seriesPrice.CloseSeries[i])) / (seriesPrice.HighSeries[i] - seriesPrice.LowSeries[i])) * seriesPrice.Volume[i]) + +settingIndicators[0].PriceSeriesSource[index - 1]);
                        }
                    }
                    else
                    {
                        // An existing point, such as the forming bar, is overwritten rather than
                        // appended, so recalculation does not double-add it.
                        line.PriceSeriesSource[index] = (seriesPrice.HighSeries[i] == seriesPrice.LowSeries[i] ? 0 : ((seriesPrice.CloseSeries[i] - seriesPrice.LowSeries[i] - (seriesPrice.HighSeries[i] - seriesPrice.CloseSeries[i])) / (seriesPrice.HighSeries[i] - seriesPrice.LowSeries[i])) * seriesPrice.Volume[i]) + settingIndicators[0].PriceSeriesSource[index - 1];
                    }
                    // Stop once the shifted index reaches the last bar, so a positive shift never
                    // writes past the series length.
                    if (index + 1 == seriesPrice.CloseSeries.Count)
                        break;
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
        public IndiAd(SerializationInfo info, StreamingContext context)
        {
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
