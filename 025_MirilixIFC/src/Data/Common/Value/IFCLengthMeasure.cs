/*
 * A length value held as a float that defaults to 0 when constructed without an argument; no sign
 * or range check is made here, and IFCPositiveLengthMeasure adds one on top.
 */
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data.Common.Value
{
    public class IFCLengthMeasure : IFCMeasureValue
    {

        #region Type Attributes

        protected float m_fValue;

        #endregion

        #region Getter / Setter

        public float Value
        {
            get { return m_fValue; }
            set { m_fValue = value; }
        }

        #endregion

        #region Constructors

        public IFCLengthMeasure(float value = 0.0f, int index = (-1))
            : base(index)
        {
            m_fValue = value;
        }

        public IFCLengthMeasure(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion
    }
}
