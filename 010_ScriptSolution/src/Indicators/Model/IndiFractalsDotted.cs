/*
 * Computes fractals as isolated points: an up and a down series that hold the high or low on the
 * bar that is itself a fractal, and 0 everywhere else. Init builds both lines with a Period
 * parameter, and SetNameLine relocalizes their names by control name. Calculation appends new bars
 * and writes each confirmed fractal back n bars behind the newest bar.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Schema;

using System.Drawing;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.BaseClass;
using ScriptSolution.Config;

namespace ScriptSolution.Indicators.Model
{
	/// <summary>
	/// Индикатор Фракталы точками.
	/// </summary>
	[Serializable()]
	public class IndiFractalsDotted : AbstractIndicators, ISerializable
	{
		/// <summary>
		/// Fixed control names used to find the lines, while NameLine is replaced by localized
		/// text.
		/// </summary>
		private string _nameUpFractal = "UpFractal";
		private string _nameDownFractal = "DownFractal";

		public IndiFractalsDotted()
		{

		}

		/// <summary>
		/// Relocalizes the Period parameter of every line and the display name of the two known
		/// lines.
		/// </summary>
		public override void SetNameLine()
		{
			foreach (var item in LinesIndicators)
			{
				ChangeNameLineParam(item.LineParam); //изменить имя дополнительных настроек индикатора на локализованные
				if (item.NameLineForControl == _nameUpFractal)
					item.NameLine = LanguageModel.GetString(LanguageIndiKeys.FractalUp);
				if (item.NameLineForControl == _nameDownFractal)
					item.NameLine = LanguageModel.GetString(LanguageIndiKeys.FractalDown);
			}
		}

		private void ChangeNameLineParam(List<SettingLineParam> lineParam)
		{
			foreach(var pr in lineParam)
			{
				if (pr.NameControl == Cfg.LineParamIndiEnum.Period.ToString())
					pr.Name = LanguageModel.GetString(LanguageIndiKeys.Period);
			}
		}

		/// <summary>
		/// Инициализация индикатора.
		/// </summary>
		public override void Init()
		{
			Name = "Fractal point: " + AddName;
			TimeFramePeriod = 1;

			SettingLines settingLines = new SettingLines
			{
				NameLine = LanguageModel.GetString(LanguageIndiKeys.FractalUp),
				TypeLine = EnumTypeLine.LineDot,
				Width = 10,
				ArgbLine = Color.LawnGreen.ToArgb(),
				Shift = 0,
				IsShift = false,
				IsTypePriceSeries = false,
				IsMethodCalculation = false,
				NameLineForControl = _nameUpFractal,
				DeepDraw = 10
			};
			// Calculation reads Period as LineParam[0]; the default 5 tests two bars on each side.
			// The DeepDraw of 10 is replaced once Calculation runs.
			settingLines.LineParam.Add(new SettingLineParam { NameControl = Cfg.LineParamIndiEnum.Period.ToString(), Name = LanguageModel.GetString(LanguageIndiKeys.Period), Value = 5 });
			LinesIndicators.Add(settingLines);

			settingLines = new SettingLines
			{
				NameLine = LanguageModel.GetString(LanguageIndiKeys.FractalDown),
				ArgbLine = Color.Blue.ToArgb(),
				TypeLine = EnumTypeLine.LineDash,
				Width = 10,
				Shift = 0,
				IsShift = false,
				IsTypePriceSeries = false,
				IsMethodCalculation = false,
				NameLineForControl = _nameDownFractal,
				DeepDraw = 10
			};
			settingLines.LineParam.Add(new SettingLineParam { NameControl = Cfg.LineParamIndiEnum.Period.ToString(), Name = LanguageModel.GetString(LanguageIndiKeys.Period), Value = 5 });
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
			foreach (var line in settingIndicators)
			{
				List<double> priceSeries = ParamIndicators.GetSeriesFromTypeSeries(seriesPrice, line);
				if (priceSeries != null && line.NameLineForControl == _nameUpFractal)
				{
					int startCalcForIndex = 0;
					double val = 0;

					// When values are stored, the loop starts at the last stored bar. That bar is
					// not rewritten, because only bars past the end are written, so a call only
					// adds new bars.
					if (line.PriceSeriesSource.Count > 1)
					{
						startCalcForIndex = line.PriceSeriesSource.Count - 1;
					}

					// Period 5 gives n = 3, so at bar i the candidate i - 3 is checked against
					// bars i - 5 to i - 1. An even period is cut to the next lower odd window.
					int g = (Convert.ToInt32(line.LineParam[0].Value)) / 2;
					if (Math.Abs((line.LineParam[0].Value % 2d)) < 0.000001)
						g--;
					int n = g + 1;
					// DeepDraw follows the period as n + 1, which is 4 for period 5.
					line.DeepDraw = n + 1;
					for (int i = startCalcForIndex; i < seriesPrice.HighSeries.Count; i++)
					{
						bool upFlag = true;
						// Bars before the period are padded with 0.
						if (i < Convert.ToInt32(line.LineParam[0].Value))
						{
							if (line.PriceSeriesSource.Count - 1 < i)
								line.PriceSeriesSource.Add(0);
							continue;
						}

						for (int k = 1; k < n; k++)
						{
							// The comparison is strict, so equal neighbouring highs do not rule
							// the candidate out.
							if (seriesPrice.HighSeries[i - n] < seriesPrice.HighSeries[i - n + k]
								|| seriesPrice.HighSeries[i - n] < seriesPrice.HighSeries[i - n - k])
							{
								upFlag = false;
								break;
							}
						}
						// val is reset to 0 when no fractal is found, so only fractal bars carry a
						// price.
						if (upFlag)
							val = seriesPrice.HighSeries[i - n];  //найден фрактал вверх
						else
							val = 0;
							
						//заполним шкалу
						if (line.PriceSeriesSource.Count - 1 < i)
						{
							// The result goes back to the candidate bar i - n, which already
							// exists, and 0 is appended for bar i as a placeholder that a later
							// bar may fill. For period 5, bar 5 writes index 2 and appends index
							// 5.
							line.PriceSeriesSource[i - n] = val;
							line.PriceSeriesSource.Add(0);
						}

					}
				}
				// The down pass mirrors this on LowSeries, rejecting the candidate if any
				// neighbour is strictly lower.
				if (priceSeries != null && line.NameLineForControl == _nameDownFractal)
				{
					int startCalcForIndex = 0;
					double val = 0;

					if (line.PriceSeriesSource.Count > 1)
					{
						startCalcForIndex = line.PriceSeriesSource.Count - 1;
					}

					int g = (Convert.ToInt32(line.LineParam[0].Value)) / 2;
					if (Math.Abs((line.LineParam[0].Value % 2d)) < 0.000001)
						g--;
					int n = g + 1;
					line.DeepDraw = n + 1;

					for (int i = startCalcForIndex; i < seriesPrice.LowSeries.Count; i++)
					{
						bool downFlag = true;
						if (i < Convert.ToInt32(line.LineParam[0].Value))
						{
							if (line.PriceSeriesSource.Count - 1 < i)
								line.PriceSeriesSource.Add(0);
							continue;
						}

						for (int k = 1; k < n; k++)
						{
							if (seriesPrice.LowSeries[i - n] > seriesPrice.LowSeries[i - n + k]
								|| seriesPrice.LowSeries[i - n] > seriesPrice.LowSeries[i - n - k])
							{
								downFlag = false;
								break;
							}
						}
						if (downFlag)
							val = seriesPrice.LowSeries[i - n];   //найден фрактал вниз
						else
							val = 0;

						//заполним шкалу
						if (line.PriceSeriesSource.Count - 1 < i)
						{
							line.PriceSeriesSource[i - n] = val;
							line.PriceSeriesSource.Add(0);
						}
					}
				}
			}
		}

		/// <summary>
		/// Конструктор сериализации.
		/// </summary>
		/// <param name="info">Данные объекта.</param>
		/// <param name="context">Контекст потока.</param>
		public IndiFractalsDotted(SerializationInfo info, StreamingContext context) : base()
		{
			// Restores the base settings by key and takes the line list, with its stored points
			// and DeepDraw, from the serialized data.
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
