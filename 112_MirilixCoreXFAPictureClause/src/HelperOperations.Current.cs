using System;
using System.Linq;
using System.Globalization;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Mirilix.Core.XFA.PictureClause
{
	public static partial class HelperOperations
	{
		/// <summary>
		/// Given a string with first character a value of a-z,A-Z,0-9 return the string which is first character
		/// </summary>
		public static string getAlphaNumericChar(string input)
		{
			// The empty-input check and the ASCII range test are repeated in each helper below.
			// Letters outside a-z and A-Z, such as accented ones, always fail here.
			if (string.IsNullOrEmpty(input))
			{
				throw new FormatException();
			}
			var c = input[0];
			if (('a' <= c && c <= 'z') || ('A' <= c && c <= 'Z') || ('0' <= c && c <= '9'))
			{
				return c.ToString();
			}
			throw new FormatException();
		}

		/// <summary>
		/// Given a string whose first character is in the set of values (a-z,A-Z,0-9),
		/// return the rest of the string after the first character
		/// </summary>
		public static string trimAlphaNumericChar(string input)
		{
			if (string.IsNullOrEmpty(input))
			{
				throw new FormatException();
			}
			var c = input[0];
			if (('a' <= c && c <= 'z') || ('A' <= c && c <= 'Z') || ('0' <= c && c <= '9'))
			{
				return input.Substring(1);
			}
			throw new FormatException();
		}

		/// <summary>
		/// Given a string whose first character is in the set of values (a-z,A-Z),
		/// return the rest of the string, after the first character, if the first character is
		/// not in the set, throw a format exception
		/// </summary>
		public static string trimAlphabeticChar(string input)
		{
			if (string.IsNullOrEmpty(input))
			{
				throw new FormatException();
			}
			var c = input[0];
			if (('a' <= c && c <= 'z') || ('A' <= c && c <= 'Z'))
			{
				return input.Substring(1);
			}
			throw new FormatException();
		}

		/// <summary>
		/// Given a string get the first character
		/// </summary>
		public static string getChar(string input)
		{
			if (string.IsNullOrEmpty(input))
			{
				throw new FormatException();
			}
			var c = input[0];
			return c.ToString();
		}

		/// <summary>
		/// Given a string whose first character is in the set of values (0-9),
		/// return the first character
		/// </summary>
		public static string getDigit(string input)
		{
			if (string.IsNullOrEmpty(input))
			{
				throw new FormatException();
			}
			var c = input[0];
			if ('0' <= c && c <= '9')
			{
				return c.ToString();
			}
			throw new FormatException();
		}

		/// <summary>
		/// Given a string whose first character is in the set of values (0-9),
		/// return the first character, otherwise return an empty string
		/// </summary>
		public static string getDigitOrNothing(string input)
		{
			if (string.IsNullOrEmpty(input))
			{
				return "";
			}
			var c = input[0];
			if ('0' <= c && c <= '9')
			{
				return c.ToString();
			}
			return "";
		}

		/// <summary>
		/// Given a string whose first character is in the set of values (0-9) and the
		/// placeholder's value, return the input if it is a digit otherwise, return
		/// the placeholder's value
		/// </summary>
		public static string getDigitforDigitOrPlaceHolderForSpaceOrEmpty(string placeHolder, string input)
		{
			// Empty input and a leading space both map to the placeholder, so a blank position can
			// be read as "0", " " or "".
			if (string.IsNullOrEmpty(input))
			{
				return placeHolder;
			}
			var c = input[0];
			if ('0' <= c && c <= '9')
			{
				return c.ToString();
			}
			if (c == ' ')
			{
				return placeHolder;
			}
			throw new FormatException();
		}

		public static FSharpFunc<string, string> getDigitforDigitOrSpaceForSpaceOrEmpty { get; } = FSharpFunc<string, string>.FromConverter((string input) => getDigitforDigitOrPlaceHolderForSpaceOrEmpty(" ", input));

		public static FSharpFunc<string, string> getDigitforDigitOrZeroForSpaceOrEmpty { get; } = FSharpFunc<string, string>.FromConverter((string input) => getDigitforDigitOrPlaceHolderForSpaceOrEmpty("0", input));

		public static FSharpFunc<string, string> getDigitforDigitOrEmptyForSpaceOrEmpty { get; } = FSharpFunc<string, string>.FromConverter((string input) => getDigitforDigitOrPlaceHolderForSpaceOrEmpty("", input));

		/// <summary>
		/// given a string, return whether the string is a digit or has something to do with "something"
		/// </summary>
		public static bool isDigitOrSomething(string something, string input)
		{
			if (string.Equals(input, something))
			{
				return true;
			}

			// This indexes the input without a guard, so an empty input that differs from
			// something throws IndexOutOfRangeException, not FormatException. When something is
			// "", an empty input matches the first test and returns true.
			var c = input[0];
			if ('0' <= c && c <= '9')
			{
				return true;
			}
			// After the whole-string compare, this still allows a single-character something to
			// match only the first character of a longer input.
			return string.Equals(c.ToString(), something);
		}

		public static FSharpFunc<string, bool> isDigitOrNothing { get; } = FSharpFunc<string, bool>.FromConverter((string input) => isDigitOrSomething("", input));

		/// <summary>
		/// Given a string return whether the first character is in the set of values (0-9)
		/// </summary>
		public static bool isDigit(string input)
		{
			if (string.IsNullOrEmpty(input))
			{
				return false;
			}
			if ('0' <= input[0] && input[0] <= '9')
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Given a string, return the rest of the string after the first character if there is more than one character
		/// Else, return empty string
		/// </summary>
		public static string substringIfAvailable(string input)
		{
			if (string.IsNullOrEmpty(input))
			{
				return string.Empty;
			}
			return input.Substring(1);
		}

		/// <summary>
		/// Given a string whose first character is in the set of values (0-9),
		/// return the rest of the string, after the first character, if the first character is
		/// not in the set, throw a format exception
		/// </summary>
		public static string trimDigit(string input)
		{
			if (string.IsNullOrEmpty(input))
			{
				throw new FormatException();
			}
			if ('0' <= input[0] && input[0] <= '9')
			{
				return input.Substring(1);
			}
			throw new FormatException();
		}


		/// <summary>
		/// for this input pattern, ex: "99.9999", assume the first character is '9', so
		/// pictureclause format specifies the first argument to concatenateWithSubString
		/// as getDigit, and recurringCharacter = '9', so that passing in "9.88888" yields
		/// out "9" ^ firstCharacterOperator "9" "8" "8" "8" "8" "8" = "9.999999"
		/// </summary>
		public static string concatenateWithSubString<a, b>(FSharpFunc<string, string> firstCharacterOperator, FSharpFunc<a, FSharpFunc<string, b>> remainingCharactersOperator, a pictureClause, string input)
		{
			if (string.IsNullOrWhiteSpace(input))
			{
				throw new ArgumentNullException();
			}
			// Null, empty and all-whitespace input have already thrown above, so the length here
			// is at least 1 and case 0 cannot be reached.
			switch (input.Length)
			{
				case 0:
					throw new FormatException();
				case 1:
					return firstCharacterOperator.Invoke(input);
				default:
					// The remaining operator is applied to the pattern first, then to the tail, so
					// the picture clause is passed along unchanged to every step.
					return $"{firstCharacterOperator.Invoke(input)}{remainingCharactersOperator.Invoke(pictureClause).Invoke(input.Substring(1))}";
			}
		}

		/// <summary>
		/// Given any string return ("","")
		/// </summary>
		public static Tuple<string, string> splitIntegralFraction(string x)
		{
			if (string.IsNullOrEmpty(x))
			{
				return new Tuple<string, string>("", "");
			}
			return new Tuple<string, string>("", "");
		}

		/// <summary>
		/// Given a string of type, ex: 1257.298 (123 strings of numbers + dot + 456 strings of numbers), ensure that the integral part
		/// of the function output is reversed
		/// </summary>
		// avoid special case of 12 ., 12345 ., ...
		public static Tuple<string, string> splitDecimalNumberAndReverseTheIntegralPart(string x)
		{
			if (string.IsNullOrEmpty(x))
			{
				return new Tuple<string, string>("", "");
			}
			// Only the first '.' splits the number. The fraction keeps any later dots, so "1.2.3"
			// gives ("1", "2.3").
			var Item1 = x.IndexOf('.');
			switch (Item1)
			{
				case -1:
					// The integral digits come back reversed so a caller can consume them starting
					// from the units digit. For example, "1257.298" gives ("7521", "298").
					return new Tuple<string, string>(reverseString(x), "");
				case 0:
					// The TrimStart removes every leading dot, not just one, so "..5" gives ("",
					// "5").
					return new Tuple<string, string>("", x.TrimStart('.'));
				default:
					if (Item1 == x.Length - 1)
					{
						return new Tuple<string, string>(reverseString(x.TrimEnd('.')), "");
					}
					return new Tuple<string, string>(reverseString(x.Substring(0, Item1)), x.Substring(Item1 + 1, x.Length - Item1 - 1));
			}
		}

		/// <summary>
		/// Given a string of type, ex: 1257.298 (123 strings of numbers + dot + 456 strings of numbers), tuple out the result
		/// in the size 2 tuple
		/// </summary>
		// avoid special case of 12 ., 12345 ., ...
		public static Tuple<string, string> splitDecimalNumber(string x)
		{
			if (string.IsNullOrEmpty(x))
			{
				return new Tuple<string, string>("", "");
			}
			var Item1 = x.IndexOf('.');
			switch (Item1)
			{
				case -1:
					return new Tuple<string, string>(x, "");
				case 0:
					return new Tuple<string, string>("", x.TrimStart('.'));
				default:
					if (Item1 == x.Length - 1)
					{
						return new Tuple<string, string>(x.TrimEnd('.'), "");
					}
					return new Tuple<string, string>(x.Substring(0, Item1), x.Substring(Item1 + 1, x.Length - Item1 - 1));
			}
		}

		public static string[] dateFormats { get; } = new string[] { "yyyy", "yyyyMM", "yyyyMMdd", "yyyy-MM", "yyyy-MM-dd", "MM/dd/yy" };

		/// <summary>
		/// Given a string, parse a date from it and output an option of type DateTime
		/// </summary>
		public static FSharpOption<DateTime> parseDateTime(string input)
		{
			if (string.Equals(input, ""))
			{
				return FSharpOption<DateTime>.None;
			}
			var res = DateTime.Now;
			// A general parse is tried first with the current culture. Only when it fails is the
			// input held to the fixed invariant formats, and ParseExact throws if none of them
			// match.
			if (!DateTime.TryParse(input, out res))
			{
				// Null input is not caught by the "" check above, so it comes here and ParseExact
				// throws ArgumentNullException.
				return FSharpOption<DateTime>.Some(DateTime.ParseExact(input, dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None));
			}
			return FSharpOption<DateTime>.Some(DateTime.Parse(input));
		}

		public static string[] timeFormats { get; } = new string[] { "HH", "HHmm", "HHmmss", "HHmmss.FFF" };

		public static DateTime parseTime(string input)
		{
			var res = DateTime.Now;
			if (!DateTime.TryParse(input, out res))
			{
				// Input such as "1430" or "143005.5" is read by these exact formats, and no digit
				// separators are allowed.
				return DateTime.ParseExact(input, timeFormats, CultureInfo.InvariantCulture, DateTimeStyles.None);
			}
			return DateTime.Parse(input);
		}

		/// <summary>
		/// Given a DateTime data type, twoDigitWeekOfTheYear returns a string like "{0}" that is the number of the week of the year, the second day
		/// of the week is declared as beginning of the week according to ISO 8601
		/// </summary>
		public static string twoDigitWeekOfTheYear(DateTime dateTime)
		{
			string format = "{0}";
			// The first-four-day rule with Monday as the first day matches ISO 8601 numbering in
			// most cases. Monday to Wednesday are moved three days on, within the same week, so
			// dates near the ends of a year get the week ISO assigns.
			DayOfWeek day = CultureInfo.CurrentCulture.Calendar.GetDayOfWeek(dateTime);
			if (day >= DayOfWeek.Monday && day <= DayOfWeek.Wednesday)
			{
				dateTime = dateTime.AddDays(3);
			}
			int weekNum = CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(dateTime, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
			// D2 pads single-digit weeks, so week 5 becomes "05".
			return string.Format(format, weekNum.ToString("D2"));
		}

		/// <summary>
		/// Given a DateTime data type, getWeekOfMonth returns the zero-based number of the week of the month
		/// </summary>
		public static int getWeekOfMonth(DateTime dateTime)
		{
			DateTime tempDate = new DateTime(dateTime.Year, dateTime.Month, 1);
			var span = dateTime.Subtract(tempDate);
			// Days 1 to 7 of the month give 0 and days 8 to 14 give 1, so this counts whole weeks
			// from the 1st, not calendar weeks.
			return (int)(Math.Truncate(span.TotalDays / 7));
		}

		public static string matchChar(char ch, string input)
		{
			// Null input throws NullReferenceException here instead of FormatException.
			if (input.StartsWith($"{ch}"))
			{
				return input.Substring(1);
			}
			throw new FormatException();
		}

		public static string matchZeroOrMoreWhiteSpace(string input)
		{
			return input.TrimStart();
		}

		public static string matchZeroOrMoreWhiteSpaceReversed(string input)
		{
			return input.TrimEnd();
		}

		/// <summary>
		/// The whitespace list holds tab, vertical tab, form feed and space. Only the first
		/// character is checked against it, while TrimStart and TrimEnd then remove every
		/// char.IsWhiteSpace character, such as newlines.
		/// </summary>
		public static FSharpList<char> WhiteSpaces { get; } = FSharpList<char>.Cons('\x09', FSharpList<char>.Cons('\x0B', FSharpList<char>.Cons('\x0C', FSharpList<char>.Cons('\x20', FSharpList<char>.Empty))));

		/// <summary>
		/// Passes in input, and if the beginning character does not match a whitespace of some sort, then throws
		/// a format exception, otherwise return the string of input that results in whitespace erasure
		/// </summary>
		public static string matchOneOrMoreWhiteSpace(string input)
		{
			// Null input throws NullReferenceException here instead of FormatException.
			if (input.Length == 0)
			{
				throw new FormatException();
			}
			if (ListModule.Exists(FSharpFunc<char, bool>.FromConverter(elem => elem == input[0]), WhiteSpaces))
			{
				return input.TrimStart();
			}
			throw new FormatException();
		}

		/// <summary>
		/// Passes in input, and if the ending character does not match a whitespace of some sort, then throws
		/// a format exception, otherwise return the string of input that results in whitespace erasure (reverse closure)
		/// </summary>
		public static string matchOneOrMoreWhiteSpaceReversed(string input)
		{
			if (input.Length == 0)
			{
				throw new FormatException();
			}
			// The last character is checked here because this variant consumes text from the end.
			if (ListModule.Exists(FSharpFunc<char, bool>.FromConverter(elem => elem == input[input.Length - 1]), WhiteSpaces))
			{
				return input.TrimEnd();
			}
			throw new FormatException();
		}

		public static string convertDateDataToDate(int year, int month, int day)
		{
			// -1 marks a part that is absent. A missing month drops the day as well, and an
			// unpadded result looks like "2020-3-7".
			if (year == -1)
			{
				throw new FormatException();
			}
			if (month == -1)
			{
				return year.ToString();
			}
			if (day == -1)
			{
				return $"{year}-{month}";
			}
			return $"{year}-{month}-{day}";
		}

		public static double getDayOfTheYear(DateTime date)
		{
			var firstDayOfCurrentYear = new DateTime(date.Year, 1, 1);
			// Adding 1 makes January 1 day 1. Any time-of-day is kept in the subtraction, so 12:00
			// on January 1 gives 1.5.
			return (date - firstDayOfCurrentYear).TotalDays + 1;
		}

		/// <summary>
		/// get num chars up to a specific length, returning the remaining input, the number read
		/// and the count of digits read
		/// </summary>
		public static Tuple<string, int, int> getNumChars(int maxNumberOfDigits, string input)
		{
			// A zero or negative width consumes nothing and reads 0, so callers can ask for an
			// optional field of no width.
			if (maxNumberOfDigits <= 0)
			{
				return new Tuple<string, int, int>(input, 0, 0);
			}
			switch (maxNumberOfDigits - 1)
			{
				case 0:
					{
						if (string.IsNullOrEmpty(input))
						{
							return new Tuple<string, int, int>(input, 0, 0);
						}
						if (!isDigit(input))
						{
							return new Tuple<string, int, int>(input, 0, 0);
						}
						return new Tuple<string, int, int>(input.Substring(1), int.Parse($"{input[0]}", LocaleInfo.EN_US_NUMFORMAT), 1);
					}
				default:
					{
						if (string.IsNullOrEmpty(input))
						{
							return new Tuple<string, int, int>(input, 0, 0);
						}
						if (!isDigit(input))
						{
							return new Tuple<string, int, int>(input, 0, 0);
						}
						// Ends the run early when the next character is not a digit, such as "5a"
						// giving ("a", 5, 1). Fewer digits than the maximum is accepted here,
						// unlike getNumCharsExact.
						if (!isDigit(input.Substring(1)))
						{
							return new Tuple<string, int, int>(input.Substring(1), int.Parse($"{input[0]}", LocaleInfo.EN_US_NUMFORMAT), 1);
						}
						var Item3 = getNumChars(maxNumberOfDigits - 1, input.Substring(1));
						var Item2 = Item3.Item2;
						var Item1 = Item3.Item1;
						// Item4 is how many digits the recursive call consumed, so this digit is
						// scaled by 10^Item4. For "472x" with a max of 3, the tail gives (x, 72,
						// 2), and 4 * 100 + 72 = 472 with 3 digits read.
						var Item4 = Item3.Item3;
						return new Tuple<string, int, int>(Item1, int.Parse($"{input[0]}", LocaleInfo.EN_US_NUMFORMAT) * (int)Math.Pow(10, Item4) + Item2, Item4 + 1);
					}
			}
		}

		/// <summary>
		/// get num chars of exactly a specific length, returning the remaining input and the number read;
		/// if fewer digits than required are present, a format exception is raised
		/// </summary>
		public static Tuple<string, int> getNumCharsExact(int maxNumberOfDigits, string input)
		{
			if (maxNumberOfDigits <= 0)
			{
				return new Tuple<string, int>(input, 0);
			}
			switch (maxNumberOfDigits - 1)
			{
				case 0:
					{
						if (string.IsNullOrEmpty(input))
						{
							throw new FormatException();
						}
						if (!isDigit(input))
						{
							throw new FormatException();
						}
						return new Tuple<string, int>(input.Substring(1), int.Parse($"{input[0]}", LocaleInfo.EN_US_NUMFORMAT));
					}
				default:
					{
						if (string.IsNullOrEmpty(input))
						{
							throw new FormatException();
						}
						if (!isDigit(input))
						{
							throw new FormatException();
						}
						// Any shortage of digits further into the input throws from this recursive
						// call, so a partial value is never returned.
						var rest = getNumCharsExact(maxNumberOfDigits - 1, input.Substring(1));
						var Item2 = rest.Item2;
						var Item1 = rest.Item1;
						// Scales by the required width instead of the digits actually read, which
						// is right because every earlier step read exactly one digit. With a width
						// of 3, "047" gives 0 * 100 + 47 = 47 and keeps the leading zero's place.
						return new Tuple<string, int>(Item1, int.Parse($"{input[0]}", LocaleInfo.EN_US_NUMFORMAT) * (int)Math.Pow(10, maxNumberOfDigits - 1) + Item2);
					}
			}
		}

		/// <summary>
		/// given a list of strings, use a classical abbreviate phrase to generate a string, previous "take precisely one" state
		/// </summary>
		public static string abbreviatePhraseRecur<a>(FSharpList<a> strings)
		{
			var Nil = FSharpList<a>.Empty;
			if (strings.Equals(Nil))
			{
				return string.Empty;
			}
			// Takes only the first character of each element's ToString(). An empty element, such
			// as one left by double spaces in abbreviatePhrase, is skipped.
			var head = strings.Head.ToString();
			if (head.Length == 0)
			{
				return abbreviatePhraseRecur(strings.Tail);
			}
			return $"{head[0]}{abbreviatePhraseRecur(strings.Tail)}";
		}

		/// <summary>
		/// given a string abbreviate the phrase classically, taking the first character of each space separated word
		/// </summary>
		public static string abbreviatePhrase(string input)
		{
			if (string.IsNullOrEmpty(input))
			{
				return string.Empty;
			}
			// The split uses single spaces only, so tabs and runs of spaces are not merged.
			return abbreviatePhraseRecur(ArrayModule.ToList(input.Split(' ')));
		}
	}
}
