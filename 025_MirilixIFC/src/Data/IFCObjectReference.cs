/*
 * Carries the integer index of another parsed entity. Objects built around one stay reference-only
 * until a resolver looks the index up in the object dictionary.
 */
namespace Mirilix.IFC.Data
{
    public class IFCObjectReference
    {
        #region Members

        protected int m_iReferenceIndex;
        #endregion

        #region Properties

        /// <summary>
        /// The index for the referenced object
        /// </summary>
        public int ReferenceIndex
        {
            get { return m_iReferenceIndex; }
            set { m_iReferenceIndex = value; }
        }
        #endregion

        #region Interface

        public IFCObjectReference(int referenceIndex)
        {
            m_iReferenceIndex = referenceIndex;
        }
        #endregion
    }
}
