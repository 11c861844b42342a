/*
 * Formats a numeric input string according to a parsed numeric picture clause, given as a list of
 * numToken values. outputNumber first folds the picture through SplitFolder and SplitStep to split
 * it at the radix token, count the digit placeholders on each side, choose the radix-omit rule and
 * note whether a sign indicator is present. It then scales and rounds the input through
 * convertAndRoundInput, using the exponent, percent or plain rounding path. The integer digits are
 * reversed and consumed by a right-to-left fold of BeforeRadixStep, whose outputs are prepended,
 * while the fraction digits are consumed left to right by AfterRadixStep and appended.
 * outputNullFormat renders a picture that has no value by joining the outputNullToken text of
 * every token.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
namespace Mirilix.Core.XFA.PictureClause
{
    public static partial class NumericFormatter
    {
        /// <summary>处理数字token的输出值</summary>
        public static Tuple<String, String, Boolean> outputNumToken<a, b>(String noNumOut, String input, a negative, b exponent, Boolean negSymbol)
        {
            // Handles one digit placeholder. It takes one character from the front of the
            // remaining input and returns the remaining input, the text for this token and a digit
            // flag. When the input is used up the placeholder prints noNumOut instead. The flag is
            // then true only when that filler is "0", so a 9 placeholder still counts as having
            // shown a digit.
            if (input.Length == 0)
            {
                if (String.Equals(noNumOut, "0"))
                {
                    return new Tuple<string, string, bool>(input, noNumOut, true);
                }
                else
                {
                    return new Tuple<string, string, bool>(input, noNumOut, false);
                }
            }
            else
            {
                String digit = HelperOperations.getDigit(input);
                // Exactly one character is always removed from the input here, whatever getDigit
                // returns for it.
                String rest = input.Substring(1);
                // A remainder of exactly "-" means this is the last digit and that the reversed
                // integer string ends in a minus sign. The sign is taken along with this digit, so
                // it is never left over as unconsumed input. For example, "-12" reversed is "21-":
                // the first call yields "2" and leaves "1-", the second leaves "" and yields "-1",
                // and prepending gives "-12".
                if (rest.Length == 1 && rest.StartsWith("-"))
                {
                    // When the picture has its own negative indicator (negSymbol), the minus is
                    // dropped because that token prints the sign. Otherwise the minus is printed
                    // just before the digit. Both branches report false as the digit flag.
                    if (negSymbol == false)
                    {
                        return new Tuple<string, string, bool>(rest.Substring(1), "-" + digit, false);
                    }
                    else
                    {
                        return new Tuple<string, string, bool>(rest.Substring(1), digit, false);
                    }
                }
                else
                {
                    // Normal case: one digit is consumed and reported, and the rest of the input
                    // moves on to the next token.
                    return new Tuple<string, string, bool>(rest, digit, true);
                }
            }
        }

        /// <summary>根据token类型处理不同的数字token。</summary>
        public static Tuple<String, String, Boolean> outputFormatNumToken(AST.numToken nt, String input, Boolean negative,int exponent, Boolean negSymbol)
        {
            // Every case returns (input, output, digit flag). Only the digit placeholders consume
            // input. Every other token passes the input through untouched and reports false, so it
            // never sets the fold's containsDigits on its own.
            switch (nt.Tag)
            {
                // The digit placeholders differ only in what they print once no digits remain: 8
                // and z print nothing, 9 prints "0" and Z prints one space.
                case AST.numToken.Tags.NUM_8: {return outputNumToken<Boolean, int>("", input, negative, exponent, negSymbol);};
                case AST.numToken.Tags.NUM_9: {return outputNumToken<Boolean, int>("0", input, negative, exponent, negSymbol);};
                case AST.numToken.Tags.NUM_z: {return outputNumToken<Boolean, int>("", input, negative, exponent, negSymbol);};
                case AST.numToken.Tags.NUM_Z: { return outputNumToken<Boolean, int>(" ", input, negative, exponent, negSymbol); };
                // The sign tokens print their symbol only when the value is negative. For a
                // non-negative value, the leading forms print blanks of the same width so columns
                // stay aligned. The trailing forms print nothing, except the closing parenthesis,
                // which pads with one space.
                case AST.numToken.Tags.NUM_NEGSIGN_LEADING: 
                    {
                        if (negative)
                        {
                            return new Tuple<string, string, bool>(input, "-", false);
                        }
                        else
                        {
                            return new Tuple<string, string, bool>(input, " " , false);
                        }
                    }
                case AST.numToken.Tags.NUM_NEGSIGN_TRAILING:
                    {
                        if (negative)
                        {
                            return new Tuple<string, string, bool>(input, "-", false);
                        }
                        else
                        {
                            return new Tuple<string, string, bool>(input, "" , false);
                        }
                    }
                case AST.numToken.Tags.NUM_E: 
                    {
                        // The exponent always carries a sign: 3 gives "E+3", and -2 gives "E-2"
                        // because int.ToString already includes the minus.
                        if (exponent >= 0)
                        {
                            return new Tuple<string, string, bool>(input, "E+" + exponent.ToString() , false);
                        }
                        else
                        {
                            return new Tuple<string, string, bool>(input, "E" + exponent.ToString(), false);
                        }
                    }
                // Both dollar positions print "$" whether or not the value is negative.
                case AST.numToken.Tags.NUM_DOLLAR_LEADING:
                    {
                        return new Tuple<string, string, bool>(input, "$", false);
                    }
                
                case AST.numToken.Tags.NUM_DOLLAR_TRAILING:
                    {
                        return new Tuple<string, string, bool>(input, "$", false);
                    }
                case AST.numToken.Tags.NUM_CR_LEADING:
                    {
                        if (negative)
                        {
                            return new Tuple<string, string, bool>(input, "CR", false);
                        }
                        else
                        {
                            return new Tuple<string, string, bool>(input, "  " , false);
                        }
                    }
                case AST.numToken.Tags.NUM_CR_TRAIING: 
                    {
                        if (negative)
                        {
                            return new Tuple<string, string, bool>(input, "CR", false);
                        }
                        else
                        {
                            return new Tuple<string, string, bool>(input, "" , false);
                        }
                    }
                case AST.numToken.Tags.NUM_DB_LEADING: 
                    {
                        if (negative)
                        {
                            return new Tuple<string, string, bool>(input, "DB", false);
                        }
                        else
                        {
                            return new Tuple<string, string, bool>(input, "  " , false);
                        }
                    }
                case AST.numToken.Tags.NUM_DB_TRAILING: 
                    {
                        if (negative)
                        {
                            return new Tuple<string, string, bool>(input, "DB", false);
                        }
                        else
                        {
                            return new Tuple<string, string, bool>(input, "" , false);
                        }
                    }
                case AST.numToken.Tags.NUM_PARENTHESES_LEADING: 
                    {
                        if (negative)
                        {
                            return new Tuple<string, string, bool>(input, "(", false);
                        }
                        else
                        {
                            return new Tuple<string, string, bool>(input, " ", false);
                        }
                    }
                case AST.numToken.Tags.NUM_PARENTHESES_TRAILING:
                    {
                        if (negative)
                        {
                            return new Tuple<string, string, bool>(input, ")", false);
                        }
                        else
                        {
                            return new Tuple<string, string, bool>(input, " ", false);
                        }
                    }
                // splitAndObservePC removes NUM_Period, NUM_V and NUM_v from both of its lists, so
                // these three cases are reached only when a token list did not come through that
                // split.
                case AST.numToken.Tags.NUM_Period: 
                    {
                        throw new FormatException();
                    }
                case AST.numToken.Tags.NUM_V:
                    {
                        throw new FormatException();
                    }
                case AST.numToken.Tags.NUM_v: 
                    {
                        throw new FormatException();
                    }
                case AST.numToken.Tags.NUM_COMMA: 
                    {
                        // A comma prints only while integer digits remain to its left. In the
                        // right-to-left integer fold, an empty input means none remain. For
                        // picture z,zz9 and input "12", the tokens 9, z, z, comma, z print "2",
                        // "1", "", "" and "", giving "12" rather than ",12".
                        if (input.Length == 0)
                        {
                            return new Tuple<string, string, bool>(input, "", false);
                        }
                        else
                        {
                            return new Tuple<string, string, bool>(input, ",", false);
                        }
                    }
                case AST.numToken.Tags.NUM_PERCENT: 
                    {
                        return new Tuple<string, string, bool>(input, "%", false);
                    }
                case AST.numToken.Tags.NUM_COMMON_TOKEN:
                    {
                        // The common token's text comes from
                        // TextFormatter.outputFormatCommonToken, and the input is passed on
                        // unchanged.
                        AST.numToken.NUM_COMMON_TOKEN c_ = (AST.numToken.NUM_COMMON_TOKEN)nt;
                        AST.commonToken common = c_.item;
                        return new Tuple<string, string, bool>(input, TextFormatter.outputFormatCommonToken<String>(common, input), false);
                    }
                default:
                    {
                        // Any other tag is handled exactly like an 8 placeholder: it consumes a
                        // digit if there is one and prints nothing otherwise.
                        return outputNumToken<Boolean, int>("", input, negative, exponent, negSymbol);
                    }
            }
        }

        /// <summary>根据图片子句中小数点后数字占位符的个数对数据进行舍入。</summary>
        public static String roundNum<a>(a npc, String input, int digitsAfterRadix)
        {
            // Empty input returns "" without parsing. Parsing and printing both use
            // LocaleInfo.EN_US_NUMFORMAT, so the string that comes back follows the same number
            // format it was read with.
            if(string.Equals(input,"")){
                return "";
            }else{
                double result = double.Parse(input, LocaleInfo.EN_US_NUMFORMAT);
                // With no fraction placeholders the value is rounded to an integer.
                // Math.Round(double, int) rounds halves to the even neighbour, so "2.5" gives "2"
                // and "3.5" gives "4".
                if (digitsAfterRadix == 0)
                {
                    return Math.Round(result, digitsAfterRadix).ToString(LocaleInfo.EN_US_NUMFORMAT);
                }
                else
                {
                    // An input ending in "0", such as "1.50", is returned as written when it has
                    // no more fraction digits than digitsAfterRadix.
                    if (result - Math.Floor(result) == 0 || (input.EndsWith("0") && input.Length - input.IndexOf('.') - 1 <= digitsAfterRadix))
                    {
                        // Integer values such as "3" or "3.0" also come back exactly as written,
                        // trailing zeros included.
                        return input;
                    }
                    else
                    {
                        // Otherwise the value is rounded and reprinted, so "1.256" with 2 gives
                        // "1.26". Printing a double drops trailing zeros, so "1.2001" with 2 gives
                        // "1.2", not "1.20".
                        return Math.Round(result, digitsAfterRadix).ToString(LocaleInfo.EN_US_NUMFORMAT);
                    }
                }
            }
        }

        /// <summary>指数传递处理</summary>
        public static Tuple<String, int> convertExponent<a>(a npc, String input, int inRadixIndex, int pcRadixIndex, int pcFractionalDigits)
        {
            // The shift is the input's integer-digit count minus the picture's. The value is
            // divided by 10 to that power and rounded to the picture's fraction width. For
            // example, "12345.6" with 5 input digits, 1 picture digit and 3 fraction places gives
            // a shift of 4 and 1.23456, which returns ("1.235", 4).
            int newExponent = inRadixIndex - pcRadixIndex;
            double result = Math.Round(double.Parse(input, LocaleInfo.EN_US_NUMFORMAT) / Math.Pow(10.0, (double)newExponent), pcFractionalDigits);
            return new Tuple<string, int>(result.ToString(LocaleInfo.EN_US_NUMFORMAT), newExponent);
        }

        /// <summary>百分比传递处理</summary>
        public static Tuple<String, int> convertPercent<a>(a npc, String input, int pcFractionalDigits)
        {
            // Scales the value to a percentage and rounds it to the picture's fraction width; the
            // exponent is always 0. For example, "0.125" with 1 fraction place gives "12.5".
            double result = Math.Round(double.Parse(input, LocaleInfo.EN_US_NUMFORMAT) * (100), pcFractionalDigits);
            return new Tuple<string, int>(result.ToString(LocaleInfo.EN_US_NUMFORMAT), 0);
        }
        
        /// <summary>数据传递处理，输出：整数部分，小数部分，指数</summary>
        public static Tuple<String, String, int> convertAndRoundInput(FSharpList<AST.numToken> npc, String input, int pcBefore, int pcAfter, int inBefore, int inAfter, Boolean pcExists, Boolean inExists)
        {
            // The exponent test comes first, so a picture that holds both E and % follows only the
            // exponent path.
            if (ListModule.Exists<AST.numToken>(new NumericFormatter.IsExponentToken(), npc))
            {
                // Chooses how many picture digits count as the integer part. Without a radix in
                // the picture, every digit placeholder counts. With a radix, only those before it
                // count, so pcBefore 0 gives 0.
                int pcDigitsNum;
                if (pcExists == false)
                {
                    pcDigitsNum = pcBefore + pcAfter;
                }
                else if (pcBefore == 0)
                {
                    pcDigitsNum = 0;
                }
                else
                {
                    pcDigitsNum = pcBefore;
                }
                int inDigitsNum;
                // The input's integer-digit count is chosen the same way, with inExists playing
                // the part of pcExists.
                if (inExists == false)
                {
                    inDigitsNum = inBefore + inAfter;
                }else if(inBefore == 0){
                        inDigitsNum = 0;
                }
                else
                {
                    inDigitsNum = inBefore;
                }
                // pcAfter is passed as the rounding width, so the mantissa keeps as many fraction
                // digits as the picture has after the radix.
                Tuple<String, int> result = convertExponent(npc, input, inDigitsNum, pcDigitsNum, pcAfter);
                int exponent = result.Item2;
                String exponentInput = result.Item1;
                // The scaled string is split at its first '.'; when there is no '.', the fraction
                // is empty. For example, "1.235" becomes ("1", "235", 4).
                int exponentRadixIndex = exponentInput.IndexOf('.');
                if (exponentRadixIndex > -1)
                {
                    return new Tuple<string, string, int>(exponentInput.Substring(0, exponentRadixIndex), exponentInput.Substring(exponentRadixIndex + 1), exponent);
                }
                else
                {
                    return new Tuple<string, string, int>(exponentInput, String.Empty, exponent);
                }
            }else if(ListModule.Exists<AST.numToken>(new NumericFormatter.IsPercentToken(), npc)){
                // The percent path returns the ×100 value with exponent 0, split into integer and
                // fraction text the same way.
                Tuple<String, int> result = convertPercent(npc, input, pcAfter);
                int exponent = result.Item2;
                String percentInput = result.Item1;
                int percentRadixIndex = percentInput.IndexOf('.');
                if (percentRadixIndex > -1)
                {
                    return new Tuple<string, string, int>(percentInput.Substring(0, percentRadixIndex), percentInput.Substring(percentRadixIndex + 1), exponent);
                }
                else
                {
                    return new Tuple<string, string, int>(percentInput, String.Empty, exponent);
                }
            }else
            {
                // Plain path: the input is rounded to the picture's fraction width and the
                // exponent is 0. For example, "3.14159" with pcAfter 2 gives ("3", "14", 0).
                String rStr = roundNum(npc, input, pcAfter);
                int radixIndex = rStr.IndexOf('.');
                if (radixIndex > -1)
                {
                    return new Tuple<string, string, int>(rStr.Substring(0, radixIndex), rStr.Substring(radixIndex + 1), 0);
                }
                else
                {
                    return new Tuple<string, string, int>(rStr, String.Empty, 0);
                }
            }
        }

        /// <summary>represents the type of the radix omit rule</summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public sealed class radixOmitType : IEquatable<NumericFormatter.radixOmitType>, IComparable, IComparable<NumericFormatter.radixOmitType>, IStructuralEquatable, IStructuralComparable
        {
            /// <summary>
            /// Tag 0 is OMIT_ALWAYS, 1 is OMIT_PERMITTED and 2 is OMIT_NEVER. Equality, hashing and
            /// ordering all look only at this tag.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly NumericFormatter.radixOmitType _unique_OMIT_ALWAYS = new NumericFormatter.radixOmitType(0);
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly NumericFormatter.radixOmitType _unique_OMIT_PERMITTED = new NumericFormatter.radixOmitType(1);
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly NumericFormatter.radixOmitType _unique_OMIT_NEVER = new NumericFormatter.radixOmitType(2);
            [DebuggerNonUserCode]
            internal radixOmitType(int _tag)
            {
                this._tag = _tag;
            }
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static NumericFormatter.radixOmitType OMIT_ALWAYS
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
                get
                {
                    return NumericFormatter.radixOmitType._unique_OMIT_ALWAYS;
                }
            }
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
            public static NumericFormatter.radixOmitType OMIT_PERMITTED
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
                get
                {
                    return NumericFormatter.radixOmitType._unique_OMIT_PERMITTED;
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
            public static NumericFormatter.radixOmitType OMIT_NEVER
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
                get
                {
                    return NumericFormatter.radixOmitType._unique_OMIT_NEVER;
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
                    return this._tag;
                }
            }
            [SpecialName, DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                // The debugger display and ToString both format through F# printf %A, which prints
                // the case name.
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<NumericFormatter.radixOmitType, string>>(new PrintfFormat<FSharpFunc<NumericFormatter.radixOmitType, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<NumericFormatter.radixOmitType, string>>(new PrintfFormat<FSharpFunc<NumericFormatter.radixOmitType, string>, Unit, string, string, NumericFormatter.radixOmitType>("%+A")).Invoke(this);
            }
            /// <summary>
            /// Orders values by tag, so OMIT_ALWAYS &lt; OMIT_PERMITTED &lt; OMIT_NEVER. The result
            /// is the tag difference (NEVER compared with ALWAYS gives 2), and any value is greater
            /// than null.
            /// </summary>
            public int CompareTo(NumericFormatter.radixOmitType obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int tag = this._tag;
                        int tag2 = obj._tag;
                        if (tag == tag2)
                        {
                            return 0;
                        }
                        return tag - tag2;
                    }
                    return 1;
                }
                if (obj == null)
                {
                    return 0;
                }
                return -1;
            }
            public int CompareTo(object obj)
            {
                // The explicit cast throws InvalidCastException for an object of another type. A
                // null argument reaches the typed overload and yields 1.
                return this.CompareTo((NumericFormatter.radixOmitType)obj);
            }
            public int CompareTo(object obj, IComparer comp)
            {
                // Uses the same tag ordering as the typed CompareTo.
                NumericFormatter.radixOmitType other = (NumericFormatter.radixOmitType)obj;
                if (this != null)
                {
                    if ((NumericFormatter.radixOmitType)obj != null)
                    {
                        int tag = this._tag;
                        int tag2 = other._tag;
                        if (tag == tag2)
                        {
                            return 0;
                        }
                        return tag - tag2;
                    }
                    return 1;
                }
                if ((NumericFormatter.radixOmitType)obj == null)
                {
                    return 0;
                }
                return -1;
            }
            public int GetHashCode(IEqualityComparer comp)
            {
                // The hash is the tag itself, which matches Equals comparing tags.
                if (this != null)
                {
                    return this._tag;
                }
                return 0;
            }
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            public bool Equals(object obj, IEqualityComparer comp)
            {
                // Returns true only for another radixOmitType with the same tag; an object of
                // another type gives false rather than throwing.
                if (this != null)
                {
                    NumericFormatter.radixOmitType radixOmitType = obj as NumericFormatter.radixOmitType;
                    if (radixOmitType != null)
                    {
                        int tag = this._tag;
                        int tag2 = radixOmitType._tag;
                        return tag == tag2;
                    }
                    return false;
                }
                return obj == null;
            }
            public bool Equals(NumericFormatter.radixOmitType obj)
            {
                if (this != null)
                {
                    return obj != null && this._tag == obj._tag;
                }
                return obj == null;
            }
            public sealed override bool Equals(object obj)
            {
                // False for null and for objects of other types; otherwise compares tags through
                // the typed Equals.
                NumericFormatter.radixOmitType radixOmitType = obj as NumericFormatter.radixOmitType;
                return radixOmitType != null && this.Equals(radixOmitType);
            }
        }
        /// <summary>
        /// A predicate for ListModule.Exists in convertAndRoundInput. It is true for a token
        /// structurally equal to the NUM_E case.
        /// </summary>
        [Serializable]
        internal sealed class IsExponentToken : FSharpFunc<AST.numToken, bool>
        {
            [DebuggerNonUserCode]
            internal IsExponentToken()
            {
            }
            public override bool Invoke(AST.numToken elem)
            {
                return elem.Equals(AST.numToken.NUM_E, LanguagePrimitives.GenericEqualityComparer);
            }
        }
        /// <summary>
        /// A predicate for ListModule.Exists that picks the percent path in convertAndRoundInput
        /// when a token equals NUM_PERCENT.
        /// </summary>
        [Serializable]
        internal sealed class IsPercentToken : FSharpFunc<AST.numToken, bool>
        {
            [DebuggerNonUserCode]
            internal IsPercentToken()
            {
            }
            public override bool Invoke(AST.numToken elem)
            {
                return elem.Equals(AST.numToken.NUM_PERCENT, LanguagePrimitives.GenericEqualityComparer);
            }
        }
        
        /// <summary>
        /// One step of the fold in splitAndObservePC. The fields hold the state before the current
        /// token, and Invoke returns the next state tuple in the same field order. Tokens are
        /// consed onto the lists, so both lists end up in reverse picture order.
        /// </summary>
        [Serializable]
        internal sealed class SplitStep : FSharpFunc<AST.numToken, Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>>
        {
            public FSharpList<AST.numToken> before;
            public int beforeCount;
            public FSharpList<AST.numToken> after;
            public int afterCount;
            public bool exists;
            public NumericFormatter.radixOmitType omitRadixRule;
            public bool negSymbol;
            [DebuggerNonUserCode]
            internal SplitStep(FSharpList<AST.numToken> before, int beforeCount, FSharpList<AST.numToken> after, int afterCount, bool exists, NumericFormatter.radixOmitType omitRadixRule, bool negSymbol)
            {
                this.before = before;
                this.beforeCount = beforeCount;
                this.after = after;
                this.afterCount = afterCount;
                this.exists = exists;
                this.omitRadixRule = omitRadixRule;
                this.negSymbol = negSymbol;
            }
            public override Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool> Invoke(AST.numToken item)
            {
                // A period or V marks the radix as seen and is left out of both lists, keeping the
                // rule as it is. A second radix token just sets exists again, so later tokens keep
                // going into the after list.
                if (item.Equals(AST.numToken.NUM_Period, LanguagePrimitives.GenericEqualityComparer) || item.Equals(AST.numToken.NUM_V, LanguagePrimitives.GenericEqualityComparer))
                {
                    return new Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>(this.before, this.beforeCount, this.after, this.afterCount, true, this.omitRadixRule, this.negSymbol);
                }
                if (item.Equals(AST.numToken.NUM_v, LanguagePrimitives.GenericEqualityComparer))
                {
                    // v also marks the radix but forces OMIT_ALWAYS. No later step of the split
                    // changes OMIT_ALWAYS back to another rule.
                    return new Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>(this.before, this.beforeCount, this.after, this.afterCount, true, NumericFormatter.radixOmitType.OMIT_ALWAYS, this.negSymbol);
                }
                if (this.exists)
                {
                    // After the radix, a negative indicator is kept in the list so it still
                    // prints, and it sets negSymbol without counting as a digit.
                    if (NumericFormatter.isNegativeIndicator(item))
                    {
                        return new Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>(this.before, this.beforeCount, FSharpList<AST.numToken>.Cons(item, this.after), this.afterCount, this.exists, this.omitRadixRule, true);
                    }
                    else if (item.Equals(AST.numToken.NUM_Z, LanguagePrimitives.GenericEqualityComparer) || item.Equals(AST.numToken.NUM_9, LanguagePrimitives.GenericEqualityComparer))
                    {
                        // A Z or 9 after the radix counts as a digit and switches the rule to
                        // OMIT_NEVER, unless v has already fixed OMIT_ALWAYS. So "zz9.99" ends
                        // OMIT_NEVER, while "zz9.zz" stays OMIT_PERMITTED.
                        if (this.omitRadixRule.Equals(NumericFormatter.radixOmitType.OMIT_ALWAYS, LanguagePrimitives.GenericEqualityComparer))
                        {
                            return new Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>(this.before, this.beforeCount, FSharpList<AST.numToken>.Cons(item, this.after), this.afterCount + 1, this.exists, this.omitRadixRule, this.negSymbol);
                        }
                        return new Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>(this.before, this.beforeCount, FSharpList<AST.numToken>.Cons(item, this.after), this.afterCount + 1, this.exists, NumericFormatter.radixOmitType.OMIT_NEVER, this.negSymbol);
                    }
                    else
                    {
                        if (item.Equals(AST.numToken.NUM_z, LanguagePrimitives.GenericEqualityComparer) || item.Equals(AST.numToken.NUM_8, LanguagePrimitives.GenericEqualityComparer))
                        {
                            // z and 8 after the radix count as digits but leave the rule
                            // unchanged.
                            return new Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>(this.before, this.beforeCount, FSharpList<AST.numToken>.Cons(item, this.after), this.afterCount + 1, this.exists, this.omitRadixRule, this.negSymbol);
                        }
                        // Any other token after the radix is kept for printing without being
                        // counted.
                        return new Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>(this.before, this.beforeCount, FSharpList<AST.numToken>.Cons(item, this.after), this.afterCount, this.exists, this.omitRadixRule, this.negSymbol);
                    }
                }
                else
                {
                    // Before the radix, a negative indicator is handled the same way: it is kept,
                    // not counted, and sets negSymbol.
                    if (NumericFormatter.isNegativeIndicator(item))
                    {
                        return new Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>(FSharpList<AST.numToken>.Cons(item, this.before), this.beforeCount, this.after, this.afterCount, this.exists, this.omitRadixRule, true);
                    }
                    if (!item.Equals(AST.numToken.NUM_Z, LanguagePrimitives.GenericEqualityComparer) && !item.Equals(AST.numToken.NUM_9, LanguagePrimitives.GenericEqualityComparer) && !item.Equals(AST.numToken.NUM_z, LanguagePrimitives.GenericEqualityComparer) && !item.Equals(AST.numToken.NUM_8, LanguagePrimitives.GenericEqualityComparer))
                    {
                        // Non-digit tokens before the radix, such as $ or a comma, are kept but
                        // not counted; the four digit placeholders are counted below.
                        return new Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>(FSharpList<AST.numToken>.Cons(item, this.before), this.beforeCount, this.after, this.afterCount, this.exists, this.omitRadixRule, this.negSymbol);
                    }
                    return new Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>(FSharpList<AST.numToken>.Cons(item, this.before), this.beforeCount + 1, this.after, this.afterCount, this.exists, this.omitRadixRule, this.negSymbol);
                }
            }
        }
        /// <summary>
        /// The curried folder for splitAndObservePC. ListModule.Fold applies it to the current
        /// state and then applies the returned SplitStep to the token. It holds no state, so one
        /// instance serves the whole fold.
        /// </summary>
        [Serializable]
        internal sealed class SplitFolder : FSharpFunc<Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>, FSharpFunc<AST.numToken, Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>>>
        {
            [DebuggerNonUserCode]
            internal SplitFolder()
            {
            }
            public override FSharpFunc<AST.numToken, Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>> Invoke(Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool> tupledArg)
            {
                FSharpList<AST.numToken> before = tupledArg.Item1;
                int beforeCount = tupledArg.Item2;
                FSharpList<AST.numToken> after = tupledArg.Item3;
                int afterCount = tupledArg.Item4;
                bool exists = tupledArg.Item5;
                NumericFormatter.radixOmitType omitRadixRule = tupledArg.Item6;
                bool negSymbol = tupledArg.Item7;
                return new NumericFormatter.SplitStep(before, beforeCount, after, afterCount, exists, omitRadixRule, negSymbol);
            }
        }
        /// <summary>
        /// One step of the integer-part fold. stateInput holds the integer digits still unconsumed,
        /// in reversed order, and negSymbol comes from the picture split.
        /// </summary>
        [Serializable]
        internal sealed class BeforeRadixStep : FSharpFunc<AST.numToken, Tuple<String, String, Boolean, int, bool>>
        {
            public bool negSymbol;
            public String stateInput;
            public String stateOutput;
            public bool isNegative;
            public int exponent;
            public bool containsDigits;
            [DebuggerNonUserCode]
            internal BeforeRadixStep(bool negSymbol, String stateInput, String stateOutput, bool isNegative, int exponent, bool containsDigits)
            {
                this.negSymbol = negSymbol;
                this.stateInput = stateInput;
                this.stateOutput = stateOutput;
                this.isNegative = isNegative;
                this.exponent = exponent;
                this.containsDigits = containsDigits;
            }
            public override Tuple<string, string, bool, int, bool> Invoke(AST.numToken item)
            {
                // isNegative and exponent pass through every step unchanged. Only the remaining
                // input, the output and containsDigits change.
                Tuple<String ,String ,Boolean> t1 = NumericFormatter.outputFormatNumToken(item, this.stateInput, isNegative,exponent, negSymbol);
                String output = t1.Item2;
                String input = t1.Item1;
                bool r = t1.Item3;
                // containsDigits is sticky: once any token has reported a digit it stays true, and
                // until then it takes this token's flag.
                if (this.containsDigits)
                {
                    // "{1}{0}" puts this token's text in front of the text so far, because the
                    // before list is walked from the rightmost picture token. For example, tokens
                    // 9, 9 over reversed "21" print "2" then "1", building "12".
                    return new Tuple<string, string, bool, int, bool>(input, string.Format("{1}{0}", this.stateOutput,output), this.isNegative, this.exponent, this.containsDigits);
                }
                return new Tuple<string, string, bool, int, bool>(input, string.Format("{1}{0}", this.stateOutput, output), this.isNegative, this.exponent, r);
            }
        }
        
        /// <summary>
        /// The curried folder for the integer fold. It captures negSymbol, which is not part of the
        /// fold tuple, and builds a BeforeRadixStep for each state. The tuple is (remaining input,
        /// output, isNegative, exponent, containsDigits).
        /// </summary>
        [Serializable]
        internal sealed class BeforeRadixFolder : FSharpFunc<Tuple<String, String, bool, int ,bool>, FSharpFunc<AST.numToken, Tuple<String, String, bool, int ,bool>>>
        {
            public bool negSymbol;
            [DebuggerNonUserCode]
            internal BeforeRadixFolder(bool negSymbol)
            {
                this.negSymbol = negSymbol;
            }
            public override FSharpFunc<AST.numToken, Tuple<String, String, bool, int, bool>> Invoke(Tuple<String, String, bool, int, bool> tupledArg)
            {
                String stateInput = tupledArg.Item1;
                String stateOutput = tupledArg.Item2;
                bool isNegative = tupledArg.Item3;
                int exponent = tupledArg.Item4;
                bool containDigits = tupledArg.Item5;
                return new NumericFormatter.BeforeRadixStep(negSymbol, stateInput, stateOutput, isNegative,exponent,containDigits);
            }

        }
        /// <summary>
        /// One step of the fraction fold. It keeps the same tuple as the integer fold but delegates
        /// to outputFormatAfterRadix, and it walks the fraction tokens in picture order.
        /// </summary>
        [Serializable]
        internal sealed class AfterRadixStep : FSharpFunc<AST.numToken, Tuple<String, String, bool, int, bool>>
        {
            public bool negSymbol;
            public String stateInput;
            public String stateOutput;
            public bool isNegative;
            public int exponent;
            public bool containsDigits;
            [DebuggerNonUserCode]
            internal AfterRadixStep(bool negSymbol, String stateInput, String stateOutput, bool isNegative, int exponent, bool containsDigits)
            {
                this.negSymbol = negSymbol;
                this.stateInput = stateInput;
                this.stateOutput = stateOutput;
                this.isNegative = isNegative;
                this.exponent = exponent;
                this.containsDigits = containsDigits;
            }
            public override Tuple<string, string, bool, int, bool> Invoke(AST.numToken item)
            {
                Tuple<String, String, Boolean> t1 = NumericFormatter.outputFormatAfterRadix(item, this.stateInput, isNegative, exponent, negSymbol);
                String output = t1.Item2;
                String input = t1.Item1;
                bool r = t1.Item3;
                if (this.containsDigits)
                {
                    // "{0}{1}" appends this token's text, so fraction output grows left to right.
                    return new Tuple<string, string, bool, int, bool>(input, string.Format("{0}{1}", this.stateOutput, output), this.isNegative, this.exponent, this.containsDigits);
                }
                return new Tuple<string, string, bool, int, bool>(input, string.Format("{0}{1}", this.stateOutput, output), this.isNegative, this.exponent, r);
            }
        }
        /// <summary>
        /// The curried folder for the fraction fold. It captures negSymbol and builds an
        /// AfterRadixStep for each state.
        /// </summary>
        [Serializable]
        internal sealed class AfterRadixFolder : FSharpFunc<Tuple<String, String, bool, int, bool>, FSharpFunc<AST.numToken, Tuple<String, String, bool, int, bool>>>
        {
            public bool negSymbol;
            [DebuggerNonUserCode]
            internal AfterRadixFolder(bool negSymbol)
            {
                this.negSymbol = negSymbol;
            }
            public override FSharpFunc<AST.numToken, Tuple<String, String, bool, int, bool>> Invoke(Tuple<String, String, bool, int, bool> tupledArg)
            {
                String stateInput = tupledArg.Item1;
                String stateOutput = tupledArg.Item2;
                bool isNegative = tupledArg.Item3;
                int exponent = tupledArg.Item4;
                bool containsDigits = tupledArg.Item5;
                return new NumericFormatter.AfterRadixStep(negSymbol, stateInput, stateOutput, isNegative, exponent, containsDigits);
            }
        }
        /// <summary>
        /// The two-argument OptimizedClosures form lets Fold pass the accumulator and the token in
        /// one call. Each token's null-value text is appended to the string so far.
        /// </summary>
        [Serializable]
        internal sealed class NullTokenFolder : OptimizedClosures.FSharpFunc<String, AST.numToken, String>
        {
            [DebuggerNonUserCode]
            internal NullTokenFolder()
            {
            }
            public override string Invoke(string @out, AST.numToken item)
            {
                return String.Format("{0}{1}",@out,NumericFormatter.outputNullToken(item)) ;
            }
        }
        /// <summary>判断token是否为负数label</summary>
        public static Boolean isNegativeIndicator(AST.numToken pToken)
        {
            // Exactly eight tags count as sign indicators: leading and trailing minus, CR, DB and
            // parentheses. Every other token, including $ and %, gives false. The split uses this
            // to set negSymbol.
            switch (pToken.Tag) {
                case AST.numToken.Tags.NUM_NEGSIGN_LEADING: {return true;};
                case AST.numToken.Tags.NUM_NEGSIGN_TRAILING: { return true; };
                case AST.numToken.Tags.NUM_DB_LEADING: { return true; };
                case AST.numToken.Tags.NUM_DB_TRAILING: { return true; };
                case AST.numToken.Tags.NUM_CR_LEADING: { return true; };
                case AST.numToken.Tags.NUM_CR_TRAIING: { return true; };
                case AST.numToken.Tags.NUM_PARENTHESES_LEADING: { return true; };
                case AST.numToken.Tags.NUM_PARENTHESES_TRAILING: { return true; };
                default: { return false; };
            }
        }

        /// <summary>切割图片子句定界符前后数据，并输出小数点出现情况、其后占位符的个数情况、负数label存在情况</summary>
        public static Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, Boolean, NumericFormatter.radixOmitType, Boolean> splitAndObservePC(FSharpList<AST.numToken> npc)
        {
            // The fold starts from empty lists, zero counts, no radix, OMIT_PERMITTED and no sign
            // indicator. For example, "$z9.99" gives before [9, z, $] with count 2, after [9, 9]
            // with count 2, exists true and OMIT_NEVER.
            return ListModule.Fold<AST.numToken, Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>>(new NumericFormatter.SplitFolder(), new Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, bool, NumericFormatter.radixOmitType, bool>(FSharpList<AST.numToken>.Empty, 0, FSharpList<AST.numToken>.Empty, 0, false, NumericFormatter.radixOmitType.OMIT_PERMITTED, false), npc);
        }

        /// <summary>替换函数，将小数点的位置替换为前后两个token（可为空）</summary>
        public static String outputNumber(FSharpList<AST.numToken> npc, String input, Boolean isZeroClause){
            Tuple<FSharpList<AST.numToken>, int, FSharpList<AST.numToken>, int, Boolean, NumericFormatter.radixOmitType, Boolean> split = NumericFormatter.splitAndObservePC(npc);
            Boolean exists = split.Item5;
            FSharpList<AST.numToken> before = split.Item1;
            FSharpList<AST.numToken> after = split.Item3;
            NumericFormatter.radixOmitType omitRadixRule = split.Item6;
            int beforeCount = split.Item2;
            int afterCount = split.Item4;
            Boolean negSymbol = split.Item7;
            // splitAndObserveInput gives the input's integer text, its fraction text and a flag,
            // which is passed on as inExists.
            Tuple<String, String, Boolean> s = NumericFormatter.splitAndObserveInput(input);
            bool containsNumber = s.Item3;
            String beforeNumString = s.Item1;
            String afterNumString = s.Item2;
            // The sign and leading zeros are stripped from the integer part, so "-007" counts as 1
            // digit when computing the exponent shift.
            Tuple<String, String, int> t = NumericFormatter.convertAndRoundInput(npc, input, beforeCount, afterCount, beforeNumString.TrimStart("-0".ToCharArray()).Length, afterNumString.Length, exists, containsNumber);
            int exponent = t.Item3;
            String beforeInput = t.Item1;
            String afterInput = t.Item2;
            Tuple<String, bool> tn;
            // The sign is read from the already rounded integer part. The "-" stays in beforeNum,
            // so outputNumToken consumes it together with the top digit.
            if (beforeInput.StartsWith("-"))
            {
                tn = new Tuple<string, bool>(beforeInput, true);
            }
            else
            {
                tn = new Tuple<string, bool>(beforeInput, false);
            }
            Tuple<String, Boolean> isNegative = tn;
            String beforeNum =  isNegative.Item1;
            Boolean negState = isNegative.Item2;
            // The integer digits are reversed because the before list is walked from its rightmost
            // token, so the least significant digit meets the rightmost placeholder. For example,
            // "zz9" with "5" prints "5", "" and "", giving "5".
            Tuple<String, String, Boolean, int, bool> state = ListModule.Fold<AST.numToken, Tuple<String, String, Boolean, int, bool>>(new NumericFormatter.BeforeRadixFolder(negSymbol), new Tuple<String, String, Boolean, int, bool>(new String(ArrayModule.Reverse(beforeNum.ToCharArray())), String.Empty, negState, exponent, false), before);
            String output = state.Item2;
            String stateInput = state.Item1;
            // Reversing the after list restores picture order, so the fraction digits are consumed
            // from their first digit onward. Both folds start with containsDigits false.
            Tuple<String, String, Boolean, int, bool> state1 = ListModule.Fold<AST.numToken, Tuple<String, String, Boolean, int, bool>>(new NumericFormatter.AfterRadixFolder(negSymbol), new Tuple<String, String, Boolean, int, bool>(afterInput, String.Empty, negState, exponent, false), ListModule.Reverse(after));
            String output1 = state1.Item2;
            Boolean containsNum = state1.Item5;
            // Integer digits left over mean the picture has too few integer placeholders. For
            // example, "99" with "123" leaves "1" and throws, unless this is a zero clause. Only
            // the integer fold's leftover is checked.
            if (!isZeroClause && stateInput.Length > 0)
            {
                throw new FormatException();
            }
            else
            {
                // When the picture has a radix, whether the "." is printed depends on the rule. If
                // no fraction token reported a digit, only OMIT_NEVER keeps it. If one did, every
                // rule except OMIT_ALWAYS keeps it.
                if (exists)
                {
                    if (containsNum == false)
                    {
                        if (omitRadixRule.IsOMIT_NEVER)//如果小数点后依然存在，则不忽略小数点
                        {
                            return output + "." + output1;
                        }
                        else
                        {
                            return output + output1;
                        }
                    }
                    else if (omitRadixRule.IsOMIT_ALWAYS)//忽略小数点规则遵循OMIT_ALWAYS,最后为'v',忽略小数点
                    {
                        return output + output1;
                    }
                    else
                    {
                        return output + "." + output1;
                    }
                }
                else
                {
                    // Without a radix, every token went into the before list, so the fraction
                    // output is empty and only the integer output is returned.
                    return output;
                }
            }
            
        }

        /// <summary>
        /// Gives the text one token prints when there is no value. 9 prints "0", Z a space, and 8
        /// and z nothing. Each radix token prints ".". The leading sign tokens print blanks of
        /// their width, and the trailing ones print nothing, except the closing parenthesis. E and
        /// comma print nothing, while $ and % always print.
        /// </summary>
        public static String outputNullToken(AST.numToken token){
            switch (token.Tag) {
                case AST.numToken.Tags.NUM_9: {return "0";};
                case AST.numToken.Tags.NUM_8: { return String.Empty; };
                case AST.numToken.Tags.NUM_z: { return String.Empty ; };
                case AST.numToken.Tags.NUM_Z: { return " "; };
                case AST.numToken.Tags.NUM_NEGSIGN_LEADING: { return " "; };
                case AST.numToken.Tags.NUM_NEGSIGN_TRAILING: { return String.Empty; };
                case AST.numToken.Tags.NUM_DOLLAR_LEADING: { return "$"; };
                case AST.numToken.Tags.NUM_DOLLAR_TRAILING: { return "$"; };
                case AST.numToken.Tags.NUM_CR_LEADING: { return "  "; };
                case AST.numToken.Tags.NUM_CR_TRAIING: { return String.Empty; };
                case AST.numToken.Tags.NUM_DB_LEADING: { return "  "; };
                case AST.numToken.Tags.NUM_DB_TRAILING: { return String.Empty; };
                case AST.numToken.Tags.NUM_PARENTHESES_LEADING: { return " "; };
                case AST.numToken.Tags.NUM_PARENTHESES_TRAILING: { return " "; };
                case AST.numToken.Tags.NUM_Period: { return "."; };
                case AST.numToken.Tags.NUM_V: { return "."; };
                case AST.numToken.Tags.NUM_v: { return "."; };
                case AST.numToken.Tags.NUM_E: { return String.Empty; };
                case AST.numToken.Tags.NUM_COMMA: { return String.Empty; };
                case AST.numToken.Tags.NUM_PERCENT: { return "%"; };
                case AST.numToken.Tags.NUM_COMMON_TOKEN:
                    {
                        AST.numToken.NUM_COMMON_TOKEN temp = (AST.numToken.NUM_COMMON_TOKEN)token;
                        AST.commonToken common = temp.item;
                        return TextFormatter.outputFormatCommonToken<String>(common,String.Empty);
                    }
                default :{ return String.Empty;}
            }
        }

        /// <summary>Fold函数，将numTokens转化为字符串</summary>
        public static String outputNullFormat<a>(FSharpList<AST.numToken> npc, a input)
        {
            // Walks the tokens in picture order and joins their null-value text. For example,
            // "$zz9.99" gives "$", "", "", "0", ".", "0" and "0", which makes "$0.00".
            return ListModule.Fold<AST.numToken, string>(new NumericFormatter.NullTokenFolder(), String.Empty, npc);
        }
    }
}
