/*
 * Inclusive range check for bytes. The default spans the whole type, so any byte that parsed
 * passes.
 */
namespace Mirilix.ComponentModel
{
    public class ByteValidator : NumericValidator<byte>
    {
        public ByteValidator(byte pMinValue = byte.MinValue, byte pMaxValue = byte.MaxValue)
            : base(pMinValue, pMaxValue)
        {
        }

        public static readonly ByteValidator Default = new ByteValidator(byte.MinValue, byte.MaxValue);
    }
}
