/*
 * Inclusive range check for uints. The default spans the whole type, so any value that parsed
 * passes.
 */
namespace Mirilix.ComponentModel
{
    public class UInt32Validator : NumericValidator<uint>
    {
        public UInt32Validator(uint pMinValue = uint.MinValue, uint pMaxValue = uint.MaxValue)
            : base(pMinValue, pMaxValue)
        {
        }

        public static readonly UInt32Validator Default = new UInt32Validator(uint.MinValue, uint.MaxValue);
    }
}
