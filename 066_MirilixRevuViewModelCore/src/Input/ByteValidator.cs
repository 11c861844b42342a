/*
 * Range validator for byte values; Default and the parameterless constructor accept every byte
 * from 0 to 255.
 */
namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class ByteValidator : NumericValidator<byte>
    {
        public static readonly ByteValidator Default = new ByteValidator();

        public ByteValidator(byte pMinValue = byte.MinValue, byte pMaxValue = byte.MaxValue) : 
            base(pMinValue, pMaxValue)
        {
        }
    }
}
