/*
 * Range validator for ushort values; Default and the parameterless constructor accept every value
 * from 0 to 65535.
 */
namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class UInt16Validator : NumericValidator<ushort>
    {
        public static readonly UInt16Validator Default = new UInt16Validator();

        public UInt16Validator(ushort pMinValue = ushort.MinValue, ushort pMaxValue = ushort.MaxValue) : 
            base(pMinValue, pMaxValue)
        {
        }
    }
}
