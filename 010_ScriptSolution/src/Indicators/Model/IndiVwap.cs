/*
 * Computes a rolling volume-weighted average price over the last p bars on one line. The price
 * type chooses among Close (the default), Open, High, Low, Median and Typical. Median and Typical
 * are rebuilt from each candle's high, low and close inside the loop. Bars before the window is
 * full get 0, and AddShift supplies the index from which recalculation starts.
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
	/// Индикатор: VWAP
	/// </summary>
    [Serializable]
    public class IndiVwap : AbstractIndicators, ISerializable
    {

		/// <summary>
		/// Creates no lines; Init adds the VWAP line.
		/// </summary>
		public IndiVwap()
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
            Name = "VWAP: " + AddName;
			TimeFramePeriod = 1;

			// Typical is the default price. IsMethodCalculation is false because no averaging
			// method is applied.
			SettingLines vwap = new SettingLines
            {
                TypeLine = EnumTypeLine.Line,
				TypePriceSeries = ParamIndicators.EnumPriceSeries.Typical,
                Width = 2,
                ArgbLine = Color.Green.ToArgb(),
                Shift = 0,
                IsShift = false,
                IsTypePriceSeries = true,
                IsMethodCalculation = false,
				NameLineForControl  = "VWAP"
			};
            // Default window of 7 bars.
            vwap.LineParam.Add(new SettingLineParam()
            {
                NameControl = Cfg.LineParamIndiEnum.Period.ToString(),
                Name = LanguageModel.GetString(LanguageIndiKeys.Period),
                Value = 7
            });
            LinesIndicators.Add(vwap);
        }


		/// <summary>
		/// Рассчитать индикатор
		/// </summary>
		public override void Calculation(ICandlesSeries seriesPrice, List<SettingLines> settingIndicators)
        {
			if (settingIndicators == null)
				settingIndicators = LinesIndicators;

			// These flags route the window sum to the per-candle Median or Typical formulas
			// instead of the chosen series.
			bool useMedian = false;
			bool useTypical = false;

			// Close is the fallback, so any price type not matched below stays on Close.
			List<double> price = seriesPrice.CloseSeries;
			if (settingIndicators[0].TypePriceSeries == ParamIndicators.EnumPriceSeries.Open)
				price = seriesPrice.OpenSeries;
			if (settingIndicators[0].TypePriceSeries == ParamIndicators.EnumPriceSeries.High)
				price = seriesPrice.HighSeries;
			if (settingIndicators[0].TypePriceSeries == ParamIndicators.EnumPriceSeries.Low)
				price = seriesPrice.LowSeries;
			if (settingIndicators[0].TypePriceSeries == ParamIndicators.EnumPriceSeries.Median)
			{
				price = seriesPrice.MedianSeries;
				useMedian = true;
			}
			if (settingIndicators[0].TypePriceSeries == ParamIndicators.EnumPriceSeries.Typical)
			{
				price = seriesPrice.TypicalSeries;
				useTypical = true;
			}

			// First throws if there is no Period parameter.
			int p = Convert.ToInt32(settingIndicators[0].LineParam.First(a => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value);
			// AddShift is given the period, the current output and the shift, and returns the
			// index from which to recompute.
			int start = ParamIndicators.AddShift(p, settingIndicators[0].PriceSeriesSource, settingIndicators[0].Shift);
			for (int i = start; i < price.Count; i++)
			{
				double volume = 0;
				double vwap = 0;
				
				// A value is computed only once a full window of p bars exists, that is, from
				// index p − 1.
				if (i >= p-1)
				{
					// The window runs backward over exactly p bars. For example, with p = 7 and i
					// = 10 it covers indices 4 through 10.
					for (int iP = i; iP >= i - (p-1); iP--)
					{
						if (!useTypical && !useMedian)
						{
							// For Close, Open, High or Low, each bar's price is weighted by its
							// volume.
							volume = volume + seriesPrice.Volume[iP];
							vwap = vwap + price[iP] * seriesPrice.Volume[iP];
						}
						else
						{
							if (useMedian)
							{
								volume = volume + seriesPrice.Volume[iP];
								// Median (H+L)/2 and Typical (H+L+C)/3 are taken from the candle
								// itself; the values in MedianSeries and TypicalSeries are not used
								// for weighting.
								vwap = vwap + ((seriesPrice.HighSeries[iP] + seriesPrice.LowSeries[iP]) / 2.0 * seriesPrice.Volume[iP]);
							}
							if (useTypical)
							{
								volume = volume + seriesPrice.Volume[iP];
								// Typical is (High + Low + Close) / 3, weighted by the bar's
								// volume.
								vwap = vwap + ((seriesPrice.HighSeries[iP] + seriesPrice.LowSeries[iP] + seriesPrice.CloseSeries[iP]) / 3.0 * seriesPrice.Volume[iP]);
							}
						}
					}

					// This is double division, so a window whose volume sums to 0 gives NaN or
					// infinity rather than throwing.
					vwap = vwap / volume;
				}

				
				// Warm-up bars are appended only once; a recalculated one already holds its 0.
				if (i < p - 1)
				{
					if (settingIndicators[0].PriceSeriesSource.Count - 1 < i)
						settingIndicators[0].PriceSeriesSource.Add(0);
				}
				else
				{
					// New bars are appended, and bars already stored are overwritten with the
					// fresh value.
					if (settingIndicators[0].PriceSeriesSource.Count - 1 < i)
						settingIndicators[0].PriceSeriesSource.Add(vwap);
					else
						settingIndicators[0].PriceSeriesSource[i] = vwap;
				}
				
			}
        }
		
		/// <summary>
		/// Восстановить индикатор из сохранённых данных
		/// </summary>
		/// <param name="info">Serialization info</param>
		/// <param name="context">Streaming context</param>
		public IndiVwap(SerializationInfo info, StreamingContext context)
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
