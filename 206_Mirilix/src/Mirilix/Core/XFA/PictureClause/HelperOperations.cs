/*
 * Provides small parsing steps that consume text from the front, and a few from the back.
 * Character tests read the first character and either return it, return what follows it, or throw
 * FormatException. Digit readers turn leading digits into integers and report the remaining text.
 * Decimal splitters cut a number at its first dot. Date and time helpers try culture-based parsing
 * first, then fall back to fixed invariant formats. Several helpers are also exposed as FSharpFunc
 * values, backed by nested closure classes, so F# callers can pass them as curried arguments, for
 * example to concatenateWithSubString.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System.Linq;
using System.Numerics;


namespace Mirilix.Core.XFA.PictureClause
{
	[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
	public static partial class HelperOperations
	{
		/// <summary>
		/// These four characters are the ones matchOneOrMoreWhiteSpace and its reversed form accept
		/// as the required first or last character. Newline and carriage return are not among them,
		/// so input starting with '\n' fails that check.
		/// </summary>
		private static readonly FSharpList<char> whiteSpaces = FSharpList<char>.Cons('\t', FSharpList<char>.Cons('\u000B', FSharpList<char>.Cons('\u000C', FSharpList<char>.Cons(' ', FSharpList<char>.Empty))));

		/// <summary>
		/// Shared closure instances, built once. Each wraps
		/// getDigitforDigitOrPlaceHolderForSpaceOrEmpty with a fixed placeholder (" ", "0" or
		/// empty), so a blank position in the input is reported as that placeholder.
		/// </summary>
		private static readonly FSharpFunc<string, string> digitOrSpaceForSpaceOrEmpty = new HelperOperations.DigitOrSpaceFunc();

		private static readonly FSharpFunc<string, string> digitOrZeroForSpaceOrEmpty = new HelperOperations.DigitOrZeroFunc();

		private static readonly FSharpFunc<string, string> digitOrEmptyForSpaceOrEmpty = new HelperOperations.DigitOrPlaceHolderFunc(string.Empty);

		/// <summary>
		/// Predicate that accepts an empty string or any string whose first character is an ASCII
		/// digit.
		/// </summary>
		private static readonly FSharpFunc<string, bool> digitOrNothing = new HelperOperations.DigitOrSomethingFunc(string.Empty);

		/// <summary>
		/// Exact formats tried by parseDateTime only after culture-based parsing fails. ParseExact
		/// accepts the input if any one entry matches the whole string; with "yyyy" alone, month
		/// and day default to 1.
		/// </summary>
		private static readonly string[] dateFormatList = new string[] { "yyyy", "yyyyMM", "yyyyMMdd", "yyyy-MM", "yyyy-MM-dd", "MM/dd/yy" };

		/// <summary>
		/// Exact fallback formats for parseTime; the "FFF" part takes up to three optional
		/// fractional-second digits.
		/// </summary>
		private static readonly string[] timeFormatList = new string[] { "HH", "HHmm", "HHmmss", "HHmmss.FFF" };

		/// <summary>
		/// Returns the first character as a one-character string when it is an ASCII letter or
		/// digit. Characters such as 'é' or '-' throw FormatException, as does empty or null input;
		/// the rest of the string is ignored.
		/// </summary>
		public static string getAlphaNumericChar(string input)
		{
			System.FormatException exception;
			if (string.IsNullOrEmpty(input))
			{
				exception = new global::System.FormatException();
				throw exception;
			}
			char c = input[0];
			bool isLower;
			if (c >= 'a')
			{
				isLower = c <= 'z';
			}
			else
			{
				isLower = false;
			}
			bool isLetter;
			if (isLower)
			{
				isLetter = true;
			}
			else if (c >= 'A')
			{
				isLetter = c <= 'Z';
			}
			else
			{
				isLetter = false;
			}
			bool isAlphaNumeric;
			if (isLetter)
			{
				isAlphaNumeric = true;
			}
			else if (c >= '0')
			{
				isAlphaNumeric = c <= '9';
			}
			else
			{
				isAlphaNumeric = false;
			}
			if (isAlphaNumeric)
			{
				return c.ToString();
			}
			exception = new global::System.FormatException();
			throw exception;
		}


		/// <summary>
		/// Uses the same ASCII letter-or-digit test as getAlphaNumericChar, but on success returns
		/// everything after that character: "a1b" gives "1b". Used together, the pair reads a
		/// character and then advances past it.
		/// </summary>
		public static string trimAlphaNumericChar(string input)
		{
			System.FormatException exception;
			if (string.IsNullOrEmpty(input))
			{
				exception = new global::System.FormatException();
				throw exception;
			}
			char c = input[0];
			bool isLower;
			if (c >= 'a')
			{
				isLower = c <= 'z';
			}
			else
			{
				isLower = false;
			}
			bool isLetter;
			if (isLower)
			{
				isLetter = true;
			}
			else if (c >= 'A')
			{
				isLetter = c <= 'Z';
			}
			else
			{
				isLetter = false;
			}
			bool isAlphaNumeric;
			if (isLetter)
			{
				isAlphaNumeric = true;
			}
			else if (c >= '0')
			{
				isAlphaNumeric = c <= '9';
			}
			else
			{
				isAlphaNumeric = false;
			}
			if (isAlphaNumeric)
			{
				return input.Substring(1);
			}
			exception = new global::System.FormatException();
			throw exception;
		}


		/// <summary>
		/// Advances past one ASCII letter; unlike trimAlphaNumericChar, a leading digit fails here.
		/// "x" gives the empty string.
		/// </summary>
		public static string trimAlphabeticChar(string input)
		{
			System.FormatException exception;
			if (string.IsNullOrEmpty(input))
			{
				exception = new global::System.FormatException();
				throw exception;
			}
			char c = input[0];
			bool isLower;
			if (c >= 'a')
			{
				isLower = c <= 'z';
			}
			else
			{
				isLower = false;
			}
			bool isLetter;
			if (isLower)
			{
				isLetter = true;
			}
			else if (c >= 'A')
			{
				isLetter = c <= 'Z';
			}
			else
			{
				isLetter = false;
			}
			if (isLetter)
			{
				return input.Substring(1);
			}
			exception = new global::System.FormatException();
			throw exception;
		}


		/// <summary>
		/// Takes the first character whatever it is; only empty or null input raises
		/// FormatException.
		/// </summary>
		public static string getChar(string input)
		{
			System.FormatException exception;
			if (string.IsNullOrEmpty(input))
			{
				exception = new global::System.FormatException();
				throw exception;
			}
			char c = input[0];
			return c.ToString();
		}


		/// <summary>
		/// Returns the leading character when it is '0' to '9'; any other character, including
		/// non-ASCII digits, throws.
		/// </summary>
		public static string getDigit(string input)
		{
			System.FormatException exception;
			if (string.IsNullOrEmpty(input))
			{
				exception = new global::System.FormatException();
				throw exception;
			}
			char c = input[0];
			bool isDigitChar;
			if (c >= '0')
			{
				isDigitChar = c <= '9';
			}
			else
			{
				isDigitChar = false;
			}
			if (isDigitChar)
			{
				return c.ToString();
			}
			exception = new global::System.FormatException();
			throw exception;
		}


		/// <summary>
		/// Non-throwing variant of getDigit: empty input, null input and a non-digit start all give
		/// "", meaning nothing was consumed.
		/// </summary>
		public static string getDigitOrNothing(string input)
		{
			if (string.IsNullOrEmpty(input))
			{
				return "";
			}
			char c = input[0];
			bool isDigitChar;
			if (c >= '0')
			{
				isDigitChar = c <= '9';
			}
			else
			{
				isDigitChar = false;
			}
			if (isDigitChar)
			{
				return c.ToString();
			}
			return "";
		}


		/// <summary>
		/// Only the first character is inspected. A digit is returned; a space or empty/null input
		/// yields placeHolder; anything else throws FormatException. With placeHolder "0", " 7"
		/// gives "0" and "7 " gives "7".
		/// </summary>
		public static string getDigitforDigitOrPlaceHolderForSpaceOrEmpty(string placeHolder, string input)
		{
			if (string.IsNullOrEmpty(input))
			{
				return placeHolder;
			}
			char c = input[0];
			bool isDigitChar;
			if (c >= '0')
			{
				isDigitChar = c <= '9';
			}
			else
			{
				isDigitChar = false;
			}
			if (isDigitChar)
			{
				return c.ToString();
			}
			if (c == ' ')
			{
				return placeHolder;
			}
			System.FormatException exception = new global::System.FormatException();
			throw exception;
		}


		/// <summary>
		/// Curried form using " " as placeholder, usable wherever an
		/// FSharpFunc&lt;string,string&gt; is expected, such as concatenateWithSubString's first
		/// operator.
		/// </summary>
		[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
		public static FSharpFunc<string, string> getDigitforDigitOrSpaceForSpaceOrEmpty
		{
			get
			{
				return HelperOperations.digitOrSpaceForSpaceOrEmpty;
			}
		}


		/// <summary>
		/// Same closure shape with "0", so a blank position reads as a zero digit.
		/// </summary>
		[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
		public static FSharpFunc<string, string> getDigitforDigitOrZeroForSpaceOrEmpty
		{
			get
			{
				return HelperOperations.digitOrZeroForSpaceOrEmpty;
			}
		}


		/// <summary>
		/// Same closure shape with the empty string, so a blank position contributes nothing to the
		/// output.
		/// </summary>
		[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
		public static FSharpFunc<string, string> getDigitforDigitOrEmptyForSpaceOrEmpty
		{
			get
			{
				return HelperOperations.digitOrEmptyForSpaceOrEmpty;
			}
		}


		/// <summary>
		/// Returns true when input equals something exactly, when input begins with an ASCII digit,
		/// or when its first character alone equals something. With something "-", both "-" and
		/// "-5" pass while "x" fails. An empty input passes only when something is also empty.
		/// </summary>
		public static bool isDigitOrSomething(string something, string input)
		{
			if (string.Equals(input, something))
			{
				return true;
			}
			char c = input[0];
			bool isDigitChar;
			if (c >= '0')
			{
				isDigitChar = c <= '9';
			}
			else
			{
				isDigitChar = false;
			}
			if (isDigitChar)
			{
				return true;
			}
			return string.Equals(c.ToString(), something);
		}


		/// <summary>
		/// Exposes isDigitOrSomething bound to the empty string.
		/// </summary>
		[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
		public static FSharpFunc<string, bool> isDigitOrNothing
		{
			get
			{
				return HelperOperations.digitOrNothing;
			}
		}


		/// <summary>
		/// Tests only the first character. Null or empty input gives false rather than throwing,
		/// which lets getNumChars stop cleanly at the end of the input.
		/// </summary>
		public static bool isDigit(string input)
		{
			if (string.IsNullOrEmpty(input))
			{
				return false;
			}
			bool c;
			if (input[0] >= '0')
			{
				c = input[0] <= '9';
			}
			else
			{
				c = false;
			}
			return c;
		}


		/// <summary>
		/// Drops one character without checking what it is. Null and empty both give the empty
		/// string, so repeated calls never throw.
		/// </summary>
		public static string substringIfAvailable(string input)
		{
			string result;
			if (string.IsNullOrEmpty(input))
			{
				result = string.Empty;
			}
			else
			{
				result = input.Substring(1);
			}
			return result;
		}


		/// <summary>
		/// Advances past one leading ASCII digit; throws FormatException on empty input or a
		/// non-digit start.
		/// </summary>
		public static string trimDigit(string input)
		{
			System.FormatException exception;
			if (string.IsNullOrEmpty(input))
			{
				exception = new global::System.FormatException();
				throw exception;
			}
			bool isDigitChar;
			if (input[0] >= '0')
			{
				isDigitChar = input[0] <= '9';
			}
			else
			{
				isDigitChar = false;
			}
			if (isDigitChar)
			{
				return input.Substring(1);
			}
			exception = new global::System.FormatException();
			throw exception;
		}


		/// <summary>
		/// Builds output one position at a time. firstCharacterOperator receives the whole input,
		/// though the helpers above read only its first character. remainingCharactersOperator is
		/// given pictureClause first and then the input from the second character on. With getDigit
		/// as the first operator, "42" gives "4" followed by whatever the second operator returns
		/// for "2".
		/// </summary>
		public static string concatenateWithSubString<a, b>(FSharpFunc<string, string> firstCharacterOperator, FSharpFunc<a, FSharpFunc<string, b>> remainingCharactersOperator, a pictureClause, string input)
		{
			// Whitespace-only input is rejected here too, with ArgumentNullException rather than
			// FormatException.
			if (string.IsNullOrWhiteSpace(input))
			{
				System.ArgumentNullException argumentException = new global::System.ArgumentNullException();
				throw argumentException;
			}
			int length = input.Length;
			System.FormatException exception;
			switch (length)
			{
			case 0:
				exception = new global::System.FormatException();
				throw exception;
			case 1:
				// A one-character input never reaches remainingCharactersOperator.
				return firstCharacterOperator.Invoke(input);
			default:
				if (length > 1)
				{
					return string.Format("{0}{1}", firstCharacterOperator.Invoke(input), FSharpFunc<a, string>.InvokeFast<b>(remainingCharactersOperator, pictureClause, input.Substring(1)));
				}
				exception = new global::System.FormatException();
				throw exception;
			}
		}


		public static Tuple<string, string> splitIntegralFraction(string x)
		{
			if (string.IsNullOrEmpty(x))
			{
				return new Tuple<string, string>("", "");
			}
			return new Tuple<string, string>("", "");
		}


		public static Tuple<string, string> splitDecimalNumberAndReverseTheIntegralPart(string x)
		{
			if (string.IsNullOrEmpty(x))
			{
				return new Tuple<string, string>("", "");
			}
			// num is the dot's index plus one. A num of 0 means there is no dot, so the whole
			// string is the integral part; 1 means the string starts with a dot, so there is no
			// integral part. Only the first dot splits: in "1.2.3" the fraction is "2.3". The
			// integral part goes through reverseString in every branch that has one.
			int length = x.IndexOf('.');
			int num = length - -1;
			Tuple<string, string> result;
			switch (num)
			{
			case 0:
				result = new Tuple<string, string>(HelperOperations.reverseString(x), "");
				break;
			case 1:
				// TrimStart removes every leading dot, so "..5" also yields the fraction "5".
				result = new Tuple<string, string>("", x.TrimStart(new char[]
				{
					'.'
				}));
				break;
			default:
				if (length == x.Length - 1)
				{
					result = new Tuple<string, string>(HelperOperations.reverseString(x.TrimEnd(new char[]
					{
						'.'
					})), "");
				}
				else
				{
					// For "123.45", length is 3: the integral text is "123" and the fraction is
					// the two characters after index 3, "45".
					result = new Tuple<string, string>(HelperOperations.reverseString(x.Substring(0, length)), x.Substring(length + 1, x.Length - length - 1));
				}
				break;
			}
			return result;
		}


		/// <summary>
		/// Same split without the reversal: "12.5" gives ("12","5"), "12" gives ("12",""), ".5"
		/// gives ("","5") and "12." gives ("12","").
		/// </summary>
		public static Tuple<string, string> splitDecimalNumber(string x)
		{
			if (string.IsNullOrEmpty(x))
			{
				return new Tuple<string, string>("", "");
			}
			int length = x.IndexOf('.');
			int num = length - -1;
			Tuple<string, string> result;
			switch (num)
			{
			case 0:
				result = new Tuple<string, string>(x, "");
				break;
			case 1:
				result = new Tuple<string, string>("", x.TrimStart(new char[]
				{
					'.'
				}));
				break;
			default:
				if (length == x.Length - 1)
				{
					result = new Tuple<string, string>(x.TrimEnd(new char[]
					{
						'.'
					}), "");
				}
				else
				{
					result = new Tuple<string, string>(x.Substring(0, length), x.Substring(length + 1, x.Length - length - 1));
				}
				break;
			}
			return result;
		}


		[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
		public static string[] dateFormats
		{
			get
			{
				return HelperOperations.dateFormatList;
			}
		}


		/// <summary>
		/// Empty input returns null, which F# reads as None; any other input must parse or an
		/// exception escapes. Culture-sensitive TryParse runs first, so text such as "05/06/07" is
		/// read in the current culture's order, not by "MM/dd/yy". After TryParse succeeds, the
		/// text is parsed again with DateTime.Parse.
		/// </summary>
		public static FSharpOption<DateTime> parseDateTime(string input)
		{
			if (string.Equals(input, ""))
			{
				return null;
			}
			DateTime parsed = DateTime.Now;
			if (!DateTime.TryParse(input, out parsed))
			{
				// ParseExact throws FormatException when no listed format matches, so unrecognised
				// text fails instead of returning None.
				return FSharpOption<global::System.DateTime>.Some(DateTime.ParseExact(input, HelperOperations.dateFormats, global::System.Globalization.CultureInfo.InvariantCulture, global::System.Globalization.DateTimeStyles.None));
			}
			return FSharpOption<global::System.DateTime>.Some(DateTime.Parse(input));
		}


		[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
		public static string[] timeFormats
		{
			get
			{
				return HelperOperations.timeFormatList;
			}
		}


		/// <summary>
		/// Same two-stage parse as parseDateTime, without the empty-input shortcut. When only a
		/// time is given, DateTime fills in the current date, so only the time of day carries the
		/// parsed value.
		/// </summary>
		public static DateTime parseTime(string input)
		{
			DateTime parsed = DateTime.Now;
			if (!DateTime.TryParse(input, out parsed))
			{
				return DateTime.ParseExact(input, HelperOperations.timeFormats, global::System.Globalization.CultureInfo.InvariantCulture, global::System.Globalization.DateTimeStyles.None);
			}
			return DateTime.Parse(input);
		}


		public static string twoDigitWeekOfTheYear(DateTime dateTime)
		{
			// ISO-style week rule: weeks start Monday and week 1 is the first with four days in
			// the year. Monday to Wednesday are moved three days on, within the same week, so dates
			// near the ends of a year get the week ISO assigns. Result is padded to two digits, e.g.
			// 3 becomes "03".
			DayOfWeek day = global::System.Globalization.CultureInfo.CurrentCulture.Calendar.GetDayOfWeek(dateTime);
			if (day >= DayOfWeek.Monday && day <= DayOfWeek.Wednesday)
			{
				dateTime = dateTime.AddDays(3);
			}
			return string.Format("{0}", global::System.Globalization.CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(dateTime, global::System.Globalization.CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday).ToString("D2"));
		}


		public static int getWeekOfMonth(DateTime dateTime)
		{
			DateTime day = dateTime;
			DateTime timeOfTheMonthBegan = new DateTime(dateTime.Year, dateTime.Month, 1);
			for (;;)
			{
				DateTime dateTime2 = day.Date;
				if (dateTime2.DayOfWeek == global::System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek)
				{
					break;
				}
				day = day.AddDays(1.0);
			}
			// Counts whole seven-day blocks from midnight on the first of the month, giving a
			// zero-based index: days 1 to 7 give 0, day 8 gives 1 at any hour, day 15 gives 2.
			TimeSpan dayAfterLastWeekOfTheMonth = dateTime.Subtract(timeOfTheMonthBegan);
			return (int)Math.Truncate(dayAfterLastWeekOfTheMonth.TotalDays / 7.0);
		}


		/// <summary>
		/// Consumes ch when it starts the input and returns the rest: "ab" with 'a' gives "b". A
		/// mismatch or an empty input throws FormatException.
		/// </summary>
		public static string matchChar(char ch, string input)
		{
			System.FormatException exception;
			if (input.StartsWith(ch.ToString()))
			{
				return input.Substring(1);
			}
			exception = new global::System.FormatException();
			throw exception;
		}


		/// <summary>
		/// An empty trim array makes TrimStart remove every Unicode white-space character, not just
		/// the four in WhiteSpaces. Input with no leading white space comes back unchanged.
		/// </summary>
		public static string matchZeroOrMoreWhiteSpace(string input)
		{
			return input.TrimStart(new char[0]);
		}


		/// <summary>
		/// Mirror of matchZeroOrMoreWhiteSpace, working from the end of the text.
		/// </summary>
		public static string matchZeroOrMoreWhiteSpaceReversed(string input)
		{
			return input.TrimEnd(new char[0]);
		}


		/// <summary>
		/// Requires the first character to be one of WhiteSpaces, then trims all leading Unicode
		/// white space, which may include newlines after that first character. "\tx" gives "x"; "x"
		/// or empty input throws FormatException.
		/// </summary>
		public static string matchOneOrMoreWhiteSpace(string input)
		{
			System.FormatException exception;
			if (input.Length == 0)
			{
				exception = new global::System.FormatException();
				throw exception;
			}
			if (global::Microsoft.FSharp.Collections.ListModule.Exists<char>(new HelperOperations.MatchesFirstCharFunc(input), HelperOperations.WhiteSpaces))
			{
				return input.TrimStart(new char[0]);
			}
			exception = new global::System.FormatException();
			throw exception;
		}


		/// <summary>
		/// Mirror of matchOneOrMoreWhiteSpace: the last character must be in WhiteSpaces, then all
		/// trailing white space is removed.
		/// </summary>
		public static string matchOneOrMoreWhiteSpaceReversed(string input)
		{
			System.FormatException exception;
			if (input.Length == 0)
			{
				exception = new global::System.FormatException();
				throw exception;
			}
			if (global::Microsoft.FSharp.Collections.ListModule.Exists<char>(new HelperOperations.MatchesLastCharFunc(input), HelperOperations.WhiteSpaces))
			{
				return input.TrimEnd(new char[0]);
			}
			exception = new global::System.FormatException();
			throw exception;
		}


		/// <summary>
		/// -1 marks a missing part. A missing year throws; a missing month returns just the year,
		/// even when a day is set; a missing day returns year and month. Numbers are not
		/// zero-padded, so year Y, month 3, day 5 gives "Y-3-5".
		/// </summary>
		public static string convertDateDataToDate(int year, int month, int day)
		{
			System.FormatException exception;
			if (year == -1)
			{
				exception = new global::System.FormatException();
				throw exception;
			}
			if (month == -1)
			{
				return year.ToString();
			}
			if (day == -1)
			{
				return string.Format("{0}-{1}", year, month);
			}
			return string.Format("{0}-{1}-{2}", year, month, day);
		}


		/// <summary>
		/// One-based ordinal: the first of January gives 1. The time of day carries into the
		/// result, so noon on the second of January gives 2.5.
		/// </summary>
		public static double getDayOfTheYear(DateTime date)
		{
			DateTime dateTime = new DateTime(date.Year, 1, 1);
			TimeSpan dateTime2 = date - dateTime;
			return dateTime2.TotalDays + 1.0;
		}


		/// <summary>
		/// Greedily reads up to maxNumberOfDigits leading ASCII digits and returns the rest of the
		/// string, their value and how many were read. It never throws for lack of digits: no digit
		/// gives (input, 0, 0). For (3, "4567"), the innermost call reads "6" and returns ("7", 6,
		/// 1). The middle call adds 5·10¹ to give ("7", 56, 2), and the outer call adds 4·10² to
		/// give ("7", 456, 3).
		/// </summary>
		public static Tuple<string, int, int> getNumChars(int maxNumberOfDigits, string input)
		{
			if (maxNumberOfDigits <= 0)
			{
				return new Tuple<string, int, int>(input, 0, 0);
			}
			switch (maxNumberOfDigits - 1)
			{
			case 0:
				if (string.IsNullOrEmpty(input))
				{
					return new Tuple<string, int, int>(input, 0, 0);
				}
				if (!HelperOperations.isDigit(input))
				{
					return new Tuple<string, int, int>(input, 0, 0);
				}
				return new Tuple<string, int, int>(input.Substring(1), int.Parse(input[0].ToString(), LocaleInfo.EN_US_NUMFORMAT), 1);
			default:
			{
				if (string.IsNullOrEmpty(input))
				{
					return new Tuple<string, int, int>(input, 0, 0);
				}
				if (!HelperOperations.isDigit(input))
				{
					return new Tuple<string, int, int>(input, 0, 0);
				}
				// Stops early when the next character is not a digit: (3, "4a") returns ("a", 4,
				// 1).
				if (!HelperOperations.isDigit(input.Substring(1)))
				{
					return new Tuple<string, int, int>(input.Substring(1), int.Parse(input[0].ToString(), LocaleInfo.EN_US_NUMFORMAT), 1);
				}
				Tuple<string, int, int> restResult = HelperOperations.getNumChars(maxNumberOfDigits - 1, input.Substring(1));
				int restValue = restResult.Item2;
				string remaining = restResult.Item1;
				int restDigits = restResult.Item3;
				// The multiplier uses the digit count actually read below, not maxNumberOfDigits,
				// so a short run is still weighted correctly.
				return new Tuple<string, int, int>(remaining, int.Parse(input[0].ToString(), LocaleInfo.EN_US_NUMFORMAT) * (int)Math.Pow(10.0, restDigits) + restValue, restDigits + 1);
			}
			}
		}


		/// <summary>
		/// Strict counterpart of getNumChars: exactly maxNumberOfDigits digits must be present, or
		/// FormatException is thrown. A zero or negative width consumes nothing. (2, "07x") returns
		/// ("x", 7), with the leading zero counted toward the width.
		/// </summary>
		public static Tuple<string, int> getNumCharsExact(int maxNumberOfDigits, string input)
		{
			if (maxNumberOfDigits <= 0)
			{
				return new Tuple<string, int>(input, 0);
			}
			System.FormatException exception;
			switch (maxNumberOfDigits - 1)
			{
			case 0:
				if (string.IsNullOrEmpty(input))
				{
					exception = new global::System.FormatException();
					throw exception;
				}
				if (!HelperOperations.isDigit(input))
				{
					exception = new global::System.FormatException();
					throw exception;
				}
				return new Tuple<string, int>(input.Substring(1), int.Parse(input[0].ToString(), LocaleInfo.EN_US_NUMFORMAT));
			default:
			{
				if (string.IsNullOrEmpty(input))
				{
					exception = new global::System.FormatException();
					throw exception;
				}
				if (!HelperOperations.isDigit(input))
				{
					exception = new global::System.FormatException();
					throw exception;
				}
				Tuple<string, int> restResult = HelperOperations.getNumCharsExact(maxNumberOfDigits - 1, input.Substring(1));
				int restValue = restResult.Item2;
				string remaining = restResult.Item1;
				// The weight can use the remaining width directly because the recursive call
				// always reads exactly maxNumberOfDigits − 1 digits.
				return new Tuple<string, int>(remaining, int.Parse(input[0].ToString(), LocaleInfo.EN_US_NUMFORMAT) * (int)Math.Pow(10.0, (double)(maxNumberOfDigits - 1)) + restValue);
			}
			}
		}


		/// <summary>
		/// Joins the first character of each element's string form; an element whose string is
		/// empty is skipped.
		/// </summary>
		public static string abbreviatePhraseRecur<a>(FSharpList<a> strings)
		{
			if (strings.Equals(FSharpList<a>.Empty, LanguagePrimitives.GenericEqualityComparer))
			{
				return string.Empty;
			}
			if (strings.Head.ToString().Length == 0)
			{
				return HelperOperations.abbreviatePhraseRecur<a>(strings.Tail);
			}
			return string.Format("{0}{1}", strings.Head.ToString()[0], HelperOperations.abbreviatePhraseRecur<a>(strings.Tail));
		}


		/// <summary>
		/// Splits on the space character only, dropping the empty pieces left by repeated spaces,
		/// and keeps each word's first character: "hello  big world" gives "hbw". Tabs do not
		/// split, so "a\tb c" gives "ac".
		/// </summary>
		public static string abbreviatePhrase(string input)
		{
			if (string.IsNullOrEmpty(input))
			{
				return string.Empty;
			}
			return HelperOperations.abbreviatePhraseRecur<string>(ArrayModule.ToList<string>(input.Split(new char[]
			{
				' '
			}, StringSplitOptions.RemoveEmptyEntries)));
		}

		/// <summary>
		/// Read by the one-or-more white-space matchers; returns the same shared list on every
		/// call.
		/// </summary>
		[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
		public static FSharpList<char> WhiteSpaces
		{
			get
			{
				return HelperOperations.whiteSpaces;
			}
		}

		/// <summary>
		/// Each closure class derives from FSharpFunc, so an instance can stand in for an F#
		/// function value; any captured field fixes the first argument of the wrapped helper.
		/// </summary>
		internal class DigitOrSpaceFunc : FSharpFunc<string, string>
		{
			internal DigitOrSpaceFunc()
			{
			}

			public override string Invoke(string input)
			{
				return HelperOperations.getDigitforDigitOrPlaceHolderForSpaceOrEmpty(" ", input);
			}
		}

		internal class DigitOrZeroFunc : FSharpFunc<string, string>
		{
			internal DigitOrZeroFunc()
			{
			}

			public override string Invoke(string input)
			{
				return HelperOperations.getDigitforDigitOrPlaceHolderForSpaceOrEmpty("0", input);
			}
		}

		internal class DigitOrPlaceHolderFunc : FSharpFunc<string, string>
		{
			/// <summary>
			/// Captured at construction and passed as the first argument on every call.
			/// </summary>
			public string placeHolder;

			internal DigitOrPlaceHolderFunc(string placeHolder)
			{
				this.placeHolder = placeHolder;
			}

			public override string Invoke(string input)
			{
				return HelperOperations.getDigitforDigitOrPlaceHolderForSpaceOrEmpty(placeHolder, input);
			}
		}

		internal class DigitOrSomethingFunc : FSharpFunc<string, bool>
		{
			/// <summary>
			/// Captured value bound as the first argument of isDigitOrSomething.
			/// </summary>
			public string something;

			internal DigitOrSomethingFunc(string something)
			{
				this.something = something;
			}

			public override bool Invoke(string input)
			{
				return HelperOperations.isDigitOrSomething(something, input);
			}
		}

		/// <summary>
		/// Predicate given to ListModule.Exists: true when elem equals the first character of the
		/// captured input. Its caller checks that the input is non-empty before building it.
		/// </summary>
		internal class MatchesFirstCharFunc : FSharpFunc<char, bool>
		{
			public string input;

			internal MatchesFirstCharFunc(string input)
			{
				this.input = input;
			}

			public override bool Invoke(char elem)
			{
				return elem == input[0];
			}
		}

		/// <summary>
		/// Same as MatchesFirstCharFunc, but compares against the last character of the captured
		/// input.
		/// </summary>
		internal class MatchesLastCharFunc : FSharpFunc<char, bool>
		{
			public string input;

			internal MatchesLastCharFunc(string input)
			{
				this.input = input;
			}

			public override bool Invoke(char elem)
			{
				return elem == input[input.Length - 1];
			}
		}
	}
}
