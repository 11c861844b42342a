/*
 * Turns a user-typed string into a canonical value by walking a parsed picture clause. Dates come
 * out as year-month-day text, times as hours, minutes, seconds and milliseconds with an optional
 * offset, numbers as decimal text printed from a double, and text as the characters consumed.
 * Token lists are folded with Aggregate; each step takes the remaining input and returns what is
 * left, an output fragment and any field state it carries. A FormatException means the input does
 * not fit: inputParse turns it into the unchanged input, validate turns it into false, and
 * alternate clauses use it to move on to the next pattern. Predefined clauses look up locale
 * pattern text, reparse it and recurse.
 */
using static Mirilix.Core.XFA.PictureClause.AST;
using Microsoft.FSharp.Collections;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using static Mirilix.Core.XFA.PictureClause.HelperOperations;
using static Mirilix.Core.XFA.PictureClause.NumericHelper;
using static Mirilix.Core.XFA.PictureClause.DateHelper;
using static Mirilix.Core.XFA.PictureClause.TimeHelper;

namespace Mirilix.Core.XFA.PictureClause
{
    public static partial class InputParser
    {
        /// <summary>
        /// Parses the global symbol picture clause.
        /// Returns tuple consisting of (input, output) string values.
        /// </summary>
        /// <param name="tpc">The GlobalToken</param>
        /// <param name="input">Input string value</param>
        /// <returns>Tuple consisting of (input, output) string values.</returns>
        public static Tuple<string, string> inputParseGlobalSymbolPictureClause(globalToken tpc, string input)
        {
            // Global symbols consume input but add nothing to the output, which is why each case
            // pairs the rest with string.Empty. Tag 1 strips every leading whitespace character,
            // or none if there is none, while the other tags leave the matching rules to the
            // helpers.
            switch (tpc.Tag)
            {
                case 0:
                    return new Tuple<string, string>(matchAnyCharacter(input), string.Empty);
                case 1:
                    return new Tuple<string, string>(input.TrimStart(), string.Empty);
                default:
                    return new Tuple<string, string>(matchOneOrMoreWhiteSpace(input), string.Empty);
            }
        }

        /// <summary>
        /// Parses the common token.
        /// Returns tuple consisting of (input, output) string values.
        /// </summary>
        /// <param name="ct">The CommonToken.</param>
        /// <param name="input">Input string value.</param>
        /// <returns>Tuple consisting of (input, output) string values.</returns>
        public static Tuple<string, string> inputParsCommonToken(commonToken ct, string input)
        {
            // Comments and literals must appear verbatim at the front of the input; on a match,
            // exactly their length is cut off and no output is produced. String.StartsWith(string)
            // compares with the current culture, so the match is culture-sensitive. An empty item
            // always matches and consumes nothing.
            if (ct is commonToken.COMMENT)
            {
                var c = (commonToken.COMMENT)ct;
                string comment = c.item;
                if (input.StartsWith(comment))
                    return new Tuple<string, string>(input.Substring(comment.Length), "");
                // A mismatch throws FormatException, which the callers above treat as this pattern
                // not fitting the input.
                throw new FormatException();
            }
            else if (ct is commonToken.LITERAL)
            {
                var l = (commonToken.LITERAL)ct;
                string literal = l.item;
                if (input.StartsWith(literal))
                    return new Tuple<string, string>(input.Substring(literal.Length), "");
                throw new FormatException();
            }
            else
            {
                var g = (commonToken.GlobalToken)ct;
                return inputParseGlobalSymbolPictureClause(g.item, input);
            }
        }

        /// <summary>
        /// Parses the text token.
        /// Returns tuple consisting of (input, output) string values.
        /// </summary>
        /// <param name="tpc">Text Token.</param>
        /// <param name="input">Input string value.</param>
        /// <returns>Tuple consisting of (input, output) string values.</returns>
        public static Tuple<string, string> inputParseTextToken(textToken tpc, string input)
        {
            // Tags 0 to 4 emit input[0], the first character before the helper trims it, so the
            // output is the character that was consumed. Example: input "Ab" with tag 0 gives
            // output "A", and the remaining input is whatever trimAlphabeticChar leaves.
            switch (tpc.Tag)
            {
                case 0:
                    return new Tuple<string, string>(trimAlphabeticChar(input), input[0].ToString());
                case 1:
                    return new Tuple<string, string>(matchAnyCharacter(input), input[0].ToString());
                case 2:
                    // Tags 2 and 3 share the same alphanumeric helper, so they accept the same
                    // characters here.
                    return new Tuple<string, string>(trimAlphaNumericChar(input), input[0].ToString());
                case 3:
                    return new Tuple<string, string>(trimAlphaNumericChar(input), input[0].ToString());
                case 4:
                    return new Tuple<string, string>(trimDigit(input), input[0].ToString());
                default:
                    // Any remaining tag is a wrapped common token, parsed with the comment,
                    // literal and global rules, none of which produces output.
                    var r = (textToken.TEXT_COMMON_TOKEN)tpc;
                    return inputParsCommonToken(r.item, input);
            }
        }

        /// <summary>
        /// The numeric counterpart of the global-symbol rule works from the end of the string. The
        /// callers in this class hand inputParseNumber its token list reversed, and tag 1 here uses
        /// TrimEnd to drop trailing whitespace.
        /// </summary>
        public static string trimGlobalNumeric(globalToken tpc, string input)
        {
            switch (tpc.Tag)
            {
                case 0:
                    return matchAnyCharacterReversed(input);
                case 1:
                    return input.TrimEnd();
                default:
                    return matchOneOrMoreWhiteSpaceReversed(input);
            }
        }

        /// <summary>
        /// For global tokens the numeric fold state passes through untouched, with an empty output
        /// and false in the seventh slot, which inputParseNumber ORs into its negative flag.
        /// Comments and literals go to trimNumericComLit with the full state, so that helper
        /// decides both what is consumed and what state comes back. The generic parameters let the
        /// same method carry whatever state types the caller uses.
        /// </summary>
        public static Tuple<string, string, a, b, c, d, bool, Tuple<e>> trimCommonTokenNumeric<a,b,c,d,e>(commonToken ct, string input, a stateBuf, b stateRadix, c stateNeedRadix, d stateComma, e statePar)
        {
            if (ct is commonToken.COMMENT)
            {
                var pcs = (commonToken.COMMENT)ct;
                var comment = pcs.item;
                return trimNumericComLit(comment, input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
            }
            else if (ct is commonToken.LITERAL)
            {
                var pcs = (commonToken.LITERAL)ct;
                var comment = pcs.item;
                return trimNumericComLit(comment, input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
            }
            else
            {
                var pcs = (commonToken.GlobalToken)ct;
                var gt = pcs.item;
                var result = trimGlobalNumeric(gt, input);
                return new Tuple<string, string, a, b, c, d, bool, Tuple<e>>(result, string.Empty, stateBuf, stateRadix, stateNeedRadix, stateComma, false, new Tuple<e>(statePar));
            }
        }

        /// <summary>
        /// Dispatches one numeric token to its helper, threading the state through. In the returned
        /// tuple Item1 is the remaining input and Item2 the output fragment; Items 3 to 6 and
        /// Rest.Item1 become the next buffer, radix, need-radix, comma and parenthesis state, and
        /// Item7 is a negative flag. This is the layout inputParseNumber reads.
        /// </summary>
        public static Tuple<string, string, int, bool, bool, bool, bool, Tuple<bool>> inputParseNumToken(numToken tcp, string input, int stateBuf, bool stateRadix, bool stateNeedRadix, bool stateComma, bool statePar)
        {
            switch (tcp.Tag)
            {
                case 0:
                    // Tags 0 and 2 share the loose digit rule, while tag 1 uses the strict one.
                    return trimNumericLoose(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
                case 1:
                    return trimNumericStrict(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
                case 2:
                    return trimNumericLoose(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
                case 3:
                    return trimZ(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
                case 5:
                    return trimSignLower(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
                case 4:
                    return trimSign(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
                case 6:
                    return trimExponent(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
                case 7:
                    return trimDollar(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
                case 8:
                    throw new NotImplementedException();
                case 9:
                    return trimCR(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
                case 10:
                    return trimcr(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
                case 11:
                    return trimDB(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
                case 12:
                    return trimdb(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
                case 13:
                    return trimLeftPar(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
                case 14:
                    return trimRightPar(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
                case 15:
                    return trimPeriod(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
                case 16:
                    return trimV(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
                case 17:
                    return trimv(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
                case 18:
                    // The comma helper takes no incoming comma state; the value it returns in
                    // Item6 replaces whatever comma state the fold held.
                    return trimComma(input, stateBuf, stateRadix, stateNeedRadix, statePar);
                case 19:
                    return trimPercent(input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
                default:
                    var b = (numToken.NUM_COMMON_TOKEN)tcp;
                    var ct = b.item;
                    return trimCommonTokenNumeric(ct, input, stateBuf, stateRadix, stateNeedRadix, stateComma, statePar);
            }
        }

        /// <summary>
        /// Date and time global symbols consume from the front, unlike the numeric variant, because
        /// inputParseDate and inputParseTime fold their token lists in written order.
        /// </summary>
        public static string trimGlobalDate(globalToken tpc, string input)
        {
            switch (tpc.Tag)
            {
                case 0:
                    return matchAnyCharacter(input);
                case 1:
                    return input.TrimStart();
                default:
                    return matchOneOrMoreWhiteSpace(input);
            }
        }

        /// <summary>
        /// Global tokens leave day, month and year untouched and only advance the input; comments
        /// and literals go to trimDateComLit, which returns the fields along with the rest.
        /// </summary>
        public static Tuple<string, f, g, h> trimCommonTokenDate<f, g, h>(commonToken ct, string input, f day, g month, h year)
        {
            if (ct is commonToken.COMMENT)
            {
                var c = (commonToken.COMMENT)ct;
                var comment = c.item;
                return trimDateComLit(comment, input, day, month, year);
            }
            else if (ct is commonToken.LITERAL)
            {
                var l = (commonToken.LITERAL)ct;
                var literal = l.item;
                return trimDateComLit(literal, input, day, month, year);
            }
            else
            {
                var global = (commonToken.GlobalToken)ct;
                var gt = global.item;
                return new Tuple<string, f, g, h>(trimGlobalDate(gt, input), day, month, year);
            }
        }

        /// <summary>
        /// Dispatches one date token. The result carries the remaining input and three integers
        /// that inputParseDate seeds with zero and threads through every token.
        /// </summary>
        public static Tuple<string, int, int, int> inputParseDateToken(dateToken token, string input, int day, int month, int year)
        {
            switch (token.Tag)
            {
                case 0:
                    return parseD(input, day, month, year);
                case 1:
                    return parseDD(input, day, month, year);
                case 2:
                    return parseJ(input, day, month, year);
                case 3:
                    return parseJJJ(input, day, month, year);
                case 4:
                    return parseM(input, day, month, year);
                case 5:
                    return parseMM(input, day, month, year);
                case 6:
                    return parseMMM(input, day, month, year);
                case 7:
                    return parseMMMM(input, day, month, year);
                case 8:
                    return parseE(input, day, month, year);
                case 9:
                    return parseEEE(input, day, month, year);
                case 10:
                    return parseEEEE(input, day, month, year);
                case 11:
                    return parsee(input, day, month, year);
                case 12:
                    return parseG(input, day, month, year);
                case 13:
                    // parseYY takes its arguments in a different order from the other date
                    // helpers, with year first and an extra null last; keep this order when
                    // editing.
                    return parseYY(year, month, input, day, null);
                case 14:
                    return parseYYYY(input, day, month, year);
                case 15:
                    return parsew(input, day, month, year);
                case 16:
                    return parseWW(input, day, month, year);
                default:
                    var d = (dateToken.DATE_COMMON_TOKEN)token;
                    var ct = d.item;
                    return trimCommonTokenDate(ct, input, day, month, year);
            }
        }

        /// <summary>
        /// Applies the same front-consuming rules as trimGlobalDate, kept separate for the time
        /// path.
        /// </summary>
        public static string trimGlobalTime(globalToken tpc, string input)
        {
            switch (tpc.Tag)
            {
                case 0:
                    return matchAnyCharacter(input);
                case 1:
                    return input.TrimStart();
                default:
                    return matchOneOrMoreWhiteSpace(input);
            }
        }

        /// <summary>
        /// Carries the time fields through a common token. A Tuple holds at most seven items before
        /// Rest, so offset minutes, meridiem flag and meridiem name travel in the nested tuple.
        /// Global tokens change only the input.
        /// </summary>
        public static Tuple<string, i, j, k, l, m, n, Tuple<o, p, q>> trimCommonTokenTime<i,j,k,l,m,n,o,p,q>(commonToken ct, string input, i hour, j min, k sec, l thou, m zone, n offH, o offM, p meri, q meriName)
        {
            if (ct is commonToken.COMMENT)
            {
                var c = (commonToken.COMMENT)ct;
                var comment = c.item;
                return trimTimeComLit(comment, input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
            }
            else if (ct is commonToken.LITERAL)
            {
                var lit = (commonToken.LITERAL)ct;
                var litral = lit.item;
                return trimTimeComLit(litral, input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
            }
            else
            {
                var gt = (commonToken.GlobalToken)ct;
                var globalToken = gt.item;

                return new Tuple<string, i, j, k, l, m, n, Tuple<o, p, q>>(trimGlobalTime(globalToken, input), hour, min, sec, thou, zone, offH, new Tuple<o, p, q>(offM, meri, meriName));
            }
        }

        /// <summary>
        /// Dispatches one time token. The fields are hour, minute, second, millisecond, zone name
        /// and offset hours, then in Rest offset minutes, meridiem flag and meridiem name, matching
        /// the seed built in inputParseTime.
        /// </summary>
        public static Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>> inputParseTimeToken(timeToken token, string input, int hour, int min, int sec, int thou, string zone, int offH, int offM, bool meri, string meriName)
        {
            switch (token.Tag)
            {
                case 0:
                    return parseh(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
                case 1:
                    return parsehh(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
                case 2:
                    return parsek(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
                case 3:
                    return parsekk(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
                case 4:
                    return parseH(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
                case 5:
                    return parseHH(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
                case 6:
                    return parseK(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
                case 7:
                    return parseKK(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
                case 8:
                    return parseTimeM(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
                case 9:
                    return parseTimeMM(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
                case 10:
                    return parseS(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
                case 11:
                    return parseSS(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
                case 12:
                    return parseFFF(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
                case 13:
                    return parseA(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
                case 14:
                    return parseZ(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
                case 15:
                    return parsez(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
                case 16:
                    return parsezz(input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
                default:
                    var ct = (timeToken.TIME_COMMON_TOKEN)token;
                    var d = ct.item;
                    return trimCommonTokenTime(d, input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
            }
        }

        /// <summary>
        /// Parses with LocaleInfo.EN_US_NUMFORMAT rather than the current culture, so the result
        /// does not change with the machine's locale.
        /// </summary>
        public static double processExponent(String toConvert)
        {
            return Double.Parse(toConvert, LocaleInfo.EN_US_NUMFORMAT);
        }

        /// <summary>
        /// Produces the final number text by round-tripping the numeric output through a double. A
        /// percent sign must be the last character: "12.5%" becomes 12.5 / 100 and prints "0.125",
        /// while "5%%" fails because the first sign is not at the end. Without a sign, "007.50"
        /// prints "7.5". A lone "-" makes Double.Parse throw FormatException.
        /// </summary>
        public static String processPercent(String toConvert)
        {
            if (toConvert.Contains("%"))
            {
                if (toConvert.IndexOf("%") != toConvert.Length - 1)
                    throw new FormatException();

                double result = Double.Parse(toConvert.Substring(0, toConvert.Length - 1), LocaleInfo.EN_US_NUMFORMAT) / 100;
                // The result uses the double's default formatting, so digits beyond a double's
                // precision are lost and very large or small values may print in exponent form.
                return result.ToString(LocaleInfo.EN_US_NUMFORMAT);
            }
            else
            {
                double result = Double.Parse(toConvert, LocaleInfo.EN_US_NUMFORMAT);
                return result.ToString(LocaleInfo.EN_US_NUMFORMAT);
            }
        }

        /// <summary>
        /// Parses the number token.
        /// Returns tuple consisting of (input, output) string values.
        /// </summary>
        /// <param name="npc">Token Count</param>
        /// <param name="input">Input string value.</param>
        /// <returns>Tuple consisting of (input, output) string values.</returns>
        public static Tuple<string, string> inputParseNumber(FSharpList<numToken> npc, string input)
        {
            // Folds the numeric tokens over the input, starting from the whole input, empty
            // output, a zero buffer and every flag false. Callers pass the list reversed, so the
            // fold handles the picture's last token first.
            var foldedValues = npc.Aggregate(
                new Tuple<string, string, int, bool, bool, bool, bool, Tuple<bool>>(
                    input, string.Empty, 0, false, false, false, false, new Tuple<bool>(false)),
                (a, b) =>
                {
                    // Each step feeds the previous remaining input and state into the token
                    // parser. The new fragment is put in front of the output so far, which
                    // rebuilds left-to-right order when tokens run from right to left: fragments
                    // "5" then "2" give "25". The negative flag is ORed, so a sign seen at any
                    // step persists.
                    var r = inputParseNumToken(b, a.Item1, a.Item3, a.Item4, a.Item5, a.Item6, a.Rest.Item1);
                    return new Tuple<string, string, int, bool, bool, bool, bool, Tuple<bool>>(
                        r.Item1, r.Item2 + a.Item2, r.Item3, r.Item4, r.Item5, r.Item6, a.Item7 || r.Item7, new Tuple<bool>(r.Rest.Item1));
                });

            // Item4 is the radix state, read here as whether a period was seen, and Item7 is the
            // accumulated negative flag.
            var outputState = foldedValues.Item2;
            var statePeriod = foldedValues.Item4;
            var stateNegative = foldedValues.Item7;

            var remainingInput = foldedValues.Item1;
            var buffer = foldedValues.Item3;

            // A positive buffer left over while the radix flag is set rejects the input with
            // FormatException.
            if (buffer > 0 && statePeriod)
                throw new FormatException();

            // Empty output returns early because processPercent would throw on an empty string.
            // Otherwise a negative result gets a leading minus before conversion, so "12.5%" with
            // the flag set becomes "-0.125".
            if (string.Equals(outputState, string.Empty))
                return new Tuple<string, string>(remainingInput, string.Empty);
            else if (stateNegative)
                return new Tuple<string, string>(remainingInput, processPercent("-" + outputState));
            else
                return new Tuple<string, string>(remainingInput, processPercent(outputState));
        }

        /// <summary>
        /// Validates a date given by day, month and year.
        /// A day of zero with a known month and year stands for the first of the month.
        /// </summary>
        /// <param name="day">The day.</param>
        /// <param name="month">The month.</param>
        /// <param name="year">The year.</param>
        /// <returns>The date as yyyy-MM-dd.</returns>
        /// <exception cref="FormatException"></exception>
        internal static string validateDmy(int day, int month, int year)
        {
            // Builds the date text by hand and uses TryParseExact only as a check, so the returned
            // string is the built one, not a reformatted DateTime. Example: day 7, month 3, year
            // 2021 gives "2021-03-07". The year is not padded, so whether short years pass depends
            // on dateFormats.
            DateTime result;
            string combinedDate;

            // If the day is zero but the month or year is also zero, the else branch formats the
            // day as "00", and the check below then judges that text.
            if (day == 0 && month != 0 && year != 0)
                combinedDate = year.ToString() + "-" + month.ToString("D2") + "-01";
            else
                combinedDate = year.ToString() + "-" + month.ToString("D2") + "-" + day.ToString("D2");

            // Any failure to match dateFormats under the invariant culture becomes
            // FormatException, the parse-failure signal used throughout.
            bool validDate = DateTime.TryParseExact(combinedDate, dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
            if (validDate != true)
                throw new FormatException();

            return combinedDate;
        }

        /// <summary>
        /// Validates the date.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="day">The day.</param>
        /// <param name="month">The month.</param>
        /// <param name="year">The year.</param>
        /// <returns>System.String.</returns>
        /// <exception cref="FormatException"></exception>
        public static string validateDate<r>(r input, int day, int month, int year)
        {
            DateTime result;

            // A month of -1 marks an ordinal date, where day counts days from 1 January of year;
            // any other month goes to validateDmy.
            if (month == -1)
            {
                // Ordinal dates need a positive year; a zero or negative year fails.
                if (year > 0)
                {
                    // Adds day - 1 days to 1 January. Example: year 2024, day 60 gives 29
                    // February, "2024-02-29". Day 366 of 2023 lands in 2024, so the year check
                    // rejects it, and day 0 lands on 31 December of the previous year and fails
                    // the same way.
                    DateTime refDate = new DateTime(year, 1, 1);
                    TimeSpan duration = new TimeSpan(day - 1, 0, 0, 0);
                    DateTime date = refDate + duration;
                    // Month and day are zero-padded, but the year is not.
                    String combinedDate = date.Year + "-" + date.Month.ToString("D2") + "-" + date.Day.ToString("D2");

                    bool validDate = DateTime.TryParseExact(combinedDate, dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
                    if (date.Year != year || validDate != true)
                        throw new FormatException();

                    return combinedDate;
                }
                else
                    throw new FormatException();
            }
            else
                return validateDmy(day, month, year);
        }

        /// <summary>
        /// Parses the date.
        /// Returns tuple consisting of (input, output) string values.
        /// </summary>
        /// <param name="dpc">Token Count</param>
        /// <param name="input">Input string value.</param>
        /// <returns></returns>
        public static Tuple<string, string> inputParseDate(FSharpList<dateToken> dpc, string input)
        {
            // Folds the date tokens in written order from zeroed fields, so a field that no token
            // sets stays zero.
            var result = dpc.Aggregate(
                new Tuple<string, int, int, int>(input, 0, 0, 0),
                (a, b) => dateFolder(a.Item1, a.Item2, a.Item3, a.Item4, b));

            var day = result.Item4;
            var month = result.Item3;
            var year = result.Item2;
            var input_result = result.Item1;

            // validateDate's parameters are (input, day, month, year), so this call hands it Item2
            // as the day and Item4 as the year; the locals named day and year hold the opposite
            // items.
            var validDate = validateDate(input_result, year, month, day);
            // The remaining input goes back to the caller, which decides whether leftover text is
            // allowed; the second item is the built year-month-day text.
            return new Tuple<string, string>(input_result, validDate);
        }

        /// <summary>
        /// Hours the adjuster.
        /// </summary>
        /// <param name="hr">Hours</param>
        /// <param name="meri">Meri</param>
        /// <param name="meriName">MeriName</param>
        /// <returns></returns>
        public static int hourAdjuster(int hr, bool meri, string meriName)
        {
            // Converts a 12-hour reading to 24 hours only when meri is set. Worked values: 12 PM
            // stays 12, since 12 % 12 + 12 is 12, and 1 AM stays 1. The name test is
            // string.Equals, an ordinal, case-sensitive compare, so "pm" counts as morning.
            if (meri)
            {
                if (string.Equals(meriName, "PM"))
                    return hr % 12 + 12;
                else
                    return hr % 12;
            }
            else
                return hr;
        }

        /// <summary>
        /// Parses the time.
        /// </summary>
        /// <param name="tpc">Tpc.</param>
        /// <param name="input">Input string value.</param>
        /// <returns></returns>
        public static Tuple<string, bool, string> inputParseTime(FSharpList<timeToken> tpc, string input)
        {
            // int.MaxValue marks a time field that no token has set. Hour, minute, second and
            // millisecond fall back to 0 below.
            var result = tpc.Aggregate(
                    new Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>>(
                        input, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, string.Empty, int.MaxValue,
                        new Tuple<int, bool, string>(int.MaxValue, false, string.Empty)),
                    (a, b) => timeFolder(
                    a.Item1, a.Item2, a.Item3, a.Item4, a.Item5, a.Item6, a.Item7, a.Rest.Item1, a.Rest.Item2, a.Rest.Item3, b));

            // Unpacks the fold in seed order; offset minutes, meridiem flag and meridiem name come
            // from Rest.
            var input_result = result.Item1;
            var hour = result.Item2;
            var minute = result.Item3;
            var second = result.Item4;
            var thousand = result.Item5;
            var zone = result.Item6;
            var offsetH = result.Item7;
            var offsetM = result.Rest.Item1;
            var meri = result.Rest.Item2;
            var meriName = result.Rest.Item3;
            // The hour is adjusted only when a meridiem was parsed. Only the exact name "PM" moves
            // the hour into the afternoon, so 3 PM becomes 15, and 12 with any other name becomes 0.
            var adjustedHour = hourAdjuster(hour == int.MaxValue ? default(int) : hour, meri, meriName);

            int min = minute == int.MaxValue ? default(int) : minute;
            int sec = second == int.MaxValue ? default(int) : second;
            int mili = thousand == int.MaxValue ? default(int) : thousand;

            if(string.Equals(zone, string.Empty) == false)
            {
                throw new NotImplementedException();
            }

            // With no offset parsed, the second item is false and the text has no offset part.
            // Example: hour 9, minute 5 and nothing else give "09:05:00.000".
            if (offsetH == int.MaxValue && offsetM == int.MaxValue)
            {
                return new Tuple<string, bool, string>(input_result, false, adjustedHour.ToString("D2") + ":" + min.ToString("D2") + ":" + sec.ToString("D2") + "." + mili.ToString("D3"));
            }
            else
            {
                // Once either offset field is set, the other defaults to zero. The sign is "+"
                // only when both are non-negative, and the digits print as absolute values, so
                // offH -5 with offM 30 gives "-05:30" and offH 5 with no minutes gives "+05:00".
                var offH = offsetH == int.MaxValue ? default(int) : offsetH;
                var offM = offsetM == int.MaxValue ? default(int) : offsetM;
                var z = (offH >= 0 && offM >= 0) ? "+" : "-";

                // The true second item tells compoundClauseFolder that an offset was read.
                string result_string = input_result;

                return new Tuple<string, bool, string>(result_string, true, adjustedHour.ToString("D2") + ":" + min.ToString("D2") + ":" + sec.ToString("D2") + "." + mili.ToString("D3") +
                    " " + z + Math.Abs(offH).ToString("D2") + ":" + Math.Abs(offM).ToString("D2"));
            }
        }

        /// <summary>
        /// Parses the null.
        /// Returns tuple consisting of (input, output) string values.
        /// </summary>
        /// <param name="npc">Npc.</param>
        /// <param name="input">Input string value.</param>
        /// <returns></returns>
        public static Tuple<string, string> inputParseNull(FSharpList<numToken> npc, string input)
        {
            // Parses a null picture by running it as a number and accepting only when no number
            // comes out; the remaining input is returned for the caller to check.
            try
            {
                var result = inputParseNumber(Microsoft.FSharp.Collections.ListModule.Reverse(npc), input);
                var unmatched = result.Item1;
                var matched = result.Item2;

                // Producing a number means the input is not the null form, so that case throws and
                // the catch below handles it.
                if (string.Equals(matched, string.Empty))
                    return new Tuple<string, string>(unmatched, string.Empty);
                else
                    throw new FormatException();
            }
            catch (FormatException)
            {
                // Every FormatException from the attempt ends here: null or empty input is
                // accepted with empty output, and any other input fails with a fresh
                // FormatException.
                if (string.IsNullOrEmpty(input))
                    return new Tuple<string, string>(input, string.Empty);
                else
                    throw new FormatException();
            }
        }

        /// <summary>
        /// Parses the zero.
        /// Returns tuple consisting of (input, output) string values.
        /// </summary>
        /// <param name="zpc">Zpc.</param>
        /// <param name="input">Input string value.</param>
        /// <returns></returns>
        public static Tuple<string, string> inputParseZero(FSharpList<numToken> zpc, string input)
        {
            // If the whole input reads as a double equal to zero, it is consumed and "0" is
            // returned. NumberStyles.Float allows surrounding whitespace, a sign, a decimal point
            // and an exponent but no group separators, so " -0.00 " and "0e3" qualify, while
            // "0,000" goes on to the picture.
            double result;
            if (Double.TryParse(input, NumberStyles.Float, LocaleInfo.EN_US_NUMFORMAT, out result) && result == 0)
                return new Tuple<string, string>(string.Empty, "0");

            // Otherwise the picture decides, with its tokens reversed like other numeric folds.
            var r = inputParseNumber(Microsoft.FSharp.Collections.ListModule.Reverse(zpc), input);

            var remainingInput = r.Item1;
            var outputState = r.Item2;
            // isNull covers input fully consumed with no number produced. If input is left over
            // and no number came out, double.Parse gets an empty string and throws
            // FormatException. A number passes only if it equals 0, so "0.000" passes and "0.5"
            // fails.
            var isNull = string.Equals(remainingInput, string.Empty) && string.Equals(outputState, string.Empty);
            var expectedOutput = isNull || double.Parse(outputState, LocaleInfo.EN_US_NUMFORMAT) == 0;

            // The remaining input is passed back so the caller can require it to be empty.
            if (expectedOutput)
                return new Tuple<string, string>(remainingInput, "0");
            else
                throw new FormatException();
        }

        /// <summary>
        /// Parses the simple picture clause.
        /// </summary>
        /// <param name="spc">Spc.</param>
        /// <param name="input">Input string value.</param>
        /// <returns></returns>
        public static string inputParseSimplePictureClause(simplePictureClause spc, string input)
        {
            // Each branch parses with its own rules and then demands that nothing is left over, so
            // a valid prefix followed by extra text fails. Only the output text is returned.
            switch (spc.Tag)
            {
                case 0:
                    var datePictureClause = (simplePictureClause.DatePictureClause)spc;
                    var d = datePictureClause.item;

                    var dateResult = inputParseDate(d, input);
                    var dateRemaining = dateResult.Item1;
                    var dateMatched = dateResult.Item2;

                    if (dateRemaining.Length != 0)
                        throw new FormatException();

                    return dateMatched;
                case 1:
                    var timePictureClause = (simplePictureClause.TimePictureClause)spc;
                    var tm = timePictureClause.item;

                    var timeResult = inputParseTime(tm, input);
                    var timeRemaining = timeResult.Item1;
                    // Item3 is the formatted time; the offset flag in Item2 is not needed for a
                    // simple clause.
                    var timeMatched = timeResult.Item3;

                    if (timeRemaining.Length != 0)
                        throw new FormatException();

                    return timeMatched;
                case 2:
                    var numericPictureClause = (simplePictureClause.NumericPictureClause)spc;
                    var n = numericPictureClause.item;

                    // Numeric tokens are reversed before folding, matching the right-to-left
                    // numeric helpers.
                    var numResult = inputParseNumber(Microsoft.FSharp.Collections.ListModule.Reverse(n), input);
                    var numRemaining = numResult.Item1;
                    var numMatched = numResult.Item2;

                    if (numRemaining.Length != 0)
                        throw new FormatException();

                    return numMatched;
                case 3:
                    var tP = (simplePictureClause.TextPictureClause)spc;
                    var t = tP.item;

                    // Text tokens fold in written order, and each fragment is appended, unlike the
                    // numeric fold, which prepends.
                    var textResult = t.Aggregate(new Tuple<string, string>(input, string.Empty), (a, b) =>
                    {
                        var r = inputParseTextToken(b, a.Item1);
                        return new Tuple<string, string>(r.Item1, a.Item2 + r.Item2);
                    });
                    var textRemaining = textResult.Item1;
                    var textMatched = textResult.Item2;

                    if (textRemaining.Length != 0)
                        throw new FormatException();

                    return textMatched;
                case 4:
                    var nullClause = (simplePictureClause.NullPictureClause)spc;
                    var npc = nullClause.item;

                    // inputParseNull reverses the tokens itself, so the list is passed as written;
                    // inputParseZero below does the same.
                    var nullResult = inputParseNull(npc, input);
                    var nullRemaining = nullResult.Item1;
                    var nullMatched = nullResult.Item2;

                    if (nullRemaining.Length != 0)
                        throw new FormatException();

                    return nullMatched;
                default:
                    var zeroClause = (simplePictureClause.ZeroPictureClause)spc;
                    var zpc = zeroClause.item;

                    var zeroResult = inputParseZero(zpc, input);
                    var zeroRemaining = zeroResult.Item1;
                    var zeroMatched = zeroResult.Item2;

                    if (zeroRemaining.Length != 0)
                        throw new FormatException();

                    return zeroMatched;
            }
        }

        /// <summary>
        /// Parses the simple compound picture clause.
        /// </summary>
        /// <param name="scpc">Scpc.</param>
        /// <param name="input">Input string value.</param>
        /// <returns></returns>
        public static Tuple<bool, bool, bool, string, string> inputParseSimpleCompoundPictureClausePart(simpleCompoundPictureClause scpc, string input)
        {
            // Parses one part of a compound clause. The result is (is date part, is time part,
            // offset read, remaining input, output); comments and literals set all three flags
            // false and give no output.
            if (scpc is simpleCompoundPictureClause.SimpleCompoundPictureClauseComment)
            {
                var c = (simpleCompoundPictureClause.SimpleCompoundPictureClauseComment)scpc;
                var comment = c.item;
                // Unlike the common-token rule, empty input fails here even when the comment or
                // literal is empty, because the length test comes first.
                if (input.Length == 0 || input.StartsWith(comment) == false)
                    throw new FormatException();
                return new Tuple<bool, bool, bool, string, string>(false, false, false, input.Substring(comment.Length), string.Empty);
            }
            else if (scpc is simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral)
            {
                var c = (simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral)scpc;
                var literal = c.item;
                if (input.Length == 0 || input.StartsWith(literal) == false)
                    throw new FormatException();
                return new Tuple<bool, bool, bool, string, string>(false, false, false, input.Substring(literal.Length), string.Empty);
            }
            else
            {
                var po = (simpleCompoundPictureClause.SimpleCompoundPictureClause)scpc;
                var c = po.item;
                if (c is simpleCompoundPictureClausePart.TimeCompoundPictureClause)
                {
                    var tp = (simpleCompoundPictureClausePart.TimeCompoundPictureClause)c;
                    var t = tp.item;
                    var timeResult = inputParseTime(t, input);
                    // The offset flag comes from inputParseTime, which sets it when an offset was
                    // parsed.
                    var timeZoneShifted = timeResult.Item2;
                    var timeMatched = timeResult.Item3;
                    var timeRemaining = timeResult.Item1;
                    return new Tuple<bool, bool, bool, string, string>(false, true, timeZoneShifted, timeRemaining, timeMatched);
                }
                else
                {
                    var dp = (simpleCompoundPictureClausePart.DateCompoundPictureClause)c;
                    var d = dp.item;

                    var dateResult = inputParseDate(d, input);
                    // inputParseDate returns (remaining, date text), so dateMatched holds the
                    // remaining input and dateRemaining the date text; both land in the same slots
                    // as in the time branch.
                    var dateMatched = dateResult.Item1;
                    var dateRemaining = dateResult.Item2;
                    return new Tuple<bool, bool, bool, string, string>(true, false, false, dateMatched, dateRemaining);
                }
            }
        }

        /// <summary>
        /// Compounds the clause folder.
        /// </summary>
        /// <param name="inputState">State of the input.</param>
        /// <param name="outputStateDate">The output state date.</param>
        /// <param name="outputStateTime">The output state time.</param>
        /// <param name="pTimeZoneShifted">if set to <c>true</c> [p time zone shifted].</param>
        /// <param name="part">The part.</param>
        /// <returns></returns>
        public static Tuple<string, string, string, bool> compoundClauseFolder(string inputState, string outputStateDate, string outputStateTime, bool pTimeZoneShifted, simpleCompoundPictureClause part)
        {
            // Folds one compound part into the state (remaining input, date text, time text,
            // offset flag). Each kind of part may supply its text once: successful date and time
            // parts never return empty text, so a second date or time part finds its slot filled
            // and throws FormatException.
            var inputResults = inputParseSimpleCompoundPictureClausePart(part, inputState);

            var timeZoneShifted = inputResults.Item3;
            var timeMatched = inputResults.Item5;
            var timeRemaining = inputResults.Item4;
            // Item1 flags a date part and Item2 a time part; the local named isDateType holds the
            // time flag.
            var isDateType = inputResults.Item2;

            if (inputResults.Item1)
            {
                // A date part stores its text as the date and keeps the offset flag carried so
                // far.
                if (string.Equals(outputStateDate, string.Empty))
                    return new Tuple<string, string, string, bool>(timeRemaining, timeMatched, outputStateTime, pTimeZoneShifted);
                else
                    throw new FormatException();
            }
            else if (isDateType)
            {
                // A time part stores its text as the time and replaces the offset flag with its
                // own.
                if (string.Equals(outputStateTime, string.Empty))
                    return new Tuple<string, string, string, bool>(timeRemaining, outputStateDate, timeMatched, timeZoneShifted);
                else
                    throw new FormatException();
            }
            else
                return new Tuple<string, string, string, bool>(timeRemaining, outputStateDate, outputStateTime, pTimeZoneShifted);
        }

        /// <summary>
        /// Parses the compound clause.
        /// </summary>
        /// <param name="pc">The pc.</param>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        /// <exception cref="FormatException"></exception>
        public static string inputParseCompoundClause(FSharpList<simpleCompoundPictureClause> pc, string input)
        {
            // Folds the parts from the whole input, with empty date and time text and no offset.
            var result = pc.Aggregate(new Tuple<string, string, string, bool>(input, string.Empty, string.Empty, false), (a, b) => compoundClauseFolder(a.Item1, a.Item2, a.Item3, a.Item4, b));

            var rem = result.Item1; // remaining string
            var date = result.Item2; // date
            var time = result.Item3; // time

            // Text after the last part fails the whole clause.
            if (rem.Length != 0)
                throw new FormatException();
            else if (date.Length > 0 && time.Length > 0)
            {
                // When both halves exist, DateTime.Parse on the joined text serves as a check that
                // throws FormatException if the combination does not parse. The method returns the
                // joined string itself, such as "2021-03-07T09:05:00.000", not the parsed
                // DateTime.
                DateTime dt = DateTime.Parse(date + "T" + time);
                return date + "T" + time;
            }
            else if (date.Length > 0)
                return date;
            else if (time.Length > 0)
                return time;
            else
                return string.Empty;
        }

        /// <summary>
        /// Parses the locale specific picture clause.
        /// </summary>
        /// <param name="lspc">The lspc.</param>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        /// <exception cref="NotImplementedException"></exception>
        public static string inputParseLocaleSpecificPictureClause(localeSpecificPictureClause lspc, string input)
        {
            if (lspc is localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause)
                throw new NotImplementedException();

            var localeSpecific = (localeSpecificPictureClause.LocaleSpecificSimplePictureClause)lspc;

            // The simple clause in item2 is parsed with the same rules as a plain simple clause,
            // including the demand that all input be consumed.
            return inputParseSimplePictureClause(localeSpecific.item2, input);
        }

        /// <summary>
        /// Parses the locale specific compound picture clause.
        /// </summary>
        /// <param name="lscpc">The lscpc.</param>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        /// <exception cref="NotImplementedException"></exception>
        public static string inputParseLocaleSpecificCompoundPictureClause(simpleLocaleSpecificCompoundPictureClause lscpc, string input)
        {
            if (lscpc is simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment)
                throw new NotImplementedException();
            else if (lscpc is simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral)
                throw new NotImplementedException();
            var localeSpecific = (simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClause)lscpc;
            var pattern = localeSpecific.item;
            // The wrapped locale-specific clause is parsed against the input as given.
            return inputParseLocaleSpecificPictureClause(pattern, input);
        }

        /// <summary>
        /// Parses the simple alternate picture clause.
        /// </summary>
        /// <param name="sapc">The sapc.</param>
        /// <param name="input">The input.</param>
        /// <param name="pLocale">The presentation locale.</param>
        /// <param name="pLocaleMap">The p locale map.</param>
        /// <returns></returns>
        public static string inputParseSimpleAlternatePictureClause(simpleAlternatePictureClause sapc, string input, string pLocale, Dictionary<string, Dictionary<string, string>> pLocaleMap)
        {
            // Dispatches one alternative: simple, compound, predefined or locale-specific. Only
            // the predefined case needs the locale and the map, because it must look up pattern
            // text.
            switch (sapc.Tag)
            {
                case 0:
                    var ssac = (simpleAlternatePictureClause.SimpleAlternatePictureClause)sapc;
                    var simpleClause = ssac.item;
                    return inputParseSimplePictureClause(simpleClause, input);
                case 1:
                    var sacpc = (simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause)sapc;
                    var simpleAlternateCompoundPictureClause = sacpc.item;
                    return inputParseCompoundClause(simpleAlternateCompoundPictureClause, input);
                case 2:
                    var saslc = (simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause)sapc;
                    var simpleAlternatePredefinedPictureClause = saslc.item;
                    return inputParsePredefinedClause(simpleAlternatePredefinedPictureClause, input, pLocale, pLocaleMap);
                default:
                    var sslsc = (simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause)sapc;
                    var simpleAlternateLocaleSpecificPictureClause = sslsc.item;
                    return inputParseLocaleSpecificPictureClause(simpleAlternateLocaleSpecificPictureClause, input);
            }
        }

        /// <summary>
        /// Looks the key up first in the map for pLocale and falls back to
        /// LocaleInfo.DEFAULT_LOCALE_INFO when the locale or the key is missing there.
        /// Dictionary.TryGetValue throws ArgumentNullException for a null pLocale.
        /// </summary>
        public static string translationHelper(string pLocale, Dictionary<string, Dictionary<string, string>> pLocaleMap, string pattern)
        {
            Dictionary<string, string> localeCollection = null;
            if (pLocaleMap.TryGetValue(pLocale, out localeCollection) && localeCollection.ContainsKey(pattern))
                return localeCollection[pattern];
            else
                return LocaleInfo.DEFAULT_LOCALE_INFO[pattern];
        }

        /// <summary>
        /// Parses the predefined clause.
        /// </summary>
        /// <param name="pdc">The pdc.</param>
        /// <param name="input">The input.</param>
        /// <param name="pLocale">The p locale.</param>
        /// <param name="pLocaleMap">The p locale map.</param>
        /// <returns></returns>
        public static string inputParsePredefinedClause(predefinedPictureClause pdc, string input, string pLocale, Dictionary<string, Dictionary<String, String>> pLocaleMap)
        {
            // Maps each predefined tag to locale pattern text, parses that text into a picture
            // clause and recurses, so the locale's pattern is matched exactly like a pattern
            // written by hand. Tags 4, 9 and 14 reuse the medium patterns of tags 1, 6 and 11.
            string pattern;
            switch (pdc.Tag)
            {
                case 0:
                    pattern = translationHelper(pLocale, pLocaleMap, "DATE_SHORT");
                    break;
                case 1:
                    pattern = translationHelper(pLocale, pLocaleMap, "DATE_MED");
                    break;
                case 2:
                    pattern = translationHelper(pLocale, pLocaleMap, "DATE_LONG");
                    break;
                case 3:
                    pattern = translationHelper(pLocale, pLocaleMap, "DATE_FULL");
                    break;
                case 4:
                    pattern = translationHelper(pLocale, pLocaleMap, "DATE_MED");
                    break;
                case 5:
                    pattern = translationHelper(pLocale, pLocaleMap, "TIME_SHORT");
                    break;
                case 6:
                    pattern = translationHelper(pLocale, pLocaleMap, "TIME_MED");
                    break;
                case 7:
                    pattern = translationHelper(pLocale, pLocaleMap, "TIME_LONG");
                    break;
                case 8:
                    pattern = translationHelper(pLocale, pLocaleMap, "TIME_FULL");
                    break;
                case 9:
                    pattern = translationHelper(pLocale, pLocaleMap, "TIME_MED");
                    break;
                case 10:
                    // Date-time tags build compound pattern text of the form date{...} time{...}
                    // from the date and time keys of the same length, which is reparsed as one
                    // clause.
                    pattern = "date{" + translationHelper(pLocale, pLocaleMap, "DATE_SHORT") + "} time{" + translationHelper(pLocale, pLocaleMap, "TIME_SHORT") + "}";
                    break;
                case 11:
                    pattern = "date{" + translationHelper(pLocale, pLocaleMap, "DATE_MED") + "} time{" + translationHelper(pLocale, pLocaleMap, "TIME_MED") + "}";
                    break;
                case 12:
                    pattern = "date{" + translationHelper(pLocale, pLocaleMap, "DATE_LONG") + "} time{" + translationHelper(pLocale, pLocaleMap, "TIME_LONG") + "}";
                    break;
                case 13:
                    pattern = "date{" + translationHelper(pLocale, pLocaleMap, "DATE_FULL") + "} time{" + translationHelper(pLocale, pLocaleMap, "TIME_FULL") + "}";
                    break;
                case 14:
                    pattern = "date{" + translationHelper(pLocale, pLocaleMap, "DATE_MED") + "} time{" + translationHelper(pLocale, pLocaleMap, "TIME_MED") + "}";
                    break;
                case 15:
                    pattern = translationHelper(pLocale, pLocaleMap, "NUM_PAT_INTEGER");
                    break;
                case 16:
                    pattern = translationHelper(pLocale, pLocaleMap, "NUM_PAT_NUMERIC");
                    break;
                case 17:
                    pattern = translationHelper(pLocale, pLocaleMap, "NUM_PAT_CURRENCY");
                    break;
                default:
                    pattern = translationHelper(pLocale, pLocaleMap, "NUM_PAT_PERCENT");
                    break;
            }
            // Parser.test with Parser.pictureClause yields the clause that is passed on, and the
            // same pLocale and pLocaleMap go down the recursion.
            var alternativeInputPictureFormat = Parser.test(Parser.pictureClause, pattern);

            return inputParsePictureClause(alternativeInputPictureFormat, input, pLocale, pLocaleMap);
        }

        /// <summary>
        /// Parses the picture clause.
        /// </summary>
        /// <param name="pc">The pc.</param>
        /// <param name="input">The input.</param>
        /// <param name="pLocale">The presentation locale.</param>
        /// <param name="pLocaleMap">The p locale map.</param>
        /// <returns></returns>
        /// <exception cref="FormatException"></exception>
        public static string inputParsePictureClause(pictureClause pc, string input, string pLocale, Dictionary<string, Dictionary<string, string>> pLocaleMap)
        {
            // Null or empty input is accepted as empty before any token runs, so from this path
            // none of the parsers below receives empty input.
            if (string.IsNullOrEmpty(input))
                return string.Empty;

            switch (pc.Tag)
            {
                case 0:
                    var simplePictureClause = (pictureClause.SimplePictureClause)pc;
                    var scpc = simplePictureClause.item;
                    return inputParseSimplePictureClause(scpc, input);
                case 1:
                    var predefinedPictureClause = (pictureClause.PredefinedPictureClause)pc;
                    var ppc = predefinedPictureClause.item;
                    // Predefined clauses come back into this method once their pattern text is
                    // parsed, so the empty-input check above applies again.
                    return inputParsePredefinedClause(ppc, input, pLocale, pLocaleMap);
                case 2:
                    var compoundPictureClause = (pictureClause.CompoundPictureClause)pc;
                    var cpc = compoundPictureClause.item;
                    return inputParseCompoundClause(cpc, input);
                case 3:
                    var localeSpecificCompoundPictureClause = (pictureClause.LocaleSpecificCompoundPictureClause)pc;
                    var lscpc = localeSpecificCompoundPictureClause.item;
                    // Date and time parts, with the literals and comments between them, are read
                    // in turn like a compound clause. Otherwise each locale-specific part is
                    // matched against the whole input, and the outputs are joined in order.
                    var compoundParts = lscpc.Select(compoundPartOf).ToList();
                    // All is true for an empty list, so an empty locale-specific clause takes the
                    // compound path, where the unconsumed input makes it fail.
                    if (compoundParts.All(part => part != null))
                        return inputParseCompoundClause(ListModule.OfSeq(compoundParts), input);
                    // Each part must consume the whole input on its own, so two parts can both
                    // succeed only if the same input satisfies each of them.
                    return lscpc.Aggregate(string.Empty, (a, b) => a + inputParseLocaleSpecificCompoundPictureClause(b, input));
                default:
                    var alternatePictureClause = (pictureClause.AlternatePictureClause)pc;
                    var apc = alternatePictureClause.item;
                    // Tries each alternative in list order with a full parse. The first one that
                    // does not throw FormatException wins and is parsed again to produce the
                    // result, so the winning alternative runs twice.
                    string result;
                    try
                    {
                        result = inputParseSimpleAlternatePictureClause(Microsoft.FSharp.Collections.ListModule.Find(Microsoft.FSharp.Core.FSharpFunc<simpleAlternatePictureClause, bool>.FromConverter(pattern =>
                        {
                            try
                            {
                                inputParseSimpleAlternatePictureClause(pattern, input, pLocale, pLocaleMap); return true;
                            }
                            catch (FormatException)
                            {
                                // Only FormatException counts as no match; any other exception
                                // thrown inside the predicate stops the search and propagates.
                                return false;
                            }
                        }), apc), input, pLocale, pLocaleMap);
                    }
                    catch (KeyNotFoundException)
                    {
                        // ListModule.Find throws KeyNotFoundException when no alternative matches,
                        // and that is turned into the usual FormatException here.
                        throw new FormatException();
                    }
                    return result;
            }
        }

        /// <summary>
        /// The compound clause part for a locale-specific date, time, literal or comment part, or
        /// null for any other part.
        /// </summary>
        private static simpleCompoundPictureClause compoundPartOf(simpleLocaleSpecificCompoundPictureClause lscpc)
        {
            // Converts a locale-specific part to the equivalent compound part: comments and
            // literals keep their text, and a simple date or time clause keeps its token list.
            // Simple numeric, text, null or zero clauses give null, which sends the caller to its
            // part-by-part path.
            if (lscpc is simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment)
                return simpleCompoundPictureClause.NewSimpleCompoundPictureClauseComment(((simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment)lscpc).item);
            if (lscpc is simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral)
                return simpleCompoundPictureClause.NewSimpleCompoundPictureClauseLiteral(((simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral)lscpc).item);
            // The as cast yields null for a predefined locale-specific clause, so such a part also
            // falls through to return null.
            var simple = ((simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClause)lscpc).item as localeSpecificPictureClause.LocaleSpecificSimplePictureClause;
            if (simple != null && simple.item2 is simplePictureClause.DatePictureClause)
                return simpleCompoundPictureClause.NewSimpleCompoundPictureClause(simpleCompoundPictureClausePart.NewDateCompoundPictureClause(((simplePictureClause.DatePictureClause)simple.item2).item));
            if (simple != null && simple.item2 is simplePictureClause.TimePictureClause)
                return simpleCompoundPictureClause.NewSimpleCompoundPictureClause(simpleCompoundPictureClausePart.NewTimeCompoundPictureClause(((simplePictureClause.TimePictureClause)simple.item2).item));
            return null;
        }

        /// <summary>
        /// Parses the specified picture clause.
        /// </summary>
        /// <param name="pc">The pc.</param>
        /// <param name="input">The input.</param>
        /// <param name="pLocale">The p locale.</param>
        /// <param name="pLocaleMap">The p locale map.</param>
        /// <returns></returns>
        public static string inputParse(pictureClause pc, string input, string pLocale, Dictionary<string, Dictionary<string, string>> pLocaleMap)
        {
            // Public entry point. Empty input returns empty, and a FormatException anywhere in the
            // parse returns the input unchanged, so text that fits no pattern is kept as typed.
            // Other exceptions propagate.
            if (string.IsNullOrEmpty(input))
                return string.Empty;

            string result;

            try
            {
                result = inputParsePictureClause(pc, input, pLocale, pLocaleMap);
            }
            catch (FormatException)
            {
                result = input;
            }

            return result;
        }

        /// <summary>
        /// Validates the specified picture clause.
        /// </summary>
        /// <param name="pc">The pc.</param>
        /// <param name="input">The input.</param>
        /// <param name="pLocale">The p locale.</param>
        /// <param name="pLocaleMap">The p locale map.</param>
        /// <returns></returns>
        public static bool validate(pictureClause pc, string input, string pLocale, Dictionary<string, Dictionary<string, string>> pLocaleMap)
        {
            // Reports whether the input fits the clause: empty input counts as valid, and a
            // FormatException means invalid. Other exceptions propagate to the caller.
            if (string.IsNullOrEmpty(input))
                return true;

            bool success;

            try
            {
                var result = inputParsePictureClause(pc, input, pLocale, pLocaleMap);
                success = true;
            }
            catch (FormatException)
            {
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Kinds of numeric tokens.
        /// </summary>
        [Serializable]
        public sealed class numTokenTypes : IEquatable<numTokenTypes>, IComparable<numTokenTypes>, IComparable
        {
            /// <summary>
            /// Holds one of three tags, NUM, OPT_NUM or NON_NUM, each with a static instance.
            /// Equality, hashing and ordering depend only on the tag, so an instance made through
            /// the internal constructor with the same tag equals the static one.
            /// </summary>
            private readonly int _tag;
            private static readonly numTokenTypes _unique_NUM = new numTokenTypes(0);
            private static readonly numTokenTypes _unique_OPT_NUM = new numTokenTypes(1);
            private static readonly numTokenTypes _unique_NON_NUM = new numTokenTypes(2);

            internal numTokenTypes(int tag)
            {
                _tag = tag;
            }

            public static numTokenTypes NUM { get { return _unique_NUM; } }
            public bool IsNUM { get { return Tag == 0; } }

            public static numTokenTypes OPT_NUM { get { return _unique_OPT_NUM; } }
            public bool IsOPT_NUM { get { return Tag == 1; } }

            public static numTokenTypes NON_NUM { get { return _unique_NON_NUM; } }
            public bool IsNON_NUM { get { return Tag == 2; } }

            public int Tag { get { return _tag; } }

            public override string ToString()
            {
                switch (_tag)
                {
                    case 0:
                        return "NUM";
                    case 1:
                        return "OPT_NUM";
                    default:
                        return "NON_NUM";
                }
            }

            /// <summary>
            /// Orders by tag, NUM before OPT_NUM before NON_NUM, with any instance after null. The
            /// result is the tag difference, so NON_NUM compared with NUM gives 2.
            /// </summary>
            public int CompareTo(numTokenTypes obj)
            {
                if (obj == null)
                    return 1;
                return _tag - obj._tag;
            }

            public int CompareTo(object obj)
            {
                // A null argument casts to null and yields 1; an object of another type makes the
                // cast throw InvalidCastException.
                return CompareTo((numTokenTypes)obj);
            }

            public override int GetHashCode()
            {
                return _tag;
            }

            public bool Equals(numTokenTypes obj)
            {
                // Equal exactly when the other instance is non-null with the same tag, consistent
                // with GetHashCode returning the tag.
                return obj != null && _tag == obj._tag;
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as numTokenTypes);
            }
        }

        /// <summary>
        /// States of comma handling.
        /// </summary>
        [Serializable]
        public sealed class commaState : IEquatable<commaState>, IComparable<commaState>, IComparable
        {
            /// <summary>
            /// Holds one of three comma states, NONE, FOUND or FOUND_PARSED, built like
            /// numTokenTypes, with equality, hashing and ordering that depend only on the tag.
            /// </summary>
            private readonly int _tag;
            private static readonly commaState _unique_NONE = new commaState(0);
            private static readonly commaState _unique_FOUND = new commaState(1);
            private static readonly commaState _unique_FOUND_PARSED = new commaState(2);

            internal commaState(int tag)
            {
                _tag = tag;
            }

            public static commaState NONE { get { return _unique_NONE; } }
            public bool IsNONE { get { return Tag == 0; } }

            public static commaState FOUND { get { return _unique_FOUND; } }
            public bool IsFOUND { get { return Tag == 1; } }

            public static commaState FOUND_PARSED { get { return _unique_FOUND_PARSED; } }
            public bool IsFOUND_PARSED { get { return Tag == 2; } }

            public int Tag { get { return _tag; } }

            public override string ToString()
            {
                switch (_tag)
                {
                    case 0:
                        return "NONE";
                    case 1:
                        return "FOUND";
                    default:
                        return "FOUND_PARSED";
                }
            }

            public int CompareTo(commaState obj)
            {
                if (obj == null)
                    return 1;
                // The result is the tag difference, so FOUND_PARSED compared with NONE gives 2,
                // and a null argument sorts first.
                return _tag - obj._tag;
            }

            public int CompareTo(object obj)
            {
                return CompareTo((commaState)obj);
            }

            public override int GetHashCode()
            {
                return _tag;
            }

            public bool Equals(commaState obj)
            {
                return obj != null && _tag == obj._tag;
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as commaState);
            }
        }

        /// <summary>
        /// Day, month and year of a date.
        /// </summary>
        [Serializable]
        public sealed class DateInfo : IEquatable<DateInfo>, IComparable<DateInfo>, IComparable
        {
            /// <summary>
            /// The fields are settable, and equality, ordering and hashing read their current
            /// values.
            /// </summary>
            public int day { get; set; }
            public int month { get; set; }
            public int year { get; set; }

            public DateInfo(int day, int month, int year)
            {
                this.day = day;
                this.month = month;
                this.year = year;
            }

            public override string ToString()
            {
                return "{ day = " + day + "; month = " + month + "; year = " + year + " }";
            }

            /// <summary>
            /// Compares day first, then month, then year, so the order is not calendar order. Day 2
            /// of January 2020 sorts after day 1 of December 2025, because 2 &gt; 1 decides before
            /// the year is read.
            /// </summary>
            public int CompareTo(DateInfo obj)
            {
                if (obj == null)
                    return 1;

                int result = day.CompareTo(obj.day);
                if (result != 0)
                    return result;

                result = month.CompareTo(obj.month);
                if (result != 0)
                    return result;

                return year.CompareTo(obj.year);
            }

            public int CompareTo(object obj)
            {
                return CompareTo((DateInfo)obj);
            }

            public override int GetHashCode()
            {
                int hash = 0;
                // Combines year, then month, then day; each step adds the field and two shifts of
                // the previous hash to the same constant. Example: year 2020 makes the first step
                // -1640531527 + 2020 = -1640529507.
                hash = -1640531527 + (year + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (month + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (day + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            public bool Equals(DateInfo obj)
            {
                // Equal when the other instance is non-null and all three fields match.
                return obj != null && day == obj.day && month == obj.month && year == obj.year;
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as DateInfo);
            }
        }
    }
}
