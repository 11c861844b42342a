/*
 * Range validator for ulong values; Default and the parameterless constructor accept the full
 * UInt64 range.
 */
namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class UInt64Validator : NumericValidator<ulong>
    {
        public static readonly UInt64Validator Default = new UInt64Validator();

        public UInt64Validator(ulong pMinValue = ulong.MinValue, ulong pMaxValue = ulong.MaxValue) : 
            base(pMinValue, pMaxValue)
        {
        }
    }
}
