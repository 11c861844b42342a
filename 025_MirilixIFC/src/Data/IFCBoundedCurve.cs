/*
 * Adds no members of its own; both constructors simply forward to the curve base.
 */
namespace Mirilix.IFC.Data
{
    public class IFCBoundedCurve : IFCCurve
    {
        public IFCBoundedCurve(int index = -1) : base(index) { }
        public IFCBoundedCurve(IFCObjectReference objectReference) : base(objectReference) { }
    }
}
