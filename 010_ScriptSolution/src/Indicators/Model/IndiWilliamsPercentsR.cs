/*
 * Computes Williams %R on one line. For each bar, the close's distance below the window high is
 * divided by the window range and scaled to the range −100 to 0. The window maximum of highs and
 * minimum of lows are kept in two field lists, reused between calls and emptied by Clear. Output
 * is written through ParamIndicators.SetValue, starting from the last stored bar.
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
	/// Индикатор: %R (Williams' % Range)
	/// </summary>
	[Serializable]
	public class IndiWilliamsPercentsR : AbstractIndicators, ISerializable
	{

		/// <summary>
		/// Creates no lines; Init adds the % Range line.
		/// </summary>
		public IndiWilliamsPercentsR()
		{

		}

		/// <summary>
		/// Установить имена для линий индикаторов
		/// </summary>
		public override void SetNameLine()
		{
			// Re-localizes the Period label on every line.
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
				// Only the Period parameter is matched.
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
			 Name = "Williams' % Range: " + AddName;
			TimeFramePeriod = 1;

			// The line exposes no shift, price type or method selectors, so only Period is
			// configurable.
			SettingLines line = new SettingLines
			{
				NameLine = "% Range",
				TypeLine = EnumTypeLine.Line,
				Width = 1,
				ArgbLine = Color.Red.ToArgb(),
				Shift = 0,
				IsShift = false,
				IsTypePriceSeries = false,
				IsMethodCalculation = false,
				NameLineForControl = "PercentsRange"
			};
			// Default period of 10.
			line.LineParam.Add(new SettingLineParam()
			{
				NameControl = Cfg.LineParamIndiEnum.Period.ToString(),
				Name = LanguageModel.GetString(LanguageIndiKeys.Period),
				Value = 10
			});
			LinesIndicators.Add(line);
		}

		/// <summary>
		/// _up and _down receive the window maximum of highs and minimum of lows, one entry per
		/// bar.
		/// </summary>
		List<double> _up = new List<double>();
		List<double> _down = new List<double>();

		/// <summary>
		/// Очистить промежуточные значения
		/// </summary>
		public override void Clear()
		{
			// Only the two window lists are emptied; the line's output stays.
			_up.Clear();
			_down.Clear();
		}

		/// <summary>
		/// Рассчитать индикатор
		/// </summary>
		public override void Calculation(ICandlesSeries seriesPrice, List<SettingLines> settingIndicators)
		{
			// A null argument falls back to the indicator's own lines.
			if (settingIndicators == null)
				settingIndicators = LinesIndicators;

			foreach (SettingLines setting in settingIndicators)
			{
				// First throws if the line has no Period parameter.
				int period = (int)setting.LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value;
				// Both helpers get period + 1 as their window argument, for example 11 with the
				// default period of 10.
				ParamIndicators.GetMaxValueForPeriod(seriesPrice.HighSeries, period + 1, _up, 0);
				ParamIndicators.GetMinValueForPeriod(seriesPrice.LowSeries, period + 1, _down, 0);

				// A first run starts at 0; later runs restart at the last stored index so that bar
				// is refreshed.
				int index = 0;
				if (_down.Count > 0 && setting.PriceSeriesSource.Count > 0)
					index = setting.PriceSeriesSource.Count - 1;
				for (int i = index; i < _up.Count; i++)
				{
					double price = 0;
					// Bars before index period stay 0. For example, with high 110, low 100 and
					// close 104, the value is −100 × (110 − 104) / (110 − 100) = −60.
					if (i >= period)
					{
						price = -100 * ((_up[i] - seriesPrice.CloseSeries[i]) / (_up[i] - _down[i]));
					}

					// When the window high equals the low and the close equals both, the result is
					// 0/0, which is NaN, and it is plotted as 0.
					if (double.IsNaN(price))
						price = 0;

					// SetValue receives the shift and index together with _up and writes the value
					// into the line's PriceSeriesSource.
					ParamIndicators.SetValue(_up, setting.PriceSeriesSource, setting.Shift, i, price);
				}
			}
		}


		/// <summary>
		/// Восстановить индикатор из сохранённых данных
		/// </summary>
		/// <param name="info">Serialization info</param>
		/// <param name="context">Streaming context</param>
		public IndiWilliamsPercentsR(SerializationInfo info, StreamingContext context)
		{
			// Keys must match the names used when the indicator was saved.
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
