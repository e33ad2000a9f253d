/*
 * Calculates the average true range: Init builds one red line with a Period parameter of 14, and
 * Calculation fills that line from a candle series. Calculation first extends a private list of
 * true-range values, one per candle. It then averages that list by the line's method: the Simple
 * branch seeds with a plain mean and continues with a running blend, while Smoothed and
 * Exponential pass the list to ParamIndicators. Clear empties the true-range list, so the next
 * Calculation rebuilds it from candle 0.
 */
using System;
using System.Collections.Generic;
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
public class IndiAtr : AbstractIndicators, ISerializable
{
	/// <summary>
	/// True-range values by candle index, kept between calls so each Calculation redoes only the
	/// newest stored candle and appends the rest.
	/// </summary>
	private List<double> tmp = new();
	public IndiAtr() { }

	public override void SetNameLine()
	{
		// Выставляем имена для линии
		foreach (var line in LinesIndicators)
		{
			// Если есть входные параметры, то выставляем и их имена
			ChangeNameLineParam(line.LineParam);
		}
	}

	/// <summary>
	/// Matches on NameControl, which holds the fixed enum text, so the localized Name can be
	/// rewritten on every call without breaking the match.
	/// </summary>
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
		Name = @"ATR: " + AddName;
		TimeFramePeriod = 1;

		SettingLines line = new()
		{
			NameLine = @"ATR",
			TypeLine = EnumTypeLine.Line,
			MethodCalculation = ParamIndicators.EnumMethodCalcultaion.Simple,
			Width = 1,
			ArgbLine = System.Drawing.Color.Red.ToArgb(),
			Shift = 0,
			IsShift = false,
			IsMethodCalculation = true,
			NameLineForControl = @"ATR"
		};
		// Calculation reads the period as LineParam[0], so this parameter must stay first on the
		// line.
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
	public override void Clear() => tmp.Clear();

	/// <summary>
	/// Выполнить расчет по индикатору
	/// </summary>
	/// <param name="seriesPrice">Серия цен</param>
	/// <param name="settingIndicators">Параметры индикатора</param>
	public override void Calculation(ICandlesSeries seriesPrice,
		List<SettingLines>? settingIndicators)
	{
		settingIndicators ??= LinesIndicators;

		// Bounded by the shortest of the close, high and low lists, so every index used below
		// exists in all three.
		int countCandle = MinCountCandle(seriesPrice);
		foreach (var line in settingIndicators)
		{
			//расчитаем TR
			int firstLineTr = 0;
			if (tmp.Count > 0)
			{
				// Restarting at the last stored value instead of after it recomputes the newest
				// candle, whose prices may differ from the previous call.
				firstLineTr = tmp.Count - 1;
			}

			for (int i = firstLineTr; i < countCandle; i++)
			{
				// True range is the largest of high−low, |high−previous close| and |low−previous
				// close|; candle 0 has no previous close and keeps high−low. Example: high 10, low
				// 8, previous close 11 gives max(2, 1, 3) = 3.
				double tr = Math.Abs(seriesPrice.HighSeries[i] - seriesPrice.LowSeries[i]);
				if (i > 0)
				{
					if (tr < Math.Abs(seriesPrice.HighSeries[i] - seriesPrice.CloseSeries[i - 1]))
					{
						tr = Math.Abs(seriesPrice.HighSeries[i] - seriesPrice.CloseSeries[i - 1]);
					}

					if (tr < Math.Abs(seriesPrice.LowSeries[i] - seriesPrice.CloseSeries[i - 1]))
					{
						tr = Math.Abs(seriesPrice.LowSeries[i] - seriesPrice.CloseSeries[i - 1]);
					}
				}

				if (tmp.Count - 1 < i)
				{
					tmp.Add(tr);
				}
				else
				{
					tmp[i] = tr;
				}
			}

			int period = Convert.ToInt32(line.LineParam[0].Value);

			int firstLine = ParamIndicators.AddShift(period, line.PriceSeriesSource, line.Shift);
			// Running sum of the true ranges at indexes below period, used once at index period−1
			// to seed the average.
			double outValue = 0;
			if (line.MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Simple)
			{
				// Проходим по свечкам
				for (int i = firstLine; i < tmp.Count; i++)
				{
					double priceAtr = 0.0d;
					//расчет ATR для 1-го, period-го и последующих значений
					if (i < period)
					{
						outValue += tmp[i];
					}

					// Если в свечке есть ма
					if (i >= period - 1)
					{
						// Index period−1 takes the plain mean, and later indexes blend the
						// previous output with the new true range. Example with period 3 and true
						// ranges 2, 4, 6, 3: index 2 gives 12/3 = 4, and index 3 gives (4·2 + 3)/3
						// ≈ 3.67. Earlier indexes keep 0.
						if (period - 1 == i)
							priceAtr = outValue / period;
						else
						{
							// With period 1 the blend reduces to the true range itself, so it is
							// taken directly.
							if (period == 1)
							{
								priceAtr = tmp[i];
							}
							else
							{
								priceAtr = (line.PriceSeriesSource[i - 1] * (period - 1) + tmp[i])
								           / period;
							}
						}
					}
					// Добавляем значение индикатора
					if (ParamIndicators.SetValue(tmp, line.PriceSeriesSource, line.Shift, i,
						    priceAtr))
					{
						// The pass stops as soon as ParamIndicators.SetValue returns true.
						break;
					}
				}
			}

			// Если метод расчета Smoothed
			if (settingIndicators[0].MethodCalculation ==
			    ParamIndicators.EnumMethodCalcultaion.Smoothed)
			{
				// Расчет
				ParamIndicators.Smma(tmp, period, line.PriceSeriesSource, line.Shift);
			}

			// Если метод расчета Exponential
			if (settingIndicators[0].MethodCalculation ==
			    ParamIndicators.EnumMethodCalcultaion.Exponential)
			{
				// Расчет
				ParamIndicators.Ema(
					tmp, period, line.PriceSeriesSource, line.Shift);
			}
		}
	}

	private int MinCountCandle(ICandlesSeries seriesPrice)
	{
		int countCandle = seriesPrice.CloseSeries.Count;
		if (countCandle > seriesPrice.HighSeries.Count)
			countCandle = seriesPrice.HighSeries.Count;
		if (countCandle > seriesPrice.LowSeries.Count)
			countCandle = seriesPrice.LowSeries.Count;

		return countCandle;
	}

	/// <summary>
	/// Сериализуем и Десериализуем данные
	/// </summary>

	public IndiAtr(SerializationInfo info, StreamingContext context)
	{
		// Null string values fall back to empty text, a null time frame type to Minute, and a null
		// line list to an empty list.
		IsCalcFromScript = info.GetBoolean(@"IsCalcFromScript");
		NameForControl = info.GetString(@"NameForControl") ?? "";
		Name = info.GetString(@"Name") ?? "";
		AddName = info.GetString(@"AddName") ?? "";
		AnchorToControl = info.GetString(@"AnchorToControl") ?? "";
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
