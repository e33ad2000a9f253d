using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using PRIVALIN.Resources;
using ScriptSolution.Config;
using BelbeNor;
using BelbeNor.BaseClass;
using BelbeNor.Config;

#nullable enable
namespace ScriptSolution.Indicators.Model
{
/// <summary>
/// Commodity Channel Index: ma1 holds the moving average of the price series and lineDev the mean
/// absolute deviation, both kept between calls.
/// </summary>
[Serializable]
public class IndiCci : AbstractIndicators, ISerializable
{
	private List<double> ma1 = new();
	private List<double> lineDev = new();
	public IndiCci() { }

	public override void SetNameLine()
	{
		// Выставляем имена для линии
		foreach (var line in LinesIndicators)
		{
			// Если есть входные параметры, то выставляем и их имена
			ChangeNameLineParam(line.LineParam);
		}
	}

	private void ChangeNameLineParam(List<SettingLineParam> lineParam)
	{
		foreach (var param in lineParam)
		{
			if (param.NameControl == Cfg.LineParamIndiEnum.Period.ToString())
				param.Name = LanguageModel.GetString(LanguageIndiKeys.Period);
		}
	}

	/// <summary>
	/// Инициализация индикатора
	/// </summary>
	public override void Init()
	{
		// Выставляем имя индикатора
		Name = @"CCI: " + AddName;
		// Указываем ТФ на котором строиться индикатор
		TimeFramePeriod = 1;

		// Создаем линию
		SettingLines line = new()
		{
			TypeLine = EnumTypeLine.Line,
			TypePriceSeries = ParamIndicators.EnumPriceSeries.Typical,
			MethodCalculation = ParamIndicators.EnumMethodCalcultaion.Simple,
			Width = 1,
			ArgbLine = System.Drawing.Color.Red.ToArgb(),
			Shift = 0,
			IsShift = false,
			IsTypePriceSeries = true,
			IsMethodCalculation = true,
			NameLineForControl = @"CCI"
		};
		// Добавить параметр линии период
		line.LineParam.Add(new SettingLineParam
		{
			NameControl = Cfg.LineParamIndiEnum.Period.ToString(),
			Name = LanguageModel.GetString(LanguageIndiKeys.Period),
			Value = 14
		});
		// Добавить линию к индикатору
		LinesIndicators.Add(line);
	}

	/// <summary>
	/// Очистить индикатор от информации
	/// </summary>
	public override void Clear()
	{
		ma1.Clear();
		lineDev.Clear();
	}

	/// <summary>
	/// Выполнить расчет по индикатору
	/// </summary>
	/// <param name="seriesPrice">Серия цен</param>
	/// <param name="settingIndicators">Параметры индикатора</param>
	public override void Calculation(ICandlesSeries seriesPrice,
		List<SettingLines>? settingIndicators)
	{
		settingIndicators ??= LinesIndicators;

		foreach (var line in settingIndicators)
		{
			// Расчитать линию типичных среза цен как TP = (high+low+close)/3
			List<double> typicalSeries =
				ParamIndicators.GetSeriesFromTypeSeries(seriesPrice,
					line.TypePriceSeries);

			// The period is found by name, so First throws if the Period parameter is absent.
			int period = Convert.ToInt32(line.LineParam.First(a =>
				a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value);
			// Расчитать SMA
			if (line.MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Simple)
				ParamIndicators.Sma(typicalSeries, period, ma1, line.Shift);
			// Если метод расчета Smoothed
			if (line.MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Smoothed)
			{
				// Расчитать SMMA
				ParamIndicators.Smma(typicalSeries, period, ma1, line.Shift);
			}

			// Если метод расчета Exponential
			if (line.MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Exponential)
			{
				// Расчитать EMA
				ParamIndicators.Ema(typicalSeries, period, ma1, line.Shift);
			}

			// Расчитать линию мат отклонения
			int compIndex = 0;
			// Выбираем с какой свечки проверять новые значения
			if (lineDev.Count > 1)
			{
				// Restarts two bars back so the last stored values, which may belong to an
				// unfinished candle, are recomputed.
				compIndex = lineDev.Count - 2;
			}

			for (int i = compIndex; i < ma1.Count; i++)
			{
				//рассчитать линию мат отклонения
				if (i < period - 1)
				{
					//Добавить 0
					if (lineDev.Count - 1 < i)
						lineDev.Add(0.0d);
					else
						lineDev[i] = 0.0d;
				}
				else
				{
					//Добавить значение
					if (lineDev.Count - 1 < i)
						lineDev.Add(CalculateDevation(typicalSeries, ma1, i, period));
					else
						lineDev[i] = CalculateDevation(typicalSeries, ma1, i, period);
				}
			}

			compIndex = 0;
			// Выбираем с какой свечки проверять новые значения
			if (line.PriceSeriesSource.Count > 1)
			{
				// The same two-bar rewind for the output line, keeping it in step with lineDev.
				compIndex = line.PriceSeriesSource.Count - 2;
			}

			for (int i = compIndex; i < lineDev.Count; i++)
			{
				//рассчитать линию CCi
				if (i < period - 1)
				{
					//Добавить 0
					if (line.PriceSeriesSource.Count - 1 < i)
						line.PriceSeriesSource.Add(0.0d);
				}
				else
				{
					//Добавить значение
					if (line.PriceSeriesSource.Count - 1 < i)
					{
						// A flat window has zero deviation; 0 is written to avoid dividing by
						// zero.
						if (Math.Abs(lineDev[i]) < CfgBelbeNor.MyEpsilon)
							line.PriceSeriesSource.Add(0.0d);
						else
							line.PriceSeriesSource.Add(
								Math.Round((typicalSeries[i] - ma1[i]) /
								           (lineDev[i] * 0.015), 6));
					}
					else
					{
						if (Math.Abs(lineDev[i]) < CfgBelbeNor.MyEpsilon)
							line.PriceSeriesSource[i] = 0.0d;
						else
							line.PriceSeriesSource[i] =
								Math.Round((typicalSeries[i] - ma1[i]) /
								           (lineDev[i] * 0.015), 6);
					}
				}
			}
		}
	}

	/// <summary>
	/// Mean absolute deviation of the last period prices from the average at bar, e.g. prices 9,
	/// 10, 11 around 10 give 2/3.
	/// </summary>
	private double CalculateDevation(List<double> typicalSeries, List<double> maSeries,
		int bar, int period)
	{
		// Значение
		double currentValue = maSeries[bar];
		// Значение отклонения
		double dev = 0.0d;
		// Проходим по периоду  и рассчитываем отклонение
		for (int i = bar; i >= bar + 1 - period; i--)
		{
			// Every term uses the average of the current bar, not the average of each earlier bar.
			dev += Math.Abs(currentValue - typicalSeries[i]);
		}

		return dev / period;
	}

	/// <summary>
	/// Сериализуем и Десериализуем данные
	/// </summary>

	public IndiCci(SerializationInfo info, StreamingContext context)
	{
		// Restores settings by the same key names, so renaming a key breaks loading of earlier
		// saved layouts.
		IsCalcFromScript = info.GetBoolean(@"IsCalcFromScript");
		NameForControl = info.GetString(@"NameForControl") ?? "";
		Name = info.GetString(@"Name") ?? "";
		AddName = info.GetString(@"AddName") ?? "";
		TimeFramePeriod = info.GetInt32(@"TimeFramePeriod");
		TimeFrameType = (EnumTimeFrame)(info.GetValue(@"TimeFrameType",
			typeof(EnumTimeFrame)) ?? EnumTimeFrame.Minute);
		Symbol = info.GetString(@"Symbol") ?? "";
		ClassCode = info.GetString(@"ClassCode") ?? "";
		PlotPane = info.GetInt32(@"PlotPane");
		SizePane = info.GetInt32(@"SizePane");
		LinesIndicators = (List<SettingLines>)(info.GetValue(@"LinesIndicators", typeof(
			List<SettingLines>)) ?? new List<SettingLines>());
	}
}
}
#nullable restore
