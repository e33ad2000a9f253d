/*
 * Builds a two-line stochastic oscillator, %K and %D, from a candle series. Init creates %K, with
 * Period and Smoothing parameters, at index 0 and %D at index 1, and Calculation relies on that
 * order. Calculation chains ParamIndicators helpers through the private intermediate lists: it
 * takes the window minimum of lows and maximum of highs, forms close-minus-minimum and
 * maximum-minus-minimum, smooths both, and combines them into %K. It then averages %K into %D. The
 * intermediate lists persist between Calculation calls until Clear empties them, and SetNameLine
 * re-applies localized parameter labels after the language changes.
 */
using BelbeNor;
using BelbeNor.BaseClass;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Drawing;
using ScriptSolution.Config;
using PRIVALIN.Resources;

namespace ScriptSolution.Indicators.Model
{
    /// <summary>
    /// Индикатор: стохастик
    /// </summary>
	[Serializable]
    public class IndiStochastic : AbstractIndicators, ISerializable
    {
		/// <summary>
		/// Key under which the smoothing parameter is stored in LineParam. Init,
		/// ChangeNameLineParam and Calculation all match on it. If saved settings carry a different
		/// key, the First lookups in Calculation throw InvalidOperationException.
		/// </summary>
		private string _nameSmoothing = "Smoothing";

        /// <summary>
        /// Creates no lines; Init fills LinesIndicators and must run before Calculation on a fresh
        /// instance.
        /// </summary>
        public IndiStochastic()
        {
        }

        /// <summary>
        /// Установить имена для линий индикаторов
        /// </summary>
        public override void SetNameLine()
        {
            // Only parameter labels are re-localized; line names such as "%K" and "%D" stay fixed.
            foreach (SettingLines simpleIndicator in LinesIndicators)
            {
                ChangeNameLineParam(simpleIndicator.LineParam);
            }
        }

        /// <summary>
        /// Имена линий для параматров
        /// </summary>
        private void ChangeNameLineParam(List<SettingLineParam> lineParam)
        {
            foreach (SettingLineParam line in lineParam)
            {
                // Matching is by NameControl, not position, so parameters with any other key keep
                // their current label.
                if (line.NameControl == Cfg.LineParamIndiEnum.Period.ToString())
                    line.Name = LanguageModel.GetString(LanguageIndiKeys.Period);
                if (line.NameControl == _nameSmoothing)
                    line.Name = LanguageModel.GetString(LanguageIndiKeys.StochasticSmooting);
            }
        }

        /// <summary>
        /// Инициализация индикатора
        /// </summary>
        public override void Init()
        {
			// The display name is the fixed prefix followed by whatever AddName holds when Init
			// runs.
			Name = "Stochastic: " + AddName;
            TimeFramePeriod = 1;

            // The %K line exposes no shift, price type or method selectors, but its
            // MethodCalculation is still passed to both smoothing calls in Calculation.
            SettingLines stochasticK = new SettingLines
            {
                TypeLine = EnumTypeLine.Line,
                ArgbLine = Color.Red.ToArgb(),
                Width = 1,
                NameLine = "%K",
                Shift = 0,
                NameLineForControl = "StockhasticK"
            };
            // Period must be added before Smoothing, because Calculation also reads them
            // positionally as LineParam[0] and LineParam[1].
            stochasticK.LineParam.Add(new SettingLineParam
            {
                NameControl = Cfg.LineParamIndiEnum.Period.ToString(),
                Name = LanguageModel.GetString(LanguageIndiKeys.Period),
                Value = 5
            });
            stochasticK.LineParam.Add(new SettingLineParam
            {
                NameControl = _nameSmoothing,
                Name = LanguageModel.GetString(LanguageIndiKeys.StochasticSmooting),
                Value = 3
            });
            LinesIndicators.Add(stochasticK);

			

			
			// %D draws its values from %K, so it must be added after %K; its MethodCalculation is
			// shown in the UI and sets how Calculation averages %K into %D.
			SettingLines stochasticD = new SettingLines
			{
				NameLine = "%D",
				ArgbLine = Color.SpringGreen.ToArgb(),
				TypeLine = EnumTypeLine.Line,
				MethodCalculation = ParamIndicators.EnumMethodCalcultaion.Simple,
				Width = 1,
				Shift = 0,
				IsShift = false,
				IsTypePriceSeries = false,
				IsMethodCalculation = true,
				NameLineForControl = "StockhasticD"
			};
			
			// With this default the %D line averages the last 3 %K values.
			stochasticD.LineParam.Add(new SettingLineParam
			{
				NameControl = Cfg.LineParamIndiEnum.Period.ToString(),
				Name = LanguageModel.GetString(LanguageIndiKeys.Period),
				Value = 3
			});

            // Adding %D second puts it at index 1, where Calculation reads it.
            LinesIndicators.Add(stochasticD);
        }

		/// <summary>
		/// These lists hold the outputs of each stage: llvn and hhvn get the window minimum of lows
		/// and maximum of highs, cllvn and hhvnllvn the differences, and the sma lists their
		/// smoothed forms. tmp holds the combined ratio before scaling.
		/// </summary>
		List<double> llvn = new List<double>();
		List<double> hhvn = new List<double>();
		List<double> cllvn = new List<double>();
		List<double> smacllvn = new List<double>();
		List<double> hhvnllvn = new List<double>();
		List<double> smahhvnllvn = new List<double>();
		List<double> tmp = new List<double>();

		/// <summary>
		/// Очистить промежуточные значения
		/// </summary>
		public override void Clear()
		{
			// Only the intermediate lists are emptied; the PriceSeriesSource of each line is left
			// as it is.
			llvn.Clear();
			hhvn.Clear();
			cllvn.Clear();
			smacllvn.Clear();
			hhvnllvn.Clear();
			smahhvnllvn.Clear();
			tmp.Clear();
		}

		/// <summary>
		/// Рассчитать индикатор
		/// </summary>
		public override void Calculation(ICandlesSeries seriesPrice, List<SettingLines> settingIndicators)
		{
			// A null argument makes the indicator compute into its own LinesIndicators.
			if (settingIndicators == null)
				settingIndicators = LinesIndicators;

			// Index 0 must be the %K line; index 1 is assumed to be %D further down.
			SettingLines lineK = settingIndicators[0];

			// llvn must be filled before cllvn and hhvnllvn are built, since both subtract it.
			ParamIndicators.GetMinValueForPeriod(seriesPrice.LowSeries, Convert.ToInt32(
				lineK.LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value), llvn, lineK.Shift);
			ParamIndicators.GetMaxValueForPeriod(seriesPrice.HighSeries, Convert.ToInt32(
				lineK.LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value), hhvn, lineK.Shift);

			// The close minus the window minimum goes into cllvn, starting from the Period offset.
			ParamIndicators.GetMinusSeriesFromSeries(seriesPrice.CloseSeries, llvn, cllvn, Convert.ToInt32(
				lineK.LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value), false);
			// Numerator and denominator are smoothed with the %K line's method.
			ParamIndicators.CalculationMa(settingIndicators[0].MethodCalculation, cllvn, Convert.ToInt32(
					settingIndicators[0].LineParam.First(a => a.NameControl == _nameSmoothing).Value), smacllvn, settingIndicators[0].Shift);

			// The window range, maximum minus minimum, goes into hhvnllvn and is smoothed with the
			// same method and Smoothing length as cllvn.
			ParamIndicators.GetMinusSeriesFromSeries(hhvn, llvn, hhvnllvn, Convert.ToInt32(
				lineK.LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value), false);
			ParamIndicators.CalculationMa(settingIndicators[0].MethodCalculation, hhvnllvn, Convert.ToInt32(
					settingIndicators[0].LineParam.First(a => a.NameControl == _nameSmoothing).Value), smahhvnllvn, settingIndicators[0].Shift);

			// The offset is computed positionally as Period plus Smoothing minus 1. With the
			// defaults that is 5 + 3 − 1 = 7, so the result depends on Period staying at
			// LineParam[0] and Smoothing at LineParam[1].
			ParamIndicators.GetDecreaseSeriesWithSeries(smacllvn, smahhvnllvn, tmp, Convert.ToInt32(settingIndicators[0].LineParam[0].Value + settingIndicators[0].LineParam[1].Value - 1));
			// The combined series is scaled by 100 and written straight into the %K line's
			// PriceSeriesSource, which the %D step then reads.
			ParamIndicators.GetIncreaseSeriesWithValue(tmp, 100, settingIndicators[0].PriceSeriesSource, Convert.ToInt32(settingIndicators[0].LineParam[0].Value + settingIndicators[0].LineParam[1].Value - 1));

			// %D is a moving average of %K with the %D period; the averaging method is read from
			// the %D line (index 1).
			if (settingIndicators[1].MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Simple)
				ParamIndicators.Sma(settingIndicators[0].PriceSeriesSource, Convert.ToInt32(
					settingIndicators[1].LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value), settingIndicators[1].PriceSeriesSource, settingIndicators[1].Shift);
			// The three checks are independent. If the %D method is none of Simple, Smoothed or
			// Exponential, the %D series is left untouched.
			if (settingIndicators[1].MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Smoothed)
				ParamIndicators.Smma(settingIndicators[0].PriceSeriesSource, Convert.ToInt32(
					settingIndicators[1].LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value), settingIndicators[1].PriceSeriesSource, settingIndicators[1].Shift);
			if (settingIndicators[1].MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Exponential)
				ParamIndicators.Ema(settingIndicators[0].PriceSeriesSource, Convert.ToInt32(
					settingIndicators[1].LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value), settingIndicators[1].PriceSeriesSource, settingIndicators[1].Shift);

		}

        /// <summary>
        /// Восстановить индикатор из сохранённых данных
        /// </summary>
        /// <param name="info">Serialization info</param>
        /// <param name="context">Streaming context</param>
        public IndiStochastic(SerializationInfo info, StreamingContext context)
        {
			// Each key must match the name the value was saved under; LinesIndicators is restored
			// whole, so Init is not needed after deserialization.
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
    }
}
