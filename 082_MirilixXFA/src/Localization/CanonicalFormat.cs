/*
 * Checks whether a CData string is in canonical date, time, date-time or number form and, when it
 * is, splits it into integer parts through out parameters. Each check runs one precompiled,
 * case-insensitive regex and reads its named groups, parsing digits with XFAUtil.NFI. Any
 * exception thrown while parsing is caught and reported as false. The date-time check splits the
 * text at a T and requires both halves to pass. Outputs are reset first, so any part that is
 * absent reads as 0.
 */
using System;
using System.Text.RegularExpressions;

namespace Mirilix.XFA.Localization
{
	/// <summary>
	/// Contained helpers that are used to check if a acData content is compliant to the canonical format.
	/// This is useful for checking if the scripts are compatible with using Float, Date, DateTime etc...
	/// </summary>
	internal static class CanonicalFormat
	{
		#region Constants

		/// <summary>
		/// A four-digit year, followed by an optional month and an optional day, each with an
		/// optional hyphen before it. Both the hyphenated and the compact forms match, and a year
		/// on its own matches too.
		/// </summary>
		private static readonly Regex DateCanonicalFormatRegex = new Regex (@"^(?<Year>\d{4})((-?(?<Month>0[1-9]|1[0-2]))(-?(?<Day>0[1-9]|[1-2][0-9]|3[0-1])?))?$", RegexOptions.IgnoreCase);
		private static readonly string DateCanonicalFormatRegex_Year_GroupName = "Year";
		private static readonly string DateCanonicalFormatRegex_Month_GroupName = "Month";
		private static readonly string DateCanonicalFormatRegex_Day_GroupName = "Day";
			
		/// <summary>
		/// Hour is required. Minute, second, a three-digit fraction and a zone are nested optional
		/// steps, each needing the one before it, so a zone can only follow seconds. The zone is
		/// either z, or an optional sign with an hour offset and an optional minute offset. Colons
		/// are optional throughout.
		/// </summary>
		private static readonly Regex TimeCanonicalFormatRegex = new Regex (@"^(?<Hour>([0-1][0-9]|2[0-3]))(:?(?<Minute>[0-5][0-9])(:?(?<Second>[0-5][0-9])(\.(?<Fraction>\d{3}))?((?<ZuluTime>z)|((?<Sign>(-|\+))?(?<HourOffset>([0-1][0-9]|2[0-3]))((:?)(?<MinutesOffset>[0-5][0-9]))?))?)?)?$", RegexOptions.IgnoreCase);
		private static readonly string TimeCanonicalFormatRegex_Hour_GroupName = "Hour";
		private static readonly string TimeCanonicalFormatRegex_Minute_GroupName = "Minute";
		private static readonly string TimeCanonicalFormatRegex_Second_GroupName = "Second";
		private static readonly string TimeCanonicalFormatRegex_Fraction_GroupName = "Fraction";
		private static readonly string TimeCanonicalFormatRegex_ZuluTime_GroupName = "ZuluTime";
		private static readonly string TimeCanonicalFormatRegex_Sign_GroupName = "Sign";
		private static readonly string TimeCanonicalFormatRegex_HourOffset_GroupName = "HourOffset";
		private static readonly string TimeCanonicalFormatRegex_MinutesOffset_GroupName = "MinutesOffset";

		/// <summary>
		/// Sign, integral digits, dot, fractional digits and an exponent with an optional e and
		/// sign are all optional, so forms such as 12, .5, -3.25 and 1e10 all match.
		/// </summary>
		private static readonly Regex NumberCanonicalFormatRegex = new Regex (@"^(?<Sign>(\+|\-))?(?<IntegralPart>[0-9]*)?\.?(?<FractionalPart>[0-9]*)?((e|E)?(?<ExponentSign>(\+|\-))?(?<Exponent>[0-9]*))?$", RegexOptions.IgnoreCase);
		private static readonly string NumberCanonicalFormatRegex_Sign_GroupName = "Sign";
		private static readonly string NumberCanonicalFormatRegex_IntegralPart_GroupName = "IntegralPart";
		private static readonly string NumberCanonicalFormatRegex_FractionalPart_GroupName = "FractionalPart";
		private static readonly string NumberCanonicalFormatRegex_ExponentSign_GroupName = "ExponentSign";
		private static readonly string NumberCanonicalFormatRegex_Exponent_GroupName = "Exponent";

		#endregion

		public static bool IsValidDateCanonicalFormat (Common.CData data, out int year, out int month, out int day)
		{
			// Outputs start at zero, so a missing month or day is reported as 0.
			year = month = day = 0;
			try
			{
				if (string.IsNullOrWhiteSpace (data)) return false;
				var parser = DateCanonicalFormatRegex.Match (data);
				if (parser == null) return false;
				if (!string.IsNullOrWhiteSpace (parser.Groups [DateCanonicalFormatRegex_Day_GroupName].Value))
					day = int.Parse (parser.Groups [DateCanonicalFormatRegex_Day_GroupName].Value, XFAUtil.NFI);
				if (!string.IsNullOrWhiteSpace (parser.Groups [DateCanonicalFormatRegex_Month_GroupName].Value))
					month = int.Parse (parser.Groups [DateCanonicalFormatRegex_Month_GroupName].Value, XFAUtil.NFI);
				// A failed match leaves the Year group empty, so this parse throws and the catch
				// below returns false. Day and month stay at 0 in that case.
				year = int.Parse (parser.Groups [DateCanonicalFormatRegex_Year_GroupName].Value, XFAUtil.NFI);
				return true;
			}
			catch { }
			return false;
		}

		public static bool IsValidTimeCanonicalFormat (Common.CData data, out int hour, out int minute, out int second, out int fraction, out string zuluTime, out int hourOffset, out int minuteOffset)
		{
			hour = minute = second = fraction = hourOffset = minuteOffset = 0;
			zuluTime = string.Empty;

			try
			{
				if (string.IsNullOrWhiteSpace (data)) return false;
				var parser = TimeCanonicalFormatRegex.Match (data);
				// Input that does not match returns false with every output still at its reset
				// value.
				if (parser == null || !parser.Success) return false;

				if (!string.IsNullOrWhiteSpace (parser.Groups [TimeCanonicalFormatRegex_Hour_GroupName].Value))
					hour = int.Parse (parser.Groups [TimeCanonicalFormatRegex_Hour_GroupName].Value, XFAUtil.NFI);
				if (!string.IsNullOrWhiteSpace (parser.Groups [TimeCanonicalFormatRegex_Minute_GroupName].Value))
					minute = int.Parse (parser.Groups [TimeCanonicalFormatRegex_Minute_GroupName].Value, XFAUtil.NFI);
				if (!string.IsNullOrWhiteSpace (parser.Groups [TimeCanonicalFormatRegex_Second_GroupName].Value))
					second = int.Parse (parser.Groups [TimeCanonicalFormatRegex_Second_GroupName].Value, XFAUtil.NFI);
				if (!string.IsNullOrWhiteSpace (parser.Groups [TimeCanonicalFormatRegex_Fraction_GroupName].Value))
					fraction = int.Parse (parser.Groups [TimeCanonicalFormatRegex_Fraction_GroupName].Value, XFAUtil.NFI);

				// Empty when no z was given. Otherwise it is the letter as written, upper or lower
				// case, because the regex ignores case.
				zuluTime = parser.Groups [TimeCanonicalFormatRegex_ZuluTime_GroupName].Value;

				// One sign applies to both offset parts. For example, 14:30:05.123-05:30 gives
				// hour 14, minute 30, second 5, fraction 123, hourOffset -5 and minuteOffset -30,
				// with zuluTime empty.
				var sign = 1;
				if (parser.Groups [TimeCanonicalFormatRegex_Sign_GroupName].Value == "-") { sign = -1; }
				if (!string.IsNullOrWhiteSpace (parser.Groups [TimeCanonicalFormatRegex_HourOffset_GroupName].Value))
					hourOffset = sign * int.Parse (parser.Groups [TimeCanonicalFormatRegex_HourOffset_GroupName].Value, XFAUtil.NFI);
				if (!string.IsNullOrWhiteSpace (parser.Groups [TimeCanonicalFormatRegex_MinutesOffset_GroupName].Value))
					minuteOffset = sign * int.Parse (parser.Groups [TimeCanonicalFormatRegex_MinutesOffset_GroupName].Value, XFAUtil.NFI);
				return true;
			}
			catch { }
			return false;
		}

		public static bool IsValidDateTimeCanonicalFormat (Common.CData data, out int year, out int month, out int day, out int hour, out int minute, out int second, out int fraction, out string zuluTime, out int hourOffset, out int minuteOffset)
		{
			year = month = day = 0;
			hour = minute = second = fraction = hourOffset = minuteOffset = 0;
			zuluTime = string.Empty;

			if (string.IsNullOrWhiteSpace (data)) return false;
			// Splits at the first upper-case T, because IndexOf is case-sensitive. Input with no
			// T, or with a T as the last character, fails before either half is parsed.
			int dateTimeSeparatorIndex = data.ToString().IndexOf('T');

			// Check date time separator is found and is followed by something. 
			if (dateTimeSeparatorIndex == -1 || dateTimeSeparatorIndex == (data.ToString().Length - 1))
				return false;

			string datePart = data.ToString().Substring(0, dateTimeSeparatorIndex);
			string timePart = data.ToString().Substring(dateTimeSeparatorIndex + 1, data.ToString().Length - dateTimeSeparatorIndex - 1);

			// The time half is parsed only if the date half passes. When the date fails, the time
			// outputs keep the values set above.
			return IsValidDateCanonicalFormat (datePart, out year, out month, out day) && 
				IsValidTimeCanonicalFormat (timePart, out hour, out minute, out second, out fraction, out zuluTime, out hourOffset, out minuteOffset);
		}

		public static bool IsValidNumberCanonicalFormat(Common.CData data, out int sign, out int integralPart, out int fractionalPart, out int exponent)
		{
			// Sign defaults to 1 and the numeric parts to 0, which is what absent groups leave in
			// place.
			integralPart = fractionalPart = exponent = 0;
			sign = 1;

			try
			{
				if (string.IsNullOrWhiteSpace(data)) return false;
				var parser = NumberCanonicalFormatRegex.Match(data);
				if (parser == null || !parser.Success) return false;

				sign = 1;
				// The sign is applied to integralPart only, and fractionalPart stays unsigned.
				// Tracing -12.5e+3 gives sign -1, integralPart -12, fractionalPart 5 and exponent
				// 3.
				if (parser.Groups[NumberCanonicalFormatRegex_Sign_GroupName].Value == "-") { sign = -1; }
				// A digit run too long for an int makes int.Parse throw OverflowException, which
				// the catch reports as false.
				if (!string.IsNullOrWhiteSpace(parser.Groups[NumberCanonicalFormatRegex_IntegralPart_GroupName].Value))
					integralPart = sign * int.Parse(parser.Groups[NumberCanonicalFormatRegex_IntegralPart_GroupName].Value, XFAUtil.NFI);
				if (!string.IsNullOrWhiteSpace(parser.Groups[NumberCanonicalFormatRegex_FractionalPart_GroupName].Value))
					fractionalPart = int.Parse(parser.Groups[NumberCanonicalFormatRegex_FractionalPart_GroupName].Value, XFAUtil.NFI);

				int exponentSign = 1;
				if (parser.Groups[NumberCanonicalFormatRegex_ExponentSign_GroupName].Value == "-") { exponentSign = -1; }
				if (!string.IsNullOrWhiteSpace(parser.Groups[NumberCanonicalFormatRegex_Exponent_GroupName].Value))
					exponent = exponentSign * int.Parse(parser.Groups[NumberCanonicalFormatRegex_Exponent_GroupName].Value, XFAUtil.NFI);

				return true;
			}
			catch { }
			return false;
		}
	}
}
