/*
 * Declares a PRCDataType subclass whose parameterless constructor always passes the fixed value
 * 171 to the base constructor.
 */
namespace Mirilix.PRC.Types.Tess
{
    public class PRCTessBase : PRCDataType
    {
        public PRCTessBase()
            : base(171)
        {
        }
    }
}
