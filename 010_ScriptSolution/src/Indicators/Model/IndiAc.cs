/*
 * Computes a histogram from the median price. It first takes the difference between a short and a
 * long moving average (kept in Ao), then subtracts the short-period average of that difference.
 * Calculation fills the private buffers ma1 and ma2 through ParamIndicators using the method
 * chosen on the line, derives Ao from them bar by bar, then writes the final values into the
 * line's PriceSeriesSource. The buffers live on the instance and persist between calls, so a
 * repeated call only recomputes the tail of Ao, and Clear empties them for a fresh start. Init
 * creates a single line with periods 5 and 34; the deserialization constructor restores saved
 * lines instead.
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
    /// Описывает класс IndiAc
    ///</summary>
    [Serializable]
    public class IndiAc : AbstractIndicators, ISerializable
    {
        #region Наименования параметров, используемых в классе

        /// <summary>
        /// Наименование короткого периода
        /// </summary>
        private readonly string _nameShortPeriod = "ShortPeriod";

        /// <summary>
        /// Наименование длинного периода
        /// </summary>
        private readonly string _nameLongPeriod = "LongPeirod";
        #endregion
        #region Переменные

        /// <summary>
        /// Коллекция значений ma1
        /// </summary>
        private List<double> ma1 = new List<double>();

        /// <summary>
        /// Коллекция значений ma2
        /// </summary>
        private List<double> ma2 = new List<double>();

        /// <summary>
        /// Рассчитанные значения осцилятора Аво
        /// </summary>
        private List<double> Ao = new List<double>();
        #endregion

        #region Конструктор
        /// <summary>
        /// Инициализация класса
        /// </summary>
        public IndiAc()
        {
        }
        #endregion

        #region Функции

        /// <summary>
        /// Установка наименований линий
        /// </summary>
        public override void SetNameLine()
        {
            // Init gives the line no NameLine, so only its parameter labels are translated here.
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
                // Parameters are matched by the fixed keys ShortPeriod and LongPeirod, spelled
                // exactly as Init stores them and as Calculation looks them up; only the
                // user-facing Name changes.
                if (i.NameControl == _nameShortPeriod) i.Name = LanguageModel.GetString(LanguageIndiKeys.ShortPeriod);
                if (i.NameControl == _nameLongPeriod) i.Name = LanguageModel.GetString(LanguageIndiKeys.LongPeriod);
            }
        }

        /// <summary>
        /// Инициализирует индикатор
        /// </summary>
        public override void Init()
        {
            Name = "AC: " + AddName;
            TimeFramePeriod = 1;

            // A single histogram line. Calculation reads MethodCalculation to pick the averaging
            // routine, but it always uses the median series whatever TypePriceSeries holds.
            SettingLines setting = new SettingLines
            {
                TypeLine = BelbeNor.EnumTypeLine.Histogram,
                MethodCalculation = ParamIndicators.EnumMethodCalcultaion.Simple,
                Width = 2, 
                ArgbLine = System.Drawing.Color.Green.ToArgb(),
                Shift = 0,
                IsShift = false,
                IsTypePriceSeries = false,
                IsMethodCalculation = true,
                NameLineForControl = "AC"
            };

            // Short period 5 sets the length of the fast average and the width of the window
            // averaged over Ao.
            setting.LineParam.Add(new SettingLineParam
            {
                NameControl = _nameShortPeriod,
                Name = LanguageModel.GetString(LanguageIndiKeys.ShortPeriod),
                Value = 5
            });

            // Long period 34 sets the length of the slow average; output slots below index 33 are
            // written as zero.
            setting.LineParam.Add(new SettingLineParam
            {
                NameControl = _nameLongPeriod,
                Name = LanguageModel.GetString(LanguageIndiKeys.LongPeriod),
                Value = 34
            });

            LinesIndicators.Add(setting);
        }

        /// <summary>
        /// Очищает данные и зачения полей
        /// </summary>
        public override void Clear()
        {
            // Emptying all three buffers makes the next Calculation rebuild Ao from index 0 rather
            // than from Ao.Count - 2.
            ma1.Clear();
            ma2.Clear();
            Ao.Clear();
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
                // The median series is used for every line, regardless of its TypePriceSeries.
                List<double> list = seriesPrice.MedianSeries;

                // Each method matches at most one of the three branches; for any other
                // MethodCalculation value neither average is recomputed, and ma1 and ma2 keep what
                // earlier calls left.
                if (line.MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Simple)
                    ParamIndicators.Sma(list, Convert.ToInt32(line.LineParam.First(a => a.NameControl == _nameShortPeriod).Value), ma1, line.Shift);

                if (line.MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Smoothed)
                    ParamIndicators.Smma(list, Convert.ToInt32(line.LineParam.First(a => a.NameControl == _nameShortPeriod).Value), ma1, line.Shift);

                if (line.MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Exponential)
                    ParamIndicators.Ema(list, Convert.ToInt32(line.LineParam.First(a => a.NameControl == _nameShortPeriod).Value), ma1, line.Shift);

                // The same routine runs with the long period into ma2; the Ao loop below subtracts
                // ma2 from ma1 at each index.
                if (line.MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Simple)
                    ParamIndicators.Sma(list, Convert.ToInt32(line.LineParam.First(a => a.NameControl == _nameLongPeriod).Value), ma2, line.Shift);

                if (line.MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Smoothed)
                    ParamIndicators.Smma(list, Convert.ToInt32(line.LineParam.First(a => a.NameControl == _nameLongPeriod).Value), ma2, line.Shift);

                if (line.MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Exponential)
                    ParamIndicators.Ema(list, Convert.ToInt32(line.LineParam.First(a => a.NameControl == _nameLongPeriod).Value), ma2, line.Shift);

                int iLongPeirod = Convert.ToInt32(line.LineParam.First(a => a.NameControl == _nameLongPeriod).Value);
                int iStartIndex = 0;

                // With more than two values already stored, only the last two are recomputed. For
                // example, Ao.Count 120 restarts at 118, rewriting 118 and 119 and appending from
                // 120 on. Earlier values are kept, so starting over on a new series relies on
                // Clear first.
                if(Ao.Count > 2) iStartIndex = Ao.Count - 2;

                // Ao runs over the length of ma2, and ma1 is read at the same indices, so it must
                // be at least as long.
                for (int i = iStartIndex; i < ma2.Count; i++)
                {
                    // Until the long average has a full window (indices 0 to 32 for period 34), Ao
                    // is zero; whether to append or overwrite depends on whether index i already
                    // exists.
                    if (i < iLongPeirod - 1) { if (Ao.Count - 1 < i) Ao.Add(0); else Ao[i] = 0; }
                    else if (Ao.Count - 1 < i) Ao.Add(ma1[i] - ma2[i]);
                    else Ao[i] = ma1[i] - ma2[i];
                }

                int iShortPeriod = Convert.ToInt32(line.LineParam.First(a => a.NameControl == _nameShortPeriod).Value);
                // The output loop restarts at the index ParamIndicators.AddShift returns for the
                // long period, the first line's stored output and its shift.
                iStartIndex = ParamIndicators.AddShift(iLongPeirod, settingIndicators[0].PriceSeriesSource, settingIndicators[0].Shift);
                for (int i = iStartIndex; i < Ao.Count; i++)
                {
                    double dSumBuffer = 0;
                    // Ao is averaged only once i reaches twice the short period minus one (9 for
                    // period 5); before that dSumBuffer stays 0.
                    if (i >= iShortPeriod + iShortPeriod - 1)
                    {
                        // Sums the short period of Ao values ending at i, for example Ao[i - 4]
                        // through Ao[i] for period 5.
                        for (int j = i; j >= (i - (iShortPeriod - 1)); j--)
                        {
                            dSumBuffer += Ao[j];
                        }

                        // At i = 33 with periods 5 and 34, Ao[29] to Ao[32] are zero, so the
                        // average is Ao[33] / 5 and the output is four fifths of Ao[33].
                        dSumBuffer /= iShortPeriod;
                    }

                    // Below index 33 a zero is appended only when the slot is missing, never
                    // overwritten, and it goes to the first line's list; from then on values go to
                    // the current line. With the single line from Init, these are the same list.
                    if(i < iLongPeirod - 1) { if (settingIndicators[0].PriceSeriesSource.Count - 1 < i) settingIndicators[0].PriceSeriesSource.Add(0); }
                    else if (line.PriceSeriesSource.Count - 1 < i) line.PriceSeriesSource.Add(Ao[i] - dSumBuffer);
                    else line.PriceSeriesSource[i] = Ao[i] - dSumBuffer;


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
        public IndiAc(SerializationInfo info, StreamingContext context)
        {
            // Field initializers still run with this constructor, so ma1, ma2 and Ao start empty
            // and the parameter keys hold their fixed strings; every other value is read by key,
            // and Init is not called.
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
            // Restored lines carry their saved ShortPeriod and LongPeirod values, which
            // Calculation reads by those keys.
            LinesIndicators = (List<SettingLines>)info.GetValue("LinesIndicators", typeof(List<SettingLines>));
        }
        #endregion

    }
}
