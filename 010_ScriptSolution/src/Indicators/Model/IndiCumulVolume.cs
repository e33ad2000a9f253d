/*
 * Builds a cumulative buy-minus-sell volume line. Each bar contributes VolBuy minus VolSell, which
 * is added to the previous bar's total. The Type parameter chooses whether the total runs over the
 * whole series or restarts at each new day, week or month. No working lists are kept; the running
 * total lives in each line's own PriceSeriesSource.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.BaseClass;

namespace ScriptSolution.Indicators.Model
{
	[Serializable]
	public class IndiCumulVolume : AbstractIndicators, ISerializable
	{
		/// <summary>
		/// NameControl key of the Type parameter, whose ValueString selects one of the four listed
		/// accumulation modes.
		/// </summary>
		private string _nameType = "Type";

		public IndiCumulVolume() : 
			base() {
		}

		public override void SetNameLine() {
			foreach (SettingLines a in LinesIndicators) {
				ChangeNameLineParam(a.LineParam);
			}
		}

		private void ChangeNameLineParam(List<SettingLineParam> lineParam) {
			foreach (SettingLineParam a in lineParam) {
				if (a.NameControl == _nameType) {
					a.Name = LanguageModel.GetString(LanguageIndiKeys.CumulVolType);
				}
			}
		}

		public override void Init() {
			Name = "Cumulate Volume: " + AddName;
			TimeFramePeriod = 1;
			var line = new SettingLines {
				TypeLine = EnumTypeLine.Line,
				Width = 2,
				IsUseColorForHisogram = true,
				ArgbLine = Color.RoyalBlue.ToArgb(),
				NameLineForControl = "CumulVolume"
			};
			line.LineParam.Add(new SettingLineParam {
				Name = LanguageModel.GetString(LanguageIndiKeys.CumulVolType),
				NameControl = _nameType,
				ValueString = "All",
				ListString = new List<string>
				{
					"All",
					"Daily",
					"Weekly",
					"Monthly"
				}
			});
			LinesIndicators.Add(line);
		}

		public override void Calculation(ICandlesSeries seriesPrice, List<SettingLines> settingIndicators) {
			if (settingIndicators == null) {
				settingIndicators = LinesIndicators;
			}
			foreach (SettingLines a in settingIndicators) {
				// Resumes at the last stored bar and rebuilds it. With 5 stored values the loop
				// starts at index 4, overwrites it, and appends from index 5.
				int startIndex = a.PriceSeriesSource.Count - 1;
				if (startIndex < 0) {
					startIndex = 0;
				}
				for (int i = startIndex; i < seriesPrice.VolBuy.Count; i++) {
					// The raw delta is written first and the previous total is added afterwards,
					// so recomputing a bar never counts its own earlier total twice.
					if (a.PriceSeriesSource.Count - 1 == i) {
						a.PriceSeriesSource[i] = seriesPrice.VolBuy[i] - seriesPrice.VolSell[i];
					} else {
						a.PriceSeriesSource.Add(seriesPrice.VolBuy[i] - seriesPrice.VolSell[i]);
					}
					if (i > 0) {
						// The addition runs when the mode is All, or when the mode is Daily,
						// Weekly or Monthly and the bar shares its date, week number or Month with
						// the previous bar. Otherwise continue keeps the raw delta, which starts a
						// new total. Example, Daily: deltas 5 and 3 on one day give 5 and 8, then
						// −2 on the next day gives −2.
						if (!(a.LineParam[0].ValueString == "All")) {
							if (!(a.LineParam[0].ValueString == "Daily") || !(seriesPrice.DateTimeCandle[i].Date == seriesPrice.DateTimeCandle[i - 1].Date)) {
								// Weeks are numbered by the current culture's calendar, with weeks
								// starting on Monday and week 1 holding the first day of the year.
								if (a.LineParam[0].ValueString != "Weekly" || CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(seriesPrice.DateTimeCandle[i].Date, CalendarWeekRule.FirstDay, DayOfWeek.Monday) != CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(seriesPrice.DateTimeCandle[i - 1].Date, CalendarWeekRule.FirstDay, DayOfWeek.Monday)) {
									if (!(a.LineParam[0].ValueString == "Monthly")) {
										continue;
									}
									if (seriesPrice.DateTimeCandle[i].Month != seriesPrice.DateTimeCandle[i - 1].Month) {
										continue;
									}
								}
							}
						}
						a.PriceSeriesSource[i] = a.PriceSeriesSource[i] + a.PriceSeriesSource[i - 1];
					}
				}
			}
		}

		public IndiCumulVolume(SerializationInfo info, StreamingContext context) {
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
