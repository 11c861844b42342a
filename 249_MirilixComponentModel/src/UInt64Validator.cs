/*
 * Inclusive range check for ulongs. The default spans the whole type, so any value that parsed
 * passes.
 */
namespace Mirilix.ComponentModel
{
    public class UInt64Validator : NumericValidator<ulong>
    {
        public UInt64Validator(ulong pMinValue = ulong.MinValue, ulong pMaxValue = ulong.MaxValue)
            : base(pMinValue, pMaxValue)
        {
        }

        public static readonly UInt64Validator Default = new UInt64Validator(ulong.MinValue, ulong.MaxValue);
    }
}
