/*
 * Adds nothing to the representation item base. Both constructors only forward an index or an
 * object reference to it.
 */
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data
{
    public class IFCTopologicalRepresentationItem : IFCRepresentationItem
    {
        public IFCTopologicalRepresentationItem(int index = -1) : base(index)
        {
        }

        public IFCTopologicalRepresentationItem(IFCObjectReference objectReference) : base(objectReference)
        {
        }
    }
}
