/*
 * Parses the meridiem marker and numeric UTC offsets from time picture input. Each parser takes
 * the remaining text and the fields gathered so far, and returns the unconsumed text with those
 * fields, replacing only the ones it parses or throwing FormatException. The zone parsers skip a
 * leading sign character, read two hour digits through HelperOperations.getNumCharsExact, and then
 * optionally read two minute digits, either directly or after a colon. Offsets are limited to
 * ±14:00, and the minus variants negate both hours and minutes. System.Tuple holds at most seven
 * items, so the last three fields travel in a nested tuple as the eighth item.
 */
using System;
using Microsoft.FSharp.Core;
using Operators = Microsoft.FSharp.Core.Operators; 
using LanguagePrimitives = Microsoft.FSharp.Core.LanguagePrimitives;
using PrintfFormat = Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<System.String, System.String>, Microsoft.FSharp.Core.Unit, System.String, System.String>;
using Microsoft.FSharp.Collections;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;


namespace Mirilix.Core.XFA.PictureClause
{
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class TimeHelper
  {
    /// <summary>
    /// Returns tab, vertical tab, form feed and space, in that order, from the list built by the
    /// Startup class's static constructor.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpList<char> WhiteSpaces
    {
      get
      {
        return global::Mirilix.Core.XFA.PictureClause.Startup.TimeHelper.whiteSpaces;
      }
    }

    public static Tuple<string, a, b, c, d, e, f, Tuple<g, h, string>> parseA<a, b, c, d, e, f, g, h>(string input, a hr, b min, c sec, d thou, e zone, f offH, g offM, h meri, string meriName)
    {
      FormatException exception;
      // A meridiem that has already been recorded makes a second marker in the same input an
      // error.
      if (!Operators.Equals(meriName, string.Empty))
      {
        exception = new FormatException();
        throw exception;
      }
      // The match is case-sensitive, so "am" falls through to the exception, and "AM10" returns
      // rest "10" with meriName "AM".
      if (input.StartsWith("AM"))
      {
        return new Tuple<string, a, b, c, d, e, f, Tuple<g, h, string>>(input.Substring(2), hr, min, sec, thou, zone, offH, new Tuple<g, h, string>(offM, meri, "AM"));
      }
      if (input.StartsWith("PM"))
      {
        return new Tuple<string, a, b, c, d, e, f, Tuple<g, h, string>>(input.Substring(2), hr, min, sec, thou, zone, offH, new Tuple<g, h, string>(offM, meri, "PM"));
      }
      exception = new FormatException();
      throw exception;
    }

    /// <summary>
    /// The parameters arrive in a different order from the returned tuple (rest, hr, min, sec,
    /// thou, zone, offH, (offM, meri, meriName)), and the zone field is always set to "".
    /// </summary>
    internal static Tuple<string, a, b, c, d, string, int, Tuple<int, e, f>> parseZonePlus<a, b, c, d, e, f>(d thou, c sec, b min, f meriName, e meri, string input, a hr, Microsoft.FSharp.Core.Unit unitVar)
    {
      // Substring(1) drops the sign character; Item1 is taken as the text after the hour digits
      // and Item2 as the hour value.
      Tuple<string, int> hourTuple = HelperOperations.getNumCharsExact(2, input.Substring(1));
      string str = hourTuple.Item1;
      int hours = hourTuple.Item2;
      Tuple<string, int> minuteTuple;
      string rest;
      int minutes;
      FormatException exception;
      // Minutes are read only when two digits follow directly; if the hour step leaves "30Z" with
      // hour 5, the result is offset (5, 30) with rest "Z".
      if (str.Length > 1 && HelperOperations.isDigitChar(str[0]) && HelperOperations.isDigitChar(str[1]))
      {
        minuteTuple = HelperOperations.getNumCharsExact(2, str);
        rest = minuteTuple.Item1;
        minutes = minuteTuple.Item2;
        // This allows |hours| up to 14, but 14 only with zero minutes: "+1400" passes, while
        // "+1401" and "+1500" throw.
        if (Math.Abs(hours) <= 14 && ((Math.Abs(hours) != 14) || (Math.Abs(minutes) <= 0)))
        {
          return new Tuple<string, a, b, c, d, string, int, Tuple<int, e, f>>(rest, hr, min, sec, thou, "", hours, new Tuple<int, e, f>(minutes, meri, meriName));
        }
        exception = new FormatException();
        throw exception;
      }
      if (Math.Abs(hours) > 14)
      {
        exception = new FormatException();
        throw exception;
      }
      // Without minute digits the offset is hours only, the minutes are 0, and the text after the
      // hours is returned as it is.
      return new Tuple<string, a, b, c, d, string, int, Tuple<int, e, f>>(str, hr, min, sec, thou, "", hours, new Tuple<int, e, f>(0, meri, meriName));
    }

    internal static Tuple<string, a, b, c, d, string, int, Tuple<int, e, f>> parseZoneMinus<a, b, c, d, e, f>(d thou, c sec, b min, f meriName, e meri, string input, a hr, Microsoft.FSharp.Core.Unit unitVar)
    {
      Tuple<string, int> hourTuple = HelperOperations.getNumCharsExact(2, input.Substring(1));
      string str = hourTuple.Item1;
      int hours = hourTuple.Item2;
      Tuple<string, int> minuteTuple;
      string rest;
      int minutes;
      FormatException exception;
      if (str.Length > 1 && HelperOperations.isDigitChar(str[0]) && HelperOperations.isDigitChar(str[1]))
      {
        minuteTuple = HelperOperations.getNumCharsExact(2, str);
        rest = minuteTuple.Item1;
        minutes = minuteTuple.Item2;
        if (Math.Abs(hours) <= 14 && ((Math.Abs(hours) != 14) || (Math.Abs(minutes) <= 0)))
        {
          // Both components are negated so they share a sign: "-0530" yields hours -5 and minutes
          // -30.
          return new Tuple<string, a, b, c, d, string, int, Tuple<int, e, f>>(rest, hr, min, sec, thou, "", hours * -1, new Tuple<int, e, f>(minutes * -1, meri, meriName));
        }
        exception = new FormatException();
        throw exception;
      }
      if (Math.Abs(hours) > 14)
      {
        exception = new FormatException();
        throw exception;
      }
      return new Tuple<string, a, b, c, d, string, int, Tuple<int, e, f>>(str, hr, min, sec, thou, "", hours * -1, new Tuple<int, e, f>(0, meri, meriName));
    }

    internal static Tuple<string, a, b, c, d, string, int, Tuple<int, f, g>> parseZoneColonPlus<a, b, c, d, f, g>(d thou, c sec, b min, g meriName, f meri, string input, a hr, Microsoft.FSharp.Core.Unit unitVar)
    {
      Tuple<string, int> hourTuple = HelperOperations.getNumCharsExact(2, input.Substring(1));
      string str = hourTuple.Item1;
      int hours = hourTuple.Item2;
      Tuple<string, int> minuteTuple;
      string rest;
      int minutes;
      FormatException exception;
      // The colon variant needs ':' followed by two digits; for "+0530" the text after the hours
      // is "30", which fails this test and is left unconsumed.
      if (str.Length > 2 && Operators.Equals(str[0], ':') && HelperOperations.isDigitChar(str[1]) && HelperOperations.isDigitChar(str[2]))
      {
        // Substring(1) skips the colon, so "+05:30" gives hours 5 and minutes 30.
        minuteTuple = HelperOperations.getNumCharsExact(2, str.Substring(1));
        rest = minuteTuple.Item1;
        minutes = minuteTuple.Item2;
        if (Math.Abs(hours) <= 14 && ((Math.Abs(hours) != 14) || (Math.Abs(minutes) <= 0)))
        {
          return new Tuple<string, a, b, c, d, string, int, Tuple<int, f, g>>(rest, hr, min, sec, thou, "", hours, new Tuple<int, f, g>(minutes, meri, meriName));
        }
        exception = new FormatException();
        throw exception;
      }
      if (Math.Abs(hours) > 14)
      {
        exception = new FormatException();
        throw exception;
      }
      // Without a colon and minute digits only the hour offset applies, and the minutes are 0.
      return new Tuple<string, a, b, c, d, string, int, Tuple<int, f, g>>(str, hr, min, sec, thou, "", hours, new Tuple<int, f, g>(0, meri, meriName));
    }

    internal static Tuple<string, a, b, c, d, string, int, Tuple<int, f, g>> parseZoneColonMinus<a, b, c, d, f, g>(d thou, c sec, b min, g meriName, f meri, string input, a hr, Microsoft.FSharp.Core.Unit unitVar)
    {
      Tuple<string, int> hourTuple = HelperOperations.getNumCharsExact(2, input.Substring(1));
      string str = hourTuple.Item1;
      int hours = hourTuple.Item2;
      Tuple<string, int> minuteTuple;
      string rest;
      int minutes;
      FormatException exception;
      if (str.Length > 2 && Operators.Equals(str[0], ':') && HelperOperations.isDigitChar(str[1]) && HelperOperations.isDigitChar(str[2]))
      {
        minuteTuple = HelperOperations.getNumCharsExact(2, str.Substring(1));
        rest = minuteTuple.Item1;
        minutes = minuteTuple.Item2;
        if (Math.Abs(hours) <= 14 && ((Math.Abs(hours) != 14) || (Math.Abs(minutes) <= 0)))
        {
          // Both components are negated together, so "-05:30" yields -5 and -30.
          return new Tuple<string, a, b, c, d, string, int, Tuple<int, f, g>>(rest, hr, min, sec, thou, "", hours * -1, new Tuple<int, f, g>(minutes * -1, meri, meriName));
        }
        exception = new FormatException();
        throw exception;
      }
      if (Math.Abs(hours) > 14)
      {
        exception = new FormatException();
        throw exception;
      }
      return new Tuple<string, a, b, c, d, string, int, Tuple<int, f, g>>(str, hr, min, sec, thou, "", hours * -1, new Tuple<int, f, g>(0, meri, meriName));
    }
  }
}
