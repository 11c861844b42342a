/*
 * Inclusive range check for floats. The default's finite bounds reject infinities, and NaN
 * compares below MinValue.
 */
namespace Mirilix.ComponentModel
{
    public class FloatValidator : NumericValidator<float>
    {
        public FloatValidator(float pMinValue = float.MinValue, float pMaxValue = float.MaxValue)
            : base(pMinValue, pMaxValue) { }

        public static readonly FloatValidator Default = new FloatValidator(float.MinValue, float.MaxValue);
    }
}
