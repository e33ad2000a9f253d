/*
 * Computes Ichimoku lines from candle highs and lows. Tenkan and Kijun are the midpoint of the
 * highest high and lowest low over their periods. The first Senkou line averages those two taken
 * horizontalShift bars earlier, and the second is the midpoint over senkoPeriod bars ending
 * horizontalShift bars earlier. Calculation reads all periods from the first three lines by
 * position and picks the formula by NameLine, so the list must keep Init's order and literal
 * names, with Tenkan and Kijun computed before Senkou in the same pass.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;
using System.Xml.Schema;

using System.Drawing;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.BaseClass;
using ScriptSolution.Config;

namespace ScriptSolution.Indicators.Model
{
	/// <summary>
	/// Индикатор Ichimoku.
	/// </summary>
	[Serializable()]
	public class IndiIchimoku : AbstractIndicators, ISerializable
	{
		/// <summary>
		/// Control name of the shift parameter, which is stored only on the third line.
		/// </summary>
		private string _nameHorizontalShift = "HorizontalShift";

		public IndiIchimoku()  
			: base()
		{

		}

		/// <summary>
		/// Only parameter names are relocalized; NameLine stays literal because Calculation matches
		/// on it.
		/// </summary>
		public override void SetNameLine()
		{
			foreach (var item in LinesIndicators)
			{
				ChangeNameLineParam(item.LineParam); //изменить имя дополнительных настроек индикатора на локализованные
			}
		}

		private void ChangeNameLineParam(List<SettingLineParam> lineParam)
		{
			foreach (var pr in lineParam)
			{
				if (pr.NameControl == Cfg.LineParamIndiEnum.Period.ToString())
					pr.Name = LanguageModel.GetString(LanguageIndiKeys.Period);
				if (pr.NameControl == _nameHorizontalShift)
					pr.Name = LanguageModel.GetString(LanguageIndiKeys.IchimokuHorizontalShift);
			}
		}

		/// <summary>
		/// Инициализация индикатора.
		/// </summary>
		public override void Init()
		{
			Name = "Ichimoku: " + AddName;
			TimeFramePeriod = 1;

			SettingLines settingLines = new SettingLines
			{
				Width = 1, NameLine = "Tenkan", Shift = 0, ArgbLine = Color.HotPink.ToArgb(),
				IsShift = false, IsTypePriceSeries = false, IsMethodCalculation = false,
				NameLineForControl = "Tenkan"
			};
			// Default periods are 9, 26 and 52, with a shift of 26. The fourth line has no
			// parameters and uses the period and shift of the third.
			settingLines.LineParam.Add(new SettingLineParam { NameControl = Cfg.LineParamIndiEnum.Period.ToString(), Name = LanguageModel.GetString(LanguageIndiKeys.Period), Value = 9 });
			LinesIndicators.Add(settingLines);
			
			settingLines = new SettingLines
			{
				Width = 1, NameLine = "Kijun", Shift = 0, ArgbLine = Color.Red.ToArgb(),
				IsShift = false, IsTypePriceSeries = false, IsMethodCalculation = false,
				NameLineForControl = "Kijun"
			};
			settingLines.LineParam.Add(new SettingLineParam { NameControl = Cfg.LineParamIndiEnum.Period.ToString(), Name = LanguageModel.GetString(LanguageIndiKeys.Period), Value = 26 });
			LinesIndicators.Add(settingLines);

			settingLines = new SettingLines
			{
				Width = 1, NameLine = "Senkou", Shift = 0, ArgbLine = Color.DodgerBlue.ToArgb(),
				IsShift = false, IsTypePriceSeries = false, IsMethodCalculation = false,
				NameLineForControl = "Senkou Span1"
			};
			settingLines.LineParam.Add(new SettingLineParam { NameControl = Cfg.LineParamIndiEnum.Period.ToString(), Name = LanguageModel.GetString(LanguageIndiKeys.Period), Value = 52 });
			settingLines.LineParam.Add(new SettingLineParam { NameControl = _nameHorizontalShift, Name = LanguageModel.GetString(LanguageIndiKeys.IchimokuHorizontalShift), Value = 26 });
			LinesIndicators.Add(settingLines);

			settingLines = new SettingLines
			{
				Width = 1, NameLine = "Senkou Span2", Shift = 0, ArgbLine = Color.LawnGreen.ToArgb(),
				IsShift = false, IsTypePriceSeries = false, IsMethodCalculation = false,
				NameLineForControl = "Senkou Span2"
			};
			LinesIndicators.Add(settingLines);
		}

		/// <summary>
		/// Рассчитать индикатор.
		/// </summary>
		/// <param name="seriesPrice">Котировки.</param>
		/// <param name="settingIndicators">Настройки для построений.</param>
		public override void Calculation(ICandlesSeries seriesPrice, List<SettingLines> settingIndicators)
		{
			if (settingIndicators == null)
				settingIndicators = LinesIndicators;
			int tenkanPeriod = Convert.ToInt32(settingIndicators[0].LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value);
			int kijunPeriod = Convert.ToInt32(settingIndicators[1].LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value);
			int senkoPeriod = Convert.ToInt32(settingIndicators[2].LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value);
			int horizontalShift = Convert.ToInt32(settingIndicators[2].LineParam.First(a => a.NameControl == _nameHorizontalShift).Value);

			foreach (var line in settingIndicators)
			{
				// The last line has no Period entry, so its period stays 0 rather than calling
				// First, which would throw.
				int period = 0;
				if (line.NameLine != "Senkou Span2")
					period = Convert.ToInt32(line.LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value);

				// MedianSeries only sets how many bars are processed; the values come from
				// HighSeries and LowSeries.
				List<double> priceSeries = seriesPrice.MedianSeries;
				// AddShift gives the first index to compute from the line's stored series and
				// Shift. The two Senkou lines replace it using their own shifts.
				int startCalcForIndex = ParamIndicators.AddShift(period, line.PriceSeriesSource, line.Shift);

				//tenkan-sen
				if (line.NameLine == "Tenkan")
				{
					for (int i = startCalcForIndex; i < priceSeries.Count; i++)
					{
						// Bars before a full window is available are set to 0.
						if (i < period - 1)
						{
							if (line.PriceSeriesSource.Count - 1 < i)
								line.PriceSeriesSource.Add(0);
							else
								line.PriceSeriesSource[i] = 0;
							continue;
						}
						// min and max start at 0, which serves as not set, so the first bar of the
						// window sets them. A price within 1e-8 of zero is also treated as not
						// set.
						double max = 0;
						double min = 0;
						// The window covers tenkanPeriod bars ending at i. With highs topping at
						// 110 and lows bottoming at 100, the value is 100 + 10 / 2 = 105.
						for (int j = i; j >= i + 1 - tenkanPeriod; j--)
						{
							if (Math.Abs(min) < .00000001 || seriesPrice.LowSeries[j] < min)
								min = seriesPrice.LowSeries[j];
							if (Math.Abs(max) < .00000001 || seriesPrice.HighSeries[j] > max)
								max = seriesPrice.HighSeries[j];
						}
						double val = min + (max - min) / 2;

						if (line.PriceSeriesSource.Count - 1 < i)
							line.PriceSeriesSource.Add(val);
						else
							line.PriceSeriesSource[i] = val;
					}
				}
				//kijun sen
				if (line.NameLine == "Kijun")
				{
					for (int i = startCalcForIndex; i < priceSeries.Count; i++)
					{
						if (i < period - 1)
						{
							if (line.PriceSeriesSource.Count-1 < i)
								line.PriceSeriesSource.Add(0);
							else
								line.PriceSeriesSource[i] = 0;
							continue;
						}
						double max = 0;
						double min = 0;
						// Same midpoint, taken over kijunPeriod bars ending at i.
						for (int j = i; j >= i - kijunPeriod + 1; j--)
						{
							if (Math.Abs(min) < .00000001 || seriesPrice.LowSeries[j] < min)
								min = seriesPrice.LowSeries[j];
							if (Math.Abs(max) < .00000001 || seriesPrice.HighSeries[j] > max)
								max = seriesPrice.HighSeries[j];
						}
						double val = min + (max - min) / 2;

						if (line.PriceSeriesSource.Count - 1 < i)
							line.PriceSeriesSource.Add(val);
						else
							line.PriceSeriesSource[i] = val;
					}
				}
				
				//senkou span1
				if (line.NameLine == "Senkou")
				{
					// The start index is found with kijunPeriod and horizontalShift added to the
					// line's Shift.
					startCalcForIndex = ParamIndicators.AddShift(senkoPeriod, line.PriceSeriesSource, line.Shift + kijunPeriod + horizontalShift);
					for (int i = startCalcForIndex; i < priceSeries.Count; i++)
					{
						double val = 0;
						
						// A value is produced only once i + 3 reaches senkoPeriod +
						// max(kijunPeriod, tenkanPeriod) + horizontalShift, which is 104 with the
						// defaults, so from bar 101. Both Tenkan and Kijun at i - horizontalShift
						// must also be positive; otherwise the bar gets 0.
						if ((i + 3) >= senkoPeriod + Math.Max(kijunPeriod, tenkanPeriod) + horizontalShift && 
							settingIndicators[0].PriceSeriesSource.Count > horizontalShift && settingIndicators[1].PriceSeriesSource.Count > horizontalShift &&
							settingIndicators[0].PriceSeriesSource[i - horizontalShift] > 0 && settingIndicators[1].PriceSeriesSource[i - horizontalShift] > 0)
							val = ((settingIndicators[0].PriceSeriesSource[i - horizontalShift]) + (settingIndicators[1].PriceSeriesSource[i - horizontalShift])) / 2;
						
						//заполним шкалу
						if (line.PriceSeriesSource.Count - 1 < i)
							line.PriceSeriesSource.Add(val);
						else
							line.PriceSeriesSource[i] = val;
					}
				}

				//senkou span2
				if (line.NameLine == "Senkou Span2")
				{
					// The start index is found with horizontalShift added to the line's Shift.
					startCalcForIndex = ParamIndicators.AddShift(senkoPeriod, line.PriceSeriesSource, line.Shift + horizontalShift);
					for (int i = startCalcForIndex; i < priceSeries.Count; i++)
					{
						// Bars before senkoPeriod + horizontalShift - 1 (bar 77 with the defaults)
						// are 0, because the shifted window would reach before the first bar.
						if (i < senkoPeriod + horizontalShift - 1)
						{
							if (line.PriceSeriesSource.Count - 1 < i)
								line.PriceSeriesSource.Add(0);
							else
								line.PriceSeriesSource[i] = 0;
							continue;
						}

						double max = 0;
						double min = 0;
						// The window holds senkoPeriod bars ending horizontalShift bars before i;
						// with the defaults, bar 77 uses bars 0 to 51.
						for (int j = i - horizontalShift; j >= i + 1 - horizontalShift - senkoPeriod; j--)
						{
							if (Math.Abs(min) < .00000001 || seriesPrice.LowSeries[j] < min)
								min = seriesPrice.LowSeries[j];
							if (Math.Abs(max) < .00000001 || seriesPrice.HighSeries[j] > max)
								max = seriesPrice.HighSeries[j];
						}
						double val = min + (max - min) / 2;

						//заполним шкалу
						if (line.PriceSeriesSource.Count - 1 < i)
							line.PriceSeriesSource.Add(val);
						else
							line.PriceSeriesSource[i] = val;

					}
				}
			}
		}

		/// <summary>
		/// Конструктор сериализации.
		/// </summary>
		/// <param name="info">Данные объекта.</param>
		/// <param name="context">Контекст потока.</param>
		public IndiIchimoku(SerializationInfo info, StreamingContext context) : base()
		{
			// Restores the base settings by key and takes the four lines, with their parameters
			// and stored values, from the serialized data.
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
