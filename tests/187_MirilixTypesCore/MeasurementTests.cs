using System;
using System.Globalization;
using System.Threading;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Measurements;
using Xunit;

namespace Mirilix.Tests.TypesCore
{
    public class MeasurementTests
    {
        private static MeasureUnitItemKnown Unit(MeasureUnitItemKnownEnu unit) => MeasureUnitItemKnown.UnitFromEnum(unit);

        private static T InCulture<T>(string name, Func<T> action)
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo(name);
            try { return action(); }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
        }

        // The known units convert from PDF points (72 a inch): 72 pt is 1 in and 25.4 mm, 864 pt
        // is 1 ft; the foot-and-inch chain steps by their ratio, 12.
        [Fact]
        public void KnownUnitsConvertFromPointsAndAreFoundByInvariantName()
        {
            Assert.Equal(1f, 72f * Unit(MeasureUnitItemKnownEnu.Inch).Conversion, 4);
            Assert.Equal(25.4f, 72f * Unit(MeasureUnitItemKnownEnu.Millimeter).Conversion, 3);
            Assert.Equal(2.54f, 72f * Unit(MeasureUnitItemKnownEnu.Centimeter).Conversion, 4);
            Assert.Equal(1f, 864f * Unit(MeasureUnitItemKnownEnu.Foot).Conversion, 4);
            Assert.Equal(12f, Unit(MeasureUnitItemKnownEnu.InchTick).Conversion / Unit(MeasureUnitItemKnownEnu.FootTick).Conversion, 4);

            Assert.Same(Unit(MeasureUnitItemKnownEnu.FootTick), MeasureUnitItemKnown.UnitFromCulturallyInvariantString("ft'"));
            Assert.Null(MeasureUnitItemKnown.UnitFromCulturallyInvariantString("FT"));
            Assert.True(Unit(MeasureUnitItemKnownEnu.InchTick).Fraction);
            Assert.False(Unit(MeasureUnitItemKnownEnu.Inch).Fraction);
        }

        // What the measurement balloon shows for a foot-and-inch scale at 1/16 precision.
        [Fact]
        public void FootInchChainFormatsWholeFeetAndReducedInchFractions()
        {
            var ftIn = new MeasureUnit(Unit(MeasureUnitItemKnownEnu.FootTick), new PrecisionFraction(16, 10000));
            ftIn.Add(Unit(MeasureUnitItemKnownEnu.InchTick));
            Assert.True(ftIn.IsFootAndInch);

            InCulture("en-US", () =>
            {
                Assert.Equal("2'-6 1/2\"", ftIn.Format(2f + 6.5f / 12f, 16));
                Assert.Equal("-2'-6 1/2\"", ftIn.Format(-(2f + 6.5f / 12f), 16));
                // Inches that round up to a full foot roll over into the feet.
                Assert.Equal("2'-0\"", ftIn.Format(1.9999f, 16));
                Assert.Equal("1,200'-3\"", ftIn.Format(1200.25f, 16));
                return 0;
            });

            var inches = new MeasureUnit(Unit(MeasureUnitItemKnownEnu.InchTick), new PrecisionFraction(16, 10000));
            Assert.Equal("2 1/2\"", inches.Format(2.53f, 16));
            Assert.Equal("1/4\"", inches.Format(0.25f, 16));
            Assert.Equal("0\"", inches.Format(0.01f, 16));
            Assert.Equal("3\"", inches.Format(2.999f, 16));
        }

        // Decimal units: the precision gives the places; appendZeros keeps or drops trailing zeros.
        [Fact]
        public void DecimalUnitsFormatToThePrecisionsPlaces()
        {
            var mmItem = Unit(MeasureUnitItemKnownEnu.Millimeter);
            var mm = new MeasureUnit(mmItem, new PrecisionDecimal(100));

            InCulture("en-US", () =>
            {
                Assert.Equal("1,234.50 " + mmItem.Unit, mm.Format(1234.5f, 100));
                Assert.Equal("1,234.5 " + mmItem.Unit, mm.Format(1234.5f, 100, false));
                Assert.Equal("12 " + mmItem.Unit, mm.Format(12.4f, 1));
                Assert.Equal("-0.125 " + mmItem.Unit, mm.Format(-0.125f, 1000));
                return 0;
            });
            Assert.Equal("12,50 " + mmItem.Unit, InCulture("de-DE", () => mm.Format(12.5f, 100)));
        }

        // The precision choices as the scale dialogs list them, and unit comparison rules.
        [Fact]
        public void PrecisionsDisplayTheirStepAndUnitsCompareByPositionAndFraction()
        {
            Assert.Equal("1/16", new PrecisionFraction(16, 10000).Display);
            Assert.Equal("1", new PrecisionFraction(1, 1).Display);
            Assert.Equal("0.01", InCulture("en-US", () => new PrecisionDecimal(100).Display));
            Assert.Equal("1", InCulture("en-US", () => new PrecisionDecimal(1).Display));
            Assert.True(new PrecisionDecimal(100).Equals(new PrecisionDecimal(100)));
            Assert.False(new PrecisionDecimal(100).Equals(new PrecisionDecimal(10)));

            var ftIn = new MeasureUnit(Unit(MeasureUnitItemKnownEnu.FootTick), 0);
            ftIn.Add(Unit(MeasureUnitItemKnownEnu.InchTick));
            var ftIn2 = new MeasureUnit(Unit(MeasureUnitItemKnownEnu.FootTick), 3);
            ftIn2.Add(Unit(MeasureUnitItemKnownEnu.InchTick));
            var inFt = new MeasureUnit(Unit(MeasureUnitItemKnownEnu.InchTick), 0);
            inFt.Add(Unit(MeasureUnitItemKnownEnu.FootTick));
            Assert.Equal(ftIn, ftIn2);
            Assert.Equal(ftIn.GetHashCode(), ftIn2.GetHashCode());
            Assert.NotEqual(ftIn, inFt);
            Assert.NotEqual(new MeasureUnit(Unit(MeasureUnitItemKnownEnu.Inch), 0), new MeasureUnit(Unit(MeasureUnitItemKnownEnu.InchTick), 0));
            Assert.Equal("ft' in\"", ftIn.ToStringCultureInvariant());

            Assert.True(MeasureUnit.CompareUnits("ft", "ft' in\""));
            Assert.True(MeasureUnit.CompareUnits(null, null));
            Assert.False(MeasureUnit.CompareUnits("in", "in\""));
            Assert.False(MeasureUnit.CompareUnits("f", "ft"));
        }
    }
}
