using System;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using DayOfWeek = System.DayOfWeek;


namespace Mirilix.XFA.PictureClause
{
  /// <summary>
  /// FSharp helper class.
  /// </summary>
  [SuppressMessage("Microsoft.Style", "CA1706:ShortAcronymsShouldBeUppercase", Justification = "FSharp casing convention.")]
  [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", Justification = "FSharp casing convention.")]
  [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "FSharp Name convention."), 
  SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "FSharp type")]
  public static partial class HelperOperations
  {
    /// <summary>
    /// White space list
    /// </summary>
    public static FSharpList<Char> WhiteSpaces
    {
      get
      {
        return HelperOperationsCache.WhiteSpaceCharList;
      }
    }

    /// <summary>
    /// Return string passed in if the string is alphanumeric, else exception.
    /// </summary>
    /// <param name="input">string.</param>
    /// <returns>string.</returns>
    public static string getAlphaNumericChar(string input)
    {
      // Only ASCII letters and digits pass, so accented or other Unicode letters throw
      // FormatException, as do null and empty input. Only the first character is returned, not the
      // rest.
      if (string.IsNullOrEmpty(input))
      {
        throw new FormatException();
      }
      if ((input[0] >= 'a' && input[0] <= 'z') ||
          (input[0] >= 'A' && input[0] <= 'Z') ||
          (input[0] >= '0' && input[0] <= '9'))
      {
        return input[0].ToString();
      }
      throw new FormatException();
    }

    /// <summary>
    /// Removes first character from input only if the character is alphanumeric character.
    /// </summary>
    /// <param name="input">string.</param>
    /// <returns>string.</returns>
    public static string trimAlphaNumericChar(string input)
    {
      // Uses the same ASCII test as getAlphaNumericChar but returns what follows the character, so
      // a one-character input yields an empty string.
      if (string.IsNullOrEmpty(input))
      {
        throw new FormatException();
      }
      if ((input[0] >= 'a' && input[0] <= 'z') ||
          (input[0] >= 'A' && input[0] <= 'Z') ||
          (input[0] >= '0' && input[0] <= '9'))
      {
        return input.Substring(1);
      }
      throw new FormatException();
    }

    /// <summary>
    /// Removes first character from input only if the character is an alphabetic character.
    /// </summary>
    /// <param name="input">string.</param>
    /// <returns>string.</returns>
    public static string trimAlphabeticChar(string input)
    {
      // ASCII letters only. A leading digit or non-ASCII letter throws FormatException.
      if (string.IsNullOrEmpty(input))
      {
        throw new FormatException();
      }
      if ((input[0] >= 'a' && input[0] <= 'z') ||
          (input[0] >= 'A' && input[0] <= 'Z'))
      {
        return input.Substring(1);
      }
      throw new FormatException();
    }

    /// <summary>
    /// Returns string containing the first character.
    /// </summary>
    /// <param name="input">string.</param>
    /// <returns>string.</returns>
    public static string getChar(string input)
    {
      if (string.IsNullOrEmpty(input))
      {
        throw new FormatException();
      }
      return input[0].ToString();
    }

    /// <summary>
    /// Returns string containing the first character only if the character is a digit.
    /// </summary>
    /// <param name="input">string.</param>
    /// <returns>string.</returns>
    public static string getDigit(string input)
    {
      if (string.IsNullOrEmpty(input))
      {
        throw new FormatException();
      }
      if (input[0] >= '0' && input[0] <= '9')
      {
        return input[0].ToString();
      }
      throw new FormatException();
    }

    /// <summary>
    /// Returns adapted PClause DigitOrNothing.
    /// </summary>
    /// <param name="input">string.</param>
    /// <returns>string.</returns>
    public static string getDigitOrNothing(string input)
    {
      // Never throws. Null, empty and a non-digit first character all yield an empty string, so
      // callers cannot tell missing input from a non-digit.
      if (string.IsNullOrEmpty(input))
      {
        return string.Empty;
      }
      if (input[0] >= '0' && input[0] <= '9')
      {
        return input[0].ToString();
      }
      return string.Empty;
    }

    /// <summary>
    /// Returns adapted PClause DigitOrPlaceHolderForSpaceOrEmpty function with custom placeholder.
    /// </summary>
    /// <param name="placeHolder">string.</param>
    /// <param name="input">string.</param>
    /// <returns>string.</returns>
    public static string getDigitforDigitOrPlaceHolderForSpaceOrEmpty(string placeHolder, string input)
    {
      // Null and empty input count like a leading space and yield the placeholder. Any other
      // non-digit character, a tab included, throws FormatException.
      if (string.IsNullOrEmpty(input))
      {
        return placeHolder;
      }
      if (input[0] >= '0' && input[0] <= '9')
      {
        return input[0].ToString();
      }
      if (input[0] == ' ')
      {
        return placeHolder;
      }
      throw new FormatException();
    }

    /// <summary>
    /// Returns adapted PClause DigitOrSpaceForSpaceOrEmpty function.
    /// </summary>
    public static FSharpFunc<string, string> getDigitforDigitOrSpaceForSpaceOrEmpty
    {
      get
      {
        return HelperOperationsCache.DigitOrSpaceFormat;
      }
    }

    /// <summary>
    /// Returns adapted PClause DigitOrZeroForSpaceOrEmpty function.
    /// </summary>
    public static FSharpFunc<string, string> getDigitforDigitOrZeroForSpaceOrEmpty
    {
      get
      {
        return HelperOperationsCache.DigitOrZeroFormat;
      }
    }

    /// <summary>
    /// Returns adapted PClause getDigitforDigitOrEmptyForSpaceOrEmpty function.
    /// </summary>
    public static FSharpFunc<string, string> getDigitforDigitOrEmptyForSpaceOrEmpty
    {
      get
      {
        return HelperOperationsCache.DigitOrEmptyFormat;
      }
    }

    /// <summary>
    /// Returns boolean indicating whether first chacter of string is a digit or the string is equal to a custom string passed in.
    /// </summary>
    /// <param name="something">string.</param>
    /// <param name="input">string.</param>
    /// <returns>boolean.</returns>
    public static bool isDigitOrSomething(string something, string input)
    {
      // This check comes first so that an input equal to something is accepted even when empty.
      // Any other empty input makes the index below throw IndexOutOfRangeException. A null input
      // with a non-null something throws NullReferenceException.
      if (string.Equals(input, something))
      {
        return true;
      }
      if (input[0] >= '0' && input[0] <= '9')
      {
        return true;
      }
      // A longer input is also accepted when its first character alone equals something, e.g.
      // something "x" and input "x12".
      return string.Equals(input[0].ToString(), something);
    }

    /// <summary>
    /// Returns boolean indicating whether first chacter of string is a digit or the string is equal to the empty string.
    /// </summary>
    public static FSharpFunc<string, bool> isDigitOrNothing
    {
      get
      {
        return HelperOperationsCache.NothingOrDigitCheck;
      }
    }

    /// <summary>
    /// Returns boolean indicating whether first chacter of string is a digit.
    /// </summary>
    /// <param name="input">string.</param>
    /// <returns>boolean.</returns>
    public static bool isDigit(string input)
    {
      if (string.IsNullOrEmpty(input))
      {
        return false;
      }
      return input[0] >= '0' && input[0] <= '9';
    }

    /// <summary>
    /// Substring an input if it is available else returns an empty string.
    /// </summary>
    /// <param name="input">string.</param>
    /// <returns>string.</returns>
    public static string substringIfAvailable(string input)
    {
      // Drops the first character whatever it is. Null and empty both give an empty string instead
      // of throwing.
      if (string.IsNullOrEmpty(input))
      {
        return string.Empty;
      }
      return input.Substring(1);
    }

    /// <summary>
    /// Removes first character from input only if the character is a digit.
    /// </summary>
    /// <param name="input">string.</param>
    /// <returns>string.</returns>
    public static string trimDigit(string input)
    {
      // Counterpart of getDigit: that returns the leading digit, this returns what follows it.
      if (string.IsNullOrEmpty(input))
      {
        throw new FormatException();
      }
      if (input[0] >= '0' && input[0] <= '9')
      {
        return input.Substring(1);
      }
      throw new FormatException();
    }

    /// <summary>
    /// Distributes the first character and rest of the characters for an input string by applying corresponding functions and concatenates the results.
    /// </summary>
    /// <param name="firstCharacterOperator">Function to apply to extracted first character.</param>
    /// <param name="remainingCharactersOperator">Function to apply to remaining characters with the rest of the PictureClause(which might require more inputs).</param>
    /// <param name="pictureClause">Rest of the picture clause without first character.</param>
    /// <param name="input">string.</param>
    /// <returns>string.</returns>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "pictureClause", Justification = "FSharp similar parameter naming convention.")]
    [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "FSharp type."),
    SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "FSharp type."),
    SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes", Justification = "FSharp type.")]
    public static string concatenateWithSubString<a, b>(FSharpFunc<string, string> firstCharacterOperator, FSharpFunc<a, FSharpFunc<string, b>> remainingCharactersOperator, a pictureClause, string input)
    {
      // Whitespace-only input is rejected here too, so a run of spaces never reaches either
      // operator.
      if (string.IsNullOrWhiteSpace(input))
      {
        throw new ArgumentNullException();
      }

      // firstCharacterOperator receives the whole input, so it must look only at the first
      // character, as the get helpers in this class do.
      switch (input.Length)
      {
        case 0:
          throw new FormatException();

        case 1:
          return firstCharacterOperator.Invoke(input);

        default:
          if (input.Length > 1)
          {
            // With two or more characters, remainingCharactersOperator is applied first to
            // pictureClause and then to the input after its first character. The two results are
            // formatted together.
            return string.Format(StringDecoder.Decode("ᓤᒙᓦᓤᒚᓦ"), firstCharacterOperator.Invoke(input), remainingCharactersOperator.Invoke(pictureClause).Invoke(input.Substring(1)));
          }
          throw new FormatException();
      }
    }

    /// <summary>
    /// Splits a general number into a tuple for the integral part and the fractinoal part.
    /// </summary>
    /// <param name="x">string.</param>
    /// <returns>string, string.</returns>
    public static Tuple<string, string> splitIntegralFraction(string x)
    {
      if (string.IsNullOrEmpty(x))
      {
        return new Tuple<string, string>(string.Empty, string.Empty);
      }
      return new Tuple<string, string>(string.Empty, string.Empty);
    }

    /// <summary>
    /// The characters of the string in reverse order.
    /// </summary>
    /// <param name="input">string.</param>
    /// <returns>string.</returns>
    public static string reverseString(string input)
    {
      char[] chars = input.ToCharArray();
      Array.Reverse(chars);
      return new string(chars);
    }

    /// <summary>
    /// Splits a decimal number string into a tuple for the integral part and the fractinoal part. reverses the integral part.
    /// </summary>
    /// <param name="x">string.</param>
    /// <returns>string, string.</returns>
    public static Tuple<string, string> splitDecimalNumberAndReverseTheIntegralPart(string x)
    {
      if (string.IsNullOrEmpty(x))
      {
        return new Tuple<string, string>(string.Empty, string.Empty);
      }
      // Only the first dot splits the string. dotIndex - (-1) is 0 when there is no dot and 1 when
      // the dot leads.
      int dotIndex = x.IndexOf('.');
      switch (dotIndex - (-1))
      {
        case 0:
          {
            // With no dot, the whole string is the integral part.
            return new Tuple<string, string>(reverseString(x), string.Empty);
          }
        case 1:
          {
            // TrimStart removes every leading dot, so "..5" gives the fraction "5".
            return new Tuple<string, string>(string.Empty, x.TrimStart('.'));
          }
        default:
          // A trailing dot means an empty fraction. Any later dots stay in the fraction, e.g.
          // "1.2.3" gives the fraction "2.3".
          if (dotIndex == x.Length - 1)
          {
            return new Tuple<string, string>(reverseString(x.TrimEnd('.')), string.Empty);
          }
          return new Tuple<string, string>(reverseString(x.Substring(0, dotIndex)), x.Substring(dotIndex + 1, x.Length - dotIndex - 1));
      }
      
    }

    /// <summary>
    /// Splits a decimal number string into a tuple for the integral part and the fractinoal part.
    /// </summary>
    /// <param name="x">string.</param>
    /// <returns>string, string.</returns>
    [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", Justification = "FSharp type.")]
    public static Tuple<string, string> splitDecimalNumber(string x)
    {
      if (string.IsNullOrEmpty(x))
      {
        return new Tuple<string, string>(string.Empty, string.Empty);
      }
      // Examples: "123.45" gives ("123", "45"), ".5" gives ("", "5"), "7." gives ("7", "") and "7"
      // gives ("7", ""). Null and empty give two empty strings.
      int dotIndex = x.IndexOf('.');
      switch (dotIndex - (-1))
      {
        case 0:
          {
            return new Tuple<string, string>(x, string.Empty);
          }
        case 1:
          {
            return new Tuple<string, string>(string.Empty, x.TrimStart('.'));
          }
        default:
          if( dotIndex == x.Length - 1) {
            return new Tuple<string, string>(x.TrimEnd('.'), string.Empty);
          }
          return new Tuple<string, string>(x.Substring(0, dotIndex), x.Substring(dotIndex + 1, x.Length - dotIndex - 1));
      }
    }

    /// <summary>
    /// Date Formats used in Adobe.
    /// </summary>
    public static string[] dateFormats
    {
      get
      {
        return HelperOperationsCache.DateFormatPatterns;
      }
    }

    /// <summary>
    /// Parses DateTime on best effort basis, accpting multiple date formats.
    /// </summary>
    /// <param name="input">string.</param>
    /// <returns>DateTime.</returns>
    [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", Justification = "FSharp type.")]
    public static DateTime parseDateTime(string input)
    {
      DateTime output = DateTime.Now;
      // TryParse and Parse both use the current culture, so input that culture can read is parsed
      // twice. Only when that fails are the fixed patterns tried with the invariant culture. If no
      // pattern matches, FormatException is thrown. Null input throws ArgumentNullException from
      // ParseExact.
      return (DateTime.TryParse(input, out output)) 
        ? DateTime.Parse(input) 
        : DateTime.ParseExact(input, dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None);
    }

    /// <summary>
    /// Time Formats used in Adobe.
    /// </summary>
    public static string[] timeFormats
    {
      get
      {
        return HelperOperationsCache.TimeFormatPatterns;
      }
    }

    /// <summary>
    /// Parses Time on best effort basis, accpting multiple time formats.
    /// </summary>
    /// <param name="input">string.</param>
    /// <returns>DateTime.</returns>
    [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", Justification = "FSharp type.")]
    public static DateTime parseTime(string input)
    {
      DateTime output = DateTime.Now;
      // Same two-stage rule as parseDateTime. When the input holds only a time, the date part of
      // the result is the current date.
      return (DateTime.TryParse(input, out output)) 
        ? DateTime.Parse(input) 
        : DateTime.ParseExact(input, timeFormats, CultureInfo.InvariantCulture, DateTimeStyles.None);
    }

    /// <summary>
    /// Calculates the Week of the Year and returns as Two-digit string.
    /// </summary>
    /// <param name="dateTime">DateTime.</param>
    /// <returns>string.</returns>
    [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.Int32.ToString(System.String)", Justification = "FSharp -> CSharp conversion.")]
    public static string twoDigitWeekOfTheYear(DateTime dateTime)
    {
      // Weeks start on Monday, and week 1 is the first week with at least four days in the year.
      // Early January days can therefore get 52 or 53. Monday to Wednesday are moved to the
      // Thursday of the same week, so late December days get week 1 of the next year as ISO does.
      var culture = new GregorianCalendar(GregorianCalendarTypes.Localized);
      DayOfWeek day = culture.GetDayOfWeek(dateTime);
      if (day >= DayOfWeek.Monday && day <= DayOfWeek.Wednesday)
      {
        dateTime = dateTime.AddDays(3);
      }
      return (string.Format(StringDecoder.Decode("ᓤᒙᓦ"), culture.GetWeekOfYear(dateTime, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday).ToString(StringDecoder.Decode("ᒭᒛ"))));
    }

    /// <summary>
    /// Calculates the Week occurance which the datetime falls in.
    /// </summary>
    /// <param name="dateTime">DateTime.</param>
    /// <returns>int.</returns>
    public static int getWeekOfMonth(DateTime dateTime)
    {
      var firstDayOfDateTimeMonth = dateTime;
      var firstMonthDate = new DateTime(dateTime.Year, dateTime.Month, 1);
      while (true)
      {
        DateTime date = firstDayOfDateTimeMonth.Date; // This will always be midnight ie date only no time
        if (date.DayOfWeek == System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek)
        {
          break;
        }
        firstDayOfDateTimeMonth = firstDayOfDateTimeMonth.AddDays(1);
      }
      // Counts whole seven-day blocks since the first of the month, zero-based, and the time of
      // day counts. The 15th at noon is 14.5 days on, giving 2. The 8th at midnight gives 1.
      var timeSpan = dateTime.Subtract(firstMonthDate);
      return (int)Math.Truncate(timeSpan.TotalDays / 7);
    }

    /// <summary>
    /// Matches character and returns the remaining string.
    /// </summary>
    /// <param name="ch">char.</param>
    /// <param name="input">char.</param>
    /// <returns>string.</returns>
    [SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "FSharp type")]
    public static string matchChar(char ch, string input)
    {
      // StartsWith with a string argument compares culture-sensitively. Null input throws
      // NullReferenceException.
      if (input.StartsWith(ch.ToString()))
      {
        return input.Substring(1);
      }
      throw new FormatException();
    }

    /// <summary>
    /// Trims zero or more white spaces at start of the string and returns the string.
    /// </summary>
    /// <param name="input">string.</param>
    /// <returns>string.</returns>
    public static string matchZeroOrMoreWhiteSpace(string input)
    {
      // Removes every Unicode whitespace character, line breaks included, not only those in
      // WhiteSpaces. Input without leading whitespace comes back unchanged, and null input throws.
      return input.TrimStart();
    }

    /// <summary>
    /// Trims zero or more white spaces at the end of the string and returns the string.
    /// </summary>
    /// <param name="input">string.</param>
    /// <returns>string.</returns>
    public static string matchZeroOrMoreWhiteSpaceReversed(string input)
    {
      return input.TrimEnd();
    }

    /// <summary>
    /// Trims one or more white spaces at start of the string and returns the string.
    /// </summary>
    /// <param name="input">string.</param>
    /// <returns>string.</returns>
    [SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "FSharp type")]
    public static string matchOneOrMoreWhiteSpace(string input)
    {
      // The empty check must come before the match below, because LeadingCharMatcher indexes the
      // first character.
      if (input.Length == 0)
      {
        throw new FormatException();
      }
      // The leading character must be tab, vertical tab, form feed or space. TrimStart then strips
      // all leading Unicode whitespace, so "\t\n5" becomes "5" while "\n5" throws.
      if (ListModule.Exists<char>(new LeadingCharMatcher(input), WhiteSpaces))
      {
        return input.TrimStart();
      }
      throw new FormatException();
    }

    /// <summary>
    /// Trims one or more white spaces at end of the string and returns the string.
    /// </summary>
    /// <param name="input">string.</param>
    /// <returns>string.</returns>
    [SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "FSharp type")]
    public static string matchOneOrMoreWhiteSpaceReversed(string input)
    {
      if (input.Length == 0)
      {
        throw new FormatException();
      }
      // Mirror image at the end: the last character must be in WhiteSpaces, and TrimEnd then
      // removes all trailing whitespace.
      if (ListModule.Exists<char>(new LastCharMatcher(input), WhiteSpaces))
      {
        return input.TrimEnd();
      }
      throw new FormatException();
    }

    /// <summary>
    /// Converts date data from a picture clause to a date in the form of YYYY-MM-DD as appropriate to what is availble.
    /// </summary>
    /// <param name="year">int.</param>
    /// <param name="month">int.</param>
    /// <param name="day">int.</param>
    /// <returns>string.</returns>
    [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "Microsoft.FSharp.Core.PrintfFormat`4<System.Tuple`4,System.IO.TextWriter,System.String,System.String,System.String,System.String>.Invoke(System.Object,System.Object,System.Object,System.Object)", Justification = "FSharp type")]
    [SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "FSharp type.")]
    public static string convertDateDataToDate(int year, int month, int day)
    {
      // -1 marks a part as absent. The year is required. Without a month only the year is returned
      // and any day is ignored. A month without a day gives the year-month form.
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
        return string.Format(CultureInfo.CurrentCulture, StringDecoder.Decode("ᓤᒙᓦᒖᓤᒚᓦ"), year, month);
      }
      return string.Format(CultureInfo.CurrentCulture, StringDecoder.Decode("ᓤᒙᓦᒖᓤᒚᓦᒖᓤᒛᓦ"), year, month, day);
    }

    /// <summary>
    /// Calculates the number of days a day is within the year.
    /// </summary>
    /// <param name="date">DateTime.</param>
    /// <returns>double.</returns>
    public static double getDayOfTheYear(DateTime date)
    {
      // Counts from 1 January at midnight and includes the time of day. 1 February at midnight
      // gives 32, and 1 January at noon gives 1.5.
      var startOfYear = new DateTime(date.Year, 1, 1);
      var diff = date - startOfYear;
      return diff.TotalDays + 1;
    }

    /// <summary>
    /// Custom parser that accepts range of natural numbers and efficiently parses based on the number of digits appearing in the range supplied.
    /// </summary>
    /// <param name="maxNumberOfDigits">int.</param>
    /// <param name="input">string.</param>
    /// <returns>string, int, int.</returns>
    [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "FSharp type")]
    public static Tuple<string, int, int> getNumChars(int maxNumberOfDigits, string input)
    {
      // Greedily reads up to maxNumberOfDigits leading digits and returns the remaining input, the
      // value and the count of digits consumed. A count of 0 means no digit was found, which tells
      // it apart from a digit "0" that was read.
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
            string remainingString = input.Substring(1);
            return new Tuple<string, int, int>(remainingString, int.Parse(input[0].ToString(), LocaleInfo.EN_US_NUMFORMAT), 1);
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
            // Stops early when the next character is not a digit, so fewer digits than the maximum
            // are accepted.
            if (!isDigit(input.Substring(1)))
            {
              string remainingString = input.Substring(1);
              return new Tuple<string, int, int>(remainingString, int.Parse(input[0].ToString(), LocaleInfo.EN_US_NUMFORMAT), 1);
            }
            Tuple<string, int, int> result = getNumChars(maxNumberOfDigits - 1, input.Substring(1));
            int restValue = result.Item2;
            string remaining = result.Item1;
            int lenProcessed = result.Item3;
            // Each digit is weighted by the number of digits read after it, so leading zeros count
            // toward the length. A maximum of 3 on "0457x" gives ("7x", 45, 3). With ten or more
            // digits the int arithmetic can overflow.
            return new Tuple<string, int, int>(remaining, (int.Parse((input[0]).ToString(), LocaleInfo.EN_US_NUMFORMAT) * (int)Math.Pow(10, lenProcessed)) + restValue, lenProcessed + 1);
          }
      }
    }

    /// <summary>
    /// Custom parser that accepts range of natural numbers and efficiently parses based on the number of digits appearing in the range supplied. Parser fails if not available.
    /// </summary>
    /// <param name="maxNumberOfDigits">int.</param>
    /// <param name="input">string.</param>
    /// <returns>string, int.</returns>
    [SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "FSharp type.")]
    [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "FSharp type.")]
    public static Tuple<string, int> getNumCharsExact(int maxNumberOfDigits, string input)
    {
      // Unlike getNumChars, exactly maxNumberOfDigits digits must be present. Running out of input
      // or meeting a non-digit throws FormatException. A non-positive maximum consumes nothing and
      // yields 0.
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
            string remainingString = input.Substring(1);
            return new Tuple<string, int>(remainingString, int.Parse(input[0].ToString(), LocaleInfo.EN_US_NUMFORMAT));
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
            Tuple<string, int> result = getNumCharsExact(maxNumberOfDigits - 1, input.Substring(1));
            int restValue = result.Item2;
            string remaining = result.Item1;
            // The weight comes from the fixed count rather than from the digits read, which holds
            // because every level reads exactly one digit. A maximum of 2 on "07a" gives ("a", 7).
            return new Tuple<string, int>(remaining, (int.Parse(input[0].ToString(), LocaleInfo.EN_US_NUMFORMAT) * (int)Math.Pow(10, (double)maxNumberOfDigits - 1)) + restValue);
          }
      }
    }

    /// <summary>
    /// Recursively abbreviates the string, by selecting the first character.
    /// </summary>
    /// <typeparam name="a">Generic.</typeparam>
    /// <param name="strings">FSharpList of generic type a.</param>
    /// <returns>string.</returns>
    [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "FSharp type."), 
    SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "FSharp type.")]
    public static string abbreviatePhraseRecur<a>(FSharpList<a> strings)
    {
      // Recursion depth equals the word count. Each element contributes the first character of its
      // ToString text. An element with empty text throws IndexOutOfRangeException, and a null
      // element throws NullReferenceException.
      var emptyList = FSharpList<a>.Empty;
      if (strings.Equals(emptyList))
      {
        return string.Empty;
      }
      return string.Format(StringDecoder.Decode("ᓤᒙᓦᓤᒚᓦ"), strings.Head.ToString()[0], abbreviatePhraseRecur(strings.Tail));
    }

    /// <summary>
    /// Abbreviates White space, delimited list of words into initals.
    /// </summary>
    /// <param name="input">string.</param>
    /// <returns>string.</returns>
    public static string abbreviatePhrase(string input)
    {
      if (string.IsNullOrEmpty(input))
      {
        return string.Empty;
      }
      // Splitting on single spaces drops empty entries, so doubled, leading or trailing spaces
      // add no words. Tabs do not separate words.
      return abbreviatePhraseRecur<string>(ArrayModule.ToList(input.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)));
    }

    /// <summary>
    /// Applies the digit or space placeholder for space or empty input.
    /// </summary>
    [Serializable]
    internal class DigitOrSpaceFormatter : FSharpFunc<string, string>
    {
      internal DigitOrSpaceFormatter()
      {
      }

      public override string Invoke(string input)
      {
        return getDigitforDigitOrPlaceHolderForSpaceOrEmpty(StringDecoder.Decode("ᒉ"), input);
      }
    }

    /// <summary>
    /// Applies the digit or zero placeholder for space or empty input.
    /// </summary>
    [Serializable]
    internal class DigitOrZeroFormatter : FSharpFunc<string, string>
    {
      internal DigitOrZeroFormatter()
      {
      }

      public override string Invoke(string input)
      {
        return getDigitforDigitOrPlaceHolderForSpaceOrEmpty(StringDecoder.Decode("ᒙ"), input);
      }
    }

    /// <summary>
    /// Applies a custom placeholder for space or empty input.
    /// </summary>
    [Serializable]
    internal class DigitOrPlaceHolderFormatter : FSharpFunc<string, string>
    {
      public string PlaceHolder;

      /// <summary>
      /// Captures the placeholder once, so the formatter fits where a one-argument FSharpFunc is
      /// expected. DigitOrEmptyFormat passes an empty placeholder.
      /// </summary>
      internal DigitOrPlaceHolderFormatter(string placeHolder)
      {
        this.PlaceHolder = placeHolder;
      }

      public override string Invoke(string input)
      {
        return getDigitforDigitOrPlaceHolderForSpaceOrEmpty(this.PlaceHolder, input);
      }
    }

    /// <summary>
    /// Checks whether input starts with a digit or equals a custom string.
    /// </summary>
    [Serializable]
    internal class DigitOrSomethingMatcher : FSharpFunc<string, bool>
    {
      public string Something;

      /// <summary>
      /// With the empty Something used by NothingOrDigitCheck, empty input is accepted and any
      /// other input whose first character is not a digit yields false.
      /// </summary>
      internal DigitOrSomethingMatcher(string something)
      {
        this.Something = something;
      }

      public override bool Invoke(string input)
      {
        return isDigitOrSomething(this.Something, input);
      }
    }

    /// <summary>
    /// Checks whether a character equals the first character of the input.
    /// </summary>
    [Serializable]
    internal class FirstCharMatcher : FSharpFunc<char, bool>
    {
      public string Input;

      internal FirstCharMatcher(string input)
      {
        this.Input = input;
      }

      /// <summary>
      /// Input must be non-empty, or indexing throws.
      /// </summary>
      public override bool Invoke(char elem)
      {
        return elem == this.Input[0];
      }
    }

    /// <summary>
    /// Checks whether a character equals the leading character of the input.
    /// </summary>
    [Serializable]
    internal class LeadingCharMatcher : FSharpFunc<char, bool>
    {
      public string Input;

      internal LeadingCharMatcher(string input)
      {
        this.Input = input;
      }

      /// <summary>
      /// Input must be non-empty. matchOneOrMoreWhiteSpace rejects empty input before building
      /// this.
      /// </summary>
      public override bool Invoke(char elem)
      {
        return elem == this.Input[0];
      }
    }

    /// <summary>
    /// Checks whether a character equals the last character of the input.
    /// </summary>
    [Serializable]
    internal class LastCharMatcher : FSharpFunc<char, bool>
    {
      public string Input;

      internal LastCharMatcher(string input)
      {
        this.Input = input;
      }

      /// <summary>
      /// Input must be non-empty. matchOneOrMoreWhiteSpaceReversed rejects empty input before
      /// building this.
      /// </summary>
      public override bool Invoke(char elem)
      {
        return elem == this.Input[this.Input.Length - 1];
      }
    }
  }
}
