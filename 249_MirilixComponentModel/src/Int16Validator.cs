/*
 * Inclusive range check for shorts. The default spans the whole type, so any value that parsed
 * passes.
 */
namespace Mirilix.ComponentModel
{
    public class Int16Validator : NumericValidator<short>
    {
        public Int16Validator(short pMinValue = short.MinValue, short pMaxValue = short.MaxValue)
            : base(pMinValue, pMaxValue)
        {
        }

        public static readonly Int16Validator Default = new Int16Validator(short.MinValue, short.MaxValue);
    }
}
