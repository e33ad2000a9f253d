/*
 * Mirrors the candle series' buy and sell volumes into two histogram lines. Calculation picks the
 * source list for each line by its NameLineForControl and copies values incrementally: it rewrites
 * the last stored bar and appends any newer ones.
 */
using BelbeNor;
using BelbeNor.BaseClass;
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Runtime.Serialization;

namespace ScriptSolution.Indicators.Model
{
    /// <summary>
    /// Индикатор: Объемы в разрезе покупка/продажа
    /// </summary>
	[Serializable]
	public class IndiVolBuySell : AbstractIndicators, ISerializable
	{
		/// <summary>
		/// Creates no lines; Init adds the VolBuy and VolSell histograms.
		/// </summary>
		public IndiVolBuySell()
		{
		}

		/// <summary>
		/// Инициализация индикатора
		/// </summary>
		public override void Init()
		{
			Name = "VolBuySell: " + AddName;
			TimeFramePeriod = 1;

			// The NameLineForControl values must stay "VolBuy" and "VolSell", because Calculation
			// chooses the data source by exactly these strings.
			SettingLines volBuy = new SettingLines
			{
				NameLine = "VolBuy",
				TypeLine = EnumTypeLine.Histogram,
				Width = 2,
				IsUseColorForHisogram = true,
				ArgbLine = Color.Green.ToArgb(),
				NameLineForControl = "VolBuy"
			};
			LinesIndicators.Add(volBuy);

			volBuy = new SettingLines
			{
				NameLine = "VolSell",
				TypeLine = EnumTypeLine.Histogram,
				Width = 2,
				IsUseColorForHisogram = true,
				ArgbLine = Color.OrangeRed.ToArgb(),
				NameLineForControl = "VolSell"
			};
			LinesIndicators.Add(volBuy);

		}
		/// <summary>
		/// Рассчитать индикатор
		/// </summary>
		public override void Calculation(ICandlesSeries seriesPrice, List<SettingLines> settingIndicators)
		{
			if (settingIndicators == null)
				settingIndicators = LinesIndicators;

			foreach (SettingLines line in settingIndicators)
			{
				// Lines with any other NameLineForControl are skipped and get no values.
				if (line.NameLineForControl == "VolBuy")
				{
					// Starting at the last stored index re-copies that bar, which may still be
					// changing. For example, with 10 stored values and 12 candles, index 9 is
					// overwritten and 10 and 11 are appended. An empty line starts at 0.
					int start = line.PriceSeriesSource.Count - 1;
					if (start < 0)
						start = 0;

					for (int i = start; i < seriesPrice.VolBuy.Count; i++)
					{
						// Only the last stored position is overwritten; every later index is
						// appended in order.
						if (line.PriceSeriesSource.Count - 1 == i)
							line.PriceSeriesSource[i] = (seriesPrice.VolBuy[i]);
						else
							line.PriceSeriesSource.Add(seriesPrice.VolBuy[i]);
					}
				}

				// Same incremental copy as for VolBuy, but from VolSell.
				if (line.NameLineForControl == "VolSell")
				{
					int start = line.PriceSeriesSource.Count - 1;
					if (start < 0)
						start = 0;

					for (int i = start; i < seriesPrice.VolSell.Count; i++)
					{
						if (line.PriceSeriesSource.Count - 1 == i)
							line.PriceSeriesSource[i] = (seriesPrice.VolSell[i]);
						else
							line.PriceSeriesSource.Add(seriesPrice.VolSell[i]);
					}
				}
			}
		}

		/// <summary>
		/// Восстановить индикатор из сохранённых данных
		/// </summary>
		/// <param name="info">Serialization info</param>
		/// <param name="context">Streaming context</param>
		public IndiVolBuySell(SerializationInfo info, StreamingContext context)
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
