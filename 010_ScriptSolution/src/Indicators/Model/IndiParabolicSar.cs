using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.BaseClass;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;

namespace ScriptSolution.Indicators.Model
{
    [Serializable]
    public class IndiParabolicSar : AbstractIndicators, ISerializable
    {
        public IndiParabolicSar()
        {
        }

        #region Фиелды

        /// <summary>
        /// Keys used only for relabeling; Calculation reads the step and maximum step by position
        /// as LineParam[0] and LineParam[1].
        /// </summary>
        private readonly string nameStep = "Step";
        private readonly string nameMaxStep = "MaxStep";
        /// <summary>
        /// All three lists are indexed by bar like the output series and are written through
        /// SetValue alongside them.
        /// </summary>
        private readonly List<double> _line1 = new ();
        private readonly List<double> _line2 = new ();
        private readonly List<double> _line3 = new ();

        #endregion Фиелды

        #region Наследованные методы

        /// <summary>
        /// Имя линий зависит от языка.
        /// Имя сетов параметров не меняется, меняется только свойство Name в классе SettingLineParam.
        /// </summary>
        public override void SetNameLine()
        {
            // Only Name changes; NameControl keeps the keys.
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
                if (param.NameControl == nameStep)
                {
                    param.Name = LanguageModel.GetString(LanguageIndiKeys.SarStep);
                }

                if (param.NameControl == nameMaxStep)
                {
                    param.Name = LanguageModel.GetString(LanguageIndiKeys.SarStepMax);
                }
            }
        }

        /// <summary>
        /// Инициализация фиелдов. Иниализация настроек индикатора значениями по умолчанию.
        /// </summary>
        public override void Init()
        {
            Name = "Parabolic Sar: " + AddName;
            TimeFramePeriod = 1;

            #region InitFirstLine

            SettingLines sl = new() { TypeLine = EnumTypeLine.Dotted, Width = 4, ArgbLine = Color.Blue.ToArgb(), Shift = 0, IsShift = false, IsTypePriceSeries = false, IsMethodCalculation = false, NameLineForControl = "Sar" };
            // Step is both the starting acceleration factor and the increment on each new extreme;
            // MaxStep caps the factor.
            sl.LineParam.Add(new SettingLineParam { NameControl = nameStep, Name = LanguageModel.GetString(LanguageIndiKeys.SarStep), Value = 0.02 });
            sl.LineParam.Add(new SettingLineParam { NameControl = nameMaxStep, Name = LanguageModel.GetString(LanguageIndiKeys.SarStepMax), Value = 0.2 });

            LinesIndicators.Add(sl);

            #endregion InitFirstLine

            #region InitSecondLine

            sl = new SettingLines { NameLine = "PrevSar", TypeLine = EnumTypeLine.Dotted, Width = 4, ArgbLine = Color.CornflowerBlue.ToArgb(), Shift = 0, IsShift = false, IsTypePriceSeries = false, IsMethodCalculation = false, NameLineForControl = "SarPrev" };

            LinesIndicators.Add(sl);

            #endregion InitSecondLine
        }

        /// <summary>
        /// Only the state lists are cleared; the output series keep their values.
        /// </summary>
        public override void Clear()
        {
            _line1.Clear();
            _line2.Clear();
            _line3.Clear();
        }

        /// <summary>
        /// Рассчитывает линии в соответствии с установленными параметрами. Серия для расчета берется по TypePriceSeries.
        /// Расчет производится по настройкам settingIndicators.
        /// </summary>
        /// <param name="seriesPrice">Ценовые данные.</param>
        /// <param name="settingIndicators">
        /// Настройки индикатора. 0 Наш индикатор, 1 Линия разрыва. 2 ... Линиии других индикаторов.
        /// Если null берутся свои настройки.
        /// </param>
        public override void Calculation(ICandlesSeries seriesPrice, List<SettingLines> settingIndicators)
        {

            bool search = false;
            if (settingIndicators == null)
            {
                settingIndicators = LinesIndicators;
            }

            double step = settingIndicators[0].LineParam[0].Value;
            double _step = 0;
            double maxStep = settingIndicators[0].LineParam[1].Value;
            double sarValue = 0;
            double prevSar = 0;
            List<double> srsLow = seriesPrice.LowSeries;
            List<double> srsHigh = seriesPrice.HighSeries;
            // When AddShift returns 0, an empty output gets a placeholder 0 at index 0, and the
            // loop starts at bar 1 because each bar needs bar i - 1.
            int start = ParamIndicators.AddShift(0, settingIndicators[0].PriceSeriesSource, settingIndicators[0].Shift);
            if (start == 0)
            {
                if (settingIndicators[0].PriceSeriesSource.Count == 0)
                {
                    settingIndicators[0].PriceSeriesSource.Add(0);
                    settingIndicators[1].PriceSeriesSource.Add(0);
                }

                start = 1;
            }
            try
            {
                for (int i = start; i < srsLow.Count; i++)
                {
                    // Seeding: state gets entries for indexes 0 and 1, matching i = 1, with flag
                    // 0, the current low as extreme and the factor as step capped at maxStep. The
                    // stop starts at the higher of the two highs.
                    if (_line2.Count == 0)
                    {
                        _step = step;
                        if (step > maxStep)
                        {
                            _step = maxStep;
                        }

                        _line1.Add(0);
                        _line2.Add(0);
                        _line3.Add(_step);

                        settingIndicators[0].PriceSeriesSource.Add(Math.Max(srsHigh[i - 1], srsHigh[i]));
                        settingIndicators[1].PriceSeriesSource.Add(0);

                        _line1.Add(0);
                        _line2.Add(srsLow[i]);
                        _line3.Add(_step);
                        continue;
                    }

                    // Bar 1 was produced by the seed, so later calls leave it as is.
                    if (i == 1)
                    {
                        continue;
                    }

                    _step = _line3[i - 1];
                    prevSar = settingIndicators[0].PriceSeriesSource[i - 1] + _step * (_line2[i - 1] - settingIndicators[0].PriceSeriesSource[i - 1]);
                    search = Convert.ToInt32(_line1[i - 1]) == 1;

                    if (search && srsLow[i] < settingIndicators[0].PriceSeriesSource[i - 1])
                    {
                        _step = step;
                        if (_step > maxStep)
                        {
                            _step = maxStep;
                        }

                        SetValue(i, _line3, _step);
                        SetValue(i, _line1, 0);
                        SetValue(i, _line2, srsLow[i]);
                        // _line2[i - 1] is still the old extreme, because only index i was just
                        // written.
                        SetValue(i, settingIndicators[0].PriceSeriesSource, _line2[i - 1]);
                        SetValue(i, settingIndicators[1].PriceSeriesSource, prevSar);
                        continue;
                    }

                    // Mirror reversal upward when the high breaks above the previous stop.
                    if (!search && srsHigh[i] > settingIndicators[0].PriceSeriesSource[i - 1])
                    {
                        _step = step;
                        if (_step > maxStep)
                        {
                            _step = maxStep;
                        }

                        SetValue(i, _line3, _step);
                        SetValue(i, _line1, 1);
                        SetValue(i, _line2, srsHigh[i]);
                        SetValue(i, settingIndicators[0].PriceSeriesSource, _line2[i - 1]);
                        SetValue(i, settingIndicators[1].PriceSeriesSource, prevSar);
                        continue;
                    }

                    #region AfterSignal

                    // No reversal yet; this bar's stop uses the previous factor. A new extreme
                    // raises the factor only after val is found, so the increase takes effect on
                    // the next bar.
                    double val = settingIndicators[0].PriceSeriesSource[i - 1] + _step * (_line2[i - 1] - settingIndicators[0].PriceSeriesSource[i - 1]);

                    prevSar = val;
                    if (search)
                    {
                        if (_line2[i - 1] < srsHigh[i])
                        {
                            // Compared after rounding to 8 decimals, so a factor that has reached
                            // maxStep up to floating-point error copies the previous factor
                            // instead of growing; with step 0.02 the factor runs 0.02, 0.04, … 0.2
                            // and then stays.
                            if (Math.Round(_step, 8) < maxStep)
                            {
                                _step = _step + step;

                                if (_step > maxStep)
                                {
                                    _step = maxStep;
                                }

                                SetValue(i, _line3, _step);
                            }
                            else
                            {
                                SetValue(i, _line3, _line3[i - 1]);
                            }
                        }

                        if (srsHigh[i] < srsHigh[i - 1])
                        {
                            if (i == 2)
                            {
                                SetValue(i, settingIndicators[0].PriceSeriesSource, settingIndicators[0].PriceSeriesSource[i - 1]);
                            }
                        }

                        // A stop computed above the current low also reverses, with the same
                        // resets as the reversal above.
                        if (val > srsLow[i])
                        {
                            _step = step;
                            if (_step > maxStep)
                            {
                                _step = maxStep;
                            }

                            SetValue(i, _line3, _step);
                            SetValue(i, _line1, 0);
                            SetValue(i, _line2, srsLow[i]);
                            SetValue(i, settingIndicators[0].PriceSeriesSource, _line2[i - 1]);
                            SetValue(i, settingIndicators[1].PriceSeriesSource, prevSar);
                            continue;
                        }

                        #region FirstBar

                        // A rising stop may not exceed the lows of the two previous bars; i - 2 is
                        // valid because bar 1 always continues earlier, so i is at least 2 here.
                        if (val > srsLow[i - 1])
                        {
                            val = srsLow[i - 1];
                        }

                        if (val > srsLow[i - 2])
                        {
                            val = srsLow[i - 2];
                        }

                        // A new higher high becomes the extreme, with the factor already written
                        // above; otherwise the flag, extreme and factor are carried over
                        // unchanged.
                        if (_line2[i - 1] < srsHigh[i])
                        {
                            SetValue(i, _line1, _line1[i - 1]);
                            SetValue(i, _line2, srsHigh[i]);
                        }
                        else
                        {
                            SetValue(i, _line1, _line1[i - 1]);
                            SetValue(i, _line2, _line2[i - 1]);
                            SetValue(i, _line3, _line3[i - 1]);
                        }

                        #endregion FirstBar
                    }
                    else
                    {
                        // Falling-stop branch mirrors the rising one: a new lower low grows the
                        // factor by step up to maxStep.
                        if (_line2[i - 1] > srsLow[i])
                        {
                            if (Math.Round(_step, 8) < maxStep)
                            {
                                _step = _step + step;

                                if (_step > maxStep)
                                {
                                    _step = maxStep;
                                }

                                SetValue(i, _line3, _step);
                            }
                            else
                            {
                                SetValue(i, _line3, _line3[i - 1]);
                            }
                        }

                        // On bar 2 with a lower low, val is replaced by the previous stop before
                        // the reversal test.
                        if (srsLow[i] < srsLow[i - 1])
                        {
                            if (i == 2)
                            {
                                val = settingIndicators[0].PriceSeriesSource[i - 1];
                            }
                        }

                        if (val < srsHigh[i])
                        {
                            _step = step;
                            if (_step > maxStep)
                            {
                                _step = maxStep;
                            }

                            SetValue(i, _line3, _step);
                            SetValue(i, _line1, 1);
                            SetValue(i, _line2, srsHigh[i]);
                            SetValue(i, settingIndicators[0].PriceSeriesSource, _line2[i - 1]);
                            SetValue(i, settingIndicators[1].PriceSeriesSource, prevSar);
                            continue;
                        }

                        #region FirstBar

                        // A falling stop may not be below the highs of the two previous bars.
                        if (val < srsHigh[i - 1])
                        {
                            val = srsHigh[i - 1];
                        }

                        if (val < srsHigh[i - 2])
                        {
                            val = srsHigh[i - 2];
                        }

                        if (_line2[i - 1] > srsLow[i])
                        {
                            SetValue(i, _line1, _line1[i - 1]);
                            SetValue(i, _line2, srsLow[i]);
                        }
                        else
                        {
                            SetValue(i, _line1, _line1[i - 1]);
                            SetValue(i, _line2, _line2[i - 1]);
                            SetValue(i, _line3, _line3[i - 1]);
                        }

                        #endregion FirstBar
                    }

                    SetValue(i, settingIndicators[0].PriceSeriesSource, val);
                    SetValue(i, settingIndicators[1].PriceSeriesSource, 0);

                    #endregion AfterSignal
                }
            }
            catch{}
        }

        #endregion Наследованные методы

        /// <summary>
        /// Writes value at bar, appending when bar is past the end; an append always lands at
        /// Count, so callers must go bar by bar, never beyond Count, for indexes to stay aligned.
        /// </summary>
        private void SetValue(int bar, List<double> series, double value)
        {
            if (bar > series.Count - 1)
            {
                series.Add(value);
                return;
            }

            series[bar] = value;
        }

        #region Реализация ISerializable

        /// <summary>
        /// Restores only the settings; the three state lists start empty from their initializers,
        /// so the next Calculation seeds them again on its first bar.
        /// </summary>
        public IndiParabolicSar(SerializationInfo info, StreamingContext context)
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
