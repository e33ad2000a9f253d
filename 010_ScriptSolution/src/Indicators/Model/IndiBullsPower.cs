/*
 * Draws a Bulls Power histogram: Init creates one line with a Period parameter of 13. For each
 * candle, Calculation writes the high minus an exponential moving average of the close. The
 * average comes from ParamIndicators.Ema into the private ma1 list, whose length sets how far the
 * output loop runs; Clear empties it. Candles before the average covers a full period get 0
 * instead of a value.
 */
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
[Serializable]
public class IndiBullsPower : AbstractIndicators, ISerializable
{
	/// <summary>
	/// Exponential average of the close by candle index, filled by ParamIndicators.Ema and kept
	/// until Clear.
	/// </summary>
	private List<double> ma1 = new();
	public IndiBullsPower() { }

	/// <summary>
	/// Reapplies the localized parameter names, matching on NameControl, which this method never
	/// changes.
	/// </summary>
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
		Name = @"BullsPower: " + AddName;
		// Указываем ТФ на котором строиться индикатор
		TimeFramePeriod = 1;

		// Создаем линию
		SettingLines line = new()
		{
			TypeLine = EnumTypeLine.Histogram,
			MethodCalculation = ParamIndicators.EnumMethodCalcultaion.Exponential,
			Width = 2,
			ArgbLine = System.Drawing.Color.Red.ToArgb(),
			Shift = 0,
			IsShift = false,
			IsTypePriceSeries = false,
			IsMethodCalculation = false,
			NameLineForControl = @"BullsPower"
		};
		// Добавить параметр линии период
		line.LineParam.Add(new SettingLineParam
		{
			NameControl = Cfg.LineParamIndiEnum.Period.ToString(),
			Name = LanguageModel.GetString(LanguageIndiKeys.Period),
			Value = 13
		});
		// Добавить линию к индикатору
		LinesIndicators.Add(line);
	}

	/// <summary>
	/// Очистить индикатор от информации
	/// </summary>
	public override void Clear() => ma1.Clear();

	/// <summary>
	/// Выполнить расчет по индикатору
	/// </summary>
	/// <param name="seriesPrice">Серия цен</param>
	/// <param name="settingIndicators">Параметры индикатора</param>
	public override void Calculation(ICandlesSeries seriesPrice,
		List<SettingLines>? settingIndicators)
	{
		// With no list passed, the indicator's own lines are calculated and written.
		settingIndicators ??= LinesIndicators;

		// Each index at or past period−1 gets high − EMA(close), for example high 105 against an
		// EMA of 100 gives +5. Lower indexes get 0, appended to the first line's series only where
		// that series is still shorter.
		foreach (var line in settingIndicators)
		{
			// The candle series' close list is the source for the exponential average.
			List<double> emaSeries = seriesPrice.CloseSeries;

			// The period is found by its NameControl, so parameter order does not matter here;
			// First throws if the line has no Period parameter.
			int period = Convert.ToInt32(line.LineParam.First(a =>
				a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value);
			// Расчитать ЕМА
			ParamIndicators.Ema(emaSeries, period, ma1, line.Shift);
			// Расчитать линию индикатора
			for (int i = ParamIndicators.AddShift(2, settingIndicators[0].PriceSeriesSource,
				     settingIndicators[0].Shift);
			     i < ma1.Count; i++)
			{
				//рассчитать линию

				if (i < period - 1)
				{
					//Добавить 0
					if (settingIndicators[0].PriceSeriesSource.Count - 1 < i)
						settingIndicators[0].PriceSeriesSource.Add(0.0d);
				}
				else
				{
					//Добавить значение
					if (line.PriceSeriesSource.Count - 1 < i)
						line.PriceSeriesSource.Add(
							seriesPrice.HighSeries[i] - ma1[i]);
					else
						line.PriceSeriesSource[i] =
							seriesPrice.HighSeries[i] - ma1[i];
				}
			}
		}
	}

	/// <summary>
	/// Сериализуем и Десериализуем данные
	/// </summary>

	public IndiBullsPower(SerializationInfo info, StreamingContext context)
	{
		// Null string values fall back to empty text, a null time frame type to Minute, and a null
		// line list to an empty list.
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
