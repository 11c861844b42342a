using Mirilix.Types.Core.Measurements;
using Xunit;

namespace Mirilix.Tests.TypesCore
{
    public class MeasureUnitHelperTests
    {
        // Switching a scale between decimal and fractional units keeps the step: 0.01 becomes 1/4,
        // 1/8 becomes 0.001 (an unlisted 1/5, 0.1; 1/3, the finest); every fraction's decimal counterpart is one the decimal list offers.
        // A saved unit name finds the shared list entry itself.
        [Fact]
        public void PrecisionsConvertBetweenDecimalAndFractionAndSavedUnitsAreFound()
        {
            Assert.Equal(4, MeasureUnitHelper.ConvertPrecisionToFractional(100));
            Assert.Equal(16, MeasureUnitHelper.ConvertPrecisionToFractional(10000));
            Assert.Equal(1000, MeasureUnitHelper.ConvertPrecisionToDecimal(8, false));
            Assert.Equal(10, MeasureUnitHelper.ConvertPrecisionToDecimal(5));
            Assert.Equal(10000, MeasureUnitHelper.ConvertPrecisionToDecimal(3));
            foreach (var fraction in MeasureUnitHelper.PrecisionsFraction)
            {
                Assert.Contains(MeasureUnitHelper.PrecisionsDecimal,
                    d => d.Precision == MeasureUnitHelper.ConvertPrecisionToDecimal(fraction.Precision));
            }

            Assert.Same(MeasureUnitHelper.DefaultTargetMeasureUnit,
                MeasureUnitHelper.FindMatchingUnit("ft' in\"", MeasureUnitHelper.TargetMeasureUnits));
            Assert.True(MeasureUnitHelper.DefaultTargetMeasureUnit.IsFootAndInch);
            Assert.Null(MeasureUnitHelper.FindMatchingUnit("ft", MeasureUnitHelper.AreaMeasureUnits));
        }
    }
}
