/*
 * An integer value object. It stores the given number unchanged, or, when built through the
 * reference constructor, stands for another entity with Value left at 0.
 */
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data.Common.Value
{
    public class IFCInteger : IFCSimpleValue
    {
        #region Type Attributes

        protected int m_iValue;

        #endregion

        #region Getter / Setter

        public int Value
        {
            get { return m_iValue; }
            set { m_iValue = value; }
        }

        #endregion
        
        #region Constructors

        public IFCInteger(int value, int index = (-1))
            : base(index)
        {
            m_iValue = value;
        }
        public IFCInteger(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        #endregion
    }
}
