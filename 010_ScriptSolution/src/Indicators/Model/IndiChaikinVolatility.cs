/*
 * Measures how fast the average bar range changes. Each bar's high–low spread is stored in
 * _spreads and smoothed into _ma with the configured method and period. The percent change of that
 * average over the last period bars is then written into the first line's PriceSeriesSource. Init
 * creates the single line with an exponential method and period 10, and Clear empties both working
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using PRIVALIN.Resources;
using ScriptSolution.Config;
using BelbeNor;
using BelbeNor.BaseClass;

namespace ScriptSolution.Indicators.Model
{
	[Serializable]
	public class IndiChaikinVolatility : AbstractIndicators, ISerializable
	{
		private readonly List<double> _spreads = new List<double>();
		private readonly List<double> _ma = new List<double>();

		public IndiChaikinVolatility() : 
			base() {
		}

		public override void SetNameLine() {
			foreach (SettingLines a in LinesIndicators) {
				ChangeNameLineParam(a.LineParam);
			}
		}

		/// <summary>
		/// Relabels the period parameter, which is matched by the Period key from Cfg, with its
		/// localized name.
		/// </summary>
		private void ChangeNameLineParam(List<SettingLineParam> lineParam) {
			foreach (SettingLineParam a in lineParam) {
				if (a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()) {
					a.Name = LanguageModel.GetString(LanguageIndiKeys.Period);
				}
			}
		}

		public override void Init() {
			Name = "Chaikin Volatility: " + AddName;
			TimeFramePeriod = 1;
			var line = new SettingLines {
				TypeLine = EnumTypeLine.Line,
				Width = 1,
				ArgbLine = Color.Red.ToArgb(),
				Shift = 0,
				IsShift = false,
				IsTypePriceSeries = false,
				IsMethodCalculation = true,
				MethodCalculation = ParamIndicators.EnumMethodCalcultaion.Exponential,
				NameLineForControl = "ChaikinVolatility"
			};
			line.LineParam.Add(new SettingLineParam {
				NameControl = Cfg.LineParamIndiEnum.Period.ToString(),
				Name = LanguageModel.GetString(LanguageIndiKeys.Period),
				Value = 10
			});
			LinesIndicators.Add(line);
		}

		public override void Clear() {
			_spreads.Clear();
			_ma.Clear();
		}

		public override void Calculation(ICandlesSeries seriesPrice, List<SettingLines> settingIndicators) {
			if (settingIndicators == null) {
				settingIndicators = LinesIndicators;
			}
			foreach (SettingLines a in settingIndicators) {
				for (int i = ParamIndicators.AddShift(1, _spreads, 0); i < seriesPrice.HighSeries.Count; i++) {
					int index = i + settingIndicators[0].Shift;
					// Example: high 105 and low 100 give a spread of 5. NaN or infinite results
					// are stored as 0.
					double spread = seriesPrice.HighSeries[i] - seriesPrice.LowSeries[i];
					if (double.IsNaN(spread) || double.IsInfinity(spread)) {
						spread = 0.0;
					}
					if (_spreads.Count - 1 < index) {
						_spreads.Add(spread);
					} else {
						_spreads[index] = spread;
					}
					// Stops at the last candle once the shift is added, so the list never grows
					// past the series.
					if (index + 1 == seriesPrice.HighSeries.Count) {
						break;
					}
				}
				// The period is read from the first parameter by position.
				int period = Convert.ToInt32(settingIndicators[0].LineParam[0].Value);
				if (settingIndicators[0].MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Simple) {
					ParamIndicators.Sma(_spreads, period, _ma, 0);
				}
				if (settingIndicators[0].MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Smoothed) {
					ParamIndicators.Smma(_spreads, period, _ma, 0);
				}
				if (settingIndicators[0].MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Exponential) {
					ParamIndicators.Ema(_spreads, period, _ma, 0);
				}
				for (int i = ParamIndicators.AddShift(1, settingIndicators[0].PriceSeriesSource, 0); i < seriesPrice.HighSeries.Count; i++) {
					int index = i + settingIndicators[0].Shift;
					double percentChange = 0.0;
					// Example with period 10: _ma[i] of 2.2 and _ma[i − 10] of 2.0 give (0.2 /
					// 2.0) × 100 = 10.0. With fewer than period earlier bars, or a zero base, the
					// change stays 0.
					if (i >= period && _ma[i - period] != 0.0) {
						percentChange = Math.Round((_ma[i] - _ma[i - period]) / _ma[i - period] * 100.0, 4);
					}
					// Indices below period − 1 get 0 only when appended; values already stored
					// there are not overwritten.
					if (index < period - 1) {
						if (settingIndicators[0].PriceSeriesSource.Count - 1 < index) {
							settingIndicators[0].PriceSeriesSource.Add(0.0);
						}
					} else if (settingIndicators[0].PriceSeriesSource.Count - 1 < index) {
						settingIndicators[0].PriceSeriesSource.Add(percentChange);
					} else {
						settingIndicators[0].PriceSeriesSource[index] = percentChange;
					}
					if (index + 1 == seriesPrice.HighSeries.Count) {
						break;
					}
				}
			}
		}

		/// <summary>
		/// Restores settings and lines from the serialized entries. Both working lists start empty
		/// until the next Calculation.
		/// </summary>
		public IndiChaikinVolatility(SerializationInfo info, StreamingContext context) {
			IsCalcFromScript = info.GetBoolean("IsCalcFromScript");
			NameForControl = info.GetString("NameForControl");
			Name = info.GetString("Name");
			AddName = info.GetString("AddName");
			TimeFramePeriod = info.GetInt32("TimeFramePeriod");
			TimeFrameType = (EnumTimeFrame) info.GetValue("TimeFrameType", typeof(EnumTimeFrame));
			Symbol = info.GetString("Symbol");
			ClassCode = info.GetString("ClassCode");
			PlotPane = info.GetInt32("PlotPane");
			SizePane = info.GetInt32("SizePane");
			LinesIndicators = (List<SettingLines>) info.GetValue("LinesIndicators", typeof(List<SettingLines>));
		}
	}
}
