/*
 * Inclusive range check for sbytes. The default spans the whole type, so any value that parsed
 * passes.
 */
namespace Mirilix.ComponentModel
{
    public class SByteValidator : NumericValidator<sbyte>
    {
        public SByteValidator(sbyte pMinValue = sbyte.MinValue, sbyte pMaxValue = sbyte.MaxValue)
            : base(pMinValue, pMaxValue)
        {
        }

        public static readonly SByteValidator Default = new SByteValidator(sbyte.MinValue, sbyte.MaxValue);
    }
}
