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
public class IndiBollingerBands : AbstractIndicators, ISerializable
{
	/// <summary>
	/// NameControl of the band-width multiplier, matched by ChangeNameLineParam to relocalize its
	/// display name.
	/// </summary>
	private string _nameDeviation = @"Deviation";

	#region Наименование линий

	/// <summary>
	/// NameLineForControl keys of the two band lines, which let SetNameLine find them whatever
	/// their localized NameLine currently says.
	/// </summary>
	private string _nameUppderBand = @"UpperBand";
	private string _nameLowerBand = @"LowerBand";

	#endregion
	public IndiBollingerBands() { }

	public override void SetNameLine()
	{
		// Выставляем имена для линии
		foreach (var line in LinesIndicators)
		{
			// Если есть входные параметры, то выставляем и их имена
			ChangeNameLineParam(line.LineParam);

			// Выставляем имена для второстепенных линий
			if (line.NameLineForControl == _nameUppderBand)
				line.NameLine = LanguageModel.GetString(LanguageIndiKeys.BbUpperBand);
			if (line.NameLineForControl == _nameLowerBand)
				line.NameLine = LanguageModel.GetString(LanguageIndiKeys.BbLowerBand);
		}
	}

	private void ChangeNameLineParam(List<SettingLineParam> lineParam)
	{
		foreach (var param in lineParam)
		{
			if (param.NameControl == _nameDeviation)
				param.Name = LanguageModel.GetString(LanguageIndiKeys.BbDeviation);
		}
	}

	/// <summary>
	/// Инициализация индикатора
	/// </summary>
	public override void Init()
	{
		// Выставляем имя индикатора
		Name = @"Bollinger Bands: " + AddName;
		// Указываем ТФ на котором строиться индикатор
		TimeFramePeriod = 1;

		// Создаем линию средней линии
		SettingLines line = new()
		{
			TypeLine = EnumTypeLine.Line,
			ArgbLine = System.Drawing.Color.CornflowerBlue.ToArgb(),
			TypePriceSeries = ParamIndicators.EnumPriceSeries.Close,
			MethodCalculation = ParamIndicators.EnumMethodCalcultaion.Simple,
			Width = 2,
			Shift = 0,
			IsTypePriceSeries = true,
			IsMethodCalculation = true,
			NameLineForControl = @"BollingerBands"
		};
		// Добавить параметр средней линии
		line.LineParam.Add(new SettingLineParam
		{
			NameControl = Cfg.LineParamIndiEnum.Period.ToString(),
			Name = LanguageModel.GetString(LanguageIndiKeys.Period),
			Value = 20
		});
		// Must stay second: Calculation reads the multiplier as LineParam[1] and the period as
		// LineParam[0].
		line.LineParam.Add(new SettingLineParam
		{
			NameControl = _nameDeviation,
			Name = LanguageModel.GetString(LanguageIndiKeys.BbDeviation),
			Value = 2
		});

		// Добавить линию к индикатору
		LinesIndicators.Add(line);

		// Создаем линию верхней полосы отклонений
		SettingLines lineUpperBand = new()
		{
			NameLine = LanguageModel.GetString(LanguageIndiKeys.BbUpperBand),
			ArgbLine = System.Drawing.Color.CornflowerBlue.ToArgb(),
			TypeLine = EnumTypeLine.Line,
			Width = 1,
			Shift = 0,
			IsShift = false,
			IsTypePriceSeries = false,
			IsMethodCalculation = false,
			NameLineForControl = _nameUppderBand
		};

		// Добавить линию к индикатору
		LinesIndicators.Add(lineUpperBand);

		// Создаем линию нижней полосы отклонений
		SettingLines lineLowerBand = new()
		{
			NameLine = LanguageModel.GetString(LanguageIndiKeys.BbLowerBand),
			ArgbLine = System.Drawing.Color.CornflowerBlue.ToArgb(),
			TypeLine = EnumTypeLine.Line,
			Width = 1,
			Shift = 0,
			IsShift = false,
			IsTypePriceSeries = false,
			IsMethodCalculation = false,
			NameLineForControl = _nameLowerBand
		};

		// Добавить линию к индикатору
		LinesIndicators.Add(lineLowerBand);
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
		// Получаем линию средней линии индикатора
		SettingLines maLine = settingIndicators[0];
		// Указываем серию для расчета
		List<double> series = ParamIndicators.GetSeriesFromTypeSeries(seriesPrice,
			maLine.TypePriceSeries);
		// Расчитать среднюю линию
		ParamIndicators.CalculationMa(maLine,
			Convert.ToInt32(maLine.LineParam[0].Value), series, null);
		// Same value that was passed to CalculationMa as the moving-average period.
		int period = Convert.ToInt32(maLine.LineParam[0].Value);
		// The starting index comes from AddShift, using the upper band's current values and the
		// middle line's shift.
		int firstLine =
			ParamIndicators.AddShift(period, settingIndicators[1].PriceSeriesSource,
				maLine.Shift);
		try
		{
			// Расчитать линии индикатора
			for (int i = firstLine;
			     i < maLine.PriceSeriesSource.Count; i++)
			{
				//рассчитать линии

				if (i >= period - 1)
				{
					// Расчитываем стандартное отклонение
					double stdDeviation = 0;
					// The window covers the period prices ending at i, each measured against the
					// middle value at i, and dividing by period gives the population deviation.
					// Example: period 3, prices 1, 2, 3, middle 2 gives (1 + 0 + 1)/3 ≈ 0.667 and
					// a root of about 0.816, so a multiplier of 2 puts the bands near 3.63 and
					// 0.37.
					for (int ind = i; ind > i - period; ind--)
					{
						stdDeviation += Math.Pow(series[ind] - maLine.PriceSeriesSource[i], 2);
					}

					stdDeviation = Math.Sqrt(stdDeviation / period);

					// Заполняем верхнюю линию и нижнюю
					if (settingIndicators[1].PriceSeriesSource.Count - 1 < i)
					{
						// Both bands grow together, checked against the upper band's length alone,
						// so the lower band must always have the same length.
						settingIndicators[1].PriceSeriesSource.Add(
							maLine.PriceSeriesSource[i] +
							maLine.LineParam[1].Value * stdDeviation);
						settingIndicators[2].PriceSeriesSource.Add(
							maLine.PriceSeriesSource[i] -
							maLine.LineParam[1].Value * stdDeviation);
					}
					else
					{
						// Indexes already present on the bands are overwritten with the newly
						// computed values.
						settingIndicators[1].PriceSeriesSource[i] =
							maLine.PriceSeriesSource[i] +
							maLine.LineParam[1].Value * stdDeviation;
						settingIndicators[2].PriceSeriesSource[i] =
							maLine.PriceSeriesSource[i] -
							maLine.LineParam[1].Value * stdDeviation;
					}
				}
				else if (i > settingIndicators[1].PriceSeriesSource.Count - 1)
				{
					//добавить 0
					settingIndicators[1].PriceSeriesSource.Add(0.0d);
					// Warm-up zeros are added to both bands only while they are shorter than i, so
					// a repeated call does not duplicate them.
					settingIndicators[2].PriceSeriesSource.Add(0.0d);
				}
			}
		}
		catch
		{
			// Any exception inside the loop ends the pass without being rethrown, and the bands
			// keep whatever was written before it.
			_ = new Exception();
		}
	}

	/// <summary>
	/// Сериализуем и Десериализуем данные
	/// </summary>

	public IndiBollingerBands(SerializationInfo info, StreamingContext context)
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
