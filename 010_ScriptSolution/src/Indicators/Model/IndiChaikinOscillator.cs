/*
 * Builds an oscillator from candle data. Each bar's close position within its high–low range is
 * scaled by volume and summed into a running accumulation line in _ad. Two moving averages of that
 * line are taken, and their difference is written into the first line's PriceSeriesSource. Init
 * must run first to create the single line with its two period parameters. Clear empties the three
 * working lists so that the next Calculation rebuilds them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.BaseClass;

namespace ScriptSolution.Indicators.Model
{
	[Serializable]
	public class IndiChaikinOscillator : AbstractIndicators, ISerializable
	{
		/// <summary>
		/// NameControl keys that link the two period parameters to their localized labels in
		/// SetNameLine and to the value lookup in Calculation.
		/// </summary>
		private string _nameShortPeriod = "ShortPeriod";
		private string _nameLongPeriod = "LongPeirod";
		/// <summary>
		/// The accumulation line and its short and long averages, each indexed like the candle
		/// series.
		/// </summary>
		private readonly List<double> _ad = new List<double>();
		private readonly List<double> _adMaShort = new List<double>();
		private readonly List<double> _adMaLong = new List<double>();

		public IndiChaikinOscillator() : 
			base() {
		}

		public override void SetNameLine() {
			foreach (SettingLines a in LinesIndicators) {
				ChangeNameLineParam(a.LineParam);
			}
		}

		private void ChangeNameLineParam(List<SettingLineParam> lineParam) {
			foreach (SettingLineParam a in lineParam) {
				if (a.NameControl == _nameShortPeriod) {
					a.Name = LanguageModel.GetString(LanguageIndiKeys.ShortPeriod);
				}
				if (a.NameControl == _nameLongPeriod) {
					a.Name = LanguageModel.GetString(LanguageIndiKeys.LongPeriod);
				}
			}
		}

		/// <summary>
		/// Defaults are a simple average with periods 3 and 10. The short period is added first,
		/// which Calculation relies on when it reads the long period by position.
		/// </summary>
		public override void Init() {
			Name = "Chaikin Oscillator: " + AddName;
			TimeFramePeriod = 1;
			var line = new SettingLines {
				TypeLine = EnumTypeLine.Line,
				Width = 1,
				ArgbLine = Color.Red.ToArgb(),
				Shift = 0,
				IsShift = false,
				IsTypePriceSeries = false,
				IsMethodCalculation = true,
				MethodCalculation = ParamIndicators.EnumMethodCalcultaion.Simple,
				NameLineForControl = "Chaikin Oscillator"
			};
			line.LineParam.Add(new SettingLineParam {
				NameControl = _nameShortPeriod,
				Name = LanguageModel.GetString(LanguageIndiKeys.ShortPeriod),
				Value = 3
			});
			line.LineParam.Add(new SettingLineParam {
				NameControl = _nameLongPeriod,
				Name = LanguageModel.GetString(LanguageIndiKeys.LongPeriod),
				Value = 10
			});
			LinesIndicators.Add(line);
		}

		public override void Clear() {
			_ad.Clear();
			_adMaShort.Clear();
			_adMaLong.Clear();
		}

		public override void Calculation(ICandlesSeries seriesPrice, List<SettingLines> settingIndicators) {
			if (settingIndicators == null) {
				settingIndicators = LinesIndicators;
			}
			foreach (SettingLines line in settingIndicators) {
				for (int i = ParamIndicators.AddShift(1, _ad, 0); i < seriesPrice.CloseSeries.Count; i++) {
					int index = i + settingIndicators[0].Shift;
					// Example: high 10, low 8, close 9.5 and volume 100 give ((1.5 − 0.5) / 2) ×
					// 100 = 50.
					double moneyFlowVolume = (seriesPrice.CloseSeries[i] - seriesPrice.LowSeries[i] - (seriesPrice.HighSeries[i] - seriesPrice.CloseSeries[i])) / (seriesPrice.HighSeries[i] - seriesPrice.LowSeries[i]) * seriesPrice.Volume[i];
					// A bar with high equal to low divides by zero, giving NaN or infinity, so its
					// value is set to 0 to keep the running sum finite.
					if (double.IsNaN(moneyFlowVolume) || double.IsInfinity(moneyFlowVolume)) {
						moneyFlowVolume = 0.0;
					}
					// Each entry is this bar's value plus the previous entry, so the list is a
					// cumulative sum. Entries that already exist are overwritten rather than
					// appended.
					if (_ad.Count - 1 < index) {
						if (i == 0) {
							_ad.Add(moneyFlowVolume);
						} else {
							_ad.Add(moneyFlowVolume + _ad[index - 1]);
						}
					} else if (index == 0) {
						_ad[index] = moneyFlowVolume;
					} else {
						_ad[index] = moneyFlowVolume + _ad[index - 1];
					}
					// Stops once the shifted index reaches the last candle, so a positive Shift
					// never writes past the series length.
					if (index + 1 == seriesPrice.CloseSeries.Count) {
						break;
					}
				}
				// The short period is found by NameControl, but the long period is taken from the
				// second parameter by position.
				int shortPeriod = Convert.ToInt32(settingIndicators[0].LineParam.First((SettingLineParam a) => a.NameControl == _nameShortPeriod).Value);
				int longPeriod = Convert.ToInt32(settingIndicators[0].LineParam[1].Value);
				// Only these three methods fill the averages. Any other MethodCalculation leaves
				// _adMaShort and _adMaLong as they were.
				if (settingIndicators[0].MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Simple) {
					ParamIndicators.Sma(_ad, shortPeriod, _adMaShort, 0);
					ParamIndicators.Sma(_ad, longPeriod, _adMaLong, 0);
				}
				if (settingIndicators[0].MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Smoothed) {
					ParamIndicators.Smma(_ad, shortPeriod, _adMaShort, 0);
					ParamIndicators.Smma(_ad, longPeriod, _adMaLong, 0);
				}
				if (settingIndicators[0].MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Exponential) {
					ParamIndicators.Ema(_ad, shortPeriod, _adMaShort, 0);
					ParamIndicators.Ema(_ad, longPeriod, _adMaLong, 0);
				}
				for (int i = ParamIndicators.AddShift(1, settingIndicators[0].PriceSeriesSource, 0); i < seriesPrice.CloseSeries.Count; i++) {
					int index = i + settingIndicators[0].Shift;
					double value = _adMaShort[i] - _adMaLong[i];
					// Until the long average has a full window the output is 0, and a value
					// already stored there is left alone. For example, with a period of 10,
					// indices 0 to 8 are 0.
					if (index < longPeriod - 1) {
						if (settingIndicators[0].PriceSeriesSource.Count - 1 < index) {
							settingIndicators[0].PriceSeriesSource.Add(0.0);
						}
					} else if (settingIndicators[0].PriceSeriesSource.Count - 1 < index) {
						settingIndicators[0].PriceSeriesSource.Add(value);
					} else {
						settingIndicators[0].PriceSeriesSource[index] = value;
					}
					if (index + 1 == seriesPrice.CloseSeries.Count) {
						break;
					}
				}
			}
		}

		/// <summary>
		/// Restores settings and lines from the serialized entries. The working lists are not read,
		/// so they start empty and the next Calculation rebuilds them.
		/// </summary>
		public IndiChaikinOscillator(SerializationInfo info, StreamingContext context) {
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
