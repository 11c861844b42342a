/*
 * Range validator for doubles; even with the default full-range bounds, NaN and infinities fail,
 * because CompareTo places them outside.
 */
namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class DoubleValidator : NumericValidator<double>
    {
        public static readonly DoubleValidator Default = new DoubleValidator();

        public DoubleValidator(double pMinValue = double.MinValue, double pMaxValue = double.MaxValue) : 
            base(pMinValue, pMaxValue)
        {
        }
    }
}
