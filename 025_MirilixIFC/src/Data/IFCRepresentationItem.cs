/*
 * Representation item that only forwards either an index, which defaults to -1, or an object
 * reference to its base.
 */
namespace Mirilix.IFC.Data
{
    public class IFCRepresentationItem : Mirilix.IFC.Base.IFCBasicObject
    {
        public IFCRepresentationItem(int index = -1)
            : base(index)
        {
        }
        public IFCRepresentationItem(Mirilix.IFC.Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
    }
}
