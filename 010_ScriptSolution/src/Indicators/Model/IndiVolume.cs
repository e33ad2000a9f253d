/*
 * Copies candle volume into a histogram line, updating only from the last stored bar onward.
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
    /// Индикатор: Объёмы
    /// </summary>
	[Serializable]
	public class IndiVolume : AbstractIndicators, ISerializable
	{
		/// <summary>
		/// Creates no lines; Init adds the Volume histogram.
		/// </summary>
		public IndiVolume()
		{
		}

		/// <summary>
		/// Инициализация индикатора
		/// </summary>
		public override void Init()
		{
			Name = "Volume: " + AddName;
			TimeFramePeriod = 1;

			// A single histogram line; Calculation does not check its name.
			SettingLines volume = new SettingLines
			{
				TypeLine = EnumTypeLine.Histogram,
				Width = 2,
				IsUseColorForHisogram = true,
				ArgbLine = Color.CornflowerBlue.ToArgb(),
				NameLineForControl = "Volume"
			};
			LinesIndicators.Add(volume);
		}

		/// <summary>
		/// Рассчитать индикатор
		/// </summary>
		public override void Calculation(ICandlesSeries seriesPrice, List<SettingLines> settingIndicators)
		{
			if (settingIndicators == null)
				settingIndicators = LinesIndicators;

			// Every line in the list gets the same volume copy, whatever its name.
			foreach (SettingLines line in settingIndicators)
			{
				// Restarting at the last stored index refreshes that bar and appends newer ones.
				// For example, 5 stored values and 7 candles rewrite index 4 and append 5 and 6.
				// An empty line starts at 0.
				int start = line.PriceSeriesSource.Count - 1;
				if (start < 0)
					start = 0;

				for (int i = start; i < seriesPrice.Volume.Count; i++)
				{
					if (line.PriceSeriesSource.Count - 1 == i)
						line.PriceSeriesSource[i] = (seriesPrice.Volume[i]);
					else
						line.PriceSeriesSource.Add(seriesPrice.Volume[i]);
				}
			}
		}

		/// <summary>
		/// Восстановить индикатор из сохранённых данных
		/// </summary>
		/// <param name="info">Serialization info</param>
		/// <param name="context">Streaming context</param>
		public IndiVolume(SerializationInfo info, StreamingContext context)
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
