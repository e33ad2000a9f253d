/*
 * Computes moving averages, rolling maxima and minima, and element-wise arithmetic over price
 * series. Results go into a caller-owned output list that is kept between calls. Execute picks a
 * candle series from the line settings, and CalculationMa sends it to Sma, Ema, Smma, Lwma or
 * Vwma. Each of these first asks AddShift where to resume, given what the output already holds,
 * then walks forward and hands each value to SetValue, which decides whether to append, overwrite
 * or stop. Because the output is reused, later calls only refresh its tail and append new bars.
 * The arithmetic helpers follow the same incremental pattern, resuming two entries before the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelbeNor;
using ScriptSolution.Model.Interfaces;
using BelbeNor.BaseClass;
using BelbeNor.Models;

namespace ScriptSolution.Indicators
{
	public class ParamIndicators
	{
		/// <summary>
		/// Averaging methods a line can select; only the first five have a branch in the settings
		/// overload of CalculationMa, so Average, Decimal and Log produce no output there.
		/// </summary>
		public enum EnumMethodCalcultaion
		{
			Simple,
			Exponential,
			Smoothed,
			LinearWeighted,
			VolumeWeighted,
			Average,
			Decimal,
			Log
		}

		/// <summary>
		/// Lists five of the eight methods, leaving out Average, Decimal and Log, which matches the
		/// set the settings overload of CalculationMa can compute.
		/// </summary>
		public static List<EnumMethodCalcultaion> EnumMethodCalcultaionList = new List<EnumMethodCalcultaion>
		{
			EnumMethodCalcultaion.Simple,
			EnumMethodCalcultaion.Exponential,
			EnumMethodCalcultaion.Smoothed,
			EnumMethodCalcultaion.LinearWeighted,
			EnumMethodCalcultaion.VolumeWeighted
		};

		public enum EnumPriceSeries
		{
			Close,
			Open,
			High,
			Low,
			Median,
			Typical,
		}

		public static List<EnumPriceSeries> EnumPriceSeriesList = new List<EnumPriceSeries>()
		{
			EnumPriceSeries.Close,
			EnumPriceSeries.Open,
			EnumPriceSeries.High,
			EnumPriceSeries.Low,
			EnumPriceSeries.Median,
			EnumPriceSeries.Typical,
		};

		/// <summary>
		/// Selects the price series named by the settings and averages it into
		/// settingIndicators.PriceSeriesSource. The candle volume is passed along because only the
		/// VolumeWeighted branch reads it.
		/// </summary>
		public static void Execute(ICandlesSeries seriesPrice, SettingLines settingIndicators, int period)
		{
			var series = GetSeriesFromTypeSeries(seriesPrice, settingIndicators);
			CalculationMa(settingIndicators, period, series, seriesPrice.Volume);
		}

		/// <summary>
		/// Returns whatever list the matching candle property yields; a value outside the six kinds
		/// fails every test and yields a new empty list.
		/// </summary>
		public static List<double> GetSeriesFromTypeSeries(ICandlesSeries seriesPrice, SettingLines settingIndicators)
		{
			var series = new List<double>();
			if (settingIndicators.TypePriceSeries == EnumPriceSeries.Close)
			{
				series = seriesPrice.CloseSeries;
			}

			if (settingIndicators.TypePriceSeries == EnumPriceSeries.High)
			{
				series = seriesPrice.HighSeries;
			}

			if (settingIndicators.TypePriceSeries == EnumPriceSeries.Low)
			{
				series = seriesPrice.LowSeries;
			}

			if (settingIndicators.TypePriceSeries == EnumPriceSeries.Open)
			{
				series = seriesPrice.OpenSeries;
			}

			if (settingIndicators.TypePriceSeries == EnumPriceSeries.Median)
			{
				series = seriesPrice.MedianSeries;
			}

			if (settingIndicators.TypePriceSeries == EnumPriceSeries.Typical)
			{
				series = seriesPrice.TypicalSeries;
			}
			return series;
		}

		/// <summary>
		/// Same selection as the settings overload, keyed by the enum value directly.
		/// </summary>
		public static List<double> GetSeriesFromTypeSeries(ICandlesSeries seriesPrice, EnumPriceSeries settingIndicators)
		{
			var series = new List<double>();
			if (settingIndicators == EnumPriceSeries.Close)
			{
				series = seriesPrice.CloseSeries;
			}

			if (settingIndicators == EnumPriceSeries.High)
			{
				series = seriesPrice.HighSeries;
			}

			if (settingIndicators == EnumPriceSeries.Low)
			{
				series = seriesPrice.LowSeries;
			}

			if (settingIndicators == EnumPriceSeries.Open)
			{
				series = seriesPrice.OpenSeries;
			}

			if (settingIndicators == EnumPriceSeries.Median)
			{
				series = seriesPrice.MedianSeries;
			}

			if (settingIndicators == EnumPriceSeries.Typical)
			{
				series = seriesPrice.TypicalSeries;
			}
			return series;
		}

		/// <summary>
		/// The output is settingIndicators.PriceSeriesSource, which keeps earlier results between
		/// calls; a method without a branch here leaves it untouched.
		/// </summary>
		public static void CalculationMa(SettingLines settingIndicators, int period, List<double> series,
			List<double> volume = null)
		{
			if (settingIndicators.MethodCalculation == EnumMethodCalcultaion.Simple)
			{
				Sma(series, period, settingIndicators.PriceSeriesSource, settingIndicators.Shift);
			}

			if (settingIndicators.MethodCalculation == EnumMethodCalcultaion.Smoothed)
			{
				Smma(series, period, settingIndicators.PriceSeriesSource, settingIndicators.Shift);
			}

			if (settingIndicators.MethodCalculation == EnumMethodCalcultaion.Exponential)
			{
				Ema(series, period, settingIndicators.PriceSeriesSource, settingIndicators.Shift);
			}

			if (settingIndicators.MethodCalculation == EnumMethodCalcultaion.LinearWeighted)
			{
				Lwma(series, period, settingIndicators.PriceSeriesSource, settingIndicators.Shift);
			}

			if (settingIndicators.MethodCalculation == EnumMethodCalcultaion.VolumeWeighted)
			{
				Vwma(series, period, settingIndicators.PriceSeriesSource, settingIndicators.Shift, volume);
			}
		}

		/// <summary>
		/// Handles only Simple, Smoothed and Exponential; any other method writes nothing into
		/// currentSeries.
		/// </summary>
		public static void CalculationMa(EnumMethodCalcultaion method, List<double> array, int period,
			List<double> currentSeries, int shift)
		{
			if (method == EnumMethodCalcultaion.Simple)
			{
				Sma(array, period, currentSeries, shift);
			}

			if (method == EnumMethodCalcultaion.Smoothed)
			{
				Smma(array, period, currentSeries, shift);
			}

			if (method == EnumMethodCalcultaion.Exponential)
			{
				Ema(array, period, currentSeries, shift);
			}
		}

		/// <summary>
		/// Stores the value for bar i in currentSeries and returns true when the caller should
		/// stop. A bar is appended once i reaches Count - shift. With shift 0, entries already
		/// present are overwritten only for the last two input bars, so older results stay as first
		/// computed. With shift above 0 nothing is overwritten, bar i lands at position i + shift,
		/// and the loop stops once the output is as long as the input, so the last shift bars get
		/// no value.
		/// </summary>
		public static bool SetValue(IList<double> array, List<double> currentSeries, int shift, int i, double value)
		{
			// Example with shift 2 and five inputs, after AddShift padded [0,0]: i=0 appends
			// (Count 3), i=1 appends (4), i=2 appends (5), and the final check ends the loop.
			if (i >= currentSeries.Count - shift)
			{
				currentSeries.Add(value);
			}

			// Right after an append with shift 0 this rewrites the same value; it matters when
			// bars Count-2 and Count-1 are recomputed on a later call.
			if (i >= array.Count - 2 - shift && shift == 0)
			{
				currentSeries[i + shift] = value;
			}

			if (currentSeries.Count == array.Count && shift != 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns the input index to resume from. If the output holds fewer than period + shift
		/// entries, it is padded with zeros up to shift entries and calculation restarts at 0.
		/// Otherwise it rewinds period + shift + 1 bars, so the running window is full again before
		/// SetValue reaches the last two bars. Example: period 3, shift 0, 10 outputs gives 10 - 3
		/// - 0 = 7, then 6, so i runs 6..9 and bar 8 sees inputs 6, 7 and 8.
		/// </summary>
		public static int AddShift(int period, List<double> currentSeries, int shift)
		{
			var startIndex = 0;
			if (currentSeries.Count < period + shift)
			{
				startIndex = 0;
				// This zero padding is what places bar 0's value at position shift.
				while (currentSeries.Count < shift)
				{
					currentSeries.Add(0);
				}
			}
			else
			{
				startIndex = currentSeries.Count - period - shift;
			}

			if (startIndex > 0)
			{
				startIndex = startIndex - 1;
			}

			return startIndex;
		}

		/// <summary>
		/// Rolling simple average where sum tracks the queued inputs, at most period of them. It
		/// always divides by period, so warm-up values from bar 0 are partial sums over period; for
		/// example, period 4 with first price 8 gives 2.
		/// </summary>
		public static void Sma(IList<double> array, int period, List<double> currentSeries, int shift)
		{
			var queue = new Queue<double>();
			double sum = 0;
			if (currentSeries != null)
			{
				var startIndex = AddShift(period, currentSeries, shift);

				for (var i = startIndex; i < array.Count; i++)
				{
					queue.Enqueue(array[i]);
					sum += array[i];
					// Once the window exceeds period, the oldest input array[i - period] leaves
					// the sum; only the queue's Count is read.
					if (queue.Count > period)
					{
						sum -= array[i - period];
						queue.Dequeue();
					}

					if (SetValue(array, currentSeries, shift, i, sum / period))
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Вычисление эксоненциального средниго
		/// </summary>
		public static void Ema(IList<double> array, int period, List<double> currentSeries, int shift)
		{
			// The previous output is read from currentSeries[i + shift - 1], which is where
			// SetValue stored bar i - 1.
			if (currentSeries != null)
			{
				var startIndex = AddShift(period, currentSeries, shift);

				for (var i = startIndex; i < array.Count; i++)
				{
					double value;
					if (i >= shift && i > 0)
					{
						// Weights (period - 1) : 2 over period + 1 give smoothing factor 2 /
						// (period + 1). Example: period 3, previous 10, price 14 gives (20 + 28) /
						// 4 = 12. A NaN previous value counts as 0.
						value = (((double.IsNaN(currentSeries[i + shift - 1]) ? 0 : currentSeries[i + shift - 1]) *
								  (Convert.ToDouble(period) - 1)) + (2 * array[i])) / (Convert.ToDouble(period) + 1);
					}
					else
					{
						// Bar 0, and with a shift every bar below shift, seeds the average with
						// its raw price.
						value = array[i];
					}

					if (SetValue(array, currentSeries, shift, i, value))
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Вычисление сглаженного среднего
		/// </summary>
		public static void Smma(IList<double> array, int period, List<double> currentSeries, int shift)
		{
			double sum = 0;
			var queue = new Queue<double>();
			// Any exception inside is discarded, leaving currentSeries with whatever was written
			// before it.
			try
			{
				if (currentSeries != null)
				{
					var startIndex = AddShift(period, currentSeries, shift);

					// When more than period bars precede the resume point, the period bars just
					// before it are loaded so the window sum is complete on the first pass.
					if (startIndex - period > 0)
					{
						for (var i = startIndex - period; i < startIndex; i++)
						{
							sum += array[i];
							queue.Enqueue(array[i]);
						}
					}

					for (var i = startIndex; i < array.Count; i++)
					{
						queue.Enqueue(array[i]);
						double value = 0;

						// During the first period bars the value is the mean of all bars so far,
						// since sum holds bars 0..i-1; prices 2, 4, 6 give 2, 3, 4.
						if (i <= period - 1)
						{
							value = (sum + array[i]) / (i + 1);
						}

						sum += array[i];

						if (queue.Count > period)
						{
							sum -= array[i - period];
							queue.Dequeue();
						}

						// After warm-up: (sum of the previous period inputs - previous output + price)
						// / period; the window sum already holds the price, so the input that left is added back.
						if (i > period - 1)
						{
							value = (sum - currentSeries[i + shift - 1] + array[i - period]) / period;
						}

						if (SetValue(array, currentSeries, shift, i, value))
						{
							break;
						}
					}
				}
			}
			catch
			{
				// ignored
			}
		}

		/// <summary>
		/// Linearly weighted average recomputed per bar: the newest bar weighs period, the next
		/// period - 1, down to 1, divided by the total weight. Example: period 3 with bars 10, 11,
		/// 12 gives (36 + 22 + 10) / 6 ≈ 11.33.
		/// </summary>
		public static void Lwma(IList<double> array, int period, List<double> currentSeries, int shift)
		{
			var queue = new Queue<double>();
			double sum = 0;
			var peroidlw = 0;
			if (currentSeries != null)
			{
				var startIndex = AddShift(period, currentSeries, shift);

				for (var i = startIndex; i < array.Count; i++)
				{
					sum = 0;
					peroidlw = 0;

					// j stays above startIndexForPeriod, so the window is bars i - period + 1 to
					// i; when i - period is negative it is clamped to 0 and the window runs from
					// bar i down to bar 1.
					var startIndexForPeriod = i - period;
					if (startIndexForPeriod < 0)
					{
						startIndexForPeriod = 0;
					}

					var l = period;
					for (var j = i; j > startIndexForPeriod; j--)
					{
						sum += array[j] * l;
						peroidlw += l;

						l--;
					}

					if (SetValue(array, currentSeries, shift, i, sum / peroidlw))
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Same window as Lwma, but each price is weighted by volume[j], so volume needs an entry
		/// for every input index. Example: prices 10 and 20 with volumes 1 and 3 give (10 + 60) / 4
		/// = 17.5.
		/// </summary>
		public static void Vwma(IList<double> array, int period, List<double> currentSeries, int shift,
			List<double> volume)
		{
			var queue = new Queue<double>();
			double sum = 0;
			double peroidlw = 0;
			if (currentSeries != null)
			{
				var startIndex = AddShift(period, currentSeries, shift);

				for (var i = startIndex; i < array.Count; i++)
				{
					sum = 0;
					peroidlw = 0;

					var startIndexForPeriod = i - period;
					if (startIndexForPeriod < 0)
					{
						startIndexForPeriod = 0;
					}

					var l = period;
					for (var j = i; j > startIndexForPeriod; j--)
					{
						sum += array[j] * volume[j];
						peroidlw += volume[j];

						l--;
					}

					if (SetValue(array, currentSeries, shift, i, sum / peroidlw))
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Поиск макисмума в заданном диапазоне
		/// </summary>
		public static void GetMaxValueForPeriod(List<double> array, int period, List<double> currentSeries, int shift)
		{
			// The queue holds the last period inputs and Max scans it for each bar, so each bar
			// costs O(period); near bar 0 fewer values are compared. Exceptions inside are
			// discarded.
			var queue = new Queue<double>();
			try
			{
				if (currentSeries != null)
				{
					var startIndex = AddShift(period, currentSeries, shift);

					for (var i = startIndex; i < array.Count; i++)
					{
						queue.Enqueue(array[i]);
						if (queue.Count > period)
						{
							queue.Dequeue();
						}

						if (SetValue(array, currentSeries, shift, i, queue.Max()))
						{
							break;
						}
					}
				}
			}
			catch
			{
				// ignored
			}
		}

		/// <summary>
		/// Поиск минимума в заданном диапазоне
		/// </summary>
		public static void GetMinValueForPeriod(List<double> array, int period, List<double> currentSeries, int shift)
		{
			// Mirror of GetMaxValueForPeriod using Min, with the same resume point and exception
			// handling.
			var queue = new Queue<double>();
			try
			{
				if (currentSeries != null)
				{
					var startIndex = AddShift(period, currentSeries, shift);

					for (var i = startIndex; i < array.Count; i++)
					{
						queue.Enqueue(array[i]);
						if (queue.Count > period)
						{
							queue.Dequeue();
						}

						if (SetValue(array, currentSeries, shift, i, queue.Min()))
						{
							break;
						}
					}
				}
			}
			catch
			{
				// ignored
			}
		}

		/// <summary>
		/// Element-wise product of two series over the shorter source. Bars below firstValue - 1
		/// hold 0; for example, firstValue 3 zeros bars 0 and 1.
		/// </summary>
		public static void GetIncreaseSeriesWithSeries(List<double> firstSource, List<double> secondSource,
			List<double> currentSeries, int firstValue)
		{
			var count = firstSource.Count;
			if (firstSource.Count > secondSource.Count)
			{
				count = secondSource.Count;
			}

			var start = 0;

			// Resuming two entries before the end recomputes the last two stored bars and appends
			// the rest, keeping currentSeries contiguous.
			if (currentSeries.Count > 1)
			{
				start = currentSeries.Count - 2;
			}

			for (var i = start; i < count; i++)
			{
				// A warm-up bar gets its 0 only when it is appended; an entry it already has is left
				// as it is.
				if (i < firstValue - 1)
				{
					if (currentSeries.Count - 1 < i)
					{
						currentSeries.Add(0);
					}
				}
				else if (currentSeries.Count - 1 < i)
				{
					currentSeries.Add(firstSource[i] * secondSource[i]);
				}
				else
				{
					currentSeries[i] = firstSource[i] * secondSource[i];
				}
			}
		}

		/// <summary>
		/// Scales one series by a constant, using the same resume and warm-up rules as the series
		/// product.
		/// </summary>
		public static void GetIncreaseSeriesWithValue(List<double> firstSource, double value,
			List<double> currentSeries, int firstValue)
		{
			var count = firstSource.Count;

			var start = 0;

			if (currentSeries.Count > 1)
			{
				start = currentSeries.Count - 2;
			}

			for (var i = start; i < count; i++)
			{
				if (i < firstValue - 1)
				{
					if (currentSeries.Count - 1 < i)
					{
						currentSeries.Add(0);
					}
				}
				else if (currentSeries.Count - 1 < i)
				{
					currentSeries.Add(firstSource[i] * value);
				}
				else
				{
					currentSeries[i] = firstSource[i] * value;
				}
			}
		}

		/// <summary>
		/// Divides element-wise over the shorter source. A 0/0 result is NaN and is stored as 0; a
		/// nonzero value over 0 gives infinity, which is kept.
		/// </summary>
		public static void GetDecreaseSeriesWithSeries(List<double> firstSource, List<double> secondSource,
			List<double> currentSeries, int firstValue)
		{
			var count = firstSource.Count;
			if (firstSource.Count > secondSource.Count)
			{
				count = secondSource.Count;
			}

			var start = 0;

			if (currentSeries.Count > 1)
			{
				start = currentSeries.Count - 2;
			}

			for (var i = start; i < count; i++)
			{
				if (i < firstValue - 1)
				{
					if (currentSeries.Count - 1 < i)
					{
						currentSeries.Add(0);
					}
				}
				else
				{
					if (currentSeries.Count - 1 < i)
					{
						currentSeries.Add(firstSource[i] / secondSource[i]);
					}
					else
					{
						currentSeries[i] = firstSource[i] / secondSource[i];
					}

					if (double.IsNaN(currentSeries[i]))
					{
						currentSeries[i] = 0;
					}
				}
			}
		}

		/// <summary>
		/// Divides by a constant. The NaN check also runs on warm-up bars, so with value 0 a zero
		/// entry becomes 0 and any other becomes infinity.
		/// </summary>
		public static void GetDecreaseSeriesWithSeries(List<double> firstSource, double value,
			List<double> currentSeries, int firstValue)
		{
			var count = firstSource.Count;
			var start = 0;

			if (currentSeries.Count > 1)
			{
				start = currentSeries.Count - 2;
			}

			for (var i = start; i < count; i++)
			{
				if (i < firstValue - 1)
				{
					if (currentSeries.Count - 1 < i)
					{
						currentSeries.Add(0);
					}
				}
				else if (currentSeries.Count - 1 < i)
				{
					currentSeries.Add(firstSource[i] / value);
				}
				else
				{
					currentSeries[i] = firstSource[i] / value;
				}

				if (double.IsNaN(currentSeries[i]))
				{
					currentSeries[i] = 0;
				}
			}
		}

		/// <summary>
		/// Subtracts element-wise over the shorter source, rounding to 8 decimals; for example, 0.3
		/// - 0.1 is stored as 0.2 rather than 0.19999999999999998. isAbs takes the absolute value
		/// after rounding.
		/// </summary>
		public static void GetMinusSeriesFromSeries(List<double> firstSource, List<double> secondSource,
			List<double> currentSeries, int firstValue, bool isAbs = false)
		{
			var count = firstSource.Count;
			if (firstSource.Count > secondSource.Count)
			{
				count = secondSource.Count;
			}

			var start = 0;

			if (currentSeries.Count > 1)
			{
				start = currentSeries.Count - 2;
			}

			for (var i = start; i < count; i++)
			{
				if (i < firstValue - 1)
				{
					if (currentSeries.Count - 1 < i)
					{
						currentSeries.Add(0);
					}
				}
				else if (currentSeries.Count - 1 < i)
				{
					if (!isAbs)
					{
						currentSeries.Add(Math.Round(firstSource[i] - secondSource[i], 8));
					}
					else
					{
						currentSeries.Add(Math.Abs(Math.Round(firstSource[i] - secondSource[i], 8)));
					}
				}
				else
				{
					if (!isAbs)
					{
						currentSeries[i] = Math.Round(firstSource[i] - secondSource[i], 8);
					}
					else
					{
						currentSeries[i] = Math.Abs(Math.Round(firstSource[i] - secondSource[i], 8));
					}
				}
			}
		}

		/// <summary>
		/// Subtracts a constant with no rounding, unlike the series version.
		/// </summary>
		public static void GetMinusSeriesFromSeries(List<double> firstSource, double value,
			List<double> currentSeries, int firstValue)
		{
			var count = firstSource.Count;
			var start = 0;

			if (currentSeries.Count > 1)
			{
				start = currentSeries.Count - 2;
			}

			for (var i = start; i < count; i++)
			{
				if (i < firstValue - 1)
				{
					if (currentSeries.Count - 1 < i)
					{
						currentSeries.Add(0);
					}
				}
				else if (currentSeries.Count - 1 < i)
				{
					currentSeries.Add(firstSource[i] - value);
				}
				else
				{
					currentSeries[i] = firstSource[i] - value;
				}
			}
		}

		/// <summary>
		/// Adds element-wise over the shorter source, rounded to 8 decimals, so 0.1 + 0.2 is stored
		/// as 0.3.
		/// </summary>
		public static void GetSumSeriesFromSeries(List<double> firstSource, List<double> secondSource,
			List<double> currentSeries, int firstValue)
		{
			var count = firstSource.Count;
			if (firstSource.Count > secondSource.Count)
			{
				count = secondSource.Count;
			}

			var start = 0;

			if (currentSeries.Count > 1)
			{
				start = currentSeries.Count - 2;
			}

			for (var i = start; i < count; i++)
			{
				if (i < firstValue - 1)
				{
					if (currentSeries.Count - 1 < i)
					{
						currentSeries.Add(0);
					}
				}
				else if (currentSeries.Count - 1 < i)
				{
					currentSeries.Add(Math.Round(firstSource[i] + secondSource[i], 8));
				}
				else
				{
					currentSeries[i] = Math.Round(firstSource[i] + secondSource[i], 8);
				}
			}
		}

		/// <summary>
		/// Adds a constant with no rounding; the resume and warm-up rules match the other helpers.
		/// </summary>
		public static void GetSumSeriesFromSeries(List<double> firstSource, double value,
			List<double> currentSeries, int firstValue)
		{
			var count = firstSource.Count;
			var start = 0;

			if (currentSeries.Count > 1)
			{
				start = currentSeries.Count - 2;
			}

			for (var i = start; i < count; i++)
			{
				if (i < firstValue - 1)
				{
					if (currentSeries.Count - 1 < i)
					{
						currentSeries.Add(0);
					}
				}
				else if (currentSeries.Count - 1 < i)
				{
					currentSeries.Add(firstSource[i] + value);
				}
				else
				{
					currentSeries[i] = firstSource[i] + value;
				}
			}
		}
	}
}
