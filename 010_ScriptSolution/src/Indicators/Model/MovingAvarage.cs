/*
 * Defines a moving-average indicator with one configurable line. Init builds that line with a
 * Period parameter of 14, and SetNameLine reloads the localized parameter caption. Calculation
 * hands each line and its period to ParamIndicators.Execute. The serialization constructor
 * restores the base settings and the saved line list instead of calling Init.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using PRIVALIN.Resources;
using ScriptSolution.Config;
using BelbeNor.BaseClass;

namespace ScriptSolution.Indicators.Model
{
    [Serializable]
    public class MovingAvarage : AbstractIndicators, ISerializable
    {
        public MovingAvarage()
        {

        }

        /// <summary>
        /// Установить имя линии
        /// </summary>
        public override void SetNameLine()
        {
            foreach (var vNameLine in LinesIndicators)
            {
                ChangeNameLineParam(vNameLine.LineParam);
            }
        }

        /// <summary>
        /// Изменить имя для параметра
        /// </summary>
        /// <param name="lineParam"></param>
        private void ChangeNameLineParam(System.Collections.Generic.List<SettingLineParam> lineParam)
        {
            foreach (var vLineParam in lineParam)
            {
                // Only the parameter whose NameControl is the Period key gets its caption reloaded
                // from the language resources; other parameters keep their names.
                if (vLineParam.NameControl == Cfg.LineParamIndiEnum.Period.ToString())
                    vLineParam.Name = LanguageModel.GetString(LanguageIndiKeys.Period);
            }
        }

        public override void Init()
        {
            Name = "Moving Avarage: " + AddName;
            TimeFramePeriod = 1;

            // Линия
            var vSetting = new SettingLines
            {
                Width = 1, Shift = 0, IsShift = true, IsTypePriceSeries = true,
                IsMethodCalculation = true, NameLineForControl = "Ma"
            };

            // Параметры
            vSetting.LineParam.Add(new SettingLineParam
                {NameControl = Cfg.LineParamIndiEnum.Period.ToString(), Name = LanguageModel.GetString(LanguageIndiKeys.Period), Value = 14.0});

            // Init appends without clearing LinesIndicators, so calling it again adds a second
            // line.
            LinesIndicators.Add(vSetting);
        }

        public override void Calculation(ICandlesSeries seriesPrice, System.Collections.Generic.List<SettingLines> settingIndicators)
        {
            // A null list means the indicator's own lines are calculated.
            if (settingIndicators == null)
                settingIndicators = LinesIndicators;

            // First throws if a line has no Period parameter, and the cast truncates the double
            // value, so 14.0 gives 14 and 14.9 also gives 14.
            foreach (var vParam in settingIndicators)
                ParamIndicators.Execute(seriesPrice, vParam,
                    (int)vParam.LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value);
        }

        #region ISerializable Members
        /// <summary>
        /// Reads each value by the same key it was stored under; a missing key makes the
        /// SerializationInfo getter throw.
        /// </summary>
        public MovingAvarage(SerializationInfo info, StreamingContext context)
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
            LinesIndicators = (System.Collections.Generic.List<SettingLines>)info.GetValue("LinesIndicators", typeof(System.Collections.Generic.List<SettingLines>));
        }
        #endregion
    }
}
