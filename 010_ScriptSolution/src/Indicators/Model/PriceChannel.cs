/*
 * Defines a price-channel indicator made of two lines: an upper one over the High series and a
 * lower one over the Low series, each with a Period of 20 and a shift of 1. Init creates both
 * lines, and SetNameLine reloads their localized captions. Calculation sends the upper line to
 * ParamIndicators.GetMaxValueForPeriod and the lower line to GetMinValueForPeriod. Lines are told
 * apart only by NameLineForControl, matched against the two private keys.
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
    public class PriceChannel : AbstractIndicators, ISerializable
    {
        /// <summary>
        /// These field initializers run in every constructor, including the deserialization one, so
        /// the keys are set before any line is matched against them.
        /// </summary>
        private string _nameUpChannel  = "UpChannel";
        private string _nameDownChannel = "DownChannel";
        public PriceChannel()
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

                // A line whose control name matches neither key keeps its current caption; only
                // its parameter captions are refreshed.
                if (vNameLine.NameLineForControl == _nameUpChannel)
                    vNameLine.NameLine = LanguageModel.GetString(LanguageIndiKeys.PriceChannelUp);
               
                if (vNameLine.NameLineForControl == _nameDownChannel)
                    vNameLine.NameLine = LanguageModel.GetString(LanguageIndiKeys.PriceChannelDown);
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
                if (vLineParam.NameControl == Cfg.LineParamIndiEnum.Period.ToString())
                    vLineParam.Name = LanguageModel.GetString(LanguageIndiKeys.Period);
            }
        }

        /// <summary>
        /// Each call appends two lines without clearing, so calling Init twice leaves four lines.
        /// </summary>
        public override void Init()
        {
            Name = "PriceChannel: " + AddName;
            TimeFramePeriod = 1;
           
                // Линия
                var vSetting = new SettingLines
                {
                    NameLine = LanguageModel.GetString(LanguageIndiKeys.PriceChannelUp),
                    TypeLine = BelbeNor.EnumTypeLine.Line,
                    TypePriceSeries = ParamIndicators.EnumPriceSeries.High,
                    MethodCalculation = ParamIndicators.EnumMethodCalcultaion.Simple,
                    Width = 1,
                    ArgbLine = System.Drawing.Color.Blue.ToArgb(),
                    Shift = 1,
                    IsShift = true, IsTypePriceSeries = true, IsMethodCalculation = false,
                    NameLineForControl = _nameUpChannel
                };

                // Параметры
                vSetting.LineParam.Add(new SettingLineParam
                { NameControl = Cfg.LineParamIndiEnum.Period.ToString(), Name = LanguageModel.GetString(LanguageIndiKeys.Period), Value = 20.0 });

                // The upper line is added first and the lower second, but Calculation and
                // SetNameLine find lines by key, not by position.
                LinesIndicators.Add(vSetting);

            var v = new SettingLines
            {
                NameLine = LanguageModel.GetString(LanguageIndiKeys.PriceChannelDown),
                ArgbLine = System.Drawing.Color.Red.ToArgb(),
                TypeLine = BelbeNor.EnumTypeLine.Line,
                TypePriceSeries = ParamIndicators.EnumPriceSeries.Low,
                MethodCalculation = ParamIndicators.EnumMethodCalcultaion.Simple,
                Width = 1,
                Shift = 1,
                IsShift = true, IsTypePriceSeries = true, IsMethodCalculation = false,
                NameLineForControl = _nameDownChannel
            };

            // Параметры
            v.LineParam.Add(new SettingLineParam
            {
                NameControl = Cfg.LineParamIndiEnum.Period.ToString(),
                Name = LanguageModel.GetString(LanguageIndiKeys.Period),
                Value = 20.0
            });

			LinesIndicators.Add(v);
        }

        public override void Calculation(ICandlesSeries seriesPrice, System.Collections.Generic.List<SettingLines> settingIndicators)
        {
            // A null list falls back to the indicator's own two lines.
            if (settingIndicators == null)
                settingIndicators = LinesIndicators;

            foreach (var vParam in settingIndicators)
            {
                // The source series is fetched per line; when it comes back null, that line is
                // skipped.
                var vSeriesSource =
                    ParamIndicators.GetSeriesFromTypeSeries(seriesPrice, vParam); // источник цен
                
                // For the upper line, GetMaxValueForPeriod gets the source series, the line's
                // PriceSeriesSource and Shift, and the Period value truncated to int, so 20.0
                // gives 20. First throws if the line has no Period parameter.
                if (vSeriesSource != null && vParam.NameLineForControl == _nameUpChannel)
                    ParamIndicators.GetMaxValueForPeriod(vSeriesSource,
                        (int)vParam.LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value,
                        vParam.PriceSeriesSource, vParam.Shift);

                // The lower line takes the same path through GetMinValueForPeriod; a line matching
                // neither key is not calculated.
                if (vSeriesSource != null && vParam.NameLineForControl == _nameDownChannel)
                    ParamIndicators.GetMinValueForPeriod(vSeriesSource,
                        (int)vParam.LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value,
                        vParam.PriceSeriesSource, vParam.Shift);
			}
        }

        #region ISerializable Members
        /// <summary>
        /// Restores the base settings and the saved lines from their stored keys. Init is not
        /// called, so the lines keep their saved parameters and captions until SetNameLine runs.
        /// </summary>
        public PriceChannel(SerializationInfo info, StreamingContext context)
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
