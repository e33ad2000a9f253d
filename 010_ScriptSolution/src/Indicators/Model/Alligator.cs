/*
 * Builds a three-line indicator. Each line averages the close price with the smoothed method over
 * its own period and is drawn shifted forward: 13 bars shifted 8, 8 bars shifted 5, and 5 bars
 * shifted 3. Init fills LinesIndicators with these three line settings, each carrying one Period
 * parameter. SetNameLine relabels the lines and that parameter in the current language.
 * Calculation hands each line and its period to ParamIndicators.Execute. The deserialization
 * constructor restores the same fields instead of calling Init, so a restored indicator keeps
 * whatever lines and periods were saved.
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
    /// Описывает класс Alligator
    ///</summary>
    [Serializable]
    public class Alligator : AbstractIndicators, ISerializable
    {
        #region Наименования линий, которые выводятся в контролы

        /// <summary>
        /// Наименование линии челюсть
        /// </summary>
        private readonly string _nameJaw = "Jaw";

        /// <summary>
        /// Наименование линии зубы
        /// </summary>
        private readonly string _nameTeeth = "Teeth";

        /// <summary>
        /// Наименование линии губы
        /// </summary>
        private readonly string _nameLips = "Lips";
        #endregion

        #region Конструктор

        /// <summary>
        /// Конструктор
        /// </summary>
        public Alligator()
        {
        }

        #endregion

        #region Функции

        /// <summary>
        /// Установка наименований линий
        /// </summary>
        public override void SetNameLine()
        {
            // Lines are matched by NameLineForControl, which Init sets to the fixed strings above
            // and which never changes with the language; NameLine is the translated label, so a
            // line with any other control name keeps its current label.
            foreach (var i in LinesIndicators)
            {
                ChangeNameLineParam(i.LineParam);
                if (i.NameLineForControl == _nameJaw) i.NameLine = LanguageModel.GetString(LanguageIndiKeys.AlligatorJaw);
                if (i.NameLineForControl == _nameTeeth) i.NameLine = LanguageModel.GetString(LanguageIndiKeys.AlligatorTeeth);
                if (i.NameLineForControl == _nameLips) i.NameLine = LanguageModel.GetString(LanguageIndiKeys.AlligatorLips);
            }
        }

        /// <summary>
        /// Изменяет наименования параметров
        /// </summary>
        /// <param name="lineParam">Список параметров индикатора</param>
        private void ChangeNameLineParam(List<SettingLineParam> lineParam)
        {
            // Only parameters keyed by the Period enum name get a new label; the key itself is
            // left alone because Calculation looks the parameter up by it.
            foreach (var i in lineParam)
            {
                if (i.NameControl == Cfg.LineParamIndiEnum.Period.ToString())
                    i.Name = LanguageModel.GetString(LanguageIndiKeys.Period);
            }
        }

        /// <summary>
        /// Инициализирует индикатор
        /// </summary>
        public override void Init()
        {
            Name = "Alligator: " + AddName;
            TimeFramePeriod = 1;

            // Jaw is the slowest of the three lines: a 13-bar smoothed average of the close,
            // shifted 8 bars.
            SettingLines settingJaw = new SettingLines
            {
                NameLine = LanguageModel.GetString(LanguageIndiKeys.AlligatorJaw),
                TypeLine = BelbeNor.EnumTypeLine.Line,
                TypePriceSeries = ParamIndicators.EnumPriceSeries.Close,
                MethodCalculation = ParamIndicators.EnumMethodCalcultaion.Smoothed,
                Width = 1,
                ArgbLine = System.Drawing.Color.Blue.ToArgb(),
                Shift = 8,
                IsShift = true,
                IsTypePriceSeries = true,
                IsMethodCalculation = true,
                NameLineForControl = _nameJaw
            };

            // The period is stored as a line parameter under the Period key so that
            // ChangeNameLineParam and Calculation can find it; Init gives each line exactly one
            // such parameter.
            settingJaw.LineParam.Add(new SettingLineParam
            {
                NameControl = Cfg.LineParamIndiEnum.Period.ToString(),
                Name = LanguageModel.GetString(LanguageIndiKeys.Period),
                Value = 13
            });
            // Init appends without clearing, so each call adds another three lines; the order jaw,
            // teeth, lips is the order in which Calculation processes them.
            LinesIndicators.Add(settingJaw);

            // Teeth is the middle line: 8 bars, shifted 5, drawn in red.
            SettingLines settingTeeth = new SettingLines
            {
                NameLine = LanguageModel.GetString(LanguageIndiKeys.AlligatorTeeth),
                ArgbLine = System.Drawing.Color.Red.ToArgb(),
                TypeLine = BelbeNor.EnumTypeLine.Line,
                TypePriceSeries = ParamIndicators.EnumPriceSeries.Close,
                MethodCalculation = ParamIndicators.EnumMethodCalcultaion.Smoothed,
                Width = 1,
                Shift = 5,
                IsShift = true,
                IsTypePriceSeries = true,
                IsMethodCalculation = true,
                NameLineForControl = _nameTeeth
            };

            settingTeeth.LineParam.Add(new SettingLineParam
            {
                NameControl = Cfg.LineParamIndiEnum.Period.ToString(),
                Name = LanguageModel.GetString(LanguageIndiKeys.Period),
                Value = 8
            });
            LinesIndicators.Add(settingTeeth);

            // Lips is the fastest line: 5 bars, shifted 3; both period and shift shrink from jaw
            // to lips.
            SettingLines settingLips = new SettingLines
            {
                NameLine = LanguageModel.GetString(LanguageIndiKeys.AlligatorLips),
                ArgbLine = System.Drawing.Color.Green.ToArgb(),
                TypeLine = BelbeNor.EnumTypeLine.Line,
                TypePriceSeries = ParamIndicators.EnumPriceSeries.Close,
                MethodCalculation = ParamIndicators.EnumMethodCalcultaion.Smoothed,
                Width = 1,
                Shift = 3,
                IsShift = true,
                IsTypePriceSeries = true,
                IsMethodCalculation = true,
                NameLineForControl = _nameLips
            };

            settingLips.LineParam.Add(new SettingLineParam
            {
                NameControl = Cfg.LineParamIndiEnum.Period.ToString(),
                Name = LanguageModel.GetString(LanguageIndiKeys.Period),
                Value = 5
            });
            LinesIndicators.Add(settingLips);
        }

        /// <summary>
        /// Рассчет индикатора
        /// </summary>
        /// <param name="seriesPrice">Входной ценовой ряд, можно передавать ClosePriceSeriesAll или ClosePriceSeries. В зависимости от параметра ProcessingExistingRange.</param>
        /// <param name="settingIndicators">Список настроек индикатора. Если null рассчет ведется для одного текущего индикатора</param>
        public override void Calculation(BelbeNor.BaseClass.ICandlesSeries seriesPrice, List<SettingLines> settingIndicators)
        {
            // A null list means the indicator's own lines; a caller may pass another list of
            // SettingLines instead, and each line in it is handled on its own.
            if (settingIndicators == null) settingIndicators = LinesIndicators;
            foreach (var line in settingIndicators)
            {
                // First throws InvalidOperationException when a line has no Period parameter, so
                // every line passed here must carry one; Execute receives the whole line object
                // together with the period cast to int.
                ParamIndicators.Execute(seriesPrice, line, (int)line.LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value);
            }
        }

        #endregion

        #region Десериализация

        /// <summary>
        /// Конструктор для чтения информации
        /// </summary>
        /// <param name="info"> Набор данных, необходимых для сериализации или десериализации объекта</param>
        /// <param name="context">Описывает источник и назначение данного потока сериализации</param>
        public Alligator(SerializationInfo info, StreamingContext context)
        {
            // Values are looked up by key, so their order here is free, but each key must match
            // the name the value was saved under; Init is not called, so none of its defaults are
            // reapplied.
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
            // The lines come back whole, with their Period parameters and the labels saved with
            // them; SetNameLine can be called afterwards to relabel them in the current language.
            LinesIndicators = (List<SettingLines>)info.GetValue("LinesIndicators", typeof(List<SettingLines>));
        }
        #endregion
    }
}
