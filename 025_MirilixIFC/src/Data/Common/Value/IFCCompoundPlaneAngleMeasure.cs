using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data.Common.Value
{
    /// <summary>
    /// Holds a compound angle as 3 integers, or 4 when the input has at least 4.
    /// </summary>
    public class IFCCompoundPlaneAngleMeasure : IFCDerivedMeasureValue
    {
        #region Type Attributes

        protected int[] m_oValues;
        
        #endregion

        #region Getter / Setter

        public int[] Values
        {
            get { return m_oValues; }
        }

        #endregion

        #region Constructors
        
        public IFCCompoundPlaneAngleMeasure(int[] inputValues, int index = (-1))
            : base(index)
        {
            // Always at least 3 slots, even for null or short input. Input {10, 30} gives {10, 30,
            // 0}.
            int iOutputValuesLength = 3;
            m_oValues = new int[iOutputValuesLength];
            int iInputValuesLength = 0;
            if (inputValues == null)
            {
                return;
            }
            iInputValuesLength = inputValues.Length;

            //  The IFC2x documentation states that this data type is either a 3 tuple specifying degrees, arcminutes and arcseconds.
            //  However there appears to be some variations where a 4 tuple is present.  So, just make sure we load them all
            //  
            if (iInputValuesLength >= (3 + 1))
            {
                iOutputValuesLength = 4;
                m_oValues = new int[iOutputValuesLength];
            }
            // Extra input is dropped. Input of 5 values keeps the first 4.
            for (int iIndex = 0; iIndex < iInputValuesLength && iIndex < iOutputValuesLength; iIndex++)
            {
                m_oValues[iIndex] = inputValues[iIndex];
            }
        }

        /// <summary>
        /// The placeholder form leaves Values null.
        /// </summary>
        public IFCCompoundPlaneAngleMeasure(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion
    }
}
