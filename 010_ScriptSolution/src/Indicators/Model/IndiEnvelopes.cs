/*
 * Draws percentage bands around a moving average. The first line holds the average of the chosen
 * price series, and the second and third lines hold it raised and lowered by a coefficient in
 * percent. Init must add the lines in that order, because Calculation reaches the bands as
 * settingIndicators[1] and [2]. SetNameLine, by contrast, finds them by NameLineForControl to
 * relabel them.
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
	public class IndiEnvelopes : AbstractIndicators, ISerializable
	{
		/// <summary>
		/// NameControl key of the coefficient parameter and NameLineForControl keys of the two band
		/// lines.
		/// </summary>
		private string _nameKoef = "Koefficient";
		private string _nameUpperEnvelopes = "UpperEnvelopes";
		private string _nameLowerEnvelopes = "LowerEnvelopes";

		public IndiEnvelopes() : 
			base() {
		}

		public override void SetNameLine() {
			foreach (SettingLines a in LinesIndicators) {
				ChangeNameLineParam(a.LineParam);
				if (a.NameLineForControl == _nameUpperEnvelopes) {
					a.NameLine = LanguageModel.GetString(LanguageIndiKeys.EnvolopesUp);
				}
				if (a.NameLineForControl == _nameLowerEnvelopes) {
					a.NameLine = LanguageModel.GetString(LanguageIndiKeys.EnvolopesDown);
				}
			}
		}

		private void ChangeNameLineParam(List<SettingLineParam> lineParam) {
			foreach (SettingLineParam a in lineParam) {
				if (a.NameControl == Cfg.LineParamIndiEnum.Period.ToString()) {
					a.Name = LanguageModel.GetString(LanguageIndiKeys.Period);
				}
				if (a.NameControl == _nameKoef) {
					a.Name = LanguageModel.GetString(LanguageIndiKeys.EnvolopesCoef);
				}
			}
		}

		/// <summary>
		/// Defaults are period 20 and coefficient 2 on a simple average of close prices. The bands
		/// copy the main line's color and have no parameters of their own.
		/// </summary>
		public override void Init() {
			Name = "Envelopes: " + AddName;
			TimeFramePeriod = 1;
			var line = new SettingLines {
				TypeLine = EnumTypeLine.Line,
				ArgbLine = Color.CornflowerBlue.ToArgb(),
				TypePriceSeries = ParamIndicators.EnumPriceSeries.Close,
				MethodCalculation = ParamIndicators.EnumMethodCalcultaion.Simple,
				Width = 2,
				Shift = 0,
				IsTypePriceSeries = true,
				IsMethodCalculation = true,
				NameLineForControl = "Envelopes"
			};
			line.LineParam.Add(new SettingLineParam {
				NameControl = Cfg.LineParamIndiEnum.Period.ToString(),
				Name = LanguageModel.GetString(LanguageIndiKeys.Period),
				Value = 20
			});
			line.LineParam.Add(new SettingLineParam {
				NameControl = _nameKoef,
				Name = LanguageModel.GetString(LanguageIndiKeys.EnvolopesCoef),
				Value = 2
			});
			LinesIndicators.Add(line);
			SettingLines upperLine = new SettingLines {
				NameLine = LanguageModel.GetString(LanguageIndiKeys.EnvolopesUp),
				NameLineForControl = _nameUpperEnvelopes,
				ArgbLine = line.ArgbLine,
				TypeLine = EnumTypeLine.Line,
				Width = 1,
				Shift = 0,
				IsShift = false,
				IsTypePriceSeries = false,
				IsMethodCalculation = false
			};
			LinesIndicators.Add(upperLine);
			SettingLines lowerLine = new SettingLines {
				NameLine = LanguageModel.GetString(LanguageIndiKeys.EnvolopesDown),
				NameLineForControl = _nameLowerEnvelopes,
				ArgbLine = line.ArgbLine,
				TypeLine = EnumTypeLine.Line,
				Width = 1,
				Shift = 0,
				IsShift = false,
				IsTypePriceSeries = false,
				IsMethodCalculation = false
			};
			LinesIndicators.Add(lowerLine);
		}

		public override void Calculation(ICandlesSeries seriesPrice, List<SettingLines> settingIndicators) {
			if (settingIndicators == null) {
				settingIndicators = LinesIndicators;
			}
			SettingLines settingLines = settingIndicators[0];
			// The loop below takes the main line's PriceSeriesSource as the band centre after
			// ParamIndicators.CalculationMa has run on it.
			List<double> seriesFromTypeSeries = ParamIndicators.GetSeriesFromTypeSeries(seriesPrice, settingLines.TypePriceSeries);
			ParamIndicators.CalculationMa(settingLines, Convert.ToInt32(settingLines.LineParam[0].Value), seriesFromTypeSeries);
			int period = Convert.ToInt32(settingLines.LineParam[0].Value);
			// The start index comes from ParamIndicators.AddShift over the upper band with the
			// main line's Shift. The lower band is kept the same length as the upper, because only
			// the upper band's count decides between append and overwrite.
			int startIndex = ParamIndicators.AddShift(period, settingIndicators[1].PriceSeriesSource, settingLines.Shift);
			// Any exception inside the loop is swallowed, leaving the bands with whatever was
			// written before it.
			try {
				for (int i = startIndex; i < settingLines.PriceSeriesSource.Count; i++) {
					// Example: a centre of 100 and a coefficient of 2 give 100 × 1.02 = 102 and
					// 100 × 0.98 = 98.
					if (i >= period - 1) {
						if (settingIndicators[1].PriceSeriesSource.Count - 1 < i) {
							settingIndicators[1].PriceSeriesSource.Add(settingLines.PriceSeriesSource[i] * (1.0 + settingLines.LineParam[1].Value / 100.0));
							settingIndicators[2].PriceSeriesSource.Add(settingLines.PriceSeriesSource[i] * (1.0 - settingLines.LineParam[1].Value / 100.0));
						} else {
							settingIndicators[1].PriceSeriesSource[i] = settingLines.PriceSeriesSource[i] * (1.0 + settingLines.LineParam[1].Value / 100.0);
							settingIndicators[2].PriceSeriesSource[i] = settingLines.PriceSeriesSource[i] * (1.0 - settingLines.LineParam[1].Value / 100.0);
						}
					} else if (i > settingIndicators[1].PriceSeriesSource.Count - 1) {
						settingIndicators[1].PriceSeriesSource.Add(0.0);
						settingIndicators[2].PriceSeriesSource.Add(0.0);
					}
				}
			} catch {
			}
		}

		/// <summary>
		/// Restores settings and all three lines from the serialized entries.
		/// </summary>
		public IndiEnvelopes(SerializationInfo info, StreamingContext context) {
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
