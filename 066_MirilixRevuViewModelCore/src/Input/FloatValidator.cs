/*
 * Range validator for floats; with the default bounds, NaN and infinities still fail, because
 * CompareTo places them outside.
 */
namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class FloatValidator : NumericValidator<float>
    {
        public static readonly FloatValidator Default = new FloatValidator();

        public FloatValidator(float pMinValue = float.MinValue, float pMaxValue = float.MaxValue) : 
            base(pMinValue, pMaxValue)
        {
        }
    }
}
