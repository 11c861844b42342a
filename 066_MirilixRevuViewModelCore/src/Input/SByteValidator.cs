/*
 * Range validator for sbyte values; Default and the parameterless constructor accept every value
 * from -128 to 127.
 */
namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class SByteValidator : NumericValidator<sbyte>
    {
        public static readonly SByteValidator Default = new SByteValidator();

        public SByteValidator(sbyte pMinValue = sbyte.MinValue, sbyte pMaxValue = sbyte.MaxValue) : 
            base(pMinValue, pMaxValue)
        {
        }
    }
}
