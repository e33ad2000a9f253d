/*
 * Computes a DI+ line. For each bar the upward move is expressed as a percentage of the true range
 * and stored in _sdPlus. That series is smoothed into _maDiPuls by the chosen method and period.
 * The result, rounded to whole numbers, is copied into the first line's PriceSeriesSource. The
 * exponential case uses the local EmaForDiPlus, which rounds every step. Both passes resume at the
 * last stored output index, so repeated calls rebuild the newest bar and append new ones.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using PRIVALIN.Resources;
using ScriptSolution.Config;
using BelbeNor;
using BelbeNor.BaseClass;

namespace ScriptSolution.Indicators.Model
{
	[Serializable]
	public class IndiDiPlus : AbstractIndicators, ISerializable
	{
		private readonly List<double> _sdPlus = new List<double>();
		private readonly List<double> _sdMinus = new List<double>();
		private readonly List<double> _maDiPuls = new List<double>();

		public IndiDiPlus() : 
			base() {
		}

		public override void SetNameLine() {
			foreach (SettingLines a in LinesIndicators) {
				ChangeNameLineParam(a.LineParam);
			}
		}

		private void ChangeNameLineParam(List<SettingLineParam> lineParam) {
			foreach (SettingLineParam a in lineParam) {
				if (a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()) {
					a.Name = LanguageModel.GetString(LanguageIndiKeys.Period);
				}
			}
		}

		public override void Init() {
			Name = "DI+: " + AddName;
			TimeFramePeriod = 1;
			var line = new SettingLines {
				ArgbLine = Color.LimeGreen.ToArgb(),
				Width = 1,
				Shift = 0,
				IsShift = false,
				IsTypePriceSeries = false,
				IsMethodCalculation = true,
				NameLineForControl = "DiPlus"
			};
			line.LineParam.Add(new SettingLineParam {
				NameControl = Cfg.LineParamIndiEnum.Period.ToString(),
				Name = LanguageModel.GetString(LanguageIndiKeys.Period),
				Value = 14
			});
			LinesIndicators.Add(line);
		}

		public override void Clear() {
			_sdPlus.Clear();
			_sdMinus.Clear();
			_maDiPuls.Clear();
		}

		public override void Calculation(ICandlesSeries seriesPrice, List<SettingLines> settingIndicators) {
			if (settingIndicators == null) {
				settingIndicators = LinesIndicators;
			}
			int period = Convert.ToInt32(settingIndicators[0].LineParam.First((SettingLineParam a) => a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()).Value);
			// Starts at the last output index so that bar is recomputed; an empty output starts at
			// 0.
			int startIndex = 0;
			if (settingIndicators[0].PriceSeriesSource.Count > 0 && settingIndicators[0].PriceSeriesSource.Count > 0) {
				startIndex = settingIndicators[0].PriceSeriesSource.Count - 1;
			}
			for (int i = startIndex; i < seriesPrice.CloseSeries.Count; i++) {
				double diPlus = 0.0;
				double diMinus = 0.0;
				if (i > 0) {
					// The true range is the largest of high − low, high − previous close, and
					// previous close − low.
					double trueRange = seriesPrice.HighSeries[i] - seriesPrice.LowSeries[i];
					if (trueRange < seriesPrice.HighSeries[i] - seriesPrice.CloseSeries[i - 1]) {
						trueRange = seriesPrice.HighSeries[i] - seriesPrice.CloseSeries[i - 1];
					}
					if (trueRange < seriesPrice.CloseSeries[i - 1] - seriesPrice.LowSeries[i]) {
						trueRange = seriesPrice.CloseSeries[i - 1] - seriesPrice.LowSeries[i];
					}
					// Example: high 12 after 11, low 10 after 10, previous close 11. The true
					// range is max(2, 1, 1) = 2, the up move is 1 and the down move is 0, so DI+ =
					// 1 / 2 × 100 = 50.
					double upMove = seriesPrice.HighSeries[i] - seriesPrice.HighSeries[i - 1];
					double downMove = seriesPrice.LowSeries[i - 1] - seriesPrice.LowSeries[i];
					if (trueRange > 0.0) {
						// A bar counts toward DI+ only when its up move is positive and larger
						// than the down move. Equal moves give 0 to both.
						if (upMove > 0.0 && upMove > downMove) {
							diPlus = upMove / trueRange * 100.0;
						} else {
							diPlus = 0.0;
						}
						if (downMove > 0.0 && downMove > upMove) {
							diMinus = downMove / trueRange * 100.0;
						} else {
							diMinus = 0.0;
						}
					} else {
						diPlus = 0.0;
						diMinus = 0.0;
					}
				}
				// The first bar has no previous candle and is stored as 0.
				if (_sdPlus.Count - 1 < i) {
					if (i == 0) {
						_sdPlus.Add(0.0);
						_sdMinus.Add(0.0);
					} else {
						_sdPlus.Add(diPlus);
						_sdMinus.Add(diMinus);
					}
				} else {
					_sdPlus[i] = diPlus;
					_sdMinus[i] = diMinus;
				}
			}
			// Any MethodCalculation other than these three leaves _maDiPuls unchanged.
			if (settingIndicators[0].MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Simple) {
				ParamIndicators.Sma(_sdPlus, period, _maDiPuls, 0);
			}
			if (settingIndicators[0].MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Smoothed) {
				ParamIndicators.Smma(_sdPlus, period, _maDiPuls, 0);
			}
			if (settingIndicators[0].MethodCalculation == ParamIndicators.EnumMethodCalcultaion.Exponential) {
				EmaForDiPlus(_sdPlus, period, _maDiPuls, 0);
			}
			startIndex = 0;
			if (settingIndicators[0].PriceSeriesSource.Count > 0 && settingIndicators[0].PriceSeriesSource.Count > 0) {
				startIndex = settingIndicators[0].PriceSeriesSource.Count - 1;
			}
			for (int i = startIndex; i < _maDiPuls.Count; i++) {
				// Math.Round without a mode rounds halves to the nearest even number, so 2.5
				// becomes 2.
				double val = Math.Round(_maDiPuls[i], 0);
				if (settingIndicators[0].PriceSeriesSource.Count - 1 < i) {
					settingIndicators[0].PriceSeriesSource.Add(val);
				} else {
					settingIndicators[0].PriceSeriesSource[i] = val;
				}
			}
		}

		/// <summary>
		/// Exponential average with weight 2 / (period + 1), rounded half up after each step.
		/// Example, period 14: previous 20 and input 50 give (20 × 13 + 2 × 50) / 15 = 24, while
		/// previous 21 and input 40 give 23.53, which rounds to 24. The first element copies the
		/// input. The start comes from ParamIndicators.AddShift, and the loop stops when
		/// ParamIndicators.SetValue returns true.
		/// </summary>
		private void EmaForDiPlus(IList<double> array, int period, List<double> currentSeries, int shift) {
			if (currentSeries != null) {
				for (int i = ParamIndicators.AddShift(period, currentSeries, shift); i < array.Count; i++) {
					double value = (i <= 0) ? array[i] : ((currentSeries[i - 1] * (Convert.ToDouble(period) - 1.0) + 2.0 * array[i]) / (Convert.ToDouble(period) + 1.0));
					// For the non-negative inputs here, a fraction of 0.5 or more rounds up and
					// anything less is truncated.
					value = ((!(value - Math.Truncate(value) >= 0.5)) ? Math.Truncate(value) : (Math.Truncate(value) + 1.0));
					if (ParamIndicators.SetValue(array, currentSeries, shift, i, value)) {
						break;
					}
				}
			}
		}

		public IndiDiPlus(SerializationInfo info, StreamingContext context) {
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
