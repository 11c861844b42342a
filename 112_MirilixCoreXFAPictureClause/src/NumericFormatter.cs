/*
 * Formats a numeric value against a picture clause that has already been parsed into a list of
 * AST.numToken values. outputNumber drives the work. splitAndObservePC divides the tokens at the
 * first radix token and counts the digit positions. convertAndRoundInput scales the value for an
 * exponent or percent token, or rounds it to the picture's fractional digits. Each token is then
 * rendered by outputFormatNumToken, which consumes digits from the remaining input and returns
 * what is left. outputNullFormat renders a picture with no value, and radixOmitType records
 * whether the radix point must, may or must not be printed.
 */
using System;
using System.Collections;
using System.Linq;
using Microsoft.FSharp.Collections;

namespace Mirilix.Core.XFA.PictureClause
{
    public static partial class NumericFormatter
    {
        /// <summary>
        /// Consumes one digit from the front of input, which outputNumber supplies reversed so the
        /// first character is the least significant digit. The result is (remaining input, text for
        /// this position, flag). The flag is true when a digit was taken normally or when an
        /// exhausted input prints the "0" fill, and false otherwise.
        /// </summary>
        public static Tuple<string, string, bool> outputNumToken<TNegative, TExponent>(string noNumOut, string input, TNegative negative, TExponent exponent, bool negSymbol)
        {
            // With no digits left the position prints its fill text instead: "0" for a 9, a space
            // for Z, and nothing for the default case.
            if (input.Length == 0)
            {
                if (String.Equals(noNumOut, "0")) return new Tuple<string, string, bool>(input, noNumOut, true);
                else return new Tuple<string, string, bool>(input, noNumOut, false);
            }
            string headDigit = HelperOperations.getDigit(input);
            string remainder = input.Substring(1);
            // Because the input is reversed, a minus sign ends up as its last character. When only
            // "-" would remain, it is consumed together with the most significant digit. Without a
            // sign token in the picture (negSymbol false), the minus is printed directly before
            // that digit. For example, reversed "21-" printed by "99" gives "2" and then "-1", so
            // "-12".
            if (remainder.Length == 1 && remainder.StartsWith("-"))
            {
                if (negSymbol) return new Tuple<string, string, bool>(remainder.Substring(1), headDigit, false);
                else return new Tuple<string, string, bool>(remainder.Substring(1), "-" + headDigit, false);
            }
            return new Tuple<string, string, bool>(remainder, headDigit, true);
        }

        /// <summary>
        /// Renders one picture token against the reversed integer digits and returns the same
        /// triple shape as outputNumToken. Only digit tokens consume input; every other case passes
        /// input back unchanged with a false flag.
        /// </summary>
        public static Tuple<string, string, bool> outputFormatNumToken(AST.numToken nt, string input, bool negative, int exponent, bool negSymbol)
        {
            switch (nt.Tag)
            {
                case AST.numToken.Tags.NUM_9:
                    return outputNumToken("0", input, negative, exponent, negSymbol);
                case AST.numToken.Tags.NUM_Z:
                    return outputNumToken(" ", input, negative, exponent, negSymbol);
                case AST.numToken.Tags.NUM_S:
                    // Upper-case sign tokens keep their width when the value is not negative (S
                    // gives a space, CR and DB give two spaces), while the lower-case forms print
                    // nothing.
                    if (negative) return new Tuple<string, string, bool>(input, "-", false);
                    else return new Tuple<string, string, bool>(input, " ", false);
                case AST.numToken.Tags.NUM_s:
                    if (negative) return new Tuple<string, string, bool>(input, "-", false);
                    else return new Tuple<string, string, bool>(input, "", false);
                case AST.numToken.Tags.NUM_E:
                    // A negative exponent already carries its minus from ToString, so 4 prints
                    // "E+4" and -2 prints "E-2".
                    if (exponent >= 0) return new Tuple<string, string, bool>(input, "E+" + exponent.ToString(), false);
                    else return new Tuple<string, string, bool>(input, "E" + exponent.ToString(), false);
                case AST.numToken.Tags.NUM_DollarLeft:
                    return new Tuple<string, string, bool>(input, "$", false);
                case AST.numToken.Tags.NUM_DollarRight:
                    return new Tuple<string, string, bool>(input, "$", false);
                case AST.numToken.Tags.NUM_CR:
                    if (negative) return new Tuple<string, string, bool>(input, "CR", false);
                    else return new Tuple<string, string, bool>(input, "  ", false);
                case AST.numToken.Tags.NUM_cr:
                    if (negative) return new Tuple<string, string, bool>(input, "CR", false);
                    else return new Tuple<string, string, bool>(input, "", false);
                case AST.numToken.Tags.NUM_DB:
                    if (negative) return new Tuple<string, string, bool>(input, "DB", false);
                    else return new Tuple<string, string, bool>(input, "  ", false);
                case AST.numToken.Tags.NUM_db:
                    if (negative) return new Tuple<string, string, bool>(input, "DB", false);
                    else return new Tuple<string, string, bool>(input, "", false);
                case AST.numToken.Tags.NUM_PositiveBracket:
                    if (negative) return new Tuple<string, string, bool>(input, "(", false);
                    else return new Tuple<string, string, bool>(input, " ", false);
                case AST.numToken.Tags.NUM_NegativeBracket:
                    if (negative) return new Tuple<string, string, bool>(input, ")", false);
                    else return new Tuple<string, string, bool>(input, " ", false);
                // splitAndObservePC adds radix tokens to neither list, so these cases are only
                // reached when the tokens were not split first.
                case AST.numToken.Tags.NUM_Period:
                    throw new FormatException();
                case AST.numToken.Tags.NUM_V:
                    throw new FormatException();
                case AST.numToken.Tags.NUM_v:
                    throw new FormatException();
                // The grouping separator appears only while higher-order digits remain. For
                // example, "Z,ZZ9" with 45 renders right to left as "5", "4", " ", "" and " ",
                // giving "  45" with no stray comma.
                case AST.numToken.Tags.NUM_Separator:
                    if (input.Length == 0) return new Tuple<string, string, bool>(input, "", false);
                    else return new Tuple<string, string, bool>(input, ",", false);
                case AST.numToken.Tags.NUM_PERCENT:
                    return new Tuple<string, string, bool>(input, "%", false);
                // Shared literal tokens are rendered by TextFormatter and never consume digits.
                case AST.numToken.Tags.NUM_COMMON_TOKEN:
                    AST.commonToken token = ((AST.numToken.NUM_COMMON_TOKEN)nt).Item;
                    return new Tuple<string, string, bool>(input, TextFormatter.outputFormatCommonToken(token, input), false);
                // Tags not listed here, such as NUM_z and NUM_8, consume a digit like 9 and Z do,
                // but print nothing once the input is exhausted.
                default:
                    return outputNumToken("", input, negative, exponent, negSymbol);
            }
        }

        /// <summary>
        ///   Take input string and apply default rounding.
        ///   Default rounding is based on PC.
        /// </summary>
        public static string roundNum<TPicture>(TPicture npc, string input, int digitsAfterRadix)
        {
            // An empty value stays empty instead of reaching Double.Parse. Math.Round below
            // accepts at most 15 digits, so a larger digitsAfterRadix throws
            // ArgumentOutOfRangeException.
            if (String.Equals(input, "")) return "";
            double numInput = Double.Parse(input, (IFormatProvider)LocaleInfo.EN_US_NUMFORMAT);
            // With zero fractional digits the value is always rounded to a whole number, half to
            // even, so "2.5" becomes "2" and "3.5" becomes "4". Otherwise a value with a
            // fractional part is rounded only when its text does not end in "0" or has more
            // fractional digits than allowed. So "1.50" with two digits is returned as written and
            // keeps its trailing zero, "1.234" becomes "1.23", and whole numbers are returned
            // unchanged.
            if (digitsAfterRadix == 0)
                return Math.Round(numInput, digitsAfterRadix).ToString((IFormatProvider)LocaleInfo.EN_US_NUMFORMAT);
            else if (numInput - Math.Floor(numInput) != 0.0 && (!input.EndsWith("0") || (input.IndexOf('.') > -1 && input.Length - input.IndexOf('.') - 1 > digitsAfterRadix)))
                return Math.Round(numInput, digitsAfterRadix).ToString((IFormatProvider)LocaleInfo.EN_US_NUMFORMAT);
            else return input;
        }

        /// <summary>
        ///   Multiply each number by 10 to power of the difference between the indexOfRadix of input and pc so that the exponent can accurately be reflected.
        /// </summary>
        public static Tuple<string, int> convertExponent<TPicture>(TPicture npc, string input, int inRadixIndex, int pcRadixIndex, int pcFractionalDigits)
        {
            // Shifts the value so it has pcRadixIndex integer digits and reports the shift as the
            // exponent. For example, "12345" with inRadixIndex 5, pcRadixIndex 1 and
            // pcFractionalDigits 2 gives diff 4. Then 12345 / 10^4 = 1.2345, which rounds to
            // "1.23" and is returned with exponent 4.
            int diff = inRadixIndex - pcRadixIndex;
            double convNum = Math.Round(Double.Parse(input, (IFormatProvider)LocaleInfo.EN_US_NUMFORMAT) / Math.Pow(10.0, (double)diff), pcFractionalDigits);
            return new Tuple<string, int>(convNum.ToString((IFormatProvider)LocaleInfo.EN_US_NUMFORMAT), diff);
        }

        /// <summary>
        /// Scales the value by 100 for a percent token and rounds it to the picture's fractional
        /// digits; the exponent slot is always 0. For example, "0.125" with one fractional digit
        /// becomes "12.5".
        /// </summary>
        public static Tuple<string, int> convertPercent<TPicture>(TPicture npc, string input, int pcFractionalDigits)
        {
            double number = Math.Round(Double.Parse(input, (IFormatProvider)LocaleInfo.EN_US_NUMFORMAT) * 100.0, pcFractionalDigits);
            return new Tuple<string, int>(number.ToString((IFormatProvider)LocaleInfo.EN_US_NUMFORMAT), 0);
        }

        /// <summary>
        /// Returns (integer digits, fractional digits, exponent), splitting the converted text at
        /// its first '.' and giving an empty fraction when there is none. An E token takes priority
        /// over a percent token, and pictures with neither are only rounded.
        /// </summary>
        public static Tuple<string, string, int> convertAndRoundInput(FSharpList<AST.numToken> npc, string input, int pcBefore, int pcAfter, int inBefore, int inAfter, bool pcExists, bool inExists)
        {
            if (npc.Any(elem => elem.Equals(AST.numToken.NUM_E)))
            {
                // Without a radix the two counts are summed; with a radix only the
                // integer-position count is used. Either way these are the digit counts left of
                // the point that convertExponent compares to find the shift.
                int pcFractionalDigits = (!pcExists) ? pcBefore + pcAfter
                                         : (pcBefore == 0) ? 0
                                         : pcBefore;
                int inFractionalDigits = (!inExists) ? inBefore + inAfter
                                         : (inBefore == 0) ? 0
                                         : inBefore;
                Tuple<string, int> roundAndConvert = convertExponent(npc, input, inFractionalDigits, pcFractionalDigits, pcAfter);
                int exponent = roundAndConvert.Item2;
                string roundedInput = roundAndConvert.Item1;
                int index = roundedInput.IndexOf('.');
                if (index > -1) return new Tuple<string, string, int>(roundedInput.Substring(0, index), roundedInput.Substring(index + 1), exponent);
                else return new Tuple<string, string, int>(roundedInput, String.Empty, exponent);
            }
            else if (npc.Any(elem => elem.Equals(AST.numToken.NUM_PERCENT)))
            {
                // For percent the third item is the 0 that convertPercent reports, so any exponent
                // output would be "E+0".
                Tuple<string, int> roundAndConvert = convertPercent(npc, input, pcAfter);
                int pcFractionalDigits = roundAndConvert.Item2;
                string roundedInput = roundAndConvert.Item1;
                int index = roundedInput.IndexOf('.');
                if (index > -1) return new Tuple<string, string, int>(roundedInput.Substring(0, index), roundedInput.Substring(index + 1), pcFractionalDigits);
                else return new Tuple<string, string, int>(roundedInput, String.Empty, pcFractionalDigits);
            }
            else
            {
                // Plain pictures round to the number of fractional digit positions, so a picture
                // without a radix rounds the value to a whole number.
                string roundedInput = roundNum(npc, input, pcAfter);
                int index = roundedInput.IndexOf('.');
                if (index > -1) return new Tuple<string, string, int>(roundedInput.Substring(0, index), roundedInput.Substring(index + 1), 0);
                else return new Tuple<string, string, int>(roundedInput, String.Empty, 0);
            }
        }

        /// <summary>Returns true if token exists in list of negative items.</summary>
        public static bool isNegativeIndicator(AST.numToken pToken)
        {
            // Eight sign tokens count as negative indicators. When any of them appears,
            // splitAndObservePC sets negSymbol, and outputNumToken then leaves the minus sign to
            // that token instead of printing it beside the leading digit.
            switch (pToken.Tag)
            {
                case AST.numToken.Tags.NUM_S:
                case AST.numToken.Tags.NUM_s:
                case AST.numToken.Tags.NUM_CR:
                case AST.numToken.Tags.NUM_cr:
                case AST.numToken.Tags.NUM_DB:
                case AST.numToken.Tags.NUM_db:
                case AST.numToken.Tags.NUM_PositiveBracket:
                case AST.numToken.Tags.NUM_NegativeBracket:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        ///   Takes a list of tokens and counts the number of digit tokens before and after the radix.
        ///   If the radix does not exist, then the count after it will be zero.
        ///   Also checks radix clause omission rules.
        ///   Also checks to see if there is a negative indicator.
        /// </summary>
        public static Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, radixOmitType, bool> splitAndObservePC(FSharpList<AST.numToken> npc)
        {
            // Both lists are built with Cons, so they hold their tokens in reverse picture order.
            // The before list starts with the token nearest the radix, which matches the reversed
            // digits that outputNumber feeds it.
            FSharpList<AST.numToken> before = FSharpList<AST.numToken>.Empty;
            int beforeCount = 0;
            FSharpList<AST.numToken> after = FSharpList<AST.numToken>.Empty;
            int afterCount = 0;
            bool exists = false;
            // Starts as OMIT_PERMITTED. A Z or 9 after the radix raises it to OMIT_NEVER, and a v
            // token forces OMIT_ALWAYS, which later digit positions cannot undo.
            radixOmitType omitRadixRule = radixOmitType.OMIT_PERMITTED;
            bool negSymbol = false;

            foreach (AST.numToken item in npc)
            {
                // Radix tokens set exists but join neither list. A second radix token only sets
                // the flag again, and every token after the first radix is treated as fractional.
                if (item.Equals(AST.numToken.NUM_Period) || item.Equals(AST.numToken.NUM_V))
                {
                    exists = true;
                }
                else if (item.Equals(AST.numToken.NUM_v))
                {
                    exists = true;
                    omitRadixRule = radixOmitType.OMIT_ALWAYS;
                }
                else if (exists)
                {
                    after = FSharpList<AST.numToken>.Cons(item, after);
                    if (isNegativeIndicator(item))
                    {
                        negSymbol = true;
                    }
                    else if (item.Equals(AST.numToken.NUM_Z) || item.Equals(AST.numToken.NUM_9))
                    {
                        afterCount++;
                        if (!omitRadixRule.Equals(radixOmitType.OMIT_ALWAYS))
                            omitRadixRule = radixOmitType.OMIT_NEVER;
                    }
                    else if (item.Equals(AST.numToken.NUM_z) || item.Equals(AST.numToken.NUM_8))
                    {
                        // z and 8 count as fractional positions without changing the omission
                        // rule.
                        afterCount++;
                    }
                }
                else
                {
                    before = FSharpList<AST.numToken>.Cons(item, before);
                    if (isNegativeIndicator(item))
                    {
                        negSymbol = true;
                    }
                    else if (item.Equals(AST.numToken.NUM_Z) || item.Equals(AST.numToken.NUM_9) || item.Equals(AST.numToken.NUM_z) || item.Equals(AST.numToken.NUM_8))
                    {
                        beforeCount++;
                    }
                }
            }

            // For example, "ZZ9.99" yields before [9, Z, Z] with count 3, after [9, 9] with count
            // 2, exists true, OMIT_NEVER and negSymbol false.
            return new Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, radixOmitType, bool>(before, beforeCount, after, afterCount, exists, omitRadixRule, negSymbol);
        }

        /// <summary>
        /// Produces the formatted text for one value. The picture is split, then the value is
        /// rounded or scaled. Integer digits are consumed right to left by the tokens before the
        /// radix, and fractional digits left to right by the tokens after it. Finally the radix is
        /// added or dropped according to the omission rule. isZeroClause lets leftover integer
        /// digits go unprinted instead of raising FormatException.
        /// </summary>
        public static string outputNumber(FSharpList<AST.numToken> npc, string input, bool isZeroClause)
        {
            Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, radixOmitType, bool> observedPC = splitAndObservePC(npc);
            FSharpList<AST.numToken> before = observedPC.Item1;
            int beforeCount = observedPC.Item2;
            FSharpList<AST.numToken> after = observedPC.Item3;
            int afterCount = observedPC.Item4;
            bool exists = observedPC.Item5;
            radixOmitType omitRadixRule = observedPC.Item6;
            bool negSymbol = observedPC.Item7;

            Tuple<string, string, bool> observedInput = splitAndObserveInput(input);
            string modInput = observedInput.Item1;
            string inputDecimal = observedInput.Item2;
            bool inExists = observedInput.Item3;

            string modInputWithoutZeroes = modInput.TrimStart("-0".ToCharArray());
            // The sign and leading zeros are trimmed so "-007.5" counts as one integer digit when
            // scaling for an exponent. The untrimmed input is still what gets converted.
            Tuple<string, string, int> rounded = convertAndRoundInput(npc, input, beforeCount, afterCount, modInputWithoutZeroes.Length, inputDecimal.Length, exists, inExists);
            string roundedInput = rounded.Item1;
            string roundedDecimal = rounded.Item2;
            int exponent = rounded.Item3;
            // The sign is read after rounding and conversion, so it follows the converted text
            // rather than the raw input.
            bool isNegative = roundedInput.StartsWith("-");

            // Reversing puts the least significant integer digit first, the order in which the
            // before list consumes it. Each output is prepended, so the text reads left to right
            // again. For example, "ZZ9" with 5 gives "5", then " ", then " ", producing "  5".
            char[] reversedInput = roundedInput.ToCharArray();
            Array.Reverse(reversedInput);
            string remainingInput = new string(reversedInput);
            string resultModInput = String.Empty;
            foreach (AST.numToken item in before)
            {
                Tuple<string, string, bool> printed = outputFormatNumToken(item, remainingInput, isNegative, exponent, negSymbol);
                remainingInput = printed.Item1;
                resultModInput = printed.Item2 + resultModInput;
            }

            string remainingDecimal = roundedDecimal;
            string resultDecimal = String.Empty;
            bool decimalContainsDigits = false;
            // The after list is reversed back to picture order, so fractional digits are taken
            // from the most significant end and appended. Any token that reports a digit marks the
            // fraction as printed.
            foreach (AST.numToken item in ListModule.Reverse(after))
            {
                Tuple<string, string, bool> printed = outputFormatAfterRadix(item, remainingDecimal, isNegative, exponent, negSymbol);
                remainingDecimal = printed.Item1;
                resultDecimal = resultDecimal + printed.Item2;
                if (!decimalContainsDigits) decimalContainsDigits = printed.Item3;
            }

            // Unconsumed integer digits mean the value is wider than the picture, which raises a
            // FormatException unless this is a zero clause.
            if (!isZeroClause && remainingInput.Length > 0)
                throw new FormatException();
            else if (exists)
            {
                // When no fractional digit was printed, the point appears only under OMIT_NEVER;
                // when digits were printed, it is dropped only under OMIT_ALWAYS. Without any
                // radix token no fraction is printed at all.
                if (!decimalContainsDigits)
                {
                    if (omitRadixRule.IsOMIT_NEVER) return resultModInput + "." + resultDecimal;
                    else return resultModInput + resultDecimal;
                }
                else if (omitRadixRule.IsOMIT_ALWAYS) return resultModInput + resultDecimal;
                else return resultModInput + "." + resultDecimal;
            }
            else return resultModInput;
        }

        /// <summary>
        /// Gives each token's text when there is no value to show. A 9 prints "0", Z prints a
        /// space, radix tokens print ".", and sign tokens print the filler they use for a value
        /// that is not negative, so those positions keep their width.
        /// </summary>
        public static string outputNullToken(AST.numToken token)
        {
            switch (token.Tag)
            {
                case AST.numToken.Tags.NUM_9: return "0";
                case AST.numToken.Tags.NUM_Z: return " ";
                case AST.numToken.Tags.NUM_S: return " ";
                case AST.numToken.Tags.NUM_s: return String.Empty;
                case AST.numToken.Tags.NUM_E: return String.Empty;
                case AST.numToken.Tags.NUM_DollarLeft: return "$";
                case AST.numToken.Tags.NUM_DollarRight: return "$";
                case AST.numToken.Tags.NUM_CR: return "  ";
                case AST.numToken.Tags.NUM_cr: return String.Empty;
                case AST.numToken.Tags.NUM_DB: return "  ";
                case AST.numToken.Tags.NUM_db: return String.Empty;
                case AST.numToken.Tags.NUM_PositiveBracket: return " ";
                case AST.numToken.Tags.NUM_NegativeBracket: return " ";
                case AST.numToken.Tags.NUM_Period: return ".";
                case AST.numToken.Tags.NUM_V: return ".";
                case AST.numToken.Tags.NUM_v: return ".";
                case AST.numToken.Tags.NUM_Separator: return String.Empty;
                case AST.numToken.Tags.NUM_PERCENT: return "%";
                case AST.numToken.Tags.NUM_COMMON_TOKEN:
                    return TextFormatter.outputFormatCommonToken(((AST.numToken.NUM_COMMON_TOKEN)token).Item, String.Empty);
                default: return String.Empty;
            }
        }

        /// <summary>
        /// Concatenates outputNullToken for every token in picture order; no splitting, rounding or
        /// radix omission applies here.
        /// </summary>
        public static string outputNullFormat<TInput>(FSharpList<AST.numToken> npc, TInput input)
        {
            string output = String.Empty;
            foreach (AST.numToken item in npc)
            {
                output = output + outputNullToken(item);
            }
            return output;
        }

        /// <summary>
        /// A three-case tagged type with one shared static instance per case: tags 0 (OMIT_ALWAYS),
        /// 1 (OMIT_PERMITTED) and 2 (OMIT_NEVER). Equality, hashing and ordering all go by tag
        /// alone, so Equals against the static instances and the Is properties give the same
        /// answer.
        /// </summary>
        [Serializable]
        public sealed class radixOmitType : IEquatable<radixOmitType>, IStructuralEquatable, IComparable<radixOmitType>, IComparable, IStructuralComparable
        {
            internal readonly int _tag;
            internal static readonly radixOmitType _unique_OMIT_ALWAYS = new radixOmitType(0);
            internal static readonly radixOmitType _unique_OMIT_PERMITTED = new radixOmitType(1);
            internal static readonly radixOmitType _unique_OMIT_NEVER = new radixOmitType(2);

            internal radixOmitType(int tag)
            {
                _tag = tag;
            }

            public static radixOmitType OMIT_ALWAYS { get { return _unique_OMIT_ALWAYS; } }
            public bool IsOMIT_ALWAYS { get { return Tag == 0; } }

            public static radixOmitType OMIT_PERMITTED { get { return _unique_OMIT_PERMITTED; } }
            public bool IsOMIT_PERMITTED { get { return Tag == 1; } }

            public static radixOmitType OMIT_NEVER { get { return _unique_OMIT_NEVER; } }
            public bool IsOMIT_NEVER { get { return Tag == 2; } }

            public int Tag { get { return _tag; } }

            public override string ToString()
            {
                switch (_tag)
                {
                    case 0: return "OMIT_ALWAYS";
                    case 1: return "OMIT_PERMITTED";
                    default: return "OMIT_NEVER";
                }
            }

            /// <summary>
            /// Orders by tag difference, so OMIT_ALWAYS &lt; OMIT_PERMITTED &lt; OMIT_NEVER. A null
            /// argument returns 1, placing null before every case.
            /// </summary>
            public int CompareTo(radixOmitType obj)
            {
                if (obj == null) return 1;
                if (_tag == obj._tag) return 0;
                return _tag - obj._tag;
            }

            /// <summary>
            /// The cast throws InvalidCastException for an object of another type and passes null
            /// through to the comparison above.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((radixOmitType)obj);
            }

            /// <summary>
            /// Comparison still goes by tag, whatever comparer is supplied.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                return CompareTo((radixOmitType)obj);
            }

            /// <summary>
            /// The hash is the tag itself, 0 to 2 for the three shared instances, which stays
            /// consistent with the tag-based Equals.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                return _tag;
            }

            public override int GetHashCode()
            {
                return _tag;
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                radixOmitType other = obj as radixOmitType;
                return other != null && _tag == other._tag;
            }

            public bool Equals(radixOmitType obj)
            {
                return obj != null && _tag == obj._tag;
            }

            /// <summary>
            /// Null and objects of any other type are never equal.
            /// </summary>
            public override bool Equals(object obj)
            {
                radixOmitType other = obj as radixOmitType;
                if (other != null) return Equals(other);
                return false;
            }
        }
    }
}
