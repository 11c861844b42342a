using System;
using Mirilix.XFA.PictureClause;
using Xunit;

namespace Mirilix.Tests.Part130
{
    public class PictureClauseHelperTests
    {
        [Fact]
        public void Numeric_input_is_read_digit_by_digit_from_the_right_and_a_date_year_from_the_left()
        {
            var step = NumericHelper.trimNumericStrict("12a7", 0, false, false, false, 0);
            Assert.Equal("12a", step.Item1);
            Assert.Equal("7", step.Item2);
            Assert.Equal(1, step.Item3);
            Assert.True(step.Item5);
            Assert.Throws<FormatException>(() => NumericHelper.trimNumericStrict(step.Item1, 1, false, true, false, 0));
            Assert.Throws<FormatException>(() => NumericHelper.trimNumericStrict("7", 0, false, false, true, 0)); // digit after a missing comma

            Assert.Equal(Tuple.Create("321", "45"), HelperOperations.splitDecimalNumberAndReverseTheIntegralPart("123.45"));

            var year = DateHelper.parseYYYY("2024-05", 0, 0, 0);
            Assert.Equal("-05", year.Item1);
            Assert.Equal(2024, year.Item4);
            Assert.Throws<FormatException>(() => DateHelper.parseYYYY("2024", 0, 0, 1999)); // a year read twice
        }
    }
}
