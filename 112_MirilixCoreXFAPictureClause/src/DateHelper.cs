/*
 * Reads a year from the start of picture-clause input text and returns the text after it, with the
 * day and month passed through unchanged and the parsed year added, as (rest, day, month, year).
 * Either parser throws FormatException if the year argument is already nonzero, if the digits do
 * not parse, or if the value is negative. parseYY reads exactly two characters and maps them onto
 * 1930–2029, and parseYYYY reads exactly four. WhiteSpaces exposes the shared list built in
 * Startup.DateHelper.
 */
using System;
using System.Globalization;
using Microsoft.FSharp.Core;
using Operators = Microsoft.FSharp.Core.Operators; 
using LanguagePrimitives = Microsoft.FSharp.Core.LanguagePrimitives;
using PrintfFormat = Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<System.String, System.String>, Microsoft.FSharp.Core.Unit, System.String, System.String>;
using Microsoft.FSharp.Collections;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;


namespace Mirilix.Core.XFA.PictureClause
{
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class DateHelper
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
        return global::Mirilix.Core.XFA.PictureClause.Startup.DateHelper.whiteSpaces;
      }
    }

    /// <summary>
    /// The parameters come in a different order from parseYYYY, but the tuple returned has the same
    /// layout.
    /// </summary>
    internal static Tuple<string, a, b, int> parseYY<a, b>(int year, b month, string input, a day, Microsoft.FSharp.Core.Unit unitVar)
    {
      string str;
      // length starts as the input length and is later reused to receive the parsed number.
      int length = input.Length;
      int lastIndex;
      if (1 < 0 + length)
      {
        lastIndex = 1;
      }
      else
      {
        lastIndex = 0 + length - 1;
      }
      int endIndex = lastIndex;
      // count ends up as min(input length, 2), so an empty input gives an empty prefix that fails
      // to parse.
      int count = endIndex - 0 + 1;
      string prefix;
      if (count <= 0)
      {
        prefix = string.Empty;
      }
      else
      {
        prefix = input.Substring(0, count);
      }
      str = prefix;
      length = 0;
      // NumberStyles.Integer accepts a leading sign and surrounding white space, so "-5" parses to
      // -5 and is then rejected below because it is negative.
      bool parsed = int.TryParse(str, NumberStyles.Integer, LocaleInfo.EN_US_NUMFORMAT, out length);
      FormatException exception;
      if (year != 0)
      {
        exception = new FormatException();
        throw exception;
      }
      // This is a two-digit pivot: "75xyz" gives 1975 with rest "xyz", and "05" gives 2005.
      if (parsed && count == 2)
      {
        if (length >= 30)
        {
          return new Tuple<string, a, b, int>(input.Substring(2), day, month, 1900 + length);
        }
        if (length >= 0)
        {
          return new Tuple<string, a, b, int>(input.Substring(2), day, month, 2000 + length);
        }
        exception = new FormatException();
        throw exception;
      }
      exception = new FormatException();
      throw exception;
    }

    public static Tuple<string, a, b, int> parseYYYY<a, b>(string input, a day, b month, int year)
    {
      FormatException exception;
      // This length check makes count always 4 below.
      if (input.Length < 4)
      {
        exception = new FormatException();
        throw exception;
      }
      string str;
      int length = input.Length;
      int lastIndex;
      if (3 < 0 + length)
      {
        lastIndex = 3;
      }
      else
      {
        lastIndex = 0 + length - 1;
      }
      int endIndex = lastIndex;
      int count = endIndex - 0 + 1;
      string prefix;
      if (count <= 0)
      {
        prefix = string.Empty;
      }
      else
      {
        prefix = input.Substring(0, count);
      }
      str = prefix;
      length = 0;
      bool parsed = int.TryParse(str, NumberStyles.Integer, LocaleInfo.EN_US_NUMFORMAT, out length);
      if (year != 0)
      {
        exception = new FormatException();
        throw exception;
      }
      // Any four characters that parse to a non-negative value are accepted; "2024AB" gives year
      // 2024 with rest "AB".
      if (parsed && (length >= 0))
      {
        return new Tuple<string, a, b, int>(input.Substring(4), day, month, length);
      }
      exception = new FormatException();
      throw exception;
    }
  }
}
