/*
 * Computes the fractal indicator over a candle series and keeps it as four series whose order is
 * fixed by Init. Two are up and down step lines that hold the level of the latest fractal, and two
 * are hidden series that carry a value only on the bar where a fractal was confirmed. SetNameLine
 * relocalizes display names by the fixed control names. Calculation fills the series bar by bar
 * and writes the hidden ones by position 2 and 3, so any list passed in must keep Init's order.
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
	/// Индикатор Фракталы.
	/// </summary>
	[Serializable()]
	public class IndiFractals : AbstractIndicators, ISerializable
	{
		/// <summary>
		/// Control names that identify each line. They are never localized, so SetNameLine and
		/// Calculation can match lines by them while NameLine changes with the language.
		/// </summary>
		private string _nameUpFractal = "UpFractal";
		private string _nameDownFractal = "DownFractal";
		private string _nameUpFractalNew = "UpDotFractal";
		private string _nameDownFractalNew = "DownDotFractal";

		public IndiFractals()
		{

		}

		/// <summary>
		/// Lines are found by NameLineForControl, and each known line and its Period parameter get
		/// the text for the current language. Lines with any other control name keep their name.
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
				if (item.NameLineForControl == _nameUpFractalNew)
					item.NameLine = LanguageModel.GetString(LanguageIndiKeys.FractalUpNew);
				if (item.NameLineForControl == _nameDownFractalNew)
					item.NameLine = LanguageModel.GetString(LanguageIndiKeys.FractalDownNew);

			}
		}

		private void ChangeNameLineParam(List<SettingLineParam> lineParam)
		{
			foreach (var pr in lineParam)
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
			Name = "Fractal: " + AddName;
			TimeFramePeriod = 1;

			SettingLines settingLines = new SettingLines
			{
				NameLine = LanguageModel.GetString(LanguageIndiKeys.FractalUp),
				TypeLine = EnumTypeLine.Overlay,
				Width = 1,
				ArgbLine = Color.LawnGreen.ToArgb(),
				Shift = 0,
				IsShift = false,
				IsTypePriceSeries = false,
				IsMethodCalculation = false,
				NameLineForControl = _nameUpFractal
			};
			// Period must stay the first LineParam entry, because Calculation reads it as
			// LineParam[0]; the default of 5 means two bars on each side of the fractal bar.
			settingLines.LineParam.Add(new SettingLineParam { NameControl = Cfg.LineParamIndiEnum.Period.ToString(), Name = LanguageModel.GetString(LanguageIndiKeys.Period), Value = 5 });
			LinesIndicators.Add(settingLines);

			settingLines = new SettingLines
			{
				NameLine = LanguageModel.GetString(LanguageIndiKeys.FractalDown),
				ArgbLine = Color.Red.ToArgb(),
				TypeLine = EnumTypeLine.Overlay,
				Width = 1,
				Shift = 0,
				IsShift = false,
				IsTypePriceSeries = false,
				IsMethodCalculation = false,
				NameLineForControl = _nameDownFractal
			};
			settingLines.LineParam.Add(new SettingLineParam { NameControl = Cfg.LineParamIndiEnum.Period.ToString(), Name = LanguageModel.GetString(LanguageIndiKeys.Period), Value = 5 });
			LinesIndicators.Add(settingLines);

			// The hidden dot series have no parameters and are not computed on their own; they are
			// filled only while the up and down lines are computed.
			settingLines = new SettingLines
			{
				NameLine = LanguageModel.GetString(LanguageIndiKeys.FractalUpNew),
				TypeLine = EnumTypeLine.LineDot,
				Width = 0,
				Shift = 0,
				IsShift = false,
				IsTypePriceSeries = false,
				IsMethodCalculation = false,
				NameLineForControl = _nameUpFractalNew,
				Visible = EnumChartVisible.Hidden
			};
			LinesIndicators.Add(settingLines);

			settingLines = new SettingLines
			{
				NameLine = LanguageModel.GetString(LanguageIndiKeys.FractalDownNew),
				TypeLine = EnumTypeLine.LineDot,
				Width = 0,
				Shift = 0,
				IsShift = false,
				IsTypePriceSeries = false,
				IsMethodCalculation = false,
				NameLineForControl = _nameDownFractalNew,
				Visible = EnumChartVisible.Hidden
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
			foreach (var line in settingIndicators)
			{
				// The dot lines are skipped here because the up and down passes write them by
				// position.
				if (line.NameLineForControl == _nameUpFractalNew) continue;
				if (line.NameLineForControl == _nameDownFractalNew) continue;

				// The returned series is used only as a null check; the fractal tests read
				// HighSeries and LowSeries directly.
				List<double> priceSeries = ParamIndicators.GetSeriesFromTypeSeries(seriesPrice, line);
				if (priceSeries != null && line.NameLineForControl == _nameUpFractal)
				{
					int startCalcForIndex = 0;
					double val = 0;

					// When values are stored, work resumes at the last stored bar, which is
					// recomputed. val starts from that bar's level, so the step line keeps the
					// last fractal until a new one is found.
					if (line.PriceSeriesSource.Count > 1)
					{
						startCalcForIndex = line.PriceSeriesSource.Count - 1;
						val = line.PriceSeriesSource[line.PriceSeriesSource.Count - 1];
					}

					// n is the distance back from bar i to the candidate fractal bar. Period 5
					// gives g = 2 and n = 3, so the candidate is i - 3, compared with bars i - 5
					// to i - 1. An even period 6 gives g = 3, reduced to 2, and so the same
					// window.
					int g = (Convert.ToInt32(line.LineParam[0].Value)) / 2;
					if (Math.Abs((line.LineParam[0].Value % 2d)) < 0.000001)
						g--;
					int n = g + 1;
					for (int i = startCalcForIndex; i < seriesPrice.HighSeries.Count; i++)
					{
						bool upFlag = true;
						// Bars before the period have too little history for the window. They get
						// 0 in both the line and the hidden series, appended only if not yet
						// stored.
						if (i < Convert.ToInt32(line.LineParam[0].Value))
						{
							if (line.PriceSeriesSource.Count - 1 < i)
							{
								line.PriceSeriesSource.Add(0);
								settingIndicators[2].PriceSeriesSource.Add(0);
							}
							continue;
						}
						for (int k = 1; k < n; k++)
						{
							// The candidate fails if any neighbour is strictly higher, so equal
							// highs still count as a fractal.
							if (seriesPrice.HighSeries[i - n] < seriesPrice.HighSeries[i - n + k]
								|| seriesPrice.HighSeries[i - n] < seriesPrice.HighSeries[i - n - k])
							{
								upFlag = false;
								break;
							}
						}
						// A found fractal updates val; otherwise val keeps the previous level. The
						// level is recorded at bar i, n bars after the fractal bar itself.
						if (upFlag)
							val = seriesPrice.HighSeries[i - n];  //найден фрактал вверх

						//заполним шкалу
						if (line.PriceSeriesSource.Count - 1 < i)
						{
							// New bars are appended to both series, with the hidden one getting
							// the level only on a confirming bar and 0 otherwise. An already
							// stored bar i is overwritten in the step line only.
							line.PriceSeriesSource.Add(val);
							if (upFlag)
								settingIndicators[2].PriceSeriesSource.Add(val);
							else
								settingIndicators[2].PriceSeriesSource.Add(0);
						}
						else
							line.PriceSeriesSource[i] = val;

					}
				}
				// The down pass mirrors the up pass on LowSeries, rejecting the candidate if any
				// neighbour is strictly lower, and writes its dots to the series at position 3.
				if (priceSeries != null && line.NameLineForControl == _nameDownFractal)
				{
					int startCalcForIndex = 0;
					double val = 0;

					if (line.PriceSeriesSource.Count > 1)
					{
						startCalcForIndex = line.PriceSeriesSource.Count - 1;
						val = line.PriceSeriesSource[line.PriceSeriesSource.Count - 1];
					}

					int g = (Convert.ToInt32(line.LineParam[0].Value)) / 2;
					if (Math.Abs((line.LineParam[0].Value % 2d)) < 0.000001)
						g--;
					int n = g + 1;

					for (int i = startCalcForIndex; i < seriesPrice.LowSeries.Count; i++)
					{
						bool downFlag = true;
						if (i < Convert.ToInt32(line.LineParam[0].Value))
						{
							if (line.PriceSeriesSource.Count - 1 < i)
							{
								line.PriceSeriesSource.Add(0);
								settingIndicators[3].PriceSeriesSource.Add(0);
							}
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

						//заполним шкалу
						if (line.PriceSeriesSource.Count - 1 < i)
						{
							line.PriceSeriesSource.Add(val);
							if (downFlag)
								settingIndicators[3].PriceSeriesSource.Add(val);
							else
								settingIndicators[3].PriceSeriesSource.Add(0);
						}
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
		public IndiFractals(SerializationInfo info, StreamingContext context) : base()
		{
			// Restores the base settings from the serialized keys and takes the line list, with
			// its stored values, from the data. The line order Calculation relies on is therefore
			// whatever was saved.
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
