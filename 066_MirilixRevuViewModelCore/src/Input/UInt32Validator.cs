/*
 * Range validator for uint values; Default and the parameterless constructor accept the full
 * UInt32 range.
 */
namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class UInt32Validator : NumericValidator<uint>
    {
        public static readonly UInt32Validator Default = new UInt32Validator();

        public UInt32Validator(uint pMinValue = uint.MinValue, uint pMaxValue = uint.MaxValue) : 
            base(pMinValue, pMaxValue)
        {
        }
    }
}
