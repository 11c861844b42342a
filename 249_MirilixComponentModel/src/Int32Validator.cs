/*
 * Inclusive range check for ints. The default spans the whole type, so any parsed value passes.
 */
namespace Mirilix.ComponentModel
{
    public class Int32Validator : NumericValidator<int>
    {
        public Int32Validator(int pMinValue = int.MinValue, int pMaxValue = int.MaxValue)
            : base(pMinValue, pMaxValue)
        {
        }

        public static readonly Int32Validator Default = new Int32Validator(int.MinValue, int.MaxValue);
    }
}
