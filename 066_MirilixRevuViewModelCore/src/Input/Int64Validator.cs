/*
 * Range validator for long values; Default and the parameterless constructor accept the full Int64
 * range.
 */
namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class Int64Validator : NumericValidator<long>
    {
        public static readonly Int64Validator Default = new Int64Validator();

        public Int64Validator(long pMinValue = long.MinValue, long pMaxValue = long.MaxValue) : 
            base(pMinValue, pMaxValue)
        {
        }
    }
}
