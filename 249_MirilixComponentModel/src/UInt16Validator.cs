/*
 * Inclusive range check for ushorts. The default spans the whole type, so any value that parsed
 * passes.
 */
namespace Mirilix.ComponentModel
{
    public class UInt16Validator : NumericValidator<ushort>
    {
        public UInt16Validator(ushort pMinValue = ushort.MinValue, ushort pMaxValue = ushort.MaxValue)
            : base(pMinValue, pMaxValue)
        {
        }

        public static readonly UInt16Validator Default = new UInt16Validator(ushort.MinValue, ushort.MaxValue);
    }
}
