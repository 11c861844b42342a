/*
 * Inclusive range check for doubles. The default's finite bounds reject infinities, and NaN
 * compares below MinValue, so it fails too.
 */
namespace Mirilix.ComponentModel
{
    public class DoubleValidator : NumericValidator<double>
    {
        public DoubleValidator(double pMinValue = double.MinValue, double pMaxValue = double.MaxValue)
            : base(pMinValue, pMaxValue) { }

        public static readonly DoubleValidator Default = new DoubleValidator(double.MinValue, double.MaxValue);
    }
}
