// The four helpers InputParser calls: trimDateComLit / trimTimeComLit are the date and time forms of
// NumericHelper.trimNumericComLit (a literal or comment of the pattern must stand in the input; dates and times are
// read from the start, so it is removed from the front); dateFolder / timeFolder are the fold steps of inputParseDate
// / inputParseTime, which hand the state to inputParseDateToken / inputParseTimeToken.
using System;

namespace Mirilix.Core.XFA.PictureClause
{
    public static partial class InputParser
    {
        public static Tuple<string, f, g, h> trimDateComLit<f, g, h>(string literal, string input, f day, g month, h year)
        {
            if (input.Length == 0 || !input.StartsWith(literal, StringComparison.Ordinal))
                throw new FormatException();
            return new Tuple<string, f, g, h>(input.Substring(literal.Length), day, month, year);
        }

        public static Tuple<string, i, j, k, l, m, n, Tuple<o, p, q>> trimTimeComLit<i, j, k, l, m, n, o, p, q>(string literal, string input, i hour, j min, k sec, l thou, m zone, n offH, o offM, p meri, q meriName)
        {
            if (input.Length == 0 || !input.StartsWith(literal, StringComparison.Ordinal))
                throw new FormatException();
            return new Tuple<string, i, j, k, l, m, n, Tuple<o, p, q>>(input.Substring(literal.Length), hour, min, sec, thou, zone, offH, new Tuple<o, p, q>(offM, meri, meriName));
        }

        internal static Tuple<string, int, int, int> dateFolder(string input, int day, int month, int year, AST.dateToken token)
        {
            return inputParseDateToken(token, input, day, month, year);
        }

        internal static Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>> timeFolder(string input, int hour, int min, int sec, int thou, string zone, int offH, int offM, bool meri, string meriName, AST.timeToken token)
        {
            return inputParseTimeToken(token, input, hour, min, sec, thou, zone, offH, offM, meri, meriName);
        }
    }
}
