
/*
 * Base for curves: it holds a settable Dim value alongside a virtual GetDimension that returns 0
 * here and that subclasses may override.
 */
namespace Mirilix.IFC.Data
{
    public class IFCCurve : IFCGeometricRepresentationItem
    {
        protected int m_iDim = 0;
        public int Dim { get { return m_iDim; } set { m_iDim = value; } }

        public IFCCurve(int index = -1) : base(index) { }
        public IFCCurve(IFCObjectReference objectReference) : base(objectReference) { }

        public virtual int GetDimension() { return 0; }
    }
}
