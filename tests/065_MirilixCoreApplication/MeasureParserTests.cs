using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Application;
using Mirilix.Types.Core.Measurements;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    // The markup list's and the custom filter's measurement input (065's MeasureParser, as 100's TLSubItemMeasure and
    // CustomNumberControl use it): typed text becomes a value in the column's unit, or null when it does not parse.
    public class MeasureParserTests
    {
        [Fact]
        public void Typed_feet_and_inches_and_decimals_with_a_unit_are_read_and_junk_is_refused()
        {
            MeasureUnit footInch = MeasureUnitHelper.TargetMeasureUnits.First(u => u.IsFootAndInch);
            var parser = new MeasureParser(new List<MeasureUnit> { footInch }, 2);
            Assert.Equal(5.5f, parser.Parse("5'6\"").NumericValue, 3);
            Assert.Equal(5.5f, parser.Parse("5' 6\"").NumericValue, 3);
            Assert.Equal(0.5f, parser.Parse("6\"").NumericValue, 3);
            Assert.Equal(5 + 6.5f / 12, parser.Parse("5'6 1/2\"").NumericValue, 3);
            Assert.Null(parser.Parse("abc"));
            Assert.Equal(0f, parser.Parse(" ").NumericValue); // blank is the zero default

            MeasureUnit decimalUnit = MeasureUnitHelper.TargetMeasureUnits.First(u => !u.IsFootAndInch);
            var decimals = new MeasureParser(new List<MeasureUnit> { decimalUnit }, 100);
            IMeasurementValue value = decimals.Parse("2.5" + decimalUnit);
            Assert.Equal(2.5f, value.NumericValue, 3);
            Assert.Same(decimalUnit, value.Unit);
        }

        [Fact]
        public void Minus_half_a_foot_keeps_its_minus_and_whole_inches_show_without_a_fraction()
        {
            Assert.Equal("-0'-6\"", new FootAndInchValue(-0.5f).Text);
            Assert.Equal("5'-6\"", new FootAndInchValue(5, new Inches(6, 0, 8)).Text);
        }

        [Fact]
        public void A_fraction_or_mixed_number_followed_by_other_text_is_refused_in_decimal_mode()
        {
            MeasureUnit decimalUnit = MeasureUnitHelper.TargetMeasureUnits.First(u => !u.IsFootAndInch);
            var decimals = new MeasureParser(new List<MeasureUnit> { decimalUnit }, 100);
            Assert.Equal(1.5f, decimals.Parse("1 1/2").NumericValue, 3);
            Assert.Null(decimals.Parse("1 1/2 boxes"));
            Assert.Null(decimals.Parse("1/2 boxes"));
        }
    }
}
