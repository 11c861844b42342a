using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Mirilix.Core.XFA.PictureClause
{
    /// <summary>
    /// A module resided to help with numeric trims. Used by <see cref="NumericClause" />
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class NumericHelper
    {
        /// <summary>
        /// Tab, vertical tab, form feed and space. FSharpList is immutable, so the property hands
        /// out this one instance without copying it.
        /// </summary>
        private static readonly FSharpList<char> whiteSpaces =
            FSharpList<char>.Cons('\t', FSharpList<char>.Cons('\u000B', FSharpList<char>.Cons('\f', FSharpList<char>.Cons(' ', FSharpList<char>.Empty))));

        // ------------------------
        /// <summary>
        /// A whitespace array is needed for two different exceptions thrown by stringParser functions
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpList<char> WhiteSpaces
        {
            get
            {
                return whiteSpaces;
            }
        }

        // --------------------------------------------------------------------------------
        // trimNumericStrict
        //
        // As indicated in the remarks, the PCB input be strictly exact. In output
        // literal, radix and digit are semantically sensible. For instance, if the
        // radix exists, it must occurs before any digit.

        /// <summary>
        /// A value trimmer function parses a PCB input 9 or Z, in order to return
        /// appropriate ouput for a numeric <see cref="InputForm" /> with respecting
        /// the buffering <see cref="StateParam" />.
        /// </summary>
        /// The actual trimming
        /// is taking places in String values, so the input itself is a string with
        /// each iteration someway reduce the length.
        /// This function, is more strict with parsing the input. based on the state
        /// parameters, this function can throw an exception if in the lowest level
        /// of recursion the input is not exactly match with the picture clause.
        public static Tuple<string, string, int, bool, bool, bool, bool, Tuple<a>> trimNumericStrict<a>(string input, int stateBuf, bool noRadix, bool needRadix, bool stateComma, a statePar)
        {
            // Strict trimmer for 9. Each call does one of two things: it takes exactly one
            // trailing digit, or it takes nothing while paying back the buffer. Anything else
            // throws FormatException.
            FormatException ex;
            // stateBuf counts the digits taken while a radix could still follow (noRadix false).
            // Once noRadix is set, that many calls take no input and only count down. Example:
            // stateBuf 2 with noRadix true returns "" and 1, then "" and 0, and only the third
            // call takes a digit.
            if (noRadix)
            {
                if ((stateBuf) > 0)
                {
                    // Every trimmer returns this layout: remaining input, output literal,
                    // stateBuf, noRadix, needRadix, stateComma, a flag, and statePar. The flag is
                    // set only when '-', CR, DB or '(' was consumed. statePar sits in a
                    // one-element tuple because the eighth slot of Tuple must itself be a tuple.
                    return new Tuple<string, string, int, bool, bool, bool, bool, Tuple<a>>(input, "", (stateBuf) - 1, noRadix, needRadix, stateComma, false, new Tuple<a>(statePar));
                }
            }
            // Checked after the buffer branch, so an empty input still succeeds while buffered
            // positions remain.
            if (input.Length == 0)
            {
                ex = new FormatException();
                throw ex;
            }
            char last = input[input.Length - 1];
            if (last >= '0' && last <= '9')
            {
                // trimComma sets stateComma when its position found no ','. While it stays set,
                // any digit here throws.
                if (stateComma)
                {
                    ex = new FormatException();
                    throw ex;
                }
                // With noRadix set, a digit leaves the buffer as it is.
                if (noRadix)
                {
                    return new Tuple<string, string, int, bool, bool, bool, bool, Tuple<a>>(input.Substring(0, input.Length - 1), last.ToString(), stateBuf, noRadix, needRadix, stateComma, false, new Tuple<a>(statePar));
                }
                else
                {
                    // A digit taken while noRadix is false is buffered and sets needRadix, which
                    // makes trimPeriod throw if no point follows.
                    return new Tuple<string, string, int, bool, bool, bool, bool, Tuple<a>>(input.Substring(0, input.Length - 1), last.ToString(), (stateBuf) + 1, noRadix, true, stateComma, false, new Tuple<a>(statePar));
                }
            }
            else
            {
                ex = new FormatException();
                throw ex;
            }
        }

        // --------------------------------------------------------------------------------
        // trimNumericLoose
        //
        // This function is used as a middle value to serve a value trimmer function

        /// <summary>
        /// Akin to <see cref="NumericHelper.trimNumericStrict" />, <see cref="NumericHelper.trimNumericLoose" /> value
        /// trimmer function parses a PCB input 9 or Z but loosen the restriction
        /// that are imposed to the input.
        /// </summary>
        /// The task of the this function is akin to <see cref="NumericHelper.trimNumericStrict" /> function.
        /// The only difference is that in each case where it seems appropriate to throw
        /// an exception for strict restriction in the prime input, no exception is thrown
        /// and instead the correct ouput literal is set which indecate an unsuccessful
        /// parse.
        public static Tuple<string, string, int, bool, a, bool, bool, Tuple<b>> trimNumericLoose<a, b>(string input, int stateBuf, bool noRadix, a needRadix, bool stateComma, b statePar)
        {
            // Same steps as trimNumericStrict, with three differences. An empty input returns
            // untouched with an empty output instead of throwing. A non-digit does the same.
            // needRadix is passed through rather than set. A digit while stateComma is set still
            // throws.
            if (noRadix)
            {
                if ((stateBuf) > 0)
                {
                    return new Tuple<string, string, int, bool, a, bool, bool, Tuple<b>>(input, "", (stateBuf) - 1, noRadix, needRadix, stateComma, false, new Tuple<b>(statePar));
                }
            }
            if (input.Length == 0)
            {
                return new Tuple<string, string, int, bool, a, bool, bool, Tuple<b>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<b>(statePar));
            }
            char last = input[input.Length - 1];
            if (last >= '0' && last <= '9')
            {
                if (stateComma)
                {
                    FormatException ex = new FormatException();
                    throw ex;
                }
                if (noRadix)
                {
                    return new Tuple<string, string, int, bool, a, bool, bool, Tuple<b>>(input.Substring(0, input.Length - 1), last.ToString(), stateBuf, noRadix, needRadix, stateComma, false, new Tuple<b>(statePar));
                }
                else
                {
                    // The buffer grows as in the strict form, but needRadix is returned exactly as
                    // given.
                    return new Tuple<string, string, int, bool, a, bool, bool, Tuple<b>>(input.Substring(0, input.Length - 1), last.ToString(), (stateBuf) + 1, noRadix, needRadix, stateComma, false, new Tuple<b>(statePar));
                }
            }
            else
            {
                return new Tuple<string, string, int, bool, a, bool, bool, Tuple<b>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<b>(statePar));
            }
        }

        internal static Tuple<string, string, int, bool, a, bool, bool, Tuple<b>> trimZNonEmpty<a, b>(
            b statePar, 
            bool stateComma, 
            int stateBuf, 
            bool noRadix, 
            a needRadix, 
            string input
        )
        {
            // Precondition: input is non-empty, since input[input.Length - 1] throws on an empty
            // string. trimZ checks the length before calling this. The buffer branch comes first,
            // as in trimNumericStrict.
            if (noRadix)
            {
                if ((stateBuf) > 0)
                {
                    return new Tuple<string, string, int, bool, a, bool, bool, Tuple<b>>(input, "", (stateBuf) - 1, noRadix, needRadix, stateComma, false, new Tuple<b>(statePar));
                }
            }
            char last = input[input.Length - 1];
            if (last >= '0' && last <= '9')
            {
                if (stateComma)
                {
                    FormatException ex = new FormatException();
                    throw ex;
                }
                if (noRadix)
                {
                    return new Tuple<string, string, int, bool, a, bool, bool, Tuple<b>>(input.Substring(0, input.Length - 1), last.ToString(), stateBuf, noRadix, needRadix, stateComma, false, new Tuple<b>(statePar));
                }
                else
                {
                    return new Tuple<string, string, int, bool, a, bool, bool, Tuple<b>>(input.Substring(0, input.Length - 1), last.ToString(), (stateBuf) + 1, noRadix, needRadix, stateComma, false, new Tuple<b>(statePar));
                }
            }
            else if (last == ' ')
            {
                // For Z, a trailing space stands in for a suppressed digit. It is consumed, gives
                // no output and leaves stateBuf unchanged.
                return new Tuple<string, string, int, bool, a, bool, bool, Tuple<b>>(input.Substring(0, input.Length - 1), "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<b>(statePar));
            }
            else
            {
                // Any other character is left for the next trimmer rather than rejected.
                return new Tuple<string, string, int, bool, a, bool, bool, Tuple<b>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<b>(statePar));
            }
        }

        public static Tuple<string, string, int, bool, a, bool, bool, Tuple<b>> trimZ<a, b>(
            string input, 
            int stateBuf, 
            bool noRadix, 
            a needRadix, 
            bool stateComma, 
            b statePar
        )
        {
            // Empty input counts as a match with nothing consumed. This return comes before the
            // buffer branch in trimZNonEmpty, so stateBuf is not counted down here.
            if (input.Length == 0)
            {
                return new Tuple<string, string, int, bool, a, bool, bool, Tuple<b>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<b>(statePar));
            }

            return NumericHelper.trimZNonEmpty(statePar, stateComma, stateBuf, noRadix, needRadix, input);
        }

        /// <summary>
        /// The value trimmer function is called when a sign picture clause is encountered.
        /// </summary>
        /// The trimmer is pretty similar to <see cref="NumericHelper.trimZ" /> but takes space
        /// as a whitespace value besides having a minus or plus in the prime input.
        public static Tuple<string, string, a, b, c, d, bool, Tuple<e>> trimSign<a, b, c, d, e>(string input, a stateBuf, b noRadix, c needRadix, d stateComma, e statePar)
        {
            // At a sign position, '+' and ' ' are consumed with the flag clear. '-' is consumed
            // and sets the flag. Anything else is left in place, so the sign may be absent.
            if (input.Length == 0)
            {
                return new Tuple<string, string, a, b, c, d, bool, Tuple<e>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<e>(statePar));
            }
            char last = input[input.Length - 1];
            if (last == '+')
            {
            }
            else if (last == ' ')
            {
            }
            else if (last == '-')
            {
                return new Tuple<string, string, a, b, c, d, bool, Tuple<e>>(input.Substring(0, input.Length - 1), "", stateBuf, noRadix, needRadix, stateComma, true, new Tuple<e>(statePar));
            }
            else
            {
                return new Tuple<string, string, a, b, c, d, bool, Tuple<e>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<e>(statePar));
            }

            // Reached only from the '+' and ' ' branches, which fall through with the character
            // dropped.
            return new Tuple<string, string, a, b, c, d, bool, Tuple<e>>(input.Substring(0, input.Length - 1), "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<e>(statePar));
        }

        /// <summary>
        /// The value trimmer function is called when a sign picture clause with lower value
        /// is encountered.
        /// </summary>
        public static Tuple<string, string, a, b, c, d, bool, Tuple<e>> trimSignLower<a, b, c, d, e>(string input, a stateBuf, b noRadix, c needRadix, d stateComma, e statePar)
        {
            // Unlike trimSign, a trailing space is not consumed here.
            if (input.Length == 0)
            {
                return new Tuple<string, string, a, b, c, d, bool, Tuple<e>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<e>(statePar));
            }
            char last = input[input.Length - 1];
            if (last == '+')
            {
                return new Tuple<string, string, a, b, c, d, bool, Tuple<e>>(input.Substring(0, input.Length - 1), "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<e>(statePar));
            }
            else if (last == '-')
            {
                return new Tuple<string, string, a, b, c, d, bool, Tuple<e>>(input.Substring(0, input.Length - 1), "", stateBuf, noRadix, needRadix, stateComma, true, new Tuple<e>(statePar));
            }
            else
            {
                return new Tuple<string, string, a, b, c, d, bool, Tuple<e>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<e>(statePar));
            }
        }

        /// <summary>
        /// Precondition: input has at least two characters, otherwise Substring(Length - 2, 2)
        /// throws ArgumentOutOfRangeException. trimCR guards this.
        /// </summary>
        internal static Tuple<string, string, a, b, c, d, bool, Tuple<e>> trimCRNonEmpty<a, b, c, d, e>(
            e statePar, 
            d stateComma, 
            a stateBuf, 
            b noRadix, 
            c needRadix, 
            string input
        )
        {
            // string.Equals(string, string) compares ordinally and is case-sensitive.
            string suffix = input.Substring(input.Length - 2, 2);
            if (string.Equals(suffix, "CR"))
            {
                return new Tuple<string, string, a, b, c, d, bool, Tuple<e>>(input.Substring(0, input.Length - 2), "", stateBuf, noRadix, needRadix, stateComma, true, new Tuple<e>(statePar));
            }
            else if (string.Equals(suffix, "  "))
            {
                // Two spaces fill the blank form of the marker. They are consumed without setting
                // the flag.
                return new Tuple<string, string, a, b, c, d, bool, Tuple<e>>(input.Substring(0, input.Length - 2), "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<e>(statePar));
            }
            else
            {
                return new Tuple<string, string, a, b, c, d, bool, Tuple<e>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<e>(statePar));
            }
        }

        /// <summary>
        /// The value trimmer function is called when a CR picture clause with is encountered.
        /// It requires an input with atleast to characters - which could be whitespaces -,
        /// then tests whether the last two letters are 'CR'.
        /// </summary>
        public static Tuple<string, string, a, b, c, d, bool, Tuple<e>> trimCR<a, b, c, d, e>(
            string input, 
            a stateBuf, 
            b noRadix, 
            c needRadix, 
            d stateComma, 
            e statePar
        )
        {
            // A shorter input cannot hold the two-character marker, so nothing is consumed and no
            // error is raised.
            if (input.Length < 2)
            {
                return new Tuple<string, string, a, b, c, d, bool, Tuple<e>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<e>(statePar));
            }
            return NumericHelper.trimCRNonEmpty(statePar, stateComma, stateBuf, noRadix, needRadix, input);
        }

        public static Tuple<string, string, a, b, c, d, bool, Tuple<e>> trimcr<a, b, c, d, e>(string input, a stateBuf, b noRadix, c needRadix, d stateComma, e statePar)
        {
            // Only the exact pair "CR" is consumed. Unlike trimCR, two spaces are left in place.
            if (input.Length >= 2)
            {
                string suffix = input.Substring(input.Length - 2, 2);
                if (string.Equals(suffix, "CR"))
                {
                    return new Tuple<string, string, a, b, c, d, bool, Tuple<e>>(input.Substring(0, input.Length - 2), "", stateBuf, noRadix, needRadix, stateComma, true, new Tuple<e>(statePar));
                }
            }
            return new Tuple<string, string, a, b, c, d, bool, Tuple<e>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<e>(statePar));
        }

        internal static Tuple<string, string, a, b, c, d, bool, Tuple<e>> trimDBNonEmpty<a, b, c, d, e>(
            e statePar, 
            d stateComma, 
            a stateBuf, 
            b noRadix, 
            c needRadix, 
            string input
        )
        {
            // Same rules as trimCRNonEmpty, with "DB" as the marker that sets the flag.
            string suffix = input.Substring(input.Length - 2, 2);
            if (string.Equals(suffix, "DB"))
            {
                return new Tuple<string, string, a, b, c, d, bool, Tuple<e>>(input.Substring(0, input.Length - 2), "", stateBuf, noRadix, needRadix, stateComma, true, new Tuple<e>(statePar));
            }
            else if (string.Equals(suffix, "  "))
            {
                return new Tuple<string, string, a, b, c, d, bool, Tuple<e>>(input.Substring(0, input.Length - 2), "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<e>(statePar));
            }
            else
            {
                return new Tuple<string, string, a, b, c, d, bool, Tuple<e>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<e>(statePar));
            }
        }

        /// <summary>
        /// Akin to <see cref="NumericHelper.trimCR" />, The value trimmer function is called
        /// when a DB picture clause is encountered.
        /// </summary>
        public static Tuple<string, string, a, b, c, d, bool, Tuple<e>> trimDB<a, b, c, d, e>(
            string input, 
            a stateBuf, 
            b noRadix, 
            c needRadix, 
            d stateComma, 
            e statePar
        )
        {
            // A shorter input cannot hold the marker, so it is returned unchanged without error.
            if (input.Length < 2)
            {
                return new Tuple<string, string, a, b, c, d, bool, Tuple<e>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<e>(statePar));
            }
            return NumericHelper.trimDBNonEmpty(statePar, stateComma, stateBuf, noRadix, needRadix, input);
        }

        /// <summary>
        /// Akin to <see cref="NumericHelper.trimCR" />, The value trimmer function is called
        /// when a db picture clause is encountered.
        /// </summary>
        public static Tuple<string, string, a, b, c, d, bool, Tuple<e>> trimdb<a, b, c, d, e>(string input, a stateBuf, b noRadix, c needRadix, d stateComma, e statePar)
        {
            // Only "DB" is consumed. A blank pair stays in the input.
            if (input.Length >= 2)
            {
                string suffix = input.Substring(input.Length - 2, 2);
                if (string.Equals(suffix, "DB"))
                {
                    return new Tuple<string, string, a, b, c, d, bool, Tuple<e>>(input.Substring(0, input.Length - 2), "", stateBuf, noRadix, needRadix, stateComma, true, new Tuple<e>(statePar));
                }
            }
            return new Tuple<string, string, a, b, c, d, bool, Tuple<e>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<e>(statePar));
        }

        /// <summary>
        /// The value trimmer function is called when a comma picture clause is encountered.
        /// </summary>
        /// This function serves picture clauses `,` `9,` and `Z,`
        /// whereas `stateComma` is true in the case of comma only. Since the picture clause
        /// of the comma itself does not include any `9` or `Z` in its structure, this function
        /// does not return any output in the case where the prime input does not end with a comma.
        /// In this case, the function respectes the `stateComma`, so when we return to higher
        /// picture clauses, an attempt to iterate on the buffer is made and could potentially
        /// throw an exception.
        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1 })]
        public static Tuple<string, string, a, b, c, bool, bool, Tuple<d>> trimComma<a, b, c, d>(string input, a stateBuf, b noRadix, c needRadix, d statePar)
        {
            // This trimmer takes no stateComma argument and always returns its own value. Empty
            // input clears it, so running out of input at a comma position does not block the
            // digit trimmers.
            if (input.Length == 0)
            {
                return new Tuple<string, string, a, b, c, bool, bool, Tuple<d>>(input, "", stateBuf, noRadix, needRadix, false, false, new Tuple<d>(statePar));
            }
            char last = input[input.Length - 1];
            if (last == ',')
            {
                return new Tuple<string, string, a, b, c, bool, bool, Tuple<d>>(input.Substring(0, input.Length - 1), "", stateBuf, noRadix, needRadix, false, false, new Tuple<d>(statePar));
            }
            // No ',' here, so nothing is consumed and stateComma is set. Example: with remaining
            // input "1", this returns "1" with stateComma true, and a digit trimmer called next on
            // "1" throws.
            return new Tuple<string, string, a, b, c, bool, bool, Tuple<d>>(input, "", stateBuf, noRadix, needRadix, true, false, new Tuple<d>(statePar));
        }

        /// <summary>
        /// The value trimmer function is called when a dollar sign picture clause is encountered.
        /// </summary>
        /// This trimmer returnes output with the same value trimmer as <see cref="NumericHelper.trimSign" />
        /// function and it is the same simple structure as other value trimmers for numbers
        /// and only checks the last character for the aimed value.
        /// 
        /// The exception is thrown when the length is zero in the case the prime input is empty.
        /// This can happen when the inpout is too big that it must be padded with whitespaces
        /// at the end of it.
        public static Tuple<string, string, a, b, c, d, bool, Tuple<e>> trimDollar<a, b, c, d, e>(string input, a stateBuf, b noRadix, c needRadix, d stateComma, e statePar)
        {
            FormatException ex;
            // The dollar position is mandatory: empty input, or any trailing character other than
            // '$', throws. The output stays empty, so the symbol does not reach the parsed value.
            if (input.Length == 0)
            {
                ex = new FormatException();
                throw ex;
            }
            char last = input[input.Length - 1];
            if (last == '$')
            {
                return new Tuple<string, string, a, b, c, d, bool, Tuple<e>>(input.Substring(0, input.Length - 1), "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<e>(statePar));
            }
            ex = new FormatException();
            throw ex;
        }

        /// <summary>
        /// The value trimmer function is called when a point picture clause is encountered.
        /// </summary>
        /// This trimmer is pretty similar to <see cref="NumericHelper.trimDollar" />. The <paramref name="needRadix" />
        /// state param plays a crucial role with parsing the prime input. In the case the prime
        /// input is empty and the point is needed, it throws an exception; if the point is not
        /// needed, the ouput literal is empty.
        /// Also, when input is not empty and the parser hits a character other than a poin,
        /// it checks whether we need a point. In the case we do we throw an exception, otherwise
        /// we remain silent and let the high levels to decide.
        public static Tuple<string, string, a, bool, bool, c, bool, Tuple<d>> trimPeriod<a, b, c, d>(string input, a stateBuf, b noRadix, bool needRadix, c stateComma, d statePar)
        {
            // needRadix is set when a strict digit was taken while noRadix was false. In that
            // state a missing point throws, both on empty input and on any other character.
            FormatException ex;
            if (input.Length == 0)
            {
                if (needRadix)
                {
                    ex = new FormatException();
                    throw ex;
                }
                // With no point, noRadix is set, so later digit trimmers repay the buffered count
                // instead of taking input. Every return here also clears needRadix.
                return new Tuple<string, string, a, bool, bool, c, bool, Tuple<d>>(input, "", stateBuf, true, false, stateComma, false, new Tuple<d>(statePar));
            }
            char last = input[input.Length - 1];
            if (last == '.')
            {
                // The point goes into the output so the parsed value keeps its fraction. noRadix
                // stays false, so later strict digits keep buffering.
                return new Tuple<string, string, a, bool, bool, c, bool, Tuple<d>>(input.Substring(0, input.Length - 1), ".", stateBuf, false, false, stateComma, false, new Tuple<d>(statePar));
            }
            if (needRadix)
            {
                ex = new FormatException();
                throw ex;
            }
            return new Tuple<string, string, a, bool, bool, c, bool, Tuple<d>>(input, "", stateBuf, true, false, stateComma, false, new Tuple<d>(statePar));
        }

        public static Tuple<string, string, a, bool, bool, d, bool, Tuple<e>> trimV<a, b, c, d, e>(string input, a stateBuf, b noRadix, c needRadix, d stateComma, e statePar)
        {
            if (input.Length == 0)
            {
                // Implied radix: "." is always emitted, whether or not the input holds a point. A
                // trailing point is consumed if present. noRadix and needRadix are both cleared.
                return new Tuple<string, string, a, bool, bool, d, bool, Tuple<e>>(input, ".", stateBuf, false, false, stateComma, false, new Tuple<e>(statePar));
            }
            char last = input[input.Length - 1];
            if (last == '.')
            {
                return new Tuple<string, string, a, bool, bool, d, bool, Tuple<e>>(input.Substring(0, input.Length - 1), ".", stateBuf, false, false, stateComma, false, new Tuple<e>(statePar));
            }
            return new Tuple<string, string, a, bool, bool, d, bool, Tuple<e>>(input, ".", stateBuf, false, false, stateComma, false, new Tuple<e>(statePar));
        }

        public static Tuple<string, string, a, bool, bool, d, bool, Tuple<e>> trimv<a, b, c, d, e>(string input, a stateBuf, b noRadix, c needRadix, d stateComma, e statePar)
        {
            // Same rules as trimV.
            if (input.Length == 0)
            {
                return new Tuple<string, string, a, bool, bool, d, bool, Tuple<e>>(input, ".", stateBuf, false, false, stateComma, false, new Tuple<e>(statePar));
            }
            char last = input[input.Length - 1];
            if (last == '.')
            {
                return new Tuple<string, string, a, bool, bool, d, bool, Tuple<e>>(input.Substring(0, input.Length - 1), ".", stateBuf, false, false, stateComma, false, new Tuple<e>(statePar));
            }
            return new Tuple<string, string, a, bool, bool, d, bool, Tuple<e>>(input, ".", stateBuf, false, false, stateComma, false, new Tuple<e>(statePar));
        }

        /// <summary>
        /// The value trimmer function is called when a right parenthesis picture clause is encountered.
        /// </summary>
        /// This function throws an exception when it hits `)` with `statePar = true`. However it does not
        /// the same when it sees a whitespace. It sets the state param output to false, since the
        /// logic is that if at the end of an iteration we did not hit a `)`, it is impossible
        /// to succeed in other iterations.
        public static Tuple<string, string, a, b, c, d, bool, Tuple<bool>> trimRightPar<a, b, c, d>(string input, a stateBuf, b noRadix, c needRadix, d stateComma, bool statePar)
        {
            // Empty input, or any character other than ')' or a space, throws. A ')' sets
            // statePar, and a ')' while statePar is already set throws.
            FormatException ex;
            if (input.Length == 0)
            {
                ex = new FormatException();
                throw ex;
            }
            char last = input[input.Length - 1];
            if (last == ')')
            {
                if (statePar)
                {
                    ex = new FormatException();
                    throw ex;
                }
                return new Tuple<string, string, a, b, c, d, bool, Tuple<bool>>(input.Substring(0, input.Length - 1), "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<bool>(true));
            }
            // A space fills the blank form of the parenthesis and clears statePar, so the matching
            // left position must also be blank.
            if (last == ' ')
            {
                return new Tuple<string, string, a, b, c, d, bool, Tuple<bool>>(input.Substring(0, input.Length - 1), "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<bool>(false));
            }
            ex = new FormatException();
            throw ex;
        }

        /// <summary>
        /// The value trimmer function is called when a left parenthesis picture clause is encountered.
        /// </summary>
        /// This function throws an exception when it hits `(` with `statePar = false` or hits a whitespace
        /// with  `statePar = true`.
        public static Tuple<string, string, a, b, c, d, bool, Tuple<bool>> trimLeftPar<a, b, c, d>(string input, a stateBuf, b noRadix, c needRadix, d stateComma, bool statePar)
        {
            // '(' is accepted only when statePar shows that a ')' was consumed; it then sets the
            // flag and clears statePar. A space while statePar is set throws. Examples: "(12)"
            // gives the flag, " 12 " does not, "(12 " throws at '(' and " 12)" throws at the
            // space.
            FormatException ex;
            if (input.Length == 0)
            {
                ex = new FormatException();
                throw ex;
            }
            char last = input[input.Length - 1];
            if (last == '(')
            {
                if (!(statePar))
                {
                    ex = new FormatException();
                    throw ex;
                }
                return new Tuple<string, string, a, b, c, d, bool, Tuple<bool>>(input.Substring(0, input.Length - 1), "", stateBuf, noRadix, needRadix, stateComma, true, new Tuple<bool>(false));
            }
            if (last == ' ')
            {
                if (statePar == true)
                {
                    ex = new FormatException();
                    throw ex;
                }
                return new Tuple<string, string, a, b, c, d, bool, Tuple<bool>>(input.Substring(0, input.Length - 1), "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<bool>(false));
            }
            ex = new FormatException();
            throw ex;
        }

        /// <summary>
        /// The value trimmer function is called when a literal with period or comma is encountered.
        /// </summary>
        /// This function requires tge prime input to be non-empty and to end with the given
        /// literal, otherwise it throws an exception. It does no further checking of how the prime
        /// input is looking like. It then returns the prime input without the literal and
        /// an empty output.
        public static Tuple<string, string, a, b, c, d, bool, Tuple<e>> trimNumericComLit<a, b, c, d, e>(
            string literal, 
            string input, 
            a stateBuf, 
            b noRadix, 
            c needRadix, 
            d stateComma, 
            e statePar
        )
        {
            // The literal may be several characters long, and all of it is removed. Empty input,
            // or input not ending with the literal, throws.
            if (input.Length == 0)
            {
                throw new FormatException();
            }
            if (input.EndsWith(literal))
            {
                return new Tuple<string, string, a, b, c, d, bool, Tuple<e>>(input.Substring(0, input.Length - literal.Length), "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<e>(statePar));
            }
            throw new FormatException();
        }

        /// <summary>
        /// The value trimmer function is called when a percent sign picture clause is encountered.
        /// </summary>
        public static Tuple<string, string, a, b, c, d, bool, Tuple<e>> trimPercent<a, b, c, d, e>(string input, a stateBuf, b noRadix, c needRadix, d stateComma, e statePar)
        {
            // The percent position is mandatory. Unlike trimDollar, the '%' is passed on in the
            // output.
            FormatException ex;
            if (input.Length == 0)
            {
                ex = new FormatException();
                throw ex;
            }
            char last = input[input.Length - 1];
            if (last == '%')
            {
                return new Tuple<string, string, a, b, c, d, bool, Tuple<e>>(input.Substring(0, input.Length - 1), last.ToString(), stateBuf, noRadix, needRadix, stateComma, false, new Tuple<e>(statePar));
            }
            else
            {
                ex = new FormatException();
                throw ex;
            }
        }

        /// <summary>
        /// Consumes the digits and signs of an exponent from the end of the input up to and
        /// including the 'E', returning the rest of the input and the consumed exponent.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        public static Tuple<string, string> consumeExponent(string input, string output, int digitsConsumed)
        {
            // Reads backwards from the end, prepending each digit, '+' and '-' to output until an
            // 'E' is reached. The 'E' is kept in the output. Example: "12E+05" gives rest "12" and
            // output "E+05". Running out of input, or meeting any other character, throws.
            while(true)
            {
                FormatException ex;
                if (input.Length == 0)
                {
                    ex = new FormatException();
                    throw ex;
                }
                char last = input[input.Length - 1];
                if (last == 'E')
                {
                    // digitsConsumed counts sign characters too, so at least one digit or sign
                    // must stand after the 'E'.
                    if ((digitsConsumed) == 0)
                    {
                        ex = new FormatException();
                        throw ex;
                    }
                    return new Tuple<string, string>(input.Substring(0, input.Length - 1), last.ToString() + output);
                }
                bool isDigitOrPlus;
                if (last >= '0' && last <= '9')
                {
                    isDigitOrPlus = true;
                }
                else
                {
                    isDigitOrPlus = last == '+';
                }
                if (isDigitOrPlus)
                {
                    string rest = input.Substring(0, input.Length - 1);
                    string consumed = last.ToString() + output;
                    digitsConsumed = digitsConsumed + 1;
                    output = consumed;
                    input = rest;
                    continue;
                }
                if (last == '-')
                {
                    string rest = input.Substring(0, input.Length - 1);
                    string consumed = last.ToString() + output;
                    digitsConsumed = digitsConsumed + 1;
                    output = consumed;
                    input = rest;
                    continue;
                }
                else
                {
                    ex = new FormatException();
                    throw ex;
                }
            }
        }

        /// <summary>
        /// The value trimmer function is called when a exponential sign picture clause is encountered.
        /// </summary>
        /// This function calls a function in the same module, namely <see cref="NumericHelper.consumeExponent" />
        ///  which returns the output and the beginning of the input for the highest level of recursion.
        ///  Then does a simple trivial case check for the low values of input and the rerturns
        ///  the triple as it expected.
        public static Tuple<string, string, a, b, c, d, bool, Tuple<e>> trimExponent<a, b, c, d, e>(string input, a stateBuf, b noRadix, c needRadix, d stateComma, e statePar)
        {
            FormatException ex;
            // Empty input throws here, before consumeExponent runs. stateBuf, noRadix, needRadix,
            // stateComma and statePar pass through unchanged, and the flag is returned false.
            if (input.Length == 0)
            {
                ex = new FormatException();
                throw ex;
            }
            Tuple<string, string> consumed = NumericHelper.consumeExponent(input, "", 0);
            return new Tuple<string, string, a, b, c, d, bool, Tuple<e>>(consumed.Item1, consumed.Item2, stateBuf, noRadix, needRadix, stateComma, false, new Tuple<e>(statePar));
        }
    }
}
