/*
 * Range validator for int values; Default and the parameterless constructor accept the full Int32
 * range.
 */
namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class Int32Validator : NumericValidator<int>
    {
        public static readonly Int32Validator Default = new Int32Validator();

        public Int32Validator(int pMinValue = int.MinValue, int pMaxValue = int.MaxValue) : 
            base(pMinValue, pMaxValue)
        {
        }
    }
}
