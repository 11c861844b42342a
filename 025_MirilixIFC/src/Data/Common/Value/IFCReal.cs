using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data.Common.Value
{
    /// <summary>
    /// A single-precision real value that stores its input unchanged;
    /// IFCValue.GetValueFromEntityToken builds it from an IFCREAL token parsed with the invariant
    /// culture.
    /// </summary>
    public class IFCReal : IFCSimpleValue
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

        public IFCReal(float value, int index = (-1))
            : base(index)
        {
            m_fValue = value;   
        }

        public IFCReal(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        #endregion
    }
}
