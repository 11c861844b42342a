using System;
using Mirilix.Core.XFA.DOMHierarchy;
using Xunit;

namespace Mirilix.Tests.XFA
{
    // XFA template measurements ("72pt", "2.54cm", "1in", a bare number in inches), which layout compares.
    public class XFAMeasurementTests
    {
        [Fact]
        public void ReadsTemplateMeasurementsInEveryUnitAndComparesThemInInches()
        {
            Measurement inch = "1in", pt = "72pt", cm = "2.54cm", mm = "25.4mm", bare = "1";
            Assert.True(inch == pt && pt == cm && cm == mm && mm == bare);
            Assert.Equal(MeasurementUnits.cm, cm.Unit);
            Assert.Equal(72f, new Measurement("0.5in").ValueInPoints * 2, 3);
            Assert.Equal(10f, new Measurement("1cm").Convert(MeasurementUnits.mm), 3);
            Assert.True(new Measurement("10.9pt") != new Measurement("10.1pt"));
            Assert.True(Measurement.LTE_BasedOnPoints("10.9pt", "10.1pt"));   // whole points only
            Assert.Equal(MeasurementUnits.percent, new Measurement("50%").Unit);
        }

        [Fact]
        public void RejectsMeasurementsItCannotRead()
        {
            Assert.Throws<ArgumentException>(() => new Measurement("10px"));
            Assert.Throws<ArgumentNullException>(() => new Measurement(" "));
            Assert.Throws<FormatException>(() => new Measurement("abcin"));
            Assert.Throws<NotImplementedException>(() => new Measurement("50%").ValueInInch);
        }
    }
}
