/*
 * Computes a TRIX line: the chosen price series is smoothed three times in a row with one period
 * and the line's own averaging method. Each output value is the percent change of the
 * triple-smoothed series from the previous bar. The three stage lists are fields reused across
 * Calculation calls and across lines, and Clear empties them. Output is updated incrementally: the
 * last stored bar is recomputed and newer bars are appended.
 */
using BelbeNor;
using BelbeNor.BaseClass;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Drawing;
using ScriptSolution.Config;
using PRIVALIN.Resources;

namespace ScriptSolution.Indicators.Model
{
    /// <summary>
    /// Индикатор :Тройное сглаживание экспоненциальной скользящей
    /// </summary>
	[Serializable]
    public class IndiTrix : AbstractIndicators, ISerializable
    {
        /// <summary>
        /// Creates no lines; Init must run before Calculation on a new instance.
        /// </summary>
        public IndiTrix()
        {
            
        }
		/// <summary>
		/// Установить имена для линий индикаторов
		/// </summary>
		public override void SetNameLine()
		{
			// Re-localizes the Period label on every line after the language changes.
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
				// Only the Period parameter is matched; any other parameter keeps its label.
				if (line.NameControl == Cfg.LineParamIndiEnum.Period.ToString())
					line.Name = LanguageModel.GetString(LanguageIndiKeys.Period);
			}
		}

		/// <summary>
		/// Инициализация индикатора
		/// </summary>
		public override void Init()
        {
			// The display name is the prefix followed by the current AddName.
			Name = "Trix: " + AddName;
			TimeFramePeriod = 1;

			// IsTypePriceSeries and IsMethodCalculation are true, so the user picks both the
			// source price and the averaging method for all three passes.
			SettingLines trix = new SettingLines
            {
                ArgbLine = Color.Red.ToArgb(),
                Width = 1,
                Shift = 0,
                IsShift = false,
                IsTypePriceSeries = true,
                IsMethodCalculation = true,
				NameLineForControl = "TRIX"

			};
            // The single period of 14 is used by every smoothing pass.
            trix.LineParam.Add(new SettingLineParam()
            {
                NameControl = Cfg.LineParamIndiEnum.Period.ToString() ,
                Name = LanguageModel.GetString(LanguageIndiKeys.Period),
                Value = 14
            });
            LinesIndicators.Add(trix);
        }

		/// <summary>
		/// Each list holds one smoothing pass, and each pass feeds the next. With several lines,
		/// each line's pass overwrites what the previous line left.
		/// </summary>
		List<double> _series1 = new List<double>();
		List<double> _series2 = new List<double>();
		List<double> _series3 = new List<double>();


		/// <summary>
		/// Очистить промежуточные значения
		/// </summary>
		public override void Clear()
		{
			// Only the stage lists are emptied; the line output is kept.
			_series1.Clear();
			_series2.Clear();
			_series3.Clear();
		}

		/// <summary>
		/// Рассчитать индикатор
		/// </summary>
		public override void Calculation(ICandlesSeries seriesPrice, List<SettingLines> settingIndicators)
        {
			// A null argument falls back to the indicator's own lines.
			if (settingIndicators == null)
				settingIndicators = LinesIndicators;

			foreach (SettingLines line in settingIndicators)
            {
                // First throws if the line has no Period parameter.
                int period = Convert.ToInt32(line.LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value);
                // The source series is chosen from the line's price-type setting.
                List<double> series = ParamIndicators.GetSeriesFromTypeSeries(seriesPrice, line);
				// First pass over the raw price. All passes use shift 0, and any method outside
				// the three leaves the stage list unchanged.
				if (line.MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Simple)
					ParamIndicators.Sma(series, period, _series1, 0);
				if (line.MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Smoothed)
					ParamIndicators.Smma(series, period, _series1, 0);
				if (line.MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Exponential)
					ParamIndicators.Ema(series, period, _series1, 0);

				// Second pass smooths the first pass's output.
				if (line.MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Simple)
					ParamIndicators.Sma(_series1, period, _series2, 0);
				if (line.MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Smoothed)
					ParamIndicators.Smma(_series1, period, _series2, 0);
				if (line.MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Exponential)
					ParamIndicators.Ema(_series1, period, _series2, 0);
	
				// Third pass; _series3 is what the percent change is taken from.
				if (line.MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Simple)
					ParamIndicators.Sma(_series2, period, _series3, 0);
				if (line.MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Smoothed)
					ParamIndicators.Smma(_series2, period, _series3, 0);
				if (line.MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Exponential)
					ParamIndicators.Ema(_series2, period, _series3, 0);

				// A first run starts at 0. Later runs restart at the last stored index, so that
				// bar is recomputed and newer bars are appended.
				int index = 0;
				if (line.PriceSeriesSource.Count > 0 && line.PriceSeriesSource.Count > 0)
					index = line.PriceSeriesSource.Count - 1;
				for (int i = index; i <  _series3.Count; i++)
				{
					if (line.PriceSeriesSource.Count - 1 < i)
					{
						// The first bar, or a previous value at or below zero, gives 0 instead of
						// dividing by it. For example, with a previous value of 200 and a current
						// one of 202, (202 − 200) / 200 × 100 = 1.
						if (i == 0 || _series3[i-1] <=0)
							line.PriceSeriesSource.Add(0);
						else
							line.PriceSeriesSource.Add((_series3[i] - _series3[i - 1])/_series3[i - 1]*100);
					}
					else
					{
						// Existing positions are overwritten with the same rule, so a recomputed
						// last bar matches a freshly appended one.
						if (i == 0 || _series3[i - 1] <= 0)
							line.PriceSeriesSource[i] = 0;
						else
							line.PriceSeriesSource[i] = (_series3[i] - _series3[i - 1]) / _series3[i - 1] * 100;
					}
				}
			}
        }
		
		/// <summary>
		/// Восстановить индикатор из сохранённых данных
		/// </summary>
		/// <param name="info">Serialization info</param>
		/// <param name="context">Streaming context</param>
		public IndiTrix(SerializationInfo info, StreamingContext context)
        {
			// Keys must match the names used when the indicator was saved; LinesIndicators is
			// restored whole.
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
