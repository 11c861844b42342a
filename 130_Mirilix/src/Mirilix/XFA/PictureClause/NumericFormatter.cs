/*
 * Formats a number string against a parsed numeric picture, a list of AST.numToken, and also
 * builds the picture's null-value text. outputNumber drives the work: splitAndObservePC folds the
 * picture into reversed before-radix and after-radix token lists with digit counts, a radix
 * omission rule and a flag for a picture-held sign, and splitAndObserveInput validates and splits
 * the input. convertAndRoundInput then rescales the value for an E or percent token and rounds it.
 * The integer digits are reversed and folded right to left through outputFormatNumToken, while the
 * fraction digits are folded left to right through outputFormatAfterRadix. Each fold step is a
 * small FSharpFunc closure class that carries the state tuple (remaining input, output so far,
 * negativity, exponent, digits-printed flag) on to the next token, and no state outlives a call;
 * outputNullFormat maps each token through outputNullToken instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Mirilix.XFA.PictureClause
{
    /// <summary>
    /// Process numbers. Depending on format tokens and type inputs, this modifies input to produce output. 
    /// </summary>
    public static partial class NumericFormatter
    {
        /// <summary>
        /// Takes the next digit from the input. When no digits are left, the no-number output is used instead.
        /// </summary>
        /// <param name="noNumOut">Output used when the input is empty</param>
        /// <param name="input">Input</param>
        /// <param name="negative">Ignored</param>
        /// <param name="exponent">Ignored</param>
        /// <param name="negSymbol">If false, a sign marker that follows the digit is put in front of the digit.</param>
        /// <returns>Tuple of remainder string, output string and whether digits were consumed</returns>
        public static Tuple<string, string, bool> outputNumToken<a, b>(string noNumOut, string input, a negative, b exponent, bool negSymbol)
        {
            // An empty input means this placeholder has no digit left, so the fill string noNumOut
            // is printed in its place and the remainder stays empty.
            if (input.Length == 0)
            {
                // The third item is true only when noNumOut equals the fill that the NUM_9 case
                // passes in, so a 9 placeholder counts as having printed digits even when it only
                // fills; the 8, Z and z fills report false.
                if (string.Equals(noNumOut, StringDecoder.Decode("ᒙ")))
                {
                    return new Tuple<string, string, bool>(input, noNumOut, true);
                }

                return new Tuple<string, string, bool>(input, noNumOut, false);
            }

            // The printed piece is whatever HelperOperations.getDigit returns for the input, while
            // rest always drops exactly one leading character, so "321" leaves "21" for the next
            // placeholder.
            string digit = HelperOperations.getDigit(input);
            string rest = input.Substring(1);

            // True only when a single character is left and it is the sign marker that
            // outputNumber looks for at the start of the rounded number. The integer part is
            // folded reversed, so a leading marker becomes the last character and turns up here
            // right after the most significant digit is taken.
            bool containsContent = (rest.Length == 1 && rest.StartsWith(StringDecoder.Decode("ᒖ")));


            if (containsContent)
            {
                // With no sign token in the picture (negSymbol false) the marker is printed in
                // front of this digit so that it leads the number; with one, the marker is dropped
                // and the sign token prints the sign instead. Either way rest.Substring(1) is
                // empty, so every later placeholder fills.
                if (!negSymbol)
                {
                    return new Tuple<string, string, bool>(rest.Substring(1), StringDecoder.Decode("ᒖ") + digit, false);
                }
                else
                {
                    return new Tuple<string, string, bool>(rest.Substring(1), digit, false);
                }

            }

            // Common case: one digit printed, the rest handed on to the next token, and the flag
            // set to true.
            return new Tuple<string, string, bool>(rest, digit, true);
        }

        /// <summary>
        /// Outputs a formatted number string without regard to location (before/after decimal point). 
        /// Each call modifies the input string to produce the output string according to the token type.
        /// </summary>
        /// <param name="nt">The type of token to process.</param>
        /// <param name="input">Mantissa to format</param>
        /// <param name="negative">True if number is negative. Used to add negative sign.</param>
        /// <param name="exponent">The exponent of the mantissa. Will display if token calls for it.</param>
        /// <param name="negSymbol">If true, the format holds its own sign token.</param>
        /// <returns>Tuple of remainder string, formatted output string and whether digits were consumed</returns>
        public static Tuple<string, string, bool> outputFormatNumToken(AST.numToken nt, string input, bool negative , int exponent, bool negSymbol)
        {
            // Only the digit placeholders (9, 8, Z, z and any tag not listed) consume input,
            // through outputNumToken, and they differ only in the fill passed for a missing digit.
            // Every other case returns the input unchanged with the flag false, so sign, currency,
            // separator and literal tokens never count as printed digits.
            switch (nt.Tag)
            {
                case AST.numToken.Tags.NUM_9:
                    return NumericFormatter.outputNumToken(StringDecoder.Decode("ᒙ"), input, negative, exponent, negSymbol);
                case AST.numToken.Tags.NUM_8:
                    return NumericFormatter.outputNumToken(String.Empty, input, negative, exponent, negSymbol);
                case AST.numToken.Tags.NUM_Z:
                    return NumericFormatter.outputNumToken(StringDecoder.Decode("ᒉ"), input, negative, exponent, negSymbol);
                case AST.numToken.Tags.NUM_S:
                    // S and s print the marker for a negative number. For a non-negative one, S
                    // prints the same fill that Z uses and s prints nothing.
                    if (negative)
                    {
                        return new Tuple<string, string, bool>(input, StringDecoder.Decode("ᒖ"), false);
                    }

                    return new Tuple<string, string, bool>(input, StringDecoder.Decode("ᒉ"), false);
                case AST.numToken.Tags.NUM_s:
                    if (negative)
                    {
                        return new Tuple<string, string, bool>(input, StringDecoder.Decode("ᒖ"), false);
                    }

                    return new Tuple<string, string, bool>(input, string.Empty, false);
                case AST.numToken.Tags.NUM_E:
                    // Always prints out the exponent
                    if (exponent >= 0)
                    {
                        // A zero or positive exponent gets one decoded prefix and a negative one
                        // another; for the negative case int.ToString supplies the culture's
                        // negative sign itself, so -3 prints its prefix followed by the signed
                        // number.
                        return new Tuple<string, string, bool>(input, StringDecoder.Decode("ᒮᒔ") + exponent.ToString(), false);
                    }

                    return new Tuple<string, string, bool>(input, StringDecoder.Decode("ᒮ") + exponent.ToString(), false);
                // Both currency tokens print the same decoded symbol, and neither consumes input.
                case AST.numToken.Tags.NUM_Dollar:
                case AST.numToken.Tags.NUM_DoubleDollar:
                    return new Tuple<string, string, bool>(input, StringDecoder.Decode("ᒍ"), false);
                case AST.numToken.Tags.NUM_CR:
                    // CR and DB print their decoded indicator only for a negative number;
                    // otherwise the upper-case forms print a decoded filler and the lower-case
                    // forms cr and db print nothing.
                    if (negative)
                    {
                        return new Tuple<string, string, bool>(input, StringDecoder.Decode("ᒬᒻ"), false);
                    }

                    return new Tuple<string, string, bool>(input, StringDecoder.Decode("ᒉᒉ"), false);
                case AST.numToken.Tags.NUM_cr:
                    if (negative)
                    {
                        return new Tuple<string, string, bool>(input, StringDecoder.Decode("ᒬᒻ"), false);
                    }

                    return new Tuple<string, string, bool>(input, string.Empty, false);
                case AST.numToken.Tags.NUM_DB:
                    if (negative)
                    {
                        return new Tuple<string, string, bool>(input, StringDecoder.Decode("ᒭᒫ"), false);
                    }

                    return new Tuple<string, string, bool>(input, StringDecoder.Decode("ᒉᒉ"), false);
                case AST.numToken.Tags.NUM_db:
                    if (negative)
                    {
                        return new Tuple<string, string, bool>(input, StringDecoder.Decode("ᒭᒫ"), false);
                    }

                    return new Tuple<string, string, bool>(input, string.Empty, false);
                case AST.numToken.Tags.NUM_LeftParen:
                    // Parentheses print their decoded bracket when the number is negative and,
                    // otherwise, the same fill that Z and S use.
                    if (negative)
                    {
                        return new Tuple<string, string, bool>(input, StringDecoder.Decode("ᒑ"), false);
                    }

                    return new Tuple<string, string, bool>(input, StringDecoder.Decode("ᒉ"), false);
                case AST.numToken.Tags.NUM_RightParen:
                    if (negative)
                    {
                        return new Tuple<string, string, bool>(input, StringDecoder.Decode("ᒒ"), false);
                    }

                    return new Tuple<string, string, bool>(input, StringDecoder.Decode("ᒉ"), false);
                // splitAndObservePC keeps radix tokens out of both token lists, so outputNumber
                // never sends them here; passing one directly raises a FormatException.
                case AST.numToken.Tags.NUM_Period:
                case AST.numToken.Tags.NUM_V:
                case AST.numToken.Tags.NUM_v:
                    throw new FormatException();

                case AST.numToken.Tags.NUM_Comma:
                    // A grouping separator prints nothing once the input is used up. The integer
                    // part is folded from the radix leftwards, so for picture "9,999" and digits
                    // "12" the comma is reached after both digits are taken and prints nothing.
                    if (input.Length == 0)
                    {
                        return new Tuple<string, string, bool>(input, string.Empty, false);
                    }

                    return new Tuple<string, string, bool>(input, StringDecoder.Decode("ᒕ"), false);
                case AST.numToken.Tags.NUM_PERCENT:
                    return new Tuple<string, string, bool>(input, StringDecoder.Decode("ᒎ"), false);
                case AST.numToken.Tags.NUM_COMMON_TOKEN:
                    // Literal and other shared tokens are rendered by TextFormatter, which
                    // receives the remaining input; the input is still returned unchanged, so
                    // nothing is consumed here.
                    return new Tuple<string, string, bool>(input, TextFormatter.outputFormatCommonToken(((AST.numToken.NUM_COMMON_TOKEN)nt).Item, input), false);
                case AST.numToken.Tags.NUM_z:
                default:
                    return NumericFormatter.outputNumToken(string.Empty, input, negative, exponent, negSymbol);
            }
        }

        /// <summary>
        /// Rounds number to specified digits after radix. Whole numbers are only rounded when no digits after the radix are requested.
        /// The token provided is assumed to be an after-radix token.
        /// </summary>
        /// <param name="npc"></param>
        /// <param name="input"></param>
        /// <param name="digitsAfterRadix"></param>
        /// <returns></returns>
        public static string roundNum<a>(a npc, string input, int digitsAfterRadix)
        {
            // The value is parsed with en-US rules whatever the current culture, and Double.Parse
            // throws a FormatException for text it cannot read.
            double value = Double.Parse(input, LocaleInfo.EN_US_NUMFORMAT);

            // With no fraction digits requested, every value is rounded to a whole number.
            // Math.Round defaults to round-half-to-even, so "2.5" becomes "2" and "3.5" becomes
            // "4".
            if (digitsAfterRadix == 0)
            {
                value = Math.Round(value, digitsAfterRadix); 
                return value.ToString(LocaleInfo.EN_US_NUMFORMAT);
            }
            else if(value - Math.Floor(value) != 0 && (!input.EndsWith(StringDecoder.Decode("ᒙ")) || input.Length - input.IndexOf('.') - 1 > digitsAfterRadix))
            {
                value = Math.Round(value, digitsAfterRadix);
                return value.ToString(LocaleInfo.EN_US_NUMFORMAT);
            }

            // Whole values, and values already short enough, come back as the original text: "3"
            // with two digits requested stays "3", and the fraction placeholders supply any fill
            // later.
            return input;
        }

        /// <summary>
        /// Converts exponent. The format token should not have any fractional digits. The result will be
        /// rounded if the number of display digits are less.
        /// </summary>
        /// <param name="npc"></param>
        /// <param name="input"></param>
        /// <param name="inRadixIndex"></param>
        /// <param name="pcRadixIndex"></param>
        /// <param name="pcFractionalDigits"></param>
        /// <returns></returns>
        public static Tuple<string, int> convertExponent<a>(a npc, string input, int inRadixIndex, int pcRadixIndex, int pcFractionalDigits)
        {
            // The exponent is the number of places the input's radix must move to sit where the
            // picture's radix is. Input "12345" (5 integer digits) against a picture with 1
            // integer digit gives 4, and 12345 / 10^4 = 1.2345, which rounds to "1.23" with 2
            // fraction digits. A negative exponent multiplies instead: 2 digits against 3 gives
            // -1, a factor of 10.
            int exponent = inRadixIndex - pcRadixIndex;
            Double result = Math.Round(Double.Parse(input, LocaleInfo.EN_US_NUMFORMAT) / Math.Pow(10, (Double)exponent), pcFractionalDigits);

            return new Tuple<string, int>(result.ToString(LocaleInfo.EN_US_NUMFORMAT), exponent);
        }

        /// <summary>
        /// Converts the number to a percentage. The format token should not have any fractional digits. The result will be
        /// rounded if the number of display digits are less. 
        /// </summary>
        /// <param name="npc"></param>
        /// <param name="input"></param>
        /// <param name="pcFractionalDigits"></param>
        /// <returns></returns>
        public static Tuple<string, int> convertPercent<a>(a npc, string input, int pcFractionalDigits)
        {
            // Scales by 100 and then rounds, so "0.1234" with one fraction digit becomes 12.34 and
            // then "12.3". The returned exponent is always 0.
            Double result = Math.Round(Double.Parse(input, LocaleInfo.EN_US_NUMFORMAT) * 100, pcFractionalDigits);

            return new Tuple<string, int>(result.ToString(LocaleInfo.EN_US_NUMFORMAT), 0);
        }

        /// <summary>
        /// Converts the input to a format for final output. Rounds exponent or percentage too.
        /// </summary>
        /// <param name="npc"></param>
        /// <param name="input"></param>
        /// <param name="pcBefore"></param>
        /// <param name="pcAfter"></param>
        /// <param name="inBefore"></param>
        /// <param name="inAfter"></param>
        /// <param name="pcExists"></param>
        /// <param name="inExists"></param>
        /// <returns></returns>
        public static Tuple<string, string, int> convertAndRoundInput(FSharpList<AST.numToken> npc, string input, int pcBefore, int pcAfter, int inBefore, int inAfter, bool pcExists, bool inExists)
        {
            // Examine if special tokens exist
            if (ListModule.Exists<AST.numToken>(new NumericFormatter.ExponentTokenPredicate(), npc))
            {
                // An E token takes priority over a percent token. When the picture has a radix,
                // only its integer-side digit count is used; without one, both counts are summed,
                // and the input's count is chosen the same way from inExists.
                int pc = (!pcExists) ? pcBefore + pcAfter : ((pcBefore == 0) ? 0 : pcBefore);
                int i = (!inExists) ? inBefore + inAfter : ((inBefore == 0) ? 0 : inBefore);

                // pcAfter sets how many fraction digits survive the rounding after rescaling.
                Tuple<string, int> result = NumericFormatter.convertExponent(npc, input, i, pc, pcAfter);
                int exponent = result.Item2;
                string numberText = result.Item1;
                // The result text is written with en-US rules, so it is split at its first '.':
                // "1.23" gives "1" and "23", while "12" gives "12" and an empty fraction.
                int decimalIndex = numberText.IndexOf('.');

                if (decimalIndex > -1)
                {
                    return new Tuple<string, string, int>(numberText.Substring(0, decimalIndex), numberText.Substring(decimalIndex + 1), exponent);
                }
                else
                {
                    return new Tuple<string, string, int>(numberText, string.Empty, exponent);
                }
            }
            else if (ListModule.Exists<AST.numToken>(new NumericFormatter.PercentTokenPredicate(), npc))
            {
                // Percent path: the value is multiplied by 100 and rounded to pcAfter digits, and
                // the exponent is 0.
                Tuple<string, int> result = NumericFormatter.convertPercent(npc, input, pcAfter);
                int exponent = result.Item2;
                string numberText = result.Item1;
                int decimalIndex = numberText.IndexOf('.');

                if (decimalIndex > -1)
                {
                    return new Tuple<string, string, int>(numberText.Substring(0, decimalIndex), numberText.Substring(decimalIndex + 1), exponent);
                }
                else
                {
                    return new Tuple<string, string, int>(numberText, string.Empty, exponent);
                }
            }
            else
            {
                // With no E or percent token the value is only rounded to pcAfter fraction digits,
                // and the exponent stays 0.
                string numberText = NumericFormatter.roundNum(npc, input, pcAfter);
                int decimalIndex = numberText.IndexOf('.');

                if (decimalIndex > -1)
                {
                    return new Tuple<string, string, int>(numberText.Substring(0, decimalIndex), numberText.Substring(decimalIndex + 1), 0);
                }
                else
                {
                    return new Tuple<string, string, int>(numberText, string.Empty, 0);
                }

            }
        }
        /// <summary>
        /// Splits a numeric picture at its radix (. V v) into the tokens before and after it, in
        /// reverse order, with the digit tokens counted on each side, whether a radix exists, the
        /// radix omission rule and whether the picture holds its own sign.
        /// </summary>
        public static Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool> splitAndObservePC(FSharpList<AST.numToken> npc)
        {
            // The fold starts with empty lists, zero counts, no radix, OMIT_PERMITTED and no
            // picture-held sign. NumberScanner puts each token on the front of its list, so both
            // lists come back reversed: "Z9.9z" gives before [9, Z] and after [z, 9], two digits
            // on each side, and OMIT_NEVER because a 9 follows the radix.
            return ListModule.Fold<AST.numToken, Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>>(new NumericFormatter.NumberScanStateBuilder(),
                new Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>(FSharpList<AST.numToken>.Empty, 0, FSharpList<AST.numToken>.Empty, 0, false, NumericFormatter.radixOmitType.OMIT_PERMITTED, false), npc);
        }

        /// <summary>
        /// Formats one token after the radix. The fraction digits come in reading order, so each
        /// digit placeholder takes the next digit from the front; when they run out, 9 fills "0",
        /// Z a space, 8 and z nothing. Every other token prints as outputFormatNumToken prints it.
        /// </summary>
        public static Tuple<string, string, bool> outputFormatAfterRadix(AST.numToken nt, string input, bool negative, int exponent, bool negSymbol)
        {
            // Only the four digit placeholders are handled here. Their fills apply only after the
            // fraction digits run out, because fraction placeholders read from the front of the
            // input.
            string fill;
            switch (nt.Tag)
            {
                case AST.numToken.Tags.NUM_9: fill = "0"; break;
                case AST.numToken.Tags.NUM_Z: fill = " "; break;
                case AST.numToken.Tags.NUM_8:
                case AST.numToken.Tags.NUM_z: fill = ""; break;
                default:
                    return NumericFormatter.outputFormatNumToken(nt, input, negative, exponent, negSymbol);
            }
            // When the fraction digits are used up, only the 9 fill reports true, so its "0"
            // counts as a printed fraction digit and later makes outputNumber print the radix.
            if (input.Length == 0)
            {
                return new Tuple<string, string, bool>(input, fill, fill == "0");
            }
            // The digit comes from the front of the remaining fraction text, so fraction "5"
            // against picture "99" prints that digit and then "0".
            return new Tuple<string, string, bool>(input.Substring(1), HelperOperations.getDigit(input), true);
        }


        /// <summary>
        /// Checks if format token is a numToken that specifically indicates negative value.
        /// </summary>
        /// <param name="pToken"></param>
        /// <returns></returns>
        public static bool isNegativeIndicator(AST.numToken pToken)
        {
            // These eight sign tokens make NumberScanner set the negSymbol flag. That flag decides
            // whether outputNumToken puts the input's own sign marker in front of the leading
            // digit or leaves the sign to these tokens.
            switch (pToken.Tag)
            {
                case AST.numToken.Tags.NUM_S:
                case AST.numToken.Tags.NUM_s:
                case AST.numToken.Tags.NUM_CR:
                case AST.numToken.Tags.NUM_cr:
                case AST.numToken.Tags.NUM_DB:
                case AST.numToken.Tags.NUM_db:
                case AST.numToken.Tags.NUM_LeftParen:
                case AST.numToken.Tags.NUM_RightParen:
                    return true;
                default:
                    return false;
            }

            
        }

        /// <summary>
        /// Splits the input string for decimal and fractional portions. Only numerical inputs accepted.
        /// </summary>
        /// <param name="input">Uses first decimal point as a base of split</param>
        /// <returns>Tuple: The before portion of the number; The after portion of the number; and whether decimal point exists</returns>
        public static Tuple<string, string, bool> splitAndObserveInput(string input)
        {
            // Check if number is valid
            Double parsed = 0d;
            // NumberStyles.Float with en-US rules accepts leading and trailing white space, a
            // leading sign, a decimal point and an exponent, and rejects group separators. So
            // "1,000" throws a FormatException here, and only the success flag is used, not the
            // parsed value.
            Tuple<bool, Double> obs = new Tuple<bool, Double>(Double.TryParse(input, NumberStyles.Float, LocaleInfo.EN_US_NUMFORMAT, out parsed), parsed);

            if (!obs.Item1)
            {
                throw new FormatException();
            }
            

            // Splits at the first separator. Input without one gives the whole text as the integer
            // part and false; a separator at the very end gives an empty fraction and true.
            int separatorIndex = input.IndexOf(StringDecoder.Decode("ᒗ"));     // EN-US
            if (separatorIndex == -1)
            {
                return new Tuple<string, string, bool>(input, string.Empty, false);
            }
            else
            {
                return new Tuple<string, string, bool>(input.Substring(0, separatorIndex), 
                    (input.Length > separatorIndex + 1) ? input.Substring(separatorIndex + 1, input.Length - (separatorIndex+1)) : string.Empty, true);
            }
        }

        /// <summary>
        /// Formats the input string using the provided token. Special tokens still work and is covered
        /// in convertAndRoundInput function. Inputs should have been checked to ensure they pass the
        /// token conditions. If the condition is not met, this may cause errors.
        /// </summary>
        /// <param name="input">Assumed all number. Must adhere to locale specifications.</param>
        /// <param name="isZeroClause">If false, an exception is thrown when digits are left over after formatting.</param>
        /// <returns>Result string</returns>
        public static string outputNumber(FSharpList<AST.numToken> npc, string input, bool isZeroClause)
        {
            // Split token into before-radix and after-radix portions and count the number of tokens for each
            Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool> strippedTokens = NumericFormatter.splitAndObservePC(npc);
            bool pcRadixExists = strippedTokens.Item5;
            FSharpList<AST.numToken> before = strippedTokens.Item1;
            FSharpList<AST.numToken> after = strippedTokens.Item3;
            NumericFormatter.radixOmitType omitRule = strippedTokens.Item6;
            int pcBefore = strippedTokens.Item2;
            int pcAfter = strippedTokens.Item4;
            bool negSymbol = strippedTokens.Item7;

            // Split input as well
            Tuple<string, string, bool> inputTuple = NumericFormatter.splitAndObserveInput(input);
            bool inRadixExists = inputTuple.Item3;
            string inBefore = inputTuple.Item1;
            string inAfter = inputTuple.Item2;

            // The input's integer digit count leaves out leading characters from the decoded trim
            // set, which includes the sign marker, so a sign never counts toward exponent scaling.
            // The full input, not the split parts, is what gets rescaled and rounded.
            Tuple<string, string, int> observe = NumericFormatter.convertAndRoundInput(npc, input, pcBefore, pcAfter, inBefore.TrimStart((StringDecoder.Decode("ᒖ") + StringDecoder.Decode("ᒙ")).ToCharArray()).Length, inAfter.Length, pcRadixExists, inRadixExists);

            int exponent = observe.Item3;
            string roundedNum = observe.Item1;
            string rounded = observe.Item2;


            // Perform negativity check
            Tuple<string, bool> afterNeg;

            // Negativity is read from the rounded integer text. The marker is not stripped: it
            // stays in preliminary and is handled by outputNumToken when the integer fold reaches
            // it.
            if (roundedNum.StartsWith(StringDecoder.Decode("ᒖ")))
            {
                afterNeg = new Tuple<string, bool>(roundedNum, true);
                
            }
            else
            {
                afterNeg = new Tuple<string, bool>(roundedNum, false);
            }

            // preliminary is reversed before the integer fold, and the before list is already
            // reversed, so the fold runs from the radix leftwards and the units digit meets the
            // rightmost placeholder: "123" against "Z999" pairs "321" with 9, 9, 9, Z. The
            // fraction fold reverses the after list back to reading order, so fraction digits pair
            // left to right.
            String preliminary = afterNeg.Item1;
            bool isNegative = afterNeg.Item2;


            // Fold format tokens into string and generate strings
            Tuple<string, string, bool, int, bool> acc = ListModule.Fold<AST.numToken, Tuple<string, string, bool, int, bool>>(new NumericFormatter.IntegerPartFoldBuilder(negSymbol),  
                new Tuple<string, string, bool, int, bool>(new String(preliminary.ToCharArray().Reverse().ToArray()), string.Empty, isNegative, exponent, false), before);

            // Fold for after portion. Negative symbol will be taken into account
            Tuple<string, string, bool, int, bool> tupledLeftAfter = ListModule.Fold<AST.numToken, Tuple<string, string, bool, int, bool>>(new NumericFormatter.FractionPartFoldBuilder(negSymbol), 
                new Tuple<string, string, bool, int, bool> (rounded, string.Empty, isNegative, exponent, false), ListModule.Reverse(after));

            // x is the fraction output. afterContainsDigits is true once any fraction placeholder
            // printed a digit or a 9 filled with "0".
            string x = tupledLeftAfter.Item2;
            bool afterContainsDigits = tupledLeftAfter.Item5;

            // Integer digits left over mean the picture has too few integer placeholders, as with
            // "12345" against "999", and that throws unless a zero clause is being formatted.
            // Leftover fraction digits are not checked and are simply dropped.
            if (!isZeroClause && acc.Item1.Length > 0)
            {
                throw new FormatException();
            }

            // When no fraction digit was printed, the radix appears only under OMIT_NEVER; when
            // one was, it appears under every rule except OMIT_ALWAYS. So a v never prints, a
            // period followed by 9 or Z always prints, and a period followed only by z or 8 prints
            // only when a digit came out.
            if (pcRadixExists)
            {

                if (afterContainsDigits == false)
                {
                    if (omitRule.IsOMIT_NEVER)
                    {
                        return acc.Item2 + StringDecoder.Decode("ᒗ") + x;
                    }

                    return acc.Item2 + x;
                }
                else
                {
                    if (omitRule.IsOMIT_ALWAYS)
                    {
                        return acc.Item2 + x;
                    }

                    return acc.Item2 + StringDecoder.Decode("ᒗ") + x;
                }
            }
            else
            {
                // No radix token in the format
                return acc.Item2;
            }
        }

        /// <summary>
        /// Converts format tokens into its null format
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public static string outputNullToken(AST.numToken token)
        {
            // Each token is mapped to its null-value text without reading input. Digit
            // placeholders give their no-digit fill, sign tokens give what outputFormatNumToken
            // prints for a non-negative number, E and the comma give nothing, and all three radix
            // tokens give the same decoded string outputNumber uses as the radix.
            switch (token.Tag)
            {
                case AST.numToken.Tags.NUM_9:
                    return StringDecoder.Decode("ᒙ");
                case AST.numToken.Tags.NUM_8:
                    return string.Empty;
                case AST.numToken.Tags.NUM_Z:
                case AST.numToken.Tags.NUM_S:
                    return StringDecoder.Decode("ᒉ");
                case AST.numToken.Tags.NUM_s:
                case AST.numToken.Tags.NUM_E:
                    return string.Empty;
                case AST.numToken.Tags.NUM_Dollar:
                case AST.numToken.Tags.NUM_DoubleDollar:
                    return StringDecoder.Decode("ᒍ");
                case AST.numToken.Tags.NUM_CR:
                    return StringDecoder.Decode("ᒉᒉ");
                case AST.numToken.Tags.NUM_cr:
                    return string.Empty;
                case AST.numToken.Tags.NUM_DB:
                    return StringDecoder.Decode("ᒉᒉ");
                case AST.numToken.Tags.NUM_db:
                    return string.Empty;
                case AST.numToken.Tags.NUM_LeftParen:
                case AST.numToken.Tags.NUM_RightParen:
                    return StringDecoder.Decode("ᒉ");
                case AST.numToken.Tags.NUM_Period:
                case AST.numToken.Tags.NUM_V:
                case AST.numToken.Tags.NUM_v:
                    return StringDecoder.Decode("ᒗ");
                case AST.numToken.Tags.NUM_Comma:
                    return string.Empty;
                case AST.numToken.Tags.NUM_PERCENT:
                    return StringDecoder.Decode("ᒎ");
                case AST.numToken.Tags.NUM_COMMON_TOKEN:
                    return TextFormatter.outputFormatCommonToken(((AST.numToken.NUM_COMMON_TOKEN)token).Item, string.Empty);
                default:
                    return string.Empty;
                

            }
        }

        /// <summary>
        /// Converts value into null format 1:1. 
        /// </summary>
        /// <param name="npc"></param>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string outputNullFormat<a>(FSharpList<AST.numToken> npc, a input)
        {
            // A left fold over the whole picture, starting from an empty string. input is never
            // read, and an empty picture gives an empty string.
            return ListModule.Fold<AST.numToken, string>(
                new NumericFormatter.NullTokenFormatter(), string.Empty, npc);
        }

        /// <summary>
        /// Predicate for ListModule.Exists that matches only the NUM_E case, using F# structural
        /// equality.
        /// </summary>
        [Serializable()]
        internal class ExponentTokenPredicate : FSharpFunc<AST.numToken, bool>
        {
            internal ExponentTokenPredicate()
            {
            }

            public override bool Invoke(AST.numToken elem)
            {
                return elem.Equals(AST.numToken.NUM_E, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        /// <summary>
        /// Predicate for ListModule.Exists that matches only the NUM_PERCENT case, using F#
        /// structural equality.
        /// </summary>
        [Serializable()]
        internal class PercentTokenPredicate : FSharpFunc<AST.numToken, bool>
        {
            internal PercentTokenPredicate()
            {
            }

            public override bool Invoke(AST.numToken elem)
            {
                return elem.Equals(AST.numToken.NUM_PERCENT, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        /// <summary>
        /// Three-case union carried by tag: 0 OMIT_ALWAYS, 1 OMIT_PERMITTED, 2 OMIT_NEVER. In
        /// outputNumber these mean drop the radix, always print it, and print it only when fraction
        /// digits were printed. Equality, hashing and ordering all go by the tag alone.
        /// </summary>
        [Serializable()]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
        public class radixOmitType : IEquatable<radixOmitType>, IStructuralEquatable, IComparable<radixOmitType>, IComparable,IStructuralComparable
        {
            /// <summary>
            /// The case number, set once by the constructor and read through Tag.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int tag;

            /// <summary>
            /// One shared instance per case, handed out by the static case properties.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]

            internal static readonly radixOmitType OmitAlwaysValue = new radixOmitType(0);
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly radixOmitType OmitPermittedValue = new radixOmitType(1);
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly radixOmitType OmitNeverValue = new radixOmitType(2);


            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static radixOmitType OMIT_ALWAYS
            {
                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
                get
                {
                    return radixOmitType.OmitAlwaysValue;
                }
            }


            /// <summary>
            /// Each Is property tests the tag for one case; outputNumber uses IsOMIT_NEVER and
            /// IsOMIT_ALWAYS to choose whether the radix is printed.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsOMIT_ALWAYS
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 0;
                }
            }


            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static radixOmitType OMIT_PERMITTED
            {
                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
                get
                {
                    return radixOmitType.OmitPermittedValue;
                }
            }


            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsOMIT_PERMITTED
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 1;
                }
            }


            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static radixOmitType OMIT_NEVER
            {
                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
                get
                {
                    return radixOmitType.OmitNeverValue;
                }
            }


            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsOMIT_NEVER
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 2;
                }
            }


            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.tag;
                }
            }

            /// <summary>
            /// Builds the debugger display text by running an F# printf format, decoded by
            /// StringDecoder, over this value.
            /// </summary>
            [SpecialName]
            [DebuggerNonUserCode]
            internal object FormatDebugText()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<NumericFormatter.radixOmitType, string>>(new PrintfFormat<FSharpFunc<NumericFormatter.radixOmitType, string>, Unit, string, string, string>(StringDecoder.Decode("ᒎᒔᒙᒗᒡᒪ"))).Invoke(this);
            }


            /// <summary>
            /// Orders by tag difference, so OMIT_ALWAYS &lt; OMIT_PERMITTED &lt; OMIT_NEVER, and a
            /// null argument returns 1.
            /// </summary>
            [DebuggerNonUserCode]
            public int CompareTo(radixOmitType obj)
            {
                if (this == null)
                {
                    object other = obj;
                    if (other == null)
                    {
                        return 0;
                    }
                    return -1;
                }
                else
                {
                    object other = obj;
                    if (other == null)
                    {
                        return 1;
                    }
                    int thisTag = this.tag;
                    int otherTag = obj.tag;
                    if (thisTag == otherTag)
                    {
                        return 0;
                    }
                    return thisTag - otherTag;
                }
            }


            /// <summary>
            /// The cast throws InvalidCastException for an argument of another type; null passes
            /// the cast and compares as described above.
            /// </summary>
            [DebuggerNonUserCode]
            public int CompareTo(object obj)
            {
                return this.CompareTo((radixOmitType)obj);
            }


            /// <summary>
            /// Same tag ordering as the typed overload; the comparer argument is not consulted.
            /// </summary>
            [DebuggerNonUserCode]
            public int CompareTo(object obj, IComparer comp)
            {
                radixOmitType radixOmitType = (radixOmitType)obj;
                if (this == null)
                {
                    if ((radixOmitType)obj == null)
                    {
                        return 0;
                    }
                    return -1;
                }
                else
                {
                    if ((radixOmitType)obj == null)
                    {
                        return 1;
                    }
                    int thisTag = this.tag;
                    int otherTag = radixOmitType.tag;
                    if (thisTag == otherTag)
                    {
                        return 0;
                    }
                    return thisTag - otherTag;
                }
            }


            /// <summary>
            /// The hash is the tag itself, 0, 1 or 2, and the comparer argument is not consulted.
            /// </summary>
            [DebuggerNonUserCode]
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int result = 0;
                    switch (this.Tag)
                    {
                        case 1:
                            result = 1;
                            break;
                        case 2:
                            result = 2;
                            break;
                        default:
                            result = 0;
                            break;
                    }
                    return result;
                }
                return 0;
            }


            [DebuggerNonUserCode]
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }


            /// <summary>
            /// Returns false for an argument of any other type; otherwise the tags are compared.
            /// </summary>
            [DebuggerNonUserCode]
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    radixOmitType radixOmitType = obj as radixOmitType;
                    if (radixOmitType != null)
                    {
                        int thisTag = this.tag;
                        int otherTag = radixOmitType.tag;
                        return thisTag == otherTag;
                    }
                    return false;
                }
                return obj == null;
            }


            [DebuggerNonUserCode]
            public bool Equals(radixOmitType obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int thisTag = this.tag;
                        int otherTag = obj.tag;
                        return thisTag == otherTag;
                    }
                    return false;
                }
                return obj == null;
            }


            /// <summary>
            /// Returns false for null or any other type, then defers to the typed overload.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override bool Equals(object obj)
            {
                radixOmitType radixOmitType = obj as radixOmitType;
                return radixOmitType != null && this.Equals(radixOmitType);
            }


            /// <summary>
            /// Internal, so outside the assembly only the three static case properties supply
            /// values.
            /// </summary>
            [DebuggerNonUserCode]
            internal radixOmitType(int _tag)
            {
                this.tag = _tag;
            }
        }

        /// <summary>
        /// One step of the picture scan, holding the incoming fold state in its fields. Invoke
        /// never changes those fields; it returns a fresh state tuple with the token added to one
        /// list or dropped.
        /// </summary>
        [Serializable()]
        internal class NumberScanner : FSharpFunc<AST.numToken, Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>>
        {
            public FSharpList<AST.numToken> Before;

            public int BeforeCount;

            public FSharpList<AST.numToken> After;

            public int AfterCount;

            public bool Exists;

            public NumericFormatter.radixOmitType OmitRadixRule;

            public bool NegSymbol;

            internal NumberScanner(FSharpList<AST.numToken> before, int beforeCount, FSharpList<AST.numToken> after, int afterCount, bool exists, NumericFormatter.radixOmitType omitRadixRule, bool negSymbol)
            {
                this.Before = before;
                this.BeforeCount = beforeCount;
                this.After = after;
                this.AfterCount = afterCount;
                this.Exists = exists;
                this.OmitRadixRule = omitRadixRule;
                this.NegSymbol = negSymbol;
            }

            public override Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool> Invoke(AST.numToken elem)
            {
                // Separate tokens into before / after radix points and append them to the appropriate lists.
                if (elem.Equals(AST.numToken.NUM_Period, LanguagePrimitives.GenericEqualityComparer) || elem.Equals(AST.numToken.NUM_V, LanguagePrimitives.GenericEqualityComparer))
                {
                    // Period and V mark the radix without joining either list and keep the current
                    // omission rule. A second radix token only sets the flag again, so later
                    // tokens still go to the after list.
                    return new Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>(this.Before, this.BeforeCount, this.After, this.AfterCount, true, this.OmitRadixRule, this.NegSymbol);
                }

                if (elem.Equals(AST.numToken.NUM_v, LanguagePrimitives.GenericEqualityComparer))
                {
                    // v marks the radix and sets OMIT_ALWAYS whatever rule was in force, so the
                    // radix is never printed.
                    return new Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>(this.Before, this.BeforeCount, this.After, this.AfterCount, true, NumericFormatter.radixOmitType.OMIT_ALWAYS, this.NegSymbol);
                }

                if (this.Exists)    // If radix has already been found this is the 'after' list
                {
                    // Sign tokens after the radix are kept in the after list but not counted as
                    // digits, and they set the picture-held sign flag.
                    if (NumericFormatter.isNegativeIndicator(elem))
                    {
                        return new Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>(this.Before, this.BeforeCount, FSharpList<AST.numToken>.Cons(elem, this.After), this.AfterCount, this.Exists, this.OmitRadixRule, true);
                    }


                    if (elem.Equals(AST.numToken.NUM_Z, LanguagePrimitives.GenericEqualityComparer) || elem.Equals(AST.numToken.NUM_9, LanguagePrimitives.GenericEqualityComparer))
                    {
                        // A 9 or Z after the radix counts as a digit and sets OMIT_NEVER, unless a
                        // v has already set OMIT_ALWAYS, which then stays.
                        NumericFormatter.radixOmitType condition = NumericFormatter.radixOmitType.OMIT_ALWAYS;

                        if (this.OmitRadixRule.Equals(condition, LanguagePrimitives.GenericEqualityComparer))
                        {
                            return new Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>(this.Before, this.BeforeCount, FSharpList<AST.numToken>.Cons(elem, this.After), this.AfterCount + 1, this.Exists, this.OmitRadixRule, this.NegSymbol);
                        }
                        else
                        {
                            return new Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>(this.Before, this.BeforeCount, FSharpList<AST.numToken>.Cons(elem, this.After), this.AfterCount + 1, this.Exists, NumericFormatter.radixOmitType.OMIT_NEVER, this.NegSymbol);
                        }
                    }
                    else if (elem.Equals(AST.numToken.NUM_z, LanguagePrimitives.GenericEqualityComparer) || elem.Equals(AST.numToken.NUM_8, LanguagePrimitives.GenericEqualityComparer))
                    {
                        // z and 8 count as fraction digits but leave the omission rule as it was.
                        return new Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>(this.Before, this.BeforeCount, FSharpList<AST.numToken>.Cons(elem, this.After), this.AfterCount + 1, this.Exists, this.OmitRadixRule, this.NegSymbol);

                    }
                    else
                    {
                        // Any other token after the radix is kept in order but not counted.
                        return new Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>(this.Before, this.BeforeCount, FSharpList<AST.numToken>.Cons(elem, this.After), this.AfterCount, this.Exists, this.OmitRadixRule, this.NegSymbol);
                    }
                }

                // Before the radix, sign tokens are kept but not counted, and they set the
                // picture-held sign flag just as after it.
                if (NumericFormatter.isNegativeIndicator(elem))
                {
                    return new Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>(FSharpList<AST.numToken>.Cons(elem, this.Before), this.BeforeCount, this.After, this.AfterCount, this.Exists, this.OmitRadixRule, true);
                }

                // All four digit placeholders count toward the integer digit total; other tokens
                // are kept uncounted.
                if (elem.Equals(AST.numToken.NUM_Z, LanguagePrimitives.GenericEqualityComparer) || elem.Equals(AST.numToken.NUM_9, LanguagePrimitives.GenericEqualityComparer) || elem.Equals(AST.numToken.NUM_z, LanguagePrimitives.GenericEqualityComparer) || elem.Equals(AST.numToken.NUM_8, LanguagePrimitives.GenericEqualityComparer))
                {
                    return new Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>(FSharpList<AST.numToken>.Cons(elem, this.Before), this.BeforeCount + 1, this.After, this.AfterCount, this.Exists, this.OmitRadixRule, this.NegSymbol);
                }
                else
                {
                    return new Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>(FSharpList<AST.numToken>.Cons(elem, this.Before), this.BeforeCount, this.After, this.AfterCount, this.Exists, this.OmitRadixRule, this.NegSymbol);
                }
            }
        }

        /// <summary>
        /// The curried form that ListModule.Fold takes: given the state tuple, it returns a
        /// NumberScanner bound to those seven items in order, and Fold then invokes that with the
        /// next token.
        /// </summary>
        [Serializable()]
        internal class NumberScanStateBuilder : FSharpFunc<Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>, FSharpFunc<AST.numToken, Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>>>
        {
            internal NumberScanStateBuilder()
            {
            }

            public override FSharpFunc<AST.numToken, Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>> Invoke(Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool> state)
            {
                return new NumericFormatter.NumberScanner(state.Item1, state.Item2, state.Item3, state.Item4, state.Item5, state.Item6, state.Item7);
            }
        }

        /// <summary>
        /// One step of the integer fold. It formats the token against the remaining reversed digits
        /// through outputFormatNumToken and joins the previous output with the new piece using a
        /// decoded composite format string. Negativity and exponent pass through unchanged.
        /// </summary>
        [Serializable()]
        internal class IntegerPartFormatter : FSharpFunc<AST.numToken, Tuple<string, string, bool, int, bool>>
        {
            public bool NegSymbol;

            public string StateInput;

            public string StateOutput;

            public bool IsNegative;

            public int Exponent;

            public bool ContainsDigits;

            internal IntegerPartFormatter(bool negSymbol, string stateInput, string stateOutput, bool isNegative, int exponent, bool containsDigits)
            {
                this.NegSymbol = negSymbol;
                this.StateInput = stateInput;
                this.StateOutput = stateOutput;
                this.IsNegative = isNegative;
                this.Exponent = exponent;
                this.ContainsDigits = containsDigits;
            }

            public override Tuple<string, string, bool, int, bool> Invoke(AST.numToken item)
            {
                Tuple<string, string, bool> tupledArg = NumericFormatter.outputFormatNumToken(item, this.StateInput, this.IsNegative, this.Exponent, this.NegSymbol);

                string item2 = tupledArg.Item2;
                string item3 = tupledArg.Item1;
                bool item4 = tupledArg.Item3;
                // The digits-printed flag is sticky: once true it stays true, and until then it
                // takes the current token's flag.
                if (this.ContainsDigits == true)
                {
                    return new Tuple<string, string, bool, int, bool>(item3, String.Format(StringDecoder.Decode("ᓤᒚᓦᓤᒙᓦ"), this.StateOutput, item2), this.IsNegative, this.Exponent, this.ContainsDigits);
                }

                return new Tuple<string, string, bool, int, bool>(item3, String.Format(StringDecoder.Decode("ᓤᒚᓦᓤᒙᓦ"), this.StateOutput, item2), this.IsNegative, this.Exponent, item4);
            }
        }

        /// <summary>
        /// Carries negSymbol, fixed for the whole picture, into every integer fold step, binding
        /// each incoming state to a new IntegerPartFormatter.
        /// </summary>
        [Serializable()]
        internal class IntegerPartFoldBuilder : FSharpFunc<Tuple<string, string, bool, int, bool>, FSharpFunc<AST.numToken, Tuple<string, string, bool, int, bool>>>
        {
            public bool NegSymbol;

            internal IntegerPartFoldBuilder(bool negSymbol)
            {
                this.NegSymbol = negSymbol;
            }

            public override FSharpFunc<AST.numToken, Tuple<string, string, bool, int, bool>> Invoke(Tuple<string, string, bool, int, bool> state)
            {
                return new NumericFormatter.IntegerPartFormatter(this.NegSymbol, state.Item1, state.Item2, state.Item3, state.Item4, state.Item5);
            }
        }

        /// <summary>
        /// One step of the fraction fold. It uses outputFormatAfterRadix so placeholders read the
        /// fraction from the front, joins output pieces with its own decoded composite format
        /// string, and keeps the same sticky digits flag.
        /// </summary>
        [Serializable()]
        internal class FractionPartFormatter : FSharpFunc<AST.numToken, Tuple<string, string, bool, int, bool>>
        {
            public bool NegSymbol;

            public string StateInput;

            public string StateOutput;

            public bool IsNegative;

            public int Exponent;

            public bool ContainsDigits;

            internal FractionPartFormatter(bool negSymbol, string stateInput, string stateOutput, bool isNegative, int exponent, bool containsDigits)
            {
                this.NegSymbol = negSymbol;
                this.StateInput = stateInput;
                this.StateOutput = stateOutput;
                this.IsNegative = isNegative;
                this.Exponent = exponent;
                this.ContainsDigits = containsDigits;
            }

            public override Tuple<string, string, bool, int, bool> Invoke(AST.numToken item)
            {
                Tuple<string, string, bool> tupledArg = NumericFormatter.outputFormatAfterRadix(item, this.StateInput, this.IsNegative, this.Exponent, this.NegSymbol);

                string item2 = tupledArg.Item2;
                string item3 = tupledArg.Item1;
                bool item4 = tupledArg.Item3;
                // Once a fraction digit or 9 fill has been printed, the flag stays true, which is
                // what makes outputNumber print the radix.
                if (this.ContainsDigits == true)
                {
                    return new Tuple<string, string, bool, int, bool>(item3, String.Format(StringDecoder.Decode("ᓤᒙᓦᓤᒚᓦ"), this.StateOutput, item2), this.IsNegative, this.Exponent, this.ContainsDigits);
                }

                return new Tuple<string, string, bool, int, bool>(item3, String.Format(StringDecoder.Decode("ᓤᒙᓦᓤᒚᓦ"), this.StateOutput, item2), this.IsNegative, this.Exponent, item4);

            }
        }

        /// <summary>
        /// Carries negSymbol into every fraction fold step, binding each incoming state to a new
        /// FractionPartFormatter.
        /// </summary>
        [Serializable()]
        internal class FractionPartFoldBuilder : FSharpFunc<Tuple<string, string, bool, int, bool>, FSharpFunc<AST.numToken, Tuple<string, string, bool, int, bool>>>
        {
            public bool NegSymbol;

            internal FractionPartFoldBuilder(bool negSymbol)
            {
                this.NegSymbol = negSymbol;
            }

            public override FSharpFunc<AST.numToken, Tuple<string, string, bool, int, bool>> Invoke(Tuple<string, string, bool, int, bool> state)
            {
                return new NumericFormatter.FractionPartFormatter(this.NegSymbol, state.Item1, state.Item2, state.Item3, state.Item4, state.Item5);
            }
        }

        /// <summary>
        /// Two-argument fold function for outputNullFormat. The OptimizedClosures base lets Fold
        /// call Invoke with the running output and token together, and the token's text from
        /// outputNullToken is joined through a decoded composite format string.
        /// </summary>
        [Serializable()]
        internal class NullTokenFormatter : OptimizedClosures.FSharpFunc<string, AST.numToken, string>
        {
            internal NullTokenFormatter()
            {
            }

            public override string Invoke(string output, AST.numToken item)
            {
                return String.Format(StringDecoder.Decode("ᓤᒙᓦᓤᒚᓦ"), output, NumericFormatter.outputNullToken(item));
            }
        }
    }
}
