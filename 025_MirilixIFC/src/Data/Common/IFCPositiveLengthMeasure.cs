/*
 * A length measure whose stored value is made non-negative at construction by flipping the sign of
 * a negative input.
 */
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data.Common
{
    public class IFCPositiveLengthMeasure : IFCLengthMeasure
    {

        #region Constructors

        public IFCPositiveLengthMeasure(float value)
            : base(value)
        {
            //  ensure that the value is positive
            if (value < 0)
            {
                // For example, -2.5 is stored as 2.5.
                m_fValue = -value;
            }
        }        
        #endregion
    }
}
