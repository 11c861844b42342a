/*
 * Turns input text into a canonical value by walking a parsed picture-clause tree. Each clause
 * kind is dispatched by its Tag or runtime case, and each token list runs through ListModule.Fold
 * with a small FSharpFunc folder and stepper pair that carries the remaining input, the output so
 * far and per-kind state. Numeric clauses fold over reversed token lists. Date and time clauses
 * collect fields that are then checked and rendered as text, and compound clauses join a date part
 * and a time part. Mismatches are signalled by FormatException, which inputParse turns into
 * returning the input unchanged and validate turns into false.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

using Mirilix.XFA.PictureClause;
using AST = Mirilix.XFA.PictureClause.AST;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Reflection;
using System.Diagnostics;

namespace Mirilix.XFA.PictureClause
{
  public static partial class InputParser
  {
    /// <summary>
    /// Handles a global token on the front-consuming paths. The result pairs the input left after
    /// the token with an output that is always empty, so a global token never adds to the produced
    /// value. Tag 1 removes only leading white space via TrimStart; tag 0 and every other tag go to
    /// the HelperOperations matchers.
    /// </summary>
    public static Tuple<string, string> inputParseGlobalSymbolPictureClause(AST.globalToken tpc, string input)
    {
      AST.globalToken globalToken = tpc;
      switch (globalToken.Tag)
      {
        case 0:
          return new Tuple<string, string>(
            HelperOperations.matchAnyCharacter(input), 
            string.Empty);
        case 1:
          return new Tuple<string, string>(input.TrimStart(), string.Empty);
        default:
          return new Tuple<string, string>(
            HelperOperations.matchOneOrMoreWhiteSpace(input), 
            string.Empty);
      }
    }

    /// <summary>
    /// Consumes one common token from the front of the input and returns the rest with empty
    /// output. COMMENT and LITERAL behave the same: the input must start with the token's text or
    /// FormatException is thrown. For example, literal "-" on "-12" leaves "12". Any other case is
    /// cast to GlobalToken, so a case without a branch here fails with InvalidCastException.
    /// </summary>
    public static Tuple<string, string> inputParsCommonToken(
      AST.commonToken ct, 
      string input)
    {
      AST.commonToken commonToken = ct;
      if (commonToken is AST.commonToken.COMMENT)
      {
        AST.commonToken.COMMENT comment = (AST.commonToken.COMMENT)ct;
        string item = comment.Item;
        if (input.StartsWith(item))
        {
          return new Tuple<string, string>(input.Substring(item.Length), "");
        }
        throw new FormatException();
      }

      if (commonToken is AST.commonToken.LITERAL)
      {
        AST.commonToken.LITERAL literal = (AST.commonToken.LITERAL)ct;
        string item = literal.Item;
        if (input.StartsWith(item))
        {
          return new Tuple<string, string>(input.Substring(item.Length), "");
        }
        throw new FormatException();
      }
      AST.commonToken.GlobalToken globalToken2 = 
        (AST.commonToken.GlobalToken)ct;
      return inputParseGlobalSymbolPictureClause(globalToken2.Item, input);
    }

    /// <summary>
    /// Consumes one text token and reports, as its output, the first character of the input as it
    /// was before the token's helper ran. Reading input[0] needs at least one character. Tags 2 and
    /// 3 share trimAlphaNumericChar. The default branch treats the token as a wrapped common token,
    /// whose output is always empty.
    /// </summary>
    public static Tuple<string, string> inputParseTextToken(
      AST.textToken tpc, 
      string input)
    {
      switch (tpc.Tag)
      {
        case 0:
          return new Tuple<string, string>(
            HelperOperations.trimAlphabeticChar(input), 
            input[0].ToString());
        case 1:
          return new Tuple<string, string>(
            HelperOperations.matchAnyCharacter(input), 
            input[0].ToString());
        case 2:
          return new Tuple<string, string>(
            HelperOperations.trimAlphaNumericChar(input), 
            input[0].ToString());
        case 3:
          return new Tuple<string, string>(
            HelperOperations.trimAlphaNumericChar(input), 
            input[0].ToString());
        case 4:
          return new Tuple<string, string>(
            HelperOperations.trimDigit(input), 
            input[0].ToString());
        default:
          AST.textToken.TEXT_COMMON_TOKEN comment = (AST.textToken.TEXT_COMMON_TOKEN)tpc;
          return inputParsCommonToken(comment.Item, input);
      }
    }

    /// <summary>
    /// Numeric counterpart of the global-token handling. It trims from the end of the input, with
    /// TrimEnd for tag 1 and the Reversed matchers otherwise, which fits the numeric callers that
    /// fold over a reversed token list. Only the remaining input is returned; the caller supplies
    /// the empty output.
    /// </summary>
    public static string trimGlobalNumeric(AST.globalToken tpc, string input)
    {
      switch (tpc.Tag)
      {
        case 0:
          return HelperOperations.matchAnyCharacterReversed(input);
        case 1:
          return input.TrimEnd();
        default:
          return HelperOperations.matchOneOrMoreWhiteSpaceReversed(input);
      }
    }

    /// <summary>
    /// Applies a common token during a numeric fold and returns the full eight-slot numeric state.
    /// COMMENT and LITERAL text both go to NumericHelper.trimNumericComLit with the incoming state.
    /// A global token trims the end of the input, yields empty output, passes every state value
    /// through untouched and reports false in the seventh slot. NumTokenStepper ORs that slot into
    /// its sticky negative flag, so a global token never clears an earlier sign. The generic
    /// parameters carry the state values without this method reading them.
    /// </summary>
    public static Tuple<string, string, a, b, c, d, bool, Tuple<e>> trimCommonTokenNumeric<a, b, c, d, e>(
      AST.commonToken ct, 
      string input, a stateBuf, 
      b stateRadix, 
      c stateNeedRadix, 
      d stateComma, 
      e statePar)
    {
      AST.commonToken commonToken = ct;
      if (!(commonToken is AST.commonToken.COMMENT))
      {
        if (commonToken is AST.commonToken.LITERAL)
        {
          AST.commonToken.LITERAL literal = (AST.commonToken.LITERAL)ct;
          string item = literal.Item;

          return NumericHelper.trimNumericComLit(
            item, 
            input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
        }
        AST.commonToken.GlobalToken globalToken = (AST.commonToken.GlobalToken)ct;
        AST.globalToken item2 = globalToken.Item;
        return new Tuple<string, string, a, b, c, d, bool, Tuple<e>>(
          trimGlobalNumeric(item2, input), 
          "", 
          stateBuf, 
          stateRadix, 
          stateNeedRadix, 
          stateComma, 
          false, 
          new Tuple<e>(statePar));
      }
      AST.commonToken.COMMENT comment = (AST.commonToken.COMMENT)ct;
      string item3 = comment.Item;
      return NumericHelper.trimNumericComLit(
        item3, 
        input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
    }

    /// <summary>
    /// Maps a numeric token's tag to the NumericHelper routine that consumes it. The state keeps
    /// one shape throughout: remaining input, output for this token, a buffer count, three flags
    /// and, in Rest, the parenthesis flag. Tags 0 and 2 both use trimNumericLoose. The caller holds
    /// the negative flag itself: it is not passed in here, and the seventh slot returned reports
    /// only what this token found.
    /// </summary>
    public static Tuple<string, string, int, bool, bool, bool, bool, Tuple<bool>> inputParseNumToken(
      AST.numToken tcp,
      string input,
      int stateBuf,
      bool stateRadix,
      bool stateNeedRadix,
      bool stateComma,
      bool statePar)
    {
      AST.numToken numToken = tcp;
      switch (numToken.Tag)
      {
        case 0:
          return NumericHelper.trimNumericLoose(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
        case 1:
          return NumericHelper.trimNumericStrict(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
        case 2:
          return NumericHelper.trimNumericLoose(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
        case 3:
          return NumericHelper.trimZ(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
        case 4:
          return NumericHelper.trimSign(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
        case 5:
          return NumericHelper.trimSignLower(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
        case 6:
          return NumericHelper.trimExponent(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
        case 7:
          return NumericHelper.trimDollar(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
        case 8:
          throw new NotImplementedException();
        case 9:
          return NumericHelper.trimCR(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
        case 10:
          return NumericHelper.trimcr(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
        case 11:
          return NumericHelper.trimDB(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
        case 12:
          return NumericHelper.trimdb(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
        case 13:
          return NumericHelper.trimLeftPar(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
        case 14:
          return NumericHelper.trimRightPar(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
        case 15:
          return NumericHelper.trimPeriod(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
        case 16:
          return NumericHelper.trimV(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
        case 17:
          return NumericHelper.trimv(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
        case 18:
          return NumericHelper.trimComma(input, stateBuf, stateRadix, stateNeedRadix, statePar);
        case 19:
          return NumericHelper.trimPercent(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
        default:
          AST.numToken.NUM_COMMON_TOKEN commonToken = (AST.numToken.NUM_COMMON_TOKEN)tcp;
          AST.commonToken item = commonToken.Item;
          return trimCommonTokenNumeric(item, input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
      }
    }

    // globalToken : anyCharacter, leadingAndTrailingWhiteSpace, oneOrMoreWhiteSpace
    public static string trimGlobalDate(AST.globalToken tpc, string input)
    {
      // Date parsing consumes global tokens from the front, unlike trimGlobalNumeric. Tag 1 strips
      // only leading white space.
      switch (tpc.Tag)
      {
        case 0:
          return HelperOperations.matchAnyCharacter(input);
        case 1:
          return input.TrimStart();
        default:
          return HelperOperations.matchOneOrMoreWhiteSpace(input);
      }
    }

    /// <summary>
    /// Applies a common token during date parsing and returns the remaining input together with the
    /// day, month and year slots. COMMENT and LITERAL both go to DateHelper.trimDateComLit. A
    /// global token only trims the front of the input and passes the three fields through
    /// unchanged. The generic parameters let the fields travel without this method reading them.
    /// </summary>
    public static Tuple<string, f, g, h> trimCommonTokenDate<f, g, h>(
      AST.commonToken ct, 
      string input, 
      f day, 
      g month, 
      h year)
    {
      AST.commonToken commonToken = ct;
      if (!(commonToken is AST.commonToken.COMMENT))
      {
        if (commonToken is AST.commonToken.LITERAL)
        {
          AST.commonToken.LITERAL literal = (AST.commonToken.LITERAL)ct;
          string item = literal.Item;
          return DateHelper.trimDateComLit(item, input, day, month, year);
        }
        AST.commonToken.GlobalToken globalToken = (AST.commonToken.GlobalToken)ct;
        AST.globalToken item2 = globalToken.Item;
        return new Tuple<string, f, g, h>(
          trimGlobalDate(item2, input), 
          day, 
          month, year);
      }
      AST.commonToken.COMMENT comment = (AST.commonToken.COMMENT)ct;
      string item3 = comment.Item;
      return DateHelper.trimDateComLit(item3, input, day, month, year);
    }

    /// <summary>
    /// Dispatches one date token by tag to the matching DateHelper parser. Each parser receives the
    /// remaining input and the day, month and year gathered so far, and returns the updated
    /// four-slot state. Any tag past the listed ones is cast to DATE_COMMON_TOKEN and handled as a
    /// common token. The case numbers here must line up with the order of the dateToken cases.
    /// </summary>
    public static Tuple<string, int, int, int> inputParseDateToken(
      AST.dateToken token,
      string input,
      int day,
      int month,
      int year)
    {
      AST.dateToken dateToken = token;
      switch (dateToken.Tag)
      {
        case 0:
          return DateHelper.parseD(input, day, month, year);
        case 1:
          return DateHelper.parseDD(input, day, month, year);
        case 2:
          return DateHelper.parseJ(input, day, month, year);
        case 3:
          return DateHelper.parseJJJ(input, day, month, year);
        case 4:
          return DateHelper.parseM(input, day, month, year);
        case 5:
          return DateHelper.parseMM(input, day, month, year);
        case 6:
          return DateHelper.parseMMM(input, day, month, year);
        case 7:
          return DateHelper.parseMMMM(input, day, month, year);
        case 8:
          return DateHelper.parseE(input, day, month, year);
        case 9:
          return DateHelper.parseEEE(input, day, month, year);
        case 10:
          return DateHelper.parseEEEE(input, day, month, year);
        case 11:
          return DateHelper.parsee(input, day, month, year);
        case 12:
          return DateHelper.parseG(input, day, month, year);
        case 13:
          return DateHelper.parseYY(input, day, month, year);
        case 14:
          return DateHelper.parseYYYY(input, day, month, year);
        case 15:
          return DateHelper.parsew(input, day, month, year);
        case 16:
          return DateHelper.parseWW(input, day, month, year);
        default:
          AST.dateToken.DATE_COMMON_TOKEN commonToken = (AST.dateToken.DATE_COMMON_TOKEN)token;
          AST.commonToken item = commonToken.Item;
          return trimCommonTokenDate(item, input, day, month, year);
      }
    }

    /// <summary>
    /// Uses the same front-trimming rule as trimGlobalDate on the time path: tag 0 uses
    /// matchAnyCharacter, tag 1 uses TrimStart, and any other tag uses matchOneOrMoreWhiteSpace.
    /// </summary>
    public static string trimGlobalTime(AST.globalToken tpc, string input)
    {
      switch (tpc.Tag)
      {
        case 0:
          return HelperOperations.matchAnyCharacter(input);
        case 1:
          return input.TrimStart();
        default:
          return HelperOperations.matchOneOrMoreWhiteSpace(input);
      }
    }

    /// <summary>
    /// Applies a common token during time parsing. The ten time fields travel in an eight-slot
    /// tuple whose Rest holds offset minutes, the meridiem flag and the meridiem name. COMMENT and
    /// LITERAL go to TimeHelper.trimTimeComLit. A global token trims the front of the input and
    /// repacks every field unchanged, so the slot order built here must match the one
    /// TimeStateFolder unpacks.
    /// </summary>
    public static Tuple<string, i, j, k, l, m, n, Tuple<o, p, q>> trimCommonTokenTime<i, j, k, l, m, n, o, p, q>(
      AST.commonToken ct, 
      string input, 
      i hour, 
      j min, 
      k sec, 
      l thou, 
      m zone, 
      n offH, 
      o offM, 
      p meri, 
      q meriName)
    {
      AST.commonToken commonToken = ct;
      if (!(commonToken is AST.commonToken.COMMENT))
      {
        if (commonToken is AST.commonToken.LITERAL)
        {
          AST.commonToken.LITERAL literal = (AST.commonToken.LITERAL)ct;
          string item = literal.Item;
          return TimeHelper.trimTimeComLit(item, input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
        }
        AST.commonToken.GlobalToken globalToken = (AST.commonToken.GlobalToken)ct;
        AST.globalToken item2 = globalToken.Item;
        return new Tuple<string, i, j, k, l, m, n, Tuple<o, p, q>>(
          trimGlobalTime(item2, input), 
          hour, 
          min, 
          sec, 
          thou, 
          zone, 
          offH, 
          new Tuple<o, p, q>(offM, meri, meriName));
      }
      AST.commonToken.COMMENT comment = (AST.commonToken.COMMENT)ct;
      string item3 = comment.Item;
      return TimeHelper.trimTimeComLit(item3, input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
    }

    /// <summary>
    /// Dispatches one time token by tag to its TimeHelper parser; the default branch unwraps a
    /// TIME_COMMON_TOKEN. Every parser gets all ten fields and returns the full state in the same
    /// slot order. The int fields arrive as int.MaxValue when no earlier token set them, which is
    /// how inputParseTime tells an unset field from a zero.
    /// </summary>
    public static Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>> inputParseTimeToken(
      AST.timeToken token,
      string input,
      int hour,
      int min,
      int sec,
      int thou,
      string zone,
      int offH,
      int offM,
      bool meri,
      string meriName)
    {
      AST.timeToken timeToken = token;
      switch (timeToken.Tag)
      {
        case 0:
          return TimeHelper.parseh(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
        case 1:
          return TimeHelper.parsehh(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
        case 2:
          return TimeHelper.parsek(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
        case 3:
          return TimeHelper.parsekk(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
        case 4:
          return TimeHelper.parseH(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
        case 5:
          return TimeHelper.parseHH(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
        case 6:
          return TimeHelper.parseK(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
        case 7:
          return TimeHelper.parseKK(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
        case 8:
          return TimeHelper.parseTimeM(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
        case 9:
          return TimeHelper.parseTimeMM(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
        case 10:
          return TimeHelper.parseS(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
        case 11:
          return TimeHelper.parseSS(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
        case 12:
          return TimeHelper.parseFFF(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
        case 13:
          return TimeHelper.parseA(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
        case 14:
          return TimeHelper.parseZ(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
        case 15:
          return TimeHelper.parsez(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
        case 16:
          return TimeHelper.parsezz(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
        default:
          AST.timeToken.TIME_COMMON_TOKEN commonToken = (AST.timeToken.TIME_COMMON_TOKEN)token;
          AST.commonToken item = commonToken.Item;
          return trimCommonTokenTime(item, input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
      }
    }

    /// <summary>
    /// Parses the accumulated text as a double with the en-US number format, so the decimal
    /// separator is a period whatever the current culture. Unlike processPercent, it returns the
    /// number rather than its text. A malformed string throws FormatException from double.Parse.
    /// </summary>
    public static double processExponent(string toConvert)
    {
      return double.Parse(toConvert, LocaleInfo.EN_US_NUMFORMAT);
    }

    /// <summary>
    /// Converts the accumulated text to a number string. A '%' is accepted only as the very last
    /// character, and it divides the value by 100. Example: "12.5%" gives 0.125, and "1%2" throws
    /// FormatException. Parsing and formatting both use the en-US format.
    /// </summary>
    public static string processPercent(string toConvert)
    {
      // IndexOf finds the first '%'. Input with a second '%', such as "5%%", therefore also fails,
      // because the first '%' can then not be the last character.
      if (toConvert.Contains("%"))
      {
        if (toConvert.IndexOf("%") != toConvert.Length - 1)
        {
          throw new FormatException();
        }
        return (double.Parse(
            toConvert.Substring(0, toConvert.Length - 1), LocaleInfo.EN_US_NUMFORMAT) / 100.0).ToString(LocaleInfo.EN_US_NUMFORMAT);
      }
      // Without a '%' the text is still parsed and then formatted again, so it comes back in the
      // normalized en-US form. For instance, "007.50" becomes "7.5".
      return double.Parse(toConvert, LocaleInfo.EN_US_NUMFORMAT).ToString(LocaleInfo.EN_US_NUMFORMAT);
    }

    /// <summary>
    /// Runs the numeric tokens over the input with NumStateFolder, then turns the collected text
    /// into a number string. The fold starts from the unchanged input, empty output, a zero buffer
    /// count and every flag false. Callers pass the tokens already reversed. The result pairs the
    /// unconsumed input with the number text, or with an empty string when no token produced
    /// output.
    /// </summary>
    public static Tuple<string, string> inputParseNumber(FSharpList<AST.numToken> npc, string input)
    {
      Tuple<string, string, int, bool, bool, bool, bool, Tuple<bool>> tuple = ListModule.Fold(
        new NumStateFolder(), 
        new Tuple<string, string, int, bool, bool, bool, bool, Tuple<bool>>(
          input, string.Empty, 0, 
          false, false, false, false, 
          new Tuple<bool>(false)), 
        npc);
      string item2 = tuple.Item2;
      string item3 = tuple.Item1;
      // A positive buffer count rejects the input when the fourth slot, the flag passed back in as
      // stateRadix, is still set at the end of the fold.
      if (tuple.Item3 > 0 && tuple.Item4)
      {
        throw new FormatException();
      }
      // Empty output skips processPercent, whose double.Parse would throw on an empty string. The
      // caller then decides whether leftover input is acceptable.
      if (string.Equals(item2, string.Empty))
      {
        return new Tuple<string, string>(item3, string.Empty);
      }
      // The seventh slot is the sticky negative flag kept by NumTokenStepper. The sign is
      // prepended before conversion, so "12.5" with the flag becomes "-12.5", and "12.5%" with the
      // flag becomes "-0.125".
      if (
        tuple.Item7)
      {
        return new Tuple<string, string>(item3, processPercent("-" + item2));
      }
      return new Tuple<string, string>(item3, processPercent(item2));
    }

    /// <summary>
    /// Renders day, month and year as text and accepts it only if DateTime.TryParseExact matches
    /// one of HelperOperations.dateFormats under the invariant culture; otherwise it throws
    /// FormatException. The value returned is the text, not the parsed DateTime. The year is
    /// written without padding, while month and day are padded to two digits, so month 3 and day 5
    /// become "03" and "05".
    /// </summary>
    internal static string BuildDateString(int day, int month, int year)
    {
      string text;
      // A zero day with a non-zero month and year takes a decoded suffix in place of the day part.
      // Every other combination, zeros included, uses the full year-month-day pattern and leaves
      // rejection to TryParseExact.
      if (day == 0 && month != 0 && year != 0)
      {
        text = year.ToString() + "-" + month.ToString("00") + StringDecoder.Decode("ᒖᒙᒚ");
      }
      else
      {
        text = year.ToString() + "-" + month.ToString("00") + "-" + day.ToString("00");
      }
      bool parsed = DateTime.TryParseExact(
        text,
        HelperOperations.dateFormats,
        CultureInfo.InvariantCulture, DateTimeStyles.None,
        out DateTime parsedDate);
      if (!parsed)
      {
        throw new FormatException();
      }
      return text;
    }

    /// <summary>
    /// Produces the canonical date text from the collected fields. A month of -1 selects
    /// day-of-year mode, in which day counts from the first of January of the given year. Any other
    /// month goes to BuildDateString.
    /// </summary>
    public static string validateDate<r>(
      r input, 
      int day, int month, 
      int year)
    {
      if (month == -1)
      {
        // A year of 0 or below is rejected here, before the DateTime constructor, which accepts
        // only years from 1 upward.
        if (year <= 0)
        {
          throw new FormatException();
        }
        DateTime dateTime = new DateTime(year, 1, 1);
        // Day N becomes an offset of N-1 days. Day 1 therefore stays on the first of January, and
        // day 32 lands on day 1 of month 2.
        TimeSpan value = new TimeSpan(day - 1, 0, 0, 0);
        DateTime t = dateTime + value;
        string text = 
          t.Year.ToString() + 
          "-" + 
          t.Month.ToString("00") + 
          "-" + 
          t.Day.ToString("00");
        bool parsed = DateTime.TryParseExact(
        text, 
        HelperOperations.dateFormats, 
        CultureInfo.InvariantCulture, DateTimeStyles.None, 
        out DateTime item2);
        // A result in another year rejects the value. Day 0 or a negative day falls back into the
        // previous year, and day 366 of a 365-day year moves into the next one.
        if (t.Year != year || 
          !parsed)
        {
          throw new FormatException();
        }
        return text;
      }
      return BuildDateString(day, month, year);
    }

    /// <summary>
    /// Returns the hour unchanged unless a meridiem token was seen. When one was, the hour moves
    /// into the afternoon only if its name is exactly "PM" (ordinal comparison). Example: hr 3
    /// with "PM" gives 15, hr 12 with "PM" gives 12, and hr 12 with "AM" gives 0.
    /// </summary>
    public static int hourAdjuster(int hr, bool meri, string meriName)
    {
      // Any name other than exactly "PM", including "pm" or an empty name, takes the morning
      // branch, which changes only 12 to 0.
      if (!meri)
      {
        return hr;
      }
      if (string.Equals(meriName, "PM"))
      {
        return hr % 12 + 12;
      }
      return hr % 12;
    }

    /// <summary>
    /// Formats the collected time as text. Hour, minute and second are padded to two digits, and
    /// the thousandths use a decoded format after a decoded separator. The offset parameters come
    /// minutes first, then hours, which is the reverse of their order in the fold tuple, so callers
    /// must pass them in this order. The returned bool says whether an offset was appended; the
    /// input string passes through unchanged.
    /// </summary>
    internal static Tuple<string, bool, string> BuildTimeString(
      int offsetMinutes, 
      int offsetHours, 
      string input, 
      int hour, 
      int minute, 
      int second, 
      int thousandths)
    {
      string timeText = 
        hour.ToString("00") + ":" + minute.ToString("00") + ":" + second.ToString("00") + 
        StringDecoder.Decode("ᒗ") + thousandths.ToString(StringDecoder.Decode("ᒭᒜ"));
      // int.MaxValue marks an offset that no token set. If either offset is set, the other one
      // counts as zero.
      if (offsetHours != int.MaxValue || offsetMinutes != int.MaxValue)
      {
        int num = (offsetHours == int.MaxValue) ? 0 : offsetHours;
        int num2 = (offsetMinutes == int.MaxValue) ? 0 : offsetMinutes;
        // The sign is '+' only when both parts are non-negative, and both parts are printed as
        // absolute values. Hours -5 with minutes 30 gives "-05:30"; hours 5 with minutes 30 gives
        // "+05:30".
        string text = (num >= 0 && num2 >= 0) ? "+" : "-";
        return new Tuple<string, bool, string>(
          input, true, 
          timeText + StringDecoder.Decode("ᒉ") + text + Math.Abs(num).ToString("00") + ":" + Math.Abs(num2).ToString("00"));
      }
      return new Tuple<string, bool, string>(input, false, timeText);
    }

    /// <summary>
    /// Folds the time tokens over the input with TimeStateFolder and renders the result through
    /// BuildTimeString. Every numeric field starts at int.MaxValue, meaning not set; the zone and
    /// meridiem name start empty and the meridiem flag starts false. The result pairs the leftover
    /// input with a flag that says whether an offset was written, and with the time text.
    /// </summary>
    public static Tuple<string, bool, string> inputParseTime(
      FSharpList<AST.timeToken> tpc, 
      string input)
    {
      Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>> tuple = ListModule.Fold(
        new TimeStateFolder(), 
        new Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>>(
          input, int.MaxValue, 
          int.MaxValue, int.MaxValue, int.MaxValue, 
          string.Empty, int.MaxValue, 
          new Tuple<int, bool, string>(
            int.MaxValue, false, 
            string.Empty)), 
        tpc);
      // Rest.Item1 holds the offset minutes and Item7 the offset hours. Both keep the int.MaxValue
      // marker, so BuildTimeString can tell whether any offset was parsed.
      int item1 = tuple.Rest.Item1;
      int item2 = tuple.Item7;
      string item3 = tuple.Item6;
      int item4 = tuple.Item5;
      int item5 = tuple.Item4;
      string item6 = tuple.Item1;
      int item7 = tuple.Item3;
      string item8 = tuple.Rest.Item3;
      bool item9 = tuple.Rest.Item2;
      int hr = (tuple.Item2 == int.MaxValue) ? 0 : tuple.Item2;
      // An hour that no token set becomes 0 before the meridiem adjustment runs, like the
      // fields below.
      int stateHour = hourAdjuster(hr, item9, item8);
      // Unset minute, second and thousandths become 0, so a picture with no seconds token still
      // renders zeros in the seconds position.
      int num = (item7 == int.MaxValue) ? 0 : item7;
      int num2 = (item5 == int.MaxValue) ? 0 : item5;
      int num3 = (item4 == int.MaxValue) ? 0 : item4;
      if (!string.Equals(item3, string.Empty))
      {
        throw new NotImplementedException();
      }
      return BuildTimeString(item1, item2, item6, stateHour, num, num2, num3);
    }

    /// <summary>
    /// Accepts the input only if the reversed numeric tokens consume it while producing no output;
    /// the remainder is then returned with empty output. Any FormatException, including the one
    /// raised here for non-empty output, is replaced. An empty or null input returns unchanged with
    /// empty output, and any other input throws a new FormatException. Other exceptions propagate
    /// as they are.
    /// </summary>
    public static Tuple<string, string> inputParseNull(FSharpList<AST.numToken> npc, string input)
    {
      try
      {
        Tuple<string, string> tuple = 
          inputParseNumber(ListModule.Reverse(npc), input);
        string item = tuple.Item1;
        string strA = tuple.Item2;
        if (string.Equals(strA, string.Empty))
        {
          return new Tuple<string, string>(item, string.Empty);
        }
        throw new FormatException();
      }
      catch (Exception ex)
      {
        // Objects thrown that are not Exceptions arrive wrapped in RuntimeWrappedException.
        // Unwrapping first lets a wrapped FormatException take the same path as a direct one.
        object obj = ex is RuntimeWrappedException runtimeWrappedException
          ? runtimeWrappedException.WrappedException
          : ex;
        if (obj is FormatException)
        {
          if (string.IsNullOrEmpty(input))
          {
            return new Tuple<string, string>(
              input, 
              string.Empty);
          }
          throw new FormatException();
        }
        throw;
      }
    }

    /// <summary>
    /// Accepts input that means zero, and always reports "0" as the output.
    /// </summary>
    public static Tuple<string, string> inputParseZero(FSharpList<AST.numToken> zpc, string input)
    {
      double num = 0.0;
      // Shortcut: any text that NumberStyles.Float parses as zero under en-US, such as "0",
      // "-0.00" or "0e3", is taken whole and leaves an empty remainder. Thousands separators are
      // not part of that style, so "0,000" skips the shortcut and goes through the tokens.
      bool parsed = double.TryParse(input, NumberStyles.Float, LocaleInfo.EN_US_NUMFORMAT, out num);
      if (parsed && num == 0.0)
      {
        return new Tuple<string, string>(string.Empty, "0");
      }
      Tuple<string, string> tuple2 = inputParseNumber(ListModule.Reverse(zpc), input);
      string item2 = tuple2.Item1;
      string item3 = tuple2.Item2;
      bool bothEmpty = string.Equals(item2, string.Empty) && string.Equals(item3, string.Empty);
      // After token parsing, the input passes only when both the remainder and the output are
      // empty, or when the output parses to zero. When only the output is empty, double.Parse on
      // it throws FormatException, so that case fails too. The remainder is returned for the
      // caller's leftover check.
      if (!(bothEmpty || double.Parse(item3, LocaleInfo.EN_US_NUMFORMAT) == 0.0))
      {
        throw new FormatException();
      }
      return new Tuple<string, string>(item2, "0");
    }

    /// <summary>
    /// Parses the input against one simple picture clause and returns the produced text. Every
    /// branch requires that nothing of the input remains and throws FormatException otherwise, so a
    /// partial match never succeeds. The numeric branch reverses its token list, the text branch
    /// folds front to back with TextStateFolder, and the null and zero handlers reverse their lists
    /// themselves.
    /// </summary>
    public static string inputParseSimplePictureClause<s>(
      AST.simplePictureClause spc, 
      s idTimeZone, 
      string input)
    {
      AST.simplePictureClause simplePictureClause = spc;
      switch (simplePictureClause.Tag)
      {
        case 0:
          {
            AST.simplePictureClause.DatePictureClause datePictureClause = 
              (AST.simplePictureClause.DatePictureClause)spc;
            FSharpList<AST.dateToken> item = datePictureClause.Item;
            // inputParseDate returns the remaining input first and the date text second.
            Tuple<string, string> tuple = 
              inputParseDate(item, input);
            string item2 = tuple.Item1;
            string item3 = tuple.Item2;
            if (item2.Length != 0)
            {
              throw new FormatException();
            }
            return item3;
          }
        case 1:
          {
            AST.simplePictureClause.TimePictureClause timePictureClause = 
              (AST.simplePictureClause.TimePictureClause)spc;
            FSharpList<AST.timeToken> item4 = timePictureClause.Item;
            Tuple<string, bool, string> tuple2 = 
              inputParseTime(item4, input);
            string item2 = tuple2.Item1;
            string item3 = tuple2.Item3;
            if (item2.Length != 0)
            {
              throw new FormatException();
            }
            return item3;
          }
        case 2:
          {
            AST.simplePictureClause.NumericPictureClause numericPictureClause = 
              (AST.simplePictureClause.NumericPictureClause)spc;
            FSharpList<AST.numToken> item5 = numericPictureClause.Item;
            Tuple<string, string> tuple3 = 
              inputParseNumber(ListModule.Reverse(item5), input);
            string item2 = tuple3.Item1;
            string item3 = tuple3.Item2;
            if (item2.Length != 0)
            {
              throw new FormatException();
            }
            return item3;
          }
        case 3:
          {
            AST.simplePictureClause.TextPictureClause textPictureClause = 
              (AST.simplePictureClause.TextPictureClause)spc;
            FSharpList<AST.textToken> item6 = textPictureClause.Item;
            // Text tokens fold from the whole input and an empty output. Each step combines the
            // token's output with the text so far through TextTokenStepper.
            Tuple<string, string> tuple4 = ListModule.Fold(
              new TextStateFolder(), 
              new Tuple<string, string>(input, string.Empty), 
              item6);
            string item2 = tuple4.Item1;
            string item3 = tuple4.Item2;
            if (item2.Length != 0)
            {
              throw new FormatException();
            }
            return item3;
          }
        case 4:
          {
            AST.simplePictureClause.NullPictureClause nullPictureClause = 
              (AST.simplePictureClause.NullPictureClause)spc;
            FSharpList<AST.numToken> item7 = nullPictureClause.Item;
            Tuple<string, string> tuple5 = inputParseNull(item7, input);
            string item2 = tuple5.Item1;
            string item3 = tuple5.Item2;
            if (item2.Length != 0)
            {
              throw new FormatException();
            }
            return item3;
          }
        default:
          {
            AST.simplePictureClause.ZeroPictureClause zeroPictureClause = 
              (AST.simplePictureClause.ZeroPictureClause)spc;
            FSharpList<AST.numToken> item8 = zeroPictureClause.Item;
            Tuple<string, string> tuple6 = inputParseZero(item8, input);
            string item2 = tuple6.Item1;
            string item3 = tuple6.Item2;
            if (item2.Length != 0)
            {
              throw new FormatException();
            }
            return item3;
          }
      }
    }

    /// <summary>
    /// Parses one part of a compound clause and reports, in this order: whether it was a date part,
    /// whether it was a time part, whether the time part wrote an offset, the remaining input and
    /// the part's output. Literal and comment parts must match at the start of a non-empty input
    /// and produce no output. Anything that is not a literal, a comment or a time part is cast as a
    /// date part.
    /// </summary>
    public static Tuple<bool, bool, bool, string, string> inputParseSimpleCompoundPictureClausePart(
      AST.simpleCompoundPictureClause scpc, 
      string input)
    {
      AST.simpleCompoundPictureClause simpleCompoundPictureClause = scpc;
      if (!(simpleCompoundPictureClause is AST.simpleCompoundPictureClause.SimpleCompoundPictureClauseComment))
      {
        if (simpleCompoundPictureClause is AST.simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral)
        {
          AST.simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral simpleCompoundPictureClauseLiteral = 
            (AST.simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral)scpc;
          string item = simpleCompoundPictureClauseLiteral.Item;
          // The length check runs first, so an input that has run out fails here even before the
          // prefix is tested.
          if (input.Length == 0 || !input.StartsWith(item))
          {
            throw new FormatException();
          }
          return new Tuple<bool, bool, bool, string, string>(
            false, false, false, 
            input.Substring(item.Length), string.Empty);
        }
        AST.simpleCompoundPictureClause.SimpleCompoundPictureClause simpleCompoundPictureClause2 = 
          (AST.simpleCompoundPictureClause.SimpleCompoundPictureClause)scpc;
        AST.simpleCompoundPictureClausePart item2 = simpleCompoundPictureClause2.Item;
        if (item2 is AST.simpleCompoundPictureClausePart.TimeCompoundPictureClause)
        {
          AST.simpleCompoundPictureClausePart.TimeCompoundPictureClause timeCompoundPictureClause = 
            (AST.simpleCompoundPictureClausePart.TimeCompoundPictureClause)item2;
          FSharpList<AST.timeToken> item3 = timeCompoundPictureClause.Item;
          Tuple<string, bool, string> tuple = inputParseTime(item3, input);
          string item4 = tuple.Item1;
          string item5 = tuple.Item3;
          bool item6 = tuple.Item2;
          // A time part passes on the offset flag from inputParseTime; date, literal and comment
          // parts always report false for it.
          return new Tuple<bool, bool, bool, string, string>(false, true, item6, item4, item5);
        }
        AST.simpleCompoundPictureClausePart.DateCompoundPictureClause dateCompoundPictureClause = 
          (AST.simpleCompoundPictureClausePart.DateCompoundPictureClause)item2;
        FSharpList<AST.dateToken> item7 = dateCompoundPictureClause.Item;
        Tuple<string, string> tuple2 = inputParseDate(item7, input);
        string item8 = tuple2.Item1;
        string item9 = tuple2.Item2;
        return new Tuple<bool, bool, bool, string, string>(true, false, false, item8, item9);
      }
      AST.simpleCompoundPictureClause.SimpleCompoundPictureClauseComment simpleCompoundPictureClauseComment = 
        (AST.simpleCompoundPictureClause.SimpleCompoundPictureClauseComment)scpc;
      string item10 = simpleCompoundPictureClauseComment.Item;
      if (input.Length == 0 || !input.StartsWith(item10))
      {
        throw new FormatException();
      }
      return new Tuple<bool, bool, bool, string, string>(
        false, false, false, 
        input.Substring(item10.Length), string.Empty);
    }

    /// <summary>
    /// Folds one compound part into the state of remaining input, date text, time text and offset
    /// flag. A date part is accepted only while the date text is still empty, and a time part only
    /// while the time text is empty. A second part of the same kind therefore raises
    /// FormatException, unless the earlier one produced empty text. Literal and comment parts only
    /// advance the input.
    /// </summary>
    public static Tuple<string, string, string, bool> compoundClauseFolder(
      string inputState, 
      string outputStateDate, 
      string outputStateTime, 
      bool pTimeZoneShifted, 
      AST.simpleCompoundPictureClause part)
    {
      Tuple<bool, bool, bool, string, string> tuple = 
        inputParseSimpleCompoundPictureClausePart(part, inputState);
      bool item = tuple.Item3;
      string item2 = tuple.Item5;
      string item3 = tuple.Item4;
      bool item4 = tuple.Item2;
      if (tuple.Item1)
      {
        if (string.Equals(outputStateDate, string.Empty))
        {
          return new Tuple<string, string, string, bool>(item3, item2, outputStateTime, pTimeZoneShifted);
        }
        throw new FormatException();
      }
      if (item4)
      {
        if (string.Equals(outputStateTime, string.Empty))
        {
          // A time part replaces the offset flag with its own.
          return new Tuple<string, string, string, bool>(item3, outputStateDate, item2, item);
        }
        throw new FormatException();
      }
      return new Tuple<string, string, string, bool>(item3, outputStateDate, outputStateTime, pTimeZoneShifted);
    }

    /// <summary>
    /// Runs every part of a compound clause over the input, starting with empty date and time texts
    /// and the flag false, and requires the whole input to be consumed. The offset flag is not part
    /// of the result.
    /// </summary>
    public static string inputParseCompoundClause(FSharpList<AST.simpleCompoundPictureClause> pc, string input)
    {
      Tuple<string, string, string, bool> tuple = ListModule.Fold(
        new CompoundStateFolder(), 
        new Tuple<string, string, string, bool>(
          input, 
          string.Empty, 
          string.Empty, 
          false), 
        pc);

      string item = tuple.Item3;
      string item2 = tuple.Item2;
      string item3 = tuple.Item1;
      if (item3.Length != 0)
      {
        throw new FormatException();
      }
      // With both parts present, DateTime.Parse on the joined text acts as a final check, and text
      // it cannot read throws FormatException. Its value is discarded, and the joined text is
      // returned with the date first, then one space, then the time.
      if (item2.Length > 0 && item.Length > 0)
      {
        DateTime dateTime = DateTime.Parse(item2 + " " + item);
        return item2 + " " + item;
      }
      if (item2.Length > 0)
      {
        return item2;
      }
      if (item.Length > 0)
      {
        return item;
      }
      return string.Empty;
    }

    /// <summary>
    /// Unwraps a locale-specific simple clause and parses it as a plain simple clause; no locale
    /// table is consulted on this path.
    /// </summary>
    public static string inputParseLocaleSpecificPictureClause<t>(
      AST.localeSpecificPictureClause lspc, 
      t idTimeZone, 
      string input)
    {
      if (lspc is AST.localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause)
      {
        throw new NotImplementedException();
      }

      AST.localeSpecificPictureClause.LocaleSpecificSimplePictureClause localeSpecificSimplePictureClause = 
        (AST.localeSpecificPictureClause.LocaleSpecificSimplePictureClause)lspc;
      AST.simplePictureClause item = localeSpecificSimplePictureClause.Item;
      return inputParseSimplePictureClause(item, idTimeZone, input);
    }

    /// <summary>
    /// For the SimpleLocaleSpecificCompoundPictureClause case, passes its localeSpecificClause
    /// field on to inputParseLocaleSpecificPictureClause along with the unchanged input.
    /// </summary>
    public static string inputParseLocaleSpecificCompoundPictureClause<a1>(
      AST.simpleLocaleSpecificCompoundPictureClause lscpc, 
      a1 idTimeZone, 
      string input)
    {
      AST.simpleLocaleSpecificCompoundPictureClause simpleLocaleSpecificCompoundPictureClause = lscpc;
      if (!(simpleLocaleSpecificCompoundPictureClause is AST.simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment))
      {
        if (simpleLocaleSpecificCompoundPictureClause is AST.simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral)
        {
          throw new NotImplementedException();
        }
        AST.simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClause simpleLocaleSpecificCompoundPictureClause2 = 
          (AST.simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClause)lscpc;
        AST.localeSpecificPictureClause item = simpleLocaleSpecificCompoundPictureClause2.localeSpecificClause;
        return inputParseLocaleSpecificPictureClause(item, idTimeZone, input);
      }
      throw new NotImplementedException();
    }

    /// <summary>
    /// Parses the input with one alternative of an alternate clause, dispatching by tag to a simple
    /// clause, a compound clause, a predefined clause resolved through the locale map, or a
    /// locale-specific clause. Only the predefined branch uses pLocale and pLocaleMap.
    /// </summary>
    public static string inputParseSimpleAlternatePictureClause<a2>(
      AST.simpleAlternatePictureClause sapc, 
      a2 idTimeZone, 
      string input, 
      string pLocale, 
      Dictionary<string, Dictionary<string, string>> pLocaleMap)
    {
      switch (sapc.Tag)
      {
        case 0:
          {
            AST.simpleAlternatePictureClause.SimpleAlternatePictureClause simpleAlternatePictureClause = 
              (AST.simpleAlternatePictureClause.SimpleAlternatePictureClause)sapc;
            AST.simplePictureClause item = simpleAlternatePictureClause.simpleItem;
            return inputParseSimplePictureClause(item, idTimeZone, input);
          }
        case 1:
          {
            AST.simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause simpleAlternateCompoundPictureClause = 
              (AST.simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause)sapc;
            FSharpList<AST.simpleCompoundPictureClause> item2 = simpleAlternateCompoundPictureClause.compoundItems;
            return inputParseCompoundClause(item2, input);
          }
        case 2:
          {
            AST.simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause simpleAlternatePredefinedPictureClause = 
              (AST.simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause)sapc;
            AST.predefinedPictureClause item3 = simpleAlternatePredefinedPictureClause.predefinedItem;
            return inputParsePredefinedClause(item3, idTimeZone, input, pLocale, pLocaleMap);
          }
        default:
          {
            AST.simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause simpleAlternateLocaleSpecificPictureClause = 
              (AST.simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause)sapc;
            AST.localeSpecificPictureClause item4 = simpleAlternateLocaleSpecificPictureClause.localeItem;
            return inputParseLocaleSpecificPictureClause(item4, idTimeZone, input);
          }
      }
    }

    /// <summary>
    /// Looks up a pattern key for the locale. It falls back to LocaleInfo.DEFAULT_LOCALE_INFO both
    /// when the locale is absent from the map and when the locale's table lacks the key.
    /// Dictionary.TryGetValue rejects a null key, so pLocale must not be null.
    /// </summary>
    public static string translationHelper(string pLocale, Dictionary<string, Dictionary<string, string>> pLocaleMap, string pattern)
    {
      bool found = pLocaleMap.TryGetValue(pLocale, out Dictionary<string, string> item2);
      if (found && item2.ContainsKey(pattern))
      {
        return item2[pattern];
      }
      return LocaleInfo.DEFAULT_LOCALE_INFO[pattern];
    }

    /// <summary>
    /// Turns a predefined clause into picture-clause text for the current locale, parses that text
    /// with Parser.test(Parser.pictureClause, ...) and runs the resulting tree over the input. A
    /// predefined clause therefore behaves exactly like the clause its pattern text describes.
    /// </summary>
    public static string inputParsePredefinedClause<a2>(
      AST.predefinedPictureClause pdc, 
      a2 idTimeZone, 
      string input, 
      string pLocale, 
      Dictionary<string, Dictionary<string, string>> pLocaleMap)
    {
      string text;
      switch (pdc.Tag)
      {
        case 0:
          text = translationHelper(pLocale, pLocaleMap, "V_MONTH_DAY_YEAR");
          break;
        case 1:
          text = translationHelper(pLocale, pLocaleMap, "V_MONTH_DAY_YEAR_ALT1");
          break;
        case 2:
          text = translationHelper(pLocale, pLocaleMap, "V_MONTH_DAY_YEAR_ALT2");
          break;
        case 3:
          text = translationHelper(pLocale, pLocaleMap, "V_MONTH_DAY_YEAR_ALT3");
          break;
        // Tags 4 and 9 reuse the ALT1 keys that tags 1 and 6 also use.
        case 4:
          text = translationHelper(pLocale, pLocaleMap, "V_MONTH_DAY_YEAR_ALT1");
          break;
        case 5:
          text = translationHelper(pLocale, pLocaleMap, "V_YEAR_MONTH_DAY");
          break;
        case 6:
          text = translationHelper(pLocale, pLocaleMap, "V_YEAR_MONTH_DAY_ALT1");
          break;
        case 7:
          text = translationHelper(pLocale, pLocaleMap, "V_YEAR_MONTH_DAY_ALT2");
          break;
        case 8:
          text = translationHelper(pLocale, pLocaleMap, "V_YEAR_MONTH_DAY_ALT3");
          break;
        case 9:
          text = translationHelper(pLocale, pLocaleMap, "V_YEAR_MONTH_DAY_ALT1");
          break;
        // Tags 10 to 14 assemble text of the form date{A;}/time{B;} around two looked-up patterns,
        // which the picture-clause parser then reads as one clause. Tag 14 builds the same text as
        // tag 11.
        case 10:
          text = "date{" + translationHelper(pLocale, pLocaleMap, "V_MONTH_DAY_YEAR") + ";}/time{" + translationHelper(pLocale, pLocaleMap, "V_YEAR_MONTH_DAY") + ";}";
          break;
        case 11:
          text = "date{" + translationHelper(pLocale, pLocaleMap, "V_MONTH_DAY_YEAR_ALT1") + ";}/time{" + translationHelper(pLocale, pLocaleMap, "V_YEAR_MONTH_DAY_ALT1") + ";}";
          break;
        case 12:
          text = "date{" + translationHelper(pLocale, pLocaleMap, "V_MONTH_DAY_YEAR_ALT2") + ";}/time{" + translationHelper(pLocale, pLocaleMap, "V_YEAR_MONTH_DAY_ALT2") + ";}";
          break;
        case 13:
          text = "date{" + translationHelper(pLocale, pLocaleMap, "V_MONTH_DAY_YEAR_ALT3") + ";}/time{" + translationHelper(pLocale, pLocaleMap, "V_YEAR_MONTH_DAY_ALT3") + ";}";
          break;
        case 14:
          text = "date{" + translationHelper(pLocale, pLocaleMap, "V_MONTH_DAY_YEAR_ALT1") + ";}/time{" + translationHelper(pLocale, pLocaleMap, "V_YEAR_MONTH_DAY_ALT1") + ";}";
          break;
        // Tags 15 to 17 select the numeral patterns by name, and every tag from 18 upward falls to
        // V_NUMERAL_MARK_STRICT.
        case 15:
          text = translationHelper(pLocale, pLocaleMap, "V_NUMERAL_MARK_STRICT_SHORT");
          break;
        case 16:
          text = translationHelper(pLocale, pLocaleMap, "V_NUMERAL_MARK_LOOSE_SHORT");
          break;
        case 17:
          text = translationHelper(pLocale, pLocaleMap, "V_NUMERAL_MARK_NON_STRICT_SHORT");
          break;
        default:
          text = translationHelper(pLocale, pLocaleMap, "V_NUMERAL_MARK_STRICT");
          break;
      }
      // The pattern text is looked up and parsed again on every call, so repeated use of the same
      // predefined clause repeats that work each time.
      return inputParsePictureClause(Parser.test(Parser.pictureClause, text), idTimeZone, input, pLocale, pLocaleMap);
    }

    /// <summary>
    /// Top-level dispatcher over the five picture-clause kinds. Empty or null input yields an empty
    /// result before any clause is tried, so the call succeeds even for a clause that would reject
    /// such input.
    /// </summary>
    public static string inputParsePictureClause<a2>(
      AST.pictureClause pc, 
      a2 idTimeZone, 
      string input, 
      string pLocale, 
      Dictionary<string, Dictionary<string, string>> pLocaleMap)
    {
      if (string.IsNullOrEmpty(input))
      {
        return string.Empty;
      }
      switch (pc.Tag)
      {
        case 0:
          {
            AST.pictureClause.SimplePictureClause simplePictureClause = (AST.pictureClause.SimplePictureClause)pc;
            AST.simplePictureClause item = simplePictureClause.Item;
            return inputParseSimplePictureClause(item, idTimeZone, input);
          }
        case 1:
          {
            AST.pictureClause.PredefinedPictureClause predefinedPictureClause = (AST.pictureClause.PredefinedPictureClause)pc;
            AST.predefinedPictureClause item2 = predefinedPictureClause.Item;
            return inputParsePredefinedClause(item2, idTimeZone, input, pLocale, pLocaleMap);
          }
        case 2:
          {
            AST.pictureClause.CompoundPictureClause compoundPictureClause = (AST.pictureClause.CompoundPictureClause)pc;
            FSharpList<AST.simpleCompoundPictureClause> item3 = compoundPictureClause.Item;
            return inputParseCompoundClause(item3, input);
          }
        case 3:
          {
            AST.pictureClause.LocaleSpecificCompoundPictureClause localeSpecificCompoundPictureClause = (AST.pictureClause.LocaleSpecificCompoundPictureClause)pc;
            FSharpList<AST.simpleLocaleSpecificCompoundPictureClause> item4 = localeSpecificCompoundPictureClause.Item;
            // Each locale-specific compound part parses the whole original input, not what an
            // earlier part left. LocaleSpecificStepper combines each part's output with the text
            // so far, starting from an empty string.
            return ListModule.Fold(
              new LocaleSpecificStepper<a2>(idTimeZone, input), 
              string.Empty, item4);
          }
        default:
          {
            AST.pictureClause.AlternatePictureClause alternatePictureClause = (AST.pictureClause.AlternatePictureClause)pc;
            FSharpList<AST.simpleAlternatePictureClause> item5 = alternatePictureClause.Item;
            try
            {
              // ListModule.Find tries the alternatives in order and keeps the first one whose
              // trial parse in AlternateMatcher succeeds; that alternative is then parsed a second
              // time to get its result. Find throws KeyNotFoundException when none matches.
              AST.simpleAlternatePictureClause item6 = ListModule.Find(new AlternateMatcher<a2>(input, pLocale, pLocaleMap, idTimeZone), item5);
              return inputParseSimpleAlternatePictureClause(item6, idTimeZone, input, pLocale, pLocaleMap);
            }
            catch (Exception ex)
            {
              object obj =
                ex is RuntimeWrappedException runtimeWrappedException
                  ? runtimeWrappedException.WrappedException
                  : ex;
              // KeyNotFoundException becomes FormatException, so input that no alternative fits
              // fails like any other mismatch. This also converts a KeyNotFoundException raised
              // during the second parse.
              if (obj is KeyNotFoundException)
              {
                throw new FormatException();
              }
              throw;
            }
          }
      }
    }

    /// <summary>
    /// Lenient entry point. It returns the parsed text, an empty string for empty or null input, or
    /// the input unchanged when parsing fails with FormatException. Any other exception type
    /// propagates to the caller.
    /// </summary>
    public static string inputParse<a3>(AST.pictureClause pc, a3 idTimeZone, string input, string pLocale, Dictionary<string, Dictionary<string, string>> pLocaleMap)
    {
      if (string.IsNullOrEmpty(input))
      {
        return string.Empty;
      }
      string result;
      try
      {
        return inputParsePictureClause(pc, idTimeZone, input, pLocale, pLocaleMap);
      }
      catch (Exception ex)
      {
        object obj =
          ex is RuntimeWrappedException runtimeWrappedException
            ? runtimeWrappedException.WrappedException
            : ex;
        if (obj is FormatException)
        {
          result = input;
        }
        else
        {
          throw;
        }
      }
      return result;
    }

    /// <summary>
    /// Reports whether the input fits the clause. It returns true for empty or null input and
    /// whenever parsing finishes, and false on FormatException. The parsed text is discarded, and
    /// other exceptions propagate.
    /// </summary>
    public static bool validate<a4>(AST.pictureClause pc, a4 idTimeZone, string input, string pLocale, Dictionary<string, Dictionary<string, string>> pLocaleMap)
    {
      if (string.IsNullOrEmpty(input))
      {
        return true;
      }
      bool result;
      try
      {
        string text = inputParsePictureClause(pc, idTimeZone, input, pLocale, pLocaleMap);
        result = true;
      }
      catch (Exception ex)
      {
        object obj =
          ex is RuntimeWrappedException runtimeWrappedException
            ? runtimeWrappedException.WrappedException
            : ex;
        if (obj is FormatException)
        {
          result = false;
        }
        else
        {
          throw;
        }
      }
      return result;
    }

    /// <summary>
    /// topNumToken: 
    /// NUM #0
    /// OPT-NUM #1
    /// NON-NUM #2
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay4(),nq}")]
    public class numTokenTypes : IEquatable<numTokenTypes>, IStructuralEquatable, 
      IComparable<numTokenTypes>, IComparable, 
      IStructuralComparable
    {
      /// <summary>
      /// Case number read by Tag and by every comparison and hash below: 0 for NUM, 1 for OPT_NUM
      /// and 2 for NON_NUM, as set in the static constructor.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int CaseIndex;

      /// <summary>
      /// One shared instance per case is created in the static constructor and returned by the NUM,
      /// OPT_NUM and NON_NUM properties, so values obtained through those properties are the same
      /// objects.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly numTokenTypes NumCase;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly numTokenTypes OptNumCase;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly numTokenTypes NonNumCase;

      /// <summary>
      /// Represents the F# union case <c>NUM</c>.
      /// </summary>
      public static numTokenTypes NUM
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get
        {
          return NumCase;
        }
      }

      /// <summary>
      /// Indicates whether the current value has the F# union case <c>NUM</c>.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsNUM
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 0;
        }
      }

      /// <summary>
      /// Represents the F# union case <c>OPT_NUM</c>.
      /// </summary>
      public static numTokenTypes OPT_NUM
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        get
        {
          return OptNumCase;
        }
      }

      /// <summary>
      /// Indicates whether the current value has the F# union case <c>OPT_NUM</c>.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsOPT_NUM
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 1;
        }
      }

      /// <summary>
      /// Represents the F# union case <c>NON_NUM</c>.
      /// </summary>
      public static numTokenTypes NON_NUM
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        get
        {
          return NonNumCase;
        }
      }

      /// <summary>
      /// Indicates whether the current value has the F# union case <c>NON_NUM</c>.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsNON_NUM
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 2;
        }
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag
      {
        [DebuggerNonUserCode]
        get
        {
          return CaseIndex;
        }
      }

      [DebuggerNonUserCode]
      [SpecialName]
      internal object __DebugDisplay4()
      {
        // Debugger text comes from F# %+A formatting of the value.
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<numTokenTypes, string>>(new PrintfFormat<FSharpFunc<numTokenTypes, string>, Unit, string, string, string>("%+A")).Invoke(this);
      }

      [DebuggerNonUserCode]
      internal numTokenTypes(int _tag)
      {
        CaseIndex = _tag;
      }

      /// <summary>
      /// Orders by case number and returns the difference of the two indexes; these are at most 2
      /// apart, so the subtraction cannot overflow. A null argument ranks below this value.
      /// </summary>
      public int CompareTo(numTokenTypes obj)
      {
        if (this != null)
        {
          if (obj == null)
          {
            return 1;
          }
          int @this = CaseIndex;
          int target = obj.CaseIndex;
          if (@this == target)
          {
            return 0;
          }
          return @this - target;
        }

        if (obj != null)
        {
          return -1;
        }
        return 0;
      }

      public int CompareTo(object obj)
      {
        return CompareTo((numTokenTypes)obj);
      }

      /// <summary>
      /// Uses the same ordering as the typed overload. An argument of another type fails the cast
      /// with InvalidCastException.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        numTokenTypes numTokenTypes = (numTokenTypes)obj;
        if (this != null)
        {
          if ((numTokenTypes)obj == null)
          {
            return 1;
          }

          int num = CaseIndex;
          int tag = numTokenTypes.Tag;
          if (num == tag)
          {
            return 0;
          }
          return num - tag;
        }

        if ((numTokenTypes)obj != null)
        {
          return -1;
        }
        return 0;
      }

      /// <summary>
      /// The hash is the case number itself (0, 1 or 2), which keeps it consistent with equality by
      /// tag.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          switch (Tag)
          {
            default:
              return 0;
            case 1:
              return 1;
            case 2:
              return 2;
          }
        }
        return 0;
      }

      public override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Two values are equal exactly when their case numbers match; an object of any other type
      /// compares unequal.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          if (obj is numTokenTypes numTokenTypes)
          {
            int tag = CaseIndex;
            int tag2 = numTokenTypes.Tag;
            return tag == tag2;
          }

          return false;
        }

        return (obj == null);
      }

      public bool Equals(numTokenTypes obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            int tag = CaseIndex;
            int tag2 = obj.Tag;
            return tag == tag2;
          }

          return false;
        }

        return (obj == null);
      }

      public override bool Equals(object obj)
      {
        if (obj is numTokenTypes obj2)
        {
          return Equals(obj2);
        }
        return false;
      }

      static numTokenTypes()
      {
        NumCase = new numTokenTypes(0);
        OptNumCase = new numTokenTypes(1);
        NonNumCase = new numTokenTypes(2);
      }
    }

    ///<summary>
    /// commaState
    ///  NONE    #0
    ///  FOUND   #1
    ///  FOUND_PARSED  #2
    ///</summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay3(),nq}")]
    public class commaState : IEquatable<commaState>, IStructuralEquatable, IComparable<commaState>, 
      IComparable, IStructuralComparable
    {
      /// <summary>
      /// Case number, 0 for NONE, 1 for FOUND and 2 for FOUND_PARSED, assigned in the static
      /// constructor; Tag, equality, ordering and hashing all read it.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int CaseIndex;

      /// <summary>
      /// Singleton instances returned by the NONE, FOUND and FOUND_PARSED properties.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly commaState NoneCase;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly commaState FoundCase;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly commaState FoundParsedCase;

      /// <summary>
      /// Represents the F# union case <c>NONE</c>.
      /// </summary>
      public static commaState NONE
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get
        {
          return NoneCase;
        }
      }

      /// <summary>
      /// Indicates whether the current value has the F# union case <c>NONE</c>.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsNONE
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 0;
        }
      }

      /// <summary>
      /// Represents the F# union case <c>FOUND</c>.
      /// </summary>
      public static commaState FOUND
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        get
        {
          return FoundCase;
        }
      }

      /// <summary>
      /// Indicates whether the current value has the F# union case <c>FOUND</c>.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsFOUND
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 1;
        }
      }

      /// <summary>
      /// Represents the F# union case <c>FOUND_PARSED</c>.
      /// </summary>
      public static commaState FOUND_PARSED
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        get
        {
          return FoundParsedCase;
        }
      }

      /// <summary>
      /// Indicates whether the current value has the F# union case <c>FOUND_PARSED</c>.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsFOUND_PARSED
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 2;
        }
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag
      {
        [DebuggerNonUserCode]
        get
        {
          return CaseIndex;
        }
      }

      [DebuggerNonUserCode]
      [SpecialName]
      internal object __DebugDisplay3()
      {
        // Debugger text uses F# %+A formatting.
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<commaState, string>>(new PrintfFormat<FSharpFunc<commaState, string>, Unit, string, string, string>("%+A")).Invoke(this);
      }

      [DebuggerNonUserCode]
      internal commaState(int _tag)
      {
        CaseIndex = _tag;
      }

      /// <summary>
      /// Orders by the difference of the case numbers; a null argument ranks lowest.
      /// </summary>
      public int CompareTo(commaState obj)
      {
        if (this != null)
        {
          if (obj == null)
          {
            return 1;
          }
          int @this = CaseIndex;
          int target = obj.CaseIndex;
          if (@this == target)
          {
            return 0;
          }
          return @this - target;
        }

        if (obj != null)
        {
          return -1;
        }
        return 0;
      }

      public int CompareTo(object obj)
      {
        return CompareTo((commaState)obj);
      }

      /// <summary>
      /// Uses the same ordering as the typed overload after casting obj, which throws
      /// InvalidCastException for another type.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        commaState commaState = (commaState)obj;
        if (this != null)
        {
          if ((commaState)obj == null)
          {
            return 1;
          }

          int num = CaseIndex;
          int tag = commaState.Tag;
          if (num == tag)
          {
            return 0;
          }
          return num - tag;
        }

        if ((commaState)obj != null)
        {
          return -1;
        }
        return 0;
      }

      /// <summary>
      /// The hash equals the case number.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          switch (Tag)
          {
            default:
              return 0;
            case 1:
              return 1;
            case 2:
              return 2;
          }
        }
        return 0;
      }

      public override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Equal only to another commaState with the same case number.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          if (obj is commaState commaState)
          {
            int tag = CaseIndex;
            int tag2 = commaState.Tag;
            return tag == tag2;
          }

          return false;
        }

        return (obj == null);
      }

      public bool Equals(commaState obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            int tag = CaseIndex;
            int tag2 = obj.Tag;
            return tag == tag2;
          }

          return false;
        }

        return (obj == null);
      }

      public override bool Equals(object obj)
      {
        if (obj is commaState obj2)
        {
          return Equals(obj2);
        }
        return false;
      }

      static commaState()
      {
        NoneCase = new commaState(0);
        FoundCase = new commaState(1);
        FoundParsedCase = new commaState(2);
      }
    }

    /// <summary>
    /// DateInfo Class captures specifics of the input date being parsed  
    /// </summary>
    [Serializable]
    public sealed class DateInfo : IEquatable<DateInfo>, 
      IStructuralEquatable,
      IComparable<DateInfo>, IComparable,
      IStructuralComparable
    {
      /// <summary>
      /// Public, mutable backing fields. The day, month and year properties read and write them
      /// directly, and every comparison and hash reads them.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int DayValue;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int MonthValue;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int YearValue;


      /// <summary>
      /// Gets the value of the F# record field.
      /// </summary>
      /// <value>The value of the F# record field.</value>
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public int day
      {
        set
        {
          DayValue = value;
        }
        get
        {
          return DayValue;
        }
      }

      /// <summary>
      /// Gets the value of the F# record field.
      /// </summary>
      /// <value>The value of the F# record field.</value>
      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public int month
      {
        set
        {
          MonthValue = value;
        }
        get
        {
          return MonthValue;
        }
      }

      /// <summary>
      /// Gets the value of the F# record field.
      /// </summary>
      /// <value>The value of the F# record field.</value>
      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public int year
      {
        set
        {
          YearValue = value;
        }
        get
        {
          return YearValue;
        }
      }

      public DateInfo(int day, int month, int year)
      {
        DayValue = day;
        MonthValue = month;
        YearValue = year;
      }

      /// <summary>
      /// Compares field by field in the order day, then month, then year, returning the first
      /// difference. A null argument ranks below this value.
      /// </summary>
      public int CompareTo(DateInfo obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            int num = LanguagePrimitives.GenericComparer.Compare(DayValue, obj.DayValue);
            if (num < 0)
            {
              return num;
            }
            if (num > 0)
            {
              return num;
            }
            num = LanguagePrimitives.GenericComparer.Compare(MonthValue, obj.MonthValue);
            if (num < 0)
            {
              return num;
            }
            if (num > 0)
            {
              return num;
            }
            return LanguagePrimitives.GenericComparer.Compare(YearValue, obj.YearValue);
          }
          return 1;
        }

        if (obj != null)
        {
          return -1;
        }
        return 0;
      }

      public int CompareTo(object obj)
      {
        return CompareTo((DateInfo)obj);
      }

      /// <summary>
      /// Uses the same field order as the typed overload, through Operators.Compare, after casting
      /// obj, which throws InvalidCastException for another type.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        DateInfo dateInfo = (DateInfo)obj;
        if (this != null)
        {
          if ((DateInfo)obj != null)
          {
            int num = Operators.Compare(DayValue, dateInfo.DayValue);
            if (num < 0)
            {
              return num;
            }
            if (num > 0)
            {
              return num;
            }
            num = Operators.Compare(MonthValue, dateInfo.MonthValue);
            if (num < 0)
            {
              return num;
            }
            if (num > 0)
            {
              return num;
            }
            return Operators.Compare(YearValue, dateInfo.YearValue);
          }
          return 1;
        }

        if ((DateInfo)obj != null)
        {
          return -1;
        }
        return 0;
      }

      /// <summary>
      /// Mixes year, then month, then day into one value with a shift-and-add step per field.
      /// Because all three fields take part, equal records always hash alike.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          int num = 0;
          num = -1640531527 + (YearValue + ((num << 6) + (num >> 2)));
          num = -1640531527 + (MonthValue + ((num << 6) + (num >> 2)));
          return -1640531527 + (DayValue + ((num << 6) + (num >> 2)));
        }
        return 0;
      }

      public override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Equality needs all three fields to match; a value of another type is unequal.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          if (obj is DateInfo dateInfo && DayValue == dateInfo.DayValue && MonthValue == dateInfo.MonthValue)
          {
            return YearValue == dateInfo.YearValue;
          }

          return false;
        }

        return (obj == null);
      }

      public bool Equals(DateInfo obj)
      {
        if (this != null)
        {
          if (obj != null && DayValue == obj.DayValue && MonthValue == obj.MonthValue)
          {
            return YearValue == obj.YearValue;
          }

          return false;
        }

        return (obj == null);
      }

      public override bool Equals(object obj)
      {
        if (obj is DateInfo obj2)
        {
          return Equals(obj2);
        }
        return false;
      }
    }

    /// <summary>
    /// One step of the numeric fold. It holds the state from before a token; when invoked with the
    /// token, it runs inputParseNumToken on it and merges the results into the next state.
    /// </summary>
    [Serializable]
    internal class NumTokenStepper : FSharpFunc<AST.numToken, Tuple<string, string, int, bool, bool, bool, bool, Tuple<bool>>>
    {
      /// <summary>
      /// StateInput is the input still to parse and StateOutput the numeric text built so far; the
      /// remaining fields mirror slots three to eight of the fold state.
      /// </summary>
      public string StateInput;
      public string StateOutput;
      public int Buffer;
      public bool NoRadix;
      public bool NeedRadix;
      public bool Comma;
      /// <summary>
      /// Negative is held only here, because inputParseNumToken never receives it.
      /// </summary>
      public bool Negative;
      public bool Par;

      internal NumTokenStepper(string stateInput, string stateOutput, int buffer, bool noradix, bool needradix, bool comma, bool negative, bool par)
      {
        StateInput = stateInput;
        StateOutput = stateOutput;
        Buffer = buffer;
        NoRadix = noradix;
        NeedRadix = needradix;
        Comma = comma;
        Negative = negative;
        Par = par;
      }

      public override Tuple<string, string, int, bool, bool, bool, bool, Tuple<bool>> Invoke(AST.numToken token)
      {
        Tuple<string, string, int, bool, bool, bool, bool, Tuple<bool>> tuple = 
          InputParser.inputParseNumToken(token, StateInput, Buffer, NoRadix, NeedRadix, Comma, Par);
        // Combines the earlier output with this token's output through string.Format and a decoded
        // format, so the combination order is set by that format string.
        string output = string.Format(StringDecoder.Decode("ᓤᒚᓦᓤᒙᓦ"), StateOutput, tuple.Item2);
        // Once any token reports negative, the flag stays set for the rest of the fold.
        bool negative = Negative ? true : tuple.Item7;
        return new Tuple<string, string, int, bool, bool, bool, bool, Tuple<bool>>(
          tuple.Item1, output, tuple.Item3, tuple.Item4, tuple.Item5, tuple.Item6, negative, 
          new Tuple<bool>(tuple.Rest.Item1));
      }
    }

    /// <summary>
    /// Curried folder handed to ListModule.Fold. Given the current state tuple, it returns a
    /// NumTokenStepper that takes the next token, unpacking Rest.Item1 as the parenthesis flag.
    /// </summary>
    [Serializable]
    internal class NumStateFolder : FSharpFunc<Tuple<string, string, int, bool, bool, bool, bool, Tuple<bool>>, FSharpFunc<AST.numToken, Tuple<string, string, int, bool, bool, bool, bool, Tuple<bool>>>>
    {
      internal NumStateFolder()
      {
      }

      public override FSharpFunc<AST.numToken, Tuple<string, string, int, bool, bool, bool, bool, Tuple<bool>>> Invoke(Tuple<string, string, int, bool, bool, bool, bool, Tuple<bool>> tupledArg)
      {
        return new NumTokenStepper(
          tupledArg.Item1, tupledArg.Item2, tupledArg.Item3, tupledArg.Item4, 
          tupledArg.Item5, tupledArg.Item6, tupledArg.Item7, tupledArg.Rest.Item1);
      }
    }

    /// <summary>
    /// Date fold step: captures the remaining input and the three date fields, and forwards them
    /// with each token to dateFolder.
    /// </summary>
    [Serializable]
    internal class DateTokenStepper : FSharpFunc<AST.dateToken, Tuple<string, int, int, int>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string Input;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Day;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Month;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Year;

      internal DateTokenStepper(string input, int day, int month, int year)
      {
        Input = input;
        Day = day;
        Month = month;
        Year = year;
      }

      public override Tuple<string, int, int, int> Invoke(AST.dateToken token)
      {
        return InputParser.dateFolder(Input, Day, Month, Year, token);
      }
    }

    /// <summary>
    /// Folder for the date fold, which turns each state tuple into a DateTokenStepper.
    /// </summary>
    [Serializable]
    internal class DateStateFolder : FSharpFunc<Tuple<string, int, int, int>, FSharpFunc<AST.dateToken, Tuple<string, int, int, int>>>
    {
      internal DateStateFolder()
      {
      }

      public override FSharpFunc<AST.dateToken, Tuple<string, int, int, int>> Invoke(Tuple<string, int, int, int> tupledArg)
      {
        return new DateTokenStepper(tupledArg.Item1, tupledArg.Item2, tupledArg.Item3, tupledArg.Item4);
      }
    }

    /// <summary>
    /// Time fold step: carries the ten fields unpacked from the state tuple and forwards them, with
    /// the token, to timeFolder.
    /// </summary>
    [Serializable]
    internal class TimeTokenStepper : FSharpFunc<AST.timeToken, Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string Input;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Hour;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Minute;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Second;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Thousandths;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string Zone;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int OffsetHours;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int OffsetMinutes;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool Meridiem;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string MeridiemName;

      internal TimeTokenStepper(string input, int hour, int min, int sec, int thou, string zone, int offH, int offM, bool meri, string meriName)
      {
        Input = input;
        Hour = hour;
        Minute = min;
        Second = sec;
        Thousandths = thou;
        Zone = zone;
        OffsetHours = offH;
        OffsetMinutes = offM;
        Meridiem = meri;
        MeridiemName = meriName;
      }

      public override Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>> Invoke(AST.timeToken token)
      {
        return InputParser.timeFolder(Input, Hour, Minute, Second, Thousandths, Zone, OffsetHours, OffsetMinutes, Meridiem, MeridiemName, token);
      }
    }

    /// <summary>
    /// Folder for the time fold. It unpacks Rest as offset minutes, meridiem flag and meridiem
    /// name, the same order in which trimCommonTokenTime packs them.
    /// </summary>
    [Serializable]
    internal class TimeStateFolder : FSharpFunc<Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>>, FSharpFunc<AST.timeToken, Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>>>>
    {
      internal TimeStateFolder()
      {
      }

      public override FSharpFunc<AST.timeToken, Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>>> Invoke(Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>> tupledArg)
      {
        return new TimeTokenStepper(
          tupledArg.Item1, tupledArg.Item2, tupledArg.Item3, tupledArg.Item4, tupledArg.Item5, 
          tupledArg.Item6, tupledArg.Item7, tupledArg.Rest.Item1, tupledArg.Rest.Item2, tupledArg.Rest.Item3);
      }
    }

    /// <summary>
    /// Text fold step: parses one text token with inputParseTextToken and combines its output with
    /// the text so far through a decoded format.
    /// </summary>
    [Serializable]
    internal class TextTokenStepper : FSharpFunc<AST.textToken, Tuple<string, string>>
    {
      public string StateInput;
      public string StateOutput;

      internal TextTokenStepper(string stateInput, string stateOutput)
      {
        StateInput = stateInput;
        StateOutput = stateOutput;
      }

      public override Tuple<string, string> Invoke(AST.textToken token)
      {
        Tuple<string, string> tuple = InputParser.inputParseTextToken(token, StateInput);
        return new Tuple<string, string>(
          tuple.Item1, 
          string.Format(StringDecoder.Decode("ᓤᒙᓦᓤᒚᓦ"), StateOutput, tuple.Item2));
      }
    }

    /// <summary>
    /// Folder for the text fold, which wraps each state pair in a TextTokenStepper.
    /// </summary>
    [Serializable]
    internal class TextStateFolder : FSharpFunc<Tuple<string, string>, FSharpFunc<AST.textToken, Tuple<string, string>>>
    {
      internal TextStateFolder()
      {
      }

      public override FSharpFunc<AST.textToken, Tuple<string, string>> Invoke(Tuple<string, string> tupledArg)
      {
        return new TextTokenStepper(tupledArg.Item1, tupledArg.Item2);
      }
    }

    /// <summary>
    /// Compound fold step: holds the remaining input, date text, time text and offset flag, and
    /// passes them with the part to compoundClauseFolder.
    /// </summary>
    [Serializable]
    internal class CompoundPartStepper : FSharpFunc<AST.simpleCompoundPictureClause, Tuple<string, string, string, bool>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string InputState;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string OutputStateDate;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string OutputStateTime;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool TimeZoneShifted;

      internal CompoundPartStepper(string inputState, string outputStateDate, string outputStateTime, bool pTimeZoneShifted)
      {
        InputState = inputState;
        OutputStateDate = outputStateDate;
        OutputStateTime = outputStateTime;
        TimeZoneShifted = pTimeZoneShifted;
      }

      public override Tuple<string, string, string, bool> Invoke(AST.simpleCompoundPictureClause part)
      {
        return InputParser.compoundClauseFolder(InputState, OutputStateDate, OutputStateTime, TimeZoneShifted, part);
      }
    }

    /// <summary>
    /// Folder for the compound fold, which builds a CompoundPartStepper from each state tuple.
    /// </summary>
    [Serializable]
    internal class CompoundStateFolder : FSharpFunc<Tuple<string, string, string, bool>, FSharpFunc<AST.simpleCompoundPictureClause, Tuple<string, string, string, bool>>>
    {
      internal CompoundStateFolder()
      {
      }

      public override FSharpFunc<AST.simpleCompoundPictureClause, Tuple<string, string, string, bool>> Invoke(Tuple<string, string, string, bool> tupledArg)
      {
        return new CompoundPartStepper(tupledArg.Item1, tupledArg.Item2, tupledArg.Item3, tupledArg.Item4);
      }
    }

    /// <summary>
    /// Two-argument folder for locale-specific compound clauses. It keeps the original input and
    /// the time-zone value fixed, so every part sees the same full input.
    /// </summary>
    [Serializable]
    internal class LocaleSpecificStepper<T0> : OptimizedClosures.FSharpFunc<string, AST.simpleLocaleSpecificCompoundPictureClause, string>
    {
      public T0 IdTimeZone;
      public string Input;

      internal LocaleSpecificStepper(T0 idTimeZone, string input)
      {
        IdTimeZone = idTimeZone;
        Input = input;
      }

      /// <summary>
      /// Combines the accumulated text with this part's result through a decoded format.
      /// </summary>
      public override string Invoke(string state, AST.simpleLocaleSpecificCompoundPictureClause item)
      {
        return string.Format(
          StringDecoder.Decode("ᓤᒙᓦᓤᒚᓦ"), 
          state, 
          InputParser.inputParseLocaleSpecificCompoundPictureClause(item, IdTimeZone, Input));
      }
    }

    /// <summary>
    /// Predicate for ListModule.Find over alternate clauses: an alternative matches when a trial
    /// parse of the full input finishes.
    /// </summary>
    [Serializable]
    internal class AlternateMatcher<T0> : FSharpFunc<AST.simpleAlternatePictureClause, bool>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string Input;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string Locale;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Dictionary<string, Dictionary<string, string>> LocaleMap;
      public T0 IdTimeZone;

      internal AlternateMatcher(string input, string pLocale, Dictionary<string, Dictionary<string, string>> pLocaleMap, T0 idTimeZone)
      {
        Input = input;
        Locale = pLocale;
        LocaleMap = pLocaleMap;
        IdTimeZone = idTimeZone;
      }

      public override bool Invoke(AST.simpleAlternatePictureClause pattern)
      {
        bool result;
        try
        {
          string text = InputParser.inputParseSimpleAlternatePictureClause(pattern, IdTimeZone, Input, Locale, LocaleMap);
          result = true;
        }
        catch (Exception ex)
        {
          object obj =
            ex is RuntimeWrappedException runtimeWrappedException
              ? runtimeWrappedException.WrappedException
              : ex;
          // Only FormatException counts as no match; any other exception escapes through Find to
          // inputParsePictureClause.
          if (obj is FormatException)
          {
            result = false;
          }
          else
          {
            throw;
          }
        }
        return result;
      }
    }
  }
}
