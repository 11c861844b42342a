/*
 * Geometric representation item whose dimension count is fixed at 3 by a field initializer and
 * exposed read-only.
 */
namespace Mirilix.IFC.Data
{
    public class IFCSolidModel : Mirilix.IFC.Data.IFCGeometricRepresentationItem
    {
        protected int m_iDim = 3;
        public int Dim { get { return m_iDim; } }

        public IFCSolidModel(int index = -1)
            : base(index)
        {
        }
        public IFCSolidModel(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }

    }
}
