/*
 * Holds the settings of an indicator and its lines, persists them through ISerializable and XML,
 * and carries per-line calculation state. SettingIndicators groups SettingLines, and each
 * SettingLines holds display and calculation choices plus a list of SettingLineParam parameters.
 * The keys each GetObjectData writes are read back by name in the matching SerializationInfo
 * constructor, so a key renamed in one must be renamed in the other. Members excluded from XML
 * hold working data: the output series filled by ParamIndicators and the mapping from bars to
 * candles of a compressed time frame.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using ScriptSolution.Model.Interfaces;
using BelbeNor;
using BelbeNor.BaseClass;
using TimeFrameTransformModel = BelbeNor.Models.TimeFrameTransformModel;
using static ScriptSolution.Indicators.ParamIndicators;

namespace ScriptSolution.Indicators
{
	[Serializable]
	public class SettingIndicators : ISerializable
	{
		private List<SettingLines> _lineIndicators { get; set; }

		/// <summary>
		/// The lazy getter never returns null; assigning null only makes the next read create an
		/// empty list.
		/// </summary>
		public List<SettingLines> LinesIndicators
		{
			get => _lineIndicators ?? (_lineIndicators = new List<SettingLines>());
			set => _lineIndicators = value;
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
		}
	}

	[Serializable]
	public class SettingLineParam : ISerializable
	{
		public string NameControl { get; set; }
		public string Name { get; set; }
		public double Value { get; set; }
		public double Min { get; set; }
		public double Max { get; set; }
		public double Step { get; set; }

		public string ValueString { get; set; }

		public List<string> ListString { get; set; }

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("NameControl", NameControl);
			info.AddValue("Name", Name);
			info.AddValue("Value", Value);
			info.AddValue("Min", Min);
			info.AddValue("Max", Max);
			info.AddValue("Step", Step);
			info.AddValue("ValueString", ValueString);
			info.AddValue("ListString", ListString);
		}

		public SettingLineParam()
		{

		}

		/// <summary>
		/// Scalars are copied, but ListString is assigned, so both instances share one list and a
		/// change to it shows in both.
		/// </summary>
		public SettingLineParam(SettingLineParam line)
		{
			NameControl = line.NameControl;
			Name = line.Name;
			ValueString = line.ValueString;
			Value = line.Value;
			Min = line.Min;
			Max = line.Max;
			Step = line.Step;
			ListString = line.ListString;
		}

		/// <summary>
		/// Reads the same eight keys that GetObjectData writes; SerializationInfo throws if a key
		/// is missing, so data saved without one of them cannot be loaded.
		/// </summary>
		public SettingLineParam(SerializationInfo info, StreamingContext context)
		{
			NameControl = info.GetString("NameControl");
			Name = info.GetString("Name");
			ValueString = info.GetString("ValueString");
			Value = info.GetDouble("Value");

			Min = info.GetDouble("Min");
			Max = info.GetDouble("Max");
			Step = info.GetDouble("Step");
			ListString = (List<string>)info.GetValue("ListString", typeof(List<string>));
		}
	}

	[Serializable]
	public class SettingLines : ISerializable
	{
		private List<SettingLineParam> _lineParam;
		public int Width { get; set; }
		public EnumChartVisible Visible { get; set; }
		public bool IsUseColorForHisogram { get; set; }

		/// <summary>
		/// ColorLine is skipped by XML serialization, GetObjectData and the copy constructor;
		/// ArgbLine is what those carry instead.
		/// </summary>
		[XmlIgnore] public Color ColorLine { get; set; }

		public int ArgbLine { get; set; }
		public EnumTypeLine TypeLine { get; set; }
		public string NameLine { get; set; }
		public int DeepDraw { get; set; }
		public string NameLineForControl { get; set; }
		public EnumPriceSeries TypePriceSeries { get; set; }
		public bool IsTypePriceSeries { get; set; }
		public EnumMethodCalcultaion MethodCalculation { get; set; }
		public bool IsMethodCalculation { get; set; }

		public List<SettingLineParam> LineParam
		{
			get => _lineParam ?? (_lineParam = new List<SettingLineParam>());
			set => _lineParam = value;
		}

		public bool IsShift { get; set; }
		public int Shift { get; set; }

		#region Fot_calculation

		[XmlIgnore]
		internal IFinInfoInstrument FinInfo { get; set; }

		private List<double> _priceSeriesSource;
		[XmlIgnore]
		public List<double> PriceSeriesSource
		{
			// This is the output list that ParamIndicators.CalculationMa fills and resumes from.
			// It is created lazily, and only internal code can replace it.
			get => _priceSeriesSource ?? (_priceSeriesSource = new List<double>());
			internal set => _priceSeriesSource = value;
		}

		[XmlIgnore]
		public int LastIndexDecompressSeries { get; set; }

		private List<double> _priceSeriesDecompress;

		[XmlIgnore]
		public List<double> PriceSeriesDecompress
		{
			get => _priceSeriesDecompress ?? (_priceSeriesDecompress = new List<double>());
			set => _priceSeriesDecompress = value;
		}

		private List<int> _prevCandleDecomperss;

		[XmlIgnore]
		public List<int> PrevCandleDecomperss
		{
			get => _prevCandleDecomperss ?? (_prevCandleDecomperss = new List<int>());
			set => _prevCandleDecomperss = value;
		}

		/// <summary>
		/// Without decompression data, returns bar - 1 + shift when bar + shift is a valid candle;
		/// bar 10, shift 0 with 100 candles gives 9, and bar 0 gives -1. Otherwise bar is mapped
		/// through CandlesDecompress.NumberCandle to an index, and PrevCandleDecomperss[index +
		/// shift] is returned when in range, or -1 when not.
		/// </summary>
		public int GetPrevNumbeCandleDecompress(int bar, int shift)
		{
			try
			{
				if (PrevCandleDecomperss.Count == 0)
				{
					if (bar + shift < 0 || FinInfo.Candles.CandleCount - 1 < bar + shift)
					{
						return -1;
					}

					return bar - 1 + shift;
				}

				// Both as casts yield null when FinInfo or CandlesDecompress is another type; the
				// resulting exception is caught, and the method then returns 0, not -1.
				var candles = (FinInfo as Data.FinInfoInstrument).CandlesDecompress as TimeFrameTransformModel.CandlesSeries;
				if (bar < 0 || candles.NumberCandle.Count - 1 < bar)
				{
					return -1;
				}

				var index = candles.NumberCandle[bar];
				if (PrevCandleDecomperss.Count - 1 < index + shift || index + shift < 0)
				{
					return -1;
				}

				return PrevCandleDecomperss[index + shift];
			}
			catch (Exception)
			{

			}

			return 0;
		}

		/// <summary>
		/// Same first branch as GetPrevNumbeCandleDecompress. With decompression data it returns
		/// NumberCandle[bar] + shift itself, checked only for being nonnegative; any exception
		/// gives -1.
		/// </summary>
		public int GetNumberCandleBigFrameCompress(int bar, int shift = 0)
		{
			try
			{
				if (PrevCandleDecomperss.Count == 0)
				{
					if (bar + shift < 0 || FinInfo.Candles.CandleCount - 1 < bar + shift)
					{
						return -1;
					}

					return bar - 1 + shift;
				}

				var candles = (FinInfo as Data.FinInfoInstrument).CandlesDecompress as TimeFrameTransformModel.CandlesSeries;
				if (bar < 0 || candles.NumberCandle.Count - 1 < bar)
				{
					return -1;
				}

				var index = candles.NumberCandle[bar];
				if (index < 0 || index + shift < 0)
				{
					return -1;
				}

				return index + shift;
			}
			catch (Exception)
			{

			}

			return -1;
		}

		private List<double> _priceSeries;

		[XmlIgnore]
		public List<double> PriceSeries
		{
			get => _priceSeries ?? (_priceSeries = new List<double>());
			set => _priceSeries = value;
		}

		private long _lastIndex;

		public long LastIndex
		{
			get => _lastIndex;
			set => _lastIndex = value;
		}


		#endregion

		#region Methods

		/// <summary>
		/// Writes 14 keys. DeepDraw, ColorLine and all calculation state are not persisted, so they
		/// take default values after loading.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Width", Width);
			info.AddValue("IsUseColorForHisogram", IsUseColorForHisogram);
			info.AddValue("LineParam", LineParam);
			info.AddValue("TypeLine", TypeLine);
			info.AddValue("Shift", Shift);
			info.AddValue("IsShift", IsShift);
			info.AddValue("NameLine", NameLine);
			info.AddValue("ArgbLine", (ArgbLine));
			info.AddValue("NameLineForControl", NameLineForControl);
			info.AddValue("TypePriceSeries", TypePriceSeries);
			info.AddValue("IsTypePriceSeries", IsTypePriceSeries);
			info.AddValue("MethodCalculation", MethodCalculation);
			info.AddValue("IsMethodCalculation", IsMethodCalculation);
			info.AddValue("Visible", Visible);
		}

		public SettingLines()
		{
		}

		/// <summary>
		/// LineParam is copied deeply through SettingLineParam's copy constructor. DeepDraw,
		/// ColorLine, FinInfo and the working series are not copied, so the copy starts with empty
		/// series.
		/// </summary>
		public SettingLines(SettingLines lines)
		{
			Width = lines.Width;
			IsUseColorForHisogram = lines.IsUseColorForHisogram;
			for (var i = 0; i < lines.LineParam.Count; i++)
			{
				LineParam.Add(new SettingLineParam(lines.LineParam[i]));
			}

			TypeLine = lines.TypeLine;
			TypePriceSeries = lines.TypePriceSeries;
			MethodCalculation = lines.MethodCalculation;
			Visible = lines.Visible;
			Shift = lines.Shift;
			IsShift = lines.IsShift;
			ArgbLine = lines.ArgbLine;
			IsTypePriceSeries = lines.IsTypePriceSeries;
			IsMethodCalculation = lines.IsMethodCalculation;
			NameLine = lines.NameLine;
			NameLineForControl = lines.NameLineForControl;
		}

		/// <summary>
		/// Values are looked up by key name, so their order need not match GetObjectData.
		/// </summary>
		public SettingLines(SerializationInfo info, StreamingContext context)
		{

			Width = info.GetInt32("Width");
			IsUseColorForHisogram = info.GetBoolean("IsUseColorForHisogram");
			LineParam = (List<SettingLineParam>)info.GetValue("LineParam", typeof(List<SettingLineParam>));
			TypeLine = (EnumTypeLine)info.GetValue("TypeLine", typeof(EnumTypeLine));
			TypePriceSeries = (EnumPriceSeries)info.GetValue("TypePriceSeries", typeof(EnumPriceSeries));
			MethodCalculation = (EnumMethodCalcultaion)info.GetValue("MethodCalculation", typeof(EnumMethodCalcultaion)); ;
			Visible = (EnumChartVisible)info.GetValue("Visible", typeof(EnumChartVisible));
			Shift = info.GetInt32("Shift");
			ArgbLine = info.GetInt32("ArgbLine");
			IsShift = info.GetBoolean("IsShift");
			IsTypePriceSeries = info.GetBoolean("IsTypePriceSeries");
			IsMethodCalculation = info.GetBoolean("IsMethodCalculation");
			NameLine = info.GetString("NameLine");
			NameLineForControl = info.GetString("NameLineForControl");
		}

		/// <summary>
		/// Empties the lists in place and resets LastIndexDecompressSeries; LastIndex is left
		/// unchanged. With PriceSeriesSource empty, the next ParamIndicators average finds no
		/// stored output, AddShift returns 0, and the series is rebuilt from bar 0.
		/// </summary>
		public void ClearSeries()
		{
			PriceSeries.Clear();
			PriceSeriesDecompress.Clear();
			PriceSeriesSource.Clear();
			PrevCandleDecomperss.Clear();

			LastIndexDecompressSeries = 0;
		}

		#endregion
	}
}
