/*
 * Inclusive range check for longs. The default spans the whole type, so any value that parsed
 * passes.
 */
namespace Mirilix.ComponentModel
{
    public class Int64Validator : NumericValidator<long>
    {
        public Int64Validator(long pMinValue = long.MinValue, long pMaxValue = long.MaxValue)
            : base(pMinValue, pMaxValue)
        {
        }

        public static readonly Int64Validator Default = new Int64Validator(long.MinValue, long.MaxValue);
    }
}
