using System;
using Mirilix.Core.XFA.PictureClause;
using Xunit;

namespace Mirilix.Tests.XFAPictureClause
{
    // The picture-clause input steps that build: each step reads one token of the pattern from the
    // typed value and hands back the rest. (The parser and formatters wait for the AST, see 112's csproj.)
    public class PictureClauseInputTests
    {
        [Fact]
        public void ReadsADateTypedAsDDslashMMslashYYYYIntoCanonicalForm()
        {
            // DD
            var day = HelperOperations.getNumCharsExact(2, "25/12/2024");
            Assert.Equal(Tuple.Create("/12/2024", 25), day);
            // '/' literal, MM, '/' literal
            var month = HelperOperations.getNumCharsExact(2, day.Item1.Substring(1));
            Assert.Equal(12, month.Item2);
            // YYYY
            var year = DateHelper.parseYYYY(month.Item1.Substring(1), day.Item2, month.Item2, 0);
            Assert.Equal("", year.Item1);
            Assert.Equal(2024, year.Item4);
            Assert.Equal("2024-12-25", HelperOperations.convertDateDataToDate(year.Item4, year.Item3, year.Item2));

            // D / M read one or two digits, keeping a leading zero's place for DD
            Assert.Equal(Tuple.Create("/5", 7, 1), HelperOperations.getNumChars(2, "7/5"));
            Assert.Equal(Tuple.Create("", 47), HelperOperations.getNumCharsExact(3, "047"));
            // absent parts: no month drops the day, no year is an error
            Assert.Equal("2024", HelperOperations.convertDateDataToDate(2024, -1, 5));
            Assert.Throws<FormatException>(() => HelperOperations.convertDateDataToDate(-1, 3, 5));
        }

        [Fact]
        public void RejectsDateInputThatDoesNotFitThePattern()
        {
            // DD needs two digits
            Assert.Throws<FormatException>(() => HelperOperations.getNumCharsExact(2, "5/12/2024"));
            // YYYY needs four characters, and a year read twice is an error
            Assert.Throws<FormatException>(() => DateHelper.parseYYYY("224", 1, 1, 0));
            Assert.Throws<FormatException>(() => DateHelper.parseYYYY("2024", 1, 1, 1999));
        }

        [Fact]
        public void ReadsNumericTokensFromTheRightAsInZZZ9Point99()
        {
            // '9' takes exactly one trailing digit and, before the radix, marks that a point must follow
            var d = NumericHelper.trimNumericStrict("12.50", 0, false, false, false, false);
            Assert.Equal("12.5", d.Item1);
            Assert.Equal("0", d.Item2);
            Assert.Equal(1, d.Item3);
            Assert.True(d.Item5);
            Assert.Throws<FormatException>(() => NumericHelper.trimNumericStrict("12.5x", 0, false, false, false, false));
            Assert.Throws<FormatException>(() => NumericHelper.trimNumericStrict("", 0, false, false, false, false));

            // '.' takes the point; without one, a pending radix is an error
            var p = NumericHelper.trimPeriod<int, bool, bool, bool>("12.", 2, false, true, false, false);
            Assert.Equal("12", p.Item1);
            Assert.Equal(".", p.Item2);
            Assert.Throws<FormatException>(() => NumericHelper.trimPeriod<int, bool, bool, bool>("125", 2, false, true, false, false));
            var none = NumericHelper.trimPeriod<int, bool, bool, bool>("125", 0, false, false, false, false);
            Assert.Equal("125", none.Item1);
            Assert.True(none.Item4);

            // 'E' exponent: digits and signs back to the E, at least one of them
            Assert.Equal(Tuple.Create("12", "E+05"), NumericHelper.consumeExponent("12E+05", "", 0));
            Assert.Throws<FormatException>(() => NumericHelper.consumeExponent("12E", "", 0));
            Assert.Throws<FormatException>(() => NumericHelper.consumeExponent("12x5", "", 0));
        }
    }
}
