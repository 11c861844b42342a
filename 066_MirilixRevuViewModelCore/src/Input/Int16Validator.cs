/*
 * Range validator for short values; Default and the parameterless constructor accept the full
 * Int16 range.
 */
namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class Int16Validator : NumericValidator<short>
    {
        public static readonly Int16Validator Default = new Int16Validator();

        public Int16Validator(short pMinValue = short.MinValue, short pMaxValue = short.MaxValue) : 
            base(pMinValue, pMaxValue)
        {
        }
    }
}
