/*
 * Turns parsed picture-clause tokens into output strings for dates and text. For a date, each
 * token is formatted on its own and the pieces are joined in list order. For text, the input is
 * consumed one character per character token. A fold carries the leftover input, the output built
 * so far, the leftover length and a comment flag. A text result with unconsumed input raises
 * FormatException unless the flag is still set. Literal, comment and global tokens go through one
 * shared common-token formatter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Mirilix.Core.XFA.PictureClause
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class DateFormatter
    {
        /// <summary>
        /// Formats one date token from the supplied date; dateTime must hold a value because Value
        /// is read at once. input is used only for common tokens.
        /// </summary>
        internal static string formatDateTokenValue(AST.dateToken dt, string input, FSharpOption<DateTime> dateTime, Unit unitVar)
        {
            FSharpOption<DateTime> option = dateTime;
            DateTime d = option.Value;
            // Day of month, 1 to 31, used unpadded by the default branch.
            int dayNum = d.Day;
            // DayOfWeek numbers Sunday as 0, so this is 0 to 6.
            int dayOfWeek = (int)d.DayOfWeek;
            switch (dt.Tag)
            {
                default:
                    return dayNum.ToString();

                case 1:
                    return d.ToString("dd");

                case 2:
                    return HelperOperations.getDayOfTheYear(d).ToString();

                case 3:
                    return string.Format("{0:000}", HelperOperations.getDayOfTheYear(d));

                case 4:
                    // The % prefix makes M a single custom specifier, giving the month number with
                    // no padding, such as "3" for March.
                    return string.Format("{0:%M}", d);

                case 5:
                    return string.Format("{0:MM}", d);

                case 6:
                    return string.Format("{0:MMM}", d);

                case 7:
                    return string.Format("{0:MMMM}", d);

                case 8:
                    // One-based weekday: Sunday gives "1" and Saturday (6) gives "7".
                    return (dayOfWeek + 1).ToString();

                case 9:
                    return d.ToString("ddd");

                case 10:
                    return d.ToString("dddd");

                case 11:
                    // Zero-based weekday: Sunday gives "0".
                    return dayOfWeek.ToString();

                case 12:
                    {
                        // Era designator of the current culture.
                        string text = d.ToString("%g");
                        // Drops the characters at index 1 and then index 2 of the shortened
                        // string, so "A.D." becomes "AD." and then "AD". The text must be at least
                        // three characters long or Remove throws.
                        return text.Remove(1, 1).Remove(2, 1);
                    }

                case 13:
                    return d.ToString("yy");

                case 14:
                    return d.ToString("yyyy");

                case 15:
                    return HelperOperations.getWeekOfMonth(d).ToString();

                case 16:
                    return HelperOperations.twoDigitWeekOfTheYear(d);

                case 17:
                    {
                        AST.dateToken.DATE_COMMON_TOKEN dateCommonToken = (AST.dateToken.DATE_COMMON_TOKEN)(object)dt;
                        // Common tokens such as literals and comments share the text formatter, so
                        // dates and text print them the same way.
                        return TextFormatter.outputFormatCommonToken(dateCommonToken.item, input);
                    }
            }
        }

        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static string outputDate(FSharpList<AST.dateToken> dpc, string input)
        {
            // Each token is formatted with the same input string, giving one string per token in
            // list order.
            FSharpList<string> list = ListModule.Map(new DateTokenMapper(input), dpc);
            // Concatenates left to right starting from an empty string, so an empty token list
            // yields "".
            return ListModule.Fold<string, string>(new ConcatFolder(), string.Empty, list);
        }

        [Serializable]
        internal sealed class DateTokenMapper : FSharpFunc<AST.dateToken, string>
        {
            /// <summary>
            /// Captured input handed to every token's formatting call.
            /// </summary>
            public string input;

            [DebuggerNonUserCode]
            internal DateTokenMapper(string input)
            {
                this.input = input;
            }

            public override string Invoke(AST.dateToken token)
            {
                return DateFormatter.outputFormatDateToken(token, input);
            }
        }

        [Serializable]
        internal sealed class ConcatFolder : OptimizedClosures.FSharpFunc<string, string, string>
        {
            [DebuggerNonUserCode]
            internal ConcatFolder()
            {
            }

            public override string Invoke(string state, string mappedValue)
            {
                // Appends the next token's text to the output accumulated so far.
                return string.Format("{0}{1}", state, mappedValue);
            }
        }
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    public static class TextFormatter
    {
        /// <summary>
        /// Every global-token tag, whatever its value, formats as a single space.
        /// </summary>
        public static string outputFormatGlobalToken(AST.globalToken tpc)
        {
            switch (tpc.Tag)
            {
                default:
                    return " ";

                case 1:
                    return " ";

                case 2:
                    return " ";

                case 0:
                    return " ";
            }
        }

        /// <summary>
        /// Returns the stored text for comments and literals. Every other common token is treated
        /// as a global token and becomes a single space. The input argument does not affect the
        /// result.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static string outputFormatCommonToken<T>(AST.commonToken ct, T input)
        {
            AST.commonToken commonToken = ct;
            if (!(commonToken is AST.commonToken.COMMENT))
            {
                if (commonToken is AST.commonToken.LITERAL)
                {
                    return ((AST.commonToken.LITERAL)(object)ct).item;
                }

                AST.commonToken.GlobalToken globalToken = (AST.commonToken.GlobalToken)(object)ct;
                switch (globalToken.item.Tag)
                {
                    default:
                        return " ";

                    case 1:
                        return " ";

                    case 2:
                        return " ";

                    case 0:
                        return " ";
                }
            }
            return ((AST.commonToken.COMMENT)(object)ct).item;
        }

        [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        public static Tuple<string, string, bool> outputFormatTextToken(AST.textToken tpc, string input, bool comment)
        {
            switch (tpc.Tag)
            {
                default:
                    {
                        // A character-consuming token with nothing left to read fails the whole
                        // format.
                        if (input.Length == 0)
                        {
                            throw new FormatException();
                        }
                        // Example: input "ab1" leaves "b1", and the emitted character comes from
                        // the helper applied to the full current input.
                        return new Tuple<string, string, bool>(input.Substring(1), HelperOperations.getAlphaNumericChar(input), false);
                    }

                case 1:
                    {
                        if (input.Length == 0)
                        {
                            throw new FormatException();
                        }
                        return new Tuple<string, string, bool>(input.Substring(1), HelperOperations.getChar(input), false);
                    }

                case 2:
                    {
                        if (input.Length == 0)
                        {
                            throw new FormatException();
                        }
                        return new Tuple<string, string, bool>(input.Substring(1), HelperOperations.getAlphaNumericChar(input), false);
                    }

                case 3:
                    {
                        if (input.Length == 0)
                        {
                            throw new FormatException();
                        }
                        return new Tuple<string, string, bool>(input.Substring(1), HelperOperations.getAlphaNumericChar(input), false);
                    }

                case 4:
                    {
                        if (input.Length == 0)
                        {
                            throw new FormatException();
                        }
                        // Tag 4 draws its character through the digit helper, whereas tags 0, 2
                        // and 3 use the alphanumeric one and tag 1 uses the plain character one.
                        return new Tuple<string, string, bool>(input.Substring(1), HelperOperations.getDigit(input), false);
                    }

                case 5:
                    {
                        AST.textToken.TEXT_COMMON_TOKEN textCommonToken = (AST.textToken.TEXT_COMMON_TOKEN)(object)tpc;
                        AST.commonToken item = textCommonToken.item;
                        // Common tokens leave the input untouched, so literals and comments can
                        // sit between character tokens without shifting them.
                        return new Tuple<string, string, bool>(input, TextFormatter.outputFormatCommonToken(item, input), comment);
                    }
            }
        }

        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static string outputText(FSharpList<AST.textToken> tpc, string input)
        {
            // Starting value of the comment flag; the final check compares the folded flag against
            // it.
            bool init = true;
            // The fold state is (remaining input, output so far, remaining length, comment flag).
            // TextStateFolder binds the state and TextTokenFolder applies one token.
            Tuple<string, string, int, bool> tuple = ListModule.Fold(new TextStateFolder(), Tuple.Create(input, string.Empty, input.Length, init), tpc);
            int remaining = tuple.Item3;
            bool comment = tuple.Item4;
            string output = tuple.Item2;
            // Leftover input is an error only once a consuming token has cleared the flag.
            // Example: input "abc" with two character tokens leaves length 1 and flag false, so
            // this throws. A list of only common tokens keeps the flag true and returns without
            // error.
            if (remaining != 0 && comment != init)
            {
                throw new FormatException();
            }
            return output;
        }

        /// <summary>
        /// Second stage of the curried fold step. It holds the state parts from the previous step
        /// and produces the next state when given a token.
        /// </summary>
        [Serializable]
        internal sealed class TextTokenFolder : FSharpFunc<AST.textToken, Tuple<string, string, int, bool>>
        {
            public string stateInput;

            public string stateOutput;

            public bool comment;

            [DebuggerNonUserCode]
            internal TextTokenFolder(string stateInput, string stateOutput, bool comment)
            {
                this.stateInput = stateInput;
                this.stateOutput = stateOutput;
                this.comment = comment;
            }

            public override Tuple<string, string, int, bool> Invoke(AST.textToken item)
            {
                Tuple<string, string, bool> tuple = TextFormatter.outputFormatTextToken(item, stateInput, comment);
                string tokenOutput = tuple.Item2;
                string remainingInput = tuple.Item1;
                bool nextComment = tuple.Item3;
                // The length is recomputed from the new remaining input, which is why the incoming
                // length in the state is never read.
                return Tuple.Create(remainingInput, string.Format("{0}{1}", stateOutput, tokenOutput), remainingInput.Length, nextComment);
            }
        }

        [Serializable]
        internal sealed class TextStateFolder : FSharpFunc<Tuple<string, string, int, bool>, FSharpFunc<AST.textToken, Tuple<string, string, int, bool>>>
        {
            [DebuggerNonUserCode]
            internal TextStateFolder()
            {
            }

            public override FSharpFunc<AST.textToken, Tuple<string, string, int, bool>> Invoke(Tuple<string, string, int, bool> tupledArg)
            {
                string stateInput = tupledArg.Item1;
                string stateOutput = tupledArg.Item2;
                // Read but not passed on; TextTokenFolder derives the length afresh.
                int item = tupledArg.Item3;
                bool comment = tupledArg.Item4;
                return new TextTokenFolder(stateInput, stateOutput, comment);
            }
        }
    }
}
