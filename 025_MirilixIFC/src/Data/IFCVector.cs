/*
 * Pairs a direction with a length magnitude and keeps Dim in step with the direction. Setting
 * Orientation copies the direction's Dim, or sets 0 when the direction is null.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data
{
    public class IFCVector : IFCGeometricRepresentationItem
    {
        protected IFCDirection m_oOrientation;
        public IFCDirection Orientation
        {
            get { return m_oOrientation; }
            set
            {
                m_oOrientation = value;
                if (m_oOrientation == null)
                {
                    m_iDim = 0;
                    return;
                }
                m_iDim = m_oOrientation.Dim;
            }
        }

        /// <summary>
        /// Starts as a zero length, so Magnitude is non-null until something assigns null.
        /// </summary>
        protected IFCLengthMeasure m_oMagnitude = new IFCLengthMeasure(0.0f);
        public IFCLengthMeasure Magnitude
        {
            get
            {
                return m_oMagnitude;
            }
            set
            {
                m_oMagnitude = value;
            }
        }

        /// <summary>
        /// Only the Orientation setter writes this field. The constructors leave it at 0 until a
        /// direction is assigned.
        /// </summary>
        protected int m_iDim;
        public int Dim
        {
            get
            {
                return m_iDim;
            }
        }

        public IFCVector(int index = -1) : base(index)
        {
        }

        public IFCVector(IFCObjectReference objectReference) : base(objectReference)
        {
        }
    }
}
