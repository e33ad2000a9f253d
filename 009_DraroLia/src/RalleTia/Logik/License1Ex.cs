/*
 * Helpers that turn a hex string into text and map a plan name onto an EnumPlans value.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using BelbeNor;

namespace RalleTia.Logik
{
	public static class License1Ex
	{
		static License1Ex()
		{
		}

		private static string HexToString(string hex)
		{
			StringBuilder stringBuilder = new StringBuilder();
			// Reads two hex digits at a time as one character code; with an odd length the last
			// digit is dropped, so five digits give two characters.
			for (int i = 0; i <= hex.Length - 2; i += 2)
			{
				stringBuilder.Append(Convert.ToString(Convert.ToChar(int.Parse(hex.Substring(i, 2), NumberStyles.HexNumber))));
			}

			return stringBuilder.ToString();
		}

		/// <summary>
		/// Matching ignores case, so "trial" and "TRIAL" both give Trial. Any other name falls back
		/// to Demo, and a null tarif throws on ToUpper.
		/// </summary>
		private static EnumPlans GetPlan(string tarif)
		{
			if (tarif.ToUpper() == EnumPlans.Optimum.ToString().ToUpper())
			{
				return EnumPlans.Optimum;
			}

			if (tarif.ToUpper() == EnumPlans.Dynamic.ToString().ToUpper())
			{
				return EnumPlans.Dynamic;
			}

			if (tarif.ToUpper() == EnumPlans.Standart.ToString().ToUpper())
			{
				return EnumPlans.Standart;
			}

			if (tarif.ToUpper() == EnumPlans.Manual.ToString().ToUpper())
			{
				return EnumPlans.Manual;
			}

			if (tarif.ToUpper() == EnumPlans.Limited.ToString().ToUpper())
			{
				return EnumPlans.Limited;
			}

			if (tarif.ToUpper() == EnumPlans.Trial.ToString().ToUpper())
			{
				return EnumPlans.Trial;
			}

			if (tarif.ToUpper() == EnumPlans.Debug.ToString().ToUpper())
			{
				return EnumPlans.Debug;
			}

			return EnumPlans.Demo;
		}
	}
}
