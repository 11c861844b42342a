// splitAndObserveInput and outputFormatAfterRadix, which NumericFormatter.FSharpClosures.cs calls:
//  - splitAndObserveInput: only numbers are accepted (en-US number rules, else FormatException) and the text is
//    split at the first decimal point into (before, after, radix present).
//  - outputFormatAfterRadix: the fraction-side twin of outputFormatNumToken. The fraction digits come in reading order,
//    so each digit placeholder takes the next digit from the front; when they run out, 9 fills "0", Z a space, 8 and
//    z nothing (the fills outputFormatNumToken uses). Every other token prints as outputFormatNumToken prints it.
using System;
using System.Globalization;

namespace Mirilix.Core.XFA.PictureClause
{
    public static partial class NumericFormatter
    {
        public static Tuple<string, string, bool> splitAndObserveInput(string input)
        {
            double parsed;
            if (!double.TryParse(input, NumberStyles.Float, LocaleInfo.EN_US_NUMFORMAT, out parsed))
                throw new FormatException();
            int separatorIndex = input.IndexOf(LocaleInfo.EN_US_NUMFORMAT.NumberDecimalSeparator, StringComparison.Ordinal);
            if (separatorIndex == -1)
                return new Tuple<string, string, bool>(input, string.Empty, false);
            return new Tuple<string, string, bool>(input.Substring(0, separatorIndex), input.Substring(separatorIndex + 1), true);
        }

        public static Tuple<string, string, bool> outputFormatAfterRadix(AST.numToken nt, string input, bool negative, int exponent, bool negSymbol)
        {
            string fill;
            switch (nt.Tag)
            {
                case AST.numToken.Tags.NUM_9: fill = "0"; break;
                case AST.numToken.Tags.NUM_Z: fill = " "; break;
                case AST.numToken.Tags.NUM_8:
                case AST.numToken.Tags.NUM_z: fill = ""; break;
                default:
                    return outputFormatNumToken(nt, input, negative, exponent, negSymbol);
            }
            if (input.Length == 0)
                return new Tuple<string, string, bool>(input, fill, fill == "0");
            return new Tuple<string, string, bool>(input.Substring(1), HelperOperations.getDigit(input), true);
        }
    }
}
