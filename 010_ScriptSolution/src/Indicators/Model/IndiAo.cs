/*
 * Computes a histogram of the difference between a short and a long moving average of the candles'
 * median series. The smoothing method, shift and both periods are read from the single line that
 * Init creates. For each setting, Calculation fills ma1 and ma2 through ParamIndicators and then
 * writes their difference into the line's output, padding with 0 until the long period is reached.
 * ma1 and ma2 persist between calls and are emptied by Clear.
 */
using System.Runtime.Serialization;
using ScriptSolution.Config;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.BaseClass;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ScriptSolution.Indicators.Model
{
    [Serializable]
    public class IndiAo : AbstractIndicators, ISerializable
    {
        #region Methodes Calculation

        public IndiAo()
        {

        }

        /// <summary>
        /// These strings are the NameControl keys stored with each parameter. Calculation looks
        /// parameters up by them with First, which throws when a stored line has no matching key,
        /// so they must match the keys of saved settings.
        /// </summary>
        private readonly string _nameShortPeriod = "ShortPeriod";
        private readonly string _nameLongPeriod = "LongPeirod";
        /// <summary>
        /// Short-period average of the median series, index-aligned with the candles.
        /// </summary>
        private readonly List<double> ma1 = new List<double>();
        /// <summary>
        /// Long-period average of the median series.
        /// </summary>
        private readonly List<double> ma2 = new List<double>();

        #region Overridings of Indicators

        public override void SetNameLine()
        {
            foreach (var ind in LinesIndicators)
            {
                ChangeNameLineParam(ind.LineParam);
            }
        }

        private void ChangeNameLineParam(List<SettingLineParam> lineParam)
        {
            foreach (var param in lineParam)
            {
                if (param.NameControl == _nameShortPeriod)
                {
                    param.Name = LanguageModel.GetString(LanguageIndiKeys.ShortPeriod);
                }
                if (param.NameControl == _nameLongPeriod)
                {
                    param.Name = LanguageModel.GetString(LanguageIndiKeys.LongPeriod);
                }
            }
        }
                    
        /// <summary>
        /// Defaults give a 5-bar and a 34-bar simple average drawn as a histogram; both periods
        /// live on this one line, which is the only line.
        /// </summary>
        public override void Init()
        {
            Name = "AO: " + AddName;
            TimeFramePeriod = 1;

           var setLine = new SettingLines
            {
                TypeLine = EnumTypeLine.Histogram,
                MethodCalculation = ParamIndicators.EnumMethodCalcultaion.Simple,
                Width = 1,
                ArgbLine = Color.Green.ToArgb(),
                Shift = 0,
                IsShift = false,
                IsTypePriceSeries = false,
                IsMethodCalculation = true,
                NameLineForControl = "AO"
            };
           setLine.LineParam.Add(new SettingLineParam
           {
               NameControl = _nameShortPeriod,
               Name = LanguageModel.GetString(LanguageIndiKeys.ShortPeriod),
               Value = 5
           });
            setLine.LineParam.Add(new SettingLineParam
            {
                NameControl = _nameLongPeriod,
                Name = LanguageModel.GetString(LanguageIndiKeys.LongPeriod),
                Value = 34
            });


            LinesIndicators.Add(setLine);
        }

        public override void Clear()
        {
            ma1.Clear();
            ma2.Clear();
        }
        #endregion
                                
        public override void Calculation(ICandlesSeries seriesPrice, List<SettingLines> settingIndicators)
        {
            if (settingIndicators == null)
                settingIndicators = LinesIndicators;

            foreach (var setting in settingIndicators)
            {
                var series = seriesPrice.MedianSeries;

                // The line's method picks which ParamIndicators routine fills ma1 with the short
                // period; the same choice fills ma2 below with the long period, and both apply the
                // line's Shift.
                if (setting.MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Simple)
                {
                    var period1 = Convert.ToInt32(setting.LineParam.First(a => a.NameControl == _nameShortPeriod).Value);

                    ParamIndicators.Sma(series, period1, ma1, setting.Shift);
                }

                if (setting.MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Smoothed)
                {
                    var period1 = Convert.ToInt32(setting.LineParam.First(a => a.NameControl == _nameShortPeriod).Value);

                    ParamIndicators.Smma(series, period1, ma1, setting.Shift);
                }

                if (setting.MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Exponential)
                {
                    var period1 = Convert.ToInt32(setting.LineParam.First(a => a.NameControl == _nameShortPeriod).Value);

                    ParamIndicators.Ema(series, period1, ma1, setting.Shift);
                }


                if (setting.MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Simple)
                {
                    var period2 = Convert.ToInt32(setting.LineParam.First(a => a.NameControl == _nameLongPeriod).Value);
                    ParamIndicators.Sma(series, period2, ma2, setting.Shift);
                }

                if (setting.MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Smoothed)
                {

                    var period2 = Convert.ToInt32(setting.LineParam.First(a => a.NameControl == _nameLongPeriod).Value);
                    ParamIndicators.Smma(series, period2, ma2, setting.Shift);
                }

                if (setting.MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Exponential)
                {
                    var period2 = Convert.ToInt32(setting.LineParam.First(a => a.NameControl == _nameLongPeriod).Value);
                    ParamIndicators.Ema(series, period2, ma2, setting.Shift);
                }

                // The start index comes from ParamIndicators.AddShift, given the long period, the
                // stored output and the line's shift.
                var period = Convert.ToInt32(setting.LineParam.First(a => a.NameControl == _nameLongPeriod).Value);
                var startIndex = ParamIndicators.AddShift(period, settingIndicators[0].PriceSeriesSource, settingIndicators[0].Shift);



                // Writing stops at the shorter of the two averages, so a bar is written only when
                // both have a value at that index.
                for (int i = Math.Min(ma1.Count, ma2.Count), j = startIndex; j < i; j++)
                {
                    // Bars before index period - 1 are padded with 0 only when not yet stored,
                    // e.g. with period 34 indexes 0 to 32 are 0 and index 33 is the first real
                    // value. Padding goes to the first line and values to the current setting;
                    // with the single line from Init they are the same list.
                    if (j < period - 1 && settingIndicators[0].PriceSeriesSource.Count - 1 < j)
                    {
                        settingIndicators[0].PriceSeriesSource.Add(0);
                    }
                    if (j >= period - 1)
                    {
                        if (setting.PriceSeriesSource.Count - 1 < j)
                        {
                            // AO value is short minus long average, e.g. 105.2 - 103.7 = 1.5,
                            // positive when the short average is above the long one. Existing
                            // entries are overwritten so a recomputed bar takes the new
                            // difference.
                            setting.PriceSeriesSource.Add(ma1[j] - ma2[j]);
                        }
                        else
                        {
                            setting.PriceSeriesSource[j] = ma1[j] - ma2[j];
                        }
                    }
                }
            }
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Restores settings and lines only; ma1 and ma2 start empty because their field
        /// initializers run in this constructor.
        /// </summary>
        public IndiAo(SerializationInfo info, StreamingContext context)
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
    }
}
