/*
 * Wraps a raw integer timestamp without converting or checking it; unlike the value types, it is
 * not an IFCBasicObject and has no index or reference.
 */
namespace Mirilix.IFC.Data.Common
{
    public class IFCTimeStamp 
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

        public IFCTimeStamp(int value)
        {
            m_iValue = value;
        }



        #endregion
    }
}
